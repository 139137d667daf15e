using System;
using System.ComponentModel;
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

        /// <summary>
        /// The item picked in the combo box is the cell's value; a list that takes no typed text hands back an empty
        /// text when nothing was picked, and then the value stays.
        /// </summary>
        public override object ParseFormattedValue(object formattedValue, DataGridViewCellStyle cellStyle, TypeConverter formattedValueTypeConverter, TypeConverter valueTypeConverter)
        {
            var column = OwningColumn as DataGridComboBoxColumn;
            return column != null && column.DropDownStyle == ComboBoxStyle.DropDownList && string.Empty.Equals(formattedValue) ? Value : formattedValue;
        }

        public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
        {
            // No text box cell's base call: Mono's puts its own text box in the grid in place of the combo box.
            var control = DataGridView.EditingControl as DataGridComboBoxControl;
            var column = OwningColumn as DataGridComboBoxColumn;
            if (control == null || column == null)
                return;

            // Mono hands the control its grid only after this call; a selection change below needs it.
            control.EditingControlDataGridView = DataGridView;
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
