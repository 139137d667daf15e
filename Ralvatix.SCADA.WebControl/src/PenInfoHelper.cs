/*
 * Copies pen settings between Pen model objects and the flat PenInfo transfer object in both
 * directions. Create builds a PenInfo with either the full trend field set or a small alarm set,
 * depending on the runtime pen type. SetPenInfo writes the editable fields back onto an existing
 * pen. Enums travel as ints and are cast back on the way in. The label font travels as a FontInfo
 * of name, size and style and is rebuilt into a font object.
 */
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Model;
using Ralvatix.SCADA.WebControl.Lib;

namespace Ralvatix.SCADA.WebControl
{
	public static class PenInfoHelper
	{
		/// <summary>
		/// Создает PenInfo на основании <paramref name="pen"/> .
		/// </summary>
		public static PenInfo Create(Pen pen)
		{
			// A trend pen copies its whole line, fill, point-style, limit, drawing-time and
			// binding configuration.
			if (pen is PenTrend penTrend)
			{
				return new PenInfo
				{
					Id = penTrend.Id,
					Name = penTrend.Name,
					Visible = penTrend.Visible,

					FillingColor = penTrend.FillingColor,
					LineColor = penTrend.LineColor,
					LineWidth = penTrend.LineWidth,
					DashStyle = penTrend.DashStyle,
					CompleteChart = penTrend.CompleteChart,
					Coefficient = penTrend.Coefficient,
					PointStyleShowValue = penTrend.PointStyle.ShowValue,
					PointStyleShowDotes = penTrend.PointStyle.ShowDotes,
					PointStyleFontLabel = new FontInfo
					{
						Name = penTrend.PointStyle.FontLabel.Name,
						Size = penTrend.PointStyle.FontLabel.Size,
						Style = penTrend.PointStyle.FontLabel.Style,
					},
					PointStyleFontLabelColor = penTrend.PointStyle.FontLabelColor,
					PointStyleRadius = penTrend.PointStyle.Radius,
					PointStyleBadQualityColor = penTrend.PointStyle.BadQualityColor,
					PointStyleGoodQualityColor = penTrend.PointStyle.GoodQualityColor,
					PointStyleUncertainQualityColor = penTrend.PointStyle.UncertainQualityColor,
					PenStyle = (int)penTrend.PenStyle,
					ShowFilling = penTrend.ShowFilling,
					LimitMode = (int)penTrend.LimitMode,
					DrawingTimeDrawingStartMode = (int)pen.DrawingTime.DrawingStartMode,
					DrawingTimeStartTime = pen.DrawingTime.StartTime,
					VisibleLimits = penTrend.VisibleLimits,
					HiLimitValue = penTrend.HiLimitValue,
					LoLimitValue = penTrend.LoLimitValue,
					PenBindBindingHintPath = pen.PenBind.Binding.HintPath
					
				};
			}

			// An alarm pen carries only identity, visibility, marker radius, drawing time and
			// binding. ShowDotes is forced to true and every other field keeps its default.
			if (pen is PenAlarm)
			{
				return new PenInfo
				{
					Id = pen.Id,
					Name = pen.Name,
					Visible = pen.Visible,
					PointStyleShowDotes = true,
					PointStyleRadius = ((PenAlarm)pen).Radius,
					DrawingTimeDrawingStartMode = (int)pen.DrawingTime.DrawingStartMode,
					DrawingTimeStartTime = pen.DrawingTime.StartTime,
					PenBindBindingHintPath = pen.PenBind.Binding.HintPath
				};
			}

			// Any pen that is neither a trend pen nor an alarm pen yields null.
			return null;
		}

		/// <summary>
		/// Name, visibility and drawing time are applied to every pen, and the style fields only to
		/// a PenTrend. Id, the binding hint path and the alarm radius are not written back.
		/// </summary>
		public static void SetPenInfo(Pen pen, PenInfo penInfo)
		{
			pen.Name = penInfo.Name;
			pen.Visible = penInfo.Visible;
			// The stored ints are cast straight back to their enums, with no check that the number
			// is a defined member.
			pen.DrawingTime.DrawingStartMode = (DrawingStartTimeMode)penInfo.DrawingTimeDrawingStartMode;
			pen.DrawingTime.StartTime = penInfo.DrawingTimeStartTime;
			
			if (pen is PenTrend penTrend)
			{
				penTrend.FillingColor = penInfo.FillingColor;
				penTrend.LineColor = penInfo.LineColor;
				penTrend.LineWidth = penInfo.LineWidth;
				penTrend.DashStyle = penInfo.DashStyle;
				penTrend.CompleteChart = penInfo.CompleteChart;
				penTrend.Coefficient = penInfo.Coefficient;
				penTrend.PointStyle.ShowValue = penInfo.PointStyleShowValue;
				penTrend.PointStyle.ShowDotes = penInfo.PointStyleShowDotes;
				// PenInfo holds only the font's name, size and style, so the font object is
				// created anew here instead of being assigned.
				penTrend.PointStyle.FontLabel = Tools.FontHelper.CreateFont(
					penInfo.PointStyleFontLabel.Name,
					penInfo.PointStyleFontLabel.Size,
					penInfo.PointStyleFontLabel.Style);
				penTrend.PointStyle.FontLabelColor = penInfo.PointStyleFontLabelColor;
				penTrend.PointStyle.Radius = penInfo.PointStyleRadius;
				penTrend.PointStyle.BadQualityColor = penInfo.PointStyleBadQualityColor;
				penTrend.PointStyle.GoodQualityColor = penInfo.PointStyleGoodQualityColor;
				penTrend.PointStyle.UncertainQualityColor = penInfo.PointStyleUncertainQualityColor;
				penTrend.PenStyle = (PenStyle)penInfo.PenStyle;
				penTrend.ShowFilling = penInfo.ShowFilling;
				penTrend.LimitMode = (LimitMode)penInfo.LimitMode;
				penTrend.VisibleLimits = penInfo.VisibleLimits;
				penTrend.HiLimitValue = penInfo.HiLimitValue;
				penTrend.LoLimitValue = penInfo.LoLimitValue;
			}
		}
	}
}
