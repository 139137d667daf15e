using System.Diagnostics;

using Ralvatix.Tools.Logging;

namespace Ralvatix.ObjectModel.WebServiceWideTrackConnector
{
    /// <summary>
    /// Lazily created trace source for the data access connector, logging at Error level.
    /// </summary>
    internal static class WebServiceWideTrackDAConnectorLog
    {
        static private readonly object _sync = new object();
        static private volatile TraceSource _trace;

        static internal TraceSource Trace
        {
            get
            {
                EnsureCreated();
                return _trace;
            }
        }

        /// <summary>
        /// The field is checked outside the lock and again inside it, so only one trace source is
        /// ever created.
        /// </summary>
        static internal void EnsureCreated()
        {
            if (_trace == null)
            {
                lock (_sync)
                {
                    if (_trace == null)
                        _trace = Log.CreateTrace("WebServiceWideTrackDAConnector", SourceLevels.Error);
                }
            }
        }

    }
}
