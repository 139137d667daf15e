/*
 * Runtime host section with an enable flag, port, project name, opening and closing timeouts and
 * restart limits, all taken through one constructor. Without a parameterless constructor, Json.NET
 * calls this one on load, matching JSON names to parameter names, so the checks also run when the
 * file is read.
 */
using Ralvatix.Tools.Utilities;

namespace Ralvatix.SCADA.RuntimeHostMonitoring.Configuration
{
	internal class RuntimeHostAppSettings
	{
		#region Properties

		public bool Enable { get; set; }
		public string ProjectName { get; set; }
		public int OpeningTimeout { get; set; }
		public int ClosingTimeout { get; set; }
		public int Port { get; set; }
		public int MaxCountRestart { get; set; }
		public int RestartTimeout { get; set; }
		/// <summary>
		/// Public field, so Json.NET writes it out and replaces this default when the JSON holds a
		/// value.
		/// </summary>
		public string AppName = "Ralvatix.SCADA.RuntimeHost";

		#endregion

		public RuntimeHostAppSettings(bool enable, int port, string projectName, 
										int openingTimeout, int closingTimeout, int maxCountRestart, int restartTimeout)
		{
			// A project name missing from the JSON reaches this check as null.
			Constraints.CheckNotNullOrEmpty(projectName, nameof(projectName));
			Constraints.CheckNotNull(port, nameof(port));
			Constraints.CheckNotNull(enable, nameof(enable));
			Constraints.CheckNotNull(openingTimeout, nameof(openingTimeout));
			Constraints.CheckNotNull(closingTimeout, nameof(closingTimeout));
			Constraints.CheckNotNull(maxCountRestart, nameof(maxCountRestart));
			Constraints.CheckNotNull(restartTimeout, nameof(restartTimeout));

			Enable = enable;
			Port = port;
			ProjectName = projectName;
			OpeningTimeout = openingTimeout;
			ClosingTimeout = closingTimeout;
			MaxCountRestart = maxCountRestart;
			RestartTimeout = restartTimeout;
		}
	}
}
