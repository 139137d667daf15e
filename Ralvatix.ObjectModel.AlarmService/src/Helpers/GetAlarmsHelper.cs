using System;
using System.Collections.Generic;
using System.Linq;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.DataBase;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.AlarmServiceInterfaces;
using System.Globalization;

namespace Ralvatix.ObjectModel.AlarmService.Helpers
{
	public static class GetAlarmsHelper
	{
		/// <summary>
		/// It's a helper for ReadAlarms, ReadAlarmsByID and ReadLastAlarms methods in AlarmService. Helps getting logitem from log source and sending an event if no item exists
		/// </summary>
		/// <param name="source">Source of log</param>
		/// <param name="manager">Alarm manager bound to the project item</param>
		/// <param name="startTime">Start time</param>
		/// <param name="endTime">End time</param>
		/// <param name="count">Maximum count of events returned when bounds are cut off</param>
		/// <param name="includeBounds">Whether bounds are included</param>
		/// <param name="cutOffBounds">Whether the boundary events are removed</param>
		/// <returns>The array of log items</returns>
		public static AlarmLogItem[] ReadAlarms(Ralvatix.ObjectModel.AlarmService.AlarmLog.IAlarmsLogSource source, IAlarmManager manager,
			DateTime startTime, DateTime endTime, int count, bool includeBounds, bool cutOffBounds)
		{
			Constraints.CheckNotNull(startTime, "startTime");
			Constraints.CheckNotNull(endTime, "endTime");
			Constraints.CheckNotNull(source, "source");
			Constraints.CheckNotNull(manager, "source");

			// The manager must also be bound to a project item, because the log is queried per
			// project item.
			IProjectItemBoundObject p_item = manager as IProjectItemBoundObject;
			Constraints.CheckNotNull(p_item, "source");

			IProjectItem projectItem = p_item.ProjectItem;
			Constraints.CheckNotNull(projectItem, "source");

			List<AlarmLogItem> resultCollection = source.GetAlarms(projectItem, startTime, endTime).ToList();

			if (cutOffBounds && resultCollection.Any())
			{
				// A start later than the end means entries are expected in descending time order,
				// so the comparisons at each edge are reversed.
				if (startTime > endTime)
				{
					// Only one entry is dropped at each edge; times are compared in UTC, so local
					// inputs are converted first.
					if (resultCollection.Count > 0 && resultCollection[0].LastChangingTime > startTime.ToUniversalTime())
						resultCollection.RemoveAt(0);

					if (resultCollection.Count > 0 && resultCollection[resultCollection.Count - 1].LastChangingTime < endTime.ToUniversalTime())
						resultCollection.RemoveAt(resultCollection.Count - 1);
				}
				else
				{
					if (resultCollection.Count > 0 && resultCollection[0].LastChangingTime < startTime.ToUniversalTime())
						resultCollection.RemoveAt(0);

					if (resultCollection.Count > 0 && resultCollection[resultCollection.Count - 1].LastChangingTime > endTime.ToUniversalTime())
						resultCollection.RemoveAt(resultCollection.Count - 1);
				}

				//If cut off bounds and return count is needed
				if (resultCollection.Count >= count && count > 0)
					resultCollection = resultCollection.Take(count).ToList();
			}
			
			// An empty result raises a manager event naming the requested range in invariant
			// culture, but the empty array is still returned.
			if (!resultCollection.Any())
				AlarmServiceHelper.SendSimpleEvent(projectItem, projectItem.Name, 2, 500, EventSource.Manager,
					string.Format(Resources.Strings.NoEventsToExport, startTime.ToString(CultureInfo.InvariantCulture), endTime.ToString(CultureInfo.InvariantCulture)));

			return resultCollection.ToArray();
		}
	}
}
