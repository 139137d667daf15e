/*
 * Converts chart pens to flat PenInfo objects and back. Create picks the fields by the pen's
 * runtime type and turns the model's enums into ints, and SetPenInfo writes most of the same
 * fields back onto an existing pen. Both methods share one set of PenInfo field names, so a field
 * added to one side needs a matching change in the other.
 */
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Model;
using Ralvatix.SCADA.WebControl.Lib;
using Ralvatix.Tools;
using DrawingStartTimeMode = Ralvatix.ObjectModel.TimeSeriesAnalysis.Model.DrawingStartTimeMode;
using PenStyle = Ralvatix.ObjectModel.TimeSeriesAnalysis.Model.PenStyle;
using LimitMode = Ralvatix.ObjectModel.TimeSeriesAnalysis.Model.LimitMode;

namespace Ralvatix.SCADA.WebControl.Process
{
    public static class PenInfoHelper
    {
        /// <summary>
        /// Only PenTrend and PenAlarm are converted; any other pen type returns null.
        /// </summary>
        public static PenInfo Create(Pen pen)
        {
            // A null pen fails both type tests and reaches the final null return, so Create never
            // throws for it.
            PenTrend penTrend = pen as PenTrend;
            if (penTrend != null)
            {
                // Enums are sent as ints so the info object does not depend on the model's enum
                // types; SetPenInfo casts them back.
                return new PenInfo
                       {
                           Id = penTrend.Id,
                           Name = penTrend.Name,
                           Visible = penTrend.Visible,
                           VisibleNameValue = penTrend.VisibleNameValue,
                           VisibleNameMode = (int)penTrend.VisibleNameMode,
                           UnitValue = penTrend.UnitValue,
                           UseUnitMode = (int)penTrend.UseUnitMode,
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

                           DrawingTimeDrawingStartMode = (int)penTrend.DrawingTime.DrawingStartMode,
                           DrawingTimeStartTime = penTrend.DrawingTime.StartTime,

                           VisibleLimits = penTrend.VisibleLimits,
                           HiLimitValue = penTrend.HiLimitValue,
                           LoLimitValue = penTrend.LoLimitValue,

                           PenBindBindingHintPath = penTrend.PenBind.Binding.HintPath
                       };
            }
            else if (pen is PenAlarm)
            {
                // Alarm pens fill only the common fields plus a dot radius, with
                // PointStyleShowDotes fixed to true; every trend-only field, such as the colours,
                // line width, filling and limits, keeps whatever default PenInfo gives it.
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

                           PenBindBindingHintPath = pen.PenBind.Binding.HintPath
                       };
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Changes the given pen in place rather than building a new one. Id and
        /// PenBindBindingHintPath are read by Create but never written here, so the target pen
        /// keeps its own identity and binding. A null pen or null info fails at the first
        /// assignment.
        /// </summary>
        public static void SetPenInfo(Pen pen, PenInfo penInfo)
        {
            //Общие поля
            pen.Name = penInfo.Name;
            // Every common field is overwritten with no check, so an info object left at its
            // defaults resets these values on the pen.
            pen.Visible = penInfo.Visible;
            pen.VisibleNameValue = penInfo.VisibleNameValue;
            // The int values are cast back without a range check, so values the enum doesn't
            // define are stored as they are.
            pen.VisibleNameMode = (ConstBindedValueMode) penInfo.VisibleNameMode;
            pen.UnitValue = penInfo.UnitValue;
            pen.UseUnitMode = (ConstBindedValueMode) penInfo.UseUnitMode;

            // Both values go into the pen's existing DrawingTime object, which therefore must not
            // be null.
            pen.DrawingTime.DrawingStartMode = (DrawingStartTimeMode) penInfo.DrawingTimeDrawingStartMode;
            pen.DrawingTime.StartTime = penInfo.DrawingTimeStartTime;

            //Поля, характерные для тренда
            if (pen is PenTrend)
            {
                // Reached only for trend pens; any other pen, including a PenAlarm, gets only the
                // common fields above, so an alarm pen's radius sent in PointStyleRadius is not
                // applied.
                PenTrend penTrend = (PenTrend)pen;

                penTrend.FillingColor = penInfo.FillingColor;
                penTrend.LineColor = penInfo.LineColor;
                penTrend.LineWidth = penInfo.LineWidth;
                penTrend.DashStyle = penInfo.DashStyle;
                penTrend.CompleteChart = penInfo.CompleteChart;
                penTrend.Coefficient = penInfo.Coefficient;

                // The point style flags and colours are set on the pen's existing PointStyle
                // object, while its label font is replaced by a newly built one.
                penTrend.PointStyle.ShowValue = penInfo.PointStyleShowValue;
                penTrend.PointStyle.ShowDotes = penInfo.PointStyleShowDotes;
                // A new font is created from the name, size and style, so PointStyleFontLabel must
                // not be null here.
                penTrend.PointStyle.FontLabel = FontHelper.CreateFont(penInfo.PointStyleFontLabel.Name, penInfo.PointStyleFontLabel.Size, penInfo.PointStyleFontLabel.Style);
                penTrend.PointStyle.FontLabelColor = penInfo.PointStyleFontLabelColor;
                penTrend.PointStyle.Radius = penInfo.PointStyleRadius;
                penTrend.PointStyle.BadQualityColor = penInfo.PointStyleBadQualityColor;
                penTrend.PointStyle.GoodQualityColor = penInfo.PointStyleGoodQualityColor;
                penTrend.PointStyle.UncertainQualityColor = penInfo.PointStyleUncertainQualityColor;

                // PenStyle and LimitMode arrive as ints, mirroring the casts in Create, so a value
                // sent by Create comes back as the same enum member.
                penTrend.PenStyle = (PenStyle)penInfo.PenStyle;
                penTrend.ShowFilling = penInfo.ShowFilling;
                penTrend.LimitMode = (LimitMode)penInfo.LimitMode;
                
                // VisibleLimits and the two limit values are copied as given, alongside the
                // LimitMode set above.
                penTrend.VisibleLimits = penInfo.VisibleLimits;
                penTrend.HiLimitValue = penInfo.HiLimitValue;
                penTrend.LoLimitValue = penInfo.LoLimitValue;
            }
        }
    }
}
