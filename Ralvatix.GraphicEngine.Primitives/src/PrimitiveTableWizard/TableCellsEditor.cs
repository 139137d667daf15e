/*
 * Property-grid editor for a TableCellsEditingWrapper value. It opens a modal dialog on that
 * wrapper, and always hands the same wrapper back afterwards, whatever the dialog returns.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using Ralvatix.GraphicEngine.Primitives.PrimitiveTable;

namespace Ralvatix.GraphicEngine.Primitives.PrimitiveTableWizard
{
	/// <summary>
	/// Opens TableCellsEditorForm on Table.Cells; the form edits the table's cells in place.
	/// </summary>
	public class TableCellsEditor : UITypeEditor
	{
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.Modal;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			TableCellsEditingWrapper cells = value as TableCellsEditingWrapper;
			// Any other value goes to the base UITypeEditor, which returns it unchanged.
			if (cells == null)
				return base.EditValue(context, provider, value);

			using (TableCellsEditorForm form = new TableCellsEditorForm(cells))
			{
				form.ShowDialog();
			}
			return value;
		}
	}
}
