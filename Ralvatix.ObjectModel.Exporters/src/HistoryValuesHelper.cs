#region Using Directives

using Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend;
using System;
using System.Collections.Generic;
using Ralvatix.ObjectModel.Exporters.Resources;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.AttributeManaging;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.HistoricalService;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.Synchronization;
using Ralvatix.Tools.Utilities;

using AttributeValue = Ralvatix.Tools.AttributeValue;
using TypeCode = Ralvatix.Tools.AttributeValue.TypeCode;



#endregion

namespace Ralvatix.ObjectModel.Exporters
{
    /// <summary>
    /// Contains helper methods for "ValueHistory" class
    /// </summary>
    public static class HistoryValuesHelper
    {
        /// <summary>
        /// Interpolate sorted list of <see cref="Ralvatix.Tools.AttributeValue"/> for given timestamps.
        /// </summary>
        /// <param name="values">Source values.</param>
        /// <param name="timeStamps">Sorted list of timestamps</param>
        /// <param name="pointInIntervalIfMany">Selects the value taken when an interval holds several values.</param>
        /// <returns>Sorted list of interpolated values for given time stamps.</returns>
        public static IList<AttributeValue> InterpolateValues(this IList<AttributeValue> values, IList<DateTime> timeStamps,
            PointInIntervalIfMany pointInIntervalIfMany)
        {
            // One result per interval between consecutive timestamps, so N timestamps give N - 1
            // values; fewer than two timestamps give an empty list.
            List<AttributeValue> result = new List<AttributeValue>(Math.Max(timeStamps.Count - 1, 0));

            for (Int32 i = 1, count = timeStamps.Count; i < count; i++)
            {
                // Each interval runs from the previous timestamp to the current one, both in UTC,
                // to match the stored value timestamps.
                AttributeValue value = GetValue(values, timeStamps[i - 1].ToUniversalTime(), timeStamps[i].ToUniversalTime(), pointInIntervalIfMany);
                // The result is stamped with the interval end, overwriting any timestamp GetValue
                // set; for timestamps 10:00 and 10:05 the value is stamped 10:05.
                value.TimeStamp = timeStamps[i].ToUniversalTime();
                result.Add(value);
            }

            return result;
        }

        /// <summary>
        /// Get the attribute value for the given time range. 
        /// </summary>
        /// <param name="values">Value history.</param>
        /// <param name="startTime">Start time.</param>
        /// <param name="endTime">End time.</param>
        /// <param name="pointInIntervalIfMany">Selects the value taken when the range holds several values.</param>
        /// <returns>Value History Attribute Value.</returns>
        private static AttributeValue GetValue(this IList<AttributeValue> values, DateTime startTime, DateTime endTime,
            PointInIntervalIfMany pointInIntervalIfMany)
        {
            // Returned as zero whenever no value lies inside the interval.
            AttributeValue resultValue = new AttributeValue(0D);

            if (values.Count == 0)
                return resultValue;

            AttributeValue startAttributeValue = new AttributeValue(TypeCode.DateTime) { TimeStamp = startTime };
            ArrayUtilities.BinarySearch(values, startAttributeValue, out Int32 resultStartIndex,
                (time1, time2) => DateTime.Compare(time1.TimeStamp, time2.TimeStamp));

            AttributeValue endAttributeValue = new AttributeValue(TypeCode.DateTime) { TimeStamp = endTime };
            ArrayUtilities.BinarySearch(values, endAttributeValue, out Int32 resultEndIndex,
                (time1, time2) => DateTime.Compare(time1.TimeStamp, time2.TimeStamp));

            var findValues = new List<AttributeValue>(values.Count);

            // Both bounds fall after the last stored value, so only the last value is taken.
            if (resultStartIndex == resultEndIndex && resultEndIndex == values.Count)
            {
                findValues.Add(values[values.Count - 1]);
            }
            else if (resultStartIndex == resultEndIndex && (resultEndIndex != 0 || endTime > values[resultEndIndex].TimeStamp))
            {
                findValues.Add(values[resultStartIndex]);
            }
            else
            {
                for (Int32 i = resultStartIndex; i < resultEndIndex; i++)
                {
                    // Guards against reading past the end when the end index equals the value
                    // count.
                    if (i < values.Count)
                    {
                        findValues.Add(values[i]);
                    }
                }
            }

            if (findValues.Count == 0)
                return resultValue;

            if (findValues.Count == 1)
            {
                // A single value counts only if its timestamp lies in the half-open interval
                // [startTime, endTime).
                if (startTime <= findValues[0].TimeStamp && endTime > findValues[0].TimeStamp)
                    return findValues[0];

                return resultValue;
            }

            Int32 startIndex = 0;

            //if first value is actually a tail inside or outside of the interval and first value is not exact time match
            //then move start index to the second value

            if (startTime > findValues[0].TimeStamp)
                startIndex = 1;

            switch (pointInIntervalIfMany)
            {
                case PointInIntervalIfMany.Middle:
                    TrendUtilites.GetMiddle(startIndex, findValues, out resultValue);
                    // The aggregating cases restamp the result with the interval start, while
                    // First and Last keep the stored timestamp of the picked value.
                    resultValue.TimeStamp = startTime;
                    break;
                case PointInIntervalIfMany.Maximum:
                    TrendUtilites.GetMaximum(startIndex, findValues, out resultValue);
                    resultValue.TimeStamp = startTime;
                    break;
                case PointInIntervalIfMany.Minimum:
                    TrendUtilites.GetMinimum(startIndex, findValues, out resultValue);
                    resultValue.TimeStamp = startTime;
                    break;
                case PointInIntervalIfMany.First:
                    resultValue = findValues[startIndex];
                    break;
                case PointInIntervalIfMany.Last:
                    resultValue = findValues[findValues.Count - 1];
                    break;
                case PointInIntervalIfMany.Sum:
                    TrendUtilites.GetSum(startIndex, findValues, out resultValue);
                    resultValue.TimeStamp = startTime;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            return resultValue;
        }
    }
}
