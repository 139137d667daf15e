using System.Diagnostics.CodeAnalysis;

using Ralvatix.ObjectModel.TimeSeriesAnalysis.Interfaces;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Model;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.Chart.Design
{
	#region TrendPropertiesService

	/// <summary>
	///   Trend Properties Design Service
	/// </summary>
	public sealed class TrendPropertiesService : ITrendPropertiesService
	{
		#region ITrendPropertiesService Members

		/// <summary>
		///   Shows the trend properties with the given pen.
		/// </summary>
		/// <param name="pen">The given pen.</param>
		public void ShowSettings(Pen pen)
		{
			// The form is disposed when the modal dialog returns.
			using (TrendPropertiesForm frm = new TrendPropertiesForm()) {
				// Assumes the pen has an owner chain three levels deep; a missing owner throws
				// NullReferenceException.
				frm.ShowFormDialog(pen, pen.Owner.Owner.Owner);
			}
		}

		/// <summary>
		///   Shows the trend properties with the given trend.
		/// </summary>
		/// <param name="trend">The given trend.</param>
		public void ShowSettings(Trend trend)
		{
			using (TrendPropertiesForm frm = new TrendPropertiesForm()) {
				frm.ShowFormDialog(trend, trend.Owner.Owner);
			}
		}

		/// <summary>
		///   Shows the trend properties with the given trend.
		/// </summary>
		/// <param name="trendCollection">The given trend.</param>
		public void ShowSettings(TrendCollection trendCollection)
		{
			using (TrendPropertiesForm frm = new TrendPropertiesForm()) {
				// A null object is passed, so the dialog opens with no trend preselected.
				frm.ShowFormDialog(null, trendCollection.Owner.Owner);
			}
		}

		#endregion
	}

	#endregion
}
