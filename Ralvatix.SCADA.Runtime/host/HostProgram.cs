using System;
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
		private static void Main()
		{
			// The launcher that reads the hardware key is not here, so the host starts as it does without a key: no
			// registration, no hardware id, not protected, in trial (each licence's demo limits).
			using (ApplicationHost host = new ApplicationHost(string.Empty, string.Empty, true, 30, 30, string.Empty, false))
			{
				if (host.Init())
				{
					host.Run();
				}
			}
		}
	}
}
