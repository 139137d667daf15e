/*
 * Connects one history tag to a reserve OPC HDA client reader and exposes it as an asynchronous
 * history reader. The constructor registers a reader for the tag with the shared reserve client
 * and passes this object as the callback. ReadRaw records a pending transaction under a
 * transaction id obtained from the runtime before asking the reader to read. OnDataReceived and
 * OnCancelComplete later remove that entry and forward the result, with the caller's cookie, to
 * the caller's callback. The reader reference and the transaction map are shared state guarded by
 * lock(this). Dispose sets both to null, after which ReadRaw and Cancel throw
 * ObjectDisposedException and late server callbacks are dropped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ralvatix.Clients.OPCHDAClient;
using Ralvatix.Clients.OPCHDAClient.SharedClient;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using Ralvatix.Tools;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.OPCHDAConnector.Resources;
using System.Windows.Forms;
using System.Diagnostics;

namespace Ralvatix.ObjectModel.OPCHDAConnector.ReserveSharedClient
{
    /// <summary>
    /// Serves both as the reader handed to the history service and as the callback target of the
    /// reserve client, so its methods run on both caller threads and client callback threads.
    /// </summary>
    public sealed class ReserveHistoryAsyncReader : IHistoryAsyncReaderOwnerEx, IOPCHDAReserveClientCallback
    {
        #region Конструкторы, инициализация

        /// <summary>
        /// Конструктор класса.
        /// </summary>
        /// <param name="owner">Исполняющая среда коннектора HDA.</param>
        /// <param name="itemId">Идентификатор тега.</param>
        public ReserveHistoryAsyncReader(OPCHDAConnectorRuntime owner, string itemId)
        {
            m_owner = owner;
            m_itemId = itemId;

            // Only one item, the tag id, is added, and IsTryAsync is set to true, unlike the
            // synchronous reader, which builds the same data with false.
            ReserveOPCHDAClientReaderData data = new ReserveOPCHDAClientReaderData
            {
                ServerId = owner.Connector.ServerId,
                ComputerName = owner.Connector.Computer,
                ServerCheckPeriod = owner.Connector.CheckServerPeriod,
                AttemptsToReinitialize = owner.Connector.AttemptsToReinitializeServer,
                IsTryAsync = true,
                Items = new ItemToAdd[] {
                    new ItemToAdd()
                    {
                        ItemId = itemId
                    }
                },
                Callback = this
            };

            // The returned reader carries out every later read and cancel, and its notifications
            // arrive through the IOPCHDAReserveClientCallback methods of this object.
            m_reader = ReserveOPCHDAClient.AddReader(data);
        }

        #endregion

        #region Освобождение ресурсов

        /// <summary>
        /// Освобождает все ресурсы, занимаемые объектом.
        /// </summary>
        public void Dispose()
        {

            ReserveOPCHDAClientReader reader;
            Dictionary<int, Transaction> transactionIdToTransaction;
            // Both fields are captured and cleared in one locked step, so a concurrent ReadRaw or
            // OnDataReceived sees either the full live state or the disposed state. The slower
            // cancel and dispose calls then run outside the lock.
            lock (this)
            {
                reader = m_reader;
                m_reader = null;
                transactionIdToTransaction = m_transactionIdToTransaction;
                m_transactionIdToTransaction = null;
            }
            
            if (transactionIdToTransaction != null)
            {
                // Each pending transaction is cancelled by the CancelId recorded in ReadRaw. A
                // failure is only traced at Information level, so the remaining cancellations and
                // the disposal still run.
                foreach (KeyValuePair<int, Transaction> item in transactionIdToTransaction)
                {
                    try
                    {
                        reader.CancelTransaction(item.Value.CancelId);
                    }
                    catch (Exception e)
                    {
                        OPCHDAClientLog.Trace.TraceData(System.Diagnostics.TraceEventType.Information, 0, e);
                    }
                }

                // The entries are discarded here without calling the callers' OnCancelComplete.
                transactionIdToTransaction.Clear();
            }

            if (reader != null)
            {
                reader.Dispose();
            }

            // Unregisters from the runtime after the reader is released.
            m_owner.RemoveReader(this);
        }
        #endregion

        #region IHistoryAsyncReaderOwnerEx members

        /// <summary>
        /// Значение, определяющее заыершулся ли чтение HDA.
        /// </summary>
        public bool IsDisposed
        {
            get
            {
                lock (this)
                {
                    // Becomes true once Dispose has cleared the reader and stays true, because
                    // nothing assigns m_reader again.
                    return m_reader == null;
                }
            }
        }

        /// <summary>
        /// Идентификатор хранилища.
        /// </summary>
        public Guid HistoryOwnerId
        {
            get
            {
                lock (this)
                {
                    return m_historyOwnerId;
                }
            }
        }

        /// <summary>
        /// Устанавливает идентификатор хранилища.
        /// </summary>
        /// <param name="historyOwnerId">Идентификатор хранилища.</param>
        public void SetOwnerId(Guid historyOwnerId)
        {
            // An empty Guid is rejected before it can be stored and sent with later reads.
            Constraints.CheckNotNullOrEmptyGuid(historyOwnerId, "historyOwnerId");

            m_historyOwnerId = historyOwnerId;
        }

        #endregion

        #region IHistoryAsyncReader members

        /// <summary>
        /// Асинхронное чтение данных из архива датчика.
        /// </summary>
        /// <param name="cookie">Идентификатор объекта, ассоциированного с блоком операции.</param>
        /// <param name="startTime">Время начала запрашиваемого интервала.</param>
        /// <param name="endTime">Время конца запрашиваемого интервала.</param>
        /// <param name="count">Максимальное число значений.</param>
        /// <param name="isReturnBounds">Значение, определяющее следует ли возвращать граничные значения на рампе.</param>
        /// <param name="callback">Объект для отправки ответа.</param>
        /// <param name="cancelId">Идентификатор отмены запроса.</param>
        public bool ReadRaw(object cookie, DateTime startTime, DateTime endTime,
            int count, bool isReturnBounds, IHistoryAsyncReaderCallback callback, out int cancelId)
        {
            ReserveOPCHDAClientReader reader;
            Dictionary<int, Transaction> transactionIdToTransaction;
            lock (this)
            {
                reader = m_reader;
                transactionIdToTransaction = m_transactionIdToTransaction;
            }

            // A null in either field means Dispose has already run.
            if (reader == null || transactionIdToTransaction == null)
            {
                throw new ObjectDisposedException(m_itemId);
            }

            // The transaction id comes from the connector runtime, not from a counter in this
            // reader.
            int transactionId = OPCHDAConnectorRuntime.QueryNextTransactionId();

            var transaction = new Transaction(cookie, callback);
            cancelId = 0;
            lock (this)
            {
                // The entry is registered before the server call, so a data callback that arrives
                // before AsyncReadRaw returns still finds its transaction.
                transactionIdToTransaction[transactionId] = transaction;
            }

            try
            {
                // HistoryOwnerId is read again here under its own lock. Per-item error codes come
                // back in errors, and cancelId is the handle later used by Cancel and
                // OnCancelComplete.
                if (reader.AsyncReadRaw(HistoryOwnerId, transactionId, startTime, endTime, count,
                    isReturnBounds, out cancelId, out int[] errors))
                {
                    // With one item, errors has one code. If it is nonzero, for example {5}, the
                    // server will send no data, so the throw passes control to the catch below,
                    // which removes the entry and rethrows.
                    if (errors.Any(error => error == 0) == false)
                    {
                        throw new Exception($"OPC HDA AsyncReadRaw, транзакция = {transactionId}, отсутствуют теги с кодом ошибки 0, ответа не будет !!!");
                    }

                    lock (this)
                    {
                        // TryGetValue is used because the data may already have arrived and
                        // removed the entry, in which case there is no CancelId left to record.
                        if (transactionIdToTransaction.TryGetValue(transactionId, out Transaction tr))
                        {
                            tr.CancelId = cancelId;
                        }
                    }

                    // Starts the trace that EndTraceHDAValues in OnDataReceived closes for the
                    // same transactionId.
                    OPCHDAItemToAttributeValueConverter.BeginTraceHDAValues(startTime, endTime, count, isReturnBounds, transactionId);

                    return true;
                }
            }
            catch
            {
                // The entry is removed before rethrowing so a failed request leaves no pending
                // transaction that could be matched later. The bare throw keeps the original
                // exception and stack.
                lock (this)
                {
                    if (transactionIdToTransaction.ContainsKey(transactionId))
                    {
                        transactionIdToTransaction.Remove(transactionId);
                    }
                }

                throw;
            }

            // Reached when AsyncReadRaw returns false.
            return false;
        }

        /// <summary>
        /// Отменяет выполняющийся запрос данных из архива.
        /// </summary>
        /// <param name="cancelId">Идентификатор отмены операции.</param>
        void IHistoryAsyncReader.Cancel(int cancelId)
        {
            ReserveOPCHDAClientReader reader;
            lock (this)
            {
                reader = m_reader;
            }

            if (reader == null)
            {
                throw new ObjectDisposedException(m_itemId);
            }

            // The completion comes back asynchronously through OnCancelComplete, which matches it
            // to a transaction by this cancelId.
            reader.CancelTransaction(cancelId);
        }

        #endregion

        #region IOPCHDAReserveClientCallback

        /// <summary>
        /// Обработчик события добавления тега.
        /// </summary>
        /// <param name="results">Перечень тегов.</param>
        public void OnItemsAdded(IEnumerable<ItemAddResult> results)
        {
            foreach (var item in results)
            {
                // The ShouldTrace check means the message is only formatted when error tracing is
                // on. Failed items are only logged and nothing is thrown.
                if ((item.ErrorCode != 0) && OPCHDAClientLog.Trace.Switch.ShouldTrace(System.Diagnostics.TraceEventType.Error))
                {
                    OPCHDAClientLog.Trace.TraceData(
                        System.Diagnostics.TraceEventType.Error, 0, $"OPCHDAHistoryAsyncReader - ошибка ({item.ErrorCode}) добавления тега '{item.ItemId}' в сервер {m_owner.Connector.Name}");
                }
            }
        }

        /// <summary>
        /// Обработчик события получения данных из архива.
        /// </summary>
        /// <param name="transactionId">Идентификатор транзакции.</param>
        /// <param name="status">Статус полученных данных.</param>
        /// <param name="data">Значения.</param>
        public void OnDataReceived(int transactionId, int status, List<AttributeValue> data)
        {
            ReserveOPCHDAClientReader reader;
            Dictionary<int, Transaction> transactionIdToTransaction;

            lock (this)
            {
                reader = m_reader;
                transactionIdToTransaction = m_transactionIdToTransaction;
            }

            // Data that arrives after Dispose is dropped without notifying any caller.
            if (reader == null || transactionIdToTransaction == null)
            {
                return;
            }

            // A nonzero status is only traced. The values are still delivered below, and
            // OnReadComplete always gets status 0.
            if ((status != 0) && OPCHDAClientLog.Trace.Switch.ShouldTrace(System.Diagnostics.TraceEventType.Information))
            {
                OPCHDAClientLog.Trace.TraceData(System.Diagnostics.TraceEventType.Information, 0,
                    $"OPCHDAHistoryAsyncReader - ошибка ({status}) чтения trId: {transactionId} {reader.FormatServerName()}");
            }

            Transaction transaction = null;

            lock (this)
            {
                // Removing the entry makes each transaction complete at most once. A repeated
                // callback, or a later cancel for the same request, finds nothing.
                if (transactionIdToTransaction.TryGetValue(transactionId, out transaction))
                {
                    transactionIdToTransaction.Remove(transactionId);
                }
            }

            // Unknown ids, for example those already completed or cleared by CancelTransactions,
            // are traced and ignored.
            if (transaction == null)
            {
                OPCHDAClientLog.Trace.TraceData(System.Diagnostics.TraceEventType.Information, 0,
                    StringUtilities.Format(Strings.ErrorToGetTransactionIdFromMap, transactionId));
                return;
            }

            // When data is null or empty the caller's callback receives an empty array.
            if ((data == null) || (data.Count == 0))
            {
                // A null or empty result still completes the request, with an empty array, so the
                // caller is never left waiting.
                transaction.Callback.OnReadComplete(transaction.Cookie, 0, new AttributeValue[0]);
            }
            else
            {
                // Values are ordered by ascending timestamp before the duplicate check. For
                // example, points at 10:02 and 10:01 are swapped so 10:01 comes first.
                AttributeValueComparer avc = new AttributeValueComparer();
                avc.Order = SortOrder.Ascending;
                avc.SortField = AttributeValueComparer.SortFieldEnum.TimeStamp;
                data.Sort(avc);

                // The returned list replaces data and is what gets traced and delivered.
                data = OPCHDAItemToAttributeValueConverter.CheckAndCorrectDuplicatePoints(data);

                OPCHDAItemToAttributeValueConverter.EndTraceHDAValues(data, transactionId, m_itemId);
                transaction.Callback.OnReadComplete(transaction.Cookie, 0, data.ToArray());
            }
        }

        /// <summary>
        /// Обработчик события отмены запроса данных из архива.
        /// </summary>
        /// <param name="cancelId">Идентификатор отмены.</param>
        public void OnCancelComplete(int cancelId)
        {
            Dictionary<int, Transaction> transactionIdToTransaction;
            lock (this)
            {
                // Only the map is needed here, so the reader is not checked. A null map means
                // Dispose has run.
                transactionIdToTransaction = m_transactionIdToTransaction;
            }
            if (transactionIdToTransaction == null)
            {
                return;
            }

            Transaction transaction = null;
            lock (this)
            {
                // The map is keyed by transaction id, so finding a cancel id takes a linear scan.
                // The break right after Remove is required because continuing to enumerate a
                // modified Dictionary throws InvalidOperationException.
                foreach (var item2 in transactionIdToTransaction)
                {
                    if (item2.Value.CancelId == cancelId)
                    {
                        transaction = item2.Value;
                        transactionIdToTransaction.Remove(item2.Key);
                        break;
                    }
                }
            }

            // The callback is only invoked when a matching transaction was found and it has a
            // callback. Unmatched cancel ids are ignored silently.
            if (transaction != null && transaction.Callback != null)
            {
                transaction.Callback.OnCancelComplete(transaction.Cookie);
            }
        }

        /// <summary>
        /// Обработчик события ошибки.
        /// </summary>
        public void OnError(Exception exception)
        {
            // Client errors go to the runtime's error state instead of being thrown into the
            // reserve client.
            m_owner.SetErrorMessage(exception);
        }

        /// <summary>
        /// Проверяет наличие транзакции.
        /// </summary>
        public bool FindTransaction(int transactionId)
        {
            bool isExist = false;

            lock (this)
            {
                // After Dispose the map is null and every id reports as absent.
                if (m_transactionIdToTransaction != null)
                {
                    isExist = m_transactionIdToTransaction.ContainsKey(transactionId);
                }
            }

            return isExist;
        }

        /// <summary>
        /// Completes every pending request as cancelled, locally, without contacting the server.
        /// The map is copied and cleared under the lock, and the callbacks run outside it, so
        /// callback code cannot block other threads that need this lock.
        /// </summary>
        public void CancelTransactions()
        {
            Dictionary<int, Transaction> delayedRequests = null;

            lock (this)
            {
                // If the map is already null (after Dispose), delayedRequests stays null and the
                // method returns without doing anything.
                delayedRequests = m_transactionIdToTransaction;
                if (m_transactionIdToTransaction != null)
                {
                    delayedRequests = new Dictionary<int, Transaction>(m_transactionIdToTransaction);
                    m_transactionIdToTransaction.Clear();
                }
            }

            if (delayedRequests == null) return;

            foreach (var item in delayedRequests)
            {
                var transaction = item.Value;
                if (transaction.Callback != null)
                {
                    // Data that arrives later for these ids finds no entry in OnDataReceived and
                    // is only traced.
                    transaction.Callback.OnCancelComplete(transaction.Cookie);
                }
            }

            // Only the local copy is cleared here, because the shared map was already emptied
            // under the lock.
            delayedRequests.Clear();
        }

        #endregion

        #region Вспомогательные классы и методы

        /// <summary>
        /// Исполняющая среда коннектора HDA работы.
        /// </summary>
        public OPCHDAConnectorRuntime Owner
        {
            get
            {
                lock (this)
                {
                    // m_owner is readonly, so the lock adds nothing to the value returned.
                    return m_owner;
                }
            }
        }

        /// <summary>
        /// Класс, описывающий транзакцию.
        /// </summary>
        internal sealed class Transaction
        {
            #region Конструкторы, инициализация

            /// <summary>
            /// Конструктор класса.
            /// </summary>
            /// <param name="cookie">Пользовательский объект.</param>
            /// <param name="callback">Обратный вызов.</param>
            public Transaction(Object cookie, IHistoryAsyncReaderCallback callback)
            {
                // Cookie and Callback are fixed at creation. CancelId stays 0 until ReadRaw
                // records the value returned by the server.
                Cookie = cookie;
                Callback = callback;
            }
            #endregion

            #region Открытые методы, свойства

            /// <summary>
            /// Пользовательский объект.
            /// </summary>
            public Object Cookie
            { get; private set; }

            /// <summary>
            /// Ссылка на обратный вызов.
            /// </summary>
            public IHistoryAsyncReaderCallback Callback
            { get; private set; }

            /// <summary>
            /// Идентификатор отмены.
            /// </summary>
            public int CancelId
            { get; set; }
            #endregion
        }
        #endregion

        #region Данные

        /// <summary>
        /// Исполняющая среда коннектора HDA.
        /// </summary>
        private readonly OPCHDAConnectorRuntime m_owner;

        /// <summary>
        /// Идентификатор хранилища для исторического сервиса.
        /// </summary>
        private Guid m_historyOwnerId;

        /// <summary>
        /// Клиент чтения для коннектора HDA.
        /// </summary>
        private volatile ReserveOPCHDAClientReader m_reader;

        /// <summary>
        /// Идентификатор тега.
        /// </summary>
        private readonly string m_itemId;

        /// <summary>
        /// Таблица зависимостей идентификаторов транзакции от запросов.
        /// </summary>
        private Dictionary<int, Transaction> m_transactionIdToTransaction = new Dictionary<int, Transaction>();
        #endregion
    }
}
