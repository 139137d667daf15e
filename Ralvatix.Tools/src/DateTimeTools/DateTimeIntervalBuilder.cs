/*
 * Holds the five settings of a DateTimeInterval (interval amount and unit, rounding, granulation
 * amount and unit) as mutable state for editing. Each property setter stores its value, marks the
 * builder dirty and raises PropertyChanged. ToDateTimeInterval copies the current fields into a
 * new DateTimeInterval. Only the five-argument constructor runs Validate, which turns both amounts
 * into TimeSpans and rejects a granulation longer than the interval; the setters store values
 * without checking them.
 */
using System;
using System.ComponentModel;
using Ralvatix.Tools.Resources;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Tools.DateTimeTools
{
	/// <summary>
	/// You use this class to build a DateTimeInterval object.
	/// </summary>
	public class DateTimeIntervalBuilder : IDirtyState, INotifyPropertyChanged
	{
        /// <summary>
        /// Defaults describe a one-day interval split into 30-minute steps; _intervalRounding keeps
        /// the enum's default value.
        /// </summary>
        int _interval = 1;
        DateTimeUnit _intervalUnit = DateTimeUnit.Day;
        DateTimeRounding _intervalRounding;
        int _granulation = 30;
        DateTimeUnit _granulationUnit = DateTimeUnit.Minute;
        /// <summary>
        /// Starts true; only the copying constructor clears it, and every property setter sets it
        /// again.
        /// </summary>
        bool _isDirty = true;
        
		#region Constructors
        public DateTimeIntervalBuilder()
        {
        }

		/// <summary>
		/// A null interval keeps the defaults and leaves the builder dirty; otherwise the fields
		/// are copied without validation and the builder starts clean.
		/// </summary>
		public DateTimeIntervalBuilder(DateTimeInterval interval)
        {
            if (interval == null)
                return;

            _interval = interval.Interval;
            _intervalUnit = interval.IntervalUnit;
            _intervalRounding = interval.IntervalRouding;
            _granulation = interval.Granulation;
            _granulationUnit = interval.GranulationUnit;

            _isDirty = false;
        }

        /// <summary>
        /// Validate runs before any field is assigned, so invalid arguments throw before the object
        /// is used; _isDirty keeps its initial true.
        /// </summary>
        public DateTimeIntervalBuilder(int interval, DateTimeUnit intervalUnit, 
            DateTimeRounding intervalRouding, 
            int granulation, DateTimeUnit granulationUnit
            )
        {
            Validate(interval, intervalUnit, granulation, granulationUnit);

            _interval = interval;
            _intervalUnit = intervalUnit;
            _intervalRounding = intervalRouding;
            _granulation = granulation;
            _granulationUnit = granulationUnit;
        }
		#endregion

        #region Exposed Properties
        public int Interval
        {
            get
            {
                return _interval;
            }
            set
            {
                _interval = value;
                // The IsDirty setter raises its own "IsDirty" notification, so each assignment
                // raises two events, IsDirty first and then this property; assigning the current
                // value still counts as a change.
                IsDirty = true;

                var h = PropertyChanged;
                if (h != null)
                    h(this, new PropertyChangedEventArgs("Interval"));
            }
        }

        public DateTimeUnit IntervalUnit
        {
            get
            {
                return _intervalUnit;
            }
            set
            {
                _intervalUnit = value;
                IsDirty = true;

                var h = PropertyChanged;
                if (h != null)
                    h(this, new PropertyChangedEventArgs("IntervalUnit"));
            }
        }

        public DateTimeRounding IntervalRounding
        {
            get
            {
                return _intervalRounding;
            }
            set
            {
                _intervalRounding = value;
                IsDirty = true;

                var h = PropertyChanged;
                if (h != null)
                    h(this, new PropertyChangedEventArgs("IntervalRounding"));
            }
        }

        public int Granulation
        {
            get
            {
                return _granulation;
            }
            set
            {
                _granulation = value;
                IsDirty = true;

                var h = PropertyChanged;
                if (h != null)
                    h(this, new PropertyChangedEventArgs("Granulation"));
            }
        }

        public DateTimeUnit GranulationUnit
        {
            get
            {
                return _granulationUnit;
            }
            set
            {
                _granulationUnit = value;
                IsDirty = true;

                var h = PropertyChanged;
                if (h != null)
                    h(this, new PropertyChangedEventArgs("GranulationUnit"));
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// The current fields are passed on as they are, without calling Validate here, and IsDirty
        /// is left unchanged.
        /// </summary>
        public DateTimeInterval ToDateTimeInterval()
        {
            DateTimeInterval result = new DateTimeInterval(
                _interval, _intervalUnit, _intervalRounding,
                _granulation, _granulationUnit
                );

            return result;
        }
        #endregion

        #region Events
        public event PropertyChangedEventHandler PropertyChanged;
		#endregion

		#region Implementation
        /// <summary>
        /// Largest amount GetTimeSpan accepts for each unit; any other unit value throws.
        /// </summary>
        internal static int GetMaxValue(DateTimeUnit dateTimeUnit)
        {
            switch (dateTimeUnit)
            {
                case DateTimeUnit.Year:
                    return 50;
                case DateTimeUnit.Month:
                    return 1000;
                case DateTimeUnit.Week:
                    return 10000;
                case DateTimeUnit.Day:
                    return 100000;
                case DateTimeUnit.Hour:
                    return 100000;
                case DateTimeUnit.Minute:
                    return 1000000;
                case DateTimeUnit.Second:
                    return 1000000;
                case DateTimeUnit.Millisecond:
                    return 1000000000;
                default:
                    throw new ArgumentOutOfRangeException("dateTimeUnit");
            }
        }

		/// <summary>
		/// Converts an amount of a unit into a duration. Years and months have no fixed length, so
		/// they are measured forward from the current local time: one Month starting on 31 January
		/// ends on the last day of February, giving 28 or 29 days, so the result can differ between
		/// calls.
		/// </summary>
		private static TimeSpan GetTimeSpan(int interval, DateTimeUnit intervalUnit){
            // The amount is checked against the range 1 to the unit's maximum first; an unknown
            // unit already throws inside GetMaxValue, before the switch below is reached.
            Constraints.CheckBounds(interval, 1, GetMaxValue(intervalUnit), "");
            TimeSpan result;
            DateTime dtNow = DateTime.Now;

            switch (intervalUnit)
            {
                case DateTimeUnit.Year:
                    result = dtNow.AddYears(interval) - dtNow;
                    break;
                case DateTimeUnit.Month:
                    result = dtNow.AddMonths(interval) - dtNow;
                    break;
                case DateTimeUnit.Week:
                    // The largest accepted amount, 10000 weeks, becomes 70000 days, which a
                    // TimeSpan can hold.
                    result = new TimeSpan(7 * interval, 0, 0, 0);
                    break;
                case DateTimeUnit.Day:
                    result = new TimeSpan(interval, 0, 0, 0);
                    break;
                case DateTimeUnit.Hour:
                    result = new TimeSpan(0, interval, 0, 0);
                    break;
                case DateTimeUnit.Minute:
                    result = new TimeSpan(0, 0, interval, 0);
                    break;
                case DateTimeUnit.Second:
                    result = new TimeSpan(0, 0, 0, interval);
                    break;
                case DateTimeUnit.Millisecond:
                    result = new TimeSpan(0, 0, 0, 0, interval);
                    break;
                default:
                    throw new ArgumentOutOfRangeException("intervalUnit");
            }
            return result;
		}

        internal static void Validate(int interval, DateTimeUnit intervalUnit, 
                                int granulation, DateTimeUnit granulationUnit)
        {
            // Only a strictly longer granulation throws, so equal spans pass. Example: 30 minutes
            // against 1 day passes (30 minutes is less than 24 hours), while a 2-day granulation
            // against a 1-day interval throws. Both amounts must also fall within their unit's
            // bounds, because GetTimeSpan checks them first.
            TimeSpan granulationSpan = GetTimeSpan(granulation, granulationUnit);
            TimeSpan intervalSpan = GetTimeSpan(interval, intervalUnit);
            if (granulationSpan > intervalSpan)
                throw new ArgumentException(Strings.GranulationSizeGreaterIntervalSize);
        }
		#endregion

        #region IDirtyState Members

        /// <summary>
        /// Any assignment raises PropertyChanged for "IsDirty", including setting it to false to
        /// mark the builder clean.
        /// </summary>
        public bool IsDirty
        {
            get
            {
                return _isDirty;
            }
            set
            {
                _isDirty = value;

                var h = PropertyChanged;
                if (h != null)
                    h(this, new PropertyChangedEventArgs("IsDirty"));
            }
        }

        #endregion
    }
}
