/*
 * Edits a web service's endpoint list in a DataGridView that runs in virtual mode, so the grid
 * holds no values and every cell is read from and written to the endpoints through CellValueNeeded
 * and CellValuePushed. Assigning OwnerWebService subscribes to the service's read-only and
 * collection events, and both call UpdateUI, which sets the grid's row count and enables or
 * disables the toolbar buttons. Grid row i stands for endpoint i, and an extra new-row placeholder
 * exists only while the service is editable. The toolbar adds endpoints, removes the selected ones
 * under one undo sequence, moves one up or down, or runs a discovery dialog whose result can
 * replace the list and rewrite the service's script module.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Diagnostics;

using Ralvatix.Tools;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.Synchronization;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Scripting.ScriptEditor;
using PropertyChangedEventArgs = System.ComponentModel.PropertyChangedEventArgs;
using Ralvatix.Tools.PropertyGridCustomize;

using Ralvatix.InterfaceProvider;
using Ralvatix.InterfaceProvider.Interfaces;

using Ralvatix.ObjectModel.ProjectManaging.WebServices.Endpoints;

using ObjectModelStrings = Ralvatix.ObjectModel.Resources.Strings;

namespace Ralvatix.ObjectModel.ProjectManaging.WebServices.Design
{
  /// <summary>
  /// Представляет контрол редактора коллекции конечных точек.
  /// </summary>
  public partial class EndpointCollectionEditorControl : UserControl
  {
    #region FIELDS
    /// <summary>
    /// These indices must follow the column order given to Columns.AddRange in InitializeComponent
    /// (number, name, address, binding, contract), because the cell handlers pick the endpoint
    /// property by comparing e.ColumnIndex with them.
    /// </summary>
    private const Int32 NumberColumnIndex = 0;
    private const Int32 NameColumnIndex = 1;
    private const Int32 AbsoluteAddressColumnIndex = 2;
    private const Int32 BindingColumnIndex = 3;
    private const Int32 ContractColumnIndex = 4;
    /// <summary>
    /// Only the OwnerWebService setter and Dispose change this field, and each change also moves
    /// the two event subscriptions, so the handlers are attached to exactly the service held here.
    /// </summary>
    private WebService m_OwnerWebService;
    #endregion

    #region EVENTS
    /// <summary>
    /// Raised from SelectionChanged after the buttons are refreshed, so subscribers can read the
    /// new selection through GetSelectedItem or GetSelectedItems.
    /// </summary>
    public event EventHandler SelectedItemChanged;
    #endregion

    #region CONSTRUCTORS
    /// <summary>
    /// Создает новый экземпляр контрола редактора коллекции конечных точек.
    /// </summary>
    public EndpointCollectionEditorControl()
    {
      InitializeComponent();
      InitializeToolTip();
    }
    #endregion

    #region PROPERTIES
    /// <summary>
    /// Setting null leaves an editable but empty grid: with no service IsReadOnly is false and
    /// Collection is null, so UpdateUI sets RowCount to 1, just the placeholder row.
    /// </summary>
    public WebService OwnerWebService
    {
      get { return m_OwnerWebService; }
      set
      {
        // Assigning the same service again would subscribe its events twice.
        if (m_OwnerWebService == value) return;

        // This detaches from the previous service so its events stop updating this control.
        if (m_OwnerWebService != null)
        {
          m_OwnerWebService.IsReadOnlyChanged -= OnIsReadOnlyChanged;
          m_OwnerWebService.EndpointsCollectionChanged -= OnEndpointsChanged;
        }

        m_OwnerWebService = value;

        if (m_OwnerWebService != null)
        {
          m_OwnerWebService.IsReadOnlyChanged += OnIsReadOnlyChanged;
          m_OwnerWebService.EndpointsCollectionChanged += OnEndpointsChanged;
        }

        // True is passed because a new service may differ in read-only state, and that state
        // decides row adding, row deleting and Name editing.
        UpdateUI(true);
      }

    }

    private Boolean IsReadOnly
    {
      get
      {
        // A missing service counts as editable.
        IReadOnlyState obj = m_OwnerWebService;
        return obj != null && obj.IsReadOnly;
      }
    }

    /// <summary>
    /// Returns null when no service is set, and the handlers that test for null then treat the list
    /// as empty.
    /// </summary>
    private WebServiceEndpointCollection Collection
    {
      get
      {
        if (m_OwnerWebService == null)
          return null;

        return this.OwnerWebService.EndPoints;
      }
    }
    #endregion

    #region EVENT HANDLING
    /// <summary>
    /// Read-only state also governs row adding, row deleting and the Name column, so the column
    /// settings are refreshed too.
    /// </summary>
    private void OnIsReadOnlyChanged(Object sender, PropertyChangedEventArgs e)
    {
      UpdateUI(true);
    }

    /// <summary>
    /// In virtual mode the grid holds no values. Invalidate makes it fetch them again through
    /// CellValueNeeded, and UpdateUI(false) resizes the rows.
    /// </summary>
    private void OnEndpointsChanged(Object sender, CollectionChangeEventArgs e)
    {
      // Invalidate must come before the row count changes, so rows that are already shown fetch
      // their values again instead of keeping stale ones.
      ctrl_DataGridView.Invalidate();
      UpdateUI(false);
    }
    #endregion

    #region METHODS
    /// <summary>
    /// The endpoint is bound to the owner service. No grid update is needed here, because the Add
    /// raises EndpointsCollectionChanged and OnEndpointsChanged refreshes the rows.
    /// </summary>
    private void ctrl_ToolStripAddButton_Click(Object sender, EventArgs e)
    {
      WebServiceEndpointCollection collection = Collection;
      if (collection == null) return;

      collection.Add(new WebServiceEndpoint(m_OwnerWebService));
    }

    private void ctrl_ToolStripRemoveButton_Click(Object sender, EventArgs e)
    {
      // The removal goes ahead only on Yes.
      if (MessageBox.Show(ObjectModelStrings.DeleteHandlersQuestion,
          HostConfiguration.Instance.Name,
          MessageBoxButtons.YesNo, MessageBoxIcon.Question,
          MessageBoxDefaultButton.Button1, UIUtilities.CreateMessageBoxOptions(this)) != DialogResult.Yes)
        return;

      // All removals are grouped into one transaction sequence, and it is committed only if Create
      // returned one.
      using (TransactionSequence sequence = TransactionSequence.Create(UndoPolicy.Current, ObjectModelStrings.DeleteAttributes))
      {
        WebServiceEndpointCollection collection = Collection;
        // Items are collected before any removal, because removing by row index would shift the
        // indices of the rows still to be read.
        WebServiceEndpoint[] items = new WebServiceEndpoint[ctrl_DataGridView.SelectedRows.Count];
        // A selected placeholder row has index Count, fails this test and leaves a null slot,
        // which the Where filter below skips.
        for (Int32 i = 0; i < items.Length; i++)
          if (ctrl_DataGridView.SelectedRows[i].Index < collection.Count)
            items[i] = collection[ctrl_DataGridView.SelectedRows[i].Index];

        foreach (WebServiceEndpoint item in items.Where((item) => item != null))
          collection.Remove(item);

        // A sequence that is disposed without Commit does not record the removals as one committed
        // step.
        if (sequence != null) sequence.Commit();
      }
    }

    private void ctrl_ToolStripUpButton_Click(Object sender, EventArgs e)
    {
      // This commits a pending cell edit before the rows move, so the edit is not applied to the
      // wrong row.
      ctrl_DataGridView.EndEdit();

      // An index of -1 marks no selection, and it fails the range test below, so the click then
      // only refreshes the buttons.
      Int32 index = -1;
      if (ctrl_DataGridView.SelectedRows.Count > 0)
        index = ctrl_DataGridView.SelectedRows[0].Index;

      // The first row cannot move up, and the placeholder row (index == Count) is excluded.
      if (index >= 1 && index < Collection.Count)
      {
        // Example: with 5 endpoints and row 2 selected, MoveUp(2) runs and the selection goes to
        // row 1.
        Collection.MoveUp(index);
        ctrl_DataGridView.ClearSelection();
        // The selection follows the moved endpoint to its new index.
        ctrl_DataGridView.Rows[--index].Selected = true;
      }

      UpdateUI(false);
    }

    private void ctrl_ToolStripDownButton_Click(Object sender, EventArgs e)
    {
      // Commits a pending edit first, as the up button does, so the edit lands on the endpoint it
      // was started on.
      ctrl_DataGridView.EndEdit();

      Int32 index = -1;
      if (ctrl_DataGridView.SelectedRows.Count > 0)
        index = ctrl_DataGridView.SelectedRows[0].Index;

      // Only rows from 0 to Count - 2 can move down.
      if (index >= 0 && index < Collection.Count - 1)
      {
        // Example: with 3 endpoints, row 1 moves to row 2. Row 2 fails 2 < 3 - 1 and stays where
        // it is.
        Collection.MoveDown(index);
        ctrl_DataGridView.ClearSelection();
        ctrl_DataGridView.Rows[++index].Selected = true;
      }

      UpdateUI(false);
    }
    #endregion

    #region EVENT HANLING METHODS
    /// <summary>
    /// Does nothing without a service, because both the dialog and the script update need one.
    /// </summary>
    private void cmpt_ToolStripAutoButton_Click(Object sender, EventArgs e)
    {
      if (this.OwnerWebService == null)
        return;

      // This pushes a pending cell edit into the collection before the discovery dialog reads the
      // service.
      this.Save();

      // The dialog receives the owner service, and its ResultList, ResultProxyCode and
      // ResultProxyImports are read only after it returns OK.
      using (WebEndpointAutoSearchForm form = new WebEndpointAutoSearchForm(this.OwnerWebService))
      {
        // The icon key is the same one the image list holds at index 4 for this button.
        form.Icon = Resources.LR.GetIcon("0017.ico");
        form.ShowInTaskbar = false;


        DialogResult result = form.ShowDialog(this);



        if (result != DialogResult.OK)
          return;

        // If discovery found items and the list is not empty, the user chooses. If nothing was
        // found, the current list is kept. If the list is empty, it is replaced and the script is
        // updated with no prompt.
        if (form.ResultList.Count > 0 && this.Collection.Count > 0)
          result = MessageBox.Show(ObjectModelStrings.QuestionEndpointsBuilder,
            HostConfiguration.Instance.Name, MessageBoxButtons.YesNoCancel,
            MessageBoxIcon.Question, MessageBoxDefaultButton.Button1, UIUtilities.CreateMessageBoxOptions(this));
        else if (this.Collection.Count > 0)
          result = DialogResult.No;
        else
          result = DialogResult.Yes;

        // Both No and Cancel leave the list and the script module unchanged.
        if (result != DialogResult.Yes)
          return;

        // Clearing first makes the collection hold only the discovered endpoints, in the order
        // ResultList gives them.
        this.Collection.Clear();
        this.Collection.InsertRangeItems(-1, form.ResultList);

        // The proxy code and imports are written only on this Yes path, so the list and the script
        // module change together.
        UpdateScriptModule(form.ResultProxyCode, form.ResultProxyImports);
      }
    }

    /// <summary>
    /// Handling DataError stops the grid from showing its default error dialog. The exception is
    /// traced at Verbose level and then dropped.
    /// </summary>
    private void ctrl_DataGridView_DataError(Object sender, DataGridViewDataErrorEventArgs e)
    {
      Log.TraceException(ObjectModelLog.Trace, TraceEventType.Verbose, e.Exception, this);
    }

    /// <summary>
    /// Only the Name column is checked. The row index and the collection are passed to
    /// CheckNameNotExist together with the typed text.
    /// </summary>
    private void ctrl_DataGridView_CellValidating(Object sender, DataGridViewCellValidatingEventArgs e)
    {
      WebServiceEndpointCollection collection = Collection;
      // Indices at or past Count belong to the placeholder row and have no backing endpoint.
      if (collection == null || e.RowIndex < 0 || e.RowIndex >= collection.Count)
        return;

      try
      {
        if (e.ColumnIndex == NameColumnIndex)
          Constraints.CheckNameNotExist(e.FormattedValue.ToString(), Collection, e.RowIndex, "Name");
      }
      catch (Exception exc)
      {
        // Any exception from the uniqueness check cancels validation, so the cell keeps its editor
        // until the name is accepted.
        e.Cancel = true;
        // Tracing here does not stop the cancel above, so a rejected name gives no message box.
        Log.TraceException(ObjectModelLog.Trace, TraceEventType.Verbose, exc, this);
      }
    }

    /// <summary>
    /// Runs for every selection change, including those made by the up and down buttons when they
    /// reselect a row.
    /// </summary>
    private void ctrl_DataGridView_SelectionChanged(Object sender, EventArgs e)
    {
      // The buttons are refreshed before SelectedItemChanged subscribers are notified.
      UpdateUI(false);

      EventHandler handler = SelectedItemChanged;
      if (handler != null) handler(this, EventArgs.Empty);
    }

    /// <summary>
    /// In virtual mode the new grid row needs a backing endpoint, so one is appended to the
    /// collection.
    /// </summary>
    private void ctrl_DataGridView_UserAddedRow(Object sender, DataGridViewRowEventArgs e)
    {
      WebServiceEndpointCollection collection = Collection;
      if (collection != null)
        collection.Add(new WebServiceEndpoint(m_OwnerWebService));

      // Row count goes from Count to Count + 1, so a new placeholder row appears below the
      // endpoint just added.
      UpdateUI(false);
    }

    /// <summary>
    /// The event is not cancelled, so the grid drops its row while the endpoint at the same index
    /// leaves the collection, which keeps row i matched to endpoint i.
    /// </summary>
    private void ctrl_DataGridView_UserDeletingRow(Object sender, DataGridViewRowCancelEventArgs e)
    {
      WebServiceEndpointCollection collection = Collection;
      if (collection == null || e.Row.Index < 0 || e.Row.Index >= collection.Count)
        return;

      collection.RemoveAt(e.Row.Index);
    }

    /// <summary>
    /// Writes an edited cell back to its endpoint. The Number column is read-only and has no
    /// branch, and any exception from a setter or from converting the value is caught below.
    /// </summary>
    private void ctrl_DataGridView_CellValuePushed(Object sender, DataGridViewCellValueEventArgs e)
    {
      WebServiceEndpointCollection collection = Collection;
      if (collection == null || e.RowIndex < 0 || e.RowIndex >= collection.Count)
        return;

      try
      {
        WebServiceEndpoint item = collection[e.RowIndex];
        if (e.ColumnIndex == NameColumnIndex)
          item.Name = e.Value.ToString();
        else if (e.ColumnIndex == AbsoluteAddressColumnIndex)
          item.AbsoluteAddress = e.Value.ToString();
        else if (e.ColumnIndex == BindingColumnIndex)
          item.BindingType = e.Value.ToString();
        else if (e.ColumnIndex == ContractColumnIndex)
          item.ContractName = e.Value.ToString();
      }
      catch (Exception exc)
      {
        // A failed assignment is only traced, and the cell shows the stored value again on the
        // next CellValueNeeded.
        Log.TraceException(ObjectModelLog.Trace, TraceEventType.Verbose, exc, this);
      }
    }

    /// <summary>
    /// Each call supplies one cell from the endpoint at the same index. The placeholder row gets
    /// nothing here, and its cells are filled by DefaultValuesNeeded.
    /// </summary>
    private void ctrl_DataGridView_CellValueNeeded(Object sender, DataGridViewCellValueEventArgs e)
    {
      WebServiceEndpointCollection collection = Collection;
      if (collection == null || e.RowIndex < 0 || e.RowIndex >= collection.Count)
        return;

      WebServiceEndpoint item = collection[e.RowIndex];

      // Numbers are 1-based: row 0 shows 1.
      if (e.ColumnIndex == NumberColumnIndex)
        e.Value = e.RowIndex + 1;
      else if (e.ColumnIndex == NameColumnIndex)
        e.Value = item.Name;
      else if (e.ColumnIndex == AbsoluteAddressColumnIndex)
        e.Value = item.AbsoluteAddress;
      else if (e.ColumnIndex == BindingColumnIndex)
        e.Value = item.BindingType;
      else if (e.ColumnIndex == ContractColumnIndex)
        e.Value = item.ContractName;
    }

    /// <summary>
    /// Fills the placeholder row when the user starts typing in it. The name comes from
    /// CreateEndpointName with the resource base name, and the other text columns start empty.
    /// </summary>
    private void ctrl_DataGridView_DefaultValuesNeeded(Object sender, DataGridViewRowEventArgs e)
    {
      WebServiceEndpointCollection collection = Collection;
      if (collection == null) return;

      // Reached only when Collection is not null, which also means m_OwnerWebService is set.
      String name = m_OwnerWebService.CreateEndpointName(ObjectModelStrings.EndpointBaseName);

      // The placeholder shows the number the next endpoint will get: with 3 endpoints it shows 4.
      e.Row.Cells[NumberColumnIndex].Value = collection.Count + 1;
      e.Row.Cells[NameColumnIndex].Value = name;
      e.Row.Cells[AbsoluteAddressColumnIndex].Value = String.Empty;
      e.Row.Cells[BindingColumnIndex].Value = String.Empty;
      e.Row.Cells[ContractColumnIndex].Value = String.Empty;
    }
    #endregion

    #region PRIVATE METHODS
    /// <summary>
    /// Must run after InitializeComponent, because it needs the image list and its keys to be
    /// loaded.
    /// </summary>
    private void InitializeToolTip()
    {
      this.ctrl_ToolStrip.ImageList = this.cmpt_ToolStripImages;

      this.cmpt_ToolStripAddButton.ToolTipText = ObjectModelStrings.AddNewItem;
      // The image indices follow the key order set in InitializeComponent, from 0 for NewItem.ico
      // to 4 for 0017.ico.
      this.cmpt_ToolStripAddButton.ImageIndex = 0;


      this.cmpt_ToolStripRemoveButton.ToolTipText = ObjectModelStrings.DeleteItem;
      this.cmpt_ToolStripRemoveButton.ImageIndex = 1;


      this.cmpt_ToolStripUpButton.ToolTipText = ObjectModelStrings.MoveUp;
      this.cmpt_ToolStripUpButton.ImageIndex = 2;


      this.cmpt_ToolStripDownButton.ToolTipText = ObjectModelStrings.MoveDown;
      this.cmpt_ToolStripDownButton.ImageIndex = 3;


      this.cmpt_ToolStripAutoButton.ToolTipText = ObjectModelStrings.QueryEndpointsList;
      this.cmpt_ToolStripAutoButton.ImageIndex = 4;
    }

    /// <summary>
    /// Passing true also resets row adding, row deleting and Name column editing. Passing false
    /// updates only the row count and the buttons.
    /// </summary>
    private void UpdateUI(Boolean isWorkWithColumns)
    {
      // The collection is read once here, but IsReadOnly is read again for each button.
      WebServiceEndpointCollection collection = Collection;
      Boolean isEditing = !IsReadOnly;

      if (isWorkWithColumns)
      {
        ctrl_DataGridView.AllowUserToAddRows = isEditing;
        ctrl_DataGridView.AllowUserToDeleteRows = isEditing;
        cmpt_NameColumn.ReadOnly = !isEditing;
      }

      Int32 increment = isEditing ? 1 : 0;
      // When editable, the grid needs one extra row for its new-row placeholder: 3 endpoints give
      // RowCount 4, and read-only gives 3.
      ctrl_DataGridView.RowCount = collection != null ? collection.Count + increment : increment;
      // Read-only state gives a first value here, and the selection test below then narrows it.
      cmpt_ToolStripAddButton.Enabled = !IsReadOnly;
      cmpt_ToolStripUpButton.Enabled = !IsReadOnly;
      cmpt_ToolStripDownButton.Enabled = !IsReadOnly;
      cmpt_ToolStripAutoButton.Enabled = !IsReadOnly;

      // A selected placeholder row fails the index test, so it counts as no selection.
      if (collection != null && ctrl_DataGridView.SelectedRows.Count > 0 && ctrl_DataGridView.SelectedRows[0].Index < collection.Count)
      {
        if (ctrl_DataGridView.SelectedRows[0].Index == 0) cmpt_ToolStripUpButton.Enabled = false;
        // This assumes the trailing placeholder row, so RowCount - 2 is the last endpoint: with 3
        // endpoints and RowCount 4, index 2 cannot move down.
        if (ctrl_DataGridView.SelectedRows[0].Index == ctrl_DataGridView.RowCount - 2) cmpt_ToolStripDownButton.Enabled = false;
        cmpt_ToolStripRemoveButton.Enabled = !IsReadOnly;
      }
      else
      {
        // With no selection, with the placeholder selected, or with no service, nothing can be
        // moved or removed.
        cmpt_ToolStripUpButton.Enabled = false;
        cmpt_ToolStripDownButton.Enabled = false;
        cmpt_ToolStripRemoveButton.Enabled = false;
      }
    }
    #endregion

    #region SELECTED ITEMS
    /// <summary>
    /// Returns the endpoint under the first selected row, or null when there is no service, the
    /// list is empty or nothing valid is selected.
    /// </summary>
    public Object GetSelectedItem(Object context)
    {
      if (Collection == null || Collection.Count == 0)
        return null;

      // A selected placeholder row yields null.
      if (ctrl_DataGridView.SelectedRows.Count > 0 && ctrl_DataGridView.SelectedRows[0].Index < Collection.Count)
        return Collection[ctrl_DataGridView.SelectedRows[0].Index];

      return null;
    }

    /// <summary>
    /// Wraps each selected endpoint in its own ComplexObject built from a one-element ArrayList.
    /// The placeholder row is skipped through IsNewRow, so the result can be empty.
    /// </summary>
    public ComplexObject[] GetSelectedItems(Object context)
    {
      List<ComplexObject> items = new List<ComplexObject>();
      foreach (DataGridViewRow row in ctrl_DataGridView.SelectedRows)
        if (!row.IsNewRow)
          items.Add(new ComplexObject(new ArrayList() { Collection[row.Index] }));

      return items.ToArray();
    }
    #endregion

    #region SCRIPT MODULE
    /// <summary>
    /// EndEdit commits an open cell edit through CellValidating and CellValuePushed. Callers use it
    /// to make sure the collection holds what the grid shows.
    /// </summary>
    public void Save()
    {
      this.ctrl_DataGridView.EndEdit();
    }

    /// <summary>
    /// Adds the discovered imports to the service's script module and replaces its user code with
    /// the generated proxy code.
    /// </summary>
    private void UpdateScriptModule(String webLocalCode, List<String> webImports)
    {
      if (this.OwnerWebService == null)
        return;

      // Any open window for this service is closed before its script module gets the discovered
      // imports and code.
      IWnd form = Shell.Instance.GetWnd(this.OwnerWebService);
      if (form != null)
      {
        ScriptEditorControlEx editor = form.Control as ScriptEditorControlEx;
        WebServiceScriptTextEditorView viewSource = form.Editor as WebServiceScriptTextEditorView;
        // The open window is closed before the module changes, and the true argument is handed to
        // the shell window's Close.
        form.Close(true);
      }

      // Imports are added before the code is set, so the module already holds them when
      // LocalCodeUser is replaced.
      this.OwnerWebService.ScriptModule.AddImports(webImports.ToArray());
      this.OwnerWebService.ScriptModule.LocalCodeUser = webLocalCode;
    }
    #endregion

    #region FORM DESIGNER
    /// <summary> 
    /// Освободить все используемые ресурсы.
    /// </summary>
    /// <param name="disposing">истинно, если управляемый ресурс должен быть удален; иначе ложно.</param>
    protected override void Dispose(Boolean disposing)
    {
      // Unsubscribing here stops the service from calling UpdateUI on a control that has been
      // disposed.
      if (disposing && m_OwnerWebService != null)
      {
        m_OwnerWebService.IsReadOnlyChanged -= OnIsReadOnlyChanged;
        m_OwnerWebService.EndpointsCollectionChanged -= OnEndpointsChanged;
        m_OwnerWebService = null;
      }
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Component Designer generated code

    /// <summary> 
    /// Требуемый метод для поддержки конструктора - не изменяйте 
    /// содержимое этого метода с помощью редактора кода.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EndpointCollectionEditorControl));
      this.ctrl_ToolStrip = new System.Windows.Forms.ToolStrip();
      this.cmpt_ToolStripAddButton = new System.Windows.Forms.ToolStripButton();
      this.cmpt_ToolStripRemoveButton = new System.Windows.Forms.ToolStripButton();
      this.ctrl_ToolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
      this.cmpt_ToolStripUpButton = new System.Windows.Forms.ToolStripButton();
      this.cmpt_ToolStripDownButton = new System.Windows.Forms.ToolStripButton();
      this.ctrl_ToolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
      this.cmpt_ToolStripAutoButton = new System.Windows.Forms.ToolStripButton();
      this.cmpt_ToolStripImages = new System.Windows.Forms.ImageList(this.components);
      this.ctrl_DataGridView = new System.Windows.Forms.DataGridView();
      this.cmpt_NumberColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.cmpt_NameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.cmpt_AbsoluteAddressColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.cmpt_BindingColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.cmpt_ContractColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.ctrl_ToolStrip.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.ctrl_DataGridView)).BeginInit();
      this.SuspendLayout();
      // 
      // ctrl_ToolStrip
      // 
      this.ctrl_ToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cmpt_ToolStripAddButton,
            this.cmpt_ToolStripRemoveButton,
            this.ctrl_ToolStripSeparator1,
            this.cmpt_ToolStripUpButton,
            this.cmpt_ToolStripDownButton,
            this.ctrl_ToolStripSeparator2,
            this.cmpt_ToolStripAutoButton});
      resources.ApplyResources(this.ctrl_ToolStrip, "ctrl_ToolStrip");
      this.ctrl_ToolStrip.Name = "ctrl_ToolStrip";
      // 
      // cmpt_ToolStripAddButton
      // 
      this.cmpt_ToolStripAddButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      resources.ApplyResources(this.cmpt_ToolStripAddButton, "cmpt_ToolStripAddButton");
      this.cmpt_ToolStripAddButton.Name = "cmpt_ToolStripAddButton";
      this.cmpt_ToolStripAddButton.Click += new System.EventHandler(this.ctrl_ToolStripAddButton_Click);
      // 
      // cmpt_ToolStripRemoveButton
      // 
      this.cmpt_ToolStripRemoveButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      resources.ApplyResources(this.cmpt_ToolStripRemoveButton, "cmpt_ToolStripRemoveButton");
      this.cmpt_ToolStripRemoveButton.Name = "cmpt_ToolStripRemoveButton";
      this.cmpt_ToolStripRemoveButton.Click += new System.EventHandler(this.ctrl_ToolStripRemoveButton_Click);
      // 
      // ctrl_ToolStripSeparator1
      // 
      this.ctrl_ToolStripSeparator1.Name = "ctrl_ToolStripSeparator1";
      resources.ApplyResources(this.ctrl_ToolStripSeparator1, "ctrl_ToolStripSeparator1");
      // 
      // cmpt_ToolStripUpButton
      // 
      this.cmpt_ToolStripUpButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      resources.ApplyResources(this.cmpt_ToolStripUpButton, "cmpt_ToolStripUpButton");
      this.cmpt_ToolStripUpButton.Name = "cmpt_ToolStripUpButton";
      this.cmpt_ToolStripUpButton.Click += new System.EventHandler(this.ctrl_ToolStripUpButton_Click);
      // 
      // cmpt_ToolStripDownButton
      // 
      this.cmpt_ToolStripDownButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      resources.ApplyResources(this.cmpt_ToolStripDownButton, "cmpt_ToolStripDownButton");
      this.cmpt_ToolStripDownButton.Name = "cmpt_ToolStripDownButton";
      this.cmpt_ToolStripDownButton.Click += new System.EventHandler(this.ctrl_ToolStripDownButton_Click);
      // 
      // ctrl_ToolStripSeparator2
      // 
      this.ctrl_ToolStripSeparator2.Name = "ctrl_ToolStripSeparator2";
      resources.ApplyResources(this.ctrl_ToolStripSeparator2, "ctrl_ToolStripSeparator2");
      // 
      // cmpt_ToolStripAutoButton
      // 
      this.cmpt_ToolStripAutoButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      resources.ApplyResources(this.cmpt_ToolStripAutoButton, "cmpt_ToolStripAutoButton");
      this.cmpt_ToolStripAutoButton.Name = "cmpt_ToolStripAutoButton";
      this.cmpt_ToolStripAutoButton.Click += new System.EventHandler(this.cmpt_ToolStripAutoButton_Click);
      // 
      // cmpt_ToolStripImages
      // 
      this.cmpt_ToolStripImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("cmpt_ToolStripImages.ImageStream")));
      this.cmpt_ToolStripImages.TransparentColor = System.Drawing.Color.Transparent;
      this.cmpt_ToolStripImages.Images.SetKeyName(0, "NewItem.ico");
      this.cmpt_ToolStripImages.Images.SetKeyName(1, "DeleteItem.ico");
      this.cmpt_ToolStripImages.Images.SetKeyName(2, "UpArrow.ico");
      this.cmpt_ToolStripImages.Images.SetKeyName(3, "DownArrow.ico");
      this.cmpt_ToolStripImages.Images.SetKeyName(4, "0017.ico");
      this.cmpt_ToolStripImages.Images.SetKeyName(5, "Excel.ico");
      // 
      // ctrl_DataGridView
      // 
      this.ctrl_DataGridView.AllowUserToResizeRows = false;
      this.ctrl_DataGridView.BackgroundColor = System.Drawing.SystemColors.Window;
      this.ctrl_DataGridView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this.ctrl_DataGridView.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
      this.ctrl_DataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
      this.ctrl_DataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.cmpt_NumberColumn,
            this.cmpt_NameColumn,
            this.cmpt_AbsoluteAddressColumn,
            this.cmpt_BindingColumn,
            this.cmpt_ContractColumn});
      resources.ApplyResources(this.ctrl_DataGridView, "ctrl_DataGridView");
      this.ctrl_DataGridView.Name = "ctrl_DataGridView";
      this.ctrl_DataGridView.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
      this.ctrl_DataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
      this.ctrl_DataGridView.VirtualMode = true;
      this.ctrl_DataGridView.UserDeletingRow += new System.Windows.Forms.DataGridViewRowCancelEventHandler(this.ctrl_DataGridView_UserDeletingRow);
      this.ctrl_DataGridView.UserAddedRow += new System.Windows.Forms.DataGridViewRowEventHandler(this.ctrl_DataGridView_UserAddedRow);
      this.ctrl_DataGridView.CellValueNeeded += new System.Windows.Forms.DataGridViewCellValueEventHandler(this.ctrl_DataGridView_CellValueNeeded);
      this.ctrl_DataGridView.CellValidating += new System.Windows.Forms.DataGridViewCellValidatingEventHandler(this.ctrl_DataGridView_CellValidating);
      this.ctrl_DataGridView.DefaultValuesNeeded += new System.Windows.Forms.DataGridViewRowEventHandler(this.ctrl_DataGridView_DefaultValuesNeeded);
      this.ctrl_DataGridView.CellValuePushed += new System.Windows.Forms.DataGridViewCellValueEventHandler(this.ctrl_DataGridView_CellValuePushed);
      this.ctrl_DataGridView.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.ctrl_DataGridView_DataError);
      this.ctrl_DataGridView.SelectionChanged += new System.EventHandler(this.ctrl_DataGridView_SelectionChanged);
      // 
      // cmpt_NumberColumn
      // 
      resources.ApplyResources(this.cmpt_NumberColumn, "cmpt_NumberColumn");
      this.cmpt_NumberColumn.Name = "cmpt_NumberColumn";
      this.cmpt_NumberColumn.ReadOnly = true;
      // 
      // cmpt_NameColumn
      // 
      resources.ApplyResources(this.cmpt_NameColumn, "cmpt_NameColumn");
      this.cmpt_NameColumn.Name = "cmpt_NameColumn";
      // 
      // cmpt_AbsoluteAddressColumn
      // 
      resources.ApplyResources(this.cmpt_AbsoluteAddressColumn, "cmpt_AbsoluteAddressColumn");
      this.cmpt_AbsoluteAddressColumn.Name = "cmpt_AbsoluteAddressColumn";
      // 
      // cmpt_BindingColumn
      // 
      resources.ApplyResources(this.cmpt_BindingColumn, "cmpt_BindingColumn");
      this.cmpt_BindingColumn.Name = "cmpt_BindingColumn";
      // 
      // cmpt_ContractColumn
      // 
      resources.ApplyResources(this.cmpt_ContractColumn, "cmpt_ContractColumn");
      this.cmpt_ContractColumn.Name = "cmpt_ContractColumn";
      // 
      // EndpointCollectionEditorControl
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.ctrl_DataGridView);
      this.Controls.Add(this.ctrl_ToolStrip);
      this.Name = "EndpointCollectionEditorControl";
      this.ctrl_ToolStrip.ResumeLayout(false);
      this.ctrl_ToolStrip.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.ctrl_DataGridView)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();

    }
    #endregion

    #endregion

    #region CONTROLS
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.ToolStrip ctrl_ToolStrip;
    private System.Windows.Forms.ImageList cmpt_ToolStripImages;
    private System.Windows.Forms.ToolStripButton cmpt_ToolStripAddButton;
    private System.Windows.Forms.ToolStripButton cmpt_ToolStripRemoveButton;
    private System.Windows.Forms.ToolStripButton cmpt_ToolStripUpButton;
    private System.Windows.Forms.ToolStripButton cmpt_ToolStripDownButton;
    private System.Windows.Forms.ToolStripSeparator ctrl_ToolStripSeparator1;
    /// <summary>
    /// The grid runs with VirtualMode set to true in InitializeComponent, so its row count is set
    /// only in UpdateUI and its values pass only through the cell handlers.
    /// </summary>
    private System.Windows.Forms.DataGridView ctrl_DataGridView;
    private System.Windows.Forms.DataGridViewTextBoxColumn cmpt_NumberColumn;
    private System.Windows.Forms.DataGridViewTextBoxColumn cmpt_NameColumn;
    private System.Windows.Forms.DataGridViewTextBoxColumn cmpt_AbsoluteAddressColumn;
    private System.Windows.Forms.DataGridViewTextBoxColumn cmpt_BindingColumn;
    private System.Windows.Forms.DataGridViewTextBoxColumn cmpt_ContractColumn;
    private System.Windows.Forms.ToolStripSeparator ctrl_ToolStripSeparator2;
    private System.Windows.Forms.ToolStripButton cmpt_ToolStripAutoButton;
    #endregion
  }
}
