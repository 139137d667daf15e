using System.Windows.Forms;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.Trees.Design;
using Ralvatix.ObjectModel.ViewControllers;
using Ralvatix.ObjectModel.NotificationManaging;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.ViewControllers;

namespace Ralvatix.ObjectModel.Wizards
{
    /// <summary>
    /// Callback of the add-new-item dialog for the notifications of a tagged object: a name must be free
    /// among them and valid as a path part; one made from a library item is created through that
    /// item's view controller.
    /// </summary>
    public class AddNewNotificationHelper : IAddNewItemDialogCallback
    {
        private readonly ITaggedObject m_owner;

        public AddNewNotificationHelper(ITaggedObject owner)
        {
            Constraints.CheckNotNull(owner, "owner");
            m_owner = owner;
        }

        /// <summary>
        /// Shows the dialog and creates the notifications chosen in it on the node's object.
        /// </summary>
        public static void Create(ITaggedObjectTreeNode node)
        {
            ITaggedObject owner = node.StoredObject;
            using (AddNewItemDialog dialog = new AddNewItemDialog(new AddNewNotificationHelper(owner), PeekStyle.PeekBoth,
                WizardBase.GetWizards(NewNotificationWizard.WizardCategory), owner.Notifications, typeof(Notification), "notifications"))
            {
                if (dialog.ShowDialog() != DialogResult.OK)
                {
                    return;
                }

                NewNotificationWizard wizard = (NewNotificationWizard)dialog.SelectedWizard;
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
            return !string.IsNullOrEmpty(name) && m_owner.Notifications.IndexByName(name) == -1 && PathUtilities.IsValidNameForOpcPathPart(name);
        }

        public bool IsLibraryItemValid(object selectedItem)
        {
            Notification libraryItem = selectedItem as Notification;
            return libraryItem != null;
        }

        public WizardBase CreateLibraryWizard(object selectedItem)
        {
            if (!IsLibraryItemValid(selectedItem))
            {
                return null;
            }

            Notification libraryItem = (Notification)selectedItem;
            using (ViewController viewController = ViewController.GetViewController(libraryItem))
            {
                NotificationViewController itemViewController = viewController as NotificationViewController;
                return itemViewController != null ? itemViewController.GetCreateFromLibraryWizard(libraryItem) : null;
            }
        }

        #endregion
    }
}
