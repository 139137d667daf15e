using System;

namespace Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets
{
	/// <summary>
	/// An event of change tab page in the <see cref="ObjectPropertySheetTabControl"/> before change.
	/// </summary>
	public class BeforeSelectObjectEventArgs<T> : EventArgs
	{
		/// <summary>
		/// Once set to true, Cancel can no longer be cleared. A later handler cannot undo an
		/// earlier handler's veto.
		/// </summary>
		private bool m_Cancel;

		/// <summary>
		/// Constructor with parameters.
		/// </summary>
		/// <param name="isSelecting">Indicator <see langword="true"/> if selected is occurs else <see langword="false"/> if deselected occurred.</param>
		/// <param name="item">Selecting or deselecting item.</param>
		public BeforeSelectObjectEventArgs(bool isSelecting, T item)
		{
			IsSelecting = isSelecting;
			Item = item;
		}

		/// <summary>
		/// Cancellation indicator of an event.
		/// </summary>
		/// <value><see langword="true"/> When cancel occurs otherwise no.</value>
		public bool Cancel
		{
			get
			{
				return m_Cancel;
			}
			set
			{
				// Ignoring writes after a cancel keeps the first veto in force.
				if (m_Cancel)
				{
					return;
				}
				m_Cancel = value;
			}
		}

		/// <summary>
		/// Indicator of event type.
		/// </summary>
		/// <value><see langword="true"/> if selected; otherwise a press of deselecting.</value>
		public bool IsSelecting { get; private set; }

		/// <summary>
		/// An event object.
		/// </summary>
		public T Item { get; private set; }
	}
}
