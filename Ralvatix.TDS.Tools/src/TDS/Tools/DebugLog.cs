/*
 * Lazily creates one shared "Debug" trace source at Information level. Double-checked locking on
 * s_sync ensures that concurrent first calls create it once.
 */
using System.Diagnostics;
using System.Windows.Forms;
using Ralvatix.Tools.Logging;

namespace Ralvatix.TDS.Tools
{
	public static class DebugLog
	{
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
						s_trace = Log.CreateTrace("Debug", SourceLevels.Information);
					}
				}
			}
		}

		private static readonly object s_sync = new object();
		private static TraceSource s_trace;
	}
}
