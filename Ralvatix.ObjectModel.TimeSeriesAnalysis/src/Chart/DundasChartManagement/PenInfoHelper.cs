/*
 * Moves pen settings between Pen model objects and the flat PenInfo record in both directions.
 * Create builds a PenInfo: for a PenTrend it fills the full set, including point style, limits and
 * the binding path; for a PenAlarm it fills only the shared fields plus a dot radius; for any
 * other pen it returns null. SetPenInfo writes the shared fields to any pen and the trend fields
 * only when the pen is a PenTrend. Enums travel as int casts in both directions, so their numeric
 * values carry the meaning.
 */
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Model;
using Ralvatix.Tools;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.Chart.DundasChartManagement
{
    public static class PenInfoHelper
    {
        /// <summary>
        /// The Id is copied out here, but SetPenInfo never writes it back, so a pen keeps its own
        /// identity.
        /// </summary>
        public static PenInfo Create(Pen pen)
        {
            // PenTrend is tested first, so a pen that is also a PenAlarm would get the trend
            // shape.
            PenTrend penTrend = pen as PenTrend;

            if (penTrend != null)
            {
                // The coefficient is read through GetCoefficientValue, while SetPenInfo assigns
                // the Coefficient property directly. The label font is copied into a new FontInfo
                // by name, size and style.
                return new PenInfo
                {
                    Id = penTrend.Id,
                    Name = penTrend.Name,

                    VisibleNameValue = penTrend.VisibleNameValue,
                    VisibleNameMode = (int)penTrend.VisibleNameMode,

                    UnitValue = penTrend.UnitValue,
                    UseUnitMode = (int)penTrend.UseUnitMode,

                    Visible = penTrend.Visible,
                    FillingColor = penTrend.FillingColor,
                    LineColor = penTrend.LineColor,
                    LineWidth = penTrend.LineWidth,

                    DashStyle = penTrend.DashStyle,

                    CompleteChart = penTrend.CompleteChart,
                    Coefficient = penTrend.GetCoefficientValue(),

                    PointStyleShowValue = penTrend.PointStyle.ShowValue,
                    PointStyleShowDotes = penTrend.PointStyle.ShowDotes,
                    PointStyleFontLabel = new FontInfo
                    {
                        Name = penTrend.PointStyle.FontLabel.Name,
                        Size = penTrend.PointStyle.FontLabel.Size,
                        Style = penTrend.PointStyle.FontLabel.Style
                    },
                    PointStyleFontLabelColor = penTrend.PointStyle.FontLabelColor,
                    PointStyleRadius = penTrend.PointStyle.Radius,
                    PointStyleBadQualityColor = penTrend.PointStyle.BadQualityColor,
                    PointStyleGoodQualityColor = penTrend.PointStyle.GoodQualityColor,
                    PointStyleUncertainQualityColor = penTrend.PointStyle.UncertainQualityColor,

                    PenStyle = (int)penTrend.PenStyle,
                    ShowFilling = penTrend.ShowFilling,
                    LimitMode = (int)penTrend.LimitMode,
                    DrawingTimeDrawingStartMode = (int)penTrend.DrawingTime.DrawingStartMode,
                    DrawingTimeStartTime = penTrend.DrawingTime.StartTime,
                    VisibleLimits = penTrend.VisibleLimits,
                    HiLimitValue = penTrend.HiLimitValue,
                    LoLimitValue = penTrend.LoLimitValue,

                    PenBindBindingHintPath = penTrend.PenBind.Binding.HintPath
                };
            }
            else
            {
                PenAlarm penAlarm = pen as PenAlarm;

                if (penAlarm != null)
                {
                    // For alarms, dots are always flagged on and the radius comes from the alarm;
                    // all other PenInfo fields keep their default values.
                    return new PenInfo
                    {
                        Id = pen.Id,
                        Name = pen.Name,
                        Visible = pen.Visible,
                        VisibleNameValue = pen.VisibleNameValue,
                        VisibleNameMode = (int)pen.VisibleNameMode,
                        UnitValue = pen.UnitValue,
                        UseUnitMode = (int)pen.UseUnitMode,
                        PointStyleShowDotes = true,
                        PointStyleRadius = ((PenAlarm)pen).Radius,
                        DrawingTimeDrawingStartMode = (int)pen.DrawingTime.DrawingStartMode,
                        DrawingTimeStartTime = pen.DrawingTime.StartTime,

                        PenBindBindingHintPath = pen.PenBind?.Binding.HintPath,
                    };
                }

                // Pens that are neither trend nor alarm give null, which callers must handle.
                return null;
            }
        }

        /// <summary>
        /// The shared fields are written to every pen; penInfo and the pen's DrawingTime are
        /// dereferenced without checks.
        /// </summary>
        public static void SetPenInfo(Pen pen, PenInfo penInfo)
        {
            pen.Name = penInfo.Name;
            pen.Visible = penInfo.Visible;
            pen.VisibleNameValue = penInfo.VisibleNameValue;
            pen.VisibleNameMode = (ConstBindedValueMode)penInfo.VisibleNameMode;
            pen.UnitValue = penInfo.UnitValue;
            pen.UseUnitMode = (ConstBindedValueMode)penInfo.UseUnitMode;
            pen.DrawingTime.DrawingStartMode = (DrawingStartTimeMode)penInfo.DrawingTimeDrawingStartMode;
            pen.DrawingTime.StartTime = penInfo.DrawingTimeStartTime;

            PenTrend penTrend = pen as PenTrend;

            if (penTrend != null)
            {
                penTrend.FillingColor = penInfo.FillingColor;
                penTrend.LineColor = penInfo.LineColor;
                penTrend.LineWidth = penInfo.LineWidth;

                penTrend.DashStyle = penInfo.DashStyle;

                penTrend.CompleteChart = penInfo.CompleteChart;
                penTrend.Coefficient = penInfo.Coefficient;

                penTrend.PointStyle.ShowValue = penInfo.PointStyleShowValue;
                penTrend.PointStyle.ShowDotes = penInfo.PointStyleShowDotes;
                // The font is rebuilt from the stored name, size and style, so PointStyleFontLabel
                // must be set, as Create sets it for trends.
                penTrend.PointStyle.FontLabel = Ralvatix.Tools.FontHelper.CreateFont(
                    penInfo.PointStyleFontLabel.Name, penInfo.PointStyleFontLabel.Size, penInfo.PointStyleFontLabel.Style);
                penTrend.PointStyle.FontLabelColor = penInfo.PointStyleFontLabelColor;
                penTrend.PointStyle.Radius = penInfo.PointStyleRadius;
                penTrend.PointStyle.BadQualityColor = penInfo.PointStyleBadQualityColor;
                penTrend.PointStyle.GoodQualityColor = penInfo.PointStyleGoodQualityColor;
                penTrend.PointStyle.UncertainQualityColor = penInfo.PointStyleUncertainQualityColor;

                // The int values are cast back to enums with no range check, so an unknown number
                // becomes an undefined enum value.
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
