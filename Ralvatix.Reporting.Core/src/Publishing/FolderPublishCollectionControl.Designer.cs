namespace Ralvatix.Reporting.Core.Publishing
{
    partial class FolderPublishCollectionControl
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

        #region Windows Form Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FolderPublishCollectionControl));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            this.m_dataGridView = new System.Windows.Forms.DataGridView();
            this.nameDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.isDefaultDataGridViewCheckBoxColumn = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.m_editOptionsColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.m_bindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.m_folderOptionsLabel = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.m_dataGridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_bindingSource)).BeginInit();
            this.SuspendLayout();
            // 
            // m_dataGridView
            // 
            resources.ApplyResources(this.m_dataGridView, "m_dataGridView");
            this.m_dataGridView.AutoGenerateColumns = false;
            this.m_dataGridView.BackgroundColor = System.Drawing.SystemColors.Window;
            this.m_dataGridView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.m_dataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.m_dataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.nameDataGridViewTextBoxColumn,
            this.isDefaultDataGridViewCheckBoxColumn,
            this.m_editOptionsColumn});
            this.m_dataGridView.DataSource = this.m_bindingSource;
            this.m_dataGridView.Name = "m_dataGridView";
            this.m_dataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.m_dataGridView.UserDeletingRow += new System.Windows.Forms.DataGridViewRowCancelEventHandler(this.OnDataGridView_UserDeletingRow);
            this.m_dataGridView.RowValidating += new System.Windows.Forms.DataGridViewCellCancelEventHandler(this.OnRowValidating);
            this.m_dataGridView.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.OnCellContentClick);
            // 
            // nameDataGridViewTextBoxColumn
            // 
            this.nameDataGridViewTextBoxColumn.DataPropertyName = "Name";
            resources.ApplyResources(this.nameDataGridViewTextBoxColumn, "nameDataGridViewTextBoxColumn");
            this.nameDataGridViewTextBoxColumn.Name = "nameDataGridViewTextBoxColumn";
            // 
            // isDefaultDataGridViewCheckBoxColumn
            // 
            this.isDefaultDataGridViewCheckBoxColumn.DataPropertyName = "IsDefault";
            resources.ApplyResources(this.isDefaultDataGridViewCheckBoxColumn, "isDefaultDataGridViewCheckBoxColumn");
            this.isDefaultDataGridViewCheckBoxColumn.Name = "isDefaultDataGridViewCheckBoxColumn";
            // 
            // m_editOptionsColumn
            // 
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.m_editOptionsColumn.DefaultCellStyle = dataGridViewCellStyle1;
            resources.ApplyResources(this.m_editOptionsColumn, "m_editOptionsColumn");
            this.m_editOptionsColumn.Name = "m_editOptionsColumn";
            this.m_editOptionsColumn.ReadOnly = true;
            // 
            // m_bindingSource
            // 
            this.m_bindingSource.DataSource = typeof(FolderPublishOptionsEditor);
            this.m_bindingSource.AddingNew += new System.ComponentModel.AddingNewEventHandler(this.OnAddingNew);
            this.m_bindingSource.CurrentItemChanged += new System.EventHandler(this.OnCurrentChanged);
            this.m_bindingSource.ListChanged += new System.ComponentModel.ListChangedEventHandler(this.OnListChanged);
            // 
            // m_folderOptionsLabel
            // 
            resources.ApplyResources(this.m_folderOptionsLabel, "m_folderOptionsLabel");
            this.m_folderOptionsLabel.Name = "m_folderOptionsLabel";
            // 
            // FolderPublishCollectionControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_folderOptionsLabel);
            this.Controls.Add(this.m_dataGridView);
            this.Name = "FolderPublishCollectionControl";
            ((System.ComponentModel.ISupportInitialize)(this.m_dataGridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_bindingSource)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.DataGridView m_dataGridView;
        private System.Windows.Forms.Label m_folderOptionsLabel;
        private System.Windows.Forms.BindingSource m_bindingSource;
        private System.Windows.Forms.DataGridViewTextBoxColumn nameDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewCheckBoxColumn isDefaultDataGridViewCheckBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn m_editOptionsColumn;
    }
}
