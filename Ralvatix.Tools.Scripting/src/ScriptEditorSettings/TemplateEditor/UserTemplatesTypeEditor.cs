/*
 * Lets the property grid edit the user templates array in a modal TemplatesCollectionEditor
 * dialog. It returns the edited array when the user confirms, and otherwise returns the original
 * value unchanged.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using Ralvatix.Tools.Scripting.ScriptEditor;

namespace Ralvatix.Tools.Scripting.ScriptEditorSettings.TemplateEditor
{
    internal class UserTemplatesTypeEditor: UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle( ITypeDescriptorContext context )
        {
            // The modal style is offered only when the grid supplies an object being edited;
            // otherwise the base class decides.
            if( context != null && context.Instance != null )
                return UITypeEditorEditStyle.Modal;

            return base.GetEditStyle(context);
        }

        public override object EditValue( ITypeDescriptorContext context, IServiceProvider provider, object  value )
        {
            TemplatesCollectionEditor editor = new TemplatesCollectionEditor();
            editor.SetUserTemplates((UserExpressionsTemplate[])value);
            if (editor.ShowDialog() == DialogResult.OK)
                return editor.GetUserTemplates();
            return value;
        }
    }
}
