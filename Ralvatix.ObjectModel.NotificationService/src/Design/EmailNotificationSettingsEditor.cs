/*
 * Edits one email notification settings object: the SMTP server used for sending, and an ordered
 * list of recipients with names and addresses. A hosting dialog drives it through its interfaces:
 * the constructor takes the manager and settings, Load copies the settings into the combo box and
 * a local recipient list, edits stay local while IsDirty tracks them, and ApplyChanges writes them
 * back. Validation runs after every grid change and marks bad cells with error text. The SMTP list
 * always starts with a placeholder entry, which the edit handler falls back to.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Ralvatix.ObjectModel.NotificationService.Email;
using Ralvatix.ObjectModel.NotificationService.Resources;
using Ralvatix.ObjectModel.NotificationServiceInterfaces;
using Ralvatix.ObjectModel.NotificationServiceInterfaces.Email;
using Ralvatix.Tools;
using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Utilities;

#endregion

namespace Ralvatix.ObjectModel.NotificationService.Design
{
    /// <summary>
    /// Редактор настроек оповещения по электронной почте.
    /// </summary>
    public sealed partial class EmailNotificationSettingsEditor : UserControl, IPropertySheet, IDirtyState, IHelpAvailable
    {
        /// <summary>
        /// Working copy of the recipients that the grid edits; ApplyChanges copies it back, in this
        /// order.
        /// </summary>
        private readonly BindingList<EmailNotificationRecipient> _recipients = new BindingList<EmailNotificationRecipient>();

        public EmailNotificationSettingsEditor()
        {
            InitializeComponent();
            // Columns come from the designer and bind by DataPropertyName ("Name", "eMail"), so
            // only those two appear.
            _dataGridView_recipients.AutoGenerateColumns = false;
        }

        /// <summary>
        /// Chaining to this() builds the controls first; the properties are read only in Load, so
        /// they must be set before the control is shown.
        /// </summary>
        public EmailNotificationSettingsEditor(INotificationManager notificationManager, IEmailNotificationSettings settings) : this()
        {
            NotificationManager = notificationManager;
            Settings = settings;
        }

        public INotificationManager NotificationManager
        {
            get;
            private set;
        }

        public IEmailNotificationSettings Settings
        {
            get;
            private set;
        }

        /// <summary>
        /// Builds a modal property-sheet dialog around a new editor and blocks until it closes; the
        /// using block disposes the dialog and the editor it hosts.
        /// </summary>
        public static void EditEmailNotificationSettings(bool isReadOnly, UndoPolicy undoPolicy, INotificationManager notificationManager, IEmailNotificationSettings settings)
        {
            using(var dlg = new PropertySheetSimpleDialog(isReadOnly))
            {
                dlg.Text = string.Format("{0} - {1}", Strings.EmailNotificationSettingsGroup, settings.Name);
                dlg.UndoPolicy = undoPolicy;
                dlg.UndoMessage = Strings.EmailNotificationSettingsChanged;

                dlg.Size = new Size(620, 400);
                dlg.Icon = Resources.LR.GetIcon("Mail2.ico");
                dlg.ShowInTaskbar = false;

                dlg.SetControl(new EmailNotificationSettingsEditor(notificationManager, settings));

                dlg.ShowDialog();
            }
        }

        /// <summary>
        /// Set by list changes, SMTP choice and server edits; Load resets it last because binding
        /// the list raises ListChanged.
        /// </summary>
        public bool IsDirty
        {
            get;
            set;
        }

        public bool IsHelpAvailable => true;

        public void ShowHelp()
        {
            HelpUtilities.ShowTopic(this, "EmailNotificationSettings");
        }

        /// <summary>
        /// Only recipients are checked; any failure appends a line, so a non-empty message means
        /// invalid.
        /// </summary>
        public bool Validate(out string message)
        {
            var sb = new StringBuilder();
            if(!ValidateRecipients(out message)) sb.AppendLine(message);

            message = sb.ToString();
            return string.IsNullOrEmpty(message);
        }

        public void ApplyChanges()
        {
            if(Settings == null) return;
            // The combo box's ValueMember is "Name", so this stores a server name, not an object.
            Settings.SMTPServerName = (string)_comboBox_smtp.SelectedValue;
            Settings.Recipients.Clear();
            foreach(var recipient in _recipients) Settings.Recipients.Add(recipient);
        }

        /// <summary>
        /// Clears every row and cell error, then checks each row; the final scan, not the last
        /// row's message, decides the result, so any flagged cell anywhere yields
        /// RecipientsContainsError. An empty grid passes.
        /// </summary>
        private bool ValidateRecipients(out string message)
        {
            message = null;
            foreach(DataGridViewRow row in _dataGridView_recipients.Rows)
            {
                row.ErrorText = null;
                foreach(var cell in row.Cells) ((DataGridViewCell)cell).ErrorText = null;
                var recipient = (IEmailNotificationRecipient)row.DataBoundItem;
                if(!ValidateRecipientName(recipient.Name, out message)) row.Cells[_column_name.Index].ErrorText = message;
                if(!ValidateEmail(recipient.eMail, out message)) row.Cells[_column_address.Index].ErrorText = message;
            }

            if(_dataGridView_recipients.Rows.OfType<DataGridViewRow>().Any(row => !string.IsNullOrEmpty(row.ErrorText) || row.Cells.OfType<DataGridViewCell>().Any(cell => !string.IsNullOrEmpty(cell.ErrorText))))
                message = Ralvatix.ObjectModel.NotificationService.Resources.Strings.RecipientsContainsError;
            return string.IsNullOrEmpty(message);
        }

        private static bool ValidateRecipientName(string name, out string message)
        {
            message = null;
            // Only null or empty fails; a name of spaces passes.
            if(string.IsNullOrEmpty(name)) message = Strings.RecipientNameNotSet;
            return string.IsNullOrEmpty(message);
        }

        private static bool ValidateEmail(string email, out string message)
        {
            // The address must be non-empty and pass EmailUtilities.VerifyEmail.
            message = !string.IsNullOrEmpty(email) && EmailUtilities.VerifyEmail(email) ? null : Strings.EmailAddressNotCorrect;

            return string.IsNullOrEmpty(message);
        }

        #region Form handlers

        private void OnEmailNotificationSettingsEditor_Load(object sender, EventArgs e)
        {
            if(Settings != null)
            {
                _comboBox_smtp.DataSource = new BindingList<SMTPServerSettings>(GetSMTPServers().ToArray());
                _comboBox_smtp.DisplayMember = "Name";
                _comboBox_smtp.ValueMember = "Name";
                if(!string.IsNullOrEmpty(Settings.SMTPServerName)) _comboBox_smtp.SelectedValue = Settings.SMTPServerName;
                // Only items of the concrete EmailNotificationRecipient type are copied into the
                // working list.
                foreach(var recipient in Settings.Recipients.OfType<EmailNotificationRecipient>()) _recipients.Add(recipient);
                _bindingSource_recipients.DataSource = _recipients;
            }

            UpdateToolbar();
            // The editor is disabled when there are no settings, no service, or the service is
            // read-only.
            Enabled = Settings != null && Settings.NotificationService != null && !Settings.NotificationService.IsReadOnly;
            IsDirty = false;
        }

        /// <summary>
        /// Puts the placeholder first, so index 0 always means no server selected; Union drops any
        /// server equal to one already yielded.
        /// </summary>
        private IEnumerable<SMTPServerSettings> GetSMTPServers()
        {
            return Settings == null
                ? Enumerable.Empty<SMTPServerSettings>()
                : new[] {new SMTPServerSettings(Strings.SMTPServerNotSelected)}.Union(((IEmailNotificationService)Settings.NotificationService).SMTPServers.OfType<SMTPServerSettings>());
        }

        private void UpdateToolbar()
        {
            _button_remove.Enabled = _dataGridView_recipients.SelectedRows.Count > 0;
            // Moving needs exactly one selected row and CanMoveItem to accept a shift of -1 (up)
            // or +1 (down) for the current item.
            _button_moveUp.Enabled = _dataGridView_recipients.SelectedRows.Count == 1 && _recipients.CanMoveItem(_bindingSource_recipients.Current, -1);
            _button_moveDown.Enabled = _dataGridView_recipients.SelectedRows.Count == 1 && _recipients.CanMoveItem(_bindingSource_recipients.Current, 1);
        }

        private void OnButton_edit_Click(object sender, EventArgs e)
        {
            if(Settings == null) return;
            // Undo is enabled only while the nested server editor runs; finally turns it off even
            // if that editor throws.
            try
            {
                UndoPolicy.Current.EnableUndo();
                SmtpServersEditor.EditSmtpServers(!Enabled, UndoPolicy.Current, (IEmailNotificationService)Settings.NotificationService);
            }
            finally
            {
                UndoPolicy.Current.DisableUndo();
            }

            var selectedName = _comboBox_smtp.SelectedValue as string;
            var servers = GetSMTPServers().ToArray();
            _comboBox_smtp.DataSource = new BindingList<SMTPServerSettings>(servers);
            // The list is rebuilt after editing, so the choice is kept by name, not by position.
            // If the name is gone, fall back to index 0, the "not selected" entry.
            var selectedIndex = Array.FindIndex(servers, server => server.Name == selectedName);
            _comboBox_smtp.SelectedIndex = selectedIndex >= 0 ? selectedIndex : 0;

            // Uses |= so edits made before this click are not lost when the server list itself is
            // unchanged.
            IsDirty |= ((IEmailNotificationService)Settings.NotificationService).SMTPServers.IsDirty || ((IEmailNotificationService)Settings.NotificationService).SMTPServers.Any(s => s.IsDirty);
        }

        private void OnToolStripButton_addRecipient_Click(object sender, EventArgs e)
        {
            // AddNew raises AddingNew, whose handler supplies the new recipient object.
            _bindingSource_recipients.AddNew();
        }

        private void OnToolStripButton_removeRecipients_Click(object sender, EventArgs e)
        {
            // Removes from the highest index down so earlier removals don't shift the rows still
            // to be removed. With rows 1 and 3 selected, ascending order would remove 1, and index
            // 3 would then point at the former row 4.
            foreach(var row in _dataGridView_recipients.SelectedRows.OfType<DataGridViewRow>().OrderByDescending(row=>row.Index)) _bindingSource_recipients.RemoveAt(row.Index);
        }

        private void OnToolStripButton_up_Click(object sender, EventArgs e)
        {
            if(_bindingSource_recipients.Position < 0 || _bindingSource_recipients.Position > _bindingSource_recipients.Count) return;
            // The position is moved with the item so the same recipient stays selected.
            _recipients.Move(_bindingSource_recipients.Position, true);
            _bindingSource_recipients.Position--;
        }

        private void OnToolStripButton_down_Click(object sender, EventArgs e)
        {
            if(_bindingSource_recipients.Position < 0 || _bindingSource_recipients.Position > _bindingSource_recipients.Count) return;
            _recipients.Move(_bindingSource_recipients.Position, false);
            _bindingSource_recipients.Position++;
        }

        private void OnBindingSource_recipients_AddingNew(object sender, AddingNewEventArgs e)
        {
            // Passes the existing names and the default name to CreateUniqueName. The new
            // recipient has no address, so validation flags its address cell as soon as the row is
            // added.
            var name = _bindingSource_recipients.List.OfType<IEmailNotificationRecipient>().Select(recipient => recipient.Name).ToArray().CreateUniqueName(Strings.RecipientDefaultName);
            e.NewObject = new EmailNotificationRecipient(name);
        }

        private void OnBindingSource_recipients_ListChanged(object sender, ListChangedEventArgs e)
        {
            // Any add, remove, move or edit marks the editor dirty.
            IsDirty = true;
        }

        private void OnDataGridView_recipients_SelectionChanged(object sender, EventArgs e)
        {
            UpdateToolbar();
            string message;
            Validate(out message);
        }

        private void OnDataGridView_recipients_RowsAdded(object sender, DataGridViewRowsAddedEventArgs e)
        {
            string message;
            Validate(out message);
        }

        private void OnDataGridView_recipients_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            string message;
            Validate(out message);
        }

        private void OnDataGridView_recipients_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            // Only the name column is checked while typing; setting Cancel keeps focus in the cell
            // until it is non-empty. The row error is cleared once the message is null.
            if(e.ColumnIndex != _column_name.Index) return;
            string message;
            ValidateRecipientName((string)e.FormattedValue, out message);
            e.Cancel = !string.IsNullOrEmpty(message);
            _dataGridView_recipients.Rows[e.RowIndex].ErrorText = message;
        }

        private void OnComboBox_smtp_SelectionChangeCommitted(object sender, EventArgs e)
        {
            // This event fires only for user choices, so setting SelectedIndex in the edit handler
            // does not mark the editor dirty.
            IsDirty = true;
            _errorProvider.SetError(_comboBox_smtp, null);
        }

        #endregion
    }
}
