#region using directives

using Ralvatix.Tools.Utilities;

#endregion

namespace Ralvatix.Reporting.Core.DesignerModel.Utils
{
	/// <summary>
	/// Class contains comparers for sorting report items by different criterias.
	/// </summary>
	internal static class ReportItemsComparer
	{
		/// <summary>
		/// Compare report items by ZIndex regarding ascending.
		/// </summary>
		/// <param name="x"><see cref="ReportItem"/></param>
		/// <param name="y"><see cref="ReportItem"/></param>
		/// <returns></returns>
		public static int CompareByZindexAsc(ReportItem x, ReportItem y)
		{
			// Both items must be non-null. Items with the same ZIndex compare as 0, so their order
			// is left to the sorting routine.
			Constraints.CheckNotNull(x, "x");
			Constraints.CheckNotNull(y, "y");
			if (x.ZIndex < y.ZIndex)
			{
				return -1;
			}
			else if (x.ZIndex > y.ZIndex)
			{
				return 1;
			}
			return 0;
		}

		/// <summary>
		/// Compare report items by ZIndex regarding descending.
		/// </summary>
		/// <param name="x"><see cref="ReportItem"/></param>
		/// <param name="y"><see cref="ReportItem"/></param>
		/// <returns></returns>
		public static int CompareByZindexDesc(ReportItem x, ReportItem y)
		{
			// Swapping the arguments reverses the order without copying the comparison.
			return CompareByZindexAsc(y, x);
		}
	}
}
