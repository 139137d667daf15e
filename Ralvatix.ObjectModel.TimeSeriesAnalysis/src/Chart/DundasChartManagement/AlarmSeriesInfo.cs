/*
 * Pairs an alarm-pen chart series with its data range through SeriesInfo; the builder casts that
 * range to AlarmPenDataRange.
 */
using Dundas.Charting.WinControl;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.TrendDataSource;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.Chart.DundasChartManagement
{
    public sealed class AlarmSeriesInfo : SeriesInfo
    {
        public AlarmSeriesInfo(Series series, PenDataRange penRange)
            : base(series, penRange)
        {
        }
    }
}
