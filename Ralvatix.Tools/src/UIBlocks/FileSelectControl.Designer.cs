using System.Windows.Forms;

namespace Ralvatix.Tools.UIBlocks
{
	partial class FileSelectControl
	{
		/// <summary> 
		/// Обязательная переменная конструктора.
		/// </summary>
		private System.ComponentModel.IContainer components;

		private System.Windows.Forms.GroupBox m_gbGeneral;
		private System.Windows.Forms.TextBox m_tbAbsolutePath;
		private System.Windows.Forms.Label labelAbsolutePath;
		private System.Windows.Forms.TextBox m_tbFilePath;
		private System.Windows.Forms.Label labelAbsOrRelPathTo;
		private System.Windows.Forms.Button m_fileSelect;

		#region Component Designer generated code
		/// <summary> 
		/// Требуемый метод для поддержки конструктора — не изменяйте 
		/// содержимое этого метода с помощью редактора кода.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FileSelectControl));
			this.m_gbGeneral = new System.Windows.Forms.GroupBox();
			this.m_tbAbsolutePath = new System.Windows.Forms.TextBox();
			this.labelAbsolutePath = new System.Windows.Forms.Label();
			this.m_tbFilePath = new System.Windows.Forms.TextBox();
			this.labelAbsOrRelPathTo = new System.Windows.Forms.Label();
			this.m_fileSelect = new System.Windows.Forms.Button();
			this.m_gbGeneral.SuspendLayout();
			this.SuspendLayout();
			//
			// m_gbGeneral
			//
			resources.ApplyResources(this.m_gbGeneral, "m_gbGeneral");
			this.m_gbGeneral.Controls.Add(this.m_tbAbsolutePath);
			this.m_gbGeneral.Controls.Add(this.labelAbsolutePath);
			this.m_gbGeneral.Controls.Add(this.m_tbFilePath);
			this.m_gbGeneral.Controls.Add(this.labelAbsOrRelPathTo);
			this.m_gbGeneral.Controls.Add(this.m_fileSelect);
			this.m_gbGeneral.Name = "m_gbGeneral";
			this.m_gbGeneral.TabStop = false;
			//
			// m_tbAbsolutePath
			//
			resources.ApplyResources(this.m_tbAbsolutePath, "m_tbAbsolutePath");
			this.m_tbAbsolutePath.Name = "m_tbAbsolutePath";
			this.m_tbAbsolutePath.ReadOnly = true;
			//
			// labelAbsolutePath
			//
			resources.ApplyResources(this.labelAbsolutePath, "labelAbsolutePath");
			this.labelAbsolutePath.Name = "labelAbsolutePath";
			//
			// m_tbFilePath
			//
			resources.ApplyResources(this.m_tbFilePath, "m_tbFilePath");
			this.m_tbFilePath.Name = "m_tbFilePath";
			//
			// labelAbsOrRelPathTo
			//
			resources.ApplyResources(this.labelAbsOrRelPathTo, "labelAbsOrRelPathTo");
			this.labelAbsOrRelPathTo.Name = "labelAbsOrRelPathTo";
			//
			// m_fileSelect
			//
			resources.ApplyResources(this.m_fileSelect, "m_fileSelect");
			this.m_fileSelect.Name = "m_fileSelect";
			//
			// FileSelectControl
			//
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.m_gbGeneral);
			this.Name = "FileSelectControl";
			this.m_gbGeneral.ResumeLayout(false);
			this.m_gbGeneral.PerformLayout();
			this.ResumeLayout(false);
		}
		#endregion
	}
}
