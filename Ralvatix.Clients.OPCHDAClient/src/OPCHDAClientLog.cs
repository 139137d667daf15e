using System.Diagnostics;

namespace Ralvatix.Clients.OPCHDAClient
{
    /// <summary>
    ///     Log-ul specific pentru OPC HDA.
    /// </summary>
    public static class OPCHDAClientLog
    {
        private static readonly object s_sync = new object();
        private static TraceSource s_trace;

        /// <summary>
        ///     Instanța de trace ce se poate utiliza.
        /// </summary>
        public static TraceSource Trace
        {
            get
            {
                EnsureCreated();
                return s_trace;
            }
        }

        /// <summary>
        ///    Asigură, thread-safe, crearea instanței de trace dacă nu există încă.
        /// </summary>
        public static void EnsureCreated()
        {
            // Double-checked lock: the outer test skips locking once the trace exists, and the
            // inner one stops two threads that both saw null from creating two traces.
            if (s_trace is null)
            {
                lock (s_sync)
                {
                    if (s_trace is null)
                    {
                        // Only Error-level events pass unless the source's switch is changed.
                        s_trace = Ralvatix.Tools.Logging.Log.CreateTrace("OPCHDAClient", SourceLevels.Error);
                    }
                }
            }
        }
    }
}
