/*
 * Loads and saves the three application sections as JSON in a file in the application base
 * directory. App.config can override the file name, service name and culture.
 * GetApplicationListFromConfig first rereads App.config and applies the culture to the calling
 * thread. It then reads and deserializes the file, returning null when the file is missing or any
 * step throws. SaveApplicationList writes to whichever file name is in effect at that moment, so
 * before any load it uses the built-in default. Errors are logged, not rethrown.
 */
using System;
using System.Configuration;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using Newtonsoft.Json;

namespace Ralvatix.SCADA.RuntimeHostMonitoring.Configuration
{
	internal static class ConfigUtility
	{
		#region Properties

		/// <summary>
		/// Resolved against the application base directory and shared by load and save.
		/// </summary>
		private static string _configurationFileName { get; set; } = "HostMonitoringConfiguration.json";

		public static string ServiceName { get; set; } = "DataRateServiceMonitoring";

		public static string InitialLanguage { get; set; } = "ru-RU";
#endregion

		/// <summary>
		/// Overwrites the defaults with App.config values; a missing key keeps the default.
		/// </summary>
		private static void ReadAppConfiguration()
		{
			try
			{
				_configurationFileName = ConfigurationManager.AppSettings["ConfigurationFileName"] ?? _configurationFileName;
				ServiceName = ConfigurationManager.AppSettings["ServiceName"] ?? ServiceName;
				InitialLanguage = ConfigurationManager.AppSettings["InitialLanguage"] ?? InitialLanguage;
				// A bad culture name throws here, after the three keys above are already applied.
				// The error is only logged.
				ApplyLanguageToThread();
			}
			catch (Exception e)
			{
				HostMonitoringLog.Trace.TraceData(TraceEventType.Error, 0, e.Message);
			}
		}

		public static ApplicationSettings GetApplicationListFromConfig()
		{
			// Runs on every load, so App.config changes and the culture reach the calling thread
			// each time.
			ReadAppConfiguration();

			try
			{
				var filePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, _configurationFileName);
				if (!File.Exists(filePath))
				{
					HostMonitoringLog.Trace.TraceData(TraceEventType.Error, 0, $"File {filePath} not exist");
					return null;
				}

				var fileStr = "";
				using (var r = new StreamReader(filePath, Encoding.Default))
				{
					fileStr = r.ReadToEnd();
				}

				return JsonConvert.DeserializeObject<ApplicationSettings>(fileStr);
			}
			catch (Exception e)
			{
				HostMonitoringLog.Trace.TraceData(TraceEventType.Error,0, e.Message);
				return null;
			}
		}

		/// <summary>
		/// Returns false, with the error logged, if serviceConfiguration is null or the write
		/// fails.
		/// </summary>
		public static bool SaveApplicationList(ApplicationSettings serviceConfiguration)
		{
			try
			{
				string json = JsonConvert.SerializeObject(new ApplicationSettings
				{
					RuntimeHostAppSettings = serviceConfiguration.RuntimeHostAppSettings,
					RuntimeClientHostAppSettings = serviceConfiguration.RuntimeClientHostAppSettings,
					WebControlAppSettings = serviceConfiguration.WebControlAppSettings
				});

				// Truncates and overwrites the file, using the same Encoding.Default as the
				// reader.
				using (var sw = new StreamWriter(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, _configurationFileName), false, Encoding.Default))
				{
					sw.WriteLine(json);
				}

				return true;
			}
			catch (Exception e)
			{
				HostMonitoringLog.Trace.TraceData(TraceEventType.Error, 0, e.Message);
				return false;
			}
		}

		private static void ApplyLanguageToThread()
		{
			Thread.CurrentThread.CurrentCulture = new CultureInfo(InitialLanguage);
			Thread.CurrentThread.CurrentUICulture = new CultureInfo(InitialLanguage);
		}
	}
}
