/*
 * Holds an enable flag and a remote project name, set through its one constructor. Json.NET calls
 * that constructor on load.
 */
namespace Ralvatix.SCADA.RuntimeHostMonitoring.Configuration
{
	internal class RuntimeClientHostAppSettings
	{
		#region Properties

		public bool Enable { get; set; }
		public string RemoteProjectName { get; set; }
		public string AppName = "Ralvatix.SCADA.RuntimeClientHost";

		#endregion

		public RuntimeClientHostAppSettings(bool enable, string remoteProjectName)
		{
			Enable = enable;
			RemoteProjectName = remoteProjectName;
		}
	}
}
