using System.Diagnostics;

using Ralvatix.Tools.Logging;

namespace Ralvatix.ObjectModel.WebServiceWideTrackConnector
{
    /// <summary>
    /// Lazily created trace source for the historical connector, logging at Error level.
    /// </summary>
    internal static class WebServiceWideTrackHDAConnectorLog
    {
        static private readonly object _sync = new object();
        static private TraceSource _trace;

        static internal TraceSource Trace
        {
            get
            {
                EnsureCreated();
                return _trace;
            }
        }

        /// <summary>
        /// Two threads can both see null and each create a trace source; the later assignment wins.
        /// </summary>
        static internal void EnsureCreated()
        {
            if (_trace == null)
            {
                lock (_sync)
                {
                    _trace = Log.CreateTrace("WebServiceWideTrackHDAConnector", SourceLevels.Error);
                }
            }
        }

    }
}
