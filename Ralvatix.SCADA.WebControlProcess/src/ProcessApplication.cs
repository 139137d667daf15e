/*
 * Hosts one web-control session as its own process, which acts as a remoting server for the local
 * web site and a remoting client of the runtime project server. EndInit runs in a fixed order: it
 * registers the server channel, then the client channel, then the ApplicationService endpoint. It
 * then connects to the project server, builds the remote project and records the startup time.
 * Command-line switches parsed once into Arguments drive ports, URLs and timeouts. Two timers
 * share the IsWork flag: the lease check clears it when the session expires, and the exit timer
 * then ends the process through Exit.
 */
namespace Ralvatix.SCADA.WebControl.Process
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Configuration;
    using System.Linq;
    using System.Net;
    using System.Net.Sockets;
    using System.Runtime.Remoting;
    using System.Runtime.Remoting.Channels;
    using System.Runtime.Remoting.Channels.Tcp;
    using System.Runtime.Serialization.Formatters;
    using System.Threading;
    using System.Windows.Forms;

    using ObjectModel;
    using ObjectModel.ProjectManaging;
    using ObjectModel.Server;

    using SCADA.Core;
    using SCADA.Core.Server;

    using SCADA.WebControl.Lib;

    using Tools;
    using Tools.HostFramework;
    using Tools.Logging;
    using Tools.RemotingCompression;
    using Tools.Security;
    using Tools.Synchronization;
    /// <summary>
    /// Runs the session process: it is initialised through BeforeInit and EndInit, then Run blocks
    /// until the process is ended by Exit, Logoff or a timer.
    /// </summary>
    public sealed class ProcessApplication : IApplicationControl, IDisposable, IVerifyApplication
    {
        /// <summary>
        /// The message-loop context that Run blocks on; it is created at the start of EndInit, so
        /// Run needs EndInit to have been called first.
        /// </summary>
        private ApplicationContext _applicationContext;
        private static readonly object _sync = new object();

        /// <summary>
        /// Parsed once from the command line and then only read; volatile together with the
        /// double-checked lock in Arguments so that other threads see the finished dictionary.
        /// </summary>
        private static volatile Dictionary<string, string> _arguments;
        private ProjectServer _server;
        private ProjectStructure _projectStructure;
        private volatile bool _isInitComplete;
        /// <summary>
        /// Holds a non-socket failure from EndInit so that IsInitializationComplete can rethrow it
        /// to callers instead of reporting false forever.
        /// </summary>
        private Exception _initializationException;
        /// <summary>
        /// Static named mutex keyed by SessionId; it is created after initialisation and closed in
        /// Dispose.
        /// </summary>
        private static Mutex _mtx;
        private TimerThread _timerGC;
        private TimerThread _exitTimer;
        /// <summary>
        /// Shared run flag read by both timer handlers: true keeps the lease check running, and
        /// false makes the exit timer end the process.
        /// </summary>
        private bool m_isWork = true;
        /// <summary>
        /// Sets Instance and starts both timers before any initialisation, so the lease timer can
        /// fire while EndInit is still running.
        /// </summary>
        public ProcessApplication()
        {
            HostConfiguration.Instance.ApplyLanguageToThread();
            HostConfiguration.Instance.IsUIEnabled = false;
            WebControlProcessLog.Trace.TraceInformation(string.Format("Идентификатор сессии: {0}", SessionId));
            Instance = this;
            // The exit timer ticks on 30000/30000 and only acts once IsWork is false, so a cleared
            // flag ends the process at a later tick.
            _exitTimer = new TimerThread(30000, 30000);
            _exitTimer.Tick += OnTickExitTimer;
            _exitTimer.Start();
            // The lease timer (60000/60000) calls CheckLastAccess while IsWork is true.
            _timerGC = new TimerThread(60000, 60000);
            _timerGC.Tick += OnTickCheckLastAccess;
            _timerGC.Start();
            this.IsWork = true;
        }
        internal static ProcessApplication Instance { get; private set; }

        /// <summary>
        /// Lazily parses the process command line on first access; every switch-based property
        /// below reads from it.
        /// </summary>
        internal static Dictionary<string, string> Arguments
        {
            get
            {
                if (_arguments == null)
                {
                    lock (_sync)
                    {
                        if (_arguments == null)
                        {
                            _arguments = ParseArguments(Environment.GetCommandLineArgs());
                        }
                    }
                }
                return _arguments;
            }
        }

        internal string ServerURL
        {
            get { return Arguments["ServerURL"]; }
        }

        internal string ProjectName
        {
            get { return Arguments["ProjectName"]; }
        }

        /// <summary>
        /// Taken from the /DataExchangePeriod switch, then from the app setting of the same name;
        /// an absent or unparsable value gives 1000.
        /// </summary>
        internal int DataExchangePeriod
        {
            get
            {
                string value;
                if (!Arguments.TryGetValue("DataExchangePeriod", out value))
                {
                    value = ConfigurationManager.AppSettings["DataExchangePeriod"];
                }
                int result;
                if (!Int32.TryParse(value, out result))
                {
                    result = 1000;
                }
                return result;
            }
        }

        /// <summary>
        /// Defaults to true only when the switch is absent; a present but unparsable value such as
        /// "yes" gives false.
        /// </summary>
        internal bool WebRemoteControl
        {
            get
            {
                string value;
                if (!Arguments.TryGetValue("WebRemoteControl", out value))
                {
                    return true;
                }
                bool result;
                return bool.TryParse(value, out result) && result;
            }
        }

        /// <summary>
        /// The switch is in milliseconds, and the indexer throws if it is missing; an unparsable
        /// value falls back to 5 minutes, which is 300000 ms.
        /// </summary>
        internal TimeSpan UserSessionLeasingTime
        {
            get
            {
                double temp;
                if (!Double.TryParse(Arguments["UserSessionLeasingTime"], out temp))
                {
                    temp = TimeSpan.FromMinutes(5).TotalMilliseconds;
                }
                return TimeSpan.FromMilliseconds(temp);
            }
        }

        internal string SessionId
        {
            get { return Arguments["SessionId"]; }
        }

        /// <summary>
        /// Rethrows the stored EndInit failure on every read, so callers polling this flag get the
        /// original error rather than false.
        /// </summary>
        internal bool IsInitializationComplete
        {
            get
            {
                if (_initializationException != null)
                {
                    throw _initializationException;
                }
                return _isInitComplete;
            }
        }

        /// <summary>
        /// On a RemotingException it re-fetches the ProjectStructure proxy from the server and
        /// retries once; a second failure propagates to the caller.
        /// </summary>
        internal PresentationInfo[] ListPresentations(Guid projectID, Guid treeId, Guid nodeId)
        {
            HostConfiguration.Instance.ApplyLanguageToThread();
            try
            {
                return _projectStructure.ListPresentations(projectID, treeId, nodeId);
            }
            catch (RemotingException)
            {
                _projectStructure = (ProjectStructure)_server.GetService(typeof(ProjectStructure));
                return _projectStructure.ListPresentations(projectID, treeId, nodeId);
            }
        }

        /// <summary>
        /// Получает или задает идентификатор клиента.
        /// </summary>
        public Guid ClientId { get; private set; }

        /// <summary>
        /// Set from security.LastUser after each successful login; the lease-expiry log message
        /// reads its Name.
        /// </summary>
        internal IProjectUser User { get; set; }

        /// <summary>
        /// Uses this machine's address and the current ClientId, which stays Guid.Empty until one
        /// of the Guid overloads has set it.
        /// </summary>
        internal void Login(string userName, byte[] passwordHash)
        {
            string ipAdress = LocalIpAddress.Get();
            Login(userName, ipAdress, passwordHash);
        }

        /// <summary>
        /// ProjectSecurityException is logged and wrapped in the web-control SecurityException; any
        /// other error, including the WebControlException from the null checks, is logged and
        /// rethrown as is.
        /// </summary>
        internal void Login(string userName, string ipAddress, byte[] passwordHash)
        {
            WebControlProcessLog.Trace.TraceInformation("Вход пользователя: {0}", userName);
            try
            {
                ObjectModel.ProjectManaging.Project project = ObjectModel.ProjectManaging.Project.Instance;
                if (project == null)
                {
                    throw new WebControlException(Resources.Strings.LoginUserServiceNotFound);
                }

                ILoginUser security = (ILoginUser) project.GetService(typeof (ILoginUser));
                if (security == null)
                {
                    throw new WebControlException(Resources.Strings.LoginUserServiceNotFound);
                }

                security.LoginUser(false, ipAddress, ClientId, userName, passwordHash);
                User = security.LastUser;
                WebControlProcessLog.Trace.TraceInformation("Вход пользователя: {0} выполнен.", userName);
            }
            catch (ProjectSecurityException ex)
            {
                Log.TraceCritical(WebControlProcessLog.Trace, ex, false);
                throw new WebControl.Lib.SecurityException(Resources.Strings.RemoteProjectConnectionError, ex);
            }
            catch (Exception ex)
            {
                Log.TraceCritical(WebControlProcessLog.Trace,ex, false);
                throw;
            }
        }
        
        /// <summary>
        /// Plain-password variant: it stores the client id on this object, on the server proxy and
        /// on the project before logging in, so the login and later permission checks use the same
        /// id.
        /// </summary>
        internal void Login(Guid clientId, string userName, string ipAddress, string password)
        {
            WebControlProcessLog.Trace.TraceInformation("Вход пользователя: {0}", userName);
            try
            {
                ObjectModel.ProjectManaging.Project project = ObjectModel.ProjectManaging.Project.Instance;
                if (project == null)
                {
                    throw new WebControlException(Resources.Strings.LoginUserServiceNotFound);
                }

                ILoginUser security = (ILoginUser)project.GetService(typeof(ILoginUser));
                if (security == null)
                {
                    throw new WebControlException(Resources.Strings.LoginUserServiceNotFound);
                }
                this.ClientId = clientId;

                _server.ClientId = clientId;
                // The project checks its client's permissions (conditions, desktops) under the id the user signs in with.
                project.ClientId = clientId;
                security.LoginUser(false, ipAddress, clientId, userName, password);
                User = security.LastUser;
                WebControlProcessLog.Trace.TraceInformation("Вход пользователя: {0} выполнен.", userName);
            }
            catch (ProjectSecurityException ex)
            {
                Log.TraceCritical(WebControlProcessLog.Trace, ex, false);
                throw new WebControl.Lib.SecurityException(Resources.Strings.RemoteProjectConnectionError, ex);
            }
            catch (Exception ex)
            {
                Log.TraceCritical(WebControlProcessLog.Trace, ex, false);
                throw;
            }
        }

        /// <summary>
        /// Returns false when the project has no user of that name; it is true only for a user
        /// whose authentication type is ActiveDirectory.
        /// </summary>
        public bool IsADUser(string userName)
        {
            ObjectModel.ProjectManaging.Project project = ObjectModel.ProjectManaging.Project.Instance;
            if (project == null)
            {
                throw new WebControlException(Resources.Strings.LoginUserServiceNotFound);
            }

            ILoginUser security = (ILoginUser)project.GetService(typeof(ILoginUser));
            ProjectUser user=(ProjectUser)security.GetUser(userName);

            return (user != null && user.AuthenticationType == AuthenticationType.ActiveDirectory);
        }

        /// <summary>
        /// Same as the password overload except that it passes a password hash to LoginUser.
        /// </summary>
        internal void Login(Guid clientId, string userName, string ipAddress, byte[] passwordHash)
        {
            WebControlProcessLog.Trace.TraceInformation("Вход пользователя: {0}", userName);
            try
            {
                ObjectModel.ProjectManaging.Project project = ObjectModel.ProjectManaging.Project.Instance;
                if (project == null)
                {
                    throw new WebControlException(Resources.Strings.LoginUserServiceNotFound);
                }

                ILoginUser security = (ILoginUser)project.GetService(typeof(ILoginUser));
                if (security == null)
                {
                    throw new WebControlException(Resources.Strings.LoginUserServiceNotFound);
                }
                this.ClientId = clientId;

                _server.ClientId = clientId;
                // The project checks its client's permissions (conditions, desktops) under the id the user signs in with.
                project.ClientId = clientId;
                security.LoginUser(false, ipAddress, clientId, userName, passwordHash);
                User = security.LastUser;
                WebControlProcessLog.Trace.TraceInformation("Вход пользователя: {0} выполнен.", userName);
            }
            catch (ProjectSecurityException ex)
            {
                Log.TraceCritical(WebControlProcessLog.Trace, ex, false);
                throw new WebControl.Lib.SecurityException(Resources.Strings.RemoteProjectConnectionError, ex);
            }
            catch (Exception ex)
            {
                Log.TraceCritical(WebControlProcessLog.Trace,ex, false);
                throw;
            }
        }


        /// <summary>
        /// Recorded in the finally block of EndInit, even when EndInit fails; CheckLastAccess
        /// measures the lease from it while no ApplicationService instance exists.
        /// </summary>
        internal DateTime StartupTime { get; private set; }

        public string SingleInstanceName
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// Returns no progress callback.
        /// </summary>
        public IOperationProgressCallback BeginInit()
        {
            return null;
        }

        /// <summary>
        /// Must run before Run, because it creates the context that Run blocks on.
        /// </summary>
        public void EndInit()
        {
            _applicationContext = new ApplicationContext();
            try
            {
                // The server channel is registered before the client channel and the service. A
                // port problem raises a SocketException here, which the catch below turns into an
                // InvalidPort exit.
                RegisterRemotingChannel();
                RegisterChannel(15000);

                RegisterRemotingService();
                WebControlProcessLog.Trace.TraceData(System.Diagnostics.TraceEventType.Information, 0, "Подключение к серверу среды исполнения.");
                WebControlProcessLog.Trace.TraceData(System.Diagnostics.TraceEventType.Information, 0, "Период обмена данными: {0}", DataExchangePeriod);
                WebControlProcessLog.Trace.TraceData(System.Diagnostics.TraceEventType.Information, 0, "Управление сервером: {0}", WebRemoteControl ? "ДА" : "НЕТ");
                _server = (ProjectServer)RemotingServices.Connect(typeof(ProjectServer), ServerURL);
                _server.ClientId = this.ClientId;
                // The item list is fetched from the server before the local remote Project exists,
                // and is attached to it only after CreateRemote.
                _projectStructure = (ProjectStructure)_server.GetService(typeof(ProjectStructure));

                ProjectItemInfo[] temp = _projectStructure.ListProjectItems();
                List<RemoteProjectItem> items = new List<RemoteProjectItem>(temp.Length);
                Uri uri = new Uri(ServerURL);
                foreach (ProjectItemInfo ii in temp)
                {
                    // Library items are skipped. For the rest, the period is passed in whole
                    // seconds using integer division: 1000 gives 1, 2500 gives 2, and 500 gives 0.
                    if (ii.ProjectItemType != ProjectItemType.Library)
                    {
                        RemoteProjectItem ri = new RemoteProjectItem(_server, ii.Id, uri.Host, DataExchangePeriod / 1000);
                        items.Add(ri);
                    }
                }
                _server.ClientId = this.ClientId;
                // CreateRemote sets Project.Instance; the null check below guards the loop that
                // attaches the collected items.
                ObjectModel.ProjectManaging.Project.CreateRemote(_server, WebRemoteControl, new WebControlLoginStrategy());
                ObjectModel.ProjectManaging.Project.Instance.IsDesignMode = false;
                ObjectModel.ProjectManaging.Project project = ObjectModel.ProjectManaging.Project.Instance;
                if (project != null)
                {
                    foreach (RemoteProjectItem item in items)
                    {
                        project.ProjectItems.Add(item);
                    }
                }
                WebControlProcessLog.Trace.TraceData(System.Diagnostics.TraceEventType.Information, 0, "ServerURL" + ServerURL);
                _isInitComplete = true;
            }
            catch (SocketException ex)
            {
                Log.TraceCritical(WebControlProcessLog.Trace, ex, false);
                // A socket failure ends the process with the InvalidPort exit code instead of
                // being stored for IsInitializationComplete.
                Environment.Exit((int)WebProcessExitCodes.InvalidPort);
            }
            catch (Exception ex)
            {
                Log.TraceCritical(WebControlProcessLog.Trace,ex, false);
                // Other failures leave _isInitComplete false and are rethrown by
                // IsInitializationComplete.
                _initializationException = ex;
            }
            finally
            {
                StartupTime = DateTime.UtcNow;
                // The mutex is created whether or not initialisation succeeded.
                CreateMutex();
            }
        }

        public void Run()
        {
            WebControlProcessLog.Trace.TraceInformation(Resources.Strings.StartApplication);
            // Blocks until the context's message loop ends.
            Application.Run(_applicationContext);
            this.m_isWork = true;
        }

        /// <summary>
        /// Выход.
        /// </summary>
        public void Exit()
        {
            // Clears the run flag before Dispose, so a timer tick that runs meanwhile does not
            // start a lease check.
            this.m_isWork = false;
            WebControlProcessLog.Trace.TraceInformation(Resources.Strings.StopApplication);
            Dispose();
            // Ends the process with the OK code after cleanup; code after a call to Exit does not
            // run.
            Environment.Exit((int)WebProcessExitCodes.OK);
        }

        public void SendMessage(string message)
        {
            WebControlProcessLog.Trace.TraceInformation(message);
        }

        /// <summary>
        /// Builds the outgoing sink chain: the binary formatter feeds compression, and compression
        /// feeds the traffic counter. The threshold of 0 passed to compression applies to every
        /// message.
        /// </summary>
        private static void RegisterChannel(int timeout)
        {
            CalculateTrafficChannelSinkProvider cTraffic = new CalculateTrafficChannelSinkProvider { Next = null };

            Hashtable compressionProps = new Hashtable();
            compressionProps.Add("compressionThreshold", 0);
            CompressionClientChannelSinkProvider compressionSinkProvider = new CompressionClientChannelSinkProvider(compressionProps, null)
                                                                           {
                                                                               Next = cTraffic
                                                                           };
            BinaryClientFormatterSinkProvider formatterSinkProvider = new BinaryClientFormatterSinkProvider
            {
                Next = compressionSinkProvider
            };
            TcpClientChannel channel = new TcpClientChannel(new Hashtable { { "timeout", timeout } }, formatterSinkProvider);

            // Registers the channel only when no channel of the same name is already registered.
            if (!ChannelServices.RegisteredChannels.Any(ch => ch.ChannelName == channel.ChannelName))
            {
                ChannelServices.RegisterChannel(channel, false);
            }
        }

        /// <summary>
        /// Returns false after showing the license error in a dialog, which signals the host not to
        /// go on with initialisation.
        /// </summary>
        public bool BeforeInit()
        {
            try
            {
                ApplicationChecker.CheckApplication();
                return true;
            }
            catch (Ralvatix.Tools.Security.LicenseException ex)
            {
                using (MessageDialog dlg=new MessageDialog(ex))
                    dlg.ShowDialog();
                return false;
            }
            
        }

        /// <summary>
        /// Disposes the remote project first, then moves the cache off the depository when
        /// connection-history compression is enabled. It then closes the session mutex and detaches
        /// and disposes the lease timer; the exit timer is left running.
        /// </summary>
        public void Dispose()
        {
            ObjectModel.ProjectManaging.Project project = ObjectModel.ProjectManaging.Project.Instance;
            if (project != null)
            {
                project.Dispose();
            }
            bool isCompress, isEncrypt;
            int maxKeepDays;
            string path;
            Utilities.LoadConnectionHistorySettings(out isCompress, out isEncrypt, out maxKeepDays, out path);
            if (isCompress)
            {
                ProjectCachingHelper.MovingOffDepository(path);
            }
            if (_mtx != null)
            {
                _mtx.Close();
            }
            this.m_isWork = false;
            if (_timerGC != null)
            {
                _timerGC.Tick -= this.OnTickCheckLastAccess;
                _timerGC.Dispose();
                _timerGC = null;
            }
        }

        /// <summary>
        /// With no ApplicationService instance, the lease counts from StartupTime: with a 5-minute
        /// lease and startup at 10:00, a check at 10:06 exits at once. Otherwise ApplicationService
        /// decides, and a false result only clears IsWork so that the exit timer ends the process.
        /// </summary>
        internal void CheckLastAccess(TimeSpan sessionLeasingTime)
        {
            DateTime lastAccess = DateTime.UtcNow;
            ApplicationService app = ApplicationService.InternalInstance;
            if (app == null)
            {
                if (lastAccess - StartupTime > sessionLeasingTime)
                {
                    WebControlProcessLog.Trace.TraceInformation(string.Format(Resources.Strings.UserSessionClosedMessage, User != null ? User.Name : string.Empty));
                    this.Exit();
                }
            }
            else
            {
                if (app.CheckLastAccess(sessionLeasingTime) == false)
                {
                    this.IsWork = false;
                }
            }
        }

        /// <summary>
        /// For example, /ProjectName="Demo" becomes the key ProjectName with the value Demo.
        /// Entries without a leading slash, a bare "/", or more than one '=' are dropped. A
        /// repeated key makes ToDictionary throw.
        /// </summary>
        internal static Dictionary<string, string> ParseArguments(IEnumerable<string> args)
        {
            Dictionary<string, string> arguments = args.Select(arg => arg.Split('=')).Where(pair => pair.Length == 2 && (pair[0].Length > 1 && pair[0].StartsWith("/"))).ToDictionary(pair => pair[0].Substring(1, pair[0].Length - 1), pair => pair[1].Trim('"'));
            // Because '=' splits the entries, this value arrives with '*' in place of '='; the '*'
            // are turned back into '=' here. The indexer throws if the switch is missing.
            arguments["RegistrationInfo"] = arguments["RegistrationInfo"].Replace("*", "=");
            return arguments;
        }

        /// <summary>
        /// Opens the inbound TCP channel that the web site calls on /ProcessPort. Int32.Parse
        /// throws if the switch is missing or not a number. TypeFilterLevel.Low limits
        /// deserialisation to the low-level set of types.
        /// </summary>
        private static void RegisterRemotingChannel()
        {
            int port = Int32.Parse(Arguments["ProcessPort"]);
            BinaryServerFormatterSinkProvider binaryProvider = new BinaryServerFormatterSinkProvider
            {
                TypeFilterLevel = TypeFilterLevel.Low
            };

            Hashtable props = new Hashtable();
            try
            {
                props["name"] = string.Format("tcp_{0}", port);
                props["port"] = port;
                // Only the web site on this machine connects (tcp://localhost:<port>): listen on loopback alone.
                props["rejectRemoteRequests"] = true;
                try
                {
                    // Trial bind of the port on all interfaces; a failure is only logged, and
                    // registration still goes ahead below.
                    IPEndPoint ep = new IPEndPoint(IPAddress.Any, port);
                    using (Socket s = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp))
                    {
                        s.Bind(ep);
                        s.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, 1);
                        s.Close();
                    }
                }
                catch (Exception ex)
                {
                    WebControlProcessLog.Trace.TraceData(System.Diagnostics.TraceEventType.Error, 0, ex);
                }
                // Turns off exclusive address use so the channel can share the port.
                props["exclusiveAddressUse"] = false;
            #region Default Timeout
                System.Configuration.Configuration cfg = HostConfiguration.Instance.OpenConfiguration(ConfigurationUserLevel.None);
                System.Configuration.KeyValueConfigurationElement timeoutCfgElement = cfg.AppSettings.Settings["socketTimeout"];
                int timeoutValue;
                // The socketTimeout setting from the host configuration is used when it is present
                // and numeric; otherwise the timeout is 15000.
                props["timeout"] = (timeoutCfgElement != null && Int32.TryParse(timeoutCfgElement.Value, out timeoutValue)) ? timeoutValue : 15000;
            #endregion
                ChannelServices.RegisterChannel(new TcpServerChannel(props, binaryProvider), false);
            }
            catch (Exception ex)
            {
                // Logs the channel name and port with the error, then rethrows so that EndInit
                // sees it, as a SocketException where the socket layer raised one.
                WebControlProcessLog.Trace.TraceData(System.Diagnostics.TraceEventType.Error, 0, props["name"] + "  " + port + " " + ex.ToString());
                throw;
            }
        }

        /// <summary>
        /// Publishes ApplicationService as a singleton at the /ProcessURI path, and sets the
        /// application name to "uri:port".
        /// </summary>
        private static void RegisterRemotingService()
        {
            var processArgs = Arguments;
            string uri = processArgs["ProcessURI"];
            int port = Int32.Parse(processArgs["ProcessPort"]);
            RemotingConfiguration.ApplicationName = string.Format("{0}:{1}", uri, port);
            RemotingConfiguration.RegisterWellKnownServiceType(typeof(ApplicationService),
                uri, WellKnownObjectMode.Singleton);
            WebControlProcessLog.Trace.TraceInformation("RegisterRemotingService" + uri);
        }

        /// <summary>
        /// Any exception while creating the session-named mutex disposes the process state and
        /// exits with the SessionExist code.
        /// </summary>
        private void CreateMutex()
        {
            try
            {
                _mtx = new Mutex(true, SessionId);
            }
            catch (Exception)
            {
                Dispose();
                Environment.Exit((int)WebProcessExitCodes.SessionExist);
            }
        }

        /// <summary>
        /// Logs the user off with an empty client id and then ends the whole process, so this
        /// session cannot be used again.
        /// </summary>
        internal void Logoff(string userName)
        {
            ILoginUser security = (ILoginUser)ObjectModel.ProjectManaging.Project.Instance.GetService(typeof(ILoginUser));
            if (security == null)
            {
                throw new WebControlException(Resources.Strings.LoginUserServiceNotFound);
            }
            security.LogoffUser(false, userName, Guid.Empty);
            WebControlProcessLog.Trace.TraceInformation("Выход пользователя: {0}", userName);
            this.Exit();
        }

        private void OnTickExitTimer(object sender, EventArgs e)
        {
            if (!this.IsWork)
            {
                this.Exit();
            }
        }

        private void OnTickCheckLastAccess(object sender, EventArgs e)
        {
            if (this.IsWork)
            {
                TimeSpan sessionLeasingTime = this.UserSessionLeasingTime;
                this.CheckLastAccess(sessionLeasingTime);
            }
        }

        /// <summary>
        /// Read and written without locking by both timer handlers, Run, Exit, Dispose and
        /// CheckLastAccess.
        /// </summary>
        public bool IsWork { get { return m_isWork; } set { m_isWork = value; } }
    }

}
