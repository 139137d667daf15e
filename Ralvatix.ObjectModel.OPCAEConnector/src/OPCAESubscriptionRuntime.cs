/*
 * Runs one OPC alarms-and-events subscription for a configured subscription object. Start creates
 * the server subscription, caches condition category names and the source-to-tag map, then
 * registers the callback, filters and returned attributes. Events arrive through the nested
 * callback and are applied in timestamp order: each is forwarded with SendEvent, and its condition
 * state and Time and Quality values are written to the matching tag. In the other direction, a
 * condition change made through SetCondition is pushed to the server as an enable, disable or
 * acknowledge, using cookies remembered from earlier events. The System tag carries server
 * details, errors and the IsRefreshEnabled switch, which UpdateState turns into Start or Stop.
 */
using System;
using System.Collections.Generic;
using Ralvatix.Clients.OPCAEClient;
using Ralvatix.Clients.OPCAEClient.AEAPI;
using Ralvatix.Clients.OPCClient;
using Ralvatix.ObjectModel.OPCAEConnector.Resources;
using Ralvatix.ObjectModel.OPCAEConnector.TagManaging;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools;
using Ralvatix.Tools.Alarms;
using Ralvatix.Tools.Security;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.OPCAEConnector
{
	internal class OPCAESubscriptionRuntime : TaggedObjectRuntime
	{
		/// <summary>
		/// Forwards server event batches to the owning runtime and drops null or empty batches, so
		/// OnEvent never runs on nothing.
		/// </summary>
		private class DataCallback : OPCAECallbackImpl
		{
			private readonly OPCAESubscriptionRuntime m_owner;

			/// <summary>
			/// The base callback is tied to the client handle taken from the subscription object's
			/// state.
			/// </summary>
			public DataCallback(OPCAESubscriptionRuntime owner)
				: base(owner.m_owner.State.ClientHandle)
			{
				m_owner = owner;
			}

			protected override void OnEvent(EventNotification[] notifications, bool bRefresh, bool bLastRefresh)
			{
				if (notifications != null && notifications.Length != 0)
				{
					m_owner.OnEvent(notifications, bRefresh, bLastRefresh);
				}
			}
		}

		private readonly DataCallback m_callback;

		private Subscription m_subscription;

		private readonly OPCAESubscription m_owner;

		protected bool m_isRefreshEnabled;

		protected OPCAEServer m_server;

		/// <summary>
		/// OnEvent sets this just before it calls SetCondition, so a condition that came from the
		/// server is not sent back to it; SetCondition clears it again.
		/// </summary>
		private bool m_isSetConditionInternal;

		/// <summary>
		/// Maps condition category ID to name; Start fills it and OnEvent uses it to name the
		/// category of each incoming event.
		/// </summary>
		private readonly Dictionary<int, string> m_dictionaryEventCategories = new Dictionary<int, string>();

		/// <summary>
		/// Maps a source name to the cookie of its latest active, unacknowledged event, which is
		/// needed to acknowledge that condition; access is guarded by locking the dictionary
		/// itself.
		/// </summary>
		private readonly Dictionary<string, int> m_sourceToCookies;

		/// <summary>
		/// Maps OPC source name to tag name; Start builds it.
		/// </summary>
		private readonly Dictionary<string, string> m_sourceToTag = new Dictionary<string, string>();

		public OPCAESubscriptionRuntime(TaggedObjectPrimaryTreeNode node)
			: base(node)
		{
			Constraints.CheckNotNull(node, "node");
			OPCAESubscription oPCAESubscription = node.StoredObject as OPCAESubscription;
			if (oPCAESubscription == null)
			{
				throw new OPCException(Ralvatix.ObjectModel.OPCAEConnector.Resources.Strings.FailedToGetOPCAEConnector);
			}
			m_owner = oPCAESubscription;
			// Refresh starts enabled when the subscription object is configured active; the System
			// tag's IsRefreshEnabled can change it later.
			m_isRefreshEnabled = m_owner.State.Active;
			m_callback = new DataCallback(this);
			SetupSystemTag();
			base.PushInitialValuesNeeded = false;
			m_isSetConditionInternal = false;
			m_sourceToCookies = new Dictionary<string, int>();
		}

		public void Start(OPCAEServer server)
		{
			// The connector hands its server to its child subscriptions; events and condition
			// changes go through it.
			m_server = server;
			// Nothing is created while refresh is disabled; UpdateState calls Start again once it
			// is enabled.
			if (m_isRefreshEnabled)
			{
				try
				{
					m_subscription = server.CreateSubscription(m_owner.State);
					m_dictionaryEventCategories.Clear();
					// Only condition-type categories are cached, so events of other categories get
					// no name from here. A duplicate category ID makes Add throw, which ends Start
					// with an error.
					EventCategory[] categories = server.QueryEventCategories(EventType.Condition);
					foreach (EventCategory eventCategory in categories)
					{
						m_dictionaryEventCategories.Add(eventCategory.ID, eventCategory.Name);
					}
					// Sources are mapped to their tags before Advise too, so that each event finds its tag.
					m_sourceToTag.Clear();
					foreach (TagDescriptor tag in m_owner.TagDescriptors)
					{
						OPCAETagDescriptor opcTag = tag as OPCAETagDescriptor;
						// When two descriptors share an OPC name, the first one keeps the source.
						if (opcTag != null && !m_sourceToTag.ContainsKey(opcTag.OPCName))
						{
							m_sourceToTag.Add(opcTag.OPCName, opcTag.Name);
						}
					}
					m_subscription.Advise(m_callback);
					m_subscription.SetFilters(m_owner.Filter);
					// Returned attributes are chosen per event category, keyed by category ID.
					foreach (KeyValuePair<int, IList<Ralvatix.Tools.Alarms.EventAttribute>> attribute in m_owner.Attributes)
					{
						m_subscription.SelectReturnedAttributes(attribute.Key, m_owner.GetAttributeIds(attribute.Key));
					}
				}
				catch (Exception e)
				{
					// Any failure stops setup at that step, shows the exception on the System tag
					// and skips the clearing below. m_subscription may already be set, and then
					// UpdateState will not call Start again.
					SetErrorMessage(e);
					return;
				}
				// Success clears any error left from an earlier attempt.
				SetErrorMessage(null);
			}
		}

		public void Stop(OPCAEServer server)
		{
			try
			{
				// The callback is unadvised before the subscription is disposed.
				if (m_subscription != null && m_callback != null)
				{
					m_subscription.Unadvise(m_callback);
					m_subscription.Dispose();
				}
				m_subscription = null;
			}
			catch (Exception e)
			{
				SetErrorMessage(e);
			}
		}

		public void UpdateState(OPCAEServer server)
		{
			// Brings the server subscription in line with m_isRefreshEnabled: enabled with no
			// subscription starts one, disabled with one stops it, and any other combination does
			// nothing.
			bool isRefreshEnabled = m_isRefreshEnabled;
			if (isRefreshEnabled && m_subscription == null)
			{
				Start(server);
			}
			else if (!isRefreshEnabled && m_subscription != null)
			{
				Stop(server);
			}
		}

		public void Refresh()
		{
			m_subscription.Refresh();
		}

		public override void SetCondition(string tag, IAlarmCondition alarmCondition)
		{
			// User changes go to the server first; a change coming from OnEvent skips this because
			// it already reflects the server.
			if (!m_isSetConditionInternal)
			{
				ChangeConditionStateOnServer(tag, alarmCondition);
			}
			// Whether or not the server was called, the new condition is stored locally and the
			// flag is reset for the next call.
			base.SetCondition(tag, alarmCondition);
			m_isSetConditionInternal = false;
		}

		private void ChangeConditionStateOnServer(string tag, IAlarmCondition newAlarmCondition)
		{
			// The stored condition, from before this change, is compared with the new one to find
			// what was changed.
			IAlarmCondition condition = GetCondition(tag, newAlarmCondition.Name);
			string source = GetSourceName(tag);
			if (condition.Enabled != newAlarmCondition.Enabled)
			{
				string[] sources = new string[1] { source };
				if (newAlarmCondition.Enabled)
				{
					m_server.EnableConditionBySource(sources);
				}
				else
				{
					m_server.DisableConditionBySource(sources);
				}
			}
			// Only a change from unacknowledged to acknowledged is sent: old Acked false with new
			// Acked true goes on, while equal values or a new false return here.
			if (condition.Acked == newAlarmCondition.Acked || !newAlarmCondition.Acked)
			{
				return;
			}
			int cookie;
			bool hasCookie;
			// Locked because UpdateCookiesMap writes the map from the event path.
			lock (m_sourceToCookies)
			{
				hasCookie = m_sourceToCookies.TryGetValue(source, out cookie);
			}
			if (hasCookie)
			{
				// The acknowledgement names the source, the condition and the sub-condition's last
				// active time, together with the cookie from the event.
				m_server.AcknowledgeCondition(newAlarmCondition.AcknowledgerID, newAlarmCondition.Comment, new EventAcknowledgement[1]
				{
					new EventAcknowledgement
					{
						ActiveTime = newAlarmCondition.SubCondLastActive,
						ConditionName = newAlarmCondition.Name,
						Cookie = cookie,
						SourceName = source
					}
				});
				return;
			}
			// Without a cookie no acknowledgement is sent; the failure is only traced with the
			// tag's full name, and SetCondition still stores the condition locally.
			string tagFullName = string.Format("{0}.{1}", base.ObjectTreeNode.FullName, tag);
			string errorString = string.Format(Ralvatix.ObjectModel.OPCAEConnector.Resources.Strings.CookieNotFound, tag);
			OPCAEClientLog.Trace.TraceData(System.Diagnostics.TraceEventType.Error, 0, string.Format(Ralvatix.ObjectModel.OPCAEConnector.Resources.Strings.AlarmAckedError, tagFullName, errorString));
		}

		private void OnEvent(IEnumerable<EventNotification> notifications, bool bRefresh, bool bLastRefresh)
		{
			// The batch is copied and sorted by timestamp so that, within one batch, later events
			// overwrite the tag values of earlier ones.
			List<EventNotification> sortedNotifications = new List<EventNotification>(notifications);
			sortedNotifications.Sort((EventNotification data1, EventNotification data2) => data1.TimeStamp.CompareTo(data2.TimeStamp));
			foreach (EventNotification item in sortedNotifications)
			{
				if (m_dictionaryEventCategories.ContainsKey(item.EventCategory))
				{
					item.EventCategoryName = m_dictionaryEventCategories[item.EventCategory];
				}
				// Every event is forwarded, whether or not a tag or condition matches it.
				SendEvent(item);
				string tag = GetTagName(item.SourceID);
				if (ConditionExist(tag, item.ConditionName))
				{
					// The full condition state is read from the server, with the attributes
					// selected for this event's category, rather than built from the notification.
					Condition conditionState = m_server.GetConditionState(item.SourceID, item.ConditionName, m_owner.GetAttributeIds(item.EventCategory));
					m_isSetConditionInternal = true;
					// The cookie map is updated before SetCondition so that it matches the state
					// being stored.
					UpdateCookiesMap(item, conditionState);
					SetCondition(tag, conditionState);
				}
				// These values are written even when no condition matched, to the tag name or, for
				// an unmapped source, to the source name itself.
				SetValueInternal(tag, "Time", new AttributeValue(item.ActiveTime), false);
				SetValueInternal(tag, "Quality", new AttributeValue(OPCQualityUtilities.GetQualityVisibleName(item.Quality)), false);
				SetValueInternal(tag, "QualityN", new AttributeValue(item.Quality), false);
			}
		}

		// A tag is named after its source with '.' replaced (OPCAETagDescriptor.AddToConnector); the
		// server knows the source by its OPC name.
		private string GetTagName(string source)
		{
			string tag;
			return m_sourceToTag.TryGetValue(source, out tag) ? tag : source;
		}

		private string GetSourceName(string tag)
		{
			// The descriptor is looked up by tag name; one that is not an OPC AE descriptor falls
			// back to the tag name as the source.
			OPCAETagDescriptor opcTag = m_owner.TagDescriptors[tag] as OPCAETagDescriptor;
			return opcTag != null ? opcTag.OPCName : tag;
		}

		public void SetErrorMessage(Exception e)
		{
			if (e != null)
			{
				// The exception is traced only when the warning level is enabled, but it is always
				// written to the System tag.
				if (OPCAEClientLog.Trace.Switch.ShouldTrace(System.Diagnostics.TraceEventType.Warning))
				{
					OPCAEClientLog.Trace.TraceData(System.Diagnostics.TraceEventType.Warning, 0, e);
				}
				SetValueInternal("System", "ErrorMessage", new AttributeValue(e.ToString()), false);
				SetValueInternal("System", "IsError", new AttributeValue(true), false);
			}
			else
			{
				SetValueInternal("System", "ErrorMessage", new AttributeValue(string.Empty), false);
				SetValueInternal("System", "IsError", new AttributeValue(false), false);
			}
		}

		private void SetupSystemTag()
		{
			// The connector object holds the server identity; a subscription that is not itself
			// one finds it through FindOwner.
			OPCAEConnectorObject oPCAEConnectorObject = m_owner as OPCAEConnectorObject ?? m_owner.FindOwner();
			SetValueInternal("System", "ServerId", new AttributeValue(oPCAEConnectorObject.ServerId.ToString()), false);
			SetValueInternal("System", "ServerName", new AttributeValue(oPCAEConnectorObject.ServerName), false);
			SetValueInternal("System", "ComputerName", new AttributeValue(oPCAEConnectorObject.Computer), false);
			SetValueInternal("System", "IsRefreshEnabled", new AttributeValue(m_isRefreshEnabled), false);
			SetValueInternal("System", "ErrorMessage", new AttributeValue(string.Empty), false);
			SetValueInternal("System", "IsError", new AttributeValue(false), false);
		}

		protected override void OnAttributeValueSetting(string tagName, string attributeName, AttributeValue value)
		{
			// Only System tag writes are watched. Among them only IsRefreshEnabled changes state
			// here, and the subscription follows on the next UpdateState.
			if (tagName.Equals("System"))
			{
				OnSystemTagChanged(attributeName, value);
			}
		}

		private void OnSystemTagChanged(string attribute, AttributeValue value)
		{
			if (attribute.Equals("IsRefreshEnabled"))
			{
				m_isRefreshEnabled = value.AsBoolean;
			}
		}

		private void UpdateCookiesMap(IEventNotification eventNotification, IAlarmCondition condition)
		{
			// The map is touched only by events whose change mask includes Ack or Active. For
			// example, an Active change that leaves the condition active and unacknowledged stores
			// the new cookie, while one that acknowledges or deactivates it removes the source.
			if ((eventNotification.ChangeMask & ChangeMask.Ack) != ChangeMask.Ack && (eventNotification.ChangeMask & ChangeMask.Active) != ChangeMask.Active)
			{
				return;
			}
			lock (m_sourceToCookies)
			{
				if (condition.Active && !condition.Acked)
				{
					m_sourceToCookies[eventNotification.SourceID] = eventNotification.Cookie;
				}
				else
				{
					m_sourceToCookies.Remove(eventNotification.SourceID);
				}
			}
		}
	}
}
