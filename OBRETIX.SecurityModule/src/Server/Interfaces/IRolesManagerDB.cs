/*
 * Declares the storage contract for roles and their action permissions. It covers adding,
 * updating, removing and reading single roles, attaching or detaching permissions for a role or an
 * owner, and listing all roles. Every read is returned through an out parameter.
 */
using System;
using OBRETIX.SecurityModule.Common;

namespace OBRETIX.SecurityModule.Server.Interfaces
{
    public interface IRolesManagerDB
    {
        void AddRole(RoleInfo roleInfo);
        void RemoveRole(Guid roleID);
        void SetRoleInfo(RoleInfo roleInfo);
        void GetRoleInfo(Guid roleID, out RoleInfo roleInfo);
        void AddActionPermission(ActionPermissionInfo actionPermissionInfo);
        void RemoveActionPermission(ActionPermissionInfo actionPermissionInfo);
        void RemoveAllActionPermissionsForOwner(Guid ownerID);
        void RemoveAllActionPermissionsForRole(Guid roleID);
        void GetRoleActionPermissions(Guid roleID, out ActionPermissionInfo[] actionPermissionInfos);
        void GetRolesList(out RoleInfo[] roleInfos);
    }
}
