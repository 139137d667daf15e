/*
 * Shows the parameter descriptors of the current context in a grid and builds a
 * ViewParameterBinder for the row the user picks. Setting Context rebuilds the grid, one row per
 * descriptor with the descriptor kept in the row's Tag. Selecting a row runs SelectParameter,
 * which sets the hint path. BinderIcon then derives its image from that hint, the binder and the
 * selection. Setting Binder finds its descriptor, selects it and puts the binder's own hint in
 * place. OnLoad selects the matching row, and CreateBinder turns the current selection into a new
 * binder.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Reflection;
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.Tools.Parameters;
using Ralvatix.Tools.Binding;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.DataSources;
using System.ComponentModel;
using Ralvatix.Tools;

namespace Ralvatix.ObjectModel.Binding.Design
{
  [EditorSortIndex(8)]
  public class ViewParameterBinderEditorControl : UserControl, IObjectBinderEditor
  {
    /// <summary>
    /// Starts empty, not null, because BinderIcon reads its Length.
    /// </summary>
    private string m_hintPath = string.Empty;
    private ViewParameterBinder m_binder;
    private object m_context;
    private IParameterDescriptor m_selectedParameter;
    /// <summary>
    /// The icons are loaded once per control. BinderIcon makes a new bitmap from them on each read.
    /// </summary>
    private readonly System.Drawing.Icon m_errorIcon = LR.GetIcon("exclamation_small.ico");
    private readonly System.Drawing.Icon m_OKIcon = LR.GetIcon("Ok_small.ico");

    private IContainer components;
    private Label label1;
    private DataGridView m_parametersGrid;
    private DataGridViewTextBoxColumn m_colIndex;
    private DataGridViewTextBoxColumn m_colName;
    private DataGridViewTextBoxColumn m_colDescription;
    private DataGridViewTextBoxColumn DataType;

    public ViewParameterBinderEditorControl()
    {
      InitializeComponent();
    }

    public override string Text
    {
      get
      {
        return Strings.ParametersCollection;
      }
    }

    public Guid Id
    {
      get
      {
        // GetConfigurationElement stores this value as ControlId, so it must stay constant for
        // saved configuration to match this editor.
        return new Guid(0xCB2D1DCE, 0xD990, 0x4dec, 0xAE, 0x09, 0xDF, 0x89, 0x7B, 0xB3, 0xFE,
            0x1F);
      }
    }

    public string HintPath
    {
      get
      {
        return m_hintPath;
      }
      // Only this control assigns the hint. HintPathChanged is raised on every assignment, even
      // when the text is unchanged.
      private set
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
        // Null is accepted. Any other binder type makes the cast throw before OnBinderChanged
        // runs.
        m_binder = (ViewParameterBinder)value;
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
      get
      {
        // An empty hint means no icon. The error icon is shown only when a binder exists, nothing
        // is selected and its locator is not valid for the context. Every other case gets the OK
        // icon.
        if (m_hintPath.Length == 0)
          return null;
        if (m_binder != null && m_selectedParameter == null && !m_binder.Locator.CheckValid(m_context))
          return m_errorIcon.ToBitmap();
        return m_OKIcon.ToBitmap();
      }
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

    public DialogResult CreateBinder()
    {
      // With no selected row nothing is built and no message is shown, so the caller only sees
      // DialogResult.None.
      if (m_selectedParameter == null)
        return DialogResult.None;

      // The owner of the selected descriptor must be an IProjectItemBoundObject, or these casts
      // throw before any message box appears.
      PathType pathType = PresentationLocator.GetPreferredPathType((IProjectItemBoundObject)m_selectedParameter.Owner, m_context);
      if (!PresentationLocator.IsPathTypeSupported((IProjectItemBoundObject)m_selectedParameter.Owner, Context, pathType))
      {
        MessageBox.Show(Strings.InvalidPathType, HostConfiguration.Instance.Name,
          MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1,
          UIUtilities.CreateMessageBoxOptions(this));
        return DialogResult.None;
      }
      ViewParameterLocator locator;
      try
      {
        locator = ViewParameterLocator.Create(m_selectedParameter, m_context, pathType);
      }
      catch (Exception ex)
      {
        MessageBox.Show(ex.Message, HostConfiguration.Instance.Name,
          MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1,
          UIUtilities.CreateMessageBoxOptions(this));
        return DialogResult.None;
      }

      // Assigning the field skips OnBinderChanged, so the grid selection and hint stay as the user
      // left them.
      m_binder = new ViewParameterBinder(locator, new ExchangeStrategy());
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
      // There is no splitter in this control, so 0 is stored and LoadConfigurationElement ignores
      // the element.
      return new ObjectBindingControlConfigurationElement()
      {
        ControlId = ((IObjectBinderEditor)this).Id,
        MainSplitterDistance = 0
      };
    }

    public void LoadConfigurationElement(ConfigurationElementWithCachedProperties element)
    {
    }

    private void SelectParameter(IParameterDescriptor parameterDescriptor)
    {
      m_selectedParameter = parameterDescriptor;
      if (m_selectedParameter == null)
      {
        HintPath = string.Empty;
        return;
      }

      // An owner that is not an IPresentation gives an empty hint, which makes BinderIcon return
      // null.
      IPresentation pres = parameterDescriptor.Owner as IPresentation;
      if (pres == null)
      {
        HintPath = string.Empty;
        return;
      }
      // Here an unsupported path type becomes the hint text, while CreateBinder reports the same
      // case in a message box.
      PathType pathType = PresentationLocator.GetPreferredPathType(pres, m_context);
      if (!PresentationLocator.IsPathTypeSupported(pres, Context, pathType))
      {
        HintPath = Strings.InvalidPathType;
        return;
      }
      ViewParameterLocator locator;
      try
      {
        // Create is tried here only to build the hint. If it throws, its message is shown as the
        // hint instead.
        locator = ViewParameterLocator.Create(m_selectedParameter, m_context, pathType);
      }
      catch (Exception ex)
      {
        HintPath = ex.Message;
        return;
      }

      // The hint comes from the locator built for the selected descriptor in the current context.
      HintPath = locator.GetHintPathFromItem(m_selectedParameter, m_context);
    }

    private void OnHintPathChanged()
    {
      if (HintPathChanged != null)
        HintPathChanged(this, new PropertyChangedEventArgs("HintPath"));
    }

    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);
      // Without a binder no row is preselected, so the user starts with no choice.
      if (m_binder != null)
      {
        foreach (DataGridViewRow row in m_parametersGrid.Rows)
        {
          // Rows are matched by reference against the located descriptor. Selecting the row raises
          // SelectionChanged, which runs SelectParameter.
          if (row.Tag == m_binder.Locator.Find(m_context))
          {
            row.Selected = true;
            break;
          }
        }
      }

    }

    private void OnBinderChanged()
    {
      // A null binder clears the hint, and BinderIcon then returns null.
      if (m_binder == null)
      {
        HintPath = string.Empty;
        return;
      }

      // When Find returns null, the previous selection and its hint are left as they are. A result
      // that is not an IParameterDescriptor makes the cast throw.
      IParameterDescriptor paramDescriptor = (IParameterDescriptor)m_binder.Locator.Find(m_context);
      if (paramDescriptor != null)
        SelectParameter(paramDescriptor);

      // This runs after SelectParameter, so the binder's own hint overwrites the one the selection
      // produced.
      HintPath = m_binder.Locator.GetHintPath(m_context);
    }

    private void OnSelectedRowChanged(object sender, EventArgs e)
    {
      // MultiSelect is off, so at most one row is selected. No selection clears the choice.
      SelectParameter(m_parametersGrid.SelectedRows.Count > 0
        ? (IParameterDescriptor)m_parametersGrid.SelectedRows[0].Tag
        : null);
    }

    private void OnContextChanged(object context)
    {
      // A null context, or one that yields no descriptor provider, leaves the grid exactly as it
      // was.
      if (context == null)
        return;

      IDataSourcesAndParametersDescriptorsProvider descriptorsProvider =
        Locator.AdjustContext(typeof(IDataSourcesAndParametersDescriptorsProvider), context) as IDataSourcesAndParametersDescriptorsProvider;
      if (descriptorsProvider == null)
        return;

      // The rows are rebuilt from scratch on each context change. This method does not itself
      // reset the selected parameter or the hint.
      m_parametersGrid.Rows.Clear();
      // Row numbers shown in the grid start at 1.
      int index = 1;
      foreach (IParameterDescriptor paramDescriptor in descriptorsProvider.ParameterDescriptors)
      {
        DataGridViewRow row = new DataGridViewRow();
        row.CreateCells(m_parametersGrid, index++, paramDescriptor.Name, paramDescriptor.Prompt,
          paramDescriptor.DataType);
        // OnSelectedRowChanged and OnLoad read the descriptor back from Tag, and OnLoad compares
        // it by reference.
        row.Tag = paramDescriptor;
        m_parametersGrid.Rows.Add(row);
      }
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// The grid's SelectionChanged is the only event wired here, and it sends every row selection
    /// to OnSelectedRowChanged.
    /// </summary>
    private void InitializeComponent()
    {
      ComponentResourceManager resources = new ComponentResourceManager(typeof(ViewParameterBinderEditorControl));
      this.label1 = new Label();
      this.m_parametersGrid = new DataGridView();
      this.m_colIndex = new DataGridViewTextBoxColumn();
      this.m_colName = new DataGridViewTextBoxColumn();
      this.m_colDescription = new DataGridViewTextBoxColumn();
      this.DataType = new DataGridViewTextBoxColumn();
      ((ISupportInitialize)(this.m_parametersGrid)).BeginInit();
      this.SuspendLayout();
      //
      // label1
      //
      resources.ApplyResources(this.label1, "label1");
      this.label1.Name = "label1";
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
      this.m_parametersGrid.SelectionChanged += new EventHandler(this.OnSelectedRowChanged);
      //
      // m_colIndex
      //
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
      // ViewParameterBinderEditorControl
      //
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = AutoScaleMode.Font;
      this.Controls.Add(this.m_parametersGrid);
      this.Controls.Add(this.label1);
      this.Name = "ViewParameterBinderEditorControl";
      ((ISupportInitialize)(this.m_parametersGrid)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();
    }
  }
}
