using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;
using Ralvatix.Tools.Security.Design.State;
using Ralvatix.Tools.Resources;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.Logging;
using TD.SandBar;

namespace Ralvatix.Tools.Security.Design
{
	partial class ImportExportSecurityCollectionEditor
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private IContainer components = null;

        private TD.SandBar.ToolBar m_toolBar;
        private ButtonItem m_tbtnAdd;
        private ButtonItem m_tbtnRemove;
        private ButtonItem m_tbtnEdit;
        private ImageList m_imageList;
        private Button m_btnLoad;
        private Button m_btnSave;
        private GroupBox groupBox1;
        private GroupBox groupBox2;
        private RadioButton MergeWithReplaceRadioBtn;
        private RadioButton MergeWithoutReplaceRadioBtn;
        private RadioButton MergeAllRadioBtn;
        private RadioButton ReplaceAllRadioBtn;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ImportExportSecurityCollectionEditor));
			this.m_tbtnAdd = new TD.SandBar.ButtonItem();
			this.m_tbtnRemove = new TD.SandBar.ButtonItem();
			this.m_tbtnEdit = new TD.SandBar.ButtonItem();
			this.m_imageList = new System.Windows.Forms.ImageList(this.components);
			this.m_btnLoad = new System.Windows.Forms.Button();
			this.m_btnSave = new System.Windows.Forms.Button();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.ReplaceAllRadioBtn = new System.Windows.Forms.RadioButton();
			this.MergeWithReplaceRadioBtn = new System.Windows.Forms.RadioButton();
			this.MergeWithoutReplaceRadioBtn = new System.Windows.Forms.RadioButton();
			this.MergeAllRadioBtn = new System.Windows.Forms.RadioButton();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.groupBox1.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_tbtnAdd
			// 
			resources.ApplyResources(this.m_tbtnAdd, "m_tbtnAdd");
			// 
			// m_tbtnRemove
			// 
			resources.ApplyResources(this.m_tbtnRemove, "m_tbtnRemove");
			// 
			// m_tbtnEdit
			// 
			resources.ApplyResources(this.m_tbtnEdit, "m_tbtnEdit");
			// 
			// m_imageList
			// 
			this.m_imageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
			resources.ApplyResources(this.m_imageList, "m_imageList");
			this.m_imageList.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// m_btnLoad
			// 
			this.m_btnLoad.AccessibleDescription = null;
			this.m_btnLoad.AccessibleName = null;
			resources.ApplyResources(this.m_btnLoad, "m_btnLoad");
			this.m_btnLoad.BackgroundImage = null;
			this.m_btnLoad.Font = null;
			this.m_btnLoad.Name = "m_btnLoad";
			this.m_btnLoad.UseVisualStyleBackColor = true;
			this.m_btnLoad.Click += new System.EventHandler(this.OnClickBtnLoad);
			// 
			// m_btnSave
			// 
			this.m_btnSave.AccessibleDescription = null;
			this.m_btnSave.AccessibleName = null;
			resources.ApplyResources(this.m_btnSave, "m_btnSave");
			this.m_btnSave.BackgroundImage = null;
			this.m_btnSave.Font = null;
			this.m_btnSave.Name = "m_btnSave";
			this.m_btnSave.UseVisualStyleBackColor = true;
			this.m_btnSave.Click += new System.EventHandler(this.OnClickBtnSave);
			// 
			// groupBox1
			// 
			this.groupBox1.AccessibleDescription = null;
			this.groupBox1.AccessibleName = null;
			resources.ApplyResources(this.groupBox1, "groupBox1");
			this.groupBox1.BackgroundImage = null;
			this.groupBox1.Controls.Add(this.m_btnLoad);
			this.groupBox1.Controls.Add(this.ReplaceAllRadioBtn);
			this.groupBox1.Controls.Add(this.MergeWithReplaceRadioBtn);
			this.groupBox1.Controls.Add(this.MergeWithoutReplaceRadioBtn);
			this.groupBox1.Controls.Add(this.MergeAllRadioBtn);
			this.groupBox1.Font = null;
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.TabStop = false;
			// 
			// ReplaceAllRadioBtn
			// 
			this.ReplaceAllRadioBtn.AccessibleDescription = null;
			this.ReplaceAllRadioBtn.AccessibleName = null;
			resources.ApplyResources(this.ReplaceAllRadioBtn, "ReplaceAllRadioBtn");
			this.ReplaceAllRadioBtn.BackgroundImage = null;
			this.ReplaceAllRadioBtn.Checked = true;
			this.ReplaceAllRadioBtn.Font = null;
			this.ReplaceAllRadioBtn.Name = "ReplaceAllRadioBtn";
			this.ReplaceAllRadioBtn.TabStop = true;
			this.ReplaceAllRadioBtn.UseVisualStyleBackColor = true;
			// 
			// MergeWithReplaceRadioBtn
			// 
			this.MergeWithReplaceRadioBtn.AccessibleDescription = null;
			this.MergeWithReplaceRadioBtn.AccessibleName = null;
			resources.ApplyResources(this.MergeWithReplaceRadioBtn, "MergeWithReplaceRadioBtn");
			this.MergeWithReplaceRadioBtn.BackgroundImage = null;
			this.MergeWithReplaceRadioBtn.Font = null;
			this.MergeWithReplaceRadioBtn.Name = "MergeWithReplaceRadioBtn";
			this.MergeWithReplaceRadioBtn.TabStop = true;
			this.MergeWithReplaceRadioBtn.UseVisualStyleBackColor = true;
			// 
			// MergeWithoutReplaceRadioBtn
			// 
			this.MergeWithoutReplaceRadioBtn.AccessibleDescription = null;
			this.MergeWithoutReplaceRadioBtn.AccessibleName = null;
			resources.ApplyResources(this.MergeWithoutReplaceRadioBtn, "MergeWithoutReplaceRadioBtn");
			this.MergeWithoutReplaceRadioBtn.BackgroundImage = null;
			this.MergeWithoutReplaceRadioBtn.Font = null;
			this.MergeWithoutReplaceRadioBtn.Name = "MergeWithoutReplaceRadioBtn";
			this.MergeWithoutReplaceRadioBtn.TabStop = true;
			this.MergeWithoutReplaceRadioBtn.UseVisualStyleBackColor = true;
			// 
			// MergeAllRadioBtn
			// 
			this.MergeAllRadioBtn.AccessibleDescription = null;
			this.MergeAllRadioBtn.AccessibleName = null;
			resources.ApplyResources(this.MergeAllRadioBtn, "MergeAllRadioBtn");
			this.MergeAllRadioBtn.BackgroundImage = null;
			this.MergeAllRadioBtn.Font = null;
			this.MergeAllRadioBtn.Name = "MergeAllRadioBtn";
			this.MergeAllRadioBtn.TabStop = true;
			this.MergeAllRadioBtn.UseVisualStyleBackColor = true;
			// 
			// groupBox2
			// 
			this.groupBox2.AccessibleDescription = null;
			this.groupBox2.AccessibleName = null;
			resources.ApplyResources(this.groupBox2, "groupBox2");
			this.groupBox2.BackgroundImage = null;
			this.groupBox2.Controls.Add(this.m_btnSave);
			this.groupBox2.Font = null;
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.TabStop = false;
			// 
			// ImportExportSecurityCollectionEditor
			// 
			this.AccessibleDescription = null;
			this.AccessibleName = null;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackgroundImage = null;
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.groupBox2);
			this.Font = null;
			this.Name = "ImportExportSecurityCollectionEditor";
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.groupBox2.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#endregion
	}
}
