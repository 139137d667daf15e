/*
 * Turns an alarm pen's event range into a Dundas point series. Each event becomes a circle marker
 * at its local timestamp and a fixed height of 0.5, colored from the range's parallel color array,
 * with the event message as its tooltip. BuildSeries(pen, range) creates a fresh series, while
 * BuildSeries(AlarmSeriesInfo) updates the series held in the info in place. The update first
 * trims old points from the front, then overwrites or appends one point per event. Both overloads
 * store their inputs in instance fields that the private helpers read, so builds on one instance
 * share that state.
 */
using System;
using System.Collections.Generic;
using Dundas.Charting.WinControl;

using Ralvatix.ObjectModel.TimeSeriesAnalysis.Model;
using Ralvatix.Tools.Alarms;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.TrendDataSource;
using Strings = Ralvatix.ObjectModel.TimeSeriesAnalysis.Resources.Strings;
using DundasSeries = Dundas.Charting.WinControl.Series;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.Chart.DundasChartManagement
{
    public sealed class AlarmSeriesBuilder
    {
        /// <summary>
        /// These hold the series and info of the current build; each BuildSeries call overwrites
        /// them and the helpers read them.
        /// </summary>
        private DundasSeries _series;
        private AlarmSeriesInfo _seriesInfo;

        /// <summary>
        /// A null range or pen throws before any state changes. The new series is named by the pen
        /// id and uses DateTime X values.
        /// </summary>
        public DundasSeries BuildSeries(Pen pen, AlarmPenDataRange dataRange)
        {
            Constraints.ParameterNotNull(dataRange, "values");
            Constraints.ParameterNotNull(pen, "pen");
            Pen = pen as PenAlarm;
            DataRange = dataRange;

            _series = new DundasSeries(pen.Id.ToString());
            _series.Type = SeriesChartType.Bubble;
            _series.XValueType = ChartValueTypes.DateTime;

            Build();

            return _series;
        }

        private void Build()
        {
            // This replaces the Bubble type set by the caller, so the returned series is a point
            // chart.
            _series.Type = SeriesChartType.Point;
            for (var i = 0; i < DataRange.EventValues.Length; i++)
            {
                _series.Points.Add(BuildPoint(DataRange, i));
            }
        }

        private static DataPoint BuildPoint(AlarmPenDataRange range, int i)
        {
            DataPoint result;
            // The X value is the OADate of the local time; Y is the constant HalfHeight, so all
            // events line up on one row.
            var dataPoint = new DataPoint(range.EventValues[i].TimeStamp.ToLocalTime().ToOADate(), HalfHeight);
            dataPoint.ToolTip = range.EventValues[i].Message;
            dataPoint.AxisLabel = "Перо протокола событий";
            dataPoint.Color = range.Colors[i];
            dataPoint.MarkerStyle = MarkerStyle.Circle;

            result = dataPoint;
            return result;
        }

        private AlarmPenDataRange DataRange { get; set; }
        private Pen Pen { get; set; }
        private const double HalfHeight = 0.5;

        /// <summary>
        /// Takes pen, series and range from the info and casts the range to AlarmPenDataRange,
        /// which throws for any other range type. Trimming runs before filling so that index i
        /// falls on the surviving points.
        /// </summary>
        public void BuildSeries(AlarmSeriesInfo seriesInfo)
        {
            _seriesInfo = seriesInfo;
            Pen = _seriesInfo.Pen;
            _series = _seriesInfo.Series;
            DataRange = (AlarmPenDataRange)_seriesInfo.PenDataRange;

            _series.Name = Pen.Id.ToString();

            ClearOldestPoint();
            BuildPoints();

            _series.Type = SeriesChartType.Point;
        }

        private void BuildPoints()
        {
            var count = DataRange.EventValues.Length;
            for (var i = 0; i < count; i++)
            {
                BuildDataPoint(DataRange.EventValues[i], GetDataPoint(i), i);
            }
        }

        private void BuildDataPoint(IEventNotification value, DataPoint dataPoint, int colorIndex)
        {
            var oaTime = value.TimeStamp.ToLocalTime().ToOADate();

            if (dataPoint.XValue != oaTime)
            {
                dataPoint.XValue = oaTime;
            }

            dataPoint.YValues = new[] { HalfHeight };
            dataPoint.ToolTip = value.Message;
            dataPoint.AxisLabel = Strings.AlarmPen;
            dataPoint.Color = DataRange.Colors[colorIndex];
            dataPoint.MarkerStyle = MarkerStyle.Circle;
        }

        /// <summary>
        /// Reuses the existing point at pointIndex or appends a new one. Because BuildPoints asks
        /// in index order, each append lands exactly at pointIndex.
        /// </summary>
        private DataPoint GetDataPoint(int pointIndex)
        {
            DataPoint result;
            if (_seriesInfo.Series.Points.Count > pointIndex)
            {
                result = _seriesInfo.Series.Points[pointIndex];
            }
            else
            {
                result = new DataPoint();
                _seriesInfo.Series.Points.Add(result);
            }

            return result;
        }

        /// <summary>
        /// Очищает самую старую точку на графике, чтобы не выходила за график
        /// </summary>
        private void ClearOldestPoint()
        {
            // The reference time is the first event's local time, or the info's StartTime when the
            // range holds no events.
            double newXvalue = DataRange.EventValues.Length > 0
                ? DataRange.EventValues[0].TimeStamp.ToLocalTime().ToOADate()
                : _seriesInfo.StartTime.ToOADate();

            int oldCount = _seriesInfo.Series.Points.Count;
            if (oldCount <= 0)
                return;

            // When the first event is not earlier than the last plotted point, the front is cut so
            // the count matches the event count. For example, 5 points and 3 events remove 2,
            // while 2 points and 3 events remove none.
            if (newXvalue >= _seriesInfo.Series.Points[oldCount - 1].XValue)
            {
                var rest = oldCount - DataRange.EventValues.Length;
                if (rest > 0)
                {
                    _seriesInfo.Series.Points.RemoveRange(0, rest);
                }
            }
            else
            {
                // Otherwise, leading points older than the reference time are dropped, stopping at
                // the first point at or after it.
                var oldDataPoints = new List<DataPoint>();
                foreach (var point in _seriesInfo.Series.Points)
                {
                    if (point.XValue >= newXvalue)
                        break;

                    oldDataPoints.Add(point);
                }
                _seriesInfo.Series.Points.RemoveRange(0, oldDataPoints.Count);
            }
        }
    }
}
