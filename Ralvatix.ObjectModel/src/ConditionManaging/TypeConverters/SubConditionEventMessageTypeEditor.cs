using System;
using System.Windows.Forms.Design;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing.Design;

namespace Ralvatix.ObjectModel.ConditionManaging.TypeConverters
{
    /// <summary>
    /// Represent type editor for alarm message.
    /// </summary>
    internal sealed class SubConditionEventMessageTypeEditor : UITypeEditor
    {
        /// <summary>
        /// Overrides base method EditValue.
        /// </summary>
        /// <param name="context">An ITypeDescriptorContext that can be used to gain additional context information.</param>
        /// <param name="provider">An IServiceProvider that this editor can use to obtain services.</param>
        /// <param name="value">The value to edit.</param>
        /// <returns>The new value of the object.</returns>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            if (context != null && provider != null)
            {
                // Without the editor service the value is passed unchanged to the base method.
                IWindowsFormsEditorService srv = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
                if (srv != null)
                {
                    SubConditionEventMessage eventMessage = (SubConditionEventMessage)value;
                    if (eventMessage != null)
                    {
                        TextBox textBox = new TextBox();
                        // A message with a dictionary id is shown as that number, otherwise as its
                        // text, so the converter can read it back either way.
                        textBox.Text = (eventMessage.DictionaryId > -1) ? eventMessage.DictionaryId.ToString() : eventMessage.MessageText;
                        textBox.Tag = srv;
                        srv.DropDownControl(textBox);
                        // The edited text is returned as a string and turned back into a message
                        // by the type converter.
                        value = textBox.Text;
                    }
                }
            }
            return base.EditValue(context, provider, value);
        }

        /// <summary>
        /// Override base method GetEditStyle.
        /// </summary>
        /// <param name="context">An ITypeDescriptorContext that can be used to gain additional context information.</param>
        /// <returns>A UITypeEditorEditStyle value that indicates the style of editor used by EditValue.</returns>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            // Drop-down style makes the property grid show the text box below the property instead
            // of in a dialog.
            return UITypeEditorEditStyle.DropDown;
        }
    }
}
