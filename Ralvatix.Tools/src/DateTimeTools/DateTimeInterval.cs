/*
 * Describes a time span that ends at a given moment, and the steps used to walk across it. The
 * interval count, unit and rounding mode fix the start and end through GetIntervalBounds. The
 * granulation count and unit fix the step through GetNextInterval. Every splitting method ends in
 * GetSplittedIntervalInternal, which takes the bounds, walks them step by step, and can reverse
 * the points or move them back one millisecond. UTC input is worked on in the local time of the
 * given TimeZone and turned back to UTC, while the five fields drive equality, hashing and a
 * versioned custom serialization.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Globalization;

using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.Utilities;

#endregion

namespace Ralvatix.Tools.DateTimeTools {
    /// <summary>
    /// The five fields are written only by the constructors and by the public Deserialize, which
    /// overwrites them in place on an existing object.
    /// </summary>
    [Serializable]
    public class DateTimeInterval :
       ICloneable,
       IEquatable<DateTimeInterval>,
       ICustomSerializable {
        /// <summary>
        /// Serialize writes this as its first int, and Deserialize compares the stored int with it
        /// through Constraints.CheckVersion before reading any field.
        /// </summary>
        private const int Version = 1;

        #region Fields

        /// <summary>
        /// Count of m_intervalUnit units the interval covers; a call to GetIntervalBounds or a
        /// splitting method can replace it for that call only.
        /// </summary>
        private int m_interval;
        private DateTimeUnit m_intervalUnit;
        /// <summary>
        /// GetIntervalBounds treats FromBegin and FromEnd specially and handles every other value,
        /// None included, as plain subtraction with no rounding.
        /// </summary>
        private DateTimeRounding m_intervalRouding;
        /// <summary>
        /// Step count for GetNextInterval, measured in m_granulationUnit; it plays no part in
        /// computing the bounds themselves.
        /// </summary>
        private int m_granulation;
        private DateTimeUnit m_granulationUnit;

        #endregion

        #region Constructors

        public DateTimeInterval(int interval,
                                DateTimeUnit intervalUnit,
                                DateTimeRounding intervalRouding,
                                int granulation,
                                DateTimeUnit granulationUnit) {
            // Validation runs before any field is set, so a rejected combination throws and leaves
            // no object; the rounding mode is not passed and is accepted as given.
            DateTimeIntervalBuilder.Validate(interval,
                                             intervalUnit,
                                             granulation,
                                             granulationUnit);
            m_interval = interval;
            m_granulationUnit = granulationUnit;
            m_intervalRouding = intervalRouding;
            m_granulation = granulation;
            m_intervalUnit = intervalUnit;
        }

        /// <summary>
        /// Fills the fields through Deserialize in the order Serialize writes them; Load is a
        /// static wrapper around this constructor.
        /// </summary>
        public DateTimeInterval(ICustomDeserializer deserializer) {
            Constraints.CheckNotNull(deserializer, "deserializer");
            Deserialize(deserializer);
        }

        #endregion

        #region Properties

        public int Interval {
            get { return m_interval; }
        }

        public DateTimeUnit IntervalUnit {
            get { return m_intervalUnit; }
        }

        public DateTimeRounding IntervalRouding {
            get { return m_intervalRouding; }
        }

        public int Granulation {
            get { return m_granulation; }
        }

        public DateTimeUnit GranulationUnit {
            get { return m_granulationUnit; }
        }

        /// <summary>
        /// True only for a Year, Month, Week or Day unit with rounding other than None; for example
        /// Day with FromEnd gives true, while Hour with FromEnd or Day with None gives false.
        /// </summary>
        public bool IsCorrectTime {
            get {
                bool isTimeSpan = false;
                switch (m_intervalUnit) {
                    case DateTimeUnit.Year:
                    case DateTimeUnit.Month:
                    case DateTimeUnit.Week:
                    case DateTimeUnit.Day:
                        isTimeSpan = true;
                        break;
                }
                return isTimeSpan &&
                       (m_intervalRouding != DateTimeRounding.None);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Both shorter overloads end in the five-parameter form: this one supplies the machine's
        /// current time zone, and the next supplies -1 to keep the count given to the constructor.
        /// </summary>
        public void GetIntervalBounds(DateTime intervalEnd,
                                      out DateTime start,
                                      out DateTime end) {
            GetIntervalBounds(intervalEnd,
                              out start,
                              out end,
                              TimeZone.CurrentTimeZone);
        }

        public void GetIntervalBounds(DateTime intervalEnd,
                                      out DateTime start,
                                      out DateTime end,
                                      TimeZone zone) {
            GetIntervalBounds(intervalEnd,
                              -1,
                              out start,
                              out end,
                              zone);
        }

        /// <summary>
        /// Calculate estimated (start &amp; end) interval bounds base on inteval end &amp; interval logic.
        /// </summary>
        /// <param name="intervalEnd">Interval end.</param>
        /// <param name="overridedInterval">
        /// Pass -1 for not override interval used the value when constructed, estiblishtd by constructor,
        /// or pass any value to override interval value that configued on constructor.
        /// </param>
        /// <param name="start">Output: Interval start.</param>
        /// <param name="end">Output: Interval end.</param>
        /// <param name="zone">Time zone.</param>
        public void GetIntervalBounds(DateTime intervalEnd,
                                      int overridedInterval,
                                      out DateTime start,
                                      out DateTime end,
                                      TimeZone zone) {
            // The Kind is taken before conversion because every later step works on the converted
            // value, and each date built below copies that value's Kind.
            DateTimeKind precInterval = intervalEnd.Kind;
            // Convert to local calculate interval bounds, then convert start & end to utc.
            if (precInterval == DateTimeKind.Utc)
                intervalEnd = zone.ToLocalTime(intervalEnd);

            int interval = m_interval;
            // -1 is the only value that keeps the stored count; any other value, zero or negative
            // included, is used as given.
            if (overridedInterval != -1)
                interval = overridedInterval;

            // Only the interval unit picks the branch; the granulation unit and count are not used
            // here.
            switch (m_intervalUnit) {
                case DateTimeUnit.Year:
                    // FromBegin keeps the end as given and rounds the start down, counting the
                    // partial current unit as one of the interval. FromEnd rounds the end down and
                    // goes back the full interval. None subtracts the interval with no rounding.
                    // Example for Year, interval 3, end inside year Y: FromBegin gives 1 Jan of Y-2
                    // to the end, and FromEnd gives 1 Jan of Y-3 to 1 Jan of Y.
                    if (m_intervalRouding == DateTimeRounding.FromBegin) {
                        end = intervalEnd;
                        // Interval 1 gives 1 Jan of the end's own year; a count larger than the
                        // end's year makes the year fall below 1, and the DateTime constructor
                        // throws ArgumentOutOfRangeException.
                        start = new DateTime(end.Year - interval + 1,
                                             1, 1,
                                             0, 0, 0, intervalEnd.Kind);
                    }
                    else if (m_intervalRouding == DateTimeRounding.FromEnd) {
                        // Example: end 20 May of year Y, interval 2: end becomes 1 Jan of Y and
                        // start 1 Jan of Y-2.
                        end = new DateTime(intervalEnd.Year,
                                           1, 1,
                                           0, 0, 0, intervalEnd.Kind);
                        start = end;
                        start = start.AddYears(-interval);
                    }
                    else {
                        end = intervalEnd;
                        start = end;
                        start = start.AddYears(-interval);
                    }
                    break;
                case DateTimeUnit.Month:
                    if (m_intervalRouding == DateTimeRounding.FromBegin) {
                        end = intervalEnd;
                        start = new DateTime(end.Year,
                                             end.Month,
                                             1,
                                             0, 0, 0, intervalEnd.Kind);
                        // Example: end 20 May, interval 3: start is 1 May moved back 2 months, so
                        // 1 Mar, and end stays 20 May.
                        start = start.AddMonths(-interval + 1);
                    }
                    else if (m_intervalRouding == DateTimeRounding.FromEnd) {
                        // Example: end 20 May 10:00, interval 3: end becomes 1 May 00:00 and start
                        // 1 Feb 00:00.
                        end = new DateTime(intervalEnd.Year,
                                           intervalEnd.Month,
                                           1,
                                           0, 0, 0, intervalEnd.Kind);
                        start = end;
                        start = start.AddMonths(-interval);
                    }
                    else {
                        end = intervalEnd;
                        start = end;
                        // AddMonths clamps the day to the target month's length, so an end on 31
                        // Mar with interval 1 gives a start of 28 or 29 Feb.
                        start = start.AddMonths(-interval);
                    }
                    break;
                case DateTimeUnit.Week:
                    if (m_intervalRouding == DateTimeRounding.FromBegin) {
                        end = intervalEnd;
                        // The first weekday comes from the current thread culture, so the same
                        // input can give different bounds under different cultures.
                        DayOfWeek firstDayOfWeek =
                           DateTimeFormatInfo.CurrentInfo.FirstDayOfWeek;
                        DayOfWeek endDayOfWeek =
                           CultureInfo.CurrentCulture.Calendar.GetDayOfWeek(end);
                        start = new DateTime(end.Year,
                                             end.Month,
                                             end.Day,
                                             0, 0, 0, intervalEnd.Kind);
                        // Moves back from the end's weekday to the culture's first weekday.
                        // Example with Sunday first and the end on a Wednesday: (3 - 0 + 7) % 7 moves
                        // back 3 days to Sunday, and interval 2 then moves back a further 7.
                        start =
                           start.AddDays(-(((int) endDayOfWeek - (int) firstDayOfWeek + 7) % 7));
                        // With interval 1 this adds 0, leaving the start at midnight on the first
                        // day of the end's own week.
                        start = start.AddDays(-interval * 7 + 7);
                    }
                    else if (m_intervalRouding == DateTimeRounding.FromEnd) {
                        DayOfWeek firstDayOfWeek =
                           DateTimeFormatInfo.CurrentInfo.FirstDayOfWeek;
                        DayOfWeek intervalEndDayOfWeek =
                           CultureInfo.CurrentCulture.Calendar.
                                       GetDayOfWeek(intervalEnd);
                        end = new DateTime(intervalEnd.Year,
                                           intervalEnd.Month,
                                           intervalEnd.Day,
                                           0, 0, 0, intervalEnd.Kind);
                        // The same modulo as in FromBegin; when the end already falls on the first
                        // weekday it yields 0 and the end stays at that day's midnight.
                        end =
                           end.AddDays(-(((int) intervalEndDayOfWeek -
                                        (int) firstDayOfWeek + 7) % 7));
                        start = end;
                        start = start.AddDays(-interval * 7);
                    }
                    else {
                        end = intervalEnd;
                        start = end;
                        start = start.AddDays(-interval * 7);
                    }
                    break;
                case DateTimeUnit.Day:
                    if (m_intervalRouding == DateTimeRounding.FromBegin) {
                        end = intervalEnd;
                        start = new DateTime(end.Year,
                                             end.Month,
                                             end.Day,
                                             0, 0, 0, intervalEnd.Kind);
                        // Example: end 10 Mar 15:20, interval 1: start is 10 Mar 00:00; interval 3
                        // gives 8 Mar 00:00.
                        start = start.AddDays(-interval + 1);
                    }
                    else if (m_intervalRouding == DateTimeRounding.FromEnd) {
                        // Example: end 10 Mar 15:20, interval 2: end becomes 10 Mar 00:00 and
                        // start 8 Mar 00:00.
                        end = new DateTime(intervalEnd.Year,
                                           intervalEnd.Month,
                                           intervalEnd.Day,
                                           0, 0, 0, intervalEnd.Kind);
                        start = end;
                        start = start.AddDays(-interval);
                    }
                    else {
                        end = intervalEnd;
                        start = end;
                        start = start.AddDays(-interval);
                    }
                    break;
                case DateTimeUnit.Hour:
                    // Example for Hour, interval 3, end 14:35: FromBegin gives 12:00 to 14:35,
                    // FromEnd gives 11:00 to 14:00, and None gives 11:35 to 14:35.
                    if (m_intervalRouding == DateTimeRounding.FromBegin) {
                        end = intervalEnd;
                        start = new DateTime(end.Year,
                                             end.Month,
                                             end.Day,
                                             end.Hour,
                                             0, 0, intervalEnd.Kind);
                        start = start.AddHours(-interval + 1);
                    }
                    else if (m_intervalRouding == DateTimeRounding.FromEnd) {
                        end = new DateTime(intervalEnd.Year,
                                           intervalEnd.Month,
                                           intervalEnd.Day,
                                           intervalEnd.Hour,
                                           0, 0, intervalEnd.Kind);
                        start = end;
                        start = start.AddHours(-interval);
                    }
                    else {
                        end = intervalEnd;
                        start = end;
                        start = start.AddHours(-interval);
                    }
                    break;
                case DateTimeUnit.Minute:
                    if (m_intervalRouding == DateTimeRounding.FromBegin) {
                        end = intervalEnd;
                        // Seconds and smaller parts are dropped; example: end 14:35:40, interval 5
                        // gives start 14:31:00.
                        start = new DateTime(end.Year,
                                             end.Month,
                                             end.Day,
                                             end.Hour,
                                             end.Minute,
                                             0, intervalEnd.Kind);
                        start = start.AddMinutes(-interval + 1);
                    }
                    else if (m_intervalRouding == DateTimeRounding.FromEnd) {
                        end = new DateTime(intervalEnd.Year,
                                           intervalEnd.Month,
                                           intervalEnd.Day,
                                           intervalEnd.Hour,
                                           intervalEnd.Minute,
                                           0, intervalEnd.Kind);
                        start = end;
                        start = start.AddMinutes(-interval);
                    }
                    else {
                        end = intervalEnd;
                        start = end;
                        start = start.AddMinutes(-interval);
                    }
                    break;
                case DateTimeUnit.Second:
                    if (m_intervalRouding == DateTimeRounding.FromBegin) {
                        end = intervalEnd;
                        // Only the milliseconds are dropped; example: end 14:35:20.750, interval 1
                        // gives start 14:35:20.000 with the end unchanged.
                        start = new DateTime(end.Year,
                                             end.Month,
                                             end.Day,
                                             end.Hour,
                                             end.Minute,
                                             end.Second, intervalEnd.Kind);
                        start = start.AddSeconds(-interval + 1);
                    }
                    else if (m_intervalRouding == DateTimeRounding.FromEnd) {
                        end = new DateTime(intervalEnd.Year,
                                           intervalEnd.Month,
                                           intervalEnd.Day,
                                           intervalEnd.Hour,
                                           intervalEnd.Minute,
                                           intervalEnd.Second,
                                           intervalEnd.Kind);
                        start = end;
                        start = start.AddSeconds(-interval);
                    }
                    else {
                        end = intervalEnd;
                        start = end;
                        start = start.AddSeconds(-interval);
                    }
                    break;
                // The rounding mode is not consulted for milliseconds: the result is always a
                // plain subtraction from the end.
                case DateTimeUnit.Millisecond:
                    end = intervalEnd;
                    start = end;
                    start = start.AddMilliseconds(-interval);
                    break;
                default:
                    // Reached for a unit int with no DateTimeUnit member, such as one cast in by
                    // Deserialize.
                    throw new ArgumentOutOfRangeException();
            }

            // Convert back to utc if the input was utc.
            if (precInterval == DateTimeKind.Utc) {
                start = zone.ToUniversalTime(start);
                end = zone.ToUniversalTime(end);
            }
        }

        /// <summary>
        /// The default isReverse is true, so the latest point comes first.
        /// </summary>
        public DateTime[] GetSplittedInterval(DateTime intervalEnd) {
            return GetSplittedInterval(intervalEnd, true);
        }

        public DateTime[] GetSplittedInterval(DateTime intervalEnd,
                                              bool isReverse) {
            return GetSplittedInterval(intervalEnd,
                                       isReverse,
                                       TimeZone.CurrentTimeZone);
        }

        public DateTime[] GetSplittedInterval(DateTime intervalEnd,
                                              bool isReverse,
                                              TimeZone zone) {
            return GetSplittedInterval(intervalEnd, isReverse, zone, -1);
        }

        public DateTime[] GetSplittedInterval(DateTime intervalEnd,
                                              bool isReverse,
                                              TimeZone zone,
                                              int overridedInterval) {
            // Passing true asks GetSplittedIntervalInternal to move rounded points back 1 ms; the
            // GetDateRoundSplittedInterval overloads pass false and keep the exact boundaries.
            return GetSplittedIntervalInternal(intervalEnd,
                                               isReverse,
                                               zone,
                                               overridedInterval,
                                               true);
        }

        public DateTime[] GetDateRoundSplittedInterval(DateTime intervalEnd,
                                                       bool isReverse) {
            return GetDateRoundSplittedInterval(intervalEnd,
                                                isReverse,
                                                TimeZone.CurrentTimeZone,
                                                -1);
        }

        public DateTime[] GetDateRoundSplittedInterval(DateTime intervalEnd,
                                                       bool isReverse,
                                                       TimeZone zone,
                                                       int overridedInterval) {
            return GetSplittedIntervalInternal(intervalEnd,
                                               isReverse,
                                               zone,
                                               overridedInterval,
                                               false);
        }

        /// <summary>
        /// Adds m_granulation units of m_granulationUnit, a week being seven days; example: 15
        /// Minute from 10:00 gives 10:15. AddMonths and AddYears clamp the day, so 31 Jan plus one
        /// month lands on the last day of February.
        /// </summary>
        public DateTime GetNextInterval(DateTime dt) {
            DateTime result = dt;
            switch (m_granulationUnit) {
                case DateTimeUnit.Year:
                    result = result.AddYears(m_granulation);
                    break;
                case DateTimeUnit.Month:
                    result = result.AddMonths(m_granulation);
                    break;
                case DateTimeUnit.Week:
                    result = result.AddDays(7 * m_granulation);
                    break;
                case DateTimeUnit.Day:
                    result = result.AddDays(m_granulation);
                    break;
                case DateTimeUnit.Hour:
                    result = result.AddHours(m_granulation);
                    break;
                case DateTimeUnit.Minute:
                    result = result.AddMinutes(m_granulation);
                    break;
                case DateTimeUnit.Second:
                    result = result.AddSeconds(m_granulation);
                    break;
                case DateTimeUnit.Millisecond:
                    result = result.AddMilliseconds(m_granulation);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
            return result;
        }

        private DateTime[] GetSplittedIntervalInternal(DateTime intervalEnd,
                                                       bool isReverse,
                                                       TimeZone zone,
                                                       int overridedInterval,
                                                       bool correctOPCData) {
            List<DateTime> list = new List<DateTime>();
            DateTime start, end;
            // GetIntervalBounds hands back UTC bounds for UTC input, so they are turned back to
            // local here and the steps are taken on the local calendar.
            GetIntervalBounds(intervalEnd,
                              overridedInterval,
                              out start,
                              out end,
                              zone);
            if (intervalEnd.Kind == DateTimeKind.Utc) {
                start = zone.ToLocalTime(start);
                end = zone.ToLocalTime(end);
            }

            // The start is always added once. Rounded modes stop once the next point reaches the
            // end, while the unrounded mode also takes a point equal to the end, so in both cases
            // the end appears exactly once after the append below. Example: Hour, interval 3,
            // FromEnd, end 14:35, one-hour steps: the loop gives 11:00, 12:00 and 13:00, and the
            // append gives 14:00.
            for (; ;) {
                list.Add(start);
                start = GetNextInterval(start);
                bool isRounded =
                   m_intervalRouding == DateTimeRounding.FromEnd ||
                   m_intervalRouding == DateTimeRounding.FromBegin;
                if (isRounded && start < end) continue;
                if (!isRounded && start <= end) continue;
                break;
            }

            // Adds the end when the last step fell short of it, so the last span can be shorter
            // than one step.
            if (list[list.Count - 1] != end)
                list.Add(end);
            if (isReverse) {
                // Reversal happens before the millisecond shift and the UTC conversion, which act
                // on each point alike, so the order of these steps does not change the result.
                list.Reverse();
            }
            // Only FromBegin and FromEnd shift points; continuing the Hour example, the reversed
            // 14:00, 13:00, 12:00 and 11:00 become 13:59:59.999, 12:59:59.999, 11:59:59.999 and
            // 10:59:59.999.
            if (correctOPCData) {
                if (m_intervalRouding == DateTimeRounding.FromEnd
                    || m_intervalRouding ==
                    DateTimeRounding.FromBegin) {
                    for (int i = 0; i < list.Count; i++) {
                        list[i] = list[i].AddMilliseconds(-1);
                    }
                }
            }
            // Conversion to UTC is the last step, so the points come out in the same kind as the
            // input.
            if (intervalEnd.Kind == DateTimeKind.Utc) {
                for (int i = 0; i < list.Count; i++) {
                    list[i] = zone.ToUniversalTime(list[i]);
                }
            }
            return list.ToArray();
        }

        public override int GetHashCode() {
            // XOR of the same five values Equals compares, so equal objects hash alike; swapped
            // values collide, for example interval 1 with granulation 2 and interval 2 with
            // granulation 1 when the other fields match.
            return m_interval ^ (int) m_intervalUnit ^ (int) m_intervalRouding ^
                   m_granulation ^ (int) m_granulationUnit;
        }

        public override bool Equals(Object obj) {
            // A null or a different type gives false; otherwise the operator below ends in the
            // typed Equals.
            DateTimeInterval other = obj as DateTimeInterval;

            return other != null && this == other;
        }

        public static bool operator ==(DateTimeInterval left,
                                       DateTimeInterval right) {
            // The casts make these reference comparisons, so the null checks do not call this
            // operator again.
            if (((object) left == null) && ((object) right == null))
                return true;
            if (((object) left == null) || ((object) right == null))
                return false;
            // Both sides are non-null here, and overload resolution picks
            // Equals(DateTimeInterval), which compares the fields.
            return left.Equals(right);
        }

        public static bool operator !=(DateTimeInterval left,
                                       DateTimeInterval right) {
            return !(left == right);
        }

        public static object Load(ICustomDeserializer deserializer) {
            DateTimeInterval result = new DateTimeInterval(deserializer);
            return result;
        }

        #endregion

        #region ICloneable Members

        public object Clone() {
            // All five fields are value types, so the copy shares no state with this object.
            return MemberwiseClone();
        }

        #endregion

        #region IEquatable<DateTimeInterval> Members

        public bool Equals(DateTimeInterval other) {
            // This goes through operator ==, which returns true for a null other through its
            // reference checks.
            if (other == null)
                return false;
            return ((m_interval == other.m_interval) &&
                    (m_intervalUnit == other.m_intervalUnit) &&
                    (m_intervalRouding == other.m_intervalRouding) &&
                    (m_granulation == other.m_granulation) &&
                    (m_granulationUnit == other.m_granulationUnit));
        }

        #endregion

        #region ICustomSerializable Members

        public void Serialize(ICustomSerializer serializer) {
            Constraints.CheckNotNull(serializer, "serializer");

            // The order here is the format: version, interval, interval unit, rounding,
            // granulation, granulation unit, with enums written as ints; Deserialize reads them in
            // the same order.
            serializer.Write(Version);
            serializer.Write(m_interval);
            serializer.Write((int) m_intervalUnit);
            serializer.Write((int) m_intervalRouding);
            serializer.Write(m_granulation);
            serializer.Write((int) m_granulationUnit);
        }

        public void Deserialize(ICustomDeserializer deserializer) {
            int version = deserializer.ReadInt32();
            Constraints.CheckVersion(version, Version);

            m_interval = deserializer.ReadInt32();
            // Ints are cast to the enums without a range check; an unknown unit surfaces later as
            // ArgumentOutOfRangeException from the unit switches.
            m_intervalUnit = (DateTimeUnit) deserializer.ReadInt32();
            m_intervalRouding = (DateTimeRounding) deserializer.ReadInt32();
            m_granulation = deserializer.ReadInt32();
            m_granulationUnit = (DateTimeUnit) deserializer.ReadInt32();
        }

        #endregion
    }
}
