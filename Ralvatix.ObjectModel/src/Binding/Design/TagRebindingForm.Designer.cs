namespace Ralvatix.ObjectModel.Binding.Design
{
	partial class TagRebindingForm
	{
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.CheckBox RebindingNamesCheckBox;
		private System.Windows.Forms.RadioButton SameObjectRadioBtn;
		private System.Windows.Forms.RadioButton AnotherObjectRadioBtn;
		private System.Windows.Forms.TextBox m_sourceNameTextBox;
		private System.Windows.Forms.TextBox m_destinationNameTextBox;
		private System.Windows.Forms.Button CancelBtn;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Button BrowseObjectBtn;
		private System.Windows.Forms.TextBox ObjectNameTextBox;
		private System.Windows.Forms.Button RebindBtn;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Button HelpBtn;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TagRebindingForm));
			this.RebindingNamesCheckBox = new System.Windows.Forms.CheckBox();
			this.SameObjectRadioBtn = new System.Windows.Forms.RadioButton();
			this.AnotherObjectRadioBtn = new System.Windows.Forms.RadioButton();
			this.m_sourceNameTextBox = new System.Windows.Forms.TextBox();
			this.m_destinationNameTextBox = new System.Windows.Forms.TextBox();
			this.CancelBtn = new System.Windows.Forms.Button();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.BrowseObjectBtn = new System.Windows.Forms.Button();
			this.ObjectNameTextBox = new System.Windows.Forms.TextBox();
			this.RebindBtn = new System.Windows.Forms.Button();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.HelpBtn = new System.Windows.Forms.Button();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// RebindingNamesCheckBox
			// 
			this.RebindingNamesCheckBox.AccessibleDescription = null;
			this.RebindingNamesCheckBox.AccessibleName = null;
			resources.ApplyResources(this.RebindingNamesCheckBox, "RebindingNamesCheckBox");
			this.RebindingNamesCheckBox.BackgroundImage = null;
			this.RebindingNamesCheckBox.Checked = true;
			this.RebindingNamesCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
			this.RebindingNamesCheckBox.Font = null;
			this.RebindingNamesCheckBox.Name = "RebindingNamesCheckBox";
			this.RebindingNamesCheckBox.UseVisualStyleBackColor = true;
			this.RebindingNamesCheckBox.CheckedChanged += new System.EventHandler(this.RebindingNamesCheckBox_CheckedChanged);
			// 
			// SameObjectRadioBtn
			// 
			this.SameObjectRadioBtn.AccessibleDescription = null;
			this.SameObjectRadioBtn.AccessibleName = null;
			resources.ApplyResources(this.SameObjectRadioBtn, "SameObjectRadioBtn");
			this.SameObjectRadioBtn.BackgroundImage = null;
			this.SameObjectRadioBtn.Checked = true;
			this.SameObjectRadioBtn.Font = null;
			this.SameObjectRadioBtn.Name = "SameObjectRadioBtn";
			this.SameObjectRadioBtn.TabStop = true;
			this.SameObjectRadioBtn.UseVisualStyleBackColor = true;
			this.SameObjectRadioBtn.CheckedChanged += new System.EventHandler(this.SameObjectRadioBtn_CheckedChanged);
			// 
			// AnotherObjectRadioBtn
			// 
			this.AnotherObjectRadioBtn.AccessibleDescription = null;
			this.AnotherObjectRadioBtn.AccessibleName = null;
			resources.ApplyResources(this.AnotherObjectRadioBtn, "AnotherObjectRadioBtn");
			this.AnotherObjectRadioBtn.BackgroundImage = null;
			this.AnotherObjectRadioBtn.Font = null;
			this.AnotherObjectRadioBtn.Name = "AnotherObjectRadioBtn";
			this.AnotherObjectRadioBtn.UseVisualStyleBackColor = true;
			this.AnotherObjectRadioBtn.CheckedChanged += new System.EventHandler(this.AnotherObjectRadioBtn_CheckedChanged);
			// 
			// m_sourceNameTextBox
			// 
			this.m_sourceNameTextBox.AccessibleDescription = null;
			this.m_sourceNameTextBox.AccessibleName = null;
			resources.ApplyResources(this.m_sourceNameTextBox, "m_sourceNameTextBox");
			this.m_sourceNameTextBox.BackgroundImage = null;
			this.m_sourceNameTextBox.Font = null;
			this.m_sourceNameTextBox.Name = "m_sourceNameTextBox";
			// 
			// m_destinationNameTextBox
			// 
			this.m_destinationNameTextBox.AccessibleDescription = null;
			this.m_destinationNameTextBox.AccessibleName = null;
			resources.ApplyResources(this.m_destinationNameTextBox, "m_destinationNameTextBox");
			this.m_destinationNameTextBox.BackgroundImage = null;
			this.m_destinationNameTextBox.Font = null;
			this.m_destinationNameTextBox.Name = "m_destinationNameTextBox";
			// 
			// CancelBtn
			// 
			this.CancelBtn.AccessibleDescription = null;
			this.CancelBtn.AccessibleName = null;
			resources.ApplyResources(this.CancelBtn, "CancelBtn");
			this.CancelBtn.BackgroundImage = null;
			this.CancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.CancelBtn.Font = null;
			this.CancelBtn.Name = "CancelBtn";
			this.CancelBtn.UseVisualStyleBackColor = true;
			// 
			// label2
			// 
			this.label2.AccessibleDescription = null;
			this.label2.AccessibleName = null;
			resources.ApplyResources(this.label2, "label2");
			this.label2.Font = null;
			this.label2.Name = "label2";
			// 
			// label3
			// 
			this.label3.AccessibleDescription = null;
			this.label3.AccessibleName = null;
			resources.ApplyResources(this.label3, "label3");
			this.label3.Font = null;
			this.label3.Name = "label3";
			// 
			// BrowseObjectBtn
			// 
			this.BrowseObjectBtn.AccessibleDescription = null;
			this.BrowseObjectBtn.AccessibleName = null;
			resources.ApplyResources(this.BrowseObjectBtn, "BrowseObjectBtn");
			this.BrowseObjectBtn.BackgroundImage = null;
			this.BrowseObjectBtn.Font = null;
			this.BrowseObjectBtn.Name = "BrowseObjectBtn";
			this.BrowseObjectBtn.UseVisualStyleBackColor = true;
			this.BrowseObjectBtn.Click += new System.EventHandler(this.BrowseObjectBtn_Click);
			// 
			// ObjectNameTextBox
			// 
			this.ObjectNameTextBox.AccessibleDescription = null;
			this.ObjectNameTextBox.AccessibleName = null;
			resources.ApplyResources(this.ObjectNameTextBox, "ObjectNameTextBox");
			this.ObjectNameTextBox.BackColor = System.Drawing.SystemColors.Control;
			this.ObjectNameTextBox.BackgroundImage = null;
			this.ObjectNameTextBox.Font = null;
			this.ObjectNameTextBox.Name = "ObjectNameTextBox";
			this.ObjectNameTextBox.ReadOnly = true;
			this.ObjectNameTextBox.TabStop = false;
			// 
			// RebindBtn
			// 
			this.RebindBtn.AccessibleDescription = null;
			this.RebindBtn.AccessibleName = null;
			resources.ApplyResources(this.RebindBtn, "RebindBtn");
			this.RebindBtn.BackgroundImage = null;
			this.RebindBtn.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.RebindBtn.Font = null;
			this.RebindBtn.Name = "RebindBtn";
			this.RebindBtn.UseVisualStyleBackColor = true;
			this.RebindBtn.Click += new System.EventHandler(this.RebindBtn_Click);
			// 
			// groupBox1
			// 
			this.groupBox1.AccessibleDescription = null;
			this.groupBox1.AccessibleName = null;
			resources.ApplyResources(this.groupBox1, "groupBox1");
			this.groupBox1.BackgroundImage = null;
			this.groupBox1.Controls.Add(this.SameObjectRadioBtn);
			this.groupBox1.Controls.Add(this.AnotherObjectRadioBtn);
			this.groupBox1.Controls.Add(this.label2);
			this.groupBox1.Controls.Add(this.label3);
			this.groupBox1.Controls.Add(this.m_sourceNameTextBox);
			this.groupBox1.Controls.Add(this.BrowseObjectBtn);
			this.groupBox1.Controls.Add(this.ObjectNameTextBox);
			this.groupBox1.Controls.Add(this.m_destinationNameTextBox);
			this.groupBox1.Controls.Add(this.RebindingNamesCheckBox);
			this.groupBox1.Font = null;
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.TabStop = false;
			// 
			// HelpBtn
			// 
			this.HelpBtn.AccessibleDescription = null;
			this.HelpBtn.AccessibleName = null;
			resources.ApplyResources(this.HelpBtn, "HelpBtn");
			this.HelpBtn.BackgroundImage = null;
			this.HelpBtn.Font = null;
			this.HelpBtn.Name = "HelpBtn";
			this.HelpBtn.UseVisualStyleBackColor = true;
			this.HelpBtn.Click += new System.EventHandler(this.HelpBtn_Click);
			// 
			// TagRebindingForm
			// 
			this.AcceptButton = this.RebindBtn;
			this.AccessibleDescription = null;
			this.AccessibleName = null;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackgroundImage = null;
			this.CancelButton = this.CancelBtn;
			this.Controls.Add(this.HelpBtn);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.RebindBtn);
			this.Controls.Add(this.CancelBtn);
			this.Font = null;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "TagRebindingForm";
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.ResumeLayout(false);
		}
		#endregion
	}
}
