namespace Ralvatix.ObjectModel.HistoricalService.Design
{
    partial class BindingToDataSourceEditor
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BindingToDataSourceEditor));
            this.m_dataSourcesList = new System.Windows.Forms.DataGridView();
            this.nameDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.descriptionDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.m_bindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.m_propertiesBinding = new System.Windows.Forms.DataGridView();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.m_columnsBinding = new System.Windows.Forms.DataGridView();
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn4 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.m_colTrend = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.m_colDataSource = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.m_colProperty = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.m_colParameter = new System.Windows.Forms.DataGridViewComboBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.m_dataSourcesList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_bindingSource)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_propertiesBinding)).BeginInit();
            this.groupBox3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_columnsBinding)).BeginInit();
            this.SuspendLayout();
            // 
            // m_dataSourcesList
            // 
            this.m_dataSourcesList.AccessibleDescription = null;
            this.m_dataSourcesList.AccessibleName = null;
            this.m_dataSourcesList.AllowUserToAddRows = false;
            this.m_dataSourcesList.AllowUserToDeleteRows = false;
            resources.ApplyResources(this.m_dataSourcesList, "m_dataSourcesList");
            this.m_dataSourcesList.AutoGenerateColumns = false;
            this.m_dataSourcesList.BackgroundColor = System.Drawing.SystemColors.Window;
            this.m_dataSourcesList.BackgroundImage = null;
            this.m_dataSourcesList.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.m_dataSourcesList.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.m_dataSourcesList.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.nameDataGridViewTextBoxColumn,
            this.descriptionDataGridViewTextBoxColumn});
            this.m_dataSourcesList.DataSource = this.m_bindingSource;
            this.m_dataSourcesList.Font = null;
            this.m_dataSourcesList.MultiSelect = false;
            this.m_dataSourcesList.Name = "m_dataSourcesList";
            this.m_dataSourcesList.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            // 
            // nameDataGridViewTextBoxColumn
            // 
            this.nameDataGridViewTextBoxColumn.DataPropertyName = "Name";
            resources.ApplyResources(this.nameDataGridViewTextBoxColumn, "nameDataGridViewTextBoxColumn");
            this.nameDataGridViewTextBoxColumn.Name = "nameDataGridViewTextBoxColumn";
            this.nameDataGridViewTextBoxColumn.ReadOnly = true;
            // 
            // descriptionDataGridViewTextBoxColumn
            // 
            this.descriptionDataGridViewTextBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.descriptionDataGridViewTextBoxColumn.DataPropertyName = "Description";
            resources.ApplyResources(this.descriptionDataGridViewTextBoxColumn, "descriptionDataGridViewTextBoxColumn");
            this.descriptionDataGridViewTextBoxColumn.Name = "descriptionDataGridViewTextBoxColumn";
            this.descriptionDataGridViewTextBoxColumn.ReadOnly = true;
            // 
            // m_bindingSource
            // 
            this.m_bindingSource.DataSource = typeof(Ralvatix.Tools.DataSources.DataSourceDescriptor);
            // 
            // groupBox1
            // 
            this.groupBox1.AccessibleDescription = null;
            this.groupBox1.AccessibleName = null;
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.BackgroundImage = null;
            this.groupBox1.Controls.Add(this.m_dataSourcesList);
            this.groupBox1.Font = null;
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // panel1
            // 
            this.panel1.AccessibleDescription = null;
            this.panel1.AccessibleName = null;
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.BackgroundImage = null;
            this.panel1.Controls.Add(this.groupBox2);
            this.panel1.Controls.Add(this.groupBox3);
            this.panel1.Font = null;
            this.panel1.Name = "panel1";
            // 
            // groupBox2
            // 
            this.groupBox2.AccessibleDescription = null;
            this.groupBox2.AccessibleName = null;
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.BackgroundImage = null;
            this.groupBox2.Controls.Add(this.m_propertiesBinding);
            this.groupBox2.Font = null;
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // m_propertiesBinding
            // 
            this.m_propertiesBinding.AccessibleDescription = null;
            this.m_propertiesBinding.AccessibleName = null;
            this.m_propertiesBinding.AllowUserToAddRows = false;
            this.m_propertiesBinding.AllowUserToDeleteRows = false;
            resources.ApplyResources(this.m_propertiesBinding, "m_propertiesBinding");
            this.m_propertiesBinding.BackgroundColor = System.Drawing.SystemColors.Window;
            this.m_propertiesBinding.BackgroundImage = null;
            this.m_propertiesBinding.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.m_propertiesBinding.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.m_propertiesBinding.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.m_colProperty,
            this.m_colParameter});
            this.m_propertiesBinding.Font = null;
            this.m_propertiesBinding.Name = "m_propertiesBinding";
            // 
            // groupBox3
            // 
            this.groupBox3.AccessibleDescription = null;
            this.groupBox3.AccessibleName = null;
            resources.ApplyResources(this.groupBox3, "groupBox3");
            this.groupBox3.BackgroundImage = null;
            this.groupBox3.Controls.Add(this.m_columnsBinding);
            this.groupBox3.Font = null;
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.TabStop = false;
            // 
            // m_columnsBinding
            // 
            this.m_columnsBinding.AccessibleDescription = null;
            this.m_columnsBinding.AccessibleName = null;
            this.m_columnsBinding.AllowUserToAddRows = false;
            this.m_columnsBinding.AllowUserToDeleteRows = false;
            resources.ApplyResources(this.m_columnsBinding, "m_columnsBinding");
            this.m_columnsBinding.BackgroundColor = System.Drawing.SystemColors.Window;
            this.m_columnsBinding.BackgroundImage = null;
            this.m_columnsBinding.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.m_columnsBinding.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.m_columnsBinding.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.m_colTrend,
            this.m_colDataSource});
            this.m_columnsBinding.Font = null;
            this.m_columnsBinding.Name = "m_columnsBinding";
            this.m_columnsBinding.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.m_columnsBinding_CellValueChanged);
            // 
            // dataGridViewTextBoxColumn1
            // 
            this.dataGridViewTextBoxColumn1.DataPropertyName = "Name";
            resources.ApplyResources(this.dataGridViewTextBoxColumn1, "dataGridViewTextBoxColumn1");
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.ReadOnly = true;
            // 
            // dataGridViewTextBoxColumn2
            // 
            this.dataGridViewTextBoxColumn2.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.dataGridViewTextBoxColumn2.DataPropertyName = "Description";
            resources.ApplyResources(this.dataGridViewTextBoxColumn2, "dataGridViewTextBoxColumn2");
            this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            this.dataGridViewTextBoxColumn2.ReadOnly = true;
            // 
            // dataGridViewTextBoxColumn3
            // 
            this.dataGridViewTextBoxColumn3.DataPropertyName = "Name";
            resources.ApplyResources(this.dataGridViewTextBoxColumn3, "dataGridViewTextBoxColumn3");
            this.dataGridViewTextBoxColumn3.Name = "dataGridViewTextBoxColumn3";
            this.dataGridViewTextBoxColumn3.ReadOnly = true;
            // 
            // dataGridViewTextBoxColumn4
            // 
            this.dataGridViewTextBoxColumn4.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.dataGridViewTextBoxColumn4.DataPropertyName = "Description";
            resources.ApplyResources(this.dataGridViewTextBoxColumn4, "dataGridViewTextBoxColumn4");
            this.dataGridViewTextBoxColumn4.Name = "dataGridViewTextBoxColumn4";
            this.dataGridViewTextBoxColumn4.ReadOnly = true;
            // 
            // m_colTrend
            // 
            resources.ApplyResources(this.m_colTrend, "m_colTrend");
            this.m_colTrend.Name = "m_colTrend";
            this.m_colTrend.ReadOnly = true;
            // 
            // m_colDataSource
            // 
            this.m_colDataSource.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            resources.ApplyResources(this.m_colDataSource, "m_colDataSource");
            this.m_colDataSource.Name = "m_colDataSource";
            // 
            // m_colProperty
            // 
            resources.ApplyResources(this.m_colProperty, "m_colProperty");
            this.m_colProperty.Name = "m_colProperty";
            this.m_colProperty.ReadOnly = true;
            // 
            // m_colParameter
            // 
            this.m_colParameter.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            resources.ApplyResources(this.m_colParameter, "m_colParameter");
            this.m_colParameter.Name = "m_colParameter";
            // 
            // BindingToDataSourceEditor
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.panel1);
            this.Font = null;
            this.Name = "BindingToDataSourceEditor";
            ((System.ComponentModel.ISupportInitialize)(this.m_dataSourcesList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_bindingSource)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_propertiesBinding)).EndInit();
            this.groupBox3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_columnsBinding)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.DataGridView m_dataSourcesList;
        private System.Windows.Forms.BindingSource m_bindingSource;
        private System.Windows.Forms.DataGridViewTextBoxColumn nameDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn descriptionDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.DataGridView m_propertiesBinding;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.DataGridView m_columnsBinding;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn4;
        private System.Windows.Forms.DataGridViewTextBoxColumn m_colProperty;
        private System.Windows.Forms.DataGridViewComboBoxColumn m_colParameter;
        private System.Windows.Forms.DataGridViewTextBoxColumn m_colTrend;
        private System.Windows.Forms.DataGridViewComboBoxColumn m_colDataSource;
    }
}
