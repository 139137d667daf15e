/*
 * Turns a trend's display settings into a flat TrendInfo record and writes such a record back onto
 * a trend. Create reads the trend's properties into a new record, converting enums to ints and
 * fonts to FontInfo, and formatting the two time formats through the default
 * TrendTimeFormatConverter. SetTrendInfo goes the other way: it assigns the record's fields onto
 * an existing trend object, rebuilding fonts through FontHelper and casting ints back to enums.
 * The two methods share no state and do not check their arguments, so a null trend throws as soon
 * as it is read.
 */
using System;
using System.Drawing;
using Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Model;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Resources;
using Ralvatix.Tools;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.Chart.DundasChartManagement
{
    /// <summary>
    /// Copies chart settings between the trend model and the serializable TrendInfo record; the two
    /// directions must be kept in step field by field.
    /// </summary>
    public static class TrendHelper
    {
        /// <summary>
        /// Enum-typed settings are stored as ints and fonts as FontInfo so the record stays
        /// serializable. Null font properties on the trend throw here.
        /// </summary>
        public static TrendInfo Create(Ralvatix.ObjectModel.TimeSeriesAnalysis.Model.Trend trend)
        {
            // PenLegendDock is never set here, so it keeps its default value in the record.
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
                    AxisTimeLabelsFont =
                        new FontInfo
                            {
                                Name = trend.AxisTimeLabelsFont.Name,
                                Size = trend.AxisTimeLabelsFont.Size,
                                Style = trend.AxisTimeLabelsFont.Style
                            },
                    AxisValueLabelsFont =
                        new FontInfo
                            {
                                Name = trend.AxisValueLabelsFont.Name,
                                Size = trend.AxisValueLabelsFont.Size,
                                Style = trend.AxisValueLabelsFont.Style
                            },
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
                    LimitMode = (int)trend.LimitMode,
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
                    TrendTitleMode = (int)trend.TrendTitleMode,
                    TrendTitleFont =
                        new FontInfo
                            {
                                Name = trend.TrendTitleFont.Name,
                                Size = trend.TrendTitleFont.Size,
                                Style = trend.TrendTitleFont.Style
                            },
                    TrendTitleColor = trend.TrendTitleColor,
                    TrendTitleValue = trend.TrendTitleValue
                };
        }

        /// <summary>
        /// Writes a TrendInfo back onto an existing trend. Id is never copied, so the trend keeps
        /// its own identity.
        /// </summary>
        public static void SetTrendInfo(Ralvatix.ObjectModel.TimeSeriesAnalysis.Model.Trend trend, TrendInfo trendInfo)
        {
            // When the record comes from the TrendManager.TrendInfo getter, Name holds the result
            // of GetTrendName. That may be the bound value rather than the stored name, and this
            // line then writes it as the trend's plain name.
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
            // Fonts are rebuilt from name, size and style, so each assignment gives the trend a
            // new font object rather than sharing one with the record.
            trend.AxisTimeLabelsFont = FontHelper.CreateFont(trendInfo.AxisTimeLabelsFont.Name, trendInfo.AxisTimeLabelsFont.Size, trendInfo.AxisTimeLabelsFont.Style);
            trend.AxisValueLabelsFont = FontHelper.CreateFont(trendInfo.AxisValueLabelsFont.Name, trendInfo.AxisValueLabelsFont.Size, trendInfo.AxisValueLabelsFont.Style);
            // The time format strings are only written by Create; this direction leaves the
            // trend's time formats unchanged.
            trend.AxisValueFormat = trendInfo.AxisValueFormat;
            // These two line styles are assigned directly with no int cast in either direction, so
            // the record holds them in the same form the trend uses.
            trend.GridLineStyle = trendInfo.GridLineStyle;
            trend.LightPenLineStyle = trendInfo.LightPenLineStyle;
            // Integer values are cast straight back to the enums with no range check, so an
            // unknown number passes through as an undefined enum value.
            trend.AxisTimeOrientation = (AxisXOrientation)trendInfo.AxisTimeOrientation;
            trend.AxisValueOrientation = (AxisYOrientation)trendInfo.AxisValueOrientation;
            // TrendManager.SetLightPenEnable and SetLightPenZoom change these two flags one at a
            // time. Applying a whole record here overwrites both with whatever the record holds.
            trend.LightPenEnable = trendInfo.LightPenEnable;
            trend.LightPenZoom = trendInfo.LightPenZoom;
            trend.LightPenStyle = (LightPenStyle)trendInfo.LightPenStyle;
            trend.AxisValueLinesCount = trendInfo.AxisValueLinesCount;
            trend.AxisValueLabelsCount = trendInfo.AxisValueLabelsCount;
            // Only the trend-level limit mode is set here; per-pen limit modes are handled through
            // the pen methods in TrendManager.
            trend.LimitMode = (LimitMode)trendInfo.LimitMode;
            // The limits are written as given, high then low, with no check that low is below high
            // and no dependence on the mode set just above.
            trend.HiLimitValue = trendInfo.HiLimitValue;
            trend.LoLimitValue = trendInfo.LoLimitValue;
            trend.AxisTimeAlignment = trendInfo.AxisTimeAlignment;
            trend.AxisTimeIntervalsPerShift = trendInfo.AxisTimeIntervalsPerShift;
            // Assigns into the trend's existing interval object, so AxisTimeInterval must already
            // be non-null.
            trend.AxisTimeInterval.Type = (Tools.DateTimeTools.DateTimeUnit)trendInfo.AxisTimeIntervalType;
            // The interval is changed in place, so any holder of the same TimeInterval object sees
            // the new type and value. TrendManager.SetTimeWindow instead replaces the whole
            // object.
            trend.AxisTimeInterval.Value = trendInfo.AxisTimeIntervalValue;
            trend.AxisTimeOffset = trendInfo.AxisTimeOffset;
            // The scrollbar size, colours and flags are copied as plain values with no range check
            // on the size.
            trend.ScrollbarSize = trendInfo.ScrollbarSize;
            trend.ScrollbarBackColor = trendInfo.ScrollbarBackColor;
            trend.ScrollbarButtonsColor = trendInfo.ScrollbarButtonsColor;
            trend.ScrollbarLineColor = trendInfo.ScrollbarLineColor;
            trend.ScrollbarShowResetButton = trendInfo.ScrollbarShowResetButton;
            trend.ScrollbarShowSmallScrollButton = trendInfo.ScrollbarShowSmallScrollButton;
            trend.ScrollbarPositionInside = trendInfo.ScrollbarPositionInside;
            // Same unchecked int-to-enum cast as the orientations, so an out-of-range title mode
            // reaches the trend as is.
            trend.TrendTitleMode = (TrendTitleMode)trendInfo.TrendTitleMode;
            // This is the third font rebuilt from name, size and style, so a null TrendTitleFont
            // in the record throws here after the earlier fields have already been written.
            trend.TrendTitleFont = FontHelper.CreateFont(trendInfo.TrendTitleFont.Name, trendInfo.TrendTitleFont.Size, trendInfo.TrendTitleFont.Style);
            trend.TrendTitleColor = trendInfo.TrendTitleColor;
            // PenLegendDock is not read back here, so whatever the record holds for it has no
            // effect on the trend.
            trend.TrendTitleValue = trendInfo.TrendTitleValue;
        }
    }
}
