/*
 * Lets the user bind an object to one of the data sources of the presentation reached from
 * Context, and can also pick value and label columns from the data source's schema. Setting
 * Context fills the grid. Selecting a row sets m_selectedDataSource and recomputes HintPath, and
 * each change raises HintPathChanged for the host. The checkbox fills both column combo boxes from
 * QuerySchema. CreateBinder turns the selection into a DataSourceBinder or a
 * DataSourceBinderExtendColumns held in m_binder. Assigning Binder works the other way: its
 * locator finds the descriptor to select, and OnLoad later selects the matching grid row and
 * restores the column choices. The splitter position is saved and restored through a configuration
 * element keyed by Id.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.Tools;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.DataSources;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.Binding.Design
{
    [EditorSortIndex(6)]
    public partial class DataSourceBinderEditorControl : UserControl, IObjectBinderEditor
    {
        #region fields

        /// <summary>
        /// Each control instance loads both icons once; BinderIcon turns them into a new Bitmap on
        /// every read.
        /// </summary>
        private readonly Icon m_errorIcon = Resources.LR.GetIcon("exclamation_small.ico");
        private readonly Icon m_OKIcon = Resources.LR.GetIcon("Ok_small.ico");
        /// <summary>
        /// Set by the Binder setter or by a successful CreateBinder, and read by OnLoad, BinderIcon
        /// and the Binder getter.
        /// </summary>
        private ObjectBinder m_binder;

        private object m_context;

        /// <summary>
        /// An empty hint path makes BinderIcon return null.
        /// </summary>
        private string m_hintPath = String.Empty;
        /// <summary>
        /// Set by every row selection, even one whose locator cannot be built, so CreateBinder
        /// checks the path type again itself.
        /// </summary>
        private DataSourceDescriptor m_selectedDataSource;

        #endregion

        #region ctor
        public DataSourceBinderEditorControl()
        {
            InitializeComponent();
        }

        #endregion

        #region properties

        public override string Text
        {
            get
            {
                return Resources.Strings.DataSourcesCollection;
            }
        }

        /// <summary>
        /// Fixed for this editor, and written as ControlId into the saved configuration element.
        /// </summary>
        public Guid Id
        {
            get
            {
                return new Guid("{F966DC9C-E920-4b1d-A5E1-C790641D128F}");
            }
        }

        public string HintPath
        {
            get { return m_hintPath; }
            // Every assignment raises HintPathChanged, even when the value has not changed.
            private set
            {
                m_hintPath = value;
                OnHintPathChanged();
            }
        }

        public Type ObjectBinderType { get; set; }

        public Type ValidLocatorContextType
        {
            get { return typeof(IPresentation); }
        }

        /// <summary>
        /// In column mode with a value column chosen, each read builds a new
        /// DataSourceBinderExtendColumns. It reuses the locator of m_binder and the current combo
        /// choices, and the label may be empty. Otherwise the stored binder is returned as is.
        /// </summary>
        public ObjectBinder Binder
        {
            get
            {
                if (m_binder != null && IsExtendColumnsInfo && !String.IsNullOrEmpty(ValueColumnName))
                {
                    string labelColumn = String.Empty;
                    if(!String.IsNullOrEmpty(LabelColumnName))
                        labelColumn = LabelColumnName;
                    DataSourceBinderExtendColumns dataSourceBinder = new DataSourceBinderExtendColumns(m_binder.Locator,
                                                                                                      new
                                                                                                          ExchangeStrategy(),
                                                                                                      labelColumn,
                                                                                                      ValueColumnName);
                    return dataSourceBinder;
                }
                return m_binder;
            }
            set
            {
                // The column setters act only if a binder and a data source already exist and the
                // combo boxes list the name. OnLoad applies the names again after it fills the
                // combo boxes.
                if(value is IDataSourceBinderExtendColumns)
                {
                    ValueColumnName = (value as IDataSourceBinderExtendColumns).ValueColumn;
                    LabelColumnName = (value as IDataSourceBinderExtendColumns).LabelColumn;
                }
                // A value that is not a DataSourceBinder throws InvalidCastException here; null
                // passes and leaves the hint path empty.
                m_binder = (DataSourceBinder) value;
                OnBinderChanged();
            }
        }

        /// <summary>
        /// True only when a data source is selected and the checkbox is ticked; both column getters
        /// depend on this.
        /// </summary>
        public bool IsExtendColumnsInfo
        {
            get
            {
                if (m_selectedDataSource != null && SelectColumnsCheckBox.Checked)
                {
                    return true;
                }
                return false;
            }
        }

        public string ValueColumnName
        {
            get
            {
                if (IsExtendColumnsInfo && m_valueColumnComboBox.SelectedItem != null)
                {
                    return (string) m_valueColumnComboBox.SelectedItem;
                }
                return String.Empty;
            }
            // A name that is empty or not in the combo box is ignored, and the previous choice
            // stays.
            set
            {
                if(m_binder != null && m_selectedDataSource != null && !String.IsNullOrEmpty(value))
                {
                    if (m_valueColumnComboBox.Items.Count > 0 && m_valueColumnComboBox.Items.Contains(value))
                    {
                        m_valueColumnComboBox.SelectedItem = value;
                    }
                }
            }
        }

        public string LabelColumnName
        {
            get
            {
                if (IsExtendColumnsInfo && m_labelColumnComboBox.SelectedItem != null)
                {
                    return (string) m_labelColumnComboBox.SelectedItem;
                }
                return String.Empty;
            }
            set
            {
                if (m_binder != null && m_selectedDataSource != null && !String.IsNullOrEmpty(value))
                {
                    if (m_labelColumnComboBox.Items.Count > 0 && m_labelColumnComboBox.Items.Contains(value))
                    {
                        m_labelColumnComboBox.SelectedItem = value;
                    }
                }
            }
        }

        /// <summary>
        /// Storing the context immediately rebuilds the grid for the new presentation.
        /// </summary>
        public object Context
        {
            get { return m_context; }
            set
            {
                m_context = value;
                OnContextChanged(m_context);
            }
        }

        public Bitmap BinderIcon
        {
            get
            {

                if (m_hintPath.Length == 0)
                    return null;

                // The error icon appears only when a binder exists, no data source is selected,
                // and the binder's locator reports that it is not valid for the current context.
                // Any other non-empty hint shows the OK icon.
                if (m_binder != null && m_selectedDataSource == null && !m_binder.Locator.CheckValid(m_context))
                {
                    return m_errorIcon.ToBitmap();
                }

                return m_OKIcon.ToBitmap();
            }
        }

        public bool IsReadOnly { get; set; }

        public Control Control
        {
            get { return this; }
        }

        #endregion

        #region IObjectBinderEditor members

        /// <summary>
        /// Returns OK only after m_binder has been replaced. Every failure path shows a message box
        /// and returns None, leaving the previous binder in place.
        /// </summary>
        public DialogResult CreateBinder()
        {
            if (m_selectedDataSource == null)
                return DialogResult.None;

            // The owner is cast to IProjectItemBoundObject, so an owner of any other type throws
            // here.
            PathType pathType = PresentationLocator.GetPreferredPathType((IProjectItemBoundObject)m_selectedDataSource.Owner, m_context);
            if (!PresentationLocator.IsPathTypeSupported((IProjectItemBoundObject)m_selectedDataSource.Owner, Context, pathType))
            {
                MessageBox.Show(Resources.Strings.InvalidPathType, HostConfiguration.Instance.Name,
                    MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1,
                    UIUtilities.CreateMessageBoxOptions(this));
                return DialogResult.None;
            }

            DataSourceDescriptorLocator locator;
            try
            {
                // Any exception from creating the locator becomes a message box instead of
                // escaping to the host.
                locator = DataSourceDescriptorLocator.Create(m_selectedDataSource,
                    m_context, pathType);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, HostConfiguration.Instance.Name,
                    MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1,
                    UIUtilities.CreateMessageBoxOptions(this));
                return DialogResult.None;
            }

            if (IsExtendColumnsInfo)
            {
                // Unlike the Binder getter, creating a binder here needs both the value and the
                // label column.
                if (!String.IsNullOrEmpty(ValueColumnName) && !String.IsNullOrEmpty(LabelColumnName))
                {
                    m_binder = new DataSourceBinderExtendColumns(locator, new ExchangeStrategy(), LabelColumnName, ValueColumnName);
                }
                else
                {
                    MessageBox.Show(Resources.Strings.InvalidSelectedColumns, HostConfiguration.Instance.Name,
                    MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1,
                    UIUtilities.CreateMessageBoxOptions(this));
                    return DialogResult.None;

                }
            }
            else
            {
                m_binder = new DataSourceBinder(locator, new ExchangeStrategy());
            }
            return DialogResult.OK;
        }

        public void Initialize()
        {
        }

        public event PropertyChangedEventHandler HintPathChanged;

        public void SaveState()
        {
        }

        /// <summary>
        /// Only the splitter distance is stored, together with Id so the element can be matched to
        /// this editor.
        /// </summary>
        public ConfigurationElementWithCachedProperties GetConfigurationElement()
        {
            return new ObjectBindingControlConfigurationElement{
                ControlId = Id,
                MainSplitterDistance = m_splitContainer.SplitterDistance
            };
        }

        /// <summary>
        /// Elements of any other type are ignored, and the splitter keeps its current position.
        /// </summary>
        public void LoadConfigurationElement(ConfigurationElementWithCachedProperties element)
        {
            if (element != null && element is ObjectBindingControlConfigurationElement)
            {
                var simpleControlElement = (ObjectBindingControlConfigurationElement)element;
                    m_splitContainer.SplitterDistance = simpleControlElement.MainSplitterDistance;
            }
        }
        #endregion

        #region internal methods

        /// <summary>
        /// Each exit path sets HintPath, so HintPathChanged is raised for every selection. The hint
        /// is empty or holds an error text when the locator cannot be made.
        /// </summary>
        private void SelectDataSource(DataSourceDescriptor dataSource)
        {
            m_selectedDataSource = dataSource;
            
            if (m_selectedDataSource == null)
            {
                HintPath = String.Empty;
                return;
            }

            // A data source whose owner is not an IPresentation gets an empty hint path, and
            // BinderIcon then returns null.
            IPresentation chart = dataSource.Owner as IPresentation;
            if (chart == null)
            {
                HintPath = String.Empty;
                return;
            }

            PathType pathType = PresentationLocator.GetPreferredPathType(chart, m_context);
            if (!PresentationLocator.IsPathTypeSupported(chart, Context, pathType))
            {
                HintPath = Resources.Strings.InvalidPathType;
                return;
            }

            // A locator is built only to test the selection and produce the hint; it is not kept.
            DataSourceDescriptorLocator locator;
            try
            {
                locator = DataSourceDescriptorLocator.Create(m_selectedDataSource, m_context, pathType);
            }
            catch (Exception ex)
            {
                HintPath = ex.Message;
                return;
            }
            // The combo boxes are refreshed before the hint is published, so they already match
            // the new data source when HintPathChanged fires.
            UpdateColumnsControls();
            HintPath = locator.GetHintPathFromItem(m_selectedDataSource,m_context);
        }

        private void UpdateColumnsControls()
        {
            if (SelectColumnsCheckBox.Checked && m_selectedDataSource != null)
            {
                // When the schema is null, the combo boxes keep their previous items and enabled
                // state.
                DataTable schema = m_selectedDataSource.QuerySchema();
                if (schema != null)
                {
                    // Clearing the items also drops any chosen column, so column names must be set
                    // again after each refresh.
                    m_valueColumnComboBox.Items.Clear();
                    m_labelColumnComboBox.Items.Clear();
                    foreach (DataColumn column in schema.Columns)
                    {
                        m_labelColumnComboBox.Items.Add(column.ColumnName);
                        m_valueColumnComboBox.Items.Add(column.ColumnName);
                    }
                    // When either list comes out empty, a message is shown and the method returns
                    // before the combo boxes are enabled.
                    if (m_valueColumnComboBox.Items.Count == 0 || m_labelColumnComboBox.Items.Count == 0)
                    {
                        if (m_valueColumnComboBox.Items.Count == 0)
                        {
                            MessageBox.Show(Resources.Strings.NotFoundColumnsWithThisDataType, HostConfiguration.Instance.Name,
                            MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1,
                            UIUtilities.CreateMessageBoxOptions(this));
                            return;
                        }
                        if (m_labelColumnComboBox.Items.Count == 0)
                        {
                            MessageBox.Show(Resources.Strings.NotFoundColumnsForLabel, HostConfiguration.Instance.Name,
                            MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1,
                            UIUtilities.CreateMessageBoxOptions(this));
                            return;
                        }
                    }
                    m_valueColumnComboBox.Enabled = true;
                    m_labelColumnComboBox.Enabled = true;
                }
            }
        }
        #endregion

        #region event handlers

        private void OnHintPathChanged()
        {
            if (HintPathChanged != null)
                HintPathChanged(this, new PropertyChangedEventArgs("HintPath"));
        }

        /// <summary>
        /// Each load starts with column mode off, and turns it on only for a binder that implements
        /// IDataSourceBinderExtendColumns.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            SelectColumnsCheckBox.Checked = false;
            m_valueColumnComboBox.Enabled = SelectColumnsCheckBox.Checked;
            m_labelColumnComboBox.Enabled = SelectColumnsCheckBox.Checked;

            if (m_binder != null)
            {
                foreach (DataGridViewRow row in m_dataSourcesGrid.Rows)
                {
                    // Tags are compared by reference with the descriptor the locator finds.
                    // Selecting the row raises SelectionChanged, which runs SelectDataSource
                    // through OnSelectedRowChanged.
                    if (row.Tag == m_binder.Locator.Find(m_context))
                    {
                        row.Selected = true;
                        break;
                    }
                }
                if (m_binder is IDataSourceBinderExtendColumns)
                {
                    IDataSourceBinderExtendColumns extendBinder = (m_binder as IDataSourceBinderExtendColumns);
                    // Ticking the box fills the combo boxes through CheckedChanged; the column
                    // names can then be applied because they are now listed.
                    SelectColumnsCheckBox.Checked = true;
                    UpdateColumnsControls();
                    ValueColumnName = extendBinder.ValueColumn;
                    LabelColumnName = extendBinder.LabelColumn;
                }
            }
        }

        private void SelectColumnsCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            CheckBox changedBox = (CheckBox)sender;
            if(changedBox != null)
            {
                m_valueColumnComboBox.Enabled = changedBox.Checked;
                m_labelColumnComboBox.Enabled = changedBox.Checked;
                // Unticking always empties both lists, so ValueColumnName and LabelColumnName read
                // as empty afterwards.
                if (changedBox.Checked && m_selectedDataSource != null)
                {
                    UpdateColumnsControls();
                }
                else
                {
                    m_valueColumnComboBox.Items.Clear();
                    m_labelColumnComboBox.Items.Clear();
                }
            }
        }

        /// <summary>
        /// A binder whose locator finds nothing leaves the previous data source selected.
        /// </summary>
        private void OnBinderChanged()
        {
            if (m_binder == null)
            {
                HintPath = String.Empty;
                return;
            }

            DataSourceDescriptor foundDataSource = (DataSourceDescriptor) m_binder.Locator.Find(m_context);
            if (foundDataSource != null)
            {
                SelectDataSource(foundDataSource);

            }
            // The locator's own hint replaces the one SelectDataSource set, so HintPathChanged can
            // be raised twice for one assignment.
            HintPath = m_binder.Locator.GetHintPath(m_context);
        }

        /// <summary>
        /// The row Tag holds the DataSourceDescriptor stored by OnContextChanged.
        /// </summary>
        private void OnSelectedRowChanged(object sender, EventArgs e)
        {
            // An empty selection, for example while the rows are being cleared, keeps the current
            // data source.
            if (m_dataSourcesGrid.SelectedRows.Count == 0)
                return;

            DataSourceDescriptor dataSource = (DataSourceDescriptor)m_dataSourcesGrid.SelectedRows[0].Tag;
            SelectDataSource(dataSource);
        }

        private void OnContextChanged(object context)
        {
            if(context == null)
                return;

            // A context that does not lead to an IPresentation leaves the grid as it is.
            IPresentation chart = (IPresentation)Locator.AdjustContext(typeof(IPresentation), context);
            if (chart == null)
                return;

            m_dataSourcesGrid.Rows.Clear();

            // Rows are numbered from 1 in the order of DataSourceDescriptors, so three sources
            // show 1, 2 and 3. The cell values follow the column order: index, name, description.
            int index = 1;
            foreach(DataSourceDescriptor dataSource in ((IDataSourcesAndParametersDescriptorsProvider)chart).DataSourceDescriptors)
            {
                DataGridViewRow row = new DataGridViewRow();
                row.CreateCells(m_dataSourcesGrid, index++, dataSource.Name, dataSource.Description);
                row.Tag = dataSource;
                m_dataSourcesGrid.Rows.Add(row);
            }

            // Refreshes the column lists for the current data source, which may have been selected
            // under the previous context.
            UpdateColumnsControls();
        }

        #endregion

    }
}
