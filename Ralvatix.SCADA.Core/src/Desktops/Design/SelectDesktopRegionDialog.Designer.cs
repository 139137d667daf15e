namespace Ralvatix.SCADA.Core.Desktops.Design
{
	using System.ComponentModel;
	using System.Windows.Forms;

	partial class SelectDesktopRegionDialog
	{
		private IContainer components;
		private Button m_cancelButton;
		private Button m_OKButton;
		private Label m_bottomLabel;
		private System.Windows.Forms.Panel m_panel;
		private HelpProvider helpProvider1;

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

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectDesktopRegionDialog));
			this.m_cancelButton = new System.Windows.Forms.Button();
			this.m_OKButton = new System.Windows.Forms.Button();
			this.m_bottomLabel = new System.Windows.Forms.Label();
			this.m_panel = new System.Windows.Forms.Panel();
			this.helpProvider1 = new System.Windows.Forms.HelpProvider();
			this.SuspendLayout();
			// 
			// m_cancelButton
			// 
			this.m_cancelButton.AccessibleDescription = null;
			this.m_cancelButton.AccessibleName = null;
			resources.ApplyResources(this.m_cancelButton, "m_cancelButton");
			this.m_cancelButton.BackgroundImage = null;
			this.m_cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.m_cancelButton.Font = null;
			this.helpProvider1.SetHelpKeyword(this.m_cancelButton, null);
			this.helpProvider1.SetHelpNavigator(this.m_cancelButton, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_cancelButton.HelpNavigator"))));
			this.helpProvider1.SetHelpString(this.m_cancelButton, null);
			this.m_cancelButton.Name = "m_cancelButton";
			this.m_cancelButton.UseVisualStyleBackColor = true;
			// 
			// m_OKButton
			// 
			this.m_OKButton.AccessibleDescription = null;
			this.m_OKButton.AccessibleName = null;
			resources.ApplyResources(this.m_OKButton, "m_OKButton");
			this.m_OKButton.BackgroundImage = null;
			this.m_OKButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.m_OKButton.Font = null;
			this.helpProvider1.SetHelpKeyword(this.m_OKButton, null);
			this.helpProvider1.SetHelpNavigator(this.m_OKButton, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_OKButton.HelpNavigator"))));
			this.helpProvider1.SetHelpString(this.m_OKButton, null);
			this.m_OKButton.Name = "m_OKButton";
			this.m_OKButton.UseVisualStyleBackColor = true;
			// 
			// m_bottomLabel
			// 
			this.m_bottomLabel.AccessibleDescription = null;
			this.m_bottomLabel.AccessibleName = null;
			resources.ApplyResources(this.m_bottomLabel, "m_bottomLabel");
			this.m_bottomLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.m_bottomLabel.Font = null;
			this.helpProvider1.SetHelpKeyword(this.m_bottomLabel, null);
			this.helpProvider1.SetHelpNavigator(this.m_bottomLabel, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_bottomLabel.HelpNavigator"))));
			this.helpProvider1.SetHelpString(this.m_bottomLabel, null);
			this.m_bottomLabel.Name = "m_bottomLabel";
			// 
			// m_panel
			// 
			this.m_panel.AccessibleDescription = null;
			this.m_panel.AccessibleName = null;
			resources.ApplyResources(this.m_panel, "m_panel");
			this.m_panel.BackgroundImage = null;
			this.m_panel.Font = null;
			this.helpProvider1.SetHelpKeyword(this.m_panel, null);
			this.helpProvider1.SetHelpNavigator(this.m_panel, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_panel.HelpNavigator"))));
			this.helpProvider1.SetHelpString(this.m_panel, null);
			this.m_panel.Name = "m_panel";
			// 
			// helpProvider1
			// 
			this.helpProvider1.HelpNamespace = null;
			// 
			// SelectDesktopRegionDialog
			// 
			this.AcceptButton = this.m_OKButton;
			this.AccessibleDescription = null;
			this.AccessibleName = null;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackgroundImage = null;
			this.CancelButton = this.m_cancelButton;
			this.Controls.Add(this.m_panel);
			this.Controls.Add(this.m_bottomLabel);
			this.Controls.Add(this.m_OKButton);
			this.Controls.Add(this.m_cancelButton);
			this.Font = null;
			this.helpProvider1.SetHelpKeyword(this, null);
			this.helpProvider1.SetHelpNavigator(this, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("$this.HelpNavigator"))));
			this.helpProvider1.SetHelpString(this, null);
			this.MinimizeBox = false;
			this.Name = "SelectDesktopRegionDialog";
			this.helpProvider1.SetShowHelp(this, ((bool)(resources.GetObject("$this.ShowHelp"))));
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
			this.ResumeLayout(false);

		}

		#endregion
	}
}
