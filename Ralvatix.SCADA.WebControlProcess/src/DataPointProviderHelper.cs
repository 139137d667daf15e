/*
 * Turns historical trend values and alarm events into chart points. The ConvertData overloads
 * build the pen's PenInfo once and hand it, or per-event colors and the pen's point radius, to the
 * matching CreateDataPointInfo overload for each item, in input order. GetOldDateTime and
 * GetOldAlarmDateTime give the time of a range's first element, falling back to the range's
 * StartTime when it is empty.
 */
using System;
using System.Collections.Generic;
using Ralvatix.SCADA.WebControl.Lib;
using Ralvatix.Tools;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Model;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.TrendDataSource;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Chart.DundasChartManagement;
using Ralvatix.Tools.Alarms;
using System.Drawing;
using Ralvatix.SCADA.WebControl.Process.Resources;
using Pen = Ralvatix.ObjectModel.TimeSeriesAnalysis.Model.Pen;
using MarkerStyle = Dundas.Charting.WinControl.MarkerStyle;

namespace Ralvatix.SCADA.WebControl.Process
{
    public static class DataPointProviderHelper
    {
        public static DataPointInfo CreateDataPointInfo(AttributeValue value, PenInfo penInfo)
        {
            DataPointInfo dataPointInfo = new DataPointInfo();
            // X is the OLE Automation date of the value's last change, a double counting days, so
            // the chart's time axis uses day units.
            dataPointInfo.XValue = value.LastChangingDateTime.ToOADate();
            // The raw value is scaled by the pen coefficient, e.g. 12.5 with coefficient 2 plots
            // at 25.
            dataPointInfo.YValues = new double[] { value.AsDouble * penInfo.Coefficient };

            if (penInfo.PointStyleShowValue)
            {
                // Up to four decimals, trailing zeros dropped, at least one integer digit:
                // 25.123456 gives "25.1235", 25 gives "25", 0.5 gives "0.5".
                string str = string.Format("{0:###0.####}", dataPointInfo.YValues[0]);

                dataPointInfo.LabelFormat = "###0.####";
                dataPointInfo.Label = str;
                dataPointInfo.Font = penInfo.PointStyleFontLabel;
                dataPointInfo.FontColor = penInfo.PointStyleFontLabelColor;
            }

            if (penInfo.PointStyleShowDotes)
            {
                dataPointInfo.MarkerStyle = (int)MarkerStyle.Circle;
                dataPointInfo.MarkerSize = penInfo.PointStyleRadius;
                // Bad quality is tested first, so it wins if several checks match; if none match,
                // MarkerColor keeps the DataPointInfo default.
                if (TrendDataProvider.IsValueBadQuality(value))
                {
                    dataPointInfo.MarkerColor = penInfo.PointStyleBadQualityColor;
                }
                else if (TrendDataProvider.IsValueGoodQuality(value))
                {
                    dataPointInfo.MarkerColor = penInfo.PointStyleGoodQualityColor;
                }
                else if(TrendDataProvider.IsValueUncertainQuality(value))
                {
                    dataPointInfo.MarkerColor = penInfo.PointStyleUncertainQualityColor;
                }
            }
            else
            {
                // Without dots only the style is set; size and color are left untouched.
                dataPointInfo.MarkerStyle = (int)MarkerStyle.None;
            }
            return dataPointInfo;
        }

        public static DataPointInfo CreateDataPointInfo(IEventNotification value, Color color, Int32 radius)
        {
            DataPointInfo dataPointInfo = new DataPointInfo();

            dataPointInfo.XValue = value.TimeStamp.ToOADate();
            dataPointInfo.YValues = new double[] { 0.5 }; // не важно какое значение будет где-то посередине
            dataPointInfo.ToolTip = value.Message;
            dataPointInfo.AxisLabel = Strings.AlarmPen;

            // The same color is used for the point and its marker.
            dataPointInfo.Color = color;
            dataPointInfo.MarkerStyle = (int)MarkerStyle.Diamond;
            dataPointInfo.MarkerSize = radius;
            dataPointInfo.MarkerColor = color;
            return dataPointInfo;
        }

        public static DateTime GetOldDateTime(PenDataRange penDataRange)
        {
            if (penDataRange.Values.Length == 0)
            {
                return penDataRange.StartTime;
            }
            else
            {
                // This is the oldest time only if Values is ordered ascending. The value time is
                // converted to local time, but the empty-range StartTime above is returned
                // unchanged.
                return penDataRange.Values[0].LastChangingDateTime.ToLocalTime();
            }
        }

        public static DateTime GetOldAlarmDateTime(AlarmPenDataRange dataRange)
        {
            if(dataRange.EventValues.Length == 0)
            {
                return dataRange.StartTime;
            }
            return dataRange.EventValues[0].TimeStamp.ToLocalTime();
        }

        public static List<DataPointInfo> ConvertData(PenTrend penTrend, AttributeValue[] values, out PenInfo penInfo)
        {
            penInfo = PenInfoHelper.Create(penTrend);
            List<DataPointInfo> dataPoints = new List<DataPointInfo>();

            foreach (AttributeValue value in values)
            {
                dataPoints.Add(DataPointProviderHelper.CreateDataPointInfo(value, penInfo));
            }
            return dataPoints;
        }

        public static List<DataPointInfo> ConvertData(Pen pen, AlarmPenDataRange dataRange, out PenInfo penInfo)
        {
            penInfo = PenInfoHelper.Create(pen);
            List<DataPointInfo> dataPoints = new List<DataPointInfo>();
            // Events and Colors are paired by index. Colors needs at least as many entries as
            // EventValues, or the loop throws IndexOutOfRangeException.
            for (Int32 i = 0; i < dataRange.EventValues.Length; i++)
            {
                dataPoints.Add(
                    DataPointProviderHelper.CreateDataPointInfo(dataRange.EventValues[i], dataRange.Colors[i], penInfo.PointStyleRadius));
            }
            return dataPoints;
        }
    }
}
