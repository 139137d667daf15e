/*
 * Runs a dialog that edits one DataGroup: its name, select and update command text and type,
 * pooling period and date-time kind. The constructors build the two Scintilla editors, then
 * Initialize binds the combo boxes, creates a data adapter and command builder from the group,
 * starts an edit on writable groups, and loads table and procedure names for Ctrl+Space
 * completion. Editor and combo changes go straight into the adapter's select and update commands.
 * EndCurrentEdit copies those commands back into the group and calls EndEdit, on OK close or on
 * the handled command. UpdateUI runs after almost every change, and because it reads HasErrors it
 * also revalidates and refreshes the error icons.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Diagnostics;
using System.Windows.Forms;

using Ralvatix.Tools;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.UndoServices;

using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.SQLConnector.DataAccess;
using Ralvatix.ObjectModel.SQLConnector.Resources;

using Ralvatix.InterfaceProvider;

using ScintillaNET;

namespace Ralvatix.ObjectModel.SQLConnector.Design
{
	/// <summary>
	/// DataGroup editor Dialog
	/// </summary>
	internal partial class	AddNewDataGroupFrom
		:	System.Windows.Forms.Form
	{
		/// <summary>
		/// Help topic shared by the form's help keyword (F1) and the Help button.
		/// </summary>
		private const string	HelpTopicName	=	"datagrouppropertys.htm";

		/// <summary>
		/// Cached group name behind DataGroupName; only the DataGroup constructor fills it, so a
		/// group created from a connector starts with an empty name box.
		/// </summary>
		private string	m_name	=	String.Empty;

		#region Construction
		/// <summary>
		/// Shared constructor that the other two chain to; it leaves m_dataGroup and m_dataAdapter
		/// unset, so it must not call UpdateUI itself.
		/// </summary>
		public	AddNewDataGroupFrom(
			)
		{
			InitializeComponent();

			// The query editors are created here and docked to fill their tab pages, next to the
			// buttons and combo box the designer placed there.
			m_selectQueryScintilla	=	new Scintilla
											{
												Dock = System.Windows.Forms.DockStyle.Fill
											};
			m_SelectCommnadTabPage.Controls.Add
				(
					m_selectQueryScintilla
				);

			m_updateQueryScintilla	=	new Scintilla
											{
												Dock = System.Windows.Forms.DockStyle.Fill
											};
			m_UpdateCommnadTabPage.Controls.Add
				(
					m_updateQueryScintilla
				);

			// The range 100 to 100000 matches the bounds checked in ValidatePoolingPeriod.
			// NumericUpDown lifts Value to a new Minimum, so the designer's value of 1 becomes
			// 100. Any later Value outside this range makes NumericUpDown throw.
			m_poolingPeriodControl.Maximum	=	new decimal( 100000 );
			m_poolingPeriodControl.Minimum	=	new decimal( 100 );
			m_poolingPeriodControl.Enabled	=   m_queryTabControl.SelectedTab == m_SelectCommnadTabPage;

			// Top-right placement for the grid and tab control icons, replacing the alignment
			// loaded from resources.
			m_errorProvider.SetIconAlignment
				(
					m_dataGrid,
					System.Windows.Forms.ErrorIconAlignment.TopRight
				);
			m_errorProvider.SetIconAlignment
				(
					m_queryTabControl,
					System.Windows.Forms.ErrorIconAlignment.TopRight
				);
			m_helpProvider.HelpNamespace	=	HelpUtilities.GetHelpFileName();
			m_helpProvider.SetHelpNavigator
				(
					this,
					System.Windows.Forms.HelpNavigator.Topic
				);
			m_helpProvider.SetHelpKeyword
				(
					this,
					HelpTopicName
				);
		}

		/// <summary>
		/// New-group path. With m_name left empty the name box is empty, so the first UpdateUI call
		/// marks the name invalid through HasErrors and OK starts disabled. Initialize must run
		/// before UpdateUI, because UpdateUI reads m_dataAdapter.
		/// </summary>
		public	AddNewDataGroupFrom(
			SQLConnector connector
			):
			this()
		{
			m_dataGroup	=	DataGroup.Create( connector );
			Initialize( m_dataGroup );
			AdviseToGroup();
			UpdateUI();
		}

		/// <summary>
		/// Edit path for an existing group; the name is cached before Initialize so the name box
		/// shows it.
		/// </summary>
		public	AddNewDataGroupFrom(
			DataGroup	dataGroup
			):
			this()
		{
			m_dataGroup	=	dataGroup;

			m_name	=	dataGroup.Name;

			Initialize( m_dataGroup );
			AdviseToGroup();
			UpdateUI();
		}
		#endregion Construction

		#region Properties
		public	DataGroup		DataGroup
		{
			get
			{
				return	m_dataGroup;
			}
		}
		/// <summary>
		/// The setter keeps three copies of the name in step: the field, the text box and the
		/// group. Setting the box's text can re-enter NameTextBox_TextChanged, whose equality check
		/// stops there because m_name already matches.
		/// </summary>
		public string	DataGroupName
		{
			get{ return m_name; }
			set
			{
				m_name	=	value;

				m_nameTextBox.Text	=	m_name;

				m_dataGroup.Name	=	value;

				ValidateNameTextBox();
			}
		}
		/// <summary>
		/// Null until a query result is bound to the grid; UpdateUI and RunQuery use this null as
		/// "no results".
		/// </summary>
		private	System.Windows.Forms.CurrencyManager	CurrencyManager
		{
			get
			{
				if ( m_dataGrid.DataSource	==	null ) return	null;

				return	this.BindingContext[m_dataGrid.DataSource, m_dataGrid.DataMember] as System.Windows.Forms.CurrencyManager;
			}
		}
		/// <summary>
		/// The result table's view as seen through the binding; null when the grid has no data
		/// source.
		/// </summary>
		private	System.Data.DataView		DataView
		{
			get
			{
				if ( CurrencyManager	==	null ) return	null;

				return	CurrencyManager.List as System.Data.DataView;
			}
		}
		public	bool	IsDirty
		{
			get{ return IsDirtyControls || m_iDataParameterEditorControl.IsDirty; }
		}
		/// <summary>
		/// True when any of six editor values differs from the group's stored value. All equalities
		/// joined by &amp;&amp; map to false through the conditional, and any mismatch maps to
		/// true. For example, a pooling period changed from 1000 to 2000 fails that comparison and
		/// returns true. Both command type combos and the date-time kind combo must have a selected
		/// value, because SelectedValue is dereferenced directly.
		/// </summary>
		private	bool	IsDirtyControls
		{
			get
			{
				return
						m_selectCommandTypeComboBox. SelectedValue.Equals
							(
								m_dataGroup.SelectCommandType
							)  &&
    					m_updateCommandTypeComboBox. SelectedValue.Equals
							(
								m_dataGroup.UpdateCommandType
							) &&
						m_selectQueryScintilla.Text.Equals
							(
								m_dataGroup.SelectCommandText
							) &&
						m_updateQueryScintilla.Text.Equals
							(
								m_dataGroup.UpdateCommandText
							)	&&
						m_poolingPeriodControl.Value.Equals
							(
								(decimal)m_dataGroup.PoolingPeriod
							) &&
						_comboBoxDateTimeKind.SelectedValue.Equals
							(
								m_dataGroup.DateTimeKind
							)
							?
								false
							:
							    true;
			}
		}
		/// <summary>
		/// Form.Validate first raises validation on the focused control. ValidateInput then reruns
		/// every check against the select editor, and only the four error strings tested below
		/// decide the result. Because UpdateUI reads this property, every UI refresh also refreshes
		/// the error icons.
		/// </summary>
		public	bool	HasErrors
		{
			get
			{
				Validate();

				ValidateInput( m_selectQueryScintilla );
				
				if
				(
					!m_errorProvider.GetError( m_dataGrid ).Equals( String.Empty )					||
					!m_errorProvider.GetError(	m_queryTabControl ).Equals( String.Empty )			||
					!m_errorProvider.GetError(	m_nameTextBox ).Equals( String.Empty )				||
					!m_errorProvider.GetError(	m_selectQueryScintilla ).Equals( String.Empty )
				)
				{
					return	true;
				}
				else
				{
					return	false;
				}
			}
		}
		/// <summary>
		/// Follows the current project's undo policy, or Disabled when no project instance exists.
		/// </summary>
		public	UndoPolicy	SpecialUndoPolicy
		{
			get
			{
				Ralvatix.ObjectModel.ProjectManaging.Project	project	=	Ralvatix.ObjectModel.ProjectManaging.Project.Instance;

				if	(	project	!=	null )
				{
					return	project.UndoPolicy;
				}
				else
				{
					return	UndoPolicy.Disabled;
				}
			}
		}
		#endregion	Properties

		#region ICommandAsynchronousHandler Implementation
		/// <summary>
		/// The GUID is compared as an upper-case string, and only one command is handled; others
		/// are ignored. A failed commit is logged as a warning and not rethrown, so the caller
		/// never sees it.
		/// </summary>
		public	void	OnCommand
					(
						Command command
					)
		{
			if ( command	==	null )
			{
				throw new	ArgumentNullException( "command", Strings.ArgumentNull );
			}

			switch ( command.GUID.ToString().ToUpper() )
			{
				case "2061D971-095B-4610-8444-325FDA5F70D8":	//	PART - Propertys command
					{
						try
						{
							EndCurrentEdit();
						}
						catch	( Exception e )
						{
							Log.TraceWarning( SQLConnector.Trace, e, this );
						}
					}
					break;
			}
		}
		/// <summary>
		/// Every command is reported as available, context menus are never handled here, and the
		/// selected item is always the edited group, whatever the context.
		/// </summary>
		public	bool	CheckCommand
					(
						Command	cmd
					)
		{
			return	true;
		}
		public	void	OnUIUpdate
					(
						Command	cmd
					)
		{
		}
		public	bool	OnInitContextMenu
					(
						System.Drawing.Point	point,
						ContextMenuInfo			contextMenuInfo
					)
		{
			return	false;
		}
		public	object GetSelectedItem
					(
						object	context
					)
		{
			return	m_dataGroup;
		}
		#endregion ICommandAsynchronousHandler Implementation

		#region Implementation
		/// <summary>
		/// The order matters. Both the adapter and the editors' text must exist before the change
		/// handlers are attached, because those handlers write into m_dataAdapter and call
		/// UpdateUI. Initial values are therefore assigned before subscribing, so the setup does
		/// not trigger them.
		/// </summary>
		private void Initialize(
				DataGroup dataGroup
				)
		{
			m_selectCommandTypeComboBox.DisplayMember	=	"DisplayValue";
			m_selectCommandTypeComboBox.ValueMember		=	"Value";
            // The select and update combos get separate lists from the helper, built for this
            // connector's provider.
            m_selectCommandTypeComboBox.DataSource		=	SqlConnectorCommandHelper.GetUICommands( dataGroup.Connector.DataProvider );
			m_selectCommandTypeComboBox.SelectedValue	=	m_dataGroup.SelectCommandType;

			m_updateCommandTypeComboBox.DisplayMember	=	"DisplayValue";
			m_updateCommandTypeComboBox.ValueMember		=	"Value";
			m_updateCommandTypeComboBox.DataSource		=	SqlConnectorCommandHelper.GetUICommands( dataGroup.Connector.DataProvider );
			m_updateCommandTypeComboBox.SelectedValue	=	m_dataGroup.UpdateCommandType;

			m_nameTextBox.Text							=	DataGroupName;

			m_selectQueryScintilla.ConfigurationManager.Language	=	"mssql";
			m_updateQueryScintilla.ConfigurationManager.Language	=	"mssql";
			m_selectQueryScintilla.Text								=	m_dataGroup.SelectCommandText;
			m_updateQueryScintilla.Text								=	m_dataGroup.UpdateCommandText;

			// The command builder is tied to the adapter so GetUpdateCommand can later derive an
			// update statement from the adapter's select command.
			m_commnadBuilder							=	dataGroup.Connector.DataProvider.CreateCommandBuilder();

			m_dataAdapter								=	SqlConnectorCommandHelper.CreateAdapter( dataGroup );
			m_commnadBuilder.DataAdapter				=	m_dataAdapter;

			// The parameter editor starts on the select command's collection, matching the select
			// tab that is shown first.
			m_iDataParameterEditorControl.Parameters	=	m_dataAdapter.SelectCommand.Parameters;

			// Read-only groups get no BeginEdit, and FormClosing likewise skips EndEdit for them.
			if	( ! m_dataGroup.IsReadOnly )
			{
				m_dataGroup.BeginEdit();
			}

			m_selectCommandTypeComboBox.SelectedIndexChanged	+=	SelectCommandTypeComboBox_SelectedIndexChanged;
			m_updateCommandTypeComboBox.SelectedIndexChanged	+=	UpdateCommandTypeComboBox_SelectedIndexChanged;
			m_selectQueryScintilla.DocumentChange				+=	SelectQueryScintilla_DocumentChange;
			m_updateQueryScintilla.DocumentChange				+=	UpdateQueryScintilla_DocumentChange;
			m_selectQueryScintilla.KeyDown						+=	SelectQueryScintilla_KeyDown;
			m_updateQueryScintilla.KeyDown						+=	UpdateQueryScintilla_KeyDown;
            m_selectQueryScintilla.AutoCompleteAccepted			+= SelectQueryScintilla_AutoCompleteAccepted;
			m_updateQueryScintilla.AutoCompleteAccepted			+=	UpdateQueryScintilla_AutoCompleteAccepted;
			m_nameTextBox.TextChanged							+=	NameTextBox_TextChanged;
			// PoolingPeriod must lie within 100 to 100000 or NumericUpDown throws here. The
			// designer-wired ValueChanged handler revalidates it.
			m_poolingPeriodControl.Value						=	m_dataGroup.PoolingPeriod;
			m_selectQueryScintilla.Validating					+=	SelectQueryScintilla_Validating;
			
			// Each schema query opens its own connection; any failure yields an empty table, so
			// completion lists can be empty but never null at this point.
			string	connectionString = m_dataGroup.Connector.ConnectionString;
			DataTable	dataTable = GetSchemeData(connectionString, "Tables");
			DataTable	dataTableProc = GetSchemeData(connectionString, "Procedures");

			m_sortedTableNames = GetSortedListFromDataTable(dataTable, "TABLE_NAME");
			m_sortedStoredProceduresNames = GetSortedProceduresListFromDataTable(dataTableProc);

            // The date-time kind combo lists the DateTimeSpecify enum and selects the group's
            // stored kind.
            var dateTimeKindKeyValuePairs = EnumBinder.GetCollection(typeof(DateTimeSpecify));
            _comboBoxDateTimeKind.DataSource = dateTimeKindKeyValuePairs;
            _comboBoxDateTimeKind.DisplayMember = "DisplayValue";
            _comboBoxDateTimeKind.ValueMember = "Value";
            _comboBoxDateTimeKind.SelectedValue	= m_dataGroup.DateTimeKind;
        }
		/// <summary>
		/// The subscription is removed by UnAdvise from Dispose, so the group does not keep calling
		/// into a disposed form.
		/// </summary>
		private void AdviseToGroup()
		{
			m_dataGroup.IsReadOnlyChanged	+=	DataGroup_IsReadOnlyChanged;
		}
		/// <summary>
		/// Recomputes enabled states from the group's read-only flag, the editor text, the select
		/// command type and whether results are bound. OK is decided last from HasErrors,
		/// overriding the earlier assignments in both branches.
		/// </summary>
		private	void	UpdateUI()
		{
			if ( m_dataGroup.IsReadOnly )
			{
				// Dropping the results makes DataView null, which also keeps the create-update
				// button disabled below.
				m_dataGrid.DataSource						=	null;

				m_poolingPeriodControl.Enabled				=	false;
				m_selectQueryScintilla.Enabled				=	false;
                m_nameTextBox.Enabled						=	false;
				m_updateQueryScintilla.Enabled				=	false;
				
				
				m_deleteQueryTextBox.Enabled				=	false;
				m_insertQueryTextBox.Enabled				=	false;
				m_updateCommandTypeComboBox.Enabled			=	false;
				m_selectCommandTypeComboBox.Enabled			=	false;

				m_fillParametersButton.Enabled				=	false;
				m_updateParametersButton.Enabled			=	false;
				m_ExecButton.Enabled						=	false;
				m_сreateUpdateButton.Enabled				=	false;
				m_RunButton.Enabled							=	false;
				m_OKbutton.Enabled							=	false;

				m_iDataParameterEditorControl.IsReadOnly	=	true;

			}
			else
			{
				// The pooling period belongs to the select command, so it is editable only while
				// the select tab is shown.
				m_poolingPeriodControl.Enabled	=	m_queryTabControl.SelectedTab == m_SelectCommnadTabPage;

				m_selectQueryScintilla.Enabled				=	true;
				m_nameTextBox.Enabled						=	true;
				m_updateQueryScintilla.Enabled				=	true;

				m_deleteQueryTextBox.Enabled				=	true;
				m_insertQueryTextBox.Enabled				=	true;
				m_updateCommandTypeComboBox.Enabled			=	true;
				m_selectCommandTypeComboBox.Enabled			=	true;

				// Parameter filling and Exec need query text, because they parse or execute it.
				m_fillParametersButton.Enabled				=	! String.IsNullOrEmpty( m_selectQueryScintilla.Text );
				m_updateParametersButton.Enabled			=	! String.IsNullOrEmpty( m_updateQueryScintilla.Text );
				m_ExecButton.Enabled						=	! String.IsNullOrEmpty( m_updateQueryScintilla.Text );
				m_сreateUpdateButton.Enabled				=	true;
				m_RunButton.Enabled							=	true;
				m_OKbutton.Enabled							=	true;


				m_iDataParameterEditorControl.IsReadOnly	=	false;


				// Overrides the earlier true: Run needs non-empty select text.
				m_RunButton.Enabled							=	! String.IsNullOrEmpty( m_selectQueryScintilla.Text );
			}

			// An update command is derived only for Text or TableDirect selects, and only after a
			// query has produced results, that is when DataView is not null.
			if	(
					m_dataAdapter.SelectCommand.CommandType == System.Data.CommandType.TableDirect ||
					m_dataAdapter.SelectCommand.CommandType == System.Data.CommandType.Text
				)
			{
                if (DataView != null)
                {
                    m_сreateUpdateButton.Enabled = true;
                }
                else
                {
                    m_сreateUpdateButton.Enabled = false;
                }
            }
			else
			{
				m_сreateUpdateButton.Enabled	=	false;
			}

			m_OKbutton.Enabled  = ! HasErrors && ! m_dataGroup.IsReadOnly;
		}
		private void UnAdvise()
		{
			m_dataGroup.IsReadOnlyChanged	-=	DataGroup_IsReadOnlyChanged;
		}
		#endregion Implementation

		#region control's handlers
		/// <summary>
		/// Rolls back the edit begun in Initialize; nothing else in this form calls it.
		/// </summary>
		public void CancelCurrentEdit()
		{
			m_dataGroup.CancelEdit();
		}

		
		/// <summary>
		/// Values come from the adapter's commands, not the editors. The editors already push
		/// trimmed text into the adapter, and parameters exist only on the commands. The parameter
		/// editor's dirty flag is cleared only when the long process was not cancelled.
		/// </summary>
		private void EndCurrentEdit()
		{
			m_dataGroup.SelectCommandText		=	m_dataAdapter.SelectCommand.CommandText;
			m_dataGroup.SelectCommandType		=	m_dataAdapter.SelectCommand.CommandType;
			m_dataGroup.SelectCommandParameters	=	SqlConnectorCommandHelper.GetParameters( m_dataAdapter.SelectCommand );

			m_dataGroup.UpdateCommandText		=	m_dataAdapter.UpdateCommand.CommandText;
			m_dataGroup.UpdateCommandType		=	m_dataAdapter.UpdateCommand.CommandType;
			m_dataGroup.UpdateCommandParameters	=	SqlConnectorCommandHelper.GetParameters( m_dataAdapter.UpdateCommand );

			m_dataGroup.PoolingPeriod			=	(int)m_poolingPeriodControl.Value;
			m_dataGroup.DateTimeKind			=	(DateTimeSpecify)_comboBoxDateTimeKind.SelectedValue;

			m_dataGroup.EndEdit();
			if	( ! LongProcessUIStateRegistrator.IsCancelled )
			{
				ResetDirty();
			}
		}
		private void ResetDirty()
		{
			m_iDataParameterEditorControl.ResetDirty();
		}

		/// <summary>
		/// Shows the parameters tab, then rebuilds the command's parameters. If parameters exist,
		/// the user chooses: No keeps and shows them unchanged, Yes clears them first. Text
		/// commands are parsed locally. Stored procedures ask the server through DeriveParameters
		/// over a connection that is closed afterwards. Other command types return without
		/// rebinding the editor.
		/// </summary>
		private void FillCommnadParameters
			(
				IDbCommand	command,
				string		query
			)
		{
			m_resultsTabControl.SelectedTab	=	m_parametersTabPage;

			if	(	
					command.Parameters.Count > 0
				)
			{
				DialogResult	dialogResult	=	MessageBox.Show
															(
																Strings.ClearParameters,
																Strings.Warning,
																MessageBoxButtons.YesNo,
																MessageBoxIcon.Warning
															);
				if	( dialogResult	==	System.Windows.Forms.DialogResult.Yes )
				{
					command.Parameters.Clear();
				}
				else
				{
					m_iDataParameterEditorControl.Parameters	=	command.Parameters;
					return;
				}
			}

			switch ( command.CommandType )
			{
				case System.Data.CommandType.Text:
					{
						SyncCommand
							(
								command,
								query
							);
					}
					break;

				case System.Data.CommandType.StoredProcedure:
					{
						try
						{
							if	( command.Connection.State	!=	System.Data.ConnectionState.Open )
							{
								command.Connection.Open();
							}
							if	( command.Connection.State	==	System.Data.ConnectionState.Open )
							{
								// DeriveParameters needs an open connection, hence the state check
								// after Open.
								m_dataGroup.Connector.DataProvider.DeriveParameters( command );
							}
						}
						catch	( Exception e )
						{
							Log.TraceWarning( SQLConnector.Trace, e, this );
						}
						finally
						{
							command.Connection.Close();
						}

					}
					break;
				default:
					return;
			}
			m_iDataParameterEditorControl.Parameters	=	command.Parameters;
		}
		/// <summary>
		/// Reconciles the command's parameters with the names parsed from its text, so parameters
		/// that are still used keep their settings. For example, existing a and b with text that
		/// uses b and c remove a, keep b unchanged and add c with only its name set. Text without
		/// parameters clears the collection.
		/// </summary>
		private void SyncCommand
			(
				IDbCommand	command,
				string		commandText
			)
		{
			if	( HaveParameters( commandText ) )
			{
				List<string>	parameters	=	GetParameters( commandText );

				// Removing from the live collection while enumerating it would break enumeration,
				// so the loop walks a copy.
				IDataParameter[]	parametersArray	=	new IDataParameter[ command.Parameters.Count ];

				command.Parameters.CopyTo( parametersArray, 0 );

				foreach ( IDataParameter currentParameter in parametersArray )
				{
					if ( ! parameters.Contains( currentParameter.ParameterName ) )
					{
						command.Parameters.Remove( currentParameter );
					}
				}
				foreach ( string currentParameterName in parameters )
				{
					if ( ! command.Parameters.Contains( currentParameterName ) )
					{
						IDataParameter newParameter	= command.CreateParameter();
						
						newParameter.ParameterName	=	currentParameterName;

						command.Parameters.Add( newParameter );
					}
				}
			}
			else
			{
				command.Parameters.Clear();
			}
			command.CommandText	=	commandText.Trim();
			m_iDataParameterEditorControl.Parameters	=	command.Parameters;
		}
		private void ClearResults()
		{
			m_dataGrid.DataSource	=	null;

			UpdateUI();
		}
		/// <summary>
		/// The editor passed in decides which query must be non-empty; the grid, name and pooling
		/// checks always run.
		/// </summary>
		private void ValidateInput( Scintilla scintilla )
		{
			ValidateDataGrid();
			ValidateNameTextBox();
			ValidatePoolingPeriod();
			ValidateQueryScintilla( scintilla );

		}
		/// <summary>
		/// Fills a fresh table through the adapter, timing only the Fill call, and shows the row
		/// count and elapsed time in the status strip. On failure the grid is unbound and the
		/// failure text shown. The finally block switches to the results tab and refreshes the UI
		/// in both cases.
		/// </summary>
		private void RunQuery()
		{
			try
			{
				ClearResults();

				_toolStripStatusLabel_rows.Text = String.Empty;
				_toolStripStatusLabel_wait.Text =	 String.Empty;
				_toolStripStatusLabel_result.Text = String.Empty;

				using
					(
						System.Data.DataTable	table	=	new System.Data.DataTable(this.Name)
					)
				{
					Stopwatch	stopWatch	=	new Stopwatch();

					stopWatch.Start();
					m_dataAdapter.Fill( table );
					stopWatch.Stop();

					// The chosen DateTimeKind is stamped on the table's date values before
					// binding, so the grid shows the adjusted kind.
					SqlConnectorCommandHelper.SpecifyDateTime(table, GetSelectedDateTimeKind());
					m_dataGrid.DataSource	=	table;

					_toolStripStatusLabel_rows.Text = String.Format(Strings.Rows, table.Rows.Count);
					_toolStripStatusLabel_wait.Text =	stopWatch.Elapsed.ToString();
				}
				_toolStripStatusLabel_result.Text = Strings.QueryExecutedSuccess;
			}
			catch	( Exception e )
			{
				m_dataGrid.DataSource	=	null;

				Log.TraceWarning( SQLConnector.Trace, e, this );

				_toolStripStatusLabel_result.Text = Strings.QueryExecutedFailed;
			}
			finally
			{
                // Results are for viewing: adding and deleting rows through the grid is turned
                // off.
                if (DataView != null)
                {
                    DataView.AllowNew = false;
                    DataView.AllowDelete = false;
                }

                m_resultsTabControl.SelectedTab = m_resultsTabPage;

                UpdateUI();
            }
        }
		/// <summary>
		/// Sets the "run the query" message only when there are no results, the controls are dirty
		/// and the select text is empty. It clears the message once results exist. In any other
		/// case the current message is left as it was.
		/// </summary>
		private void ValidateDataGrid()
		{
			if	( DataView == null )
			{
				if ( IsDirtyControls  &&  String.IsNullOrEmpty( m_selectQueryScintilla.Text ) )
				{
					m_errorProvider.SetError
						(
							m_dataGrid,
							Strings.NeedToRunQuery
						);
				}
			}
			else
			{
				m_errorProvider.SetError
					(
						m_dataGrid,
						String.Empty
					);
			}
		}
		/// <summary>
		/// Takes object because it is also called with an event sender; an empty editor gets the
		/// "must not be empty" message, otherwise the message is cleared.
		/// </summary>
		private void ValidateQueryScintilla(
			object	scintilla
			)
		{
			m_errorProvider.SetError
				(
					( scintilla as Scintilla ),
					String.IsNullOrEmpty( ( scintilla as Scintilla ).Text )?
						Strings.QueryMustBeNotEmpty :
						""
				);
		}
		/// <summary>
		/// A name is rejected when empty or refused by PathUtilities.IsValidNameForOpcPathPart.
		/// </summary>
		private void ValidateNameTextBox()
		{
			if(
					String.IsNullOrEmpty( m_nameTextBox.Text ) ||
					! PathUtilities.IsValidNameForOpcPathPart( m_nameTextBox.Text )
				)
			{
				m_errorProvider.SetError
					(
						m_nameTextBox,
						Strings.NameNotValid
					);
			}
			else
			{
				m_errorProvider.SetError
					(
						m_nameTextBox,
						String.Empty
					);
			}
		}
		/// <summary>
		/// The bounds repeat the constructor's Minimum and Maximum. A value in range whose text was
		/// cleared still gets a message, because NumericUpDown keeps its last Value while the box
		/// is blank.
		/// </summary>
		private void ValidatePoolingPeriod()
		{
			if	(
					(
						( m_poolingPeriodControl.Value < 100 )	||
						( m_poolingPeriodControl.Value > 100000 )
					)
				)
			{
				m_errorProvider.SetError
					(
						m_poolingPeriodControl,
						String.Format
							(
								Strings.ArgumentOutOfRange,
								Strings.PoolingPeriod,
								m_poolingPeriodControl.Text,
								100,
								100000
							)
					);
			}
			else
			{
				if ( String.IsNullOrEmpty( m_poolingPeriodControl.Text ) )
				{
					m_errorProvider.SetError
						(
							m_poolingPeriodControl,
							Strings.PoolingPeriodDescription
						);
				}
				else
				{
					m_errorProvider.SetError
						(
							m_poolingPeriodControl,
							String.Empty
						);
				}
			}
		}
		/// <summary>
		/// Parameter detection and parsing are left to the connector's data provider, so their name
		/// syntax follows that provider.
		/// </summary>
		private	bool	HaveParameters
			(
				string 	commandText
			)
		{
            return m_dataGroup.Connector.DataProvider.HaveParameters(commandText);
		}
		private	List<string>	GetParameters
			(
				string 	commandText
			)
		{
            return m_dataGroup.Connector.DataProvider.GetParameters(commandText);
        }

		/// <summary>
		/// Opens a separate connection just for GetSchema, choosing the concrete connection type by
		/// provider name. A provider name not listed yields the empty table created above. Errors
		/// are written to the warnings log with the password masked, and the empty table is
		/// returned.
		/// </summary>
		private DataTable		GetSchemeData( string connectionString, string collectionName )
		{
			DataTable	dataTable	=	new DataTable();

			try
			{
				DataProviderBase	dataProvider	=	m_dataGroup.Connector.DataProvider;

				using
					(
						IDbConnection	selectionConnection	=	dataProvider.CreateConnection()
					)
				{
					selectionConnection.ConnectionString	=	connectionString;
					selectionConnection.Open();

					if	( dataProvider.Name.Equals( "MS SQL" ) )
					{
						
						dataTable	=	( selectionConnection as System.Data.SqlClient.SqlConnection ).GetSchema( collectionName );
						
					}
					if	( dataProvider.Name.Equals( "OLEDB" ) )
					{
						
						dataTable	=	( selectionConnection as System.Data.OleDb.OleDbConnection ).GetSchema( collectionName );
						
					}
					if	( dataProvider.Name.Equals( "ODBC" ) )
					{
						
						dataTable	=	( selectionConnection as System.Data.Odbc.OdbcConnection ).GetSchema( collectionName );
						
					}
					if	( dataProvider.Name.Equals( "ORACLE" ) )
					{
						
						dataTable	=	( selectionConnection as System.Data.OracleClient.OracleConnection ).GetSchema( collectionName );
						
					}
					
					selectionConnection.Close();
				}
			}
			catch	( Exception e )
			{
				Log.Warnings.TraceInformation
					(
						String.Format
							(
								Strings.SQLConnectorGetSchemeData,
								collectionName,
								HidePassword( connectionString ),
								e.Message
							)
					);
			}

			return	dataTable;
		}
		/// <summary>
		/// The connection string is parsed with DbConnectionStringBuilder, whose keys match without
		/// regard to case, and any Password or Pwd value is replaced by five asterisks. A string
		/// that cannot be parsed returns an empty string, so the log line carries no raw text.
		/// </summary>
		private static string	HidePassword( string connectionString )
		{
			try
			{
				DbConnectionStringBuilder	builder	=	new DbConnectionStringBuilder();

				builder.ConnectionString	=	connectionString;

				foreach ( string key in new string[] { "Password", "Pwd" } )
				{
					if	( builder.ContainsKey( key ) )
					{
						builder[ key ]	=	"*****";
					}
				}

				return	builder.ConnectionString;
			}
			catch	( Exception )
			{
				return	String.Empty;
			}
		}
		/// <summary>
		/// Trims each value and sorts with the default string comparer; for example " Orders" and
		/// "Accounts" give "Accounts", "Orders". An empty table gives an empty list.
		/// </summary>
		private List<string>	GetSortedListFromDataTable
			(
				DataTable	dataTable,
				string		columnName
			)
		{
			List<string>	resultList	=	new List<string>();

			foreach(DataRow currentRow in dataTable.Rows)
			{
				resultList.Add( currentRow[ columnName ].ToString().Trim() );
			}

			resultList.Sort();

			return	resultList;
		}
		/// <summary>
		/// Providers name the procedure column differently, so the first column present from this
		/// list is used. A table from a failed schema load has no rows, so the result is empty.
		/// </summary>
		private List<string>	GetSortedProceduresListFromDataTable
			(
				DataTable	dataTable
			)
		{
			List<string>	resultList	=	new List<string>();

			string	columnName	=	String.Empty;
			string[]	potentialColumnNames	=	new string[] { "ROUTINE_NAME", "SPECIFIC_NAME", "PROCEDURE_NAME" };
			foreach	( string potentialColumnName in potentialColumnNames )
			{
				if	( dataTable.Columns.Contains( potentialColumnName ) )
				{
					columnName	=	potentialColumnName;
					break;
				}
			}

			foreach ( DataRow currentRow in dataTable.Rows )
			{
				resultList.Add( currentRow[ columnName ].ToString().Trim() );
			}

			resultList.Sort();

			return	resultList;
		}

		#endregion control's handlers

		#region	Scintilla's handlers
		/// <summary>
		/// Ctrl+Space shows table names for Text and TableDirect selects and procedure names for
		/// stored procedures; other command types show nothing.
		/// </summary>
		private	void SelectQueryScintilla_KeyDown
			(
				object sender,
				KeyEventArgs e
			)
		{
			if	(
					e.KeyCode		==	Keys.Space	&&
					e.Modifiers		==	Keys.Control
				)
			{
				switch( m_dataAdapter.SelectCommand.CommandType )
				{
					case	System.Data.CommandType.Text:
					case	System.Data.CommandType.TableDirect:
						{
							if	( m_sortedTableNames == null )
							{
								return;
							}
							if ( m_sortedTableNames.Count != 0 )
							{
								m_selectQueryScintilla.AutoComplete.List.Clear();
							}
							m_selectQueryScintilla.AutoComplete.Show( m_sortedTableNames );
						}
						break;

					case	System.Data.CommandType.StoredProcedure:
						{
							if	( m_sortedStoredProceduresNames == null )
							{
								return;
							}
							if ( m_sortedStoredProceduresNames.Count != 0 )
							{
								m_selectQueryScintilla.AutoComplete.List.Clear();
							}
							m_selectQueryScintilla.AutoComplete.Show( m_sortedStoredProceduresNames );
							m_selectQueryScintilla.AutoComplete.Show( m_sortedStoredProceduresNames );
						}
						break;
				}
			}
		}
		/// <summary>
		/// Same as the select editor, but an empty list gets a "&lt;None&gt;" entry. The lists are
		/// shared fields, so after this the select editor's completion also offers "&lt;None&gt;",
		/// and later presses do not add it again because the count is then 1.
		/// </summary>
		private void UpdateQueryScintilla_KeyDown
			(
				object sender,
				KeyEventArgs e
			)
		{
			if	(
					e.KeyCode		==	Keys.Space	&&
					e.Modifiers		==	Keys.Control
				)
			{
				switch( m_dataAdapter.UpdateCommand.CommandType )
				{
					case	System.Data.CommandType.Text:
					case	System.Data.CommandType.TableDirect:
						{
							if	( m_sortedTableNames == null )
							{
								return;
							}
							if ( m_sortedTableNames.Count == 0 )
							{
								m_sortedTableNames.Add( "<None>" );
							}
							else
							{
								m_updateQueryScintilla.AutoComplete.List.Clear();
							}
							m_updateQueryScintilla.AutoComplete.Show( m_sortedTableNames );
						}
						break;

					case	System.Data.CommandType.StoredProcedure:
						{
							if	( m_sortedStoredProceduresNames == null )
							{
								return;
							}
							if ( m_sortedStoredProceduresNames.Count == 0 )
							{
								m_sortedStoredProceduresNames.Add( "<None>" );
							}
							else
							{
								m_updateQueryScintilla.AutoComplete.List.Clear();
							}
							m_updateQueryScintilla.AutoComplete.Show( m_sortedStoredProceduresNames );
						}
						break;
				}
			}
		}
		/// <summary>
		/// A TableDirect command's text is just a table name, so the chosen name replaces the whole
		/// text and the default insertion is cancelled. Other command types insert normally.
		/// </summary>
		private void SelectQueryScintilla_AutoCompleteAccepted
			(
				object sender,
				AutoCompleteAcceptedEventArgs
					e
			)
		{
			if ( m_dataAdapter.SelectCommand.CommandType == System.Data.CommandType.TableDirect )
			{
				m_selectQueryScintilla.Text = e.Text;
				e.Cancel = true;
			}
		}
		private void UpdateQueryScintilla_AutoCompleteAccepted
			(
				object sender,
				AutoCompleteAcceptedEventArgs
					e
			)
		{
			if ( m_dataAdapter.UpdateCommand.CommandType == System.Data.CommandType.TableDirect )
			{
				m_updateQueryScintilla.Text = e.Text;
				e.Cancel = true;
			}
		}
		#endregion scintilla's handlers

		#region	Controls's handlers
		/// <summary>
		/// Pushes the typed name into the group only when it differs, then refreshes; exceptions
		/// are logged so typing never raises an error dialog.
		/// </summary>
		private void NameTextBox_TextChanged
			(
				object sender,
				EventArgs e
			)
		{
			try
			{
				if ( ! DataGroupName.Equals( m_nameTextBox.Text ) )
				{
					DataGroupName	=	m_nameTextBox.Text;
				}

				UpdateUI();
			}
			catch( Exception exception)
			{
				Log.TraceWarning( SQLConnector.Trace, exception, this );
			}
		}
		/// <summary>
		/// The combo's value is cast to CommandType and applied to the adapter; UpdateUI then
		/// re-evaluates whether an update command can be derived.
		/// </summary>
		private void SelectCommandTypeComboBox_SelectedIndexChanged
			(
				object sender,
				EventArgs e
			)
		{
			try
			{
				m_dataAdapter.SelectCommand.CommandType = ( System.Data.CommandType )m_selectCommandTypeComboBox.SelectedValue;

				UpdateUI();
			}
			catch( Exception exception)
			{
				Log.TraceWarning( SQLConnector.Trace, exception, this );
			}
		}
		private void UpdateCommandTypeComboBox_SelectedIndexChanged
			(
				object sender,
				EventArgs e
			)
		{
			try
			{
				m_dataAdapter.UpdateCommand.CommandType = ( System.Data.CommandType )m_updateCommandTypeComboBox.SelectedValue;

				UpdateUI();
			}
			catch( Exception exception)
			{
				Log.TraceWarning( SQLConnector.Trace, exception, this );
			}
		}
		/// <summary>
		/// Replaces the adapter's update command with one the command builder derives from the
		/// select command. It then shows its parameters, sets the type combo and finally the editor
		/// text, whose DocumentChange writes the trimmed text back into the new command. Failures
		/// are shown in a dialog with the original exception as inner exception.
		/// </summary>
		private void CreateUpdateButton_Click(
				object	sender,
				EventArgs e
			)
		{
			try
			{
					m_dataAdapter.UpdateCommand				= m_commnadBuilder.GetUpdateCommand();

					m_iDataParameterEditorControl.Parameters= m_dataAdapter.UpdateCommand.Parameters;

					m_updateCommandTypeComboBox.SelectedValue=	m_dataAdapter.UpdateCommand.CommandType;

					m_resultsTabControl.SelectedTab			=	m_parametersTabPage;

					m_updateQueryScintilla.Text				=	m_dataAdapter.UpdateCommand.CommandText;
			}
			catch	(	Exception exception	)
			{
				using
					(
						MessageDialog dialog	=
									new MessageDialog
												(
													new ArgumentException
														(
															Strings.CannotCreateUpdateCommand,
															exception
														),
													false
												)
					)
					{
						dialog.ShowDialog( this );
					}
			}
		}
		private void RunButton_Click(
				object	sender,
				EventArgs e
			)
		{
			// Validate commits the focused control's pending validation before the query runs, and
			// ValidateInput afterwards reflects the new results.
			Validate();

			RunQuery();

			ValidateInput( m_selectQueryScintilla );
		}
		/// <summary>
		/// Runs the update command once against the database as a non-query and reports success or
		/// failure in a message box, then refreshes the UI and revalidates using the update editor.
		/// </summary>
		private void ExecButton_Click( object sender, EventArgs e )
		{
			Validate();

			DbCommand	updateCommand	=this.m_dataAdapter.UpdateCommand;

			
			try
			{
				// The connection is closed whether or not the command succeeds.
				if	( updateCommand.Connection.State	!=	ConnectionState.Open )
				{
					updateCommand.Connection.Open();
				}

				updateCommand.ExecuteNonQuery();

				updateCommand.Connection.Close();

				MessageBox.Show(Strings.QuerySuccess, Strings.Attention);
			}
			catch	( Exception exception )
			{
				Log.TraceWarning( SQLConnector.Trace, exception, this );

				MessageBox.Show(Strings.QueryExecutedFailed, Strings.Attention);
			}
			finally
			{
				updateCommand.Connection.Close();
			}

			UpdateUI();
			ValidateInput( m_updateQueryScintilla );
		}
		/// <summary>
		/// The parameter editor follows the shown tab's command. The pooling period is editable
		/// only on the select tab of a writable group.
		/// </summary>
		private void QueryTabControl_SelectedIndexChanged(
									object	sender,
									EventArgs e
								)
		{
			if ( m_queryTabControl.SelectedTab == m_SelectCommnadTabPage )
			{
				m_iDataParameterEditorControl.Parameters	=	m_dataAdapter.SelectCommand.Parameters;

				m_poolingPeriodControl.Enabled	=	! m_dataGroup.IsReadOnly;
			}

			if ( m_queryTabControl.SelectedTab == m_UpdateCommnadTabPage )
			{
				m_iDataParameterEditorControl.Parameters	=	m_dataAdapter.UpdateCommand.Parameters;

				m_resultsTabControl.SelectedTab				=	m_parametersTabPage;

				m_poolingPeriodControl.Enabled				=	false;
			}
		}
		private void SelectParametersButton_Click(
									object	sender,
									EventArgs e
								)
		{
			FillCommnadParameters(
										m_dataAdapter.SelectCommand,
										m_selectQueryScintilla.Text
									);
		}
		private void UpdateParametersButton_Click
								(
									object	sender,
									EventArgs e
								)
		{
			FillCommnadParameters
				(
					m_dataAdapter.UpdateCommand,
					m_updateQueryScintilla.Text
				);
		}
		private	void DataGroup_IsReadOnlyChanged
			(
				object	sender,
				PropertyChangedEventArgs e
			)
		{
			UpdateUI();
		}
		/// <summary>
		/// Every edit keeps the adapter's select text equal to the trimmed editor text, which
		/// EndCurrentEdit later stores in the group.
		/// </summary>
		private void SelectQueryScintilla_DocumentChange
			(
				object	sender,
				NativeScintillaEventArgs
				e
			)
		{
			UpdateUI();

			m_dataAdapter.SelectCommand.CommandText	=	m_selectQueryScintilla.Text.Trim();
		}
		private void UpdateQueryScintilla_DocumentChange
			(
				object sender,
				NativeScintillaEventArgs e
			)
		{
			m_dataAdapter.UpdateCommand.CommandText	=	m_updateQueryScintilla.Text.Trim();

			UpdateUI();
		}
		/// <summary>
		/// KeyPreview is on, so F5 reaches the form even while an editor has focus. It runs the
		/// same sequence as the Run button, and the base handler still runs after.
		/// </summary>
		protected override	void	OnKeyDown(
										KeyEventArgs e
									)
		{
			if	( e.KeyCode	==	Keys.F5 )
			{
				Validate();

				RunQuery();

				ValidateInput( m_selectQueryScintilla );

				e.Handled	=	true;
			}
			base.OnKeyDown(e);
		}
		private void DataGrid_Validated(
			object sender,
			EventArgs
				e
		)
		{
			ValidateDataGrid();
		}
		private void SelectQueryScintilla_Validating(
			object sender,
			CancelEventArgs e
		)
		{
			ValidateQueryScintilla(	sender );
		}
		private void NameTextBox_Validating(
			object sender,
			CancelEventArgs e
		)
		{
			ValidateNameTextBox();
		}
		private void	PoolingPeriodControl_Validating
			(
				object					sender,
				CancelEventArgs			e
			)
		{
			ValidatePoolingPeriod();
		}
		private void	PoolingPeriodControl_ValueChanged
			(
				object					sender,
				EventArgs				e
			)
		{
			ValidatePoolingPeriod();
		}
		private void HelpButton_Click(object sender, EventArgs e)
		{
			Help.ShowHelp
				(
					this,
					HelpUtilities.GetHelpFileName(),
					HelpNavigator.Topic,
					HelpTopicName
				);
		}
		/// <summary>
		/// Read-only groups close without committing. On OK the edit is committed, and if that
		/// throws, closing is cancelled so the dialog stays open. Other dialog results neither
		/// commit nor roll back here.
		/// </summary>
		private void AddNewDataGroupFrom_FormClosing
			(
				object sender,
				FormClosingEventArgs
					e
			)
		{
			if ( DataGroup.IsReadOnly ) return;

			if(	DialogResult	==	System.Windows.Forms.DialogResult.OK )
			{
				try
				{
					EndCurrentEdit();

					e.Cancel	=	false;
				}
				catch
					(
						Exception exception
					)
				{
					Log.TraceWarning( SQLConnector.Trace, exception, this );
					e.Cancel	=	true;
				}
			}
		}
		
		#endregion Controls's handlers

        /// <summary>
        /// No selection maps to Unspecified, Utc maps to Utc, and every other selected value maps
        /// to Local.
        /// </summary>
        private DateTimeKind    GetSelectedDateTimeKind()
        {
            if (_comboBoxDateTimeKind.SelectedIndex < 0) return DateTimeKind.Unspecified;
            return (DateTimeSpecify)_comboBoxDateTimeKind.SelectedValue == DateTimeSpecify.Utc ? DateTimeKind.Utc : DateTimeKind.Local;

        }
	}
}
