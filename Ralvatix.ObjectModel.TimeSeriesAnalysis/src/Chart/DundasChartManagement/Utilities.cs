/*
 * Helpers for the chart code: mapping a System.Drawing dash style onto the chart's own dash style,
 * and building a Font from a FontInfo through FontHelper.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using Ralvatix.Tools;
using Dundas.Charting.WinControl;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.Chart.DundasChartManagement
{
    internal static class Utilities
    {
        public static ChartDashStyle ConvertToDashStyle(DashStyle dashStyle)
        {
            switch(dashStyle)
            {
                case DashStyle.Solid:
                    return ChartDashStyle.Solid;
                case DashStyle.Dot:
                    return ChartDashStyle.Dot;
                case DashStyle.DashDotDot:
                    return ChartDashStyle.DashDotDot;
                case DashStyle.DashDot:
                    return ChartDashStyle.DashDot;
                case DashStyle.Dash:
                    return ChartDashStyle.Dash;
                // Custom has no chart equivalent and maps to NotSet. Any other value not listed
                // throws ArgumentException, which also propagates out of
                // SeriesHelper.FillingSeries.
                case DashStyle.Custom:
                    return ChartDashStyle.NotSet;
                default:
                    throw new ArgumentException("Такое значение не поддерживается");
            }
        }

        public static Font CreateFontByFontInfo(FontInfo fontInfo)
        {
            return FontHelper.CreateFont(fontInfo.Name, fontInfo.Size,fontInfo.Style);
        }
    }
}
