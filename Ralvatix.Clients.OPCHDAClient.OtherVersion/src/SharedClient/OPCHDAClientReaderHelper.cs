using System;
using Ralvatix.Clients.OPCHDAClient.Internal;
using System.Linq;
using System.Diagnostics;

namespace Ralvatix.Clients.OPCHDAClient.SharedClient
{
    /// <summary>
    /// Acts as the data callback for one reader's items and forwards the results to the callback
    /// set in the reader data.
    /// </summary>
    sealed class OPCHDAClientReaderHelper : OPCHDADataCallback
    {
        private readonly OPCHDAClient m_owner;
        private readonly OPCHDAClientReaderData m_data;

        public OPCHDAClientReaderHelper(OPCHDAClient client, OPCHDAClientReaderData data, OPCHDASyncRead syncRead, OPCHDAAsyncRead asyncRead)
        {
            this.m_owner = client;
            this.m_data = data;

            SyncReader = syncRead;
            AsyncReader = asyncRead;
        }

        /// <summary>
        /// May be null when that kind of read is not available; every method that uses it checks
        /// for null first.
        /// </summary>
        public OPCHDASyncRead SyncReader
        {
            get;
            private set;
        }
        public OPCHDAAsyncRead AsyncReader
        {
            get;
            private set;
        }

        /// <summary>
        /// Чтение исходных сведений о архивированных данных за указанный временной интервал.
        /// </summary>
        /// <param name="startTime">Время начала выборки данных.</param>
        /// <param name="endTime">Время окончания выборки данных.</param>
        /// <param name="numberOfValues">Максимальное количество значений тегов, которое будет прочитано за один цикл.</param>
        /// <param name="bounds">Признак той, нужно ли возвращать значения тегов выходящие за пределы установленного интервала.
        /// Если true, то сервер включит значения вне диапазона для обеспечения используемых граничных значений.
        /// Вне диапазона Интерполированные значения могут выходить при <paramref name="numberOfValues"/> ненулевым.
        /// </param>
        /// <returns>
        /// В случае успешного чтения, возвращается массив с данными, причем выравнение по индексам 
        /// возвращаемого массива и массива со всеми тегами, в противном случае - <c>null</c>.
        /// </returns>
        public ItemData[] SyncReadRaw(DateTime startTime, DateTime endTime, int numberOfValues, bool bounds)
        {
            // Without a synchronous reader there is nothing to call, so null here means the same
            // as a failed read.
            if (SyncReader == null)
            {
                return null;
            }

            OPCHDAItem[] itemValues = m_owner.ReadRaw(SyncReader, m_data, startTime, endTime, numberOfValues, bounds);
            if (itemValues != null)
            {
                // The flag tells ConvertResult to resolve client ids through the synchronous
                // reader's table.
                return ConvertResult(itemValues, true);
            }

            return null;
        }
        /// <summary>
        /// Асинхронное чтение исходных сведений о архивированных данных за указанный временной интервал.
        /// </summary>
        /// <param name="startTime">Время начала выборки данных.</param>
        /// <param name="endTime">Время окончания выборки данных.</param>
        /// <param name="numberOfValues">Максимальное количество значений тегов, которое будет прочитано за один цикл.</param>
        /// <param name="bounds">Признак той, нужно ли возвращать значения тегов выходящие за пределы установленного интервала.
        /// Если true, то сервер включит значения вне диапазона для обеспечения используемых граничных значений.
        /// Вне диапазона Интерполированные значения могут выходить при <paramref name="numberOfValues"/> ненулевым.
        /// </param>
        /// <param name="transactionId">Клиентский идентификатор асинхронной транзакции.</param>
        /// <param name="cancelId">Идентификатор для отмены ранее выполненной транзакции.</param>
        /// <param name="errors">Массив ошибок выполнения запроса по каждому тегу.</param>
        /// <returns>True - операция выполнена, false - в противном случае.</returns>
        public bool AsyncReadRaw(int transactionId, DateTime startTime, DateTime endTime, int numberOfValues, bool bounds, out int cancelId, out int[] errors)
        {
            // The out values must be assigned on every path, including the early return below.
            cancelId = 0;
            errors = null;

            if (AsyncReader == null)
            {
                return false;
            }

            return m_owner.ReadRaw(AsyncReader, m_data, transactionId, startTime, endTime, numberOfValues, bounds,
                out cancelId, out errors);
        }

        /// <summary>
        /// Отмена ранее выполненной транзакции.
        /// </summary>
        /// <param name="cancelId">Идентификатор ранее выполненной транзакции.</param>
        /// <returns>True - запрос удачно отменен, false - в противном случае.</returns>
        public bool CancelTransaction(int cancelId)
        {
            if (AsyncReader == null)
            {
                return false;
            }

            // Cancelling needs the asynchronous reader that started the transaction, because that
            // reader issued the cancel id.
            return m_owner.CancelTransaction(AsyncReader, m_data, cancelId);
        }

        /// <summary>
        /// Событие. Срабатывает когда асинхронное чтение завершилось, при этом выходные параметры будут содержать данные только в случае успешной транзакции (<paramref name="status"/> <c>S_OK</c>), в противном случае тэг (<paramref name="itemValues"/>) будет равен 0, а параметр (<paramref name="status"/>) будет содержать ошибку.
        /// </summary>
        /// <param name="transactionId">Клиентский идентификатор асинхронной транзакции.</param>
        /// <param name="status">Код завершения транзакции (при успешном завершении будет равняться <c>S_OK</c>).</param>
        /// <param name="itemValues">Массив, содержащий все архивированные данные за указанный срез и полученные от OPC HD-сервера.</param>
        /// <returns>Успешность обработки события - <c>S_OK</c>, <c>E_FAIL</c>.</returns>
        public override int OnReadComplete(int transactionId, int status, OPCHDAItem[] itemValues)
        {
            // ConvertResult reads values.Length, so it must not receive a null array; a failed
            // transaction with no items yields an empty result instead.
            ItemData[] dataValues = itemValues != null ? ConvertResult(itemValues, false) : new ItemData[0];

            if (OPCHDAClientLog.Trace.Switch.ShouldTrace(TraceEventType.Information))
            {
                OPCHDAClientLog.Trace.TraceData(TraceEventType.Information, 0,
                    string.Format("OPCHDA Клиент - асинхронное чтение завершено, trId: {0} {1}",
                    transactionId, m_owner.FormatItemIdsAndResult(m_data.Items, itemValues)));
            }

            // Traces asynchronous read errors
            if (OPCHDAClientLog.Trace.Switch.ShouldTrace(TraceEventType.Error))
            {
                // Only items with a nonzero Error are traced; a zero error counts as success.
                foreach (var item in dataValues)
                {
                    if (item.Error != 0)
                    {
                        OPCHDAClientLog.Trace.TraceData(TraceEventType.Error, 0,
                            string.Format("OPCHDA Клиент - ошибка ({0}) асинхронного чтения тега '{1}', trId: {2} {3}",
                            item.Error, item.ItemId, transactionId, m_owner.FormatServerName())
                        );
                    }
                }
            }

            // When no values arrived the application callback still runs with an empty array, so a
            // failed transaction with no items reports its status.
            if (m_data.Callback != null)
            {
                // Issue callback for Application object/code when we have a non-null callback pointer
                m_data.Callback.OnDataReceived(transactionId, status, dataValues);
            }

            // Zero is returned whether or not the callback ran, so the server never sees an error
            // from this handler.
            return 0;   // S_OK
        }

        /// <summary>
        /// Событие. Срабатывает при отмене асинхронного чтения.
        /// </summary>
        /// <param name="cancelId">Идентификатор выполняемой транзакции.</param>
        /// <returns>Успешность обработки события - <c>S_OK</c>, <c>E_FAIL</c>.</returns>
        public override int OnCancelComplete(int cancelId)
        {
            // A null callback means the application does not want cancel notifications.
            if (m_data.Callback != null)
            {
                m_data.Callback.OnCancelComplete(cancelId);
            }

            return 0;   // S_OK
        }

        /// <summary>
        /// The output keeps the order of the server array, so index i of the result matches index i
        /// of values.
        /// </summary>
        private ItemData[] ConvertResult(OPCHDAItem[] values, bool syncRead)
        {
            ItemData[] returnValues = new ItemData[values.Length];

            for (int index = 0; index < values.Length; index++)
            {
                // If no reader is available or the lookup fails, the id stays empty and the error
                // trace below records the client id.
                string itemId = string.Empty;
                // Synchronous and asynchronous readers keep separate client id tables, so the
                // lookup must use the reader that made the request.
                if (syncRead && SyncReader != null)
                {
                    SyncReader.TryGetItemIdCromClientId(values[index].ClientId, out itemId);
                }
                else if (AsyncReader != null)
                {
                    AsyncReader.TryGetItemIdCromClientId(values[index].ClientId, out itemId);
                }

                returnValues[index] = new ItemData
                {
                    ItemId = itemId,
                    Aggregate = values[index].Aggregate,
                    Times = values[index].Times,
                    Qualities = values[index].Qualities,
                    DataValues = values[index].DataValues,
                    Error = values[index].Error,
                };

                // An item with an unresolved id is still returned rather than dropped, so the
                // indexes stay aligned.
                if (String.IsNullOrEmpty(itemId) && OPCHDAClientLog.Trace.Switch.ShouldTrace(TraceEventType.Error))
                {
                    OPCHDAClientLog.Trace.TraceData(TraceEventType.Error, 0,
                        string.Format("OPCHDA Клиент - не найден клиентский идентификатор {0} {1}",
                        values[index].ClientId, m_owner.FormatItemIds(m_data.Items))
                    );
                }
            }

            return returnValues;
        }
    }
}
