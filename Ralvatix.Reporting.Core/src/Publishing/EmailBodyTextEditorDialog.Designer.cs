namespace Ralvatix.Reporting.Core.Publishing
{
    partial class EmailBodyTextEditorDialog
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EmailBodyTextEditorDialog));
            this.m_OKButton = new System.Windows.Forms.Button();
            this.m_cancelButton = new System.Windows.Forms.Button();
            this.m_textEditorControl = new Ralvatix.Tools.UIBlocks.TextEditorControl();
            this.m_helpButton = new System.Windows.Forms.Button();
            this.m_helpProvider = new System.Windows.Forms.HelpProvider();
            this.SuspendLayout();
            // 
            // m_OKButton
            // 
            resources.ApplyResources(this.m_OKButton, "m_OKButton");
            this.m_OKButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.m_helpProvider.SetHelpNavigator(this.m_OKButton, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_OKButton.HelpNavigator"))));
            this.m_OKButton.Name = "m_OKButton";
            this.m_helpProvider.SetShowHelp(this.m_OKButton, ((bool)(resources.GetObject("m_OKButton.ShowHelp"))));
            this.m_OKButton.UseVisualStyleBackColor = true;
            this.m_OKButton.Click += new System.EventHandler(this.m_OKButton_Click);
            // 
            // m_cancelButton
            // 
            resources.ApplyResources(this.m_cancelButton, "m_cancelButton");
            this.m_cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_helpProvider.SetHelpNavigator(this.m_cancelButton, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_cancelButton.HelpNavigator"))));
            this.m_cancelButton.Name = "m_cancelButton";
            this.m_helpProvider.SetShowHelp(this.m_cancelButton, ((bool)(resources.GetObject("m_cancelButton.ShowHelp"))));
            this.m_cancelButton.UseVisualStyleBackColor = true;
            this.m_cancelButton.Click += new System.EventHandler(this.m_cancelButton_Click);
            // 
            // m_textEditorControl
            // 
            resources.ApplyResources(this.m_textEditorControl, "m_textEditorControl");
            this.m_textEditorControl.FontSupport = false;
            this.m_helpProvider.SetHelpNavigator(this.m_textEditorControl, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_textEditorControl.HelpNavigator"))));
            ((System.Windows.Forms.Control)(this.m_textEditorControl)).Name = "m_textEditorControl";
            this.m_textEditorControl.ReadOnly = false;
            this.m_helpProvider.SetShowHelp(this.m_textEditorControl, ((bool)(resources.GetObject("m_textEditorControl.ShowHelp"))));
            this.m_textEditorControl.TextBody = "";
            this.m_textEditorControl.TextBodyFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.m_textEditorControl.UrlSupport = true;
            // 
            // m_helpButton
            // 
            resources.ApplyResources(this.m_helpButton, "m_helpButton");
            this.m_helpProvider.SetHelpNavigator(this.m_helpButton, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_helpButton.HelpNavigator"))));
            this.m_helpButton.Name = "m_helpButton";
            this.m_helpProvider.SetShowHelp(this.m_helpButton, ((bool)(resources.GetObject("m_helpButton.ShowHelp"))));
            this.m_helpButton.UseVisualStyleBackColor = true;
            this.m_helpButton.Click += new System.EventHandler(this.m_helpButton_Click);
            // 
            // EmailBodyTextEditorDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.m_cancelButton;
            this.Controls.Add(this.m_helpButton);
            this.Controls.Add(this.m_OKButton);
            this.Controls.Add(this.m_cancelButton);
            this.Controls.Add(this.m_textEditorControl);
            this.DoubleBuffered = true;
            this.m_helpProvider.SetHelpNavigator(this, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("$this.HelpNavigator"))));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EmailBodyTextEditorDialog";
            this.m_helpProvider.SetShowHelp(this, ((bool)(resources.GetObject("$this.ShowHelp"))));
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);

        }

        #endregion

        private Ralvatix.Tools.UIBlocks.TextEditorControl m_textEditorControl;
        private System.Windows.Forms.Button m_OKButton;
        private System.Windows.Forms.Button m_cancelButton;
        private System.Windows.Forms.Button m_helpButton;
        private System.Windows.Forms.HelpProvider m_helpProvider;
    }
}
