/*
 * A text box cell that acts like a link: it shows a hand cursor while the pointer is over the
 * cell's content and puts back the grid's earlier cursor when the pointer moves off or leaves. Its
 * value is a DataGridViewTextImageCellInfo. The formatted value is only its text, while Paint
 * reads image and text from the raw value, drawing the image at the left and the text in the rest
 * of the cell. Editing uses an ImageTextControl filled from the same value.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Ralvatix.Tools.UIBlocks.DataGridViewExtension
{
    public class DataGridViewLikeLinkWithImageCell
      : DataGridViewTextBoxCell
    {
        /// <summary>
        /// Cursor saved from the grid's UserSetCursor on the first hover; non-null while this cell
        /// may have changed the grid's cursor.
        /// </summary>
        private Cursor _dataGridViewCursor;
        protected override void OnMouseMove(DataGridViewCellMouseEventArgs e)
        {
            if (DataGridView != null)
            {
                if (GetContentBounds(e.RowIndex).Contains(e.X, e.Y))
                {
                    // Saved only once, so later moves do not overwrite the saved cursor with the
                    // hand.
                    if (_dataGridViewCursor == null)
                    {
                        _dataGridViewCursor = DataGridView.UserSetCursor;
                    }
                    if (DataGridView.Cursor
                        != System.Windows.Forms.Cursors.Hand)
                    {
                        DataGridView.Cursor
                            = System.Windows.Forms.Cursors.Hand;
                    }
                }
                else if (_dataGridViewCursor != null)
                {
                    // Off the content but still inside the cell, the saved cursor is restored; it
                    // stays saved until OnMouseLeave clears it.
                    DataGridView.Cursor = _dataGridViewCursor;
                }
                base.OnMouseMove(e);
            }
        }

        protected override void OnMouseLeave(int rowIndex)
        {
            if (DataGridView != null)
            {
                if (_dataGridViewCursor != null)
                {
                    DataGridView.Cursor = _dataGridViewCursor;
                    // Clearing it lets the next hover save the grid's cursor again.
                    _dataGridViewCursor = null;
                }
                base.OnMouseLeave(rowIndex);
            }
        }

        public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
        {
            base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);
            ImageTextControl textBoxWithImage = DataGridView.EditingControl as ImageTextControl;
            DataGridViewTextImageCellInfo cellInfo = Value as DataGridViewTextImageCellInfo;
            // Falls back to the formatted text when the value is not an info object.
            textBoxWithImage.Text = cellInfo != null ? cellInfo.Text : Convert.ToString(initialFormattedValue);
            textBoxWithImage.Image = cellInfo != null ? cellInfo.Image : null;
        }

        public override object ParseFormattedValue(object formattedValue, DataGridViewCellStyle cellStyle, TypeConverter formattedValueTypeConverter, TypeConverter valueTypeConverter)
        {
            // The editor's value is returned unconverted.
            return formattedValue;
        }

        protected override object GetFormattedValue(object value, int rowIndex, ref DataGridViewCellStyle cellStyle, TypeConverter valueTypeConverter, TypeConverter formattedValueTypeConverter, DataGridViewDataErrorContexts context)
        {
            // Only an info object is reduced to its text; any other value passes through
            // unchanged.
            DataGridViewTextImageCellInfo cellInfo = value as DataGridViewTextImageCellInfo;
            if (cellInfo == null)
            {
                return value;
            }

            return cellInfo.Text;
        }

        protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex, DataGridViewElementStates cellState, object value, object formattedValue, string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
        {
            // Base paints background and borders without text; the text is drawn below from the
            // raw value, since formattedValue holds only a string.
            base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, value, string.Empty, errorText, cellStyle, advancedBorderStyle, paintParts);

            Rectangle txtBounds = cellBounds;

            if (value is DataGridViewTextImageCellInfo)
            {
               
                    int x = cellBounds.Location.X + 1;
                    int imageHeight = 0;
                    int imageWidth = 0;
                    int y = (cellBounds.Location.Y + (cellBounds.Height / 2));
                    if (((DataGridViewTextImageCellInfo)value).Image != null)
                    {
                        imageHeight = ((DataGridViewTextImageCellInfo)value).Image.Size.Height;
                        imageWidth = ((DataGridViewTextImageCellInfo)value).Image.Size.Width;
                        // Centers the image vertically: a cell at y 40 with height 24 and a
                        // 16-pixel image gives y = 40 + 12 - 8 = 44.
                        y = ((cellBounds.Location.Y + (cellBounds.Height / 2)) - (imageHeight / 2));

                        Point imageLocation = new Point(x, y);
                        graphics.DrawImage(((DataGridViewTextImageCellInfo)value).Image, (x), y);

                        // The text area starts after the image and shrinks by its width: a
                        // 16-pixel image in a 100-pixel cell leaves 84 pixels for text. Without an
                        // image the text uses the whole cell.
                        txtBounds.X = cellBounds.X + imageWidth;
                        txtBounds.Width = cellBounds.Width - imageWidth;
                    }

                    bool selected = (cellState & DataGridViewElementStates.Selected) != 0;
                    Color color = selected ? cellStyle.SelectionForeColor : cellStyle.ForeColor;
                    // NoPrefix draws ampersands literally, VerticalCenter centers the line in
                    // txtBounds, and PreserveGraphicsClipping keeps the grid's clip region.
                    TextFormatFlags flag = TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPrefix | TextFormatFlags.PreserveGraphicsClipping;
                    TextRenderer.DrawText(graphics, ((DataGridViewTextImageCellInfo)value).Text, cellStyle.Font, txtBounds, color, flag);
                
            }
        }

        public override Type EditType
        {
            get
            {
                return typeof(ImageTextControl);
            }
        }

        public override Type ValueType
        {
            get
            {
                return typeof(DataGridViewTextImageCellInfo);
            }
        }

        public override object DefaultNewRowValue
        {
            get
            {
                // New rows get an empty info object rather than null, so Paint still goes through
                // the custom drawing for them.
                return new DataGridViewTextImageCellInfo();
            }
        }
    }
}
