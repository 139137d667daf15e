/*
 * Receives event batches through the event-sink interface, converts them to EventNotification
 * arrays stamped with this instance's client handle, and passes them to the OnEvent override of
 * each advised callback.
 */
namespace Ralvatix.Clients.OPCAEClient.AEAPI
{
	#region Using Directives

	using System;
	using System.Diagnostics;
	using System.Collections.Generic;

	#endregion

	public class OPCAECallbackImpl : Internal.IOPCEventSink
	{
		#region Private Fields

		private readonly Guid m_clientHandle;
		private readonly List<OPCAECallbackImpl> m_callbacks;

		#endregion

		#region Public Constructors

		public OPCAECallbackImpl(Guid clientHandle)
		{
			m_clientHandle = clientHandle;
			m_callbacks = new List<OPCAECallbackImpl>();
		}

		#endregion

		#region IOPCEventSink Members

		/// <summary>
		/// Each advised callback runs in turn on the calling thread while the list lock is held;
		/// any exception from the conversion or from a callback is traced and not passed back to
		/// the caller.
		/// </summary>
		void Internal.IOPCEventSink.OnEvent(int hClientSubscription, bool bRefresh, bool bLastRefresh, int dwCount, Internal.OnEventStruct[] pEvents)
		{
			try
			{
				// Null or empty batches are dropped, so callbacks never receive an empty array.
				if ((pEvents != null) && (pEvents.Length != 0))
				{
					EventNotification[] notifications = Internal.Interop.GetEventNotifications(pEvents);
					for (int i = 0; i < notifications.Length; i++)
					{
						notifications[i].ClientHandle = m_clientHandle;
					}
					lock (m_callbacks)
					{
						foreach (OPCAECallbackImpl callback in m_callbacks)
						{
							callback.OnEvent(notifications, bRefresh, bLastRefresh);
						}
					}
				}
			}
			catch (Exception exception)
			{
				OPCAEClientLog.Trace.TraceData(TraceEventType.Error, 0, exception);
			}
		}

		protected virtual void OnEvent(EventNotification[] notifications, bool bRefresh, bool bLastRefresh)
		{
		}

		#endregion

		#region Public Methods

		public void Advise(OPCAECallbackImpl callback)
		{
			lock (m_callbacks)
			{
				m_callbacks.Add(callback);
			}
		}

		public void Unadvise(OPCAECallbackImpl callback)
		{
			lock (m_callbacks)
			{
				m_callbacks.Remove(callback);
			}
		}

		#endregion
	}
}
