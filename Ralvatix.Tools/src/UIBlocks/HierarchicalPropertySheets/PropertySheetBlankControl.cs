using System.Windows.Forms;

namespace Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets
{
    /// <summary>
    /// Empty page shown while the selected node of a property-sheet tree has no sheet of its own.
    /// </summary>
    public class PropertySheetBlankControl : UserControl
    {
    }
}
