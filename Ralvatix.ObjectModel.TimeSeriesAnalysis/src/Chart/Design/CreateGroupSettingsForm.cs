/*
 * Collects a name for a settings group and keeps OK disabled until the trimmed text is non-empty,
 * differs from the current name, and matches no name in the group collection, ignoring case under
 * the current culture. The check reruns on every text change, and the caller reads the result
 * through SettingsGroupName once the dialog closes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Model;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Resources;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.Chart.Design
{
    /// <summary>
    /// Asks for the name of a new (or renamed) settings group; the name must be given and not be
    /// used by another group of the chart.
    /// </summary>
    public sealed class CreateGroupSettingsForm : Form
    {
        private readonly SettingsGroupCollection _groups;
        /// <summary>
        /// Null when a new group is being named; compared with exact, case-sensitive equality.
        /// </summary>
        private readonly string _currentName;
        private readonly TextBox _nameTextBox;
        private readonly Button _okButton;

        public CreateGroupSettingsForm(SettingsGroupCollection groups)
            : this(groups, null)
        {
        }

        public CreateGroupSettingsForm(SettingsGroupCollection groups, string currentName)
        {
            _groups = groups;
            _currentName = currentName;
            // Text is set before the TextChanged handler is attached, so this initial value raises
            // no validation.
            _nameTextBox = new TextBox { Dock = DockStyle.Top, Text = currentName ?? string.Empty };
            _okButton = new Button { Text = Strings.OkText, DialogResult = DialogResult.OK };
            var cancelButton = new Button { Text = Strings.CancelText, DialogResult = DialogResult.Cancel };
            var buttonsPanel = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 35 };
            buttonsPanel.Controls.Add(cancelButton);
            buttonsPanel.Controls.Add(_okButton);
            _nameTextBox.TextChanged += (sender, e) => _okButton.Enabled = IsNameValid();
            // Sets the starting state that TextChanged did not cover; for a new group the box
            // starts empty, so OK starts disabled.
            _okButton.Enabled = IsNameValid();

            Controls.Add(_nameTextBox);
            Controls.Add(buttonsPanel);
            AcceptButton = _okButton;
            CancelButton = cancelButton;
            Text = Strings.SettingsGroups_Name;
            ClientSize = new Size(300, 65);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
        }

        public string SettingsGroupName
        {
            // Padding is dropped, so "  Main  " yields "Main" and text of only spaces counts as
            // empty.
            get { return _nameTextBox.Text.Trim(); }
        }

        private bool IsNameValid()
        {
            string name = SettingsGroupName;
            // Renaming "Main" to " Main " trims to "Main", equals the current name, and is
            // rejected.
            if (name.Length == 0 || name == _currentName)
                return false;
            foreach (SettingsGroup group in _groups)
            {
                // A new name "main" collides with an existing "Main".
                if (string.Equals(group.Name, name, StringComparison.CurrentCultureIgnoreCase))
                    return false;
            }
            return true;
        }
    }
}
