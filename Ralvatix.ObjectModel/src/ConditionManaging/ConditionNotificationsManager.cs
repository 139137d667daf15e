/*
 * Fans out alarm condition state changes to two kinds of subscribers: callbacks registered for one
 * tag and condition pair, and callbacks registered under a subscriber id that receive every
 * change. Each incoming change goes first to all id subscribers. It then goes to the pair
 * subscribers only if the access delegate allows that pair. The verdict is cached per pair, and
 * the cache is cleared whenever the login service reports a user change. Construction subscribes
 * to that event and Dispose unsubscribes. Each dictionary is guarded by locking on itself, and
 * callbacks run on copies taken outside the lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools;
using Ralvatix.Tools.Alarms;
using Ralvatix.Tools.Security;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.ConditionManaging
{
    internal sealed class ConditionNotificationsManager : IDisposable, IConditionChangedCallback
    {
        /// <summary>
        /// Holds the cached access verdict for one tag and condition; Tag and Condition only feed
        /// Equals and GetHashCode.
        /// </summary>
        struct AlarmInfo
        {
            readonly string Tag;
            readonly string Condition;
            public readonly bool Access;

            public AlarmInfo(string tag, string conndtion, bool access)
            {
                Tag = tag;
                Condition = conndtion;
                Access = access;
            }


            public override bool Equals(object obj)
            {
                if (ReferenceEquals(null, obj)) return false;
                return obj.GetType() == typeof (AlarmInfo) && Equals((AlarmInfo) obj);
            }

            bool Equals(AlarmInfo other)
            {
                return Equals(other.Tag, Tag) && Equals(other.Condition, Condition) && other.Access.Equals(Access);
            }

            public override int GetHashCode()
            {
                // unchecked lets the multiply-and-xor hash wrap on overflow instead of throwing in
                // a checked build context.
                unchecked
                {
                    int result = (Tag != null ? Tag.GetHashCode() : 0);
                    result = (result*397) ^ (Condition != null ? Condition.GetHashCode() : 0);
                    result = (result*397) ^ Access.GetHashCode();
                    return result;
                }
            }
        }

        readonly ITaggedObjectTreeNode m_treeNode;
        /// <summary>
        /// Called at most once per tag and condition between login user changes; its result decides
        /// whether pair subscribers are notified.
        /// </summary>
        readonly CheckConditionAccess m_checkAccess;

        /// <summary>
        /// Keyed by the tag length, the tag and the condition, so distinct pairs such as "ab"+"c" and
        /// "a"+"bc" get separate entries. Cleared whenever the login user changes.
        /// </summary>
        readonly Dictionary<string, AlarmInfo> m_accessConditionsCach = new Dictionary<string, AlarmInfo>();
        /// <summary>
        /// Holds the subscribers for each tag and condition pair; a list may hold the same callback
        /// more than once, and an emptied list is removed.
        /// </summary>
        readonly Dictionary<StringPair, List<IConditionChangedCallback>> m_tagConditionToCallback = new Dictionary<StringPair, List<IConditionChangedCallback>>();
        /// <summary>
        /// Holds the subscribers that receive every condition change, one callback per subscriber
        /// id.
        /// </summary>
        readonly Dictionary<System.Guid, IConditionChangedCallback> m_idToConditionsCallback = new Dictionary<System.Guid, IConditionChangedCallback>();

        public ConditionNotificationsManager(ITaggedObjectTreeNode treeNode, CheckConditionAccess checkAccess)
        {
            Constraints.ParameterNotNull(treeNode, "treeNode");
            Constraints.ParameterNotNull(checkAccess, "checkAccess");

            m_treeNode = treeNode;
            m_checkAccess = checkAccess;

            // GetLoginUserService throws ObjectModelException if the node offers no ILoginUser
            // service, so construction fails in that case.
            ILoginUser loginService = GetLoginUserService();
            loginService.LoginUserChanged += OnUsersChanged;
        }

        public void Advise(string tag, string condition, IConditionChangedCallback callback)
        {
            var stringPair = new StringPair(tag, condition);

            lock (m_tagConditionToCallback)
            {
                List<IConditionChangedCallback> callbacks;
                // Adding a callback that is already in the list adds a second entry, and that
                // callback is then notified twice per change.
                if (m_tagConditionToCallback.TryGetValue(stringPair, out callbacks))
                {
                    callbacks.Add(callback);
                    return;
                }

                callbacks = new List<IConditionChangedCallback>{callback};
                m_tagConditionToCallback[stringPair] = callbacks;
            }
        }

        public void Unadvise(string tag, string condition, IConditionChangedCallback callback)
        {
            var stringPair = new StringPair(tag, condition);


            lock (m_tagConditionToCallback)
            {
                List<IConditionChangedCallback> callbacks;

                if(m_tagConditionToCallback.TryGetValue(stringPair, out callbacks))
                {
                    // Removes only the first entry that is the same instance, so a callback
                    // advised twice needs two Unadvise calls.
                    for(int i = 0; i < callbacks.Count; i++)
                    {
                        if(ReferenceEquals(callbacks[i], callback))
                        {
                            callbacks.RemoveAt(i);
                            break;
                        }
                    }

                    // Dropping the empty list keeps pairs with no subscribers out of the
                    // dictionary.
                    if(callbacks.Count == 0)
                    {
                        m_tagConditionToCallback.Remove(stringPair);
                    }
                }
            }
        }

        public void AdviseAll(System.Guid subscriberId, IConditionChangedCallback callback)
        {
            Constraints.ParameterNotNull(callback, "callback");

            lock (m_idToConditionsCallback)
            {
                // Dictionary.Add throws ArgumentException if the subscriber id is already
                // registered.
                m_idToConditionsCallback.Add(subscriberId, callback);
            }
        }

        public void UnadviseAll(System.Guid subscriberId, IConditionChangedCallback callback)
        {
            Constraints.ParameterNotNull(callback, "callback");

            lock (m_idToConditionsCallback)
            {
                // Removal goes by id alone, and an unknown id is ignored.
                m_idToConditionsCallback.Remove(subscriberId);
            }
        }

        #region IConditionChangedCallback Members

        public void OnConditionStateChanged(ITaggedObjectConditionsAccess sender, string tag, string condition, ChangeMask changeMask)
        {
            // The tag length prefix keeps pairs apart: "ab"+"c" gives "2:abc" and "a"+"bc" gives
            // "1:abc"; a null tag gives "0:" followed by the condition.
            var key = (tag == null ? 0 : tag.Length) + ":" + tag + condition;

            AlarmInfo alarmInfo;

            lock (m_accessConditionsCach)
            {
                // The access delegate runs while the cache lock is held, so concurrent changes for
                // a new pair wait for it rather than checking twice.
                if(!m_accessConditionsCach.TryGetValue(key, out alarmInfo))
                {
                    alarmInfo = new AlarmInfo(tag, condition, m_checkAccess(tag, condition));
                    m_accessConditionsCach.Add(key, alarmInfo);
                }
            }

            // Id subscribers are notified before the access test and regardless of its result.
            DirectSendNotificationConditionChanged(sender, tag, condition, changeMask);
            if (!alarmInfo.Access)
                return;

            SendNotificationConditionChanged(sender, tag, condition, changeMask);
        }

        public void OnSavedConditionStateChanged(ITaggedObjectConditionsAccess sender, string tag)
        {
            // This manager supports only the overload that carries an alarm log item.
            throw new System.NotSupportedException();
        }

        public void OnSavedConditionStateChanged(ITaggedObjectConditionsAccess sender, string tag, IAlarmLogItem alarmItem)
        {
            IConditionChangedCallback[] callbacks;

            lock (m_idToConditionsCallback)
            {
                // Copying under the lock and calling outside it lets a callback call AdviseAll or
                // UnadviseAll without the collection changing during the loop.
                callbacks = m_idToConditionsCallback.Values.ToArray();
            }

            foreach (IConditionChangedCallback callback in callbacks)
            {
                // Each id subscriber receives the two-argument overload.
                callback.OnSavedConditionStateChanged(sender, tag);
            }
        }

        #endregion

        void SendNotificationConditionChanged(ITaggedObjectConditionsAccess sender, string tag, string condition, ChangeMask changeMask)
        {
            IConditionChangedCallback[] callbacks = null;

            lock (m_tagConditionToCallback)
            {
                List<IConditionChangedCallback> callback;
                var key = new StringPair(tag, condition);
                if(m_tagConditionToCallback.TryGetValue(key, out callback))
                {
                    // The snapshot lets a callback call Advise or Unadvise for this pair while
                    // notifications are going out.
                    callbacks = callback.ToArray();
                }
            }


            if(callbacks != null)
            {
                foreach(IConditionChangedCallback callback in callbacks)
                {
                    callback.OnConditionStateChanged(sender, tag, condition, changeMask);
                }
            }
        }

        void DirectSendNotificationConditionChanged(ITaggedObjectConditionsAccess sender, string tag, string condition, ChangeMask changeMask)
        {
            IConditionChangedCallback[] callbacks;

            lock (m_idToConditionsCallback)
            {
                callbacks = m_idToConditionsCallback.Values.ToArray();
            }


            foreach (IConditionChangedCallback callback in callbacks)
            {
                callback.OnConditionStateChanged(sender, tag, condition, changeMask);
            }
        }

        #region IDisposable Members

        public void Dispose()
        {
            ILoginUser loginService = GetLoginUserService();
            // Detaching the handler stops the login service from holding this manager and clearing
            // its cache after disposal; GetLoginUserService throws if the service is null.
            loginService.LoginUserChanged -= OnUsersChanged;
        }

        #endregion

        void OnUsersChanged(object sender, System.EventArgs e)
        {
            lock(m_accessConditionsCach)
            {
                // Access verdicts depend on the user, so every cached verdict is dropped and
                // rechecked on the next change for its pair.
                m_accessConditionsCach.Clear();
            }
        }

        ILoginUser GetLoginUserService()
        {
            var res = (ILoginUser)m_treeNode.GetService(typeof(ILoginUser));
            if(res == null)
            {
                // The message names the current project from Project.Instance.
                throw new ObjectModelException(string.Format(Resources.Strings.LoginServiceNotFound, Project.Instance.Name));
            }

            return res;
        }
    }
}
