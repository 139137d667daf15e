using System.Drawing;

namespace Ralvatix.Tools.UIBlocks.OperationProgress
{
	/// <summary>
	/// Helper for operation progress.
	/// </summary>
	public static class OperationProgressHelper
	{
		/// <summary>
		/// Gets the operation progress location in a given rectangle.
		/// </summary>
		/// <param name="chartBounds">Chart bounds.</param>
		/// <param name="progressSize">Operation progress size.</param>
		/// <param name="distance">Distance between operation progress.</param>
		/// <param name="index">Index of operation progress.</param>
		/// <param name="location">Operation progress location.</param>
		/// <returns>
		/// <see langword="true"/> if it was possible to arrange the operation progress in the specified rectangle; otherwise <see langword="false"/>.
		/// </returns>
		public static bool GetProgressLocation(this RectangleF chartBounds, SizeF progressSize, SizeF distance, int index, out PointF location)
		{
			// Location stays Empty whenever the method returns false.
			location = PointF.Empty;

			// calculate the maximum operation progress on the X axis.
			var totalX = (int)(chartBounds.Width / (progressSize.Width + distance.Width));
			// calculate the maximum operation progress on the Y axis.
			var totalY = (int)(chartBounds.Height / (progressSize.Height + distance.Height));
			// If a progress cell plus its spacing does not fit even once on an axis, totalX or
			// totalY is 0 and every index is rejected. This also prevents the modulo below from
			// dividing by zero.
			if (index >= totalX * totalY)
			{
				// it is not possible to place the operation progress.
				return false;
			}

			// calculate the index in row (on Y axis).
			int rowIdx = (index / totalX);
			// calculate the index in column (on X axis).
			int colIdx = index % totalX;

			// calculate the point that will be displayed as the progress.
			location = new PointF(chartBounds.Left + distance.Width + (progressSize.Width + distance.Width) * colIdx, chartBounds.Top + distance.Height + (progressSize.Height + distance.Height) * rowIdx);

			return true;
		}
	}
}
