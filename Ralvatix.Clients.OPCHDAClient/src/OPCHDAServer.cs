/*
 * Wraps a COM OPC HDA server and reports its failures as OPCException. The constructors resolve
 * the server type from a CLSID or a ProgID, on the local machine or a remote one, and Init
 * activates it. Init requires the synchronous read interface and tries to set up the asynchronous
 * one together with a data-callback connection. Status queries, item validation and browser
 * creation call the server directly. CreateSyncRead and CreateAsyncRead register item ids under
 * locally generated ids and hand only the accepted items to a reader object. One InternalCallback
 * stays connected for the object's life and passes completions to the consumers added with Advise,
 * and Dispose or the finalizer disconnects it before releasing the server.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Threading;
using Ralvatix.Clients.OPCHDAClient.Internal;
using Ralvatix.Clients.OPCHDAClient.Resources;
using Ralvatix.Clients.OPCClient;
using System.Runtime.InteropServices.ComTypes;
using Ralvatix.Tools.Utilities;
using System.Diagnostics;

namespace Ralvatix.Clients.OPCHDAClient
{
    /// <summary>
    /// Класс OPC HDA сервера.
    /// </summary>
    public sealed class OPCHDAServer : IDisposable
    {

        /// <summary>
        ///Коннект.
        /// </summary>
        private IOPCHDAServer m_server;
        /// <summary>
        /// Same COM object as m_server, seen through the synchronous read interface; Init requires
        /// this cast to succeed.
        /// </summary>
        private IOPCHDASyncRead m_syncRead;
        /// <summary>
        /// Same COM object through the asynchronous read interface, or null when the server lacks
        /// it or the callback connection failed; IsAsyncSupported reads only this field.
        /// </summary>
        private IOPCHDAAsyncRead m_asyncRead;
        /// <summary>
        /// Set together with m_asyncRead in Init and reset to null with it if the asynchronous
        /// setup fails.
        /// </summary>
        private IConnectionPointContainer m_connectionPointContainer;
        /// <summary>
        /// Cookie returned by the connection point's Advise; InternalUnadvise passes it back to
        /// disconnect the sink.
        /// </summary>
        private int m_cookie = 0;
        /// <summary>
        /// Connection point holding the callback sink; it is stored only after a successful Advise
        /// and swapped to null on unadvise, so the disconnect runs at most once.
        /// </summary>
        private IConnectionPoint m_connectionPoint;
        public static readonly Guid CATID_OPCHDAServer10 = new Guid(0x7DE5B060, 0xE089, 0x11d2, 0xA5, 0xE6, 0x00, 0x00, 0x86, 0x33, 0x93, 0x99);
        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="id">Идентификатор сервера.</param>
        public OPCHDAServer(Guid id) : this(id, string.Empty) { }
        /// <summary>
        /// Counter for the local ids given to items in CreateSyncRead and CreateAsyncRead.
        /// Interlocked.Increment returns the new value, so the first id is 2, and ids keep rising
        /// across both methods and across threads without repeats.
        /// </summary>
        private int m_currentClientId = 1;
        /// <summary>
        /// Single sink connected to the server in Init; public Advise and Unadvise only edit its
        /// list, so any number of consumers share one server connection.
        /// </summary>
        private readonly InternalCallback m_callback = new InternalCallback();
        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="id">Идентификатор сервера.</param>
        /// <param name="remoteMachine">Удаленный узел.</param>
        public OPCHDAServer(Guid id, string remoteMachine)
        {
            try
            {
                // A null or empty remoteMachine resolves the CLSID locally; with throwOnError true
                // an unknown id throws here, and the catch below reports it.
                var type = string.IsNullOrEmpty(remoteMachine) ? Type.GetTypeFromCLSID(id, true) : Type.GetTypeFromCLSID(id, remoteMachine, true);
                Init(type, remoteMachine);
            }
            catch (Exception e)
            {
                // Failures in lookup, activation and the required interface cast all end here,
                // wrapped with the id and the host, which is shown as localhost when none was
                // given.
                throw new OPCException(StringUtilities.Format(Strings.ErrorCreateOPCServer, id, string.IsNullOrEmpty(remoteMachine) ? "localhost" : remoteMachine), e);
            }
        }

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="id">Идентификатор сервера.</param>
        public OPCHDAServer(string id) : this(id, string.Empty) { }

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="id">Идентификатор сервера.</param>
        /// <param name="remoteMachine">Удаленный узел.</param>
        public OPCHDAServer(string id, string remoteMachine)
        {
            try
            {
                // Same flow as the Guid constructor, but the id is looked up as a ProgID.
                var type = string.IsNullOrEmpty(remoteMachine) ? Type.GetTypeFromProgID(id, true) : Type.GetTypeFromProgID(id, remoteMachine, true);
                Init(type, remoteMachine);
            }
            catch (Exception e)
            {
                throw new OPCException(StringUtilities.Format(Strings.ErrorCreateOPCServer, id, string.IsNullOrEmpty(remoteMachine) ? "localhost" : remoteMachine), e);
            }
        }

        /// <summary>
        /// Деструктор.
        /// </summary>
        ~OPCHDAServer()
        {
            // Runs only when Dispose was not called, because Dispose suppresses finalization;
            // DisposeImpl copes with fields that are already null.
            DisposeImpl();
        }

        /// <summary>
        /// Признак поддержки асинхронного доступа к данным сервера.
        /// </summary>
        public bool IsAsyncSupported { get { return m_asyncRead != null; } }

        /// <summary>
        /// Получить параметры состояния исторического сервера.
        /// </summary>
        /// <param name="status">Состояние исторического сервера.</param>
        /// <param name="currentTime">Текущее время истории.</param>
        /// <param name="startTime">Начальное время.</param>
        /// <param name="majorVersion">Основной номер версии сервера.</param>
        /// <param name="minorVersion">Дополнительный номер версии сервера.</param>
        /// <param name="buildNumber">Номер сборки.</param>
        /// <param name="maxReturnValues">Максимальное количество отсчетов, которое сервер может вернуть клиенту в ответ на один запрос.</param>
        /// <param name="statusString">Строка состояния.</param>
        /// <param name="vendorInfo">Информация о производителе.</param>
        public void QueryStatus(out OPCHDAServerStatus status, out DateTime currentTime, out DateTime startTime, out int majorVersion,
            out int minorVersion, out int buildNumber, out long maxReturnValues, out string statusString, out string vendorInfo)
        {
            try
            {
                // Both pointers start at zero so the finally frees only what the server actually
                // filled in.
                IntPtr timeTimeStamp = IntPtr.Zero;
                IntPtr timeStartTime = IntPtr.Zero;
                try
                {
                    short major, minor, build;
                    uint maxValues;    
                    m_server.GetHistorianStatus(out status, out timeTimeStamp, out timeStartTime, out major, out minor, out build, out maxValues, out statusString, out vendorInfo);
                    // Each pointer addresses a 64-bit FILETIME value, read as Int64 and converted
                    // as UTC.
                    currentTime = DateTime.FromFileTimeUtc(Marshal.ReadInt64(timeTimeStamp));
                    startTime = DateTime.FromFileTimeUtc(Marshal.ReadInt64(timeStartTime));
                    // The version parts come back as shorts and are widened to int without change.
                    majorVersion = major;
                    minorVersion = minor;
                    buildNumber = build;
                    // Widening the unsigned count to long keeps it exact: 4294967295 stays
                    // 4294967295 instead of becoming -1 as an int.
                    maxReturnValues = maxValues;
                }
                finally
                {
                    // The times are COM task memory that the caller must free, so they are freed
                    // here even if reading them above throws.
                    if (timeTimeStamp != IntPtr.Zero) 
                    {
                        Marshal.FreeCoTaskMem(timeTimeStamp);
                    }
                    if (timeStartTime != IntPtr.Zero)
                    {
                        Marshal.FreeCoTaskMem(timeStartTime);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new OPCException(Strings.ErrorQueryStatus, ex);
            }
        }

        /// <summary>
        /// Получить параметры состояния исторического сервера.
        /// </summary>
        /// <param name="status">Состояние исторического сервера.</param>
        public void QueryStatus(out OPCHDAServerStatus status)
        {
            try
            {
                IntPtr ct, cst;
                string si, ss;
                uint mrv;
                short major, minor, build;
                // Only the status is kept; the timestamp pointers returned here are not read, only
                // freed.
                m_server.GetHistorianStatus(out status, out ct, out cst, out major, out minor, out build, out mrv, out si, out ss);
                // FreeCoTaskMem does nothing for a zero pointer, so no check is needed before
                // these calls.
                Marshal.FreeCoTaskMem(ct);
                Marshal.FreeCoTaskMem(cst);
            }
            catch (Exception ex)
            {
                throw new OPCException(Strings.ErrorQueryStatus, ex);
            }
        }

        /// <summary>
        /// Получить текущее состояние исторического сервера.
        /// </summary>
        /// <param name="stString">Строка состояния сервера.</param>
        /// <returns>Текущее состояния исторического сервера.</returns>
        public OPCHDAServerStatus GetServerStatus(out string stString)
        {
            // Stays empty when the server returns a null or empty status string.
            stString = string.Empty;
            OPCHDAServerStatus retval;
            try
            {
                IntPtr ct, cst;
                string si, ss;
                uint mrv;
                short major, minor, build;
                // Only the status and the eighth argument, the status string, are kept; the other
                // outputs are discarded.
                m_server.GetHistorianStatus(out retval, out ct, out cst, out major, out minor, out build, out mrv, out si, out ss);
                Marshal.FreeCoTaskMem(ct);
                Marshal.FreeCoTaskMem(cst);
                if (!string.IsNullOrEmpty(si))
                    stString = si;
            }
            catch (Exception ex)
            {
                throw new OPCException(Strings.ErrorQueryStatus, ex);
            }
            return retval;
        }

        /// <summary>
        /// Создать браузер сервера.
        /// </summary>
        /// <param name="filters">Параметры фильтров свойств.</param>
        /// <returns>Браузер сервера.</returns>
        public OPCHDAServerBrowser CreateServerBrowser(FilterInfo[] filters)
        {
            // filters.Length is read before the try, so a null array throws NullReferenceException
            // directly instead of OPCException.
            int[] ids = new int[filters.Length];
            OPCHDAOperatorCodes[] codes = new OPCHDAOperatorCodes[filters.Length];
            // With no filters the array is passed as NULL, as the interface asks when the count
            // is zero.
            object[] args = filters.Length > 0 ? new object[filters.Length] : null;
            // Splits each filter into the three parallel arrays the server call takes, kept in
            // filter order.
            for (int i = 0; i < filters.Length; i++)
            {
                ids[i] = filters[i].FilterAttributeId;
                codes[i] = filters[i].Codes;
                args[i] = filters[i].Filter;
            }
            try
            {
                using (var errors = new IntegerValuesBuffer(filters.Length))
                {
                    object browser;
                    IntPtr pErrors;
                    // The server returns the browser as an object plus a pointer to one error code
                    // per filter.
                    m_server.CreateBrowse((uint)filters.Length, ids, codes, args, out browser, out pErrors);
                    var errs = errors.GetResults(pErrors);
                    for (int i = 0; i < filters.Length; i++)
                    {
                        // The per-filter codes are written back into the caller's FilterInfo
                        // objects, so after the call each filter shows whether the server accepted
                        // it.
                        filters[i].m_error = errs[i];
                    }
                    // The browser is returned even when some filters report errors.
                    return new OPCHDAServerBrowser((IOPCHDABrowser)browser);
                }
            }
            catch (Exception e)
            {
                throw new OPCException(Strings.ErrorCreateServerBrowser, e);
            }
        }

        /// <summary>
        /// Проверить возможность добавить OPC HDA элемент.
        /// </summary>
        /// <param name="itemId">OPC HDA элемент.</param>
        /// <param name="errors">Результат добавления элемента.</param>
        public void ValidateItem(OPCHDATagItem itemId, out int[] errors)
        {
            try
            {
                // The buffer is sized for one code; GetResults turns the returned pointer into an
                // array, and the buffer is disposed when the block ends.
                using (var e = new IntegerValuesBuffer(1))
                {
                    IntPtr pErrors;
                    List<string> lst = new List<string>();
                    lst.Add(itemId.FullId);
                    // A one-element array is sent, so errors has a single entry for this item.
                    m_server.ValidateItemIDs(1, lst.ToArray(), out pErrors);
                    errors = e.GetResults(pErrors);
                }
            }
            catch (Exception e)
            {
                throw new OPCException(Strings.ErrorValidateOPCHDAItems, e);
            }
        }

        /// <summary>
        /// Проверить возможность добавить OPC HDA элементы.
        /// </summary>
        /// <param name="itemIds">OPC HDA элементы.</param>
        /// <param name="errors">Результат добавления элементов.</param>
        public void ValidateItems(OPCHDATagItem[] itemIds, out int[] errors)
        {
            try
            {
                using (var e = new IntegerValuesBuffer(itemIds.Length))
                {
                    IntPtr pErrors;
                    List<string> lst = new List<string>();
                    foreach (var item in itemIds)
                    {
                        lst.Add(item.FullId);
                    }
                    // Codes come back one per item in the order of itemIds; a null item throws
                    // inside the try and is reported as OPCException.
                    m_server.ValidateItemIDs((uint)itemIds.Length, lst.ToArray(), out pErrors);
                    errors = e.GetResults(pErrors);
                }
            }
            catch (Exception e)
            {
                throw new OPCException(Strings.ErrorValidateOPCHDAItems, e);
            }
        }

        /// <summary>
        /// Создать синхронный объект чтения.
        /// </summary>
        /// <param name="itemIds">Идентификаторы OPC HDA элементов.</param>
        /// <param name="errors">Результат добавления элементов.</param>
        /// <returns>Объект синхронного чтения.</returns>
        public OPCHDASyncRead CreateSyncRead(string[] itemIds, out int[] errors)
        {
            return CreateSyncRead(itemIds, out errors, false);
        }

        /// <summary>
        /// Создать синхронный объект чтения.
        /// </summary>
        /// <param name="itemIds">Идентификаторы OPC HDA элементов.</param>
        /// <param name="errors">Результат добавления элементов.</param>
        /// <param name="noThrow">Не генерировать исключение при ошибке.</param>
        /// <returns>Объект синхронного чтения.</returns>
        public OPCHDASyncRead CreateSyncRead(string[] itemIds, out int[] errors, bool noThrow)
        {
            // Each item gets a fresh local id before the server call; with three items and the
            // counter at 1, the ids are 2, 3 and 4.
            var serverIds = new int[itemIds.Length];
            for (int i = 0; i < serverIds.Length; i++)
            {
                serverIds[i] = Interlocked.Increment(ref m_currentClientId);
            }
            try
            {
                using (var err = new IntegerValuesBuffer(itemIds.Length))
                using (var commandHandles = new IntegerValuesBuffer(itemIds.Length))
                {
                    IntPtr pErrors, pCommandHandles;
                    // Sends the names and the local ids together; the server answers with one
                    // handle and one error code per item, in input order.
                    m_server.GetItemHandles((uint)itemIds.Length, itemIds, serverIds, out pCommandHandles, out pErrors);
                    errors = err.GetResults(pErrors);
                    var results = commandHandles.GetResults(pCommandHandles);
                    List<string> strs = new List<string>(itemIds.Length);
                    List<int> commands = new List<int>(itemIds.Length);
                    List<int> servers = new List<int>(itemIds.Length);
                    // Keeps only items whose code is 0, and keeps the three lists aligned: with
                    // items A, B, C and a nonzero code for B, the reader gets A and C, their
                    // handles and local ids 2 and 4, while errors still reports all three.
                    for (int i = 0; i < errors.Length; i++)
                    {
                        if (errors[i] == 0)
                        {
                            strs.Add(itemIds[i]);
                            commands.Add(results[i]);
                            servers.Add(serverIds[i]);
                        }
                    }
                    // The reader receives this server, the synchronous interface and the filtered
                    // lists.
                    return new OPCHDASyncRead(this, m_syncRead, strs.ToArray(), commands.ToArray(), servers.ToArray());
                }
            }
            catch (Exception e)
            {
                // With noThrow the failure is only traced, and the method falls through to return
                // null.
                if (noThrow)
                {
                    OPCHDAClientLog.Trace.TraceData(TraceEventType.Error, 0, e);
                }
                else
                {
                    throw new OPCException(Strings.ErrorCreateSyncRead, e);
                }
            }
            // On the noThrow path errors becomes an array of zeros, one per requested id, so the
            // failure shows only in the null return and not in the codes.
            errors = new int[itemIds.Length];
            return null;
        }

        /// <summary>
        /// Создать асинхронный объект чтения.
        /// </summary>
        /// <param name="itemIds">Идентификаторы OPC HDA элементов.</param>
        /// <param name="errors">Результат добавления элементов.</param>
        /// <returns>Объект асинхронного чтения.</returns>
        public OPCHDAAsyncRead CreateAsyncRead(string[] itemIds, out int[] errors)
        {
            return CreateAsyncRead(itemIds, out errors, false);
        }

        /// <summary>
        /// Создать асинхронный объект чтения.
        /// </summary>
        /// <param name="itemIds">Идентификаторы OPC HDA элементов.</param>
        /// <param name="errors">Результат добавления элементов.</param>
        /// <param name="noThrow">Не генерировать исключение при ошибке.</param>
        /// <returns>Объект асинхронного чтения.</returns>
        public OPCHDAAsyncRead CreateAsyncRead(string[] itemIds, out int[] errors, bool noThrow)
        {
            // Same steps as CreateSyncRead, except that the reader gets m_asyncRead, which is null
            // when the server has no asynchronous support.
            var serverIds = new int[itemIds.Length];
            for (int i = 0; i < serverIds.Length; i++)
            {
                serverIds[i] = Interlocked.Increment(ref m_currentClientId);
            }
            try
            {
                using (var err = new IntegerValuesBuffer(itemIds.Length))
                using (var commandHandles = new IntegerValuesBuffer(itemIds.Length))
                {
                    IntPtr pErrors, pCommandHandles;
                    m_server.GetItemHandles((uint)itemIds.Length, itemIds, serverIds, out pCommandHandles, out pErrors);
                    errors = err.GetResults(pErrors);
                    var results = commandHandles.GetResults(pCommandHandles);
                    List<string> strs = new List<string>(itemIds.Length);
                    List<int> commands = new List<int>(itemIds.Length);
                    List<int> servers = new List<int>(itemIds.Length);
                    for (int i = 0; i < errors.Length; i++)
                    {
                        if (errors[i] == 0)
                        {
                            strs.Add(itemIds[i]);
                            commands.Add(results[i]);
                            servers.Add(serverIds[i]);
                        }
                    }
                    return new OPCHDAAsyncRead(this, m_asyncRead, strs.ToArray(), commands.ToArray(), servers.ToArray());
                }
            }
            catch (Exception e)
            {
                if (noThrow)
                {
                    OPCHDAClientLog.Trace.TraceData(TraceEventType.Error, 0, e);
                }
                else
                {
                    throw new OPCException(Strings.ErrorCreateAsyncRead, e);
                }
            }
            errors = new int[itemIds.Length];
            return null;
        }

        /// <summary>
        /// Добавить обработчик для OPC HDA сервера.
        /// </summary>
        /// <param name="callback">Обработчик для OPC HDA сервера.</param>
        public void Advise(OPCHDADataCallback callback)
        {
            // Only adds the consumer to the shared list, and nothing is sent to the server; the
            // consumer then receives the completions whose transaction id it claims.
            m_callback.Advise(callback);
        }

        /// <summary>
        /// Удалить обработчик для OPC HDA сервера.
        /// </summary>
        /// <param name="callback">Обработчик для OPC HDA сервера.</param>
        public void Unadvise(OPCHDADataCallback callback)
        {
            m_callback.Unadvise(callback);
        }

        /// <summary>
        /// Hands a batch of ids back to the server and never throws; failures and per-item codes
        /// are only traced.
        /// </summary>
        internal void ReleaseItemHandles(int[] serverIds)
        {
            try
            {
                // After Dispose the server reference is null, so the call does nothing.
                if (m_server == null) return;
                using (var err = new IntegerValuesBuffer(serverIds.Length))
                {
                    IntPtr pErrors;
                    m_server.ReleaseItemHandles((uint)serverIds.Length, serverIds, out pErrors);

                    // Per-item codes are read only when the server returned an array.
                    if (pErrors != IntPtr.Zero)
                    {
                        var errors = err.GetResults(pErrors);
                        for (var i = 0; i < errors.Length; i++)
                        {
                            // Nonzero codes are traced one by one, and only when Information
                            // tracing is on.
                            if (OPCHDAClientLog.Trace.Switch.ShouldTrace(TraceEventType.Information) && errors[i] != 0)
                            {
                                OPCHDAClientLog.Trace.TraceData(TraceEventType.Information, 0, StringUtilities.Format("Ошибка при освобождении OPC HDA элемента - " + "{0}", errors[i]));
                            }
                        }
                    }

                    if (OPCHDAClientLog.Trace.Switch.ShouldTrace(TraceEventType.Information))
                    {
                        OPCHDAClientLog.Trace.TraceData(TraceEventType.Information, 0, "OPC HDA ReleaseItemHandles выполнено");
                    }
                }
            }
            catch (NotImplementedException ex)
            {
                // NotImplementedException is traced as it is; any other failure is wrapped in
                // OPCException for the trace.
                OPCHDAClientLog.Trace.TraceData(TraceEventType.Error, 0, ex);
            }
            catch (Exception e)
            {
                OPCHDAClientLog.Trace.TraceData(TraceEventType.Error, 0, new OPCException(Strings.ErrorReleaseItemHandles, e));
            }
        }

        #region IDisposable Members
        /// <summary>
        /// Освоболить ресурсы.
        /// </summary>
        public void Dispose()
        {
            // SuppressFinalize comes after cleanup, so if DisposeImpl throws it is skipped and the
            // finalizer still runs.
            DisposeImpl();
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Инициализация объекта.
        /// </summary>
        /// <param name="serverType">Тип OPC сервера.</param>
        /// <param name="remoteMachine">Удаленный узел.</param>
        private void Init(Type serverType, string remoteMachine)
        {
            // Activation and the synchronous cast are outside the try, so their failures reach the
            // constructor's catch and stop construction.
            m_server = (IOPCHDAServer)ComActivator.CreateInstance(serverType, remoteMachine);
            m_syncRead = (IOPCHDASyncRead)m_server;
            try
            {
                // Asynchronous support is optional: a failed cast or a failed connection still
                // leaves the object usable for synchronous work, with IsAsyncSupported false.
                m_asyncRead = (IOPCHDAAsyncRead)m_server;
                m_connectionPointContainer = (IConnectionPointContainer)m_server;
                // Connects the shared sink once; InternalAdvise needs both fields set just above.
                this.InternalAdvise(m_callback);
            }
            catch (Exception ex)
            {
                // Both fields are reset so that a partly finished setup does not count as
                // asynchronous support.
                m_asyncRead = null;
                m_connectionPointContainer = null;
                OPCHDAClientLog.Trace.TraceData(TraceEventType.Error, 0, ex);
            }
        }

        /// <summary>
        /// Освоболить ресурсы.
        /// </summary>
        private void DisposeImpl()
        {
            // The connection point comes from the server, so the sink is disconnected before the
            // server is released.
            InternalUnadvise();
            if (m_server != null)
            {
                // Setting the field to null lets a later call, such as the finalizer after
                // Dispose, skip the release.
                Marshal.ReleaseComObject(m_server);
                m_server = null;
            }
        }

        /// <summary>
        /// Установка соединения.
        /// </summary>
        /// <param name="callback">Callback.</param>
        private void InternalAdvise(OPCHDADataCallback callback)
        {
            // Callbacks need both the connection point container and the asynchronous interface.
            if (m_connectionPointContainer == null || m_asyncRead == null) throw new OPCException(Strings.AsyncOperationsNotSupported);
            // Interface id of the callback connection point requested from the container.
            Guid IID_IOPCDataCallback = new Guid("1F1217B9-DEE0-11d2-A5E5-000086339399");
            IConnectionPoint connectionPoint;
            int cookie;
            try
            {
                m_connectionPointContainer.FindConnectionPoint(ref IID_IOPCDataCallback, out connectionPoint);
            }
            catch (Exception e)
            {
                throw new OPCException(Strings.AsyncOperationsNotSupported, e);
            }
            // A null connection point is handled like a failed lookup.
            if (connectionPoint == null) throw new OPCException(Strings.AsyncOperationsNotSupported);
            try
            {
                // The shared sink is wrapped for the server, and the returned cookie identifies
                // this connection.
                connectionPoint.Advise(new OPCHDADataCallbackImpl(callback), out cookie);
            }
            catch (Exception e)
            {
                throw new OPCException(Strings.AsyncOperationsNotSupported, e);
            }
            // The fields are stored only after Advise succeeds, so InternalUnadvise never sees a
            // connection that was not made.
            m_cookie = cookie;
            m_connectionPoint = connectionPoint;
        }

        /// <summary>
        /// Разрыв соединения.
        /// </summary>
        private void InternalUnadvise()
        {
            // Taking the field atomically means that only one of several concurrent callers, such
            // as Dispose and the finalizer, performs the disconnect.
            var connPoint = Interlocked.Exchange(ref m_connectionPoint, null);
            if (connPoint == null) return;
            try
            {
                connPoint.Unadvise(m_cookie);
            }
            catch (Exception e)
            {
                OPCHDAClientLog.Trace.TraceData(TraceEventType.Error, 0, e);
            }
            finally
            {
                // The connection point wrapper is released even when Unadvise fails.
                Marshal.ReleaseComObject(connPoint);
            }
        }
        #endregion

        #region InternalCallback
        /// <summary>
        /// Fan-out sink that holds the consumers added through Advise and forwards each server
        /// completion to them.
        /// </summary>
        private class InternalCallback : OPCHDADataCallback
        {
            /// <summary>
            /// Guarded by a lock on the list itself; dispatch works on copies from GetCallbacks.
            /// </summary>
            private readonly List<OPCHDADataCallback> m_callbacks = new List<OPCHDADataCallback>();

            /// <summary>
            /// Duplicates are allowed; each Unadvise call removes only the first matching entry.
            /// </summary>
            public void Advise(OPCHDADataCallback callback)
            {
                lock (m_callbacks)
                {
                    m_callbacks.Add(callback);
                }
            }

            public void Unadvise(OPCHDADataCallback callback)
            {
                lock (m_callbacks)
                {
                    m_callbacks.Remove(callback);
                }
            }

            /// <summary>
            /// Offers the completion to consumers in registration order; the first whose
            /// FindTransactionOnId returns true receives it, and the search stops there.
            /// </summary>
            public override int OnReadComplete(int transactionId, int status, OPCHDAItem[] itemValues)
            {
                var found = false;
                foreach (var cb in GetCallbacks())
                {
                    try
                    {
                        // If FindTransactionOnId throws, found stays false and the next consumer
                        // is tried; if the handler throws, found is already true, so the loop ends
                        // after tracing.
                        if (cb.FindTransactionOnId(transactionId))
                        {
                            found = true;
                            cb.OnReadComplete(transactionId, status, itemValues);
                        }
                    }
                    catch (Exception ex)
                    {
                        OPCHDAClientLog.Trace.TraceData(TraceEventType.Error, 0, ex);
                    }
                    if (found) break;
                }
                // An unclaimed transaction is traced as a warning, written only when the switch
                // allows Error tracing.
                if (!found && OPCHDAClientLog.Trace.Switch.ShouldTrace(TraceEventType.Error))
                {
                    OPCHDAClientLog.Trace.TraceData(TraceEventType.Warning, 0, "OPCHDA Клиент OnReadComplete - " +
                                                        $"не найдена транзакция с номером {transactionId}");
                }
                // Returns 0 to the server whether or not a consumer claimed the transaction.
                return 0;
            }

            /// <summary>
            /// Same routing as OnReadComplete, applied to attribute reads.
            /// </summary>
            public override int OnReadAttributeComplete(int transactionId, int status, int clientId, OPCHDATagAttribute[] attributeValues, int[] errors)
            {
                var found = false;
                foreach (var cb in GetCallbacks())
                {
                    try
                    {
                        if (cb.FindTransactionOnId(transactionId))
                        {
                            found = true;
                            cb.OnReadAttributeComplete(transactionId, status, clientId, attributeValues, errors);
                        }
                    }
                    catch (Exception ex)
                    {
                        OPCHDAClientLog.Trace.TraceData(TraceEventType.Error, 0, ex);
                    }
                    if (found) break;
                }
                if (!found && OPCHDAClientLog.Trace.Switch.ShouldTrace(TraceEventType.Error))
                {
                    OPCHDAClientLog.Trace.TraceData(TraceEventType.Warning, 0, "OPCHDA Клиент OnReadAttributeComplete - " +
                                                        $"не найдена транзакция с номером {transactionId}");
                }
                return 0;
            }

            public override int OnCancelComplete(int cancelId)
            {
                // Every consumer receives the cancellation, not just one; an exception from a
                // consumer is not caught here, so the consumers after it are skipped.
                foreach (var cb in GetCallbacks())
                {
                    cb.OnCancelComplete(cancelId);
                }

                return 0;
            }

            /// <summary>
            /// Copies the list under the lock, so dispatch runs without holding it and an Advise or
            /// Unadvise during a callback cannot disturb the loop.
            /// </summary>
            internal OPCHDADataCallback[] GetCallbacks()
            {
                lock (m_callbacks)
                {
                    return m_callbacks.ToArray();
                }
            }
        }
        #endregion
    }
}
