namespace Ralvatix.ObjectModel.PresentationManaging.Design
{
	partial class PresentationValueParametersForm
	{
		private System.ComponentModel.IContainer components = null;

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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PresentationValueParametersForm));
			this.m_helpButton = new System.Windows.Forms.Button();
			this.m_OKButton = new System.Windows.Forms.Button();
			this.m_cancelButton = new System.Windows.Forms.Button();
			this.m_bottomLineLabel = new System.Windows.Forms.Label();
			this.m_tabControl = new System.Windows.Forms.TabControl();
			this.m_tabPage = new System.Windows.Forms.TabPage();
			this.m_splitContainer = new System.Windows.Forms.SplitContainer();
			this.m_dataGridView = new System.Windows.Forms.DataGridView();
			this.ColumnName = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.ColumnType = new System.Windows.Forms.DataGridViewComboBoxColumn();
			this.ColumnBinding = new Ralvatix.Tools.UIBlocks.DataGridViewExtension.DataGridComboBoxColumn();
			this.m_panelDescription = new System.Windows.Forms.Panel();
			this.m_description = new System.Windows.Forms.Label();
			this.m_labelDescription = new System.Windows.Forms.Label();
			this.m_tabControl.SuspendLayout();
			this.m_tabPage.SuspendLayout();
			this.m_splitContainer.Panel1.SuspendLayout();
			this.m_splitContainer.Panel2.SuspendLayout();
			this.m_splitContainer.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_dataGridView)).BeginInit();
			this.m_panelDescription.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_helpButton
			// 
			resources.ApplyResources(this.m_helpButton, "m_helpButton");
			this.m_helpButton.Name = "m_helpButton";
			this.m_helpButton.UseVisualStyleBackColor = true;
			this.m_helpButton.Click += new System.EventHandler(this.m_helpButtonClick);
			// 
			// m_OKButton
			// 
			resources.ApplyResources(this.m_OKButton, "m_OKButton");
			this.m_OKButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.m_OKButton.Name = "m_OKButton";
			this.m_OKButton.UseVisualStyleBackColor = true;
			// 
			// m_cancelButton
			// 
			resources.ApplyResources(this.m_cancelButton, "m_cancelButton");
			this.m_cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.m_cancelButton.Name = "m_cancelButton";
			this.m_cancelButton.UseVisualStyleBackColor = true;
			// 
			// m_bottomLineLabel
			// 
			resources.ApplyResources(this.m_bottomLineLabel, "m_bottomLineLabel");
			this.m_bottomLineLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.m_bottomLineLabel.Name = "m_bottomLineLabel";
			// 
			// m_tabControl
			// 
			resources.ApplyResources(this.m_tabControl, "m_tabControl");
			this.m_tabControl.Controls.Add(this.m_tabPage);
			this.m_tabControl.Name = "m_tabControl";
			this.m_tabControl.SelectedIndex = 0;
			this.m_tabControl.Selected += new System.Windows.Forms.TabControlEventHandler(this.m_tabControlSelected);
			// 
			// m_tabPage
			// 
			this.m_tabPage.Controls.Add(this.m_splitContainer);
			resources.ApplyResources(this.m_tabPage, "m_tabPage");
			this.m_tabPage.Name = "m_tabPage";
			// 
			// m_splitContainer
			// 
			resources.ApplyResources(this.m_splitContainer, "m_splitContainer");
			this.m_splitContainer.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
			this.m_splitContainer.Name = "m_splitContainer";
			this.m_splitContainer.Panel1.Controls.Add(this.m_dataGridView);
			this.m_splitContainer.Panel2.Controls.Add(this.m_panelDescription);
			// 
			// m_dataGridView
			// 
			this.m_dataGridView.AllowUserToAddRows = false;
			this.m_dataGridView.AllowUserToDeleteRows = false;
			this.m_dataGridView.AllowUserToResizeColumns = false;
			this.m_dataGridView.AllowUserToResizeRows = false;
			this.m_dataGridView.BackgroundColor = System.Drawing.SystemColors.Control;
			this.m_dataGridView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.m_dataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.m_dataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
			this.ColumnName,
			this.ColumnType,
			this.ColumnBinding});
			resources.ApplyResources(this.m_dataGridView, "m_dataGridView");
			this.m_dataGridView.Name = "m_dataGridView";
			this.m_dataGridView.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.m_dataGridViewCellEndEdit);
			this.m_dataGridView.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.m_dataGridViewDataError);
			this.m_dataGridView.CellEnter += new System.Windows.Forms.DataGridViewCellEventHandler(this.m_dataGridViewCellEnter);
			// 
			// ColumnName
			// 
			resources.ApplyResources(this.ColumnName, "ColumnName");
			this.ColumnName.Name = "ColumnName";
			this.ColumnName.ReadOnly = true;
			// 
			// ColumnType
			// 
			this.ColumnType.AutoComplete = false;
			resources.ApplyResources(this.ColumnType, "ColumnType");
			this.ColumnType.Name = "ColumnType";
			// 
			// ColumnBinding
			// 
			this.ColumnBinding.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.ColumnBinding.DropDownStyle = System.Windows.Forms.ComboBoxStyle.Simple;
			resources.ApplyResources(this.ColumnBinding, "ColumnBinding");
			this.ColumnBinding.Items = ((System.Collections.Generic.List<object>)(resources.GetObject("ColumnBinding.Items")));
			this.ColumnBinding.Name = "ColumnBinding";
			this.ColumnBinding.Resizable = System.Windows.Forms.DataGridViewTriState.True;
			this.ColumnBinding.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
			// 
			// m_panelDescription
			// 
			this.m_panelDescription.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.m_panelDescription.Controls.Add(this.m_description);
			this.m_panelDescription.Controls.Add(this.m_labelDescription);
			resources.ApplyResources(this.m_panelDescription, "m_panelDescription");
			this.m_panelDescription.Name = "m_panelDescription";
			// 
			// m_description
			// 
			resources.ApplyResources(this.m_description, "m_description");
			this.m_description.Name = "m_description";
			// 
			// m_labelDescription
			// 
			resources.ApplyResources(this.m_labelDescription, "m_labelDescription");
			this.m_labelDescription.Name = "m_labelDescription";
			// 
			// PresentationValueParametersForm
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.m_tabControl);
			this.Controls.Add(this.m_helpButton);
			this.Controls.Add(this.m_OKButton);
			this.Controls.Add(this.m_cancelButton);
			this.Controls.Add(this.m_bottomLineLabel);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "PresentationValueParametersForm";
			this.ShowInTaskbar = false;
			this.m_tabControl.ResumeLayout(false);
			this.m_tabPage.ResumeLayout(false);
			this.m_splitContainer.Panel1.ResumeLayout(false);
			this.m_splitContainer.Panel2.ResumeLayout(false);
			this.m_splitContainer.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.m_dataGridView)).EndInit();
			this.m_panelDescription.ResumeLayout(false);
			this.m_panelDescription.PerformLayout();
			this.ResumeLayout(false);
		}

		#endregion

		private System.Windows.Forms.Button m_helpButton;
		private System.Windows.Forms.Button m_OKButton;
		private System.Windows.Forms.Button m_cancelButton;
		private System.Windows.Forms.Label m_bottomLineLabel;
		private System.Windows.Forms.TabControl m_tabControl;
		private System.Windows.Forms.TabPage m_tabPage;
		private System.Windows.Forms.DataGridView m_dataGridView;
		private System.Windows.Forms.Panel m_panelDescription;
		private System.Windows.Forms.Label m_labelDescription;
		private System.Windows.Forms.Label m_description;
		private System.Windows.Forms.DataGridViewTextBoxColumn ColumnName;
		private System.Windows.Forms.DataGridViewComboBoxColumn ColumnType;
		private Ralvatix.Tools.UIBlocks.DataGridViewExtension.DataGridComboBoxColumn ColumnBinding;
		private System.Windows.Forms.SplitContainer m_splitContainer;
	}
}
