/*
 * Collects new tag bindings for a list of arguments in a three-column grid, with one row per
 * argument added in list order. Clicking a row's button opens a tag picker. The chosen tag becomes
 * a locator in that argument's context and is stored under the owner name and argument id. The
 * form only gathers these locators; the caller reads them from ArgumantsForChange after the dialog
 * closes.
 */
namespace Ralvatix.ObjectModel.Views
{
	using System;
	using System.Collections.Generic;
	using System.Windows.Forms;
	using Ralvatix.ObjectModel.Binding;
	using Ralvatix.ObjectModel.Resources;
	using Ralvatix.ObjectModel.TagManaging;
	using Ralvatix.Tools.Binding;
	using Ralvatix.Tools.Scripting;
	using Ralvatix.Tools.Scripting.Arguments;

	/// <summary>
	/// Binds several tag arguments to other tags at once: one row per argument, the new tag of a row
	/// is peeked in the project.
	/// </summary>
	internal sealed class GroupRebindingForm : Form
	{
		private readonly IArgumentHolder m_argumentHolder;
		private readonly List<Argument> m_arguments;
		/// <summary>
		/// A second pick for the same owner and argument id overwrites the first, so each key holds
		/// only the latest choice.
		/// </summary>
		private readonly Dictionary<KeyValuePair<string, Guid>, Locator> m_newLocators =
			new Dictionary<KeyValuePair<string, Guid>, Locator>();
		private readonly DataGridView m_grid = new DataGridView();

		public GroupRebindingForm(List<Argument> arguments, IArgumentHolder argumentHolder)
		{
			m_arguments = arguments;
			m_argumentHolder = argumentHolder;

			Text = Strings.RebindingArguments;
			Width = 640;
			Height = 360;
			StartPosition = FormStartPosition.CenterParent;

			m_grid.Dock = DockStyle.Fill;
			m_grid.AllowUserToAddRows = false;
			m_grid.AllowUserToDeleteRows = false;
			m_grid.RowHeadersVisible = false;
			m_grid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
			m_grid.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = Strings.Argument, ReadOnly = true });
			m_grid.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = Strings.TagName, ReadOnly = true });
			// With UseColumnTextForButtonValue off, each button shows its own cell value, which
			// starts as "..." and becomes the new locator's hint path once a tag is picked.
			m_grid.Columns.Add(new DataGridViewButtonColumn { HeaderText = Strings.NewBind, Text = "...", UseColumnTextForButtonValue = false });
			foreach (Argument argument in m_arguments)
			{
				m_grid.Rows.Add(argument.Name, argument.ObjectBinder.Locator.GetHintPath(GetContext(argument)), "...");
			}
			m_grid.CellContentClick += OnCellContentClick;

			var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
			var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
			var ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
			buttons.Controls.Add(cancel);
			buttons.Controls.Add(ok);
			AcceptButton = ok;
			CancelButton = cancel;

			// The Fill grid is added before the bottom-docked panel, so the panel docks first and
			// the grid takes the remaining space.
			Controls.Add(m_grid);
			Controls.Add(buttons);
		}

		/// <summary>
		/// New locators by (owner name, argument id); the owner name is empty for a single holder.
		/// </summary>
		public Dictionary<KeyValuePair<string, Guid>, Locator> ArgumantsForChange
		{
			get { return m_newLocators; }
		}

		private void OnCellContentClick(object sender, DataGridViewCellEventArgs e)
		{
			// Header clicks have a row index of -1, and only the button column, index 2, opens the
			// picker.
			if (e.RowIndex < 0 || e.ColumnIndex != 2)
				return;

			Argument argument = m_arguments[e.RowIndex];
			using (var selectTagForm = new SelectTagForm())
			{
				// A cancelled picker, or one with no tag selected, leaves both the dictionary and
				// the row unchanged.
				if (selectTagForm.ShowDialog(this) != DialogResult.OK || selectTagForm.SelectedTagDescriptor == null)
					return;

				TagDescriptor tag = selectTagForm.SelectedTagDescriptor;
				object context = GetContext(argument);
				Locator locator = TagDescriptorLocator.Load(tag, context, TagDescriptorLocator.GetPreferredPathType(tag, context));
				m_newLocators[new KeyValuePair<string, Guid>(GetOwnerName(argument), argument.Id)] = locator;
				m_grid.Rows[e.RowIndex].Cells[2].Value = locator.GetHintPath(context);
			}
		}

		private object GetContext(Argument argument)
		{
			var holder4 = m_argumentHolder as IArgumentHolder4;
			// An IArgumentHolder4 supplies a separate holder per argument; any other holder serves
			// as the context for all arguments.
			return holder4 == null ? m_argumentHolder : holder4.GetHolder(argument);
		}

		private string GetOwnerName(Argument argument)
		{
			var holder4 = m_argumentHolder as IArgumentHolder4;
			string ownerName;
			// Empty when the holder is not an IArgumentHolder4 or has no owner name recorded for
			// this argument.
			return holder4 != null && holder4.ArgsWithOwnerName.TryGetValue(argument, out ownerName) ? ownerName : string.Empty;
		}
	}
}
