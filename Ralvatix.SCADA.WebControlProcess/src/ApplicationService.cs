using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Windows.Forms;
using Ralvatix.ObjectModel.Server;
using Ralvatix.Tools.Logging;
using Ralvatix.ObjectModel.ConditionManaging.Algorithms;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Reports;
using Ralvatix.ObjectModel.ConditionManaging;
using Ralvatix.SCADA.WebControl.Lib;
using Ralvatix.SCADA.Core;
using Ralvatix.Tools;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Logging;
using Ralvatix.ObjectModel;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Server;
using Ralvatix.Tools.Synchronization;
using Ralvatix.SCADA.Core.Desktops;
using Ralvatix.SCADA.Core.Mnemoschemes;
using Ralvatix.SCADA.WebControl.Lib;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.ConditionManaging.ActiveAlarmConditions;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Chart;
using Ralvatix.ObjectModel.AlarmService.Algorithms.AlgorithmEventsProtocol;
using Ralvatix.SCADA.WebControl.Process.ServiceHandlers;
using Ralvatix.Tools.Security;

namespace Ralvatix.SCADA.WebControl.Process
{
    /// <summary>
    /// Удаленный сервис для по обработке запросов от web-клиентов.
    /// </summary>
    public sealed class ApplicationService : MarshalByRefObject, IApplicationServerProcess, IServiceProvider, IDisposable
    {
        /// <summary>
        /// Можно ли закрывать неиспользуемые представления
        /// </summary>
        private readonly bool _collectUnusedViews;

        /// <summary>
        /// Handlers are asked in this order by GetService, so the first one that returns a non-null
        /// service wins; the order of the Add calls below matters.
        /// </summary>
        private readonly List<IServiceProvider> _serviceHandlers = new List<IServiceProvider>();
        /// <summary>
        /// Holds UTC time; it is compared against DateTime.UtcNow in CheckLastAccess, so it must
        /// never be set from local time.
        /// </summary>
        private DateTime _lastTime;

        /// <summary>
        /// Экземпляр сервиса
        /// </summary>
        private static ApplicationService _instance;

        /// <summary>
        /// Конструктор
        /// </summary>
		public ApplicationService()
        {
            // Only the most recently constructed instance is kept; GetInstance and
            // InternalInstance both return it.
            _instance = this;

            _serviceHandlers.Add(new ServiceHandlers.MnemoschemeManager(this));
            _serviceHandlers.Add(new ServiceHandlers.ReportsManager(this));
            _serviceHandlers.Add(new ServiceHandlers.DesktopsManager(this));
            _serviceHandlers.Add(new ServiceHandlers.ActiveAlarmsManager(this));
            _serviceHandlers.Add(new ServiceHandlers.EventsProtocolManager(this));
            _serviceHandlers.Add(new ServiceHandlers.AnalyticalChartManager(this));
            _serviceHandlers.Add(new ServiceHandlers.SoundManager(this));

            _workerThread = new WorkerThread("Remote.ApplicationService.Process");

            string collectStr;
            // If the argument is missing or not a valid boolean, view collection stays off.
            // TryParse accepts "true"/"false" in any case.
            if (!ProcessApplication.Arguments.TryGetValue("CollectUnusedViews", out collectStr) || !bool.TryParse(collectStr, out _collectUnusedViews))
            {
                _collectUnusedViews = false;
            }

            // Starts the idle clock at construction, so a fresh session is not reported as expired
            // before its first request.
            UpdateLastAccess();
        }

        /// <summary>
        /// Срок жизни сервиса бесконечный
        /// </summary>
        /// <returns></returns>
        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.Infrastructure)]
        public override Object InitializeLifetimeService()
        {
            // Returning null gives the remoting object an infinite lease, so it is not
            // disconnected while clients hold proxies.
            return null;
        }

        #region Члены IApplicationServerProcess

        /// <summary>
        /// Инициализирован ли процесс.
        /// </summary>
        public bool IsInitializationComplete
        {
            get
            {
                return ProcessApplication.Instance.IsInitializationComplete;
            }
        }

        //-------------------------------------------
        /// <summary>
        /// Получить серверный обработчик сервиса по типу его представления
        /// </summary>
        /// <param name="serviceTypeId">Тип представления сервиса</param>
        /// <returns>Серверный обработчик сервиса</returns>
        public ApplicationServerServiceHandler GetServiceHandler(Guid serviceTypeId)
        {
            WebControlProcessLog.Trace.TraceInformation("Запрос серверного обработчика " + serviceTypeId + "  " + DateTime.Now.ToLocalTime());
            // The culture is applied before any work so that messages and resources created for
            // this request use the configured language.
            HostConfiguration.Instance.ApplyLanguageToThread();
            try
            {
                // Any handler request counts as activity and postpones the idle session timeout.
                UpdateLastAccess();
                ApplicationServerServiceHandler handler = ApplicationServerServiceHandler.CreateHandler(serviceTypeId);
                if (handler != null)
                {
                    WebControlProcessLog.Trace.TraceInformation("Обработчик получен " + handler + DateTime.Now.ToLocalTime());
                    return handler;
                }
            }
            catch (SecurityException)
            {
                // Security errors are rethrown unchanged so the client sees the original access
                // failure rather than a wrapped one.
                throw;
            }
            catch (ArgumentException)
            {
                // An ArgumentException from CreateHandler is replaced by a generic message and its
                // details are not passed on.
                throw new WebControlException("Ошибка взаимодействия с сервером Web-контроль...");
            }
            catch (Exception ex)
            {
                var errorContext = new WebControlException("Ошибка при получении обработчика по типу представления...", ex);
                Log.TraceWarning(WebControlProcessLog.Trace, errorContext, null, false);
                throw errorContext;
            }

            // Reached only when CreateHandler returned null, meaning no handler is registered for
            // the given type id.
            return null;
        }
        //-------------------------------------------

        //-------------------------------------------
        /// <summary>
        /// Существует ли пользователь с данным именем на участнике.
        /// </summary>
        /// <param name="userName">Имя пользователя.</param>
        /// <returns>Существует ли пользователь с данным именем на участнике.</returns>
        public bool IsADUser(string userName)
        {
            return ProcessApplication.Instance.IsADUser(userName);
        }
        //-------------------------------------------

        #region Вход и выход под пользователем

        /// <summary>
        /// Вход под пользователем.
        /// </summary>
        /// <param name="clientId">Идентификатор клиента, выполняющего авторизацию</param>
        /// <param name="userName">Имя пользователя, от имени которого выполняется авторизация.</param>
        /// <param name="ipAddress">IP-Адрес.</param>
        /// <param name="passwordHash">Хеш пароля.</param>
        public void Login(Guid clientId, string userName, string ipAddress, byte[] passwordHash)
        {
            ProcessApplication.Instance.Login(clientId, userName, ipAddress, passwordHash);
            // UserName is set only after the login call returns; if that call throws, the previous
            // name is kept.
            UserName = userName;
        }

        /// <summary>
        /// Вход под пользователем.
        /// </summary>
        /// <param name="clientId">Идентификатор клиента, выполняющего авторизацию</param>
        /// <param name="userName">Имя пользователя.</param>
        /// <param name="ipAddress">IP-Адрес.</param>
        /// <param name="password">Пароль.</param>
        public void Login(Guid clientId, string userName, string ipAddress, string password)
        {
            ProcessApplication.Instance.Login(clientId, userName, ipAddress, password);
            UserName = userName;
        }

        /// <summary>
        /// Вход под пользователем.
        /// </summary>
        /// <param name="userName">Имя пользователя.</param>
        /// <param name="ipAddress">IP-Адрес.</param>
        /// <param name="passwordHash">Хеш пароля.</param>
        public void Login(string userName, string ipAddress, byte[] passwordHash)
        {
            ProcessApplication.Instance.Login(userName, ipAddress, passwordHash);
            UserName = userName;
        }

        /// <summary>
        /// Вход под пользователем.
        /// </summary>
        /// <param name="userName">Имя пользователя.</param>
        /// <param name="passwordHash">Хеш пароля.</param>
        public void Login(string userName, byte[] passwordHash)
        {
            ProcessApplication.Instance.Login(userName, passwordHash);
            UserName = userName;
        }

        /// <summary>
        /// Выход из под пользователя.
        /// </summary>
        /// <param name="userName">Имя пользователя.</param>
        public void Logoff(string userName)
        {
            // UserName is not cleared here, so GetInstance still matches the last logged-in name.
            ProcessApplication.Instance.Logoff(userName);
        }

        #endregion

        /// <summary>
        /// Открытые представления и связанные с ними варианты
        /// </summary>
        public OpenedViewInfo[] GetOpenedViews
        {
            get
            {
                List<OpenedViewInfo> result = new List<OpenedViewInfo>();
                foreach (ServiceHandlerManagerBase service in _serviceHandlers.OfType<ServiceHandlerManagerBase>())
                {
                    result.AddRange(service.OpenedViews);
                }
                return result.ToArray();
            }
        }

        /// <summary>
        /// Время последней операции с представлениями
        /// </summary>
        public DateTime LastAccessTime
        {
            get { return _lastTime; }
        }

        //-------------------------------------------
        /// <summary>
        /// Проверка на ошибку доступа
        /// </summary>
        /// <param name="sessionLeasingTime"></param>
        internal bool CheckLastAccess(TimeSpan sessionLeasingTime)
        {
            // Example: with a 20-minute lease and the last access 21 minutes ago, this returns
            // false and the session is treated as closed.
            if (DateTime.UtcNow - _lastTime > sessionLeasingTime)
            {
                WebControlProcessLog.Trace.TraceInformation(string.Format(Resources.Strings.UserSessionClosedMessage, UserName));
                return false;
            }
            if (_collectUnusedViews)
            {
                // Views are collected only while the session itself is still alive.
                CheckHandlersLastAccess(sessionLeasingTime);    
            }
            return true;
        }
        //-------------------------------------------

        //-------------------------------------------
        /// <summary>
        /// Клиентский платформенный сервер автоматически закрывает
        /// неиспользуемые представления
        /// </summary>
        internal void CheckHandlersLastAccess(TimeSpan sessionLeasingTime)
        {
            if (!_collectUnusedViews)
            {
                return;
            }

            DateTime now = DateTime.UtcNow;
            foreach (var service in _serviceHandlers.OfType<ServiceHandlerManagerBase>())
            {
                // Each view uses its own LastAccess with the same lease, so an active session can
                // still close views that are idle.
                foreach (OpenedViewInfo info in service.OpenedViews.Where(view => now - view.LastAccess > sessionLeasingTime))
                {
                    service.DisposeView(info);
                }
            }
        }
        //-------------------------------------------

        //-------------------------------------------
        /// <summary>
        /// Обновление текущего времени авторизации
        /// </summary>
        internal void UpdateLastAccess()
        {
            // UTC avoids false expiry or extension when the local clock changes for daylight
            // saving.
            _lastTime = DateTime.UtcNow;
        }
        //-------------------------------------------

        #endregion

        #region Компоненты мнемосхем

        //-------------------------------------------
        /// <summary>
        /// Список представлений проекта, сгруппированный по идентификаторам дерева и узла.
        /// </summary>
        /// <param name="projectID">Идентификатор проекта.</param>
        /// <param name="treeId">Идентификатор дерева.</param>
        /// <param name="nodeId">Идентификатор узла дерева.</param>
        public PresentationInfo[] ListPresentations(Guid projectID, Guid treeId, Guid nodeId)
        {
            return ProcessApplication.Instance.ListPresentations(projectID, treeId, nodeId);
        }
        //-------------------------------------------

        #endregion

        //-------------------------------------------
        /// <summary>
        /// Задает или получает имя пользователя
        /// </summary>
        public string UserName { get; private set; }
        //-------------------------------------------

        //-------------------------------------------
        /// <summary>
        /// Возвращает информацию о пользователе
        /// </summary>
        public IProjectUser User
        {
            get
            {
                return ProcessApplication.Instance.User;
            }
        }
        //-------------------------------------------

        //-------------------------------------------
        /// <summary>
        /// Получение экземпляра ApplicationService по имени процесса web-контроля и идентификатору пользовательской сессии.
        /// </summary>
        /// <param name="projectName">Имя проекта.</param>
        /// <param name="sessionId">Иденификатор пользовательской сессии.</param>
        /// <param name="userName">Имя пользователя.</param>
        /// <returns>Экземпляр ApplicationService.</returns>
        public static ApplicationService GetInstance(string projectName, string sessionId, string userName)
        {
            ConstraintUtilities.NotNullOrEmpty(projectName, "projectName");
            ConstraintUtilities.NotNullOrEmpty(sessionId, "sessionId");

            // An empty and a null user name are treated as equal; otherwise the names must match
            // exactly, case-sensitively.
            if (ProcessApplication.Instance.ProjectName == projectName
                && ProcessApplication.Instance.SessionId == sessionId
                && ((string.IsNullOrEmpty(userName) && string.IsNullOrEmpty(_instance.UserName)) || userName == _instance.UserName))
            {
                return _instance;
            }

            // The same exception covers a wrong project, a wrong session or a wrong user, so the
            // caller cannot tell which one failed.
            throw new InvalidOperationException(Resources.Strings.ProjectNameOrSessionIDWrongMessage);
        }

        /// <summary>
        /// Экземпляр приложения через который обращаются все остальные сервисы
        /// </summary>
        internal static ApplicationService InternalInstance
        {
            get
            {
                return _instance;
            }
        }

        #region IServiceProvider Members

        public object GetService(Type serviceType)
        {
            // Resolving a service counts as activity, just like GetServiceHandler.
            UpdateLastAccess();
            // Select is lazy, so handlers after the first one that returns a non-null service are
            // never queried.
            return _serviceHandlers.Select(handler => handler.GetService(serviceType)).FirstOrDefault(service => service != null);
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            // Only handlers that implement IDisposable are disposed; the list and the static
            // instance are left in place.
            foreach (IDisposable handler in _serviceHandlers.OfType<IDisposable>())
            {
                handler.Dispose();
            }
        }

        #endregion

        /// <summary>
        /// Процесс для обработки взаимодействия между web-клиентами и платформенным сервером
        /// </summary>
        internal readonly WorkerThread _workerThread;
    }
}
