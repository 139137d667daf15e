namespace Ralvatix.Tools.Scripting
{
    /// <summary>
    /// The languages.
    /// </summary>
    public enum Languages
    {
        /// <summary>
        /// The vb net.
        /// </summary>
        VBNet,

        /// <summary>
        /// The c sharp.
        /// </summary>
        CSharp,

        /// <summary>
        /// The j script net.
        /// </summary>
        JScriptNet,

        /// <summary>
        /// The other.
        /// </summary>
        Other
    }
}
