/*
 * Edits which OPC AE server a connector points at. The constructor copies the connector's server
 * ID, name, description and computer into text boxes, the Change button replaces them through a
 * server selection dialog, and ApplyChanges writes them back to the connector. Only the computer
 * box can be typed into; the ID, name and description boxes are read-only and change only through
 * the dialog. Edits to the ID, name and computer boxes set a dirty flag exposed through IsDirty. A
 * read-only connector disables editing and makes ApplyChanges do nothing, while the Check button
 * still opens a status dialog for the current values.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Ralvatix.Clients.OPCClient;
using Ralvatix.Clients.OPCClient.Design;
using Ralvatix.Tools;
using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.OPCAEConnector.Design
{
    /// <summary>Represents the control that allows editing settings of connection to OPC AE server.</summary>
    internal class OPCAEServerConnectionSettingsControl : UserControl, IPropertySheet, IDirtyState, IHelpAvailable
    {
        #region Fields & Properties

        /// <summary>Flag signalling whether control was changed since creation or last saving.</summary>
        private bool m_isDirty;

        /// <summary>OPC AE connector.</summary>
        private readonly OPCAEConnectorObject m_connector;

        #endregion



        #region Constructors & Destructors
        
        /// <summary>Creates an instance of class.</summary>
        /// <param name="connector">OPC AE connector this control will bind</param>
        /// <exception cref="ArgumentNullException"><paramref name="connector"/> is null.</exception>
        public OPCAEServerConnectionSettingsControl(OPCAEConnectorObject connector)
        {
            Constraints.CheckNotNull(connector, nameof(connector));

            m_connector = connector;

            InitializeComponent();
            
            Dock = DockStyle.Fill;

            // The "B" format writes the GUID in braces, which new Guid(string) in ApplyChanges and
            // in both button handlers parses back.
            m_serverIdTextBox.Text             = m_connector.ServerId.ToString("B");
            m_serverNameTextBox.Text           = m_connector.ServerName;
            m_descriptionTextBox.Text          = m_connector.ServerDescription;
            m_computerTextBox.Text             = m_connector.Computer;

            // The ID, name and description boxes are already read-only from the designer, so
            // disabling these two blocks every edit; the Check button stays enabled.
            if (m_connector.IsReadOnly)
            {
                m_changeServerButton.Enabled  = false;
                m_computerTextBox.Enabled     = false;
            }

            // Handlers are attached after the boxes are filled, because setting Text raises
            // TextChanged and would otherwise mark a freshly opened control dirty.
            m_serverIdTextBox.TextChanged     += OnDataChanged;
            m_serverNameTextBox.TextChanged   += OnDataChanged;            
            m_computerTextBox.TextChanged     += OnDataChanged;
        }
        
        #endregion



        #region IPropertySheet Members

        public bool Validate(out string message)
        {
            message = string.Empty;
            return true; //everything is filled in OnChangeServerButton
        }

        public void ApplyChanges()
        {
            // Returns before any write for a read-only connector, so the connector keeps its
            // values whatever the boxes show.
            if (m_connector.IsReadOnly)
                return;

            // The ID box is read-only and is only filled from Guid.ToString("B"), so its text
            // parses back to a GUID here.
            m_connector.ServerId = new Guid(m_serverIdTextBox.Text);
            m_connector.ServerName = m_serverNameTextBox.Text;
            m_connector.ServerDescription = m_descriptionTextBox.Text;
            m_connector.Computer = m_computerTextBox.Text;
        }
        #endregion

        #region IDirtySet Members

        /// <summary>
        /// Set by OnDataChanged and writable from outside; nothing in this class clears it after
        /// ApplyChanges.
        /// </summary>
        public bool IsDirty
        {
            get => m_isDirty;

            set => m_isDirty = value;
        }
        #endregion

        #region IHelpAvailable Members

        public bool IsHelpAvailable => true;

        public void ShowHelp()
        {
            HelpUtilities.ShowTopic(this, "OPCAE_connector_settings");
        }
        #endregion

        #region Event Handlers

        /// <summary>
        /// Builds the current selection from the boxes, lets the user pick a server on the given
        /// computer, and on OK copies the choice back into the boxes; the connector itself changes
        /// only when ApplyChanges runs.
        /// </summary>
        private void OnChangeServerButton(object sender, EventArgs e)
        {
            OPCServerInfo info = new OPCServerInfo(
                    new Guid(m_serverIdTextBox.Text),
                    m_serverNameTextBox.Text,
                    m_descriptionTextBox.Text);
            
            // The third argument is a one-element array holding the GUID parsed from
            // Specification.COM_AE_10.ID.
            var dialog = new SelectOPCServerDialog(info, m_computerTextBox.Text, new[] { new Guid(Specification.COM_AE_10.ID) } );

            try
            {
                // This callback runs while the selection dialog is open and shows a status dialog
                // for the server and computer the dialog currently holds, doing nothing when
                // GetConnectionInfo returns false.
                dialog.OPCServerStatusDialogAction = new SimpleAction(() =>
                {
                    if (dialog.GetConnectionInfo(out OPCServerInfo serverInfo))
                    {
                        using (OPCAEServerStatusDialog statusDialog = new OPCAEServerStatusDialog(serverInfo, dialog.ComputerName))
                        {
                            statusDialog.ShowDialog();
                        }
                    }
                });

                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    // ProgramId goes to the name box and Name to the description box. These
                    // assignments raise TextChanged, so picking a different server marks the
                    // control dirty.
                    m_serverIdTextBox.Text = dialog.ServerInfo.Id.ToString("B");
                    m_serverNameTextBox.Text = dialog.ServerInfo.ProgramId;
                    m_descriptionTextBox.Text = dialog.ServerInfo.Name;
                    m_computerTextBox.Text = dialog.ComputerName;
                }
            }
            finally
            {
                // Runs even if ShowDialog or the callback throws, so the dialog is released on
                // every path.
                dialog?.Dispose();
            }
        }

        /// <summary>
        /// Shows status for the values now in the boxes, which may not yet be applied to the
        /// connector.
        /// </summary>
        private void OnCheckButton(object sender, EventArgs e)
        {
            OPCServerInfo serverInfo = new OPCServerInfo(
                    new Guid(m_serverIdTextBox.Text),
                    m_serverNameTextBox.Text,
                    m_descriptionTextBox.Text);

            using (OPCAEServerStatusDialog dialog = new OPCAEServerStatusDialog(serverInfo, m_computerTextBox.Text))
            {
                dialog.ShowDialog();
            }
        }
        
        private void OnDataChanged(object sender, EventArgs e)
        {
            m_isDirty = true;
        }

        #endregion

        #region UI Generated code

        #region Fields

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label m_serverIdLabel;
        private System.Windows.Forms.TextBox m_serverNameTextBox;
        private System.Windows.Forms.Label m_computerNameLabel;
        private System.Windows.Forms.TextBox m_computerTextBox;
        private System.Windows.Forms.Button m_changeServerButton;
        private System.Windows.Forms.Button m_checkServerButton;
        private System.Windows.Forms.GroupBox m_groupBox;
        private System.Windows.Forms.Label m_serverNameLabel;
        private System.Windows.Forms.TextBox m_serverIdTextBox;
        private System.Windows.Forms.Label m_descriptionLabel;        
        private System.Windows.Forms.TextBox m_descriptionTextBox;
        #endregion

        #region Methods

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OPCAEServerConnectionSettingsControl));
            this.m_serverIdLabel = new System.Windows.Forms.Label();
            this.m_serverNameTextBox = new System.Windows.Forms.TextBox();
            this.m_computerNameLabel = new System.Windows.Forms.Label();
            this.m_computerTextBox = new System.Windows.Forms.TextBox();
            this.m_changeServerButton = new System.Windows.Forms.Button();
            this.m_checkServerButton = new System.Windows.Forms.Button();
            this.m_groupBox = new System.Windows.Forms.GroupBox();
            this.m_descriptionLabel = new System.Windows.Forms.Label();
            this.m_serverNameLabel = new System.Windows.Forms.Label();
            this.m_serverIdTextBox = new System.Windows.Forms.TextBox();
            this.m_descriptionTextBox = new System.Windows.Forms.TextBox();
            this.m_groupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_serverIdLabel
            // 
            resources.ApplyResources(this.m_serverIdLabel, "m_serverIdLabel");
            this.m_serverIdLabel.Name = "m_serverIdLabel";
            // 
            // m_serverNameTextBox
            // 
            resources.ApplyResources(this.m_serverNameTextBox, "m_serverNameTextBox");
            this.m_serverNameTextBox.Name = "m_serverNameTextBox";
            this.m_serverNameTextBox.ReadOnly = true;
            // 
            // m_computerNameLabel
            // 
            resources.ApplyResources(this.m_computerNameLabel, "m_computerNameLabel");
            this.m_computerNameLabel.Name = "m_computerNameLabel";
            // 
            // m_computerTextBox
            // 
            resources.ApplyResources(this.m_computerTextBox, "m_computerTextBox");
            this.m_computerTextBox.Name = "m_computerTextBox";
            // 
            // m_changeServerButton
            // 
            resources.ApplyResources(this.m_changeServerButton, "m_changeServerButton");
            this.m_changeServerButton.Name = "m_changeServerButton";
            this.m_changeServerButton.UseVisualStyleBackColor = true;
            this.m_changeServerButton.Click += new System.EventHandler(this.OnChangeServerButton);
            // 
            // m_checkServerButton
            // 
            resources.ApplyResources(this.m_checkServerButton, "m_checkServerButton");
            this.m_checkServerButton.Name = "m_checkServerButton";
            this.m_checkServerButton.UseVisualStyleBackColor = true;
            this.m_checkServerButton.Click += new System.EventHandler(this.OnCheckButton);
            // 
            // m_groupBox
            // 
            resources.ApplyResources(this.m_groupBox, "m_groupBox");
            this.m_groupBox.Controls.Add(this.m_descriptionLabel);
            this.m_groupBox.Controls.Add(this.m_serverNameLabel);
            this.m_groupBox.Controls.Add(this.m_serverIdLabel);
            this.m_groupBox.Controls.Add(this.m_changeServerButton);
            this.m_groupBox.Controls.Add(this.m_checkServerButton);
            this.m_groupBox.Controls.Add(this.m_serverIdTextBox);
            this.m_groupBox.Controls.Add(this.m_descriptionTextBox);
            this.m_groupBox.Controls.Add(this.m_serverNameTextBox);
            this.m_groupBox.Controls.Add(this.m_computerNameLabel);
            this.m_groupBox.Controls.Add(this.m_computerTextBox);
            this.m_groupBox.Name = "m_groupBox";
            this.m_groupBox.TabStop = false;

            // 
            // m_descriptionLabel
            // 
            resources.ApplyResources(this.m_descriptionLabel, "m_descriptionLabel");
            this.m_descriptionLabel.Name = "m_descriptionLabel";
            // 
            // m_serverNameLabel
            // 
            resources.ApplyResources(this.m_serverNameLabel, "m_serverNameLabel");
            this.m_serverNameLabel.Name = "m_serverNameLabel";
            // 
            // m_serverIdTextBox
            // 
            resources.ApplyResources(this.m_serverIdTextBox, "m_serverIdTextBox");
            this.m_serverIdTextBox.Name = "m_serverIdTextBox";
            this.m_serverIdTextBox.ReadOnly = true;
            // 
            // m_descriptionTextBox
            // 
            resources.ApplyResources(this.m_descriptionTextBox, "m_descriptionTextBox");
            this.m_descriptionTextBox.Name = "m_descriptionTextBox";
            this.m_descriptionTextBox.ReadOnly = true;
            // 
            // OPCAEServerConnectionSettingsControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_groupBox);
            this.Name = "OPCAEServerConnectionSettingsControl";
            this.m_groupBox.ResumeLayout(false);
            this.m_groupBox.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        #endregion

        #endregion
    }


}
