/*
 * A property-sheet page that edits a list of users through a ProjectUsersEditorState. The state
 * fills the ListView, supplies the tooltips and help id, and carries out add, edit, remove,
 * validation and the runtime-editing settings. This control keeps the ListView and toolbar in step
 * with the state and marks itself dirty after each change. ApplyChanges is empty, so edits reach
 * the state as they happen. The two-argument constructor can hide the runtime-editing controls,
 * and that choice is passed on to validation.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Ralvatix.Tools.Resources;
using Ralvatix.Tools.Security.Design.State;
using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Tools.Security.Design
{
    internal partial class UsersCollectionEditor : UserControl, IPropertySheet, IDirtyState, IHelpAvailable
    {
        #region Fields.

        /// <summary>
        /// Each handler passes the change to the state before it updates the ListView.
        /// </summary>
        private readonly ProjectUsersEditorState m_state;
        /// <summary>
        /// Set to true by change handlers and never cleared here; outside code can reset it through
        /// IsDirty.
        /// </summary>
        private bool m_isDirty = false;
		/// <summary>
		/// Assigned only in the two-argument constructor; Validate forwards it to the state.
		/// </summary>
		private readonly bool m_editUsersInRuntimeVisible = true;				
		
		#endregion

		#region Public methods and properties.
		
		#region Constructors.
		public UsersCollectionEditor(ProjectUsersEditorState state)
		{
			InitializeComponent();

			this.Dock = DockStyle.Fill;

			this.m_state = state;
			this.Initialize();
		}

		public UsersCollectionEditor(ProjectUsersEditorState state, bool editUsersInRuntimeVisible): this(state)
		{
			// This runs after Initialize has made the password button visible, so hiding it here
			// overrides that.
			this.m_editUsersInRuntimeVisible = editUsersInRuntimeVisible;
			if (!m_editUsersInRuntimeVisible)
			{
				this.m_cbIsEditUsersInRuntime.Visible = false;
				this.m_setRuntimePasswordBtn.Visible = false;
			}
		}
		#endregion

		#region Public methods and properties.
        #region IHelpAvailable members.
        public bool IsHelpAvailable
		{
			get { return true; }
		}
		#endregion

		#region IDirtyState members.
		public bool IsDirty
		{
			get { return m_isDirty; }
			set { m_isDirty = value; }
		}
		#endregion

		#region IPropertySheet members.
		public void ShowHelp()
		{
			Ralvatix.Tools.Utilities.HelpUtilities.ShowTopic(this, this.m_state.HelpId);
		}

		public bool Validate(out string message)
		{
			// Validation is left to the state, which is told whether the runtime controls were
			// shown.
			return this.m_state.Validate(out message, this.m_editUsersInRuntimeVisible);
		}
		public void ApplyChanges()
		{
		}
		#endregion
		#endregion
		#endregion
		
		#region Private methods.
		#region Event handlers.
		private void SetRuntimePasswordBtn_Click(object sender, EventArgs e)
		{
			// When IsEditRuntimePass is false, a new password is entered with confirmation;
			// otherwise ChangePasswordDialog is given OldPassHash. In both cases the password is
			// stored and the page marked dirty only on OK.
			if (!m_state.IsEditRuntimePass)
			{
				using (InputPasswordDialog inputPasswordDialog = new InputPasswordDialog())
				{
					if (inputPasswordDialog.ShowDialog(this) == DialogResult.OK)
					{                        
                        this.m_state.SetEditPassword(inputPasswordDialog.Password);
						this.m_isDirty = true;
					}
				}
			}
			else
			{
				using (ChangePasswordDialog inputPasswordDialog = new ChangePasswordDialog(m_state.OldPassHash, string.Empty))
				{
					if (inputPasswordDialog.ShowDialog(this) == DialogResult.OK)
					{
						this.m_state.SetEditPassword(inputPasswordDialog.Password);
						this.m_isDirty = true;
					}
				}
			}
		}

		private void IsEditUsersInRuntime_CheckedChanged(object sender, EventArgs e)
		{
			// If Initialize changes Checked while setting up the checkbox, this handler runs then
			// too and marks the page dirty.
			this.m_state.SetIsEditRuntime(this.m_cbIsEditUsersInRuntime.Checked);
			this.m_setRuntimePasswordBtn.Enabled = this.m_cbIsEditUsersInRuntime.Checked;
			this.m_isDirty = true;
		}

		private void m_lvElementsList_SelectedIndexChanged(object sender, EventArgs e)
		{
			this.UpdateButtonsState();
		}

		private void m_lvElementsList_MouseDoubleClick(object sender, MouseEventArgs e)
		{
			this.EditElement();
		}
		/// <summary>
		/// Picks the action by comparing the clicked item's identity with each toolbar button.
		/// </summary>
		private void ToolBarButton_Click(object sender, TD.SandBar.ToolBarItemEventArgs e)
		{
			if (e.Item == this.m_tbtnAdd)
			{
				this.AddElement();
				return;
			}
			if (e.Item == this.m_tbtnEdit)
			{
				this.EditElement();
				return;
			}
			if (e.Item == this.m_tbtnRemove)
			{
				this.RemoveElement();
			}
		}
		#endregion

		public void ReInitDataLists()
        {
			// Unsubscribing first stops a repeated call, or the first call after Initialize, from
			// attaching the handler twice, which would run each action twice per click.
			m_toolBar.ButtonClick -= ToolBarButton_Click;

			this.m_tbtnAdd.ImageIndex = 0;
			this.m_tbtnAdd.ToolTipText = m_state.AddButtonToolTipText;
			
			this.m_tbtnRemove.ImageIndex = 1;
			this.m_tbtnRemove.ToolTipText = m_state.RemoveButtonToolTipText;

			this.m_tbtnEdit.ImageIndex = 2;
			this.m_tbtnEdit.ToolTipText = m_state.EditButtonToolTipText;

			m_toolBar.ButtonClick += new TD.SandBar.ToolBar.ButtonClickEventHandler(this.ToolBarButton_Click);

			// Reloads the rows and selects the first one, but leaves the image list and the
			// checkbox as they are.
			m_state.InitDataList(this.m_lvElementsList);
			if (this.m_lvElementsList.Items.Count > 0)
			{
				this.m_lvElementsList.Items[0].Selected = true;
				this.m_lvElementsList.Items[0].Focused = true;
			}
			this.UpdateButtonsState();
		}

		#region Private methods.
		private void Initialize()
		{
            this.m_imageList.Images.Add(Resources.LR.GetIcon("NewItem.ico"));
            this.m_imageList.Images.Add(Resources.LR.GetIcon("DeleteItem.ico"));
			this.m_imageList.Images.Add(Resources.LR.GetIcon("Properties.ico"));
			this.m_toolBar.ImageList = this.m_imageList;

			this.m_tbtnAdd.ImageIndex = 0;
			this.m_tbtnAdd.ToolTipText = this.m_state.AddButtonToolTipText;

			this.m_tbtnRemove.ImageIndex = 1;
			this.m_tbtnRemove.ToolTipText = this.m_state.RemoveButtonToolTipText;

			this.m_tbtnEdit.ImageIndex = 2;
			this.m_tbtnEdit.ToolTipText = this.m_state.EditButtonToolTipText;			

			this.m_toolBar.ButtonClick += new TD.SandBar.ToolBar.ButtonClickEventHandler(this.ToolBarButton_Click);

			// Multi-select lets RemoveElement delete several rows at once, while EditElement works
			// on the first selected row only.
			this.m_lvElementsList.MultiSelect = true;
			this.m_state.InitDataList(this.m_lvElementsList);
			if (this.m_lvElementsList.Items.Count > 0)
			{
				this.m_lvElementsList.Items[0].Selected = true;
				this.m_lvElementsList.Items[0].Focused = true;
			}
			this.m_state.InitEditRuntimeState(this.m_cbIsEditUsersInRuntime);
			this.m_setRuntimePasswordBtn.Visible = true;
			// The password button is usable only while the checkbox, as set up by the state, is
			// checked.
			this.m_setRuntimePasswordBtn.Enabled = this.m_cbIsEditUsersInRuntime.Checked;
			this.UpdateButtonsState();
		}
		private void RemoveElement()
		{
			if (this.m_lvElementsList.SelectedItems.Count == 0)
			{
				return;
			}

			// The selection is copied first because removing rows from Items changes SelectedItems
			// during the loop.
			List<ListViewItem> lvItems = new List<ListViewItem>();
			foreach (ListViewItem lvItem in this.m_lvElementsList.SelectedItems)
			{
				lvItems.Add(lvItem);
			}
			foreach (ListViewItem lvItem in lvItems)
			{
				this.m_state.RemoveItem(lvItem, this);
				this.m_lvElementsList.Items.Remove(lvItem);
			}
			this.m_isDirty = true;
		}

		private void EditElement()
		{
			if (this.m_lvElementsList.SelectedItems.Count == 0)
			{
				return;
			}
			ListViewItem lvItem = this.m_lvElementsList.SelectedItems[0];
			// The returned name and description are written to columns 0 and 1, and the page is
			// marked dirty even if nothing changed.
			ProjectSecurityElement editedProperties = this.m_state.EditItem(lvItem, this);

			lvItem.SubItems[0].Text = editedProperties.Name;
			lvItem.SubItems[1].Text = editedProperties.Description;

			this.m_isDirty = true;
		}

		private void AddElement()
		{
			// A null result means no row was added and the dirty flag is left alone.
			ListViewItem newItem = this.m_state.AddItem(this);
			if(newItem != null)
			{
				this.m_lvElementsList.Items.Add(newItem);
				this.m_isDirty = true;
			}
		}
		/// <summary>
		/// Edit and Remove need at least one selected row; Add is always available.
		/// </summary>
		private void UpdateButtonsState()
		{
			this.m_tbtnRemove.Enabled = (this.m_lvElementsList.SelectedItems.Count > 0);
			this.m_tbtnEdit.Enabled = (this.m_lvElementsList.SelectedItems.Count > 0);
		}
		#endregion

		#endregion
	}
}
