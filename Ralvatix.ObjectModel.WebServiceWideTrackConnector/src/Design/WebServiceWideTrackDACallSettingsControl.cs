/*
 * Loads one group's settings into checkboxes and spinners in the constructor, marks the sheet
 * dirty from each control's change handler, and copies every control value back to Group only in
 * ApplyChanges. The enabled checkbox turns the panel holding the other settings on and off. The
 * read interval and hold time spinners limit what can be entered, which is why Validate has
 * nothing to check.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.Tools;
using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.WebServiceWideTrackConnector.Design
{
    /// <summary>
    /// Property sheet for one WebServiceWideTrackDAGroup. Edits stay in the controls until
    /// ApplyChanges writes them to Group.
    /// </summary>
    public class WebServiceWideTrackDACallSettingsControl : UserControl, IPropertySheet
	{
		private System.ComponentModel.Container components = null;
        private System.Windows.Forms.CheckBox _checkBox_enabled;
        private System.Windows.Forms.NumericUpDown _numericUpDown_readInterval;
        private System.Windows.Forms.Label _label_readInterval;
        private System.Windows.Forms.Panel _panel_settings;
        private System.Windows.Forms.CheckBox _checkBox_asyncRun;
        private GroupBox _groupBox;
        private CheckBox _checkBox_writeDataToDB;
        private NumericUpDown _numericUpDown_WTHoldTime;
        private Label _label_WTHoldTime;
        /// <summary>
        /// Public field passed to ShowTopic in ShowHelp, so assigning it changes which help topic
        /// opens.
        /// </summary>
        public string HelpTopicID = "ConfiguringWebServiceWideTrackDAConnector";

	    public WebServiceWideTrackDACallSettingsControl(WebServiceWideTrackDAGroup group)
	    {
            Constraints.ParameterNotNull(group, "connector");

            Group = group;

            // Must run before the lines below, which use controls created here.
            InitializeComponent();

            // The range is set before Value because Value throws when outside it; a group
            // ReadInterval below 100 throws here.
            _numericUpDown_readInterval.Maximum = int.MaxValue;
            _numericUpDown_readInterval.Minimum = 100;
            _numericUpDown_readInterval.Value = group.ReadInterval;

            _checkBox_enabled.Checked = group.Enabled;
            // Set directly because CheckedChanged fires only when Checked actually changes, so an
            // unchanged checkbox would not bring the panel in line with it.
            _panel_settings.Enabled = _checkBox_enabled.Checked;
            _checkBox_asyncRun.Checked = group.RunAsynchronously;
	        _checkBox_writeDataToDB.Checked = group.WriteDataRequired;
            // As with the read interval, the limits come before Value, so a negative group hold
            // time throws on the Value line below.
            _numericUpDown_WTHoldTime.Minimum = 0;
	        _numericUpDown_WTHoldTime.Maximum = (decimal) TimeSpan.MaxValue.TotalSeconds;
	        _numericUpDown_WTHoldTime.Value = (decimal) group.WideTrackProjectHolderTime.TotalSeconds;

            // A read-only group disables the whole control, so no value can be edited.
            Enabled = !group.IsReadOnly;

	        // This is the only assignment of the private setter, so help is always reported as
	        // available.
	        IsHelpAvailable = true;
	        // Reset last: setting the values above raised the change handlers, which mark the
	        // sheet dirty.
	        IsDirty = false;
	    }

	    /// <summary>
	    /// The public setter lets the host clear the flag; this control only sets it to true after
	    /// construction.
	    /// </summary>
	    public bool IsDirty { get; set; }

	    public bool IsHelpAvailable { get; private set; }

	    public void ShowHelp()
	    {
	        HelpUtilities.ShowTopic(this, HelpTopicID);
	    }

	    /// <summary>
	    /// Always passes; the spinner limits are the only checks.
	    /// </summary>
	    public bool Validate(out string message)
	    {
	        message = String.Empty;
	        return true;
	    }

	    /// <summary>
	    /// Writes all five values every time, whether or not IsDirty is set, and leaves IsDirty
	    /// unchanged.
	    /// </summary>
	    public void ApplyChanges()
	    {
            Group.Enabled = _checkBox_enabled.Checked;
            // Fits in int because Maximum is int.MaxValue.
            Group.ReadInterval = (int) _numericUpDown_readInterval.Value;
            Group.RunAsynchronously = _checkBox_asyncRun.Checked;
	        Group.WriteDataRequired = _checkBox_writeDataToDB.Checked;
            // The spinner holds seconds: 90 becomes a TimeSpan of 1 minute 30 seconds.
            Group.WideTrackProjectHolderTime = TimeSpan.FromSeconds((double) _numericUpDown_WTHoldTime.Value);
	    }

	    public WebServiceWideTrackDAGroup Group { get; private set; }

	    /// <summary>
	    /// Each handler sets IsDirty without comparing against the loaded value, so changing a
	    /// value and then restoring it still leaves the sheet dirty.
	    /// </summary>
	    private void OnNumericUpDown_readInterval_ValueChanged(object sender, EventArgs e)
        {
            IsDirty = true;
        }

        private void OnCheckBox_enabled_CheckedChanged(object sender, EventArgs e)
        {
            // Disabled settings are still written by ApplyChanges with their current values.
            _panel_settings.Enabled = _checkBox_enabled.Checked;
            IsDirty = true;
        }

        private void OnCheckBox_asyncRun_CheckedChanged(object sender, EventArgs e)
        {
            IsDirty = true;
        }

        private void OnCheckBox_writeDataToDB_CheckedChanged(object sender, EventArgs e)
        {
            IsDirty = true;
        }

        private void OnNumericUpDown_WTHoldTime_ValueChanged(object sender, EventArgs e)
        {
            IsDirty = true;
        }

		/// <summary>
		/// Releases the components container, when there is one, only on an explicit Dispose; the
		/// base call then disposes the child controls.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WebServiceWideTrackDACallSettingsControl));
            this._checkBox_enabled = new System.Windows.Forms.CheckBox();
            this._numericUpDown_readInterval = new System.Windows.Forms.NumericUpDown();
            this._label_readInterval = new System.Windows.Forms.Label();
            this._panel_settings = new System.Windows.Forms.Panel();
            this._numericUpDown_WTHoldTime = new System.Windows.Forms.NumericUpDown();
            this._label_WTHoldTime = new System.Windows.Forms.Label();
            this._checkBox_writeDataToDB = new System.Windows.Forms.CheckBox();
            this._checkBox_asyncRun = new System.Windows.Forms.CheckBox();
            this._groupBox = new System.Windows.Forms.GroupBox();
            ((System.ComponentModel.ISupportInitialize)(this._numericUpDown_readInterval)).BeginInit();
            this._panel_settings.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._numericUpDown_WTHoldTime)).BeginInit();
            this._groupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // _checkBox_enabled
            // 
            resources.ApplyResources(this._checkBox_enabled, "_checkBox_enabled");
            this._checkBox_enabled.Name = "_checkBox_enabled";
            this._checkBox_enabled.UseVisualStyleBackColor = true;
            this._checkBox_enabled.CheckedChanged += new System.EventHandler(this.OnCheckBox_enabled_CheckedChanged);
            // 
            // _numericUpDown_readInterval
            // 
            resources.ApplyResources(this._numericUpDown_readInterval, "_numericUpDown_readInterval");
            this._numericUpDown_readInterval.Name = "_numericUpDown_readInterval";
            this._numericUpDown_readInterval.ValueChanged += new System.EventHandler(this.OnNumericUpDown_readInterval_ValueChanged);
            // 
            // _label_readInterval
            // 
            resources.ApplyResources(this._label_readInterval, "_label_readInterval");
            this._label_readInterval.Name = "_label_readInterval";
            // 
            // _panel_settings
            // 
            this._panel_settings.Controls.Add(this._numericUpDown_WTHoldTime);
            this._panel_settings.Controls.Add(this._label_WTHoldTime);
            this._panel_settings.Controls.Add(this._checkBox_writeDataToDB);
            this._panel_settings.Controls.Add(this._checkBox_asyncRun);
            this._panel_settings.Controls.Add(this._numericUpDown_readInterval);
            this._panel_settings.Controls.Add(this._label_readInterval);
            resources.ApplyResources(this._panel_settings, "_panel_settings");
            this._panel_settings.Name = "_panel_settings";
            // 
            // _numericUpDown_WTHoldTime
            // 
            resources.ApplyResources(this._numericUpDown_WTHoldTime, "_numericUpDown_WTHoldTime");
            this._numericUpDown_WTHoldTime.Name = "_numericUpDown_WTHoldTime";
            this._numericUpDown_WTHoldTime.ValueChanged += new System.EventHandler(this.OnNumericUpDown_WTHoldTime_ValueChanged);
            // 
            // _label_WTHoldTime
            // 
            resources.ApplyResources(this._label_WTHoldTime, "_label_WTHoldTime");
            this._label_WTHoldTime.Name = "_label_WTHoldTime";
            // 
            // _checkBox_writeDataToDB
            // 
            resources.ApplyResources(this._checkBox_writeDataToDB, "_checkBox_writeDataToDB");
            this._checkBox_writeDataToDB.Name = "_checkBox_writeDataToDB";
            this._checkBox_writeDataToDB.UseVisualStyleBackColor = true;
            this._checkBox_writeDataToDB.CheckedChanged += new System.EventHandler(this.OnCheckBox_writeDataToDB_CheckedChanged);
            // 
            // _checkBox_asyncRun
            // 
            resources.ApplyResources(this._checkBox_asyncRun, "_checkBox_asyncRun");
            this._checkBox_asyncRun.Name = "_checkBox_asyncRun";
            this._checkBox_asyncRun.UseVisualStyleBackColor = true;
            this._checkBox_asyncRun.CheckedChanged += new System.EventHandler(this.OnCheckBox_asyncRun_CheckedChanged);
            // 
            // _groupBox
            // 
            this._groupBox.Controls.Add(this._checkBox_enabled);
            this._groupBox.Controls.Add(this._panel_settings);
            resources.ApplyResources(this._groupBox, "_groupBox");
            this._groupBox.Name = "_groupBox";
            this._groupBox.TabStop = false;
            // 
            // WebServiceWideTrackDACallSettingsControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._groupBox);
            this.Name = "WebServiceWideTrackDACallSettingsControl";
            ((System.ComponentModel.ISupportInitialize)(this._numericUpDown_readInterval)).EndInit();
            this._panel_settings.ResumeLayout(false);
            this._panel_settings.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._numericUpDown_WTHoldTime)).EndInit();
            this._groupBox.ResumeLayout(false);
            this._groupBox.PerformLayout();
            this.ResumeLayout(false);
		}
		#endregion
	}
}
