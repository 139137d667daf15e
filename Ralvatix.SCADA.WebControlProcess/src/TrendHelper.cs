/*
 * Maps between the model Trend and the web-side TrendInfo. Create copies each setting into a new
 * TrendInfo: enums become ints, fonts become name, size and style, time formats become strings,
 * and the time interval splits into a type and a value. SetTrendInfo applies a TrendInfo back onto
 * an existing Trend, casting the ints back to enums and rebuilding fonts. A setting added on one
 * side has to be handled on the other for the round trip to keep it.
 */
using Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Model;
using Ralvatix.SCADA.WebControl.Lib;
using Ralvatix.Tools;
using System;
using AxisXOrientation = Ralvatix.ObjectModel.TimeSeriesAnalysis.Model.AxisXOrientation;
using AxisYOrientation = Ralvatix.ObjectModel.TimeSeriesAnalysis.Model.AxisYOrientation;
using LightPenStyle = Ralvatix.ObjectModel.TimeSeriesAnalysis.Model.LightPenStyle;
using LimitMode = Ralvatix.ObjectModel.TimeSeriesAnalysis.Model.LimitMode;
using TrendTitleMode = Ralvatix.ObjectModel.TimeSeriesAnalysis.Model.TrendTitleMode;
using DateTimeTools = Ralvatix.Tools.DateTimeTools;

namespace Ralvatix.SCADA.WebControl.Process
{
    public static class TrendHelper
    {
        public static TrendInfo Create(Trend trend)
        {
            // Enum settings travel as plain numbers, and PenLegendDock is cast to a different enum
            // type in Lib. SetTrendInfo casts them back, so the numeric values of the enums on
            // both sides are what must match, not the member names. Fonts keep only Name, Size and
            // Style. A null font or null AxisTimeInterval on the trend throws
            // NullReferenceException.
            return new TrendInfo
            {
                Id = trend.Id,

                Name = trend.Name,
                PeriodRefresh = trend.PeriodRefresh,

                BackColor = trend.BackColor,
                GridColor = trend.GridColor,
                GridLineColor = trend.GridLineColor,
                AxisTimeLabelsColor = trend.AxisTimeLabelsColor,
                AxisValueLabelsColor = trend.AxisValueLabelsColor,
                GridFillingColor = trend.GridFillingColor,
                LightPenColor = trend.LightPenColor,
                LightPenZoomColor = trend.LightPenZoomColor,
                GridBorderWidth = trend.GridBorderWidth,
                GridLineWidth = trend.GridLineWidth,
                LightPenWidth = trend.LightPenWidth,

                AxisTimeLinesCount = trend.AxisTimeLinesCount,
                AxisTimeLabelsCount = trend.AxisTimeLabelsCount,

                AxisTimeLabelsFont = new FontInfo { Name = trend.AxisTimeLabelsFont.Name, Size = trend.AxisTimeLabelsFont.Size, Style = trend.AxisTimeLabelsFont.Style },
                AxisValueLabelsFont = new FontInfo { Name = trend.AxisValueLabelsFont.Name, Size = trend.AxisValueLabelsFont.Size, Style = trend.AxisValueLabelsFont.Style },

                GridLineStyle = trend.GridLineStyle,
                LightPenLineStyle = trend.LightPenLineStyle,
                AxisTimeOrientation = (int)trend.AxisTimeOrientation,
                AxisValueOrientation = (int)trend.AxisValueOrientation,
                AxisTimeFormatOne = TrendTimeFormatConverter.Default.ConvertToString(trend.AxisTimeFormatOne),
                AxisTimeFormatTwo = TrendTimeFormatConverter.Default.ConvertToString(trend.AxisTimeFormatTwo),
                AxisValueFormat = trend.AxisValueFormat,
                LightPenEnable = trend.LightPenEnable,
                LightPenZoom = trend.LightPenZoom,
                LightPenStyle = (int)trend.LightPenStyle,
                AxisValueLinesCount = trend.AxisValueLinesCount,
                AxisValueLabelsCount = trend.AxisValueLabelsCount,
                LimitMode = (Int32)trend.LimitMode,
                HiLimitValue = trend.HiLimitValue,
                LoLimitValue = trend.LoLimitValue,
                AxisTimeAlignment = trend.AxisTimeAlignment,

                AxisTimeIntervalsPerShift = trend.AxisTimeIntervalsPerShift,

                AxisTimeIntervalType = (int)trend.AxisTimeInterval.Type,
                AxisTimeIntervalValue = trend.AxisTimeInterval.Value,
                AxisTimeOffset = trend.AxisTimeOffset,

                ScrollbarSize = trend.ScrollbarSize,
                ScrollbarBackColor = trend.ScrollbarBackColor,
                ScrollbarButtonsColor = trend.ScrollbarButtonsColor,
                ScrollbarLineColor = trend.ScrollbarLineColor,
                ScrollbarShowResetButton = trend.ScrollbarShowResetButton,
                ScrollbarShowSmallScrollButton = trend.ScrollbarShowSmallScrollButton,
                ScrollbarPositionInside = trend.ScrollbarPositionInside,
                PenLegendDock = (Lib.PenLegendDockStyle)trend.PenLegendDock,

                TrendTitleMode = (Int32)trend.TrendTitleMode,
                TrendTitleFont = new FontInfo { Name = trend.TrendTitleFont.Name, Size = trend.TrendTitleFont.Size, Style = trend.TrendTitleFont.Style },
                TrendTitleColor = trend.TrendTitleColor,
                TrendTitleValue = trend.TrendTitleValue,
            };
        }

        /// <summary>
        /// Writes the web-side values back onto an existing trend. Id is not touched, so the trend
        /// keeps its identity. The two time formats, AxisTimeFormatOne and AxisTimeFormatTwo, go out as
        /// date and time patterns that TrendTimeFormatConverter cannot turn back, so they are not written back.
        /// </summary>
        public static void SetTrendInfo(Trend trend, TrendInfo trendInfo)
        {
            // The trend is changed in place, one property at a time. This method does no range
            // checking itself, so whatever the web side sent reaches the trend setters unchanged.
            trend.Name = trendInfo.Name;
            trend.PeriodRefresh = trendInfo.PeriodRefresh;
            trend.BackColor = trendInfo.BackColor;
            trend.GridColor = trendInfo.GridColor;
            trend.GridLineColor = trendInfo.GridLineColor;
            trend.AxisTimeLabelsColor = trendInfo.AxisTimeLabelsColor;
            trend.AxisValueLabelsColor = trendInfo.AxisValueLabelsColor;
            trend.GridFillingColor = trendInfo.GridFillingColor;
            trend.LightPenColor = trendInfo.LightPenColor;
            trend.LightPenZoomColor = trendInfo.LightPenZoomColor;
            trend.GridBorderWidth = trendInfo.GridBorderWidth;
            trend.GridLineWidth = trendInfo.GridLineWidth;
            trend.LightPenWidth = trendInfo.LightPenWidth;
            trend.AxisTimeLinesCount = trendInfo.AxisTimeLinesCount;
            trend.AxisTimeLabelsCount = trendInfo.AxisTimeLabelsCount;
            // Each font is rebuilt from the three fields Create stored. A null FontInfo throws
            // here, after the earlier properties were already assigned, which leaves the trend
            // partly updated.
            trend.AxisTimeLabelsFont = Ralvatix.Tools.FontHelper.CreateFont(trendInfo.AxisTimeLabelsFont.Name, trendInfo.AxisTimeLabelsFont.Size, trendInfo.AxisTimeLabelsFont.Style);
            trend.AxisValueLabelsFont = Ralvatix.Tools.FontHelper.CreateFont(trendInfo.AxisValueLabelsFont.Name, trendInfo.AxisValueLabelsFont.Size, trendInfo.AxisValueLabelsFont.Style);
            // The value format is a plain string and goes back exactly as it came.
            trend.AxisValueFormat = trendInfo.AxisValueFormat;
            trend.GridLineStyle = trendInfo.GridLineStyle;
            trend.LightPenLineStyle = trendInfo.LightPenLineStyle;
            // Casting an int to an enum never checks that the member exists. A number with no
            // matching member, e.g. 99, is stored as (AxisXOrientation)99 without an exception.
            // The same holds for every enum cast below.
            trend.AxisTimeOrientation = (AxisXOrientation)trendInfo.AxisTimeOrientation;
            trend.AxisValueOrientation = (AxisYOrientation)trendInfo.AxisValueOrientation;
            trend.LightPenEnable = trendInfo.LightPenEnable;
            trend.LightPenZoom = trendInfo.LightPenZoom;
            trend.LightPenStyle = (LightPenStyle)trendInfo.LightPenStyle;
            trend.AxisValueLinesCount = trendInfo.AxisValueLinesCount;
            trend.AxisValueLabelsCount = trendInfo.AxisValueLabelsCount;
            trend.LimitMode = (LimitMode)trendInfo.LimitMode;
            trend.HiLimitValue = trendInfo.HiLimitValue;
            trend.LoLimitValue = trendInfo.LoLimitValue;
            trend.AxisTimeAlignment = trendInfo.AxisTimeAlignment;
            trend.AxisTimeIntervalsPerShift = trendInfo.AxisTimeIntervalsPerShift;
            // The existing interval object is updated through its two members instead of being
            // replaced, mirroring how Create split it into a type number and a value.
            trend.AxisTimeInterval.Type = (DateTimeTools.DateTimeUnit)trendInfo.AxisTimeIntervalType;
            trend.AxisTimeInterval.Value = trendInfo.AxisTimeIntervalValue;
            trend.AxisTimeOffset = trendInfo.AxisTimeOffset;
            trend.ScrollbarSize = trendInfo.ScrollbarSize;
            trend.ScrollbarBackColor = trendInfo.ScrollbarBackColor;
            trend.ScrollbarButtonsColor = trendInfo.ScrollbarButtonsColor;
            trend.ScrollbarLineColor = trendInfo.ScrollbarLineColor;
            trend.ScrollbarShowResetButton = trendInfo.ScrollbarShowResetButton;
            trend.ScrollbarShowSmallScrollButton = trendInfo.ScrollbarShowSmallScrollButton;
            trend.ScrollbarPositionInside = trendInfo.ScrollbarPositionInside;
            // The cast back from the Lib dock style to the model enum relies on both types using
            // the same numbers.
            trend.PenLegendDock = (Ralvatix.ObjectModel.TimeSeriesAnalysis.Model.PenLegendDockStyle)trendInfo.PenLegendDock;
            trend.TrendTitleMode = (TrendTitleMode)trendInfo.TrendTitleMode;
            // Same font rebuild as above; a null TrendTitleFont throws before the title color and
            // text are assigned.
            trend.TrendTitleFont = Ralvatix.Tools.FontHelper.CreateFont(trendInfo.TrendTitleFont.Name, trendInfo.TrendTitleFont.Size, trendInfo.TrendTitleFont.Style);
            trend.TrendTitleColor = trendInfo.TrendTitleColor;
            trend.TrendTitleValue = trendInfo.TrendTitleValue;
        }
    } 
}
