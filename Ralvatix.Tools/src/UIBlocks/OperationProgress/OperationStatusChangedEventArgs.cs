using System;

namespace Ralvatix.Tools.UIBlocks.OperationProgress
{
	/// <summary>
	/// Represents data for operation status changed event.
	/// </summary>
	public sealed class OperationStatusChangedEventArgs : EventArgs
	{
		/// <summary>
		/// Operation status.
		/// </summary>
		public readonly OperationStatus Status;

		/// <summary>
		/// Initializes a new instance of the <see cref="OperationStatusChangedEventArgs"/> class.
		/// </summary>
		/// <param name="status">Operation status.</param>
		public OperationStatusChangedEventArgs(OperationStatus status)
		{
			// The status is set once here. The field is readonly, so handlers see a fixed value.
			Status = status;
		}
	}
}
