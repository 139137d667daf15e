/*
 * Holds the editable settings of a job schedule, either a single launch or a recurring pattern,
 * and turns them into a Schedule object or a readable sentence. A builder starts from defaults or
 * from an existing Schedule, copying only the values that the schedule's chosen modes use. Each
 * public property is gated by the mode properties above it, so callers must set ScheduleType, then
 * RecurringJobType or DailyFrequency, then the subtype, before touching the detail values. A read
 * or write out of mode throws InvalidOperationException. GetSchedule and the copy constructor work
 * on the fields directly and skip both the gates and the range checks. Description renders the
 * current settings in Russian or English, with help from the nested Utility class.
 */
using System;
using System.Linq;
using System.Text;
using System.Globalization;
using System.Threading;
using Ralvatix.Tools.Resources;
using Ralvatix.Tools.UIBlocks.ScheduleManaging;

namespace Ralvatix.Tools.ScheduleManaging
{
    /// <summary>
    /// Mutable settings holder. No setter clears fields of other modes, so switching a mode away
    /// and back brings back the detail values entered earlier instead of resetting them.
    /// </summary>
    public class ScheduleBuilder
    {
        #region Members

        /// <summary>
        /// Top-level switch: Once uses only _oneTimeJobDateTime, Recurring uses everything from
        /// _recurringJobType down. It stays at default(ScheduleType) until it is set or copied from
        /// a Schedule.
        /// </summary>
        ScheduleType _scheduleType;
        /// <summary>
        /// Single launch moment, kept with DateTimeKind.Local by both the constructor and the
        /// OneTimeJobDateTime setter.
        /// </summary>
        DateTime _oneTimeJobDateTime;
        /// <summary>
        /// Chooses which of the daily, weekly, monthly or yearly groups below a recurring schedule
        /// uses.
        /// </summary>
        RecurringJobType _recurringJobType;

        /// <summary>
        /// Interval in days; the setter accepts 1 to 366.
        /// </summary>
        int _dailyRecurringDaysCount = 1;

        int _weeklyRecurringWeeksCount = 1;
        /// <summary>
        /// Set of days tested with the &amp; operator in Description; it starts as Weekdays.Sunday.
        /// </summary>
        Weekdays _weeklyRecurringWeekdays = Weekdays.Sunday;

        /// <summary>
        /// Chooses between a fixed day number (the two fields below) and an ordinal weekday (the
        /// three fields after them).
        /// </summary>
        MonthlyRecurringSubtype _monthlyRecurringSubtype;
        int _monthlyRecurringDayOfMonth = 1;
        /// <summary>
        /// Month interval for the day-of-month form. The weekday form keeps its own interval in
        /// _monthlyRecurring_WD_MonthOrdNum, so each value survives a switch of subtype.
        /// </summary>
        int _monthlyRecurring_DM_MonthOrdNum = 1;
        OrdinalNumber _ordinalWeekdayOfMonth;
        DayOfWeek _weekDayInMonth = DayOfWeek.Monday;
        int _monthlyRecurring_WD_MonthOrdNum = 1;

        int _yearlyRecurringYearsCount = 1;
        /// <summary>
        /// Yearly schedules reuse the monthly subtype enum. DayOfMonthBasis uses
        /// _yearlyRecurringDayOfMonth, WeekdayBasis uses the ordinal and weekday pair, and both use
        /// _yearlyRecurringMonthOrdNum as the month, 1 to 12.
        /// </summary>
        MonthlyRecurringSubtype _yearlyRecurringSubtype;
        int _yearlyRecurringDayOfMonth = 1;
        OrdinalNumber _yearlyRecurringWeekdayOrdNum;
        DayOfWeek _yearlyRecurringWeekday = DayOfWeek.Monday;
        int _yearlyRecurringMonthOrdNum = 1;

        /// <summary>
        /// Chooses either one run per day at _onceADayExecutionTime, or repeated runs every
        /// _unitsCountForRepeatedDailyJob units of _unitTypeForRepeatedDailyJob between the start
        /// and end times below.
        /// </summary>
        DailyFrequencyType _dailyFrequencyType;
        TimeSpan _onceADayExecutionTime;
        int _unitsCountForRepeatedDailyJob = 1;
        TimeUnits _unitTypeForRepeatedDailyJob;
        TimeSpan _startTimeForRepeatedDailyJob;
        TimeSpan _endTimeForRepeatedDailyJob;
        /// <summary>
        /// Extra start time paired with _useStartSystemTime. Description prints it only in the
        /// Russian text, and only when the flag is set.
        /// </summary>
        TimeSpan _startSystemTimeForRepeatedDailyJob;
        bool _useStartSystemTime;

        /// <summary>
        /// When set, the schedule is bounded by _periodStartDate and the nullable _periodEndDate. A
        /// null end prints only the start date.
        /// </summary>
        bool _useDurationSetting;
        DateTime _periodStartDate;
        DateTime? _periodEndDate;

        #endregion

        #region Constructors

        /// <summary>
        /// Defaults describe a repeated window covering the whole day, a once-a-day time of
        /// midnight, a zero extra start time, and a period starting today. Every count field is
        /// already 1 from its initializer.
        /// </summary>
        public ScheduleBuilder()
        {
            // Seconds and milliseconds are zeroed so the default launch time falls on a whole
            // minute. DateTime.Now is read once, so all parts come from the same reading.
            DateTime now = DateTime.Now;
            _oneTimeJobDateTime = new DateTime(now.Year, now.Month, now.Day, now.Hour, now.Minute, 0, 0, DateTimeKind.Local);
            // Midnight is the default once-a-day time. TimeSpan.ToString prints it as 00:00:00 in
            // Description.
            _onceADayExecutionTime = new TimeSpan(0, 0, 0);
            _startTimeForRepeatedDailyJob = new TimeSpan(0, 0, 0);
            // One second before midnight, so the default window spans the whole day from 00:00:00
            // to 23:59:59.
            _endTimeForRepeatedDailyJob = new TimeSpan(23, 59, 59);
            _startSystemTimeForRepeatedDailyJob = new TimeSpan(0, 0, 0);
            // Date drops the time of day, so the period starts at midnight of the current local
            // day. This is a second clock reading, apart from the one taken above.
            _periodStartDate = DateTime.Now.Date;
        }

        /// <summary>
        /// Chaining to this() first fills every field with its default. Only the values that the
        /// source schedule's modes use are then copied, and the rest keep their defaults. Fields
        /// are assigned directly, so the setters' mode gates and range checks do not apply to
        /// copied values. A null schedule throws NullReferenceException at the first member access.
        /// </summary>
        public ScheduleBuilder(Schedule schedule)
            : this()
        {
            //common
            _scheduleType = schedule.ScheduleType;

            // For a ScheduleType other than Once or Recurring, nothing further is copied, and only
            // _scheduleType differs from the defaults.
            switch (schedule.ScheduleType)
            {
                case ScheduleType.Once:
                    _oneTimeJobDateTime = schedule.OneTimeJobDateTime;
                    break;
                case ScheduleType.Recurring:
                    _recurringJobType = schedule.RecurringJobType;

                    // Only the active group is copied. For a Weekly source, for instance,
                    // _dailyRecurringDaysCount stays 1 and the monthly and yearly fields keep
                    // their defaults.
                    switch (schedule.RecurringJobType)
                    {
                        case RecurringJobType.Daily:
                            _dailyRecurringDaysCount = schedule.DailyRecurringDaysCount;
                            break;
                        case RecurringJobType.Weekly:
                            _weeklyRecurringWeeksCount = schedule.WeeklyRecurringWeeksCount;
                            _weeklyRecurringWeekdays = schedule.WeeklyRecurringWeekdays;
                            break;
                        case RecurringJobType.Monthly:
                            _monthlyRecurringSubtype = schedule.MonthlyRecurringSubtype;
                            // Within the monthly group, only the chosen subtype's fields come
                            // across. The interval of the other subtype stays at 1.
                            switch (schedule.MonthlyRecurringSubtype)
                            {
                                case MonthlyRecurringSubtype.DayOfMonthBasis:
                                    _monthlyRecurringDayOfMonth = schedule.MonthlyRecurringDayOfMonth;
                                    _monthlyRecurring_DM_MonthOrdNum = schedule.MonthlyRecurring_DM_MonthOrdNum;
                                    break;
                                case MonthlyRecurringSubtype.WeekdayBasis:
                                    _ordinalWeekdayOfMonth = schedule.OrdinalWeekdayOfMonth;
                                    _weekDayInMonth = schedule.WeekdayInMonth;
                                    _monthlyRecurring_WD_MonthOrdNum = schedule.MonthlyRecurring_WD_MonthOrdNum;
                                    break;
                            }
                            break;
                        case RecurringJobType.Yearly:
                            // Years count and month are copied for both yearly subtypes, because
                            // Description and GetSchedule use the month in either form.
                            _yearlyRecurringYearsCount = schedule.YearlyRecurringYearsCount;
                            _yearlyRecurringMonthOrdNum = schedule.YearlyRecurringMonthOrdNum;

                            _yearlyRecurringSubtype = schedule.YearlyRecurringSubtype;
                            switch (_yearlyRecurringSubtype)
                            {
                                case MonthlyRecurringSubtype.DayOfMonthBasis:
                                    _yearlyRecurringDayOfMonth = schedule.YearlyRecurringDayOfMonth;
                                    break;
                                case MonthlyRecurringSubtype.WeekdayBasis:
                                    _yearlyRecurringWeekdayOrdNum = schedule.YearlyRecurringWeekdayOrdNum;
                                    _yearlyRecurringWeekday = schedule.YearlyRecurringWeekday;
                                    break;
                            }

                            break;
                    }

                    // Daily frequency and the duration settings are copied for every recurring
                    // type, after the type-specific block. Once schedules skip them.
                    _dailyFrequencyType = schedule.DailyFrequency;
                    switch (schedule.DailyFrequency)
                    {
                        case DailyFrequencyType.Once:
                            _onceADayExecutionTime = schedule.OnceADayExecutionTime;
                            break;
                        case DailyFrequencyType.Repeatedly:
                            // All six repeated-run values are copied together, including the extra
                            // start time and its flag.
                            _unitTypeForRepeatedDailyJob = schedule.UnitTypeForRepeatedJob;
                            _unitsCountForRepeatedDailyJob = schedule.UnitsCountRepeatedDailyJob;
                            _startTimeForRepeatedDailyJob = schedule.StartTimeForRepeatedDailyJob;
                            _endTimeForRepeatedDailyJob = schedule.EndTimeForRepeatedDailyJob;
                            _startSystemTimeForRepeatedDailyJob = schedule.StartSystemTimeForRepeatedDailyJob;
                            _useStartSystemTime = schedule.UseStartSystemTime;
                            break;
                    }

                    _useDurationSetting = schedule.UseDurationOption;
                    // When the source does not use the duration option, _periodStartDate stays at
                    // today's date from this() and _periodEndDate stays null.
                    if (schedule.UseDurationOption)
                    {
                        _periodStartDate = schedule.PeriodStartDate;
                        _periodEndDate = schedule.PeriodEndDate;
                    }

                    break;
            }
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Settable at any time, and changing it clears nothing. Every other property's gate ends
        /// in a check of this value.
        /// </summary>
        public ScheduleType ScheduleType
        {
            get
            {
                return _scheduleType;
            }
            set
            {
                _scheduleType = value;
            }
        }

        /// <summary>
        /// Readable and writable only while ScheduleType is Once.
        /// </summary>
        public DateTime OneTimeJobDateTime
        {
            get
            {
                // The exception message comes from the Strings resources, so its text follows the
                // resource culture.
                if (this.ScheduleType != ScheduleType.Once)
                    throw new InvalidOperationException(Strings.OneTimeScheduleProperty);

                return _oneTimeJobDateTime;
            }
            set
            {
                if (this.ScheduleType != ScheduleType.Once)
                    throw new InvalidOperationException(Strings.OneTimeScheduleProperty);

                // Rebuilding from Ticks keeps the clock reading and only relabels the kind. A UTC
                // value of 10:00 is stored as local 10:00, not converted.
                _oneTimeJobDateTime = new DateTime(value.Ticks, DateTimeKind.Local);
            }
        }

        /// <summary>
        /// Gate for the four recurring groups. Its own check on ScheduleType runs first whenever a
        /// deeper property calls it.
        /// </summary>
        public RecurringJobType RecurringJobType
        {
            get
            {
                if (this.ScheduleType != ScheduleType.Recurring)
                    throw new InvalidOperationException(Strings.RecurringScheduleProperty);

                return _recurringJobType;
            }
            set
            {
                if (this.ScheduleType != ScheduleType.Recurring)
                    throw new InvalidOperationException(Strings.RecurringScheduleProperty);

                _recurringJobType = value;
            }
        }

        public int DailyRecurringDaysCount
        {
            get
            {
                // Calls the RecurringJobType getter. On a Once builder this throws with the
                // recurring message before its own daily check runs.
                if (this.RecurringJobType != RecurringJobType.Daily)
                    throw new InvalidOperationException(Strings.DailyRecurringScheduleProperty);

                return _dailyRecurringDaysCount;
            }
            set
            {
                if (this.RecurringJobType != RecurringJobType.Daily)
                    throw new InvalidOperationException(Strings.DailyRecurringScheduleProperty);

                // Example: 0 or 367 throws ArgumentOutOfRangeException. Its message is built from
                // Strings.ArgumentOutOfRange with the bounds 1 and 366 and the rejected value.
                if (value < 1 || value > 366)
                    throw new ArgumentOutOfRangeException("value", value, String.Format(Strings.ArgumentOutOfRange, 1, 366, value));

                _dailyRecurringDaysCount = value;
            }
        }

        public int WeeklyRecurringWeeksCount
        {
            get
            {
                if (this.RecurringJobType != RecurringJobType.Weekly)
                    throw new InvalidOperationException(Strings.WeeklyRecurringScheduleProperty);

                return _weeklyRecurringWeeksCount;
            }
            set
            {
                if (this.RecurringJobType != RecurringJobType.Weekly)
                    throw new InvalidOperationException(Strings.WeeklyRecurringScheduleProperty);

                // Accepts an interval of 1 to 52 weeks.
                if (value < 1 || value > 52)
                    throw new ArgumentOutOfRangeException("value", value, String.Format(Strings.ArgumentOutOfRange, 1, 52, value));

                _weeklyRecurringWeeksCount = value;
            }
        }

        /// <summary>
        /// Any Weekdays value is stored, including combinations of days. Description names each
        /// member contained in it.
        /// </summary>
        public Weekdays WeeklyRecurringWeekdays
        {
            get
            {
                if (this.RecurringJobType != RecurringJobType.Weekly)
                    throw new InvalidOperationException(Strings.WeeklyRecurringScheduleProperty);

                return _weeklyRecurringWeekdays;
            }
            set
            {
                if (this.RecurringJobType != RecurringJobType.Weekly)
                    throw new InvalidOperationException(Strings.WeeklyRecurringScheduleProperty);

                _weeklyRecurringWeekdays = value;
            }
        }

        public MonthlyRecurringSubtype MonthlyRecurringSubtype
        {
            get
            {
                if (this.RecurringJobType != RecurringJobType.Monthly)
                    throw new InvalidOperationException(Strings.MonthlyRecurringScheduleProperty);

                return _monthlyRecurringSubtype;
            }
            set
            {
                if (this.RecurringJobType != RecurringJobType.Monthly)
                    throw new InvalidOperationException(Strings.MonthlyRecurringScheduleProperty);

                _monthlyRecurringSubtype = value;
            }
        }

        /// <summary>
        /// Three-level gate: ScheduleType must be Recurring, RecurringJobType must be Monthly, and
        /// the monthly subtype must be DayOfMonthBasis. Example: on a Recurring Weekly builder, a
        /// read throws the monthly message raised by MonthlyRecurringSubtype, not the day-of-month
        /// one.
        /// </summary>
        public int MonthlyRecurringDayOfMonth
        {
            get
            {
                if (this.MonthlyRecurringSubtype != MonthlyRecurringSubtype.DayOfMonthBasis)
                    throw new InvalidOperationException(Strings.DayOfMonthBasisProperty);

                return _monthlyRecurringDayOfMonth;
            }
            set
            {
                if (this.MonthlyRecurringSubtype != MonthlyRecurringSubtype.DayOfMonthBasis)
                    throw new InvalidOperationException(Strings.DayOfMonthBasisProperty);

                // The 1 to 31 check does not look at the length of any month, so 31 is accepted.
                if (value < 1 || value > 31)
                    throw new ArgumentOutOfRangeException("value", value, String.Format(Strings.ArgumentOutOfRange, 1, 31, value));

                _monthlyRecurringDayOfMonth = value;
            }
        }

        public int MonthlyRecurring_DM_MonthOrdNum
        {
            get
            {
                if (this.MonthlyRecurringSubtype != MonthlyRecurringSubtype.DayOfMonthBasis)
                    throw new InvalidOperationException(Strings.DayOfMonthBasisProperty);

                return _monthlyRecurring_DM_MonthOrdNum;
            }
            set
            {
                if (this.MonthlyRecurringSubtype != MonthlyRecurringSubtype.DayOfMonthBasis)
                    throw new InvalidOperationException(Strings.DayOfMonthBasisProperty);

                // Month interval of 1 to 99 for the day-of-month form.
                if (value < 1 || value > 99)
                    throw new ArgumentOutOfRangeException("value", value, String.Format(Strings.ArgumentOutOfRange, 1, 99, value));

                _monthlyRecurring_DM_MonthOrdNum = value;
            }
        }

        /// <summary>
        /// Gated on WeekdayBasis, through the same chain as the day-of-month properties.
        /// </summary>
        public OrdinalNumber OrdinalWeekdayOfMonth
        {
            get
            {
                if (this.MonthlyRecurringSubtype != MonthlyRecurringSubtype.WeekdayBasis)
                    throw new InvalidOperationException(Strings.WeekdayBasisProperty);

                return _ordinalWeekdayOfMonth;
            }
            set
            {
                if (this.MonthlyRecurringSubtype != MonthlyRecurringSubtype.WeekdayBasis)
                    throw new InvalidOperationException(Strings.WeekdayBasisProperty);

                _ordinalWeekdayOfMonth = value;
            }
        }

        public DayOfWeek WeekdayInMonth
        {
            get
            {
                if (this.MonthlyRecurringSubtype != MonthlyRecurringSubtype.WeekdayBasis)
                    throw new InvalidOperationException(Strings.WeekdayBasisProperty);

                return _weekDayInMonth;
            }
            set
            {
                if (this.MonthlyRecurringSubtype != MonthlyRecurringSubtype.WeekdayBasis)
                    throw new InvalidOperationException(Strings.WeekdayBasisProperty);

                _weekDayInMonth = value;
            }
        }

        public int MonthlyRecurring_WD_MonthOrdNum
        {
            get
            {
                if (this.MonthlyRecurringSubtype != MonthlyRecurringSubtype.WeekdayBasis)
                    throw new InvalidOperationException(Strings.WeekdayBasisProperty);

                return _monthlyRecurring_WD_MonthOrdNum;
            }
            set
            {
                if (this.MonthlyRecurringSubtype != MonthlyRecurringSubtype.WeekdayBasis)
                    throw new InvalidOperationException(Strings.WeekdayBasisProperty);

                // Same 1 to 99 bounds as the day-of-month interval, but stored in its own field.
                if (value < 1 || value > 99)
                    throw new ArgumentOutOfRangeException("value", value, String.Format(Strings.ArgumentOutOfRange, 1, 99, value));

                _monthlyRecurring_WD_MonthOrdNum = value;
            }
        }

        /// <summary>
        /// Yearly interval of 1 to 100 years.
        /// </summary>
        public int YearlyRecurringYearsCount
        {
            get
            {
                if (this.RecurringJobType != RecurringJobType.Yearly)
                    throw new InvalidOperationException(Strings.YearlyRecurringSchedulePropery);

                return _yearlyRecurringYearsCount;
            }
            set
            {
                if (this.RecurringJobType != RecurringJobType.Yearly)
                    throw new InvalidOperationException(Strings.YearlyRecurringSchedulePropery);

                if (value < 1 || value > 100)
                    throw new ArgumentOutOfRangeException("value", value, String.Format(Strings.ArgumentOutOfRange, 1, 100, value));

                _yearlyRecurringYearsCount = value;
            }
        }

        /// <summary>
        /// Goes through YearlyRecurringSubtype, which in turn checks RecurringJobType and
        /// ScheduleType. A failure can therefore carry any of the three messages.
        /// </summary>
        public OrdinalNumber YearlyRecurringWeekdayOrdNum
        {
            get
            {
                if (this.YearlyRecurringSubtype != MonthlyRecurringSubtype.WeekdayBasis)
                    throw new InvalidOperationException(Strings.YearlyRecurringDayOfWeekModeProperty);

                return _yearlyRecurringWeekdayOrdNum;
            }
            set
            {
                if (this.YearlyRecurringSubtype != MonthlyRecurringSubtype.WeekdayBasis)
                    throw new InvalidOperationException(Strings.YearlyRecurringDayOfWeekModeProperty);

                _yearlyRecurringWeekdayOrdNum = value;
            }
        }

        public DayOfWeek YearlyRecurringWeekday
        {
            get
            {
                if (this.YearlyRecurringSubtype != MonthlyRecurringSubtype.WeekdayBasis)
                    throw new InvalidOperationException(Strings.YearlyRecurringDayOfWeekModeProperty);

                return _yearlyRecurringWeekday;
            }
            set
            {
                if (this.YearlyRecurringSubtype != MonthlyRecurringSubtype.WeekdayBasis)
                    throw new InvalidOperationException(Strings.YearlyRecurringDayOfWeekModeProperty);

                _yearlyRecurringWeekday = value;
            }
        }

        /// <summary>
        /// Shares the MonthlyRecurringSubtype enum with the monthly group but is stored separately,
        /// so the monthly and yearly subtypes can differ.
        /// </summary>
        public MonthlyRecurringSubtype YearlyRecurringSubtype
        {
            get
            {
                if (this.RecurringJobType != RecurringJobType.Yearly)
                    throw new InvalidOperationException(Strings.YearlyRecurringSchedulePropery);

                return _yearlyRecurringSubtype;
            }
            set
            {
                if (this.RecurringJobType != RecurringJobType.Yearly)
                    throw new InvalidOperationException(Strings.YearlyRecurringSchedulePropery);

                _yearlyRecurringSubtype = value;
            }
        }

        public int YearlyRecurringDayOfMonth
        {
            get
            {
                if (this.YearlyRecurringSubtype != MonthlyRecurringSubtype.DayOfMonthBasis)
                    throw new InvalidOperationException(Strings.YearlyRecurringDayOfMonthModeProperty);

                return _yearlyRecurringDayOfMonth;
            }
            // Stored as given with no bounds check; only the subtype gate applies.
            set
            {
                if (this.YearlyRecurringSubtype != MonthlyRecurringSubtype.DayOfMonthBasis)
                    throw new InvalidOperationException(Strings.YearlyRecurringDayOfMonthModeProperty);

                _yearlyRecurringDayOfMonth = value;
            }
        }

        /// <summary>
        /// Month number used by both yearly subtypes. It is gated only on the recurring type, so it
        /// can be set before the subtype.
        /// </summary>
        public int YearlyRecurringMonthOrdNum
        {
            get
            {
                if (this.RecurringJobType != RecurringJobType.Yearly)
                    throw new InvalidOperationException(Strings.YearlyRecurringSchedulePropery);

                return _yearlyRecurringMonthOrdNum;
            }
            set
            {
                if (this.RecurringJobType != RecurringJobType.Yearly)
                    throw new InvalidOperationException(Strings.YearlyRecurringSchedulePropery);

                // Months 1 to 12; 0 or 13 throws ArgumentOutOfRangeException.
                if (value < 1 || value > 12)
                    throw new ArgumentOutOfRangeException("value", value, String.Format(Strings.ArgumentOutOfRange, 1, 12, value));

                _yearlyRecurringMonthOrdNum = value;
            }
        }

        /// <summary>
        /// Gated only on ScheduleType, so it can be set before or after RecurringJobType.
        /// </summary>
        public DailyFrequencyType DailyFrequency
        {
            get
            {
                if (this.ScheduleType != ScheduleType.Recurring)
                    throw new InvalidOperationException(Strings.RecurringScheduleProperty);

                return _dailyFrequencyType;
            }
            set
            {
                if (this.ScheduleType != ScheduleType.Recurring)
                    throw new InvalidOperationException(Strings.RecurringScheduleProperty);

                _dailyFrequencyType = value;
            }
        }

        /// <summary>
        /// Goes through DailyFrequency, so ScheduleType is checked first.
        /// </summary>
        public TimeSpan OnceADayExecutionTime
        {
            get
            {
                if (this.DailyFrequency != DailyFrequencyType.Once)
                    throw new InvalidOperationException(Strings.OnceADayProperty);

                return _onceADayExecutionTime;
            }
            set
            {
                if (this.DailyFrequency != DailyFrequencyType.Once)
                    throw new InvalidOperationException(Strings.OnceADayProperty);

                _onceADayExecutionTime = value;
            }
        }

        /// <summary>
        /// Stored as given; only the Repeatedly gate applies.
        /// </summary>
        public int UnitsCountRepeatedDailyJob
        {
            get
            {
                if (this.DailyFrequency != DailyFrequencyType.Repeatedly)
                    throw new InvalidOperationException(Strings.RepeatedDuringDayProperty);

                return _unitsCountForRepeatedDailyJob;
            }
            set
            {
                if (this.DailyFrequency != DailyFrequencyType.Repeatedly)
                    throw new InvalidOperationException(Strings.RepeatedDuringDayProperty);

                _unitsCountForRepeatedDailyJob = value;
            }
        }

        public TimeUnits UnitTypeForRepeatedJob
        {
            get
            {
                if (this.DailyFrequency != DailyFrequencyType.Repeatedly)
                    throw new InvalidOperationException(Strings.RepeatedDuringDayProperty);

                return _unitTypeForRepeatedDailyJob;
            }
            set
            {
                if (this.DailyFrequency != DailyFrequencyType.Repeatedly)
                    throw new InvalidOperationException(Strings.RepeatedDuringDayProperty);

                _unitTypeForRepeatedDailyJob = value;
            }
        }

        /// <summary>
        /// Start of the daily window. Description prints it with TimeSpan.ToString, for example
        /// 08:30:00.
        /// </summary>
        public TimeSpan StartTimeForRepeatedDailyJob
        {
            get
            {
                if (this.DailyFrequency != DailyFrequencyType.Repeatedly)
                    throw new InvalidOperationException(Strings.RepeatedDuringDayProperty);

                return _startTimeForRepeatedDailyJob;
            }
            set
            {
                if (this.DailyFrequency != DailyFrequencyType.Repeatedly)
                    throw new InvalidOperationException(Strings.RepeatedDuringDayProperty);

                _startTimeForRepeatedDailyJob = value;
            }
        }

        public TimeSpan EndTimeForRepeatedDailyJob
        {
            get
            {
                if (this.DailyFrequency != DailyFrequencyType.Repeatedly)
                    throw new InvalidOperationException(Strings.RepeatedDuringDayProperty);

                return _endTimeForRepeatedDailyJob;
            }
            set
            {
                if (this.DailyFrequency != DailyFrequencyType.Repeatedly)
                    throw new InvalidOperationException(Strings.RepeatedDuringDayProperty);

                _endTimeForRepeatedDailyJob = value;
            }
        }

        /// <summary>
        /// Gated on Repeatedly like the window times. UseStartSystemTime, by contrast, needs only a
        /// recurring schedule.
        /// </summary>
        public TimeSpan StartSystemTimeForRepeatedDailyJob
        {
            get
            {
                if (this.DailyFrequency != DailyFrequencyType.Repeatedly)
                    throw new InvalidOperationException(Strings.RepeatedDuringDayProperty);

                return _startSystemTimeForRepeatedDailyJob;
            }
            set
            {
                if (this.DailyFrequency != DailyFrequencyType.Repeatedly)
                    throw new InvalidOperationException(Strings.RepeatedDuringDayProperty);

                _startSystemTimeForRepeatedDailyJob = value;
            }
        }

        /// <summary>
        /// Gated only on ScheduleType, so it can be toggled whatever DailyFrequency is. Description
        /// reads it only in the Russian repeated branch.
        /// </summary>
        public bool UseStartSystemTime
        {
            get
            {
            	if (this.ScheduleType != ScheduleType.Recurring)
                    throw new InvalidOperationException(Strings.RecurringScheduleProperty);

            	return _useStartSystemTime;
            }
            set
            {
            	if (this.ScheduleType != ScheduleType.Recurring)
                    throw new InvalidOperationException(Strings.RecurringScheduleProperty);
                _useStartSystemTime = value;
            }
        }

        /// <summary>
        /// Gate for PeriodStartDate and PeriodEndDate. Turning it off leaves the stored dates in
        /// place for later use.
        /// </summary>
        public bool UseDurationOption
        {
            get
            {
                if (this.ScheduleType != ScheduleType.Recurring)
                    throw new InvalidOperationException(Strings.RecurringScheduleProperty);

                return _useDurationSetting;
            }
            set
            {
                if (this.ScheduleType != ScheduleType.Recurring)
                    throw new InvalidOperationException(Strings.RecurringScheduleProperty);

                _useDurationSetting = value;
            }
        }

        public DateTime PeriodStartDate
        {
            get
            {
                // Calls UseDurationOption, so on a Once builder the recurring message is raised
                // before the duration one.
                if (this.UseDurationOption == false)
                    throw new InvalidOperationException(Strings.UseDurationOptionProperty);

                return _periodStartDate;
            }
            set
            {
                if (this.UseDurationOption == false)
                    throw new InvalidOperationException(Strings.UseDurationOptionProperty);

                // Ticks are kept and the kind is set to Local, as in OneTimeJobDateTime. The time
                // part is not cleared, though Description only compares and prints date parts.
                _periodStartDate = new DateTime(value.Ticks, DateTimeKind.Local);
            }
        }

        public DateTime? PeriodEndDate
        {
            get
            {
                if (this.UseDurationOption == false)
                    throw new InvalidOperationException(Strings.UseDurationOptionProperty);

                return _periodEndDate;
            }
            set
            {
                if (this.UseDurationOption == false)
                    throw new InvalidOperationException(Strings.UseDurationOptionProperty);

                // Null clears the end date. A value is relabelled Local in the same way as the
                // start date.
                _periodEndDate = value.HasValue ? new DateTime(value.Value.Ticks, DateTimeKind.Local) : (DateTime?)null;
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Builds one sentence, plus a second line for the duration period, from the public
        /// properties, so every read passes through the same gates. Only the branches matching the
        /// current modes are visited, so those reads do not trip the gates. A ScheduleType other
        /// than Once or Recurring yields an empty string.
        /// </summary>
        public string Description
        {
            get 
            {
                StringBuilder builder = new StringBuilder();

                // The language of the text follows CurrentUICulture. Dates formatted with
                // ToString("d") and ToString("T") follow the current formatting culture, which can
                // differ.
                var culture = Thread.CurrentThread.CurrentUICulture;

                // Any culture whose two-letter language is not ru, not only English ones, gets the
                // English text.
                if (culture.TwoLetterISOLanguageName == "ru")
                {
                    // Русская версия

                    switch (this.ScheduleType)
                    {
                        case ScheduleType.Once:
                            builder.Append("Запуск произойдет ");
                            builder.Append(this.OneTimeJobDateTime.ToString("d"));
                            builder.Append(" в ");
                            builder.Append(this.OneTimeJobDateTime.ToString("T"));
                            builder.Append(".");
                            break;
                        case ScheduleType.Recurring:
                            // The Russian text omits the count when it is 1: an interval of 1
                            // gives "каждый день", and an interval of 3 gives "каждый 3-й день".
                            builder.Append("Запускать ");

                            switch (this.RecurringJobType)
                            {
                                case RecurringJobType.Daily:
                                    builder.Append("каждый ");
                                    if (this.DailyRecurringDaysCount > 1)
                                    {
                                        builder.Append(this.DailyRecurringDaysCount);
                                        builder.Append("-й ");
                                    }
                                    builder.Append("день ");
                                    break;
                                case RecurringJobType.Weekly:
                                    // Week is feminine in Russian, hence "каждую" and the "-ю"
                                    // suffix, for example "каждую 2-ю неделю".
                                    builder.Append("каждую ");
                                    if (this.WeeklyRecurringWeeksCount > 1)
                                    {
                                        builder.Append(this.WeeklyRecurringWeeksCount);
                                        builder.Append("-ю ");
                                    }
                                    builder.Append("неделю (");
                                    bool useDelimiter = false;
                                    // Enum.GetValues returns members in ascending numeric order,
                                    // so days are listed in that order. Each member fully
                                    // contained in the stored set is named, with ", " before every
                                    // name but the first.
                                    foreach (Weekdays weekday in Enum.GetValues(typeof(Weekdays)))
                                    {
                                        if ((this.WeeklyRecurringWeekdays & weekday) == weekday)
                                        {
                                            if (useDelimiter)
                                            {
                                                builder.Append(", ");
                                            }
                                            // Russian day names come from
                                            // WeekdayWithName.GetWeekdayName. The English branch
                                            // uses the culture's DateTimeFormatInfo instead.
                                            builder.Append(WeekdayWithName.GetWeekdayName(Utility.WeekdaysToDayOfWeek(weekday)));
                                            useDelimiter = true;
                                        }
                                    }
                                    builder.Append(") ");
                                    break;
                                case RecurringJobType.Monthly:
                                    builder.Append("каждый ");
                                    switch (this.MonthlyRecurringSubtype)
                                    {
                                        case MonthlyRecurringSubtype.DayOfMonthBasis:
                                            // The month interval is printed only when above 1, so
                                            // an interval of 1 reads "каждый месяц".
                                            if (this.MonthlyRecurring_DM_MonthOrdNum > 1)
                                            {
                                                builder.Append(this.MonthlyRecurring_DM_MonthOrdNum);
                                                builder.Append("-й ");
                                            }
                                            builder.Append("месяц ");
                                            builder.Append(this.MonthlyRecurringDayOfMonth);
                                            builder.Append("-го числа ");
                                            break;
                                        case MonthlyRecurringSubtype.WeekdayBasis:
                                            if (this.MonthlyRecurring_WD_MonthOrdNum > 1)
                                            {
                                                builder.Append(this.MonthlyRecurring_WD_MonthOrdNum);
                                                builder.Append("-й ");
                                            }
                                            builder.Append("месяц, ");
                                            // The ordinal word is chosen by the weekday's
                                            // grammatical gender from
                                            // WeekdayWithName.GetWeekdayRussianGender, so it
                                            // agrees with the day name that follows.
                                            builder.Append(OrdinalNumberWithName.GetLocalizedName(this.OrdinalWeekdayOfMonth, WeekdayWithName.GetWeekdayRussianGender(this.WeekdayInMonth)));
                                            builder.Append(" ");
                                            builder.Append(WeekdayWithName.GetWeekdayName(this.WeekdayInMonth));
                                            builder.Append(", ");
                                            break;
                                    }
                                    break;
                                case RecurringJobType.Yearly:
                                    builder.Append("каждый ");
                                    if (this.YearlyRecurringYearsCount > 1)
                                    {
                                        builder.Append(this.YearlyRecurringYearsCount);
                                        builder.Append("-й ");
                                    }
                                    builder.Append("год, ");
                                    // Reads the yearly fields directly instead of through the
                                    // properties. The enclosing case already ensures a yearly
                                    // recurring schedule, so the gates would pass anyway.
                                    switch (this._yearlyRecurringSubtype)
                                    {
                                        case MonthlyRecurringSubtype.DayOfMonthBasis:
                                            builder.Append(this._yearlyRecurringDayOfMonth);
                                            builder.Append("-го ");
                                            // The month name is looked up by its 1-to-12 number
                                            // and follows the day number, for example "15-го" plus
                                            // the month name.
                                            builder.Append(MonthWithName.GetRussianNameInObjective(_yearlyRecurringMonthOrdNum));
                                            builder.Append(", ");
                                            break;
                                        case MonthlyRecurringSubtype.WeekdayBasis:
                                            builder.Append(OrdinalNumberWithName.GetLocalizedName(this._yearlyRecurringWeekdayOrdNum, WeekdayWithName.GetWeekdayRussianGender(this._yearlyRecurringWeekday)));
                                            builder.Append(" ");
                                            builder.Append(WeekdayWithName.GetWeekdayName(this._yearlyRecurringWeekday));
                                            builder.Append(" ");
                                            builder.Append(MonthWithName.GetRussianNameInObjective(_yearlyRecurringMonthOrdNum));
                                            builder.Append(", ");
                                            break;
                                    }
                                    break;
                            }

                            // The daily-frequency part follows the recurrence part for every
                            // recurring type and ends the first sentence.
                            switch (this.DailyFrequency)
                            {
                                case DailyFrequencyType.Once:
                                    builder.Append("в ");
                                    // TimeSpan.ToString prints hours, minutes and seconds, for
                                    // example 09:00:00, and adds a day part only for spans of a
                                    // day or more.
                                    builder.Append(this.OnceADayExecutionTime.ToString());
                                    break;
                                case DailyFrequencyType.Repeatedly:
                                    // Hour is masculine in Russian and the other units feminine,
                                    // so both "каждый"/"каждую" and the "-й"/"-ю" suffix switch on
                                    // Hour. Example: 15 minutes from 08:00 to 18:00 gives "каждую
                                    // 15-ю минуту c 08:00:00 по 18:00:00".
                                    if (this.UnitTypeForRepeatedJob == TimeUnits.Hour)
                                    {
                                        builder.Append("каждый ");
                                    }
                                    else
                                    {
                                        builder.Append("каждую ");
                                    }
                                    if (this.UnitsCountRepeatedDailyJob > 1)
                                    {
                                        builder.Append(this.UnitsCountRepeatedDailyJob);
                                        if (this.UnitTypeForRepeatedJob == TimeUnits.Hour)
                                        {
                                            builder.Append("-й ");
                                        }
                                        else
                                        {
                                            builder.Append("-ю ");
                                        }
                                    }
                                    builder.Append(Utility.TimeUnitToRussianStringInObjectiveClause(this.UnitTypeForRepeatedJob));
                                    builder.Append(" c ");
                                    builder.Append(this.StartTimeForRepeatedDailyJob.ToString());
                                    builder.Append(" по ");
                                    builder.Append(this.EndTimeForRepeatedDailyJob.ToString());
                                    // Only the Russian text mentions the extra start time.
                                    if (UseStartSystemTime == true)
                                    {
                                        builder.Append(" начиная с ");
                                        builder.Append(this.StartSystemTimeForRepeatedDailyJob.ToString());
                                    }
                                    break;
                            }
                            // Closes the first sentence; the duration line, if any, starts on a
                            // new line after it.
                            builder.Append(". ");

                            if (this.UseDurationOption == true)
                            {
                                builder.Append(Environment.NewLine);
                                builder.Append("Расписание будет активно ");
                                // Start and end on the same calendar day print a single date.
                                // Otherwise the text gives the start and, when an end exists, the
                                // end. Only date parts are compared, so different times of day on
                                // one date still count as the same day.
                                if (this.PeriodEndDate.HasValue && this.PeriodEndDate.Value.Date == this.PeriodStartDate.Date)
                                {
                                    builder.Append(this.PeriodStartDate.ToString("d"));
                                }
                                else
                                {
                                    builder.Append("c ");
                                    builder.Append(this.PeriodStartDate.ToString("d"));
                                    if (this.PeriodEndDate.HasValue)
                                    {
                                        builder.Append(" по ");
                                        builder.Append(this.PeriodEndDate.Value.ToString("d"));
                                    }
                                }
                                builder.Append(".");
                            }

                            break;
                    }
                }
                else
                {
                    // Все остальные варианты по умолчанию для английской версии

                    switch (this.ScheduleType)
                    {
                        // The date uses the short date pattern "d" and the time the long time
                        // pattern "T" of the current culture, so seconds are included.
                        case ScheduleType.Once:
                            builder.Append("Job will be launched on ");
                            builder.Append(this.OneTimeJobDateTime.ToString("d"));
                            builder.Append(" at ");
                            builder.Append(this.OneTimeJobDateTime.ToString("T"));
                            builder.Append(".");
                            break;
                        case ScheduleType.Recurring:
                            builder.Append("Launch ");

                            switch (this.RecurringJobType)
                            {
                                // English always prints the count: an interval of 1 gives "every 1
                                // day(s)".
                                case RecurringJobType.Daily:
                                    builder.Append("every ");
                                    builder.Append(this.DailyRecurringDaysCount);
                                    builder.Append(" ");
                                    builder.Append("day(s) ");
                                    break;
                                case RecurringJobType.Weekly:
                                    builder.Append("every ");
                                    builder.Append(this.WeeklyRecurringWeeksCount);
                                    builder.Append(" ");
                                    builder.Append("week(s) on ");
                                    bool useDelimiter = false;
                                    foreach (Weekdays weekday in Enum.GetValues(typeof(Weekdays)))
                                    {
                                        if ((this.WeeklyRecurringWeekdays & weekday) == weekday)
                                        {
                                            if (useDelimiter)
                                            {
                                                builder.Append(", ");
                                            }
                                            // Day names come from DateTimeFormatInfo.CurrentInfo,
                                            // so they follow the current formatting culture rather
                                            // than always being English.
                                            builder.Append(DateTimeFormatInfo.CurrentInfo.GetDayName(Utility.WeekdaysToDayOfWeek(weekday)));
                                            useDelimiter = true;
                                        }
                                    }
                                    builder.Append(" ");
                                    break;
                                case RecurringJobType.Monthly:
                                    builder.Append("every ");
                                    switch (this.MonthlyRecurringSubtype)
                                    {
                                        case MonthlyRecurringSubtype.DayOfMonthBasis:
                                            // The month interval is always printed, so an interval
                                            // of 1 reads "every 1 month(s) on day 15 of that
                                            // month".
                                            builder.Append(this.MonthlyRecurring_DM_MonthOrdNum);
                                            builder.Append(" ");
                                            builder.Append("month(s) on day ");
                                            builder.Append(this.MonthlyRecurringDayOfMonth);
                                            builder.Append(" of that month, ");
                                            break;
                                        case MonthlyRecurringSubtype.WeekdayBasis:
                                            builder.Append(this.MonthlyRecurring_WD_MonthOrdNum);
                                            builder.Append(" ");
                                            builder.Append("month(s) on the ");
                                            // Utility.OrdinalNumberToString rechecks the UI
                                            // culture. Since this branch runs only for non-ru
                                            // cultures, it yields English forms such as "2nd" or
                                            // "last" here.
                                            builder.Append(Utility.OrdinalNumberToString(this.OrdinalWeekdayOfMonth, this.WeekdayInMonth));
                                            builder.Append(" ");
                                            builder.Append(DateTimeFormatInfo.CurrentInfo.GetDayName(this.WeekdayInMonth));
                                            builder.Append(" of that month, ");
                                            break;
                                    }
                                    break;
                                case RecurringJobType.Yearly:
                                    builder.Append("every ");
                                    // Yearly fields are read directly, as in the Russian branch.
                                    builder.Append(this._yearlyRecurringYearsCount);
                                    builder.Append(" ");
                                    builder.Append("year(s) on ");
                                    switch (this._yearlyRecurringSubtype)
                                    {
                                        case MonthlyRecurringSubtype.DayOfMonthBasis:
                                            // The day-of-month form prints the month name, a
                                            // comma, then the day. For month 3 and day 15 this is
                                            // the name from MonthWithName.GetName followed by ",
                                            // 15 ".
                                            builder.Append(MonthWithName.GetName(this._yearlyRecurringMonthOrdNum));
                                            builder.Append(", ");
                                            builder.Append(this._yearlyRecurringDayOfMonth);
                                            builder.Append(" ");
                                            break;
                                        case MonthlyRecurringSubtype.WeekdayBasis:
                                            builder.Append("the ");
                                            // This call to OrdinalNumberWithName.GetLocalizedName
                                            // passes no gender, unlike the Russian calls.
                                            builder.Append(OrdinalNumberWithName.GetLocalizedName(this._yearlyRecurringWeekdayOrdNum));
                                            builder.Append(" ");
                                            builder.Append(WeekdayWithName.GetWeekdayName(this._yearlyRecurringWeekday));
                                            builder.Append(" of ");
                                            builder.Append(MonthWithName.GetName(this._yearlyRecurringMonthOrdNum));
                                            builder.Append(" ");
                                            break;
                                    }
                                    break;
                            }

                            switch (this.DailyFrequency)
                            {
                                case DailyFrequencyType.Once:
                                    builder.Append("at ");
                                    builder.Append(this.OnceADayExecutionTime.ToString());
                                    break;
                                // English output leaves out UseStartSystemTime and its start time.
                                // Example: 2 hours from 08:00 to 18:00 gives "every 2 hour(s)
                                // between 08:00:00 and 18:00:00".
                                case DailyFrequencyType.Repeatedly:
                                    builder.Append("every ");
                                    builder.Append(this.UnitsCountRepeatedDailyJob);
                                    builder.Append(" ");
                                    builder.Append(Utility.TimeUnitToEnglishString(this.UnitTypeForRepeatedJob));
                                    builder.Append(" between ");
                                    builder.Append(this.StartTimeForRepeatedDailyJob.ToString());
                                    builder.Append(" and ");
                                    builder.Append(this.EndTimeForRepeatedDailyJob.ToString());
                                    break;
                            }
                            builder.Append(". ");

                            if (this.UseDurationOption == true)
                            {
                                builder.Append(Environment.NewLine);
                                builder.Append("The schedule will be active ");
                                // Same single-date rule as the Russian text: one date with "on",
                                // otherwise "from" the start and, if set, "until" the end.
                                if (this.PeriodEndDate.HasValue && this.PeriodEndDate.Value.Date == this.PeriodStartDate.Date)
                                {
                                    builder.Append("on ");
                                    builder.Append(this.PeriodStartDate.ToString("d"));
                                }
                                else
                                {
                                    builder.Append("from ");
                                    builder.Append(this.PeriodStartDate.ToString("d"));
                                    if (this.PeriodEndDate.HasValue)
                                    {
                                        builder.Append(" until ");
                                        builder.Append(this.PeriodEndDate.Value.ToString("d"));
                                    }
                                }
                                builder.Append(".");
                            }

                            break;
                    }
                }

                // Each branch ends with a full stop, so the result is one or two sentences, or
                // empty.
                return builder.ToString();
            }
        }

        /// <summary>
        /// Builds a Schedule from the raw fields, bypassing the property gates. Once passes only
        /// the launch moment. Recurring passes every recurring field, including those of inactive
        /// groups, which still hold defaults or earlier edits. Any other ScheduleType returns null.
        /// </summary>
        public Schedule GetSchedule()
        { 
            Schedule result = null;

            switch(this._scheduleType)
            {
                case ScheduleType.Once:
                    result = new Schedule(this._oneTimeJobDateTime);
                    break;
                case ScheduleType.Recurring:
                    // The argument order must match the Schedule constructor's parameter list
                    // exactly. Many neighbouring arguments share a type (int, TimeSpan,
                    // OrdinalNumber, DayOfWeek), so a swap would still compile and silently move
                    // values between fields.
                    result = new Schedule(this._recurringJobType,
                                                    this._dailyRecurringDaysCount,
                                                    this._weeklyRecurringWeeksCount,
                                                    this._weeklyRecurringWeekdays,
                                                    this._monthlyRecurringSubtype,
                                                    this._monthlyRecurringDayOfMonth,
                                                    this._monthlyRecurring_DM_MonthOrdNum,
                                                    this._ordinalWeekdayOfMonth,
                                                    this._weekDayInMonth,
                                                    this._monthlyRecurring_WD_MonthOrdNum,
                                                    this._yearlyRecurringYearsCount,
                                                    this._yearlyRecurringSubtype,
                                                    this._yearlyRecurringDayOfMonth,
                                                    this._yearlyRecurringWeekdayOrdNum,
                                                    this._yearlyRecurringWeekday,
                                                    this._yearlyRecurringMonthOrdNum,
                                                    this._dailyFrequencyType,
                                                    this._onceADayExecutionTime,
                                                    this._unitsCountForRepeatedDailyJob,
                                                    this._unitTypeForRepeatedDailyJob,
                                                    this._startTimeForRepeatedDailyJob,
                                                    this._endTimeForRepeatedDailyJob,
                                                    this._startSystemTimeForRepeatedDailyJob,
                                                    this._useStartSystemTime,
                                                    this._useDurationSetting,
                                                    this._periodStartDate,
                                                    this._periodEndDate);
                    break;
            }

            // Null unless ScheduleType is Once or Recurring; callers must handle that case.
            return result;
        }

        #endregion

        /// <summary>
        /// Helpers for Description: they map a single Weekdays member to DayOfWeek and turn
        /// ordinals and time units into text.
        /// </summary>
        static class Utility
        {
            /// <summary>
            /// Accepts exactly one of the seven single-day members. Any other value, such as a
            /// combination of days, throws ArgumentOutOfRangeException.
            /// </summary>
            public static DayOfWeek WeekdaysToDayOfWeek(Weekdays weekdays)
            {
                switch (weekdays)
                {
                    case Weekdays.Monday:
                        return DayOfWeek.Monday;
                    case Weekdays.Tuesday:
                        return DayOfWeek.Tuesday;
                    case Weekdays.Wednesday:
                        return DayOfWeek.Wednesday;
                    case Weekdays.Thursday:
                        return DayOfWeek.Thursday;
                    case Weekdays.Friday:
                        return DayOfWeek.Friday;
                    case Weekdays.Saturday:
                        return DayOfWeek.Saturday;
                    case Weekdays.Sunday:
                        return DayOfWeek.Sunday;
                    default:
                        throw new ArgumentOutOfRangeException("weekdays", weekdays, "Invalid cast attempted!");
                }
            }

            /// <summary>
            /// Chooses the Russian suffix by the weekday's gender: Monday, Tuesday and Thursday
            /// take "-й", Wednesday, Friday and Saturday take "-я", and Sunday falls through to
            /// "-е". Last follows the same three-way choice. Example: Second with Friday gives
            /// "2-я". Other cultures get "1st" to "4th" or "last".
            /// </summary>
            public static string OrdinalNumberToString(OrdinalNumber ordinal, DayOfWeek day)
            {
                // Checks the UI culture on its own, with the same ru test that Description uses.
                var culture = Thread.CurrentThread.CurrentUICulture;

                if (culture.TwoLetterISOLanguageName == "ru")
                {
                    switch (ordinal)
                    {
                        case OrdinalNumber.First:
                            if (day == System.DayOfWeek.Monday || day == System.DayOfWeek.Tuesday || day == System.DayOfWeek.Thursday)
                            {
                                return "1-й";
                            }
                            else
                            {
                                if (day == System.DayOfWeek.Wednesday || day == System.DayOfWeek.Friday || day == System.DayOfWeek.Saturday)
                                {
                                    return "1-я";
                                }
                                else
                                {
                                    return "1-е";
                                }
                            }
                        case OrdinalNumber.Second:
                            if (day == System.DayOfWeek.Monday || day == System.DayOfWeek.Tuesday || day == System.DayOfWeek.Thursday)
                            {
                                return "2-й";
                            }
                            else
                            {
                                if (day == System.DayOfWeek.Wednesday || day == System.DayOfWeek.Friday || day == System.DayOfWeek.Saturday)
                                {
                                    return "2-я";
                                }
                                else
                                {
                                    return "2-е";
                                }
                            }
                        case OrdinalNumber.Third:
                            if (day == System.DayOfWeek.Monday || day == System.DayOfWeek.Tuesday || day == System.DayOfWeek.Thursday)
                            {
                                return "3-й";
                            }
                            else
                            {
                                if (day == System.DayOfWeek.Wednesday || day == System.DayOfWeek.Friday || day == System.DayOfWeek.Saturday)
                                {
                                    return "3-я";
                                }
                                else
                                {
                                    return "3-е";
                                }
                            }
                        case OrdinalNumber.Fourth:
                            if (day == System.DayOfWeek.Monday || day == System.DayOfWeek.Tuesday || day == System.DayOfWeek.Thursday)
                            {
                                return "4-й";
                            }
                            else
                            {
                                if (day == System.DayOfWeek.Wednesday || day == System.DayOfWeek.Friday || day == System.DayOfWeek.Saturday)
                                {
                                    return "4-я";
                                }
                                else
                                {
                                    return "4-е";
                                }
                            }
                        case OrdinalNumber.Last:
                            if (day == System.DayOfWeek.Monday || day == System.DayOfWeek.Tuesday || day == System.DayOfWeek.Thursday)
                            {
                                return "последний";
                            }
                            else
                            {
                                if (day == System.DayOfWeek.Wednesday || day == System.DayOfWeek.Friday || day == System.DayOfWeek.Saturday)
                                {
                                    return "последняя";
                                }
                                else
                                {
                                    return "последнее";
                                }
                            }
                    }
                }
                else
                {
                    switch (ordinal)
                    {
                        case OrdinalNumber.First:
                            return "1st";
                        case OrdinalNumber.Second:
                            return "2nd";
                        case OrdinalNumber.Third:
                            return "3rd";
                        case OrdinalNumber.Fourth:
                            return "4th";
                        case OrdinalNumber.Last:
                            return "last";
                    }
                }

                // Reached for any ordinal not matched above, in either language.
                // StringBuilder.Append adds nothing for a null string.
                return null;
            }

            /// <summary>
            /// Returns accusative forms that fit after "каждую" or "каждый", for example Minute
            /// gives "минуту". An unlisted unit returns null.
            /// </summary>
            public static string TimeUnitToRussianStringInObjectiveClause(TimeUnits unit)
            {
                switch (unit)
                {
                    case TimeUnits.Hour:
                        return "час";
                    case TimeUnits.Minute:
                        return "минуту";
                    case TimeUnits.Second:
                        return "секунду";
                    case TimeUnits.Millisecond:
                        return "миллисекунду";
                    default:
                        return null;
                }
            }

            /// <summary>
            /// Uses "(s)" so one form serves every count, matching English phrases such as "day(s)"
            /// elsewhere; an unlisted unit returns null.
            /// </summary>
            public static string TimeUnitToEnglishString(TimeUnits unit)
            {
                switch (unit)
                {
                    case TimeUnits.Hour:
                        return "hour(s)";
                    case TimeUnits.Minute:
                        return "minute(s)";
                    case TimeUnits.Second:
                        return "second(s)";
                    case TimeUnits.Millisecond:
                        return "millisecond(s)";
                    default:
                        return null;
                }
            }
        }
    }
}
