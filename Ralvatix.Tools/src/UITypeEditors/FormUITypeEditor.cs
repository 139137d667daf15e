/*
 * Builds the modal dialog for editors whose editing happens in a control that a subclass supplies.
 * When the base class asks for a form, CreateForm gets the control from the abstract
 * CreateControl. It wraps that control in a FormUITypeEditorForm together with the read-only flag,
 * help file and help topic, then applies the caption and, if one is set, the icon. Subclasses set
 * these properties before the form is built and route their control's change notifications to
 * OnValueChanged, which forwards them to the form.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Ralvatix.Tools.UITypeEditors
{
    public abstract class FormUITypeEditor : ModalUITypeEditor
    {
        #region Fields

        private string _formCaption = string.Empty;
        private string _helpTopicId = string.Empty;
        private string _helpFileName = string.Empty;

        private Icon _formIcon;
        private Control _formControl;
        private FormUITypeEditorForm _form;

        #endregion

        #region Properties

        protected virtual string FormCaption
        {
            get { return _formCaption; }
            set { _formCaption = value; }
        }

        protected virtual Icon FormIcon
        {
            get { return _formIcon; }
            set { _formIcon = value; }
        }

        protected virtual string HelpTopicId
        {
            get { return _helpTopicId; }
            set { _helpTopicId = value; }
        }

        protected virtual string HelpFileName
        {
            get { return _helpFileName; }
            set { _helpFileName = value; }
        }

        protected Control FormControl
        {
            get { return _formControl; }
        }

        #endregion

        #region Implementation

        protected override Form CreateForm(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            Control control = CreateControl(context, provider, value);
            // The help file and topic are read here, so values a subclass sets after this point
            // never reach the form.
            _form = new FormUITypeEditorForm(control, ReadOnly, HelpFileName, HelpTopicId);
            _form.Text = FormCaption;
            Icon icon = FormIcon;
            if (icon != null)
                _form.Icon = icon;
            return _form;
        }

        protected abstract Control CreateControl(ITypeDescriptorContext context, IServiceProvider provider, object value);

        protected void OnValueChanged(object sender, EventArgs args)
        {
            // The form exists only after CreateForm has run, so a change event raised before then
            // finds _form null.
            _form.ValueChanged(sender, args);
        }

        #endregion
    }
}
