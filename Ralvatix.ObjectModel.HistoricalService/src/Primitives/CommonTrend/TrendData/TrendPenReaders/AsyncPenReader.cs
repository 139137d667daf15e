/*
 * Supplies trend pen data without blocking the caller. Open gets an asynchronous history reader
 * for the pen's attribute binding; if there is none, it wraps a synchronous reader so the read
 * runs through a delegate's background invocation. ReadRaw answers every call at once from the
 * cached result of the last completed read. It starts a new background read only when the cache
 * does not cover the requested interval and no earlier read is still running. EndReadRaw replaces
 * the cache under a lock when a read finishes, so calls made before that return empty or older
 * data. Open must precede ReadRaw, and after Dispose ReadRaw throws.
 */
namespace Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend.TrendData.TrendPenReaders
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using System.Windows.Forms;
    using System.Globalization;
    using System.Runtime.Versioning;
    using System.ComponentModel.Design;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using Ralvatix.Clients.OPCClient;
    using Ralvatix.GraphicEngine.Primitives;
    using Ralvatix.InterfaceProvider;
    using Ralvatix.ObjectModel;
    using Ralvatix.ObjectModel.Binding;
    using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
    using Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend.Binding;
    using Ralvatix.ObjectModel.HistoricalService.Resources;
    using Ralvatix.Reporting;
    using Ralvatix.Tools;
    using Ralvatix.ObjectModel.HistoricalServiceInterfaces.TrendBinding;
    using HistoryDataStorage = Ralvatix.Tools.HistoryDataStorage;

    /// <summary>
    /// Источник перьев на основе <see cref="IHistoryAsyncReader1"/>
    /// </summary>
    internal sealed class AsyncPenReader : IPenReader
    {
        /// <summary>
        /// Reader used for every request; null means the pen is not bound, which IsOpen reports as
        /// false and ReadRaw rejects with InvalidOperationException.
        /// </summary>
        private IHistoryAsyncReader1 m_asyncReader;
        /// <summary>
        /// Values from the latest completed read, replaced as a whole in EndReadRaw; Open creates
        /// it empty so ReadRaw has a list to lock and check before any read finishes.
        /// </summary>
        private List<AttributeValue> m_currentData;
        private bool m_disposed = false;
        /// <summary>
        /// Handle of the most recent BeginReadRaw; while it is not completed, ReadRaw starts no new
        /// read.
        /// </summary>
        private IAsyncResult m_resulte;

        #region IDisposable Members
        /// <summary>
        /// Disposes the owned reader (a wrapper also disposes its synchronous reader) and sets the
        /// flag that makes ReadRaw throw; EndReadRaw returns early once the reader is null.
        /// </summary>
        public void Dispose()
        {
            if (m_asyncReader != null)
            {
                m_asyncReader.Dispose();
                m_asyncReader = null;
            }
            m_disposed = true;
        }

        #endregion

        #region IPenReader Members

        public bool IsOpen
        {
            get { return (m_asyncReader != null); }
        }

        /// <summary>
        /// Tries the asynchronous reader first and asks for a synchronous one to wrap only when the
        /// manager returns null; the result is true only if one of them was obtained. Any exception
        /// from the cast or the queries is logged as a warning and gives false.
        /// </summary>
        public bool Open(IHistoricalManager manager, object owner, PenSourceInfo penSource)
        {
            // Reset before the queries so a reopened reader starts with an empty cache.
            m_currentData = new List<AttributeValue>();
            try
            {
                AttributeDescriptorLocator locator = ((BindingToAttribute)penSource.Binding).AttributeLocator;
                m_asyncReader = manager.QueryHistoryAsyncReader(locator.ObjectLocator, owner, locator.TagDescriptorName, locator.AttributeDescriptorName, ((BindingToAttribute)penSource.Binding).HistorySettingsGroupName);

                if (m_asyncReader == null)
                {
                    IHistorySyncReader syncReader = manager.QueryHistorySyncReader(locator.ObjectLocator, owner, locator.TagDescriptorName, locator.AttributeDescriptorName, ((BindingToAttribute)penSource.Binding).HistorySettingsGroupName);

                    if (syncReader != null)
                        m_asyncReader = new AsyncReaderWrapper(syncReader);
                }
            }
            catch (Exception ex)
            {
                string message = string.Format(CultureInfo.CurrentCulture, "Возникла ошибка запроса SyncReader для пера {0}.", owner.GetType().FullName);

                HistoricalServiceLog.Trace.TraceData(TraceEventType.Warning, 0, message, ex);

                m_asyncReader = null;
                return false;
            }

            return (m_asyncReader != null);
        }

        public AttributeValue[] ReadRaw(DateTime startTime, DateTime endTime, int count, bool includeBounds)
        {
            if (m_disposed)
                throw new ObjectDisposedException(this.GetType().FullName);

            //если пера не привязано к историческому серверу, вызов запроса данных недопустим
            if (m_asyncReader == null)
                throw new InvalidOperationException();

            //вычисляем необходимость запроса данных (если имеющихся данных не достаточно), 
            //запрашиваем данные
            bool dataRenN;
            lock (m_currentData)
            {
                // Example: cached points span 10:00–10:30. A request for 10:05–10:20 is covered
                // and needs no read. A request for 10:05–10:40 (last point before the end) or
                // 09:50–10:20 (first point after the start) needs one. An empty cache always needs
                // one.
                dataRenN = m_currentData.Count == 0 || m_currentData[m_currentData.Count - 1].LastChangingDateTime < endTime
                    || m_currentData[0].LastChangingDateTime > startTime;
            }

            // True before the first read and after the previous one ended; this keeps overlapping
            // reads from competing to replace the cache.
            bool currentAsyncReadComplete = (m_resulte == null || m_resulte.IsCompleted);

            if ((dataRenN) && (currentAsyncReadComplete))
            {
                try
                {
                    // EndReadRaw is the completion callback; this call does not wait for it, so it
                    // still returns data from the older cache.
                    m_resulte = m_asyncReader.BeginReadRaw(startTime, endTime, count, includeBounds, EndReadRaw, null);
                }
                catch (Exception ex)
                {
                    HistoricalServiceLog.Trace.TraceData(TraceEventType.Warning, 0, "Возникла ошибка чтения трендов для пера примитива Тренд.", ex);
                }
            }

            List<AttributeValue> values;
            lock (m_currentData)
            {
                // Copied under the lock so the interval search works on a stable list even if
                // EndReadRaw swaps the cache meanwhile.
                values = new List<AttributeValue>(m_currentData);
            }

            return GetValuesForInterval(startTime, endTime, includeBounds, values);
        }

        /// <summary>
        /// Возвращает значения, попадающие в запрошенный промежуток времени.
        /// </summary>
        private static AttributeValue[] GetValuesForInterval(DateTime startTime, DateTime endTime, bool includeBounds, List<AttributeValue> values)
        {
            // Searches the cache once for the start limit and once for the end limit and returns
            // the inclusive range between the two indexes, e.g. indexes 2 and 5 give 5 - 2 + 1 = 4
            // values; -1 from either search gives an empty array.
            if (values.Count < 1)
                return new AttributeValue[0];

            int startIndex = HistoryDataStorage.HistoryDataListHelper.FindNearestPointForLimit(values, startTime, true, includeBounds);
            int endIndex = HistoryDataStorage.HistoryDataListHelper.FindNearestPointForLimit(values, endTime, false, includeBounds);
            if ((startIndex == -1) || (endIndex == -1))
                return new AttributeValue[0];

            return values.GetRange(startIndex, endIndex - startIndex + 1).ToArray();
        }

        /// <summary>
        /// Completion callback, run on a background thread. A null reader means the pen was
        /// disposed meanwhile, so the result is dropped. A failed or null result leaves the
        /// previous cache in place.
        /// </summary>
        private void EndReadRaw(IAsyncResult ar)
        {
            if (m_asyncReader == null)
                return;

            IList<AttributeValue> resulte = null;

            try
            {
                resulte = m_asyncReader.EndReadRaw(ar);
            }
            catch (Exception ex)
            {
                HistoricalServiceLog.Trace.TraceData(TraceEventType.Warning, 0, "Возникла ошибка чтения трендов для пера примитива Тренд.", ex);
            }

            if (resulte == null)
                return;

            lock (m_currentData)
            {
                // A new list is built from the result so the cache keeps its own storage.
                m_currentData = new List<AttributeValue>(resulte);
            }
        }
        #endregion

        /// <summary>
        /// Обертка, позволяющая использовать синхронное чтение для асинхронного запроса
        /// </summary>
        private sealed class AsyncReaderWrapper : IHistoryAsyncReader1
        {
            /// <summary>
            /// Synchronous reader that each BeginReadRaw runs in the background; owned and disposed
            /// by the wrapper.
            /// </summary>
            private IHistorySyncReader m_reader;

            /// <summary>
            /// Создание обертки над синхронным историческим считывателем <see cref="IHistorySyncReader"/>
            /// </summary>
            /// <param name="syncReader">Исторический считыватель, который будет работать в асинхронном режиме.</param>
            public AsyncReaderWrapper(IHistorySyncReader syncReader)
            {
                m_reader = syncReader;
            }

            #region IHistoryAsyncReader1 Members

            /// <summary>
            /// Each call creates its own result object, which starts the read and later invokes
            /// callback with itself.
            /// </summary>
            public IAsyncResult BeginReadRaw(DateTime startTime, DateTime endTime, int count, bool includeBounds, AsyncCallback callback, object state)
            {
                AsynsReadResulte resulte = new AsynsReadResulte();
                resulte.BeginReadRaw(m_reader, startTime, endTime, includeBounds, callback, state);

                return resulte;
            }

            /// <summary>
            /// If the read is still running, waits on its handle; returns the values the background
            /// read stored, and rejects a result not created by this wrapper with
            /// ArgumentException.
            /// </summary>
            public IList<AttributeValue> EndReadRaw(IAsyncResult result)
            {
                if (!result.IsCompleted)
                {
                    using (WaitHandle wait = result.AsyncWaitHandle)
                        wait.WaitOne();
                }

                AsynsReadResulte localResulte = result as AsynsReadResulte;
                if (localResulte == null)
                    throw new ArgumentException(Strings.WrongAsyncResultArg);

                return localResulte.Values;
            }

            #endregion


            #region IDisposable Members

            /// <summary>
            /// Disposes the wrapped reader once; repeated calls find it null.
            /// </summary>
            public void Dispose()
            {
                if (m_reader != null)
                    m_reader.Dispose();

                m_reader = null;
            }

            #endregion

            #region AsynsReadResulte
            /// <summary>
            /// Result of one wrapped read: it runs the synchronous read through a delegate's
            /// BeginInvoke and reports that invocation's completion and wait handle as its own.
            /// </summary>
            private sealed class AsynsReadResulte : IAsyncResult
            {
                private AsyncCallback m_callBack;
                private object m_state;
                private IAsyncResult m_resulte;

                /// <summary>
                /// Filled by the background read, or set to an empty array if the read threw, so
                /// EndReadRaw gets no exception from the reader.
                /// </summary>
                private AttributeValue[] m_values;
                public AttributeValue[] Values
                {
                    get { return m_values; }
                }
                public void BeginReadRaw(IHistorySyncReader syncReader, DateTime startTime, DateTime endTime, bool includeBounds, AsyncCallback callback, object state)
                {
                    m_callBack = callback;
                    m_state = state;

                    SimpleAction action = delegate
                    {
                        try
                        {
                            // The out argument writes directly into m_values of this result
                            // object.
                            syncReader.ReadRaw(startTime, endTime, includeBounds, out m_values);
                        }
                        catch (Exception ex)
                        {
                            HistoricalServiceLog.Trace.TraceData(TraceEventType.Error, 0, ex);
                            m_values = new AttributeValue[0];
                        }
                    };

                    // The action is passed as the async state so EndInvoke can retrieve it and
                    // finish the invocation.
                    m_resulte = action.BeginInvoke(EndInvoke, action);
                }
                /// <summary>
                /// Runs when the delegate finishes: it completes the invocation and then calls the
                /// caller's callback with this object, which the outer EndReadRaw receives.
                /// </summary>
                private void EndInvoke(IAsyncResult ar)
                {
                    ((SimpleAction)ar.AsyncState).EndInvoke(ar);
                    if (m_callBack != null)
                        m_callBack(this);
                }
                #region IAsyncResult Members

                /// <summary>
                /// Reports completed both before m_resulte is set and after the read has finished.
                /// </summary>
                public bool IsCompleted
                {
                    get { return (m_resulte == null || m_resulte.IsCompleted); }
                }

                /// <summary>
                /// Null until the read has been started.
                /// </summary>
                public WaitHandle AsyncWaitHandle
                {
                    get
                    {
                        if (m_resulte == null)
                            return null;
                        return m_resulte.AsyncWaitHandle;
                    }
                }

                public object AsyncState
                {
                    get { return m_state; }
                }

                /// <summary>
                /// False because the read always runs on another thread.
                /// </summary>
                public bool CompletedSynchronously
                {
                    get { return false; }
                }
                #endregion
            }
            #endregion

        }
    }
}
