namespace Ralvatix.ObjectModel.DataSources.ScriptDataSource.Design
{
    internal sealed partial class ScriptDataSourceEditor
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
            this.EndEdit();

            if (disposing && (this.components != null))
            {
                this.components.Dispose();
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ScriptDataSourceEditor));
            this.m_dgvColumns = new System.Windows.Forms.DataGridView();
            this.nameDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.typeDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.m_bindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.m_toolBar = new System.Windows.Forms.ToolStrip();
            this.m_tbMoveUp = new System.Windows.Forms.ToolStripButton();
            this.m_tbMoveDown = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.m_tbAdd = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.m_tbRemove = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.m_tbEditScript = new System.Windows.Forms.ToolStripButton();
            ((System.ComponentModel.ISupportInitialize)(this.m_dgvColumns)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_bindingSource)).BeginInit();
            this.m_toolBar.SuspendLayout();
            this.SuspendLayout();
            //
            // m_dgvColumns
            //
            this.m_dgvColumns.AccessibleDescription = null;
            this.m_dgvColumns.AccessibleName = null;
            this.m_dgvColumns.AllowUserToAddRows = false;
            this.m_dgvColumns.AllowUserToDeleteRows = false;
            resources.ApplyResources(this.m_dgvColumns, "m_dgvColumns");
            this.m_dgvColumns.AutoGenerateColumns = false;
            this.m_dgvColumns.BackgroundImage = null;
            this.m_dgvColumns.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.m_dgvColumns.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.nameDataGridViewTextBoxColumn,
            this.typeDataGridViewTextBoxColumn});
            this.m_dgvColumns.DataSource = this.m_bindingSource;
            this.m_dgvColumns.Font = null;
            this.m_dgvColumns.MultiSelect = false;
            this.m_dgvColumns.Name = "m_dgvColumns";
            this.m_dgvColumns.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.m_dgvColumns.SelectionChanged += new System.EventHandler(this.m_dgvColumns_SelectionChanged);
            //
            // nameDataGridViewTextBoxColumn
            //
            this.nameDataGridViewTextBoxColumn.DataPropertyName = "Name";
            resources.ApplyResources(this.nameDataGridViewTextBoxColumn, "nameDataGridViewTextBoxColumn");
            this.nameDataGridViewTextBoxColumn.Name = "nameDataGridViewTextBoxColumn";
            //
            // typeDataGridViewTextBoxColumn
            //
            this.typeDataGridViewTextBoxColumn.DataPropertyName = "Type";
            resources.ApplyResources(this.typeDataGridViewTextBoxColumn, "typeDataGridViewTextBoxColumn");
            this.typeDataGridViewTextBoxColumn.Name = "typeDataGridViewTextBoxColumn";
            this.typeDataGridViewTextBoxColumn.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.typeDataGridViewTextBoxColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            //
            // m_bindingSource
            //
            this.m_bindingSource.DataSource = typeof(TableColumn);
            //
            // m_toolBar
            //
            this.m_toolBar.AccessibleDescription = null;
            this.m_toolBar.AccessibleName = null;
            resources.ApplyResources(this.m_toolBar, "m_toolBar");
            this.m_toolBar.BackgroundImage = null;
            this.m_toolBar.Font = null;
            this.m_toolBar.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_tbMoveUp,
            this.m_tbMoveDown,
            this.toolStripSeparator3,
            this.m_tbAdd,
            this.toolStripSeparator1,
            this.m_tbRemove,
            this.toolStripSeparator2,
            this.m_tbEditScript});
            this.m_toolBar.Name = "m_toolBar";
            this.m_toolBar.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.m_toolBar.Paint += new System.Windows.Forms.PaintEventHandler(this.m_toolBar_Paint);
            this.m_toolBar.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.m_toolBar_ItemClicked);
            //
            // m_tbMoveUp
            //
            this.m_tbMoveUp.AccessibleDescription = null;
            this.m_tbMoveUp.AccessibleName = null;
            resources.ApplyResources(this.m_tbMoveUp, "m_tbMoveUp");
            this.m_tbMoveUp.BackgroundImage = null;
            this.m_tbMoveUp.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_tbMoveUp.Name = "m_tbMoveUp";
            //
            // m_tbMoveDown
            //
            this.m_tbMoveDown.AccessibleDescription = null;
            this.m_tbMoveDown.AccessibleName = null;
            resources.ApplyResources(this.m_tbMoveDown, "m_tbMoveDown");
            this.m_tbMoveDown.BackgroundImage = null;
            this.m_tbMoveDown.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_tbMoveDown.Name = "m_tbMoveDown";
            //
            // toolStripSeparator3
            //
            this.toolStripSeparator3.AccessibleDescription = null;
            this.toolStripSeparator3.AccessibleName = null;
            resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            //
            // m_tbAdd
            //
            this.m_tbAdd.AccessibleDescription = null;
            this.m_tbAdd.AccessibleName = null;
            resources.ApplyResources(this.m_tbAdd, "m_tbAdd");
            this.m_tbAdd.BackgroundImage = null;
            this.m_tbAdd.Name = "m_tbAdd";
            //
            // toolStripSeparator1
            //
            this.toolStripSeparator1.AccessibleDescription = null;
            this.toolStripSeparator1.AccessibleName = null;
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            //
            // m_tbRemove
            //
            this.m_tbRemove.AccessibleDescription = null;
            this.m_tbRemove.AccessibleName = null;
            resources.ApplyResources(this.m_tbRemove, "m_tbRemove");
            this.m_tbRemove.BackgroundImage = null;
            this.m_tbRemove.Name = "m_tbRemove";
            //
            // toolStripSeparator2
            //
            this.toolStripSeparator2.AccessibleDescription = null;
            this.toolStripSeparator2.AccessibleName = null;
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            //
            // m_tbEditScript
            //
            this.m_tbEditScript.AccessibleDescription = null;
            this.m_tbEditScript.AccessibleName = null;
            resources.ApplyResources(this.m_tbEditScript, "m_tbEditScript");
            this.m_tbEditScript.BackgroundImage = null;
            this.m_tbEditScript.Name = "m_tbEditScript";
            //
            // ScriptDataSourceEditor
            //
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.Controls.Add(this.m_dgvColumns);
            this.Controls.Add(this.m_toolBar);
            this.Font = null;
            this.Name = "ScriptDataSourceEditor";
            ((System.ComponentModel.ISupportInitialize)(this.m_dgvColumns)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_bindingSource)).EndInit();
            this.m_toolBar.ResumeLayout(false);
            this.m_toolBar.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private System.Windows.Forms.DataGridView m_dgvColumns;
        private System.Windows.Forms.ToolStrip m_toolBar;
        private System.Windows.Forms.ToolStripButton m_tbAdd;
        private System.Windows.Forms.ToolStripButton m_tbRemove;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripButton m_tbEditScript;
        private System.Windows.Forms.BindingSource m_bindingSource;
        private System.Windows.Forms.DataGridViewTextBoxColumn nameDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewComboBoxColumn typeDataGridViewTextBoxColumn;
        private System.Windows.Forms.ToolStripButton m_tbMoveUp;
        private System.Windows.Forms.ToolStripButton m_tbMoveDown;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
    }
}
