/*
 * Describes the schedule manager as a securable object: a fixed identifier, a localized display
 * name and six permission actions, each keyed by a constant Guid. A single shared Instance exposes
 * them through ISecurityActions, and the action list is built once when the type is initialized.
 */
using System;
using System.ServiceProcess;
using Ralvatix.TDS.Tools.Security;
using Ralvatix.ControlService.Properties;

namespace Ralvatix.ControlService.Interfaces
{
    public sealed class ScheduleManagerPermissionInfo: ISecurityActions
    {
        /// <summary>
        /// The class holds no per-instance state, so every member of this shared instance reads the
        /// static fields.
        /// </summary>
        public static readonly ScheduleManagerPermissionInfo Instance = new ScheduleManagerPermissionInfo();

        /// <summary>
        /// Returned by ID for the schedule manager as a whole, separate from the per-action Guids
        /// below.
        /// </summary>
        public static readonly Guid idScheduleManager = new Guid("A1092631-E6C5-468C-A745-FBE8CB941E3E");

        public static readonly Guid ScheduleAdd = new Guid("21BC3192-4457-441C-99D9-BCA6B95645FB");
        public static readonly Guid ScheduleEdit = new Guid("D41E640B-09B5-4891-B365-4391CF5407BF");
        public static readonly Guid ScheduleDelete = new Guid("9B3C6713-1207-4CEA-AB4D-62296A501761");
        public static readonly Guid ScheduleStart = new Guid("1BE47D6D-2A59-44C0-8663-665336D187C3");
        public static readonly Guid ScheduleStop = new Guid("295578A7-5122-4CBB-86A4-583F4A466D80");
        public static readonly Guid ScheduleDeleteFromScheduler = new Guid("D674F037-F190-43D9-B8F9-DA8D43AB8530");

        /// <summary>
        /// Action names are read from resources once, during static initialization, so they use
        /// whatever Resources.Culture is set at that moment and later culture changes do not alter
        /// them. The order here is the order in which Actions enumerates them.
        /// </summary>
        private static readonly ActionInfo[] _actions = {   new ActionInfo(ScheduleAdd, Resources.ScheduleAdd), 
                                                            new ActionInfo(ScheduleEdit, Resources.ScheduleEdit), 
                                                            new ActionInfo(ScheduleDelete, Resources.ScheduleDelete), 
                                                            new ActionInfo(ScheduleStart, Resources.ScheduleStart),
                                                            new ActionInfo(ScheduleStop, Resources.ScheduleStop),
                                                            new ActionInfo(ScheduleDeleteFromScheduler, Resources.ScheduleDeleteFromScheduler),
                                                        };

        #region ISecurityActions Members

        public System.Collections.Generic.IEnumerable<ActionInfo> Actions
        {
            // Returns the shared array itself, not a copy.
            get { return _actions; }
        }


        public Guid ID
        {
            get { return idScheduleManager; }
        }


        public string Name
        {
            // Unlike the action names, this is looked up on every call and follows the current
            // Resources.Culture.
            get { return Resources.ScheduleManager; }
        }

        #endregion
    }
}
