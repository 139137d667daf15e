namespace Ralvatix.SCADA.RuntimeHostWdtService.Applications
{
    /// <summary>
    /// Settings for the runtime client program. It carries no restart or activity checks.
    /// </summary>
    internal class RuntimeClientHostAppSettings : IApplication
    {
        public string AppName { get; set; }

        public bool Enable { get; set; }

        public string RemoteProjectName { get; set; }

        public RuntimeClientHostAppSettings(string projectName)
        {
            RemoteProjectName = projectName;
        }

        public string GetArguments()
        {
            // For example, project "Plant1" gives "/RemoteProjectName:\"Plant1\"", quoted so that
            // a name containing spaces reaches the program as one argument.
            return "/RemoteProjectName:\"" + RemoteProjectName + "\"";
        }
    }
}
