/*
 * Serves raw history reads for one OPC HDA item through a client reader that tries asynchronous
 * reads first, and returns each result through a callback the caller supplies. Each ReadRaw takes
 * a transaction id from the owner runtime, stores a Transaction with the caller's cookie and
 * callback in a map keyed by that id, and then starts the asynchronous read. The client later
 * calls OnDataReceived or OnCancelComplete, which remove the matching entry and forward the
 * outcome to the stored callback. If the asynchronous start returns false, the entry is dropped
 * and a synchronous read runs, and the callback fires before ReadRaw returns. The reader and the
 * map are read and swapped under lock(this), and Dispose sets both to null; every other method
 * treats null as the disposed state.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Diagnostics;

using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;
using Ralvatix.Clients.OPCClient;
using Ralvatix.Clients.OPCHDAClient;
using Ralvatix.Clients.OPCHDAClient.SharedClient;
using Ralvatix.ObjectModel.OPCHDAConnector.Resources;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;

namespace Ralvatix.ObjectModel.OPCHDAConnector
{
    /// <summary>
    /// Every transaction belongs to the single item given to the constructor, so only the first
    /// ItemData in each result is converted.
    /// </summary>
    public sealed class OPCHDAHistoryAsyncReader : IHistoryAsyncReader, IOPCHDAClientCallback
    {
        #region Поля и свойства
        /// <summary>
        /// информация о транзакции
        /// </summary>
        internal sealed class Transaction
        {
            /// <summary>
            /// произвольные данные
            /// </summary>
            public object Cookie { get; private set; }

            /// <summary>
            /// идентификатор транзакции для отмены всех запросов тегов в транзакции
            /// </summary>
            public int CancelId { get; set; }

            /// <summary>
            /// обратные вызовы
            /// </summary>
            public IHistoryAsyncReaderCallback Callback { get; private set; }

            /// <summary>
            /// CancelId stays 0 until AsyncReadRaw has succeeded, so a transaction is first looked
            /// up only by its transaction id.
            /// </summary>
            public Transaction(object cookie, IHistoryAsyncReaderCallback callback)
            {
                Cookie = cookie;
                Callback = callback;
            }
        }

        /// <summary>
        /// The owner supplies the connector settings, transaction ids and error reporting, and
        /// Dispose removes this reader from the owner.
        /// </summary>
        private readonly OPCHDAConnectorRuntime m_owner;
        
        /// <summary>
        /// читатель для подключения к серверу OPC HDA и получения из серверов исторической информации
        /// </summary>
        private volatile OPCHDAClientReader m_reader;
        
        /// <summary>
        /// идентификатор тега на сервере
        /// </summary>
        private readonly string m_itemId;

        /// <summary>
        /// Pending transactions keyed by transaction id, used only under lock(this). An entry
        /// leaves the map when data arrives, when its cancel completes, when its start fails, or
        /// when the map is cleared. The field is null after Dispose.
        /// </summary>
        private Dictionary<int, Transaction> m_transactionIdToTransaction = new Dictionary<int,Transaction>();
        #endregion

        #region IHistoryAsyncReader

        public OPCHDAHistoryAsyncReader(OPCHDAConnectorRuntime owner, string itemId)
        {
            m_owner = owner;
            m_itemId = itemId;

            OPCHDAClientReaderData readerData = new OPCHDAClientReaderData
            {
                ServerId = owner.Connector.ServerId,
                ComputerName = owner.Connector.Computer,
                ServerCheckPeriod = owner.Connector.CheckServerPeriod,
                AttemptsToReinitialize = owner.Connector.AttemptsToReinitializeServer,
                IsTryAsync = true, // будем пробовать читать асинхронно
                Items = new[] { new ItemToAdd { ItemId = itemId } },
                Callback = this
            };
            // Passing this object as Callback lets the client report item-add results, data,
            // cancel completions and errors to the IOPCHDAClientCallback methods below.
            m_reader = OPCHDAClient.AddReader(readerData);
        }
        
        public void Dispose()
        {
            OPCHDAClientReader reader;
            Dictionary<int, Transaction> transactions;

            // Both references are taken and set to null in one locked step, so concurrent calls
            // see either the live pair or the disposed state. The server calls that follow run
            // outside the lock.
            lock (this)
            {
                reader = m_reader;
                m_reader = null;

                transactions = m_transactionIdToTransaction;
                m_transactionIdToTransaction = null;
            }

            // если были транзакции - их нужно отменить
            if (transactions != null)
            {
                // Each pending transaction is cancelled on the server by its CancelId. A failure
                // is traced at Information level and does not stop the loop. The stored callbacks
                // are not notified.
                foreach (KeyValuePair<int, Transaction> transactionId in transactions)
                {
                    try
                    {
                        reader.CancelTransaction(transactionId.Value.CancelId);
                    }
                    catch (Exception error)
                    {
                        OPCHDAClientLog.Trace.TraceData(
                            TraceEventType.Information, 0, error);
                    }
                }

                transactions.Clear();
            }

            if (reader != null)
            {
                reader.Dispose();
            }

            // The owner is told even when the reader had already been disposed.
            m_owner.RemoveReader(this);
        }

        public Boolean IsDisposed
        {
            get
            {
                lock (this)
                {
                    return m_reader == null;
                }
            }
        }

        public Boolean ReadRaw(Object cookie, DateTime startTime, DateTime endTime, Int32 count, Boolean isReturnBounds,
            IHistoryAsyncReaderCallback callback, out Int32 cancelId)
        {
            OPCHDAClientReader reader;
            Dictionary<int, Transaction> transactions;

            // The snapshot is taken under the lock, and both fields are null-checked outside it to
            // detect Dispose.
            lock (this)
            {
                reader = m_reader;
                transactions = m_transactionIdToTransaction;
            }
            
            if (reader == null || transactions == null)
            {
                throw new ObjectDisposedException(m_itemId);
            }
            
            // The id comes from a static method on the runtime, not from this reader, and the
            // asynchronous reply is matched back to this call by that id.
            Int32 transactionId = OPCHDAConnectorRuntime.QueryNextTransactionId();
            Transaction transaction = new Transaction(cookie, callback);
            Int32 eintCancelId = 0;
            
            // The entry is registered before the asynchronous call, so an OnDataReceived that
            // arrives while AsyncReadRaw is still running can already find it.
            lock (this)
            {
                transactions[transactionId] = transaction;
            }
            try
            {
                if (reader.AsyncReadRaw(transactionId, startTime, endTime,
                   count, isReturnBounds, out eintCancelId, out int[] phrErrors))
                {
                    // A request counts as accepted if any per-item code is 0. For example, {0}
                    // passes, {x} with x≠0 throws, and a null array is accepted without a check.
                    // The throw is caught below: the entry is removed and the exception is
                    // rethrown.
                    Boolean hasSuccess = phrErrors != null && phrErrors.Any(error => error == 0);

                    if (phrErrors != null && !hasSuccess)
                    {
                        throw new Exception($"OPC HDA AsyncReadRaw, транзакция = {transactionId}, отсутствуют теги с кодом ошибки 0, ответа не будет !!!");
                    }

                    // The entry may already have been removed by OnDataReceived, so TryGetValue
                    // guards the CancelId update.
                    lock (this)
                    {
                        if (transactions.TryGetValue(transactionId, out transaction))
                        {
                            transaction.CancelId = eintCancelId;
                        }
                    }

                    // записать в лог асинхронный запрос
                    OPCHDAItemToAttributeValueConverter.BeginTraceHDAValues(
                        startTime, endTime, count, isReturnBounds, transactionId);

                    // The caller must keep this cancelId to pass to Cancel.
                    cancelId = eintCancelId;
                    return true;
                }

                // удалить транзакцию
                lock (this)
                {
                    // The asynchronous start was refused, so the entry is removed before the
                    // synchronous fallback and no reply is expected for this id.
                    if (transactions.ContainsKey(transactionId))
                    {
                        transactions.Remove(transactionId);
                    }
                }
            }
            catch
            {
                // удалить транзакцию
                lock (this)
                {
                    if (transactions.ContainsKey(transactionId))
                    {
                        transactions.Remove(transactionId);
                    }
                }

                // The original exception reaches the caller only after the map has been cleaned.
                throw;
            }

            // cancelId gets whatever AsyncReadRaw wrote on the refused attempt, because nothing is
            // registered for the synchronous path.
            cancelId = eintCancelId;

            if (OPCHDAClientLog.Trace.Switch.ShouldTrace(TraceEventType.Information))
            {
                OPCHDAClientLog.Trace.TraceData(TraceEventType.Information, 0,
                    $"OPCHDAHistoryAsyncReader - не удается сделать асинхронный запрос, пытаемся синхронно {reader.FormatServerName()}");
            }

            // The transaction object is still held in a local variable, so its callback can be
            // invoked here. The transaction id is reused only to label the trace lines.
            ItemData[] values = reader.SyncReadRaw(startTime, endTime, count, isReturnBounds);

            // When the synchronous read returns no items, no callback is made, yet true is still
            // returned.
            if (values != null && values.Length > 0)
            {
                OPCHDAItemToAttributeValueConverter.BeginTraceHDAValues(
                    startTime, endTime, count, isReturnBounds, transactionId);

                // скопировать данные
                AttributeValue[] historyValues = values[0].ToAttributeValue();

                // Записать значения в лог
                OPCHDAItemToAttributeValueConverter.EndTraceHDAValues(historyValues, transactionId, values[0].ItemId);

                // вызвать обратный вызов
                transaction.Callback.OnReadComplete(transaction.Cookie, values[0].Error, historyValues);
            }

            return true;
        }

        /// <summary>
        /// The cancel id is passed straight to the server. Completion comes back through
        /// OnCancelComplete, which finds the transaction by CancelId.
        /// </summary>
        void IHistoryAsyncReader.Cancel(int cancelId)
        {
            OPCHDAClientReader reader;

            lock (this)
            {
                reader = m_reader;
            }

            if (reader == null)
            {
                throw new ObjectDisposedException(m_itemId);
            }

            reader.CancelTransaction(cancelId);
        }

        #endregion

        #region IOPCHDAClientCallback

        /// <summary>
        /// Items with a non-zero code are only traced at Error level; the reader keeps running.
        /// </summary>
        public void OnItemsAdded(IEnumerable<ItemAddResult> results)
        {
            foreach (ItemAddResult item in results)
            {
                if (item.ErrorCode != 0 && OPCHDAClientLog.Trace.Switch.ShouldTrace(TraceEventType.Error))
                {
                    OPCHDAClientLog.Trace.TraceData(TraceEventType.Error, 0,
                        $"OPCHDAHistoryAsyncReader - ошибка ({item.ErrorCode}) добавления тега '{item.ItemId}' в сервер {m_owner.Connector.Name}");
                }
            }
        }

        public void OnDataReceived(Int32 transactionId, Int32 status, ItemData[] data)
        {
            OPCHDAClientReader reader;
            Dictionary<int, Transaction> transactions;
            Transaction transaction;
            lock (this)
            {
                reader = m_reader;
                transactions = m_transactionIdToTransaction;
            }

            // Data that arrives after Dispose is dropped silently.
            if ((reader == null) || (transactions == null))
            {
                return;
            }

            if (status != 0 && OPCHDAClientLog.Trace.Switch.ShouldTrace(TraceEventType.Information))
            {
                OPCHDAClientLog.Trace.TraceData(TraceEventType.Information, 0,
                    $"OPCHDAHistoryAsyncReader - ошибка ({status}) чтения trId: {transactionId} {reader.FormatServerName()}");
            }

            // Removing the entry before the callback means each transaction is delivered at most
            // once, and a repeated reply for the same id reaches the missing-transaction trace
            // below.
            lock (this)
            {
                if (transactions.TryGetValue(transactionId, out transaction))
                {
                    transactions.Remove(transactionId);
                }
            }

            // The id may be unknown because its data was already delivered, it was cancelled, the
            // map was cleared, or its start failed.
            if (transaction == null)
            {
                OPCHDAClientLog.Trace.TraceData(TraceEventType.Information, 0,
                    StringUtilities.Format(Strings.ErrorToGetTransactionIdFromMap, transactionId));
                return;
            }
            // A non-zero status is only traced. If the data array is empty, the entry has already
            // been removed and no callback follows.
            if (data != null && data.Length > 0)
            {
                // скопировать данные
                AttributeValue[] values = data[0].ToAttributeValue();

                // Записать значения в лог
                OPCHDAItemToAttributeValueConverter.EndTraceHDAValues(values, transactionId, data[0].ItemId);

                // вызвать обратный вызов
                transaction.Callback.OnReadComplete(transaction.Cookie, data[0].Error, values);
            }
        }

        /// <summary>
        /// The map is keyed by transaction id, so the cancel id has to be found by a linear scan
        /// over the values. Only the first match is removed and notified.
        /// </summary>
        public void OnCancelComplete(int cancelId)
        {
            Dictionary<int, Transaction> transactions;

            lock (this)
            {
                transactions = m_transactionIdToTransaction;
            }

            if (transactions == null)
            {
                return;
            }

            Transaction transaction = null;

            // The map is changed here under the lock, and the loop stops right after Remove, so
            // the enumerator is never advanced after the change.
            lock (this)
            {
                foreach (KeyValuePair<int, Transaction> keyValuePair in transactions)
                {
                    if (keyValuePair.Value.CancelId == cancelId)
                    {
                        transaction = keyValuePair.Value;
                        transactions.Remove(keyValuePair.Key);
                        break;
                    }
                }
            }

            // обработать найденный
            if (transaction != null && (transaction.Callback != null))
            {
                transaction.Callback.OnCancelComplete(transaction.Cookie);
            }
        }

        /// <summary>
        /// Client errors go to the owner runtime and do not change the pending transactions.
        /// </summary>
        public void OnError(Exception exception)
        {
            m_owner.SetErrorMessage(exception);
        }
        #endregion

        #region Методы

        /// <summary>
        /// Проверить наличие транзакции по идентификатору
        /// </summary>
        public Boolean FindTransaction(int transactionId)
        {
            // The result is false after Dispose, because the map is null then.
            Boolean result = false;

            lock (this)
            {
                // если клиент не отключен
                if (m_transactionIdToTransaction != null)
                {
                    result = m_transactionIdToTransaction.ContainsKey(transactionId);
                }
            }

            return result;
        }

        /// <summary>
        /// отмена всех транзакций
        /// </summary>
        public void CancelTransactions()
        {
            // The map is copied and then cleared under the lock, and the callbacks run outside it.
            // No cancel request is sent to the server, and the map stays non-null, so the reader
            // remains usable.
            Dictionary<int, Transaction> transactions = null;

            lock (this)
            {
                // If the map is already null (disposed), transactions stays null and the method
                // returns early.
                transactions = m_transactionIdToTransaction;

                // если клиент не отключен
                if (m_transactionIdToTransaction != null)
                {
                    transactions = new Dictionary<int, Transaction>(m_transactionIdToTransaction);
                    m_transactionIdToTransaction.Clear();
                }
            }

            if (transactions == null)
            {
                return;
            }

            // отменить все активные транзакции
            foreach (KeyValuePair<int, Transaction> transaction in transactions)
            {
                Transaction transactionItem = transaction.Value;

                if (transactionItem.Callback != null)
                {
                    transactionItem.Callback.OnCancelComplete(transactionItem.Cookie);
                }
            }

            transactions.Clear();
        }
        #endregion
    }
}
