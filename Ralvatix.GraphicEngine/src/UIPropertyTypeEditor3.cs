/*
 * Two drop-down editors that let a float property be picked from a fixed list of percentage
 * strings. Each EditValue fills a plain list and preselects the entry equal to the current value.
 * It then blocks in DropDownControl until a left click picks an item and closes the drop-down.
 * Afterwards it parses the chosen string back to a number with the invariant culture and disposes
 * the list in a finally block. UIPercentValueTypeEditor works in whole percent (50 means 50%),
 * while UIZoomValueTypeEditor works in fractions (0.5 means 50%).
 */
using System;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Globalization;

namespace Ralvatix.GraphicEngine
{
	/// <summary>
	/// Вспомогательный класс для работы с расширенным значением свойства процента окраски
	/// </summary>
	public class UIPercentValueTypeEditor : UITypeEditor
	{
		/// <summary>
		/// Kept in fields so MouseUp can reach the list and close the drop-down.
		/// </summary>
		private System.Windows.Forms.Design.IWindowsFormsEditorService m_edSrv;
		private System.Windows.Forms.ListBox m_List;

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			m_edSrv=(System.Windows.Forms.Design.IWindowsFormsEditorService)
				provider.GetService(typeof(System.Windows.Forms.Design.IWindowsFormsEditorService));
 
			m_List=new System.Windows.Forms.ListBox();

			m_List.Items.Add("100%");
			m_List.Items.Add("90%");
			m_List.Items.Add("80%");
			m_List.Items.Add("70%");
			m_List.Items.Add("60%");
			m_List.Items.Add("50%");
			m_List.Items.Add("40%");
			m_List.Items.Add("30%");
			m_List.Items.Add("20%");
			m_List.Items.Add("10%");
			m_List.Items.Add("0%");

			m_List.Height = m_List.ItemHeight *  m_List.Items.Count ;
			m_List.BorderStyle=BorderStyle.None;

			if (value!=null) {
				for (int i=0; i<m_List.Items.Count; i++) {
					string s=m_List.Items[i] as string;
					string w=s.Trim('%');
					// Strips the percent sign and parses the rest, e.g. "70%" becomes 70.
					float zval=Convert.ToSingle(w,CultureInfo.InvariantCulture);
					// The current value is rounded before matching, so 69.6 preselects "70%",
					// while 65 matches no entry and nothing is selected.
					if(zval==Math.Round((double)(float)value)) {
						m_List.SelectedIndex=i;
						break;
					}
				}
			}

			m_List.MouseUp += new MouseEventHandler(MouseUp);

			// The UITypeEditor provides a reference to the
			// IWindowsFormsEditorService instance, allowing us
			// to drop down a list from our editor.
			// We simply call DropDownControl and pass in
			// the control we want.
			//
			m_edSrv.DropDownControl(m_List);
			// Detaches the handler once the drop-down has closed, since the list is disposed right
			// after.
			m_List.MouseUp -= new MouseEventHandler(MouseUp);
			try {
				if(m_List.SelectedIndex==-1) {
					return(value);
				}
				string str=m_List.Items[m_List.SelectedIndex] as string;
				str=str.Trim('%');
				// Returns the whole percentage as a float, e.g. "30%" gives 30.
				return(Convert.ToSingle(str,CultureInfo.InvariantCulture));
			} finally {
				m_List.Dispose();
			}
		}

		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return(UITypeEditorEditStyle.DropDown) ;
		}

		private void MouseUp(object  sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (e.Button==MouseButtons.Left) {
				// A left click selects the item under the pointer, or -1 when none is hit, and
				// closing the drop-down lets EditValue resume after DropDownControl.
				m_List.SelectedIndex = m_List.IndexFromPoint(e.X, e.Y) ;			
				m_edSrv.CloseDropDown() ;
			}
		}
	}

	/// <summary>
	/// Вспомогательный класс для работы со свойством масштабирования
	/// </summary>
	public class UIZoomValueTypeEditor : UITypeEditor
	{
		private System.Windows.Forms.Design.IWindowsFormsEditorService m_edSrv;
		private System.Windows.Forms.ListBox m_List;

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			m_edSrv = (System.Windows.Forms.Design.IWindowsFormsEditorService)
				provider.GetService(typeof(System.Windows.Forms.Design.IWindowsFormsEditorService));
 
			m_List = new System.Windows.Forms.ListBox();

			m_List.Items.Add("500%");
			m_List.Items.Add("200%");
			m_List.Items.Add("150%");
			m_List.Items.Add("100%");
			m_List.Items.Add("75%");
			m_List.Items.Add("50%");
			m_List.Items.Add("25%");
			m_List.Items.Add("10%");
			// Sized to show all eight entries at once.
			m_List.Height=m_List.ItemHeight*m_List.Items.Count;
			m_List.BorderStyle=BorderStyle.None;

			// A null value preselects nothing; otherwise it is read as a fraction, so 0.75 matches
			// "75%".
			for (int i=0; value!=null && i<m_List.Items.Count; i++) {
				string s=m_List.Items[i] as string;
				string w=s.Trim('%');
				float zval=Convert.ToSingle(w,CultureInfo.InvariantCulture);
				// Compares the entry with the value times 100, rounded, e.g. 1.5 gives 150 and
				// preselects "150%".
				if(Math.Floor((double)zval)==Math.Round((double)((float)value*100))) {
					m_List.SelectedIndex=i;
					break;
				}
			}

			m_List.MouseUp+=new MouseEventHandler(MouseUp);
			m_edSrv.DropDownControl(m_List);

			try {
				if(m_List.SelectedIndex==(-1)) {
					return(value);
				}
				string str=m_List.Items[m_List.SelectedIndex] as string;
				str=str.Trim('%');
				// Divides by 100 so the choice comes back as a fraction, e.g. "25%" gives 0.25.
				return(Convert.ToSingle(str,CultureInfo.InvariantCulture)/100.0f);
			} finally {
				m_List.Dispose();
			}
		}

		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return(UITypeEditorEditStyle.DropDown) ;
		}

		private void MouseUp(object  sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (e.Button==MouseButtons.Left) {
				m_List.SelectedIndex=m_List.IndexFromPoint(e.X, e.Y) ;			
				m_edSrv.CloseDropDown() ;
			}
		}
	}
}
