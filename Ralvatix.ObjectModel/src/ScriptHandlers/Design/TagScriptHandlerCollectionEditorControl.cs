/*
 * Edits a tag descriptor type's collection of script handlers in a virtual-mode grid, with a
 * toolbar to add, remove and reorder them. The grid holds no data of its own. CellValueNeeded
 * reads each row from the collection, CellValuePushed writes names back, and UpdateUI sets
 * RowCount to the handler count plus one new-entry row when the descriptor is editable. Setting
 * TagDescriptorType subscribes to its read-only and handlers-changed events, and changes reported
 * through those events come back into UpdateUI. m_settingRowCount is shared state that stops
 * RowCount being set again while it is already being changed.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.Tools;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.HostFramework;
using Ralvatix.InterfaceProvider;
using Ralvatix.InterfaceProvider.Interfaces;
using TD.SandBar;
using Ralvatix.ObjectModel.Resources;

namespace Ralvatix.ObjectModel.ScriptHandlers.Design
{
    public class TagScriptHandlerCollectionEditorControl : UserControl, IEditor
    {
		#region Constants
		/// <summary>
		/// These indexes must match the order the columns are added in InitializeComponent: number,
		/// name, edit.
		/// </summary>
		private const int NumberColumn = 0;
		private const int NameColumn = 1;
		private const int EditColumn = 2;
		#endregion
		
		#region Variables
		/// <summary>
		/// Its events are subscribed while it is set, and unsubscribed when it is replaced and in
		/// Dispose.
		/// </summary>
		private TagDescriptorType m_tagDescriptorType;
		private System.ComponentModel.IContainer components;
		private DataGridView m_dataGridView;
        private ButtonItem m_addButton;
        private ImageList m_toolBarImages;
        private TD.SandBar.ToolBar m_toolBar;
        private ButtonItem m_removeButton;
        private ButtonItem m_upButton;
        private ButtonItem m_downButton;
		private DataGridViewTextBoxColumn m_numberColumn;
		private DataGridViewTextBoxColumn m_nameColumn;
		private DataGridViewTextBoxColumn m_editColumn;
		// Set while UpdateUI sets the grid's RowCount: Mono raises SelectionChanged as each row is
		// removed, and a RowCount set again from its handler breaks the removal under way. Set too
		// while a handler is added for an edit pushed from the new-entry row (OnCellValuePushed).
		private bool m_settingRowCount;
		#endregion Variables
		
        #region Construction/destruction

		public TagScriptHandlerCollectionEditorControl()
		{
			InitializeComponent();
			InitializeToolTip();
			
			// Edit-column clicks are handled in OnCellContentClick, and the underlined font comes
			// from the column's DefaultCellStyle.
			m_editColumn.CellTemplate = new DataGridViewTextBoxLikeLinkCell();
		}

        #endregion Construction/destruction
 
        #region Properties

		public TagDescriptorType TagDescriptorType
		{
			get { return m_tagDescriptorType; }
			set
			{
				// Returning early on the same instance avoids subscribing twice. The old
				// descriptor is detached before the new one is attached, and UpdateUI(true) then
				// resets the add/delete permissions and the row count.
				if (m_tagDescriptorType == value) return;
				if (m_tagDescriptorType != null)
				{
					m_tagDescriptorType.IsReadOnlyChanged -=
						new PropertyChangedEventHandler(OnIsReadOnlyChanged);
					m_tagDescriptorType.TagScriptHandlersChanged -=
						OnTagScriptHandlersChanged;			
				}
				m_tagDescriptorType = value;
				if (m_tagDescriptorType != null)
				{
					m_tagDescriptorType.IsReadOnlyChanged +=
						new PropertyChangedEventHandler(OnIsReadOnlyChanged);
					m_tagDescriptorType.TagScriptHandlersChanged +=
						OnTagScriptHandlersChanged;
				}
				UpdateUI(true);
			}
		}

		private bool IsReadOnly
		{
			get
			{
				// With no descriptor set, the control counts as editable.
				IReadOnlyState tagDescriptorType = m_tagDescriptorType;
				if (tagDescriptorType != null && tagDescriptorType.IsReadOnly)
					return true;
				return false;
			}
		}

		/// <summary>
		/// Null when no descriptor is set, so each handler below checks for null before using it.
		/// </summary>
		private TagScriptHandlerCollection Collection
		{
			get { return m_tagDescriptorType == null ? null :
				m_tagDescriptorType.TagScriptHandlers; }
		}

		#endregion Properties

        public event EventHandler SelectedItemChanging;
		public event EventHandler SelectedItemChanged;

        /// <summary>
        /// The new-entry row is skipped, and each selected handler is wrapped in its own
        /// ComplexObject holding a one-element ArrayList.
        /// </summary>
        public ComplexObject[] GetSelectedItems(object context)
		{
			List<ComplexObject> selectedItems = new List<ComplexObject>();
			foreach (DataGridViewRow selectedRow in m_dataGridView.SelectedRows)
			{
				if (selectedRow.IsNewRow)
					continue;
				selectedItems.Add(new ComplexObject(new ArrayList { Collection[selectedRow.Index] }));
			}
			return selectedItems.ToArray();
		}
        public UndoPolicy SpecialUndoPolicy
		{
			get { return null; }
		}
        public void Save()
		{
			// Commits a pending cell edit, so a typed name goes through validation and
			// OnCellValuePushed before saving.
			m_dataGridView.EndEdit();
		}
        public object GetSelectedItem(object context)
		{
			if (Collection == null || Collection.Count == 0)
				return null;
			// Only the first selected row counts, and the new-entry row (index equal to Count)
			// gives null.
			if (m_dataGridView.SelectedRows.Count > 0 &&
				m_dataGridView.SelectedRows[0].Index < Collection.Count)
				return Collection[m_dataGridView.SelectedRows[0].Index];

			return null;
		}

		#region Event Handlers
		
		private void OnCellValidating(object sender, DataGridViewCellValidatingEventArgs e)
		{
			TagScriptHandlerCollection collection = Collection;
			// Rows past Count are not checked; the placeholder's name is, as its handler is added
			// when that name is pushed (OnCellValuePushed).
			if (collection == null || e.RowIndex < 0 || e.RowIndex > collection.Count)
				return;
			
			try
			{
				// A taken name makes CheckNameNotExist throw. Cancelling keeps the cell in edit
				// mode, and the exception is only logged at verbose level.
				if (e.ColumnIndex == NameColumn)
					Constraints.CheckNameNotExist(
						e.FormattedValue.ToString(),
						Collection, e.RowIndex, "Name");
			}
			catch (Exception exception)
			{
				e.Cancel = true;
				Log.TraceException(ObjectModelLog.Trace, TraceEventType.Verbose, exception, this);
			}	
		}

		private void OnCellValuePushed(object sender, DataGridViewCellValueEventArgs e)
		{
			TagScriptHandlerCollection collection = Collection;
			// Mono raises UserAddedRow whenever the current cell enters the new-entry row (the page's
			// showing too), and adds the row itself when an edit in it ends: the handler is added as
			// that edit is pushed, and keeps its own name when none was typed.
			if (collection != null && e.RowIndex == collection.Count)
			{
				// Example: with 2 handlers, an edit pushed from row 2 adds a handler at index 2,
				// so Count becomes 3 and the range check below lets the typed name be assigned to
				// it.
				m_settingRowCount = true;
				try
				{
					OnUserAddedRow(sender, null);
				}
				finally
				{
					m_settingRowCount = false;
				}
				// An empty entry leaves the new handler with the unique name it was created with.
				if (String.IsNullOrEmpty(e.Value as string))
					return;
			}
			if (collection == null || e.RowIndex < 0 || e.RowIndex >= collection.Count)
				return;

			try
			{
				// A failing Name setter is logged and not rethrown.
				if (e.ColumnIndex == NameColumn)
					Collection[e.RowIndex].Name = e.Value.ToString();
			}
			catch (Exception exception)
			{
				Log.TraceException(ObjectModelLog.Trace, TraceEventType.Verbose, exception, this);
			}
		}

		/// <summary>
		/// Also called from OnCellValuePushed with null event args, so e must not be read here.
		/// There m_settingRowCount is set, so UpdateUI refreshes only the buttons.
		/// </summary>
		private void OnUserAddedRow(object sender, DataGridViewRowEventArgs e)
		{
			TagScriptHandlerCollection collection = Collection;

			if (collection != null)
			{			
				collection.Add(new TagScriptHandler(
					ArrayUtilities.CreateUniqueName(collection, Strings.Handler)));
			}
			UpdateUI(false);		
		}

		private void OnUserDeletingRow(object sender, DataGridViewRowCancelEventArgs e)
		{
			TagScriptHandlerCollection collection = Collection;

			if (collection == null || e.Row.Index < 0 || e.Row.Index >= collection.Count)
				return;

			// The handler is removed from the collection and the grid's own deletion is cancelled,
			// because in virtual mode the row count follows the collection through UpdateUI.
			collection.RemoveAt(e.Row.Index);
			e.Cancel = true;
		}

		private void OnCellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
		{
			TagScriptHandlerCollection collection = Collection;
			
			// The new-entry row (index equal to Count) gets no value here; OnDefaultValuesNeeded
			// fills it.
			if (collection == null || e.RowIndex < 0 || e.RowIndex >= collection.Count)
				return;
			
			TagScriptHandler attribute = collection[e.RowIndex];

			if (e.ColumnIndex == NumberColumn)
			{
				// Numbers are 1-based: row 0 shows 1.
				e.Value = e.RowIndex + 1;			
			}
			else if (e.ColumnIndex == NameColumn)
			{
				e.Value = attribute.Name;
			}
			else if (e.ColumnIndex == EditColumn)
			{
				e.Value = Strings.Edit;			
			}
		}

		/// <summary>
		/// These are display values for the new-entry row only. With 3 handlers it shows 4, and
		/// OnUserAddedRow computes its own unique name again when the row is committed.
		/// </summary>
		private void OnDefaultValuesNeeded(object sender, DataGridViewRowEventArgs e)
		{
			TagScriptHandlerCollection collection = Collection;
			
			if (collection == null)
				return;
			
			string name = ArrayUtilities.CreateUniqueName(collection, Strings.Handler);
			e.Row.Cells[NumberColumn].Value = collection.Count + 1;
			e.Row.Cells[NameColumn].Value = name;
			e.Row.Cells[EditColumn].Value = Strings.Edit;
		}
		
		private void OnCellContentClick(object sender, DataGridViewCellEventArgs e)
		{
			TagScriptHandlerCollection collection = Collection;
			// Only the edit column of an existing handler row reacts.
			if (collection == null || e.RowIndex < 0 || e.RowIndex >= collection.Count || e.ColumnIndex != EditColumn)
				return;
			TagScriptHandler handler = collection[e.RowIndex];
			// An existing window for the handler is shown; otherwise a ScriptTextEditorView is
			// created with client methods hidden.
			IWnd wnd = Shell.Instance.GetWnd(handler);
			if (wnd != null)
				wnd.Show();
			else
				new ScriptTextEditorView(handler).EditorControl.IsClientMethodsShow = false;
		}

		/// <summary>
		/// Handling DataError keeps the grid from showing its default error dialog; the exception
		/// is logged instead.
		/// </summary>
		private void OnDataError(object sender, DataGridViewDataErrorEventArgs e)
		{
			Log.TraceException(ObjectModelLog.Trace, TraceEventType.Verbose, e.Exception, this);
		}

		private void OnSelectionChanged(object sender, EventArgs e) 
		{
			// Buttons are refreshed first so they match the new selection before listeners are
			// told.
			UpdateUI(false);

			EventHandler selectionChanged = SelectedItemChanged;
			if (selectionChanged != null)
				selectionChanged(this, EventArgs.Empty);
		}

		private void OnIsReadOnlyChanged(object sender, PropertyChangedEventArgs e)
		{
			UpdateUI(true);
		}

		private void OnTagScriptHandlersChanged(object sender, CollectionChangeEventArgs e) 
		{
			// Invalidate makes the grid query its cells again through OnCellValueNeeded.
			m_dataGridView.Invalidate();
			UpdateUI(false);
		}

		/// <summary>
		/// Only the collection is changed; the grid follows through the collection's change event.
		/// </summary>
		private void OnAddButton(object sender, EventArgs e)
		{
			TagScriptHandlerCollection collection = Collection;
			
			if (collection != null)
			{			
				collection.Add(new TagScriptHandler(
					ArrayUtilities.CreateUniqueName(collection, Strings.Handler)));
			}
		}

		private void OnRemoveButton(object sender, EventArgs e)
		{
			// All removals run in one transaction, so they can be undone as one step.
			if (MessageBox.Show(
				Strings.DeleteHandlersQuestion,
				HostConfiguration.Instance.Name,
				MessageBoxButtons.YesNo,
				MessageBoxIcon.Question,
				MessageBoxDefaultButton.Button1,
				UIUtilities.CreateMessageBoxOptions(this)) == DialogResult.Yes)
			{
				using (TransactionSequence transactionSequence =
					TransactionSequence.Create(UndoPolicy.Current, Strings.DeleteAttributes))
				{
					TagScriptHandlerCollection handlerCollection = Collection;
					
					// Get selected at moment
					TagScriptHandler[] selectedHandlers =
						new TagScriptHandler[m_dataGridView.SelectedRows.Count];
					// Handlers are captured by reference before any removal, because each Remove
					// shifts later indexes. Example: with rows 1 and 3 selected, removing row 1
					// would put row 3's handler at index 2. The new-entry row leaves a null slot,
					// which is skipped.
					for (int i = 0; i < selectedHandlers.Length; ++i)
						if (m_dataGridView.SelectedRows[i].Index < handlerCollection.Count)
							selectedHandlers[i] = handlerCollection[m_dataGridView.SelectedRows[i].Index];

					// Remove
					foreach (TagScriptHandler handler in selectedHandlers)
						if (handler != null)
							handlerCollection.Remove(handler);

					// Create may return null; the removals still run, just without a commit.
					if (transactionSequence != null)
						transactionSequence.Commit();
				}
			}
		}

		private void OnUpButton(object sender, EventArgs e)
		{
			// Commits a pending name edit before the rows are reordered.
			m_dataGridView.EndEdit();

			int index = -1;
			if (m_dataGridView.SelectedRows.Count > 0)
				index = m_dataGridView.SelectedRows[0].Index;

			// Valid from 1 to Count-1, and the selection follows the item: moving index 2 up
			// selects row 1.
			if (index >= 1 && index < Collection.Count)
			{
				Collection.MoveUp(index);
				m_dataGridView.ClearSelection();
				m_dataGridView.Rows[index - 1].Selected = true;
			}

			UpdateUI(false);
		}

		private void OnDownButton(object sender, EventArgs e)
		{
			m_dataGridView.EndEdit();

			int index = -1;
			if (m_dataGridView.SelectedRows.Count > 0)
				index = m_dataGridView.SelectedRows[0].Index;

			// Valid from 0 to Count-2: with 3 handlers index 1 moves to 2, while the last one
			// (index 2) stays.
			if (index >= 0 && index < Collection.Count - 1)
			{
				Collection.MoveDown(index);
				m_dataGridView.ClearSelection();
				m_dataGridView.Rows[index + 1].Selected = true;
			}

			UpdateUI(false);
		}

		private void InitializeToolTip()
		{
			m_addButton.ToolTipText = Strings.AddNewItem;
			m_removeButton.ToolTipText = Strings.DeleteItem;
			m_upButton.ToolTipText = Strings.MoveUp;
			m_downButton.ToolTipText = Strings.MoveDown;
		}
		
		/// <summary>
		/// isWorkWithColumns is true only when the descriptor or its read-only state changes, the
		/// cases that change the grid's permissions.
		/// </summary>
		private void UpdateUI(bool isWorkWithColumns)
		{
			TagScriptHandlerCollection collection = Collection;
			bool enabled = !IsReadOnly;

			if (isWorkWithColumns)
			{
				m_dataGridView.AllowUserToAddRows = enabled;
				m_dataGridView.AllowUserToDeleteRows = enabled;
				m_nameColumn.ReadOnly = !enabled;
			}

			// Example: with 4 handlers, RowCount is 5 when editable (including the new-entry row)
			// and 4 when read-only.
			int offset = enabled ? 1 : 0;
			if (!m_settingRowCount)
			{
				m_settingRowCount = true;
				try
				{
					m_dataGridView.RowCount = (collection != null) ? collection.Count + offset : offset;
				}
				finally
				{
					m_settingRowCount = false;
				}
			}

			m_addButton.Enabled = !IsReadOnly;
			m_upButton.Enabled = !IsReadOnly;
			m_downButton.Enabled = !IsReadOnly;

			// Remove is enabled only when the selection is a real handler row, not the new-entry
			// row.
			if (collection != null &&
				m_dataGridView.SelectedRows.Count > 0 &&
				m_dataGridView.SelectedRows[0].Index < collection.Count)
			{
				if (m_dataGridView.SelectedRows[0].Index == 0)
					m_upButton.Enabled = false;
				// When editable, the new-entry row is last, so RowCount - 2 is the last handler.
				// When read-only, the buttons were already disabled above.
				if (m_dataGridView.SelectedRows[0].Index == m_dataGridView.RowCount - 2)
					m_downButton.Enabled = false;
				m_removeButton.Enabled = !IsReadOnly;
			}
			else
			{
				m_upButton.Enabled = false;
				m_downButton.Enabled = false;
				m_removeButton.Enabled = false;
			}
		}

		#endregion Event Handlers

        #region Component Designer generated code
		
        protected override void Dispose(bool disposing)
		{
			// Unsubscribing drops the descriptor's references to this control through its event
			// handlers.
			if (disposing && m_tagDescriptorType != null)
			{
				m_tagDescriptorType.IsReadOnlyChanged -=
					new PropertyChangedEventHandler(OnIsReadOnlyChanged);
				m_tagDescriptorType.TagScriptHandlersChanged -=
					OnTagScriptHandlersChanged;
				m_tagDescriptorType = null;
			}
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds the grid in virtual mode with full-row selection, which the SelectedRows logic
		/// above relies on. It wires the grid events and the toolbar Activate events to the
		/// handlers; button image indexes 0 to 3 match the key names set on the image list.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources =
				new System.ComponentModel.ComponentResourceManager(typeof(TagScriptHandlerCollectionEditorControl));
			DataGridViewCellStyle dataGridViewCellStyle =
				new System.Windows.Forms.DataGridViewCellStyle();
			this.m_dataGridView = new System.Windows.Forms.DataGridView();
			this.m_addButton = new TD.SandBar.ButtonItem();
			this.m_toolBarImages = new System.Windows.Forms.ImageList(this.components);
			this.m_toolBar = new TD.SandBar.ToolBar();
			this.m_removeButton = new TD.SandBar.ButtonItem();
			this.m_upButton = new TD.SandBar.ButtonItem();
			this.m_downButton = new TD.SandBar.ButtonItem();
			this.m_numberColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.m_nameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.m_editColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			((System.ComponentModel.ISupportInitialize)(this.m_dataGridView)).BeginInit();
			this.SuspendLayout();
			// 
			// m_dataGridView
			// 
			this.m_dataGridView.AllowUserToResizeRows = false;
			this.m_dataGridView.BackgroundColor = System.Drawing.SystemColors.Window;
			this.m_dataGridView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.m_dataGridView.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
			this.m_dataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.m_dataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.m_numberColumn,
            this.m_nameColumn,
            this.m_editColumn});
			resources.ApplyResources(this.m_dataGridView, "m_dataGridView");
			this.m_dataGridView.Name = "m_dataGridView";
			this.m_dataGridView.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
			this.m_dataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.m_dataGridView.VirtualMode = true;
			this.m_dataGridView.UserDeletingRow += new System.Windows.Forms.DataGridViewRowCancelEventHandler(this.OnUserDeletingRow);
			this.m_dataGridView.CellValueNeeded += new System.Windows.Forms.DataGridViewCellValueEventHandler(this.OnCellValueNeeded);
			this.m_dataGridView.CellValidating += new System.Windows.Forms.DataGridViewCellValidatingEventHandler(this.OnCellValidating);
			this.m_dataGridView.DefaultValuesNeeded += new System.Windows.Forms.DataGridViewRowEventHandler(this.OnDefaultValuesNeeded);
			this.m_dataGridView.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.OnDataError);
			this.m_dataGridView.CellValuePushed += new System.Windows.Forms.DataGridViewCellValueEventHandler(this.OnCellValuePushed);
			this.m_dataGridView.SelectionChanged += new System.EventHandler(this.OnSelectionChanged);
			this.m_dataGridView.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.OnCellContentClick);
			// 
			// m_addButton
			// 
			this.m_addButton.ImageIndex = 0;
			this.m_addButton.Activate += new System.EventHandler(this.OnAddButton);
			// 
			// m_toolBarImages
			// 
			this.m_toolBarImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("m_toolBarImages.ImageStream")));
			this.m_toolBarImages.TransparentColor = System.Drawing.Color.Transparent;
			this.m_toolBarImages.Images.SetKeyName(0, "NewItem.ico");
			this.m_toolBarImages.Images.SetKeyName(1, "DeleteItem.ico");
			this.m_toolBarImages.Images.SetKeyName(2, "UpArrow.ico");
			this.m_toolBarImages.Images.SetKeyName(3, "DownArrow.ico");
			this.m_toolBarImages.Images.SetKeyName(4, "Excel.ico");
			// 
			// m_toolBar
			// 
			this.m_toolBar.Guid = new System.Guid("d32c671b-a512-451a-9d4c-8ce553a16913");
			this.m_toolBar.ImageList = this.m_toolBarImages;
			this.m_toolBar.Items.AddRange(new TD.SandBar.ToolbarItemBase[] {
            this.m_addButton,
            this.m_removeButton,
            this.m_upButton,
            this.m_downButton});
			resources.ApplyResources(this.m_toolBar, "m_toolBar");
			this.m_toolBar.Name = "m_toolBar";
			this.m_toolBar.Renderer = new TD.SandBar.WhidbeyRenderer();
			// 
			// m_removeButton
			// 
			this.m_removeButton.ImageIndex = 1;
			this.m_removeButton.Activate += new System.EventHandler(this.OnRemoveButton);
			// 
			// m_upButton
			// 
			this.m_upButton.BeginGroup = true;
			this.m_upButton.ImageIndex = 2;
			this.m_upButton.Activate += new System.EventHandler(this.OnUpButton);
			// 
			// m_downButton
			// 
			this.m_downButton.ImageIndex = 3;
			this.m_downButton.Activate += new System.EventHandler(this.OnDownButton);
			// 
			// m_numberColumn
			// 
			resources.ApplyResources(this.m_numberColumn, "m_numberColumn");
			this.m_numberColumn.Name = "m_numberColumn";
			this.m_numberColumn.ReadOnly = true;
			// 
			// m_nameColumn
			// 
			resources.ApplyResources(this.m_nameColumn, "m_nameColumn");
			this.m_nameColumn.Name = "m_nameColumn";
			// 
			// m_editColumn
			// 
			dataGridViewCellStyle.Font = FontHelper.CreateFont("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.m_editColumn.DefaultCellStyle = dataGridViewCellStyle;
			resources.ApplyResources(this.m_editColumn, "m_editColumn");
			this.m_editColumn.Name = "m_editColumn";
			this.m_editColumn.ReadOnly = true;
			// 
			// TagScriptHandlerCollectionEditorControl
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.m_dataGridView);
			this.Controls.Add(this.m_toolBar);
			this.Name = "TagScriptHandlerCollectionEditorControl";
			((System.ComponentModel.ISupportInitialize)(this.m_dataGridView)).EndInit();
			this.ResumeLayout(false);
		}
        #endregion
    }
}
