/*
 * Owner-draws toolbox items as rows showing an icon and a name. Its own highlighted index is kept
 * in m_selectedIndex and copied into the base list's selection on each repaint. Mouse presses and
 * the Up and Down keys move that index, and a double click or Enter raises ToolItemPicked with it.
 * Index 0 is the starting row, and the index falls back to it when it runs past the item count.
 */
using System.Drawing;
using System.Windows.Forms;
using Ralvatix.Reporting.Designer.Resources;
using System.Drawing.Design;
using Ralvatix.Tools;
using System;

namespace Ralvatix.Reporting.Designer.Toolbox
{
	class ToolListBox : ListBox
	{
		/// <summary>
		/// Highlighted row. After the items change it can exceed Items.Count - 1, so the mouse and
		/// key handlers reset it to 0 before use.
		/// </summary>
		int m_selectedIndex;
		public ToolListBox()
		{
			Initialise();
		}

		public new int SelectedIndex
		{
			get
			{
				return base.SelectedIndex;
			}
			set
			{
				// The old row's bounds are taken before the index changes, so both the old and the
				// new row are repainted.
				Rectangle lastSelectedBounds = GetItemRectangle(m_selectedIndex);
				m_selectedIndex = value;
				InvalidateInternal(lastSelectedBounds);
			}
		}

		protected override void OnDrawItem(DrawItemEventArgs e)
		{
			base.OnDrawItem(e);
            
			if (Items.Count < 1)
			{
				return;
			}

			//set the color for text drawing
			Brush brush = SystemBrushes.ControlText;	
			if (e.Index == m_selectedIndex)
			{
				e.Graphics.FillRectangle(SystemBrushes.Highlight, e.Bounds);
				brush = SystemBrushes.HighlightText;
			}
			
			ToolboxItem toolItem = (ToolboxItem)Items[e.Index];

			//calculate the rectangles to be used for images and text
			// Mono's ToolboxItem(Type) finds no toolbox bitmap and leaves Bitmap null; a blank one stands in.
			Bitmap bitmap = toolItem.Bitmap ?? new Bitmap(16, 16);
			// The icon is centred vertically: for an 18-pixel row and a 16-pixel bitmap, top = Y +
			// 9 - 8 = Y + 1.
			Rectangle itemImageBounds = new Rectangle(e.Bounds.Location.X, e.Bounds.Location.Y + e.Bounds.Height / 2 - bitmap.Height / 2, bitmap.Width, bitmap.Height);
			// The text starts 5 pixels right of the icon.
			Rectangle itemTextBounds = new Rectangle(e.Bounds.Location.X + itemImageBounds.Width + 5,
				e.Bounds.Location.Y, e.Bounds.Width - itemImageBounds.Width, e.Bounds.Height);
			
			StringFormat stringFormat = new StringFormat();
			stringFormat.LineAlignment = StringAlignment.Center;
			stringFormat.Alignment = StringAlignment.Near;
			stringFormat.Trimming = StringTrimming.Character;
            
			//Draw image and show it's text name
			e.Graphics.DrawImage(bitmap, itemImageBounds);
			e.Graphics.DrawString(toolItem.DisplayName, FontHelper.CreateFont("Tahoma", 11f, FontStyle.Regular, GraphicsUnit.World), brush, itemTextBounds, stringFormat);
			stringFormat.Dispose();
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			if (m_selectedIndex > Items.Count - 1)
			{
				m_selectedIndex = 0;
			}

			Rectangle oldSelectedBounds = GetItemRectangle(m_selectedIndex);
			// IndexFromPoint gives -1 below the last row, which leaves the highlight where it was.
			int index = IndexFromPoint(e.X, e.Y);
			if (index > -1)
			{
				m_selectedIndex = index;
			}
			InvalidateInternal(oldSelectedBounds);
			if (m_selectedIndex > -1 && e.Clicks == 2)
			{
				// Reads base.SelectedIndex, which InvalidateInternal has just set to
				// m_selectedIndex.
				OnToolItemPicked(SelectedIndex);
			}
			base.OnMouseDown(e);
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			if (m_selectedIndex > Items.Count - 1)
			{
				m_selectedIndex = 0;
			}

			Rectangle oldSelectedBounds = GetItemRectangle(m_selectedIndex);

			switch (e.KeyCode) 
			{
				// Up stops at the first row and Down stops at the last.
				case Keys.Up:
					if (m_selectedIndex > 0)
					{
						--m_selectedIndex;
						InvalidateInternal(oldSelectedBounds);
					}
					break;
					
				case Keys.Down:
					if (m_selectedIndex + 1 < Items.Count)
					{
						++m_selectedIndex;
						InvalidateInternal(oldSelectedBounds);
					}
					break;

				case Keys.Enter:
					OnToolItemPicked(SelectedIndex);
					InvalidateInternal(oldSelectedBounds);
					break;
			}
			base.OnKeyDown(e);
		}
						
		protected void OnToolItemPicked(int index)
		{
			if (ToolItemPicked != null)
			{
				ToolItemPicked(this, new ToolPickedEventArgs(index));
			}
		}

		#region private
	
		private void InvalidateInternal(Rectangle lastSelectedBounds)
		{
			// Keeps the base selection in step with the owner-drawn highlight, then repaints the
			// old and new rows.
			base.SelectedIndex = m_selectedIndex;
			Invalidate(lastSelectedBounds);
			if (m_selectedIndex > -1)
			{
				Invalidate(GetItemRectangle(m_selectedIndex));
			}
		}

		private void Initialise()
		{
			DrawMode = DrawMode.OwnerDrawFixed;
			SelectionMode = SelectionMode.One;
			m_selectedIndex = 0;
		}

		#endregion

		public event EventHandler<ToolPickedEventArgs> ToolItemPicked;
	}

	class ToolPickedEventArgs : EventArgs
	{
		public int ToolIndex;

		public ToolPickedEventArgs(int toolIndex)
		{
			ToolIndex = toolIndex;
		}
	}
}
