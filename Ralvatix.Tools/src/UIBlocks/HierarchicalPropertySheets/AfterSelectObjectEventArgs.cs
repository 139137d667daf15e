using System;

namespace Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets
{
	/// <summary>
	/// An event of change tab page in the <see cref="ObjectPropertySheetTabControl"/>.
	/// </summary>
	public class AfterSelectObjectEventArgs<T> : EventArgs
	{
		/// <summary>
		/// Constructor with parameters.
		/// </summary>
		/// <param name="isSelected">Indicator <see langword="true"/> if selected is occurs else <see langword="false"/> if deselected occurred.</param>
		/// <param name="item">Selecting or deselecting item.</param>
		public AfterSelectObjectEventArgs(bool isSelected, T item)
		{
			// Both values are set once and exposed read-only, so every handler sees the same data.
			IsSelected = isSelected;
			Item = item;
		}

		/// <summary>
		/// Indicator of event type.
		/// </summary>
		/// <value><see langword="true"/> if selected; otherwise a press of deselecting.</value>
		public bool IsSelected { get; private set; }

		/// <summary>
		/// An event object.
		/// </summary>
		public T Item { get; private set; }
	}
}
