/*
 * Asks what to do with the pens when a settings group is removed: remove them, or move them to the
 * default group, which is selected at first. The OK button only closes the form and sets no
 * DialogResult, and the caller then reads IsPenRemove.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.HistoricalService.Design
{
    /// <summary>
	/// Dialog for choosing of action during group removing
	/// </summary>
	[ToolboxItem(false)]
	public class RemoveSettingsGroupDialogBox : Form
	{
		private const string HelpTopicId = "HistorySettingsGroupEditing";

		private IContainer components;
		private GroupBox groupBox1;
		private RadioButton m_rbRemovePens;
		private RadioButton m_rbSetDefaultGroup;
		private Button m_btnOk;
		private Label label1;
		private HelpProvider helpProvider1;

		public RemoveSettingsGroupDialogBox()
		{
			InitializeComponent();
			HelpUtilities.InitHelpProvider(ref this.helpProvider1, this, HelpTopicId);
		}

		/// <summary>
		/// Checks if pens will be removed
		/// </summary>
		public bool IsPenRemove
		{
			// True only when the remove-pens option is checked, so it stays false unless the user
			// changes the default choice.
			get { return m_rbRemovePens.Checked;}
		}

		private void m_btnOk_Click(object sender, EventArgs e)
		{
			// Closing through this handler leaves DialogResult unset, so callers should rely on
			// IsPenRemove and not on the result.
			this.Close();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(RemoveSettingsGroupDialogBox));
			this.groupBox1 = new GroupBox();
			this.label1 = new Label();
			this.m_rbRemovePens = new RadioButton();
			this.m_rbSetDefaultGroup = new RadioButton();
			this.m_btnOk = new Button();
			this.helpProvider1 = new HelpProvider();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBox1
			// 
			resources.ApplyResources(this.groupBox1, "groupBox1");
			this.groupBox1.Controls.Add(this.label1);
			this.groupBox1.Controls.Add(this.m_rbRemovePens);
			this.groupBox1.Controls.Add(this.m_rbSetDefaultGroup);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.TabStop = false;
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// m_rbRemovePens
			// 
			resources.ApplyResources(this.m_rbRemovePens, "m_rbRemovePens");
			this.m_rbRemovePens.Name = "m_rbRemovePens";
			this.m_rbRemovePens.UseVisualStyleBackColor = true;
			// 
			// m_rbSetDefaultGroup
			// 
			resources.ApplyResources(this.m_rbSetDefaultGroup, "m_rbSetDefaultGroup");
			this.m_rbSetDefaultGroup.Checked = true;
			this.m_rbSetDefaultGroup.Name = "m_rbSetDefaultGroup";
			this.m_rbSetDefaultGroup.TabStop = true;
			this.m_rbSetDefaultGroup.UseVisualStyleBackColor = true;
			// 
			// m_btnOk
			// 
			resources.ApplyResources(this.m_btnOk, "m_btnOk");
			this.m_btnOk.Name = "m_btnOk";
			this.m_btnOk.UseVisualStyleBackColor = true;
			this.m_btnOk.Click += new EventHandler(this.m_btnOk_Click);
			// 
			// RemoveSettingsGroupDialogBox
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.ControlBox = false;
			this.Controls.Add(this.m_btnOk);
			this.Controls.Add(this.groupBox1);
			this.FormBorderStyle = FormBorderStyle.FixedSingle;
			this.helpProvider1.SetHelpNavigator(this, (HelpNavigator)resources.GetObject("$this.HelpNavigator"));
			this.MinimizeBox = false;
			this.Name = "RemoveSettingsGroupDialogBox";
			this.helpProvider1.SetShowHelp(this, (bool)resources.GetObject("$this.ShowHelp"));
			this.ShowIcon = false;
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.ResumeLayout(false);
		}
	}
}
