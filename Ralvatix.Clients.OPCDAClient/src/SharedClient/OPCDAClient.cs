/*
 * Keeps one shared OPC DA connection for each pair of server identifier and node name, and lets
 * any number of tag groups use it. AddGroup finds or creates the connection in the static Clients
 * table. Every server operation is then wrapped in a SimpleAction and passed to that connection's
 * WorkerThread, so the OPCServer and its OPCGroup objects are called from that worker; the
 * InThread methods hold those server-side steps. A TimerThread first ticks after 1000 ms and then
 * every 200 ms; on the worker, each tick may check and rebuild the connection and then asks every
 * group to update. RemoveGroup releases a group, and when the last one goes it drops the
 * connection from the table and shuts down the timer, the server and the worker in that order.
 */
using Ralvatix.Clients.OPCClient;
using Ralvatix.Clients.OPCDAClient.Resources;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;
using Ralvatix.Tools;
using Ralvatix.Tools.Synchronization;

namespace Ralvatix.Clients.OPCDAClient.SharedClient
{
    /// <summary>
    /// Реализация OPCDA клиента
    /// </summary>
    public sealed class OPCDAClient
    {
        /// <summary>
        /// Первый интервал опроса сервера в msec
        /// </summary>
        private const int DueTime = 1000;

        /// <summary>
        /// Период опроса сервера в msec
        /// </summary>
        private const int Period = 200;

        /// <summary>
        /// Идентификатор сервера
        /// </summary>
        private readonly Guid m_serverId;

        /// <summary>
        /// Имя узла сервера
        /// </summary>
        private readonly string m_computerName;

        /// <summary>
        /// Период проверки наличия сервера для разных групп
        /// </summary>
        private long m_checkPeriod;

        /// <summary>
        /// Поток выполнения операций сервера
        /// </summary>
        private readonly WorkerThread m_serverThread;

        /// <summary>
        /// Таймер обновления
        /// </summary>
        private readonly TimerThread m_timerThread;

        /// <summary>
        /// OPC сервер
        /// </summary>
        private OPCServer m_server;

        /// <summary>
        /// Список групп по этому серверу
        /// </summary>
        private readonly List<OPCDAClientGroup> m_clientGroups = new List<OPCDAClientGroup>();

        /// <summary>
        /// Время последней проверки активности
        /// </summary>
        private DateTime m_lastCheckServerTime = DateTime.UtcNow;

        /// <summary>
        /// Признак начала удаления группы
        /// </summary>
        private bool m_isRemoving;

        /// <summary>
        /// Объект синхронизации
        /// </summary>
        private readonly object SyncInner = new object();

        /// <summary>
        /// Период проверки наличия сервера для разных групп
        /// </summary>
        private long CheckPeriod
        {
            // AddGroup lowers the period from caller threads while OnTimerInThread reads it on the
            // worker at every tick, so both the getter and the setter go through SyncInner.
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
        /// Признак начала удаления группы
        /// </summary>
        private bool IsRemoving
        {
            // RemoveGroup writes the flag on the caller's thread and the attribute loops read it
            // on the worker, hence the lock. The flag belongs to the client, not to a group, so
            // removing any one group of this server also cuts short attribute loops that are
            // running for its other groups.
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
        /// Конструктор
        /// </summary>
        private OPCDAClient(Guid serverId, string computerName, long serverCheckPeriod)
        {
            // The key parts are kept so that FormatServerName can build log text and
            // CheckServerInThread can open the connection again with the same arguments.
            m_serverId = serverId;
            m_computerName = computerName;

            // This starts at the period of the group that caused the connection. AddGroup may
            // lower it later, but nothing here ever raises it.
            m_checkPeriod = serverCheckPeriod;

            // The thread name joins a fixed prefix, the server id and the node name, so the same
            // server reached through two nodes gets two differently named timers. The timer is
            // only created here; it starts ticking when AddGroup calls Start after the first group
            // has been initialized.
            m_timerThread = new TimerThread(DueTime, Period, string.Concat("OPCDAServerTimer", serverId, computerName));
            m_timerThread.Tick += OnTimer;

            m_serverThread = new WorkerThread(string.Concat("OPCDAServer", serverId, computerName));
            // The first connection is made before the constructor returns. If
            // ConnectoToServerInThread throws on the worker, the exception comes back through
            // Invoke, the worker is disposed and the exception is rethrown, so AddGroup never
            // stores a client whose first connection failed.
            try
            {
                // The OPCServer is created on the worker, the same thread that later runs every
                // call made on it.
                m_serverThread.Invoke(new SimpleAction(() => { ConnectoToServerInThread(serverId, computerName); }));
            }
            catch
            {
                m_serverThread.Dispose();
                throw;
            }
            if (OPCClientLog.Trace.Switch.ShouldTrace(TraceEventType.Information))
            {
                OPCClientLog.Trace.TraceData(TraceEventType.Information, 0, string.Format("OPCDA Клиент - создано новое подключение к серверу {0}",FormatServerName()));
            }
        }

        /// <summary>
        /// Добавление новой группы элементов
        /// </summary>
        /// <param name="data">настройки создаваемой группы</param>
        /// <returns>созданная группа</returns>
        public static OPCDAClientGroup AddGroup(OPCDAClientGroupData data)
        {
            OPCDAClient client;
            OPCDAClientGroup clientGroup = null;

            // The table lock is held for the lookup or creation and also while the group is added
            // to the client's list. RemoveGroup takes the same lock to remove a group and drop an
            // empty client. So either this call adds its group before the client can be found
            // empty, or it finds the entry already gone and builds a new client.
            lock (((ICollection)Clients).SyncRoot)
            {
                // The key compares both values, so the same server id with no node name and with a
                // named node gives two separate connections, each with its own worker and timer.
                KeyValuePair<Guid, string> keyValuePair = new KeyValuePair<Guid, string>(data.ServerId, data.ComputerName);
                if (!Clients.TryGetValue(keyValuePair, out client))
                {
                    // If the constructor throws because the first connection failed, the table is
                    // left unchanged and the exception leaves AddGroup while the lock is released.
                    client = new OPCDAClient(data.ServerId, data.ComputerName, data.ServerCheckPeriod);
                    Clients[keyValuePair] = client; // новый ключ или новое значение
                }

                // The group is created and listed on the worker, and the lambda's result is read
                // after Invoke returns. From this point the timer's update loop and
                // CheckServerInThread see the group, even though it has no server objects yet.
                client.m_serverThread.Invoke(new SimpleAction(() => { clientGroup = client.AddClientGroupInThread(data); }));
            }

            // CheckPeriod keeps the smallest period requested by any group of this server. With
            // groups asking for 5000 ms and then 2000 ms it becomes 2000; a later group asking for
            // 10000 ms leaves it at 2000. The compare and the set are two separately locked steps.
            if (client.CheckPeriod > data.ServerCheckPeriod)
            {
                client.CheckPeriod = data.ServerCheckPeriod;
            }

            ItemAddResult[] addResultParameter = null;
            try
            {
                client.m_serverThread.Invoke(new SimpleAction(() =>
                {
                    // With m_server null, initialization is skipped and addResultParameter stays
                    // null, so no OnItemsAdded call is made. A later CheckServerInThread that
                    // finds m_server null connects and initializes every listed group.
                    if (client.m_server == null)
                    {
                        return;
                    }
                    // Passing true makes an initialization failure rethrow through Invoke after
                    // the group's callback has received OnError.
                    client.IntializeClientGroupInThread(clientGroup, out addResultParameter, true);
                }));
            }
            catch
            {
                // A failed setup disposes the group before rethrowing, so the caller gets the
                // exception instead of a group whose setup failed.
                clientGroup.Dispose();
                throw;
            }

            // Both checks are needed: the callback is optional, and addResultParameter is null
            // when initialization was skipped because there was no server.
            if (data.Callback != null && addResultParameter != null)
            {
                data.Callback.OnItemsAdded(addResultParameter);
            }

            // Start is called on every AddGroup for this client, after the new group has been
            // initialized.
            client.Start();

            return clientGroup;
        }

        /// <summary>
        /// Запуск таймера обновления
        /// </summary>
        private void Start()
        {
            m_timerThread.Start();
        }

        /// <summary>
        /// Форматирование имени сервера для журнала
        /// </summary>
        /// <returns>имя сервера</returns>
        internal string FormatServerName()
        {
            // Gives the quoted server id followed by the node name in parentheses, or only the
            // quoted id when no node name was given. It is used only to build log text.
            if (!string.IsNullOrEmpty(m_computerName))
            {
                return string.Format("'{0}'({1})", m_serverId, m_computerName);
            }
            return string.Format("'{0}'", m_serverId);
        }

        /// <summary>
        /// Форматирование имени группы для журнала
        /// </summary>
        /// <param name="group">группа тегов</param>
        /// <returns>имя группы</returns>
        internal string FormatGroupName(OPCGroup group)
        {
            // Uses the server group's own name with the string overload below.
            return FormatGroupName(group.Name);
        }

        /// <summary>
        /// Форматирование имени группы для журнала
        /// </summary>
        /// <param name="groupName">имя группы</param>
        /// <returns>имя группы</returns>
        internal string FormatGroupName(string groupName)
        {
            if (!string.IsNullOrEmpty(m_computerName))
            {
                // Builds the same server part as FormatServerName and adds the group label with
                // the quoted group name.
                return string.Format("'{0}'({1})", m_serverId, m_computerName) + string.Format(", группа '{0}'", groupName);
            }
            return string.Format("'{0}'", m_serverId) + string.Format(", группа '{0}'", groupName);
        }

        /// <summary>
        /// Удаление группы
        /// </summary>
        /// <param name="clientGroup">удаляемая группа</param>
        internal void RemoveGroup(OPCDAClientGroup clientGroup)
        {
            // This is set before any worker call so that loops already running on the worker
            // (attribute reads and attribute lists) stop at their next item instead of finishing
            // every tag. The flag is cleared again once the group has been released.
            IsRemoving = true;  // сообщаем о том, что группа удаляется
            
            // если сервер жив, то освобождаем свойства группы
            try
            {
                // The group's server objects are released only while a connection exists; with
                // m_server null there is nothing on the server side to release.
                m_serverThread.Invoke(new SimpleAction(() =>
                {
                    if (m_server == null)
                    {
                        return;
                    }
                    DisposeClientGroupInThread(clientGroup);
                }));
            }
            finally
            {
                // Clearing the flag in finally means a failed release cannot leave later attribute
                // reads of the other groups permanently cut short.
                IsRemoving = false;
            }

            // Removing the group from the list and, when the list becomes empty, removing the
            // client from the table both happen under the lock that AddGroup holds while it adds a
            // group. This means no new group can join a client that is being dropped.
            var isStop = false;
            lock (((ICollection)Clients).SyncRoot)
            {
                m_serverThread.Invoke(new SimpleAction(() => { isStop = RemoveClientGroupInThread(clientGroup); }));
                
                if (isStop)
                {
                    // Once the entry is gone, a later AddGroup for the same server and node builds
                    // a new client with a new connection.
                    Clients.Remove(new KeyValuePair<Guid, string>(m_serverId, m_computerName));
                }
            }
            if (isStop)
            {
                // Stop runs outside the table lock, so closing this connection does not hold up
                // AddGroup for other servers; the client is already out of the table by now.
                Stop();
            }
        }

        /// <summary>
        /// Активация или деактивация группы
        /// </summary>
        /// <param name="group">группа тегов</param>
        /// <param name="source">источник данных</param>
        /// <param name="isUseAsyncUpdate">признак использования асинхронного режима</param>
        internal void ActivateGroup(OPCGroup group, OPCDataSource source, bool isUseAsyncUpdate)
        {
            // Like the other wrappers, this moves the call onto the worker and does nothing while
            // m_server is null. The argument order differs from ActivateGroupInThread, which takes
            // the async flag before the source.
            m_serverThread.Invoke(new SimpleAction(() =>
            {
                if (m_server == null)
                {
                    return;
                }
                ActivateGroupInThread(group, isUseAsyncUpdate, source);
            }));
        }

        /// <summary>
        /// Деактивация группы в потоке ввода/вывода
        /// </summary>
        /// <param name="group">группа тегов</param>
        public void DeactivateGroup(OPCGroup group)
        {
            // Does nothing while m_server is null; the group is made inactive but keeps its tags.
            m_serverThread.Invoke(new SimpleAction(() =>
            {
                if (m_server == null)
                {
                    return;
                }
                DeactivateGroupInThread(group);
            }));
        }
        /// <summary>
        /// Принудительное обновление всех значений
        /// </summary>
        /// <param name="group">группа тегов</param>
        /// <param name="source">источник данных</param>
        internal void AsyncRefreshItems(OPCGroup group, OPCDataSource source)
        {
            // Exceptions from AsyncRefresh pass back to the caller through Invoke; with no
            // connection the call does nothing.
            m_serverThread.Invoke(new SimpleAction(() =>
            {
                if (m_server == null)
                {
                    return;
                }
                AsyncRefreshItemsInThread(group, source);
            }));
        }

        /// <summary>
        /// Установка интервала обновления элементов
        /// </summary>
        /// <param name="group">группа тегов</param>
        /// <param name="updateRate">интервал обновления</param>
        internal void SetGroupUpdateRate(OPCGroup group, int updateRate)
        {
            // Failures from SetGroupUpdateRateInThread are rethrown there and come back to the
            // caller through Invoke.
            m_serverThread.Invoke(new SimpleAction(() =>
            {
                if (m_server == null)
                {
                    return;
                }
                SetGroupUpdateRateInThread(group, updateRate);
            }));
        }

        /// <summary>
        /// Синхронное чтение тегов
        /// </summary>
        /// <param name="group">группа</param>
        /// <param name="source">источник чтения значений</param>
        /// <param name="itemIds">идентификаторы тегов</param>
        /// <param name="serverIds">идентификаторы тегов</param>
        /// <returns>результат запроса на чтение</returns>
        internal OPCItemState[] SyncReadItemsInThread(OPCGroup group, OPCDataSource source, string[] itemIds, int[] serverIds)
        {
            // Unlike the public wrappers, this method neither moves to the worker nor checks
            // m_server; it calls the group on whichever thread runs it. itemIds and serverIds are
            // parallel arrays: serverIds go to the server, and itemIds are used only to name
            // failing tags in the log.
            Stopwatch stopwatch = null;
            if (OPCClientLog.Trace.Switch.ShouldTrace(TraceEventType.Start))
            {
                OPCClientLog.Trace.TraceData(TraceEventType.Start, 0,
                    string.Format("OPCDA Клиент - чтение тегов ({0}, {1}) из группы {2}",
                        serverIds.Length,
                        source,
                        FormatGroupName(@group)));
                // The stopwatch exists only when Start tracing is on. If only Stop tracing is
                // enabled, the Stop message reports 0 ms.
                stopwatch = new Stopwatch();
                stopwatch.Start();
            }

            OPCItemState[] values;
            try
            {
                // A failure of a single tag comes back as a nonzero ErrorCode in its state and
                // does not throw; only a failure of the whole call reaches the catch.
                values = @group.SyncReadItems(source, serverIds);
                if (OPCClientLog.Trace.Switch.ShouldTrace(TraceEventType.Stop))
                {
                    if (stopwatch != null)
                    {
                        stopwatch.Stop();
                    }
                    OPCClientLog.Trace.TraceData(TraceEventType.Stop, 0,
                        string.Format("OPCDA Клиент - чтение тегов ({0}, {1}) из группы завершено, {3} мс {2}",
                            serverIds.Length,
                            source,
                            FormatGroupName(group),
                            (stopwatch != null)
                                ? stopwatch.ElapsedMilliseconds
                                : 0));
                }
                if (OPCClientLog.Trace.Switch.ShouldTrace(TraceEventType.Information))
                {
                    // values[i] is matched to itemIds[i] by position, so this logging takes the
                    // result array to be in the order of serverIds.
                    for (var i = 0; i < values.Length; i++)
                    {
                        if (values[i].ErrorCode != 0)
                        {

                            OPCClientLog.Trace.TraceData(TraceEventType.Information, 0,
                                string.Format("OPCDA Клиент - ошибка ({0}) чтения тега '{1}' из группы {2}",
                                    values[i].ErrorCode,
                                    itemIds[i],
                                    FormatGroupName(group)));
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                if (OPCClientLog.Trace.Switch.ShouldTrace(TraceEventType.Information))
                {
                    OPCClientLog.Trace.TraceData(TraceEventType.Information, 0,
                        new OPCException(
                            string.Format("OPCDA Клиент - ошибка чтения тегов ({0}, {1}) из группы {2}",
                                serverIds.Length,
                                source,
                                FormatGroupName(group)),
                            exception));
                }
                // The failure is logged with its context and then rethrown unchanged, so the
                // caller sees the original exception.
                throw;
            }
            return values;
        }

        /// <summary>
        /// Синхронное чтение атрибутов тегов
        /// </summary>
        /// <param name="groupName">имя группы</param>
        /// <param name="itemIds">идентификаторы тегов</param>
        /// <param name="attributes">атрибуты для отображения</param>
        /// <returns>результат запроса на чтение</returns>
        internal OPCPropertyState[][] SyncReadAttributesInThread(string groupName, string[] itemIds, OPCProperty[][] attributes)
        {
            Stopwatch stopwatch = null;
            if (OPCClientLog.Trace.Switch.ShouldTrace(TraceEventType.Start))
            {
                OPCClientLog.Trace.TraceData(TraceEventType.Start, 0,
                    string.Format("OPCDA Клиент - чтение атрибутов тегов ({0}) группы {1}",
                        itemIds.Length,
                        FormatGroupName(groupName)));
                stopwatch = new Stopwatch();
                stopwatch.Start();
            }

            // Each tag is queried on its own, so one failing tag does not spoil the others. When
            // IsRemoving is seen the loop stops and every later entry of values stays null;
            // entries whose attributes[i] is null also stay null.
            var values = new OPCPropertyState[itemIds.Length][];
            for (var i = 0; i < itemIds.Length; i++)
            {
                if (IsRemoving)
                {
                    break;
                }
                if (attributes[i] != null)
                {
                    // Only the property ids the tag offers are requested. For example, if
                    // attributes[i] holds properties with ids 1, 2 and 5, serverIds is [1, 2, 5]
                    // and the server is asked for just those three for itemIds[i].
                    var serverIds = new int[attributes[i].Length];
                    for (var j = 0; j < serverIds.Length; j++)
                    {
                        serverIds[j] = attributes[i][j].Id;
                    }
                    try
                    {
                        // A new item-properties object is created from the current server for each
                        // tag. m_server is used here without a null check.
                        values[i] = m_server.CreateOPCItemProperties().GetItemProperties(itemIds[i], serverIds);
                    }
                    catch (Exception exception)
                    {
                        // A failed query becomes one state per requested attribute, each carrying
                        // the code from GetErrorCode. So values[i] still has attributes[i].Length
                        // entries and the caller can tell which attributes failed.
                        var errorCode = GetErrorCode(exception);
                        values[i] = new OPCPropertyState[attributes[i].Length];
                        for (int j = 0; j < attributes[i].Length; j++)
                        {
                            values[i][j] = new OPCPropertyState
                            {
                                ErrorCode = errorCode
                            };
                        }
                        if (OPCClientLog.Trace.Switch.ShouldTrace(TraceEventType.Information))
                        {
                            OPCClientLog.Trace.TraceData(TraceEventType.Information, 0,
                                new OPCException(string.Format("OPCDA Клиент - ошибка чтения атрибутов тега '{0}' группы {1}",
                                    itemIds[i],
                                    FormatGroupName(groupName)), exception));
                        }
                    }
                }
            }

            if (OPCClientLog.Trace.Switch.ShouldTrace(TraceEventType.Stop))
            {
                if (stopwatch != null)
                {
                    stopwatch.Stop();
                }
                OPCClientLog.Trace.TraceData(TraceEventType.Stop, 0,
                    string.Format("OPCDA Клиент -  чтение атрибутов тегов ({0}) группы завершено, {2} мс {1}",
                        itemIds.Length,
                        FormatGroupName(groupName),
                        (stopwatch != null)
                            ? stopwatch.ElapsedMilliseconds
                            : 0));
            }
            return values;
        }

        /// <summary>
        /// Синхронная запись значения тегов
        /// </summary>
        /// <param name="group">группа тегов</param>
        /// <param name="itemIds">идентификаторы тегов</param>
        /// <param name="serverIds">идентификаторы тегов</param>
        /// <param name="values">значения</param>
        /// <returns>результат записи</returns>
        internal int[] SyncWriteItems(OPCGroup group, string[] itemIds, int[] serverIds, object[] values)
        {
            // errors stays null when m_server is null, so callers get null instead of an array in
            // that case. Exceptions from the write come back through Invoke.
            int[] errors = null;
            m_serverThread.Invoke(new SimpleAction(() =>
            {
                if (m_server == null)
                {
                    return;
                }
                errors = SyncWriteItemsInThread(group, itemIds, serverIds, values);
            }));
            return errors;
        }

        /// <summary>
        /// Определение кода ошибки
        /// </summary>
        /// <param name="ex">исключение</param>
        /// <returns>код исключения</returns>
        public static int GetErrorCode(Exception ex)
        {
            // The code starts as the HRESULT mapped from the outer exception. The chain of inner
            // exceptions is then walked from the outside in, and the first COMException found
            // supplies its ErrorCode instead. For example, an OPCException wrapping a COMException
            // yields the COM error code, not the code mapped from the wrapper.
            int code = Marshal.GetHRForException(ex);
            for (Exception e = ex; e != null; e = e.InnerException)
            {
                if (e is COMException)
                {
                    var error = e as COMException;
                    if (error != null)
                    {
                        code = error.ErrorCode;
                        break;
                    }
                }
            }
            return code;
        }

        /// <summary>
        /// Таймер обновления
        /// </summary>
        /// <param name="sender">ничего</param>
        /// <param name="e">ничего</param>
        private void OnTimer(object sender, EventArgs e)
        {
            // Tick is raised by the timer's thread; the work is handed to the server worker so
            // that it runs on the same thread as every other server call.
            m_serverThread.Invoke(new SimpleAction(OnTimerInThread));
        }

        /// <summary>
        /// Остановка работы OPCDA клиента
        /// </summary>
        private void Stop()
        {
            if (OPCClientLog.Trace.Switch.ShouldTrace(TraceEventType.Information))
            {
                OPCClientLog.Trace.TraceData(TraceEventType.Information, 0,
                    string.Format("OPCDA Клиент - отключение от сервера {0}",
                        FormatServerName()));
            }

            // The timer is disposed first, so its Tick handler, which queues work on the worker,
            // is shut down before the worker is. StopInThread then releases the server on the
            // worker, and only after that is the worker itself disposed.
            m_timerThread.Dispose();
            m_serverThread.Invoke(new SimpleAction(StopInThread));
            m_serverThread.Dispose();
        }

        /// <summary>
        /// Таймер обновления в потоке работы с сервером
        /// </summary>
        private void OnTimerInThread()
        {
            // проверка необходимости проверки доступности сервера
            if (Math.Abs((DateTime.UtcNow - m_lastCheckServerTime).TotalMilliseconds) > CheckPeriod)
            {
                // Math.Abs makes a backward jump of the clock count as elapsed time too. For
                // example, with CheckPeriod 5000 and ticks every 200 ms, the check runs on the
                // first tick at least 5 s after the previous one. The time is recorded before the
                // check, so a slow or failing check still waits a full period before the next one.
                m_lastCheckServerTime = DateTime.UtcNow;

                CheckServerInThread();
            }

            // обновим значения во всех группах тегов
            foreach (var data in m_clientGroups)
            {
                // m_clientGroups is changed only by methods that run on the worker, so iterating
                // it here on the worker does not race with groups being added or removed. Every
                // listed group is updated on every tick, whether or not the check ran.
                data.SyncUpdateInThread();
            }
        }

        /// <summary>
        /// Подключение к OPC DA серверу в потоке работ с сервером
        /// </summary>
        /// <param name="serverId">Идентификатор сервера</param>
        /// <param name="computerName">имя удаленного компьютера</param>
        private void ConnectoToServerInThread(Guid serverId, string computerName)
        {
            // This is called once, from the constructor. Unlike CheckServerInThread, it logs a
            // failure at Error level and rethrows, which makes the constructor fail.
            Stopwatch stopwatch = null;
            if (OPCClientLog.Trace.Switch.ShouldTrace(TraceEventType.Start))
            {
                OPCClientLog.Trace.TraceData(TraceEventType.Start, 0, string.Format("OPCDA Клиент - соединение с сервером {0}",FormatServerName()));
                stopwatch = new Stopwatch();
                stopwatch.Start();
            }
            try
            {
                m_server = new OPCServer(serverId, computerName);
                if (OPCClientLog.Trace.Switch.ShouldTrace(TraceEventType.Stop))
                {
                    if (stopwatch != null)
                    {
                        stopwatch.Stop();
                    }
                    OPCClientLog.Trace.TraceData(TraceEventType.Stop, 0,
                        string.Format("OPCDA Клиент - соединение с сервером завершено, {1} мс {0}",
                        FormatServerName(),
                            (stopwatch != null) ? stopwatch.ElapsedMilliseconds : 0));
                }
            }
            catch (Exception exception)
            {
                if (OPCClientLog.Trace.Switch.ShouldTrace(TraceEventType.Error))
                {
                    OPCClientLog.Trace.TraceData(TraceEventType.Error, 0,
                        new OPCException(
                        string.Format("OPCDA Клиент - ошибка соединения с сервером {0}",
                        FormatServerName()), exception));
                }
                throw;
            }
        }

        /// <summary>
        /// Проверка наличия сервера и при необходимости повторное подключение к серверу в потоке вода/вывода
        /// </summary>
        private void CheckServerInThread()
        {
            Stopwatch stopwatch = null;
            // Both the Start/Stop levels and Verbose must be traced here, because this check
            // repeats every check period.
            if (OPCClientLog.Trace.Switch.ShouldTrace(TraceEventType.Start) &&
                OPCClientLog.Trace.Switch.ShouldTrace(TraceEventType.Verbose))
            {
                OPCClientLog.Trace.TraceData(TraceEventType.Start, 0,
                    string.Format("OPCDA Клиент - проверка существования сервера {0}",
                        FormatServerName()));
                stopwatch = new Stopwatch();
                stopwatch.Start();
            }

            #region Восстановление подключения и добавление тегов

            // isServerAlive becomes false when there was no server or when the existing one had to
            // be replaced. In either case every group is built again, because its OPCGroup objects
            // were created through the previous server object.
            var isServerAlive = true;
            try
            {
                // m_server is null after StopInThread; a new connection is opened here and the
                // groups are rebuilt below.
                if (m_server == null)
                {
                    isServerAlive = false;
                    m_server = new OPCServer(m_serverId, m_computerName);
                }

                bool needReconnect;
                try
                {
                    // A server that answers but reports any state other than Running is treated
                    // like one that cannot be reached: both lead to replacing the connection.
                    var queryStatus = m_server.QueryStatus();
                    needReconnect = queryStatus.ServerState != OPCServerState.Running;
                }
                catch (Exception exception)
                {
                    if (OPCClientLog.Trace.Switch.ShouldTrace(TraceEventType.Information))
                    {
                        OPCClientLog.Trace.TraceData(TraceEventType.Information, 0,
                            new OPCException(string.Format("OPCDA Клиент - ошибка проверки сервера {0}",
                                     FormatServerName()), exception));
                    }
                    needReconnect = true;
                }
                if (needReconnect)
                {
                    isServerAlive = false;
                    // The old server object is disposed before the new one is created. If creating
                    // the new one throws, control goes to the outer catch.
                    m_server.Dispose();
                    m_server = new OPCServer(m_serverId, m_computerName);
                }
                if (isServerAlive == false)
                {
                    foreach (var clientGroup in m_clientGroups)
                    {
                        ItemAddResult[] addResult;
                        // Passing false stops one failing group from blocking the rebuild of the
                        // rest; each failure still reaches that group's OnError.
                        // IntializeClientGroupInThread also releases the group objects the group
                        // held on the previous server.
                        IntializeClientGroupInThread(clientGroup, out addResult, false);
                        // addResult can be non-null even after a failed initialization, because
                        // CreateGroupHelperInThread fills it through the out parameter before
                        // later steps such as the attribute lookup can throw. In that case the
                        // callback receives those results.
                        if (clientGroup.Data.Callback != null && addResult != null)
                        {
                            clientGroup.Data.Callback.OnItemsAdded(addResult);
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                // повторно уже соединиться не получилось
                foreach (var clientGroup in m_clientGroups)
                {
                    // This is reached when opening the new connection or rebuilding groups threw.
                    // Each group with a callback gets OnItemsChanged with no items and the
                    // exception, and the next check period runs this method again.
                    if (clientGroup.Data.Callback != null)
                    {
                        clientGroup.Data.Callback.OnItemsChanged(null, 1, 1, exception);
                    }
                }
                if (OPCClientLog.Trace.Switch.ShouldTrace(TraceEventType.Information))
                {
                    OPCClientLog.Trace.TraceData(TraceEventType.Information, 0,
                        new OPCException(string.Format("OPCDA Клиент - ошибка соединения с сервером {0}", FormatServerName()), exception));
                }
            }

            #endregion Восстановление подключения и добавления тегов

            if (OPCClientLog.Trace.Switch.ShouldTrace(TraceEventType.Stop) && OPCClientLog.Trace.Switch.ShouldTrace(TraceEventType.Verbose))
            {
                if (stopwatch != null)
                {
                    stopwatch.Stop();
                }
                OPCClientLog.Trace.TraceData(TraceEventType.Stop, 0,
                    string.Format("OPCDA Клиент - проверка существования сервера завершена, {1} мс  {0}",
                        FormatServerName(),
                        (stopwatch != null) ? stopwatch.ElapsedMilliseconds : 0));
            }
        }

        /// <summary>
        /// Добавление новой группы в потоке ввода/вывода
        /// </summary>
        /// <param name="data">настройки создаваемой группы</param>
        /// <returns>созданная группа</returns>
        private OPCDAClientGroup AddClientGroupInThread(OPCDAClientGroupData data)
        {
            // This only builds the wrapper and lists it; IntializeClientGroupInThread creates the
            // server objects later.
            var clientGroup = new OPCDAClientGroup(this, data);
            m_clientGroups.Add(clientGroup);
            return clientGroup;
        }

        /// <summary>
        /// Удаление группы
        /// </summary>
        /// <param name="clientGroup">удаляемая группа</param>
        /// <returns>true - больше нет групп и можно закрывать клиента, false - клиент используется</returns>
        private bool RemoveClientGroupInThread(OPCDAClientGroup clientGroup)
        {
            // The result is true when the removed group was the last one. A group that is not in
            // the list leaves it unchanged, and the result still reports whether the list is
            // empty.
            m_clientGroups.Remove(clientGroup);
            return m_clientGroups.Count == 0;
        }

        /// <summary>
        /// Инициализация группы в потоке ввода/вывода
        /// </summary>
        /// <param name="clientGroup">группа для инициализации</param>
        /// <param name="addResult">результат добавления</param>
        /// <param name="isThrowOnError">признак того, что нужно оповещать пользователя о возникших ошибках</param>
        private void IntializeClientGroupInThread(OPCDAClientGroup clientGroup, out ItemAddResult[] addResult, bool isThrowOnError)
        {
            // addResult is set to null first, so it has a value if CreateGroupHelperInThread
            // throws before filling it.
            addResult = null;

            // создадим новую группу
            OPCDAClientGroupHelper groupHelper;
            try
            {
                // Arguments are evaluated left to right, so the addResult passed to Initialize is
                // the one CreateGroupHelperInThread has just filled. Initialize puts the new
                // helper in place and hands back the previous one, if any. That previous helper's
                // group is released only afterwards, so on a reconnect the group has already
                // switched to the new server objects before the old ones are removed.
                clientGroup.Initialize(this.CreateGroupHelperInThread(clientGroup.Data, out addResult), addResult, out groupHelper);

                // получим и удалим старую группу
                if (groupHelper != null)
                {
                    DisposeGroupInThread(groupHelper.Group, groupHelper.GetServerIds());
                }
            }
            catch (Exception exception)
            {
                // On failure, Initialize with nulls takes out whatever helper the group had, which
                // leaves the group with none; that helper's tags and group are released below.
                // OnError is called before any rethrow, so the group's owner hears of the failure
                // on the reconnect path as well.
                clientGroup.Initialize(null, null, out groupHelper);

                if (clientGroup.Data.Callback != null)
                {
                    clientGroup.Data.Callback.OnError(exception);
                }

                if (groupHelper != null)
                {
                    DisposeGroupInThread(groupHelper.Group, groupHelper.GetServerIds());
                }
                // Only AddGroup passes true. CheckServerInThread passes false and keeps the failed
                // group in the list, without a helper.
                if (isThrowOnError)
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Удаление неиспользуемой группы
        /// </summary>
        /// <param name="clientGroup">группа</param>
        private void DisposeClientGroupInThread(OPCDAClientGroup clientGroup)
        {
            // RemoveGroup uses this to take out the group's helper and, if there was one, remove
            // its tags and dispose its server group.
            OPCDAClientGroupHelper groupHelper;
            clientGroup.Initialize(null, null, out groupHelper);
            if (groupHelper != null)
            {
                DisposeGroupInThread(groupHelper.Group, groupHelper.GetServerIds());
            }
        }

        /// <summary>
        /// Создание новой группы для работы в потоке ввода/вывода
        /// </summary>
        /// <param name="data">настройки создаваемой группы</param>
        /// <param name="addResult">результат добавления элемента</param>
        /// <returns>созданная группа</returns>
        private OPCDAClientGroupHelper CreateGroupHelperInThread(OPCDAClientGroupData data, out ItemAddResult[] addResult)
        {
            // The list is sized for all requested items but only receives those the server
            // accepted.
            var currentTags = new List<OPCDAClientGroupHelper.TagInfo>(data.Items.Length);

            OPCGroup group = this.CreateGroupInThread(data.Name, data.UpdateRate, data.Deadband, data.LangId);
            if (group == null)
            {
                // A failure inside AddOPCGroup already throws from CreateGroupInThread; this check
                // covers a null result.
                throw new OPCException(Strings.OPCDAServerDisconnected);
            }

            OPCDAClientGroupHelper groupHelper;
            bool isUseAsyncUpdate;
            OPCProperty[][] attributeIds;

            // добавим тегов в группу
            try
            {
                // сформируем список новых тегов
                int clientId = 1;
                var itemsAdd = new OPCItem[data.Items.Length];
                // Client ids are handed out 1, 2, 3 and so on in request order, so item i always
                // gets ClientId i + 1. TagInfo stores them next to the server ids returned for the
                // same items.
                for (int i = 0; i < data.Items.Length; i++)
                {
                    itemsAdd[i] = new OPCItem
                    {
                        ItemId = data.Items[i].ItemId,
                        AccessPath = data.Items[i].AccessPath,
                        isActive = true,
                        ClientId = clientId++,
                        RequestedDataType = data.Items[i].RequestedDataType
                    };
                }
                // The results are read by position below, so result i belongs to itemsAdd[i]. A
                // failure of the whole call throws into the catch, which disposes the group.
                var itemAddResults = this.AddGroupItemsInThread(group, itemsAdd);
                if (itemAddResults == null)
                {
                    throw new OPCException(Strings.OPCDAServerDisconnected);
                }
                // addResult has one entry per requested item, including failed ones, while
                // currentTags only gets items with ErrorCode 0. For example, items A, B and C
                // where B fails give addResult [A ok, B error, C ok] and currentTags A (client id
                // 1) and C (client id 3).
                addResult = new ItemAddResult[data.Items.Length];
                for (int i = 0; i < data.Items.Length; i++)
                {
                    addResult[i] = new ItemAddResult
                    {
                        ItemId = data.Items[i].ItemId,
                        ErrorCode = itemAddResults[i].ErrorCode,
                        CanonicalDataType = itemAddResults[i].CanonicalDataType
                    };
                    if (itemAddResults[i].ErrorCode == 0)
                    {
                        var tag = new OPCDAClientGroupHelper.TagInfo
                        {
                            ItemId = data.Items[i].ItemId,
                            ClientId = itemsAdd[i].ClientId,
                            ServerId = itemAddResults[i].ServerId
                        };
                        currentTags.Add(tag);
                    }
                }

                // получим список атрибутов тегов
                var itemIds = new string[currentTags.Count];
                // Attribute lists are fetched only for accepted tags and in currentTags order, so
                // attributeIds[k] belongs to currentTags[k].
                for (int i = 0; i < itemIds.Length; i++)
                {
                    itemIds[i] = currentTags[i].ItemId;
                }
                // GetAttributeIdsInThread logs and skips failures for single tags. Such a tag gets
                // a null entry instead of failing the group, and so do tags after the point where
                // IsRemoving stopped the loop.
                attributeIds = this.GetAttributeIdsInThread(group.Name, itemIds);
                if (attributeIds == null)
                {
                    throw new OPCException(Strings.OPCDAServerDisconnected);
                }
            }
            catch
            {
                // After the server group exists, any failure passes the tags added so far (those
                // in currentTags) and the group to DisposeGroupInThread before rethrowing. If
                // AddItems itself failed, currentTags is empty and only the group is disposed.
                int[] serverIds = new int[currentTags.Count];
                for (int i = 0; i < serverIds.Length; i++)
                {
                    serverIds[i] = currentTags[i].ServerId;
                }
                this.DisposeGroupInThread(group, serverIds);
                throw;
            }

            // создаем помощника
            groupHelper = new OPCDAClientGroupHelper(this, group, data, currentTags, attributeIds);

            // подключимся к асинхронному чтению
            isUseAsyncUpdate = data.IsTryAsync;
            // Async mode is optional. If InitializeAsyncMode or Advise throws, the error is logged
            // and the helper is marked with isUseAsyncUpdate false instead of failing the whole
            // group.
            if (data.IsTryAsync)
            {
                try
                {
                    group.InitializeAsyncMode();
                    group.Advise(new OPCDAClientGroupHelper.DataCallback(groupHelper));
                }
                catch (Exception exception)
                {
                    isUseAsyncUpdate = false;
                    if (OPCClientLog.Trace.Switch.ShouldTrace(TraceEventType.Error))
                    {
                        OPCClientLog.Trace.TraceData(TraceEventType.Error, 0,
                            new OPCException(
                                string.Format("OPCDA Клиент - ошибка подключения асинхронного режима для группы {0}",
                                    FormatGroupName(data.Name)), exception));
                    }
                }
            }
            // The helper keeps the mode that actually took effect, not the one requested in
            // data.IsTryAsync.
            groupHelper.IsUseAsyncUpdate = isUseAsyncUpdate;

            // если нужно - активируем группу тегов
            if (groupHelper.Enabled)
            {
                // Only groups whose helper reports Enabled are activated here, using the data
                // source from the settings; ActivateGroup can activate the others later.
                ActivateGroupInThread(group, isUseAsyncUpdate, data.DataSource);
            }

            return groupHelper;
        }

        /// <summary>
        /// Создание новой группы в потоке ввода/вывода
        /// </summary>
        /// <param name="name">имя новой группы</param>
        /// <param name="updateRate">требуемый интервал обновления</param>
        /// <param name="deadband">мертвая зона для аналоговых тегов</param>
        /// <param name="langId">идентификатор языка</param>
        /// <returns>добавленная группа тегов</returns>
        private OPCGroup CreateGroupInThread(string name, int updateRate, float deadband, int langId)
        {
            // создадим новую группу
            Stopwatch stopwatch = null;
            if (OPCClientLog.Trace.Switch.ShouldTrace(TraceEventType.Start))
            {
                OPCClientLog.Trace.TraceData(TraceEventType.Start, 0, string.Format("OPCDA Клиент - добавление новой группы {0}, {1}", FormatGroupName(name), updateRate));
                stopwatch = new Stopwatch();
                stopwatch.Start();
            }

            OPCGroup result;
            try
            {
                // The group is requested with the caller's name, update rate, deadband and
                // language id. A failure is logged at Error level and rethrown, so
                // CreateGroupHelperInThread fails before any tags are added.
                result = m_server.AddOPCGroup(name, false, updateRate, deadband, langId);
            }
            catch (Exception exception)
            {
                if (OPCClientLog.Trace.Switch.ShouldTrace(TraceEventType.Error))
                {
                    OPCClientLog.Trace.TraceData(TraceEventType.Error, 0,
                        new OPCException(
                            string.Format("OPCDA Клиент - ошибка добавления новой группы {0}, {1}",
                                FormatGroupName(name), updateRate), exception));
                }
                throw;
            }
            if (OPCClientLog.Trace.Switch.ShouldTrace(TraceEventType.Stop))
            {
                if (stopwatch != null)
                {
                    stopwatch.Stop();
                }
                OPCClientLog.Trace.TraceData(TraceEventType.Stop, 0,
                    string.Format("OPCDA Клиент - добавление новой группы завершено, {1} мс  {0}",
                        FormatGroupName(name), (stopwatch != null) ? stopwatch.ElapsedMilliseconds : 0));
            }
            return result;
        }

        /// <summary>
        /// Получение списка свойств всех тегов
        /// </summary>
        /// <param name="groupName">имя группы</param>
        /// <param name="itemIds">идентификаторы тегов</param>
        /// <returns>список свойств всех тегов</returns>
        private OPCProperty[][] GetAttributeIdsInThread(string groupName, string[] itemIds)
        {
            Stopwatch stopwatch = null;
            if (OPCClientLog.Trace.Switch.ShouldTrace(TraceEventType.Start))
            {
                OPCClientLog.Trace.TraceData(TraceEventType.Start, 0,
                    string.Format("OPCDA Клиент - получение списка атрибутов тегов ({0}) группы {1}",
                        itemIds.Length,
                        FormatGroupName(groupName)));
                stopwatch = new Stopwatch();
                stopwatch.Start();
            }

            // result has one slot per tag. Slots stay null for tags whose property query failed
            // and for those after IsRemoving was seen, and these nulls are passed on as they are.
            OPCProperty[][] result = new OPCProperty[itemIds.Length][];
            for (int i = 0; i < itemIds.Length; i++)
            {
                if (IsRemoving)
                {
                    break;
                }
                try
                {
                    // Each tag is asked separately for the properties it offers, and the returned
                    // list is copied into a new array for that slot.
                    var attributes = m_server.CreateOPCItemProperties().QueryAvailableProperties(itemIds[i]);
                    result[i] = new OPCProperty[attributes.Length];
                    for (int j = 0; j < attributes.Length; j++)
                    {
                        result[i][j] = attributes[j];
                    }
                }
                catch (Exception exception)
                {
                    // Failures for single tags are logged and do not stop the loop, so the other
                    // tags still get their lists.
                    if (OPCClientLog.Trace.Switch.ShouldTrace(TraceEventType.Error))
                    {
                        OPCClientLog.Trace.TraceData(TraceEventType.Error, 0,
                            new OPCException(
                                string.Format("OPCDA Клиент - ошибка получения списка атрибутов тегов '{0}' группы {1}",
                                    itemIds[i],
                                    FormatGroupName(groupName)),
                                exception));
                    }
                }
            }
            if (OPCClientLog.Trace.Switch.ShouldTrace(TraceEventType.Stop))
            {
                if (stopwatch != null)
                {
                    stopwatch.Stop();
                }
                OPCClientLog.Trace.TraceData(TraceEventType.Stop, 0,
                    string.Format("OPCDA Клиент - получение списка атрибутов тегов ({0}) группы завершено, {2} мс {1}",
                        itemIds.Length,
                        FormatGroupName(groupName),
                        (stopwatch != null) ? stopwatch.ElapsedMilliseconds : 0));
            }

            return result;
        }

        /// <summary>
        /// Добавление тегов в группу в потоке ввода/вывода
        /// </summary>
        /// <param name="group">группа тегов</param>
        /// <param name="items">теги</param>
        /// <returns>результат добавления тегов</returns>
        private OPCItemResult[] AddGroupItemsInThread(OPCGroup group, OPCItem[] items)
        {
            Stopwatch stopwatch = null;
            if (OPCClientLog.Trace.Switch.ShouldTrace(TraceEventType.Start))
            {
                OPCClientLog.Trace.TraceData(TraceEventType.Start, 0,
                    string.Format("OPCDA Клиент - добавление тегов ({0}) в группу {1}", items.Length,
                        FormatGroupName(group)));
                stopwatch = new Stopwatch();
                stopwatch.Start();
            }

            OPCItemResult[] result;
            try
            {
                // A failure of the whole call is logged and rethrown; failures of single items
                // come back in ErrorCode.
                result = group.AddItems(items);
            }
            catch (Exception exception)
            {
                if (OPCClientLog.Trace.Switch.ShouldTrace(TraceEventType.Error))
                {
                    OPCClientLog.Trace.TraceData(TraceEventType.Error, 0,
                        new OPCException(
                            string.Format("OPCDA Клиент - ошибка добавления тегов ({0}) в группу {1}",
                                items.Length,
                                FormatGroupName(group)), exception));
                }
                throw;
            }
            // Item errors are only logged here, and only when Error tracing is on; the results are
            // returned in every case so the caller can report each item.
            if (OPCClientLog.Trace.Switch.ShouldTrace(TraceEventType.Error))
            {
                for (int i = 0; i < result.Length; i++)
                {
                    if (result[i].ErrorCode != 0)
                    {
                        OPCClientLog.Trace.TraceData(TraceEventType.Error, 0,
                            string.Format("OPCDA Клиент - ошибка добавления тега '{0}' в группу {1}, код ошибки - {2}",
                                items[i].ItemId,
                                FormatGroupName(group),
                                result[i].ErrorCode));
                    }
                }
            }
            if (OPCClientLog.Trace.Switch.ShouldTrace(TraceEventType.Stop))
            {
                if (stopwatch != null)
                {
                    stopwatch.Stop();
                }
                OPCClientLog.Trace.TraceData(TraceEventType.Stop, 0,
                    string.Format("OPCDA Клиент - добавление тегов ({0}) в группу завершено, {2} мс {1}",
                        items.Length,
                        FormatGroupName(group),
                        (stopwatch != null) ? stopwatch.ElapsedMilliseconds : 0));
            }

            return result;
        }

        /// <summary>
        /// Активация группы в потоке ввода/вывода
        /// </summary>
        /// <param name="group">группа тегов</param>
        /// <param name="isUseAsyncUpdate">признак использования асинхронного режима</param>
        /// <param name="source">источник данных</param>
        private void ActivateGroupInThread(OPCGroup group, bool isUseAsyncUpdate, OPCDataSource source)
        {
            Stopwatch stopwatch = null;
            if (OPCClientLog.Trace.Switch.ShouldTrace(TraceEventType.Start))
            {
                OPCClientLog.Trace.TraceData(TraceEventType.Start, 0, string.Format("OPCDA Клиент - активация группы {0}",  FormatGroupName(@group)));
                stopwatch = new Stopwatch();
                stopwatch.Start();
            }

            try
            {
                int revisedUpdateRate;
                bool isActive;
                string name;
                float deadband;
                int timeBias;
                int localeId;
                int serverHandle;
                int groupHandle;
                // The current settings are read so they can be written back with only the active
                // flag changed. The update rate written is the revised one reported by the server,
                // not the rate first requested; the group handle is read but not passed back.
                group.GetProperties(out revisedUpdateRate, out isActive, out name, out timeBias, out deadband, out localeId, out serverHandle, out groupHandle);
                group.SetProperties(revisedUpdateRate, true, name, timeBias, deadband, localeId, serverHandle);

                if (isUseAsyncUpdate)
                {
                    int cancelId;
                    int transactionId;
                    // Transaction ids come from one static counter shared by all clients, and Sync
                    // guards the increment, so each refresh in the process takes the next number,
                    // starting from 1.
                    lock (Sync)
                    {
                        transactionId = TransactionId++;
                    }
                    // In async mode, activation also asks the server for a refresh from the given
                    // source, so the group's callback receives values right after activation.
                    group.AsyncRefresh(source, transactionId, out cancelId);
                }

            }
            catch (Exception exception)
            {
                if (OPCClientLog.Trace.Switch.ShouldTrace(TraceEventType.Error))
                {
                    OPCClientLog.Trace.TraceData(TraceEventType.Error, 0,
                        new OPCException(
                            string.Format("OPCDA Клиент - ошибка активация группы {0}",
                            FormatGroupName(group)), exception));
                }
            }
            if (OPCClientLog.Trace.Switch.ShouldTrace(TraceEventType.Stop))
            {
                if (stopwatch != null)
                {
                    stopwatch.Stop();
                }
                OPCClientLog.Trace.TraceData(TraceEventType.Stop, 0,
                    string.Format("OPCDA Клиент - активация группы завершена {0}, {2} мс, {1}",
                        FormatGroupName(@group),
                        isUseAsyncUpdate,
                        (stopwatch != null) ? stopwatch.ElapsedMilliseconds : 0));
            }
        }

        /// <summary>
        /// Деактивация группы в потоке ввода/вывода
        /// </summary>
        /// <param name="group">группа тегов</param>
        private void DeactivateGroupInThread(OPCGroup group)
        {
            Stopwatch stopwatch = null;
            if (OPCClientLog.Trace.Switch.ShouldTrace(TraceEventType.Start))
            {
                OPCClientLog.Trace.TraceData(TraceEventType.Start, 0, string.Format("OPCDA Клиент - деактивация группы {0}",  FormatGroupName(@group)));
                stopwatch = new Stopwatch();
                stopwatch.Start();
            }

            try
            {
                int revisedUpdateRate;
                bool isActive;
                string name;
                float deadband;
                int timeBias;
                int localeId;
                int serverHandle;
                int groupHandle;
                // This is the same read-and-write-back as activation, with the active flag
                // cleared; failures are logged and swallowed in the same way.
                group.GetProperties(out revisedUpdateRate, out isActive, out name, out timeBias, out deadband, out localeId, out serverHandle, out groupHandle);
                group.SetProperties(revisedUpdateRate, false, name, timeBias, deadband, localeId, serverHandle);
            }
            catch (Exception exception)
            {
                if (OPCClientLog.Trace.Switch.ShouldTrace(TraceEventType.Error))
                {
                    OPCClientLog.Trace.TraceData(TraceEventType.Error, 0,
                        new OPCException(
                            string.Format("OPCDA Клиент - ошибка деактивация группы {0}",
                            FormatGroupName(group)),
                            exception));
                }
            }
            if (OPCClientLog.Trace.Switch.ShouldTrace(TraceEventType.Stop))
            {
                if (stopwatch != null)
                {
                    stopwatch.Stop();
                }
                OPCClientLog.Trace.TraceData(TraceEventType.Stop, 0,
                    string.Format("OPCDA Клиент - деактивация группы завершена {0}, {1} мс",
                        FormatGroupName(group), (stopwatch != null) ? stopwatch.ElapsedMilliseconds : 0));
            }
        }

        /// <summary>
        /// Асинхронное обновление элементов тегов
        /// </summary>
        /// <param name="group">группа тегов</param>
        /// <param name="source">источник данных</param>
        internal void AsyncRefreshItemsInThread(OPCGroup group, OPCDataSource source)
        {
            // There is no m_server check and no catch here. Failures from AsyncRefresh go to the
            // caller, through Invoke when the call comes from AsyncRefreshItems.
            if (OPCClientLog.Trace.Switch.ShouldTrace(TraceEventType.Information))
            {
                OPCClientLog.Trace.TraceData(TraceEventType.Information, 0,
                    string.Format("OPCDA Клиент - запуск принудительного обновления элементов {0}", FormatServerName()));
            }
            int cancelId;
            int transactionId;
            lock (Sync)
            {
                transactionId = TransactionId++;
            }
            group.AsyncRefresh(source, transactionId, out cancelId);
        }

        /// <summary>
        /// Установка нового интервала обновления значения тегов
        /// </summary>
        /// <param name="group">группа тегов</param>
        /// <param name="updateRate">интервал обновления</param>
        private void SetGroupUpdateRateInThread(OPCGroup group, int updateRate)
        {
            Stopwatch stopwatch = null;
            if (OPCClientLog.Trace.Switch.ShouldTrace(TraceEventType.Start))
            {
                OPCClientLog.Trace.TraceData(TraceEventType.Start, 0,
                    string.Format("OPCDA Клиент - установка нового интервала обновления ({0}) для группы {1}", updateRate, FormatGroupName(@group)));
                stopwatch = new Stopwatch();
                stopwatch.Start();
            }
            try
            {
                int revisedUpdateRate;
                bool isActive;
                string name;
                float deadband;
                int timeBias;
                int localeId;
                int serverHandle;
                int groupHandle;
                // Only the update rate changes; the current active flag and the other settings are
                // written back as read. Unlike activation, a failure is rethrown to the caller.
                @group.GetProperties(out revisedUpdateRate, out isActive, out name, out timeBias, out deadband, out localeId, out serverHandle, out groupHandle);
                @group.SetProperties(updateRate, isActive, name, timeBias, deadband, localeId, serverHandle);
            }
            catch (Exception exception)
            {
                if (OPCClientLog.Trace.Switch.ShouldTrace(TraceEventType.Error))
                {
                    OPCClientLog.Trace.TraceData(TraceEventType.Error, 0,
                        new OPCException(
                            string.Format("OPCDA Клиент - ошибка установки нового интервала обновления ({0}) для группы {1}",
                            updateRate, FormatGroupName(group)), exception));
                }
                throw;
            }
            if (OPCClientLog.Trace.Switch.ShouldTrace(TraceEventType.Stop))
            {
                if (stopwatch != null)
                {
                    stopwatch.Stop();
                }
                OPCClientLog.Trace.TraceData(TraceEventType.Stop, 0,
                    string.Format("OPCDA Клиент - установка нового интервала обновления ({0}) для группы завершена, {2} мс {1}",
                        updateRate,
                        FormatGroupName(@group),
                        (stopwatch != null) ? stopwatch.ElapsedMilliseconds : 0));
            }
        }

        /// <summary>
        /// Запись тегов в потоке ввода/вывода
        /// </summary>
        /// <param name="group">группа тегов</param>
        /// <param name="itemIds">идентификаторы тегов</param>
        /// <param name="serverIds">идентификаторы тегов</param>
        /// <param name="values">значения</param>
        /// <returns>результат записи тегов</returns>
        private int[] SyncWriteItemsInThread(OPCGroup group, string[] itemIds, int[] serverIds, object[] values)
        {
            Stopwatch stopwatch = null;
            if (OPCClientLog.Trace.Switch.ShouldTrace(TraceEventType.Start))
            {
                OPCClientLog.Trace.TraceData(TraceEventType.Start, 0,
                    string.Format("OPCDA Клиент - запись тегов ({0}) в группу {1}", serverIds.Length,
                        FormatGroupName(group)));
                stopwatch = new Stopwatch();
                stopwatch.Start();
            }

            int[] errors;
            try
            {
                // Write failures for single tags come back as nonzero entries in errors and do not
                // throw; only a failure of the whole call reaches the catch and is rethrown.
                errors = group.SyncWriteItems(serverIds, values);
                if (OPCClientLog.Trace.Switch.ShouldTrace(TraceEventType.Stop))
                {
                    if (stopwatch != null)
                    {
                        stopwatch.Stop();
                    }
                    OPCClientLog.Trace.TraceData(TraceEventType.Stop, 0,
                        string.Format("OPCDA Клиент -  запись тегов ({0}) в группу завершена, {2} мс {1}",
                            serverIds.Length,
                            FormatGroupName(group),
                            (stopwatch != null) ? stopwatch.ElapsedMilliseconds : 0));
                }
                if (OPCClientLog.Trace.Switch.ShouldTrace(TraceEventType.Information))
                {
                    for (int i = 0; i < errors.Length; i++)
                    {
                        // errors[i] is matched to itemIds[i] by position, as the parallel input
                        // arrays are.
                        if (errors[i] != 0)
                        {
                            OPCClientLog.Trace.TraceData(TraceEventType.Information, 0,
                                string.Format("OPCDA Клиент - ошибка ({0}) записи тега '{1}' в группу {2}",
                                    errors[i], itemIds[i], FormatGroupName(group)));
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                if (OPCClientLog.Trace.Switch.ShouldTrace(TraceEventType.Information))
                {
                    OPCClientLog.Trace.TraceData(TraceEventType.Information, 0,
                        new OPCException(
                            string.Format("OPCDA Клиент - ошибка записи тегов ({0}) в группу {1}", serverIds.Length,
                                FormatGroupName(group)), exception));
                }
                throw;
            }
            return errors;
        }

        /// <summary>
        /// Удаление группы
        /// </summary>
        /// <param name="group">группа тегов</param>
        /// <param name="serverIds">теги для удаления из группы</param>
        private void DisposeGroupInThread(OPCGroup group, int[] serverIds)
        {
            Stopwatch stopwatch = null;
            if (OPCClientLog.Trace.Switch.ShouldTrace(TraceEventType.Start))
            {
                OPCClientLog.Trace.TraceData(TraceEventType.Start, 0,
                    string.Format("OPCDA Клиент - удаление группы и ее тегов ({0}), {1}", (serverIds != null)
                        ? serverIds.Length
                        : 0, FormatGroupName(group)));
                stopwatch = new Stopwatch();
                stopwatch.Start();
            }

            try
            {
                // serverIds may be null when there are no tags to remove. The server group is
                // disposed afterwards even when RemoveItems threw, because that failure is only
                // logged.
                if (serverIds != null)
                {
                    group.RemoveItems(serverIds);
                }
            }
            catch (Exception exception)
            {
                if (OPCClientLog.Trace.Switch.ShouldTrace(TraceEventType.Information))
                {
                    OPCClientLog.Trace.TraceData(TraceEventType.Information, 0,
                        new OPCException(
                            string.Format("OPCDA Клиент - ошибка удаления тегов ({0}) группы {1}",
                                (serverIds != null) ? serverIds.Length : 0, FormatGroupName(group)), exception));
                }
            }
            group.Dispose();
            if (OPCClientLog.Trace.Switch.ShouldTrace(TraceEventType.Stop))
            {
                if (stopwatch != null)
                {
                    stopwatch.Stop();
                }
                OPCClientLog.Trace.TraceData(TraceEventType.Stop, 0,
                    string.Format("OPCDA Клиент -  удаление группы и ее тегов ({0}) группы завершено, {2} мс {1}",
                        (serverIds != null) ? serverIds.Length : 0,
                        FormatGroupName(group),
                        (stopwatch != null) ? stopwatch.ElapsedMilliseconds : 0));
            }
        }

        /// <summary>
        /// Остановка работы OPCDA клиента в потоке ввода/вывода
        /// </summary>
        private void StopInThread()
        {
            // With m_server already null, only the reset below happens.
            if (m_server != null)
            {
                Stopwatch stopwatch = null;
                if (OPCClientLog.Trace.Switch.ShouldTrace(TraceEventType.Start))
                {
                    OPCClientLog.Trace.TraceData(TraceEventType.Start, 0,
                        string.Format("OPCDA Клиент - отсоединение от сервера {0}", FormatServerName()));
                    stopwatch = new Stopwatch();
                    stopwatch.Start();
                }

                try
                {
                    // Dispose failures are logged and swallowed, so Stop still goes on to dispose
                    // the worker.
                    m_server.Dispose();
                }
                catch (Exception exception)
                {
                    if (OPCClientLog.Trace.Switch.ShouldTrace(TraceEventType.Information))
                    {
                        OPCClientLog.Trace.TraceData(TraceEventType.Information, 0,
                            new OPCException(
                                string.Format("OPCDA Клиент - ошибка отсоединения от сервера {0}", FormatServerName()),
                                exception));
                    }
                }
                if (OPCClientLog.Trace.Switch.ShouldTrace(TraceEventType.Stop))
                {
                    if (stopwatch != null)
                    {
                        stopwatch.Stop();
                    }
                    OPCClientLog.Trace.TraceData(TraceEventType.Stop, 0,
                        string.Format("OPCDA Клиент -  отсоединение от сервера завершено, {1} мс {0}",
                            FormatServerName(), (stopwatch != null) ? stopwatch.ElapsedMilliseconds : 0));
                }
            }
            // After this, the public wrappers' null checks turn later calls into no-ops, and
            // CheckServerInThread, if it runs, sees that no connection exists.
            m_server = null;
        }

        /// <summary>
        /// Идентификатор следующей транзакции
        /// </summary>
        private static int TransactionId = 1;

        /// <summary>
        /// Объект синхронизации идентификаторов транзакций
        /// </summary>
        private static readonly object Sync = new object();

        /// <summary>
        /// Список клиентов по идентификатору сервера и имени узла
        /// </summary>
        private static readonly Dictionary<KeyValuePair<Guid, string>, OPCDAClient> Clients = new Dictionary<KeyValuePair<Guid, string>, OPCDAClient>();
    }
}
