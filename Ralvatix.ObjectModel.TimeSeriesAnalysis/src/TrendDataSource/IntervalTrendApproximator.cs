/*
 * Reduces a cached trend to a fixed number of points over a period. Approximate splits the period
 * into pointCount−1 equal tick steps. For each step time it takes the cached point nearest to it
 * within half a step, and drops any point whose quality OPCQualityUtilities reports as uncertain.
 * ApproximateTabular instead picks the nearest cached point for each given time.
 */
using System;
using System.Collections.Generic;
using cm = System.Collections.ObjectModel;
using Ralvatix.ObjectModel.HistoricalService;
using Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend;
using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;

using OPC = Ralvatix.Clients.OPCClient;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.TrendDataSource
{
    internal class IntervalTrendApproximator
    {
		readonly int _pointCount;

		public IntervalTrendApproximator(int pointCount)
		{
			_pointCount = pointCount;
		}

		public AttributeValue[] Approximate(TrendCache cache, TimePeriod period)
		{
			// Counts below 3 skip the stepping: 0 gives an empty result, 1 gives the point nearest
			// the lower time, and 2 gives the points nearest each end.
			if ( _pointCount < 1 )
			{
				return new AttributeValue[0];
			}
			else if ( _pointCount < 2 )
			{
				AttributeValue value = TrendUtilites.FindNearestPoint(period.LowerTime, cache.Values);
				return new AttributeValue[] { value };
			}
			else if ( _pointCount < 3 )
			{
				AttributeValue value1 = TrendUtilites.FindNearestPoint(period.LowerTime, cache.Values);
				AttributeValue value2 = TrendUtilites.FindNearestPoint(period.UpperTime, cache.Values);
				return new AttributeValue[] { value1, value2 };
			}

			List<AttributeValue> points = new List<AttributeValue>(_pointCount);

			//Считаем шаг
			long currTime = period.LowerTime.Ticks;
			long upperTime = period.UpperTime.Ticks;
			// For example, a period of 1000 ticks with 5 points gives a step of 250 and sample
			// times at 0, 250, 500, 750 and 1000. A period shorter than pointCount−1 ticks is
			// forced to a step of 1.
			long step = (upperTime - currTime) / (_pointCount - 1);
			if (step < 1)
			{
				step = 1;
			}
			int currentIndex = 0;

			//Вычислим, где ближе всего левая граница
			long halfStepT = step / 2;
			// This single forward scan expects the cache to be sorted by ascending time; it skips
			// points before the first window's start, lowerTime − halfStep.
			while (currentIndex < cache.PointCount)
			{
				if (cache[currentIndex].LastChangingTime >= (currTime - halfStepT))
				{
					break;
				}

				currentIndex++;
			}

			//Берем значения
			for(; currTime <= upperTime; currTime += step)
			{
				List<AttributeValue> pointVals = new List<AttributeValue>();

				// Each cached point falls into at most one window [t − halfStep, t + halfStep),
				// because currentIndex only moves forward.
				while (currentIndex < cache.PointCount && cache[currentIndex].LastChangingTime < (currTime + halfStepT))
				{
					pointVals.Add(cache[currentIndex]);
					currentIndex++;
				}

				DateTime dt = new DateTime(currTime, DateTimeKind.Utc);
				AttributeValue point;
				if (pointVals.Count > 0)
				{
					if (pointVals.Count == 1)
					{
						point = pointVals[0];
					}
					else
					{
						point = TrendUtilites.FindNearestPoint(dt, pointVals.ToArray());
					}
				}
				else
				{
					// An empty window yields a placeholder point at the sample time, built as UTC.
					point = TrendUtilites.GetUncertainAttributeValue(dt);
				}

				if(!OPC.OPCQualityUtilities.IsUncertainQuality(point.Quality))
				{
					points.Add(point);
				}
			}

			return points.ToArray();
		}

		public AttributeValue[] ApproximateTabular(TrendCache cache, DateTime[] times)
		{
			List<AttributeValue> points = new List<AttributeValue>(times.Length);

			foreach (DateTime time in times)
			{
				points.Add(TrendUtilites.FindNearestPoint(time, cache.Values));
			}

			return points.ToArray();
		}
	}
}
