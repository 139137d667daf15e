/*
 * Gives the engine one shared TraceSource named GraphicEngine, at Error level, created on first
 * access.
 */
using System.Diagnostics;
using Ralvatix.Tools.Logging;

namespace Ralvatix.GraphicEngine
{
    public static class GraphicEngineLog
    {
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
            // The outer check skips the lock once the source exists. The inner check stops two
            // threads that both saw null from each creating a source.
            if (s_trace == null)
            {
                lock (s_sync)
                {
                    if (s_trace == null)
                    {
                        s_trace = Log.CreateTrace("GraphicEngine", SourceLevels.Error);
                    }
                }
            }
        }

        private static readonly object s_sync = new object();
        private static TraceSource s_trace;
    }
}
