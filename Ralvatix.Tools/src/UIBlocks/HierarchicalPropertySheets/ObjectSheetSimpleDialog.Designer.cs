using System.ComponentModel;
using System.Windows.Forms;

namespace Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets {
	partial class ObjectSheetSimpleDialog {
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private IContainer components = null;

		private Button m_btnHelp;
		private Button m_btnCancel;
		private Button m_btnOk;
		private Label label1;
		private Panel m_panel;

		/// <summary>
		/// Required method for Designer support.
		/// </summary>
		private void InitializeComponent() {
			ComponentResourceManager resources = new ComponentResourceManager(typeof(ObjectSheetSimpleDialog));
			this.m_btnHelp = new Button();
			this.m_btnCancel = new Button();
			this.m_btnOk = new Button();
			this.label1 = new Label();
			this.m_panel = new Panel();
			this.SuspendLayout();
			// 
			// m_btnHelp
			// 
			resources.ApplyResources(this.m_btnHelp, "m_btnHelp");
			this.m_btnHelp.Name = "m_btnHelp";
			this.m_btnHelp.UseVisualStyleBackColor = true;
			this.m_btnHelp.Click += new System.EventHandler(this.m_btnHelp_Click);
			// 
			// m_btnCancel
			// 
			resources.ApplyResources(this.m_btnCancel, "m_btnCancel");
			this.m_btnCancel.DialogResult = DialogResult.Cancel;
			this.m_btnCancel.Name = "m_btnCancel";
			this.m_btnCancel.UseVisualStyleBackColor = true;
			this.m_btnCancel.Click += new System.EventHandler(this.m_btnCancel_Click);
			// 
			// m_btnOk
			// 
			resources.ApplyResources(this.m_btnOk, "m_btnOk");
			this.m_btnOk.DialogResult = DialogResult.OK;
			this.m_btnOk.Name = "m_btnOk";
			this.m_btnOk.UseVisualStyleBackColor = true;
			this.m_btnOk.Click += new System.EventHandler(this.m_btnOk_Click);
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.BorderStyle = BorderStyle.Fixed3D;
			this.label1.Name = "label1";
			// 
			// m_panel
			// 
			resources.ApplyResources(this.m_panel, "m_panel");
			this.m_panel.Name = "m_panel";
			// 
			// ObjectSheetSimpleDialog
			// 
			this.AcceptButton = this.m_btnOk;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.CancelButton = this.m_btnCancel;
			this.Controls.Add(this.m_panel);
			this.Controls.Add(this.m_btnHelp);
			this.Controls.Add(this.m_btnCancel);
			this.Controls.Add(this.m_btnOk);
			this.Controls.Add(this.label1);
			this.MinimizeBox = false;
			this.Name = "ObjectSheetSimpleDialog";
			this.ShowInTaskbar = false;
			this.ResumeLayout(false);
		}
	}
}
