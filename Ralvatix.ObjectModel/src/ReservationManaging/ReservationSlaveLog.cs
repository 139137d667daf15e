/*
 * Gives the slave-side code, including the acknowledgment and user-value polling services, one
 * shared TraceSource named ReservationSlave. It is created lazily under double-checked locking on
 * s_sync with SourceLevels.Error.
 */
using System.Diagnostics;
using Ralvatix.Tools.Logging;

namespace Ralvatix.ObjectModel.ReservationManaging
{
    public static class ReservationSlaveLog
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
                    if (s_trace == null)
                        s_trace = Log.CreateTrace("ReservationSlave", SourceLevels.Error);
                }
            }
        }
    }
}
