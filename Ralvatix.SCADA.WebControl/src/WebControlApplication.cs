/*
 * Hosts one shared application server instance that tracks, for each pair of data source name and
 * ASP.NET session id, a remote project manager and a web client session. Both are keyed by the two
 * strings joined with no separator. Create builds the instance lazily, loads data sources and
 * common settings from the per-user configuration, and starts a timer that evicts project managers
 * idle for longer than the project leasing time. Authenticate must run first for a pair; the
 * listing methods then go through CheckUserName and CheckRemoteProjectManager before forwarding to
 * the manager's project. Managers are guarded by m_syncRoot, web sessions by locking their own
 * dictionary, and handed-out ports by locking m_usedPorts.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Security.Permissions;
using System.Threading;
using Ralvatix.ObjectModel;
using Ralvatix.ObjectModel.Server;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.SCADA.WebControl.Lib;
using Ralvatix.SCADA.WebControl.Linking;
using Ralvatix.SCADA.WebControl.Security;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Synchronization;
using Strings = Ralvatix.SCADA.WebControl.Resources.Strings;

namespace Ralvatix.SCADA.WebControl
{
	public class WebControlApplication : MarshalByRefObject, IDisposable, IApplicationServerManager, IApplicationServerManager2
	{
		#region  Constructors

		/// <summary>
		/// Defaults to the IANA dynamic port range 49152–65535; LoadConfiguration, called from
		/// Initialize, overwrites both bounds when the common section exists.
		/// </summary>
		private WebControlApplication()
		{
			StartWebSessionsPort = 49152;
			EndWebSessionsPort = 65535;
		}

		#endregion

		#region Constants

		/// <summary>
		/// Written into the data source list by LoadDataSoursesList whenever the loaded list
		/// reports a default port of zero.
		/// </summary>
		private const int m_defaultPortNumber = 4314;
		private const string m_dataSourcesSectionName = "dataSources";
		/// <summary>
		/// Compared with the whole-day part of the elapsed time, so a port becomes reusable only
		/// once 11 full days have passed since it was handed out.
		/// </summary>
		private const int MaxReUsePortDays = 10;

	    #endregion

        /// <summary>
        /// Volatile so the double-checked test in Create and Instance sees an instance only after
        /// Initialize has finished on it.
        /// </summary>
        private static volatile WebControlApplication s_instance;

        /// <summary>
        /// Serializes construction in Create, so only one instance is built when several threads
        /// reach it at once.
        /// </summary>
        private static readonly MultyThreadSynchronizer s_sync = new MultyThreadSynchronizer();
	    /// <summary>
	    /// Static and mutable, but read only when an instance's field is initialized, so a later
	    /// change affects only instances constructed afterwards.
	    /// </summary>
	    public static TimeSpan DeafaultProjectLeasing = new TimeSpan(1, 0, 0);

		public static TimeSpan DeafaultUserLeasingTime = new TimeSpan(0, 15, 0);

	    /// <summary>
	    /// Shared by every caller of the process; each successful call of the client-id overload of
	    /// Authenticate overwrites it.
	    /// </summary>
	    public static Guid ClientId = Guid.Empty;

	    /// <summary>
	    /// Assigned in InitializeLeasingTimer, the last step of Initialize. Dispose uses a non-null
	    /// timer as the sign that the manager dictionary exists.
	    /// </summary>
	    private Timer m_checkProjectLastAccessTimer;

	    /// <summary>
	    /// Set under m_syncRoot by Dispose; both Authenticate overloads check it under the same
	    /// lock and refuse new logins afterwards.
	    /// </summary>
	    private bool m_isDisposed;

	    // менеджер, обслуживающий запросы клиентов
	    // (здесь использовать не ThreadSafe словарь, а обычный, используя блокировки по событиям).
	    private IDictionary<string, RemoteProjectManager> m_remoteProjectManagers;

	    // сессии пользователей, ключ - (DataSource|SessionId) 
	    private readonly Dictionary<string, WebClientSession> m_webSessions = new Dictionary<string, WebClientSession>();
	    /// <summary>
	    /// Время таймаута клиента. Если в течении этого времени клиент не подает признаков жизни, то он удаляется из списка клиентов
	    /// </summary>
	    private TimeSpan m_projectLeasingTime = DeafaultProjectLeasing;

	    /// <summary>
	    /// Время таймаута клиента. Если в течении этого времени клиент не подает признаков жизни, то он удаляется из списка клиентов
	    /// </summary>
	    private TimeSpan m_userSessionLeasingTime = DeafaultUserLeasingTime;


	    /// <summary>
	    /// Объект синхронизации
	    /// </summary>
	    private readonly object m_syncRoot = new object();

	    /// <summary>
	    /// Attached to WebControlLog.Trace in Initialize, so it receives everything that log emits
	    /// from then on.
	    /// </summary>
	    private readonly DataGridViewTraceListener m_traceListener = new DataGridViewTraceListener();

	    /// <summary>
	    /// Filled from the dataSources configuration section. Every lookup of a data source name or
	    /// URL for new managers and sessions goes through it.
	    /// </summary>
	    private readonly Links m_dataSources = new Links();

	    /// <summary>
	    /// Check(1) is called once per newly created web session, never for a session that already
	    /// exists.
	    /// </summary>
	    private readonly WebControlSessionsLicense m_licenseManager = new WebControlSessionsLicense();



	    /// <summary>
	    /// Maps each port number to the local time it was last handed out by GetNotUsedPort. An
	    /// entry is only replaced when the same port is issued again after the reuse window.
	    /// </summary>
	    private Dictionary<int, DateTime> m_usedPorts = new Dictionary<int, DateTime>();

        public int UserSessionsCount => m_webSessions.Count;

        /// <summary>
        /// Copies the values under m_syncRoot, so callers can iterate the array while the timer or
        /// Dispose change the dictionary.
        /// </summary>
        public RemoteProjectManager[] Managers
		{
			get
			{
				lock (m_syncRoot)
				{
					var managers = new RemoteProjectManager[m_remoteProjectManagers.Count];
					m_remoteProjectManagers.Values.CopyTo(managers, 0);
					return managers;
				}
			}
		}

		/// <summary>
		/// Snapshot taken under the dictionary's own lock, the same lock used by session creation
		/// and removal.
		/// </summary>
		public WebClientSession[] WebClientSessions
	    {
	        get
	        {
	            lock (m_webSessions)
	            {
	                return m_webSessions.Values.ToArray();
	            }
	        }
	    }

        /// <summary>
        /// Applies the host language to the calling thread on every access, not only on the first.
        /// The setter replaces the shared instance without disposing the previous one.
        /// </summary>
        public static WebControlApplication Instance
        {
            get
            {
                HostConfiguration.Instance.ApplyLanguageToThread();

                if (s_instance == null)
                    Create();

                return s_instance;
            }
            set { s_instance = value; }
        }

		public TimeSpan UserSessionLeasingTime
		{
            get {
				return m_userSessionLeasingTime;
			}
			// Pushes the new value to every manager present at this moment, via the Managers
			// snapshot.
			set
			{
				m_userSessionLeasingTime = value;
				OnUserSessionLeasingTimeChanged();
			}
		}

		public TimeSpan ProjectLeasingTime
		{
            get
            {
				return m_projectLeasingTime;
			}
			// Reschedules the eviction timer, so the timer must already exist; that is the case
			// after Initialize.
			set
			{
				m_projectLeasingTime = value;
				OnProjectLeasingTimeChanged();
			}
		}

		public int StartWebSessionsPort { get; set; }

		public int EndWebSessionsPort {get;set;}

        public bool CollectUnusedViews { get; set; }


        internal DataGridViewTraceListener TraceListener
	    {
	        get
	        {
                return m_traceListener;
	        }
	    }

	    internal Links InternalDataSources
	    {
	        get { return m_dataSources; }
	    }

		/// <summary>
		/// Never zero after a configuration load, because LoadDataSoursesList replaces zero with
		/// 4314.
		/// </summary>
		public int DefaultPortNumber
		{
            get
            {
				return m_dataSources.DefaultPortNumber;
			}
		}

		public IEnumerable<string> GetDataSources()
		{
			return m_dataSources.GetSourcesNamesList();
		}

		/// <summary>
		/// Walks the configured range in ascending order and returns the first port that has no
		/// active TCP connection or listener and that was not handed out within the reuse window.
		/// It also records that port as in use. Example: with the range 49152–49154, where 49152
		/// has a listener, 49153 was issued 3 days ago and 49154 is free, the result is 49154. The
		/// bounds are clamped to 0–65535 and read from Instance. If the start is above the end,
		/// nothing is scanned and InvalidOperationException is thrown.
		/// </summary>
		public int GetNotUsedPort()
		{
			int first = Math.Max(Instance.StartWebSessionsPort, 0);
			int last = Math.Min(Instance.EndWebSessionsPort, 65535);

		    IPEndPoint[] activeTcpListeners;
			TcpConnectionInformation[] activeTcpConnections;

			try
			{
				// Evaluate current system tcp connections. This is the same information provided
				// by the netstat command line application, just in .Net strongly-typed object
				// form.  We will look through the list, and if the port we would like to use
				// is occupied, we skip it.
				IPGlobalProperties ipGlobalProperties = IPGlobalProperties.GetIPGlobalProperties();
				activeTcpListeners = ipGlobalProperties.GetActiveTcpListeners();
				activeTcpConnections = ipGlobalProperties.GetActiveTcpConnections();

				// Look for the port in the active ones.
                for (int port = first; port <= last; port++)
				{
					// Find port in Connections and listeners.
					if (
						!activeTcpConnections.Any(tcpListener => tcpListener.LocalEndPoint.Port == port) &&
						!activeTcpListeners.Any(tcpListener => tcpListener.Port == port))
					{
						WebControlLog.Trace.TraceData(
							TraceEventType.Information,
							0,
							"GetNotUsedPort: " + port);
						// Taken before entering the lock, so the stored time can precede the
						// moment the entry is actually written.
						var curDate = DateTime.Now;
						lock (m_usedPorts)
						{
						if (!m_usedPorts.ContainsKey(port))
						{
							m_usedPorts.Add(port, curDate);
							return port;
						}
						else
						{
							var savedDate = m_usedPorts[port];
							// Example: a port saved 10 days 23 hours ago gives Days = 10, which is
							// not above 10, so it is skipped; at 11 days it is reissued.
							if ((curDate - savedDate).Days > MaxReUsePortDays)
							{
								m_usedPorts.Remove(port);
								m_usedPorts.Add(port, curDate);
								return port;
							}
						}
						}
					}
				}
			}
			catch (NetworkInformationException e)
			{
				// Only failures from reading the system TCP tables are wrapped here. Running out
				// of ports falls through to the InvalidOperationException below.
				throw new WebControlException(Strings.CannotGetNotUsedPortsInformation, e);
			}

			throw new InvalidOperationException(Strings.WebControlProcessOutOfPorts);
		}

        public static Configuration GetConfiguration()
        {
            return HostConfiguration.Instance.OpenConfiguration(ConfigurationUserLevel.PerUserRoamingAndLocal);
        }

		/// <summary>
		/// Получение ссылки на экземпляр WebControlApplication (сервер приложений) задиного ПО по
		/// имени источника данных и Id сессии ASP.NET в которой запускается Web-клиент.
		/// </summary>
		/// <param name="dataSource"> Имя источника данных </param>
		/// <param name="sessionId"> Id сессии ASP.NET в которой запускается Web-клиент </param>
		/// <returns></returns>
		public string GetApplicationServerURL(string dataSource, string sessionId)
		{
			// The session is found only if Authenticate created it for the same data source and
			// session id. Otherwise the caller is told the session has expired.
			lock (m_webSessions)
			{
				var key = dataSource + sessionId;
				WebClientSession session;
				if (m_webSessions.TryGetValue(key, out session))
					return session.SessionURL;
			}

			throw new WebControlSessionExpiredException(Strings.SessionHasExpired);
		}


		/// <summary>
		/// Sets the disposed flag and detaches the managers under the lock, then disposes them
		/// outside it so manager disposal does not run while m_syncRoot is held. Next come the
		/// timer and the web sessions, the latter iterated from an array copy rather than the live
		/// dictionary. Any exception is logged and swallowed, which also skips the steps after the
		/// one that failed.
		/// </summary>
		public void Dispose()
		{
			try
			{
				RemoteProjectManager[] managers = null;
				lock (m_syncRoot)
				{
					m_isDisposed = true;
					if (m_checkProjectLastAccessTimer != null)
					{
						managers = new RemoteProjectManager[m_remoteProjectManagers.Count];
						m_remoteProjectManagers.Values.CopyTo(managers, 0);
						m_remoteProjectManagers.Clear();	
					}
				}

				if (managers != null)
				{
                    foreach (var remoteProjectManager in managers)
					{
						remoteProjectManager.Dispose();
					}
				}

                if (m_checkProjectLastAccessTimer != null)
                    m_checkProjectLastAccessTimer.Dispose();

				foreach (var session in m_webSessions.Values.ToArray())
					session.Dispose();

				m_webSessions.Clear();
			}
			catch (Exception e)
			{
				Log.TraceError(WebControlLog.Trace, e, null, false);
			}
		}

		/// <summary>
		/// Sets both the due time and the period to the new value, so the next sweep comes one full
		/// leasing period after the change.
		/// </summary>
		private void OnProjectLeasingTimeChanged() 
        {
			m_checkProjectLastAccessTimer.Change(m_projectLeasingTime, m_projectLeasingTime);
		}

		/// <summary>
		/// Errors are logged, not thrown. A manager that throws stops the update for the managers
		/// after it in the snapshot.
		/// </summary>
		private void OnUserSessionLeasingTimeChanged() {
			try
			{
                foreach (RemoteProjectManager manager in Managers)
				{
					manager.UserSessionLeasingTime = UserSessionLeasingTime;
				}
			}
			catch(Exception e) {
				Log.TraceError(WebControlLog.Trace, e, null, false);
			}
		}

		// Персональные сессии пользователей
        public bool Authenticate(string dataSource, string sessionId, string userName, string ipAddress, string userPassword)
        {
            // Empty strings are also reported as ArgumentNullException. The whole login runs under
            // m_syncRoot, so the eviction timer cannot remove the manager between the project
            // login and the session login. The project login comes first: if it throws, no web
            // session is created. SecurityException from the session login passes through
            // unchanged, any other exception is wrapped. The method either returns true or throws.
            if (string.IsNullOrEmpty(dataSource))
                throw new ArgumentNullException("dataSource");
			if (string.IsNullOrEmpty(sessionId))
				throw new ArgumentNullException("sessionId");

			lock (m_syncRoot)
		    {
                if (m_isDisposed)
                    throw new ObjectDisposedException(Strings.WebControlApplicationDisposed);

                // The user signs in to the server's own view of the project too, which the listings check (CheckUserName).
                GetRemoteProjectManager(dataSource, sessionId).Project.LogIn(userName, userPassword, Guid.NewGuid(), sessionId);
                // Can throw WebControlException when the data source is not configured or the
                // license check fails; the project login above has already happened by then.
                var session = GetWebClientSession(dataSource, sessionId);

				try {
					session.Login(userName, ipAddress, userPassword);
				} catch (SecurityException) {
                    throw;
				} catch (Exception e) {
					throw new WebControlException(Strings.RemoteProjectConnectionError, e);
				}

				return true;
			}
        }

        /// <summary>
        /// Same sequence as the other overload, but the session login receives a fresh Guid each
        /// time. The caller's clientId is stored in the process-wide ClientId only after the
        /// session login succeeds.
        /// </summary>
        public bool Authenticate(Guid clientId, string dataSource, string sessionId, string userName, string ipAddress, string userPassword)
        {
            if (string.IsNullOrEmpty(dataSource))
                throw new ArgumentNullException("dataSource");
            if (string.IsNullOrEmpty(sessionId))
                throw new ArgumentNullException("sessionId");

            lock (m_syncRoot)
            {
                if (m_isDisposed)
                    throw new ObjectDisposedException(Strings.WebControlApplicationDisposed);

                GetRemoteProjectManager(dataSource, sessionId).Project.LogIn(userName, userPassword, Guid.NewGuid(), sessionId);
                var session = GetWebClientSession(dataSource, sessionId);

                try
                {
                    var id = Guid.NewGuid();
                    session.Login(id, userName, ipAddress, userPassword);
                    
                    ClientId = clientId;
                }
                catch (SecurityException)
                {
                    throw;
                } catch(Exception e)
                {
                    throw new WebControlException(Strings.RemoteProjectConnectionError, e);
                }

                return true;
            }
        }

        /// <summary>
        /// The lookup runs under the dictionary lock. Creation happens only on a miss: it checks
        /// that the data source is configured, charges one session to the license manager, and
        /// stores the new session under the joined key. Any failure during creation, including the
        /// license check, is logged and rethrown as an activation error.
        /// </summary>
        private WebClientSession GetWebClientSession(string dataSource, string sessionId)
		{
			var key = dataSource + sessionId;

			WebClientSession session;
			bool found;
			lock (m_webSessions)
				found = m_webSessions.TryGetValue(key, out session);
            if (!found)
            {
                if (InternalDataSources.ContainsDataSourceName(dataSource))
                {
                    try
                    {
                        m_licenseManager.Check(1);
                        session = new WebClientSession(dataSource, InternalDataSources.GetDataSourceUrl(dataSource),
                                                       sessionId);
                        lock (m_webSessions)
                            m_webSessions[key] = session;
                    }
                    catch (Exception e)
                    {
                        Log.TraceError(WebControlLog.Trace, e, null, false);
                        throw new WebControlException(
                            Properties.Resources.DataRateWebControlApplicationServerActivationError, e);
                    }
                }
                else
                {
                    throw new WebControlException(
                        String.Format(Properties.Resources.ThereIsNoEntryForSpecifiedDataSourceInServerConfiguration,
                                      dataSource));
                }
            }
			return session;
		}

		/// <summary>
		/// Rebuilds the key from the session's own DataSource and SessionId. If no entry matches,
		/// nothing changes.
		/// </summary>
		internal void RemoveWebClientSession(WebClientSession session)
        {
			lock (m_webSessions)
			{
				var key = session.DataSource + session.SessionId;
				m_webSessions.Remove(key);
			}
		}


		#region ProjectControlRequests

		/// <summary>
		/// Takes no lock itself; its callers, Authenticate and CheckUserName, already hold
		/// m_syncRoot. On a miss it creates a manager for the configured URL of the data source and
		/// stores it. An unknown data source or a failing constructor becomes a
		/// WebControlException.
		/// </summary>
		private RemoteProjectManager GetRemoteProjectManager(
			string dataSource, string sessionId) 
		{
			var key = dataSource + sessionId;
			RemoteProjectManager remoteProjectManager = null;
			if (!m_remoteProjectManagers.ContainsKey(key))
			{
                if (InternalDataSources.ContainsDataSourceName(dataSource))
                {
                    try
                    {
                        remoteProjectManager = new RemoteProjectManager(dataSource,
                            InternalDataSources.GetDataSourceUrl(dataSource));
                        m_remoteProjectManagers[key] = remoteProjectManager;
                    }
                    catch (Exception e)
                    {
                        throw new WebControlException(
                            Properties.Resources.DataRateWebControlApplicationServerActivationError,
                            e);
                    }
                }
                else
                {
                    throw new WebControlException(String.Format(
                        Properties.Resources.
                            ThereIsNoEntryForSpecifiedDataSourceInServerConfiguration, dataSource));
                }
            }
			else
			{
				remoteProjectManager = m_remoteProjectManagers[key];
			}

			return remoteProjectManager;
		}

        /// <summary>
        /// Does nothing when no manager exists for the pair. The manager stays registered until the
        /// timer sweep or CheckRemoteProjectManager removes it.
        /// </summary>
        public void EndUserSession(string dataSource, string userName, string sessionId)
        {
            lock (m_syncRoot)
            {
                RemoteProjectManager remoteProjectManager;

                if (m_remoteProjectManagers.TryGetValue(dataSource + sessionId, out remoteProjectManager))
                {
                    remoteProjectManager.Project.EndUserSession(sessionId);
                }
            }
        }

        /// <summary>
        /// CheckUserName runs first; it may create a manager but throws unless the session and user
        /// are logged in to it. CheckRemoteProjectManager then confirms the project is still valid.
        /// </summary>
        public Ralvatix.ObjectModel.Server.ProjectItemInfo[] ListProjectItems(
			string userName, string sessionId, string dataSource) 
		{
            if (string.IsNullOrEmpty(dataSource))
                throw new ArgumentNullException("dataSource");

            CheckUserName(dataSource, userName, sessionId);

			var remoteProject = CheckRemoteProjectManager(dataSource, sessionId);
			return remoteProject.Project.ListProjectItems();
		}


		/// <summary>
		/// The project name is used as the data source name in both checks.
		/// </summary>
		internal RemoteProjectManager GetManager(string projectName, string userName, string sessionId)
		{
			CheckUserName(projectName, userName, sessionId);
			return CheckRemoteProjectManager(projectName, sessionId);
		}

		/// <summary>
		/// A missing manager and a project whose CheckProjectId throws ObjectModelServerException
		/// both end in SecurityException. In the second case the manager is first removed and
		/// disposed under the lock, so the pair must authenticate again. Other exception types
		/// propagate and leave the manager registered.
		/// </summary>
		internal RemoteProjectManager CheckRemoteProjectManager(string dataSource, string sessionId) 
		{
			var key = dataSource + sessionId;
			lock(m_syncRoot) 
			{
                if (!m_remoteProjectManagers.ContainsKey(key))
                    throw new SecurityException(Strings.RemoteProjectHasBeenCleaned);

				var manager = m_remoteProjectManagers[key];
				try
				{
					manager.Project.CheckProjectId();
				}
				catch (ObjectModelServerException)
				{
					m_remoteProjectManagers.Remove(key);
					manager.Dispose();
					throw new SecurityException(Strings.RemoteProjectHasBeenCleaned);
				}

				return manager;	
			}
			
		}
		#endregion


        #region ExplorerMethodsResponse

        /// <summary>
        /// Same checks in the same order as ListProjectItems before forwarding to the project.
        /// </summary>
        public Ralvatix.ObjectModel.Server.ObjectTreeNodeInfo[] ListProjectItemTreeNodes(
			string userName, string sessionId, string dataSource, Guid projectItemId, Guid treeId)
		{
            if (string.IsNullOrEmpty(dataSource))
                throw new ArgumentNullException("dataSource");

            CheckUserName(dataSource, userName, sessionId);
			var manager = CheckRemoteProjectManager(dataSource, sessionId);
			return manager.Project.ListProjectItemTreeNodes(projectItemId, treeId);
		}

		/// <summary>
		/// Same checks in the same order as ListProjectItems before forwarding to the project.
		/// </summary>
		public Ralvatix.ObjectModel.Server.PresentationInfo[] ListPresentations(string userName, 
			string sessionId, string dataSource, Guid projectItemId, Guid treeId, Guid nodeId) 
		{
            if (string.IsNullOrEmpty(dataSource))
                throw new ArgumentNullException("dataSource");
			
			CheckUserName(dataSource, userName, sessionId);
			var manager = CheckRemoteProjectManager(dataSource, sessionId);
			return manager.Project.ListPresentations(projectItemId, treeId, nodeId);
		}

		#endregion

		#region IApplicationServerManager

		// The site lists the project through the web contract: each item of the project is a branch over its object tree.
		WebProjectItemInfo[] IApplicationServerManager.ListProjectItems(string userName, string sessionId, string projectName)
		{
			// These members are explicit interface implementations. Callers through
			// IApplicationServerManager get web contract arrays, while callers typed as this class
			// get the object model arrays. Every item is reported as a Branch over the primary
			// tagged object tree.
			return ListProjectItems(userName, sessionId, projectName).Select(item => new WebProjectItemInfo
				{ Id = item.Id, Name = item.Name, TreeId = TaggedObjectPrimaryTree.TreeId, ProjectItemType = WebProjectItemType.Branch }).ToArray();
		}

		/// <summary>
		/// Only Id, Name and IsFolder are carried over to the web contract.
		/// </summary>
		WebObjectTreeNodeInfo[] IApplicationServerManager.ListProjectItemTreeNodes(string userName, string sessionId, string projectName, Guid projectItemId, Guid treeId)
		{
			return ListProjectItemTreeNodes(userName, sessionId, projectName, projectItemId, treeId)
				.Select(node => new WebObjectTreeNodeInfo { Id = node.Id, Name = node.Name, IsFolder = node.IsFolder }).ToArray();
		}

		WebPresentationInfo[] IApplicationServerManager.ListPresentations(string userName, string sessionId, string projectName, Guid projectItemId, Guid treeId, Guid objectId)
		{
			// The presentation type is turned into a code by ApplicationServerServiceHandler, and
			// the last constructor argument is always an empty string.
			return ListPresentations(userName, sessionId, projectName, projectItemId, treeId, objectId).Select(presentation => new WebPresentationInfo(presentation.Name,
				ApplicationServerServiceHandler.GetPresentationTypeCode(presentation.PresentationType), projectItemId, treeId, objectId, string.Empty)).ToArray();
		}

		#endregion

        
        #region Create

        /// <summary>
        /// Double-checked locking: the instance is fully initialized before it is published to the
        /// volatile field. If Initialize throws, s_instance stays null and the next call tries
        /// again.
        /// </summary>
        public static void Create()
        {
            if (s_instance == null)
            {
                using (new Lock(s_sync))
                {
                    if (s_instance == null)
                    {
                        var instance = new WebControlApplication();
                        instance.Initialize();
                        s_instance = instance;
                    }
                }
            }
        }

        /// <summary>
        /// Loads the configuration under the same FileSync name that LoadConfiguration and
        /// SaveConfiguration use. Then it creates the manager dictionary and attaches the trace
        /// listener. The timer starts last because its callback enumerates the dictionary.
        /// </summary>
        private void Initialize()
        {
            using (new FileSync("{FA63EFAF-288C-43e5-BE29-C0125CAC2982}"))
            {
                LoadConfiguration(GetConfiguration());
            }

            m_remoteProjectManagers = new Dictionary<string, RemoteProjectManager>();
            WebControlLog.Trace.Listeners.Add(TraceListener);

            InitializeLeasingTimer();
        }

        #endregion

        #region  Initialization and Deinitialization

        // инициализация таймера моментов убийства сессий
        private void InitializeLeasingTimer()
        {
			// The timer is created without a schedule; the Change call after it starts the first
			// sweep one leasing period after initialization, repeating every period. Expired
			// managers are detached under m_syncRoot and disposed afterwards outside the lock.
			// Errors are logged so the timer keeps running.
			m_checkProjectLastAccessTimer = new System.Threading.Timer(delegate
            {
                try
                {
					var managersForDispose = new List<RemoteProjectManager>();
                    lock (m_syncRoot)
                    {
                        // Делаем в цикле, т.к. коллекция модифицированна внутри цикла
                        bool f;
                        do
                        {
                            f = false;
                            foreach (KeyValuePair<string, RemoteProjectManager> keyValuePair in m_remoteProjectManagers)
                            {
                                // Math.Abs makes a LastAccess in the future count as elapsed too.
                                // Example: with a one-hour lease, a last access 70 minutes ago
                                // gives 4,200,000 ms, which exceeds 3,600,000, so the manager is
                                // evicted.
                                if (Math.Abs((DateTime.UtcNow - keyValuePair.Value.LastAccess).TotalMilliseconds) > 
									m_projectLeasingTime.TotalMilliseconds)
                                {
									managersForDispose.Add(keyValuePair.Value);
                                    m_remoteProjectManagers.Remove(keyValuePair.Key);
                                    f = true;
                                    break;
                                }
                            }
                        } while (f);
                    }

					foreach (var remoteProjectManager in managersForDispose)
					{
						remoteProjectManager.Dispose();
					}
                }
                catch (Exception e)
                {
                    Log.TraceError(WebControlLog.Trace, e, null, false);
                }
            });
			
            // Со временем
            m_checkProjectLastAccessTimer.Change(m_projectLeasingTime, m_projectLeasingTime);
        }

        #endregion

        #region Utils

        /// <summary>
        /// Uses the registered manager, or creates one through GetRemoteProjectManager, which
        /// throws for an unconfigured data source. It then requires the session id to be known to
        /// the project, or reports the session as expired. Finally it requires the user name to be
        /// logged in, or throws SecurityException.
        /// </summary>
        internal void CheckUserName(string dataSource, string userName, string sessionId)
        {
            string key = dataSource + sessionId;

            lock (m_syncRoot)
            {
                var remoteProject = m_remoteProjectManagers.ContainsKey(key) ? m_remoteProjectManagers[key] : GetRemoteProjectManager(dataSource, sessionId);
                if (!remoteProject.Project.ContainsSessions(sessionId))
                    throw new WebControlSessionExpiredException(
                        string.Format(Properties.Resources.SessionHasExpired, userName));

                // проверка - пользователь с таким userName должен быть залогинен в сессиии sessionId
                if (!remoteProject.Project.IsUserLogedIn(userName))
                    throw new SecurityException(string.Format("Не правильное имя пользователя:{0} для сессии:{1}...", userName, sessionId));
            }
        }

        #endregion

        #region Configuration

        /// <summary>
        /// Reloading assigns the leasing fields directly rather than through the properties. The
        /// timer schedule and the existing managers therefore keep their previous values.
        /// </summary>
        public void LoadConfiguration()
        {
            using (new FileSync("{FA63EFAF-288C-43e5-BE29-C0125CAC2982}"))
            {
                LoadConfiguration(GetConfiguration());
            }
        }

        /// <summary>
        /// Data sources load first. When the common section is absent, the leasing times, port
        /// range and view flag keep their current values.
        /// </summary>
        public void LoadConfiguration(Configuration config)
        {
			LoadDataSoursesList(m_dataSources, config);

			var section = config.Sections[WebControlApplicationCommonSection.SectionName] as WebControlApplicationCommonSection;

            if (section != null)
            {
				m_userSessionLeasingTime = section.UserSessionLeasingTime;
				m_projectLeasingTime = section.ProjectLeasingTime;
                StartWebSessionsPort = section.StartWebSessionsPort;
                EndWebSessionsPort = section.EndWebSessionsPort;
                CollectUnusedViews = section.CollectUnusedViews;
            }
        }

        public void SaveConfiguration()
        {
            using (new FileSync("{FA63EFAF-288C-43e5-BE29-C0125CAC2982}"))
            {
                SaveConfiguration(GetConfiguration());
            }
        }

        /// <summary>
        /// Creates the dataSources and common sections if the configuration lacks them. A failing
        /// Save is logged to ObjectModelLog and not rethrown.
        /// </summary>
        public void SaveConfiguration(Configuration config)
        {
			SaveDataSourcesList(m_dataSources, config);

			var section = config.Sections[WebControlApplicationCommonSection.SectionName] as WebControlApplicationCommonSection;

			if (section == null) {
				section = new WebControlApplicationCommonSection();
				config.Sections.Add(WebControlApplicationCommonSection.SectionName, section);
			}

			section.UserSessionLeasingTime = m_userSessionLeasingTime;
			section.ProjectLeasingTime = m_projectLeasingTime;
            section.StartWebSessionsPort = StartWebSessionsPort;
            section.EndWebSessionsPort = EndWebSessionsPort;
            section.CollectUnusedViews = CollectUnusedViews;

			try
			{
				config.Save();
			}
            catch (Exception e)
			{
                Log.TraceError(ObjectModelLog.Trace, e, null);
            }			
        }

        #endregion

        #region DataSours

        /// <summary>
        /// The list is loaded only when the section exists. The zero-port fallback still applies,
        /// so a configuration without the section yields the default port 4314.
        /// </summary>
        private static void LoadDataSoursesList(Links dataSources, Configuration config)
        {
            if (dataSources == null)
                throw new ArgumentNullException(m_dataSourcesSectionName);

            if (config == null)
                throw new ArgumentNullException("config");

			var dataSourcesSection = config.Sections[m_dataSourcesSectionName] as LinksSection;

			if (dataSourcesSection != null)
            {
				dataSources.Load(dataSourcesSection);
            }

            if (dataSources.DefaultPortNumber == 0)
            {
                dataSources.DefaultPortNumber = m_defaultPortNumber;
            }
        }

        /// <summary>
        /// Adds an empty LinksSection to the configuration first if none exists, then lets Links
        /// write into it.
        /// </summary>
        private static void SaveDataSourcesList(Links dataSources, Configuration config)
        {
            if (dataSources == null)
                throw new ArgumentNullException(m_dataSourcesSectionName);

            if (config == null)
                throw new ArgumentNullException("config");

			var dataSourceSection = config.Sections[m_dataSourcesSectionName] as LinksSection;
			if (dataSourceSection == null)
			{
				dataSourceSection = new LinksSection();
				config.Sections.Add(m_dataSourcesSectionName, dataSourceSection);
			}

			dataSources.Save(dataSourceSection);
        }

        #endregion


        /// <summary>
        /// In .NET Remoting, returning null here gives the object an infinite lease, so the remote
        /// reference does not expire.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.Infrastructure)]
        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
