/*
 * Helpers over AttributeValue trend samples: thinning a series by a value aperture, finding the
 * sample nearest a timestamp by binary search over LastChangingTime ticks, making an Uncertain
 * placeholder, and reducing the tail of a list to one average, maximum, minimum or sum. The four
 * reducers share one quality rule: the result is Good unless any sample in the range fails
 * OPCQualityUtilities.IsGoodQuality, in which case it is Uncertain. Reducers take the value type
 * from values[0] even when startIndex is past it, and set no timestamp on the result.
 */
using System;
using System.Collections.Generic;

using Ralvatix.Tools;
using Ralvatix.Clients.OPCClient;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend
{
    public static class TrendUtilites
    {
        /// <summary>
        /// Keeps the first sample, then each sample whose value differs by at least apperture from
        /// the last kept value rather than from its neighbour, so slow drift is kept once it adds
        /// up. Example with aperture 1: 10, 10.4, 11, 11.2 keeps 10, skips 10.4 (0.4), keeps 11
        /// (1.0, now the reference), skips 11.2 (0.2), giving [10, 11].
        /// </summary>
        public static AttributeValue[] FilterByApperture(AttributeValue[] values, double apperture)
        {
            Constraints.CheckNotNull(values, "values");

            // Arrays of zero or one sample, and a zero aperture, return the same array instance,
            // not a copy.
            if (values.Length < 2)
            {
                return values;
            }

            if (apperture == 0.0)
            {
                return values;
            }

            List<AttributeValue> trends = new List<AttributeValue>();
            double lastValue = values[0].AsDouble;
            trends.Add(values[0]);
            // The loop starts again at values[0]; with a positive aperture its zero difference is
            // below the threshold, so it is not added twice.
            foreach (AttributeValue value in values)
            {
                if (Math.Abs(value.AsDouble - lastValue) >= apperture)
                {
                    trends.Add(value);
                    lastValue = value.AsDouble;
                }
            }

            return trends.ToArray();
        }

        /// <summary>
        /// Expects a non-empty array sorted by ascending LastChangingTime. Timestamps at or beyond
        /// either end return that end; otherwise lower and upper close in until adjacent, keeping
        /// the timestamp strictly between their times, and GetNearestPoint picks the closer one.
        /// Example with times 0, 10, 20, 30 and timestamp 17: middle 1 (10 &lt; 17) sets lower to
        /// 1, middle 2 (20 &gt; 17) sets upper to 2, and 20 wins with distance 3 against 7.
        /// </summary>
        public static AttributeValue FindNearestPoint(DateTime timestamp, AttributeValue[] values)
        {
            if (values.Length == 1)
            {
                return values[0];
            }

            int lower = 0;
            int upper = values.Length - 1;

            AttributeValue firstValue = values[lower];
            if (timestamp.Ticks <= firstValue.LastChangingTime)
            {
                return firstValue;
            }

            AttributeValue lastValue = values[upper];
            if (timestamp.Ticks >= lastValue.LastChangingTime)
            {
                return lastValue;
            }

            if (values.Length == 2)
            {
                return GetNearestPoint(timestamp, values[0], values[1]);
            }

            while (lower + 1 < upper)
            {
                int middle = (lower + upper) / 2;
                AttributeValue middleValue = values[middle];
                // DateTime.Compare looks only at ticks, so the Utc kind does not affect the
                // result; an exact match returns at once.
                DateTime middleTime = new DateTime(middleValue.LastChangingTime, DateTimeKind.Utc);
                int result = DateTime.Compare(middleTime, timestamp);
                if (result == 0)
                {
                    return middleValue;
                }
                if (result < 0)
                {
                    lower = middle;
                }
                else
                {
                    upper = middle;
                }
            }

            return GetNearestPoint(timestamp, values[lower], values[upper]);
        }

        /// <summary>
        /// A tie in tick distance goes to the first sample only when its quality is exactly Good;
        /// otherwise the second is returned, whatever its quality.
        /// </summary>
        private static AttributeValue GetNearestPoint(DateTime timestamp, AttributeValue firstValue, AttributeValue secondValue)
        {
            long timestampTicks = timestamp.Ticks;
            long firstDistance = Math.Abs(timestampTicks - firstValue.LastChangingTime);
            long secondDistance = Math.Abs(timestampTicks - secondValue.LastChangingTime);

            if (firstDistance == secondDistance)
            {
                if (firstValue.Quality == (int)OPCQualityDetailed.Good)
                {
                    return firstValue;
                }

                return secondValue;
            }

            else if (firstDistance < secondDistance)
            {
                return firstValue;
            }

            return secondValue;
        }

        /// <summary>
        /// Carries only a timestamp and Uncertain quality; no value is set.
        /// </summary>
        public static AttributeValue GetUncertainAttributeValue(DateTime time)
        {
            AttributeValue value = new AttributeValue
            {
                LastChangingTime = time.Ticks,
                Quality = (int)OPCQualityDetailed.Uncertain
            };
            return value;
        }

        /// <summary>
        /// With startIndex equal to Count the division is 0 by 0, giving NaN; values[0] must exist
        /// in every case.
        /// </summary>
        public static void GetMiddle(int startIndex, IList<AttributeValue> values, out AttributeValue value)
        {
            OPCQualityDetailed quality = OPCQualityDetailed.Good;
            double middle = 0;

            for (int i = startIndex; i < values.Count; i++)
            {
                if (!OPCQualityUtilities.IsGoodQuality(values[i].Quality))
                {
                    quality = OPCQualityDetailed.Uncertain;
                }

                middle += values[i].FastPeekAsDouble;
            }

            value = new AttributeValue(values[0].ValueType)
            {
                AsDouble = middle / (values.Count - startIndex),
                Quality = (int)quality
            };
        }

        public static void GetMaximum(int startIndex, IList<AttributeValue> values, out AttributeValue value)
        {
            OPCQualityDetailed quality = OPCQualityDetailed.Good;
            // Seeded from values[startIndex], so startIndex must be a valid index; the loop then
            // compares that element with itself once.
            double maximum = values[startIndex].FastPeekAsDouble;

            for (int i = startIndex; i < values.Count; i++)
            {
                if (!OPCQualityUtilities.IsGoodQuality(values[i].Quality))
                {
                    quality = OPCQualityDetailed.Uncertain;
                }

                if (maximum < values[i].FastPeekAsDouble)
                {
                    maximum = values[i].FastPeekAsDouble;
                }
            }

            value = new AttributeValue(values[0].ValueType)
            {
                AsDouble = maximum,
                Quality = (int)quality
            };
        }

        public static void GetMinimum(int startIndex, IList<AttributeValue> values, out AttributeValue value)
        {
            OPCQualityDetailed quality = OPCQualityDetailed.Good;
            double minimum = values[startIndex].FastPeekAsDouble;

            for (int i = startIndex; i < values.Count; i++)
            {
                if (!OPCQualityUtilities.IsGoodQuality(values[i].Quality))
                {
                    quality = OPCQualityDetailed.Uncertain;
                }

                if (minimum > values[i].FastPeekAsDouble)
                {
                    minimum = values[i].FastPeekAsDouble;
                }
            }

            value = new AttributeValue(values[0].ValueType)
            {
                AsDouble = minimum,
                Quality = (int)quality
            };
        }

        public static void GetSum(int startIndex, IList<AttributeValue> values, out AttributeValue value)
        {
            OPCQualityDetailed quality = OPCQualityDetailed.Good;
            // An empty range sums to 0 with Good quality.
            double sum = 0;

            for (int i = startIndex; i < values.Count; i++)
            {
                if (!OPCQualityUtilities.IsGoodQuality(values[i].Quality))
                {
                    quality = OPCQualityDetailed.Uncertain;
                }

                sum += values[i].FastPeekAsDouble;
            }

            value = new AttributeValue(values[0].ValueType)
            {
                AsDouble = sum,
                Quality = (int)quality
            };
        }
    }
}
