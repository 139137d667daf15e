/*
 * Edits an ordered group of tag-descriptor locators in a grid bound through m_locatorBindingSource
 * to m_locators, a list of LocatorAdapter wrappers. Assigning TagGroup rebuilds that list with the
 * current Context, so Context should be set first, and reading TagGroup unwraps the adapters in
 * row order. The toolbar adds tags picked in PeekProjectElementForm, deletes selected rows and
 * moves the selected row, while the locator button cell replaces one row's locator. Each list
 * change refreshes the buttons and raises DataChanged.
 */
using System;

namespace Ralvatix.ObjectModel.DataSources {
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Windows.Forms;
  using Ralvatix.ObjectModel.Binding;
  using Ralvatix.ObjectModel.Resources;
  using Ralvatix.ObjectModel.TagManaging;
  using Ralvatix.ObjectModel.Trees;
  using Ralvatix.ObjectModel.Trees.Design;
  using Ralvatix.Tools.Binding;

  internal partial class TagGroupDataSourceControl : UserControl {
    #region member data

    private BindingList<LocatorAdapter> m_locators;

    #endregion

    #region ctor

    public TagGroupDataSourceControl() {
      InitializeComponent();
    }

    #endregion

    #region properties

    public object Context {
      get; set;
    }

    public TagDescriptorLocator[] TagGroup {
      get {
        // Copies the adapters in row order and casts each Locator to TagDescriptorLocator, so the
        // grid's row order is the order of the returned group.
        var buffer = new TagDescriptorLocator[m_locators.Count];
        for (var i = 0; i < buffer.Length; ++i)
          buffer[i] = (TagDescriptorLocator)m_locators[i].Locator;
        return buffer;
      }
      set {
        // A fresh list replaces the old one, and rebinding the source at the end makes the grid
        // show it; a null value yields an empty group.
        m_locators = new BindingList<LocatorAdapter>();
        if (value != null) {
          foreach (var locator in value)
            m_locators.Add(new LocatorAdapter(Context, locator));
        }

        m_locatorBindingSource.DataSource = m_locators;
      }
    }

    public bool Verify(bool isShowUI) {
      return true;
    }

    #endregion

    #region events

    /// <summary>
    /// Raised from OnListChanged, once for each ListChanged the binding source reports.
    /// </summary>
    public event EventHandler DataChanged;

    #endregion

    #region event handlers

    private void OnAddingNew(object sender, AddingNewEventArgs e) {
      e.NewObject = new LocatorAdapter(Context);
    }

    private void OnCellContentClick(object sender, DataGridViewCellEventArgs e) {
      if (e.RowIndex < 0 || e.ColumnIndex < 0)
        return;

      var column = m_dataGridView.Columns[e.ColumnIndex];
      if (column == m_locatorColumn) {
        var value = m_locators[e.RowIndex];
        // The tree node behind Context decides where the picker looks: a library node picks from
        // the library, anything else from the project.
        var node = (ObjectTreeNode)Locator.AdjustContext(typeof(ObjectTreeNode), Context, false);

        using (var frm = new PeekProjectElementForm { Text = Strings.SelectTagDescriptor, TypeToSelect = typeof(TagDescriptor),
          CurrentPeekStyle = node is TaggedObjectLibraryTreeNode ? PeekStyle.PeekFromLibrary : PeekStyle.PeekFromProject,
          IsMultySelect = false, SelectedItem = value.Locator != null ? value.Locator.Find(Context) : null }) {

          if (frm.ShowDialog() == DialogResult.OK) {
            var selectedTag = (TagDescriptor)frm.SelectedItem;
            var locator = TagDescriptorLocator.Load(selectedTag, Context, TagDescriptorLocator.GetPreferredPathType(selectedTag, Context));
            m_locators[e.RowIndex].Locator = locator;
            m_dataGridView.NotifyCurrentCellDirty(true);
          }
        }
      }
    }

    private void OnListChanged(object sender, ListChangedEventArgs e) {
      UpdateUI();
      DataChanged?.Invoke(this, EventArgs.Empty);
    }

    private void OnToolbarButtonClick(object sender, ToolBarButtonClickEventArgs e) {
      if (e.Button == m_addButton)
        AddTag();
      else if (e.Button == m_deleteButton)
        DeleteTag();
      else if (e.Button == m_upButton)
        UpTag();
      else if (e.Button == m_downButton)
        DownTag();
    }

    private void OnSelectionChanged(object sender, EventArgs e) {
      UpdateUI();
    }

    #endregion

    #region utility methods

    private void AddTag() {
      var node = (ObjectTreeNode)Locator.AdjustContext(typeof(ObjectTreeNode), Context, false);
      using (var frm = new PeekProjectElementForm { Text = Strings.SelectTagDescriptor, TypeToSelect = typeof(TagDescriptor),
        CurrentPeekStyle = node is TaggedObjectLibraryTreeNode ? PeekStyle.PeekFromLibrary : PeekStyle.PeekFromProject}) {

        if (frm.ShowDialog() == DialogResult.OK) {
          // Each item GetSelectedItems returns becomes a new adapter appended in that order, and
          // each append raises its own ListChanged.
          foreach (TagDescriptor item in frm.GetSelectedItems()) {
            var locator = TagDescriptorLocator.Load(item, Context, TagDescriptorLocator.GetPreferredPathType(item, Context));
            m_locators.Add(new LocatorAdapter(Context, locator));
          }
        }
      }
    }

    private void DeleteTag() {
      // Selected adapters are gathered first because removing them while enumerating Rows would
      // change the collection being walked.
      var selection = new List<LocatorAdapter>();
      foreach (DataGridViewRow row in m_dataGridView.Rows) {
        if (row.Selected)
          selection.Add((LocatorAdapter)row.DataBoundItem);
      }

      var lst = m_locatorBindingSource.DataSource as BindingList<LocatorAdapter>;
      if (lst != null) {
        foreach (var locatorAdapter in selection)
          lst.Remove(locatorAdapter);
      }
    }

    private void UpTag() {
      // Nothing happens without a selection or when the first selected row is already at the top;
      // only that first selected row moves.
      if (m_dataGridView.SelectedRows.Count == 0 || m_dataGridView.SelectedRows[0].Index == 0)
        return;

      var lst = (BindingList<LocatorAdapter>)m_locatorBindingSource.DataSource;
      // Swaps the row with the one above by two indexer assignments, then reselects one row up;
      // with row 3 selected, items 2 and 3 trade places and row 2 ends selected.
      var item = lst[m_dataGridView.SelectedRows[0].Index - 1];
      lst[m_dataGridView.SelectedRows[0].Index - 1] = lst[m_dataGridView.SelectedRows[0].Index];
      lst[m_dataGridView.SelectedRows[0].Index] = item;

      var focus = m_dataGridView.SelectedRows[0].Index;
      m_dataGridView.ClearSelection();
      m_dataGridView.Rows[focus - 1].Selected = true;
    }

    private void DownTag() {
      // Mirror of UpTag: stops at the last row, otherwise swaps with the row below and moves the
      // selection down one.
      if (m_dataGridView.SelectedRows.Count == 0 || m_dataGridView.SelectedRows[0].Index == m_dataGridView.Rows.Count - 1)
        return;

      var lst = (BindingList<LocatorAdapter>)m_locatorBindingSource.DataSource;
      var item = lst[m_dataGridView.SelectedRows[0].Index + 1];
      lst[m_dataGridView.SelectedRows[0].Index + 1] = lst[m_dataGridView.SelectedRows[0].Index];
      lst[m_dataGridView.SelectedRows[0].Index] = item;

      var focus = m_dataGridView.SelectedRows[0].Index;
      m_dataGridView.ClearSelection();
      m_dataGridView.Rows[focus + 1].Selected = true;
    }

    private void UpdateUI() {
      // Delete needs any selection; up and down look only at the first selected row, so with row 0
      // of 3 selected, up is off and down is on.
      m_deleteButton.Enabled = m_dataGridView.SelectedRows.Count != 0;
      if (m_dataGridView.SelectedRows.Count != 0) {
        m_upButton.Enabled = m_dataGridView.SelectedRows[0].Index != 0;
        m_downButton.Enabled = m_dataGridView.SelectedRows[0].Index != m_dataGridView.Rows.Count - 1;
      } else {
        m_upButton.Enabled = m_downButton.Enabled = false;
      }
    }

    #endregion
  }
}
