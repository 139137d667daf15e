/*
 * Edits two switches of a web service group, whether it is enabled and whether it runs
 * asynchronously, as a property sheet page. The constructor copies the group's values into check
 * boxes, the check box handlers mark the page dirty, and ApplyChanges writes both values back to
 * the group; Validate never rejects.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;

namespace Ralvatix.ObjectModel.WebServiceConnector.Design
{
    public class WebServiceCallSettingsControl : UserControl, IPropertySheet, IDirtyState, IHelpAvailable
    {
        /// <summary>
        /// ShowHelp passes this topic to HelpUtilities.ShowTopic.
        /// </summary>
        public string HelpTopicID = "webservice_connector_group_settings";
        private IContainer components;
        private CheckBox _checkBox_asyncRun;
        private CheckBox _checkBox_enabled;
        private GroupBox _groupBox;

        public WebServiceCallSettingsControl(WebServiceGroup group)
        {
            Constraints.ParameterNotNull(group, "connector");

            this.Group = group;
            
            InitializeComponent();

            this._checkBox_asyncRun.Checked = group.RunAsynchronously;
            this._checkBox_enabled.Checked  = group.Enabled;
            // The asynchronous option can be edited only while the group is enabled; the enabled
            // handler keeps this in step afterwards.
            this._checkBox_asyncRun.Enabled = this._checkBox_enabled.Checked;
            // A read-only group disables the whole control.
            this.Enabled = !group.IsReadOnly;
            this.IsHelpAvailable = true;
            // Setting Checked above can raise the CheckedChanged handlers, already attached by
            // InitializeComponent, which set IsDirty; resetting it here makes the page start
            // clean.
            this.IsDirty = false;
        }

        #region IPropertySheet members
        public bool IsDirty { get; set; }

        public bool IsHelpAvailable { get; private set; }

        public void ShowHelp()
        {
            HelpUtilities.ShowTopic(this, HelpTopicID);
        }

        public bool Validate(out string message)
        {
            message = string.Empty;
            return true;
        }

        public void ApplyChanges()
        {
            // Both values are written even when only one changed.
            this.Group.RunAsynchronously = this._checkBox_asyncRun.Checked;
            this.Group.Enabled = this._checkBox_enabled.Checked;
        }
        #endregion

        #region Public properties

        public WebServiceGroup Group { get; private set; }        
        #endregion

        #region Event Handlers

        private void OnCheckBox_asyncRun_CheckedChanged(object sender, EventArgs e)
        {
            IsDirty = true;
        }

        private void OnCheckBox_enabled_CheckedChanged(object sender, EventArgs e)
        {
            // Unchecking enabled greys out the asynchronous box but keeps its checked state, which
            // ApplyChanges still writes.
            _checkBox_asyncRun.Enabled = _checkBox_enabled.Checked;
            IsDirty = true;
        }
        #endregion

        #region Dispose and InitializeComponent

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
        private void InitializeComponent() {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(WebServiceCallSettingsControl));
            _checkBox_asyncRun = new CheckBox();
            _checkBox_enabled = new CheckBox();
            _groupBox = new GroupBox();
            _groupBox.SuspendLayout();
            SuspendLayout();
            // 
            // _checkBox_asyncRun
            // 
            _checkBox_asyncRun.AccessibleDescription = null;
            _checkBox_asyncRun.AccessibleName = null;
            resources.ApplyResources(_checkBox_asyncRun, "_checkBox_asyncRun");
            _checkBox_asyncRun.BackgroundImage = null;
            _checkBox_asyncRun.Font = null;
            _checkBox_asyncRun.Name = "_checkBox_asyncRun";
            _checkBox_asyncRun.UseVisualStyleBackColor = true;
            _checkBox_asyncRun.CheckedChanged += new EventHandler(OnCheckBox_asyncRun_CheckedChanged);
            // 
            // _checkBox_enabled
            // 
            _checkBox_enabled.AccessibleDescription = null;
            _checkBox_enabled.AccessibleName = null;
            resources.ApplyResources(_checkBox_enabled, "_checkBox_enabled");
            _checkBox_enabled.BackgroundImage = null;
            _checkBox_enabled.Font = null;
            _checkBox_enabled.Name = "_checkBox_enabled";
            _checkBox_enabled.UseVisualStyleBackColor = true;
            _checkBox_enabled.CheckedChanged += new EventHandler(OnCheckBox_enabled_CheckedChanged);
            // 
            // _groupBox
            // 
            _groupBox.AccessibleDescription = null;
            _groupBox.AccessibleName = null;
            resources.ApplyResources(_groupBox, "_groupBox");
            _groupBox.BackgroundImage = null;
            _groupBox.Controls.Add(_checkBox_enabled);
            _groupBox.Controls.Add(_checkBox_asyncRun);
            _groupBox.Font = null;
            _groupBox.Name = "_groupBox";
            _groupBox.TabStop = false;
            // 
            // WebServiceCallSettingsControl
            // 
            AccessibleDescription = null;
            AccessibleName = null;
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            BackgroundImage = null;
            Controls.Add(_groupBox);
            Font = null;
            Name = "WebServiceCallSettingsControl";
            _groupBox.ResumeLayout(false);
            ResumeLayout(false);

        }
        #endregion

        #endregion
    }
}
