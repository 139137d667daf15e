using System;
using System.Windows.Forms;

namespace Ralvatix.Tools.Colors
{
	/// <summary>
	/// Borderless form around a <see cref="ColorXSelectionControl" />, shown as the drop-down of
	/// the color editors and combo boxes.
	/// </summary>
	public class ColorXSelectionPopupDialog : Form
	{
		private ColorXSelectionControl _selectionControl;

		/// <summary>
		/// Raised when a color has been picked.
		/// </summary>
		public event EventHandler SelectedChanged;

		public ColorXSelectionPopupDialog(ColorX color)
		{
			_selectionControl = new ColorXSelectionControl(color);
			_selectionControl.Dock = DockStyle.Fill;
			_selectionControl.SelectedChanged += OnSelectionControlSelectedChanged;

			// Hosted inside a drop-down, never a window of its own; it shows itself while it is in one (OnParentChanged).
			TopLevel = false;
			FormBorderStyle = FormBorderStyle.None;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.Manual;
			ClientSize = _selectionControl.Size;
			Controls.Add(_selectionControl);
		}

		public ColorX ColorX
		{
			get { return _selectionControl.ColorX; }
			set { _selectionControl.ColorX = value; }
		}

		/// <summary>
		/// OK once a color has been picked.
		/// </summary>
		public DialogResult Result
		{
			get { return _selectionControl.Result; }
		}

		public bool IsColorSelecting
		{
			get { return _selectionControl.IsColorSelecting; }
		}

		public bool IsModalDialogColorSelecting
		{
			get { return _selectionControl.IsModalDialogColorSelecting; }
		}

		/// <summary>
		/// Shown when put in a drop-down, hidden when taken out: Mono's property grid adds it to its drop-down without
		/// showing it and, when closing, only takes it out, so the color editor's wait sees it shown and hidden.
		/// </summary>
		protected override void OnParentChanged(EventArgs e)
		{
			base.OnParentChanged(e);
			Visible = Parent != null;
		}

		private void OnSelectionControlSelectedChanged(object sender, EventArgs e)
		{
			if (SelectedChanged != null)
			{
				SelectedChanged(this, EventArgs.Empty);
			}
		}
	}
}
