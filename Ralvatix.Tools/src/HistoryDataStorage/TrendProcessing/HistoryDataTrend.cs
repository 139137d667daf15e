using System;
using System.Collections.Generic;
using System.Threading;
using Ralvatix.Tools.HistoryDataStorage.OPCHDA;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Tools.HistoryDataStorage.TrendProcessing
{
	/// <summary>
	/// Provides the tools for historical data buffering, seting and getting.
	/// </summary>
	/// <typeparam name="T">The type of processed OPC data.</typeparam>
	public sealed class HistoryDataTrend<T> : IHDAAsyncRead<T>, IHDASyncRead<T>, IHDASyncUpdate<T>, IDisposable where T : struct, ITimed
	{
		/// <summary>
		/// The maximum buffer size.
		/// </summary>
		public const int MaxBufferSize = 1000000;

		/// <summary>
		/// The minimum buffer size.
		/// </summary>
		public const int MinBufferSize = 1;

		#region Reference to the buffer object

		/// <summary>
		/// The object for buffering
		/// </summary>
		private TrendBuffer<T> m_buffer;

		/// <summary>
		/// The object that guards the buffer, which may be replaced when it is reloaded
		/// </summary>
		private readonly Object m_syncRoot = new Object();

		/// <summary>
		/// The storage gateway
		/// </summary>
		private IHistoryDataStorageGateway<T> m_storageGateway;

		#endregion

		#region Creation

		/// <summary>
		/// Initializes a new instance of the <see cref="HistoryDataTrend{T}"/> class.
		/// </summary>
		/// <param name="storageGateway">The storage gateway.</param>
		/// <param name="bufferSize">The size of the buffer.</param>
		public HistoryDataTrend(IHistoryDataStorageGateway<T> storageGateway, Int32 bufferSize)
		{
			// The gateway is required because the buffer loads its initial contents from it and
			// flushes new points into it.
			Constraints.CheckNotNull(storageGateway, "storageGateway");
			// Valid sizes run from MinBufferSize (1) to MaxBufferSize (1000000) inclusive; the
			// size is the number of points kept in memory and also the batch size for flushing.
			if (bufferSize < 1 || bufferSize > MaxBufferSize)
			{
				throw new ArgumentOutOfRangeException("bufferSize");
			}

			m_storageGateway = storageGateway;
			m_buffer = new TrendBuffer<T>(m_storageGateway, bufferSize);
		}

		#endregion

		#region Implementation of the IHistoryDataTrend

		/// <summary>
		/// Begins an asynchronous request for data from the storage.
		/// </summary>
		/// <param name="startTime">The start time.</param>
		/// <param name="endTime">The end time.</param>
		/// <param name="count">The number of points returned.</param>
		/// <param name="includeBounds">Process interval bounds.</param>
		/// <param name="callback">An AsyncCallback delegate that references the method to invoke when the asynchronous read operation completes. Can be a null reference</param>
		/// <param name="state">A user-provided object that distinguishes this asynchronous read operation request from other requests. Cannot be a null reference and must be serializable</param>
		public IAsyncResult BeginReadRaw(DateTime startTime, DateTime endTime, Int32 count, Boolean includeBounds, AsyncCallback callback, Object state)
		{
			//check storage disposing
			var storage = m_storageGateway;
			// The gateway field is set to null by Dispose, so a null copy here means the trend has
			// been disposed. The local copy keeps later calls on one reference even if Dispose
			// runs concurrently.
			if (storage == null)
			{
				throw new ObjectDisposedException("HistoryDataTrend");
			}

			//try fill buffer
			var asyncOperation = new ReadRawAsyncResult(storage) { UserCallback = callback, AsyncState = state };
			lock (m_syncRoot)
			{
				// An empty buffer is reloaded from storage so that reads can be served from memory
				// again, for example after a write operation cleared it.
				if (m_buffer.Count < 1)
				{
					FillBuffer();
				}

				// The buffer is read while the trend lock is held, so it is neither replaced nor
				// changed during this call.
				asyncOperation.ReadRawInvoke(m_buffer, startTime, endTime, count, includeBounds);
			}
			return asyncOperation;
		}

		/// <summary>
		/// Waits for a pending asynchronous read to complete and returns an array of OPCItemPartialResult structures containing the quality, timestamp, and associated time information for each historian item.
		/// </summary>
		/// <param name="result">The reference to the pending asynchronous request to finish</param>
		public IList<T> EndReadRaw(IAsyncResult result)
		{
			var rawAsyncResult = result as ReadRawAsyncResult;
			if (rawAsyncResult == null)
			{
				throw new ArgumentException(Resources.Strings.WrongAsyncResultArg);
			}

			// Disposing the wait handle after waiting means the same IAsyncResult cannot be waited
			// on a second time.
			using (var waitHandle = result.AsyncWaitHandle)
			{
				waitHandle.WaitOne();
			}

			return rawAsyncResult.HistoryData;
		}

		/// <summary>
		/// Initiates an inserting of a set of historical data values.
		/// </summary>
		/// <param name="points">An array of points that contains the new values</param>
		public void InsertRange(IList<T> points)
		{
			lock (m_syncRoot)
			{
				// Pending points are flushed before the storage is changed. Because the gateway
				// queues jobs in order, the buffered points are written before the new data. The
				// buffer is then cleared so the next read reloads it with the updated contents.
				m_buffer.Flush();
				m_buffer.Clear();
			}
			// This call is made outside the lock; the gateway only queues the job, so the buffer
			// is not blocked while storage does the work.
			m_storageGateway.InsertRange(points);
		}

		/// <summary>
		/// Initiates a replacing of a set of historical data values.
		/// </summary>
		/// <param name="points">An array of points that contains the new values</param>
		public void ReplaceRange(IList<T> points)
		{
			lock (m_syncRoot)
			{
				m_buffer.Flush();
				m_buffer.Clear();
			}
			m_storageGateway.ReplaceRange(points);
		}

		/// <summary>
		/// Initiates an insertign or replacing of a set of historical data values.
		/// </summary>
		/// <param name="points">An array of points that contains the new values</param>
		public void InsertReplaceRange(IList<T> points)
		{
			lock (m_syncRoot)
			{
				m_buffer.Flush();
				m_buffer.Clear();
			}
			m_storageGateway.InsertReplaceRange(points);
		}

		/// <summary>
		/// Initiates a remove of a set of historical data values.
		/// </summary>
		/// <param name="startTime">The start time</param>
		/// <param name="endTime">The end time</param>
		public void RemoveRange(DateTime startTime, DateTime endTime)
		{
			lock (m_syncRoot)
			{
				m_buffer.Flush();
				m_buffer.Clear();
			}
			m_storageGateway.RemoveRange(startTime, endTime);
		}

		/// <summary>
		/// Reads raw historical data values for the particular time interval.
		/// </summary>
		/// <param name="startTime">The start time</param>
		/// <param name="endTime">The end time</param>
		/// <param name="count">The number of requested points</param>
		/// <param name="includeBounds">Process interval bounds</param>
		public IList<T> ReadRaw(DateTime startTime, DateTime endTime, Int32 count, Boolean includeBounds)
		{
			//check storage disposing
			var storage = m_storageGateway;
			if (storage == null)
			{
				throw new ObjectDisposedException("HistoryDataTrend");
			}

			//values buffer
			var bufferData = new List<T>();

			//try read from buffer
			Boolean isBufferIntervalOut = true;
			lock (m_syncRoot)
			{
				if (m_buffer.Count < 1)
				{
					FillBuffer();
				}

				if (m_buffer.Count > 0)
				{
					var buffered = m_buffer.GetRange(startTime, endTime, count, includeBounds);
					// The start limit is the earlier of the two times because a request may run
					// backwards (start later than end).
					var startLimit = Math.Min(startTime.Ticks, endTime.Ticks);
					// If the whole interval begins at or after the oldest buffered point, the
					// buffer alone can answer it and storage is not read.
					if (startLimit >= m_buffer[0].TimeStamp.Ticks)
					{
						return buffered;
					}

					// The buffer is treated as missing the interval when it returned nothing, or
					// when it returned only the bound point and that point lies after the whole
					// interval.
					isBufferIntervalOut = (buffered.Count < 1 || (includeBounds && buffered.Count == 1 && Math.Max(startTime.Ticks, endTime.Ticks) < buffered[0].TimeStamp.Ticks));
					bufferData = new List<T>(buffered);
				}
			}

			if (!isBufferIntervalOut)
			{
				var isRevers = startTime > endTime;
				var storageCount = GetStorageTimeIntervalAndCount(startTime, endTime, count, bufferData,
					out var storageStartTime, out var storageEndTime);
				// Storage is read only for the part of the interval before the buffer (or after
				// it, for a reverse read), and the result is then joined with the buffered points.
				var storagePoints = new List<T>(storage.ReadRaw(storageStartTime, storageEndTime, storageCount, includeBounds));
				return MergeBufferAndStoragePoints(isRevers, count, bufferData, storagePoints);
			}

			var storageData = storage.ReadRaw(startTime, endTime, count, includeBounds);
			// When storage has no data, whatever the buffer returned is used instead.
			return storageData.Count != 0 ? storageData : bufferData;
		}

		/// <summary>
		/// Get next on the boundary of storage file time stamps for the specified interval
		/// </summary>
		/// <param name="startTime">The start time</param>
		/// <param name="endTime">The end time</param>
		/// <param name="count">The number of requested points</param>
		/// <param name="includeBounds">Process interval bounds</param>
		public List<DateTime> GetNextIntervalStartTimeStamp(DateTime startTime, DateTime endTime, Int32 count, Boolean includeBounds)
		{
			//check storage disposing
			var storage = m_storageGateway;
			if (storage == null)
			{
				throw new ObjectDisposedException("HistoryDataTrend");
			}

			var nextIntervalPoints = storage.GetNextIntervalStartTimeStamp(startTime, endTime, count, includeBounds);
			return nextIntervalPoints.Count > 0 ? nextIntervalPoints : new List<DateTime>();
		}

		#endregion

		#region Buffer operations

		/// <summary>
		/// Appends the specified point.
		/// </summary>
		/// <param name="point">The point.</param>
		public void Append(T point)
		{
			lock (m_syncRoot)
			{
				m_buffer.Append(point);
			}
		}

		/// <summary>
		/// Appends the specified point.
		/// </summary>
		/// <param name="point">The point.</param>
		/// <param name="onlyOperative">if set to <c>true</c> [only operative].</param>
		public void Append(T point, Boolean onlyOperative)
		{
			lock (m_syncRoot)
			{
				m_buffer.Append(point, onlyOperative);
			}
		}

		/// <summary>
		/// Appends the range of points.
		/// </summary>
		/// <param name="points">The points.</param>
		public void AppendRange(IList<T> points)
		{
			lock (m_syncRoot)
			{
				m_buffer.AppendRange(points);
			}
		}

		/// <summary>
		/// Clears the buffer and the storage.
		/// </summary>
		public void Clear()
		{
			lock (m_syncRoot)
			{
				m_buffer.Clear();
			}
			m_storageGateway.Clear();
		}

		/// <summary>
		/// Flushes the buffer to the storage.
		/// </summary>
		public void Flush()
		{
			lock (m_syncRoot)
			{
				m_buffer.Flush();
			}
		}

		#endregion

		#region Private methods

		/// <summary>
		/// Fills the buffer.
		/// </summary>
		private void FillBuffer()
		{
			// A new buffer is built rather than reset, because its constructor reloads the newest
			// points from storage up to the same capacity.
			m_buffer = new TrendBuffer<T>(m_storageGateway, m_buffer.Capacity);
		}

		/// <summary>
		/// Merges the buffer and storage points.
		/// </summary>
		/// <param name="isRevers">if set to <c>true</c> [is revers].</param>
		/// <param name="count">The count of requested points in the interval.</param>
		/// <param name="bufferPoints">The buffer points.</param>
		/// <param name="storagePoints">The storage points.</param>
		private static IList<T> MergeBufferAndStoragePoints(Boolean isRevers, Int32 count, List<T> bufferPoints, List<T> storagePoints)
		{
			if (isRevers)
			{
				if (storagePoints.Count > 0)
				{
					// In a reverse read, storage was read from the oldest buffered point onward,
					// so the boundary point can come back twice. The duplicate is dropped here.
					if (bufferPoints[bufferPoints.Count - 1].TimeStamp == storagePoints[0].TimeStamp)
					{
						bufferPoints.RemoveAt(bufferPoints.Count - 1);
					}
				}
				bufferPoints.AddRange(storagePoints);
				// Only one point is removed, which covers the single extra point allowed for the
				// shared boundary.
				if (count != 0 && bufferPoints.Count > count)
				{
					bufferPoints.RemoveAt(bufferPoints.Count - 1);
				}
				return bufferPoints;

			}
			else //straight
			{
				// If storage alone already holds the requested number of points, the buffer is not
				// needed.
				if (count > 0 && storagePoints.Count == count)
					return storagePoints;

				if (storagePoints.Count > 0)
				{
					// The last storage point may be the first buffered point (the read range ends
					// at that point), so it is removed to avoid a duplicate.
					if (bufferPoints[0].TimeStamp <= storagePoints[storagePoints.Count - 1].TimeStamp)
					{
						storagePoints.RemoveAt(storagePoints.Count - 1);
					}
				}

				// Only enough buffered points are appended to reach the count. For example, with
				// count 10 and 7 storage points, at most 3 buffered points are added.
				storagePoints.AddRange(count == 0 ? bufferPoints : bufferPoints.GetRange(0, Math.Min(bufferPoints.Count, count - storagePoints.Count)));
				return storagePoints;
			}
		}

		/// <summary>
		/// Gets the storage time interval and count.
		/// </summary>
		/// <param name="startTime">The start time.</param>
		/// <param name="endTime">The end time.</param>
		/// <param name="count">The count of points in the interval.</param>
		/// <param name="bufferPoints">The buffer points.</param>
		/// <param name="storageStartTime">The storage start time.</param>
		/// <param name="storageEndTime">The storage end time.</param>
		/// <returns></returns>
		private static Int32 GetStorageTimeIntervalAndCount(DateTime startTime, DateTime endTime, Int32 count, IList<T> bufferPoints, out DateTime storageStartTime, out DateTime storageEndTime)
		{
			var isRevers = startTime > endTime;
			// For a reverse read, storage covers from the oldest buffered point down to endTime.
			// For a forward read, it covers from startTime up to the first buffered point.
			storageStartTime = isRevers ? bufferPoints[bufferPoints.Count - 1].TimeStamp : startTime;
			storageEndTime = isRevers ? endTime : bufferPoints[0].TimeStamp;
			//Check bounds
			if (count == 0 || !isRevers)
				return count;

			// The buffered points reduce the count, and one is added back for the shared boundary
			// point. For example, with count 10 and 4 buffered points, storage is asked for 7.
			return count - bufferPoints.Count + 1;
		}

		#endregion

		#region Implementation of the IDisposable

		/// <summary>
		/// Dispose all resources.
		/// </summary>
		public void Dispose()
		{
			//all storage operation must be wait
			var storage = Interlocked.Exchange(ref m_storageGateway, null);
			if (storage != null)
			{
				Flush();
				storage.Dispose();
			}
		}

		#endregion

		#region Inner classes

		/// <summary>
		/// This class represents implementation of asunchronous reading
		/// </summary>
		private sealed class ReadRawAsyncResult : IAsyncResult
		{
			private readonly IHistoryDataStorageGateway<T> m_storageGateway;
			private readonly Object m_syncObject;
			private Int32 m_pointCount;
			private ManualResetEvent m_resetEvent;

			public ReadRawAsyncResult(IHistoryDataStorageGateway<T> storageGateway)
			{
				m_storageGateway = storageGateway;
				m_syncObject = new Object();
				IsCompleted = false;
			}

			/// <summary>
			/// Gets a value indicating whether the asynchronous operation completed.
			/// </summary>
			/// <value><c>true</c> if the asynchronous operation has completed; otherwise, <c>false</c></value>
			public Boolean IsCompleted { get; private set; }

			/// <summary>
			/// Gets a WaitHandle that can be used to wait for an asynchronous operation to complete without polling the IsCompleted property.
			/// </summary>
			public WaitHandle AsyncWaitHandle
			{
				get
				{
					// The event is created lazily with double-checked locking. If the operation is
					// already complete, it is created in the set state, so a waiter cannot miss
					// the completion.
					if (m_resetEvent != null)
						return m_resetEvent;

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

					return m_resetEvent;
				}
			}

			/// <summary>
			/// Gets or sets.
			/// </summary>
			public Object AsyncState { get; set; }

			/// <summary>
			/// Gets a value indicating whether the asynchronous operation completed synchronously.
			/// </summary>
			public Boolean CompletedSynchronously
			{
				get
				{
					return false;
				}
			}

			/// <summary>
			/// Gets or sets the history data.
			/// </summary>
			/// <value>The history data.</value>
			public IList<T> HistoryData { get; private set; }

			/// <summary>
			/// Sets the user callback.
			/// </summary>
			public AsyncCallback UserCallback
			{
				private get;
				set;
			}

			/// <summary>
			/// Gets or sets a value indicating whether this instance is revers.
			/// </summary>
			/// <value><c>true</c> if this instance is revers; otherwise, <c>false</c>.</value>
			private Boolean IsRevers { get; set; }

			public void ReadRawInvoke(TrendBuffer<T> buffer, DateTime startTime, DateTime endTime, Int32 count, Boolean includeBounds)
			{
				var bufferData = new List<T>();
				//values buffer
				lock (buffer)
				{
					if (buffer.Count > 0)
					{
						var bufferStartTimeStamp = buffer[0].TimeStamp.Ticks;

						var startLimit = Math.Min(startTime.Ticks, endTime.Ticks);
						if (startLimit >= bufferStartTimeStamp)
						{
							// The buffer covers the whole interval, so the operation completes on
							// the calling thread, although CompletedSynchronously still reports
							// false.
							EndInvoke(buffer.GetRange(startTime, endTime, count, includeBounds));
							return;
						}

						var endLimit = Math.Max(startTime.Ticks, endTime.Ticks);
						// The interval reaches into the buffered span, so the buffered part is
						// taken now and only the remainder is read from storage.
						if (endLimit >= bufferStartTimeStamp)
						{
							bufferData = new List<T>(buffer.GetRange(startTime, endTime, count, includeBounds));
						}
					}
				}

				m_pointCount = count;
				if (bufferData.Count > 0)
				{
					IsRevers = startTime > endTime;
					var storageCount = GetStorageTimeIntervalAndCount(startTime, endTime, count, bufferData, out var storageStartTime, out var storageEndTime);
					// The buffered points travel as the storage call's AsyncState, and
					// EndReadFromStorage merges them back in.
					m_storageGateway.BeginReadRaw(storageStartTime, storageEndTime, storageCount, includeBounds, EndReadFromStorage, bufferData);
				}
				else
				{
					m_storageGateway.BeginReadRaw(startTime, endTime, count, includeBounds, EndReadFromStorage, null);
				}
			}

			private void EndReadFromStorage(IAsyncResult ar)
			{
				var historyData = new List<T>(m_storageGateway.EndReadRaw(ar));
				var dataFromStorage = historyData as IList<T>;

				// Merging is skipped when storage already returned the full requested count.
				if (m_pointCount == 0 || historyData.Count < m_pointCount)
				{
					if (ar.AsyncState is List<T> points)
					{
						dataFromStorage = MergeBufferAndStoragePoints(IsRevers, m_pointCount, points, historyData);
					}
				}

				EndInvoke(dataFromStorage);
			}

			private void EndInvoke(IList<T> returnedData)
			{
				HistoryData = returnedData;

				// IsCompleted is set under the same lock that creates the event, so a concurrently
				// created event is always set.
				lock (m_syncObject)
				{
					IsCompleted = true;
					if (m_resetEvent != null)
					{
						m_resetEvent.Set();
					}
				}

				if (UserCallback != null)
				{
					// The callback runs through delegate BeginInvoke so this thread does not wait
					// for user code.
					UserCallback.BeginInvoke(this, null, null);
				}
			}
		}
		#endregion
	}
}
