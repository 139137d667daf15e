using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Ralvatix.Tools.UIBlocks
{
	public partial class InputValuesForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button m_cancelButton;
		private System.Windows.Forms.Button m_OKButton;
		private System.Windows.Forms.DataGridView m_dataGridView;
		private System.Windows.Forms.BindingSource m_nameValueAdapterBindingSource;
		private System.Windows.Forms.DataGridViewTextBoxColumn m_nameColumn;
		private System.Windows.Forms.DataGridViewTextBoxColumn m_valueColumn;

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InputValuesForm));
			this.m_cancelButton = new System.Windows.Forms.Button();
			this.m_OKButton = new System.Windows.Forms.Button();
			this.m_dataGridView = new System.Windows.Forms.DataGridView();
			this.m_nameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.m_valueColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.m_nameValueAdapterBindingSource = new System.Windows.Forms.BindingSource(this.components);
			((System.ComponentModel.ISupportInitialize)(this.m_dataGridView)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_nameValueAdapterBindingSource)).BeginInit();
			this.SuspendLayout();
			//
			// m_cancelButton
			//
			resources.ApplyResources(this.m_cancelButton, "m_cancelButton");
			this.m_cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.m_cancelButton.Name = "m_cancelButton";
			this.m_cancelButton.UseVisualStyleBackColor = true;
			//
			// m_OKButton
			//
			resources.ApplyResources(this.m_OKButton, "m_OKButton");
			this.m_OKButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.m_OKButton.Name = "m_OKButton";
			this.m_OKButton.UseVisualStyleBackColor = true;
			//
			// m_dataGridView
			//
			this.m_dataGridView.AllowUserToAddRows = false;
			this.m_dataGridView.AllowUserToDeleteRows = false;
			resources.ApplyResources(this.m_dataGridView, "m_dataGridView");
			this.m_dataGridView.AutoGenerateColumns = false;
			this.m_dataGridView.BackgroundColor = System.Drawing.SystemColors.Window;
			this.m_dataGridView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.m_dataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.m_dataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
			this.m_nameColumn,
			this.m_valueColumn});
			this.m_dataGridView.DataSource = this.m_nameValueAdapterBindingSource;
			this.m_dataGridView.Name = "m_dataGridView";
			//
			// m_nameColumn
			//
			this.m_nameColumn.DataPropertyName = "Name";
			resources.ApplyResources(this.m_nameColumn, "m_nameColumn");
			this.m_nameColumn.Name = "m_nameColumn";
			this.m_nameColumn.ReadOnly = true;
			//
			// m_valueColumn
			//
			this.m_valueColumn.DataPropertyName = "Value";
			resources.ApplyResources(this.m_valueColumn, "m_valueColumn");
			this.m_valueColumn.Name = "m_valueColumn";
			//
			// m_nameValueAdapterBindingSource
			//
			this.m_nameValueAdapterBindingSource.DataSource = typeof(NameValueAdapter);
			//
			// InputValuesForm
			//
			this.AcceptButton = this.m_OKButton;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.m_cancelButton;
			this.Controls.Add(this.m_dataGridView);
			this.Controls.Add(this.m_OKButton);
			this.Controls.Add(this.m_cancelButton);
			this.MinimizeBox = false;
			this.Name = "InputValuesForm";
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
			((System.ComponentModel.ISupportInitialize)(this.m_dataGridView)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_nameValueAdapterBindingSource)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
	}
}
