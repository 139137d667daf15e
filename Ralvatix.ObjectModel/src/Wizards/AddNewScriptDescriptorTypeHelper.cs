using System.Windows.Forms;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.Trees.Design;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.Wizards
{
    /// <summary>
    /// Callback of the add-new-item dialog for script types: a name must be free among the
    /// parent's children and valid as a path part. Script types are made new only (the library
    /// wizard of a script type makes a script of an object), so no library item is offered.
    /// </summary>
    public class AddNewScriptDescriptorTypeHelper : IAddNewItemDialogCallback
    {
        private readonly ObjectTreeNode m_parentNode;

        public AddNewScriptDescriptorTypeHelper(ObjectTreeNode parentNode)
        {
            Constraints.CheckNotNull(parentNode, "parentNode");
            m_parentNode = parentNode;
        }

        /// <summary>
        /// Shows the dialog and creates the script types chosen in it under <paramref name="parentNode"/>.
        /// </summary>
        public static void Create(ScriptDescriptorTypeTreeNode parentNode)
        {
            using (AddNewItemDialog dialog = new AddNewItemDialog(new AddNewScriptDescriptorTypeHelper(parentNode), PeekStyle.PeekFromProject,
                WizardBase.GetWizards(NewScriptDescriptorTypeWizard.WizardCategory), parentNode.Nodes, typeof(ScriptDescriptorTypeTreeNode), "taggedobjectscripts"))
            {
                if (dialog.ShowDialog() != DialogResult.OK)
                {
                    return;
                }

                NewScriptDescriptorTypeWizard wizard = (NewScriptDescriptorTypeWizard)dialog.SelectedWizard;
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
            return !string.IsNullOrEmpty(name) && m_parentNode.Nodes.IndexByName(name) == -1 && PathUtilities.IsValidNameForOpcPathPart(name);
        }

        public bool IsLibraryItemValid(object selectedItem)
        {
            return false;
        }

        public WizardBase CreateLibraryWizard(object selectedItem)
        {
            return null;
        }

        #endregion
    }
}
