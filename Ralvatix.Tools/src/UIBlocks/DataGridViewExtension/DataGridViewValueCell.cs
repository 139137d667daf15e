/*
 * Lets one column hold values whose type varies by row. A delegate passed at construction is asked
 * for the current type each time the grid needs it, and EditType uses that type to pick a check
 * box for bool and a text box otherwise. ParseFormattedValue turns typed text into that type, and
 * GetFormattedValue passes bool values unchanged to the check box and gives text for the rest. The
 * companion check box control tells the grid about edits by marking the current cell dirty as soon
 * as it toggles.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;

namespace Ralvatix.Tools.UIBlocks.DataGridViewExtension
{
    /// <summary>
    /// Cell that edits a value of the type its handler gives for the current row: a check box for
    /// bool, a text box for the rest.
    /// </summary>
    public class DataGridViewValueCell : DataGridViewTextBoxCell
    {
        /// <summary>
        /// Delegate queried for the row's value type; when it is null the cell behaves as plain
        /// text and nothing is converted.
        /// </summary>
        protected GetValueTypeHandler m_getValueTypeHandler;

        public DataGridViewValueCell()
        {
        }

        public DataGridViewValueCell(GetValueTypeHandler getValueTypeHandler)
        {
            m_getValueTypeHandler = getValueTypeHandler;
        }

        private Type CurrentValueType
        {
            // The delegate is called anew on every read, so nothing is cached and the answer can
            // differ between calls.
            get { return m_getValueTypeHandler != null ? m_getValueTypeHandler() : null; }
        }

        public override Type EditType
        {
            get
            {
                Type type = CurrentValueType;
                // Any other type, and a null one, gets the standard text box editor.
                if (type == typeof(bool))
                    return typeof(DataGridViewBooleanEditingControl);
                return typeof(DataGridViewTextBoxEditingControl);
            }
        }

        /// <summary>
        /// Object here and in FormattedValueType lets a cell hold any type, and lets the check box
        /// hand over a bool while the text box hands over a string.
        /// </summary>
        public override Type ValueType
        {
            get { return typeof(object); }
        }

        public override Type FormattedValueType
        {
            get { return typeof(object); }
        }

        /// <summary>
        /// Text is converted to the row's value type; other edited objects are stored as they are.
        /// </summary>
        public override object ParseFormattedValue(object formattedValue, DataGridViewCellStyle cellStyle, TypeConverter formattedValueTypeConverter, TypeConverter valueTypeConverter)
        {
            Type type = CurrentValueType;
            string text = formattedValue as string;
            // Non-text results such as the check box's bool pass through unchanged, as do values
            // when the type is unknown or is string or object.
            if (text == null || type == null || type == typeof(string) || type == typeof(object))
                return formattedValue;
            // An emptied text box clears the cell to null rather than asking the converter to read
            // an empty string.
            if (text.Length == 0)
                return null;
            // Example: with the handler returning int, "42" becomes the int 42 through the type's
            // converter in the current culture; text the converter cannot read, such as "abc",
            // makes it throw.
            return TypeDescriptor.GetConverter(type).ConvertFromString(null, CultureInfo.CurrentCulture, text);
        }

        protected override object GetFormattedValue(object value, int rowIndex, ref DataGridViewCellStyle cellStyle, TypeConverter valueTypeConverter, TypeConverter formattedValueTypeConverter, DataGridViewDataErrorContexts context)
        {
            if (value == null)
                return null;
            // A bool stays a bool so the check box editor can take it; any other value is shown as
            // its ToString text, and null as nothing.
            return value is bool ? value : value.ToString();
        }

        public override object Clone()
        {
            var clone = (DataGridViewValueCell)base.Clone();
            // Copying the delegate lets cells cloned from the column template ask the same handler
            // for their row's type.
            clone.m_getValueTypeHandler = m_getValueTypeHandler;
            return clone;
        }
    }

    /// <summary>
    /// Check box that edits a bool cell.
    /// </summary>
    public class DataGridViewBooleanEditingControl : CheckBox, IDataGridViewEditingControl
    {
        /// <summary>
        /// Set by every check toggle and read by the grid to learn whether the cell has an edit to
        /// commit.
        /// </summary>
        private bool m_valueChanged;

        public DataGridView EditingControlDataGridView { get; set; }

        public int EditingControlRowIndex { get; set; }

        public bool EditingControlValueChanged
        {
            get { return m_valueChanged; }
            set { m_valueChanged = value; }
        }

        public object EditingControlFormattedValue
        {
            get { return Checked; }
            // A bool is taken as is; any other value checks the box only when its text is "true"
            // in any letter case, so "TRUE" checks it while "1" or null clear it.
            set { Checked = value is bool ? (bool)value : value != null && bool.TrueString.Equals(value.ToString(), StringComparison.OrdinalIgnoreCase); }
        }

        public Cursor EditingPanelCursor
        {
            get { return Cursor; }
        }

        public bool RepositionEditingControlOnValueChange
        {
            get { return false; }
        }

        public void ApplyCellStyleToEditingControl(DataGridViewCellStyle dataGridViewCellStyle)
        {
            BackColor = dataGridViewCellStyle.BackColor;
            // Centres the box in the cell whatever alignment the cell style carries.
            CheckAlign = System.Drawing.ContentAlignment.MiddleCenter;
        }

        public bool EditingControlWantsInputKey(Keys keyData, bool dataGridViewWantsInputKey)
        {
            // Space stays with the check box so it can toggle; other keys go to the check box only
            // when the grid does not claim them.
            return (keyData & Keys.KeyCode) == Keys.Space || !dataGridViewWantsInputKey;
        }

        public object GetEditingControlFormattedValue(DataGridViewDataErrorContexts context)
        {
            return EditingControlFormattedValue;
        }

        public void PrepareEditingControlForEdit(bool selectAll)
        {
        }

        protected override void OnCheckedChanged(EventArgs e)
        {
            base.OnCheckedChanged(e);
            // Flagging the change and marking the current cell dirty tells the grid the cell was
            // edited, so the new state gets committed.
            m_valueChanged = true;
            if (EditingControlDataGridView != null)
                EditingControlDataGridView.NotifyCurrentCellDirty(true);
        }
    }
}
