/*
 * Edits the script handlers of one AttributeAlarmConditionType in a grid and toolbar. Setting
 * ConditionType unsubscribes from the old condition type, subscribes to the new one and wraps its
 * ScriptHandlers in a BindingList that the grid's binding source shows. Add and Remove go through
 * that BindingList, while MoveUp and MoveDown act on the collection directly. The grid's row
 * events keep the number, active and edit cells filled in. UpdateUI is rerun after every change of
 * selection, read-only state or content to enable the buttons and lock the columns.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using Ralvatix.ObjectModel.ConditionManaging;
using Ralvatix.ObjectModel.ConditionManaging.ConditionScriptHandlers;
using Ralvatix.InterfaceProvider;
using Ralvatix.InterfaceProvider.Interfaces;
using Ralvatix.Tools;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.Tools.Scripting;

namespace Ralvatix.ObjectModel.ConditionManaging.Design
{
	internal partial class ConditionScriptHandlersCollectionEditorControl : UserControl, IEditor
	{
		/// <summary>
		/// The condition type whose handlers are shown; its events stay subscribed only while it is
		/// set here.
		/// </summary>
		private AttributeAlarmConditionType m_conditionType;
		/// <summary>
		/// Rebuilt each time a non-null condition type is set, and stays null until then; Add and
		/// Remove go through it so the grid is notified.
		/// </summary>
		private BindingList<ConditionScriptHandler> m_conditionScriptsToEdit;
		/// <summary>
		/// Local read-only flag; IsReadOnly also returns true when the condition type itself is
		/// read-only.
		/// </summary>
		private bool m_isReadOnly;
		/// <summary>
		/// Column indexes must match the order the columns are added in InitializeComponent:
		/// number, name, active, edit.
		/// </summary>
		private const int NumberColumn = 0;
		private const int NameColumn = 1;
		private const int ActiveColumn = 2;
		private const int EditColumn = 3;
		
		public  event EventHandler SelectedItemChanging;
		/// <summary>
		/// Raised from OnSelectionChanged after the buttons have been updated for the new
		/// selection.
		/// </summary>
		public  event EventHandler SelectedItemChanged;

		public ConditionScriptHandlersCollectionEditorControl()
		{
			InitializeComponent();
			// Runs after InitializeComponent because it needs the toolbar buttons created there.
			InitializeToolTip();
		}

		public AttributeAlarmConditionType ConditionType
		{
			get {return m_conditionType;}
			set 
			{
				// Setting the same object again returns early, so its events are not subscribed
				// twice.
				if( m_conditionType == value )
					return;
				// Unsubscribing must happen before the field changes, while it still points at the
				// old condition type.
				UnadviseConditionType();
				m_conditionType = value;
				AdviseConditionType();
				UpdateUI( true );
			}
		}
		
		/// <summary>
		/// Also called from Dispose, so the condition type stops calling into a disposed control.
		/// </summary>
		private void UnadviseConditionType()
		{
			if(m_conditionType != null)
			{
				if(m_conditionType.ProjectItem != null)
				{
					m_conditionType.ProjectItem.DesignModeChanged -= new PropertyChangedEventHandler(this.OnDesignModeChanged);
				}
				m_conditionType.IsReadOnlyChanged                 -= new PropertyChangedEventHandler(this.OnIsReadOnlyChanged);
				m_conditionType.ConditionScriptHandlersChanged    -= new CollectionChangeEventHandler(this.OnConditionScriptHandlersChanged);
			}
		}
		
		private void AdviseConditionType()
		{
			if(m_conditionType != null)
			{
				if(m_conditionType.ProjectItem != null)
				{
					m_conditionType.ProjectItem.DesignModeChanged += new PropertyChangedEventHandler(this.OnDesignModeChanged);
				}
				m_conditionType.IsReadOnlyChanged                 += new PropertyChangedEventHandler(this.OnIsReadOnlyChanged);
				m_conditionType.ConditionScriptHandlersChanged    += new CollectionChangeEventHandler(this.OnConditionScriptHandlersChanged);

				// The BindingList wraps ScriptHandlers, so adds and removes made through it change
				// the condition type's collection.
				m_conditionScriptsToEdit                           = new BindingList<ConditionScriptHandler>( m_conditionType.ScriptHandlers );
				m_bindingSource.DataSource                        = m_conditionScriptsToEdit;
			}
		}
		
		private void OnConditionScriptHandlersChanged( object sender, CollectionChangeEventArgs e )
		{
			// ResetBindings makes the grid re-read every row; this happens only while the current
			// undo policy is active.
			if( UndoPolicy.Current.IsActive )
				m_conditionScriptsToEdit.ResetBindings();
			// False refreshes only the buttons; column read-only state is left as it is.
			UpdateUI( false );
		}

		/// <summary>
		/// Implementation for IEditor.IsReadOnly.
		/// </summary>
		public bool IsReadOnly
		{
			get
			{
				if( m_isReadOnly )
					return true;
				return m_conditionType != null && m_conditionType.IsReadOnly;
			}
			set 
			{
				m_isReadOnly = value;
				// True also reapplies delete permission and column read-only state.
				UpdateUI( true );
			}
		}
		
		/// <summary>
		/// Null when no condition type is set; most handlers below check for this before indexing.
		/// </summary>
		private ConditionScriptHandlerCollection Collection
		{
			get
			{
				if( m_conditionType != null )
					return m_conditionType.ScriptHandlers;
				return null;
			}
		}

		// === IEditor-like members START ============================================================

		// All the members declared in IEditor are actually implemented for all
		// controls, however this control works with a collection instead of
		// one independant variable, so some documentation for these members
		// are required.

		/// <summary>
		/// Wraps each selected script handler in a complex object (@param Context is ignored).
		/// </summary>
		/// <returns>selected script handlers</returns>
		public ComplexObject[] GetSelectedItems(object context)
		{
			// Each handler is wrapped alone, so selecting rows 0 and 2 returns two objects. Rows
			// at or past Count, such as the new-item row, are skipped.
			List<ComplexObject> clones = new List<ComplexObject>();
			foreach(DataGridViewRow selectedRow in m_dataGridView.SelectedRows)
			{
				if( Collection != null && selectedRow.Index < Collection.Count )
					clones.Add( new ComplexObject(new ArrayList(){ Collection[selectedRow.Index]}) );
			}
			return clones.ToArray();
		}

		public UndoPolicy SpecialUndoPolicy
		{
			get { return null; }
		}

		/// <summary>
		/// Save all the changes made by the control back to the objects.
		/// </summary>
		public void Save()
		{
			// Commits a cell that is still being edited to the bound handler.
			m_dataGridView.EndEdit();
		}

		/// <summary>
		/// Returns the script handler of the first selected row (@param Context is ignored).
		/// </summary>
		/// <returns>selected script handler</returns>
		public object GetSelectedItem(object context)
		{
			if( Collection == null || Collection.Count == 0 )
				return null;
			if( m_dataGridView.SelectedRows.Count > 0 && m_dataGridView.SelectedRows[0].Index < Collection.Count )
				return Collection[m_dataGridView.SelectedRows[0].Index];
			return null;
		}

		// === IEditor-like members END ==============================================================

		private void OnCellValidating( object sender, DataGridViewCellValidatingEventArgs e )
		{
			// Skips header cells and the new-item row, whose index is at or past Count.
			if( Collection == null || e.RowIndex < 0 || e.RowIndex >= Collection.Count )
				return;
			if( e.ColumnIndex == nameDataGridViewTextBoxColumn.Index )
			{
				string formattedValue = e.FormattedValue.ToString();
				try
				{
					// The row index is passed so the handler's own current name is not counted as
					// a clash. Any exception cancels validation, which keeps the cell in edit
					// mode.
					Constraints.CheckNameNotExist( formattedValue, Collection, e.RowIndex, "Name" );
				}
				catch(Exception ex)
				{
					e.Cancel = true;
					ObjectModelLog.Trace.TraceException(TraceEventType.Verbose, ex, this); 
				}
			}
		}
			
		/// <summary>
		/// Fills the new-item row: number Index + 1, a unique name built from
		/// Strings.ConditionScript, not active, and the Edit link text.
		/// </summary>
		private void m_dataGridView_DefaultValuesNeeded(object sender, DataGridViewRowEventArgs e)
		{
			e.Row.Cells[NumberColumn].Value = e.Row.Index + 1;
			e.Row.Cells[NameColumn].Value = ArrayUtilities.CreateUniqueName( Collection, Strings.ConditionScript );
			e.Row.Cells[ActiveColumn].Value = false;
			e.Row.Cells[EditColumn].Value = Strings.Edit;
		}
		
		/// <summary>
		/// Rows are renumbered first, then each added row that has a handler gets its cells filled.
		/// For example, RowIndex 2 with RowCount 3 fills rows 2, 3 and 4.
		/// </summary>
		private void m_dataGridView_RowsAdded(object sender, DataGridViewRowsAddedEventArgs e)
		{
			UpdateRowNumbers();
			for( int i = 0; i < e.RowCount; i++ )
			{
				// A non-null Collection means m_conditionType is set, so the next line can read
				// ActiveScriptHandler.
				if( Collection == null || e.RowIndex + i >= Collection.Count )
					continue;
				// The box is checked only for the handler whose name matches the condition type's
				// ActiveScriptHandler.
				m_dataGridView.Rows[ e.RowIndex + i ].Cells[ActiveColumn].Value = m_conditionType.ActiveScriptHandler == Collection[ e.RowIndex + i ].Name;
				m_dataGridView.Rows[ e.RowIndex + i ].Cells[EditColumn].Value = Strings.Edit;
			}
		}

		/// <summary>
		/// Supplies, one cell at a time, the same number, active flag and edit text that RowsAdded
		/// and UpdateRowNumbers set.
		/// </summary>
		private void m_dataGridView_CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
		{
			// Mono adds bound rows without RowsAdded and asks here for the cells it would have filled.
			if( e.ColumnIndex == NumberColumn )
				e.Value = e.RowIndex + 1;
			else if( e.ColumnIndex == ActiveColumn )
				e.Value = m_conditionType.ActiveScriptHandler == Collection[ e.RowIndex ].Name;
			else if( e.ColumnIndex == EditColumn )
				e.Value = Strings.Edit;
		}

		private void m_dataGridView_RowsRemoved(object sender, DataGridViewRowsRemovedEventArgs e)
		{
			UpdateRowNumbers();
		}
		
		/// <summary>
		/// Numbers are 1-based, and the new-item row is skipped because DefaultValuesNeeded numbers
		/// it.
		/// </summary>
		private void UpdateRowNumbers()
		{
			foreach( DataGridViewRow row in m_dataGridView.Rows )
				if( !row.IsNewRow )
					row.Cells[NumberColumn].Value = row.Index + 1;
		}

		/// <summary>
		/// Handling DataError stops the grid from showing its default error dialog; the exception
		/// is only logged.
		/// </summary>
		private void OnDataError(object sender, DataGridViewDataErrorEventArgs e)
		{
			ObjectModelLog.Trace.TraceException(TraceEventType.Verbose, e.Exception, this);
		}
		
		private void OnSelectionChanged(object sender, EventArgs e)
		{
			// Buttons are updated before the event, so listeners see the state that matches the
			// new selection.
			UpdateUI( false );
			EventHandler handler = SelectedItemChanged;
			if( handler != null )
				handler( this, EventArgs.Empty );
		}
		
		private void OnIsReadOnlyChanged( object sender, PropertyChangedEventArgs e )
		{
			UpdateUI( true );
		}

		private void OnAddButton(object sender, System.EventArgs e)
		{
			// Drops any pending cell edit before a row is added.
			m_dataGridView.CancelEdit();
			// Adding through the BindingList notifies the grid, which adds the row and fires
			// RowsAdded. Nothing is added while no condition type is set.
			if( m_conditionScriptsToEdit != null )
				m_conditionScriptsToEdit.Add( new ConditionScriptHandler( Ralvatix.Tools.Utilities.ArrayUtilities.CreateUniqueName( Collection, Strings.ConditionScript ) ) );
		}

		private void OnRemoveButton(object sender, System.EventArgs e)
		{
			if( MessageBox.Show( Strings.DeleteConditionsQuestion, 
				HostConfiguration.Instance.Name, MessageBoxButtons.YesNo, MessageBoxIcon.Question, 
				MessageBoxDefaultButton.Button1, UIUtilities.CreateMessageBoxOptions(this) ) == DialogResult.Yes )
			{
				// Removals run inside one transaction named Strings.DeleteConditions and are
				// committed only if Create returned a sequence.
				using( TransactionSequence ts = TransactionSequence.Create( UndoPolicy.Current, Strings.DeleteConditions ) )
				{
					// Handlers are collected before any removal, because removing rows shifts the
					// indexes of SelectedRows. Slots for the new-item row stay null and are
					// skipped below.
					ConditionScriptHandler[] listForRemove = new ConditionScriptHandler[m_dataGridView.SelectedRows.Count];
					for( int i = 0; i < listForRemove.Length; i++ )
					{
						if( m_dataGridView.SelectedRows[i].Index < m_conditionScriptsToEdit.Count)
							listForRemove[i]= m_conditionScriptsToEdit[m_dataGridView.SelectedRows[i].Index];
					}
					foreach( ConditionScriptHandler conditionScript in listForRemove )
						if( conditionScript != null )
							m_conditionScriptsToEdit.Remove( conditionScript );

					if( ts != null )
						ts.Commit();
				}
			}
		}

		private void OnUpButton(object sender, System.EventArgs e)
		{
			int selectedRow = -1;
			if( m_dataGridView.SelectedRows.Count > 0 )
				selectedRow = m_dataGridView.SelectedRows[0].Index;
			// Only real items from row 1 on can move up. For example, moving row 3 leaves the item
			// at row 2, and that row is selected so the selection follows the item.
			if( selectedRow >= 1 && selectedRow < Collection.Count )
			{
				Collection.MoveUp( selectedRow );
				m_dataGridView.ClearSelection();
				m_dataGridView.Rows[selectedRow - 1].Selected = true;
			}
			
			UpdateUI(false);
		}

		private void OnDownButton(object sender, System.EventArgs e)
		{
			int selectedRow = -1;
			if( m_dataGridView.SelectedRows.Count > 0 )
				selectedRow = m_dataGridView.SelectedRows[0].Index;
			// Last real item is Count - 1; with 4 handlers only rows 0 to 2 can move down.
			if( selectedRow >= 0 && selectedRow < Collection.Count - 1 )
			{
				Collection.MoveDown( selectedRow );
				m_dataGridView.ClearSelection();
				m_dataGridView.Rows[selectedRow + 1].Selected = true;
			}

			UpdateUI(false);
		}

		private void OnDesignModeChanged(object sender, PropertyChangedEventArgs e)
		{
			// Drops any pending cell edit, repaints, and reapplies read-only state to the columns.
			m_dataGridView.CancelEdit();
			m_dataGridView.Invalidate();
			UpdateUI( true );
		}

		private void OnCellContentClick(object sender, DataGridViewCellEventArgs e)
		{
			ConditionScriptHandlerCollection conditionScriptHandlers = Collection;
			if( conditionScriptHandlers == null || e.RowIndex < 0 || e.RowIndex >= conditionScriptHandlers.Count )
				return;
			ConditionScriptHandler conditionScriptHandler = conditionScriptHandlers[e.RowIndex];
			if( e.ColumnIndex == EditColumn )
			{
				// Reuses a window the shell already has for this handler. Otherwise a new view is
				// built, whose constructor creates and shows its window with this handler as
				// Cookie.
				IWnd wnd = Shell.Instance.GetWnd( conditionScriptHandler );
				if( wnd != null )
					wnd.Show();
				else
					new ConditionScriptTextEditorView( conditionScriptHandler ).EditorControl.IsClientMethodsShow = false;
			}
		}
		
		private void InitializeToolTip()
		{
			m_addButton.ToolTipText = Strings.AddNewItem;
			m_removeButton.ToolTipText = Strings.DeleteItem;
			m_upButton.ToolTipText = Strings.MoveUp;
			m_downButton.ToolTipText = Strings.MoveDown;
		}
		
		/// <summary>
		/// isWorkWithColumns also reapplies delete permission and column read-only state; callers
		/// reacting only to selection or content pass false.
		/// </summary>
		private void UpdateUI( bool isWorkWithColumns )
		{
			ConditionScriptHandlerCollection conditionScriptHandlerCollection = Collection;
			bool enable = !this.IsReadOnly;
			m_addButton.Enabled = enable; 
			m_upButton.Enabled = enable;
			m_downButton.Enabled = enable;
			if( isWorkWithColumns )
			{
				m_dataGridView.AllowUserToDeleteRows = enable;
				nameDataGridViewTextBoxColumn.ReadOnly = !enable;
				m_colActive.ReadOnly = !enable;
			}

			// Up, Down and Remove stay enabled only when the first selected row holds a real
			// handler.
			if( conditionScriptHandlerCollection != null && m_dataGridView.SelectedRows.Count > 0 && 
				m_dataGridView.SelectedRows[0].Index < conditionScriptHandlerCollection.Count )
			{
				if( m_dataGridView.SelectedRows[0].Index == 0 )
				{	
					m_upButton.Enabled = false;
				}
				else if( m_dataGridView.SelectedRows[0].Index == m_dataGridView.RowCount - 2 ) // -1 is row for add new items, the same for rows count	
				{
					m_downButton.Enabled = false;
				}
				m_removeButton.Enabled = enable;
			}
			else
			{
				m_upButton.Enabled = false;
				m_downButton.Enabled = false;
				m_removeButton.Enabled = false;
			}
		}
	}
}
