using System;
using System.ComponentModel;
using System.Windows.Forms;

using Ralvatix.Tools.BrushXDialog;
using Ralvatix.Tools.Colors;

namespace Ralvatix.Tools.UITypeEditors.BrushXDialog
{
    /// <summary>
    /// Edits a <see cref="BrushX"/> property in the fill dialog (<see cref="BrushXEditor"/>).
    /// </summary>
    public class BrushXUITypeEditor : ModalUITypeEditor
    {
        private BrushXEditor _form;

        protected override bool Init(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            base.Init(context, provider, value);
            // A read-only property opens the dialog with OK disabled.
            ReadOnly = context != null && context.PropertyDescriptor != null && context.PropertyDescriptor.IsReadOnly;
            return true;
        }

        protected override Form CreateForm(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            _form = new BrushXEditor(value as BrushX, ReadOnly);
            return _form;
        }

        protected override object GetValue()
        {
            return _form.BrushX;
        }
    }
}
