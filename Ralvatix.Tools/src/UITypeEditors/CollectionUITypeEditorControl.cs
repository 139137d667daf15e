using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using static Ralvatix.Tools.CollectionChangedMembers;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.Resources;

namespace Ralvatix.Tools.UITypeEditors
{
	// The editor control is quite generic.  It allows the user to
	// edit a list of items using the properties grid.  The caller specifies
	// the types of item it wants edited when it instantiates the control.
	internal partial class CollectionUITypeEditorControl : UserControl 
	{

        #region Event handling
        public event CollectionElementDeletingEventHandler CollectionElementDeleting;
        protected void NotifyElementDeleting(CollectionElementDeletingEventArgs args)
        {
            if (CollectionElementDeleting != null) CollectionElementDeleting(this, args);
        }

        public event EventHandler ValueChangedEvent;
        #endregion

        private IDictionary<ToolBarButton, SimpleAction> m_CustomHandlers = new Dictionary<ToolBarButton, SimpleAction>();

		public CollectionUITypeEditorControl(object value, bool readOnly, List<CollectionUITypeEditor.ItemType> itemTypes)
		{
			InitializeComponent();

			// Icons are added in a fixed order: new, delete, up, down.
			m_toolbarImages.Images.Add(LR.GetIcon("NewItem.ico"));
			m_toolbarImages.Images.Add(LR.GetIcon("DeleteItem.ico"));
			m_toolbarImages.Images.Add(LR.GetIcon("UpArrow.ico"));
			m_toolbarImages.Images.Add(LR.GetIcon("DownArrow.ico"));
			m_newButton.ToolTipText = Strings.AddNewItem;
			m_deleteButton.ToolTipText = Strings.DeleteItem;
			m_upButton.ToolTipText = Strings.MoveUp;
			m_downButton.ToolTipText = Strings.MoveDown;

			m_value = value;
			m_readOnly = readOnly;
			m_itemTypes = itemTypes;
			
			foreach (CollectionUITypeEditor.ItemType type in m_itemTypes)
			{
				m_itemsMenu.MenuItems.Add(type.Name, new EventHandler(MenuItem_Click));
			}

			foreach (MenuItem item in m_itemsMenu.MenuItems)
			{
				item.DefaultItem = false;
			}

			if (m_itemsMenu.MenuItems.Count > 0)
			{
				// m_current is the type that a plain click on New creates. The bold default menu
				// entry marks it, and only one entry is ever default.
				m_current = 0;
				m_itemsMenu.MenuItems[m_current].DefaultItem = true;
			}
		}
		
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null) 
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		
		/// <summary>
		/// Called on the Load event to initialize an 
		///  instance of this control
		/// </summary>
		private void ControlLoad(object sender, EventArgs e)
		{
			// For some reason in the designer m_itemsList's Items property can't be cleared,
			// it always has a couple items and we have to clear them manually
			m_itemsList.Items.Clear();
			
			// The list box holds one display entry per collection element, in the same order.
			// Every add, remove and move below changes both together. If m_value is not an IList,
			// the list stays empty.
			if (m_value is IList)
			{
				IList list = (IList) m_value;

				for (int i = 0; i < list.Count; i++)
				{
					// An INamed element shows its Name. Otherwise it shows the registered friendly
					// name of its exact type, or "No name" if that type is not registered.
					m_itemsList.Items.Add(list[i] is INamed ? ((INamed)list[i]).Name : FindTypeName(list[i].GetType()));
				}
			}
			if (m_itemsList.Items.Count > 0)
			{
				m_itemsList.SelectedIndex = 0;
			}

            // Multiple selection is turned on only after the list has been filled and the first
            // item selected.
            m_itemsList.SelectionMode = SelectionMode.MultiExtended;
			UpdateControl();
		}
        #region Inner element evennt handling

		
		/// <summary>
		/// Called when one of the toolbar buttons is clicked by the user.
		/// </summary>
		private void ToolBarButtonClick(object sender, ToolBarButtonClickEventArgs e)
		{
			if (e.Button == m_newButton)
			{
				NewButtonClick();
				return;
			}
			if (e.Button == m_deleteButton)
			{
				DeleteButtonClick();
				return;
			}
			if (e.Button == m_upButton)
			{
				UpButtonClick();
				return;
			}
			if (e.Button == m_downButton)
			{
				DownButtonClick();
				return;
			}

			// Separators and buttons with a null handler are also keys here, and clicking them
			// does nothing.
			if (m_CustomHandlers.Keys.Contains(e.Button))
			{
				if (m_CustomHandlers[e.Button] != null)
				{
					m_CustomHandlers[e.Button]();
				}
			}
		}
		/// <summary>
		/// New item button clicked.
		/// </summary>
		private void NewButtonClick()
		{
			if (m_value is IList)
			{
				IList list = (IList)m_value;

                // Create receives the whole collection. A null result leaves the collection and
                // the list unchanged.
                object newItem = m_itemTypes[m_current].Create(m_value);
			    if (newItem != null)
			    {
			        list.Add(newItem);
			        m_itemsList.Items.Add(newItem is INamed ? ((INamed)newItem).Name : m_itemTypes[m_current].Name);

			        if (m_itemsList.Items.Count > 0)
			        {
			            m_itemsList.ClearSelected();
			            m_itemsList.SelectedIndex = m_itemsList.Items.Count - 1;
			        }

			        UpdateControl();
			        RaiseValueChangedEvent();
			    }
			}
		}
		/// <summary>
		/// Delete item button clicked.
		/// </summary>
		private void DeleteButtonClick()
		{
			if (m_value is IList && m_itemsList.SelectedIndex != -1)
			{
                IList list = (IList)m_value;

                if (m_itemsList.SelectedItems.Count > 1 && m_itemsList.SelectionMode == SelectionMode.MultiExtended)
                {
                    // The selected positions are copied first because each removal below changes
                    // SelectedIndices while the loop is still using it.
                    IList valuesToDelete = new List<object>();

                    for (int i = 0; i < m_itemsList.SelectedIndices.Count; i++)
                    {
                        valuesToDelete.Add(m_itemsList.SelectedIndices[i]);
                    }

                    int removedCount = 0;
                    foreach (object itemObjName in valuesToDelete)
                    {
                        int itemsIndex = (int)itemObjName - removedCount;
                        CollectionElementDeletingEventArgs e = new CollectionElementDeletingEventArgs(this, m_itemsList.Items[itemsIndex].ToString());
                        NotifyElementDeleting(e);
                        // Cancelling stops the whole batch. Entries already removed in this loop
                        // stay removed.
                        if (e.Cancel) return;

                        // Removing earlier entries shifts the indexes, so each saved position is
                        // lowered by the number of entries already removed.
                            
                        list.RemoveAt(itemsIndex);
                        m_itemsList.Items.RemoveAt(itemsIndex);
                        removedCount++;

                        UpdateControl();
                        RaiseValueChangedEvent();
                    }
                    m_itemsList.SelectedIndex = -1;
                }
                else
                {
                    int index = m_itemsList.SelectedIndex;
                    if (index >= 0 && index < list.Count)
                    {
                        CollectionElementDeletingEventArgs e = new CollectionElementDeletingEventArgs(this, m_itemsList.Items[index].ToString());
                        NotifyElementDeleting(e);
                        if (e.Cancel) return;

                        list.RemoveAt(index);
                        m_itemsList.Items.RemoveAt(index);

                        // This picks the new selection after removing one item. Removing the last
                        // of 3 items (index 2) leaves 2, so index 1 is selected. Removing the only
                        // item makes index equal Count (0), so -1 is selected.
                        if (index == m_itemsList.Items.Count)
                        {
                            m_itemsList.SelectedIndex = m_itemsList.Items.Count - 1;
                        }
                        else if (m_itemsList.Items.Count == 0)
                        {
                            m_itemsList.SelectedIndex = -1;
                        }
                        else
                        {
                            m_itemsList.SelectedIndex = index;
                        }

                        UpdateControl();
                        RaiseValueChangedEvent();
                    }
                }
			}
		}
		/// <summary>
		/// Up button clicked.
		/// </summary>
		private void UpButtonClick()
		{
			if (m_value is IList && m_itemsList.SelectedIndex > 0)
			{
				IList list = (IList)m_value;

				int index = m_itemsList.SelectedIndex;


			    // A reordering collection moves the item itself. Otherwise the two neighbours are
			    // swapped by index. The list box swap below must mirror either case so its entries
			    // stay aligned index-for-index with the collection.
			    if (list is IReorderingCollection)
			    {
			        ((Object) list as IReorderingCollection).MoveUp(index);
			    }
			    else
			    {
			        object temporary = list[index - 1];
			        list[index - 1] = list[index];
			        list[index] = temporary;
			    }

			    object name = m_itemsList.Items[index - 1];
				m_itemsList.Items[index - 1] = m_itemsList.Items[index];
				m_itemsList.Items[index] = name;
						
				m_itemsList.ClearSelected();
				m_itemsList.SelectedIndex = index - 1;
						
				UpdateControl();
				RaiseValueChangedEvent();
			}
		}
		/// <summary>
		/// Down button clicked.
		/// </summary>
		private void DownButtonClick()
		{
			if (m_value is IList && m_itemsList.SelectedIndex < m_itemsList.Items.Count - 1)
			{
				IList list = (IList)m_value;

				int index = m_itemsList.SelectedIndex;

                if (list is IReorderingCollection)
                {
                    ((Object)list as IReorderingCollection).MoveDown(index);
                }
                else
                {
				    object temporary = list[index + 1];
				    list[index + 1] = list[index];
				    list[index] = temporary;
                }

                object name = m_itemsList.Items[index + 1];
                m_itemsList.Items[index + 1] = m_itemsList.Items[index];
                m_itemsList.Items[index] = name;
						
                m_itemsList.ClearSelected();
                m_itemsList.SelectedIndex = index + 1;

				UpdateControl();
				RaiseValueChangedEvent();
			}
		}
		/// <summary>
		/// New item button (pull-down menu) elements clicked.
		/// </summary>
		private void MenuItem_Click(object sender, EventArgs args)
		{
			for (int i = 0; i < m_itemsMenu.MenuItems.Count; i++)
			{
				// Menu entries were added in the same order as m_itemTypes, so the clicked entry's
				// position is also the index of its item type.
				if (sender == m_itemsMenu.MenuItems[i])
				{
					foreach (MenuItem item in m_itemsMenu.MenuItems)
					{
						item.DefaultItem = false;
					}
					m_current = i;
					m_itemsMenu.MenuItems[m_current].DefaultItem = true;
					NewButtonClick();
					return;
				}
			}
		}
		/// <summary>
		/// Called when user selects a new (different) item in the list
		/// </summary>
		private void ItemsList_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (m_value is IList)
			{
				IList list = (IList)m_value;
				int currentIndex = m_itemsList.SelectedIndex;
				
				if (currentIndex >= 0 && currentIndex < list.Count)
				{
					// The wrapper carries the read-only flag, so the grid shows the item's
					// properties in the same mode.
					m_itemProperties.SelectedObject = new CustomTypeDescriptorWrapper(list[currentIndex], m_readOnly);
				}
				else
				{
					m_itemProperties.SelectedObject = null;
				}

				UpdateControl();
			}
		}

        public void ReloadValue(bool isReload, bool isDirty)
        {
            // A reload rebuilds the list. A dirty state refreshes the grid and notifies listeners.
            if (isReload) ControlLoad(this, EventArgs.Empty);

            if (isDirty)
            {
                m_itemProperties.Refresh();
                RaiseValueChangedEvent();
            }
        }
		#endregion

        #region Local inner event handling
        private void m_itemProperties_SelectedGridItemChanged(object sender, SelectedGridItemChangedEventArgs e)
		{
            // Moving between grid rows reports a change only when the collection itself says it is
            // dirty.
            if (m_value is IDirtyState && (m_value as IDirtyState).IsDirty)
            {
                RaiseValueChangedEvent();
            }
	    }
		private void ItemProperties_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
		{
			int index = m_itemsList.SelectedIndex;

			// Reloading rebuilds the list box from the collection so that a renamed INamed item
			// shows its new name. The reload selects index 0, so the previous selection is saved
			// before it and restored after it.
			ControlLoad(s, e);

			m_itemsList.ClearSelected();
			m_itemsList.SelectedIndex = index;

			RaiseValueChangedEvent();
		}
		#endregion

		#region Helper methods
		/// <summary>
		/// Find friendly name for specified Type
		/// </summary>
		private string FindTypeName(Type type)
		{
			foreach (CollectionUITypeEditor.ItemType itemType in m_itemTypes)
			{
				if (itemType.Type == type)
				{
					return itemType.Name ;
				}
			}

			return "No name";
		}
		/// <summary>
		/// Control state (enabled/disabled) depends on diferrence circumstances.
		/// This method makes sure the control is in correct state.
		/// </summary>
		private void UpdateControl()
		{
            if (m_value is IList && !m_readOnly)
            {
                IList list = (IList)m_value;

                m_newButton.Enabled = (m_itemTypes.Count > 0);
                m_deleteButton.Enabled = m_itemsList.SelectedIndex != -1;
                m_upButton.Enabled = m_itemsList.SelectedIndex > 0;
                // Down is enabled only when an item below exists. With 4 items, indexes 0 to 2
                // qualify.
                m_downButton.Enabled = m_itemsList.SelectedIndex != -1 && m_itemsList.SelectedIndex < list.Count - 1;

                // Custom buttons are enabled whenever editing is allowed, whatever the selection.
                foreach (ToolBarButton button in m_CustomHandlers.Keys)
                {
                    button.Enabled = true;
                }
            }
            else
            {
                m_newButton.Enabled = false;
                m_deleteButton.Enabled = false;
                m_upButton.Enabled = false;
                m_downButton.Enabled = false;

                foreach (ToolBarButton button in m_CustomHandlers.Keys)
                {
                    button.Enabled = false;
                }
            }
		}

		private void RaiseValueChangedEvent()
		{
			if (ValueChangedEvent != null) ValueChangedEvent(this, EventArgs.Empty);
		}
		#endregion

		/// <summary>
		/// Read-only property accessor to get the object being edited.
		/// </summary>
        public object Value { get { return m_value; } }

		/// <summary>
		/// Add custom push button on a toolbar
		/// </summary>
		/// <param name="isSeparator"><value>true</value> if toolbar separator, <value>false</value> otherwise</param>
		/// <param name="image">Toolbar button icon</param>
		/// <param name="handler">Event handler for toolbar button clicks</param>
		/// <param name="toolTipText">Hint for the tool button</param>
		public void AddCustomToolPushButton(bool isSeparator, System.Drawing.Icon image, SimpleAction handler, string toolTipText)
		{
			ToolBarButton toolBarCustomButton = new ToolBarButton();
			if (isSeparator)
			{
				toolBarCustomButton.Style = ToolBarButtonStyle.Separator;
			}
			else
			{
				toolBarCustomButton.Style = ToolBarButtonStyle.PushButton;
			}

			if (image != null)
			{
				m_toolbarImages.Images.Add(image);
				// Custom icons are appended after the four built-in ones, so a new button uses the
				// last index.
				toolBarCustomButton.ImageIndex = m_toolbarImages.Images.Count - 1;
			}

			if (!String.IsNullOrEmpty(toolTipText))
			{
				toolBarCustomButton.ToolTipText = toolTipText;
			}

			m_CustomHandlers[toolBarCustomButton] = handler;
			m_toolBar.Buttons.Add(toolBarCustomButton);
		}
		/// <summary>
		/// Remove all custom push buttons from a toolbar
		/// </summary>
		public void RemoveCustomToolPushButtons()
		{
			if (m_CustomHandlers != null)
			{
				foreach (ToolBarButton button in m_CustomHandlers.Keys)
				{
					// The buttons leave the toolbar, but they stay in m_CustomHandlers, so
					// UpdateControl still enables or disables them.
					m_toolBar.Buttons.Remove(button);
				}
			}
		}
	   
		#region Data members
		// Contains the actual value - this control operates on this object
		private readonly object m_value;
		// Flag indicating whether the values are read-only
		private readonly bool m_readOnly;
		// List of types that can be created
		private readonly List<CollectionUITypeEditor.ItemType> m_itemTypes;
		// Index of the current item
		private int m_current;
		#endregion
	}
}
