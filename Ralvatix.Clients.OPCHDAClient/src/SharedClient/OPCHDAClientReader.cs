#region Using Directives

using System;
using Ralvatix.Clients.OPCHDAClient.Internal;

#endregion

namespace Ralvatix.Clients.OPCHDAClient.SharedClient 
{
    /// <summary>
    /// Обертка OPCHDASyncIO и OPCHDAASyncIO2.
    /// </summary>
    public sealed class OPCHDAClientReader : IDisposable
    {
        #region Инициализация

        /// <summary>
		/// Инициализация свойств операции.
		/// </summary>
		internal OPCHDAClientReader(OPCHDAClient owner, OPCHDAClientReaderData data)
		{
			this.Data  = data;
            m_owner    = owner;
        }
		#endregion

		#region Public Properties

		/// <summary>
        /// Данные о читателе.
        /// </summary>
        public OPCHDAClientReaderData Data { get; private set; }

		#endregion

        #region Public Methods

        /// <summary>
        /// Синхронное чтение параметров из архива.
        /// </summary>
        /// <param name="startTime">Начало отрезка времени, для которого читаются параметры из архива.</param>
        /// <param name="endTime">Конец отрезка времени, для которого читаются параметры из архива.</param>
        /// <param name="numberOfValues">Кол-во параметров.</param>
        /// <param name="bounds">bounds.</param>
        public ItemData[] SyncReadRaw(
           DateTime startTime,
           DateTime endTime,
            int numberOfValues,
            bool bounds
        )
        {
            // The helper is read under the lock and then used outside it, so a read already under
            // way keeps using the helper it captured even if Initialize swaps in a new one
            // meanwhile.
            OPCHDAClientReaderHelper helper;
            lock (this)
            {
                helper = m_helper;
            }
            // Returns null until a helper has been set, and also when the helper itself gives back
            // null.
            return helper?.SyncReadRaw(startTime, endTime, numberOfValues, bounds);
        }

        /// <summary>
        /// Асинхронное чтение параметров из архива.
        /// </summary>
        /// <param name="transactionId">transactionId.</param>
        /// <param name="startTime">Начало отрезка времени, для которого читаются параметры из архива.</param>
        /// <param name="endTime">Конец отрезка времени, для которого читаются параметры из архива.</param>
        /// <param name="numberOfValues">Кол-во параметров.</param>
        /// <param name="bounds">bounds.</param>
        /// <param name="cancelId">cancelId.</param>
        /// <param name="errors">errors.</param>
        public bool AsyncReadRaw(
            int transactionId,
            DateTime startTime,
            DateTime endTime,
            int numberOfValues,
            bool bounds,
            out int cancelId,
            out int[] errors
        )
        {
            // The out values are set first because they must be assigned even when there is no
            // helper; the caller then sees 0 and null.
            cancelId = 0;
            errors = null;
            OPCHDAClientReaderHelper helper;
            lock (this)
            {
                helper = m_helper;
            }

            // With no helper the call reports false, as if the read had not been started.
            return helper?.AsyncReadRaw(transactionId, startTime, endTime, numberOfValues, bounds, out cancelId, out errors) ?? false;
        }

        /// <summary>
        /// Cancels an asynchronous read by the id that AsyncReadRaw returned; false when there is
        /// no helper.
        /// </summary>
        public bool CancelTransaction(
            int cancelId
        )
        {
            OPCHDAClientReaderHelper helper;
            lock (this)
            {
                helper = m_helper;
            }
            return helper?.CancelTransaction(cancelId) ?? false;
        }

        /// <summary>
        /// Возвращает строку для отображения в сообщениях.
        /// </summary>
        /// <returns></returns>
        public string FormatServerName()
        {
            return m_owner.FormatServerName();
        }
        #endregion

        #region Internal Members

        /// <summary>
        /// Устанавливает новый помощник чтения и возвращает прежний.
        /// </summary>
        internal void Initialize(OPCHDAClientReaderHelper helper, out OPCHDAClientReaderHelper oldHelper)
		{
			// The swap happens under the same lock the read methods take, so a reader sees either
			// the old helper or the new one, never a half-set state. The old helper goes back to
			// the caller, who owns it from then on.
			lock (this)
			{
                oldHelper = m_helper;
                m_helper  = helper;
            }
        }
        #endregion

        #region IDisposable Members

        /// <summary>
        /// An override of the Dispose method.
        /// </summary>
        public void Dispose()
        {
            // Disposing only unregisters the reader from its owner; the helper is not released
            // here.
            m_owner.RemoveReader(this);
        }
        #endregion

        #region Private Members

        private readonly OPCHDAClient m_owner;
        private OPCHDAClientReaderHelper m_helper;

        #endregion
    }
}

//===============================================================================
// OPCHDAClientReaderHelper
namespace Ralvatix.Clients.OPCHDAClient.SharedClient
{
    /// <summary>
    /// Обертка OPCHDASyncIO и OPCHDAASyncIO2.
    /// </summary>
    internal sealed class OPCHDAClientReaderHelper : OPCHDADataCallback
    {
        #region Инициализация
        /// <summary>
        /// Инициализация свойств операции.
        /// </summary>
        public OPCHDAClientReaderHelper(OPCHDAClient client, OPCHDAClientReaderData data, OPCHDASyncRead syncRead, OPCHDAAsyncRead asyncRead)
        {
            m_owner         = client;
            m_data          = data;
            this.SyncReader  = syncRead;
            this.AsyncReader = asyncRead;
        }
        #endregion

        #region Public Properties
        public OPCHDASyncRead SyncReader { get; private set; }
        public OPCHDAAsyncRead AsyncReader { get; private set; }
        #endregion

        #region Public Methods

        /// <summary>
        /// Синхронное чтение параметров из архива.
        /// </summary>
        /// <param name="startTime">Начало отрезка времени, для которого читаются параметры из архива.</param>
        /// <param name="endTime">Конец отрезка времени, для которого читаются параметры из архива.</param>
        /// <param name="numberOfValues">Кол-во параметров.</param>
        /// <param name="bounds">bounds.</param>
        public ItemData[] SyncReadRaw(
           DateTime startTime,
           DateTime endTime,
            int numberOfValues,
            bool bounds
        )
        {
            // Null means this helper was built without a synchronous reader, so the synchronous
            // read has nothing to run on.
            if (SyncReader == null)
            {
                return null;
            }

            OPCHDAItem[] result = m_owner.ReadRaw(SyncReader, m_data, startTime, endTime, numberOfValues, bounds);
            
            // A synchronous conversion never fails on a missing item id, so whatever ReadRaw
            // returns is converted in full.
            return !ConvertResult(result, true, out ItemData[] values) ? null : values;
        }

        /// <summary>
        /// Асинхронное чтение параметров из архива.
        /// </summary>
        /// <param name="transactionId">transactionId.</param>
        /// <param name="startTime">Начало отрезка времени, для которого читаются параметры из архива.</param>
        /// <param name="endTime">Конец отрезка времени, для которого читаются параметры из архива.</param>
        /// <param name="numberOfValues">Кол-во параметров.</param>
        /// <param name="bounds">bounds.</param>
        /// <param name="cancelId">cancelId.</param>
        /// <param name="errors">errors.</param>
        public bool AsyncReadRaw(
            int transactionId,
            DateTime startTime,
            DateTime endTime,
            int numberOfValues,
            bool bounds,
            out int cancelId,
            out int[] errors
        )
        {
            cancelId = 0;
            errors = null;
            // The out values stay 0 and null when there is no asynchronous reader, because the
            // call short-circuits before ReadRaw.
            return AsyncReader != null && m_owner.ReadRaw(AsyncReader, m_data,
                transactionId, startTime, endTime, numberOfValues, bounds, out cancelId, out errors);
        }

        public bool CancelTransaction(
            int cancelId
        )
        {
            return AsyncReader != null && m_owner.CancelTransaction(AsyncReader, m_data, cancelId);
        }

        #endregion

        #region IOPCHDADataCallback Members

        /// <summary>
        /// Вызывается при получении ответа от сервера на запрос об асинхронном чтении данных.
        /// </summary>
        public override int OnReadComplete(
            int transactionId,
            int status,
            OPCHDAItem[] itemValues
        )
        {
            // A read result is dropped when the server passes no item array or when any returned
            // client id cannot be mapped back to an item id; zero is still returned to the server.
            if (itemValues == null || !ConvertResult(itemValues, false, out ItemData[] values))
            {
                return 0;
            }

            if (OPCHDAClientLog.Trace.Switch.ShouldTrace(System.Diagnostics.TraceEventType.Information))
            {
                OPCHDAClientLog.Trace.TraceData(System.Diagnostics.TraceEventType.Information,
                    0, $"OPCHDA Клиент - асинхронное чтение завершено, trId: {transactionId} {m_owner.FormatItemIdsAndResult(m_data.Items, itemValues)}");
            }

            // Errors equal to 0x40041002 or 0x00100000 are logged only at Information level; every
            // other nonzero code is logged as Error.
            if (OPCHDAClientLog.Trace.Switch.ShouldTrace(System.Diagnostics.TraceEventType.Error))
            {
                foreach (var value in values)
                {
                    if (value.Error != 0)
                    {
                        if (value.Error != 0x40041002 &&
                        value.Error != 0x00100000)
                        {
                            OPCHDAClientLog.Trace.TraceData(System.Diagnostics.TraceEventType.Error,
                                0, $"OPCHDA Клиент - ошибка ({value.Error}) асинхронного чтения тега '{value.ItemId}', trId: {transactionId} {m_owner.FormatServerName()}");
                        }
                        else if (OPCHDAClientLog.Trace.Switch.ShouldTrace(System.Diagnostics.TraceEventType.Information))
                        {
                            OPCHDAClientLog.Trace.TraceData(System.Diagnostics.TraceEventType.Information,
                                0, $"OPCHDA Клиент - ошибка ({value.Error}) асинхронного чтения тега '{value.ItemId}', trId: {transactionId} {m_owner.FormatServerName()}");
                        }
                    }
                }
            }

            // The caller is notified only when a callback is registered, and this also skips a
            // result whose item array is null.
            if (m_data.Callback != null && itemValues != null)
            {
                m_data.Callback.OnDataReceived(transactionId, status, values);
            }

            return 0;
        }

        /// <summary>
        /// Вызывается когда получен ответ на запрос о прекращении выполнения асинхронной операции.
        /// </summary>
        public override int OnCancelComplete(int cancelId)
        {
            if (m_data.Callback != null)
            {
                m_data.Callback.OnCancelComplete(cancelId);
            }

            return 0;
        }

        /// <summary>
        /// Вызывается когда требуется проверка наличия транзакции с заданным идентификатором.
        /// </summary>
        public override bool FindTransactionOnId(int transactionId)
        {
            // Without a registered callback no transaction is reported as known.
            return m_data.Callback != null && m_data.Callback.FindTransaction(transactionId);
        }

        /// <summary>
        /// Вызывается когда требуется прекращение всех асинхронных транзакций.
        /// </summary>
        public override void CancelAllTransactions()
        {
            if (m_data.Callback != null)
            {
                m_data.Callback.CancelTransactions();
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Сохраняет результаты исторического чтения.
        /// </summary>
        private bool ConvertResult(OPCHDAItem[] values, bool syncRead, out ItemData[] result)
        {
            // Throws when values is null, because Length is read before any check.
            result = new ItemData[values.Length];

            for (int ii = 0; ii < values.Length; ii++)
            {
                string itemId = string.Empty;

                // A synchronous result falls back to the asynchronous reader when there is no
                // synchronous one, so either map can supply the item id.
                if (syncRead && SyncReader != null)
                {
                    SyncReader.TryGetItemIdFromClientId(values[ii].ClientId, out itemId);
                }
                else if (AsyncReader != null)
                {
                    AsyncReader.TryGetItemIdFromClientId(values[ii].ClientId, out itemId);
                }
                // For an asynchronous result, one unmapped client id rejects the whole batch. A
                // synchronous result keeps the entry with an empty id and only logs it.
                if (!syncRead && string.IsNullOrEmpty(itemId))
                {
                    return false;
                }
                result[ii] = new ItemData
                {
                    ItemId     = itemId,
                    Aggregate  = values[ii].Aggregate,
                    Times      = values[ii].Times,
                    Qualities  = values[ii].Qualities,
                    DataValues = values[ii].DataValues,
                    Error      = values[ii].Error
                };

                // This can only be reached for a synchronous read, because an asynchronous one has
                // already returned false on an empty id.
                if (string.IsNullOrEmpty(itemId))
                {
                    if (OPCHDAClientLog.Trace.Switch.ShouldTrace(System.Diagnostics.TraceEventType.Error))
                    {
                        OPCHDAClientLog.Trace.TraceData
                        (System.Diagnostics.TraceEventType.Error, 0, $"OPCHDA Клиент - не найден клиентский идентификатор {values[ii].ClientId} {m_owner.FormatItemIds(m_data.Items)}");
                    }
                }
            }

            return true;
        }

        #endregion

        #region Private Fields

        private readonly OPCHDAClient m_owner;
        private readonly OPCHDAClientReaderData m_data;

        #endregion
    }
}
