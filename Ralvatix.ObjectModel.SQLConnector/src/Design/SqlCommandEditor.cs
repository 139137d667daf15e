/*
 * Edits the select and update commands of an ISqlConnectorCommand in two Scintilla editors, with a
 * grid for query results and a shared parameter editor. BeginEdit loads the command into the
 * editors and combo boxes. When the command has a connector, BeginEdit also builds a DbDataAdapter
 * whose SelectCommand and UpdateCommand then receive every edit, and the ISqlConnectorCommand
 * changes only when EndEdit copies text, type and parameters back and calls its EndEdit. The
 * adapter and the two binding maps are shared by parameter filling, Run/F5 (fill the grid, then
 * restore the commands), Exec (run a clone of the update command) and EndEdit. Text and type
 * changes raise DataChanged after a snapshot is copied into the public properties. A command must
 * be set before BeginEdit, and BeginEdit must run before the handlers fire.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Windows.Forms;
using Ralvatix.ObjectModel.SQLConnector.DataAccess;
using Ralvatix.ObjectModel.SQLConnector.Resources;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Parameters;
using Ralvatix.Tools.UndoServices;
using ScintillaNET;

namespace Ralvatix.ObjectModel.SQLConnector.Design
{
    /// <summary>
    /// The editor reads and writes only through m_sqlCommand and m_dataAdapter, and the Scintilla
    /// and combo handlers are attached by BeginEdit, not by the designer code.
    /// </summary>
    internal class SqlCommandEditor:UserControl
    {
        /// <summary>
        /// Binding map for the update command, keyed by int with string values. BeginEdit builds it
        /// from the command's update parameters, EndEdit and the run paths pass it back to the
        /// helpers, and FillCommandParameters clears it when the user agrees to drop the existing
        /// parameters.
        /// </summary>
        private Dictionary<int, string> _updateCommandBindedParametersMap;
        /// <summary>
        /// Binding map for the select command. It is handled the same way as the update map and is
        /// the one given to the parameter editor by default in UpdateData.
        /// </summary>
        private Dictionary<int, string> _selectCommandBindedParametersMap;
        /// <summary>
        /// Table names offered by Ctrl+Space. The list starts empty and LoadSortedData replaces it,
        /// so it stays empty when no connector exists or the schema read fails.
        /// </summary>
        private List<string> _sortedTableNames = new List<string>();
        /// <summary>
        /// Stored procedure names offered by Ctrl+Space for StoredProcedure commands. It is filled
        /// the same way as _sortedTableNames.
        /// </summary>
        private List<string> _sortedStoredProceduresNames = new List<string>();
        /// <summary>
        /// Backing field of SelectCommandParameters. It may be null until the getter first creates
        /// it.
        /// </summary>
        private List<IDataParameter> _selectCommandParameters;
        private List<IDataParameter> _updateCommandParameters;

        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Command builder attached to m_dataAdapter. OnCreateUpdateButtonClick uses it to generate
        /// an update command from the adapter's current select command.
        /// </summary>
        private DbCommandBuilder m_commandBuilder;
        /// <summary>
        /// The command being edited. SetSqlCommand moves the IsReadOnlyChanged subscription
        /// whenever this field is replaced.
        /// </summary>
        private ISqlConnectorCommand m_sqlCommand;
        private TabPage m_DeleteCommnadTabPage;
        private TextBox m_deleteQueryTextBox;
        private ErrorProvider m_errorProvider;
        private Button m_fillParametersButton;
        private TabPage m_InsertCommnadTabPage;
        private TextBox m_insertQueryTextBox;
        private TabControl m_queryTabControl;
        private Button m_RunButton;
        private ComboBox m_selectCommandTypeComboBox;
        private Label m_selectCommandTypeLabel;
        private TabPage m_SelectCommandTabPage;
        private Scintilla m_selectQueryScintilla;
        private Splitter m_splitter;
        private Panel m_topPanel;
        private ComboBox m_updateCommandTypeComboBox;
        private TabPage m_UpdateCommandTabPage;
        private Label m_updateCommnadTypeLabel;
        private Button m_updateParametersButton;
        private Scintilla m_updateQueryScintilla;
        private Button m_сreateUpdateButton;
        /// <summary>
        /// Working copy of the commands. It stays null when the command has no connector, which is
        /// why EndEdit and the tab handler return early on null, while other handlers assume it
        /// exists.
        /// </summary>
        private DbDataAdapter m_dataAdapter;
        private Panel m_bottomPanel;
        private TabControl m_resultsTabControl;
        private TabPage m_parametersTabPage;
        /// <summary>
        /// One parameter editor serves both commands. Its CommandParametersMap and Parameters are
        /// switched together on every tab change, fill, run setup and update-command creation, so
        /// the map and the collection always belong to the same command.
        /// </summary>
        private IDataParameterCollectionEditorControl m_iDataParameterEditorControl;
        private TabPage m_resultsTabPage;
        private DataGridView m_dataGrid;
        private Button m_ExecButton;

        /// <summary>
        /// Raised after text or type edits, parameter fills and update-command creation, but only
        /// when a handler is attached.
        /// </summary>
        public event DataChangedHandler DataChanged;

        #region Ctors

        /// <summary>
        /// Places the error icons at the top-right of the results grid and of the query tab
        /// control. HasErrors reads its errors from these controls.
        /// </summary>
        public SqlCommandEditor()
        {
            InitializeComponent();

            m_errorProvider.SetIconAlignment(m_dataGrid, ErrorIconAlignment.TopRight);
            m_errorProvider.SetIconAlignment(m_queryTabControl, ErrorIconAlignment.TopRight);
        }

        /// <summary>
        /// Sets the command only. BeginEdit must still be called to load it into the controls.
        /// </summary>
        public SqlCommandEditor(ISqlConnectorCommand sqlCommand)
            : this()
        {
            SetSqlCommand(sqlCommand);
        }
        #endregion

        #region Properties

        /// <summary>
        /// Snapshot of the trimmed select editor text. UpdateBeforeSendDataChangedEvent refreshes
        /// it only just before DataChanged fires, so between events it can lag behind the editor.
        /// </summary>
        public string SelectCommandText { get; set; }

        public string UpdateCommandText { get; set; }

        /// <summary>
        /// Keeps its previous value when the combo box had no selected value at the last snapshot.
        /// </summary>
        public CommandType SelectCommandType { get; set; }

        public CommandType UpdateCommandType { get; set; }

        /// <summary>
        /// Creates an empty list on first read. Setting null is allowed, and the next read creates
        /// a new list. The snapshot clears and refills whatever list this returns.
        /// </summary>
        public List<IDataParameter> SelectCommandParameters
        {
            get { return _selectCommandParameters ?? (_selectCommandParameters = new List<IDataParameter>()); }
            set { _selectCommandParameters = value; }
        }

        public List<IDataParameter> UpdateCommandParameters
        {
            get { return _updateCommandParameters ?? (_updateCommandParameters = new List<IDataParameter>()); }
            set { _updateCommandParameters = value; }
        }

        /// <summary>
        /// Handed to the parameter editor in BeginEdit and used by GetRuntimeParameterValues to
        /// supply values when a query is run or executed.
        /// </summary>
        public IParameterDescriptorsCollection PresentationParameterDescriptors { get; set; }

        /// <summary>
        /// Passed unchanged to SqlConnectorCommandHelper.GetRuntimeParameterValues together with
        /// the descriptors.
        /// </summary>
        public object Context { get; set; }

        /// <summary>
        /// Writes go through SetSqlCommand so that the read-only subscription follows the new
        /// command. Assigning a command does not reload the controls until BeginEdit is called.
        /// </summary>
        public ISqlConnectorCommand SqlConnectorCommand
        {
            get { return m_sqlCommand; }
            set { SetSqlCommand(value); }
        }

        /// <summary>
        /// Combines control state with the parameter editor's own flag. IsDirtyControls reads
        /// m_sqlCommand, so a command must be set before this is read.
        /// </summary>
        public bool IsDirty
        {
            get { return IsDirtyControls || m_iDataParameterEditorControl.IsDirty; }
        }

        /// <summary>
        /// Reading this has side effects. It validates the focused control and re-runs grid and
        /// select-editor validation, setting or clearing their error texts, and only then checks
        /// the grid, tab-control and select-editor errors.
        /// </summary>
        public bool HasErrors
        {
            get
            {
                Validate();
                ValidateInput(m_selectQueryScintilla);

                string dataGridError = m_errorProvider.GetError(m_dataGrid);
                string queryTabControlError = m_errorProvider.GetError(m_queryTabControl);
                string queryErrioError = m_errorProvider.GetError(m_selectQueryScintilla);

                bool hasErrors = !string.IsNullOrEmpty(dataGridError) || !string.IsNullOrEmpty(queryTabControlError) ||
                                 !string.IsNullOrEmpty(queryErrioError);

                return hasErrors;
            }
        }

        /// <summary>
        /// Follows the current project's undo policy, and falls back to Disabled when no project
        /// instance exists.
        /// </summary>
        public UndoPolicy SpecialUndoPolicy
        {
            get
            {
                Ralvatix.ObjectModel.ProjectManaging.Project currentProject = Ralvatix.ObjectModel.ProjectManaging.Project.Instance;

                return currentProject == null ? UndoPolicy.Disabled : currentProject.UndoPolicy;
            }
        }

        /// <summary>
        /// Gets the DataView of the CurrencyManager in our BindingContext.<br/>
        /// If the grid has no datasource, null is returned
        /// </summary>
        private DataView DataView
        {
            // When the grid is bound to a DataTable, the binding context's CurrencyManager list is
            // that table's DataView. This is what RunQuery makes read-only and what UpdateUI and
            // ValidateDataGrid use to tell whether results are shown.
            get
            {
                if (m_dataGrid.DataSource != null)
                {
                    return (DataView)((CurrencyManager)BindingContext[m_dataGrid.DataSource, m_dataGrid.DataMember]).List;
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Gets the dirty state controls only, but not all control
        /// </summary>
        private bool IsDirtyControls
        {
            // Always false without a connector, whatever was typed. The editor text is compared
            // untrimmed with the command's text, so added trailing spaces count as a change.
            get
            {
                return m_sqlCommand.Connector != null && (!m_selectCommandTypeComboBox.SelectedValue.Equals(m_sqlCommand.SelectCommandType) ||
                       !m_updateCommandTypeComboBox.SelectedValue.Equals(m_sqlCommand.UpdateCommandType) ||
                       !m_selectQueryScintilla.Text.Equals(m_sqlCommand.SelectCommandText) ||
                       !m_updateQueryScintilla.Text.Equals(m_sqlCommand.UpdateCommandText));
            }
        }
        #endregion
        

        #region Public methods

        /// <summary>
        /// Loads the command into the controls and, when a command is present, wires the editor
        /// handlers. UpdateUI at the end reads m_sqlCommand, so a command is required here.
        /// </summary>
        public void BeginEdit()
        {
            // Descriptors are set before UpdateData gives the editor its parameters.
            m_iDataParameterEditorControl.presentationParameterDescriptors = PresentationParameterDescriptors;

            if (m_sqlCommand != null)
            {
                // Member names are set before UpdateData assigns the combo data sources, so items
                // show DisplayValue and SelectedValue yields Value.
                m_selectCommandTypeComboBox.DisplayMember = "DisplayValue";
                m_selectCommandTypeComboBox.ValueMember = "Value";
                m_updateCommandTypeComboBox.DisplayMember = "DisplayValue";
                m_updateCommandTypeComboBox.ValueMember = "Value";

                // The texts are loaded before the DocumentChange handlers are attached, so this
                // does not raise DataChanged or touch m_dataAdapter, which may not exist yet.
                m_selectQueryScintilla.Text = m_sqlCommand.SelectCommandText;
                m_updateQueryScintilla.Text = m_sqlCommand.UpdateCommandText;
                // Copies the maps into new dictionaries, so clearing or changing them here leaves
                // the command's own parameter objects untouched until EndEdit.
                _selectCommandBindedParametersMap = new Dictionary<int, string>(SqlConnectorCommandHelper.GetBindedCommandParameters(m_sqlCommand.SelectCommandParameters));
                _updateCommandBindedParametersMap = new Dictionary<int, string>(SqlConnectorCommandHelper.GetBindedCommandParameters(m_sqlCommand.UpdateCommandParameters));

                if (m_sqlCommand.Connector != null)
                {
                    // A connection string change rebuilds the adapter through
                    // OnConnectionStringChanged. UpdateData creates the adapter and fills the
                    // combo sources before the values below are selected.
                    m_sqlCommand.Connector.ConnectionStringChanged += OnConnectionStringChanged;
                    UpdateData();
                }

                // Selecting the command's types only works once UpdateData has given the combo
                // boxes their data sources. Without a connector they have no items.
                m_selectCommandTypeComboBox.SelectedValue = m_sqlCommand.SelectCommandType;
                m_updateCommandTypeComboBox.SelectedValue = m_sqlCommand.UpdateCommandType;

                // Read-only commands are never put into edit mode. EndEdit also skips them.
                if (!m_sqlCommand.IsReadOnly)
                {
                    m_sqlCommand.BeginEdit();
                }

                // wire up event-handlers...
                m_selectQueryScintilla.DocumentChange += OnSelectQueryScintillaDocumentChanged;
                m_updateQueryScintilla.DocumentChange += OnUpdateQueryScintillaDocumentChanged;
                m_selectQueryScintilla.KeyDown += OnSelectQueryScintillaKeyDown;
                m_updateQueryScintilla.KeyDown += OnUpdateQueryScintillaKeyDown;
                m_selectCommandTypeComboBox.SelectedIndexChanged += OnSelectCommandTypeComboBoxSelectedIndexChanged;
                m_updateCommandTypeComboBox.SelectedIndexChanged += OnUpdateCommandTypeComboBoxSelectedIndexChanged;
                m_selectQueryScintilla.AutoCompleteAccepted += OnSelectQueryScintillaAutoCompleteAccepted;
                m_updateQueryScintilla.AutoCompleteAccepted += OnUpdateQueryScintillaAutoCompleteAccepted;
                // Reads the schema twice, once for tables and once for procedures, each on its own
                // short-lived connection.
                if (m_sqlCommand.Connector != null) LoadSortedData();

            }

            UpdateUI();
        }

        /// <summary>
        /// Only forwards the cancel to the command. The editors, the adapter and the binding maps
        /// keep their current contents.
        /// </summary>
        public void CancelCurrentEdit()
        {
            m_sqlCommand.CancelEdit();
        }

        /// <summary>
        /// Commits the adapter's state, not the editor text. It does nothing without a command, for
        /// a read-only command, or when no adapter was built because there is no connector.
        /// </summary>
        public void EndEdit()
        {
            if (m_sqlCommand == null || m_sqlCommand.IsReadOnly || m_dataAdapter == null)
            {
                return;
            }

            // The adapter texts were trimmed by the DocumentChange handlers, so surrounding
            // whitespace typed in the editors is not stored.
            m_sqlCommand.SelectCommandText = m_dataAdapter.SelectCommand.CommandText;
            m_sqlCommand.SelectCommandType = m_dataAdapter.SelectCommand.CommandType;
            // The binding map is passed with the command so the helper can rebuild the command's
            // parameter list.
            m_sqlCommand.SelectCommandParameters = SqlConnectorCommandHelper.GetParameters(m_dataAdapter.SelectCommand, _selectCommandBindedParametersMap);

            m_sqlCommand.UpdateCommandText = m_dataAdapter.UpdateCommand.CommandText;
            m_sqlCommand.UpdateCommandType = m_dataAdapter.UpdateCommand.CommandType;
            m_sqlCommand.UpdateCommandParameters = SqlConnectorCommandHelper.GetParameters(m_dataAdapter.UpdateCommand, _updateCommandBindedParametersMap);

            m_sqlCommand.EndEdit();

            // Only the parameter editor keeps its own dirty flag. The control part of IsDirty
            // becomes false because the command now holds the same text and types.
            ResetDirty();
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Метод подгружает списки table_names и procedures, сортированные по алфавиту
        /// </summary>
        private void LoadSortedData()
        {
            // Both lists are built from the connector's current connection string. A failed read
            // yields an empty table, and therefore an empty list.
            var sqlConn = m_sqlCommand.Connector.ConnectionString;
            var tablesTable = GetSchemeData(sqlConn, "Tables");
            var proceduresTable = GetSchemeData(sqlConn, "Procedures");
            _sortedTableNames = GetSortedListFromDataTable(tablesTable, "TABLE_NAME");
            _sortedStoredProceduresNames = GetSortedProceduresListFromDataTable(proceduresTable);
        }

        /// <summary>
        /// Rebuilds the adapter from m_sqlCommand's stored values. Text or parameters that existed
        /// only in the previous adapter's commands are replaced, and the binding maps are kept as
        /// they are.
        /// </summary>
        private void UpdateData()
        {
            m_dataAdapter = SqlConnectorCommandHelper.CreateAdapter(m_sqlCommand);
            // The builder comes from the connector's data provider and is tied to the new adapter,
            // so update-command generation uses the current select command.
            m_commandBuilder = m_sqlCommand.Connector.DataProvider.CreateCommandBuilder();
            m_commandBuilder.DataAdapter = m_dataAdapter;

            m_selectCommandTypeComboBox.DataSource = SqlConnectorCommandHelper.GetUICommands(m_sqlCommand.Connector.DataProvider);
            m_updateCommandTypeComboBox.DataSource = SqlConnectorCommandHelper.GetUICommands(m_sqlCommand.Connector.DataProvider);
            // The parameter editor shows the select command by default, matching the Select tab.
            m_iDataParameterEditorControl.CommandParametersMap = _selectCommandBindedParametersMap;
            m_iDataParameterEditorControl.Parameters = m_dataAdapter.SelectCommand.Parameters;
        }

        /// <summary>
        /// Copies the editors and the adapter into the public properties for DataChanged handlers.
        /// The parameter lists receive the adapter's own parameter objects, so later edits to them
        /// appear in these lists too.
        /// </summary>
        private void UpdateBeforeSendDataChangedEvent()
        {
            SelectCommandText = m_selectQueryScintilla.Text.Trim();
            UpdateCommandText = m_updateQueryScintilla.Text.Trim();
            if (m_selectCommandTypeComboBox.SelectedValue != null) SelectCommandType = (CommandType)m_selectCommandTypeComboBox.SelectedValue;
            if (m_updateCommandTypeComboBox.SelectedValue != null) UpdateCommandType = (CommandType)m_updateCommandTypeComboBox.SelectedValue;
            SelectCommandParameters.Clear();
            foreach (IDataParameter selectParameter in m_dataAdapter.SelectCommand.Parameters)
            {
                SelectCommandParameters.Add(selectParameter);
            }

            UpdateCommandParameters.Clear();
            foreach (IDataParameter updateParameter in m_dataAdapter.UpdateCommand.Parameters)
            {
                UpdateCommandParameters.Add(updateParameter);
            }
        }

        /// <summary>
        /// Detaches the old command's read-only and connection-string handlers before switching.
        /// Only IsReadOnlyChanged is attached here, because BeginEdit attaches the connector event.
        /// </summary>
        private void SetSqlCommand(ISqlConnectorCommand sqlCommand)
        {
            if (m_sqlCommand != null)
            {
                UnAdviseSqlCommandEvents();
            }

            m_sqlCommand = sqlCommand;

            if (m_sqlCommand != null)
            {
                AdviseToGroup();
            }
        }

        /// <summary>
        /// Enables the controls from the command's read-only state and the editor contents. The
        /// create-update button is then decided again at the end.
        /// </summary>
        private void UpdateUI()
        {
            // Read-only mode also drops the shown results, which makes the DataView null, so the
            // tail below always disables the create-update button in this case.
            if (m_sqlCommand.IsReadOnly)
            {
                m_dataGrid.DataSource = null;
                m_selectQueryScintilla.Enabled = false;
                m_updateQueryScintilla.Enabled = false;
                m_deleteQueryTextBox.Enabled = false;
                m_insertQueryTextBox.Enabled = false;
                m_updateCommandTypeComboBox.Enabled = false;
                m_selectCommandTypeComboBox.Enabled = false;
                m_fillParametersButton.Enabled = false;
                m_updateParametersButton.Enabled = false;
                m_сreateUpdateButton.Enabled = false;
                m_RunButton.Enabled = false;
                m_ExecButton.Enabled = false;
                m_iDataParameterEditorControl.IsReadOnly = true;
            }
            else
            {
                m_selectQueryScintilla.Enabled = true;
                m_updateQueryScintilla.Enabled = true;
                m_deleteQueryTextBox.Enabled = true;
                m_insertQueryTextBox.Enabled = true;
                m_updateCommandTypeComboBox.Enabled = true;
                m_selectCommandTypeComboBox.Enabled = true;
                // Parameter filling, Run and Exec each need text in their own editor. For example,
                // an empty update editor leaves Exec and the update-parameters button disabled.
                m_fillParametersButton.Enabled = !string.IsNullOrEmpty(m_selectQueryScintilla.Text);
                m_updateParametersButton.Enabled = !string.IsNullOrEmpty(m_updateQueryScintilla.Text);
                m_сreateUpdateButton.Enabled = true;
                m_RunButton.Enabled = true;
                m_iDataParameterEditorControl.IsReadOnly = false;
                m_RunButton.Enabled = !string.IsNullOrEmpty(m_selectQueryScintilla.Text);
                m_ExecButton.Enabled = !string.IsNullOrEmpty(m_updateQueryScintilla.Text);
            }

            // The create-update button stays enabled only with a connector, a Text or TableDirect
            // select command, and a result grid. Every other path falls through and disables it,
            // which overrides the earlier assignments.
            if (m_sqlCommand.Connector != null)
            {
                if (m_dataAdapter.SelectCommand.CommandType == CommandType.TableDirect ||
                    m_dataAdapter.SelectCommand.CommandType == CommandType.Text)
                {
                    if (DataView != null)
                    {
                        m_сreateUpdateButton.Enabled = true;
                        return;
                    }
                }
            }

            m_сreateUpdateButton.Enabled = false;
        }

        /// <summary>
        /// The read-only handler refreshes the UI, so toggling the command's read-only state
        /// enables or disables the controls immediately.
        /// </summary>
        private void AdviseToGroup()
        {
            m_sqlCommand.IsReadOnlyChanged += OnDataGroupIsReadOnlyChanged;
        }

        /// <summary>
        /// Detaches everything BeginEdit and SetSqlCommand attached. Removing a handler that was
        /// never added has no effect in .NET, so this is safe to call when BeginEdit never ran.
        /// </summary>
        private void UnAdvise()
        {
            UnAdviseSqlCommandEvents();

            m_selectQueryScintilla.DocumentChange -= OnSelectQueryScintillaDocumentChanged;
            m_updateQueryScintilla.DocumentChange -= OnUpdateQueryScintillaDocumentChanged;
            m_selectQueryScintilla.KeyDown -= OnSelectQueryScintillaKeyDown;
            m_updateQueryScintilla.KeyDown -= OnUpdateQueryScintillaKeyDown;
            m_selectCommandTypeComboBox.SelectedIndexChanged -= OnSelectCommandTypeComboBoxSelectedIndexChanged;
            m_updateCommandTypeComboBox.SelectedIndexChanged -= OnUpdateCommandTypeComboBoxSelectedIndexChanged;
            m_selectQueryScintilla.AutoCompleteAccepted -= OnSelectQueryScintillaAutoCompleteAccepted;
            m_updateQueryScintilla.AutoCompleteAccepted -= OnUpdateQueryScintillaAutoCompleteAccepted;
        }

        /// <summary>
        /// Returns early when there is no command or no connector, so each unsubscribe is reached
        /// only when its source exists.
        /// </summary>
        private void UnAdviseSqlCommandEvents()
        {
            if (m_sqlCommand == null)
            {
                return;
            }
            m_sqlCommand.IsReadOnlyChanged -= OnDataGroupIsReadOnlyChanged;
            if (m_sqlCommand.Connector == null)
            {
                return;
            }
            m_sqlCommand.Connector.ConnectionStringChanged -= OnConnectionStringChanged;
        }

        private void ResetDirty()
        {
            m_iDataParameterEditorControl.ResetDirty();
        }

        /// <summary>
        /// Refreshes a command's parameters from its text or from the database. Existing parameters
        /// cause a Yes/No prompt. No keeps them and only shows them. Yes clears both the parameters
        /// and the binding map before they are rebuilt.
        /// </summary>
        private void FillCommandParameters(IDbCommand command, Dictionary<int, string> bindedParameters, string query)
        {
            m_resultsTabControl.SelectedTab = m_parametersTabPage;

            if (command.Parameters.Count > 0)
            {
                DialogResult result = MessageBox.Show(Strings.ClearParameters, Strings.Warning, MessageBoxButtons.YesNo, MessageBoxIcon.Warning);

                if (result == DialogResult.Yes)
                {
                    command.Parameters.Clear();
                    bindedParameters.Clear();
                }
                else
                {
                    m_iDataParameterEditorControl.CommandParametersMap = bindedParameters;
                    m_iDataParameterEditorControl.Parameters = command.Parameters;
                    return;
                }
            }

            // StoredProcedure asks the provider to derive parameters, and Text parses them from
            // the query. Any other type returns here without refreshing the editor, even after the
            // user chose to clear.
            switch (command.CommandType)
            {
                case CommandType.StoredProcedure:
                    // Tracks whether this method opened the connection, so that only a connection
                    // it opened is closed again.
                    bool openedHere = false;
                    try
                    {
                        if (command.Connection.State != ConnectionState.Open)
                        {
                            openedHere = true;
                            command.Connection.Open();
                        }
                        m_sqlCommand.Connector.DataProvider.DeriveParameters(command);
                    }
                    catch (Exception ex)
                    {
                        // A derivation failure is only logged. The editor is still refreshed with
                        // whatever parameters the command has.
                        Log.TraceWarning(SQLConnector.Trace, ex, this);
                    }
                    finally
                    {
                        if (openedHere && command.Connection.State != ConnectionState.Closed)
                        {
                            command.Connection.Close();
                        }
                    }
                    break;
                case CommandType.Text:
                    SyncCommand(command, bindedParameters, query);
                    break;
                default:
                    return;
            }

            m_iDataParameterEditorControl.CommandParametersMap = bindedParameters;
            m_iDataParameterEditorControl.Parameters = command.Parameters;
        }

        /// <summary>
        /// Reconciles the command's parameters with the names the provider finds in the text.
        /// Parameters that are still named keep their objects and settings, unnamed ones are
        /// removed, and new names get fresh parameters.
        /// </summary>
        private void SyncCommand(IDbCommand command, Dictionary<int, string> bindedParameters, string commandText)
        {
            if (HaveParameters(commandText))
            {
                List<string> parameterNames = GetParameters(commandText);
                // Iterates over an array copy, because removing items from the collection while
                // enumerating it would break the enumeration.
                var parameters = new IDataParameter[command.Parameters.Count];
                command.Parameters.CopyTo(parameters, 0);

                // For example, if the provider returns @a and @b while the command holds @a and
                // @c, then @c is removed, @b is created, and @a survives unchanged.
                foreach (IDataParameter dataParameter in parameters)
                {
                    if (!parameterNames.Contains(dataParameter.ParameterName))
                    {
                        command.Parameters.Remove(dataParameter);
                    }
                }

                foreach (string parameterName in parameterNames)
                {
                    if (!command.Parameters.Contains(parameterName))
                    {
                        IDataParameter parameter = command.CreateParameter();

                        parameter.ParameterName = parameterName;
                        command.Parameters.Add(parameter);
                    }
                }
            }
            else
            {
                // Text without parameters, according to the provider, drops every parameter. The
                // binding map is not pruned here.
                command.Parameters.Clear();
            }

            // The command text is replaced by the trimmed editor text given by the caller, so the
            // parameters and the text stay in step.
            command.CommandText = commandText.Trim();
            m_iDataParameterEditorControl.CommandParametersMap = bindedParameters;
            m_iDataParameterEditorControl.Parameters = command.Parameters;
        }

        /// <summary>
        /// Dropping the grid source makes DataView null before UpdateUI runs, so the create-update
        /// button is disabled while a query is running.
        /// </summary>
        private void ClearResults()
        {
            m_dataGrid.DataSource = null;
            UpdateUI();
        }

        private void ValidateInput(Scintilla scintilla)
        {
            ValidateDataGrid();
            ValidateQueryScintilla(scintilla);
        }

        /// <summary>
        /// Fills the grid from the select command using runtime parameter values, then always
        /// restores both commands' text, parameter objects and values, so running never changes
        /// what EndEdit will store.
        /// </summary>
        private void RunQuery()
        {
            string oldSelectCommandText = m_dataAdapter.SelectCommand.CommandText;
            string oldUpdateCommandText = m_dataAdapter.UpdateCommand.CommandText;

            // The values are captured by position. SetParamValues restores them by the same index,
            // once the finally block has put back the parameters that the tags' values were bound to.
            List<object> selectOldValues = GetParamValues(m_dataAdapter.SelectCommand.Parameters);
            List<object> updateOldValues = GetParamValues(m_dataAdapter.UpdateCommand.Parameters);
            DbParameter[] selectOldParameters = m_dataAdapter.SelectCommand.Parameters.Cast<DbParameter>().ToArray();
            DbParameter[] updateOldParameters = m_dataAdapter.UpdateCommand.Parameters.Cast<DbParameter>().ToArray();

            try
            {
                // Old results are cleared first, so a failed run leaves an empty grid rather than
                // stale rows.
                ClearResults();

                ParameterValuesCollection parameterValues = GetRuntimeParameterValues();
                IList<string> errors = new List<string>();
                // Errors from both commands' value filling and text rewriting collect in one list,
                // so every problem is reported together.
                SqlConnectorCommandHelper.FillParametersValues(m_dataAdapter.SelectCommand.Parameters, parameterValues, _selectCommandBindedParametersMap, ref errors);
                SqlConnectorCommandHelper.FillParametersValues(m_dataAdapter.UpdateCommand.Parameters, parameterValues, _updateCommandBindedParametersMap, ref errors);
                // The helper may rewrite the command text for the runtime values. The finally
                // block puts the original text back.
                m_dataAdapter.SelectCommand.CommandText = SqlConnectorCommandHelper.GetQuery(m_dataAdapter.SelectCommand.CommandText, m_dataAdapter.SelectCommand, parameterValues, ref errors);
                m_dataAdapter.UpdateCommand.CommandText = SqlConnectorCommandHelper.GetQuery(m_dataAdapter.UpdateCommand.CommandText, m_dataAdapter.UpdateCommand, parameterValues, ref errors);
                // Any collected error aborts the run before Fill. The catch below logs it, and the
                // user sees an empty grid.
                var parametersException = SqlConnectorCommandHelper.MakeException(errors);
                if (parametersException != null)
                {
                    throw parametersException;
                }

                using (DataTable dataTable = new DataTable(Name))
                {
                    m_dataAdapter.Fill(dataTable);
                    m_dataGrid.DataSource = dataTable;
                }
            }
            catch (Exception ex)
            {
                m_dataGrid.DataSource = null;
                Log.TraceWarning(SQLConnector.Trace, ex, this);
            }
            finally
            {
                m_dataAdapter.SelectCommand.CommandText = oldSelectCommandText;
                m_dataAdapter.UpdateCommand.CommandText = oldUpdateCommandText;
                // Clearing and re-adding the snapshot arrays drops any parameters the helpers
                // added or replaced, and restores the original objects in their original order.
                m_dataAdapter.SelectCommand.Parameters.Clear();
                m_dataAdapter.SelectCommand.Parameters.AddRange(selectOldParameters);
                m_dataAdapter.UpdateCommand.Parameters.Clear();
                m_dataAdapter.UpdateCommand.Parameters.AddRange(updateOldParameters);
                SetParamValues(m_dataAdapter.SelectCommand.Parameters, selectOldValues);
                SetParamValues(m_dataAdapter.UpdateCommand.Parameters, updateOldValues);

                // Result rows may be edited in the grid but not added or deleted.
                if (DataView != null)
                {
                    DataView.AllowNew = false;
                    DataView.AllowDelete = false;
                }

                // Switches to the results tab on success and on failure alike.
                m_resultsTabControl.SelectedTab = m_resultsTabPage;
                UpdateUI();
            }
        }

        /// <summary>
        /// Collects the parameter names used by both commands and asks the helper for their runtime
        /// values. A name used by both commands appears twice in the list.
        /// </summary>
        private ParameterValuesCollection GetRuntimeParameterValues()
        {
            var paramNames = new List<string>();

            var selectCommand = m_dataAdapter.SelectCommand;
            var selectParams = SqlConnectorCommandHelper.GetParameters(selectCommand, _selectCommandBindedParametersMap);
            var selectParamsNames = SqlConnectorCommandHelper.GetParamsForCommand(selectCommand.CommandText, selectParams);
            paramNames.AddRange(selectParamsNames);

            var updateCommand = m_dataAdapter.UpdateCommand;
            var updateParams = SqlConnectorCommandHelper.GetParameters(updateCommand, _updateCommandBindedParametersMap);
            var updateParamsNames = SqlConnectorCommandHelper.GetParamsForCommand(updateCommand.CommandText, updateParams);
            paramNames.AddRange(updateParamsNames);

            return SqlConnectorCommandHelper.GetRuntimeParameterValues(paramNames, PresentationParameterDescriptors, Context);
        }

        /// <summary>
        /// Values are taken by index, in collection order, so they pair with SetParamValues only if
        /// the order is unchanged.
        /// </summary>
        private static List<object> GetParamValues(DbParameterCollection collection)
        {
            var result = new List<object>(collection.Count);

            for (var i = 0; i < collection.Count; ++i)
            {
                result.Add(collection[i].Value);
            }

            return result;
        }

        /// <summary>
        /// Writes values back by index. The list must have at least as many entries as the
        /// collection, which holds in RunQuery because the collection was rebuilt from the same
        /// snapshot.
        /// </summary>
        private static void SetParamValues(DbParameterCollection collection, IList<object> values)
        {
            for (var i = 0; i < collection.Count; ++i)
            {
                collection[i].Value = values[i];
            }
        }

        /// <summary>
        /// An error is set only when there are no results, the controls are dirty and the select
        /// text is empty. Results clear the error. In any other case the previous error text is
        /// left as it was.
        /// </summary>
        private void ValidateDataGrid()
        {
            if (DataView == null)
            {
                if (IsDirtyControls && string.IsNullOrEmpty(m_selectQueryScintilla.Text))
                {
                    m_errorProvider.SetError(m_dataGrid, Strings.NeedToRunQuery);
                }
            }
            else
            {
                m_errorProvider.SetError(m_dataGrid, "");
            }
        }

        /// <summary>
        /// An empty editor gets the not-empty error, and any text clears it. Whitespace-only text
        /// counts as text.
        /// </summary>
        private void ValidateQueryScintilla(Scintilla scintilla)
        {
            var text = scintilla.Text;
            m_errorProvider.SetError(scintilla, string.IsNullOrEmpty(text) ? Strings.QueryMustBeNotEmpty : "");
        }

        private bool HaveParameters(string commandText)
        {
            return m_sqlCommand.Connector.DataProvider.HaveParameters(commandText);
        }

        private List<string> GetParameters(string commandText)
        {
            return m_sqlCommand.Connector.DataProvider.GetParameters(commandText);
        }

        /// <summary>
        /// Opens a provider connection and reads one schema collection through the concrete
        /// connection type that matches the provider's name. A name that matches none of the four
        /// leaves the result as an empty table.
        /// </summary>
        private DataTable GetSchemeData(string connectionString, string collectionName)
        {
            var result = new DataTable();
            IDbConnection sqlCon = null;
            try
            {
                DataProviderBase dataProvider = m_sqlCommand.Connector.DataProvider;
                sqlCon = dataProvider.CreateConnection();
                sqlCon.ConnectionString = connectionString;

                sqlCon.Open();
                // Only one of these four names can match, so at most one cast and GetSchema call
                // runs.
                if (dataProvider.Name.Equals("MS SQL"))
                    result = ((System.Data.SqlClient.SqlConnection)sqlCon).GetSchema(collectionName);
                if (dataProvider.Name.Equals("OLEDB"))
                    result = ((System.Data.OleDb.OleDbConnection)sqlCon).GetSchema(collectionName);
                if (dataProvider.Name.Equals("ODBC"))
                    result = ((System.Data.Odbc.OdbcConnection)sqlCon).GetSchema(collectionName);
                if (dataProvider.Name.Equals("ORACLE"))
                    result = ((System.Data.OracleClient.OracleConnection)sqlCon).GetSchema(collectionName);
                sqlCon.Close();
            }
            catch (Exception ex)
            {
                // A failure is logged with the password removed from the connection string, and an
                // empty table is returned instead of throwing.
                Log.Warnings.TraceInformation(string.Format(Strings.SQLConnectorGetSchemeData, collectionName, HidePassword(connectionString), ex.Message));
            }
            finally
            {
                // Disposing in finally releases the connection whether GetSchema succeeded or
                // threw.
                if (sqlCon != null)
                {
                    sqlCon.Dispose();
                }
            }

            return result;
        }

        /// <summary>
        /// Used only for log text. DbConnectionStringBuilder keys are case-insensitive, so any
        /// spelling of Password or Pwd is removed. If parsing throws, an empty string is logged
        /// rather than the raw string.
        /// </summary>
        private static string HidePassword(string connectionString)
        {
            try
            {
                var builder = new DbConnectionStringBuilder { ConnectionString = connectionString };
                builder.Remove("Password");
                builder.Remove("Pwd");
                return builder.ConnectionString;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Each value is trimmed, and the list is sorted with the default string comparer, which is
        /// culture-sensitive.
        /// </summary>
        private List<string> GetSortedListFromDataTable(DataTable dataTable, string columnName)
        {
            var sortedTableNames = dataTable.Rows
                .Cast<DataRow>()
                .Select(row => row[columnName].ToString().Trim())
                .ToList();
            sortedTableNames.Sort();
            return sortedTableNames;
        }

        /// <summary>
        /// Uses the first of the three column names present in the schema table. If none is
        /// present, the lookup uses an empty column name, which only succeeds when the table has no
        /// rows, such as the empty table returned after a failed read.
        /// </summary>
        private List<string> GetSortedProceduresListFromDataTable(DataTable dataTable)
        {
            var columnName = string.Empty;
            var possibleColumnNames = new[] { "ROUTINE_NAME", "SPECIFIC_NAME", "PROCEDURE_NAME" };
            foreach (var possibleName in possibleColumnNames)
            {
                if (dataTable.Columns.Contains(possibleName))
                {
                    columnName = possibleName;
                    break;
                }
            }
            var sortedStoredProceduresNames = GetSortedListFromDataTable(dataTable, columnName);
            return sortedStoredProceduresNames;
        }

        #region Event handlers

        /// <summary>
        /// Rebuilds the adapter and the combo sources. The sorted name lists are not reloaded.
        /// </summary>
        private void OnConnectionStringChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            UpdateData();
        }

        /// <summary>
        /// Applies the chosen type to the adapter's select command, refreshes the buttons and
        /// notifies listeners. Errors, such as a cast of a missing value, are only logged.
        /// </summary>
        private void OnSelectCommandTypeComboBoxSelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                m_dataAdapter.SelectCommand.CommandType = (CommandType)m_selectCommandTypeComboBox.SelectedValue;
                UpdateUI();
                SendDataChangedEvent();
            }
            catch (Exception ex)
            {
                Log.TraceWarning(SQLConnector.Trace, ex, this);
            }
        }

        private void OnUpdateCommandTypeComboBoxSelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                m_dataAdapter.UpdateCommand.CommandType = (CommandType)m_updateCommandTypeComboBox.SelectedValue;
                UpdateUI();
                SendDataChangedEvent();
            }
            catch (Exception ex)
            {
                Log.TraceWarning(SQLConnector.Trace, ex, this);
            }
        }

        /// <summary>
        /// For TableDirect the command text is just a table name, so the accepted name replaces the
        /// whole text, and the editor's own insertion is cancelled.
        /// </summary>
        private void OnSelectQueryScintillaAutoCompleteAccepted(object sender, AutoCompleteAcceptedEventArgs e)
        {
            if (m_dataAdapter.SelectCommand.CommandType == CommandType.TableDirect)
            {
                m_selectQueryScintilla.Text = e.Text;
                e.Cancel = true;
            }
        }

        private void OnUpdateQueryScintillaAutoCompleteAccepted(object sender, AutoCompleteAcceptedEventArgs e)
        {
            if (m_dataAdapter.UpdateCommand.CommandType == CommandType.TableDirect)
            {
                m_updateQueryScintilla.Text = e.Text;
                e.Cancel = true;
            }
        }

        /// <summary>
        /// DbCommandBuilder generates the update command from the adapter's current select command.
        /// The parameter editor is switched to its parameters before the combo and text assignments
        /// fire their handlers, which write the type and trimmed text back into the new command and
        /// raise DataChanged.
        /// </summary>
        private void OnCreateUpdateButtonClick(object sender, EventArgs e)
        {
            try
            {
                m_dataAdapter.UpdateCommand = m_commandBuilder.GetUpdateCommand();
                m_iDataParameterEditorControl.CommandParametersMap = _updateCommandBindedParametersMap;
                m_iDataParameterEditorControl.Parameters = m_dataAdapter.UpdateCommand.Parameters;
                m_updateCommandTypeComboBox.SelectedValue = m_dataAdapter.UpdateCommand.CommandType;
                m_resultsTabControl.SelectedTab = m_parametersTabPage;
                m_updateQueryScintilla.Text = m_dataAdapter.UpdateCommand.CommandText;
            }
            catch (Exception exception)
            {
                // A generation failure is wrapped with a localized message and shown in a modal
                // dialog. The previous update command stays in place.
                using (MessageDialog dialog = new MessageDialog(new ArgumentException(Strings.CannotCreateUpdateCommand, exception), false))
                {
                    dialog.ShowDialog(this);
                }
            }
        }

        /// <summary>
        /// Validate commits any pending edit in the focused control before the query runs, and the
        /// select editor is validated again afterwards.
        /// </summary>
        private void OnRunButtonClick(object sender, EventArgs e)
        {
            Validate();
            RunQuery();
            ValidateInput(m_selectQueryScintilla);
        }

        /// <summary>
        /// Executes a clone of the update command with runtime values, then reports success or
        /// failure with a message box. Failures are also logged.
        /// </summary>
        private void OnExecButtonClick(object sender, EventArgs e)
        {
            Validate();
            var paramValues = GetRuntimeParameterValues();
            DbCommand command = null;

            try
            {
                // The parameters are built from the adapter's update command and its binding map,
                // and then applied to the clone at run time.
                var parameters = SqlConnectorCommandHelper.GetParameters(m_dataAdapter.UpdateCommand, _updateCommandBindedParametersMap);

                // A copy runs, so that the adapter keeps the command's tags and parameters for the next run and for EndEdit.
                command = (DbCommand)((ICloneable)m_dataAdapter.UpdateCommand).Clone();
                SqlConnectorCommandHelper.CreateCommandRuntime(command, parameters, paramValues);

                if (command.Connection.State != ConnectionState.Open)
                {
                    command.Connection.Open();
                }

                // ExecuteNonQuery runs only when the connection is open at this point.
                if (command.Connection.State == ConnectionState.Open)
                {
                    command.ExecuteNonQuery();
                }

                MessageBox.Show(Strings.QuerySuccess, Strings.Attention);
            }
            catch (Exception ex)
            {
                Log.TraceWarning(SQLConnector.Trace, ex, this);
                MessageBox.Show(Strings.QueryExecutedFailed, Strings.Attention);
            }

            // Closes the clone's connection whenever it is open here, whether or not this handler
            // opened it.
            if ((command != null) && (command.Connection.State == ConnectionState.Open))
            {
                command.Connection.Close();
            }
            UpdateUI();
            ValidateInput(m_updateQueryScintilla);
        }

        /// <summary>
        /// Keeps the parameter editor on the command whose tab is shown. Nothing is switched when
        /// no adapter exists.
        /// </summary>
        private void OnQueryTabControlSelectedIndexChanged(object sender, EventArgs e)
        {
            if (m_dataAdapter == null)
            {
                return;
            }
            if (m_queryTabControl.SelectedTab == m_SelectCommandTabPage)
            {
                m_iDataParameterEditorControl.CommandParametersMap = _selectCommandBindedParametersMap;
                m_iDataParameterEditorControl.Parameters = m_dataAdapter.SelectCommand.Parameters;
            }

            if (m_queryTabControl.SelectedTab == m_UpdateCommandTabPage)
            {
                m_iDataParameterEditorControl.CommandParametersMap = _updateCommandBindedParametersMap;
                m_iDataParameterEditorControl.Parameters = m_dataAdapter.UpdateCommand.Parameters;
            }
        }

        /// <summary>
        /// Refreshes the select command's parameters from the current editor text, then notifies
        /// listeners.
        /// </summary>
        private void OnSelectParametersButtonClick(object sender, EventArgs e)
        {
            FillCommandParameters(m_dataAdapter.SelectCommand, _selectCommandBindedParametersMap, m_selectQueryScintilla.Text);
            SendDataChangedEvent();
        }

        /// <summary>
        /// Same as the select button, but uses the update command, the update map and the update
        /// editor text.
        /// </summary>
        private void OnUpdateParametersButtonClick(object sender, EventArgs e)
        {
            FillCommandParameters(m_dataAdapter.UpdateCommand, _updateCommandBindedParametersMap, m_updateQueryScintilla.Text);
            SendDataChangedEvent();
        }

        /// <summary>
        /// Re-applies enabled states whenever the command's read-only flag changes.
        /// </summary>
        private void OnDataGroupIsReadOnlyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            UpdateUI();
        }

        /// <summary>
        /// Every edit refreshes the buttons, writes the trimmed text into the adapter's select
        /// command and raises DataChanged, so the adapter always follows the editor.
        /// </summary>
        private void OnSelectQueryScintillaDocumentChanged(object sender, NativeScintillaEventArgs e)
        {
            UpdateUI();
            m_dataAdapter.SelectCommand.CommandText = m_selectQueryScintilla.Text.Trim();
            SendDataChangedEvent();
        }

        /// <summary>
        /// Keeps the adapter's update command in step with its editor on every edit.
        /// </summary>
        private void OnUpdateQueryScintillaDocumentChanged(object sender, NativeScintillaEventArgs e)
        {
            m_dataAdapter.UpdateCommand.CommandText = m_updateQueryScintilla.Text.Trim();
            UpdateUI();
            SendDataChangedEvent();
        }

        /// <summary>
        /// Ctrl+Space offers table names for Text and TableDirect commands and procedure names for
        /// StoredProcedure commands. Other types show nothing. The autocomplete list is cleared
        /// first only when there are names to show.
        /// </summary>
        private void OnSelectQueryScintillaKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Space && e.Modifiers == Keys.Control)
            {
                switch (m_dataAdapter.SelectCommand.CommandType)
                {
                    case CommandType.Text:
                    case CommandType.TableDirect:
                        if (_sortedTableNames == null) return;
                        if (_sortedTableNames.Count != 0) m_selectQueryScintilla.AutoComplete.List.Clear();
                        m_selectQueryScintilla.AutoComplete.Show(_sortedTableNames);
                        break;
                    case CommandType.StoredProcedure:
                        if (_sortedStoredProceduresNames == null) return;
                        if (_sortedStoredProceduresNames.Count != 0) m_selectQueryScintilla.AutoComplete.List.Clear();
                        m_selectQueryScintilla.AutoComplete.Show(_sortedStoredProceduresNames);
                        m_selectQueryScintilla.AutoComplete.Show(_sortedStoredProceduresNames);
                        break;
                }

            }
        }

        /// <summary>
        /// Unlike the select editor, an empty list gets a "&lt;None&gt;" entry. The entry is added
        /// to the shared field, so it also appears in the select editor's list until LoadSortedData
        /// replaces the list.
        /// </summary>
        private void OnUpdateQueryScintillaKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Space && e.Modifiers == Keys.Control)
            {
                switch (m_dataAdapter.UpdateCommand.CommandType)
                {
                    case CommandType.Text:
                    case CommandType.TableDirect:
                        if (_sortedTableNames == null) return;
                        if (_sortedTableNames.Count == 0) _sortedTableNames.Add("<None>");
                        else m_updateQueryScintilla.AutoComplete.List.Clear();
                        m_updateQueryScintilla.AutoComplete.Show(_sortedTableNames);
                        break;
                    case CommandType.StoredProcedure:
                        if (_sortedStoredProceduresNames == null) return;
                        if (_sortedStoredProceduresNames.Count == 0) _sortedStoredProceduresNames.Add("<None>");
                        else m_updateQueryScintilla.AutoComplete.List.Clear();
                        m_updateQueryScintilla.AutoComplete.Show(_sortedStoredProceduresNames);
                        break;
                }

            }
        }

        /// <summary>
        /// The snapshot is built only when there are subscribers, so the public properties are not
        /// refreshed when nobody listens.
        /// </summary>
        private void SendDataChangedEvent()
        {
            if (DataChanged == null)
            {
                return;
            }

            UpdateBeforeSendDataChangedEvent();
            DataChanged(this);
        }

        /// <summary>
        /// F5 runs the select query just as the Run button does. The key is marked handled before
        /// the base class raises KeyDown.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F5)
            {
                Validate();
                RunQuery();
                ValidateInput(m_selectQueryScintilla);
                e.Handled = true;
            }
            base.OnKeyDown(e);
        }

        /// <summary>
        /// Re-checks the grid error once the grid has been validated.
        /// </summary>
        private void OnDataGridValidated(object sender, EventArgs e)
        {
            ValidateDataGrid();
        }

        /// <summary>
        /// When disposing with components present, pending edits are committed through EndEdit
        /// before the components are released. Handlers are detached on every path.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    EndEdit();
                    components.Dispose();
                }
            }
            UnAdvise();

            base.Dispose(disposing);
        }
        #endregion

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Designer layout. Resources supply sizes, docking and texts. Both query editors use the
        /// mssql Scintilla language with word wrapping, and the tab, button and grid event handlers
        /// are attached here.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SqlCommandEditor));
            this.m_topPanel = new Panel();
            this.m_queryTabControl = new TabControl();
            this.m_SelectCommandTabPage = new TabPage();
            this.m_RunButton = new Button();
            this.m_fillParametersButton = new Button();
            this.m_selectCommandTypeComboBox = new ComboBox();
            this.m_selectCommandTypeLabel = new Label();
            this.m_selectQueryScintilla = new Scintilla();
            this.m_UpdateCommandTabPage = new TabPage();
            this.m_ExecButton = new Button();
            this.m_сreateUpdateButton = new Button();
            this.m_updateParametersButton = new Button();
            this.m_updateCommandTypeComboBox = new ComboBox();
            this.m_updateQueryScintilla = new Scintilla();
            this.m_updateCommnadTypeLabel = new Label();
            this.m_DeleteCommnadTabPage = new TabPage();
            this.m_deleteQueryTextBox = new TextBox();
            this.m_InsertCommnadTabPage = new TabPage();
            this.m_insertQueryTextBox = new TextBox();
            this.m_splitter = new Splitter();
            this.m_errorProvider = new ErrorProvider(this.components);
            this.m_bottomPanel = new Panel();
            this.m_resultsTabControl = new TabControl();
            this.m_parametersTabPage = new TabPage();
            this.m_iDataParameterEditorControl = new IDataParameterCollectionEditorControl();
            this.m_resultsTabPage = new TabPage();
            this.m_dataGrid = new DataGridView();
            this.m_topPanel.SuspendLayout();
            this.m_queryTabControl.SuspendLayout();
            this.m_SelectCommandTabPage.SuspendLayout();
            this.m_UpdateCommandTabPage.SuspendLayout();
            this.m_DeleteCommnadTabPage.SuspendLayout();
            this.m_InsertCommnadTabPage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_errorProvider)).BeginInit();
            this.m_bottomPanel.SuspendLayout();
            this.m_resultsTabControl.SuspendLayout();
            this.m_parametersTabPage.SuspendLayout();
            this.m_resultsTabPage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_dataGrid)).BeginInit();
            this.SuspendLayout();
            // 
            // m_topPanel
            // 
            this.m_topPanel.AccessibleDescription = null;
            this.m_topPanel.AccessibleName = null;
            resources.ApplyResources(this.m_topPanel, "m_topPanel");
            this.m_topPanel.BackgroundImage = null;
            this.m_topPanel.Controls.Add(this.m_queryTabControl);
            this.m_errorProvider.SetError(this.m_topPanel, resources.GetString("m_topPanel.Error"));
            this.m_topPanel.Font = null;
            this.m_topPanel.Name = "m_topPanel";
            // 
            // m_queryTabControl
            // 
            this.m_queryTabControl.AccessibleDescription = null;
            this.m_queryTabControl.AccessibleName = null;
            resources.ApplyResources(this.m_queryTabControl, "m_queryTabControl");
            this.m_queryTabControl.BackgroundImage = null;
            this.m_queryTabControl.Controls.Add(this.m_SelectCommandTabPage);
            this.m_queryTabControl.Controls.Add(this.m_UpdateCommandTabPage);
            this.m_errorProvider.SetError(this.m_queryTabControl, resources.GetString("m_queryTabControl.Error"));
            this.m_queryTabControl.Font = null;
            this.m_queryTabControl.Name = "m_queryTabControl";
            this.m_queryTabControl.SelectedIndex = 0;
            this.m_queryTabControl.SelectedIndexChanged += new EventHandler(this.OnQueryTabControlSelectedIndexChanged);
            // 
            // m_SelectCommandTabPage
            // 
            this.m_SelectCommandTabPage.AccessibleDescription = null;
            this.m_SelectCommandTabPage.AccessibleName = null;
            resources.ApplyResources(this.m_SelectCommandTabPage, "m_SelectCommandTabPage");
            this.m_SelectCommandTabPage.BackColor = System.Drawing.SystemColors.Control;
            this.m_SelectCommandTabPage.BackgroundImage = null;
            this.m_SelectCommandTabPage.Controls.Add(this.m_RunButton);
            this.m_SelectCommandTabPage.Controls.Add(this.m_fillParametersButton);
            this.m_SelectCommandTabPage.Controls.Add(this.m_selectCommandTypeComboBox);
            this.m_SelectCommandTabPage.Controls.Add(this.m_selectCommandTypeLabel);
            this.m_SelectCommandTabPage.Controls.Add(this.m_selectQueryScintilla);
            this.m_errorProvider.SetError(this.m_SelectCommandTabPage, resources.GetString("m_SelectCommandTabPage.Error"));
            this.m_SelectCommandTabPage.Font = null;
            this.m_SelectCommandTabPage.Name = "m_SelectCommandTabPage";
            // 
            // m_RunButton
            // 
            this.m_RunButton.AccessibleDescription = null;
            this.m_RunButton.AccessibleName = null;
            resources.ApplyResources(this.m_RunButton, "m_RunButton");
            this.m_RunButton.BackgroundImage = null;
            this.m_errorProvider.SetError(this.m_RunButton, resources.GetString("m_RunButton.Error"));
            this.m_RunButton.Font = null;
            this.m_RunButton.Name = "m_RunButton";
            this.m_RunButton.Click += new EventHandler(this.OnRunButtonClick);
            // 
            // m_fillParametersButton
            // 
            this.m_fillParametersButton.AccessibleDescription = null;
            this.m_fillParametersButton.AccessibleName = null;
            resources.ApplyResources(this.m_fillParametersButton, "m_fillParametersButton");
            this.m_fillParametersButton.BackgroundImage = null;
            this.m_errorProvider.SetError(this.m_fillParametersButton, resources.GetString("m_fillParametersButton.Error"));
            this.m_fillParametersButton.Font = null;
            this.m_fillParametersButton.Name = "m_fillParametersButton";
            this.m_fillParametersButton.Click += new EventHandler(this.OnSelectParametersButtonClick);
            // 
            // m_selectCommandTypeComboBox
            // 
            this.m_selectCommandTypeComboBox.AccessibleDescription = null;
            this.m_selectCommandTypeComboBox.AccessibleName = null;
            resources.ApplyResources(this.m_selectCommandTypeComboBox, "m_selectCommandTypeComboBox");
            this.m_selectCommandTypeComboBox.BackgroundImage = null;
            this.m_selectCommandTypeComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.m_errorProvider.SetError(this.m_selectCommandTypeComboBox, resources.GetString("m_selectCommandTypeComboBox.Error"));
            this.m_selectCommandTypeComboBox.Font = null;
            this.m_selectCommandTypeComboBox.Name = "m_selectCommandTypeComboBox";
            // 
            // m_selectCommandTypeLabel
            // 
            this.m_selectCommandTypeLabel.AccessibleDescription = null;
            this.m_selectCommandTypeLabel.AccessibleName = null;
            resources.ApplyResources(this.m_selectCommandTypeLabel, "m_selectCommandTypeLabel");
            this.m_errorProvider.SetError(this.m_selectCommandTypeLabel, resources.GetString("m_selectCommandTypeLabel.Error"));
            this.m_selectCommandTypeLabel.Font = null;
            this.m_selectCommandTypeLabel.Name = "m_selectCommandTypeLabel";
            // 
            // m_selectQueryScintilla
            // 
            this.m_selectQueryScintilla.Name = "m_selectQueryScintilla";
            this.m_selectQueryScintilla.Text = "";
            this.m_selectQueryScintilla.Dock = DockStyle.Fill;
            this.m_selectQueryScintilla.LineWrapping.Mode = LineWrappingMode.Word;
            this.m_selectQueryScintilla.ConfigurationManager.Language = "mssql";
            // 
            // m_UpdateCommandTabPage
            // 
            this.m_UpdateCommandTabPage.AccessibleDescription = null;
            this.m_UpdateCommandTabPage.AccessibleName = null;
            resources.ApplyResources(this.m_UpdateCommandTabPage, "m_UpdateCommandTabPage");
            this.m_UpdateCommandTabPage.BackColor = System.Drawing.SystemColors.Control;
            this.m_UpdateCommandTabPage.BackgroundImage = null;
            this.m_UpdateCommandTabPage.Controls.Add(this.m_ExecButton);
            this.m_UpdateCommandTabPage.Controls.Add(this.m_сreateUpdateButton);
            this.m_UpdateCommandTabPage.Controls.Add(this.m_updateParametersButton);
            this.m_UpdateCommandTabPage.Controls.Add(this.m_updateCommandTypeComboBox);
            this.m_UpdateCommandTabPage.Controls.Add(this.m_updateQueryScintilla);
            this.m_UpdateCommandTabPage.Controls.Add(this.m_updateCommnadTypeLabel);
            this.m_errorProvider.SetError(this.m_UpdateCommandTabPage, resources.GetString("m_UpdateCommandTabPage.Error"));
            this.m_UpdateCommandTabPage.Font = null;
            this.m_UpdateCommandTabPage.Name = "m_UpdateCommandTabPage";
            // 
            // m_ExecButton
            // 
            this.m_ExecButton.AccessibleDescription = null;
            this.m_ExecButton.AccessibleName = null;
            resources.ApplyResources(this.m_ExecButton, "m_ExecButton");
            this.m_ExecButton.BackgroundImage = null;
            this.m_errorProvider.SetError(this.m_ExecButton, resources.GetString("m_ExecButton.Error"));
            this.m_ExecButton.Font = null;
            this.m_ExecButton.Name = "m_ExecButton";
            this.m_ExecButton.Click += new EventHandler(this.OnExecButtonClick);
            // 
            // m_сreateUpdateButton
            // 
            this.m_сreateUpdateButton.AccessibleDescription = null;
            this.m_сreateUpdateButton.AccessibleName = null;
            resources.ApplyResources(this.m_сreateUpdateButton, "m_сreateUpdateButton");
            this.m_сreateUpdateButton.BackgroundImage = null;
            this.m_errorProvider.SetError(this.m_сreateUpdateButton, resources.GetString("m_сreateUpdateButton.Error"));
            this.m_сreateUpdateButton.Font = null;
            this.m_сreateUpdateButton.Name = "m_сreateUpdateButton";
            this.m_сreateUpdateButton.Click += new EventHandler(this.OnCreateUpdateButtonClick);
            // 
            // m_updateParametersButton
            // 
            this.m_updateParametersButton.AccessibleDescription = null;
            this.m_updateParametersButton.AccessibleName = null;
            resources.ApplyResources(this.m_updateParametersButton, "m_updateParametersButton");
            this.m_updateParametersButton.BackgroundImage = null;
            this.m_errorProvider.SetError(this.m_updateParametersButton, resources.GetString("m_updateParametersButton.Error"));
            this.m_updateParametersButton.Font = null;
            this.m_updateParametersButton.Name = "m_updateParametersButton";
            this.m_updateParametersButton.Click += new EventHandler(this.OnUpdateParametersButtonClick);
            // 
            // m_updateCommandTypeComboBox
            // 
            this.m_updateCommandTypeComboBox.AccessibleDescription = null;
            this.m_updateCommandTypeComboBox.AccessibleName = null;
            resources.ApplyResources(this.m_updateCommandTypeComboBox, "m_updateCommandTypeComboBox");
            this.m_updateCommandTypeComboBox.BackgroundImage = null;
            this.m_updateCommandTypeComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.m_errorProvider.SetError(this.m_updateCommandTypeComboBox, resources.GetString("m_updateCommandTypeComboBox.Error"));
            this.m_updateCommandTypeComboBox.Font = null;
            this.m_updateCommandTypeComboBox.Name = "m_updateCommandTypeComboBox";
            // 
            // m_updateQueryScintilla
            // 
            this.m_updateQueryScintilla.Name = "m_updateQueryScintilla";
            this.m_updateQueryScintilla.Text = "";
            this.m_updateQueryScintilla.Dock = DockStyle.Fill;
            this.m_updateQueryScintilla.LineWrapping.Mode = LineWrappingMode.Word;
            this.m_updateQueryScintilla.ConfigurationManager.Language = "mssql";
            // 
            // m_updateCommnadTypeLabel
            // 
            this.m_updateCommnadTypeLabel.AccessibleDescription = null;
            this.m_updateCommnadTypeLabel.AccessibleName = null;
            resources.ApplyResources(this.m_updateCommnadTypeLabel, "m_updateCommnadTypeLabel");
            this.m_errorProvider.SetError(this.m_updateCommnadTypeLabel, resources.GetString("m_updateCommnadTypeLabel.Error"));
            this.m_updateCommnadTypeLabel.Font = null;
            this.m_updateCommnadTypeLabel.Name = "m_updateCommnadTypeLabel";
            // 
            // m_DeleteCommnadTabPage
            // 
            this.m_DeleteCommnadTabPage.AccessibleDescription = null;
            this.m_DeleteCommnadTabPage.AccessibleName = null;
            resources.ApplyResources(this.m_DeleteCommnadTabPage, "m_DeleteCommnadTabPage");
            this.m_DeleteCommnadTabPage.BackgroundImage = null;
            this.m_DeleteCommnadTabPage.Controls.Add(this.m_deleteQueryTextBox);
            this.m_errorProvider.SetError(this.m_DeleteCommnadTabPage, resources.GetString("m_DeleteCommnadTabPage.Error"));
            this.m_DeleteCommnadTabPage.Font = null;
            this.m_DeleteCommnadTabPage.Name = "m_DeleteCommnadTabPage";
            // 
            // m_deleteQueryTextBox
            // 
            this.m_deleteQueryTextBox.AcceptsReturn = true;
            this.m_deleteQueryTextBox.AcceptsTab = true;
            this.m_deleteQueryTextBox.AccessibleDescription = null;
            this.m_deleteQueryTextBox.AccessibleName = null;
            resources.ApplyResources(this.m_deleteQueryTextBox, "m_deleteQueryTextBox");
            this.m_deleteQueryTextBox.BackgroundImage = null;
            this.m_errorProvider.SetError(this.m_deleteQueryTextBox, resources.GetString("m_deleteQueryTextBox.Error"));
            this.m_deleteQueryTextBox.Name = "m_deleteQueryTextBox";
            // 
            // m_InsertCommnadTabPage
            // 
            this.m_InsertCommnadTabPage.AccessibleDescription = null;
            this.m_InsertCommnadTabPage.AccessibleName = null;
            resources.ApplyResources(this.m_InsertCommnadTabPage, "m_InsertCommnadTabPage");
            this.m_InsertCommnadTabPage.BackgroundImage = null;
            this.m_InsertCommnadTabPage.Controls.Add(this.m_insertQueryTextBox);
            this.m_errorProvider.SetError(this.m_InsertCommnadTabPage, resources.GetString("m_InsertCommnadTabPage.Error"));
            this.m_InsertCommnadTabPage.Font = null;
            this.m_InsertCommnadTabPage.Name = "m_InsertCommnadTabPage";
            // 
            // m_insertQueryTextBox
            // 
            this.m_insertQueryTextBox.AcceptsReturn = true;
            this.m_insertQueryTextBox.AcceptsTab = true;
            this.m_insertQueryTextBox.AccessibleDescription = null;
            this.m_insertQueryTextBox.AccessibleName = null;
            resources.ApplyResources(this.m_insertQueryTextBox, "m_insertQueryTextBox");
            this.m_insertQueryTextBox.BackgroundImage = null;
            this.m_errorProvider.SetError(this.m_insertQueryTextBox, resources.GetString("m_insertQueryTextBox.Error"));
            this.m_insertQueryTextBox.Name = "m_insertQueryTextBox";
            // 
            // m_splitter
            // 
            this.m_splitter.AccessibleDescription = null;
            this.m_splitter.AccessibleName = null;
            resources.ApplyResources(this.m_splitter, "m_splitter");
            this.m_splitter.BackgroundImage = null;
            this.m_errorProvider.SetError(this.m_splitter, resources.GetString("m_splitter.Error"));
            this.m_splitter.Font = null;
            this.m_splitter.Name = "m_splitter";
            this.m_splitter.TabStop = false;
            // 
            // m_errorProvider
            // 
            this.m_errorProvider.ContainerControl = this;
            resources.ApplyResources(this.m_errorProvider, "m_errorProvider");
            // 
            // m_bottomPanel
            // 
            this.m_bottomPanel.AccessibleDescription = null;
            this.m_bottomPanel.AccessibleName = null;
            resources.ApplyResources(this.m_bottomPanel, "m_bottomPanel");
            this.m_bottomPanel.BackgroundImage = null;
            this.m_bottomPanel.Controls.Add(this.m_resultsTabControl);
            this.m_errorProvider.SetError(this.m_bottomPanel, resources.GetString("m_bottomPanel.Error"));
            this.m_bottomPanel.Font = null;
            this.m_bottomPanel.Name = "m_bottomPanel";
            // 
            // m_resultsTabControl
            // 
            this.m_resultsTabControl.AccessibleDescription = null;
            this.m_resultsTabControl.AccessibleName = null;
            resources.ApplyResources(this.m_resultsTabControl, "m_resultsTabControl");
            this.m_resultsTabControl.BackgroundImage = null;
            this.m_resultsTabControl.Controls.Add(this.m_parametersTabPage);
            this.m_resultsTabControl.Controls.Add(this.m_resultsTabPage);
            this.m_errorProvider.SetError(this.m_resultsTabControl, resources.GetString("m_resultsTabControl.Error"));
            this.m_resultsTabControl.Font = null;
            this.m_resultsTabControl.Name = "m_resultsTabControl";
            this.m_resultsTabControl.SelectedIndex = 0;
            // 
            // m_parametersTabPage
            // 
            this.m_parametersTabPage.AccessibleDescription = null;
            this.m_parametersTabPage.AccessibleName = null;
            resources.ApplyResources(this.m_parametersTabPage, "m_parametersTabPage");
            this.m_parametersTabPage.BackColor = System.Drawing.SystemColors.Control;
            this.m_parametersTabPage.BackgroundImage = null;
            this.m_parametersTabPage.Controls.Add(this.m_iDataParameterEditorControl);
            this.m_errorProvider.SetError(this.m_parametersTabPage, resources.GetString("m_parametersTabPage.Error"));
            this.m_parametersTabPage.Font = null;
            this.m_parametersTabPage.Name = "m_parametersTabPage";
            // 
            // m_iDataParameterEditorControl
            // 
            this.m_iDataParameterEditorControl.AccessibleDescription = null;
            this.m_iDataParameterEditorControl.AccessibleName = null;
            resources.ApplyResources(this.m_iDataParameterEditorControl, "m_iDataParameterEditorControl");
            this.m_iDataParameterEditorControl.BackgroundImage = null;
            this.m_iDataParameterEditorControl.CommandParametersMap = null;
            this.m_errorProvider.SetError(this.m_iDataParameterEditorControl, resources.GetString("m_iDataParameterEditorControl.Error"));
            this.m_iDataParameterEditorControl.Font = null;
            this.m_iDataParameterEditorControl.Name = "m_iDataParameterEditorControl";
            this.m_iDataParameterEditorControl.Parameters = null;
            this.m_iDataParameterEditorControl.presentationParameterDescriptors = null;
            // 
            // m_resultsTabPage
            // 
            this.m_resultsTabPage.AccessibleDescription = null;
            this.m_resultsTabPage.AccessibleName = null;
            resources.ApplyResources(this.m_resultsTabPage, "m_resultsTabPage");
            this.m_resultsTabPage.BackColor = System.Drawing.SystemColors.Control;
            this.m_resultsTabPage.BackgroundImage = null;
            this.m_resultsTabPage.Controls.Add(this.m_dataGrid);
            this.m_errorProvider.SetError(this.m_resultsTabPage, resources.GetString("m_resultsTabPage.Error"));
            this.m_resultsTabPage.Font = null;
            this.m_resultsTabPage.Name = "m_resultsTabPage";
            // 
            // m_dataGrid
            // 
            this.m_dataGrid.AccessibleDescription = null;
            this.m_dataGrid.AccessibleName = null;
            resources.ApplyResources(this.m_dataGrid, "m_dataGrid");
            this.m_dataGrid.BackgroundImage = null;
            this.m_errorProvider.SetError(this.m_dataGrid, resources.GetString("m_dataGrid.Error"));
            this.m_dataGrid.Name = "m_dataGrid";
            this.m_dataGrid.Validated += new EventHandler(this.OnDataGridValidated);
            // 
            // SqlCommandEditor
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.BackgroundImage = null;
            this.Controls.Add(this.m_bottomPanel);
            this.Controls.Add(this.m_splitter);
            this.Controls.Add(this.m_topPanel);
            this.m_errorProvider.SetError(this, resources.GetString("$this.Error"));
            this.Font = null;
            this.MinimumSize = new System.Drawing.Size(300, 300);
            this.Name = "SqlCommandEditor";
            this.m_topPanel.ResumeLayout(false);
            this.m_queryTabControl.ResumeLayout(false);
            this.m_SelectCommandTabPage.ResumeLayout(false);
            this.m_SelectCommandTabPage.PerformLayout();
            this.m_UpdateCommandTabPage.ResumeLayout(false);
            this.m_UpdateCommandTabPage.PerformLayout();
            this.m_DeleteCommnadTabPage.ResumeLayout(false);
            this.m_DeleteCommnadTabPage.PerformLayout();
            this.m_InsertCommnadTabPage.ResumeLayout(false);
            this.m_InsertCommnadTabPage.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_errorProvider)).EndInit();
            this.m_bottomPanel.ResumeLayout(false);
            this.m_resultsTabControl.ResumeLayout(false);
            this.m_parametersTabPage.ResumeLayout(false);
            this.m_resultsTabPage.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_dataGrid)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        /// <summary>
        /// The sender is the editor, whose public command properties were refreshed just before the
        /// call.
        /// </summary>
        public delegate void DataChangedHandler(object sender);
    }
}
