using System;
using System.Collections.Generic;

namespace Ralvatix.SCADA.WebControl.ServiceHandlers
{
    /// <summary>
    /// Holds the alarm entries of one user session and exposes itself through the session's service
    /// lookup.
    /// </summary>
    class ActiveAlarmsManager : ServiceHandlerManagerBase, IServiceProvider
    {
        private readonly List<ActiveAlarmsEntry> _alarms = new List<ActiveAlarmsEntry>();

        public ActiveAlarmsManager(UserSession userSession)
            : base(userSession)
        {
        }

        /// <summary>
        /// Answers only for its own type; any other request gets null so the caller can fall back
        /// elsewhere.
        /// </summary>
        public object GetService(Type serviceType)
        {
            if (serviceType == typeof(ActiveAlarmsManager))
            {
                return this;
            }

            return null;
        }

        /// <summary>
        /// Enumerates the list without taking its lock, unlike the lookup below.
        /// </summary>
        public override IEnumerable<OpenedViewInfo> OpenedViews
        {
            get
            {
                List<OpenedViewInfo> result = new List<OpenedViewInfo>();
                foreach (var item in _alarms)
                {
                    result.Add(new OpenedViewInfo(item.UserName, item.LastAccess));
                }
                return result;
            }
        }

        /// <summary>
        /// Returns the entry for the project and user, creating and registering one if none
        /// matches; a found entry gets its access time refreshed.
        /// </summary>
        public ActiveAlarmsEntry GetAlarmsEntry(string projectName, string userName)
        {
            lock (_alarms)
            {
                // Checked under the lock so no entry is handed out once the session is disposed.
                if (m_disposed)
                {
                    throw new ObjectDisposedException("Session");
                }

                foreach (var item in _alarms)
                {
                    if (item.ProjectName == projectName &&
                        item.UserName == userName)
                    {
                        item.UpdateLastAccess();
                        return item;
                    }
                }
            }

            // Built outside the lock; two concurrent first calls for the same pair can both miss
            // the search and each add an entry.
            ActiveAlarmsEntry alarmsEntry = new ActiveAlarmsEntry(Owner, projectName);

            lock (_alarms)
            {
                _alarms.Add(alarmsEntry);
            }

            return alarmsEntry;
        }
    }
}
