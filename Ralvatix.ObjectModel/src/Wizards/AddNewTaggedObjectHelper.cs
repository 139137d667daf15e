/*
 * Lets the user add tagged objects under a tree node through the shared add-new-item dialog.
 * Create builds the dialog with this helper as its callback, the wizards registered for the
 * tagged-object category and the parent's child nodes, then passes the entered name to the chosen
 * wizard; a name template switches to batch creation with a quantity. The callback methods check
 * names against the parent's children, and turn a non-folder library node into a wizard taken from
 * that node's view controller.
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
    /// Callback of the add-new-item dialog for tagged objects: a name must be free among the
    /// parent's children and valid as a path part; a library object is created through its view
    /// controller's wizard.
    /// </summary>
    public class AddNewTaggedObjectHelper : IAddNewItemDialogCallback
    {
        /// <summary>
        /// The node whose children a new name must not match.
        /// </summary>
        private readonly ObjectTreeNode m_parentNode;

        public AddNewTaggedObjectHelper(ObjectTreeNode parentNode)
        {
            // A null parent fails here, not later inside IsNameValid.
            Constraints.CheckNotNull(parentNode, "parentNode");
            m_parentNode = parentNode;
        }

        /// <summary>
        /// Shows the dialog and creates the objects chosen in it under <paramref name="parentNode"/>.
        /// </summary>
        public static void Create(ObjectTreeNode parentNode)
        {
            // GetWizards gives an empty array for a category with no registrations, never null.
            using (AddNewItemDialog dialog = new AddNewItemDialog(new AddNewTaggedObjectHelper(parentNode), PeekStyle.PeekBoth,
                WizardBase.GetWizards(NewTaggedObjectWizard.WizardCategory), parentNode.Nodes, typeof(TaggedObject), "taggedobjects"))
            {
                // Any result other than OK creates nothing.
                if (dialog.ShowDialog() != DialogResult.OK)
                {
                    return;
                }

                // The cast requires the chosen wizard to derive from NewTaggedObjectWizard.
                NewTaggedObjectWizard wizard = (NewTaggedObjectWizard)dialog.SelectedWizard;
                // A non-null template selects a batch, so the quantity and template go to the
                // four-argument overload; otherwise one object is made with the entered name.
                if (dialog.GetNameTemplate() != null)
                {
                    wizard.Activate(dialog.NewObjectName, parentNode, dialog.GetQuantityOfElements(), dialog.GetNameTemplate());
                }
                else
                {
                    wizard.Activate(dialog.NewObjectName, parentNode);
                }
            }
        }

        #region IAddNewItemDialogCallback Members

        public bool IsNameValid(string name)
        {
            // The checks short-circuit in order: a null or empty name fails before the lookup,
            // IndexByName returns -1 only when no child has that name, and the path-part rules
            // come last. For example, a valid path part already used by a child still fails.
            return !string.IsNullOrEmpty(name) && m_parentNode.Nodes.IndexByName(name) == -1 && PathUtilities.IsValidNameForOpcPathPart(name);
        }

        public bool IsLibraryItemValid(object selectedItem)
        {
            // The as-cast gives null for null or for any object that is not a library node, so
            // both are rejected.
            TaggedObjectLibraryTreeNode libraryNode = selectedItem as TaggedObjectLibraryTreeNode;
            // Folder nodes are rejected, so only a leaf library entry is accepted.
            return libraryNode != null && !libraryNode.IsFolder;
        }

        public WizardBase CreateLibraryWizard(object selectedItem)
        {
            // Repeating the check lets callers skip IsLibraryItemValid; an invalid item gives null
            // rather than an exception.
            if (!IsLibraryItemValid(selectedItem))
            {
                return null;
            }

            TaggedObjectLibraryTreeNode libraryNode = (TaggedObjectLibraryTreeNode)selectedItem;
            // The view controller is only needed to obtain the wizard and is disposed when the
            // block ends, while the returned wizard lives on.
            using (ViewController viewController = ViewController.GetViewController(libraryNode))
            {
                TaggedObjectViewController objectViewController = viewController as TaggedObjectViewController;
                // A controller of another type gives null, the same result as an invalid item.
                return objectViewController != null ? objectViewController.GetCreateFromLibraryWizard(libraryNode) : null;
            }
        }

        #endregion
    }
}
