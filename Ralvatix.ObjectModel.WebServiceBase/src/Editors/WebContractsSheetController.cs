/*
 * Connects a contract collection to a WebContractsControl and tracks which contract, operation and
 * operation parameter the user has selected. CreateParentSheet clears that selection and builds
 * the control, and the selection callbacks then look up the chosen item and hand it to the tab
 * control for editing. Selecting an item is always allowed, but leaving one depends on the base
 * CheckSheet result for the sheet being left. Changes in the collection or its children are
 * forwarded through NotifySheetChanged from the subscription made in the constructor, which
 * Dispose removes. The After* callbacks dereference the control, so CreateParentSheet must run
 * before any selection arrives.
 */
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using Ralvatix.ObjectModel.WebServiceBase.Contracts;
using Ralvatix.ObjectModel.WebServiceBase.Design.ContractsEditor;
using Ralvatix.ObjectModel.WebServiceBase.Resources;
using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;
using Ralvatix.Tools.Utilities;

using Icon = System.Drawing.Icon;

namespace Ralvatix.ObjectModel.WebServiceBase.Editors
{
    public class WebContractsSheetController : BaseSheetController,
        IWebContractsSheetController, IOperationParameterCollectionController, IContractCollectionController, ITabPropertyController
    {
        #region Fields

        /// <summary>
        /// Set once in the constructor after a null check; every contract lookup by id goes through
        /// it.
        /// </summary>
        private ContractDescriptorCollection m_Contracts;
        /// <summary>
        /// Created by CreateParentSheet; Dispose only drops the reference and does not dispose the
        /// control.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2213:DisposableFieldsShouldBeDisposed", Justification =
            "Это не диспоузим!")]
        private WebContractsControl m_WebContractsControl;

        /// <summary>
        /// Selection state; the parameter is looked up in the current operation, and the operation
        /// in the current contract.
        /// </summary>
        private ParameterDescriptor m_CurrentOperationParameter;
        private ContractDescriptor m_CurrentContract;
        private OperationDescriptor m_CurrentOperation;
        #endregion Fields

        #region Constructor, Destructor

        public WebContractsSheetController(ContractDescriptorCollection contracts, bool isReadOnly) : base(isReadOnly)
        {
            Constraints.CheckNotNull(contracts, "contracts");

            // Default caption, also restored when Description is assigned null.
            m_Description = Strings.Contracts;

            m_Contracts = contracts;
            m_Contracts.CollectionOrChildPropertiesChanged += Contracts_CollectionOrChildPropertiesChanged;
        }

        /// <summary>
        /// Unsubscribing first stops the collection's event from keeping this controller reachable
        /// or calling it after disposal.
        /// </summary>
        public override void Dispose()
        {
            m_Contracts.CollectionOrChildPropertiesChanged -= Contracts_CollectionOrChildPropertiesChanged;
            m_WebContractsControl = null;
            base.Dispose();
        }

        #endregion Constructor, Destructor

        #region IInfoSheet Members

        public override string Description
        {
            set { m_Description = value ?? Strings.Contracts; }
        }

        public override Icon Icon { get { return LR.GetIcon("WebContract.ico"); } }

        #endregion IInfoSheet Members

        #region IInfoSheetController Members

        /// <summary>
        /// Yields null if the collection does not implement ISheetObject.
        /// </summary>
        public override ISheetObject SheetObject { get { return m_Contracts as ISheetObject; } }

        protected override Control SheetObjectControl { get { return m_WebContractsControl; } }

        /// <summary>
        /// Each call clears the old selection and replaces the control reference with a new control
        /// bound to the same collection.
        /// </summary>
        public override ISheet CreateParentSheet()
        {
            InitBeforeCreateSheet();
            m_WebContractsControl = new WebContractsControl(m_Contracts, this);
            return m_WebContractsControl;
        }

        #endregion IInfoSheetController Members

        #region Другие методы

        protected void InitBeforeCreateSheet()
        {
            m_CurrentContract = null;
            m_CurrentOperation = null;
            m_CurrentOperationParameter = null;
        }

        #region IContractCollectionController Members

        /// <summary>
        /// Returning true when entering an item lets any selection proceed; only leaving an item is
        /// vetoed by CheckSheet.
        /// </summary>
        public bool BeforeSelectContractItem(bool isSelecting, EditorContractInfo info, Control sheet)
        {
            if (isSelecting)
                return true;

            return CheckSheet(sheet);
        }

        /// <summary>
        /// For a Contract item the contract is found by info.Id and the operation cleared; for an
        /// Operation item the contract is found by info.ContractId and the operation by info.Id in
        /// its OperationsCollection; any other kind or a deselection clears both.
        /// </summary>
        public void AfterSelectContractItem(bool isSelected, EditorContractInfo info, Control sheet)
        {
            ICompositeObjectProvider newCurrentItem = null;
            if (isSelected)
                switch (info.Item)
                {
                    case ContractItem.Contract:
                        m_CurrentContract = m_Contracts[info.Id] as ContractDescriptor;
                        m_CurrentOperation = null;
                        newCurrentItem = m_CurrentContract;
                        break;
                    case ContractItem.Operation:
                        m_CurrentContract = m_Contracts[info.ContractId] as ContractDescriptor;
                        m_CurrentOperation = m_CurrentContract == null ? null : 
                            m_CurrentContract.OperationsCollection[info.Id] as OperationDescriptor;
                        newCurrentItem = m_CurrentOperation;
                        break;
                    default:
                        m_CurrentContract = null;
                        m_CurrentOperation = null;
                        break;
                }
            else
            {
                m_CurrentContract = null;
                m_CurrentOperation = null;
            }

            // Selecting a contract therefore empties the parameter list, since no operation is
            // current.
            var operParameters = m_CurrentOperation == null ? null : m_CurrentOperation.ParametersCollection;
            m_WebContractsControl.SheetOperationParametersControl.OperationParameters = operParameters;

            // The editor gets null on deselection or for other item kinds; tabs are cleared only
            // for None, and info.Item is read even when isSelected is false, so info must not be
            // null.
            m_WebContractsControl.SheetObjectTabControl.EditingObject = newCurrentItem;
            if (info.Item == ContractItem.None) m_WebContractsControl.SheetObjectTabControl.ClearTabs();
        }

        #endregion IContractCollectionController Members

        #region IOperationParameterCollectionController Members

        public bool BeforeSelectOperationParameter(bool isSelecting, string nativename, Control sheet)
        {
            if (isSelecting)
                return true;

            return CheckSheet(sheet);
        }

        /// <summary>
        /// A non-empty nativename is looked up in the current operation's ParametersCollection;
        /// deselection or an empty name clears the parameter.
        /// </summary>
        public void AfterSelectOperationParameter(bool isSelected, string nativename, Control sheet)
        {
            if (!isSelected)
                m_CurrentOperationParameter = null;
            else if (string.IsNullOrEmpty(nativename))
                m_CurrentOperationParameter = null;
            else if (m_CurrentOperation != null)
                m_CurrentOperationParameter = m_CurrentOperation.ParametersCollection[nativename] as ParameterDescriptor;

            // With no parameter, the editor falls back to the operation, else the contract; the
            // cast lets ?? combine the two descriptor types.
            if (m_CurrentOperationParameter == null)
            {
                m_WebContractsControl.SheetObjectTabControl.EditingObject =
                    (ICompositeObjectProvider)m_CurrentOperation ?? m_CurrentContract;
                // An operation with zero parameters sends focus back to the contracts list.
                if (m_CurrentOperation != null && m_CurrentOperation.ParametersCollection.Count == 0)
                    m_WebContractsControl.SheetContractsControl.Activate();
            }
            else
                m_WebContractsControl.SheetObjectTabControl.EditingObject = m_CurrentOperationParameter;
        }

        #endregion IOperationParameterCollectionController Members

        #region ITabPropertyController Members

        public bool BeforeSelectTabProperty(bool isSelecting, ObjectTabData data, Control sheet)
        {
            if (isSelecting)
                return true;

            return CheckSheet(sheet);
        }

        /// <summary>
        /// Nothing follows a tab selection; only the veto in BeforeSelectTabProperty matters.
        /// </summary>
        public void AfterSelectTabProperty(bool isSelected, ObjectTabData data, Control control)
        {
        }

        #endregion ITabPropertyController Members

        #region Обработчики событий

        /// <summary>
        /// Any collection or child property change marks the sheet changed.
        /// </summary>
        private void Contracts_CollectionOrChildPropertiesChanged(object sender,
            PropertyChangedEventArgs e)
        {
            NotifySheetChanged();
        }

        #endregion Обработчики событий
        
        #endregion Другие методы
    }
}
