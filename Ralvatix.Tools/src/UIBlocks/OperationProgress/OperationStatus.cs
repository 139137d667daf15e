using System.Drawing.Drawing2D;

namespace Ralvatix.Tools.UIBlocks.OperationProgress
{
	/// <summary>
	/// The current status of the operation.
	/// </summary>
	public enum OperationStatus
	{
		/// <summary>
		/// Marks the start of an operation, and End marks its finish.
		/// </summary>
		Begin,
		End,
	} // OperationStatus enum
} // namespace
