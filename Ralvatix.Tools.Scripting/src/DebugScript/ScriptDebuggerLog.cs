using System.Diagnostics;
using Ralvatix.Tools.Logging;

namespace Ralvatix.Tools.Scripting.DebugScript
{
	/// <summary>
	/// Provides access to the <see cref="System.Diagnostics.TraceSource"/> instance the.
	/// </summary>
	public static class ScriptDebuggerLog
	{
		#region Private Member Variables

		static TraceSource s_trace;
		static readonly object s_sync = new object();

		#endregion

		#region Public Member Properties

		/// <summary>
		/// Gets the activity trace.
		/// </summary>
		/// <value>The trace.</value>
		public static TraceSource Trace
		{
			get
			{
				EnsureCreated();
				return s_trace;
			}
		}

		#endregion

		#region Internal Member Functions

		internal static void EnsureCreated()
		{
			if (s_trace == null)
			{
				// Double-checked locking: the outer check avoids taking the lock once the trace
				// exists, and the inner check makes sure only one trace is created.
				lock (s_sync)
				{
					if (s_trace == null)
					{
						s_trace = Ralvatix.Tools.Logging.Log.CreateTrace("ScriptDebugger", SourceLevels.All);
					}
				}
			}
		}

		#endregion
	}
}
