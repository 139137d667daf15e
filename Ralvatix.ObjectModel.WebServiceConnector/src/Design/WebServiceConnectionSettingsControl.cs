/*
 * Edits which web service, end point and contract a connector uses, as a property sheet page. The
 * constructor reads the connector's current service and end point and fills read-only text boxes.
 * The select button opens a modal picker and, when the choice changes, replaces the selection and
 * marks the page dirty. Validate requires both a service and an end point, and ApplyChanges then
 * copies their ids, plus the end point's contract id, into the connector. The verify button checks
 * the connection for the current selection and only logs failures.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using Ralvatix.Tools;
using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;
using Ralvatix.ObjectModel.WebServiceConnector.Exceptions;
using Ralvatix.ObjectModel.WebServicesInterfaces;
using Ralvatix.ObjectModel.WebServiceConnector.Resources;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.Logging;

namespace Ralvatix.ObjectModel.WebServiceConnector.Design
{
    public class WebServiceConnectionSettingsControl : UserControl, IPropertySheet, IDirtyState, IHelpAvailable
    {
        private const string HelpTopicID = "webservice_connector_settings";
        private IContainer components;
        private Label _label_webService;
        private TextBox _textBox_webService;
        private Label _label_endPoint;
        private TextBox _textBox_endPoint;
        private Label _label_contract;
        private TextBox _textBox_contract;
        private Label _label_address;
        private TextBox _textBox_address;
        private Button _button_selectWebService;
        private Button _button_verifyConnection;

        public WebServiceConnectionSettingsControl(WebServiceConnectorObject connector)
        {
            Constraints.ParameterNotNull(connector, "connector");
            
            this.WebServiceConnector = connector;            
            
            InitializeComponent();

            // Определяем вебсервис и эндпоинт.
            try
            {
                // If either lookup throws WebServiceException, the rest of this block is skipped.
                // SelectedWebService may then be set while SelectedEndPoint stays null, and the
                // text boxes stay empty, so Validate reports that no service is selected.
                this.SelectedWebService = connector.GetWebService();
                this.SelectedEndPoint = connector.GetEndPoint();
                
                this._textBox_webService.Text = connector.WebServiceName;
                this._textBox_endPoint.Text = connector.EndPointName;
                this._textBox_contract.Text = connector.ContractName;
                this._textBox_address.Text = connector.Address;
            }
            catch (WebServiceException) { }                                

            // A read-only connector disables the whole control, including the select and verify
            // buttons.
            this.Enabled = !connector.IsReadOnly;
            this.IsHelpAvailable = true;
            // The page starts clean; only SelectWebService sets the flag.
            this.IsDirty = false;
        }

        #region IPropertySheet members
        /// <summary>
        /// Возврашает значение, показывающее, были ли осуществлены изменения с
        /// момента последнего применения изменений.
        /// </summary>
        public bool IsDirty { get; set; }

        public bool IsHelpAvailable { get; private set; }

        public void ShowHelp()
        {
            HelpUtilities.ShowTopic(this, HelpTopicID);
        }

        public bool Validate(out string message)
        {
            message = string.Empty;

            // A missing end point fails the same way as a missing service, with the same message.
            if (this.SelectedWebService == null || this.SelectedEndPoint == null)
            {
                message = Strings.WebServiceNotSelected;
            }

            // Success is signalled by an empty message, so any message set above makes this false.
            return message.Length == 0;
        }

        public void ApplyChanges()
        {
            // Precondition: Validate returned true, so both selections are non-null here.
            this.WebServiceConnector.WebServiceId = this.SelectedWebService.Id;
            this.WebServiceConnector.EndPointId = this.SelectedEndPoint.Id;
            // The contract id is taken from the chosen end point, not chosen on its own.
            this.WebServiceConnector.ContractId = this.SelectedEndPoint.Contract.Id;
        }
        #endregion

        #region Public properties

        /// <summary>
        /// Объект связи с вебсервисом, параметры которого редактируются при помощи данного контрола.
        /// </summary>
        public WebServiceConnectorObject WebServiceConnector { get; private set; }

        /// <summary>
        /// Выбранный вебсервис
        /// </summary>
        public IWebSvcService SelectedWebService { get; private set; }

        /// <summary>
        /// Выбранный эндпоинт
        /// </summary>
        public IWebSvcEndpoint SelectedEndPoint { get; private set; }        
        #endregion

        #region Event Handlers

        private void OnButton_selectWebService_Click(object sender, EventArgs e)
        {
            SelectWebService();
        }

        private void OnButton_verifyConnection_Click(object sender, EventArgs e)
        {
            try
            {
                // Any exception thrown here, including one for an unset selection, is caught and
                // passed to Log.TraceError.
                WebServiceConnectorUtilities.CheckConnectionToWebService(this.SelectedWebService, this.SelectedEndPoint);
            }
            catch (Exception ex)
            {
                Log.TraceError(WebServiceConnectorLog.Trace, ex, this);
            }
        }
        #endregion

        private void SelectWebService()
        {
            // The picker opens read-only when the connector is read-only; the using block disposes
            // the dialog after it closes.
            using (PropertySheetSimpleDialog host = new PropertySheetSimpleDialog(this.WebServiceConnector.IsReadOnly))
            {
                // The picker gets the connector's web service manager and the connector itself.
                WebServiceConnectionControl control = new WebServiceConnectionControl
                {
                    WebSvcManager = this.WebServiceConnector.GetWebServiceManager(),
                    Connector = this.WebServiceConnector
                };

                host.ShowIcon = false;
                host.Text = Strings.WebServiceSelection;
                host.SetControl(control);

                // Cancel or any other result leaves the selection and the dirty flag untouched.
                if (host.ShowDialog() == DialogResult.OK)
                {
                    // Compared by reference; picking the same objects again does not mark the page
                    // dirty.
                    if (this.SelectedWebService != control.SelectedWebService ||
                        this.SelectedEndPoint != control.SelectedEndPoint)
                    {
                        this.SelectedWebService = control.SelectedWebService;
                        this.SelectedEndPoint = control.SelectedEndPoint;

                        // Text boxes are refreshed only for non-null selections; contract and
                        // address come from the end point.
                        if (this.SelectedWebService != null)
                        {
                            this._textBox_webService.Text = this.SelectedWebService.Name;

                            if (this.SelectedEndPoint != null)
                            {
                                this._textBox_endPoint.Text = this.SelectedEndPoint.Name;
                                this._textBox_contract.Text = this.SelectedEndPoint.Contract.Name;
                                this._textBox_address.Text = this.SelectedEndPoint.Address.MessageAddress;
                            }
                        }

                        // Set for any change of either selection, including a change to null.
                        this.IsDirty = true;
                    }
                }
            }
        }

        #region Dispose and InitializeComponent

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(WebServiceConnectionSettingsControl));
            _label_webService = new Label();
            _textBox_webService = new TextBox();
            _label_endPoint = new Label();
            _textBox_endPoint = new TextBox();
            _label_contract = new Label();
            _textBox_contract = new TextBox();
            _label_address = new Label();
            _textBox_address = new TextBox();
            _button_selectWebService = new Button();
            _button_verifyConnection = new Button();
            SuspendLayout();
            // 
            // _label_webService
            // 
            _label_webService.AccessibleDescription = null;
            _label_webService.AccessibleName = null;
            resources.ApplyResources(_label_webService, "_label_webService");
            _label_webService.Font = null;
            _label_webService.Name = "_label_webService";
            // 
            // _textBox_webService
            // 
            _textBox_webService.AccessibleDescription = null;
            _textBox_webService.AccessibleName = null;
            resources.ApplyResources(_textBox_webService, "_textBox_webService");
            _textBox_webService.BackgroundImage = null;
            _textBox_webService.Font = null;
            _textBox_webService.Name = "_textBox_webService";
            _textBox_webService.ReadOnly = true;
            // 
            // _label_endPoint
            // 
            _label_endPoint.AccessibleDescription = null;
            _label_endPoint.AccessibleName = null;
            resources.ApplyResources(_label_endPoint, "_label_endPoint");
            _label_endPoint.Font = null;
            _label_endPoint.Name = "_label_endPoint";
            // 
            // _textBox_endPoint
            // 
            _textBox_endPoint.AccessibleDescription = null;
            _textBox_endPoint.AccessibleName = null;
            resources.ApplyResources(_textBox_endPoint, "_textBox_endPoint");
            _textBox_endPoint.BackgroundImage = null;
            _textBox_endPoint.Font = null;
            _textBox_endPoint.Name = "_textBox_endPoint";
            _textBox_endPoint.ReadOnly = true;
            // 
            // _label_contract
            // 
            _label_contract.AccessibleDescription = null;
            _label_contract.AccessibleName = null;
            resources.ApplyResources(_label_contract, "_label_contract");
            _label_contract.Font = null;
            _label_contract.Name = "_label_contract";
            // 
            // _textBox_contract
            // 
            _textBox_contract.AccessibleDescription = null;
            _textBox_contract.AccessibleName = null;
            resources.ApplyResources(_textBox_contract, "_textBox_contract");
            _textBox_contract.BackgroundImage = null;
            _textBox_contract.Font = null;
            _textBox_contract.Name = "_textBox_contract";
            _textBox_contract.ReadOnly = true;
            // 
            // _label_address
            // 
            _label_address.AccessibleDescription = null;
            _label_address.AccessibleName = null;
            resources.ApplyResources(_label_address, "_label_address");
            _label_address.Font = null;
            _label_address.Name = "_label_address";
            // 
            // _textBox_address
            // 
            _textBox_address.AccessibleDescription = null;
            _textBox_address.AccessibleName = null;
            resources.ApplyResources(_textBox_address, "_textBox_address");
            _textBox_address.BackgroundImage = null;
            _textBox_address.Font = null;
            _textBox_address.Name = "_textBox_address";
            _textBox_address.ReadOnly = true;
            // 
            // _button_selectWebService
            // 
            _button_selectWebService.AccessibleDescription = null;
            _button_selectWebService.AccessibleName = null;
            resources.ApplyResources(_button_selectWebService, "_button_selectWebService");
            _button_selectWebService.BackgroundImage = null;
            _button_selectWebService.Font = null;
            _button_selectWebService.Name = "_button_selectWebService";
            _button_selectWebService.UseVisualStyleBackColor = true;
            _button_selectWebService.Click += new EventHandler(OnButton_selectWebService_Click);
            // 
            // _button_verifyConnection
            // 
            _button_verifyConnection.AccessibleDescription = null;
            _button_verifyConnection.AccessibleName = null;
            resources.ApplyResources(_button_verifyConnection, "_button_verifyConnection");
            _button_verifyConnection.BackgroundImage = null;
            _button_verifyConnection.Font = null;
            _button_verifyConnection.Name = "_button_verifyConnection";
            _button_verifyConnection.UseVisualStyleBackColor = true;
            _button_verifyConnection.Click += new EventHandler(OnButton_verifyConnection_Click);
            // 
            // WebServiceConnectionSettingsControl
            // 
            AccessibleDescription = null;
            AccessibleName = null;
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            BackgroundImage = null;
            Controls.Add(_button_verifyConnection);
            Controls.Add(_button_selectWebService);
            Controls.Add(_textBox_address);
            Controls.Add(_label_address);
            Controls.Add(_textBox_contract);
            Controls.Add(_label_contract);
            Controls.Add(_textBox_endPoint);
            Controls.Add(_label_endPoint);
            Controls.Add(_textBox_webService);
            Controls.Add(_label_webService);
            Font = null;
            Name = "WebServiceConnectionSettingsControl";
            ResumeLayout(false);
            PerformLayout();

        }
        #endregion

        #endregion
    }
}
