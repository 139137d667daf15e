/*
 * Shows the primitives of a Mnemoscheme as a checkable tree that follows the selection of its
 * HostOnControlDesign, filtered by a binding path. Setting Mnemoscheme runs Unadvise on the old
 * scheme, then Advise, which adds the root node and subscribes to model and selection events, then
 * UpdateTree, which prunes nodes and adds the ancestor chains of selected primitives. Checking,
 * selecting, dragging and toolbar clicks go back to the host, and three flags stop the resulting
 * selection events from looping back into the tree. Children load lazily: a tagless "__foo__" node
 * stands in until Expand fills it. _primitiveToTreeNodeMap and the TreeNodeTag in each node's Tag
 * must be kept in step through DisposeNode and DisposeNodeRecursive.
 */
#region using

using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using Ralvatix.InterfaceProvider;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.Scripting;
using Ralvatix.Tools.Scripting.Arguments;
using Ralvatix.Tools.UIBlocks;

#endregion

namespace Ralvatix.GraphicEngine.Design
{
  /// <summary>
  /// Data path: the host's selection and the filter decide which nodes exist; user actions on nodes
  /// are turned back into host selection calls.
  /// </summary>
  public class PrimitivesTreeSelected : UserControl
  {
    #region TreeNodeTag

    /// <summary>
    /// Stored in TreeNode.Tag to link a node to its primitive and keep the node text equal to the
    /// primitive name. Placeholder nodes have a null Tag, which is how Expand, UpdateGroup and
    /// SortChildNodes tell them apart from real nodes.
    /// </summary>
    private class TreeNodeTag : IDisposable
    {
      private readonly TreeNode _node;
      private readonly Primitive _primitive;

      public TreeNodeTag(TreeNode node, Primitive primitive)
      {
        _node = node;
        _primitive = primitive;
        // This subscription lasts until Dispose; while it holds, the primitive keeps writing into
        // the node, even after the node is removed from the tree.
        _primitive.NameChanged += Primitive_NameChanged;
      }

      private void Primitive_NameChanged(object sender, EventArgs e)
      {
        _node.Text = _primitive.Name;
      }

      public Primitive Primitive
      {
        get { return _primitive; }
      }

      public void Dispose()
      {
        _primitive.NameChanged -= Primitive_NameChanged;
      }
    } ;

    #endregion

    private readonly ArrayList _checkedNodes = new ArrayList();
    /// <summary>
    /// Maps a primitive Type to its image index in the tree view's ImageList; an index of 0 is read
    /// by AddPrimitive as "no icon registered yet".
    /// </summary>
    private readonly IDictionary _iconIndexToPrimitiveTypeMap = new Hashtable();
    /// <summary>
    /// Maps each shown primitive to its TreeNode. AddPrimitive adds entries, DisposeNode and
    /// DisposeNodeRecursive remove them when asked to, and Unadvise clears it. UpdateTree
    /// enumerates it, so it must not change during that enumeration except where UpdateTree
    /// restarts the loop.
    /// </summary>
    private readonly IDictionary _primitiveToTreeNodeMap = new Hashtable();
    private ImageList _barImageList;
    private IContainer components;
    /// <summary>
    /// Set around UpdateTree after edits made from this control, so that UpdateTree also resyncs
    /// check marks and keeps any node whose tree parent still matches its model parent.
    /// </summary>
    private bool _isActionInTree;
    /// <summary>
    /// True while the tree is being rebuilt from the model; AfterSelect then returns early instead
    /// of pushing the node selection back to the host.
    /// </summary>
    private bool _isSeletedInMnemoscheme;
    /// <summary>
    /// True while this control is changing the host selection; UpdateTree returns at once, so
    /// SelectionChanged cannot rebuild the tree or the map during such an operation.
    /// </summary>
    private bool _isSeletedInTree;
    private Mnemoscheme _mnemoscheme;
    private string _presentationName;
    private PrimitivesTreeSelectedFilter _primitivesTreeSelectedFilter;
    private DragDropTreeView _primitivesTreeView;

    private TD.SandBar.ButtonItem _tbbtnAddToGroup;
    private TD.SandBar.ButtonItem _tbbtnBackward;
    private TD.SandBar.ButtonItem _tbbtnDelete;
    private TD.SandBar.ButtonItem _tbbtnDelFromGroup;
    private TD.SandBar.ButtonItem _tbbtnForward;
    private TD.SandBar.ButtonItem _tbbtnRegDeSelectAll;
    private TD.SandBar.ButtonItem _tbbtnRegSelectAll;
    private TD.SandBar.ToolBar _toolBar;
    
    /// <summary>
    /// Set when a checkbox is toggled on a node other than the selected one; the next AfterSelect
    /// clears it and skips its own selection logic.
    /// </summary>
    private bool userCheckedChange;

    /// <summary>
    /// Events are hooked after InitializeComponent creates the controls. Icons are added in an
    /// order that the ImageIndex values 0 to 6 below depend on; the eighth icon gets index 7 and no
    /// button.
    /// </summary>
    public PrimitivesTreeSelected()
    {
      InitializeComponent();

      _primitivesTreeView.AfterSelect += PrimitivesTreeView_AfterSelect;
      _primitivesTreeView.BeforeExpand += _primitivesTreeView_BeforeExpand;
      _primitivesTreeView.UserCheckedChange += _primitivesTreeView_UserCheckedChange;
      _primitivesTreeView.DragDrop += _primitivesTreeView_DragDrop;
      
      _primitivesTreeSelectedFilter.FilterChanged += _primitivesTreeSelectedFilter_FilterChanged;

      _barImageList.Images.Add(GraphicEngine.Resources.LR.GetIcon("Forward.ico"));
      _barImageList.Images.Add(GraphicEngine.Resources.LR.GetIcon("Backward.ico"));
      _barImageList.Images.Add(GraphicEngine.Resources.LR.GetIcon("Delete.ico"));
      _barImageList.Images.Add(GraphicEngine.Resources.LR.GetIcon("AddToGroup.ico"));
      _barImageList.Images.Add(GraphicEngine.Resources.LR.GetIcon("DelFromGroup.ico"));
      _barImageList.Images.Add(GraphicEngine.Resources.LR.GetIcon("RegSelectAll.ico"));
      _barImageList.Images.Add(GraphicEngine.Resources.LR.GetIcon("RegDeSelectAll.ico"));
      _barImageList.Images.Add(GraphicEngine.Resources.LR.GetIcon("Presentation.ico"));

      // Each index matches the position of the icon added above; reordering the Add calls without
      // changing these shows the wrong images.
      _tbbtnForward.ImageIndex = 0;
      _tbbtnBackward.ImageIndex = 1;
      _tbbtnDelete.ImageIndex = 2;
      _tbbtnAddToGroup.ImageIndex = 3;
      _tbbtnDelFromGroup.ImageIndex = 4;
      _tbbtnRegSelectAll.ImageIndex = 5;
      _tbbtnRegDeSelectAll.ImageIndex = 6;

      Text = GraphicEngine.Resources.Strings.PrimitivesTree;

      _toolBar.Renderer = Shell.Instance.BarManager.ToolBarRender;

      _primitivesTreeView.SupportedType = typeof (Object);
    }
        
    private void _primitivesTreeSelectedFilter_FilterChanged(object sender, EventArgs e)
    {
      UpdateTree();
    }

    private void _primitivesTreeSelectedFilter_Load(object sender, EventArgs e)
    {
      _primitivesTreeSelectedFilter.Init();
    }

    /// <summary>
    /// Replaces a placeholder child with real child nodes before the node opens.
    /// </summary>
    private void _primitivesTreeView_BeforeExpand(object sender, TreeViewCancelEventArgs e)
    {
      Expand(e.Node);
    }

    /// <summary>
    /// Moves the dragged primitive into the drop target if that is a container, otherwise into the
    /// drop target's parent. For example, dropping a shape on a sibling shape inside group G makes
    /// G the container. Nothing happens when the source parent already equals that container.
    /// </summary>
    private void _primitivesTreeView_DragDrop(object sender, DragEventArgs e)
    { 
      if (_primitivesTreeView.DropNode == null)
        return;

      if (_primitivesTreeView.DragNode == null)
        return;

      var nodeDrag = _primitivesTreeView.DragNode;
      var nodeDrop = _primitivesTreeView.DropNode;

      // Both nodes are expected to carry a TreeNodeTag here.
      var primitiveDrag = ((TreeNodeTag)nodeDrag.Tag).Primitive;
      var primitiveDrop = ((TreeNodeTag)nodeDrop.Tag).Primitive;

      var sourceParent = (IPrimitiveContainer)primitiveDrag.Parent;

      var container = primitiveDrop as IPrimitiveContainer;
      if (container == null)
        container = (IPrimitiveContainer)primitiveDrop.Parent;

      if (sourceParent == container)
        return;

      // The moves and selections below raise selection events; with this flag set UpdateTree skips
      // them, and the tree is rebuilt once in the finally block.
      _isSeletedInTree = true;
      try
      {
        var hostOnControlDesign = _mnemoscheme.Host as HostOnControlDesign;
        if (hostOnControlDesign != null)
        {
          hostOnControlDesign.MoveFromContainerToContainer(sourceParent, container, primitiveDrag);
          hostOnControlDesign.Select(container as Primitive, SelectModes.Add);
          if (sourceParent != null)
            hostOnControlDesign.Select(sourceParent as Primitive, SelectModes.Add);
          hostOnControlDesign.Select(primitiveDrag, SelectModes.Add);
        }
      }
      finally
      {
        _isSeletedInTree = false;
        // _isActionInTree makes this one rebuild also resync check marks with the new selection.
        _isActionInTree = true;
        UpdateTree();
        _isActionInTree = false;
      }

      // Looked up again because UpdateTree may have removed or recreated these nodes.
      if (sourceParent != null)
      {
        var sourceParentNode = (TreeNode)_primitiveToTreeNodeMap[sourceParent];
        if (sourceParentNode != null)
          sourceParentNode.Expand();
      }

      if (container != null)
      {
        var dropNode = (TreeNode)_primitiveToTreeNodeMap[container];
        if (dropNode != null)
          dropNode.Expand();
      }
    }

    /// <summary>
    /// sender is the node whose checkbox the user toggled. The code reads an ImageIndex of 2 as the
    /// checked state: checked adds the primitive to the host selection, otherwise it is removed.
    /// Every exit path clears _isSeletedInTree.
    /// </summary>
    private void _primitivesTreeView_UserCheckedChange(object sender, EventArgs e)
    {
      _isSeletedInTree = true;

      var node = (TreeNode)sender;

      // Lets the next AfterSelect know it was caused by this toggle and skip itself.
      if (_primitivesTreeView.SelectedNode != node)
        userCheckedChange = true;

      var hostOnControlDesign = _mnemoscheme.Host as HostOnControlDesign;
      if (hostOnControlDesign == null)
      {
        _isSeletedInTree = false;
        return;
      }

      var treeNodeTag = node.Tag as TreeNodeTag;
      if (treeNodeTag == null)
      {
        _isSeletedInTree = false;
        return;
      }

      var primitive = treeNodeTag.Primitive;
      if (primitive == null)
      {
        _isSeletedInTree = false;
        return;
      }

      var group = primitive as Group;
      // A checked group in inline edit enters edit mode and becomes the whole selection
      // (SelectModes.New).
      if (group != null && group.InlineEdit && node.ImageIndex == 2)
      {
        hostOnControlDesign.Selection_SetEdit(true);
        // Cleared before this Select, unlike the other branch, so the SelectionChanged it raises
        // does rebuild the tree.
        _isSeletedInTree = false;
        hostOnControlDesign.Select(group, SelectModes.New, true);
        return;
      }

      if (node.ImageIndex == 2)
      {
        hostOnControlDesign.Select(primitive, SelectModes.Add, true);
      }
      else
      {
        hostOnControlDesign.Select(primitive, SelectModes.Remove, true);
      }

      _isSeletedInTree = false;
    }

    /// <summary>
    /// Обработка нажатий кнопок в панели инструментов.
    /// </summary>
    private void _toolBar_ButtonClick(object sender, TD.SandBar.ToolBarItemEventArgs e)
    {
      // Every branch below needs a HostOnControlDesign; the root Mnemoscheme itself is never moved
      // or deleted.
      if (_mnemoscheme == null)
        return;

      var hostOnControlDesign = _mnemoscheme.Host as HostOnControlDesign;
      if (hostOnControlDesign == null)
        return;

      #region "Вперед".

      if (e.Item == _tbbtnForward)
      {
        var selectedPrimitive = SelectedPrimitive;
        if (selectedPrimitive == null)
          return;

        if (selectedPrimitive == _mnemoscheme)
          return;

        if (selectedPrimitive.Parent == null)
          return;

        // The z-order change is made on the parent's item list; UpdateTree then refreshes nodes
        // from the selection.
        selectedPrimitive.Parent.ChangeZOrder(selectedPrimitive, ZOrderChanges.Forward);

        UpdateTree();
      }

      #endregion "Вперед".

        #region "Назад".

      else if (e.Item == _tbbtnBackward)
      {
        var selectedPrimitive = SelectedPrimitive;
        if (selectedPrimitive == null)
          return;

        if (selectedPrimitive == _mnemoscheme)
          return;

        if (selectedPrimitive.Parent == null)
          return;

        selectedPrimitive.Parent.ChangeZOrder(selectedPrimitive, ZOrderChanges.Backward);

        UpdateTree();
      }

      #endregion "Назад".

        #region "Удалить".

      else if (e.Item == _tbbtnDelete)
      {
        var selectedPrimitive = SelectedPrimitive;
        if (selectedPrimitive == null)
          return;

        if (selectedPrimitive == _mnemoscheme)
          return;

        // Removal goes through the host's collection removal with a one-item list.
        var pl = new PrimitiveList();
        pl.Add(selectedPrimitive);

        // Any UpdateTree caused by the removal runs with check mark resync turned on.
        _isActionInTree = true;
        try
        {
          hostOnControlDesign.RemovePrimitiveCollection(pl);

          // If anything is still selected, the last item becomes the current one.
          if (hostOnControlDesign.Selection.Items.Count > 0)
            hostOnControlDesign.Select(
              hostOnControlDesign.Selection.Items[hostOnControlDesign.Selection.Items.Count - 1].Primitive,
              SelectModes.ChangeSelected);
        }
        finally
        {
          _isActionInTree = false;
        }
      }

      #endregion "Удалить".

        #region "Добавить в группу".

      else if (e.Item == _tbbtnAddToGroup)
      {
        // The grouping itself is done by the host; the tree is rebuilt only after the flag is
        // cleared.
        _isSeletedInTree = true;

        try
        {
          hostOnControlDesign.Selection_AddSelectionToSelectedGroup();
        }
        finally
        {
          _isSeletedInTree = false;
          _isActionInTree = true;
          UpdateTree();
          _isActionInTree = false;
        }
      }

      #endregion "Добавить в группу".

        #region "Удалить из группы".

      else if (e.Item == _tbbtnDelFromGroup)
      {
        _isSeletedInTree = true;
        try
        {
          // A return inside try still runs the finally block, so the tree is rebuilt even when
          // nothing was removed.
          var selectedPrimitive = SelectedPrimitive;
          if (selectedPrimitive == null)
            return;

          // Only a primitive whose direct parent is a Group can be taken out.
          var group = selectedPrimitive.Parent as Group;
          if (group == null)
            return;

          hostOnControlDesign.Selection_RemoveFromGroup(group, selectedPrimitive);
        }
        finally
        {
          _isSeletedInTree = false;
          _isActionInTree = true;
          UpdateTree();
          _isActionInTree = false;
        }
      }

      #endregion "Удалить из группы".

        #region "Зарегестрировать все".

      else if (e.Item == _tbbtnRegSelectAll)
      {
        // Adds every shown top-level primitive (parent is the scheme) to the selection and checks
        // its node, then makes the host's SubSelected node current.
        try
        {
          _isSeletedInTree = true;

          // Select runs while the map is enumerated; _isSeletedInTree keeps UpdateTree from
          // changing the map mid-loop.
          foreach (TreeNode treeNode in _primitiveToTreeNodeMap.Values)
          {
            var child = ((TreeNodeTag)treeNode.Tag).Primitive;
            if (child.Parent == _mnemoscheme)
            {
              hostOnControlDesign.Select(child, SelectModes.Add, true);
              _primitivesTreeView.SetNodeChecked(treeNode, true);

              if (CheckIfGroupInlineEdit(child))
              {
                // Routes through the check handler, which for a checked inline-edit group enters
                // edit mode and replaces the selection, so the loop stops there.
                _primitivesTreeView.RaiseOnUserCheckedChange(treeNode);
                break;
              }
            }
          }

          if (hostOnControlDesign.SubSelected != null)
          {
            var node = (TreeNode)_primitiveToTreeNodeMap[hostOnControlDesign.SubSelected];
            if (node != null)
            {
              _primitivesTreeView.SelectedNode = node;
            }
          }
        }
        finally
        {
          _isSeletedInTree = false;
        }
      }

      #endregion "Зарегестрировать все".

        #region "Аннулировать все".

      else if (e.Item == _tbbtnRegDeSelectAll)
      {
        // Removes and unchecks each shown top-level primitive that is currently selected; others
        // are left alone.
        try
        {
          _isSeletedInTree = true;

          foreach (TreeNode treeNode in _primitiveToTreeNodeMap.Values)
          {
            var child = ((TreeNodeTag)treeNode.Tag).Primitive;
            if (child.Parent == _mnemoscheme)
            {
              bool isContains = false;
              foreach (Manipulator manipulator in hostOnControlDesign.Selection.Items)
              {
                if (child == manipulator.Primitive)
                {
                  isContains = true;
                }
              }

              if (isContains)
              {
                hostOnControlDesign.Select(child, SelectModes.Remove, true);
                _primitivesTreeView.SetNodeChecked(treeNode, false);
              }
            }
          }
        }
        finally
        {
          _isSeletedInTree = false;
        }
      }

      #endregion "Аннулировать все".
    }

    /// <summary>
    /// Keeps the tree in step with primitives added to or removed from the model. The flag stops
    /// AfterSelect, raised by node changes here, from pushing selection back to the host.
    /// </summary>
    private void Mnemoscheme_PrimitivesChanged(object sender, CollectionChangeEventArgs e)
    {
      _isSeletedInMnemoscheme = true;
      if (e.Action == CollectionChangeAction.Add)
      {
        var primitive = (Primitive)e.Element;

        // If the parent node was never expanded, it gets a "__foo__" placeholder so that it shows
        // an expand arrow. The real child is built later in Expand. An expanded parent gets the
        // child inserted at its tree position straight away.
        var treeNode = (TreeNode)_primitiveToTreeNodeMap[(primitive.Parent)];
        // A parent without a node (filtered out or not shown) gets nothing.
        if (treeNode != null)
        {
          if (!treeNode.IsExpanded && treeNode.Nodes.Count == 0)
          {
            treeNode.Nodes.Add("__foo__");
          }
          else if (treeNode.IsExpanded)
          {
            // The tree lists children in reverse model order: with 4 items and the primitive at
            // model index 0, it goes to tree index 4 - 0 - 1 = 3, the last position.
            var index = primitive.Parent.Items.Count - primitive.Parent.Items.IndexOf(primitive) - 1;
            AddPrimitive(primitive, treeNode, index, true);
          }
        }
      }
      else if (e.Action == CollectionChangeAction.Remove)
      {
        // A removed primitive without a node needs no tree change.
        var treeNode = (TreeNode)_primitiveToTreeNodeMap[e.Element];
        if (treeNode == null)
        {
          _isSeletedInMnemoscheme = false;
          return;
        }

        var group = ((TreeNodeTag)treeNode.Tag).Primitive as Group;
        // For an emptied group, tags of the whole subtree are released without touching their map
        // entries, then the group's own entry is removed from the map.
        if (group != null && group.Items.Count == 0)
        {
          DisposeNodeRecursive(treeNode, false);
          DisposeNode(treeNode, true);
          treeNode.Remove();
          _isSeletedInMnemoscheme = false;
          return;
        }

        // Otherwise the node and all its descendants leave the map before the node is detached.
        DisposeNodeRecursive(treeNode);
        treeNode.Remove();
      }
      _isSeletedInMnemoscheme = false;
    }

    /// <summary>
    /// sender is the primitive whose order changed; only its siblings under the parent's node are
    /// re-sorted.
    /// </summary>
    private void Mnemoscheme_PrimitiveZOrderChanged(object sender, EventArgs e)
    {
      var primitive = (Primitive)sender;

      var treeNode = (TreeNode)_primitiveToTreeNodeMap[primitive.Parent];
      if (treeNode == null)
      {
        return;
      }
      SortChildNodes(treeNode);
    }

    /// <summary>
    /// First refreshes toolbar button states. Then, unless the selection came from a rebuild, no
    /// scheme is set, the root is selected, or a checkbox toggle is being consumed, it pushes the
    /// selected node into the host selection in design mode.
    /// </summary>
    private void PrimitivesTreeView_AfterSelect(object sender, TreeViewEventArgs e)
    {
      _isSeletedInTree = true;
      UpdateUIBar();
      _isSeletedInTree = false;

      if (_isSeletedInMnemoscheme)
      {
        return;
      }
      if (_mnemoscheme == null)
        return;
      // The selected node is expected to carry a TreeNodeTag here.
      var primitive1 = ((TreeNodeTag)_primitivesTreeView.SelectedNode.Tag).Primitive;
      if (primitive1 == _mnemoscheme)
        return;

      if (userCheckedChange)
      {
        userCheckedChange = false;
        return;
      }

      _isSeletedInTree = true;

      var hostOnControlDesign = _mnemoscheme.Host as HostOnControlDesign;
      if (hostOnControlDesign == null || !hostOnControlDesign.DesignMode)
      {
        _isSeletedInTree = false;
        return;
      }

      var treeNode = _primitivesTreeView.SelectedNode;
      Primitive primitive = null;
      // The loop stops at the first tagged node, which is normally the selected node itself; that
      // node is checked and passed to the check handler, which adds it to the host selection.
      while (treeNode != null && primitive == null)
      {
        var treeNodeTag = treeNode.Tag as TreeNodeTag;
        if (treeNodeTag != null)
        {
          primitive = treeNodeTag.Primitive;
        }

        _primitivesTreeView.SetNodeChecked(treeNode, true);
        _primitivesTreeView.RaiseOnUserCheckedChange(treeNode);
        treeNode = treeNode.Parent;
      }

      // Set again because the check handler reached through RaiseOnUserCheckedChange clears it on
      // exit.
      _isSeletedInTree = true;

      var addSelection = false;
      foreach (Manipulator manipulator in hostOnControlDesign.Selection.Items)
      {
        if (manipulator.Primitive == primitive)
        {
          addSelection = true;
          break;
        }
      }

      // An already selected primitive is made current (ChangeSelected); otherwise it is added.
      if (addSelection)
        hostOnControlDesign.Select(primitive, SelectModes.ChangeSelected, true);
      else
        hostOnControlDesign.Select(primitive, SelectModes.Add, true);

      Shell.Instance.ActiveteDocument();

      _isSeletedInTree = false;
    }

    /// <summary>
    /// Ignored while _isSeletedInTree is set, because UpdateTree returns early.
    /// </summary>
    private void Selection_SelectionChanged(object sender, EventArgs e)
    {
      UpdateTree();
    }

    #region Properties

    public string Filter
    {
      get { return _primitivesTreeSelectedFilter.Filter; }
      set { _primitivesTreeSelectedFilter.Filter = value; }
    }

    public TreeView TreeView
    {
      get { return _primitivesTreeView; }
    }

    /// <summary>
    /// Order matters: Unadvise must see the old scheme to unsubscribe and release its nodes before
    /// the new one is assigned, then Advise and UpdateTree build the new tree.
    /// </summary>
    public Mnemoscheme Mnemoscheme
    {
      get { return _mnemoscheme; }
      set
      {
        if (value == _mnemoscheme)
          return;

        Unadvise(false);
        _mnemoscheme = value;
        Advise();
        UpdateTree();
      }
    }

    /// <summary>
    /// Used as the root node's text when AddPrimitive creates it; a later change only renames the
    /// first top-level node.
    /// </summary>
    public string PresentationName
    {
      get { return _presentationName; }
      set
      {
        if (value == _presentationName)
          return;

        _presentationName = value;
        if (_primitivesTreeView != null && _primitivesTreeView.Nodes != null && _primitivesTreeView.Nodes.Count > 0)
          _primitivesTreeView.Nodes[0].Text = _presentationName;
      }
    }

    /// <summary>
    /// Null when no node is selected or the selected node is a tagless placeholder.
    /// </summary>
    private Primitive SelectedPrimitive
    {
      get
      {
        var tn = _primitivesTreeView.SelectedNode;
        if (tn == null)
          return null;

        if (tn.Tag == null)
          return null;

        return ((TreeNodeTag)tn.Tag).Primitive;
      }
    }

    #endregion Properties

    #region TreePrimitiveSelect

    /// <summary>
    /// Builds the child controls; ButtonClick and the filter's Load are hooked here, the other
    /// events in the constructor.
    /// </summary>
    private void InitializeComponent()
    {
      components = new Container();
      var resources = new ComponentResourceManager(typeof(PrimitivesTreeSelected));
      _barImageList = new ImageList(components);
      _toolBar = new TD.SandBar.ToolBar();
      _tbbtnForward = new TD.SandBar.ButtonItem();
      _tbbtnBackward = new TD.SandBar.ButtonItem();
      _tbbtnDelete = new TD.SandBar.ButtonItem();
      _tbbtnAddToGroup = new TD.SandBar.ButtonItem();
      _tbbtnDelFromGroup = new TD.SandBar.ButtonItem();
      _tbbtnRegSelectAll = new TD.SandBar.ButtonItem();
      _tbbtnRegDeSelectAll = new TD.SandBar.ButtonItem();
      _primitivesTreeView = new DragDropTreeView();
      _primitivesTreeSelectedFilter = new PrimitivesTreeSelectedFilter();
      SuspendLayout();
      // 
      // _barImageList
      // 
      _barImageList.ColorDepth = ColorDepth.Depth24Bit;
      resources.ApplyResources(_barImageList, "_barImageList");
      _barImageList.TransparentColor = Color.Transparent;
      // 
      // _toolBar
      // 
      _toolBar.Closable = false;
      _toolBar.DockLine = 1;
      _toolBar.DrawActionsButton = false;
      _toolBar.Guid = new Guid("41401d07-267a-4f9d-8c89-617a99888840");
      _toolBar.ImageList = _barImageList;
      _toolBar.Items.AddRange(new TD.SandBar.ToolbarItemBase[] {
            _tbbtnForward,
            _tbbtnBackward,
            _tbbtnDelete,
            _tbbtnAddToGroup,
            _tbbtnDelFromGroup,
            _tbbtnRegSelectAll,
            _tbbtnRegDeSelectAll});
      resources.ApplyResources(_toolBar, "_toolBar");
      _toolBar.Movable = false;
      _toolBar.Name = "_toolBar";
      _toolBar.TextAlign = TD.SandBar.ToolBarTextAlign.Right;
      _toolBar.ButtonClick += new TD.SandBar.ToolBar.ButtonClickEventHandler(_toolBar_ButtonClick);
      // 
      // _tbbtnForward
      // 
      _tbbtnForward.Icon = ((Icon)(resources.GetObject("_tbbtnForward.Icon")));
      resources.ApplyResources(_tbbtnForward, "_tbbtnForward");
      // 
      // _tbbtnBackward
      // 
      _tbbtnBackward.Icon = ((Icon)(resources.GetObject("_tbbtnBackward.Icon")));
      resources.ApplyResources(_tbbtnBackward, "_tbbtnBackward");
      // 
      // _tbbtnDelete
      // 
      _tbbtnDelete.Icon = ((Icon)(resources.GetObject("_tbbtnDelete.Icon")));
      resources.ApplyResources(_tbbtnDelete, "_tbbtnDelete");
      // 
      // _tbbtnAddToGroup
      // 
      _tbbtnAddToGroup.Icon = ((Icon)(resources.GetObject("_tbbtnAddToGroup.Icon")));
      resources.ApplyResources(_tbbtnAddToGroup, "_tbbtnAddToGroup");
      // 
      // _tbbtnDelFromGroup
      // 
      _tbbtnDelFromGroup.Icon = ((Icon)(resources.GetObject("_tbbtnDelFromGroup.Icon")));
      resources.ApplyResources(_tbbtnDelFromGroup, "_tbbtnDelFromGroup");
      // 
      // _tbbtnRegSelectAll
      // 
      _tbbtnRegSelectAll.Icon = ((Icon)(resources.GetObject("_tbbtnRegSelectAll.Icon")));
      resources.ApplyResources(_tbbtnRegSelectAll, "_tbbtnRegSelectAll");
      // 
      // _tbbtnRegDeSelectAll
      // 
      _tbbtnRegDeSelectAll.Icon = ((Icon)(resources.GetObject("_tbbtnRegDeSelectAll.Icon")));
      resources.ApplyResources(_tbbtnRegDeSelectAll, "_tbbtnRegDeSelectAll");
      // 
      // _primitivesTreeView
      // 
      _primitivesTreeView.AllowDrop = true;
      resources.ApplyResources(_primitivesTreeView, "_primitivesTreeView");
      _primitivesTreeView.HideSelection = false;
      _primitivesTreeView.ItemHeight = 16;
      _primitivesTreeView.Name = "_primitivesTreeView";
      // 
      // _primitivesTreeSelectedFilter
      // 
      resources.ApplyResources(_primitivesTreeSelectedFilter, "_primitivesTreeSelectedFilter");
      _primitivesTreeSelectedFilter.Filter = "";
      _primitivesTreeSelectedFilter.Mnemoscheme = null;
      _primitivesTreeSelectedFilter.Name = "_primitivesTreeSelectedFilter";
      _primitivesTreeSelectedFilter.Load += new EventHandler(_primitivesTreeSelectedFilter_Load);
      // 
      // PrimitivesTreeSelected
      // 
      Controls.Add(_primitivesTreeView);
      Controls.Add(_primitivesTreeSelectedFilter);
      Controls.Add(_toolBar);
      Name = "PrimitivesTreeSelected";
      resources.ApplyResources(this, "$this");
      ResumeLayout(false);

    }

    #endregion TreePrimitiveSelect

    #region Unadvise

    /// <summary>
    /// Unadvise(true) releases tags, the map and subscriptions but leaves the nodes in place, since
    /// the control itself is being disposed.
    /// </summary>
    protected override void Dispose(Boolean disposing)
    {
      if (disposing)
      {
        Unadvise(true);

        if (components != null)
        {
          components.Dispose();
        }
      }
      base.Dispose(disposing);
    }

    #endregion Unadvise

    /// <summary>
    /// True only for a Group whose InlineEdit is set.
    /// </summary>
    private static bool CheckIfGroupInlineEdit(Primitive primitive)
    {
      var group = primitive as Group;
      if (group != null && group.InlineEdit)
        return true;
      return false;
    }

    /// <summary>
    /// With no selected primitive the five edit buttons are disabled; the select-all and
    /// deselect-all buttons are never changed here. A primitive that is not an IEditConstraint
    /// enables all five, otherwise each pair follows its constraint flag.
    /// </summary>
    private void UpdateUIBar()
    {
      var primitive = SelectedPrimitive;
      if (primitive == null)
      {
        _tbbtnForward.Enabled = false;
        _tbbtnBackward.Enabled = false;
        _tbbtnDelete.Enabled = false;
        _tbbtnAddToGroup.Enabled = false;
        _tbbtnDelFromGroup.Enabled = false;
      }
      else
      {
        var constraint = primitive as IEditConstraint;
        if (constraint == null)
        {
          _tbbtnForward.Enabled = true;
          _tbbtnBackward.Enabled = true;

          _tbbtnDelete.Enabled = true;

          _tbbtnAddToGroup.Enabled = true;
          _tbbtnDelFromGroup.Enabled = true;
        }
        else
        {
          _tbbtnForward.Enabled = constraint.CanForwardBackward;
          _tbbtnBackward.Enabled = constraint.CanForwardBackward;

          _tbbtnDelete.Enabled = constraint.CanDelete;

          _tbbtnAddToGroup.Enabled = constraint.CanGroupUngroup;
          _tbbtnDelFromGroup.Enabled = constraint.CanGroupUngroup;
        }
      }
    }

    #region UpdateTree

    /// <summary>
    /// Rebuilds the tree from the host selection in two phases: prune nodes that should no longer
    /// be shown, then add the ancestor chain of every selected primitive that passes the filter,
    /// and finally pick the current node.
    /// </summary>
    private void UpdateTree()
    {
      if (_isSeletedInTree)
        return;

      if (_mnemoscheme == null || _mnemoscheme.Host == null)
        return;

      // SubSelected is read before the tree changes so the current node can be restored at the
      // end.
      var subSelected = ((HostOnControlDesign)_mnemoscheme.Host).SubSelected;

      // Selection changes on nodes during the rebuild reach AfterSelect, which returns early while
      // this is set.
      _isSeletedInMnemoscheme = true;
      _primitivesTreeView.BeginUpdate();
      try
      {
        bool isEnd;
        // Removing a node changes the map being enumerated, so after each removal the foreach
        // breaks and a new pass starts; the loop ends after a pass with no removal.
        do
        {
          isEnd = false;
          foreach (TreeNode node in _primitiveToTreeNodeMap.Values)
          {
            var nodePrimitive = ((TreeNodeTag)node.Tag).Primitive;
            var millCheck = false;
            // The root node is never pruned.
            if (nodePrimitive != _mnemoscheme)
            {
              // After tree-driven edits, a node whose tree parent still matches its model parent
              // is also kept, and its check mark is resynced to the selection.
              if (_isActionInTree)
              {
                if (CheckParent(nodePrimitive))
                {
                  millCheck = true;
                }

                if (CheckIfPrimitiveSelected(nodePrimitive))
                {
                  _primitivesTreeView.SetNodeChecked(node, true);
                }
                else
                {
                  _primitivesTreeView.SetNodeChecked(node, false);
                }
              }

              // A node is kept if its primitive is selected and it still sits under its model
              // parent.
              foreach (Manipulator manipulator in ((HostOnControlDesign)_mnemoscheme.Host).Selection.Items)
              {
                if (nodePrimitive == manipulator.Primitive && CheckParent(nodePrimitive))
                {
                  millCheck = true;
                }
              }

              // Otherwise it is kept if any model ancestor is selected.
              if (!millCheck)
              {
                var parent = nodePrimitive.Parent;
                while (parent != null)
                {
                  foreach (Manipulator manipulator in ((HostOnControlDesign)_mnemoscheme.Host).Selection.Items)
                  {
                    if (parent == manipulator.Primitive && CheckParent(nodePrimitive))
                    {
                      millCheck = true;
                    }
                  }

                  parent = parent.Parent;
                }
              }

              var isFilterSuccess = CheckFilter(nodePrimitive);

              // A node is removed when it is not kept or fails the filter.
              if (!millCheck || !isFilterSuccess)
              {
                DisposeNodeRecursive(node);
                node.Remove();
                isEnd = true;
                break;
              }
            }
          }
        } while (isEnd);

        // For each selected primitive the ancestor list is built root first. Example: R inside
        // group G inside scheme M gives [M, G]; M is skipped because it has no parent, G is added
        // under M if missing, then R is added under G.
        foreach (Manipulator manipulator in ((HostOnControlDesign)_mnemoscheme.Host).Selection.Items)
        {
          var primitive = manipulator.Primitive;
          var datchikIsFilterSuccess = CheckFilter(primitive);

          if (datchikIsFilterSuccess)
          {
            // A selected primitive without a parent adds nothing.
            var parent = primitive.Parent;
            if (parent != null)
            {
              var list = new ArrayList(5);

              while (parent != null)
              {
                list.Insert(0, parent);
                parent = parent.Parent;
              }

              for (var i = 0; i < list.Count; i++)
              {
                var presentPrimitive = (Primitive)list[i];
                // The root is skipped; its node comes from Advise.
                if (presentPrimitive.Parent != null)
                {
                  var treeNode1 = (TreeNode)_primitiveToTreeNodeMap[presentPrimitive];
                  if (treeNode1 == null)
                  {
                    var parentNode = (TreeNode)_primitiveToTreeNodeMap[presentPrimitive.Parent];
                    var index = presentPrimitive.Parent.Items.Count -
                                presentPrimitive.Parent.Items.IndexOf(presentPrimitive) - 1;
                    // Ancestors are added without a placeholder because their children are added
                    // explicitly.
                    AddPrimitive(presentPrimitive, parentNode, index, false);
                  }
                }
              }

              var node = (TreeNode)_primitiveToTreeNodeMap[primitive];
              var parentNode1 = (TreeNode)_primitiveToTreeNodeMap[primitive.Parent];
              // Same reverse-order index as in Mnemoscheme_PrimitivesChanged.
              var index1 = primitive.Parent.Items.Count - primitive.Parent.Items.IndexOf(primitive) - 1;

              if (node == null)
              {
                AddPrimitive(primitive, parentNode1, index1, true);
              }

              var group = primitive as Group;
              // UpdateGroup returns at once when the primitive is not a Group (null after the
              // cast).
              UpdateGroup(group);
              SortChildNodes(parentNode1);

              for (var i = 0; i < list.Count; i++)
              {
                var treeNode1 = (TreeNode)_primitiveToTreeNodeMap[list[i]];
                if (treeNode1 != null)
                {
                  // Expanding an ancestor that still holds a placeholder goes through BeforeExpand
                  // and fills in all of its children.
                  treeNode1.Expand();
                }
              }

              var nodeg = (TreeNode)_primitiveToTreeNodeMap[primitive];
              if (nodeg != null)
              {
                nodeg.Checked = true;
                _primitivesTreeView.SetNodeChecked(nodeg, true);
                _checkedNodes.Add(nodeg);
              }
            }
          }
        }


        TreeNode currentNode;

        currentNode = null;
        // The current node is SubSelected if set, otherwise the first selected item.
        if (subSelected != null)
        {
          currentNode = (TreeNode)_primitiveToTreeNodeMap[subSelected];
        }
        else if (((HostOnControlDesign)_mnemoscheme.Host).Selection.Items.Count > 0)
        {
          subSelected = ((HostOnControlDesign)_mnemoscheme.Host).Selection.Items[0].Primitive;
          currentNode = (TreeNode)_primitiveToTreeNodeMap[subSelected];
        }

        if (currentNode != null)
        {
          _primitivesTreeView.SelectedNode = currentNode;
        }
      }
      finally
      {
        // Always pairs BeginUpdate and clears the flag, even if the rebuild throws.
        _primitivesTreeView.EndUpdate();
        _isSeletedInMnemoscheme = false;
      }
    }

    private bool CheckIfPrimitiveSelected(Primitive primitive)
    {
      foreach (Manipulator manipulator in ((HostOnControlDesign)_mnemoscheme.Host).Selection.Items)
      {
        var pr = manipulator.Primitive;
        if (pr == primitive)
          return true;
      }
      return false;
    }

    /// <summary>
    /// FilterAll passes everything. Otherwise a primitive passes if any argument's locator hint
    /// path, for the primitive's context, equals the filter text exactly, or if any descendant
    /// passes. For example, a group with no matching argument passes when one child is bound to the
    /// filter path, so it stays visible as that child's ancestor.
    /// </summary>
    private bool CheckFilter(IScriptModuleClient primitive)
    {
      if (_primitivesTreeSelectedFilter.Filter == _primitivesTreeSelectedFilter.FilterAll)
        return true;

      var isFilterSuccess = false;

      foreach (Argument argument in primitive.ScriptModule.ArgumentEngine.Arguments)
      {
        if (argument.ObjectBinder != null && argument.ObjectBinder.Locator != null)
        {
          var path = argument.ObjectBinder.Locator.GetHintPath(primitive.Context);
          if (_primitivesTreeSelectedFilter.Filter == path)
          {
            isFilterSuccess = true;
          }
        }
      }

      var container = primitive as IPrimitiveContainer;
      if (!isFilterSuccess && container != null)
      {
        foreach (Primitive chidPrimitive in container.Items)
        {
          if (CheckFilter(chidPrimitive))
          {
            isFilterSuccess = true;
          }
        }
      }

      return isFilterSuccess;
    }

    /// <summary>
    /// True when the primitive's model parent is the primitive of its tree parent node. The
    /// primitive must have a node with a tagged parent node, so callers never pass the root.
    /// </summary>
    private bool CheckParent(Primitive primitive)
    {
      var treeNode = (TreeNode)_primitiveToTreeNodeMap[primitive];
      var parent = ((TreeNodeTag)treeNode.Parent.Tag).Primitive;
      return primitive.Parent == parent;
    }


    /// <summary>
    /// Orders a node's children by descending model index. Children are bubble-sorted into
    /// ascending model index, then re-added last to first; model items [A, B, C] end up as C, B, A
    /// in the tree. Placeholder nodes and primitives not found in the parent's items are skipped in
    /// the comparison.
    /// </summary>
    private static void SortChildNodes(TreeNode parentNode)
    {
      if (parentNode == null)
        return;

      if (parentNode.Nodes.Count == 0)
        return;

      var childNodes = new ArrayList(parentNode.Nodes.Count);

      foreach (TreeNode treeNode in parentNode.Nodes)
      {
        childNodes.Add(treeNode);
      }

      // Passes repeat until one pass makes no swap.
      var inSort = true;
      while (inSort)
      {
        inSort = false;
        for (var i = 0; i < childNodes.Count - 1; i++)
        {
          if (((TreeNode)childNodes[i]).Tag != null)
          {
            var primitive1 = ((TreeNodeTag)((TreeNode)childNodes[i]).Tag).Primitive;
            var zOrder1 = primitive1.Parent.Items.IndexOf(primitive1);
            if (zOrder1 < 0)
              continue;

            if (((TreeNode)childNodes[i + 1]).Tag != null)
            {
              var primitive2 = ((TreeNodeTag)((TreeNode)childNodes[i + 1]).Tag).Primitive;
              var zOrder2 = primitive1.Parent.Items.IndexOf(primitive2);
              if (zOrder2 < 0)
                continue;

              if (zOrder1 > zOrder2)
              {
                var tempNode = (TreeNode)childNodes[i + 1];
                childNodes[i + 1] = childNodes[i];
                childNodes[i] = tempNode;
                inSort = true;
              }
            }
          }
        }
      }

      parentNode.Nodes.Clear();
      for (var i = childNodes.Count - 1; i > -1; i--)
      {
        parentNode.Nodes.Add((TreeNode)childNodes[i]);
      }
    }

    #endregion UpdateTree

    #region Advise

    /// <summary>
    /// Gives the filter the scheme, adds the root node at the top level, then subscribes. The root
    /// gets no placeholder; its children come from UpdateTree.
    /// </summary>
    private void Advise()
    {
      if (_mnemoscheme == null)
        return;

      _primitivesTreeSelectedFilter.Mnemoscheme = _mnemoscheme;

      AddPrimitive(_mnemoscheme, null, -1, true);

      _mnemoscheme.PrimitivesChanged += Mnemoscheme_PrimitivesChanged;
      _mnemoscheme.PrimitiveZOrderChanged += Mnemoscheme_PrimitiveZOrderChanged;

      if (_mnemoscheme.Host != null)
      {
        var hostOnControlDesign = _mnemoscheme.Host as HostOnControlDesign;
        if (hostOnControlDesign != null)
        {
          hostOnControlDesign.Selection.SelectionChanged += Selection_SelectionChanged;
        }
      }
    }

    #endregion Advise

    #region Unadvise

    /// <summary>
    /// Tags are released without per-entry removal and the map is cleared at once. With disposing
    /// set the nodes stay, otherwise the tree is emptied.
    /// </summary>
    private void Unadvise(bool disposing)
    {
      if (_mnemoscheme == null)
        return;

      foreach (TreeNode node in _primitivesTreeView.Nodes)
      {
        DisposeNodeRecursive(node, false);
      }
      _primitiveToTreeNodeMap.Clear();

      if (!disposing)
      {
        _primitivesTreeView.Nodes.Clear();
      }

      _mnemoscheme.PrimitivesChanged -= Mnemoscheme_PrimitivesChanged;
      _mnemoscheme.PrimitiveZOrderChanged -= Mnemoscheme_PrimitiveZOrderChanged;

      if (_mnemoscheme.Host != null)
      {
        var hostOnControlDesign = _mnemoscheme.Host as HostOnControlDesign;
        if (hostOnControlDesign != null)
        {
          hostOnControlDesign.Selection.SelectionChanged -= Selection_SelectionChanged;
        }
      }
    }

    /// <summary>
    /// Creates a node for a primitive and inserts it under parentNode, or at the top level when
    /// parentNode is null. It returns without adding anything when the host is not a
    /// HostOnControlDesign or the primitive fails the filter; the scheme is exempt from the filter.
    /// </summary>
    private void AddPrimitive(Primitive primitive, TreeNode parentNode, int index, bool is_foo)
    {
      TreeNode node;

      var htHostOnControlDesign = _mnemoscheme.Host as HostOnControlDesign;
      if (htHostOnControlDesign == null)
      {
        Trace.WriteLine("Mnemoscheme.Host is not HostOnControlDesign.");
        return;
      }

      if (!(primitive is Mnemoscheme))
      {
        var result = CheckFilter(primitive);
        if (!result)
          return;
      }

      if (parentNode != null)
        node = new TreeNode(primitive.Name);
      else
        node = new TreeNode(PresentationName);

      node.Tag = new TreeNodeTag(node, primitive);

      var imageIndex = 0;
      // The first primitive of a type that has an Icon appends it to the ImageList and caches its
      // index for that type.
      if (_iconIndexToPrimitiveTypeMap.Contains(primitive.GetType()))
      {
        imageIndex = (Int32)_iconIndexToPrimitiveTypeMap[primitive.GetType()];
      }

      if (imageIndex == 0 && primitive.Icon != null)
      {
        _primitivesTreeView.ImageList.Images.Add(primitive.Icon);
        imageIndex = _primitivesTreeView.ImageList.Images.Count - 1;
        _iconIndexToPrimitiveTypeMap[primitive.GetType()] = imageIndex;
      }

      // Only the root node takes the type's image here.
      if (parentNode == null)
      {
        node.ImageIndex = imageIndex;
        node.SelectedImageIndex = imageIndex;
      }

      if (parentNode != null)
      {
        // Direct children of the scheme get their check state from the current selection; deeper
        // nodes get image 0.
        if (((TreeNodeTag)parentNode.Tag).Primitive is Mnemoscheme)
        {
          var addSelection = false;
          foreach (Manipulator manipulator in htHostOnControlDesign.Selection.Items)
          {
            if (manipulator.Primitive == ((TreeNodeTag)node.Tag).Primitive)
            {
              addSelection = true;
              break;
            }
          }

          if (addSelection)
          {
            _primitivesTreeView.SetNodeChecked(node, true);
          }
          else
          {
            _primitivesTreeView.SetNodeChecked(node, false);
          }
        }
        else
        {
          node.ImageIndex = 0;
          node.SelectedImageIndex = 0;
        }
      }

      // A placeholder gives the node an expand arrow when asked for and the primitive has
      // editable, non-empty children.
      if (is_foo && primitive != _mnemoscheme && primitive.Items != null && primitive.IsChildenEditable &&
          primitive.Items.Count != 0)
      {
        node.Nodes.Add("__foo__");
      }

      if (parentNode != null)
      {
        if (index == -1)
          parentNode.Nodes.Add(node);
        else
          // Only the selected items have nodes, so the model index may pass the node count: .NET
          // inserts such a node last, Mono throws; SortChildNodes orders them afterwards.
          parentNode.Nodes.Insert(Math.Min(index, parentNode.Nodes.Count), node);
      }
      else
      {
        if (index == -1)
          _primitivesTreeView.Nodes.Add(node);
        else
          _primitivesTreeView.Nodes.Insert(index, node);
      }

      // Indexer assignment replaces any earlier entry for the same primitive.
      _primitiveToTreeNodeMap[primitive] = node;
    }

    /// <summary>
    /// Adds nodes for a group's children that have none yet, recurses into sub-groups and re-sorts.
    /// The parameter is typed Primitive, so non-groups reach here only as null.
    /// </summary>
    private void UpdateGroup(Primitive group)
    {
      if (group == null)
        return;

      var treeNode = (TreeNode)_primitiveToTreeNodeMap[group];
      if (treeNode == null)
      {
        return;
      }

      // A group node without children gets a placeholder and is expanded, which fills in all
      // children through BeforeExpand.
      if (treeNode.Nodes.Count == 0)
      {
        treeNode.Nodes.Add("__foo__");
        treeNode.Expand();
        SortChildNodes(treeNode);
        return;
      }

      // A leading placeholder is dropped before the real children are added.
      if (treeNode.FirstNode.Tag == null)
      {
        treeNode.FirstNode.Remove();
      }

      foreach (Primitive child in group.Items)
      {
        var node = (TreeNode)_primitiveToTreeNodeMap[child];
        if (node == null)
        {
          AddPrimitive(child, treeNode, -1, true);
        }
        var subGroup = child as Group;
        if (subGroup != null)
        {
          UpdateGroup(child);
        }
      }

      SortChildNodes(treeNode);
    }

    /// <summary>
    /// Acts only when the sole child is a placeholder. Children are appended from the last model
    /// item to the first, which matches the reverse order used elsewhere.
    /// </summary>
    private void Expand(TreeNode treeNode)
    {
      if (treeNode.Nodes.Count == 1 && treeNode.Nodes[0].Tag == null)
      {
        treeNode.Nodes.Clear();
        if (treeNode.Tag != null)
        {
          var primitive = ((TreeNodeTag)treeNode.Tag).Primitive;
          if (primitive != null && primitive.Items != null && primitive.IsChildenEditable)
          {
            for (int i = primitive.Items.Count - 1; i > -1; i--)
            {
              AddPrimitive(primitive.Items[i], treeNode, -1, true);
            }
          }
        }
      }
    }

    #endregion Unadvise

    #region Dispose

    /// <summary>
    /// Releases only this node's tag, not those of its children.
    /// </summary>
    private void DisposeNode(TreeNode node, bool isRemoveFromMap)
    {
      var tag = node.Tag as TreeNodeTag;
      if (tag != null)
      {
        if (isRemoveFromMap)
          _primitiveToTreeNodeMap.Remove(tag.Primitive);
        tag.Dispose();
      }
    }

    private void DisposeNodeRecursive(TreeNode node)
    {
      DisposeNodeRecursive(node, true);
    }

    /// <summary>
    /// Detaches NameChanged for the whole subtree and, if asked, removes each primitive from the
    /// map; the nodes stay in the tree until the caller removes them.
    /// </summary>
    private void DisposeNodeRecursive(TreeNode node, bool isRemoveFromMap)
    {
      var tag = node.Tag as TreeNodeTag;
      if (tag != null)
      {
        if (isRemoveFromMap)
          _primitiveToTreeNodeMap.Remove(tag.Primitive);
        tag.Dispose();
      }

      foreach (TreeNode childNode in node.Nodes)
      {
        DisposeNodeRecursive(childNode, isRemoveFromMap);
      }
    }

    #endregion Dispose
  }
}
