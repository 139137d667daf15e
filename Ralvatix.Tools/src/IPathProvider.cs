namespace Ralvatix.Tools
{
    /// <summary>
    /// Provides path service.
    /// </summary>
    public interface IPathProvider
    {
        /// <summary>
        /// Path to the file behind this object, including the file name.
        /// </summary>
        string FullFileName { get; }
    }
}
