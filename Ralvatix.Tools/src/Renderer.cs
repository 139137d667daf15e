/*
 * Gives context menus the library's own renderer.
 */
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

using Ralvatix.Tools.Renderers;

namespace Ralvatix.Tools
{
    public static class Renderer
    {
        public static void SetContextMenuStripRenderer(ContextMenuStrip contextMenuStrip)
        {
            contextMenuStrip.Renderer = new ContextMenuStripRenderer();
        }
    }
}
