/*
 * A drop-down property-grid editor for a float line width, offering six fixed widths from 1 to 20.
 * Each row is owner-drawn as a black line of its own width, and MeasureItem gives each row its own
 * height so thick lines fit. EditValue preselects the matching width, then blocks in
 * DropDownControl until a left click sets the selection and closes the drop-down. It then returns
 * the chosen width, or the original value when no item was hit.
 */
using System;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace Ralvatix.GraphicEngine
{
	public class UILineWidthTypeEditor : UITypeEditor
	{
		private System.Windows.Forms.Design.IWindowsFormsEditorService m_edSrv;
		private System.Windows.Forms.ListBox m_List;

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			m_edSrv=(System.Windows.Forms.Design.IWindowsFormsEditorService)
				provider.GetService(typeof(System.Windows.Forms.Design.IWindowsFormsEditorService));
 
			m_List=new System.Windows.Forms.ListBox();
			m_List.DrawMode=DrawMode.OwnerDrawVariable;

			m_List.DrawItem += new DrawItemEventHandler(List_DrawItem);
			m_List.MeasureItem += new MeasureItemEventHandler(m_List_MeasureItem);
			m_List.Items.Add(1.0f);
			m_List.Items.Add(3.0f);
			m_List.Items.Add(6.0f);
			m_List.Items.Add(10.0f);
			m_List.Items.Add(12.0f);
			m_List.Items.Add(20.0f);
			m_List.BorderStyle=BorderStyle.None;
			m_List.MouseUp +=new MouseEventHandler(MouseUp);

			if (value!=null) {
				for (int i=0; i<m_List.Items.Count; i++) { 
					// Matching uses exact float equality, so a current width such as 2.5 that is
					// not in the list preselects nothing.
					if ((float)m_List.Items[i] == (float)value) {
						m_List.SelectedIndex=i;
						break;
					}
				}
			}
		
			m_edSrv.DropDownControl(m_List);

			// IndexFromPoint gives -1 when the click misses every item, and then the original
			// value is kept.
			object result=((m_List.SelectedIndex==(-1))?value:(float)m_List.SelectedItem);
			m_List.Dispose();
			return result; 
		}

		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return(UITypeEditorEditStyle.DropDown);
		}

		private void MouseUp(object  sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (e.Button==MouseButtons.Left) {
				m_List.SelectedIndex=m_List.IndexFromPoint(e.X,e.Y);			
				m_edSrv.CloseDropDown();
			}
		}

		private void List_DrawItem(object sender, System.Windows.Forms.DrawItemEventArgs e)
		{
			e.DrawBackground();

			float w=(float)(m_List.Items[e.Index]);
			using (Pen pen=new Pen(Color.Black,w)) {
				Rectangle r=e.Bounds;
				int y=r.Bottom-r.Height/2;
				// Draws the line from x=5 to 10 pixels short of the item width, at the row's
				// vertical middle.
				e.Graphics.DrawLine(pen,5,y,r.Width-10,y);
			}
			e.DrawFocusRectangle();
		}

		private void m_List_MeasureItem(object sender, System.Windows.Forms.MeasureItemEventArgs e)
		{
			float w=(float)(m_List.Items[e.Index]);
			// Widths under 10 get a 12-pixel row; wider ones get the width plus 4, e.g. 20 gives
			// 24.
			if(w<10) {
				e.ItemHeight=12;
			}
			else {
				e.ItemHeight=(int)w+4;
			}
		}
	}
}
