/*
 * Property-panel action for the "LibraryLink" property. When invoked on a writable tagged-object
 * node, it opens a picker restricted to library tagged objects. If the user confirms with OK, it
 * replaces the object's library locator with one built from the picked library node. Read-only
 * nodes, other node types and other property names cause no action.
 */
using System;
using Ralvatix.Tools.SortFilterSelect;
using Ralvatix.ObjectModel.Resources;
using System.Windows.Forms;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools;
using Ralvatix.ObjectModel.Trees.Design;
using Ralvatix.ObjectModel.Binding;


namespace Ralvatix.ObjectModel.SortingFiltering
{
    /// <summary>
    /// Позволяет переопределить ссылку на библиотеку.
    /// Используется в панели свойств для задания ссылки на библиотеку в Null.
    /// </summary>
    public class ObjectLibraryPartBinding : EditPropertyAction
    {
        public override void DoAction(object obj, string propertyName)
        {
            TaggedObjectHolderTreeNode descriptor = obj as TaggedObjectHolderTreeNode;
            // Read-only nodes are left unchanged, and no dialog is shown for them.
            if (descriptor == null || descriptor.IsReadOnly == true) return;

            // PropertyName is fixed to "LibraryLink", the same key ObjectDescriptor uses for its
            // link column.
            if (propertyName == PropertyName)
            {
                EditLibraryLink((TaggedObject)descriptor.StoredObject);
            }
        }

        /// <summary>
        /// Выбирается для ссылка для привязки к тому или иному объекту
        /// </summary>
        /// <param name="taggedObject"></param>
        private void EditLibraryLink(TaggedObject taggedObject)
        {
            // The using block disposes the form after the dialog closes, whatever the result.
            using (PeekProjectElementForm peeker = new PeekProjectElementForm())
            {
                // Single selection lets SelectedItem be read as one node.
                peeker.IsMultySelect = false;
                peeker.Text = Strings.SelectLibraryTaggedObjectType;
                peeker.CurrentPeekStyle = PeekStyle.PeekFromLibrary;

                // The picker offers only items of type TaggedObject.
                peeker.SetTypesToSelect(new Type[] { typeof(TaggedObject) });

                if (peeker.ShowDialog() == DialogResult.OK)
                {
                    // The dialog still opens when taggedObject is null; this check only guards the
                    // change of the locator.
                    if (taggedObject != null)
                    {
                        // The selected item must be a TaggedObjectLibraryTreeNode for the cast to
                        // succeed, and ObjectTreeNodeLocator.Create builds the new locator from
                        // it.
                        taggedObject.ChangeLibraryPartLocator(ObjectTreeNodeLocator.Create((TaggedObjectLibraryTreeNode)peeker.SelectedItem));
                    }
                }
            }
        }

        public override string PropertyName
        {
            get
            {
                return "LibraryLink";
            }
        }
    }
}
