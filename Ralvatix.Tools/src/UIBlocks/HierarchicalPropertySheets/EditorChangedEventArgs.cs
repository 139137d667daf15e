using System;

namespace Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets
{
	/// <summary>
	/// Represents data for the end of editing.
	/// </summary>
	public class EditorChangedEventArgs : EventArgs
	{
		/// <summary>
		/// Constructor with parameters.
		/// </summary>
		/// <param name="isCommit"><see langword="true"/> if changes are committed; otherwise <see langword="false"/>.</param>
		public EditorChangedEventArgs(bool isCommit)
		{
			// This is set once at construction and exposed read-only.
			IsCommitChanges = isCommit;
		}

		/// <summary>
		/// Indicator of committing changes.
		/// </summary>
		public bool IsCommitChanges { get; private set; }
	}
}
