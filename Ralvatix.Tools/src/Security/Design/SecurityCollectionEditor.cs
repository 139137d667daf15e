/*
 * Shows a property-sheet page that lists security elements in a list view, with toolbar buttons to
 * add, remove and edit them. The state object does the data work: it fills the list, creates,
 * edits and removes elements, and validates. This control only mirrors those results in the list
 * and tracks a dirty flag. Add, edit and remove set the flag, and ApplyChanges clears it. The
 * remove and edit buttons are enabled only while a row is selected.
 */
using System;
using System.Windows.Forms;

using Ralvatix.Tools.Resources;
using Ralvatix.Tools.Security.Design.State;
using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;
using Ralvatix.Tools.Utilities;
using TD.SandBar;


namespace Ralvatix.Tools.Security.Design
{
	internal partial class SecurityCollectionEditor : UserControl, IPropertySheet, IDirtyState, IHelpAvailable
	{
		private readonly SecurityCollectionEditorState m_state;
		private bool m_isDirty;

		/// <summary>
		/// When isAllowAdd is false, add and remove are hidden and only edit is left. The chained
		/// constructor runs first, so the toolbar items already exist here.
		/// </summary>
		public SecurityCollectionEditor(SecurityCollectionEditorState state, bool isAllowAdd)
			: this(state)
		{
			if (!isAllowAdd)
			{
				m_tbtnAdd.Visible = false;
				m_tbtnRemove.Visible = false;
			}
		}

		public SecurityCollectionEditor(SecurityCollectionEditorState state)
		{
			InitializeComponent();
			Dock = DockStyle.Fill;
			m_state = state;
			Initialize();
		}

		private void m_lvElementsList_SelectedIndexChanged(object sender, EventArgs e)
		{
			UpdateButtonsState();
		}

		private void m_lvElementsList_MouseDoubleClick(object sender, MouseEventArgs e)
		{
			EditElement();
		}

		/// <summary>
		/// One handler serves the toolbar's ButtonClick event, and e.Item tells which button was
		/// pressed.
		/// </summary>
		private void ToolBarButton_Click(object sender, ToolBarItemEventArgs e)
		{
			if (e.Item == m_tbtnAdd)
			{
				AddElement();
			}
			else if (e.Item == m_tbtnEdit)
			{
				EditElement();
			}
			else if (e.Item == m_tbtnRemove)
			{
				RemoveElement();
			}
		}

		/// <summary>
		/// Repeats the toolbar and list setup done by Initialize, but does not add the images
		/// again.
		/// </summary>
		public void ReInitDataLists()
		{
			// Unsubscribing first keeps the handler attached only once. Without it, each call
			// would add another subscription and one click would run its action several times.
			m_toolBar.ButtonClick -= new TD.SandBar.ToolBar.ButtonClickEventHandler(ToolBarButton_Click);

			m_tbtnAdd.ImageIndex = 0;
			m_tbtnAdd.ToolTipText = m_state.AddButtonToolTipText;
			m_tbtnRemove.ImageIndex = 1;
			m_tbtnRemove.ToolTipText = m_state.RemoveButtonToolTipText;
			m_tbtnEdit.ImageIndex = 2;
			m_tbtnEdit.ToolTipText = m_state.EditButtonToolTipText;

			m_toolBar.ButtonClick += new TD.SandBar.ToolBar.ButtonClickEventHandler(ToolBarButton_Click);

			m_state.InitDataList(m_lvElementsList);
			// Selecting the first row enables edit and remove as soon as the list has content.
			if (m_lvElementsList.Items.Count > 0)
			{
				ListViewItem first = m_lvElementsList.Items[0];
				first.Selected = true;
				first.Focused = true;
			}
			UpdateButtonsState();
		}

		private void Initialize()
		{
			m_gbElementList.Text = m_state.GroupName;

			// The images are added in this order so that indexes 0, 1 and 2 below match add,
			// remove and edit.
			m_imageList.Images.Add(LR.GetIcon("NewItem.ico"));
			m_imageList.Images.Add(LR.GetIcon("DeleteItem.ico"));
			m_imageList.Images.Add(LR.GetIcon("Properties.ico"));
			m_toolBar.ImageList = m_imageList;

			m_tbtnAdd.ImageIndex = 0;
			m_tbtnAdd.ToolTipText = m_state.AddButtonToolTipText;
			m_tbtnRemove.ImageIndex = 1;
			m_tbtnRemove.ToolTipText = m_state.RemoveButtonToolTipText;
			m_tbtnEdit.ImageIndex = 2;
			m_tbtnEdit.ToolTipText = m_state.EditButtonToolTipText;

			m_toolBar.ButtonClick += new TD.SandBar.ToolBar.ButtonClickEventHandler(ToolBarButton_Click);

			m_state.InitDataList(m_lvElementsList);
			if (m_lvElementsList.Items.Count > 0)
			{
				ListViewItem first = m_lvElementsList.Items[0];
				first.Selected = true;
				first.Focused = true;
			}
			UpdateButtonsState();
		}

		private void RemoveElement()
		{
			if (m_lvElementsList.SelectedItems.Count == 0)
			{
				return;
			}
			// The state receives the selected row and this control before the row is dropped from
			// the list view.
			m_state.RemoveItem(m_lvElementsList.SelectedItems[0], this);
			m_lvElementsList.SelectedItems[0].Remove();
			m_isDirty = true;
		}

		private void EditElement()
		{
			if (m_lvElementsList.SelectedItems.Count == 0)
			{
				return;
			}
			ListViewItem item = m_lvElementsList.SelectedItems[0];
			// The element returned by EditItem supplies the name and description written back into
			// the first two columns. The dirty flag is set even if nothing was changed.
			ProjectSecurityElement element = m_state.EditItem(item, this);
			item.SubItems[0].Text = element.Name;
			item.SubItems[1].Text = element.Description;
			m_isDirty = true;
		}

		private void AddElement()
		{
			ListViewItem item = m_state.AddItem(this);
			// A null result leaves both the list and the dirty flag as they were.
			if (item != null)
			{
				m_lvElementsList.Items.Add(item);
				m_isDirty = true;
			}
		}

		private void UpdateButtonsState()
		{
			// Remove and edit act only on the first selected row, so both are disabled without a
			// selection. Add stays available.
			bool hasSelection = m_lvElementsList.SelectedItems.Count > 0;
			m_tbtnRemove.Enabled = hasSelection;
			m_tbtnEdit.Enabled = hasSelection;
		}

		public bool IsHelpAvailable
		{
			get { return true; }
		}

		public bool IsDirty
		{
			get { return m_isDirty; }
			set { m_isDirty = value; }
		}

		public void ShowHelp()
		{
			HelpUtilities.ShowTopic(this, m_state.HelpId);
		}

		public bool Validate(out string message)
		{
			return m_state.Validate(out message);
		}

		/// <summary>
		/// Nothing is written here; applying only clears the flag set by add, edit and remove.
		/// </summary>
		public void ApplyChanges()
		{
			m_isDirty = false;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
