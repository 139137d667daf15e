/*
 * Turns trend samples and alarm events into DataPointInfo records for a Dundas chart, taking
 * colors, sizes and label settings from a PenInfo. The ConvertData overloads build that PenInfo
 * once through PenInfoHelper and pass it to CreateDataPointInfo for each item, so every point of
 * one call shares the same pen settings. The GetOld helpers give the time of the first item in a
 * range, or the range start when it has no items.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Model;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Resources;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.TrendDataSource;
using Ralvatix.Tools;
using Ralvatix.Tools.Alarms;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.Chart.DundasChartManagement
{
    public static class DataPointProviderHelper
    {
        public static DataPointInfo CreateDataPointInfo(AttributeValue value, PenInfo penInfo)
        {
            var dataPointInfo = new DataPointInfo();
            dataPointInfo.XValue = value.LastChangingDateTime.ToOADate();
            // The sample is scaled by the pen coefficient before anything else reads it, so the
            // label below shows the scaled number: AsDouble 12.5 with Coefficient 2 gives 25.
            dataPointInfo.YValues = new[] { value.AsDouble * penInfo.Coefficient };
            if (penInfo.PointStyleShowValue)
            {
                // The pattern drops trailing zeros and keeps at most four decimals, so 3.14159265
                // becomes "3.1416" and 25.0 becomes "25".
                string sValue = string.Format("{0:###0.####}", dataPointInfo.YValues[0]);
                dataPointInfo.LabelFormat = "###0.####";
                dataPointInfo.Label = sValue;
                dataPointInfo.Font = penInfo.PointStyleFontLabel;
                dataPointInfo.FontColor = penInfo.PointStyleFontLabelColor;
            }
            if (penInfo.PointStyleShowDotes)
            {
                dataPointInfo.MarkerStyle = (int)Dundas.Charting.WinControl.MarkerStyle.Diamond;
                dataPointInfo.MarkerSize = penInfo.PointStyleRadius;
                // Quality is tested bad, then good, then uncertain, and the first match wins; if
                // none matches, MarkerColor keeps its default Color value.
                if (TrendDataProvider.IsValueBadQuality(value))
                {
                    dataPointInfo.MarkerColor = penInfo.PointStyleBadQualityColor;
                }
                else if (TrendDataProvider.IsValueGoodQuality(value))
                {
                    dataPointInfo.MarkerColor = penInfo.PointStyleGoodQualityColor;
                }
                else if (TrendDataProvider.IsValueUncertainQuality(value))
                {
                    dataPointInfo.MarkerColor = penInfo.PointStyleUncertainQualityColor;
                }
            }
            else
            {
                // With dots turned off, the marker style is stored as 0 instead of the Diamond
                // value.
                dataPointInfo.MarkerStyle = 0;
            }
            return dataPointInfo;
        }

        public static DataPointInfo CreateDataPointInfo(IEventNotification value, Color color, int radius)
        {
            var dataPointInfo = new DataPointInfo();
            dataPointInfo.XValue = value.TimeStamp.ToOADate();
            // Every alarm point sits at the fixed height 0.5, so events line up in one row and
            // only their time varies.
            dataPointInfo.YValues = new[] { 0.5 };
            dataPointInfo.ToolTip = value.Message;
            dataPointInfo.AxisLabel = Strings.AlarmPen;
            dataPointInfo.Color = color;
            dataPointInfo.MarkerStyle = (int)Dundas.Charting.WinControl.MarkerStyle.Circle;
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

            // Only this branch converts to local time; the empty case returns the range's
            // StartTime unchanged.
            return penDataRange.Values[0].LastChangingDateTime.ToLocalTime();
        }

        public static DateTime GetOldAlarmDateTime(AlarmPenDataRange dataRange)
        {
            if (dataRange.EventValues.Length == 0)
            {
                return dataRange.StartTime;
            }

            return dataRange.EventValues[0].TimeStamp.ToLocalTime();
        }

        public static List<DataPointInfo> ConvertData(PenTrend penTrend, AttributeValue[] values, out PenInfo penInfo)
        {
            penInfo = PenInfoHelper.Create(penTrend);

            var result = new List<DataPointInfo>();
            foreach (var value in values)
            {
                result.Add(CreateDataPointInfo(value, penInfo));
            }
            return result;
        }

        public static List<DataPointInfo> ConvertData(Model.Pen pen, AlarmPenDataRange dataRange, out PenInfo penInfo)
        {
            penInfo = PenInfoHelper.Create(pen);

            var result = new List<DataPointInfo>();
            for (int i = 0; i < dataRange.EventValues.Length; i++)
            {
                // Colors is read at the same index as EventValues, so it needs at least as many
                // entries.
                result.Add(CreateDataPointInfo(dataRange.EventValues[i], dataRange.Colors[i], penInfo.PointStyleRadius));
            }
            return result;
        }
    }
}
