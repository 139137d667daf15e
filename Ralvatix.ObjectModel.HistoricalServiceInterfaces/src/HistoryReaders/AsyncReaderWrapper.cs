/*
 * Adapts a callback-based IHistoryAsyncReader to the Begin/End IAsyncResult pattern of
 * IHistoryAsyncReader1. BeginReadRaw creates an AsyncReadResult, which starts ReadRaw on the
 * reader and registers itself as the callback object. The reader later calls OnReadComplete or
 * OnCancelComplete on it, which store the values, mark the read complete, signal any wait handle
 * and queue the caller's callback. EndReadRaw blocks on that handle until the read completes, then
 * returns the stored values. The wrapper disposes the reader it was given.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces.Resources;
using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.HistoricalServiceInterfaces.HistoryReaders
{
    public sealed class AsyncReaderWrapper : IHistoryAsyncReader1Ex, IHistoryAsyncReader1, IDisposable
    {
        /// <summary>
        /// One instance carries a single read from start to finish: it is both the IAsyncResult
        /// returned to callers and the callback object the reader reports to.
        /// </summary>
        private sealed class AsyncReadResult : System.IAsyncResult, IHistoryAsyncReaderCallback
        {
            /// <summary>
            /// Guards m_isCompleted and the lazy creation of m_resetEvent, so completion and handle
            /// creation cannot interleave.
            /// </summary>
            private readonly object m_syncObject;
            private AsyncCallback m_callback;
            private bool m_isCompleted;
            private ManualResetEvent m_resetEvent;
            private object m_state;
            /// <summary>
            /// Starts as an empty array, so Values reads as empty rather than null until a read
            /// completes.
            /// </summary>
            private AttributeValue[] m_values;

            public IList<AttributeValue> Values
            {
                get { return m_values; }
            }

            public bool IsCompleted
            {
                get
                {
                    lock (m_syncObject)
                    {
                        return m_isCompleted;
                    }
                }
            }

            public WaitHandle AsyncWaitHandle
            {
                get
                {
                    // The handle is created lazily with double-checked locking. If the read
                    // finished before the handle existed, the handle is set at once so WaitOne
                    // cannot block forever; otherwise EndRead sets it later under the same lock.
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

            public AsyncReadResult()
            {
                m_isCompleted = false;
                m_syncObject = new object();
                m_values = new AttributeValue[0];
            }

            /// <summary>
            /// Callback and state are stored before ReadRaw is called, so they are already in place
            /// if the reader completes during ReadRaw. This instance is passed to ReadRaw twice,
            /// and the out value becomes the cancel id.
            /// </summary>
            public void BeginRead(IHistoryAsyncReader reader, DateTime startTime, DateTime endTime, int count,
                                  bool includeBounds, AsyncCallback callback, object state, out int cancelId)
            {
                m_callback = callback;
                m_state = state;
                int cookie;
                reader.ReadRaw(this, startTime, endTime, count, includeBounds, this, out cookie);
                cancelId = cookie;
            }

            public void OnReadComplete(object cookie, int error, AttributeValue[] values)
            {
                // A non-zero error discards any values, so a failed read yields an empty list
                // rather than partial data.
                m_values = error == 0 ? values : new AttributeValue[0];
                EndRead();
            }

            /// <summary>
            /// A cancelled read completes the same way as a failed one, with an empty list.
            /// </summary>
            public void OnCancelComplete(object cookie)
            {
                m_values = new AttributeValue[0];
                EndRead();
            }

            /// <summary>
            /// The flag and the handle are set under the lock. The callback is then queued with
            /// delegate BeginInvoke outside the lock, so it runs asynchronously and sees
            /// IsCompleted already true.
            /// </summary>
            private void EndRead()
            {
                lock (m_syncObject)
                {
                    m_isCompleted = true;
                    if (m_resetEvent != null)
                    {
                        m_resetEvent.Set();
                    }
                }
                if (m_callback != null)
                {
                    m_callback.BeginInvoke(this, null, null);
                }
            }
        }

        private IHistoryAsyncReader m_reader;
        /// <summary>
        /// Only the cancel id of the latest BeginReadRaw is kept, so Cancel applies to that read.
        /// </summary>
        private int m_cancelId;

        public AsyncReaderWrapper(IHistoryAsyncReader reader)
        {
            Constraints.CheckNotNull(reader, "reader");
            m_reader = reader;
        }

        public IAsyncResult BeginReadRaw(DateTime startTime, DateTime endTime, int count, bool includeBounds,
                                         AsyncCallback callback, object state)
        {
            AsyncReadResult asyncResult = new AsyncReadResult();
            int cancelId;
            asyncResult.BeginRead(m_reader, startTime, endTime, count, includeBounds, callback, state, out cancelId);
            m_cancelId = cancelId;
            return asyncResult;
        }

        public IList<AttributeValue> EndReadRaw(IAsyncResult result)
        {
            // Only results created by this class are accepted; anything else throws
            // ArgumentException.
            AsyncReadResult asyncResult = result as AsyncReadResult;
            if(asyncResult == null)
            {
                throw new ArgumentException(Strings.WrongAsyncResultArg);
            }
            // No wait happens when the reader is gone or disposed, or when the read has already
            // finished. In those cases Values is returned as it stands, which is the empty array
            // if the read never completed.
            if(m_reader != null && !m_reader.IsDisposed && !result.IsCompleted)
            {
                using(WaitHandle waitHandle = result.AsyncWaitHandle)
                {
                    waitHandle.WaitOne();
                }
            }
            return asyncResult.Values;
        }

        public void Cancel()
        {
            if (m_reader != null && !m_reader.IsDisposed)
            {
                m_reader.Cancel(m_cancelId);
            }
        }

        /// <summary>
        /// The reader is cleared in finally even if its Dispose throws, so later Cancel and
        /// EndReadRaw calls see null and skip it.
        /// </summary>
        public void Dispose()
        {
            try
            {
                if (m_reader != null && !m_reader.IsDisposed)
                {
                    m_reader.Dispose();
                }
            }
            finally
            {
                m_reader = null;
            }
        }

        /// <summary>
        /// Interpolated reads go to InterpolatedHistoryDataHelper, with this wrapper as the source.
        /// </summary>
        public IAsyncResult BeginReadInterpolated(DateTime startTime, DateTime endTime, int count,
                                                  bool includeBounds, int intervalsCount, IntervalSplitMode splitMode, AsyncCallback callback, object state)
        {
            return InterpolatedHistoryDataHelper.BeginReadInterpolated(this, startTime, endTime, count, includeBounds,
                                                                       intervalsCount, splitMode, callback, state);
        }

        public IList<AttributeValue> EndReadInterpolated(IAsyncResult result)
        {
            return InterpolatedHistoryDataHelper.EndReadInterpolated(this, result);
        }
    }
}
