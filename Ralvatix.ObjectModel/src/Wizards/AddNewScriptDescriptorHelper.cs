/*
 * Drives the add-new-item dialog for the script descriptors of a tagged object and answers the
 * dialog's validation callbacks. Create shows the dialog with the owner's current descriptors and
 * the wizards of the script descriptor category, then activates the chosen wizard on the owner.
 * The dialog asks this helper whether a name or library node is acceptable, and gets a usable
 * node's wizard from that node's view controller.
 */
using System.Windows.Forms;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.Trees.Design;
using Ralvatix.ObjectModel.ViewControllers;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.ViewControllers;

namespace Ralvatix.ObjectModel.Wizards
{
    /// <summary>
    /// Callback of the add-new-item dialog for the scripts of a tagged object: a name must be free
    /// among them and valid as a path part; one made from a library item is created through that
    /// item's view controller.
    /// </summary>
    public class AddNewScriptDescriptorHelper : IAddNewItemDialogCallback
    {
        private readonly ITaggedObject m_owner;

        public AddNewScriptDescriptorHelper(ITaggedObject owner)
        {
            Constraints.CheckNotNull(owner, "owner");
            m_owner = owner;
        }

        /// <summary>
        /// Shows the dialog and creates the scripts chosen in it on <paramref name="owner"/>.
        /// </summary>
        public static void Create(ITaggedObject owner)
        {
            using (AddNewItemDialog dialog = new AddNewItemDialog(new AddNewScriptDescriptorHelper(owner), PeekStyle.PeekBoth,
                WizardBase.GetWizards(NewScriptDescriptorWizard.WizardCategory), owner.ScriptDescriptors, typeof(ScriptManaging.ScriptDescriptorType), "taggedobjectscripts"))
            {
                if (dialog.ShowDialog() != DialogResult.OK)
                {
                    return;
                }

                NewScriptDescriptorWizard wizard = (NewScriptDescriptorWizard)dialog.SelectedWizard;
                // A name template means several items were requested, so the wizard gets the count
                // and template; otherwise it creates one item with the entered name.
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
            // A name is refused when it is empty, already used by a descriptor of this owner
            // (IndexByName is not -1), or not valid as a path part.
            return !string.IsNullOrEmpty(name) && m_owner.ScriptDescriptors.IndexByName(name) == -1 && PathUtilities.IsValidNameForOpcPathPart(name);
        }

        public bool IsLibraryItemValid(object selectedItem)
        {
            ScriptDescriptorTypeTreeNode libraryItem = selectedItem as ScriptDescriptorTypeTreeNode;
            // Only a ScriptDescriptorTypeTreeNode that is not a folder counts as a usable library
            // item.
            return libraryItem != null && !libraryItem.IsFolder;
        }

        public WizardBase CreateLibraryWizard(object selectedItem)
        {
            if (!IsLibraryItemValid(selectedItem))
            {
                return null;
            }

            ScriptDescriptorTypeTreeNode libraryItem = (ScriptDescriptorTypeTreeNode)selectedItem;
            // The view controller is disposed once the wizard is taken from it; null is returned
            // when it is not a ScriptDescriptorTypeViewController.
            using (ViewController viewController = ViewController.GetViewController(libraryItem))
            {
                ScriptDescriptorTypeViewController itemViewController = viewController as ScriptDescriptorTypeViewController;
                return itemViewController != null ? itemViewController.GetCreateFromLibraryWizard(libraryItem) : null;
            }
        }

        #endregion
    }
}
