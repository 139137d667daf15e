/*
 * Applies imported project security settings to the edited ones and checks the result. Replace,
 * merge and the generic merges all build new lists and assign them to the Users, Roles and
 * RolesGroups of the held settings object, so that object is changed in place. Each then runs
 * Validate and returns its verdict. Validate flags every user that has neither a role id nor a
 * roles-group id. MergeAllSettings also renames clashing names through the CheckAndChange helpers
 * and GetUniqueName, and it reports users that were already present.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

using Ralvatix.Tools.Resources;

namespace Ralvatix.Tools.Security.Design.State
{
    /// <summary>
    /// Класс состояния импорта-экспорта пользователей безопасности проекта в GUI
    /// </summary>
    class ProjectSecuritySettingsImportExportEditorState
    {
         /// <summary>
        /// Настройки безопасности проекта
        /// </summary>
        readonly ProjectSecuritySettings m_settings;

        /// <summary>
        /// Создает экземпляр класса состояния
        /// </summary>
        /// <param name="settings">настройки безопасности проекта</param>
        public ProjectSecuritySettingsImportExportEditorState(ProjectSecuritySettings settings)
        {
            m_settings = settings;
        }

        /// <summary>
        /// Идентификатор справки
        /// </summary>
        public string HelpId
        {
            get { return "ProjectImportExportUsersSettings"; }
        }

        /// <summary>
        /// Collects the names of users whose RolesId and RolesGroupsId are both empty; with none,
        /// the result is true. One name goes into the singular resource string, and several are
        /// joined with ", " into the plural one: users "u1" and "u2" give "u1, u2".
        /// </summary>
        public bool Validate(out string message)
        {
            List<string> notGroupUsers = new List<string>();
            foreach (ProjectUser user in m_settings.Users)
            {
                if (user.RolesId.Count == 0 && user.RolesGroupsId.Count == 0)
                {
                    notGroupUsers.Add(user.Name);
                }
            }

            // Setting message before the early return means the out parameter is assigned on every
            // path.
            message = string.Empty;
            if(notGroupUsers.Count == 0)
            {
                return true;
            }

            if(notGroupUsers.Count == 1)
            {
                message = string.Format(Ralvatix.Tools.Resources.Strings.NotRolesOrGroupsAssignedForUser, notGroupUsers[0]);
            }
            else
            {
                for (int i = 0; i < notGroupUsers.Count - 1; i++)
                {
                    message = message + notGroupUsers[i] + ", "; 
                }
                message = message + notGroupUsers[notGroupUsers.Count - 1];
                message = string.Format(Ralvatix.Tools.Resources.Strings.NotRolesOrGroupsAssignedForUsers, message);
            }

            return false;
        }

        /// <summary>
        /// The three lists are copied, so later edits to the lists in newSettings do not reach the
        /// held settings, but the user, role and group objects themselves are shared. The
        /// validation message is discarded; only the verdict is returned.
        /// </summary>
        public bool ReplaceAllSettings(ProjectSecuritySettings newSettings)
        {
            m_settings.Users = new List<ProjectUser>(newSettings.Users);
            m_settings.Roles = new List<ProjectRole>(newSettings.Roles);
            m_settings.RolesGroups = new List<ProjectRolesGroup>(newSettings.RolesGroups);

            string message = string.Empty;

            if (Validate(out message))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// True when at least one of the users, roles or roles groups lists is non-empty.
        /// </summary>
        public bool IsSecuritySettings()
        {
            if((m_settings.Users.Count > 0) || (m_settings.Roles.Count > 0) || (m_settings.RolesGroups.Count > 0))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns the held object itself, which the replace and merge methods have modified.
        /// </summary>
        public ProjectSecuritySettings GetSettings()
        {
            return m_settings;
        }

        /// <summary>
        /// Works on copies of the present lists and assigns them back only after all three are
        /// merged. Roles and groups are merged before users, so an id that a user references and
        /// that is already in the merged lists is not imported again. Whole items are matched with
        /// List.Contains; referenced roles and groups are matched by Id.
        /// </summary>
        public bool MergeAllSettings(ProjectSecuritySettings projectSecuritySettings, out string message)
        {
            ProjectSecuritySettings resultSettings = projectSecuritySettings;

            List<ProjectUser> resultUsers = new List<ProjectUser>(m_settings.Users);
            List<ProjectRole> resultRoles = new List<ProjectRole>(m_settings.Roles);
            List<ProjectRolesGroup> resultRolesGroups = new List<ProjectRolesGroup>(m_settings.RolesGroups);

            // Each imported role not already contained is appended; if its name now repeats, the
            // later copies are renamed.
            foreach (ProjectRole role in resultSettings.Roles)
            {
                if (!resultRoles.Contains(role))
                {
                    resultRoles.Add(role);
                    CheckAndChangeRoleName(resultRoles, role);
                    continue;
                }
            }

            foreach (ProjectRolesGroup rolesGroup in resultSettings.RolesGroups)
            {
                if (!resultRolesGroups.Contains(rolesGroup))
                {
                    resultRolesGroups.Add(rolesGroup);
                    CheckAndChangeRolesGroupName(resultRolesGroups, rolesGroup);
                    continue;
                }
            }

            List<string> notMerged = new List<string>();

            foreach (ProjectUser user in resultSettings.Users)
            {
                // An imported user that is already contained is skipped, and its name is reported
                // as not merged.
                if (!resultUsers.Contains(user))
                {
                    resultUsers.Add(user);
                    CheckAndChangeUserName(resultUsers, user);

                    foreach (Guid roleId in user.Roles)
                    {
                        bool findRole = FindRoleById(resultRoles, roleId);

                        if (!findRole)
                        {
                            // Adds the role from the imported settings when the merged list lacks
                            // that id; if the imported list lacks it too, nothing is added.
                            ProjectRole impoortRole = GetRoleById(resultSettings.Roles, roleId);
                            if (impoortRole != null)
                            {
                                resultRoles.Add(impoortRole);
                            }
                        }
                    }

                    // Works as for roles: a referenced group id missing from the merged list is
                    // taken from the imported groups when they have it.
                    foreach (Guid rolesGroupId in user.RoleGroups)
                    {
                        bool findRolesGroup = FindRolesGroupById(resultRolesGroups, rolesGroupId);

                        if (!findRolesGroup)
                        {
                            ProjectRolesGroup impoortRolesGroup = GetRolesGroupById(resultSettings.RolesGroups, rolesGroupId);
                            if (impoortRolesGroup != null)
                            {
                                resultRolesGroups.Add(impoortRolesGroup);
                            }
                        }
                    }

                    continue;
                }

                notMerged.Add(user.Name);
            }

            m_settings.Users = new List<ProjectUser>(resultUsers);
            m_settings.Roles = new List<ProjectRole>(resultRoles);
            m_settings.RolesGroups = new List<ProjectRolesGroup>(resultRolesGroups);

            string gropsMessage = string.Empty;
            // The verdict comes from Validate alone; skipped users only add to the message and
            // never make the result false.
            bool isValid = Validate(out gropsMessage);

            if (notMerged.Count > 0)
            {
                // The skipped-user block starts with a line break even when Validate left its
                // message empty.
                gropsMessage = gropsMessage + Environment.NewLine + Ralvatix.Tools.Resources.Strings.ImportUsersAlreadyExist + Environment.NewLine;

                for (int i = 0; i < notMerged.Count; i++)
                {
                    gropsMessage += notMerged[i];
                    // Adds ", " after every name except the last, so ["x", "y"] becomes "x, y".
                    if (i >= 0 && i < notMerged.Count -1)
                    {
                        gropsMessage += ", ";
                    }
                }
            }

            message = string.Empty;

            if (!string.IsNullOrEmpty(gropsMessage))
            {
                message = gropsMessage;
            }

            if (isValid)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// When the imported user's name now occurs more than once, every occurrence after the
        /// first is given a unique name; the first one keeps its name.
        /// </summary>
        /// <summary>
        /// Adds the imported users, roles and groups; an imported item that is already present
        /// replaces the present one.
        /// </summary>
        public bool MergeWithReplaceSettings(ProjectSecuritySettings newSettings)
        {
            return MergeSettings(newSettings, true);
        }

        /// <summary>
        /// Adds the imported users, roles and groups that are not present yet; present ones are
        /// kept as they are.
        /// </summary>
        public bool MergeWithoutReplaceSettings(ProjectSecuritySettings newSettings)
        {
            return MergeSettings(newSettings, false);
        }

        /// <summary>
        /// Users, roles and groups are merged independently. Unlike MergeAllSettings, no names are
        /// changed and no referenced roles or groups are pulled in. The validation message is
        /// discarded.
        /// </summary>
        private bool MergeSettings(ProjectSecuritySettings newSettings, bool replace)
        {
            m_settings.Users = Merge(m_settings.Users, newSettings.Users, replace);
            m_settings.Roles = Merge(m_settings.Roles, newSettings.Roles, replace);
            m_settings.RolesGroups = Merge(m_settings.RolesGroups, newSettings.RolesGroups, replace);

            string message;
            return Validate(out message);
        }

        /// <summary>
        /// Starts from a copy of present and walks imported in order, finding each item with
        /// IndexOf, which uses the element type's Equals. With present [A, B] and imported [B2, C],
        /// where B2 equals B, replace gives [A, B2, C] and no replace gives [A, B, C]. A repeat
        /// inside imported matches the entry added for its first occurrence.
        /// </summary>
        private static List<T> Merge<T>(List<T> present, List<T> imported, bool replace)
        {
            List<T> result = new List<T>(present);
            foreach (T item in imported)
            {
                int index = result.IndexOf(item);
                if (index < 0)
                    result.Add(item);
                else if (replace)
                    result[index] = item;
            }
            return result;
        }

        /// <summary>
        /// This runs after importUser was appended, so its index is last. With a present user
        /// "Admin" and an imported "Admin", the matches are indexes 0 and 1. GetUniqueName sees two
        /// names starting with "Admin", neither of them with digits, so the appended user becomes
        /// "Admin_1".
        /// </summary>
        private void CheckAndChangeUserName(List<ProjectUser> resultUsers, ProjectUser importUser)
        {
            List<int> findIndexses = new List<int>();
            for (int i = 0; i < resultUsers.Count; i++)
            {
                if (resultUsers[i].Name.Equals(importUser.Name))
                {
                    findIndexses.Add(i);
                }
            }

            if (findIndexses.Count > 1)
            {
                List<string> resultNames = new List<string>();
                foreach (ProjectUser user in resultUsers)
                {
                    resultNames.Add(user.Name);
                }

                for (int i = 1; i < findIndexses.Count; i++)
                {
                    int findIndex = findIndexses[i];
                    resultUsers[findIndex].Name = GetUniqueName(resultUsers[findIndex].Name, resultNames);
                }
            }     
        }

        /// <summary>
        /// Same renaming rule as for users, applied to roles groups; resultNames is built once,
        /// before any renaming.
        /// </summary>
        private void CheckAndChangeRolesGroupName(List<ProjectRolesGroup> resultRolesGroups, ProjectRolesGroup importRolesGroup)
        {
            List<int> findIndexses = new List<int>();
            for (int i = 0; i < resultRolesGroups.Count; i++)
            {
                if (resultRolesGroups[i].Name.Equals(importRolesGroup.Name))
                {
                    findIndexses.Add(i);
                }
            }

            if (findIndexses.Count > 1)
            {
                List<string> resultNames = new List<string>();
                foreach (ProjectRolesGroup rolesGroup in resultRolesGroups)
                {
                    resultNames.Add(rolesGroup.Name);
                }

                for (int i = 1; i < findIndexses.Count; i++)
                {
                    int findIndex = findIndexses[i];
                    resultRolesGroups[findIndex].Name = GetUniqueName(resultRolesGroups[findIndex].Name, resultNames);
                }
            }
        }

        /// <summary>
        /// Same renaming rule applied to roles, called right after the imported role is appended.
        /// </summary>
        private void CheckAndChangeRoleName(List<ProjectRole> resultRoles, ProjectRole importRole)
        {
            List<int> findIndexses = new List<int>();
            for (int i = 0; i < resultRoles.Count; i++)
            {
                if (resultRoles[i].Name.Equals(importRole.Name))
                {
                    findIndexses.Add(i);
                }
            }

            if (findIndexses.Count > 1)
            {
                List<string> resultNames = new List<string>();
                foreach (ProjectRole role in resultRoles)
                {
                    resultNames.Add(role.Name);
                }

                for (int i = 1; i < findIndexses.Count; i++)
                {
                    int findIndex = findIndexses[i];
                    resultRoles[findIndex].Name = GetUniqueName(resultRoles[findIndex].Name, resultNames);
                }
            }
        }

        /// <summary>
        /// Returns name with "_N" appended when some entry starts with name. N is one more than the
        /// highest last run of digits among such entries that have digits. For "Admin" with entries
        /// "Admin" and "Admin_2" the result is "Admin_3". If no entry starts with name, name is
        /// returned unchanged.
        /// </summary>
        public static string GetUniqueName(string name, List<string> names)
        {
            int resInd = 0;
            bool isFind = false;
            string format = name;

            foreach (string nameItem in names)
            {
                // StartsWith without a comparison argument compares using the current culture.
                if (nameItem.StartsWith(name))
                {
                    string val = nameItem.Replace(name, "");

                    isFind = true;

                    // The regex takes the last run of digits in the remainder. resInd keeps the
                    // highest number found, so the order of names does not matter.
                    Match m = Regex.Match(val, @"(\d+)(?!.*\d)");
                    if (!string.IsNullOrEmpty(m.Value))
                    {
                        // Convert.ToInt32 throws OverflowException for a digit run beyond the
                        // Int32 range.
                        resInd = Math.Max(resInd, Convert.ToInt32(m.Value));
                    }
                }
            }

            if(isFind)
            {
                resInd++;
                format = string.Format("{0}_{1}", name, resInd);
                return format;
            }

            return format;
        }

        /// <summary>
        /// Returns the first group whose Id matches; a null or empty list, or no match, gives null.
        /// </summary>
        private ProjectRolesGroup GetRolesGroupById(List<ProjectRolesGroup> rolesGroups, Guid roleGroupId)
        {
            if(rolesGroups != null && rolesGroups.Count > 0)
            {
                foreach (ProjectRolesGroup group in rolesGroups)
                {
                    if(group.Id == roleGroupId)
                    {
                        return group;
                    }
                }

                return null;
            }

            return null;
        }

        /// <summary>
        /// True if any group in the list has the given Id; false for a null or empty list.
        /// </summary>
        private bool FindRolesGroupById(List<ProjectRolesGroup> rolesGroups, Guid roleGroupId)
        {
            if (rolesGroups != null && rolesGroups.Count > 0)
            {
                foreach (ProjectRolesGroup group in rolesGroups)
                {
                    if (group.Id == roleGroupId)
                    {
                        return true;
                    }
                }

                return false;
            }

            return false;
        }

        /// <summary>
        /// Role version of the same Id search, returning whether a match exists.
        /// </summary>
        private bool FindRoleById(List<ProjectRole> roles, Guid roleId)
        {
            if(roles != null && roles.Count > 0)
            {
                foreach (ProjectRole role in roles)
                {
                    if(role.Id == roleId)
                    {
                        return true;
                    }
                }

                return false;
            }

            return false;
        }

        /// <summary>
        /// Returns the first role with the given Id, or null when the list is null, empty or has no
        /// match.
        /// </summary>
        private ProjectRole GetRoleById(List<ProjectRole> roles, Guid roleId)
        {
            if (roles != null && roles.Count > 0)
            {
                foreach (ProjectRole role in roles)
                {

                    if (role.Id == roleId)
                    {
                        return role;
                    }
                }

                return null;
            }

            return null;
        }
    }
}
