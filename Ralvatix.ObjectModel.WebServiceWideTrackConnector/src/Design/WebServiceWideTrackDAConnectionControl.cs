/*
 * A WinForms property sheet where a web service, its metadata endpoint and its worker endpoint are
 * chosen for a connector. On load, the service combo is filled from WebSvcManager and preset from
 * the connector's stored IDs. Choosing a service swaps in that service's configuration object and
 * refills both endpoint combos. Choosing an endpoint shows its contract name and address in
 * read-only boxes. Validate and ApplyChanges then check the selections and write the IDs back to
 * the connector, and IsDirty marks whether the user changed anything.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.WebServiceWideTrack.Configuration;
using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.Logging;
using Ralvatix.ObjectModel.WebServicesInterfaces;
using Ralvatix.ObjectModel.WebServiceWideTrackConnector.Resources;
using Ralvatix.ObjectModel.WebServiceWideTrackConnector.ViewControllers;

namespace Ralvatix.ObjectModel.WebServiceWideTrackConnector.Design
{
    public partial class WebServiceWideTrackDAConnectionControl : UserControl, Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets.IPropertySheet, IDirtyState, IHelpAvailable
    {
        /// <summary>
        /// This topic ID is passed to HelpUtilities.ShowTopic by ShowHelp.
        /// </summary>
        public string HelpTopicID = "ConfiguringWebServiceWideTrackDAConnector";

        public WebServiceWideTrackDAConnectionControl()
        {
            InitializeComponent();

            // Help is always available
            IsHelpAvailable = true;
        }

        /// <summary>
        /// Sets web service manager.
        /// </summary>
        public IWebSvcManager WebSvcManager { get; set; }

        /// <summary>
        /// Returns selected WebSvcConfiguration.
        /// </summary>
        public IWtWebServiceConfiguration SelectedWebSvcConfiguration { get; private set; }

        /// <summary>
        /// Sets connector.
        /// </summary>
        internal WebServiceWideTrackDAConnectorObject Connector { get; set; }

        /// <summary>
        /// Returns selected web service.
        /// </summary>
        public IWebSvcService SelectedWebService
        {
            get
            {
                // SelectedValue is a Guid because Load binds the combo with ValueMember "Id". An
                // index of -1 means nothing is selected, and the Guid then indexes Services.
                return WebSvcManager == null || _comboBox_webservice.SelectedIndex == -1 ? null :
                    WebSvcManager.Services[(Guid)_comboBox_webservice.SelectedValue];
            }
        }
        /// <summary>
        /// Returns selected metadata endpoint for the selected web service.
        /// </summary>
        public IWebSvcEndpoint SelectedMetadataEndPoint
        {
            get
            {
                var svc = SelectedWebService;
                // This is null whenever no service is selected, because the endpoint is looked up
                // through SelectedWebService.
                return svc == null || _comboBox_metadataendpoint.SelectedIndex == -1 ? null :
                    svc.Endpoints[(Guid)_comboBox_metadataendpoint.SelectedValue];
            }
        }
        /// <summary>
        /// Returns selected worker endpoint for the selected web service..
        /// </summary>
        public IWebSvcEndpoint SelectedWorkerEndPoint
        {
            get
            {
                var svc = SelectedWebService;
                return svc == null || _comboBox_workerendpoint.SelectedIndex == -1 ? null :
                    svc.Endpoints[(Guid)_comboBox_workerendpoint.SelectedValue];
            }
        }

        #region IDirtyState Members
        public bool IsDirty { get; set; }
        #endregion

        #region IHelpAvailable Members
        public bool IsHelpAvailable { get; private set; }
        public void ShowHelp()
        {
            HelpUtilities.ShowTopic(this, HelpTopicID);
        }
        #endregion

        #region IPropertySheet Members
        /// <summary>
        /// Performs the validations on the sheet to ensure all data entry is valid.
        /// If the sheet contains no validations, this method will always return true.
        /// </summary>
        /// <param name="message">Message describing the result of the validation.</param>
        /// <returns>True if all data entries are valid, false otherwise.</returns>
        public bool Validate(out string message)
        {
            message = string.Empty;
            // The checks run in order: service configuration, then metadata endpoint, then worker
            // endpoint, and only the first missing one is reported. A selected service whose
            // GetService yielded no configuration counts as not selected.
            if (SelectedWebSvcConfiguration == null)
                message = Strings.WebServiceNotSelected;
            else if (SelectedMetadataEndPoint == null)
                message = Strings.MetadataEndPointNotSelected;
            else if (SelectedWorkerEndPoint == null)
                message = Strings.OperationalEndPointNotSelected;

            return string.IsNullOrEmpty(message);
        }

        /// <summary>
        /// Commit all of the form's data to the properties specified on the sheet.
        /// </summary>
        public void ApplyChanges()
        {
            // The selected service and endpoints are read here without null checks, so Validate is
            // expected to have returned true first.
            if (Connector != null)
            {
                Connector.MetadataEndPointId = SelectedMetadataEndPoint.Id;
                Connector.OperationalEndPointId = SelectedWorkerEndPoint.Id;
                // The tag-verify verb runs only when the service itself changes; changing
                // endpoints alone just stores the new IDs. The using block disposes the view
                // controller afterwards.
                if (Connector.WebServiceId != SelectedWebService.Id)
                {
                    Connector.WebServiceId = SelectedWebService.Id;
                    using (var vc = Ralvatix.Tools.ViewControllers.ViewController.GetViewController(Connector.Owner))
                        vc.DoVerb(WebServiceWideTrackDAConnectorViewController.VERIFY_TAGS_VERB_ID);
                }
            }
        }
        #endregion

        private void OnComboBox_webservice_SelectedIndexChanged(object sender, EventArgs e)
        {
            var svc = SelectedWebService;

            // fill in currently selected service configuration
            if (SelectedWebSvcConfiguration != null)
            {
                // This control owns the configuration object: it disposes the old one before
                // replacing it, and Dispose in the designer part releases the last one.
                SelectedWebSvcConfiguration.Dispose();
                SelectedWebSvcConfiguration = null;
            }

            if (svc != null)
            {
                // If no configuration is returned, the endpoint combos keep their previous lists,
                // and the last statement disables them.
                SelectedWebSvcConfiguration = svc.GetService(typeof(IWtWebServiceConfiguration)) as IWtWebServiceConfiguration;
                if (SelectedWebSvcConfiguration != null)
                {
                    var svcList = from endpoint in SelectedWebSvcConfiguration.GetBrowseEndpoints()
                                  select new { Id = endpoint.Id, Name = endpoint.Name };
                    _comboBox_metadataendpoint.DisplayMember = "Name";
                    _comboBox_metadataendpoint.ValueMember = "Id";
                    // DisplayMember and ValueMember are set before DataSource so binding uses Id
                    // as the Guid value. Binding a non-empty list normally selects the first item
                    // and raises SelectedIndexChanged, which fills the text boxes.
                    _comboBox_metadataendpoint.DataSource = svcList.ToArray();

                    svcList = from endpoint in SelectedWebSvcConfiguration.GetOperativeEndpoints()
                              select new { Id = endpoint.Id, Name = endpoint.Name };
                    _comboBox_workerendpoint.DisplayMember = "Name";
                    _comboBox_workerendpoint.ValueMember = "Id";
                    _comboBox_workerendpoint.DataSource = svcList.ToArray(); ;
                }

                // The sheet is marked dirty for any non-null service, even one without a
                // configuration.
                IsDirty = true;
            }

            // The chained assignment enables or disables both endpoint combos and the verify
            // button together.
            _comboBox_metadataendpoint.Enabled = _comboBox_workerendpoint.Enabled = _button_verify.Enabled =
                SelectedWebSvcConfiguration != null;
        }

        private void OnComboBox_metadataendpoint_SelectedIndexChanged(object sender, EventArgs e)
        {
            var endpoint = SelectedMetadataEndPoint;
            // With no selection, for example while a combo is being rebound, the text boxes keep
            // their earlier values.
            if (endpoint == null)
                return;

            _textBox_metadatacontract.Text = endpoint.Contract.Name;
            _textBox_metedataaddress.Text = endpoint.Address.MessageAddress;

            IsDirty = true;
        }

        private void OnComboBox_workerendpoint_SelectedIndexChanged(object sender, EventArgs e)
        {
            var endpoint = SelectedWorkerEndPoint;
            if (endpoint == null)
                return;

            _textBox_workercontract.Text = endpoint.Contract.Name;
            _textBox_workeraddress.Text = endpoint.Address.MessageAddress;

            IsDirty = true;
        }

        private void OnWebServiceWideTrackConnectionControl_Load(object sender, EventArgs e)
        {
            // disable everything until the web service manager gets to this form
            this.Enabled = WebSvcManager != null;

            if (WebSvcManager != null)
            {
                var svcList = from svc in WebServiceWideTrackConnectorUtilites.GetWtWebServices(WebSvcManager)
                              select new { Id = svc.Id, Name = svc.Name };
                _comboBox_webservice.DisplayMember = "Name";
                _comboBox_webservice.ValueMember = "Id";
                _comboBox_webservice.DataSource = svcList.ToArray();

                if (Connector != null)
                {
                    // Order matters here. Setting the service first raises its
                    // SelectedIndexChanged, which binds the endpoint lists, and only then can the
                    // stored endpoint IDs be matched.
                    _comboBox_webservice.SelectedValue = Connector.WebServiceId;
                    _comboBox_metadataendpoint.SelectedValue = Connector.MetadataEndPointId;
                    _comboBox_workerendpoint.SelectedValue = Connector.OperationalEndPointId;

                    // A read-only connector can be viewed but not edited.
                    this.Enabled = !Connector.IsReadOnly;
                }
            }

            // The preselection above runs handlers that set IsDirty to true, so it is cleared here
            // to leave a freshly loaded sheet clean.
            IsDirty = false;
        }

        /// <summary>
        /// Checks connection to the selected worker endpoint.
        /// </summary>
        private void OnButton_verify_Click(object sender, EventArgs e)
        {
            try
            {
                // Any of the three selections may be null when this runs.
                WebServiceWideTrackConnectorUtilites.CheckConnectionToWebService(
                    SelectedWebService,
                    SelectedMetadataEndPoint,
                    SelectedWorkerEndPoint);
            }
            catch (Exception ex)
            {
                // A failed check is only traced to the connector log; nothing is shown to the user
                // here.
                Log.TraceError(WebServiceWideTrackDAConnectorLog.Trace, ex, this);
            }
        }

    }
}
