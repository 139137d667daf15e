/*
 * Proposes a new name for each item whose name collides with others, shows the proposals in an
 * editable grid and hands the accepted names back. Each constructor builds one Entry per input
 * item in _names, passing as names to avoid both the item's own conflict list and every name
 * already proposed for earlier items. The grid runs in virtual mode: it reads cells through
 * OnCellValueNeeded and stores edits of the second column through OnCellValuePushed, once
 * OnCellValidating has accepted them. After the dialog closes, QueryResult returns the
 * item-to-name mapping and DoRename writes it to the items.
 */
using System;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Ralvatix.Tools.NameTemplates;
using Ralvatix.Tools.Resources;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Tools.UIBlocks
{
	/// <summary>
	/// Summary description for CollisionNamesDialog.
	/// </summary>
	public partial class CollisionNamesDialog : System.Windows.Forms.Form
	{
		/// <summary>
		/// Each input pair is an item and the names its new name must not take.
		/// </summary>
		public CollisionNamesDialog(IEnumerable<KeyValuePair<INamed, StringCollection>> conflictingNamesTable)
		{
			Constraints.CheckNotNull(conflictingNamesTable, "conflictingNamesTable");

			foreach (KeyValuePair<INamed, StringCollection> pair in conflictingNamesTable)
			{
				StringCollection namesToExclude = new StringCollection();

				foreach (string name in pair.Value)
				{
					namesToExclude.Add(name);
				}

				// Earlier entries' proposals join the names to avoid, so when items A and B carry
				// the same name, B's proposal is generated with A's proposal already counted as
				// taken.
				foreach (Entry entry in _names)
				{
					namesToExclude.Add(entry.NewName);
				}

				string newName = NameGenerator.GetUniqueName(pair.Key.Name, namesToExclude.Cast<string>().ToList<string>());

				// The entry keeps the caller's collection, not namesToExclude, so OnCellValidating
				// checks clashes with other rows in a separate loop.
				Entry nameAndTempToExclude = new Entry(pair.Key, newName, pair.Value);
				_names.Add(nameAndTempToExclude);
			}

			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// The grid exists only after InitializeComponent; in virtual mode RowCount alone sets
			// how many rows OnCellValueNeeded is asked to fill.
			this.m_dataGridView.RowCount = _names.Count;
			this.m_errorProvider.SetIconAlignment(this.m_dataGridView, ErrorIconAlignment.TopRight);
		}

		/// <summary>
		/// Same flow as the other constructor, except each pair also carries a template; a null or
		/// empty template falls back to the template-free GetUniqueName overload.
		/// </summary>
		public CollisionNamesDialog(IEnumerable<KeyValuePair<KeyValuePair<INamed, StringCollection>, string>> conflictingNamesTable)
		{
			Constraints.CheckNotNull(conflictingNamesTable, "conflictingNamesTable");

			foreach (KeyValuePair<KeyValuePair<INamed, StringCollection>, string> pair in conflictingNamesTable)
			{
				KeyValuePair<INamed, StringCollection> itemAndNames = pair.Key;
				string template = pair.Value;

				StringCollection namesToExclude = new StringCollection();

				foreach (string name in itemAndNames.Value)
				{
					namesToExclude.Add(name);
				}

				foreach (Entry entry in _names)
				{
					namesToExclude.Add(entry.NewName);
				}

				string newName;

				if (string.IsNullOrEmpty(template))
				{
					newName = NameGenerator.GetUniqueName(itemAndNames.Key.Name, namesToExclude.Cast<string>().ToList<string>());
				}
				else
				{
					newName = NameGenerator.GetUniqueName(itemAndNames.Key.Name, template, namesToExclude.Cast<string>().ToList<string>());
				}

				Entry nameAndTempToExclude = new Entry(itemAndNames.Key, newName, itemAndNames.Value);
				_names.Add(nameAndTempToExclude);
			}

			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			this.m_dataGridView.RowCount = _names.Count;
			this.m_errorProvider.SetIconAlignment(this.m_dataGridView, ErrorIconAlignment.TopRight);
		}

		[Obsolete("Нужно использовать метод DoRename этого диалога.", false)]
		public Dictionary<string, string> NewNamesCollection
		{
			get
			{
				// Keyed by the old name, so if two items share one, the later entry's proposal
				// overwrites the earlier one.
				Dictionary<string, string> namesDictionary = new Dictionary<string, string>(_names.Count);

				foreach (Entry entry in _names)
				{
					namesDictionary[entry.ItemToRename.Name] = entry.NewName;
				}

				return namesDictionary;
			}
		}

		public IDictionary<INamed, string> QueryResult()
		{
			IDictionary<INamed, string> newNamesDictionary = new Dictionary<INamed, string>(_names.Count);

			foreach (Entry entry in _names)
			{
				newNamesDictionary[entry.ItemToRename] = entry.NewName;
			}

			return newNamesDictionary;
		}

		/// <summary>
		/// Writes each proposed name to its item in list order; nothing is rechecked here, so the
		/// names are those last pushed from the grid.
		/// </summary>
		public void DoRename()
		{
			foreach (Entry entry in _names)
			{
				entry.ItemToRename.Name = entry.NewName;
			}
		}

		#region Data Grid

		/// <summary>
		/// Column 0 shows the item's current name, column 1 the proposed one; an index outside
		/// _names leaves e.Value unset.
		/// </summary>
		private void OnCellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
		{
			if (e.RowIndex < 0 || e.RowIndex >= _names.Count)
			{
				return;
			}

			switch (e.ColumnIndex)
			{
				case 0:
				{
					e.Value = _names[e.RowIndex].ItemToRename.Name;
					break;
				}
				case 1:
				{
					e.Value = _names[e.RowIndex].NewName;
					break;
                }
            }
		}

		/// <summary>
		/// Only column 1 maps back to the model; this runs after OnCellValidating has let the value
		/// through.
		/// </summary>
		private void OnCellValuePushed(object sender, DataGridViewCellValueEventArgs e)
		{
			if (e.RowIndex < 0 || e.RowIndex >= _names.Count || e.ColumnIndex != 1)
			{
				return;
			}

			_names[e.RowIndex].NewName = e.Value.ToString();
		}

		/// <summary>
		/// Three checks in order: not empty, not an exact match of another row's proposal, not in
		/// this row's own list of names to avoid. On failure both buttons are disabled, the error
		/// icon is shown and e.Cancel keeps the cell in edit until the value is fixed; a value that
		/// passes re-enables the buttons and clears the error. Example: rows proposing Item1 and
		/// Item2; typing Item1 into row 1 fails at rowIndex 0.
		/// </summary>
		private void OnCellValidating(object sender, DataGridViewCellValidatingEventArgs e)
		{
			if (e.RowIndex < 0 || e.RowIndex >= _names.Count || e.ColumnIndex != 1)
			{
				return;
			}

			string newName = e.FormattedValue.ToString();

			if (string.IsNullOrEmpty(newName))
			{
				m_OKButton.Enabled = false;
				m_cancelButton.Enabled = false;
				m_errorProvider.SetError(m_dataGridView, Strings.NameEmpty);
				e.Cancel = true;
				return;
			}

			for (int rowIndex = 0; rowIndex < _names.Count; rowIndex++)
			{
				if (rowIndex != e.RowIndex && _names[rowIndex].NewName.Equals(newName))
				{
					m_OKButton.Enabled = false;
					m_cancelButton.Enabled = false;
					m_errorProvider.SetError(m_dataGridView, Strings.ConflictingNameWarning);
					e.Cancel = true;
					return;
				}
			}

			if (_names[e.RowIndex].NamesToExclude.Contains(newName))
			{
				m_OKButton.Enabled = false;
				m_cancelButton.Enabled = false;
				m_errorProvider.SetError(m_dataGridView, Strings.ConflictingNameWarning);
				e.Cancel = true;
				return;
			}

			m_OKButton.Enabled = true;
			m_cancelButton.Enabled = true;
			m_errorProvider.SetError(m_dataGridView, string.Empty);
		}

		#endregion


		private readonly List<Entry> _names = new List<Entry>();

		/// <summary>
		/// One grid row: the item, its editable proposed name, and the names it must avoid.
		/// </summary>
		private class Entry
		{
			public readonly INamed ItemToRename;
			public string NewName;
			public readonly StringCollection NamesToExclude;

			public Entry(INamed itemToRename, string newName, StringCollection namesToExclude)
			{
				ItemToRename = itemToRename;
				NewName = newName;
				NamesToExclude = namesToExclude;
			}
		}

		#region Component Designer generated code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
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
	}
}
