/*
 * Keeps one EventsProtocolEntry per project and user name for an application session, creating
 * entries on demand and reporting them as opened views.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ralvatix.SCADA.WebControl.Lib;

namespace Ralvatix.SCADA.WebControl.Process.ServiceHandlers
{
	internal class EventsProtocolManager : ServiceHandlerManagerBase, IServiceProvider
	{
		public EventsProtocolManager(ApplicationService owner)
			: base(owner)
		{
		}

		private readonly List<EventsProtocolEntry> _protocolEntry = new List<EventsProtocolEntry>();

		#region Члены IServiceProvider

		/// <summary>
		/// Lets callers find this manager through the IServiceProvider interface; any other type
		/// yields null.
		/// </summary>
		public object GetService(Type serviceType)
		{
			if (serviceType == typeof(EventsProtocolManager))
			{
				return this;
			}
			return null;
		}

		#endregion

		public EventsProtocolEntry GetAlarmsEntry(String projectName, String userName)
		{
			lock (_protocolEntry)
			{
				// Disposal is checked under the same lock, so no entry is added after the manager
				// is disposed.
				if (m_disposed) throw new ObjectDisposedException("Session");

				foreach (var entry in _protocolEntry)
				{
					// A new entry takes its user name from Owner, so userName only selects among
					// existing entries.
					if (entry.ProjectName == projectName && entry.UserName == userName)
					{
						// A reused entry gets its access time refreshed; a new one starts with the
						// current time.
						entry.UpdateLastAccess();
						return entry;
					}
				}

				var result = new EventsProtocolEntry(Owner, projectName);
				_protocolEntry.Add(result);
				return result;
			}
		}

		public override IEnumerable<OpenedViewInfo> OpenedViews
		{
			// The list is copied under its lock so callers see a snapshot of the entries, with their
			// user names and last access times.
			get { lock (_protocolEntry) return _protocolEntry.Select(entry => new OpenedViewInfo(entry.UserName, entry.LastAccess)).ToList(); }
		}
	}
}
