/*
 * Drives the sheet where a metadata source type is chosen for a web metadata provider. It is never
 * read-only, exposes no sheet object, and builds a WebMetadataSourceControl that calls back into
 * it. Answers for the control come from simple rules: any non-empty type id is valid, supported
 * builders come from the builder factory keyed by the provider's runtime type, and the current
 * type is read back from the control, so CreateParentSheet must run before GetTypeInformation.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Ralvatix.ObjectModel.WebServiceBase.Design.MetadataSourceEditor;
using Ralvatix.ObjectModel.WebServiceBase.Factory;
using Ralvatix.ObjectModel.WebServiceBase.Metadata;
using Ralvatix.ObjectModel.WebServiceBase.Resources;
using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;
using Ralvatix.Tools.Utilities;

using Icon = System.Drawing.Icon;

namespace Ralvatix.ObjectModel.WebServiceBase.Editors
{
    public class WebMetadataSourceSheetController : BaseSheetController, IWebMetadataSourceSheetController
    {
        #region Fields

        /// <summary>
        /// Checked for null in the constructor; only its runtime type is used.
        /// </summary>
        private IWebMetadataProvider m_Provider;
        private WebMetadataSourceControl m_WebMetadataSourceControl;
        #endregion Fields

        #region Constructor, Destructor

        public WebMetadataSourceSheetController(IWebMetadataProvider provider) : base(false)
        {
            Constraints.CheckNotNull(provider, "provider");

            m_Provider = provider;
        }

        public override void Dispose()
        {
            m_WebMetadataSourceControl = null;
            base.Dispose();
        }

        #endregion Constructor, Destructor

        #region IInfoSheetController Members

        /// <summary>
        /// Null because this sheet edits no sheet object of its own.
        /// </summary>
        public override ISheetObject SheetObject { get { return null; } }

        protected override Control SheetObjectControl { get { return m_WebMetadataSourceControl; } }

        public override ISheet CreateParentSheet()
        {
            m_WebMetadataSourceControl = new WebMetadataSourceControl(this);
            return m_WebMetadataSourceControl;
        }

        #endregion IInfoSheetController Members

        #region IWebMetadataSourceSheetController Members

        public bool ValidateSourceType(Guid typeId)
        {
            return typeId != Guid.Empty;
        }

        /// <summary>
        /// GetType() returns the concrete provider class, so builders are resolved for that class
        /// rather than the interface.
        /// </summary>
        public IDictionary<Guid, MetadataBuilderDescriptor> GetSupportedBuilders()
        {
            return WebMetadataBuilderFactory.GetCreatedManagers(m_Provider.GetType());
        }

        /// <summary>
        /// Called by the control to mark the sheet changed.
        /// </summary>
        public void OnDataSheetChanged()
        {
            NotifySheetChanged();
        }

        /// <summary>
        /// Both values come from the control's current selection.
        /// </summary>
        public void GetTypeInformation(out Guid typeBuilder, out string nameBuilder)
        {
            typeBuilder = m_WebMetadataSourceControl.CurrentTypeId;
            nameBuilder = m_WebMetadataSourceControl.CurrentTypeName;
        }

        #endregion IWebMetadataSourceSheetController Members
    }
}
