using System.Windows.Forms;

namespace Ralvatix.Tools.UIBlocks
{
	/// <summary>
	/// Summary description for CollisionNamesDialog.
	/// </summary>
	public partial class CollisionNamesDialog : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button m_cancelButton;
		private System.Windows.Forms.Label m_bottomLabel;

		private System.Windows.Forms.Button m_OKButton;
		private System.Windows.Forms.DataGridView m_dataGridView;

		private System.Windows.Forms.ErrorProvider m_errorProvider;
		private System.Windows.Forms.Label m_label;
		private System.Windows.Forms.DataGridViewTextBoxColumn m_oldName;
		private System.Windows.Forms.DataGridViewTextBoxColumn m_newName;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CollisionNamesDialog));
			this.m_cancelButton = new System.Windows.Forms.Button();
			this.m_bottomLabel = new System.Windows.Forms.Label();
			this.m_OKButton = new System.Windows.Forms.Button();
			this.m_dataGridView = new System.Windows.Forms.DataGridView();
			this.m_oldName = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.m_newName = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.m_errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
			this.m_label = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.m_dataGridView)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_errorProvider)).BeginInit();
			this.SuspendLayout();
			//
			// m_cancelButton
			//
			resources.ApplyResources(this.m_cancelButton, "m_cancelButton");
			this.m_cancelButton.Cursor = System.Windows.Forms.Cursors.Default;
			this.m_cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.m_cancelButton.Name = "m_cancelButton";
			this.m_cancelButton.UseVisualStyleBackColor = true;
			//
			// m_bottomLabel
			//
			resources.ApplyResources(this.m_bottomLabel, "m_bottomLabel");
			this.m_bottomLabel.Name = "m_bottomLabel";
			//
			// m_OKButton
			//
			resources.ApplyResources(this.m_OKButton, "m_OKButton");
			this.m_OKButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.m_OKButton.Name = "m_OKButton";
			//
			// m_dataGridView
			//
			resources.ApplyResources(this.m_dataGridView, "m_dataGridView");
			this.m_dataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
			this.m_oldName,
			this.m_newName});
			this.m_dataGridView.AllowUserToAddRows = false;
			this.m_dataGridView.Name = "m_dataGridView";
			this.m_dataGridView.VirtualMode = true;
			this.m_dataGridView.CellValueNeeded += new System.Windows.Forms.DataGridViewCellValueEventHandler(this.OnCellValueNeeded);
			this.m_dataGridView.CellValidating += new System.Windows.Forms.DataGridViewCellValidatingEventHandler(this.OnCellValidating);
			this.m_dataGridView.CellValuePushed += new System.Windows.Forms.DataGridViewCellValueEventHandler(this.OnCellValuePushed);
			//
			// m_oldName
			//
			resources.ApplyResources(this.m_oldName, "m_oldName");
			this.m_oldName.Name = "m_oldName";
			//
			// m_newName
			//
			resources.ApplyResources(this.m_newName, "m_newName");
			this.m_newName.Name = "m_newName";
			//
			// m_errorProvider
			//
			this.m_errorProvider.ContainerControl = this;
			resources.ApplyResources(this.m_errorProvider, "m_errorProvider");
			//
			// m_label
			//
			resources.ApplyResources(this.m_label, "m_label");
			this.m_label.Name = "m_label";
			//
			// CollisionNamesDialog
			//
			this.AcceptButton = this.m_OKButton;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.m_cancelButton;
			this.Controls.Add(this.m_label);
			this.Controls.Add(this.m_dataGridView);
			this.Controls.Add(this.m_OKButton);
			this.Controls.Add(this.m_cancelButton);
			this.Controls.Add(this.m_bottomLabel);
			this.Name = "CollisionNamesDialog";
			((System.ComponentModel.ISupportInitialize)(this.m_dataGridView)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_errorProvider)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
	}
}
