/*
 * Keeps one shared connection object per pair of server identifier and computer name in a static
 * registry, so every reader that targets the same historical-data server uses it. AddReader finds
 * or creates the registry entry, registers a reader and builds its server-side read objects.
 * RemoveReader unregisters the reader and stops the connection once the last one is gone. Every
 * use of the server object and the reader list is passed to a single worker thread through Invoke,
 * and the methods suffixed "InThread" are the bodies that run there. A timer thread forwards ticks
 * to that worker, which probes server status once CheckPeriod has elapsed and, on failure,
 * rebuilds the server and re-creates every reader's read objects.
 */
namespace Ralvatix.Clients.OPCHDAClient.SharedClient
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Text;
    using Ralvatix.Clients.OPCClient;
    using Ralvatix.Tools;
    using Ralvatix.Tools.Synchronization;

    /// <summary>
    /// OPC клиент.
    /// </summary>
    public sealed class OPCHDAClient
    {
        /// <summary>
        /// Passed to TimerThread as its due time and period. A tick does no server work by itself;
        /// OnTimerInThread compares elapsed time against CheckPeriod, so a status check can start
        /// at most once per tick.
        /// </summary>
        private const int DueTime = 1000;
        private const int Period = 200;

        /// <summary>
        /// Уникальный идентификатор.
        /// </summary>
        private readonly Guid m_serverId;

        /// <summary>
        /// Компьютер, где работает сервер.
        /// </summary>
        private readonly string m_computerName;

        /// <summary>
        /// Период опроса сервера в миллисекундах.
        /// </summary>
        private long m_checkPeriod;

        /// <summary>
        /// Количество попыток создать объект сервера.
        /// </summary>
        private int m_attemptsToReinit;

        /// <summary>
        /// Поток долгоживущий работы с сервером.
        /// </summary>
        private readonly WorkerThread m_serverThread;

        /// <summary>
        /// Поток таймера.
        /// </summary>
        private readonly TimerThread m_timerThread;

        /// <summary>
        /// Объект активного сервера.
        /// </summary>
        private OPCHDAServer m_server;

        /// <summary>
        /// Список создаваемых клиентов.
        /// </summary>
        private readonly List<OPCHDAClientReader> m_clientReaders = new List<OPCHDAClientReader>();

        /// <summary>
        /// Время последней проверки сервера.
        /// </summary>
        private DateTime m_lastCheckServerTime = DateTime.UtcNow;

        /// <summary>
        /// Установлен признак удаления клиента.
        /// </summary>
        private bool m_isRemoving;

        /// <summary>
        /// Клиенты, содержит список уникальных экземпляров каждого клиента.
        /// </summary>
        private static readonly Dictionary<KeyValuePair<Guid, string>, OPCHDAClient> Clients = new Dictionary<KeyValuePair<Guid, string>, OPCHDAClient>();

        /// <summary>
        /// Объект синхронизации внутренний.
        /// </summary>
        private readonly object SyncInner = new object();

        /// <summary>
        /// Период опроса сервера в миллисекундах, потокобезопасно.
        /// </summary>
        private long CheckPeriod
        {
            // Locked because AddReader may lower the period from a caller thread while the worker
            // thread reads it in OnTimerInThread.
            get
            {
                lock (SyncInner)
                {
                    return m_checkPeriod;
                }
            }

            set
            {
                lock (SyncInner)
                {
                    m_checkPeriod = value;
                }
            }
        }

        /// <summary>
        /// Количество попыток создать объект сервера, потокобезопасно.
        /// </summary>
        private int AttemptsToReinit
        {
            // Read by CheckStatus on the worker thread as its retry count, and overwritten by each
            // AddReader call from caller threads.
            get
            {
                lock (SyncInner)
                {
                    return m_attemptsToReinit;
                }
            }

            set
            {
                lock (SyncInner)
                {
                    m_attemptsToReinit = value;
                }
            }
        }

        /// <summary>
        /// Признак удаления, потокобезопасно.
        /// </summary>
        private bool IsRemoving
        {
            // Set by RemoveReader on the caller thread while the worker thread is inside
            // CheckStatus or CheckServerInThread, which poll it to cut a check short.
            get
            {
                lock (SyncInner)
                {
                    return m_isRemoving;
                }
            }

            set
            {
                lock (SyncInner)
                {
                    m_isRemoving = value;
                }
            }
        }

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="serverId">Идентификатор сревера.</param>
        /// <param name="computerName">Имя компьютера.</param>
        /// <param name="serverCheckPeriod">Период опроса сревера.</param>
        /// <param name="serverAttemptsToReinitialize">Количество попыток переинициализации сервера.</param>
        private OPCHDAClient(Guid serverId, string computerName, long serverCheckPeriod, int serverAttemptsToReinitialize)
        {
            // The timer is created and subscribed here but not started; AddReader starts it only
            // after the first reader has been initialized.
            m_serverId = serverId;
            m_computerName = computerName;
            m_checkPeriod = serverCheckPeriod;
            m_attemptsToReinit = serverAttemptsToReinitialize;

            m_timerThread = new TimerThread(DueTime, Period, "OPCHDAServerTimer" + serverId + computerName);
            m_timerThread.Tick += OnTimer;

            // The first connection is made on the worker thread so that the server object is
            // created on the same thread that later uses it. If the connection throws, the worker
            // thread is disposed and the exception reaches AddReader before the instance is put in
            // the registry.
            m_serverThread = new WorkerThread("OPCHDAServer" + serverId + computerName);
            try
            {
                m_serverThread.Invoke(new SimpleAction(() => ConnectoToServerInThread(serverId, computerName)));
            }
            catch
            {
                m_serverThread.Dispose();
                throw;
            }

            // Reached only after a successful connection, because a failed one rethrows above.
            if (OPCHDAClientLog.Trace.Switch.ShouldTrace(TraceEventType.Information))
            {
                OPCHDAClientLog.Trace.TraceData(TraceEventType.Information, 0, string.Format("OPCHDA Клиент - создано новое подключение к серверу {0}", FormatServerName()));
            }
        }

        /// <summary>
        /// Возвращает признак асинхронного режима сервера.
        /// </summary>
        /// <param name="serverId">Идентификатор сервера.</param>
        /// <param name="computerName">Имя компьютера.</param>
        /// <returns>Признак асинхронного режима сервера.</returns>
        public static bool IsAsyncSupported(Guid serverId, string computerName)
        {
            // Reports true when no connection is registered for the key or the server is currently
            // disconnected, so callers default to asynchronous reads.
            var asyncSupport = true;
            // Takes the registry lock so that the entry cannot be removed by RemoveReader while it
            // is being looked up.
            lock (((ICollection)Clients).SyncRoot)
            {
                OPCHDAClient client;
                var key = new KeyValuePair<Guid, string>(serverId, computerName);
                if (Clients.TryGetValue(key, out client))
                {
                    // Read once: the worker thread sets m_server to null while it reconnects.
                    var server = client.m_server;
                    if (server != null)
                    {
                        asyncSupport = server.IsAsyncSupported;
                    }
                }
            }

            return asyncSupport;
        }

        /// <summary>
        /// Старт.
        /// </summary>
        private void Start()
        {
            // Starts the timer ticks that drive OnTimer and the periodic server checks.
            m_timerThread.Start();
        }

        #region Factory Methods

        /// <summary>
        /// Добавляет экземпляр нового клиента.
        /// </summary>
        /// <param name="data">Данные.</param>
        /// <returns>Экземпляр клиента.</returns>
        public static OPCHDAClientReader AddReader(OPCHDAClientReaderData data)
        {
            OPCHDAClient client;
            OPCHDAClientReader clientReader = null;
            // The lock is held across the constructor, which connects to the server. Two callers
            // with the same key therefore cannot create two connections, and one that arrives
            // second waits and then reuses the first.
            lock (((ICollection)Clients).SyncRoot)
            {
                var key = new KeyValuePair<Guid, string>(data.ServerId, data.ComputerName);
                if (!Clients.TryGetValue(key, out client))
                {
                    client = new OPCHDAClient(data.ServerId, data.ComputerName, data.ServerCheckPeriod, data.AttemptsToReinitialize);
                    Clients[key] = client;
                }

                // The reader is added to the list while the registry lock is still held. A
                // concurrent RemoveReader then cannot see an empty list and drop the entry between
                // lookup and registration.
                client.m_serverThread.Invoke(new SimpleAction(() => clientReader = client.AddClientReaderInThread(data)));
            }

            // The shared connection uses the smallest period any reader has asked for. For
            // example, an existing 5000 ms with a new request for 2000 ms becomes 2000 ms, while a
            // later request for 10000 ms leaves it at 2000 ms.
            if (client.CheckPeriod > data.ServerCheckPeriod)
            {
                client.CheckPeriod = data.ServerCheckPeriod;
            }

            // The latest reader's value replaces the previous one, and 0 becomes 1, so CheckStatus
            // always makes at least one attempt. This also overrides a 0 stored by the constructor
            // before the timer is started.
            client.AttemptsToReinit = data.AttemptsToReinitialize == 0 ? 1 : data.AttemptsToReinitialize;

            ItemAddResult[] addResultParameter = null;
            try
            {
                // Initialization errors are rethrown here, unlike during a rebuild. When the
                // server is currently null, the reader is left without read objects, and the next
                // CheckServerInThread sets up all readers once a new server exists.
                client.m_serverThread.Invoke(new SimpleAction(
                    () =>
                        {
                            if (client.m_server == null)
                            {
                                return;
                            }

                            client.IntializeClientReaderInThread(clientReader, out addResultParameter, true);
                        }));
            }
            catch (Exception)
            {
                // The caller never receives the reader; it is disposed before the exception
                // propagates.
                clientReader.Dispose();
                throw;
            }

            // The callback runs on the caller thread outside the registry lock, and only when
            // initialization actually ran and produced results.
            if (data.Callback != null && addResultParameter != null)
            {
                data.Callback.OnItemsAdded(addResultParameter);
            }

            // Called on every successful AddReader, not only for a new connection.
            client.Start();

            return clientReader;
        }

        /// <summary>
        /// Удаляет экземпляр текущего клиента.
        /// </summary>
        /// <param name="clientReader">Клиент.</param>
        internal void RemoveReader(OPCHDAClientReader clientReader)
        {
            // Raised before the Invoke so that a status check running on the worker thread
            // abandons its retries and returns early. Without it, the removal would wait behind
            // every retry attempt. The finally block clears the flag even when disposal throws.
            IsRemoving = true;
            try
            {
                m_serverThread.Invoke(new SimpleAction(
                    () =>
                    {
                        if (m_server == null)
                        {
                            return;
                        }

                        DisposeClientReaderInThread(clientReader);
                    }));
            }
            finally
            {
                IsRemoving = false;
            }

            bool removing;
            lock (((ICollection)Clients).SyncRoot)
            {
                // The list removal and the count test happen under the registry lock. A concurrent
                // AddReader for the same key therefore either adds its reader before the count is
                // tested, keeping the entry alive, or finds the key gone and creates a fresh
                // connection.
                m_serverThread.Invoke(new SimpleAction(() => RemoveClientReaderInThread(clientReader)));
                removing = m_clientReaders.Count == 0;
                if (removing)
                {
                    Clients.Remove(new KeyValuePair<Guid, string>(m_serverId, m_computerName));
                }
            }

            // Stop is called outside the registry lock because it waits for the worker thread to
            // finish and dispose the server.
            if (removing)
            {
                Stop();
            }
        }

        #endregion

        #region Read methods

        /// <summary>
        /// Чтение, синхронный режим.
        /// </summary>
        internal OPCHDAItem[] ReadRaw(OPCHDASyncRead reader, OPCHDAClientReaderData data, DateTime startTime, DateTime endTime, Int32 numberOfValues, bool bounds)
        {
            // Returns null when the server is disconnected; exceptions from the read propagate
            // through Invoke to the caller.
            OPCHDAItem[] result = null;
            m_serverThread.Invoke(new SimpleAction(() =>
            {
                if (m_server == null)
                {
                    return;
                }

                result = ReadRawInThread(reader, data, startTime, endTime, numberOfValues, bounds);
            }));

            return result;
        }

        /// <summary>
        /// Чтение, асинхронный режим.
        /// </summary>
        internal bool ReadRaw(OPCHDAAsyncRead reader, OPCHDAClientReaderData data, int transactionId, DateTime startTime, DateTime endTime, Int32 numberOfValues, bool bounds, out int cancelId, out int[] errors)
        {
            // Out parameters cannot be assigned inside a lambda, so locals capture them; a
            // disconnected server yields false, cancelId 0 and null errors.
            var result = false;
            var cancelIdParameter = 0;
            int[] errorsParameter = null;
            m_serverThread.Invoke(new SimpleAction(() =>
                {
                    if (m_server == null)
                    {
                        return;
                    }

                    result = ReadRawInThread(reader, data, transactionId, startTime, endTime, numberOfValues, bounds, out cancelIdParameter, out errorsParameter);
                }));

            cancelId = cancelIdParameter;
            errors = errorsParameter;
            return result;
        }

        /// <summary>
        /// Returns false without contacting the server when it is disconnected, and true once the
        /// cancel request has been sent.
        /// </summary>
        internal bool CancelTransaction(OPCHDAAsyncRead reader, OPCHDAClientReaderData data, int cancelId)
        {
            var result = false;
            m_serverThread.Invoke(new SimpleAction(
                () =>
                {
                    if (m_server == null)
                    {
                        return;
                    }

                    result = CancelTransactionInThread(reader, data, cancelId);
                }));

            return result;
        }

        #endregion

        #region Выходной формат журнала

        /// <summary>
        /// For example, an identifier G with computer "host" gives "'G'(host)", and an empty or
        /// null computer name gives just "'G'".
        /// </summary>
        internal string FormatServerName()
        {
            return !string.IsNullOrEmpty(m_computerName) 
                ? string.Format("'{0}'({1})", m_serverId, m_computerName) 
                : string.Format("'{0}'", m_serverId);
        }

        /// <summary>
        /// Builds the server name followed by each item quoted. For example, items "a" and "b" give
        /// "'G'(host), теги 'a' 'b'".
        /// </summary>
        internal string FormatItemIds(string[] itemIds)
        {
            var result = new StringBuilder();
            result.Append(string.IsNullOrEmpty(m_computerName)
                          ? string.Format("'{0}'", m_serverId)
                          : string.Format("'{0}'({1})", m_serverId, m_computerName));

            result.Append(", теги");
            foreach (var item in itemIds)
            {
                result.Append(" '");
                result.Append(item);
                result.Append("'");
            }

            return result.ToString();
        }

        /// <summary>
        /// Same layout as the string overload, taking the identifier from each item.
        /// </summary>
        public string FormatItemIds(ItemToAdd[] items)
        {
            var result = new StringBuilder();
            result.Append(string.IsNullOrEmpty(m_computerName)
                          ? string.Format("'{0}'", m_serverId)
                          : string.Format("'{0}'({1})", m_serverId, m_computerName));
            result.Append(", теги");
            foreach (var item in items)
            {
                result.Append(" '");
                result.Append(item.ItemId);
                result.Append("'");
            }

            return result.ToString();
        }

        /// <summary>
        /// Pairs items and results by index, so result must have at least as many entries as items.
        /// Each entry shows the item and its count of returned qualities, for example "| 'a', 12".
        /// </summary>
        public string FormatItemIdsAndResult(ItemToAdd[] items, OPCHDAItem[] result)
        {
            var responce = new StringBuilder();
            responce.Append(string.IsNullOrEmpty(m_computerName)
                ? string.Format("'{0}'", m_serverId)
                : string.Format("'{0}'({1})", m_serverId, m_computerName));

            responce.Append(", теги ");
            for (int i = 0; i < items.Length; i++)
            {
                responce.AppendFormat("| '{0}', {1}", items[i].ItemId, result[i].Qualities.Length);
            }

            return responce.ToString();
        }

        #endregion


        #region Потоколокальные методы

        /// <summary>
        /// Обработчик таймера.
        /// </summary>
        /// <param name="sender">Инициатор.</param>
        /// <param name="e">Параметры.</param>
        private void OnTimer(object sender, EventArgs e)
        {
            // Runs on the timer thread and only hands the work to the worker, so that all server
            // access stays on one thread.
            m_serverThread.Invoke(new SimpleAction(OnTimerInThread));
        }

        /// <summary>
        /// Остановить.
        /// </summary>
        private void Stop()
        {
            if (OPCHDAClientLog.Trace.Switch.ShouldTrace(TraceEventType.Information))
            {
                OPCHDAClientLog.Trace.TraceData(TraceEventType.Information, 0, string.Format("OPCHDA Клиент - отключение от сервера {0}", FormatServerName()));
            }

            // The timer is disposed first so that no further tick queues work after the worker
            // thread goes away. The server is then released on the worker thread, and the worker
            // is disposed last.
            m_timerThread.Dispose();
            m_serverThread.Invoke(new SimpleAction(StopInThread));
            m_serverThread.Dispose();
        }

        /// <summary>
        /// Обработчик таймера, в потоке.
        /// </summary>
        private void OnTimerInThread()
        {
            // The absolute value makes a clock moved backwards count as elapsed time as well. For
            // example, if the last check was at 10:00:05 and the clock now reads 10:00:00, the gap
            // is 5000 ms, which exceeds a 2000 ms period.
            if (Math.Abs((DateTime.UtcNow - m_lastCheckServerTime).TotalMilliseconds) > CheckPeriod)
            {
                // The timestamp is taken before the check, so the check's own duration counts
                // toward the next period. A 1500 ms check with a 2000 ms period leaves about 500
                // ms before the next one can start.
                m_lastCheckServerTime = DateTime.UtcNow;
                if (!IsRemoving)
                {
                    CheckServerInThread();
                }
            }
        }

        /// <summary>
        /// Подключается к серверу, в потоке.
        /// </summary>
        /// <param name="serverId">Идентификатор сервера.</param>
        /// <param name="computerName">Имя компьютера.</param>
        private void ConnectoToServerInThread(Guid serverId, string computerName)
        {
            // The stopwatch exists only when Start tracing is enabled. If only Stop tracing is on,
            // the logged elapsed time is 0.
            Stopwatch sw = null;
            if (OPCHDAClientLog.Trace.Switch.ShouldTrace(TraceEventType.Start))
            {
                OPCHDAClientLog.Trace.TraceData(TraceEventType.Start, 0, string.Format("OPCHDA Клиент - соединение с сервером {0}", FormatServerName()));
                sw = new Stopwatch();
                sw.Start();
            }

            try
            {
                m_server = new OPCHDAServer(serverId, computerName);
                if (OPCHDAClientLog.Trace.Switch.ShouldTrace(TraceEventType.Stop))
                {
                    if (sw != null) sw.Stop();
                    OPCHDAClientLog.Trace.TraceData(TraceEventType.Stop, 0, string.Format("OPCHDA Клиент - соединение с сервером завершено, {1} мс {0}", FormatServerName(), null != sw ? sw.ElapsedMilliseconds : 0));
                }
            }
            catch (Exception exc)
            {
                if (OPCHDAClientLog.Trace.Switch.ShouldTrace(TraceEventType.Error))
                {
                    OPCHDAClientLog.Trace.TraceData(TraceEventType.Error, 0, new OPCException(string.Format("OPCHDA Клиент - ошибка соединения с сервером {0}", FormatServerName()), exc));
                }

                // Rethrown so that the failure reaches the constructor through Invoke and no
                // registry entry is created.
                throw;
            }
        }

        /// <summary>
        /// Проверяет существование сервера, в потоке.
        /// </summary>
        /// <returns>Результат операции.</returns>
        private bool CheckStatus()
        {
            // Retries up to AttemptsToReinit times and returns true on the first attempt that
            // reports Up. With a count of 0 it returns false without calling the server. The
            // caller guarantees that m_server is not null.
            var attemptsCount = AttemptsToReinit;
            var message = string.Empty;
            for (var i = 0; i < attemptsCount; i++)
            {
                try
                {
                    string startTime;
                    var checkStatus = m_server.GetServerStatus(out startTime);
                    if (checkStatus != OPCHDAServerStatus.Up)
                    {
                        // A non-Up status is turned into an exception so that it follows the same
                        // retry and logging path as a failed call.
                        throw new OPCException(string.Format(Resources.Strings.InvalidQueryStatus, FormatServerName(), checkStatus, startTime));
                    }

                    return true;
                }
                catch (Exception exc)
                {
                    // During removal a failure is reported as success. This stops the retries and
                    // prevents CheckServerInThread from tearing down and rebuilding the server
                    // while the reader is being disposed.
                    if (IsRemoving)
                    {
                        return true;
                    }

                    if (OPCHDAClientLog.Trace.Switch.ShouldTrace(TraceEventType.Information))
                    {
                        // Repeated identical errors are logged once. For example, three attempts
                        // failing with the same message produce a single warning, and a different
                        // message on the second attempt produces a second one.
                        if (message != exc.Message)
                        {
                            OPCHDAClientLog.Trace.TraceData(TraceEventType.Warning, 0, new OPCException(string.Format("OPCHDA Клиент - попытка {0}, ошибка проверки сервера {1}", i + 1, FormatServerName()), exc));
                            message = exc.Message;
                        }
                    }
                }
            }

            return false;
        }

        #region Серверные методы

        private void CheckServerInThread()
        {
            Stopwatch sw = null;
            // Timing is recorded only when both Verbose and Start tracing are enabled.
            if (OPCHDAClientLog.Trace.Switch.ShouldTrace(TraceEventType.Verbose))
            {
                if (OPCHDAClientLog.Trace.Switch.ShouldTrace(TraceEventType.Start))
                {
                    OPCHDAClientLog.Trace.TraceData(TraceEventType.Start, 0, string.Format("OPCHDA Клиент - проверка существования сервера {0}", FormatServerName()));
                    sw = new Stopwatch();
                    sw.Start();
                }
            }

            var isExists = true;
            try
            {
                // The server can be null after a previous rebuild failed to create a new one.
                // Creating it here and clearing isExists forces every reader to be set up again
                // below.
                if (m_server == null)
                {
                    m_server = new OPCHDAServer(m_serverId, m_computerName);
                    isExists = false;
                }

                // On a failed check the old server is fully released before a new one is made.
                // Each reader's current read objects are detached through Initialize with null and
                // then disposed, after which the server itself is disposed.
                if (!CheckStatus() && !IsRemoving)
                {
                    if (OPCHDAClientLog.Trace.Switch.ShouldTrace(TraceEventType.Verbose)) OPCHDAClientLog.Trace.TraceData(TraceEventType.Verbose, 0, string.Format("OPCHDA Клиент - зачистка ресурсов сервера {0}", FormatServerName()));
                    foreach (var clientReader in m_clientReaders)
                    {
                        OPCHDAClientReaderHelper helper;
                        clientReader.Initialize(null, out helper);
                        if (helper != null)
                        {
                            DisposeHelperInThread(helper);
                        }
                    }

                    m_server.Dispose();
                    // Cleared before the new server is created, so that if creation throws, the
                    // next tick sees null and tries again instead of reusing the disposed object.
                    m_server = null;

                    if (OPCHDAClientLog.Trace.Switch.ShouldTrace(TraceEventType.Verbose)) OPCHDAClientLog.Trace.TraceData(TraceEventType.Verbose, 0, string.Format("OPCHDA Клиент - зачистка ресурсов сервера {0} завершена", FormatServerName()));
                    m_server = new OPCHDAServer(m_serverId, m_computerName);
                    isExists = false;
                }

                if (!isExists)
                {
                    // Readers are set up without rethrowing, so that one failing reader reports
                    // through its OnError callback and does not stop the others. Callbacks here
                    // run on the worker thread.
                    foreach (var clientReader in m_clientReaders)
                    {
                        // Stops reinitializing as soon as a removal begins, so that the waiting
                        // RemoveReader can proceed.
                        if (IsRemoving)
                        {
                            break;
                        }

                        ItemAddResult[] addResult;
                        IntializeClientReaderInThread(clientReader, out addResult, false);
                        if (clientReader.Data.Callback != null && addResult != null)
                        {
                            clientReader.Data.Callback.OnItemsAdded(addResult);
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                // Every failure, including one from creating a server, is logged and swallowed so
                // that the timer keeps driving later checks.
                if (OPCHDAClientLog.Trace.Switch.ShouldTrace(TraceEventType.Information))
                {
                    OPCHDAClientLog.Trace.TraceData(TraceEventType.Information, 0, new OPCException(string.Format("OPCHDA Клиент - ошибка соединения с сервером {0}", FormatServerName()), exc));
                }
            }

            if (OPCHDAClientLog.Trace.Switch.ShouldTrace(TraceEventType.Verbose))
            {
                if (OPCHDAClientLog.Trace.Switch.ShouldTrace(TraceEventType.Stop))
                {
                    if (sw != null) sw.Stop();
                    OPCHDAClientLog.Trace.TraceData(TraceEventType.Stop, 0, string.Format("OPCHDA Клиент - проверка существования сервера завершена, {1} мс  {0}", FormatServerName(), null != sw ? sw.ElapsedMilliseconds : 0));
                }
            }
        }
        #endregion

        #region Клиент

        /// <summary>
        /// Runs only on the worker thread, which is the only place the list is modified while
        /// iteration in CheckServerInThread can occur.
        /// </summary>
        private OPCHDAClientReader AddClientReaderInThread(OPCHDAClientReaderData data)
        {
            var result = new OPCHDAClientReader(this, data);
            m_clientReaders.Add(result);

            return result;
        }

        private void RemoveClientReaderInThread(OPCHDAClientReader clientReader)
        {
            m_clientReaders.Remove(clientReader);
        }

        /// <summary>
        /// Builds new read objects, installs them in the reader, and disposes whatever read objects
        /// the reader hands back. The reader thus switches to the new objects before the old ones
        /// are released.
        /// </summary>
        private void IntializeClientReaderInThread(OPCHDAClientReader clientReader, out ItemAddResult[] addResult, bool isThrowOnError)
        {
            addResult = null;
            OPCHDAClientReaderHelper newReaderHelper;
            try
            {
                clientReader.Initialize(CreateReaderHelperInThread(clientReader.Data, out addResult), out newReaderHelper);
                if (newReaderHelper != null)
                {
                    DisposeHelperInThread(newReaderHelper);
                }
            }
            catch (Exception exc)
            {
                // If creation fails before Initialize is reached, the reader may still hold older
                // read objects. They are detached here, the failure is reported to the callback,
                // and the detached objects are disposed. The exception is rethrown only when the
                // caller asked for it (AddReader does, a rebuild does not).
                clientReader.Initialize(null, out newReaderHelper);
                if (clientReader.Data.Callback != null)
                {
                    clientReader.Data.Callback.OnError(exc);
                }

                if (newReaderHelper != null)
                {
                    DisposeHelperInThread(newReaderHelper);
                }

                if (isThrowOnError)
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Detaches the reader's read objects and releases them on the worker thread;
        /// DisposeHelperInThread tolerates the reader having none.
        /// </summary>
        private void DisposeClientReaderInThread(OPCHDAClientReader clientReader)
        {
            OPCHDAClientReaderHelper readerHelper;
            clientReader.Initialize(null, out readerHelper);

            DisposeHelperInThread(readerHelper);
        }

        #endregion

        #region Чтения

        /// <summary>
        /// Throws when disconnected, which IntializeClientReaderInThread turns into an OnError
        /// callback.
        /// </summary>
        private OPCHDAClientReaderHelper CreateReaderHelperInThread(OPCHDAClientReaderData data, out ItemAddResult[] addResult)
        {
            if (m_server == null)
            {
                throw new OPCException(Resources.Strings.OPCHDAServerDisconnected);
            }

            var itemIds = new string[data.Items.Length];
            for (int i = 0; i < itemIds.Length; i++)
            {
                itemIds[i] = data.Items[i].ItemId;
            }

            int[] errros;

            OPCHDASyncRead syncReader = null;
            OPCHDAAsyncRead asyncReader = null;
            // An asynchronous reader is used only when the reader data asks for one and the server
            // supports it. Otherwise a synchronous reader is created, so exactly one of the two is
            // non-null.
            if (data.IsTryAsync && m_server.IsAsyncSupported)
            {
                asyncReader = CreateAsyncReaderInThread(itemIds, out errros);
            }
            else
            {
                syncReader = CreateSyncReaderInThread(itemIds, out errros);
            }

            // Per-item error codes are matched to items by index, so the server's error array must
            // have at least one entry per item.
            addResult = new ItemAddResult[data.Items.Length];
            for (int i = 0; i < data.Items.Length; i++)
            {
                addResult[i] = new ItemAddResult
                                   {
                                       ItemId = data.Items[i].ItemId,
                                       ErrorCode = errros[i]
                                   };
            }

            var result = new OPCHDAClientReaderHelper(this, data, syncReader, asyncReader);
            // The new read objects are registered with the server; DisposeHelperInThread
            // unregisters them before they are disposed.
            m_server.Advise(result);
            return result;
        }

        private void DisposeHelperInThread(OPCHDAClientReaderHelper helper)
        {
            Stopwatch sw = null;
            if (OPCHDAClientLog.Trace.Switch.ShouldTrace(TraceEventType.Start))
            {
                OPCHDAClientLog.Trace.TraceData(TraceEventType.Start, 0, string.Format("OPCHDA Клиент - удаление серверных объектов чтения {0}", FormatServerName()));
                sw = new Stopwatch();
                sw.Start();
            }

            // Pending transactions are cancelled first, then the registration is removed, and then
            // the readers are disposed. The readers are therefore no longer in use or registered
            // when they are released.
            if (helper != null)
            {
                helper.CancelAllTransactions();
            }

            // Unregistration is skipped when the server is already gone, for example during a
            // rebuild after it was set to null.
            if (m_server != null)
            {
                m_server.Unadvise(helper);
            }

            if (helper != null)
            {
                if (helper.SyncReader != null)
                {
                    helper.SyncReader.Dispose();
                }
                if (helper.AsyncReader != null)
                {
                    helper.AsyncReader.Dispose();
                }
            }

            if (OPCHDAClientLog.Trace.Switch.ShouldTrace(TraceEventType.Stop))
            {
                if (sw != null) sw.Stop();
                OPCHDAClientLog.Trace.TraceData(TraceEventType.Stop, 0, string.Format("OPCHDA Клиент -  удаление серверных объектов чтения, {1} мс {0}", FormatServerName(), null != sw ? sw.ElapsedMilliseconds : 0));
            }
        }

        private OPCHDASyncRead CreateSyncReaderInThread(string[] itemIds, out int[] errros)
        {
            Stopwatch sw = null;
            if (OPCHDAClientLog.Trace.Switch.ShouldTrace(TraceEventType.Start))
            {
                OPCHDAClientLog.Trace.TraceData(TraceEventType.Start, 0, string.Format("OPCHDA Клиент - добавление нового объекта синхронного чтения {0}", FormatItemIds(itemIds)));
                sw = new Stopwatch();
                sw.Start();
            }

            OPCHDASyncRead result;
            try
            {
                // The caller has already checked that m_server is not null. Any failure is logged
                // together with the item list and rethrown to IntializeClientReaderInThread.
                result = m_server.CreateSyncRead(itemIds, out errros);
            }
            catch (Exception exc)
            {
                if (OPCHDAClientLog.Trace.Switch.ShouldTrace(TraceEventType.Error))
                {
                    OPCHDAClientLog.Trace.TraceData(TraceEventType.Error, 0, new OPCException(string.Format("OPCHDA Клиент - ошибка добавления нового объекта синхронного чтения {0}", FormatItemIds(itemIds)), exc));
                }

                throw;
            }

            if (OPCHDAClientLog.Trace.Switch.ShouldTrace(TraceEventType.Stop))
            {
                if (sw != null) sw.Stop();
                OPCHDAClientLog.Trace.TraceData(TraceEventType.Stop, 0, string.Format("OPCHDA Клиент - добавление нового объекта синхронного чтения завершено, {1} мс  {0}", FormatItemIds(itemIds), null != sw ? sw.ElapsedMilliseconds : 0));
            }

            return result;
        }

        private OPCHDAAsyncRead CreateAsyncReaderInThread(string[] itemIds, out int[] errros)
        {
            Stopwatch sw = null;
            if (OPCHDAClientLog.Trace.Switch.ShouldTrace(TraceEventType.Start))
            {
                OPCHDAClientLog.Trace.TraceData(TraceEventType.Start, 0, string.Format("OPCHDA Клиент - добавление нового объекта асинхронного чтения {0}", FormatItemIds(itemIds)));
                sw = new Stopwatch();
                sw.Start();
            }

            OPCHDAAsyncRead result;
            try
            {
                // Same flow as the synchronous case, producing an asynchronous reader and its
                // per-item error codes.
                result = m_server.CreateAsyncRead(itemIds, out errros);
            }
            catch (Exception exc)
            {
                if (OPCHDAClientLog.Trace.Switch.ShouldTrace(TraceEventType.Error))
                {
                    OPCHDAClientLog.Trace.TraceData(TraceEventType.Error, 0, new OPCException(string.Format("OPCHDA Клиент - ошибка добавления нового объекта асинхронного чтения {0}", FormatItemIds(itemIds)), exc));
                }

                throw;
            }

            if (OPCHDAClientLog.Trace.Switch.ShouldTrace(TraceEventType.Stop))
            {
                if (sw != null) sw.Stop();
                OPCHDAClientLog.Trace.TraceData(TraceEventType.Stop, 0, string.Format("OPCHDA Клиент - добавление нового объекта асинхронного чтения завершено, {1} мс  {0}", FormatItemIds(itemIds), null != sw ? sw.ElapsedMilliseconds : 0));
            }

            return result;
        }

        private OPCHDAItem[] ReadRawInThread(OPCHDASyncRead reader, OPCHDAClientReaderData data, DateTime startTime, DateTime endTime, Int32 numberOfValues, bool bounds)
        {
            Stopwatch sw = null;
            if (OPCHDAClientLog.Trace.Switch.ShouldTrace(TraceEventType.Start))
            {
                OPCHDAClientLog.Trace.TraceData(TraceEventType.Start, 0, string.Format("OPCHDA Клиент - синхронное чтение, start: {0}, end: {1}, num: {2}, bounds: {3} {4}", startTime, endTime, numberOfValues, bounds, FormatItemIds(data.Items)));
                sw = new Stopwatch();
                sw.Start();
            }

            try
            {
                OPCHDAItem[] result;
                // Result entries are indexed in parallel with data.Items, which the per-item error
                // logging below relies on.
                reader.ReadRaw(startTime, endTime, numberOfValues, bounds, out result);
                if (OPCHDAClientLog.Trace.Switch.ShouldTrace(TraceEventType.Stop))
                {
                    if (sw != null) sw.Stop();
                    OPCHDAClientLog.Trace.TraceData(TraceEventType.Stop, 0, string.Format("OPCHDA Клиент - синхронное чтение завершено {5} мс, start: {0}, end: {1}, num: {2}, bounds: {3} {4}", startTime, endTime, numberOfValues, bounds, FormatItemIdsAndResult(data.Items, result), null != sw ? sw.ElapsedMilliseconds :0));
                }

                if (OPCHDAClientLog.Trace.Switch.ShouldTrace(TraceEventType.Information))
                {
                    // A nonzero per-item error does not fail the read; it is only logged, and the
                    // whole result is still returned.
                    for (int i = 0; i < result.Length; i++)
                    {
                        if (result[i].Error != 0)
                        {
                            OPCHDAClientLog.Trace.TraceData(TraceEventType.Information, 0, string.Format("OPCHDA Клиент - ошибка ({0}) синхронного чтения тега '{1}', start: {2}, end: {3}, num: {4}, bounds: {5} {6}", result[i].Error, data.Items[i].ItemId, startTime, endTime, numberOfValues, bounds, FormatServerName()));
                        }
                    }
                }

                return result;
            }
            catch (Exception exc)
            {
                if (OPCHDAClientLog.Trace.Switch.ShouldTrace(TraceEventType.Error))
                {
                    OPCHDAClientLog.Trace.TraceData(TraceEventType.Error, 0, new OPCException(string.Format("OPCHDA Клиент - ошибка запуска синхронного чтения, start: {0}, end: {1}, num: {2}, bounds: {3} {4}", startTime, endTime, numberOfValues, bounds, FormatItemIds(data.Items)), exc));
                }

                // Rethrown through Invoke, so the synchronous ReadRaw caller sees the exception
                // rather than a null result.
                throw;
            }
        }

        /// <summary>
        /// Returns true once the request has been started. Results arrive later through the
        /// server's callbacks, and cancelId identifies the request for CancelTransaction.
        /// </summary>
        internal bool ReadRawInThread(OPCHDAAsyncRead reader, OPCHDAClientReaderData data, int transactionId, DateTime startTime, DateTime endTime, Int32 numberOfValues, bool bounds, out int cancelId, out int[] errors)
        {
            Stopwatch sw = null;
            if (OPCHDAClientLog.Trace.Switch.ShouldTrace(TraceEventType.Start))
            {
                OPCHDAClientLog.Trace.TraceData(TraceEventType.Start, 0, string.Format("OPCHDA Клиент - запуск асинхронного чтения, trId: {0}, start: {1}, end: {2}, num: {3}, bounds: {4} {5}", transactionId, startTime, endTime, numberOfValues, bounds, FormatItemIds(data.Items)));
                sw = new Stopwatch();
                sw.Start();
            }

            try
            {
                reader.ReadRaw(transactionId, startTime, endTime, numberOfValues, bounds, out cancelId, out errors);
                if (OPCHDAClientLog.Trace.Switch.ShouldTrace(TraceEventType.Stop))
                {
                    if (sw != null) sw.Stop();
                    OPCHDAClientLog.Trace.TraceData(TraceEventType.Stop, 0, string.Format("OPCHDA Клиент - запуск асинхронного чтения завершен {6} мс, trId: {0}, start: {1}, end: {2}, num: {3}, bounds: {4} {5}", transactionId, startTime, endTime, numberOfValues, bounds, FormatItemIds(data.Items),null != sw ? sw.ElapsedMilliseconds : 0));
                }

                if (OPCHDAClientLog.Trace.Switch.ShouldTrace(TraceEventType.Information))
                {
                    // The errors array is indexed in parallel with data.Items; nonzero entries are
                    // logged but still count as a started request.
                    for (int i = 0; i < errors.Length; i++)
                    {
                        if (errors[i] != 0)
                        {
                            OPCHDAClientLog.Trace.TraceData(TraceEventType.Information, 0, string.Format("OPCHDA Клиент - ошибка ({0}) асинхронного чтения тега '{1}', trId: {2}, start: {3}, end: {4}, num: {5}, bounds: {6} {7}", errors[i], data.Items[i].ItemId, transactionId, startTime, endTime, numberOfValues, bounds, FormatServerName()));
                        }
                    }
                }

                return true;
            }
            catch (Exception exc)
            {
                if (OPCHDAClientLog.Trace.Switch.ShouldTrace(TraceEventType.Error))
                {
                    OPCHDAClientLog.Trace.TraceData(TraceEventType.Error, 0, new OPCException(string.Format("OPCHDA Клиент - ошибка запуска асинхронного чтения, trId: {0}, start: {1}, end: {2}, num: {3}, bounds: {4} {5}", transactionId, startTime, endTime, numberOfValues, bounds, FormatItemIds(data.Items)), exc));
                }

                throw;
            }
        }

        /// <summary>
        /// Sends a cancel for the request identified by cancelId and returns true once the call has
        /// gone through; failures are logged and rethrown.
        /// </summary>
        internal bool CancelTransactionInThread(OPCHDAAsyncRead reader, OPCHDAClientReaderData data, int cancelId)
        {
            Stopwatch sw = null;
            if (OPCHDAClientLog.Trace.Switch.ShouldTrace(TraceEventType.Start))
            {
                OPCHDAClientLog.Trace.TraceData(TraceEventType.Start, 0, string.Format("OPCHDA Клиент - запуск отмены транзакции {0}", FormatItemIds(data.Items)));
                sw = new Stopwatch();
                sw.Start();
            }

            try
            {
                reader.Cancel(cancelId);
                if (OPCHDAClientLog.Trace.Switch.ShouldTrace(TraceEventType.Stop))
                {
                    if (sw != null) sw.Stop();
                    OPCHDAClientLog.Trace.TraceData(TraceEventType.Stop, 0, string.Format("OPCHDA Клиент - запуск отмены транзакции завершен, {1} мс {0}", FormatItemIds(data.Items), null != sw ? sw.ElapsedMilliseconds : 0));
                }

                return true;
            }
            catch (Exception exc)
            {
                if (OPCHDAClientLog.Trace.Switch.ShouldTrace(TraceEventType.Error))
                {
                    OPCHDAClientLog.Trace.TraceData(TraceEventType.Error, 0, new OPCException(string.Format("OPCHDA Клиент - ошибка отмены транзакции {0}", FormatItemIds(data.Items)), exc));
                }

                throw;
            }
        }
        #endregion

        /// <summary>
        /// Останавливает активность объекта, в потоке.
        /// </summary>
        private void StopInThread()
        {
            // Dispose failures are logged and swallowed so that Stop can still go on to dispose
            // the worker thread.
            if (m_server != null)
            {
                Stopwatch sw = null;
                if (OPCHDAClientLog.Trace.Switch.ShouldTrace(TraceEventType.Start))
                {
                    OPCHDAClientLog.Trace.TraceData(TraceEventType.Start, 0, string.Format("OPCHDA Клиент - отсоединение от сервера {0}", FormatServerName()));
                    sw = new Stopwatch();
                    sw.Start();
                }

                try
                {
                    m_server.Dispose();
                }
                catch (Exception exc)
                {
                    if (OPCHDAClientLog.Trace.Switch.ShouldTrace(TraceEventType.Information))
                    {
                        OPCHDAClientLog.Trace.TraceData(TraceEventType.Information, 0, new OPCException(string.Format("OPCHDA Клиент - ошибка отсоединения от сервера {0}", FormatServerName()), exc));
                    }
                }

                if (OPCHDAClientLog.Trace.Switch.ShouldTrace(TraceEventType.Stop))
                {
                    if (sw != null) sw.Stop();
                    OPCHDAClientLog.Trace.TraceData(TraceEventType.Stop, 0, string.Format("OPCHDA Клиент -  отсоединение от сервера завершено, {1} мс {0}", FormatServerName(), null != sw ? sw.ElapsedMilliseconds : 0));
                }
            }

            // Cleared whether or not disposal succeeded, so that no later Invoke body treats the
            // released server as connected.
            m_server = null;
        }

        #endregion
    }
}
