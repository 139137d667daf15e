/*
 * A drop-down property-grid editor for a DashStyle value. EditValue builds an owner-drawn list of
 * five dash styles and preselects the current value. It then blocks in DropDownControl until a
 * left click closes the drop-down. The MouseUp handler sets the selection from the click point and
 * closes the drop-down, after which EditValue reads the selection, disposes the list and returns
 * the result. The service and list live in fields so the handlers can reach them, so each
 * EditValue call must finish before the next one starts. PaintValue draws the same style of sample
 * line as the thumbnail beside the property.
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
	public class UIDashStyleTypeEditor : UITypeEditor
	{
		private System.Windows.Forms.Design.IWindowsFormsEditorService m_edSrv;
		private System.Windows.Forms.ListBox m_List;

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			m_edSrv = (System.Windows.Forms.Design.IWindowsFormsEditorService)
				provider.GetService(typeof(System.Windows.Forms.Design.IWindowsFormsEditorService));
 
			m_List = new System.Windows.Forms.ListBox();
			m_List.DrawMode = DrawMode.OwnerDrawFixed;

			m_List.DrawItem+=new DrawItemEventHandler(List_DrawItem);
			m_List.Items.Add(DashStyle.Solid);
			m_List.Items.Add(DashStyle.Dash);
			m_List.Items.Add(DashStyle.DashDot);
			m_List.Items.Add(DashStyle.DashDotDot);
			m_List.Items.Add(DashStyle.Dot);

			// Sizes the list so all five fixed-height items show without scrolling.
			m_List.Height = m_List.ItemHeight *  m_List.Items.Count ;
			m_List.BorderStyle=BorderStyle.None;
			m_List.MouseUp +=new MouseEventHandler(MouseUp);

			if (value!=null) {
				for (int i=0; i<m_List.Items.Count; i++)
				{ 
					if ((DashStyle)m_List.Items[i] == (DashStyle)value) {
						m_List.SelectedIndex = i;
						break;
					}
				}
			}
		
            m_edSrv.DropDownControl(m_List);

			// A click that misses every item leaves SelectedIndex at -1, so the incoming value is
			// returned unchanged.
			object result = ( m_List.SelectedIndex==(-1)?value:(DashStyle)m_List.SelectedItem );
			m_List.Dispose();
			return result; 
		}

		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return(UITypeEditorEditStyle.DropDown) ;
		}

		private void MouseUp(object  sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (e.Button==MouseButtons.Left) {
				m_List.SelectedIndex = m_List.IndexFromPoint(e.X, e.Y) ;			
				m_edSrv.CloseDropDown() ;
			}
		}

		private void List_DrawItem(object sender, System.Windows.Forms.DrawItemEventArgs e)
		{
			e.DrawBackground() ;

			DashStyle s = (DashStyle)m_List.Items[e.Index];
			using (Pen pen = new Pen(Color.Black,2)) {
				pen.DashStyle=s;
				Rectangle r = e.Bounds;
				// y is the vertical middle of the item, e.g. Bounds Y=16 and Height=16 give y = 32
				// - 8 = 24.
				int y = r.Bottom-r.Height/2;
				e.Graphics.DrawLine(pen,5,y,r.Width-10,y);
			}
			e.DrawFocusRectangle() ;
		}

		/// <summary>
		/// используется ли метод
		/// PaintValue
		/// </summary>
		/// <param name="context"></param>
		/// <returns></returns>
		public override bool GetPaintValueSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		/// <summary>
		/// использует метод PaintValue для рисования миниатюры значения свойства dash
		/// </summary>
		/// <param name="e"></param>
		public override void PaintValue(PaintValueEventArgs e)
		{
			if(e.Value==null) {
				return;
			}

			DashStyle s = (DashStyle)e.Value;
			using (Pen pen = new Pen(Color.Black,2)) {
				pen.DashStyle=s;
				Rectangle r = e.Bounds;
				int y = r.Bottom-r.Height/2;
				e.Graphics.DrawLine(pen,e.Bounds.X+2,y,r.Width-1,y);
			}			
		}
	}
}
