namespace Ralvatix.Tools
{
    /// <summary>
    /// Initialization is separate from construction, and callers invoke Initialize explicitly.
    /// </summary>
    public interface IInitializable
    {
        // Summary:
        //     Initializes this instance. 
        void Initialize();
    }
}
