/*
 * Provides one lazily created TraceSource, named NotificationService at Error level, for the
 * notification code.
 */
using Ralvatix.Tools.Logging;

namespace Ralvatix.ObjectModel.NotificationServiceInterfaces
{
    using System.Diagnostics;


    public static class NotificationServiceLog
    {
        public static TraceSource Trace
        {
            get
            {
                EnsureCreated();
                return _trace;
            }
        }

        static TraceSource _trace;

        static readonly object _sync = new object();

        public static void EnsureCreated()
        {
            // The outer check skips the lock once the source exists. The inner check stops two
            // threads that both saw null from creating two sources.
            if (_trace == null)
            {
                lock (_sync)
                {
                    if (_trace == null)
                        _trace = Log.CreateTrace("NotificationService", SourceLevels.Error);
                }
            }
        }

       
    }
}
