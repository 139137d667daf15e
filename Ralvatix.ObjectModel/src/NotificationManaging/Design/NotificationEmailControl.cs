/*
 * Edits one e-mail notification in a WinForms panel. Open binds an INotificationEmail as Owner,
 * fills the sender sub-control and an address grid from it, and then wires the editor and grid
 * events. Text edits and grid row changes flow back into the owner through per-field handlers and
 * RefreshData. Owner change events flow the other way through OnPropertyChanged, which reloads
 * every editor. Both directions share the owner's events, so each write-back briefly detaches
 * OnPropertyChanged to keep the two from feeding each other. Template buttons fill one shared
 * context menu with placeholder descriptions and paste the chosen one into the matching editor.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using Ralvatix.Tools.UIBlocks;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.InterfaceProvider;
using Ralvatix.InterfaceProvider.Interfaces;

using Ralvatix.ObjectModel.NotificationManaging.NotificationEmail;
using Ralvatix.ObjectModel.Resources;

namespace Ralvatix.ObjectModel.NotificationManaging.Design
{
    /// <summary>
    /// Editor panel for one INotificationEmail. It mirrors the owner's properties into the sender
    /// sub-control and the address grid, and writes edits back only while the owner is a
    /// NotificationEmail.NotificationEmail that is not read-only.
    /// </summary>
    public class NotificationEmailControl : UserControl,IEditor, INotificationControl
    {
        /// <summary>
        /// Row type for the address grid. The grid column binds to Address by name, so renaming the
        /// property breaks the binding.
        /// </summary>
        public sealed class EmailAddress
        {
            /// <summary>
            /// The binding list needs a public parameterless constructor to add a row when the user
            /// types into the grid's new-row line. The address starts empty, and RefreshData skips
            /// empty addresses until one is typed.
            /// </summary>
            public EmailAddress()
            {
                this.Address = string.Empty;
            }
            public EmailAddress(string address)
            {
                this.Address = address;
            }
            public string Address { get; set; }
        }

        public NotificationEmailControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Only Open sets this. It is null until the first Open, which is why OnPropertyChanged
        /// checks it before reading anything.
        /// </summary>
        public INotificationEmail Owner { get; private set; }
        /// <summary>
        /// Builds a fresh list on every read, dropping null and empty addresses, so edits in the
        /// grid never touch Owner.EmailAddresses directly. RefreshData pushes them back.
        /// </summary>
        private BindingList<EmailAddress> BindingListEmailAddresses
        {
            // Must only be read while Owner is non-null, because it dereferences Owner at once.
            // OnPropertyChanged makes that check before reading it.
            get
            {
                BindingList<EmailAddress> emailAddresses = new BindingList<EmailAddress>();
                if (Owner.EmailAddresses != null)
                {
                    foreach (string address in Owner.EmailAddresses)
                    {
                        // Example: owner addresses {"a@x", "", null, "b@y"} give a list of two
                        // rows, a@x and b@y, in that order.
                        if (!string.IsNullOrEmpty(address))
                        {
                            emailAddresses.Add(new EmailAddress(address));
                        }
                    }
                }
                return emailAddresses;
            }
        }

        #region IEditor Members

        /// <summary>
        /// The hosting window needs no setup here. The event wiring for this control happens in
        /// Open.
        /// </summary>
        public void Initialize(IWnd window)
        {
        }
        #endregion

        #region IDocumentControl Members

        /// <summary>
        /// Throws on null. Handlers from an earlier call are detached before they are attached
        /// again.
        /// </summary>
        public void Open(INotificationEmail notificationEmail)
        {
            Constraints.CheckNotNull(notificationEmail, "notification");
            // A previous owner was only subscribed if it was the concrete class, so only then is
            // there anything to detach.
            NotificationEmail.NotificationEmail previous = this.Owner as NotificationEmail.NotificationEmail;
            if (previous != null)
            {
                previous.PropertyChanged -= this.OnPropertyChanged;
                previous.IsReadOnlyChanged -= this.OnPropertyChanged;
                // Open never attaches EmailAddressesChanged, but RefreshData attaches it after its
                // first write-back, so it is removed here too.
                previous.EmailAddressesChanged -= this.OnPropertyChanged;
            }
            this.Owner = notificationEmail;
            if (this.Owner != null)
            {
                // Removing first keeps each handler attached at most once across repeated Open
                // calls. Removing with a new delegate instance works because delegates compare
                // equal by target and method.
                this.m_emailOptionsSenderControl.FromEdit.TextChanged -= new EventHandler(this.FromTextChanged);
                this.m_emailOptionsSenderControl.ReplyEdit.TextChanged -= new EventHandler(this.ReplyTextChanged);
                this.m_emailOptionsSenderControl.SubjectEdit.TextChanged -= new EventHandler(this.SubjectTextChanged);
                this.m_emailOptionsSenderControl.NameEdit.TextChanged -= new EventHandler(this.NameTextChanged);
                this.m_emailOptionsSenderControl.BodyEdit.TextChanged -= new EventHandler(this.BodyTextChanged);
                this.m_emailOptionsSenderControl.SampleText.TextChanged -= new EventHandler(this.SampleTextChanged);
                this.m_emailOptionsSenderControl.SubjectButton.Click -= new EventHandler(this.OnSelectSubjectTemplateButton);
                this.m_emailOptionsSenderControl.NameButton.Click -= new EventHandler(this.OnSelectAttachmentTemplateButton);
                this.m_emailOptionsSenderControl.BodyButton.Click -= new EventHandler(this.OnSelectBodyTemplateButton);
                // The grid handlers follow the same pattern, so rebinding the grid during the fill
                // below does not reach RefreshData.
                this.m_dataGridView.RowValidating -= this.OnRowValidating;
                this.m_dataGridView.RowsRemoved -= this.OnRowsRemoved;
                // Fills the editors before the TextChanged handlers are attached, so this first
                // fill does not write the same values back to the owner.
                this.OnPropertyChanged(this, EventArgs.Empty);
                this.m_emailOptionsSenderControl.FromEdit.TextChanged += new EventHandler(this.FromTextChanged);
                this.m_emailOptionsSenderControl.ReplyEdit.TextChanged += new EventHandler(this.ReplyTextChanged);
                this.m_emailOptionsSenderControl.SubjectEdit.TextChanged += new EventHandler(this.SubjectTextChanged);
                this.m_emailOptionsSenderControl.NameEdit.TextChanged += new EventHandler(this.NameTextChanged);
                this.m_emailOptionsSenderControl.BodyEdit.TextChanged += new EventHandler(this.BodyTextChanged);
                this.m_emailOptionsSenderControl.SampleText.TextChanged += new EventHandler(this.SampleTextChanged);
                this.m_emailOptionsSenderControl.SubjectButton.Click += new EventHandler(this.OnSelectSubjectTemplateButton);
                this.m_emailOptionsSenderControl.NameButton.Click += new EventHandler(this.OnSelectAttachmentTemplateButton);
                this.m_emailOptionsSenderControl.BodyButton.Click += new EventHandler(this.OnSelectBodyTemplateButton);
                this.m_dataGridView.RowValidating += this.OnRowValidating;
                this.m_dataGridView.RowsRemoved += this.OnRowsRemoved;

                // Only the concrete class raises change events. Any other INotificationEmail is
                // shown once and not refreshed afterwards.
                NotificationEmail.NotificationEmail notification = this.Owner as NotificationEmail.NotificationEmail;
                // EmailAddressesChanged is left out here. It is attached by the first RefreshData
                // that writes addresses back.
                if (notification != null)
                {
                    notification.PropertyChanged += this.OnPropertyChanged;
                    notification.IsReadOnlyChanged += this.OnPropertyChanged;
                }
            }
        }

        /// <summary>
        /// The six TextChanged handlers share one pattern. Each detaches OnPropertyChanged,
        /// assigns, then reattaches. Without that, the assignment would reload every editor from
        /// the owner while the user is typing, which can overwrite other fields and reset the
        /// caret.
        /// </summary>
        private void FromTextChanged(object sender, EventArgs e)
        {
            NotificationEmail.NotificationEmail notification = this.Owner as NotificationEmail.NotificationEmail;
            // A read-only owner, or an owner of another INotificationEmail type, leaves the typed
            // text in the editor without storing it.
            if ((notification != null) && (!notification.IsReadOnly))
            {
                notification.PropertyChanged -= this.OnPropertyChanged;
                notification.EmailFrom = this.m_emailOptionsSenderControl.FromEdit.Text;
                // Reattached at once, so changes made to the owner from elsewhere still reload
                // this panel.
                notification.PropertyChanged += this.OnPropertyChanged;
            }
        }

        private void ReplyTextChanged(object sender, EventArgs e)
        {
            NotificationEmail.NotificationEmail notification = this.Owner as NotificationEmail.NotificationEmail;
            // Same pattern as FromTextChanged. Only the editor read and the owner property written
            // differ.
            if ((notification != null) && (!notification.IsReadOnly))
            {
                notification.PropertyChanged -= this.OnPropertyChanged;
                notification.EmailReplyTo = this.m_emailOptionsSenderControl.ReplyEdit.Text;
                notification.PropertyChanged += this.OnPropertyChanged;
            }
        }

        private void SubjectTextChanged(object sender, EventArgs e)
        {
            NotificationEmail.NotificationEmail notification = this.Owner as NotificationEmail.NotificationEmail;
            if ((notification != null) && (!notification.IsReadOnly))
            {
                notification.PropertyChanged -= this.OnPropertyChanged;
                notification.EmailSubject = this.m_emailOptionsSenderControl.SubjectEdit.Text;
                notification.PropertyChanged += this.OnPropertyChanged;
            }
        }

        private void NameTextChanged(object sender, EventArgs e)
        {
            NotificationEmail.NotificationEmail notification = this.Owner as NotificationEmail.NotificationEmail;
            if ((notification != null) && (!notification.IsReadOnly))
            {
                notification.PropertyChanged -= this.OnPropertyChanged;
                notification.EmailName = this.m_emailOptionsSenderControl.NameEdit.Text;
                notification.PropertyChanged += this.OnPropertyChanged;
            }
        }

        private void BodyTextChanged(object sender, EventArgs e)
        {
            NotificationEmail.NotificationEmail notification = this.Owner as NotificationEmail.NotificationEmail;
            if ((notification != null) && (!notification.IsReadOnly))
            {
                notification.PropertyChanged -= this.OnPropertyChanged;
                notification.EmailBody = this.m_emailOptionsSenderControl.BodyEdit.Text;
                notification.PropertyChanged += this.OnPropertyChanged;
            }
        }

        private void SampleTextChanged(object sender, EventArgs e)
        {
            NotificationEmail.NotificationEmail notification = this.Owner as NotificationEmail.NotificationEmail;
            if ((notification != null) && (!notification.IsReadOnly))
            {
                notification.PropertyChanged -= this.OnPropertyChanged;
                notification.EmailSample = this.m_emailOptionsSenderControl.SampleText.Text;
                notification.PropertyChanged += this.OnPropertyChanged;
            }
        }

        /// <summary>
        /// Reloads all editors and rebuilds the grid's data source from the owner. Setting the edit
        /// texts here raises TextChanged, which writes the same values back. Editing is disabled
        /// while the owner is read-only.
        /// </summary>
        private void OnPropertyChanged(object sender, EventArgs e)
        {
            // Returns early only before the first Open. Open rejects null, so after it Owner
            // always has a value.
            if (Owner == null)
            {
                return;
            }
            this.m_emailOptionsSenderControl.From = this.Owner.EmailFrom;
            this.m_emailOptionsSenderControl.Reply = this.Owner.EmailReplyTo;
            this.m_emailOptionsSenderControl.Subject = this.Owner.EmailSubject;
            this.m_emailOptionsSenderControl.NameEdit.Text = this.Owner.EmailName;
            this.m_emailOptionsSenderControl.Body = this.Owner.EmailBody;
            this.m_emailOptionsSenderControl.Sample = this.Owner.EmailSample;
            // A new list replaces the data source on every reload, so the grid rebinds to fresh
            // rows instead of keeping its old row objects.
            m_bindingSource.DataSource = BindingListEmailAddresses;

            // IsReadOnlyChanged is attached to this handler in Open, so toggling read-only on the
            // owner enables or disables both editors immediately.
            bool isEnabled = !this.Owner.IsReadOnly;
            this.m_emailOptionsSenderControl.Enabled = isEnabled;
            this.m_dataGridView.Enabled = isEnabled;
        }

        /// <summary>
        /// Ordinal, order-sensitive comparison. Lists that differ only in order count as different.
        /// Both arguments must be non-null.
        /// </summary>
        private static bool EqualLists(IList<string> list1, IList<string> list2)
        {
            // Example: [a, b] against [a, b, c] stops at the count check, and [a, b] against [a,
            // c] stops at index 1. String != is ordinal and case-sensitive, so A@x and a@x count
            // as different.
            bool notEqualLists = (list1.Count != list2.Count);
            if (!notEqualLists)
            {
                for (int i = 0; i < list1.Count; i++)
                {
                    if (list1[i] != list2[i])
                    {
                        notEqualLists = true;
                        break;
                    }
                }
            }
            return !notEqualLists;
        }

        /// <summary>
        /// Deleting rows and leaving a row both resync the owner's address list from the grid.
        /// </summary>
        private void OnRowsRemoved(object sender, DataGridViewRowsRemovedEventArgs e)
        {
            // RefreshData reads the bound list rather than the grid rows, so it sees the list
            // after the removal.
            RefreshData();
        }

        private void OnRowValidating(object sender, DataGridViewCellCancelEventArgs e)
        {
            RefreshData();
        }

        /// <summary>
        /// Collects the non-empty grid addresses and assigns them only when they differ from the
        /// owner's list. This avoids a change notification on every row validation.
        /// A null Owner.EmailAddresses always counts as different.
        /// </summary>
        private void RefreshData()
        {
            // The design-time data source set in InitializeComponent is a Type, not a list, so the
            // cast fails and nothing is written until OnPropertyChanged binds a list.
            BindingList<EmailAddress> emailAddresses = m_bindingSource.DataSource as BindingList<EmailAddress>;
            if (emailAddresses == null)
            {
                return;
            }
            List<string> resultAddresses = new List<string>();
            // Example: rows a@x, (empty), b@y give [a@x, b@y]. Against an owner list [a@x, b@y]
            // nothing is assigned. Against [b@y, a@x] the grid order is written to the owner.
            foreach (EmailAddress emailAddress in emailAddresses)
            {
                string str = emailAddress.Address;
                if (!string.IsNullOrEmpty(str))
                {
                    resultAddresses.Add(str);
                }
            }
            // Owner is non-null here because the grid handlers that lead to this method are
            // attached only after Open has set it.
            if ((Owner.EmailAddresses == null) || !EqualLists(resultAddresses, Owner.EmailAddresses))
            {
                NotificationEmail.NotificationEmail notification = 
                    Owner as NotificationEmail.NotificationEmail;
                if ((notification != null) && 
                    (!notification.IsReadOnly))
                {
                    // Detached during the assignment so the grid is not rebound, which would drop
                    // its current row, while it is still raising row events.
                    notification.EmailAddressesChanged -= OnPropertyChanged;
                    // The owner receives the list built in this call, a new one each time.
                    notification.EmailAddresses = resultAddresses;
                    notification.EmailAddressesChanged += OnPropertyChanged;
                }
            }
        }

        #endregion

        #region ISelect Members

        public INotification OpenedNotification
        {
            // Returns the owner whatever its concrete type, or null before any Open.
            get { return Owner; }
        }

        /// <summary>
        /// A notification that is not an INotificationEmail becomes null and is ignored.
        /// </summary>
        public void OpenNotification(INotification openingNotification)
        {
            // The cast expression has type INotificationEmail, so overload resolution picks the
            // other overload and this is not a recursive call.
            OpenNotification(openingNotification as INotificationEmail);
        }
        public void OpenNotification(INotificationEmail openingNotification)
        {
            if (openingNotification != null)
            {
                this.Open(openingNotification);
                // Focus is taken only when a notification was actually opened.
                this.Focus();
            }
        }
        #endregion

        #region ISelectSource Members

        public event EventHandler SelectedItemChanging;
        public event EventHandler SelectedItemChanged;
        public object GetSelectedItem(object context)
        {
            // Returns the same object as OpenedNotification. The context argument is not used.
            return Owner;
        }

        /// <summary>
        /// Wraps the owner alone, even when it is null.
        /// </summary>
        public ComplexObject[] GetSelectedItems(object context)
        {
            List<ComplexObject> selection = new List<ComplexObject>();
            // Example: with an opened owner, the result has length 1 and holds one wrapper around
            // a one-element INotificationEmail array.
            selection.Add(new ComplexObject(new INotificationEmail[] { Owner }));
            return selection.ToArray();
        }
        #endregion

        #region IUndoable Members
        public UndoPolicy SpecialUndoPolicy
        {
            get { return null; }
        }
        #endregion

        #region IDataProvider Members

        /// <summary>
        /// The change handlers write edits to the owner as they happen, so Save adds no step of its
        /// own.
        /// </summary>
        public void Save()
        {
        }
        #endregion

        #region IDialogProvider Members

        public void OnLoad()
        {
        }
        #endregion

        #region IDisplayPropertyListener Members

        public void OnDisplayProperty(object o)
        {
        }
        #endregion

        #region IWndListener Members

        public void OnWndActivated(IWnd wnd)
        {
        }

        public void OnWndClosed(IWnd wnd)
        {
        }
        #endregion

        /// <summary>
        /// The menu is shared by the three template buttons, so it is rebuilt with the matching
        /// handler on each click. It opens just below the button's lower edge.
        /// </summary>
        private void OnSelectSubjectTemplateButton(object sender, EventArgs e)
        {
            // Clearing first drops the items, and their handlers, left by whichever button opened
            // the menu last.
            this.m_contextMenu.MenuItems.Clear();
            string[] parts = NotificationEmail.NotificationEmailUtilities.EmailNameTemplateParts;
            foreach (string part in parts)
            {
                // Each item's text is a placeholder description, and clicking it goes to the
                // subject handler.
                m_contextMenu.MenuItems.Add(part, new EventHandler(this.OnSubjectTemplateMenu));
            }
            Point pt = new Point(0, m_emailOptionsSenderControl.SubjectButton.Height);
            // The point is in button coordinates, so (0, Height) is the button's bottom-left
            // corner.
            m_contextMenu.Show(m_emailOptionsSenderControl.SubjectButton, pt);
        }
        private void OnSubjectTemplateMenu(object sender, EventArgs e)
        {
            // The menu text is the full description. Only its leading token is pasted as the
            // placeholder.
            string text = ((MenuItem)sender).Text;
            m_emailOptionsSenderControl.SubjectPaste(NotificationEmailUtilities.GetTemplatePartFormDescription(text));
        }
        /// <summary>
        /// The attachment name uses the same placeholder set as the subject.
        /// </summary>
        private void OnSelectAttachmentTemplateButton(object sender, EventArgs e)
        {
            // Same sequence as the subject button. Only the item handler and the anchor button
            // differ.
            this.m_contextMenu.MenuItems.Clear();
            string[] parts = NotificationEmail.NotificationEmailUtilities.EmailNameTemplateParts;
            foreach (string part in parts)
            {
                m_contextMenu.MenuItems.Add(part, new EventHandler(this.OnAttachmentTemplateMenu));
            }
            Point pt = new Point(0, m_emailOptionsSenderControl.NameButton.Height);
            m_contextMenu.Show(m_emailOptionsSenderControl.NameButton, pt);
        }
        private void OnAttachmentTemplateMenu(object sender, EventArgs e)
        {
            // The cast holds because only MenuItems built in OnSelectAttachmentTemplateButton are
            // wired to this handler.
            string text = ((MenuItem)sender).Text;
            m_emailOptionsSenderControl.AttachmentNamePaste(NotificationEmailUtilities.GetTemplatePartFormDescription(text));
        }
        private void OnSelectBodyTemplateButton(object sender, EventArgs e)
        {
            this.m_contextMenu.MenuItems.Clear();
            // The body uses its own list of placeholder parts, separate from the one shared by
            // subject and attachment name.
            string[] parts = NotificationEmail.NotificationEmailUtilities.EmailBodyTemplateParts;
            foreach (string part in parts)
            {
                m_contextMenu.MenuItems.Add(part, new EventHandler(this.OnBodyTemplateMenu));
            }
            Point pt = new Point(0, m_emailOptionsSenderControl.BodyButton.Height);
            m_contextMenu.Show(m_emailOptionsSenderControl.BodyButton, pt);
        }
        private void OnBodyTemplateMenu(object sender, EventArgs e)
        {
            string text = ((MenuItem)sender).Text;
            // Same description-to-placeholder step as the subject and attachment menus, pasted
            // through the body editor instead.
            m_emailOptionsSenderControl.BodyPaste(NotificationEmailUtilities.GetTemplatePartFormDescription(text));
        }

        /// <summary>
        /// Detaches from the owner's events so the owner does not keep this disposed control alive
        /// or call into it. EmailAddressesChanged is detached as well, since RefreshData leaves it
        /// attached.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // InitializeComponent always creates components, so this branch runs whenever a
            // constructed control is disposed explicitly. Finalizer calls, with disposing false,
            // skip it.
            if (disposing && (components != null))
            {
                NotificationEmail.NotificationEmail notification =
                    Owner as NotificationEmail.NotificationEmail;
                if (notification != null)
                {
                    notification.PropertyChanged -= OnPropertyChanged;
                    notification.IsReadOnlyChanged -= OnPropertyChanged;
                    notification.EmailAddressesChanged -= OnPropertyChanged;
                }
                components.Dispose();
            }
            // Base disposal runs in both cases and disposes the child controls, including the grid
            // and the sender control.
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer setup. AutoGenerateColumns is off, so the grid shows only the Address column,
        /// bound through the binding source. Layout and texts come from the resource file. Turning
        /// sorting off keeps the row order equal to the owner's list order, which EqualLists
        /// compares position by position.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NotificationEmailControl));
            this.m_emailOptionsSenderControl = new Ralvatix.Tools.UIBlocks.EmailOptionsSenderControl();
            this.m_bindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.m_contextMenu = new System.Windows.Forms.ContextMenu();
            this.m_dataGridView = new System.Windows.Forms.DataGridView();
            this.m_addressDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.m_bindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_dataGridView)).BeginInit();
            this.SuspendLayout();
            // 
            // m_emailOptionsSenderControl
            // 
            this.m_emailOptionsSenderControl.AttachmentName = "";
            this.m_emailOptionsSenderControl.Body = "";
            this.m_emailOptionsSenderControl.From = "";
            resources.ApplyResources(this.m_emailOptionsSenderControl, "m_emailOptionsSenderControl");
            this.m_emailOptionsSenderControl.Name = "m_emailOptionsSenderControl";
            this.m_emailOptionsSenderControl.Reply = "";
            this.m_emailOptionsSenderControl.Sample = "";
            this.m_emailOptionsSenderControl.Subject = "";
            // 
            // m_bindingSource
            // 
            this.m_bindingSource.DataSource = typeof(NotificationEmailControl.EmailAddress);
            // 
            // m_dataGridView
            // 
            this.m_dataGridView.AutoGenerateColumns = false;
            this.m_dataGridView.BackgroundColor = System.Drawing.SystemColors.Window;
            this.m_dataGridView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.m_dataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.m_dataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.m_addressDataGridViewTextBoxColumn});
            this.m_dataGridView.DataSource = this.m_bindingSource;
            resources.ApplyResources(this.m_dataGridView, "m_dataGridView");
            this.m_dataGridView.Name = "m_dataGridView";
            this.m_dataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            // 
            // m_addressDataGridViewTextBoxColumn
            // 
            this.m_addressDataGridViewTextBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.m_addressDataGridViewTextBoxColumn.DataPropertyName = "Address";
            resources.ApplyResources(this.m_addressDataGridViewTextBoxColumn, "m_addressDataGridViewTextBoxColumn");
            this.m_addressDataGridViewTextBoxColumn.Name = "m_addressDataGridViewTextBoxColumn";
            this.m_addressDataGridViewTextBoxColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_dataGridView);
            this.Controls.Add(this.m_emailOptionsSenderControl);
            this.Name = "NotificationEmailControl";
            ((System.ComponentModel.ISupportInitialize)(this.m_bindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_dataGridView)).EndInit();
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Owns the binding source, so disposing it in Dispose releases the source too.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private EmailOptionsSenderControl m_emailOptionsSenderControl;
        /// <summary>
        /// Sits between the grid and the address list. OnPropertyChanged replaces its DataSource,
        /// and RefreshData reads that list back.
        /// </summary>
        private System.Windows.Forms.BindingSource m_bindingSource;
        /// <summary>
        /// One menu shared by all three template buttons, refilled on each click.
        /// </summary>
        private System.Windows.Forms.ContextMenu m_contextMenu;
        private System.Windows.Forms.DataGridView m_dataGridView;
        private System.Windows.Forms.DataGridViewTextBoxColumn m_addressDataGridViewTextBoxColumn;
    }
}
