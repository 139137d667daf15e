using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Ralvatix.Tools;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;

namespace Ralvatix.ObjectModel.HistoricalService.Design
{
  internal class EditHistorySourcesForTaggedObjectsDialog : Form
  {
    private const string HelpTopicId = "TagTrendingSettings";    


    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components;

    #region code Form

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #endregion

    #region Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EditHistorySourcesForTaggedObjectsDialog));
      System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
      System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
      this.m_cancelButton = new System.Windows.Forms.Button();
      this.m_OKButton = new System.Windows.Forms.Button();
      this.m_helpButton = new System.Windows.Forms.Button();
      this.m_bottomLabel = new System.Windows.Forms.Label();
      this.m_dataGridView = new System.Windows.Forms.DataGridView();
      this.m_nameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.m_fullNameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.m_trendingColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.m_toolBar = new System.Windows.Forms.ToolBar();
      this.m_createGroupPensButton = new System.Windows.Forms.ToolBarButton();
      this.m_separator1 = new System.Windows.Forms.ToolBarButton();
      this.m_showInGroupsButton = new System.Windows.Forms.ToolBarButton();
      this.m_separator2 = new System.Windows.Forms.ToolBarButton();
      this.m_selectByMaskButton = new System.Windows.Forms.ToolBarButton();
      this.m_selectAllButton = new System.Windows.Forms.ToolBarButton();
      this.m_imageList = new System.Windows.Forms.ImageList(this.components);
      this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.dataGridViewTextBoxColumn3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.m_contextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
      this.m_createGroupPensMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.helpProvider1 = new System.Windows.Forms.HelpProvider();
      ((System.ComponentModel.ISupportInitialize)(this.m_dataGridView)).BeginInit();
      this.m_contextMenu.SuspendLayout();
      this.SuspendLayout();
      // 
      // m_cancelButton
      // 
      resources.ApplyResources(this.m_cancelButton, "m_cancelButton");
      this.m_cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.m_cancelButton.Name = "m_cancelButton";
      this.m_cancelButton.UseVisualStyleBackColor = true;
      // 
      // m_OKButton
      // 
      resources.ApplyResources(this.m_OKButton, "m_OKButton");
      this.m_OKButton.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.m_OKButton.Name = "m_OKButton";
      this.m_OKButton.UseVisualStyleBackColor = true;
      this.m_OKButton.Click += new System.EventHandler(this.OnOKButton);
      // 
      // m_helpButton
      // 
      resources.ApplyResources(this.m_helpButton, "m_helpButton");
      this.m_helpButton.Name = "m_helpButton";
      this.m_helpButton.UseVisualStyleBackColor = true;
      this.m_helpButton.Click += new System.EventHandler(this.OnHelpButton);
      // 
      // m_bottomLabel
      // 
      resources.ApplyResources(this.m_bottomLabel, "m_bottomLabel");
      this.m_bottomLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this.m_bottomLabel.Name = "m_bottomLabel";
      // 
      // m_dataGridView
      // 
      this.m_dataGridView.AllowUserToAddRows = false;
      this.m_dataGridView.AllowUserToDeleteRows = false;
      resources.ApplyResources(this.m_dataGridView, "m_dataGridView");
      this.m_dataGridView.BackgroundColor = System.Drawing.SystemColors.Window;
      this.m_dataGridView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this.m_dataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
      this.m_dataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.m_nameColumn,
            this.m_fullNameColumn,
            this.m_trendingColumn});
      this.m_dataGridView.Name = "m_dataGridView";
      this.m_dataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
      this.m_dataGridView.VirtualMode = true;
      this.m_dataGridView.CellValueNeeded += new System.Windows.Forms.DataGridViewCellValueEventHandler(this.OnDataGridViewCellValueNeeded);
      this.m_dataGridView.MouseClick += new System.Windows.Forms.MouseEventHandler(this.OnDataGridViewMouseClick);
      this.m_dataGridView.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.OnDataGridViewCellContentClick);
      // 
      // m_nameColumn
      // 
      resources.ApplyResources(this.m_nameColumn, "m_nameColumn");
      this.m_nameColumn.Name = "m_nameColumn";
      this.m_nameColumn.ReadOnly = true;
      // 
      // m_fullNameColumn
      // 
      resources.ApplyResources(this.m_fullNameColumn, "m_fullNameColumn");
      this.m_fullNameColumn.Name = "m_fullNameColumn";
      this.m_fullNameColumn.ReadOnly = true;
      // 
      // m_trendingColumn
      // 
      dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
      dataGridViewCellStyle1.Font = FontHelper.CreateFont("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
      this.m_trendingColumn.DefaultCellStyle = dataGridViewCellStyle1;
      resources.ApplyResources(this.m_trendingColumn, "m_trendingColumn");
      this.m_trendingColumn.Name = "m_trendingColumn";
      this.m_trendingColumn.ReadOnly = true;
      this.m_trendingColumn.Resizable = System.Windows.Forms.DataGridViewTriState.True;
      this.m_trendingColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
      // 
      // m_toolBar
      // 
      resources.ApplyResources(this.m_toolBar, "m_toolBar");
      this.m_toolBar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
            this.m_createGroupPensButton,
            this.m_separator1,
            this.m_showInGroupsButton,
            this.m_separator2,
            this.m_selectByMaskButton,
            this.m_selectAllButton});
      this.m_toolBar.Divider = false;
      this.m_toolBar.ImageList = this.m_imageList;
      this.m_toolBar.Name = "m_toolBar";
      this.m_toolBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.OnToolBarButton);
      //
      // m_createGroupPensButton
      //
      resources.ApplyResources(this.m_createGroupPensButton, "m_createGroupPensButton");
      //
      // m_separator1
      //
      resources.ApplyResources(this.m_separator1, "m_separator1");
      // 
      // m_showInGroupsButton
      // 
      resources.ApplyResources(this.m_showInGroupsButton, "m_showInGroupsButton");
      //
      // m_separator2
      //
      resources.ApplyResources(this.m_separator2, "m_separator2");
      // 
      // m_selectByMaskButton
      // 
      resources.ApplyResources(this.m_selectByMaskButton, "m_selectByMaskButton");
      // 
      // m_selectAllButton
      // 
      resources.ApplyResources(this.m_selectAllButton, "m_selectAllButton");
      // 
      // m_imageList
      // 
      this.m_imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("m_imageList.ImageStream")));
      this.m_imageList.TransparentColor = System.Drawing.Color.Transparent;
      this.m_imageList.Images.SetKeyName(0, "ShowAsGroup.ico");
      this.m_imageList.Images.SetKeyName(1, "EditMask.ico");
      this.m_imageList.Images.SetKeyName(2, "SelectAll.ico");
      this.m_imageList.Images.SetKeyName(3, "Pen.ico");
      // 
      // dataGridViewTextBoxColumn1
      // 
      resources.ApplyResources(this.dataGridViewTextBoxColumn1, "dataGridViewTextBoxColumn1");
      this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
      this.dataGridViewTextBoxColumn1.ReadOnly = true;
      // 
      // dataGridViewTextBoxColumn2
      // 
      resources.ApplyResources(this.dataGridViewTextBoxColumn2, "dataGridViewTextBoxColumn2");
      this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
      this.dataGridViewTextBoxColumn2.ReadOnly = true;
      // 
      // dataGridViewTextBoxColumn3
      // 
      dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
      dataGridViewCellStyle2.Font = FontHelper.CreateFont("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
      this.dataGridViewTextBoxColumn3.DefaultCellStyle = dataGridViewCellStyle2;
      resources.ApplyResources(this.dataGridViewTextBoxColumn3, "dataGridViewTextBoxColumn3");
      this.dataGridViewTextBoxColumn3.Name = "dataGridViewTextBoxColumn3";
      this.dataGridViewTextBoxColumn3.ReadOnly = true;
      this.dataGridViewTextBoxColumn3.Resizable = System.Windows.Forms.DataGridViewTriState.True;
      this.dataGridViewTextBoxColumn3.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
      // 
      // m_contextMenu
      // 
      this.m_contextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_createGroupPensMenuItem});
      this.m_contextMenu.Name = "m_contextMenu";
      resources.ApplyResources(this.m_contextMenu, "m_contextMenu");
      // 
      // m_createGroupPensMenuItem
      // 
      this.m_createGroupPensMenuItem.Name = "m_createGroupPensMenuItem";
      resources.ApplyResources(this.m_createGroupPensMenuItem, "m_createGroupPensMenuItem");
      this.m_createGroupPensMenuItem.Click += new System.EventHandler(this.OnCreateGroupPensMenuItemClick);
      // 
      // EditHistorySourcesForTaggedObjectsDialog
      // 
      resources.ApplyResources(this, "$this");
      this.AcceptButton = this.m_OKButton;
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.CancelButton = this.m_cancelButton;
      this.Controls.Add(this.m_toolBar);
      this.Controls.Add(this.m_dataGridView);
      this.Controls.Add(this.m_bottomLabel);
      this.Controls.Add(this.m_helpButton);
      this.Controls.Add(this.m_OKButton);
      this.Controls.Add(this.m_cancelButton);
      this.helpProvider1.SetHelpNavigator(this, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("$this.HelpNavigator"))));
      this.MinimizeBox = false;
      this.Name = "EditHistorySourcesForTaggedObjectsDialog";
      this.helpProvider1.SetShowHelp(this, ((bool)(resources.GetObject("$this.ShowHelp"))));
      this.ShowInTaskbar = false;
      this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
      this.Shown += new System.EventHandler(this.OnShown);
      ((System.ComponentModel.ISupportInitialize)(this.m_dataGridView)).EndInit();
      this.m_contextMenu.ResumeLayout(false);
      this.ResumeLayout(false);

    }

    #endregion

    #region Generated Fields

    private Button m_cancelButton;
    private Button m_OKButton;
    private Button m_helpButton;
    private Label m_bottomLabel;
    private DataGridView m_dataGridView;
    private ToolBar m_toolBar;
    private ToolBarButton m_showInGroupsButton;
    private ToolBarButton m_separator1;
    private ToolBarButton m_selectByMaskButton;
    private ToolBarButton m_selectAllButton;
    private ImageList m_imageList;
    private ToolBarButton m_separator2;
    private ToolBarButton m_createGroupPensButton;
    private DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
    private DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
    private DataGridViewTextBoxColumn m_nameColumn;
    private DataGridViewTextBoxColumn m_fullNameColumn;
    private DataGridViewTextBoxColumn m_trendingColumn;
    private DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;
    private ContextMenuStrip m_contextMenu;
    private ToolStripMenuItem m_createGroupPensMenuItem;

    #endregion

    #region custom code

    #region Controls

    private readonly IHistoricalManager m_manager;
    private readonly List<TagHistorySourceBuilder> m_tags = new List<TagHistorySourceBuilder>();
    private readonly List<ObjectModel.Trees.ObjectTreeNode> m_nodes;
    private HelpProvider helpProvider1;
    private readonly bool m_isApplyChanges;

    #endregion

    public EditHistorySourcesForTaggedObjectsDialog(List<ObjectModel.Trees.ObjectTreeNode> nodes, bool isShowAlltags, bool isApplyChanges)
    {
      if ((nodes != null) && (nodes.Count > 0))
      {
        m_nodes = nodes;
        m_isApplyChanges = isApplyChanges;

        InitializeComponent();

        Renderer.SetContextMenuStripRenderer(m_contextMenu);

        Ralvatix.Tools.Utilities.HelpUtilities.InitHelpProvider(ref helpProvider1, this, HelpTopicId);
        m_trendingColumn.CellTemplate = new DataGridViewTextBoxLikeLinkCell();

        m_manager = (IHistoricalManager)m_nodes[0].GetService(typeof(IHistoricalManager));
        m_OKButton.Enabled = !((ProjectManaging.ProjectItemBoundObject)m_manager).IsReadOnly;

        if (isShowAlltags)
        {
          m_showInGroupsButton.Pushed = true;
        }
      }
    }

    public IList<TagHistorySourceBuilder> Tags
    {
      get
      {
        return m_tags;
      }
    }



    #region Handlers

    /// <summary>
    /// Shows a form
    /// </summary>
    /// <param name="sender">parameter is not used</param>
    /// <param name="e">is not used</param>
    private void OnShown(object sender, EventArgs e)
    {
      UpdateTags();
    }

    /// <summary>
    /// Saves changes
    /// </summary>    
    private void OnOKButton(object sender, EventArgs e)
    {
      if (m_isApplyChanges)
      {
        EnabledForm(false);

        TagHistorySourceBuilder.ApplyChanges(m_manager, m_tags);

        EnabledForm(true);
      }
    }

    /// <summary>
    /// Disabled or enabled from 
    /// </summary>
    /// <param name="flag">if set true when field will be enabled, otherwise disabled</param>
    private void EnabledForm(bool flag)
    {
      Enabled = flag;
    }

    /// <summary>
    /// Processes the click all button on the tool panel
    /// </summary>
    private void OnToolBarButton(object sender, ToolBarButtonClickEventArgs e)
    {
      if (e.Button == m_showInGroupsButton)
      {
        UpdateTags();
      }
      else if (e.Button == m_selectAllButton)
      {
        SelectAll();
      }
      else if (e.Button == m_selectByMaskButton)
      {
        SelectByMask();
      }
      else if (e.Button == m_createGroupPensButton)
      {
        FillGroupPen();
      }
    }

    /// <summary>
    /// Processes the context menu item 'Create group pens' the click
    /// </summary>
    private void OnCreateGroupPensMenuItemClick(object sender, EventArgs e)
    {
      FillGroupPen();
    }

    /// <summary>
    /// Handles a data request for a cell in the grid
    /// </summary>
    private void OnDataGridViewCellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
    {
      if ((e.RowIndex < 0) || (e.RowIndex >= m_tags.Count))
      {
        return;
      }

      if (e.ColumnIndex == 0)
      {
        e.Value = m_tags[e.RowIndex].TagName;
      }
      else if (e.ColumnIndex == 1)
      {
        TagHistorySourceBuilder builder = m_tags[e.RowIndex];
        e.Value = ((INamed)builder.Owner).FullName + @"." + builder.TagName;
      }
      else if (e.ColumnIndex == 2)
      {
        TagHistorySourceBuilder builder = m_tags[e.RowIndex];
        if (builder.SettingsGroupAndAttributes.Length == 0)
        {
          e.Value = Resources.Strings.ClickToAddTend;
          return;
        }

        StringBuilder value = new StringBuilder();
        foreach (KeyValuePair<Guid, string[]> pair in builder.SettingsGroupAndAttributes)
        {
          IHistorySettingsGroup group = m_manager.HistorySettingsGroups[0];
          foreach (IHistorySettingsGroup check in m_manager.HistorySettingsGroups)
          {
            if (check.Id.Equals(pair.Key))
            {
              group = check;
              break;
            }
          }

          value.Append(group.Name);
          value.Append(@" (");
          bool isFirst = true;
          foreach (string attribute in pair.Value)
          {
            if (!isFirst)
            {
              value.Append(@", ");
            }
            isFirst = false;
            value.Append(attribute);
          }
          value.Append(@"); ");

          e.Value = value.ToString();
        }
      }
    }

    /// <summary>
    /// Handles a click on the cell
    /// </summary>
    private void OnDataGridViewCellContentClick(object sender, DataGridViewCellEventArgs e)
    {
      if ((e.RowIndex < 0) || (e.RowIndex >= m_tags.Count))
      {
        return;
      }

      if (e.ColumnIndex == 2)
      {
        using (EditHistorySourcesForTagDialog dialog = new EditHistorySourcesForTagDialog(m_tags[e.RowIndex]))
        {
          if (dialog.ShowDialog() == DialogResult.OK)
          {
            m_tags[e.RowIndex] = dialog.Builders[0].Value;
          }
        }
      }
    }

    /// <summary>
    /// Processes the click mouse on the grid
    /// </summary>
    private void OnDataGridViewMouseClick(object sender, MouseEventArgs e)
    {
      if ((e.Button == MouseButtons.Right) && (m_dataGridView.SelectedRows.Count > 0))
      {
        m_contextMenu.Show(m_dataGridView, m_dataGridView.PointToClient(Cursor.Position));
      }
    }

    /// <summary>
    /// Processes the click help button
    /// </summary>
    private void OnHelpButton(object sender, EventArgs e)
    {
      Ralvatix.Tools.Utilities.HelpUtilities.ShowTopic(this, HelpTopicId);
    }

    #endregion

    #region private helper method

    /// <summary>
    /// Select by Mask
    /// </summary>
    private void SelectByMask()
    {
      using (EnterWildCardDialog dialog = new EnterWildCardDialog(true))
      {
        if (dialog.ShowDialog() == DialogResult.OK)
        {
          using (AutoWaitCursor dequeue = new AutoWaitCursor())
          {
            for (int i = 0; i < m_tags.Count; i++)
            {
              if (Ralvatix.Tools.Utilities.RegexUtilities.IsMatchWildCard(dialog.Mask, m_tags[i].TagName, System.Text.RegularExpressions.RegexOptions.None))
              {
                m_dataGridView.Rows[i].Selected = true;
              }
              else
              {
                m_dataGridView.Rows[i].Selected = false;
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Selects all rows
    /// </summary>
    private void SelectAll()
    {
      using (AutoWaitCursor dequeue = new AutoWaitCursor())
      {
        m_dataGridView.SelectAll();
      }
    }

    /// <summary>
    /// Create Group Pen
    /// </summary>
    private void FillGroupPen()
    {
      EnabledForm(false);

      IList<KeyValuePair<int, TagHistorySourceBuilder>> dictionary = new List<KeyValuePair<int, TagHistorySourceBuilder>>(m_tags.Count);
      for (int i = 0; i < m_tags.Count; i++)
      {
        if (m_dataGridView.Rows[i].Selected)
        {
          dictionary.Add(new KeyValuePair<int, TagHistorySourceBuilder>(i, m_tags[i]));
        }
      }

      using (EditHistorySourcesForTagDialog dialog = new EditHistorySourcesForTagDialog(dictionary))
      {
        if (dialog.ShowDialog() == DialogResult.OK)
        {
          using (new AutoWaitCursor())
          {
            for (int i = 0; i < dictionary.Count; i++)
            {
              m_tags[dictionary[i].Key] = dictionary[i].Value;
            }
          }
        }
      }
      m_dataGridView.Invalidate();
      EnabledForm(true);
    }

    /// <summary>
    /// Updates tags
    /// </summary>
    private void UpdateTags()
    {
      TagHistorySourceBuilder[] previousTags = m_tags.ToArray();
      m_tags.Clear();

      if (m_showInGroupsButton.Pushed)
      {
        using (new AutoWaitCursor())
        {
          foreach (ObjectModel.Trees.ObjectTreeNode node in m_nodes)
          {
            FillTagsFromNodeRecursive(node, previousTags);
          }
        }
      }
      else
      {
        using (new AutoWaitCursor())
        {
          foreach (ObjectModel.Trees.ObjectTreeNode node in m_nodes)
          {
            FillTagsFromNode(node, previousTags);
          }
        }
      }

      UpdateDataGridViewSize();
    }

    /// <summary>
    /// Filling tags by node and restores 
    /// </summary>
    private void FillTagsFromNode(ObjectModel.Trees.ObjectTreeNode node, IEnumerable<TagHistorySourceBuilder> previousTags)
    {
      ObjectModel.Trees.ITaggedObjectTreeNode taggedObjectNode = node as ObjectModel.Trees.ITaggedObjectTreeNode;
      if (taggedObjectNode != null)
      {
        ITaggedObject taggedObject = taggedObjectNode.StoredObject;
        if (taggedObject != null)
        {
          foreach (ObjectModel.TagManaging.TagDescriptor tagDescriptor in taggedObject.TagDescriptors)
          {
            bool isRecover = false;
            foreach (TagHistorySourceBuilder previousTag in previousTags)
            {
              if ((previousTag.Owner == node) && (previousTag.TagName.Equals(tagDescriptor.Name)))
              {
                m_tags.Add(previousTag);
                isRecover = true;
                break;
              }
            }

            if (!isRecover)
            {
              m_tags.Add(new TagHistorySourceBuilder(m_manager, taggedObjectNode, tagDescriptor.Name));
            }
          }
        }
      }
    }

    /// <summary>
    /// Recursive filling tags nodes
    /// </summary>
    private void FillTagsFromNodeRecursive(ObjectModel.Trees.ObjectTreeNode node, TagHistorySourceBuilder[] previousTags)
    {
      FillTagsFromNode(node, previousTags);

      foreach (ObjectModel.Trees.ObjectTreeNode childNode in node.Nodes)
      {
        FillTagsFromNodeRecursive(childNode, previousTags);
      }
    }

    /// <summary>
    /// Sets size of tags in a DataGridView
    /// </summary>
    private void UpdateDataGridViewSize()
    {
      m_dataGridView.Rows.Clear();
      m_dataGridView.RowCount = m_tags.Count;
      m_dataGridView.Invalidate();
    }

    #endregion

    #endregion
  }
}
