/*
 * Lets a user browse a tree of tag containers read from a database, page through the tags of the
 * selected container in a virtual list, and build a list of checked tags shown in a virtual grid.
 * RefreshBranches builds the tree, and selecting a node runs RefreshTags, which counts the
 * matching tags and loads the first portion. Scrolling then asks LoadMoreData for further
 * portions. Callers seed the checked list with SetSelectedWideTrackTags, which verifies the tags
 * against the database first, and read the list back with GetSelectedWideTrackTags. After any
 * change to the checked list, UpdateSelectedTagsDataGridView must run so the grid row count
 * matches it.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using Ralvatix.Clients.OPCClient;
using Ralvatix.IntegrationLibrary.ObjectModel.WideTrackConnector.Resources;
using Ralvatix.IntegrationLibrary.ObjectModel.WideTrackConnector.TagManaging;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.Tools.Utilities;
using DataBase.Tools.WT.MSSQL;
using System;
using System.Drawing;
using System.ComponentModel;
using System.Data.SqlClient;

namespace Ralvatix.IntegrationLibrary.ObjectModel.WideTrackConnector.Design
{
	/// <summary>
	/// A user control with three panes: the branch tree, the paged tag list and the checked-tags
	/// grid. Most commands need a selected tree node, because GetSelectedWTTagsContainer reads the
	/// node's Tag without a null check.
	/// </summary>
	internal class SelectWTTagsControl : UserControl
	{
		/// <summary>
		/// The number of tags fetched per paging request while the virtual list scrolls.
		/// </summary>
		private const int CachePortionSize = 500;

		/// <summary>
		/// Every database read in the control goes through this one instance, starting with
		/// GetRootContainer in RefreshBranches.
		/// </summary>
		private readonly WTTagsContainersManager _wtTagsContainersManager = new WTTagsContainersManager();

		/// <summary>
		/// The tags the user has checked across all branches. These entries are the same objects
		/// held in the branch caches, so setting Checked on one also updates the tag list view.
		/// </summary>
		private readonly List<CheckableWTTag> _checkedTags = new List<CheckableWTTag>();

		/// <summary>
		/// One paged cache per container id, keyed by list index.
		/// </summary>
		private readonly Dictionary<int, TagsCache> _commonTagsCache = new Dictionary<int, TagsCache>();

		/// <summary>
		/// Starts as a single wildcard. RefreshTags overwrites it with the normalized text of the
		/// mask box. It only takes effect while the mask toggle is checked.
		/// </summary>
		private string _mask = "*";

		/// <summary>
		/// False means the next header click sorts ascending. Each click flips it.
		/// </summary>
		private bool _isCheckedTagsAscendingOrdered;

		/// <summary>
		/// The total number of matching tags for the selected branch and filter, taken from the
		/// last RefreshTags.
		/// </summary>
		private int _tagsCount;

		private IContainer components;

		private GroupBox mainGroupBox;

		private SplitContainer _mainSplitContainer;

		private SplitContainer _treeAndListSplitContainer;

		private TreeView _branchesTreeView;

		private Panel _sourcesCommandsPanel;

		private ToolStrip _branchesCommandsToolStrip;

		private ToolStripSeparator _separator1;

		private Label _sourcesLabel;

		private ListView _tagsListView;

		private ColumnHeader _nameColumnHeader;

		private ColumnHeader _fullNameColumnHeader;

		private Panel _tagsCommandsPanel;

		private ToolStrip _tagsCommandsToolStrip;

		private ToolStripButton _selectAllTagsToolStripButton;

		private ToolStripTextBox _maskToolStripTextBox;

		private ToolStripButton _selectByMaskToolStripButton;

		private ToolStripButton _refreshTagsToolStripButton;

		private ToolStripSeparator toolStripSeparator1;

		private ToolStripButton _checkSelectedTagsToolStripButton;

		private ToolStripButton _uncheckSelectedTagsToolStripButton;

		private ToolStripSeparator toolStripSeparator2;

		private ToolStripButton _checkAllTagsToolStripButton;

		private ToolStripButton _uncheckAllTagsToolStripButton;

		private ProgressBar _updateProgressBar;

		private Label _tagsToSelectLabel;

		private DataGridView _checkedTagsDataGridView;

		private Panel _checkedTagsCommandsPanel;

		private ToolStrip _checkedTagsCommandsToolStrip;

		private ToolStripSeparator m_separator5;

		private ToolStripSeparator m_separator6;

		private ToolStripSeparator m_separator4;

		private Label _checkedTagsLabel;

		private ToolStripButton _selectByMaskCheckedTagsButton;

		private ToolStripButton _selectAllCheckedTagsButton;

		private ToolStripButton _removeSelectedCheckedTagsButton;

		private ToolStripButton _removeAllCheckedTagsButton;

		private ToolStripButton _verifyCheckedTagsButton;

		private DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;

		private DataGridViewComboBoxColumn dataGridViewComboBoxColumn1;

		private ToolStripButton _refreshBranchesToolStripButton;

		private ToolStripSeparator toolStripSeparator3;

		private ToolStripButton _showSubBranchesChildItemsToolStripButton;

		private ToolStripSeparator toolStripSeparator4;

		private ToolStripSeparator toolStripSeparator6;

		private ImageList _tagStateImageList;

		private DataGridViewTextBoxColumn _checkedTagNameColumn;

		private DataGridViewTextBoxColumn _checkedTagTypeColumn;

		private ToolStripTextBox _checkedTagsMaskTextBox;

		public event EventHandler OnInitialRefreshCompletedWithError;

		/// <summary>
		/// The icons are set after InitializeComponent, because the buttons they go on must already
		/// exist.
		/// </summary>
		public SelectWTTagsControl()
		{
			this.InitializeComponent();
			this.LoadImages();
		}

		/// <summary>
		/// With useCachePortion true, this fetches the next portion after what is cached. For
		/// example, with 500 cached it asks for 500 rows starting at 500. With false, it clears the
		/// cache and fetches every matching tag in one call. Both paths honor the mask toggle and
		/// the sub-branch toggle.
		/// </summary>
		private void LoadMoreData(bool useCachePortion)
		{
			using (new AutoWaitCursor())
			{
				WTTagsContainer selectedWTTagsContainer = this.GetSelectedWTTagsContainer();
				TagsCache tagsCache = this._commonTagsCache[selectedWTTagsContainer.Id];
                // A slot left null by FillTreeView is replaced here by a new cache. That new cache
                // is stored back below.
                TagsCache tagsCache2 = ((tagsCache == null) ? new TagsCache() : tagsCache);
				int startIndex = 0;
				List<KeyValuePair<WTTag, string>> list;
				if (useCachePortion)
				{
					startIndex = tagsCache2.Count;
					// The paged query starts at the current cache count, so repeated calls append
					// to the cache and never overlap.
					list = (this._selectByMaskToolStripButton.Checked ? this._wtTagsContainersManager.GetTagsByMaskBySequenceIndex(this._mask, selectedWTTagsContainer, this._showSubBranchesChildItemsToolStripButton.Checked, startIndex, CachePortionSize) : this._wtTagsContainersManager.GetTagsBySequenceIndex(selectedWTTagsContainer, this._showSubBranchesChildItemsToolStripButton.Checked, startIndex, CachePortionSize));
				}
				else
				{
					tagsCache2.Clear();
					// The full query is used by SelectAll, CheckAll and UncheckAll, which need
					// every row in the cache before they walk the list.
					list = (this._selectByMaskToolStripButton.Checked ? this._wtTagsContainersManager.GetTagsByMask(this._mask, selectedWTTagsContainer, this._showSubBranchesChildItemsToolStripButton.Checked) : this._wtTagsContainersManager.GetTags(selectedWTTagsContainer, this._showSubBranchesChildItemsToolStripButton.Checked));
				}
				for (int i = 0; i < list.Count; i++)
				{
					WTTag key = list[i].Key;
					string value = list[i].Value;
                    // The full name is the paired string, a dot, then the tag name. This is the
                    // same form used by SetSelectedWTTagsAfterVerifyTags and by the mask filter on
                    // the checked grid.
                    string fullName = string.Format("{0}.{1}", value, key.Name);
                    // A tag loaded from the database shows as checked only if the checked list
                    // holds the same id under the same full name. Tags are matched on both because
                    // one tag can appear under more than one full name.
                    bool tagIsChecked = this._checkedTags.Any((CheckableWTTag checkedTag) => checkedTag.Tag.Id == key.Id && checkedTag.FullName == fullName);
					// Keys run on from startIndex, so the cache always holds indices 0..Count-1
					// with no gaps, matching VirtualListSize set below. For example, with 500
					// cached, the next portion fills keys 500..999.
					tagsCache2.Add(startIndex + i, new CheckableWTTag(key, fullName, tagIsChecked));
				}
				// Storing the cache back keeps a cache created above for a null slot. For an
				// existing cache, it puts back the same instance.
				this._commonTagsCache[selectedWTTagsContainer.Id] = tagsCache2;
				// The list may only show as many rows as the cache holds, because
				// RetrieveVirtualItem reads the cache by index.
				this._tagsListView.VirtualListSize = tagsCache2.Count;
			}
		}

		/// <summary>
		/// Passed to GetRootContainer by RefreshBranches. It must be set before the control loads
		/// or before SetSelectedWideTrackTags is called.
		/// </summary>
		public string ConnectionString { get; set; }

		/// <summary>
		/// Replaces the whole checked list. An empty list skips the database entirely and only
		/// clears the grid. Descriptors that share a WideTrackId are verified once, by the first.
		/// </summary>
		public void SetSelectedWideTrackTags(List<WideTrackTagDescriptor> selectedTags, out bool hasErrors)
		{
			Constraints.CheckNotNull(selectedTags, "items");
			// The old checked list is dropped before anything else, so the new list is only what
			// this call rebuilds.
			this._checkedTags.Clear();
			hasErrors = false;
			if (selectedTags.Count != 0)
			{
				// The tree must be loaded first, because verification and the later lookups go
				// through the same manager the tree was filled from.
				this.RefreshBranches();
				// Builds one entry per distinct id. For example, descriptors with ids 7, 7 and 9
				// give two entries, 7 and 9, each with the name of the first descriptor that has
				// that id.
				Dictionary<int, string> tagsCollection = selectedTags.GroupBy((WideTrackTagDescriptor wideTrackTagDescriptor) => wideTrackTagDescriptor.WideTrackId).ToDictionary((IGrouping<int, WideTrackTagDescriptor> group) => group.Key, (IGrouping<int, WideTrackTagDescriptor> group) => group.First().WideTrackName);
				// Passing false suppresses the success message box, so a clean verification stays
				// silent. An errors dialog can still appear.
				Tuple<List<WTTagError>, DialogResult> verifyTags = this.VerifyTags(tagsCollection, false);
				this.SetSelectedWTTagsAfterVerifyTags(selectedTags, verifyTags, out hasErrors);
			}
			this.UpdateSelectedTagsDataGridView();
		}

		/// <summary>
		/// Builds one TagInfo per checked entry, in the current order of _checkedTags. It copies
		/// each tag's attribute fields into new TagAttributeInfo objects.
		/// </summary>
		public TagInfo[] GetSelectedWideTrackTags()
		{
			TagInfo[] array = new TagInfo[this._checkedTags.Count];
			for (int i = 0; i < this._checkedTags.Count; i++)
			{
				WTTag tag = this._checkedTags[i].Tag;
				TagInfo tagInfo = new TagInfo(tag.Id, tag.Name, this._checkedTags[i].FullName, tag.Type, tag.Attributes.Select((WTTagAttribute attribute) => new TagAttributeInfo(attribute.Id, attribute.Name, attribute.Type, attribute.IsValue)).ToArray());
				array[i] = tagInfo;
			}
			return array;
		}

		/// <summary>
		/// Each icon is looked up by file name through LR. The refresh and select-all icons are
		/// each used on two buttons.
		/// </summary>
		private void LoadImages()
		{
			this._refreshBranchesToolStripButton.Image = LR.GetIcon("Refreshing.ico").ToBitmap();
			this._showSubBranchesChildItemsToolStripButton.Image = LR.GetIcon("ShowAsGroup.ico").ToBitmap();
			this._selectAllTagsToolStripButton.Image = LR.GetIcon("SelectAllRows.ico").ToBitmap();
			this._selectByMaskToolStripButton.Image = LR.GetIcon("EditMask.ico").ToBitmap();
			this._refreshTagsToolStripButton.Image = LR.GetIcon("Refreshing.ico").ToBitmap();
			this._checkSelectedTagsToolStripButton.Image = LR.GetIcon("CheckOne.ico").ToBitmap();
			this._uncheckSelectedTagsToolStripButton.Image = LR.GetIcon("UnCheck.ico").ToBitmap();
			this._checkAllTagsToolStripButton.Image = LR.GetIcon("CheckAll.ico").ToBitmap();
			this._uncheckAllTagsToolStripButton.Image = LR.GetIcon("UnCheckAll.ico").ToBitmap();
			this._selectByMaskCheckedTagsButton.Image = LR.GetIcon("CheckByMask.ico").ToBitmap();
			this._selectAllCheckedTagsButton.Image = LR.GetIcon("SelectAllRows.ico").ToBitmap();
			this._removeSelectedCheckedTagsButton.Image = LR.GetIcon("DeleteItem.ico").ToBitmap();
			this._removeAllCheckedTagsButton.Image = LR.GetIcon("Remove.ico").ToBitmap();
			this._verifyCheckedTagsButton.Image = LR.GetIcon("check.ico").ToBitmap();
		}

		/// <summary>
		/// The steps run in order: normalize the mask, count the matching tags, show the count,
		/// clear the branch cache, zero the list size, then load the first portion. Only a
		/// SqlException is caught, and it is only logged. Any other exception leaves this method.
		/// </summary>
		private void RefreshTags()
		{
			try
			{
				using (new AutoWaitCursor())
				{
					WTTagsContainer selectedWTTagsContainer = this.GetSelectedWTTagsContainer();
					// The mask is normalized and stored even when the mask toggle is off, so a
					// later toggle finds it ready.
					this._mask = this.GetFormattedMask(this._maskToolStripTextBox.Text);
                    // This count drives CheckIfNeedToLoadData and must be computed with the same
                    // mask and sub-branch setting as the rows that are fetched.
                    int tagsCount = this._selectByMaskToolStripButton.Checked ? this._wtTagsContainersManager.GetTagsByMaskCount(this._mask, selectedWTTagsContainer, this._showSubBranchesChildItemsToolStripButton.Checked) : this._wtTagsContainersManager.GetTagsCount(selectedWTTagsContainer, this._showSubBranchesChildItemsToolStripButton.Checked);
                    this._tagsCount = tagsCount;
					this._tagsToSelectLabel.Text = $"{Strings.TagsToSelect}:{tagsCount}";
					this.GetLocalCache().Clear();
					// Zero the virtual size before loading, so the list never asks for an index
					// that was just cleared from the cache.
					this._tagsListView.VirtualListSize = 0;
					// With the cache just emptied, the paged load starts at index 0 and fetches at
					// most CachePortionSize rows.
					this.LoadMoreData(useCachePortion: true);
				}
			}
            catch (SqlException ex)
			{
				// The error is only logged. The list stays empty and the count label may already
				// show the new total.
				Exception x = new Exception($"{Strings.UnableToConnectToDb}.", ex);
				Log.TraceError(WideTrackClientLog.Trace, x);
			}
		}

		/// <summary>
		/// Rebuilds _checkedTags from stored descriptors after a verification. hasErrors is true
		/// only on the Ignore and Cancel path.
		/// </summary>
		private void SetSelectedWTTagsAfterVerifyTags(List<WideTrackTagDescriptor> selectedTags, Tuple<List<WTTagError>, DialogResult> verifyTagsResult, out bool hasErrors)
		{
			List<int> tagIdCollection = selectedTags.Select((WideTrackTagDescriptor tag) => tag.WideTrackId).ToList();
			List<KeyValuePair<int, string>> containerPathIds;
			// Reads the tags for all requested ids. containerPathIds pairs each tag id with the
			// path of its container.
			List<WTTag> collection = this._wtTagsContainersManager.GetWTTags(tagIdCollection, out containerPathIds);
			// If the errors dialog was ignored or cancelled, every stored tag is kept as given.
			// Its stored id, name and type overwrite the values read from the database, and the
			// caller is told there were errors. A tag no longer in the database has no attributes.
			if (verifyTagsResult.Item2 == DialogResult.Ignore || verifyTagsResult.Item2 == DialogResult.Cancel)
			{
				foreach (WideTrackTagDescriptor selectedTag2 in selectedTags)
				{
					WTTag wTTag = collection.Find((WTTag t) => t.Id == selectedTag2.WideTrackId);
					wTTag.Id = selectedTag2.WideTrackId;
					wTTag.Name = selectedTag2.WideTrackName;
					wTTag.Type = selectedTag2.WideTrackType;
					wTTag.Attributes = wTTag.Attributes ?? new List<WTTagAttribute>();
					// On this path, the full name is taken as stored, not rebuilt from the
					// database.
					this._checkedTags.Add(new CheckableWTTag(wTTag, selectedTag2.WideTrackFullName, @checked: true));
				}
				hasErrors = true;
				return;
			}
			// Otherwise, which includes no errors, an OK in the dialog, or a failed database call,
			// only tags without a reported error are kept. Their full name is rebuilt from the
			// container path now in the database.
			foreach (WideTrackTagDescriptor selectedTag in selectedTags)
			{
				// Errors are matched to descriptors by tag id. One error drops every descriptor
				// with that id.
				if (!verifyTagsResult.Item1.Any((WTTagError wtTagError) => wtTagError.TagId == selectedTag.WideTrackId))
				{
					WTTag wTTag2 = collection.Find((WTTag t) => t.Id == selectedTag.WideTrackId);
					// For example, a container path "Area1.Line2" and tag name "Pump" give the
					// full name "Area1.Line2.Pump".
					string fullName = containerPathIds.Find((KeyValuePair<int, string> cn) => cn.Key == selectedTag.WideTrackId).Value + "." + wTTag2.Name;
					this._checkedTags.Add(new CheckableWTTag(wTTag2, fullName, @checked: true));
				}
			}
			hasErrors = false;
		}

		/// <summary>
		/// Used both for the database mask in RefreshTags and for the grid mask in
		/// SelectCheckedTagsByMask. Other characters pass through unchanged.
		/// </summary>
		private string GetFormattedMask(string mask)
		{
			// Runs of two or more asterisks collapse to one. For example, "a***b" becomes "a*b".
			Regex regex = new Regex("[*]{2,}");
			return regex.Replace(mask, "*");
		}

		private WTTagsContainer GetSelectedWTTagsContainer()
		{
			// Requires a selected node whose Tag holds a WTTagsContainer.
			return (WTTagsContainer)this._branchesTreeView.SelectedNode.Tag;
		}

		/// <summary>
		/// Returns the cache of the currently selected container, creating it if the slot is null.
		/// </summary>
		private TagsCache GetLocalCache()
		{
			WTTagsContainer selectedWTTagsContainer = this.GetSelectedWTTagsContainer();
			// A null slot left by FillTreeView is replaced by an empty cache on first use. A
			// container missing from the tree makes the indexer throw.
			if (this._commonTagsCache[selectedWTTagsContainer.Id] == null)
			{
				this._commonTagsCache[selectedWTTagsContainer.Id] = new TagsCache();
			}
			return this._commonTagsCache[selectedWTTagsContainer.Id];
		}

		/// <summary>
		/// The flag is set on the same object the branch cache holds, so the row shows as checked
		/// once the list redraws. It does not test for duplicates. Each caller checks Checked
		/// before calling it.
		/// </summary>
		private void AddToCheckedTags(CheckableWTTag checkableWTTag)
		{
			checkableWTTag.Checked = true;
			this._checkedTags.Add(checkableWTTag);
		}

		/// <summary>
		/// Matches on tag id, not full name, unlike the overload below that takes a list of full
		/// names.
		/// </summary>
		private void RemoveFromCheckedTags(CheckableWTTag checkableWTTag)
		{
			// Every entry with the same id is removed, including the same tag listed under another
			// full name. Only the passed object has its flag cleared.
			for (int i = 0; i < this._checkedTags.Count; i++)
			{
				if (this._checkedTags[i].Tag.Id == checkableWTTag.Tag.Id)
				{
					checkableWTTag.Checked = false;
					this._checkedTags.RemoveAt(i);
					// Stepping back after RemoveAt keeps the element that moved into slot i from
					// being skipped.
					i--;
				}
			}
		}

		/// <summary>
		/// Removes every entry whose full name is in the list. It does not touch any Checked flag,
		/// so callers pair it with UncheckTagFromTags or clear the flags themselves.
		/// </summary>
		private void RemoveFromCheckedTags(List<string> fullNames)
		{
			// The set makes each lookup constant time. Duplicate names in the input collapse to
			// one.
			HashSet<string> setToRemove = new HashSet<string>(fullNames);
			this._checkedTags.RemoveAll((CheckableWTTag x) => setToRemove.Contains(x.FullName));
		}

		/// <summary>
		/// Walks every row of the virtual list, so each index raises RetrieveVirtualItem. Each name
		/// found is taken out of fullNames, so one name unchecks only the first row that carries
		/// it.
		/// </summary>
		private void UncheckTagFromTags(List<string> fullNames)
		{
			// Only the rows loaded for the selected branch are visited. Checked tags from other
			// branches keep their flags until their cache is rebuilt.
			int virtualListSize = this._tagsListView.VirtualListSize;
			for (int i = 0; i < virtualListSize; i++)
			{
				CheckableWTTag checkableWTTag = (CheckableWTTag)this._tagsListView.Items[i].Tag;
				string fullName = checkableWTTag.FullName;
				if (fullNames.Contains(fullName))
				{
					fullNames.Remove(fullName);
					checkableWTTag.Checked = false;
				}
			}
		}

		/// <summary>
		/// Takes the full names from the selected grid rows, drops them from the checked list, then
		/// clears the matching flags in the tag list.
		/// </summary>
		private void RemoveSelectedCheckedTags()
		{
			List<string> fullNames = new List<string>();
			foreach (DataGridViewRow selectedRow in this._checkedTagsDataGridView.SelectedRows)
			{
				// Column 0 holds the full name, which OnCheckedTagsDataGridViewCellValueNeeded
				// supplies.
				string item = selectedRow.Cells[0].Value.ToString();
				fullNames.Add(item);
			}
			this.RemoveFromCheckedTags(fullNames);
			// This must run after RemoveFromCheckedTags because it removes matched names from
			// fullNames as it goes, leaving the list partly emptied.
			this.UncheckTagFromTags(fullNames);
			this.UpdateSelectedTagsDataGridView();
			this._tagsListView.Invalidate();
		}

		/// <summary>
		/// Checks every selected row that is not yet checked. Reading Items[i] raises
		/// RetrieveVirtualItem, which builds the item from the cache. Rows not loaded yet lie
		/// beyond VirtualListSize and are not visited.
		/// </summary>
		private void CheckSelectedTags()
		{
			using (new AutoWaitCursor())
			{
				int virtualListSize = this._tagsListView.VirtualListSize;
				for (int i = 0; i < virtualListSize; i++)
				{
					ListViewItem listViewItem = this._tagsListView.Items[i];
					CheckableWTTag checkableWTTag = (CheckableWTTag)listViewItem.Tag;
					if (listViewItem.Selected && !checkableWTTag.Checked)
					{
						this.AddToCheckedTags(checkableWTTag);
						// Only the changed row is redrawn, not the whole list.
						this._tagsListView.Invalidate(listViewItem.Bounds);
					}
				}
				this.UpdateSelectedTagsDataGridView();
			}
		}

		/// <summary>
		/// Collects the full names of selected rows that are checked. It then removes them from the
		/// checked list and clears their flags in the same order as RemoveSelectedCheckedTags.
		/// </summary>
		private void UncheckSelectedTags()
		{
			using (new AutoWaitCursor())
			{
				List<string> fullNames = new List<string>();
				int virtualListSize = this._tagsListView.VirtualListSize;
				for (int i = 0; i < virtualListSize; i++)
				{
					ListViewItem listViewItem = this._tagsListView.Items[i];
					CheckableWTTag checkableWTTag = (CheckableWTTag)listViewItem.Tag;
					if (listViewItem.Selected && checkableWTTag.Checked)
					{
						fullNames.Add(checkableWTTag.FullName);
					}
				}
				this.RemoveFromCheckedTags(fullNames);
				this.UncheckTagFromTags(fullNames);
				this.UpdateSelectedTagsDataGridView();
				this._tagsListView.Invalidate();
			}
		}

		/// <summary>
		/// Loads every matching tag before selecting, so the selection covers rows that paging had
		/// not reached yet.
		/// </summary>
		private void SelectAll()
		{
			using (new AutoWaitCursor())
			{
				// LoadMoreData fills this same cache instance, so its count after the load covers
				// all tags.
				TagsCache localCache = this.GetLocalCache();
				localCache.Clear();
				this.LoadMoreData(useCachePortion: false);
				this._tagsListView.Focus();
				for (int i = 0; i < localCache.Count; i++)
				{
					// One index is added per cached row. For 1200 tags, that is indices 0 to 1199.
					this._tagsListView.SelectedIndices.Add(i);
				}
				this._tagsListView.Invalidate();
			}
		}

		/// <summary>
		/// Selects every grid row. The SelectionChanged handler then updates the button states.
		/// </summary>
		private void SelectAllCheckedTags()
		{
			using (new AutoWaitCursor())
			{
				this._checkedTagsDataGridView.SelectAll();
			}
		}

		/// <summary>
		/// Selects the grid rows whose full name matches the mask text. Enabling the mask box
		/// follows the toggle, and the matching runs whether the toggle is on or off.
		/// </summary>
		private void SelectCheckedTagsByMask()
		{
			this._checkedTagsMaskTextBox.Enabled = this._selectByMaskCheckedTagsButton.Checked;
			// Clearing first means only rows that match the new mask stay selected.
			this._checkedTagsDataGridView.ClearSelection();
			string formattedMask = this.GetFormattedMask(this._checkedTagsMaskTextBox.Text);
			// The mask is escaped before '*' becomes ".*", so the dots added by that step stay
			// wildcards. For example, "Area1.*" becomes "^Area1\..*$", and '?' matches exactly
			// one character.
			Regex regex = new Regex("^" + Regex.Escape(formattedMask).Replace("\\*", ".*").Replace("\\?", ".") + "$");
			for (int i = 0; i < this._checkedTagsDataGridView.Rows.Count; i++)
			{
				DataGridViewRow dataGridViewRow = this._checkedTagsDataGridView.Rows[i];
				// The match runs against the full name in column 0, anchored at both ends, so a
				// mask without wildcards must equal the whole name.
				string input = dataGridViewRow.Cells[0].Value.ToString();
				if (regex.IsMatch(input))
				{
					dataGridViewRow.Selected = true;
				}
			}
		}

		/// <summary>
		/// Checks every tag of the current branch and filter, skipping tags already checked so none
		/// is added twice.
		/// </summary>
		private void CheckAll()
		{
			using (new AutoWaitCursor())
			{
				// A zero size followed by a full load means every tag of the current branch and
				// filter is in the cache before checking.
				this._tagsListView.VirtualListSize = 0;
				this.LoadMoreData(useCachePortion: false);
				int virtualListSize = this._tagsListView.VirtualListSize;
				for (int i = 0; i < virtualListSize; i++)
				{
					CheckableWTTag checkableWTTag = (CheckableWTTag)this._tagsListView.Items[i].Tag;
					if (!checkableWTTag.Checked)
					{
						this.AddToCheckedTags(checkableWTTag);
					}
				}
				this.UpdateSelectedTagsDataGridView();
				this._tagsListView.Invalidate();
			}
		}

		/// <summary>
		/// Unchecks every tag of the current branch and filter. Matching is by full name, so a
		/// checked tag that appears only under another full name stays checked.
		/// </summary>
		private void UncheckAll()
		{
			using (new AutoWaitCursor())
			{
				this._tagsListView.VirtualListSize = 0;
				this.LoadMoreData(useCachePortion: false);
				List<string> fullNames = new List<string>();
				int virtualListSize = this._tagsListView.VirtualListSize;
				for (int i = 0; i < virtualListSize; i++)
				{
					CheckableWTTag checkableWTTag = (CheckableWTTag)this._tagsListView.Items[i].Tag;
					if (checkableWTTag.Checked)
					{
						// The flag is cleared here because UncheckTagFromTags is not called in
						// this path.
						checkableWTTag.Checked = false;
						fullNames.Add(checkableWTTag.FullName);
					}
				}
				this.RemoveFromCheckedTags(fullNames);
				this.UpdateSelectedTagsDataGridView();
				this._tagsListView.Invalidate();
			}
		}

		/// <summary>
		/// Rebuilds the tree from the database. Any exception is caught and logged, and the tree
		/// can be left empty. The finally block still updates both button groups, so commands that
		/// need a branch turn off when no node is selected.
		/// </summary>
		private void RefreshBranches()
		{
			try
			{
				using (new AutoWaitCursor())
				{
					this._branchesTreeView.Nodes.Clear();
                    // The whole container hierarchy is read from the root returned here.
                    WTTagsContainer lastTagCountainer = this._wtTagsContainersManager.GetRootContainer(ConnectionString);
					// The tag caches are keyed by container id and are dropped together with the
					// old tree.
					this._commonTagsCache.Clear();
					this.FillTreeView(lastTagCountainer);
					// Setting SelectedNode raises AfterSelect, which loads that branch's tags.
					if (this._branchesTreeView.SelectedNode == null && this._branchesTreeView.Nodes.Count != 0)
					{
						this._branchesTreeView.SelectedNode = this._branchesTreeView.Nodes[0];
					}
				}
			}
			catch (SqlException ex)
			{
				Exception x = new Exception($"{Strings.UnableToConnectToDb}.", ex);
				Log.TraceError(WideTrackClientLog.Trace, x);
			}
			catch (ApplicationException ex)
			{
				Exception x = new Exception($"{Strings.UnableToConnectToDb}.", ex);
				Log.TraceError(WideTrackClientLog.Trace, x);
			}
			catch (Exception ex)
			{
				Exception x = new Exception($"{Strings.UnableToConnectToDb}.", ex);
				Log.TraceError(WideTrackClientLog.Trace, x);
			}
			finally
			{
				this.UpdateTagsListViewButtonsState();
				this.UpdateCheckedTagsDataGridViewButtonsState();
			}
		}

		/// <summary>
		/// Walks the container hierarchy depth first and adds one node per container. It also
		/// registers a cache slot for each container id.
		/// </summary>
		private void FillTreeView(WTTagsContainer wtTagsContainer)
		{
			// A container without a parent becomes a root node of the tree.
			if (wtTagsContainer.Parent == null)
			{
				this._branchesTreeView.Nodes.Add(new TreeNode(wtTagsContainer.Name)
				{
					Tag = wtTagsContainer
				});
			}
			else
			{
				// Recursion adds a parent before its children, so the parent's node already exists
				// here. FindNode compares Tag by reference, so it must be the same container
				// instance.
				this.FindNode(wtTagsContainer.Parent).Nodes.Add(new TreeNode(wtTagsContainer.Name)
				{
					Tag = wtTagsContainer
				});
			}
			// Each container id gets a null cache slot, filled on first use. A repeated id makes
			// Add throw.
			this._commonTagsCache.Add(wtTagsContainer.Id, null);
			// A container with a null Children list is a leaf, and recursion stops there.
			if (wtTagsContainer.Children == null)
			{
				return;
			}
			foreach (WTTagsContainer child in wtTagsContainer.Children)
			{
				this.FillTreeView(child);
			}
		}

		/// <summary>
		/// Searches the whole tree from its roots. It returns null when no node holds the
		/// container.
		/// </summary>
		private TreeNode FindNode(WTTagsContainer wtTagsContainer)
		{
			return this.FindNode(this._branchesTreeView.Nodes, wtTagsContainer);
		}

		/// <summary>
		/// A depth-first search that checks each node before its subtree, then returns the first
		/// match found.
		/// </summary>
		private TreeNode FindNode(TreeNodeCollection nodes, WTTagsContainer wtTagsContainer)
		{
			foreach (TreeNode node in nodes)
			{
				if (node.Tag == wtTagsContainer)
				{
					return node;
				}
				TreeNode childNode = this.FindNode(node.Nodes, wtTagsContainer);
				if (childNode != null)
				{
					return childNode;
				}
			}
			return null;
		}

		/// <summary>
		/// Rows.Clear also drops the grid selection, so any selection made before this call is
		/// lost.
		/// </summary>
		private void UpdateSelectedTagsDataGridView()
		{
			// The grid runs in virtual mode, so rows carry no data. Values come from
			// CellValueNeeded, reading _checkedTags by row index.
			this._checkedTagsDataGridView.Rows.Clear();
			this._checkedTagsDataGridView.RowCount = this._checkedTags.Count;
			this._checkedTagsDataGridView.Invalidate();
			this._checkedTagsLabel.Text = $"{Strings.SelectedTags}:{this._checkedTags.Count.ToString(CultureInfo.InvariantCulture)}";
			this.UpdateCheckedTagsDataGridViewButtonsState();
		}

		/// <summary>
		/// The public form shows a message box when no errors are found.
		/// </summary>
		public Tuple<List<WTTagError>, DialogResult> VerifyTags(Dictionary<int, string> tagsCollection)
		{
			return this.VerifyTags(tagsCollection, showSuccessfulResultMessage: true);
		}

		/// <summary>
		/// Returns DialogResult.None with an empty list when there is nothing to check, when no
		/// errors are found, or when the database call fails. A failure is only logged. Any other
		/// result comes from the errors dialog.
		/// </summary>
		public Tuple<List<WTTagError>, DialogResult> VerifyTags(Dictionary<int, string> tagsCollection, bool showSuccessfulResultMessage)
		{
			// With no ids there is nothing to check, so no database call is made and no dialog is
			// shown.
			if (tagsCollection.Count == 0)
			{
				return new Tuple<List<WTTagError>, DialogResult>(new List<WTTagError>(), DialogResult.None);
			}
			List<WTTagError> list = new List<WTTagError>();
			DialogResult item = DialogResult.None;
			try
			{
				// The manager returns one WTTagError per failing tag. An empty list means all tags
				// passed.
				list = this._wtTagsContainersManager.VerifyTags(tagsCollection);
				if (list.Count == 0)
				{
					if (showSuccessfulResultMessage)
					{
						MessageBox.Show(Strings.CheckingWideTrackTagsWasSuccessful, HostConfiguration.Instance.Name, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
					}
					return new Tuple<List<WTTagError>, DialogResult>(new List<WTTagError>(), DialogResult.None);
				}
				// The errors dialog appears only when there is at least one error. Its result is
				// returned to the caller as the second item.
				using (ValidateWTTagsErrorsDialog validateWTTagsErrorsDialog = new ValidateWTTagsErrorsDialog(list))
				{
					item = validateWTTagsErrorsDialog.ShowDialog();
				}
			}
            catch (SqlException ex)
			{
				Exception x = new Exception($"{Strings.UnableToConnectToDb}.", ex);
				Log.TraceError(WideTrackClientLog.Trace, x);
			}
			// If the call threw, the list is still the empty list created above and the result is
			// None.
			return new Tuple<List<WTTagError>, DialogResult>(list, item);
		}

		/// <summary>
		/// Load more only when the visible range ends exactly on the last cached item and the
		/// database still has rows past it. For example, with _tagsCount 1200 and 500 cached,
		/// EndIndex 499 loads 500..999, and EndIndex 1199 loads nothing.
		/// </summary>
		private bool CheckIfNeedToLoadData(int endIndex)
		{
			// Nothing more can be loaded once the visible range reaches the last row counted by
			// RefreshTags.
			if (endIndex >= this._tagsCount - 1)
			{
				return false;
			}
			TagsCache localCache = this.GetLocalCache();
			if (endIndex == localCache.Count - 1)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// All eight tag-list commands depend only on whether a branch is selected.
		/// </summary>
		private void UpdateTagsListViewButtonsState()
		{
			bool branchSelected = this._branchesTreeView.SelectedNode != null;
			this._showSubBranchesChildItemsToolStripButton.Enabled = branchSelected;
			this._selectAllTagsToolStripButton.Enabled = branchSelected;
			this._selectByMaskToolStripButton.Enabled = branchSelected;
			this._refreshTagsToolStripButton.Enabled = branchSelected;
			this._checkSelectedTagsToolStripButton.Enabled = branchSelected;
			this._uncheckSelectedTagsToolStripButton.Enabled = branchSelected;
			this._checkAllTagsToolStripButton.Enabled = branchSelected;
			this._uncheckAllTagsToolStripButton.Enabled = branchSelected;
		}

		/// <summary>
		/// Selection and row counts are read live from the grid. This runs on every grid selection
		/// change and after each grid rebuild.
		/// </summary>
		private void UpdateCheckedTagsDataGridViewButtonsState()
		{
			bool branchSelected = this._branchesTreeView.SelectedNode != null;
			int selectedRowCount = this._checkedTagsDataGridView.SelectedRows.Count;
			int rowCount = this._checkedTagsDataGridView.Rows.Count;
			// Most commands on checked tags also need a selected branch. Select-all needs only
			// rows.
			this._checkedTagsMaskTextBox.Enabled = (rowCount > 0 && this._selectByMaskCheckedTagsButton.Checked);
			this._selectByMaskCheckedTagsButton.Enabled = (branchSelected && rowCount > 0);
			this._selectAllCheckedTagsButton.Enabled = (rowCount > 0);
			this._removeSelectedCheckedTagsButton.Enabled = (branchSelected && selectedRowCount > 0);
			this._removeAllCheckedTagsButton.Enabled = (branchSelected && rowCount > 0);
			this._verifyCheckedTagsButton.Enabled = (branchSelected && rowCount > 0);
		}

		/// <summary>
		/// Handles the Load event, which InitializeComponent wires up. This is where the control
		/// first reads from the database.
		/// </summary>
		private void OnLoad(object sender, EventArgs e)
		{
			// Database loading is skipped when the control is hosted in the designer.
			if (base.Site == null || (base.Site != null && !base.Site.DesignMode))
			{
				this.RefreshBranches();
			}
		}

		/// <summary>
		/// Rebuilds the tree while keeping the user's place in it.
		/// </summary>
		private void OnRefreshBranchesButtonClick(object sender, EventArgs e)
		{
			this._checkedTagsDataGridView.EndEdit();
			// The selected node is remembered and restored, because rebuilding the tree would
			// otherwise reset the selection to the first root.
			UpdateTagsTreeUtils.RememberCurrentSelectNode(this._branchesTreeView);
			this.RefreshBranches();
			UpdateTagsTreeUtils.SelectOldCurrentNode(this._branchesTreeView);
		}

		/// <summary>
		/// CheckOnClick flips the toggle before Click is raised, so RefreshTags reads the new
		/// sub-branch setting.
		/// </summary>
		private void OnShowChildContainersTagsButtonClick(object sender, EventArgs e)
		{
			this._checkedTagsDataGridView.EndEdit();
			this.RefreshTags();
		}

		private void OnCheckedTagsDataGridViewSelectionChanged(object sender, EventArgs e)
		{
			this.UpdateCheckedTagsDataGridViewButtonsState();
		}

		private void OnSelectAllTagsButtonClick(object sender, EventArgs e)
		{
			this.SelectAll();
		}

		/// <summary>
		/// CheckOnClick has already flipped the toggle, so the mask box is enabled exactly while
		/// mask filtering is on, and the list reloads with the new setting.
		/// </summary>
		private void OnSelectByMaskButtonClick(object sender, EventArgs e)
		{
			this._maskToolStripTextBox.Enabled = this._selectByMaskToolStripButton.Checked;
			this.RefreshTags();
		}

		private void OnRefreshTagsButtonClick(object sender, EventArgs e)
		{
			this.RefreshTags();
		}

		private void OnCheckSelectedTagsButtonClick(object sender, EventArgs e)
		{
			this.CheckSelectedTags();
		}

		private void OnUncheckSelectedTagsButtonClick(object sender, EventArgs e)
		{
			this.UncheckSelectedTags();
		}

		private void OnCheckAllTagsButtonClick(object sender, EventArgs e)
		{
			this.CheckAll();
		}

		private void OnUncheckAllTagsButtonClick(object sender, EventArgs e)
		{
			this.UncheckAll();
		}

		/// <summary>
		/// MousePosition is in screen coordinates, so it is converted to list coordinates before
		/// the hit test.
		/// </summary>
		private void OnTagsListViewClick(object sender, EventArgs e)
		{
			ListViewHitTestInfo listViewHitTestInfo = this._tagsListView.HitTest(this._tagsListView.PointToClient(MousePosition));
			// Toggling happens only when the click lands on the state image, which acts as the
			// checkbox. Clicks elsewhere on a row only select it.
			if (listViewHitTestInfo.Location == ListViewHitTestLocations.StateImage && listViewHitTestInfo.Item != null)
			{
				if (((CheckableWTTag)listViewHitTestInfo.Item.Tag).Checked)
				{
					// This removes by id, so every checked entry for this tag is dropped, under
					// any full name.
					this.RemoveFromCheckedTags((CheckableWTTag)listViewHitTestInfo.Item.Tag);
				}
				else
				{
					this.AddToCheckedTags((CheckableWTTag)listViewHitTestInfo.Item.Tag);
				}
				this._tagsListView.Invalidate(listViewHitTestInfo.Item.Bounds);
				this.UpdateSelectedTagsDataGridView();
			}
		}

		/// <summary>
		/// Supplies grid cells on demand: column 0 gets the full name and column 1 the tag type.
		/// </summary>
		private void OnCheckedTagsDataGridViewCellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
		{
			// The grid can ask for a row while it is being rebuilt. Rows past the list end are
			// left blank.
			if (e.RowIndex >= this._checkedTags.Count)
			{
				return;
			}
			switch (e.ColumnIndex)
			{
			case 0:
				e.Value = this._checkedTags[e.RowIndex].FullName;
				break;
			case 1:
				e.Value = this._checkedTags[e.RowIndex].Tag.Type;
				break;
			}
		}

		private void OnCheckedTagsDataGridViewCellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
		{
			// The checked grid is read-only, so every edit is cancelled.
			e.Cancel = true;
		}

		private void OnSelectAllCheckedTagsButtonClick(object sender, EventArgs e)
		{
			this.SelectAllCheckedTags();
		}

		/// <summary>
		/// Clears the checked list first, then rebuilds the grid before reloading the tag list.
		/// </summary>
		private void OnRemoveAllCheckedTagsButtonClick(object sender, EventArgs e)
		{
			this._checkedTags.Clear();
			this.UpdateSelectedTagsDataGridView();
			// Reloading rebuilds cached items from the now empty checked list, so no row still
			// shows as checked.
			this.RefreshTags();
		}

		private void OnRemoveSelectedCheckedTagsButtonClick(object sender, EventArgs e)
		{
			this.RemoveSelectedCheckedTags();
		}

		private void OnSelectByMaskCheckedTagsButtonClick(object sender, EventArgs e)
		{
			this.SelectCheckedTagsByMask();
			this.UpdateCheckedTagsDataGridViewButtonsState();
		}

		/// <summary>
		/// Verifies every checked tag against the database and, after an OK in the errors dialog,
		/// drops the failing tags from the checked list.
		/// </summary>
		private void OnVerifyButtonClick(object sender, EventArgs e)
		{
			// One entry per tag id, named after the first checked entry with that id. A tag
			// checked under two full names is sent once.
			Dictionary<int, string> tagsCollection = this._checkedTags.GroupBy((CheckableWTTag checkedTag) => checkedTag.Tag.Id).ToDictionary((IGrouping<int, CheckableWTTag> group) => group.Key, (IGrouping<int, CheckableWTTag> group) => group.First().Tag.Name);
			Tuple<List<WTTagError>, DialogResult> verifyTagsResult = this.VerifyTags(tagsCollection);
			// Only an OK in the errors dialog removes the failing tags. Any other answer leaves
			// the checked list as it was.
			if (verifyTagsResult.Item2 != DialogResult.OK)
			{
				return;
			}
			// The loop iterates over a copy because RemoveFromCheckedTags changes _checkedTags.
			List<CheckableWTTag> checkedTagsCopyList = new List<CheckableWTTag>(this._checkedTags);
			// For each error, the first matching entry in the copy is passed on.
			// RemoveFromCheckedTags matches by id, so it drops every entry for that tag.
			foreach (WTTagError tagError in verifyTagsResult.Item1)
			{
				foreach (CheckableWTTag tagToRemove in checkedTagsCopyList)
				{
					if (tagError.TagId == tagToRemove.Tag.Id)
					{
						this.RemoveFromCheckedTags(tagToRemove);
						break;
					}
				}
			}
			this.UpdateSelectedTagsDataGridView();
		}

		/// <summary>
		/// The list raises this with the range it is about to show. Reaching the end of the cached
		/// rows triggers the next portion.
		/// </summary>
		private void OnTagsListViewCacheVirtualItems(object sender, CacheVirtualItemsEventArgs e)
		{
			if (this.CheckIfNeedToLoadData(e.EndIndex))
			{
				this.LoadMoreData(useCachePortion: true);
			}
		}

		/// <summary>
		/// Builds the item for one row from the cache. The row's Tag is set to the cached object,
		/// so code that reads Items[i] later works on the same object.
		/// </summary>
		private void OnTagsListViewRetrieveVirtualItem(object sender, RetrieveVirtualItemEventArgs e)
		{
			// The indexer throws for an index not in the cache. VirtualListSize must never exceed
			// the cache count, which is why callers zero it before clearing or reloading.
			CheckableWTTag checkableWTTag = this.GetLocalCache()[e.ItemIndex];
			e.Item = new ListViewItem(new string[2]
			{
				checkableWTTag.Tag.Name,
				checkableWTTag.FullName
			})
			{
				Tag = checkableWTTag,
				StateImageIndex = checkableWTTag.Checked ? 1 : 0
			};
		}

		/// <summary>
		/// Sorts the checked list by full name when the first column header is clicked while a
		/// branch is selected. Clicks on other columns do nothing.
		/// </summary>
		private void OnCheckedTagsDataGridViewColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
		{
			if (e.ColumnIndex != 0 || this._branchesTreeView.SelectedNode == null)
			{
				return;
			}
			// Sorts _checkedTags in place with case-sensitive ordinal comparison. The first click
			// sorts ascending and each later click reverses the order. GetSelectedWideTrackTags
			// returns the tags in this order.
			this._checkedTags.Sort((CheckableWTTag tag1, CheckableWTTag tag2) => this._isCheckedTagsAscendingOrdered ? string.CompareOrdinal(tag2.FullName, tag1.FullName) : string.CompareOrdinal(tag1.FullName, tag2.FullName));
			this._isCheckedTagsAscendingOrdered = !this._isCheckedTagsAscendingOrdered;
			this._checkedTagsDataGridView.Columns[0].HeaderCell.SortGlyphDirection = (this._isCheckedTagsAscendingOrdered ? System.Windows.Forms.SortOrder.Ascending : System.Windows.Forms.SortOrder.Descending);
			this._checkedTagsDataGridView.Invalidate();
		}

		/// <summary>
		/// Also raised when RefreshBranches sets the node from code, so each selection reloads the
		/// tag list.
		/// </summary>
		private void OnBranchesTreeViewAfterSelect(object sender, TreeViewEventArgs e)
		{
			this.RefreshTags();
		}

		/// <summary>
		/// Disposes the designer's component container, which owns the state image list, before the
		/// base disposal.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds the layout from resources and wires every event handler. Both the tag list and
		/// the checked grid run in virtual mode, so their rows come from the cache and from
		/// _checkedTags.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new Container();
			ComponentResourceManager resources = new ComponentResourceManager(typeof(SelectWTTagsControl));
			this._mainSplitContainer = new SplitContainer();
			this._treeAndListSplitContainer = new SplitContainer();
			this._branchesTreeView = new TreeView();
			this._sourcesCommandsPanel = new Panel();
			this._branchesCommandsToolStrip = new ToolStrip();
			this._refreshBranchesToolStripButton = new ToolStripButton();
			this.toolStripSeparator3 = new ToolStripSeparator();
			this._showSubBranchesChildItemsToolStripButton = new ToolStripButton();
			this._sourcesLabel = new Label();
			this._tagsListView = new ListView();
			this._nameColumnHeader = new ColumnHeader();
			this._fullNameColumnHeader = new ColumnHeader();
			this._tagStateImageList = new ImageList(this.components);
			this._tagsCommandsPanel = new Panel();
			this._tagsCommandsToolStrip = new ToolStrip();
			this._selectAllTagsToolStripButton = new ToolStripButton();
			this._maskToolStripTextBox = new ToolStripTextBox();
			this._selectByMaskToolStripButton = new ToolStripButton();
			this._refreshTagsToolStripButton = new ToolStripButton();
			this.toolStripSeparator1 = new ToolStripSeparator();
			this._checkSelectedTagsToolStripButton = new ToolStripButton();
			this._uncheckSelectedTagsToolStripButton = new ToolStripButton();
			this.toolStripSeparator2 = new ToolStripSeparator();
			this._checkAllTagsToolStripButton = new ToolStripButton();
			this._uncheckAllTagsToolStripButton = new ToolStripButton();
			this._updateProgressBar = new ProgressBar();
			this._tagsToSelectLabel = new Label();
			this._checkedTagsDataGridView = new DataGridView();
			this._checkedTagNameColumn = new DataGridViewTextBoxColumn();
			this._checkedTagTypeColumn = new DataGridViewTextBoxColumn();
			this._checkedTagsCommandsPanel = new Panel();
			this._checkedTagsCommandsToolStrip = new ToolStrip();
			this._checkedTagsMaskTextBox = new ToolStripTextBox();
			this._selectByMaskCheckedTagsButton = new ToolStripButton();
			this._selectAllCheckedTagsButton = new ToolStripButton();
			this.toolStripSeparator4 = new ToolStripSeparator();
			this._removeSelectedCheckedTagsButton = new ToolStripButton();
			this._removeAllCheckedTagsButton = new ToolStripButton();
			this.toolStripSeparator6 = new ToolStripSeparator();
			this._verifyCheckedTagsButton = new ToolStripButton();
			this._checkedTagsLabel = new Label();
			this.mainGroupBox = new GroupBox();
			this._separator1 = new ToolStripSeparator();
			this.m_separator5 = new ToolStripSeparator();
			this.m_separator6 = new ToolStripSeparator();
			this.m_separator4 = new ToolStripSeparator();
			this.dataGridViewTextBoxColumn1 = new DataGridViewTextBoxColumn();
			this.dataGridViewComboBoxColumn1 = new DataGridViewComboBoxColumn();
			this._mainSplitContainer.Panel1.SuspendLayout();
			this._mainSplitContainer.Panel2.SuspendLayout();
			this._mainSplitContainer.SuspendLayout();
			this._treeAndListSplitContainer.Panel1.SuspendLayout();
			this._treeAndListSplitContainer.Panel2.SuspendLayout();
			this._treeAndListSplitContainer.SuspendLayout();
			this._sourcesCommandsPanel.SuspendLayout();
			this._branchesCommandsToolStrip.SuspendLayout();
			this._tagsCommandsPanel.SuspendLayout();
			this._tagsCommandsToolStrip.SuspendLayout();
			((ISupportInitialize)this._checkedTagsDataGridView).BeginInit();
			this._checkedTagsCommandsPanel.SuspendLayout();
			this._checkedTagsCommandsToolStrip.SuspendLayout();
			this.mainGroupBox.SuspendLayout();
			this.SuspendLayout();
			resources.ApplyResources(this._mainSplitContainer, "_mainSplitContainer");
			this._mainSplitContainer.Name = "_mainSplitContainer";
			resources.ApplyResources(this._mainSplitContainer.Panel1, "_mainSplitContainer.Panel1");
			this._mainSplitContainer.Panel1.Controls.Add(this._treeAndListSplitContainer);
			resources.ApplyResources(this._mainSplitContainer.Panel2, "_mainSplitContainer.Panel2");
			this._mainSplitContainer.Panel2.Controls.Add(this._checkedTagsDataGridView);
			this._mainSplitContainer.Panel2.Controls.Add(this._checkedTagsCommandsPanel);
			this._mainSplitContainer.Panel2.Controls.Add(this._checkedTagsLabel);
			resources.ApplyResources(this._treeAndListSplitContainer, "_treeAndListSplitContainer");
			this._treeAndListSplitContainer.Name = "_treeAndListSplitContainer";
			resources.ApplyResources(this._treeAndListSplitContainer.Panel1, "_treeAndListSplitContainer.Panel1");
			this._treeAndListSplitContainer.Panel1.Controls.Add(this._branchesTreeView);
			this._treeAndListSplitContainer.Panel1.Controls.Add(this._sourcesCommandsPanel);
			this._treeAndListSplitContainer.Panel1.Controls.Add(this._sourcesLabel);
			resources.ApplyResources(this._treeAndListSplitContainer.Panel2, "_treeAndListSplitContainer.Panel2");
			this._treeAndListSplitContainer.Panel2.Controls.Add(this._tagsListView);
			this._treeAndListSplitContainer.Panel2.Controls.Add(this._tagsCommandsPanel);
			this._treeAndListSplitContainer.Panel2.Controls.Add(this._tagsToSelectLabel);
			resources.ApplyResources(this._branchesTreeView, "_branchesTreeView");
			this._branchesTreeView.HideSelection = false;
			this._branchesTreeView.Name = "_branchesTreeView";
			this._branchesTreeView.PathSeparator = ".";
			this._branchesTreeView.AfterSelect += new TreeViewEventHandler(this.OnBranchesTreeViewAfterSelect);
			resources.ApplyResources(this._sourcesCommandsPanel, "_sourcesCommandsPanel");
			this._sourcesCommandsPanel.Controls.Add(this._branchesCommandsToolStrip);
			this._sourcesCommandsPanel.Name = "_sourcesCommandsPanel";
			resources.ApplyResources(this._branchesCommandsToolStrip, "_branchesCommandsToolStrip");
			this._branchesCommandsToolStrip.Items.AddRange(new ToolStripItem[]
			{
				this._refreshBranchesToolStripButton,
				this.toolStripSeparator3,
				this._showSubBranchesChildItemsToolStripButton
			});
			this._branchesCommandsToolStrip.Name = "_branchesCommandsToolStrip";
			this._branchesCommandsToolStrip.RenderMode = ToolStripRenderMode.System;
			resources.ApplyResources(this._refreshBranchesToolStripButton, "_refreshBranchesToolStripButton");
			this._refreshBranchesToolStripButton.Name = "_refreshBranchesToolStripButton";
			this._refreshBranchesToolStripButton.Click += new EventHandler(this.OnRefreshBranchesButtonClick);
			resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
			this.toolStripSeparator3.Name = "toolStripSeparator3";
			resources.ApplyResources(this._showSubBranchesChildItemsToolStripButton, "_showSubBranchesChildItemsToolStripButton");
			this._showSubBranchesChildItemsToolStripButton.CheckOnClick = true;
			this._showSubBranchesChildItemsToolStripButton.Name = "_showSubBranchesChildItemsToolStripButton";
			this._showSubBranchesChildItemsToolStripButton.Click += new EventHandler(this.OnShowChildContainersTagsButtonClick);
			resources.ApplyResources(this._sourcesLabel, "_sourcesLabel");
			this._sourcesLabel.Name = "_sourcesLabel";
			resources.ApplyResources(this._tagsListView, "_tagsListView");
			this._tagsListView.CheckBoxes = true;
			this._tagsListView.Columns.AddRange(new ColumnHeader[]
			{
				this._nameColumnHeader,
				this._fullNameColumnHeader
			});
			this._tagsListView.FullRowSelect = true;
			this._tagsListView.GridLines = true;
			this._tagsListView.HideSelection = false;
			this._tagsListView.Name = "_tagsListView";
			this._tagsListView.ShowItemToolTips = true;
			this._tagsListView.StateImageList = this._tagStateImageList;
			this._tagsListView.UseCompatibleStateImageBehavior = false;
			this._tagsListView.View = View.Details;
			this._tagsListView.VirtualMode = true;
			this._tagsListView.RetrieveVirtualItem += new RetrieveVirtualItemEventHandler(this.OnTagsListViewRetrieveVirtualItem);
			this._tagsListView.CacheVirtualItems += new CacheVirtualItemsEventHandler(this.OnTagsListViewCacheVirtualItems);
			this._tagsListView.Click += new EventHandler(this.OnTagsListViewClick);
			resources.ApplyResources(this._nameColumnHeader, "_nameColumnHeader");
			resources.ApplyResources(this._fullNameColumnHeader, "_fullNameColumnHeader");
			this._tagStateImageList.ImageStream = (ImageListStreamer)resources.GetObject("_tagStateImageList.ImageStream");
			this._tagStateImageList.TransparentColor = Color.Transparent;
			this._tagStateImageList.Images.SetKeyName(0, "UnCheck.ico");
			this._tagStateImageList.Images.SetKeyName(1, "CheckOne.ico");
			resources.ApplyResources(this._tagsCommandsPanel, "_tagsCommandsPanel");
			this._tagsCommandsPanel.Controls.Add(this._tagsCommandsToolStrip);
			this._tagsCommandsPanel.Controls.Add(this._updateProgressBar);
			this._tagsCommandsPanel.Name = "_tagsCommandsPanel";
			resources.ApplyResources(this._tagsCommandsToolStrip, "_tagsCommandsToolStrip");
			this._tagsCommandsToolStrip.BackColor = SystemColors.Control;
			this._tagsCommandsToolStrip.GripMargin = new Padding(0);
			this._tagsCommandsToolStrip.GripStyle = ToolStripGripStyle.Hidden;
			this._tagsCommandsToolStrip.Items.AddRange(new ToolStripItem[]
			{
				this._selectAllTagsToolStripButton,
				this._maskToolStripTextBox,
				this._selectByMaskToolStripButton,
				this._refreshTagsToolStripButton,
				this.toolStripSeparator1,
				this._checkSelectedTagsToolStripButton,
				this._uncheckSelectedTagsToolStripButton,
				this.toolStripSeparator2,
				this._checkAllTagsToolStripButton,
				this._uncheckAllTagsToolStripButton
			});
			this._tagsCommandsToolStrip.LayoutStyle = ToolStripLayoutStyle.Flow;
			this._tagsCommandsToolStrip.Name = "_tagsCommandsToolStrip";
			this._tagsCommandsToolStrip.RenderMode = ToolStripRenderMode.System;
			resources.ApplyResources(this._selectAllTagsToolStripButton, "_selectAllTagsToolStripButton");
			this._selectAllTagsToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
			this._selectAllTagsToolStripButton.Name = "_selectAllTagsToolStripButton";
			this._selectAllTagsToolStripButton.Click += new EventHandler(this.OnSelectAllTagsButtonClick);
			resources.ApplyResources(this._maskToolStripTextBox, "_maskToolStripTextBox");
			this._maskToolStripTextBox.Name = "_maskToolStripTextBox";
			resources.ApplyResources(this._selectByMaskToolStripButton, "_selectByMaskToolStripButton");
			this._selectByMaskToolStripButton.CheckOnClick = true;
			this._selectByMaskToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
			this._selectByMaskToolStripButton.Name = "_selectByMaskToolStripButton";
			this._selectByMaskToolStripButton.Click += new EventHandler(this.OnSelectByMaskButtonClick);
			resources.ApplyResources(this._refreshTagsToolStripButton, "_refreshTagsToolStripButton");
			this._refreshTagsToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
			this._refreshTagsToolStripButton.Name = "_refreshTagsToolStripButton";
			this._refreshTagsToolStripButton.Click += new EventHandler(this.OnRefreshTagsButtonClick);
			resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			resources.ApplyResources(this._checkSelectedTagsToolStripButton, "_checkSelectedTagsToolStripButton");
			this._checkSelectedTagsToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
			this._checkSelectedTagsToolStripButton.Name = "_checkSelectedTagsToolStripButton";
			this._checkSelectedTagsToolStripButton.Click += new EventHandler(this.OnCheckSelectedTagsButtonClick);
			resources.ApplyResources(this._uncheckSelectedTagsToolStripButton, "_uncheckSelectedTagsToolStripButton");
			this._uncheckSelectedTagsToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
			this._uncheckSelectedTagsToolStripButton.Name = "_uncheckSelectedTagsToolStripButton";
			this._uncheckSelectedTagsToolStripButton.Click += new EventHandler(this.OnUncheckSelectedTagsButtonClick);
			resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
			this.toolStripSeparator2.Name = "toolStripSeparator2";
			resources.ApplyResources(this._checkAllTagsToolStripButton, "_checkAllTagsToolStripButton");
			this._checkAllTagsToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
			this._checkAllTagsToolStripButton.Name = "_checkAllTagsToolStripButton";
			this._checkAllTagsToolStripButton.Click += new EventHandler(this.OnCheckAllTagsButtonClick);
			resources.ApplyResources(this._uncheckAllTagsToolStripButton, "_uncheckAllTagsToolStripButton");
			this._uncheckAllTagsToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
			this._uncheckAllTagsToolStripButton.Name = "_uncheckAllTagsToolStripButton";
			this._uncheckAllTagsToolStripButton.Click += new EventHandler(this.OnUncheckAllTagsButtonClick);
			resources.ApplyResources(this._updateProgressBar, "_updateProgressBar");
			this._updateProgressBar.Name = "_updateProgressBar";
			this._updateProgressBar.Style = ProgressBarStyle.Marquee;
			resources.ApplyResources(this._tagsToSelectLabel, "_tagsToSelectLabel");
			this._tagsToSelectLabel.Name = "_tagsToSelectLabel";
			this._checkedTagsDataGridView.AllowUserToAddRows = false;
			this._checkedTagsDataGridView.AllowUserToDeleteRows = false;
			this._checkedTagsDataGridView.AllowUserToResizeRows = false;
			resources.ApplyResources(this._checkedTagsDataGridView, "_checkedTagsDataGridView");
			this._checkedTagsDataGridView.BorderStyle = BorderStyle.Fixed3D;
			this._checkedTagsDataGridView.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
			this._checkedTagsDataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this._checkedTagsDataGridView.Columns.AddRange(new DataGridViewColumn[]
			{
				this._checkedTagNameColumn,
				this._checkedTagTypeColumn
			});
			this._checkedTagsDataGridView.Name = "_checkedTagsDataGridView";
			this._checkedTagsDataGridView.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
			this._checkedTagsDataGridView.VirtualMode = true;
			this._checkedTagsDataGridView.CellBeginEdit += new DataGridViewCellCancelEventHandler(this.OnCheckedTagsDataGridViewCellBeginEdit);
			this._checkedTagsDataGridView.ColumnHeaderMouseClick += new DataGridViewCellMouseEventHandler(this.OnCheckedTagsDataGridViewColumnHeaderMouseClick);
			this._checkedTagsDataGridView.CellValueNeeded += new DataGridViewCellValueEventHandler(this.OnCheckedTagsDataGridViewCellValueNeeded);
			this._checkedTagsDataGridView.SelectionChanged += new EventHandler(this.OnCheckedTagsDataGridViewSelectionChanged);
			resources.ApplyResources(this._checkedTagNameColumn, "_checkedTagNameColumn");
			this._checkedTagNameColumn.Name = "_checkedTagNameColumn";
			resources.ApplyResources(this._checkedTagTypeColumn, "_checkedTagTypeColumn");
			this._checkedTagTypeColumn.Name = "_checkedTagTypeColumn";
			resources.ApplyResources(this._checkedTagsCommandsPanel, "_checkedTagsCommandsPanel");
			this._checkedTagsCommandsPanel.Controls.Add(this._checkedTagsCommandsToolStrip);
			this._checkedTagsCommandsPanel.Name = "_checkedTagsCommandsPanel";
			resources.ApplyResources(this._checkedTagsCommandsToolStrip, "_checkedTagsCommandsToolStrip");
			this._checkedTagsCommandsToolStrip.Items.AddRange(new ToolStripItem[]
			{
				this._checkedTagsMaskTextBox,
				this._selectByMaskCheckedTagsButton,
				this._selectAllCheckedTagsButton,
				this.toolStripSeparator4,
				this._removeSelectedCheckedTagsButton,
				this._removeAllCheckedTagsButton,
				this.toolStripSeparator6,
				this._verifyCheckedTagsButton
			});
			this._checkedTagsCommandsToolStrip.Name = "_checkedTagsCommandsToolStrip";
			this._checkedTagsCommandsToolStrip.RenderMode = ToolStripRenderMode.System;
			resources.ApplyResources(this._checkedTagsMaskTextBox, "_checkedTagsMaskTextBox");
			this._checkedTagsMaskTextBox.Name = "_checkedTagsMaskTextBox";
			resources.ApplyResources(this._selectByMaskCheckedTagsButton, "_selectByMaskCheckedTagsButton");
			this._selectByMaskCheckedTagsButton.CheckOnClick = true;
			this._selectByMaskCheckedTagsButton.Name = "_selectByMaskCheckedTagsButton";
			this._selectByMaskCheckedTagsButton.Click += new EventHandler(this.OnSelectByMaskCheckedTagsButtonClick);
			resources.ApplyResources(this._selectAllCheckedTagsButton, "_selectAllCheckedTagsButton");
			this._selectAllCheckedTagsButton.Name = "_selectAllCheckedTagsButton";
			this._selectAllCheckedTagsButton.Click += new EventHandler(this.OnSelectAllCheckedTagsButtonClick);
			resources.ApplyResources(this.toolStripSeparator4, "toolStripSeparator4");
			this.toolStripSeparator4.Name = "toolStripSeparator4";
			resources.ApplyResources(this._removeSelectedCheckedTagsButton, "_removeSelectedCheckedTagsButton");
			this._removeSelectedCheckedTagsButton.Name = "_removeSelectedCheckedTagsButton";
			this._removeSelectedCheckedTagsButton.Click += new EventHandler(this.OnRemoveSelectedCheckedTagsButtonClick);
			resources.ApplyResources(this._removeAllCheckedTagsButton, "_removeAllCheckedTagsButton");
			this._removeAllCheckedTagsButton.Name = "_removeAllCheckedTagsButton";
			this._removeAllCheckedTagsButton.Click += new EventHandler(this.OnRemoveAllCheckedTagsButtonClick);
			resources.ApplyResources(this.toolStripSeparator6, "toolStripSeparator6");
			this.toolStripSeparator6.Name = "toolStripSeparator6";
			resources.ApplyResources(this._verifyCheckedTagsButton, "_verifyCheckedTagsButton");
			this._verifyCheckedTagsButton.Name = "_verifyCheckedTagsButton";
			this._verifyCheckedTagsButton.Click += new EventHandler(this.OnVerifyButtonClick);
			resources.ApplyResources(this._checkedTagsLabel, "_checkedTagsLabel");
			this._checkedTagsLabel.Name = "_checkedTagsLabel";
			resources.ApplyResources(this.mainGroupBox, "mainGroupBox");
			this.mainGroupBox.BackColor = Color.Transparent;
			this.mainGroupBox.Controls.Add(this._mainSplitContainer);
			this.mainGroupBox.Name = "mainGroupBox";
			this.mainGroupBox.TabStop = false;
			resources.ApplyResources(this._separator1, "_separator1");
			this._separator1.Name = "_separator1";
			resources.ApplyResources(this.m_separator5, "m_separator5");
			this.m_separator5.Name = "m_separator5";
			resources.ApplyResources(this.m_separator6, "m_separator6");
			this.m_separator6.Name = "m_separator6";
			resources.ApplyResources(this.m_separator4, "m_separator4");
			this.m_separator4.Name = "m_separator4";
			resources.ApplyResources(this.dataGridViewTextBoxColumn1, "dataGridViewTextBoxColumn1");
			this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
			resources.ApplyResources(this.dataGridViewComboBoxColumn1, "dataGridViewComboBoxColumn1");
			this.dataGridViewComboBoxColumn1.Name = "dataGridViewComboBoxColumn1";
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this.mainGroupBox);
			this.MinimumSize = new Size(300, 300);
			this.Name = "SelectWTTagsControl";
			this.Load += new EventHandler(this.OnLoad);
			this._mainSplitContainer.Panel1.ResumeLayout(false);
			this._mainSplitContainer.Panel2.ResumeLayout(false);
			this._mainSplitContainer.ResumeLayout(false);
			this._treeAndListSplitContainer.Panel1.ResumeLayout(false);
			this._treeAndListSplitContainer.Panel2.ResumeLayout(false);
			this._treeAndListSplitContainer.ResumeLayout(false);
			this._sourcesCommandsPanel.ResumeLayout(false);
			this._sourcesCommandsPanel.PerformLayout();
			this._branchesCommandsToolStrip.ResumeLayout(false);
			this._branchesCommandsToolStrip.PerformLayout();
			this._tagsCommandsPanel.ResumeLayout(false);
			this._tagsCommandsToolStrip.ResumeLayout(false);
			this._tagsCommandsToolStrip.PerformLayout();
			((ISupportInitialize)this._checkedTagsDataGridView).EndInit();
			this._checkedTagsCommandsPanel.ResumeLayout(false);
			this._checkedTagsCommandsPanel.PerformLayout();
			this._checkedTagsCommandsToolStrip.ResumeLayout(false);
			this._checkedTagsCommandsToolStrip.PerformLayout();
			this.mainGroupBox.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Pairs one tag with the full name it was listed under and its checked state. The same tag
		/// can appear in several instances with different full names.
		/// </summary>
		private sealed class CheckableWTTag
		{
			public CheckableWTTag(WTTag tag, string fullName, bool @checked)
			{
				this.Tag = tag;
				this.FullName = fullName;
				this.Checked = @checked;
			}

			public WTTag Tag { get; private set; }

			public string FullName { get; private set; }

			/// <summary>
			/// Mutable, unlike the other two properties, so checking and unchecking change this
			/// object in place and the cached row and the checked list stay in step.
			/// </summary>
			public bool Checked { get; set; }
		}

		/// <summary>
		/// Maps a virtual list index to its item for one container.
		/// </summary>
		private class TagsCache : Dictionary<int, CheckableWTTag>
		{
		}
	}
}
