namespace Ralvatix.ObjectModel
{
    partial class CreateRebindingTemplateFromTagsForm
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CreateRebindingTemplateFromTagsForm));
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this._destinationTagGroupBox = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this._destinationTagTextBox = new System.Windows.Forms.TextBox();
            this._browseDestinationTagButton = new System.Windows.Forms.Button();
            this._sourceTagGroupBox = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            this._sourceTagTextBox = new System.Windows.Forms.TextBox();
            this._browseSourceTagButton = new System.Windows.Forms.Button();
            this._bottomPanel = new System.Windows.Forms.Panel();
            this._OKButton = new System.Windows.Forms.Button();
            this._cancelButton = new System.Windows.Forms.Button();
            this._attributesDataGridView = new System.Windows.Forms.DataGridView();
            this.SourceTagColumn = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.dataGridViewComboBoxColumn1 = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.dataGridViewComboBoxColumn2 = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DestinationTagColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.tableLayoutPanel1.SuspendLayout();
            this._destinationTagGroupBox.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this._sourceTagGroupBox.SuspendLayout();
            this.tableLayoutPanel3.SuspendLayout();
            this._bottomPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._attributesDataGridView)).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this._destinationTagGroupBox, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this._sourceTagGroupBox, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this._bottomPanel, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this._attributesDataGridView, 0, 2);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // _destinationTagGroupBox
            // 
            this._destinationTagGroupBox.Controls.Add(this.tableLayoutPanel2);
            resources.ApplyResources(this._destinationTagGroupBox, "_destinationTagGroupBox");
            this._destinationTagGroupBox.Name = "_destinationTagGroupBox";
            this._destinationTagGroupBox.TabStop = false;
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
            this.tableLayoutPanel2.Controls.Add(this._destinationTagTextBox, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this._browseDestinationTagButton, 1, 0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // _destinationTagTextBox
            // 
            resources.ApplyResources(this._destinationTagTextBox, "_destinationTagTextBox");
            this._destinationTagTextBox.Name = "_destinationTagTextBox";
            this._destinationTagTextBox.ReadOnly = true;
            // 
            // _browseDestinationTagButton
            // 
            resources.ApplyResources(this._browseDestinationTagButton, "_browseDestinationTagButton");
            this._browseDestinationTagButton.Name = "_browseDestinationTagButton";
            this._browseDestinationTagButton.UseVisualStyleBackColor = true;
            this._browseDestinationTagButton.Click += new System.EventHandler(this.OnBrowseDestinationTagButtonClick);
            // 
            // _sourceTagGroupBox
            // 
            this._sourceTagGroupBox.Controls.Add(this.tableLayoutPanel3);
            resources.ApplyResources(this._sourceTagGroupBox, "_sourceTagGroupBox");
            this._sourceTagGroupBox.Name = "_sourceTagGroupBox";
            this._sourceTagGroupBox.TabStop = false;
            // 
            // tableLayoutPanel3
            // 
            resources.ApplyResources(this.tableLayoutPanel3, "tableLayoutPanel3");
            this.tableLayoutPanel3.Controls.Add(this._sourceTagTextBox, 0, 0);
            this.tableLayoutPanel3.Controls.Add(this._browseSourceTagButton, 1, 0);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            // 
            // _sourceTagTextBox
            // 
            resources.ApplyResources(this._sourceTagTextBox, "_sourceTagTextBox");
            this._sourceTagTextBox.Name = "_sourceTagTextBox";
            this._sourceTagTextBox.ReadOnly = true;
            // 
            // _browseSourceTagButton
            // 
            resources.ApplyResources(this._browseSourceTagButton, "_browseSourceTagButton");
            this._browseSourceTagButton.Name = "_browseSourceTagButton";
            this._browseSourceTagButton.UseVisualStyleBackColor = true;
            this._browseSourceTagButton.Click += new System.EventHandler(this.OnBrowseSourceTagButtonClick);
            // 
            // _bottomPanel
            // 
            this._bottomPanel.Controls.Add(this._OKButton);
            this._bottomPanel.Controls.Add(this._cancelButton);
            resources.ApplyResources(this._bottomPanel, "_bottomPanel");
            this._bottomPanel.Name = "_bottomPanel";
            // 
            // _OKButton
            // 
            resources.ApplyResources(this._OKButton, "_OKButton");
            this._OKButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._OKButton.Name = "_OKButton";
            this._OKButton.UseVisualStyleBackColor = true;
            // 
            // _cancelButton
            // 
            resources.ApplyResources(this._cancelButton, "_cancelButton");
            this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.UseVisualStyleBackColor = true;
            // 
            // _attributesDataGridView
            // 
            this._attributesDataGridView.AllowUserToAddRows = false;
            this._attributesDataGridView.AllowUserToDeleteRows = false;
            this._attributesDataGridView.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this._attributesDataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this._attributesDataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.DestinationTagColumn,
            this.SourceTagColumn});
            resources.ApplyResources(this._attributesDataGridView, "_attributesDataGridView");
            this._attributesDataGridView.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this._attributesDataGridView.Name = "_attributesDataGridView";
            this._attributesDataGridView.EditingControlShowing += new System.Windows.Forms.DataGridViewEditingControlShowingEventHandler(this.OnAttributesDataGridViewEditingControlShowing);
            // 
            // SourceTagColumn
            // 
            resources.ApplyResources(this.SourceTagColumn, "SourceTagColumn");
            this.SourceTagColumn.Name = "SourceTagColumn";
            // 
            // dataGridViewComboBoxColumn1
            // 
            resources.ApplyResources(this.dataGridViewComboBoxColumn1, "dataGridViewComboBoxColumn1");
            this.dataGridViewComboBoxColumn1.Name = "dataGridViewComboBoxColumn1";
            // 
            // dataGridViewComboBoxColumn2
            // 
            resources.ApplyResources(this.dataGridViewComboBoxColumn2, "dataGridViewComboBoxColumn2");
            this.dataGridViewComboBoxColumn2.Name = "dataGridViewComboBoxColumn2";
            // 
            // dataGridViewTextBoxColumn1
            // 
            resources.ApplyResources(this.dataGridViewTextBoxColumn1, "dataGridViewTextBoxColumn1");
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.ReadOnly = true;
            // 
            // DestinationTagColumn
            // 
            resources.ApplyResources(this.DestinationTagColumn, "DestinationTagColumn");
            this.DestinationTagColumn.Name = "DestinationTagColumn";
            this.DestinationTagColumn.ReadOnly = true;
            // 
            // CreateRebindingTemplateFromTagsForm
            // 
            this.AcceptButton = this._OKButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._cancelButton;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "CreateRebindingTemplateFromTagsForm";
            this.ShowInTaskbar = false;
            this.tableLayoutPanel1.ResumeLayout(false);
            this._destinationTagGroupBox.ResumeLayout(false);
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            this._sourceTagGroupBox.ResumeLayout(false);
            this.tableLayoutPanel3.ResumeLayout(false);
            this.tableLayoutPanel3.PerformLayout();
            this._bottomPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._attributesDataGridView)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.GroupBox _destinationTagGroupBox;
        private System.Windows.Forms.GroupBox _sourceTagGroupBox;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.TextBox _destinationTagTextBox;
        private System.Windows.Forms.Button _browseDestinationTagButton;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
        private System.Windows.Forms.TextBox _sourceTagTextBox;
        private System.Windows.Forms.Button _browseSourceTagButton;
        private System.Windows.Forms.Panel _bottomPanel;
        private System.Windows.Forms.Button _OKButton;
        private System.Windows.Forms.Button _cancelButton;
        private System.Windows.Forms.DataGridViewComboBoxColumn dataGridViewComboBoxColumn1;
        private System.Windows.Forms.DataGridViewComboBoxColumn dataGridViewComboBoxColumn2;
        private System.Windows.Forms.DataGridView _attributesDataGridView;
        private System.Windows.Forms.DataGridViewTextBoxColumn DestinationTagColumn;
        private System.Windows.Forms.DataGridViewComboBoxColumn SourceTagColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
    }
}
