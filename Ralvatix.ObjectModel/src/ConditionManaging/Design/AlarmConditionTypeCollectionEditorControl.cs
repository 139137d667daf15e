/*
 * Shows the alarm condition types of either a tag descriptor or a tag descriptor type in a grid,
 * and provides toolbar commands to add, remove and reorder them. The grid is bound through a
 * BindingSource to a BindingList that wraps the current collection. Setting TagDescriptor or
 * TagDescriptorType first unhooks the old object, then hooks the new one, rebinds the grid and
 * refreshes the buttons and caption. A set tag descriptor makes the whole editor read-only;
 * otherwise the type's IReadOnlyState decides. Property changes on each hooked condition are
 * passed to the collection's owner as a remove followed by an add, and the IEditor members map
 * grid row indices to collection positions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;

using System.Runtime.InteropServices;

using Ralvatix.Tools;
using Ralvatix.Tools.NameTemplates;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.Logging;

using Ralvatix.Tools.HostFramework;

using Ralvatix.InterfaceProvider;
using Ralvatix.InterfaceProvider.Interfaces;

using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.Trees.Design;
using Ralvatix.ObjectModel.AttributeManaging;
using Ralvatix.ObjectModel.Wizards;

namespace Ralvatix.ObjectModel.ConditionManaging.Design
{
	/// <summary>
	/// Summary description for AlarmConditionTypeCollectionEditorControl.
	/// </summary>
	public class AlarmConditionTypeCollectionEditorControl : UserControl, IEditor
	{
		#region Constants, fields

		private const string HelpTopicId = @"Alarms";
		/// <summary>
		/// Column indices follow the order of Columns.AddRange in InitializeComponent: m_colName is
		/// 0 and m_colEdit is 9, so reordering the columns there requires updating these constants.
		/// </summary>
		private const int EditColumnC = 9;
		/// <summary>
		/// Index 7 is m_colAckRequired and index 8 is m_colEnabled, the two checkbox columns.
		/// </summary>
		private const int AcknowledgeRequiredC = 7;
		private const int EnabledC = 8;

		private TagDescriptor m_tagDescriptor;
		private TagDescriptorType m_tagDescriptorType;

		/// <summary>
		/// Replaced on every rebind; removals made through it reach the wrapped condition
		/// collection because BindingList uses the list it is given as its store.
		/// </summary>
		private System.ComponentModel.BindingList<AlarmConditionType> m_conditionForEdit;
		#endregion

		#region Constructors, destructors

		public AlarmConditionTypeCollectionEditorControl()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			InitializeToolTip();
		}

		#endregion
		#region Public methods and properties
		public TagDescriptor TagDescriptor
		{
			get
			{
				return m_tagDescriptor;
			}
			set
			{
				// Without this reference check, assigning the same descriptor again would
				// subscribe every handler a second time.
				if(m_tagDescriptor == value) return;

				UnadviseTagDescriptor();

				m_tagDescriptor = value;

				AdviseTadDescriptor();

				// Clears any type being edited, so only one of the two sources is active; UpdateUI
				// runs again below because this assignment returns early when the type is already
				// null.
				TagDescriptorType = null;
				UpdateUI(true);

				UpdateWindowText();
			}
		}
		public TagDescriptorType TagDescriptorType
		{
			get
			{
				return m_tagDescriptorType;
			}
			set
			{
				if(m_tagDescriptorType == value) return;

				UnadviseTagDescriptorType();

				m_tagDescriptorType = value;
				
				AdviseTagDescriptorType();

				UpdateWindowText();
				UpdateUI(true);
			
			}
		}
		#endregion
		#region Private Methods
		#region Private methods for TagDescriptor
		/// <summary>
		/// Hooks design-mode, collection and name notifications for the current descriptor and
		/// rebinds the grid to its conditions; per-condition property hooks are made only in
		/// AdviseTagDescriptorType and OnAddButton.
		/// </summary>
		private void AdviseTadDescriptor()
		{
			if(m_tagDescriptor != null)
			{
				if(m_tagDescriptor.ProjectItem != null)
				{
					m_tagDescriptor.ProjectItem.DesignModeChanged += OnDesignModeChanged;
				}

				m_tagDescriptor.TagDescriptorType.AlarmConditionTypesChanged += OnAlarmConditionTypesChanged;

                m_tagDescriptor.NameChanged += OnNameChanged;
                // The grandparent must be an ObjectTreeNode, otherwise the cast throws; its name
                // changes also refresh the caption.
                if (m_tagDescriptor.Owner != null && m_tagDescriptor.Owner.Owner != null)
                {
                    ((ObjectTreeNode)m_tagDescriptor.Owner.Owner).NameChanged += OnNameChanged;
                }

                // Discards a pending edit on the old current item before the data source is
                // replaced.
                m_bindingSource.CancelEdit();
                m_conditionForEdit = new System.ComponentModel.BindingList<AlarmConditionType>(m_tagDescriptor.AlarmConditionTypes);
				
				m_bindingSource.DataSource = m_conditionForEdit; 
			}
		}

        /// <summary>
        /// Raised before a condition property changes: the owner is told the condition was removed,
        /// and the Changed handler below re-adds it, so every edit reaches the owner as a
        /// remove/add pair.
        /// </summary>
        private void OnAlarmConditionTypePropertyChanging(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            Collection.Owner.OnAlarmConditionTypeChanged((AlarmConditionType)sender, null, System.ComponentModel.CollectionChangeAction.Remove);
        }

        private void OnAlarmConditionTypePropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            Collection.Owner.OnAlarmConditionTypeChanged(null, (AlarmConditionType)sender, System.ComponentModel.CollectionChangeAction.Add);
        }

        /// <summary>
        /// Mirrors AdviseTadDescriptor and detaches the same handlers, so it must run while
        /// m_tagDescriptor still holds the object they were attached to.
        /// </summary>
        private void UnadviseTagDescriptor()
		{
			if(m_tagDescriptor != null)
			{
				if(m_tagDescriptor.ProjectItem != null)
				{
					m_tagDescriptor.ProjectItem.DesignModeChanged -= OnDesignModeChanged;
				}

				m_tagDescriptor.TagDescriptorType.AlarmConditionTypesChanged -= OnAlarmConditionTypesChanged;
				
                if(m_tagDescriptor.Owner != null && m_tagDescriptor.Owner.Owner != null)
                {
                    ((ObjectTreeNode)m_tagDescriptor.Owner.Owner).NameChanged -= OnNameChanged;
                }

                m_tagDescriptor.NameChanged -= OnNameChanged;
            }			
		}

		#endregion
		#region Private methods for TagDescriptorType
		private void AdviseTagDescriptorType()
		{
			if(m_tagDescriptorType != null)
			{	
					m_tagDescriptorType.IsReadOnlyChanged += OnIsReadOnlyChanged;
					
					m_tagDescriptorType.AlarmConditionTypesChanged += OnAlarmConditionTypesChanged;

                // Only conditions present now are hooked; OnAddButton hooks the ones appended
                // later and OnRemoveButton unhooks the ones it deletes.
                foreach (AlarmConditionType v in m_tagDescriptorType.AlarmConditionTypes)
                {
                    v.PropertyChanging += OnAlarmConditionTypePropertyChanging;
                    v.PropertyChanged += OnAlarmConditionTypePropertyChanged;
                }
					
					
					if(m_tagDescriptorType.Owner != null) 
					{
						((TagDescriptorTypeTreeNode)m_tagDescriptorType.Owner).NameChanged += OnNameChanged;
					}
					
					m_bindingSource.CancelEdit();
					RefreshDataBinding();			
			}		
			
				
		}
		private void UnadviseTagDescriptorType()
		{
			if(m_tagDescriptorType != null)
			{
				m_tagDescriptorType.IsReadOnlyChanged -= OnIsReadOnlyChanged;
				
				m_tagDescriptorType.AlarmConditionTypesChanged -= OnAlarmConditionTypesChanged;

                foreach (AlarmConditionType v in m_tagDescriptorType.AlarmConditionTypes)
                {
                    v.PropertyChanging -= OnAlarmConditionTypePropertyChanging;
                    v.PropertyChanged -= OnAlarmConditionTypePropertyChanged;
                }

				if(m_tagDescriptorType.Owner != null)
				{
					((TagDescriptorTypeTreeNode)m_tagDescriptorType.Owner).NameChanged -= OnNameChanged;
				}	
			}
		
		}
		/// <summary>
		/// Requires m_tagDescriptorType to be set, since its collection is wrapped before any
		/// check.
		/// </summary>
		private void RefreshDataBinding()
		{
            m_conditionForEdit = new System.ComponentModel.BindingList<AlarmConditionType>(m_tagDescriptorType.AlarmConditionTypes);

			m_bindingSource.DataSource = m_conditionForEdit; 
				
			m_dataGridView.DataSource = m_bindingSource;
			// false because the item type, and so the column schema, is unchanged; bound controls
			// only reread the items.
			m_bindingSource.ResetBindings(false);
			m_dataGridView.ResetBindings();

			m_colSourceAttribute.Items.Clear();

            // With attributes A and B the combo holds Default, A, B; with no attributes it stays
            // empty.
            if (m_tagDescriptorType != null && m_tagDescriptorType.AttributeDescriptors.Count > 0) 
            {
                AttributeDescriptorCollection attrDescs = m_tagDescriptorType.AttributeDescriptors;
                m_colSourceAttribute.Items.Add(Strings.Default);
                foreach (AttributeDescriptor ad in attrDescs)
                {
                    m_colSourceAttribute.Items.Add(ad.Name);
                }
            }

		}
		#endregion

		/// <summary>
		/// Without a descriptor, the result is false when no type is set either.
		/// </summary>
		private bool IsReadOnly
		{
			get
			{
				// TagDescriptor никогда не может изменяться
				if(m_tagDescriptor != null) return true;

				IReadOnlyState readOnlyState = m_tagDescriptorType;
				return readOnlyState != null && readOnlyState.IsReadOnly;
			}
		}


		/// <summary>
		/// The descriptor takes precedence over the type; the result is null when neither is set,
		/// and callers check for that.
		/// </summary>
		private AlarmConditionTypeCollection Collection
		{
			get
			{
				if(m_tagDescriptor != null) return m_tagDescriptor.AlarmConditionTypes;
				else if(m_tagDescriptorType != null) return m_tagDescriptorType.AlarmConditionTypes;
				else return null;
			}
		}





		#endregion

		#region IEditor Members

		public event EventHandler SelectedItemChanging;
		public event EventHandler SelectedItemChanged;

		/// <summary>
		/// Each selected row becomes its own ComplexObject around the condition at the same index;
		/// with no selection the array is empty.
		/// </summary>
		public ComplexObject[] GetSelectedItems(object context)
		{
			return (from DataGridViewRow _row in m_dataGridView.SelectedRows
					select new ComplexObject(new ArrayList() { Collection[_row.Index] })).ToArray(); 
		}

		public UndoPolicy SpecialUndoPolicy
		{
			get { return null; }
		}

		/// <summary>
		/// Commits a cell edit in progress so the typed value reaches the bound condition.
		/// </summary>
		public void Save()
		{
			m_dataGridView.EndEdit();
		}
		/// <summary>
		/// Looks only at the first selected row, and returns null when there is no collection, the
		/// collection is empty, nothing is selected or the row lies past the collection's end.
		/// </summary>
		public Object GetSelectedItem(Object context)
		{
			if(Collection == null || Collection.Count == 0 ) return null;

			if(m_dataGridView.SelectedRows.Count > 0 && m_dataGridView.SelectedRows[0].Index < Collection.Count) 
				return Collection[m_dataGridView.SelectedRows[0].Index];
			else 
				return null;
		}

		#endregion

		#region Event handlers

		/// <summary>
		/// A checkbox toggle normally stays pending until the cell is left, so it is committed here
		/// to push the value to the bound property at once.
		/// </summary>
		private void m_dataGridView_CellContentClick(object sender, DataGridViewCellEventArgs e)
		{
			if(e.ColumnIndex == EditColumnC) EditItem(e.RowIndex);

			if(e.ColumnIndex == AcknowledgeRequiredC || e.ColumnIndex == EnabledC)
				m_dataGridView.CommitEdit(DataGridViewDataErrorContexts.Commit);
		}

		/// <summary>
		/// e.RowIndex is the first new row and e.RowCount is how many were added; for rows 3 and 4,
		/// cells [3,9] and [4,9] receive the text.
		/// </summary>
		private void m_dataGridView_RowsAdded(object sender, DataGridViewRowsAddedEventArgs e)
		{
			// Установить текст по умолчанию в ячейках графы "Edit"
			for(int i = 0; i<e.RowCount; i++)
			{
				m_dataGridView.Rows[e.RowIndex + i].Cells[EditColumnC].Value = Strings.Edit;
			}
		}

		private void m_dataGridView_CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
		{
			// Mono adds bound rows without RowsAdded and asks here for the Edit cell's text.
			if(e.ColumnIndex == EditColumnC) e.Value = Strings.Edit;
		}

		/// <summary>
		/// Opens the same editor as a click in the Edit column.
		/// </summary>
		private void m_dataGridView_RowHeaderMouseDoubleClick(object sender, DataGridViewCellMouseEventArgs e)
		{
			EditItem(e.RowIndex);
		}

		/// <summary>
		/// Handling DataError stops the grid from showing its default error dialog; the exception
		/// is only logged at verbose level.
		/// </summary>
		private void OnDataError(object sender, DataGridViewDataErrorEventArgs e)
		{
			Log.TraceException(ObjectModelLog.Trace, TraceEventType.Verbose, e.Exception, this);
			e.Cancel = false;
		}

		/// <summary>
		/// Button states are refreshed before listeners are told, so they see the updated toolbar.
		/// </summary>
		private void OnSelectionChanged(object sender, EventArgs e)
		{
			UpdateUI(false);
			if(SelectedItemChanged != null) SelectedItemChanged(this, EventArgs.Empty);
		}

		private void OnIsReadOnlyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			UpdateUI(true);
		}

		/// <summary>
		/// Resetting the wrapper makes the grid reload every row from the collection.
		/// </summary>
		private void OnAlarmConditionTypesChanged(object sender, System.ComponentModel.CollectionChangeEventArgs e)
		{
			m_conditionForEdit.ResetBindings();
			UpdateUI(false);
		}

		/// <summary>
		/// The items are created for m_tagDescriptorType; the button is enabled only when the
		/// editor is not read-only, which rules out a set tag descriptor.
		/// </summary>
		private void OnAddButton(object sender, System.EventArgs e)
		{
			AddNewAlarmConditionDialogHelper helper = new AddNewAlarmConditionDialogHelper(Collection);
			using (Ralvatix.ObjectModel.Wizards.AddNewItemDialog addDialog = new Ralvatix.ObjectModel.Wizards.AddNewItemDialog(helper, PeekStyle.PeekFromProject, Ralvatix.ObjectModel.Wizards.WizardBase.GetWizards(@"NewAlarmWizard"), Collection, typeof(AlarmConditionType), HelpTopicId, false))
			{
				if(addDialog.ShowDialog() == DialogResult.OK)
				{
					NewAlarmConditionTypeWizard wizard = (NewAlarmConditionTypeWizard)addDialog.SelectedWizard;
					int quantityOfElements = addDialog.GetQuantityOfElements();
					// Captured before the wizard runs so that the items it appends can be found
					// afterwards.
					int countBefore = Collection.Count;
					Template nameTemplate = addDialog.GetNameTemplate();

					if(wizard != null)	// Пользователь нажал ok для типизированного класса
					{
						// A name template means several objects are created from the chosen
						// quantity; otherwise one object is created inside its own undo
						// transaction.
						if(nameTemplate != null) // Создается множественный объект
						{
							wizard.Activate(addDialog.NewObjectName, m_tagDescriptorType, quantityOfElements, nameTemplate);
						}
						else	// single object
						{
							// Groups the addition into one undo step; Create may return null, so
							// Commit is guarded.
							using(TransactionSequence transaction = TransactionSequence.Create(UndoPolicy.Current, Strings.AddConditionType))
							{
								wizard.Activated(addDialog.NewObjectName, m_tagDescriptorType);
								if(transaction != null) transaction.Commit();
							}
						}

                        // The new conditions are taken to be the items the wizard appended after
                        // the previous last item, and each is hooked for property notifications.
                        for (int i = countBefore; i < Collection.Count; i++)
                        {
                            var ata = Collection[i];
                            ata.PropertyChanging += OnAlarmConditionTypePropertyChanging;
                            ata.PropertyChanged += OnAlarmConditionTypePropertyChanged;
                        }

						RefreshDataBinding();
					}

					UpdateUI(false);
				}
			}
		}

		/// <summary>
		/// Asks for confirmation first, then deletes every selected condition inside one undo
		/// transaction.
		/// </summary>
		private void OnRemoveButton(object sender, System.EventArgs e)
		{
			if(MessageBox.Show(Strings.DeleteConditionsQuestion, HostConfiguration.Instance.Name, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1, UIUtilities.CreateMessageBoxOptions(this)) == DialogResult.Yes)
			{
				using(TransactionSequence transaction = TransactionSequence.Create(UndoPolicy.Current, Strings.DeleteConditions))
				{
                    // Conditions are collected before any removal because deleting rows would
                    // shift the indices of the remaining selected rows.
                    AlarmConditionType[] selectedObjects = new AlarmConditionType[m_dataGridView.SelectedRows.Count];
					for(int i = 0; i < selectedObjects.Length; i++)
					{
						if(m_dataGridView.SelectedRows[i].Index < m_conditionForEdit.Count) 
							selectedObjects[i] = m_conditionForEdit[m_dataGridView.SelectedRows[i].Index];
					}

                    foreach (AlarmConditionType conditionType in selectedObjects)
					{
						if(conditionType != null)
						{
                            conditionType.PropertyChanging -= OnAlarmConditionTypePropertyChanging;
                            conditionType.PropertyChanged -= OnAlarmConditionTypePropertyChanged;

                            // Handlers are detached before removal so the deleted condition no
                            // longer reports changes to the owner.
                            m_conditionForEdit.Remove(conditionType);
						}
					}

					if (transaction != null) transaction.Commit();
				}

				UpdateUI(false);
			}
		}


		private void OnUpButton(object sender, System.EventArgs e)
		{
			// Commits a pending cell edit before the rows move, so the value is not written to the
			// row that takes its place.
			m_dataGridView.EndEdit();

			int index = -1;
			if(m_dataGridView.SelectedRows.Count > 0)
				index = m_dataGridView.SelectedRows[0].Index;

			// The first row cannot move up; for example, with row 2 selected, MoveUp(2) runs and
			// row 1 is selected so the selection follows the item.
			if(index >= 1 && index < Collection.Count)
			{				
				Collection.MoveUp(index);
				m_dataGridView.ClearSelection();
				m_dataGridView.Rows[index-1].Selected = true;
			}

			UpdateUI(false);			
		}

		private void OnDownButton(object sender, System.EventArgs e)
		{
			m_dataGridView.EndEdit();
			int index = -1;
			if(m_dataGridView.SelectedRows.Count > 0)
				index = m_dataGridView.SelectedRows[0].Index;

			// With four conditions only rows 0 to 2 can move down, and the selection moves to
			// index+1.
			if(index >= 0 && index < Collection.Count-1)
			{
				Collection.MoveDown(index);
				m_dataGridView.ClearSelection();
				m_dataGridView.Rows[index+1].Selected = true;
			}

			UpdateUI(false);			
		}

		private void OnNameChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			UpdateWindowText();
		}

		/// <summary>
		/// A pending edit is cancelled and column read-only flags are reapplied, since the editable
		/// state may have changed.
		/// </summary>
		private void OnDesignModeChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			m_dataGridView.CancelEdit();
			m_dataGridView.Invalidate();
			UpdateUI(true);
		}
		#endregion

		#region Private methods

		private void InitializeToolTip()
		{
			m_addButton.ToolTipText = Strings.AddNewItem;
			m_removeButton.ToolTipText = Strings.DeleteItem;
			m_upButton.ToolTipText = Strings.MoveUp;
			m_downButton.ToolTipText = Strings.MoveDown;
		}

		/// <summary>
		/// When isWorkWithColumns is true, row deletion and each column's read-only flag are also
		/// reapplied; selection changes skip that step.
		/// </summary>
		private void UpdateUI(bool isWorkWithColumns)
		{
			AlarmConditionTypeCollection collection = Collection;

			bool isEditable = !IsReadOnly;
			m_addButton.Enabled = isEditable;
			m_upButton.Enabled = isEditable;
			m_downButton.Enabled = isEditable;

			if(isWorkWithColumns)
			{
				m_dataGridView.AllowUserToDeleteRows = isEditable;
				
				m_colName.ReadOnly = !isEditable;
				m_colComment.ReadOnly = !isEditable;
				m_colNormalMessage.ReadOnly = !isEditable;
				NormalCategory.ReadOnly = !isEditable;
				m_colAckedMessage.ReadOnly = !isEditable;
				AckedCategory.ReadOnly = !isEditable;
				m_colSourceAttribute.ReadOnly = !isEditable;
				m_colAckRequired.ReadOnly = !isEditable;
				m_colEnabled.ReadOnly = !isEditable;
			}

			// Example: three rows, editable, row 2 selected: Up stays enabled, Down is disabled as
			// the last row, and Remove is enabled.
			if(Collection != null && m_dataGridView.SelectedRows.Count > 0 &&
				m_dataGridView.SelectedRows[0].Index < collection.Count) 
			{
				if(m_dataGridView.SelectedRows[0].Index == 0) m_upButton.Enabled = false;
				if(m_dataGridView.SelectedRows[0].Index == m_dataGridView.RowCount - 1) m_downButton.Enabled = false;
				m_removeButton.Enabled = isEditable;
				return;
			}
			else
			{
				// Without a valid selection, only the Add button can stay enabled.
				m_upButton.Enabled = false;
				m_downButton.Enabled = false;
				m_removeButton.Enabled = false;
			}
		}

		/// <summary>
		/// For a descriptor named Level under an owner named Pump1 the caption is "Pump1.Level";
		/// for a type it is the owning tree node's name, and otherwise it is empty.
		/// </summary>
		private void UpdateWindowText()
		{
			if(m_tagDescriptor != null && m_tagDescriptor.Owner != null) 
				this.Text = String.Format(@"{0}.{1}", ((INamed)m_tagDescriptor.Owner).Name, m_tagDescriptor.Name);
			else if(m_tagDescriptorType != null && m_tagDescriptorType.Owner != null) 
				this.Text = ((TagDescriptorTypeTreeNode)m_tagDescriptorType.Owner).Name;
			else
				this.Text = string.Empty;
		}

		private void EditItem(int index)
		{
			AlarmConditionTypeCollection collection = Collection;

			if(collection == null || index < 0 || index >= collection.Count) return;

			// Every condition opened here must be an AttributeAlarmConditionType, otherwise the
			// cast throws.
			AttributeAlarmConditionType conditionType = (AttributeAlarmConditionType)collection[index];

			// An already open editor window for the condition is reused; otherwise a new view is
			// created.
			IWnd wnd = Shell.Instance.GetWnd(conditionType);
			if(wnd != null) wnd.Show();
			else new AlarmConditionTypeEditorView(conditionType);
		}


		#endregion
		#region Dispose

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Runs on both dispose paths, so the model objects stop referencing this control
			// through their event handlers.
			UnadviseTagDescriptorType();
			UnadviseTagDescriptor();
			
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AlarmConditionTypeCollectionEditorControl));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            this.m_dataGridView = new System.Windows.Forms.DataGridView();
            this.m_bindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.m_addButton = new TD.SandBar.ButtonItem();
            this.m_toolBarImages = new System.Windows.Forms.ImageList(this.components);
            this.m_removeButton = new TD.SandBar.ButtonItem();
            this.m_upButton = new TD.SandBar.ButtonItem();
            this.m_downButton = new TD.SandBar.ButtonItem();
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.m_colName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.m_colComment = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.m_colNormalMessage = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.NormalCategory = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.m_colAckedMessage = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.AckedCategory = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.m_colSourceAttribute = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.m_colAckRequired = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.m_colEnabled = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.m_colEdit = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.m_dataGridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_bindingSource)).BeginInit();
            this.m_addButton = new TD.SandBar.ButtonItem();
            this.m_toolBarImages = new System.Windows.Forms.ImageList(this.components);
            this.m_toolBar = new TD.SandBar.ToolBar();
            this.m_removeButton = new TD.SandBar.ButtonItem();
            this.m_upButton = new TD.SandBar.ButtonItem();
            this.m_downButton = new TD.SandBar.ButtonItem();
            this.SuspendLayout();
            // 
            // m_dataGridView
            // 
            this.m_dataGridView.AccessibleDescription = null;
            this.m_dataGridView.AccessibleName = null;
            this.m_dataGridView.AllowUserToAddRows = false;
            this.m_dataGridView.AllowUserToResizeRows = false;
            resources.ApplyResources(this.m_dataGridView, "m_dataGridView");
            this.m_dataGridView.AutoGenerateColumns = false;
            this.m_dataGridView.BackgroundColor = System.Drawing.SystemColors.Window;
            this.m_dataGridView.BackgroundImage = null;
            this.m_dataGridView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.m_dataGridView.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            this.m_dataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.m_dataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.m_colName,
            this.m_colComment,
            this.m_colNormalMessage,
            this.NormalCategory,
            this.m_colAckedMessage,
            this.AckedCategory,
            this.m_colSourceAttribute,
            this.m_colAckRequired,
            this.m_colEnabled,
            this.m_colEdit});
            this.m_dataGridView.DataSource = this.m_bindingSource;
            this.m_dataGridView.Font = null;
            this.m_dataGridView.Name = "m_dataGridView";
            this.m_dataGridView.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            this.m_dataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.m_dataGridView.RowsAdded += new System.Windows.Forms.DataGridViewRowsAddedEventHandler(this.m_dataGridView_RowsAdded);
            this.m_dataGridView.CellValueNeeded += new System.Windows.Forms.DataGridViewCellValueEventHandler(this.m_dataGridView_CellValueNeeded);
            this.m_dataGridView.RowHeaderMouseDoubleClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.m_dataGridView_RowHeaderMouseDoubleClick);
            this.m_dataGridView.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.OnDataError);
            this.m_dataGridView.SelectionChanged += new System.EventHandler(this.OnSelectionChanged);
            this.m_dataGridView.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.m_dataGridView_CellContentClick);
            // 
            // m_bindingSource
            // 
            this.m_bindingSource.AllowNew = true;
            this.m_bindingSource.DataSource = typeof(Ralvatix.ObjectModel.ConditionManaging.AlarmConditionType);
            // 
            // m_addButton
            // 
            this.m_addButton.ImageIndex = 0;
            resources.ApplyResources(this.m_addButton, "m_addButton");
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
            // m_removeButton
            // 
            this.m_removeButton.ImageIndex = 1;
            resources.ApplyResources(this.m_removeButton, "m_removeButton");
            this.m_removeButton.Activate += new System.EventHandler(this.OnRemoveButton);
            // 
            // m_upButton
            // 
            this.m_upButton.BeginGroup = true;
            this.m_upButton.ImageIndex = 2;
            resources.ApplyResources(this.m_upButton, "m_upButton");
            this.m_upButton.Activate += new System.EventHandler(this.OnUpButton);
            // 
            // m_downButton
            // 
            this.m_downButton.ImageIndex = 3;
            resources.ApplyResources(this.m_downButton, "m_downButton");
            this.m_downButton.Activate += new System.EventHandler(this.OnDownButton);
            // 
            // dataGridViewTextBoxColumn1
            // 
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.dataGridViewTextBoxColumn1.DefaultCellStyle = dataGridViewCellStyle1;
            resources.ApplyResources(this.dataGridViewTextBoxColumn1, "dataGridViewTextBoxColumn1");
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.ReadOnly = true;
            this.dataGridViewTextBoxColumn1.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridViewTextBoxColumn1.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // m_colName
            // 
            this.m_colName.DataPropertyName = "Name";
            resources.ApplyResources(this.m_colName, "m_colName");
            this.m_colName.Name = "m_colName";
            // 
            // m_colComment
            // 
            this.m_colComment.DataPropertyName = "Comment";
            resources.ApplyResources(this.m_colComment, "m_colComment");
            this.m_colComment.Name = "m_colComment";
            // 
            // m_colNormalMessage
            // 
            this.m_colNormalMessage.DataPropertyName = "NormalMessage";
            resources.ApplyResources(this.m_colNormalMessage, "m_colNormalMessage");
            this.m_colNormalMessage.Name = "m_colNormalMessage";
            // 
            // NormalCategory
            // 
            this.NormalCategory.DataPropertyName = "NormalCategory";
            resources.ApplyResources(this.NormalCategory, "NormalCategory");
            this.NormalCategory.Name = "NormalCategory";
            // 
            // m_colAckedMessage
            // 
            this.m_colAckedMessage.DataPropertyName = "AckedMessage";
            resources.ApplyResources(this.m_colAckedMessage, "m_colAckedMessage");
            this.m_colAckedMessage.Name = "m_colAckedMessage";
            // 
            // AckedCategory
            // 
            this.AckedCategory.DataPropertyName = "AckedCategory";
            resources.ApplyResources(this.AckedCategory, "AckedCategory");
            this.AckedCategory.Name = "AckedCategory";
            // 
            // m_colSourceAttribute
            // 
            this.m_colSourceAttribute.DataPropertyName = "SourceAttribute";
            resources.ApplyResources(this.m_colSourceAttribute, "m_colSourceAttribute");
            this.m_colSourceAttribute.Name = "m_colSourceAttribute";
            // 
            // m_colAckRequired
            // 
            this.m_colAckRequired.DataPropertyName = "AcknowledgeRequired";
            resources.ApplyResources(this.m_colAckRequired, "m_colAckRequired");
            this.m_colAckRequired.Name = "m_colAckRequired";
            // 
            // m_colEnabled
            // 
            this.m_colEnabled.DataPropertyName = "Enabled";
            resources.ApplyResources(this.m_colEnabled, "m_colEnabled");
            this.m_colEnabled.Name = "m_colEnabled";
            // 
            // m_colEdit
            // 
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.m_colEdit.DefaultCellStyle = dataGridViewCellStyle2;
            resources.ApplyResources(this.m_colEdit, "m_colEdit");
            this.m_colEdit.Name = "m_colEdit";
            this.m_colEdit.ReadOnly = true;
            this.m_colEdit.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.m_colEdit.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // m_toolBar
            // 
            this.m_toolBar.AccessibleDescription = null;
            this.m_toolBar.AccessibleName = null;
            resources.ApplyResources(this.m_toolBar, "m_toolBar");
            this.m_toolBar.BackgroundImage = null;
            this.m_toolBar.Font = null;
            this.m_toolBar.Guid = new System.Guid("d32c671b-a512-451a-9d4c-8ce553a16913");
            this.m_toolBar.ImageList = this.m_toolBarImages;
            this.m_toolBar.Items.AddRange(new TD.SandBar.ToolbarItemBase[] {
            this.m_addButton,
            this.m_removeButton,
            this.m_upButton,
            this.m_downButton});
            this.m_toolBar.Name = "m_toolBar";
            this.m_toolBar.Renderer = new TD.SandBar.WhidbeyRenderer();
            // 
            // AlarmConditionTypeCollectionEditorControl
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.Controls.Add(this.m_dataGridView);
            this.Controls.Add(this.m_toolBar);
            this.Font = null;
            this.Name = "AlarmConditionTypeCollectionEditorControl";
            ((System.ComponentModel.ISupportInitialize)(this.m_dataGridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_bindingSource)).EndInit();
            this.ResumeLayout(false);

        }
		/// <summary>
		/// The order of the grid's columns fixes the index constants at the top of the class.
		/// </summary>
		private System.Windows.Forms.DataGridView m_dataGridView;
		private TD.SandBar.ButtonItem m_addButton;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ImageList m_toolBarImages;
		private TD.SandBar.ToolBar m_toolBar;
		private TD.SandBar.ButtonItem m_removeButton;
		private TD.SandBar.ButtonItem m_upButton;
		private TD.SandBar.ButtonItem m_downButton;
		private System.Windows.Forms.BindingSource m_bindingSource;
		private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
		private System.Windows.Forms.DataGridViewTextBoxColumn m_colName;
		private System.Windows.Forms.DataGridViewTextBoxColumn m_colComment;
		private System.Windows.Forms.DataGridViewTextBoxColumn m_colNormalMessage;
		private System.Windows.Forms.DataGridViewTextBoxColumn NormalCategory;
		private System.Windows.Forms.DataGridViewTextBoxColumn m_colAckedMessage;
		private System.Windows.Forms.DataGridViewTextBoxColumn AckedCategory;
		/// <summary>
		/// Its items are rebuilt from the type's attribute names in RefreshDataBinding.
		/// </summary>
		private System.Windows.Forms.DataGridViewComboBoxColumn m_colSourceAttribute;
		private System.Windows.Forms.DataGridViewCheckBoxColumn m_colAckRequired;
		private System.Windows.Forms.DataGridViewCheckBoxColumn m_colEnabled;
		private System.Windows.Forms.DataGridViewTextBoxColumn m_colEdit;
		#endregion

	}
}
