/*
 * Keeps a thread-shared picture of alarm conditions across one project item's tagged-object tree
 * and answers count, list and maximum-severity queries over it. On start, AdviseConditions walks
 * the tree and seeds a map keyed by node, tag and condition name, where a null value means known
 * but not active. It then subscribes this object for change callbacks; stopping unsubscribes and
 * clears the map. OnConditionStateChanged keeps the map and the active counter in step, while
 * OnSavedConditionStateChanged replaces a separate list of saved, no-longer-active alarm log
 * items. Queries copy the map or read the list under its lock.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using Ralvatix.Tools.Alarms;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.ProjectManaging;
using System.Runtime.Serialization;
using Ralvatix.ObjectModel.ConditionManaging.Server;
using Ralvatix.ObjectModel.DataBase;
using System.Threading;
using Ralvatix.Tools.Synchronization;
using System.Security.Permissions;
using Ralvatix.Tools;
using Ralvatix.ObjectModel.TagManaging;

namespace Ralvatix.ObjectModel.ConditionManaging.ActiveAlarmConditions {
	[Serializable]
	internal sealed class ActiveAlarmConditionsManager : ProjectItemBoundObject, IConditionChangedCallback, IActiveAlarmsManager {
		#region Construction

		public static readonly Guid Id = new Guid("{853B8FEB-0229-493B-9E86-D10975D19C1E}");
		/// <summary>
		/// Key in the project's extended properties holding a bool; CreateExtendedProperties seeds
		/// it with false when missing, and ShowActiveAlarms reads it.
		/// </summary>
		public const String AutoShowActiveAlarms = "AutoShowActiveAlarms";
		/// <summary>
		/// Seeding the extended property here needs Project.Instance to be set when the manager is
		/// created.
		/// </summary>
		public ActiveAlarmConditionsManager() {
			CreateExtendedProperties();
		}
		/// <summary>
		/// Deserialization path; the extended property is seeded later, in OnCompleteLoading,
		/// instead of here.
		/// </summary>
		ActiveAlarmConditionsManager(SerializationInfo info, StreamingContext context)
			: base(info, context) {
		}
		#endregion
		#region Implements ProjectItemBoundObject

		/// <summary>
		/// Answers only for IActiveAlarmsManager; every other requested type gets null.
		/// </summary>
		public override object GetService(Type serviceType) {
			if (serviceType != typeof(IActiveAlarmsManager)) {
				return null;
			}
			return this;
		}

		#endregion
		#region Implements IConditionChangedCallback

		/// <summary>
		/// Map key naming one condition of one tag on one tree node. Equality compares the node Id
		/// rather than the node reference, so two node objects with the same Id address the same
		/// entry; the hash XORs the three parts' hashes to stay consistent with that.
		/// </summary>
		private struct ConditionInfo : IEquatable<ConditionInfo> {
			public readonly ObjectTreeNode TreeNode;
			public readonly String TagName;
			public readonly String ConditionName;
			public ConditionInfo(ObjectTreeNode node, String tagName, String conditionName) {
				this.TreeNode = node;
				this.TagName = tagName;
				this.ConditionName = conditionName;
			}

			#region IEquatable<ConditionInfo> Members

			public override bool Equals(object obj) {
				if (!(obj is ConditionInfo)) {
					return false;
				}
				return Equals((ConditionInfo)obj);
			}

			public bool Equals(ConditionInfo other) {
				return TreeNode.Id.Equals(other.TreeNode.Id) &&
				       TagName.Equals(other.TagName) &&
				       ConditionName.Equals(other.ConditionName);
			}

			public override int GetHashCode() {
				return TreeNode.Id.GetHashCode() ^ TagName.GetHashCode() ^ ConditionName.GetHashCode();
			}

			#endregion
		}
		/// <summary>
		/// Number of non-null map values, changed with Interlocked in the callbacks and reset to
		/// zero on start and stop; ActiveCount reads it without taking the lock.
		/// </summary>
		private int m_activeCount;
		/// <summary>
		/// Holds an entry for each condition found at start; the value is the current condition
		/// while active and null otherwise, which is how every query below tells active from
		/// inactive. The dictionary itself serves as the lock object.
		/// </summary>
		private Dictionary<ConditionInfo, IAlarmCondition> m_conditionsMap = new Dictionary<ConditionInfo, IAlarmCondition>();
		/// <summary>
		/// Saved alarm log items that are no longer active, replaced wholesale by the saved-state
		/// callback; the list is its own lock object.
		/// </summary>
		private List<AlarmLogItem> m_unActiveUnAckedAlarmsMap = new List<AlarmLogItem>();
		/// <summary>
		/// The same id is passed to AdviseAll and UnadviseAll, so the unsubscribe matches the
		/// subscription.
		/// </summary>
		private readonly Guid m_subscriberId = new Guid("{95B51154-681C-4638-B268-91F680D5CB86}");
		public int Count {
			get {
				lock (m_conditionsMap) {
					return m_conditionsMap.Count;
				}
			}
		}
		public int ActiveCount {
			get {
				return m_activeCount;
			}
		}
		private bool m_isNewAlarm = false;
		/// <summary>
		/// Setting raises NewAlarmOccurred on every assignment, even when the value is unchanged,
		/// and handlers run on the setter's thread; the state callback sets it while holding the
		/// map lock.
		/// </summary>
		public bool NewActiveAlarm {
			get {
				return m_isNewAlarm;
			}
			set {
				m_isNewAlarm = value;
				this.OnNewAlarmOccurred(this, EventArgs.Empty);
			}

		}
		/// <summary>
		/// True when no project is loaded; otherwise the stored flag, which must be a boxed bool
		/// for the cast to succeed.
		/// </summary>
		public bool ShowActiveAlarms {
			get {
				Project project = Project.Instance;
				return project == null || (bool)project.ExtendedProperties[AutoShowActiveAlarms];
			}
		}
		public event System.EventHandler NewAlarmOccurred;
		private void OnNewAlarmOccurred(object sender, EventArgs e) {
			if (this.NewAlarmOccurred != null) {
				this.NewAlarmOccurred(sender, e);
			}
		}

		/// <summary>
		/// Senders that are not tree-node providers with direct condition access are ignored. For
		/// either state mask the condition is re-read: an active result is stored and counted when
		/// the previous value was null, and an inactive result nulls a stored entry and decrements
		/// the count. Either mask with an active result raises the new-alarm flag.
		/// </summary>
		public void OnConditionStateChanged(
			ITaggedObjectConditionsAccess sender,
			String tag,
			String condition,
			ChangeMask changeMask
		) {
			IObjectTreeNodeProvider treeNodeHolder = sender as IObjectTreeNodeProvider;
			if (treeNodeHolder == null) {
				return;
			}
			IDirectConditionsAccessTreeNode node = treeNodeHolder.ObjectTreeNode as IDirectConditionsAccessTreeNode;
			if (node == null) {
				return;
			}
			ConditionInfo info = new ConditionInfo(treeNodeHolder.ObjectTreeNode, tag, condition);
			lock (m_conditionsMap) {
				if ((changeMask & ChangeMask.SubCondState) == ChangeMask.SubCondState ||
				    (changeMask & ChangeMask.CondState) == ChangeMask.CondState) {
					IAlarmCondition alarm = node.DirectConditionsAccess.GetCondition(tag, condition);
					// The dictionary indexer needs the key to exist already, as seeded by
					// AdviseConditions; the previous value separates a null-to-active transition
					// from an update of an already active alarm. Example: the entry is null and
					// the alarm turns active, so the count goes from 2 to 3; a second active
					// report leaves it at 3.
					IAlarmCondition prevAlarm = m_conditionsMap[info];
					if (alarm.Active) {
						m_conditionsMap[info] = alarm;
						if (prevAlarm == null) {
							Interlocked.Increment(ref m_activeCount);
						}
					} else {
						if (prevAlarm != null) {
							m_conditionsMap[info] = null;
							Interlocked.Decrement(ref m_activeCount);
						}
					}
					if ((changeMask & ChangeMask.SubCondState) == ChangeMask.SubCondState && alarm.Active) {
						this.NewActiveAlarm = true;
					}
					if ((changeMask & ChangeMask.CondState) == ChangeMask.CondState && alarm.Active) {
						this.NewActiveAlarm = true;
					}
				} else {
					// Other kinds of change refresh the stored condition only for entries that are
					// currently active, so inactive entries stay null.
					if (m_conditionsMap[info] != null) {
						//Update alarm info
						m_conditionsMap[info] = node.DirectConditionsAccess.GetCondition(tag, condition);
					}
				}
			}
		}
		public void OnSavedConditionStateChanged(ITaggedObjectConditionsAccess sender, String tag) {
			IObjectTreeNodeProvider treeNodeHolder = sender as IObjectTreeNodeProvider;
			if (treeNodeHolder == null) {
				return;
			}
			IDirectConditionsAccessTreeNode node = treeNodeHolder.ObjectTreeNode as IDirectConditionsAccessTreeNode;
			if (node == null) {
				return;
			}

			// The saved list replaces the whole set under the list lock the readers take.
			List<IAlarmLogItem> savedAlarms = node.DirectConditionsAccess.GetSavedConditions();
			lock (m_unActiveUnAckedAlarmsMap) {
				m_unActiveUnAckedAlarmsMap.Clear();
				foreach (IAlarmLogItem alarmLogItem in savedAlarms) {
					m_unActiveUnAckedAlarmsMap.Add(((AlarmLogItem)alarmLogItem));
				}
			}
		}

		#endregion
		#region Public Methods

		/// <summary>
		/// Builds a new ActiveAlarm for each non-null entry of a snapshot, so the returned list
		/// does not change as later callbacks arrive.
		/// </summary>
		public IList<ActiveAlarm> GetActiveAlarms() {
			Dictionary<ConditionInfo, IAlarmCondition> mapCopy = GetConditionsMap();
			List<ActiveAlarm> alarms = new List<ActiveAlarm>(mapCopy.Count);
			foreach (KeyValuePair<ConditionInfo, IAlarmCondition> pair in mapCopy) {
				if (pair.Value != null) {
					ActiveAlarm alarm = new ActiveAlarm(pair.Key.TreeNode, pair.Key.TagName, pair.Value);
					alarms.Add(alarm);
				}
			}
			return alarms;
		}

		/// <summary>
		/// Counts non-null entries in a snapshot rather than returning m_activeCount, so the result
		/// reflects the map at copy time.
		/// </summary>
		public Int32 GetActiveAlarmsCount() {
			int count = 0;
			Dictionary<ConditionInfo, IAlarmCondition> mapCopy = GetConditionsMap();
			foreach (KeyValuePair<ConditionInfo, IAlarmCondition> pair in mapCopy) {
				if (pair.Value != null) {
					count++;
				}
			}
			return count;
		}

		/// <summary>
		/// Adds unacknowledged active alarms to the full size of the saved list, which is counted
		/// without any Acked check; two unacked active alarms and three saved items give 5.
		/// </summary>
		public Int32 GetFullUnAckedAlarmsCount() {
			int count = 0;
			Dictionary<ConditionInfo, IAlarmCondition> mapCopy = GetConditionsMap();
			foreach (KeyValuePair<ConditionInfo, IAlarmCondition> pair in mapCopy) {
				if (pair.Value != null && pair.Value.Acked == false) {
					count++;
				}
			}
			count += GetUnActiveAlarmsCount();
			return count;
		}

		/// <summary>
		/// Same sum restricted to one node: map entries match by node Id, saved items by the node's
		/// FullName.
		/// </summary>
		public Int32 GetFullUnAckedAlarmsCount(ObjectTreeNode objectTreeNode) {
			int count = 0;
			Dictionary<ConditionInfo, IAlarmCondition> mapCopy = GetConditionsMap();
			foreach (KeyValuePair<ConditionInfo, IAlarmCondition> pair in mapCopy) {
				if (pair.Value != null && pair.Value.Acked == false && pair.Key.TreeNode.Id == objectTreeNode.Id) {
					count++;
				}
			}
			count += GetUnActiveAlarmsCount(objectTreeNode);
			return count;
		}

		public Int32 GetFullUnAckedAlarmsCount(ObjectTreeNode objectTreeNode, String tagName) {
			int count = 0;
			Dictionary<ConditionInfo, IAlarmCondition> mapCopy = GetConditionsMap();
			foreach (KeyValuePair<ConditionInfo, IAlarmCondition> pair in mapCopy) {
				if (pair.Value != null && pair.Value.Acked == false && pair.Key.TreeNode.Id == objectTreeNode.Id && pair.Key.TagName == tagName) {
					count++;
				}
			}
			count += GetUnActiveAlarmsCount(objectTreeNode, tagName);
			return count;
		}

		/// <summary>
		/// Largest ActiveSubCondSeverity among active entries; severities 3 and 7 give 7, and the
		/// result is 0 when nothing is active or no severity exceeds 0.
		/// </summary>
		public Int32 GetMaxSeverityActiveAlarms() {
			int maxSeverity = 0;
			Dictionary<ConditionInfo, IAlarmCondition> mapCopy = GetConditionsMap();
			foreach (KeyValuePair<ConditionInfo, IAlarmCondition> pair in mapCopy) {
				if (pair.Value != null && pair.Value.ActiveSubCondSeverity > maxSeverity) {
					maxSeverity = pair.Value.ActiveSubCondSeverity;
				}
			}
			return maxSeverity;
		}

		public Int32 GetMaxSeverityActiveAlarms(ObjectTreeNode objectTreeNode) {
			int maxSeverity = 0;
			Dictionary<ConditionInfo, IAlarmCondition> mapCopy = GetConditionsMap();
			foreach (KeyValuePair<ConditionInfo, IAlarmCondition> pair in mapCopy) {
				if (pair.Key.TreeNode.Id == objectTreeNode.Id && pair.Value != null && pair.Value.ActiveSubCondSeverity > maxSeverity) {
					maxSeverity = pair.Value.ActiveSubCondSeverity;
				}
			}
			return maxSeverity;
		}

		public Int32 GetMaxSeverityActiveAlarms(ObjectTreeNode objectTreeNode, String tagName) {
			int maxSeverity = 0;
			Dictionary<ConditionInfo, IAlarmCondition> mapCopy = GetConditionsMap();
			foreach (KeyValuePair<ConditionInfo, IAlarmCondition> pair in mapCopy) {
				if (pair.Key.TreeNode.Id == objectTreeNode.Id && pair.Key.TagName == tagName && pair.Value != null && pair.Value.ActiveSubCondSeverity > maxSeverity) {
					maxSeverity = pair.Value.ActiveSubCondSeverity;
				}
			}
			return maxSeverity;
		}

		/// <summary>
		/// Scans the saved list under its lock; an empty list yields 0.
		/// </summary>
		public Int32 GetMaxSeverityUnActiveUnAckedAlarms() {
			int maxSeverity = 0;
			lock (m_unActiveUnAckedAlarmsMap) {
				foreach (AlarmLogItem alarmLogItem in m_unActiveUnAckedAlarmsMap) {
					if (alarmLogItem.Severity > maxSeverity) {
						maxSeverity = alarmLogItem.Severity;
					}
				}
			}
			return maxSeverity;
		}

		public IList<ActiveAlarm> GetActiveAlarms(ObjectTreeNode objectTreeNode) {
			Dictionary<ConditionInfo, IAlarmCondition> mapCopy = GetConditionsMap();
			List<ActiveAlarm> result = new List<ActiveAlarm>();
			foreach (KeyValuePair<ConditionInfo, IAlarmCondition> pair in mapCopy) {
				if (pair.Key.TreeNode.Id == objectTreeNode.Id) {
					if (pair.Value != null) {
						result.Add(new ActiveAlarm(pair.Key.TreeNode, pair.Key.TagName, pair.Value));
					}
				}
			}
			return result;
		}

		public Int32 GetActiveAlarmsCount(ObjectTreeNode objectTreeNode) {
			int count = 0;
			Dictionary<ConditionInfo, IAlarmCondition> mapCopy = GetConditionsMap();
			foreach (KeyValuePair<ConditionInfo, IAlarmCondition> pair in mapCopy) {
				if (pair.Key.TreeNode.Id == objectTreeNode.Id) {
					if (pair.Value != null) {
						count++;
					}
				}
			}
			return count;
		}

		public IList<ActiveAlarm> GetActiveAlarms(ObjectTreeNode objectTreeNode, String tagName) {
			Dictionary<ConditionInfo, IAlarmCondition> mapCopy = GetConditionsMap();
			List<ActiveAlarm> result = new List<ActiveAlarm>();
			foreach (KeyValuePair<ConditionInfo, IAlarmCondition> pair in mapCopy) {
				if (pair.Key.TreeNode.Id == objectTreeNode.Id && pair.Key.TagName == tagName) {
					if (pair.Value != null) {
						result.Add(new ActiveAlarm(pair.Key.TreeNode, pair.Key.TagName, pair.Value));
					}
				}
			}
			return result;
		}

		public Int32 GetActiveAlarmsCount(ObjectTreeNode objectTreeNode, String tagName) {
			int count = 0;
			Dictionary<ConditionInfo, IAlarmCondition> mapCopy = GetConditionsMap();
			foreach (KeyValuePair<ConditionInfo, IAlarmCondition> pair in mapCopy) {
				if (pair.Key.TreeNode.Id == objectTreeNode.Id && pair.Key.TagName == tagName) {
					if (pair.Value != null) {
						count++;
					}
				}
			}
			return count;
		}

		/// <summary>
		/// Returns a copy, so callers can iterate it while the callback replaces the list's
		/// contents.
		/// </summary>
		public IList<AlarmLogItem> GetUnActiveUnAckedAlarms() {
			return GetUnActiveUnAckedAlarmsMap();
		}

		Int32 IActiveAlarmsManager.GetUnActiveAlarmsCount(ObjectTreeNode objectTreeNode, String tagName) {
			return GetUnActiveAlarmsCount(objectTreeNode, tagName);
		}

		Int32 IActiveAlarmsManager.GetUnActiveAlarmsCount(ObjectTreeNode objectTreeNode) {
			return GetUnActiveAlarmsCount(objectTreeNode);
		}

		/// <summary>
		/// Saved items identify their node by a string, compared here with the node's FullName
		/// rather than its Id.
		/// </summary>
		private int GetUnActiveAlarmsCount(ObjectTreeNode objectTreeNode) {
			int count = 0;
			lock (m_unActiveUnAckedAlarmsMap) {
				foreach (AlarmLogItem alarmLogItem in m_unActiveUnAckedAlarmsMap) {
					if (alarmLogItem.TreeNodeId == objectTreeNode.FullName) {
						count++;
					}
				}
			}
			return count;
		}
		private int GetUnActiveAlarmsCount(ObjectTreeNode objectTreeNode, string tagName) {
			int count = 0;
			lock (m_unActiveUnAckedAlarmsMap) {
				foreach (AlarmLogItem alarmLogItem in m_unActiveUnAckedAlarmsMap) {
					if (alarmLogItem.TreeNodeId == objectTreeNode.FullName && tagName == alarmLogItem.TagName) {
						count++;
					}
				}
			}
			return count;
		}

		/// <summary>
		/// Size of the whole saved list, not filtered by node or tag.
		/// </summary>
		public Int32 GetUnActiveAlarmsCount() {
			lock (m_unActiveUnAckedAlarmsMap) {
				return m_unActiveUnAckedAlarmsMap.Count;
			}
		}

		#endregion

		#region Protected methods

		/// <summary>
		/// Entering Stopping (back to design) removes the subscriptions and Starting rebuilds all state from scratch.
		/// </summary>
		protected override void OnDesignModeChanging(ProjectItemState state) {
			base.OnDesignModeChanging(state);
			switch (state) {
				case ProjectItemState.Stopping:
					UnadviseConditions();
					break;
				case ProjectItemState.Starting:
					//Запустили систему
					AdviseConditions();
					break;
			}
		}
		/// <summary>
		/// A loaded project may lack the key, so it is seeded again once loading completes.
		/// </summary>
		protected override void OnCompleteLoading(SerializationType loadingType) {
			base.OnCompleteLoading(loadingType);
			CreateExtendedProperties();
		}
		#endregion
		#region Private Methods

		/// <summary>
		/// Adds the key with false only when it is absent, so a stored true survives a reload.
		/// </summary>
		private static void CreateExtendedProperties() {
			IDictionary<String, Object> extendedProperties = Project.Instance.ExtendedProperties;
			if (!extendedProperties.ContainsKey(AutoShowActiveAlarms)) {
				extendedProperties[AutoShowActiveAlarms] = false;
			}
		}

		/// <summary>
		/// Walks the same tree as AdviseConditions and unsubscribes only nodes holding a stored
		/// object, matching the set that was subscribed.
		/// </summary>
		private void UnadviseConditions() {
			ObjectTreeNode rootNode = ProjectItem.GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).RootNode;

			foreach (IDirectConditionsAccessTreeNode node in GetObjectTreeNodeEnumerator(rootNode)) {
				if (node.StoredObject != null) {
					node.DirectConditionsAccess.UnadviseAll(m_subscriberId, this);
				}
			}
			// The map is cleared here; AdviseConditions replaces it on the next start.
			lock (m_conditionsMap) {
				m_conditionsMap.Clear();
				m_activeCount = 0;
			}
		}
		/// <summary>
		/// Вызывается при инициализации после загрузки проекта
		/// </summary>
		private void AdviseConditions() {
			// Starts from fresh collections, discarding whatever the previous run left behind.
			m_activeCount = 0;
			this.m_conditionsMap = new Dictionary<ConditionInfo, IAlarmCondition>();
			this.m_unActiveUnAckedAlarmsMap = new List<AlarmLogItem>();
			bool foundUnActive = false;
			ObjectTreeNode rootNode = ProjectItem.GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).RootNode;

			foreach (IDirectConditionsAccessTreeNode node in GetObjectTreeNodeEnumerator(rootNode)) {
				if (node.StoredObject != null) {
					//Сначала проверяем не сохраненные аварии
					if (foundUnActive == false) {
						IObjectTreeNodeProvider treeNodeHolder = (IObjectTreeNodeProvider)node.DirectConditionsAccess;
						if (treeNodeHolder != null) {
							IDirectConditionsAccessTreeNode tagOwner = treeNodeHolder.ObjectTreeNode as IDirectConditionsAccessTreeNode;
							if (tagOwner != null) {
								List<IAlarmLogItem> savedAlarms = tagOwner.DirectConditionsAccess.GetSavedConditions();
								this.m_unActiveUnAckedAlarmsMap.Clear();
								if (savedAlarms != null) {
									foreach (IAlarmLogItem alarmLogItem in savedAlarms) {
										this.m_unActiveUnAckedAlarmsMap.Add(((AlarmLogItem)alarmLogItem));
									}
								}
							}
							foundUnActive = true;
						}
					}
					foreach (TagDescriptor tagDescriptor in node.StoredObject.TagDescriptors) {
						foreach (AlarmConditionType alarmCondition in tagDescriptor.AlarmConditionTypes) {
							IAlarmCondition alarm = node.DirectConditionsAccess.GetCondition(tagDescriptor.Name, alarmCondition.Name);
							if (alarm != null) {
								// Only enabled and active conditions keep their value and are
								// counted; the rest are stored as null so later callbacks still
								// find their key.
								if (alarm.Enabled && alarm.Active) {
									Interlocked.Increment(ref m_activeCount);
									this.NewActiveAlarm = true;
								} else {
									//Нет смысла хранить в добавленных
									alarm = null;
								}
								lock (m_conditionsMap) {
									m_conditionsMap.Add(new ConditionInfo(((ObjectTreeNode)node), tagDescriptor.Name, alarmCondition.Name), alarm);
								}
							}
						}
					}
					// Subscribing after seeding means a callback for this node finds its keys
					// already present in the map.
					node.DirectConditionsAccess.AdviseAll(m_subscriberId, this);
				}
			}
		}

		private List<AlarmLogItem> GetUnActiveUnAckedAlarmsMap() {
			List<AlarmLogItem> copyMap;
			lock (m_unActiveUnAckedAlarmsMap) {
				copyMap = new List<AlarmLogItem>(m_unActiveUnAckedAlarmsMap);
			}
			return copyMap;
		}

		/// <summary>
		/// Copies under the lock so queries iterate outside it on a point-in-time snapshot.
		/// </summary>
		private Dictionary<ConditionInfo, IAlarmCondition> GetConditionsMap() {
			Dictionary<ConditionInfo, IAlarmCondition> copyMap;
			lock (m_conditionsMap) {
				copyMap = new Dictionary<ConditionInfo, IAlarmCondition>(m_conditionsMap);
			}
			return copyMap;
		}

		/// <summary>
		/// Depth-first, parent before children: yields each non-folder node that has direct
		/// condition access and descends into every node, folders included. The root itself is
		/// never yielded.
		/// </summary>
		private static IEnumerable<IDirectConditionsAccessTreeNode> GetObjectTreeNodeEnumerator(ObjectTreeNode rootNode) {
			foreach (ObjectTreeNode node in rootNode.Nodes) {
				if (!node.IsFolder) {
					IDirectConditionsAccessTreeNode idcNode = node as IDirectConditionsAccessTreeNode;
					if (idcNode != null) {
						yield return (idcNode);
					}
				}
				foreach (IDirectConditionsAccessTreeNode idcNode in GetObjectTreeNodeEnumerator(node)) {
					yield return idcNode;
				}
			}
		}

		#endregion
	}
}
