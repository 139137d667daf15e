namespace Ralvatix.Tools
{
    /// <summary>
    /// Represents an object wrapper.
    /// </summary>
    public interface IObjectWrapper
    {
        /// <summary>
        /// The wrapped object itself.
        /// </summary>
        object Unwrap { get; }
    }
}
