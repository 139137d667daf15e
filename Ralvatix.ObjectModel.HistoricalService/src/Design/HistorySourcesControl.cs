/*
 * Edits a historical manager's history sources on a property page, working on a replication of
 * builders instead of the manager itself. Three views (a flat list, one grouped by settings group,
 * one grouped by tag) all show the same Builders collection, and the pushed grouping toggle button
 * picks which view is current. Toolbar actions add sources through picker and edit dialogs, remove
 * them through a confirmation dialog, select by mask, or clear recorded data directly in the
 * manager. Adding and removing change only the builders, set the dirty flag and refresh every
 * view. ApplyChanges later writes the builders back through Synchronize and reports any errors in
 * a dialog.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Ralvatix.ObjectModel.AlarmServiceInterfaces;
using Ralvatix.ObjectModel.HistoricalService.Resources;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.Trees.Design;
using Ralvatix.Tools;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.HistoricalService.Design
{
	/// <summary>
	/// Интерфейс свойств панели временных трендов.
	/// </summary>
	internal class HistorySourcesControl : UserControl, IPropertySheet, IDirtyState, IHelpAvailable
	{
		/// <summary>
		/// Создание и инициализация интерфейса.
		/// </summary>
		/// <param name="manager">Настраиваемый диспетчер исторических данных.</param>
		/// <exception cref="ArgumentNullException">Отсутствует диспетчер исторических данных.</exception>
		public HistorySourcesControl(HistoricalManager manager)
		{
			// Checked before anything else, because the replication below reads
			// manager.HistorySources straight away.
			if (manager == null)
				throw new ArgumentNullException(nameof(manager));

			// The manager is kept for the read-only checks, the settings groups, clearing data and
			// the final Synchronize.
			m_manager = manager;
			// Edits go into these builders, not into the manager. All three views share this one
			// Builders collection. The manager only changes when ApplyChanges calls Synchronize.
			m_replication = new HistorySourceReplication(manager.HistorySources);

            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

			// Only the list and by-tag views get a Context. Each view gets the same builders and
			// settings groups, and all three send selection changes to one handler. Dock Fill
			// stacks all three in the same panel.
			m_historySourcesListControl.Context = m_manager;
			m_historySourcesListControl.Initialize(m_replication.Builders, m_manager.HistorySettingsGroups);
			m_historySourcesListControl.SelectedHistorySourcesChanged += OnSelectedHistorySourcesChanged;
			m_historySourcesListControl.Dock = DockStyle.Fill;
			m_historySourcesBySettingsGroupControl.Initialize(m_replication.Builders, m_manager.HistorySettingsGroups); 
			m_historySourcesBySettingsGroupControl.SelectedHistorySourcesChanged += OnSelectedHistorySourcesChanged;
			m_historySourcesBySettingsGroupControl.Dock = DockStyle.Fill;
			// The constructor parameter is used here, which is the same object as m_manager.
			m_historySourcesByTagControl.Context = manager;
			m_historySourcesByTagControl.Initialize(m_replication.Builders, m_manager.HistorySettingsGroups);
			m_historySourcesByTagControl.SelectedHistorySourcesChanged += OnSelectedHistorySourcesChanged;
			m_historySourcesByTagControl.Dock = DockStyle.Fill;
			// This must match the designer, where m_groupByAttributeToolBarButton starts pushed.
			m_currentHistorySourcesControl = m_historySourcesListControl;
			// A read-only manager disables adding and removing from the start.
			m_addToolBarButton.Enabled = !m_manager.IsReadOnly;
			// The clear-data button is not set here. In the shown code it is only changed when the
			// selection changes.
			m_removeToolBarButton.Enabled = !m_manager.IsReadOnly;
		}

        #region IPropertySheet's Members

        /// <exclude/>
        public bool Validate(out string message)
        {
            // This page has no checks of its own, so validation always passes.
            message = string.Empty;
            return true;
        }

        /// <exclude/>
        public void ApplyChanges()
        {
			// Pushes the edited builders into the manager. Errors only lead to a report dialog:
			// the apply still finishes, and the dirty flag is left as it is.
			var errors = m_replication.Synchronize(m_manager);
			// Synchronize returns a collection of errors, and an empty collection means there is
			// nothing to report.
			if (errors.Count > 0)
			{
                using (var dlg = new AddPenErrorsDialog(errors))
                {
                    // The dialog is modal, with this control as its owner, and the using block
                    // disposes it when it closes.
                    dlg.ShowDialog(this);
                }
			}
        }

        /// <exclude/>
        public bool IsDirty
        {
            get
            {
                // Set by adding and removing. Clearing data and applying changes leave it
                // unchanged.
                return m_isDirty;
            }
            // Outside code can set or clear the flag. Inside this class it is only ever set to
            // true.
            set 
            {
                m_isDirty = value;
            }
        }

        #endregion

		#region IHelpAvailable Members

		/// <exclude/>
		public bool IsHelpAvailable
		{
			get
			{
				// Help is always offered. ShowHelp opens a fixed topic key.
				return true;
			}
		}

		/// <exclude/>
		public void ShowHelp()
		{
			// The topic is looked up by this key, so renaming it breaks the link to help.
			HelpUtilities.ShowTopic(this, "TrendPensEditing");
		}

		#endregion

		/// <summary>
		/// Buttons are matched by reference. The separators, or any button not listed, fall through
		/// and do nothing.
		/// </summary>
		private void ToolBar_ButtonClick(object sender, ToolBarButtonClickEventArgs e)
		{
            if (e.Button == m_addToolBarButton)
			{
                OnAddToolBarButtonClick();
			}
			else if (e.Button == m_removeToolBarButton)
			{
                OnRemoveToolBarButtonClick();
			}
			else if (e.Button == m_tbClearData)
			{
				OnClearTrendDataButtonClick();
			}
			else if (e.Button == m_selectByMaskToolBarButton)
			{
                OnSelecteByMaskToolBarButtonClick();
			}
            else if (
                e.Button == m_groupByAttributeToolBarButton ||
                e.Button == m_groupBySettingsGroupToolBarButton ||
                e.Button == m_groupByTagToolBarButton)
			{
                // Returns true only when another grouping button was released. A click on the
                // grouping already active changes nothing, so the view is not rebuilt.
                if (SwitchGroupToggleButton(e.Button))
                {
                    OnGroupButtonClick();
                }
			}
		}

		/// <summary>
		/// The question text is formatted with Environment.NewLine, and the caption is the host's
		/// name.
		/// </summary>
		private void OnClearTrendDataButtonClick()
		{
			// Button2 makes No the default answer for this destructive step.
			if (MessageBox.Show(
				string.Format(Strings.ContinueTrendClearQuestion, Environment.NewLine),
				HostConfiguration.Instance.Name,
				MessageBoxButtons.YesNo,
				MessageBoxIcon.Exclamation,
				MessageBoxDefaultButton.Button2) == DialogResult.No)
				return;

			// Clearing recorded data goes straight to the manager, for the selection of the
			// current view only. It bypasses the builders, so it does not set the dirty flag and
			// ApplyChanges cannot undo it.
			var selectedHistorySources = new List<IHistorySource>(m_currentHistorySourcesControl.SelectedHistorySources.Count);
			// Each selected builder creates a new IHistorySource to pass to the manager. An empty
			// selection still reaches the manager as an empty list.
			foreach (var historySourceBuilder in m_currentHistorySourcesControl.SelectedHistorySources)
				selectedHistorySources.Add(historySourceBuilder.CreateHistorySource());

			m_manager.ClearDataHistorySources(selectedHistorySources);
		}

        /// <summary>
        /// Unlike the remove and mask dialogs' parents, this dialog is shown without an owner, and
        /// it is disposed after the template is read.
        /// </summary>
        private void OnAddToolBarButtonClick()
        {
            using (var dlg = new AddNewPenDialog())
            {
                // Cancel, or a template not handled below, adds nothing.
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    switch (dlg.SelectedTemplate)
                    {
                        case AddNewPenTemplate.ForObject:
                            AddNewHistorySourceBySelectObjectForTrending();
                            break;
                        case AddNewPenTemplate.ForTag:
                            AddNewHistorySourceBySelectTagForTrending();
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// The drop-down menu items skip the template dialog that a plain click on the add button
        /// shows.
        /// </summary>
        private void NewPenForObjectMenuItem_Click(object sender, EventArgs e)
        {
            AddNewHistorySourceBySelectObjectForTrending();
        }

        private void NewPenForTagMenuItem_Click(object sender, EventArgs e)
        {
            AddNewHistorySourceBySelectTagForTrending();
        }

        private void OnRemoveToolBarButtonClick()
        {
            // The dialog starts from the current view's selection. After OK, the dialog's own
            // SelectedHistorySources decides what is removed.
            using (var dlg = new RemoveHistorySourcesDialog(m_currentHistorySourcesControl.SelectedHistorySources, m_manager.HistorySettingsGroups, null))
            {
                // The progress count is taken from the dialog's selection before the dialog is
                // shown.
                using (new LongProcessUI(dlg.SelectedHistorySources.Count, Strings.RemoveTagPens))
                {
                    // Cancel leaves the builders, the views and the dirty flag untouched.
                    if (dlg.ShowDialog() == DialogResult.OK)
                    {
                        foreach (var hsb in dlg.SelectedHistorySources)
                        {
                            // Progress is reported per builder using its AttributeHintPath before
                            // that builder is removed.
                            LongProcessUI.DoStep(hsb.AttributeHintPath, false, true);
                            // Removing a builder only drops it from the shared collection, and the
                            // manager keeps the source until ApplyChanges.
                            m_replication.Builders.Remove(hsb);
                        }
                        // Removal only changes the shared builders, so every view is refreshed and
                        // the page is marked dirty.
                        m_isDirty = true;
                        UpdateHistorySourceLists();
                    }
                }
            }
        }

        private void OnSelecteByMaskToolBarButtonClick()
        {
            using (var dlg = new EnterWildCardDialog(true))
            {
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    using (new AutoWaitCursor())
                    {
                        // The wait cursor covers the mask match, which may take a while on long
                        // lists. Focus then goes back to the current view.
                        m_currentHistorySourcesControl.SelectedTagsByMask(dlg.Mask);
                        ((Control)m_currentHistorySourcesControl).Focus();
                    }
                }
            }
        }

        /// <summary>
        /// For example, with the list view current and two sources selected, pushing the by-tag
        /// button stores those two, hides and clears the list, shows the by-tag view and selects
        /// the same two there.
        /// </summary>
        private void OnGroupButtonClick()
        {
            // The selection is read before ClearSelection so it can be applied again in the view
            // being switched to.
            var selectedTags = m_currentHistorySourcesControl.SelectedHistorySources;

            ((Control)m_currentHistorySourcesControl).Visible = false;
            // The view being hidden is left with no selection.
            m_currentHistorySourcesControl.ClearSelection();

            // The order of checks falls back to the by-tag view when neither of the other two
            // buttons is pushed.
            if (m_groupByAttributeToolBarButton.Pushed)
            {
                m_currentHistorySourcesControl = m_historySourcesListControl;
            }
            else if (m_groupBySettingsGroupToolBarButton.Pushed)
            {
                m_currentHistorySourcesControl = m_historySourcesBySettingsGroupControl;
            }
            else
            {
                m_currentHistorySourcesControl = m_historySourcesByTagControl;
            }

            ((Control)m_currentHistorySourcesControl).Visible = true;
            ((Control)m_currentHistorySourcesControl).Focus();
            // Selecting comes after the view is made visible and focused, so the restored
            // selection lands in the view the user now sees.
            m_currentHistorySourcesControl.Select(selectedTags);
        }

		/// <summary>
		/// Any of the three views may raise this, even a hidden one that is cleared during a
		/// switch.
		/// </summary>
		private void OnSelectedHistorySourcesChanged(object sender, EventArgs e)
		{
			// Uses the sender rather than the current view because all three views raise this
			// event.
			var peekProjectElementControl = (IHistorySourcesControl)sender;
            // Re-evaluated on every selection change, so a read-only manager keeps the button
            // disabled whatever is selected.
            m_removeToolBarButton.Enabled = !m_manager.IsReadOnly;

            // When the manager is read-only, only the remove button is updated, and the clear-data
            // button keeps its state.
            if (m_removeToolBarButton.Enabled)
            {
                // With 0 selected both buttons are disabled. With 1 or more selected both are
                // enabled.
                m_removeToolBarButton.Enabled = peekProjectElementControl.SelectedHistorySources.Count > 0;
                m_tbClearData.Enabled = peekProjectElementControl.SelectedHistorySources.Count > 0;
            }
        }

        /// <summary>
        /// Keeps exactly one grouping button pushed. If the click released the active button, it is
        /// pushed again and false is returned. If the click pushed a new button, the others are
        /// released and true is returned.
        /// </summary>
        bool SwitchGroupToggleButton(ToolBarButton clickedButton)
        {
            // The order of the array does not affect the result. It only lists the buttons that
            // take part in the check.
            var groupButtons = new ToolBarButton[] 
            {
                m_groupByAttributeToolBarButton,
                m_groupBySettingsGroupToolBarButton,
                m_groupByTagToolBarButton
            };

            var result = false;
            // Pushed already shows the state after the click. For example, with the list button
            // active, clicking settings group leaves it pushed. The loop then releases the list
            // button and returns true. Clicking the list button again unpushes it, so the else
            // branch pushes it back and returns false.
            if (clickedButton.Pushed)
            {
                foreach (var button in groupButtons)
                {
                    if (button.Pushed && button != clickedButton)
                    {
                        button.Pushed = false;
                        result = true;
                    }
                }
            }
            else
            {
                clickedButton.Pushed = true;
            }
            return result;
        }

		/// <summary>
		/// Hidden views are refreshed as well, because they show the same builders and would
		/// otherwise be stale after a switch.
		/// </summary>
		private void UpdateHistorySourceLists()
		{
			// All three are refreshed in a fixed order. Only the current view is visible, but each
			// keeps its own display of the shared builders.
			m_historySourcesListControl.UpdateHistorySources();
			m_historySourcesBySettingsGroupControl.UpdateHistorySources(); 
			m_historySourcesByTagControl.UpdateHistorySources();
		}

        /// <summary>
        /// The picker allows one TaggedObject from the project. Its result is cast to
        /// ObjectTreeNode, so the cast depends on the picker returning that node type.
        /// </summary>
        void AddNewHistorySourceBySelectObjectForTrending()
        {
            using (var peekProjectElementForm = new PeekProjectElementForm())
            {
                peekProjectElementForm.IsMultySelect = false;
                peekProjectElementForm.Text = Strings.SelectTaggedObjectForTrending;
                peekProjectElementForm.CurrentPeekStyle = PeekStyle.PeekFromProject;
                peekProjectElementForm.SetTypesToSelect(new[] { typeof(TaggedObject) });
                if (peekProjectElementForm.ShowDialog() == DialogResult.OK)
                {
                    // Single selection limited to TaggedObject gives one node, which is wrapped in
                    // a list for the edit dialog.
                    var peekObject = (ObjectTreeNode)peekProjectElementForm.SelectedItem;
                    var peekObjects = new List<ObjectTreeNode> {peekObject};
                    // The two false arguments are passed as they stand, and the dialog works on
                    // the one-element list.
                    using (var editForm = new EditHistorySourcesForTaggedObjectsDialog(peekObjects, false, false))
                    {
                        if (editForm.ShowDialog() == DialogResult.OK)
                        {
                            // Merges the dialog's results into the shared builders. The manager is
                            // not touched until ApplyChanges.
                            TagHistorySourceBuilder.ApplyChanges(m_replication.Builders, editForm.Tags);
                            m_isDirty = true;
                            UpdateHistorySourceLists();
                        }
                    }
                }
            }
        }

        void AddNewHistorySourceBySelectTagForTrending()
        {
            using (var peekProjectElementForm = new PeekProjectElementForm())
            {
                peekProjectElementForm.IsMultySelect = false;
                peekProjectElementForm.Text = Strings.SelectTagForTrending;
                peekProjectElementForm.CurrentPeekStyle = PeekStyle.PeekFromProject;
                peekProjectElementForm.SetTypesToSelect(new[] { typeof(TagDescriptor) });
                if (peekProjectElementForm.ShowDialog() == DialogResult.OK)
                {
                    // The picker is limited to TagDescriptor, which makes this cast hold for the
                    // selected item.
                    var tag = (TagDescriptor)peekProjectElementForm.SelectedItem;
                    // The builder is made for the tag's name under the owner of the tag's owner,
                    // which is cast to ITaggedObjectTreeNode. The form is created before the using
                    // statement, so disposal covers it only from there.
                    var editForm = new EditHistorySourcesForTagDialog(
                        new TagHistorySourceBuilder(m_manager, (ITaggedObjectTreeNode)((ProjectItemBoundObject)tag).Owner.Owner, tag.Name));
                    using (editForm)
                    {
                        if (editForm.ShowDialog() == DialogResult.OK)
                        {
                            // The dialog returns its entries as wrappers, and only their builder
                            // values are passed on.
                            var builders = new TagHistorySourceBuilder[editForm.Builders.Count];
                            // For example, three entries in the dialog give an array of three
                            // builders, filled in the dialog's order.
                            for (var i = 0; i < builders.Length; i++)
                                builders[i] = editForm.Builders[i].Value;
                            TagHistorySourceBuilder.ApplyChanges(m_replication.Builders, builders);
                            m_isDirty = true;
                            UpdateHistorySourceLists();
                        }
                    }
                }
            }
        }
		/// <summary>
		/// Does the same work as the remove button's OK path, with no dialog and no progress
		/// display. Each given builder is dropped, the page is marked dirty, and all views are
		/// refreshed.
		/// </summary>
		private void RemoveHistorySources(IEnumerable<HistorySourceBuilder> historySourcesToRemove)
		{
			foreach (var hsb in historySourcesToRemove)
				m_replication.Builders.Remove(hsb);
			m_isDirty = true;
			UpdateHistorySourceLists();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// components owns the image list created in InitializeComponent, so disposing it frees
			// those images with the control.
			if (disposing && (components != null))
				components.Dispose();

			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HistorySourcesControl));
            this.m_imageList = new System.Windows.Forms.ImageList(this.components);
            this.m_toolBarPanel = new System.Windows.Forms.Panel();
            this.m_toolBar = new System.Windows.Forms.ToolBar();
            this.m_addToolBarButton = new System.Windows.Forms.ToolBarButton();
            this.m_addMenu = new System.Windows.Forms.ContextMenu();
            this.m_newPenForObjectMenuItem = new System.Windows.Forms.MenuItem();
            this.m_newPenForTagMenuItem = new System.Windows.Forms.MenuItem();
            this.m_removeToolBarButton = new System.Windows.Forms.ToolBarButton();
            this.m_tbClearData = new System.Windows.Forms.ToolBarButton();
            this.m_separator1 = new System.Windows.Forms.ToolBarButton();
            this.m_selectByMaskToolBarButton = new System.Windows.Forms.ToolBarButton();
            this.m_separator2 = new System.Windows.Forms.ToolBarButton();
            this.m_groupByAttributeToolBarButton = new System.Windows.Forms.ToolBarButton();
            this.m_groupBySettingsGroupToolBarButton = new System.Windows.Forms.ToolBarButton();
            this.m_groupByTagToolBarButton = new System.Windows.Forms.ToolBarButton();
            this.m_historySourcesPanel = new System.Windows.Forms.Panel();
            this.m_historySourcesByTagControl = new Ralvatix.ObjectModel.HistoricalService.Design.HistorySourcesByTagControl();
            this.m_historySourcesBySettingsGroupControl = new Ralvatix.ObjectModel.HistoricalService.Design.HistorySourcesBySettingsGroupControl();
            this.m_historySourcesListControl = new Ralvatix.ObjectModel.HistoricalService.Design.HistorySourcesListControl();
            this.m_groupBox = new System.Windows.Forms.GroupBox();
            this.m_toolBarPanel.SuspendLayout();
            this.m_historySourcesPanel.SuspendLayout();
            this.m_groupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_imageList
            // 
            this.m_imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("m_imageList.ImageStream")));
            this.m_imageList.TransparentColor = System.Drawing.Color.Transparent;
            this.m_imageList.Images.SetKeyName(0, "NewItem.ico");
            this.m_imageList.Images.SetKeyName(1, "DeleteItem.ico");
            this.m_imageList.Images.SetKeyName(2, "EditMask.ico");
            this.m_imageList.Images.SetKeyName(3, "PenGroup.ico");
            this.m_imageList.Images.SetKeyName(4, "PropertyGroup.ico");
            this.m_imageList.Images.SetKeyName(5, "TagGroup.ico");
            this.m_imageList.Images.SetKeyName(6, "NewPenForTaggedObject.ico");
            this.m_imageList.Images.SetKeyName(7, "NewPenForTag.ico");
            this.m_imageList.Images.SetKeyName(8, "ClearTrend.ico");
            // 
            // m_toolBarPanel
            // 
            this.m_toolBarPanel.AccessibleDescription = null;
            this.m_toolBarPanel.AccessibleName = null;
            resources.ApplyResources(this.m_toolBarPanel, "m_toolBarPanel");
            this.m_toolBarPanel.BackgroundImage = null;
            this.m_toolBarPanel.Controls.Add(this.m_toolBar);
            this.m_toolBarPanel.Font = null;
            this.m_toolBarPanel.Name = "m_toolBarPanel";
            // 
            // m_toolBar
            // 
            this.m_toolBar.AccessibleDescription = null;
            this.m_toolBar.AccessibleName = null;
            resources.ApplyResources(this.m_toolBar, "m_toolBar");
            this.m_toolBar.BackgroundImage = null;
            this.m_toolBar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
            this.m_addToolBarButton,
            this.m_removeToolBarButton,
            this.m_tbClearData,
            this.m_separator1,
            this.m_selectByMaskToolBarButton,
            this.m_separator2,
            this.m_groupByAttributeToolBarButton,
            this.m_groupBySettingsGroupToolBarButton,
            this.m_groupByTagToolBarButton});
            this.m_toolBar.Divider = false;
            this.m_toolBar.Font = null;
            this.m_toolBar.ImageList = this.m_imageList;
            this.m_toolBar.Name = "m_toolBar";
            this.m_toolBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.ToolBar_ButtonClick);
            // 
            // m_addToolBarButton
            // 
            this.m_addToolBarButton.DropDownMenu = this.m_addMenu;
            resources.ApplyResources(this.m_addToolBarButton, "m_addToolBarButton");
            this.m_addToolBarButton.Name = "m_addToolBarButton";
            this.m_addToolBarButton.Style = System.Windows.Forms.ToolBarButtonStyle.DropDownButton;
            // 
            // m_addMenu
            // 
            this.m_addMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.m_newPenForObjectMenuItem,
            this.m_newPenForTagMenuItem});
            resources.ApplyResources(this.m_addMenu, "m_addMenu");
            // 
            // m_newPenForObjectMenuItem
            // 
            resources.ApplyResources(this.m_newPenForObjectMenuItem, "m_newPenForObjectMenuItem");
            this.m_newPenForObjectMenuItem.Index = 0;
            this.m_newPenForObjectMenuItem.Click += new System.EventHandler(this.NewPenForObjectMenuItem_Click);
            // 
            // m_newPenForTagMenuItem
            // 
            resources.ApplyResources(this.m_newPenForTagMenuItem, "m_newPenForTagMenuItem");
            this.m_newPenForTagMenuItem.Index = 1;
            this.m_newPenForTagMenuItem.Click += new System.EventHandler(this.NewPenForTagMenuItem_Click);
            // 
            // m_removeToolBarButton
            // 
            resources.ApplyResources(this.m_removeToolBarButton, "m_removeToolBarButton");
            this.m_removeToolBarButton.Name = "m_removeToolBarButton";
            // 
            // m_tbClearData
            // 
            resources.ApplyResources(this.m_tbClearData, "m_tbClearData");
            this.m_tbClearData.Name = "m_tbClearData";
            // 
            // m_separator1
            // 
            resources.ApplyResources(this.m_separator1, "m_separator1");
            this.m_separator1.Name = "m_separator1";
            this.m_separator1.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // m_selectByMaskToolBarButton
            // 
            resources.ApplyResources(this.m_selectByMaskToolBarButton, "m_selectByMaskToolBarButton");
            this.m_selectByMaskToolBarButton.Name = "m_selectByMaskToolBarButton";
            // 
            // m_separator2
            // 
            resources.ApplyResources(this.m_separator2, "m_separator2");
            this.m_separator2.Name = "m_separator2";
            this.m_separator2.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // m_groupByAttributeToolBarButton
            // 
            resources.ApplyResources(this.m_groupByAttributeToolBarButton, "m_groupByAttributeToolBarButton");
            this.m_groupByAttributeToolBarButton.Name = "m_groupByAttributeToolBarButton";
            this.m_groupByAttributeToolBarButton.Pushed = true;
            this.m_groupByAttributeToolBarButton.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
            // 
            // m_groupBySettingsGroupToolBarButton
            // 
            resources.ApplyResources(this.m_groupBySettingsGroupToolBarButton, "m_groupBySettingsGroupToolBarButton");
            this.m_groupBySettingsGroupToolBarButton.Name = "m_groupBySettingsGroupToolBarButton";
            this.m_groupBySettingsGroupToolBarButton.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
            // 
            // m_groupByTagToolBarButton
            // 
            resources.ApplyResources(this.m_groupByTagToolBarButton, "m_groupByTagToolBarButton");
            this.m_groupByTagToolBarButton.Name = "m_groupByTagToolBarButton";
            this.m_groupByTagToolBarButton.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
            // 
            // m_historySourcesPanel
            // 
            this.m_historySourcesPanel.AccessibleDescription = null;
            this.m_historySourcesPanel.AccessibleName = null;
            resources.ApplyResources(this.m_historySourcesPanel, "m_historySourcesPanel");
            this.m_historySourcesPanel.BackgroundImage = null;
            this.m_historySourcesPanel.Controls.Add(this.m_historySourcesByTagControl);
            this.m_historySourcesPanel.Controls.Add(this.m_historySourcesBySettingsGroupControl);
            this.m_historySourcesPanel.Controls.Add(this.m_historySourcesListControl);
            this.m_historySourcesPanel.Font = null;
            this.m_historySourcesPanel.Name = "m_historySourcesPanel";
            // 
            // m_historySourcesByTagControl
            // 
            this.m_historySourcesByTagControl.AccessibleDescription = null;
            this.m_historySourcesByTagControl.AccessibleName = null;
            resources.ApplyResources(this.m_historySourcesByTagControl, "m_historySourcesByTagControl");
            this.m_historySourcesByTagControl.BackgroundImage = null;
            this.m_historySourcesByTagControl.Font = null;
            this.m_historySourcesByTagControl.Name = "m_historySourcesByTagControl";
            // 
            // m_historySourcesBySettingsGroupControl
            // 
            this.m_historySourcesBySettingsGroupControl.AccessibleDescription = null;
            this.m_historySourcesBySettingsGroupControl.AccessibleName = null;
            resources.ApplyResources(this.m_historySourcesBySettingsGroupControl, "m_historySourcesBySettingsGroupControl");
            this.m_historySourcesBySettingsGroupControl.BackgroundImage = null;
            this.m_historySourcesBySettingsGroupControl.Font = null;
            this.m_historySourcesBySettingsGroupControl.Name = "m_historySourcesBySettingsGroupControl";
            // 
            // m_historySourcesListControl
            // 
            this.m_historySourcesListControl.AccessibleDescription = null;
            this.m_historySourcesListControl.AccessibleName = null;
            resources.ApplyResources(this.m_historySourcesListControl, "m_historySourcesListControl");
            this.m_historySourcesListControl.BackgroundImage = null;
            this.m_historySourcesListControl.Font = null;
            this.m_historySourcesListControl.Name = "m_historySourcesListControl";
            // 
            // m_groupBox
            // 
            this.m_groupBox.AccessibleDescription = null;
            this.m_groupBox.AccessibleName = null;
            resources.ApplyResources(this.m_groupBox, "m_groupBox");
            this.m_groupBox.BackgroundImage = null;
            this.m_groupBox.Controls.Add(this.m_historySourcesPanel);
            this.m_groupBox.Controls.Add(this.m_toolBarPanel);
            this.m_groupBox.Font = null;
            this.m_groupBox.Name = "m_groupBox";
            this.m_groupBox.TabStop = false;
            // 
            // HistorySourcesControl
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.Controls.Add(this.m_groupBox);
            this.Font = null;
            this.Name = "HistorySourcesControl";
            this.m_toolBarPanel.ResumeLayout(false);
            this.m_historySourcesPanel.ResumeLayout(false);
            this.m_groupBox.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Set once in the constructor. Everything except clearing data reaches it only through
		/// Synchronize in ApplyChanges.
		/// </summary>
		private readonly HistoricalManager m_manager;
        /// <summary>
        /// Holds the editable builders that all three views display and change.
        /// </summary>
        readonly HistorySourceReplication m_replication;
		/// <summary>
		/// Always one of the three view fields. It starts as the list view and changes only in
		/// OnGroupButtonClick.
		/// </summary>
		private IHistorySourcesControl m_currentHistorySourcesControl;
        /// <summary>
        /// Starts false. It becomes true after a successful add or remove and is never reset here.
        /// </summary>
        private bool m_isDirty = false;

        /// <summary>
        /// The container passed to the image list, which Dispose disposes.
        /// </summary>
        IContainer components;

        private ImageList m_imageList;
		private Panel m_toolBarPanel;
		private Panel m_historySourcesPanel;
        private HistorySourcesByTagControl m_historySourcesByTagControl;
		private HistorySourcesBySettingsGroupControl m_historySourcesBySettingsGroupControl;
        private HistorySourcesListControl m_historySourcesListControl;
		private GroupBox m_groupBox;
        private ContextMenu m_addMenu;
        private MenuItem m_newPenForObjectMenuItem;
        private MenuItem m_newPenForTagMenuItem;
		private ToolBar m_toolBar;
		private ToolBarButton m_addToolBarButton;
		private ToolBarButton m_removeToolBarButton;
        private ToolBarButton m_separator1;
        private ToolBarButton m_groupByAttributeToolBarButton;
        private ToolBarButton m_groupBySettingsGroupToolBarButton;
        private ToolBarButton m_groupByTagToolBarButton;
		private ToolBarButton m_selectByMaskToolBarButton;
        private ToolBarButton m_separator2;
        private ToolBarButton m_tbClearData;
	}
}
