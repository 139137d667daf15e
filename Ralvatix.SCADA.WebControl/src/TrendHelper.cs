/*
 * Converts trend chart settings between the model's Trend and the TrendInfo object sent to the web
 * client. Create builds a new TrendInfo from a Trend. SetTrendInfo copies a TrendInfo back onto a
 * Trend the caller already holds. Going out, the font objects become name, size and style records,
 * enums become ints, the two time formats become strings through the trend time format converter,
 * and the time interval is split into a type and a value. Coming back, each of these steps is
 * reversed field by field.
 */
using Ralvatix.ObjectModel.HistoricalService.Primitives;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Model;
using Ralvatix.SCADA.WebControl.Lib;
using System;

namespace Ralvatix.SCADA.WebControl
{
	/// <summary>
	/// Maps trend chart settings to and from TrendInfo for the web view.
	/// </summary>
	public static class TrendHelper
	{
		/// <summary>
		/// Fonts become FontInfo and enums become ints so the result holds no System.Drawing fonts
		/// or model enums.
		/// </summary>
		public static TrendInfo Create(Trend trend)
		{
			// Every font on the trend is read for its name, size and style, so a Trend with a null
			// font property throws NullReferenceException while this object is being built. The
			// same happens with a null trend.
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
				AxisTimeLabelsFont = new FontInfo
				{
					Name = trend.AxisTimeLabelsFont.Name,
					Size = trend.AxisTimeLabelsFont.Size,
					Style = trend.AxisTimeLabelsFont.Style,
				},
				AxisValueLabelsFont = new FontInfo
				{
					Name = trend.AxisValueLabelsFont.Name,
					Size = trend.AxisValueLabelsFont.Size,
					Style = trend.AxisValueLabelsFont.Style,
				},
				GridLineStyle = trend.GridLineStyle,
				LightPenLineStyle = trend.LightPenLineStyle,
				AxisTimeOrientation = (int)trend.AxisTimeOrientation,
				AxisValueOrientation = (int)trend.AxisValueOrientation,
				AxisTimeFormatOne = CommonTrend.TrendTimeFormatConverter.Default.ConvertToString(trend.AxisTimeFormatOne),
				AxisTimeFormatTwo = CommonTrend.TrendTimeFormatConverter.Default.ConvertToString(trend.AxisTimeFormatTwo),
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
				PenLegendDock = trend.PenLegendDock,
				TrendTitleMode = (int)trend.TrendTitleMode,
				TrendTitleFont = new FontInfo
				{
					Name = trend.TrendTitleFont.Name,
					Size = trend.TrendTitleFont.Size,
					Style = trend.TrendTitleFont.Style,
				},
				TrendTitleColor = trend.TrendTitleColor,
				TrendTitleValue = trend.TrendTitleValue
			};
		}

		/// <summary>
		/// Writes client settings onto an existing trend; Id and the time formats are left
		/// unchanged.
		/// </summary>
		public static void SetTrendInfo(Trend trend, TrendInfo trendInfo)
		{
			// Neither argument is checked, so a null trendInfo throws on this first assignment.
			// Widths, counts and limits are copied as given, with no range checks at this point.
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
			// The assignments run in order and are not rolled back. If a later step throws, such
			// as a font rebuild, the fields written before it stay changed on the trend.
			trend.AxisTimeLabelsCount = trendInfo.AxisTimeLabelsCount;
			// Each font is rebuilt from name, size and style, so a null FontInfo here throws.
			trend.AxisTimeLabelsFont = Tools.FontHelper.CreateFont(
				trendInfo.AxisTimeLabelsFont.Name,
				trendInfo.AxisTimeLabelsFont.Size,
				trendInfo.AxisTimeLabelsFont.Style);
			// This follows the same name, size and style rebuild as the time labels font above.
			trend.AxisValueLabelsFont = Tools.FontHelper.CreateFont(
				trendInfo.AxisValueLabelsFont.Name,
				trendInfo.AxisValueLabelsFont.Size,
				trendInfo.AxisValueLabelsFont.Style);
			// Only the value axis format is copied back. It is stored as the raw string, with no
			// parsing or validation.
			trend.AxisValueFormat = trendInfo.AxisValueFormat;
			trend.GridLineStyle = trendInfo.GridLineStyle;
			trend.LightPenLineStyle = trendInfo.LightPenLineStyle;
			// Every enum is cast from int without a range check; an unknown value is stored as is.
			trend.AxisTimeOrientation = (AxisXOrientation)trendInfo.AxisTimeOrientation;
			// The time axis orientation uses the X orientation type and the value axis uses the Y
			// orientation type, mirroring the two int casts in Create.
			trend.AxisValueOrientation = (AxisYOrientation)trendInfo.AxisValueOrientation;
			trend.LightPenEnable = trendInfo.LightPenEnable;
			trend.LightPenZoom = trendInfo.LightPenZoom;
			trend.LightPenStyle = (LightPenStyle)trendInfo.LightPenStyle;
			trend.AxisValueLinesCount = trendInfo.AxisValueLinesCount;
			trend.AxisValueLabelsCount = trendInfo.AxisValueLabelsCount;
			// The limit mode and both limit values are copied on their own. Nothing here checks
			// that HiLimitValue is above LoLimitValue, or that the mode uses the limits at all.
			trend.LimitMode = (LimitMode)trendInfo.LimitMode;
			trend.HiLimitValue = trendInfo.HiLimitValue;
			trend.LoLimitValue = trendInfo.LoLimitValue;
			trend.AxisTimeAlignment = trendInfo.AxisTimeAlignment;
			trend.AxisTimeIntervalsPerShift = trendInfo.AxisTimeIntervalsPerShift;
			// The interval is changed in place rather than replaced, so other holders of the same
			// object see the change.
			trend.AxisTimeInterval.Type = (Tools.DateTimeTools.DateTimeUnit)trendInfo.AxisTimeIntervalType;
			// Together with the Type line above, this rebuilds the interval that Create split into
			// AxisTimeIntervalType and AxisTimeIntervalValue. For example, a type of 2 and a value
			// of 5 are written back as unit 2 with a count of 5.
			trend.AxisTimeInterval.Value = trendInfo.AxisTimeIntervalValue;
			trend.AxisTimeOffset = trendInfo.AxisTimeOffset;
			trend.ScrollbarSize = trendInfo.ScrollbarSize;
			trend.ScrollbarBackColor = trendInfo.ScrollbarBackColor;
			trend.ScrollbarButtonsColor = trendInfo.ScrollbarButtonsColor;
			trend.ScrollbarLineColor = trendInfo.ScrollbarLineColor;
			trend.ScrollbarShowResetButton = trendInfo.ScrollbarShowResetButton;
			trend.ScrollbarShowSmallScrollButton = trendInfo.ScrollbarShowSmallScrollButton;
			trend.ScrollbarPositionInside = trendInfo.ScrollbarPositionInside;
			trend.PenLegendDock = trendInfo.PenLegendDock;
            trend.TrendTitleMode = (TrendTitleMode)trendInfo.TrendTitleMode;
			// A null TrendTitleFont throws here, after almost every other setting has already been
			// written. This leaves the trend partly updated.
			trend.TrendTitleFont = Tools.FontHelper.CreateFont(
				trendInfo.TrendTitleFont.Name,
				trendInfo.TrendTitleFont.Size,
				trendInfo.TrendTitleFont.Style);
			trend.TrendTitleColor = trendInfo.TrendTitleColor;
			// The title text is written last and copied unchanged, whatever TrendTitleMode was set
			// to above.
			trend.TrendTitleValue = trendInfo.TrendTitleValue;
		}
	}
}
