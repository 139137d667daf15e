/*
 * Turns history values and alarm events into chart points (DataPointInfo), styled by a PenInfo.
 * Each ConvertData overload first builds the PenInfo with PenInfoHelper.Create and hands it back
 * through an out parameter. It then maps every input element through the matching
 * CreateDataPointInfo overload. The GetOld methods give the timestamp of the first element of a
 * range, or the range start when the range is empty.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Model;
using Ralvatix.Tools;
using Ralvatix.Tools.Alarms;
using Ralvatix.Tools.HistoryDataStorage;
using Ralvatix.SCADA.WebControl.Lib;
using Ralvatix.SCADA.WebControl.Resources;
using RalvatixTrend = Ralvatix.ObjectModel.TimeSeriesAnalysis.Chart.DundasChartManagement.TrendDataProvider;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.TrendDataSource;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Chart.DundasChartManagement;

namespace Ralvatix.SCADA.WebControl
{
	public static class DataPointProviderHelper
	{
		public static DataPointInfo CreateDataPointInfo(AttributeValue value, PenInfo penInfo)
		{
			var dataPointInfo = new DataPointInfo();

			dataPointInfo.XValue = value.LastChangingDateTime.ToOADate();
			// The raw value is scaled by the pen coefficient, so a value of 12.5 with coefficient
			// 2 is plotted at 25.
			dataPointInfo.YValues = new[] { value.AsDouble * penInfo.Coefficient };
			if (penInfo.PointStyleShowValue)
			{
				// The pattern prints up to four decimals and no group separator, so 3.14159
				// becomes "3.1416" and 1234 stays "1234".
				var label = string.Format("{0:###0.####}", dataPointInfo.YValues[0]);
				dataPointInfo.LabelFormat = "###0.####";
				dataPointInfo.Label = label;
				dataPointInfo.Font = penInfo.PointStyleFontLabel;
				dataPointInfo.FontColor = penInfo.PointStyleFontLabelColor;
			}

			if (penInfo.PointStyleShowDotes)
			{
				dataPointInfo.MarkerStyle = DataPointInfo.MarkerStyleType.Dot;
				dataPointInfo.MarkerSize = penInfo.PointStyleRadius;
				// The qualities are checked in the order bad, good, uncertain. If none matches,
				// MarkerColor is left unset.
				if (RalvatixTrend.IsValueBadQuality(value))
				{
					dataPointInfo.MarkerColor = penInfo.PointStyleBadQualityColor;
				}
				else if (RalvatixTrend.IsValueGoodQuality(value))
				{
					dataPointInfo.MarkerColor = penInfo.PointStyleGoodQualityColor;
				}
				else if (RalvatixTrend.IsValueUncertainQuality(value))
				{
					dataPointInfo.MarkerColor = penInfo.PointStyleUncertainQualityColor;
				}
			}
			else
			{
				dataPointInfo.MarkerStyle = DataPointInfo.MarkerStyleType.None;
			}

			return dataPointInfo;
		}

		public static DataPointInfo CreateDataPointInfo(IEventNotification value,
			Color color, int radius)
		{
			var point = new DataPointInfo();

			point.XValue = value.TimeStamp.ToOADate();
			// Every alarm point gets the same Y of 0.5, so alarm markers line up on one horizontal
			// row. The event text is shown only in the tooltip.
			point.YValues = new[] { 0.5 };
			point.ToolTip = value.Message;
			point.AxisLabel = Strings.AlarmPen;
			point.Color = color;
			point.MarkerStyle = DataPointInfo.MarkerStyleType.Star;
			point.MarkerSize = radius;
			point.MarkerColor = color;

			return point;
		}

		public static DateTime GetOldDateTime(PenDataRange penDataRange)
		{
			// On an empty range StartTime is returned without conversion, while the non-empty
			// branch converts the first value's time to local time.
			if (penDataRange.Values.Length == 0)
			{
				return penDataRange.StartTime;
			}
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

		public static List<DataPointInfo> ConvertData(PenTrend penTrend,
			AttributeValue[] values, out PenInfo penInfo)
		{
			// The out PenInfo lets callers reuse the styling that was used to build these points.
			penInfo = PenInfoHelper.Create(penTrend);
			var dataPoints = new List<DataPointInfo>();
			foreach (var value in values)
			{
				dataPoints.Add(
					CreateDataPointInfo(value, penInfo));
			}
			
			return dataPoints;
		}

		public static List<DataPointInfo> ConvertData(Pen pen,
			AlarmPenDataRange dataRange, out PenInfo penInfo)
		{
			penInfo = PenInfoHelper.Create(pen);
			var dataPoints = new List<DataPointInfo>();
			// Colors is read with the same index as EventValues, so it needs at least as many
			// entries.
			for (int i = 0; i < dataRange.EventValues.Length; i++)
			{
				dataPoints.Add(
					CreateDataPointInfo(
						dataRange.EventValues[i],
						dataRange.Colors[i],
						penInfo.PointStyleRadius));
			}

			return dataPoints;
		}
	}
}
