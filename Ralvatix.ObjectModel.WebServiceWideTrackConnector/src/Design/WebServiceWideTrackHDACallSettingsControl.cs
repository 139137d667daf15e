/*
 * Edits an HDA connector's call settings: whether it is enabled, a hold time in seconds, and
 * whether data is written to the database. The constructor loads these values from the connector
 * into the controls. Each control's change handler marks the sheet dirty, and ApplyChanges writes
 * all three values back. Unchecking the enabled box disables the panel that holds the other two
 * settings.
 */
using System;
using System.Windows.Forms;

using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;
using Ralvatix.ObjectModel.ProjectManaging;

namespace Ralvatix.ObjectModel.WebServiceWideTrackConnector.Design
{
    internal partial class WebServiceWideTrackHDACallSettingsControl : UserControl, IPropertySheet
    {
        #region Construction and destruction

        public WebServiceWideTrackHDACallSettingsControl(WebServiceWideTrackHDAConnectorObject connector)
        {            
            Constraints.ParameterNotNull(connector, "connector");

            this.InitializeComponent();

            _connector = connector;
            _checkBox_enabled.Checked = _connector.Enabled;
            // The panel is set here directly because CheckedChanged fires only when the value
            // changes, so a disabled connector, which matches the unchecked default, would never
            // run the handler.
            _panel.Enabled = _checkBox_enabled.Checked;
            _numericUpDown_WTHoldTime.Minimum = decimal.Zero;
            // Minimum and Maximum are set before Value because NumericUpDown throws for a value
            // outside its range.
            _numericUpDown_WTHoldTime.Maximum = (decimal)TimeSpan.MaxValue.TotalSeconds;            
            _numericUpDown_WTHoldTime.Value = (decimal)_connector.WideTrackProjectHolderTime.TotalSeconds;
            _checkBox_writeDataToDB.Checked = _connector.WriteDataRequired;
            this.IsHelpAvailable = true;
            // This reset comes last because the assignments above can fire the change handlers,
            // which set IsDirty to true.
            this.IsDirty = false;
        }        

        #endregion

        #region IDirtyState Members

        public bool IsDirty
        {
            get;
            set;
        }

        #endregion


        #region IHelpAvailable Members

        public bool IsHelpAvailable
        {
            get;
            private set;
        }

        public void ShowHelp()
        {
            HelpUtilities.ShowTopic(this, HELP_TOPIC_ID);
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
            _connector.Enabled = _checkBox_enabled.Checked;
            // The seconds are converted back to a TimeSpan; for example, 90 becomes 1 minute 30
            // seconds.
            _connector.WideTrackProjectHolderTime = TimeSpan.FromSeconds((double)_numericUpDown_WTHoldTime.Value);
            _connector.WriteDataRequired = _checkBox_writeDataToDB.Checked;
        }

        #endregion

        #region Event handlers

        private void OnCheckBox_enabled_CheckedChanged(object sender, EventArgs e)
        {
            _panel.Enabled = _checkBox_enabled.Checked;
            this.IsDirty = true;
        }

        private void OnNumericUpDown_WTHoldTime_ValueChanged(object sender, EventArgs e)
        {
            this.IsDirty = true;
        }

        private void OnCheckBox_writeDataToDB_CheckedChanged(object sender, EventArgs e)
        {
            this.IsDirty = true;
        }

        private void OnWebServiceWideTrackHDACallSettingsControl_Load(object sender, EventArgs e)
        {
            // Read-only state is checked when the control loads, and disabling the control
            // disables all of its child controls at once.
            this.Enabled = (_connector as ProjectItemBoundObject).IsReadOnly == false;
        }

        #endregion

        private const string HELP_TOPIC_ID = "ConfiguringWebServiceWideTrackHDAConnector";
        private readonly WebServiceWideTrackHDAConnectorObject _connector;
    }
}
