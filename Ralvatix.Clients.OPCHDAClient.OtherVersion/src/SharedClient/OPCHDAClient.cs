/*
 * Shares one OPC HDA server connection among all readers that name the same server id and computer
 * name, keyed in a static dictionary, and runs every call on that server through a dedicated
 * worker thread. The static AddReader looks up or creates the connection, registers the reader and
 * initializes it with a sync or async read object. RemoveReader unregisters a reader and tears the
 * connection down when the last one leaves. A timer thread forwards ticks to the worker thread,
 * where the server status is checked at most once per check period, and a lost server is recreated
 * and its readers reinitialized. The instance read and cancel methods hand their work to the
 * worker thread and give a null or false result when no server is connected.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.Threading;
using Ralvatix.Clients.OPCClient;
using Ralvatix.Tools;
using Ralvatix.Tools.Synchronization;

namespace Ralvatix.Clients.OPCHDAClient.SharedClient
{
    /// <summary>
    /// Одно подключение к серверу.
    /// </summary>
    public sealed class OPCHDAClient
    {
        /// <summary>
        /// <see cref="TimerThread.TimerCallback"/>
        /// </summary>
        private const int DueTime = 100;

        /// <summary>
        /// <see cref="TimerThread.TimerCallback"/>
        /// </summary>
        private const int Period = 200;

        #region private members

        /// <summary>
        /// Подключения к серверам.
        /// </summary>
        private static readonly Dictionary<KeyValuePair<Guid, string>, OPCHDAClient> Clients =
          new Dictionary<KeyValuePair<Guid, string>, OPCHDAClient>();

        /// <summary>
        /// Идентификатор сервера.
        /// </summary>
        private readonly Guid m_serverId;

        /// <summary>
        /// Имя компьютера.
        /// </summary>
        private readonly string m_computerName;

        /// <summary>
        /// Текущий период проверки сервера.
        /// </summary>
        private long m_checkPeriod;

        /// <summary>
        /// Время последней проверки на сервере, чтобы не проверять каждый таймер.
        /// </summary>
        private DateTime m_lastCheckServerTime = DateTime.Now;

        /// <summary>
        /// Сервер работает в рабочем треде.
        /// </summary>
        private readonly WorkerThread m_serverThread;

        /// <summary>
        /// Тред для проверки состояния сервера.
        /// Все вызовы к серверу из него проходят через рабочий тред.
        /// </summary>
        private readonly TimerThread m_timerThread;

        /// <summary>
        /// Объект сервера.
        /// </summary>
        private OPCHDAServer m_server;

        /// <summary>
        /// Список читателей.
        /// </summary>
        private readonly List<OPCHDAClientReader> m_clientReaders = new List<OPCHDAClientReader>();

        #endregion

        ///<summary>
        /// Конструктор.
        ///</summary>
        /// <param name="serverId">Идентификатор сервера.</param>
        /// <param name="computerName">Имя компьютера.</param>
        /// <param name="serverCheckPeriod">Период проверки сервера.</param>
        private OPCHDAClient(Guid serverId, string computerName, long serverCheckPeriod)
        {
            // The key fields are kept so the periodic check can recreate the server and
            // RemoveReader can find this entry in the static Clients dictionary.
            m_serverId = serverId;
            m_computerName = computerName;
            // The starting period comes from the first reader's ServerCheckPeriod and is later
            // changed only by AddReader.
            m_checkPeriod = serverCheckPeriod;
            // The timer fires first after DueTime (100) and then every Period (200), in whatever
            // units TimerThread takes. Each tick only asks whether CheckPeriod milliseconds have
            // passed, so checks happen at tick granularity rather than exactly on time.
            m_timerThread = new TimerThread(DueTime, Period, "OPCHDAServerTimer" + serverId + computerName);
            // OnTimer runs on the timer thread and only queues OnTimerInThread on the worker
            // thread, so the server object is never touched from the timer.
            m_timerThread.Tick += OnTimer;
            // The thread name includes the server id and computer name, and each connection gets
            // its own worker thread. Every access to m_server, and every change to
            // m_clientReaders, happens in an action passed to this thread.
            m_serverThread = new WorkerThread("OPCHDAServer" + serverId + computerName);
            try
            {
                // The connect runs on the worker thread and the constructor waits for it. If
                // creating OPCHDAServer fails, the exception reaches this catch, so no half-built
                // client is returned or stored in Clients.
                m_serverThread.Invoke(new SimpleAction(() => ConnectoToServerInThread(serverId, computerName)));
            }
            catch (Exception)
            {
                // Releases the worker thread before rethrowing, since the failed instance can
                // never be reached again and so can never be stopped later.
                m_serverThread.Dispose();
                throw;
            }
            // The timer starts only after a successful connect, so the first periodic check cannot
            // overlap the initial connection.
            m_timerThread.Start();
            if (OPCHDAClientLog.Trace.Switch.ShouldTrace(TraceEventType.Information))
            {
                OPCHDAClientLog.Trace.TraceData(TraceEventType.Information, 0,
                  string.Format("OPCHDA Клиент - создано новое подключение к серверу {0}", FormatServerName()));
            }
        }

        /// <summary>
        /// Текущий период проверки сервера.
        /// </summary>
        private long CheckPeriod
        {
            get
            {
                // CheckPeriod is read on the worker thread in OnTimerInThread and written by
                // AddReader on caller threads, hence the lock on the instance.
                lock (this)
                {
                    return m_checkPeriod;
                }
            }
            set
            {
                lock (this)
                {
                    m_checkPeriod = value;
                }
            }
        }

        /// <summary>
        /// Поддерживает ли сервер асинхронное чтение.
        /// </summary>
        /// <param name="serverId">Идентификатор сервера.</param>
        /// <param name="computerName">Имя компьютера.</param>
        public static bool IsAsyncSupported(Guid serverId, string computerName)
        {
            KeyValuePair<Guid, string> clientKey;
            // Holding the Clients lock during the Invoke keeps another thread from removing this
            // entry while the question is being answered on its worker thread.
            lock (Clients)
            {
                clientKey = new KeyValuePair<Guid, string>(serverId, computerName);
                OPCHDAClient client;
                // m_server is read on the worker thread, and it is null while the connection is
                // down.
                if (Clients.TryGetValue(clientKey, out client))
                {
                    // Starts as true so a connection that is currently down answers the same as an
                    // unknown one. CreateReaderHelperInThread still falls back to sync reading
                    // when the connected server turns out not to support async.
                    bool result = true;
                    client.m_serverThread.Invoke(new SimpleAction(() =>
                    {
                        if (client.m_server != null) result = client.m_server.IsAsyncSupported;
                    }));
                    // result is read only after Invoke returns, which relies on Invoke running the
                    // action to completion first. The same pattern carries every result in this
                    // class back from the worker thread.
                    return result;
                }
            }
            // Определить нельзя - будет создано новое подключение.
            return true;
        }

        /// <summary>
        /// Добавляет новый объект для чтения.
        /// </summary>
        /// <param name="data">Информация для инициализации.</param>
        // ReSharper disable RedundantNameQualifier
        public static OPCHDAClientReader AddReader(OPCHDAClientReaderData data)
        // ReSharper restore RedundantNameQualifier
        {
            KeyValuePair<Guid, string> clientKey;
            {
                OPCHDAClient client;
                OPCHDAClientReader clientReader = null;
                lock (Clients)
                {
                    // Keys compare the Guid and the computer name string by ordinal equality, so
                    // names that differ only in letter case get separate connections.
                    clientKey = new KeyValuePair<Guid, string>(data.ServerId, data.ComputerName);
                    if (!Clients.TryGetValue(clientKey, out client))
                    {
                        // This may throw if the first connect fails. Clients is assigned only
                        // afterwards, so a failed connection is never shared.
                        client = new OPCHDAClient(data.ServerId, data.ComputerName, data.ServerCheckPeriod);
                        Clients[clientKey] = client;
                    }
                    // Registration runs under the Clients lock, so a concurrent RemoveReader that
                    // empties the list cannot drop the connection between the lookup above and
                    // this reader being counted.
                    client.m_serverThread.Invoke(new SimpleAction(() => clientReader = client.AddClientReaderInThread(data)));
                }
                // The period is only ever lowered here, never raised, even when readers are later
                // removed. For example, a connection created at 5000 gets a reader asking for 1000
                // and moves to 1000; a later reader asking for 3000 leaves it at 1000.
                if (client.CheckPeriod > data.ServerCheckPeriod)
                {
                    client.CheckPeriod = data.ServerCheckPeriod;
                }
                // Initialization runs outside the Clients lock, so adding and removing readers on
                // other connections is not held up while this one talks to its server.
                ItemAddResult[] addResultParameter = null;
                try
                {
                    // Вся инициализация должна быть в рабочем треде.
                    client.m_serverThread.Invoke(new SimpleAction(() =>
                    {
                        // With no server connected, the reader is left without server objects and
                        // addResultParameter stays null. The next periodic check creates a server
                        // and reinitializes every reader in m_clientReaders, this one included.
                        if (client.m_server == null) return;
                        // Passes true for isThrowOnError, so a failure is both reported to the
                        // reader's callback and thrown back to the AddReader caller.
                        client.IntializeClientReaderInThread(clientReader, out addResultParameter, true);
                    }));
                }
                catch (Exception)
                {
                    // The reader is already in m_clientReaders, so it is disposed before the
                    // exception propagates instead of being returned to the caller.
                    clientReader.Dispose();
                    throw;
                }
                // OnItemsAdded runs on the calling thread after Invoke returns, not on the worker
                // thread. It receives one ItemAddResult per requested item, each carrying the
                // server's error code for that item.
                if (data.Callback != null && addResultParameter != null)
                {
                    data.Callback.OnItemsAdded(addResultParameter);
                }
                return clientReader;
            }
        }
        /// <summary>
        /// Удаляет объект для чтения.
        /// </summary>
        /// <param name="clientReader">Сервер.</param>
        internal void RemoveReader(OPCHDAClientReader clientReader)
        {
            bool stop;
            // The list update and the dictionary removal share one Clients lock with AddReader. A
            // new reader therefore either joins before the count is taken, or finds no entry and
            // creates a fresh connection.
            lock (Clients)
            {
                m_serverThread.Invoke(new SimpleAction(() => RemoveClientReaderInThread(clientReader)));

                // Count is read outside the worker thread, but under the same Clients lock that
                // covers every registration in AddReader.
                stop = m_clientReaders.Count == 0;
                if (stop)
                {
                    // Dropping the key first means a later AddReader for the same server builds a
                    // new connection instead of reusing this one while it is being stopped.
                    Clients.Remove(new KeyValuePair<Guid, string>(m_serverId, m_computerName));
                }
            }
            try
            {
                // The reader's server-side objects are released outside the Clients lock. This
                // step is skipped when no server is connected.
                m_serverThread.Invoke(new SimpleAction(() =>
                {
                    if (m_server == null) return;
                    DisposeClientReaderInThread(clientReader);
                }));
            }
            finally
            {
                // Stop runs in finally, so the last reader leaving shuts the connection down even
                // if releasing its objects throws. By then the key is already gone from Clients.
                if (stop) Stop();
            }
        }

        /// <summary>
        /// Выполнить синхронное чтение.
        /// </summary>
        internal OPCHDAItem[] ReadRaw(OPCHDASyncRead reader, OPCHDAClientReaderData data,
          DateTime startTime, DateTime endTime, int numberOfValues, bool bounds)
        {
            // null means no server was connected. A read failure is logged and rethrown by
            // ReadRawInThread.
            OPCHDAItem[] result = null;
            m_serverThread.Invoke(new SimpleAction(
              () =>
              {
                  if (m_server == null) return;
                  result = ReadRawInThread(reader, data, startTime, endTime, numberOfValues, bounds);
              }));
            return result;
        }

        /// <summary>
        /// Выполнить асинхронное чтение.
        /// </summary>
        internal bool ReadRaw(OPCHDAAsyncRead reader, OPCHDAClientReaderData data, int transactionId,
          DateTime startTime, DateTime endTime, int numberOfValues, bool bounds, out int cancelId, out int[] errors)
        {
            // Lambdas cannot capture out parameters, so the results travel through locals that are
            // copied out after Invoke. With no server connected, the method returns false with
            // cancelId 0 and errors null.
            bool result = false;
            int cancelIdParameter = 0;
            int[] errorsParameter = null;
            m_serverThread.Invoke(new SimpleAction(
              () =>
              {
                  if (m_server == null) return;
                  result = ReadRawInThread(reader, data, transactionId, startTime, endTime, numberOfValues, bounds,
                    out cancelIdParameter, out errorsParameter);
              }));
            cancelId = cancelIdParameter;
            errors = errorsParameter;
            return result;
        }

        /// <summary>
        /// Отменить транзакцию.
        /// </summary>
        internal bool CancelTransaction(OPCHDAAsyncRead reader, OPCHDAClientReaderData data, int cancelId)
        {
            // false means no server was connected; true means Cancel was issued without throwing.
            bool result = false;
            m_serverThread.Invoke(new SimpleAction(
              () =>
              {
                  if (m_server == null) return;
                  result = CancelTransactionInThread(reader, data, cancelId);
              }));
            return result;
        }

        /// <summary>
        /// Описание сервера для трассировки.
        /// </summary>
        internal string FormatServerName()
        {
            // With computer name host this gives '<id>'(host); a null or empty name gives just
            // '<id>'.
            return !string.IsNullOrEmpty(m_computerName) ? string.Format("'{0}'({1})", m_serverId, m_computerName) : string.Format("'{0}'", m_serverId);
        }

        /// <summary>
        /// Описание сервера и тегов для трассировки.
        /// </summary>
        internal string FormatItemIds(string[] itemIds)
        {
            // All three Format methods build FormatServerName's text inline and then append the
            // tag ids, each quoted and preceded by a space. Ids A and B give the server part
            // followed by ", теги 'A' 'B'".
            StringBuilder sb = new StringBuilder();
            sb.Append(!string.IsNullOrEmpty(m_computerName) ? string.Format("'{0}'({1})", m_serverId, m_computerName) : string.Format("'{0}'", m_serverId));
            sb.Append(", теги");
            foreach (string itemId in itemIds)
            {
                sb.Append(" '");
                sb.Append(itemId);
                sb.Append("'");
            }
            return sb.ToString();
        }

        /// <summary>
        /// Описание сервера и тегов для трассировки.
        /// </summary>
        public string FormatItemIds(ItemToAdd[] items)
        {
            // Gives the same text as the string[] overload, taking each id from ItemToAdd.ItemId.
            StringBuilder sb = new StringBuilder();
            sb.Append(!string.IsNullOrEmpty(m_computerName) ? string.Format("'{0}'({1})", m_serverId, m_computerName) : string.Format("'{0}'", m_serverId));
            sb.Append(", теги");
            foreach (ItemToAdd item in items)
            {
                sb.Append(" '");
                sb.Append(item.ItemId);
                sb.Append("'");
            }
            return sb.ToString();
        }

        /// <summary>
        /// Описание сервера и тегов для трассировки.
        /// </summary>
        public string FormatItemIdsAndResult(ItemToAdd[] items, OPCHDAItem[] result)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(!string.IsNullOrEmpty(m_computerName) ? string.Format("'{0}'({1})", m_serverId, m_computerName) : string.Format("'{0}'", m_serverId));
            sb.Append(", теги ");
            // items and result are paired by index, so result must be at least as long as items.
            // Each entry shows the tag and the length of its Qualities array, for example "| 'A',
            // 3| 'B', 0".
            for (int i = 0; i < items.Length; i++)
            {
                sb.AppendFormat(@"| '{0}', {1}", items[i].ItemId, result[i].Qualities.Length);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Обработчик таймера.
        /// </summary>
        private void OnTimer(object sender, EventArgs e)
        {
            // Runs on the timer thread. The check itself is queued to the worker thread, so it is
            // serialized with reads and with reader changes.
            m_serverThread.Invoke(new SimpleAction(OnTimerInThread));
        }

        /// <summary>
        /// Остановка.
        /// </summary>
        private void Stop()
        {
            if (OPCHDAClientLog.Trace.Switch.ShouldTrace(TraceEventType.Information))
            {
                OPCHDAClientLog.Trace.TraceData(TraceEventType.Information, 0,
                  string.Format("OPCHDA Клиент - отключение от сервера {0}", FormatServerName()));
            }
            // The timer is disposed first, so no further tick can queue a check on the worker
            // thread while the server is being released or afterwards.
            m_timerThread.Dispose();
            // The server is disposed on its own worker thread, like every other server call, and
            // only then is that thread released.
            m_serverThread.Invoke(new SimpleAction(StopInThread));
            m_serverThread.Dispose();
        }

        /// <summary>
        /// Обработчик таймера.
        /// </summary>
        private void OnTimerInThread()
        {
            // The check runs only once the elapsed time strictly exceeds CheckPeriod. The clock
            // starts when the client is created, so the first check comes about one period after
            // creation. With ticks 200 apart and CheckPeriod 1000, a tick exactly 1000 after the
            // last check is skipped, and the one about 1200 after runs it.
            if ((DateTime.Now - m_lastCheckServerTime).TotalMilliseconds > CheckPeriod)
            {
                // The time is stamped before the check, so a slow check does not push the next one
                // later by its own duration.
                m_lastCheckServerTime = DateTime.Now;
                CheckServerInThread();
            }
        }

        /// <summary>
        /// Соединиться с сервером.
        /// </summary>
        private void ConnectoToServerInThread(Guid serverId, string computerName)
        {
            // Timing is measured only when Start tracing is enabled. Otherwise sw stays null and
            // the Stop trace prints 0 ms.
            Stopwatch sw = null;
            if (OPCHDAClientLog.Trace.Switch.ShouldTrace(TraceEventType.Start))
            {
                OPCHDAClientLog.Trace.TraceData(TraceEventType.Start, 0,
                  string.Format("OPCHDA Клиент - соединение с сервером {0}", FormatServerName()));
                sw = new Stopwatch();
                sw.Start();
            }
            try
            {
                // If the constructor throws, m_server stays null, which leaves nothing for
                // StopInThread to dispose.
                m_server = new OPCHDAServer(serverId, computerName);
                if (OPCHDAClientLog.Trace.Switch.ShouldTrace(TraceEventType.Stop))
                {
                    if (sw != null) sw.Stop();
                    OPCHDAClientLog.Trace.TraceData(TraceEventType.Stop, 0,
                      string.Format("OPCHDA Клиент - соединение с сервером завершено, {1} мс {0}", FormatServerName(), sw != null ? sw.ElapsedMilliseconds : 0));
                }
            }
            catch (Exception exception)
            {
                if (OPCHDAClientLog.Trace.Switch.ShouldTrace(TraceEventType.Error))
                {
                    OPCHDAClientLog.Trace.TraceData(TraceEventType.Error, 0,
                      new OPCException(string.Format("OPCHDA Клиент - ошибка соединения с сервером {0}", FormatServerName()),
                        exception));
                }
                // Rethrows so the client constructor fails and the connection is never registered.
                throw;
            }
        }

        /// <summary>
        /// Проверить работает ли сервер.
        /// </summary>
        private void CheckServerInThread()
        {
            Stopwatch sw = null;
            // Both Verbose and Start must be enabled, so routine checks appear in traces only at
            // verbose level, unlike connect and read traces.
            if (OPCHDAClientLog.Trace.Switch.ShouldTrace(TraceEventType.Verbose)
              && OPCHDAClientLog.Trace.Switch.ShouldTrace(TraceEventType.Start))
            {
                OPCHDAClientLog.Trace.TraceData(TraceEventType.Start, 0,
                  string.Format("OPCHDA Клиент - проверка существования сервера {0}", FormatServerName()));
                sw = new Stopwatch();
                sw.Start();
            }
            // ReSharper disable ConditionIsAlwaysTrueOrFalse
            bool wasChecked = true;
            try
            {
                // When the server was lost earlier, it is recreated first. Setting wasChecked to
                // false then forces every reader to be reinitialized against the new object.
                if (m_server == null)
                {
                    m_server = new OPCHDAServer(m_serverId, m_computerName);
                    wasChecked = false;
                }
                // Down is the default, so an exception from GetServerStatus counts as not up.
                OPCHDAServerStatus status = OPCHDAServerStatus.Down;
                try
                {
                    status = m_server.GetServerStatus();
                }
                catch (Exception exception)
                {
                    // A status failure is logged only at Information and is then handled as Down
                    // below.
                    if (OPCHDAClientLog.Trace.Switch.ShouldTrace(TraceEventType.Information))
                    {
                        OPCHDAClientLog.Trace.TraceData(TraceEventType.Information, 0,
                          new OPCException(string.Format("OPCHDA Клиент - ошибка проверки сервера {0}", FormatServerName()), exception));
                    }
                }
                // Any status other than Up leads to disposing the server and creating another,
                // even for a server created just above. m_server is set to null in between, so if
                // creation throws, the next due check sees no server and tries again.
                if (status != OPCHDAServerStatus.Up)
                {
                    m_server.Dispose();
                    m_server = null;
                    m_server = new OPCHDAServer(m_serverId, m_computerName);
                    wasChecked = false;
                }
                // Reinitialization passes isThrowOnError false. One reader's failure goes to its
                // own callback's OnError and does not end the loop for the others.
                if (!wasChecked)
                {
                    foreach (OPCHDAClientReader clientReader in m_clientReaders)
                    {
                        ItemAddResult[] addResult;
                        IntializeClientReaderInThread(clientReader, out addResult, false);
                        // Here readers are told their new item results on the worker thread,
                        // whereas AddReader calls OnItemsAdded on the caller's thread.
                        if (clientReader.Data.Callback != null && addResult != null)
                        {
                            clientReader.Data.Callback.OnItemsAdded(addResult);
                        }
                    }
                }
                // ReSharper restore ConditionIsAlwaysTrueOrFalse
            }
            catch (Exception exception)
            {
                // A failure to create the server is logged at Information and swallowed, so the
                // timer keeps running and a later due check starts over.
                if (OPCHDAClientLog.Trace.Switch.ShouldTrace(TraceEventType.Information))
                {
                    OPCHDAClientLog.Trace.TraceData(TraceEventType.Information, 0,
                      new OPCException(string.Format("OPCHDA Клиент - ошибка соединения с сервером {0}", FormatServerName()),
                        exception));
                }
            }
            if (OPCHDAClientLog.Trace.Switch.ShouldTrace(TraceEventType.Verbose)
              && OPCHDAClientLog.Trace.Switch.ShouldTrace(TraceEventType.Stop))
            {
                if (sw != null) sw.Stop();
                OPCHDAClientLog.Trace.TraceData(TraceEventType.Stop, 0,
                  string.Format("OPCHDA Клиент - проверка существования сервера завершена, {1} мс  {0}", FormatServerName(), sw != null ? sw.ElapsedMilliseconds : 0));
            }
        }

        /// <summary>
        /// Добавить объект для чтения.
        /// </summary>
        /// <param name="data">Информация для инициализации.</param>
        private OPCHDAClientReader AddClientReaderInThread(OPCHDAClientReaderData data)
        {
            // The reader gets its server objects only later, when IntializeClientReaderInThread
            // runs for it.
            OPCHDAClientReader clientReader = new OPCHDAClientReader(this, data);
            m_clientReaders.Add(clientReader);
            return clientReader;
        }

        /// <summary>
        /// Удалить объект для чтения.
        /// </summary>
        /// <param name="clientReader">Объект.</param>
        private void RemoveClientReaderInThread(OPCHDAClientReader clientReader)
        {
            // Removing a reader that is not in the list does nothing, because List.Remove then
            // returns false.
            m_clientReaders.Remove(clientReader);
        }

        /// <summary>
        /// Инициализировать объект чтения.
        /// </summary>
        /// <param name="clientReader">Объект.</param>
        /// <param name="addResult">Результат добавления тегов перед чтением.</param>
        private void IntializeClientReaderInThread(OPCHDAClientReader clientReader, out ItemAddResult[] addResult, bool isThrowOnError)
        {
            // Set before the try so addResult stays null whenever CreateReaderHelperInThread
            // throws before filling it. Both callers then skip OnItemsAdded.
            addResult = null;
            OPCHDAClientReaderHelper helper;
            try
            {
                // The new helper is installed in the reader, and any helper that Initialize hands
                // back is disposed. A failure to dispose that old helper is only logged, so the
                // reader keeps its new objects.
                clientReader.Initialize(CreateReaderHelperInThread(clientReader.Data, out addResult), out helper);
                if (helper != null)
                {
                    try
                    {
                        DisposeHelperInThread(helper);
                    }
                    catch (Exception disposeException)
                    {
                        if (OPCHDAClientLog.Trace.Switch.ShouldTrace(TraceEventType.Information))
                        {
                            OPCHDAClientLog.Trace.TraceData(TraceEventType.Information, 0,
                              new OPCException(string.Format("OPCHDA Клиент - ошибка удаления серверных объектов чтения {0}", FormatServerName()),
                                disposeException));
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                // On failure the reader is left with no helper and the error goes to its callback.
                // Any helper handed back is disposed, so it does not stay advised to the server.
                clientReader.Initialize(null, out helper);
                if (clientReader.Data.Callback != null)
                {
                    clientReader.Data.Callback.OnError(exception);
                }
                if (helper != null)
                {
                    DisposeHelperInThread(helper);
                }
                // AddReader passes true and receives the exception. The periodic check passes
                // false so it can carry on with the remaining readers.
                if (isThrowOnError) throw;
            }
        }

        /// <summary>
        /// Удалить объект для чтения.
        /// </summary>
        /// <param name="clientReader">Объект.</param>
        private void DisposeClientReaderInThread(OPCHDAClientReader clientReader)
        {
            OPCHDAClientReaderHelper helper;
            // Detaching first and disposing afterwards leaves the reader without a helper even if
            // the dispose throws. helper may be null here, which DisposeHelperInThread accepts.
            clientReader.Initialize(null, out helper);
            DisposeHelperInThread(helper);
        }

        /// <summary>
        /// Добавить тег.
        /// </summary>
        /// <param name="data">Информация для инициализации.</param>
        /// <param name="addResult">Результат добавления тегов.</param>
        private OPCHDAClientReaderHelper CreateReaderHelperInThread(OPCHDAClientReaderData data,
          out ItemAddResult[] addResult)
        {
            // Throws instead of touching a null server. IntializeClientReaderInThread turns this
            // exception into an OnError call on the reader's callback.
            if (m_server == null)
            {
                throw new OPCException(Resources.Strings.OPCHDAServerDisconnected);
            }
            // Item ids are copied in the order of data.Items, and the server's error codes come
            // back indexed the same way.
            string[] itemIds = new string[data.Items.Length];
            for (int i = 0; i < itemIds.Length; i++)
            {
                itemIds[i] = data.Items[i].ItemId;
            }
            int[] errors;
            OPCHDASyncRead syncRead = null;
            OPCHDAAsyncRead asyncRead = null;
            // Async is used only when the reader asks for it and the connected server supports it.
            // Otherwise sync reading is used, so exactly one of syncRead and asyncRead is set.
            if (data.IsTryAsync && m_server.IsAsyncSupported)
            {
                asyncRead = CreateAsyncReaderInThread(itemIds, out errors);
            }
            else
            {
                syncRead = CreateSyncReaderInThread(itemIds, out errors);
            }
            // Pairs each requested item with the error code at the same index, so errors must be
            // at least as long as data.Items. For items A and B with codes 0 and a nonzero code,
            // addResult holds A with 0 and B with that code.
            addResult = new ItemAddResult[data.Items.Length];
            for (int i = 0; i < data.Items.Length; i++)
            {
                addResult[i] = new ItemAddResult
                {
                    ItemId = data.Items[i].ItemId,
                    ErrorCode = errors[i]
                };
            }
            // The helper holds the reader data and whichever read object was created. It is
            // advised to the server before it is returned.
            OPCHDAClientReaderHelper helper = new OPCHDAClientReaderHelper(this, data, syncRead, asyncRead);
            m_server.Advise(helper);
            return helper;

        }

        /// <summary>
        /// Удалить подготовленные клиентом объекты для чтения.
        /// </summary>
        /// <param name="helper">Объект.</param>
        private void DisposeHelperInThread(OPCHDAClientReaderHelper helper)
        {
            Stopwatch sw = null;
            if (OPCHDAClientLog.Trace.Switch.ShouldTrace(TraceEventType.Start))
            {
                OPCHDAClientLog.Trace.TraceData(TraceEventType.Start, 0,
                  string.Format("OPCHDA Клиент - удаление серверных объектов чтения {0}", FormatServerName()));
                sw = new Stopwatch();
                sw.Start();
            }
            // Unadvise is skipped when no server is connected, since there is then no server
            // object to call.
            if (m_server != null)
            {
                m_server.Unadvise(helper);
            }

            // helper may be null, because DisposeClientReaderInThread passes along whatever the
            // reader held. Only a read object that was actually created is disposed.
            if (helper != null)
            {
                if (helper.SyncReader != null) helper.SyncReader.Dispose();
                if (helper.AsyncReader != null) helper.AsyncReader.Dispose();
            }
            if (OPCHDAClientLog.Trace.Switch.ShouldTrace(TraceEventType.Stop))
            {
                if (sw != null) sw.Stop();
                OPCHDAClientLog.Trace.TraceData(TraceEventType.Stop, 0,
                  string.Format("OPCHDA Клиент -  удаление серверных объектов чтения, {1} мс {0}", FormatServerName(), sw != null ? sw.ElapsedMilliseconds : 0));
            }
        }

        /// <summary>
        /// Создать синхронное чтение.
        /// </summary>
        /// <param name="itemIds">Теги.</param>
        /// <param name="errros">Ошибки создания тегов (<see cref="HResult"/>).</param>
        private OPCHDASyncRead CreateSyncReaderInThread(string[] itemIds, out int[] errros)
        {
            Stopwatch sw = null;
            if (OPCHDAClientLog.Trace.Switch.ShouldTrace(TraceEventType.Start))
            {
                OPCHDAClientLog.Trace.TraceData(TraceEventType.Start, 0,
                  string.Format("OPCHDA Клиент - добавление нового объекта синхронного чтения {0}", FormatItemIds(itemIds)));
                sw = new Stopwatch();
                sw.Start();
            }
            OPCHDASyncRead result;
            try
            {
                // errros is filled by the server call. On an exception the failure is logged as
                // Error and rethrown to CreateReaderHelperInThread.
                result = m_server.CreateSyncRead(itemIds, out errros);
            }
            catch (Exception exception)
            {
                if (OPCHDAClientLog.Trace.Switch.ShouldTrace(TraceEventType.Error))
                {
                    OPCHDAClientLog.Trace.TraceData(TraceEventType.Error, 0,
                      new OPCException(string.Format("OPCHDA Клиент - ошибка добавления нового объекта синхронного чтения {0}", FormatItemIds(itemIds)),
                        exception));
                }
                throw;
            }
            if (OPCHDAClientLog.Trace.Switch.ShouldTrace(TraceEventType.Stop))
            {
                if (sw != null) sw.Stop();
                OPCHDAClientLog.Trace.TraceData(TraceEventType.Stop, 0,
                  string.Format("OPCHDA Клиент - добавление нового объекта синхронного чтения завершено, {1} мс  {0}", FormatItemIds(itemIds), sw != null ? sw.ElapsedMilliseconds : 0));
            }
            return result;
        }

        /// <summary>
        /// Создать асинхронное чтение.
        /// </summary>
        /// <param name="itemIds">Теги.</param>
        /// <param name="errros">Ошибки создания тегов (<see cref="HResult"/>).</param>
        private OPCHDAAsyncRead CreateAsyncReaderInThread(string[] itemIds, out int[] errros)
        {
            Stopwatch sw = null;
            if (OPCHDAClientLog.Trace.Switch.ShouldTrace(TraceEventType.Start))
            {
                OPCHDAClientLog.Trace.TraceData(TraceEventType.Start, 0,
                  string.Format("OPCHDA Клиент - добавление нового объекта асинхронного чтения {0}", FormatItemIds(itemIds)));
                sw = new Stopwatch();
                sw.Start();
            }
            OPCHDAAsyncRead result;
            try
            {
                // Follows the same logging and rethrow pattern as the sync case, but creates the
                // asynchronous read object.
                result = m_server.CreateAsyncRead(itemIds, out errros);
            }
            catch (Exception exception)
            {
                if (OPCHDAClientLog.Trace.Switch.ShouldTrace(TraceEventType.Error))
                {
                    OPCHDAClientLog.Trace.TraceData(TraceEventType.Error, 0,
                      new OPCException(string.Format("OPCHDA Клиент - ошибка добавления нового объекта асинхронного чтения {0}", FormatItemIds(itemIds)),
                        exception));
                }
                throw;
            }
            if (OPCHDAClientLog.Trace.Switch.ShouldTrace(TraceEventType.Stop))
            {
                if (sw != null) sw.Stop();
                OPCHDAClientLog.Trace.TraceData(TraceEventType.Stop, 0,
                  string.Format("OPCHDA Клиент - добавление нового объекта асинхронного чтения завершено, {1} мс  {0}", FormatItemIds(itemIds), sw != null ? sw.ElapsedMilliseconds : 0));
            }
            return result;
        }

        /// <summary>
        /// Выполнить синхронное чтение.
        /// </summary>
        private OPCHDAItem[] ReadRawInThread(OPCHDASyncRead reader, OPCHDAClientReaderData data,
          DateTime startTime, DateTime endTime, int numberOfValues, bool bounds)
        {
            Stopwatch sw = null;
            if (OPCHDAClientLog.Trace.Switch.ShouldTrace(TraceEventType.Start))
            {
                OPCHDAClientLog.Trace.TraceData(TraceEventType.Start, 0,
                  string.Format("OPCHDA Клиент - синхронное чтение, start: {0}, end: {1}, num: {2}, bounds: {3} {4}",
                    startTime, endTime, numberOfValues, bounds, FormatItemIds(data.Items)));
                sw = new Stopwatch();
                sw.Start();
            }
            try
            {
                OPCHDAItem[] items;
                // items comes back with one entry per entry of data.Items, and the per-tag error
                // log below pairs them by that index.
                reader.ReadRaw(startTime, endTime, numberOfValues, bounds, out items);
                if (OPCHDAClientLog.Trace.Switch.ShouldTrace(TraceEventType.Stop))
                {
                    if (sw != null) sw.Stop();
                    OPCHDAClientLog.Trace.TraceData(TraceEventType.Stop, 0,
                      string.Format("OPCHDA Клиент - синхронное чтение завершено {5} мс, start: {0}, end: {1}, num: {2}, bounds: {3} {4}",
                        startTime, endTime, numberOfValues, bounds, FormatItemIdsAndResult(data.Items, items), sw != null ? sw.ElapsedMilliseconds : 0));
                }
                // Per-tag errors do not fail the call. Each nonzero Error is logged at
                // Information, and the items are still returned.
                if (OPCHDAClientLog.Trace.Switch.ShouldTrace(TraceEventType.Information))
                {
                    for (int i = 0; i < items.Length; i++)
                    {
                        if (items[i].Error != 0)
                        {
                            OPCHDAClientLog.Trace.TraceData(TraceEventType.Information, 0,
                              string.Format("OPCHDA Клиент - ошибка ({0}) синхронного чтения тега '{1}', start: {2}, end: {3}, num: {4}, bounds: {5} {6}",
                                items[i].Error, data.Items[i].ItemId, startTime, endTime, numberOfValues, bounds, FormatServerName()));
                        }
                    }
                }
                return items;
            }
            catch (Exception exception)
            {
                // Logged as Error and rethrown, so ReadRaw's caller sees the failure through
                // Invoke.
                if (OPCHDAClientLog.Trace.Switch.ShouldTrace(TraceEventType.Error))
                {
                    OPCHDAClientLog.Trace.TraceData(TraceEventType.Error, 0,
                      new OPCException(string.Format("OPCHDA Клиент - ошибка запуска синхронного чтения, start: {0}, end: {1}, num: {2}, bounds: {3} {4}",
                        startTime, endTime, numberOfValues, bounds, FormatItemIds(data.Items)), exception));
                }
                throw;
            }
        }

        /// <summary>
        /// Выполнить асинхронное чтение.
        /// </summary>
        internal bool ReadRawInThread(OPCHDAAsyncRead reader, OPCHDAClientReaderData data, int transactionId,
          DateTime startTime, DateTime endTime, int numberOfValues, bool bounds, out int cancelId, out int[] errors)
        {
            Stopwatch sw = null;
            if (OPCHDAClientLog.Trace.Switch.ShouldTrace(TraceEventType.Start))
            {
                OPCHDAClientLog.Trace.TraceData(TraceEventType.Start, 0,
                  string.Format("OPCHDA Клиент - запуск асинхронного чтения, trId: {0}, start: {1}, end: {2}, num: {3}, bounds: {4} {5}",
                    transactionId, startTime, endTime, numberOfValues, bounds, FormatItemIds(data.Items)));
                sw = new Stopwatch();
                sw.Start();
            }
            try
            {
                // Only starts the read; the values themselves are not returned here. cancelId
                // identifies the request for CancelTransaction, and errors holds one code per
                // item, indexed like data.Items.
                reader.ReadRaw(transactionId, startTime, endTime, numberOfValues, bounds, out cancelId, out errors);
                if (OPCHDAClientLog.Trace.Switch.ShouldTrace(TraceEventType.Stop))
                {
                    if (sw != null) sw.Stop();
                    OPCHDAClientLog.Trace.TraceData(TraceEventType.Stop, 0,
                      string.Format("OPCHDA Клиент - запуск асинхронного чтения завершен {6} мс, trId: {0}, start: {1}, end: {2}, num: {3}, bounds: {4} {5}",
                        transactionId, startTime, endTime, numberOfValues, bounds,  FormatItemIds(data.Items), sw != null ? sw.ElapsedMilliseconds : 0));
                }
                // As with the sync read, nonzero per-tag codes are only logged, and the method
                // still returns true.
                if (OPCHDAClientLog.Trace.Switch.ShouldTrace(TraceEventType.Information))
                {
                    for (int i = 0; i < errors.Length; i++)
                    {
                        if (errors[i] != 0)
                        {
                            OPCHDAClientLog.Trace.TraceData(TraceEventType.Information, 0,
                              string.Format("OPCHDA Клиент - ошибка ({0}) асинхронного чтения тега '{1}', trId: {2}, start: {3}, end: {4}, num: {5}, bounds: {6} {7}",
                                errors[i], data.Items[i].ItemId, transactionId, startTime, endTime, numberOfValues, bounds, FormatServerName()));
                        }
                    }
                }
                return true;
            }
            catch (Exception exception)
            {
                if (OPCHDAClientLog.Trace.Switch.ShouldTrace(TraceEventType.Error))
                {
                    OPCHDAClientLog.Trace.TraceData(TraceEventType.Error, 0,
                      new OPCException(string.Format("OPCHDA Клиент - ошибка запуска асинхронного чтения, trId: {0}, start: {1}, end: {2}, num: {3}, bounds: {4} {5}",
                        transactionId, startTime, endTime, numberOfValues, bounds, FormatItemIds(data.Items)), exception));
                }
                throw;
            }
        }

        /// <summary>
        /// Отменить транзакцию.
        /// </summary>
        internal bool CancelTransactionInThread(OPCHDAAsyncRead reader, OPCHDAClientReaderData data, int cancelId)
        {
            Stopwatch sw = null;
            if (OPCHDAClientLog.Trace.Switch.ShouldTrace(TraceEventType.Start))
            {
                OPCHDAClientLog.Trace.TraceData(TraceEventType.Start, 0,
                  string.Format("OPCHDA Клиент - запуск отмены транзакции {0}", FormatItemIds(data.Items)));
                sw = new Stopwatch();
                sw.Start();
            }
            try
            {
                // Cancels the request that was started with this cancelId. Reaching the return
                // below means the call did not throw.
                reader.Cancel(cancelId);
                if (OPCHDAClientLog.Trace.Switch.ShouldTrace(TraceEventType.Stop))
                {
                    if (sw != null) sw.Stop();
                    OPCHDAClientLog.Trace.TraceData(TraceEventType.Stop, 0,
                      string.Format("OPCHDA Клиент - запуск отмены транзакции завершен, {1} мс {0}", FormatItemIds(data.Items), sw != null ? sw.ElapsedMilliseconds : 0));
                }
                return true;
            }
            catch (Exception exception)
            {
                if (OPCHDAClientLog.Trace.Switch.ShouldTrace(TraceEventType.Error))
                {
                    OPCHDAClientLog.Trace.TraceData(TraceEventType.Error, 0,
                      new OPCException(string.Format("OPCHDA Клиент - ошибка отмены транзакции {0}", FormatItemIds(data.Items)),
                        exception));
                }
                throw;
            }
        }

        /// <summary>
        /// Остановка.
        /// </summary>
        private void StopInThread()
        {
            // Only a connected server is disposed. A failure in Dispose is logged at Information
            // and swallowed, so Stop can still release the worker thread.
            if (m_server != null)
            {
                Stopwatch sw = null;
                if (OPCHDAClientLog.Trace.Switch.ShouldTrace(TraceEventType.Start))
                {
                    OPCHDAClientLog.Trace.TraceData(TraceEventType.Start, 0,
                      string.Format("OPCHDA Клиент - отсоединение от сервера {0}", FormatServerName()));
                    sw = new Stopwatch();
                    sw.Start();
                }
                try
                {
                    m_server.Dispose();
                }
                catch (Exception exception)
                {
                    if (OPCHDAClientLog.Trace.Switch.ShouldTrace(TraceEventType.Information))
                    {
                        OPCHDAClientLog.Trace.TraceData(TraceEventType.Information, 0,
                          new OPCException(string.Format("OPCHDA Клиент - ошибка отсоединения от сервера {0}", FormatServerName()),
                            exception));
                    }
                }
                if (OPCHDAClientLog.Trace.Switch.ShouldTrace(TraceEventType.Stop))
                {
                    if (sw != null) sw.Stop();
                    OPCHDAClientLog.Trace.TraceData(TraceEventType.Stop, 0,
                      string.Format("OPCHDA Клиент -  отсоединение от сервера завершено, {1} мс {0}", FormatServerName(), sw != null ? sw.ElapsedMilliseconds : 0));
                }
            }
            // Cleared even if Dispose threw, so no later action on this thread sees the released
            // server.
            m_server = null;
        }

    }
}
