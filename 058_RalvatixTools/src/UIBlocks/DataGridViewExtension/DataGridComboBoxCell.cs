using System;
using System.Windows.Forms;

namespace Ralvatix.Tools.UIBlocks.DataGridViewExtension
{
    /// <summary>
    /// Cell of a <see cref="DataGridComboBoxColumn"/>: edited in a combo box that offers the
    /// column's items with the column's drop-down style.
    /// </summary>
    public class DataGridComboBoxCell : DataGridViewTextBoxCell
    {
        public override Type EditType
        {
            get { return typeof(DataGridComboBoxControl); }
        }

        public override Type ValueType
        {
            get { return typeof(object); }
        }

        public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
        {
            base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);
            var control = DataGridView.EditingControl as DataGridComboBoxControl;
            var column = OwningColumn as DataGridComboBoxColumn;
            if (control == null || column == null)
                return;

            control.DropDownStyle = column.DropDownStyle;
            control.Items.Clear();
            if (column.Items != null)
                control.Items.AddRange(column.Items.ToArray());
            control.Text = Value == null ? string.Empty : Value.ToString();
            if (Value != null && control.Items.Contains(Value))
                control.SelectedItem = Value;
        }
    }
}
