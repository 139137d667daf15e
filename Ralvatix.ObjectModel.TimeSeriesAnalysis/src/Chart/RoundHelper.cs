/*
 * Widens a flat value range before handing it to the shared HistoricalService rounding.
 */
using System;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.Chart
{
	internal static class RoundHelper
	{
		internal static void Round(double maxValue, double minValue, bool useHalf, out double newMax, out double newMin)
		{
			if (maxValue == minValue)
			{
				// Equal nonzero bounds move apart by one percent: 50 and 50 become 50.5 and 49.5;
				// two zeros pass through unchanged.
				if (minValue != 0 && maxValue != 0)
				{
					maxValue += Math.Abs(maxValue)/100;
					minValue -= Math.Abs(minValue)/100;
				}
			}

			HistoricalService.Primitives.PrimitiveTrend.RoundHelper.Round(maxValue, minValue, useHalf, out newMax, out newMin);
		}
	}
}
