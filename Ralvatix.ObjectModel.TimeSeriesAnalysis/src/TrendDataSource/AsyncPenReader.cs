/*
 * Reads raw historical values for one pen and serves each request from the last batch fetched in
 * the background. Open asks the historical manager for an async reader and, failing that, wraps a
 * sync reader in AsyncReaderWrapper, which runs the sync read through a delegate's BeginInvoke.
 * ReadRaw starts a background read only when the cached batch does not span the requested interval
 * and no earlier read is pending, then answers at once from the current snapshot. EndReadRaw swaps
 * in the new batch when the read finishes, so fresh data shows up on later calls. Open must come
 * before ReadRaw, and after Dispose ReadRaw throws.
 */
using System;
using System.Collections.Generic;
using cm = System.Collections.ObjectModel;
using System.Globalization;
using System.Threading;

using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.HistoricalService;
using Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend.Binding;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces.TrendBinding;
using HistoricalServiceLog = Ralvatix.ObjectModel.HistoricalService.HistoricalServiceLog;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools;
using Ralvatix.Tools.HistoryDataStorage;
using Ralvatix.Tools.Utilities;

using Diag = System.Diagnostics;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.TrendDataSource
{
	internal sealed class AsyncPenReader
	{
		#region Fields

		/// <summary>
		/// Null until Open succeeds and again after Dispose; IsOpen reports exactly this.
		/// </summary>
		IHistoryAsyncReader1 m_asyncReader = null;
		/// <summary>
		/// Snapshot of the latest completed read. EndReadRaw replaces the whole list instead of
		/// editing it, and readers copy it under the lock.
		/// </summary>
		List<AttributeValue> m_currentData = null;
		bool m_disposed;
		/// <summary>
		/// Result of the last BeginReadRaw, kept so a second read is not started while one is still
		/// running.
		/// </summary>
		IAsyncResult m_resulte;

		#endregion

		#region Open/Close

		public void Dispose()
		{
			if (m_asyncReader != null)
			{
				m_asyncReader.Dispose();
				m_asyncReader = null;
			}

			m_disposed = true;
		}

		public bool IsOpen
		{
			get { return m_asyncReader != null; }
		}

		public bool Open(IHistoricalManager manager, object owner, PenSourceInfo penSource)
		{
			// A fresh empty list on each Open drops data from any earlier binding.
			m_currentData = new List<AttributeValue>();

			try
			{
				// The cast expects a BindingToAttribute; any other binding throws
				// InvalidCastException, which the catch below turns into a false return.
				var attributeLocator = ((BindingToAttribute)penSource.Binding).AttributeLocator;
				m_asyncReader = manager.QueryHistoryAsyncReader(attributeLocator.ObjectLocator, owner,
					attributeLocator.TagDescriptorName, attributeLocator.AttributeDescriptorName, ((BindingToAttribute)penSource.Binding).HistorySettingsGroupName);

				// With no async reader available, a sync reader is adapted so the rest of the
				// class can use a single interface.
				if (m_asyncReader == null)
				{
					IHistorySyncReader syncReader = manager.QueryHistorySyncReader(attributeLocator.ObjectLocator, owner,
						attributeLocator.TagDescriptorName, attributeLocator.AttributeDescriptorName, ((BindingToAttribute)penSource.Binding).HistorySettingsGroupName);

					if (syncReader != null)
					{
						m_asyncReader = new AsyncReaderWrapper(syncReader);
					}
				}
			}
			catch (Exception ex)
			{
                string messege = string.Format(CultureInfo.CurrentCulture,
					"Возникла ошибка запроса AsyncReader для пера {0}.", owner.GetType().FullName);

				HistoricalServiceLog.Trace.TraceData(Diag.TraceEventType.Warning, 0, messege, ex);
				m_asyncReader = null;
				return false;
			}

			// False when neither kind of reader could be obtained.
			return m_asyncReader != null;
		}

		#endregion //Open/Close

		#region ReadRaw

		public AttributeValue[] ReadRaw(DateTime startTime, DateTime endTime, int count, bool includeBounds)
		{
			if (m_disposed)
			{
				throw new ObjectDisposedException(GetType().FullName);
			}

			if(m_asyncReader == null)
			{
				throw new InvalidOperationException();
			}

			bool isRequireUpdate= false;

			// The cache covers a request only if its first point is at or before startTime and its
			// last point is at or after endTime. For example, a cache spanning 10:00–11:00 with a
			// request for 10:30–11:30 needs an update because its last point is earlier than
			// 11:30.
			lock (m_currentData)
			{
				//Проверим будет ли достаточно данных
				if (m_currentData.Count == 0 ||
					m_currentData[m_currentData.Count - 1].LastChangingDateTime < endTime ||
					m_currentData[0].LastChangingDateTime > startTime)
				{
					isRequireUpdate = true;
				}
			}

			// While a read is pending, no new one starts, even for a different interval; callers
			// keep getting the old snapshot until it lands.
			bool isLastRequestFinished = m_resulte == null || m_resulte.IsCompleted;

            if (isRequireUpdate && isLastRequestFinished)
            {
                try 
                { 
                    // A failure to start the read is only traced, so ReadRaw still returns
                    // whatever is cached.
                    m_resulte = m_asyncReader.BeginReadRaw(startTime, endTime, count, includeBounds, new AsyncCallback(EndReadRaw), null);
                }
                catch(Exception ex) 
                {
                    HistoricalServiceLog.Trace.TraceData(Diag.TraceEventType.Warning, 0,
                        "Возникла ошибка чтения трендов для пера примитива Тренд.", ex);
                }
            }

			List<AttributeValue> values;

			lock (m_currentData)
			{
				// The copy lets the interval search run outside the lock while EndReadRaw may
				// replace the list.
				values = new List<AttributeValue>(m_currentData);
			}

			// The result comes from the snapshot, not from the read just started.
			return GetValuesForInterval(startTime, endTime, includeBounds, values);
		}

		/// <summary>
		/// Takes the indexes FindNearestPointForLimit reports for the start limit and the end limit
		/// and returns the inclusive slice between them. For example, indexes 2 and 5 give 4
		/// values. It returns an empty array for an empty list or when either index is -1.
		/// </summary>
		static AttributeValue[] GetValuesForInterval(DateTime startTime, DateTime endTime, bool includeBounds, List<AttributeValue> values)
		{
			if (values.Count < 1)
			{
				return new AttributeValue[0];
			}

			int index1 = HistoryDataListHelper.FindNearestPointForLimit(values, startTime, true, includeBounds);
			int index2 = HistoryDataListHelper.FindNearestPointForLimit(values, endTime, false, includeBounds);
			if(index1 == -1 || index2 == -1)
			{
				return new AttributeValue[0];
			}

			return values.GetRange(index1, (index2 - index1 + 1)).ToArray();
		}

		/// <summary>
		/// Runs as the completion callback on the worker thread. It returns early if the reader was
		/// disposed, or if EndReadRaw throws or yields null, so a failed read leaves the previous
		/// cache in place.
		/// </summary>
		void EndReadRaw(IAsyncResult ar)
		{
			if (m_asyncReader == null)
			{
				return;
			}

			IList<AttributeValue> values = null;

			try
			{
				values = m_asyncReader.EndReadRaw(ar);
			}
            catch(Exception ex) 
            {
                HistoricalServiceLog.Trace.TraceData(Diag.TraceEventType.Warning, 0,
                    "Возникла ошибка чтения трендов для пера примитива Тренд.", ex);
            }

			if (values == null)
			{
				return;
			}

			lock (m_currentData)
			{
				m_currentData = new List<AttributeValue>(values);
			}
		}

		#endregion

		#region Nested Types

		/// <summary>
		/// Adapts an IHistorySyncReader to IHistoryAsyncReader1; the count argument of BeginReadRaw
		/// is not passed on to the sync read.
		/// </summary>
		private sealed class AsyncReaderWrapper: IHistoryAsyncReader1, IDisposable
		{
			public AsyncReaderWrapper(IHistorySyncReader syncReader)
			{
				m_reader = syncReader;
			}

			public IAsyncResult BeginReadRaw(DateTime startTime, DateTime endTime, int count, bool includeBounds,
												AsyncCallback callback, object state)
			{
				var results = new AsynsReadResulte();
				results.BeginReadRaw(m_reader, startTime, endTime, includeBounds, callback, state);
				return results;
			}

			public IList<AttributeValue> EndReadRaw(IAsyncResult result)
			{
				// Blocks the caller until the background read has finished.
				if (!result.IsCompleted)
				{
					using (WaitHandle waitHandle = result.AsyncWaitHandle)
					{
						waitHandle.WaitOne();
					}
				}

				// Only results produced by this wrapper are accepted; any other IAsyncResult
				// throws ArgumentException.
				AsynsReadResulte resulte = result as AsynsReadResulte;
				if (resulte == null)
				{
                    throw new ArgumentException(TimeSeriesAnalysis.Resources.Strings.WrongAsyncResultArg);
				}

				return resulte.Values;
			}

			public void Dispose()
			{
				if (m_reader != null)
				{
					m_reader.Dispose();
				}

				m_reader = null;
			}

			/// <summary>
			/// IAsyncResult over one delegate invocation; it also carries the values that the
			/// invocation read.
			/// </summary>
			private sealed class AsynsReadResulte: IAsyncResult
			{
				AsyncCallback m_callBack;
				object m_state;
				IAsyncResult m_resulte;
				AttributeValue[] m_values;

				public AttributeValue[] Values
				{
					get { return m_values; }
				}

				public void BeginReadRaw(IHistorySyncReader syncReader, DateTime startTime, DateTime endTime, bool includeBounds,
											AsyncCallback callback, object state)
				{
					m_callBack = callback;
					m_state = state;
					// On an exception the read is logged and Values is set to an empty array, so a
					// failed read still completes normally.
					var action = new SimpleAction(delegate()
													{
														try
														{
															//Время начала и время окончания
															syncReader.ReadRaw(startTime, endTime, includeBounds, out m_values);
														}
														catch (Exception ex)
                    									{
															HistoricalServiceLog.Trace.TraceData(Diag.TraceEventType.Error, 0, ex);
															m_values = new AttributeValue[0];
														}
													});
					// The action itself is passed as state so EndInvoke can retrieve the delegate
					// and finish the call.
					m_resulte = action.BeginInvoke(EndInvoke, action);
				}

				/// <summary>
				/// Finishes the delegate call, then invokes the caller's callback with this wrapper
				/// rather than the inner result, so the wrapper's EndReadRaw receives an
				/// AsynsReadResulte.
				/// </summary>
				private void EndInvoke(IAsyncResult ar)
				{
					((SimpleAction)ar.AsyncState).EndInvoke(ar);
					if (m_callBack != null)
					{
						m_callBack(this);
					}
				}

				#region Члены IAsyncResult

				public bool IsCompleted
				{
					get
					{
						// Reports completed before BeginReadRaw has set the inner result.
						return m_resulte == null || m_resulte.IsCompleted;
					}
				}

				public WaitHandle AsyncWaitHandle
				{
					get {
						if (m_resulte == null)
						{
							return null;
						}

						return m_resulte.AsyncWaitHandle;
					}
				}

				public object AsyncState
				{
					get { return m_state; }
				}

				public bool CompletedSynchronously
				{
					// The work always runs on another thread.
					get { return false; }
				}

				#endregion

			}


			IHistorySyncReader m_reader;

		}


		#endregion
	}
}
