/*
 * Collects the settings for a new subscription in a modal form and keeps the form open on OK until
 * the name is non-empty and not already used in the parent collection. The embedded settings
 * control holds every edited value. The constructors seed it from a subscription and optionally a
 * name, and the public properties read the result back from it for the caller. The OK button's OK
 * result closes the form unless the click handler resets DialogResult to None. One help topic id
 * drives both F1 help and the Help button.
 */
#region Using directives
using System;
using System.Data;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.Generic;

using Ralvatix.Tools;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.Alarms;
using Ralvatix.Clients.OPCAEClient.AEAPI;
using Ralvatix.Clients.OPCClient;
using Ralvatix.Clients.OPCAEClient;
using Ralvatix.ObjectModel.OPCAEConnector.Resources;
#endregion

namespace Ralvatix.ObjectModel.OPCAEConnector.Design
{
    /// <summary>
    /// Displays a dialog which prompts the user to specify the
    /// parameters needed to create a new subscription.
    /// </summary>
    internal sealed class AddSubscriptionDialog : Form
    {
        #region Constructors, Destructors, and Helper Methods
        /// <summary>
        /// Initializes the dialog.
        /// </summary>
        public AddSubscriptionDialog(INamedItemCollection parentNames, OPCAESubscription subscription)
        {
            // parentNames is checked first because the OK handler looks up each entered name in
            // it.
            Constraints.CheckNotNull(parentNames, "parentNames");

            // InitializeComponent must run before m_settings is used, since it creates the
            // settings control that the next lines fill.
            InitializeComponent();
            m_parentNames = parentNames;
            // The settings control is seeded from the given subscription, and every value the
            // public properties return comes from it.
            m_settings.Initialize(subscription);
            // HelpTopicId is the same constant OnHelpButton opens, so F1 and the Help button lead
            // to one topic.
            HelpUtilities.InitHelpProvider(ref m_helpProvider, this, HelpTopicId);
        }


        /// <summary>
        /// Chains to the first constructor, which already seeds the settings from owner, and then
        /// supplies a proposed name.
        /// </summary>
        public AddSubscriptionDialog(INamedItemCollection parentNames, string name, OPCAESubscription owner)
           : this(parentNames, owner)
        {
            Constraints.CheckNotNull(parentNames, "parentNames");
            Constraints.CheckNotNull(owner, "owner");
            Constraints.CheckNotNullOrEmpty(name, "name");
            // SetName replaces whatever name Initialize took from owner, so the dialog opens
            // showing the caller's name.
            m_settings.SetName(name);
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// These properties read from m_settings on each call, so they reflect the current edits
        /// rather than values captured at construction.
        /// </summary>
        public SubscriptionState State
        {
            get { return m_settings.State; }
        }

        public string SubscriptionName
        {
            get { return State.Name; }
        }

        public SubscriptionFilter Filter
        {
            get { return m_settings.Filter; }
        }

        public IDictionary<int, IList<EventAttribute>> Attributes
        {
            get { return m_settings.Attributes; }
        }

        #endregion

        #region Event Handlers
        //============================================================================
        // OnOKButton

        private void OnOKButton(object sender, EventArgs e)
        {
            // Clearing first removes an error icon left by an earlier failed OK press before
            // validating again.
            m_errorProvider.Clear();

            // check for an empty name.
            if (SubscriptionName.Length == 0)
            {
                m_errorProvider.SetError(m_settings, Strings.EnterName);
                MessageBox.Show(
                    Strings.EnterName,
                    HostConfiguration.Instance.Name,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Exclamation,
                    MessageBoxDefaultButton.Button1,
                    UIUtilities.CreateMessageBoxOptions(this));

                // Resetting DialogResult to None cancels the OK result the button set, so the form
                // stays open for correction.
                this.DialogResult = DialogResult.None;
                return;
            }

            // check for duplicates.
            if (m_parentNames.IndexByName(SubscriptionName) != -1)
            {
                // Reached when IndexByName returns any index other than -1, meaning a sibling
                // already carries this name.
                m_errorProvider.SetError(m_settings, Strings.EnterUniqueName);
                MessageBox.Show(
                    Strings.EnterUniqueName,
                    HostConfiguration.Instance.Name,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Exclamation,
                    MessageBoxDefaultButton.Button1,
                    UIUtilities.CreateMessageBoxOptions(this));

                // A replacement name from CreateUniqueName, based on Strings.Subscription and the
                // existing names, is put in the field so a second OK press can go through without
                // typing.
                m_settings.SetName(ArrayUtilities.CreateUniqueName(m_parentNames, Strings.Subscription));
                this.DialogResult = DialogResult.None;
                // The handler falls through with the button's OK result intact only when both
                // checks pass, which lets the dialog close.
                return;
            }
        }

        //============================================================================
        // OnHelpButton

        private void OnHelpButton(object sender, EventArgs e)
        {
            HelpUtilities.ShowTopic(this, HelpTopicId);
        }

        #endregion

        #region Designer generated code
        //============================================================================
        // Dispose

        protected override void Dispose(bool disposing)
        {
            // components owns the error provider, which was created with this.components, so
            // disposing the container also releases it.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        //============================================================================
        // InitializeComponent

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddSubscriptionDialog));
            this.m_cancelButton = new System.Windows.Forms.Button();
            this.m_OKButton = new System.Windows.Forms.Button();
            this.m_helpButton = new System.Windows.Forms.Button();
            this.m_bottomLabel = new System.Windows.Forms.Label();
            this.m_helpProvider = new System.Windows.Forms.HelpProvider();
            this.m_errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.m_settings = new Ralvatix.ObjectModel.OPCAEConnector.Design.OPCAESubscriptionSettingsControl();
            ((System.ComponentModel.ISupportInitialize)(this.m_errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // m_cancelButton
            // 
            this.m_cancelButton.AccessibleDescription = null;
            this.m_cancelButton.AccessibleName = null;
            resources.ApplyResources(this.m_cancelButton, "m_cancelButton");
            this.m_cancelButton.BackgroundImage = null;
            this.m_cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_errorProvider.SetError(this.m_cancelButton, resources.GetString("m_cancelButton.Error"));
            this.m_cancelButton.Font = null;
            this.m_helpProvider.SetHelpKeyword(this.m_cancelButton, null);
            this.m_helpProvider.SetHelpNavigator(this.m_cancelButton, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_cancelButton.HelpNavigator"))));
            this.m_helpProvider.SetHelpString(this.m_cancelButton, null);
            this.m_errorProvider.SetIconAlignment(this.m_cancelButton, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_cancelButton.IconAlignment"))));
            this.m_errorProvider.SetIconPadding(this.m_cancelButton, ((int)(resources.GetObject("m_cancelButton.IconPadding"))));
            this.m_cancelButton.Name = "m_cancelButton";
            this.m_helpProvider.SetShowHelp(this.m_cancelButton, ((bool)(resources.GetObject("m_cancelButton.ShowHelp"))));
            this.m_cancelButton.UseVisualStyleBackColor = true;
            // 
            // m_OKButton
            // 
            this.m_OKButton.AccessibleDescription = null;
            this.m_OKButton.AccessibleName = null;
            resources.ApplyResources(this.m_OKButton, "m_OKButton");
            this.m_OKButton.BackgroundImage = null;
            this.m_OKButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.m_errorProvider.SetError(this.m_OKButton, resources.GetString("m_OKButton.Error"));
            this.m_OKButton.Font = null;
            this.m_helpProvider.SetHelpKeyword(this.m_OKButton, null);
            this.m_helpProvider.SetHelpNavigator(this.m_OKButton, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_OKButton.HelpNavigator"))));
            this.m_helpProvider.SetHelpString(this.m_OKButton, null);
            this.m_errorProvider.SetIconAlignment(this.m_OKButton, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_OKButton.IconAlignment"))));
            this.m_errorProvider.SetIconPadding(this.m_OKButton, ((int)(resources.GetObject("m_OKButton.IconPadding"))));
            this.m_OKButton.Name = "m_OKButton";
            this.m_helpProvider.SetShowHelp(this.m_OKButton, ((bool)(resources.GetObject("m_OKButton.ShowHelp"))));
            this.m_OKButton.UseVisualStyleBackColor = true;
            this.m_OKButton.Click += new System.EventHandler(this.OnOKButton);
            // 
            // m_helpButton
            // 
            this.m_helpButton.AccessibleDescription = null;
            this.m_helpButton.AccessibleName = null;
            resources.ApplyResources(this.m_helpButton, "m_helpButton");
            this.m_helpButton.BackgroundImage = null;
            this.m_errorProvider.SetError(this.m_helpButton, resources.GetString("m_helpButton.Error"));
            this.m_helpButton.Font = null;
            this.m_helpProvider.SetHelpKeyword(this.m_helpButton, null);
            this.m_helpProvider.SetHelpNavigator(this.m_helpButton, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_helpButton.HelpNavigator"))));
            this.m_helpProvider.SetHelpString(this.m_helpButton, null);
            this.m_errorProvider.SetIconAlignment(this.m_helpButton, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_helpButton.IconAlignment"))));
            this.m_errorProvider.SetIconPadding(this.m_helpButton, ((int)(resources.GetObject("m_helpButton.IconPadding"))));
            this.m_helpButton.Name = "m_helpButton";
            this.m_helpProvider.SetShowHelp(this.m_helpButton, ((bool)(resources.GetObject("m_helpButton.ShowHelp"))));
            this.m_helpButton.UseVisualStyleBackColor = true;
            this.m_helpButton.Click += new System.EventHandler(this.OnHelpButton);
            // 
            // m_bottomLabel
            // 
            this.m_bottomLabel.AccessibleDescription = null;
            this.m_bottomLabel.AccessibleName = null;
            resources.ApplyResources(this.m_bottomLabel, "m_bottomLabel");
            this.m_bottomLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.m_errorProvider.SetError(this.m_bottomLabel, resources.GetString("m_bottomLabel.Error"));
            this.m_bottomLabel.Font = null;
            this.m_helpProvider.SetHelpKeyword(this.m_bottomLabel, null);
            this.m_helpProvider.SetHelpNavigator(this.m_bottomLabel, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_bottomLabel.HelpNavigator"))));
            this.m_helpProvider.SetHelpString(this.m_bottomLabel, null);
            this.m_errorProvider.SetIconAlignment(this.m_bottomLabel, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_bottomLabel.IconAlignment"))));
            this.m_errorProvider.SetIconPadding(this.m_bottomLabel, ((int)(resources.GetObject("m_bottomLabel.IconPadding"))));
            this.m_bottomLabel.Name = "m_bottomLabel";
            this.m_helpProvider.SetShowHelp(this.m_bottomLabel, ((bool)(resources.GetObject("m_bottomLabel.ShowHelp"))));
            // 
            // m_helpProvider
            // 
            this.m_helpProvider.HelpNamespace = null;
            // 
            // m_errorProvider
            // 
            this.m_errorProvider.ContainerControl = this;
            resources.ApplyResources(this.m_errorProvider, "m_errorProvider");
            // 
            // m_settings
            // 
            this.m_settings.AccessibleDescription = null;
            this.m_settings.AccessibleName = null;
            resources.ApplyResources(this.m_settings, "m_settings");
            this.m_settings.BackgroundImage = null;
            this.m_errorProvider.SetError(this.m_settings, resources.GetString("m_settings.Error"));
            this.m_settings.Font = null;
            this.m_helpProvider.SetHelpKeyword(this.m_settings, null);
            this.m_helpProvider.SetHelpNavigator(this.m_settings, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_settings.HelpNavigator"))));
            this.m_helpProvider.SetHelpString(this.m_settings, null);
            this.m_errorProvider.SetIconAlignment(this.m_settings, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_settings.IconAlignment"))));
            this.m_errorProvider.SetIconPadding(this.m_settings, ((int)(resources.GetObject("m_settings.IconPadding"))));
            this.m_settings.IsDirty = false;
            this.m_settings.Name = "m_settings";
            this.m_helpProvider.SetShowHelp(this.m_settings, ((bool)(resources.GetObject("m_settings.ShowHelp"))));
            // 
            // AddSubscriptionDialog
            // 
            this.AcceptButton = this.m_OKButton;
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.CancelButton = this.m_cancelButton;
            this.Controls.Add(this.m_settings);
            this.Controls.Add(this.m_bottomLabel);
            this.Controls.Add(this.m_helpButton);
            this.Controls.Add(this.m_OKButton);
            this.Controls.Add(this.m_cancelButton);
            this.Font = null;
            this.m_helpProvider.SetHelpKeyword(this, null);
            this.m_helpProvider.SetHelpNavigator(this, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("$this.HelpNavigator"))));
            this.m_helpProvider.SetHelpString(this, null);
            this.MinimizeBox = false;
            this.Name = "AddSubscriptionDialog";
            this.m_helpProvider.SetShowHelp(this, ((bool)(resources.GetObject("$this.ShowHelp"))));
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            ((System.ComponentModel.ISupportInitialize)(this.m_errorProvider)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion

        #region Private Fields
        /// <summary>
        /// Names of the siblings the new subscription must not duplicate. Only OnOKButton reads it.
        /// </summary>
        private readonly INamedItemCollection m_parentNames;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button m_cancelButton;
        private System.Windows.Forms.Button m_OKButton;
        private System.Windows.Forms.Button m_helpButton;
        private System.Windows.Forms.Label m_bottomLabel;
        private System.Windows.Forms.HelpProvider m_helpProvider;
        private System.Windows.Forms.ErrorProvider m_errorProvider;
        private OPCAESubscriptionSettingsControl m_settings;
        private const string HelpTopicId = "Opcae_subscription";
        #endregion
    }
}
