/*
 * Applies a Trend's appearance settings to a Dundas ChartArea (border, grid lines, axis label
 * fonts, fill color, cursor pen, which time and value axes show) and turns cursor moves into
 * light-pen readouts. ChartArea and SeriesManager are not set by either constructor and are
 * dereferenced without checks, so they must be assigned first. A cursor move runs
 * UpdateLightPenValues, then UpdatePenInfo per series, which maps the position to a time with
 * GetTimeFromAxis and asks the overridable GetLightPenInfo for the values before handing them to
 * the IPenInfoUpdate service. UpdateCustomLabels rebuilds time-axis grid spacing and labels from
 * the axis's current view.
 */
using System;
using System.Linq;
using Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Chart.Components;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Chart.Design;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Interfaces;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Resources;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Model;
using Dundas.Charting.WinControl;
using System.Drawing;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.Chart.DundasChartManagement
{
	public abstract class AreaManager
	{
		public System.IServiceProvider ServiceProvider { get; set; }
		public ChartArea ChartArea { get; set; }
		public Trend Trend { get; set; }
		public Dundas.Charting.WinControl.Chart Chart { get; set; }

	    public SeriesManager SeriesManager { get; set; }

		/// <summary>
		/// Leaves Chart and ServiceProvider null; UpdateLightPenValues calls ServiceProvider
		/// without a check, so it must be assigned through the property before cursor events
		/// arrive.
		/// </summary>
		protected AreaManager(Trend trend)
		{
			Trend = trend;
		}

	    /// <summary>
	    /// Validates the three arguments, but ChartArea and SeriesManager still have to be assigned
	    /// afterwards.
	    /// </summary>
	    protected AreaManager(IServiceProvider serviceProvider, Dundas.Charting.WinControl.Chart chart, Trend trend)
		{
			Constraints.ParameterNotNull(chart, "chart");
			Constraints.ParameterNotNull(trend, "trend");
			Constraints.ParameterNotNull(serviceProvider, "serviceProvider");
			Chart = chart;
			Trend = trend;
			ServiceProvider = serviceProvider;
		}

		/// <summary>
		/// Used on all four axes so the axis lines match the area border color and width set in
		/// UpdateBorder.
		/// </summary>
		private static void UpdateAxisBorder(Axis axis, Trend trend)
		{
			axis.LineColor = trend.GridColor;
			axis.LineWidth = trend.GridBorderWidth;

			axis.LineStyle = ChartDashStyle.Solid;
		}

		public void UpdateBorder()
		{
			ChartArea.BorderColor = Trend.GridColor;
			ChartArea.BorderWidth = Trend.GridBorderWidth;

			UpdateAxisBorder(ChartArea.AxisX, Trend);
			UpdateAxisBorder(ChartArea.AxisX2, Trend);
			UpdateAxisBorder(ChartArea.AxisY, Trend);
			UpdateAxisBorder(ChartArea.AxisY2, Trend);
		}

		private static void UpdateGridLines(Axis axis, Trend trend)
		{
			axis.MajorGrid.Enabled = true;
			axis.MajorGrid.LineColor = trend.GridLineColor;
			axis.MajorGrid.LineWidth = trend.GridLineWidth;
            

            // The font depends on axis type: X and X2 carry time labels, Y and Y2 carry value
            // labels.
            if(axis.Type == AxisName.X || axis.Type == AxisName.X2)
            {
                axis.LabelStyle.Font = trend.AxisTimeLabelsFont;
                axis.LabelStyle.FontColor = trend.AxisTimeLabelsColor;
            }
            else
            {
                axis.LabelStyle.Font = trend.AxisValueLabelsFont;
                axis.LabelStyle.FontColor = trend.AxisValueLabelsColor;
            }
            
			axis.MajorGrid.LineWidth = trend.GridLineWidth;
			axis.MajorGrid.LineColor = trend.GridLineColor;
			axis.MajorGrid.LineStyle = trend.GridLineStyle.ConvertToDashStyle();
		}

        public void UpdateGridLines()
        {
            UpdateGridLines(ChartArea.AxisY, Trend);
            UpdateGridLines(ChartArea.AxisY2, Trend);
            UpdateGridLines(ChartArea.AxisX, Trend);
            UpdateGridLines(ChartArea.AxisX2, Trend);
        }

        public void UpdateChartProperties()
        {
            ChartArea.BackColor = Trend.GridFillingColor;

            ChartArea.BorderColor = Trend.GridColor;
            ChartArea.BorderWidth = Trend.GridBorderWidth;
        }
		public void SetLightPenStyle(Cursor cursor)
		{
			cursor.LineColor = Trend.LightPenColor;
			cursor.LineWidth = Trend.LightPenWidth;
			cursor.LineStyle = Trend.LightPenLineStyle.ConvertToDashStyle();
		}

		/// <summary>
		/// AxisTimeOrientation is a flag set, so each side is tested separately; with Bottom only
		/// and perenniallyEnable false, AxisX is shown and AxisX2 hidden, while perenniallyEnable
		/// true shows both regardless.
		/// </summary>
		public void UpdateTimeAxisEnable(bool perenniallyEnable)
		{
			if ((Trend.AxisTimeOrientation & AxisXOrientation.Bottom) == AxisXOrientation.Bottom || perenniallyEnable)
			{
				ChartArea.AxisX.Enabled = AxisEnabled.True;
			}
			else
			{
				ChartArea.AxisX.Enabled = AxisEnabled.False;
			}
			if ((Trend.AxisTimeOrientation & AxisXOrientation.Top) == AxisXOrientation.Top || perenniallyEnable)
			{
				ChartArea.AxisX2.Enabled = AxisEnabled.True;
			}
			else
			{
				ChartArea.AxisX2.Enabled = AxisEnabled.False;
			}
		}

		public void UpdateValueAxisEnable(bool perenniallyEnable)
		{
			if ((Trend.AxisValueOrientation & AxisYOrientation.Left) == AxisYOrientation.Left || perenniallyEnable)
			{
				ChartArea.AxisY.Enabled = AxisEnabled.True;
			}
			else
			{
				ChartArea.AxisY.Enabled = AxisEnabled.False;
			}
			if ((Trend.AxisValueOrientation & AxisYOrientation.Right) == AxisYOrientation.Right || perenniallyEnable)
			{
				ChartArea.AxisY2.Enabled = AxisEnabled.True;
			}
			else
			{
				ChartArea.AxisY2.Enabled = AxisEnabled.False;
			}
		}

        /// <summary>
        /// Only sub-axes of the primary X axis are searched; a series whose XSubAxisName matches
        /// none of them falls back to AxisX itself.
        /// </summary>
        private Axis GetAxis(Series series)
        {
            Axis result = null;
            foreach (var axisObj in ChartArea.AxisX.SubAxes)
            {
                var axis = axisObj as SubAxis;
                if (axis != null && axis.Name == series.XSubAxisName)
                {
                    result = axis;
                    break;
                }
            }
            if (null == result)
            {
                return ChartArea.AxisX;
            }

            return result;

        }

        /// <summary>
        /// The position is measured against the primary X view and turned into a fraction, then
        /// that fraction is applied to the series' own axis view. Example: AxisX view 0..100 and
        /// position 25 give 0.25; a sub-axis view of 45000..45004 then yields 45001 as an OLE
        /// Automation date. A zero-width primary view makes the fraction non-finite.
        /// </summary>
        private DateTime GetTimeFromAxis(double position, Series series)
        {
            // get X enabled axis  
            var axis = GetAxis(series);

            // calculate x axis relative position on chart
            double relativePosition = position - ChartArea.AxisX.View.GetViewMinimum();
            double xMaxRelative = ChartArea.AxisX.View.GetViewMaximum() - ChartArea.AxisX.View.GetViewMinimum();
            double percentRelative = relativePosition / xMaxRelative;


            // calculate x axis absolute position (time) on chart
            double vMin = axis.View.GetViewMinimum();
            double vMax = axis.View.GetViewMaximum();
            double vRange = vMax - vMin;

            // calculate the time based relative position
            vRange = vRange * percentRelative;
            var result = vMin + vRange;

            var time = DateTime.FromOADate(result);
            return time;
        }

		/// <summary>
		/// Starts from a no-data readout and only asks GetLightPenInfo for times at or before the
		/// current moment, compared in UTC, so points in the future keep the no-data text.
		/// </summary>
		public void UpdatePenInfo(CursorEventArgs e, IPenInfoUpdate penUpdate, SeriesInfo seriesInfo)
		{
			var time = GetTimeFromAxis(e.NewPosition, seriesInfo.Series);
            
			var args = new LightPenInfoEventArgs(seriesInfo.Pen, time, new[] { Strings.NoData });

			if (time.ToUniversalTime() <= DateTime.UtcNow)
			{
                args = GetLightPenInfo(time, seriesInfo);
			}
    	    
            penUpdate.UpdatePenInfo(args);
		}

        /// <summary>
        /// Base behaviour reports no data; derived managers override this to look up real pen
        /// values for the time.
        /// </summary>
        public virtual LightPenInfoEventArgs GetLightPenInfo(DateTime dateTime, SeriesInfo seriesInfo)
        {
            return new LightPenInfoEventArgs(seriesInfo.Pen, dateTime, new[] { Strings.NoData });
        }

        public void UpdateLightPenValues(CursorEventArgs e)
        {
            if (e.Axis.Type != AxisName.X && e.Axis.Type != AxisName.X2)
            {
                return;
            }

            // double.Equals, unlike ==, returns true for NaN, so this test does catch a NaN cursor
            // position.
            if(e.NewPosition.Equals(double.NaN))
            {
                return;
            }

            if (!Trend.LightPenEnable)
            {
                return;
            }

            // Without a registered IPenInfoUpdate service the cursor move is ignored silently.
            var penUpdate = (IPenInfoUpdate)ServiceProvider.GetService(typeof(IPenInfoUpdate));
            if (null == penUpdate)
            {
                return;
            }

            // Each series gets its own readout, since each may map the same position through a
            // different sub-axis.
            foreach (var series in SeriesManager.Series)
            {
                UpdatePenInfo(e, penUpdate, series);                  
            }
        }

        /// <summary>
        /// Joins the two configured time formats with a newline, giving a two-line label.
        /// </summary>
        private string GetFormattedTime(DateTime time)
        {
            string result = time.ToString(TrendTimeFormatConverter.Default.ConvertToString(Trend.AxisTimeFormatOne));
            result += "\n";
            result += time.ToString(TrendTimeFormatConverter.Default.ConvertToString(Trend.AxisTimeFormatTwo));
            return result;
        }

        public void UpdateCustomLabels(Axis axis)
        {
            // Cleared first so that repeated calls replace the labels rather than adding to them.
            axis.CustomLabels.Clear();

            double viewMin = axis.View.GetViewMinimum();
            double viewMax = axis.View.GetViewMaximum();
            double viewRange = viewMax - viewMin;

            axis.View.SmallScrollMinSize = axis.View.Size / 10d;
            axis.LabelStyle.Format = TrendTimeFormatConverter.Default.ConvertToString(Trend.AxisTimeFormatOne) + "\n" +
                                     TrendTimeFormatConverter.Default.ConvertToString(Trend.AxisTimeFormatTwo);

            // grid lines
            axis.Interval = viewRange / (Trend.AxisTimeLinesCount + 1);
            axis.IntervalType = DateTimeIntervalType.Number;
            axis.MajorGrid.Interval = axis.Interval;
            axis.MajorGrid.IntervalType = axis.IntervalType;

            // labels, each centered on its position
            double labelStep = viewRange / (Trend.AxisTimeLabelsCount + 1);
            double halfStep = labelStep / 2d;
            int labelCount = Trend.AxisTimeLabelsCount + 2;
            for (int index = 0; index < labelCount; index++)
            {
                double from = viewMin + index * labelStep - halfStep;
                double to = from + labelStep;
                // The midpoint of from and to equals viewMin + index * labelStep, so each label
                // shows the time at its own center.
                var text = GetFormattedTime(DateTime.FromOADate((to + from) / 2d));
                axis.CustomLabels.Add(from, to, text, 0, LabelMark.Box, GridTick.TickMark);
            }
        }
	}
}
