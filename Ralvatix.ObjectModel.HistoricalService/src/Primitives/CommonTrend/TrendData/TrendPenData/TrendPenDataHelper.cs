/*
 * TraceData writes a message at verbose level only when that level is enabled and the message is
 * not null. CalculateIntervalsCount scales a whole-range interval count to a sub-range.
 */
using System;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using System.Diagnostics;

namespace Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend.TrendData.TrendPenData
{
    internal static class TrendPenDataHelper
    {
        public static void TraceData(string message)
        {
            if (HistoricalServiceLog.Trace.Switch.ShouldTrace(TraceEventType.Verbose) && message != null)
            {
                HistoricalServiceLog.Trace.TraceData(TraceEventType.Verbose, 0, message);
            }
        }

        public static int CalculateIntervalsCount(DateTime start, DateTime end, int intervalsCount, DateTime intervalStart, DateTime intervalEnd)
        {
            if (intervalsCount == 0)
            {
                return 0;
            }

            var rangeDuration = end - start;
            // The absolute ratio of sub-range length to full range; a 1-hour sub-range of a 4-hour
            // range with 100 intervals gives 0.25, which truncates to 25 and then becomes 26 after
            // the added one.
            var rangeCoveredTimeFactor = Math.Abs((double)(intervalEnd - intervalStart).Ticks / rangeDuration.Ticks);

            var result = (int)(intervalsCount * rangeCoveredTimeFactor);

            return result + 1;
        }
    }
}
