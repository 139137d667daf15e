/*
 * Implements SQL Server access over System.Data.SqlClient for three roles: checks and metadata for
 * the DMS tools, query building and table lookup for the query wizard, and server and database
 * lists for the connection page. Every method that touches the server opens its own connection
 * through OpenConnection and disposes it before returning. Most failures are rethrown as Exception
 * with a formatted message and the original as inner exception, while TestConnection,
 * GetConnectionTimeout and CheckConnectionStringFormat turn failures into false or -1.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Sql;
using System.Data.SqlClient;
using System.Text;
using System.Text.RegularExpressions;
using DataBase.Tools.Data;
using DataBase.Tools.Resources;

namespace DataBase.Tools.MSSQL
{
    /// <summary>
    /// Средства работы с MSSQL: проверка строки подключения, запросов и имён, описание таблиц,
    /// списки серверов и баз данных.
    /// </summary>
    public class MSSQLTools : IDMSTools, ISqlQueryCallback, IMSSQLConnectionStringCallback
    {
        /// <summary>
        /// Lists only base tables, not views, sorted by name.
        /// </summary>
        private const string SelectTablesString = "SELECT TABLE_NAME FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_TYPE = 'BASE TABLE' ORDER BY TABLE_NAME";

        public const string DMSName = "MSSQL";

        public static string VisibleName
        {
            get { return MSSQLStrings.VisibleName; }
        }

        public const string ProviderName = "System.Data.SqlClient";

        #region IDMSTools Members

        /// <summary>
        /// Success means the connection opened. The method returns true or throws the wrapped
        /// exception, never false.
        /// </summary>
        bool IDMSTools.VerifyConnectionString(string connectionString)
        {
            try
            {
                using (OpenConnection(connectionString))
                    return true;
            }
            catch (Exception err)
            {
                throw new Exception(String.Format(Strings.IDMSTools_VerifyConnectionString_Error, connectionString), err);
            }
        }

        /// <summary>
        /// SchemaOnly makes the server describe the result's columns without returning rows, so the
        /// query is checked without reading data.
        /// </summary>
        bool IDMSTools.VerifySqlQuery(string connectionString, string sqlQuery)
        {
            try
            {
                using (SqlConnection connection = OpenConnection(connectionString))
                using (SqlCommand command = new SqlCommand(sqlQuery, connection))
                using (command.ExecuteReader(CommandBehavior.SchemaOnly))
                    return true;
            }
            catch (Exception err)
            {
                throw new Exception(String.Format(Strings.IDMSTools_VerifySqlQuery_Error, sqlQuery), err);
            }
        }

        /// <summary>
        /// Makes two round trips on one connection. A schema-only read collects each column's name
        /// and type, then the same command reruns the query wrapped in COUNT(*). The inner using
        /// closes the reader before that second run. Example: "SELECT a FROM t" becomes "SELECT
        /// COUNT(*) FROM (SELECT a FROM t) AS q".
        /// </summary>
        Data.TableInfo IDMSTools.GetTableInfo(string connectionString, string sqlQuery)
        {
            try
            {
                using (SqlConnection connection = OpenConnection(connectionString))
                using (SqlCommand command = new SqlCommand(sqlQuery, connection))
                {
                    var tableColumns = new List<ColumnInfo>();
                    using (SqlDataReader reader = command.ExecuteReader(CommandBehavior.SchemaOnly))
                    {
                        for (int i = 0; i < reader.FieldCount; i++)
                            tableColumns.Add(new ColumnInfo(reader.GetName(i), reader.GetFieldType(i)));
                    }
                    command.CommandText = String.Format("SELECT COUNT(*) FROM ({0}) AS q", sqlQuery);
                    return new Data.TableInfo(sqlQuery, tableColumns, Convert.ToInt32(command.ExecuteScalar()));
                }
            }
            catch (Exception err)
            {
                throw new Exception(String.Format(Strings.IDMSTools_GetTableInfo_Error, sqlQuery), err);
            }
        }

        /// <summary>
        /// Wraps the query as a derived table and selects the named column as written; NULLs come
        /// back as DBNull entries in the list.
        /// </summary>
        List<object> IDMSTools.GetColumnValues(string connectionString, string sqlQuery, string columnName)
        {
            try
            {
                using (SqlConnection connection = OpenConnection(connectionString))
                using (SqlCommand command = new SqlCommand(String.Format("SELECT {0} FROM ({1}) AS q", columnName, sqlQuery), connection))
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    var list = new List<object>();
                    while (reader.Read())
                        list.Add(reader.GetValue(0));
                    return list;
                }
            }
            catch (Exception err)
            {
                throw new Exception(String.Format(Strings.IDMSTools_GetColumnValues_Error, columnName), err);
            }
        }

        /// <summary>
        /// Turns the exception from VerifyConnectionString into a plain false.
        /// </summary>
        bool IDMSTools.TestConnection(string connectionString)
        {
            try
            {
                return ((IDMSTools)this).VerifyConnectionString(connectionString);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Only parses the string, without connecting; -1 marks a string the builder rejects.
        /// </summary>
        int IDMSTools.GetConnectionTimeout(string connectionString)
        {
            try
            {
                return new SqlConnectionStringBuilder(connectionString).ConnectTimeout;
            }
            catch (Exception)
            {
                return -1;
            }
        }

        bool IDMSTools.CheckDBName(string dbName)
        {
            // Имя базы ставится в запросы в квадратных скобках, поэтому скобки и кавычки в нём недопустимы.
            return !String.IsNullOrEmpty(dbName) && dbName.Length <= 128 && !Regex.IsMatch(dbName, @"[\[\]'""]");
        }

        /// <summary>
        /// Only parsing is checked, so a well-formed string naming an unreachable server still
        /// gives true. Exception types other than the three caught here propagate.
        /// </summary>
        bool IDMSTools.CheckConnectionStringFormat(string connectionString)
        {
            try
            {
                new SqlConnectionStringBuilder(connectionString);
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

        #region ISqlQueryCallback Members

        /// <summary>
        /// Uses "*" when AllColumns is set or the column list is null or empty, otherwise joins the
        /// names with ", ". Example: columns a and b, Name t, condition column x with Larger and
        /// value 5, and OrderBy a give "SELECT a, b FROM t WHERE x &gt; 5 ORDER BY a". All parts
        /// are inserted as given.
        /// </summary>
        string ISqlQueryCallback.Make(Data.SqlQueryInfo sqlQueryInfo)
        {
            if (sqlQueryInfo == null)
                throw new Exception(Strings.ISqlQueryCallback_Make_Error, new ArgumentNullException("sqlQueryInfo"));

            var builder = new StringBuilder("SELECT ");
            if (sqlQueryInfo.AllColumns || sqlQueryInfo.ColumnsNames == null || sqlQueryInfo.ColumnsNames.Count == 0)
                builder.Append("*");
            else
                builder.Append(String.Join(", ", sqlQueryInfo.ColumnsNames.ToArray()));
            builder.Append(" FROM ");
            builder.Append(sqlQueryInfo.Name);

            if (!String.IsNullOrEmpty(sqlQueryInfo.ContitionColumnName))
            {
                builder.Append(" WHERE ");
                builder.Append(sqlQueryInfo.ContitionColumnName);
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
                builder.Append(sqlQueryInfo.ConditionValue);
            }

            if (!String.IsNullOrEmpty(sqlQueryInfo.OrderBy))
            {
                builder.Append(" ORDER BY ");
                builder.Append(sqlQueryInfo.OrderBy);
            }
            return builder.ToString();
        }

        List<string> ISqlQueryCallback.GetTablesNames(string connectionString)
        {
            try
            {
                return ReadStrings(connectionString, SelectTablesString, null);
            }
            catch (Exception err)
            {
                throw new Exception(String.Format(Strings.ISqlQueryCallback_GetTablesNames_Error, connectionString), err);
            }
        }

        bool ISqlQueryCallback.VerifyTable(string connectionString, string tableName)
        {
            try
            {
                // The name is bound as a parameter and compared as a value; a returned row means
                // the table exists.
                return ReadStrings(connectionString, "SELECT TABLE_NAME FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_NAME = @tableName", tableName).Count > 0;
            }
            catch (Exception err)
            {
                throw new Exception(String.Format(Strings.ISqlQueryCallback_VerifyTable_Error, connectionString, tableName), err);
            }
        }

        Data.TableInfo ISqlQueryCallback.GetTableInfo(string connectionString, string tableName)
        {
            try
            {
                // Reuses the IDMSTools path on "SELECT * FROM " plus the name, so errors arrive
                // wrapped twice, once there and once here.
                return ((IDMSTools)this).GetTableInfo(connectionString, "SELECT * FROM " + tableName);
            }
            catch (Exception err)
            {
                throw new Exception(String.Format(Strings.ISqlQueryCallback_GetTableInfo_Error, connectionString, tableName), err);
            }
        }

        #endregion

        #region IMSSQLConnectionStringCallback Members

        /// <summary>
        /// A named instance becomes "server\instance", and a default one becomes just the server
        /// name. Example: ServerName SRV with InstanceName INST gives "SRV\INST". Errors are not
        /// wrapped.
        /// </summary>
        List<string> IMSSQLConnectionStringCallback.GetServersNames()
        {
            var result = new List<string>();
            foreach (DataRow row in SqlDataSourceEnumerator.Instance.GetDataSources().Rows)
            {
                string instance = row["InstanceName"] as string;
                result.Add(String.IsNullOrEmpty(instance) ? (string)row["ServerName"] : row["ServerName"] + "\\" + instance);
            }
            return result;
        }

        List<string> IMSSQLConnectionStringCallback.GetDataBasesNames(string connectionString)
        {
            return ReadStrings(connectionString, "SELECT name FROM master.dbo.sysdatabases ORDER BY name", null);
        }

        #endregion

        /// <summary>
        /// Disposes the connection if Open fails and then rethrows; on success the caller owns the
        /// open connection.
        /// </summary>
        private static SqlConnection OpenConnection(string connectionString)
        {
            var connection = new SqlConnection(connectionString);
            try
            {
                connection.Open();
            }
            catch
            {
                connection.Dispose();
                throw;
            }
            return connection;
        }

        private static List<string> ReadStrings(string connectionString, string query, string tableName)
        {
            using (SqlConnection connection = OpenConnection(connectionString))
            using (SqlCommand command = new SqlCommand(query, connection))
            {
                if (tableName != null)
                    command.Parameters.AddWithValue("@tableName", tableName);
                var result = new List<string>();
                using (SqlDataReader reader = command.ExecuteReader())
                    while (reader.Read())
                        result.Add(reader.GetString(0));
                return result;
            }
        }
    }
}
