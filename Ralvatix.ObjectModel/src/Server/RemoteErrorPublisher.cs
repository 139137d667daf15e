/*
 * Reports remote-call failures. Publish writes the sender's type and the exception to a lazily
 * created trace source, then raises ErrorRaised with a RemoteErrorEventArgs.
 */
namespace Ralvatix.ObjectModel.Server
{
	#region Using directives

	using System;
	using System.Diagnostics;

	using Ralvatix.Tools.Logging;
	using Ralvatix.Tools.Utilities;

	#endregion //Using directives

	public static class RemoteErrorPublisher
	{
		public static TraceSource Trace
		{
			get
			{
				EnsureCreated();
				return s_trace;
			}
		}

		private static readonly object s_sync = new object();

		private static TraceSource s_trace;

		public static event EventHandler<RemoteErrorEventArgs> ErrorRaised;

		public static void Publish(object sender, Exception exception)
		{
			Constraints.CheckNotNull(exception, "e");

			Trace.TraceData(TraceEventType.Warning, 0, sender.GetType() + ": " + exception);

			// Copying the delegate to a local keeps a concurrent unsubscribe from nulling it
			// between the check and the call.
			var handler = ErrorRaised;
			if (handler != null)
				handler(sender, new RemoteErrorEventArgs(exception));
		}

		/// <summary>
		/// Double-checked creation under s_sync means only one TraceSource is created, even when
		/// several threads publish at once.
		/// </summary>
		internal static void EnsureCreated()
		{
			if (s_trace == null)
			{
				lock (s_sync)
				{
					if (s_trace == null)
					{
						s_trace = Log.CreateTrace("ObjectModel.Remoting", SourceLevels.Error);
					}
				}
			}
		}
	}

	public class RemoteErrorEventArgs: EventArgs
	{
		public RemoteErrorEventArgs(Exception exception)
		{
			Constraints.CheckNotNull(exception, "e");
			this.m_e = exception;
		}

		public Exception Error
		{
			get { return m_e; }
		}

		private readonly Exception m_e;
	}
}
