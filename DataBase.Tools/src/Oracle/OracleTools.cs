/*
 * Provides Oracle-specific database tools over System.Data.OracleClient: it checks connection
 * strings and queries, reads column schemas and row counts, lists the values of one column, builds
 * SELECT text from a query description and lists the user's tables. Each operation opens its own
 * connection through OracleDBHelper.OpenConnection and releases it in a using block, so no
 * connection is shared between calls. Most failures are wrapped twice: an OracleException first
 * becomes an exception whose text GetMessage picks from the Oracle error code, then any exception
 * is wrapped again with an operation-specific resource message. Commands built from caller queries
 * pass through Expand before they run. The only instance state is the read-only type map used by
 * ISqlQueryCallback.GetTableInfo.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data.OracleClient;
using System.Text.RegularExpressions;
using DataBase.Tools.Resources;

namespace DataBase.Tools.Oracle
{
    using DataBase.Tools.Data;

    public class OracleTools : IDMSTools, ISqlQueryCallback, IOracleConnectionStringTools
    {
        #region Private fields

        /// <summary>
        /// Maps data_type names from USER_TAB_COLUMNS to CLR types; all numeric kinds become
        /// decimal and character and CLOB kinds become string. The caller upper-cases data_type
        /// before the lookup. Any name not listed here, such as "TIMESTAMP(6)" or "RAW", falls back
        /// to object.
        /// </summary>
        private readonly Dictionary<string, Type> m_nameTypes = new Dictionary<string, Type>()
                                                                    {
                                                                        {"NUMBER", typeof (decimal)},
                                                                        {"INTEGER", typeof (decimal)},
                                                                        {"FLOAT", typeof (decimal)},

                                                                        {"NCHAR", typeof (string)},
                                                                        {"LONG", typeof (string)},
                                                                        {"VARCHAR", typeof (string)},
                                                                        {"VARCHAR2", typeof (string)},
                                                                        {"CHAR", typeof (string)},

                                                                        {"DATE", typeof (DateTime)},
                                                                        
                                                                        {"BLOB", typeof (byte[])},
                                                                        {"CLOB", typeof (string)},
                                                                    };

        #endregion

        #region Public fields

        /// <summary>
        /// Lists only tables owned by the connected user; GetTablesNames runs it as is.
        /// </summary>
        private const string SelectString = "select table_name from user_tables";

        public const string DMSName = "ORACLE";
        public static string VisibleName
        {
            get
            {
                return OracleStrings.VisibleName;
            }
        }

        public const string ProviderName = "System.Data.OracleClient";

        #endregion

        #region IDMSTools Members

        /// <summary>
        /// Success means only that the connection opened; it is closed at once by the using block.
        /// This method never returns false, since every failure throws. An Oracle failure reaches
        /// the caller as Exception (resource message) wrapping Exception (GetMessage text) wrapping
        /// the OracleException.
        /// </summary>
        bool IDMSTools.VerifyConnectionString(string connectionString)
        {
            try
            {
                try
                {
                    using (OracleConnection connection = OracleDBHelper.OpenConnection(connectionString))
                    {
                        return true;
                    }
                }
                catch (OracleException err)
                {
                    // The query is passed as empty because only the connection is being tested
                    // here.
                    throw new Exception(
                        GetMessage(err.Code, String.Format(OracleStrings.OraDefault2, connectionString),
                                   connectionString, String.Empty), err);
                }
            }
            catch (Exception err)
            {
                throw new Exception(
                    String.Format(DataBase.Tools.Resources.Strings.IDMSTools_VerifyConnectionString_Error,
                                  connectionString), err);
            }
        }

        /// <summary>
        /// The query is executed as a reader that is disposed without reading any rows, so true
        /// means Oracle accepted the statement and started it. As with VerifyConnectionString,
        /// failure throws instead of returning false.
        /// </summary>
        bool IDMSTools.VerifySqlQuery(string connectionString, string sqlQuery)
        {
            try
            {
                try
                {
                    using (OracleConnection connection = OracleDBHelper.OpenConnection(connectionString))
                    {
                        using (OracleCommand command = new OracleCommand(sqlQuery, connection))
                        {
                            // Expand has to run before ExecuteReader, so that a query using
                            // :LastTime already has that parameter when it executes.
                            Expand(command);

                            using (OracleDataReader reader = command.ExecuteReader())
                            {
                                return true;
                            }
                        }
                    }
                }
                catch (OracleException err)
                {
                    throw new Exception(
                        GetMessage(err.Code,
                                   String.Format(OracleStrings.OraDefault3, connectionString, sqlQuery),
                                   connectionString, sqlQuery), err);
                }
            }
            catch (Exception err)
            {
                throw new Exception(
                    String.Format(DataBase.Tools.Resources.Strings.IDMSTools_VerifySqlQuery_Error, sqlQuery), err);
            }
        }

        /// <summary>
        /// Makes two round trips on one connection and one command. First it reads column names and
        /// CLR types from the reader's schema without fetching any rows, then it reuses the command
        /// to count the rows.
        /// </summary>
        TableInfo IDMSTools.GetTableInfo(string connectionString, string sqlQuery)
        {
            try
            {
                try
                {
                    using (OracleConnection connection = OracleDBHelper.OpenConnection(connectionString))
                    {
                        using (OracleCommand command = new OracleCommand(sqlQuery, connection))
                        {
                            Expand(command);

                            var tableColumns = new List<ColumnInfo>();

                            using(OracleDataReader reader = command.ExecuteReader())
                            {
                                if(reader.FieldCount > 0)
                                {
                                    for (int idxFilds = 0; idxFilds < reader.FieldCount; idxFilds++)
                                    {
                                        string name = reader.GetName(idxFilds);
                                        Type type = reader.GetFieldType(idxFilds);

                                        tableColumns.Add(new ColumnInfo(name, type));
                                    }
                                }
                            }

                            // Wraps the query as a subquery, so "select a, b from t" becomes
                            // "select count(*) from (select a, b from t) ". The parameters added
                            // by Expand stay on the command, so :LastTime is still bound.
                            command.CommandText = String.Format("select count(*) from ({0}) ", sqlQuery);

                            // The Oracle scalar is parsed through its string form. A count above
                            // int.MaxValue makes int.Parse throw OverflowException, which the
                            // outer catch wraps.
                            int length = int.Parse(command.ExecuteOracleScalar().ToString());


                            // Here the query text itself serves as the TableInfo name, unlike the
                            // table-name overload below.
                            return new TableInfo(sqlQuery, tableColumns, length);
                        }
                    }
                }
                catch (OracleException err)
                {
                    throw new Exception(
                        GetMessage(err.Code,
                                   String.Format(OracleStrings.OraDefault3, connectionString, sqlQuery),
                                   connectionString, sqlQuery), err);
                }
            }
            catch (Exception err)
            {
                throw new Exception(
                    String.Format(DataBase.Tools.Resources.Strings.IDMSTools_GetTableInfo_Error, sqlQuery),
                    err);
            }
        }

        /// <summary>
        /// Returns one value per row of the column, in reader order. Null cells come back as
        /// DBNull.Value from GetValue. Unlike its neighbours, this method has no inner
        /// OracleException mapping, so every error carries only the column-name message.
        /// </summary>
        List<object> IDMSTools.GetColumnValues(string connectionString, string sqlQuery, string columnName)
        {
            try
            {
                using (OracleConnection connection = OracleDBHelper.OpenConnection(connectionString))
                {
                    // The column name and the query are inserted verbatim: column "ID" and query
                    // "select * from t" give "select ID from (select * from t)". columnName must
                    // therefore be valid in the outer select.
                    string strSelect = String.Format("select {0} from ({1})", columnName,
                                                         sqlQuery);

                    using (OracleCommand command = new OracleCommand(strSelect, connection))
                    {
                        Expand(command);

                        var list = new List<object>();

                        using (OracleDataReader reader = command.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                list.Add(reader.GetValue(0));
                            }

                            return list;
                        }
                    }
                }
            }
            catch (Exception err)
            {
                throw new Exception(
                    String.Format(DataBase.Tools.Resources.Strings.IDMSTools_GetColumnValues_Error, columnName),
                    err);
            }
        }

        /// <summary>
        /// Turns the throwing verification into a bool: any exception, Oracle or not, yields false.
        /// </summary>
        bool IDMSTools.TestConnection(string connectionString)
        {
            try
            {
                return ((IDMSTools) this).VerifyConnectionString(connectionString);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Returns -1 for any input, without reading the connection string.
        /// </summary>
        int IDMSTools.GetConnectionTimeout(string connectionString)
        {
            return -1;
        }

        /// <summary>
        /// Accepts every database name.
        /// </summary>
        bool IDMSTools.CheckDBName(string dbName)
        {
            return true;
        }

        /// <summary>
        /// Only parses the string with OracleConnectionStringBuilder and never connects. An unknown
        /// keyword or bad syntax raises one of the three caught exception types and gives false;
        /// any other exception type propagates.
        /// </summary>
        bool IDMSTools.CheckConnectionStringFormat(string connectionString)
        {
            try
            {
                new OracleConnectionStringBuilder(connectionString);
                return true;
            }
            catch (KeyNotFoundException)
            {
                return false;
            }
            catch (FormatException)
            {
                return false;
            }
            catch (ArgumentException)
            {
                return false;
            }
        }

        #endregion

        #region Private static methods

        /// <summary>
        /// Chooses a localized template by Oracle error code. The SQL-side codes 904, 936 and 942
        /// insert the query, and the login codes 1017 and 12154 insert the connection string. Any
        /// other code returns defstring unchanged. For example, code 942 raised in VerifySqlQuery
        /// yields Ora942 formatted with that query text.
        /// </summary>
        private static string GetMessage(int code, string defstring, string connectionString, string sqlQuery)
        {
            string strErrMes = defstring;
            switch (code)
            {
                    #region SQL
                    //Недействительный идентификатор
                case 904:
                    strErrMes = String.Format(OracleStrings.Ora904, sqlQuery);
                    break;

                    //Отсутствует выражение SELECT list
                case 936:
                    strErrMes = String.Format(OracleStrings.Ora936, sqlQuery);
                    break;

                    //Табличного или представления вида не существует
                case 942:
                    strErrMes = String.Format(OracleStrings.Ora942, sqlQuery);
                    break;


                    #endregion

                    #region Database

                    //Неправильное имя пользователя/пароль
                case 1017:
                    strErrMes = String.Format(OracleStrings.Ora1017, connectionString);
                    break;
                    //Для доступа нет TNS listener
                case 12154:
                    strErrMes = String.Format(OracleStrings.Ora12154, connectionString);
                    break;

                    #endregion
            }
            return strErrMes;
        }


        /// <summary>
        /// Binds a single named parameter, :LastTime, set to the local time at the call, but only
        /// when the command text contains it as a whole token. The lookarounds reject a match next
        /// to a word character or _ # $ @, so ":LastTime)" matches, while ":LastTime2" and
        /// "x:LastTime" do not. Regex matching is case-sensitive here, so ":lasttime" is not bound.
        /// </summary>
        private static void Expand(OracleCommand command)
        {
            KeyValuePair<string, object>[] parameters = new KeyValuePair<string, object>[] {new KeyValuePair<string, object>(":LastTime", DateTime.Now)};

            if (parameters.Length > 0)
            {
                foreach (KeyValuePair<string, object> parameter in parameters)
                {
                    string reg_str = String.Format(@"(?<![\w_#$@]){0}(?![\w_#$@])", parameter.Key);
                    Regex reg = new Regex(reg_str);

                    MatchCollection matches = reg.Matches(command.CommandText);

                    if (matches.Count > 0)
                    {
                        // The parameter is added once, however many times the token occurs. Each
                        // command passes through Expand once, so no name is added twice.
                        command.Parameters.Add(new OracleParameter(parameter.Key, parameter.Value));
                    }
                }
            }
        }

        #endregion

        #region ISqlQueryCallback Members

        /// <summary>
        /// Builds SELECT text from the description without touching the database. Name "EMP",
        /// columns ID and NAME, condition ID Larger 5, and OrderBy "NAME" give "SELECT ID, NAME
        /// FROM EMP WHERE ID &gt; 5 ORDER BY NAME". A null column list, an empty list or AllColumns
        /// gives "SELECT * FROM EMP".
        /// </summary>
        string ISqlQueryCallback.Make(SqlQueryInfo sqlQueryInfo)
        {
            // Null input is reported like the other failures, as a generic Exception wrapping
            // ArgumentNullException.
            if (sqlQueryInfo == null)
            {
                throw new Exception(
                    DataBase.Tools.Resources.Strings.ISqlQueryCallback_Make_Error,
                    new ArgumentNullException("sqlQueryInfo"));
            }

            var builder = new StringBuilder();

            if (sqlQueryInfo.AllColumns || sqlQueryInfo.ColumnsNames == null || sqlQueryInfo.ColumnsNames.Count == 0)
            {
                builder.Append("SELECT * FROM ");
                builder.Append(sqlQueryInfo.Name);
            }
            else
            {
                builder.Append("SELECT ");
                builder.Append(sqlQueryInfo.ColumnsNames[0]);
                for (int i = 1; i < sqlQueryInfo.ColumnsNames.Count; i++)
                {
                    builder.Append(", ");
                    builder.Append(sqlQueryInfo.ColumnsNames[i]);
                }
                builder.Append(" FROM ");
                builder.Append(sqlQueryInfo.Name);
            }

            if (!string.IsNullOrEmpty(sqlQueryInfo.ContitionColumnName))
            {
                builder.Append(" WHERE ");
                builder.Append(sqlQueryInfo.ContitionColumnName);

                // Any ConditionOperation value outside these six appends no operator between the
                // column and the value.
                switch (sqlQueryInfo.ConditionOperation)
                {
                    case ConditionType.Smaller:
                        builder.Append(" < ");
                        break;
                    case ConditionType.Larger:
                        builder.Append(" > ");
                        break;
                    case ConditionType.SmallerOrEqual:
                        builder.Append(" <= ");
                        break;
                    case ConditionType.LargerOrEqual:
                        builder.Append(" >= ");
                        break;
                    case ConditionType.Equal:
                        builder.Append(" = ");
                        break;
                    case ConditionType.NotEqual:
                        builder.Append(" <> ");
                        break;
                }
                // ConditionValue is appended as is, so a string value has to carry its own quotes.
                builder.Append(sqlQueryInfo.ConditionValue);
            }

            if (!string.IsNullOrEmpty(sqlQueryInfo.OrderBy))
            {
                builder.Append(" ORDER BY ");
                builder.Append(sqlQueryInfo.OrderBy);
            }

            return builder.ToString();
        }

        /// <summary>
        /// Returns the names in whatever order Oracle yields them, since SelectString has no ORDER
        /// BY. Errors are wrapped in the same two levels as VerifyConnectionString.
        /// </summary>
        List<string> ISqlQueryCallback.GetTablesNames(string connectionString)
        {
            try
            {
                try
                {
                    using (OracleConnection connection = OracleDBHelper.OpenConnection(connectionString))
                    {
                        using (OracleCommand command = new OracleCommand(SelectString, connection))
                        {
                            using (OracleDataReader reader = command.ExecuteReader())
                            {
                                var tablesNames = new List<string>();
                                while (reader.Read())
                                {
                                    tablesNames.Add((string)reader[0]);
                                }
                                return tablesNames;
                            }
                        }
                    }
                }
                catch (OracleException err)
                {
                    throw new Exception(
                        GetMessage(err.Code, String.Format(OracleStrings.OraDefault2, connectionString),
                                   connectionString, String.Empty), err);
                }
            }
            catch (Exception err)
            {
                throw new Exception(
                    String.Format(DataBase.Tools.Resources.Strings.ISqlQueryCallback_GetTablesNames_Error,
                                  connectionString), err);
            }
        }

        /// <summary>
        /// The name is upper-cased to match the upper-case names in user_tables. Because the
        /// comparison is LIKE, % and _ in tableName act as wildcards, so "EMP_" also matches
        /// "EMP1".
        /// </summary>
        bool ISqlQueryCallback.VerifyTable(string connectionString, string tableName)
        {
            bool tableExists = false;

            try
            {
                try
                {
                    using (OracleConnection connection = OracleDBHelper.OpenConnection(connectionString))
                    {
                        string strSelect = "select table_name from user_tables where table_name like :tableName";
                        using (OracleCommand command = new OracleCommand(strSelect, connection))
                        {
                            command.Parameters.Add(new OracleParameter("tableName", tableName.ToUpper()));

                            // A non-null scalar means at least one row matched, and a single row
                            // is enough.
                            if (command.ExecuteOracleScalar() != null)
                            {
                                tableExists = true;
                            }
                        }
                    }
                }
                catch (OracleException err)
                {
                    throw new Exception(
                        GetMessage(err.Code,
                                   String.Format(OracleStrings.OraDefault1, connectionString, tableName),
                                   connectionString, String.Empty), err);
                }
            }
            catch (Exception err)
            {
                throw new Exception(
                    String.Format(DataBase.Tools.Resources.Strings.ISqlQueryCallback_VerifyTable_Error,
                                  connectionString, tableName), err);
            }

            // false comes back only when the query ran and matched nothing; errors throw before
            // this line.
            return tableExists;
        }

        /// <summary>
        /// Counts rows first, with the table name inserted as text. It then reuses the same command
        /// to read USER_TAB_COLUMNS with the upper-cased name bound as a parameter. Column types
        /// come from m_nameTypes rather than from a reader schema, so a "VARCHAR2" column becomes
        /// string and an unmapped type becomes object.
        /// </summary>
        TableInfo ISqlQueryCallback.GetTableInfo(string connectionString, string tableName)
        {
            try
            {
                try
                {
                    using (OracleConnection connection = OracleDBHelper.OpenConnection(connectionString))
                    {
                        string strSelect = String.Format("select count(*) from {0}", tableName);
                        using (OracleCommand command = new OracleCommand(strSelect, connection))
                        {
                            // Same int.Parse conversion as the query overload, including the
                            // overflow case above int.MaxValue.
                            int length = Int32.Parse(command.ExecuteOracleScalar().ToString());

                            // The parameter is added only after the count has run, because the
                            // count text has no placeholder. data_length is selected but never
                            // read below.
                            command.CommandText = "select column_name, data_type, data_length from USER_TAB_COLUMNS where table_name = :tableName";
                            command.Parameters.Add(new OracleParameter("tableName", tableName.ToUpper()));

                            var tableColumns = new List<ColumnInfo>();
                            using (OracleDataReader reader = command.ExecuteReader())
                            {
                                while (reader.Read())
                                {
                                    var name = reader.GetString(0);
                                    Type type;
                                    var oracleType = reader.GetString(1).ToUpper();

                                    if (!m_nameTypes.TryGetValue(oracleType, out type))
                                    {
                                        type = typeof(Object);
                                    }

                                    tableColumns.Add(new ColumnInfo(name, type));
                                }
                            }

                            return new TableInfo(tableName, tableColumns, length);
                        }
                    }
                }
                catch (OracleException err)
                {
                    throw new Exception(
                        GetMessage(err.Code,
                                   String.Format(OracleStrings.OraDefault1, connectionString, tableName),
                                   connectionString, tableName), err);
                }
            }
            catch (Exception err)
            {
                throw new Exception(
                    String.Format(DataBase.Tools.Resources.Strings.ISqlQueryCallback_GetTableInfo_Error, connectionString,
                                  tableName), err);

            }
            
        }

        #endregion

        /// <summary>
        /// Delegates server and database discovery entirely to a new DBObjectDescription on each
        /// call; nothing is cached here.
        /// </summary>
        List<OracleServer> IOracleConnectionStringTools.GetDbAndServer()
        {
            var dbObject = new DBObjectDescription();
            return dbObject.GetListOfDBonServer();
        }


    }
}
