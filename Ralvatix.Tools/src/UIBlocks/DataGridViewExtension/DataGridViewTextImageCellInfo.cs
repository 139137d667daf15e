using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace Ralvatix.Tools.UIBlocks.DataGridViewExtension
{
    /// <summary>
    /// Stores a combination of a text and an image for DGVTextImageCell cells.
    /// </summary>
    public sealed class DataGridViewTextImageCellInfo
    {
        /// <summary>
        /// The text value stored in the cell.
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// The image stored in the cell.
        /// This parameter is optional and thus can be null.
        /// </summary>
        public Image Image { get; set; }
    }
}
