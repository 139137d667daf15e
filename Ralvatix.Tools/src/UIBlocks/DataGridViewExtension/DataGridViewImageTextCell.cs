/*
 * A text box cell whose value is a DataGridViewTextImageCellInfo holding an image and a text. It
 * lets the base paint the background with no text, then draws the image at the left edge and the
 * text right after it. Editing goes through an ImageTextControl filled from the cell's value.
 * Formatting and parsing pass the value through unchanged, so the formatted value the grid hands
 * to Paint is the same info object.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Ralvatix.Tools.UIBlocks.DataGridViewExtension
{
    /// <summary>
    /// DataGridView cell that use ImageTextControl as an editing control.
    /// </summary>
    internal class DataGridViewImageTextCell : DataGridViewTextBoxCell
    {
        public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
        {            
            base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);

            // The grid creates its editing control from EditType, hence the cast to
            // ImageTextControl.
            ImageTextControl textBoxWithImage = DataGridView.EditingControl as ImageTextControl;

            DataGridViewTextImageCellInfo info = Value as DataGridViewTextImageCellInfo;
            // A value that is not an info object, such as the null of a new row, leaves the editor
            // with empty text and no image.
            textBoxWithImage.Text = info != null ? info.Text : string.Empty;
            textBoxWithImage.Image = info != null ? info.Image : null; 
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
                // New rows start with null, which Paint skips and the editor shows as empty.
                return null;
            }
        }

        public override object ParseFormattedValue(object formattedValue, DataGridViewCellStyle cellStyle, TypeConverter formattedValueTypeConverter, TypeConverter valueTypeConverter)
        {
            // The editor's value is returned as is, without conversion to ValueType.
            return formattedValue;
        }

        protected override object GetFormattedValue(object value, int rowIndex, ref DataGridViewCellStyle cellStyle, TypeConverter valueTypeConverter, TypeConverter formattedValueTypeConverter, DataGridViewDataErrorContexts context)
        {
            // Passing the value through keeps the info object intact, so Paint can read its Image
            // and Text from formattedValue.
            return value;
        }

        protected override void Paint(System.Drawing.Graphics graphics, System.Drawing.Rectangle clipBounds, System.Drawing.Rectangle cellBounds, int rowIndex, DataGridViewElementStates cellState, object value, object formattedValue, string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
        {
            // Base paints background, borders and selection with an empty string so its own text
            // does not overlap the custom drawing.
            base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, value, string.Empty, errorText, cellStyle, advancedBorderStyle, paintParts);

            if (formattedValue is DataGridViewTextImageCellInfo)
            {
                int x = cellBounds.Location.X + 1;
                int imageHeight = 0;
                int imageWidth = 0;
                Image img = ((DataGridViewTextImageCellInfo)formattedValue).Image;
                if (img != null)
                {
                    imageHeight = img.Size.Height;
                    imageWidth = img.Size.Width;
                }

                // Centers the image vertically: a cell at y 100 with height 22 and a 16-pixel
                // image gives y = 100 + 11 - 8 = 103; with no image y is the cell's middle.
                int y = (cellBounds.Location.Y + (cellBounds.Height / 2)) - (imageHeight / 2);

                Point imageLocation = new Point(x, y);
                
                if (img != null)
                {
                    graphics.DrawImage(img, x, y);
                }

                bool selected = (cellState & DataGridViewElementStates.Selected) != 0;
                // Selected cells use the selection fore color so the text stays readable on the
                // selection background.
                Color color = selected ? cellStyle.SelectionForeColor : cellStyle.ForeColor;

                TextFormatFlags flags =
                    TextFormatFlags.EndEllipsis | TextFormatFlags.SingleLine;
                // The text starts right after the image and shares the image's top edge, on a
                // single line.
                TextRenderer.DrawText(graphics,
                    ((DataGridViewTextImageCellInfo)formattedValue).Text, cellStyle.Font,
                    new Point(x + imageWidth, y),color, flags);
            }
        }                
    }
}
