using Ralvatix.ObjectModel.WebServiceConnector.Resources;
using System.ComponentModel;
using System.Windows.Forms;

namespace Ralvatix.ObjectModel.WebServiceConnector.Design
{
    sealed partial class WebServiceConnectionControl
    {
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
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
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(WebServiceConnectionControl));
            this._label_webService = new Label();
            this._comboBox_webServices = new ComboBox();
            this._label_endPoint = new Label();
            this._comboBox_endPoint = new ComboBox();
            this._labelContract = new Label();
            this._textBox_contract = new TextBox();
            this._textBox_address = new TextBox();
            this._label_address = new Label();
            this._button_verify = new Button();

            this.SuspendLayout();
            // 
            // _label_webService
            // 
            this._label_webService.AccessibleDescription = null;
            this._label_webService.AccessibleName = null;
            resources.ApplyResources(this._label_webService, "_label_webService");
            this._label_webService.Font = null;
            this._label_webService.Name = "_label_webService";
            // 
            // _comboBox_webServices
            // 
            this._comboBox_webServices.AccessibleDescription = null;
            this._comboBox_webServices.AccessibleName = null;
            resources.ApplyResources(this._comboBox_webServices, "_comboBox_webServices");
            this._comboBox_webServices.BackgroundImage = null;
            this._comboBox_webServices.Font = null;
            this._comboBox_webServices.FormattingEnabled = true;
            this._comboBox_webServices.Name = "_comboBox_webServices";
            this._comboBox_webServices.SelectedIndexChanged += OnComboBox_webServices_SelectedIndexChanged;
            // 
            // _label_endPoint
            // 
            this._label_endPoint.AccessibleDescription = null;
            this._label_endPoint.AccessibleName = null;
            resources.ApplyResources(this._label_endPoint, "_label_endPoint");
            this._label_endPoint.Font = null;
            this._label_endPoint.Name = "_label_endPoint";
            // 
            // _comboBox_endPoint
            // 
            this._comboBox_endPoint.AccessibleDescription = null;
            this._comboBox_endPoint.AccessibleName = null;
            resources.ApplyResources(this._comboBox_endPoint, "_comboBox_endPoint");
            this._comboBox_endPoint.BackgroundImage = null;
            this._comboBox_endPoint.Font = null;
            this._comboBox_endPoint.FormattingEnabled = true;
            this._comboBox_endPoint.Name = "_comboBox_endPoint";
            this._comboBox_endPoint.SelectedIndexChanged += OnComboBox_endPoint_SelectedIndexChanged;
            // 
            // _labelContract
            // 
            this._labelContract.AccessibleDescription = null;
            this._labelContract.AccessibleName = null;
            resources.ApplyResources(this._labelContract, "_labelContract");
            this._labelContract.Font = null;
            this._labelContract.Name = "_labelContract";
            // 
            // _textBox_contract
            // 
            this._textBox_contract.AccessibleDescription = null;
            this._textBox_contract.AccessibleName = null;
            resources.ApplyResources(this._textBox_contract, "_textBox_contract");
            this._textBox_contract.BackgroundImage = null;
            this._textBox_contract.Font = null;
            this._textBox_contract.Name = "_textBox_contract";
            this._textBox_contract.ReadOnly = true;
            // 
            // _textBox_address
            // 
            this._textBox_address.AccessibleDescription = null;
            this._textBox_address.AccessibleName = null;
            resources.ApplyResources(this._textBox_address, "_textBox_address");
            this._textBox_address.BackgroundImage = null;
            this._textBox_address.Font = null;
            this._textBox_address.Name = "_textBox_address";
            this._textBox_address.ReadOnly = true;
            // 
            // _label_address
            // 
            this._label_address.AccessibleDescription = null;
            this._label_address.AccessibleName = null;
            resources.ApplyResources(this._label_address, "_label_address");
            this._label_address.Font = null;
            this._label_address.Name = "_label_address";
            // 
            // _button_verify
            // 
            this._button_verify.AccessibleDescription = null;
            this._button_verify.AccessibleName = null;
            resources.ApplyResources(this._button_verify, "_button_verify");
            this._button_verify.BackgroundImage = null;
            this._button_verify.Font = null;
            this._button_verify.Name = "_button_verify";
            this._button_verify.UseVisualStyleBackColor = true;
            this._button_verify.Click += OnButton_verify_Click;
            // 
            // WebServiceConnectionControl
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.Controls.Add(this._button_verify);
            this.Controls.Add(this._textBox_address);
            this.Controls.Add(this._textBox_contract);
            this.Controls.Add(this._comboBox_endPoint);
            this.Controls.Add(this._comboBox_webServices);
            this.Controls.Add(this._label_address);
            this.Controls.Add(this._labelContract);
            this.Controls.Add(this._label_endPoint);
            this.Controls.Add(this._label_webService);
            this.Font = null;
            this.Name = "WebServiceConnectionControl";
            this.Load += WebServiceConnectionControl_Load;
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private IContainer components;
        private Label _label_webService;
        private ComboBox _comboBox_webServices;
        private Label _label_endPoint;
        private ComboBox _comboBox_endPoint;
        private Label _labelContract;
        private TextBox _textBox_contract;
        private TextBox _textBox_address;
        private Label _label_address;
        private Button _button_verify;
    }
}
