/*
 * Drives the add-new-behavior dialog for a web service manager node. Create opens an
 * AddNewItemDialog that lists the behavior-category wizards against the node's common behaviors,
 * and on OK it hands the chosen name, plus a quantity and name template if the dialog returns one,
 * to the selected wizard. A helper instance holding the same node is passed to the dialog as its
 * callback, so name checks run against that node's existing behaviors.
 */
using System.Windows.Forms;

using Ralvatix.ObjectModel.WebServiceBase.Behaviors;
using Ralvatix.ObjectModel.WebServicesInterfaces;
using Ralvatix.ObjectModel.Trees.Design;
using Ralvatix.ObjectModel.Wizards;

using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.WebServiceBase.Wizards
{
    /// <summary>
    ///
    /// </summary>
    internal class AddNewWebCommonBehaviorHelper : IAddNewItemDialogCallback
    {
        #region Constants

        private const string HelpTopicId = "WebServiceBehaviours";

        #endregion

        #region Constructors

        private AddNewWebCommonBehaviorHelper(IWebSvcManager parentNode)
        {
            m_parentNode = parentNode;
        }

        #endregion

        #region Static Methods

        public static void Create(IWebSvcManager parentNode)
        {
            var dialog = new AddNewItemDialog(
                new AddNewWebCommonBehaviorHelper(parentNode),
                PeekStyle.PeekFromProject,
                WizardBase.GetWizards(Wizards.NewWebItemWizard.WizardBehaviorCategory),
                parentNode.CommonBehaviors,
                typeof(IWebSvcBehavior),
                HelpTopicId);

            // The selected wizard is cast directly, so the cast throws if the behavior category
            // holds any other wizard type. A non-null template selects the batch Activate;
            // otherwise one item with the dialog's name is added. The dialog is disposed after
            // either outcome.
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                var behaviorWizard = (NewWebBaseBehaviorWizard)dialog.SelectedWizard;
                var quantity = dialog.GetQuantityOfElements();
                var template = dialog.GetNameTemplate();
                if (template != null)
                {
                    behaviorWizard.Activate(dialog.NewObjectName, parentNode, quantity, template);
                }
                else
                {
                    behaviorWizard.Activate(dialog.NewObjectName, parentNode);
                }
            }
            dialog.Dispose();
        }

        #endregion


        #region IAddNewItemDialogCallback Members

        /// <summary>
        ///
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public bool IsNameValid(string name)
        {
            // A name is accepted only if it is non-empty, is not already a common behavior (a null
            // from the indexer means absent), is not the reserved default behavior name and is a
            // valid OPC path part.
            return !string.IsNullOrEmpty(name) &&
                    m_parentNode.CommonBehaviors[name] == null &&
                    name != DefaultBehaviorDescriptor.DefaultName &&
                    PathUtilities.IsValidNameForOpcPathPart(name);
        }

        /// <summary>
        ///
        /// </summary>
        /// <param name="selectedItem"></param>
        /// <returns></returns>
        public bool IsLibraryItemValid(object selectedItem)
        {
            // Library items are never accepted, and CreateLibraryWizard likewise returns no
            // wizard.
            return false;
        }

        /// <summary>
        ///
        /// </summary>
        /// <param name="selectedItem"></param>
        /// <returns></returns>
        public WizardBase CreateLibraryWizard(object selectedItem)
        {
            return null;
        }

        #endregion

        #region Private Fields

        private readonly IWebSvcManager m_parentNode;

        #endregion
    }
}
