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
		/// The field is checked outside the lock and again inside it, so only one trace is ever
		/// created. The trace logs errors only.
		/// </summary>
		internal static void EnsureCreated()
		{
			if (_trace == null)
			{
				lock (_sync)
				{
					if (_trace == null)
					{
						_trace = Ralvatix.Tools.Logging.Log.CreateTrace("WebServiceConnector", System.Diagnostics.SourceLevels.Error);
					}
				}
			}
		}

		#endregion Internal Methods

		#region Private Fields

		private static readonly object _sync = new object();
		private static volatile System.Diagnostics.TraceSource _trace;

		#endregion Private Fields
	}
}
