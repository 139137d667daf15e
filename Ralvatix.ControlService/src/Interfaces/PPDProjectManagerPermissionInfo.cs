/*
 * Describes the project manager as a secured object. It has a fixed Guid ID, a name taken from
 * resources, and five permission actions: add, remove, edit, start and stop. Each action pairs a
 * constant Guid with a resource text. One shared Instance is exposed, and all data lives in static
 * fields.
 */
using System;
using Ralvatix.TDS.Tools.Security;
using Ralvatix.ControlService.Properties;
using System.Collections.Generic;

namespace Ralvatix.ControlService.Interfaces
{
    public sealed class PPDProjectManagerPermissionInfo : ISecurityActions
    {
        #region Идентификаторы использования разрешений.

        public static readonly Guid ProjectAdd = new Guid("{306B7C3D-A327-43b8-9EE2-9ED3A81BF464}");
        public static readonly Guid ProjectRemove = new Guid("{2304FEC2-3765-45ed-BB0E-FA8F9E171B76}");
        public static readonly Guid ProjectEdit = new Guid("{A6BDA04C-D111-476c-9216-9FB869D5B218}");
        public static readonly Guid ProjectStart = new Guid("{1AF150F6-AEDD-41d2-B3F7-EF40B69592FF}");
        public static readonly Guid ProjectStop = new Guid("{549F11F4-9233-44ad-A84F-781251C61B27}");

        #endregion

        #region ISecurityActions Members

        /// <summary>
        /// Static fields initialize in textual order, so this array must stay below the five Guid
        /// fields. Moved above them, it would capture Guid.Empty for every action.
        /// </summary>
        private static readonly ActionInfo[] _Actions = new ActionInfo[]
                                                             {
                                                                 new ActionInfo(ProjectAdd,
                                                                     Resources.actionInfo_ProjectAdd),
                                                                 new ActionInfo(ProjectRemove,
                                                                                Resources.actionInfo_ProjectRemove),
                                                                 new ActionInfo(ProjectEdit,
                                                                                Resources.actionInfo_ProjectEdit),
                                                                 new ActionInfo(ProjectStart,
                                                                                Resources.actionInfo_ProjectStart),
                                                                 new ActionInfo(ProjectStop,
                                                                                Resources.actionInfo_ProjectStop)
                                                             };

        /// <summary>
        /// Returns the same static array to every caller, with the five actions in the order
        /// declared.
        /// </summary>
        public IEnumerable<ActionInfo> Actions
        {
            get { return _Actions; }
        }

        #endregion

        #region ISecuredObject Members

        /// <summary>
        /// Returned by ID for every instance.
        /// </summary>
        public static readonly Guid idPPDProjectManager = new Guid("{06660CAC-39A5-40d5-A1FC-1DE6109BD5FC}");

        public Guid ID
        {
            get { return idPPDProjectManager; }
        }

        /// <summary>
        /// Declared after idPPDProjectManager and _Actions, so both are already set when this
        /// instance is built.
        /// </summary>
        public static readonly PPDProjectManagerPermissionInfo Instance = new PPDProjectManagerPermissionInfo();

        public string Name
        {
            // The name is looked up in resources each time it is read.
            get { return Resources.ProjectManager; }
        }

        #endregion
    }
}
