/*
 * Produces a table of the alarms that are active now. It copies the descriptor's column layout and
 * gets both the alarm manager and the active-alarms manager from the descriptor's owner. It turns
 * each active alarm into an AlarmLogItem, then fills every column whose caption matches a display
 * name of AlarmLogItemColumnType.
 */
using System;
using System.Data;
using System.Diagnostics;
using Ralvatix.ObjectModel.AlarmService.AlarmLog;
using Ralvatix.ObjectModel.AlarmService.Resources;
using Ralvatix.ObjectModel.AlarmServiceInterfaces;
using Ralvatix.ObjectModel.ConditionManaging;
using Ralvatix.ObjectModel.ConditionManaging.ActiveAlarmConditions;
using Ralvatix.ObjectModel.DataBase;
using Ralvatix.Tools.Alarms;
using Ralvatix.Tools.DataSources;
using Ralvatix.Tools.Parameters;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.AlarmService.DataSources.ActiveAlarms
{
    /// <summary>
    /// The alarms active now, one row per alarm with the chosen fields.
    /// </summary>
    public sealed class ActiveAlarmDataSource : DataSource
    {
        public ActiveAlarmDataSource(DataSourceDescriptor dataSourceDescriptor, IDataSourcesAndParametersRuntimeProvider dataRuntimeProvider)
            : base(dataSourceDescriptor, dataRuntimeProvider)
        {
        }

        protected override DataTable QueryData(ParameterValuesCollection parameters)
        {
            var descriptor = (ActiveAlarmDataSourceDescriptor)DataSourceDescriptor;
            // Clone copies only the columns, so the descriptor's cached schema table never
            // receives rows.
            DataTable dataTable = descriptor.QuerySchema().Clone();
            var serviceProvider = descriptor.Owner as IServiceProvider;
            // An owner that is not a service provider yields null, meaning no table at all. A
            // missing active-alarms manager below yields the empty table instead.
            if (serviceProvider == null)
                return null;
            // This may be null; it is passed on to GetObjectValue unchanged.
            var alarmManager = (IAlarmManager)serviceProvider.GetService(typeof(IAlarmManager));
            var activeAlarmsManager = (IActiveAlarmsManager)serviceProvider.GetService(typeof(IActiveAlarmsManager));
            if (activeAlarmsManager == null)
            {
                AlarmServiceLog.Trace.TraceData(TraceEventType.Error, 0, String.Format(Strings.ServiceNotFound, "IActiveAlarmsManager"));
                return dataTable;
            }
            foreach (ActiveAlarm activeAlarm in activeAlarmsManager.GetActiveAlarms())
            {
                IAlarmCondition condition = activeAlarm.Alarm;
                // Conditions without the log extension fall back to the active alarm's Name as
                // SourceId, with category 0 and group 0.
                var extention = condition as IAlarmLogExtention;
                var item = new AlarmLogItem
                {
                    TagName = activeAlarm.TagName,
                    LastChangingTime = condition.LastChangingTime,
                    LastAckTime = condition.LastAckTime,
                    Message = condition.ActiveSubCondition == null ? string.Empty : condition.ActiveSubCondition.Description,
                    Active = condition.Active,
                    Acked = condition.Acked,
                    AcknowledgerId = condition.AcknowledgerID,
                    Comment = condition.Comment,
                    SourceId = extention == null ? activeAlarm.Name : extention.SourceId,
                    Category = extention == null ? 0 : extention.CategoryId,
                    GroupId = extention == null ? 0 : extention.GroupId
                };
                DataRow row = dataTable.NewRow();
                // Columns are matched back to fields through their Caption, which QuerySchema sets
                // to the display name. A caption with no matching enum value leaves that cell at
                // its default, DBNull.
                foreach (DataColumn column in dataTable.Columns)
                {
                    object enumValue = TypeUtilities.GetEnumValueByDisplayName(column.Caption, typeof(AlarmLogItemColumnType));
                    // A null field value is stored as DBNull.
                    if (enumValue != null)
                        row[column] = AlarmLogItemColumnTypeHelper.GetObjectValue(item, (AlarmLogItemColumnType)enumValue, alarmManager) ?? DBNull.Value;
                }
                dataTable.Rows.Add(row);
            }
            return dataTable;
        }
    }
}
