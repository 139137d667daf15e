namespace Ralvatix.ObjectModel.OPCAEConnector.Design
{
    using Ralvatix.Clients.OPCAEClient.Design;
    using Ralvatix.Tools.Utilities;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    internal sealed class AddOPCTagsDialog : Form
    {
        private const string HelpTopicId = "opcae_select_sources";

        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.Button m_cancelButton;
        private System.Windows.Forms.Button m_OKButton;
        private System.Windows.Forms.Button m_helpButton;
        private System.Windows.Forms.Label m_bottomLabel;
        private SelectOPCTagsControl m_selectOPCTagsControl;

        private HelpProvider helpProvider1;

        #region Constructor management

        public AddOPCTagsDialog(System.Guid serverId, string serverName, string computer, string[] sources, string[] areas, bool isReadOnly)
        {
            InitializeComponent();

            m_selectOPCTagsControl.ServerInfo = new Ralvatix.Clients.OPCClient.OPCServerInfo(serverId, serverName, string.Empty);
            m_selectOPCTagsControl.ComputerName = computer;
                        
            m_selectOPCTagsControl.SetSelectedOPCItems(sources, areas);

            m_selectOPCTagsControl.OnInitialRefreshCompletedWithError += new System.EventHandler(
                (object sender, System.EventArgs e) =>
                {
                    this.DialogResult = DialogResult.Cancel;
                }
            );

            if (isReadOnly == true)
            {
                this.m_OKButton.Enabled = false;
                this.m_selectOPCTagsControl.Enabled = false;
            }

            HelpUtilities.InitHelpProvider(ref helpProvider1, this, HelpTopicId);
        }

        #endregion

        public System.Collections.Generic.IList<System.Collections.Generic.KeyValuePair<string, string>> GetSelectedSources()
        {
            return m_selectOPCTagsControl.GetSelectedSources();
        }

        #region Help

        private void OnHelpButton(object sender, System.EventArgs e)
        {
            HelpUtilities.ShowTopic(this, HelpTopicId);
        }

        #endregion

        #region Component Designer generated code

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(AddOPCTagsDialog));
            this.m_cancelButton = new Button();
            this.m_OKButton = new Button();
            this.m_helpButton = new Button();
            this.m_bottomLabel = new Label();
            this.helpProvider1 = new HelpProvider();
            this.m_selectOPCTagsControl = new SelectOPCTagsControl();
            this.SuspendLayout();
            // 
            // m_cancelButton
            // 
            this.m_cancelButton.AccessibleDescription = null;
            this.m_cancelButton.AccessibleName = null;
            resources.ApplyResources(this.m_cancelButton, "m_cancelButton");
            this.m_cancelButton.BackgroundImage = null;
            this.m_cancelButton.DialogResult = DialogResult.Cancel;
            this.m_cancelButton.Font = null;
            this.helpProvider1.SetHelpKeyword(this.m_cancelButton, null);
            this.helpProvider1.SetHelpNavigator(this.m_cancelButton, ((HelpNavigator)(resources.GetObject("m_cancelButton.HelpNavigator"))));
            this.helpProvider1.SetHelpString(this.m_cancelButton, null);
            this.m_cancelButton.Name = "m_cancelButton";
            this.helpProvider1.SetShowHelp(this.m_cancelButton, ((bool)(resources.GetObject("m_cancelButton.ShowHelp"))));
            this.m_cancelButton.UseVisualStyleBackColor = true;
            // 
            // m_OKButton
            // 
            this.m_OKButton.AccessibleDescription = null;
            this.m_OKButton.AccessibleName = null;
            resources.ApplyResources(this.m_OKButton, "m_OKButton");
            this.m_OKButton.BackgroundImage = null;
            this.m_OKButton.DialogResult = DialogResult.OK;
            this.m_OKButton.Font = null;
            this.helpProvider1.SetHelpKeyword(this.m_OKButton, null);
            this.helpProvider1.SetHelpNavigator(this.m_OKButton, ((HelpNavigator)(resources.GetObject("m_OKButton.HelpNavigator"))));
            this.helpProvider1.SetHelpString(this.m_OKButton, null);
            this.m_OKButton.Name = "m_OKButton";
            this.helpProvider1.SetShowHelp(this.m_OKButton, ((bool)(resources.GetObject("m_OKButton.ShowHelp"))));
            this.m_OKButton.UseVisualStyleBackColor = true;
            // 
            // m_helpButton
            // 
            this.m_helpButton.AccessibleDescription = null;
            this.m_helpButton.AccessibleName = null;
            resources.ApplyResources(this.m_helpButton, "m_helpButton");
            this.m_helpButton.BackgroundImage = null;
            this.m_helpButton.Font = null;
            this.helpProvider1.SetHelpKeyword(this.m_helpButton, null);
            this.helpProvider1.SetHelpNavigator(this.m_helpButton, ((HelpNavigator)(resources.GetObject("m_helpButton.HelpNavigator"))));
            this.helpProvider1.SetHelpString(this.m_helpButton, null);
            this.m_helpButton.Name = "m_helpButton";
            this.helpProvider1.SetShowHelp(this.m_helpButton, ((bool)(resources.GetObject("m_helpButton.ShowHelp"))));
            this.m_helpButton.UseVisualStyleBackColor = true;
            this.m_helpButton.Click += new System.EventHandler(this.OnHelpButton);

            // 
            // m_bottomLabel
            // 
            this.m_bottomLabel.AccessibleDescription = null;
            this.m_bottomLabel.AccessibleName = null;
            resources.ApplyResources(this.m_bottomLabel, "m_bottomLabel");
            this.m_bottomLabel.BorderStyle = BorderStyle.Fixed3D;
            this.m_bottomLabel.Font = null;
            this.helpProvider1.SetHelpKeyword(this.m_bottomLabel, null);
            this.helpProvider1.SetHelpNavigator(this.m_bottomLabel, ((HelpNavigator)(resources.GetObject("m_bottomLabel.HelpNavigator"))));
            this.helpProvider1.SetHelpString(this.m_bottomLabel, null);
            this.m_bottomLabel.Name = "m_bottomLabel";
            this.helpProvider1.SetShowHelp(this.m_bottomLabel, ((bool)(resources.GetObject("m_bottomLabel.ShowHelp"))));
            this.helpProvider1.HelpNamespace = null;
            // 
            // m_selectOPCTagsControl
            // 
            this.m_selectOPCTagsControl.AccessibleDescription = null;
            this.m_selectOPCTagsControl.AccessibleName = null;
            resources.ApplyResources(this.m_selectOPCTagsControl, "m_selectOPCTagsControl");
            this.m_selectOPCTagsControl.BackgroundImage = null;
            this.m_selectOPCTagsControl.Font = null;
            this.helpProvider1.SetHelpKeyword(this.m_selectOPCTagsControl, null);
            this.helpProvider1.SetHelpNavigator(this.m_selectOPCTagsControl, ((HelpNavigator)(resources.GetObject("m_selectOPCTagsControl.HelpNavigator"))));
            this.helpProvider1.SetHelpString(this.m_selectOPCTagsControl, null);
            this.m_selectOPCTagsControl.Name = "m_selectOPCTagsControl";
            this.helpProvider1.SetShowHelp(this.m_selectOPCTagsControl, ((bool)(resources.GetObject("m_selectOPCTagsControl.ShowHelp"))));
            // 
            // AddOPCTagsDialog
            // 
            this.AcceptButton = this.m_OKButton;
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.CancelButton = this.m_cancelButton;
            this.Controls.Add(this.m_selectOPCTagsControl);
            this.Controls.Add(this.m_bottomLabel);
            this.Controls.Add(this.m_helpButton);
            this.Controls.Add(this.m_OKButton);
            this.Controls.Add(this.m_cancelButton);
            this.Font = null;
            this.helpProvider1.SetHelpKeyword(this, null);
            this.helpProvider1.SetHelpNavigator(this, ((HelpNavigator)(resources.GetObject("$this.HelpNavigator"))));
            this.helpProvider1.SetHelpString(this, null);
            this.MinimizeBox = false;
            this.Name = "AddOPCTagsDialog";
            this.helpProvider1.SetShowHelp(this, ((bool)(resources.GetObject("$this.ShowHelp"))));
            this.ShowInTaskbar = false;
            this.SizeGripStyle = SizeGripStyle.Show;
            this.ResumeLayout(false);

        }
        #endregion
    }
}
