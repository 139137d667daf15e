/*
 * Applies the settings held in a TrendInfo to a Dundas ChartArea: border and grid styling, which
 * of the four axes (X, X2, Y, Y2) are shown, evenly spaced custom labels on time and value axes,
 * scrollbar look, and the cursor ("light pen") used for pointing, selection and zoom. Every method
 * is static and keeps no state of its own; each call reads TrendInfo and writes straight onto the
 * chart objects. Label bounds and grid intervals are computed from the axis view range at the
 * moment of the call, so they describe only that range. The cursor methods read the axis Enabled
 * flags, view ranges and pixel positions that the other methods and the chart have already set.
 * GetTimeFromAxis maps a position on the main X axis onto the sub-axis that belongs to a series.
 */
using Dundas.Charting.WinControl;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Model;
using Ralvatix.Tools;
using System;
using System.Drawing;
using System.Linq;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.Chart.DundasChartManagement
{
    public static class ChartAreaHelper
    {
        /// <summary>
        /// The axis line takes the grid border color and width and is always drawn solid, whatever
        /// GridLineStyle says.
        /// </summary>
        public static void UpdateAxisBorder(Axis axis, TrendInfo trendInfo)
        {
            axis.LineColor = trendInfo.GridColor;
            axis.LineWidth = trendInfo.GridBorderWidth;
            axis.LineStyle = ChartDashStyle.Solid;
        }

        /// <summary>
        /// Turns the major grid on with the TrendInfo line settings and styles the axis labels,
        /// choosing the font and color by axis kind.
        /// </summary>
        private static void UpdateGridLines(Axis axis, TrendInfo trendInfo)
        {
            axis.MajorGrid.Enabled = true;
            axis.MajorGrid.LineColor = trendInfo.GridLineColor;
            axis.MajorGrid.LineWidth = trendInfo.GridLineWidth;

            // X and X2 carry time, so they get the time label font and color; Y, Y2 and any other
            // axis get the value label font and color.
            if (axis.Type == AxisName.X || axis.Type == AxisName.X2)
            {
                axis.LabelStyle.Font = Ralvatix.Tools.FontHelper.CreateFont(trendInfo.AxisTimeLabelsFont.Name, trendInfo.AxisTimeLabelsFont.Size,
                    trendInfo.AxisTimeLabelsFont.Style);
                axis.LabelStyle.FontColor = trendInfo.AxisTimeLabelsColor;
            }
            else
            {
                axis.LabelStyle.Font = Ralvatix.Tools.FontHelper.CreateFont(trendInfo.AxisValueLabelsFont.Name, trendInfo.AxisValueLabelsFont.Size,
                    trendInfo.AxisValueLabelsFont.Style);
                axis.LabelStyle.FontColor = trendInfo.AxisValueLabelsColor;
            }

            axis.MajorGrid.LineWidth = trendInfo.GridLineWidth;
            axis.MajorGrid.LineColor = trendInfo.GridLineColor;
            axis.MajorGrid.LineStyle = Utilities.ConvertToDashStyle(trendInfo.GridLineStyle);
        }

        /// <summary>
        /// Управление включенностью осей
        /// </summary>
        /// <param name="chartArea"></param>
        /// <param name="trendInfo"></param>
        public static void UpdateTimeAxisEnable(ChartArea chartArea, TrendInfo trendInfo, bool perenniallyEnable)
        {
            // AxisTimeOrientation is read as a bit mask: 0x02 shows the primary X axis and 0x01
            // shows X2, and perenniallyEnable forces both on. Example: 3 shows both axes, 2 shows
            // only AxisX, and 0 hides both unless forced.
            int value = trendInfo.AxisTimeOrientation;

            if ((value & 0x02) == 0x02 || perenniallyEnable)
            {
                chartArea.AxisX.Enabled = AxisEnabled.True;
            }
            else
            {
                chartArea.AxisX.Enabled = AxisEnabled.False;
            }

            if ((value & 0x01) == 0x01 || perenniallyEnable)
            {
                chartArea.AxisX2.Enabled = AxisEnabled.True;
            }
            else
            {
                chartArea.AxisX2.Enabled = AxisEnabled.False;
            }
        }

        public static void UpdateValueAxisEnable(ChartArea chartArea, TrendInfo trendInfo, bool perenniallyEnable)
        {
            // AxisValueOrientation uses the bits the other way round from the time axis: 0x01
            // shows AxisY and 0x02 shows AxisY2. Example: 1 shows only AxisY, and 3 shows both.
            int value = trendInfo.AxisValueOrientation;

            if ((value & 0x01) == 0x01 || perenniallyEnable)
            {
                chartArea.AxisY.Enabled = AxisEnabled.True;
            }
            else
            {
                chartArea.AxisY.Enabled = AxisEnabled.False;
            }

            if ((value & 0x02) == 0x02 || perenniallyEnable)
            {
                chartArea.AxisY2.Enabled = AxisEnabled.True;
            }
            else
            {
                chartArea.AxisY2.Enabled = AxisEnabled.False;
            }
        }

        /// <summary>
        /// Only the sub-axes of the primary X axis are searched, and the first one whose name
        /// equals the series' XSubAxisName wins; entries that are not SubAxis objects are skipped.
        /// </summary>
        private static Axis GetAxis(ChartArea chartArea, Series series)
        {
            Axis axis = null;

            foreach (object subAxisObject in chartArea.AxisX.SubAxes)
            {
                SubAxis subAxis = subAxisObject as SubAxis;

                if (subAxis != null && subAxis.Name == series.XSubAxisName)
                {
                    axis = subAxis;
                    break;
                }
            }

            // Если не нашли ось, значит есть просто основная ось X, отдаем ее
            return axis ?? chartArea.AxisX;
        }

        /// <summary>
        /// Rebuilds the labels of a time axis for the current view range. Label boxes are centered
        /// on AxisTimeLabelsCount + 2 evenly spaced points that include both view edges. Example:
        /// view 0 to 10 with 4 labels gives delta 2, subDelta 1 and 6 boxes [-1,1], [1,3] … [9,11],
        /// centered on 0, 2 … 10.
        /// </summary>
        public static void UpdateCustomLabels(Axis axis, TrendInfo trendInfo)
        {
            axis.CustomLabels.Clear();

            double min = axis.View.GetViewMinimum();
            double max = axis.View.GetViewMaximum();

            // Sets the smallest step for small scrolling to a tenth of the current view size.
            axis.View.SmallScrollMinSize = axis.View.Size / 10;

            // Only the first of these two formats is used by the standard label format; the custom
            // labels added below are built by GetTimeLabelText.
            axis.LabelStyle.Format = trendInfo.AxisTimeFormatOne + "\n" + trendInfo.AxisTimeFormatTwo;

            // AxisTimeLinesCount counts the inner grid lines, so the range is split into that
            // count plus one parts. Example: range 10 with 4 lines gives an interval of 2.
            axis.Interval = (max - min) / (trendInfo.AxisTimeLinesCount + 1);
            axis.IntervalType = DateTimeIntervalType.Number;

            axis.MajorGrid.Interval = axis.Interval;
            axis.MajorGrid.IntervalType = axis.IntervalType;

            double delta = (max - min) / (trendInfo.AxisTimeLabelsCount + 1);
            double subDelta = delta / 2;

            int iterCount = trendInfo.AxisTimeLabelsCount + 2;

            for (int i = 0; i < iterCount; i++)
            {
                double bottom = min + i * delta - subDelta;
                double top = bottom + delta;

                // Axis values are OLE Automation dates. FromOADate returns the Unspecified kind,
                // which ToLocalTime treats as UTC, so the label shows local time for a UTC axis
                // value.
                DateTime labelCenter = DateTime.FromOADate(((bottom + top) / 2)).ToLocalTime();

                string label = GetTimeLabelText(trendInfo, labelCenter);

                // Each label covers [bottom, top] in the first label row and is drawn with a box
                // mark.
                axis.CustomLabels.Add(bottom, top, label, 0, LabelMark.Box, GridTick.TickMark);
            }
        }

        /// <summary>
        /// Formats the time with up to two formats and puts a newline between them only when both
        /// are non-empty. Example: "dd.MM" and "HH:mm" give a two-line label, only the second
        /// format gives a single line with no leading newline, and two empty formats give an empty
        /// string.
        /// </summary>
        private static string GetTimeLabelText(TrendInfo trendInfo, DateTime time)
        {
            string label = string.Empty;

            if (!string.IsNullOrEmpty(trendInfo.AxisTimeFormatOne))
            {
                label = time.ToString(trendInfo.AxisTimeFormatOne);
            }

            if (!string.IsNullOrEmpty(trendInfo.AxisTimeFormatOne) && !string.IsNullOrEmpty(trendInfo.AxisTimeFormatTwo))
            {
                label += "\n";
            }

            if (!string.IsNullOrEmpty(trendInfo.AxisTimeFormatTwo))
            {
                label += time.ToString(trendInfo.AxisTimeFormatTwo);
            }

            return label;
        }

        /// <summary>
        /// Copies the light pen color, width and dash style onto one cursor.
        /// </summary>
        public static void SetLightPenStyle(Cursor cursor, TrendInfo trendInfo)
        {
            cursor.LineColor = trendInfo.LightPenColor;
            cursor.LineWidth = trendInfo.LightPenWidth;

            cursor.LineStyle = Utilities.ConvertToDashStyle(trendInfo.LightPenLineStyle);
        }

        /// <summary>
        /// Only the scrollbars of AxisX and AxisY are styled here; those of X2 and Y2 keep their
        /// settings.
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
        /// Настройки для прокрутки по осям
        /// </summary>
        /// <param name="scrollBar"></param>
        /// <param name="trendInfo"></param>
        private static void SetScrollbarProperties(AxisScrollBar scrollBar, TrendInfo trendInfo)
        {
            scrollBar.Size = trendInfo.ScrollbarSize;
            scrollBar.BackColor = trendInfo.ScrollbarBackColor;
            scrollBar.ButtonColor = trendInfo.ScrollbarButtonsColor;
            scrollBar.LineColor = trendInfo.ScrollbarLineColor;

            // The scrollbar buttons are built as a bit mask: 2 for the reset button and 1 for the
            // small scroll button, so both together give 3. The cast relies on the numeric values
            // of ScrollBarButtonStyle.
            int value = 0;

            if (trendInfo.ScrollbarShowResetButton)
            {
                value = value | 2;
            }

            if (trendInfo.ScrollbarShowSmallScrollButton)
            {
                value = value | 1;
            }

            scrollBar.Buttons = (ScrollBarButtonStyle)value;
            scrollBar.PositionInside = trendInfo.ScrollbarPositionInside;
        }

        /// <summary>
        /// Applies the border color and width to the area and to all four axis lines.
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

        /// <summary>
        /// Runs the per-axis grid and label styling on all four axes.
        /// </summary>
        public static void UpdateGridLines(ChartArea chartArea, TrendInfo trendInfo)
        {
            UpdateGridLines(chartArea.AxisY, trendInfo);
            UpdateGridLines(chartArea.AxisY2, trendInfo);

            UpdateGridLines(chartArea.AxisX, trendInfo);
            UpdateGridLines(chartArea.AxisX2, trendInfo);
        }

        /// <summary>
        /// Converts a position on the primary X axis into a time on the axis of the given series by
        /// keeping its fraction of the view width. Example: AxisX view 0 to 100 and position 25
        /// give 0.25, and a sub-axis view of 45000 to 45004 then gives OA date 45001. The result is
        /// only marked as UTC, not converted.
        /// </summary>
        public static DateTime GetTimeFromAxis(ChartArea chartArea, Series series, double position)
        {
            Axis availableAxis = GetAxis(chartArea, series);

            double pos = position - chartArea.AxisX.View.GetViewMinimum();
            double X = chartArea.AxisX.View.GetViewMaximum() - chartArea.AxisX.View.GetViewMinimum();
            double prcM = pos / X;
            double Xmin = availableAxis.View.GetViewMinimum();
            double Xmax = availableAxis.View.GetViewMaximum() - Xmin;

            Xmax *= prcM;

            return DateTime.SpecifyKind(DateTime.FromOADate(Xmin + Xmax), DateTimeKind.Utc);
        }

        /// <summary>
        /// X zoom follows LightPenZoom, while Y zoom is allowed only when LightPenStyle is not 1.
        /// </summary>
        public static void SetZoomLightPenProps(ChartArea chartArea, TrendInfo trendInfo)
        {
            chartArea.AxisX.View.Zoomable = trendInfo.LightPenZoom;

            // Если стиль не точка
            if (trendInfo.LightPenStyle != 1)
            {
                chartArea.AxisY.View.Zoomable = trendInfo.LightPenZoom;
            }
            else
            {
                chartArea.AxisY.View.Zoomable = false;
            }

            // Any pending selection on both cursors is cleared before the zoom settings change.
            chartArea.CursorX.SelectionStart = double.NaN;
            chartArea.CursorX.SelectionEnd = double.NaN;

            chartArea.CursorY.SelectionStart = double.NaN;
            chartArea.CursorY.SelectionEnd = double.NaN;

            if (trendInfo.LightPenZoom)
            {
                chartArea.CursorX.SelectionColor = trendInfo.LightPenZoomColor;

                if (trendInfo.LightPenStyle != 1)
                {
                    chartArea.CursorY.SelectionColor = trendInfo.LightPenStyle != 1 ? trendInfo.LightPenZoomColor : Color.Empty;
                }
                else
                {
                    chartArea.CursorY.SelectionColor = Color.Empty;

                    // Предотвращает увеличения по 0 оси Y
                    chartArea.CursorY.SelectionStart = double.NaN;
                    chartArea.CursorY.SelectionEnd = double.NaN;
                }
            }
            else
            {
                chartArea.CursorX.SelectionColor = Color.Empty;
                chartArea.CursorY.SelectionColor = Color.Empty;

                // When zoom is switched off, every axis that is still zoomed is returned to its
                // unzoomed view.
                foreach (Axis dundasAxis in chartArea.Axes.Where(axis => axis.View.IsZoomed))
                {
                    dundasAxis.View.ZoomReset(0);
                }
            }

            if (trendInfo.LightPenEnable)
            {
                SetLightPenStyle(chartArea.CursorX, trendInfo);
                SetLightPenStyle(chartArea.CursorY, trendInfo);
            }
            else
            {
                // With the light pen disabled, the cursor lines are hidden by an empty color and
                // zero width.
                chartArea.CursorX.LineColor = Color.Empty;
                chartArea.CursorX.LineWidth = 0;

                chartArea.CursorY.LineColor = Color.Empty;
                chartArea.CursorY.LineWidth = 0;
            }

            bool isEnabledY = trendInfo.LightPenZoom;
            bool isEnabledX = trendInfo.LightPenZoom;

            // Style 1 turns off Y selection and the Y cursor and clears its position, so only the
            // X cursor can be used.
            if (trendInfo.LightPenStyle != 1)
            {
                chartArea.CursorY.UserSelection = true;
                isEnabledY = trendInfo.LightPenEnable;
            }
            else
            {
                chartArea.CursorY.UserSelection = false;
                isEnabledY = false;
                chartArea.CursorY.Position = double.NaN;
            }

            // X selection is switched on here even when LightPenEnable is false; only UserEnabled
            // follows LightPenEnable.
            chartArea.CursorX.UserSelection = true;
            isEnabledX = trendInfo.LightPenEnable;
            chartArea.CursorX.UserEnabled = isEnabledX;
            chartArea.CursorY.UserEnabled = isEnabledY;
        }

        /// <summary>
        /// Makes the X cursor move in steps of 10 milliseconds.
        /// </summary>
        public static void SetXLightPenStyle(ChartArea chartArea)
        {
            chartArea.CursorX.Interval = 10;
            chartArea.CursorX.IntervalType = DateTimeIntervalType.Milliseconds;
        }

        /// <summary>
        /// Each cursor is bound to the primary axis when that axis is Enabled = True, otherwise to
        /// the secondary one. When neither has True, including the Auto setting, the cursor keeps
        /// its AxisType, so the axis Enabled flags should be set before this call.
        /// </summary>
        public static void LinkLightPenToAxis(ChartArea chartArea)
        {
            if (chartArea.AxisX.Enabled == AxisEnabled.True)
            {
                chartArea.CursorX.AxisType = Dundas.Charting.WinControl.AxisType.Primary;
            }
            else if (chartArea.AxisX2.Enabled == AxisEnabled.True)
            {
                chartArea.CursorX.AxisType = Dundas.Charting.WinControl.AxisType.Secondary;
            }

            if (chartArea.AxisY.Enabled == AxisEnabled.True)
            {
                chartArea.CursorY.AxisType = Dundas.Charting.WinControl.AxisType.Primary;
            }
            else if (chartArea.AxisY2.Enabled == AxisEnabled.True)
            {
                chartArea.CursorY.AxisType = Dundas.Charting.WinControl.AxisType.Secondary;
            }
        }

        /// <summary>
        /// Switches off both cursors and their selection, and sets their positions to NaN so no
        /// cursor line remains.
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

        /// <summary>
        /// Sets the Y cursor step to the value span of one pixel. Example: a view from 0 to 100
        /// drawn between pixels 400 and 100 gives a height of 300 pixels and a step of about 0.333.
        /// If any view bound or axis limit is NaN, it returns early and the previous step stays.
        /// </summary>
        public static void SetYLightPenStyle(ChartArea chartArea)
        {
            chartArea.CursorY.IntervalType = DateTimeIntervalType.Auto;

            double MaxPixelYAxisValue = chartArea.AxisY.View.GetViewMaximum();
            double MinPixelYAxisValue = chartArea.AxisY.View.GetViewMinimum();

            if (double.IsNaN(MaxPixelYAxisValue) || double.IsNaN(MinPixelYAxisValue) || double.IsNaN(chartArea.AxisY.Maximum) || double.IsNaN(chartArea.AxisY.Minimum))
            {
                return;
            }

            int MaxPixelYAxisPos = (int)chartArea.AxisY.ValueToPixelPosition(MaxPixelYAxisValue);
            int MinPixelYAxisPos = (int)chartArea.AxisY.ValueToPixelPosition(MinPixelYAxisValue);

            // Pixel Y grows downward, so the absolute pixel difference is used. If the two pixels
            // are equal the interval is infinite.
            int PixelHeight = Math.Abs(MaxPixelYAxisPos - MinPixelYAxisPos);
            // This uses the same view range as the pixels, so one step stays one pixel after a
            // zoom.
            double AxisHeight = MaxPixelYAxisValue - MinPixelYAxisValue;

            chartArea.CursorY.Interval = AxisHeight / PixelHeight;
        }

        #region Впомогательные функции для реализации общих свойств
        // Общие настройки для осей Y, Y1, Y2 - Надписи SubAxis
        public static void SetAxisYCommonProperties(Axis axis, TrendInfo trendInfo)
        {
            // Lays out the labels of a value axis the same way UpdateCustomLabels does for time,
            // but with the value counts and with centers formatted as numbers by AxisValueFormat.
            // Example: view 0 to 100 with 3 labels gives delta 25 and 5 labels centered on 0, 25,
            // 50, 75 and 100.
            axis.CustomLabels.Clear();

            double min = axis.View.GetViewMinimum();
            double max = axis.View.GetViewMaximum();

            axis.LabelStyle.Format = trendInfo.AxisValueFormat;

            axis.Interval = (max - min) / (trendInfo.AxisValueLinesCount + 1);
            axis.IntervalType = DateTimeIntervalType.Number;

            axis.MajorGrid.Interval = axis.Interval;
            axis.MajorGrid.IntervalType = axis.IntervalType;

            double delta = (max - min) / (trendInfo.AxisValueLabelsCount + 1);
            double subDelta = delta / 2;

            int iterCount = trendInfo.AxisValueLabelsCount + 2;

            for (int i = 0; i < iterCount; i++)
            {
                double bottom = min + i * delta - subDelta;
                double top = bottom + delta;

                double labelCenter = ((bottom + top) / 2);

                string label = labelCenter.ToString(trendInfo.AxisValueFormat);

                axis.CustomLabels.Add(bottom, top, label, 0, LabelMark.Box, GridTick.TickMark);
            }
        }

        /// <summary>
        /// Clears the custom labels and sets the axis and grid interval from AxisTimeLinesCount,
        /// but adds no new labels.
        /// </summary>
        public static void UpdateAlarmCustomLabels(Axis axis, TrendInfo trendInfo)
        {
            axis.CustomLabels.Clear();

            double min = axis.View.GetViewMinimum();
            double max = axis.View.GetViewMaximum();

            axis.Interval = (max - min) / (trendInfo.AxisTimeLinesCount + 1);
            axis.IntervalType = DateTimeIntervalType.Number;

            axis.MajorGrid.Interval = axis.Interval;
            axis.MajorGrid.IntervalType = axis.IntervalType;
        }

        /// <summary>
        /// Gives the labels of the given axis or sub-axis the time label font and color.
        /// </summary>
        public static void SetLabelsStyle(AxisLabels subAxis, TrendInfo trendInfo)
        {
            subAxis.LabelStyle.Font =
                Ralvatix.Tools.FontHelper.CreateFont(
                    trendInfo.AxisTimeLabelsFont.Name,
                    trendInfo.AxisTimeLabelsFont.Size,
                    trendInfo.AxisTimeLabelsFont.Style);
            subAxis.LabelStyle.FontColor = trendInfo.AxisTimeLabelsColor;
        }

        /// <summary>
        /// Creates a sub-axis with no grid and no major tick marks and adds the same instance to
        /// both X and X2. GetAxis later finds it by name through AxisX.
        /// </summary>
        public static SubAxis AddSubAxis(ChartArea chartArea, string name)
        {
            SubAxis subAxis = new SubAxis(name);

            subAxis.MinorGrid.Disabled = true;
            subAxis.MajorGrid.Disabled = true;
            subAxis.MajorTickMark.Disabled = true;

            chartArea.AxisX.SubAxes.Add(subAxis);
            chartArea.AxisX2.SubAxes.Add(subAxis);

            return subAxis;
        }

        /// <summary>
        /// Sets the default X label format and, on both Y axes, keeps the major grid while turning
        /// off the minor grid and the tick marks.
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
        /// A smaller cursor update that touches only CursorX: unlike SetZoomLightPenProps, it
        /// leaves CursorY, axis zoom and zoomed views unchanged, and here X selection follows
        /// LightPenEnable.
        /// </summary>
        public static void ChartAreaUpdate(ChartArea chartArea, TrendInfo trendInfo)
        {
            if (trendInfo.LightPenEnable)
            {
                chartArea.CursorX.LineColor = trendInfo.LightPenColor;
                chartArea.CursorX.LineWidth = trendInfo.LightPenWidth;
                chartArea.CursorX.LineStyle = Utilities.ConvertToDashStyle(trendInfo.LightPenLineStyle);
            }
            else
            {
                chartArea.CursorX.LineColor = Color.Empty;
                chartArea.CursorX.LineWidth = 0;
            }

            chartArea.CursorX.UserSelection = trendInfo.LightPenEnable;
            chartArea.CursorX.UserEnabled = trendInfo.LightPenEnable;

            chartArea.CursorX.SelectionStart = double.NaN;
            chartArea.CursorX.SelectionEnd = double.NaN;
            chartArea.CursorX.SelectionColor = trendInfo.LightPenZoom ? trendInfo.LightPenZoomColor : Color.Empty;
        }
        #endregion
    }
}
