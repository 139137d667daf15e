/*
 * Declares the storage contract for user records and their role links: add, update, remove and
 * read users, read a user's role IDs, assign or take off one role, and list all users.
 */
using System;
using OBRETIX.SecurityModule.Common;

namespace OBRETIX.SecurityModule.Server.Interfaces
{
    public interface IUsersManagerDB
    {
        void AddUser(UserInfo userInfo);
        void RemoveUser(Guid userID);
        void SetUserInfo(UserInfo userInfo);
        void GetUserInfo(Guid userID, out UserInfo existenceUserInfo);
        void GetUserRolesIds(Guid userID, out Guid[] rolesIDs);
        void AssignUserRole(Guid userID, Guid roleID);
        void TakeOffUserRole(Guid userID, Guid roleID);
        void GetUsersList(out UserInfo[] existenceUserInfos);
    }
}
