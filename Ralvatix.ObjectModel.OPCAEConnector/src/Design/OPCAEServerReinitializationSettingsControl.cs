/*
 * Edits two server-monitoring numbers of an OPC AE connector: the check period and the number of
 * attempts before reinitialization. The constructor sets the spinner limits, loads the connector's
 * values and hooks change events that set a dirty flag. ApplyChanges writes the spinner values
 * back unless the connector is read-only. Validate always accepts, since the spinner limits
 * already bound both values.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

using Ralvatix.Tools;
using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.OPCAEConnector.Design
{
    /// <summary>Represents the control that provides the user with the ability to edit OPC AE server re-initialization settings</summary>
    internal class OPCAEServerReinitializationSettingsControl : UserControl, IPropertySheet, IDirtyState, IHelpAvailable
    {
        #region Fields & Properties

        /// <summary>Flag signalling whether control was changed since creation or last saving.</summary>
        private bool m_isDirty;

        ///<summary>Object editable via this controller</summary>
        private readonly OPCAEConnectorObject m_connector;
        #endregion

        #region Constructors & Destructors

        /// <summary>Creates an instance of class.</summary>
        /// <param name="connector">OPC AE connector this control will bind.</param>
        /// <exception cref="ArgumentNullException"><paramref name="connector"/> is null.</exception>
        public OPCAEServerReinitializationSettingsControl(OPCAEConnectorObject connector)
        {
            Constraints.CheckNotNull(connector, nameof(connector));

            m_connector = connector;

            InitializeComponent();
            
            Dock = DockStyle.Fill;

            // Limits are set before Value because NumericUpDown throws ArgumentOutOfRangeException
            // for a value outside Minimum..Maximum; a connector whose period is 500, or whose
            // attempt count is 0, makes this constructor throw.
            m_checkServerPeriodUpDown.Minimum       = 1000;         //1 second
            m_checkServerPeriodUpDown.Maximum       = 1000000;      //just some big number
            m_attemptsBeforeReinitUpDown.Minimum    = 1;
            m_attemptsBeforeReinitUpDown.Maximum    = 100;          //just some big number
            
            m_checkServerPeriodUpDown.Value         = m_connector.CheckServerPeriod;
            m_attemptsBeforeReinitUpDown.Value      = m_connector.AttemptsToReinitializeServer;

            // Disabling the spinners only blocks editing in the UI; ApplyChanges separately
            // refuses to write to a read-only connector.
            if (m_connector.IsReadOnly)
            {
                m_checkServerPeriodUpDown.Enabled = false;
                m_attemptsBeforeReinitUpDown.Enabled = false;
            }

            // Attached after the values are loaded, since assigning Value raises ValueChanged and
            // would mark the freshly opened control dirty.
            m_checkServerPeriodUpDown.ValueChanged      += OnDataChanged;
            m_attemptsBeforeReinitUpDown.ValueChanged   += OnDataChanged;
        }
        #endregion

        #region IPropertySheet Members

        public bool Validate(out string message)
        {
            message = string.Empty;
            return true;
        }


        public void ApplyChanges()
        {
            if (m_connector.IsReadOnly)
                return;
            
            // The decimal spinner values are cast to int; with maxima of 1000000 and 100 both fit
            // without overflow.
            m_connector.CheckServerPeriod            = (int)m_checkServerPeriodUpDown.Value;
            m_connector.AttemptsToReinitializeServer = (int)m_attemptsBeforeReinitUpDown.Value;
        }
        #endregion

        #region IDirtySet Members

        /// <summary>
        /// Set by OnDataChanged and writable from outside; ApplyChanges does not clear it.
        /// </summary>
        public bool IsDirty
        {
            get => m_isDirty;

            set => m_isDirty = value;
        }

        #endregion

        #region Event Handlers

        private void OnDataChanged(object sender, EventArgs e)
        {
            m_isDirty = true;
        }
        #endregion
        #region IHelpAvailable Members

        public bool IsHelpAvailable => true;

        public void ShowHelp()
        {
            // Opens the same help topic as the connection settings control.
            HelpUtilities.ShowTopic(this, "OPCAE_connector_settings");
        }
        #endregion


        #region UI Generated code
        #region Fields

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.GroupBox m_reinitSettingsGroup;
        private System.Windows.Forms.Label m_checkServerPeriodLabel;
        private System.Windows.Forms.NumericUpDown m_checkServerPeriodUpDown;
        private System.Windows.Forms.NumericUpDown m_attemptsBeforeReinitUpDown;
        private System.Windows.Forms.Label m_attemptsBeforeReinitLabel;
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OPCAEServerReinitializationSettingsControl));
            this.m_reinitSettingsGroup = new System.Windows.Forms.GroupBox();
            this.m_attemptsBeforeReinitUpDown = new System.Windows.Forms.NumericUpDown();
            this.m_checkServerPeriodUpDown = new System.Windows.Forms.NumericUpDown();
            this.m_attemptsBeforeReinitLabel = new System.Windows.Forms.Label();
            this.m_checkServerPeriodLabel = new System.Windows.Forms.Label();
            this.m_reinitSettingsGroup.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_attemptsBeforeReinitUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_checkServerPeriodUpDown)).BeginInit();
            this.SuspendLayout();
            // 
            // m_reinitSettingsGroup
            // 
            resources.ApplyResources(this.m_reinitSettingsGroup, "m_reinitSettingsGroup");
            this.m_reinitSettingsGroup.Controls.Add(this.m_attemptsBeforeReinitUpDown);
            this.m_reinitSettingsGroup.Controls.Add(this.m_checkServerPeriodUpDown);
            this.m_reinitSettingsGroup.Controls.Add(this.m_attemptsBeforeReinitLabel);
            this.m_reinitSettingsGroup.Controls.Add(this.m_checkServerPeriodLabel);
            this.m_reinitSettingsGroup.Name = "m_reinitSettingsGroup";
            this.m_reinitSettingsGroup.TabStop = false;
            // 
            // m_attemptsBeforeReinitUpDown
            // 
            resources.ApplyResources(this.m_attemptsBeforeReinitUpDown, "m_attemptsBeforeReinitUpDown");
            this.m_attemptsBeforeReinitUpDown.Name = "m_attemptsBeforeReinitUpDown";
            // 
            // m_checkServerPeriodUpDown
            // 
            resources.ApplyResources(this.m_checkServerPeriodUpDown, "m_checkServerPeriodUpDown");
            this.m_checkServerPeriodUpDown.Name = "m_checkServerPeriodUpDown";
            // 
            // m_attemptsBeforeReinitLabel
            // 
            resources.ApplyResources(this.m_attemptsBeforeReinitLabel, "m_attemptsBeforeReinitLabel");
            this.m_attemptsBeforeReinitLabel.Name = "m_attemptsBeforeReinitLabel";
            // 
            // m_checkServerPeriodLabel
            // 
            resources.ApplyResources(this.m_checkServerPeriodLabel, "m_checkServerPeriodLabel");
            this.m_checkServerPeriodLabel.Name = "m_checkServerPeriodLabel";
            // 
            // OPCAEServerReinitializationSettingsControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_reinitSettingsGroup);
            this.Name = "OPCAEServerReinitializationSettingsControl";
            this.m_reinitSettingsGroup.ResumeLayout(false);
            this.m_reinitSettingsGroup.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_attemptsBeforeReinitUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_checkServerPeriodUpDown)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
        #endregion
        #endregion
    }
}
