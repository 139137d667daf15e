/*
 * Runs an OPC DA connector together with the OPC DA groups found beneath it in the object tree,
 * following the project's lifecycle states. At Starting it checks whether any data may be
 * refreshed, queries the OPC server and, by reservation status, validates tags and starts the
 * connector and every group on parallel tasks. A timer thread then polls the server every
 * WorkingStatusPeriod seconds and, while the reservation status is Undefined, revalidates tags
 * from time to time. Reservation changes restart or stop data acquisition. m_lastWorkingStatus is
 * the shared result read by GetCurrentStatus, and OnWorkingStatusChanged publishes it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Ralvatix.Clients.OPCClient;
using Ralvatix.Clients.OPCDAClient;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.ReservationManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools.Synchronization;
using Ralvatix.ObjectModel.OPCDAConnector.Resources;

namespace Ralvatix.ObjectModel.OPCDAConnector
{
    internal class OPCDAConnectorRuntime : OPCDAGroupRuntime
    {
        #region Constants

        /// <summary>
        /// Seconds between server status polls in the timer tick; the timer period is built from it
        /// too.
        /// </summary>
        private const int WorkingStatusPeriod = 30;
        /// <summary>
        /// Compared in the timer tick against the minutes part of the time since the last tag
        /// validation.
        /// </summary>
        private const int ValidateTagsPeriod = 30;

        #endregion

        #region fields
        /// <summary>
        /// Connector object stored in the tree node; its Owner node is the root from which groups
        /// are found, and its server id, name and computer select the OPC server.
        /// </summary>
        private readonly OPCDAConnectorObject m_connector;

        private ServerStatusEnum m_reservarionStatus;

        private TimerThread m_workingStatusTimerThread;
        private readonly object m_workingStatusSyncObject;
        private DateTime m_lastStatusTime;
        private DateTime m_lastValidateTime;
        /// <summary>
        /// Last computed working status, written by start, restart, validation and the timer tick,
        /// and returned as-is by GetCurrentStatus.
        /// </summary>
        private WorkingStatus m_lastWorkingStatus;

        /// <summary>
        /// Starts as an empty array so it is never null before the Creating state fills it; passed
        /// to every Start and GetItemsHashCodesInternal call for the connector and its groups.
        /// </summary>
        private KeyValuePair<string, string>[] m_tagNamesChangeSettingsInRuntime = new KeyValuePair<string, string>[0];
        /// <summary>
        /// Set by OPCDAConnectorManager at Creating through an out argument; when false, Binding
        /// passes false to SetupDefaultValues and StartConnector does nothing.
        /// </summary>
        private bool m_isStart = true;

        #endregion

        #region ctor
        /// <summary>
        /// The node must be a TaggedObjectHolderTreeNode whose StoredObject is an
        /// OPCDAConnectorObject, otherwise the casts throw InvalidCastException.
        /// </summary>
        public OPCDAConnectorRuntime(TaggedObjectPrimaryTreeNode node) : base(node)
        {
            m_connector = (OPCDAConnectorObject)((TaggedObjectHolderTreeNode)node).StoredObject;
            m_workingStatusSyncObject = new object();
            m_lastWorkingStatus = new WorkingStatus();
        }
        #endregion ctor

        #region public override method

        public OPCDAConnectorObject Connector
        {
            get { return m_connector; }
        }

        public KeyValuePair<string, string>[] TagNamesChangeSettingsInRuntime
        {
            get { return m_tagNamesChangeSettingsInRuntime; }
        }

        /// <summary>
        /// Handles the lifecycle steps in the order Creating, Binding, Starting, Stopping; Creating
        /// must run first because it sets m_isStart and the tag name changes that the later steps
        /// use.
        /// </summary>
        protected override void OnDesignModeChanging(ProjectItemState state)
        {
            if (state == ProjectItemState.Creating)
            {
                m_tagNamesChangeSettingsInRuntime = OPCDAConnectorManager.GetTagNamePartToChange(m_connector, out m_isStart);
            }
            else if (state == ProjectItemState.Binding)
            {
                // The connector and each group get the same m_isStart flag, so all of them are set
                // up the same way.
                SetupDefaultValues(m_isStart);

                // Указываем параметры подключения коннектора для групп, если они есть.
                foreach (var group in GetOPCDARuntimeGroups())
                {
                    group.SetupDefaultValues(m_isStart);
                }
            }
            else if (state == ProjectItemState.Starting)
            {
                StartConnector();
            }
            else if (state == ProjectItemState.Stopping)
            {
                StopConnector();
            }

            // The base handler is called last, after the connector-specific work, for every state
            // including those not handled here.
            base.OnDesignModeChanging(state);
        }


        /// <summary>
        /// Shuts the connector down: unsubscribes from reservation changes, disposes the status
        /// timer, then stops the connector and every group in parallel and blocks until all have
        /// finished.
        /// </summary>
        private void StopConnector()
        {
            // Unsubscribing first keeps a reservation change from calling ReStartGroup or
            // StopGroupUpdateData while the stop is in progress.
            Project.Instance.ChangeServerStatus -= ChangeServerStatus;

            // Останавливаем таймера приобретения данных и таймер проверки рабочего состояния сервера.
            DisposeWorkingStatusTimer();

            // Определяем количество объектов Task, для остановки работы коннектора.
            var countTasks = 1;
            // The group sequence is copied into a list so the tree is walked once and the count
            // matches the items that get a task.
            var opcdaGroupRuntimeItems = new List<OPCDAGroupRuntime>(GetOPCDARuntimeGroups());
            if (opcdaGroupRuntimeItems.Any())
            {
                countTasks += opcdaGroupRuntimeItems.Count();
            }

            // One slot for the connector plus one per group; with 3 groups the array holds 4
            // tasks.
            var tasks = new Task[countTasks];
            var taskRuntimeConnector = new Task(() => { Stop(); });
            tasks[0] = taskRuntimeConnector;
            var index = 1;

            foreach (var runtimeGroup in opcdaGroupRuntimeItems)
            {
                // The foreach variable is a new variable on every iteration, so each lambda stops
                // its own group and not the last one.
                var task = new Task(() => { runtimeGroup.Stop(); });
                tasks[index] = task;
                index++;
            }

            foreach (var itask in tasks)
            {
                if (itask != null)
                {
                    itask.Start();
                }
            }

            //дожидаемся остановки всех группу и остановки самого коннектора
            Task.WaitAll(tasks);
        }

        /// <summary>
        /// Runs only when m_isStart is true. Exits with status Undefined if nothing may be
        /// refreshed; otherwise queries the server and, if it is Running, validates and starts
        /// groups by reservation status and then starts the status timer. If the query throws, the
        /// error is recorded, status becomes Nonoperability and no timer is started.
        /// </summary>
        private void StartConnector()
        {
            if (m_isStart)
            {
                // Subscribed before the checks so reservation changes are handled even when this
                // start exits early.
                Project.Instance.ChangeServerStatus += ChangeServerStatus;

                // Проверяем состояние OPC-коннектора.
                OPCServerStatus status = new OPCServerStatus() { ServerState = OPCServerState.None };

                bool isRefreshData;
                // Refresh is allowed when the connector or at least one group may refresh; see
                // GetRefreshStatus.
                GetRefreshStatus(out isRefreshData); //проверяем можно ли обновлять данные. 

                if (!isRefreshData)
                {                    
                    var time = DateTime.UtcNow;
                    m_lastWorkingStatus = new WorkingStatus(time, WorkingStatusEnum.Undefined);

                    // The early exit neither queries the server nor starts the timer, so nothing
                    // polls the status until a reservation change calls ReStartGroup.
                    OPCClientLog.Trace.TraceData(TraceEventType.Information, 0, string.Format(Strings.OPCDAConnectorNotRefreshData, m_connector.FullName));

                    //если проверка не удалась то выбрасываем event и уходим 
                    OnWorkingStatusChanged(this);
                    return;
                }
                else
                {
                    // A failed query leaves status at None, so the Running branch below is
                    // skipped.
                    try
                    {
                        // Проверяем состояние OPC-сервера
                        status = GetOpcServerStatus();
                    }
                    catch (Exception exception)
                    {
                        SetErrorMessage(exception);

                        DateTime currentDate = DateTime.UtcNow;
                        m_lastWorkingStatus = new WorkingStatus(currentDate, WorkingStatusEnum.Nonoperability);
                    }

                    //если ошибок нет и сервер работает
                    if (status.ServerState == OPCServerState.Running)
                    {
                        //если коннектор запускался обычным способом, то проверяем конфигурацию
                        if (ReservationStatus == ServerStatusEnum.Master || ReservationStatus == ServerStatusEnum.Undefined)
                        {
                            // For Master or Undefined, groups start only when every tag validation
                            // succeeds; a failed validation leaves m_lastWorkingStatus at
                            // Nonoperability and nothing is started.
                            if (ValidateConnectorTags())//если конфигурация не пришла - запускаемся любым случае
                            {
                                // Открываем OPC-группы
                                StartGroupsTasks();
                            }
                        }

                        // For Slave, groups are started whatever the validation result, which is
                        // only logged, and the status is then set to Operability.
                        if (ReservationStatus == ServerStatusEnum.Slave)
                        {
                            //если запускались после НО то запускаемся во всяком случае
                            if (!ValidateConnectorTags())
                            {
                                OPCClientLog.Trace.TraceData(TraceEventType.Information, 0, string.Format(Strings.OPCDAConnectorHaveInvalidTags, m_connector.FullName));
                            }

                            StartGroupsTasks();
                            var time = DateTime.UtcNow;
                            m_lastWorkingStatus = new WorkingStatus(time, WorkingStatusEnum.Operability);
                        }

                        // A Nonoperability status with a set change time raises the event and
                        // returns before the timer is created.
                        if (m_lastWorkingStatus.Value == WorkingStatusEnum.Nonoperability)
                        {
                            //только когда статус изменился - посылаем событие
                            if (!m_lastWorkingStatus.LastChangingTime.Equals(DateTime.MinValue))
                            {
                                OPCClientLog.Trace.TraceData(TraceEventType.Information, 0, string.Format(Strings.OPCDAConnectorNonOperabilityStatus, m_connector.FullName));

                                OnWorkingStatusChanged(this);
                                return;
                            }
                        }

                        // Запускаем таймер, для проверки текущего состояния работы сервера, через определенные промежутки времени.
                        InitWorkingStatusTimer();
                    }
                }
            }
        }

        /// <summary>
        /// Validates tags of the connector and of every group at the same time, each on its own
        /// task, and waits for all of them. Returns true only if every task returned true, and
        /// records Operability or Nonoperability with the current UTC time. With no groups only the
        /// connector task runs.
        /// </summary>
        private bool ValidateConnectorTags()
        {
            // Определяем количество объектов Task, для валидации тегов коннектора и всех его групп.
            var countTasks = 1;
            var opcdaGroupRuntimeItems = new List<OPCDAGroupRuntime>(GetOPCDARuntimeGroups());

            if (opcdaGroupRuntimeItems.Any())
            {
                countTasks += opcdaGroupRuntimeItems.Count();
            }

            var tasks = new Task<bool>[countTasks];

            //описываем операцию валидации для коннектора, результат будем проверять в самом конце 
            var taskRuntimeConnector = new Task<bool>(() => ValidateTags(m_connector)); 
                                                                                        
            tasks[0] = taskRuntimeConnector;
            var index = 1;

            foreach (var runtimeGroup in opcdaGroupRuntimeItems)
            {
                //описываем операцию валидации для всех групп коннектора, результат будем проверять в самом конце 
                var task = new Task<bool>(() => runtimeGroup.ValidateTags(m_connector)); 
                                                                                         
                tasks[index] = task;
                index++;
            }

            foreach (var itask in tasks)
            {
                if (itask != null)
                {
                    itask.Start();
                }
            }

            //дожидаемся валидации всех групп и самого коннектора
            Task.WaitAll(tasks);

            // One false result is enough; the loop stops at the first failing task, as every task
            // has already finished.
            var validateStatus = true;
            //проверяем результат валидации для всех задач.
            foreach (var itask in tasks)
            {
                if (! itask.Result)
                {
                    validateStatus = false;
                    break;
                }
            }

            var time = DateTime.UtcNow;
            if (!validateStatus)
            {
                m_lastWorkingStatus = new WorkingStatus(time, WorkingStatusEnum.Nonoperability);
                return false;
            }

            m_lastWorkingStatus = new WorkingStatus(time, WorkingStatusEnum.Operability);
            return true;
        }

        /// <summary>
        /// Starts the connector and every group with the connector and tag name change settings,
        /// then sets the working status from the results: any false start gives Nonoperability,
        /// otherwise Operability.
        /// </summary>
        private void StartGroupsTasks()
        {
            // Определяем количество объектов Task, для запуска коннектора и всех его групп.
            var countTasks = 1;
            List<OPCDAGroupRuntime> opcdaGroupRuntimeItems = new List<OPCDAGroupRuntime>(GetOPCDARuntimeGroups());

            if (opcdaGroupRuntimeItems.Any())
            {
                countTasks += opcdaGroupRuntimeItems.Count();
            }

            var tasks = new Task<bool>[countTasks];

            //описываем операцию запуска для коннектора
            var taskRuntimeConnector = new Task<bool>(() => Start(m_connector, m_tagNamesChangeSettingsInRuntime)); 

            tasks[0] = taskRuntimeConnector;
            var index = 1;

            foreach (var runtimeGroup in opcdaGroupRuntimeItems)
            {
                //описываем операцию запуска для всех групп
                var task = new Task<bool>(() => runtimeGroup.Start(m_connector, m_tagNamesChangeSettingsInRuntime));

                tasks[index] = task;
                index++;
            }

            foreach (var itask in tasks)
            {
                if (itask != null)
                {
                    itask.Start();
                    // The one-second pause after each task start spaces out the OPC channel
                    // connections; with 4 groups the 5 starts add about 5 seconds before WaitAll.
                    Thread.Sleep(1000); // Задержка для корректного подключения OPC каналов
                }
            }

            //дожидаемся запуска все групп и запуска самого коннектора
            Task.WaitAll(tasks);

            var startStatus = true;
            //проверяем результат валидации для всех задач.
            foreach (var itask in tasks)
            {
                // Every task has finished after WaitAll, so reading Result does not block here.
                bool result = itask.Result;
                if (! result)
                {
                    startStatus = result;
                    break;
                }
            }

            var time = DateTime.UtcNow;
            if (!startStatus)
            {
                m_lastWorkingStatus = new WorkingStatus(time, WorkingStatusEnum.Nonoperability);
            }
            else
            {
                m_lastWorkingStatus = new WorkingStatus(time, WorkingStatusEnum.Operability);
            }
        }

        /// <summary>
        /// Returns through refreshStatus whether any data may be refreshed: connector OR any group.
        /// With 3 groups all refusing and the connector refusing, the result is false; if one group
        /// allows refresh, it is true even when the connector refuses.
        /// </summary>
        private void GetRefreshStatus(out bool refreshStatus)
        {
            //для коннектора
            bool connectorRefresh = GetRefreshStatus();

            //для групп
            List<OPCDAGroupRuntime> opcdaGroupRuntimeItems = new List<OPCDAGroupRuntime>(GetOPCDARuntimeGroups());
            // With no groups only the connector's answer counts.
            int countGroup = opcdaGroupRuntimeItems.Count();

            if (countGroup > 0)
            {
                bool groupRefresh = true;
                int noRefreshCount = 0;
                foreach (var item in opcdaGroupRuntimeItems)
                {
                    bool isRefresh = item.GetRefreshStatus();
                    if (!isRefresh)
                    {
                        noRefreshCount++;
                    }
                }

                // groupRefresh becomes false only when every group refused; a single group that
                // allows refresh keeps it true.
                if (noRefreshCount == countGroup) //если нет ни одной группы на обновление
                {
                    groupRefresh = false;
                }

                // The non-short-circuit OR is used on two bools already computed, so no call is
                // skipped.
                refreshStatus = connectorRefresh | groupRefresh;
            }
            else
            {
                refreshStatus = connectorRefresh;
            }
        }

        /// <summary>
        /// Останавливает приобретение данных
        /// </summary>
        private void StopGroupUpdateData()
        {
            //для коннектора
            StopGroupGettingData();

            //для групп
            List<OPCDAGroupRuntime> opcdaGroupRuntimeItems = new List<OPCDAGroupRuntime>(GetOPCDARuntimeGroups());
            // Every group found under the connector stops getting data, not only those currently
            // refreshing.
            foreach (var item in opcdaGroupRuntimeItems)
            {
                item.StopGroupGettingData();
            }

            OPCClientLog.Trace.TraceData(TraceEventType.Information, 0, string.Format(Strings.OPCDAConnectorStopGettingData, m_connector.FullName));
        }

        /// <summary>
        /// Restarts data acquisition after a switch to Master: checks that data may be refreshed,
        /// queries the server and starts the groups if it is Running. It raises the status event
        /// only when the status is Nonoperability and its change time differs from the time
        /// captured on entry. It does not create the status timer.
        /// </summary>
        private void ReStartGroup()
        {
            //фиксируем последний статус перед проверкой 
            DateTime lastResult =  m_lastWorkingStatus.LastChangingTime; 

            bool isRefreshData;
            GetRefreshStatus(out isRefreshData); //проверяем можно ли обновлять данные. 

            // As in StartConnector, no refresh means status Undefined, a log entry, an event and
            // an early exit.
            if (!isRefreshData)
            {
                DateTime time = DateTime.UtcNow;
                m_lastWorkingStatus = new WorkingStatus(time, WorkingStatusEnum.Undefined);

                OPCClientLog.Trace.TraceData(TraceEventType.Information, 0, string.Format(Strings.OPCDAConnectorNotRefreshData, m_connector.FullName));

                //если проверка не удалась то выбрасываем event и уходим 
                OnWorkingStatusChanged(this);
                return;
            }

            // Проверяем состояние OPC-коннектора.                
            OPCServerStatus status = new OPCServerStatus() { ServerState = OPCServerState.None };

            try
            {
                // Проверяем состояние OPC-сервера
                status = GetOpcServerStatus();
            }
            catch (Exception exception)
            {
                SetErrorMessage(exception);

                DateTime currentDate = DateTime.UtcNow;
                m_lastWorkingStatus = new WorkingStatus(currentDate, WorkingStatusEnum.Nonoperability);
            }

            //если ошибок нет и сервер работает
            if (status.ServerState == OPCServerState.Running)
            {
                // Открываем OPC-группы
                StartGroupsTasks();
            }

            if (m_lastWorkingStatus.Value == WorkingStatusEnum.Nonoperability)
            {
                //только когда статус изменился - посылаем событие
                if (!m_lastWorkingStatus.LastChangingTime.Equals(lastResult))
                {
                    OPCClientLog.Trace.TraceData(TraceEventType.Information, 0, "Коннектор не может быть запущен.");

                    OnWorkingStatusChanged(this);
                }
            }

            OPCClientLog.Trace.TraceData(TraceEventType.Information, 0, string.Format(Strings.OPCDAConnectorReStartGroups, m_connector.FullName));
        }

        /// <summary>
        /// Возвращает коллекцию OPCDA-групп, входящих в состав данного коннектора.
        /// </summary>
        /// <returns></returns>
        private IEnumerable<OPCDAGroupRuntime> GetOPCDARuntimeGroups()
        {
            //Ищем все OPCDA-группы, находящиеся в состав данного коннектора.
            Stack<ObjectTreeNode> nodes = new Stack<ObjectTreeNode>(((ObjectTreeNode)m_connector.Owner).Nodes);
            // Depth-first walk with an explicit stack: folder nodes push their children, so groups
            // inside folders at any depth are found, while children of non-folder nodes are not
            // visited.
            while (nodes.Count > 0)
            {
                ObjectTreeNode node = nodes.Pop();
                if (node.IsFolder)
                {
                    foreach (ObjectTreeNode subnode in node.Nodes)
                    {
                        nodes.Push(subnode);
                    }
                }

                // A folder node is still checked here, so a folder that is also a tagged node with
                // a group runtime is returned too.
                ITaggedObjectTreeNode taggedNode = node as ITaggedObjectTreeNode;
                if (taggedNode != null)
                {
                    OPCDAGroupRuntime groupRuntime = taggedNode.DataAccess as OPCDAGroupRuntime;
                    if (groupRuntime != null)
                    {
                        // The method is a lazy iterator and walks the tree again on every
                        // enumeration, so callers that count and then iterate copy the result into
                        // a list first.
                        yield return groupRuntime;
                    }
                }
            }
        }

        /// <summary>
        /// Переводим коннектор в нерабочее состояние.
        /// </summary>
        public void SetStopState()
        {
            // Переводим первичный узел в нерабочее состояние.
            base.SetStopState();

            // Переводим OPC-группы в нерабочее состояние.
            foreach (OPCDAGroupRuntime group in GetOPCDARuntimeGroups())
            {
                // Each group is put into the stop state after the connector's primary node.
                group.SetStopState();
            }
        }

        /// <summary>
        /// Создает в памяти поток, который через определенный период времени проверяет состояние сервера 
        /// и обновляет данные, полученные из OPC-сервера.
        /// </summary>
        private void InitWorkingStatusTimer()
        {
            // The lock keeps two callers from each creating a timer; when one already exists, only
            // the times below are reset.
            lock (m_workingStatusSyncObject)
            {
                if (m_workingStatusTimerThread == null)
                {
                    // Обнуляем время последней проверки состояния рабочего состояния сервера.
                    m_lastStatusTime = DateTime.MinValue;

                    // Создаем поток, который будет проверять состояние сервера через определенный промежуток времени
                    string name = $"Ralvatix.ObjectModel.ProjectManaging.Project.OPCDAConnectorWorkingStatusTimerThread[{m_connector.Name}]";

                    // The period is WorkingStatusPeriod seconds, 30 000 ms with the current value.
                    m_workingStatusTimerThread = new TimerThread(0, WorkingStatusPeriod * 1000, name); //< Преобразовываем в миллисекунды
                    m_workingStatusTimerThread.Tick += OnWorkingStatusTimerThreadTick;
                    m_workingStatusTimerThread.Start();
                }
            }

            // Setting both times to now means the first server poll happens once at least
            // WorkingStatusPeriod seconds have passed, and the first tag revalidation once the
            // minutes part of the elapsed time reaches ValidateTagsPeriod.
            m_lastStatusTime = DateTime.UtcNow;
            m_lastValidateTime = DateTime.UtcNow;
        }

        /// <summary>
        /// Each tick polls the server when at least WorkingStatusPeriod seconds have passed, stores
        /// Operability or Nonoperability and always raises the status event after a poll. While the
        /// reservation status is Undefined it also revalidates tags when due. Any exception is
        /// logged and swallowed so the timer thread keeps running.
        /// </summary>
        private void OnWorkingStatusTimerThreadTick(object sender, EventArgs e)
        {
            try
            {
                DateTime now = DateTime.UtcNow;
                // If GetOpcServerStatus throws, m_lastStatusTime is not updated, so the next tick
                // polls again.
                if( Math.Abs((now - m_lastStatusTime).TotalSeconds)  >= WorkingStatusPeriod)
                {
                    //Определяем состояние поключения коннектора
                    var queryStatus = GetOpcServerStatus();
                    if (queryStatus.ServerState == OPCServerState.Running)
                    {
                        m_lastWorkingStatus = new WorkingStatus(now, WorkingStatusEnum.Operability);
                        m_lastStatusTime = now;
                    }
                    else
                    {
                        m_lastWorkingStatus = new WorkingStatus(now, WorkingStatusEnum.Nonoperability);
                        m_lastStatusTime = now;

                        OPCClientLog.Trace.TraceData(TraceEventType.Information, 0,
                                             string.Format(Strings.OPCDAConnectorNonoperability,
                                                          m_connector.FullName));

                    }

                    //выбрасываем событие
                    OnWorkingStatusChanged(this);
                }

                //если коннектор работает - необходимо периодически проверять конфигурацию
                //после рестарта все приходит с конфигурацией - проверка не требуется 
                if (ReservationStatus == ServerStatusEnum.Undefined)
                {
                    //Определяем поключения коннектора
                    if (Math.Abs((now - m_lastValidateTime).Minutes)  >= ValidateTagsPeriod)
                    {
                        OPCClientLog.Trace.TraceData(TraceEventType.Information, 0,
                                        string.Format(Strings.ValidateConnectorTags,
                                                    m_connector.FullName));

                        // ValidateConnectorTags already sets Nonoperability on failure; the status
                        // is set again here with the tick time and logged, but no event is raised.
                        if (! ValidateConnectorTags()) //проверяем конфигурацию в нероходе в НО
                        {
                            m_lastWorkingStatus = new WorkingStatus(now, WorkingStatusEnum.Nonoperability);

                            OPCClientLog.Trace.TraceData(TraceEventType.Information, 0,
                                                         string.Format(Strings.OPCDAConnectorNonoperability,
                                                                     m_connector.FullName));
                        }

                        m_lastValidateTime = now;
                    }
                }
            }
            catch (Exception exception)
            {
                OPCClientLog.Trace.TraceData(TraceEventType.Error, 0, exception);
            }
        }

        /// <summary>
        /// Проверяет работоспособность сервера.
        /// </summary>
        private OPCServerStatus GetOpcServerStatus()
        {
            OPCServerStatus status;

            // The server id wins when it is not Guid.Empty; otherwise the program id from the
            // connector's server name is used to reach the server on m_connector.Computer.
            OPCServerInfo currentServer = new OPCServerInfo(m_connector.ServerId, m_connector.ServerName, string.Empty);

            Guid guid = currentServer.Id;
            if (!guid.Equals(Guid.Empty))
            {
                // The OPCServer instance is disposed right after the single status query, so each
                // check opens a new connection; exceptions go to the caller.
                using (OPCServer server = new OPCServer(currentServer.Id, m_connector.Computer))
                {
                    status = server.QueryStatus();
                }
            }
            else
            {
                using (OPCServer server = new OPCServer(currentServer.ProgramId, m_connector.Computer))
                {
                    status = server.QueryStatus();
                }
            }

            return status;
        }

        /// <summary>
        /// Уничтожаем таймер, проверки состояния сервера.
        /// </summary>
        private void DisposeWorkingStatusTimer()
        {
            // Setting the field to null lets a later InitWorkingStatusTimer create a new timer.
            if (m_workingStatusTimerThread != null)
            {
                m_workingStatusTimerThread.Dispose();
                m_workingStatusTimerThread = null;
            }
        }
        #endregion

        #region IWorkingStatusAccess interface implementation

        /// <summary>
        /// Выдает текущее состояние коннектора 
        /// </summary>
        /// <returns></returns>
        public override WorkingStatus GetCurrentStatus()
        {
            return m_lastWorkingStatus;
        }

        /// <summary>
        /// Always true: the connector reports a working status through GetCurrentStatus.
        /// </summary>
        public override bool IsUseWorkingStatus()
        {
            return true;
        }

        #endregion

        #region IDataAccess interface implementation

        /// <summary>
        /// Обработчик события изменения состояния сервера резервирования.
        /// </summary>
        /// <param name="sender">Источник события</param>
        /// <param name="eventArgs">Параметры для события изменения состояния сервера резервирования</param>
        private void ChangeServerStatus(object sender, EventArgs eventArgs)
        {

            // Master restarts acquisition, Slave stops it, and any other status, such as
            // Undefined, changes nothing here.
            if (ReservationStatus == ServerStatusEnum.Master) //не резервированный
            {
                ReStartGroup();
            }

            if (ReservationStatus == ServerStatusEnum.Slave) //Нет работоспособности - остановка приобретения данных
            {
                StopGroupUpdateData();
            }
        }

        /// <summary>
        /// Получение новых данных из OPC-сервера по тэгам 
        /// </summary>
        /// <param name="objectFullName">Объект который запрашивает данные</param>
        /// <param name="tagsName">Имена тэгов по которым запрашиваются данные</param>
        /// <param name="attributeValues">Данные полученные из OPC-сервера по тэгам</param>
        public override void GetNewData(string objectFullName, List<string> tagsName, out List<TagAttributeValues> attributeValues)
        {
            // Stays an empty list when no owner matches, so the logged count is 0.
            attributeValues = new List<TagAttributeValues>();
            if (CheckOwnerNameInternal(objectFullName)) //для коннектора
            {
                GetNewDataInternal(tagsName, out attributeValues);
            }
            else
            {
                // Every matching group writes into attributeValues, so when more than one group
                // matches, the values of the last match in tree order are returned.
                foreach (var group in GetOPCDARuntimeGroups()) //для группы
                {
                    if (group.CheckOwnerNameInternal(objectFullName))
                    {
                        group.GetNewDataInternal(tagsName, out attributeValues);
                    }
                }
            }

            OPCClientLog.Trace.TraceData(TraceEventType.Information, 0, string.Format(Strings.OPCDAConnectorGettingData, 
                                                                                      attributeValues.Count));
        }

        /// <summary>
        /// Получение данных по изменению тегов
        /// </summary>
        /// <param name="listHashes">список изменений тегов</param>
        public override void GetItemsHashCodes(out List<ObjectItemsHashCodes> listHashes)
        {
            // Entries are added connector first, then groups in tree order, and only when they
            // hold at least one hash code, so an empty list means no changes.
            listHashes = new List<ObjectItemsHashCodes>();

            ObjectItemsHashCodes connectorItemsHash;
            GetItemsHashCodesInternal(out connectorItemsHash, m_tagNamesChangeSettingsInRuntime);

            if(connectorItemsHash.ItemsHashCodesDictionary.Count > 0)
            {
                listHashes.Add(connectorItemsHash);
            }

            foreach (var itemsGroup in GetOPCDARuntimeGroups()) //для группы
            {
                ObjectItemsHashCodes groupItemsHash;
                itemsGroup.GetItemsHashCodesInternal(out groupItemsHash, m_tagNamesChangeSettingsInRuntime);

                if(groupItemsHash.ItemsHashCodesDictionary.Count > 0)
                {
                    listHashes.Add(groupItemsHash);
                }
            }
        }

        #endregion

        #region IGroupBinding interface implementation

        /// <summary>
        /// Проверяет является ли переданный объект текущим (коннектора или группы)
        /// </summary>
        /// <param name="ownerName"></param>
        /// <returns></returns>
        public override bool CheckOwner(string ownerName)
        {
            // True when the name belongs to the connector or to any group beneath it; the group
            // search stops at the first match.
            if (CheckOwnerNameInternal(ownerName)) //для коннектора
            {
                return true;
            }

            foreach (var itemsGroup in GetOPCDARuntimeGroups()) //для группы
            {
                if(itemsGroup.CheckOwnerNameInternal(ownerName))
                {
                    return true;
                }
            }

            return false;
        }

        #endregion

    }
}
