/*
 * Lazily creates one shared TraceSource named "WebServiceClient" at Error level through
 * Log.CreateTrace, with a double-checked lock so concurrent first callers of Trace or
 * EnsureCreated create it once.
 */
using System.Diagnostics;

using Ralvatix.Tools.Logging;

namespace Ralvatix.ObjectModel.WebServicesInterfaces
{
  public static class WebServiceClientLog
  {
    private static readonly object s_sync = new object();
    static TraceSource s_trace;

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
            s_trace = Log.CreateTrace("WebServiceClient", SourceLevels.Error);
        }
      }
    }
  }
}
