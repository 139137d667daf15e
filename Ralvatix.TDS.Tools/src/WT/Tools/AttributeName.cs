namespace Ralvatix.WT.Tools
{
    /// <summary>
    /// Names of the attributes that the security types (061 Common: UserInfo, RoleInfo,
    /// ActionPermissionInfo, SessionInfo) write, as numbers of the <see cref="DefaultNamespace"/>
    /// name table (see <see cref="EDefault"/>).
    /// </summary>
    public class AttributeName
    {
        public const int ID = EDefault.ID;
        public const int Name = EDefault.Name;
        public const int Description = EDefault.sDescription;
        public const int Login = EDefault.Login;
        public const int Password = EDefault.Password;
        public const int System = EDefault.bSystem;
        public const int Enable = EDefault.bEnable;
        public const int RoleID = EDefault.Role;
        public const int OwnerID = EDefault.vObjectID;
        public const int ActionID = EDefault.vActionID;
        public const int SessionID = EDefault.SessionID;
        public const int UserID = EDefault.User;
        public const int IPaddress = EDefault.IPaddress;
        public const int RemotingPortType = EDefault.Port;
        public const int BeginDateTime = EDefault.BeginTime;
        public const int EndDateTime = EDefault.EndTime;
        public const int IsClosed = EDefault.IsClosed;
    }
}
