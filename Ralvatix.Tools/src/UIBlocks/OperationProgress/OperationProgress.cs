using System;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Tools.UIBlocks.OperationProgress
{
	/// <summary>
	/// Class for progress draw.
	/// </summary>
	/// <remarks>Class is abstract, because for extending need override <see cref="Draw"/> because it depends on the surface.</remarks>
	public abstract class OperationProgress
	{
		/// <summary>
		/// Draws the specified host.
		/// </summary>
		/// <param name="host">Operation progress host.</param>
		public abstract void Draw(IOperationProgressHost host);

		/// <summary>
		/// Initializes a new instance of the <see cref="OperationProgress"/> class.
		/// </summary>
		/// <param name="caption">Caption.</param>
		/// <exception cref="ArgumentNullException"><attr>caption</attr> is <see langword="null"/> or empty.</exception>
		protected OperationProgress(string caption)
		{
			// Every progress indicator must have a non-empty caption. This check runs before any
			// derived constructor body.
			Constraints.ParameterNotNullOrEmpty(caption, "caption");

			Caption = caption;
		}
		/// <summary>
		/// Caption.
		/// </summary>
		public string Caption { get; private set; }
	}
}
