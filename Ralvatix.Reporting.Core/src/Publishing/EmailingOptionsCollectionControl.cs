/*
 * Settings page for e-mailing reports, built in code: text fields for sender, reply address,
 * subject and attachment name templates, a dialog for the body, a list of named recipient lists
 * and a grid of the selected list's addresses. All edits go to local copies and mark the page
 * dirty. Validate checks the list names, and ApplyChanges writes the fields, rebuilds the
 * collection's items from the editors and sets the default list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Ralvatix.Reporting.Core.Resources;
using Ralvatix.Tools;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;

namespace Ralvatix.Reporting.Core.Publishing
{
	/// <summary>
	/// Settings page of the report manager for e-mailing: the sender, reply address, subject and
	/// attachment name templates and body shared by all report messages, and the named lists of
	/// recipients (address, format). Edits copies; ApplyChanges writes them to the collection.
	/// </summary>
	public sealed class EmailingOptionsCollectionControl : UserControl, IPropertySheet, IDirtyState, IHelpAvailable
	{
		private readonly EmailingOptionsCollection m_emailingOptions;
		/// <summary>
		/// Each entry pairs a list name with its editable rows; its index matches the item at the
		/// same index in m_listNames, which the selection handler relies on.
		/// </summary>
		private readonly List<KeyValuePair<string, BindingList<EmailAddressEditor>>> m_lists = new List<KeyValuePair<string, BindingList<EmailAddressEditor>>>();
		private readonly TextBox m_from = new TextBox();
		private readonly TextBox m_replyTo = new TextBox();
		private readonly TextBox m_subject = new TextBox();
		private readonly TextBox m_attachmentName = new TextBox();
		private readonly ListBox m_listNames = new ListBox { Dock = DockStyle.Left, Width = 150 };
		private readonly DataGridView m_addresses = new DataGridView { Dock = DockStyle.Fill, AutoGenerateColumns = true };
		private string m_body;
		private string m_defaultItem;

		public EmailingOptionsCollectionControl() : this(new EmailingOptionsCollection(), false)
		{
		}

		public EmailingOptionsCollectionControl(EmailingOptionsCollection options, bool isReadOnly)
		{
			m_emailingOptions = options;
			// Set before the AddField calls, because AddField reads IsReadOnly for each text box.
			IsReadOnly = isReadOnly;

			var fields = new TableLayoutPanel { Dock = DockStyle.Top, ColumnCount = 2, AutoSize = true };
			AddField(fields, Strings.EmailFromAddress, m_from, options.FromAddress);
			AddField(fields, Strings.EmailReplyToAddress, m_replyTo, options.ReplyToAddress);
			AddField(fields, Strings.EmailSubject, m_subject, options.Subject);
			AddField(fields, Strings.EmailAttachmentName, m_attachmentName, options.AttacmentName);
			var body = new Button { Text = Strings.EmailBody, AutoSize = true };
			body.Click += OnBodyClick;
			fields.Controls.Add(body);
			m_body = options.Body;
			m_defaultItem = options.DefaultItem;

			var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true };
			var add = new Button { Text = Strings.Add, AutoSize = true, Enabled = !isReadOnly };
			var remove = new Button { Text = Strings.Remove, AutoSize = true, Enabled = !isReadOnly };
			var setDefault = new Button { Text = Strings.IsDefault, AutoSize = true, Enabled = !isReadOnly };
			add.Click += OnAddClick;
			remove.Click += OnRemoveClick;
			// Takes the selected name, or null when nothing is selected; ApplyChanges uses it only
			// if a list with that name still exists.
			setDefault.Click += delegate { m_defaultItem = m_listNames.SelectedItem as string; IsDirty = true; };
			buttons.Controls.AddRange(new Control[] { add, remove, setDefault });

			foreach (EmailingOptions list in options)
			{
				// Each stored address is wrapped in an editor row, so grid edits never touch the
				// immutable EmailAddress.
				var editors = new BindingList<EmailAddressEditor>(list.Emails.Select(address => new EmailAddressEditor(address)).ToList());
				AddList(list.Name, editors);
			}
			m_addresses.ReadOnly = isReadOnly;
			m_addresses.CellValueChanged += delegate { IsDirty = true; };
			m_listNames.SelectedIndexChanged += delegate
			{
				int index = m_listNames.SelectedIndex;
				// Shows the list at the same index; a negative index (no selection) empties the
				// grid.
				m_addresses.DataSource = index < 0 ? null : m_lists[index].Value;
			};

			Controls.Add(m_addresses);
			Controls.Add(m_listNames);
			Controls.Add(buttons);
			Controls.Add(fields);
			if (m_listNames.Items.Count > 0)
			{
				// Selecting the first list raises SelectedIndexChanged, which fills the grid.
				m_listNames.SelectedIndex = 0;
			}
			// Starts clean, so only changes made after construction mark the page dirty.
			IsDirty = false;
		}

		public IServiceProvider Services { get; set; }

		public bool IsReadOnly { get; private set; }

		public bool IsDirty { get; set; }

		/// <summary>
		/// Every list needs a unique, non-empty name without ';' (names are joined with ';' in a report).
		/// </summary>
		public bool Validate(out string message)
		{
			message = string.Empty;
			var names = m_lists.Select(list => list.Key).ToList();
			// Example: lists named "A" and "A" give a distinct count of 1 against 2 names, so
			// validation fails.
			if (names.Any(string.IsNullOrEmpty) || names.Any(name => name.Contains(";")) || names.Distinct().Count() != names.Count)
			{
				message = Strings.EmailingOptionsNameIsNotValid;
				return false;
			}
			return true;
		}

		public void ApplyChanges()
		{
			m_emailingOptions.FromAddress = m_from.Text;
			m_emailingOptions.ReplyToAddress = m_replyTo.Text;
			m_emailingOptions.Subject = m_subject.Text;
			m_emailingOptions.AttacmentName = m_attachmentName.Text;
			m_emailingOptions.Body = m_body;
			// The items are rebuilt from scratch in m_lists order, since EmailingOptions instances
			// cannot be changed in place.
			m_emailingOptions.Clear();
			foreach (var list in m_lists)
			{
				// Rows with an empty address are dropped, since the EmailAddress constructor
				// checks that the address is not null or empty.
				m_emailingOptions.Add(new EmailingOptions(list.Key, list.Value.Where(editor => !string.IsNullOrEmpty(editor.Address)).Select(editor => editor.Create()).ToArray()));
			}
			// The default is set only when it names a surviving list; a removed or never-chosen
			// default leaves the collection's default untouched.
			if (!string.IsNullOrEmpty(m_defaultItem) && m_lists.Any(list => list.Key == m_defaultItem))
			{
				m_emailingOptions.DefaultItem = m_defaultItem;
			}
		}

		public bool IsHelpAvailable
		{
			get { return true; }
		}

		public void ShowHelp()
		{
			HelpUtilities.ShowTopic(this, "reportmanager_emailing");
		}

		private void AddField(TableLayoutPanel panel, string caption, TextBox box, string value)
		{
			box.Text = value ?? string.Empty;
			box.Width = 300;
			box.ReadOnly = IsReadOnly;
			box.TextChanged += delegate { IsDirty = true; };
			panel.Controls.Add(new Label { Text = caption, AutoSize = true });
			panel.Controls.Add(box);
		}

		private void AddList(string name, BindingList<EmailAddressEditor> editors)
		{
			editors.ListChanged += delegate { IsDirty = true; };
			m_lists.Add(new KeyValuePair<string, BindingList<EmailAddressEditor>>(name, editors));
			m_listNames.Items.Add(name);
		}

		private void OnAddClick(object sender, EventArgs e)
		{
			var names = m_lists.Select(list => list.Key).ToList();
			string name = Strings.DefaultEmailingOptionsName;
			// Example: if the default name and that name with "1" are both taken, the loop ends
			// with the name followed by "2".
			for (int i = 1; names.Contains(name); i++)
			{
				name = Strings.DefaultEmailingOptionsName + i;
			}
			AddList(name, new BindingList<EmailAddressEditor>());
			m_listNames.SelectedIndex = m_listNames.Items.Count - 1;
			IsDirty = true;
		}

		private void OnRemoveClick(object sender, EventArgs e)
		{
			int index = m_listNames.SelectedIndex;
			if (index >= 0)
			{
				// Removes from both m_lists and the list box so their indices stay aligned.
				m_lists.RemoveAt(index);
				m_listNames.Items.RemoveAt(index);
				IsDirty = true;
			}
		}

		private void OnBodyClick(object sender, EventArgs e)
		{
			using (var dialog = new EmailBodyTextEditorDialog(IsReadOnly))
			{
				dialog.BodyTextEditorControl.TextBody = m_body ?? string.Empty;
				// The body is replaced only when the dialog is confirmed with OK.
				if (dialog.ShowDialog(this) == DialogResult.OK)
				{
					m_body = dialog.BodyTextEditorControl.TextBody;
					IsDirty = true;
				}
			}
		}
	}
}
