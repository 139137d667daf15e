using System.Diagnostics;

using Ralvatix.Tools.Logging;

namespace Ralvatix.ObjectModel
{
  /// <summary>
  /// Defines static class that provides trace logging for ObjectModel assembly.
  /// </summary>
  public static class ObjectModelLog
  {

    #region Methods

    #region Properties

    /// <summary>
    /// Gets the trace source associated with Ralvatix.ObjectModel assembly.
    /// </summary>
    public static TraceSource Trace
    {
      get
      {
        // Creates the source on first access, so callers never see null.
        EnsureCreated();
        return s_trace;
      }
    }

    #endregion
    #endregion

    #region Implementation

    #region Methods

    internal static void EnsureCreated()
    {
      // Unlocked check lets every call after the first skip the lock.
      if (s_trace == null)
      {
        lock (s_sync)
        {
          if (s_trace == null)
          {
            // Double-checked inside the lock so concurrent first callers create only one trace
            // source; the default level records errors only.
            s_trace = Log.CreateTrace("ObjectModel", SourceLevels.Error);
          }
        }
      }
    }

    #endregion
    #region Fields

    private static readonly object s_sync = new object();

    private static TraceSource s_trace;

    #endregion
    #endregion
  }

}
