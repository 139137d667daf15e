/*
 * Builds a SqlQueryInfo (table, selected columns, filter condition, ordering) in a four-page
 * wizard, reaching the database only through the ISqlQueryCallback and the connection string.
 * OnBeforeShow loads the table names first and decides whether to edit the supplied query info,
 * start a new one, or ask before discarding a query given as text. Init chains the pages 1→2→3→4.
 * Each page is built from the current m_sqlQueryInfo and m_tableInfo, and its ApplyChanges writes
 * the user's choices back into m_sqlQueryInfo. m_tableInfo caches the chosen table's schema
 * between pages and is fetched again when the table name changes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using DataBase.Tools.Data;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.UIBlocks.Wizard;

namespace DataBase.Tools
	{
	/// <summary>
	/// Мастер заведения SQL-запроса
	/// </summary>
	public class SqlQueryWizard : WizardBase
		{
		private readonly string m_connectionString;
		private readonly string m_sqlQuery;
		/// <summary>
		/// The query being edited. OnBeforeShow replaces it with a new instance unless it already
		/// has a Name, and every page reads and writes it.
		/// </summary>
		private Data.SqlQueryInfo m_sqlQueryInfo;
		private readonly ISqlQueryCallback m_callback;
		/// <summary>
		/// Table names from the callback, fetched in OnBeforeShow and reused by page 1 so it does
		/// not query them again.
		/// </summary>
		private List<string> m_tablesNames;
		/// <summary>
		/// Schema of the last fetched table. Its Name is compared with m_sqlQueryInfo.Name to
		/// decide whether the schema must be fetched again.
		/// </summary>
		private Data.TableInfo m_tableInfo;
		/// <summary>
		/// Passed unchanged to page 3.
		/// </summary>
		private readonly string[] m_params;
		/// <summary>
		/// Delegates with an empty query text, so OnBeforeShow starts a new SqlQueryInfo without
		/// asking the user.
		/// </summary>
		public SqlQueryWizard( string connectionString, ISqlQueryCallback callback, string[] params2 )
			: this( connectionString, string.Empty, callback, params2 )
			{
			}

		public SqlQueryWizard( string connectionString, string sqlQuery, ISqlQueryCallback callback, string[] params2 )
			: base( SqlQueryWizardStrings.Caption )
			{
			m_connectionString = connectionString;
			m_sqlQuery = sqlQuery;
			m_callback = callback;
			m_params = params2;
			}

		/// <summary>
		/// With an empty query text, a sqlQueryInfo that has a Name is kept for editing; one
		/// without a Name is replaced by a new instance in OnBeforeShow.
		/// </summary>
		public SqlQueryWizard( string connectionString, Data.SqlQueryInfo sqlQueryInfo, ISqlQueryCallback callback, string[] params2 )
			: base( SqlQueryWizardStrings.Caption )
			{
			m_connectionString = connectionString;
			m_sqlQuery = string.Empty;
			m_callback = callback;
			m_sqlQueryInfo = sqlQueryInfo;
			m_params = params2;
			}

		public string SqlQuery
			{
			get
				{
				// Built by the callback on every read from the current m_sqlQueryInfo, which is
				// null if OnBeforeShow has not run after the text constructor.
				return m_callback.Make( m_sqlQueryInfo );
				}
			}

		public Data.SqlQueryInfo SqlQueryInfo
			{
			get
				{
				return m_sqlQueryInfo;
				}
			}

		protected override bool ShowMaximizeButton
			{
			get
				{
				return false;
				}
			}

		/// <summary>
		/// Returning false stops the wizard from showing: when there are no tables, when the user
		/// refuses the prompt, or when the callback throws.
		/// </summary>
		protected override bool OnBeforeShow()
			{
			try
				{
				m_tablesNames = m_callback.GetTablesNames( m_connectionString );
				if ( m_tablesNames == null || m_tablesNames.Count == 0 )
					{
					System.Windows.Forms.MessageBox.Show( SqlQueryWizardStrings.DbIsEmpty, SqlQueryWizardStrings.Attention,
					                                      System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation );
					return false;
					}
				// A named query info is edited as it is, with no prompt and no reset.
				if ( m_sqlQueryInfo != null && !string.IsNullOrEmpty( m_sqlQueryInfo.Name ) )
					{
					return true;
					}

				if ( string.IsNullOrEmpty( m_sqlQuery ) )
					{
					m_sqlQueryInfo = new Data.SqlQueryInfo();
					}
				else if ( m_sqlQueryInfo == null || string.IsNullOrEmpty( m_sqlQueryInfo.Name ) )
					{
					// A query given only as text cannot be edited by the pages, so the user must
					// agree to replace it with a new empty query.
					System.Windows.Forms.DialogResult conformite = System.Windows.Forms.MessageBox.Show( SqlQueryWizardStrings.SqlQueryBeDelete, SqlQueryWizardStrings.Attention,
					                                                                                     System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Exclamation );
					if ( conformite == System.Windows.Forms.DialogResult.No )
						{
						return false;
						}
					m_sqlQueryInfo = new Data.SqlQueryInfo();
					}
				return true;
				}
			catch ( Exception e )
				{
				Log.TraceException( Log.System, TraceEventType.Error, e, null );
				return false;
				}
			}

		protected override string Init()
			{
			// Each page's navigation lambda returns the key of the next page, and page 4 returns
			// null as the last one. The returned "1" is the start page.
			AddPage( "1", Page1_CreatePage, ( e ) => { return "2"; }, ( e ) => { return DefaultButtonsStateForFirstPage(); }, Page1_ApplyChanges );
			AddPage( "2", Page2_CreatePage, ( e ) => { return "3"; }, ( e ) => { return DefaultButtonsStateForMiddlePage(); }, Page2_ApplyChanges );
			AddPage( "3", Page3_CreatePage, ( e ) => { return "4"; }, ( e ) => { return DefaultButtonsStateForMiddlePage(); }, Page3_ApplyChanges );
			AddPage( "4", Page4_CreatePage, ( e ) => { return null; }, ( e ) => { return DefaultButtonsStateForLastPage(); }, Page4_ApplyChanges );

			return "1";
			}

		private IWizardPage Page1_CreatePage()
			{
			try
				{
				// Fetches again only if OnBeforeShow left no names. A failure is logged and the
				// page still opens with whatever list there is.
				if ( m_tablesNames == null || m_tablesNames.Count == 0 )
					{
					m_tablesNames = m_callback.GetTablesNames( m_connectionString );
					}
				}
			catch ( Exception e )
				{
				Log.TraceException( Log.System, TraceEventType.Error, e, null );
				}
			return new SqlQueryWizardPage1( m_sqlQueryInfo.Name, m_tablesNames, this );
			}

		private void Page1_ApplyChanges( IWizardPage page, WizardAction action )
			{
			try
				{
				string tableName = ( (SqlQueryWizardPage1)page ).TableName;
				// Picking the same table again keeps the current column selection. Only a change
				// of name touches the schema and the columns.
				if ( tableName != m_sqlQueryInfo.Name )
					{
					m_sqlQueryInfo.Name = tableName;
					// Если информация о таблице ещё не получена
					if ( m_tableInfo == null )
						{
						// Заполняем информацию о ней
						m_tableInfo = m_callback.GetTableInfo( m_connectionString, tableName );
						// и сохраняем имена столбцов в запрос
						m_sqlQueryInfo.ColumnsNames = new List<string>( m_tableInfo.Columns.Count );
						// On the first fetch every column of the table starts out selected.
						foreach ( ColumnInfo columnInfo in m_tableInfo.Columns )
							{
							m_sqlQueryInfo.ColumnsNames.Add( columnInfo.Name );
							}
						}
					else if ( tableName != m_tableInfo.Name )
						{
						// Запоминаем имена столбцов прежней таблицы
						List<string> oldColumns = new List<string>( m_tableInfo.Columns.Count );
						// A copy of the old schema's names lets the merge below tell which columns
						// of the new table are really new.
						foreach ( ColumnInfo columnInfo in m_tableInfo.Columns )
							{
							oldColumns.Add( columnInfo.Name );
							}

						// Перезаполняем информацию о ней
						m_tableInfo = m_callback.GetTableInfo( m_connectionString, tableName );
						// и сохраняем имена столбцов в запрос
						List<string> newColumns = new List<string>( m_tableInfo.Columns.Count );
						foreach ( ColumnInfo columnInfo in m_tableInfo.Columns )
							{
							newColumns.Add( columnInfo.Name );
							}

						// и исправляем выбранные имена
						List<string> temp = m_sqlQueryInfo.ColumnsNames;
						// Example: the old table has A,B,C with A,C selected, and the new table
						// has A,C,D. A and C stay because the new table has them, and D is added
						// because the old table lacked it. The result is A,C,D.
						m_sqlQueryInfo.ColumnsNames = new List<string>();
						if ( temp != null )
							{
							foreach ( string columnInfo in temp )
								{
								if ( newColumns.IndexOf( columnInfo ) != -1 )
									{
									m_sqlQueryInfo.ColumnsNames.Add( columnInfo );
									}
								}
							}

						foreach ( string columnInfo in newColumns )
							{
							if ( oldColumns.IndexOf( columnInfo ) == -1 )
								{
								m_sqlQueryInfo.ColumnsNames.Add( columnInfo );
								}
							}
						}
					}
				}
			catch ( Exception e )
				{
				// Name may already hold the new table when a later call throws, so the column list
				// can still belong to the old table.
				Log.TraceException( Log.System, TraceEventType.Error, e, null );
				}
			}

		private IWizardPage Page2_CreatePage()
			{
			try
				{
				string tableName = m_sqlQueryInfo.Name;
				if ( !string.IsNullOrEmpty( tableName ) )
					{
					// Fetches the schema when none is cached or it belongs to another table. A
					// failure leaves m_tableInfo null, and page 2 gets it as null.
					if ( m_tableInfo == null || m_tableInfo.Name == null || m_tableInfo.Name != tableName )
						{
						try
							{
							m_tableInfo = m_callback.GetTableInfo( m_connectionString, tableName );
							}
						catch ( Exception e )
							{
							Log.TraceException( Log.System, TraceEventType.Error, e, null );
							m_tableInfo = null;
							}
						}
					}
				}
			catch ( Exception e )
				{
				Log.TraceException( Log.System, TraceEventType.Error, e, null );
				}

			return new SqlQueryWizardPage2( m_sqlQueryInfo.AllColumns, m_sqlQueryInfo.ColumnsNames, m_tableInfo, this );
			}

		private void Page2_ApplyChanges( IWizardPage page, WizardAction action )
			{
			SqlQueryWizardPage2 page2 = (SqlQueryWizardPage2)page;
			// Replaces the columns page 1 chose automatically with the user's own selection.
			m_sqlQueryInfo.AllColumns = page2.AllColumns;
			m_sqlQueryInfo.ColumnsNames = page2.Columns;
			}

		private IWizardPage Page3_CreatePage()
			{
			List<string> columnsNames = new List<string>();
			// The condition column can be any column of the schema when all columns are selected,
			// otherwise one of the chosen ones. Without a cached schema the list is empty.
			if ( m_sqlQueryInfo.AllColumns )
				{
				if ( m_tableInfo != null && m_tableInfo.Columns != null )
					{
					foreach ( ColumnInfo columnInfo in m_tableInfo.Columns )
						{
						columnsNames.Add( columnInfo.Name );
						}
					}
				}
			else
				{
				foreach ( string columnName in m_sqlQueryInfo.ColumnsNames )
					{
					columnsNames.Add( columnName );
					}
				}

			// Stored condition values preselect the page's fields.
			return new SqlQueryWizardPage3( m_sqlQueryInfo.ContitionColumnName, m_sqlQueryInfo.ConditionOperation, m_sqlQueryInfo.ConditionValue, columnsNames, m_params );
			}

		private void Page3_ApplyChanges( IWizardPage page, WizardAction action )
			{
			SqlQueryWizardPage3 page3 = (SqlQueryWizardPage3)page;
			m_sqlQueryInfo.ContitionColumnName = page3.ColumnName;
			m_sqlQueryInfo.ConditionOperation = page3.Conditional;
			m_sqlQueryInfo.ConditionValue = page3.Value;
			}

		private IWizardPage Page4_CreatePage()
			{
			List<string> columnsNames = new List<string>();
			// Ordering candidates come from the same column list that page 3 uses.
			if ( m_sqlQueryInfo.AllColumns )
				{
				if ( m_tableInfo != null && m_tableInfo.Columns != null )
					{
					foreach ( ColumnInfo columnInfo in m_tableInfo.Columns )
						{
						columnsNames.Add( columnInfo.Name );
						}
					}
				}
			else
				{
				foreach ( string columnName in m_sqlQueryInfo.ColumnsNames )
					{
					columnsNames.Add( columnName );
					}
				}

			return new SqlQueryWizardPage4( m_sqlQueryInfo.OrderBy, columnsNames );
			}

		private void Page4_ApplyChanges( IWizardPage page, WizardAction action )
			{
			SqlQueryWizardPage4 page4 = (SqlQueryWizardPage4)page;
			// Only the ordering column is taken from the last page.
			m_sqlQueryInfo.OrderBy = page4.ColumnName;
			}

		/// <summary>
		/// Called by the pages through the wizard reference they receive. It also refreshes the
		/// cached list that page 1 falls back on.
		/// </summary>
		internal List<string> GetTablesNames()
			{
			m_tablesNames = m_callback.GetTablesNames( m_connectionString );
			return m_tablesNames;
			}

		internal bool VerifyTable( string tableName )
			{
			return m_callback.VerifyTable( m_connectionString, tableName );
			}

		/// <summary>
		/// Replaces the cached schema with that of the table named in the query, so later pages see
		/// the same columns. Returns null when the callback finds no table info.
		/// </summary>
		internal List<ColumnInfo> GetColumnsInfo()
			{
			m_tableInfo = m_callback.GetTableInfo( m_connectionString, m_sqlQueryInfo.Name );
			if ( m_tableInfo == null )
				{
				return null;
				}
			return m_tableInfo.Columns;
			}
		}
	}
