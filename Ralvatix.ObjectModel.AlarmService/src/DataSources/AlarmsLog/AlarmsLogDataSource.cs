/*
 * Builds the alarm log report table for a query from alarms currently held by the active alarms
 * manager, not from stored history. QueryData gets its services from the descriptor's owner and
 * reads the start and end times from the parameters. It then collects acknowledgeable active
 * alarms and inactive unacknowledged alarms as AlarmLogItem objects, sorts them, and keeps those
 * changed within the time window. Each kept item becomes a row by matching column captions to
 * AlarmLogItemColumnType display names. Timestamps of unspecified kind are treated as UTC
 * throughout.
 */
using System;
using System.Collections.Generic;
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

namespace Ralvatix.ObjectModel.AlarmService.DataSources.AlarmsLog
{
	/// <summary>
	/// This is Alarm Reporting DataSource. 
	/// </summary>
	public sealed class AlarmsLogDataSource : DataSource
	{	
		/// <summary>
		/// Initialize a new instance of AlarmsLogDataSource class.
		/// </summary>
		/// <param name="dataSourceDescriptor">IDataSourceDescriptor provides the description of the AlarmsLogDataSource.</param>
		/// <param name="dataRuntimeProvider">IDataRuntimeProvider provides services to query parameter values.</param>
		public AlarmsLogDataSource(DataSourceDescriptor dataSourceDescriptor, IDataSourcesAndParametersRuntimeProvider dataRuntimeProvider)
			: base(dataSourceDescriptor, dataRuntimeProvider)
		{
		}

		/// <summary>
		/// This is AlarmsLogDataSourceDescriptor.
		/// </summary>
		private AlarmsLogDataSourceDescriptor Descriptor
		{
			// The cast throws InvalidCastException if the data source was built with any other
			// descriptor type.
			get { return (AlarmsLogDataSourceDescriptor)DataSourceDescriptor; }
		}

		private static IActiveAlarmsManager GetActiveAlarmsManager(System.IServiceProvider item)
		{
			// A missing service is only logged as a warning, and null is returned. QueryData then
			// skips collecting alarms and returns an empty table instead of failing.
			IActiveAlarmsManager activeAlarmsManager = (IActiveAlarmsManager)item.GetService(typeof(IActiveAlarmsManager));
			if (activeAlarmsManager == null)
				ObjectModelLog.Trace.TraceData( TraceEventType.Warning, 0, String.Format(Strings.ServiceNotFound, "IActiveAlarmsManager") );
			return activeAlarmsManager;
		}

		private static AlarmLogItem ConvertAlarmConditionToAlarmLogItem(string tagName, IAlarmCondition condition)
		{
			DateTime lastChangingTime = condition.LastChangingTime;
			// Marking an unspecified time as UTC matters later. QueryData calls ToUniversalTime on
			// any non-UTC time, which would shift an unspecified value by the local offset.
			if (lastChangingTime.Kind == DateTimeKind.Unspecified)
				lastChangingTime = DateTime.SpecifyKind(lastChangingTime, DateTimeKind.Utc);

			// Each IAlarmLogExtention cast throws if the condition does not implement that
			// interface. Id is a fresh Guid on every call, so the same active alarm gets a
			// different Id in each query.
			AlarmLogItem alarmLogItem = new AlarmLogItem()
			{
				TagName = tagName,
				LastChangingTime = lastChangingTime,
				SourceId = ((IAlarmLogExtention)condition).SourceId,
				Message = condition.ActiveSubCondition.Description,
				Active = condition.Active,
				Acked = condition.Acked,
				Category = ((IAlarmLogExtention)condition).CategoryId,
				GroupId = ((IAlarmLogExtention)condition).GroupId,
				AlarmParameterValue = ((IAlarmLogExtention)condition).AlarmParameterValue,
				Id = Guid.NewGuid(),
				ActiveSubCondition = condition.ActiveSubCondition.Name,
				ConditionTypeName = ((IAlarmLogExtention)condition).ConditionTypeName
			};
			// Acknowledgement fields are copied only for acknowledged alarms. Otherwise they get
			// empty strings and a default DateTime, which has unspecified kind.
			if (alarmLogItem.Acked)
			{
				alarmLogItem.AcknowledgerId = condition.AcknowledgerID;
				DateTime lastAckTime = condition.LastAckTime;

				if (lastAckTime.Kind == DateTimeKind.Unspecified)
					lastAckTime = DateTime.SpecifyKind(lastAckTime, DateTimeKind.Utc);

				alarmLogItem.LastAckTime = lastAckTime;
				alarmLogItem.Comment = condition.Comment;
			}
			else
			{
				alarmLogItem.AcknowledgerId = String.Empty;
				alarmLogItem.Comment = String.Empty;
				alarmLogItem.LastAckTime = new System.DateTime();
			}
			return alarmLogItem;
		}

		/// <summary>
		/// Returns a new item rather than the manager's instance, keeping the original Id and
		/// giving both timestamps UTC kind when their kind was unspecified.
		/// </summary>
		private static AlarmLogItem ConvertToAlarmLogItem(string tagName, AlarmLogItem alarmLogItem)
		{
			DateTime lastChangingTime = alarmLogItem.LastChangingTime;

			if (lastChangingTime.Kind == DateTimeKind.Unspecified)
				lastChangingTime = DateTime.SpecifyKind(lastChangingTime, DateTimeKind.Utc);


			DateTime lastAckTime = alarmLogItem.LastAckTime;

			if (lastAckTime.Kind == DateTimeKind.Unspecified)
				lastAckTime = DateTime.SpecifyKind(lastAckTime, DateTimeKind.Utc);

			return new AlarmLogItem()
			{
				TagName = tagName,
				TreeNodeId = alarmLogItem.TreeNodeId,
				LastChangingTime = lastChangingTime,
				LastAckTime = lastAckTime,
				SourceId = alarmLogItem.SourceId,
				Message = alarmLogItem.Message,
				Active = alarmLogItem.Active,
				Acked = alarmLogItem.Acked,
				Category = alarmLogItem.Category,
				GroupId = alarmLogItem.GroupId,
				AlarmParameterValue = alarmLogItem.AlarmParameterValue,
				AcknowledgerId = alarmLogItem.AcknowledgerId,
				Comment = alarmLogItem.Comment,
				Id = alarmLogItem.Id,
				ActiveSubCondition = alarmLogItem.ActiveSubCondition,
				ConditionTypeName = alarmLogItem.ConditionTypeName
			};
		}


		/// <summary>
		/// See <see cref="Ralvatix.Tools.DataSources.DataSource.QueryData(ParameterValuesCollection)"/>.
		/// </summary>
		protected override DataTable QueryData(ParameterValuesCollection parameters)
		{
			// The DateTime kinds of the parameter values are arranged before the start and end
			// times are read, so they can be compared with the UTC item times below.
			ParametersHelper.ArrangeParametersDateTimeKind(parameters);

			// Clone copies only the schema, without rows, so filling the result never changes the
			// descriptor's schema.
			DataTable dataTable = (DataTable)Descriptor.QuerySchema().Clone();

			System.IServiceProvider serviceProvider = Descriptor.Owner as System.IServiceProvider;
			// This returns null, not an empty table, as does a missing IAlarmManager, so callers
			// must handle both results.
			if (serviceProvider == null)
				return null;

			IAlarmManager alarmManager = (IAlarmManager)serviceProvider.GetService(typeof(IAlarmManager));
			if (alarmManager == null)
			{
				AlarmServiceLog.Trace.TraceData(TraceEventType.Error, 0, String.Format(Strings.ServiceNotFound, "IAlarmManager"));
				return null;
			}

			string error;
			// A parameter error is only logged; the value returned is still used as the bound of
			// the window.
			DateTime startTime = ParametersHelper.GetParameterValue<DateTime>(parameters, Descriptor.StartDateTime, Descriptor.StartTimeParameter, out error);
			if (error.Length > 0)
				AlarmServiceLog.Trace.TraceData(TraceEventType.Error, 0, String.Format(Strings.ParameterError, Descriptor.Name, error));

			DateTime endTime = ParametersHelper.GetParameterValue<DateTime>(parameters, Descriptor.EndDateTime, Descriptor.EndTimeParameter, out error);
			if (error.Length > 0)
				AlarmServiceLog.Trace.TraceData(TraceEventType.Error, 0, String.Format(Strings.ParameterError, Descriptor.Name, error));

			List<AlarmLogItem> alarmLogItems = new List<AlarmLogItem>(0);
			IActiveAlarmsManager activeAlarmsManager = GetActiveAlarmsManager(serviceProvider);
			if (activeAlarmsManager != null)
			{
				// Any exception while enumerating is logged, and the items gathered before it are
				// still reported.
				try
				{
					foreach (ActiveAlarm activeAlarm in activeAlarmsManager.GetActiveAlarms())
					{
						IAlarmCondition condition = activeAlarm.Alarm;
						// Active alarms that need no acknowledgement are left out of the log.
						if (condition.AcknowledgeRequired)
							alarmLogItems.Add(ConvertAlarmConditionToAlarmLogItem(activeAlarm.TagName, condition));
					}

					foreach (AlarmLogItem item in activeAlarmsManager.GetUnActiveUnAckedAlarms())
						alarmLogItems.Add(ConvertToAlarmLogItem(item.TagName, item));
				}
				catch (Exception ex)
				{
					ObjectModelLog.Trace.TraceData(TraceEventType.Error, 0, ex);
				}
			}

			List<AlarmLogItem> filteredItems = new List<AlarmLogItem>();
			// Sorting before filtering means the rows follow the order AlarmLogItemComparer
			// defines.
			alarmLogItems.Sort(new AlarmLogItemComparer());

			foreach (AlarmLogItem item in alarmLogItems)
			{
				DateTime changingTime = item.LastChangingTime;
				if (changingTime.Kind != DateTimeKind.Utc)
					changingTime = changingTime.ToUniversalTime();

				// The window is open at the start and closed at the end. With a start of 10:00 and
				// an end of 11:00, an item changed at exactly 10:00 is dropped, while one changed
				// at 11:00 is kept.
				if (changingTime > startTime && changingTime <= endTime)
					filteredItems.Add(item);
			}

			foreach (AlarmLogItem item in filteredItems)
			{
				DataRow row = dataTable.NewRow();
				int unknownColumns = 0;
				foreach (DataColumn column in dataTable.Columns)
				{
					// Columns are matched by Caption but written by ColumnName, so a caption must
					// equal an enum display name for the column to get a value.
					object enumValue = TypeUtilities.GetEnumValueByDisplayName(column.Caption, typeof(AlarmLogItemColumnType));
					if (enumValue != null)
					{
						AlarmLogItemColumnType columnType = (AlarmLogItemColumnType)enumValue;
						row[column.ColumnName] = AlarmLogItemColumnTypeHelper.GetObjectValue(item, columnType, alarmManager);
					}
					else
					{
						// A column with no matching enum value keeps the default value that NewRow
						// gave it.
						unknownColumns++;
					}
				}

				// A row is added only when at least one of its columns maps to an alarm log field.
				// With 5 columns and 5 unknown, 5 < 5 is false and the row is dropped.
				if (unknownColumns < dataTable.Columns.Count)
					dataTable.Rows.Add(row);
			}

			// The table can be empty when no alarms fall in the window or no active alarms manager
			// was found.
			return dataTable;
		}
	}
}
