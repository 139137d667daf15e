// Stand-in for the request protocol of the WideTrack server and its control service (neither is in the
// repository): module ids, request kinds and the attribute ids of a request element. Attribute ids are
// names of Ralvatix.WT.Tools.EDefault, so BIN and XML packets both carry them.
using Ralvatix.WT.Tools;

namespace WT.Server
{
    /// <summary>Requests of the server's security module (module id SECURITY_ID, kind in DataTags.CUR_INTERFACE).</summary>
    public enum RequestInterfaces
    {
        SECURITY_ID = 9,
        SECURITY_START_WORK = 1,
        SECURITY_ADD_USER,
        SECURITY_REMOVE_USER,
        SECURITY_GET_USERS_LIST,
        SECURITY_GET_USER_INFO,
        SECURITY_SET_USER_INFO,
        SECURITY_SET_USER_PASSWORD,
        SECURITY_GET_USER_ROLES,
        SECURITY_GET_USER_CONFIG_ROLES,
        SECURITY_ADD_ROLE,
        SECURITY_GET_ROLE_LIST,
        SECURITY_GET_ROLE_INFO,
        SECURITY_SET_ROLE,
        SECURITY_REMOVE_ROLE,
        SECURITY_ASSIGN_USER_ROLE,
        SECURITY_TAKEOFF_USER_ROLE,
        SECURITY_ASSIGN_ROLE_PERMISSIONS,
        SECURITY_REMOVE_ROLE_PERMISSIONS,
        SECURITY_REMOVE_ROLE_ACTION_PERMISSIONS,
        SECURITY_GET_ROLE_ACTION_PERMISSIONS,
        SECURITY_CAN_DESCRIBE_HELP,
        SECURITY_DESCRIBE_WHAT_CAN,
        SECURITY_DESCRIBE_WHAT_ACL
    }

    /// <summary>Attribute and element ids of the server's requests and answers.</summary>
    public enum DataTags
    {
        CUR_INTERFACE = EDefault.Command,
        ERR_CODE = EDefault.ErrorCode,
        ERR_DESCRIPTION = EDefault.Error,
        OBJECT_ID = EDefault.vID,
        USER = EDefault.User,
        USER_ID = EDefault.UserName,
        USER_LOGIN = EDefault.Login,
        PASSWORD = EDefault.Password,
        OLD_PASSWORD = EDefault.OldPassword,
        ALLOWEMPTYPASSWORD = EDefault.Reset,
        CLIENT_TYPE = EDefault.Type,
        PCID = EDefault.ComputerName,
        USER_SESSION_ID = EDefault.SessionID,
        ROLE_ID = EDefault.Role,
        PERMISSION_ROLE_ID = EDefault.AssignUserRole,
        ACTION_GROUP_ID = EDefault.vObjectID
    }
}

namespace WT.DataBase.Request
{
    /// <summary>Module ids of the control service.</summary>
    public enum QueryIdentifiers
    {
        DBQueriesID = 20
    }
}

namespace WT.DataBase
{
    /// <summary>Database requests of the control service (attribute Command of the request element).</summary>
    public enum DbQueriesType
    {
        AddUser = 1,
        RemoveUser,
        GetUsersList,
        GetUserInfo,
        SetUserInfo,
        SetUserPassword,
        GetUserRolesId,
        AddRole,
        RemoveRole,
        GetRolesList,
        GetRoleInfo,
        SetRoleInfo,
        AssignUserRole,
        TakeOffUserRole,
        GetConfiguratedRolesList,
        AssignActionPermissions,
        GetRoleActionPermissions,
        RemoveActionPermissions,
        RemoveRoleActionPermissions
    }

    /// <summary>Error codes of the control service's answers.</summary>
    public enum ErrCodes
    {
        NoErrors = 0,
        Error = 1
    }
}
