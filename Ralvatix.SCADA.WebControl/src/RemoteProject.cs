/*
 * A MarshalByRefObject hosted in its own application domain that connects over a TCP remoting
 * channel to a ProjectServer, builds a local remote-backed Project from the server's items, and
 * serves logins and structure queries to web clients. Initialize must run first: it sets up the
 * channel, the server proxy, the project and the trace forwarding that the other members rely on.
 * Per-client state lives in m_sessions, keyed by session id and guarded by locking that
 * dictionary. GetSession creates entries on demand, while CheckLastAccess, EndUserSession and
 * Dispose remove and dispose them. Structure queries go straight to the server's ProjectStructure
 * service after applying the configured language to the calling thread.
 */
using System;
using System.Diagnostics;
using System.Collections;
using System.Configuration;
using System.Collections.Generic;
using System.Security;
using System.Security.Permissions;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using Ralvatix.Tools;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.RemotingCompression;
using Ralvatix.Tools.Security;
using Ralvatix.Tools.Synchronization;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Server;
using Ralvatix.SCADA.WebControl.Design;
using Ralvatix.SCADA.WebControl.Lib;
using Ralvatix.SCADA.WebControl.Resources;

namespace Ralvatix.SCADA.WebControl
{
    /// <summary>
    /// Remote scada project, which lives in the separated application domain
    /// </summary>
    public class RemoteProject : MarshalByRefObject, IDisposable
    {
        /// <summary>
        /// Trace listener that hands each complete trace line to the listener the application
        /// supplied in Initialize, so output written in this domain reaches it.
        /// </summary>
        class InOtherDomainTraceListener : TraceListener
        {
            readonly DataGridViewTraceListener m_traceListener;

            public InOtherDomainTraceListener(DataGridViewTraceListener traceListener)
            {
                m_traceListener = traceListener;
            }

            /// <summary>
            /// Fragments without a line end are discarded; only WriteLine output is posted.
            /// </summary>
            public override void Write(string message)
            { }

            public override void WriteLine(string message)
            {
                m_traceListener.PostMessage(message);
            }
        }
        //--------------------------------------------------------------
        //--------------------------------------------------------------

        static RemoteProject Instance;
        /// <summary>
        /// Maps session id to UserSession; the members that change or enumerate it lock on this
        /// dictionary itself.
        /// </summary>
        readonly Dictionary<string, UserSession> m_sessions = new Dictionary<string,UserSession>();
        internal readonly WorkerThread m_workerThread;
        /// <summary>
        /// Set under the session lock by Dispose; GetSession checks it, so no new session is
        /// created afterwards.
        /// </summary>
        bool m_isDisposed;
        /// <summary>
        /// UTC time set by UpdateLastAccess, which LogIn and the manager's Project getter both
        /// call.
        /// </summary>
        DateTime m_lastAccess;
        /// <summary>
        /// Id of the last existing session returned by GetSession; creating a new session does not
        /// update it.
        /// </summary>
        string m_lastSessionId;
        string m_name;
        ProjectServer m_server;
        TimeSpan m_userSessionLeasingTime;
        /// <summary>
        /// Server session id captured in Initialize; CheckProjectId compares the server's current
        /// value against it to detect a change.
        /// </summary>
        Guid m_projectId;

        /// <summary>
        /// Constructor
        /// </summary>
        public RemoteProject()
        {
            // Records this instance in a static field, and each application domain has its own
            // copy of that static.
            Instance = this;
            HostConfiguration.Instance.IsUIEnabled = false;
            m_workerThread = new WorkerThread("Ralvatix.SCADA.WebControl.RemoteProject["+Name+"]");
        }

        /// <summary>
        /// Dispose
        /// </summary>
        public void Dispose()
        {
            // The sessions are copied out and the dictionary is cleared under the lock, but they
            // are disposed only after the lock is released, so session cleanup never runs while
            // the lock is held.
            UserSession[] sessions;
            lock (m_sessions)
            {
                // Once this flag is set, GetSession throws ObjectDisposedException instead of
                // creating new sessions.
                m_isDisposed = true;

                sessions = new UserSession[m_sessions.Count];
                m_sessions.Values.CopyTo(sessions, 0);
                m_sessions.Clear();
            }

            foreach (UserSession session in sessions)
            {
                session.Dispose();
            }
            
            // The domain's Project is disposed after its sessions, and the worker thread is
            // disposed last.
            Project project = Project.Instance;
            if (project != null)
            {
                project.Dispose();
            }

            m_workerThread.Dispose();
        }

        /// <summary>
        /// User session leasing time
        /// </summary>
        public TimeSpan UserSessionLeasingTime
        {
            get{ return m_userSessionLeasingTime; }
            set{ m_userSessionLeasingTime = value; }
        }

        /// <summary>
        /// Last access time
        /// </summary>
        public DateTime LastAccess
        {
            get{ return m_lastAccess; }
        }
 
        public string Name
        {
            get{ return m_name; }
        }

        /// <summary>
        /// Static accessor for the project created in Initialize; it throws
        /// ObjectModelServerException instead of returning null when none is loaded, so callers can
        /// use the result directly.
        /// </summary>
        private static Project Project
        {
            get
            {
                Project project = Project.Instance;
                if (project == null)
                {
                    throw new ObjectModelServerException(Strings.ServerProjectNotLoaded);
                }
                return project;
            }
        }

        public string SessionId
        {
            get{ return m_lastSessionId; }
        }

        private ProjectStructure ProjectStructure
        {
            // The property stores nothing, so each use asks m_server for the service again.
            get{ return (ProjectStructure) m_server.GetService(typeof(ProjectStructure)); }
        }

        /// <summary>
        /// User sessions count
        /// </summary>
        public int UserSessionsCount
        {
            get { return m_sessions.Count; }
        }
 
        /// <summary>
        /// Initialize
        /// </summary>
        /// <returns></returns>
        [SecurityPermission(SecurityAction.LinkDemand, Flags=SecurityPermissionFlag.Infrastructure)]
        public override Object InitializeLifetimeService()
        {
            // Returning null gives the object no lease, so remoting keeps it alive until its
            // domain is unloaded rather than releasing it when a lease expires.
            return null;
        }

        /// <summary>
        /// Update last access time
        /// </summary>
        internal void UpdateLastAccess()
        {
            m_lastAccess = DateTime.UtcNow;
        }

        /// <summary>
        /// Initialize
        /// </summary>
        public void Initialize(string serverUri, WebControlApplication application)
        {
            // Must be called before any member that touches m_server or Project, since both are
            // set up here.
            HostConfiguration.Instance.ApplyLanguageToThread();

            WebControlApplication.Instance = application;
            WebControlLog.Trace.Listeners.Add(new InOtherDomainTraceListener(application.TraceListener));

            Hashtable properties = new Hashtable();
            // The client sink chain runs from the binary formatter to the compression sink, and
            // the compression provider receives a compressionThreshold of 1; compressionSink is
            // the last provider in the chain.
            properties.Add ("compressionThreshold", 1);
            CompressionClientChannelSinkProvider compressionSink = new CompressionClientChannelSinkProvider(properties, null);
            compressionSink.Next = null;

            BinaryClientFormatterSinkProvider binarySink = new BinaryClientFormatterSinkProvider();
            binarySink.Next = compressionSink;

            IDictionary dict = new Hashtable();

            // The channel timeout comes from the socketTimeout app setting as its string value;
            // without that setting it is 15000, which TcpClientChannel reads as milliseconds.
            KeyValueConfigurationElement sockTimeOut = HostConfiguration.Instance.OpenConfiguration(ConfigurationUserLevel.None).AppSettings.Settings["socketTimeout"];
            if (sockTimeOut != null)
            {
                dict["timeout"] = sockTimeOut.Value;
            }
            else
            {
                dict["timeout"] = 15000;
            }
 
            ChannelServices.RegisterChannel(new TcpClientChannel(dict, binarySink), false);

            // Activator.GetObject only creates a proxy; the first real call to the server is
            // GetSessionId below.
            m_server = (ProjectServer) Activator.GetObject(typeof(ProjectServer), serverUri);
            
            m_projectId = m_server.GetSessionId();

            m_server.ClientId = WebControlApplication.ClientId;

            // After this call, Project.Instance is the remote-backed project that the static
            // Project property returns.
            Project.CreateRemote(m_server, WebRemoteControlLicense.IsEnabled, new WebControlLoginStrategy());

            m_name = Project.Name;
                
            foreach (ProjectItemInfo projectItem in ProjectStructure.ListProjectItems())
            {
                // Only the project's own (normal) items are added to the local project; libraries are skipped.
                if (projectItem.ProjectItemType == ProjectItemType.Normal)
                {
                    Project.Instance.ProjectItems.Add(new RemoteProjectItem(m_server, projectItem.Id, ""));
                }
            }

            // Runtime mode for the web clients is set only after all items have been added.
            Project.IsDesignMode = false;
        }


        /// <summary>
        /// Try login user to the SCADA and 
        /// create a new user session
        /// </summary>
        public void LogIn(string userName, string userPassword, Guid clientId, string sessionId)
        {
            // Only the hash of the password is passed to the login service.
            byte[] passwordHash = SecurityHelper.HashPassword(userPassword.ToCharArray());
            ILoginUser loginUser = (ILoginUser) Project.GetService(typeof(ILoginUser));
            if (loginUser == null)
            {
                throw new WebControlException(Strings.LoginUserServiceNotFound);
            }
            
            string address = LocalIpAddress.Get();
            loginUser.LoginUser(false, address, clientId, userName, passwordHash);

            // The session is looked up or created only after LoginUser returns, and it then
            // records the user name and the service's LastUser; for example, a new session id gets
            // a fresh UserSession holding that user.
            UserSession session = GetSession(sessionId);
            session.UserName = userName;
            session.User = loginUser.LastUser;

            UpdateLastAccess();
        }

        /// <summary>
        /// Logoff user
        /// </summary>
        public void LogOff(string userName)
        {
            ILoginUser loginUser = (ILoginUser) Project.GetService(typeof(ILoginUser));
            if (loginUser == null)
            {
                throw new WebControlException(Strings.LoginUserServiceNotFound);
            }
            
            loginUser.LogoffUser(false, userName, Guid.Empty);
        }

        /// <summary>
        /// Is logged in user
        /// </summary>
        /// <returns></returns>
        public bool IsUserLogedIn(string userName)
        {
            ILoginUser loginUser = (ILoginUser) Project.GetService(typeof(ILoginUser));
            if (loginUser == null)
            {
                throw new WebControlException(Strings.LoginUserServiceNotFound);
            }

            // Returns true when LoginUsers holds an element equal to userName under
            // Array.IndexOf's default equality; for example, with "operator" in the list,
            // "operator" gives true, while an unlisted name gives -1 and so false.
            return Array.IndexOf(loginUser.LoginUsers, userName) >= 0;
        }

        /// <summary>
        /// Returns list project items
        /// </summary>
        /// <returns></returns>
        public ProjectItemInfo[] ListProjectItems()
        {
            HostConfiguration.Instance.ApplyLanguageToThread();

            return ProjectStructure.ListProjectItems();
        }

        public void CheckProjectId()
        {
            // For example, if the server now returns a different Guid than the one stored at
            // Initialize, this throws as if no project were loaded.
            if (!m_projectId.Equals(m_server.GetSessionId()))
            {
                throw new ObjectModelServerException(Strings.ServerProjectNotLoaded);
            }
        }

        /// <summary>
        /// Returns list project item presentations
        /// </summary>
        public PresentationInfo[] ListPresentations(System.Guid projectID, System.Guid treeId, System.Guid nodeId)
        {
            HostConfiguration.Instance.ApplyLanguageToThread();

            return ProjectStructure.ListPresentations(projectID, treeId, nodeId);
        }

        /// <summary>
        /// Returns tree node information
        /// </summary>
        public ObjectTreeNodeInfo[] ListProjectItemTreeNodes(Guid projectId, Guid treeId)
        {
            HostConfiguration.Instance.ApplyLanguageToThread();

            return ProjectStructure.ListProjectItemTreeNodes(projectId, treeId);
        }

        /// <summary>
        /// Check last access
        /// </summary>
        public void CheckLastAccess(TimeSpan sessionLeasingTime)
        {
            // Called by the manager's timer; any exception is logged through WebControlLog instead
            // of being thrown back to the caller.
            try
            {
                m_userSessionLeasingTime = sessionLeasingTime;

                Dictionary<string, UserSession> notActualSessions = new Dictionary<string, UserSession>();
                lock (m_sessions)
                {
                    bool result;
                    // Enumeration stops after each removal and restarts, because removing from a
                    // Dictionary while enumerating it invalidates the enumerator; the loop ends on
                    // a pass that finds no inactive session. For example, three sessions with two
                    // inactive take three passes.
                    do
                    {
                        result = false;
                        foreach (KeyValuePair<string, UserSession> session in m_sessions)
                        {
                            if (session.Value.IsNotActive)
                            {
                                notActualSessions.Add(session.Key, session.Value);
                                m_sessions.Remove(session.Key);
                                result = true;
                                break;
                            }
                        }
                    }
                    while (result);
                }
                // Inactive sessions are disposed only after the lock is released.
                foreach (KeyValuePair<string, UserSession> oldSession in notActualSessions)
                {
                    oldSession.Value.Dispose();
                }
            }
            catch (Exception ex)
            {
                WebControlLog.Trace.TraceData(TraceEventType.Error, 0, ex);
            }
        }

        /// <summary>
        /// Get user session
        /// </summary>
        internal UserSession GetSession(string sessionId)
        {
            HostConfiguration.Instance.ApplyLanguageToThread();

            UserSession result;
            lock (m_sessions)
            {
                if (m_isDisposed)
                {
                    throw new ObjectDisposedException("RemoteProject");
                }

                // For example, an existing id refreshes that session's access time and becomes
                // SessionId, while an unknown id gets a new UserSession stored under it.
                if (m_sessions.TryGetValue(sessionId, out result))
                {
                    m_lastSessionId = sessionId;
                    result.UpdateLastAccess();
                }
                else
                {
                    result = new UserSession(this);
                    m_sessions[sessionId] = result;
                }
                return result;
            }
        }

        /// <summary>
        /// End user session
        /// </summary>
        public void EndUserSession(string sessionId)
        {
            // Unknown ids are ignored; a known session is disposed and removed while the lock is
            // held.
            lock (m_sessions)
            {
                UserSession session;
                m_sessions.TryGetValue(sessionId, out session);
                if (session != null)
                {
                    session.Dispose();
                    m_sessions.Remove(sessionId);
                }
            }
        }

        public bool ContainsSessions(string sessionId)
        {
            bool result;
            lock (m_sessions)
            {
                result = m_sessions.ContainsKey(sessionId);
            }
            return result;
        }

        /// <summary>
        /// Returns user sessions
        /// </summary>
        public UserSessionInfo[] GetUserSessions()
        {
            List<UserSessionInfo> result;
            lock (m_sessions)
            {
                result = new List<UserSessionInfo>(m_sessions.Count);
                foreach (KeyValuePair<string, UserSession> pair in m_sessions)
                {
                    // Each entry carries the id, the user name and the last access time, converted
                    // to local time and formatted as a string with the current culture.
                    result.Add(new UserSessionInfo(pair.Key, pair.Value.UserName, pair.Value.LastAccess.ToLocalTime().ToString()));
                }
            }
            return result.ToArray();
        }

        public ICollection<OpenedViewInfo> GetViewsInformation(string sessionId)
        {
            List<OpenedViewInfo> result;
            lock (m_sessions)
            {
                // The indexer throws KeyNotFoundException for an unknown sessionId; the views are
                // copied under the lock and returned as an array.
                UserSession session = m_sessions[sessionId];
                result = new List<OpenedViewInfo>();
                foreach (OpenedViewInfo viewInfo in session.GetViewsInformation())
                {
                    result.Add(viewInfo);
                }
            }
            return result.ToArray();
        }
    }
}
