/*
 * Pools one reserve history client per server id and computer name, and serves history reads on a
 * reserve (slave) node by asking the reservation history service for values held on the master.
 * AddReader gets or creates the pooled client under the static map's lock, registers a
 * ReserveOPCHDAClientReader, and gives it a ReserveOPCHDAClientReaderHelper. Callers then read
 * through reader, helper and client, and the client runs each of its InThread steps on its own
 * worker thread through Invoke. A timer periodically re-queries the master for the server's
 * status, and that flag gates every read. Disposing a reader detaches its helper and cancels its
 * transactions through the callback; once a client's last reader is gone, the client leaves the
 * map and its threads are disposed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Diagnostics;
using Ralvatix.Tools;
using Ralvatix.Tools.Synchronization;
using Ralvatix.Clients.OPCClient;
using Ralvatix.Clients.OPCHDAClient;
using Ralvatix.Clients.OPCHDAClient.SharedClient;
using Ralvatix.ObjectModel.ReservationManaging;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.OPCHDAConnector.ReserveSharedClient;

namespace Ralvatix.ObjectModel.OPCHDAConnector.ReserveSharedClient
{
    /// <summary>
    /// Instances are created only through AddReader and stay in Clients until their last reader is
    /// removed. m_serverStatus and m_lastCheckServerTime are touched only by code invoked on
    /// m_serverThread, while SyncInner guards the values that are set from caller threads.
    /// </summary>
    public sealed class ReserveOPCHDAClient
    {
        /// <summary>
        /// Passed to the timer together with Period, in milliseconds: 1 s and 60 s. OnTimerInThread
        /// checks only once CheckPeriod has passed, so a check can happen at most once per timer
        /// tick.
        /// </summary>
        const int DueTime = 1000;
        const int Period = 1000 * 60;
        
        /// <summary>
        /// Keyed by (server id, computer name). Its SyncRoot is held for every lookup, insert and
        /// removal, and also while a new client makes its first status query and while readers are
        /// added to or removed from a client, so these steps are serialized across all servers.
        /// </summary>
        static readonly Dictionary<KeyValuePair<Guid, string>, ReserveOPCHDAClient> Clients
            = new Dictionary<KeyValuePair<Guid, string>, ReserveOPCHDAClient>();

        readonly Guid m_serverId;
        readonly string m_computerName;
        /// <summary>
        /// Milliseconds between status checks. It starts from the first reader's value, and
        /// AddReader only ever lowers it.
        /// </summary>
        long m_checkPeriod;
        /// <summary>
        /// Each AddReader call overwrites this with its reader's value, or with 1 when that value
        /// is zero.
        /// </summary>
        int m_attemptsToReinit;
        /// <summary>
        /// Time of the last status check attempt. It starts at construction, so the first timer
        /// check waits at least one full CheckPeriod.
        /// </summary>
        DateTime m_lastCheckServerTime = DateTime.UtcNow;
        
        /// <summary>
        /// Holds what the last successful status query returned. It stays false until a query
        /// succeeds, and it keeps its value when a periodic query throws. Both read paths test it.
        /// </summary>
        bool m_serverStatus;
        /// <summary>
        /// Changed only on the worker inside the Clients lock. When a removal leaves it empty, the
        /// client is taken out of Clients and stopped.
        /// </summary>
        readonly List<ReserveOPCHDAClientReader> m_clientReaders = new List<ReserveOPCHDAClientReader>();

        /// <summary>
        /// Every piece of code that reads or writes m_serverStatus runs through this worker's
        /// Invoke.
        /// </summary>
        readonly WorkerThread m_serverThread;
        /// <summary>
        /// OnTimer forwards each Tick to m_serverThread.
        /// </summary>
        readonly TimerThread m_timerThread;
        bool m_isRemoving;

        /// <summary>
        /// Guards CheckPeriod, AttemptsToReinit and IsRemoving, which caller threads write and the
        /// worker thread reads.
        /// </summary>
        readonly object SyncInner = new object();

        /// <summary>
        /// Called only from AddReader while the Clients lock is held. The first status query runs
        /// before the timer starts. If that step throws out of Invoke, the worker is disposed and
        /// the exception leaves the constructor, so AddReader never stores a half-built client.
        /// </summary>
        private ReserveOPCHDAClient(Guid serverId, string computerName, long serverCheckPeriod, int serverAttemptsToReinitialize)
        {
            m_serverId = serverId;
            m_computerName = computerName;
            m_checkPeriod = serverCheckPeriod;
            m_attemptsToReinit = serverAttemptsToReinitialize;
            //Создаем 2 потока
            m_timerThread = new TimerThread(DueTime, Period, "ReserveOPCHDAServerTimer" + serverId + computerName);
            m_timerThread.Tick += OnTimer;
            m_serverThread = new WorkerThread("ReserveOPCHDAServer" + serverId + computerName);
            try
            {
                //Выполняем соединение с сервером
                m_serverThread.Invoke(new SimpleAction(() => ConnectoToServerInThread()));
            }
            catch
            {
                m_serverThread.Dispose();
                throw;
            }

            m_timerThread.Start();

            if (OPCHDAClientLog.Trace.Switch.ShouldTrace(TraceEventType.Information))
            {
                OPCHDAClientLog.Trace.TraceData(TraceEventType.Information, 0,
                    string.Format("ReserveOPCHDA Клиент - создано новое подключение к серверу {0}", FormatServerName()));
            }
        }

        /// <summary>
        /// Locked because AddReader sets it on the caller's thread while OnTimerInThread reads it
        /// on the worker.
        /// </summary>
        long CheckPeriod
        {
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
        /// Locked like CheckPeriod; AddReader overwrites it for every new reader.
        /// </summary>
        int AttemptsToReinit
        {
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
        /// RemoveReader sets and clears it around helper teardown, and OnTimerInThread reads it.
        /// </summary>
        bool IsRemoving
        {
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
        /// result starts as true and the branch only assigns true again, so the answer is true
        /// whether or not a client is pooled for the key. The lookup only takes and releases the
        /// Clients lock.
        /// </summary>
        public static bool IsAsyncSupported(Guid serverId, string computerName)
        {
            bool result = true;

                lock (((ICollection)Clients).SyncRoot)
                {
                    ReserveOPCHDAClient client;
                    KeyValuePair<Guid, string> key = new KeyValuePair<Guid, string>(serverId, computerName);
                    if (Clients.TryGetValue(key, out client))
                    {
                        if (client != null)
                        {
                            result = true;
                        }
                    }
                }

            return result;

        }
        // Запускает листенер.
        void Start()
        {
            // Called at the end of every AddReader call, including for a client whose constructor
            // has already started the timer.
            m_timerThread.Start();
        }

        /// <summary>
        /// Entry point for readers. Example: two readers for the same id and computer with periods
        /// 60000 and 30000 share one client whose CheckPeriod ends at 30000. A third reader with
        /// 120000 leaves it at 30000.
        /// </summary>
        public static ReserveOPCHDAClientReader AddReader(ReserveOPCHDAClientReaderData data)
        {
            ReserveOPCHDAClient client;
            ReserveOPCHDAClientReader clientReader = null;
            // В каждом потоке работает свое подключение к
            // Соответствующему серверу
            lock (((ICollection)Clients).SyncRoot)
            {
                // Если подключения к этому серверу еще нет, создаем его
                KeyValuePair<Guid, string> key = new KeyValuePair<Guid, string>(data.ServerId, data.ComputerName);
                // Creating the client runs the first status query, so the Clients lock is held
                // through that call.
                if (!Clients.TryGetValue(key, out client))
                {
                    client = new ReserveOPCHDAClient(data.ServerId, data.ComputerName,
                        data.ServerCheckPeriod, data.AttemptsToReinitialize);
                    Clients[key] = client;
                }

                // Adding to m_clientReaders inside the Clients lock keeps the list consistent with
                // the Count check in RemoveReader, which holds the same lock.
                client.m_serverThread.Invoke(new SimpleAction(() =>
                {
                    clientReader = client.AddClientReaderInThread(data);
                }));
            }
            // Проверки
            if (client.CheckPeriod > data.ServerCheckPeriod)
            {
                client.CheckPeriod = data.ServerCheckPeriod;
            }
            // A zero from the caller is stored as 1, and the latest reader's value replaces any
            // earlier one.
            client.AttemptsToReinit = data.AttemptsToReinitialize == 0 ? 1 : data.AttemptsToReinitialize;

            ItemAddResult[] addResultParameter = null;
            try
            {
                // Runs outside the Clients lock. With isThrowOnError true, a failure has already
                // been passed to the callback's OnError by the time it is rethrown here.
                client.m_serverThread.Invoke(new SimpleAction(() => client.IntializeClientReaderInThread(
                   clientReader, out addResultParameter, true)));
            }
            catch (Exception)
            {
                // Dispose goes through RemoveReader, so the failed reader is unregistered. If it
                // was the client's only reader, the client is taken out of Clients and stopped.
                clientReader.Dispose();
                throw;
            }

            // Вызов коллбэка с результатами асинхронного добаления тегов
            if (data.Callback != null && addResultParameter != null)
            {
                // A failed initialization rethrows above, so reaching this point means
                // addResultParameter holds one entry per item.
                data.Callback.OnItemsAdded(addResultParameter);
            }

            // Запускаем подключение
            client.Start();
            
            return clientReader;
        }

        /// <summary>
        /// Detaches and disposes the reader's helper, then unregisters the reader. The client is
        /// stopped only after it is out of the map and the lock is released, so a later AddReader
        /// for the same key builds a fresh client.
        /// </summary>
        internal void RemoveReader(ReserveOPCHDAClientReader clientReader)
        {
            // While set, timer ticks skip the server check for this client.
            IsRemoving = true;
            try
            {
                m_serverThread.Invoke(new SimpleAction(() => DisposeClientReaderInThread(clientReader)));
            }
            finally
            {
                // Cleared in finally so that a failed teardown does not leave status checks
                // disabled.
                IsRemoving = false;
            }
            bool isToRemove;

            lock (((ICollection)Clients).SyncRoot)
            {
                m_serverThread.Invoke(new SimpleAction(() => RemoveClientReaderInThread(clientReader)));
                // Count is read on the caller thread, but every change to the list happens inside
                // this same lock.
                isToRemove = m_clientReaders.Count == 0;
                if (isToRemove)
                {
                    Clients.Remove(new KeyValuePair<Guid, string>(m_serverId, m_computerName));
                }

            }

            if (isToRemove)
            {
                Stop();
            }
        }

        // вызов этих методов заставляет выполняться код в потоке m_serverThread
        internal AttributeValue[] ReadRaw(Guid historyOwnerId, ReserveOPCHDAClientReaderData data, 
            DateTime startTime, DateTime endTime, int numberOfValues, bool bounds)
        {
            // Invoke runs the read on m_serverThread, and the lambda stores its return value here
            // for the caller.
            AttributeValue[] result = null;
            m_serverThread.Invoke(new SimpleAction(() =>
                {
                    result = ReadRawInThread(historyOwnerId, data, startTime, endTime, numberOfValues, bounds);
                }));
            return result;
        }

        /// <summary>
        /// Reads only the first item of data.Items. The callback must be a
        /// ReserveHistorySyncReader, otherwise the cast throws. When this server is not the slave
        /// or the last status check failed, it returns an empty array rather than null.
        /// </summary>
        AttributeValue[] ReadRawInThread(Guid historyOwnerId, ReserveOPCHDAClientReaderData data, DateTime startTime, 
                DateTime endTime, int numberOfValues, bool bounds)
        {
            // Timing is measured only when Start tracing is on; otherwise the Stop trace prints 0
            // ms.
            Stopwatch stopwatch = null;
            // Выодим информацию на уровне отладки
            if (OPCHDAClientLog.Trace.Switch.ShouldTrace(TraceEventType.Start))
            {
                OPCHDAClientLog.Trace.TraceData(TraceEventType.Start, 0,
                                        string.Format("Reserve OPCHDA Клиент - синхронное чтение, start: {0}, end: {1}, num: {2}, bounds: {3} {4}", 
                                        startTime, endTime, numberOfValues, bounds, FormatItemIds(data.Items)));
                stopwatch = new Stopwatch();
                stopwatch.Start();
            }

            try
            {
                List<AttributeValue> values = new List<AttributeValue>();
                // Делаем синхронное чтение
                if (ReservationStatus == ServerStatusEnum.Slave && m_serverStatus)
                {
                    // The tag sent to the history service is built from the owner connector's full
                    // name, the first item's id, the fixed attribute "Value" and historyOwnerId.
                    IReservationHistoryValues host = (IReservationHistoryValues)Project.Instance.GetService(typeof(IReservationHistoryValues));
                    HistoryTagInfo tagInfo = new HistoryTagInfo(
                        ((ReserveHistorySyncReader)data.Callback).Owner.Connector.FullName,
                        data.Items[0].ItemId, "Value", historyOwnerId);
                    values = host.QueryHistoryValues(tagInfo, startTime, endTime,
                                               numberOfValues, bounds);
                }
                // Выодим информацию на уровне отладки
                if (OPCHDAClientLog.Trace.Switch.ShouldTrace(TraceEventType.Stop))
                {
                    if (stopwatch != null)
                    {
                        stopwatch.Stop();
                    }
                    // FormatItemIdsAndResult pairs items with values by index, so with one item
                    // only the first returned value appears in this trace.
                    OPCHDAClientLog.Trace.TraceData(TraceEventType.Stop, 0,
                        string.Format("OPCHDA Клиент - синхронное чтение завершено {5} мс, start: {0}, end: {1}, num: {2}, bounds: {3} {4}", 
                        startTime, endTime, numberOfValues, bounds, 
                        FormatItemIdsAndResult(data.Items, values.ToArray()),
                        stopwatch != null ? stopwatch.ElapsedMilliseconds : 0));
                }

                return values.ToArray();
            }
            catch (Exception e)
            {
                if (OPCHDAClientLog.Trace.Switch.ShouldTrace(TraceEventType.Error))
                {
                    OPCHDAClientLog.Trace.TraceData(TraceEventType.Error, 0, new OPCException(
                        string.Format("OPCHDA Клиент c основного сервера - ошибка запуска синхронного чтения, start: {0}, end: {1}, num: {2}, bounds: {3} {4}",
                        startTime, endTime, numberOfValues, bounds, FormatItemIds(data.Items)), e));
                }
                // Failures from the service call or the callback cast are traced at Error level
                // and rethrown to the code that invoked this method.
                throw;
            }
        }

        // вызов этих методов заставляет выполняться код в потоке m_serverThread
        internal bool ReadRaw(Guid historyOwnerId, ReserveOPCHDAClientReaderData data, int transactionId,
                DateTime startTime, DateTime endTime, int numberOfValues, bool bounds,
                out int cancelId, out int[] errors)
        {
            // Out parameters cannot be captured by a lambda, so the worker writes into these
            // locals, which are copied to the out parameters after Invoke returns.
            bool result = false;
            int cancelIdParameter = 0;
            int[] errorsParameter = null;
            m_serverThread.Invoke(new SimpleAction(() =>
                {
                    result = ReadRawInThread(historyOwnerId, data, transactionId, startTime, endTime,
                                numberOfValues, bounds, out cancelIdParameter, out errorsParameter);
                })
            );
            cancelId = cancelIdParameter;
            errors = errorsParameter;
            return result;
        }

        internal bool CancelTransaction(ReserveOPCHDAClientReaderData data, int cancelId)
        {
            bool result = false;
            // Runs CancelTransactionInThread on the worker and passes its answer back unchanged.
            m_serverThread.Invoke(new SimpleAction(() =>
                {
                    result = CancelTransactionInThread(data, cancelId);
                })
            );
            return result;
        }

        /// <summary>
        /// Example: id G with computer name HOST gives 'G'(HOST); with a null or empty name it
        /// gives only 'G'.
        /// </summary>
        internal string FormatServerName()
        {
            if (!string.IsNullOrEmpty(m_computerName))
            {
                return string.Format("'{0}'({1})", m_serverId, m_computerName);
            }
            return string.Format("'{0}'", m_serverId);
        }

        /// <summary>
        /// Uses the same server prefix as FormatServerName, then ", теги" and each id in quotes.
        /// Ids A and B give 'G'(HOST), теги 'A' 'B'.
        /// </summary>
        internal string FormatItemIds(string[] itemIds)
        {
            StringBuilder ptd = new StringBuilder();
            ptd.Append(string.IsNullOrEmpty(m_computerName) ?
                string.Format("'{0}'", m_serverId) : string.Format("'{0}'({1})", m_serverId, m_computerName));
            ptd.Append(", теги");
            foreach (string itemId in itemIds)
            {
                ptd.Append(" '");
                ptd.Append(itemId);
                ptd.Append("'");
            }
            return ptd.ToString();
        }

        /// <summary>
        /// Overload for items, writing each ItemId in the same layout.
        /// </summary>
        public string FormatItemIds(ItemToAdd[] items)
        {
            StringBuilder ptd = new StringBuilder();
            ptd.Append(string.IsNullOrEmpty(m_computerName) ?
                string.Format("'{0}'", m_serverId) : string.Format("'{0}'({1})", m_serverId, m_computerName));
            ptd.Append(", теги");
            foreach (ItemToAdd item in items)
            {
                ptd.Append(" '");
                ptd.Append(item.ItemId);
                ptd.Append("'");
            }
            return ptd.ToString();
        }

        /// <summary>
        /// Pairs items and values by index and stops at the shorter array. Two items and five
        /// values give two "| 'id', value" entries.
        /// </summary>
        public string FormatItemIdsAndResult(ItemToAdd[] items, AttributeValue[] result)
        {
            StringBuilder ptd = new StringBuilder();
            ptd.Append(string.IsNullOrEmpty(m_computerName) ?
                string.Format("'{0}'", m_serverId) : string.Format("'{0}'({1})", m_serverId, m_computerName));
            ptd.Append(", теги ");
            for (int i = 0; i < items.Length && i < result.Length; i++)
            {
                ptd.AppendFormat("| '{0}', {1}", items[i].ItemId, result[i].ToString());
            }
            return ptd.ToString();
        }

        // Метод, слушающий сообщения
        void OnTimer(object sender, EventArgs e)
        {
            // Hands each tick to m_serverThread, so the status check runs on the same thread as
            // the reads and reader setup that use m_serverStatus.
            m_serverThread.Invoke(new SimpleAction(OnTimerInThread));
        }

        // Отключаемся от сервера
        void Stop()
        {
            // Выодим информацию на уровне отладки
            if (OPCHDAClientLog.Trace.Switch.ShouldTrace(TraceEventType.Information))
            {
                OPCHDAClientLog.Trace.TraceData(TraceEventType.Information, 0,
                    string.Format("Reserve OPCHDA Клиент - отключение от сервера {0}", FormatServerName()));
            }

            // The timer is disposed before the worker that its ticks are forwarded to.
            m_timerThread.Dispose();
            m_serverThread.Dispose();
        }

        void OnTimerInThread()
        {
            // Example, if ticks come every 60 s and CheckPeriod is 90000: at 61 s the elapsed time
            // is under the period; at 121 s a check runs; at 181 s only 60000 ms have passed.
            // Checks therefore fall every 120 s. Math.Abs makes a backward clock change count as
            // elapsed time.
            if (Math.Abs((DateTime.UtcNow - m_lastCheckServerTime).TotalMilliseconds) > CheckPeriod)
            {
                // The time is recorded even when the check is skipped during a removal, so the
                // next attempt waits another full period.
                m_lastCheckServerTime = DateTime.UtcNow;
                if (!IsRemoving)
                {
                    CheckServerInThread();
                }
            }
        }

        /// <summary>
        /// Queries status only when this server is the slave, the side that asks the master. Otherwise m_serverStatus stays false
        /// and reads return nothing until a timer check succeeds.
        /// </summary>
        void ConnectoToServerInThread()
        {
            // Если сторона заказчика, то проверяем, что сервер доступен для соединения
            if (ReservationStatus == ServerStatusEnum.Slave)
            {
                Stopwatch stopwatch = null;
                // Выодим информацию на уровне отладки
                if (OPCHDAClientLog.Trace.Switch.ShouldTrace(TraceEventType.Start))
                {
                    OPCHDAClientLog.Trace.TraceData(TraceEventType.Start, 0,
                        string.Format("Reserve OPCHDA Клиент - соединение с сервером {0}", FormatServerName()));
                    stopwatch = new Stopwatch();
                    stopwatch.Start();
                }

                try
                {
                    IReservationHistoryValues host = (IReservationHistoryValues)Project.Instance.GetService(typeof(IReservationHistoryValues));
                    // Runs inside the constructor, which itself runs under the Clients lock, so a
                    // slow answer also delays other servers' AddReader and RemoveReader calls.
                    m_serverStatus = host.QueryOPCHDAServerStatus(m_serverId, m_computerName);
                    // Выодим информацию на уровне отладки
                    if (OPCHDAClientLog.Trace.Switch.ShouldTrace(TraceEventType.Stop))
                    {
                        if (stopwatch != null)
                        {
                            stopwatch.Stop();
                        }
                        OPCHDAClientLog.Trace.TraceData(TraceEventType.Stop, 0,
                            string.Format("Reserve OPCHDA Клиент - соединение с сервером завершено, {1} мс {0}", 
                                FormatServerName(), stopwatch != null ? stopwatch.ElapsedMilliseconds : 0));
                    }
                }

                catch (Exception e)
                {
                    if (OPCHDAClientLog.Trace.Switch.ShouldTrace(TraceEventType.Error))
                    {
                        OPCHDAClientLog.Trace.TraceData(TraceEventType.Error, 0,
                            new OPCException(string.Format("Reserve OPCHDA Клиент - ошибка соединения с сервером {0}",
                                    FormatServerName()), e));
                    }
                    // Rethrown, unlike in CheckServerInThread, so a failed first query stops the
                    // client from being created.
                    throw;
                }
            }
        }

        /// <summary>
        /// Runs whatever the reservation status is, unlike the first query. When the query throws,
        /// m_serverStatus keeps its previous value and the error is traced only at Information
        /// level.
        /// </summary>
        void CheckServerInThread()
        {
            // Timing is measured only when both Verbose and Start tracing are enabled.
            Stopwatch stopwatch = null;
            // Output debug info.
            if (OPCHDAClientLog.Trace.Switch.ShouldTrace(TraceEventType.Verbose) &&
                OPCHDAClientLog.Trace.Switch.ShouldTrace(TraceEventType.Start))
            {
                OPCHDAClientLog.Trace.TraceData(TraceEventType.Start, 0,
                    string.Format("ReserveOPCHDA Клиент - проверка существования сервера {0} на основном сервере", FormatServerName()));
                stopwatch = new Stopwatch();
                stopwatch.Start();
            }

            try
            {
                // Запрашиваем состояние сервера на основном сервере
                IReservationHistoryValues host = (IReservationHistoryValues)Project.Instance.GetService(typeof(IReservationHistoryValues));
                m_serverStatus = host.QueryOPCHDAServerStatus(m_serverId, m_computerName);
            }
            catch (Exception e)
            {
                if (OPCHDAClientLog.Trace.Switch.ShouldTrace(TraceEventType.Information))
                {
                    OPCHDAClientLog.Trace.TraceData(TraceEventType.Information, 0, new OPCException(
                        string.Format("Reserve OPCHDA Клиент - ошибка соединения с основным сервером {0}",
                        FormatServerName()), e));
                }
            }

            // Output debug info.
            if (OPCHDAClientLog.Trace.Switch.ShouldTrace(TraceEventType.Verbose) &&
                OPCHDAClientLog.Trace.Switch.ShouldTrace(TraceEventType.Stop))
            {
                if (stopwatch != null)
                {
                    stopwatch.Stop();
                }
                OPCHDAClientLog.Trace.TraceData(TraceEventType.Stop, 0,
                    string.Format("Reserve OPCHDA Клиент - проверка существования сервера завершена, {1} мс  {0}", 
                            FormatServerName(), stopwatch != null ? stopwatch.ElapsedMilliseconds : 0));
            }
        }

        /// <summary>
        /// The new reader has no helper until IntializeClientReaderInThread runs, so reads through
        /// it return null or false until then.
        /// </summary>
        ReserveOPCHDAClientReader AddClientReaderInThread(ReserveOPCHDAClientReaderData data)
        {
            var reader = new ReserveOPCHDAClientReader(this, data);
            m_clientReaders.Add(reader);
            return reader;
        }

        void RemoveClientReaderInThread(ReserveOPCHDAClientReader clientReader)
        {
            m_clientReaders.Remove(clientReader);
        }

        /// <summary>
        /// Swaps a new helper into the reader and disposes the one it replaces. On failure the
        /// reader is left with no helper, the callback's OnError receives the exception, and the
        /// exception is rethrown only when isThrowOnError is set, which AddReader always does.
        /// </summary>
        void IntializeClientReaderInThread(ReserveOPCHDAClientReader clientReader,
                out ItemAddResult[] addResult, bool isThrowOnError)
        {
            addResult = null;
            ReserveOPCHDAClientReaderHelper oldHelper;
            try
            {
                clientReader.Initialize(CreateReaderHelperInThread(clientReader.Data, out addResult), out oldHelper);
                if (oldHelper != null)
                {
                    DisposeHelperInThread(oldHelper);
                }
            }
            catch (Exception ex)
            {
                // Clears the helper so that reads through this reader return null or false instead
                // of reaching the old one.
                clientReader.Initialize(null, out oldHelper);
                if (clientReader.Data.Callback != null)
                {
                    clientReader.Data.Callback.OnError(ex);
                }
                if (oldHelper != null)
                {
                    DisposeHelperInThread(oldHelper);
                }
                if (isThrowOnError)
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Detaches the helper first, so reads on the reader see null, then cancels the helper's
        /// transactions.
        /// </summary>
        void DisposeClientReaderInThread(ReserveOPCHDAClientReader clientReader)
        {
            ReserveOPCHDAClientReaderHelper oldHelper;
            clientReader.Initialize(null, out oldHelper);
            DisposeHelperInThread(oldHelper);
        }

        /// <summary>
        /// Requires data.Items to be non-null. Each add result carries only the item's id, and all
        /// its other fields keep their defaults. The helper only stores the client and the data, so
        /// nothing is contacted here.
        /// </summary>
        ReserveOPCHDAClientReaderHelper CreateReaderHelperInThread(ReserveOPCHDAClientReaderData data,
                out ItemAddResult[] addResult)
        {
            string[] itemIds = new string[data.Items.Length];
            for (int i = 0; i < itemIds.Length; i++)
            {
                itemIds[i] = data.Items[i].ItemId;
            }

            addResult = new ItemAddResult[data.Items.Length];
            for (int i = 0; i < data.Items.Length; i++)
            {
                ItemAddResult result = new ItemAddResult();
                result.ItemId = data.Items[i].ItemId;
                addResult[i] = result;
            }
            return new ReserveOPCHDAClientReaderHelper(this, data);
        }

        /// <summary>
        /// A null helper is allowed, as after a failed initialization; in that case only the traces
        /// are written.
        /// </summary>
        void DisposeHelperInThread(ReserveOPCHDAClientReaderHelper helper)
        {
            Stopwatch stopwatch = null;
            // Выодим информацию на уровне отладки
            if (OPCHDAClientLog.Trace.Switch.ShouldTrace(TraceEventType.Start))
            {
                OPCHDAClientLog.Trace.TraceData(TraceEventType.Start, 0,
                    string.Format("Reserve OPCHDA Клиент - удаление серверных объектов чтения {0}", FormatServerName()));
                stopwatch = new Stopwatch();
                stopwatch.Start();
            }

            if (helper != null)
            {
                // Cancellation is passed to the reader's callback through the helper.
                helper.CancelAllTransactions();
            }
            // Выодим информацию на уровне отладки
            if (OPCHDAClientLog.Trace.Switch.ShouldTrace(TraceEventType.Stop))
            {
                if (stopwatch != null)
                {
                    stopwatch.Stop();
                }
                OPCHDAClientLog.Trace.TraceData(TraceEventType.Stop, 0,
                    string.Format("Reserve OPCHDA Клиент -  удаление серверных объектов чтения, {1} мс {0}", 
                            FormatServerName(), stopwatch != null ? stopwatch.ElapsedMilliseconds : 0));
            }
        }

        /// <summary>
        /// Read by both read paths and by the first status query. Any status other than Slave,
        /// including Undefined when reservation is off, means reads deliver no values.
        /// </summary>
        internal ServerStatusEnum ReservationStatus
        {
            get
            {
                Project project = Project.Instance;
                // Если резервирование не поддерживается, работаем в локальном режиме
                if (project.IsReservationSupport){
                    return project.GetResevationStatus();
                }
                // Резервирование не поддерживается
                return ServerStatusEnum.Undefined;
            }
        }

        /// <summary>
        /// Returns false only when the last status check failed. In every other case it returns
        /// true, even if nothing was read or the server is not the slave. Values are delivered
        /// through the callback, not returned.
        /// </summary>
        internal bool ReadRawInThread(Guid historyOwnerId, ReserveOPCHDAClientReaderData data,
            int transactionId, DateTime startTime, DateTime endTime, int numberOfValues,
            bool bounds, out int cancelId, out int[] errors)
        {
            // Vыходим, если сервер выключен
            if (!m_serverStatus)
            {
                cancelId = 0;
                errors = new int[0];
                return false;
            }
            // Выодим информацию на уровне отладки
            if (OPCHDAClientLog.Trace.Switch.ShouldTrace(TraceEventType.Start))
            {
                OPCHDAClientLog.Trace.TraceData(TraceEventType.Start, 0,
                    string.Format("OPCHDA Клиент c основного сервера - запуск асинхронного чтения, trId: {0}, start: {1}, end: {2}, num: {3}, bounds: {4} {5}",
                    transactionId, startTime, endTime, numberOfValues, bounds, FormatItemIds(data.Items)));
                Stopwatch stopwatch = new Stopwatch();
                stopwatch.Start();
            }
            
            try
            {
                // Defaults for every path that ends without data: no cancel id and no errors.
                cancelId = 0;
                errors = new int[0];

                // Делаем синхронное чтение
                if (ReservationStatus == ServerStatusEnum.Slave && m_serverStatus)
                {
                    // The callback must be a ReserveHistoryAsyncReader for the owner lookup. The
                    // query itself is synchronous, and its values reach the callback before this
                    // method returns.
                    IReservationHistoryValues host = (IReservationHistoryValues)Project.Instance.GetService(typeof(IReservationHistoryValues));
                    HistoryTagInfo tagInfo = new HistoryTagInfo(
                        ((ReserveHistoryAsyncReader)data.Callback).Owner.Connector.FullName,
                        data.Items[0].ItemId, "Value", historyOwnerId);
                    // When values come back, errors gets one zero per value and the callback
                    // receives the list together with transactionId. A null or empty list sends
                    // nothing to the callback.
                    List<AttributeValue> values = host.QueryHistoryValues(tagInfo, startTime, endTime,
                                               numberOfValues, bounds);
                    //Проверяем, если значения есть
                    if (values != null && values.Count > 0)
                    {
                        // Создаем объект корректности записи значения  

                        errors = GetResults(values.Count);
                        // Вызываем коллбек   
                        data.Callback.OnDataReceived(transactionId, 0, values);
                        OPCClientLog.Trace.TraceData(TraceEventType.Information, 0, string.Format("OPCHDAConnectorQueryHistoryValuesFromMaster", values.Count));
                        return true;
                    }

                    return true;
                }
            }
            catch (Exception e)
            {
                if (OPCHDAClientLog.Trace.Switch.ShouldTrace(TraceEventType.Error))
                {
                    OPCHDAClientLog.Trace.TraceData(TraceEventType.Error, 0, new OPCException(
                        string.Format("OPCHDA Клиент с основного сервера - ошибка запуска асинхронного чтения, trId: {0}, start: {1}, end: {2}, num: {3}, bounds: {4} {5}",
                        transactionId, startTime, endTime, numberOfValues, bounds, FormatItemIds(data.Items)), e));
                }
                throw;
            }
            return true;
        }

        /// <summary>
        /// Returns count zeros, one success code per value; for example, 3 gives {0, 0, 0}. Here
        /// count is always positive, because it comes from a non-empty list.
        /// </summary>
        public int[] GetResults(int count)
        {
            int[] results = new int[count];
            for (int i = 0; i < count; i++)
            {
                results[i] = 0;
            }
            return results;
        }

        /// <summary>
        /// Nothing is cancelled here and true is always returned. CancelAllTransactions on the
        /// helper goes through the callback instead.
        /// </summary>
        internal bool CancelTransactionInThread(ReserveOPCHDAClientReaderData data, int cancelId)
        {
            return true;
        }
    }

    /// <summary>
    /// Handle that AddReader gives to callers. Each public read takes a snapshot of m_helper under
    /// lock(this) and calls it outside the lock, so Initialize swaps never wait for a running read.
    /// </summary>
    public sealed class ReserveOPCHDAClientReader : IDisposable
    {
        readonly ReserveOPCHDAClient m_owner;
        /// <summary>
        /// Null before initialization, after a failed initialization and after disposal.
        /// </summary>
        ReserveOPCHDAClientReaderHelper m_helper;

        internal ReserveOPCHDAClientReader(ReserveOPCHDAClient owner, ReserveOPCHDAClientReaderData data)
        {
            Data = data;
            m_owner = owner;
        }

        public ReserveOPCHDAClientReaderData Data { get; private set; }

        public AttributeValue[] SyncReadRaw(Guid historyOwnerId, DateTime startTime, DateTime endTime, int numberOfValues, bool bounds)
        {
            ReserveOPCHDAClientReaderHelper helper;
            lock (this)
            {
                helper = m_helper;
            }
            if (helper != null)
            {
                return helper.SyncReadRaw(historyOwnerId, startTime, endTime, numberOfValues, bounds);
            }
            // Returns null, not an empty array, when there is no helper; the client itself returns
            // an empty array when the server is unavailable.
            return null;
        }

        public bool AsyncReadRaw(Guid historyOwnerId, int transactionId, DateTime startTime, DateTime endTime, int numberOfValues,
            bool bounds, out int cancelId, out int[] errors)
        {
            cancelId = 0;
            errors = null;

            ReserveOPCHDAClientReaderHelper helper;
            lock (this)
            {
                helper = m_helper;
            }
            // Returns false, with cancelId 0 and errors null, when there is no helper.
            return helper != null ? helper.ReadRaw(historyOwnerId, transactionId, startTime, endTime,
                numberOfValues, bounds, out cancelId, out errors) : false;
        }

        public bool CancelTransaction(int cancelId)
        {
            ReserveOPCHDAClientReaderHelper helper;
            lock (this)
            {
                helper = m_helper;
            }
            return helper != null ? helper.CancelTransaction(cancelId) : false;
        }

        public string FormatServerName()
        {
            return m_owner.FormatServerName();
        }

        /// <summary>
        /// Swaps the helper under the lock and returns the previous one, which the caller then
        /// disposes through the client.
        /// </summary>
        internal void Initialize(ReserveOPCHDAClientReaderHelper helper, out ReserveOPCHDAClientReaderHelper oldHelper)
        {
            lock (this)
            {
                oldHelper = m_helper;
                m_helper = helper;
            }
        }

        /// <summary>
        /// Unregisters the reader from its client and may stop that client. AddReader also uses
        /// this to clean up a reader whose initialization failed.
        /// </summary>
        public void Dispose()
        {
            m_owner.RemoveReader(this);
        }
    }

    /// <summary>
    /// Settings and items for one reader. ServerId and ComputerName select the pooled client.
    /// </summary>
    public sealed class ReserveOPCHDAClientReaderData
    {
        // Guid Идентификатор OPC найстроек
        public Guid ServerId { get; set; }
        /// <summary>
        /// Part of the pool key. When it is null or empty, server names are printed without a
        /// computer part.
        /// </summary>
        public string ComputerName { get; set; }
        // Частота проверки работоспособности сервера основного сервера
        public long ServerCheckPeriod { get; set; }
        // Попытки повторной инициализации сервера резервного сервера
        public int AttemptsToReinitialize { get; set; }
        // Метод, испрользуемый для чтения (асинх или синх)
        public bool IsTryAsync { get; set; }
        /// <summary>
        /// Only the first item is read from history; every item gets an add result and appears in
        /// traces.
        /// </summary>
        public ItemToAdd[] Items { get; set; }
        // Интерфейс для вызова Callback чтения значений
        public IOPCHDAReserveClientCallback Callback { get; set; }
    }

    /// <summary>
    /// Binds one reader's data to its client. Reads and cancels are forwarded to the client's
    /// worker, and the OPCHDADataCallback overrides are forwarded to the reader's callback, doing
    /// nothing or returning false when it is null.
    /// </summary>
    internal sealed class ReserveOPCHDAClientReaderHelper : OPCHDADataCallback
    {
        readonly ReserveOPCHDAClient m_owner;
        readonly ReserveOPCHDAClientReaderData m_data;

        public ReserveOPCHDAClientReaderHelper(ReserveOPCHDAClient client, ReserveOPCHDAClientReaderData data)
        {
            m_owner = client;
            m_data = data;
        }

        public AttributeValue[] SyncReadRaw(Guid historyOwnerId, DateTime startTime, DateTime endTime, int numberOfValues, bool bounds)
        {
            return m_owner.ReadRaw(historyOwnerId, m_data, startTime, endTime, numberOfValues, bounds);
        }

        public bool ReadRaw(Guid historyOwnerId, int transactionId, DateTime startTime, DateTime endTime, int numberOfValues, bool bounds,
            out int cancelId, out int[] errors)
        {
            cancelId = 0;
            errors = null;
            return m_owner.ReadRaw(historyOwnerId, m_data, transactionId, startTime, endTime, numberOfValues, bounds, out cancelId, out errors);
        }

        public bool CancelTransaction(int cancelId)
        {
            return m_owner.CancelTransaction(m_data, cancelId);
        }

        /// <summary>
        /// Always returns 0, whether or not a callback exists.
        /// </summary>
        public override int OnCancelComplete(int cancelId)
        {
            if (m_data.Callback != null)
            {
                m_data.Callback.OnCancelComplete(cancelId);
            }
            return 0;
        }

        public override bool FindTransactionOnId(int transactionId)
        {
            return m_data.Callback != null ? m_data.Callback.FindTransaction(transactionId) : false;
        }

        public override void CancelAllTransactions()
        {
            if (m_data.Callback != null)
            {
                m_data.Callback.CancelTransactions();
            }
        }
    }
}
