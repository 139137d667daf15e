namespace Ralvatix.ObjectModel.PresentationManaging.Design
{
	internal sealed partial class ParameterEditControl
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.ComboBox m_dataTypeComboBox;
		private System.Windows.Forms.Label m_nameTextLabel;
		private System.Windows.Forms.TextBox m_nameTextBox;
		private System.Windows.Forms.Label m_dataTypeTextLabel;
		private System.Windows.Forms.Label m_promptTextLabel;
		private System.Windows.Forms.TextBox m_promptTextBox;
		private System.Windows.Forms.CheckBox m_multiValueCheckBox;
		private System.Windows.Forms.CheckBox m_hiddenCheckBox;
		private System.Windows.Forms.Panel m_defaultValuePanel;
		private System.Windows.Forms.Panel m_availableValuePanel;
		private System.Windows.Forms.SplitContainer splitContainer1;
		private System.Windows.Forms.HelpProvider m_helpProvider;

		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ParameterEditControl));
			this.splitContainer1 = new System.Windows.Forms.SplitContainer();
			this.m_defaultValuePanel = new System.Windows.Forms.Panel();
			this.m_availableValuePanel = new System.Windows.Forms.Panel();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.m_dataTypeComboBox = new System.Windows.Forms.ComboBox();
			this.m_hiddenCheckBox = new System.Windows.Forms.CheckBox();
			this.m_multiValueCheckBox = new System.Windows.Forms.CheckBox();
			this.m_nameTextLabel = new System.Windows.Forms.Label();
			this.m_nameTextBox = new System.Windows.Forms.TextBox();
			this.m_dataTypeTextLabel = new System.Windows.Forms.Label();
			this.m_promptTextLabel = new System.Windows.Forms.Label();
			this.m_promptTextBox = new System.Windows.Forms.TextBox();
			this.m_helpProvider = new System.Windows.Forms.HelpProvider();
			this.splitContainer1.Panel1.SuspendLayout();
			this.splitContainer1.Panel2.SuspendLayout();
			this.splitContainer1.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// splitContainer1
			// 
			resources.ApplyResources(this.splitContainer1, "splitContainer1");
			this.splitContainer1.Name = "splitContainer1";
			// 
			// splitContainer1.Panel1
			// 
			this.splitContainer1.Panel1.Controls.Add(this.m_defaultValuePanel);
			this.m_helpProvider.SetShowHelp(this.splitContainer1.Panel1, ((bool)(resources.GetObject("splitContainer1.Panel1.ShowHelp"))));
			// 
			// splitContainer1.Panel2
			// 
			this.splitContainer1.Panel2.Controls.Add(this.m_availableValuePanel);
			this.m_helpProvider.SetShowHelp(this.splitContainer1.Panel2, ((bool)(resources.GetObject("splitContainer1.Panel2.ShowHelp"))));
			this.m_helpProvider.SetShowHelp(this.splitContainer1, ((bool)(resources.GetObject("splitContainer1.ShowHelp"))));
			// 
			// m_defaultValuePanel
			// 
			this.m_defaultValuePanel.BackColor = System.Drawing.SystemColors.Control;
			resources.ApplyResources(this.m_defaultValuePanel, "m_defaultValuePanel");
			this.m_defaultValuePanel.Name = "m_defaultValuePanel";
			this.m_helpProvider.SetShowHelp(this.m_defaultValuePanel, ((bool)(resources.GetObject("m_defaultValuePanel.ShowHelp"))));
			// 
			// m_availableValuePanel
			// 
			this.m_availableValuePanel.BackColor = System.Drawing.SystemColors.Control;
			resources.ApplyResources(this.m_availableValuePanel, "m_availableValuePanel");
			this.m_availableValuePanel.Name = "m_availableValuePanel";
			this.m_helpProvider.SetShowHelp(this.m_availableValuePanel, ((bool)(resources.GetObject("m_availableValuePanel.ShowHelp"))));
			// 
			// groupBox1
			// 
			resources.ApplyResources(this.groupBox1, "groupBox1");
			this.groupBox1.Controls.Add(this.m_dataTypeComboBox);
			this.groupBox1.Controls.Add(this.m_hiddenCheckBox);
			this.groupBox1.Controls.Add(this.m_multiValueCheckBox);
			this.groupBox1.Controls.Add(this.m_nameTextLabel);
			this.groupBox1.Controls.Add(this.m_nameTextBox);
			this.groupBox1.Controls.Add(this.m_dataTypeTextLabel);
			this.groupBox1.Controls.Add(this.m_promptTextLabel);
			this.groupBox1.Controls.Add(this.m_promptTextBox);
			this.groupBox1.Name = "groupBox1";
			this.m_helpProvider.SetShowHelp(this.groupBox1, ((bool)(resources.GetObject("groupBox1.ShowHelp"))));
			this.groupBox1.TabStop = false;
			// 
			// m_dataTypeComboBox
			// 
			this.m_dataTypeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.m_dataTypeComboBox.FormattingEnabled = true;
			resources.ApplyResources(this.m_dataTypeComboBox, "m_dataTypeComboBox");
			this.m_dataTypeComboBox.Name = "m_dataTypeComboBox";
			this.m_helpProvider.SetShowHelp(this.m_dataTypeComboBox, ((bool)(resources.GetObject("m_dataTypeComboBox.ShowHelp"))));
			// 
			// m_hiddenCheckBox
			// 
			resources.ApplyResources(this.m_hiddenCheckBox, "m_hiddenCheckBox");
			this.m_hiddenCheckBox.Name = "m_hiddenCheckBox";
			this.m_helpProvider.SetShowHelp(this.m_hiddenCheckBox, ((bool)(resources.GetObject("m_hiddenCheckBox.ShowHelp"))));
			this.m_hiddenCheckBox.UseVisualStyleBackColor = true;
			// 
			// m_multiValueCheckBox
			// 
			resources.ApplyResources(this.m_multiValueCheckBox, "m_multiValueCheckBox");
			this.m_multiValueCheckBox.Name = "m_multiValueCheckBox";
			this.m_helpProvider.SetShowHelp(this.m_multiValueCheckBox, ((bool)(resources.GetObject("m_multiValueCheckBox.ShowHelp"))));
			this.m_multiValueCheckBox.UseVisualStyleBackColor = true;
			// 
			// m_nameTextLabel
			// 
			resources.ApplyResources(this.m_nameTextLabel, "m_nameTextLabel");
			this.m_nameTextLabel.Name = "m_nameTextLabel";
			this.m_helpProvider.SetShowHelp(this.m_nameTextLabel, ((bool)(resources.GetObject("m_nameTextLabel.ShowHelp"))));
			// 
			// m_nameTextBox
			// 
			resources.ApplyResources(this.m_nameTextBox, "m_nameTextBox");
			this.m_nameTextBox.Name = "m_nameTextBox";
			this.m_helpProvider.SetShowHelp(this.m_nameTextBox, ((bool)(resources.GetObject("m_nameTextBox.ShowHelp"))));
			this.m_nameTextBox.Leave += new System.EventHandler(this.m_nameTextBox_Leave);
			// 
			// m_dataTypeTextLabel
			// 
			resources.ApplyResources(this.m_dataTypeTextLabel, "m_dataTypeTextLabel");
			this.m_dataTypeTextLabel.Name = "m_dataTypeTextLabel";
			this.m_helpProvider.SetShowHelp(this.m_dataTypeTextLabel, ((bool)(resources.GetObject("m_dataTypeTextLabel.ShowHelp"))));
			// 
			// m_promptTextLabel
			// 
			resources.ApplyResources(this.m_promptTextLabel, "m_promptTextLabel");
			this.m_promptTextLabel.Name = "m_promptTextLabel";
			this.m_helpProvider.SetShowHelp(this.m_promptTextLabel, ((bool)(resources.GetObject("m_promptTextLabel.ShowHelp"))));
			// 
			// m_promptTextBox
			// 
			resources.ApplyResources(this.m_promptTextBox, "m_promptTextBox");
			this.m_promptTextBox.Name = "m_promptTextBox";
			this.m_helpProvider.SetShowHelp(this.m_promptTextBox, ((bool)(resources.GetObject("m_promptTextBox.ShowHelp"))));
			this.m_promptTextBox.Leave += new System.EventHandler(this.m_promptTextBox_Leave);
			// 
			// ParameterEditControl
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.splitContainer1);
			this.Controls.Add(this.groupBox1);
			this.Name = "ParameterEditControl";
			this.m_helpProvider.SetShowHelp(this, ((bool)(resources.GetObject("$this.ShowHelp"))));
			this.splitContainer1.Panel1.ResumeLayout(false);
			this.splitContainer1.Panel2.ResumeLayout(false);
			this.splitContainer1.ResumeLayout(false);
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.ResumeLayout(false);
		}

		#endregion
	}
}
