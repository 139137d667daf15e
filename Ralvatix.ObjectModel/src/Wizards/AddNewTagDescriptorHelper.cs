using System.Windows.Forms;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.Trees.Design;
using Ralvatix.ObjectModel.ViewControllers;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.ViewControllers;

namespace Ralvatix.ObjectModel.Wizards
{
    /// <summary>
    /// Callback of the add-new-item dialog for the tags of a tagged object: a name must be free
    /// among the object's tags and valid as a path part; a tag made from a library tag type is
    /// created through the type's view controller.
    /// </summary>
    public class AddNewTagDescriptorHelper : IAddNewItemDialogCallback
    {
        private readonly ITaggedObject m_owner;

        public AddNewTagDescriptorHelper(ITaggedObject owner)
        {
            Constraints.CheckNotNull(owner, "owner");
            m_owner = owner;
        }

        /// <summary>
        /// Shows the dialog and creates the tags chosen in it on the node's object.
        /// </summary>
        public static void Create(ITaggedObjectTreeNode node)
        {
            ITaggedObject owner = node.StoredObject;
            using (AddNewItemDialog dialog = new AddNewItemDialog(new AddNewTagDescriptorHelper(owner), PeekStyle.PeekBoth,
                WizardBase.GetWizards(NewTagDescriptorWizard.WizardCategory), owner.TagDescriptors, typeof(TagManaging.TagDescriptorType), "tags"))
            {
                if (dialog.ShowDialog() != DialogResult.OK)
                {
                    return;
                }

                NewTagDescriptorWizard wizard = (NewTagDescriptorWizard)dialog.SelectedWizard;
                if (dialog.GetNameTemplate() != null)
                {
                    wizard.Activate(dialog.NewObjectName, owner, dialog.GetQuantityOfElements(), dialog.GetNameTemplate());
                }
                else
                {
                    wizard.Activate(dialog.NewObjectName, owner);
                }
            }
        }

        #region IAddNewItemDialogCallback Members

        public bool IsNameValid(string name)
        {
            return !string.IsNullOrEmpty(name) && m_owner.TagDescriptors.IndexByName(name) == -1 && PathUtilities.IsValidNameForOpcPathPart(name);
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
                return typeViewController != null ? typeViewController.GetCreateFromLibraryWizard(libraryNode) : null;
            }
        }

        #endregion
    }
}
