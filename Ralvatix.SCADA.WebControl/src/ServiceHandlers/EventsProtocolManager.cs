/*
 * Keeps one EventsProtocolEntry per project name and user name for a session. An entry is created
 * on the first request, its access time is refreshed on reuse, and all entries are reported as
 * opened views.
 */
using System;
using System.Collections.Generic;
using System.Web;
using Ralvatix.Tools.Session;

namespace Ralvatix.SCADA.WebControl.ServiceHandlers
{
    class EventsProtocolManager : ServiceHandlerManagerBase, IServiceProvider
    {
        readonly List<EventsProtocolEntry> _protocolEntry = new List<EventsProtocolEntry>();

        public EventsProtocolManager(UserSession userSession)
            : base(userSession)
        {
        }

        /// <summary>
        /// Answers only a request for EventsProtocolManager itself; any other service type yields
        /// null.
        /// </summary>
        public object GetService(Type serviceType)
        {
            if (serviceType == typeof(EventsProtocolManager))
            {
                return this;
            }
            return null;
        }

        /// <summary>
        /// Throws ObjectDisposedException once the base class marks the manager disposed; otherwise
        /// returns the first entry matching both names and refreshes its access time.
        /// </summary>
        public EventsProtocolEntry GetAlarmsEntry(string projectName, string userName)
        {
            lock (_protocolEntry)
            {
                if (m_disposed)
                {
                    throw new ObjectDisposedException("Session");
                }
                foreach (var protocolEntry in _protocolEntry)
                {
                    if (protocolEntry.ProjectName == projectName && protocolEntry.UserName == userName)
                    {
                        protocolEntry.UpdateLastAccess();
                        return protocolEntry;
                    }
                }

                // The entry is built and added under the same lock, so concurrent first calls
                // share one entry for the same project and user.
                var newEntry = new EventsProtocolEntry(Owner, projectName);
                // The new entry takes its user name from Owner, not from the userName argument, so
                // later lookups find it only when the two names are equal.
                _protocolEntry.Add(newEntry);
                return newEntry;
            }
        }

        /// <summary>
        /// Yields one view per entry, with its user name and last access time.
        /// </summary>
        public override IEnumerable<OpenedViewInfo> OpenedViews
        {
            get
            {
                var list = new List<OpenedViewInfo>();
                // The list is read under the lock that GetAlarmsEntry takes, so a concurrent add
                // cannot invalidate the enumeration.
                lock (_protocolEntry)
                {
                    foreach (var protocolEntry in _protocolEntry)
                    {
                        list.Add(new OpenedViewInfo(protocolEntry.UserName, protocolEntry.LastAccess));
                    }
                }
                return list;
            }
        }
    }
}
