/*
 * Gives the module one lazily created TraceSource named "TimeSeriesAnalysis" at Error level. Trace
 * and EnsureCreated share it.
 */
using System.Diagnostics;
using Ralvatix.Tools.Logging;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis
{
    public static class TimeSeriesAnalysisLog
    {
        public static TraceSource Trace
        {
            get
            {
                EnsureCreated();
                return TimeSeriesAnalysisLog.s_trace;
            }
        }

        internal static void EnsureCreated()
        {
            // Double-checked locking: the outer test avoids the lock once the source exists. The
            // inner test stops two threads that both passed the outer test from creating it twice.
            if (TimeSeriesAnalysisLog.s_trace == null)
            {
                lock (TimeSeriesAnalysisLog.s_sync)
                {
                    if (TimeSeriesAnalysisLog.s_trace == null)
                    {
                        TimeSeriesAnalysisLog.s_trace = Ralvatix.Tools.Logging.Log.CreateTrace("TimeSeriesAnalysis", SourceLevels.Error);
                    }
                }
            }
        }

        private static readonly object s_sync = new object();
        private static TraceSource s_trace;
    }
}
