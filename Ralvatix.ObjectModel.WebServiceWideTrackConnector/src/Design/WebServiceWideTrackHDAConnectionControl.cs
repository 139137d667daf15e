/*
 * Edits a connector's web service and its two endpoints as a property sheet. On load, the web
 * service list comes from WebSvcManager, and the connector's stored IDs are selected. Choosing a
 * service replaces the configuration object the control owns and rebinds both endpoint lists.
 * Choosing an endpoint shows its contract name and address in read-only boxes. Validate must
 * succeed before ApplyChanges, which writes the IDs back to Connector and, if the service changed,
 * runs the verify-tags verb on the owner's view controller.
 */
using Ralvatix.ObjectModel.WebServiceWideTrack.Configuration;
using Ralvatix.ObjectModel.WebServiceWideTrackConnector.ViewControllers;
using Ralvatix.Tools;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.ViewControllers;
using Ralvatix.ObjectModel.WebServicesInterfaces;
using Ralvatix.ObjectModel.ProjectManaging;
using System;
using System.Linq;
using System.Windows.Forms;

namespace Ralvatix.ObjectModel.WebServiceWideTrackConnector.Design
{
    public partial class WebServiceWideTrackHDAConnectionControl : UserControl, IPropertySheet, IDirtyState, IHelpAvailable
    {
        /// <summary>
        /// ShowHelp passes this value to HelpUtilities.ShowTopic; as a public instance field it can
        /// be changed per control.
        /// </summary>
        public string HelpTopicID = "ConfiguringWebServiceWideTrackHDAConnector";

        public WebServiceWideTrackHDAConnectionControl()
            : base()
        {
            this.InitializeComponent();

            this.IsHelpAvailable = true;
        }

        /// <summary>
        /// Must be set before the Load event; if it is still null then, the control stays disabled
        /// and no list is filled.
        /// </summary>
        public IWebSvcManager WebSvcManager
        {
            get;
            set;
        }

        public IWtWebServiceConfiguration SelectedWebSvcConfiguration
        {
            get;
            private set;
        }
        /// <summary>
        /// When set before Load, its stored IDs preselect the lists; ApplyChanges writes only to
        /// it, so while it is null nothing is saved.
        /// </summary>
        internal WebServiceWideTrackHDAConnectorObject Connector
        {
            get;
            set;
        }
        /// <summary>
        /// Resolves the selection by casting SelectedValue to Guid, which relies on the "Id"
        /// ValueMember binding set up in the Load handler.
        /// </summary>
        public IWebSvcService SelectedWebService
        {
            get
            {
                if ((this.WebSvcManager == null) || (this._comboBox_webservice.SelectedIndex == -1))
                {
                    return null;
                }
                else
                {
                    return this.WebSvcManager.Services[(Guid)this._comboBox_webservice.SelectedValue];
                }
            }
        }
        /// <summary>
        /// Looks the endpoint up in the selected service's Endpoints by the Guid bound to the list,
        /// so it is null whenever no service is selected.
        /// </summary>
        public IWebSvcEndpoint SelectedMetadataEndPoint
        {
            get
            {
                if ((this.SelectedWebService == null) || (this._comboBox_metadataendpoint.SelectedIndex == -1))
                {
                    return null;
                }
                else
                {
                    return this.SelectedWebService.Endpoints[(Guid)this._comboBox_metadataendpoint.SelectedValue];
                }
            }
        }
        /// <summary>
        /// Same lookup as the metadata endpoint, using the worker list's selected Guid.
        /// </summary>
        public IWebSvcEndpoint SelectedWorkerEndPoint
        {
            get
            {
                if ((this.SelectedWebService == null) || (this._comboBox_workerendpoint.SelectedIndex == -1))
                {
                    return null;
                }
                else
                {
                    return this.SelectedWebService.Endpoints[(Guid)this._comboBox_workerendpoint.SelectedValue];
                }
            }
        }

        #region IPropertySheet
        public bool IsDirty
        {
            get;
            set;
        }
        #endregion
        #region IHelpAvailable
        public bool IsHelpAvailable
        {
            get;
            private set;
        }
        public void ShowHelp()
        {
            HelpUtilities.ShowTopic(this, this.HelpTopicID);
        }
        #endregion

        #region PRIVATE
        private void OnComboBox_webservice_SelectedIndexChanged(Object sender, EventArgs e)
        {
            IWebSvcService l_selectedService = this.SelectedWebService;
            // The previous configuration is disposed before replacement, so the control holds at
            // most one at a time.
            if (this.SelectedWebSvcConfiguration != null)
            {
                this.SelectedWebSvcConfiguration.Dispose();
                this.SelectedWebSvcConfiguration = null;
            }
            if (l_selectedService != null)
            {
                // GetService can yield null for a service without this configuration; the endpoint
                // lists then keep their old items but are disabled below.
                this.SelectedWebSvcConfiguration = (IWtWebServiceConfiguration)l_selectedService.GetService(typeof(IWtWebServiceConfiguration));

                if (this.SelectedWebSvcConfiguration != null)
                {
                    var l_endpoints = this.SelectedWebSvcConfiguration.GetBrowseEndpoints().Select(endpoint => new { Id = endpoint.Id, Name = endpoint.Name });
                    // DisplayMember and ValueMember are set before DataSource so SelectedValue
                    // returns the endpoint's Guid Id.
                    this._comboBox_metadataendpoint.DisplayMember = "Name";
                    this._comboBox_metadataendpoint.ValueMember = "Id";
                    this._comboBox_metadataendpoint.DataSource = l_endpoints.ToArray();

                    var l_operationalEndpoints = this.SelectedWebSvcConfiguration.GetHistoricalEndpoints().Select(endpoint => new { Id = endpoint.Id, Name = endpoint.Name });
                    this._comboBox_workerendpoint.DisplayMember = "Name";
                    this._comboBox_workerendpoint.ValueMember = "Id";
                    this._comboBox_workerendpoint.DataSource = l_operationalEndpoints.ToArray();
                }
                // Marks dirty for any non-null service, even one whose configuration came back
                // null.
                this.IsDirty = true;
            }

            // Chained assignment: the verify button and both endpoint lists are enabled together
            // only while a configuration exists.
            this._button_verify.Enabled = this._comboBox_metadataendpoint.Enabled = this._comboBox_workerendpoint.Enabled = this.SelectedWebSvcConfiguration != null;
        }
        private void OnComboBox_metadataendpoint_SelectedIndexChanged(Object sender, EventArgs e)
        {
            IWebSvcEndpoint l_selectedEndPoint = this.SelectedMetadataEndPoint;
            // With no selection the text boxes keep their previous values and the dirty flag is
            // left unchanged.
            if (l_selectedEndPoint == null)
            {
                return;
            }
            this._textBox_metadatacontract.Text = l_selectedEndPoint.Contract.Name;
            this._textBox_metedataaddress.Text = l_selectedEndPoint.Address.MessageAddress;

            this.IsDirty = true;
        }
        private void OnComboBox_workerendpoint_SelectedIndexChanged(Object sender, EventArgs e)
        {
            IWebSvcEndpoint l_selectedEndPoint = this.SelectedWorkerEndPoint;
            if (l_selectedEndPoint == null)
            {
                return;
            }
            this._textBox_workercontract.Text = l_selectedEndPoint.Contract.Name;
            this._textBox_workeraddress.Text = l_selectedEndPoint.Address.MessageAddress;

            this.IsDirty = true;
        }
        private void OnWebServiceWideTrackConnectionControl_Load(Object sender, EventArgs e)
        {
            this.Enabled = (this.WebSvcManager != null);
            if (this.WebSvcManager != null)
            {
                var list = WebServiceWideTrackConnectorUtilites.GetWtWebServices(this.WebSvcManager).Select(svc => new { Id = svc.Id, Name = svc.Name });
                this._comboBox_webservice.DisplayMember = "Name";
                this._comboBox_webservice.ValueMember = "Id";
                this._comboBox_webservice.DataSource = list.ToArray();
                if (this.Connector != null)
                {
                    // The service is selected first because its change handler rebinds the
                    // endpoint lists; the endpoint IDs can only match items after that rebinding.
                    this._comboBox_webservice.SelectedValue = this.Connector.WebServiceId;
                    this._comboBox_metadataendpoint.SelectedValue = this.Connector.MetadataEndPointId;
                    this._comboBox_workerendpoint.SelectedValue = this.Connector.HistoricalEndPointId;
                    // A read-only connector disables the whole control even when a manager is
                    // present.
                    this.Enabled = !this.Connector.IsReadOnly;
                }
            }
            // Reset last, because the preselection above runs the change handlers, which set the
            // flag to true.
            this.IsDirty = false;
        }
        private void OnButton_verify_Click(Object sender, EventArgs e)
        {
            try
            {
                // Any exception from the check is logged to the connector trace instead of being
                // propagated to the caller.
                WebServiceWideTrackConnectorUtilites.CheckConnectionToWebService(this.SelectedWebService, this.SelectedMetadataEndPoint, this.SelectedWorkerEndPoint);
            }
            catch (Exception ex)
            {
                Log.TraceError(WebServiceWideTrackHDAConnectorLog.Trace, ex, this);
            }
        }
        #endregion
        #region IPropertySheet
        /// <summary>
        /// Checks run in order and only the first failure is reported; e.g. a service with no
        /// metadata endpoint selected yields MetadataEndPointNotSelected and returns false.
        /// </summary>
        public bool Validate(out String message)
        {
            message = String.Empty;
            if (this.SelectedWebSvcConfiguration == null)
            {
                message = WebServiceWideTrackConnector.Resources.Strings.WebServiceNotSelected;
            }
            else if (this.SelectedMetadataEndPoint == null)
            {
                message = WebServiceWideTrackConnector.Resources.Strings.MetadataEndPointNotSelected;
            }
            else if (this.SelectedWorkerEndPoint == null)
            {
                message = WebServiceWideTrackConnector.Resources.Strings.OperationalEndPointNotSelected;
            }
            return String.IsNullOrEmpty(message);
        }
        /// <summary>
        /// Precondition: Validate returned true, because the selected service and endpoints are
        /// dereferenced here without null checks.
        /// </summary>
        public void ApplyChanges()
        {
            if (this.Connector != null)
            {
                this.Connector.MetadataEndPointId = this.SelectedMetadataEndPoint.Id;
                this.Connector.HistoricalEndPointId = this.SelectedWorkerEndPoint.Id;
                // Only a change of web service triggers the verify-tags verb; changing endpoints
                // alone just stores the new IDs.
                if (this.Connector.WebServiceId != this.SelectedWebService.Id)
                {
                    this.Connector.WebServiceId = this.SelectedWebService.Id;
                    // The view controller for the connector's owner is disposed by the using block
                    // once the verb has run.
                    using (ViewController l_viewController = ViewController.GetViewController(this.Connector.Owner))
                    {
                        l_viewController.DoVerb(WebServiceWideTrackHDAConnectorViewController.VERIFY_TAGS_VERB_ID);
                    }
                }
            }
        }
        #endregion
        #region Dispose
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            // The owned configuration is released only on explicit disposal, matching its
            // replacement in the web service selection handler.
            if (disposing && (this.SelectedWebSvcConfiguration != null))
            {
                this.SelectedWebSvcConfiguration.Dispose();
                this.SelectedWebSvcConfiguration = null;
            }
            base.Dispose(disposing);
        }
        #endregion
    }
}
