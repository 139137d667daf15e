/*
 * Turns a pen's recorded values into a Dundas chart series styled by the pen's settings. There are
 * two entry paths. BuildSeries(TrendSeriesInfo) updates an existing series in place: it drops
 * points older than the new data range, reuses the remaining DataPoint objects by index, and
 * appends or trims points to match the value count. BuildSeries(Pen, values) builds a new line
 * series from nothing. Both paths keep per-call state in the fields _seriesInfo, _series, Pen and
 * Values, so one builder handles one series at a time and each call overwrites the previous one.
 * Shared helpers set the chart type, colors, value labels and quality-colored markers.
 */
using System;
using System.Reflection;
using Dundas.Charting.WinControl;
using Dundas.Charting.WinControl.Utilities;
using Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend.Limits;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Model;
using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.Chart.DundasChartManagement
{
    public sealed class TrendSeriesBuilder
    {
        private TrendSeriesInfo _seriesInfo;
        private Series _series;
        private PenTrend Pen { get; set; }
        private AttributeValue[] Values { get; set; }

        /// <summary>
        /// Blank template that BuildPoint clones for every new point, so each point built from
        /// scratch starts from the same default DataPoint settings.
        /// </summary>
        private DataPoint _dt = new DataPoint();

        /// <summary>
        /// Incremental path, and its step order matters. ClearOldestPoint must trim the front
        /// before BuildPoints pairs values with points by index. BuildSeriesType must set the type
        /// before BuildFillingForSeries picks colors from it. The series is renamed to the pen Id
        /// on every call.
        /// </summary>
        public void BuildSeries(TrendSeriesInfo seriesInfo)
        {
            Constraints.ParameterNotNull(seriesInfo, "seriesInfo");
            
            _seriesInfo = seriesInfo;
            
            //pen
            Pen = (PenTrend)_seriesInfo.Pen;
            _series = _seriesInfo.Series;
            _series.Name = Pen.Id.ToString();

            ClearOldestPoint();

            BuildSeriesType();

            BuildPoints();
            BuildFillingForSeries();
            if (_series.Points.Count == 0) return;
            DataPoint prewDataPoint = _series.Points[0];
            for (int i = 1; i < _series.Points.Count - 1; i++)
            {
                if (_series.Points[i].XValue == prewDataPoint.XValue) return;
                if (_series.Points[i].YValues.Length != 1) return;
                prewDataPoint = _series.Points[i];
            }
        }

        /// <summary>
        /// Returns a MemberwiseClone copy, renamed and forced to a plain line type. Reference-typed
        /// fields are shared with the source rather than duplicated, and no DataPoint is rebuilt.
        /// </summary>
        public Series CopySeries(Series cloneableSeries, string cloneName)
        {
            Series clonedSeries = CreateShallowCopy(cloneableSeries);
            clonedSeries.Name = cloneName;
            clonedSeries.Type = SeriesChartType.Line;
            return clonedSeries;
        }

        /// <summary>
        /// MemberwiseClone is protected on Object, so it is reached through reflection to call it
        /// on another object.
        /// </summary>
        private T CreateShallowCopy<T>(T o)
        {
            MethodInfo mi = o.GetType().GetMethod("MemberwiseClone",
                                                  BindingFlags.Instance | BindingFlags.NonPublic);
            return (T)mi.Invoke(o, null);
        }

        /// <summary>
        /// Pairs values with points by position: point i gets value i. Existing points are reused
        /// and only changed coordinates are rewritten; missing points are appended through
        /// GetDataPoint. Example: 5 points and 3 values reuse points 0–2 and remove 2 points
        /// starting at index 3. With 2 points and 4 values, both are reused and 2 are appended.
        /// </summary>
        private void BuildPoints()
        {
            
            int countValues = _seriesInfo.PenDataRange.Values.Length;
            for (int i = 0; i < countValues; i++)
            {
                BuildDataPoint(_seriesInfo.PenDataRange.Values[i], GetDataPoint(i));
            }
            int countExcessPoints = _seriesInfo.Series.Points.Count - countValues;
            if (countExcessPoints > 0)
            {
                _seriesInfo.Series.Points.RemoveRange(countValues, countExcessPoints);
            }
        }

        /// <summary>
        /// For Area and SplineArea, the body takes the filling color and the outline takes the line
        /// color. Every other type draws in the line color alone. Width and dash style come from
        /// the pen in both cases.
        /// </summary>
        private void BuildFillingForSeries()
        {
            Series series = _seriesInfo.Series;
            if (series.Type == SeriesChartType.Area || series.Type == SeriesChartType.SplineArea)
            {
                series.Color = Pen.FillingColor;
                series.BorderColor = Pen.LineColor;
            }
            else
            {
                series.Color = Pen.LineColor;
            }
            series.BorderWidth = Pen.LineWidth;
            series.BorderStyle = ChartUtilities.ConvertToDashStyle(Pen.DashStyle);
        }

        /// <summary>
        /// Y is the raw value scaled by the pen coefficient, so 2.5 with coefficient 10 gives 25. X
        /// is the value's change time converted to local time as an OLE Automation date. Each
        /// coordinate is written only when it differs, and YValues is replaced by a one-element
        /// array.
        /// </summary>
        private void BuildDataPoint(AttributeValue value, DataPoint dataPoint)
        {
            double yValueChart = value.AsDouble * Pen.Coefficient;
            double xValueChart = value.LastChangingDateTime.ToLocalTime().ToOADate();

            if (dataPoint.XValue != xValueChart)
                dataPoint.XValue = xValueChart;

            if (dataPoint.YValues[0] != yValueChart)
                dataPoint.YValues = new[] { yValueChart };

            BuildLabel(dataPoint);

            BuildDotes(dataPoint, value);
        }

        /// <summary>
        /// Returns the existing point at this index or appends a new blank one. BuildPoints asks
        /// for indexes in ascending order, so an appended point lands at exactly the requested
        /// index.
        /// </summary>
        private DataPoint GetDataPoint(int pointIndex)
        {
            if (_seriesInfo.Series.Points.Count > pointIndex)
            {
                return _seriesInfo.Series.Points[pointIndex];
            }

            DataPoint datapoint = new DataPoint();
            _seriesInfo.Series.Points.Add(datapoint);
            return datapoint;
        }

        /// <summary>
        /// Removes points from the front of the series that fall before the new data range, so
        /// BuildPoints can reuse the survivors by index. The range start is the first value's local
        /// time. With no values it is StartTime, which is used without a local conversion.
        /// </summary>
        private void ClearOldestPoint()
        {
            double oldestTimeInPen;
            int pointsCountInSerie = _seriesInfo.Series.Points.Count;
            
            if (_seriesInfo.PenDataRange.Values.Length > 0)
            {
                oldestTimeInPen = _seriesInfo.PenDataRange.Values[0].LastChangingDateTime.ToLocalTime().ToOADate();
            }
            else
            {
                oldestTimeInPen = _seriesInfo.StartTime.ToOADate();
            }
            
            if (pointsCountInSerie <= 0)         
                return;
            
            // Every existing point lies at or before the range start, so only the last points are
            // kept, as many as there are values. Example: 10 points and 4 values remove the first
            // 6.
            if(oldestTimeInPen >= _seriesInfo.Series.Points[pointsCountInSerie-1].XValue)
            {
                int countPointsForRemove = pointsCountInSerie - _seriesInfo.PenDataRange.Values.Length;
                if (countPointsForRemove > 0)
                {
                    _seriesInfo.Series.Points.RemoveRange(0, countPointsForRemove);
                }
                return;
            }
            
            // Otherwise, remove the leading run of points earlier than the range start; the scan
            // stops at the first point at or after it. Example: X values 1, 2, 3, 4 with a range
            // start of 2.5 remove two points.
            var pointsForRemove = new System.Collections.Generic.List<DataPoint>();
            foreach (DataPoint point in _seriesInfo.Series.Points)
            {
                if (!(point.XValue < oldestTimeInPen))
                    break;
                pointsForRemove.Add(point);
            }
            _seriesInfo.Series.Points.RemoveRange(0, pointsForRemove.Count);
        }

        /// <summary>
        /// From-scratch path: creates a new line series with DateTime X values, named after the pen
        /// Id, and fills it from the given values. No chart is touched.
        /// </summary>
        public Series BuildSeries(Pen pen,
            AttributeValue[] values)
        {
            Constraints.ParameterNotNull(values, "values");
            Constraints.ParameterNotNull(pen, "pen");
            
            Pen = pen as PenTrend;
            Values = values;
            _series = new Series(pen.Id.ToString())
                          {
                              Type = SeriesChartType.Line,
                              XValueType = ChartValueTypes.DateTime
                          };
            Build();
            return _series;
        }

        /// <summary>
        /// Maps the pen style to a chart type. ShowFilling changes only Line (to Area) and Spline
        /// (to SplineArea). Stepped and Broken both become StepLine, and any other style throws
        /// NotImplementedException.
        /// </summary>
        private void BuildSeriesType()
        {
            switch (Pen.PenStyle)
            {
                case PenStyle.Histogram:
                    _series.Type = SeriesChartType.Column;
                    break;
                case PenStyle.Line:
                    if (Pen.ShowFilling)
                    {
                        _series.Type = SeriesChartType.Area;
                        break;
                    }
                    _series.Type = SeriesChartType.Line;
                    break;
                case PenStyle.Dotted:
                    _series.Type = SeriesChartType.Point;
                    break;
                case PenStyle.Spline:
                    if (Pen.ShowFilling)
                    {
                        _series.Type = SeriesChartType.SplineArea;
                        break;
                    }
                    _series.Type = SeriesChartType.Spline;
                    break;
                case PenStyle.Stepped:
                    _series.Type = SeriesChartType.StepLine;
                    break;
                case PenStyle.Broken:
                    _series.Type = SeriesChartType.StepLine;
                    break;
                default:
                    throw new NotImplementedException("Такой вид не поддерживается"); 
            }
        }

        /// <summary>
        /// Sets the type first so BuildSeriesFilling sees the final type, then appends one point
        /// per value in array order.
        /// </summary>
        private void Build()
        {
            BuildSeriesType();
            int valuesCount = Values.Length;
            var prevDataPoint = new DataPoint();
            for (int i = 0; i < valuesCount; i++)
            {
                BuildPoint(Values[i], null);
            }

            BuildSeriesFilling();
        }

        /// <summary>
        /// Same coloring rules as BuildFillingForSeries, applied to _series for the from-scratch
        /// path.
        /// </summary>
        private void BuildSeriesFilling()
        {
            if (_series.Type == SeriesChartType.Area || _series.Type == SeriesChartType.SplineArea)
            {
                _series.Color = Pen.FillingColor;
                _series.BorderColor = Pen.LineColor;
            }
            else
            {
                _series.Color = Pen.LineColor;
            }
            _series.BorderWidth = Pen.LineWidth;
            _series.BorderStyle = ChartUtilities.ConvertToDashStyle(Pen.DashStyle);
        }

        /// <summary>
        /// Clones the template so every point is new, sets its coordinates by the same formula as
        /// BuildDataPoint, and adds it to the series before styling it.
        /// </summary>
        private DataPoint BuildPoint(AttributeValue value, DataPoint dataPoint)
        {
            double valueY = value.AsDouble * Pen.Coefficient;
            var datapoint = _dt.Clone();
            datapoint.XValue = value.LastChangingDateTime.ToLocalTime().ToOADate(); 
            datapoint.YValues = new[] { valueY };
            _series.Points.Add(datapoint);

            BuildLabel(datapoint);         
            BuildDotes(datapoint, value);
            return datapoint;
        }

        /// <summary>
        /// Shown dots get a Diamond marker sized by the pen radius and colored by value quality;
        /// hidden dots reset only the marker style. Properties are written only when they differ,
        /// so an unchanged reused point receives no assignments.
        /// </summary>
        private void BuildDotes(DataPoint dataPoint, AttributeValue value)
        {
            if (Pen.PointStyle.ShowDotes)
            {
                if (dataPoint.MarkerStyle != MarkerStyle.Diamond)
                {
                    dataPoint.MarkerStyle = MarkerStyle.Diamond;
                }
                if (dataPoint.MarkerSize != Pen.PointStyle.Radius)
                {
                    dataPoint.MarkerSize = Pen.PointStyle.Radius;
                }
                BuildQuality(dataPoint, value);
            }
            else
            {
                if (dataPoint.MarkerStyle != MarkerStyle.None)
                {
                    dataPoint.MarkerStyle = MarkerStyle.None;
                }
            }
        }

        /// <summary>
        /// Checks bad, then good, then uncertain quality. A value matching none leaves the marker
        /// color as it was, which on a reused point is its previous color.
        /// </summary>
        private void BuildQuality(DataPoint dataPoint, AttributeValue value)
        {
            if (TrendDataProvider.IsValueBadQuality(value))
                dataPoint.MarkerColor = Pen.PointStyle.BadQualityColor;
                   
            else if (TrendDataProvider.IsValueGoodQuality(value))
                dataPoint.MarkerColor = Pen.PointStyle.GoodQualityColor;
                    
            else if (TrendDataProvider.IsValueUncertainQuality(value)) 
                dataPoint.MarkerColor = Pen.PointStyle.UncertainQualityColor;
        }

        /// <summary>
        /// Labels the scaled Y value with at most four decimals and no group separators, so
        /// 25.123456 becomes 25.1235 and 0 stays 0. When ShowValue is off nothing is written, so a
        /// reused point keeps any label it already had.
        /// </summary>
        private void BuildLabel(DataPoint point)
        {
            if (Pen.PointStyle.ShowValue)
            {
                string label = String.Format("{0:###0.####}", point.YValues[0]);
                point.LabelFormat = "###0.####";
                point.Label = label;
                point.Font = Pen.PointStyle.FontLabel;
                point.FontColor = Pen.PointStyle.FontLabelColor;
            }
        }
    }
}
