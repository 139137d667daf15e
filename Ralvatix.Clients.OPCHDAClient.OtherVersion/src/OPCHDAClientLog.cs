/*
 * Provides one lazily created error-level TraceSource for the HDA client. The Trace getter calls
 * EnsureCreated, whose double-checked lock on s_sync creates the source only once under concurrent
 * first use.
 */
using System.Diagnostics;

using Ralvatix.Tools.Logging;


namespace Ralvatix.Clients.OPCHDAClient
{
	public static class OPCHDAClientLog
	{
		#region Private fields

		private static readonly object s_sync = new object();

		private static TraceSource s_trace;
		

		#endregion






		#region Properties

		public static TraceSource Trace
		{
			get
			{
				EnsureCreated();

				return s_trace;
			}
		}

		#endregion






		#region Members
		
		public static void EnsureCreated()
		{
			if (s_trace == null)
			{
				lock (s_sync)
				{
					if (s_trace == null)
					{
						s_trace = Log.CreateTrace("OPCHDAClient", SourceLevels.Error);
					}
				}
			}
		}

		#endregion
	}
}
