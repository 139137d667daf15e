/*
 * Lazily creates the watchdog's single "WdtService" trace source with all levels enabled; the
 * double-checked lock means concurrent first reads create it once.
 */
using System.Diagnostics;
using Ralvatix.Tools.Logging;

namespace Ralvatix.SCADA.RuntimeHostWdtService.Service
{
	/// <summary>
	/// Trace of the watchdog service.
	/// </summary>
	internal static class WdtServiceLog
	{
		private static TraceSource s_trace;
		private static readonly object s_sync = new object();

		public static TraceSource Trace
		{
			get
			{
				if (s_trace == null)
				{
					lock (s_sync)
					{
						if (s_trace == null)
							s_trace = Log.CreateTrace("WdtService", SourceLevels.All);
					}
				}
				return s_trace;
			}
		}
	}
}
