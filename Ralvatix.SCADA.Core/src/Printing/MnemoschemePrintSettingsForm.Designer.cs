using Ralvatix.SCADA.Core.Resources;
using System.ComponentModel;
using System.Resources;
using System.Windows.Forms;

namespace Ralvatix.SCADA.Core.Printing
{
	partial class MnemoschemePrintSettingsForm
	{
		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(MnemoschemePrintSettingsForm));
			this.m_cancrlButton = new Button();
			this.m_useBackGroundCheckBox = new CheckBox();
			this.m_okButton = new Button();
			this.m_printerLabel = new Label();
			this.m_printerTextBox = new TextBox();
			this.m_previewButton = new Button();
			this.m_setupPrinterButton = new Button();
			this.m_pageSetupButton = new Button();
			this.m_viewTextBox = new TextBox();
			this.m_viewLabel = new Label();
			this.m_helpButton = new Button();
			this.m_helpProvider = new HelpProvider();
			this.m_printFooterCheckBox = new CheckBox();
			base.SuspendLayout();
			resources.ApplyResources(this.m_cancrlButton, "m_cancrlButton");
			this.m_cancrlButton.DialogResult = DialogResult.Cancel;
			this.m_cancrlButton.Name = "m_cancrlButton";
			this.m_helpProvider.SetShowHelp(this.m_cancrlButton, (bool)resources.GetObject("m_cancrlButton.ShowHelp"));
			this.m_cancrlButton.UseVisualStyleBackColor = true;
			resources.ApplyResources(this.m_useBackGroundCheckBox, "m_useBackGroundCheckBox");
			this.m_useBackGroundCheckBox.Name = "m_useBackGroundCheckBox";
			this.m_helpProvider.SetShowHelp(this.m_useBackGroundCheckBox, (bool)resources.GetObject("m_useBackGroundCheckBox.ShowHelp"));
			this.m_useBackGroundCheckBox.UseVisualStyleBackColor = true;
			resources.ApplyResources(this.m_okButton, "m_okButton");
			this.m_okButton.DialogResult = DialogResult.OK;
			this.m_okButton.Name = "m_okButton";
			this.m_helpProvider.SetShowHelp(this.m_okButton, (bool)resources.GetObject("m_okButton.ShowHelp"));
			this.m_okButton.UseVisualStyleBackColor = true;
			this.m_okButton.Click += new System.EventHandler(this.PrintButton_Click);
			resources.ApplyResources(this.m_printerLabel, "m_printerLabel");
			this.m_printerLabel.Name = "m_printerLabel";
			this.m_helpProvider.SetShowHelp(this.m_printerLabel, (bool)resources.GetObject("m_printerLabel.ShowHelp"));
			resources.ApplyResources(this.m_printerTextBox, "m_printerTextBox");
			this.m_printerTextBox.Name = "m_printerTextBox";
			this.m_printerTextBox.ReadOnly = true;
			this.m_helpProvider.SetShowHelp(this.m_printerTextBox, (bool)resources.GetObject("m_printerTextBox.ShowHelp"));
			resources.ApplyResources(this.m_previewButton, "m_previewButton");
			this.m_previewButton.Name = "m_previewButton";
			this.m_helpProvider.SetShowHelp(this.m_previewButton, (bool)resources.GetObject("m_previewButton.ShowHelp"));
			this.m_previewButton.UseVisualStyleBackColor = true;
			this.m_previewButton.Click += new System.EventHandler(this.PreviewButton_Click);
			resources.ApplyResources(this.m_setupPrinterButton, "m_setupPrinterButton");
			this.m_setupPrinterButton.Name = "m_setupPrinterButton";
			this.m_helpProvider.SetShowHelp(this.m_setupPrinterButton, (bool)resources.GetObject("m_setupPrinterButton.ShowHelp"));
			this.m_setupPrinterButton.UseVisualStyleBackColor = true;
			this.m_setupPrinterButton.Click += new System.EventHandler(this.SetPrinterButton_Click);
			resources.ApplyResources(this.m_pageSetupButton, "m_pageSetupButton");
			this.m_pageSetupButton.Name = "m_pageSetupButton";
			this.m_helpProvider.SetShowHelp(this.m_pageSetupButton, (bool)resources.GetObject("m_pageSetupButton.ShowHelp"));
			this.m_pageSetupButton.UseVisualStyleBackColor = true;
			this.m_pageSetupButton.Click += new System.EventHandler(this.SetPageButton_Click);
			resources.ApplyResources(this.m_viewTextBox, "m_viewTextBox");
			this.m_viewTextBox.Name = "m_viewTextBox";
			this.m_viewTextBox.ReadOnly = true;
			this.m_helpProvider.SetShowHelp(this.m_viewTextBox, (bool)resources.GetObject("m_viewTextBox.ShowHelp"));
			resources.ApplyResources(this.m_viewLabel, "m_viewLabel");
			this.m_viewLabel.Name = "m_viewLabel";
			this.m_helpProvider.SetShowHelp(this.m_viewLabel, (bool)resources.GetObject("m_viewLabel.ShowHelp"));
			resources.ApplyResources(this.m_helpButton, "m_helpButton");
			this.m_helpButton.Name = "m_helpButton";
			this.m_helpProvider.SetShowHelp(this.m_helpButton, (bool)resources.GetObject("m_helpButton.ShowHelp"));
			this.m_helpButton.UseVisualStyleBackColor = true;
			this.m_helpButton.Click += new System.EventHandler(this.HelpButton_Click);
			resources.ApplyResources(this.m_printFooterCheckBox, "m_printFooterCheckBox");
			this.m_printFooterCheckBox.Name = "m_printFooterCheckBox";
			this.m_helpProvider.SetShowHelp(this.m_printFooterCheckBox, (bool)resources.GetObject("m_printFooterCheckBox.ShowHelp"));
			this.m_printFooterCheckBox.UseVisualStyleBackColor = true;
			base.AcceptButton = this.m_okButton;
			resources.ApplyResources(this, "$this");
			base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			base.CancelButton = this.m_cancrlButton;
			base.Controls.Add(this.m_printFooterCheckBox);
			base.Controls.Add(this.m_helpButton);
			base.Controls.Add(this.m_viewTextBox);
			base.Controls.Add(this.m_viewLabel);
			base.Controls.Add(this.m_pageSetupButton);
			base.Controls.Add(this.m_setupPrinterButton);
			base.Controls.Add(this.m_previewButton);
			base.Controls.Add(this.m_printerTextBox);
			base.Controls.Add(this.m_printerLabel);
			base.Controls.Add(this.m_okButton);
			base.Controls.Add(this.m_useBackGroundCheckBox);
			base.Controls.Add(this.m_cancrlButton);
			base.FormBorderStyle = FormBorderStyle.FixedDialog;
			base.MaximizeBox = false;
			base.MinimizeBox = false;
			base.Name = "MnemoschemePrintSettingsForm";
			this.m_helpProvider.SetShowHelp(this, (bool)resources.GetObject("$this.ShowHelp"));
			base.ShowInTaskbar = false;
			base.SizeGripStyle = SizeGripStyle.Show;
			base.ResumeLayout(false);
			base.PerformLayout();
		}
	}
}
