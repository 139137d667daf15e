/*
 * Drop-down editor offering the fixed line widths 1, 3, 6, 10, 12 and 20, each drawn as a black
 * sample line in an owner-drawn list box. EditValue builds a new list box on each call and
 * preselects the current width. It then blocks in DropDownControl until a left click picks an item
 * and closes the drop-down.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.UITypeEditors
{
	/// <summary>
	/// Line width type editor implementation.
	/// </summary>
	public class UILineWidthTypeEditor : UITypeEditor
	{
		/// <summary>
		/// Set by EditValue and read by the event handlers, so these fields refer to the latest
		/// drop-down only.
		/// </summary>
		private IWindowsFormsEditorService _editorService;
		private ListBox _listBox;

		/// <summary>
		/// EditValue implementation.
		/// </summary>
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			_editorService = (IWindowsFormsEditorService) provider.GetService(typeof (IWindowsFormsEditorService));
			_listBox = new ListBox();
			_listBox.DrawMode = DrawMode.OwnerDrawVariable;
			_listBox.DrawItem += List_DrawItem;
			_listBox.MeasureItem += List_MeasureItem;
			_listBox.Items.Add(1);
			_listBox.Items.Add(3);
			_listBox.Items.Add(6);
			_listBox.Items.Add(10);
			_listBox.Items.Add(12);
			_listBox.Items.Add(20);

			_listBox.BorderStyle = BorderStyle.None;
			_listBox.MouseUp += MouseUp;

			if (value != null)
			{
				for (int i = 0; i < _listBox.Items.Count; i++)
				{
					// The current value is unboxed as int. A width that is not in the list leaves
					// nothing preselected.
					if ((int) _listBox.Items[i] == (int) value)
					{
						_listBox.SelectedIndex = i;
						break;
					}
				}
			}

			_editorService.DropDownControl(_listBox);
			// SelectedIndex -1 means nothing was preselected or clicked, so the incoming value is
			// returned unchanged.
			object result = _listBox.SelectedIndex == -1 ? value : (int) _listBox.SelectedItem;
			_listBox.Dispose();
			return result;
		}

		/// <summary>
		/// GetEditStyle implementation.
		/// </summary>
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.DropDown;
		}

		#region Private methods

		private void MouseUp(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				// A click below the last item makes IndexFromPoint return -1. That clears the
				// selection, so the old value is kept.
				_listBox.SelectedIndex = _listBox.IndexFromPoint(e.X, e.Y);
				_editorService.CloseDropDown();
			}
		}
		private void List_DrawItem(object sender, DrawItemEventArgs e)
		{
			e.DrawBackground();
			var width = (int)_listBox.Items[e.Index];
			using (var pen = new Pen(Color.Black, width))
			{
				var r = e.Bounds;
				// Example: Bottom 30 and Height 12 give y = 24, the row's vertical middle.
				var y = r.Bottom - (r.Height / 2);
				e.Graphics.DrawLine(pen, 5, y, r.Width - 10, y);
			}
			e.DrawFocusRectangle();
		}
		private void List_MeasureItem(object sender, MeasureItemEventArgs e)
		{
			var width = (int)_listBox.Items[e.Index];
			// Widths under 10 get 12-pixel rows. Wider ones get the width plus 4, so 20 gives 24.
			if (width < 10)
				e.ItemHeight = 12;
			else
				e.ItemHeight = width + 4;
		}

		#endregion Private methods
	}
}
