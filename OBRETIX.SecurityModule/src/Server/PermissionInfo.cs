/*
 * Describes the security module's permission set: six fixed action Guids, each paired with a
 * localized caption in a static ActionInfo array, plus a fixed module ID and a localized name.
 * These are exposed through ISecurityActions on one shared Instance, which the client Security
 * module reads.
 */
using System;
using Ralvatix.TDS.Tools.Security;
using OBRETIX.SecurityModule.Properties;

namespace OBRETIX.SecurityModule.Server
{
    public class PermissionInfo : ISecurityActions
    {
        /// <summary>
        /// Public so other code can refer to a specific action by the same Guid that Actions
        /// reports for it.
        /// </summary>
        public static readonly Guid ViewUsersList = new Guid("{18D7DFD0-895A-45c0-BC0D-E1524A6D48A5}");
        public static readonly Guid AddRemoveEditUsers = new Guid("{56CF9C32-12D3-4d73-AE37-C9BED6A230ED}");

        public static readonly Guid ResetUsersPasswords = new Guid("{5FA9F001-A0E9-4676-8997-E6C17F5444EF}");

        public static readonly Guid ViewGroupsList = new Guid("{A8C9CAB3-8066-4855-8891-E2AB4C446A6B}");
        public static readonly Guid AddRemoveEditGroups = new Guid("{88DD0197-103B-497c-887E-0527D83A509D}");
        public static readonly Guid AddRemoveEditAccess = new Guid("{66D5ED9E-2993-481c-893F-7031E0B5021B}");


        /// <summary>
        /// Declared after the Guid fields because static initializers run in textual order; placed
        /// above them, every ActionInfo would be built with Guid.Empty.
        /// </summary>
        private static readonly ActionInfo[] _Actions = new ActionInfo[]
        {
             new ActionInfo(ViewUsersList,Resources.actionInfo_ViewUsersList),
            new ActionInfo(AddRemoveEditUsers,Resources.actionInfo_AddRemoveEditUsers),
            new ActionInfo(ResetUsersPasswords,Resources.actionInfo_ResetUsersPasswords),
            new ActionInfo(ViewGroupsList,Resources.actionInfo_ViewGroupsList),
            new ActionInfo(AddRemoveEditGroups,Resources.actionInfo_AddRemoveEditGroups),
            new ActionInfo(AddRemoveEditAccess,Resources.actionInfo_AddRemoveEditAccess),


        };

        private static readonly Guid _pModuleID = new Guid("00000000-2222-0000-0000-000000000000");

        /// <summary>
        /// The class has no instance fields, so this single shared object serves every caller.
        /// </summary>
        public static readonly PermissionInfo Instance = new PermissionInfo();


        #region ISecurityActions Members

        /// <summary>
        /// Returns the static array itself as an IEnumerable, so enumeration yields the six actions
        /// in declaration order.
        /// </summary>
        public System.Collections.Generic.IEnumerable<ActionInfo> Actions
        {
            get { return _Actions; }
        }

        public Guid ID
        {
            get { return _pModuleID; }
        }


        public string Name
        {
            get { return OBRETIX.SecurityModule.Properties.Resources.SecurityManager; }
        } 

        #endregion
    }
}
