/*
 * Client-side proxy for the alarm condition services of a project item. Most calls go through the
 * AlarmConditionServicesServer service of the current ProjectServer, keyed by the project item id
 * and, where a node is involved, its tree type id and node id. Acknowledgement methods first fetch
 * condition locators from the server, filter them by the caller's permissions with
 * AckConditionsServiceHelper, and send only the permitted ones back. ProjectSecurityException
 * passes straight through those methods, while other failures are published via
 * RemoteErrorPublisher and rethrown. Permitted lists are kept per presentation between the
 * inactive need-ack check and the acknowledgement, and combined-locator lookups are cached in a
 * static map by owner id.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.ConditionManaging.ActiveAlarmConditions;
using Ralvatix.ObjectModel.DataBase;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.ReservationManaging;
using Ralvatix.ObjectModel.Server;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools;
using Ralvatix.Tools.Alarms;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Security;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.ConditionManaging.Server
{
	internal sealed class RemoteAlarmConditionServices : ProjectItemBoundObject, IAlarmAcknowledgementService, ICombinedConditionService,
	                                                     ActiveAlarmConditions.IActiveAlarmsManager, ILocalAlarmAcknowledgementService, IReservationNotification
	{
		/// <summary>
		/// Shared by all instances. It holds server results of GetConditionLocators(ObjectTreeNode,
		/// CombinedConditionLocator), keyed by the combined locator's owner id. Entries are only
		/// added here, and every access takes a lock on the dictionary itself.
		/// </summary>
		private static readonly Dictionary<string, IList<AlarmConditionLocator>> s_conditionLocatorsMap = new Dictionary<string, IList<AlarmConditionLocator>>();

		/// <summary>
		/// The server given here can later be replaced through ServerChanged.
		/// </summary>
		public RemoteAlarmConditionServices(ProjectServer server)
		{
			Constraints.CheckNotNull(server, "server");
			m_server = server;
		}

		/// <summary>
		/// Looked up on each access rather than stored, so a server swapped in by ServerChanged is
		/// used from the next call on. The read of m_server happens under m_locker, which
		/// ServerChanged also holds. Throws ObjectModelServerException when the current server does
		/// not offer this service, so every forwarding method can fail that way.
		/// </summary>
		private AlarmConditionServicesServer Server
		{
			get
			{
				AlarmConditionServicesServer server;
				lock (m_locker)
				{
					server = (AlarmConditionServicesServer)m_server.GetService(typeof(AlarmConditionServicesServer));
				}

				if (server == null)
				{
					throw new ObjectModelServerException(string.Format(CultureInfo.CurrentCulture, Strings.ErrorWhenLoadRemoteDataServiceNotSupported, typeof(AlarmConditionServicesServer)));
				}

				return server;
			}
		}


		#region IAlarmAcknowledgementService Members

		/// <summary>
		/// Casting the node to ObjectTreeNode gives the tree type id and node id the server needs;
		/// a node of another type fails the cast, and that error is published and rethrown. The
		/// permission check runs before any server call, and its ProjectSecurityException reaches
		/// the caller unpublished.
		/// </summary>
		public void AckCondition(ITaggedObjectTreeNode taggedObjectTreeNode, string tagName, IAlarmCondition condition, string acknowledgerID,
		                         string comment)
		{
			try
			{
				ObjectTreeNode remoteCondition = (ObjectTreeNode)taggedObjectTreeNode;

				AckConditionsServiceHelper.CheckPremission(taggedObjectTreeNode, tagName, condition.Name);

				Server.AckCondition(ProjectItem.Id, remoteCondition.Tree.TypeId, remoteCondition.Id, tagName, condition.Name, acknowledgerID, comment);
			}
			catch (ProjectSecurityException)
			{
				throw;
			}
			catch (Exception ex)
			{
				RemoteErrorPublisher.Publish(this, ex);
				throw;
			}
		}

		/// <summary>
		/// Log-item variant: it checks permission against the log item's tag name and identifies
		/// the condition to the server by that tag name plus the item's Id and LastChangingTime.
		/// </summary>
		public void AckCondition(ITaggedObjectTreeNode taggedObjectTreeNode, string tagName, IAlarmLogItem condition, string acknowledgerID, string comment)
		{
			try
			{
				ObjectTreeNode remoteCondition = (ObjectTreeNode)taggedObjectTreeNode;

				AckConditionsServiceHelper.CheckPremission(taggedObjectTreeNode, tagName, condition.TagName);

				Server.AckCondition(ProjectItem.Id, remoteCondition.Tree.TypeId, remoteCondition.Id, tagName, condition.TagName, condition.Id, condition.LastChangingTime,
				                    acknowledgerID, comment);
			}
			catch (ProjectSecurityException)
			{
				throw;
			}
			catch (Exception exception)
			{
				RemoteErrorPublisher.Publish(this, exception);
				throw;
			}
		}


		/// <summary>
		/// Permitted locators per presentation. NeedAckWithUnactiveConditions writes an entry, and
		/// AckWithUnactiveConditions reads it and then removes it, so the acknowledgement reuses
		/// the list the check was based on.
		/// </summary>
		private readonly Dictionary<IPresentation, IList<AlarmConditionLocator>> m_permitedLocators = new Dictionary<IPresentation, IList<AlarmConditionLocator>>();

		#endregion

		#region IRemoteAlarmConditionServices Members

		public bool NeedAckWithUnactiveConditions(IPresentation ownedPresentation, IAcknowledgementArea acknowledgementArea)
		{
			try
			{
				// The presentation's owner's owner must be the tree node holding it, otherwise the
				// cast fails.
				ObjectTreeNode ownerNode = (ObjectTreeNode)ownedPresentation.Owner.Owner;

				IList<AlarmConditionLocator> locators = Server.GetConditionLocators(ownerNode.ProjectItem.Id, ownerNode.Tree.TypeId, ownerNode.Id, ownedPresentation.Name, acknowledgementArea);

				IList<Exception> list;
				// Exceptions for denied locators are not used here; only the permitted list
				// matters for the check.
				IList<AlarmConditionLocator> permitedList = AckConditionsServiceHelper.GetPermitedConditionLocators(locators, ownedPresentation, out list);

				// Removing first keeps Add from throwing when the same presentation is checked
				// twice; the newest list wins.
				if (m_permitedLocators.ContainsKey(ownedPresentation))
				{
					m_permitedLocators.Remove(ownedPresentation);
				}
				m_permitedLocators.Add(ownedPresentation, permitedList);

				bool needAck = Server.NeedAckWithUnactiveConditions(ownerNode.ProjectItem.Id, ownerNode.Tree.TypeId, ownerNode.Id, ownedPresentation.Name, permitedList);
				return needAck;
			}
			catch (ProjectSecurityException)
			{
				throw;
			}
			catch (Exception exception)
			{
				RemoteErrorPublisher.Publish(this, exception);
				throw;
			}
		}

		public void AckWithUnactiveConditions(IPresentation ownerPresentation, IAcknowledgementArea acknowledgementArea, string acknowledgerId, string comment)
		{
			try
			{
				ObjectTreeNode ownerNode = (ObjectTreeNode)ownerPresentation.Owner.Owner;

				IList<AlarmConditionLocator> locators = Server.GetConditionLocators(ownerNode.ProjectItem.Id, ownerNode.Tree.TypeId, ownerNode.Id, ownerPresentation.Name, acknowledgementArea);

				IList<Exception> list = new List<Exception>();
				IList<AlarmConditionLocator> permitedList;

				// A list cached by a preceding NeedAckWithUnactiveConditions call is reused, and
				// list then stays empty, so no ProjectSecurityException is raised below. Without a
				// cached entry the permission filter runs now and collects its failures in list.
				if (m_permitedLocators.ContainsKey(ownerPresentation))
				{
					m_permitedLocators.TryGetValue(ownerPresentation, out permitedList);
				}
				else
				{
					permitedList = AckConditionsServiceHelper.GetPermitedConditionLocators(locators, ownerPresentation, out list);
				}

				// A null list, such as a cached null value, skips the server call.
				if (permitedList != null)
				{
					Server.AckUnActiveConditions(ownerNode.ProjectItem.Id, ownerNode.Tree.TypeId, ownerNode.Id, ownerPresentation.Name, permitedList, acknowledgerId, comment);
				}

				// Reached only after the server call succeeded, so if that call throws, the cached
				// list remains for the next attempt.
				m_permitedLocators.Remove(ownerPresentation);

				// The permitted conditions have already been acknowledged at this point, so a
				// partial acknowledgement stands even when some were denied; the individual
				// denials travel inside the CompoundException.
				if (list.Count > 0)
				{
					throw new ProjectSecurityException(Strings.AlarmConditionAckedError, new CompoundException(list));
				}
			}
			catch (ProjectSecurityException)
			{
				throw;
			}
			catch (Exception exception)
			{
				RemoteErrorPublisher.Publish(this, exception);
				throw;
			}
		}

		/// <summary>
		/// A client acknowledges inactive alarms through AckWithUnactiveConditions, which the server
		/// resolves per presentation; the per-tag form is served on the server only.
		/// </summary>
		public void AckUnActiveConditions(ITaggedObjectTreeNode node, string tagDescriptorName, string conditionType, string acknowledgerId, string comment)
		{
			throw new NotSupportedException(Strings.NotSupportedInRemoteMode);
		}

		/// <summary>
		/// Acknowledges through AckConditionsServiceHelper instead of the server's ack calls; only
		/// the locators come from the server.
		/// </summary>
		public void LocalAckWithUnactiveConditions(IPresentation ownerPresentation, IAcknowledgementArea area, string acknowledgerID, string comment)
		{
			LocalAckConditions(ownerPresentation, area, acknowledgerID, comment);
		}

		public void AckConditions(IPresentation ownerPresentation, IAcknowledgementArea area, string acknowledgerID, string comment)
		{
			try
			{
				ObjectTreeNode ownerNode = (ObjectTreeNode)ownerPresentation.Owner.Owner;

				IList<AlarmConditionLocator> locators = Server.GetConditionLocators(ownerNode.ProjectItem.Id, ownerNode.Tree.TypeId, ownerNode.Id,
				                                                                    ownerPresentation.Name, area);

				IList<Exception> list;
				IList<AlarmConditionLocator> permitedList = AckConditionsServiceHelper.GetPermitedConditionLocators(locators, ownerPresentation, out list);

				// Same fetch, filter and forward sequence as AckWithUnactiveConditions but without
				// the per-presentation cache; denials are raised only after the permitted
				// conditions were sent.
				Server.AckConditions(ownerNode.ProjectItem.Id, ownerNode.Tree.TypeId, ownerNode.Id, ownerPresentation.Name, permitedList, acknowledgerID, comment);

				if (list.Count > 0)
				{
					throw new ProjectSecurityException(Strings.AlarmConditionAckedError, new CompoundException(list));
				}
			}
			catch (ProjectSecurityException)
			{
				throw;
			}
			catch (Exception exception)
			{
				RemoteErrorPublisher.Publish(this, exception);
				throw;
			}
		}

		public bool NeedAckConditions(IPresentation ownerPresentation, IAcknowledgementArea area)
		{
			try
			{
				ObjectTreeNode ownerNode = (ObjectTreeNode)ownerPresentation.Owner.Owner;

				IList<AlarmConditionLocator> locators = Server.GetConditionLocators(ownerNode.ProjectItem.Id, ownerNode.Tree.TypeId,
				                                                                    ownerNode.Id, ownerPresentation.Name, area);

				IList<Exception> list;
				IList<AlarmConditionLocator> permitedList = AckConditionsServiceHelper.GetPermitedConditionLocators(locators, ownerPresentation, out list);

				// The server is asked about the permitted locators only, and the denials collected
				// in list are dropped without being raised.
				return Server.NeedAckConditions(ownerNode.ProjectItem.Id, ownerNode.Tree.TypeId, ownerNode.Id, ownerPresentation.Name, permitedList);
			}
			catch (ProjectSecurityException)
			{
				throw;
			}
			catch (Exception exception)
			{
				RemoteErrorPublisher.Publish(this, exception);
				throw;
			}
		}

		#endregion

		#region ICombinedConditionService Members

		public IList<AlarmConditionLocator> GetConditionLocators(Ralvatix.ObjectModel.Trees.ObjectTreeNode treeNode, CombinedConditionLocator combinedLocator)
		{
			try
			{
				IList<Binding.AlarmConditionLocator> locators;
				string id = combinedLocator.GetOwnerId(treeNode);
				// The lock spans the server call, so concurrent callers wait and a given id is
				// fetched only once. A null owner id always goes to the server and is never
				// cached. Because the key is only the owner id, later calls for that id get the
				// first fetched list whatever tree node they pass.
				lock (s_conditionLocatorsMap)
				{
					if (id == null || !s_conditionLocatorsMap.TryGetValue(id, out locators))
					{
						locators = Server.GetConditionLocators(treeNode.ProjectItem.Id, treeNode.Tree.TypeId, treeNode.Id, combinedLocator);
						if (id != null)
						{
							s_conditionLocatorsMap.Add(id, locators);
						}
					}
				}

				return locators;
			}
			catch (ProjectSecurityException)
			{
				throw;
			}
			catch (Exception exception)
			{
				RemoteErrorPublisher.Publish(this, exception);
				throw;
			}
		}

		#endregion

		#region IActiveAlarmsManager Members

		/// <summary>
		/// Members in this region publish every exception before rethrowing,
		/// ProjectSecurityException included, unlike the acknowledgement methods above.
		/// </summary>
		public bool NewActiveAlarm
		{
			get
			{
				try
				{
					return Server.GetNewActiveAlarm(ProjectItem.Id);
				}
				catch (Exception exception)
				{
					RemoteErrorPublisher.Publish(this, exception);
					throw;
				}
			}
			set
			{
				try
				{
					Server.SetNewActiveAlarm(ProjectItem.Id, value);
				}
				catch (Exception exception)
				{
					RemoteErrorPublisher.Publish(this, exception);
					throw;
				}
			}
		}

		public int ActiveCount
		{
			get
			{
				try
				{
					return Server.GetActiveCount(ProjectItem.Id);
				}
				catch (Exception exception)
				{
					RemoteErrorPublisher.Publish(this, exception);
					throw;
				}
			}
		}

		public bool ShowActiveAlarms
		{
			get
			{
				try
				{
					return Server.GetShowActiveAlarms(ProjectItem.Id);
				}
				catch (Exception exception)
				{
					RemoteErrorPublisher.Publish(this, exception);
					throw;
				}
			}
		}

		public IList<ActiveAlarm> GetActiveAlarms()
		{
			try
			{
				// The server returns alarms in serialized form, and BytesArrayToActiveAlarms
				// rebuilds the ActiveAlarm objects; the node and tag overloads below do the same.
				return AlarmConditionServicesServer.BytesArrayToActiveAlarms(Server.GetActiveAlarms(ProjectItem.Id));
			}
			catch (Exception exception)
			{
				RemoteErrorPublisher.Publish(this, exception);
				throw;
			}
		}

		public int GetActiveAlarmsCount()
		{
			try
			{
				return Server.GetActiveAlarmsCount(ProjectItem.Id);
			}
			catch (Exception exception)
			{
				RemoteErrorPublisher.Publish(this, exception);
				throw;
			}
		}

		public int GetFullUnAckedAlarmsCount()
		{
			try
			{
				return Server.GetFullUnAckedAlarmsCount(ProjectItem.Id);
			}
			catch (Exception exception)
			{
				RemoteErrorPublisher.Publish(this, exception);
				throw;
			}
		}

		public int GetFullUnAckedAlarmsCount(ObjectTreeNode objectTreeNode)
		{
			try
			{
				// The project item id comes from this object, not from the node; only the node's
				// tree type id and id are sent along with it.
				return Server.GetFullUnAckedAlarmsCount(ProjectItem.Id, objectTreeNode.Tree.TypeId, objectTreeNode.Id);
			}
			catch (Exception exception)
			{
				RemoteErrorPublisher.Publish(this, exception);
				throw;
			}
		}

		public int GetFullUnAckedAlarmsCount(ObjectTreeNode objectTreeNode, string tagName)
		{
			try
			{
				return Server.GetFullUnAckedAlarmsCount(ProjectItem.Id, objectTreeNode.Tree.TypeId, objectTreeNode.Id, tagName);
			}
			catch (Exception exception)
			{
				RemoteErrorPublisher.Publish(this, exception);
				throw;
			}
		}

		public int GetMaxSeverityActiveAlarms()
		{
			try
			{
				return Server.GetMaxSeverityActiveAlarms(ProjectItem.Id);
			}
			catch (Exception exception)
			{
				RemoteErrorPublisher.Publish(this, exception);
				throw;
			}
		}

		public int GetMaxSeverityActiveAlarms(ObjectTreeNode objectTreeNode)
		{
			try
			{
				return Server.GetMaxSeverityActiveAlarms(ProjectItem.Id, objectTreeNode.Tree.TypeId, objectTreeNode.Id);
			}
			catch (Exception exception)
			{
				RemoteErrorPublisher.Publish(this, exception);
				throw;
			}
		}

		public int GetMaxSeverityActiveAlarms(ObjectTreeNode objectTreeNode, string tagName)
		{
			try
			{
				return Server.GetMaxSeverityActiveAlarms(ProjectItem.Id, objectTreeNode.Tree.TypeId, objectTreeNode.Id, tagName);
			}
			catch (Exception exception)
			{
				RemoteErrorPublisher.Publish(this, exception);
				throw;
			}
		}

		public int GetMaxSeverityUnActiveUnAckedAlarms()
		{
			try
			{
				return Server.GetMaxSeverityUnActiveUnAckedAlarms(ProjectItem.Id);
			}
			catch (Exception exception)
			{
				RemoteErrorPublisher.Publish(this, exception);
				throw;
			}
		}

		public IList<ActiveAlarm> GetActiveAlarms(ObjectTreeNode objectTreeNode)
		{
			try
			{
				return
					AlarmConditionServicesServer.BytesArrayToActiveAlarms(Server.GetActiveAlarms(ProjectItem.Id, objectTreeNode.Tree.TypeId, objectTreeNode.Id));
			}
			catch (Exception exception)
			{
				RemoteErrorPublisher.Publish(this, exception);
				throw;
			}
		}

		public int GetActiveAlarmsCount(ObjectTreeNode objectTreeNode)
		{
			try
			{
				return Server.GetActiveAlarmsCount(ProjectItem.Id, objectTreeNode.Tree.TypeId, objectTreeNode.Id);
			}
			catch (Exception exception)
			{
				RemoteErrorPublisher.Publish(this, exception);
				throw;
			}
		}

		public IList<ActiveAlarm> GetActiveAlarms(ObjectTreeNode objectTreeNode, string tagName)
		{
			try
			{
				return
					AlarmConditionServicesServer.BytesArrayToActiveAlarms(Server.GetActiveAlarms(ProjectItem.Id, objectTreeNode.Tree.TypeId, objectTreeNode.Id,
					                                                                         tagName));
			}
			catch (Exception exception)
			{
				RemoteErrorPublisher.Publish(this, exception);
				throw;
			}
		}

		public int GetActiveAlarmsCount(ObjectTreeNode objectTreeNode, string tagName)
		{
			try
			{
				return Server.GetActiveAlarmsCount(ProjectItem.Id, objectTreeNode.Tree.TypeId, objectTreeNode.Id, tagName);
			}
			catch (Exception exception)
			{
				RemoteErrorPublisher.Publish(this, exception);
				throw;
			}
		}

		public IList<AlarmLogItem> GetUnActiveUnAckedAlarms()
		{
			try
			{
				// Unacknowledged inactive alarms arrive serialized as log items and are rebuilt by
				// BytesArrayToAlarmLogItems.
				return AlarmConditionServicesServer.BytesArrayToAlarmLogItems(Server.GetUnActiveUnAckedAlarms(ProjectItem.Id));
			}
			catch (Exception exception)
			{
				RemoteErrorPublisher.Publish(this, exception);
				throw;
			}
		}

		public int GetUnActiveAlarmsCount()
		{
			try
			{
				// Forwards to the server's unacknowledged inactive count, as do both overloads
				// below with node and tag filters.
				return Server.GetUnActiveUnAckedAlarmsCount(ProjectItem.Id);
			}
			catch (Exception exception)
			{
				RemoteErrorPublisher.Publish(this, exception);
				throw;
			}
		}

		public int GetUnActiveAlarmsCount(ObjectTreeNode objectTreeNode, string tagName)
		{
			try
			{
				return Server.GetUnActiveUnAckedAlarmsCount(ProjectItem.Id, objectTreeNode.Tree.TypeId,
				                                        objectTreeNode.Id, tagName);
			}
			catch (Exception exception)
			{
				RemoteErrorPublisher.Publish(this, exception);
				throw;
			}
		}

		public int GetUnActiveAlarmsCount(ObjectTreeNode objectTreeNode)
		{
			try
			{
				return Server.GetUnActiveUnAckedAlarmsCount(ProjectItem.Id, objectTreeNode.Tree.TypeId,
				                                        objectTreeNode.Id);
			}
			catch (Exception exception)
			{
				RemoteErrorPublisher.Publish(this, exception);
				throw;
			}
		}

		#endregion

		#region IAlarmAcknowledgementService Members

		/// <summary>
		/// Acknowledges on the client object without a server call: the condition records the
		/// acknowledgement and is written back to the node through ConditionsAccess.SetCondition.
		/// </summary>
		public void LocalAckCondition(ITaggedObjectTreeNode taggedObjectTreeNode, string tagName, IAlarmCondition condition, string acknowledgerID, string comment)
		{
			try
			{
				AckConditionsServiceHelper.CheckPremission(taggedObjectTreeNode, tagName, condition.Name);

				condition.AckCondition(acknowledgerID, comment);

				taggedObjectTreeNode.ConditionsAccess.SetCondition(tagName, condition);
			}
			catch (ProjectSecurityException)
			{
				throw;
			}
			catch (Exception exception)
			{
				RemoteErrorPublisher.Publish(this, exception);
				throw;
			}
		}

		/// <summary>
		/// Has no try block, so failures reach the caller unpublished. The permission exceptions
		/// collected in list are not raised; only the permitted locators are acknowledged.
		/// </summary>
		public void LocalAckConditions(IPresentation ownerPresentation, IAcknowledgementArea area, string acknowledgerID, string comment)
		{
			ObjectTreeNode ownerNode = (ObjectTreeNode) ownerPresentation.Owner.Owner;
			IList<AlarmConditionLocator> locators = Server.GetConditionLocators(ownerNode.ProjectItem.Id, ownerNode.Tree.TypeId, ownerNode.Id,
			                                                                    ownerPresentation.Name, area);
			IList<System.Exception> list;
			IList<AlarmConditionLocator> permittedList = AckConditionsServiceHelper.GetPermitedConditionLocators(locators, ownerPresentation, out list);

			AckConditionsServiceHelper.AckConditions(permittedList, ownerPresentation, acknowledgerID, comment);
		}

		#endregion

		#region IReservationNotification Members

		/// <summary>
		/// After the swap, the next access to Server resolves the service from the new server.
		/// </summary>
		public void ServerChanged(ProjectServer server)
		{
			lock (m_locker)
			{
				m_server = server;
			}
		}

		#endregion

		#region Data

		private ProjectServer m_server;

		/// <summary>
		/// Static, so one lock is shared by every instance; it guards the read of m_server in
		/// Server and the swap in ServerChanged.
		/// </summary>
		private static object m_locker = new object();

		#endregion
	}
}
