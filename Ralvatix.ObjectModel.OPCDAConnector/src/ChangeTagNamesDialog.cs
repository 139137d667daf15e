/*
 * Lets the user choose, for one OPC DA connector, the values that replace the parts of its tag
 * names, shows a live preview, and remembers the choice in a custom configuration file under a key
 * built from the server id, server name and computer. GetTagNamePartToChange is the entry point.
 * It returns at once when the connector does not ask for renaming. Otherwise it reads the stored
 * entry under a named file lock, and either returns the stored parts or opens the dialog seeded
 * with them. Pressing OK writes the grid values and both checkbox flags back to the same file, and
 * the caller then reads the grid through TagNamesChangeSettings.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Configuration;
using System.Drawing;
using System.Windows.Forms;
using Ralvatix.Clients.OPCClient;
using Ralvatix.ObjectModel.OPCDAConnector.Resources;
using Ralvatix.ObjectModel.OPCDAConnector.Settings;
using Ralvatix.Tools;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Synchronization;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.OPCDAConnector
{
   internal sealed partial class ChangeTagNamesDialog : Form
   {
      #region Constants

      /// <summary>
      /// Topic name handed to HelpUtilities.InitHelpProvider in the constructor.
      /// </summary>
      private const string HelpTopicId = "OPCDARenaming";

      #endregion

      #region Constructors

      /// <summary>
      /// previousSettings must not be null. Its entries are matched to the connector's parts by
      /// index, and only their Keys fill the editable column. Extra parts start empty.
      /// </summary>
      public ChangeTagNamesDialog(OPCDAConnectorObject connector, KeyValuePair<string, string>[] previousSettings)
      {
         // Checked before InitializeComponent, so a null connector throws before any control is
         // created.
         Constraints.CheckNotNull(connector, "connector");

         InitializeComponent();
         HelpUtilities.InitHelpProvider(ref helpProvider1, this, HelpTopicId);

         m_connector = connector;

         // The first summary row joins the project item name and the connector's full name with a
         // dot, so item "Plant" and connector "Line1" give "Plant.Line1".
         m_propertyListView.Items.Add(new ListViewItem(new string[] {
            Strings.Name, m_connector.ProjectItem.Name + "." + connector.FullName
         }));

         m_propertyListView.Items.Add(new ListViewItem(new string[] {
            Strings.ServerName, connector.ServerName
         }));

         m_propertyListView.Items.Add(new ListViewItem(new string[] {
            Strings.Computer, connector.Computer
         }));

         // One row per connector part: column 0 holds the part's name, column 1 the replacement
         // value the user edits, and column 2 the separator, both name and separator taken from
         // the connector.
         for (int i = 0; i < connector.TagNamesChangeSettings.Length; i++)
         {
            string value = string.Empty;

            if (i < previousSettings.Length)
            {
               value = previousSettings[i].Key;
            }

            m_tagNamesChangeSettingsGrid.Rows.Add(new object[] {
                  connector.TagNamesChangeSettings[i].Key,
                  value,
                  connector.TagNamesChangeSettings[i].Value
               });
         }

         // Builds the preview from the seeded values before the dialog is shown; later refreshes
         // come from OnCellValueChanged.
         UpdateUI();
      }

      #endregion

      #region Private properties

      /// <summary>
      /// Read by GetTagNamePartToChange after OK and by OnOKButton when saving, so the returned
      /// parts and the stored parts come from the same grid state.
      /// </summary>
      private KeyValuePair<string, string>[] TagNamesChangeSettings
      {
         get
         {
            // Rows map to pairs of (entered value, separator). If any row's value is empty, the
            // result is empty, so a partial set is never returned.
            var newItems = new KeyValuePair<string, string>[m_tagNamesChangeSettingsGrid.Rows.Count];

            for (int i = 0; i < newItems.Length; i++)
            {
               // A null cell and an empty string both count as blank.
               if(m_tagNamesChangeSettingsGrid.Rows[i].Cells[1].Value == null ||
                  m_tagNamesChangeSettingsGrid.Rows[i].Cells[1].Value.ToString().Length == 0)
               {
                  return new KeyValuePair<string, string>[] { };
               }
               // Convert.ToString turns a null separator cell into an empty string, so each pair's
               // Value is a string; value "A" with separator "." gives ("A", ".").
               newItems[i] = new KeyValuePair<string, string>(m_tagNamesChangeSettingsGrid.Rows[i].Cells[1].Value.ToString(), Convert.ToString(m_tagNamesChangeSettingsGrid.Rows[i].Cells[2].Value));
            }

            return newItems;
         }
      }

      /// <summary>
      /// Backed by m_emulationCheckBox. It is checked by default, but the caller sets it before
      /// showing.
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
      #endregion

      #region Public methods

      /// <summary>
      /// Decides the tag name replacement parts for a connector, showing the dialog only when
      /// needed. isStart is true unless a stored entry or the user says otherwise. Cancel gives an
      /// empty array.
      /// </summary>
      public static KeyValuePair<string, string>[] GetTagNamePartToChange(OPCDAConnectorObject connector, out bool isStart)
      {
         // An out parameter must be assigned on every path, early returns included; true holds
         // unless a stored entry or the user changes it.
         isStart = true;
         // When the connector does not ask for renaming, nothing is read and isStart stays true.
         if (!connector.IsOpenTagNamesChangeDialog)
         {
            return new KeyValuePair<string, string>[] { };
         }

         Configuration config;
         // The same named FileSync is taken in OnOKButton, so reading and writing the shared
         // settings file do not overlap. It is held only while the file is opened.
         using (var mutex = new FileSync("{FA63EFAF-288C-43e5-BE29-C0125CAC2982}"))
         {
            config = HostConfiguration.OpenCustomConfiguration(TagNamesChangeConfigurationSection.CreateConfigFileName(connector));
         }

         // Parts used to seed the dialog; stays empty when there is no section or no entry for
         // this server.
         KeyValuePair<string, string>[] propertiesToSteal = new KeyValuePair<string, string>[] { };

         // The section is read from the Configuration object already loaded, after the lock has
         // been released. GetSection returns null when the file has no such section, and then
         // nothing stored is applied.
         TagNamesChangeConfigurationSection configurationSection = (TagNamesChangeConfigurationSection)config.GetSection("tagNamesChange");

         if (configurationSection != null)
         {
            // Entries are keyed by ServerId, ServerName and Computer joined with backslashes, e.g.
            // "7\Srv\PC1". OnOKButton must build the same key.
            TagNamesChangeConfigurationElement serverGroup =
               configurationSection.Servers[connector.ServerId + "\\" + connector.ServerName + "\\" + connector.Computer];

            if (serverGroup != null)
            {
               isStart = serverGroup.IsStartConnector;

               // A stored choice not to ask again is returned as is, with no UI.
               if (!serverGroup.IsShowTagNamesChangeDialog && serverGroup.TagNamesChangeSettings != null)
               {
                  return serverGroup.TagNamesChangeSettings;
               }

               // Otherwise the stored parts only pre-fill the dialog, and the user is asked again.
               if (serverGroup.TagNamesChangeSettings != null)
               {
                  propertiesToSteal = serverGroup.TagNamesChangeSettings;
               }
            }
         }

         // Without UI the stored parts are used, or an empty array if none are stored.
         if (!HostConfiguration.Instance.IsUIEnabled)
         {
            return propertiesToSteal;
         }

         using (ChangeTagNamesDialog dialog = new ChangeTagNamesDialog(connector, propertiesToSteal))
         {
            dialog.IsStart = isStart;
            // Cancel or closing the window falls through to the empty result below, and isStart
            // keeps the stored or default value.
            if (dialog.ShowDialog() == DialogResult.OK)
            {
               isStart = dialog.IsStart;

               // Read while the dialog is not yet disposed. If any row is blank this is an empty
               // array, the same result as Cancel.
               return dialog.TagNamesChangeSettings;
            }
         }

         return new KeyValuePair<string, string>[] { };
      }

      #endregion

      #region Private methods

      /// <summary>
      /// Runs before the dialog closes with OK. It saves the current grid, the inverse of the
      /// checkbox as the show-dialog flag, and the start flag under this server's key.
      /// </summary>
      private void OnOKButton(object sender, EventArgs e)
      {
         // The same file lock as in GetTagNamePartToChange. The finally block releases it even if
         // opening or reading the file throws.
         var mutex = new FileSync("{FA63EFAF-288C-43e5-BE29-C0125CAC2982}");
               Configuration config;
         try
         {

            config = HostConfiguration.OpenCustomConfiguration(TagNamesChangeConfigurationSection.CreateConfigFileName(m_connector));

            TagNamesChangeConfigurationSection configurationSection = (TagNamesChangeConfigurationSection)config.GetSection("tagNamesChange");
            // A file without the section gets a new one, so the entry below always has a section
            // to go into.
            if (configurationSection == null)
            {
               configurationSection = new TagNamesChangeConfigurationSection();

               config.Sections.Add("tagNamesChange", configurationSection);
            }

            TagNamesChangeConfigurationElement serverGroup = configurationSection.Servers[m_connector.ServerId + "\\" + m_connector.ServerName + "\\" + m_connector.Computer];

            // When this server has no entry yet, one is added under the same three-part key used
            // for the lookup.
            if (serverGroup == null)
            {
               serverGroup = new TagNamesChangeConfigurationElement();

               serverGroup.ServerIdAndComputer = m_connector.ServerId + "\\" + m_connector.ServerName + "\\" + m_connector.Computer;

               configurationSection.Servers.Add(serverGroup);
            }

            // If any row is blank the property yields an empty array, and that empty array is what
            // gets assigned.
            serverGroup.TagNamesChangeSettings = TagNamesChangeSettings;
            // Checking the box means not showing the dialog again. With this flag false and parts
            // stored, GetTagNamePartToChange returns those parts without any UI.
            serverGroup.IsShowTagNamesChangeDialog = !m_showWindowCheckbox.Checked;
            // Saved so that the next call's isStart starts from this choice, even when the dialog
            // is shown again.
            serverGroup.IsStartConnector = IsStart;

            // A failed save is only logged. The dialog still closes with OK and its values are
            // still returned to the caller.
            try
            {
               config.Save();
            }
            catch (Exception exc)
            {
               Log.TraceError(OPCClientLog.Trace, exc, this);
            }
         }
         finally
         {
            mutex.Dispose();
         }
      }

      /// <summary>
      /// Each committed cell edit rebuilds the whole preview from every row.
      /// </summary>
      private void OnCellValueChanged(object sender, DataGridViewCellEventArgs e)
      {
         UpdateUI();
      }

      /// <summary>
      /// Builds the preview from each row with a value: the value, then its separator if one is
      /// set. Rows without a value are skipped. Rows "A","." and "B","_" give "A.B_&lt;last
      /// part&gt;".
      /// </summary>
      private void UpdateUI()
      {
         var sb = new System.Text.StringBuilder();

            foreach (DataGridViewRow row in m_tagNamesChangeSettingsGrid.Rows)
         {
            if (row.Cells[1].Value != null && row.Cells[1].Value.ToString().Length != 0)
            {
               sb.AppendFormat("{0}", row.Cells[1].Value);

               if (row.Cells[2].Value != null && row.Cells[2].Value.ToString().Length != 0)
               {
                  sb.Append(row.Cells[2].Value);
               }
            }
         }

         // The placeholder for the last tag name part is added only when some part was entered, so
         // an empty grid shows an empty preview.
         if (sb.Length != 0)
         {
            sb.AppendFormat("<{0}>", Strings.LastTagNamePart);
         }

         m_previewTextBox.Text = sb.ToString();
      }

      // Clean up any resources being used.
      protected override void Dispose(bool disposing)
      {
         // disposing is false on the finalizer path, where managed objects such as the designer
         // components must not be touched.
         if (disposing)
         {
            if (components != null)
            {
               components.Dispose();
            }
         }
         base.Dispose(disposing);
      }
      #endregion

      #region Private data
      /// <summary>
      /// The connector being edited. OnOKButton needs it after construction to build the file name
      /// and the server key.
      /// </summary>
      private readonly OPCDAConnectorObject m_connector;
      #endregion


      /// <summary>
      /// Required designer variable.
      /// </summary>
      private System.ComponentModel.IContainer components;
      /// <summary>
      /// Code reads the cells by index, 1 for the value and 2 for the separator, so the column
      /// order set in InitializeComponent must stay as it is.
      /// </summary>
      private System.Windows.Forms.DataGridView m_tagNamesChangeSettingsGrid;
      private System.Windows.Forms.Button m_cancelButton;
      private System.Windows.Forms.Button m_OKButton;
      private System.Windows.Forms.TextBox m_previewTextBox;
      private System.Windows.Forms.Label m_bottomLabel;
      /// <summary>
      /// Its checked state is saved inverted as the show-dialog flag.
      /// </summary>
      private System.Windows.Forms.CheckBox m_showWindowCheckbox;
      private System.Windows.Forms.ListView m_propertyListView;
      private System.Windows.Forms.ColumnHeader m_propertyNameColumn;
      private System.Windows.Forms.ColumnHeader m_propertyValueColumn;
      private System.Windows.Forms.Label m_tagNameChangeLabel;
      private System.Windows.Forms.DataGridViewTextBoxColumn m_partNameColumn;
      private System.Windows.Forms.DataGridViewTextBoxColumn m_partNameValueColumn;
      private System.Windows.Forms.DataGridViewTextBoxColumn m_separatorColumn;
      private System.Windows.Forms.HelpProvider helpProvider1;
      private System.Windows.Forms.CheckBox m_emulationCheckBox;


      /// <summary>
      /// Required method for Designer support - do not modify
      /// the contents of this method with the code editor.
      /// </summary>
      private void InitializeComponent()
      {
         System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChangeTagNamesDialog));
         this.m_tagNamesChangeSettingsGrid = new System.Windows.Forms.DataGridView();
         this.m_partNameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
         this.m_partNameValueColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
         this.m_separatorColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
         this.m_cancelButton = new System.Windows.Forms.Button();
         this.m_OKButton = new System.Windows.Forms.Button();
         this.m_previewTextBox = new System.Windows.Forms.TextBox();
         this.m_bottomLabel = new System.Windows.Forms.Label();
         this.m_showWindowCheckbox = new System.Windows.Forms.CheckBox();
         this.m_propertyListView = new System.Windows.Forms.ListView();
         this.m_propertyNameColumn = new System.Windows.Forms.ColumnHeader();
         this.m_propertyValueColumn = new System.Windows.Forms.ColumnHeader();
         this.m_tagNameChangeLabel = new System.Windows.Forms.Label();
         this.helpProvider1 = new System.Windows.Forms.HelpProvider();
         this.m_emulationCheckBox = new System.Windows.Forms.CheckBox();
         ((System.ComponentModel.ISupportInitialize)(this.m_tagNamesChangeSettingsGrid)).BeginInit();
         this.SuspendLayout();
         // 
         // m_tagNamesChangeSettingsGrid
         // 
         this.m_tagNamesChangeSettingsGrid.AccessibleDescription = null;
         this.m_tagNamesChangeSettingsGrid.AccessibleName = null;
         this.m_tagNamesChangeSettingsGrid.AllowUserToAddRows = false;
         this.m_tagNamesChangeSettingsGrid.AllowUserToDeleteRows = false;
         this.m_tagNamesChangeSettingsGrid.AllowUserToResizeRows = false;
         resources.ApplyResources(this.m_tagNamesChangeSettingsGrid, "m_tagNamesChangeSettingsGrid");
         this.m_tagNamesChangeSettingsGrid.BackgroundColor = System.Drawing.SystemColors.Window;
         this.m_tagNamesChangeSettingsGrid.BackgroundImage = null;
         this.m_tagNamesChangeSettingsGrid.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
         this.m_tagNamesChangeSettingsGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
         this.m_tagNamesChangeSettingsGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.m_partNameColumn,
            this.m_partNameValueColumn,
            this.m_separatorColumn});
         this.m_tagNamesChangeSettingsGrid.Font = null;
         this.helpProvider1.SetHelpKeyword(this.m_tagNamesChangeSettingsGrid, null);
         this.helpProvider1.SetHelpNavigator(this.m_tagNamesChangeSettingsGrid, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_tagNamesChangeSettingsGrid.HelpNavigator"))));
         this.helpProvider1.SetHelpString(this.m_tagNamesChangeSettingsGrid, null);
         this.m_tagNamesChangeSettingsGrid.Name = "m_tagNamesChangeSettingsGrid";
         this.helpProvider1.SetShowHelp(this.m_tagNamesChangeSettingsGrid, ((bool)(resources.GetObject("m_tagNamesChangeSettingsGrid.ShowHelp"))));
         this.m_tagNamesChangeSettingsGrid.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.OnCellValueChanged);
         // 
         // m_partNameColumn
         // 
         resources.ApplyResources(this.m_partNameColumn, "m_partNameColumn");
         this.m_partNameColumn.Name = "m_partNameColumn";
         this.m_partNameColumn.ReadOnly = true;
         this.m_partNameColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
         // 
         // m_partNameValueColumn
         // 
         resources.ApplyResources(this.m_partNameValueColumn, "m_partNameValueColumn");
         this.m_partNameValueColumn.Name = "m_partNameValueColumn";
         this.m_partNameValueColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
         // 
         // m_separatorColumn
         // 
         resources.ApplyResources(this.m_separatorColumn, "m_separatorColumn");
         this.m_separatorColumn.Name = "m_separatorColumn";
         this.m_separatorColumn.ReadOnly = true;
         this.m_separatorColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
         // 
         // m_cancelButton
         // 
         this.m_cancelButton.AccessibleDescription = null;
         this.m_cancelButton.AccessibleName = null;
         resources.ApplyResources(this.m_cancelButton, "m_cancelButton");
         this.m_cancelButton.BackgroundImage = null;
         this.m_cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
         this.m_cancelButton.Font = null;
         this.helpProvider1.SetHelpKeyword(this.m_cancelButton, null);
         this.helpProvider1.SetHelpNavigator(this.m_cancelButton, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_cancelButton.HelpNavigator"))));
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
         this.m_OKButton.DialogResult = System.Windows.Forms.DialogResult.OK;
         this.m_OKButton.Font = null;
         this.helpProvider1.SetHelpKeyword(this.m_OKButton, null);
         this.helpProvider1.SetHelpNavigator(this.m_OKButton, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_OKButton.HelpNavigator"))));
         this.helpProvider1.SetHelpString(this.m_OKButton, null);
         this.m_OKButton.Name = "m_OKButton";
         this.helpProvider1.SetShowHelp(this.m_OKButton, ((bool)(resources.GetObject("m_OKButton.ShowHelp"))));
         this.m_OKButton.UseVisualStyleBackColor = true;
         this.m_OKButton.Click += new System.EventHandler(this.OnOKButton);
         // 
         // m_previewTextBox
         // 
         this.m_previewTextBox.AccessibleDescription = null;
         this.m_previewTextBox.AccessibleName = null;
         resources.ApplyResources(this.m_previewTextBox, "m_previewTextBox");
         this.m_previewTextBox.BackgroundImage = null;
         this.m_previewTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
         this.m_previewTextBox.Font = null;
         this.helpProvider1.SetHelpKeyword(this.m_previewTextBox, null);
         this.helpProvider1.SetHelpNavigator(this.m_previewTextBox, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_previewTextBox.HelpNavigator"))));
         this.helpProvider1.SetHelpString(this.m_previewTextBox, null);
         this.m_previewTextBox.Name = "m_previewTextBox";
         this.m_previewTextBox.ReadOnly = true;
         this.helpProvider1.SetShowHelp(this.m_previewTextBox, ((bool)(resources.GetObject("m_previewTextBox.ShowHelp"))));
         // 
         // m_bottomLabel
         // 
         this.m_bottomLabel.AccessibleDescription = null;
         this.m_bottomLabel.AccessibleName = null;
         resources.ApplyResources(this.m_bottomLabel, "m_bottomLabel");
         this.m_bottomLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
         this.m_bottomLabel.Font = null;
         this.helpProvider1.SetHelpKeyword(this.m_bottomLabel, null);
         this.helpProvider1.SetHelpNavigator(this.m_bottomLabel, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_bottomLabel.HelpNavigator"))));
         this.helpProvider1.SetHelpString(this.m_bottomLabel, null);
         this.m_bottomLabel.Name = "m_bottomLabel";
         this.helpProvider1.SetShowHelp(this.m_bottomLabel, ((bool)(resources.GetObject("m_bottomLabel.ShowHelp"))));
         // 
         // m_showWindowCheckbox
         // 
         this.m_showWindowCheckbox.AccessibleDescription = null;
         this.m_showWindowCheckbox.AccessibleName = null;
         resources.ApplyResources(this.m_showWindowCheckbox, "m_showWindowCheckbox");
         this.m_showWindowCheckbox.BackgroundImage = null;
         this.m_showWindowCheckbox.Font = null;
         this.helpProvider1.SetHelpKeyword(this.m_showWindowCheckbox, null);
         this.helpProvider1.SetHelpNavigator(this.m_showWindowCheckbox, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_showWindowCheckbox.HelpNavigator"))));
         this.helpProvider1.SetHelpString(this.m_showWindowCheckbox, null);
         this.m_showWindowCheckbox.Name = "m_showWindowCheckbox";
         this.helpProvider1.SetShowHelp(this.m_showWindowCheckbox, ((bool)(resources.GetObject("m_showWindowCheckbox.ShowHelp"))));
         this.m_showWindowCheckbox.UseVisualStyleBackColor = true;
         // 
         // m_propertyListView
         // 
         this.m_propertyListView.AccessibleDescription = null;
         this.m_propertyListView.AccessibleName = null;
         resources.ApplyResources(this.m_propertyListView, "m_propertyListView");
         this.m_propertyListView.BackgroundImage = null;
         this.m_propertyListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.m_propertyNameColumn,
            this.m_propertyValueColumn});
         this.m_propertyListView.Cursor = System.Windows.Forms.Cursors.Default;
         this.m_propertyListView.Font = null;
         this.m_propertyListView.FullRowSelect = true;
         this.m_propertyListView.GridLines = true;
         this.helpProvider1.SetHelpKeyword(this.m_propertyListView, null);
         this.helpProvider1.SetHelpNavigator(this.m_propertyListView, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_propertyListView.HelpNavigator"))));
         this.helpProvider1.SetHelpString(this.m_propertyListView, null);
         this.m_propertyListView.MultiSelect = false;
         this.m_propertyListView.Name = "m_propertyListView";
         this.helpProvider1.SetShowHelp(this.m_propertyListView, ((bool)(resources.GetObject("m_propertyListView.ShowHelp"))));
         this.m_propertyListView.UseCompatibleStateImageBehavior = false;
         this.m_propertyListView.View = System.Windows.Forms.View.Details;
         // 
         // m_propertyNameColumn
         // 
         resources.ApplyResources(this.m_propertyNameColumn, "m_propertyNameColumn");
         // 
         // m_propertyValueColumn
         // 
         resources.ApplyResources(this.m_propertyValueColumn, "m_propertyValueColumn");
         // 
         // m_tagNameChangeLabel
         // 
         this.m_tagNameChangeLabel.AccessibleDescription = null;
         this.m_tagNameChangeLabel.AccessibleName = null;
         resources.ApplyResources(this.m_tagNameChangeLabel, "m_tagNameChangeLabel");
         this.m_tagNameChangeLabel.Font = null;
         this.helpProvider1.SetHelpKeyword(this.m_tagNameChangeLabel, null);
         this.helpProvider1.SetHelpNavigator(this.m_tagNameChangeLabel, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_tagNameChangeLabel.HelpNavigator"))));
         this.helpProvider1.SetHelpString(this.m_tagNameChangeLabel, null);
         this.m_tagNameChangeLabel.Name = "m_tagNameChangeLabel";
         this.helpProvider1.SetShowHelp(this.m_tagNameChangeLabel, ((bool)(resources.GetObject("m_tagNameChangeLabel.ShowHelp"))));
         // 
         // helpProvider1
         // 
         this.helpProvider1.HelpNamespace = null;
         // 
         // m_emulationCheckBox
         // 
         this.m_emulationCheckBox.AccessibleDescription = null;
         this.m_emulationCheckBox.AccessibleName = null;
         resources.ApplyResources(this.m_emulationCheckBox, "m_emulationCheckBox");
         this.m_emulationCheckBox.BackgroundImage = null;
         this.m_emulationCheckBox.Checked = true;
         this.m_emulationCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
         this.m_emulationCheckBox.Font = null;
         this.helpProvider1.SetHelpKeyword(this.m_emulationCheckBox, null);
         this.helpProvider1.SetHelpNavigator(this.m_emulationCheckBox, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_emulationCheckBox.HelpNavigator"))));
         this.helpProvider1.SetHelpString(this.m_emulationCheckBox, null);
         this.m_emulationCheckBox.Name = "m_emulationCheckBox";
         this.helpProvider1.SetShowHelp(this.m_emulationCheckBox, ((bool)(resources.GetObject("m_emulationCheckBox.ShowHelp"))));
         this.m_emulationCheckBox.UseVisualStyleBackColor = true;
         // 
         // ChangeTagNamesDialog
         // 
         this.AccessibleDescription = null;
         this.AccessibleName = null;
         resources.ApplyResources(this, "$this");
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
         this.BackgroundImage = null;
         this.Controls.Add(this.m_tagNameChangeLabel);
         this.Controls.Add(this.m_propertyListView);
         this.Controls.Add(this.m_emulationCheckBox);
         this.Controls.Add(this.m_showWindowCheckbox);
         this.Controls.Add(this.m_bottomLabel);
         this.Controls.Add(this.m_previewTextBox);
         this.Controls.Add(this.m_OKButton);
         this.Controls.Add(this.m_cancelButton);
         this.Controls.Add(this.m_tagNamesChangeSettingsGrid);
         this.Font = null;
         this.helpProvider1.SetHelpKeyword(this, null);
         this.helpProvider1.SetHelpNavigator(this, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("$this.HelpNavigator"))));
         this.helpProvider1.SetHelpString(this, null);
         this.MinimizeBox = false;
         this.Name = "ChangeTagNamesDialog";
         this.helpProvider1.SetShowHelp(this, ((bool)(resources.GetObject("$this.ShowHelp"))));
         this.ShowInTaskbar = false;
         this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
         ((System.ComponentModel.ISupportInitialize)(this.m_tagNamesChangeSettingsGrid)).EndInit();
         this.ResumeLayout(false);
         this.PerformLayout();

      }
   }
}
