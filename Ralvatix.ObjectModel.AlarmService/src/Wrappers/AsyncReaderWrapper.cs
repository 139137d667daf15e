using System;
using System.Threading;
using System.Collections.Generic;
using System.Diagnostics;

using Ralvatix.Tools;
using Ralvatix.Tools.Alarms;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.AlarmServiceInterfaces;


namespace Ralvatix.ObjectModel.AlarmService.Wrappers
{
	#region IEventAsyncReader

	/// <summary> Wрapper, прокси класс. </summary>
	/// <remarks> ADD 20/2/2009. </remarks>
	public sealed class AsyncReaderWrapper : IEventAsyncReader
	{
		#region Data

		/// <summary>
		/// Owned by this wrapper: Dispose disposes it. Nothing checks for null here, so a null
		/// reader only fails later on the worker thread.
		/// </summary>
		private IEventSyncReader m_reader;

		#endregion

		#region Constructors

		/// <summary> Initializes a new instance of the <see cref="Ralvatix.ObjectModel.AlarmService.Wrappers.AsyncReaderWrapper"/> class. </summary>
		/// <remarks> ADD 20/2/2009. </remarks>
		/// <param name="syncReader"> The IEventSyncReader to process. </param>
		public AsyncReaderWrapper(IEventSyncReader syncReader)
		{
			m_reader = syncReader;
		}

		#endregion

		#region IEventAsyncReader Members
		/// <summary> Begins read accessing. </summary>
		/// <remarks> ADD 20/2/2009. </remarks>
		/// <param name="filters"> Фильтров, подлежащих проверке. </param>
		/// <param name="state">   The state object. </param>
		/// <param name="count">   Сколько количество объектов каждого типа (Events, Sounds) надо возвратить. </param>
		/// <param name="startTime">   The начальное время. </param>
		/// <param name="endTime">   The конечное время. </param>
		/// <param name="includeBounds">   A Boolean to process. </param>
		/// <param name="callback">   Обратный вызов, подлежащий инициированию после завершения операции. </param>
		/// <returns> An IAsyncResult. </returns>
		public IAsyncResult BeginReadEvents(DateTime startTime, DateTime endTime, int count, Boolean includeBounds, IEventNotificationFilter[] filters, AsyncCallback callback, Object state)
		{
			// Each call gets its own result object; the read runs on a delegate worker thread, and
			// true selects full notifications.
			AsynsReadResulte asynsReadResulte = new AsynsReadResulte();
			asynsReadResulte.BeginReadRaw(m_reader, startTime, endTime, count, includeBounds, filters, callback, state, true);
			return asynsReadResulte;
		}

		/// <summary> Ends read events. </summary>
		/// <remarks> ADD 20/2/2009. </remarks>
		/// <exception cref="ArgumentException"> Thrown when the method is called with an invalid object. </exception>
		/// <param name="result"> Результат выполнения операции. </param>
		/// <returns> A list of IEventNotification. </returns>
		public IList<IEventNotification> EndReadEvents(IAsyncResult result)
		{
			// Only results created by this class are accepted, since the data lives in the private
			// result type.
			AsynsReadResulte asynsResulte = result as AsynsReadResulte;
			if (asynsResulte == null)
				throw new ArgumentException(Resources.Strings.WrongAsyncResultArg);

			// Blocks until the worker finishes. The wait handle is disposed after use, so a second
			// End call on the same result must not need it.
			if (!result.IsCompleted)
				using (WaitHandle wh = result.AsyncWaitHandle)
					wh.WaitOne();

			// Never null after completion: a failed read yields an empty array instead of an
			// exception.
			return (IList<IEventNotification>)asynsResulte.Data;
		}

		public IAsyncResult BeginReadEventTimeStamps(DateTime startTime, DateTime endTime, Int32 count, Boolean includeBounds, IEventNotificationFilter[] filters, AsyncCallback callback, Object state)
		{
			AsynsReadResulte asynsReadResulte = new AsynsReadResulte();
			// Same path as BeginReadEvents, but false selects the timestamp read.
			asynsReadResulte.BeginReadRaw(m_reader, startTime, endTime, count, includeBounds, filters, callback, state, false);
			return asynsReadResulte;
		}

		public IList<DateTime> EndReadEventTimeStamps(IAsyncResult result)
		{
			AsynsReadResulte asynsResulte = result as AsynsReadResulte;
			if (asynsResulte == null)
				throw new ArgumentException(Resources.Strings.WrongAsyncResultArg);

			if (!result.IsCompleted)
				using (WaitHandle wh = result.AsyncWaitHandle)
					wh.WaitOne();

			return (IList<DateTime>)asynsResulte.Data;
		}
		
		/// <summary>
		/// After Dispose this returns DateTime.MinValue (default DateTime) instead of throwing.
		/// </summary>
		public DateTime GetLatestEventTimeStamp()
		{
			if (m_reader != null)
				return m_reader.GetLatestEventTimeStamp();
			else
				return new DateTime();
		}

		public void Dispose()
		{
			if (m_reader != null)
				m_reader.Dispose();
			// Cleared so a second Dispose does not dispose the reader twice.
			m_reader = null;
		}
		
		#endregion

		/// <summary>
		/// IAsyncResult over a delegate BeginInvoke; Data holds the read result once the worker is
		/// done.
		/// </summary>
		private sealed class AsynsReadResulte : IAsyncResult
		{
			#region Data
			
			private AsyncCallback m_callBack;
			private Object m_state;
			private IAsyncResult m_resulte;
			
			private object m_data;
			
			#endregion

			public object Data
			{
				get { return m_data; }
			}

			public void BeginReadRaw(
				IEventSyncReader syncReader, 
				DateTime startTime, 
				DateTime endTime, 
				int count, 
				Boolean includeBounds, 
				IEventNotificationFilter[] filters, 
				AsyncCallback callback, 
				Object state,
				Boolean isEvents)
			{
				// Stored before the work starts so EndInvoke can see the callback even if the
				// worker finishes at once.
				m_callBack = callback;
				m_state = state;

				SimpleAction action = delegate
				{
					try
					{
						// Data is written on the worker thread and read by End* after the wait,
						// which orders the two.
						m_data = isEvents 
							? (Object)syncReader.ReadEvents(startTime, endTime, count, includeBounds, filters) 
							: (Object)syncReader.ReadEventTimeStamps(startTime, endTime, count, includeBounds, filters);
					}
					catch (Exception e)
					{
						// Errors are logged and swallowed; callers see an empty list and cannot
						// tell failure from no events.
						ObjectModelLog.Trace.TraceData(TraceEventType.Error, 0, e);

						m_data = isEvents
							? (Object)new IEventNotification[0]
							: (Object)new DateTime[0];
					}
				};

				// EndInvoke on the delegate is never called here, so completion is observed only
				// through this result.
				m_resulte = action.BeginInvoke(new AsyncCallback(EndInvoke), null);
			}

			private void EndInvoke(IAsyncResult ar)
			{
				// The callback receives this wrapper, not the inner delegate result, so End* can
				// cast it back.
				if (m_callBack != null)
					m_callBack(this);
			}

			#region IAsyncResult Members

			public Boolean IsCompleted
			{
				// Reports completed before BeginReadRaw has set the inner result, so End* would
				// not wait in that window.
				get { return m_resulte == null || m_resulte.IsCompleted; }
			}

			public WaitHandle AsyncWaitHandle
			{
				// Null until the read starts; End* only reaches it when IsCompleted is false, when
				// it is set.
				get { return m_resulte == null ? null : m_resulte.AsyncWaitHandle; }
			}

			public object AsyncState
			{
				get { return m_state; }
			}

			public Boolean CompletedSynchronously
			{
				get { return false; }
			}

			#endregion
		}
	}

	#endregion
}
