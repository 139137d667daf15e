/*
 * Lazily creates one shared trace source named "OPCClient" at Error level; EnsureCreated checks
 * for null, then locks and checks again, so the Trace getter and direct calls share one instance.
 */
using System.Diagnostics;

namespace Ralvatix.Clients.OPCClient
{
	public static class OPCClientLog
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
						s_trace = Ralvatix.Tools.Logging.Log.CreateTrace("OPCClient", SourceLevels.Error);
					}
				}
			}
		}
	}
}
