namespace Ralvatix.Tools.Scripting
{
    /// <summary>
    /// The most location.
    /// </summary>
    public enum ScriptCodePart
    {
        /// <summary>
        /// The script.
        /// </summary>
        Script,

        /// <summary>
        /// The local code.
        /// </summary>
        LocalCode,

        /// <summary>
        /// The constructor.
        /// </summary>
        Constructor,

        /// <summary>
        /// The destructor.
        /// </summary>
        Destructor,

        /// <summary>
        /// The using.
        /// </summary>
        Using,

        /// <summary>
        /// The references.
        /// </summary>
        References,
        
        /// <summary>
        /// The web references.
        /// </summary>
        WebReferences,

        ClassDeclaration,

        /// <summary>
        /// The unknown.
        /// </summary>
        Unknown
    }
}
