/*
 * Combines several alarm conditions, located on tree nodes, into one condition whose state
 * summarises them all. The constructor subscribes to each located condition and seeds a map keyed
 * by node id, tag and condition name. Each later change callback replaces one map entry and
 * recomputes the combined state from a snapshot of every entry, under the map's lock. The
 * resulting change mask is then passed on to this object's own subscribers. Dispose swaps the map
 * to null, which stops further updates and makes later Advise or Unadvise calls throw
 * ObjectDisposedException.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools.Alarms;
using Ralvatix.Tools.Security;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.ConditionManaging
{
    public sealed class CombinedAlaramCondition : IAlarmCondition, ICloneable, IConditionChangedCallback, IDisposable
    {
        /// <summary>
        /// Root passed to each locator's Find; subscribing and unsubscribing use the same value, so
        /// both resolve the same nodes.
        /// </summary>
        private readonly object m_context;
        private IList<AlarmConditionLocator> m_conditionLocators;
        /// <summary>
        /// Holds the latest known condition for each source, and an entry may be null when reading
        /// its condition failed. The map instance is also the lock for state updates, and a null
        /// field marks the object as disposed.
        /// </summary>
        private IDictionary<ConditionInfo, IAlarmCondition> m_conditionsMap;
        /// <summary>
        /// True while at least one non-null inner condition is enabled; recomputed by UpdateState.
        /// </summary>
        private bool m_calculatedEnabled;
        /// <summary>
        /// User-set flag; while it is false, incoming change callbacks are ignored entirely, so the
        /// combined state is frozen rather than recomputed.
        /// </summary>
        private bool m_enabled;
        private readonly string m_ownerName;
        /// <summary>
        /// Every user reads this once into a local, so Dispose setting it to null does not break a
        /// call already in progress. The list instance is also the lock for adding, removing and
        /// notifying.
        /// </summary>
        private volatile IList<IConditionChangedCallback> m_subscribers;


        /// <summary>
        /// All three arguments are checked before any field is set. Subscribing to inner conditions
        /// comes last, after the map and subscriber list exist, because that step reads the map and
        /// incoming callbacks may notify subscribers.
        /// </summary>
        public CombinedAlaramCondition(string ownerName, object context, IList<AlarmConditionLocator> conditionLocators)
        {
            Constraints.ParameterNotNullOrEmpty(ownerName, "ownerName");
            Constraints.ParameterNotNull(context, "context");
            Constraints.ParameterNotNull(conditionLocators, "conditionLocators");

            m_ownerName = ownerName;
            m_conditionLocators = conditionLocators;
            m_context = context;
            m_enabled = true;
            m_conditionsMap = new Dictionary<ConditionInfo, IAlarmCondition>();
            m_subscribers = new List<IConditionChangedCallback>();
            // DateTime.MinValue stands for "never"; these values are also what UpdateState keeps
            // when the map holds no non-null condition.
            LastAckTime = DateTime.MinValue;
            LastInactive = DateTime.MinValue;
            SubCondLastActive = DateTime.MinValue;
            CondLastActive = DateTime.MinValue;
            AdviseToInnerConditions();
        }

        #region Implementation of IAlarmCondition

        public string Name
        {
            get { return string.Format("{0}.{1}", m_ownerName, Strings.CombinedAlarmCondition); }
        }

        public bool Active
        {
            // The combined condition counts as active exactly when UpdateState has picked some
            // inner active sub-condition.
            get { return ActiveSubCondition != null; }
        }

        public bool Enabled
        {
            // Both the user-set flag and the calculated flag must be true; the setter changes only
            // the user flag.
            get { return m_enabled && m_calculatedEnabled; }
            set { m_enabled = value; }
        }

        public bool Acked { get; private set; }

        public IAlarmSubCondition ActiveSubCondition { get; private set; }

        public int ActiveSubCondSeverity
        {
            get
            {
                if (ActiveSubCondition != null)
                {
                    return ActiveSubCondition.Severity;
                }
                // -1 means no active sub-condition, so moving from none to a sub-condition whose
                // severity is anything other than -1 also counts as a severity change in
                // UpdateState.
                return -1;
            }
        }

        public int Quality { get; private set; }

        public DateTime LastAckTime { get; private set; }

        public DateTime LastInactive { get; private set; }

        public DateTime SubCondLastActive { get; private set; }

        public DateTime CondLastActive { get; private set; }

        public string AcknowledgerID { get; private set; }

        public string Comment { get; private set; }

        public string Message { get; private set; }

        public DateTime LastChangingTime { get; private set; }

        public void AckCondition(string acknowledgerID)
        {
            throw new NotSupportedException("Метод не поддерживается");
        }

        public void AckCondition(string acknowledgerID, string comment)
        {
            throw new NotSupportedException("Метод не поддерживается");
        }

        public bool AcknowledgeRequired
        {
            get { return true; }
        }

        #endregion

        #region Implementation of IConditionChangedCallback

        /// <summary>
        /// Handles a change from one inner condition. It re-reads that condition from the sender,
        /// stores it under its node/tag/condition key, recomputes the combined state, then notifies
        /// subscribers if any bit changed.
        /// </summary>
        public void OnConditionStateChanged(ITaggedObjectConditionsAccess sender, string tag, string condition, ChangeMask changeMask)
        {
            // Local copy, so a concurrent Dispose that nulls the field cannot make the lock below
            // hit null.
            IDictionary<ConditionInfo, IAlarmCondition> conditionsMap = m_conditionsMap;

            if (!m_enabled || conditionsMap == null)
            {
                return;
            }

            // The sender must also expose its tree node, because the node id is part of the map
            // key; otherwise the change is dropped.
            var objectTreeNodeProvider = sender as IObjectTreeNodeProvider;

            if (objectTreeNodeProvider == null)
            {
                return;
            }

            var conditionInfo = new ConditionInfo(objectTreeNodeProvider.ObjectTreeNode.Id, tag, condition);
            IAlarmCondition newCondition = null;
            try
            {
                // A security refusal is only traced. newCondition stays null and the null is still
                // stored, so that entry drops out of every aggregate in UpdateState.
                newCondition = sender.GetCondition(tag, condition);
            }
            catch (ProjectSecurityException ex)
            {
                ObjectModelLog.Trace.TraceData(TraceEventType.Information, 0, ex);
            }

            IAlarmCondition[] newConditions;
            ChangeMask mask;
            lock (conditionsMap)
            {
                // The indexer adds a new key or replaces the old value, so repeated changes from
                // one source never grow the map.
                conditionsMap[conditionInfo] = newCondition;
                // The snapshot is taken and state is computed under the lock; subscribers are
                // called outside it.
                newConditions = conditionsMap.Values.ToArray();
                mask = UpdateState(newConditions);
            }

            SendNotifications(mask);
        }

        public void OnSavedConditionStateChanged(ITaggedObjectConditionsAccess sender, string tag)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Recomputes every combined property from the inner conditions and returns a mask of the
        /// groups that changed. Null entries are skipped throughout, and callers hold the map's
        /// lock.
        /// </summary>
        private ChangeMask UpdateState(IList<IAlarmCondition> conditions)
        {
            // True when at least one non-null condition is enabled; this becomes the calculated
            // half of Enabled.
            bool all = conditions.Any(condition => condition != null && condition.Enabled);

            var allAcked = true;

            // Acked stays true unless some condition is both active and unacknowledged. With no
            // active conditions, or an empty map, the combined condition reads as acknowledged.
            foreach (IAlarmCondition condition in conditions)
            {
                if (condition != null && !condition.Acked && condition.Active)
                {
                    allAcked = false;
                    break;
                }
            }

            // The condition with the latest LastAckTime supplies the ack time, acknowledger,
            // comment and message. With no non-null conditions, the current values are kept.
            IAlarmCondition lastAckedCondition = conditions.Where(condition => condition != null).OrderByDescending(condition => condition.LastAckTime).FirstOrDefault();

            DateTime lastAck = lastAckedCondition == null ? LastAckTime : lastAckedCondition.LastAckTime;
            string ackID = lastAckedCondition == null ? AcknowledgerID : lastAckedCondition.AcknowledgerID;
            string comment = lastAckedCondition == null ? Comment : lastAckedCondition.Comment;
            // DefaultIfEmpty keeps Max from throwing on an empty sequence and leaves the current
            // value in place.
            DateTime maxSubCondLastActive = conditions.Where(condition => condition != null).Select(condition => condition.SubCondLastActive).DefaultIfEmpty(SubCondLastActive).Max();
            DateTime maxCondLastActive = conditions.Where(condition => condition != null).Select(condition => condition.CondLastActive).DefaultIfEmpty(CondLastActive).Max();

            // Picks the sub-condition to expose: the highest severity wins, and ties go to the
            // later SubCondLastActive. Example: A active at severity 500 and B at 700 gives B; if
            // both are at 700, the one that became active later wins.
            IAlarmCondition subCondition = conditions.Where(condition => condition != null && condition.ActiveSubCondition != null).OrderByDescending(condition => condition.ActiveSubCondSeverity).ThenByDescending(condition => condition.SubCondLastActive).FirstOrDefault();

             IAlarmSubCondition activeSub = subCondition == null ? null : subCondition.ActiveSubCondition;
            // Quality follows the chosen condition; with nothing active, the previous Quality is
            // kept.
            int newQuality = activeSub == null ? Quality : subCondition.Quality;

            // The Active bit is raised only on the none-to-some and some-to-none transitions.
            // Switching from one sub-condition to another sets only SubCondition.
            var setActiveSubCond = activeSub != null && ActiveSubCondition == null;
            var resetActiveSubCond = activeSub == null && ActiveSubCondition != null;
            var message = lastAckedCondition == null ? Message : lastAckedCondition.Message;

            var mask = ChangeMask.NoChanges;

            if (setActiveSubCond || resetActiveSubCond)
            {
                mask |= ChangeMask.Active;
            }

            // Compare returns true for equal sub-conditions, matching on definition, description,
            // enabled, name and severity rather than by reference.
            if (!PropertyChangeMaskHelper.Compare(ActiveSubCondition, activeSub))
            {
                if (ActiveSubCondition != null && activeSub == null)
                {
                    // Records the moment the combined condition went from active to inactive.
                    LastInactive = DateTime.UtcNow;
                }
                int oldSeverity = ActiveSubCondSeverity;
                ActiveSubCondition = activeSub;
                mask |= ChangeMask.SubCondition;
                // The previous severity is read before ActiveSubCondition is assigned, so a
                // changed severity sets the Severity bit.
                if (activeSub != null && oldSeverity != activeSub.Severity)
                {
                    mask |= ChangeMask.Severity;
                }
                // The last-active times are refreshed only when the chosen sub-condition changes,
                // not on every call.
                SubCondLastActive = maxSubCondLastActive;
                CondLastActive = maxCondLastActive;
            }

            // Ack details are copied only when the combined Acked flag flips. A new
            // acknowledgement that leaves Acked unchanged keeps the old time, ID and comment.
            if (Acked != allAcked)
            {
                Acked = allAcked;
                mask |= ChangeMask.Ack;
                LastAckTime = lastAck;
                AcknowledgerID = ackID;
                Comment = comment;
            }

            if (Quality != newQuality)
            {
                Quality = newQuality;
                mask |= ChangeMask.Quality;
            }
            if (m_calculatedEnabled != all)
            {
                m_calculatedEnabled = all;
                // Only the calculated flag changes here; the user-set flag is left as it is.
                mask |= ChangeMask.Enabled;
            }

            if (mask != ChangeMask.NoChanges)
            {
                LastChangingTime = DateTime.UtcNow;
            }
            // Message is refreshed on every call but never adds a bit to the mask.
            Message = message;
            return mask;
        }
        #endregion

        #region Implementation of IConditionChangedNotifier

        /// <summary>
        /// Subscribers receive every non-empty mask that OnConditionStateChanged produces.
        /// </summary>
        public void Advise(IConditionChangedCallback callback)
        {
            IList<IConditionChangedCallback> subscribers = m_subscribers;
            if (subscribers == null)
            {
                throw new ObjectDisposedException("CombinedAlaramCondition");
            }
            lock (subscribers)
            {
                subscribers.Add(callback);
            }
        }

        public void Unadvise(IConditionChangedCallback callback)
        {
            IList<IConditionChangedCallback> subscribers = m_subscribers;

            if (subscribers == null)
            {
                throw new ObjectDisposedException("CombinedAlaramCondition");
            }
            lock (subscribers)
            {
                subscribers.Remove(callback);
            }
        }
        #endregion

        public override string ToString()
        {
            return Name;
        }

        #region Implementation of ICloneable

        /// <summary>
        /// The copy shares the context and owner name but gets its own locator list, subscriber
        /// list and condition map, so Advise or Unadvise on one does not affect the other. It makes
        /// no subscription of its own. The active sub-condition must implement ICloneable, or the
        /// cast throws InvalidCastException.
        /// </summary>
        public object Clone()
        {
            var cloned = (CombinedAlaramCondition)MemberwiseClone();
            cloned.ActiveSubCondition = ActiveSubCondition == null ? null : (IAlarmSubCondition)((ICloneable)ActiveSubCondition).Clone();
            cloned.m_conditionLocators = new List<AlarmConditionLocator>(m_conditionLocators);
            cloned.m_subscribers = new List<IConditionChangedCallback>(m_subscribers);
            cloned.m_conditionsMap = ArrayUtilities.DeepClone(m_conditionsMap);
            return cloned;
        }
        #endregion

        #region Implementation of IDisposable

        public void Dispose()
        {
            // Interlocked.Exchange lets exactly one Dispose call see the old map, so unsubscribing
            // runs once even if Dispose is called repeatedly or concurrently.
            IDictionary<ConditionInfo, IAlarmCondition> alarmConditions = Interlocked.Exchange(ref m_conditionsMap, null);
            if (alarmConditions != null)
            {
                UnadviseFromInnerConditions();
                m_subscribers = null;
            }
        }
        #endregion

        /// <summary>
        /// Resolves each locator's node, subscribes this object to that node's condition, and seeds
        /// the map with the current condition when it is readable and enabled. Locators whose node
        /// cannot be resolved, or which lack conditions access, are only traced, so the combined
        /// condition works with whatever subset is found.
        /// </summary>
        private void AdviseToInnerConditions()
        {
            IDictionary<ConditionInfo, IAlarmCondition> conditionsMap = m_conditionsMap;

            if (conditionsMap == null)
            {
                throw new ObjectDisposedException("CombinedAlaramCondition");
            }
            lock (conditionsMap)
            {
                foreach (AlarmConditionLocator cl in m_conditionLocators)
                {
                    var conditionsArgument = cl.ObjectLocator.Find(m_context) as ITaggedObjectTreeNode;
                    if (conditionsArgument != null && conditionsArgument.ConditionsAccess != null)
                    {
                        var info = new ConditionInfo(((ObjectTreeNode)conditionsArgument).Id, cl.TagDescriptorName, cl.AlarmConditionName);
                        // The map's lock is held for the whole loop, so change callbacks arriving
                        // on other threads wait until seeding finishes.
                        conditionsArgument.ConditionsAccess.Advise(cl.TagDescriptorName, cl.AlarmConditionName, this);
                        IAlarmCondition condition = null;
                        try
                        {
                            condition = conditionsArgument.ConditionsAccess.GetCondition(cl.TagDescriptorName,
                                                                                         cl.AlarmConditionName);
                        }
                        catch (ProjectSecurityException ex)
                        {
                            ObjectModelLog.Trace.TraceData(TraceEventType.Information, 0, ex);
                        }
                        // Disabled or unreadable conditions are not added here; they enter the map
                        // only through a later change callback.
                        if (condition != null && condition.Enabled)
                        {
                            conditionsMap[info] = condition;
                            if (m_enabled)
                            {
                                // The returned mask is discarded, since this runs during
                                // construction before anyone can have subscribed.
                                UpdateState(conditionsMap.Values.ToArray());
                            }
                        }
                    }
                    else
                    {
                        ObjectModelLog.Trace.TraceData(TraceEventType.Warning, 0, string.Format("Не удалось подписаться на измение сигнального состояния {0} тега {1} объекта {2}", cl.AlarmConditionName, cl.TagDescriptorName, cl.ObjectLocator.TreeNodeId));
                    }
                }
            }
        }

        /// <summary>
        /// Mirrors AdviseToInnerConditions by resolving each locator again against the same
        /// context. It neither locks nor touches the map, which Dispose has already detached.
        /// </summary>
        private void UnadviseFromInnerConditions()
        {
            foreach (AlarmConditionLocator cl in m_conditionLocators)
            {
                var conditionsArgument = cl.ObjectLocator.Find(m_context) as ITaggedObjectTreeNode;
                if (conditionsArgument != null && conditionsArgument.ConditionsAccess != null)
                {
                    conditionsArgument.ConditionsAccess.Unadvise(cl.TagDescriptorName, cl.AlarmConditionName, this);
                }
                else
                {
                    ObjectModelLog.Trace.TraceData(TraceEventType.Warning, 0, string.Format("Не удалось отписаться от измения сигнального состояния {0} тега {1} объекта {2}", cl.AlarmConditionName, cl.TagDescriptorName, cl.ObjectLocator.TreeNodeId));
                }
            }
        }

        /// <summary>
        /// Calls each subscriber with a null sender, an empty tag and this object's Name as the
        /// condition. The subscriber lock is held while iterating, and the array copy keeps the
        /// loop valid if a callback changes the list.
        /// </summary>
        private void SendNotifications(ChangeMask mask)
        {
            IList<IConditionChangedCallback> subscribers = m_subscribers;

            if (mask == ChangeMask.NoChanges || subscribers == null)
            {
                return;
            }

            lock (subscribers)
            {
                foreach (IConditionChangedCallback subscriber in subscribers.ToArray())
                {
                    subscriber.OnConditionStateChanged(null, string.Empty, Name, mask);
                }
            }
        }

        /// <summary>
        /// Map key for one inner condition, built from node id, tag name and condition name. The
        /// strings compare with String.Equals, which is ordinal, and the hash XORs the three parts'
        /// hashes.
        /// </summary>
        private struct ConditionInfo : IEquatable<ConditionInfo>
        {
            private readonly Guid TreeNodeId;

            private readonly string TagName;
            private readonly string ConditionName;

            public ConditionInfo(Guid nodeId, string tagName, string conditionName)
            {
                TreeNodeId = nodeId;
                TagName = tagName;
                ConditionName = conditionName;
            }

            #region Overrides of ValueType
            public override bool Equals(object obj)
            {
                return obj is ConditionInfo && Equals((ConditionInfo)obj);
            }
            #endregion

            #region Implementation of IEquatable<ConditionInfo>
            public bool Equals(ConditionInfo other)
            {
                return TreeNodeId.Equals(other.TreeNodeId) && TagName.Equals(other.TagName) && ConditionName.Equals(other.ConditionName);
            }
            #endregion

            public override int GetHashCode()
            {
                return TreeNodeId.GetHashCode() ^ TagName.GetHashCode() ^ ConditionName.GetHashCode();
            }
        }

    }
}
