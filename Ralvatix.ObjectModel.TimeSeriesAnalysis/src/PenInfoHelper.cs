/*
 * Renames a pen inside a named trend of a chart presentation's active settings group. Argument
 * checks throw, but owners that are not AnaliticalChartPresentation are ignored. Errors during the
 * lookup or rename are shown to the user in a message box rather than rethrown.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Chart;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Model;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis
{
	public static class PenInfoHelper
	{
		public static void SetName(object owner, string trendName, string oldName, string newName)
		{
			if (owner == null)
			{
				throw new ArgumentNullException("owner");
			}
			if (oldName == null)
			{
				throw new ArgumentNullException("oldName");
			}
			if (string.IsNullOrEmpty(newName))
			{
				throw new ArgumentNullException("newName");
			}
			if (!(owner is AnaliticalChartPresentation))
			{
				return;
			}
			try
			{
				// A null or empty trendName makes GetTrend throw; the catch below turns this into
				// a message box.
				Trend trend = PenInfoHelper.GetTrend((owner as AnaliticalChartPresentation).Chart.ActiveSettingsGroup.Trends, trendName);
				if (trend == null || ((Ralvatix.Tools.Collections.Collection<Pen, Ralvatix.Tools.Synchronization.SingleThreadSynchronizer>)trend.Pens).Count == 0)
				{
					return;
				}
				foreach (Pen enumerateValue in (Ralvatix.Tools.Collections.Collection<Pen, Ralvatix.Tools.Synchronization.SingleThreadSynchronizer>)trend.Pens)
				{
					// Compares the names with whitespace trimmed, so " Pen1 " matches "Pen1". Only
					// the first matching pen is renamed.
					if (!(enumerateValue.Name.Trim() != oldName.Trim()))
					{
						enumerateValue.SetName(newName);
						break;
					}
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.ToString());
			}
		}

		private static Trend GetTrend(TrendCollection trends, string name)
		{
			if (trends == null)
			{
				throw new ArgumentNullException("trends");
			}
			if (string.IsNullOrEmpty(name))
			{
				throw new ArgumentNullException("name");
			}
			// Matches the trend name exactly and returns null when no trend has that name.
			return ((System.Collections.Generic.IEnumerable<Trend>)trends).Where((Trend trend) => trend.Name == name).FirstOrDefault<Trend>();
		}
	}
}
