/*
 * Connects an endpoint collection to a WebEndpointsControl, tracks the selected endpoint and
 * passes it to the tab control for editing. Besides selection it serves the control's edit
 * commands: create, remove, and move up or down, each addressing endpoints by Guid id. Selection
 * follows the same rule as the other sheet controllers: entering is always allowed, leaving
 * depends on CheckSheet. Collection changes, including those made by these commands, reach
 * NotifySheetChanged through the subscription made in the constructor and removed in Dispose.
 * CreateParentSheet must run before AfterSelectEndpoint, which dereferences the control.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using Ralvatix.ObjectModel.WebServiceBase.Design.EndpointsEditor;
using Ralvatix.ObjectModel.WebServiceBase.Endpoints;
using Ralvatix.ObjectModel.WebServiceBase.Resources;
using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;
using Ralvatix.Tools.Utilities;

using Icon = System.Drawing.Icon;

namespace Ralvatix.ObjectModel.WebServiceBase.Editors
{
    public class WebEndpointsSheetController : BaseSheetController, IWebEndpointsSheetController, IEndpointCollectionController,
        ITabPropertyController
    {
        #region Fields

        /// <summary>
        /// Set once in the constructor after a null check; all id lookups and edits go through it.
        /// </summary>
        private EndpointDescriptorCollection m_Endpoints;
        [SuppressMessage("Microsoft.Usage", "CA2213:DisposableFieldsShouldBeDisposed", Justification =
            "Это не диспоузим!")]
        private WebEndpointsControl m_WebEndpointsControl;
        private EndpointDescriptor m_CurrentEndpoint;
        #endregion Fields

        #region Constructor, Destructor

        public WebEndpointsSheetController(EndpointDescriptorCollection endpoints, bool isReadOnly) : base(isReadOnly)
        {
            Constraints.CheckNotNull(endpoints, "endpoints");

            // Default caption, also restored when Description is assigned null.
            m_Description = Strings.Endpoints;

            m_Endpoints = endpoints;
            m_Endpoints.CollectionOrChildPropertiesChanged += Endpoints_CollectionOrChildPropertiesChanged;
        }

        public override void Dispose()
        {
            m_Endpoints.CollectionOrChildPropertiesChanged -= Endpoints_CollectionOrChildPropertiesChanged;
            m_WebEndpointsControl = null;
            base.Dispose();
        }

        #endregion Constructor, Destructor

        #region IInfoSheet Members

        public override string Description
        {
            set { m_Description = value ?? Strings.Endpoints; }
        }

        public override Icon Icon { get { return LR.GetIcon("WebEndpoint.ico"); } }

        #endregion IInfoSheet Members

        #region IInfoSheetController Members

        public override ISheetObject SheetObject { get { return m_Endpoints as ISheetObject; } }

        protected override Control SheetObjectControl { get { return m_WebEndpointsControl; } }

        /// <summary>
        /// Clears the selected endpoint, then binds a fresh control to the same collection.
        /// </summary>
        public override ISheet CreateParentSheet()
        {
            InitBeforeCreateSheet();
            m_WebEndpointsControl = new WebEndpointsControl(m_Endpoints, this);
            return m_WebEndpointsControl;
        }

        #endregion IInfoSheetController Members

        #region Другие методы

        protected void InitBeforeCreateSheet()
        {
            m_CurrentEndpoint = null;
        }

        #region IEndpointCollectionController Members

        /// <summary>
        /// The new endpoint takes the collection's Owner and is appended with Add.
        /// </summary>
        public void CreateEndpoint(int index)
        {
            EndpointDescriptor newEndpoint = new EndpointDescriptor(m_Endpoints.Owner);
            m_Endpoints.Add(newEndpoint);
        }

        /// <summary>
        /// An id with no matching endpoint is ignored.
        /// </summary>
        public void RemoveEndpoint(Guid id)
        {
            var endpoint = m_Endpoints[id];
            if (endpoint == null)
                return;

            m_Endpoints.Remove(endpoint);
        }

        /// <summary>
        /// The id is turned into a position with IndexOf; behaviour at the first or last position
        /// is left to MoveUp and MoveDown.
        /// </summary>
        public void MoveUpEndpoint(Guid id)
        {
            var endpoint = m_Endpoints[id];
            if (endpoint != null)
                m_Endpoints.MoveUp(m_Endpoints.IndexOf(endpoint));
        }

        public void MoveDownEndpoint(Guid id)
        {
            var endpoint = m_Endpoints[id];
            if (endpoint != null)
                m_Endpoints.MoveDown(m_Endpoints.IndexOf(endpoint));
        }

        /// <summary>
        /// Selecting is always allowed; leaving the current endpoint needs CheckSheet's approval.
        /// </summary>
        public bool BeforeSelectEndpoint(bool isSelecting, Guid id, Control sheet)
        {
            if (isSelecting)
                return true;

            return CheckSheet(sheet);
        }

        /// <summary>
        /// Guid.Empty stands for no endpoint, so the editor gets null and the tabs are cleared,
        /// even on deselection.
        /// </summary>
        public void AfterSelectEndpoint(bool isSelected, Guid id, Control sheet)
        {
            if (!isSelected)
                m_CurrentEndpoint = null;
            else
                m_CurrentEndpoint = id == Guid.Empty ? null : m_Endpoints[id] as EndpointDescriptor;

            m_WebEndpointsControl.SheetObjectTabControl.EditingObject = m_CurrentEndpoint;
            if (id == Guid.Empty) m_WebEndpointsControl.SheetObjectTabControl.ClearTabs();
        }

        #endregion IEndpointCollectionController Members
        
        #region ITabPropertyController Members

        public bool BeforeSelectTabProperty(bool isSelecting, ObjectTabData data, Control sheet)
        {
            if (isSelecting)
                return true;

            return CheckSheet(sheet);
        }

        public void AfterSelectTabProperty(bool isSelected, ObjectTabData data, Control control)
        {
        }

        #endregion ITabPropertyController Members

        #region Обработчики событий

        /// <summary>
        /// Forwards any collection or child property change as a sheet change.
        /// </summary>
        private void Endpoints_CollectionOrChildPropertiesChanged(object sender,
            PropertyChangedEventArgs e)
        {
            NotifySheetChanged();
        }

        #endregion Обработчики событий
        
        #endregion Другие методы
    }
}
