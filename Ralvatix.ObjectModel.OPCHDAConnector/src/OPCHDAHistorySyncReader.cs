/*
 * Serves raw history reads for one OPC HDA item by blocking on a synchronous server read; the
 * client reader is created with asynchronous attempts turned off. Only the first returned item is
 * converted, and it is traced with -1 as the transaction marker, which labels the request as
 * synchronous in the trace. Of the client callbacks, only item-add errors and error reporting do
 * anything; the data and cancel callbacks are empty, and the transaction methods report nothing
 * pending. Dispose sets the reader to null under lock(this), and IsDisposed and ReadRaw treat null
 * as the disposed state.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;
using Ralvatix.Clients.OPCHDAClient;
using Ralvatix.Clients.OPCHDAClient.SharedClient;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;

namespace Ralvatix.ObjectModel.OPCHDAConnector
{
    public class OPCHDAHistorySyncReader : IHistorySyncReader, IOPCHDAClientCallback
    {
        #region Поля и свойства

        /// <summary>
        /// The owner supplies the connector settings and error reporting, and Dispose removes this
        /// reader from the owner.
        /// </summary>
        private readonly OPCHDAConnectorRuntime m_owner;
        
        /// <summary>
        /// читатель для подключения к серверу OPC HDA и получения из серверов исторической информации
        /// </summary>
        private volatile OPCHDAClientReader m_reader;

        /// <summary>
        /// идентификатор тега на сервере
        /// </summary>
        private readonly String m_itemId;
        #endregion

        #region IHistorySyncReader

        public OPCHDAHistorySyncReader(OPCHDAConnectorRuntime owner, String itemId)
        {
            m_owner = owner;
            m_itemId = itemId;

            OPCHDAClientReaderData readerData = new OPCHDAClientReaderData
            {
                ServerId = owner.Connector.ServerId,
                ComputerName = owner.Connector.Computer,
                ServerCheckPeriod = owner.Connector.CheckServerPeriod,
                AttemptsToReinitialize = owner.Connector.AttemptsToReinitializeServer,
                IsTryAsync = false, // синхронное чтение, даже если асинхронное возможно
                Items = new[] { new ItemToAdd { ItemId = itemId } },
                Callback = this
            };

            // Passing this object as Callback routes item-add results and client errors into the
            // methods below.
            m_reader = OPCHDAClient.AddReader(readerData);
        }
        
        public void Dispose()
        {
            OPCHDAClientReader reader;

            // The reader is swapped to null under the lock; Dispose on the old reader runs outside
            // it.
            lock (this)
            {
                reader = m_reader;
                m_reader = null;
            }

            if (reader != null)
            {
                reader.Dispose();
            }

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

        public void ReadRaw(DateTime startTime, DateTime endTime, Boolean isReturnBounds, out AttributeValue[] trendValues)
        {
            // This overload forwards a count of 0 to the full overload.
            ReadRaw(startTime, endTime, 0, isReturnBounds, out trendValues);
        }

        public void ReadRaw(DateTime startTime, DateTime endTime, Int32 count, Boolean isReturnBounds, out AttributeValue[] trendValues)
        {
            OPCHDAClientReader reader;
            lock (this)
            {
                reader = m_reader;
            }

            // The reference was copied in the first locked block, so a Dispose after that point
            // does not stop this read.
            lock (this)
            {
                if (reader == null)
                {
                    throw new ObjectDisposedException(m_itemId);
                }
            }
            
            // An empty array is assigned first, so trendValues is never null, even when the server
            // returns no items.
            trendValues = new AttributeValue[0];

            // The call blocks the calling thread until the server answers.
            ItemData[] values = reader.SyncReadRaw(startTime, endTime, count, isReturnBounds); 

            if (values == null || values.Length == 0)
            {
                return;
            }

            // скопировать данные
            trendValues = values[0].ToAttributeValue();

            // записать в лог значения архива за время
            OPCHDAItemToAttributeValueConverter.BeginTraceHDAValues(startTime, endTime, count, isReturnBounds, -1);
            // -1 tells the trace helpers that this request was synchronous and carries no
            // transaction id.
            OPCHDAItemToAttributeValueConverter.EndTraceHDAValues(trendValues, -1, values[0].ItemId);
        }

        #endregion

        #region IOPCHDAClientCallback

        public void OnItemsAdded(IEnumerable<ItemAddResult> results)
        {
            // The server name is captured under the lock and stays empty after Dispose.
            String serverName = String.Empty;
            lock (this)
            {
                if (m_reader != null)
                {
                    serverName = m_reader.FormatServerName();
                }
            }

            // вывод ошибок в журнал
            foreach (ItemAddResult item in results)
            {
                if (item.ErrorCode != 0 && OPCHDAClientLog.Trace.Switch.ShouldTrace(TraceEventType.Error))
                {
                    OPCHDAClientLog.Trace.TraceData(TraceEventType.Error, 0,
                        $"OPCHDAHistorySyncReader - ошибка ({item.ErrorCode}) добавления тега '{item.ItemId}' в сервер {serverName}");
                }
            }
        }
        
        /// <summary>
        /// Asynchronous reads are turned off for this reader, so there is no transaction to deliver
        /// data to.
        /// </summary>
        public void OnDataReceived(Int32 transactionId, Int32 status, ItemData[] data)
        {
        }
        
        public void OnCancelComplete(Int32 cancelId)
        {
        }
        
        public void OnError(Exception exception)
        {
            m_owner.SetErrorMessage(exception);
        }

        #endregion

        #region Методы

        /// <summary>
        /// Проверить наличие транзакции по идентификатору
        /// </summary>
        public Boolean FindTransaction(Int32 transactionId)
        {
            // No transactions are ever registered, so every lookup fails.
            return false;
        }

        /// <summary>
        /// отмена всех транзакций
        /// </summary>
        public void CancelTransactions()
        {
        }
        #endregion
    }
}
