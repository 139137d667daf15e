/*
 * Serializable enums that describe a schedule: one-time or recurring, daily frequency, recurrence
 * period, monthly subtype, ordinal position, time unit and a set of weekdays.
 */
using System;

namespace Ralvatix.Tools.ScheduleManaging
{
	[Serializable]
	public enum ScheduleType
	{
		Once = 0,
		Recurring = 1,
	}

	[Serializable]
	public enum DailyFrequencyType
	{
		Once = 0,
		Repeatedly = 1,
	}

	[Serializable]
	public enum RecurringJobType
	{
		Daily,
		Weekly,
		Monthly,
		Yearly,
	}
	
	[Serializable]	
	public enum MonthlyRecurringSubtype
	{
		DayOfMonthBasis = 0,
		WeekdayBasis = 1,
	}

	[Serializable]
	public enum OrdinalNumber
	{
		First = 0,
		Second = 1,
		Third = 2,
		Fourth = 3,
		Last = 4,
	}

	[Serializable]
	public enum TimeUnits
	{
		Hour = 0,
		Minute = 1,
		Second = 2,
		Millisecond = 3,
	}

	[Serializable]
	[Flags]
	public enum Weekdays
	{
		/// <summary>
		/// Each day is its own bit, so days combine with |; for example, Monday | Friday gives
		/// 0x11.
		/// </summary>
		Monday = 0x00000001,
		Tuesday = 0x00000002,
		Wednesday = 0x00000004,
		Thursday = 0x00000008,
		Friday = 0x00000010,
		Saturday = 0x00000020,
		Sunday = 0x00000040,
	}
}
