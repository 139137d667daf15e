namespace Ralvatix.ObjectModel.HistoricalService.Design
{
    partial class EditHistorySourcesForTagControl
    {
        private global::System.ComponentModel.IContainer components;
        private global::System.Windows.Forms.DataGridView m_dataGridView;
        private global::System.Windows.Forms.DataGridViewImageColumn m_imageColumn;
        private global::System.Windows.Forms.DataGridViewTextBoxColumn m_nameColumn;
        private global::System.Windows.Forms.DataGridViewTextBoxColumn m_usernameColumn;
        private global::System.Windows.Forms.DataGridViewTextBoxColumn m_typeColumn;

        [global::System.Diagnostics.DebuggerStepThrough]
        private void InitializeComponent()
        {
            global::System.ComponentModel.ComponentResourceManager resources = new global::System.ComponentModel.ComponentResourceManager(typeof(global::Ralvatix.ObjectModel.HistoricalService.Design.EditHistorySourcesForTagControl));
            this.m_dataGridView = new global::System.Windows.Forms.DataGridView();
            this.m_imageColumn = new global::System.Windows.Forms.DataGridViewImageColumn();
            this.m_nameColumn = new global::System.Windows.Forms.DataGridViewTextBoxColumn();
            this.m_usernameColumn = new global::System.Windows.Forms.DataGridViewTextBoxColumn();
            this.m_typeColumn = new global::System.Windows.Forms.DataGridViewTextBoxColumn();
            ((global::System.ComponentModel.ISupportInitialize)(this.m_dataGridView)).BeginInit();
            this.SuspendLayout();
            // 
            // m_dataGridView
            // 
            this.m_dataGridView.AccessibleDescription = null;
            this.m_dataGridView.AccessibleName = null;
            this.m_dataGridView.AllowUserToAddRows = false;
            this.m_dataGridView.AllowUserToDeleteRows = false;
            resources.ApplyResources(this.m_dataGridView, "m_dataGridView");
            this.m_dataGridView.BackgroundColor = global::System.Drawing.SystemColors.Window;
            this.m_dataGridView.BackgroundImage = null;
            this.m_dataGridView.BorderStyle = global::System.Windows.Forms.BorderStyle.Fixed3D;
            this.m_dataGridView.ColumnHeadersHeightSizeMode = global::System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.m_dataGridView.Columns.AddRange(new global::System.Windows.Forms.DataGridViewColumn[] {
            this.m_imageColumn,
            this.m_nameColumn,
            this.m_usernameColumn,
            this.m_typeColumn});
            this.m_dataGridView.Font = null;
            this.m_dataGridView.Name = "m_dataGridView";
            this.m_dataGridView.SelectionMode = global::System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            // 
            // m_imageColumn
            // 
            resources.ApplyResources(this.m_imageColumn, "m_imageColumn");
            this.m_imageColumn.Name = "m_imageColumn";
            this.m_imageColumn.ReadOnly = true;
            // 
            // m_nameColumn
            // 
            resources.ApplyResources(this.m_nameColumn, "m_nameColumn");
            this.m_nameColumn.Name = "m_nameColumn";
            this.m_nameColumn.ReadOnly = true;
            // 
            // m_usernameColumn
            // 
            resources.ApplyResources(this.m_usernameColumn, "m_usernameColumn");
            this.m_usernameColumn.Name = "m_usernameColumn";
            this.m_usernameColumn.ReadOnly = true;
            // 
            // m_typeColumn
            // 
            resources.ApplyResources(this.m_typeColumn, "m_typeColumn");
            this.m_typeColumn.Name = "m_typeColumn";
            this.m_typeColumn.ReadOnly = true;
            // 
            // EditHistorySourcesForTagControl
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.Controls.Add(this.m_dataGridView);
            this.Font = null;
            this.Name = "EditHistorySourcesForTagControl";
            ((global::System.ComponentModel.ISupportInitialize)(this.m_dataGridView)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
