/*
 * Converts between chart DataPoint objects and DataPointInfo records in both directions.
 * GetDataPointInfo takes a snapshot of a point, FillDataPoint writes a record onto an existing
 * point, and CreateDataPoint applies a record to a new point. Writing back is selective, so a
 * partly filled record changes only the properties it actually carries.
 */
using Dundas.Charting.WinControl;
using Ralvatix.Tools;
using System.Drawing;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.Chart.DundasChartManagement
{
    public static class DataPointLoaderHelper
    {
        public static DataPointInfo GetDataPointInfo(DataPoint dataPoint)
        {
            // The font is reduced to its name, size and style so the record holds plain values.
            // MarkerStyle is stored as an integer and cast back in FillDataPoint.
            return new DataPointInfo()
            {
                XValue = dataPoint.XValue,
                YValues = dataPoint.YValues,
                LabelFormat = dataPoint.LabelFormat,
                Label = dataPoint.Label,
                Font = new FontInfo()
                {
                    Name = dataPoint.Font.Name,
                    Size = dataPoint.Font.Size,
                    Style = dataPoint.Font.Style
                },
                FontColor = dataPoint.FontColor,
                MarkerStyle = (int)dataPoint.MarkerStyle,
                MarkerSize = dataPoint.MarkerSize,
                MarkerColor = dataPoint.MarkerColor,
                ToolTip = dataPoint.ToolTip,
                AxisLabel = dataPoint.AxisLabel,
                Color = dataPoint.Color
            };
        }

        public static void FillDataPoint(DataPoint dataPoint, DataPointInfo dataPointInfo)
        {

            // X and Y are reassigned only when they differ. For Y the check looks only at array
            // length and the first value.
            if (dataPoint.XValue != dataPointInfo.XValue)
                dataPoint.XValue = dataPointInfo.XValue;
            if (dataPoint.YValues.Length != dataPointInfo.YValues.Length
                || dataPoint.YValues[0] != dataPointInfo.YValues[0])
                dataPoint.YValues = dataPointInfo.YValues;

            // A null, zero or Color.Empty value in the record means the point keeps its current
            // value. Label is the exception: it is always written, and null becomes an empty
            // string.
            if (dataPointInfo.LabelFormat != null)
                dataPoint.LabelFormat = dataPointInfo.LabelFormat;
            dataPoint.Label = dataPointInfo.Label ?? string.Empty;

            if (dataPointInfo.Font != null)
            {
                dataPoint.Font = FontHelper.CreateFont(dataPointInfo.Font.Name, dataPointInfo.Font.Size,
                    dataPointInfo.Font.Style);
                // FontColor is applied together with Font, so a record without a font also leaves
                // the font colour unchanged.
                dataPoint.FontColor = dataPointInfo.FontColor;
            }

            if ((int)dataPoint.MarkerStyle != dataPointInfo.MarkerStyle)
                dataPoint.MarkerStyle = (MarkerStyle)dataPointInfo.MarkerStyle;
            if (dataPointInfo.MarkerSize != default(int))
                dataPoint.MarkerSize = dataPointInfo.MarkerSize;
            if (dataPointInfo.MarkerColor != Color.Empty)
                dataPoint.MarkerColor = dataPointInfo.MarkerColor;


            if (dataPointInfo.ToolTip != null)
                dataPoint.ToolTip = dataPointInfo.ToolTip;
            if (dataPointInfo.AxisLabel != null)
                dataPoint.AxisLabel = dataPointInfo.AxisLabel;
            if (dataPointInfo.Color != Color.Empty)
                dataPoint.Color = dataPointInfo.Color;
        }

        public static DataPoint CreateDataPoint(DataPointInfo dataPointInfo)
        {
            // Because the point starts new, every property the record leaves unset keeps the
            // DataPoint default.
            var dataPoint = new DataPoint();
            FillDataPoint(dataPoint, dataPointInfo);
            return dataPoint;
        }
    }
}
