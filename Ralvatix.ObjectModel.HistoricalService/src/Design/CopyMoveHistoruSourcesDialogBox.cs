/*
 * Lets the user pick a target settings group and choose between copying and moving. The caller
 * passes name-to-Guid pairs, and each one becomes a combo item that shows the name and carries the
 * Guid. The properties read the live control state, so a caller can query them after OK closes the
 * form.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Ralvatix.Tools.Utilities;


namespace Ralvatix.ObjectModel.HistoricalService.Design
{
    public partial class CopyMoveHistoruSourcesDialogBox : Form
    {
        private const string HelpTopicId = "HistorySettingsGroupEditing";

        public CopyMoveHistoruSourcesDialogBox(Dictionary<string, Guid> settingsGroups)
        {
            InitializeComponent();
            HelpUtilities.InitHelpProvider(ref helpProvider1, this, HelpTopicId);

            foreach (var group in settingsGroups)
            {
                // The dictionary Key becomes the display text and the Value becomes the Id, and
                // items appear in dictionary enumeration order.
                TargetGroupComboBox.Items.Add(new SettingsGroupComboBoxItem(group.Value, group.Key));
            }
        }

        public Guid TaggetGroupId
        {
            get
            {
                // Returns Guid.Empty if OK is pressed with no group chosen.
                if (TargetGroupComboBox.SelectedItem == null)
                {
                    return Guid.Empty;
                }
                // Every item added in the constructor is a SettingsGroupComboBoxItem, so this cast
                // yields a non-null item.
                return (TargetGroupComboBox.SelectedItem as SettingsGroupComboBoxItem).Id;
            }
        }

        public bool IsMovePens
        {
            get { return m_movePensRadioBtn.Checked; }
        }

        public bool IsCopyPens
        {
            get { return m_copyHistorySourcesRadioBtn.Checked; }
        }

        private void m_btnOk_Click(object sender, EventArgs e)
        {
            // Closing does not set DialogResult.
            this.Close();
        }
    }

    public class SettingsGroupComboBoxItem
    {
        private readonly string m_displayName;
        private readonly Guid m_id;

        public SettingsGroupComboBoxItem(Guid id, string displayName)
        {
            Constraints.CheckNotNullOrEmptyGuid(id, nameof(id));
            Constraints.CheckNotNullOrEmpty(displayName, nameof(displayName));

            m_id = id;
            m_displayName = displayName;
        }

        public Guid Id
        {
            get { return m_id; }
        }

        /// <summary>
        /// No DisplayMember is set on the combo box, so it shows this text for each item.
        /// </summary>
        public override string ToString()
        {
            return m_displayName;
        }
    }
}
