/*
 * Static helpers that copy a trend's appearance settings from a TrendInfo onto a Dundas ChartArea:
 * its four main axes, X sub-axes, cursors and scroll bars. The helpers keep no state, so each call
 * simply overwrites the properties it touches. The label builders read the axis's current view
 * range first. They must therefore run after the view minimum and maximum are settled, and again
 * after a zoom or scroll changes them. Positions on the time axes are read as OLE Automation dates
 * through DateTime.FromOADate.
 */
using System;
using System.Drawing;
using System.Linq;
using Dundas.Charting.WebControl;
using Ralvatix.SCADA.WebControl.Lib;

namespace Ralvatix.SCADA.WebControl.Site.Code
{
    public static class ChartAreaHelper
    {
        /// <summary>
        /// Axis lines take the same color and width as the chart-area border and are always drawn
        /// solid, whatever the trend's grid line style is.
        /// </summary>
        public static void UpdateAxisBorder(Axis axis, TrendInfo trendInfo)
        {
            axis.LineColor = trendInfo.GridColor;
            axis.LineWidth = trendInfo.GridBorderWidth;
            axis.LineStyle = ChartDashStyle.Solid;
        }

        /// <summary>
        /// Turns on the major grid with the trend's grid color, width and dash style. It then picks
        /// the label font and color by axis kind: X and X2 get the time-label settings, and every
        /// other axis gets the value-label settings.
        /// </summary>
        private static void UpdateGridLines(Axis axis, TrendInfo trendInfo)
        {
            axis.MajorGrid.Enabled = true;
            axis.MajorGrid.LineColor = trendInfo.GridLineColor;
            axis.MajorGrid.LineWidth = trendInfo.GridLineWidth;

		    if (axis.Type == AxisName.X || axis.Type == AxisName.X2)
		    {
                axis.LabelStyle.Font = FontHelper.CreateFont(
                    trendInfo.AxisTimeLabelsFont.Name, trendInfo.AxisTimeLabelsFont.Size, trendInfo.AxisTimeLabelsFont.Style);
                axis.LabelStyle.FontColor = trendInfo.AxisTimeLabelsColor;
		    }
		    else
		    {
                axis.LabelStyle.Font = FontHelper.CreateFont(
                    trendInfo.AxisValueLabelsFont.Name, trendInfo.AxisValueLabelsFont.Size, trendInfo.AxisValueLabelsFont.Style);
                axis.LabelStyle.FontColor = trendInfo.AxisValueLabelsColor;
		    }

		    axis.MajorGrid.LineWidth = trendInfo.GridLineWidth;
            axis.MajorGrid.LineColor = trendInfo.GridLineColor;
            axis.MajorGrid.LineStyle = Utilities.ConvertToDashStyle(trendInfo.GridLineStyle);
        }

        /// <summary>
        /// AxisTimeOrientation is tested as a bit set of AxisXOrientation flags. The Bottom bit
        /// enables AxisX and the Top bit enables AxisX2, so a value holding both bits shows time on
        /// both edges. perenniallyEnable forces both axes on regardless of the flags.
        /// </summary>
        public static void UpdateTimeAxisEnable(ChartArea chartArea, TrendInfo trendInfo, bool perenniallyEnable)
        {
            int axisTimeOrientation = trendInfo.AxisTimeOrientation;
            if ((axisTimeOrientation & (int)AxisXOrientation.Bottom) == (int)AxisXOrientation.Bottom || perenniallyEnable)
            {
                chartArea.AxisX.Enabled = AxisEnabled.True;
            }
            else
            {
                chartArea.AxisX.Enabled = AxisEnabled.False;
            }

            if ((axisTimeOrientation & (int)AxisXOrientation.Top) == (int)AxisXOrientation.Top || perenniallyEnable)
            {
                chartArea.AxisX2.Enabled = AxisEnabled.True;
            }
            else
            {
                chartArea.AxisX2.Enabled = AxisEnabled.False;
            }
        }

        /// <summary>
        /// Same bit test as UpdateTimeAxisEnable, applied to AxisValueOrientation: Left drives
        /// AxisY, Right drives AxisY2, and perenniallyEnable turns both on.
        /// </summary>
        public static void UpdateValueAxisEnable(ChartArea chartArea, TrendInfo trendInfo, bool perenniallyEnable)
        {
            int axisValueOrientation = trendInfo.AxisValueOrientation;
            if ((axisValueOrientation & (int)AxisYOrientation.Left) == (int)AxisYOrientation.Left || perenniallyEnable)
            {
                chartArea.AxisY.Enabled = AxisEnabled.True;
            }
            else
            {
                chartArea.AxisY.Enabled = AxisEnabled.False;
            }

            if ((axisValueOrientation & (int)AxisYOrientation.Right) == (int)AxisYOrientation.Right || perenniallyEnable)
            {
                chartArea.AxisY2.Enabled = AxisEnabled.True;
            }
            else
            {
                chartArea.AxisY2.Enabled = AxisEnabled.False;
            }
        }

        /// <summary>
        /// Returns the first SubAxis under AxisX whose name equals the series' XSubAxisName,
        /// skipping entries that are not SubAxis. When no name matches, the primary AxisX is
        /// returned, so callers always get an axis.
        /// </summary>
        private static Axis GetAxis(ChartArea chartArea, Series series)
        {
            Axis resultAxis = null;

            foreach (var axis in chartArea.AxisX.SubAxes)
            {
                var subAxis = axis as SubAxis;
                if (subAxis != null && subAxis.Name == series.XSubAxisName)
                {
                    resultAxis = subAxis;
                    break;
                }
            }

            return resultAxis ?? chartArea.AxisX;
        }

        /// <summary>
        /// Rebuilds the time labels for the current view. Grid lines split the range into
        /// AxisTimeLinesCount + 1 equal intervals. AxisTimeLabelsCount + 2 custom labels are
        /// placed, each one label step wide and centred so that the first sits on the view minimum
        /// and the last on the view maximum.
        /// </summary>
        public static void UpdateCustomLabels(Axis axis, TrendInfo trendInfo)
        {
            // Without clearing, labels from an earlier view range would remain next to the new
            // ones, because Add only appends.
            axis.CustomLabels.Clear();

            double minimum = axis.View.GetViewMinimum();
            double maximum = axis.View.GetViewMaximum();

            axis.View.SmallScrollMinSize = axis.View.Size / 10;

            // Joins the two formats with a line break, matching the two-line text that
            // GetTimeLabelText builds for each custom label.
            axis.LabelStyle.Format = trendInfo.AxisTimeFormatOne + "\n" + trendInfo.AxisTimeFormatTwo;

            // Example: a view from 0 to 10 with AxisTimeLinesCount 4 gives an interval of 10 / 5 =
            // 2. The Number interval type keeps this as plain axis units rather than a calendar
            // unit.
            axis.Interval = (maximum - minimum) / (trendInfo.AxisTimeLinesCount + 1);
            axis.IntervalType = DateTimeIntervalType.Number;

            axis.MajorGrid.Interval = axis.Interval;
            axis.MajorGrid.IntervalType = axis.IntervalType;

            double labelIntervalStep = (maximum - minimum) / (trendInfo.AxisTimeLabelsCount + 1);
            double halfIntervalStep = labelIntervalStep / 2;

            // Example: view 0 to 10 with AxisTimeLabelsCount 4 gives step 2, half step 1 and six
            // labels. Label 0 spans -1..1 (centre 0) and label 5 spans 9..11 (centre 10), so the
            // outer labels reach half a step past the view edges.
            int totalNumberOfLabels = trendInfo.AxisTimeLabelsCount + 2; 
            for (int labelIndex = 0; labelIndex < totalNumberOfLabels; labelIndex++)
            {
                double fromPosition = minimum + (labelIndex * labelIntervalStep) - halfIntervalStep;
                double toPosition = fromPosition + labelIntervalStep;

                // FromOADate yields an unspecified kind, which ToLocalTime treats as UTC. Axis
                // values are therefore taken as UTC and shown in the server's local time.
                DateTime labelTimePoint = DateTime.FromOADate((toPosition + fromPosition) / 2).ToLocalTime();
                string labelText = GetTimeLabelText(trendInfo, labelTimePoint);

                axis.CustomLabels.Add(fromPosition, toPosition, labelText, 0, LabelMark.Box, GridTick.TickMark);
            }
        }
        
        /// <summary>
        /// Formats the time with AxisTimeFormatOne and AxisTimeFormatTwo on two lines. The line
        /// break is added only when both formats are set, an empty format is skipped, and with
        /// neither set the result is an empty string.
        /// </summary>
        private static string GetTimeLabelText(TrendInfo trendInfo, DateTime time)
        {
            string labelText = string.Empty;
            if (!string.IsNullOrEmpty(trendInfo.AxisTimeFormatOne))
            {
                labelText = time.ToString(trendInfo.AxisTimeFormatOne);
            }

            if (!string.IsNullOrEmpty(trendInfo.AxisTimeFormatOne) && !string.IsNullOrEmpty(trendInfo.AxisTimeFormatTwo))
            {
                labelText += "\n";
            }

            if (!string.IsNullOrEmpty(trendInfo.AxisTimeFormatTwo))
            {
                labelText += time.ToString(trendInfo.AxisTimeFormatTwo);
            }

            return labelText;
        }

        public static void SetLightPenStyle(Cursor cursor, TrendInfo trendInfo)
        {
            cursor.LineColor = trendInfo.LightPenColor;
            cursor.LineWidth = trendInfo.LightPenWidth;
            cursor.LineStyle = Utilities.ConvertToDashStyle(trendInfo.LightPenLineStyle);
        }

        /// <summary>
        /// Sets the plot background and draws the border in the grid color. Scroll bars are styled
        /// on AxisX and AxisY only; the X2 and Y2 scroll bars are left as they are.
        /// </summary>
        public static void UpdateChartProperties(ChartArea chartArea, TrendInfo trendInfo)
        {
            chartArea.BackColor = trendInfo.GridFillingColor;
            chartArea.BorderColor = trendInfo.GridColor;
            chartArea.BorderWidth = trendInfo.GridBorderWidth;

            SetScrollbarProperties(chartArea.AxisX.ScrollBar, trendInfo);
            SetScrollbarProperties(chartArea.AxisY.ScrollBar, trendInfo);
        }

        /// <summary>
        /// The button flags are OR-ed together from the two trend switches; with both switches off,
        /// no flag bit is set.
        /// </summary>
        private static void SetScrollbarProperties(AxisScrollBar scrollBar, TrendInfo trendInfo)
        {
            scrollBar.Size = trendInfo.ScrollbarSize;
            scrollBar.BackColor = trendInfo.ScrollbarBackColor;
            scrollBar.ButtonColor = trendInfo.ScrollbarButtonsColor;
            scrollBar.LineColor = trendInfo.ScrollbarLineColor;

            int buttonValue = 0;
            if (trendInfo.ScrollbarShowResetButton)
            {
                buttonValue |= (int)ScrollBarButtonStyle.ResetZoom;
            }

            if (trendInfo.ScrollbarShowSmallScrollButton)
            {
                buttonValue |= (int)ScrollBarButtonStyle.SmallScroll;
            }

            scrollBar.Buttons = (ScrollBarButtonStyle)buttonValue;
            
            scrollBar.PositionInside = trendInfo.ScrollbarPositionInside;
        }

        /// <summary>
        /// The area border and all four main axis lines share GridColor and GridBorderWidth, so
        /// frame and axes form one outline.
        /// </summary>
        public static void UpdateBorder(ChartArea chartArea, TrendInfo trendInfo)
        {
            chartArea.BorderColor = trendInfo.GridColor;
            chartArea.BorderWidth = trendInfo.GridBorderWidth;

            UpdateAxisBorder(chartArea.AxisX, trendInfo);
            UpdateAxisBorder(chartArea.AxisX2, trendInfo);
            UpdateAxisBorder(chartArea.AxisY, trendInfo);
            UpdateAxisBorder(chartArea.AxisY2, trendInfo);
        }

        public static void UpdateGridLines(ChartArea chartArea, TrendInfo trendInfo)
        {
            UpdateGridLines(chartArea.AxisY, trendInfo);
            UpdateGridLines(chartArea.AxisY2, trendInfo);

            UpdateGridLines(chartArea.AxisX, trendInfo);
            UpdateGridLines(chartArea.AxisX2, trendInfo);
        }

        /// <summary>
        /// Maps a position on the primary X axis to a time on the series' own X axis. The
        /// position's fraction across the AxisX view is applied to the view range of the axis that
        /// GetAxis returns. Example: an AxisX view of 100..200 and position 150 give 0.5; a
        /// sub-axis view of 40000..40002 then yields 40001. With no matching sub-axis, both ranges
        /// are the same, so the value maps to itself.
        /// </summary>
        public static DateTime GetTimeFromAxis(ChartArea chartArea, Series series, double position)
        {
            Axis axis = GetAxis(chartArea, series);
            //переводим в координаты диаграммы
            double xPosInDiagramCoord = position - chartArea.AxisX.View.GetViewMinimum();
            double pixSizeInDiagramCoord = (chartArea.AxisX.View.GetViewMaximum() - chartArea.AxisX.View.GetViewMinimum());
            //относительная позиция на графике, 0 - левая граница, 1 - правая граница
            double pos = xPosInDiagramCoord / pixSizeInDiagramCoord;
            //переводим в координаты оси относительной позиции указателя на глафике
            double axisMin = axis.View.GetViewMinimum();
            double axisInterval = axis.View.GetViewMaximum() - axisMin;
            axisInterval *= pos;
            // The kind is only labelled UTC, with no conversion, consistent with
            // UpdateCustomLabels treating the same values as UTC.
            return DateTime.SpecifyKind(DateTime.FromOADate(axisMin + axisInterval), DateTimeKind.Utc);
        }

        /// <summary>
        /// Clears any pending selection on both cursors. With LightPenZoom on, X selections are
        /// painted in LightPenZoomColor, and Y selections too unless the style is Line. With it
        /// off, selection colors are cleared and every zoomed axis view is reset. Cursor lines are
        /// hidden in every case, and both cursors accept user input only when zooming is on.
        /// </summary>
        public static void SetZoomLightPenProps(ChartArea chartArea, TrendInfo trendInfo)
        {
            chartArea.CursorX.SelectionStart = double.NaN;
            chartArea.CursorX.SelectionEnd = double.NaN;
            chartArea.CursorY.SelectionStart = double.NaN;
            chartArea.CursorY.SelectionEnd = double.NaN;

            if (trendInfo.LightPenZoom)
            {
                chartArea.CursorX.SelectionColor = trendInfo.LightPenZoomColor;
                chartArea.CursorY.SelectionColor = trendInfo.LightPenStyle != (int)LightPenStyle.Line
                    ? trendInfo.LightPenZoomColor
                    : Color.Empty;
                if (trendInfo.LightPenStyle == (int)LightPenStyle.Line)
                {
                    chartArea.CursorY.SelectionColor = Color.Empty;
                    chartArea.CursorY.SelectionStart = double.NaN;
                    chartArea.CursorY.SelectionEnd = double.NaN;
                }
            }
            else
            {
                chartArea.CursorX.SelectionColor = Color.Empty;
                chartArea.CursorY.SelectionColor = Color.Empty;

                // Only axes whose view is currently zoomed are reset.
                var zoomedAxes = chartArea.Axes.Where(axis => axis.View.IsZoomed);
                foreach (var axis in zoomedAxes)
                {
                    axis.View.ZoomReset(0);
                }
            }

            // An empty color and zero width hide the cursor lines themselves, leaving only the
            // selection band.
            chartArea.CursorX.LineColor = Color.Empty;
            chartArea.CursorX.LineWidth = 0;
            chartArea.CursorY.LineColor = Color.Empty;
            chartArea.CursorY.LineWidth = 0;

            var cursorXEnabled = trendInfo.LightPenZoom;
            var cursorYEnabled = trendInfo.LightPenZoom;

            // X selection is always allowed, while Y selection is allowed only for styles other
            // than Line, which also clears the Y cursor position.
            if (trendInfo.LightPenStyle != (int)LightPenStyle.Line)
            {
                chartArea.CursorY.UserSelection = true;
            }
            else
            {
                chartArea.CursorY.UserSelection = false;
                chartArea.CursorY.Position = double.NaN;
            }

            chartArea.CursorX.UserSelection = true;
            chartArea.CursorX.UserEnabled = cursorXEnabled;
            chartArea.CursorY.UserEnabled = cursorYEnabled;
        }

        public static void SetXLightPenStyle(ChartArea chartArea)
        {

        }

        public static void LinkLightPenToAxis(ChartArea chartArea)
        {

        }

        /// <summary>
        /// Switches both cursors off and sets their positions to NaN, so no cursor position
        /// remains.
        /// </summary>
        public static void DisableLightPen(ChartArea chartArea)
        {
            chartArea.CursorX.UserEnabled = false;
            chartArea.CursorX.UserSelection = false;
            chartArea.CursorX.Position = double.NaN;

            chartArea.CursorY.UserEnabled = false;
            chartArea.CursorY.UserSelection = false;
            chartArea.CursorY.Position = double.NaN;
        }

        public static void SetYLightPenStyle(ChartArea chartArea)
        {

        }

        /// <summary>
        /// Value-axis counterpart of UpdateCustomLabels. It uses the same interval and label-span
        /// arithmetic, driven by AxisValueLinesCount and AxisValueLabelsCount, but each label shows
        /// its centre value formatted with AxisValueFormat. Example: a view of 0..100 with
        /// AxisValueLabelsCount 3 gives step 25 and five labels centred on 0, 25, 50, 75 and 100.
        /// </summary>
        public static void SetAxisYCommonProperties(Axis axis, TrendInfo trendInfo)
        {
            axis.CustomLabels.Clear();

            double minimum = axis.View.GetViewMinimum();
            double maximum = axis.View.GetViewMaximum();

            axis.LabelStyle.Format = trendInfo.AxisValueFormat;

            axis.Interval = (maximum - minimum) / (trendInfo.AxisValueLinesCount + 1);
            axis.IntervalType = DateTimeIntervalType.Number;

            axis.MajorGrid.Interval = axis.Interval;
            axis.MajorGrid.IntervalType = axis.IntervalType;

            double labelIntervalStep = (maximum - minimum) / (trendInfo.AxisValueLabelsCount + 1);
            double halfIntervalStep = labelIntervalStep / 2;

            int totalNumberOfLabels = trendInfo.AxisValueLabelsCount + 2;
            for (int labelIndex = 0; labelIndex < totalNumberOfLabels; labelIndex++)
            {
                double fromPosition = minimum + (labelIndex * labelIntervalStep) - halfIntervalStep;
                double toPosition = fromPosition + labelIntervalStep;

                double averagePosition = (toPosition + fromPosition) / 2;
                string labelText = averagePosition.ToString(trendInfo.AxisValueFormat);

                axis.CustomLabels.Add(fromPosition, toPosition, labelText, 0, LabelMark.Box, GridTick.TickMark);
            }
        }

        /// <summary>
        /// Sets only the grid spacing, from AxisTimeLinesCount over the current view. Custom labels
        /// are cleared and none are added.
        /// </summary>
        public static void UpdateAlarmCustomLabels(Axis axis, TrendInfo trendInfo)
        {
            axis.CustomLabels.Clear();

            double minimum = axis.View.GetViewMinimum();
            double maximum = axis.View.GetViewMaximum();

            axis.Interval = (maximum - minimum) / (trendInfo.AxisTimeLinesCount + 1);
            axis.IntervalType = DateTimeIntervalType.Number;

            axis.MajorGrid.Interval = axis.Interval;
            axis.MajorGrid.IntervalType = axis.IntervalType;
        }

        /// <summary>
        /// Applies the time-label font and color to the given labels object; value-label settings
        /// are not used here.
        /// </summary>
        public static void SetLabelsStyle(AxisLabels subAxis, TrendInfo trendInfo)
        {
            subAxis.LabelStyle.Font = FontHelper.CreateFont(
                trendInfo.AxisTimeLabelsFont.Name, trendInfo.AxisTimeLabelsFont.Size, trendInfo.AxisTimeLabelsFont.Style);
            subAxis.LabelStyle.FontColor = trendInfo.AxisTimeLabelsColor;
        }

        /// <summary>
        /// Creates a sub-axis with its grid lines and major tick marks off and adds the same
        /// instance to both AxisX and AxisX2. This lets GetAxis find it by name through AxisX.
        /// Names should be unique, since GetAxis takes the first match.
        /// </summary>
        public static SubAxis AddSubAxis(ChartArea chartArea, string name)
        {
            var subAxis = new SubAxis(name);
            subAxis.MinorGrid.Disabled = true;
            subAxis.MajorGrid.Disabled = true;
            subAxis.MajorTickMark.Disabled = true;

            chartArea.AxisX.SubAxes.Add(subAxis);
            chartArea.AxisX2.SubAxes.Add(subAxis);

            return subAxis;
        }

        /// <summary>
        /// Sets defaults: X labels are on with a fixed date-time format, which UpdateCustomLabels
        /// later overwrites. Both value axes get a major grid only, with no minor grid and no tick
        /// marks.
        /// </summary>
        public static void ChartAreaInitialize(ChartArea chartArea)
        {
            chartArea.AxisX.LabelStyle.Enabled = true;
            chartArea.AxisX.LabelStyle.Format = "dd MMM HH:mm:ss";

            chartArea.AxisY.MinorGrid.Disabled = true;
            chartArea.AxisY.MajorGrid.Disabled = false;
            chartArea.AxisY.MajorTickMark.Disabled = true;

            chartArea.AxisY2.MinorGrid.Disabled = true;
            chartArea.AxisY2.MajorGrid.Disabled = false;
            chartArea.AxisY2.MajorTickMark.Disabled = true;
        }

        /// <summary>
        /// Resets only the X cursor: its line is hidden and any selection is cleared. User
        /// selection and input follow LightPenEnable, and the selection color shows only when
        /// LightPenZoom is on.
        /// </summary>
        public static void ChartAreaUpdate(ChartArea chartArea, TrendInfo trendInfo)
        {
            chartArea.CursorX.LineColor = Color.Empty;
            chartArea.CursorX.LineWidth = 0;
            chartArea.CursorX.UserSelection = trendInfo.LightPenEnable;
            chartArea.CursorX.UserEnabled = trendInfo.LightPenEnable;
            chartArea.CursorX.SelectionStart = double.NaN;
            chartArea.CursorX.SelectionEnd = double.NaN;
            chartArea.CursorX.SelectionColor = trendInfo.LightPenZoom
                ? trendInfo.LightPenZoomColor
                : Color.Empty;
        }
    }
}
