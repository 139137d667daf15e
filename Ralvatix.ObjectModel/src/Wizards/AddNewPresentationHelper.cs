using System.Windows.Forms;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.Trees.Design;
using Ralvatix.ObjectModel.ViewControllers;
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.ViewControllers;

namespace Ralvatix.ObjectModel.Wizards
{
    /// <summary>
    /// Callback of the add-new-item dialog for the views of a tagged object: a name must be free
    /// among them and valid as a path part; one made from a library item is created through that
    /// item's view controller.
    /// </summary>
    public class AddNewPresentationHelper : IAddNewItemDialogCallback
    {
        private readonly ITaggedObject m_owner;

        public AddNewPresentationHelper(ITaggedObject owner)
        {
            Constraints.CheckNotNull(owner, "owner");
            m_owner = owner;
        }

        /// <summary>
        /// Shows the dialog and creates the views chosen in it on the node's object.
        /// </summary>
        public static void Create(ITaggedObjectTreeNode node)
        {
            ITaggedObject owner = node.StoredObject;
            using (AddNewItemDialog dialog = new AddNewItemDialog(new AddNewPresentationHelper(owner), PeekStyle.PeekBoth,
                WizardBase.GetWizards(NewPresentationWizard.WizardCategory), owner.Presentations, typeof(Presentation), "tags"))
            {
                if (dialog.ShowDialog() != DialogResult.OK)
                {
                    return;
                }

                NewPresentationWizard wizard = (NewPresentationWizard)dialog.SelectedWizard;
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
            return !string.IsNullOrEmpty(name) && m_owner.Presentations.IndexByName(name) == -1 && PathUtilities.IsValidNameForOpcPathPart(name);
        }

        public bool IsLibraryItemValid(object selectedItem)
        {
            Presentation libraryItem = selectedItem as Presentation;
            return libraryItem != null;
        }

        public WizardBase CreateLibraryWizard(object selectedItem)
        {
            if (!IsLibraryItemValid(selectedItem))
            {
                return null;
            }

            Presentation libraryItem = (Presentation)selectedItem;
            using (ViewController viewController = ViewController.GetViewController(libraryItem))
            {
                PresentationViewController itemViewController = viewController as PresentationViewController;
                return itemViewController != null ? itemViewController.GetCreateFromLibraryWizard(libraryItem) : null;
            }
        }

        #endregion
    }
}
