/*
 * Static helpers for analytic charts: name checks against existing named items, division of a time
 * span into grid steps, and mapping GDI+ dash styles onto chart dash styles. The trend-based
 * interval methods get the current window from AnaliticalTrendUnitControl and divide its ticks by
 * a count taken from the trend. The result is always expressed in milliseconds.
 */
using System;
using System.Drawing.Drawing2D;
using Dundas.Charting.WinControl;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Chart.Design;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Model;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Resources;
using Ralvatix.Tools;
using Ralvatix.Tools.DateTimeTools;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis
{
	public class ChartUtilities
	{

		/// <summary>
		/// Uses an exact, case-sensitive match. For example, with existing names "Pen1" and "Pen2",
		/// "pen1" counts as unique. A null array or a null or empty value fails the constraint
		/// check.
		/// </summary>
		public static bool IsUniqueName(INamed[] names, string value)
		{
			Constraints.ParameterNotNull(names, "names");
			Constraints.ParameterNotNullOrEmpty(value, "value");
			return Array.Find(names, delegate(INamed name) {return name.Name == value;}) == null;
		}

        public static string GetUniqueName(INamed[] names, string baseName)
        {
            Constraints.ParameterNotNull(names, "names");
            Constraints.ParameterNotNullOrEmpty(baseName, "baseName");
            // Only the names are extracted. ArrayUtilities.CreateUniqueName picks the variant of
            // baseName that is not already taken.
            return ArrayUtilities.CreateUniqueName(Array.ConvertAll(names, name => name.Name), baseName);
        }

		/// <summary>
		/// Splits the trend's current time window, computed against UtcNow, into
		/// AxisTimeLinesCount equal steps in milliseconds. For example, a 1-hour window with 6
		/// lines gives 600000 ms. AxisTimeAlignment rounds the window up to a boundary, otherwise
		/// it is rounded down. A line count of zero throws DivideByZeroException.
		/// </summary>
		public static void CalculateGridLinesInterval(Trend trend, out double interval, out DateTimeIntervalType intrevalType)
		{
			DateTimeRounding dateTimeRounding = DateTimeRounding.None;
			if (trend.AxisTimeAlignment)
			{
				dateTimeRounding = DateTimeRounding.FromEnd;
			}
			else
			{
				dateTimeRounding = DateTimeRounding.FromBegin;
			}
			DateTime startTime;
			DateTime endTime;
			AnaliticalTrendUnitControl.GetTimeWindow(trend, DateTime.UtcNow, dateTimeRounding, out startTime, out endTime);
			TimeSpan ts = endTime - startTime;
			TimeSpan timeSpan = new TimeSpan(ts.Ticks / trend.AxisTimeLinesCount);
			interval = timeSpan.TotalMilliseconds;
			intrevalType = DateTimeIntervalType.Milliseconds;
		}

		/// <summary>
		/// Same as CalculateGridLinesInterval but divides by AxisTimeLabelsCount. A 1-hour window
		/// with 4 labels gives 900000 ms. A label count of zero throws DivideByZeroException.
		/// </summary>
		public static void CalculateGridLabelsInterval(Trend trend, out double interval, out DateTimeIntervalType intrevalType)
		{
			DateTimeRounding dateTimeRounding = DateTimeRounding.None;
			if (trend.AxisTimeAlignment)
			{
				dateTimeRounding = DateTimeRounding.FromEnd;
			}
			else
			{
				dateTimeRounding = DateTimeRounding.FromBegin;
			}
			DateTime startTime;
			DateTime endTime;
			AnaliticalTrendUnitControl.GetTimeWindow(trend, DateTime.UtcNow, dateTimeRounding, out startTime, out endTime);
			TimeSpan ts = endTime - startTime;
			TimeSpan timeSpan = new TimeSpan(ts.Ticks / trend.AxisTimeLabelsCount);
			interval = timeSpan.TotalMilliseconds;
			intrevalType = DateTimeIntervalType.Milliseconds;
		}

		public static void CalculateInterval(DateTime startTime, DateTime endTime, int count, out double interval, out DateTimeIntervalType intrevalType)
		{
			// The count must be between 1 and 100, which rules out division by zero. Example:
			// 10:00 to 10:30 with count 3 gives 600000 ms.
			Constraints.CheckBounds(count, 1, 100, "count");
			// If endTime is earlier than startTime, the span and therefore the interval are
			// negative.
			TimeSpan ts = endTime - startTime;
			TimeSpan timeSpan = new TimeSpan(ts.Ticks / count);
			interval = timeSpan.TotalMilliseconds;
			intrevalType = DateTimeIntervalType.Milliseconds;
		}

		public static ChartDashStyle ConvertToDashStyle(DashStyle dashStyle)
		{
			switch (dashStyle)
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

				// Custom has no chart counterpart and falls back to NotSet rather than throwing.
				case DashStyle.Custom:
					return ChartDashStyle.NotSet;

				default:
				    // Any other DashStyle value is rejected with an ArgumentException.
				    throw new ArgumentException("Такое значение не поддерживается");
			    }
		}

	}
}
