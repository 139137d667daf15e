/*
 * Creates one shared trace source, "OPCAEClient", at Error level on first use. The lock with a
 * second null check means concurrent first callers create it only once.
 */
using System.Diagnostics;

namespace Ralvatix.Clients.OPCAEClient
{
	public static class OPCAEClientLog
	{
		private static TraceSource s_trace;
		private static readonly object s_sync = new object();

		public static TraceSource Trace
		{ 
			get
			{
				EnsureCreated();
				
				return s_trace;
			}
		}

		public static void EnsureCreated()
		{
			if (s_trace == null)
			{
				lock (s_sync)
				{
					if (s_trace == null)
					{
						s_trace = Ralvatix.Tools.Logging.Log.CreateTrace("OPCAEClient", SourceLevels.Error);
					}
				}
			}
		}
	}
}
