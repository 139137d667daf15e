/*
 * Edits a list of strings in a drop-down multiline text box that shows one item per line.
 * EditValue joins the current items with newlines and shows the box through the editor service. It
 * captures the text when the box loses focus, then splits that text back into a new list with
 * blank lines removed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace Ralvatix.Tools.UITypeEditors
{
    public class ListEditor : UITypeEditor
    {
        #region Implementation

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            var content = (IList<string>) value;
            var str = string.Empty;
            var editorService = (IWindowsFormsEditorService) provider.GetService(typeof(IWindowsFormsEditorService));
            if (editorService != null)
            {
                // A null list shows as an empty box instead of throwing.
                str = string.Join(Environment.NewLine, (content ?? new string[0]).ToArray());
                var textBox = new TextBox
                {
                    Text = str,
                    Multiline = true,
                    ScrollBars = ScrollBars.Both,
                    Height = 100
                };
                textBox.Leave += (sender, args) =>
                {
                    str = textBox.Text;
                    editorService.CloseDropDown();
                    return;
                };
                // DropDownControl blocks until the drop-down closes, which is why the text box can
                // be disposed right after it.
                editorService.DropDownControl(textBox);
                textBox.Dispose();
            }
            // Each newline character is a separate separator, so "a\r\nb" splits into "a", "" and
            // "b", and the filter drops the empty entry. When no editor service is available, str
            // stays empty and the result is an empty list.
            var lines = str.Split(Environment.NewLine.ToCharArray()).Where(s => !string.IsNullOrEmpty(s));
            return lines.ToList();
        }

        #endregion
    }
}
