/*
 * Drop-down property-grid editor for a TableBounds value. EditValue reads which edges the edited
 * object allows to change, builds a two-column panel in which AddEdge adds a label and a style
 * list for each of the six edges, and shows it through the editor service. Once the drop-down
 * closes, it builds a TableBounds from the six selections in top, left, bottom, right, horizontal,
 * vertical order.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Ralvatix.GraphicEngine.Primitives.PrimitiveTableWizard;

namespace Ralvatix.GraphicEngine.Primitives.PrimitiveTable
{
    /// <summary>
    /// Drop-down editor of TableBounds: one style box per edge; the edges the item's
    /// ITableBoundsEditorCallback reports as disabled keep their style. Returns a new TableBounds.
    /// </summary>
    public class TableBoundsEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // A null or non-TableBounds value is edited as a new TableBounds, so the lists always
            // have a starting style.
            TableBounds bounds = value as TableBounds ?? new TableBounds();
            IWindowsFormsEditorService service = provider != null ?
                (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService)) : null;
            // Without an editor service no drop-down can be shown, so the value is returned
            // unchanged.
            if (service == null)
                return value;

            ITableBoundsEditorCallback callback = context != null ? context.Instance as ITableBoundsEditorCallback : null;
            // An object that gives no callback gets all six flags true.
            TableBoundsState state = callback != null ? callback.GetTableBoundsState() :
                new TableBoundsState(true, true, true, true, true, true);

            TableLayoutPanel panel = new TableLayoutPanel { ColumnCount = 2, AutoSize = true };
            ComboBox top = AddEdge(panel, @"Top", bounds.Top, state.TopEnable);
            ComboBox left = AddEdge(panel, @"Left", bounds.Left, state.LeftEnable);
            ComboBox bottom = AddEdge(panel, @"Bottom", bounds.Bottom, state.BottomEnable);
            ComboBox right = AddEdge(panel, @"Right", bounds.Right, state.RightEnable);
            ComboBox horz = AddEdge(panel, @"Horz", bounds.Horz, state.HorzEnable);
            ComboBox vert = AddEdge(panel, @"Vert", bounds.Vert, state.VertEnable);
            // DropDownControl blocks until the drop-down closes, so the selections below are the
            // user's final choices.
            service.DropDownControl(panel);

            TableBounds result = new TableBounds(
                (TableBoundStyle)top.SelectedItem, (TableBoundStyle)left.SelectedItem,
                (TableBoundStyle)bottom.SelectedItem, (TableBoundStyle)right.SelectedItem,
                (TableBoundStyle)horz.SelectedItem, (TableBoundStyle)vert.SelectedItem);
            panel.Dispose();
            // When nothing changed the original instance is returned, so the grid sees no new
            // value.
            return result.Equals(bounds) ? value : result;
        }

        private static ComboBox AddEdge(TableLayoutPanel panel, string name, TableBoundStyle style, bool enabled)
        {
            ComboBox box = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Enabled = enabled };
            // The list offers every TableBoundStyle value; a disabled box still shows the current
            // style but cannot change it.
            foreach (TableBoundStyle item in Enum.GetValues(typeof(TableBoundStyle)))
                box.Items.Add(item);
            box.SelectedItem = style;
            // The label and the box fill the panel's two columns, giving one row per edge.
            panel.Controls.Add(new Label { Text = name, AutoSize = true });
            panel.Controls.Add(box);
            return box;
        }
    }
}
