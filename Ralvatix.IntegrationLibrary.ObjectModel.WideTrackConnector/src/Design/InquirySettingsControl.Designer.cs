namespace Ralvatix.IntegrationLibrary.ObjectModel.WideTrackConnector.Design
{
	partial class InquirySettingsControl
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
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InquirySettingsControl));
			this.m_refreshIntervalLabel = new System.Windows.Forms.Label();
			this.m_refreshIntervalEdit = new System.Windows.Forms.NumericUpDown();
			this.m_enableRefreshCheck = new System.Windows.Forms.CheckBox();
			this.m_errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
			this.m_groupBox = new System.Windows.Forms.GroupBox();
			((System.ComponentModel.ISupportInitialize)(this.m_refreshIntervalEdit)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_errorProvider)).BeginInit();
			this.m_groupBox.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_refreshIntervalLabel
			// 
			this.m_refreshIntervalLabel.AccessibleDescription = null;
			this.m_refreshIntervalLabel.AccessibleName = null;
			resources.ApplyResources(this.m_refreshIntervalLabel, "m_refreshIntervalLabel");
			this.m_errorProvider.SetError(this.m_refreshIntervalLabel, resources.GetString("m_refreshIntervalLabel.Error"));
			this.m_refreshIntervalLabel.Font = null;
			this.m_errorProvider.SetIconAlignment(this.m_refreshIntervalLabel, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_refreshIntervalLabel.IconAlignment"))));
			this.m_errorProvider.SetIconPadding(this.m_refreshIntervalLabel, ((int)(resources.GetObject("m_refreshIntervalLabel.IconPadding"))));
			this.m_refreshIntervalLabel.Name = "m_refreshIntervalLabel";
			// 
			// m_refreshIntervalEdit
			// 
			this.m_refreshIntervalEdit.AccessibleDescription = null;
			this.m_refreshIntervalEdit.AccessibleName = null;
			resources.ApplyResources(this.m_refreshIntervalEdit, "m_refreshIntervalEdit");
			this.m_errorProvider.SetError(this.m_refreshIntervalEdit, resources.GetString("m_refreshIntervalEdit.Error"));
			this.m_refreshIntervalEdit.Font = null;
			this.m_errorProvider.SetIconAlignment(this.m_refreshIntervalEdit, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_refreshIntervalEdit.IconAlignment"))));
			this.m_errorProvider.SetIconPadding(this.m_refreshIntervalEdit, ((int)(resources.GetObject("m_refreshIntervalEdit.IconPadding"))));
			this.m_refreshIntervalEdit.Maximum = new decimal(new int[] {
            1000000,
            0,
            0,
            0});
			this.m_refreshIntervalEdit.Minimum = new decimal(new int[] {
            100,
            0,
            0,
            0});
			this.m_refreshIntervalEdit.Name = "m_refreshIntervalEdit";
			this.m_refreshIntervalEdit.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
			this.m_refreshIntervalEdit.ValueChanged += new System.EventHandler(this.OnRefreshIntervalEditValueChanged);
			// 
			// m_enableRefreshCheck
			// 
			this.m_enableRefreshCheck.AccessibleDescription = null;
			this.m_enableRefreshCheck.AccessibleName = null;
			resources.ApplyResources(this.m_enableRefreshCheck, "m_enableRefreshCheck");
			this.m_enableRefreshCheck.BackgroundImage = null;
			this.m_enableRefreshCheck.Checked = true;
			this.m_enableRefreshCheck.CheckState = System.Windows.Forms.CheckState.Checked;
			this.m_errorProvider.SetError(this.m_enableRefreshCheck, resources.GetString("m_enableRefreshCheck.Error"));
			this.m_enableRefreshCheck.Font = null;
			this.m_errorProvider.SetIconAlignment(this.m_enableRefreshCheck, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_enableRefreshCheck.IconAlignment"))));
			this.m_errorProvider.SetIconPadding(this.m_enableRefreshCheck, ((int)(resources.GetObject("m_enableRefreshCheck.IconPadding"))));
			this.m_enableRefreshCheck.Name = "m_enableRefreshCheck";
			this.m_enableRefreshCheck.UseVisualStyleBackColor = true;
			this.m_enableRefreshCheck.CheckedChanged += new System.EventHandler(this.OnEnableRefreshCheckCheckedChanged);
			// 
			// m_errorProvider
			// 
			this.m_errorProvider.ContainerControl = this;
			resources.ApplyResources(this.m_errorProvider, "m_errorProvider");
			// 
			// m_groupBox
			// 
			this.m_groupBox.AccessibleDescription = null;
			this.m_groupBox.AccessibleName = null;
			resources.ApplyResources(this.m_groupBox, "m_groupBox");
			this.m_groupBox.BackgroundImage = null;
			this.m_groupBox.Controls.Add(this.m_refreshIntervalLabel);
			this.m_groupBox.Controls.Add(this.m_enableRefreshCheck);
			this.m_groupBox.Controls.Add(this.m_refreshIntervalEdit);
			this.m_errorProvider.SetError(this.m_groupBox, resources.GetString("m_groupBox.Error"));
			this.m_groupBox.Font = null;
			this.m_errorProvider.SetIconAlignment(this.m_groupBox, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_groupBox.IconAlignment"))));
			this.m_errorProvider.SetIconPadding(this.m_groupBox, ((int)(resources.GetObject("m_groupBox.IconPadding"))));
			this.m_groupBox.Name = "m_groupBox";
			this.m_groupBox.TabStop = false;
			// 
			// InquirySettingsControl
			// 
			this.AccessibleDescription = null;
			this.AccessibleName = null;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackgroundImage = null;
			this.Controls.Add(this.m_groupBox);
			this.m_errorProvider.SetError(this, resources.GetString("$this.Error"));
			this.Font = null;
			this.m_errorProvider.SetIconAlignment(this, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("$this.IconAlignment"))));
			this.m_errorProvider.SetIconPadding(this, ((int)(resources.GetObject("$this.IconPadding"))));
			this.Name = "InquirySettingsControl";
			((System.ComponentModel.ISupportInitialize)(this.m_refreshIntervalEdit)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_errorProvider)).EndInit();
			this.m_groupBox.ResumeLayout(false);
			this.m_groupBox.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion
		private System.Windows.Forms.Label m_refreshIntervalLabel;
		private System.Windows.Forms.NumericUpDown m_refreshIntervalEdit;
		private System.Windows.Forms.CheckBox m_enableRefreshCheck;
		private System.Windows.Forms.ErrorProvider m_errorProvider;
		private System.Windows.Forms.GroupBox m_groupBox;
	}
}
