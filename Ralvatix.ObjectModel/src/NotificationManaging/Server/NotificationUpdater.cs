/*
 * Forwards server-side sound notification state to the client proxies. Update walks each
 * non-folder node with a stored object. For every NotificationSoundProxy on that object, it finds
 * the server notification with the same name in the node's notification collection. OnNotify is
 * called only when CheckChangeState reports a difference and the proxy is enabled.
 * CheckChangeState keeps the last forwarded state per notification full name in a static
 * dictionary shared by every call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Ralvatix.ObjectModel.NotificationManaging.NotificationSound;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Server;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools.Alarms;
using Ralvatix.Tools.Utilities;
using Strings = Ralvatix.ObjectModel.Resources.Strings;

namespace Ralvatix.ObjectModel.NotificationManaging.Server
{
    public class NotificationUpdater : MarshalByRefObject
    {
        /// <summary>
        /// Snapshot of the values last compared for one notification.
        /// </summary>
        internal class State
        {
            public bool Active { get; set; }
            public bool Acked { get; set; }
            public int Severity { get; set; }
            public string ChangedObjectFullName { get; set; }
            public string PropertyName { get; set; }
            public string Tag { get; set; }
            public string Condition { get; set; }
            public ChangeMask ChangeMask { get; set; }
        }
        
        /// <summary>
        /// Keyed by the proxy's FullName. Entries are added or overwritten here but never removed.
        /// </summary>
        private static readonly Dictionary<string, State> m_dictionaryState = new Dictionary<string, State>();

        /// <summary>
        /// Returns false when there is no alarm condition or active subcondition, or when all seven
        /// compared values equal the stored ones. Otherwise it stores the new values and returns
        /// true. Example: the first call for "A.S1" creates an entry and returns true. An identical
        /// second call returns false, and a change in Acked alone returns true again.
        /// </summary>
        private static bool CheckChangeState(string name, INotificationSoundState state)
        {
            bool _return = true;
            
            // Nothing is recorded in this case, so the stored state for the name stays as it was.
            if (state.AlarmCondition == null || state.AlarmCondition.ActiveSubCondition == null)
            {
                _return = false;
            }
            else
            {
                bool active = state.AlarmCondition.Active;
                bool acked = state.AlarmCondition.Acked;
                int severity = state.AlarmCondition.ActiveSubCondition.Severity;
                string changedObjectFullName = state.ChangedObjectFullName;
                string tag = state.Tag;
                string condition = state.Condition;
                ChangeMask changeMask = state.ChangeMask;


                State storedState = null;

                if (m_dictionaryState.ContainsKey(name))
                {
                    storedState = m_dictionaryState[name];
                }

                if (storedState == null)
                {
                    storedState = new State();
                }
                else if (storedState.Active == active && 
                         storedState.Acked == acked && 
                         storedState.Severity == severity &&
                         storedState.ChangedObjectFullName == changedObjectFullName &&
                         storedState.Tag == tag &&
                         storedState.Condition == condition &&
                         storedState.ChangeMask == changeMask)
                {
                    _return = false;
                }

                // An existing entry is updated in place. For a new name the indexer write adds it.
                if (_return)
                {
                    storedState.Active = active;
                    storedState.Acked = acked;
                    storedState.Severity = severity;
                    storedState.ChangedObjectFullName = changedObjectFullName;
                    storedState.Tag = tag;
                    storedState.Condition = condition;
                    storedState.ChangeMask = changeMask;
                    m_dictionaryState[name] = storedState;
                }
            }
            return _return;
        }

        public static void Update(RemoteProjectItem projectItem, TaggedObjectTree primaryTree)
        {
            foreach (DictionaryEntry item in primaryTree.NodeMap)
            {
                RemoteProjectItem.RemoteTaggedObjectTreeNode node = item.Value as RemoteProjectItem.RemoteTaggedObjectTreeNode;
                if (node != null && !node.IsFolder)
                {
                    ITaggedObject taggedObject = node.StoredObject;
                    if (taggedObject != null)
                    {
                        // Server-side notifications for this node, addressed by project item id,
                        // tree type id and node id. They are matched to the proxies by Name below.
                        NotificationCollection notifications = projectItem.ProjectStructure.GetNotificationCollection(projectItem.Id, node.Tree.TypeId, node.Id);

                        foreach (INotification notification in taggedObject.Notifications)
                        {
                            NotificationSoundProxy notificationSoundProxy = notification as NotificationSoundProxy;
                            if (notificationSoundProxy != null)
                            {
                                INotification notificationSound = notifications[notification.Name];
                                if (notificationSound == null)
                                {
                                    // A proxy with no server counterpart aborts the whole update.
                                    // Proxies handled earlier in the walk have already been
                                    // notified.
                                    throw new ObjectModelServerException(StringUtilities.Format(Strings.NotificationNotFound, notification.Name));
                                }

                                INotificationSoundState notificationSoundState = notificationSound as INotificationSoundState;
                                if (notificationSoundState == null)
                                {
                                    // The server counterpart must implement
                                    // INotificationSoundState to provide the alarm details.
                                    throw new ObjectModelServerException(StringUtilities.Format(Strings.NotificationSoundInvalidType, notification.Name));
                                }

                                // CheckChangeState runs first and records the state even for a
                                // disabled proxy. A proxy enabled later is therefore notified only
                                // after the state changes again.
                                if (CheckChangeState(notification.FullName, notificationSoundState) && notificationSoundProxy.IsNotifyEnabled())
                                {
                                    notificationSoundProxy.OnNotify(notificationSoundState.AlarmCondition,
                                                                    notificationSoundState.ChangedObjectFullName,
                                                                    notificationSoundState.Tag,
                                                                    notificationSoundState.Condition,
                                                                    notificationSoundState.ChangeMask);
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
