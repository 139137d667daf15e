/*
 * A Windows Forms editor that builds a sequence parameter binder from a format string, checking
 * every parameter name the string uses against the parameter descriptors reachable from the
 * editing context. Setting Context picks the presentation and fills the grid, setting Binder loads
 * its format into the text box, and each format edit reruns UpdateControlState. UpdateControlState
 * reports the result through BinderIcon and HintPath, and setting HintPath raises HintPathChanged.
 * CreateBinder repeats the checks before it builds a new binder. The splitter position is saved
 * and restored through a configuration element, and parameter names can be dragged from the grid
 * into the format box.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Ralvatix.Tools.Parameters;
using System.Windows.Forms;
using System.Reflection;
using Ralvatix.Tools.Binding;
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.Tools.Parameters.Binding;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.DataSources;
using System.ComponentModel;
using Ralvatix.Tools;

namespace Ralvatix.ObjectModel.Binding.Design
{
  [EditorSortIndex(9)]
  internal sealed class SequenceParameterBinderEditorControl : UserControl, IObjectBinderEditor
  {
    private string m_hintPath;
    private SequenceParameterBinder m_binder;
    private object m_context;
    /// <summary>
    /// Set only in OnContextChanged, so it stays null until a context yields a descriptors
    /// provider; while null, UpdateControlState skips its empty-parameter check.
    /// </summary>
    private IPresentation m_presentation;

    private IContainer components;
    private Label label1;
    private DataGridView m_parametersGrid;
    private Label label2;
    private TextBox m_tbFormatString;
    private SplitContainer splitContainer1;
    private DataGridViewTextBoxColumn m_colIndex;
    private DataGridViewTextBoxColumn m_colName;
    private DataGridViewTextBoxColumn m_colDescription;
    private DataGridViewTextBoxColumn DataType;

    public SequenceParameterBinderEditorControl()
    {
      InitializeComponent();
    }

    public override string Text
    {
      get
      {
        return Strings.SequenceParameter;
      }
    }

    public Guid Id
    {
      get
      {
        return new Guid(0x44404323, 0xA63D, 0x4fa5, 0xB3, 0x6F, 0xAA, 0x72, 0x7D, 0x64,
            0xDF, 0xC8);
      }
    }

    public string HintPath
    {
      get
      {
        return m_hintPath;
      }
      set
      {
        m_hintPath = value;
        OnHintPathChanged();
      }
    }

    public Type ObjectBinderType
    {
      get;
      set;
    }

    public Type ValidLocatorContextType
    {
      get
      {
        return typeof(IDataSourcesAndParametersDescriptorsProvider);
      }
    }

    public ObjectBinder Binder
    {
      get
      {
        return m_binder;
      }
      set
      {
        // Assigning a binder of another type throws InvalidCastException; null is kept, and
        // OnBinderChanged then leaves the text box as it was.
        m_binder = (SequenceParameterBinder)value;
        OnBinderChanged();
      }
    }

    public object Context
    {
      get
      {
        return m_context;
      }
      set
      {
        m_context = value;
        OnContextChanged(m_context);
      }
    }

    public System.Drawing.Bitmap BinderIcon
    {
      get;
      private set;
    }

    public bool IsReadOnly
    {
      get;
      set;
    }

    public Control Control
    {
      get { return this; }
    }

    /// <summary>
    /// Returns None without a message box when the format is empty or names a missing parameter;
    /// UpdateControlState already reports those two cases through HintPath and BinderIcon.
    /// </summary>
    public DialogResult CreateBinder()
    {
      string parameterErrors;

      if (string.IsNullOrEmpty(m_tbFormatString.Text) || !TryGetParameters(GetParameterDescriptors(), out parameterErrors))
        return DialogResult.None;

      PathType pathType = PresentationLocator.GetPreferredPathType(m_presentation, m_context);
      // Path-type and locator failures are shown in a message box, since the dialog result alone
      // carries no reason.
      if (!PresentationLocator.IsPathTypeSupported(m_presentation, Context, pathType))
      {
        MessageBox.Show(Strings.InvalidPathType, HostConfiguration.Instance.Name,
          MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1,
          UIUtilities.CreateMessageBoxOptions(this));
        return DialogResult.None;
      }
      SequenceParameterLocator locator;
      try
      {
        locator = new SequenceParameterLocator(m_presentation, m_context, pathType);
      }
      catch (Exception ex)
      {
        MessageBox.Show(ex.Message, HostConfiguration.Instance.Name,
          MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1,
          UIUtilities.CreateMessageBoxOptions(this));
        return DialogResult.None;
      }

      // Writes the field directly instead of going through the Binder setter, so the text box and
      // hint are not refreshed; the caller reads the new binder through Binder.
      m_binder = new SequenceParameterBinder(locator, new ExchangeStrategy(), m_tbFormatString.Text);
      return DialogResult.OK;
    }

    public void Initialize()
    {
    }

    public event PropertyChangedEventHandler HintPathChanged;

    public void SaveState()
    {
    }

    public ConfigurationElementWithCachedProperties GetConfigurationElement()
    {
      return new ObjectBindingControlConfigurationElement()
      {
        ControlId = ((IObjectBinderEditor)this).Id,
        MainSplitterDistance = splitContainer1.SplitterDistance
      };
    }

    public void LoadConfigurationElement(ConfigurationElementWithCachedProperties element)
    {
      // The type test already rejects null, so only an ObjectBindingControlConfigurationElement
      // moves the splitter.
      if (element != null && element is ObjectBindingControlConfigurationElement)
      {
        ObjectBindingControlConfigurationElement config = (ObjectBindingControlConfigurationElement)element;
        splitContainer1.SplitterDistance = config.MainSplitterDistance;
      }
    }

    private void OnHintPathChanged()
    {
      if (HintPathChanged != null)
        HintPathChanged(this, new PropertyChangedEventArgs("HintPath"));
    }

    private void SetFormatString(string format)
    {
      // The handler is detached so that a format set from code does not revalidate mid-update;
      // every caller runs UpdateControlState itself right after this. Null becomes an empty
      // string.
      m_tbFormatString.TextChanged -= OnFormatChanged;
      m_tbFormatString.Text = format ?? string.Empty;
      m_tbFormatString.TextChanged += OnFormatChanged;
    }

    private void UpdateControlState()
    {
      // Checks run in order, and the first failure sets the warning icon and hint and returns: no
      // parameters, then empty format, then unknown names, then locator errors.
      if ((m_presentation != null) && (m_presentation.ParameterDescriptors.Count < 1))
      {
        BinderIcon = LR.GetIcon("exclamation_small.ico").ToBitmap();
        HintPath = string.Format(Strings.NoParametersInPresentation, m_presentation.FullName);
        return;
      }

      if (string.IsNullOrEmpty(m_tbFormatString.Text))
      {
        BinderIcon = LR.GetIcon("exclamation_small.ico").ToBitmap();
        HintPath = Strings.FormatStringEmpty;
        return;
      }

      IParameterDescriptorsCollection paramDescriptors = GetParameterDescriptors();
      string parameterErrors;
      if (!TryGetParameters(paramDescriptors, out parameterErrors))
      {
        BinderIcon = LR.GetIcon("exclamation_small.ico").ToBitmap();
        HintPath = string.Format(Strings.ParameterWithNamesNotFound, parameterErrors);
        return;
      }

      try
      {
        PathType pathType = PresentationLocator.GetPreferredPathType(m_presentation, m_context);
        // The success icon is set before the locator is built; if the constructor or GetHintPath
        // throws, the catch replaces both icon and hint.
        BinderIcon = LR.GetIcon("Ok_small.ico").ToBitmap();
        HintPath = new SequenceParameterLocator(m_presentation, m_context, pathType).GetHintPath(m_context);
      }
      catch (Exception ex)
      {
        BinderIcon = LR.GetIcon("exclamation_small.ico").ToBitmap();
        HintPath = ex.Message;
      }
    }

    /// <summary>
    /// Collects every name from the format that the collection's indexer cannot resolve (returns
    /// null). Example: names A, B, C with only B defined give errors "A, C" and false; a format
    /// with no names gives "" and true.
    /// </summary>
    private bool TryGetParameters(INamedItemCollection parameters, out string errors)
    {
      StringBuilder errorParameters = new StringBuilder();
      foreach (string name in SequenceParameterBinder.GetParameterNames(m_tbFormatString.Text))
      {
        if (parameters[name] == null)
        {
          if (errorParameters.Length > 0)
            errorParameters.Append(", ");
          errorParameters.Append(name);
        }
      }

      errors = errorParameters.ToString();
      return (errorParameters.Length < 1);
    }

    private IParameterDescriptorsCollection GetParameterDescriptors()
    {
      IDataSourcesAndParametersDescriptorsProvider descriptorsProvider =
        Locator.AdjustContext(typeof(IDataSourcesAndParametersDescriptorsProvider), m_context) as IDataSourcesAndParametersDescriptorsProvider;
      // Without a provider the collection is empty, so any name in the format is reported as
      // missing.
      if (descriptorsProvider == null)
        return new ParameterDescriptorsCollection(new List<IParameterDescriptor>(0));
      return descriptorsProvider.ParameterDescriptors;
    }

    private void OnBinderChanged()
    {
      if (m_binder != null)
        SetFormatString(m_binder.Format);
      UpdateControlState();
    }

    private void OnContextChanged(object context)
    {
      if (context == null)
        return;

      IDataSourcesAndParametersDescriptorsProvider descriptorsProvider =
        Locator.AdjustContext(typeof(IDataSourcesAndParametersDescriptorsProvider), context) as IDataSourcesAndParametersDescriptorsProvider;
      if (descriptorsProvider == null)
        return;

      // The presentation is taken from the owner of the first descriptor; with no descriptors it
      // falls back to adjusting the context to IPresentation directly.
      m_presentation = (descriptorsProvider.ParameterDescriptors.Count > 0)
        ? (IPresentation)descriptorsProvider.ParameterDescriptors[0].Owner
        : (IPresentation)Locator.AdjustContext(typeof(IPresentation), context);

      // Rows are rebuilt on every context change; the first column is a zero-based position and
      // each row's Tag keeps its descriptor.
      m_parametersGrid.Rows.Clear();
      int index = 0;
      foreach (IParameterDescriptor paramDescriptor in descriptorsProvider.ParameterDescriptors)
      {
        DataGridViewRow row = new DataGridViewRow();
        row.CreateCells(m_parametersGrid, index++, paramDescriptor.Name, paramDescriptor.Prompt,
          paramDescriptor.DataType);
        row.Tag = paramDescriptor;
        m_parametersGrid.Rows.Add(row);
      }
      // Reapplies the binder's format, or clears it, so the box matches the new context before
      // validation runs.
      SetFormatString(m_binder != null ? m_binder.Format : string.Empty);
      UpdateControlState();
    }

    private void OnFormatChanged(object sender, EventArgs e)
    {
      UpdateControlState();
    }

    private void m_parametersGrid_CellMouseMove(object sender, DataGridViewCellMouseEventArgs e)
    {
      // Only the name column (index 1) starts a drag; row or column -1 is a header. Any mouse move
      // with the left button held over a name cell starts a new drag.
      if ((e.Button == MouseButtons.Left) && (e.RowIndex != -1) && (e.ColumnIndex != -1) &&
        e.ColumnIndex == 1)
      {
        DataObject data = new DataObject();
        // The cell's formatted text is the dragged payload, which the format box's DragEnter
        // accepts as text.
        data.SetData(m_parametersGrid.Rows[e.RowIndex].Cells[1].FormattedValue);
        DoDragDrop(data, DragDropEffects.Copy | DragDropEffects.Move);
      }
    }

    private void m_tbFormatString_DragEnter(object sender, DragEventArgs e)
    {
      if (e.Data.GetDataPresent(DataFormats.Text))
      {
        e.Effect = DragDropEffects.Copy | DragDropEffects.Move;
      }
      else
      {
        e.Effect = DragDropEffects.None;
      }
    }

    private void m_tbFormatString_DragDrop(object sender, DragEventArgs e)
    {
      int pointerPosition = m_tbFormatString.GetCharIndexFromPosition(m_tbFormatString.PointToClient(new System.Drawing.Point(e.X, e.Y)));
      // A dropped name is wrapped in '#', so dropping Count yields "#Count#".
      string varName = string.Format("{0}{1}{0}", '#', e.Data.GetData(DataFormats.Text));
      // GetCharIndexFromPosition gives the nearest character, so a drop past the end reports the
      // last index. Example: text "abc" dropped right of 'c' gives 2, and 2 + 1 == 3, so the name
      // is appended as "abc#X#" instead of inserted before 'c'. Either branch sets Text, which
      // fires TextChanged and revalidates.
      if (m_tbFormatString.Text.Length > 0 && pointerPosition + 1 == m_tbFormatString.Text.Length)
      {
        m_tbFormatString.Text += varName;
      }
      else
      {
        m_tbFormatString.Text = m_tbFormatString.Text.Insert(pointerPosition, varName);
      }
    }

    protected override void Dispose(bool disposing)
    {
      // Releases the designer's components container only on explicit disposal; the child controls
      // are disposed by the base class.
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Designer layout: the format box and its label sit in the top split panel and the grid in the
    /// bottom one; every grid column is read-only and users cannot add or delete rows, so the grid
    /// only lists descriptors and serves as a drag source.
    /// </summary>
    private void InitializeComponent()
    {
      ComponentResourceManager resources = new ComponentResourceManager(typeof(SequenceParameterBinderEditorControl));
      this.splitContainer1 = new SplitContainer();
      this.m_tbFormatString = new TextBox();
      this.label2 = new Label();
      this.m_parametersGrid = new DataGridView();
      this.m_colIndex = new DataGridViewTextBoxColumn();
      this.m_colName = new DataGridViewTextBoxColumn();
      this.m_colDescription = new DataGridViewTextBoxColumn();
      this.DataType = new DataGridViewTextBoxColumn();
      this.label1 = new Label();
      this.splitContainer1.Panel1.SuspendLayout();
      this.splitContainer1.Panel2.SuspendLayout();
      this.splitContainer1.SuspendLayout();
      ((ISupportInitialize)(this.m_parametersGrid)).BeginInit();
      this.SuspendLayout();
      //
      // splitContainer1
      //
      resources.ApplyResources(this.splitContainer1, "splitContainer1");
      this.splitContainer1.Name = "splitContainer1";
      this.splitContainer1.Panel1.Controls.Add(this.m_tbFormatString);
      this.splitContainer1.Panel1.Controls.Add(this.label2);
      this.splitContainer1.Panel2.Controls.Add(this.m_parametersGrid);
      this.splitContainer1.Panel2.Controls.Add(this.label1);
      //
      // m_tbFormatString
      //
      this.m_tbFormatString.AllowDrop = true;
      resources.ApplyResources(this.m_tbFormatString, "m_tbFormatString");
      this.m_tbFormatString.Name = "m_tbFormatString";
      this.m_tbFormatString.DragDrop += new DragEventHandler(this.m_tbFormatString_DragDrop);
      this.m_tbFormatString.DragEnter += new DragEventHandler(this.m_tbFormatString_DragEnter);
      this.m_tbFormatString.TextChanged += new EventHandler(this.OnFormatChanged);
      //
      // label2
      //
      resources.ApplyResources(this.label2, "label2");
      this.label2.Name = "label2";
      //
      // m_parametersGrid
      //
      this.m_parametersGrid.AllowUserToAddRows = false;
      this.m_parametersGrid.AllowUserToDeleteRows = false;
      this.m_parametersGrid.BackgroundColor = System.Drawing.SystemColors.Window;
      this.m_parametersGrid.BorderStyle = BorderStyle.Fixed3D;
      this.m_parametersGrid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
      this.m_parametersGrid.Columns.AddRange(new DataGridViewColumn[] {
        this.m_colIndex,
        this.m_colName,
        this.m_colDescription,
        this.DataType});
      resources.ApplyResources(this.m_parametersGrid, "m_parametersGrid");
      this.m_parametersGrid.MultiSelect = false;
      this.m_parametersGrid.Name = "m_parametersGrid";
      this.m_parametersGrid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
      this.m_parametersGrid.ShowEditingIcon = false;
      this.m_parametersGrid.CellMouseMove += new DataGridViewCellMouseEventHandler(this.m_parametersGrid_CellMouseMove);
      //
      // m_colIndex
      //
      this.m_colIndex.Frozen = true;
      resources.ApplyResources(this.m_colIndex, "m_colIndex");
      this.m_colIndex.Name = "m_colIndex";
      this.m_colIndex.ReadOnly = true;
      //
      // m_colName
      //
      resources.ApplyResources(this.m_colName, "m_colName");
      this.m_colName.Name = "m_colName";
      this.m_colName.ReadOnly = true;
      //
      // m_colDescription
      //
      this.m_colDescription.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
      resources.ApplyResources(this.m_colDescription, "m_colDescription");
      this.m_colDescription.Name = "m_colDescription";
      this.m_colDescription.ReadOnly = true;
      //
      // DataType
      //
      resources.ApplyResources(this.DataType, "DataType");
      this.DataType.Name = "DataType";
      this.DataType.ReadOnly = true;
      //
      // label1
      //
      resources.ApplyResources(this.label1, "label1");
      this.label1.Name = "label1";
      //
      // SequenceParameterBinderEditorControl
      //
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = AutoScaleMode.Font;
      this.Controls.Add(this.splitContainer1);
      this.Name = "SequenceParameterBinderEditorControl";
      this.splitContainer1.Panel1.ResumeLayout(false);
      this.splitContainer1.Panel1.PerformLayout();
      this.splitContainer1.Panel2.ResumeLayout(false);
      this.splitContainer1.Panel2.PerformLayout();
      this.splitContainer1.ResumeLayout(false);
      ((ISupportInitialize)(this.m_parametersGrid)).EndInit();
      this.ResumeLayout(false);
    }
  }
}
