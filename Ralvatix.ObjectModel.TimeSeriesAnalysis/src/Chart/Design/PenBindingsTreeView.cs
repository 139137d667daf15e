/*
 * Shows an analytic chart's binding groups and their pens as a tree under one root node, and can
 * keep only the pens whose full name matches a wildcard filter. A full Rebuild first detaches the
 * change handlers. A BackgroundWorker then builds the group and pen nodes on a detached root, and
 * on completion those nodes are swapped in under the visible root, the handlers are re-attached
 * and the earlier selection is restored. Between rebuilds, collection and property events from the
 * groups and pens patch single nodes in place, found by reference-equal Tag through GetNode. A
 * rebuild requested while one is running cancels it and runs again once the current one completes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Model;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.Chart.Design
{
    /// <summary>
    /// Each node's Tag holds its model object: a BindingGroup for group nodes and a BindingForPen
    /// for pen nodes. The root has no Tag, so lookups and selection work on model objects rather
    /// than on node text.
    /// </summary>
    public class PenBindingsTreeView : TripleStateTreeView
    {
        // Fields
        private const string ROOT_NODE_KEY = "root";
        /// <summary>
        /// These keys are shared by the image list and by every node's ImageKey and
        /// SelectedImageKey.
        /// </summary>
        private const string GROUP_NODE_KEY = "bindingGroup";
        private const string PEN_NODE_KEY = "penBinding";
        /// <summary>
        /// The volatile fields are written on the UI thread, and _filterEnabled is also read by the
        /// worker thread in DoWork.
        /// </summary>
        private volatile string _filterPattern = FILTER_PATTERN_DEFAULT;
        private AnalyticChart _analyticChart;
        /// <summary>
        /// Holds the selection captured by Rebuild before the nodes are replaced, so it can be
        /// reapplied by reference once the new nodes are in place.
        /// </summary>
        private object _selected;
        /// <summary>
        /// Starts as the regex for the match-all pattern "*" and is replaced whenever FilterPattern
        /// changes; only pen names are tested against it.
        /// </summary>
        private System.Text.RegularExpressions.Regex _filterRegex = new System.Text.RegularExpressions.Regex(Ralvatix.Tools.Utilities.RegexUtilities.WildcardToRegex(FILTER_PATTERN_DEFAULT));
        private volatile bool _filterEnabled;
        /// <summary>
        /// Set when Rebuild is called while the worker is busy, so the completion handler starts
        /// one more rebuild.
        /// </summary>
        private volatile bool _refreshPending;
        private const string FILTER_PATTERN_DEFAULT = "*";
        private System.ComponentModel.IContainer components;
        private System.ComponentModel.BackgroundWorker _backgroundWorker_refresh;
        private System.Windows.Forms.ImageList _imageList;

        // Methods
        public PenBindingsTreeView()
        {
            InitializeComponent();
            Localize();
        }

        private void Localize()
        {
            // Icons are registered under the same keys the nodes use, so each node picks its icon
            // from the control's ImageList by key.
            _imageList.Images.Add(ROOT_NODE_KEY,Ralvatix.ObjectModel.TimeSeriesAnalysis.Resources.LR.GetIcon("EnergyChart.ico"));
            _imageList.Images.Add(GROUP_NODE_KEY, Ralvatix.ObjectModel.TimeSeriesAnalysis.Resources.LR.GetIcon("AGraph.ico"));
            _imageList.Images.Add(PEN_NODE_KEY, Ralvatix.ObjectModel.TimeSeriesAnalysis.Resources.LR.GetIcon("TrendPens.ico"));
        }

        [Browsable(false)]
        public TreeNode RootNode
        {
            get
            {
                // The root is created on first access, so RootNode never returns null and all
                // model nodes hang under Nodes[0].
                if (Nodes.Count == 0)
                {
                    AddRootNode();
                }
                return Nodes[0];
            }
        }

        private void AddRootNode()
        {
            // The root gets no Tag, so GetNode never returns it for a non-null tag.
            TreeNode node = Nodes.Add(Ralvatix.ObjectModel.TimeSeriesAnalysis.Resources.Strings.PenBindingSources);
            node.ImageKey = node.SelectedImageKey = ROOT_NODE_KEY;

        }

        [DefaultValue((string)null),Browsable(false)]
        public AnalyticChart AnalyticChart
        {
            get
            {
                return _analyticChart;
            }
            set
            {
                if (_analyticChart == value)
                {
                    return;
                }
                // Handlers are detached from the old chart before it is replaced; Rebuild attaches
                // them to the new chart only after its nodes are built.
                UnAdvise();
                _analyticChart = value;
                Rebuild();
            }
        }

        [DefaultValue(false)]
        public bool FilterEnabled
        {
            get
            {
                return _filterEnabled;
            }
            set
            {
                if (_filterEnabled == value)
                {
                    return;
                }
                _filterEnabled = value;
                // Turning the filter on or off changes which pens are kept, so the whole tree is
                // rebuilt.
                Rebuild();
            }
        }

        [DefaultValue(FILTER_PATTERN_DEFAULT)]
        public string FilterPattern
        {
            get
            {
                return _filterPattern;
            }
            set
            {
                if (_filterPattern == value)
                {
                    return;
                }
                _filterPattern = value;
                // A null pattern compiles as "*", while the stored pattern itself stays null.
                string regEmpression = RegexUtilities.WildcardToRegex(_filterPattern ?? FILTER_PATTERN_DEFAULT);
                _filterRegex = new Regex(regEmpression);
                // When the filter is off, the regex is compiled but the tree is not rebuilt.
                if (!_filterEnabled)
                {
                    return;
                }
                Rebuild();
            }
        }

        /// <summary>
        /// Hidden from the designer so the generated root and model nodes are not serialized into
        /// form code.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),Browsable(false)]
        public new TreeNodeCollection Nodes
        {
            get
            {
                return base.Nodes;
            }
        }

        private void Advise()
        {
            if (_analyticChart == null)
            {
                return;
            }
            // Subscribes at three levels: the group collection, each group's properties and pen
            // collection, and each pen's properties. UnAdvise removes exactly these.
            _analyticChart.BindingGroups.CollectionChanged += BindingGroups_CollectionChanged;
            foreach (BindingGroup group in _analyticChart.BindingGroups)
            {
                group.PropertyChanged += bindingGroup_PropertyChanged;
                group.BindingForPens.CollectionChanged += BindingForPens_CollectionChanged;
                foreach (BindingForPen pen in group.BindingForPens)
                {
                    pen.PropertyChanged += bindingForPen_PropertyChanged;
                }
            }
        }

        private void UnAdvise()
        {
            if (_analyticChart == null)
            {
                return;
            }
            // Removing a handler that was never added does nothing for .NET events, so this is
            // harmless on a chart that was never advised.
            _analyticChart.BindingGroups.CollectionChanged -= BindingGroups_CollectionChanged;
            foreach (BindingGroup group in _analyticChart.BindingGroups)
            {
                group.PropertyChanged -= bindingGroup_PropertyChanged;
                group.BindingForPens.CollectionChanged -= BindingForPens_CollectionChanged;
                foreach (BindingForPen pen in group.BindingForPens)
                {
                    pen.PropertyChanged -= bindingForPen_PropertyChanged;
                }
            }
        }

        [Browsable(false), DefaultValue((string)null), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object Selected
        {
            get
            {
                if (SelectedNode == null)
                {
                    return null;
                }
                // Returns the selected node's model object, or null when nothing or only the root
                // is selected.
                return SelectedNode.Tag;
            }
            set
            {
                // Looks the object up by reference; null or an object without a node clears the
                // selection.
                SelectedNode = GetNode(value);
            }
        }

        public object[] GetSelectedObjects()
        {
            // Copies each selected node's Tag in the order of the base selection collection; a
            // selected root gives null.
            SelectedTreeNodeCollection nodes = SelectedNodes;
            object[] objectArray = new object[nodes.Count];
            for (int i = 0; i < objectArray.Length; i++)
            {
                objectArray[i] = nodes[i].Tag;
            }
            return objectArray;
        }

        [Browsable(false)]
        public bool IsInProgress
        {
            get
            {
                // True while a rebuild's worker is running.
                return _backgroundWorker_refresh.IsBusy;
            }
        }

        private void BindingGroups_CollectionChanged(object sender, CollectionChangeEventArgs e)
        {
            // Add places the group's node and its pens under the root, Remove drops the node and
            // the group's handlers, and Refresh rebuilds the whole tree.
            BindingGroup group = (BindingGroup)e.Element;
            switch (e.Action)
            {
                case CollectionChangeAction.Add:
                    AddNode(group, RootNode);
                    // A single group added later also gets change handlers here, together with its
                    // existing pens.
                    group.PropertyChanged += bindingGroup_PropertyChanged;
                    group.BindingForPens.CollectionChanged += BindingForPens_CollectionChanged;
                    foreach (BindingForPen groupPen in group.BindingForPens)
                    {
                        groupPen.PropertyChanged += bindingForPen_PropertyChanged;
                    }
                    return;

                case CollectionChangeAction.Remove:
                    RemoveNode(group);
                    group.PropertyChanged -= bindingGroup_PropertyChanged;
                    group.BindingForPens.CollectionChanged -= BindingForPens_CollectionChanged;
                    return;

                case CollectionChangeAction.Refresh:
                    Rebuild();
                    return;
            }
        }

        private void BindingForPens_CollectionChanged(object sender, CollectionChangeEventArgs e)
        {
            BindingForPen pen = (BindingForPen)e.Element;
            switch (e.Action)
            {
                case CollectionChangeAction.Add:
                    // A pen is placed under the node tagged with its owner group. If the group
                    // node was removed by the filter, GetNode returns null and the tree is rebuilt.
                    TreeNode groupNode = GetNode(pen.Owner);
                    if (groupNode == null)
                    {
                        Rebuild();
                        return;
                    }
                    AddNode(pen, groupNode);
                    pen.PropertyChanged += bindingForPen_PropertyChanged;
                    return;

                // The node is found anywhere under the root; if the filter had dropped it, nothing
                // is removed, but the handler is still detached.
                case CollectionChangeAction.Remove:
                    RemoveNode(pen);
                    pen.PropertyChanged -= bindingForPen_PropertyChanged;
                    return;

                case CollectionChangeAction.Refresh:
                    Rebuild();
                    return;
            }
        }

        /// <summary>
        /// Any property change resets the node text to the pen's full name; a pen without a node is
        /// ignored.
        /// </summary>
        private void bindingForPen_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            BindingForPen pen = (BindingForPen)sender;
            TreeNode node = GetNode(pen);
            if (node != null)
            {
                node.Text = pen.FullName;
            }
        }

        public void Rebuild()
        {
            if (DesignMode)
            {
                return;
            }
            // The flag is cleared first and set again only when this call has to wait for a
            // running worker; the completion handler then calls Rebuild once more.
            _refreshPending = false;
            if (_backgroundWorker_refresh.IsBusy)
            {
                _backgroundWorker_refresh.CancelAsync();
                _refreshPending = true;
                return;
            }
            // Handlers stay detached and the control stays inside BeginUpdate until
            // RunWorkerCompleted calls EndUpdate and Advise, so model events during the build
            // don't touch the tree being replaced.
            UnAdvise();
            BeginUpdate();
            _selected = Selected;
            _backgroundWorker_refresh.RunWorkerAsync();
        }

        /// <summary>
        /// The delegate is copied to a local, so a handler removed between the check and the call
        /// cannot cause a null invocation.
        /// </summary>
        private void OnProgressChanged(int progressPercentage, object userState)
        {
            ProgressChangedEventHandler refreshProgressChanged = this.RefreshProgressChanged;
            if (refreshProgressChanged != null)
            {
                refreshProgressChanged(this, new ProgressChangedEventArgs(progressPercentage, userState));
            }
        }

        public event ProgressChangedEventHandler RefreshProgressChanged;

        private void OnRefreshCompleted()
        {
            EventHandler refreshCompleted = this.RefreshCompleted;
            if (refreshCompleted != null)
            {
                refreshCompleted(this, EventArgs.Empty);
            }
        }

        public event EventHandler RefreshCompleted;

        /// <summary>
        /// Group nodes are added even when the filter leaves them no pens; DoWork removes such
        /// empty groups, and ExpandAll opens the group so its pens show.
        /// </summary>
        private TreeNode AddNode(BindingGroup bindingGroup, TreeNode parent)
        {
            TreeNode node = parent.Nodes.Add(bindingGroup.FullName);
            node.Tag = bindingGroup;
            node.ImageKey = node.SelectedImageKey = GROUP_NODE_KEY;
            foreach (BindingForPen bindingForPen in bindingGroup.BindingForPens)
            {
                AddNode(bindingForPen, node);
            }
            node.ExpandAll();
            return node;
        }

        private void AddNode(BindingForPen bindingForPen, TreeNode parent)
        {
            // With the filter on, a pen is kept only when the current regex matches its full name;
            // the same test applies during rebuilds and to pens added later.
            if (_filterEnabled && !_filterRegex.IsMatch(bindingForPen.FullName))
            {
                return;
            }
            TreeNode node = parent.Nodes.Add(bindingForPen.FullName);
            node.Tag = bindingForPen;
            node.ImageKey = node.SelectedImageKey = PEN_NODE_KEY;
        }

        private void RemoveNode(object tag)
        {
            TreeNode node = GetNode(tag);
            if (node != null)
            {
                node.Remove();
            }
        }

        private void bindingGroup_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            BindingGroup group = (BindingGroup)sender;
            TreeNode node = GetNode(group);
            if (node != null)
            {
                node.Text = group.FullName;
            }
        }

        /// <summary>
        ///   Поиск узла по тегу.
        /// </summary>
        public static TreeNode GetNode(TreeNode node, object tag)
        {
            // Searches depth-first with an explicit stack, starting at the given node itself. Tag
            // is compared by reference, so only the same instance matches, and a null tag returns
            // null at once instead of matching untagged nodes such as the root.
            Ralvatix.Tools.Utilities.Constraints.ParameterNotNull(node, "parent");
            if (tag == null)
            {
                return null;
            }
            Stack<TreeNode> buff = new Stack<TreeNode>();
            buff.Push(node);
            while (buff.Count > 0)
            {
                node = buff.Pop();
                if (node.Tag == tag)
                {
                    return node;
                }
                int numChildren = node.Nodes.Count;
                for (int i = 0; i < numChildren; i++)
                {
                    // Children are pushed in order, so a node's last child is searched first.
                    buff.Push(node.Nodes[i]);
                }
            }
            return null;
        }

        public TreeNode GetNode(object tag)
        {
            return GetNode(RootNode, tag);
        }

        private void BackgroundWorker_refresh_DoWork(object sender, DoWorkEventArgs e)
        {
            // Nodes are built on the worker thread into a root outside the control; only
            // RunWorkerCompleted moves them into the visible tree.
            TreeNode root = new TreeNode();
            try
            {
                _backgroundWorker_refresh.ReportProgress(0);
                AnalyticChart chart = _analyticChart;
                if (chart == null)
                {
                    return;
                }
                if (chart.BindingGroups.Count == 0)
                {
                    return;
                }
                // Integer division sets the step. With 3 groups the step is 33, giving reports of
                // 33, 66 and 99, then 100 from the finally block; with more than 100 groups the
                // step is 0.
                int step = 100 / chart.BindingGroups.Count;
                for (int i = 0; i < chart.BindingGroups.Count; i++)
                {
                    BindingGroup grp = chart.BindingGroups[i];
                    TreeNode node = AddNode(grp, root);
                    // With the filter on, a group left without matching pens is dropped from the
                    // result.
                    if (_filterEnabled && (node.Nodes.Count == 0))
                    {
                        node.Remove();
                    }
                    _backgroundWorker_refresh.ReportProgress((i + 1) * step);
                    // On cancellation the loop stops early, and the finally block still hands over
                    // the groups built so far.
                    if (_backgroundWorker_refresh.CancellationPending)
                    {
                        return;
                    }
                }
            }
            finally
            {
                // Result is set on every path, so the completion handler always gets a root; it is
                // empty when there is no chart or no group.
                e.Result = root;
                _backgroundWorker_refresh.ReportProgress(100);
            }
        }

        private void BackgroundWorker_refresh_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            OnProgressChanged(e.ProgressPercentage, e.UserState);
        }

        private void BackgroundWorker_refresh_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            TreeNode root = (TreeNode)e.Result;
            // The built children are copied into an array before the visible root is cleared and
            // refilled with them.
            TreeNode[] nodes = new TreeNode[root.Nodes.Count];
            root.Nodes.CopyTo(nodes, 0);
            RootNode.Nodes.Clear();
            RootNode.Nodes.AddRange(nodes);
            RootNode.Expand();
            Refresh();
            EndUpdate();
            // Handlers are attached only after the new nodes are in place. The saved selection is
            // then looked up by reference, and an object that was filtered out or removed clears
            // it.
            Advise();
            Selected = _selected;
            if (SelectedNode != null)
            {
                SelectedNode.EnsureVisible();
            }
            OnRefreshCompleted();
            // A rebuild requested during this one now runs against the current chart and filter.
            if (_refreshPending)
            {
                Rebuild();
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Handlers are removed from the chart so its events no longer reach this control after
            // disposal.
            if (disposing)
            {
                if (components != null)
                {
                    UnAdvise();
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The worker must report progress and accept cancellation, because DoWork calls
        /// ReportProgress and Rebuild calls CancelAsync; its three handlers are wired here.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PenBindingsTreeView));
            this._backgroundWorker_refresh = new System.ComponentModel.BackgroundWorker();
            this._imageList = new System.Windows.Forms.ImageList(this.components);
            this.SuspendLayout();
            // 
            // _backgroundWorker_refresh
            // 
            this._backgroundWorker_refresh.WorkerReportsProgress = true;
            this._backgroundWorker_refresh.WorkerSupportsCancellation = true;
            this._backgroundWorker_refresh.DoWork += new System.ComponentModel.DoWorkEventHandler(this.BackgroundWorker_refresh_DoWork);
            this._backgroundWorker_refresh.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.BackgroundWorker_refresh_RunWorkerCompleted);
            this._backgroundWorker_refresh.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.BackgroundWorker_refresh_ProgressChanged);
            // 
            // _imageList
            // 
            this._imageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            resources.ApplyResources(this._imageList, "_imageList");
            this._imageList.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // PenBindingsTreeView
            // 
            resources.ApplyResources(this, "$this");
            this.ImageList = this._imageList;
            this.LineColor = System.Drawing.Color.Black;
            this.ResumeLayout(false);

        }
    }
}
