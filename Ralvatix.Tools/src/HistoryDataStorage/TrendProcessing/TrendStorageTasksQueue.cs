using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Ralvatix.Tools.HistoryDataStorage.TrendProcessing.Tasks;

namespace Ralvatix.Tools.HistoryDataStorage.TrendProcessing
{
	/// <summary>
	/// This class implement queue of storage tasks.
	/// It is can execute theme task like writing in queue.
	/// </summary>
	public sealed class TrendStorageTasksQueue : IDisposable
	{
		/// <summary>
		/// The string with the name of the trend storage
		/// </summary>
		private readonly String m_name;

		/// <summary>
		/// The sync object
		/// </summary>
		private readonly Object m_syncObj;

		/// <summary>
		/// The backroung task of the queue.
		/// </summary>
		private readonly Thread m_workerThread;

		/// <summary>
		/// The trace source for writing debug information.
		/// </summary>
		private readonly TraceSource m_traceSource;

		/// <summary>
		/// This is collection of queues, which led weighted circle around themselves.
		/// </summary>
		private StorageTasksMap m_tasksMap;

		/// <summary>
		/// The start moment of writing
		/// </summary>
		private DateTime m_lastStartWriteTime;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="traceSource">The trace source.</param>
		/// <param name="name">The storage name</param>
		public TrendStorageTasksQueue(TraceSource traceSource, String name)
		{
			m_tasksMap = new StorageTasksMap();
			m_syncObj = new Object();
			m_traceSource = traceSource;
			m_workerThread = new Thread(DoWork) { Name = name };
			m_workerThread.Start();
			// The worker starts before m_name is assigned; the thread name itself is taken from
			// the argument.
			m_name = name;
			m_lastStartWriteTime = DateTime.UtcNow;
		}

		/// <summary>
		/// Releases all unmanaged resources.
		/// </summary>
		public void Dispose()
		{
			// A null task is the stop signal: it adds a null queue that ends the worker loop after
			// the current batch.
			EnqueueTask(null);
			m_workerThread.Join();
		}

		/// <summary>
		/// Enqueues the queues (new task).
		/// </summary>
		/// <param name="task">The microtask.</param>
		public void EnqueueTask(IStorageTask task)
		{
			lock (m_syncObj)
			{
				//if is't complited task
				var orderID = task != null ? task.StorageID : null;
				if (task != null)
				{
					//if storage operation is't first
					if (!m_tasksMap.TryGetQueue(orderID, out var queue))
					{
						// Tasks are grouped by StorageID, so each storage keeps the order in which
						// its tasks were queued.
						queue = m_tasksMap.AddQueue(orderID);
					}
					queue.Enqueue(task);
				}
				else
				{
					m_tasksMap.AddQueue(null);
				}

				//notify all
				Monitor.PulseAll(m_syncObj);
			}
		}

		/// <summary>
		/// The main trend microtask execution loop.
		/// </summary>
		private void DoWork()
		{
			StorageTasksMap map;
			do
			{
				//wait task
				lock (m_syncObj)
				{
					//wait task
					while (m_tasksMap.Count == 0)
					{
						Monitor.Wait(m_syncObj);
					}

					//get last queues
					map = m_tasksMap;
					// The whole map is swapped out under the lock, so producers can keep enqueuing
					// while the batch executes.
					m_tasksMap = new StorageTasksMap();
				}

				//execute
				try
				{
					// Errors are logged and the loop continues, so one failing batch does not stop
					// the worker.
					ExecuteTasks(map);
				}
				catch (Exception error)
				{
					m_traceSource.TraceData(TraceEventType.Error, 0, error);
				}
			} while (!(map.ContainsNullQueue));
		}

		/// <summary>
		/// Executes the tasks.
		/// </summary>
		/// <param name="tasks">The trends microtasks.</param>
		private void ExecuteTasks(StorageTasksMap tasks)
		{
			m_lastStartWriteTime = DateTime.UtcNow;

			//execute all storage queues
			foreach (var pair in tasks)
			{
				//If queue us't ampty
				if (pair.Value.Count != 0)
				{
					var newQueue = new Queue<IStorageTask>(pair.Value);
					pair.Value.Clear();
					// The queue is copied and then cleared. The dispose flag is passed when this
					// batch carries the stop signal.
					ProcessStorageTasks(newQueue, tasks.ContainsNullQueue);
				}
			}
		}

		/// <summary>
		/// Process a storage queue.
		/// </summary>
		/// <param name="storageTasks">The storage queue.</param>
		/// <param name="dispose">if set to <c>true</c> dispose queue storage.</param>
		private void ProcessStorageTasks(IEnumerable<IStorageTask> storageTasks, Boolean dispose)
		{
			try
			{
				StorageTasksExecuteHelper.Execute(storageTasks, dispose);
			}
			catch (Exception error)
			{
				// The first task is used only to name the storage in the error message; the queue
				// is not empty here.
				var firstTask = storageTasks.First();
				m_traceSource.TraceData(TraceEventType.Error, 0, new Object[]
					                                               {
						                                               String.Format(Resources.Strings.StorageTaskExecutingError,
																					 firstTask.StorageID),
						                                               error
					                                               });
			}
		}
	}
}
