/*
 * Owns one RemoteProject per server URI: it creates a separate application domain, instantiates
 * the project inside it and initializes it against the server. A timer periodically asks the
 * project to drop inactive user sessions, using the leasing time taken from the application.
 * Disposal stops the timer, disposes the project and unloads the domain, in that order.
 */
using System;
using System.Threading;
using System.Runtime.Remoting;
using System.Reflection;
using Ralvatix.Tools.HostFramework;
using Ralvatix.SCADA.WebControl.Resources;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.SCADA.WebControl
{
    /// <summary>
    /// Remote project manager
    /// </summary>
    public class RemoteProjectManager : IDisposable
    {
        readonly AppDomain m_domain;
        readonly RemoteProject m_project;
        /// <summary>
        /// Drives session cleanup, with both its due time and its period equal to
        /// m_userSessionLeasingTime.
        /// </summary>
        Timer m_checkLastAccessTimer = null;
        TimeSpan m_userSessionLeasingTime;

        /// <summary>
        /// Constructor
        /// </summary>
        public RemoteProjectManager(string dataSource, string serverUri)
        {
            Constraints.CheckNotNullOrEmpty(dataSource, "dataSource");
            Constraints.CheckNotNullOrEmpty(serverUri, "serverUri");

            DataSource = dataSource;

            try
            {
                // The new domain is named after the server URI.
                m_domain = AppDomain.CreateDomain(serverUri);

                ApplicationHost.Instance.InitializeDomain(m_domain);

                string assemblyPath = typeof(RemoteProject).Assembly.ToString();
                string typeName = typeof(RemoteProject).FullName;
                // The object is created inside the new domain from the assembly display name and
                // type name, and this side receives a proxy to it.
                m_project = (RemoteProject)m_domain.CreateInstanceAndUnwrap(assemblyPath, typeName);
                // This call runs inside the new domain and passes along this domain's application
                // object.
                m_project.Initialize(serverUri, WebControlApplication.Instance);
                m_userSessionLeasingTime = WebControlApplication.Instance.UserSessionLeasingTime;
                InitializeTimer();
            }
            catch (Exception)
            {
                // Dispose copes with fields that are still null at the point of failure, so a
                // partly built domain is unloaded before the exception is rethrown.
                Dispose();
                throw;
            }
        }

        public string DataSource { get; set; }

        public RemoteProject Project
        {
            get
            {
                // Every access through this property counts as activity; GetProjectWithoutUpdate
                // returns the same object without refreshing LastAccess.
                m_project.UpdateLastAccess();
                return m_project;
            }
        }

        public DateTime LastAccess
        {
            get { return m_project.LastAccess; }
        }

        public string SessionId
        {
            get { return m_project.SessionId; }
        }

        /// <summary>
        /// User session leasing time
        /// </summary>
        public TimeSpan UserSessionLeasingTime
        {
            get { return m_userSessionLeasingTime; }
            set
            {
                m_userSessionLeasingTime = value;
                OnUserSessionLeasingTimeChanged();
            }
        }

        public RemoteProject GetProjectWithoutUpdate()
        {
            return m_project;
        }

        public void Dispose()
        {
            // The timer is stopped first, so no new tick fires against an unloaded domain;
            // CheckLastAccess catches nothing outside its own domain.
            if (m_checkLastAccessTimer != null)
            {
                m_checkLastAccessTimer.Dispose();
            }
            if (m_project != null)
            {
                m_project.Dispose();
            }
            if (m_domain != null)
            {
                AppDomain.Unload(m_domain);
            }
        }

        private void InitializeTimer()
        {
            // The timer is created without a due time, so it does not fire until Change below
            // starts it.
            m_checkLastAccessTimer =
                new System.Threading.Timer(
                delegate(Object data)
                {
                    // Ticks that arrive after the domain has been unloaded land in the empty catch
                    // and are ignored.
                    try
                    {
                        m_project.CheckLastAccess(m_userSessionLeasingTime);
                    }
                    catch (AppDomainUnloadedException)
                    {
                    }
                });


            // For example, a leasing time of 20 minutes runs the first check 20 minutes after
            // construction and then every 20 minutes.
            m_checkLastAccessTimer.Change(UserSessionLeasingTime, UserSessionLeasingTime);
        }

        private void OnUserSessionLeasingTimeChanged()
        {
            // Restarts the timer so the new value counts from now; as with
            // System.Threading.Timer.Change, a zero period stops repeats.
            m_checkLastAccessTimer.Change(m_userSessionLeasingTime, m_userSessionLeasingTime);
        }
    }
}
