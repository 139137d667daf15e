/*
 * A text box cell edited through a MaskedTextBoxControl that takes its mask, prompt character and
 * validating type from the owning DataGridViewMaskedTextBoxColumn. The value is a string; the
 * editor shows it through the mask and hands back only the typed characters.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Ralvatix.Tools.UIBlocks.DataGridViewExtension
{
    public class DataGridViewMaskedTextBoxCell : DataGridViewTextBoxCell
    {
        public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
        {
            base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);
            // The cast requires the cell to sit in a DataGridViewMaskedTextBoxColumn; any other
            // column type throws InvalidCastException here.
            var maskTextBoxColumn = (DataGridViewMaskedTextBoxColumn)OwningColumn;
            var cellMaskTextBox = DataGridView.EditingControl as MaskedTextBoxControl;
            // Mono's text box cell puts its own text box in the grid's editing control: the value is typed there, without the mask.
            if (cellMaskTextBox == null) return;
            cellMaskTextBox.Mask = maskTextBoxColumn.Mask;
            cellMaskTextBox.PromptChar = maskTextBoxColumn.PromptChar;
            cellMaskTextBox.ValidatingType = maskTextBoxColumn.ValidatingType;
            // Excluding prompts and literals makes the control's Text, which the control returns
            // as the formatted value, hold only the characters the user typed.
            cellMaskTextBox.TextMaskFormat = MaskFormat.ExcludePromptAndLiterals;
            try
            {
                // If setting the text throws, the editor starts empty instead of failing the edit.
                cellMaskTextBox.Text = Value == null ? string.Empty : Value.ToString();
            }
            catch (Exception)
            {
                cellMaskTextBox.Text = string.Empty;
            }
        }

        public override void PositionEditingControl(bool setLocation, bool setSize, Rectangle cellBounds, Rectangle cellClip, DataGridViewCellStyle cellStyle, bool singleVerticalBorderAdded, bool singleHorizontalBorderAdded, bool isFirstDisplayedColumn, bool isFirstDisplayedRow)
        {
            // Base sets the editing control's bounds from the cell; the masked box is then moved
            // to a fixed 4,4 offset, replacing the location base chose.
            base.PositionEditingControl(setLocation, setSize, cellBounds, cellClip, cellStyle, singleVerticalBorderAdded, singleHorizontalBorderAdded, isFirstDisplayedColumn, isFirstDisplayedRow);
            // Only the cell's own masked box (Mono's text box, put in its place, stays over the cell).
            if (this.DataGridView.EditingControl is MaskedTextBoxControl)
                this.DataGridView.EditingControl.Location = new Point(4, 4);
        }

        public override Type EditType
        {
            get
            {
                return typeof(MaskedTextBoxControl);
            }
        }

        public override Type ValueType
        {
            get
            {
                // Values are stored as plain strings.
                return typeof(string);
            }
        }

        public override object DefaultNewRowValue
        {
            get
            {
                // New rows start with an empty string, which the editor shows as an unfilled mask.
                return string.Empty;
            }
        }
    }
}
