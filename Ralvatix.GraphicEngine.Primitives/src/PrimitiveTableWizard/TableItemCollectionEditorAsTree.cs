/*
 * Declares an editor that reports edit style None, so a property grid shows no dropdown or dialog
 * button for the value it is attached to.
 */
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Design;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.UndoServices;
using Ralvatix.GraphicEngine.Primitives.PrimitiveTable;

namespace Ralvatix.GraphicEngine.Primitives.PrimitiveTableWizard
{
	public class TableItemCollectionEditorAsTree : UITypeEditor
	{
		public override UITypeEditorEditStyle GetEditStyle( ITypeDescriptorContext context )
		{
			return UITypeEditorEditStyle.None;
		}
	}
}
