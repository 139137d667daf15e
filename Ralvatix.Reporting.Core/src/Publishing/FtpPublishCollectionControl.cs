/*
 * Edits a collection of FTP publish options in a grid. Assigning the collection wraps each option
 * in an editor object held in a binding list that the grid edits through a binding source, so the
 * collection itself stays untouched until ApplyChanges rebuilds it from the editors. Row
 * validation rejects empty, duplicate or semicolon-containing names. The current-item handler
 * keeps at most one editor flagged default as the user moves between rows, and any list change
 * marks the control dirty. Read-only mode disables the grid and greys it out.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using Ralvatix.Tools;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Utilities;
using Ralvatix.Reporting.Core.Publishing;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.Reporting.Core.Resources;

namespace Ralvatix.Reporting.Core.Publishing
{
  /// <summary>
  /// This component represents control used to manage collection of FTP Publish options in the report's
  /// properties and application's settings edit.
  /// </summary>
  public sealed class FtpPublishCollectionControl : UserControl, Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets.IPropertySheet, IDirtyState, IHelpAvailable
  {
    private FtpPublishOptionsCollection _ftpPublishOptions;
    private bool _isReadOnly;
    /// <summary>
    /// Working copies the grid edits; ApplyChanges copies them back into _ftpPublishOptions in list
    /// order.
    /// </summary>
    private BindingList<FtpPublishOptionsEditor> _ftpPublishOptionsToEdit = new BindingList<FtpPublishOptionsEditor>();

    private IContainer components;
    private DataGridView m_dataGridView;
    private Label m_ftpOptionsLabel;
    private BindingSource m_bindingSource;
    private DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
    private DataGridViewTextBoxColumn nameDataGridViewTextBoxColumn;
    private DataGridViewCheckBoxColumn isDefaultDataGridViewCheckBoxColumn;
    private DataGridViewTextBoxColumn m_editOptionsColumn;

    public FtpPublishCollectionControl()
      : this(null)
    {
    }

    public FtpPublishCollectionControl(FtpPublishOptionsCollection options)
      : this(options,false)
    {
    }

    /// <summary>
    ///     Creates a FtpPublishCollectionControl
    /// </summary>
    /// <param name="options"></param>
    public FtpPublishCollectionControl(FtpPublishOptionsCollection options, bool isReadOnly)
    {
      InitializeComponent();

      Dock = DockStyle.Fill;
      // Each row's edit column shows link-like text whose click opens that row's option editor in
      // OnCellContentClick.
      m_editOptionsColumn.CellTemplate = new DataGridViewEditingCell();

      if(options != null)
        FtpPublishOptions = options;
      // Reset after assigning options, because binding the new list raises ListChanged, which
      // OnListChanged turns into IsDirty = true.
      IsDirty = false;
      // Set last so UpdateUI runs against the grid and label created by InitializeComponent.
      IsReadOnly = isReadOnly;
    }

    /// <summary>
    /// Get or set collection of FTP publish options.
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public FtpPublishOptionsCollection FtpPublishOptions
    {
      get
      {
        return _ftpPublishOptions;
      }
      set
      {
        // Drops any uncommitted row edit so it cannot be pushed into the list being replaced.
        m_bindingSource.CancelEdit();
        _ftpPublishOptions = value;
        _ftpPublishOptionsToEdit = new BindingList<FtpPublishOptionsEditor>();
        foreach(FtpPublishOptions ftpPubOpts in _ftpPublishOptions)
        {
          // An editor starts as default when its option's name equals the collection's
          // DefaultItem.
          _ftpPublishOptionsToEdit.Add(new FtpPublishOptionsEditor(ftpPubOpts, ftpPubOpts.Name.Equals(_ftpPublishOptions.DefaultItem)));
        }
        m_bindingSource.DataSource = _ftpPublishOptionsToEdit;
      }
    }

    public System.IServiceProvider Services { get; set; }

    public bool IsReadOnly 
    { 
      get
      {
        return _isReadOnly;
      }
      private set
      {
        _isReadOnly = value;
        UpdateUI();  
      }
    }

    public bool IsDirty
    {
      get;
      set;
    }

    /// <summary>
    /// Always passes; name checks happen per row in OnRowValidating.
    /// </summary>
    public bool Validate(out string message)
    {
      message = string.Empty;
      return true;
    }

    public void ApplyChanges()
    {
      // Rebuilds the collection from scratch. If several editors are flagged default the last one
      // wins, and DefaultItem is assigned only when some editor is flagged.
      _ftpPublishOptions.Clear();
      foreach(FtpPublishOptionsEditor options in _ftpPublishOptionsToEdit)
      {
        _ftpPublishOptions.Add(options.Create());
        if(options.IsDefault)
        {
          _ftpPublishOptions.DefaultItem = options.Name;
        }
      }
    }

    public bool IsHelpAvailable
    {
      get { return true; }
    }

    public void ShowHelp()
    {
      HelpUtilities.ShowTopic(this, "reportmanager_ftppubs");
    }

    #region GUI Event handlers

    private void OnRowValidating(object sender, DataGridViewCellCancelEventArgs e)
    {
      // Skips indexes outside the list, such as the grid's placeholder new row.
      if (e.RowIndex < 0 || e.RowIndex >= _ftpPublishOptionsToEdit.Count)
        return;

      string errorString = string.Empty;
      string newName = _ftpPublishOptionsToEdit[e.RowIndex].Name;
      if(string.IsNullOrEmpty(newName))
      {
        errorString = Strings.FtpOptionsNameIsEmpty;
      }
      else if(!IsNameUnique(newName, e.RowIndex))
      {
        errorString = Strings.FtpOptionsNameIsNotUnique;
      }
      else if(newName.Contains(";"))
      {
        errorString = Strings.FtpOptionsNameNotContainComma;
      }

      if(!string.IsNullOrEmpty(errorString))
      {
        using (MessageDialog md = new MessageDialog(errorString))
        {
          md.ShowDialog(this);
        }
        // Cancelling keeps the user in the invalid row until the name is corrected.
        e.Cancel = true;
      }
    }

    private void OnAddingNew(object sender, AddingNewEventArgs e)
    {
      // New rows get a name that no existing row has, so they pass the uniqueness check at once.
      e.NewObject = new FtpPublishOptionsEditor() { Name = GetUniqueName() };
    }

    private void OnDataGridView_UserDeletingRow(object sender, DataGridViewRowCancelEventArgs e)
    {
      // Refuses the deletion whenever the selection includes the placeholder new row.
      e.Cancel = m_dataGridView.SelectedRows.OfType<DataGridViewRow>().Any(row => row.IsNewRow);
    }

    private void OnCurrentChanged(object sender, EventArgs e)
    {
      FtpPublishOptionsEditor currentEditor = (FtpPublishOptionsEditor)m_bindingSource.Current;
      // Enforces a single default. If row 0 is default and the user ticks row 2, this loop clears
      // row 0 and repaints it.
      if(currentEditor != null && currentEditor.IsDefault)
      {
        for(int i = 0; i < _ftpPublishOptionsToEdit.Count; ++i)
        {
          if(!ReferenceEquals(_ftpPublishOptionsToEdit[i], currentEditor) && _ftpPublishOptionsToEdit[i].IsDefault)
          {
            m_dataGridView.InvalidateRow(i);
            _ftpPublishOptionsToEdit[i].IsDefault = false;
          }
        }
      }
    }

    private void OnCellContentClick(object sender, DataGridViewCellEventArgs e)
    {
      if (e.RowIndex < 0 || e.RowIndex >= _ftpPublishOptionsToEdit.Count)
        return;

      if(m_editOptionsColumn.Index == e.ColumnIndex)
      {
        // Opens the detailed editor for that row, passing the host's service provider.
        _ftpPublishOptionsToEdit[e.RowIndex].Edit(Services);
      }
    }

    private void OnListChanged(object sender, ListChangedEventArgs e)
    {
      IsDirty = true;
    }

    #region Helper methods

    /// <summary>
    /// Case-sensitive exact match; skipIndex excludes the row being validated from comparison with
    /// itself.
    /// </summary>
    bool IsNameUnique(string name, int skipIndex)
    {
      for(int i = 0; i < _ftpPublishOptionsToEdit.Count; ++i)
      {
        if((i != skipIndex) && (string.Equals(name, _ftpPublishOptionsToEdit[i].Name)))
        {
          return false;
        }
      }
      return true;
    }

    /// <summary>
    /// Each rename restarts the scan because an earlier item may already hold the new name. With
    /// base name N and existing rows N and N1, the first pass yields N1, the second N2, and the
    /// third finds no match and returns N2.
    /// </summary>
    string GetUniqueName()
    {
      int nextIndex = 1;
      string newName = Strings.DefaultFtpPublishOptionsName;

      bool itemFound;
      do
      {
        itemFound = false;
        foreach (FtpPublishOptionsEditor options in _ftpPublishOptionsToEdit)
        {
          if (options.Name.Equals(newName))
          {
            newName = Strings.DefaultFtpPublishOptionsName + nextIndex++;
            itemFound = true;
            break;
          }
        }
      }
      while (itemFound);
      return newName;
    }

    void UpdateUI()
    {
      m_ftpOptionsLabel.Enabled = !IsReadOnly;
      m_dataGridView.Enabled = !_isReadOnly;
      m_dataGridView.AllowUserToAddRows = !_isReadOnly;
      m_dataGridView.EnableHeadersVisualStyles = !_isReadOnly;
      m_dataGridView.SelectionMode = _isReadOnly ? DataGridViewSelectionMode.CellSelect : DataGridViewSelectionMode.FullRowSelect;
      // The grey styling is applied only when switching into read-only mode.
      if (_isReadOnly)
      {
        foreach (var col in m_dataGridView.Columns)
        {
          (col as DataGridViewColumn).HeaderCell.Style.ForeColor = Color.Gray;
        }
        foreach (var row in m_dataGridView.Rows)
        {
          (row as DataGridViewRow).HeaderCell.Style.ForeColor = Color.Gray;
        }
        m_dataGridView.DefaultCellStyle.ForeColor = Color.Gray;
        // Matching selection colors to the normal ones makes the selected cell look unselected.
        m_dataGridView.DefaultCellStyle.SelectionBackColor = m_dataGridView.DefaultCellStyle.BackColor;
        m_dataGridView.DefaultCellStyle.SelectionForeColor = m_dataGridView.DefaultCellStyle.ForeColor;
      }
    }

    #endregion // Helper methods

    #endregion //GUI Event handlers

    #region Component Designer generated code

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FtpPublishCollectionControl));
      DataGridViewCellStyle editCellStyle = new DataGridViewCellStyle();
      DataGridViewCellStyle textBoxCellStyle = new DataGridViewCellStyle();
      this.m_dataGridView = new DataGridView();
      this.nameDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
      this.isDefaultDataGridViewCheckBoxColumn = new DataGridViewCheckBoxColumn();
      this.m_editOptionsColumn = new DataGridViewTextBoxColumn();
      this.m_bindingSource = new BindingSource(this.components);
      this.m_ftpOptionsLabel = new Label();
      this.dataGridViewTextBoxColumn1 = new DataGridViewTextBoxColumn();
      ((ISupportInitialize)(this.m_dataGridView)).BeginInit();
      ((ISupportInitialize)(this.m_bindingSource)).BeginInit();
      this.SuspendLayout();
      // 
      // m_dataGridView
      // 
      this.m_dataGridView.AccessibleDescription = null;
      this.m_dataGridView.AccessibleName = null;
      resources.ApplyResources(this.m_dataGridView, "m_dataGridView");
      this.m_dataGridView.AutoGenerateColumns = false;
      this.m_dataGridView.BackgroundColor = SystemColors.Window;
      this.m_dataGridView.BackgroundImage = null;
      this.m_dataGridView.BorderStyle = BorderStyle.Fixed3D;
      this.m_dataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
      this.m_dataGridView.Columns.AddRange(new DataGridViewColumn[] {
        this.nameDataGridViewTextBoxColumn,
        this.isDefaultDataGridViewCheckBoxColumn,
        this.m_editOptionsColumn});
      this.m_dataGridView.DataSource = this.m_bindingSource;
      this.m_dataGridView.Font = null;
      this.m_dataGridView.Name = "m_dataGridView";
      this.m_dataGridView.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
      this.m_dataGridView.UserDeletingRow += new DataGridViewRowCancelEventHandler(this.OnDataGridView_UserDeletingRow);
      this.m_dataGridView.RowValidating += new DataGridViewCellCancelEventHandler(this.OnRowValidating);
      this.m_dataGridView.CellContentClick += new DataGridViewCellEventHandler(this.OnCellContentClick);
      // 
      // nameDataGridViewTextBoxColumn
      // 
      this.nameDataGridViewTextBoxColumn.DataPropertyName = "Name";
      resources.ApplyResources(this.nameDataGridViewTextBoxColumn, "nameDataGridViewTextBoxColumn");
      this.nameDataGridViewTextBoxColumn.Name = "nameDataGridViewTextBoxColumn";
      // 
      // isDefaultDataGridViewCheckBoxColumn
      // 
      this.isDefaultDataGridViewCheckBoxColumn.DataPropertyName = "IsDefault";
      resources.ApplyResources(this.isDefaultDataGridViewCheckBoxColumn, "isDefaultDataGridViewCheckBoxColumn");
      this.isDefaultDataGridViewCheckBoxColumn.Name = "isDefaultDataGridViewCheckBoxColumn";
      // 
      // m_editOptionsColumn
      // 
      editCellStyle.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Underline, GraphicsUnit.Point, ((byte)(204)));
      this.m_editOptionsColumn.DefaultCellStyle = editCellStyle;
      resources.ApplyResources(this.m_editOptionsColumn, "m_editOptionsColumn");
      this.m_editOptionsColumn.Name = "m_editOptionsColumn";
      this.m_editOptionsColumn.ReadOnly = true;
      // 
      // m_bindingSource
      // 
      this.m_bindingSource.DataSource = typeof(FtpPublishOptionsEditor);
      this.m_bindingSource.AddingNew += new AddingNewEventHandler(this.OnAddingNew);
      this.m_bindingSource.CurrentItemChanged += new EventHandler(this.OnCurrentChanged);
      this.m_bindingSource.ListChanged += new ListChangedEventHandler(this.OnListChanged);
      // 
      // m_ftpOptionsLabel
      // 
      this.m_ftpOptionsLabel.AccessibleDescription = null;
      this.m_ftpOptionsLabel.AccessibleName = null;
      resources.ApplyResources(this.m_ftpOptionsLabel, "m_ftpOptionsLabel");
      this.m_ftpOptionsLabel.Font = null;
      this.m_ftpOptionsLabel.Name = "m_ftpOptionsLabel";
      // 
      // dataGridViewTextBoxColumn1
      // 
      textBoxCellStyle.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Underline, GraphicsUnit.Point, ((byte)(204)));
      this.dataGridViewTextBoxColumn1.DefaultCellStyle = textBoxCellStyle;
      resources.ApplyResources(this.dataGridViewTextBoxColumn1, "dataGridViewTextBoxColumn1");
      this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
      this.dataGridViewTextBoxColumn1.ReadOnly = true;
      // 
      // FtpPublishCollectionControl
      // 
      this.AccessibleDescription = null;
      this.AccessibleName = null;
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = AutoScaleMode.Font;
      this.BackgroundImage = null;
      this.Controls.Add(this.m_ftpOptionsLabel);
      this.Controls.Add(this.m_dataGridView);
      this.Font = null;
      this.Name = "FtpPublishCollectionControl";
      ((ISupportInitialize)(this.m_dataGridView)).EndInit();
      ((ISupportInitialize)(this.m_bindingSource)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    #endregion // Component Designer generated code

    #region Cell classes

    /// <summary>
    /// Represents cell with text 'Edit' in the grid.
    /// </summary>
    private class DataGridViewEditingCell : DataGridViewTextBoxLikeLinkCell
    {
      /// <summary>
      /// Ignores the bound data: every row shows the localized edit text.
      /// </summary>
      protected override object GetValue(int rowIndex)
      {
        // Display empty text in a new row
        if (rowIndex == this.DataGridView.NewRowIndex)
        {
          return string.Empty;
        }
        return Strings.Edit;
      }
    }

    #endregion // Cell classes
  }
}
