/*
 * Edits a SubConditionEventCategory in a drop-down text box, prefilled with its id when that is
 * not negative and with its name otherwise. After the drop-down closes, the typed text is returned
 * as a string through the base EditValue, which passes it back unchanged. Without a context, a
 * provider or an editor service, the original value is returned.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing.Design;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.ConditionManaging.TypeConverters
{
    internal sealed class SubConditionEventCategoryTypeEditor : UITypeEditor
    {
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            if (context != null && provider != null)
            {
                IWindowsFormsEditorService editorService = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
                if (editorService != null)
                {
                    // The value must be a SubConditionEventCategory, or the cast throws
                    // InvalidCastException.
                    SubConditionEventCategory eventCategory = (SubConditionEventCategory)value;
                    TextBox textBox = new TextBox()
                    {
                        Text = (eventCategory.DictionaryId > -1) ? eventCategory.DictionaryId.ToString() : eventCategory.Name,
                        Tag = editorService
                    };
                    editorService.DropDownControl(textBox);
                    value = textBox.Text;
                    textBox.Dispose();
                }
            }

            return base.EditValue(context, provider, value);
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }
    }
}
