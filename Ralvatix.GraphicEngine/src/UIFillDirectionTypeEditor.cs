/*
 * A modal property editor for FillDirectionInfo. EditValue opens a FillDirectionForm seeded with
 * the current value and returns the form's value only when the form closes with OK; otherwise it
 * returns the original. PaintValue draws a gray rectangle showing how much of the thumbnail each
 * axis fills and from which side.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;

namespace Ralvatix.GraphicEngine
{
	public class UIFillDirectionTypeEditor : UITypeEditor
	{
		private System.Windows.Forms.Design.IWindowsFormsEditorService m_edSrv;

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			m_edSrv = (System.Windows.Forms.Design.IWindowsFormsEditorService)
				provider.GetService(typeof(System.Windows.Forms.Design.IWindowsFormsEditorService));
 
			using(FillDirectionForm form = new FillDirectionForm()) {
				if(value!=null) {
					form.FillDirectionInfo=(FillDirectionInfo)(value);
				}
				if(form.ShowDialog()==System.Windows.Forms.DialogResult.OK) {
					return(form.FillDirectionInfo);
				}
			}
			return(value);
		}

		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return(UITypeEditorEditStyle.Modal) ;
		}

		public override bool GetPaintValueSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		/// <summary>
		/// использует метод PaintValue для рисования миниатюры значения свойства fillorientation
		/// </summary>
		/// <param name="e"></param>
		public override void PaintValue(PaintValueEventArgs e)
		{
			if(e.Value==null) {
				return;
			}

			FillDirectionInfo info = (FillDirectionInfo)(e.Value);
			Rectangle rect = e.Bounds;
			RectangleF recF = (RectangleF)rect;
			recF.Width--;
			recF.Height--;

			if(info.FillOrientationX==FillOrientationX.Direct) {
				recF.Width=recF.Width*(info.FillPercentX/100.0f);
			}
			else {
				// Any other X orientation anchors the bar to the right edge, e.g. a width of 99
				// with FillPercentX 40 shrinks to 39.6 and the bar moves right by 59.4.
				float xp=recF.Width;
				recF.Width=recF.Width*(info.FillPercentX/100.0f);
				recF.Offset(xp-recF.Width,0.0f);
			}

			if(info.FillOrientationY==FillOrientationY.Direct) {
				recF.Height=recF.Height*(info.FillPercentY/100.0f);
			}
			else {
				// Any other Y orientation likewise anchors the bar to the bottom, moving it down
				// by the height that was removed.
				float yp=recF.Height;
				recF.Height=recF.Height*(info.FillPercentY/100.0f);
				recF.Offset(0.0f,yp-recF.Height);
			}

			// Ceiling rounds each float coordinate and size up to whole pixels for FillRectangle.
			e.Graphics.FillRectangle(Brushes.Gray,Rectangle.Ceiling(recF));
		}
	}
}
