/*
 * Implements a WinForms control for editing a list of strings in a one-column grid. Items come
 * from paste, file import or the StringsCollection setter, and the getter reads them back. The
 * shared state is a BindingList of StringWrapper objects, which OnLoad binds to the grid through a
 * BindingSource, so strings set before load appear once the control loads. Most toolbar handlers
 * change the list, call Verify to put error text on empty and duplicate rows, then call UpdateUI
 * to enable buttons from the item count and selection. Verify only marks rows; RemoveInvalid is
 * what actually drops bad entries.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Ralvatix.Tools.Csv;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.NameTemplates;
using Ralvatix.Tools.Resources;

namespace Ralvatix.Tools
{
	public class StringsCollectionControl : UserControl
	{
		private IContainer components;
		private TableLayoutPanel tableLayoutPanel1;
		private ToolStrip _toolStrip;
		private DataGridView _dataGridView;
		private CheckBox _keepItemsOrderCheckBox;
		private ToolStripButton _pasteButton;
		private ToolStripButton _removeButton;
		private ToolStripButton _removeAllButton;
		private ToolStripButton _verifyButton;
		private ToolStripButton _removeInvalidButton;
		private ToolStripButton _moveUpButton;
		private ToolStripButton _moveDownButton;
		private ToolStripButton _importButton;
		private DataGridViewTextBoxColumn FullNameColumn;
		private DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;

		/// <summary>
		/// Backing list; the grid edits each wrapper's WrappedString through FullNameColumn's
		/// DataPropertyName.
		/// </summary>
		private readonly BindingList<StringWrapper> _bindedStrings = new BindingList<StringWrapper>();
		/// <summary>
		/// Cleared at the start of each Verify pass and filled with the wrappers VerifyRow flags; a
		/// wrapper already in it gets no error text again in that pass.
		/// </summary>
		readonly List<StringWrapper> _bindedStringsToRemove = new List<StringWrapper>();
		readonly BindingSource _bindingSource = new BindingSource();

		public StringsCollectionControl()
		{
			InitializeComponent();
		}

		/// <summary>
		/// The getter returns a new list in grid order; the setter appends rather than replaces, so
		/// existing ["a"] set to ["b","c"] gives ["a","b","c"].
		/// </summary>
		public List<string> StringsCollection
		{
			get
			{
				return _bindedStrings.Select(stringWrapper => stringWrapper.WrappedString).ToList();
			}
			set
			{
				foreach (var stringValue in value)
				{
					_bindedStrings.Add(new StringWrapper(stringValue));
				}
			}
		}

		/// <summary>
		/// UpdateUI runs after binding so button states reflect any strings set before load.
		/// </summary>
		void OnLoad(object sender, EventArgs e)
		{
			_bindingSource.DataSource = _bindedStrings;
			_dataGridView.DataSource = _bindingSource;

			UpdateUI();
		}

		void OnEnabledChanged(object sender, EventArgs e)
		{
			if (Enabled)
			{
				_dataGridView.EnableHeadersVisualStyles = true;
				_dataGridView.DefaultCellStyle.ForeColor = System.Drawing.Color.Black;
			}
			else
			{
				// Header style colors only take effect with header visual styles off, so this must
				// precede the gray header colors below.
				_dataGridView.EnableHeadersVisualStyles = false;
				_dataGridView.DefaultCellStyle.ForeColor = System.Drawing.Color.Gray;

				foreach (var column in _dataGridView.Columns.Cast<DataGridViewColumn>())
				{
					column.HeaderCell.Style.ForeColor = System.Drawing.Color.Gray;
				}

				foreach (DataGridViewRow row in _dataGridView.Rows)
				{
					row.HeaderCell.Style.ForeColor = System.Drawing.Color.Gray;
				}

				_dataGridView.ClearSelection();
			}
		}

		void OnDataGridViewKeyDown(object sender, KeyEventArgs e)
		{
			// Shift+Insert and Ctrl+V run the same paste, verify and refresh sequence as the paste
			// button.
			if ((e.Shift && e.KeyCode == Keys.Insert) ||
				(e.Control && e.KeyCode == Keys.V))
			{
				PasteTextFromClipboard();
				Verify();
				UpdateUI();
			}
		}

		void OnPasteButtonClick(object sender, EventArgs e)
		{
			PasteTextFromClipboard();
			Verify();
			UpdateUI();
		}

		void OnRemoveButtonClick(object sender, EventArgs e)
		{
			// Commits an in-progress cell edit before rows are removed; Verify afterwards may
			// clear a duplicate error whose partner was removed.
			_bindingSource.EndEdit();

			var selectedWrappers = GetSelectedWrappers();
			foreach (var wrapper in selectedWrappers)
			{
				_bindedStrings.Remove(wrapper);
			}

			Verify();
			UpdateUI();
		}

		void OnRemoveAllButtonClick(object sender, EventArgs e)
		{
			_bindingSource.EndEdit();

			string messageText = string.Format("{0}?", Strings.RemoveAllItems);
			DialogResult dialogResult = MessageBox.Show(FindForm(), messageText, Strings.Confirmation, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
			// Any answer other than Yes leaves the list untouched.
			if (dialogResult != DialogResult.Yes)
			{
				return;
			}

			_bindedStrings.Clear();
			Verify();
			UpdateUI();
		}

		void OnVerifyButtonClick(object sender, EventArgs e)
		{
			Verify();
		}

		void OnRemoveInvalidButtonClick(object sender, EventArgs e)
		{
			RemoveInvalid();
			UpdateUI();
		}

		void OnMoveUpButtonClick(object sender, EventArgs e)
		{
			MoveUp();
			UpdateUI();
		}

		void OnMoveDownButtonClick(object sender, EventArgs e)
		{
			MoveDown();
			UpdateUI();
		}

		void OnImportButtonClick(object sender, EventArgs e)
		{
			ImportFromFile();
			Verify();
			UpdateUI();
		}

		void OnDataGridViewSelectionChanged(object sender, EventArgs e)
		{
			UpdateUI();
		}

		void PasteTextFromClipboard()
		{
			if (!Clipboard.ContainsText())
			{
				return;
			}

			var clipboardText = Clipboard.GetText();
			if (string.IsNullOrEmpty(clipboardText))
			{
				return;
			}

			// Discards an unfinished cell edit so it is not committed on top of the pasted rows.
			_bindingSource.CancelEdit();

			var clipboardHelper = CsvClipboardHelper.Create(clipboardText);
			var values = clipboardHelper.GetValues();
			foreach (var value in values)
			{
				// Trims spaces and ; : . , from both ends, so " alpha; " becomes "alpha" and ";;"
				// becomes empty and is skipped.
				var firstStringInspector = value.Trim(' ', ';', ':', '.', ',');

				if (!string.IsNullOrEmpty(firstStringInspector))
				{
					_bindedStrings.Add(new StringWrapper(firstStringInspector));
				}
			}
		}

		void ImportFromFile()
		{
			using (var openFileDialog = new OpenFileDialog()
									   {
										   Title = Strings.ImportFromFile,
										   CheckFileExists = true,
										   Multiselect = false,
										   Filter = Strings.ImportStringsReplacementStringsFilter
									   })
			{
				if (openFileDialog.ShowDialog(FindForm()) != DialogResult.OK)
				{
					return;
				}

				_bindingSource.CancelEdit();

				try
				{
					var filePath = openFileDialog.FileName;
					var fileExtension = System.IO.Path.GetExtension(filePath);
					// The comparison is exact and case-sensitive, so ".TXT" is rejected with the
					// wrong-format message.
					if (fileExtension != ".txt" && fileExtension != ".csv")
					{
						var comleteExceptionMessage = string.Format("{0}. {1}.",
							Strings.DocumentOpenError, Strings.WrongFileFormat);
						throw new System.IO.FileLoadException(comleteExceptionMessage, filePath);
					}

					// Reads with code page 1251 and flattens every field of every record into the
					// list, without trimming or skipping empty values; the following Verify flags
					// those.
					using (var csvReader = new CsvReader(filePath, System.Text.Encoding.GetEncoding(1251)))
					{
						var importedValues = csvReader.DataRecordsAsStrings.SelectMany(
							record => record);

						foreach (var value in importedValues)
						{
							_bindedStrings.Add(new StringWrapper(value));
						}
					}
				}
				catch (System.IO.FileLoadException ex)
				{
					Log.TraceException(Log.Warnings,
						System.Diagnostics.TraceEventType.Warning, 
						ex, FindForm(),
						false);

					MessageBox.Show(Strings.WrongFileFormat,
									Strings.DocumentOpenError,
									MessageBoxButtons.OK,
									MessageBoxIcon.Warning);
				}
				catch (System.IO.IOException ex)
				{
					Log.TraceException(Log.System,
						System.Diagnostics.TraceEventType.Warning, 
						ex, FindForm(),
						true);
				}
			}
		}

		/// <summary>
		/// Returns null when nothing is selected; otherwise maps each selected cell to its row's
		/// wrapper, skipping the new-row placeholder, and Distinct collapses the several cells of
		/// one full-row selection into one wrapper.
		/// </summary>
		IEnumerable<StringWrapper> GetSelectedWrappers()
		{
			if (_dataGridView.SelectedCells.Count == 0)
			{
				return null;
			}

			var selectedWrappers = (from DataGridViewCell cell in _dataGridView.SelectedCells
									where !_dataGridView.Rows[cell.RowIndex].IsNewRow
									select _dataGridView.Rows[cell.RowIndex].DataBoundItem as StringWrapper).Distinct();

			return selectedWrappers;
		}

		/// <summary>
		/// Rewrites ErrorText on every data row, so a row that now passes gets empty text and its
		/// old error disappears.
		/// </summary>
		void Verify()
		{
			_dataGridView.CancelEdit();
			_bindedStringsToRemove.Clear();

			foreach (DataGridViewRow row in _dataGridView.Rows)
			{
				if (row.IsNewRow)
				{
					continue;
				}

				string errorText;
				VerifyRow(row, out errorText);
				row.ErrorText = errorText;
			}
		}
		
		void VerifyRow(DataGridViewRow row, out string errorText)
		{
			_bindingSource.CancelEdit();

			errorText = string.Empty;

			if (row.IsNewRow)
			{
				return;
			}

			var wrapper = (StringWrapper)row.DataBoundItem;

			// The empty check runs first, so an empty string is never reported as a duplicate even
			// when several rows are empty.
			var isEmptyString = string.IsNullOrEmpty(wrapper.WrappedString);
			if (isEmptyString && !_bindedStringsToRemove.Contains(wrapper))
			{
				_bindedStringsToRemove.Add(wrapper);

				errorText = Strings.EmptyStringErrorText;
				return;
			}

			// Uses == on strings, a case-sensitive ordinal match, and flags every copy:
			// ["a","b","a"] marks rows 0 and 2 and leaves row 1 clear.
			var isDuplicateString = _bindedStrings.Any(sw => sw.WrappedString == wrapper.WrappedString && sw != wrapper);
			if (isDuplicateString && !_bindedStringsToRemove.Contains(wrapper))
			{
				_bindedStringsToRemove.Add(wrapper);

				errorText = Strings.DuplicateStringsErrorText;
				return;
			}
		}

		void RemoveInvalid()
		{
			if (_bindedStrings == null)
			{
				return;
			}

			// Keeps the first occurrence of each non-empty string in its order and drops empties
			// and later repeats, so ["a","","b","a"] becomes ["a","b"].
			var existingStrings = new List<string>();
			var validWrappers = new List<StringWrapper>();

			foreach (var wrapper in _bindedStrings)
			{
				if (!string.IsNullOrEmpty(wrapper.WrappedString) && !existingStrings.Contains(wrapper.WrappedString))
				{
					existingStrings.Add(wrapper.WrappedString);
					validWrappers.Add(wrapper);
				}
			}

			// The list is rebuilt rather than edited in place so the bound grid receives one reset
			// followed by the surviving items.
			_bindedStrings.Clear();

			foreach (var wrapper in validWrappers)
			{
				_bindedStrings.Add(wrapper);
			}
		}

		void MoveUp()
		{
			_bindingSource.EndEdit();

			// Relies on UpdateUI disabling this button for row 0, since inserting at index -1
			// would throw.
			var selectedRowIndex = _dataGridView.SelectedRows[0].Index;

			var item = _bindingSource[selectedRowIndex];
			_bindingSource.Remove(item);
			_bindingSource.Insert(selectedRowIndex - 1, item);

			// Reselects the moved item at its new index, so repeated clicks keep moving the same
			// item: row 3 goes to 2, then 1.
			_dataGridView.ClearSelection();
			_dataGridView.Rows[selectedRowIndex - 1].Selected = true;
		}

		void MoveDown()
		{
			_bindingSource.EndEdit();

			// Relies on UpdateUI allowing this only below Count - 1; with three items, row 2
			// cannot move down.
			var selectedRowIndex = _dataGridView.SelectedRows[0].Index;

			var item = _bindingSource[selectedRowIndex];
			_bindingSource.Remove(item);
			_bindingSource.Insert(selectedRowIndex + 1, item);

			_dataGridView.ClearSelection();
			_dataGridView.Rows[selectedRowIndex + 1].Selected = true;
		}
		
		void UpdateUI()
		{
			// Remove needs a selected row that is not the new-row placeholder; it reads the row of
			// the first selected cell.
			_removeButton.Enabled = (_bindedStrings.Count > 0) &&
									(_dataGridView.SelectedRows.Count > 0) &&
									(!_dataGridView.Rows[_dataGridView.SelectedCells[0].RowIndex].IsNewRow);

			_removeAllButton.Enabled = _bindedStrings.Count > 0;
			_verifyButton.Enabled = _bindedStrings.Count > 0;
			_removeInvalidButton.Enabled = _bindedStrings.Count > 0;

			// Both move buttons use the first selected cell's row; MoveUp needs index > 0 and
			// MoveDown index < Count - 1.
			_moveUpButton.Enabled = (_dataGridView.SelectedCells.Count > 0) &&
									(!_dataGridView.Rows[_dataGridView.SelectedCells[0].RowIndex].IsNewRow) &&
									(_dataGridView.SelectedCells[0].RowIndex > 0);

			_moveDownButton.Enabled = (_dataGridView.SelectedCells.Count > 0) &&
									  (!_dataGridView.Rows[_dataGridView.SelectedCells[0].RowIndex].IsNewRow) &&
									  (_dataGridView.SelectedCells[0].RowIndex < _bindedStrings.Count - 1);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// Places the toolbar, grid and checkbox in rows 0 to 2 of the table layout and wires
		/// button clicks, grid key and selection events, Load and EnabledChanged; texts and images
		/// come from the resource file through ApplyResources.
		/// </summary>
		void InitializeComponent()
		{
			components = new Container();
			var resources = new ComponentResourceManager(typeof(StringsCollectionControl));
			tableLayoutPanel1 = new TableLayoutPanel();
			_toolStrip = new ToolStrip();
			_pasteButton = new ToolStripButton();
			_removeButton = new ToolStripButton();
			_removeAllButton = new ToolStripButton();
			_verifyButton = new ToolStripButton();
			_removeInvalidButton = new ToolStripButton();
			_moveUpButton = new ToolStripButton();
			_moveDownButton = new ToolStripButton();
			_importButton = new ToolStripButton();
			_dataGridView = new DataGridView();
			FullNameColumn = new DataGridViewTextBoxColumn();
			_keepItemsOrderCheckBox = new CheckBox();
			dataGridViewTextBoxColumn1 = new DataGridViewTextBoxColumn();
			tableLayoutPanel1.SuspendLayout();
			_toolStrip.SuspendLayout();
			SuspendLayout();

			// tableLayoutPanel1
			resources.ApplyResources(tableLayoutPanel1, "tableLayoutPanel1");
			tableLayoutPanel1.Controls.Add(_toolStrip, 0, 0);
			tableLayoutPanel1.Controls.Add(_dataGridView, 0, 1);
			tableLayoutPanel1.Controls.Add(_keepItemsOrderCheckBox, 0, 2);
			tableLayoutPanel1.Name = "tableLayoutPanel1";

			// _toolStrip
			resources.ApplyResources(_toolStrip, "_toolStrip");
			_toolStrip.Items.AddRange(new ToolStripItem[]
			{
				_pasteButton,
				_removeButton,
				_removeAllButton,
				_verifyButton,
				_removeInvalidButton,
				_moveUpButton,
				_moveDownButton,
				_importButton
			});
			_toolStrip.Name = "_toolStrip";

			// _pasteButton
			_pasteButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(_pasteButton, "_pasteButton");
			_pasteButton.Name = "_pasteButton";
			_pasteButton.Click += OnPasteButtonClick;

			// _removeButton
			_removeButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(_removeButton, "_removeButton");
			_removeButton.Name = "_removeButton";
			_removeButton.Click += OnRemoveButtonClick;

			// _removeAllButton
			_removeAllButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(_removeAllButton, "_removeAllButton");
			_removeAllButton.Name = "_removeAllButton";
			_removeAllButton.Click += OnRemoveAllButtonClick;

			// _verifyButton
			_verifyButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(_verifyButton, "_verifyButton");
			_verifyButton.Name = "_verifyButton";
			_verifyButton.Click += OnVerifyButtonClick;

			// _removeInvalidButton
			_removeInvalidButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(_removeInvalidButton, "_removeInvalidButton");
			_removeInvalidButton.Name = "_removeInvalidButton";
			_removeInvalidButton.Click += OnRemoveInvalidButtonClick;

			// _moveUpButton
			_moveUpButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(_moveUpButton, "_moveUpButton");
			_moveUpButton.Name = "_moveUpButton";
			_moveUpButton.Click += OnMoveUpButtonClick;

			// _moveDownButton
			_moveDownButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(_moveDownButton, "_moveDownButton");
			_moveDownButton.Name = "_moveDownButton";
			_moveDownButton.Click += OnMoveDownButtonClick;

			// _importButton
			_importButton.Alignment = ToolStripItemAlignment.Right;
			_importButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(_importButton, "_importButton");
			_importButton.Name = "_importButton";
			_importButton.Click += OnImportButtonClick;

			// _dataGridView
			_dataGridView.BorderStyle = BorderStyle.None;
			_dataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
			_dataGridView.Columns.AddRange(new DataGridViewColumn[] { FullNameColumn });
			resources.ApplyResources(_dataGridView, "_dataGridView");
			_dataGridView.Name = "_dataGridView";
			_dataGridView.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
			_dataGridView.KeyDown += OnDataGridViewKeyDown;
			_dataGridView.SelectionChanged += OnDataGridViewSelectionChanged;

			// FullNameColumn
			FullNameColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			FullNameColumn.DataPropertyName = "WrappedString";
			resources.ApplyResources(FullNameColumn, "FullNameColumn");
			FullNameColumn.Name = "FullNameColumn";

			// _keepItemsOrderCheckBox
			resources.ApplyResources(_keepItemsOrderCheckBox, "_keepItemsOrderCheckBox");
			_keepItemsOrderCheckBox.Name = "_keepItemsOrderCheckBox";
			_keepItemsOrderCheckBox.UseVisualStyleBackColor = true;

			// dataGridViewTextBoxColumn1
			dataGridViewTextBoxColumn1.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			dataGridViewTextBoxColumn1.DataPropertyName = "WrappedString";
			resources.ApplyResources(dataGridViewTextBoxColumn1, "dataGridViewTextBoxColumn1");
			dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";

			// StringsCollectionControl
			resources.ApplyResources(this, "$this");
			AutoScaleMode = AutoScaleMode.Font;
			Controls.Add(tableLayoutPanel1);
			Name = "StringsCollectionControl";
			Load += OnLoad;
			EnabledChanged += OnEnabledChanged;
			tableLayoutPanel1.ResumeLayout(false);
			tableLayoutPanel1.PerformLayout();
			_toolStrip.ResumeLayout(false);
			_toolStrip.PerformLayout();
			ResumeLayout(false);
		}
	}
}
