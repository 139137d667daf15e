/*
 * Client-side security module that shows users and groups as child modules and turns each
 * configurator call into a request to the server. Each operation builds an ISavedData with
 * ClientQueryTools.PrepareRquest under the DBQueriesID query and one DbQueriesType, writing its
 * arguments through an IDataSaver callback, then passes it to CheckError. CheckError sends the
 * request, reads the error code and message, and runs an optional reader callback only on success,
 * which is how the list and info methods fill their results. Actions and ID come from
 * PermissionInfo.Instance, and Init registers the module with a server that implements
 * ISecurityHoster.
 */
using System;
using System.Collections.Generic;
using WT.Configurator.Tools;
using WT.DataBase;
using Ralvatix.TDS.Tools.Security;
using OBRETIX.Tools.DataExchange;
using Ralvatix.WT.Tools;
using OBRETIX.SecurityModule.WinClinet;
using System.Collections;
using OBRETIX.SecurityModule.Common;
using OBRETIX.SecurityModule.Server;
using WT.DataBase.Request;

namespace OBRETIX.SecurityModule.WTClient
{
    /// <summary>
    /// Основной модуль безопасности
    /// </summary>
    public class Security : SecureConfigClientModule, ISecurityConfigurator
    {
        #region Private members
        /// <summary>
        /// Null until SecurityConfigurator is first read, then holds the configurator created
        /// there.
        /// </summary>
        private WTSecurityConfigurator _wtSecurityConfigurator;
        #endregion

        #region ISecurityConfigurator
        /// <summary>
        /// Creates the WTSecurityConfigurator once, passing this module, and returns that same
        /// object on every later read, so EditSecurity reuses it across dialogs.
        /// </summary>
        public WTSecurityConfigurator SecurityConfigurator
        {
            get
            {
                if (_wtSecurityConfigurator == null)
                {
                    _wtSecurityConfigurator = new WTSecurityConfigurator(this);
                }
                return _wtSecurityConfigurator;
            }
        }
        #endregion

        #region IClientModule

        /// <summary>
        /// True because DeferredLoad adds the Users and Groups children to Items.
        /// </summary>
        public override Boolean CanHaveChildern
        {
            get { return true; }
        }

        public override string Name
        {
            get { return OBRETIX.SecurityModule.Properties.Resources.Security; }
        }

        public override string NameForShow
        {
            get { return Name; }
        }

        /// <summary>
        /// Runs the base load first, then appends Users before Groups, so the children sit in Items
        /// in that order; each is constructed with this module.
        /// </summary>
        public override void DeferredLoad()
        {
            base.DeferredLoad();

            Users users = new Users(this);
            Items.Add(users as IClientModule);

            Groups roles = new Groups(this);
            Items.Add(roles as IClientModule);
        }

        /// <summary>
        /// Delegates to the shared PermissionInfo so the client module advertises exactly the
        /// actions defined there.
        /// </summary>
        public override IEnumerable<ActionInfo> Actions
        {
            get
            {
                return PermissionInfo.Instance.Actions;
            }
        }

        /// <summary>
        /// Same module Guid as PermissionInfo, so client and server sides report one ID.
        /// </summary>
        public override Guid ID
        {
            get
            {
                return PermissionInfo.Instance.ID;
            }
        }

        #endregion

        /// <summary>
        /// The login of the connected server interface, read on each access rather than cached.
        /// </summary>
        public string CurrentUser
        {
            get
            {
                return this.IServerPC.Login;
            }
        }

        /// <summary>
        /// base.Init runs first, and only then is IServerPC cast; a server without ISecurityHoster
        /// is left untouched, and one that has it gets this module as its SecurityModule.
        /// </summary>
        public override void Init(IModuleHoster iHost, OBRETIX.Tools.DataExchange.IWideTrackServers iServerPC)
        {
            base.Init(iHost, iServerPC);

            ISecurityHoster securityHoster = this.IServerPC as ISecurityHoster;
            if (securityHoster != null)
            {
                securityHoster.SecurityModule = this;
            }
        }

        /// <summary>
        /// Opens the permissions dialog for the given action set; if Initialize returns false no
        /// dialog is shown, and the using block disposes the window in both cases.
        /// </summary>
        public void EditSecurity(ISecurityActions iAction)
        {
            using (PermissionsConfiguratorWindow wnd = new PermissionsConfiguratorWindow())
            {
                if (!wnd.Initialize(this.SecurityConfigurator, iAction))
                    return;
                wnd.ShowDialog();
            }
        }  

        /// <summary>
        /// Sends iData and reports success as a bool, with the server's message in sMessage. func
        /// sees the loaded reply only when the error code equals ErrCodes.NoErrors, so readers
        /// never parse a failed reply. Any exception, from the transport or from func itself,
        /// becomes false with the connection-error text plus the exception message.
        /// </summary>
        bool CheckError(out string sMessage, ISavedData iData, DoRequestDelegete func)
        {
            try
            {
                // Locals captured by the callback carry the server's code and message out of
                // DoRequest; if the callback never runs they keep these starting values.
                int iRes = 0;
                string sError = string.Empty;
                // The error code and message are read from the reply before func is considered.
                ClientQueryTools.DoRequest(this.IServerPC, iData, (IDataLoadTag iLoader) =>
                {
                    iLoader.GetAttribute((int)CommonParameter.ErrorCode, out iRes);
                    iLoader.GetAttribute((int)CommonParameter.ErrorMessage, out sError);

                    if (func != null && iRes == (int)ErrCodes.NoErrors)
                    {
                        func.Invoke(iLoader);
                    }
                });
                // The server's message is passed on whatever the code, so a non-empty message can
                // come back with true.
                sMessage = sError;
                return iRes == (int)ErrCodes.NoErrors;
            }
            catch (Exception ex)
            {
                // Example: an exception with message "timeout" gives the localized
                // connection-error text followed by " (timeout)".
                sMessage = Properties.Resources.ErrorConnectToControlService + " (" + ex.Message + ")";
                return false;
            }
        }

      
        #region ISecurityConfigurator Members

        /// <summary>
        /// Serializes the whole RoleInfo into the request; no reply data is read, so only the flag
        /// and message come back.
        /// </summary>
        public bool AddRole(RoleInfo roleInfo, out string sErrorMsg)
        {
            ISavedData savedData = ClientQueryTools.PrepareRquest(this.IServerPC, (int)QueryIdentifiers.DBQueriesID,
                (int)DbQueriesType.AddRole,
                (IDataSaver iSaver) =>
                {
                    roleInfo.Save(iSaver);
                });

            return CheckError(out sErrorMsg, savedData, null);
        }

        /// <summary>
        /// Writes the role id before the user id under RoleId and UserId; TakeOffUserRole sends the
        /// same pair under its own query type.
        /// </summary>
        public bool AssignUserRole(Guid userID, Guid roleID, out string sMesage)
        {
            ISavedData savedData = ClientQueryTools.PrepareRquest(this.IServerPC,
                                           (int)QueryIdentifiers.DBQueriesID,
                                            (int)DbQueriesType.AssignUserRole,
                                                                   (IDataSaver iSaver) =>
                                                                   {
                                                                       iSaver.WriteAttribute((int)CommonParameter.RoleId, roleID);
                                                                       iSaver.WriteAttribute((int)CommonParameter.UserId, userID);
                                                                   });

            return CheckError(out sMesage, savedData, null);

        }

        /// <summary>
        /// Saves the user with true as Save's second argument, where SetUserInfo passes false;
        /// otherwise the two differ only in query type.
        /// </summary>
        public bool AddUser(UserInfo userInfo, out string sMesage)
        {
            ISavedData savedData = ClientQueryTools.PrepareRquest(this.IServerPC, (int)QueryIdentifiers.DBQueriesID,
                (int)DbQueriesType.AddUser,
                (IDataSaver iSaver) =>
                {
                    userInfo.Save(iSaver, true);
                });

            return CheckError(out sMesage, savedData, null);
        }

        /// <summary>
        /// The user is identified only by its Guid under the generic Identifier attribute, the same
        /// attribute RemoveRole, GetRoleInfo, GetUserInfo and GetUserRolesIds use.
        /// </summary>
        public bool RemoveUser(Guid id, out string sMesage)
        {
            ISavedData savedData = ClientQueryTools.PrepareRquest(this.IServerPC, (int)QueryIdentifiers.DBQueriesID,
                (int)DbQueriesType.RemoveUser,
                (IDataSaver iSaver) =>
                {
                    iSaver.WriteAttribute((int)Ralvatix.WT.Tools.CommonParameter.Identifier, id);
                });

            return CheckError(out sMesage, savedData, null);
        }

        /// <summary>
        /// Sends no parameters; the reader builds one RoleInfo per child tag of the reply.
        /// </summary>
        public bool GetRolesList(out RoleInfo[] roleInfos, out string sMessage)
        {
            ISavedData savedData = ClientQueryTools.PrepareRquest(this.IServerPC, (int)QueryIdentifiers.DBQueriesID,
                (int)DbQueriesType.GetRolesList, null);

            List<RoleInfo> userInfos = new List<RoleInfo>();
            bool b = CheckError(out sMessage, savedData, (IDataLoadTag iLoader) =>
            {
                foreach (IDataLoadTag tag in iLoader.Tags)
                {
                    RoleInfo roleInfo = new RoleInfo();
                    roleInfo.Load(tag);
                    userInfos.Add(roleInfo);
                }
            });

            // On failure the reader never ran, so the out array is empty rather than null; the
            // return value, not the length, tells failure from an empty list.
            roleInfos = userInfos.ToArray();
            return b;
        }

        /// <summary>
        /// Same pattern as GetRolesList with UserInfo; an error yields an empty array and false.
        /// </summary>
        public bool GetUsersList(out UserInfo[] existenceUserInfos, out string sError)
        {
            ISavedData savedData = ClientQueryTools.PrepareRquest(this.IServerPC, (int)QueryIdentifiers.DBQueriesID,
                (int)DbQueriesType.GetUsersList, null);

            List<UserInfo> userInfos = new List<UserInfo>();
            bool b = CheckError(out sError, savedData, (IDataLoadTag iLoader) =>
            {
                foreach (IDataLoadTag tag in iLoader.Tags)
                {
                    UserInfo userInfo = new UserInfo();
                    userInfo.Load(tag);
                    userInfos.Add(userInfo);
                }
            });

            existenceUserInfos = userInfos.ToArray();

            return b;

        }

        /// <summary>
        /// Only the first child tag is loaded, because of the break; any further tags are ignored.
        /// </summary>
        public bool GetRoleInfo(Guid roleID, out RoleInfo roleInfo, out string sError)
        {
            ISavedData savedData = ClientQueryTools.PrepareRquest(this.IServerPC, (int)QueryIdentifiers.DBQueriesID,
                (int)DbQueriesType.GetRoleInfo,
                (IDataSaver iSaver) =>
                {
                    iSaver.WriteAttribute((int)Ralvatix.WT.Tools.CommonParameter.Identifier, roleID);
                });

            RoleInfo roleInfoLocal = new RoleInfo();
            bool b = CheckError(out sError, savedData, (IDataLoadTag iLoader) =>
            {
                foreach (IDataLoadTag tag in iLoader.Tags)
                {
                    roleInfoLocal.Load(tag);
                    break;
                }
            });

            // roleInfo is a new RoleInfo whenever the method returns, never null: after a failed
            // request or a reply with no tags it is the freshly constructed, unloaded object.
            roleInfo = roleInfoLocal;
            return b;
        }

        /// <summary>
        /// Mirrors GetRoleInfo for users: the first tag loads into a fresh UserInfo, which comes
        /// back unloaded if the request fails or the reply has no tags.
        /// </summary>
        public bool GetUserInfo(Guid userID, out UserInfo userInfo, out string sError)
        {
            ISavedData savedData = ClientQueryTools.PrepareRquest(this.IServerPC, (int)QueryIdentifiers.DBQueriesID,
                (int)DbQueriesType.GetUserInfo,
                (IDataSaver iSaver) =>
                {
                    iSaver.WriteAttribute((int)Ralvatix.WT.Tools.CommonParameter.Identifier, userID);
                });

            UserInfo user = new UserInfo();
            bool b = CheckError(out sError, savedData, (IDataLoadTag iLoader) =>
                    {
                        foreach (IDataLoadTag tag in iLoader.Tags)
                        {
                            user.Load(tag);
                            break;
                        }
                    });

            userInfo = user;

            return b;
        }

        public bool GetUserRolesIds(Guid userId, out Guid[] rolesIds, out string sError)
        {
            ISavedData savedData = ClientQueryTools.PrepareRquest(this.IServerPC,
                    (int)QueryIdentifiers.DBQueriesID, (int)DbQueriesType.GetUserRolesId,
                    (IDataSaver iSaver) =>
                    {
                        iSaver.WriteAttribute((int)Ralvatix.WT.Tools.CommonParameter.Identifier, userId);
                    });

            List<Guid> idList = new List<Guid>();
            bool b = CheckError(out sError, savedData, (iLoader) =>
                    {
                        Guid id;
                        foreach (IDataLoadTag tag in iLoader.Tags)
                        {
                            // Each child tag carries one Guid as its value, read directly instead
                            // of through a Load method. Example: a reply with two tags gives a
                            // two-element array.
                            tag.GetValue(out id);
                            idList.Add(id);
                        }
                    });
            rolesIds = idList.ToArray();
            return b;
        }


        /// <summary>
        /// Writes the edited user with false as Save's second argument; AddUser uses true for the
        /// same call.
        /// </summary>
        public bool SetUserInfo(UserInfo userInfo, out string sMesage)
        {
            ISavedData savedData = ClientQueryTools.PrepareRquest(this.IServerPC, (int)QueryIdentifiers.DBQueriesID,
                (int)DbQueriesType.SetUserInfo,
                (IDataSaver iSaver) =>
                {
                    userInfo.Save(iSaver,false);
                });

            return CheckError(out sMesage, savedData, null);
        }

        /// <summary>
        /// Sends the full RoleInfo, as AddRole does, but under the SetRoleInfo query type.
        /// </summary>
        public bool SetRoleInfo(RoleInfo roleInfo, out string sMesage)
        {
            ISavedData savedData = ClientQueryTools.PrepareRquest(this.IServerPC, (int)QueryIdentifiers.DBQueriesID,
                (int)DbQueriesType.SetRoleInfo,
                (IDataSaver iSaver) =>
                {
                    roleInfo.Save(iSaver);
                });

            return CheckError(out sMesage, savedData, null);
        }

        /// <summary>
        /// Only the role Guid is sent, under Identifier.
        /// </summary>
        public bool RemoveRole(Guid roleID, out string sMesage)
        {
            ISavedData savedData = ClientQueryTools.PrepareRquest(this.IServerPC, (int)QueryIdentifiers.DBQueriesID,
                (int)DbQueriesType.RemoveRole,
                (IDataSaver iSaver) =>
                {
                    iSaver.WriteAttribute((int)Ralvatix.WT.Tools.CommonParameter.Identifier, roleID);
                });

            return CheckError(out sMesage, savedData, null);
        }

        /// <summary>
        /// Counterpart of AssignUserRole, with the same RoleId and UserId attributes.
        /// </summary>
        public bool TakeOffUserRole(Guid userID, Guid roleID, out string sMsg)
        {
            ISavedData savedData = ClientQueryTools.PrepareRquest(this.IServerPC, (int)QueryIdentifiers.DBQueriesID,
                        (int)DbQueriesType.TakeOffUserRole,
                                                     (IDataSaver iSaver) =>
                                                     {
                                                         iSaver.WriteAttribute((int)CommonParameter.RoleId, roleID);
                                                         iSaver.WriteAttribute((int)CommonParameter.UserId, userID);
                                                     });
            return CheckError(out sMsg, savedData, null);
        }
        /// <summary>
        /// vObjectID goes out as Identifier; each returned tag becomes a RoleInfo, and failure
        /// leaves the array empty.
        /// </summary>
        public bool GetConfiguratedRolesList(Guid vObjectID, out RoleInfo[] roleInfos, out string sMsg)
        {
            ISavedData savedData = ClientQueryTools.PrepareRquest(this.IServerPC, (int)QueryIdentifiers.DBQueriesID,
                (int)DbQueriesType.GetConfiguratedRolesList,
                (IDataSaver iSaver) =>
                        {
                            iSaver.WriteAttribute((int)CommonParameter.Identifier, vObjectID);
                        });

            List<RoleInfo> roles = new List<RoleInfo>();
            bool b = CheckError(out sMsg, savedData, (IDataLoadTag iLoader) =>
            {
                foreach (IDataLoadTag tag in iLoader.Tags)
                {
                    RoleInfo roleInfo = new RoleInfo();
                    roleInfo.Load(tag);
                    roles.Add(roleInfo);
                }
            });
            roleInfos = roles.ToArray();
            return b;

        }
        /// <summary>
        /// All entries are written one after another into a single request, so one error code and
        /// message cover the whole batch; an empty array sends a request with no entries.
        /// </summary>
        public bool AssignActionPermissions(ActionPermissionInfo[] permissionInfos, out string sMsg)
        {
            ISavedData savedData = ClientQueryTools.PrepareRquest(this.IServerPC, (int)QueryIdentifiers.DBQueriesID,
            (int)DbQueriesType.AssignActionPermissions,
                                      (IDataSaver iSaver) =>
                                      {
                                          foreach (ActionPermissionInfo info in permissionInfos)
                                          {
                                              info.Save(iSaver);
                                          }
                                      });
            return CheckError(out sMsg, savedData, null);
        }
        /// <summary>
        /// Internal, unlike its neighbours. Sends role and object under SecurityRoleId and ObjectId
        /// rather than RoleId and Identifier, and loads one ActionPermissionInfo per reply tag.
        /// </summary>
        internal bool GetRoleActionPermissions(Guid roleID, Guid objectID, out ActionPermissionInfo[] actionPermissionInfos, out string sMsg)
        {
            ISavedData savedData = ClientQueryTools.PrepareRquest(this.IServerPC, (int)QueryIdentifiers.DBQueriesID,
            (int)DbQueriesType.GetRoleActionPermissions,
                                      (IDataSaver iSaver) =>
                                      {
                                          iSaver.WriteAttribute((int)CommonParameter.SecurityRoleId, roleID);
                                          iSaver.WriteAttribute((int)CommonParameter.ObjectId, objectID);

                                      });
            List<ActionPermissionInfo> actions = new List<ActionPermissionInfo>();
            bool b = CheckError(out sMsg, savedData, (IDataLoadTag iLoader) =>
            {
                foreach (IDataLoadTag tag in iLoader.Tags)
                {
                    ActionPermissionInfo actionInfo = new ActionPermissionInfo();
                    actionInfo.Load(tag);
                    actions.Add(actionInfo);
                }
            });
            actionPermissionInfos = actions.ToArray();
            return b;
        }

        /// <summary>
        /// Uses the same batch serialization as AssignActionPermissions; only the query type
        /// differs.
        /// </summary>
        public bool RemoveActionPermissions(ActionPermissionInfo[] permissionInfos, out string sMsg)
        {
            ISavedData savedData = ClientQueryTools.PrepareRquest(this.IServerPC, (int)QueryIdentifiers.DBQueriesID,
            (int)DbQueriesType.RemoveActionPermissions,
                                      (IDataSaver iSaver) =>
                                      {
                                          foreach (ActionPermissionInfo info in permissionInfos)
                                          {
                                              info.Save(iSaver);
                                          }
                                      });
            return CheckError(out sMsg, savedData, null);
        }
        /// <summary>
        /// Takes the same role and object pair as GetRoleActionPermissions, under the same
        /// attributes, and sends no permission list.
        /// </summary>
        public bool RemoveRoleActionPermissions(Guid roleID, Guid objectID, out string sMsg)
        {
            ISavedData savedData = ClientQueryTools.PrepareRquest(this.IServerPC, (int)QueryIdentifiers.DBQueriesID,
            (int)DbQueriesType.RemoveRoleActionPermissions,
                                      (IDataSaver iSaver) =>
                                      {
                                          iSaver.WriteAttribute((int)CommonParameter.SecurityRoleId, roleID);
                                          iSaver.WriteAttribute((int)CommonParameter.ObjectId, objectID);

                                      });
            return CheckError(out sMsg, savedData, null);
        }

        /// <summary>
        /// Shares the SetUserPassword query type with ResetPassword; this variant includes
        /// CurrentPassword, where ResetPassword sends the ResetPassword flag instead.
        /// </summary>
        public bool ChangeUserPassword(Guid vUserID, string oldPassword, string newPassword, out string sMsg)
        {
            ISavedData savedData = ClientQueryTools.PrepareRquest(this.IServerPC, (int)QueryIdentifiers.DBQueriesID,
                        (int)DbQueriesType.SetUserPassword,
                                                     (IDataSaver iSaver) =>
                                                     {
                                                         iSaver.WriteAttribute((int)CommonParameter.SecurityUserId, vUserID);
                                                         iSaver.WriteAttribute((int)CommonParameter.CurrentPassword, oldPassword);
                                                         iSaver.WriteAttribute((int)CommonParameter.NewPassword, newPassword);
                                                     });
            return CheckError(out sMsg, savedData, null);
        }

        public bool ResetPassword(Guid vUserID, string newPassword, out string sMsg)
        {
            ISavedData savedData = ClientQueryTools.PrepareRquest(this.IServerPC, (int)QueryIdentifiers.DBQueriesID,
                        (int)DbQueriesType.SetUserPassword,
                                                     (IDataSaver iSaver) =>
                                                     {
                                                         iSaver.WriteAttribute((int)CommonParameter.SecurityUserId, vUserID);
                                                         // The flag set to true takes the place of
                                                         // CurrentPassword, which this request does not
                                                         // carry.
                                                         iSaver.WriteAttribute((int)CommonParameter.ResetPassword, true);
                                                         iSaver.WriteAttribute((int)CommonParameter.NewPassword, newPassword);
                                                     });
            return CheckError(out sMsg, savedData, null);
        }
        #endregion
    }
}
