namespace Ralvatix.ObjectModel.WebServiceWideTrackConnector.Design
{
    partial class WebServiceWideTrackDAConnectionControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            if (disposing && (SelectedWebSvcConfiguration != null))
            {
                SelectedWebSvcConfiguration.Dispose();
                SelectedWebSvcConfiguration = null;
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WebServiceWideTrackDAConnectionControl));
            this._label_webservice = new System.Windows.Forms.Label();
            this._comboBox_webservice = new System.Windows.Forms.ComboBox();
            this._button_verify = new System.Windows.Forms.Button();
            this._label_metadataendpoint = new System.Windows.Forms.Label();
            this._comboBox_metadataendpoint = new System.Windows.Forms.ComboBox();
            this._label_metadatacontract = new System.Windows.Forms.Label();
            this._textBox_metadatacontract = new System.Windows.Forms.TextBox();
            this._textBox_metedataaddress = new System.Windows.Forms.TextBox();
            this._label_metadataaddress = new System.Windows.Forms.Label();
            this._textBox_workeraddress = new System.Windows.Forms.TextBox();
            this._label_workeraddress = new System.Windows.Forms.Label();
            this._textBox_workercontract = new System.Windows.Forms.TextBox();
            this._label_workercontract = new System.Windows.Forms.Label();
            this._comboBox_workerendpoint = new System.Windows.Forms.ComboBox();
            this._label_workerendpoint = new System.Windows.Forms.Label();
            this._groupBox_metadata = new System.Windows.Forms.GroupBox();
            this._groupBox_workerendpoint = new System.Windows.Forms.GroupBox();
            this._groupBox_metadata.SuspendLayout();
            this._groupBox_workerendpoint.SuspendLayout();
            this.SuspendLayout();
            // 
            // _label_webservice
            // 
            this._label_webservice.AccessibleDescription = null;
            this._label_webservice.AccessibleName = null;
            resources.ApplyResources(this._label_webservice, "_label_webservice");
            this._label_webservice.Font = null;
            this._label_webservice.Name = "_label_webservice";
            // 
            // _comboBox_webservice
            // 
            this._comboBox_webservice.AccessibleDescription = null;
            this._comboBox_webservice.AccessibleName = null;
            resources.ApplyResources(this._comboBox_webservice, "_comboBox_webservice");
            this._comboBox_webservice.BackgroundImage = null;
            this._comboBox_webservice.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._comboBox_webservice.Font = null;
            this._comboBox_webservice.FormattingEnabled = true;
            this._comboBox_webservice.Name = "_comboBox_webservice";
            this._comboBox_webservice.SelectedIndexChanged += new System.EventHandler(this.OnComboBox_webservice_SelectedIndexChanged);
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
            this._button_verify.Click += new System.EventHandler(this.OnButton_verify_Click);
            // 
            // _label_metadataendpoint
            // 
            this._label_metadataendpoint.AccessibleDescription = null;
            this._label_metadataendpoint.AccessibleName = null;
            resources.ApplyResources(this._label_metadataendpoint, "_label_metadataendpoint");
            this._label_metadataendpoint.Font = null;
            this._label_metadataendpoint.Name = "_label_metadataendpoint";
            // 
            // _comboBox_metadataendpoint
            // 
            this._comboBox_metadataendpoint.AccessibleDescription = null;
            this._comboBox_metadataendpoint.AccessibleName = null;
            resources.ApplyResources(this._comboBox_metadataendpoint, "_comboBox_metadataendpoint");
            this._comboBox_metadataendpoint.BackgroundImage = null;
            this._comboBox_metadataendpoint.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._comboBox_metadataendpoint.Font = null;
            this._comboBox_metadataendpoint.FormattingEnabled = true;
            this._comboBox_metadataendpoint.Name = "_comboBox_metadataendpoint";
            this._comboBox_metadataendpoint.SelectedIndexChanged += new System.EventHandler(this.OnComboBox_metadataendpoint_SelectedIndexChanged);
            // 
            // _label_metadatacontract
            // 
            this._label_metadatacontract.AccessibleDescription = null;
            this._label_metadatacontract.AccessibleName = null;
            resources.ApplyResources(this._label_metadatacontract, "_label_metadatacontract");
            this._label_metadatacontract.Font = null;
            this._label_metadatacontract.Name = "_label_metadatacontract";
            // 
            // _textBox_metadatacontract
            // 
            this._textBox_metadatacontract.AccessibleDescription = null;
            this._textBox_metadatacontract.AccessibleName = null;
            resources.ApplyResources(this._textBox_metadatacontract, "_textBox_metadatacontract");
            this._textBox_metadatacontract.BackgroundImage = null;
            this._textBox_metadatacontract.Font = null;
            this._textBox_metadatacontract.Name = "_textBox_metadatacontract";
            this._textBox_metadatacontract.ReadOnly = true;
            // 
            // _textBox_metedataaddress
            // 
            this._textBox_metedataaddress.AccessibleDescription = null;
            this._textBox_metedataaddress.AccessibleName = null;
            resources.ApplyResources(this._textBox_metedataaddress, "_textBox_metedataaddress");
            this._textBox_metedataaddress.BackgroundImage = null;
            this._textBox_metedataaddress.Font = null;
            this._textBox_metedataaddress.Name = "_textBox_metedataaddress";
            this._textBox_metedataaddress.ReadOnly = true;
            // 
            // _label_metadataaddress
            // 
            this._label_metadataaddress.AccessibleDescription = null;
            this._label_metadataaddress.AccessibleName = null;
            resources.ApplyResources(this._label_metadataaddress, "_label_metadataaddress");
            this._label_metadataaddress.Font = null;
            this._label_metadataaddress.Name = "_label_metadataaddress";
            // 
            // _textBox_workeraddress
            // 
            this._textBox_workeraddress.AccessibleDescription = null;
            this._textBox_workeraddress.AccessibleName = null;
            resources.ApplyResources(this._textBox_workeraddress, "_textBox_workeraddress");
            this._textBox_workeraddress.BackgroundImage = null;
            this._textBox_workeraddress.Font = null;
            this._textBox_workeraddress.Name = "_textBox_workeraddress";
            this._textBox_workeraddress.ReadOnly = true;
            // 
            // _label_workeraddress
            // 
            this._label_workeraddress.AccessibleDescription = null;
            this._label_workeraddress.AccessibleName = null;
            resources.ApplyResources(this._label_workeraddress, "_label_workeraddress");
            this._label_workeraddress.Font = null;
            this._label_workeraddress.Name = "_label_workeraddress";
            // 
            // _textBox_workercontract
            // 
            this._textBox_workercontract.AccessibleDescription = null;
            this._textBox_workercontract.AccessibleName = null;
            resources.ApplyResources(this._textBox_workercontract, "_textBox_workercontract");
            this._textBox_workercontract.BackgroundImage = null;
            this._textBox_workercontract.Font = null;
            this._textBox_workercontract.Name = "_textBox_workercontract";
            this._textBox_workercontract.ReadOnly = true;
            // 
            // _label_workercontract
            // 
            this._label_workercontract.AccessibleDescription = null;
            this._label_workercontract.AccessibleName = null;
            resources.ApplyResources(this._label_workercontract, "_label_workercontract");
            this._label_workercontract.Font = null;
            this._label_workercontract.Name = "_label_workercontract";
            // 
            // _comboBox_workerendpoint
            // 
            this._comboBox_workerendpoint.AccessibleDescription = null;
            this._comboBox_workerendpoint.AccessibleName = null;
            resources.ApplyResources(this._comboBox_workerendpoint, "_comboBox_workerendpoint");
            this._comboBox_workerendpoint.BackgroundImage = null;
            this._comboBox_workerendpoint.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._comboBox_workerendpoint.Font = null;
            this._comboBox_workerendpoint.FormattingEnabled = true;
            this._comboBox_workerendpoint.Name = "_comboBox_workerendpoint";
            this._comboBox_workerendpoint.SelectedIndexChanged += new System.EventHandler(this.OnComboBox_workerendpoint_SelectedIndexChanged);
            // 
            // _label_workerendpoint
            // 
            this._label_workerendpoint.AccessibleDescription = null;
            this._label_workerendpoint.AccessibleName = null;
            resources.ApplyResources(this._label_workerendpoint, "_label_workerendpoint");
            this._label_workerendpoint.Font = null;
            this._label_workerendpoint.Name = "_label_workerendpoint";
            // 
            // _groupBox_metadata
            // 
            this._groupBox_metadata.AccessibleDescription = null;
            this._groupBox_metadata.AccessibleName = null;
            resources.ApplyResources(this._groupBox_metadata, "_groupBox_metadata");
            this._groupBox_metadata.BackgroundImage = null;
            this._groupBox_metadata.Controls.Add(this._comboBox_metadataendpoint);
            this._groupBox_metadata.Controls.Add(this._label_metadataendpoint);
            this._groupBox_metadata.Controls.Add(this._label_metadatacontract);
            this._groupBox_metadata.Controls.Add(this._textBox_metadatacontract);
            this._groupBox_metadata.Controls.Add(this._label_metadataaddress);
            this._groupBox_metadata.Controls.Add(this._textBox_metedataaddress);
            this._groupBox_metadata.Font = null;
            this._groupBox_metadata.Name = "_groupBox_metadata";
            this._groupBox_metadata.TabStop = false;
            // 
            // _groupBox_workerendpoint
            // 
            this._groupBox_workerendpoint.AccessibleDescription = null;
            this._groupBox_workerendpoint.AccessibleName = null;
            resources.ApplyResources(this._groupBox_workerendpoint, "_groupBox_workerendpoint");
            this._groupBox_workerendpoint.BackgroundImage = null;
            this._groupBox_workerendpoint.Controls.Add(this._comboBox_workerendpoint);
            this._groupBox_workerendpoint.Controls.Add(this._label_workerendpoint);
            this._groupBox_workerendpoint.Controls.Add(this._textBox_workeraddress);
            this._groupBox_workerendpoint.Controls.Add(this._label_workercontract);
            this._groupBox_workerendpoint.Controls.Add(this._label_workeraddress);
            this._groupBox_workerendpoint.Controls.Add(this._textBox_workercontract);
            this._groupBox_workerendpoint.Font = null;
            this._groupBox_workerendpoint.Name = "_groupBox_workerendpoint";
            this._groupBox_workerendpoint.TabStop = false;
            // 
            // WebServiceWideTrackDAConnectionControl
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.Controls.Add(this._groupBox_workerendpoint);
            this.Controls.Add(this._groupBox_metadata);
            this.Controls.Add(this._button_verify);
            this.Controls.Add(this._comboBox_webservice);
            this.Controls.Add(this._label_webservice);
            this.Font = null;
            this.Name = "WebServiceWideTrackDAConnectionControl";
            this.Load += new System.EventHandler(this.OnWebServiceWideTrackConnectionControl_Load);
            this._groupBox_metadata.ResumeLayout(false);
            this._groupBox_metadata.PerformLayout();
            this._groupBox_workerendpoint.ResumeLayout(false);
            this._groupBox_workerendpoint.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label _label_webservice;
        private System.Windows.Forms.ComboBox _comboBox_webservice;
        private System.Windows.Forms.Button _button_verify;
        private System.Windows.Forms.Label _label_metadataendpoint;
        private System.Windows.Forms.ComboBox _comboBox_metadataendpoint;
        private System.Windows.Forms.Label _label_metadatacontract;
        private System.Windows.Forms.TextBox _textBox_metadatacontract;
        private System.Windows.Forms.TextBox _textBox_metedataaddress;
        private System.Windows.Forms.Label _label_metadataaddress;
        private System.Windows.Forms.TextBox _textBox_workeraddress;
        private System.Windows.Forms.Label _label_workeraddress;
        private System.Windows.Forms.TextBox _textBox_workercontract;
        private System.Windows.Forms.Label _label_workercontract;
        private System.Windows.Forms.ComboBox _comboBox_workerendpoint;
        private System.Windows.Forms.Label _label_workerendpoint;
        private System.Windows.Forms.GroupBox _groupBox_metadata;
        private System.Windows.Forms.GroupBox _groupBox_workerendpoint;
    }
}
