namespace Ralvatix.ObjectModel.OPCHDAConnector
{
    sealed partial class ChangeTagNamesDialog
    {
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChangeTagNamesDialog));
            this.m_tagNamesChangeSettingsGrid = new System.Windows.Forms.DataGridView();
            this.m_partNameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.m_partNameValueColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.m_separatorColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.m_cancelButton = new System.Windows.Forms.Button();
            this.m_OKButton = new System.Windows.Forms.Button();
            this.m_previewTextBox = new System.Windows.Forms.TextBox();
            this.m_bottomLabel = new System.Windows.Forms.Label();
            this.m_showWindowCheckbox = new System.Windows.Forms.CheckBox();
            this.m_propertyListView = new System.Windows.Forms.ListView();
            this.m_propertyNameColumn = new System.Windows.Forms.ColumnHeader();
            this.m_propertyValueColumn = new System.Windows.Forms.ColumnHeader();
            this.m_tagNameChangeLabel = new System.Windows.Forms.Label();
            this.m_emulationCheckBox = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.m_tagNamesChangeSettingsGrid)).BeginInit();
            this.SuspendLayout();
            // 
            // m_tagNamesChangeSettingsGrid
            // 
            this.m_tagNamesChangeSettingsGrid.AccessibleDescription = null;
            this.m_tagNamesChangeSettingsGrid.AccessibleName = null;
            this.m_tagNamesChangeSettingsGrid.AllowUserToAddRows = false;
            this.m_tagNamesChangeSettingsGrid.AllowUserToDeleteRows = false;
            this.m_tagNamesChangeSettingsGrid.AllowUserToResizeRows = false;
            resources.ApplyResources(this.m_tagNamesChangeSettingsGrid, "m_tagNamesChangeSettingsGrid");
            this.m_tagNamesChangeSettingsGrid.BackgroundColor = System.Drawing.SystemColors.Window;
            this.m_tagNamesChangeSettingsGrid.BackgroundImage = null;
            this.m_tagNamesChangeSettingsGrid.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.m_tagNamesChangeSettingsGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.m_tagNamesChangeSettingsGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.m_partNameColumn,
            this.m_partNameValueColumn,
            this.m_separatorColumn});
            this.m_tagNamesChangeSettingsGrid.Font = null;
            this.m_tagNamesChangeSettingsGrid.Name = "m_tagNamesChangeSettingsGrid";
            this.m_tagNamesChangeSettingsGrid.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.OnCellValueChanged);
            // 
            // m_partNameColumn
            // 
            resources.ApplyResources(this.m_partNameColumn, "m_partNameColumn");
            this.m_partNameColumn.Name = "m_partNameColumn";
            this.m_partNameColumn.ReadOnly = true;
            this.m_partNameColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // m_partNameValueColumn
            // 
            resources.ApplyResources(this.m_partNameValueColumn, "m_partNameValueColumn");
            this.m_partNameValueColumn.Name = "m_partNameValueColumn";
            this.m_partNameValueColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // m_separatorColumn
            // 
            resources.ApplyResources(this.m_separatorColumn, "m_separatorColumn");
            this.m_separatorColumn.Name = "m_separatorColumn";
            this.m_separatorColumn.ReadOnly = true;
            this.m_separatorColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // m_cancelButton
            // 
            this.m_cancelButton.AccessibleDescription = null;
            this.m_cancelButton.AccessibleName = null;
            resources.ApplyResources(this.m_cancelButton, "m_cancelButton");
            this.m_cancelButton.BackgroundImage = null;
            this.m_cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_cancelButton.Font = null;
            this.m_cancelButton.Name = "m_cancelButton";
            this.m_cancelButton.UseVisualStyleBackColor = true;
            // 
            // m_OKButton
            // 
            this.m_OKButton.AccessibleDescription = null;
            this.m_OKButton.AccessibleName = null;
            resources.ApplyResources(this.m_OKButton, "m_OKButton");
            this.m_OKButton.BackgroundImage = null;
            this.m_OKButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.m_OKButton.Font = null;
            this.m_OKButton.Name = "m_OKButton";
            this.m_OKButton.UseVisualStyleBackColor = true;
            this.m_OKButton.Click += new System.EventHandler(this.OnOKButton);
            // 
            // m_previewTextBox
            // 
            this.m_previewTextBox.AccessibleDescription = null;
            this.m_previewTextBox.AccessibleName = null;
            resources.ApplyResources(this.m_previewTextBox, "m_previewTextBox");
            this.m_previewTextBox.BackgroundImage = null;
            this.m_previewTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.m_previewTextBox.Font = null;
            this.m_previewTextBox.Name = "m_previewTextBox";
            this.m_previewTextBox.ReadOnly = true;
            // 
            // m_bottomLabel
            // 
            this.m_bottomLabel.AccessibleDescription = null;
            this.m_bottomLabel.AccessibleName = null;
            resources.ApplyResources(this.m_bottomLabel, "m_bottomLabel");
            this.m_bottomLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.m_bottomLabel.Font = null;
            this.m_bottomLabel.Name = "m_bottomLabel";
            // 
            // m_showWindowCheckbox
            // 
            this.m_showWindowCheckbox.AccessibleDescription = null;
            this.m_showWindowCheckbox.AccessibleName = null;
            resources.ApplyResources(this.m_showWindowCheckbox, "m_showWindowCheckbox");
            this.m_showWindowCheckbox.BackgroundImage = null;
            this.m_showWindowCheckbox.Font = null;
            this.m_showWindowCheckbox.Name = "m_showWindowCheckbox";
            this.m_showWindowCheckbox.UseVisualStyleBackColor = true;
            // 
            // m_propertyListView
            // 
            this.m_propertyListView.AccessibleDescription = null;
            this.m_propertyListView.AccessibleName = null;
            resources.ApplyResources(this.m_propertyListView, "m_propertyListView");
            this.m_propertyListView.BackgroundImage = null;
            this.m_propertyListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.m_propertyNameColumn,
            this.m_propertyValueColumn});
            this.m_propertyListView.Cursor = System.Windows.Forms.Cursors.Default;
            this.m_propertyListView.Font = null;
            this.m_propertyListView.FullRowSelect = true;
            this.m_propertyListView.GridLines = true;
            this.m_propertyListView.MultiSelect = false;
            this.m_propertyListView.Name = "m_propertyListView";
            this.m_propertyListView.UseCompatibleStateImageBehavior = false;
            this.m_propertyListView.View = System.Windows.Forms.View.Details;
            // 
            // m_propertyNameColumn
            // 
            resources.ApplyResources(this.m_propertyNameColumn, "m_propertyNameColumn");
            // 
            // m_propertyValueColumn
            // 
            resources.ApplyResources(this.m_propertyValueColumn, "m_propertyValueColumn");
            // 
            // m_tagNameChangeLabel
            // 
            this.m_tagNameChangeLabel.AccessibleDescription = null;
            this.m_tagNameChangeLabel.AccessibleName = null;
            resources.ApplyResources(this.m_tagNameChangeLabel, "m_tagNameChangeLabel");
            this.m_tagNameChangeLabel.Font = null;
            this.m_tagNameChangeLabel.Name = "m_tagNameChangeLabel";
            // 
            // m_emulationCheckBox
            // 
            this.m_emulationCheckBox.AccessibleDescription = null;
            this.m_emulationCheckBox.AccessibleName = null;
            resources.ApplyResources(this.m_emulationCheckBox, "m_emulationCheckBox");
            this.m_emulationCheckBox.BackgroundImage = null;
            this.m_emulationCheckBox.Checked = true;
            this.m_emulationCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.m_emulationCheckBox.Font = null;
            this.m_emulationCheckBox.Name = "m_emulationCheckBox";
            this.m_emulationCheckBox.UseVisualStyleBackColor = true;
            // 
            // ChangeTagNamesDialog
            // 
            this.AcceptButton = this.m_OKButton;
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.CancelButton = this.m_cancelButton;
            this.Controls.Add(this.m_emulationCheckBox);
            this.Controls.Add(this.m_tagNameChangeLabel);
            this.Controls.Add(this.m_propertyListView);
            this.Controls.Add(this.m_showWindowCheckbox);
            this.Controls.Add(this.m_bottomLabel);
            this.Controls.Add(this.m_previewTextBox);
            this.Controls.Add(this.m_OKButton);
            this.Controls.Add(this.m_cancelButton);
            this.Controls.Add(this.m_tagNamesChangeSettingsGrid);
            this.Font = null;
            this.MinimizeBox = false;
            this.Name = "ChangeTagNamesDialog";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            ((System.ComponentModel.ISupportInitialize)(this.m_tagNamesChangeSettingsGrid)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.DataGridView m_tagNamesChangeSettingsGrid;
        private System.Windows.Forms.Button m_cancelButton;
        private System.Windows.Forms.Button m_OKButton;
        private System.Windows.Forms.TextBox m_previewTextBox;
        private System.Windows.Forms.Label m_bottomLabel;
        private System.Windows.Forms.CheckBox m_showWindowCheckbox;
        private System.Windows.Forms.ListView m_propertyListView;
        private System.Windows.Forms.ColumnHeader m_propertyNameColumn;
        private System.Windows.Forms.ColumnHeader m_propertyValueColumn;
        private System.Windows.Forms.Label m_tagNameChangeLabel;
        private readonly Ralvatix.ObjectModel.OPCHDAConnector.OPCHDAConnectorObject m_connector;
        private System.Windows.Forms.DataGridViewTextBoxColumn m_partNameColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn m_partNameValueColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn m_separatorColumn;
        private System.Windows.Forms.CheckBox m_emulationCheckBox;
    }
}
