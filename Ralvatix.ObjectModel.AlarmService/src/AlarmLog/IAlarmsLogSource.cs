/*
 * Contract for an alarm log source: Init, fetching all alarms or a project item's alarms between
 * two times, and reporting the first visible item's timestamp and the visible count.
 */
using Ralvatix.ObjectModel.DataBase;
using Ralvatix.ObjectModel.ProjectManaging;

namespace Ralvatix.ObjectModel.AlarmService.AlarmLog
{
    public interface IAlarmsLogSource
    {
        AlarmLogItem[] GetAlarms();
        AlarmLogItem[] GetAlarms(IProjectItem projectItem, System.DateTime startTime, System.DateTime endTime);
        void GetVisibleItemsInfo(out System.DateTime firstVisibleItemTimeStamp, out int count);
        void Init();
    }
}
