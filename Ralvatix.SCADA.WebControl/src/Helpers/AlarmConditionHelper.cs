/*
 * Acknowledges active alarms in bulk for a single user: AckConditions goes through the rows of a
 * table, finds each alarm in the alarm source by project item name and alarm index, and passes it
 * to AckCondition. AckCondition gets the acknowledgement service from the alarm's project item and
 * reports failure through a Boolean result and an out exception instead of throwing. The user name
 * given to the constructor is the acknowledger for every alarm this instance handles.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Ralvatix.ObjectModel;
using Ralvatix.ObjectModel.ConditionManaging;
using Ralvatix.ObjectModel.ConditionManaging.ActiveAlarmConditions;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.SCADA.WebControl.Resources;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.SCADA.WebControl.Helpers
{
    public class AlarmConditionHelper
    {
        private readonly AlarmsSource _alarmSource;
        private readonly string _userName;

        /// <summary>
        /// The alarm source must not be null. The user name is stored without any check and passed
        /// on as the acknowledger id.
        /// </summary>
        public AlarmConditionHelper(AlarmsSource alarmSource, string userName)
        {
            Constraints.ParameterNotNull(alarmSource, "alarmSource");
            _userName = userName;
            _alarmSource = alarmSource;
        }

        public void AckConditions(DataTable table, string comment)
        {
            Constraints.ParameterNotNull(table, "table");

            // The table must contain columns named "ProjectItemName" and "AlarmIndex", and each
            // row must hold a string and an int in them. A DBNull or another type fails the cast
            // and ends the loop with an exception.
            int projectItemNameIndex = table.Columns.IndexOf("ProjectItemName");
            int alarmIndexIndex = table.Columns.IndexOf("AlarmIndex");

            var errors = new List<Exception>();
            foreach (DataRow row in table.Rows)
            {
                var projectItemName = (string) row[projectItemNameIndex];
                var alarmIndex = (int) row[alarmIndexIndex];

                Exception error;
                ActiveAlarm alarm = _alarmSource.GetAlarm(projectItemName, alarmIndex);
                // A row whose alarm the source no longer holds is skipped and not counted as an
                // error.
                if (alarm != null)
                {
                    // A failure on one alarm does not stop the others. Errors are gathered and
                    // written once as a single trace entry at Error level; nothing is thrown
                    // to the caller.
                    if (!AckCondition(alarm, _userName, comment, out error) && error != null)
                        errors.Add(error);
                }
            }

            if (errors.Count > 0)
            {
                WebControlLog.Trace.TraceData(System.Diagnostics.TraceEventType.Error, 0,
                                                       new CompoundException(errors));
            }
        }

        /// <summary>
        /// Returns true only when the service call completes. A project item without an
        /// IAlarmAcknowledgementService gives false with an exception whose message is the resource
        /// text followed by the item name. Any exception from the service itself is returned
        /// through error.
        /// </summary>
        private static bool AckCondition(ActiveAlarm alarm, string acknowledgerId, string comment, out Exception error)
        {
            error = null;
            var projectItem = alarm.OwnedNode.ProjectItem;
            var alarmAcknowledgementService = (IAlarmAcknowledgementService)projectItem.GetService(typeof(IAlarmAcknowledgementService));
            if (alarmAcknowledgementService == null)
            {
                error = new Exception(String.Format("{0} {1}", Strings.AcknowledgementServiceNotFound, projectItem.Name));
                return false;
            }
            try
            {
                alarmAcknowledgementService.AckCondition((ITaggedObjectTreeNode)alarm.OwnedNode, alarm.TagName, alarm.Alarm, acknowledgerId, comment);
                return true;
            }
            catch (Exception ex)
            {
                error = ex;
                return false;
            }
        }
    }
}
