using System;
using System.Collections.Generic;
using System.Linq;
using Ralvatix.Tools.HostFramework;

namespace Ralvatix.SCADA.Host
{
	/// <summary>
	/// Host program of the runtime, and, linked into their projects, of the development environment, the remote client
	/// and the web-control server: the ApplicationHost runs the startup class that the exe's own .exe.config names.
	/// </summary>
	internal static class HostProgram
	{
		[STAThread]
		private static void Main(string[] args)
		{
			// The launcher hands the registration in as Name=Value arguments, as 053 does for its web-control process;
			// without them the host starts unregistered, with each licence's demo limits.
			Dictionary<string, string> arguments = args.Select(arg => arg.Split(new[] { '=' }, 2)).Where(pair => pair.Length == 2)
				.ToDictionary(pair => pair[0], pair => pair[1]);
			Func<string, string> argument = name => arguments.ContainsKey(name) ? arguments[name] : string.Empty;
			long trialTotal, trialLeft;
			long.TryParse(argument("TrialTotal"), out trialTotal);
			long.TryParse(argument("TrialLeft"), out trialLeft);
			using (ApplicationHost host = new ApplicationHost(argument("RegistrationInfo"), argument("RegistrationKey"),
				bool.TrueString == argument("IsTrial"), trialTotal, trialLeft, argument("HardwareId"), bool.TrueString == argument("IsProtect")))
			{
				if (host.Init())
				{
					host.Run();
				}
			}
		}
	}
}
