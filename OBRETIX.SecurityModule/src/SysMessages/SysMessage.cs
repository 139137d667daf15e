/*
 * Message codes passed as integers to the system log; numbering starts at 1 and each later member
 * takes the next value, so AddUser is 2 and RemoveUser is 3.
 */
using Ralvatix.TDS.Tools.LogSupport;
using OBRETIX.SecurityModule.Properties;

namespace OBRETIX.SecurityModule.SysMessages
{
    enum SysMessage
    {
        FatalError = 1,
        AddUser,
        RemoveUser,
        SetUserInfo,
        ChangeUserPassword,
        AssignUserRole,
        SetRole,
        RemoveRole,
        AddRole,
        TakeOffUserRole,
        CheckedObjectRemove,
        AssignActionPermissions,
        RemoveActionPermissions,
        CloseSession,
        CreateNewSession
    }
}
