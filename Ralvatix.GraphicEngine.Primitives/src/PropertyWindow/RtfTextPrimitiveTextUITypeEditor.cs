/*
 * Property-grid editor for a string. It shows the text in a modal dialog and returns the dialog's
 * PrimitiveText only when the dialog closes with OK.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;

namespace Ralvatix.GraphicEngine.Primitives
{
	/// <summary>
	/// Edits RtfText.Text in RtfTextEditorForm; Cancel keeps the old text.
	/// </summary>
	public class RtfTextPrimitiveTextUITypeEditor : UITypeEditor
	{
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.Modal;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			using (RtfTextEditorForm form = new RtfTextEditorForm())
			{
				// A value that is not a string reaches the form as null.
				form.PrimitiveText = value as string;
				if (form.ShowDialog() == DialogResult.OK)
					return form.PrimitiveText;
			}
			return value;
		}
	}
}
