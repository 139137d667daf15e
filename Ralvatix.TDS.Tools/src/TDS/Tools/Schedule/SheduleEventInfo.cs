/*
 * Defines the schedule status values, bit-flag enums for days of the week and months, and a
 * serializable struct that holds one schedule entry's start, period and daily, weekly or monthly
 * recurrence fields.
 */
using System;

namespace Ralvatix.TDS.Tools.Schedule
{
    public enum ScheduleStatus
    {
        Start,
        Disable,
        Stop,
        Wait
    }

    [Serializable()]
    public enum EDayOfWeek : int
    {
        /// <summary>
        /// Each day is a separate bit, so days combine with OR: Monday | Friday = 0x22.
        /// System.DayOfWeek numbers Sunday as 0, so converting a DayOfWeek value d gives 1 &lt;&lt;
        /// (int)d.
        /// </summary>
        Sunday = 0x01,
        Monday = 0x02,
        Tuesday = 0x04,
        Wednesday = 0x08,
        Thursday = 0x10,
        Friday = 0x20,
        Saturday = 0x40
    }

    [Serializable()]
    public enum EMonthInYear
    {
        /// <summary>
        /// Twelve separate bits from 0x001 to 0x800, so a mask covering the whole year is 0xFFF.
        /// </summary>
        January = 0x01,
        February = 0x02,
        March = 0x04,
        April = 0x08,
        May = 0x10,
        June = 0x20,
        July = 0x40,
        August = 0x80,
        September = 0x100,
        October = 0x200,
        November = 0x400,
        December = 0x800,
    }
        

    
    /// <summary>
    /// Being a struct with public fields, each assignment copies every field, and changing a copy
    /// leaves the original as it was.
    /// </summary>
    [Serializable()]
    public struct SheduleEventInfo
    {
        
        public int ID;
        public int ScheduleID;
        public int EventType;

        public DateTime StartDateTime;
        public DateTime LastStartTime;
        public int Period;

        public bool Daily;
        public int RepeatDay;

        public bool Weekly;
        public int RepeatWeek;
        public int DayOfWeek;
        

        public bool Monthly;
        public int DayOfMonth;
        public int WeekOfMonth;
        public int DayWeekOfMonth;
        public int Month;

    }
}
