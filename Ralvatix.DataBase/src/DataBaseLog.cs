/*
 * Builds the store's single trace source on first request, using a check, a lock and a second
 * check so concurrent first callers share one instance.
 */
using System.Diagnostics;
using Ralvatix.Tools.Logging;

namespace Ralvatix.DataBase
{
    /// <summary>
    /// Shared trace source of the store, created on first use at Error level.
    /// </summary>
    public static class DataBaseLog
    {
        private static readonly object s_sync = new object();
        private static TraceSource s_trace;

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
                    // Repeated under the lock so a thread that waited behind another's creation
                    // doesn't replace it.
                    if (s_trace == null)
                        s_trace = Log.CreateTrace("DataBase", SourceLevels.Error);
                }
            }
        }
    }
}
