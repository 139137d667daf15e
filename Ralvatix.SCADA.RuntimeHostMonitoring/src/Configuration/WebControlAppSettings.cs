/*
 * ProjectName is get-only, so only the constructor can set it, and Json.NET calls that constructor
 * on load.
 */
namespace Ralvatix.SCADA.RuntimeHostMonitoring.Configuration
{
	internal class WebControlAppSettings
	{
		#region Properties
		public bool Enable { get; set; }
		public string ProjectName { get; }
		public string AppName = "Ralvatix.SCADA.WebControl";

		#endregion

		public WebControlAppSettings(bool enable, string projectName)
		{
			Enable = enable;
			ProjectName = projectName;
		}
	}
}
