/*
 * Edits an 80020 exporter's model in a tree plus a channel grid, always working on a clone of the
 * exporter's model that only reaches the exporter when Save assigns it back. The tree shows the
 * model root, its consumers and their measuring points; selecting a point binds that point's
 * channel list to the grid through the binding source. Toolbar buttons keep a shell Command in
 * Tag, run it through the Shell on click, and follow its Enabled state through
 * UpdateToolStripItem. Grid rows can be dragged onto tree nodes, and bound objects dropped on the
 * grid become new channels of the selected point. Tree and grid selection changes are reported
 * through SelectedItemChanging and SelectedItemChanged.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Ralvatix.InterfaceProvider;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.Tools;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.UIBlocks.DataGridViewExtension;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.ViewControllers;
using Ralvatix.Tools.ViewControllers.Trees;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Binding;
using Ralvatix.ObjectModel.Exporters.Resources;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.ObjectModel.Exporters.ViewControllers;
using Ralvatix.ObjectModel.HistoricalService;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;

namespace Ralvatix.ObjectModel.Exporters.Exporter80020.Design
{
  //-----------------------------------------------------------------
  public class Exporter80020Editor : UserControl, IEditor, IDirtyState
  {
    //-----------------------------------------------------------------
    private readonly Exporter80020Object _exporter;

    /// <summary>
    /// InitializeComponent must run first because every control used below is created there; the
    /// tree itself is not built here but in the Load handler, after Model has been set.
    /// </summary>
    internal Exporter80020Editor(Exporter80020Object exporter)
    {
      InitializeComponent();

      // initialize tree's image list
      _imageListTree.Images.Add(LR.GetIcon("GroupBalans.ico"));
      // Icons are added in order, so this one gets index 1 (used by ConsumerNode) and the next
      // gets index 2 (used by MeasuringPointNode), after the root icon at 0; reordering these
      // lines changes which icon each tree level shows.
      _imageListTree.Images.Add(LR.GetIcon("User.ico"));
      _imageListTree.Images.Add(LR.GetIcon("TrendPens.ico"));

      // Without this the grid would add a column for every public property of the bound channels
      // instead of keeping only the four designed columns.
      _dataGridChannels.AutoGenerateColumns = false;

      // Each button's Tag becomes the command found by its verb id; the click handlers and
      // UpdateToolStripItem(Command) later find and use the command through that Tag.
      InitializeToolStripItem(_toolStripButtonAddConsumer, Shell.Instance.GetCommand(Exporter80020ViewController.AddConsumerVerbId));
      InitializeToolStripItem(_toolStripButtonAddMeasuringPoint, Shell.Instance.GetCommand(Exporter80020ViewController.AddMeasuringPointVerbId));
      InitializeToolStripItem(_toolStripButtonRemove, Shell.Instance.GetCommand(ViewController.DeleteVerbId));
      InitializeToolStripItem(_toolStripButtonAddChannel, Shell.Instance.GetCommand(Exporter80020ViewController.AddMeasuringChannelVerbId));
      InitializeToolStripItem(_toolStripButtonRemoveChannel, Shell.Instance.GetCommand(Exporter80020ViewController.RemoveMeasuringChannelVerbId));
      InitializeToolStripItem(_toolStripButtonEditChannel, Shell.Instance.GetCommand(Exporter80020ViewController.EditMeasuringChannelVerbId));

      // The same binder list feeds both the drop-down menu and the grid's combo column, so both
      // show identical display texts; each menu item's Tag holds the binder's enum value, read
      // back in OnDropDownButton_IfManyPoints_Click.
      ArrayList enums = EnumBinder.GetCollection(typeof(PointInIntervalIfMany));
      _toolStripDropDownButtonIfManyPoints.DropDownItems.AddRange(
        enums.OfType<EnumBinder>().Select(
          binder => new ToolStripMenuItem(binder.DisplayValue, null, OnDropDownButton_IfManyPoints_Click) { Tag = binder.Value }
          ).Cast<ToolStripItem>().ToArray()
        );

      // The combo column shows DisplayValue and writes Value into each channel's
      // PointInIntervalIfMany, the column's DataPropertyName.
      _columnManyPoints.DataSource = enums;
      _columnManyPoints.DisplayMember = "DisplayValue";
      _columnManyPoints.ValueMember = "Value";

      _exporter = exporter;
      // All edits go to this clone, so IsDirty tracks the clone and the exporter's own model stays
      // untouched until Save.
      Model = (Exporter80020Model)exporter.ExporterModel.Clone();
    }

    /// <summary>
    /// Инициализирует ToolStip элементом, "прислушивающимся" к команде,
    /// переданной в аргументе <paramref name="cmd"/>.
    /// </summary>
    static void InitializeToolStripItem(ToolStripItem item, Command cmd)
    {
      // A missing command or item leaves the item exactly as the designer set it, without a Tag.
      if (cmd == null || item == null)
      {
        return;
      }

      item.Text = cmd.Text;
      item.ToolTipText = cmd.ToolTipText;
      if (cmd.Icon != null)
      {
        item.Image = cmd.Icon.ToBitmap();
      }

      // Tag is the only link between item and command: click handlers cast it back and
      // UpdateToolStripItem(Command) searches by it.
      item.Tag = cmd;

      // Sets the initial Enabled state; text, tooltip and icon are copied only once, here.
      UpdateToolStripItem(item, cmd);
    }

    /// <summary>
    /// Синхронизирует элемент <paramref name="item"/> ToolStrip с командой, переданной в аргументе <paramref name="cmd"/>.
    /// </summary>
    static void UpdateToolStripItem(ToolStripItem item, Command cmd)
    {
      if (cmd == null || item == null)
      {
        return;
      }
      // Only Enabled is kept in sync on later updates.
      item.Enabled = cmd.Enabled;
    }

    /// <summary>
    /// Синхронизирует с командой, переданной в параметре <paramref name="cmd"/>, 
    /// ассоциированный с командой элемент управления.
    /// </summary>
    public void UpdateToolStripItem(Command cmd)
    {
      if (cmd == null)
      {
        return;
      }

      // Looks in the consumer toolbar first, then in the channel toolbar, comparing Tag to the
      // command by reference; if neither holds it, item is null and the static overload does
      // nothing.
      ToolStripItem item =
        _toolStripConsumers.Items.OfType<ToolStripItem>().FirstOrDefault(i => i.Tag == cmd) ??
        _toolStripChannels.Items.OfType<ToolStripItem>().FirstOrDefault(i => i.Tag == cmd);

      UpdateToolStripItem(item, cmd);

      // Runs on every call with a non-null command, whichever command it is: the drop-down is
      // enabled exactly when the grid shows at least one channel row.
      _toolStripDropDownButtonIfManyPoints.Enabled = _dataGridChannels.Rows.Count > 0;
    }

    //-----------------------------------------------------------------
    #region IEditor Members

    /// <summary>
    /// Происходит до того, как изменится выделенный объект.
    /// </summary>
    public event EventHandler SelectedItemChanging;

    //-------------------------------------
    private void OnSelectedItemChanging()
    {
      // The delegate is copied to a local so a handler removed between the null check and the call
      // cannot leave a null invocation.
      EventHandler handler = SelectedItemChanging;
      if (handler != null)
      {
        handler(this, EventArgs.Empty);
      }
    }

    /// <summary>
    /// Происходит после того, как изменится выделенный объект.
    /// </summary>
    public event EventHandler SelectedItemChanged;

    //-------------------------------------
    private void OnSelectedItemChanged()
    {
      EventHandler handler = SelectedItemChanged;
      if (handler != null)
      {
        handler(this, EventArgs.Empty);
      }
    }

    //-----------------------------------------------------------------
    /// <summary>
    /// Возвращает объект, выделенный в редакторе свойств.
    /// </summary>
    /// <returns>Объект, выделенный в редакторе свойств.</returns>
    public object GetSelectedItem(object context)
    {
      // Whichever of tree or grid has focus decides the source; the context argument is not used,
      // and with neither focused the result is null.
      if (_tree.Focused)
      {
        return _tree.SelectedNode.Tag;
      }
      else if (_dataGridChannels.Focused)
      {
        // Only the first selected row counts; with no selected row the grid yields null.
        return _dataGridChannels.SelectedRows.Count != 0 ? _dataGridChannels.SelectedRows[0].DataBoundItem : null;
      }
      return null;
    }
    //-----------------------------------------------------------------
    /// <summary>
    /// Возвращает выделенные объекты.
    /// </summary>
    /// <returns>Выделенные объекты.</returns>
    public ComplexObject[] GetSelectedItems(object context)
    {
      // Unlike GetSelectedItem, the tree is the fallback whenever the grid is not focused, using
      // the multi-select tree's SelectedNodes; every row or node is wrapped in its own one-object
      // ComplexObject.
      List<ComplexObject> result = new List<ComplexObject>();
      if (_dataGridChannels.Focused)
      {
        result.AddRange(_dataGridChannels.SelectedRows.OfType<DataGridViewRow>().Select(
          row => new ComplexObject(new object[] { row.DataBoundItem })
          ));
      }
      else
      {
        result.AddRange(_tree.SelectedNodes.Select(
          (node) => new ComplexObject(new object[] { node.Tag })
          ));
      }
      return result.ToArray();
    }

    //----------------------------------------------------------------
    ///<summary>
    ///Возвращает специализированное расширение undo/redo.
    ///</summary>
    ///<returns>
    ///Специализированное расширение undo/redo.
    ///</returns>
    public UndoPolicy SpecialUndoPolicy
    {
      // Returns null: the editor supplies no undo/redo extension of its own.
      get { return null; }
    }

    #endregion

    //-----------------------------------------------------------------
    public void Save()
    {
      // Hands the working clone to the exporter; the editor keeps referring to the same Model
      // object afterwards.
      _exporter.ExporterModel = Model;
    }

    /// <summary>
    /// Dirty state lives on the model itself, so setting it here changes Model.IsDirty directly.
    /// </summary>
    public bool IsDirty
    {
      get { return Model.IsDirty; }
      set { Model.IsDirty = value; }
    }

    /// <summary>
    /// Assigned only in the constructor.
    /// </summary>
    public Exporter80020Model Model { get; private set; }

    //-----------------------------------------------------------------
    public TreeNode SelectedNode
    {
      get { return _tree.SelectedNode; }
    }

    //-----------------------------------------------------------------
    public TreeNode RootNode
    {
      // Null before BuildTree has run or when the tree is empty.
      get { return _tree.Nodes.Count > 0 ? _tree.Nodes[0] : null; }
    }

    #region Work with tree

    //---------------------------------------------------------------
    private void BuildTree()
    {
      // BeginUpdate suppresses redraw while the whole tree is rebuilt; the finally block ensures
      // EndUpdate runs even if a node constructor throws on a null argument.
      _tree.BeginUpdate();
      try
      {
        TreeNodeCollection nodes = _tree.Nodes;
        nodes.Clear();
        if (Model != null)
        {
          // The root node's constructor builds consumer nodes, which build their measuring point
          // nodes, so this one call creates the whole tree.
          nodes.Add(new Exporter80020Node(Model));
        }
      }
      finally
      {
        if (_tree.Nodes.Count > 0)
        {
          // Expanding the root makes the consumer level visible right away.
          _tree.Nodes[0].Expand();
        }
        _tree.EndUpdate();
      }
    }

    #endregion

    #region Event handlers

    //-----------------------------------------------------------------
    private void OnExporter80020Editor_Load(object sender, EventArgs e)
    {
      // The tree is built before the exporter event is subscribed, so the handler never runs
      // against an empty editor.
      BuildTree();
      SubscribeEvents();
    }

    //-----------------------------------------------------------------
    private void SubscribeEvents()
    {
      // Subscribe and unsubscribe test the same condition, so they stay paired.
      if (Model == null)
      {
        return;
      }
      _exporter.IsDesignModeChanged += OnExporter_IsDesignModeChanged;
    }

    //-----------------------------------------------------------------
    private void UnsubscribeEvents()
    {
      if (Model == null)
      {
        return;
      }
      // Reached from Dispose, detaching the editor from the exporter, which can outlive it.
      _exporter.IsDesignModeChanged -= OnExporter_IsDesignModeChanged;
    }

    //-----------------------------------------------------------------
    private void OnExporter_IsDesignModeChanged(object sender, PropertyChangedEventArgs e)
    {
      // The whole editor, tree, grid and toolbars, is enabled only while the model's owner is in
      // design mode.
      this.Enabled = Model.Owner.IsDesignMode;
    }

    //---------------------------
    private void OnAddConsumer_Click(object sender, EventArgs e)
    {
      this.Focus();
      // Focus is taken before invoking, so the command runs with this editor focused; the same
      // pattern repeats in every toolbar click handler below.
      Shell.Instance.InvokeCommand((Command)_toolStripButtonAddConsumer.Tag);
    }

    //---------------------------
    private void OnAddMeasuringPoint_Click(object sender, EventArgs e)
    {
      this.Focus();
      Shell.Instance.InvokeCommand((Command)_toolStripButtonAddMeasuringPoint.Tag);
    }

    //---------------------------
    private void OnRemove_Click(object sender, EventArgs e)
    {
      this.Focus();
      Shell.Instance.InvokeCommand((Command)_toolStripButtonRemove.Tag);
    }

    //---------------------------
    private void OnAddChannel_Click(object sender, EventArgs e)
    {
      this.Focus();
      Shell.Instance.InvokeCommand((Command)_toolStripButtonAddChannel.Tag);
    }

    //---------------------------
    private void OnRemoveChannel_Click(object sender, EventArgs e)
    {
      this.Focus();
      Shell.Instance.InvokeCommand((Command)_toolStripButtonRemoveChannel.Tag);
    }

    //---------------------------
    private void OnEditChannel_Click(object sender, EventArgs e)
    {
      this.Focus();
      Shell.Instance.InvokeCommand((Command)_toolStripButtonEditChannel.Tag);
    }

    //---------------------------
    private void OnTree_BeforeSelect(object sender, TreeViewCancelEventArgs e)
    {
      // Fired before the tree changes its selection, so listeners see the old selection one last
      // time.
      OnSelectedItemChanging();
    }

    //---------------------------
    private void OnTree_AfterSelect(object sender, TreeViewEventArgs e)
    {
      // The grid is bound to the point node's own BindingList, so grid edits and channels added
      // through it change that point's channel list; any other node type clears the grid.
      _bindingSourceChannels.DataSource = (e.Node is MeasuringPointNode) ? (e.Node as MeasuringPointNode).Channels : null;
      OnSelectedItemChanged();
    }

    //---------------------------
    private void OnDataGridChannels_SelectionChanged(object sender, EventArgs e)
    {
      // Row selection changes inside the grid count as a change of the editor's selected item.
      OnSelectedItemChanged();
    }

    //---------------------------
    private void OnTree_BeforeLabelEdit(object sender, NodeLabelEditEventArgs e)
    {
      if (e.Node is Exporter80020Node)
      {
        // Устновка свойств "Имя" может приводить к каскадному изменению Enabled всех элементов тулбара,
        // трудно разбираться в обрабоках событий, связанных с Undo.
        e.CancelEdit = true;
      }
    }

    //---------------------------
    private void OnTree_AfterLabelEdit(object sender, NodeLabelEditEventArgs e)
    {
      // An empty or null label (null when the user cancels the edit) leaves the model name
      // untouched.
      if (string.IsNullOrEmpty(e.Label))
      {
        return;
      }

      // The node's Tag is the model object its constructor received, so the new label is written
      // straight into that consumer's or point's Name.
      object tag = e.Node.Tag;
      if (tag is Consumer)
      {
        (tag as Consumer).Name = e.Label;
      }
      else if (tag is MeasuringPoint)
      {
        (tag as MeasuringPoint).Name = e.Label;
      }
    }

    //---------------------------
    private void OnDataGridChannels_CellContentClick(object sender, DataGridViewCellEventArgs e)
    {
      // RowIndex is -1 for header clicks, which must not start the edit command.
      if (e.RowIndex < 0 || e.RowIndex >= _dataGridChannels.Rows.Count)
      {
        return;
      }
      // Only a click on the history-group link starts the channel edit command, invoked here by
      // its verb id.
      if (e.ColumnIndex == _columnSettingsGroup.Index)
      {
        Shell.Instance.InvokeCommand(Exporter80020ViewController.EditMeasuringChannelVerbId);
      }
    }

    //---------------------------
    private void OnDataGridChannels_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
    {
      // Without a selected row there is nothing to drag.
      if (_dataGridChannels.SelectedRows.Count == 0)
      {
        return;
      }
      if (e.Button != MouseButtons.Left)
      {
        return;
      }

      // Drags start only from the validity and binding columns, so clicks in the link and combo
      // columns keep their normal behaviour.
      if (e.ColumnIndex == _columnIsValid.Index || e.ColumnIndex == _columnBinding.Index)
      {
        ClipboardBoundObjectCollection data = new ClipboardBoundObjectCollection();
        // Rows are sorted by grid index, so the packed channels follow the grid order rather than
        // the order in which rows were selected.
        foreach (MeasuringChannel bo in _dataGridChannels.SelectedRows.OfType<DataGridViewRow>().OrderBy(row => row.Index).Select(row => (MeasuringChannel)_dataGridChannels.Rows[row.Index].DataBoundItem))
        {
          data.Add(bo);
        }

        // DoDragDrop does not return until the drop completes or is cancelled; the source offers
        // both move and copy.
        this.DoDragDrop(ClipboardBoundObjectFactory.Pack(data), DragDropEffects.Move | DragDropEffects.Copy);
      }
    }

    //---------------------------
    private void OnTree_Enter(object sender, EventArgs e)
    {
      // Это сделано для того, чтобы инициировать команды УРМ.
      OnSelectedItemChanged();
    }

    //---------------------------
    private void OnDataGridChannels_Enter(object sender, EventArgs e)
    {
      // Это сделано для того, чтобы инициировать команды УРМ.
      OnSelectedItemChanged();
    }

    //---------------------------
    private void OnTree_DragEnter(object sender, DragEventArgs e)
    {
      // Recomputed on enter and on every move, so the effect follows the node under the cursor.
      e.Effect = QueryTreeDragDropEffects(e);
    }

    //---------------------------
    private void OnTree_DragOver(object sender, DragEventArgs e)
    {
      e.Effect = QueryTreeDragDropEffects(e);
    }

    //---------------------------
    DragDropEffects QueryTreeDragDropEffects(DragEventArgs e)
    {
      // Drag coordinates come in screen space and are converted to tree client space before
      // hit-testing.
      TreeNode dest = _tree.GetNodeAt(_tree.PointToClient(new Point(e.X, e.Y)));
      // Empty space, the root node (no parent) and a read-only exporter all refuse the drop.
      if (dest == null || dest.Parent == null || _exporter.IsReadOnly)
      {
        return DragDropEffects.None;
      }
      // Clearing the selection first makes the next assignment raise the select events even if
      // dest was already selected, so the grid and selection listeners follow the hover target.
      _tree.SelectedNode = null;	// imitate LostFocus ... 
      _tree.SelectedNode = dest;

      IList objects = ClipboardBoundObjectFactory.Unpack(e.Data);

      //----------------------------------
      // Get summary actions and choose Effects it gets in common.
      DragDropEffects allowed = (e.AllowedEffect & DragDropEffects.Move) == DragDropEffects.Move ? e.AllowedEffect : DragDropEffects.None;
      // KeyState bits: 4 is Shift, 8 Ctrl, 32 Alt; later checks win, so Shift+Ctrl gives Copy.
      // Example: a grid drag allows Move|Copy; with no key it stays Move|Copy, with Ctrl it
      // becomes Copy.
      if ((e.KeyState & 4) == 4 && (e.AllowedEffect & DragDropEffects.Move) == DragDropEffects.Move)
      {	// shift+drag move"
        allowed = DragDropEffects.Move;
      }
      if ((e.KeyState & 8) == 8 && (e.AllowedEffect & DragDropEffects.Copy) == DragDropEffects.Copy)
      {	//	ctr+drag copy.
        allowed = DragDropEffects.Copy;
      }
      if ((e.KeyState & 32) == 32 && (e.AllowedEffect & DragDropEffects.Link) == DragDropEffects.Link)
      {	//	alt+drag link
        allowed = DragDropEffects.Link;
      }

      // Intersects the key-chosen effects with what DragDropActions allows for this target and all
      // dragged objects together.
      return DragDropActions.GetSummaryEffectsForMultipleObjects(dest, objects) & allowed;
    }

    //---------------------------
    private void OnTree_DragDrop(object sender, DragEventArgs e)
    {
      // No read-only check is needed here: when DragOver leaves the effect as None, the drop is
      // not raised.
      TreeNode dest = _tree.GetNodeAt(_tree.PointToClient(new Point(e.X, e.Y)));
      if (dest == null)
      {
        return;
      }

      // Selecting the target rebinds the grid to it before the actions run.
      _tree.SelectedNode = dest;

      IList objects = ClipboardBoundObjectFactory.Unpack(e.Data);
      // Objects are grouped by the action that handles them, and each action is applied once per
      // object to the target node.
      foreach (KeyValuePair<CustomActionBase, IList> pair in DragDropActions.ClassifyAndResolveDraggedObjects(dest, objects, e.Effect))
      {
        foreach (object obj in pair.Value)
        {
          pair.Key.DoAction(dest, obj, string.Empty);
        }
      }

      // Forces the grid to re-read its bound list and column metadata so channels changed by the
      // actions appear.
      _bindingSourceChannels.ResetBindings(true);
    }

    //---------------------------
    private void OnDropDownButton_IfManyPoints_Click(object sender, EventArgs e)
    {
      // Only MeasuringChannel objects are changed, so a selection that comes from the tree
      // (consumers or points) changes nothing.
      ComplexObject[] selected = GetSelectedItems(null);
      if (selected.Length == 0)
      {
        return;
      }

      foreach (MeasuringChannel channel in selected.SelectMany(item => item.Objects.OfType<MeasuringChannel>()))
      {
        // The clicked menu item's Tag holds the boxed enum value set in the constructor; the cast
        // unboxes it.
        channel.PointInIntervalIfMany = (PointInIntervalIfMany)((ToolStripItem)sender).Tag;
      }
    }

    //---------------------------
    private void OnDataGridChannels_DragEnter(object sender, DragEventArgs e)
    {
      // Same check on enter and on every move, so the cursor reflects whether a drop is possible.
      e.Effect = QueryDragDropEffects(e);
    }

    //---------------------------
    private void OnDataGridChannels_DragOver(object sender, DragEventArgs e)
    {
      e.Effect = QueryDragDropEffects(e);
    }

    //---------------------------
    private void OnDataGridChannels_DragDrop(object sender, DragEventArgs e)
    {
      // The cast relies on QueryDragDropEffects, which refuses the drop unless a measuring point
      // node is selected.
      MeasuringPointNode mpNode = (MeasuringPointNode)SelectedNode;

      ObjectBinderFactory[] factories = ObjectBinderFactory.GetFactories(e.Data, _exporter);
      IHistorySettingsGroupCollection groups = _exporter.HistoricalManager.HistorySettingsGroups;
      IHistoricalManager manager = _exporter.HistoricalManager;

      foreach (ObjectBinderFactory factory in factories)
      {
        foreach (ObjectBinderExtendedProperties binder in factory.CreateBinders(e.Data, _exporter))
        {
          // Only binders whose locator is an AttributeDescriptorLocator become channels; all other
          // binders are skipped.
          AttributeDescriptorLocator l = binder.Binder.Locator as AttributeDescriptorLocator;
          if (l == null)
          {
            continue;
          }

          // A history-source locator names its own settings group by id; any other locator falls
          // back to the default group name.
          string historyGroupName = l is HistorySourceLocator ? groups[((HistorySourceLocator)l).HistoryGroupId].Name : manager.HistorySettingsGroups.DefaultHistorySettingsGroupName;
          // Duplicates are judged by locator equality plus group name. Example: the same locator
          // dropped once with the default group and once with a history group id yields two
          // channels; dropping either again adds nothing.
          if (!mpNode.Channels.Any(ch => Equals(ch.Locator, l) && ch.HistoryGroupName == historyGroupName))
          {
            MeasuringChannel mc = new MeasuringChannel() { Locator = l, HistoryGroupName = historyGroupName };
            // Adding through the node's BindingList raises ListChanged, so the grid bound to this
            // list shows the new row at once.
            mpNode.Channels.Add(mc);
          }
        }
      }
    }

    //---------------------------
    DragDropEffects QueryDragDropEffects(DragEventArgs e)
    {
      // A drop is allowed only on a writable exporter with a measuring point selected and at least
      // one factory that recognises the data; then all effects the source offers are accepted.
      bool isEditable = !_exporter.IsReadOnly && _tree.SelectedNode is MeasuringPointNode;
      return isEditable && ObjectBinderFactory.GetFactories(e.Data, _exporter).Length > 0 ? e.AllowedEffect : DragDropEffects.None;
    }

    #endregion

    //---------------------------
    private void OnDataGridChannels_DataError(object sender, DataGridViewDataErrorEventArgs e)
    {
      // Handling this event replaces the grid's default error dialog; bad cell values are only
      // written to the trace output.
      Trace.WriteLine(e.Exception);
    }

    #region Consumer/MeasuringPoint Tree nodes

    //-----------------------------------------------------------------
    internal sealed class Exporter80020Node : TreeNode
    {
      /// <summary>
      /// Wraps the model's consumer list; changes made through this BindingList raise ListChanged,
      /// which keeps child nodes in step with the list.
      /// </summary>
      private readonly BindingList<Consumer> _consumers;

      public Exporter80020Node(Exporter80020Model model)
      {
        Constraints.ParameterNotNull(model, "model");

        Tag = model;
        Text = model.Name;
        // Index 0 is the first icon added in the editor constructor.
        ImageIndex = 0;
        SelectedImageIndex = 0;

        _consumers = new BindingList<Consumer>(model.Consumers);
        _consumers.ListChanged += OnConsumers_ListChanged;

        Init();
      }

      /// <summary>
      /// Получает список адресов приема данных.
      /// </summary>
      public BindingList<Consumer> Consumers
      {
        get { return _consumers; }
      }

      /// <summary>
      /// Обработчик события <see cref="BindingList&lt;Consumer&gt;.ListChanged"/>.
      /// </summary>
      private void OnConsumers_ListChanged(object sender, ListChangedEventArgs e)
      {
        // Child node positions mirror list positions, so each case uses NewIndex directly on both;
        // list change types not listed here are ignored.
        switch (e.ListChangedType)
        {
          case ListChangedType.ItemAdded:
            Nodes.Insert(e.NewIndex, new ConsumerNode(_consumers[e.NewIndex]));
            break;

          case ListChangedType.ItemChanged:
            // Only the text is refreshed; the node and its point subtree stay as they are.
            Nodes[e.NewIndex].Text = _consumers[e.NewIndex].Name;
            break;

          case ListChangedType.ItemDeleted:
            Nodes.RemoveAt(e.NewIndex);
            break;

          case ListChangedType.Reset://The list was Reset.
            // A reset rebuilds all consumer nodes, including their point subtrees, from the
            // current list.
            Nodes.Clear();
            Init();
            break;
        }
      }

      /// <summary>
      /// Добавляет элементы в дерево.
      /// </summary>
      private void Init()
      {
        // Called from the constructor and after a reset; it appends, so Nodes must be empty when
        // it runs.
        foreach (Consumer consumer in _consumers)
        {
          Nodes.Add(new ConsumerNode(consumer));
        }
      }
    }

    //-----------------------------------------------------------------
    internal sealed class ConsumerNode : TreeNode
    {
      /// <summary>
      /// Wraps the consumer's point list; ListChanged from it keeps the point nodes in step, index
      /// for index.
      /// </summary>
      private readonly BindingList<MeasuringPoint> _points;

      public ConsumerNode(Consumer consumer)
      {
        Constraints.ParameterNotNull(consumer, "consumer");
        
        Tag = consumer;
        Text = consumer.Name;
        // Index 1 is the consumer icon added in the editor constructor.
        ImageIndex = 1;
        SelectedImageIndex = 1;

        _points = new BindingList<MeasuringPoint>(consumer.MeasuringPoints);
        _points.ListChanged += OnPoints_ListChanged;

        Init();
      }

      /// <summary>
      /// Получает список точек измерений.
      /// </summary>
      public BindingList<MeasuringPoint> MeasuringPoints
      {
        get { return _points; }
      }

      /// <summary>
      /// Добавляет элементы в дерево.
      /// </summary>
      private void Init()
      {
        foreach (MeasuringPoint point in _points)
        {
          Nodes.Add(new MeasuringPointNode(point));
        }
      }

      /// <summary>
      /// Обработчик события <see cref="BindingList&lt;MeasuringPoint&gt;.ListChanged"/>.
      /// </summary>
      private void OnPoints_ListChanged(object sender, ListChangedEventArgs e)
      {
        // Same index mapping as the root node: the node at NewIndex always belongs to the point at
        // NewIndex.
        switch (e.ListChangedType)
        {
          case ListChangedType.ItemAdded:
            Nodes.Insert(e.NewIndex, new MeasuringPointNode(_points[e.NewIndex]));
            break;

          case ListChangedType.ItemDeleted:
            Nodes.RemoveAt(e.NewIndex);
            break;

          case ListChangedType.ItemChanged:
            Nodes[e.NewIndex].Text = _points[e.NewIndex].Name;
            break;

          case ListChangedType.Reset://The list was Reset.
            Nodes.Clear();
            Init();
            break;
        }
      }
    }

    //-----------------------------------------------------------------
    internal sealed class MeasuringPointNode : TreeNode
    {
      /// <summary>
      /// Channels never appear as tree nodes, so no ListChanged handler is attached; the grid
      /// consumes this list when the node is selected.
      /// </summary>
      private readonly BindingList<MeasuringChannel> _channels;

      public MeasuringPointNode(MeasuringPoint point)
      {
        Constraints.ParameterNotNull(point, "point");

        Tag = point;
        Text = point.Name;
        // Index 2 is the measuring point icon added in the editor constructor.
        ImageIndex = 2;
        SelectedImageIndex = 2;

        // One BindingList per node, so every selection of the node rebinds the grid to the same
        // list instance.
        _channels = new BindingList<MeasuringChannel>(point.MeasuringChannels);
      }

      /// <summary>
      /// Получает список каналов измерений.
      /// </summary>
      public BindingList<MeasuringChannel> Channels
      {
        get { return _channels; }
      }
    }

    #endregion

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        // Unsubscribing here detaches the editor from the exporter's IsDesignModeChanged event
        // before the components are released.
        UnsubscribeEvents();
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Component Designer generated code

    private IContainer components;
    /// <summary>
    /// Multi-selection tree whose SelectedNodes feeds GetSelectedItems.
    /// </summary>
    private Ralvatix.Tools.UIBlocks.TreeViewMultiSelection _tree;
    private System.Windows.Forms.SplitContainer _splitHorizontal;
    private DataGridView _dataGridChannels;
    private System.Windows.Forms.ToolStrip _toolStripChannels;
    private System.Windows.Forms.ToolStripButton _toolStripButtonAddChannel;
    private System.Windows.Forms.ToolStripButton _toolStripButtonRemoveChannel;
    private System.Windows.Forms.ToolStripButton _toolStripButtonEditChannel;
    private ToolStripSeparator _toolStripSeparator1;
    private ToolStripDropDownButton _toolStripDropDownButtonIfManyPoints;
    private DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
    private DataGridViewLinkColumn dataGridViewLinkColumn1;
    private DataGridComboBoxColumn dataGridComboBoxColumn1;
    private DataGridComboBoxColumn dataGridComboBoxColumn2;
    private DataGridViewImageColumn dataGridViewImageColumn1;
    private DataGridViewComboBoxColumn dataGridViewComboBoxColumn1;
    private DataGridViewComboBoxColumn dataGridViewComboBoxColumn2;
    private ToolStrip _toolStripConsumers;
    private ToolStripButton _toolStripButtonAddConsumer;
    private ToolStripButton _toolStripButtonAddMeasuringPoint;
    private ToolStripButton _toolStripButtonRemove;
    private ImageList _imageListTree;
    /// <summary>
    /// The four grid columns bind to the channel properties IsBindingValid, BindingName,
    /// HistoryGroupName and PointInIntervalIfMany, in that display order.
    /// </summary>
    private DataGridViewImageColumn _columnIsValid;
    private DataGridViewTextBoxColumn _columnBinding;
    private DataGridViewLinkColumn _columnSettingsGroup;
    private DataGridViewComboBoxColumn _columnManyPoints;
    /// <summary>
    /// Its DataSource is switched in OnTree_AfterSelect; AllowNew is false, so the grid shows no
    /// row for adding new items.
    /// </summary>
    private BindingSource _bindingSourceChannels;


    //-----------------------------------------------------------------

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Exporter80020Editor));
      this._splitHorizontal = new System.Windows.Forms.SplitContainer();
      this._tree = new Ralvatix.Tools.UIBlocks.TreeViewMultiSelection();
      this._toolStripConsumers = new System.Windows.Forms.ToolStrip();
      this._toolStripButtonAddConsumer = new System.Windows.Forms.ToolStripButton();
      this._toolStripButtonAddMeasuringPoint = new System.Windows.Forms.ToolStripButton();
      this._toolStripButtonRemove = new System.Windows.Forms.ToolStripButton();
      this._imageListTree = new System.Windows.Forms.ImageList(this.components);
      this._dataGridChannels = new System.Windows.Forms.DataGridView();
      this._columnIsValid = new System.Windows.Forms.DataGridViewImageColumn();
      this._columnBinding = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this._columnSettingsGroup = new System.Windows.Forms.DataGridViewLinkColumn();
      this._columnManyPoints = new System.Windows.Forms.DataGridViewComboBoxColumn();
      this._bindingSourceChannels = new System.Windows.Forms.BindingSource(this.components);
      this._toolStripChannels = new System.Windows.Forms.ToolStrip();
      this._toolStripButtonAddChannel = new System.Windows.Forms.ToolStripButton();
      this._toolStripButtonRemoveChannel = new System.Windows.Forms.ToolStripButton();
      this._toolStripButtonEditChannel = new System.Windows.Forms.ToolStripButton();
      this._toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
      this._toolStripDropDownButtonIfManyPoints = new System.Windows.Forms.ToolStripDropDownButton();
      this.dataGridViewImageColumn1 = new System.Windows.Forms.DataGridViewImageColumn();
      this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.dataGridViewLinkColumn1 = new System.Windows.Forms.DataGridViewLinkColumn();
      this.dataGridViewComboBoxColumn1 = new System.Windows.Forms.DataGridViewComboBoxColumn();
      this.dataGridViewComboBoxColumn2 = new System.Windows.Forms.DataGridViewComboBoxColumn();
      this.dataGridComboBoxColumn1 = new Ralvatix.Tools.UIBlocks.DataGridViewExtension.DataGridComboBoxColumn();
      this.dataGridComboBoxColumn2 = new Ralvatix.Tools.UIBlocks.DataGridViewExtension.DataGridComboBoxColumn();
      this._splitHorizontal.Panel1.SuspendLayout();
      this._splitHorizontal.Panel2.SuspendLayout();
      this._splitHorizontal.SuspendLayout();
      this._toolStripConsumers.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this._dataGridChannels)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this._bindingSourceChannels)).BeginInit();
      this._toolStripChannels.SuspendLayout();
      this.SuspendLayout();
      resources.ApplyResources(this._splitHorizontal, "_splitHorizontal");
      this._splitHorizontal.Name = "_splitHorizontal";
      // 
      // _splitHorizontal.Panel1
      // 
      this._splitHorizontal.Panel1.Controls.Add(this._tree);
      this._splitHorizontal.Panel1.Controls.Add(this._toolStripConsumers);
      // 
      // _splitHorizontal.Panel2
      // 
      this._splitHorizontal.Panel2.Controls.Add(this._dataGridChannels);
      this._splitHorizontal.Panel2.Controls.Add(this._toolStripChannels);
      // 
      // _tree
      // 
      this._tree.AllowDrop = true;
      resources.ApplyResources(this._tree, "_tree");
      this._tree.HideSelection = false;
      this._tree.ImageList = this._imageListTree;
      this._tree.LabelEdit = true;
      this._tree.Name = "_tree";
      this._tree.AfterLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.OnTree_AfterLabelEdit);
      this._tree.Enter += new System.EventHandler(this.OnTree_Enter);
      this._tree.DragDrop += new System.Windows.Forms.DragEventHandler(this.OnTree_DragDrop);
      this._tree.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.OnTree_AfterSelect);
      this._tree.DragEnter += new System.Windows.Forms.DragEventHandler(this.OnTree_DragEnter);
      this._tree.BeforeLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.OnTree_BeforeLabelEdit);
      this._tree.BeforeSelect += new System.Windows.Forms.TreeViewCancelEventHandler(this.OnTree_BeforeSelect);
      this._tree.DragOver += new System.Windows.Forms.DragEventHandler(this.OnTree_DragOver);
      // 
      // _toolStripConsumers
      // 
      this._toolStripConsumers.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
      this._toolStripConsumers.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._toolStripButtonAddConsumer,
            this._toolStripButtonAddMeasuringPoint,
            this._toolStripButtonRemove});
      resources.ApplyResources(this._toolStripConsumers, "_toolStripConsumers");
      this._toolStripConsumers.Name = "_toolStripConsumers";
      this._toolStripConsumers.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
      // 
      // _toolStripButtonAddConsumer
      // 
      this._toolStripButtonAddConsumer.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      resources.ApplyResources(this._toolStripButtonAddConsumer, "_toolStripButtonAddConsumer");
      this._toolStripButtonAddConsumer.Name = "_toolStripButtonAddConsumer";
      this._toolStripButtonAddConsumer.Click += new System.EventHandler(this.OnAddConsumer_Click);
      // 
      // _toolStripButtonAddMeasuringPoint
      // 
      this._toolStripButtonAddMeasuringPoint.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      resources.ApplyResources(this._toolStripButtonAddMeasuringPoint, "_toolStripButtonAddMeasuringPoint");
      this._toolStripButtonAddMeasuringPoint.Name = "_toolStripButtonAddMeasuringPoint";
      this._toolStripButtonAddMeasuringPoint.Click += new System.EventHandler(this.OnAddMeasuringPoint_Click);
      // 
      // _toolStripButtonRemove
      // 
      this._toolStripButtonRemove.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this._toolStripButtonRemove.Name = "_toolStripButtonRemove";
      resources.ApplyResources(this._toolStripButtonRemove, "_toolStripButtonRemove");
      this._toolStripButtonRemove.Click += new System.EventHandler(this.OnRemove_Click);
      // 
      // _imageListTree
      // 
      this._imageListTree.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
      resources.ApplyResources(this._imageListTree, "_imageListTree");
      this._imageListTree.TransparentColor = System.Drawing.Color.Transparent;
      // 
      // _dataGridChannels
      // 
      this._dataGridChannels.AllowDrop = true;
      this._dataGridChannels.AllowUserToAddRows = false;
      this._dataGridChannels.AutoGenerateColumns = false;
      this._dataGridChannels.BackgroundColor = System.Drawing.SystemColors.Window;
      this._dataGridChannels.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this._dataGridChannels.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
      this._dataGridChannels.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this._columnIsValid,
            this._columnBinding,
            this._columnSettingsGroup,
            this._columnManyPoints});
      this._dataGridChannels.DataSource = this._bindingSourceChannels;
      resources.ApplyResources(this._dataGridChannels, "_dataGridChannels");
      this._dataGridChannels.Name = "_dataGridChannels";
      this._dataGridChannels.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
      this._dataGridChannels.Enter += new System.EventHandler(this.OnDataGridChannels_Enter);
      this._dataGridChannels.CellMouseDown += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.OnDataGridChannels_CellMouseDown);
      this._dataGridChannels.DragOver += new System.Windows.Forms.DragEventHandler(this.OnDataGridChannels_DragOver);
      this._dataGridChannels.DragEnter += new System.Windows.Forms.DragEventHandler(this.OnDataGridChannels_DragEnter);
      this._dataGridChannels.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.OnDataGridChannels_DataError);
      this._dataGridChannels.SelectionChanged += new System.EventHandler(this.OnDataGridChannels_SelectionChanged);
      this._dataGridChannels.DragDrop += new System.Windows.Forms.DragEventHandler(this.OnDataGridChannels_DragDrop);
      this._dataGridChannels.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.OnDataGridChannels_CellContentClick);
      // 
      // _columnIsValid
      // 
      this._columnIsValid.DataPropertyName = "IsBindingValid";
      this._columnIsValid.FillWeight = 24F;
      resources.ApplyResources(this._columnIsValid, "_columnIsValid");
      this._columnIsValid.Name = "_columnIsValid";
      // 
      // _columnBinding
      // 
      this._columnBinding.DataPropertyName = "BindingName";
      this._columnBinding.FillWeight = 300F;
      resources.ApplyResources(this._columnBinding, "_columnBinding");
      this._columnBinding.Name = "_columnBinding";
      this._columnBinding.ReadOnly = true;
      // 
      // _columnSettingsGroup
      // 
      this._columnSettingsGroup.ActiveLinkColor = System.Drawing.SystemColors.HotTrack;
      this._columnSettingsGroup.DataPropertyName = "HistoryGroupName";
      this._columnSettingsGroup.FillWeight = 130F;
      resources.ApplyResources(this._columnSettingsGroup, "_columnSettingsGroup");
      this._columnSettingsGroup.LinkColor = System.Drawing.SystemColors.HotTrack;
      this._columnSettingsGroup.Name = "_columnSettingsGroup";
      this._columnSettingsGroup.ReadOnly = true;
      this._columnSettingsGroup.VisitedLinkColor = System.Drawing.SystemColors.HotTrack;
      // 
      // _columnManyPoints
      // 
      this._columnManyPoints.DataPropertyName = "PointInIntervalIfMany";
      this._columnManyPoints.FillWeight = 150F;
      resources.ApplyResources(this._columnManyPoints, "_columnManyPoints");
      this._columnManyPoints.Name = "_columnManyPoints";
      // 
      // _bindingSourceChannels
      // 
      this._bindingSourceChannels.AllowNew = false;
      // 
      // _toolStripChannels
      // 
      this._toolStripChannels.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
      this._toolStripChannels.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._toolStripButtonAddChannel,
            this._toolStripButtonRemoveChannel,
            this._toolStripButtonEditChannel,
            this._toolStripSeparator1,
            this._toolStripDropDownButtonIfManyPoints});
      resources.ApplyResources(this._toolStripChannels, "_toolStripChannels");
      this._toolStripChannels.Name = "_toolStripChannels";
      this._toolStripChannels.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
      // 
      // _toolStripButtonAddChannel
      // 
      this._toolStripButtonAddChannel.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      resources.ApplyResources(this._toolStripButtonAddChannel, "_toolStripButtonAddChannel");
      this._toolStripButtonAddChannel.Name = "_toolStripButtonAddChannel";
      this._toolStripButtonAddChannel.Click += new System.EventHandler(this.OnAddChannel_Click);
      // 
      // _toolStripButtonRemoveChannel
      // 
      this._toolStripButtonRemoveChannel.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      resources.ApplyResources(this._toolStripButtonRemoveChannel, "_toolStripButtonRemoveChannel");
      this._toolStripButtonRemoveChannel.Name = "_toolStripButtonRemoveChannel";
      this._toolStripButtonRemoveChannel.Click += new System.EventHandler(this.OnRemoveChannel_Click);
      // 
      // _toolStripButtonEditChannel
      // 
      this._toolStripButtonEditChannel.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      resources.ApplyResources(this._toolStripButtonEditChannel, "_toolStripButtonEditChannel");
      this._toolStripButtonEditChannel.Name = "_toolStripButtonEditChannel";
      this._toolStripButtonEditChannel.Click += new System.EventHandler(this.OnEditChannel_Click);
      // 
      // _toolStripSeparator1
      // 
      this._toolStripSeparator1.Name = "_toolStripSeparator1";
      resources.ApplyResources(this._toolStripSeparator1, "_toolStripSeparator1");
      // 
      // _toolStripDropDownButtonIfManyPoints
      // 
      this._toolStripDropDownButtonIfManyPoints.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
      resources.ApplyResources(this._toolStripDropDownButtonIfManyPoints, "_toolStripDropDownButtonIfManyPoints");
      this._toolStripDropDownButtonIfManyPoints.Name = "_toolStripDropDownButtonIfManyPoints";
      // 
      // dataGridViewImageColumn1
      // 
      this.dataGridViewImageColumn1.DataPropertyName = "IsBindingValid";
      this.dataGridViewImageColumn1.FillWeight = 24F;
      resources.ApplyResources(this.dataGridViewImageColumn1, "dataGridViewImageColumn1");
      this.dataGridViewImageColumn1.Name = "dataGridViewImageColumn1";
      // 
      // dataGridViewTextBoxColumn1
      // 
      this.dataGridViewTextBoxColumn1.DataPropertyName = "BindingName";
      this.dataGridViewTextBoxColumn1.FillWeight = 200F;
      resources.ApplyResources(this.dataGridViewTextBoxColumn1, "dataGridViewTextBoxColumn1");
      this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
      this.dataGridViewTextBoxColumn1.ReadOnly = true;
      // 
      // dataGridViewLinkColumn1 (in no grid: Mono's link-colour setters need the column's grid, so its colours stay default)
      // 
      this.dataGridViewLinkColumn1.DataPropertyName = "HistoryGroupName";
      this.dataGridViewLinkColumn1.FillWeight = 150F;
      resources.ApplyResources(this.dataGridViewLinkColumn1, "dataGridViewLinkColumn1");
      this.dataGridViewLinkColumn1.Name = "dataGridViewLinkColumn1";
      this.dataGridViewLinkColumn1.ReadOnly = true;
      // 
      // dataGridViewComboBoxColumn1
      // 
      this.dataGridViewComboBoxColumn1.DataPropertyName = "PointInIntervalIfMany";
      this.dataGridViewComboBoxColumn1.FillWeight = 150F;
      resources.ApplyResources(this.dataGridViewComboBoxColumn1, "dataGridViewComboBoxColumn1");
      this.dataGridViewComboBoxColumn1.Name = "dataGridViewComboBoxColumn1";
      // 
      // dataGridViewComboBoxColumn2
      // 
      this.dataGridViewComboBoxColumn2.DataPropertyName = "PointInIntervalIfNone";
      this.dataGridViewComboBoxColumn2.FillWeight = 150F;
      resources.ApplyResources(this.dataGridViewComboBoxColumn2, "dataGridViewComboBoxColumn2");
      this.dataGridViewComboBoxColumn2.Name = "dataGridViewComboBoxColumn2";
      // 
      // dataGridComboBoxColumn1
      // 
      this.dataGridComboBoxColumn1.DataPropertyName = "PointInIntervalIfMany";
      this.dataGridComboBoxColumn1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.Simple;
      this.dataGridComboBoxColumn1.FillWeight = 150F;
      resources.ApplyResources(this.dataGridComboBoxColumn1, "dataGridComboBoxColumn1");
      this.dataGridComboBoxColumn1.Items = ((System.Collections.Generic.List<object>)(resources.GetObject("dataGridComboBoxColumn1.Items")));
      this.dataGridComboBoxColumn1.Name = "dataGridComboBoxColumn1";
      // 
      // dataGridComboBoxColumn2
      // 
      this.dataGridComboBoxColumn2.DataPropertyName = "PointInIntervalIfNone";
      this.dataGridComboBoxColumn2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.Simple;
      this.dataGridComboBoxColumn2.FillWeight = 150F;
      resources.ApplyResources(this.dataGridComboBoxColumn2, "dataGridComboBoxColumn2");
      this.dataGridComboBoxColumn2.Items = ((System.Collections.Generic.List<object>)(resources.GetObject("dataGridComboBoxColumn2.Items")));
      this.dataGridComboBoxColumn2.Name = "dataGridComboBoxColumn2";
      // 
      // Exporter80020Editor
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this._splitHorizontal);
      this.Name = "Exporter80020Editor";
      this.Load += new System.EventHandler(this.OnExporter80020Editor_Load);
      this._splitHorizontal.Panel1.ResumeLayout(false);
      this._splitHorizontal.Panel1.PerformLayout();
      this._splitHorizontal.Panel2.ResumeLayout(false);
      this._splitHorizontal.Panel2.PerformLayout();
      this._splitHorizontal.ResumeLayout(false);
      this._toolStripConsumers.ResumeLayout(false);
      this._toolStripConsumers.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this._dataGridChannels)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this._bindingSourceChannels)).EndInit();
      this._toolStripChannels.ResumeLayout(false);
      this._toolStripChannels.PerformLayout();
      this.ResumeLayout(false);
    }

    #endregion
  }
}
