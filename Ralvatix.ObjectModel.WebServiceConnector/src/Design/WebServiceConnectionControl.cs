/*
 * Lets the user pick the web service and endpoint that a connector object uses, as a property
 * sheet. On load, the service combo box is filled from the manager's services and preset to the
 * connector's stored ids. Picking a service rebinds the endpoint combo box, and picking an
 * endpoint shows its contract and address. Selections are resolved by combo index into the
 * manager's lists, so each combo box must keep the same order as its list.
 */
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.WebServiceConnector.Resources;
using Ralvatix.ObjectModel.WebServiceConnector.ViewControllers;
using Ralvatix.ObjectModel.WebServicesInterfaces;
using Ralvatix.Tools;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.ViewControllers;
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows.Forms;

namespace Ralvatix.ObjectModel.WebServiceConnector.Design
{
    [SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable", 
        Justification = "Method Dispose is implemented")]
    sealed partial class WebServiceConnectionControl : UserControl, IPropertySheet, IDirtyState, IHelpAvailable
    {
        /// <summary>
        /// Topic passed to HelpUtilities.ShowTopic by ShowHelp.
        /// </summary>
        private const string HelpTopicID = "webservice_connector_create";

        public WebServiceConnectionControl()
        {
            this.InitializeComponent();
            this.IsHelpAvailable = true;
        }

        #region Properties
        /// <summary>
        /// Source of the selectable services; when null, the control is disabled on load and no
        /// selection resolves.
        /// </summary>
        public IWebSvcManager WebSvcManager
        {
            get;
            set;
        }

        /// <summary>
        /// Supplies the ids preset on load and receives the choices in ApplyChanges; when null,
        /// nothing is preset or written.
        /// </summary>
        public WebServiceConnectorObject Connector
        {
            get;
            set;
        }

        public IWebSvcService SelectedWebService
        {
            get
            {
                if (this.WebSvcManager == null || _comboBox_webServices.SelectedIndex == -1)
                {
                    return null;
                }
                else
                {
                    // The combo index maps straight onto Services because Load binds the combo box
                    // from that list in the same order.
                    return this.WebSvcManager.Services[_comboBox_webServices.SelectedIndex];
                }
            }
        }

        public IWebSvcEndpoint SelectedEndPoint
        {
            get
            {
                var service = this.SelectedWebService;
                if (service == null || _comboBox_endPoint.SelectedIndex == -1)
                {
                    return null;
                }
                else
                {
                    // The index is looked up in the current service's Endpoints, which the service
                    // handler bound in the same order.
                    return service.Endpoints[_comboBox_endPoint.SelectedIndex];
                }
            }
        }

        #endregion

        #region Event Handlers

        private void OnButton_verify_Click(Object sender, EventArgs e)
        {
            try
            {
                WebServiceConnectorUtilities.CheckConnectionToWebService(this.SelectedWebService, this.SelectedEndPoint);
            }
            catch (Exception x)
            {
                // Any failure during the check is traced to the connector log instead of
                // propagating out of the click handler.
                Log.TraceError(WebServiceConnectorLog.Trace, x, this);
            }
        }

        private void WebServiceConnectionControl_Load(Object sender, EventArgs e)
        {
            this.Enabled = this.WebSvcManager != null;
            if (this.WebSvcManager != null)
            {
                // Bind the data source for the web service combo box
                var webSvcServices =
                    from svc in this.WebSvcManager.Services
                    select new { svc.Id, svc.Name };
                // Assigning a non-empty array selects its first item, which raises
                // SelectedIndexChanged and binds that service's endpoints.
                _comboBox_webServices.DataSource = webSvcServices.ToArray();
                _comboBox_webServices.DisplayMember = "Name";
                _comboBox_webServices.ValueMember = "Id";

                if (this.Connector != null)
                {
                    // The service is set before the endpoint because its handler rebinds the
                    // endpoint list; an endpoint id set first would be matched against the wrong
                    // list.
                    _comboBox_webServices.SelectedValue = this.Connector.WebServiceId;
                    _comboBox_endPoint.SelectedValue = this.Connector.EndPointId;
                }
            }
            // Binding and presetting fire the selection handlers, which mark the sheet dirty, so
            // it is reset and merely opening the sheet counts as unchanged.
            this.IsDirty = false;
        }

        private void OnComboBox_webServices_SelectedIndexChanged(Object sender, EventArgs e)
        {
            var service = SelectedWebService;
            _button_verify.Enabled = service != null;
            if (service == null)
            {
                return;
            }

            // Bind the data source for the endpoints combo box for the selected webservice
            var endPoints =
                from endpoint in service.Endpoints
                select new { endpoint.Id, endpoint.Name };
            _comboBox_endPoint.DataSource = endPoints.ToArray();
            _comboBox_endPoint.DisplayMember = "Name";
            _comboBox_endPoint.ValueMember = "Id";

            this.IsDirty = true;
        }

        private void OnComboBox_endPoint_SelectedIndexChanged(Object sender, EventArgs e)
        {
            var endPoint = this.SelectedEndPoint;
            if (endPoint == null)
            {
                return;
            }

            // The read-only boxes mirror the chosen endpoint's contract name and message address.
            _textBox_contract.Text = endPoint.Contract.Name;
            _textBox_address.Text = endPoint.Address.MessageAddress;
            this.IsDirty = true;
        }

        #endregion

        #region IPropertySheet Members

        public bool IsDirty
        {
            get;
            set;
        }

        #endregion

        #region IHelpAvailable members

        public bool IsHelpAvailable
        {
            get;
            private set;
        }

        public void ShowHelp()
        {
            HelpUtilities.ShowTopic(this, WebServiceConnectionControl.HelpTopicID);
        }

        #endregion

        #region IPropertySheet members

        public bool Validate(out string message)
        {
            message = String.Empty;
            if (this.SelectedWebService == null)
            {
                message = Strings.WebServiceNotSelected;
            }
            else if (this.SelectedEndPoint == null)
            {
                message = Strings.EndPointNotSelected;
            }
            // True only when both a service and an endpoint are selected; the message names the
            // first one missing.
            return String.IsNullOrEmpty(message);
        }

        public void ApplyChanges()
        {
            // Copy the web service parameters onto the web service connector object that is passed in
            if (this.Connector != null)
            {
                // Both selections are dereferenced without null checks, so this relies on Validate
                // having succeeded first.
                this.Connector.EndPointId = this.SelectedEndPoint.Id;
                // Tag verification runs only when the service changes; an endpoint change alone
                // just stores the new id.
                if (this.Connector.WebServiceId != this.SelectedWebService.Id)
                {
                    this.Connector.WebServiceId = this.SelectedWebService.Id;
                    // The owner's view controller is disposed once the verb has run.
                    using (var vc = ViewController.GetViewController(this.Connector.Owner))
                    {
                        vc.DoVerb(WebServiceConnectorViewController.VERIFY_TAGS_VERB_ID);
                    }
                }
            }
        }
        #endregion
    }
}
