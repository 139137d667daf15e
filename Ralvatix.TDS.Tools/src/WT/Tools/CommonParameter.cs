namespace Ralvatix.WT.Tools
{
    /// <summary>
    /// Attribute ids of the control service's database requests and answers (061 WTClient/Security),
    /// as numbers of the <see cref="DefaultNamespace"/> name table (see <see cref="EDefault"/>).
    /// </summary>
    public enum CommonParameter
    {
        ErrorCode = EDefault.ErrorCode,
        ErrorMessage = EDefault.Error,
        Identifier = EDefault.vID,
        ObjectId = EDefault.vObjectID,
        UserId = EDefault.UserName,
        RoleId = EDefault.Role,
        SecurityUserId = EDefault.GetUser,
        SecurityRoleId = EDefault.GetRole,
        CurrentPassword = EDefault.OldPassword,
        NewPassword = EDefault.Password,
        ResetPassword = EDefault.Reset
    }
}
