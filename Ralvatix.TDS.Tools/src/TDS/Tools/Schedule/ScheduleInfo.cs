using System;
using System.Xml.Serialization;

namespace Ralvatix.TDS.Tools.Schedule
{
    /// <summary>
    /// Class to store as an item in the Schedules collection list
    /// </summary>
    [Serializable]
    public class ScheduleInfo
    {
        /// <summary>
        /// The server assigned ID for the schedule, not used by the client
        /// </summary>
        public int ID;
        /// <summary>
        /// Enables the schedule - must be True for otherwise should not execute, even if AutoStart is True
        /// </summary>
        public bool Enable;
        /// <summary>
        /// Should be set to True when the schedule is executing, otherwise has no effect
        /// </summary>
        public bool Started;
        /// <summary>
        /// The schedule will automatically start a task from the tasks it contains at the time specified by StartDateTime
        /// </summary>
        public bool AutoStart;
        /// <summary>
        /// The schedule will automatically stop a task from the tasks it contains at the time specified by StopDateTime or StartDateTime + Duration
        /// </summary>
        public bool AutoStop;
        /// <summary>
        /// Repeat the event daily
        /// </summary>
        public bool Repeat;
        /// <summary>
        /// The name of the schedule
        /// </summary>
        public string Name;
        /// <summary>
        /// The date and time to start the schedule if AutoStart is True or just the execution of the schedule tasks manually
        /// </summary>
        public DateTime StartDateTime;
        /// <summary>
        /// The date and time to stop the schedule if AutoStop is True
        /// </summary>
        public DateTime StopDateTime;

        /// <summary>
        /// Initializes a new ScheduleInfo object to default values with the specified name
        /// </summary>
        /// <param name="scheduleName">Name of the schedule</param>
        public ScheduleInfo(string scheduleName)
        {
            ID = 0;
            Name = scheduleName;
            // Repeat is not assigned here and stays false by field default.
            Enable = Started = AutoStart = AutoStop = false;
            // Both times are read from the same DateTime.Now value, so start and stop begin equal,
            // in local time, until set.
            StartDateTime = StopDateTime = DateTime.Now;
        }

        /// <summary>
        /// Initializes a new default ScheduleInfo object and sets the schedule ID
        /// </summary>
        /// <param name="scheduleID">The server assigned ID for the schedule</param>
        public ScheduleInfo(int scheduleID)
        {
            // All other fields keep their type defaults: Name is null, every flag is false and
            // both times are DateTime.MinValue, unlike the name constructor, which sets the times
            // to now.
            ID = scheduleID;
        }

        /// <summary>
        /// Initializes a new default ScheduleInfo object
        /// </summary>
        public ScheduleInfo()
        {
        }

        /// <summary>
        /// Returns a string representation of the object
        /// </summary>
        /// <returns>Name of the schedule</returns>
        public override string ToString()
        {
            // List controls show this text, so an entry built without a name returns null and
            // shows no label.
            return this.Name;
        }
    }
}
