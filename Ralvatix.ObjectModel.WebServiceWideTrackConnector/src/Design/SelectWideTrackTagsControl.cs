/*
 * Lets the user pick tags from a server-side hierarchy. A tree of nodes feeds a virtual list of
 * tags, and checked tags are gathered in a virtual grid. On load the endpoint configuration and
 * error provider are resolved from WebServiceConfiguration and the two endpoint ids, and the tree
 * is built from them. Selecting a node sizes the list. The list then asks for rows through
 * CacheVirtualItems and RetrieveVirtualItem, and GetWtListItem fetches each node's tag array once
 * and keeps it in a bounded per-node cache. CheckedItemCollection is the only record of check
 * state, and list marks and grid rows are rebuilt from it after changes. Verification and
 * attribute loading send checked tags in batches and match results back by position; tags that
 * fail feed the row error texts and Validate.
 */
#region Using Directives

using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text.RegularExpressions;
using System.Windows.Forms;

using Ralvatix.Clients.WebServiceClient;
using Ralvatix.ObjectModel.WebServicesInterfaces;
using Ralvatix.ObjectModel.WebServiceWideTrack.Configuration;
using Ralvatix.ObjectModel.WebServiceWideTrack.Runtime;
using Ralvatix.ObjectModel.WebServiceWideTrackConnector.Exceptions;
using Ralvatix.Tools;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;
using Ralvatix.Tools.Utilities;

#endregion

namespace Ralvatix.ObjectModel.WebServiceWideTrackConnector.Design
{
	/// <summary>
	/// Callers set WebServiceConfiguration, MetadataEndPointId and WorkEndPointId before the
	/// control loads. They then read CheckedItems, WrongTags and IsDirty once the user is done.
	/// </summary>
	public class SelectWideTrackTagsControl : UserControl, IPropertySheet
	{
		#region Constants and Fields
		/// <summary>
		/// ShowHelp passes this id to HelpUtilities.ShowTopic.
		/// </summary>
		public String HELP_TOPIC_ID = "SelectWebServiceWideTrackDAConnectorTags";
		/// <summary>
		/// Initial text of both mask boxes.
		/// </summary>
		private const String FILTER_PATTERN_DEFAULT = "*";
	    /// <summary>
	    /// Long loops report one progress step every STEP items.
	    /// </summary>
	    private const Int32 STEP = 1000;

        /// <summary>
        /// Mask sent with every GetNode and GetNodeTags call. It stays empty until the refresh
        /// button applies the tree mask, and SetWtTagsFilter is the only method that changes it.
        /// </summary>
        private String _tagsFilter = String.Empty;
        /// <summary>
        /// True only while GetNodeTags runs inside GetWtListItem. It is reset on both the normal
        /// path and the exception path.
        /// </summary>
        private Boolean _isBusy;
        /// <summary>
        /// The only record of which tags are checked. List state images and grid rows are derived
        /// from it.
        /// </summary>
        private readonly CheckedItemCollection _checkedItems;
        /// <summary>
        /// Tag arrays keyed by node id. GetWtListItem fills it and SetWtTagsFilter clears it.
        /// </summary>
        private readonly WideTrackTagsCache<WtTagItemWithAttributes> _wtTagsCache;
	    /// <summary>
	    /// Holds list items starting at _firstItemInCache. An empty array forces a rebuild; null
	    /// also makes CheckWtListItems do nothing.
	    /// </summary>
	    private ListViewItem[] _wtlistViewItemsCache;
        /// <summary>
        /// List index held by _wtlistViewItemsCache[0]. It is set together with the array in
        /// OnListView_wtTags_CacheVirtualItems.
        /// </summary>
        private Int32 _firstItemInCache;
        /// <summary>
        /// Tags that failed verification or attribute loading and were kept. RowErrorTextNeeded
        /// shows their error on the matching row, and Validate fails while any remain.
        /// </summary>
        private readonly List<WtTagItemVerificationResult> _wrongTags = new List<WtTagItemVerificationResult>();
        /// <summary>
        /// Message of the exception that ended the last VerifyCheckedTags run, or null when the run
        /// finished. Validate reports it only when there are no wrong tags.
        /// </summary>
        private String _verificationError;
		#endregion

		#region Constructors and Destructors
		public SelectWideTrackTagsControl()
		{
			// Must come first, because it creates every control that the lines below touch.
			InitializeComponent();
			// With Sorted set, the tree shows nodes ordered by text, so the order on screen can
			// differ from the order the server returned.
			_treeView_wt.Sorted = true;
            _checkedItems = new CheckedItemCollection();
            _wtTagsCache = new WideTrackTagsCache<WtTagItemWithAttributes>();
			// Toolbar images come from resource icons, and the three refresh buttons share one
			// icon.
			_toolStripButton_refresh.Image = Resources.LR.GetIcon("Refreshing.ico").ToBitmap();
			_toolStripButton_showSubBranchesItems.Image = Resources.LR.GetIcon("ShowAsGroup.ico").ToBitmap();
			_toolStripButton_selectAll.Image = Resources.LR.GetIcon("SelectAllRows.ico").ToBitmap();
			_toolStripButton_selectByMask.Image = Resources.LR.GetIcon("EditMaskOrExpression.ico").ToBitmap();
			_toolStripButton_refreshTags.Image = Resources.LR.GetIcon("Refreshing.ico").ToBitmap();
			_toolStripButton_checkSelectedTags.Image = Resources.LR.GetIcon("CheckOne.ico").ToBitmap();
			_toolStripButton_uncheckSelectedTags.Image = Resources.LR.GetIcon("UnCheck.ico").ToBitmap();
			_toolStripButton_checkAll.Image = Resources.LR.GetIcon("CheckAll.ico").ToBitmap();
			_toolStripButton_uncheckAll.Image = Resources.LR.GetIcon("UnCheckAll.ico").ToBitmap();
			_toolStripButton_selectByMaskCheckedTags.Image = Resources.LR.GetIcon("CheckByMask.ico").ToBitmap();
			_toolStripButton_refreshCheckedTags.Image = Resources.LR.GetIcon("Refreshing.ico").ToBitmap();
			_toolStripButton_selectAllCheckedTags.Image = Resources.LR.GetIcon("SelectAllRows.ico").ToBitmap();
			_toolStripButton_removeSelectedCheckedTags.Image = Resources.LR.GetIcon("DeleteItem.ico").ToBitmap();
			_toolStripButton_removeAllCheckedTags.Image = Resources.LR.GetIcon("Remove.ico").ToBitmap();
		    _toolStripButton_verifyCheckedTags.Image = Resources.LR.GetIcon("check.ico").ToBitmap();
		    // The image order sets the state image indices: 0 is unchecked and 1 is checked, as
		    // GetWtListItem uses them.
		    _imageList_checkState.Images.Add(Resources.LR.GetIcon("UnCheck.ico"));
		    _imageList_checkState.Images.Add(Resources.LR.GetIcon("CheckOne.ico"));

		    // IsHelpAvailable has a private setter, so this is the only place it becomes true.
		    IsHelpAvailable = true;
		}
		#endregion

		#region Public Properties
	    /// <summary>
	    /// Must be set before the control loads; otherwise loading throws
	    /// InvalidOperationException.
	    /// </summary>
	    public IWtWebServiceConfiguration WebServiceConfiguration { get; set; }
        /// <summary>
        /// These ids, together with WorkEndPointId, are passed to QueryAsyncEndpointById_ConfigData
        /// when the control loads, so they must be set before then.
        /// </summary>
        public Guid MetadataEndPointId { get; set; }
        public Guid WorkEndPointId { get; set; }
        /// <summary>
        /// Set only in InitializeWebServiceRuntime. Every server call in this control goes through
        /// its BrowseContractConfig.
        /// </summary>
        public IWtWebSvcRuntimeEndpointConfig WtConfig { get; private set; }
        /// <summary>
        /// Decides whether a returned code failed or succeeded, and its indexer maps a code to the
        /// text shown to the user.
        /// </summary>
        public IWebSvcWin32ErrorProvider ErrorProvider { get; private set; }

		/// <summary>
		/// Receives the error entries logged on server failures and caught exceptions.
		/// </summary>
		public TraceSource LogTrace { get; set; }
		/// <summary>
		/// Returns the live collection, not a copy.
		/// </summary>
		public CheckedItemCollection CheckedItems { get { return _checkedItems; } }
        /// <summary>
        /// Returns a copy, so callers cannot change the internal list.
        /// </summary>
        public WtTagItemVerificationResult[] WrongTags { get { return _wrongTags.ToArray(); } }

	    /// <summary>
	    /// Null only when the tree has no nodes. After InitializeWtTree there is always one
	    /// top-level node, which may be an error node with no Tag.
	    /// </summary>
	    private TreeNode RootNode { get { return _treeView_wt.Nodes.Count > 0 ? _treeView_wt.Nodes[0] : null; } }
		#endregion

		#region Event handling
		private void OnSelectWideTrackTagsControl_Load(object sender, EventArgs e)
		{
            // Must run first: building the tree uses WtConfig and ErrorProvider.
            InitializeWebServiceRuntime();
            // False means no deep scan. Only the root, its children and their children are
            // fetched, and dummy nodes stand in below them.
            InitializeWtTree(false);
			// Setting this text does not filter anything; _tagsFilter stays empty until the
			// refresh button applies the mask.
			_toolStripTextBox_wtTagsMask.Text = FILTER_PATTERN_DEFAULT;
			_toolStripTextBox_checkedTagsMask.Text = FILTER_PATTERN_DEFAULT;
			// Sizes the grid to whatever CheckedItems already holds, for example items a caller
			// added before the control was shown.
			InitializeCheckedDataGrid();
		}

	    /// <summary>
	    /// Resolves the runtime endpoint from the configuration and keeps its error provider. Both
	    /// are read by every later server call, so this runs before any tree or list work.
	    /// </summary>
	    private void InitializeWebServiceRuntime()
	    {
	        if (WebServiceConfiguration == null)
	        {
	            throw new InvalidOperationException(String.Format(
	                                                    Resources.Strings.PropertyNotSet, "WebServiceConfiguration"));
	        }
	        WtConfig = WebServiceConfiguration.RuntimeDescriptor.QueryAsyncEndpointById_ConfigData(MetadataEndPointId,
	                                                                                               WorkEndPointId);
	        ErrorProvider = WebServiceConfiguration.ErrorProvider;
	    }

	    /// <summary>
	    /// Resyncs the virtual grid after the checked collection changes, so the row count, cell
	    /// values, row error texts and count label all match _checkedItems again.
	    /// </summary>
	    private void InitializeCheckedDataGrid()
		{
			try
			{
				// The finally block keeps layout from staying suspended if resizing the grid
				// throws.
				_dataGridView_checkedTags.SuspendLayout();
				_dataGridView_checkedTags.ClearSelection();
				// Resetting to 0 first drops the existing virtual rows, so every row is requested
				// again even when the count is unchanged.
				_dataGridView_checkedTags.RowCount = 0;
				_dataGridView_checkedTags.RowCount = _checkedItems.Count;
				_dataGridView_checkedTags.Invalidate();
			}
			finally
			{
				_dataGridView_checkedTags.ResumeLayout();
			}
			// The label shows the collection count, which equals the new RowCount.
			_toolStripLabel_checkedTagsCount.Text = String.Format(Resources.Strings.CountOfTags, _checkedItems.Count);
		}

        /// <summary>
        /// The cache and size are reset before the null check, so the list is empty when no node is
        /// given. With sub-branches shown, the count covers the node itself plus its whole subtree:
        /// own 3, children 2 and 5 give 10.
        /// </summary>
        private void InitializeWtList(WtNodeItem item)
        {
            // Dropping the row cache first means rows built for the previously selected node are
            // never served for the new one.
            _wtlistViewItemsCache = null;
            // Setting the size to 0 first clears the list even when the new node has the same
            // count, so all rows are fetched again.
            _listView_wtTags.VirtualListSize = 0;

            if (item == null) return;

            // The subtree sum walks the Children stored on the model items in EnumerateNodes
            // order. GetWtListItem walks them the same way, so each flat index maps back to
            // exactly one node.
            Int32 count = _toolStripButton_showSubBranchesItems.Checked
                                ? EnumerateNodes(item).Sum(child => child.TagsCount)
                                : item.TagsCount;

            _listView_wtTags.VirtualListSize = count;
            // The label shows the same count that sizes the list.
            _toolStripLabel_tagsCount.Text = String.Format(Resources.Strings.CountOfTags, count);
        }

        /// <summary>
        /// Touches only the items currently cached; the rest take their state from _checkedItems
        /// when they are rebuilt.
        /// </summary>
        private void CheckWtListItems(Boolean itemsCheck)
	    {
            if (_wtlistViewItemsCache == null) return;

	        // Rows already in the wanted state are skipped. Only changed rows are repainted, and
	        // IsDirty is set here only when at least one row changes.
	        foreach (var item in _wtlistViewItemsCache
	                                 .Where(item => item.Checked != itemsCheck && item.Tag != null))
	        {
	            CheckWtListItems(itemsCheck, item);
	        }
	    }

        /// <summary>
        /// Sets the visual mark, repaints only that row's rectangle and marks the sheet dirty. It
        /// does not touch _checkedItems, so callers update the collection themselves.
        /// </summary>
        private void CheckWtListItems(Boolean itemsCheck, ListViewItem item)
        {
            item.Checked = itemsCheck;
            _listView_wtTags.Invalidate(item.Bounds);
            IsDirty = true;
        }

        /// <summary>
        /// Items with no Tag (placeholders and error rows) are skipped.
        /// </summary>
        private void CheckWtListItems(Boolean itemsCheck, Guid tagId)
        {
            if (_wtlistViewItemsCache == null) return;

            // Matches rows by tag id, so the row is found wherever it sits in the cached range.
            foreach (var item in _wtlistViewItemsCache
                                     .Where(item => item.Checked != itemsCheck &&
                                                    item.Tag != null &&
                                                    ((WtTagItem)item.Tag).Id == tagId))
            {
                CheckWtListItems(itemsCheck, item);
            }
        }

        /// <summary>
        /// Builds the list row for a flat index under the given node. It maps the index to a node
        /// in the subtree, loads that node's tag array from the cache or the server, and sets the
        /// state image from _checkedItems. Server failure codes and exceptions from the fetch come
        /// back as rows with no Tag rather than as exceptions.
        /// </summary>
        private ListViewItem GetWtListItem(WtNodeItem nodeItem, Int32 index, String tagFilter)
	    {
            // A placeholder row: two empty columns, state image 0 and no Tag.
            var errItem = new ListViewItem(new[] { String.Empty, String.Empty }){ StateImageIndex = 0 };

            // While a fetch is running, a nested request gets this placeholder (empty text,
            // unchecked, no Tag) instead of starting a second fetch. Check operations skip rows
            // whose Tag is null.
            if (_isBusy || nodeItem == null) return errItem;

	        // Becomes the index within the chosen node. Without sub-branches it stays equal to the
	        // flat index.
	        Int32 itemIndex = index;

            // When sub-branches are shown, the flat index is split across the subtree in
            // EnumerateNodes order: the same pre-order that InitializeWtList summed. For example,
            // with own tags 3 and children of 2 and 5, index 4 skips the first node (4 - 3 = 1)
            // and lands on the second at local index 1.
            if (_toolStripButton_showSubBranchesItems.Checked)
            {
                Int32 count = 0;
                foreach (var child in EnumerateNodes(nodeItem))
                {
                    count += child.TagsCount;
                    // count is now the end of this node's range, so an index below it falls inside
                    // this node, and itemIndex has already been reduced by the earlier nodes.
                    if (index < count)
                    {
                        nodeItem = child;
                        break;
                    }
                    itemIndex -= child.TagsCount;
                }
            }

            WtTagItemWithAttributes[] items;
            // The cache key is the node id only, not the filter, so a filter change must clear the
            // cache; SetWtTagsFilter does this.
            if (!_wtTagsCache.TryGetWtTagItems(nodeItem.Id, out items))
            {
                Int32 errorCode;
                try
                {
                    _isBusy = true;
                    // Fetches the node's whole tag array in one call, and the index is applied to
                    // it locally afterwards.
                    errorCode = WtConfig.BrowseContractConfig.GetNodeTags(nodeItem.Id, tagFilter, out items);
                    _isBusy = false;
                    // Failures are returned as a row holding the code and message, and they are
                    // not cached.
                    if (ErrorProvider.IsFailed(errorCode))
                    {
                        // The indexer turns the code into its message. The row shows the code in
                        // the first column and the message in the second.
                        var message = ErrorProvider[errorCode];
                        LogTrace.TraceData(TraceEventType.Error, 0, message);
                        return new ListViewItem(new[]
                                                    {
                                                            errorCode.ToString(CultureInfo.CurrentCulture), message
                                                    }){ StateImageIndex = 0 };
                    }
                    // VirtualListSize was sized from TagsCount, and items[itemIndex] relies on it.
                    // A fetch of a different length is shown as an error row and not cached, so
                    // the next request retries.
                    if (items.Length != nodeItem.TagsCount)
                    {
                        return new ListViewItem(new[]
                                                    {
                                                        String.Format(Resources.Strings.WideTrackGetNodeTagsErrorInvalidTagsCount, 
                                                            nodeItem.Name, nodeItem.TagsCount, items.Length), String.Empty
                                                    }){ StateImageIndex = 0 };
                    }
                }
                catch (Exception ex)
                {
                    _isBusy = false;
                    Log.TraceException(LogTrace, TraceEventType.Error, ex, null, false);
                    // The row shows the message and the full exception text in its two columns. It
                    // has no Tag, so check operations skip it.
                    return new ListViewItem(new[] {ex.Message, ex.ToString()}){ StateImageIndex = 0 };
                }
                // The node path comes from the tree text split on the tree's path separator, with
                // the tag name appended. A node at "Root\Area\Line" with tag "T1" gets ["Root",
                // "Area", "Line", "T1"], shown later as "Root.Area.Line.T1".
                var fullId = EnumerateTreeNodes(RootNode).First(node =>
                                                                    node.Tag != null &&
                                                                    ((WtNodeItem)node.Tag).Id == nodeItem.Id)
                                .FullPath.Split(new[] { _treeView_wt.PathSeparator },
                                                StringSplitOptions.RemoveEmptyEntries).ToArray();
                foreach (var itm in items)
                {
                    itm.Tag.FullIdParts = fullId.Concat(new[] { itm.Tag.TagName }).ToArray();
                }
                // Cached only after FullIdParts is set, so cached items always carry their full
                // path.
                _wtTagsCache.Add(nodeItem.Id, items);
            }

            // A freshly fetched array has passed the length check above, and a cached array passed
            // the same check before it was stored, so the array length equals TagsCount here.
            var item = items[itemIndex].Tag;
            // The lookup is by id in the collection's dictionary, so it costs the same however
            // many tags are checked.
            Boolean isItemChecked = _checkedItems.Contains(item.Id);

            // The second column appends the tag name to the dot-separated path returned by
            // GetPathBySeparator.
            return new ListViewItem(new[] { item.TagName, item.GetPathBySeparator(".") + item.TagName })
                            {
                                // The check mark comes from _checkedItems, not from a stored
                                // ListViewItem state; the list is virtual and rebuilds its items.
                                Tag = item, StateImageIndex = isItemChecked ? 1 : 0
                            };
	    }

		/// <summary>
		/// Rebuilds the whole tree from the server. The expansion state must be saved before Clear
		/// and restored after Add. The selection is matched again by FullPath; if that path no
		/// longer exists, nothing is selected.
		/// </summary>
		private void InitializeWtTree(Boolean isDeepScanning)
		{
            var state = Tools.UIBlocks.TreeViewState.GetState("WideTrackNodes");
            // The selection is kept as a FullPath string because the rebuild replaces every node
            // object.
            var selected = _treeView_wt.SelectedNode == null ? String.Empty : _treeView_wt.SelectedNode.FullPath;
            try
			{
				// BeginUpdate is paired with EndUpdate in the finally block, so the tree repaints
				// once after the rebuild and is not left frozen if a step throws.
				_treeView_wt.BeginUpdate();
                state.Save(_treeView_wt);
                _treeView_wt.Nodes.Clear();
                // With isDeepScanning true the whole hierarchy is loaded now. With false, loading
                // stops at the root's grandchildren, with dummy nodes below them.
                var node = GetWtTreeRootNode(isDeepScanning);
                _treeView_wt.Nodes.Add(node);
                state.Update(_treeView_wt);
                // Setting SelectedNode raises AfterSelect, which refills the tag list for the
                // restored node.
                _treeView_wt.SelectedNode = EnumerateTreeNodes(node).FirstOrDefault(nd => nd.FullPath == selected);
			}
			finally
			{
				_treeView_wt.EndUpdate();
			}
		}

        /// <summary>
        /// Replaces the node's children, including its dummy, with the children the server returns
        /// for its model item. The server call happens as the foreach enumerates GetWtTreeNodes.
        /// </summary>
        private void InitializeWtTreeNode(TreeNode node, Boolean isDeepScanning, String tagsFilter)
        {
            node.Nodes.Clear();
            foreach (var newnode in GetWtTreeNodes((WtNodeItem)node.Tag, isDeepScanning, tagsFilter))
            {
                node.Nodes.Add(newnode);
            }
        }

        /// <summary>
        /// Builds tree nodes recursively from Children already loaded by a deep scan; it makes no
        /// server call.
        /// </summary>
        private static void InitializeWtTreeNodeDeep(TreeNode node)
        {
            var nodeTag = (WtNodeItem)node.Tag;
            // Error nodes have no Tag and are left without children.
            if (nodeTag == null) return;

            foreach (var child in nodeTag.Children)
            {
                var newNode = new TreeNode(child.Name){ Tag = child };
                // Recurses before adding, so each subtree is complete when it is attached.
                InitializeWtTreeNodeDeep(newNode);
                node.Nodes.Add(newNode);
            }
        }

		/// <summary>
		/// Builds the root and its direct children, and fetches each child's own children at once,
		/// so the first two levels are ready without expanding. Any failure becomes a single text
		/// node with no Tag.
		/// </summary>
		private TreeNode GetWtTreeRootNode(Boolean isDeepScanning)
		{
			try
			{
				WtNodeItem rootItem;
				// The root item comes back with its Children filled, and the loop below turns them
				// into tree nodes.
				var errorCode = WtConfig.BrowseContractConfig.GetRootNode(out rootItem);
				if (ErrorProvider.IsFailed(errorCode))
                {
                    LogTrace.TraceData(TraceEventType.Error, errorCode, ErrorProvider[errorCode]);
					return new TreeNode(String.Format("{0} ({1})", errorCode, ErrorProvider[errorCode]));
                }
				var rootTreeNode = new TreeNode(rootItem.Name){ Tag = rootItem };
                // The root's children come from rootItem itself. Each of them then needs its own
                // GetNode call, one per root child, to fill the second level.
                foreach (var newRootChild in rootItem.Children.Select(childNodeItem => new TreeNode(childNodeItem.Name){ Tag = childNodeItem }))
                {
                    rootTreeNode.Nodes.Add(newRootChild);
                    // Enumerating the lazy GetWtTreeNodes here is what triggers the server call
                    // for this child.
                    foreach (var newnode in GetWtTreeNodes((WtNodeItem) newRootChild.Tag, isDeepScanning, _tagsFilter) )
                    {
                        newRootChild.Nodes.Add(newnode);
                    }
                }
				return rootTreeNode;
			}
			catch (Exception ex)
			{
				Log.TraceException(LogTrace, TraceEventType.Error, ex, this);
				// The error node carries the exception message and no Tag, so AfterSelect ignores
				// it.
				return new TreeNode(ex.Message);
			}
		}

		/// <summary>
		/// Lazy iterator: the server call runs only when the result is enumerated. An exception is
		/// logged and yields no nodes. A failed code yields one error node with no Tag, which
		/// selection and expansion ignore.
		/// </summary>
		private IEnumerable<TreeNode> GetWtTreeNodes(WtNodeItem parentItem, Boolean isDeepScanning, String tagFilter)
		{
			WtNodeItem childrenNodesRoot;
		    Int32 errorCode;
		    try
			{
			    // With deep scanning, InitializeWtTreeNodeDeep below builds the full subtree from
			    // the Children this call returns.
			    errorCode = WtConfig.BrowseContractConfig.GetNode(parentItem.Id, tagFilter, isDeepScanning, false, out childrenNodesRoot);
			}
            catch (Exception ex)
            {
                Log.TraceException(LogTrace, TraceEventType.Error, ex, this);
                // Yields nothing, so the parent ends up with no children. For a node being
                // expanded, InitializeWtTreeNode has already cleared its dummy.
                yield break;
            }
			if (ErrorProvider.IsFailed(errorCode))
            {
                LogTrace.TraceData(TraceEventType.Error, errorCode, ErrorProvider[errorCode]);
                yield return new TreeNode(String.Format("{0} ({1})",
                                                    errorCode.ToString(CultureInfo.CurrentCulture), ErrorProvider[errorCode]));
                yield break;
            }
	        // Children are stored on the model item so that EnumerateNodes can walk them for tag
	        // counts and index mapping.
	        parentItem.Children = childrenNodesRoot.Children;
            // Outside deep scanning, each child gets one empty-text dummy node so it shows an
            // expand glyph. OnTreeView_wt_AfterExpand recognises the dummy and loads the real
            // children.
            foreach (var child in childrenNodesRoot.Children.Select(childItem => isDeepScanning
                                                                                    ? new TreeNode(childItem.Name) { Tag = childItem }
                                                                                    : new TreeNode(childItem.Name, 
                                                                                                    new[] { new TreeNode() })
                                                                                            { Tag = childItem }))
            {
                // Deep children are built before the node is yielded, so the caller adds a
                // finished subtree.
                if (isDeepScanning)
                {
                    InitializeWtTreeNodeDeep(child);
                }
                yield return child;
            }
		}

        /// <summary>
        /// Iterative walk without recursion. The order is not sorted, so use it only for searching.
        /// </summary>
        private static IEnumerable<TreeNode> EnumerateTreeNodes(TreeNode parentNode)
        {
            Stack<TreeNode> nodeStack = new Stack<TreeNode>();
            nodeStack.Push(parentNode);

            while (nodeStack.Count > 0)
            {
                TreeNode nextNode = nodeStack.Pop();
                foreach (TreeNode childNode in nextNode.Nodes)
                {
                    nodeStack.Push(childNode);
                }
                // A node is yielded after its children are pushed, so it comes before them.
                // Siblings come out in reverse order of the Nodes collection.
                yield return nextNode;
            }
        }

        /// <summary>
        /// Yields the parent before its children, in pre-order. Children are pushed in descending
        /// name order so they pop in ascending order, keeping the sequence stable between counting
        /// and index mapping.
        /// </summary>
        private static IEnumerable<WtNodeItem> EnumerateNodes(WtNodeItem parentNode)
        {
            Constraints.ParameterNotNull(parentNode, "parentNode");

            var nodeStack = new Stack<WtNodeItem>();
            nodeStack.Push(parentNode);

            while (nodeStack.Count > 0)
            {
                var nextNode = nodeStack.Pop();
                // For children named B, A and C, they are pushed C, B, A and popped A, B, C. Each
                // popped node's own children go on top of its remaining siblings, which gives the
                // pre-order.
                foreach (var childNode in nextNode.Children.OrderByDescending(child => child.Name))
                {
                    nodeStack.Push(childNode);
                }
                yield return nextNode;
            }
        }

		/// <summary>
		/// Does nothing when the filter is unchanged. Otherwise the cached tags, fetched under the
		/// old filter, are dropped and the tree is reloaded with the new one.
		/// </summary>
		private void SetWtTagsFilter(String tagsFilter)
		{
			if (_tagsFilter == tagsFilter) return;
			_tagsFilter = tagsFilter;
		    _wtTagsCache.Clear();
		    // GetNode receives the filter, so the tree is rebuilt to fetch its nodes under the new
		    // mask, keeping the current sub-branch mode.
		    InitializeWtTree(_toolStripButton_showSubBranchesItems.Checked);
		}

		/// <summary>
		/// Removes the grid's selected rows from _checkedItems, then refreshes the list rows and
		/// the grid so both reflect the smaller set.
		/// </summary>
		private void RemoveSelectedCheckedItems()
		{
			var count = _dataGridView_checkedTags.SelectedRows.Count;
			if (count == 0) return;

			using (new LongProcessUI(count / STEP))
			using (new AutoWaitCursor())
			{
                Int32 removeStep = 0;

				// Rows are removed by descending index so that removals do not shift the rows
				// still waiting. With rows 2 and 5 selected, 5 goes first; in ascending order,
				// removing 2 would move the old row 6 into index 5.
				foreach (var row in _dataGridView_checkedTags.SelectedRows.OfType<DataGridViewRow>().OrderByDescending(row => row.Index))
				{
					// A row index equals a collection index, because the virtual grid's rows map
					// one to one onto _checkedItems in its current order.
					var removingTagId = _checkedItems[row.Index].Id;
					// The tag is also dropped from the wrong-tag list so no error text is left for
					// a row that is gone.
					_wrongTags.RemoveAll(wrt => wrt.TagId == removingTagId);
					_checkedItems.RemoveAt(row.Index);
                    // DoStep runs on the first item and then every STEP items: for 2500 rows, at
                    // 0, 1000 and 2000.
                    if (removeStep % STEP == 0)
                    {
                        LongProcessUI.DoStep();
                    }
					removeStep++;
				}

                // An empty cache misses on every index, so the visible items are rebuilt with
                // their new check state.
                _wtlistViewItemsCache = new ListViewItem[0];
                _listView_wtTags.Invalidate();
				InitializeCheckedDataGrid();
				IsDirty = true;
			}
		}

		/// <summary>
		/// Selects every virtual index one at a time. Selection here changes only the list's
		/// selected indices; the checked set is untouched.
		/// </summary>
		private void SelectAllTags()
		{
		    var size = _listView_wtTags.VirtualListSize;
			if (size == 0) return;
			using (new LongProcessUI(size / STEP))
			using (new AutoWaitCursor())
			try
			{
				// BeginUpdate is paired with EndUpdate in the finally block, so the list repaints
				// once after the loop.
				_listView_wtTags.BeginUpdate();

				for (Int32 index = 0; index < size; index++)
				{
					_listView_wtTags.SelectedIndices.Add(index);
                    if (index % STEP == 0)
                    {
                        LongProcessUI.DoStep();
                    }
				}
			}
			finally
			{
				_listView_wtTags.EndUpdate();
			}
		}

		/// <summary>
		/// Adds the tags of the selected rows that are not checked yet, then rebuilds the cached
		/// rows so their marks follow _checkedItems.
		/// </summary>
		private void CheckSelectedTags()
		{
			// The guard uses the list size, not the selection count. With an empty selection
			// nothing is added, but the cache reset, grid refresh and IsDirty below still run.
			var count = _listView_wtTags.VirtualListSize;
			if (count == 0) return;

			using (new LongProcessUI(count / STEP))
			using (new AutoWaitCursor())
			{
                Int32 checkStep = 0;
                // The query is lazy, so Contains runs while items are being added. A tag met twice
                // in the selection is added once. Items[idx] raises RetrieveVirtualItem, and
                // placeholder or error rows are skipped.
                var selectedTags = from idx in _listView_wtTags.SelectedIndices.Cast<Int32>()
                                   let listItem = _listView_wtTags.Items[idx]
                                   where listItem.Tag is WtTagItem
                                   let tagItem = (WtTagItem)listItem.Tag
                                   where !_checkedItems.Contains(tagItem.Id)
                                   select new CheckedTagItem(tagItem);
                foreach (var checkedTag in selectedTags)
                {
					_checkedItems.Add(checkedTag);
                    if (checkStep % STEP == 0)
                    {
                        LongProcessUI.DoStep();
                    }
                    checkStep++;
				}

                _wtlistViewItemsCache = new ListViewItem[0];
                _listView_wtTags.Invalidate();
                InitializeCheckedDataGrid();
				IsDirty = true;

			}
		}

		private void UncheckSelectedTags()
		{
		    var count = _listView_wtTags.VirtualListSize;
			if (count == 0) return;

			using (new LongProcessUI(count / STEP))
			using (new AutoWaitCursor())
			{
                Int32 uncheckStep = 0;
                // This query is lazy as well, so each Contains check sees removals made earlier in
                // the loop, and a tag met twice in the selection is removed once.
                var selectedTagIds = from idx in _listView_wtTags.SelectedIndices.Cast<Int32>()
                                     let listItem = _listView_wtTags.Items[idx]
                                     where listItem.Tag is WtTagItem
                                     let tagId = ((WtTagItem)listItem.Tag).Id
                                     where _checkedItems.Contains(tagId)
                                     select tagId;
                foreach (var tagId in selectedTagIds)
                {
					_checkedItems.Remove(tagId);
                    // The cached list items are updated in place instead of being rebuilt.
                    CheckWtListItems(false, tagId);
                    
                    if (uncheckStep % STEP == 0)
                    {
                        LongProcessUI.DoStep();
                    }
                    uncheckStep++;
				}

                InitializeCheckedDataGrid();
				IsDirty = true;
			}
		}

		private void CheckAll()
		{
		    var count = _listView_wtTags.VirtualListSize;
			if (count == 0) return;

			using (new LongProcessUI(count / STEP))
			using (new AutoWaitCursor())
			{
				// Visits every index of the list. For nodes not cached yet, reading Items[index]
				// can fetch their tags from the server.
				for (Int32 index = 0; index < count; index++)
				{
                    var tagItem = (WtTagItem) _listView_wtTags.Items[index].Tag;

                    if (tagItem == null)
					    continue;

                    var tagId = tagItem.Id;
					// Tags already checked are skipped, so no id is added twice.
					if (_checkedItems.Contains(tagId)) continue;
                    var item = new CheckedTagItem(tagItem);
					_checkedItems.Add(item);
                    // Progress counts visited indices, including skipped rows, while
                    // CheckSelectedTags counts added tags.
                    if (index % STEP == 0)
                    {
                        LongProcessUI.DoStep();
                    }
				}

                CheckWtListItems(true);
                InitializeCheckedDataGrid();
				IsDirty = true;
			}
		}

		/// <summary>
		/// Unchecks only the tags listed in the current view; checked tags from other nodes stay.
		/// </summary>
		private void UncheckAll()
		{
		    var count = _listView_wtTags.VirtualListSize;
			if (count == 0) return;

			using (new LongProcessUI(count / STEP))
			using (new AutoWaitCursor())
			{
			    for (int i = 0; i < count; i++)
			    {
			        // Reading Items[i] can fetch the tags of uncached nodes from the server, as in
			        // CheckAll.
			        var tagItem = (WtTagItem) _listView_wtTags.Items[i].Tag;

			        if (tagItem != null)
			            _checkedItems.Remove(tagItem.Id);
                    if (i % STEP == 0)
                    {
                        LongProcessUI.DoStep();
                    }
			    }

                CheckWtListItems(false);
                InitializeCheckedDataGrid();
				IsDirty = true;
			}
		}

        /// <summary>
        /// The wildcard mask is turned into a regular expression and matched against the dot-joined
        /// full name column of each row.
        /// </summary>
        private void SelectCheckedTagsByMask(String mask)
        {
            var regex = new Regex(RegexUtilities.WildcardToRegex(mask));
            _dataGridView_checkedTags.ClearSelection();
            // In a virtual grid each cell value read here is supplied through CellValueNeeded from
            // _checkedItems.
            foreach (var row in _dataGridView_checkedTags.Rows.OfType<DataGridViewRow>())
            {
                String fullTagName = row.Cells[_column_fullName.Index].Value.ToString();
                if (regex.IsMatch(fullTagName))
                {
                    row.Selected = true;
                }
            }
        }

        /// <summary>
        /// Verifies the checked tags in batches of 10000 and loads their attributes in the same
        /// pass, which gives two progress steps per batch. 25000 tags make batches of 10000, 10000
        /// and 5000.
        /// </summary>
        private void VerifyCheckedTags(Boolean showSuccessMessage)
        {
            Int32 checkedTagsCount = _checkedItems.Count;
            var wrongTagsList = new List<WtTagItemVerificationResult>();
            // Wrong tags and the error message are reset first, so results from an earlier run
            // never mix with this one.
            _wrongTags.Clear();
            _verificationError = null;

            using (new LongProcessUI(2 * checkedTagsCount/10000))
                using (new AutoWaitCursor())
                try
                {
                    for (int verifyStep = 0; verifyStep < checkedTagsCount; verifyStep += 10000)
                    {
                        // Results are matched back to _checkedItems by position (verifyStep + i),
                        // so each batch must keep the order of the collection.
                        var tagsToVerify = _checkedItems.Skip(verifyStep).
                                                Take(Math.Min(10000, checkedTagsCount - verifyStep)).
                                                Select(item => new WtTagItem(item.Id, item.FullPath)).Distinct().ToArray();
                        WtTagItemVerificationResult[] verificationResults = WtConfig.BrowseContractConfig.VerifyTags(tagsToVerify);
                        // The length check guards the positional matching above. The exception is
                        // caught below, which logs it and keeps only the wrong tags from earlier
                        // batches.
                        if (verificationResults.Length != tagsToVerify.Length)
                        {
                            throw new WebServiceWideTrackException(
                                String.Format(Resources.Strings.WrongVerificationResult, 
                                                tagsToVerify.Length, verificationResults.Length));
                        }
                        for (int i = 0, len = verificationResults.Length; i < len; i++)
                        {
                            WtTagItemVerificationResult verificationResult = verificationResults[i];
                            Int32 result = verificationResult.ErrorCode;
                            // When the server returns no full id, the path that was sent is used,
                            // so the dialog and the grid still have a path to show.
                            if (String.IsNullOrEmpty(verificationResult.Item.FullId))
                            {
                                verificationResult.Item.FullIdParts = tagsToVerify[i].FullIdParts;
                            }
                            // Failed results are gathered in a local list. _wrongTags receives
                            // them only when the dialog is cancelled or an exception ends the run.
                            if (ErrorProvider.IsFailed(result))
                            {
                                wrongTagsList.Add(verificationResult);
                            }
                            else if (result == 1610678286)
                            {
                                // в случае указания неверного пути тега на операциии сканирования - WT выдает код ошибки
                                // WT_E_INVALID_CURRENT_TAG_POSITION, но сам тег при этом находит в новом местоположении,
                                // указанном в поле FullId. Поэтому необходимо обновить поле FullIdParts,
                                // которое будет отображаться пользователю в таблице выбранных тегов:
                                _checkedItems[verifyStep + i].TagItem.FullIdParts = verificationResult.Item.FullIdParts;
                            }
                        }
                        LongProcessUI.DoStep();
                        WtTagItemWithAttributes[] attributes;
                        // Attributes are fetched for the same batch in the same order, so
                        // verifyCodes[i] and attributes[i] line up with _checkedItems[verifyStep +
                        // i].
                        var verifyCodes = WtConfig.BrowseContractConfig.GetTagsAttributes(tagsToVerify, out attributes);
                        if (attributes.Length != tagsToVerify.Length)
                        {
                            throw new WebServiceWideTrackException(
                                String.Format(Resources.Strings.WrongGetTagsWithAttributesResult, 
                                                attributes.Length, tagsToVerify.Length));
                        }
                        for (int i = 0, len = verifyCodes.Length; i < len; i++)
                        {
                            Int32 result = verifyCodes[i];
                            // Attributes are stored only for tags whose code succeeded; the others
                            // keep their previous attributes.
                            if (ErrorProvider.IsSucceeded(result))
                            {
                                _checkedItems[verifyStep + i].Attributes = attributes[i].Attributes.ToArray();
                            }
                        }
                        LongProcessUI.DoStep();
                    }
                }
                catch (Exception ex)
                {
                    Log.TraceException(LogTrace, TraceEventType.Error, ex, this);
                    _wrongTags.AddRange(wrongTagsList);
                    // The ?? keeps _verificationError non-null after any exception, so Validate
                    // reports the failure.
                    _verificationError = ex.Message ?? String.Empty;
                    return;
                }
            Int32 wrongTagsCount = wrongTagsList.Count;
            if (wrongTagsCount == 0)
            {
                if (showSuccessMessage)
                {
                    // The message box caption is the host's configured name.
                    MessageBox.Show(Resources.Strings.CheckingWideTrackTagsWasSuccessful, HostConfiguration.Instance.Name,
                                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                return;
            }
            // OK removes the invalid tags by id. _wrongTags was cleared on entry, so no row error
            // text remains. Cancel keeps them in _wrongTags, so their rows show the error text and
            // Validate fails.
            using (var dlg = new ValidateWideTrackTagsDialog())
            {
                dlg.ErrorProvider = ErrorProvider;
                dlg.WrongTags = wrongTagsList;
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    using (new LongProcessUI(wrongTagsCount))
                        using (new AutoWaitCursor())
                        {
                            for (int i = 0; i < wrongTagsCount; i++)
                            {
                                // Removal is by id, so each wrong tag is found wherever it sits in
                                // the collection.
                                _checkedItems.Remove(wrongTagsList[i].TagId);
                            }
                            _wtlistViewItemsCache = new ListViewItem[0];
                            _listView_wtTags.Invalidate();
                            InitializeCheckedDataGrid();
                        }
                    IsDirty = true;
                }
                else
                {
                    _wrongTags.AddRange(wrongTagsList);
                }
            }
        }

        /// <summary>
        /// Loads attributes for every checked tag in batches of 10000, with the same positional
        /// matching as the verification. Failed codes become wrong-tag entries built from the
        /// checked item's own id and path.
        /// </summary>
        private void GetTagsAttributes()
        {
            Int32 count = _checkedItems.Count;
            var wrongTagsList = new List<WtTagItemVerificationResult>();
            using (new LongProcessUI(count/10000))
            using (new AutoWaitCursor())
            {
                try
                {
                    for (int verifyStep = 0; verifyStep < count; verifyStep += 10000)
                    {
                        // Same batching as VerifyCheckedTags: up to 10000 items starting at
                        // position verifyStep, converted to tag items with their id and full path.
                        WtTagItem[] tagsToVerify = _checkedItems.Skip(verifyStep).
                                                        Take(Math.Min(10000, count - verifyStep)).
                                                        Select(chItem => new WtTagItem(chItem.Id, chItem.FullPath)).Distinct().ToArray();
                        WtTagItemWithAttributes[] v;
                        var verifyCodes = WtConfig.BrowseContractConfig.GetTagsAttributes(tagsToVerify, out v);
                        if (v.Length != tagsToVerify.Length)
                        {
                            throw new WebServiceWideTrackException(
                                String.Format(Resources.Strings.WrongGetTagsWithAttributesResult, 
                                                v.Length, tagsToVerify.Length));
                        }
                        for (int i = 0, len = verifyCodes.Length; i < len; i++)
                        {
                            Int32 result = verifyCodes[i];
                            if (ErrorProvider.IsFailed(result))
                            {
                                var checkedItem = _checkedItems[verifyStep + i];
                                wrongTagsList.Add(new WtTagItemVerificationResult(checkedItem.Id, checkedItem.FullPath, result));
                            }
                        }
                        // Attributes are copied for every returned entry whatever its code, while
                        // VerifyCheckedTags copies them only for succeeded codes.
                        for (int i = 0, len = v.Length; i < len; i++)
                        {
                            _checkedItems[verifyStep + i].Attributes = v[i].Attributes.ToArray();
                        }
                        LongProcessUI.DoStep();
                    }
                }
                catch(Exception ex)
                {
                    // An exception stops the remaining batches. Attributes already copied stay,
                    // and only wrong tags found before it are kept below.
                    Log.TraceError(LogTrace, ex, this);
                }
            }
            // Replaces the wrong tags instead of appending, including after a failure partway
            // through.
            _wrongTags.Clear();
            _wrongTags.AddRange(wrongTagsList);
        }

		private void OnTreeView_wt_AfterExpand(object sender, TreeViewEventArgs e)
		{
			var node = e.Node;
			// A single empty-text child is the dummy added by GetWtTreeNodes. Error nodes have
			// text, so they are never taken for it.
			if (node.Nodes.Count == 1 && String.IsNullOrEmpty(node.Nodes[0].Text))
			{
				// The sub-branch button state is the deep-scan flag, the same one the tree was
				// built with.
				InitializeWtTreeNode(node, _toolStripButton_showSubBranchesItems.Checked, _tagsFilter);
			}
		}

		private void OnTreeView_wt_AfterSelect(object sender, TreeViewEventArgs e)
		{
            var node = (WtNodeItem)e.Node.Tag;
		    // Error and dummy nodes have no Tag, and the list then keeps whatever it showed
		    // before.
		    if (node == null) return;
            InitializeWtList(node);
		}
		#endregion

		#region IPropertySheet Members
		/// <summary>
		/// Set to true after changes to the checked set, and nothing in this control sets it back
		/// to false.
		/// </summary>
		public Boolean IsDirty { get; set; }
		#endregion

		#region IHelpAvailable Members
		public Boolean IsHelpAvailable { get; private set; }

		public void ShowHelp()
		{
			HelpUtilities.ShowTopic(this, HELP_TOPIC_ID);
		}
		#endregion

		#region Implementation of IValidatable

		/// <summary>
		/// Runs a full server verification without the success message. It fails while any wrong
		/// tags remain, that is, when the user kept them in the dialog, and when the verification
		/// itself failed, so unverified tags are not taken.
		/// </summary>
		public Boolean Validate(out String message)
		{
			message = String.Empty;
		    // Runs synchronously and can open the wrong-tags dialog, so validating may ask the
		    // user to remove invalid tags.
		    VerifyCheckedTags(false);
            if (_wrongTags.Count > 0)
            {
                // The wrong-tag count takes precedence, and the exception message is shown only
                // when no wrong tags were kept.
                message = String.Format("{0}: {1}", Resources.Strings.WideTrackTagsValidationErrors, _wrongTags.Count);
            }
            else if (_verificationError != null)
            {
                message = String.Format("{0}: {1}", Resources.Strings.WideTrackTagsValidationErrors, _verificationError);
            }
		    return String.IsNullOrEmpty(message);
		}

		#endregion

        #region Implementation of IConfigurable

        /// <summary>
        /// Applying the settings loads attributes for all checked tags.
        /// </summary>
        public void ApplyChanges()
        {
            GetTagsAttributes();
        }

        #endregion

        #region WtTags panel Event handling

        private void OnToolStripButton_refresh_Click(object sender, EventArgs e)
	    {
	        // Rebuilds the tree in the current sub-branch mode and with the current filter. The
	        // tag cache is not cleared, so the list can reuse arrays it already holds.
	        InitializeWtTree(_toolStripButton_showSubBranchesItems.Checked);
	    }

        /// <summary>
        /// CheckOnClick has already flipped Checked before Click fires. Deep scanning then loads
        /// every node's Children, which the subtree counting needs.
        /// </summary>
        private void OnToolStripButton_showSubBranchesItems_Click(object sender, EventArgs e)
        {
            InitializeWtTree(_toolStripButton_showSubBranchesItems.Checked);
        }

		private void OnToolStripButton_selectAll_Click(object sender, EventArgs e)
		{
			SelectAllTags();
		}

		/// <summary>
		/// Turning mask mode off clears the filter at once. Turning it on only enables the box; the
		/// mask is applied by the refresh button.
		/// </summary>
		private void OnToolStripButton_selectByMask_Click(object sender, EventArgs e)
		{
			_toolStripTextBox_wtTagsMask.Enabled = _toolStripButton_selectByMask.Checked;
			if (!_toolStripButton_selectByMask.Checked)
			{
				SetWtTagsFilter(String.Empty);
			}
		}

		private void OnToolStripButton_checkSelectedTags_Click(object sender, EventArgs e)
		{
			CheckSelectedTags();
		}

		private void OnToolStripButton_uncheckSelectedTags_Click(object sender, EventArgs e)
		{
			UncheckSelectedTags();
		}

		private void OnToolStripButton_checkAll_Click(object sender, EventArgs e)
		{
			CheckAll();
		}

		private void OnToolStripButton_uncheckAll_Click(object sender, EventArgs e)
		{
			UncheckAll();
		}

		#endregion

		#region CheckedTags panel Event handling

		private void OnToolStripButton_selectAllCheckedTags_Click(object sender, EventArgs e)
		{
			using (new AutoWaitCursor())
			{
				_dataGridView_checkedTags.SelectAll();
			}
		}

		/// <summary>
		/// Turning the mask off clears the grid selection. Turning it on only enables the box, and
		/// the refresh button then applies the mask.
		/// </summary>
		private void OnToolStripButton_selectByMaskCheckedTags_Click(object sender, EventArgs e)
		{
			_toolStripTextBox_checkedTagsMask.Enabled = _toolStripButton_selectByMaskCheckedTags.Checked;
		    if (!_toolStripButton_selectByMaskCheckedTags.Checked)
		    {
                _dataGridView_checkedTags.ClearSelection();
		    }
		}

		private void OnToolStripButton_removeSelectedCheckedTags_Click(object sender, EventArgs e)
		{
			RemoveSelectedCheckedItems();
		}

		private void OnToolStripButton_removeAllCheckedTags_Click(object sender, EventArgs e)
		{
            if (_checkedItems.Count == 0) return;
			using (new AutoWaitCursor())
			{
                _checkedItems.Clear();
                CheckWtListItems(false);
                // Clears the marks on the cached rows in place rather than emptying the row cache;
                // rows built later read the empty collection.
                InitializeCheckedDataGrid();
			}
			IsDirty = true;
		}

        private void OnToolStripButton_verifyCheckedTags_Click(object sender, EventArgs e)
        {
            // True shows a message box when every tag passes.
            VerifyCheckedTags(true);
        }
        #endregion

        #region Refresh button event handling

        private void OnToolStripButton_refreshTags_Click(object sender, EventArgs e)
		{
			// Does nothing while mask mode is off. Otherwise the box text is applied, and
			// SetWtTagsFilter ignores it when it is unchanged.
			if (_toolStripButton_selectByMask.Checked)
			{
				SetWtTagsFilter(_toolStripTextBox_wtTagsMask.Text);
			}
		}

		private void OnToolStripButton_refreshCheckedTags_Click(object sender, EventArgs e)
		{
			// The mask is applied only while mask mode is on.
			if (!_toolStripButton_selectByMaskCheckedTags.Checked) return;
            SelectCheckedTagsByMask(_toolStripTextBox_checkedTagsMask.Text);
		}
		#endregion

        #region WtTagsList Event handling

        /// <summary>
        /// Range hint from the list. EndIndex is inclusive, so 20..45 gives 26 items. Building them
        /// can fetch the tags of uncached nodes from the server.
        /// </summary>
        private void OnListView_wtTags_CacheVirtualItems(Object sender, CacheVirtualItemsEventArgs e)
        {
            // Without a selection the root node stands in, as in RetrieveVirtualItem, so both
            // handlers map indices under the same node.
            var rootNode = _treeView_wt.SelectedNode ?? RootNode;
            if (rootNode == null) return;
            var wtNodeRoot = (WtNodeItem)rootNode.Tag;
            // An error node has no Tag, so no rows are built for it.
            if (wtNodeRoot == null) return;

            var curStartIndex = e.StartIndex;
            var curEndIndex = e.EndIndex;
            if (_wtlistViewItemsCache != null && 
                curStartIndex >= _firstItemInCache &&
                curEndIndex <= _firstItemInCache + _wtlistViewItemsCache.Length) 
                // If the cache already contains the currently requested item range -> no need to perform another cache operation
                // we can now just return   
                return;

            var length = curEndIndex - curStartIndex + 1;
            _firstItemInCache = curStartIndex;
            // The old array is replaced rather than merged, so rows outside the new range are
            // built again when requested.
            _wtlistViewItemsCache = new ListViewItem[length];
            for (Int32 i = 0; i < length; i++)
            {
                _wtlistViewItemsCache[i] = GetWtListItem(wtNodeRoot, i + _firstItemInCache, _tagsFilter);
            }
        }

        /// <summary>
        /// The tree must not be empty here. An error node has no Tag, and GetWtListItem answers a
        /// null node with a placeholder, so e.Item is never left null.
        /// </summary>
        private void OnListView_wtTags_RetrieveVirtualItem(Object sender, RetrieveVirtualItemEventArgs e)
        {
            var rootNode = _treeView_wt.SelectedNode ?? RootNode;
            // Reached only when the tree has no nodes at all; after a load the tree always holds
            // the root or an error node.
            if (rootNode == null) 
                throw new WebServiceWideTrackException(Resources.Strings.WideTrackNodeNotSelected);
            var wtNodeRoot = (WtNodeItem)rootNode.Tag;

            var curItemIndex = e.ItemIndex;
            if (_wtlistViewItemsCache != null && 
                curItemIndex >= _firstItemInCache &&
                curItemIndex < _firstItemInCache + _wtlistViewItemsCache.Length)
            {
                // Index 30 with _firstItemInCache at 20 reads slot 10.
                e.Item = _wtlistViewItemsCache[curItemIndex - _firstItemInCache];
            }
            else
            {
                e.Item = GetWtListItem(wtNodeRoot, curItemIndex, _tagsFilter);
            }
        }

        /// <summary>
        /// Only a click on the state image toggles. The checked state lives in _checkedItems, and
        /// the list item is only updated to match.
        /// </summary>
        private void OnListView_wtTags_MouseClick(object sender, MouseEventArgs e)
        {
            var hti = _listView_wtTags.HitTest(e.X, e.Y);
            // Clicks on the label or elsewhere in the row leave the check state unchanged.
            if (hti.Location == ListViewHitTestLocations.StateImage)
            {
                var item = hti.Item;
                var tagItem = (WtTagItem)item.Tag;
                if (tagItem == null) return;
                if (_checkedItems.Contains(tagItem.Id))
                {
                    _checkedItems.Remove(tagItem.Id);
                    CheckWtListItems(false, item);
                }
                else
                {
                    var checkedItem = new CheckedTagItem(tagItem);
                    _checkedItems.Add(checkedItem);
                    CheckWtListItems(true, item);
                }
                // The grid is resized after each toggle, so the new or removed row shows at once.
                InitializeCheckedDataGrid();
            }
        }

        private void OnListView_wtTags_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            var hti = _listView_wtTags.HitTest(e.X, e.Y);
            // Double-clicking the label toggles the tag the same way a click on the state image
            // does.
            if (hti.Location == ListViewHitTestLocations.Label)
            {
                var item = hti.Item;
                var tagItem = (WtTagItem)item.Tag;
                if (tagItem == null) return;
                if (_checkedItems.Contains(tagItem.Id))
                {
                    _checkedItems.Remove(tagItem.Id);
                    item.Checked = false;
                    CheckWtListItems(false, item);
                }
                else
                {
                    var checkedItem = new CheckedTagItem(tagItem);
                    _checkedItems.Add(checkedItem);
                    CheckWtListItems(true, item);
                }
                InitializeCheckedDataGrid();
            }
        }

        #endregion

        #region CheckedTagsDataGrid Event handling

        /// <summary>
        /// Rows past the collection end can be requested while RowCount is changing; they are left
        /// empty.
        /// </summary>
        private void OnDataGridView_checkedTags_CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            var rowIndex = e.RowIndex;
            if (rowIndex >= _checkedItems.Count) return;

            var colIndex = e.ColumnIndex;
            var item = _checkedItems[rowIndex];
            // Columns are matched by each column's current Index, not by a fixed number, so this
            // keeps working if the column positions change.
            if (_column_Name.Index == colIndex)
            {
                e.Value = item.Name;
            }
            else if (_column_fullName.Index == colIndex)
            {
                e.Value = item.FullName;
            }
        }

        /// <summary>
        /// Only the first column sorts, always by full name with an ordinal comparison. The order
        /// cycles None, then ascending, then descending, then ascending again. Sorting reorders the
        /// collection itself, so row indices change with it.
        /// </summary>
        private void OnDataGridView_checkedTags_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.ColumnIndex == 0)
            {
                switch (_dataGridView_checkedTags.Columns[e.ColumnIndex].HeaderCell.SortGlyphDirection)
                {
                    // None occurs only before the first sort click; after that the glyph
                    // alternates between Ascending and Descending.
                    case SortOrder.None:
                        _checkedItems.OrderByFullName();
                        _dataGridView_checkedTags.Columns[e.ColumnIndex].HeaderCell.SortGlyphDirection = SortOrder.Ascending;
                        break;
                    case SortOrder.Ascending:
                        _checkedItems.OrderByDescendingByFullName();
                        _dataGridView_checkedTags.Columns[e.ColumnIndex].HeaderCell.SortGlyphDirection = SortOrder.Descending;
                        break;
                    case SortOrder.Descending:
                        _checkedItems.OrderByFullName();
                        _dataGridView_checkedTags.Columns[e.ColumnIndex].HeaderCell.SortGlyphDirection = SortOrder.Ascending;
                        break;
                }
                // Invalidate is enough because the row count is unchanged, and the cells are read
                // again through CellValueNeeded.
                _dataGridView_checkedTags.Invalidate();
            }
        }

        /// <summary>
        /// Linear search of the wrong tags for each row that is asked for.
        /// </summary>
        private void OnDataGridView_checkedTags_RowErrorTextNeeded(object sender, DataGridViewRowErrorTextNeededEventArgs e)
        {
            var rowIndex = e.RowIndex;
            if (rowIndex >= _checkedItems.Count) return;
            // The id is read when the row is displayed, so the error text follows its tag after
            // sorting or removals.
            Guid checkedTagId = _checkedItems[rowIndex].Id;
            var wrongTag = _wrongTags.FirstOrDefault(wrt => wrt.TagId == checkedTagId);
            if (wrongTag != null)
            {
                e.ErrorText = ErrorProvider[wrongTag.ErrorCode];
            }
        }

        #endregion

        #region Component Designer generated code

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private IContainer components = null;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(Boolean disposing)
		{
			if (disposing && (components != null))
			{
				// components owns the state image list, which was created with it in
				// InitializeComponent.
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources =
				new System.ComponentModel.ComponentResourceManager(typeof (SelectWideTrackTagsControl));
			_splitContainer_wtconnector = new System.Windows.Forms.SplitContainer();
			_splitContainer_treelist = new System.Windows.Forms.SplitContainer();
			_treeView_wt = new System.Windows.Forms.TreeView();
			_toolStrip_tree = new System.Windows.Forms.ToolStrip();
			_toolStripButton_refresh = new System.Windows.Forms.ToolStripButton();
			_toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			_toolStripButton_showSubBranchesItems = new System.Windows.Forms.ToolStripButton();
			_label_sources = new System.Windows.Forms.Label();
			_listView_wtTags = new System.Windows.Forms.ListView();
			_columnHeader_name = new System.Windows.Forms.ColumnHeader();
			_columnHeader_fullName = new System.Windows.Forms.ColumnHeader();
			_imageList_checkState = new System.Windows.Forms.ImageList(components);
			_toolStrip_wtTags = new System.Windows.Forms.ToolStrip();
			_toolStripButton_selectAll = new System.Windows.Forms.ToolStripButton();
			_toolStripTextBox_wtTagsMask = new System.Windows.Forms.ToolStripTextBox();
			_toolStripButton_selectByMask = new System.Windows.Forms.ToolStripButton();
			_toolStripButton_refreshTags = new System.Windows.Forms.ToolStripButton();
			_toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			_toolStripButton_checkSelectedTags = new System.Windows.Forms.ToolStripButton();
			_toolStripButton_uncheckSelectedTags = new System.Windows.Forms.ToolStripButton();
			_toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
			_toolStripButton_checkAll = new System.Windows.Forms.ToolStripButton();
			_toolStripButton_uncheckAll = new System.Windows.Forms.ToolStripButton();
            _toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
			_toolStripLabel_tagsCount = new System.Windows.Forms.ToolStripLabel();
			_label_wtItems = new System.Windows.Forms.Label();
			_dataGridView_checkedTags = new System.Windows.Forms.DataGridView();
			_dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			_dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			_column_Name = new System.Windows.Forms.DataGridViewTextBoxColumn();
			_column_fullName = new System.Windows.Forms.DataGridViewTextBoxColumn();
			_toolStrip_tags = new System.Windows.Forms.ToolStrip();
			_toolStripButton_selectAllCheckedTags = new System.Windows.Forms.ToolStripButton();
			_toolStripTextBox_checkedTagsMask = new System.Windows.Forms.ToolStripTextBox();
			_toolStripButton_selectByMaskCheckedTags = new System.Windows.Forms.ToolStripButton();
			_toolStripButton_refreshCheckedTags = new System.Windows.Forms.ToolStripButton();
			_toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
			_toolStripButton_removeSelectedCheckedTags = new System.Windows.Forms.ToolStripButton();
			_toolStripButton_removeAllCheckedTags = new System.Windows.Forms.ToolStripButton();
		    _toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
		    _toolStripButton_verifyCheckedTags = new System.Windows.Forms.ToolStripButton();
			_toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
			_toolStripLabel_checkedTagsCount = new System.Windows.Forms.ToolStripLabel();
			_label_selectedTags = new System.Windows.Forms.Label();
			_groupBox_widetracktags = new System.Windows.Forms.GroupBox();
			_splitContainer_wtconnector.Panel1.SuspendLayout();
			_splitContainer_wtconnector.Panel2.SuspendLayout();
			_splitContainer_wtconnector.SuspendLayout();
			_splitContainer_treelist.Panel1.SuspendLayout();
			_splitContainer_treelist.Panel2.SuspendLayout();
			_splitContainer_treelist.SuspendLayout();
			_toolStrip_tree.SuspendLayout();
			_toolStrip_wtTags.SuspendLayout();
			((System.ComponentModel.ISupportInitialize) (_dataGridView_checkedTags)).BeginInit();
			_toolStrip_tags.SuspendLayout();
			_groupBox_widetracktags.SuspendLayout();
			SuspendLayout();
			// 
			// _splitContainer_wtconnector
			// 
			_splitContainer_wtconnector.AccessibleDescription = null;
			_splitContainer_wtconnector.AccessibleName = null;
			resources.ApplyResources(_splitContainer_wtconnector, "_splitContainer_wtconnector");
			_splitContainer_wtconnector.BackgroundImage = null;
			_splitContainer_wtconnector.Font = null;
			_splitContainer_wtconnector.Name = "_splitContainer_wtconnector";
			// 
			// _splitContainer_wtconnector.Panel1
			// 
			_splitContainer_wtconnector.Panel1.AccessibleDescription = null;
			_splitContainer_wtconnector.Panel1.AccessibleName = null;
			resources.ApplyResources(_splitContainer_wtconnector.Panel1, "_splitContainer_wtconnector.Panel1");
			_splitContainer_wtconnector.Panel1.BackgroundImage = null;
			_splitContainer_wtconnector.Panel1.Controls.Add(_splitContainer_treelist);
			_splitContainer_wtconnector.Panel1.Font = null;
			// 
			// _splitContainer_wtconnector.Panel2
			// 
			_splitContainer_wtconnector.Panel2.AccessibleDescription = null;
			_splitContainer_wtconnector.Panel2.AccessibleName = null;
			resources.ApplyResources(_splitContainer_wtconnector.Panel2, "_splitContainer_wtconnector.Panel2");
			_splitContainer_wtconnector.Panel2.BackgroundImage = null;
			_splitContainer_wtconnector.Panel2.Controls.Add(_dataGridView_checkedTags);
			_splitContainer_wtconnector.Panel2.Controls.Add(_toolStrip_tags);
			_splitContainer_wtconnector.Panel2.Controls.Add(_label_selectedTags);
			_splitContainer_wtconnector.Panel2.Font = null;
			// 
			// _splitContainer_treelist
			// 
			_splitContainer_treelist.AccessibleDescription = null;
			_splitContainer_treelist.AccessibleName = null;
			resources.ApplyResources(_splitContainer_treelist, "_splitContainer_treelist");
			_splitContainer_treelist.BackgroundImage = null;
			_splitContainer_treelist.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
			_splitContainer_treelist.Font = null;
			_splitContainer_treelist.Name = "_splitContainer_treelist";
			// 
			// _splitContainer_treelist.Panel1
			// 
			_splitContainer_treelist.Panel1.AccessibleDescription = null;
			_splitContainer_treelist.Panel1.AccessibleName = null;
			resources.ApplyResources(_splitContainer_treelist.Panel1, "_splitContainer_treelist.Panel1");
			_splitContainer_treelist.Panel1.BackgroundImage = null;
			_splitContainer_treelist.Panel1.Controls.Add(_treeView_wt);
			_splitContainer_treelist.Panel1.Controls.Add(_toolStrip_tree);
			_splitContainer_treelist.Panel1.Controls.Add(_label_sources);
			_splitContainer_treelist.Panel1.Font = null;
			// 
			// _splitContainer_treelist.Panel2
			// 
			_splitContainer_treelist.Panel2.AccessibleDescription = null;
			_splitContainer_treelist.Panel2.AccessibleName = null;
			resources.ApplyResources(_splitContainer_treelist.Panel2, "_splitContainer_treelist.Panel2");
			_splitContainer_treelist.Panel2.BackgroundImage = null;
			_splitContainer_treelist.Panel2.Controls.Add(_listView_wtTags);
			_splitContainer_treelist.Panel2.Controls.Add(_toolStrip_wtTags);
			_splitContainer_treelist.Panel2.Controls.Add(_label_wtItems);
			_splitContainer_treelist.Panel2.Font = null;
			// 
			// _treeView_wt
			// 
			_treeView_wt.AccessibleDescription = null;
			_treeView_wt.AccessibleName = null;
			resources.ApplyResources(_treeView_wt, "_treeView_wt");
			_treeView_wt.BackgroundImage = null;
			_treeView_wt.Font = null;
			_treeView_wt.Name = "_treeView_wt";
			_treeView_wt.AfterSelect += OnTreeView_wt_AfterSelect;
			_treeView_wt.AfterExpand += OnTreeView_wt_AfterExpand;
			// 
			// _toolStrip_tree
			// 
			_toolStrip_tree.AccessibleDescription = null;
			_toolStrip_tree.AccessibleName = null;
			resources.ApplyResources(_toolStrip_tree, "_toolStrip_tree");
			_toolStrip_tree.BackgroundImage = null;
			_toolStrip_tree.Font = null;
			_toolStrip_tree.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			_toolStrip_tree.Items.AddRange(new System.Windows.Forms.ToolStripItem[]
			                                      	{_toolStripButton_refresh, _toolStripSeparator1, _toolStripButton_showSubBranchesItems});
			_toolStrip_tree.Name = "_toolStrip_tree";
			_toolStrip_tree.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
			// 
			// _toolStripButton_refresh
			// 
			_toolStripButton_refresh.AccessibleDescription = null;
			_toolStripButton_refresh.AccessibleName = null;
			resources.ApplyResources(_toolStripButton_refresh, "_toolStripButton_refresh");
			_toolStripButton_refresh.BackgroundImage = null;
			_toolStripButton_refresh.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			_toolStripButton_refresh.Name = "_toolStripButton_refresh";
			_toolStripButton_refresh.Click += OnToolStripButton_refresh_Click;
			// 
			// _toolStripSeparator1
			// 
			_toolStripSeparator1.AccessibleDescription = null;
			_toolStripSeparator1.AccessibleName = null;
			resources.ApplyResources(_toolStripSeparator1, "_toolStripSeparator1");
			_toolStripSeparator1.Name = "_toolStripSeparator1";
			// 
			// _toolStripButton_showSubBranchesItems
			// 
			_toolStripButton_showSubBranchesItems.AccessibleDescription = null;
			_toolStripButton_showSubBranchesItems.AccessibleName = null;
            resources.ApplyResources(_toolStripButton_showSubBranchesItems, "_toolStripButton_showSubBranchesItems");
			_toolStripButton_showSubBranchesItems.BackgroundImage = null;
			_toolStripButton_showSubBranchesItems.CheckOnClick = true;
			_toolStripButton_showSubBranchesItems.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			_toolStripButton_showSubBranchesItems.Name = "_toolStripButton_showSubBranchesItems";
			_toolStripButton_showSubBranchesItems.Click += OnToolStripButton_showSubBranchesItems_Click;
			// 
			// _label_sources
			// 
			_label_sources.AccessibleDescription = null;
			_label_sources.AccessibleName = null;
			resources.ApplyResources(_label_sources, "_label_sources");
			_label_sources.Font = null;
			_label_sources.Name = "_label_sources";
			// 
			// _listView_wtTags
			// 
			_listView_wtTags.AccessibleDescription = null;
			_listView_wtTags.AccessibleName = null;
			resources.ApplyResources(_listView_wtTags, "_listView_wtTags");
			_listView_wtTags.BackgroundImage = null;
			_listView_wtTags.CheckBoxes = true;
			_listView_wtTags.Columns.AddRange(new System.Windows.Forms.ColumnHeader[]
			                                 	{_columnHeader_name, _columnHeader_fullName});
			_listView_wtTags.Font = null;
			_listView_wtTags.FullRowSelect = true;
			_listView_wtTags.GridLines = true;
			_listView_wtTags.HideSelection = false;
			_listView_wtTags.Name = "_listView_wtTags";
			_listView_wtTags.ShowItemToolTips = true;
			_listView_wtTags.StateImageList = _imageList_checkState;
			_listView_wtTags.UseCompatibleStateImageBehavior = false;
			_listView_wtTags.View = System.Windows.Forms.View.Details;
			_listView_wtTags.VirtualMode = true;
			_listView_wtTags.MouseDoubleClick += OnListView_wtTags_MouseDoubleClick;
			_listView_wtTags.MouseClick += OnListView_wtTags_MouseClick;
			_listView_wtTags.RetrieveVirtualItem += OnListView_wtTags_RetrieveVirtualItem;
			_listView_wtTags.CacheVirtualItems += OnListView_wtTags_CacheVirtualItems;
			// 
			// _columnHeader_name
			// 
			resources.ApplyResources(_columnHeader_name, "_columnHeader_name");
			// 
			// _columnHeader_fullName
			// 
			resources.ApplyResources(_columnHeader_fullName, "_columnHeader_fullName");
			// 
			// _imageList_checkState
			// 
			_imageList_checkState.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			resources.ApplyResources(_imageList_checkState, "_imageList_checkState");
			_imageList_checkState.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// _toolStrip_wtTags
			// 
			_toolStrip_wtTags.AccessibleDescription = null;
			_toolStrip_wtTags.AccessibleName = null;
			resources.ApplyResources(_toolStrip_wtTags, "_toolStrip_wtTags");
			_toolStrip_wtTags.BackgroundImage = null;
			_toolStrip_wtTags.Font = null;
			_toolStrip_wtTags.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			_toolStrip_wtTags.Items.AddRange(new System.Windows.Forms.ToolStripItem[]
			                                    	{
			                                    		_toolStripButton_selectAll,
			                                    		_toolStripTextBox_wtTagsMask,
			                                    		_toolStripButton_selectByMask,
			                                    		_toolStripButton_refreshTags,
			                                    		_toolStripSeparator2,
			                                    		_toolStripButton_checkSelectedTags,
			                                    		_toolStripButton_uncheckSelectedTags,
			                                    		_toolStripSeparator3,
			                                    		_toolStripButton_checkAll,
			                                    		_toolStripButton_uncheckAll,
			                                    		_toolStripSeparator6,
			                                    		_toolStripLabel_tagsCount
			                                    	});
			_toolStrip_wtTags.Name = "_toolStrip_wtTags";
			_toolStrip_wtTags.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
			// 
			// _toolStripButton_selectAll
			// 
			_toolStripButton_selectAll.AccessibleDescription = null;
			_toolStripButton_selectAll.AccessibleName = null;
			resources.ApplyResources(_toolStripButton_selectAll, "_toolStripButton_selectAll");
			_toolStripButton_selectAll.BackgroundImage = null;
			_toolStripButton_selectAll.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			_toolStripButton_selectAll.Name = "_toolStripButton_selectAll";
			_toolStripButton_selectAll.Click += OnToolStripButton_selectAll_Click;
			// 
			// _toolStripTextBox_wtTagsMask
			// 
			_toolStripTextBox_wtTagsMask.AccessibleDescription = null;
			_toolStripTextBox_wtTagsMask.AccessibleName = null;
			resources.ApplyResources(_toolStripTextBox_wtTagsMask, "_toolStripTextBox_wtTagsMask");
			_toolStripTextBox_wtTagsMask.Name = "_toolStripTextBox_wtTagsMask";
			// 
			// _toolStripButton_selectByMask
			// 
			_toolStripButton_selectByMask.AccessibleDescription = null;
			_toolStripButton_selectByMask.AccessibleName = null;
			resources.ApplyResources(_toolStripButton_selectByMask, "_toolStripButton_selectByMask");
			_toolStripButton_selectByMask.BackgroundImage = null;
			_toolStripButton_selectByMask.CheckOnClick = true;
			_toolStripButton_selectByMask.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			_toolStripButton_selectByMask.Name = "_toolStripButton_selectByMask";
			_toolStripButton_selectByMask.Click += OnToolStripButton_selectByMask_Click;
			// 
			// _toolStripButton_refreshTags
			// 
			_toolStripButton_refreshTags.AccessibleDescription = null;
			_toolStripButton_refreshTags.AccessibleName = null;
			resources.ApplyResources(_toolStripButton_refreshTags, "_toolStripButton_refreshTags");
			_toolStripButton_refreshTags.BackgroundImage = null;
			_toolStripButton_refreshTags.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			_toolStripButton_refreshTags.Name = "_toolStripButton_refreshTags";
			_toolStripButton_refreshTags.Click += OnToolStripButton_refreshTags_Click;
			// 
			// _toolStripSeparator2
			// 
			_toolStripSeparator2.AccessibleDescription = null;
			_toolStripSeparator2.AccessibleName = null;
			resources.ApplyResources(_toolStripSeparator2, "_toolStripSeparator2");
			_toolStripSeparator2.Name = "_toolStripSeparator2";
			// 
			// _toolStripButton_checkSelectedTags
			// 
			_toolStripButton_checkSelectedTags.AccessibleDescription = null;
			_toolStripButton_checkSelectedTags.AccessibleName = null;
			resources.ApplyResources(_toolStripButton_checkSelectedTags, "_toolStripButton_checkSelectedTags");
			_toolStripButton_checkSelectedTags.BackgroundImage = null;
			_toolStripButton_checkSelectedTags.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			_toolStripButton_checkSelectedTags.Name = "_toolStripButton_checkSelectedTags";
			_toolStripButton_checkSelectedTags.Click += OnToolStripButton_checkSelectedTags_Click;
			// 
			// _toolStripButton_uncheckSelectedTags
			// 
			_toolStripButton_uncheckSelectedTags.AccessibleDescription = null;
			_toolStripButton_uncheckSelectedTags.AccessibleName = null;
			resources.ApplyResources(_toolStripButton_uncheckSelectedTags, "_toolStripButton_uncheckSelectedTags");
			_toolStripButton_uncheckSelectedTags.BackgroundImage = null;
			_toolStripButton_uncheckSelectedTags.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			_toolStripButton_uncheckSelectedTags.Name = "_toolStripButton_uncheckSelectedTags";
			_toolStripButton_uncheckSelectedTags.Click += OnToolStripButton_uncheckSelectedTags_Click;
			// 
			// _toolStripSeparator3
			// 
			_toolStripSeparator3.AccessibleDescription = null;
			_toolStripSeparator3.AccessibleName = null;
			resources.ApplyResources(_toolStripSeparator3, "_toolStripSeparator3");
			_toolStripSeparator3.Name = "_toolStripSeparator3";
			// 
			// _toolStripButton_checkAll
			// 
			_toolStripButton_checkAll.AccessibleDescription = null;
			_toolStripButton_checkAll.AccessibleName = null;
			resources.ApplyResources(_toolStripButton_checkAll, "_toolStripButton_checkAll");
			_toolStripButton_checkAll.BackgroundImage = null;
			_toolStripButton_checkAll.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			_toolStripButton_checkAll.Name = "_toolStripButton_checkAll";
			_toolStripButton_checkAll.Click += OnToolStripButton_checkAll_Click;
			// 
			// _toolStripButton_uncheckAll
			// 
			_toolStripButton_uncheckAll.AccessibleDescription = null;
			_toolStripButton_uncheckAll.AccessibleName = null;
			resources.ApplyResources(_toolStripButton_uncheckAll, "_toolStripButton_uncheckAll");
			_toolStripButton_uncheckAll.BackgroundImage = null;
			_toolStripButton_uncheckAll.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			_toolStripButton_uncheckAll.Name = "_toolStripButton_uncheckAll";
			_toolStripButton_uncheckAll.Click += OnToolStripButton_uncheckAll_Click;
            // 
            // _toolStripSeparator6
            // 
            _toolStripSeparator6.AccessibleDescription = null;
            _toolStripSeparator6.AccessibleName = null;
            resources.ApplyResources(_toolStripSeparator6, "_toolStripSeparator6");
            _toolStripSeparator6.Name = "_toolStripSeparator6";
			// 
			// _toolStripLabel_tagsCount
			// 
			_toolStripLabel_tagsCount.AccessibleDescription = null;
			_toolStripLabel_tagsCount.AccessibleName = null;
			resources.ApplyResources(_toolStripLabel_tagsCount, "_toolStripLabel_tagsCount");
			_toolStripLabel_tagsCount.BackgroundImage = null;
			_toolStripLabel_tagsCount.Name = "_toolStripLabel_tagsCount";
			// 
			// _label_wtItems
			// 
			_label_wtItems.AccessibleDescription = null;
			_label_wtItems.AccessibleName = null;
			resources.ApplyResources(_label_wtItems, "_label_wtItems");
			_label_wtItems.Font = null;
			_label_wtItems.Name = "_label_wtItems";
			// 
			// _dataGridView_checkedTags
			// 
			_dataGridView_checkedTags.AccessibleDescription = null;
			_dataGridView_checkedTags.AccessibleName = null;
		    _dataGridView_checkedTags.AllowUserToAddRows = false;
		    _dataGridView_checkedTags.AllowUserToDeleteRows = false;
			resources.ApplyResources(_dataGridView_checkedTags, "_dataGridView_checkedTags");
			_dataGridView_checkedTags.BackgroundColor = System.Drawing.SystemColors.Window;
			_dataGridView_checkedTags.BackgroundImage = null;
			_dataGridView_checkedTags.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			_dataGridView_checkedTags.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			_dataGridView_checkedTags.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[]
			                                          	{_column_Name, _column_fullName});
			_dataGridView_checkedTags.Font = null;
			_dataGridView_checkedTags.Name = "_dataGridView_checkedTags";
			_dataGridView_checkedTags.ReadOnly = true;
			_dataGridView_checkedTags.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			_dataGridView_checkedTags.VirtualMode = true;
            _dataGridView_checkedTags.ColumnHeaderMouseClick += OnDataGridView_checkedTags_ColumnHeaderMouseClick;
            _dataGridView_checkedTags.CellValueNeeded += OnDataGridView_checkedTags_CellValueNeeded;
		    _dataGridView_checkedTags.RowErrorTextNeeded += OnDataGridView_checkedTags_RowErrorTextNeeded;
			// 
			// _dataGridViewTextBoxColumn1
			// 
			_dataGridViewTextBoxColumn1.FillWeight = 400F;
			resources.ApplyResources(_dataGridViewTextBoxColumn1, "_dataGridViewTextBoxColumn1");
			_dataGridViewTextBoxColumn1.Name = "_dataGridViewTextBoxColumn1";
			_dataGridViewTextBoxColumn1.ReadOnly = true;
			// 
			// _dataGridViewTextBoxColumn2
			// 
			_dataGridViewTextBoxColumn2.FillWeight = 200F;
			resources.ApplyResources(_dataGridViewTextBoxColumn2, "_dataGridViewTextBoxColumn2");
			_dataGridViewTextBoxColumn2.Name = "_dataGridViewTextBoxColumn2";
			// 
			// _column_Name
			// 
			resources.ApplyResources(_column_Name, "_column_Name");
			_column_Name.FillWeight = 400F;
			_column_Name.Name = "_column_Name";
			_column_Name.ReadOnly = true;
			// 
			// _column_fullName
			// 
			resources.ApplyResources(_column_fullName, "_column_fullName");
			_column_fullName.FillWeight = 670F;
			_column_fullName.Name = "_column_fullName";
			_column_fullName.ReadOnly = true;
			// 
			// _toolStrip_tags
			// 
			_toolStrip_tags.AccessibleDescription = null;
			_toolStrip_tags.AccessibleName = null;
			resources.ApplyResources(_toolStrip_tags, "_toolStrip_tags");
			_toolStrip_tags.BackgroundImage = null;
			_toolStrip_tags.Font = null;
			_toolStrip_tags.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			_toolStrip_tags.Items.AddRange(new System.Windows.Forms.ToolStripItem[]
			                                    	{
			                                    		_toolStripButton_selectAllCheckedTags,
			                                    		_toolStripTextBox_checkedTagsMask,
			                                    		_toolStripButton_selectByMaskCheckedTags,
			                                    		_toolStripButton_refreshCheckedTags,
			                                    		_toolStripSeparator4,
			                                    		_toolStripButton_removeSelectedCheckedTags,
			                                    		_toolStripButton_removeAllCheckedTags,
			                                    		_toolStripSeparator5,
			                                    		_toolStripButton_verifyCheckedTags,
			                                    		_toolStripSeparator7,
			                                    		_toolStripLabel_checkedTagsCount
			                                    	});
			_toolStrip_tags.Name = "_toolStrip_tags";
			_toolStrip_tags.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
			// 
			// _toolStripButton_selectAllCheckedTags
			// 
			_toolStripButton_selectAllCheckedTags.AccessibleDescription = null;
			_toolStripButton_selectAllCheckedTags.AccessibleName = null;
			resources.ApplyResources(_toolStripButton_selectAllCheckedTags, "_toolStripButton_selectAllCheckedTags");
			_toolStripButton_selectAllCheckedTags.BackgroundImage = null;
			_toolStripButton_selectAllCheckedTags.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			_toolStripButton_selectAllCheckedTags.Name = "_toolStripButton_selectAllCheckedTags";
			_toolStripButton_selectAllCheckedTags.Click += OnToolStripButton_selectAllCheckedTags_Click;
			// 
			// _toolStripTextBox_checkedTagsMask
			// 
			_toolStripTextBox_checkedTagsMask.AccessibleDescription = null;
			_toolStripTextBox_checkedTagsMask.AccessibleName = null;
			resources.ApplyResources(_toolStripTextBox_checkedTagsMask, "_toolStripTextBox_checkedTagsMask");
			_toolStripTextBox_checkedTagsMask.Name = "_toolStripTextBox_checkedTagsMask";
			// 
			// _toolStripButton_selectByMaskCheckedTags
			// 
			_toolStripButton_selectByMaskCheckedTags.AccessibleDescription = null;
			_toolStripButton_selectByMaskCheckedTags.AccessibleName = null;
			resources.ApplyResources(_toolStripButton_selectByMaskCheckedTags, "_toolStripButton_selectByMaskCheckedTags");
			_toolStripButton_selectByMaskCheckedTags.BackgroundImage = null;
			_toolStripButton_selectByMaskCheckedTags.CheckOnClick = true;
			_toolStripButton_selectByMaskCheckedTags.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			_toolStripButton_selectByMaskCheckedTags.Name = "_toolStripButton_selectByMaskCheckedTags";
			_toolStripButton_selectByMaskCheckedTags.Click += OnToolStripButton_selectByMaskCheckedTags_Click;
			// 
			// _toolStripButton_refreshCheckedTags
			// 
			_toolStripButton_refreshCheckedTags.AccessibleDescription = null;
			_toolStripButton_refreshCheckedTags.AccessibleName = null;
			resources.ApplyResources(_toolStripButton_refreshCheckedTags, "_toolStripButton_refreshCheckedTags");
			_toolStripButton_refreshCheckedTags.BackgroundImage = null;
			_toolStripButton_refreshCheckedTags.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			_toolStripButton_refreshCheckedTags.Name = "_toolStripButton_refreshCheckedTags";
			_toolStripButton_refreshCheckedTags.Click += OnToolStripButton_refreshCheckedTags_Click;
			// 
			// _toolStripSeparator4
			// 
			_toolStripSeparator4.AccessibleDescription = null;
			_toolStripSeparator4.AccessibleName = null;
			resources.ApplyResources(_toolStripSeparator4, "_toolStripSeparator4");
			_toolStripSeparator4.Name = "_toolStripSeparator4";
			// 
			// _toolStripButton_removeSelectedCheckedTags
			// 
			_toolStripButton_removeSelectedCheckedTags.AccessibleDescription = null;
			_toolStripButton_removeSelectedCheckedTags.AccessibleName = null;
			resources.ApplyResources(_toolStripButton_removeSelectedCheckedTags, "_toolStripButton_removeSelectedCheckedTags");
			_toolStripButton_removeSelectedCheckedTags.BackgroundImage = null;
			_toolStripButton_removeSelectedCheckedTags.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			_toolStripButton_removeSelectedCheckedTags.Name = "_toolStripButton_removeSelectedCheckedTags";
			_toolStripButton_removeSelectedCheckedTags.Click += OnToolStripButton_removeSelectedCheckedTags_Click;
			// 
			// _toolStripButton_removeAllCheckedTags
			// 
			_toolStripButton_removeAllCheckedTags.AccessibleDescription = null;
			_toolStripButton_removeAllCheckedTags.AccessibleName = null;
			resources.ApplyResources(_toolStripButton_removeAllCheckedTags, "_toolStripButton_removeAllCheckedTags");
			_toolStripButton_removeAllCheckedTags.BackgroundImage = null;
			_toolStripButton_removeAllCheckedTags.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			_toolStripButton_removeAllCheckedTags.Name = "_toolStripButton_removeAllCheckedTags";
			_toolStripButton_removeAllCheckedTags.Click += OnToolStripButton_removeAllCheckedTags_Click;
            // 
            // _toolStripSeparator5
            // 
            _toolStripSeparator5.AccessibleDescription = null;
            _toolStripSeparator5.AccessibleName = null;
            resources.ApplyResources(_toolStripSeparator5, "_toolStripSeparator5");
            _toolStripSeparator5.Name = "_toolStripSeparator5";
			// 
			// _toolStripButton_verifyCheckedTags
			// 
			_toolStripButton_verifyCheckedTags.AccessibleDescription = null;
			_toolStripButton_verifyCheckedTags.AccessibleName = null;
			resources.ApplyResources(_toolStripButton_verifyCheckedTags, "_toolStripButton_verifyCheckedTags");
			_toolStripButton_verifyCheckedTags.BackgroundImage = null;
			_toolStripButton_verifyCheckedTags.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			_toolStripButton_verifyCheckedTags.Name = "_toolStripButton_verifyCheckedTags";
			_toolStripButton_verifyCheckedTags.Click += OnToolStripButton_verifyCheckedTags_Click;
			// 
			// _toolStripSeparator7
			// 
			_toolStripSeparator7.AccessibleDescription = null;
			_toolStripSeparator7.AccessibleName = null;
			resources.ApplyResources(_toolStripSeparator7, "_toolStripSeparator7");
			_toolStripSeparator7.Name = "_toolStripSeparator7";
			// 
			// _toolStripLabel_checkedTagsCount
			// 
			_toolStripLabel_checkedTagsCount.AccessibleDescription = null;
			_toolStripLabel_checkedTagsCount.AccessibleName = null;
			resources.ApplyResources(_toolStripLabel_checkedTagsCount, "_toolStripLabel_checkedTagsCount");
			_toolStripLabel_checkedTagsCount.BackgroundImage = null;
			_toolStripLabel_checkedTagsCount.Name = "_toolStripLabel_checkedTagsCount";
			// 
			// _label_selectedTags
			// 
			_label_selectedTags.AccessibleDescription = null;
			_label_selectedTags.AccessibleName = null;
			resources.ApplyResources(_label_selectedTags, "_label_selectedTags");
			_label_selectedTags.Font = null;
			_label_selectedTags.Name = "_label_selectedTags";
			// 
			// _groupBox_widetracktags
			// 
			_groupBox_widetracktags.AccessibleDescription = null;
			_groupBox_widetracktags.AccessibleName = null;
			resources.ApplyResources(_groupBox_widetracktags, "_groupBox_widetracktags");
			_groupBox_widetracktags.BackgroundImage = null;
			_groupBox_widetracktags.Controls.Add(_splitContainer_wtconnector);
			_groupBox_widetracktags.Font = null;
			_groupBox_widetracktags.Name = "_groupBox_widetracktags";
			_groupBox_widetracktags.TabStop = false;
			// 
			// SelectWideTrackTagsControl
			// 
			AccessibleDescription = null;
			AccessibleName = null;
			resources.ApplyResources(this, "$this");
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			BackgroundImage = null;
			Controls.Add(_groupBox_widetracktags);
			DoubleBuffered = true;
			Font = null;
			Name = "SelectWideTrackTagsControl";
			Load += OnSelectWideTrackTagsControl_Load;
			_splitContainer_wtconnector.Panel1.ResumeLayout(false);
			_splitContainer_wtconnector.Panel2.ResumeLayout(false);
			_splitContainer_wtconnector.Panel2.PerformLayout();
			_splitContainer_wtconnector.ResumeLayout(false);
			_splitContainer_treelist.Panel1.ResumeLayout(false);
			_splitContainer_treelist.Panel1.PerformLayout();
			_splitContainer_treelist.Panel2.ResumeLayout(false);
			_splitContainer_treelist.Panel2.PerformLayout();
			_splitContainer_treelist.ResumeLayout(false);
			_toolStrip_tree.ResumeLayout(false);
			_toolStrip_tree.PerformLayout();
			_toolStrip_wtTags.ResumeLayout(false);
			_toolStrip_wtTags.PerformLayout();
			((System.ComponentModel.ISupportInitialize) (_dataGridView_checkedTags)).EndInit();
			_toolStrip_tags.ResumeLayout(false);
			_toolStrip_tags.PerformLayout();
			_groupBox_widetracktags.ResumeLayout(false);
			ResumeLayout(false);
		}

		#endregion

		#endregion

        #region Vars

        private System.Windows.Forms.SplitContainer _splitContainer_wtconnector;
		private System.Windows.Forms.SplitContainer _splitContainer_treelist;
		private System.Windows.Forms.TreeView _treeView_wt;
		private System.Windows.Forms.ToolStrip _toolStrip_tree;
		private System.Windows.Forms.ToolStripButton _toolStripButton_refresh;
		private System.Windows.Forms.ToolStripSeparator _toolStripSeparator1;
		/// <summary>
		/// CheckOnClick toggle. Its Checked state is both the sub-branch mode for the list and the
		/// deep-scan flag for loading the tree.
		/// </summary>
		private System.Windows.Forms.ToolStripButton _toolStripButton_showSubBranchesItems;
		private System.Windows.Forms.Label _label_sources;
		private System.Windows.Forms.Label _label_wtItems;
		private System.Windows.Forms.ToolStrip _toolStrip_wtTags;
		private System.Windows.Forms.ToolStripTextBox _toolStripTextBox_wtTagsMask;
		private System.Windows.Forms.ToolStripButton _toolStripButton_selectByMask;
		private System.Windows.Forms.ToolStripSeparator _toolStripSeparator2;
		private System.Windows.Forms.ToolStripButton _toolStripButton_checkSelectedTags;
		private System.Windows.Forms.ToolStripButton _toolStripButton_uncheckSelectedTags;
		private System.Windows.Forms.ToolStripSeparator _toolStripSeparator3;
		private System.Windows.Forms.ToolStripButton _toolStripButton_checkAll;
		private System.Windows.Forms.ToolStripButton _toolStripButton_uncheckAll;
		private System.Windows.Forms.ToolStrip _toolStrip_tags;
		private System.Windows.Forms.ToolStripTextBox _toolStripTextBox_checkedTagsMask;
		private System.Windows.Forms.Label _label_selectedTags;
		private System.Windows.Forms.ToolStripButton _toolStripButton_selectByMaskCheckedTags;
		private System.Windows.Forms.ToolStripButton _toolStripButton_selectAllCheckedTags;
		private System.Windows.Forms.ToolStripSeparator _toolStripSeparator4;
		private System.Windows.Forms.ToolStripButton _toolStripButton_removeSelectedCheckedTags;
		private System.Windows.Forms.ToolStripButton _toolStripButton_removeAllCheckedTags;
		private System.Windows.Forms.ToolStripSeparator _toolStripSeparator5;
		private System.Windows.Forms.ToolStripButton _toolStripButton_verifyCheckedTags;
		/// <summary>
		/// Virtual grid over _checkedItems. RowCount is set from the collection, and cells and
		/// error texts are supplied on demand.
		/// </summary>
		private System.Windows.Forms.DataGridView _dataGridView_checkedTags;
		/// <summary>
		/// Virtual list over the tag arrays of the selected node, or of its whole subtree in
		/// sub-branch mode. Rows come from RetrieveVirtualItem.
		/// </summary>
		private System.Windows.Forms.ListView _listView_wtTags;
		private System.Windows.Forms.ColumnHeader _columnHeader_name;
		private System.Windows.Forms.ColumnHeader _columnHeader_fullName;
		private System.Windows.Forms.DataGridViewTextBoxColumn _dataGridViewTextBoxColumn1;
		private System.Windows.Forms.DataGridViewTextBoxColumn _dataGridViewTextBoxColumn2;
		private System.Windows.Forms.ToolStripButton _toolStripButton_selectAll;
		private System.Windows.Forms.ToolStripButton _toolStripButton_refreshTags;
		private System.Windows.Forms.ToolStripButton _toolStripButton_refreshCheckedTags;
    	private System.Windows.Forms.ImageList _imageList_checkState;
        private System.Windows.Forms.DataGridViewTextBoxColumn _column_Name;
        /// <summary>
        /// Its cells hold the dot-joined full name, which SelectCheckedTagsByMask matches against.
        /// </summary>
        private System.Windows.Forms.DataGridViewTextBoxColumn _column_fullName;
        private System.Windows.Forms.GroupBox _groupBox_widetracktags;
        private ToolStripLabel _toolStripLabel_tagsCount;
        private ToolStripLabel _toolStripLabel_checkedTagsCount;
        private ToolStripSeparator _toolStripSeparator6;
        private ToolStripSeparator _toolStripSeparator7;

        /// <summary>
        /// Per-node tag arrays, bounded by the total number of tags and evicted oldest node first.
        /// The limit is checked before the new array is added, so one Add can leave the total above
        /// it until the next Add.
        /// </summary>
        internal sealed class WideTrackTagsCache<TwtTagItem>
        {
            /// <summary>
            /// A limit on the total number of tag items across all nodes, not on the number of
            /// nodes.
            /// </summary>
            private const Int32 DEFAULT_MAX_TAGS_COUNT = 100000;

            private readonly Dictionary<Guid, TwtTagItem[]> _nodeCache;
            /// <summary>
            /// Insertion order of node ids for eviction. It can still hold ids whose arrays were
            /// removed, and it can hold the same id twice.
            /// </summary>
            private readonly Queue<Guid> _nodesQueue;
            private readonly Int32 _maxTagsCount;

            public WideTrackTagsCache() : this(DEFAULT_MAX_TAGS_COUNT)
            {
            }

            public WideTrackTagsCache(Int32 maxTagsCount)
            {
                // A non-positive limit falls back to the default.
                _maxTagsCount = (maxTagsCount > 0) ? maxTagsCount : DEFAULT_MAX_TAGS_COUNT;
                _nodeCache = new Dictionary<Guid, TwtTagItem[]>();
                _nodesQueue = new Queue<Guid>();
            }

            public void Add(Guid nodeId, TwtTagItem[] tags)
            {
                // Re-adding a node drops its old array but leaves the earlier id in the queue.
                if (_nodeCache.ContainsKey(nodeId))
                {
                    Remove(nodeId);
                }

                // The total is recomputed on each Add. With the limit at 100000 and two nodes
                // holding 60000 and 50000 (110000 in all), adding a third node evicts the first,
                // leaving 50000 before the new array goes in.
                Int32 currentTagsCount = _nodeCache.Values.Sum(tgs => tgs.Length);
                // Ids taken from the queue that are no longer in the dictionary are skipped
                // without changing the count.
                while (_nodesQueue.Count > 0 && currentTagsCount > _maxTagsCount)
                {
                    var idToRemove = _nodesQueue.Dequeue();
                    TwtTagItem[] removedTags;
                    if (_nodeCache.TryGetValue(idToRemove, out removedTags))
                    {
                        currentTagsCount -= removedTags.Length;
                    }
                    _nodeCache.Remove(idToRemove);
                }

                // Dictionary.Add cannot collide here, because any existing entry for this id was
                // removed above.
                _nodeCache.Add(nodeId, tags);
                _nodesQueue.Enqueue(nodeId);
            }

            /// <summary>
            /// Leaves the id in the queue; eviction later skips it.
            /// </summary>
            public void Remove(Guid nodeId)
            {
                _nodeCache.Remove(nodeId);
            }

            public void Clear()
            {
                _nodeCache.Clear();
                _nodesQueue.Clear();
            }

            public Boolean TryGetWtTagItems(Guid nodeId, out TwtTagItem[] tags)
            {
                return _nodeCache.TryGetValue(nodeId, out tags);
            }
        }

        /// <summary>
        /// Keeps the list in step with a dictionary by id for fast Contains. Duplicate ids break
        /// that pairing, which is why callers check Contains before Add.
        /// </summary>
        public sealed class CheckedItemCollection : Collection<CheckedTagItem>
        {
            /// <summary>
            /// Id-to-item map kept up to date by the overridden insert, remove, set and clear
            /// hooks.
            /// </summary>
            private readonly IDictionary<Guid, CheckedTagItem> _checkedItemsCache;
            /// <summary>
            /// The same list the base class wraps. It is used here only for sorting.
            /// </summary>
            private readonly List<CheckedTagItem> _list;

            /// <summary>
            /// The dictionary is created after the private constructor has run, in this body.
            /// </summary>
            public CheckedItemCollection() : this(new List<CheckedTagItem>())
            {
                _checkedItemsCache = new Dictionary<Guid, CheckedTagItem>();
            }

            /// <summary>
            /// The base collection wraps this list, so the sorts below reorder the stored items
            /// directly.
            /// </summary>
            private CheckedItemCollection(List<CheckedTagItem> list) : base(list)
            {
                _list = list;
            }

            public Boolean Contains(Guid id)
            {
                return _checkedItemsCache.ContainsKey(id);
            }

            public void Remove(Guid id)
            {
                CheckedTagItem item;
                // Unknown ids are ignored. A known id goes through Collection.Remove, which finds
                // the item by equality and then calls RemoveItem.
                if (_checkedItemsCache.TryGetValue(id, out item))
                {
                    Remove(item);
                }
            }

            /// <summary>
            /// Throws for an id that is not present. The integer indexer from the base class is
            /// still available.
            /// </summary>
            public CheckedTagItem this[Guid id]
            {
                get { return _checkedItemsCache[id]; }
            }

            /// <summary>
            /// Sorting the list bypasses the collection hooks; the dictionary stays valid because
            /// the ids do not change.
            /// </summary>
            public void OrderByFullName()
            {
                // Ordinal comparison: "Root.B" sorts before "Root.a" because 'B' (66) is below 'a'
                // (97).
                _list.Sort((first, second) => String.Compare(first.FullName, second.FullName, StringComparison.Ordinal));
            }

            public void OrderByDescendingByFullName()
            {
                _list.Sort((first, second) => String.Compare(second.FullName, first.FullName, StringComparison.Ordinal));
            }

            protected override void ClearItems()
            {
                base.ClearItems();
                _checkedItemsCache.Clear();
            }

            protected override void InsertItem(Int32 index, CheckedTagItem item)
            {
                base.InsertItem(index, item);
                // An item whose id is already present still goes into the list, but the map keeps
                // pointing at the first one.
                if (!_checkedItemsCache.ContainsKey(item.Id))
                {
                    _checkedItemsCache.Add(item.Id, item);
                }
            }

            protected override void RemoveItem(Int32 index)
            {
                // The id leaves the map before the item leaves the list, while this[index] still
                // refers to it.
                _checkedItemsCache.Remove(this[index].Id);
                base.RemoveItem(index);
            }

            protected override void SetItem(Int32 index, CheckedTagItem item)
            {
                _checkedItemsCache[this[index].Id] = item;
                base.SetItem(index, item);
            }
        }

        /// <summary>
        /// Wraps a tag for the checked list. Attributes stay null until they are loaded.
        /// </summary>
        public class CheckedTagItem
        {
            /// <summary>
            /// Stores the given tag item itself, so later changes to it, such as FullIdParts during
            /// verification, show through Name, FullName and FullPath.
            /// </summary>
            internal CheckedTagItem(WtTagItem tagItem)
            {
                Constraints.ParameterNotNull(tagItem, "tagItem");
                TagItem = tagItem;
            }

            public Guid Id
            {
                get { return TagItem.Id; }
            }

            public String Name
            {
                get { return TagItem.TagName; }
            }

            public String FullName
            {
                // Parts ["Root", "Area", "T1"] give "Root.Area.T1". Updating TagItem.FullIdParts
                // during verification changes this value.
                get { return String.Join(".", TagItem.FullIdParts); }
            }

            public String[] FullPath
            {
                get { return TagItem.FullIdParts; }
            }

            public WtTagItem TagItem { get; private set; }
            /// <summary>
            /// Set by VerifyCheckedTags for succeeded codes and by GetTagsAttributes for every
            /// returned entry.
            /// </summary>
            public WtTagAttributeItem[] Attributes { get; set; }
        }
		#endregion
	}
}
