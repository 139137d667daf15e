/*
 * Tells the property grid that a property has no editor, so no ellipsis or drop-down button
 * appears beside it.
 */
using System.ComponentModel;
using System.Drawing.Design;

namespace Ralvatix.Tools.UITypeEditors
{
    public class EmptyUITypeEditor : UITypeEditor
    {
        #region Implementation

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.None;
        }

        #endregion
    }
}
