/*
 * Keeps, for one user session, the list of ActiveAlarmsEntry objects and hands out one entry per
 * pair of project name and user name, creating it on the first request. All access to the list
 * happens under lock(_alarms). GetService returns the manager itself, so handlers can reach it
 * through the session.
 */
using System;
using System.Collections.Generic;

namespace Ralvatix.SCADA.WebControl.ServiceHandlers
{
    class ActiveAlarmsManager : ServiceHandlerManagerBase, IServiceProvider
    {
        private readonly List<ActiveAlarmsEntry> _alarms = new List<ActiveAlarmsEntry>();

        public ActiveAlarmsManager(UserSession userSession)
            : base(userSession)
        {
        }

        /// <summary>
        /// Answers only for its own type; any other type gets null.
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
        /// Enumerates the list under its lock, like the lookup below.
        /// </summary>
        public override IEnumerable<OpenedViewInfo> OpenedViews
        {
            get
            {
                // Builds a copy so that callers enumerate it after the lock has been released.
                List<OpenedViewInfo> result = new List<OpenedViewInfo>();
                lock (_alarms)
                {
                    foreach (var item in _alarms)
                    {
                        result.Add(new OpenedViewInfo(item.UserName, item.LastAccess));
                    }
                }
                return result;
            }
        }

        public ActiveAlarmsEntry GetAlarmsEntry(string projectName, string userName)
        {
            lock (_alarms)
            {
                // Once disposed, lookups throw instead of returning an entry or creating one.
                if (m_disposed)
                {
                    throw new ObjectDisposedException("Session");
                }

                foreach (var item in _alarms)
                {
                    // Matches on both names with ordinal string equality. A hit refreshes the
                    // entry's LastAccess before it is returned.
                    if (item.ProjectName == projectName &&
                        item.UserName == userName)
                    {
                        item.UpdateLastAccess();
                        return item;
                    }
                }

                // Built and added under the same lock, so concurrent first calls for the same pair
                // share one entry.
                ActiveAlarmsEntry alarmsEntry = new ActiveAlarmsEntry(Owner, projectName);
                _alarms.Add(alarmsEntry);
                return alarmsEntry;
            }
        }
    }
}
