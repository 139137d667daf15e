/*
 * Builds and maintains chart series from pen settings and point records. CreateSeries makes a
 * series, styles it through FillingSeries and fills it with points built by DataPointLoaderHelper.
 * GetChartSeries finds a series by name or adds a new one to a chart area. For incoming data,
 * GetSeriesDataPoint grows the point list on demand and RemoveOldDataPoints keeps a sliding window
 * of at most a given number of points. BuildPointForCompleteSeries carries the last value forward
 * to the end of the requested time range, comparing X values as OLE Automation dates.
 */
using Dundas.Charting.WinControl;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Model;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.Chart.DundasChartManagement
{
    public static class SeriesHelper
    {
        public static T CreateShallowCopy<T>(T o)
        {
            // MemberwiseClone is protected, so it is reached through reflection. The copy shares
            // every reference-type field with the original.
            return (T)o.GetType().GetMethod("MemberwiseClone", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(o, null);
        }

        public static Series CopySeries(Series cloneableSeries, string cloneName)
        {
            // The clone keeps the source's settings but gets a new name and is forced to a plain
            // line type, whatever the source type was.
            var cloneSeries = CreateShallowCopy(cloneableSeries);
            cloneSeries.Name = cloneName;
            cloneSeries.Type = SeriesChartType.Line;
            return cloneSeries;
        }

        /// <summary>
        /// Заполняет Series по информации из pen
        /// </summary>
        public static void FillingSeries(Series series, PenInfo penInfo)
        {
            switch ((PenStyle)penInfo.PenStyle)
            {
                case PenStyle.Histogram:
                    // Column width is fixed: the minimum and maximum pixel widths both equal
                    // LineWidth, so every bar is exactly that many pixels wide.
                    series.Type = SeriesChartType.Column;
                    // Задаем 0.8 ширины области всей серии для пустот и для каждого столбца.
                    series["PointWidth"] = "0.8";
                    // Задаем минимальную и максимальную ширину каждого столбца в пикселях.
                    series["MinPixelPointWidth"] = penInfo.LineWidth.ToString();
                    series["MaxPixelPointWidth"] = penInfo.LineWidth.ToString();
                    break;
                case PenStyle.Line:
                    // ShowFilling is used only for Line and Spline, which become their area
                    // variants. The other styles ignore it.
                    series.Type = penInfo.ShowFilling ? SeriesChartType.Area : SeriesChartType.Line;
                    break;
                case PenStyle.Dotted:
                    series.Type = SeriesChartType.Point;
                    break;
                case PenStyle.Spline:
                    series.Type = penInfo.ShowFilling ? SeriesChartType.SplineArea : SeriesChartType.Spline;
                    break;
                case PenStyle.Stepped:
                    series.Type = SeriesChartType.StepLine;
                    break;
                // Broken is drawn the same way as Stepped.
                case PenStyle.Broken:
                    series.Type = SeriesChartType.StepLine;
                    break;
                default:
                    // Any PenStyle value outside the six handled cases throws before colours or
                    // border are applied.
                    throw new System.NotImplementedException("Такой вид не поддерживается");
            }
            // Area types are filled with FillingColor and outlined with LineColor. All other types
            // use LineColor as their main colour.
            if (series.Type == SeriesChartType.Area || series.Type == SeriesChartType.SplineArea)
            {
                series.Color = penInfo.FillingColor;
                series.BorderColor = penInfo.LineColor;
            }
            else
            {
                series.Color = penInfo.LineColor;
            }
            series.BorderWidth = penInfo.LineWidth;
            series.BorderStyle = Utilities.ConvertToDashStyle(penInfo.DashStyle);
        }

        /// <summary>
        /// Возвращает DataPoint для series. Если DataPoint с указанным индексом не существует, он будет создан.
        /// </summary>
        public static DataPoint GetSeriesDataPoint(Series series, int pointIndex)
        {
            var count = series.Points.Count;
            if (count <= pointIndex)
            {
                // Adds just enough empty points to make pointIndex valid. For example, with 3
                // points and index 5 it adds 5 - 3 + 1 = 3 points, giving 6.
                for (var i = 0; i < pointIndex - count + 1; i++)
                {
                    series.Points.Add(new DataPoint());
                }
            }
            return series.Points[pointIndex];
        }

        /// <summary>
        /// Удаляет старые точки в series для создания "бегущего окна"
        /// </summary>
        public static void RemoveOldDataPoints(Series series, double xvalue, int newValuesCount)
        {
            var dataPointCollection = series.Points;
            if(dataPointCollection.Count > 0)
            {
                // Counts how many points to drop from the front. Example: with X values 1..10,
                // newValuesCount 3 and xvalue 4.5, the loop stops at 5, so 4 points are removed.
                // The tail is then trimmed to 3 points, leaving 5, 6 and 7.
                int firstPointPosition = 0;
                // Если новое значение больше, чем конечные точки в серии, то значит просто надо оставить series.Count точек.
                if (xvalue >= dataPointCollection[dataPointCollection.Count - 1].XValue)
                {
                    // At or past the last point, only the newest newValuesCount points are kept;
                    // for example, 10 points with a window of 6 loses its first 4. If there are
                    // fewer points than the window, nothing is removed here.
                    if (dataPointCollection.Count >= newValuesCount)
                        firstPointPosition = dataPointCollection.Count - newValuesCount;
                }
                else
                {
                    foreach (DataPoint dataPoint in dataPointCollection)
                    {
                        if (dataPoint.XValue >= xvalue)
                            break;
                        firstPointPosition++;
                    }
                }
                series.Points.RemoveRange(0, firstPointPosition);
                // Если данных слишком много, то убираем из конца лишние значения.
                if(series.Points.Count > newValuesCount)
                    series.Points.RemoveRange(newValuesCount, series.Points.Count - newValuesCount);
            }

        }

        /// <summary>
        /// Создает chart series по PenInfo и спику dataPointInfos
        /// </summary>
        public static Series CreateSeries(PenInfo penInfo, List<DataPointInfo> dataPointInfos)
        {
            // The series is named after the pen id. The Line type set here is replaced by
            // FillingSeries on the next step.
            var series = new Series(penInfo.Id.ToString())
            {
                Type = SeriesChartType.Line,
                XValueType = ChartValueTypes.DateTime
            };
            FillingSeries(series, penInfo);
            foreach (var dataPointInfo in dataPointInfos)
            {
                var dp = new DataPoint();
                DataPointLoaderHelper.FillDataPoint(dp, dataPointInfo);
                series.Points.Add(dp);
            }
            return series;
        }

        public static void ClearAxisInfoSeries(Series series)
        {
            // Returns the series to the primary axes with no sub-axis names.
            series.XAxisType = AxisType.Primary;
            series.YAxisType = AxisType.Primary;

            series.XSubAxisName = string.Empty;
            series.YSubAxisName = string.Empty;
        }

        public static void ClearSeries(SeriesCollection seriesCollection, string name)
        {
            var seriesListForDelete = new List<Series>();
            // Matches by chart area name, not series name. Matches are collected first so the
            // collection is not changed while it is being enumerated.
            foreach (Series series in seriesCollection)
            {
                if (series.ChartArea == name)
                    seriesListForDelete.Add(series);
            }

            seriesListForDelete.ForEach(series => seriesCollection.Remove(series));
        }

        public static Series GetChartSeries(SeriesCollection seriesCollection, string name, string areaName)
        {
            Series chartSeries;
            var index = seriesCollection.GetIndex(name);
            // An existing series is returned as found, even if its chart area differs from
            // areaName. Only a newly created series is bound to areaName and added.
            if (index != -1)
            {
                chartSeries = seriesCollection[index];
            }
            else
            {
                chartSeries = new Series(name)
                {
                    Type = SeriesChartType.Line,
                    XValueType = ChartValueTypes.DateTime,
                    ChartArea = areaName
                };
                seriesCollection.Add(chartSeries);
            }
            return chartSeries;
        }

        public static void BuildPointForCompleteSeries(ChartManager.SeriesInfo seriesInfo)
        {
            if (!seriesInfo.PenDataRangeInfo.PenInfo.CompleteChart)
                return;
            if (seriesInfo.Series.Points.Count < 1)
                return;
            // Adds a point only when the range end lies beyond the last point. The new point sits
            // one second after EndTime and repeats the last Y value, so the line runs flat to the
            // range end. After that the last X exceeds EndTime, so calling this again adds
            // nothing.
            if (seriesInfo.PenDataRangeInfo.EndTime.ToOADate() > seriesInfo.Series.Points[seriesInfo.Series.Points.Count - 1].XValue)
            {
                DataPoint dataPoint = new DataPoint()
                {
                    XValue = (seriesInfo.PenDataRangeInfo.EndTime.AddSeconds(1)).ToOADate(),
                };
                dataPoint.YValues[0] = seriesInfo.Series.Points[seriesInfo.Series.Points.Count - 1].YValues[0];
                seriesInfo.Series.Points.Add(dataPoint);
            }
        }
    }
}
