/*
 * Connects the generic SecurityConfigurator to a Security object. Each operation calls the
 * matching Security method, which reports failure through a false result and an error text. On
 * failure the text is shown with LocalEnvironment.ShowError and, where the method returns bool,
 * false is returned. On success, user and role additions, removals and info updates raise the base
 * class notification for the changed item. Access-denied exceptions from the base control
 * factories and password dialog are caught and turned into the AccessDenied message.
 */
using System;
using OBRETIX.SecurityModule.WinClinet;
using OBRETIX.SecurityModule.WTClient;
using OBRETIX.SecurityModule.Common;
using OBRETIX.SecurityModule.Properties;

namespace OBRETIX.SecurityModule
{
	public class WTSecurityConfigurator : SecurityConfigurator
	{
        /// <summary>
        /// Every call in this class goes through this one Security instance.
        /// </summary>
        readonly Security _security;

		public WTSecurityConfigurator(Security security)
		{
            _security = security;
		}

        public override void AddUser(UserInfo userInfo)
        {
            string error;
            // RaiseUserAdded fires only after Security accepted the user; on failure nothing is
            // raised and only the error text is shown.
            if (_security.AddUser(userInfo, out error))
                RaiseUserAdded(userInfo);
            else
                LocalEnvironment.ShowError(error);
        }

        public override bool GetRolesList(out RoleInfo[] roleInfos)
        {
            string error;
            if (!_security.GetRolesList(out roleInfos, out error))
            {
                LocalEnvironment.ShowError(error);
                return false;
            }
            return true;
        }

        public override bool GetUserInfo(Guid userID, out UserInfo existenceUserInfo)
        {
            string error;
            if (!_security.GetUserInfo(userID, out existenceUserInfo, out error))
            {
                LocalEnvironment.ShowError(error);
                return false;
            }
            return true;
        }

        public override bool GetRoleInfo(Guid roleID, out RoleInfo roleInfo)
        {
            string error;
            if (!_security.GetRoleInfo(roleID, out roleInfo, out error))
            {
                LocalEnvironment.ShowError(error);
                return false;
            }
            return true;
        }

        public override bool GetUsersList(out UserInfo[] existenceUserInfos)
        {
            string error;
            if (!_security.GetUsersList(out existenceUserInfos, out error))
            {
                LocalEnvironment.ShowError(error);
                return false;
            }
            return true;
        }

        public override void RemoveUser(Guid userID)
        {
            string error;
            UserInfo info;
            // The user's info is read first so the removal event can carry it; if that read fails,
            // GetUserInfo has already shown its error and nothing is removed.
            if (GetUserInfo(userID, out info))
            {
                if (_security.RemoveUser(userID, out error))
                    RaiseUserRemoved(info);
                else
                    LocalEnvironment.ShowError(error);
            }
        }

        public override bool GetUserRolesIds(Guid userId, out Guid[] rolesIds)
        {
            string error;
            if (!_security.GetUserRolesIds(userId, out rolesIds, out error))
            {
                LocalEnvironment.ShowError(error);
                return false;
            }
            return true;
        }

        public override bool SetUserInfo(UserInfo userInfo)
        {
            string error;
            // On success the notification is raised before true is returned to the caller.
            if (_security.SetUserInfo(userInfo, out error))
                RaiseSetUserInfoAction(userInfo);
            else
            {
                LocalEnvironment.ShowError(error);
                return false;
            }
            return true;
        }

        public override void AddRole(RoleInfo roleInfo)
        {
            string error;
            if (_security.AddRole(roleInfo, out error))
                RaiseRoleAdded(roleInfo);
            else
                LocalEnvironment.ShowError(error);
        }

        public override void RemoveRole(Guid roleID)
        {
            RoleInfo roleInfo;
            // As in RemoveUser, the role's info is fetched first for the removal event, and a
            // failed fetch ends the call after its error is shown.
            if (GetRoleInfo(roleID, out roleInfo))
            {
                string error;
                if (_security.RemoveRole(roleID, out error))
                    RaiseRoleRemoved(roleInfo);
                else
                    LocalEnvironment.ShowError(error);
            }
        }

        public override bool SetRoleInfo(RoleInfo roleInfo)
        {
            string error;
            if (_security.SetRoleInfo(roleInfo, out error))
            {
                RaiseSetRoleInfoAction(roleInfo);
                return true;
            }
            else
            {
                LocalEnvironment.ShowError(error);
                return false;
            }
        }

        public override void AssignUserRole(Guid userID, Guid roleID)
        {
            // Unlike adding or removing a user or role, assigning or taking off a role raises no
            // notification; only errors are shown.
            string error;
            if (!_security.AssignUserRole(userID, roleID, out error))
                LocalEnvironment.ShowError(error);
        }

        public override void TakeOffUserRole(Guid userID, Guid roleID)
        {
            string error;
            if (!_security.TakeOffUserRole(userID, roleID, out error))
                LocalEnvironment.ShowError(error);
        }

        public override bool GetConfiguratedRolesList(Guid vObjectID, out RoleInfo[] roleInfos)
        {
            string error;
            if (!_security.GetConfiguratedRolesList(vObjectID, out roleInfos, out error))
            {
                LocalEnvironment.ShowError(error);
                return false;
            }
            return true;
        }

        public override bool AssignActionPermissions(OBRETIX.SecurityModule.Common.ActionPermissionInfo[] actionPermissionInfos)
        {
            string error;
            if (!_security.AssignActionPermissions(actionPermissionInfos, out error))
            {
                LocalEnvironment.ShowError(error);
                return false;
            }
            return true;
        }

        public override bool GetRoleActionPermissions(Guid roleID, Guid objectID, out OBRETIX.SecurityModule.Common.ActionPermissionInfo[] actionPermissionInfos)
        {
            string error;
            if (!_security.GetRoleActionPermissions(roleID, objectID, out actionPermissionInfos, out error))
            {
                LocalEnvironment.ShowError(error);
                return false;
            }
            return true;
        }

        public override bool RemoveActionPermissions(OBRETIX.SecurityModule.Common.ActionPermissionInfo[] infos)
        {
            string error;
            if (!_security.RemoveActionPermissions(infos, out error))
            {
                LocalEnvironment.ShowError(error);
                return false;
            }
            return true;
        }

        public override bool RemoveRoleActionPermissions(Guid roleID, Guid objectID)
        {
            string error;
            if (!_security.RemoveRoleActionPermissions(roleID, objectID, out error))
            {
                LocalEnvironment.ShowError(error);
                return false;
            }
            return true;
        }

        public override bool IsSecurityManagerAvailable
        {
            get
            {
                return true;
            }
        }

        public override System.Windows.Forms.Control CreateUsersManagerConfiguratorControl(bool synchronUpdate)
        {
            try
            {
                // The base builds the control and may throw SecurityManagerAccessDeniedException;
                // that case becomes an error message and a null control the caller has to handle.
                return base.CreateUsersManagerConfiguratorControl(synchronUpdate);
            }
            catch (SecurityManagerAccessDeniedException)
            {
                LocalEnvironment.ShowError(Resources.AccessDenied);
                return null;
            }
        }

        public override System.Windows.Forms.Control CreateRolesManagerConfiguratorControl(bool synchronUpdate)
        {
            try
            {
                return base.CreateRolesManagerConfiguratorControl(synchronUpdate);
            }
            catch (SecurityManagerAccessDeniedException)
            {
                LocalEnvironment.ShowError(Resources.AccessDenied);
                return null;
            }
        }

        public override void ChangeUserPassword()
        {
            try
            {
                // Same access-denied handling as the control factories, with nothing returned.
                base.ChangeUserPassword();
            }
            catch (SecurityManagerAccessDeniedException)
            {
                LocalEnvironment.ShowError(Resources.AccessDenied);
            }
        }

        public override void ShowMessage(SecurityConfiguratorMessageType messageType)
        {
            // ErrorApply goes to the base implementation and AccessDenied shows the localized text
            // here. Any other value, possible only through a cast since the enum has two members,
            // throws ArgumentOutOfRangeException.
            switch (messageType)
            {
                case SecurityConfiguratorMessageType.ErrorApply:
                    base.ShowMessage(messageType);
                    break;
                case SecurityConfiguratorMessageType.AccessDenied:
                    LocalEnvironment.ShowError(Resources.AccessDenied);
                    break;
                default:
                    throw new ArgumentOutOfRangeException("messageType");
            }
        }

        public override bool ChangeUserPassword(Guid vUserID, string oldPassword, string newPassword)
        {
            string error;
            if (!_security.ChangeUserPassword(vUserID, oldPassword, newPassword, out error))
            {
                LocalEnvironment.ShowError(error);
                return false;
            }
            return true;
        }

        public override bool ResetUserPassword(Guid vUserID, string newPassword)
        {
            string error;
            // Calls ResetPassword, which takes no old password, as opposed to ChangeUserPassword
            // above, which needs the current one.
            if(!_security.ResetPassword(vUserID, newPassword, out error))
            {
                LocalEnvironment.ShowError(error);
                return false;
            }
            return true;
        }

        public string CurrentUser
        {
            get
            {
                // Returns the Security object's current user text unchanged.
                return _security.CurrentUser;
            }
        }
	}
}
