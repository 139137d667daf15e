/*
 * Lets a DataGridView column store Rebinder objects: the cell displays each rebinder's
 * RebindingMaskSummary as text, opens DataGridViewMaskEditingControl with the rebinder itself as
 * the edited value, and accepts that same rebinder back on commit. DataGridViewMaskColumn uses the
 * cell as its template, so each row of that column gets one.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Ralvatix.ObjectModel.Rebinding.DataGridViewExtensions
{
    /// <summary>
    /// A cell holding a <see cref="Rebinder"/>: shows its mask summary and edits its masks in a
    /// <see cref="DataGridViewMaskEditingControl"/>. It derives from the plain cell, since a text box
    /// cell may insist on its own text box editor.
    /// </summary>
    public sealed class DataGridViewMaskCell : DataGridViewCell
    {
        public override Type EditType
        {
            get { return typeof(DataGridViewMaskEditingControl); }
        }

        public override Type ValueType
        {
            get { return typeof(Rebinder); }
        }

        public override Type FormattedValueType
        {
            get { return typeof(string); }
        }

        /// <summary>
        /// After the base set-up, the editor is given the raw cell value (the Rebinder), not the
        /// summary string it receives as initialFormattedValue.
        /// </summary>
        public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
        {
            base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);
            ((DataGridViewMaskEditingControl)DataGridView.EditingControl).EditingControlFormattedValue = GetValue(rowIndex);
        }

        /// <summary>
        /// Any value that is not a Rebinder, including null, displays as an empty string.
        /// </summary>
        protected override object GetFormattedValue(object value, int rowIndex, ref DataGridViewCellStyle cellStyle,
            TypeConverter valueTypeConverter, TypeConverter formattedValueTypeConverter, DataGridViewDataErrorContexts context)
        {
            var rebinder = value as Rebinder;
            return rebinder != null ? rebinder.RebindingMaskSummary : string.Empty;
        }

        /// <summary>
        /// If the editor returns anything other than a Rebinder, the cell keeps its current Value.
        /// </summary>
        public override object ParseFormattedValue(object formattedValue, DataGridViewCellStyle cellStyle,
            TypeConverter formattedValueTypeConverter, TypeConverter valueTypeConverter)
        {
            // The editing control hands back the rebinder itself, whose masks it changed in place.
            return formattedValue as Rebinder ?? Value;
        }

        /// <summary>
        /// Draws only background, border and text; this cell paints no error icon or focus
        /// rectangle.
        /// </summary>
        protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex,
            DataGridViewElementStates cellState, object value, object formattedValue, string errorText,
            DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
        {
            bool isSelected = (cellState & DataGridViewElementStates.Selected) != 0;
            using (var brush = new SolidBrush(isSelected ? cellStyle.SelectionBackColor : cellStyle.BackColor))
            {
                graphics.FillRectangle(brush, cellBounds);
            }
            PaintBorder(graphics, clipBounds, cellBounds, cellStyle, advancedBorderStyle);
            // Text is drawn on one vertically centred line, ending in an ellipsis when the summary
            // is wider than the cell.
            TextRenderer.DrawText(graphics, formattedValue as string, cellStyle.Font, cellBounds,
                isSelected ? cellStyle.SelectionForeColor : cellStyle.ForeColor,
                TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis);
        }
    }

    /// <summary>
    /// Column whose cell template is a DataGridViewMaskCell, so rows added to it hold Rebinder
    /// values.
    /// </summary>
    public sealed class DataGridViewMaskColumn : DataGridViewColumn
    {
        public DataGridViewMaskColumn()
            : base(new DataGridViewMaskCell())
        {
        }
    }
}
