/*
 * Implements the OLE DB back end of the IDMSTools and ISqlQueryCallback contracts, so every member
 * is reached only through those interfaces. Each operation opens its own OleDbConnection from the
 * given connection string and disposes it before returning. Failures are wrapped in a new
 * Exception carrying a formatted resource message, with the provider error kept as the inner
 * exception. Queries passed in from outside go through Expand first, which binds @LastTime when it
 * appears. ISqlQueryCallback.Make builds SELECT text from a SqlQueryInfo, and the other callback
 * members inspect tables by name.
 */
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Text;

using System.Data;

using System.Text.RegularExpressions;

using DataBase.Tools.Resources;
using DataBase.Tools.OLEDB;

namespace DataBase.Tools.OLEDB
{
    using DataBase.Tools.Data;

    /// <summary>
    /// Class to work with OLE DB data sources
    /// </summary>
    public class OLEDBTools : IDMSTools, ISqlQueryCallback
    {
        #region << Const >>

        /// <summary>
        /// Invariant provider name of the ADO.NET OLE DB data provider.
        /// </summary>
        public const string ProviderName = "System.Data.OleDb";

        public const string DMSName = "OLEDB";

        /// <summary>
        /// Display name, read from the localized OLEDBStrings resources on each access.
        /// </summary>
        public static string VisibleName
        {
            get { return OLEDBStrings.VisibleName; }
        }

        #endregion

        #region << IDMSTools Members >>

        /// <summary>
        /// Returns true or throws and never returns false; TestConnection turns the throw into
        /// false.
        /// </summary>
        bool IDMSTools.VerifyConnectionString(string connectionString)
        {
            try
            {
                using (OleDbConnection connection = new OleDbConnection(connectionString))
                {
                    connection.Open();
                }
            }
            catch (Exception ex)
            {
                throw new Exception(String.Format(Strings.IDMSTools_VerifyConnectionString_Error, connectionString), ex);
            }

            return true;
        }

        /// <summary>
        /// Runs the query for real, but the reader is disposed without reading, so only execution
        /// errors are detected and no rows are fetched.
        /// </summary>
        bool IDMSTools.VerifySqlQuery(string connectionString, string sqlQuery)
        {
            try
            {
                using (OleDbConnection connection = new OleDbConnection(connectionString))
                {
                    connection.Open();

                    using (OleDbCommand command = new OleDbCommand(sqlQuery, connection))
                    {
                        // Binding must happen before execution, because a query that mentions
                        // @LastTime fails without a matching parameter.
                        Expand(command);

                        using (OleDbDataReader reader = command.ExecuteReader()) { }
                    }
                }
            }

            catch (Exception ex)
            {
                throw new Exception(String.Format(Strings.IDMSTools_VerifySqlQuery_Error, sqlQuery), ex);
            }

            return true;
        }

        /// <summary>
        /// Runs the query twice: once through FillSchema for the column names and CLR types, and
        /// once through a reader that counts rows one at a time. The count therefore costs a full
        /// read of the result, and rows that change between the two runs can make schema and count
        /// disagree.
        /// </summary>
        TableInfo IDMSTools.GetTableInfo(string connectionString, string sqlQuery)
        {
            try
            {
                using (OleDbConnection connection = new OleDbConnection(connectionString))
                {
                    connection.Open();

                    using (OleDbCommand command = new OleDbCommand(sqlQuery, connection))
                    {
                        Expand(command);

                        using (OleDbDataAdapter dataAdapter = new OleDbDataAdapter(command))
                        {
                            DataTable schema = new DataTable();

                            // SchemaType.Source keeps the column names and types as the data
                            // source reports them and loads no rows.
                            dataAdapter.FillSchema(schema, SchemaType.Source);

                            string name = schema.TableName;
                            List<ColumnInfo> columnInfos = new List<ColumnInfo>(schema.Columns.Count);

                            foreach (DataColumn columnInfo in schema.Columns)
                            {
                                columnInfos.Add(new ColumnInfo(columnInfo.ColumnName, columnInfo.DataType));
                            }

                            int rowsCount = 0;

                            using (OleDbDataReader reader = command.ExecuteReader())
                            {
                                while (reader.Read())
                                {
                                    rowsCount++;
                                }
                            }

                            return new TableInfo(name, columnInfos, rowsCount);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(String.Format(Strings.IDMSTools_GetTableInfo_Error, sqlQuery), ex);
            }
        }

        /// <summary>
        /// Loads the whole result into a DataSet and takes one column from its first table, keeping
        /// database nulls as DBNull.Value. An unknown column name makes the row indexer throw, and
        /// that is reported through the wrapped exception. If Fill produces no table, the method
        /// falls through to the empty list at the end.
        /// </summary>
        List<object> IDMSTools.GetColumnValues
            (string connectionString, string sqlQuery, string columnName)
        {
            try
            {
                using (OleDbConnection connection = new OleDbConnection(connectionString))
                {
                    connection.Open();

                    using (OleDbCommand command = new OleDbCommand(sqlQuery, connection))
                    {
                        Expand(command);

                        using (OleDbDataAdapter dataAdapter = new OleDbDataAdapter(command))
                        {
                            DataSet dataSet = new DataSet();
                            dataAdapter.Fill(dataSet);

                            if (dataSet.Tables.Count > 0)
                            {
                                DataTable table = dataSet.Tables[0];
                                List<object> result = new List<object>(table.Rows.Count);

                                foreach (DataRow row in table.Rows)
                                {
                                    result.Add(row[columnName]);
                                }

                                return result;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(String.Format(Strings.IDMSTools_GetColumnValues_Error, columnName), ex);
            }

            return new List<object>();
        }

        /// <summary>
        /// Turns any failure of VerifyConnectionString into false, so callers get a yes or no
        /// answer without handling exceptions.
        /// </summary>
        bool IDMSTools.TestConnection(string connectionString)
        {
            try
            {
                return (this as IDMSTools).VerifyConnectionString(connectionString);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Reads "Connect Timeout" from the connection string and falls back to 15 when the key is
        /// absent or the string cannot be parsed. For example, "Provider=...;Connect Timeout=30"
        /// yields 30. A value that Convert.ToInt32 rejects, such as "abc", is caught and also gives
        /// 15.
        /// </summary>
        int IDMSTools.GetConnectionTimeout(string connectionString)
        {
            int liConnectionTimeout = 15; 
            try
            {
                OleDbConnectionStringBuilder builder = new OleDbConnectionStringBuilder(connectionString);
                object val;
                if (builder.ContainsKey("Connect Timeout")&& builder.TryGetValue("Connect Timeout",out val))
                {
                    return Convert.ToInt32(val);
                }

            }
            catch (Exception)
            {
                liConnectionTimeout = 15;
            }

            return liConnectionTimeout;
        }

        /// <summary>
        /// Accepts every name, so no database name check is done for OLE DB.
        /// </summary>
        bool IDMSTools.CheckDBName(string dbName)
        {
            return true;
        }

        /// <summary>
        /// Checks only the key/value syntax, because the builder throws ArgumentException on
        /// malformed input. Nothing is opened, so a well-formed string pointing at a missing source
        /// still passes.
        /// </summary>
        bool IDMSTools.CheckConnectionStringFormat(string connectionString)
        {
            try
            {
                OleDbConnectionStringBuilder builder = new OleDbConnectionStringBuilder(connectionString);
                return true;
            }
            catch (ArgumentException)
            {
                return false;
            }
        }

        /// <summary>
        /// Builds the query text by plain concatenation with no quoting, so table names, column
        /// names and ConditionValue must already be valid SQL fragments. For example, with Name
        /// "T", ColumnsNames ["A", "B"], ContitionColumnName "A", Larger, ConditionValue 5 and
        /// OrderBy "B", the result is "SELECT A, B FROM T WHERE A &gt; 5 ORDER BY B".
        /// </summary>
        string ISqlQueryCallback.Make(SqlQueryInfo sqlQueryInfo)
        {
            if (sqlQueryInfo == null)
            {
                throw new Exception(Strings.ISqlQueryCallback_Make_Error,new ArgumentNullException("sqlQueryInfo"));
            }
            StringBuilder sqlQueryBuilder = new StringBuilder();

            #region Select Info

            // AllColumns, a null list and an empty list all lead to SELECT *, which keeps the else
            // branch safe to index ColumnsNames[0].
            if (sqlQueryInfo.AllColumns || sqlQueryInfo.ColumnsNames == null || sqlQueryInfo.ColumnsNames.Count == 0)
            {
                sqlQueryBuilder.Append("SELECT * FROM ");
                sqlQueryBuilder.Append(sqlQueryInfo.Name);
            }
            else 
            {
                sqlQueryBuilder.Append("SELECT ");
                sqlQueryBuilder.Append(sqlQueryInfo.ColumnsNames[0]);

                for (int i = 1; i < sqlQueryInfo.ColumnsNames.Count; i++)
                {
                    sqlQueryBuilder.Append(", ");
                    sqlQueryBuilder.Append(sqlQueryInfo.ColumnsNames[i]);
                }

                sqlQueryBuilder.Append(" FROM ");
                sqlQueryBuilder.Append(sqlQueryInfo.Name);
            }

            #endregion

            #region Condition Info

            if (!String.IsNullOrEmpty(sqlQueryInfo.ContitionColumnName))
            {
                sqlQueryBuilder.Append(" WHERE ");
                sqlQueryBuilder.Append(sqlQueryInfo.ContitionColumnName);

                switch (sqlQueryInfo.ConditionOperation)
                {
                    case ConditionType.Smaller:
                        sqlQueryBuilder.Append(" < ");
                        break;

                    case ConditionType.Larger:
                        sqlQueryBuilder.Append(" > ");
                        break;

                    case ConditionType.SmallerOrEqual:
                        sqlQueryBuilder.Append(" <= ");
                        break;

                    case ConditionType.LargerOrEqual:
                        sqlQueryBuilder.Append(" >= ");
                        break;

                    case ConditionType.Equal:
                        sqlQueryBuilder.Append(" = ");
                        break;

                    case ConditionType.NotEqual:
                        sqlQueryBuilder.Append(" <> ");
                        break;
                }

                // ConditionValue goes in as its string form, so a text value needs its quotes
                // inside the value itself.
                sqlQueryBuilder.Append(sqlQueryInfo.ConditionValue);
            }

            #endregion

            #region Order By

            // Only a non-empty OrderBy adds the clause; it is written verbatim, so it may hold
            // several columns or ASC/DESC.
            if (!String.IsNullOrEmpty(sqlQueryInfo.OrderBy))
            {
                sqlQueryBuilder.Append(" ORDER BY ");
                sqlQueryBuilder.Append(sqlQueryInfo.OrderBy);
            }

            #endregion

            return sqlQueryBuilder.ToString();
        }

        /// <summary>
        /// Returns every row of the provider's "Tables" schema collection, so the list holds
        /// whatever table kinds the provider reports.
        /// </summary>
        List<string> ISqlQueryCallback.GetTablesNames(string connectionString)
        {
            try
            {
                using (OleDbConnection connection = new OleDbConnection(connectionString))
                {
                    connection.Open();

                    DataTable tables = connection.GetSchema("Tables");
                    List<string> result = new List<string>(tables.Rows.Count);

                    foreach (DataRow table in tables.Rows)
                    {
                        result.Add((string)table["TABLE_NAME"]);
                    }

                    return result;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(String.Format(Strings.ISqlQueryCallback_GetTablesNames_Error, connectionString), ex);
            }
        }

        /// <summary>
        /// Existence is tested by asking for the schema of SELECT * on the table. A missing table
        /// makes FillSchema throw, and that is rethrown wrapped, so the method returns true or
        /// throws and never returns false.
        /// </summary>
        bool ISqlQueryCallback.VerifyTable(string connectionString, string tableName)
        {
            try
            {
                using (OleDbConnection connection = new OleDbConnection(connectionString))
                {
                    connection.Open();

                    string sqlQuery = String.Format("SELECT * FROM {0}", tableName);
                    using (OleDbCommand command = new OleDbCommand(sqlQuery, connection))
                    {
                        using (OleDbDataAdapter dataAdapter = new OleDbDataAdapter(command))
                        {
                            DataTable schema = new DataTable();
                            dataAdapter.FillSchema(schema, SchemaType.Source);

                            return true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(String.Format(Strings.ISqlQueryCallback_VerifyTable_Error, connectionString, tableName), ex);
            }
        }

        /// <summary>
        /// Unlike IDMSTools.GetTableInfo, this version counts rows with a separate SELECT Count(*)
        /// on the same open connection. It also names the result after the tableName argument
        /// rather than the schema table.
        /// </summary>
        TableInfo ISqlQueryCallback.GetTableInfo(string connectionString, string tableName)
        {
            try
            {
                using (OleDbConnection connection = new OleDbConnection(connectionString))
                {
                    connection.Open();

                    string sqlQuery = String.Format("SELECT * FROM {0}", tableName);
                    using (OleDbCommand command = new OleDbCommand(sqlQuery, connection))
                    {
                        using (OleDbDataAdapter dataAdapter = new OleDbDataAdapter(command))
                        {
                            DataTable schema = new DataTable();
                            dataAdapter.FillSchema(schema, SchemaType.Source);

                            List<ColumnInfo> columnInfos = new List<ColumnInfo>(schema.Columns.Count);

                            foreach (DataColumn columnInfo in schema.Columns)
                            {
                                columnInfos.Add(new ColumnInfo(columnInfo.ColumnName, columnInfo.DataType));
                            }

                            sqlQuery = String.Format("SELECT Count(*) FROM {0}", tableName);

                            using (OleDbCommand rowCommand = new OleDbCommand(sqlQuery, connection))
                            {
                                // Convert.ToInt32 narrows whatever numeric type the provider
                                // returns for COUNT(*).
                                int rowsCount = Convert.ToInt32(rowCommand.ExecuteScalar());

                                return new TableInfo(tableName, columnInfos, rowsCount);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(String.Format(Strings.ISqlQueryCallback_GetTableInfo_Error, connectionString, tableName), ex);
            }
        }

        #endregion

        #region << Support methods >>

        /// <summary>
        /// Properly expand command that can contain variables without 
        /// adding absent parameters
        /// </summary>
        /// <param name="command">Command to expand</param>
        private static void Expand(OleDbCommand command)
        {
            // @LastTime is bound to the local time taken when Expand runs, so each call gets a new
            // value.
            KeyValuePair<string, object>[] variables = new KeyValuePair<string, object>[] 
            {
                new KeyValuePair<string,object>("@LastTime",DateTime.Now)
            };

            if (variables.Length > 0)
            {
                foreach (var variable in variables)
                {
                    // The lookarounds require that no word character, '_', '#', '$' or '@' sits
                    // directly before or after the name. So "WHERE d > @LastTime" matches, but
                    // "@LastTimeX" and "#@LastTime" do not.
                    string pattern = String.Format("(?<![\\w_#$@]){0}(?![\\w_#$@])", variable.Key);
                    Regex regex = new Regex(pattern);

                    MatchCollection matches = regex.Matches(command.CommandText);

                    // The parameter is added once however many times the name occurs, and it is
                    // not added at all when the name is absent.
                    if (matches.Count > 0)
                    {
                        command.Parameters.Add(new OleDbParameter(variable.Key, variable.Value));
                    }
                }
            }
        }

        #endregion
    }
}
