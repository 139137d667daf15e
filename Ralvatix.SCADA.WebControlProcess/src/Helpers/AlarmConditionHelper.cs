/*
 * Acknowledges the active alarms named by the rows of a DataTable. Each row supplies a project
 * item name and an alarm index, which AlarmsSource.GetAlarm turns back into an ActiveAlarm. The
 * alarm's owning project item then provides the acknowledgement service that does the work under
 * the stored user name. The index is a position in the source's current alarm list, so it names
 * the same alarm only if that list has not been refreshed since the row was built. A failure on
 * one row does not stop the rest; all failures are collected and traced together as a single
 * CompoundException.
 */
namespace Ralvatix.SCADA.WebControl.Process.Helpers
{
    using Ralvatix.ObjectModel.ConditionManaging;
    using Ralvatix.ObjectModel.ConditionManaging.ActiveAlarmConditions;
    using Ralvatix.ObjectModel.Trees;
    using System;
    using System.Collections.Generic;
    using Ralvatix.SCADA.WebControl.Process.Resources;
    using Ralvatix.Tools.Logging;
    using Ralvatix.Tools.Utilities;
    using System.Data;
    using System.Diagnostics;
    using Ralvatix.ObjectModel.ProjectManaging;

    public class AlarmConditionHelper
    {
        #region Fields            

        private readonly AlarmsSource _alarmSource;
        /// <summary>
        /// Passed as the acknowledger id for every acknowledgement; unlike alarmSource it is not
        /// null-checked.
        /// </summary>
        private readonly string _userName;
        #endregion        

        #region Ctor
        public AlarmConditionHelper(AlarmsSource alarmSource, string userName)
        {
            Constraints.ParameterNotNull(alarmSource, "alarmSource");

            _userName = userName;
            _alarmSource = alarmSource;
        }
        #endregion

        #region

        #region Public

        public void AckConditions(DataTable table, string comment)
        {
            Constraints.ParameterNotNull(table, "table");
            
            // Both columns must exist, because IndexOf returns -1 for a missing column and the row
            // indexer then throws.
            var projectItemNameIndex = table.Columns.IndexOf("ProjectItemName");
            var alarmIndextIndex = table.Columns.IndexOf("AlarmIndex");

            var errors = new List<Exception>();
            
            foreach (DataRow row in table.Rows)
            {
                // These direct casts throw if a cell is DBNull or holds a different type.
                var projectItemName = (string)row[projectItemNameIndex];
                var alarmIndex = (int)row[alarmIndextIndex];
                Exception error;
                
                var alarm = _alarmSource.GetAlarm(projectItemName, alarmIndex);
                // A row whose project item name is unknown or whose index is past the end of that
                // item's list gets no alarm and is skipped without any error.
                if (alarm != null)
                {
                    AckCondition(alarm, _userName, comment, out error);
                    if (error != null)
                    {
                        errors.Add(error);
                    }
                }
            }

            // Failures are only traced at Information level and are not rethrown, so the caller
            // cannot tell that any acknowledgement failed.
            if (errors.Count > 0)
            {
                WebControlProcessLog.Trace.TraceData(TraceEventType.Information, 0, new CompoundException(errors));
            }
        }

        #endregion

        #region Private
        
        /// <summary>
        /// Reports failure through the out parameter instead of throwing, which lets AckConditions
        /// carry on with the remaining rows; only exceptions raised by the service call itself are
        /// caught here.
        /// </summary>
        private static void AckCondition(ActiveAlarm alarm, string acknowledgerId, string comment, out Exception error)
        {
            error = null;
            var projectItem = ((ProjectItemBoundObject)alarm.OwnedNode).ProjectItem;
            var alarmAcknowledgementService = (IAlarmAcknowledgementService)projectItem.GetService(typeof(IAlarmAcknowledgementService));
            
            if (alarmAcknowledgementService == null)
            {
                // The message is the resource text followed by the project item's name.
                error = new Exception(string.Format("{0} {1}", Strings.AcknowledgementServiceNotFound, projectItem.Name));
                return;
            }

            try
            {
                alarmAcknowledgementService.AckCondition((ITaggedObjectTreeNode)alarm.OwnedNode, alarm.TagName, alarm.Alarm, acknowledgerId, comment);
            }
            catch (Exception e)
            {
                error = e;
            }
        }
        #endregion

        #endregion
    }
}
