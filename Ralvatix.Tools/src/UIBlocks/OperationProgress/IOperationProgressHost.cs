using System;
using System.Drawing;

namespace Ralvatix.Tools.UIBlocks.OperationProgress
{
	/// <summary>
	/// Interface between Control and OperationProgressIndicator methods.
	/// </summary>
	public interface IOperationProgressHost: IDisposable
	{
		PointF Location { get; }
		SizeF Size { get; }

		/// <summary>
		/// Nullable. A null value means no start time is available.
		/// </summary>
		DateTime? OperationStartTime { get; }

		Graphics GetSurface();

		event EventHandler<OperationStatusChangedEventArgs> OperationStatusChanged;
		event EventHandler ReDraw;
	} // interface IOperationProgressHost
} // namespace
