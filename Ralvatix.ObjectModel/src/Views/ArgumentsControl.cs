/*
 * Shows the arguments of one IArgumentHolder in a grid and edits them through the grid cells, a
 * toolbar, a context menu, drag-and-drop and binding dialogs. Assigning ArgumentHolder detaches
 * the old event handlers, configures columns and sorting by which extended holder interfaces the
 * object implements, fills rows from ArgumentEngine.Arguments and attaches handlers again. Every
 * change builds a new Argument with ArgumentBuilder and stores it back into the collection, mostly
 * inside an undo TransactionSequence; the collection's ArgumentsChanged event then reloads the
 * grid. The shared m_UIOperation flag blocks reentrant reloads and stops the refill from writing
 * back. Holders implementing IArgumentHolder4 get a read-only, sortable list, and their binding
 * edits go to each argument's owning holder.
 */
namespace Ralvatix.ObjectModel.Views
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.IO;
	using System.Windows.Forms;
    using System.Diagnostics;
    using System.Linq;
	using System.Collections.Generic;
	using System.Text.RegularExpressions;

	using Ralvatix.InterfaceProvider.Interfaces;
    using Ralvatix.InterfaceProvider;
	using Ralvatix.ObjectModel.Binding;
	using Ralvatix.ObjectModel.Binding.Design;
    using Ralvatix.Tools;
	using Ralvatix.Tools.Binding;
	using Ralvatix.Tools.Collections;
	using Ralvatix.Tools.HostFramework;
	using Ralvatix.Tools.Logging;
	using Ralvatix.Tools.Scripting;
	using Ralvatix.Tools.Scripting.Arguments;
	using Ralvatix.Tools.Synchronization;
	using Ralvatix.Tools.UndoServices;
	using Ralvatix.Tools.Utilities;

	using Ralvatix.Tools.UIBlocks;





	#region class ArgumentsControl

	/// <summary>
	/// Handlers address grid columns by position: 0 validity icon, 1 script name, 2 alias, 3 type,
	/// 4 start-script flag, 5 binding hint, 6 owner name. The order comes from the Columns.AddRange
	/// call in InitializeComponent, so reordering that call breaks every hard-coded cell index
	/// below.
	/// </summary>
	public class ArgumentsControl : System.Windows.Forms.UserControl
	{
		#region class fields

		/// <summary>
		/// These three images go into column 0. The "none" image means the argument has no binder
		/// or no locator. The other two show the result of the locator's CheckValid against the
		/// holder context.
		/// </summary>
		readonly Image m_noneImage = Resources.LR.GetIcon("Paper.ico").ToBitmap();
		readonly Image m_invalidImage = Resources.LR.GetIcon("exclamation_small.ico").ToBitmap();
		readonly Image m_validImage = Resources.LR.GetIcon("Ok_small.ico").ToBitmap();
		
		private Ralvatix.Tools.Scripting.IArgumentHolder m_argumentHolder = null;
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// -2 is a sentinel set by the ArgumentHolder setter that makes the next LoadArgumentsList
		/// scroll to the top. Otherwise LoadArgumentsList stores the grid's current first displayed
		/// row here so it can restore it after refilling.
		/// </summary>
		private int m_firstVisibleRowIndex = -1;
		/// <summary>
		/// True while rows are being refilled or moved. LoadArgumentsList and the move handlers
		/// return at once when it is set, OnCellValueValidating skips its checks, and
		/// OnDataGridView_CellValueChanged does not write cell values back into the collection.
		/// </summary>
		private bool m_UIOperation = false;
		private ArgumentsDataGridView m_dataGridView;
		private DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
		private DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
		private DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;
		private ToolStripMenuItem toolStripMenuItem_Create;
		private ToolStripSeparator toolStripSeparator1;
		private ToolStripMenuItem toolStripMenuItem_Copy;
		private ToolStripMenuItem toolStripMenuItem_Paste;
		private ToolStripMenuItem toolStripMenuItem_Delete;
		private ToolStripMenuItem toolStripMenuItem_MoveUp;
		private ToolStripMenuItem toolStripMenuItem_MoveDown;
		private ToolStripSeparator toolStripSeparator2;
		private ContextMenuStrip contextMenuStrip1;
		private DataGridViewImageColumn m_isValidLocatorColumn;
		private DataGridViewTextBoxColumn m_scriptNameColumn;
		private DataGridViewTextBoxColumn m_nameColumn;
		private DataGridViewComboBoxColumn m_typeColumn;
		private DataGridViewCheckBoxColumn m_startScriptColumn;
		private DataGridViewTextBoxColumn m_bindingColumn;
		private DataGridViewTextBoxColumn m_ownerNameColumn;
		private ToolStrip _toolStrip;
		private ToolStripButton _addArgumentButton;
		private ToolStripButton _removeSelectedArgumentsButton;
		private ToolStripButton _moveUpButton;
		private ToolStripButton _moveDownButton;
		private ToolStripButton _addArgumentWithBindingButton;
		private ToolStripButton _groupChangeBindingButton;

	    #endregion

		#region class . ctor, dtor

		public ArgumentsControl()
		{
			// InitializeContextMenu must run after InitializeComponent because it configures the
			// menu items that InitializeComponent creates.
			InitializeComponent();
			InitializeContextMenu();
			
			// The combo items are enum display names. LoadArgumentsList fills column 3 with
			// GetEnumValueDisplayName, so each cell value matches one of these items.
			string[] items = TypeUtilities.GetEnumDisplayNames(typeof(AttributeValue.TypeCode));
			this.m_typeColumn.Items.AddRange(items);

		    // The binding column gets a link-like cell. A click on its content reaches
		    // OnCellContentClick, which opens the binder editor for that row.
		    this.m_bindingColumn.CellTemplate = new DataGridViewTextBoxLikeLinkCell();
            // With no holder, UpdateUI treats the control as read-only: every toolbar button ends
            // up disabled and SetColumnState leaves the columns unchanged.
            UpdateUI();
		}

	    protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Освобождаем все связанные с формой ресурсы
				ArgumentHolder = null;

				if (components != null)
					components.Dispose();
			}

			base.Dispose (disposing);
		}

	    #endregion

		#region class . properties

		public IArgumentHolder ArgumentHolder
		{
			get { return m_argumentHolder; }
			set
			{
				if (m_argumentHolder == value)
					return; // оптимизация, исключет лишний код в случае множественного присвоения свойства
				// добавлено для корректной обработки значений в случае,
				// если IntExpression выделяется без потери фокуса
				// это необходимо для чего и иначе контрол IntExpression
				// не будет оправлять новое выражение.
				this.m_dataGridView.CommitEdit(System.Windows.Forms.DataGridViewDataErrorContexts.Commit);

				// UnAdvise must run while m_argumentHolder still refers to the old holder, because
				// it unsubscribes from whatever the field holds at that moment.
				UnAdvise();

				if (value != null)
				{
					// проверка на то что данный провайдер имеет скрытые аргементы
					// если так, то их нельзя редактировать
					object[] attrs = value.GetType().GetCustomAttributes(typeof(ArgumentHolderArgumentsVisibleAttribute), true);
					// A holder type carrying ArgumentHolderArgumentsVisibleAttribute, inherited
					// ones included, is handled exactly as if null had been assigned: the grid
					// stays empty and all toolbar buttons are disabled.
					if (attrs.Length != 0)
						value = null;
				}

				m_argumentHolder = value;
				var argumentHolder = m_argumentHolder as IArgumentHolder2;
				// The start-script column is hidden only when the holder implements
				// IArgumentHolder2 and reports the property as disabled; plain holders always show
				// it.
				m_startScriptColumn.Visible = argumentHolder == null || argumentHolder.IsRunScriptPropertyEnabled;

				var argumentHolder4 = m_argumentHolder as IArgumentHolder4;
				// Aggregating holders get sortable columns and no context menu. Because sorting
				// can make row order differ from collection order, handlers map rows back to
				// arguments through the row Tag (GetArgumentIndex). Other holders get NotSortable
				// columns, so their row index equals their collection index.
				if (argumentHolder4 != null)
				{
					m_ownerNameColumn.Visible = argumentHolder4.IsShowArgumentsOwner;
					_toolStrip.Enabled = true;
					contextMenuStrip1.Enabled = false;

					SetSortMode();
				}
				else
				{
					_toolStrip.Enabled = true;
					contextMenuStrip1.Enabled = true;
					m_ownerNameColumn.Visible = false;

					ResetSortMode();
				}

				// The grid receives the new holder before any rows are loaded.
				m_dataGridView.Initialize(m_argumentHolder);
				// Clearing the flag makes the following LoadArgumentsList run whatever state an
				// earlier operation left behind.
				m_UIOperation = false;

				// With -2, LoadArgumentsList scrolls to the first row instead of reusing the
				// previous holder's scroll position.
				m_firstVisibleRowIndex = -2;
				LoadArgumentsList();

				// Advise runs after the first fill, so the CellValueChanged events raised while
				// filling rows do not reach OnDataGridView_CellValueChanged and write back. Later
				// reloads are covered by m_UIOperation instead.
				Advise();

				UpdateUI();
			}
		}

		#endregion

		#region class utility methods

		/// <summary>
		/// _groupChangeBindingButton is not touched here. SetToolBarState always sets it
		/// separately.
		/// </summary>
		private void EnabledToolStrip(bool state)
		{
			_addArgumentButton.Enabled = state;
			_addArgumentWithBindingButton.Enabled = state;
			_moveUpButton.Enabled = state;
			_moveDownButton.Enabled = state;
			_removeSelectedArgumentsButton.Enabled = state;
		}
		private void SetSortMode()
		{
			foreach (DataGridViewColumn column in m_dataGridView.Columns)
			{
				column.SortMode = DataGridViewColumnSortMode.Automatic;
			}
		}
		private void ResetSortMode()
		{
			foreach (DataGridViewColumn column in m_dataGridView.Columns)
			{
				column.SortMode = DataGridViewColumnSortMode.NotSortable;
			}
		}

		/// <summary>
		/// Pushes a pending cell edit into the grid, for example before the control is hidden. If
		/// the commit throws, the edit is cancelled so the grid leaves edit mode with the old
		/// value.
		/// </summary>
		public void CommitData()
		{
			try
			{
				this.m_dataGridView.CommitEdit(System.Windows.Forms.DataGridViewDataErrorContexts.Commit);
			}
			catch
			{
				this.m_dataGridView.CancelEdit();
			}
		}

		/// <summary>
		/// Finds the argument's position in the holder's own collection and opens the binder editor
		/// for it. It returns true only when the dialog closes with OK and the binding was stored.
		/// An index of -1 returns false at once without showing a dialog.
		/// </summary>
		public bool FixBindTrouble(Ralvatix.Tools.Scripting.Arguments.Argument argument)
		{
			int index = this.ArgumentHolder.ArgumentEngine.Arguments.IndexOf(argument);
			return this.EditBinding(index);
		}

		/// <summary>
		/// Rebuilds every row from the collection in collection order. Each row's Tag keeps its
		/// Argument, so later code can find the argument even after the grid has been sorted.
		/// </summary>
		private void LoadArgumentsList()
		{
			// Работа с UI
			if (m_UIOperation)
				return;
			m_UIOperation = true;

			//Запоминаем позицию скрола и выделенные строки для ее последующего восстановаления
			m_firstVisibleRowIndex = (m_firstVisibleRowIndex == -2) ? 0
				: this.m_dataGridView.FirstDisplayedScrollingRowIndex;
			// The scroll position and the first selected row are captured before Rows.Clear drops
			// them. After the refill, the scroll row is clamped with Math.Min to the last row: a
			// first visible row of 10 with only 6 rows left becomes row 5.
			int selectedIndex = this.m_dataGridView.SelectedRows.Count > 0 ? this.m_dataGridView.SelectedRows[0].Index : -1;

			// Список аргументов
			this.m_dataGridView.Rows.Clear();

			// With no holder, no engine or no arguments, the grid is left empty.
			if (m_argumentHolder == null || m_argumentHolder.ArgumentEngine == null || m_argumentHolder.ArgumentEngine.Arguments.Count == 0)
				return;

			IArgumentCollection arguments = m_argumentHolder.ArgumentEngine.Arguments;
			foreach (Ralvatix.Tools.Scripting.Arguments.Argument arg in arguments)
			{
				int gridRowIndex = this.m_dataGridView.Rows.Add();
				DataGridViewRow row = this.m_dataGridView.Rows[gridRowIndex];
				row.Tag = arg;
				// Column 0 shows whether the binding resolves in the holder's context. RowPrePaint
				// recomputes the same icon on every paint.
				if (arg.ObjectBinder == null || arg.ObjectBinder.Locator == null)
				{
					row.Cells[0].Value = this.m_noneImage;
				}
				else
				{
					row.Cells[0].Value = arg.ObjectBinder.Locator.CheckValid(m_argumentHolder.Context)
						? this.m_validImage : this.m_invalidImage;
				}
				row.Cells[1].Value = arg.NameForScript;
				row.Cells[2].Value = arg.NameAlias;
				// Column 3 stores the display name rather than the enum value so that it matches a
				// combo item.
				row.Cells[3].Value = Ralvatix.Tools.Utilities.TypeUtilities.GetEnumValueDisplayName(arg.TypeCode, typeof(Ralvatix.Tools.AttributeValue.TypeCode));
				row.Cells[4].Value = arg.IsStartScript;
				if (arg.ObjectBinder != null && arg.ObjectBinder.Locator != null)
				{
					// Column 5 shows the locator's hint path, or the NA resource text when the
					// argument is unbound.
					row.Cells[5].Value = arg.ObjectBinder.Locator.GetHintPath(m_argumentHolder.Context);
				}
				else
				{
					row.Cells[5].Value = Ralvatix.ObjectModel.Resources.Strings.NA;
				}
				var argumentHolder4 = m_argumentHolder as IArgumentHolder4;
				if (argumentHolder4 != null)
				{
					// The owner name is looked up with the argument itself as the key, so each
					// listed argument must be a key in ArgsWithOwnerName.
					string ownerName = argumentHolder4.ArgsWithOwnerName[arg];
					row.Cells[6].Value = ownerName;
				}
			}

			// Востанавливаем позицию скрола и выделенные строки
			if (m_firstVisibleRowIndex > -1)
				this.m_dataGridView.FirstDisplayedScrollingRowIndex = Math.Min(m_firstVisibleRowIndex, this.m_dataGridView.Rows.Count - 1);
			// Only one row is reselected, and only if the old index still exists. If the list
			// shrank below it, the old selection is not restored.
			if (selectedIndex > -1 && selectedIndex < this.m_dataGridView.Rows.Count)
			{
				ClearSelectedRows();
				this.m_dataGridView.Rows[selectedIndex].Selected = true;
			}

			// Работа с UI
			m_UIOperation = false;
		}

		private void ClearSelectedRows()
		{
			foreach (DataGridViewRow row in this.m_dataGridView.SelectedRows)
				row.Selected = false;
		}

		/// <summary>
		/// Converts a grid row index into a collection index by looking up the row's Tag in the
		/// collection with IndexOf. Indices outside the grid, such as -1 for header clicks, and
		/// rows without an Argument tag are returned unchanged. For example, a header click gives
		/// -1, which EditBinding rejects.
		/// </summary>
		private int GetArgumentIndex(int rowIndex)
		{
			if (rowIndex < 0 || rowIndex >= m_dataGridView.Rows.Count)
				return rowIndex;
			var argument = m_dataGridView.Rows[rowIndex].Tag as Ralvatix.Tools.Scripting.Arguments.Argument;
			return argument == null ? rowIndex : m_argumentHolder.ArgumentEngine.Arguments.IndexOf(argument);
		}

		#endregion

		#region event handlers


		private void OnLoad(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// Copy and paste are handled entirely by the grid; the control only forwards the click.
		/// </summary>
		private void OnCopyButton(object sender, EventArgs e)
		{
			this.m_dataGridView.CopyItemClick(sender, e);
		}

		private void OnPasteButton(object sender, EventArgs e)
		{
			this.m_dataGridView.PasteItemClick(sender, e);
		}

		/// <summary>
		/// Adds a Double argument whose name comes from ArrayUtilities.CreateUniqueName over the
		/// existing script names and the resource base name. TransactionSequence.Create may return
		/// null; the argument is then added without a commit. The grid refresh arrives through the
		/// ArgumentsChanged handler, not from this method.
		/// </summary>
		private void OnAddArgumentButtonClick(object sender, EventArgs e)
		{
			// Brings forward the document window whose editor has this holder selected, before any
			// change is made.
			ActivateEditor();
			if (m_argumentHolder == null || m_argumentHolder.ArgumentEngine == null || m_argumentHolder.IsReadOnly)
				return;

			using (TransactionSequence tr = TransactionSequence.Create(UndoPolicy.Current, Ralvatix.ObjectModel.Resources.Strings.ArgumentAdded))
			{
				string[] argumentNames = m_argumentHolder.ArgumentEngine.Arguments.QueryNamesForScripts();
				string name = ArrayUtilities.CreateUniqueName(argumentNames, Ralvatix.ObjectModel.Resources.Strings.Argument);
				ArgumentBuilder builder = new ArgumentBuilder(name, AttributeValue.TypeCode.Double);
				m_argumentHolder.ArgumentEngine.Arguments.Add(builder.ToArgument());
				
				if (tr != null)
					tr.Commit();
			}
		}

		private void OnAddArgumentWithBindingButtonClick(object sender, EventArgs e)
		{
			ActivateEditor();
			if (m_argumentHolder == null || m_argumentHolder.ArgumentEngine == null || m_argumentHolder.IsReadOnly)
				return;

			using (TransactionSequence tr = TransactionSequence.Create(UndoPolicy.Current, Ralvatix.ObjectModel.Resources.Strings.ArgumentAdded))
			{
				string[] argumentNames = m_argumentHolder.ArgumentEngine.Arguments.QueryNamesForScripts();
				string name = ArrayUtilities.CreateUniqueName(argumentNames, Ralvatix.ObjectModel.Resources.Strings.Argument);
				ArgumentBuilder builder = new ArgumentBuilder(name, AttributeValue.TypeCode.Double);
				m_argumentHolder.ArgumentEngine.Arguments.Add(builder.ToArgument());

				// Add is assumed to append, so the new argument is the last one. Cancelling the
				// binding dialog still keeps the unbound argument, and the transaction is
				// committed either way.
				int index = m_argumentHolder.ArgumentEngine.Arguments.Count - 1;
				this.EditBinding(index);
				
                if (tr != null)
					tr.Commit();
			}
		}

		private void OnRemoveSelectedArgumentsButtonClick(object sender, EventArgs e)
		{
			ActivateEditor();
			// Removal, including any confirmation, is done by the grid.
			this.m_dataGridView.RemoveSelectedArguments();
		}

		private void OnSelectionChanged(object sender, EventArgs e)
		{
			UpdateUI();
		}

		/// <summary>
		/// Clicks in the binding column open the binder editor. The row index goes through
		/// GetArgumentIndex because sorted rows no longer match collection positions.
		/// </summary>
		private void OnCellContentClick(object sender, DataGridViewCellEventArgs e)
		{
			if (this.m_argumentHolder == null || this.m_argumentHolder.ArgumentEngine == null || e.RowIndex >= this.m_argumentHolder.ArgumentEngine.Arguments.Count)
				return;

			// По клику мышью на колонке Binding открываем окно редактирования привязки
			if (e.ColumnIndex == 5)
				this.EditBinding(GetArgumentIndex(e.RowIndex));
		}

		/// <summary>
		/// A double-click on the validity icon also opens the binder editor.
		/// </summary>
		private void OnCellDoubleClick(object sender, DataGridViewCellEventArgs e)
		{
			if (this.m_argumentHolder == null || this.m_argumentHolder.ArgumentEngine == null || e.RowIndex >= this.m_argumentHolder.ArgumentEngine.Arguments.Count)
				return;
			if (e.ColumnIndex == 0)
				this.EditBinding(GetArgumentIndex(e.RowIndex));
		}

		/// <summary>
		/// Checks run only for holders without IArgumentHolder4, and never during a refill. A
		/// rejected name shows a message box and calls CancelEdit, which puts the cell back to its
		/// old value.
		/// </summary>
		private void OnCellValueValidating(object sender, DataGridViewCellValidatingEventArgs e)
		{
			if (m_UIOperation)
				return;
			if (this.m_argumentHolder == null || this.m_argumentHolder.ArgumentEngine == null || e.RowIndex >= this.m_argumentHolder.ArgumentEngine.Arguments.Count)
				return;
			switch(e.ColumnIndex)
			{
				case 1:
                    if (!(m_argumentHolder is IArgumentHolder4))
                    {
				    if (e.FormattedValue == null || ((string)e.FormattedValue).Length == 0)
				    {
				        MessageBox.Show(Ralvatix.ObjectModel.Resources.Strings.ErrorEmptyName, HostConfiguration.Instance.Name, MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1, UIUtilities.CreateMessageBoxOptions(this));
				        this.m_dataGridView.CancelEdit();
				        return;
				    }

				    IArgumentCollection argumentCollection = this.m_argumentHolder.ArgumentEngine.Arguments;
				    // This duplicate check compares against e.RowIndex, which works because these
				    // holders' columns are not sortable, so row and collection positions match.
				    // With rows "a","b", typing "a" in row 1 finds index 0 and is rejected, while
				    // retyping "b" in row 1 finds 1 and is accepted.
				    int index = Array.IndexOf(argumentCollection.QueryNamesForScripts(), e.FormattedValue);

				    if (index != -1 && index != e.RowIndex)
				    {
				        MessageBox.Show(Ralvatix.ObjectModel.Resources.Strings.ErrorNameExist, HostConfiguration.Instance.Name, MessageBoxButtons.OK,
				                        MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1,
				                        UIUtilities.CreateMessageBoxOptions(this));
				        this.m_dataGridView.CancelEdit();
				        return;
				    }

				    if (IsReservedWords((string) e.FormattedValue))
				    {
				        MessageBox.Show(Ralvatix.ObjectModel.Resources.Strings.ReservedWord, HostConfiguration.Instance.Name, MessageBoxButtons.OK,
				                        MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1,
				                        UIUtilities.CreateMessageBoxOptions(this));
				        this.m_dataGridView.CancelEdit();
				        return;
				    }
				    if (!StringUtilities.IsValidNameForIdentifier((string) e.FormattedValue))
				    {
				        MessageBox.Show(Ralvatix.ObjectModel.Resources.Strings.NameHasInvalidSymbols, HostConfiguration.Instance.Name, MessageBoxButtons.OK,
				            MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1,
				            UIUtilities.CreateMessageBoxOptions(this));
				        this.m_dataGridView.CancelEdit();
				        return;
				    }
				}
				break;
				// The alias column only has to be non-empty; duplicates and special characters are
				// allowed.
				case 2:
                    if (!(m_argumentHolder is IArgumentHolder4))
                    {
				    if (e.FormattedValue == null || ((string)e.FormattedValue).Length == 0)
				    {
                        MessageBox.Show(Ralvatix.ObjectModel.Resources.Strings.ErrorEmptyName, HostConfiguration.Instance.Name, MessageBoxButtons.OK,
						                MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1,
						                UIUtilities.CreateMessageBoxOptions(this));
						this.m_dataGridView.CancelEdit();
					}
				    }
				break;
			}
		}

        /// <summary>
        /// Exact, case-sensitive match against the two listed words: "Table" is refused, "table" is
        /// accepted.
        /// </summary>
        private static bool IsReservedWords(string value)
        {
            return (new[] { "Client", "Table" }).Contains(value);
        }

		/// <summary>
		/// The drop cursor shows Copy only while QueryDragDropEffects finds a binder factory for
		/// the dragged data.
		/// </summary>
		private void OnDragEnter(object sender, DragEventArgs e)
		{
			e.Effect = QueryDragDropEffects(e.Data);
		}

		private void OnDragOver(object sender, DragEventArgs e)
		{
			e.Effect = QueryDragDropEffects(e.Data);
		}

		/// <summary>
		/// Each binder that each matching factory creates for the dropped data becomes one new
		/// argument. Its type, binder, default value, alias and start-script flag come from the
		/// binder; its name has whitespace replaced by underscores, so "Tank level" becomes
		/// "Tank_level". No undo transaction wraps the drop.
		/// </summary>
		private void OnDragDrop(object sender, DragEventArgs e)
		{
			ActivateEditor();
			if (m_argumentHolder == null || m_argumentHolder.IsReadOnly || m_argumentHolder.ArgumentEngine == null)
				return;

            if (!(m_argumentHolder is IArgumentHolder4))
            {
            ObjectBinderFactory[] factories = ObjectBinderFactory.GetFactories(e.Data, m_argumentHolder.Context);
            Regex regex = new Regex(@"\s+");
				IArgumentCollection argumentCollection = m_argumentHolder.ArgumentEngine.Arguments;

				foreach (ObjectBinderFactory factory in factories)
				{
					var extendedBinders = factory.CreateBinders(e.Data, m_argumentHolder.Context);
					foreach (var extendedBinder in extendedBinders)
					{
						// The name list is rebuilt for every binder, so arguments added earlier in
						// the same drop count when making the next name unique.
						List<string> argsNames = argumentCollection.Select(argument => argument.Name).ToList();
						// Whitespace is replaced before uniqueness is checked, so the final name
						// is unique in the collection.
						string name = regex.Replace(extendedBinder.Name, "_");
						string newName = ArrayUtilities.CreateUniqueName(argsNames, name);

						ArgumentBuilder builder = new ArgumentBuilder(newName, extendedBinder.TypeCode)
						{
							ObjectBinder = extendedBinder.Binder,
							DefaultValue = extendedBinder.DefaultValue,
							NameAlias = extendedBinder.NameAlias,
							IsStartScript = extendedBinder.IsStartScript
						};

						m_argumentHolder.ArgumentEngine.Arguments.Add(builder.ToArgument());
					}
				}
			}
		}

		/// <summary>
		/// Raised by the collection after any change. The flag is cleared so the reload is not
		/// skipped, and the selection is reduced to one row, the one LoadArgumentsList will
		/// restore.
		/// </summary>
		private void OnArgumentInfosChanged(object sender, CollectionChangeEventArgs e)
		{
			// Работа с UI
			m_UIOperation = false;

			SetOneSelectedRow();
			LoadArgumentsList();

			m_dataGridView.Invalidate();
		}
		private void OnIsReadOnlyChanged(object sender, PropertyChangedEventArgs e)
		{
			UpdateUI();
		}

		/// <summary>
		/// The flag blocks reentry and keeps the CellValueChanged write-back inactive while EndEdit
		/// runs. The selected argument's name is captured before the move so it can be reselected
		/// at its new row after the reload. Any exception is only logged as a warning.
		/// </summary>
		private void OnMoveDownButtonClick(object sender, EventArgs e)
		{
			// Работа с UI
			if (m_UIOperation)
				return;
			m_UIOperation = true;

			ActivateEditor();
			try
			{
				if (m_argumentHolder.ArgumentEngine.Arguments != null && this.m_dataGridView.SelectedRows.Count != 0)
				{
					m_dataGridView.EndEdit();
					// The selected row index is used directly as the collection index. This is
					// valid because the move buttons are disabled for IArgumentHolder4 holders,
					// which are the only sortable ones.
					string name = m_argumentHolder.ArgumentEngine.Arguments[this.m_dataGridView.SelectedRows[0].Index].Name;
					int focusIndex = m_argumentHolder.ArgumentEngine.Arguments.IndexByName(name);
					m_argumentHolder.ArgumentEngine.Arguments.MoveDown(this.m_dataGridView.SelectedRows[0].Index);
					m_dataGridView.Rows[focusIndex].Selected = false;
					// The flag has to be cleared before LoadArgumentsList, or the reload would
					// return at once.
					m_UIOperation = false;
					LoadArgumentsList();
					ClearSelectedRows();
					SelectItem(name);
				}
			}
			catch (Exception exc)
			{
				Log.TraceWarning(ObjectModelLog.Trace, exc, this);
			}
		}

		/// <summary>
		/// Mirror of OnMoveDownButtonClick with MoveUp; the same flag, name capture and reselection
		/// apply.
		/// </summary>
		private void OnMoveUpButtonClick(object sender, EventArgs e)
		{
			// Работа с UI
			if (m_UIOperation)
				return;
			m_UIOperation = true;

			ActivateEditor();
			try
			{
				if (m_argumentHolder.ArgumentEngine.Arguments != null && this.m_dataGridView.SelectedRows.Count != 0)
				{
					m_dataGridView.EndEdit();
					string name = m_argumentHolder.ArgumentEngine.Arguments[this.m_dataGridView.SelectedRows[0].Index].Name;
					int focusIndex = m_argumentHolder.ArgumentEngine.Arguments.IndexByName(name);
					m_argumentHolder.ArgumentEngine.Arguments.MoveUp(this.m_dataGridView.SelectedRows[0].Index);
					m_dataGridView.Rows[focusIndex].Selected = false;
					m_UIOperation = false;
					LoadArgumentsList();
					ClearSelectedRows();
					SelectItem(name);
				}
			}
			catch (Exception exc)
			{
				Log.TraceWarning(ObjectModelLog.Trace, exc, this);
			}
		}

		/// <summary>
		/// After a reload, rows follow collection order, so the collection index found by name is
		/// also the row to select.
		/// </summary>
		private void SelectItem(string name)
		{
			if (m_argumentHolder.ArgumentEngine.Arguments != null)
			{
				int index = m_argumentHolder.ArgumentEngine.Arguments.IndexByName(name);
				m_dataGridView.Rows[index].Selected = true;
			}
		}

		/// <summary>
		/// Keeps only the last entry of SelectedRows selected and clears all the others.
		/// </summary>
		private void SetOneSelectedRow()
		{
			if (m_dataGridView == null)
				return;
			if (m_dataGridView.SelectedRows.Count > 0)
			{
				int focusRow = m_dataGridView.SelectedRows[m_dataGridView.SelectedRows.Count - 1].Index;
				foreach (DataGridViewRow item in m_dataGridView.SelectedRows)
					item.Selected = false;
				m_dataGridView.Rows[focusRow].Selected = true;
			}
		}

		/// <summary>
		/// IArgumentHolder3's argument-properties flag takes precedence over the ScriptModule
		/// read-only state. The move items also need exactly one selected row that is not already
		/// at that end of the list.
		/// </summary>
		private void ContextMenuStrip_Opening(object sender, CancelEventArgs e)
		{
			Renderer.SetContextMenuStripRenderer(contextMenuStrip1);
            bool isReadOnly = true;
			if (this.m_argumentHolder != null && this.m_argumentHolder.ArgumentEngine != null)
			{
				isReadOnly = m_argumentHolder.GetPropertyReadOnlyState("ScriptModule");
			}
			IArgumentHolder3 argumentHolder = m_argumentHolder as IArgumentHolder3;
			if (argumentHolder != null)
			{
				toolStripMenuItem_Create.Enabled = !argumentHolder.IsArgumentPropertiesReadOnly;
				toolStripMenuItem_Copy.Enabled = !argumentHolder.IsArgumentPropertiesReadOnly;
				toolStripMenuItem_Paste.Enabled = !argumentHolder.IsArgumentPropertiesReadOnly;
				toolStripMenuItem_Delete.Enabled = !argumentHolder.IsArgumentPropertiesReadOnly;
				if (argumentHolder.IsArgumentPropertiesReadOnly)
					toolStripMenuItem_MoveUp.Enabled = !argumentHolder.IsArgumentPropertiesReadOnly;
				else
					toolStripMenuItem_MoveUp.Enabled = CanMoveUp();
				if (argumentHolder.IsArgumentPropertiesReadOnly)
					toolStripMenuItem_MoveDown.Enabled = !argumentHolder.IsArgumentPropertiesReadOnly;
				else
					toolStripMenuItem_MoveDown.Enabled = CanMoveDown();
				return;
			}
			toolStripMenuItem_Create.Enabled = !isReadOnly;
			toolStripMenuItem_Copy.Enabled = !isReadOnly;
			toolStripMenuItem_Paste.Enabled = !isReadOnly;
			toolStripMenuItem_Delete.Enabled = !isReadOnly;
			if (isReadOnly)
			{
				toolStripMenuItem_MoveUp.Enabled = false;
				toolStripMenuItem_MoveDown.Enabled = false;
			}
			else
			{
				toolStripMenuItem_MoveUp.Enabled = CanMoveUp();
				toolStripMenuItem_MoveDown.Enabled = CanMoveDown();
			}
		}

		/// <summary>
		/// Applies one edited cell to a copy of the argument and stores the copy at that index
		/// inside an undo transaction. The icon column is ignored because RowPrePaint sets it on
		/// every paint. Aggregating holders never write back.
		/// </summary>
		private void OnDataGridView_CellValueChanged(object sender, DataGridViewCellEventArgs e)
		{
			if (e.ColumnIndex == this.m_isValidLocatorColumn.Index)
				return;
			if (m_argumentHolder == null || m_argumentHolder.ArgumentEngine == null || e.RowIndex >= m_argumentHolder.ArgumentEngine.Arguments.Count)
				return;
            if (!(m_argumentHolder is IArgumentHolder4))
            {
			ArgumentBuilder builder = new ArgumentBuilder(m_argumentHolder.ArgumentEngine.Arguments[e.RowIndex]);
			using (TransactionSequence tr = TransactionSequence.Create(UndoPolicy.Current, Ralvatix.ObjectModel.Resources.Strings.ArgumentChanged))
			{
				switch (e.ColumnIndex)
				{
					case 1:
						builder.NameForScript = (string)this.m_dataGridView.Rows[e.RowIndex].Cells[1].Value;
						break;
					case 2:
						builder.NameAlias = (string)this.m_dataGridView.Rows[e.RowIndex].Cells[2].Value;
						break;
					case 3:
						builder.TypeCode = (AttributeValue.TypeCode)Enum.Parse(typeof(AttributeValue.TypeCode), (string)this.m_dataGridView.Rows[e.RowIndex].Cells[3].Value);
						break;
					case 4:
						builder.IsStartScript = (bool)this.m_dataGridView.Rows[e.RowIndex].Cells[4].Value;
						break;
				}
				// During a refill, the method returns before storing anything, and the transaction
				// is disposed without a commit.
				if (m_UIOperation)
					return;
				m_argumentHolder.ArgumentEngine.Arguments[e.RowIndex] = builder.ToArgument();

                if (tr != null)
					tr.Commit();
			}
			}

			m_dataGridView.Invalidate();
		}

		/// <summary>
		/// Checkbox edits are committed immediately, so CellValueChanged fires when the box is
		/// clicked rather than when the cell loses focus.
		/// </summary>
		private void OnDataGridView_CurrentCellDirtyStateChanged(object sender, EventArgs e)
		{
			if (m_dataGridView.CurrentCell.ColumnIndex == m_startScriptColumn.Index)
			{
				if (m_dataGridView.IsCurrentCellDirty)
					m_dataGridView.CommitEdit(DataGridViewDataErrorContexts.Commit);
			}
		}

		/// <summary>
		/// Recomputes the validity icon before each row is painted, so it reflects the current
		/// context without a reload. GetArgumentIndex maps sorted rows to the right argument.
		/// </summary>
		private void OnDataGridView_RowPrePaint(object sender, DataGridViewRowPrePaintEventArgs e)
		{
			IArgumentCollection collection = this.m_argumentHolder.ArgumentEngine.Arguments;
			if (e.RowIndex < 0 || e.RowIndex >= collection.Count)
				return;
			Ralvatix.Tools.Scripting.Arguments.Argument argument = collection[GetArgumentIndex(e.RowIndex)];

			m_dataGridView[m_isValidLocatorColumn.Index, e.RowIndex].Value = (argument.ObjectBinder == null || argument.ObjectBinder.Locator == null)
				? m_noneImage
				: argument.ObjectBinder.Locator.CheckValid(m_argumentHolder.Context) ? m_validImage : m_invalidImage;
		}

		/// <summary>
		/// Collects the selected arguments bound through a TagDescriptorLocator and shows
		/// GroupRebindingForm for them. The form returns a map from (owner name, argument Id) to a
		/// new locator. Each match gets a new binder and type code, and each affected holder's
		/// script client is notified once. Cancelling returns without a commit. OK with an empty
		/// map shows a message and commits nothing.
		/// </summary>
		private void OnGroupChangeBindingButton_ButtonClick(object sender, EventArgs e)
		{
			ActivateEditor();
			if (m_argumentHolder == null || m_argumentHolder.ArgumentEngine == null || m_argumentHolder.IsReadOnly)
				return;

			Dictionary<KeyValuePair<string, Guid>, Locator> newLocators = new Dictionary<KeyValuePair<string, Guid>, Locator>();
			using (TransactionSequence tr = TransactionSequence.Create(UndoPolicy.Current, Ralvatix.ObjectModel.Resources.Strings.ArgumentsGroupChangeBinding))
			{
				bool doRebinding = false;
				int complitedRebindingsCount = 0;
				List<Ralvatix.Tools.Scripting.Arguments.Argument> enumArguments = new List<Ralvatix.Tools.Scripting.Arguments.Argument>();
				List<Ralvatix.Tools.Scripting.IArgumentHolder> holders = new List<Ralvatix.Tools.Scripting.IArgumentHolder>();

				if (m_dataGridView.SelectedRows.Count > 0)
				{
					foreach (DataGridViewRow item in m_dataGridView.SelectedRows)
					{
						int rowIndex = GetArgumentIndex(item.Index);
						Ralvatix.Tools.Scripting.Arguments.Argument argument = m_argumentHolder.ArgumentEngine.Arguments[rowIndex];
						if (argument.ObjectBinder != null)
						{
							ObjectBinder binder = argument.ObjectBinder;
							Locator locator = binder.Locator;
							if (locator != null && locator is TagDescriptorLocator)
							{
								enumArguments.Add(argument);
							}
						}
					}
					using (GroupRebindingForm rebindingForm = new GroupRebindingForm(enumArguments, m_argumentHolder))
					{
						DialogResult result = rebindingForm.ShowDialog();
						if (result == DialogResult.OK)
						{
							newLocators = rebindingForm.ArgumantsForChange;
							if (newLocators.Count > 0)
								doRebinding = true;
							else
								MessageBox.Show(Ralvatix.ObjectModel.Resources.Strings.NotNewArgumentsLocators, Ralvatix.ObjectModel.Resources.Strings.RebindingArguments);
						}
						else
							return;
					}
				}

				if (doRebinding)
				{
					if (newLocators.Count > 0)
					{
						foreach (KeyValuePair<KeyValuePair<string, Guid>, Locator> item in newLocators)
						{
							Locator locator = item.Value;
							KeyValuePair<string, Guid> key = item.Key;
							IArgumentCollection collection;
							int index = -1;
							Ralvatix.Tools.Scripting.Arguments.Argument argument = null;
							IArgumentHolder4 argumentHolder4 = m_argumentHolder as IArgumentHolder4;
							// For aggregating holders, the key is matched on both owner name and
							// Id. The argument is then found by name in its owning holder's
							// collection, because positions there differ from the aggregated list.
							if (argumentHolder4 != null)
							{
								Ralvatix.Tools.Scripting.Arguments.Argument argumentHolderArgument = null;
								foreach (var arg in m_argumentHolder.ArgumentEngine.Arguments)
								{
									string ownerName = argumentHolder4.ArgsWithOwnerName[arg];
									if (ownerName.Equals(key.Key))
									{
										Guid id = arg.Id;
										if (id.Equals(key.Value))
										{
											argumentHolderArgument = arg;
											break;
										}
									}
								}
								if (argumentHolderArgument == null)
									continue;
								IArgumentHolder owner = argumentHolder4.GetHolder(argumentHolderArgument);
								collection = owner.ArgumentEngine.Arguments as ArgumentCollection;
								if (collection != null)
								{
									index = collection.IndexByName(argumentHolderArgument.Name);
									argument = collection[index];
								}
								if (!holders.Contains(owner))
									holders.Add(owner);
							}
							else
							{
								// Other holders locate the argument by Id in their own collection.
								collection = m_argumentHolder.ArgumentEngine.Arguments;
								if (collection != null)
								{
									Guid id = key.Value;
									index = collection.IndexById(id);
									argument = collection[index];
								}
								if (!holders.Contains(m_argumentHolder))
									holders.Add(m_argumentHolder);
							}

							if (argument != null)
							{
								// The new binder keeps the old binder's Aperture. The locator is
								// replaced only when the new one is a TagDescriptorLocator;
								// otherwise the builder's own locator is used.
								AttributeBinderBuilder attributeBinderBuilder = new AttributeBinderBuilder
								{
									Aperture = ((AttributeBinder)argument.ObjectBinder).Aperture
								};
								if (locator is TagDescriptorLocator)
									attributeBinderBuilder.Locator = locator;
								ObjectBinder binder = attributeBinderBuilder.Create();

								// The script name and alias are kept; only the type code and the
								// binder change.
								ArgumentBuilder argumentBuilder = new ArgumentBuilder(collection[index], collection[index].NameForScript, collection[index].NameAlias);
								argumentBuilder.TypeCode = GetTypeCodeByObjectBinder(binder);
								argumentBuilder.ObjectBinder = binder;

								collection[index] = argumentBuilder.ToArgument();
								complitedRebindingsCount++;
							}
						}

						// Holders were deduplicated with Contains while looping, so each script
						// module client is told once even when several of its arguments changed.
						UpdateScriptModules(holders);

						LoadArgumentsList();
						m_dataGridView.Invalidate();
					}

					if (tr != null)
						tr.Commit();

					// The count includes only keys that resolved to an argument; keys with no
					// match are skipped silently.
					MessageBox.Show(string.Format(Ralvatix.ObjectModel.Resources.Strings.RebindingComplited, complitedRebindingsCount), Ralvatix.ObjectModel.Resources.Strings.RebindingArguments);
				}
			}
		}

		/// <summary>
		/// Notifies the script client of each holder whose arguments changed. Holders without a
		/// script module or client are skipped.
		/// </summary>
		private void UpdateScriptModules(List<Ralvatix.Tools.Scripting.IArgumentHolder> holders)
		{
			foreach (Ralvatix.Tools.Scripting.IArgumentHolder holder in holders)
			{
				Ralvatix.Tools.Scripting.ScriptModule module = holder.ArgumentEngine.ScriptModule;
				if (module != null && module.Client != null)
				{
					module.Client.OnArgumentsChanged();
				}
			}
		}

		/// <summary>
		/// Derives the type code from a sample AttributeValue. A string type uses an empty string,
		/// a value type uses its default instance made by Activator, and anything else keeps
		/// Object. Object is also kept when the binder, locator, script module, client or resolved
		/// type is missing, or when creating the instance throws.
		/// </summary>
		private AttributeValue.TypeCode GetTypeCodeByObjectBinder(ObjectBinder binder)
		{
			AttributeValue value = new AttributeValue(AttributeValue.TypeCode.Object);
			if (binder != null && binder.Locator != null && this.m_argumentHolder != null && this.m_argumentHolder.ScriptModule != null &&
				this.m_argumentHolder.ScriptModule.Client != null)
			{
				Type type = binder.Locator.GetObjectType(this.m_argumentHolder.ScriptModule.Client.Context);
				if (type != null)
				{
					if (type == typeof(string))
						value = new AttributeValue(string.Empty);
					else
						if (type.IsValueType)
						{
							try
							{
								object v = Activator.CreateInstance(type);
								value = new AttributeValue(v);
							}
							catch (Exception e)
							{
								ObjectModelLog.Trace.TraceData(TraceEventType.Information, 0, e.Message);
							}
						}
				}
			}
			return value.ValueType;
		}

		#endregion

		/// <summary>
		/// The index is a collection index, and -1 returns false immediately. The dialog opens
		/// read-only only for holders that lack IArgumentHolder3 and are IsReadOnly. On OK the new
		/// binder and its derived type code are stored, the script client is notified and the grid
		/// reloads. Only this path returns true.
		/// </summary>
		private bool EditBinding(int index)
		{
			if (index == -1)
				return false;

			IArgumentHolder3 argumentHolder3 = this.m_argumentHolder as IArgumentHolder3;
			if (argumentHolder3 != null && argumentHolder3.IsObjectBinderReadOnly)
			{
				MessageBox.Show(Ralvatix.ObjectModel.Resources.Strings.CannotEditBindingInLibraryScript, HostConfiguration.Instance.Name, MessageBoxButtons.OK,
					MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1, UIUtilities.CreateMessageBoxOptions(this));

				return false;
			}

			using (ObjectBinderEditorForm binderEditor = new ObjectBinderEditorForm())
			{
				DialogResult result = binderEditor.ShowDialog(this.m_argumentHolder.ArgumentEngine.Arguments[index].ObjectBinder,
					this.m_argumentHolder.Context, (argumentHolder3 == null && this.m_argumentHolder.IsReadOnly));
				if (result == DialogResult.OK)
				{
					IArgumentHolder argumentHolder;
					IArgumentHolder4 argumentHolder4 = m_argumentHolder as IArgumentHolder4;
					if (argumentHolder4 != null)
					{
						Ralvatix.Tools.Scripting.Arguments.Argument argument = this.m_argumentHolder.ArgumentEngine.Arguments[index];
						argumentHolder = argumentHolder4.GetHolder(argument);
						ArgumentCollection collection = argumentHolder.ArgumentEngine.Arguments as ArgumentCollection;
						if (collection != null)
						{
							// The argument is found by Name because its position in the owner's
							// collection differs from its position in the aggregated list.
							// Aggregated arguments are never renamed here.
							int dowIndex = collection.IndexByName(argument.Name);

							ArgumentBuilder argumentBuilder = new ArgumentBuilder(collection[dowIndex])
							{
								TypeCode = GetTypeCodeByObjectBinder(binderEditor.Binder),
								ObjectBinder = binderEditor.Binder
							};

							collection[dowIndex] = argumentBuilder.ToArgument();
						}
					}
					else
					{
						argumentHolder = m_argumentHolder;
						ArgumentBuilder builder = GetArgumentBuilder(index, binderEditor);
						builder.TypeCode = GetTypeCodeByObjectBinder(binderEditor.Binder);
						builder.ObjectBinder = binderEditor.Binder;
						this.m_argumentHolder.ArgumentEngine.Arguments[index] = builder.ToArgument();
					}

					ScriptModule module = argumentHolder.ArgumentEngine.ScriptModule;
					if (module != null && module.Client != null)
					{
						module.Client.OnArgumentsChanged();
					}

					LoadArgumentsList();
					this.m_dataGridView.Invalidate();
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Produces the builder for a rebound argument and may rename it after the locator's script
		/// name. An unbound result, an empty locator name, an identical name or a declined rename
		/// all keep the current name. The comparison uses the raw locator name, but a rename
		/// applies the uniquified one. The alias is also replaced by the locator's name, but only
		/// if the alias still matches the fixed default pattern.
		/// </summary>
		private ArgumentBuilder GetArgumentBuilder(int index, ObjectBinderEditorForm binderEditorForm)
		{
			IArgumentCollection collection = m_argumentHolder.ArgumentEngine.Arguments;
			List<string> argsNames = collection.Select(argument => argument.Name).ToList();

			string oldName = collection[index].Name;
			string newName = (binderEditorForm.Binder != null) ? binderEditorForm.Binder.Locator.GetNameForScript(m_argumentHolder.Context) : string.Empty;
			if (string.IsNullOrEmpty(newName))
				return new ArgumentBuilder(collection[index]);

			// The existing names include the argument's own current name, so the proposed name is
			// made unique against it as well.
			string name = ArrayUtilities.CreateUniqueName(argsNames, newName);
			
			bool argumentNeedToRename = false;
			if (!string.Equals(oldName, newName))
			{
				argumentNeedToRename = CheckArgumentNeedToRename(binderEditorForm, oldName, name);
			}
			if (!argumentNeedToRename)
				return new ArgumentBuilder(collection[index]);

			Regex aRegex = new Regex(@"^Аргумент\d*$");
			string newAlias = collection[index].NameAlias;

			bool sholdRename = aRegex.IsMatch(newAlias);
			if (sholdRename)
			{
				newAlias = binderEditorForm.Binder.Locator.GetName(m_argumentHolder.Context);
				return new ArgumentBuilder(collection[index], name, newAlias);
			}
			else
			{
				return new ArgumentBuilder(collection[index], name);
			}
		}

		/// <summary>
		/// Old names that match the fixed default pattern are renamed without asking. With no
		/// binder the answer is no. Otherwise the user confirms in a Yes/No box that shows both
		/// names.
		/// </summary>
		private bool CheckArgumentNeedToRename(ObjectBinderEditorForm binderEditorForm, string oldName, string newName)
		{
			Regex aRegex = new Regex(@"^Аргумент\d*$");
			bool sholdRename = aRegex.IsMatch(oldName);
			if (sholdRename)
				return true;

			if (binderEditorForm.Binder == null)
				return false;

			string question = string.Format("{0} Старое имя: {1}, новое имя: {2}.", Ralvatix.ObjectModel.Resources.Strings.RenameArgumentQuestion,
				oldName, newName);
			DialogResult result = MessageBox.Show(question, Ralvatix.ObjectModel.Resources.Strings.RenamingArgument,
				MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
			return result == DialogResult.Yes;
		}

		/// <summary>
		/// Handler subscriptions depend on the same null checks that UnAdvise uses, so the two
		/// calls stay paired. The grid's CellValueChanged handler is attached only when the holder
		/// has an engine.
		/// </summary>
		private void Advise()
		{
			if (m_argumentHolder != null)
			{
				this.m_argumentHolder.IsReadOnlyChanged += this.OnIsReadOnlyChanged;
				if (this.m_argumentHolder.ArgumentEngine != null)
				{
					this.m_argumentHolder.ArgumentEngine.ArgumentsChanged += new CollectionChangeEventHandler(OnArgumentInfosChanged);
					m_dataGridView.CellValueChanged += new DataGridViewCellEventHandler(OnDataGridView_CellValueChanged);
				}
			}
		}

		/// <summary>
		/// Removing a freshly created delegate works because delegates compare equal by target and
		/// method. If ArgumentEngine changes between Advise and UnAdvise, the handler stays on the
		/// old engine.
		/// </summary>
		private void UnAdvise()
		{
			if (m_argumentHolder != null)
			{
				this.m_argumentHolder.IsReadOnlyChanged -= this.OnIsReadOnlyChanged;
				if (this.m_argumentHolder.ArgumentEngine != null)
				{
					this.m_argumentHolder.ArgumentEngine.ArgumentsChanged -= new CollectionChangeEventHandler(OnArgumentInfosChanged);
					m_dataGridView.CellValueChanged -= new DataGridViewCellEventHandler(OnDataGridView_CellValueChanged);
				}
			}
		}

		/// <summary>
		/// The read-only state comes from the holder's ScriptModule property; a missing holder or
		/// engine counts as read-only.
		/// </summary>
		private void UpdateUI()
		{
		    bool isReadOnly = true;
			if (this.m_argumentHolder != null && this.m_argumentHolder.ArgumentEngine != null)
			{
				isReadOnly = m_argumentHolder.GetPropertyReadOnlyState("ScriptModule");
			}

			SetColumnState(isReadOnly);
			SetToolBarState(isReadOnly);

			this.m_dataGridView.Invalidate();
		}

		/// <summary>
		/// The five main buttons are disabled first and then enabled by holder kind.
		/// IArgumentHolder3 is tested before IArgumentHolder4, so a holder implementing both
		/// follows the IArgumentHolder3 rules. For aggregating holders, only group rebinding can be
		/// enabled, and it depends only on the selection.
		/// </summary>
		private void SetToolBarState(bool isReadOnly)
		{
			EnabledToolStrip(false);
			IArgumentHolder3 argumentHolder = this.m_argumentHolder as IArgumentHolder3;
			if (argumentHolder != null)
			{
				this._addArgumentButton.Enabled = !argumentHolder.IsArgumentPropertiesReadOnly;
				this._addArgumentWithBindingButton.Enabled = !argumentHolder.IsArgumentPropertiesReadOnly;
				this._removeSelectedArgumentsButton.Enabled = !argumentHolder.IsArgumentPropertiesReadOnly;
				this._moveUpButton.Enabled = !argumentHolder.IsArgumentPropertiesReadOnly && CanMoveUp();
				this._moveDownButton.Enabled = !argumentHolder.IsArgumentPropertiesReadOnly && CanMoveDown();
				this._groupChangeBindingButton.Enabled = !argumentHolder.IsArgumentPropertiesReadOnly && CanGroupChangeBinding();
			}
			else
			{
				this._addArgumentButton.Enabled = !isReadOnly;
				this._addArgumentWithBindingButton.Enabled = !isReadOnly;
				this._moveUpButton.Enabled = !isReadOnly && CanMoveUp();
				this._moveDownButton.Enabled = !isReadOnly && CanMoveDown();
				this._removeSelectedArgumentsButton.Enabled = !isReadOnly && CanRemove();
				if (this.m_argumentHolder is IArgumentHolder4)
				{
					this._groupChangeBindingButton.Enabled = CanGroupChangeBinding();
					this._addArgumentButton.Enabled = false;
					this._addArgumentWithBindingButton.Enabled = false;
					this._moveUpButton.Enabled = false;
					this._moveDownButton.Enabled = false;
					this._removeSelectedArgumentsButton.Enabled = false;
				}
				else
				this._groupChangeBindingButton.Enabled = !isReadOnly && CanGroupChangeBinding();
			}
		}

		/// <summary>
		/// Requires exactly one selected row that is not the first. The count check short-circuits
		/// first, so Rows[0] is never read on an empty grid.
		/// </summary>
		private bool CanMoveUp()
		{
			return m_dataGridView.SelectedRows.Count == 1 && m_dataGridView.SelectedRows[0].Index > m_dataGridView.Rows[0].Index;
		}
		private bool CanGroupChangeBinding()
		{
			if (m_dataGridView.SelectedRows.Count >= 1)
				return true;
			return false;
		}

		/// <summary>
		/// Requires exactly one selected row that is not the last; the count check guards the Rows
		/// access in the same way.
		/// </summary>
		private bool CanMoveDown()
		{
			return m_dataGridView.SelectedRows.Count == 1 && m_dataGridView.SelectedRows[0].Index < m_dataGridView.Rows[m_dataGridView.Rows.Count - 1].Index;
		}

		private bool CanRemove()
		{
			return m_dataGridView.SelectedRows.Count > 0;
		}

		/// <summary>
		/// With no holder, the column flags are left as they are. The binding column is always
		/// read-only from InitializeComponent; edits to it go through the binder editor instead.
		/// </summary>
		private void SetColumnState(bool isReadOnly)
		{
			if (m_argumentHolder != null)
			{
				IArgumentHolder3 argumentHolder = m_argumentHolder as IArgumentHolder3;
				if (argumentHolder != null)
				{
					this.m_scriptNameColumn.ReadOnly = argumentHolder.IsArgumentPropertiesReadOnly;
					this.m_nameColumn.ReadOnly = argumentHolder.IsArgumentPropertiesReadOnly;
					this.m_typeColumn.ReadOnly = argumentHolder.IsArgumentPropertiesReadOnly;
					this.m_startScriptColumn.ReadOnly = argumentHolder.IsRunScriptReadOnly;
				}
				else
				{
					if (m_argumentHolder is IArgumentHolder4)
					{
						// для таблиц - редактирование запрещено и привязки тоже
						this.m_scriptNameColumn.ReadOnly = true;
						this.m_nameColumn.ReadOnly = true;
						this.m_typeColumn.ReadOnly = true;
						this.m_startScriptColumn.ReadOnly = true;
						this.m_ownerNameColumn.ReadOnly = true;
					}
					else
					{
						this.m_scriptNameColumn.ReadOnly = isReadOnly;
						this.m_nameColumn.ReadOnly = isReadOnly;
						this.m_typeColumn.ReadOnly = isReadOnly;
						this.m_startScriptColumn.ReadOnly = isReadOnly;
						this.m_ownerNameColumn.ReadOnly = isReadOnly;
					}
				}
			}
		}

		/// <summary>
		/// Returns Copy only for a writable, non-aggregating holder that has an engine and at least
		/// one binder factory for the data. Everything else returns None, including
		/// IArgumentHolder3 holders with read-only argument properties.
		/// </summary>
		private DragDropEffects QueryDragDropEffects(Object data)
		{
			if (m_argumentHolder != null && !m_argumentHolder.IsReadOnly && m_argumentHolder.ArgumentEngine != null)
			{
				if (m_argumentHolder is IArgumentHolder4)
				{
					return DragDropEffects.None;
				}
				IArgumentHolder3 holder3 = m_argumentHolder as IArgumentHolder3;
				if (holder3 != null && holder3.IsArgumentPropertiesReadOnly)
				{
					return DragDropEffects.None;
				}
				if (ObjectBinderFactory.GetFactories(data, m_argumentHolder.Context).Length > 0)
				{
					return DragDropEffects.Copy;
				}
			}
			return DragDropEffects.None;
		}

		/// <summary>
		/// Scans the document windows that have an editor. When an editor's selected item is this
		/// holder, or an array whose first element is this holder, that window is activated. Every
		/// matching window gets Activate.
		/// </summary>
		private void ActivateEditor()
		{
			if (m_argumentHolder == null)
				return;

			var progEditors =
				from wnd in EditorManager.Instance.Editors
				where wnd.WindowType == WindowType.Document && wnd.Editor != null
				select wnd;

			foreach (IWnd wnd in progEditors)
			{
				IEditor editor = wnd.Editor;
				object editingObject = editor.GetSelectedItem(this.m_argumentHolder.Context);
				if (editingObject != null)
				{
					IArgumentHolder argumentHolder = null;
					Array objectsArray = editingObject as Array;
					if (objectsArray != null)
					{
						if (objectsArray.GetLength(0) > 0)
							argumentHolder = objectsArray.GetValue(0) as IArgumentHolder;
					}
					else
					{
						argumentHolder = editingObject as IArgumentHolder;
					}

					// The object cast forces a reference comparison, so an equal but distinct
					// holder does not match.
					if (argumentHolder != null && (object)argumentHolder == m_argumentHolder)
					{
						wnd.Activate();
					}
				}
			}
		}

		/// <summary>
		/// The context menu items reuse the toolbar click handlers, so the same read-only and null
		/// guards apply to both.
		/// </summary>
		private void InitializeContextMenu()
		{
			// ToolTip и всплывающие подсказки
			SetMenuItem(toolStripMenuItem_Create, OnAddArgumentButtonClick, true, Ralvatix.ObjectModel.Resources.Strings.AddNewArgument,
				Resources.Strings.AddNewArgument, Resources.LR.GetIcon("NewItem.ico").ToBitmap());
			SetMenuItem(toolStripMenuItem_Copy, OnCopyButton, true, Ralvatix.ObjectModel.Resources.Strings.Copy,
				Resources.Strings.Copy, Resources.LR.GetIcon("Copy.ico").ToBitmap());
			SetMenuItem(toolStripMenuItem_Paste, OnPasteButton, true, Ralvatix.ObjectModel.Resources.Strings.Paste,
				Resources.Strings.Paste, Resources.LR.GetIcon("Paste.ico").ToBitmap());
			SetMenuItem(toolStripMenuItem_Delete, OnRemoveSelectedArgumentsButtonClick, true, Ralvatix.ObjectModel.Resources.Strings.Delete,
				Resources.Strings.Delete, Resources.LR.GetIcon("DeleteItem.ico").ToBitmap());
			SetMenuItem(toolStripMenuItem_MoveUp, OnMoveUpButtonClick, true, Ralvatix.ObjectModel.Resources.Strings.MoveUp,
				Resources.Strings.MoveUp, Resources.LR.GetIcon("UpArrow.ico").ToBitmap());
			SetMenuItem(toolStripMenuItem_MoveDown, OnMoveDownButtonClick, true, Ralvatix.ObjectModel.Resources.Strings.MoveDown,
				Resources.Strings.MoveDown, Resources.LR.GetIcon("DownArrow.ico").ToBitmap());
		}
		/// <summary>
		/// Each call adds another Click subscription, so calling it twice for the same item makes
		/// the handler run twice per click.
		/// </summary>
		private static void SetMenuItem(ToolStripItem menuItem, EventHandler handler,
			bool visible, string text, string toolTip, Image icon)
		{
			menuItem.Visible = visible;
			menuItem.Text = text;
			menuItem.ToolTipText = toolTip;
			menuItem.Image = icon;
			menuItem.Click += handler;
		}

		#region Компоненты

        /// <summary>
        /// Builds the controls and wires grid events. Columns.AddRange fixes the column indices
        /// that all the handlers rely on. The same context menu is attached to both the grid and
        /// the control.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ArgumentsControl));
            DataGridViewCellStyle dataGridViewCellStyle2 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMenuItem_Create = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem_MoveUp = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem_MoveDown = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem_Copy = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem_Paste = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem_Delete = new System.Windows.Forms.ToolStripMenuItem();
            this._toolStrip = new System.Windows.Forms.ToolStrip();
            this._addArgumentWithBindingButton = new System.Windows.Forms.ToolStripButton();
            this._addArgumentButton = new System.Windows.Forms.ToolStripButton();
            this._removeSelectedArgumentsButton = new System.Windows.Forms.ToolStripButton();
            this._moveUpButton = new System.Windows.Forms.ToolStripButton();
            this._moveDownButton = new System.Windows.Forms.ToolStripButton();
            this._groupChangeBindingButton = new System.Windows.Forms.ToolStripButton();
            this.m_dataGridView = new Ralvatix.ObjectModel.Views.ArgumentsDataGridView();
            this.m_isValidLocatorColumn = new System.Windows.Forms.DataGridViewImageColumn();
            this.m_scriptNameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.m_nameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.m_typeColumn = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.m_startScriptColumn = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.m_bindingColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.m_ownerNameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.contextMenuStrip1.SuspendLayout();
            this._toolStrip.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_dataGridView)).BeginInit();
            this.SuspendLayout();
            this.contextMenuStrip1.AccessibleDescription = null;
            this.contextMenuStrip1.AccessibleName = null;
            resources.ApplyResources(this.contextMenuStrip1, "contextMenuStrip1");
            this.contextMenuStrip1.BackgroundImage = null;
            this.contextMenuStrip1.Font = null;
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem_Create,
            this.toolStripSeparator1,
            this.toolStripMenuItem_MoveUp,
            this.toolStripMenuItem_MoveDown,
            this.toolStripSeparator2,
            this.toolStripMenuItem_Copy,
            this.toolStripMenuItem_Paste,
            this.toolStripMenuItem_Delete});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Opening += new System.ComponentModel.CancelEventHandler(this.ContextMenuStrip_Opening);
            this.toolStripMenuItem_Create.AccessibleDescription = null;
            this.toolStripMenuItem_Create.AccessibleName = null;
            resources.ApplyResources(this.toolStripMenuItem_Create, "toolStripMenuItem_Create");
            this.toolStripMenuItem_Create.BackgroundImage = null;
            this.toolStripMenuItem_Create.Name = "toolStripMenuItem_Create";
            this.toolStripMenuItem_Create.ShortcutKeyDisplayString = null;
            this.toolStripSeparator1.AccessibleDescription = null;
            this.toolStripSeparator1.AccessibleName = null;
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripMenuItem_MoveUp.AccessibleDescription = null;
            this.toolStripMenuItem_MoveUp.AccessibleName = null;
            resources.ApplyResources(this.toolStripMenuItem_MoveUp, "toolStripMenuItem_MoveUp");
            this.toolStripMenuItem_MoveUp.BackgroundImage = null;
            this.toolStripMenuItem_MoveUp.Name = "toolStripMenuItem_MoveUp";
            this.toolStripMenuItem_MoveUp.ShortcutKeyDisplayString = null;
            this.toolStripMenuItem_MoveDown.AccessibleDescription = null;
            this.toolStripMenuItem_MoveDown.AccessibleName = null;
            resources.ApplyResources(this.toolStripMenuItem_MoveDown, "toolStripMenuItem_MoveDown");
            this.toolStripMenuItem_MoveDown.BackgroundImage = null;
            this.toolStripMenuItem_MoveDown.Name = "toolStripMenuItem_MoveDown";
            this.toolStripMenuItem_MoveDown.ShortcutKeyDisplayString = null;
            this.toolStripSeparator2.AccessibleDescription = null;
            this.toolStripSeparator2.AccessibleName = null;
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripMenuItem_Copy.AccessibleDescription = null;
            this.toolStripMenuItem_Copy.AccessibleName = null;
            resources.ApplyResources(this.toolStripMenuItem_Copy, "toolStripMenuItem_Copy");
            this.toolStripMenuItem_Copy.BackgroundImage = null;
            this.toolStripMenuItem_Copy.Name = "toolStripMenuItem_Copy";
            this.toolStripMenuItem_Copy.ShortcutKeyDisplayString = null;
            this.toolStripMenuItem_Paste.AccessibleDescription = null;
            this.toolStripMenuItem_Paste.AccessibleName = null;
            resources.ApplyResources(this.toolStripMenuItem_Paste, "toolStripMenuItem_Paste");
            this.toolStripMenuItem_Paste.BackgroundImage = null;
            this.toolStripMenuItem_Paste.Name = "toolStripMenuItem_Paste";
            this.toolStripMenuItem_Paste.ShortcutKeyDisplayString = null;
            this.toolStripMenuItem_Delete.AccessibleDescription = null;
            this.toolStripMenuItem_Delete.AccessibleName = null;
            resources.ApplyResources(this.toolStripMenuItem_Delete, "toolStripMenuItem_Delete");
            this.toolStripMenuItem_Delete.BackgroundImage = null;
            this.toolStripMenuItem_Delete.Name = "toolStripMenuItem_Delete";
            this.toolStripMenuItem_Delete.ShortcutKeyDisplayString = null;
            this._toolStrip.AccessibleDescription = null;
            this._toolStrip.AccessibleName = null;
            resources.ApplyResources(this._toolStrip, "_toolStrip");
            this._toolStrip.BackgroundImage = null;
            this._toolStrip.Font = null;
            this._toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this._toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._addArgumentWithBindingButton,
            this._addArgumentButton,
            this._removeSelectedArgumentsButton,
            this._moveUpButton,
            this._moveDownButton,
            this._groupChangeBindingButton});
            this._toolStrip.Name = "_toolStrip";
            this._toolStrip.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this._addArgumentWithBindingButton.AccessibleDescription = null;
            this._addArgumentWithBindingButton.AccessibleName = null;
            resources.ApplyResources(this._addArgumentWithBindingButton, "_addArgumentWithBindingButton");
            this._addArgumentWithBindingButton.BackgroundImage = null;
            this._addArgumentWithBindingButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._addArgumentWithBindingButton.Name = "_addArgumentWithBindingButton";
            this._addArgumentWithBindingButton.Click += new System.EventHandler(this.OnAddArgumentWithBindingButtonClick);
            this._addArgumentButton.AccessibleDescription = null;
            this._addArgumentButton.AccessibleName = null;
            resources.ApplyResources(this._addArgumentButton, "_addArgumentButton");
            this._addArgumentButton.BackgroundImage = null;
            this._addArgumentButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._addArgumentButton.Name = "_addArgumentButton";
            this._addArgumentButton.Click += new System.EventHandler(this.OnAddArgumentButtonClick);
            this._removeSelectedArgumentsButton.AccessibleDescription = null;
            this._removeSelectedArgumentsButton.AccessibleName = null;
            resources.ApplyResources(this._removeSelectedArgumentsButton, "_removeSelectedArgumentsButton");
            this._removeSelectedArgumentsButton.BackgroundImage = null;
            this._removeSelectedArgumentsButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._removeSelectedArgumentsButton.Name = "_removeSelectedArgumentsButton";
            this._removeSelectedArgumentsButton.Click += new System.EventHandler(this.OnRemoveSelectedArgumentsButtonClick);
            this._moveUpButton.AccessibleDescription = null;
            this._moveUpButton.AccessibleName = null;
            resources.ApplyResources(this._moveUpButton, "_moveUpButton");
            this._moveUpButton.BackgroundImage = null;
            this._moveUpButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._moveUpButton.Name = "_moveUpButton";
            this._moveUpButton.Click += new System.EventHandler(this.OnMoveUpButtonClick);
            this._moveDownButton.AccessibleDescription = null;
            this._moveDownButton.AccessibleName = null;
            resources.ApplyResources(this._moveDownButton, "_moveDownButton");
            this._moveDownButton.BackgroundImage = null;
            this._moveDownButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._moveDownButton.Name = "_moveDownButton";
            this._moveDownButton.Click += new System.EventHandler(this.OnMoveDownButtonClick);
            this._groupChangeBindingButton.AccessibleDescription = null;
            this._groupChangeBindingButton.AccessibleName = null;
            resources.ApplyResources(this._groupChangeBindingButton, "_groupChangeBindingButton");
            this._groupChangeBindingButton.BackgroundImage = null;
            this._groupChangeBindingButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._groupChangeBindingButton.Name = "_groupChangeBindingButton";
            this._groupChangeBindingButton.Click += new System.EventHandler(this.OnGroupChangeBindingButton_ButtonClick);
            this.m_dataGridView.AccessibleDescription = null;
            this.m_dataGridView.AccessibleName = null;
            this.m_dataGridView.AllowDrop = true;
            this.m_dataGridView.AllowUserToAddRows = false;
            this.m_dataGridView.AllowUserToDeleteRows = false;
            this.m_dataGridView.AllowUserToResizeRows = false;
            resources.ApplyResources(this.m_dataGridView, "m_dataGridView");
            this.m_dataGridView.BackgroundColor = System.Drawing.SystemColors.Window;
            this.m_dataGridView.BackgroundImage = null;
            this.m_dataGridView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.m_dataGridView.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.EnableWithoutHeaderText;
            this.m_dataGridView.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            this.m_dataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.m_dataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.m_isValidLocatorColumn,
            this.m_scriptNameColumn,
            this.m_nameColumn,
            this.m_typeColumn,
            this.m_startScriptColumn,
            this.m_bindingColumn,
            this.m_ownerNameColumn});
            this.m_dataGridView.ContextMenuStrip = this.contextMenuStrip1;
            this.m_dataGridView.Font = null;
            this.m_dataGridView.Name = "m_dataGridView";
            this.m_dataGridView.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            this.m_dataGridView.RowHeadersVisible = false;
            this.m_dataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.m_dataGridView.ShowEditingIcon = false;
            this.m_dataGridView.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.OnCellDoubleClick);
            this.m_dataGridView.RowPrePaint += new System.Windows.Forms.DataGridViewRowPrePaintEventHandler(this.OnDataGridView_RowPrePaint);
            this.m_dataGridView.DragOver += new System.Windows.Forms.DragEventHandler(this.OnDragOver);
            this.m_dataGridView.CellValidating += new System.Windows.Forms.DataGridViewCellValidatingEventHandler(this.OnCellValueValidating);
            this.m_dataGridView.DragEnter += new System.Windows.Forms.DragEventHandler(this.OnDragEnter);
            this.m_dataGridView.CurrentCellDirtyStateChanged += new System.EventHandler(this.OnDataGridView_CurrentCellDirtyStateChanged);
            this.m_dataGridView.SelectionChanged += new System.EventHandler(this.OnSelectionChanged);
            this.m_dataGridView.DragDrop += new System.Windows.Forms.DragEventHandler(this.OnDragDrop);
            this.m_dataGridView.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.OnCellContentClick);
            resources.ApplyResources(this.m_isValidLocatorColumn, "m_isValidLocatorColumn");
            this.m_isValidLocatorColumn.Name = "m_isValidLocatorColumn";
            resources.ApplyResources(this.m_scriptNameColumn, "m_scriptNameColumn");
            this.m_scriptNameColumn.Name = "m_scriptNameColumn";
            resources.ApplyResources(this.m_nameColumn, "m_nameColumn");
            this.m_nameColumn.Name = "m_nameColumn";
            resources.ApplyResources(this.m_typeColumn, "m_typeColumn");
            this.m_typeColumn.Name = "m_typeColumn";
            resources.ApplyResources(this.m_startScriptColumn, "m_startScriptColumn");
            this.m_startScriptColumn.Name = "m_startScriptColumn";
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.m_bindingColumn.DefaultCellStyle = dataGridViewCellStyle2;
            resources.ApplyResources(this.m_bindingColumn, "m_bindingColumn");
            this.m_bindingColumn.Name = "m_bindingColumn";
            this.m_bindingColumn.ReadOnly = true;
            this.m_bindingColumn.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.m_bindingColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.m_ownerNameColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.DisplayedCells;
            resources.ApplyResources(this.m_ownerNameColumn, "m_ownerNameColumn");
            this.m_ownerNameColumn.Name = "m_ownerNameColumn";
            this.m_ownerNameColumn.ReadOnly = true;
            resources.ApplyResources(this.dataGridViewTextBoxColumn1, "dataGridViewTextBoxColumn1");
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            resources.ApplyResources(this.dataGridViewTextBoxColumn2, "dataGridViewTextBoxColumn2");
            this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.dataGridViewTextBoxColumn3.DefaultCellStyle = dataGridViewCellStyle1;
            resources.ApplyResources(this.dataGridViewTextBoxColumn3, "dataGridViewTextBoxColumn3");
            this.dataGridViewTextBoxColumn3.Name = "dataGridViewTextBoxColumn3";
            this.dataGridViewTextBoxColumn3.ReadOnly = true;
            this.dataGridViewTextBoxColumn3.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridViewTextBoxColumn3.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.ContextMenuStrip = this.contextMenuStrip1;
            this.Controls.Add(this.m_dataGridView);
            this.Controls.Add(this._toolStrip);
            this.Font = null;
            this.Name = "ArgumentsControl";
            this.Load += new System.EventHandler(this.OnLoad);
            this.contextMenuStrip1.ResumeLayout(false);
            this._toolStrip.ResumeLayout(false);
            this._toolStrip.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_dataGridView)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}

		#endregion
	}

	#endregion
}
