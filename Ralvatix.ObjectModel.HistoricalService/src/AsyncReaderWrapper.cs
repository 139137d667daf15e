/*
 * Adapts a callback-based history reader to the Begin/End asynchronous pattern. BeginReadRaw
 * creates an AsyncReadResult, which starts ReadRaw on the wrapped reader. When the reader calls
 * back, the result stores the values, marks itself completed, signals its wait handle if one
 * exists and then invokes the caller's AsyncCallback. EndReadRaw blocks on that handle until
 * completion and returns the stored values. Dispose disposes the wrapped reader and clears the
 * reference.
 */
using System;
using System.Collections.Generic;
using System.Threading;

using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using Ralvatix.ObjectModel.HistoricalService.Resources;
using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.HistoricalService
{
	internal sealed class AsyncReaderWrapper	:	IHistoryAsyncReader1
	{
		#region Nested types

		private sealed class AsyncReadResult	:	IAsyncResult, IHistoryAsyncReaderCallback
		{
			#region Public properties

			public IList<AttributeValue> Values
			{
				get { return m_values; }
			}

			#endregion

			#region IAsyncResult Members

			public bool IsCompleted
			{
				get { return m_isCompleted; }
			}

			public WaitHandle AsyncWaitHandle
			{
				get
				{
					// The handle is created lazily, with a second null check inside the lock.
					// OnReadComplete sets m_isCompleted under the same lock, so a handle created
					// after completion is signalled here at once and a waiter cannot miss the
					// signal.
					if (m_resetEvent == null)
					{
						lock (m_syncObject)
						{
							if (m_resetEvent == null)
							{
								m_resetEvent = new ManualResetEvent(false);

								if (IsCompleted)
								{
									m_resetEvent.Set();
								}
							}
						}
					}

					return m_resetEvent;
				}
			}

			public object AsyncState
			{
				get { return m_state; }
			}

			public bool CompletedSynchronously
			{
				get { return false; }
			}

			#endregion

			#region Creator

			public AsyncReadResult()
			{
				m_isCompleted = false;
				m_syncObject = new object();
				m_values = new AttributeValue[0];
			}

			#endregion

			#region Public methods

			public void BeginRead(
				IHistoryAsyncReader reader, DateTime startTime, DateTime endTime, 
				int count, bool includeBounds, AsyncCallback callback, object state)
			{
				m_callback = callback;
				m_state = state;
				int cancelId;

				// The result is passed both as the cookie and as the callback, so the reader
				// reports back to OnReadComplete on this same instance. The cancel id is not kept.
				reader.ReadRaw(this, startTime, endTime, count, includeBounds, this, out cancelId);
			}

			#endregion

			#region IHistoryAsyncReaderCallback Members

			public void OnReadComplete(object cookie, int error, AttributeValue[] values)
			{
				// A non-zero error code stores an empty array instead of the reader's values, so
				// EndReadRaw returns an empty list on failure rather than throwing.
				m_values = (error == 0) ? values : new AttributeValue[0];

				lock (m_syncObject)
				{
					m_isCompleted = true;

					if (m_resetEvent != null)
					{
						m_resetEvent.Set();
					}
				}

				// The user callback runs only after completion is published, so it can call
				// EndReadRaw without blocking.
				if (m_callback != null)
				{
					m_callback(this);
				}
			}

			public void OnCancelComplete(object cookie)
			{
				throw new NotSupportedException("Отмена этой операции не поддерживается.");
			}

			#endregion

			#region Fields

			private readonly object						m_syncObject;
			private			AsyncCallback				m_callback;
			private			bool						m_isCompleted;
			private			ManualResetEvent			m_resetEvent;
			private			object						m_state;
			private			AttributeValue[]			m_values;

			#endregion
		}

		#endregion

		#region Creator

		public AsyncReaderWrapper(IHistoryAsyncReader reader)
		{
			Constraints.CheckNotNull(reader, "reader");

			m_reader = reader;
		}

		#endregion

		#region IHistoryAsyncReader1 Members

		public IAsyncResult BeginReadRaw(
			DateTime startTime, DateTime endTime, int count, bool includeBounds, 
			AsyncCallback callback, object state)
		{
			AsyncReadResult ret = new AsyncReadResult();
			ret.BeginRead(m_reader, startTime, endTime, count, includeBounds, callback, state);
			return ret;
		}

		public IList<AttributeValue> EndReadRaw(IAsyncResult result)
		{
			AsyncReadResult arr = result as AsyncReadResult;
			
			// Only AsyncReadResult instances are accepted; any other IAsyncResult, or null, raises
			// ArgumentException.
			if (arr == null)
			{
				throw new ArgumentException(Strings.WrongAsyncResultArg);
			}

			if (!result.IsCompleted)
			{
				using (WaitHandle wh = result.AsyncWaitHandle)
				{
					wh.WaitOne();
				}
			}

			return arr.Values;
		}

		#endregion

		#region IDisposable Members

		public void Dispose()
		{
			try
			{
				if (m_reader != null)
				{
					m_reader.Dispose();
				}
			}
			finally
			{
				m_reader = null;
			}
		}

		#endregion

		#region Fields

		private			IHistoryAsyncReader	m_reader;

		#endregion
	}
}
