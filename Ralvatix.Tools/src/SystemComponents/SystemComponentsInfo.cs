namespace Ralvatix.Tools.SystemComponents
{
    /// <summary>
    /// Where the system components used by a document are looked for.
    /// </summary>
    public static class SystemComponentsInfo
    {
        /// <summary>
        /// Folder of the control wrapper assemblies (AxHost wrappers of COM controls, .NET control libraries) that
        /// <see cref="ChooseControlForm"/> offers besides the standard controls; set by the caller to the folder of
        /// the edited document.
        /// </summary>
        public static string ComWrappersPath { get; set; }
    }
}
