/*
 * Drives the add-new-service dialog for a web service manager node. Create opens an
 * AddNewItemDialog that lists the service-category wizards against the node's services, and on OK
 * it passes the chosen name, plus a quantity and name template if the dialog returns one, to the
 * selected service wizard. A helper instance holding the same node is the dialog's callback, so
 * name checks run against that node's existing services.
 */
using System.Windows.Forms;

using Ralvatix.ObjectModel.WebServiceBase.Services;
using Ralvatix.ObjectModel.WebServicesInterfaces;
using Ralvatix.ObjectModel.Trees.Design;
using Ralvatix.ObjectModel.Wizards;

using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.WebServiceBase.Wizards
{
    /// <summary>
    ///
    /// </summary>
    internal class AddNewWebCommonServiceHelper : IAddNewItemDialogCallback
    {
        #region Constants

        private const string HelpTopicId = "CreateWebService";

        #endregion

        #region Constructors

        private AddNewWebCommonServiceHelper(IWebSvcManager parentNode)
        {
            m_parentNode = parentNode;
        }

        #endregion

        #region static methods

        public static void Create(IWebSvcManager parentNode)
        {
            var dialog = new AddNewItemDialog(
                new AddNewWebCommonServiceHelper(parentNode), 
                PeekStyle.PeekFromProject, 
                WizardBase.GetWizards(NewWebItemWizard.WizardServiceCategory), 
                parentNode.Services, 
                typeof(IWebSvcService), 
                HelpTopicId);

            // The selected wizard is cast directly, so the cast throws if the service category
            // holds any other wizard type. A non-null template selects the batch Activate;
            // otherwise the single-name Activate runs. The dialog is disposed after either
            // outcome.
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                var webSvcServiceWizard = (NewWebBaseServiceWizard)dialog.SelectedWizard;
                var quantity = dialog.GetQuantityOfElements();
                var template = dialog.GetNameTemplate();
                if (template != null)
                {
                    webSvcServiceWizard.Activate(dialog.NewObjectName, parentNode, quantity, template);
                }
                else
                {
                    webSvcServiceWizard.Activate(dialog.NewObjectName, parentNode);
                }
            }
            dialog.Dispose();
        }
        #endregion

        #region Private Fields

        private readonly IWebSvcManager m_parentNode;

        #endregion

        #region IAddNewItemDialogCallback Members

        /// <summary>
        ///
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public bool IsNameValid(string name)
        {
            // Stricter than the behavior and binding checks: besides being non-empty, unused among
            // the node's services and a valid OPC path part, the name must also be a valid
            // identifier. There is no reserved default name to exclude here.
            return !string.IsNullOrEmpty(name) &&
                   m_parentNode.Services[name] == null &&
                   PathUtilities.IsValidNameForOpcPathPart(name) &&
                   StringUtilities.IsValidNameForIdentifier(name);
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
    }
}
