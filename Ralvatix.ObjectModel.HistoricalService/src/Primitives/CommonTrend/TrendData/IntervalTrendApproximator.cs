/*
 * Reduces a time-ordered series of attribute values to evenly spaced samples across a time period.
 * Approximate splits the period into equal tick steps and, for each step, gathers the values whose
 * change time falls within half a step of the step time. It keeps the nearest of those, or an
 * uncertain value when none fall there, and then drops uncertain results. One forward index is
 * shared across all steps, so the input must be sorted by LastChangingTime. ApproximateTabular
 * instead picks the nearest cached value for each given time.
 */
using System;
using System.Collections.Generic;
using Ralvatix.Tools;
using Ralvatix.Clients.OPCClient;

namespace Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend.TrendData
{
    internal class IntervalTrendApproximator
    {
        private readonly int m_pointCount;

        public IntervalTrendApproximator(int pointCount)
        {
            m_pointCount = pointCount;
        }

        public AttributeValue[] Approximate(AttributeValue[] values, TimePeriod period)
        {
            if (values == null || values.Length == 0)
            {
                return new AttributeValue[0];
            }

            if (m_pointCount < 1)
            {
                return new AttributeValue[0];
            }

            // With one or two requested points, the values nearest the period ends are returned
            // directly, and the quality filter below is not applied.
            if (m_pointCount < 2)
            {
                return new AttributeValue[]
                    {
                        TrendUtilites.FindNearestPoint(period.LowerTime, values)
                    };
            }

            if (m_pointCount < 3)
            {
                return new AttributeValue[]
                    {
                        TrendUtilites.FindNearestPoint(period.LowerTime, values),
                        TrendUtilites.FindNearestPoint(period.UpperTime, values)
                    };
            }

            var points = new List<AttributeValue>(m_pointCount);
            var lowerInterval = period.LowerTime.Ticks;
            var upperInterval = period.UpperTime.Ticks;

            // The span is divided by pointCount minus one and floored at one tick so the loop
            // always advances; a 100-tick period with 5 points gives steps at 0, 25, 50, 75 and
            // 100. Truncation can add steps: 8 ticks with 4 points gives a step of 2 and five
            // samples.
            var partLength = Math.Max(1L, (upperInterval - lowerInterval) / (m_pointCount - 1));

            var arrayIndex = 0;

            var partLengthDiv2 = partLength / 2;

            // Values older than half a step before the first sample time are skipped so they are
            // not counted toward it.
            while (arrayIndex < values.Length && values[arrayIndex].LastChangingTime < lowerInterval - partLengthDiv2)
            {
                arrayIndex++;
            }

            for (var time = lowerInterval; time <= upperInterval; time += partLength)
            {
                var intervalValues = new List<AttributeValue>();

                // Each sample takes values from where the previous window stopped up to half a
                // step past its own time, so each value goes to at most one sample.
                while (arrayIndex < values.Length && values[arrayIndex].LastChangingTime < time + partLengthDiv2)
                {
                    intervalValues.Add(values[arrayIndex]);
                    arrayIndex++;
                }

                AttributeValue resultValue;
                var currTime = new DateTime(time, DateTimeKind.Utc);
                if (intervalValues.Count > 0)
                {
                    if (intervalValues.Count == 1)
                    {
                        resultValue = intervalValues[0];
                    }
                    else
                    {
                        resultValue = TrendUtilites.FindNearestPoint(currTime, intervalValues.ToArray());
                    }
                }
                else
                {
                    resultValue = TrendUtilites.GetUncertainAttributeValue(currTime);
                }

                // Samples whose quality counts as uncertain are left out, so the result can have
                // fewer entries than steps.
                if (!OPCQualityUtilities.IsUncertainQuality(resultValue.Quality))
                {
                    points.Add(resultValue);
                }
            }

            return points.ToArray();
        }

        /// <summary>
        /// Returns one value per requested time, in the same order, taken from the whole cache,
        /// with no windowing and no quality filtering.
        /// </summary>
        public AttributeValue[] ApproximateTabular(TrendCache cache, DateTime[] times)
        {
            var result = new List<AttributeValue>(times.Length);

            foreach (var t in times)
            {
                result.Add(TrendUtilites.FindNearestPoint(t, cache.Values));
            }

            return result.ToArray();
        }
    }
}
