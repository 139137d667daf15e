/*
 * Edits a numeric cell with an up-down box. The grid's formatted value arrives as text, is parsed
 * as a decimal and clamped into Minimum..Maximum, and is handed back as the whole-number text of
 * Value. Every value change, whether from typing, the arrows or the setter, flags the edit and
 * marks the grid's current cell dirty.
 */
using System;
using System.Windows.Forms;

namespace Ralvatix.Tools.UIBlocks.DataGridViewExtension
{
    /// <summary>
    /// Up-down box that edits an integer cell.
    /// </summary>
    public class NumericUpDownControl : NumericUpDown, IDataGridViewEditingControl
    {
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
            // The cast drops any fraction, so a Value of 3.7 is reported as "3".
            get { return ((int)Value).ToString(); }
            set
            {
                decimal number;
                // Text that does not parse, and null, leave Value untouched; a parsed number is
                // clamped, so with Minimum 0 and Maximum 100 the text "250" sets 100.
                if (value != null && decimal.TryParse(value.ToString(), out number))
                    Value = Math.Max(Minimum, Math.Min(Maximum, number));
            }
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
            Font = dataGridViewCellStyle.Font;
            ForeColor = dataGridViewCellStyle.ForeColor;
            BackColor = dataGridViewCellStyle.BackColor;
        }

        public bool EditingControlWantsInputKey(Keys keyData, bool dataGridViewWantsInputKey)
        {
            switch (keyData & Keys.KeyCode)
            {
                // Arrow keys step the value or move the caret, and Home and End move within the
                // text, so all of them stay with the control.
                case Keys.Up:
                case Keys.Down:
                case Keys.Left:
                case Keys.Right:
                case Keys.Home:
                case Keys.End:
                    return true;
                default:
                    return !dataGridViewWantsInputKey;
            }
        }

        public object GetEditingControlFormattedValue(DataGridViewDataErrorContexts context)
        {
            return EditingControlFormattedValue;
        }

        public void PrepareEditingControlForEdit(bool selectAll)
        {
            // Selecting all the text lets the first keystroke replace the number.
            if (selectAll)
                Select(0, Text.Length);
        }

        protected override void OnValueChanged(EventArgs e)
        {
            base.OnValueChanged(e);
            m_valueChanged = true;
            if (EditingControlDataGridView != null)
                EditingControlDataGridView.NotifyCurrentCellDirty(true);
        }
    }
}
