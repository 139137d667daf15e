/*
 * Result codes that the user manager returns instead of throwing; OK is the first member, so it
 * has the value zero.
 */
namespace OBRETIX.SecurityModule.Server
{
    internal enum SecurityErrors
    {
        OK,
        AccessDenie,
        InvalidUserName,
        UserAlreadyExsist,
        InvalidUserID,
        DataBaseError,
        UserNotFound,
        InvalidRoleID,
        InvalidRoleName,
        RoleAlreadyExsist,
        RoleNotFound,
        InvalidPassword,
        ObjectNotFound,
        ActionNotFound,
        SessionNotFound
    }
}
