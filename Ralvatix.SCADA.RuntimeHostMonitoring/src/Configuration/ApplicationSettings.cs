/*
 * Root of the JSON settings file; a section absent from the file stays null after deserialization.
 */
namespace Ralvatix.SCADA.RuntimeHostMonitoring.Configuration
{
	internal class ApplicationSettings
	{
		public RuntimeHostAppSettings RuntimeHostAppSettings { get; set; }

		public RuntimeClientHostAppSettings RuntimeClientHostAppSettings { get; set; }

		public WebControlAppSettings WebControlAppSettings { get; set; }
	}
}
