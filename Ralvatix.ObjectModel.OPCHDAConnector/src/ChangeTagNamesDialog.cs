/*
 * Lets the user pick a value for each tag name part of an OPC HDA connector, shows a preview of
 * the combined name, and keeps the choices in a per-connector configuration file.
 * GetTagNamePartToChange is the entry point. It reads the stored element for the connector's
 * server id, server name and computer, then either returns stored settings directly or shows the
 * dialog. On OK, OnOKButton writes the grid, the show-again flag and the start checkbox into that
 * element before the dialog closes; the caller then reads the same grid through
 * TagNamesChangeSettings. Grid column 0 is the part name, column 1 the editable value and column 2
 * the separator.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Configuration;
using Ralvatix.ObjectModel.OPCHDAConnector.Resources;
using Ralvatix.ObjectModel.OPCHDAConnector.Settings;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Synchronization;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.Clients.OPCHDAClient;

namespace Ralvatix.ObjectModel.OPCHDAConnector
{
    sealed internal partial class ChangeTagNamesDialog : Form
    {
        public ChangeTagNamesDialog(OPCHDAConnectorObject connector, KeyValuePair<string, string>[] previousSettings)
        {
            // Checked before InitializeComponent, so a null connector throws before any controls
            // are created.
            Constraints.CheckNotNull(connector, "connector");
            InitializeComponent();
            m_connector = connector;
            m_propertyListView.Items.Add(new ListViewItem(new string[] { 
                Strings.Name, 
                connector.ProjectItem.Name + 
                "." + connector.FullName
            }));
            m_propertyListView.Items.Add(new ListViewItem(new string[] {
                Strings.ServerName, 
                connector.ServerName
            }));
            m_propertyListView.Items.Add(new ListViewItem(new string[] {
                Strings.Computer, 
                connector.Computer
            }));
            // One row per connector setting. Stored values are matched to rows by index, not by
            // part name. Rows beyond the end of previousSettings start with an empty value.
            for(int i = 0; i < connector.TagNamesChangeSettings.Length; i++)
            {
                string previousSeparator = string.Empty;
                if(i < previousSettings.Length)
                {
                    previousSeparator = previousSettings[i].Key;
                }
                // Column 1 takes the stored pair's key, and column 2 takes the connector setting's
                // value. The pairs that TagNamesChangeSettings builds use the same key/value
                // layout.
                m_tagNamesChangeSettingsGrid.Rows.Add(new object[]{
                    connector.TagNamesChangeSettings[i].Key,
                    previousSeparator,
                    connector.TagNamesChangeSettings[i].Value
                });
            }
            // Fills the preview for the restored values before the dialog is shown; after that,
            // OnCellValueChanged keeps it current.
            UpdateUI();
        }

        /// <summary>
        /// Builds pairs of (value, separator) in row order. A single row with an empty value
        /// discards all rows and returns an empty array.
        /// </summary>
        private KeyValuePair<string, string>[] TagNamesChangeSettings
        {
            get
            {
                KeyValuePair<string, string>[] changeTagsNamesSettings = 
                    new KeyValuePair<string, string> [m_tagNamesChangeSettingsGrid.Rows.Count];
                for(int i = 0; i < changeTagsNamesSettings.Length; i++)
                {
                    if(m_tagNamesChangeSettingsGrid.Rows[i].Cells[1].Value == null || 
                        m_tagNamesChangeSettingsGrid.Rows[i].Cells[1].Value.ToString().Length == 0)
                    {
                        return new KeyValuePair<string, string>[0];
                    }
                    changeTagsNamesSettings[i] = new KeyValuePair<string, string>(
                        m_tagNamesChangeSettingsGrid.Rows[i].Cells[1].Value.ToString(),
                        m_tagNamesChangeSettingsGrid.Rows[i].Cells[2].Value.ToString());
                }
                return changeTagsNamesSettings;
            }
        }

        /// <summary>
        /// Reads and writes the emulation checkbox, which the designer checks by default.
        /// </summary>
        private bool IsStart
        {
            get
            {
                return m_emulationCheckBox.Checked;
            }
            set
            {
                m_emulationCheckBox.Checked = value;
            }
        }

        /// <summary>
        /// Returns an empty array for every "no change" outcome: the dialog is turned off on the
        /// connector, or the user cancels. isStart stays true unless a stored element or the dialog
        /// changes it.
        /// </summary>
        public static KeyValuePair<string, string>[] GetTagNamePartToChange(OPCHDAConnectorObject connector,
            out bool isStart)
        {
            isStart = true;
            if(!connector.IsOpenTagNamesChangeDialog)
            {
                return new KeyValuePair<string, string>[0];
            }
            Configuration configuration;
            // Uses the same FileSync key as the save in OnOKButton.
            using(FileSync fileSync = new FileSync("{FA63EFAF-288C-43e5-BE29-C0125CAC2982}"))
            {
                configuration = HostConfiguration.OpenCustomConfiguration(
                    TagNamesChangeConfigurationSection.CreateConfigFileName(connector));
            }
            KeyValuePair<string, string>[] previousSettings = new KeyValuePair<string,string>[0];
            TagNamesChangeConfigurationSection section = (TagNamesChangeConfigurationSection)configuration.GetSection("tagNamesChange");
            if(section != null)
            {
                // The element key joins server id, server name and computer with backslashes, for
                // example "3\Srv\PC1". OnOKButton builds the same key, so both find the same
                // element.
                TagNamesChangeConfigurationElement element = section.Servers[string.Format("{0}\\{1}\\{2}", connector.ServerId, connector.ServerName, connector.Computer)];
                if(element != null)
                {
                    isStart = element.IsStartConnector;
                    // If the user chose not to see the dialog again and settings exist, they are
                    // returned without any UI. The stored isStart is still applied.
                    if(!element.IsShowTagNamesChangeDialog && element.TagNamesChangeSettings != null)
                    {
                        return element.TagNamesChangeSettings;
                    }
                    if(element.TagNamesChangeSettings != null)
                    {
                        previousSettings = element.TagNamesChangeSettings;
                    }
                }
            }
            // Without UI, the stored settings are used as they are. They may be empty if nothing
            // was ever saved.
            if(HostConfiguration.Instance.IsUIEnabled)
            {
                using(ChangeTagNamesDialog dialog = new ChangeTagNamesDialog(connector, previousSettings))
                {
                    dialog.IsStart = isStart;
                    // OnOKButton has already saved by the time ShowDialog returns OK. The grid is
                    // still readable here because the dialog is disposed only at the end of the
                    // using block.
                    if(dialog.ShowDialog() == DialogResult.OK)
                    {
                        isStart = dialog.IsStart;
                        return dialog.TagNamesChangeSettings;
                    }
                }
            }
            else
            {
                return previousSettings;
            }
            return new KeyValuePair<string, string>[0];
        }

        private void OnOKButton(object sender, EventArgs e)
        {
            using(FileSync fileSync = new FileSync("{FA63EFAF-288C-43e5-BE29-C0125CAC2982}"))
            {
                Configuration configuration = HostConfiguration.OpenCustomConfiguration(
                    TagNamesChangeConfigurationSection.CreateConfigFileName(m_connector));
                TagNamesChangeConfigurationSection section = (TagNamesChangeConfigurationSection)configuration.GetSection(
                    "tagNamesChange");
                if(section == null)
                {
                    section = new TagNamesChangeConfigurationSection();
                    configuration.Sections.Add("tagNamesChange", section);
                }
                TagNamesChangeConfigurationElement element = section.Servers[
                    string.Format("{0}\\{1}\\{2}", m_connector.ServerId, m_connector.ServerName, m_connector.Computer)];
                if(element == null)
                {
                    element = new TagNamesChangeConfigurationElement();
                    element.ServerIdAndComputer = string.Format(
                        "{0}\\{1}\\{2}", m_connector.ServerId, m_connector.ServerName, m_connector.Computer);
                    section.Servers.Add(element);
                }
                element.TagNamesChangeSettings = TagNamesChangeSettings;
                // The checkbox means "do not show again", so its value is stored inverted.
                element.IsShowTagNamesChangeDialog = !m_showWindowCheckbox.Checked;
                element.IsStartConnector = IsStart;
                // A failed save is only logged. The dialog still closes with OK, and the caller
                // still gets the grid settings.
                try
                {
                    configuration.Save();
                }
                catch(Exception ex)
                {
                    Log.TraceError(OPCHDAClientLog.Trace, ex, this);
                }
            }
        }

        private void OnCellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            UpdateUI();
        }

        /// <summary>
        /// Rows with an empty value are skipped together with their separator. For example, rows
        /// (A, "_"), (empty, "-") and (B, ".") give "A_B.&lt;last part&gt;". The last-part
        /// placeholder is added only when at least one value is present.
        /// </summary>
        private void UpdateUI()
        {
            StringBuilder tagNameChange = new StringBuilder();
            foreach(DataGridViewRow row in m_tagNamesChangeSettingsGrid.Rows)
            {
                if(row.Cells[1].Value != null && row.Cells[1].Value.ToString().Length != 0)
                {
                    tagNameChange.AppendFormat("{0}", row.Cells[1].Value);
                    if(row.Cells[2].Value != null && row.Cells[2].Value.ToString().Length != 0)
                    {
                        tagNameChange.Append(row.Cells[2].Value);
                    }
                }
            }
            if(tagNameChange.Length != 0)
            {
                tagNameChange.AppendFormat("<{0}>", Strings.LastTagNamePart);
            }
            m_previewTextBox.Text = tagNameChange.ToString();
        }
    }
}
