/*
 * Edits a script's library link. For the LibraryLink property it opens a modal picker limited to
 * script descriptor types from the library, and on OK it stores a locator built from the chosen
 * tree node.
 */
using System;
using Ralvatix.Tools.SortFilterSelect;
using Ralvatix.ObjectModel.Trees.Design;
using Ralvatix.ObjectModel.Resources;
using System.Windows.Forms;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.ScriptManaging;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.Tools.Binding;

namespace Ralvatix.ObjectModel.SortingFiltering
{
    public class ScriptLibraryPartBindingAction : EditPropertyAction
    {
        public override void DoAction(object obj, string propertyName)
        {
            {
                ScriptDescriptor sr = obj as ScriptDescriptor;
                // Non-descriptors and read-only scripts are left unchanged, and other property
                // names are ignored.
                if (sr == null || sr.IsReadOnly)
                {
                    return;
                }
                if (propertyName == this.PropertyName)
                {
                    this.EditLibraryLink(sr);
                }
            }
        }

        public override string PropertyName
        {
            get { return "LibraryLink"; }
        }

        private void EditLibraryLink(ScriptDescriptor scriptDescriptor)
        {
            // The using block disposes the form once the dialog has closed.
            using (PeekProjectElementForm frm = new PeekProjectElementForm())
            {
                frm.IsMultySelect = false;
                frm.Text = Strings.SelectScriptDescriptorType;
                frm.CurrentPeekStyle = PeekStyle.PeekFromLibrary;
                frm.SetTypesToSelect(new Type[] 
                {
                    typeof(ScriptDescriptorType)
                });
                // Cancelling leaves the existing link untouched. The selected item is cast to
                // ScriptDescriptorTypeTreeNode, which relies on the type restriction set above.
                if (frm.ShowDialog() == DialogResult.OK)
                {
                    if (scriptDescriptor != null)
                    {
                        scriptDescriptor.ScriptDescriptorTypeLocator = ObjectTreeNodeLocator.Create((ScriptDescriptorTypeTreeNode)frm.SelectedItem);
                    }
                }
            }
        }
    }
}
