/*
 * Keeps the series of one chart area in a shared Dundas chart in line with a list of SeriesInfo.
 * Each chart series is named after its pen's Id string, and that name is how pens and series are
 * matched. GetChartSeries finds or creates the series for a pen range. RemoveUnusedSeriesFromChart
 * deletes area series whose names match no entry in the list. ClearSeries removes every series of
 * the area. Derived classes fill Series, and UpdateSeries empties it, after which the chart needs
 * replotting.
 */
namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.Chart.DundasChartManagement
{
    using System;
    using System.Collections.Generic;
    using Dundas.Charting.WinControl;
    using Ralvatix.ObjectModel.TimeSeriesAnalysis.TrendDataSource;
    using Ralvatix.Tools.Utilities;
    using Series=Dundas.Charting.WinControl.Series;

    public abstract class SeriesManager
    {
        /// <summary>
        /// The capacity of 7 only presizes the list and sets no upper limit.
        /// </summary>
        private readonly List<SeriesInfo> _seriesInfos = 
            new List<SeriesInfo>(7);

        public SeriesManager(Chart chart, ChartArea area)
        {
            Constraints.ParameterNotNull(chart, "chart");
            Constraints.ParameterNotNull(area, "area");
            
            Chart = chart;
            Area = area;
        }

        protected void ClearSeries()
        {
            // Matches are collected first so Chart.Series is not changed while it is being
            // enumerated.
            var seriesToBeDeleted = new List<Series>();

            foreach (Series series in Chart.Series)
            {
                // Only series bound to this area by name are removed, so other areas sharing the
                // chart keep theirs.
                if (series.ChartArea == Area.Name)
                {
                    seriesToBeDeleted.Add(series);
                }
            }

            seriesToBeDeleted.ForEach(
                (series) => Chart.Series.Remove(series)
                );
        }

        ///<summary>
        /// Updates the pen information stored in the ChartManager.
        /// After this operation has been completed, the chart would need replotting.
        /// </summary>
        public void UpdateSeries()
        {
            _seriesInfos.Clear();
        }

        public Chart Chart { get; set; }

        public ChartArea Area { get; set; }

        public List<SeriesInfo> Series
        {
            get { return _seriesInfos; }
        }

        protected Series GetChartSeries(PenDataRange penDataRange)
        {
            //get the index of the series
            int index = Chart.Series.GetIndex(penDataRange.Pen.Id.ToString());

            // if the series does not exist then create a new one
            if (index == -1)
            {
                // A new series defaults to a line chart with DateTime X values and is placed in
                // this manager's area.
                var series = new Series(penDataRange.Pen.Id.ToString())
                {
                    //Set the default type to line chart
                    Type = SeriesChartType.Line,
                    XValueType = ChartValueTypes.DateTime,
                };

                series.ChartArea = Area.Name;
                Chart.Series.Add(series);
                
                return series;
            }
            else
            {
                // The lookup covers the whole chart, so an existing series with this name is
                // returned as is, even if it sits in another area.
                return Chart.Series[index];    
            }
        }

        protected void RemoveUnusedSeriesFromChart()
        {
            var allSeries = new List<Series>();
            foreach (Series series in Chart.Series)
            {
                allSeries.Add(series);
            }

            List<Series> areaSeries = allSeries.FindAll(
                (series) => series.ChartArea == Area.Name
                );

            // The scan is skipped when the counts agree, for example 3 area series and 3 infos are
            // taken as matching.
            if (areaSeries.Count != Series.Count)
            {
                var seriesToRemove = new List<Series>();
                foreach (Series ptrSeries in areaSeries)
                {
                    Series series = ptrSeries;
                    
                    // A series survives only if some SeriesInfo's pen Id string equals its name.
                    if(!Series.Exists(
                        (seriesInfo) => seriesInfo.Pen.Id.ToString() == series.Name)
                        )
                    {
                        seriesToRemove.Add(ptrSeries);
                    }
                }

                foreach (var seriesInfo in seriesToRemove)
                {
                    Chart.Series.Remove(seriesInfo);
                }
            }
        }       

        ///<summary>
        /// Makes the AxisInfo properties of a Series to be unreferenced
        /// (So that they no longer show up in the Chart)
        ///</summary>
        protected void ClearAxisInfoSeries(Series series)
        {
            // Resetting both axes to primary and blanking the sub-axis names drops every link to
            // secondary or sub axes.
            series.XAxisType = AxisType.Primary;
            series.YAxisType = AxisType.Primary;
            series.XSubAxisName = string.Empty;
            series.YSubAxisName = string.Empty;
        }        
    }
}
