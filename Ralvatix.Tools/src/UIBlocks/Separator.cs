using System.Drawing;
using System.Windows.Forms;

namespace Ralvatix.Tools.UIBlocks
{
    /// <summary>
    /// Horizontal etched line that separates groups of controls in a dialog.
    /// </summary>
    public class Separator : Label
    {
        public Separator()
        {
            AutoSize = false;
            BorderStyle = BorderStyle.Fixed3D;
            Size = new Size(100, 2);
        }
    }
}
