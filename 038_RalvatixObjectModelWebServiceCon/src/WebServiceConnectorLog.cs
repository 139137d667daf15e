namespace Ralvatix.ObjectModel.WebServiceConnector
{
	internal static class WebServiceConnectorLog
	{
		#region Internal Proterties

		/// <summary>
		/// Every read goes through EnsureCreated, so the trace exists even if Initialize has not
		/// yet run.
		/// </summary>
		internal static System.Diagnostics.TraceSource Trace
		{
			get
			{
				EnsureCreated();

				return _trace;
			}
		}

		#endregion Internal Proterties

		#region Internal Methods

		/// <summary>
		/// The field is checked only outside the lock, so two threads that both see null will each
		/// create a trace and the last one kept wins. The trace logs errors only.
		/// </summary>
		internal static void EnsureCreated()
		{
			if (_trace == null)
			{
				lock (_sync)
				{
					_trace = Ralvatix.Tools.Logging.Log.CreateTrace("WebServiceConnector", System.Diagnostics.SourceLevels.Error);
				}
			}
		}

		#endregion Internal Methods

		#region Private Fields

		private static readonly object _sync = new object();
		private static System.Diagnostics.TraceSource _trace;

		#endregion Private Fields
	}
}
