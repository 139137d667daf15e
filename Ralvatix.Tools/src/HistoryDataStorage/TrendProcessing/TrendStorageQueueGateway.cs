using System;
using System.Collections.Generic;
using System.Threading;

using Ralvatix.Tools.HistoryDataStorage.OPCHDA;
using Ralvatix.Tools.HistoryDataStorage.TrendProcessing.Tasks;
using Ralvatix.Tools.Resources;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Tools.HistoryDataStorage.TrendProcessing
{
	/// <summary>
	/// This class represent implementation of forehead queue
	/// </summary>
	public sealed class TrendStorageQueueGateway<T> : IHistoryDataStorageGateway<T>, IDisposable, IHDASyncRead<T>, IHDAAsyncRead<T>, IHDASyncUpdate<T>, IHDAAsyncUpdate<T> where T : struct, ITimed
	{
		/// <summary>
		/// The completed storage
		/// </summary>
		private readonly TrendStorage.IHistoryDataStorage<T> m_storage;

		/// <summary>
		/// The tasks queue
		/// </summary>
		private readonly TrendStorageTasksQueue m_storageTasksQueue;

		#region Implementation of the IHistoryDataStorageAdapter

		/// <summary>
		/// Appends the range of points to storage.
		/// </summary>
		/// <param name="points">The points.</param>
		public void AppendRange(IList<T> points)
		{
			// All storage changes are queued, and ordering is preserved per storage by the tasks
			// queue; this call does not wait for the task to finish.
			var task = new AppendRangeToStorageTask<T>(m_storage, points);
			m_storageTasksQueue.EnqueueTask(task);
		}

		/// <summary>
		/// Inserts data in storage.
		/// </summary>
		/// <param name="points">The points.</param>
		public void InsertRange(IList<T> points)
		{
			var task = new InsertDataInStorageTask<T>(m_storage, points);
			m_storageTasksQueue.EnqueueTask(task);
		}

		/// <summary>
		/// Replaces storage data.
		/// </summary>
		/// <param name="points">The points.</param>
		public void ReplaceRange(IList<T> points)
		{
			var task = new ReplaceDataInStorageTask<T>(m_storage, points);
			m_storageTasksQueue.EnqueueTask(task);
		}

		/// <summary>
		/// Inserts data in storage or replaces old data by new.
		/// </summary>
		/// <param name="points">The points.</param>
		public void InsertReplaceRange(IList<T> points)
		{
			var task = new InsertReplaceDataInStorageTask<T>(m_storage, points);
			m_storageTasksQueue.EnqueueTask(task);
		}

		/// <summary>
		/// Removes the range of data from storage.
		/// </summary>
		/// <param name="startTime">The start time.</param>
		/// <param name="endTime">The end time.</param>
		public void RemoveRange(DateTime startTime, DateTime endTime)
		{
			var task = new RemoveDataFromStorageTask<T>(m_storage, startTime, endTime);
			m_storageTasksQueue.EnqueueTask(task);
		}

		/// <summary>
		/// Start asynchronous read operation
		/// </summary>
		/// <param name="startTime">The start time</param>
		/// <param name="endTime">The end time</param>
		/// <param name="count">The count of returned point</param>
		/// <param name="includeBounds">Process interval bounds</param>
		/// <param name="callback">The method to invoke when the asynchronous read operation completes. Can be a null reference.</param>
		/// <param name="state">A user-provided object, witch distinguishes this asynchronous read operation request from other requests. Cannot be a null reference and must be serializable</param>
		public IAsyncResult BeginReadRaw(DateTime startTime, DateTime endTime, Int32 count, Boolean includeBounds, AsyncCallback callback, Object state)
		{
			var asyncOperation = new ReadFromStorageTask<T>(m_storage, startTime, endTime, count, includeBounds) { CallbackMethod = callback, AsyncState = state };
			m_storageTasksQueue.EnqueueTask(asyncOperation);
			return asyncOperation;
		}

		/// <summary>
		/// This method blocked current thread for waiting historical data, if it isn't taken. And then gets values that were read by a call to BeginReadRaw.
		/// </summary>
		/// <param name="result">A reference to the outstanding asynchronous I/O request</param>
		public IList<T> EndReadRaw(IAsyncResult result)
		{
			var asyncOperation = result as ReadFromStorageTask<T>;
			if (asyncOperation == null)
			{
				throw new ArgumentException(Strings.WrongAsyncResultArg);
			}

			// SafeWait disposes the task's wait handle once the wait is finished.
			TrendStorageQueueGateway<T>.SafeWait(result);
			return asyncOperation.HistoryData;
		}

		/// <summary>
		/// Clears this storage.
		/// </summary>
		public void Clear()
		{
			var task = new ClearStorageTask<T>(m_storage);
			m_storageTasksQueue.EnqueueTask(task);
		}

		#endregion

		#region Creation/disposing

		/// <summary>
		/// Initializes a new instance of the <see cref="TrendStorageQueueGateway{T}"/> class.
		/// </summary>
		/// <param name="trendStorage">The storage.</param>
		/// <param name="taskQueue">The task queue.</param>
		public TrendStorageQueueGateway(TrendStorage.IHistoryDataStorage<T> trendStorage, TrendStorageTasksQueue taskQueue)
		{
			Constraints.CheckNotNull(trendStorage, "storage");
			Constraints.CheckNotNull(taskQueue, "taskQueue");

			m_storage = trendStorage;
			m_storageTasksQueue = taskQueue;
			var task = new OpenStorageTask<T>(m_storage);
			m_storageTasksQueue.EnqueueTask(task);
			// The constructor blocks until the storage is open, so later queued tasks find it
			// ready.
			TrendStorageQueueGateway<T>.SafeWait(task);
		}

		/// <summary>
		/// Releases all unmanaged resources.
		/// </summary>
		public void Dispose()
		{
			var task = new DisposeStorageTask<T>(m_storage);
			m_storageTasksQueue.EnqueueTask(task);
			// The caller waits for disposal, which runs after every earlier queued task for this
			// storage.
			TrendStorageQueueGateway<T>.SafeWait(task);
		}

		#endregion

		#region Implementation IDAAsyncRead<T>

		/// <summary>
		/// Reads raw data.
		/// </summary>
		/// <param name="startTime">The start time.</param>
		/// <param name="endTime">The end time.</param>
		/// <param name="count">The count.</param>
		/// <param name="includeBounds">Process interval bounds.</param>
		/// <returns></returns>
		public IList<T> ReadRaw(DateTime startTime, DateTime endTime, Int32 count, Boolean includeBounds)
		{
			var task = new ReadFromStorageTask<T>(m_storage, startTime, endTime, count, includeBounds);
			m_storageTasksQueue.EnqueueTask(task);
			// A synchronous read waits behind all previously queued writes, so it sees them.
			TrendStorageQueueGateway<T>.SafeWait(task);

			return task.HistoryData;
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
			var task = new NextIntervalStartTimeStampTask<T>(m_storage, startTime, endTime, count, includeBounds);
			m_storageTasksQueue.EnqueueTask(task);
			TrendStorageQueueGateway<T>.SafeWait(task);

			return task.NextStartPointTimestamp;
		}
		#endregion

		#region Implementation IHDAAsyncUpdate

		/// <summary>
		/// Initiates an asynchronous request to insert new data into a historian.
		/// </summary>
		/// <param name="points">An array of data that contains the new values</param>
		/// <param name="callback">The method to invoke when the asynchronous insert operation completes. Can be a null reference</param>
		/// <param name="state">A user-provided object that distinguishes this asynchronous insert operation request from other requests. Cannot be a null reference and must be serializable</param>
		public IAsyncResult BeginInsertRange(IList<T> points, AsyncCallback callback, Object state)
		{
			var task = new InsertDataInStorageTask<T>(m_storage, points) { CallbackMethod = callback, AsyncState = state };
			m_storageTasksQueue.EnqueueTask(task);
			return task;
		}

		/// <summary>
		/// Terminates an asynchronous update operation and returns the final inserting status for each historian item in the group.
		/// </summary>
		/// <param name="result">A reference to the outstanding asynchronous I/O request</param>
		public void EndInsertRange(IAsyncResult result)
		{
			TrendStorageQueueGateway<T>.SafeWait(result);
		}

		/// <summary>
		/// Initiates an asynchronous request to replace group of historical data values, simultaneously in one group.
		/// </summary>
		/// <param name="points">An array of data that contains the new values</param>
		/// <param name="callback">The method to invoke when the asynchronous inserting operation completes. Can be a null reference</param>
		/// <param name="state">A user-provided object that distinguishes this asynchronous inserting operation request from other requests. Cannot be a null reference and must be serializable</param>
		public IAsyncResult BeginReplaceRange(IList<T> points, AsyncCallback callback, Object state)
		{
			var task = new ReplaceDataInStorageTask<T>(m_storage, points) { CallbackMethod = callback, AsyncState = state };
			m_storageTasksQueue.EnqueueTask(task);
			return task;
		}

		/// <summary>
		/// Terminates an asynchronous update operation and returns the final inserting status of values in the group.
		/// </summary>
		/// <param name="result">A reference to the outstanding asynchronous I/O request</param>
		public void EndReplaceRange(IAsyncResult result)
		{
			TrendStorageQueueGateway<T>.SafeWait(result);
		}

		/// <summary>
		/// Initiates an asynchronous request to insert or replace (that means - if there are data, it will be overwritten) group of historical data values, simultaneously in one group.
		/// </summary>
		/// <param name="points">An array of data that contains the new values</param>
		/// <param name="callback">The method to invoke when the asynchronous replace operation completes. Can be a null reference</param>
		/// <param name="state">A user-provided object that distinguishes this asynchronous replace operation request from other requests. Cannot be a null reference and must be serializable</param>
		public IAsyncResult BeginInsertReplaceRange(IList<T> points, AsyncCallback callback, Object state)
		{
			var task = new InsertReplaceDataInStorageTask<T>(m_storage, points) { CallbackMethod = callback, AsyncState = state };
			m_storageTasksQueue.EnqueueTask(task);
			return task;
		}

		/// <summary>
		/// Terminates an asynchronous update operation and returns the final replace status of values in the group.
		/// </summary>
		/// <param name="result">A reference to the outstanding asynchronous replace request</param>
		public void EndInsertReplaceRange(IAsyncResult result)
		{
			TrendStorageQueueGateway<T>.SafeWait(result);
		}

		/// <summary>
		/// Initiates an asynchronous request to remove values of historical data interval.
		/// </summary>
		/// <param name="startTime">The start time of historical data interval</param>
		/// <param name="endTime">The end time of historical data interval</param>
		/// <param name="callback">The method to invoke when the asynchronous removing operation completes. Can be a null reference</param>
		/// <param name="state">A user-provided object that distinguishes this asynchronous removing operation request from other requests. Cannot be a null reference and must be serializable</param>
		public IAsyncResult BeginRemoveRange(DateTime startTime, DateTime endTime, AsyncCallback callback, Object state)
		{
			var task = new RemoveDataFromStorageTask<T>(m_storage, startTime, endTime) { CallbackMethod = callback, AsyncState = state };
			m_storageTasksQueue.EnqueueTask(task);
			return task;
		}

		/// <summary>
		/// Terminates an asynchronous update operation and returns the final removing status of values in the group.
		/// </summary>
		/// <param name="result">A reference to the outstanding asynchronous I/O request</param>
		public void EndRemoveRange(IAsyncResult result)
		{
			TrendStorageQueueGateway<T>.SafeWait(result);
		}
		#endregion

		#region Private methods

		/// <summary>
		/// Wait while task is not completed, using WaitHandle
		/// </summary>
		private static void SafeWait(IAsyncResult result)
		{
			// Disposing the handle after the wait means each result can be waited on only once.
			using (var waitHandle = result.AsyncWaitHandle)
			{
				waitHandle.WaitOne();
			}
		}

		#endregion
	}
}
