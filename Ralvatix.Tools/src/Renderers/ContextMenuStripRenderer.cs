using System.Windows.Forms;

namespace Ralvatix.Tools.Renderers
{
    /// <summary>
    /// The renderer shared by the library's context menus.
    /// </summary>
    public class ContextMenuStripRenderer : ToolStripProfessionalRenderer
    {
    }
}
