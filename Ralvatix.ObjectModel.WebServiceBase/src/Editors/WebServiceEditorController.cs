/*
 * Drives a modal property-sheet dialog for one web service descriptor. The constructor builds five
 * inner sheet controllers in a fixed order: service, contracts, bindings, behaviors and endpoints.
 * Each of the last four gets a help topic and a description formatted with the service sheet's
 * description. Edit wraps the dialog in an optional undo transaction and in BeginEdit/EndEdit,
 * commits or rolls back according to the dialog result, restores the descriptor's dirty flag on
 * cancel, and raises EditorChanged. Property changes on the descriptor mark this controller dirty,
 * which enables Apply and makes cancel ask for confirmation.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

using Ralvatix.InterfaceProvider;
using Ralvatix.Tools;
using Ralvatix.Tools.Base;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Utilities;

using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;
using Ralvatix.ObjectModel.WebServiceBase.Services;
using Ralvatix.ObjectModel.WebServicesInterfaces;
using Ralvatix.ObjectModel.WebServiceBase.Behaviors;
using Ralvatix.ObjectModel.WebServiceBase.Endpoints;
using Ralvatix.ObjectModel.WebServiceBase.Bindings;

using ResLoader = Ralvatix.ObjectModel.WebServiceBase.Resources.LR;

using Ralvatix.ObjectModel.WebServiceBase.Factory;

#endregion

namespace Ralvatix.ObjectModel.WebServiceBase.Editors
{
    /// <summary>
    /// Controls editing a web service properties.
    /// </summary>
    public class WebServiceEditorController : BaseSheetController, IObjectSheetsDialogController, IEditorController, INotifyEditorChanged
    {
        #region Private members

        private ServiceDescriptor m_Service;
        /// <summary>
        /// Inner controllers, kept in the order the dialog receives them through
        /// ParentSheetControllers; each one is disposed together with this controller.
        /// </summary>
        private List<ISheetController> m_InnerControllers = new List<ISheetController>();
        private ObjectSheetsDialog m_Dialog;
        /// <summary>
        /// Set by descriptor property changes; while it is true, DoCancelVerb asks before
        /// discarding changes.
        /// </summary>
        private bool m_IsDirty;
        /// <summary>
        /// An empty message means Edit opens no undo transaction.
        /// </summary>
        private string m_UndoMessage = string.Empty;

        #endregion

        #region Construct

        public WebServiceEditorController(
            ServiceDescriptor service, bool isReadOnly) : base(isReadOnly)
        {
            Constraints.CheckNotNull(service, "service");

            m_Service = service;
            // Removed again in Dispose.
            m_Service.PropertyChanged += Service_PropertyChanged;

            string domainName = "EditWebService";

            //  Add Service Controller
            //
            WebServiceSheetController serviceController = new WebServiceSheetController(
                m_Service, m_Service.IsReadOnly);
            // The service sheet is created first because every other sheet's description is
            // formatted with its Description.
            m_InnerControllers.Add(serviceController);

            //  Add Contracts Controller
            //
            BaseSheetController contractsController = new WebContractsSheetController(
                m_Service.ContractsCollection, m_Service.IsReadOnly);
            ((IHelpSupport)contractsController.CurrentSheet).HelpTopic = domainName;
            contractsController.Description = StringUtilities.FormatString(
                Resources.Strings.WebServiceItemDescription, serviceController.Description,
                @"\", contractsController.Description);
            m_InnerControllers.Add(contractsController);

            //  Add Bindings Controller
            //
            var availableBindings = m_Service.OwnerManager != null
                ? m_Service.OwnerManager.CommonBindings.ToList()
                : null;
            BindingDescriptorCollection providedBindings = null;
            // The factory is chosen by the descriptor's runtime type. Without a factory or without
            // a manager, providedBindings stays null and is passed to the bindings sheet as null.
            var bindingFactory = BaseBindingFactory.GetFactory(m_Service.GetType());
            if (availableBindings != null && bindingFactory != null)
            {
                var supTypeIds = bindingFactory.GetCreatedBindings();
                // Selects every binding whose runtime type GUID is not a key of the factory's
                // created-bindings map, so only supported bindings remain; for example, three
                // common bindings of which the factory creates two types leave two. The matches
                // are materialized with ToList first, because removing from availableBindings
                // while the lazy Where is still enumerating it would throw.
                var removeBindingList = availableBindings.Where(b => !supTypeIds.ContainsKey(b.GetType().GUID)).ToList();
                foreach (var item in removeBindingList)
                {
                    availableBindings.Remove(item);
                }
                providedBindings = new BindingDescriptorCollection(m_Service.OwnerManager as IModelItemOwner, availableBindings, bindingFactory);
            }
            // The contractsController variable is reused for each remaining sheet; every instance
            // is added to m_InnerControllers before the variable is reassigned.
            contractsController = new WebBindingsServiceSheetController(
                providedBindings, m_Service.BindingsCollection, m_Service.IsReadOnly);
            ((IHelpSupport)contractsController.CurrentSheet).HelpTopic = domainName;
            contractsController.Description = StringUtilities.FormatString(
                Resources.Strings.WebServiceItemDescription, serviceController.Description,
                @"\", contractsController.Description);
            m_InnerControllers.Add(contractsController);

            //  Add Behaviors Controller
            //
            var availableBehaviors = m_Service.OwnerManager != null
                ? m_Service.OwnerManager.CommonBehaviors.ToList()
                : null;
            BehaviorDescriptorCollection providedBehaviors = null;
            var behaviorFactory = BaseBehaviorFactory.GetFactory(m_Service.GetType());
            if (availableBehaviors != null && behaviorFactory != null)
            {
                var supTypeIds = behaviorFactory.GetCreatedBehaviors();
                var removeBehaviorList = availableBehaviors.Where(b => !supTypeIds.ContainsKey(b.GetType().GUID)).ToList();
                foreach (var item in removeBehaviorList)
                {
                    availableBehaviors.Remove(item);
                }
                providedBehaviors = new BehaviorDescriptorCollection(m_Service.OwnerManager as IModelItemOwner, availableBehaviors, behaviorFactory);
            }
            contractsController = new WebBehaviorsServiceSheetController(
                providedBehaviors, m_Service.BehaviorsCollection, m_Service.IsReadOnly);
            ((IHelpSupport)contractsController.CurrentSheet).HelpTopic = domainName;
            contractsController.Description = StringUtilities.FormatString(
                Resources.Strings.WebServiceItemDescription, serviceController.Description,
                @"\", contractsController.Description);
            m_InnerControllers.Add(contractsController);

            //  Add Endpoints Controller
            //
            contractsController = new WebEndpointsSheetController(
                m_Service.EndpointsCollection, m_Service.IsReadOnly);
            ((IHelpSupport)contractsController.CurrentSheet).HelpTopic = domainName;
            contractsController.Description = StringUtilities.FormatString(
                Resources.Strings.WebServiceItemDescription, serviceController.Description,
                @"\", contractsController.Description);
            m_InnerControllers.Add(contractsController);
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Unsubscribes from the descriptor, then disposes every inner controller before disposing
        /// the base.
        /// </summary>
        public override void Dispose()
        {
            m_Service.PropertyChanged -= Service_PropertyChanged;
            foreach (ISheetController controller in m_InnerControllers)
            {
                controller.Dispose();
            }
            base.Dispose();
        }

        #endregion

        #region IEditorController members

        public String UndoMessage
        {
            get { return m_UndoMessage; }
            set { m_UndoMessage = value; }
        }

        public object EditingObject
        {
            get { return m_Service; }
        }

        /// <summary>
        /// Returns a copy, so callers cannot add or remove inner controllers.
        /// </summary>
        public IList<ISheetController> ParentSheetControllers
        {
            get 
            {
                return new List<ISheetController>(m_InnerControllers);
            }
        }

        /// <summary>
        /// Returns true only for DialogResult.OK. It records IsDirty, opens an undo transaction if
        /// UndoMessage is set, calls BeginEdit, shows the dialog, and calls EndEdit with the
        /// result; it then commits the transaction on OK or rolls it back otherwise. On any result
        /// other than OK, a descriptor that was clean before and is dirty now is set clean again:
        /// wasDirty false and IsDirty true after a cancel give IsDirty false. EditorChanged is
        /// raised in both cases.
        /// </summary>
        public Boolean Edit(IWin32Window owner)
        {
            DialogResult dlgResult = DialogResult.Cancel;
            // Backup-ing.
            Boolean wasDirty = m_Service.IsDirty;
            object transactionCookie = null;
            if (!String.IsNullOrEmpty(this.UndoMessage))
            {
                transactionCookie = UndoPolicy.BeginTransactionSequence(this.UndoMessage);
            }

            this.BeginEdit();
            try
            {
                using (ObjectSheetsDialog dlg = new ObjectSheetsDialog(m_Service, this))
                {
                    // With no accept button, pressing Enter does not close the dialog with OK.
                    dlg.AcceptButton = null;
                    dlg.Initialize();
                    // Apply starts disabled, and OnObjectChanged enables it once the descriptor
                    // changes.
                    dlg.SetEnableApplyAction(false);
                    dlg.SetEnableHelpAction(dlg.ActiveSheet != null &&
                                            ((IHelpSupport) dlg.ActiveSheet).IsHelpAvailable);
                    // m_Dialog is set only while the dialog is shown; DoCancelVerb,
                    // AfterSelectSheet and OnObjectChanged depend on it.
                    m_Dialog = dlg;
                    // Falls back to the shell's main frame when no owner is given.
                    dlgResult = dlg.ShowDialog(owner ?? Shell.Instance.MainFrame);
                    m_Dialog = null;
                }
            }
            catch (Exception ex)
            {
                // Any exception while creating, showing or disposing the dialog is logged and
                // treated as Cancel, so the transaction is rolled back and the dirty flag is
                // restored below.
                dlgResult = DialogResult.Cancel;
                m_Dialog = null;
                m_IsDirty = false; // Guard exception during Dialog.Dispose()
                Log.TraceError(TraceSource, ex, owner ?? Shell.Instance.MainFrame);
            }

            bool bOK = (DialogResult.OK == dlgResult);

            this.EndEdit(bOK);

            if (bOK)
            {
                if (transactionCookie != null)
                {
                    UndoPolicy.CommitTransactionSequence(transactionCookie);
                }
            }
            else
            {
                if (transactionCookie != null)
                {
                    UndoPolicy.RollbackTransactionSequence(transactionCookie);
                }
                // RollBack -ing.
                if (!wasDirty && m_Service.IsDirty)
                {
                    m_Service.IsDirty = false;
                }
            }
            NotifyEditorChanged(bOK);

            return bOK;
        }

        #endregion

        #region BaseSheetController overrides

        public override string Description
        {
            get
            {
                return Resources.Strings.WebServiceEditor;
            }
        }

        public override Icon Icon
        {
            get
            {
                return ResLoader.GetIcon("Properties.ico");
            }
        }

        public override ISheetObject SheetObject
        {
            get
            {
                return null;
            }
        }

        protected override Control SheetObjectControl
        {
            get
            {
                return null;
            }
        }

        public override ISheet CreateParentSheet()
        {
            return null;
        }

        /// <summary>
        /// Returning false keeps the dialog open. With no unsaved changes it returns true without
        /// asking. When dirty, No keeps the dialog open, while Yes runs the base cancel and clears
        /// the dirty flag. An exception from the base cancel is logged as a warning, and true is
        /// still returned.
        /// </summary>
        public override bool DoCancelVerb()
        {
            bool bReturn = true;

            if (m_IsDirty)
            {
                DialogResult answer = MessageBox.Show(m_Dialog, Resources.Strings.ConfirmationClose,
                    Resources.Strings.Attention, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation,
                    MessageBoxDefaultButton.Button1, UIUtilities.CreateMessageBoxOptions(null));

                try
                {
                    if (answer == DialogResult.No)
                    {
                        bReturn = false;
                    }
                    else
                    {
                        base.DoCancelVerb();
                        m_IsDirty = false;
                    }
                }
                catch (Exception ex)
                {
                    Log.TraceWarning(TraceSource, ex, m_Dialog);
                }
            }
            return bReturn;
        }

        #region IObjectSheetsDialogController Members

        /// <summary>
        /// Entering a sheet is always allowed; leaving one is allowed only if its controller
        /// validates it.
        /// </summary>
        public bool BeforeSelectSheet(bool isSelecting, ISheet sheet, ISheetController controller)
        {
            return isSelecting || controller.Validate(sheet, true);
        }

        /// <summary>
        /// The help button follows the help availability of the newly selected sheet.
        /// </summary>
        public void AfterSelectSheet(bool isSelected, ISheet sheet, ISheetController controller)
        {
            if (m_Dialog != null)
            {
                m_Dialog.SetEnableHelpAction(((IHelpSupport)sheet).IsHelpAvailable);
            }
        }

        #endregion

        #endregion

        #region Private methods

        /// <summary>
        /// Empty override, so sheet-change notifications raised through this virtual method do
        /// nothing for this controller.
        /// </summary>
        protected override void NotifySheetChanged()
        {
        }

        /// <summary>
        /// Apply is enabled only while the descriptor is not read-only.
        /// </summary>
        private void OnObjectChanged()
        {
            m_IsDirty = true;
            if (m_Dialog != null)
            {
                m_Dialog.SetEnableApplyAction(false == m_Service.IsReadOnly);
            }
        }
        #endregion

        #region Events

        public event EditorChangedEventHandler EditorChanged;

        private void NotifyEditorChanged(bool bCommit)
        {
            // Copies the delegate so that a handler removed after the null check cannot leave a
            // null invocation.
            EditorChangedEventHandler eH = EditorChanged;
            if (eH != null)
            {
                eH(this, new EditorChangedEventArgs(bCommit));
            }
        }

        /// <summary>
        /// Ignores senders that are not service descriptors; any property change from a service
        /// descriptor marks the editor dirty.
        /// </summary>
        private void Service_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!(sender is IWebSvcServiceDescriptor))
                return;
            OnObjectChanged();
        }

        #endregion
    }
}
