/*
 * Client-side security proxy that answers login, user, role and permission questions by forwarding
 * them to the SecurityServer service of the current ProjectServer. Login calls go through a
 * LoginStrategy, whose user-change event is re-raised by this object. Permission checks dispatch
 * on the owner's type (alarm, presentation, tree node). Their answers are kept in static caches
 * shared by all instances, so the server is asked once per key until the set of checked users
 * changes. ServerChanged swaps the server under the same lock used to look up the service, so
 * later checks go to the new server.
 */
using System;
using System.Linq;
using System.Net.Sockets;
using System.Runtime.Remoting;
using System.Collections.Generic;
using Ralvatix.Tools.Caching;
using Ralvatix.Tools.Security;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.Server;
using Ralvatix.ObjectModel.ConditionManaging.Server;
using Ralvatix.ObjectModel.ReservationManaging;

namespace Ralvatix.ObjectModel.ProjectManaging
{
	/// <summary>
	/// Прокси для объекта управления безопасностью со стороны сервера
	/// </summary>
	internal class RemoteRuntimeSecurityObject : IRuntimeSecurityObject, IReservationNotification
	{
		//Карта соответствий проверок безопасности, где в качестве ключа выступает ConditionInfo,
		//а сами данные о безопасности хранятся в PermissionMap.
		private static readonly Dictionary<ConditionInfo, bool> PermissionMap = new Dictionary<ConditionInfo, bool>();

		/// <summary>
		/// Users for whom the permission caches were last filled; a different set clears both
		/// caches before the next lookup. Read and replaced under UsersLocker.
		/// </summary>
		private static string[] _users = new string[0];

		/// <summary>
		/// Guards reading and replacing _users together with clearing both caches, so a change of
		/// user set and its cache reset happen as one step.
		/// </summary>
		private static readonly object UsersLocker = new object();

		/// <summary>
		/// Holds node and presentation answers under composed string keys. Being static, it is
		/// shared by every instance, and it is locked on itself for each lookup, fill or reset.
		/// </summary>
		private static readonly Cache PermissionsCache = new Cache();

	    /// <summary>
	    /// Shared by SecurityServer and ServerChanged, so the server reference is read and replaced
	    /// under one lock.
	    /// </summary>
	    private static object m_locker = new object();

        //ссылка на сервер, через который загружалась информация о безопасности
        private ProjectServer _server;
        /// <summary>
        /// Keeps the login state; the users it reports are the ones the permission checks pass to
        /// the server.
        /// </summary>
        private readonly LoginStrategy _loginStrategy;

        public RemoteRuntimeSecurityObject(ProjectServer server, LoginStrategy loginStartegy)
        {
            _server = server;
            _loginStrategy = loginStartegy;
            // Subscribed for the life of this object; OnLoginUserChanged re-raises the event with
            // this object as sender.
            loginStartegy.LoginUserChanged += OnLoginUserChanged;
		}

        /// <summary>
        /// Resolved anew on each access, so every call that uses it depends on the server set at
        /// that moment. A server without the service raises ObjectModelServerException.
        /// </summary>
        SecurityServer SecurityServer
        {
            get
            {
                SecurityServer securityServer;
                lock (m_locker)
                {
                securityServer = (SecurityServer)_server.GetService(typeof(SecurityServer));
                }
                if (securityServer == null)
                {
                    string strError = string.Format(Resources.Strings.ErrorWhenLoadRemoteDataServiceNotSupported, typeof(SecurityServer));
                    throw new ObjectModelServerException(strError);
                }
                return securityServer;
            }
        }
           
		#region IRuntimeSecurityObject Members

        #region ILoginUser Members

        /// <summary>
        /// Both login overloads and the calls below hand the current SecurityServer to the
        /// strategy, so each can throw ObjectModelServerException when the service is missing.
        /// </summary>
        public void LoginUser(bool isLocal, string ipAddress, Guid clientId, string name, byte[] hashPassword)
        {
            _loginStrategy.LoginUser(SecurityServer, ipAddress, clientId, name, hashPassword);
        }

        public void LoginUser(bool isLocal, string ipAddress, Guid clientId, string name, string password)
        {
             _loginStrategy.LoginUser(SecurityServer, ipAddress, clientId, name, password);
        }

        public bool CheckPassword(bool isLocal, string ipAddress, string name, byte[] hashPassword)
        {
            return _loginStrategy.CheckPassword(SecurityServer, ipAddress, name, hashPassword);
        }

        public void LogoffUser(bool isLocal, string name, Guid clientId)
        {
           _loginStrategy.LogoffUser(SecurityServer, name, clientId);
        }

        public IProjectUser GetUser(string userName)
        {
            return _loginStrategy.GetUserFromServer(SecurityServer, userName);
        }

        /// <summary>
        /// LastUser and LoginUsers are answered by the strategy alone, without reaching the server.
        /// </summary>
        public IProjectUser LastUser
        {
            get { return _loginStrategy.LastUser; }
        }

        public string[] LoginUsers
        {
            get { return _loginStrategy.LoginUsers; }
        }

        public string[] ProjectUsers
        {
            get { return _loginStrategy.GetProjectUsers(SecurityServer); }
        }

        public IProjectRole[] ProjectRoles
        {
            get { return _loginStrategy.GetProjectRoles(SecurityServer); }
        }

        /// <summary>
        /// Any failure, including a missing service, is published and reported as protected, so a
        /// lost connection makes the project look locked rather than open.
        /// </summary>
        public bool IsProtected
        {
            get
            {
                try
                {
                    return SecurityServer.IsProtected;
                }
                catch (Exception ex)
                {
                    RemoteErrorPublisher.Publish(this, ex);
                    return  true;
                }
            }
        }

        /// <summary>
        /// Default client id for permission checks; CheckPremission replaces it when the object
        /// belongs to a remote project item.
        /// </summary>
        public Guid ClientId 
        {
            get {return SecurityServer.Project.ClientId;}
        }
        
        public IProjectUser GetCurrentUserPerClient(Guid clientId)
        {
            return _loginStrategy.GetUserPerClient(clientId);
        }

        public event EventHandler<UserEventArgs> LoginUserChanged;

        #endregion

        #region ISecurityPremissions Members

        /// <summary>
        /// Starts from this proxy's ClientId. If the object is bound to a RemoteProjectItem, the
        /// client id of that item's own server is used instead, so the check is made on behalf of
        /// the client known to that server. It then runs the client-aware check for the strategy's
        /// current login users.
        /// </summary>
        public bool CheckPremission(SecurityObjectCollection securityObjects, string actionName, object protectedObject)
        {
            Guid clientId = ClientId;
            if (protectedObject is IProjectItemBoundObject)
            {
                IProjectItem projectItem = ((IProjectItemBoundObject)protectedObject).ProjectItem;
                if (projectItem is RemoteProjectItem)
                {
                    ProjectServer proxyServer = ((RemoteProjectItem)projectItem).Server;
                    clientId = proxyServer.ClientId;
                }
            }
            return CheckPremissionForUsers(clientId, _loginStrategy.LoginUsers, securityObjects, actionName, protectedObject);
        }

        /// <summary>
        /// A null collection means nothing is protected, so access is granted. The owner type picks
        /// the check, tested in the order alarm, presentation, tree node, and an owner of any other
        /// type is denied. Socket and remoting failures are published and become a denial; other
        /// exceptions are published and rethrown.
        /// </summary>
        public bool CheckPremissionForUsers(string[] userNames, SecurityObjectCollection securityObjects, string actionName, object owner)
        {
            try
            {
                if (securityObjects == null)
                {
                    return true;
                }
                AlarmProxy alarmProxy = owner as AlarmProxy;
                if (alarmProxy != null)
                {
                    return CheckAlarmPremission(userNames, actionName, alarmProxy);
                }
                PresentationProxy presentationProxy = owner as PresentationProxy;
                if (presentationProxy != null)
                {
                    return CheckPresentationPermission(userNames, actionName, securityObjects, presentationProxy);
                }
                ObjectTreeNode node = owner as ObjectTreeNode;
                if (node != null)
                {
                    return CheckNodePermission(userNames, actionName, securityObjects, node);
                }
                return false;
            }
            catch (SocketException sex)
            {
                RemoteErrorPublisher.Publish(this, sex);
                 return false;
            }
            catch (RemotingException rex)
            {
                RemoteErrorPublisher.Publish(this, rex);
                return false;
            }
            catch (Exception ex)
            {
                RemoteErrorPublisher.Publish(this, ex);
                throw;
            }
        }

        /// <summary>
        /// ToArray takes a fresh copy of the login users, so later changes to the strategy's list
        /// cannot alter the array stored in _users.
        /// </summary>
        public bool CheckPermissionsForLoggedUsers(SecurityObjectCollection securityObjects, string actionName, object owner)
        {
            return CheckPremissionForUsers(LoginUsers.ToArray(), securityObjects, actionName, owner);
        }

        /// <summary>
        /// Same dispatch as the overload without a client id, but every exception, network failures
        /// included, is published and rethrown instead of becoming false.
        /// </summary>
        public bool CheckPremissionForUsers(Guid clientId, string[] userNames, SecurityObjectCollection securityObjects, string actionName,
            object owner)
        {
            try
            {
                if (securityObjects == null)
                {
                    return true;
                }
                AlarmProxy alarmProxy = owner as AlarmProxy;
                if (alarmProxy != null)
                {
                    return CheckAlarmPremission(clientId, userNames, actionName, alarmProxy);
                }
                var presentationProxy = owner as PresentationProxy;
                if (presentationProxy != null)
                {
                    return CheckPresentationPermission(clientId, userNames, actionName, securityObjects, presentationProxy);
                }
                var node = owner as ObjectTreeNode;
                if (node != null)
                {
                    return CheckNodePermission(clientId, userNames, actionName, securityObjects, node);
                }
                return false;
            }
            catch (Exception ex)
            {
                RemoteErrorPublisher.Publish(this, ex);
                throw;
            }
        }

        public bool CheckPermissionsForLoggedUsers(Guid сlientId, SecurityObjectCollection securityObjects, string actionName, object owner)
        {
            return CheckPremissionForUsers(сlientId, LoginUsers.ToArray(), securityObjects, actionName, owner);
        }

        #endregion

        /// <summary>
        /// Always throws NotSupportedException; users cannot be replaced through this proxy.
        /// </summary>
        public void ReloadUsers(List<ProjectUser> users)
        {
            throw new NotSupportedException();
        }

        #region Вспомогательные функции

        /// <summary>
        /// First makes the caches match the given users, then answers from PermissionsCache or asks
        /// the server once and stores the answer. The key is built only from the action, the
        /// collection's hash code and the node identity, so the user set is covered only by the
        /// reset step.
        /// </summary>
        private bool CheckNodePermission(string[] userNames, string actionName, SecurityObjectCollection securityObjects, ObjectTreeNode node)
        {
            lock (UsersLocker)
            {
                if (!Compare(_users, userNames))
                {
                    _users = userNames;
                    lock (PermissionsCache)
                    {
                        PermissionsCache.Reset();
                    }
                    lock (PermissionMap)
                    {
                        PermissionMap.Clear();
                    }
                }
            }
            // The cache key is the action name joined to the collection's hash code and the node's
            // identity, so two nodes that share one collection and action get their own answers.
            string hash = actionName + securityObjects.GetHashCode() + "|N|" + node.ProjectItem.Id + "|" + node.Tree.TypeId + "|" + node.Id;
            // Lookup and fill run under one lock, so concurrent callers with the same key make one
            // server call. A missing entry is taken as null, which the cast turns into an empty
            // bool?.
            lock (PermissionsCache)
            {
                bool? value = (bool?)PermissionsCache.Get(hash);
                if (!value.HasValue)
                {
                    value = SecurityServer.CheckTaggedObjectTreeNodePremission(userNames, securityObjects, actionName,
                                                                               node.ProjectItem.Id, node.Tree.TypeId,
                                                                               node.Id);
                    PermissionsCache.AddItem(hash, value);
                }
                return value.Value;
            }
        }

        /// <summary>
        /// Same as the overload above, except that the client id goes to the server. The key holds
        /// no client id, so a cached answer is shared across client ids while the user set and node
        /// match.
        /// </summary>
        private bool CheckNodePermission(Guid clientId, string[] userNames, string actionName, SecurityObjectCollection securityObjects, ObjectTreeNode node)
        {
            lock (UsersLocker)
            {
                if (!Compare(_users, userNames))
                {
                    _users = userNames;
                    lock (PermissionsCache)
                    {
                        PermissionsCache.Reset();
                    }
                    lock (PermissionMap)
                    {
                        PermissionMap.Clear();
                    }
                }
            }
            string hash = actionName + securityObjects.GetHashCode() + "|N|" + node.ProjectItem.Id + "|" + node.Tree.TypeId + "|" + node.Id;
            lock (PermissionsCache)
            {
                bool? value = (bool?)PermissionsCache.Get(hash);
                if (!value.HasValue)
                {
                    value = SecurityServer.CheckTaggedObjectTreeNodePremission(clientId, userNames, securityObjects, actionName,
                                                                               node.ProjectItem.Id, node.Tree.TypeId,
                                                                               node.Id);
                    PermissionsCache.AddItem(hash, value);
                }
                return value.Value;
            }
        }

        /// <summary>
        /// Caches a presentation answer under the node that owns the presentation and the
        /// presentation's name, after the same user-set check as the node path.
        /// </summary>
        private bool CheckPresentationPermission(string[] userNames, string actionName, SecurityObjectCollection securityObjects,
                                                 PresentationProxy proxy)
        {
            lock (UsersLocker)
            {
                if (!Compare(_users, userNames))
                {
                    _users = userNames;
                    lock (PermissionsCache)
                    {
                        PermissionsCache.Reset();
                    }
                    lock (PermissionMap)
                    {
                        PermissionMap.Clear();
                    }
                }
            }
            // The proxy's owner's owner must be an ObjectTreeNode; anything else makes this cast
            // throw InvalidCastException, which the callers publish and rethrow.
            var node = (ObjectTreeNode)proxy.Owner.Owner;
            Guid treeId = node.Tree.TypeId;
            Guid nodeId = node.Id;
            // "|P|" and the presentation name keep these keys apart from node keys. For example,
            // action "Edit" on presentation "Trend" gives Edit<hash>|P|item|tree|node|Trend, while
            // the node itself gives Edit<hash>|N|item|tree|node.
            string hash = actionName + securityObjects.GetHashCode() + "|P|" + proxy.ProjectItem.Id + "|" + treeId + "|" + nodeId + "|" + proxy.Info.Name;
            lock (PermissionsCache)
            {
                bool? value = (bool?)PermissionsCache.Get(hash);
                if (!value.HasValue)
                {
                    value = SecurityServer.CheckPresentationProxyPremission(userNames, securityObjects, actionName, proxy.Info.Name,
                                                                            proxy.ProjectItem.Id, treeId, nodeId);
                    PermissionsCache.AddItem(hash, value);
                }
                return value.Value;
            }
        }

        /// <summary>
        /// Client-aware twin of the method above; only the server call differs.
        /// </summary>
        private bool CheckPresentationPermission(Guid clientId, string[] userNames, string actionName, SecurityObjectCollection securityObjects,
                                                 PresentationProxy proxy)
        {
            lock (UsersLocker)
            {
                if (!Compare(_users, userNames))
                {
                    _users = userNames;
                    lock (PermissionsCache)
                    {
                        PermissionsCache.Reset();
                    }
                    lock (PermissionMap)
                    {
                        PermissionMap.Clear();
                    }
                }
            }
            var node = (ObjectTreeNode)proxy.Owner.Owner;
            Guid treeId = node.Tree.TypeId;
            Guid nodeId = node.Id;
            string hash = actionName + securityObjects.GetHashCode() + "|P|" + proxy.ProjectItem.Id + "|" + treeId + "|" + nodeId + "|" + proxy.Info.Name;
            lock (PermissionsCache)
            {
                bool? value = (bool?)PermissionsCache.Get(hash);
                if (!value.HasValue)
                {
                    value = SecurityServer.CheckPresentationProxyPremission(clientId, userNames, securityObjects, actionName, proxy.Info.Name,
                                                                            proxy.ProjectItem.Id, treeId, nodeId);
                    PermissionsCache.AddItem(hash, value);
                }
                return value.Value;
            }
        }

        /// <summary>
        /// Alarm answers go to PermissionMap, keyed by a ConditionInfo value rather than a string,
        /// and are cleared together with PermissionsCache whenever the user set changes.
        /// </summary>
        private bool CheckAlarmPremission(string[] userNames, string actionName, AlarmProxy alarmProxy)
        {
            lock (UsersLocker)
            {
                if (!Compare(_users, userNames))
                {
                    _users = userNames;
                    lock (PermissionMap)
                    {
                        PermissionMap.Clear();
                    }
                    lock (PermissionsCache)
                    {
                        PermissionsCache.Reset();
                    }
                }
            }
            // ConditionInfo copies the ids once. Its constructor passes action, tag and condition
            // to Constraints.ParameterNotNullOrEmpty before any server call is made.
            var info = new ConditionInfo(actionName, alarmProxy.Node.ProjectItem.Id, alarmProxy.Node.Tree.TypeId, alarmProxy.Node.Id,
                                         alarmProxy.Tag, alarmProxy.Condition);
            bool result;
            lock (PermissionMap)
            {
                // Lookup and insert share one lock, so Add never meets a key inserted by another
                // thread between the two steps.
                if (!PermissionMap.TryGetValue(info, out result))
                {
                    result = SecurityServer.CheckAlarmProxyPremission(userNames, actionName, info.ProjectItemId, info.TreeId, info.NodeId,
                                                                      info.Tag, info.Condition);
                    PermissionMap.Add(info, result);
                }
            }
            return result;
        }

        /// <summary>
        /// An empty user list is settled before the caches are touched. For example, with userNames
        /// empty and _users {"op"}, the method returns false and leaves _users as {"op"}. Only a
        /// non-empty list reaches the reset and the server check.
        /// </summary>
        private bool CheckAlarmPremission(Guid clientId, string[] userNames, string actionName, AlarmProxy alarmProxy)
        {
            //Так может быть если сервер перешел в состояние ДК, а клиент еще не узнал об этом событии,
            //в этом случае происходит подключение клиента к серверу и мы просто небдем бросать исключения.
            if (userNames.Length == 0 && _users.Length == 0)
            {
                return true;
            }

            //Обратная ситуцация - клиент подключился к серверу в состоянии ДК,
            //после чего сервер перешел в рабочее состояние. В этой ситуации мы запрет оставляем.
            if (userNames.Length == 0 && _users.Length != 0)
            {
                return false;
            }

            lock (UsersLocker)
            {
                if (!Compare(_users, userNames))
                {
                    _users = userNames;
                    lock (PermissionMap)
                    {
                        PermissionMap.Clear();
                    }
                    lock (PermissionsCache)
                    {
                        PermissionsCache.Reset();
                    }
                }
            }
            var info = new ConditionInfo(actionName, alarmProxy.Node.ProjectItem.Id, alarmProxy.Node.Tree.TypeId, alarmProxy.Node.Id,
                                         alarmProxy.Tag, alarmProxy.Condition);
            bool result;
            lock (PermissionMap)
            {
                if (!PermissionMap.TryGetValue(info, out result))
                {
                    result = SecurityServer.CheckAlarmProxyPremission(clientId, userNames, actionName, info.ProjectItemId, info.TreeId, info.NodeId,
                                                                      info.Tag, info.Condition);
                    PermissionMap.Add(info, result);
                }
            }
            return result;
        }

        /// <summary>
        /// Equal counts plus every item of first found in second, so order is ignored:
        /// {"op","admin"} matches {"admin","op"}. Membership is checked from first into second
        /// only, so {"a","a"} also matches {"a","b"}.
        /// </summary>
        private static bool Compare(ICollection<string> first, ICollection<string> second)
        {
            if (first.Count != second.Count)
            {
                return false;
            }
            return !first.Any(item => !second.Contains(item));
        }

        #endregion

        /// <summary>
        /// Value key for PermissionMap. Two alarms are the same entry only when action, project
        /// item, tree, node, tag and condition all match.
        /// </summary>
        private struct ConditionInfo : IEquatable<ConditionInfo>
        {
            private readonly string _action;
            //храню свойства вместо Id, чтобы не обращаться каждый раз в реальный объект при получении Id
            public readonly Guid ProjectItemId;
            public readonly Guid TreeId;
            public readonly Guid NodeId;
            public readonly string Tag;
            public readonly string Condition;

            public ConditionInfo(string action, Guid prItemId, Guid treeId, Guid nodeId, string tag, string condition)
            {
                Constraints.ParameterNotNullOrEmpty(action, "action");
                Constraints.ParameterNotNullOrEmpty(tag, "tag");
                Constraints.ParameterNotNullOrEmpty(condition, "condition");
                _action = action;
                ProjectItemId = prItemId;
                TreeId = treeId;
                NodeId = nodeId;
                Tag = tag;
                Condition = condition;
            }

            public bool Equals(ConditionInfo other)
            {
                return (_action == other._action) && (ProjectItemId == other.ProjectItemId) && (TreeId == other.TreeId) &&
                       (NodeId == other.NodeId) && (Tag == other.Tag) && (Condition == other.Condition);
            }

            public override bool Equals(object obj)
            {
                return (obj is ConditionInfo) && Equals((ConditionInfo)obj);
            }

            /// <summary>
            /// XOR of all six field hashes, so equal keys get equal hashes as Dictionary requires.
            /// Field order does not affect the result.
            /// </summary>
            public override int GetHashCode()
            {
                return _action.GetHashCode() ^ ProjectItemId.GetHashCode() ^ TreeId.GetHashCode() ^
                       NodeId.GetHashCode() ^ Tag.GetHashCode() ^ Condition.GetHashCode();
            }

            public static bool operator ==(ConditionInfo info1, ConditionInfo info2)
            {
                return info1.Equals(info2);
            }

            public static bool operator !=(ConditionInfo info1, ConditionInfo info2)
            {
                return !(info1 == info2);
            }
        }
        /// <summary>
        /// Later SecurityServer reads use the new server. The static caches are not cleared here,
        /// so answers obtained from the previous server stay until the user set changes.
        /// </summary>
        public void ServerChanged(ProjectServer server)
        {
            lock (m_locker)
            {
                _server = server;
            }
        }

           /// <summary>
           /// Copying the delegate to a local first means a handler removed between the null check
           /// and the call cannot cause a NullReferenceException.
           /// </summary>
           private void OnLoginUserChanged(object sender, UserEventArgs e)
        {
            EventHandler<UserEventArgs> handler = LoginUserChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }
    }
   
    #endregion
}
