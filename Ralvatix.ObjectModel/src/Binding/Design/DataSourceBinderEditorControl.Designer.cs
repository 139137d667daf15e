namespace Ralvatix.ObjectModel.Binding.Design
{
    partial class DataSourceBinderEditorControl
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

        #region Component Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DataSourceBinderEditorControl));
            this.m_splitContainer = new System.Windows.Forms.SplitContainer();
            this.m_dataSourcesGrid = new System.Windows.Forms.DataGridView();
            this.m_colIndex = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.m_colName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.m_colDescription = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.label1 = new System.Windows.Forms.Label();
            this.SelectColumnsCheckBox = new System.Windows.Forms.CheckBox();
            this.m_valueColumnLabel = new System.Windows.Forms.Label();
            this.m_labelColumnComboBox = new System.Windows.Forms.ComboBox();
            this.m_valueColumnComboBox = new System.Windows.Forms.ComboBox();
            this.m_labelColumnLabel = new System.Windows.Forms.Label();
            this.m_splitContainer.Panel1.SuspendLayout();
            this.m_splitContainer.Panel2.SuspendLayout();
            this.m_splitContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_dataSourcesGrid)).BeginInit();
            this.SuspendLayout();
            // 
            // m_splitContainer
            // 
            resources.ApplyResources(this.m_splitContainer, "m_splitContainer");
            this.m_splitContainer.Name = "m_splitContainer";
            // 
            // m_splitContainer.Panel1
            // 
            this.m_splitContainer.Panel1.Controls.Add(this.m_dataSourcesGrid);
            this.m_splitContainer.Panel1.Controls.Add(this.label1);
            // 
            // m_splitContainer.Panel2
            // 
            this.m_splitContainer.Panel2.Controls.Add(this.SelectColumnsCheckBox);
            this.m_splitContainer.Panel2.Controls.Add(this.m_valueColumnLabel);
            this.m_splitContainer.Panel2.Controls.Add(this.m_labelColumnComboBox);
            this.m_splitContainer.Panel2.Controls.Add(this.m_valueColumnComboBox);
            this.m_splitContainer.Panel2.Controls.Add(this.m_labelColumnLabel);
            // 
            // m_dataSourcesGrid
            // 
            this.m_dataSourcesGrid.AllowUserToAddRows = false;
            this.m_dataSourcesGrid.AllowUserToDeleteRows = false;
            this.m_dataSourcesGrid.BackgroundColor = System.Drawing.SystemColors.Window;
            this.m_dataSourcesGrid.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.m_dataSourcesGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.m_dataSourcesGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.m_colIndex,
            this.m_colName,
            this.m_colDescription});
            resources.ApplyResources(this.m_dataSourcesGrid, "m_dataSourcesGrid");
            this.m_dataSourcesGrid.MultiSelect = false;
            this.m_dataSourcesGrid.Name = "m_dataSourcesGrid";
            this.m_dataSourcesGrid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.m_dataSourcesGrid.ShowEditingIcon = false;
            this.m_dataSourcesGrid.SelectionChanged += new System.EventHandler(this.OnSelectedRowChanged);
            // 
            // m_colIndex
            // 
            resources.ApplyResources(this.m_colIndex, "m_colIndex");
            this.m_colIndex.Name = "m_colIndex";
            this.m_colIndex.ReadOnly = true;
            // 
            // m_colName
            // 
            resources.ApplyResources(this.m_colName, "m_colName");
            this.m_colName.Name = "m_colName";
            this.m_colName.ReadOnly = true;
            // 
            // m_colDescription
            // 
            this.m_colDescription.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            resources.ApplyResources(this.m_colDescription, "m_colDescription");
            this.m_colDescription.Name = "m_colDescription";
            this.m_colDescription.ReadOnly = true;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // SelectColumnsCheckBox
            // 
            resources.ApplyResources(this.SelectColumnsCheckBox, "SelectColumnsCheckBox");
            this.SelectColumnsCheckBox.Name = "SelectColumnsCheckBox";
            this.SelectColumnsCheckBox.UseVisualStyleBackColor = true;
            this.SelectColumnsCheckBox.CheckedChanged += new System.EventHandler(this.SelectColumnsCheckBox_CheckedChanged);
            // 
            // m_valueColumnLabel
            // 
            resources.ApplyResources(this.m_valueColumnLabel, "m_valueColumnLabel");
            this.m_valueColumnLabel.Name = "m_valueColumnLabel";
            // 
            // m_labelColumnComboBox
            // 
            resources.ApplyResources(this.m_labelColumnComboBox, "m_labelColumnComboBox");
            this.m_labelColumnComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_labelColumnComboBox.FormattingEnabled = true;
            this.m_labelColumnComboBox.Name = "m_labelColumnComboBox";
            // 
            // m_valueColumnComboBox
            // 
            this.m_valueColumnComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_valueColumnComboBox.FormattingEnabled = true;
            resources.ApplyResources(this.m_valueColumnComboBox, "m_valueColumnComboBox");
            this.m_valueColumnComboBox.Name = "m_valueColumnComboBox";
            // 
            // m_labelColumnLabel
            // 
            resources.ApplyResources(this.m_labelColumnLabel, "m_labelColumnLabel");
            this.m_labelColumnLabel.Name = "m_labelColumnLabel";
            // 
            // DataSourceBinderEditorControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_splitContainer);
            this.Name = "DataSourceBinderEditorControl";
            this.m_splitContainer.Panel1.ResumeLayout(false);
            this.m_splitContainer.Panel1.PerformLayout();
            this.m_splitContainer.Panel2.ResumeLayout(false);
            this.m_splitContainer.Panel2.PerformLayout();
            this.m_splitContainer.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_dataSourcesGrid)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.DataGridView m_dataSourcesGrid;
        private System.Windows.Forms.DataGridViewTextBoxColumn m_colIndex;
        private System.Windows.Forms.DataGridViewTextBoxColumn m_colName;
        private System.Windows.Forms.DataGridViewTextBoxColumn m_colDescription;
        private System.Windows.Forms.SplitContainer m_splitContainer;
        private System.Windows.Forms.Label m_valueColumnLabel;
        private System.Windows.Forms.ComboBox m_labelColumnComboBox;
        private System.Windows.Forms.ComboBox m_valueColumnComboBox;
        private System.Windows.Forms.Label m_labelColumnLabel;
        private System.Windows.Forms.CheckBox SelectColumnsCheckBox;
    }
}
