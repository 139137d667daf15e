/*
 * Lets the user pick tagged objects, tick tags on each and tick attributes, then turns those ticks
 * into attribute locators. A toolbar pick runs AddObjects, which calls UpdateTags to build one
 * tab, SelectTagsControl and TaggedObjectViewModel per picked tree node, then UpdateAttributes to
 * bind the merged attribute list to the grid. Tag ticks and attribute ticks are tracked apart, in
 * m_isSelectTags and the grid's binding list, and the OK button is enabled only when both hold.
 * While the check-all-tags box is ticked, ticking a tag on one object mirrors it onto tags of the
 * same name on every other object.
 */
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.Trees.Design;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.UIBlocks;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace Ralvatix.ObjectModel.DataSources.Design
{
    internal partial class AddTagsDialog : Form
    {
        /// <summary>
        /// Merged attribute list from all tags of the picked objects; set by UpdateAttributes and
        /// bound to the grid.
        /// </summary>
        AttributeDescriptorViewModel[] m_attributes;
        /// <summary>
        /// Starts as "*" and follows every edit of the mask box; SelectByMask passes it to the
        /// current tab's control.
        /// </summary>
        string m_maskString = "*";
        /// <summary>
        /// Passed to Locator.AdjustContext to choose the picker source and to
        /// AttributeDescriptorLocator.Load for each locator.
        /// </summary>
        public object Context { get; set; }
        /// <summary>
        /// Entry i belongs to tab page i, because UpdateTags adds both together;
        /// HasSelectedTagsElsewhere relies on that order.
        /// </summary>
        readonly List<TaggedObjectViewModel> m_selectedObjects =
            new List<TaggedObjectViewModel>();
        /// <summary>
        /// Set while OnTagSelectionChanged copies ticks, so the PropertyChanged events its own
        /// writes raise return at once.
        /// </summary>
        bool m_isInChangeSelection;
        /// <summary>
        /// True when at least one tag on any tab is ticked; AttributesGridCellValueChanged combines
        /// it with the attribute ticks.
        /// </summary>
        bool m_isSelectTags;

        public AddTagsDialog()
        {
            InitializeComponent();
            SetImageInButtons();
            // Mask mode starts off, so the mask box and the check and uncheck by mask buttons are
            // disabled.
            EnableControls(false);
            m_isSelectTags = false;
        }

        /// <summary>
        /// Yields one locator per ticked tag and ticked attribute that the tag has. For example,
        /// two objects with tag T ticked and attribute A ticked give two locators.
        /// </summary>
        public AttributeDescriptorLocator[] Locators
        {
            get
            {
                List<AttributeDescriptorLocator> attributes =
                    new List<AttributeDescriptorLocator>();
                try
                {
                    foreach (TaggedObjectViewModel taggedObjectViewModel in m_selectedObjects)
                    {
                        foreach (TagDescriptorViewModel tdv in taggedObjectViewModel.Tags)
                        {
                            if (tdv.IsSelected)
                            {
                                foreach (AttributeDescriptorViewModel adv in m_attributes)
                                {
                                    // Tags without the attribute are skipped, so ticked attributes
                                    // only apply where the tag defines them.
                                    if (adv.IsSelected && tdv.Tag.AttributeDescriptors[adv.Name] != null)
                                    {
                                        AttributeDescriptorLocator location = AttributeDescriptorLocator.Load(
                                            tdv.Tag, adv.Name, Context, TagDescriptorLocator.GetPreferredPathType(tdv.Tag as IProjectItemBoundObject, Context));
                                        attributes.Add(location);
                                    }
                                }
                            }
                        }

                    }
                }
                catch (Exception ex)
                {
                    // On any failure the error is shown and the locators gathered before it are
                    // still returned.
                    using (SimpleMessageDialog dialog = new SimpleMessageDialog(ex))
                    {
                        dialog.ShowDialog();
                    }
                }
                return attributes.ToArray();
            }
        }

        void OnMaskTextChanged(object sender, EventArgs e)
        {
            m_maskString = m_maskEdit.Text;
        }

        /// <summary>
        /// Copies a tag's new IsSelected value to every tag of the same name on all picked objects.
        /// </summary>
        void OnTagSelectionChanged(object sender, PropertyChangedEventArgs e)
        {
            // Mirroring is on only while the check-all-tags box is ticked.
            if (!m_checkAllTagsCheckBox.Checked || m_isInChangeSelection)
                return;
            if (e.PropertyName != "IsSelected")
                return;

            m_isInChangeSelection = true;
            try
            {
                TagDescriptorViewModel tagDescriptorViewModel = (TagDescriptorViewModel)sender;
                foreach (TaggedObjectViewModel taggedObjectViewModel in m_selectedObjects)
                {
                    foreach (TagDescriptorViewModel vm in taggedObjectViewModel.Tags)
                    {
                        // Ticking "Temp" on one object ticks "Temp" on the others; tags already in
                        // that state are not written.
                        if (vm.IsSelected != tagDescriptorViewModel.IsSelected &&
                            vm.Name == tagDescriptorViewModel.Name)
                        {
                            vm.IsSelected = tagDescriptorViewModel.IsSelected;
                        }
                    }
                }
            }
            finally
            {
                // Cleared in finally so one failing setter does not leave mirroring switched off.
                m_isInChangeSelection = false;
            }
        }

        void OnCellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            // Ending the edit commits a checkbox click at once, so CellValueChanged re-evaluates
            // OK without waiting for the cell to lose focus.
            m_attributesGrid.EndEdit();
        }

        void OnListCommandsToolBar(object sender, ToolStripItemClickedEventArgs e)
        {
            // Any pending edit in the current tab is committed before a command reads or changes
            // its ticks.
            SelectTagsControl selectTagsControl = GetSelectTagsControl();
            if (selectTagsControl != null)
            {
                selectTagsControl.EndEdit();
            }

            if (e.ClickedItem == m_selectObjBtn)
            {
                AddObjects();
            }
            else if (e.ClickedItem == m_selectByMaskButton)
            {
                // Mask mode turns on only when the button reads as pressed and the mask box is
                // still disabled; any other click turns it off.
                EnableControls(m_selectByMaskButton.Pressed && !m_maskEdit.Enabled);
                m_tabControl.Focus();
            }
            else if (e.ClickedItem == m_checkByMaskButton)
            {
                SelectByMask(true);
            }
            else if (e.ClickedItem == m_uncheckByMaskButton)
            {
                SelectByMask(false);
            }
            else if (e.ClickedItem == m_checkAllButton)
            {
                SetAllTagsStatus(true);
            }
            else if (e.ClickedItem == m_uncheckAllButton)
            {
                SetAllTagsStatus(false);
            }

            // New picks and the bulk commands change the ticks without a tag grid event.
            m_isSelectTags = HasSelectedTagsElsewhere(null);
            // The event arguments are not read, so the OK state can be recomputed by passing null.
            AttributesGridCellValueChanged(m_attributesGrid, null);
        }

        void SelectTagsControlSelectionChanging(object sender, CountEventArgs e)
        {
            // A count of one or more from the sending tab, or a ticked tag on any other tab, means
            // tags are still selected.
            if (e.Count >= 1 || HasSelectedTagsElsewhere(sender))
            {
                m_isSelectTags = true;
                AttributesGridCellValueChanged(m_attributesGrid, null);
            }
            else
            {
                m_isSelectTags = false;
                // With no tags selected, OK is disabled at once. Otherwise the attribute ticks in
                // the grid are checked again.
                m_OKButton.Enabled = false;
            }
        }

        /// <summary>
        /// Looks for a ticked tag on every tab except the one whose first control is sender; with a
        /// null sender no tab is skipped.
        /// </summary>
        bool HasSelectedTagsElsewhere(object sender)
        {
            for (int i = 0; i < m_selectedObjects.Count; i++)
            {
                if (m_tabControl.TabPages[i].Controls[0] == sender)
                    continue;
                foreach (TagDescriptorViewModel tdv in m_selectedObjects[i].Tags)
                {
                    if (tdv.IsSelected)
                        return true;
                }
            }
            return false;
        }

        void AttributesGridCellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // OK needs at least one ticked attribute in the bound list and m_isSelectTags; the
            // arguments are ignored.
            bool isSelectAttr = false;
            foreach (var item in m_attributeDescriptorViewModelBindingSource.List)
            {
                AttributeDescriptorViewModel current = (AttributeDescriptorViewModel)item;
                if (current.IsSelected)
                {
                    isSelectAttr = true;
                    break;
                }
            }

            if (isSelectAttr && m_isSelectTags)
                m_OKButton.Enabled = true;
            else
                m_OKButton.Enabled = false;
        }

        SelectTagsControl GetSelectTagsControl()
        {
            TabPage selected = m_tabControl.SelectedTab;
            // Returns null when no tab is selected, and also when the tab's first control is not a
            // SelectTagsControl.
            if (selected != null && selected.Controls[0] != null)
            {
                return selected.Controls[0] as SelectTagsControl;
            }
            return null;
        }

        /// <summary>
        /// One switch for mask mode: the mask box, the pressed look of its button and the two
        /// by-mask commands.
        /// </summary>
        void EnableControls(bool enable)
        {
            m_maskEdit.Enabled = enable;
            m_selectByMaskButton.Checked = enable;
            m_checkByMaskButton.Enabled = enable;
            m_uncheckByMaskButton.Enabled = enable;
        }

        void SetImageInButtons()
        {
            // Indices follow the key order set in InitializeComponent: edit mask, check and
            // uncheck by mask, check and uncheck all, tagged object.
            m_selectByMaskButton.Image = m_commandsToolBarImageList.Images[0];
            m_checkByMaskButton.Image = m_commandsToolBarImageList.Images[1];
            m_uncheckByMaskButton.Image = m_commandsToolBarImageList.Images[2];
            m_checkAllButton.Image = m_commandsToolBarImageList.Images[3];
            m_uncheckAllButton.Image = m_commandsToolBarImageList.Images[4];
            m_selectObjBtn.Image = m_commandsToolBarImageList.Images[5];
        }

        void AddObjects()
        {
            // The picker peeks from the library when the context resolves to a tagged object
            // library node, and from the project otherwise.
            ObjectTreeNode rootNode = (ObjectTreeNode)Locator.AdjustContext(typeof(ObjectTreeNode), Context, false);
            using (PeekProjectElementForm dialog = new PeekProjectElementForm()
            {
                Text = Resources.Strings.SelectTaggedObjects,
                TypeToSelect = typeof(TaggedObject),
                CurrentPeekStyle = rootNode is TaggedObjectLibraryTreeNode ? PeekStyle.PeekFromLibrary : PeekStyle.PeekFromProject,
                IsMultySelect = true
            })
            {
                // Tabs and attributes are rebuilt only on OK; cancelling keeps the current picks.
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    UpdateTags(dialog.GetSelectedItems());

                    // refresh attributes
                    UpdateAttributes();
                }
            }
        }

        void SetAllTagsStatus(bool status)
        {
            // Acts only on the selected tab, under a wait cursor, then gives focus back to that
            // tab's control.
            SelectTagsControl selected = GetSelectTagsControl();
            if (selected != null)
            {
                using (new AutoWaitCursor())
                {
                    selected.SetAllTagsStatus(status);
                }
                selected.SetFocus();
            }
        }

        void SelectByMask(bool status)
        {
            SelectTagsControl selected = GetSelectTagsControl();
            if (selected != null)
            {
                using (new AutoWaitCursor())
                {
                    // With mask mode off this returns inside the using, so the cursor is restored
                    // and nothing is ticked or focused.
                    if (!m_maskEdit.Enabled && !m_selectByMaskButton.Checked)
                        return;
                    selected.SetByMaskTagsStatus(status, m_maskString);
                }
                selected.SetFocus();
            }
        }

        /// <summary>
        /// Replaces all tabs and view models with the new picks, so earlier ticks are lost.
        /// </summary>
        void UpdateTags(object[] selectedTags)
        {
            // unsubscribe events
            foreach (TaggedObjectViewModel taggedObjectViewModel in m_selectedObjects)
            {
                foreach (TagDescriptorViewModel tdv in taggedObjectViewModel.Tags)
                {
                    // Old view models are unhooked first, so discarded tags can no longer trigger
                    // mirroring.
                    tdv.PropertyChanged -= OnTagSelectionChanged;
                }
            }
            m_selectedObjects.Clear();
            //clear old data   
            List<TabPage> oldPages = new List<TabPage>();
            // Pages are copied out before Clear, so each can still be unhooked from its control
            // and disposed.
            foreach (TabPage page in m_tabControl.TabPages)
                oldPages.Add(page);
            m_tabControl.TabPages.Clear();
            foreach (TabPage page in oldPages)
            {
                ((SelectTagsControl)page.Controls[0]).SelectionChanging -= SelectTagsControlSelectionChanging;
                page.Dispose();
            }
            //add new tags and tabs
            foreach (object obj in selectedTags)
            {
                // Picked items that are not ITreeNode get no tab, so there may be fewer tabs than
                // picks.
                ITreeNode node = obj as ITreeNode;
                if (node != null)
                {
                    TaggedObjectViewModel tovm = new TaggedObjectViewModel(node);
                    TabPage taggedObjectTabPage = new TabPage(tovm.Name);
                    SelectTagsControl selectTagsControl = new SelectTagsControl(tovm);
                    selectTagsControl.SelectionChanging += SelectTagsControlSelectionChanging;
                    taggedObjectTabPage.Controls.Add(selectTagsControl);
                    m_tabControl.TabPages.Add(taggedObjectTabPage);
                    m_selectedObjects.Add(tovm);
                }
            }
            // subscribe events
            foreach (TaggedObjectViewModel taggedObjectViewModel in m_selectedObjects)
            {
                // Hooks are added only after every object is built, so mirroring sees the full new
                // set.
                foreach (TagDescriptorViewModel tdv in taggedObjectViewModel.Tags)
                {
                    tdv.PropertyChanged += OnTagSelectionChanged;
                }
            }
        }

        void UpdateAttributes()
        {
            // Writing dic[advm] replaces rather than throws on a repeated key, so view models
            // equal under their own equality collapse to one entry.
            Dictionary<AttributeDescriptorViewModel, AttributeDescriptorViewModel> dic =
                new Dictionary<AttributeDescriptorViewModel, AttributeDescriptorViewModel>();
            foreach (TaggedObjectViewModel taggedObjectViewModel in m_selectedObjects)
            {
                foreach (TagDescriptorViewModel tdv in taggedObjectViewModel.Tags)
                {
                    foreach (AttributeManaging.AttributeDescriptor item in tdv.Tag.AttributeDescriptors)
                    {
                        AttributeDescriptorViewModel advm = new AttributeDescriptorViewModel(item.Name,
                            item.ValueType);
                        dic[advm] = advm;
                    }
                }
            }
            m_attributes = new AttributeDescriptorViewModel[dic.Count];
            dic.Values.CopyTo(m_attributes, 0);
            // Rebinding replaces the grid rows, so attribute ticks come from the new view models.
            m_attributeDescriptorViewModelBindingSource.DataSource = m_attributes;
        }
    }
}
