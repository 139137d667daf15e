/*
 * Provides a settings page where the user rearranges the application's main menu and toolbars and
 * assigns command hot keys, using two tree views. The constructor fills the commands tree from
 * Shared.CommandGroups and the bars tree from BarManager, and every node carries a NodeTag holding
 * its NodeType and the live menu, toolbar, button or command object it stands for. Drag-and-drop,
 * the small toolbar above the bars tree, check boxes and label edits change those live objects
 * directly and then mirror the change in the tree. Drag-drop moves, added commands, toolbar clicks
 * and hot-key edits set the static ShellSettingsGroup.IsDirty flag that IsDirty reports. The
 * hot-key box acts on _selectedNode, the node last selected or entered in either tree.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Globalization;
using System.Collections.Generic;
using TD.SandBar;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools;
using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;
using ToolBar = TD.SandBar.ToolBar;




namespace Ralvatix.InterfaceProvider.Settings
{
  public class ShellSettingsControl : UserControl, IPropertySheet, IDirtyState, IHelpAvailable
  {
    #region constant declarations
    /// <summary>
    /// Indexes into _imageListTree; they hold only while the Images.Add calls in the constructor
    /// keep their order, e.g. index 7 is the seventh-from-zero icon added.
    /// </summary>
    const int IMG_MAINMENU       = 0;
    const int IMG_TOOLBARS       = 1;
    const int IMG_TOOLBAR        = 2;
    const int IMG_ROOTMENU       = 3;
    const int IMG_SUBMENU        = 4;
    const int IMG_COMMAND        = 5;
    const int IMG_GROUPCOMMAND   = 7;
    const int IMG_RESETBARSMENUS = 12;
    /// <summary>
    /// Passed as insertIndex to append rather than insert, and as imgindex to make
    /// CreateNodeCommand pick the image from the command's icon.
    /// </summary>
    const int NOINDEX = -1;
    const int NOIMAGE = -1;
    /// <summary>
    /// Named values for the bool arguments of CreateNode and CreateNodeCommand.
    /// </summary>
    const bool CHECKED = true;
    const bool SELECT = true;
    const bool UNSELECT = false;
    const string HelpTopicId = "settingsMenuBar";
    #endregion
    private System.Windows.Forms.ToolBar toolBar1;
    private GroupBox grboxHotKey;
    private TreeView treeBars;
    private System.Windows.Forms.ToolBarButton tbbtnNewBar;
    private System.Windows.Forms.ToolBarButton tbbtnNewSub;
    private System.Windows.Forms.ToolBarButton tbbtnNewSepar;
    private System.Windows.Forms.ToolBarButton tbbtnDel;
    private Button btnDelHotKey;
    private Button btnAcceptHotKey;
    private ListBox lstboxCurHotKey;
    private Label label3;
    private Label label2;
    private Label label1;
    private TreeView _treeCommands;
    private readonly System.ComponentModel.Container components;
    ImageList _imageListTree;
    /// <summary>
    /// Built in the constructor rather than in InitializeComponent and placed inside grboxHotKey by
    /// hand.
    /// </summary>
    HotKeysBox oHotKeyBox;
    /// <summary>
    /// The ToolBars root node; toolbars created with the New Bar button are appended under it.
    /// </summary>
    TreeNode NodeBars;
    GroupBox groupBox1;
    private System.Windows.Forms.ToolBarButton tbbtnReset;
    private System.Windows.Forms.ToolBarButton toolBarButton1;
    private System.Windows.Forms.ToolBarButton toolBarButton2;
    private System.Windows.Forms.ToolBarButton toolBarButton3;
    private System.Windows.Forms.ToolBarButton toolBarButton4;
    private System.Windows.Forms.ToolBarButton toolBarButton5;
    /// <summary>
    /// Shared between the two trees: whichever tree was last selected or entered sets it, and the
    /// hot-key accept and delete handlers read the command from it.
    /// </summary>
    private TreeNode _selectedNode;
    /// <summary>
    /// Static, so the re-entry guard in treeBars_AfterCheck is shared by all instances of this
    /// control.
    /// </summary>
    private static bool _multipleTreeOperation = false;
    private Button btnAddCommand;

    public ShellSettingsControl() : base()
    {
      // Must run first, because everything below uses the controls it creates.
      InitializeComponent();

      // imagelist for nodes in tree
      _imageListTree = new ImageList();
      // Image order matters: the IMG_ constants are positions in this list, and command icons
      // appended later by CreateNodeCommand get index 13 and above.
      _imageListTree.ImageSize = new Size(16, 16);
      _imageListTree.TransparentColor = Color.Transparent;
      _imageListTree.Images.Add(Resources.LR.GetIcon("icomainmenu.ico"));
      _imageListTree.Images.Add(Resources.LR.GetIcon("icotcbars.ico"));
      _imageListTree.Images.Add(Resources.LR.GetIcon("icotbar.ico"));
      _imageListTree.Images.Add(Resources.LR.GetIcon("icomenucust.ico"));
      _imageListTree.Images.Add(Resources.LR.GetIcon("icosub2.ico"));
      _imageListTree.Images.Add(Resources.LR.GetIcon("icosub.ico"));
      _imageListTree.Images.Add(Resources.LR.GetIcon("icosepar.ico"));
      _imageListTree.Images.Add(Resources.LR.GetIcon("icogroupcom.ico"));
      _imageListTree.Images.Add(Resources.LR.GetIcon("iconewtbar.ico"));
      _imageListTree.Images.Add(Resources.LR.GetIcon("iconewsub1.ico"));
      _imageListTree.Images.Add(Resources.LR.GetIcon("iconewmenu.ico"));
      _imageListTree.Images.Add(Resources.LR.GetIcon("icodel.ico"));
      _imageListTree.Images.Add(Resources.LR.GetIcon("IcotbarReset.ico"));

      // A separate list for the add-command button, disposed in Dispose together with
      // _imageListTree.
      ImageList _imageListBtnAddCom = new ImageList();
      _imageListBtnAddCom.Images.Add(Resources.LR.GetIcon("SelectColumn.ico"));
      btnAddCommand.ImageList = _imageListBtnAddCom;
      btnAddCommand.ImageIndex = 0;

      // Both trees and toolBar1 share one list, so an icon added for a command node is visible in
      // either tree.
      treeBars.ImageList = _imageListTree;
      _treeCommands.ImageList = _imageListTree;
      toolBar1.ImageList = _imageListTree;

      // ToolbarButtons Tags
      this.tbbtnNewBar.Tag = 1;
      this.tbbtnNewSub.Tag = 2;
      this.tbbtnNewSepar.Tag = 3;
      this.tbbtnDel.Tag = 4;
      this.tbbtnReset.Tag = 5;

      // ToolbarButtons ToolTipText
      this.tbbtnNewBar.ToolTipText   = Resources.Strings.S1;
      this.tbbtnNewSub.ToolTipText   = Resources.Strings.S2;
      this.tbbtnNewSepar.ToolTipText = Resources.Strings.S3;
      this.tbbtnDel.ToolTipText      = Resources.Strings.S4;
      this.tbbtnReset.ToolTipText    = Resources.Strings.ResetBars;

      // some labels
      this.grboxHotKey.Text = Resources.Strings.S6;
      this.btnDelHotKey.Text = Resources.Strings.DELETE;
      this.btnAcceptHotKey.Text = Resources.Strings.ACCEPT;
      this.label1.Text = Resources.Strings.COMMANDS;
      this.label2.Text = Resources.Strings.S8;
      this.label3.Text = Resources.Strings.S7;
      
      // HotKeyBox конфигурация
      this.oHotKeyBox = new HotKeysBox();
      grboxHotKey.Controls.Add(this.oHotKeyBox);
      this.oHotKeyBox.Location = new System.Drawing.Point(216, 32);
      this.oHotKeyBox.Size = new System.Drawing.Size(165,20);
      this.oHotKeyBox.Reset();
      this.oHotKeyBox.TextChanged += new EventHandler(oHotKeyBox_TextChanged);

      // No bars node is selected yet, so the New Submenu, Separator and Delete buttons start
      // disabled and Accept stays off.
      this.toolBar1_CheckEnable();
      this.btnDelHotKey_CheckEnable();
      this.btnAcceptHotKey.Enabled  = false;

      // Заполняем дерево комманд!!!
      foreach (KeyValuePair<Guid, GroupCommand> groupComm in Shared.CommandGroups)
      {
        TreeNode GroupNode = CreateNode(_treeCommands.Nodes, groupComm.Value.ToString(), 
          NodeType.GroupCommand, groupComm.Value, NOINDEX, IMG_GROUPCOMMAND, CHECKED);
        foreach (Command item in groupComm.Value)
        {
          CreateNodeCommand(GroupNode, item, item, NodeType.Command, NOINDEX, 
            NOIMAGE, UNSELECT, CHECKED);
        }
      }

      // Заполняем дерево ToolBars!!!
      MenuBar MainMenu = BarManager.Instance.MainMenu;
      TreeNode MainMenuNode = CreateNode(treeBars.Nodes, Resources.Strings.S_MAINMENU, 
        NodeType.MainMenu, MainMenu, NOINDEX, IMG_MAINMENU, MainMenu.Visible);
      this.treeBarsMainMenuAdd(MainMenuNode); 

      NodeBars = CreateNode(treeBars.Nodes, Resources.Strings.S_TOOLBARS, 
        NodeType.ToolBars, null, NOINDEX, IMG_TOOLBARS, CHECKED);

      // The menu bar and bars whose BarTag marks them as System are left out; each remaining
      // toolbar is checked when it is open.
      foreach (ToolBar oBar in BarManager.Instance.GetToolBars())
      {
        if (oBar is MenuBar)
          continue;
        BarTag barTag = (BarTag)oBar.Tag;
        if (barTag.BarType == BarType.System)
          continue;
        TreeNode ToolBarNode = CreateNode(NodeBars.Nodes, oBar.Name, 
          NodeType.ToolBar, oBar, NOINDEX, IMG_TOOLBAR, oBar.IsOpen);
     
        foreach (ButtonItemBase btn in oBar.Items)
        {
          if (btn.Tag!=null) // Нужно чтобы не пытался добавить в дерево на пример ComboBoxItem
          {
            CreateNodeCommand(ToolBarNode, (Command)btn.Tag, btn, 
              NodeType.ToolBarButton, NOINDEX, NOIMAGE, UNSELECT, btn.Visible);
          }
        }
      }
      // Computed after all toolbar nodes exist: the ToolBars node is checked only when at least
      // one toolbar node is checked.
      NodeBars.Checked = IsChieldToolbarsChecked(NodeBars);

      // события
      _treeCommands.DragOver += new DragEventHandler(treeCommands_DragOver);
      _treeCommands.AfterSelect += new TreeViewEventHandler(treeCommands_AfterSelect);
      _treeCommands.DragEnter += new DragEventHandler(treeCommands_DragEnter);
      _treeCommands.ItemDrag += new ItemDragEventHandler(treeCommands_ItemDrag);
      _treeCommands.Enter += new EventHandler(treeCommands_Enter);
      treeBars.AfterCheck += new TreeViewEventHandler(treeBars_AfterCheck);
      treeBars.DragOver += new DragEventHandler(treeBars_DragOver);
      treeBars.AfterSelect += new TreeViewEventHandler(treeBars_AfterSelect);
      treeBars.AfterLabelEdit += new NodeLabelEditEventHandler(treeBars_AfterLabelEdit);
      treeBars.DragEnter += new DragEventHandler(treeBars_DragEnter);
      treeBars.ItemDrag += new ItemDragEventHandler(treeBars_ItemDrag);
      treeBars.BeforeLabelEdit += new NodeLabelEditEventHandler(treeBars_BeforeLabelEdit);
      treeBars.DragDrop += new DragEventHandler(treeBars_DragDrop);
      treeBars.Enter += new EventHandler(treeBars_Enter);
      treeBars.KeyDown += new KeyEventHandler(treeBars_KeyDown);

      grboxHotKey.FlatStyle = FlatStyle.Standard;
      grboxHotKey.BackColor = Color.Transparent;

      this._create();
    }

    // Возвращает true, если отмечен хотя бы один дочерний узел
    static bool IsChieldToolbarsChecked(TreeNode bars)
    {
      if (bars.GetNodeCount(false) <= 0)
        return false;

      TreeNode node = bars.FirstNode;

      if (node.Checked == true)
        return true;

      while (node.NextNode!=null)
      {
        node = node.NextNode;
        if (node.Checked == true)
          return true;
      }
      return false;
    }

    
    void _create()
    {
      this.Text = Resources.Strings.CUSTOMIZE;
    }

    /// <summary>
    /// The two image lists were created outside the designer container, so they are disposed here
    /// explicitly.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
      if( disposing )
      {
        if(components != null)
        {
          components.Dispose();
        }
        if (_imageListTree != null)
          _imageListTree.Dispose();
        if (btnAddCommand != null && btnAddCommand.ImageList != null)
          btnAddCommand.ImageList.Dispose();
      }
      base.Dispose( disposing );
    }

    /// <summary>
    /// Designer layout; positions and texts come from the resource file through ApplyResources.
    /// </summary>
    private void InitializeComponent() 
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ShellSettingsControl));
      this.treeBars = new System.Windows.Forms.TreeView();
      this.toolBar1 = new System.Windows.Forms.ToolBar();
      this.tbbtnNewBar = new System.Windows.Forms.ToolBarButton();
      this.tbbtnNewSub = new System.Windows.Forms.ToolBarButton();
      this.tbbtnNewSepar = new System.Windows.Forms.ToolBarButton();
      this.tbbtnDel = new System.Windows.Forms.ToolBarButton();
      this.toolBarButton1 = new System.Windows.Forms.ToolBarButton();
      this.toolBarButton2 = new System.Windows.Forms.ToolBarButton();
      this.toolBarButton3 = new System.Windows.Forms.ToolBarButton();
      this.toolBarButton4 = new System.Windows.Forms.ToolBarButton();
      this.toolBarButton5 = new System.Windows.Forms.ToolBarButton();
      this.tbbtnReset = new System.Windows.Forms.ToolBarButton();
      this.grboxHotKey = new System.Windows.Forms.GroupBox();
      this.btnDelHotKey = new System.Windows.Forms.Button();
      this.btnAcceptHotKey = new System.Windows.Forms.Button();
      this.lstboxCurHotKey = new System.Windows.Forms.ListBox();
      this.label3 = new System.Windows.Forms.Label();
      this.label2 = new System.Windows.Forms.Label();
      this._treeCommands = new System.Windows.Forms.TreeView();
      this.label1 = new System.Windows.Forms.Label();
      this.groupBox1 = new System.Windows.Forms.GroupBox();
      this.btnAddCommand = new System.Windows.Forms.Button();
      this.grboxHotKey.SuspendLayout();
      this.groupBox1.SuspendLayout();
      this.SuspendLayout();
      // 
      // treeBars
      // 
      this.treeBars.AllowDrop = true;
      resources.ApplyResources(this.treeBars, "treeBars");
      this.treeBars.CheckBoxes = true;
      this.treeBars.HideSelection = false;
      this.treeBars.ItemHeight = 16;
      this.treeBars.LabelEdit = true;
      this.treeBars.Name = "treeBars";
      // 
      // toolBar1
      // 
      resources.ApplyResources(this.toolBar1, "toolBar1");
      this.toolBar1.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
            this.tbbtnNewBar,
            this.tbbtnNewSub,
            this.tbbtnNewSepar,
            this.tbbtnDel,
            this.toolBarButton1,
            this.toolBarButton2,
            this.toolBarButton3,
            this.toolBarButton4,
            this.toolBarButton5,
            this.tbbtnReset});
      this.toolBar1.Divider = false;
      this.toolBar1.Name = "toolBar1";
      this.toolBar1.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.toolBar1_ButtonClick);
      // 
      // tbbtnNewBar
      // 
      resources.ApplyResources(this.tbbtnNewBar, "tbbtnNewBar");
      this.tbbtnNewBar.Name = "tbbtnNewBar";
      this.tbbtnNewBar.Tag = "";
      // 
      // tbbtnNewSub
      // 
      resources.ApplyResources(this.tbbtnNewSub, "tbbtnNewSub");
      this.tbbtnNewSub.Name = "tbbtnNewSub";
      this.tbbtnNewSub.Tag = "";
      // 
      // tbbtnNewSepar
      // 
      resources.ApplyResources(this.tbbtnNewSepar, "tbbtnNewSepar");
      this.tbbtnNewSepar.Name = "tbbtnNewSepar";
      this.tbbtnNewSepar.Tag = "";
      // 
      // tbbtnDel
      // 
      resources.ApplyResources(this.tbbtnDel, "tbbtnDel");
      this.tbbtnDel.Name = "tbbtnDel";
      this.tbbtnDel.Tag = "";
      // 
      // toolBarButton1
      // 
      resources.ApplyResources(this.toolBarButton1, "toolBarButton1");
      this.toolBarButton1.Name = "toolBarButton1";
      // 
      // toolBarButton2
      // 
      resources.ApplyResources(this.toolBarButton2, "toolBarButton2");
      this.toolBarButton2.Name = "toolBarButton2";
      // 
      // toolBarButton3
      // 
      resources.ApplyResources(this.toolBarButton3, "toolBarButton3");
      this.toolBarButton3.Name = "toolBarButton3";
      // 
      // toolBarButton4
      // 
      resources.ApplyResources(this.toolBarButton4, "toolBarButton4");
      this.toolBarButton4.Name = "toolBarButton4";
      // 
      // toolBarButton5
      // 
      resources.ApplyResources(this.toolBarButton5, "toolBarButton5");
      this.toolBarButton5.Name = "toolBarButton5";
      // 
      // tbbtnReset
      // 
      resources.ApplyResources(this.tbbtnReset, "tbbtnReset");
      this.tbbtnReset.Name = "tbbtnReset";
      // 
      // grboxHotKey
      // 
      resources.ApplyResources(this.grboxHotKey, "grboxHotKey");
      this.grboxHotKey.BackColor = System.Drawing.SystemColors.Control;
      this.grboxHotKey.Controls.Add(this.btnDelHotKey);
      this.grboxHotKey.Controls.Add(this.btnAcceptHotKey);
      this.grboxHotKey.Controls.Add(this.lstboxCurHotKey);
      this.grboxHotKey.Controls.Add(this.label3);
      this.grboxHotKey.Controls.Add(this.label2);
      this.grboxHotKey.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.grboxHotKey.Name = "grboxHotKey";
      this.grboxHotKey.TabStop = false;
      // 
      // btnDelHotKey
      // 
      resources.ApplyResources(this.btnDelHotKey, "btnDelHotKey");
      this.btnDelHotKey.Name = "btnDelHotKey";
      this.btnDelHotKey.Click += new System.EventHandler(this.btnDelHotKey_Click);
      // 
      // btnAcceptHotKey
      // 
      resources.ApplyResources(this.btnAcceptHotKey, "btnAcceptHotKey");
      this.btnAcceptHotKey.Name = "btnAcceptHotKey";
      this.btnAcceptHotKey.Click += new System.EventHandler(this.btnAcceptHotKey_Click);
      // 
      // lstboxCurHotKey
      // 
      resources.ApplyResources(this.lstboxCurHotKey, "lstboxCurHotKey");
      this.lstboxCurHotKey.Name = "lstboxCurHotKey";
      this.lstboxCurHotKey.SelectedIndexChanged += new System.EventHandler(this.lstboxCurHotKey_SelectedIndexChanged);
      // 
      // label3
      // 
      this.label3.BackColor = System.Drawing.SystemColors.Control;
      resources.ApplyResources(this.label3, "label3");
      this.label3.Name = "label3";
      // 
      // label2
      // 
      this.label2.BackColor = System.Drawing.SystemColors.Control;
      resources.ApplyResources(this.label2, "label2");
      this.label2.Name = "label2";
      // 
      // _treeCommands
      // 
      this._treeCommands.AllowDrop = true;
      resources.ApplyResources(this._treeCommands, "_treeCommands");
      this._treeCommands.HideSelection = false;
      this._treeCommands.ItemHeight = 16;
      this._treeCommands.Name = "_treeCommands";
      // 
      // label1
      // 
      this.label1.BackColor = System.Drawing.Color.Transparent;
      resources.ApplyResources(this.label1, "label1");
      this.label1.Name = "label1";
      // 
      // groupBox1
      // 
      resources.ApplyResources(this.groupBox1, "groupBox1");
      this.groupBox1.Controls.Add(this.btnAddCommand);
      this.groupBox1.Controls.Add(this.toolBar1);
      this.groupBox1.Controls.Add(this.treeBars);
      this.groupBox1.Controls.Add(this.label1);
      this.groupBox1.Controls.Add(this._treeCommands);
      this.groupBox1.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.groupBox1.Name = "groupBox1";
      this.groupBox1.TabStop = false;
      // 
      // btnAddCommand
      // 
      resources.ApplyResources(this.btnAddCommand, "btnAddCommand");
      this.btnAddCommand.Name = "btnAddCommand";
      this.btnAddCommand.UseVisualStyleBackColor = true;
      this.btnAddCommand.Click += new System.EventHandler(this.btnAddCommand_Click);
      // 
      // ShellSettingsControl
      // 
      this.Controls.Add(this.groupBox1);
      this.Controls.Add(this.grboxHotKey);
      this.Name = "ShellSettingsControl";
      resources.ApplyResources(this, "$this");
      this.Resize += new System.EventHandler(this.ShellSettingsControl_Resize);
      this.grboxHotKey.ResumeLayout(false);
      this.groupBox1.ResumeLayout(false);
      this.groupBox1.PerformLayout();
      this.ResumeLayout(false);

    }

    private void ShellSettingsControl_Resize(object sender, EventArgs e)
    {
    }

    #region functions
  
    // Добавление Элемнтов в дерево бар второе из меню
    void treeBarsMainMenuAdd(TreeNode rootnode)
    {
      if (rootnode == null)
        throw new ArgumentNullException();
      MenuBar oBar = BarManager.Instance.MainMenu;
      foreach (MenuBarItem item in oBar.Items)
      {
        if (GetNodeType(item)== NodeType.ContextMenu)
          continue;
        TreeNode RootMenuNode = CreateNode(rootnode.Nodes, item.Text, 
          NodeType.RootMenu, item, NOINDEX, IMG_ROOTMENU, item.Visible);
        treeviewMainMenuBuildRecursive(item, RootMenuNode);
      }
    }

    /// <summary>
    /// The node type stored in each item's MenuTag decides the node: RootMenu and SubMenu items get
    /// a node and recurse into their own items, MenuItem items become command leaves, and items of
    /// any other type get no node.
    /// </summary>
    bool treeviewMainMenuBuildRecursive(MenuItemBase inMenuItem, TreeNode inTreeNode)
    {
      if (inMenuItem.Items.Count == 0)
        return false;

      foreach (MenuItemBase mb in inMenuItem.Items)
      {
        if (GetNodeType(mb) == NodeType.RootMenu)
        {
          TreeNode mit = CreateNode(inTreeNode.Nodes, mb.Text, NodeType.RootMenu, mb, 
            NOINDEX, IMG_ROOTMENU, mb.Visible);
          if (!treeviewMainMenuBuildRecursive(mb, mit))
            continue;
        }
        if (GetNodeType(mb) == NodeType.SubMenu)
        {
          TreeNode nodeth = CreateNode(inTreeNode.Nodes, TextForNode(mb), NodeType.SubMenu, 
            mb, NOINDEX, IMG_SUBMENU, mb.Visible);
          if (!treeviewMainMenuBuildRecursive(mb, nodeth))
            continue;
        }
        if (GetNodeType(mb) == NodeType.MenuItem)
        {
          CreateNodeCommand(inTreeNode, GetCommand(mb), mb, NodeType.MenuItem, 
            NOINDEX, NOIMAGE, UNSELECT, mb.Visible);
        }
      }
      return false;
    }

    // добавление комманд в toolbar или в menu
    TreeNode AddCommand(TreeNode targetNode, TreeNode commandNode)
    {
      TreeNode node = null;

      // предотвращает от добавления групповых комманд
      if (((NodeTag)commandNode.Tag).Type == NodeType.GroupCommand)
        return node;

      TreeNode parentTargetNode;
      NodeTag nodetarg       = (NodeTag)targetNode.Tag;
      NodeType nodetargType  = nodetarg.Type;
      object targetObj       = nodetarg.StoredObject;
      Command oCommand = GetCommand(commandNode);
      // For a button or separator target the owning toolbar is the parent node's stored object;
      // for a toolbar target it is the target itself.
      if (nodetargType == NodeType.ToolBar || nodetargType == NodeType.ToolBarButton || 
        nodetargType == NodeType.SeparatorBar)
      {
        ToolBar oToolBar;
        if (nodetargType == NodeType.ToolBarButton || nodetargType == NodeType.SeparatorBar)
          oToolBar = (ToolBar)((NodeTag)targetNode.Parent.Tag).StoredObject;
        else
          oToolBar = (ToolBar)targetObj;

        ButtonItem oButton = new ButtonItem();
        // A command with a null Icon gets no image here; CreateNodeCommand falls back to
        // IMG_COMMAND for the same case.
        if (oCommand.Icon != null)
          oButton.Image = oCommand.Icon.ToBitmap();
        oButton.ItemImportance = ItemImportance.Important;
        oButton.ToolTipText = oCommand.ToolTipText;
        if (oCommand.ToolTipText == null) oButton.ToolTipText = "";
        oButton.Tag = oCommand;
        // The new node reuses the source node's image index, so no extra icon is added to the
        // image list.
        int imgindex = commandNode.ImageIndex;
        // Dropping on a button inserts after it in both places: with items [A, B] and target A,
        // the new button goes to position 1 and the node to target index 1, giving [A, new, B].
        if (nodetargType == NodeType.ToolBarButton || nodetargType == NodeType.SeparatorBar)
        {
          int targetbuttonindex = oToolBar.Items.IndexOf((ButtonItemBase)targetObj);
          oToolBar.Items.Insert(targetbuttonindex+1,oButton);
          parentTargetNode = targetNode.Parent;
          node = CreateNodeCommand(parentTargetNode, oCommand, oButton, 
            NodeType.ToolBarButton, targetNode.Index+1, imgindex, SELECT, CHECKED); 
        }
        else
        {
          oToolBar.Items.Add(oButton);
          parentTargetNode = targetNode;
          node = CreateNodeCommand(parentTargetNode, oCommand, oButton, 
            NodeType.ToolBarButton, NOINDEX, imgindex, SELECT, CHECKED);
        }           
      }
      // Menu targets: a root menu or submenu receives the item at its end; a menu item or
      // separator gets the new item right after it in its parent menu.
      if (nodetargType == NodeType.MenuItem || nodetargType == NodeType.RootMenu ||
        nodetargType == NodeType.SubMenu || nodetargType == NodeType.SeparatorMenu)
      {
        int targetindex = targetNode.Index;

        if (nodetargType == NodeType.SubMenu || nodetargType == NodeType.RootMenu)
        {
          parentTargetNode = targetNode;
          MenuItemBase oMenuItem = BarManager.AddMenuItem(GetMenuItem(parentTargetNode), oCommand);
          int imgindex = commandNode.ImageIndex;
          node = CreateNodeCommand(parentTargetNode, oCommand, oMenuItem, 
            NodeType.MenuItem, NOINDEX, imgindex, SELECT, CHECKED);
        }
        else
        {
          parentTargetNode = targetNode.Parent;
          // The tree index plus one is used as the menu position as well, so the new item sits
          // directly after the target.
          MenuItemBase oMenuItem = BarManager.AddMenuItem(GetMenuItem(parentTargetNode), oCommand, targetindex+1);
          int imgindex = commandNode.ImageIndex;
          node = CreateNodeCommand(parentTargetNode, oCommand, oMenuItem, NodeType.MenuItem, 
            targetindex+1, imgindex, SELECT, CHECKED); 
        }
      }
      return node;
    }

    // Добавление комманд в toolbar или в menu
    private void btnAddCommand_Click(object sender, EventArgs e)
    {
      if (_treeCommands.SelectedNode == null)
        return;
      if (treeBars.SelectedNode == null)
        return;
      TreeNode targetNode = treeBars.SelectedNode;
      TreeNode commandNode = _treeCommands.SelectedNode;

      AddCommand(targetNode, commandNode);
      ShellSettingsGroup.IsDirty = true;
    }

    #endregion

    #region CreateNode,TextForNode,CreateNodeCommand
  
    /// <summary>
    /// Builds a node whose NodeTag records its type and backing object, uses one image for normal
    /// and selected states, and appends it when insertIndex is negative or inserts it at that index
    /// otherwise.
    /// </summary>
    static TreeNode CreateNode(TreeNodeCollection parentNodes, string str, 
      NodeType nodetype, object obj, int insertIndex, int imgIndex, bool isChecked)
    {
      TreeNode node = new TreeNode(str);
      node.Tag = new NodeTag(nodetype, obj);
      node.ImageIndex = imgIndex;
      node.SelectedImageIndex = imgIndex;
      node.Checked = isChecked;
      if (insertIndex < 0)
        parentNodes.Add(node);
      else
        parentNodes.Insert(insertIndex, node);
      return node;
    }

    /// <summary>
    /// Like CreateNode but for command leaves: the label and image come from the command, and the
    /// node can be made the selected node of treeBars.
    /// </summary>
    TreeNode CreateNodeCommand(TreeNode ParentNode, Command oCommand, object obj, 
      NodeType type, int insertIndex, int imgindex, bool select, bool isChecked)
    {
      string nodetext = oCommand.Text;
      ToolbarItemBase item = obj as ToolbarItemBase;
      
      // For toolbar or menu items the label comes from TextForNode, which adds the separator
      // marker when the item begins a group; otherwise the command's own text is used.
      if (item != null)
        nodetext = TextForNode(item); 

      TreeNode node = new TreeNode(nodetext);
      node.Tag = new NodeTag(type, obj);
      node.Checked = isChecked;
      // With no given image, a command with an icon gets that icon appended to _imageListTree on
      // each call and uses the new last index; a command without one uses IMG_COMMAND.
      if (imgindex < 0)
      {
        if (oCommand.Icon == null)
        {
          node.ImageIndex = IMG_COMMAND;
          node.SelectedImageIndex = IMG_COMMAND;
        }
        else
        {
          _imageListTree.Images.Add(oCommand.Icon);
          int imgInd = _imageListTree.Images.Count - 1;
          node.ImageIndex = imgInd;
          node.SelectedImageIndex = imgInd;
        }
      }
      else
      {
        node.ImageIndex = imgindex;
        node.SelectedImageIndex = imgindex;
      }
      if (insertIndex < 0)
        ParentNode.Nodes.Add(node);
      else
        ParentNode.Nodes.Insert(insertIndex, node);

      // Selection always targets treeBars, which is why the constructor passes UNSELECT when
      // filling the commands tree.
      if (select)
        treeBars.SelectedNode = node;
      return node;
    }

    #endregion

    #region treeBars
    // начало Drag для основного дерева с ToolBar и комманд
    private void treeBars_ItemDrag(object sender, ItemDragEventArgs e)
    {
      NodeType nodetype = ((NodeTag)((TreeNode)e.Item).Tag).Type;
      if (nodetype == NodeType.MainMenu || nodetype == NodeType.ToolBars ||
        nodetype == NodeType.ToolBar)
      {
        this.DoDragDrop(e.Item, DragDropEffects.None);
        return;
      }

      // Other nodes can be dragged only with the left mouse button.
      if (e.Button == MouseButtons.Left)
        this.DoDragDrop(e.Item, DragDropEffects.Move);
    }

    // DragEnter в основном дереве с ToolBar и комманд обрабатывается только для прохождения события DragOver
    static void treeBars_DragEnter(object sender, DragEventArgs e)
    {
      e.Effect = e.AllowedEffect;
    }

    // DragOver в основном дереве с ToolBar и комманд.  
    void treeBars_DragOver(object sender, DragEventArgs e)
    {
      Point pt = treeBars.PointToClient(new Point(e.X, e.Y));
      treeBars.SelectedNode = treeBars.GetNodeAt(pt);
      TreeNode target = treeBars.GetNodeAt(pt);
      if (target==null)
        return;
      TreeNode source = (TreeNode)e.Data.GetData(typeof(TreeNode));
      if(source == null)
        return;

      NodeTag targetTag = (NodeTag)target.Tag;
      NodeType targetNodeType = targetTag.Type;
      NodeTag sourceTag = (NodeTag)source.Tag;
      NodeType sourceNodeType = sourceTag.Type;

      // перемещать (перетаскивать) в корень запрещается
      if (targetNodeType == NodeType.MainMenu)
      {
        e.Effect = DragDropEffects.None;
        return;
      }

      // в корневое меню можно перетаскивать только меню, подменю и команды
      if (targetNodeType == NodeType.RootMenu)
      {
        if (!(sourceNodeType == NodeType.RootMenu || sourceNodeType == NodeType.SubMenu ||
          sourceNodeType == NodeType.MenuItem || sourceNodeType == NodeType.Command || 
          sourceNodeType == NodeType.ToolBarButton || sourceNodeType == NodeType.GroupCommand))
        {
          e.Effect = DragDropEffects.None;
          return;
        }
      }

      // в подменю можно перетаскивать только подменю и команды
      if (targetNodeType == NodeType.SubMenu)
      {
        if (!(sourceNodeType == NodeType.SubMenu || sourceNodeType == NodeType.MenuItem ||
          sourceNodeType == NodeType.Command || sourceNodeType == NodeType.ToolBarButton || 
          sourceNodeType == NodeType.GroupCommand))
        {
          e.Effect = DragDropEffects.None;
          return;
        }
      }

      // Тут всякие разные условия
      if (targetNodeType == NodeType.MenuItem || targetNodeType == NodeType.SeparatorMenu)
      {
        if (sourceNodeType == NodeType.MenuItem || sourceNodeType == NodeType.Command || 
          sourceNodeType == NodeType.SeparatorMenu || sourceNodeType == NodeType.ToolBarButton || 
          sourceNodeType == NodeType.SubMenu || sourceNodeType == NodeType.GroupCommand)
          ;
        else
        {
          e.Effect = DragDropEffects.None;
          return;
        }
      }

      // в узел ToolBars перетаскивать запрещается
      if (targetNodeType == NodeType.ToolBars)
      {
        e.Effect = DragDropEffects.None;
        return;
      }

      // в toolbar можно перетаскивать только кнопки и команды
      if (targetNodeType == NodeType.ToolBar)
      {
        if (sourceNodeType == NodeType.ToolBarButton || sourceNodeType == NodeType.Command || 
          sourceNodeType == NodeType.MenuItem || sourceNodeType == NodeType.GroupCommand)
          ;
        else
        {
          e.Effect = DragDropEffects.None;
          return;
        }
      }

      if (targetNodeType == NodeType.ToolBarButton || targetNodeType == NodeType.SeparatorBar)
      {
        if (sourceNodeType == NodeType.ToolBarButton || sourceNodeType == NodeType.SeparatorBar ||
          sourceNodeType == NodeType.Command || sourceNodeType == NodeType.MenuItem ||
          sourceNodeType == NodeType.GroupCommand)
          ;
        else 
        {
          e.Effect = DragDropEffects.None;
          return;
        }
      }
      e.Effect = e.AllowedEffect; 
    }

    // DragDrop в основном дереве с ToolBar и комманд
    void treeBars_DragDrop(object sender, DragEventArgs e)
    {
      Point pt = treeBars.PointToClient(new Point(e.X, e.Y));
      TreeNode target = treeBars.GetNodeAt(pt);
      TreeNode source = (TreeNode)e.Data.GetData(typeof(TreeNode)); 
      if (target == null || source == null)
        return;

      NodeTag targetTag     = (NodeTag)target.Tag;
      NodeType targetNodeType = targetTag.Type;
      NodeTag sourceTag       = (NodeTag)source.Tag;
      NodeType sourceNodeType = sourceTag.Type;

      // если не рекурсия и есть возможность перетаскивания
      if(!source.Equals(target) && !ContainsNode(source, target) && e.Effect == DragDropEffects.Move)
      {
        // кнопки toolbar меняются местами или переносятся в другой toolbar
        if (sourceNodeType == NodeType.ToolBarButton || sourceNodeType == NodeType.SeparatorBar)
        {
          if (targetNodeType == NodeType.ToolBarButton || targetNodeType == NodeType.SeparatorBar)
          {
            ToolBar targetToolBar = (ToolBar)((NodeTag)target.Parent.Tag).StoredObject;
            ToolBar sourceToolBar = (ToolBar)((NodeTag)source.Parent.Tag).StoredObject;

            ButtonItem targetButton = (ButtonItem)((NodeTag)target.Tag).StoredObject;
            ButtonItem sourceButton = (ButtonItem)((NodeTag)source.Tag).StoredObject;
                   
            // The target position is read before the source is removed; in one toolbar [A, B, C],
            // dropping A on C gives [B, C, A], while dropping C on A gives [C, A, B].
            int targetIndex = targetToolBar.Items.IndexOf(targetButton);
            sourceToolBar.Items.Remove(sourceButton);
            targetToolBar.Items.Insert(targetIndex, sourceButton);

            ShellSettingsGroup.IsDirty = true;

            int targetNodeIndex = target.Index;
            source.Remove();          
            // The tree node is inserted at the target node's own index, read before the source
            // is removed, so items with a null Tag and no node do not shift the positions apart.
            target.Parent.Nodes.Insert(targetNodeIndex, source);
            treeBars.SelectedNode = source;

            return;
          } 
          if (targetNodeType == NodeType.ToolBar)
          {
            ToolBar targetToolBar = (ToolBar)((NodeTag)target.Tag).StoredObject;
            ToolBar sourceToolBar = (ToolBar)((NodeTag)source.Parent.Tag).StoredObject;

            ButtonItem sourceButton = (ButtonItem)((NodeTag)source.Tag).StoredObject;
            
            sourceToolBar.Items.Remove(sourceButton);
            targetToolBar.Items.Add(sourceButton);

            ShellSettingsGroup.IsDirty = true;

            source.Remove();          
            target.Nodes.Add(source);
            treeBars.SelectedNode = source;
            return;
          }
        }

        // пункты меню меняются местами или переносятся в другое меню
        if (sourceNodeType == NodeType.MenuItem || sourceNodeType == NodeType.SeparatorMenu ||
          sourceNodeType == NodeType.SubMenu)
        {
          if (targetNodeType == NodeType.MenuItem || targetNodeType == NodeType.SeparatorMenu)
          {
            // The parent menus of target and source can differ, so the item is removed from its
            // own parent and inserted into the target's parent.
            MenuItemBase targetParentMenuItem = GetMenuItem(target.Parent);
            MenuItemBase sourceParentMenuItem = GetMenuItem(source.Parent);

            MenuItemBase targetMenuItem = GetMenuItem(target);
            MenuItemBase sourceMenuItem = GetMenuItem(source);

            // Поиск нужной нам позиции
            int targetIndex = targetMenuItem.Parent.Items.IndexOf(targetMenuItem);

            sourceParentMenuItem.Items.Remove(sourceMenuItem);
            targetParentMenuItem.Items.Insert(targetIndex, sourceMenuItem);

            ShellSettingsGroup.IsDirty = true;

            source.Remove();          
            target.Parent.Nodes.Insert(targetIndex, source);
            treeBars.SelectedNode = source;

            return;
          }
          if (targetNodeType == NodeType.RootMenu || targetNodeType == NodeType.SubMenu)
          {
            MenuItemBase targetMenuItem = GetMenuItem(target);
            MenuItemBase sourceParentMenuItem = GetMenuItem(source.Parent);
            MenuItemBase sourceMenuItem = GetMenuItem(source);

            sourceParentMenuItem.Items.Remove(sourceMenuItem);
            targetMenuItem.Items.Add(sourceMenuItem);

            ShellSettingsGroup.IsDirty = true;

            source.Remove();          
            target.Nodes.Add(source);
            treeBars.SelectedNode = source;
            return;
          }
        }

        // The source is removed before the target's position is looked up, so it lands just before
        // the target: in [File, Edit, View], dropping View on File gives [View, File, Edit], and
        // dropping File on View gives [Edit, File, View].
        if (targetNodeType == NodeType.RootMenu && sourceNodeType == NodeType.RootMenu)
        {
          // корневые меню меняются местами
          MenuBar MainMenu = BarManager.Instance.MainMenu;
          MenuItemBase sourceMenuItem = GetMenuItem(source);
          MenuItemBase targetMenuItem = GetMenuItem(target);

          // delete source
          MainMenu.Items.Remove(sourceMenuItem);
          int targetIndex = MainMenu.Items.IndexOf(targetMenuItem);
          MainMenu.Items.Insert(targetIndex, sourceMenuItem);

          ShellSettingsGroup.IsDirty = true;

          source.Remove();          
          // The node goes just before the target node, matching the menu bar, since context
          // menus are skipped when the tree is built.
          target.Parent.Nodes.Insert(target.Index, source);
          treeBars.SelectedNode = source;

          return;
        }

        // Перетаскиваем комманды
        if (sourceNodeType == NodeType.Command || sourceNodeType == NodeType.MenuItem ||
          sourceNodeType == NodeType.ToolBarButton)
        {
          if (targetNodeType == NodeType.Command || targetNodeType == NodeType.MenuItem ||
            targetNodeType == NodeType.ToolBarButton ||
            targetNodeType == NodeType.ToolBar ||
            targetNodeType == NodeType.RootMenu  || targetNodeType == NodeType.SubMenu ||
            targetNodeType == NodeType.SeparatorBar || targetNodeType == NodeType.SeparatorMenu)
          {
            AddCommand(target, source);
            ShellSettingsGroup.IsDirty = true;
          }
        }

        // Перетаскиваем группу комманд
        if (sourceNodeType == NodeType.GroupCommand)
        {
          foreach (TreeNode addNode in source.Nodes)
          {
            target = AddCommand(target, addNode);
          }
          ShellSettingsGroup.IsDirty = true;
        }
      }
    }

    /// <summary>
    /// Returns true when ancestor is a proper ancestor of node, walking up from node until the root.
    /// </summary>
    static bool ContainsNode(TreeNode ancestor, TreeNode node)
    {
      if (node.Parent == null)
        return false;
      if (node.Parent.Equals(ancestor))
        return true;

      return ContainsNode(ancestor, node.Parent);
    }
    #endregion

    #region toolbar1 (HOT)
    /// <summary>
    /// Applies the action of the clicked button to the node selected in treeBars.
    /// </summary>
    private void toolBar1_ButtonClick(object sender, ToolBarButtonClickEventArgs e)
    {
      TreeNode node = treeBars.SelectedNode;
      NodeType nodetype = NodeType.Null;
      object storedObject = null;
      if (node != null)
      {
        NodeTag nodeTag = (NodeTag)node.Tag;
        nodetype = ((NodeTag)node.Tag).Type;
        storedObject = nodeTag.StoredObject;
      }
      // Set before the button is examined, so every click marks the page dirty, including clicks
      // that return without a change.
      ShellSettingsGroup.IsDirty = true;
      // New ToolBar: 1
      int tagint = (int)(e.Button.Tag);
      if (tagint == 1)
      {
        // A new toolbar with a fresh Guid is created by BarManager and appended, checked, under
        // the ToolBars node.
        string curtitle = Resources.Strings.S_TITLENEWBAR;
        ToolBar oToolBar = BarManager.Instance.CreateToolBar(curtitle, Guid.NewGuid());
        TreeNode newnode = CreateNode(NodeBars.Nodes, oToolBar.Name, 
          NodeType.ToolBar, oToolBar, NOINDEX, IMG_TOOLBAR, true);
      }

      // New SubMenu : 2
      if (tagint == 2)
      {
        if (node == null)
          return;
        
        // On the main menu node the new submenu becomes a new top-level menu appended at the end
        // of the menu bar.
        if (nodetype == NodeType.MainMenu)
        {
          MenuItemBase menuitembase = BarManager.Instance.AddMenuBarItem(Resources.Strings.S_SUBMENU, NOINDEX);
          TreeNode newnode = CreateNode(node.Nodes, Resources.Strings.S_SUBMENU, 
            NodeType.RootMenu, menuitembase, NOINDEX, IMG_ROOTMENU, true);
          return;
        }
        if (nodetype == NodeType.SubMenu || nodetype == NodeType.RootMenu)
        {
          MenuItemBase oMenuItemBase = BarManager.AddSubMenuItem(GetMenuItem(node), Resources.Strings.S_SUBMENU, NOINDEX);
          TreeNode newnode = CreateNode(node.Nodes, Resources.Strings.S_SUBMENU, 
            NodeType.SubMenu, oMenuItemBase, NOINDEX, IMG_SUBMENU, true);
          return;
        }
        if (nodetype == NodeType.MenuItem || nodetype == NodeType.SeparatorMenu)
        {
          int menuitemindex = node.Index;
          menuitemindex += 1;
          // The submenu is added after the selected item in the parent menu, and its node is
          // inserted after the selected node.
          MenuItemBase parentMenuItem = GetMenuItem(node.Parent);
          int menuIndex = parentMenuItem.Items.IndexOf(GetMenuItem(node)) + 1;
          MenuItemBase oMenuItemBase = BarManager.AddSubMenuItem(parentMenuItem, Resources.Strings.S_SUBMENU, menuIndex);
          TreeNode newnode = CreateNode(node.Parent.Nodes, Resources.Strings.S_SUBMENU, 
          NodeType.SubMenu, oMenuItemBase, menuitemindex, IMG_SUBMENU, true);
          return;
        }
      }

      // Separator : 3
      if (tagint == 3)
      {
        if (node == null)
          return;

        if (!(nodetype == NodeType.MenuItem || nodetype == NodeType.ToolBarButton ||
          nodetype == NodeType.SeparatorBar || nodetype == NodeType.SeparatorMenu))
        {
          return;
        }

        // The Separator button toggles BeginGroup on the selected item, and the node text is
        // rebuilt so the separator marker appears or disappears.
        ButtonItemBase buttonBase = GetButtonItem(node);
        if (buttonBase.BeginGroup)
          buttonBase.BeginGroup = false;
        else
          buttonBase.BeginGroup = true;
        node.Text = TextForNode(buttonBase);
        return;
      }

      // Del : 4
      if (tagint == 4)
      {
        if (node == null)
          return;

        // Each delete removes the object through BarManager first and then drops the node; node
        // types not listed here are left unchanged.
        if (nodetype == NodeType.RootMenu)
        {
          BarManager.Instance.RemoveMenuItem(GetMenuItem(node));
          node.Remove();
          return;
        }

        if (nodetype == NodeType.SubMenu || nodetype == NodeType.MenuItem ||
          nodetype == NodeType.SeparatorMenu)
        {
          BarManager.Instance.RemoveMenuItem(GetMenuItem(node));
          node.Remove();
          return;
        }

        if (nodetype == NodeType.ToolBar)
        {
          ToolBar oToolbar = (ToolBar)storedObject;
          BarManager.RemoveToolBar(oToolbar);
          node.Remove();
          return;
        }

        if (nodetype == NodeType.ToolBarButton)
        {
          ButtonItemBase oButton = (ButtonItemBase)storedObject;
          BarManager.RemoveButtonFromBar(oButton);
          node.Remove();
          return;
        }
      }

      // Reset the bars and menus
      // Reintialize the System bars and menus
      if (tagint == 5)
      {
        DialogResult result =
          System.Windows.Forms.MessageBox.Show(Resources.Strings.ResetMenuMessage,
          Resources.Strings.ResetMenuAndBars, MessageBoxButtons.YesNo, MessageBoxIcon.Question,
          MessageBoxDefaultButton.Button2);
        if (result == DialogResult.Yes)
        {
          ShellImp.Instance.IsResetMenuAndToolbar = true;
        }
      }
    }

    /// <summary>
    /// Updates the toolbar buttons, the Accept button and the hot-key list for the newly selected
    /// bars node.
    /// </summary>
    private void treeBars_AfterSelect(object sender, TreeViewEventArgs e)
    {
      _selectedNode = e.Node;
      this.toolBar1_CheckEnable();
      this.btnAcceptHotKey_CheckEnable();
      this.Fill_lstboxCurHotKey(e.Node);
    }

    /// <summary>
    /// Entering a tree refreshes the hot-key list for its current selection so the list follows the
    /// tree with focus.
    /// </summary>
    private void treeBars_Enter(object sender, EventArgs e)
    {
      TreeNode node = ((TreeView)sender).SelectedNode;
      this.Fill_lstboxCurHotKey(node);
      _selectedNode = node;
    }

    private void treeCommands_AfterSelect(object sender, TreeViewEventArgs e)
    {
      _selectedNode = e.Node;
      this.btnAcceptHotKey_CheckEnable();
      this.Fill_lstboxCurHotKey(e.Node);
    }

    private void treeCommands_Enter(object sender, EventArgs e)
    {
      TreeNode node = ((TreeView)sender).SelectedNode;
      this.Fill_lstboxCurHotKey(node);
      _selectedNode = node;
    }

    // при смене выделенного эл-та в дереве, стеретистя состояние toolbar1
    private void toolBar1_CheckEnable()
    {
      if (treeBars.SelectedNode == null)
      {
        this.toolBar1.Buttons[1].Enabled = false;
        this.toolBar1.Buttons[2].Enabled = false;
        this.toolBar1.Buttons[3].Enabled = false;
        return;
      }

      TreeNode node = treeBars.SelectedNode;
      NodeType nodeTyped = ((NodeTag)node.Tag).Type;

      if (nodeTyped == NodeType.MainMenu || nodeTyped == NodeType.RootMenu ||
        nodeTyped == NodeType.SubMenu    || nodeTyped == NodeType.MenuItem ||
        nodeTyped == NodeType.SeparatorMenu)
      {
        this.toolBar1.Buttons[1].Enabled = true;
      }
      else
        this.toolBar1.Buttons[1].Enabled = false;

      if (nodeTyped == NodeType.MenuItem || nodeTyped == NodeType.SeparatorMenu ||
        nodeTyped == NodeType.ToolBarButton || nodeTyped == NodeType.SeparatorBar)
      {
        this.toolBar1.Buttons[2].Enabled = true;
      }
      else
        this.toolBar1.Buttons[2].Enabled = false;

      if (nodeTyped == NodeType.RootMenu    || nodeTyped == NodeType.SubMenu    || 
        nodeTyped == NodeType.MenuItem      || nodeTyped == NodeType.SeparatorMenu ||
        nodeTyped == NodeType.ToolBarButton || nodeTyped == NodeType.SeparatorBar)
      {
        this.toolBar1.Buttons[3].Enabled = true;
      }
      else
        this.toolBar1.Buttons[3].Enabled = false;

      // Toolbars can be deleted too, so Delete is re-enabled after the menu-and-button check above
      // turned it off.
      if (nodeTyped == NodeType.ToolBar)
        this.toolBar1.Buttons[3].Enabled = true;

    }
    #endregion

    #region treeCommands
    // начало перетаскивания из дерева комманд в дерево toolbar
    void treeCommands_ItemDrag(object sender, ItemDragEventArgs e)
    {
      NodeType nodetype = ((NodeTag)((TreeNode)e.Item).Tag).Type;
      if (nodetype == NodeType.GroupCommand)
      {
        this.DoDragDrop(e.Item, DragDropEffects.Move);
        return; 
      }

      if (e.Button==MouseButtons.Left)
        this.DoDragDrop(e.Item, DragDropEffects.Move);
    }

    static void treeCommands_DragEnter(object sender, DragEventArgs e)
    {
      e.Effect = e.AllowedEffect;
    }

    /// <summary>
    /// Only moves the selection under the pointer and allows the drag effect.
    /// </summary>
    void treeCommands_DragOver(object sender, DragEventArgs e)
    {
      Point pt = _treeCommands.PointToClient(new Point(e.X, e.Y));
      _treeCommands.SelectedNode = _treeCommands.GetNodeAt(pt);
      e.Effect = e.AllowedEffect; 
    }
    #endregion

    #region CheckedNode
    /// <summary>
    /// Setting Checked inside this handler raises AfterCheck again, so the static flag makes nested
    /// calls return at once. Children take the new state, ancestors are checked when the node is
    /// checked, the root is rechecked from its direct children, and then visibility is pushed from
    /// the root downward.
    /// </summary>
    static void treeBars_AfterCheck(object sender, TreeViewEventArgs e)
    {
      if (_multipleTreeOperation)
        return;
      _multipleTreeOperation = true;
      try
      {
        SetRecursiveCheked(e.Node, e.Node.Checked);
        SetRecursiveCheckedUp(e.Node, e.Node.Checked);
        // E.g. clearing the only checked toolbar also clears the ToolBars root, while another
        // checked toolbar keeps it checked.
        TreeNode rootNode = GetRootNode(e.Node);
        rootNode.Checked = IsChieldToolbarsChecked(rootNode);
      }
      finally
      {
        // Runs even if the check propagation throws, so the bars always follow the tree and the
        // guard is always cleared.
        UpdateMenuItemVisibleState(GetRootNode(e.Node));
        SynchronizeTreeViewStateAndMenuToolbars(GetRootNode(e.Node));
        _multipleTreeOperation = false;
      }
    }

    static TreeNode GetRootNode(TreeNode node)
    {
      if (node.Parent != null)
        return GetRootNode(node.Parent);
      else
        return node;
    }

    static void SynchronizeTreeViewStateAndMenuToolbars(TreeNode node)
    {
      SynchronizeTreeViewNodeAndMenuToolbars(node); 
    }

    /// <summary>
    /// Depth-first walk over all descendants, applying each node's checked state to its backing
    /// object.
    /// </summary>
    static void SynchronizeTreeViewNodeAndMenuToolbars(TreeNode node)
    {
      if (node.GetNodeCount(false) <= 0)
        return;

      node = node.FirstNode;
      UpdateMenuItemVisibleState(node);
      SynchronizeTreeViewNodeAndMenuToolbars(node);
      while (node.NextNode != null)
      {
        node = node.NextNode;
        UpdateMenuItemVisibleState(node);
        SynchronizeTreeViewNodeAndMenuToolbars(node);
      }
    }

    static void SetVisibleToolbarState(ToolBar bar, bool check)
    {
      if (check)
        bar.Show();
      else
        bar.Hide();
    }

    /// <summary>
    /// Toolbars and the main menu are shown or hidden, buttons and menu items get Visible from the
    /// check box; the ToolBars node and other types have no object to update.
    /// </summary>
    static void UpdateMenuItemVisibleState(TreeNode node)
    {
      NodeType ndType = ((NodeTag)node.Tag).Type;
      NodeTag tag = (NodeTag)node.Tag;

      switch (ndType)
      {
        case NodeType.ToolBar:
          ToolBar rootToolBar = (ToolBar)tag.StoredObject;
          SetVisibleToolbarState(rootToolBar, node.Checked);
          break;

        case NodeType.ToolBarButton:
        case NodeType.SeparatorBar:
          ButtonItemBase buttonBase = (ButtonItemBase)tag.StoredObject;
          buttonBase.Visible = node.Checked;
          break;

        case NodeType.RootMenu:
        case NodeType.SubMenu:
        case NodeType.MenuItem:
        case NodeType.SeparatorMenu:
          MenuItemBase menuItemBase = GetMenuItem(node);
          menuItemBase.Visible = node.Checked;
          break;

        case NodeType.MainMenu:
          ToolBar mainMenu = (ToolBar)tag.StoredObject;
          SetVisibleToolbarState(mainMenu, node.Checked);
          break;
        case NodeType.ToolBars:
          break;
      }
    }

    /// <summary>
    /// Sets every descendant, not only direct children, to the given state.
    /// </summary>
    static void SetRecursiveCheked(TreeNode node, bool checkSign)
    {
      if (node.GetNodeCount(false) <= 0)
        return;
      node = node.FirstNode;
      node.Checked  = checkSign;
      SetRecursiveCheked(node, checkSign);
      while (node.NextNode != null)
      {
        node = node.NextNode;
        node.Checked = checkSign;
        SetRecursiveCheked(node,checkSign);
      }
    }

    /// <summary>
    /// Only checking propagates upward; clearing a node leaves its ancestors checked.
    /// </summary>
    static void SetRecursiveCheckedUp(TreeNode node, bool checkSign)
    {
      if (!checkSign) return;
      node.Checked = checkSign;
      if (node.Parent != null)
      {
        SetRecursiveCheckedUp(node.Parent, checkSign);
      }
    }
    #endregion

    #region labeledit
    /// <summary>
    /// Only root menus, submenus and toolbars can be renamed; the same list decides F2 in
    /// GetNodeLabelEdit.
    /// </summary>
    private void treeBars_BeforeLabelEdit(object sender, NodeLabelEditEventArgs e)
    {
      NodeType nodetype = GetNodeType(e.Node);
      if (nodetype == NodeType.MainMenu || nodetype == NodeType.ToolBars ||
        nodetype == NodeType.ToolBarButton || nodetype == NodeType.MenuItem ||
        nodetype == NodeType.SeparatorBar || nodetype == NodeType.SeparatorMenu)
      {
        e.CancelEdit = true;
      }
      treeBars.LabelEdit = true;
    }

    /// <summary>
    /// A null label means the user left the edit without a change; empty or blank names are
    /// rejected so the old text remains.
    /// </summary>
    static void treeBars_AfterLabelEdit(object sender, NodeLabelEditEventArgs e)
    {
      NodeType nodeType = GetNodeType(e.Node);

      if (e.Label == null || e.Label.Trim().Length == 0)
      {
        e.CancelEdit = true;
        return;
      }

      if (nodeType == NodeType.SubMenu || nodeType == NodeType.RootMenu)
      {
        MenuItemBase item = GetMenuItem(e.Node);
        if (item != null)
          item.Text = e.Label;
      }

      // Both Name and Text are set; Name is what the constructor shows as the node text.
      if (nodeType == NodeType.ToolBar)
      {
        ((ToolBar)((NodeTag)e.Node.Tag).StoredObject).Name = e.Label;
        ((ToolBar)((NodeTag)e.Node.Tag).StoredObject).Text = e.Label;
      }
    }

    /// <summary>
    /// F2 without modifiers starts editing, but only for node types that allow renaming.
    /// </summary>
    void treeBars_KeyDown(object sender, KeyEventArgs e)
    {
      if (treeBars.SelectedNode == null)
        return;

      if (e.Modifiers == Keys.None && (e.KeyCode == Keys.F2) && GetNodeLabelEdit(treeBars.SelectedNode))
      {
        treeBars.SelectedNode.BeginEdit();
      }
    }

    #endregion

    #region HotKey and lstboxCurHotKey

    /// <summary>
    /// Shows the hot keys of the command behind the node; nodes without a command leave the list
    /// empty.
    /// </summary>
    void Fill_lstboxCurHotKey(TreeNode node)
    {
      Command comand = GetCommand(node);
      Fill_lstboxCurHotKey(comand);
    }

    void Fill_lstboxCurHotKey(Command command)
    {
      lstboxCurHotKey.Items.Clear();
      if (command == null) 
        return;
      foreach (HotKeys var in ((Command)command).HotKeys)
      {
        lstboxCurHotKey.Items.Add(var);
      }
      if (lstboxCurHotKey.Items.Count > 0 )
        lstboxCurHotKey.SelectedIndex = 0;

      this.btnDelHotKey_CheckEnable();
    }

    /// <summary>
    /// Checks the new hot key against every command, the selected one included. The user confirms
    /// each clash, and the key is moved only if every clash is accepted; a refusal just clears the
    /// key box.
    /// </summary>
    private void btnAcceptHotKey_Click(object sender, EventArgs e)
    {
      Command comand = GetCommand(this._selectedNode);
      if (comand == null)
        return;

      HotKeys hotkey = (HotKeys) this.oHotKeyBox.HotKeys.Clone();
      bool allAccepted = true;
      List<KeyValuePair<Command, HotKeys>> pendingRemovals = new List<KeyValuePair<Command, HotKeys>>();

      foreach (KeyValuePair<Guid, Command> item in Shared.Commands)
      {
        for (int i = 0; i < item.Value.HotKeys.Count; i++)
        {
          if ((item.Value.HotKeys[i]).Equals(hotkey))
          {
            // For right-to-left layouts the message box is right aligned with RTL reading order.
            MessageBoxOptions opt = 0;
            if (this.RightToLeft == RightToLeft.Yes)
            {
              opt = MessageBoxOptions.RightAlign | MessageBoxOptions.RtlReading; 
            }
            if (DialogResult.Yes == 
              System.Windows.Forms.MessageBox.Show(
                string.Format(CultureInfo.InvariantCulture, Resources.Strings.HKDoublingQuest, item.Value.Text, Environment.NewLine), 
                Resources.Strings.Assign, 
                MessageBoxButtons.YesNo, 
                MessageBoxIcon.Question, 
                MessageBoxDefaultButton.Button1, opt))
            {
              // The key is taken from the other command only once every clash is accepted.
              pendingRemovals.Add(new KeyValuePair<Command, HotKeys>(item.Value, (HotKeys)item.Value.HotKeys[i]));
            }
            else
            {
              allAccepted = false;
            }
          }
        }
      }
      // The hot-key list is refilled from the command before the new key is added, so keys just
      // taken from this command disappear from it.
      if (allAccepted)
      {
        foreach (KeyValuePair<Command, HotKeys> pending in pendingRemovals)
          pending.Key.HotKeys.Remove(pending.Value);
        this.Fill_lstboxCurHotKey(comand);
        comand.HotKeys.Add(hotkey);
        this.lstboxCurHotKey.Items.Add(hotkey);
        this.oHotKeyBox.Reset();
        ShellSettingsGroup.IsDirty = true;
      }
      else
      {
        this.oHotKeyBox.Reset();
      }
    }
    /// <summary>
    /// Removes the key selected in the list from the current command; the button is enabled only
    /// when a list item is selected.
    /// </summary>
    private void btnDelHotKey_Click(object sender, EventArgs e)
    {
      Command comand = GetCommand(this._selectedNode);
      if (comand == null)
        return;

      HotKeys hotkey = (HotKeys) lstboxCurHotKey.SelectedItem;
      comand.HotKeys.Remove(hotkey);
      lstboxCurHotKey.Items.Remove(hotkey);
      ShellSettingsGroup.IsDirty = true;
    }

    private void oHotKeyBox_TextChanged(object sender, EventArgs e)
    {
      this.btnAcceptHotKey_CheckEnable();
    }
    /// <summary>
    /// Accept is enabled only when the box holds a key and the current node resolves to a command.
    /// </summary>
    void btnAcceptHotKey_CheckEnable()
    {
      if (this.oHotKeyBox.HotKeys.KeyCode == Keys.None)
      {
        this.btnAcceptHotKey.Enabled = false;
        return;
      }
      
      Command comand = GetCommand(this._selectedNode); 
      if (comand == null)
      {
        this.btnAcceptHotKey.Enabled = false;
        return;
      }
      this.btnAcceptHotKey.Enabled = true;
    }
    void btnDelHotKey_CheckEnable()
    {
      if (lstboxCurHotKey.SelectedItem == null)
      {
        btnDelHotKey.Enabled=false;
        return;
      }
      btnDelHotKey.Enabled = true;
    }
    private void lstboxCurHotKey_SelectedIndexChanged(object sender, EventArgs e)
    {
      this.btnDelHotKey_CheckEnable();
    }
    #endregion
    



    #region Get- изменение
    /// <summary>
    /// Returns null when the node has no tag, no stored object, or a stored object that is not a
    /// MenuItemBase.
    /// </summary>
    static MenuItemBase GetMenuItem(TreeNode node)
    {
      if (node.Tag == null)
        return null;

      if (((NodeTag)node.Tag).StoredObject == null)
          return null;
      else 
        return ((NodeTag)node.Tag).StoredObject as MenuItemBase; 
    }

    static ButtonItemBase GetButtonItem(TreeNode node)
    {
      if (node.Tag == null)
        return null;

      if (((NodeTag)node.Tag).StoredObject == null)
        return null;
      else 
        return ((NodeTag)node.Tag).StoredObject as ButtonItemBase; 
    }

    /// <summary>
    /// Resolves a command for command nodes directly, for menu items through their MenuTag and for
    /// toolbar buttons through the button's Tag; every other node type gives null.
    /// </summary>
    static Command GetCommand(TreeNode node)
    {
      if (node==null)
        return null;
      Command oCommand =null;
      NodeType nodetype = GetNodeType(node);
      if(nodetype == NodeType.Command)
        oCommand = (Command)((NodeTag)node.Tag).StoredObject;
      if(nodetype ==NodeType.MenuItem)
      {
        MenuItemBase oMenuItem = GetMenuItem(node);
        if (oMenuItem == null )
          return null;                    
        return GetCommand(oMenuItem);
      }

      if (nodetype == NodeType.ToolBarButton)
      {
        ButtonItemBase oButton = (ButtonItemBase)((NodeTag)node.Tag).StoredObject;
        oCommand = (Command)oButton.Tag; 
      }
      return oCommand;
    }

    /// <summary>
    /// Menu items carry a MenuTag, whose Command is read here; the tag is cast without a check.
    /// </summary>
    static Command GetCommand(ToolbarItemBase ShellMenuItemBase)
    {
      return ((MenuTag)ShellMenuItemBase.Tag).Command;
    }

    /// <summary>
    /// The MenuTag's NodeType decides how a menu item is placed in the tree.
    /// </summary>
    static NodeType GetNodeType(ToolbarItemBase ShellMenuItemBase)
    {
      return ((MenuTag)ShellMenuItemBase.Tag).NodeType;
    }

    static NodeType GetNodeType(TreeNode node)
    {
      return ((NodeTag)node.Tag).Type;
    }

    static bool GetNodeLabelEdit(TreeNode node)
    {
      NodeType nodetype = GetNodeType(node);
      if (nodetype == NodeType.MainMenu || nodetype == NodeType.ToolBars ||
        nodetype == NodeType.ToolBarButton || nodetype == NodeType.MenuItem ||
        nodetype == NodeType.SeparatorBar || nodetype == NodeType.SeparatorMenu)
      {
        return false;
      }
      return true;
    }

    /// <summary>
    /// Toolbar buttons hold the Command itself in Tag and menu items a MenuTag; either gives the
    /// command text, otherwise the item's own text is used. An item starting a group gets " / " and
    /// the separator label appended, e.g. "Open / " followed by that label.
    /// </summary>
    static string TextForNode(ToolbarItemBase item)
    {
      string nodetext;
      Command itemcommand =  null ;


      if (item.Tag is Command)
        itemcommand = item.Tag as Command;
      if (item.Tag is MenuTag)
        itemcommand = ((MenuTag)item.Tag).Command;
      if (itemcommand != null)
        nodetext = itemcommand.Text;
      else
        nodetext = item.Text;

      if(item.BeginGroup)
        return nodetext + " / " + Resources.Strings.SEPARATOR;

      return nodetext;
    }
    #endregion

    #region IPropertySheet Members

    /// <summary>
    /// Ask plugin if it need to be saved
    /// </summary>
    public bool IsDirty
    {
      // Reads the static flag that the handlers in this control set.
      get { return ShellSettingsGroup.IsDirty; }
      set { }
    }

    public bool IsHelpAvailable
    {
      get { return true; }
    }

    public void ShowHelp()
    {
      HelpUtilities.ShowTopic(this, HelpTopicId);
    }

    /// <summary>
    /// Always reports the page as valid with an empty message.
    /// </summary>
    public bool Validate(out string message)
    {
      message = string.Empty;
      return true;
    }

    public void ApplyChanges()
    {
    }

    #endregion
  }
}
