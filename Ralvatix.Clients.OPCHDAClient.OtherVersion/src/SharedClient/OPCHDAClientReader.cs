using System;

namespace Ralvatix.Clients.OPCHDAClient.SharedClient
{
    /// <summary>
    /// Класс, предназначенный для работы с тегами и чтения данных из OPCHDA-сервера.
    /// </summary>
    public sealed class OPCHDAClientReader : IDisposable
    {
        /// <summary>
        /// The owning client creates this reader and takes it back in Dispose, so the reader never
        /// outlives its owner's bookkeeping.
        /// </summary>
        private readonly OPCHDAClient m_owner;
        /// <summary>
        /// Swapped by Initialize under the lock on this instance; null means there is no
        /// connection, and every read then reports failure instead of throwing.
        /// </summary>
        private OPCHDAClientReaderHelper m_helper;

        /// <summary>
        /// Only the owning client constructs readers; until Initialize supplies a helper, every
        /// read returns null or false.
        /// </summary>
        internal OPCHDAClientReader(OPCHDAClient owner, OPCHDAClientReaderData data)
        {
            Data = data;
            m_owner = owner;
        }

        /// <summary>
        /// Получить параметры клиента для OPCHDA.
        /// </summary>
        public OPCHDAClientReaderData Data { get; private set; }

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
            OPCHDAClientReaderHelper helper;

            // Only the reference is read under the lock and the server call runs outside it, so a
            // slow read never blocks Initialize from swapping the helper.
            lock (this)
            {
                helper = m_helper;
            }

            // With no helper yet, or after it was cleared, the caller gets null rather than an
            // exception.
            if (helper != null)
            {
                return helper.SyncReadRaw(startTime, endTime, numberOfValues, bounds);
            }

            return null;
        }

        /// <summary>
        /// Асинхронное чтение исходных сведений о архивированных данных за указанный временной интервал.
        /// Результат чтения возвращается через зарегистрированный объект обратного вызова.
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
        public bool AsyncReadRaw(int transactionId, DateTime startTime, DateTime endTime, int numberOfValues, bool bounds,
            out int cancelId, out int[] errors)
        {
            // The out values are set first so that callers see a zero cancel id and null errors
            // whenever no helper exists.
            cancelId = 0;
            errors = null;

            OPCHDAClientReaderHelper helper;

            // The lock is held only to take a snapshot of the helper; the call itself runs
            // unlocked.
            lock (this)
            {
                helper = m_helper;
            }

            if (helper != null)
            {
                return helper.AsyncReadRaw(transactionId, startTime, endTime, numberOfValues, bounds, out cancelId, out errors);
            }

            return false;
        }

        /// <summary>
        /// Отмена ранее выполненной асинхронной транзакции.
        /// </summary>
        /// <param name="cancelId">Идентификатор ранее выполненной транзакции.</param>
        /// <returns>True - асинхронный запрос удачно отменен, false - в противном случае.</returns>
        public bool CancelTransaction(int cancelId)
        {
            OPCHDAClientReaderHelper helper;

            // The cancel goes through whichever helper is current at the moment of the call.
            lock (this)
            {
                helper = m_helper;
            }

            if (helper != null)
            {
                return helper.CancelTransaction(cancelId);
            }

            return false;
        }

        /// <summary>
        /// Возращает форматированное имя OPC HD-сервера.
        /// </summary>
        /// <returns>Имя OPC HD-сервера.</returns>
        public String FormatServerName() => m_owner.FormatServerName();

        /// <summary>
        /// The previous helper is handed back to the caller and not disposed here, so cleaning it
        /// up falls to the caller.
        /// </summary>
        internal void Initialize(OPCHDAClientReaderHelper helper, out OPCHDAClientReaderHelper oldHelper)
        {
            lock (this)
            {
                oldHelper = this.m_helper;
                this.m_helper = helper;
            }
        }

        /// <summary>
        /// Dispose only unregisters from the owner; the helper is left in place and released by
        /// whoever drives Initialize.
        /// </summary>
        public void Dispose()
        {
            this.m_owner.RemoveReader(this);
        }
    }
}
