/*
 * Declares the abstract operations a concrete configurator implements for users, groups and
 * per-object action permissions, and the events that screens subscribe to. A subclass performs a
 * change and then calls the matching protected Raise method. That method replaces the StateCode
 * Guid before invoking the handlers, so a screen that compares a stored StateCode with the current
 * one notices a change even if it missed the event. The two Create methods build a screen, pass it
 * this configurator through Initialize, and hand it out only when that succeeds.
 */
using System;
using System.Windows.Forms;
using OBRETIX.SecurityModule.Common;
using OBRETIX.SecurityModule.WinClinet.RolesManagement;
using OBRETIX.SecurityModule.WinClinet.UsersManagement;

namespace OBRETIX.SecurityModule.WinClinet
{
    /// <summary>
    /// Base of a security configurator: the calls the configurator screens make, the events that keep
    /// them in step, and the creation of the users and groups screens. StateCode changes with every
    /// change the configurator reports, so a screen can tell that it has to reread its list.
    /// </summary>
    public abstract class SecurityConfigurator
    {
        /// <summary>
        /// Starts as a fresh Guid, so a code stored from another configurator instance does not
        /// equal it.
        /// </summary>
        private Guid _stateCode = Guid.NewGuid();

        public event EventHandler<UserEventArgs> UserAdded;
        public event EventHandler<UserEventArgs> UserRemoved;
        public event EventHandler<UserEventArgs> SetUserInfoAction;
        public event EventHandler<RoleEventArgs> RoleAdded;
        public event EventHandler<RoleEventArgs> RoleRemoved;
        public event EventHandler<RoleEventArgs> SetRoleInfoAction;

        public Guid StateCode { get { return _stateCode; } }

        public abstract bool IsSecurityManagerAvailable { get; }

        public abstract void AddUser(UserInfo userInfo);
        public abstract void RemoveUser(Guid userID);
        /// <summary>
        /// The Get methods report success through their bool result and return data through out
        /// parameters; the forms in this module test both the result and the array for null.
        /// </summary>
        public abstract bool GetUsersList(out UserInfo[] existenceUserInfos);
        public abstract bool GetUserInfo(Guid userID, out UserInfo existenceUserInfo);
        public abstract bool SetUserInfo(UserInfo userInfo);
        public abstract bool GetUserRolesIds(Guid userId, out Guid[] rolesIds);
        public abstract bool ChangeUserPassword(Guid vUserID, string oldPassword, string newPassword);
        public abstract bool ResetUserPassword(Guid vUserID, string newPassword);

        public abstract void AddRole(RoleInfo roleInfo);
        public abstract void RemoveRole(Guid roleID);
        public abstract bool GetRolesList(out RoleInfo[] roleInfos);
        public abstract bool GetRoleInfo(Guid roleID, out RoleInfo roleInfo);
        public abstract bool SetRoleInfo(RoleInfo roleInfo);
        public abstract void AssignUserRole(Guid userID, Guid roleID);
        public abstract void TakeOffUserRole(Guid userID, Guid roleID);

        public abstract bool GetConfiguratedRolesList(Guid vObjectID, out RoleInfo[] roleInfos);
        public abstract bool AssignActionPermissions(ActionPermissionInfo[] actionPermissionInfos);
        public abstract bool GetRoleActionPermissions(Guid roleID, Guid objectID, out ActionPermissionInfo[] actionPermissionInfos);
        public abstract bool RemoveActionPermissions(ActionPermissionInfo[] infos);
        public abstract bool RemoveRoleActionPermissions(Guid roleID, Guid objectID);

        /// <summary>Users screen bound to this configurator; null when it cannot read the users.</summary>
        public virtual Control CreateUsersManagerConfiguratorControl(bool synchronUpdate)
        {
            // Initialize receives this configurator and the synchronUpdate flag; when it returns
            // false, the control is disposed here so its window handle is released, and the caller
            // gets null.
            UsersManagerConfiguratorControl control = new UsersManagerConfiguratorControl();
            if (control.Initialize(this, synchronUpdate))
                return control;
            control.Dispose();
            return null;
        }

        /// <summary>Groups screen bound to this configurator; null when it cannot read the groups.</summary>
        public virtual Control CreateRolesManagerConfiguratorControl(bool synchronUpdate)
        {
            // Same pattern as the users screen: a failed Initialize disposes the control and
            // yields null.
            RolesManagerConfiguratorControl control = new RolesManagerConfiguratorControl();
            if (control.Initialize(this, synchronUpdate))
                return control;
            control.Dispose();
            return null;
        }

        /// <summary>Password change of the current user; a configurator that knows its user overrides it.</summary>
        public virtual void ChangeUserPassword()
        {
        }

        /// <summary>
        /// Every call shows the same apply-error text and caption from the resources, whatever
        /// messageType is; a subclass overrides this to tell the types apart.
        /// </summary>
        public virtual void ShowMessage(SecurityConfiguratorMessageType messageType)
        {
            MessageBox.Show(Properties.Resources.ErrorApply, Properties.Resources.Error,
                MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// Subclasses call these to report a change; each wraps the info in its event's args and
        /// goes through Raise.
        /// </summary>
        protected void RaiseUserAdded(UserInfo userInfo) { Raise(UserAdded, new UserEventArgs(userInfo)); }
        protected void RaiseUserRemoved(UserInfo userInfo) { Raise(UserRemoved, new UserEventArgs(userInfo)); }
        protected void RaiseSetUserInfoAction(UserInfo userInfo) { Raise(SetUserInfoAction, new UserEventArgs(userInfo)); }
        protected void RaiseRoleAdded(RoleInfo roleInfo) { Raise(RoleAdded, new RoleEventArgs(roleInfo)); }
        protected void RaiseRoleRemoved(RoleInfo roleInfo) { Raise(RoleRemoved, new RoleEventArgs(roleInfo)); }
        protected void RaiseSetRoleInfoAction(RoleInfo roleInfo) { Raise(SetRoleInfoAction, new RoleEventArgs(roleInfo)); }

        private void Raise<T>(EventHandler<T> handler, T e) where T : EventArgs
        {
            // StateCode is replaced before the handlers run, and even when no one is subscribed,
            // so a handler that reads StateCode already sees the new value and a screen that
            // checks it later still notices the change.
            _stateCode = Guid.NewGuid();
            // The handler arrives as a parameter, so the null test and the call use the same
            // delegate even if a subscriber is removed in between.
            if (handler != null)
                handler(this, e);
        }
    }
}
