using System.Windows.Forms;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.Trees.Design;
using Ralvatix.ObjectModel.ViewControllers;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.ViewControllers;

namespace Ralvatix.ObjectModel.Wizards
{
    /// <summary>
    /// Callback of the add-new-item dialog for tag types: a name must be free among the parent's
    /// children and valid as a path part; a type copied from a library type is created through the
    /// library type's view controller.
    /// </summary>
    public class AddNewTagDescriptorTypeHelper : IAddNewItemDialogCallback
    {
        private readonly ObjectTreeNode m_parentNode;

        public AddNewTagDescriptorTypeHelper(ObjectTreeNode parentNode)
        {
            Constraints.CheckNotNull(parentNode, "parentNode");
            m_parentNode = parentNode;
        }

        /// <summary>
        /// Shows the dialog and creates the tag types chosen in it under <paramref name="parentNode"/>.
        /// </summary>
        public static void Create(TagDescriptorTypeTreeNode parentNode)
        {
            using (AddNewItemDialog dialog = new AddNewItemDialog(new AddNewTagDescriptorTypeHelper(parentNode), PeekStyle.PeekBoth,
                WizardBase.GetWizards(NewTagDescriptorTypeWizard.WizardCategory), parentNode.Nodes, typeof(TagManaging.TagDescriptorType), "tags"))
            {
                if (dialog.ShowDialog() != DialogResult.OK)
                {
                    return;
                }

                // The type wizards take the batch through their Quantity and Template properties.
                NewTagDescriptorTypeWizard wizard = (NewTagDescriptorTypeWizard)dialog.SelectedWizard;
                if (dialog.GetNameTemplate() != null)
                {
                    wizard.Quantity = dialog.GetQuantityOfElements();
                    wizard.Template = dialog.GetNameTemplate();
                }
                wizard.Activate(dialog.NewObjectName, parentNode);
            }
        }

        #region IAddNewItemDialogCallback Members

        public bool IsNameValid(string name)
        {
            return !string.IsNullOrEmpty(name) && m_parentNode.Nodes.IndexByName(name) == -1 && PathUtilities.IsValidNameForOpcPathPart(name);
        }

        public bool IsLibraryItemValid(object selectedItem)
        {
            TagDescriptorTypeTreeNode libraryNode = selectedItem as TagDescriptorTypeTreeNode;
            return libraryNode != null && !libraryNode.IsFolder;
        }

        public WizardBase CreateLibraryWizard(object selectedItem)
        {
            if (!IsLibraryItemValid(selectedItem))
            {
                return null;
            }

            TagDescriptorTypeTreeNode libraryNode = (TagDescriptorTypeTreeNode)selectedItem;
            using (ViewController viewController = ViewController.GetViewController(libraryNode))
            {
                TagDescriptorTypeViewController typeViewController = viewController as TagDescriptorTypeViewController;
                return typeViewController != null ? typeViewController.GetCreateTypeFromLibraryWizard(libraryNode) : null;
            }
        }

        #endregion
    }
}
