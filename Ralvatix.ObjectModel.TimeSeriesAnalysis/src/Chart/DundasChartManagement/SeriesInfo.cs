/*
 * Pairs a Dundas chart series with the pen data range it plots. The pen and the start and end
 * times are not stored here but read from that range on each access.
 */
namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.Chart.DundasChartManagement
{
    using System;
    using Dundas.Charting.WinControl;
    using Ralvatix.ObjectModel.TimeSeriesAnalysis.Model;
    using Ralvatix.ObjectModel.TimeSeriesAnalysis.TrendDataSource;
    using Ralvatix.Tools.Utilities;

    /// <summary>
    /// Defines the various attributes of a Dundas chart series.
    /// </summary>
    public abstract class SeriesInfo
    {
        protected SeriesInfo(Series series, PenDataRange penRange)
        {
            Constraints.ParameterNotNull(series, "pen");
            Constraints.ParameterNotNull(penRange, "penRange");

            Series = series;
            PenDataRange = penRange;
        }

        /// <summary>
        /// Reads through PenDataRange, so assigning a new range changes Pen, StartTime and EndTime
        /// together.
        /// </summary>
        public Pen Pen
        {
            get { return PenDataRange.Pen; }
        }

        public Series Series { get; set; }

        public DateTime StartTime
        {
            get { return PenDataRange.StartTime; }
        }

        public DateTime EndTime
        {
            get { return PenDataRange.EndTime; }
        }

        public PenDataRange PenDataRange { get; set; }

        public bool PenSynchronized
        {
            get
            {
                // True only for the Automatic drawing start mode; every other mode yields false.
                return Pen.DrawingTime.DrawingStartMode ==
                       DrawingStartTimeMode.Automatic;
            }
        }
    }
}
