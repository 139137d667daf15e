using System;
using System.Collections.Generic;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Tools.Security
{
    /// <summary>
    /// Contains settings for security.
    /// </summary>
    [Serializable]
    public sealed class ProjectSecuritySettings : ICloneable
    {
        #region Private fields
        private bool m_isEditUsersRuntime;
        private Guid m_projectId;
        private List<ProjectUser> m_users = new List<ProjectUser>();
        private List<ProjectRole> m_roles = new List<ProjectRole>();
        private List<ProjectRolesGroup> m_rolesGroups = new List<ProjectRolesGroup>();
        private byte[] m_editHashPassword;
        #endregion


        #region Properties
        public List<ProjectUser> Users
        {
            get { return m_users; }
            set { m_users = value; }
        }

        public List<ProjectRole> Roles
        {
            get { return m_roles; }
            set { m_roles = value; }
        }

        public List<ProjectRolesGroup> RolesGroups
        {
            get { return m_rolesGroups; }
            set { m_rolesGroups = value; }
        }

        public bool IsEditUsersRuntime
        {
            get { return m_isEditUsersRuntime; }
            set { m_isEditUsersRuntime = value; }
        }

        public Guid ProjectId
        {
            get { return m_projectId; }
            set { m_projectId = value; }
        }

        public byte[] EditHashPassword
        {
            get { return m_editHashPassword; }
            set { m_editHashPassword = value; }
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Gets <see cref="ProjectUser"/> by <see cref="Guid"/> id.
        /// </summary>
        /// <param name="id"><see cref="Guid"/> id.</param>
        /// <returns>If <paramref name="id"/> not null then return <see cref="ProjectUser"/> else return null.</returns>
        public ProjectUser GetUser(Guid id)
        {
            foreach (ProjectUser user in m_users)
            {
                if (user.Id == id)
                {
                    return user;
                }
            }
            return null;
        }

        /// <summary>
        /// Gets <see cref="ProjectUser"/> by <paramref name="name"/>.
        /// </summary>
        /// <param name="name">Name.</param>
        /// <returns>If <paramref name="name"/> not null then return <see cref="ProjectUser"/> else return null.</returns>
        public ProjectUser GetUser(string name)
        {
            foreach (ProjectUser user in m_users)
            {
                if (user.Name == name)
                {
                    return user;
                }
            }
            return null;
        }

        /// <summary>
        /// Gets <see cref="ProjectRolesGroup"/> by <see cref="Guid"/> id.
        /// </summary>
        /// <param name="id"><see cref="Guid"/> id.</param>
        /// <returns>If <paramref name="id"/> not null then return <see cref="ProjectRolesGroup"/> else return null.</returns>
        public ProjectRolesGroup GetRolesGroup(Guid id)
        {
            foreach (ProjectRolesGroup rolesGroup in m_rolesGroups)
            {
                if (rolesGroup.Id == id)
                {
                    return rolesGroup;
                }
            }
            return null;
        }

        /// <summary>
        /// Gets <see cref="ProjectRole"/> by <see cref="Guid"/> id.
        /// </summary>
        /// <param name="id"><see cref="Guid"/> id.</param>
        /// <returns>If <paramref name="id"/> not null then return <see cref="ProjectRole"/> else return null.</returns>
        public ProjectRole GetRole(Guid id)
        {
            foreach (ProjectRole role in m_roles)
            {
                if (role.Id == id)
                {
                    return role;
                }
            }
            return null;
        }

        /// <summary>
        /// Determine whether list contains user by <paramref name="name"/>.
        /// </summary>
        /// <param name="name">Name.</param>
        /// <returns>If list contains <see cref="ProjectUser"/> return true else false.</returns>
        public bool ContainsUser(string name)
        {
            foreach (ProjectUser user in m_users)
            {
                if (user.Name == name)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Determine whether list contains <see cref="ProjectRole"/> by <see cref="Guid"/> id.
        /// </summary>
        /// <param name="id"><see cref="Guid"/> id.</param>
        /// <returns>If list contains <see cref="ProjectRole"/> return true else false.</returns>
        public bool ContainsRole(Guid id)
        {
            foreach (ProjectRole role in m_roles)
            {
                if (role.Id == id)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Determine whether list contains <see cref="ProjectRolesGroup"/> by <see cref="Guid"/> id.
        /// </summary>
        /// <param name="id"><see cref="Guid"/> id.</param>
        /// <returns>If list contains <see cref="ProjectRolesGroup"/> return true else false.</returns>
        public bool ContainsRoleGroup(Guid id)
        {
            foreach (ProjectRolesGroup role in m_rolesGroups)
            {
                if (role.Id == id)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Проверяет заполненность разделений пользователей.
        /// Данная проверка необходима для обратной совместимости 5.1107 и ранних версий,
        /// так как добавление разделений пользователей было реализовано в 5.11081.
        /// </summary>
        public void CheckUsersRolesGroups()
        {
            foreach (var group in RolesGroups)
            {
                foreach (var roleId in group.RolesId)
                {
                    foreach (var user in Users)
                    {
                        if (user.RolesId.Contains(roleId) && !user.RolesGroupsId.Contains(group.Id))
                        {
                            user.RolesGroupsId.Add(group.Id);
                        }
                    }
                }
            }
        }
        #endregion

        #region ICloneable Members

        public object Clone()
        {
            var result = (ProjectSecuritySettings)MemberwiseClone();
            result.m_roles = m_roles.DeepClone();
            result.m_users = m_users.DeepClone();
            result.m_rolesGroups = m_rolesGroups.DeepClone();
            return result;
        }

        #endregion
    }
}
