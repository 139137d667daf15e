/*
 * Hands out one shared TraceSource named "Reporting" at Error level, created on first need. The
 * Trace getter and the assembly initializer both call EnsureCreated. That method tests the field,
 * locks and tests again, so concurrent first calls create only one source.
 */
using System.Diagnostics;
using Ralvatix.Tools.Logging;

namespace Ralvatix.Reporting.Core
{
    public static class ReportingLog
    {
        #region Public members

        public static TraceSource Trace
        {
            get
            {
                EnsureCreated();
                return s_trace;
            }
        }

        #endregion

        #region Private members

        private static TraceSource s_trace;

        private static readonly object s_sync = new object();

        #endregion

        #region Internal members

        internal static void EnsureCreated()
        {
            if (s_trace == null)
                lock (s_sync)
                    if (s_trace == null)
                        s_trace = Log.CreateTrace("Reporting", SourceLevels.Error);
        }

        #endregion
    }
}
