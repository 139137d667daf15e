/*
 * Remotable front for user login and permission checks that forwards each request to the
 * ILoginUser and ISecurityPremissions services of the currently loaded project. Every call
 * resolves the service anew through the static Project property, which throws
 * ObjectModelServerException when no project is loaded, while a missing service raises
 * ObjectModelException. Checks on presentations, tagged tree nodes and alarm conditions first
 * locate that object from project item, tree and node ids and pass it as the owner of the check.
 * CheckPremission and ReloadUsers throw NotSupportedException.
 */
using System;
using System.Runtime.Remoting.Messaging;
using System.Collections.Generic;
using System.Security.Permissions;
using Ralvatix.Tools.Security;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.Tools;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.Scripting;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.CompoundFile;
using Ralvatix.Tools.Synchronization;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.PresentationManaging;

namespace Ralvatix.ObjectModel.Server
{
    class SecurityServer : MarshalByRefObject, IRuntimeSecurityObject, ILoginUser, ISecurityPremissions
    {
        /// <summary>
        /// The isLocal and ipAddress arguments are not used: the call is forwarded as non-local
        /// with the address read from the "ClientIP" slot of the remoting call context, so that
        /// slot must hold a value for the current call.
        /// </summary>
        public void LoginUser(bool isLocal, string ipAddress, Guid clientId, string name, byte[] hashPassword)
        {
            ILoginUser loginService = GetLoginService();
            var clientIp = CallContext.GetData("ClientIP");
            loginService.LoginUser(false, clientIp.ToString(), clientId, name, hashPassword);
        }
        /// <summary>
        /// Plain-text password variant with the same non-local flag and call-context address
        /// substitution.
        /// </summary>
        public void LoginUser(bool isLocal, string ipAddress, Guid clientId, string name, string password)
        {
            ILoginUser loginService = GetLoginService();
            var clientIp = CallContext.GetData("ClientIP");
            loginService.LoginUser(false, clientIp.ToString(), clientId, name, password);
        }
        /// <summary>
        /// Also substitutes false and the call-context address for isLocal and ipAddress before
        /// checking the password.
        /// </summary>
        public bool CheckPassword(bool isLocal, string ipAddress, string name, byte[] hashPassword)
        {
            ILoginUser loginService = GetLoginService();
            var clientIp = CallContext.GetData("ClientIP");
            return loginService.CheckPassword(false, clientIp.ToString(), name, hashPassword);
        }
        public IProjectUser GetCurrentUserPerClient(Guid clientId)
        {
            ILoginUser loginService = GetLoginService();
            return loginService.GetCurrentUserPerClient(clientId);
        }
        /// <summary>
        /// Unlike the login methods, isLocal is passed through as given.
        /// </summary>
        public void LogoffUser(bool isLocal, string name, Guid clientId)
        {
            GetLoginService().LogoffUser(isLocal, name, clientId);
        }

        public IProjectUser GetUser(string userName)
        {
            return GetLoginService().GetUser(userName);
        }

        /// <summary>
        /// Each of these properties queries the login service on every read; nothing is cached
        /// here.
        /// </summary>
        public IProjectUser LastUser
        {
            get { return GetLoginService().LastUser; }
        }

        public string[] LoginUsers
        {
            get { return GetLoginService().LoginUsers; }
        }

        public string[] ProjectUsers
        {
            get { return GetLoginService().ProjectUsers; }
        }

        public IProjectRole[] ProjectRoles
        {
            get { return GetLoginService().ProjectRoles; }
        }

        public bool IsProtected
        {
            get { return GetLoginService().IsProtected; }
        }

        public Guid ClientId
        {
	        // Reads the loaded project's client id, so it throws when no project is loaded.
	        get { return Project.ClientId; }
        }

        public event EventHandler<UserEventArgs> LoginUserChanged;

        public bool CheckPremission(SecurityObjectCollection securityObjects, string actionName, object owner)
        {
            throw new NotSupportedException();
        }

        public bool CheckPremissionForUsers(string[] userNames, SecurityObjectCollection securityObjects, string actionName, object owner)
        {
            ISecurityPremissions securityPremissionService = GetPremissionsService();
            return securityPremissionService.CheckPremissionForUsers(userNames, securityObjects, actionName, owner);
        }

        /// <summary>
        /// Copies the currently logged-in user names into an array and checks them together; with
        /// nobody logged in the permissions service receives an empty array.
        /// </summary>
        public bool CheckPermissionsForLoggedUsers(SecurityObjectCollection securityObjects, string actionName, object owner)
        {
            List<string> usernames = new List<string>();
            foreach (string item in LoginUsers)
            {
                usernames.Add(item);
            }

            return CheckPremissionForUsers(usernames.ToArray(), securityObjects, actionName, owner);
        }

        /// <summary>
        /// Static and used by every service lookup, so all forwarding fails with
        /// ServerProjectNotLoaded until a project instance exists.
        /// </summary>
        public static Project Project
        {
            get
            {
                Project proj = Project.Instance;
                if (proj == null)
                    throw new ObjectModelServerException(Strings.ServerProjectNotLoaded);
                return proj;
            }
        }
        [SecurityPermissionAttribute(SecurityAction.LinkDemand,
          Flags = SecurityPermissionFlag.Infrastructure)]		
        public override Object InitializeLifetimeService()
        {
            return null;
        }

        /// <summary>
        /// Resolves the named presentation on the node's tagged object and uses it as the owner of
        /// the permission check.
        /// </summary>
        public bool CheckPresentationProxyPremission(string[] userNames, SecurityObjectCollection securityObjects, string actionName, string name, Guid projectItemId, Guid treeId, Guid nodeId)
        {
            IPresentation presentation = GetPresentation(name, projectItemId, treeId, nodeId);
            ISecurityPremissions securityPremissionService = GetPremissionsService();
            return securityPremissionService.CheckPremissionForUsers(userNames, securityObjects, actionName, presentation);
        }
        /// <summary>
        /// Same lookup as the overload above, with the client id passed on to the permissions
        /// service.
        /// </summary>
        public bool CheckPresentationProxyPremission(Guid clientId, string[] userNames, SecurityObjectCollection securityObjects, string actionName, string name, Guid projectItemId, Guid treeId, Guid nodeId)
        {
            IPresentation presentation = GetPresentation(name, projectItemId, treeId, nodeId);
            ISecurityPremissions securityPremissionService = GetPremissionsService();
            return securityPremissionService.CheckPremissionForUsers(clientId, userNames, securityObjects, actionName, presentation);
        }


        /// <summary>
        /// The node found by id must be an ITaggedObjectTreeNode, otherwise the cast throws before
        /// any check.
        /// </summary>
        public bool CheckTaggedObjectTreeNodePremission(string[] userNames, SecurityObjectCollection securityObjects, string actionName, Guid projectItemId, Guid treeId, Guid nodeId)
        {
            ITaggedObjectTreeNode treeNode = (ITaggedObjectTreeNode)Ralvatix.ObjectModel.Server.ProjectStructure.GetObjectTreeNode(projectItemId, treeId, nodeId);
            ISecurityPremissions securityPremissionService = GetPremissionsService();
            return securityPremissionService.CheckPremissionForUsers(userNames, securityObjects, actionName, treeNode);
        }
        public bool CheckTaggedObjectTreeNodePremission(Guid clientId, string[] userNames, SecurityObjectCollection securityObjects, string actionName, Guid projectItemId, Guid treeId, Guid nodeId)
        {
            ITaggedObjectTreeNode treeNode = (ITaggedObjectTreeNode)Ralvatix.ObjectModel.Server.ProjectStructure.GetObjectTreeNode(projectItemId, treeId, nodeId);
            ISecurityPremissions securityPremissionService = GetPremissionsService();
            return securityPremissionService.CheckPremissionForUsers(clientId, userNames, securityObjects, actionName, treeNode);
        }

        /// <summary>
        /// Looked up on each call, so a service registered or replaced on the project later is
        /// picked up by the next request.
        /// </summary>
        static ILoginUser GetLoginService()
        {
            ILoginUser loginUser = (ILoginUser)Project.GetService(typeof(ILoginUser));
            if (loginUser == null)
                throw new Ralvatix.ObjectModel.ObjectModelException(string.Format(Strings.ServiceNotFound, "ILoginUser"));
            return loginUser;
        }

        static ISecurityPremissions GetPremissionsService()
        {
            ISecurityPremissions securityPremissions = (ISecurityPremissions)Project.GetService(typeof(ISecurityPremissions));
            if (securityPremissions == null)
                throw new Ralvatix.ObjectModel.ObjectModelException(string.Format(Strings.ServiceNotFound, "ISecurityPremissions"));
            return securityPremissions;
        }

        /// <summary>
        /// The tagged object's Presentations must be a PresentationCollection; its indexer then
        /// selects the presentation by name.
        /// </summary>
        static IPresentation GetPresentation(string name, Guid projectItemId, Guid treeId, Guid nodeId)
        {
            ITaggedObject taggedObject = ProjectStructure.GetTaggedObject(projectItemId, treeId, nodeId);
            PresentationCollection coll = (PresentationCollection)( taggedObject.Presentations);
            return coll[name];
        }

        /// <summary>
        /// Walks from node to tag descriptor by tag name, then to the alarm condition's security
        /// object by condition name; the check uses that condition's security objects with the tag
        /// descriptor as owner. For example tag "Level" with condition "High" checks the rules
        /// stored for High on Level.
        /// </summary>
        public bool CheckAlarmProxyPremission(string[] userNames, string actionName, Guid projectItemId, Guid treeId, Guid nodeId,
            string tag, string condition)
        {
            ITaggedObjectTreeNode treeNode = (ITaggedObjectTreeNode)Ralvatix.ObjectModel.Server.ProjectStructure.GetObjectTreeNode(projectItemId, treeId, nodeId);
            TagManaging.TagDescriptor tagDescriptor = treeNode.StoredObject.TagDescriptors[tag];
            TagManaging.AlarmConditionSecurityObject alarmConditionSecurityObject = (TagManaging.AlarmConditionSecurityObject)tagDescriptor.AlarmConditionSecurityObject[condition];
            ISecurityPremissions securityPremissionService = GetPremissionsService();
            return securityPremissionService.CheckPremissionForUsers(userNames, alarmConditionSecurityObject.SecurityObjects, actionName, tagDescriptor);
        }

        /// <summary>
        /// Client-id variant of the alarm check with the same lookup chain from node to condition.
        /// </summary>
        public bool CheckAlarmProxyPremission(Guid clientId, string[] userNames, string actionName, Guid projectItemId, Guid treeId, Guid nodeId,
            string tag, string condition)
        {
            ITaggedObjectTreeNode treeNode = (ITaggedObjectTreeNode)Ralvatix.ObjectModel.Server.ProjectStructure.GetObjectTreeNode(projectItemId, treeId, nodeId);
            TagManaging.TagDescriptor tagDescriptor = treeNode.StoredObject.TagDescriptors[tag];
            TagManaging.AlarmConditionSecurityObject alarmConditionSecurityObject = (TagManaging.AlarmConditionSecurityObject)tagDescriptor.AlarmConditionSecurityObject[condition];
            ISecurityPremissions securityPremissionService = GetPremissionsService();
            return securityPremissionService.CheckPremissionForUsers(clientId, userNames, alarmConditionSecurityObject.SecurityObjects, actionName, tagDescriptor);
        }

        /// <summary>
        /// Client-id variant of CheckPermissionsForLoggedUsers; it goes through the local
        /// CheckPremissionForUsers overload, which resolves the permissions service.
        /// </summary>
        public bool CheckPermissionsForLoggedUsers(Guid сlientId, Ralvatix.Tools.Security.SecurityObjectCollection securityObjects, string actionName, object owner)
        {
            List<string> usernames = new List<string>();
            foreach (string item in LoginUsers)
            {
                usernames.Add(item);
            }

            return CheckPremissionForUsers(сlientId, usernames.ToArray(), securityObjects, actionName, owner);
        }

        public void ReloadUsers(List<ProjectUser> users)
        {
            throw new NotSupportedException();
        }

        public bool CheckPremissionForUsers(Guid clientId, string[] userNames, Ralvatix.Tools.Security.SecurityObjectCollection securityObjects, string actionName, object owner)
        {
            ISecurityPremissions securityPremissionService = GetPremissionsService();
            return securityPremissionService.CheckPremissionForUsers(clientId, userNames, securityObjects, actionName, owner);
        }
	}


}
