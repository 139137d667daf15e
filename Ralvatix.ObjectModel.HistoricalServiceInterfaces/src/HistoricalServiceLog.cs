/*
 * Holds one lazily created trace source named HistoricalService at Error level. EnsureCreated
 * checks for it both outside and inside the lock, so later reads skip the lock and only the first
 * creator assigns it.
 */
using System.Diagnostics;
using Ralvatix.Tools.Logging;

namespace Ralvatix.ObjectModel.HistoricalServiceInterfaces {
    public static class HistoricalServiceLog {
        static readonly object s_sync = new object();

        private static TraceSource s_trace;

        public static TraceSource Trace {
            get {
                EnsureCreated();

                return s_trace;
            }
        }

        internal static void EnsureCreated() {
            if (s_trace == null) {
                lock (s_sync) {
                    if (s_trace == null) {
                        s_trace = Log.CreateTrace("HistoricalService", SourceLevels.Error);
                    }
                }
            }
        }
    }
}
