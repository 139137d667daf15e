/*
 * A user control for editing a trend's binding to a data source of the presentation held in
 * Context. The user picks a descriptor from the top list, maps three trend rows (Time, Quality,
 * Value) to columns of that descriptor's schema, and maps four query inputs to presentation
 * parameters. OnLoad builds the grids and a per-source column map. Each selection change rebuilds
 * the locator, the column choices and the hint path. Cell edits update the map, and OnLeave copies
 * the current choices into BindingToSource. Binding and Context must be assigned before the
 * control loads, because OnLoad reads both.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Data;
using System.Windows.Forms;

using Ralvatix.Tools;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.DataSources;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Parameters;

using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.HistoricalService.Resources;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces.TrendBinding;
using Ralvatix.ObjectModel.PresentationManaging;


namespace Ralvatix.ObjectModel.HistoricalService.Design
{
    public partial class BindingToDataSourceEditor : UserControl, ITrendSourceBindingEditor
    {
        /// <summary>
        /// Fixed identity of this editor, returned by Id and written into the configuration element
        /// as ControlId.
        /// </summary>
        private static readonly Guid v_BindingId = new Guid("{2607C843-3E19-40FD-9922-F7B669612A77}");

        private string m_bindingPath;
        /// <summary>
        /// For each descriptor name, holds three column names indexed like the rows of
        /// m_columnsBinding: 0 Time, 1 Quality, 2 Value. It keeps the user's picks while they
        /// switch between sources. Only the entry of the source bound at load time starts with
        /// saved names; the others start as three nulls.
        /// </summary>
        private Dictionary<string, string[]> m_bindingToColumn;

        #region ITrendSourceBindingEditor members

        public BindingToDataSourceEditor()
        {
            InitializeComponent();
        }

        public Guid Id
        {
            get { return v_BindingId; }
        }
      
        public string Title
        {
            get { return Strings.BindingToDataSourceTitle; }
        }
        public ITrendSourceBinding Binding 
        {
            get { return BindingToSource; }
            set 
            {
                // Any value that is not a BindingToDataSource, null included, is replaced by a new
                // empty binding, so BindingToSource is never null after a set.
                BindingToSource = value as BindingToDataSource ?? (new BindingToDataSource());
            }
        }
        public object Context { get; set; }
        
        public string BindingHintPathDescription 
        {
            get { return m_bindingPath; }
            // Every assignment raises HintPathDescriptionChanged, even when the text is unchanged.
            private set
            {
                m_bindingPath = value;
                OnHintPathChanged();
            }
        }
        
        public string HelpTopicId { get { return "DataSourcesUsingMnemo"; } }

        public bool IsBinding { get; private set; }


        public bool IsValidContext
        {
            get
            {
                IPresentation presentation = Context as IPresentation;
                return presentation != null && presentation.DataSourceDescriptors.Count > 0;
            }
        }
        
        public event EventHandler HintPathDescriptionChanged;

        public void SaveState()
        {
        }

        /// <summary>
        /// Returns a new element carrying only this editor's Id and a splitter distance of 0;
        /// LoadConfigurationElement ignores whatever it receives.
        /// </summary>
        public ConfigurationElementWithCachedProperties GetConfigurationElement()
        {
            ObjectBindingControlConfigurationElement element = new ObjectBindingControlConfigurationElement();
            element.ControlId = v_BindingId;
            element.MainSplitterDistance = 0;
            return element;
        }
            
        public void LoadConfigurationElement(ConfigurationElementWithCachedProperties element)
        {
        }

        #endregion 

        #region private members

        private BindingToDataSource BindingToSource { get; set; }

        #endregion 
        #region overrided members

        /// <summary>
        /// Writes the current selection back into BindingToSource when focus leaves the control.
        /// Null cells become empty strings. The fixed row indexes 0 to 3 (StartTime, EndTime,
        /// Count, IncludeBounds) rely on the row order that OnLoad creates.
        /// </summary>
        protected override void OnLeave(EventArgs e)
        {
            base.OnLeave(e);
            var dds = (DataSourceDescriptor) m_bindingSource.Current;
            if (dds == null)
            {
                return;
            }

            string[] str = m_bindingToColumn[dds.Name];
            BindingToSource.TimeStampColumn = (str[0] != null) ? (str[0]) : string.Empty;
            BindingToSource.QualityColumn = (str[1] != null) ? (str[1]) : string.Empty;
            BindingToSource.ValueColumn = (str[2] != null) ? (str[2]) : string.Empty;

            BindingToSource.StartTimeParameter = ((m_propertiesBinding.Rows[0].Cells[1].Value) != null)
                ? ((string)m_propertiesBinding.Rows[0].Cells[1].Value)
                : (string.Empty);
            BindingToSource.EndTimeParameter = (m_propertiesBinding.Rows[1].Cells[1].Value != null)
                ? (string)m_propertiesBinding.Rows[1].Cells[1].Value
                : (string.Empty);
            BindingToSource.CountParameter = (m_propertiesBinding.Rows[2].Cells[1].Value != null)
               ? (string)m_propertiesBinding.Rows[2].Cells[1].Value
               : (string.Empty);
            BindingToSource.IncludeBoundsParameter = (m_propertiesBinding.Rows[3].Cells[1].Value != null)
               ? (string)m_propertiesBinding.Rows[3].Cells[1].Value
               : (string.Empty);

            // The DateTime flags are recomputed only for a chosen parameter; when the name is
            // empty, the flag keeps its previous value.
            if (BindingToSource.StartTimeParameter.Length > 0)
            {
                BindingToSource.IsStartTimeDateTime = ((IParameterDescriptor)((IPresentation)Context).
                    ParameterDescriptors[BindingToSource.StartTimeParameter]).DataType == typeof(DateTime);
            }

            if (BindingToSource.EndTimeParameter.Length > 0)
            {
                BindingToSource.IsEndTimeDateTime = ((IParameterDescriptor)((IPresentation)Context).
                    ParameterDescriptors[BindingToSource.EndTimeParameter]).DataType == typeof(DateTime);
            }
        }

        /// <summary>
        /// If Context is not an IPresentation, nothing is filled, and m_bindingToColumn stays null.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            var pres = Context as IPresentation;
            if (pres == null)
            {
                return;
            }
            m_bindingSource.DataSource = pres.DataSourceDescriptors;
            m_bindingSource.CurrentItemChanged += DataSourcesList_SelectionChanged;

            // The row order must match the slot order of the m_bindingToColumn arrays, because the
            // cell-change handler uses the row index as the array index.
            m_columnsBinding.Rows.Add("Time", string.Empty);
            m_columnsBinding.Rows.Add("Quality", string.Empty);
            m_columnsBinding.Rows.Add("Value", string.Empty);

            // The saved locator is resolved against the current descriptors; if its descriptor is
            // gone, the locator is dropped so no stale binding survives.
            DataSourceDescriptor descriptor = (BindingToSource.DataSourceLocator != null)
                               ? (pres.DataSourceDescriptors[BindingToSource.DataSourceLocator.DataSourceDescriptorId])
                               : (null);
            string n1 = null;
            if (descriptor != null)
            {
                n1 = descriptor.Name;
            }
            else
            {
                BindingToSource.DataSourceLocator = null;
            }

            m_bindingToColumn = new Dictionary<string, string[]>(pres.DataSourceDescriptors.Count);
            foreach (DataSourceDescriptor ds in (IEnumerable<DataSourceDescriptor>)pres.DataSourceDescriptors)
            {
                // Example: if source "A" is bound with TimeStampColumn "ts", map["A"] starts as
                // {"ts", quality, value} and every other source starts as {null, null, null}. Add
                // throws if two descriptors share a name.
                m_bindingToColumn.Add(ds.Name,
                     ((n1 != null) && (ds.Name == n1))
                    ? (new[] { BindingToSource.TimeStampColumn, BindingToSource.QualityColumn, BindingToSource.ValueColumn })
                    : (new string[3]));
            }

            // Parameter names that no longer exist in the presentation are blanked before the rows
            // display them.
            CheckBindingParameters(pres.ParameterDescriptors, BindingToSource);
            m_propertiesBinding.Rows.Add("StartTime", BindingToSource.StartTimeParameter);
            m_propertiesBinding.Rows.Add("EndTime", BindingToSource.EndTimeParameter);
            m_propertiesBinding.Rows.Add("Count", BindingToSource.CountParameter);
            m_propertiesBinding.Rows.Add("IncludeBounds", BindingToSource.IncludeBoundsParameter);

            // Restoring the position can raise CurrentItemChanged, which already runs
            // UpdateDataSource. The explicit call below covers the case where the position does
            // not change and no event fires.
            if (descriptor != null)
            {
                m_bindingSource.Position = m_bindingSource.IndexOf(descriptor);
            }
            UpdateDataSource();

            // Fill parameter list
            foreach (IParameterDescriptor parameter in (IEnumerable<IParameterDescriptor>)pres.ParameterDescriptors)
            {
                // Combo choices are filtered by type: DateTime and long parameters go to StartTime
                // and EndTime, int and short to Count, and bool to IncludeBounds. Because the
                // branches are else-if, each parameter lands in only one group.
                if (parameter.DataType == typeof(DateTime) ||
                    parameter.DataType == typeof(long))
                {
                    ((DataGridViewComboBoxCell)m_propertiesBinding.Rows[0].Cells[1]).Items.Add(((INamed)parameter).Name);
                    ((DataGridViewComboBoxCell)m_propertiesBinding.Rows[1].Cells[1]).Items.Add(((INamed)parameter).Name);
                }
                else if (parameter.DataType == typeof(int) ||
                         parameter.DataType == typeof(long) ||
                         parameter.DataType == typeof(short))

                {
                    ((DataGridViewComboBoxCell)m_propertiesBinding.Rows[2].Cells[1]).Items.Add(((INamed)parameter).Name);
                }
                else if (parameter.DataType == typeof(bool))
                {
                    ((DataGridViewComboBoxCell)m_propertiesBinding.Rows[3].Cells[1]).Items.Add(((INamed)parameter).Name);
                }
            }
        }
        #endregion

        #region static members

        /// <summary>
        /// Blanks each of the four parameter names that is set but not found in the collection;
        /// names that are already empty stay as they are.
        /// </summary>
        private static void CheckBindingParameters(INamedItemCollection parameterDescriptors, BindingToDataSource bindingSource)
        {
            if (!ValidParameter(bindingSource.StartTimeParameter, parameterDescriptors))
            {
                bindingSource.StartTimeParameter = string.Empty;
            }

            if (!ValidParameter(bindingSource.EndTimeParameter, parameterDescriptors))
            {
                bindingSource.EndTimeParameter = string.Empty;
            }

            if (!ValidParameter(bindingSource.CountParameter, parameterDescriptors))
            {
                bindingSource.CountParameter = string.Empty;
            }

            if (!ValidParameter(bindingSource.IncludeBoundsParameter, parameterDescriptors))
            {
                bindingSource.IncludeBoundsParameter = string.Empty;
            }
        }

        /// <summary>
        /// An empty or null name counts as valid because it means the input is left unbound.
        /// </summary>
        private static bool ValidParameter(string paramName, INamedItemCollection parameterDescriptors)
        {
            if (string.IsNullOrEmpty(paramName))
            {
                return true;
            }
            return (parameterDescriptors[paramName] != null);
        }

        /// <summary>
        /// A descriptor supports trends only if its runtime type itself declares
        /// TrendSupportAttribute; inherited attributes are not considered.
        /// </summary>
        private static bool SupportTrend(DataSourceDescriptor descriptor)
        {
            return descriptor.GetType().GetCustomAttributes(typeof(TrendSupportAttribute), false).Length != 0;
        }
        #endregion

        #region event handlers
        
        private void DataSourcesList_SelectionChanged(object sender, EventArgs e)
        {
            UpdateDataSource();			
        }

        /// <summary>
        /// Stores the chosen column for the current source in the slot given by e.RowIndex, so the
        /// pick survives switching away and back. Then it re-evaluates the hint.
        /// </summary>
        private void m_columnsBinding_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            DataSourceDescriptor source = (DataSourceDescriptor)m_bindingSource.Current;
            if (source == null)
            {
                return;
            }
            m_bindingToColumn[source.Name][e.RowIndex] = (string)m_columnsBinding[e.ColumnIndex, e.RowIndex].Value;
            UpdateHintPath();
        }

        #endregion

        #region private helpers

        /// <summary>
        /// With no locator, this returns and leaves the message set by CreateDataSourceLocator.
        /// Otherwise any row whose source cell is null makes the binding incomplete, and only a
        /// fully mapped grid shows the locator's saved hint path.
        /// </summary>
        private void UpdateHintPath()
        {
            if (BindingToSource == null ||
                BindingToSource.DataSourceLocator == null)
            {
                return;
            }

            foreach (DataGridViewRow row in m_columnsBinding.Rows)
            {
                if (row.Cells[1].Value == null)
                {
                    IsBinding = false;
                    BindingHintPathDescription = Strings.ColumnsNotBinded;
                    return;
                }
            }
            IsBinding = true;
            BindingHintPathDescription = ((Locator)BindingToSource.DataSourceLocator).SavedHintPath;
        }

        /// <summary>
        /// Replaces the column choices with the schema's column names and restores each row's
        /// stored pick only if that column still exists. Example: stored {"ts", null, "val"}
        /// against schema columns ts, q and val gives rows ts, empty, val. A null table leaves the
        /// choices empty and the cells untouched.
        /// </summary>
        private void FillColumnsBinding(DataSourceDescriptor dataSourceDescriptor)
        {
            DataTable table = GetTable(dataSourceDescriptor);

            m_colDataSource.Items.Clear();
            string[] bindingColumns = m_bindingToColumn[dataSourceDescriptor.Name];
            if (table == null)
            {
                return;
            }

            foreach (DataColumn column in table.Columns)
            {
                m_colDataSource.Items.Add(column.ColumnName);
            }

            for (int i = 0; i < m_columnsBinding.Rows.Count; i++)
            {
                if ((bindingColumns[i] != null) &&
                    m_colDataSource.Items.Contains(bindingColumns[i]))
                {
                    m_columnsBinding.Rows[i].Cells[1].Value = bindingColumns[i];
                }
                else
                {
                    m_columnsBinding.Rows[i].Cells[1].Value = null;
                }
            }            
        }

        /// <summary>
        /// Order matters: the locator is built first so that UpdateHintPath sees the new one, and
        /// the columns are filled before the hint checks them for empty cells.
        /// </summary>
        private void UpdateDataSource()
        {
            CreateDataSourceLocator();
            var descriptor = (DataSourceDescriptor)m_bindingSource.Current;
            FillColumnsBinding(descriptor);
            UpdateHintPath();
        }
        
        /// <summary>
        /// Has three outcomes, and each one sets the locator, IsBinding and the hint text together:
        /// unsupported source, source without schema columns, or a successfully created relative
        /// locator. Creation errors are logged and shown in the hint.
        /// </summary>
        private void CreateDataSourceLocator()
        {                        
            var descriptor = (DataSourceDescriptor)m_bindingSource.Current;
            if (!SupportTrend(descriptor))
            {
                BindingToSource.DataSourceLocator = null;
                IsBinding = false;
                BindingHintPathDescription = string.Format(Strings.SelectedDataSourceNotSupported, descriptor.Name);
                return;
            }

            var table = GetTable(descriptor);

            if (table == null || table.Columns.Count < 1)
            {
                BindingToSource.DataSourceLocator = null;
                IsBinding = false;
                BindingHintPathDescription = Strings.SelectedDataSourceNoData;
                return;
            }
            
            try
            {
                var locator = DataSourceDescriptorLocator.Create(descriptor, Context, PathType.Relative);

                BindingToSource.DataSourceLocator = locator;
                IsBinding = true;
                BindingHintPathDescription = ((Locator)locator).SavedHintPath;
            }	 
            catch (Exception ex)
            {
                HistoricalServiceLog.Trace.TraceData(TraceEventType.Error, 0, ex);
                BindingToSource.DataSourceLocator = null;
                IsBinding = false;
                BindingHintPathDescription = string.Format(Strings.ErrorPath, ex.Message);
            }
        }

        /// <summary>
        /// Schema query failures are logged as warnings and turned into null, which callers treat
        /// as "no data".
        /// </summary>
        private static DataTable GetTable(DataSourceDescriptor dataSourceDescriptor)
        {
            try
            {
                return dataSourceDescriptor.QuerySchema(true);
            }
            catch (Exception ex)
            {
                HistoricalServiceLog.Trace.TraceData(TraceEventType.Warning, 0, ex);
                return null;
            }
        }

        private void OnHintPathChanged()
        {
            // Copying the delegate to a local first means a handler removed between the check and
            // the call cannot cause a null invocation.
            EventHandler h = HintPathDescriptionChanged;
            if (h != null)
            {
                h(this, EventArgs.Empty);
            }
        }
        #endregion 
    }
}
