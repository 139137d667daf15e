namespace Ralvatix.Tools.Scripting
{
    /// <summary>
    /// The names or file.
    /// </summary>
    public enum PathType
    {
        /// <summary>
        /// The short full name.
        /// </summary>
        Name,

        /// <summary>
        /// The full name.
        /// </summary>
        Full
    }
}
