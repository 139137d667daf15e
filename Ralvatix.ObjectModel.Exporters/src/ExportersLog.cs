/*
 * Lazily creates one shared "Exporters" trace source at Error level. Double-checked locking
 * ensures concurrent first callers create it only once, and Trace ensures creation before
 * returning it.
 */
using System.Diagnostics;
using Ralvatix.Tools.Logging;

namespace Ralvatix.ObjectModel.Exporters
{
    public static class ExportersLog
    {
        public static void EnsureCreated()
        {
            if (_trace == null)
            {
                lock (_sync)
                {
                    if (_trace == null)
                    {
                        _trace = Log.CreateTrace($"Exporters", SourceLevels.Error);
                    }
                }
            }
        }

        public static TraceSource Trace
        {
            get
            {
                EnsureCreated();
                return _trace;
            }
        }

        private static readonly object _sync = new object();

        /// <summary>
        /// volatile lets the unlocked first check see a fully published instance.
        /// </summary>
        private static volatile TraceSource _trace;

    }
}
