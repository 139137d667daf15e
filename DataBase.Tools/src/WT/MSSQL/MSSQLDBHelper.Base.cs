using System;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Data.SqlTypes;

using Ralvatix.Tools.Utilities;

using DataBase.Tools.Exceptions;

using Ralvatix.TDS.Tools;

namespace DataBase.Tools.WT.MSSQL
{
    /// <summary>
    /// Класс, содержащий низкоуровневые методы для работы с MS SQL DB.
    /// </summary>
    internal class MSSQLDBHelper
    {
        private const Int32 CommandMaxTimeout = 600;

        /// <summary>
        /// Holds the connection string; it stays null until the setter gets a non-empty value, and
        /// OpenConnection() then fails its not-null-or-empty check.
        /// </summary>
        private String _connectionString;
        
        /// <summary>
        /// Свойство cтроки соединения с БД 
        /// </summary>
        protected String DBConnectionString
        {
            get
            {
                return _connectionString;
            }
            set
            {
                // Null or empty values are ignored, so once a string is set it can be replaced but
                // never cleared.
                if (!String.IsNullOrEmpty(value)
                    && !value.Equals(_connectionString))
                {
                    _connectionString = value;
                }
            }
        }

        /// <summary>
        /// Метод открывает соединение с БД.
        /// </summary>
        /// <returns>
        /// Возвращает открытый SqlConnection.
        /// </returns>
        protected SqlConnection OpenConnection()
        {
            return OpenConnection(DBConnectionString);
        }
        /// <summary>
        /// Метод открывает соединение с БД.
        /// </summary>
        /// <returns>
        /// Возвращает открытый SqlConnection.
        /// </returns>
        protected static SqlConnection OpenConnection(String connectionString)
        {
            Constraints.CheckNotNullOrEmpty(connectionString, "connectionString");
            // If Open throws, this connection object is disposed before the wrapped exception
            // is raised.
            SqlConnection AConnection = new SqlConnection(connectionString);

            try
            {
                AConnection.Open();
            }
            catch (DbException ex)
            {
                AConnection.Dispose();
                // The message carries the connection string with its password masked, so a failed
                // connect does not leak credentials into logs.
                throw new DBConnectionErrorException(String.Format("{0} Error:{1}", HidePassword(connectionString), ex.Message), ex);
            }
            catch (InvalidOperationException ex)
            {
                AConnection.Dispose();
                throw new DBConnectionErrorException(String.Format("{0} Error:{1}", HidePassword(connectionString), ex.Message), ex);
            }
            return AConnection;
        }
        /// <summary>
        /// Скрывает пароль в строке соединения.
        /// </summary>
        internal static String HidePassword(String connectionString)
        {
            try
            {
                // Parsing may throw ArgumentException on a malformed string; that case returns an
                // empty string, so the error message then shows no connection details.
                SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder(connectionString);
                if (!String.IsNullOrEmpty(builder.Password))
                {
                    // Masks only a non-empty password; other keys are kept as they are.
                    builder.Password = "*****";
                }
                return builder.ToString();
            }
            catch (ArgumentException)
            {
                return String.Empty;
            }
        }
        /// <summary>
        /// Создание SqlCommand с максимальнымTimeout
        /// </summary>
        protected static SqlCommand CreateMaxTimeoutCommand(SqlConnection sqlConnection)
        {
            Constraints.CheckNotNull(sqlConnection, "sqlConnection");
            // Only an already open connection is accepted; a closed or broken one raises a bare
            // ApplicationException.
            if (sqlConnection.State != ConnectionState.Open)
            {
                throw new ApplicationException();
            }
            
            SqlCommand result = new SqlCommand(String.Empty, sqlConnection);
            // Timeout is in seconds: 600 gives ten minutes, for long operations such as creating a
            // database.
            result.CommandTimeout = MSSQLDBHelper.CommandMaxTimeout;

            return result;
        }
        /// <summary>
        /// Проверка существования DB, заданной в конфиге.
        /// </summary>
        /// <returns>Возвращает true, если существет, false, если не существует.</returns>
        protected Boolean IsDataBaseExist()
        {
            Constraints.CheckNotNullOrEmpty(DBConnectionString, "DBConnectionString");
            SqlConnectionStringBuilder SQLConnectionStringBuilder = new SqlConnectionStringBuilder(DBConnectionString);

            if (String.IsNullOrEmpty(SQLConnectionStringBuilder.InitialCatalog))
            {
                throw new ApplicationException("Data base name can't be null");
            }
            String DBName = SQLConnectionStringBuilder.InitialCatalog;
            // Clears the catalog so the connection goes to the server's default database;
            // connecting to a database that does not exist yet would fail.
            SQLConnectionStringBuilder.InitialCatalog = String.Empty;

            using (SqlConnection SQLConnection = OpenConnection(SQLConnectionStringBuilder.ToString()))
            {

                // Count(name) on sysdatabases returns 0 or 1, so a non-zero result means the
                // database exists.
                using (SqlCommand SQLCommand = new SqlCommand(@"SELECT Count(name) FROM master.dbo.sysdatabases WHERE name = @DBName", SQLConnection))
                {
                    SQLCommand.Parameters.Add(new SqlParameter("@DBName", SqlDbType.NVarChar));
                    SQLCommand.Parameters["@DBName"].Value = DBName;

                    Boolean result = ((Int32)SQLCommand.ExecuteScalar()) != 0;
                    return result;
                }
            }
        }
        /// <summary>
        /// Проверка существования DB, заданной в конфиге.
        /// </summary>
        /// <returns>Возвращает true, если существет, false, если не существует.</returns>
        protected Boolean IsDataBaseExist(SqlConnection sqlConnection)
        {
            // Unlike the overload without arguments, this one skips the connection string check
            // and reads the database name from the configured string, running the query on the
            // caller's open connection.
            SqlConnectionStringBuilder SQLConnectionStringBuilder = new SqlConnectionStringBuilder(DBConnectionString);

            if (String.IsNullOrEmpty(SQLConnectionStringBuilder.InitialCatalog))
            {
                throw new ApplicationException("Data base name can't be null");
            }

            String DBName = SQLConnectionStringBuilder.InitialCatalog;
            // Has no effect here, because the builder is not used after this line.
            SQLConnectionStringBuilder.InitialCatalog = String.Empty;

            using (SqlCommand SQLCommand = new SqlCommand(@"SELECT Count(name) FROM master.dbo.sysdatabases WHERE name = @DBName", sqlConnection))
            {
                SQLCommand.Parameters.Add(new SqlParameter("@DBName", SqlDbType.NVarChar));
                SQLCommand.Parameters["@DBName"].Value = DBName;

                Boolean result = ((Int32)SQLCommand.ExecuteScalar()) != 0;
                return result;
            }
        }

        /// <summary>
        /// Проверка существования таблицы.
        /// </summary>
        /// <returns>Возвращает true, если существет, false, если не существует.</returns>
        protected Boolean IsTableExist(String tableName)
        {
            using (SqlConnection SQLConnection = OpenConnection())
            {
                return IsTableExist(tableName, SQLConnection);
            }
        }
        /// <summary>
        /// Проверка существования таблицы.
        /// </summary>
        /// <returns>Возвращает true, если существет, false, если не существует.</returns>
        protected static Boolean IsTableExist(String tableName, SqlConnection sqlConnection)
        {
            Constraints.CheckNotNull(sqlConnection, "sqlConnection");
            // The command text is set by the overload called next, so an empty command is enough
            // here.
            using (SqlCommand SQLCommand = new SqlCommand(String.Empty, sqlConnection))
            {
                return IsTableExist(tableName, SQLCommand);
            }
        }
        /// <summary>
        /// Проверка существования таблицы tableName
        /// </summary>
        protected static Boolean IsTableExist(String tableName, SqlCommand sqlCommand)
        {
            Constraints.CheckNotNull(sqlCommand, "sqlCommand");
            Constraints.CheckNotNullOrEmpty(tableName, "tableName");

            // OBJECT_ID resolves the name in the connection's current database, so the result
            // depends on which catalog the command's connection is using.
            sqlCommand.CommandText = @"SELECT COUNT(*) FROM dbo.sysobjects WHERE id = OBJECT_ID(@TableName)";

            // Lets one command be reused for several checks: the parameter is added the first time
            // and only its value is updated after that.
            if (!sqlCommand.Parameters.Contains("@TableName"))
            {
                sqlCommand.Parameters.Add(new SqlParameter("@TableName", tableName));
            }
            else
            {
                sqlCommand.Parameters["@TableName"].Value = tableName;
            }

            Boolean result = ((Int32)sqlCommand.ExecuteScalar()) != 0;
            return result;
        }

        /// <summary>
        /// Метод создает базу данных заданного имени и переключается на нее.
        /// Соединение передается в метод откртытым.
        /// </summary>
        /// <param name="sqlConnection"></param>
        protected static void CreateAndUseDataBase(SqlConnection sqlConnection, String dataBaseName)
        {
            // Doubles every closing bracket and wraps the name in brackets, so a name such as a]b
            // becomes [a]]b]. A null name gives [].
            String quotedName = "[" + (dataBaseName ?? String.Empty).Replace("]", "]]") + "]";

            using (SqlCommand SQLCommand = new SqlCommand(String.Empty, sqlConnection))
            {
                SQLCommand.CommandText = String.Format("CREATE DATABASE {0}", quotedName);
                SQLCommand.ExecuteNonQuery();

                // USE changes the current database only for this connection, so later commands on
                // it run in the new database.
                SQLCommand.CommandText = String.Format("USE {0}", quotedName);
                SQLCommand.ExecuteNonQuery();
            }
        }
        /// <summary>
        /// Проверка значения на null.
        /// </summary>
        /// <param name="value">Проверяемое значение</param>
        /// <returns>True - значение равно null.</returns>
        protected static Boolean CheckValueNull(Object value)
        {
            // Treats both a CLR null and DBNull.Value as null.
            return (Convert.IsDBNull(value) || (value == null));
        }
        /// <summary>
        /// Проверка DateTime значения на принадлежность диапазону значений данного типа MS.
        /// </summary>
        /// <param name="value">Проверяемое значение.</param>
        /// <returns>True - значение принадлежит диапазону, False - значение не принадлежит диапазону.</returns>
        protected static Boolean CheckDateTimeValue(DateTime value)
        {
            // SqlDateTime covers 1753-01-01 to 9999-12-31; earlier dates, including
            // DateTime.MinValue, give false.
            return ((SqlDateTime.MinValue.Value <= value) && (value <= SqlDateTime.MaxValue.Value));
        }

        /// <summary>
        /// Метод читает данные типа integer из SqlDataReader.
        /// Если при чтении происходит ошибка возвращается DefaultValue.UndefainedInt
        /// </summary>
        /// <param name="sqlCommand">SqlCommand.</param>
        /// <returns>Возвращает первое значение в наборе записей.</returns>
        protected static Int32 ReadInt32Value(SqlCommand sqlCommand)
        {
            // The same fallback is returned for no rows, a null or DBNull first column, and a
            // value that cannot be cast.
            Int32 result = DefaultValue.UndefainedInt;
            using (SqlDataReader SQLDataReader = sqlCommand.ExecuteReader())
            {
                if ((SQLDataReader != null) && SQLDataReader.Read())
                {
                    try
                    {
                        Object value = SQLDataReader.GetValue(0);

                        if (!CheckValueNull(value))
                        {
                            // Only InvalidCastException is caught; an overflow or format error
                            // from Convert raises an exception to the caller.
                            result = Convert.ToInt32(value);
                        }
                    }
                    catch (InvalidCastException)
                    {
                        result = DefaultValue.UndefainedInt;
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Метод читает данные типа int64 из SqlDataReader.
        /// Если при чтении происходит ошибка возвращается DefaultValue.UndefainedInt
        /// </summary>
        /// <param name="sqlCommand">SqlCommand.</param>
        /// <returns>Возвращает первое значение в наборе записей.</returns>
        protected static Int64 ReadInt64Value(SqlCommand sqlCommand)
        {
            // Uses the same Int32 fallback constant, widened to Int64.
            Int64 result = DefaultValue.UndefainedInt;
            using (SqlDataReader SQLDataReader = sqlCommand.ExecuteReader())
            {
                if ((SQLDataReader != null) && SQLDataReader.Read())
                {
                    try
                    {
                        Object value = SQLDataReader.GetValue(0);

                        if (!CheckValueNull(value))
                        {
                            result = Convert.ToInt64(value);
                        }
                    }
                    catch (InvalidCastException)
                    {
                        result = DefaultValue.UndefainedInt;
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Методе для выполнения DB действия. Лоу левел.
        /// </summary>
        /// <param name="function"></param>
        protected void ExecuteDBAction(ExecuteDBActionDelegate function, Boolean isTransaction)
        {
            Constraints.CheckNotNull(function, "function");

            using (SqlConnection SQLConnection = OpenConnection())
            using (SqlCommand SQLCommand = new SqlCommand(String.Empty, SQLConnection))
            {
                SqlTransaction SQLTransaction = null;

                if (isTransaction)
                {
                    // Serializable is the strictest isolation level; the delegate's reads hold
                    // range locks until commit or rollback.
                    SQLTransaction = SQLConnection.BeginTransaction(IsolationLevel.Serializable);
                    SQLCommand.Transaction = SQLTransaction;
                }

                try
                {
                    // The delegate gets both the connection and a command that is already enlisted
                    // in the transaction. Commands it creates itself must set their Transaction to
                    // take part in it.
                    function(SQLConnection, SQLCommand);
                    if (isTransaction)
                    {
                        SQLTransaction.Commit();
                    }
                }
                catch (DbException Ex)
                {

                    try
                    {
                        if (SQLTransaction != null)
                        {
                            // A failed rollback is swallowed, so the original database error is
                            // the one that is reported.
                            SQLTransaction.Rollback();
                        }
                    }
                    catch
                    {
                    }

                    // Only DbException is wrapped, with the last command text; other exceptions
                    // propagate as they are, without an explicit rollback.
                    throw new DBQueryException(SQLCommand.CommandText, Ex);
                }
                finally
                {
                    if (isTransaction)
                    {
                        SQLTransaction.Dispose();
                    }
                }

            }

        }

    }
}
