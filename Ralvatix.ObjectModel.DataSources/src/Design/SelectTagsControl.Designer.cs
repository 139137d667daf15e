namespace Ralvatix.ObjectModel.DataSources.Design
{
    using Ralvatix.Tools.Utilities;
    using System;
    using System.Text.RegularExpressions;
    using System.Windows.Forms;

    internal class SelectTagsControl : UserControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.DataGridView m_grid;
        private System.Windows.Forms.BindingSource m_tagDescriptorViewModelBindingSource;
        private System.Windows.Forms.DataGridViewCheckBoxColumn m_isSelectedColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn m_nameColumn;
        public event SelectTagsControl.EventHandler SelectionChanging;

        public delegate void EventHandler(object sender, CountEventArgs e);

        public SelectTagsControl(TaggedObjectViewModel taggedObject) {
            this.InitializeComponent();
            this.Dock = DockStyle.Fill;
            this.m_tagDescriptorViewModelBindingSource.DataSource = taggedObject.Tags;
        }

        private void OnCellContentClick(object sender, DataGridViewCellEventArgs e) {
            m_grid.EndEdit();
        }

        private void OnCellValueChanged(object sender, DataGridViewCellEventArgs e) {
            var count = 0;
            foreach (object desc in m_tagDescriptorViewModelBindingSource.List) {
                if (((TagDescriptorViewModel)desc).IsSelected) { 
                    count++;
                }
            }
            var handler = SelectionChanging;
            if (handler != null) {
                handler(this, new CountEventArgs(count));
            }
        }

        public void EndEdit() {
            m_grid.EndEdit();
        }

        public void SetFocus() {
            m_grid.Focus();
        }

        public void SetByMaskTagsStatus(bool status, string maskString) {
            Constraints.CheckNotNullOrEmpty(maskString, "maskString");
            foreach (TagDescriptorViewModel desc in this.m_tagDescriptorViewModelBindingSource.List) {
                if (RegexUtilities.IsMatchWildCard(maskString, desc.Name, RegexOptions.None)) {
                    desc.IsSelected = status;
                }
            }
            m_grid.Invalidate();
        }

        public void SetAllTagsStatus(bool status) {
            foreach (object desc in this.m_tagDescriptorViewModelBindingSource.List) {
                ((TagDescriptorViewModel)desc).IsSelected = status;
            }
            m_grid.Invalidate();
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (this.components != null)) {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectTagsControl));
            this.m_grid = new System.Windows.Forms.DataGridView();
            this.m_isSelectedColumn = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.m_nameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.m_tagDescriptorViewModelBindingSource = new System.Windows.Forms.BindingSource(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.m_grid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_tagDescriptorViewModelBindingSource)).BeginInit();
            this.SuspendLayout();
            // 
            // m_grid
            // 
            this.m_grid.AutoGenerateColumns = false;
            this.m_grid.BackgroundColor = System.Drawing.SystemColors.Window;
            this.m_grid.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.m_grid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.m_grid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.m_isSelectedColumn,
            this.m_nameColumn});
            this.m_grid.DataSource = this.m_tagDescriptorViewModelBindingSource;
            resources.ApplyResources(this.m_grid, "m_grid");
            this.m_grid.Name = "m_grid";
            this.m_grid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.m_grid.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.OnCellValueChanged);
            this.m_grid.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.OnCellContentClick);
            // 
            // m_isSelectedColumn
            // 
            this.m_isSelectedColumn.DataPropertyName = "IsSelected";
            resources.ApplyResources(this.m_isSelectedColumn, "m_isSelectedColumn");
            this.m_isSelectedColumn.Name = "m_isSelectedColumn";
            // 
            // m_nameColumn
            // 
            this.m_nameColumn.DataPropertyName = "Name";
            resources.ApplyResources(this.m_nameColumn, "m_nameColumn");
            this.m_nameColumn.Name = "m_nameColumn";
            this.m_nameColumn.ReadOnly = true;
            // 
            // m_tagDescriptorViewModelBindingSource
            // 
            this.m_tagDescriptorViewModelBindingSource.DataSource = typeof(Ralvatix.ObjectModel.DataSources.Design.TagDescriptorViewModel);
            // 
            // SelectTagsControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_grid);
            this.Name = "SelectTagsControl";
            ((System.ComponentModel.ISupportInitialize)(this.m_grid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_tagDescriptorViewModelBindingSource)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
