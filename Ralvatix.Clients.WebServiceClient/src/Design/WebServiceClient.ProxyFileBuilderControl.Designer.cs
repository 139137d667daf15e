namespace Ralvatix.Clients.WebServiceClient.Design
{
    using System;


    /// <summary>
    /// Представляет элемент управления предоставляющий механизм формирования класса прокси сервиса по файлу прокси.
    /// </summary>
    partial class ProxyFileBuilderControl
    {
        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProxyFileBuilderControl));
            this.ctrl_ImportGroupBox = new System.Windows.Forms.GroupBox();
            this.ctrl_EncodingComboBox = new System.Windows.Forms.ComboBox();
            this.ctrl_EncodingLabel = new System.Windows.Forms.Label();
            this.ctrl_ProxyFileLabel = new System.Windows.Forms.Label();
            this.ctrl_ProxyFileTextBox = new System.Windows.Forms.TextBox();
            this.ctrl_LoadFileButton = new System.Windows.Forms.Button();
            this.cmpt_ErrorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.ctrl_ButtonSearch = new System.Windows.Forms.Button();
            this.ctrl_ImportGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cmpt_ErrorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // ctrl_ImportGroupBox
            // 
            this.ctrl_ImportGroupBox.AccessibleDescription = null;
            this.ctrl_ImportGroupBox.AccessibleName = null;
            resources.ApplyResources(this.ctrl_ImportGroupBox, "ctrl_ImportGroupBox");
            this.ctrl_ImportGroupBox.BackgroundImage = null;
            this.ctrl_ImportGroupBox.Controls.Add(this.ctrl_EncodingComboBox);
            this.ctrl_ImportGroupBox.Controls.Add(this.ctrl_EncodingLabel);
            this.ctrl_ImportGroupBox.Controls.Add(this.ctrl_ProxyFileLabel);
            this.ctrl_ImportGroupBox.Controls.Add(this.ctrl_ProxyFileTextBox);
            this.ctrl_ImportGroupBox.Controls.Add(this.ctrl_LoadFileButton);
            this.cmpt_ErrorProvider.SetError(this.ctrl_ImportGroupBox, resources.GetString("ctrl_ImportGroupBox.Error"));
            this.ctrl_ImportGroupBox.Font = null;
            this.cmpt_ErrorProvider.SetIconAlignment(this.ctrl_ImportGroupBox, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("ctrl_ImportGroupBox.IconAlignment"))));
            this.cmpt_ErrorProvider.SetIconPadding(this.ctrl_ImportGroupBox, ((int)(resources.GetObject("ctrl_ImportGroupBox.IconPadding"))));
            this.ctrl_ImportGroupBox.Name = "ctrl_ImportGroupBox";
            this.ctrl_ImportGroupBox.TabStop = false;
            // 
            // ctrl_EncodingComboBox
            // 
            this.ctrl_EncodingComboBox.AccessibleDescription = null;
            this.ctrl_EncodingComboBox.AccessibleName = null;
            resources.ApplyResources(this.ctrl_EncodingComboBox, "ctrl_EncodingComboBox");
            this.ctrl_EncodingComboBox.BackgroundImage = null;
            this.ctrl_EncodingComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmpt_ErrorProvider.SetError(this.ctrl_EncodingComboBox, resources.GetString("ctrl_EncodingComboBox.Error"));
            this.ctrl_EncodingComboBox.Font = null;
            this.ctrl_EncodingComboBox.FormattingEnabled = true;
            this.cmpt_ErrorProvider.SetIconAlignment(this.ctrl_EncodingComboBox, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("ctrl_EncodingComboBox.IconAlignment"))));
            this.cmpt_ErrorProvider.SetIconPadding(this.ctrl_EncodingComboBox, ((int)(resources.GetObject("ctrl_EncodingComboBox.IconPadding"))));
            this.ctrl_EncodingComboBox.Name = "ctrl_EncodingComboBox";
            this.ctrl_EncodingComboBox.SelectedIndexChanged += new System.EventHandler(this.ctrl_EncodingComboBox_SelectedIndexChanged);
            // 
            // ctrl_EncodingLabel
            // 
            this.ctrl_EncodingLabel.AccessibleDescription = null;
            this.ctrl_EncodingLabel.AccessibleName = null;
            resources.ApplyResources(this.ctrl_EncodingLabel, "ctrl_EncodingLabel");
            this.cmpt_ErrorProvider.SetError(this.ctrl_EncodingLabel, resources.GetString("ctrl_EncodingLabel.Error"));
            this.ctrl_EncodingLabel.Font = null;
            this.cmpt_ErrorProvider.SetIconAlignment(this.ctrl_EncodingLabel, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("ctrl_EncodingLabel.IconAlignment"))));
            this.cmpt_ErrorProvider.SetIconPadding(this.ctrl_EncodingLabel, ((int)(resources.GetObject("ctrl_EncodingLabel.IconPadding"))));
            this.ctrl_EncodingLabel.Name = "ctrl_EncodingLabel";
            // 
            // ctrl_ProxyFileLabel
            // 
            this.ctrl_ProxyFileLabel.AccessibleDescription = null;
            this.ctrl_ProxyFileLabel.AccessibleName = null;
            resources.ApplyResources(this.ctrl_ProxyFileLabel, "ctrl_ProxyFileLabel");
            this.cmpt_ErrorProvider.SetError(this.ctrl_ProxyFileLabel, resources.GetString("ctrl_ProxyFileLabel.Error"));
            this.ctrl_ProxyFileLabel.Font = null;
            this.cmpt_ErrorProvider.SetIconAlignment(this.ctrl_ProxyFileLabel, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("ctrl_ProxyFileLabel.IconAlignment"))));
            this.cmpt_ErrorProvider.SetIconPadding(this.ctrl_ProxyFileLabel, ((int)(resources.GetObject("ctrl_ProxyFileLabel.IconPadding"))));
            this.ctrl_ProxyFileLabel.Name = "ctrl_ProxyFileLabel";
            // 
            // ctrl_ProxyFileTextBox
            // 
            this.ctrl_ProxyFileTextBox.AccessibleDescription = null;
            this.ctrl_ProxyFileTextBox.AccessibleName = null;
            resources.ApplyResources(this.ctrl_ProxyFileTextBox, "ctrl_ProxyFileTextBox");
            this.ctrl_ProxyFileTextBox.BackgroundImage = null;
            this.cmpt_ErrorProvider.SetError(this.ctrl_ProxyFileTextBox, resources.GetString("ctrl_ProxyFileTextBox.Error"));
            this.ctrl_ProxyFileTextBox.Font = null;
            this.cmpt_ErrorProvider.SetIconAlignment(this.ctrl_ProxyFileTextBox, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("ctrl_ProxyFileTextBox.IconAlignment"))));
            this.cmpt_ErrorProvider.SetIconPadding(this.ctrl_ProxyFileTextBox, ((int)(resources.GetObject("ctrl_ProxyFileTextBox.IconPadding"))));
            this.ctrl_ProxyFileTextBox.Name = "ctrl_ProxyFileTextBox";
            this.ctrl_ProxyFileTextBox.ReadOnly = true;
            this.ctrl_ProxyFileTextBox.TextChanged += new System.EventHandler(this.ctrl_ProxyFileTextBox_TextChanged);
            // 
            // ctrl_LoadFileButton
            // 
            this.ctrl_LoadFileButton.AccessibleDescription = null;
            this.ctrl_LoadFileButton.AccessibleName = null;
            resources.ApplyResources(this.ctrl_LoadFileButton, "ctrl_LoadFileButton");
            this.ctrl_LoadFileButton.BackgroundImage = null;
            this.cmpt_ErrorProvider.SetError(this.ctrl_LoadFileButton, resources.GetString("ctrl_LoadFileButton.Error"));
            this.ctrl_LoadFileButton.Font = null;
            this.cmpt_ErrorProvider.SetIconAlignment(this.ctrl_LoadFileButton, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("ctrl_LoadFileButton.IconAlignment"))));
            this.cmpt_ErrorProvider.SetIconPadding(this.ctrl_LoadFileButton, ((int)(resources.GetObject("ctrl_LoadFileButton.IconPadding"))));
            this.ctrl_LoadFileButton.Name = "ctrl_LoadFileButton";
            this.ctrl_LoadFileButton.UseVisualStyleBackColor = true;
            this.ctrl_LoadFileButton.Click += new System.EventHandler(this.ctrl_LoadFileButton_Click);
            // 
            // cmpt_ErrorProvider
            // 
            this.cmpt_ErrorProvider.ContainerControl = this;
            resources.ApplyResources(this.cmpt_ErrorProvider, "cmpt_ErrorProvider");
            // 
            // ctrl_ButtonSearch
            // 
            this.ctrl_ButtonSearch.AccessibleDescription = null;
            this.ctrl_ButtonSearch.AccessibleName = null;
            resources.ApplyResources(this.ctrl_ButtonSearch, "ctrl_ButtonSearch");
            this.ctrl_ButtonSearch.BackgroundImage = null;
            this.cmpt_ErrorProvider.SetError(this.ctrl_ButtonSearch, resources.GetString("ctrl_ButtonSearch.Error"));
            this.ctrl_ButtonSearch.Font = null;
            this.cmpt_ErrorProvider.SetIconAlignment(this.ctrl_ButtonSearch, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("ctrl_ButtonSearch.IconAlignment"))));
            this.cmpt_ErrorProvider.SetIconPadding(this.ctrl_ButtonSearch, ((int)(resources.GetObject("ctrl_ButtonSearch.IconPadding"))));
            this.ctrl_ButtonSearch.Name = "ctrl_ButtonSearch";
            this.ctrl_ButtonSearch.UseVisualStyleBackColor = true;
            this.ctrl_ButtonSearch.Click += new System.EventHandler(this.ctrl_ButtonSearch_Click);
            // 
            // ProxyFileBuilderControl
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.Controls.Add(this.ctrl_ButtonSearch);
            this.Controls.Add(this.ctrl_ImportGroupBox);
            this.cmpt_ErrorProvider.SetError(this, resources.GetString("$this.Error"));
            this.Font = null;
            this.cmpt_ErrorProvider.SetIconAlignment(this, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("$this.IconAlignment"))));
            this.cmpt_ErrorProvider.SetIconPadding(this, ((int)(resources.GetObject("$this.IconPadding"))));
            this.Name = "ProxyFileBuilderControl";
            this.ctrl_ImportGroupBox.ResumeLayout(false);
            this.ctrl_ImportGroupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cmpt_ErrorProvider)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.GroupBox ctrl_ImportGroupBox;
        private System.Windows.Forms.Label ctrl_EncodingLabel;
        private System.Windows.Forms.Label ctrl_ProxyFileLabel;
        private System.Windows.Forms.TextBox ctrl_ProxyFileTextBox;
        private System.Windows.Forms.Button ctrl_LoadFileButton;
        private System.Windows.Forms.ComboBox ctrl_EncodingComboBox;
        private System.Windows.Forms.ErrorProvider cmpt_ErrorProvider;
        private System.Windows.Forms.Button ctrl_ButtonSearch;
        private System.ComponentModel.IContainer components;
    }
}
