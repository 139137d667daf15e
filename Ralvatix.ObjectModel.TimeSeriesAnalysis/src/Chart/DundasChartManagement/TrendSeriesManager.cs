/*
 * Drives the trend chart for one Trend. A TrendDataProvider created in the constructor holds the
 * per-pen values. UpdateSeries turns each visible pen's data into a chart series through one
 * shared TrendSeriesBuilder, then rewrites the chart's series list. If an Area or SplineArea
 * series is already on the chart, each visible pen also gets a line-type copy added after all
 * primary series. Other methods pick a representative series by start mode and limit mode, or pass
 * limit, nearest-point and time-range queries to the provider, whose lifetime is bracketed by
 * Initialize and Deinitialize.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Dundas.Charting.WinControl;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Model;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.TrendDataSource;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend.Limits;
using Ralvatix.Tools;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.Chart.DundasChartManagement
{
    public sealed class TrendSeriesManager : SeriesManager
    {
        public TrendSeriesManager(IServiceProvider serviceProvider, Dundas.Charting.WinControl.Chart chart, ChartArea area, Trend trend)
            : base(chart, area)
        {
            Constraints.ParameterNotNull(serviceProvider, "serviceProvider");
            Constraints.ParameterNotNull(trend, "trend");

            TrendDataProvider = new TrendDataProvider(serviceProvider, trend);
        }

        private TrendDataProvider TrendDataProvider { get; set; }

        /// <summary>
        /// One builder serves every pen, and each BuildSeries call overwrites its per-call fields,
        /// so pens are built one after another.
        /// </summary>
        private readonly TrendSeriesBuilder _trendSeriesBuilder = new TrendSeriesBuilder();

        public void Initialize()
        {
            TrendDataProvider.Initialize();
        }

        public void Deinitialize()
        {
            TrendDataProvider.DeInitialize();
        }

        public void UpdateDataProvider(DateTime time)
        {
            TrendDataProvider.UpdateData(time);
        }

        /// <summary>
        /// Rebuilds the info list on every call: primary series in pen order, then any line copies.
        /// Afterwards it removes chart series no longer used and re-adds the visible ones in list
        /// order.
        /// </summary>
        public void UpdateSeries(DateTime time)
        {
            this.Series.Clear();
            // Decided from the series the chart holds before this pass changes any types, so it
            // reflects the types from the previous update.
            bool isAreaSeriesUsing = false;
            foreach (Series ser in Chart.Series)
            {
                if (ser.Type == SeriesChartType.Area || ser.Type == SeriesChartType.SplineArea)
                {
                    isAreaSeriesUsing = true;
                    break;
                }
            }
            var pseudoSeries = new List<TrendSeriesInfo>();
            foreach (var penDataRange in TrendDataProvider.PenValues)
            {
                if (penDataRange.Pen.Visible)
                {
                    Series series = GetChartSeries(penDataRange);
                    ClearAxisInfoSeries(series);
                    var trendSeriesInfo = new TrendSeriesInfo(series, penDataRange);
                    Series.Add(trendSeriesInfo);
                    _trendSeriesBuilder.BuildSeries(trendSeriesInfo);
                    if (isAreaSeriesUsing)
                    {
                        // The copy gets its own cloned Pen but the same values and time span. Its
                        // series is a line-type shallow copy of the series just built.
                        var pseudoPenDataRange = new PenDataRange((Pen)penDataRange.Pen.Clone(), penDataRange.Values, penDataRange.StartTime, penDataRange.EndTime);
                        var trendPseudoSeriesInfo = new TrendSeriesInfo(_trendSeriesBuilder.CopySeries(series, pseudoPenDataRange.Pen.Id.ToString()),
                                                        pseudoPenDataRange);
                        pseudoSeries.Add(trendPseudoSeriesInfo);
                    }                                        
                }
            }

            // Copies are added only after every primary series, so they come last both in the list
            // and in the chart.
            foreach (var trendPseudoseriesInfo in pseudoSeries)
            {
                Series.Add(trendPseudoseriesInfo);
            }

            RemoveUnusedSeriesFromChart();
            SortSeriesByZOrderPens();
        }

        /// <summary>
        /// After ClearSeries, adds each visible series to the chart in Series list order; that
        /// order becomes the order of Chart.Series.
        /// </summary>
        private void SortSeriesByZOrderPens()
        {
                ClearSeries();
                foreach (TrendSeriesInfo serieInfo in Series)
                {
                    if (serieInfo.Pen.Visible)
                    {
                        Series series = serieInfo.Series;
                        Chart.Series.Add(series);
                    }
                }
        }

        public IList<SeriesInfo> GetSeries()
        {
            return Series;
        }
        /// <summary>
        /// The series that is switched on and has default miner properties
        /// 1. Pen switched on	
        /// 2. Mode = Trend
        /// 3. Start time = absent
        /// 4. Limit indicator = Automatic 
        /// </summary>
        public TrendSeriesInfo GetSeriesForDefaultProperties()
        {
            // Tries four groups in priority order: archive start with automatic limits, archive
            // start with other limits, other start with automatic limits, then other start with
            // other limits. It returns the first series of the first non-empty group. Together the
            // four groups cover every visible series, so null is returned only when none is
            // visible.
            TrendSeriesInfo[] pensSeriesWDefProperties = GetSeriesWithDefaultProperties();
            if (pensSeriesWDefProperties.Length > 0)
                return pensSeriesWDefProperties[0];

            pensSeriesWDefProperties = GetSeriesWithLimitsAndWithoutStartTime();
            if (pensSeriesWDefProperties.Length > 0)
                return pensSeriesWDefProperties[0];

            pensSeriesWDefProperties = GetSeriesWithDifferentStartTimesAndWithoutLimits();
            if (pensSeriesWDefProperties.Length > 0)
                return pensSeriesWDefProperties[0];

            pensSeriesWDefProperties = GetSeriesWithDifferentStartTimesAndLimits();
            if (pensSeriesWDefProperties.Length > 0)
                return pensSeriesWDefProperties[0];

            return null;
        }

        /// <summary>
        /// Filters on start mode and limit mode, then on visibility, preserving Series order. Each
        /// pen is cast to PenTrend for its LimitMode.
        /// </summary>
        public TrendSeriesInfo[] GetSeriesWithDefaultProperties()
        {
            var all = Series.ConvertAll(series => series as TrendSeriesInfo);
            var foundPensSeries = all.FindAll(delegate(TrendSeriesInfo series)
            { return series.Pen.DrawingTime.DrawingStartMode == PenDrawingStartModes.StartWithBeginningDataArchive &&
                ((PenTrend)series.Pen).LimitMode == LimitMode.Automatic; });

            foundPensSeries = foundPensSeries.FindAll(series => series.Pen.Visible);

            return foundPensSeries.ToArray();
        }

        /// <summary>
        /// Matches series with neither archive start nor automatic limits, filtered the same way as
        /// GetSeriesWithDefaultProperties.
        /// </summary>
        public TrendSeriesInfo[]    GetSeriesWithDifferentStartTimesAndLimits()
        {
            var all = Series.ConvertAll(series => series as TrendSeriesInfo);
            var foundPensSeries = all.FindAll(delegate(TrendSeriesInfo series)
            {
                return series.Pen.DrawingTime.DrawingStartMode != PenDrawingStartModes.StartWithBeginningDataArchive &&
                       ((PenTrend)series.Pen).LimitMode != LimitMode.Automatic;
            });

            foundPensSeries = foundPensSeries.FindAll(series => series.Pen.Visible);

            return foundPensSeries.ToArray();
        }
       
        /// <summary>
        /// Matches series without archive start but with automatic limits.
        /// </summary>
        public TrendSeriesInfo[] GetSeriesWithDifferentStartTimesAndWithoutLimits()
        {
            var all = Series.ConvertAll(series => series as TrendSeriesInfo);
            var foundPensSeries = all.FindAll(delegate(TrendSeriesInfo series)
            {
                return series.Pen.DrawingTime.DrawingStartMode != PenDrawingStartModes.StartWithBeginningDataArchive &&
                       ((PenTrend)series.Pen).LimitMode == LimitMode.Automatic;
            });

            foundPensSeries = foundPensSeries.FindAll(series => series.Pen.Visible);
            
            return foundPensSeries.ToArray();
        }

        /// <summary>
        /// Matches series with archive start but without automatic limits.
        /// </summary>
        public TrendSeriesInfo[] GetSeriesWithLimitsAndWithoutStartTime()
        {
            var all = Series.ConvertAll(series => series as TrendSeriesInfo);
            var foundPensSeries = all.FindAll(delegate(TrendSeriesInfo series)
            {
                return series.Pen.DrawingTime.DrawingStartMode == PenDrawingStartModes.StartWithBeginningDataArchive &&
                       ((PenTrend)series.Pen).LimitMode != LimitMode.Automatic;
            });

            foundPensSeries = foundPensSeries.FindAll(series => series.Pen.Visible);
           
            return foundPensSeries.ToArray();
        }

        /// <summary>
        /// Limit queries are answered entirely by the provider for the given pen.
        /// </summary>
        public bool LimitIsAssigned(PenTrend pen, LimitType limitType)
        {
            return TrendDataProvider.LimitIsAssigned(pen, limitType);
        }

        public double GetLimitValue(PenTrend pen, LimitType limitType)
        {
            return TrendDataProvider.GetLimitValue(pen, limitType);
        }

        /// <summary>
        /// Casts the series pen to PenTrend and passes the tick time to the provider, which fills
        /// attributeValue and supplies the return value.
        /// </summary>
        public bool GetNearestPoint(long ticks, TrendSeriesInfo trendSeriesInfo, out AttributeValue attributeValue)
        {
            return TrendDataProvider.GetNearestPoint(ticks, (PenTrend)trendSeriesInfo.Pen, out attributeValue);
        }

        public DateTime GetFirstTime()
        {
            DateTime firstTime = TrendDataProvider.GetFirstTime();
            return firstTime;
        }

        public DateTime GetLastTime()
        {
            return TrendDataProvider.GetLastTime();
        }

        public static bool IsPenAlignByTimeWindow()
        {
            return true;
        }

        public static void ResetBounds()
        {
        }
    }
}
