/*
 * Holds an immutable job schedule that is either a single moment or a recurring pattern (daily,
 * weekly, monthly or yearly), with an optional within-day timing and an optional date range. The
 * parameterless constructor fills every readonly field with a neutral default. The other two
 * constructors chain to it and then overwrite the fields their kind of schedule uses. Read access
 * goes through getters that guard one another in a chain, so a value can be read only when its
 * schedule type, recurrence type, subtype or daily frequency is the one in force; otherwise an
 * InvalidOperationException carries a localized message from Strings. Equals compares the raw
 * fields instead of the guarded properties, so it works for every kind of schedule.
 */
using System;
using System.Linq;
using System.Resources;

#region Localization stuff
using Ralvatix.Tools.Resources;
#endregion Localization stuff

namespace Ralvatix.Tools.ScheduleManaging
{
    /// <summary>
    /// Every field is readonly and assigned only in the constructors, so an instance does not
    /// change after creation. Serializable lets the runtime serializer write all instance fields,
    /// including those that the getters of the current schedule kind refuse to return.
    /// </summary>
    [Serializable]
    [System.ComponentModel.ImmutableObject(true)]
    public class Schedule : IEquatable<Schedule> 
    {
        #region Fields and properties of the class

        #region Common part of all kinds of schedule

        /// <summary>
        /// Set only by the two specific constructors; the parameterless constructor leaves it at
        /// the enum's default value. Every other getter ends up checking this field through
        /// ScheduleType, either directly or via DailyFrequency, RecurringJobType, UseDurationOption
        /// or the subtype properties.
        /// </summary>
        private readonly ScheduleType _scheduleType;

        #endregion Common part of all kinds of schedule
        #region Concerning once time job
        
        /// <summary>
        /// Holds the creation minute from the parameterless constructor even for recurring
        /// schedules, which is why Equals compares it only when the schedule is not recurring.
        /// </summary>
        private readonly DateTime _oneTimeJobDateTime;

        #endregion Concerning once time job
        #region Concerning recurring job

        /// <summary>
        /// Chooses which group of the daily, weekly, monthly and yearly fields below the getters
        /// expose. The other groups keep their constructor values but stay hidden.
        /// </summary>
        private readonly RecurringJobType _recurringJobType;
        #region Related to daily frequency
        
        private readonly int _dailyRecurringDaysCount = 1; // Defines how often we should execute job: whether every day (1, the default value), every other (2) and so on.


        #endregion Related to daily frequency
        #region Related to weekly frequency
        
        /// <summary>
        /// Number of weeks between runs, default 1; readable only for a weekly recurrence.
        /// </summary>
        private readonly int _weeklyRecurringWeeksCount = 1;
        /// <summary>
        /// Sunday is the default when no weekly pattern is given; readable only when
        /// RecurringJobType is Weekly.
        /// </summary>
        private readonly Weekdays _weeklyRecurringWeekdays = Weekdays.Sunday;
        #endregion Related to weekly frequency
        #region Related to monthly frequency
        
        /// <summary>
        /// Picks between the day-of-month fields and the weekday fields below for a monthly
        /// schedule; the getters for the group that is not chosen throw.
        /// </summary>
        private readonly MonthlyRecurringSubtype _monthlyRecurringSubtype;
        #region Related to day of month basis

        /// <summary>
        /// Day number used when MonthlyRecurringSubtype is DayOfMonthBasis, stored as given by the
        /// recurring constructor.
        /// </summary>
        private readonly int _monthlyRecurringDayOfMonth = 1;
        private readonly int _monthlyRecurring_DM_MonthOrdNum = 1;
        #endregion Related to day of month basis

        #region Related to weekday basis

        /// <summary>
        /// Together with _weekDayInMonth and _monthlyRecurring_WD_MonthOrdNum, these are the fields
        /// that can be read only under MonthlyRecurringSubtype.WeekdayBasis.
        /// </summary>
        private readonly OrdinalNumber _ordinalWeekdayOfMonth;
        private readonly DayOfWeek _weekDayInMonth = DayOfWeek.Monday;
        private readonly int _monthlyRecurring_WD_MonthOrdNum = 1;
        #endregion Related to weekday basis
        #endregion Related to monthly frequency
        #region Related to yearly frequency

        /// <summary>
        /// Years between runs, default 1; read only for a yearly recurrence.
        /// </summary>
        private readonly int _yearlyRecurringYearsCount = 1;
        /// <summary>
        /// Reuses the MonthlyRecurringSubtype enum to choose between the yearly day-of-month field
        /// and the yearly weekday fields.
        /// </summary>
        private readonly MonthlyRecurringSubtype _yearlyRecurringSubtype;
        #region Related to day of month basis

        private readonly int _yearlyRecurringDayOfMonth = 1;
        #endregion Related to day of month basis
        
        #region Related to weekday basis

        private readonly OrdinalNumber _yearlyRecurringWeekdayOrdNum;
        private readonly DayOfWeek _yearlyRecurringWeekday = DayOfWeek.Monday;
        private readonly int _yearlyRecurringMonthOrdNum = 1;
        #endregion Related to weekday basis
        #endregion Related to yearly frequency

        #endregion Concerning recurring job
        #region Concerning daily frequency

        /// <summary>
        /// Readable only for recurring schedules. Once makes OnceADayExecutionTime available;
        /// Repeatedly makes the four repeated-job getters and StartSystemTimeForRepeatedDailyJob
        /// available.
        /// </summary>
        private readonly DailyFrequencyType _dailyFrequencyType;
        #region Related to once a day
        
        private readonly TimeSpan _onceADayExecutionTime;
        #endregion Related to once a day

        #region Related to repeated job
        
        // Once in some amount of time depending on the next 3 options, we execute job.
        private readonly int _unitsCountForRepeatedDailyJob = 1;
        private readonly TimeUnits _unitTypeForRepeatedDailyJob;
        /// <summary>
        /// Start and end form the within-day window for the repeated job. The parameterless
        /// constructor sets this window to the whole day, 00:00:00 to 23:59:59.
        /// </summary>
        private readonly TimeSpan _startTimeForRepeatedDailyJob;
        private readonly TimeSpan _endTimeForRepeatedDailyJob;

        #endregion Related to repeated job
        #endregion Concerning daily frequency
        #region Original and Local System times manipulation

        /// <summary>
        /// Readable only when the daily frequency is Repeatedly, while its flag _useStartSystemTime
        /// can be read for any recurring schedule.
        /// </summary>
        private readonly TimeSpan _startSystemTimeForRepeatedDailyJob;
        private readonly bool _useStartSystemTime;

        #endregion Original and Local System times manipulation
        #region Related to duration period
        
        /// <summary>
        /// Gates PeriodStartDate and PeriodEndDate: both getters throw when this is false, even on
        /// a recurring schedule.
        /// </summary>
        private readonly bool _useDurationSetting;
        private readonly DateTime _periodStartDate;
        /// <summary>
        /// The recurring constructor may store null here, while the parameterless constructor
        /// stores today's date.
        /// </summary>
        private readonly DateTime? _periodEndDate;

        #endregion Related to duration period
        #endregion Fields and properties of the class

        #region Constructors

        /// <summary>
        /// Supplies defaults for every field that has no initializer. The two other constructors
        /// run it first through this() and then overwrite their own fields.
        /// </summary>
        public Schedule()
        {
            // Reading the clock once keeps year, month, day, hour and minute from the same
            // instant. Seconds and milliseconds are set to zero, so 14:37:52.3 becomes 14:37:00 of
            // the same day, marked as local time.
            DateTime now = DateTime.Now;
            _oneTimeJobDateTime = new DateTime(now.Year, now.Month, now.Day, now.Hour, now.Minute, 0, 0, DateTimeKind.Local);
            _onceADayExecutionTime = new TimeSpan(0, 0, 0);

            _startTimeForRepeatedDailyJob = new TimeSpan(0, 0, 0);
            _endTimeForRepeatedDailyJob = new TimeSpan(23, 59, 59);
            _startSystemTimeForRepeatedDailyJob = new TimeSpan(0, 0, 0);
            // Both period dates default to today at midnight, giving a one-day range until the
            // recurring constructor replaces them.
            _periodStartDate = DateTime.Now.Date;
            _periodEndDate = DateTime.Now.Date;
        }

        // Constructor for once time schedule
        public Schedule(DateTime onceDateTime) : this()
        {
            // Only the type and the moment change. Every recurring field keeps the default from
            // the parameterless constructor, so any two one-time schedules hold identical values
            // in those fields.
            _scheduleType = ScheduleType.Once;
            _oneTimeJobDateTime = onceDateTime;
        }

        // Constructor for recurring schedule; both cases are included in this one, where formally unnecessary fields are set up by default, 
        // but have necessary values, if user had really set them up,
        // or values, that do not affect the meaning of the schedule, if user did not change them.
        // So, it is a general case
        public Schedule(RecurringJobType recurringJobType, 
            // Daily
            int dailyRecurringDaysCount,
            // Weekly
            int weeklyRecurringWeeksCount,  Weekdays weeklyRecurringWeekdays,
            // Monthly
            MonthlyRecurringSubtype monthlyRecurringSubtype,
            int monthlyRecurringDayOfMonth, int monthlyRecurring_DM_MonthOrdNum,
            OrdinalNumber ordinalWeekdayOfMonth, DayOfWeek weekDayInMonth, int monthlyRecurring_WD_MonthOrdNum,
            // Yearly
            int yearlyRecurringYearsCount,
            MonthlyRecurringSubtype yearlyRecurringSubtype,
            int yearlyRecurringDayOfMonth,
            OrdinalNumber yearlyRecurringWeekdayOrdNum, DayOfWeek yearlyRecurringWeekday, int yearlyRecurringMonthOrdNum,
            // Repeating during day initial fields
            DailyFrequencyType dailyFrequencyType,
            // Once a day
            TimeSpan onceADayExecutionTime,
            // Repeatedly
            int unitsCountForRepeatedDailyJob, TimeUnits unitTypeForRepeatedDailyJob,
            TimeSpan startTimeForRepeatedDailyJob, TimeSpan endTimeForRepeatedDailyJob, TimeSpan startSystemTimeForRepeatedDailyJob,
            bool useStartSystemTime, 
            // Duration period
            bool useDurationSetting,
            DateTime periodStartDate, DateTime? periodEndDate) : this()
        {
            // The parameterless constructor has already run, so every field is reassigned here
            // except _oneTimeJobDateTime, which keeps the creation minute.
            _scheduleType = ScheduleType.Recurring;

            _recurringJobType = recurringJobType;
            // Values are stored as passed. Fields outside the chosen recurrence are hidden by the
            // getters but still compared by Equals, so two schedules that differ only there are
            // not equal.
            _dailyRecurringDaysCount = dailyRecurringDaysCount;
            _weeklyRecurringWeeksCount = weeklyRecurringWeeksCount;
            _weeklyRecurringWeekdays = weeklyRecurringWeekdays;
            _monthlyRecurringSubtype = monthlyRecurringSubtype;
            _monthlyRecurringDayOfMonth = monthlyRecurringDayOfMonth;
            _monthlyRecurring_DM_MonthOrdNum = monthlyRecurring_DM_MonthOrdNum;
            _ordinalWeekdayOfMonth = ordinalWeekdayOfMonth;
            _weekDayInMonth = weekDayInMonth;
            _monthlyRecurring_WD_MonthOrdNum = monthlyRecurring_WD_MonthOrdNum;
            _yearlyRecurringYearsCount = yearlyRecurringYearsCount;
            _yearlyRecurringSubtype = yearlyRecurringSubtype;
            _yearlyRecurringDayOfMonth = yearlyRecurringDayOfMonth;
            _yearlyRecurringWeekdayOrdNum = yearlyRecurringWeekdayOrdNum;
            _yearlyRecurringWeekday = yearlyRecurringWeekday;
            _yearlyRecurringMonthOrdNum = yearlyRecurringMonthOrdNum;
            _dailyFrequencyType = dailyFrequencyType;
            _onceADayExecutionTime = onceADayExecutionTime;
            // The count and the unit are kept as two separate values; nothing in the class
            // combines them into a TimeSpan.
            _unitsCountForRepeatedDailyJob = unitsCountForRepeatedDailyJob;
            _unitTypeForRepeatedDailyJob = unitTypeForRepeatedDailyJob;
            _startTimeForRepeatedDailyJob = startTimeForRepeatedDailyJob;
            _endTimeForRepeatedDailyJob = endTimeForRepeatedDailyJob;
            _startSystemTimeForRepeatedDailyJob = startSystemTimeForRepeatedDailyJob;
            _useStartSystemTime = useStartSystemTime;
            _useDurationSetting = useDurationSetting;
            _periodStartDate = periodStartDate;
            _periodEndDate = periodEndDate;
        }
        #endregion Constructors

        #region Original and Local System times manipulation
        public TimeSpan StartSystemTimeForRepeatedDailyJob
        { 
            get
            {
                // Guarded by DailyFrequency, which checks ScheduleType first. A one-time schedule
                // therefore gets the recurring-schedule message here, not the repeated-during-day
                // one.
                if (DailyFrequency != DailyFrequencyType.Repeatedly)
                {
                    throw new InvalidOperationException(Strings.RepeatedDuringDayProperty);
                }
                return _startSystemTimeForRepeatedDailyJob;
            }
        }
        public bool UseStartSystemTime
        { 
            get
            {
                if (ScheduleType != ScheduleType.Recurring)
                {
                    throw new InvalidOperationException(Strings.RecurringScheduleProperty);
                }
                return _useStartSystemTime;
            }
        }

        #endregion Original and Local System times manipulation

        #region Duration period
        /// <summary>
        /// Checks ScheduleType itself, so PeriodStartDate and PeriodEndDate inherit the
        /// recurring-only rule through it.
        /// </summary>
        public bool UseDurationOption 
        { 
            get
            {
                if (ScheduleType != ScheduleType.Recurring)
                {
                    throw new InvalidOperationException(Strings.RecurringScheduleProperty);
                }
                return _useDurationSetting;
            }
        }
        public DateTime PeriodStartDate
        {
            get
            {
                // For a recurring schedule with the duration option off, this throws the duration
                // message. For a one-time schedule, UseDurationOption throws first with the
                // recurring-schedule message.
                if (!UseDurationOption)
                {
                    throw new InvalidOperationException(Strings.UseDurationOptionProperty);
                }
                return _periodStartDate;
            }
        }
        public DateTime? PeriodEndDate
        {
            get
            {
                if (!UseDurationOption)
                {
                    throw new InvalidOperationException(Strings.UseDurationOptionProperty);
                }
                // Can be null only for a recurring schedule built with a null end date.
                return _periodEndDate;
            }
        }
        #endregion Duration period


        #region Concerning repeated daily job (repeated multiple times during a day)

        /// <summary>
        /// Middle link of the guard chain: the once-a-day getter and the repeated-job getters call
        /// it, so its ScheduleType check runs before their own frequency check.
        /// </summary>
        public DailyFrequencyType DailyFrequency
        {
            get
            {
                if (ScheduleType != ScheduleType.Recurring)
                {
                    throw new InvalidOperationException(Strings.RecurringScheduleProperty);
                }
                return _dailyFrequencyType;
            }
        }

        #region Once a day

        public TimeSpan OnceADayExecutionTime
        {
            get
            {
                // Any daily frequency other than Once, including Repeatedly, makes this throw.
                if (DailyFrequency != DailyFrequencyType.Once)
                {
                    throw new InvalidOperationException(Strings.OnceADayProperty);
                }
                return _onceADayExecutionTime;
            }
        }
        #endregion Once a day

        #region Repeated job
        public int UnitsCountRepeatedDailyJob
        {
            get
            {
                if (DailyFrequency != DailyFrequencyType.Repeatedly)
                {
                    throw new InvalidOperationException(Strings.RepeatedDuringDayProperty);
                }
                return _unitsCountForRepeatedDailyJob;
            }
        }
        public TimeUnits UnitTypeForRepeatedJob
        {
            get
            {
                if (DailyFrequency != DailyFrequencyType.Repeatedly)
                {
                    throw new InvalidOperationException(Strings.RepeatedDuringDayProperty);
                }
                return _unitTypeForRepeatedDailyJob;
            }
        }
        public TimeSpan StartTimeForRepeatedDailyJob
        {
            get
            {
                if (DailyFrequency != DailyFrequencyType.Repeatedly)
                {
                    throw new InvalidOperationException(Strings.RepeatedDuringDayProperty);
                }
                return _startTimeForRepeatedDailyJob;
            }
        }
        public TimeSpan EndTimeForRepeatedDailyJob
        {
            get
            {
                if (DailyFrequency != DailyFrequencyType.Repeatedly)
                {
                    throw new InvalidOperationException(Strings.RepeatedDuringDayProperty);
                }
                return _endTimeForRepeatedDailyJob;
            }
        }
        #endregion Repeated job
        #endregion Concerning repeated daily job

        #region Concerning once time job
        public DateTime OneTimeJobDateTime
        {
            get
            {
                // Only ScheduleType.Once passes. A recurring schedule throws here even though
                // _oneTimeJobDateTime still holds its creation minute.
                if (ScheduleType != ScheduleType.Once)
                {
                    throw new InvalidOperationException(Strings.OneTimeScheduleProperty);
                }
                return _oneTimeJobDateTime;
            }
        }
        #endregion Concerning once time job

        #region Concerning recurring job

        #region Schedule type
        public ScheduleType ScheduleType
        { 
            get
            {
                // The only getter with no guard, so callers can read it first to learn which other
                // getters will not throw.
                return _scheduleType;
            }
        }

        #endregion Schedule type

        #region Recurring job
        
        #region Recurrence pattern

        // Yearly, Monthly, Weekly, Daily

        public RecurringJobType RecurringJobType
        { 
            get
            {
                // Every daily, weekly, monthly and yearly getter reaches this check, so a one-time
                // schedule fails here with the recurring-schedule message before any
                // recurrence-specific check runs.
                if (ScheduleType != ScheduleType.Recurring)
                {
                    throw new InvalidOperationException(Strings.RecurringScheduleProperty);
                }
                return _recurringJobType;
            }
        }

        #region Daily

        public int DailyRecurringDaysCount
        { 
            get
            {
                // On a weekly, monthly or yearly recurrence this throws, although
                // _dailyRecurringDaysCount still holds a value (default 1).
                if (RecurringJobType != RecurringJobType.Daily)
                {
                    throw new InvalidOperationException(Strings.DailyRecurringScheduleProperty);
                }
                return _dailyRecurringDaysCount;
            }
        }
        #endregion Daily

        #region Weekly
        public int WeeklyRecurringWeeksCount
        { 
            get
            {
                if (RecurringJobType != RecurringJobType.Weekly)
                {
                    throw new InvalidOperationException(Strings.WeeklyRecurringScheduleProperty);
                }
                return _weeklyRecurringWeeksCount;
            }
        }
        public Weekdays WeeklyRecurringWeekdays
        {
            get
            {
                if (RecurringJobType != RecurringJobType.Weekly)
                {
                    throw new InvalidOperationException(Strings.WeeklyRecurringScheduleProperty);
                }
                return _weeklyRecurringWeekdays;
            }
        }


        #endregion Weekly

        #region Monthly
        public MonthlyRecurringSubtype MonthlyRecurringSubtype
        { 
            get
            {
                if (RecurringJobType != RecurringJobType.Monthly)
                {
                    throw new InvalidOperationException(Strings.MonthlyRecurringScheduleProperty);
                }
                return _monthlyRecurringSubtype;
            }
        }
        #region Day of month basis
        public int MonthlyRecurringDayOfMonth
        {
            get
            {
                // Goes through MonthlyRecurringSubtype, so the checks run in this order: schedule
                // type, then recurrence type, then subtype. For example, a weekly recurrence fails
                // with the monthly-recurrence message before the subtype is looked at.
                if (MonthlyRecurringSubtype != MonthlyRecurringSubtype.DayOfMonthBasis)
                {
                    throw new InvalidOperationException(Strings.DayOfMonthBasisProperty);
                }
                return _monthlyRecurringDayOfMonth;
            }
        }
        public int MonthlyRecurring_DM_MonthOrdNum
        {
            get
            {
                if (MonthlyRecurringSubtype != MonthlyRecurringSubtype.DayOfMonthBasis)
                {
                    throw new InvalidOperationException(Strings.DayOfMonthBasisProperty);
                }
                return _monthlyRecurring_DM_MonthOrdNum;
            }
        }

        #endregion Day of month basis

        #region Weekday basis
        public OrdinalNumber OrdinalWeekdayOfMonth
        {
            get
            {
                // A monthly schedule on DayOfMonthBasis throws here, even though the weekday
                // fields still hold their constructor values.
                if (MonthlyRecurringSubtype != MonthlyRecurringSubtype.WeekdayBasis)
                {
                    throw new InvalidOperationException(Strings.WeekdayBasisProperty);
                }
                return _ordinalWeekdayOfMonth;
            }
        }
        public DayOfWeek WeekdayInMonth
        {
            get
            {
                if (MonthlyRecurringSubtype != MonthlyRecurringSubtype.WeekdayBasis)
                {
                    throw new InvalidOperationException(Strings.WeekdayBasisProperty);
                }
                return _weekDayInMonth;
            }
        }
        public int MonthlyRecurring_WD_MonthOrdNum
        {
            get
            {
                if (MonthlyRecurringSubtype != MonthlyRecurringSubtype.WeekdayBasis)
                {
                    throw new InvalidOperationException(Strings.WeekdayBasisProperty);
                }
                return _monthlyRecurring_WD_MonthOrdNum;
            }
        }

        #endregion Weekday basis
        #endregion Monthly

        #region Yearly

        public int YearlyRecurringYearsCount
        { 
            get
            {
                if (RecurringJobType != RecurringJobType.Yearly)
                {
                    throw new InvalidOperationException(Strings.YearlyRecurringSchedulePropery);
                }
                return _yearlyRecurringYearsCount;
            }
        }

        public MonthlyRecurringSubtype YearlyRecurringSubtype
        { 
            get
            {
                if (RecurringJobType != RecurringJobType.Yearly)
                {
                    throw new InvalidOperationException(Strings.YearlyRecurringSchedulePropery);
                }
                return _yearlyRecurringSubtype;
            }
        }
        
        #region Day of month basis
        public int YearlyRecurringDayOfMonth
        {
            get
            {
                // Uses YearlyRecurringSubtype, which first checks for a yearly recurrence. So a
                // monthly schedule on DayOfMonthBasis still throws here, with the yearly message.
                if (YearlyRecurringSubtype != MonthlyRecurringSubtype.DayOfMonthBasis)
                {
                    throw new InvalidOperationException(Strings.YearlyRecurringDayOfMonthModeProperty);
                }
                return _yearlyRecurringDayOfMonth;
            }
        }
        #endregion Day of month basis

        #region Day of week basis

        public OrdinalNumber YearlyRecurringWeekdayOrdNum
        {
            get
            {
                // Same chain as the yearly day-of-month getter, but this one passes only under
                // WeekdayBasis.
                if (YearlyRecurringSubtype != MonthlyRecurringSubtype.WeekdayBasis)
                {
                    throw new InvalidOperationException(Strings.YearlyRecurringDayOfWeekModeProperty);
                }
                return _yearlyRecurringWeekdayOrdNum;
            }
        }

        public DayOfWeek YearlyRecurringWeekday
        {
            get
            {
                if (YearlyRecurringSubtype != MonthlyRecurringSubtype.WeekdayBasis)
                {
                    throw new InvalidOperationException(Strings.YearlyRecurringDayOfWeekModeProperty);
                }
                return _yearlyRecurringWeekday;
            }
        }
        public int YearlyRecurringMonthOrdNum
        {
            get
            {
                // Checks only the recurrence type, not YearlyRecurringSubtype, so the value is
                // returned under both DayOfMonthBasis and WeekdayBasis.
                if (RecurringJobType != RecurringJobType.Yearly)
                {
                    throw new InvalidOperationException(Strings.YearlyRecurringSchedulePropery);
                }
                return _yearlyRecurringMonthOrdNum;
            }
        }
        #endregion Day of week basis
        #endregion Yearly

        #endregion Recurrence pattern

        #endregion Recurring job

        #endregion Concerning recurring job

        #region Inherited from IEquatable<Schedule>
        /// <summary>
        /// Equality compares every stored field, including most of those that the current type or subtype
        /// hides behind the getters; the one-time moment is compared only for non-recurring schedules and
        /// the period dates only for recurring ones. A null argument gives false. The check stops at the first
        /// field that differs.
        /// </summary>
        public bool Equals(Schedule other)
        {
            if (other == null)
            {
                return false;
            }
            // Checked first because the type decides which of the later conditional comparisons
            // apply.
            if (_scheduleType != other._scheduleType)
            {
                return false;
            }
            // A recurring schedule keeps the creation minute from the parameterless constructor
            // here. Comparing it would make two recurring schedules built with the same arguments
            // a minute apart unequal.
            if (_scheduleType != ScheduleType.Recurring && _oneTimeJobDateTime != other._oneTimeJobDateTime)
            {
                return false;
            }
            // From here on, the recurring fields are compared for both kinds. Two one-time
            // schedules pass these checks because the one-time constructor leaves them all at the
            // same defaults.
            if (_recurringJobType != other._recurringJobType)
            {
                return false;
            }
            if (_dailyRecurringDaysCount != other._dailyRecurringDaysCount)
            {
                return false;
            }
            if (_weeklyRecurringWeeksCount != other._weeklyRecurringWeeksCount)
            {
                return false;
            }
            if (_weeklyRecurringWeekdays != other._weeklyRecurringWeekdays)
            {
                return false;
            }
            if (_monthlyRecurringSubtype != other._monthlyRecurringSubtype)
            {
                return false;
            }
            if (_monthlyRecurringDayOfMonth != other._monthlyRecurringDayOfMonth)
            {
                return false;
            }
            if (_monthlyRecurring_DM_MonthOrdNum != other._monthlyRecurring_DM_MonthOrdNum)
            {
                return false;
            }
            if (_ordinalWeekdayOfMonth != other._ordinalWeekdayOfMonth)
            {
                return false;
            }
            if (_weekDayInMonth != other._weekDayInMonth)
            {
                return false;
            }
            if (_monthlyRecurring_WD_MonthOrdNum != other._monthlyRecurring_WD_MonthOrdNum)
            {
                return false;
            }
            if (_yearlyRecurringYearsCount != other._yearlyRecurringYearsCount)
            {
                return false;
            }
            if (_yearlyRecurringSubtype != other._yearlyRecurringSubtype)
            {
                return false;
            }
            if (_yearlyRecurringDayOfMonth != other._yearlyRecurringDayOfMonth)
            {
                return false;
            }
            if (_yearlyRecurringWeekdayOrdNum != other._yearlyRecurringWeekdayOrdNum)
            {
                return false;
            }
            if (_yearlyRecurringWeekday != other._yearlyRecurringWeekday)
            {
                return false;
            }
            if (_yearlyRecurringMonthOrdNum != other._yearlyRecurringMonthOrdNum)
            {
                return false;
            }
            if (_dailyFrequencyType != other._dailyFrequencyType)
            {
                return false;
            }
            if (_onceADayExecutionTime != other._onceADayExecutionTime)
            {
                return false;
            }
            if (_unitsCountForRepeatedDailyJob != other._unitsCountForRepeatedDailyJob)
            {
                return false;
            }
            if (_unitTypeForRepeatedDailyJob != other._unitTypeForRepeatedDailyJob)
            {
                return false;
            }
            if (_startTimeForRepeatedDailyJob != other._startTimeForRepeatedDailyJob)
            {
                return false;
            }
            if (_endTimeForRepeatedDailyJob != other._endTimeForRepeatedDailyJob)
            {
                return false;
            }
            if (_startSystemTimeForRepeatedDailyJob != other._startSystemTimeForRepeatedDailyJob)
            {
                return false;
            }
            if (_useStartSystemTime != other._useStartSystemTime)
            {
                return false;
            }
            // Compared for any pair. For recurring pairs, the period dates below are compared even
            // when this flag is false on both sides.
            if (_useDurationSetting != other._useDurationSetting)
            {
                return false;
            }
            // For one-time schedules, the period dates hold the creation date from the
            // parameterless constructor, so they are skipped. Otherwise, two one-time schedules
            // made on different days would differ.
            if (_scheduleType == ScheduleType.Recurring && _periodStartDate != other._periodStartDate)
            {
                return false;
            }
            // Nullable comparison: two null end dates are equal, and null never equals a date.
            if (_scheduleType == ScheduleType.Recurring && _periodEndDate != other._periodEndDate)
            {
                return false;
            }
            return true;
        }
        #endregion Inherited from IEquatable<Schedule>
    }
}
