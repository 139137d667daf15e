/*
 * Lazily creates one TraceSource using double-checked locking on a volatile field. The source is
 * named with a hyphen-free GUID, so each instance gets a unique name. Whichever EnsureCreated runs
 * first fixes the levels, and later calls change nothing.
 */
using System;
using System.Diagnostics;

using Ralvatix.Tools.Logging;


namespace Ralvatix.SCADA.WebControl.Process
{
	public static class WebControlProcessLog
	{
		private static readonly object s_sync = new object();
		
		private static volatile TraceSource s_trace;
		public static TraceSource Trace
		{
			get
			{
				EnsureCreated();
				return s_trace;
			}
		}
		
		internal static void EnsureCreated()
		{
			if (s_trace == null)
			{
				lock (s_sync)
				{
					if (s_trace == null)
					{
						Debug.AutoFlush = true;
						string guid = Guid.NewGuid().ToString().Replace("-", "");
						s_trace = Log.CreateTrace(
							"WebControlProcess" + guid, SourceLevels.All);
					}
				}
			}
		}
	
		/// <summary>
		/// Works like the parameterless form, but with the given source levels instead of All.
		/// </summary>
		internal static void EnsureCreated(SourceLevels sourceLevels)
		{
			if (s_trace == null)
			{
				lock (s_sync)
				{
					if (s_trace == null)
					{
						Debug.AutoFlush = true;
						string guid = Guid.NewGuid().ToString().Replace("-", "");
						s_trace = Log.CreateTrace(
							"WebControlProcess" + guid, sourceLevels);
					}
				}
			}
		}
	}
}
