/*
 * Queued operations on a history data storage, where each task is also its own IAsyncResult. A
 * task runs either alone through Execute, which opens the storage container around the work, or in
 * a batch through ExecuteTask, where the caller handles the container and calls CompleteTask.
 * Completion is recorded under a lock, signals a wait handle created on demand, and queues the
 * callback on the thread pool. The generic subclass binds the task to one storage and opens or
 * closes that storage's container when there is one.
 */
using Ralvatix.Tools.HistoryDataStorage.TrendStorage;
using Ralvatix.Tools.Utilities;
using System;
using System.Threading;

namespace Ralvatix.Tools.HistoryDataStorage.TrendProcessing.Tasks
{
    internal abstract class StorageTask : IStorageTask, IAsyncResult
    {
        /// <summary>
        /// Created only on the first read of AsyncWaitHandle, and guarded by m_syncObject together
        /// with IsCompleted.
        /// </summary>
        private ManualResetEvent m_resetEvent;
        private readonly Object m_syncObject;
        public abstract string StorageID { get; }

        public abstract bool IsChanged { get; }

        internal abstract void OpenStorageContainer();

        internal abstract void CloseStorageContainer();

        protected abstract void ExecuteInternal();

        protected StorageTask()
        {
            m_syncObject = new Object();
            IsCompleted = false;
            AsyncState = null;
        }

        public bool IsCanceled { get; set; }

        public AsyncCallback CallbackMethod { get; set; }

        public virtual int PointsCount
        {
	        get { return 0; }
        }

        public virtual bool IsMergeable
        {
	        get { return false; }
        }

        public virtual void Execute()
        {
            // Close runs only when Open succeeded, while a canceled task or a failed open still
            // reaches CompleteTask, so waiters are released in every case.
            bool containerOpened = false;
            try
            {
                if (!IsCanceled)
                {
                    OpenStorageContainer();
                    containerOpened = true;
                    ExecuteInternal();
                }
            }
            finally
            {
                if (containerOpened)
                {
                    CloseStorageContainer();
                }
                CompleteTask();
            }
        }

        public virtual bool Merge(IStorageTask task)
        {
	        return false;
        }

        internal void CompleteTask()
        {
            lock (m_syncObject)
            {
                IsCompleted = true;
                if (m_resetEvent != null)
                {
                    m_resetEvent.Set();
                }
            }
            if (CallbackMethod != null)
            {
                // Copied to a local so the queued work item calls the delegate present now, even
                // if CallbackMethod is reassigned later.
                AsyncCallback callback = CallbackMethod;
                ThreadPool.QueueUserWorkItem(state => callback(this));
            }
        }

        /// <summary>
        /// Runs the work with no container handling and no completion, because the batch helper
        /// supplies both.
        /// </summary>
        internal void ExecuteTask()
        {
            ExecuteInternal();
        }

        #region IAsync interface
        public bool IsCompleted { get; protected set; }

        public WaitHandle AsyncWaitHandle
        {
            get
            {
                if (m_resetEvent == null)
                {
                    // Checked again under the lock, so a concurrent CompleteTask either sets the
                    // new event or is seen here through IsCompleted; a waiter arriving after
                    // completion gets a handle that is already signalled.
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

        public Object AsyncState { get; set; }

        public bool CompletedSynchronously
        {
            get { return false; }
        }
        #endregion
    }
    internal abstract class StorageTask<T> : StorageTask where T : struct, ITimed
    {
        internal readonly IHistoryDataStorage<T> m_storage;

	    protected StorageTask(IHistoryDataStorage<T> storage)
        {
            Constraints.CheckNotNull(storage, "storage");
	        m_storage = storage;
	    }

        public override string StorageID
        {
            get { return m_storage.ID;}
        }

        /// <summary>
        /// Opens for read and write whatever the task does, and a storage with no container is
        /// skipped.
        /// </summary>
        internal override void OpenStorageContainer()
        {
            if (m_storage.Container != null)
	        m_storage.Container.Open(AccessMode.ReadWrite);
        }

        internal override void CloseStorageContainer()
        {
            if (m_storage.Container != null)
            m_storage.Container.Close();
        }
    }
}
