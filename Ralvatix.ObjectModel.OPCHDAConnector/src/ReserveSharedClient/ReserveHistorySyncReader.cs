using System;
using System.Collections.Generic;
using System.Linq;
using Ralvatix.Clients.OPCHDAClient;
using Ralvatix.Clients.OPCHDAClient.SharedClient;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using Ralvatix.Tools;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.Tools.Utilities;
using System.Windows.Forms;

namespace Ralvatix.ObjectModel.OPCHDAConnector.ReserveSharedClient
{
    /// <summary>
    /// Reads the history of one tag synchronously through a reserve-capable client; the async
    /// callback members are kept only to satisfy the shared callback interface.
    /// </summary>
    public class ReserveHistorySyncReader : IHistorySyncReader, IOPCHDAReserveClientCallback
    {
        #region Конструкторы, инициализация

        /// <summary>
        /// Конструктор класса.
        /// </summary>
        /// <param name="owner">Исполняющая среда коннектора HDA.</param>
        /// <param name="itemId">Идентификатор тега.</param>
        public ReserveHistorySyncReader(OPCHDAConnectorRuntime owner, string itemId)
        {
            m_owner = owner;
            m_itemId = itemId;

            // The client is registered with IsTryAsync false and this object as the callback, so
            // item-add errors reach OnItemsAdded even though reads block.
            m_reader = ReserveOPCHDAClient.AddReader(
                new ReserveOPCHDAClientReaderData
                {
                    ServerId = owner.Connector.ServerId,
                    ComputerName = owner.Connector.Computer,
                    ServerCheckPeriod = owner.Connector.CheckServerPeriod,
                    AttemptsToReinitialize = owner.Connector.AttemptsToReinitializeServer,
                    IsTryAsync = false,
                    Items = new ItemToAdd[] {
                        new ItemToAdd()
                        {
                            ItemId = itemId
                        }
                    },
                    Callback = this
                });
        }

        #endregion

        #region Освобождение ресурсов

        /// <summary>
        /// Освобождает все ресурсы, занимаемые объектом.
        /// </summary>
        public void Dispose()
        {
            ReserveOPCHDAClientReader reader;
            // The reader reference is swapped out under the lock so a second Dispose sees null and
            // does not dispose the client twice.
            lock (this)
            {
                reader = m_reader;
                m_reader = null;
            }

            if (reader != null)
            {
                // Disposal of the client runs outside the lock, so a callback that takes the same
                // lock during disposal cannot deadlock against it.
                reader.Dispose();
            }

            // The owner is told to drop this reader on every call, including repeated ones after
            // the client is already gone.
            m_owner.RemoveReader(this);
        }
        #endregion

        #region IHistorySyncReader members

        /// <summary>
        /// Устанавливает идентификатор хранилища.
        /// </summary>
        /// <param name="historyOwnerId">Идентификатор хранилища.</param>
        public void SetOwnerId(Guid historyOwnerId)
        {
            // An empty Guid is rejected here, so HistoryOwnerId stays at its default only until
            // the first valid call.
            Constraints.CheckNotNullOrEmptyGuid(historyOwnerId, "historyOwnerId");

            m_historyOwnerId = historyOwnerId;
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
        /// Значение, определяющее заыершулся ли чтение HDA.
        /// </summary>
        public bool IsDisposed
        {
            get
            {
                lock (this)
                {
                    // Disposed is defined only by the client reference being cleared, which
                    // Dispose does first.
                    return m_reader == null;
                }
            }
        }

        /// <summary>
        /// Исполняющая среда коннектора HDA работы.
        /// </summary>
        public OPCHDAConnectorRuntime Owner
        {
            get
            {
                lock (this)
                {
                    return m_owner;
                }
            }
        }

        /// <summary>
        /// Synchronous read of raw data from server to trend's archive.
        /// </summary>
        /// <param name="startTime">Start time.</param>
        /// <param name="endTime">End time.</param>
        /// <param name="isReturnBounds">Значение, определяющее следует ли возвращать граничные значения на рампе.</param>
        /// <param name="trendValues">Значения на ренде.</param>
        public void ReadRaw(DateTime startTime, DateTime endTime, bool isReturnBounds, out AttributeValue[] trendValues)
        {
            // A count of zero is passed as the maximal number of values, leaving the limit to the
            // client.
            ReadRaw(startTime, endTime, 0, isReturnBounds, out trendValues);
        }

        /// <summary>
        /// Synchronous read of raw data from server to trend's archive.
        /// </summary>
        /// <param name="startTime">Begining of the time interval.</param>
        /// <param name="endTime">End of the time interval.</param>
        /// <param name="count">Maximal number of return values.</param>
        /// <param name="isReturnBounds">Значение, определяющее следует ли возвращать граничные значения на рампе.</param>
        /// <param name="trendValues">Значения на ренде.</param>
        public void ReadRaw(DateTime startTime, DateTime endTime, int count, bool isReturnBounds, out AttributeValue[] trendValues)
        {
            // The reference is copied once so the null check and the read use the same client even
            // if Dispose runs in between.
            ReserveOPCHDAClientReader reader;
            lock (this)
            {
                reader = m_reader;
            }
            lock (this)
            {

                if (reader == null)
                {
                    throw new ObjectDisposedException(m_itemId);
                }
            }

            // HistoryOwnerId takes its own lock, so it is read outside the block above to avoid
            // nesting.
            trendValues = reader.SyncReadRaw(HistoryOwnerId, startTime, endTime, count, isReturnBounds);

            // A null or empty result is returned as is, without tracing, sorting or duplicate
            // checking.
            if (trendValues == null || trendValues.Length == 0) return;

            // Minus one takes the place of a transaction id, since a blocking read has no
            // transaction.
            OPCHDAItemToAttributeValueConverter.BeginTraceHDAValues(startTime, endTime, count, isReturnBounds, -1);

            AttributeValueComparer avc = new AttributeValueComparer();
            avc.Order = SortOrder.Ascending;
            avc.SortField = AttributeValueComparer.SortFieldEnum.TimeStamp;
            List<AttributeValue> lstAttributeValueE = new List<AttributeValue>(trendValues);
            // Values are sorted by source time ascending before the duplicate check, which is
            // passed the list in that order.
            lstAttributeValueE.Sort(avc);

            // The duplicate check may return a new list, so its result replaces the sorted list
            // rather than being ignored.
            lstAttributeValueE = OPCHDAItemToAttributeValueConverter.CheckAndCorrectDuplicatePoints(lstAttributeValueE);

            trendValues = lstAttributeValueE.ToArray();

            OPCHDAItemToAttributeValueConverter.EndTraceHDAValues(trendValues, -1, m_itemId);
        }

        #endregion

        #region IOPCHDAReserveClientCallback

        /// <summary>
        /// Обработчик события добавления тега.
        /// </summary>
        /// <param name="results">Перечень тегов.</param>
        public void OnItemsAdded(IEnumerable<ItemAddResult> results)
        {
            string serverName = string.Empty;
            lock (this)
            {
                if (m_reader != null)
                {
                    // The server name is formatted under the lock because the client may be
                    // cleared by Dispose; after disposal the message uses an empty name.
                    serverName = m_reader.FormatServerName();
                }
            }

            foreach (var item in results)
            {
                // The trace switch is checked first so the message string is built only when error
                // tracing is on.
                if ((item.ErrorCode != 0) && OPCHDAClientLog.Trace.Switch.ShouldTrace(System.Diagnostics.TraceEventType.Error))
                {
                    OPCHDAClientLog.Trace.TraceData(
                        System.Diagnostics.TraceEventType.Error, 0, $"OPCHDAHistorySyncReader - ошибка ({item.ErrorCode}) добавления тега '{item.ItemId}' в сервер {serverName}");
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
        }
        public void OnDataReceived(int transactionId, int status, ItemData[] data)
        {
        }

        /// <summary>
        /// Обработчик события отмены запроса данных из архива.
        /// </summary>
        /// <param name="cancelId">Идентификатор отмены.</param>
        public void OnCancelComplete(int cancelId)
        {
        }

        /// <summary>
        /// Обработчик события ошибки.
        /// </summary>
        public void OnError(Exception exception)
        {
            m_owner.SetErrorMessage(exception);
        }

        /// <summary>
        /// Проверяет наличие транзакции.
        /// </summary>
        public bool FindTransaction(int transactionId)
        {
            // No transactions are ever kept by this reader, so this always answers false.
            return false;
        }

        public void CancelTransactions()
        {
        }

        #endregion

        #region Данные
        /// <summary>
        /// Идентификатор хранилища для исторического сервиса.
        /// </summary>
        private Guid m_historyOwnerId;

        /// <summary>
        /// Исполняющая среда коннектора HDA.
        /// </summary>
        private readonly OPCHDAConnectorRuntime m_owner;

        /// <summary>
        /// Клиент чтения для коннектора HDA.
        /// </summary>
        private volatile ReserveOPCHDAClientReader m_reader;

        /// <summary>
        /// Идентификатор тега.
        /// </summary>
        private readonly string m_itemId;
        #endregion
    }
}
