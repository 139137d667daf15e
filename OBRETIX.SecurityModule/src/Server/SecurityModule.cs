/*
 * Keeps the server's users, roles and sessions and answers the client requests that manage them.
 * Load rebuilds the three managers from two stores: a configuration store, whose user and role
 * records are told apart by two database IDs, and an OBD store that holds sessions. Initialise
 * instead creates empty managers and seeds one administrator role and one administrator user.
 * ParseRequest reads the interface code, echoes it into the reply, checks the caller's permission,
 * calls the user or role manager, writes any error into the reply and posts an event. The managers
 * exist only after Load or Initialise, so one of them must run before any request, login or
 * permission check.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Ralvatix.WT.Tools;
using WT.Server;
using Ralvatix.TDS.Tools;
using Ralvatix.TDS.Tools.Exceptions;
using OBRETIX.SecurityModule.Common;
using WT.DataBase.Setting;
using Ralvatix.TDS.Tools.ClientServer;
using OBRETIX.SecurityModule.Properties;

namespace OBRETIX.SecurityModule.Server
{
    /// <summary>
    /// Server module that is also registered as a module service with the environment, so other
    /// code can reach it through ISecurityModule for logins, disconnects and permission checks.
    /// </summary>
    public sealed class SecurityModule : ServerModule, ISecurityModule
    {
        /// <summary>
        /// Load passes this key to EnumDBElements to pick the user records out of the shared
        /// security saving module.
        /// </summary>
        public static readonly Guid UsersDbId = new Guid("00000000-0000-0000-0000-111111111111");
        /// <summary>
        /// Load passes this key to the same EnumDBElements call to pick the role records, so users
        /// and roles share one store but stay separate.
        /// </summary>
        public static readonly Guid RoleDbId = new Guid("00000000-0000-0000-0000-222222222222");

        //Неизменяемый шаблонный администратор системы.
        internal static readonly Guid _AdministratorUserID = new Guid("{c012d178-aff8-400d-869f-d5c6bcfef125}");
        /// <summary>
        /// Initialise gives the seeded role this ID, and SecurityCheckUserAction allows every
        /// action to any user who holds it, just as it does for the administrator user ID above.
        /// </summary>
        internal static readonly Guid _AdministratorRoleID = new Guid("{BEDABE99-A593-45c9-BC69-F706195DD612}");

        //Хранилища безопасности
        private RoleManager _Roles;
        /// <summary>
        /// Assigned only in Load or Initialise, as are the role and session managers, so any
        /// request that comes before either of them finds these fields null.
        /// </summary>
        private UserManager _Users;
        /// <summary>
        /// Maps session IDs to user IDs; UserLogin registers sessions, DisconnectSession closes
        /// them and SecurityCheckUserAction resolves the caller through it.
        /// </summary>
        private SessionManager _Sessions;


        //Описание всех смежных свойств компонента.

        public override Guid ID
        {
            // The module's ID is the one reported by the PermissionInfo singleton, so this module
            // and its permission set share one ID.
            get { return PermissionInfo.Instance.ID; }
        }

        public override string Name
        {
            // Display name from resources; PrepareEvent also uses it as the component name on
            // every event the module posts.
            get { return Resources.SecurityManager; }
        }

        public override int RequestID
        {
            get
            {
                // Request code under which the server routes security requests to this module.
                return (int)RequestInterfaces.SECURITY_ID;
            }
        }

        /// <summary>
        /// Only registers the module with the environment; no manager is built here, so Load or
        /// Initialise must follow.
        /// </summary>
        public SecurityModule(ISystemEnviroment enviroment) :
            base(enviroment)
        {
            enviroment.AttachModuleService(this);
        }

        private void LoadFrom(SecuritySavingModule iSavingModule)
        {
        }

        /// <summary>
        /// Загрузка текущих настроек из хранилища конфигурации.
        /// </summary>
        public override void Load(FileDataBaseLoadAccess loader)
        {
            // The as cast yields null if the module found under this ID is not a
            // SecuritySavingModule, and the next line would then throw a NullReferenceException.
            SecuritySavingModule lSaver = loader.GetSavingModuleByID(SecuritySavingModule._id) as SecuritySavingModule;
            // Both managers are built from the same saver and differ only by the database ID. Each
            // one receives this module as its owner.
            _Users = new UserManager(lSaver.EnumDBElements(UsersDbId), this);
            // Nothing is seeded on this path, so the administrator role and user exist only if
            // they were stored earlier.
            _Roles = new RoleManager(lSaver.EnumDBElements(RoleDbId), this);
            // Sessions come from the separate OBD store rather than the configuration store, and
            // the same null rule applies to this cast.
            SecurityOBDSavingModule lOBDSaver = loader.GetOBDSavingModuleByID(SecurityOBDSavingModule._id) as SecurityOBDSavingModule;
            _Sessions = new SessionManager(lOBDSaver.EnumDBElements(), this);
        }

        /// <summary>
        /// Builds a fresh, empty security configuration and seeds it with one system role and one
        /// system user that is bound to that role.
        /// </summary>
        public override void Initialise()
        {
            _Roles = new RoleManager(this);
            _Users = new UserManager(this);
            // An empty tag array, so the session manager starts without sessions.
            _Sessions = new SessionManager(new IDataLoadTag[0], this);

            //Создание и запись аккаунта с администраторскими правами
            RoleInfo lRoleInfo = new RoleInfo();

            // The fixed ID is what gives this role full rights in SecurityCheckUserAction.
            lRoleInfo.ID = _AdministratorRoleID;
            lRoleInfo.Name = Resources.GroupNameAdministrators;
            lRoleInfo.Description = Resources.GroupNameAdministrators_desc;
            // Marks the role as a system role; the managers read this flag, and it is not used in
            // this class.
            lRoleInfo.System = true;

            UserInfo lUserInfo = new UserInfo();
            // The fixed ID is what gives this user full rights in SecurityCheckUserAction,
            // whatever roles it holds.
            lUserInfo.ID = _AdministratorUserID;
            lUserInfo.Login = Resources.UserNameAdministrator;
            lUserInfo.Password = String.Empty;
            lUserInfo.FullName = String.Empty;
            lUserInfo.Description = Resources.UserNameAdministrator_desc;
            lUserInfo.System = true;
            // The account is enabled here; UserLogin rejects users whose Enable flag is false.
            lUserInfo.Enable = true;

            // The role is added before the user and its result is ignored; the assignment below
            // relies on the role already existing.
            _Roles.AddRole(lRoleInfo, SysEnviroment.CurrentCulture);

            // The role is assigned only when AddUser returns OK; with any other result the
            // administrator role is left with no members.
            if (_Users.AddUser(lUserInfo, SysEnviroment.CurrentCulture) == SecurityErrors.OK)
                _Users.AssignUserRole(_AdministratorUserID, _AdministratorRoleID);
        }

        public override ISavingModule GetSavingModule()
        {
            // Returns a new, empty saving module on every call, with the security storage ID and
            // name.
            return new SecuritySavingModule();
        }

        public override IOBDSavingModule GetOBDSavingModule()
        {
            // Returns a new OBD saving module on every call; its ID is the one Load uses to find
            // the session data.
            return new SecurityOBDSavingModule();
        }

        /// <summary>
        /// parse and process request for object
        /// </summary>
        /// <param name="iQuery">current context of query</param>
        /// <param name="iSaver">interface for saving answer</param>
        /// <param name="vUser">user object for checking security restrictions</param>
        public override void ParseRequest(IDataLoadTag iQuery, IDataSaver iSaver, Guid vUser)
        {
            int lInterfaceId;

            // Every request carries its interface code as the CUR_INTERFACE attribute, and that
            // code selects the case below.
            iQuery.GetAttribute((int)DataTags.CUR_INTERFACE, out lInterfaceId);

            // The code is echoed into the reply before any case runs, so even an unknown or
            // refused request gets a reply that names it.
            if (iSaver != null)
                iSaver.WriteAttribute((int)DataTags.CUR_INTERFACE, lInterfaceId);

            // Each managing case calls TestPermission with the caller's ID and the saver and does
            // nothing more if the check fails. Codes that are not listed reach the default case
            // and return.
            switch ((RequestInterfaces)lInterfaceId)
            {
                case RequestInterfaces.SECURITY_ADD_USER:
                    #region Вводит в систему нового пользователя
                    // Adding, removing or editing users, and assigning or taking away their roles,
                    // all need the same permission.
                    if (TestPermission(PermissionInfo.AddRemoveEditUsers, vUser, iSaver))
                    {
                        UserInfo lUserInfo = new UserInfo();

                        // Every child tagged USER is loaded into the same object in turn, and
                        // children with other tags are skipped.
                        foreach (IDataLoadTag lChild in iQuery.Tags)
                            if (lChild.Name == (int)DataTags.USER)
                                lUserInfo.Load(lChild);

                        SecurityErrors lError = _Users.AddUser(lUserInfo, SysEnviroment.CurrentCulture);

                        // The event is prepared whatever the result, so both a successful and a
                        // failed add are logged under the caller's ID.
                        SEventInfo lEvent = PrepareEvent(vUser);

                        if (lError != SecurityErrors.OK)
                        {
                            // The error text is formatted once and used both as the event text and
                            // as the reply's ERR_DESCRIPTION.
                            lEvent.Text = String.Format(Resources.err_AddUser, lUserInfo.Login, SecurityErrorsToString.GetText(lError));

                            if (iSaver != null)
                            {
                                iSaver.WriteAttribute((int)DataTags.ERR_CODE, (int)lError);
                                iSaver.WriteAttribute((int)DataTags.ERR_DESCRIPTION, lEvent.Text);
                            }
                        }
                        else
                            lEvent.Text = String.Format(Resources.ok_AddUser, lUserInfo.Login);

                        // Posted whether or not the saver is null, so the log is written even when
                        // no reply is sent.
                        SysEnviroment.Message(lEvent);
                    }
                    #endregion
                    break;

                case RequestInterfaces.SECURITY_GET_USERS_LIST:
                    #region Запрашивает список пользователей системы
                    // The list is written only when the check passes and a saver exists; each user
                    // is saved straight into the reply.
                    if (TestPermission(PermissionInfo.ViewUsersList, vUser, iSaver) && iSaver != null)
                        foreach (UserInfo lUInfo in _Users.UsersList)
                            lUInfo.Save(iSaver, false);
                    #endregion
                    break;

                case RequestInterfaces.SECURITY_REMOVE_USER:
                    #region Удаление указанного пользователя из системы
                    if (TestPermission(PermissionInfo.AddRemoveEditUsers, vUser, iSaver))
                    {
                        UserInfo lUserInfo;
                        Guid lUserID;

                        iQuery.GetAttribute((int)DataTags.OBJECT_ID, out lUserID);
                        // The user is read before removal only to get the login for the event
                        // text, and the result of this call is not checked.
                        _Users.GetUserInfo(lUserID, out lUserInfo);

                        SecurityErrors lError = _Users.RemoveUser(lUserID);

                        SEventInfo lEvent = PrepareEvent(vUser);

                        if (lError != SecurityErrors.OK)
                        {
                            lEvent.Text = String.Format(Resources.err_RemoveUser, lUserInfo.Login, SecurityErrorsToString.GetText(lError));

                            if (iSaver != null)
                            {
                                iSaver.WriteAttribute((int)DataTags.ERR_CODE, (int)lError);
                                iSaver.WriteAttribute((int)DataTags.ERR_DESCRIPTION, lEvent.Text);
                            }
                        }
                        else
                            lEvent.Text = String.Format(Resources.ok_RemoveUser, lUserInfo.Login);

                        SysEnviroment.Message(lEvent);
                    }
                    #endregion
                    break;

                case RequestInterfaces.SECURITY_GET_USER_INFO:
                    #region Запрашивает информацию об указанном пользователе
                    // Read-only lookup: it sends no event, and on failure it writes the plain
                    // error text instead of a formatted message.
                    if (TestPermission(PermissionInfo.ViewUsersList, vUser, iSaver) && iSaver != null)
                    {
                        UserInfo lUserInfo;
                        Guid lUserID;
                        SecurityErrors lError;

                        iQuery.GetAttribute((int)DataTags.OBJECT_ID, out lUserID);
                        lError = _Users.GetUserInfo(lUserID, out lUserInfo);

                        if (lError != SecurityErrors.OK)
                        {
                            iSaver.WriteAttribute((int)DataTags.ERR_CODE, (int)lError);
                            iSaver.WriteAttribute((int)DataTags.ERR_DESCRIPTION, SecurityErrorsToString.GetText(lError));
                        }
                        else
                            lUserInfo.Save(iSaver, false);
                    }
                    #endregion
                    break;

                case RequestInterfaces.SECURITY_SET_USER_INFO:
                    #region Устанавливает новые параметры для указанного пользователя
                    if (TestPermission(PermissionInfo.AddRemoveEditUsers, vUser, iSaver))
                    {
                        UserInfo lUserInfo = new UserInfo();

                        foreach (IDataLoadTag lChild in iQuery.Tags)
                            if (lChild.Name == (int)DataTags.USER)
                                lUserInfo.Load(lChild);

                        // The info is passed by ref, so the login in the event text is the one the
                        // manager leaves in the object after the call.
                        SecurityErrors lError = _Users.SetUserInfo(ref lUserInfo, SysEnviroment.CurrentCulture);

                        SEventInfo lEvent = PrepareEvent(vUser);

                        if (lError != SecurityErrors.OK)
                        {
                            lEvent.Text = String.Format(Resources.err_SetUser, lUserInfo.Login,
                                                        SecurityErrorsToString.GetText(lError));

                            if (iSaver != null)
                            {
                                iSaver.WriteAttribute((int)DataTags.ERR_CODE, (int)lError);
                                iSaver.WriteAttribute((int)DataTags.ERR_DESCRIPTION, lEvent.Text);
                            }
                        }
                        else
                            lEvent.Text = String.Format(Resources.ok_SetUser, lUserInfo.Login);

                        SysEnviroment.Message(lEvent);
                    }
                    #endregion
                    break;

                case RequestInterfaces.SECURITY_SET_USER_PASSWORD:
                    #region Устанавливает новый пароль пользователя
                    // A password change has its own permission, separate from the right to edit
                    // users.
                    if (TestPermission(PermissionInfo.ResetUsersPasswords, vUser, iSaver))
                    {
                        Guid lUserID;
                        String lOldPassword;
                        String lNewPassword;
                        Boolean lAllowEmptyPassword;
                        // The user is named here by the USER_ID tag, not by OBJECT_ID as in the
                        // other user cases.
                        iQuery.GetAttribute((int)DataTags.USER_ID, out lUserID);
                        iQuery.GetAttribute((int)DataTags.PASSWORD, out lNewPassword);

                        iQuery.GetAttribute((int)DataTags.OLD_PASSWORD, out lOldPassword);
                        // The flag is passed on unchanged; ChangeUserPassword decides what to do
                        // with an empty new password.
                        iQuery.GetAttribute((int)DataTags.ALLOWEMPTYPASSWORD, out lAllowEmptyPassword);

                        SecurityErrors lError = _Users.ChangeUserPassword(lUserID, lOldPassword, lNewPassword, lAllowEmptyPassword);

                        SEventInfo lEvent = PrepareEvent(vUser);

                        if (lError != SecurityErrors.OK)
                        {
                            lEvent.Text = String.Format(Resources.err_Password, SecurityErrorsToString.GetText(lError));

                            if (iSaver != null)
                            {
                                iSaver.WriteAttribute((int)DataTags.ERR_CODE, (int)lError);
                                iSaver.WriteAttribute((int)DataTags.ERR_DESCRIPTION, lEvent.Text);
                            }
                        }
                        else
                        {
                            UserInfo lUserInfo;

                            // The login is looked up only on success, to name the user in the
                            // event text.
                            _Users.GetUserInfo(lUserID, out lUserInfo);
                            lEvent.Text = String.Format(Resources.ok_Password, lUserInfo.Login);
                        }

                        SysEnviroment.Message(lEvent);
                    }
                    #endregion
                    break;

                case RequestInterfaces.SECURITY_GET_USER_ROLES:
                    #region Выдает ID ролей, насвзначенных указанному пользователю
                    // Listing a user's roles needs the right to view groups, not the right to view
                    // users.
                    if (TestPermission(PermissionInfo.ViewGroupsList, vUser, iSaver))
                    {
                        Guid lUserID;
                        IList<Guid> lResults;

                        iQuery.GetAttribute((int)DataTags.OBJECT_ID, out lUserID);
                        SecurityErrors lError = _Users.GetUserRoles(lUserID, out lResults);

                        if (iSaver != null)
                        {
                            if (lError != SecurityErrors.OK)
                            {
                                iSaver.WriteAttribute((int)DataTags.ERR_CODE, (int)lError);
                                iSaver.WriteAttribute((int)DataTags.ERR_DESCRIPTION, SecurityErrorsToString.GetText(lError));
                            }
                            else
                            {
                                // Each role ID is written as its own ROLE_ID element; a user with
                                // no roles gives a reply with no such elements.
                                foreach (Guid lRoleID in lResults)
                                    iSaver.WriteElementString((int)DataTags.ROLE_ID, lRoleID);
                            }
                        }
                    }
                    #endregion
                    break;

                case RequestInterfaces.SECURITY_GET_ROLE_LIST:
                    #region Выдает перечень ролей системы
                    if (TestPermission(PermissionInfo.ViewGroupsList, vUser, iSaver) && iSaver != null)
                    {
                        // Each role saves itself into the reply, with no extra wrapper written
                        // here.
                        foreach (RoleInfo lRInfo in _Roles.RoleList)
                            lRInfo.Save(iSaver);
                    }
                    #endregion
                    break;

                case RequestInterfaces.SECURITY_ADD_ROLE:
                    #region Добавляет в систему новую роль
                    if (TestPermission(PermissionInfo.AddRemoveEditGroups, vUser, iSaver))
                    {
                        RoleInfo lRoleInfo = new RoleInfo();

                        // Only the first child tagged ROLE_ID is loaded, because of the break; any
                        // later ones are ignored.
                        foreach (IDataLoadTag lChild in iQuery.Tags)
                            if (lChild.Name == (int)DataTags.ROLE_ID)
                            {
                                lRoleInfo.Load(lChild);
                                break;
                            }

                        SecurityErrors lError = _Roles.AddRole(lRoleInfo, SysEnviroment.CurrentCulture);

                        SEventInfo lEvent = PrepareEvent(vUser);

                        if (lError != SecurityErrors.OK)
                        {
                            lEvent.Text = String.Format(Resources.err_AddGroup, lRoleInfo.Name, SecurityErrorsToString.GetText(lError));

                            if (iSaver != null)
                            {
                                iSaver.WriteAttribute((int)DataTags.ERR_CODE, (int)lError);
                                iSaver.WriteAttribute((int)DataTags.ERR_DESCRIPTION, lEvent.Text);
                            }
                        }
                        else
                            lEvent.Text = String.Format(Resources.ok_AddGroup, lRoleInfo.Name);

                        SysEnviroment.Message(lEvent);
                    }
                    #endregion
                    break;

                case RequestInterfaces.SECURITY_GET_ROLE_INFO:
                    #region Запрашивает информацию об указанной роли
                    if (TestPermission(PermissionInfo.ViewGroupsList, vUser, iSaver))
                    {
                        Guid lRoleID;
                        RoleInfo lRoleInfo;

                        iQuery.GetAttribute((int)DataTags.OBJECT_ID, out lRoleID);
                        // On failure the reply gets only the error code and text, and no event is
                        // posted.
                        SecurityErrors lError = _Roles.GetRole(lRoleID, out lRoleInfo);

                        if (iSaver != null)
                        {
                            if (lError != SecurityErrors.OK)
                            {
                                iSaver.WriteAttribute((int)DataTags.ERR_CODE, (int)lError);
                                iSaver.WriteAttribute((int)DataTags.ERR_DESCRIPTION, SecurityErrorsToString.GetText(lError));
                            }
                            else
                                lRoleInfo.Save(iSaver);
                        }
                    }
                    #endregion
                    break;

                case RequestInterfaces.SECURITY_SET_ROLE:
                    #region Устанавливает новые параметры для указанной роли
                    if (TestPermission(PermissionInfo.AddRemoveEditGroups, vUser, iSaver))
                    {
                        RoleInfo lRoleInfo = new RoleInfo();

                        foreach (IDataLoadTag lChild in iQuery.Tags)
                            if (lChild.Name == (int)DataTags.ROLE_ID)
                            {
                                lRoleInfo.Load(lChild);
                                break;
                            }

                        // The ref call may replace the object, so the name in the event text is
                        // taken after it.
                        SecurityErrors lError = _Roles.SetRole(ref lRoleInfo, SysEnviroment.CurrentCulture);

                        SEventInfo lEvent = PrepareEvent(vUser);

                        if (lError != SecurityErrors.OK)
                        {
                            lEvent.Text = String.Format(Resources.err_SetRole, lRoleInfo.Name,
                                                        SecurityErrorsToString.GetText(lError));

                            if (iSaver != null)
                            {
                                iSaver.WriteAttribute((int)DataTags.ERR_CODE, (int)lError);
                                iSaver.WriteAttribute((int)DataTags.ERR_DESCRIPTION, lEvent.Text);
                            }
                        }
                        else
                            lEvent.Text = String.Format(Resources.ok_SetRole, lRoleInfo.Name);

                        SysEnviroment.Message(lEvent);
                    }
                    #endregion
                    break;

                case RequestInterfaces.SECURITY_REMOVE_ROLE:
                    #region Удаляет указанную роль из системы
                    if (TestPermission(PermissionInfo.AddRemoveEditGroups, vUser, iSaver))
                    {
                        RoleInfo lRoleInfo;
                        Guid lRoleID;

                        iQuery.GetAttribute((int)DataTags.OBJECT_ID, out lRoleID);
                        // The role is read before RemoveRole only so its name can appear in the
                        // event text, and the result of this call is ignored.
                        _Roles.GetRole(lRoleID, out lRoleInfo);
                        SecurityErrors lError = _Roles.RemoveRole(lRoleID);

                        SEventInfo lEvent = PrepareEvent(vUser);

                        if (lError != SecurityErrors.OK)
                        {
                            lEvent.Text = String.Format(Resources.err_RemoveRole, lRoleInfo.Name,
                                                        SecurityErrorsToString.GetText(lError));

                            if (iSaver != null)
                            {
                                iSaver.WriteAttribute((int)DataTags.ERR_CODE, (int)lError);
                                iSaver.WriteAttribute((int)DataTags.ERR_DESCRIPTION, lEvent.Text);
                            }
                        }
                        else
                            lEvent.Text = String.Format(Resources.ok_RemoveRole, lRoleInfo.Name);

                        SysEnviroment.Message(lEvent);
                    }
                    #endregion
                    break;

                case RequestInterfaces.SECURITY_ASSIGN_USER_ROLE:
                    #region Присваивает указанному пользователю указанную роль
                    if (TestPermission(PermissionInfo.AddRemoveEditUsers, vUser, iSaver))
                    {
                        Guid lRoleID;
                        Guid lUserID;

                        // The role is read from the ROLE_ID attribute and the user from the USER
                        // attribute.
                        iQuery.GetAttribute((int)DataTags.ROLE_ID, out lRoleID);
                        iQuery.GetAttribute((int)DataTags.USER, out lUserID);

                        RoleInfo lRoleInfo;
                        SecurityErrors lError;
                        // Looking up the role first means an unknown role stops the request before
                        // AssignUserRole runs, and the role lookup error is reported instead.
                        lError = _Roles.GetRole(lRoleID, out lRoleInfo);//Для получения названия

                        if (lError == SecurityErrors.OK)
                            lError = _Users.AssignUserRole(lUserID, lRoleID);

                        SEventInfo lEvent = PrepareEvent(vUser);

                        if (lError != SecurityErrors.OK)
                        {
                            lEvent.Text = String.Format(Resources.err_AssignUserRole, SecurityErrorsToString.GetText(lError));

                            if (iSaver != null)
                            {
                                iSaver.WriteAttribute((int)DataTags.ERR_CODE, (int)lError);
                                iSaver.WriteAttribute((int)DataTags.ERR_DESCRIPTION, lEvent.Text);
                            }
                        }
                        else
                        {
                            UserInfo lUserInfo;

                            _Users.GetUserInfo(lUserID, out lUserInfo);
                            // The message names both the user's login and the role name fetched
                            // above.
                            lEvent.Text = String.Format(Resources.ok_AssignUserRole, lUserInfo.Login, lRoleInfo.Name);
                        }

                        SysEnviroment.Message(lEvent);
                    }
                    #endregion
                    break;

                case RequestInterfaces.SECURITY_TAKEOFF_USER_ROLE:
                    #region Отбирает у пользователя указанную роль
                    if (TestPermission(PermissionInfo.AddRemoveEditUsers, vUser, iSaver))
                    {
                        Guid lRoleID;
                        Guid lUserID;

                        iQuery.GetAttribute((int)DataTags.ROLE_ID, out lRoleID);
                        iQuery.GetAttribute((int)DataTags.USER, out lUserID);

                        RoleInfo lRoleInfo;
                        SecurityErrors lError;
                        // Same order as for assignment: an unknown role ends the request before
                        // TakeOffUserRole is called.
                        lError = _Roles.GetRole(lRoleID, out lRoleInfo);//Для получения названия
                        if (lError == SecurityErrors.OK)
                            lError = _Users.TakeOffUserRole(lUserID, lRoleID);

                        SEventInfo lEvent = PrepareEvent(vUser);

                        if (lError != SecurityErrors.OK)
                        {
                            lEvent.Text = String.Format(Resources.err_TakeOffUserRole, SecurityErrorsToString.GetText(lError));

                            if (iSaver != null)
                            {
                                iSaver.WriteAttribute((int)DataTags.ERR_CODE, (int)lError);
                                iSaver.WriteAttribute((int)DataTags.ERR_DESCRIPTION, lEvent.Text);
                            }
                        }
                        else
                        {
                            UserInfo lUserInfo;

                            _Users.GetUserInfo(lUserID, out lUserInfo);
                            lEvent.Text = String.Format(Resources.ok_TakeOffUserRole, lUserInfo.Login, lRoleInfo.Name);
                        }

                        SysEnviroment.Message(lEvent);
                    }
                    #endregion
                    break;

                case RequestInterfaces.SECURITY_GET_USER_CONFIG_ROLES:
                    #region Текущие разрешения доступа пользователю
                    if (TestPermission(PermissionInfo.ViewGroupsList, vUser, iSaver))
                    {
                        Guid lUserID;

                        iQuery.GetAttribute((int)DataTags.OBJECT_ID, out lUserID);

                        List<RoleInfo> lResults = new List<RoleInfo>();
                        // The role manager fills the list, and no error code is ever written for
                        // this request, so the reply may simply be empty.
                        _Roles.GetConfiguratedRoles(lUserID, lResults);

                        if (iSaver != null)
                        {
                            foreach (RoleInfo lInfo in lResults)
                                lInfo.Save(iSaver);
                        }
                    }
                    #endregion
                    break;

                case RequestInterfaces.SECURITY_ASSIGN_ROLE_PERMISSIONS:
                    #region Разрешение доступа к группе действий

                    // Changing action permissions needs its own access right, separate from
                    // editing roles.
                    if (TestPermission(PermissionInfo.AddRemoveEditAccess, vUser, iSaver))
                    {
                        List<ActionPermissionInfo> lInfos = new List<ActionPermissionInfo>();

                        // Every child is parsed as an ActionPermissionInfo whatever its tag, so
                        // the query must contain only permission entries.
                        foreach (IDataLoadTag lChild in iQuery.Tags)
                        {
                            ActionPermissionInfo lInfo = new ActionPermissionInfo();
                            lInfo.Load(lChild);

                            lInfos.Add(lInfo);
                        }

                        Int32 lAssignCount;
                        // lAssignCount reports how many permissions were actually assigned and
                        // decides below whether a success event is posted.
                        SecurityErrors lError = _Roles.AssignActionPermissions(lInfos, out lAssignCount);

                        SEventInfo lEvent = PrepareEvent(vUser);

                        if (lError != SecurityErrors.OK)
                        {
                            lEvent.Text = String.Format(Resources.err_AssignActionPermissions, SecurityErrorsToString.GetText(lError));

                            if (iSaver != null)
                            {
                                iSaver.WriteAttribute((int)DataTags.ERR_CODE, (int)lError);
                                iSaver.WriteAttribute((int)DataTags.ERR_DESCRIPTION, lEvent.Text);
                            }

                            SysEnviroment.Message(lEvent);
                        }
                        else if (lAssignCount > 0)
                        {
                            // Reached only on OK with a count above zero. With OK and a count of 0
                            // no event is posted and no error is written, so a request that
                            // changed nothing leaves no log entry.
                            lEvent.Text = Resources.ok_AssignActionPermissions;

                            SysEnviroment.Message(lEvent);
                        }
                    }
                    #endregion
                    break;

                case RequestInterfaces.SECURITY_REMOVE_ROLE_PERMISSIONS:
                    #region Возвращает запрещение доступа к группе действий

                    if (TestPermission(PermissionInfo.AddRemoveEditAccess, vUser, iSaver))
                    {
                        List<ActionPermissionInfo> lInfos = new List<ActionPermissionInfo>();

                        // As in the assign case, every child of the query is read as a permission
                        // entry.
                        foreach (IDataLoadTag lChild in iQuery.Tags)
                        {
                            ActionPermissionInfo lInfo = new ActionPermissionInfo();
                            lInfo.Load(lChild);

                            lInfos.Add(lInfo);
                        }

                        SecurityErrors lError = _Roles.RemoveActionPermissions(lInfos);

                        SEventInfo lEvent = PrepareEvent(vUser);

                        if (lError != SecurityErrors.OK)
                        {
                            lEvent.Text = String.Format(Resources.err_AssignActionPermissions, SecurityErrorsToString.GetText(lError));

                            if (iSaver != null)
                            {
                                iSaver.WriteAttribute((int)DataTags.ERR_CODE, (int)lError);
                                iSaver.WriteAttribute((int)DataTags.ERR_DESCRIPTION, lEvent.Text);
                            }
                        }
                        else
                            lEvent.Text = Resources.ok_RemoveActionPermissions;

                        // Unlike the assign case, an event is posted on both success and failure.
                        SysEnviroment.Message(lEvent);
                    }
                    #endregion
                    break;
                case RequestInterfaces.SECURITY_REMOVE_ROLE_ACTION_PERMISSIONS:
                    #region Возвращает запрещение доступа указанного действия группы
                    if (TestPermission(PermissionInfo.AddRemoveEditAccess, vUser, iSaver))
                    {
                        Guid lActionGroupID;
                        Guid lRoleID;

                        // The role and action group come from their own attributes and not from
                        // child tags.
                        iQuery.GetAttribute((int)DataTags.PERMISSION_ROLE_ID, out lRoleID);
                        iQuery.GetAttribute((int)DataTags.ACTION_GROUP_ID, out lActionGroupID);

                        SecurityErrors lError = _Roles.RemoveRoleActionPermissions(lRoleID, lActionGroupID);

                        SEventInfo lEvent = PrepareEvent(vUser);

                        if (lError != SecurityErrors.OK)
                        {
                            lEvent.Text = String.Format(Resources.err_AssignActionPermissions, SecurityErrorsToString.GetText(lError));

                            if (iSaver != null)
                            {
                                iSaver.WriteAttribute((int)DataTags.ERR_CODE, (int)lError);
                                iSaver.WriteAttribute((int)DataTags.ERR_DESCRIPTION, lEvent.Text);
                            }
                        }
                        else
                            lEvent.Text = Resources.ok_RemoveRoleActionPermissions;

                        SysEnviroment.Message(lEvent);
                    }
                    #endregion
                    break;

                case RequestInterfaces.SECURITY_GET_ROLE_ACTION_PERMISSIONS:
                    #region Запрос доступа к группе действий

                    if (TestPermission(PermissionInfo.ViewGroupsList, vUser, iSaver))
                    {
                        Guid lRoleID;
                        Guid lActionGroupID;

                        iQuery.GetAttribute((int)DataTags.PERMISSION_ROLE_ID, out lRoleID);
                        iQuery.GetAttribute((int)DataTags.ACTION_GROUP_ID, out lActionGroupID);

                        List<ActionPermissionInfo> lResults = new List<ActionPermissionInfo>();

                        // The manager fills lResults, and on success each entry is saved into the
                        // reply in turn.
                        SecurityErrors lError = _Roles.GetRoleActionPermissions(lRoleID, lActionGroupID, lResults);

                        if (iSaver != null)
                        {
                            if (lError != SecurityErrors.OK)
                            {
                                iSaver.WriteAttribute((int)DataTags.ERR_CODE, (int)lError);
                                iSaver.WriteAttribute((int)DataTags.ERR_DESCRIPTION, SecurityErrorsToString.GetText(lError));
                            }
                            else
                            {
                                foreach (ActionPermissionInfo lInfo in lResults)
                                    lInfo.Save(iSaver);
                            }
                        }
                    }
                    #endregion
                    break;

                // No TestPermission call is made here, because the caller has no session yet; the
                // client type decides what happens.
                case RequestInterfaces.SECURITY_START_WORK://Вход в систему [login, password, PCID] => [ID, Error info]
                    #region Вход пользователя в систему
                    Int32 lClientType;
                    iQuery.GetAttribute((int)DataTags.CLIENT_TYPE, out lClientType);
                    switch ((EClientTypes)lClientType)
                    {
                        // A server client type is accepted and gets nothing beyond the echoed
                        // interface code.
                        case EClientTypes.Server:
                            break;

                        case EClientTypes.Client:
                            {
                                String lLogin;
                                String lPassword;
                                String lPCID;

                                iQuery.GetAttribute((int)DataTags.USER_LOGIN, out lLogin);
                                iQuery.GetAttribute((int)DataTags.PASSWORD, out lPassword);
                                iQuery.GetAttribute((int)DataTags.PCID, out lPCID);

                                Guid lID;
                                String lError;

                                // UserLogin returns 0 on success, and any other value is an error
                                // code; the session ID comes back through lID.
                                Int32 lResult = UserLogin(lLogin, lPassword, lPCID, out lID, out lError);

                                // The session ID is written even on failure, when it is
                                // Guid.Empty, so the client always finds this attribute.
                                iSaver.WriteAttribute((int)DataTags.USER_SESSION_ID, lID);

                                if (lResult != 0)
                                {
                                    iSaver.WriteAttribute((int)DataTags.ERR_CODE, lResult);
                                    iSaver.WriteAttribute((int)DataTags.ERR_DESCRIPTION, lError);
                                }
                            }
                            break;

                        // Closes the session named in the query; DisconnectSession does the
                        // logging.
                        case EClientTypes.Disconnect:
                            {
                                Guid lSession;
                                iQuery.GetAttribute((int)DataTags.USER_SESSION_ID, out lSession);

                                DisconnectSession(lSession);
                            }
                            break;

                        default:
                            // Any other client type raises AccessDeniedException instead of
                            // writing an error into the reply.
                            throw new AccessDeniedException();
                    }
                    #endregion
                    break;

                // These three codes are accepted, but the reply holds only the echoed interface
                // code.
                case RequestInterfaces.SECURITY_CAN_DESCRIBE_HELP:
                    break;

                case RequestInterfaces.SECURITY_DESCRIBE_WHAT_CAN:
                    break;

                case RequestInterfaces.SECURITY_DESCRIBE_WHAT_ACL:
                    break;

                default:
                    // Unknown codes end the method; the reply then holds only the echoed interface
                    // code.
                    return;
            }
        }

        /// <summary>
        /// Подготовка события
        /// </summary>
        /// <param name="vUser">ID пользователя или пустой</param>
        /// <returns>уже готовый SEventInfo с наполненным полем SessionID [для дальнейшего формирования текста]</returns>
        internal static SEventInfo PrepareEvent(Guid vUser)
        {
            // Fills every event field except Text and stamps the time in UTC, so callers only need
            // to set the text before posting the event.
            SEventInfo lEvent = new SEventInfo();
            lEvent.ProjectName = String.Empty;
            lEvent.AppName = String.Empty;
            lEvent.DateTime = DateTime.UtcNow;
            // The value given as vUser is stored as the session ID; the login and disconnect paths
            // pass Guid.Empty.
            lEvent.SessionID = vUser;
            lEvent.CompName = Resources.SecurityManager;
            lEvent.CompStructUnitName = String.Empty;
            // Every event from this module, failures included, is posted as Informational.
            lEvent.Serious = EventSerious.Informational;
            return lEvent;
        }

        /// <summary>
        /// Gives other classes in the assembly access to the role manager; it returns null before
        /// Load or Initialise.
        /// </summary>
        internal RoleManager Roles
        {
            get { return _Roles; }
        }

        /// <summary>
        /// Gives other classes in the assembly access to the user manager; it returns null before
        /// Load or Initialise.
        /// </summary>
        internal UserManager Users
        {
            get { return _Users; }
        }


        /// <summary>
        /// Метод осуществляет вход пользователя в систему по заданным login и password.
        /// Здесь же происходит регистрация события входа.
        /// </summary>
        /// <param name="sLogin">Логин</param>
        /// <param name="sPassword">Пароль</param>
        /// <param name="sPCID">PC ID, с которого вошел пользователь</param>
        /// <param name="vID">ID сессии</param>
        /// <param name="sError">информация об ошибке</param>
        /// <remarks>Возвращаемый int означает код ошибки. Если 0 - успешное выполнение. Иначе код ошибки</remarks>
        public Int32 UserLogin(String sLogin, String sPassword, String sPCID, out Guid vID, out String sError)
        {
            UserInfo lInfo;
            // Login events carry an empty session ID, because no session exists yet when the event
            // is prepared.
            SEventInfo vEvent = PrepareEvent(Guid.Empty);
            // A user must both be found by login and password and be enabled; a disabled user
            // takes the same path as a wrong password.
            if (_Users.FindUser(sLogin, sPassword, out lInfo) && lInfo.Enable)
            {
                SessionInfo lSession;
                // The session manager opens the session and supplies the message, which becomes
                // both the event text and sError, on success and on failure alike.
                SecurityErrors lError = _Sessions.RegisterUser(lInfo, sPCID, out lSession, out sError);
                vEvent.Text = sError;
                // lSession is used only when registration returns OK; otherwise the caller gets
                // Guid.Empty.
                vID = lError == SecurityErrors.OK ? lSession.ID : Guid.Empty;
                SysEnviroment.Message(vEvent);
                // The SecurityErrors value is returned as an integer, and ParseRequest treats any
                // nonzero result as an error.
                return (Int32)lError;
            }
            else
            {
                // The failure event names the login and PC ID that were tried.
                vEvent.Text = String.Format(Resources.err_UserLogin, sLogin, sPCID);
                SysEnviroment.Message(vEvent);
            }

            vID = Guid.Empty;
            sError = Resources.UserPasswordInvalid;
            // Not found and disabled both return 1, with the same invalid-password text, so the
            // caller cannot tell the two apart.
            return 1;
        }

        /// <summary>
        /// Закрывает сессию по указанному ID.
        /// </summary>
        /// <param name="session">Идентификатор сессии.</param>
        public void DisconnectSession(Guid session)
        {
            // The user ID is read before the session is closed, so the user can still be named in
            // the event.
            Guid lID = _Sessions.GetUserIDForSession(session);

            SecurityErrors lError = _Sessions.CloseSessions(session);

            String lCloseMessage = String.Empty;

            if (lError != SecurityErrors.OK)
                lCloseMessage = String.Format(Resources.err_CloseSessions, SecurityErrorsToString.GetText(SecurityErrors.SessionNotFound));

            UserInfo lInfo;
            // An empty user ID ends the method here, so a session with no known user posts no
            // event, even if closing it failed.
            if (lID == Guid.Empty)
                return;

            // When the user is found, the success text replaces any failure text set above.
            if (_Users.GetUserInfo(lID, out lInfo) == SecurityErrors.OK)
                lCloseMessage = String.Format(Resources.ok_CloseSessions, lInfo.Login);

            SEventInfo lEvent = PrepareEvent(Guid.Empty);
            lEvent.Text = lCloseMessage;

            SysEnviroment.Message(lEvent);
        }

        /// <summary>
        /// Методом проверяется наличие прав у заданного пользователя опираясь на заданный сформированный ключ.
        /// Обращение к этому методу далжно происходить с позиции однократного входа в группу команд.
        /// </summary>
        /// <param name="vObject">Объект, касательно которго сделан запрос.</param>
        /// <param name="vActionID">Код действия-запроса.</param>
        /// <param name="vSessionID">Идентификатор текущей сессии будучи пользователем, действующим.</param>
        /// <returns>Булево означающее наличие прав.</returns>
        public Boolean SecurityCheckUserAction(Guid vObject, Guid vActionID, Guid vSessionID, Boolean isRegisterViolation)
        {
            // An unknown session gives Guid.Empty, and the method then falls through to return
            // false.
            Guid lUserID = _Sessions.GetUserIDForSession(vSessionID);

            IList<Guid> lRoles;

            if (lUserID != Guid.Empty)
            {
                // The fixed administrator user passes every check without a role lookup.
                if (lUserID == _AdministratorUserID)
                    return true;

                // The result of GetUserRoles is not checked; the loop below reads lRoles directly.
                _Users.GetUserRoles(lUserID, out lRoles);

                // Holding the administrator role also grants every action.
                if (lRoles.Contains(_AdministratorRoleID))
                    return true;

                // One granting role is enough. For example, with roles A and B where only B allows
                // the action on vObject, the check fails for A and returns true at B.
                foreach (Guid lRID in lRoles)
                    if (_Roles.CheckRoleActionPermissions(lRID, vObject, vActionID))
                        return true;
            }
            return false;
        }

        public Boolean RegisterSecurityActions(Ralvatix.TDS.Tools.Security.ISecurityActions pActions)
        {
            // The whole action set is handed to the role manager, and the method returns true
            // whatever the outcome.
            _Roles.CheckedObjectInsert(pActions);

            return true;
        }

        public override IEnumerable<Ralvatix.TDS.Tools.Security.ActionInfo> Actions
        {
            // The module's own actions come from the same PermissionInfo singleton that supplies
            // its ID.
            get { return PermissionInfo.Instance.Actions; }
        }
    }
}
