/*
 * Wraps ADO.NET access to a SQL Server database behind one stored connection string, which
 * Initialize validates and sets and which the methods that connect re-check before use. Most calls
 * create their own SqlConnection, build a SqlCommand, attach parameters produced by
 * SqlParameterInfo.Make, execute, and release the connection before returning. The exceptions are
 * ExecuteReader, which streams rows lazily, and OpenConnection and CreateCommand, which hand
 * ownership to the caller. Convenience overloads funnel into a few full implementations that
 * differ in timeout, transaction handling and whether the database named in the connection string
 * is used. Database errors in transactional paths are logged through DBEnvironment.Instance and
 * either reported as a false result or rethrown.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Linq;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Utilities;

namespace DataBase.Tools.WT.MSSQL
{
    /// <summary>
    /// Хелпер для работы с MS Sql БД.
    /// </summary>
    public sealed class MsSqlDbHelper
    {
        /// <summary>
        /// Ten minutes in seconds; ExecuteMaxTimeoutDBAction passes it as both the connect timeout
        /// and the command timeout.
        /// </summary>
        public const int TenMinTimeout = 600;
        /// <summary>
        /// Seconds, equal to SqlCommand's own default; used by the ExecuteScalar and ExecuteReader
        /// overloads that take no timeout.
        /// </summary>
        public const int DefaultCommandTimeout = 30;

        /// <summary>
        /// Placeholder shared by SelectDbCount and the SqlParameter that IsDataBaseExist binds, so
        /// the two names must stay identical.
        /// </summary>
        private const string ParameterName = "@DBName";
        /// <summary>
        /// Counts rows in the server catalog whose name equals the bound parameter; a result of 0
        /// means no database of that name exists. The name is bound as a parameter rather than
        /// concatenated into the text.
        /// </summary>
        private const string SelectDbCount = "SELECT Count(name) FROM master.dbo.sysdatabases WHERE name = " + ParameterName;

        /// <summary>
        /// Строка для подключения к БД.
        /// </summary>
        public string ConnectionString { get; set; }

        /// <summary>
        /// Rejects a null or empty string and, by parsing it with SqlConnectionStringBuilder, one
        /// that has no Initial Catalog; a malformed string makes the builder constructor throw. The
        /// catalog is required even by callers that later clear it to connect without a database.
        /// </summary>
        private static void CheckConnectionString(string connectionString)
        {
            Constraints.CheckNotNullOrEmpty(connectionString, "connectionString");
            Constraints.CheckNotNullOrEmpty(new SqlConnectionStringBuilder(connectionString).InitialCatalog, "connectionString");
        }

        /// <summary>
        /// Инциализация.
        /// </summary>
        /// <param name="connectionString">Строка подключения</param>       
        public void Initialize(string connectionString)
        {
            // Validation runs before assignment, so a rejected string leaves the previous
            // ConnectionString in place.
            CheckConnectionString(connectionString);

            ConnectionString = connectionString;
        }

        /// <summary>
        /// Returns a command with empty text bound to an already open connection; the caller sets
        /// CommandText and owns both the command and the connection, since nothing here disposes
        /// them.
        /// </summary>
        public SqlCommand CreateCommand(SqlConnection sqlConnection, int timeout)
        {
            Constraints.CheckNotNull(sqlConnection, "sqlConnection");

            // Any state other than Open is refused with an ApplicationException that carries no
            // message.
            if (sqlConnection.State != ConnectionState.Open)
            {
                throw new ApplicationException();
            }

            // The timeout goes straight to CommandTimeout, in seconds, where 0 means no limit.
            return new SqlCommand(string.Empty, sqlConnection)
            {
                CommandTimeout = timeout
            };
        }

        /// <summary>
        /// Выполняет запрос без возвращения результата.
        /// </summary>
        /// <param name="useInitialCatalog">Использовать ли имя каталога (имя БД из строки коннекта)</param>
        /// <param name="queries">Запрос для выполнения</param>
        /// <param name="parameters">Параметры</param>
        public void ExecuteNonQuery(bool useInitialCatalog, IEnumerable<string> queries, IEnumerable<SqlParameterInfo> parameters)
        {
            // Re-validated because ConnectionString is a public settable property and may have
            // changed, or never been set, since Initialize.
            CheckConnectionString(ConnectionString);
            var connectionStringBuilder = new SqlConnectionStringBuilder(ConnectionString);
            // With useInitialCatalog false the catalog is blanked, so the connection opens in the
            // login's default database instead of the one named in the connection string.
            if (!useInitialCatalog)
                connectionStringBuilder.InitialCatalog = string.Empty;

            using (var connection = new SqlConnection(connectionStringBuilder.ToString()))
            {
                connection.Open();

                using (var command = new SqlCommand(string.Empty, connection))
                {
                    // The parameter set is attached once and stays on the command for every query
                    // in the batch, so each query may reference any of these names; a null
                    // collection means no parameters.
                    if (parameters != null)
                    {
                        foreach (var p in parameters)
                        {
                            command.Parameters.Add(p.Make());
                        }
                    }

                    // Queries run in order without a transaction: if one throws, the rest are
                    // skipped but those already executed stay applied.
                    foreach (string query in queries)
                    {
                        command.CommandText = query;
                        command.ExecuteNonQuery();
                    }
                }

                connection.Close();
            }
        }

        /// <summary>
        /// Выполняет запрос без возвращения результата.
        /// </summary>
        /// <param name="queries">Запросы для выполнения</param>
        /// <param name="parameters">Параметры. Для каждого запроса одна коллекция. null - не учитывается.</param>
        public void ExecuteSQLQueriesWithCheckObjects(bool useInitialCatalog, IEnumerable<string> queries, IEnumerable<IEnumerable<SqlParameterInfo>> parameters)
        {
            // Both sequences are materialised so they can be indexed in step and trimmed below.
            List<string> queriesList = queries.ToList();
            List<IEnumerable<SqlParameterInfo>> parametersList = parameters.ToList();

            // Mismatched counts or empty input make the method return without connecting or
            // running anything.
            if (!queriesList.Count.Equals(parametersList.Count()) || queriesList.Count == 0 || parametersList.Count == 0)
                return;

            CheckConnectionString(ConnectionString);
            var connectionStringBuilder = new SqlConnectionStringBuilder(ConnectionString);
            if (!useInitialCatalog)
                connectionStringBuilder.InitialCatalog = string.Empty;

            using (var connection = new SqlConnection(connectionStringBuilder.ToString()))
            {
                connection.Open();

                bool ignore = false;
                using (var command = new SqlCommand(string.Empty, connection))
                {
                    // The first query is always executed as a plain statement with its own
                    // parameters, whatever they are, and never sets the skip flag.
                    if (parametersList[0] != null)
                    {
                        foreach (var p0 in parametersList[0])
                        {
                            command.Parameters.Add(p0.Make());
                        }
                    }

                    command.CommandText = queriesList[0];
                    command.ExecuteNonQuery();

                    // Dropping the first entry from both lists keeps index i aligned: the i-th
                    // remaining parameter collection belongs to the i-th remaining query.
                    queriesList.RemoveAt(0);
                    parametersList.RemoveAt(0);

                    // Starts at -1 because it is incremented at the top of each iteration, before
                    // any continue can bypass it.
                    int i = -1;
                    foreach (var p in parametersList)
                    {
                        ++i;

                        // Cleared before the skip test so parameters from a previous query never
                        // reach the next statement, including a null-parameter one.
                        command.Parameters.Clear();

                        // A null collection marks an action statement that is skipped while the
                        // latest check returned non-zero. Example, entries after the first: [check
                        // A, null X, check B, null Z] with A returning 1 and B returning 0 skips X
                        // and runs Z. Before any check the flag is false, so leading null entries
                        // always run.
                        if (p == null && ignore)
                            continue;

                        if (p == null)
                        {
                            command.CommandText = queriesList[i];
                            command.ExecuteNonQuery();
                            continue;
                        }

                        foreach (var p2 in p)
                        {
                            command.Parameters.Add(p2.Make());
                        }

                        command.CommandText = queriesList[i];
                        // Any entry with parameters is treated as a check: its first column must
                        // come back as an int because the result is unboxed directly, and a
                        // non-zero value suppresses the following null-parameter entries until the
                        // next check.
                        ignore = ((int)command.ExecuteScalar() != 0);
                    }
                }
                
                connection.Close();
            }
        }

        /// <summary>
        /// Выполняет запрос без возвращения результата.
        /// </summary>
        /// <param name="useInitialCatalog">Использовать ли имя каталога (имя БД из строки коннекта)</param>
        /// <param name="queries">Запрос для выполнения</param>
        /// <param name="parameters">Параметры</param>
        /// <param name="timeout">Таймаут операции.
        /// Если 0, то до бесконечности"</param>
        public void ExecuteNonQuery(bool useInitialCatalog, IEnumerable<string> queries, IEnumerable<SqlParameterInfo> parameters, int timeout)
        {
            CheckConnectionString(ConnectionString);
            // The timeout goes into the Connect Timeout here and into CommandTimeout below, so one
            // value bounds both opening the connection and each query; 0 removes both limits.
            var connectionStringBuilder = new SqlConnectionStringBuilder(ConnectionString)
            {
                ConnectTimeout = timeout
            };
            if (!useInitialCatalog)
                connectionStringBuilder.InitialCatalog = string.Empty;

            using (var connection = new SqlConnection(connectionStringBuilder.ToString()))
            {
                connection.Open();

                using (var command = new SqlCommand(string.Empty, connection))
                {
                    command.CommandTimeout = timeout;
                    if (parameters != null)
                    {
                        foreach (var p in parameters)
                        {
                            command.Parameters.Add(p.Make());
                        }
                    }

                    // As in the overload without a timeout, the shared parameters stay attached
                    // across all queries and the first failing query stops the batch without
                    // undoing earlier ones.
                    foreach (string query in queries)
                    {
                        command.CommandText = query;
                        command.ExecuteNonQuery();
                    }
                }
            }
        }

        /// <summary>
        /// Выполняет запрос без возвращения результата.
        /// </summary>
        /// <param name="queries">Запрос для выполнения</param>
        /// <param name="parameters">Параметры</param>
        public void ExecuteNonQuery(IEnumerable<string> queries, IEnumerable<SqlParameterInfo> parameters)
        {
            // Always connects to the database named in the connection string.
            ExecuteNonQuery(true, queries, parameters);
        }

        /// <summary>
        /// Выполняет запрос без возвращения результата.
        /// </summary>
        /// <param name="queries">Запрос для выполнения</param>
        /// <param name="parameters">Параметры</param>
        /// <param name="timeout">Таймаут операции.
        /// Если 0, то до бесконечности"</param>
        public void ExecuteNonQuery(IEnumerable<string> queries, IEnumerable<SqlParameterInfo> parameters, int timeout)
        {
            ExecuteNonQuery(true, queries, parameters, timeout);
        }

        public void ExecuteNonQuery(string query)
        {
            // The null argument selects the single-query overload with a parameter collection,
            // meaning the query runs with no parameters.
            ExecuteNonQuery(query, null);
        }

        public void ExecuteNonQuery(bool useInitialCatalog, IEnumerable<string> queries)
        {
            ExecuteNonQuery(useInitialCatalog, queries, null);
        }

        public IEnumerable<object[]> ExecuteReader(string query)
        {
            // Uses the 30-second default; because the full overload is an iterator, nothing is
            // sent to the server until the result is enumerated.
            return ExecuteReader(query, null);
        }

        public IEnumerable<object[]> ExecuteReader(int commandTimeout, string query)
        {
            return ExecuteReader(commandTimeout, query, null);
        }

        /// <summary>
        /// Выполняет запрос без возвращения результата.
        /// </summary>
        /// <param name="query">Запрос для выполнения</param>
        /// <param name="parameters">Параметры</param>
        public void ExecuteNonQuery(string query, IEnumerable<SqlParameterInfo> parameters)
        {
            // Wraps the single query in an array so it goes through the batch path with the
            // initial catalog.
            ExecuteNonQuery(new[] { query }, parameters);
        }

        /// <summary>
        /// Выполняет запрос без возвращения результата.
        /// </summary>
        /// <param name="query">Запрос для выполнения</param>
        /// <param name="parameters">Параметры</param>
        /// <param name="timeout">Таймаут операции.
        /// Если 0, то до бесконечности</param>
        public void ExecuteNonQuery(string query, IEnumerable<SqlParameterInfo> parameters, int timeout)
        {
            ExecuteNonQuery(new[] { query }, parameters, timeout);
        }

        /// <summary>
        /// Выполняет запросы в транзакции.
        /// </summary>
        /// <param name="queries">Запросы для выполнения с параметрами</param>
        public bool ExecuteTransaction(IEnumerable<KeyValuePair<string, IEnumerable<SqlParameterInfo>>> queries)
        {
            // Passes IsolationLevel.Unspecified, so no explicit isolation level is requested for
            // the transaction.
            return ExecuteTransaction(IsolationLevel.Unspecified, queries);
        }

        /// <summary>
        /// Выполняет запросы в транзакции.
        /// </summary>
        /// <param name="queries">Запросы для выполнения с параметрами</param>
        /// <param name="timeout">Таймаут операции.
        /// Если 0, то до бесконечности</param>
        public bool ExecuteTransaction(IEnumerable<KeyValuePair<string, IEnumerable<SqlParameterInfo>>> queries, int timeout)
        {
            return ExecuteTransaction(IsolationLevel.Unspecified, queries, timeout);
        }

        /// <summary>
        /// Выполняет запросы в транзакции.
        /// </summary>
        /// <param name="isolationLevel">Уровень изолированности транзакции</param>
        /// <param name="queries">Запросы для выполнения с параметрами</param>
        /// <returns>True, если транзакция прошла успешно; False - иначе</returns>
        public bool ExecuteTransaction(IsolationLevel isolationLevel, IEnumerable<KeyValuePair<string, IEnumerable<SqlParameterInfo>>> queries)
        {
            CheckConnectionString(ConnectionString);

            using (var connection = new SqlConnection(ConnectionString))
            {
                connection.Open();

                // All queries share one transaction, each with its own command bound to it; Commit
                // is reached only after the last query succeeds.
                using (var transaction = connection.BeginTransaction(isolationLevel))
                {
                    try
                    {
                        // Each pair is a query text and its own parameter collection; a null
                        // collection runs that query without parameters.
                        foreach (var query in queries)
                        {
                            using (var command = new SqlCommand(query.Key, connection, transaction))
                            {
                                var parameters = query.Value;
                                if (parameters != null)
                                {
                                    foreach (var p in parameters)
                                    {
                                        command.Parameters.Add(p.Make());
                                    }
                                }
                                command.ExecuteNonQuery();
                            }
                        }

                        transaction.Commit();
                    }
                    catch (DbException ex)
                    {
                        // Only DbException becomes a logged rollback and a false result; any other
                        // exception propagates and the uncommitted transaction is left to the
                        // using block's disposal.
                        DBEnvironment.Instance.WriteException(ex);
                        transaction.Rollback();

                        return false;
                    }
                }
            }
            // Reached after Commit, or when queries is empty, in which case an empty transaction
            // is committed and true is returned.
            return true;
        }

        /// <summary>
        /// Выполняет запросы в транзакции.
        /// </summary>
        /// <param name="isolationLevel">Уровень изолированности транзакции</param>
        /// <param name="queries">Запросы для выполнения с параметрами</param>
        /// <param name="timeout">Таймаут соединения</param>
        /// <returns>True, если транзакция прошла успешно; False - иначе</returns>
        public bool ExecuteTransaction(IsolationLevel isolationLevel, IEnumerable<KeyValuePair<string, IEnumerable<SqlParameterInfo>>> queries, int timeout)
        {
            CheckConnectionString(ConnectionString);
            // The same value serves as connect timeout and command timeout.
            var connectionStringBuilder = new SqlConnectionStringBuilder(ConnectionString)
            {
                ConnectTimeout = timeout
            };
            using (var connection = new SqlConnection(connectionStringBuilder.ToString()))
            {
                connection.Open();

                using (var transaction = connection.BeginTransaction(isolationLevel))
                {
                    try
                    {
                        foreach (var query in queries)
                        {
                            using (var command = new SqlCommand(query.Key, connection, transaction))
                            {
                                command.CommandTimeout = timeout;
                                var parameters = query.Value;
                                if (parameters != null)
                                {
                                    foreach (var p in parameters)
                                    {
                                        command.Parameters.Add(p.Make());
                                    }
                                }
                                command.ExecuteNonQuery();
                            }
                        }

                        transaction.Commit();
                    }
                    catch (DbException ex)
                    {
                        // Same contract as the overload without a timeout: the DbException is
                        // logged, the work rolled back and false returned instead of throwing.
                        DBEnvironment.Instance.WriteException(ex);
                        transaction.Rollback();

                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Выполняет запрос без возвращения результата.
        /// </summary>
        /// <param name="isolationLevel">Уровень изолированности транзакции</param>
        /// <param name="queries">Запросы для выполнения</param>
        public void ExecuteTransactionThrow(IsolationLevel isolationLevel, IEnumerable<KeyValuePair<string, IEnumerable<SqlParameterInfo>>> queries)
        {
            CheckConnectionString(ConnectionString);
            using (var connection = new SqlConnection(ConnectionString))
            {
                connection.Open();

                using (var transaction = connection.BeginTransaction(isolationLevel))
                {
                    // Collects every DbException instead of stopping at the first, so later
                    // queries still run inside the same transaction and one call reports all
                    // failing statements.
                    var exception = new CompoundException();
                    foreach (var query in queries)
                    {
                        try
                        {
                            using (var command = new SqlCommand(query.Key, connection, transaction))
                            {
                                var parameters = query.Value;
                                if (parameters != null)
                                {
                                    foreach (var p in parameters)
                                    {
                                        command.Parameters.Add(p.Make());
                                    }
                                }
                                command.ExecuteNonQuery();
                            }
                        }
                        catch (DbException ex)
                        {
                            exception.Add(ex);
                        }
                    }

                    // Any collected failure rolls back the whole transaction, including queries
                    // that succeeded, and the compound exception is thrown; exceptions other than
                    // DbException escape the loop directly.
                    if (exception.Count != 0)
                    {
                        transaction.Rollback();
                        throw exception;
                    }

                    // Commits only when no query failed.
                    transaction.Commit();
                }
            }
        }

        /// <summary>
        /// Выполнение запроса и получение значения
        /// </summary>
        /// <param name="query">Запрос для выполнения</param>
        /// <param name="parameters">Набор входных параметров</param>
        /// <returns>Значение запроса</returns>
        public object ExecuteScalar(string query, IEnumerable<SqlParameterInfo> parameters)
        {
            return ExecuteScalar(DefaultCommandTimeout, query, parameters);
        }

        /// <summary>
        /// Выполнение запроса и получение значения
        /// </summary>
        /// <param name="commandTimeout">Команда ожидания выполнения запроса. По умолчанию 30 секунд, если установить ноль - ожидание будет бесконечным.</param>
        /// <param name="query">Запрос для выполнения</param>
        /// <param name="parameters">Набор входных параметров</param>
        /// <returns>Значение запроса</returns>
        public object ExecuteScalar(int commandTimeout, string query, IEnumerable<SqlParameterInfo> parameters)
        {
            CheckConnectionString(ConnectionString);
            object result;
            using (var connection = new SqlConnection(ConnectionString))
            {
                connection.Open();
                // commandTimeout bounds only the query itself; connecting uses the timeout in the
                // connection string.
                using (var command = new SqlCommand(query, connection) { CommandTimeout = commandTimeout })
                {
                    if (parameters != null)
                        foreach (var p in parameters)
                            command.Parameters.Add(p.Make());
                    // Returns the first column of the first row; ADO.NET gives null when there are
                    // no rows and DBNull.Value when that cell is NULL, and CheckValueNull covers
                    // both.
                    result = command.ExecuteScalar();
                }
                connection.Close();
            }
            return result;
        }

        /// <summary>
        /// Выполняет запрос, возвращая результат.
        /// </summary>
        /// <param name="query">Запрос для выполнения</param>
        /// <param name="parameters">Параметры</param>
        public IEnumerable<object[]> ExecuteReader(string query, IEnumerable<SqlParameterInfo> parameters)
        {
            return ExecuteReader(DefaultCommandTimeout, query, parameters);
        }

        /// <summary>
        /// Выполняет запрос. В отличии от ExecuteReader, данные читаются из дататаблицы.
        /// </summary>
        /// <param name="commandTimeout">Команда ожидания выполнения запроса. По умолчанию 30 секунд, если установить ноль - ожидание будет бесконечным.</param>
        /// <param name="query">Запрос для выполнения</param>
        /// <param name="parameters">Параметры</param>
        public IEnumerable<object[]> ExecuteReaderViaDateTable(int commandTimeout, string query, IEnumerable<SqlParameterInfo> parameters)
        {
            CheckConnectionString(ConnectionString);

            // 10000 is only the initial capacity to limit regrowth on large results; the list
            // grows past it as needed.
            var result = new List<object[]>(10000);

            // The connection is never opened explicitly: SqlDataAdapter.Fill opens a closed
            // connection itself and closes it again when done.
            using (var connection = new SqlConnection(ConnectionString))
            using (var sqlDataAdapter = new SqlDataAdapter())
            {
                var command = new SqlCommand(query, connection)
                {
                    CommandTimeout = commandTimeout
                };

                if (parameters != null)
                {
                    foreach (var p in parameters)
                    {
                        command.Parameters.Add(p.Make());
                    }
                }

                sqlDataAdapter.SelectCommand = command;

                using (var dataTable = new DataTable())
                {
                    // Unlike ExecuteReader, all rows are loaded before anything is returned, so
                    // the connection is released before the caller sees the result and the list
                    // can be enumerated repeatedly.
                    sqlDataAdapter.Fill(dataTable);

                    foreach (DataRow row in dataTable.Rows)
                    {
                        var values = new object[dataTable.Columns.Count];

                        for (int i = 0; i < dataTable.Columns.Count; i++)
                        {
                            // Values are copied as stored in the DataRow, so NULL columns appear
                            // as DBNull.Value.
                            values[i] = row[i];
                        }
                        result.Add(values);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Выполняет запрос, возвращая результат.
        /// </summary>
        /// <param name="commandTimeout">Команда ожидания выполнения запроса. По умолчанию 30 секунд, если установить ноль - ожидание будет бесконечным.</param>
        /// <param name="query">Запрос для выполнения</param>
        /// <param name="parameters">Параметры</param>
        public IEnumerable<object[]> ExecuteReader(int commandTimeout, string query, IEnumerable<SqlParameterInfo> parameters)
        {
            CheckConnectionString(ConnectionString);

            // Because the method contains yield return it runs as an iterator: the connection
            // opens only when enumeration begins and stays open until the last row is read or the
            // enumerator is disposed. Enumerating the result a second time runs the query again.
            using (var connection = new SqlConnection(ConnectionString))
            {
                connection.Open();

                using (var command = new SqlCommand(query, connection) { CommandTimeout = commandTimeout })
                {
                    if (parameters != null)
                    {
                        foreach (var p in parameters)
                        {
                            command.Parameters.Add(p.Make());
                        }
                    }

                    using (var reader = command.ExecuteReader())
                    {
                        // The list is reused across rows to avoid reallocation; ToArray below
                        // gives each yielded row its own array, so earlier rows are not
                        // overwritten.
                        var objs = new List<object>();
                        while (reader.Read())
                        {
                            objs.Clear();

                            // FieldCount is read per row; NULL values arrive as DBNull.Value.
                            int fieldCount = reader.FieldCount;
                            for (int i = 0; i < fieldCount; i++)
                            {
                                objs.Add(reader[i]);
                            }

                            yield return objs.ToArray();
                        }
                        reader.Close();
                    }
                }
                connection.Close();
            }
        }

        /// <summary>
        /// Выполняет запрос, возвращая набор данных.
        /// </summary>
        /// <param name="query">Запрос для выполнения</param>
        public DataSet FillDataSet(string query)
        {
            return FillDataSet(query, null);
        }

        /// <summary>
        /// Выполняет запрос, возвращая набор данных.
        /// </summary>
        /// <param name="query">Запрос для выполнения</param>
        /// <param name="parameters">Параметры</param>
        public DataSet FillDataSet(string query, IEnumerable<SqlParameterInfo> parameters)
        {
            CheckConnectionString(ConnectionString);
            // This adapter constructor creates its own connection from the string, and Fill opens
            // and closes it, so no explicit Open is needed.
            using (var dataAdapter = new SqlDataAdapter(query, ConnectionString))
            {
                var dataSet = new DataSet();
                if (parameters != null)
                {
                    foreach (var s in parameters)
                        dataAdapter.SelectCommand.Parameters.Add(s.Make());
                }

                // Each result set of the query becomes a table in the returned DataSet, in the
                // order they are returned.
                dataAdapter.Fill(dataSet);

                return dataSet;
            }
        }

        /// <summary>
        /// Проверка структуры таблицы.
        /// <param name="dictionary">Список таблицы и имени с типом колонок.</param>
        /// </summary>
        public bool CheckTableStructure(IEnumerable<KeyValuePair<string,IEnumerable<KeyValuePair<string,string>>>> dictionary)
        {
            CheckConnectionString(ConnectionString);
            using (var connection = new SqlConnection(ConnectionString))
            {
                using (var command = new SqlCommand(string.Empty, connection))
                {
                    // Each key is a query whose result shape is inspected, and each value lists
                    // expected pairs of column name and type name.
                    foreach (var tableStructure in dictionary)
                    {
                        using (var dataAdapter = new SqlDataAdapter(command))
                        using (var dataSet = new DataSet())
                        {
                            command.CommandText = tableStructure.Key;
                            // SchemaType.Source retrieves column metadata without loading rows,
                            // and the adapter opens the connection for the call; Tables[0] is the
                            // first result set.
                            dataAdapter.FillSchema(dataSet, SchemaType.Source);
                            var dataColumns = dataSet.Tables[0].Columns;
                            foreach (var current in tableStructure.Value)
                            {
                                // The first missing column or type mismatch ends the whole check
                                // with false; remaining tables are not examined.
                                if (!dataColumns.Contains(current.Key))
                                    return false;

                                // Type names are resolved with Type.GetType, so they must be names
                                // it can find, such as System.Int32; an unknown name yields null,
                                // which matches no column type. Example: the pair Id and
                                // System.Int32 passes only if the query returns an Id column of
                                // SQL type int.
                                if (dataColumns[current.Key].DataType != Type.GetType(current.Value))
                                    return false;
                            }
                        }
                    }
                }
                connection.Close();
            }

            // Also true for an empty dictionary.
            return true;
        }

        /// <summary>
        /// Проверка существования БД.
        /// </summary>
        public bool IsDataBaseExist()
        {
            CheckConnectionString(ConnectionString);
            var connectionStringBuilder = new SqlConnectionStringBuilder(ConnectionString);
            // Помечаем, что имя БД надо удалить из строки подключения, чтобы мы spid не убили.
            var initialCatalogDataBase = connectionStringBuilder.InitialCatalog;
            connectionStringBuilder.InitialCatalog = string.Empty;

            bool exists;
            using (var connection = new SqlConnection(connectionStringBuilder.ToString()))
            {
                connection.Open();
                using (var command = new SqlCommand(SelectDbCount, connection))
                {
                    command.Parameters.Add(new SqlParameter(ParameterName, SqlDbType.NVarChar) { Value = initialCatalogDataBase });
                    // The count comes back as an int; any non-zero value means a database with the
                    // catalog name from the connection string exists.
                    exists = ((int)command.ExecuteScalar() != 0);
                }

                connection.Close();
            }

            return exists;
        }
        
        /// <summary>
        /// Проверка на null, с учетом DbNull.
        /// </summary>
        public bool CheckValueNull(object value)
        {
            // Convert.IsDBNull returns false for a plain null, so both checks are needed to cover
            // values read from a row and values never set.
            return Convert.IsDBNull(value) || value == null;
        }

        public bool CheckDateTimeValue(DateTime value)
        {
            return MSSQLWTStorageTools.CheckDateTimeValue(value);
        }

        /// <summary>
        /// Выполняет действие с БД, с возможностью записи.
        /// </summary>
        /// <param name="function">Запрос. Обязательно использовать SqlCommand, если это запрос БД</param>
        /// <param name="isTransaction">Использовать ли транзакцию</param>
        private void ExecuteDBActionWithTimeout(ExecuteDBActionDelegate function, bool isTransaction, int timeout)
        {
            Constraints.CheckNotNull(function, "function");
            CheckConnectionString(ConnectionString);

            // The timeout sets the Connect Timeout here and CommandTimeout on the prepared command
            // below; 0 means no limit for both.
            var connectionStringBuilder = new SqlConnectionStringBuilder(ConnectionString)
            {
                ConnectTimeout = timeout,
            };

            using (var connection = new SqlConnection(connectionStringBuilder.ToString()))
            {
                connection.Open();

                // The delegate receives the open connection and this prepared command; statements
                // must go through this command so they carry the timeout and, when requested, the
                // transaction.
                using (var command = connection.CreateCommand())
                {
                    command.CommandTimeout = timeout;
                    SqlTransaction transaction = null;
                    if (isTransaction)
                    {
                        // Transactional actions always run at Serializable isolation, and the
                        // delegate's work is committed only if it returns without throwing.
                        transaction = connection.BeginTransaction(IsolationLevel.Serializable);
                        command.Transaction = transaction;
                    }
                    try
                    {
                        function.Invoke(connection, command);

                        if (isTransaction)
                            transaction.Commit();
                    }
                    catch (DbException ex)
                    {
                        // The DbException is logged, the transaction rolled back if there is one,
                        // and rethrown wrapped in DBQueryException with whatever CommandText the
                        // delegate left on the command, which names the statement prepared last.
                        DBEnvironment.Instance.WriteException(ex);
                        try
                        {
                            // A failing rollback is only logged, so the caller still receives the
                            // original database error.
                            if (isTransaction)
                                transaction.Rollback();
                        }
                        catch (Exception exception)
                        {
                            DBEnvironment.Instance.WriteException(exception);
                        }

                        throw new Exceptions.DBQueryException(command.CommandText, ex);
                    }
                    catch (CompoundException exception)
                    {
                        // A CompoundException is rethrown as is, keeping its stack trace, with any
                        // rollback failure added to it rather than replacing it.
                        try
                        {
                            if (isTransaction)
                                transaction.Rollback();
                        }
                        catch (Exception innerException)
                        {
                            exception.Add(innerException);
                        }

                        throw;
                    }
                    finally
                    {
                        // Runs on every path, so the transaction is disposed whether the action
                        // committed, was rolled back or threw another exception type.
                        if (isTransaction)
                            transaction.Dispose();
                    }
                }
            }
        }

        public void ExecuteMaxTimeoutDBAction(ExecuteDBActionDelegate function, bool isTransaction)
        {
            // 600 seconds for both connecting and each command.
            ExecuteDBActionWithTimeout(function, isTransaction, TenMinTimeout);
        }

        public void ExecuteWithOutTimeoutDBAction(ExecuteDBActionDelegate function, bool isTransaction)
        {
            // 0 removes the limit on both connecting and command execution.
            ExecuteDBActionWithTimeout(function, isTransaction, 0);
        }

        public void ExecuteDBAction(ExecuteDBActionDelegate function, bool isTransaction)
        {
            // 15 seconds for both connecting and each command, shorter than the
            // DefaultCommandTimeout used by the query helpers.
            ExecuteDBActionWithTimeout(function, isTransaction, 15);
        }

        /// <summary>
        /// Открывет соединение с указанным таймаутом
        /// </summary>
        /// <param name="connectionTimeout">Таймаут соединения</param>
        /// <returns></returns>
        public SqlConnection OpenConnection(int connectionTimeout)
        {
            CheckConnectionString(ConnectionString);
            var connectionStringBuilder = new SqlConnectionStringBuilder(ConnectionString)
            {
                ConnectTimeout = connectionTimeout,
            };
            // The returned connection is open and owned by the caller, who must close or dispose
            // it.
            var conn = new SqlConnection(connectionStringBuilder.ToString());
            try
            {
                conn.Open();
            }
            catch (System.Exception)
            {
                // If Open fails the connection is closed before the exception is rethrown
                // unchanged, so nothing is handed back.
                conn.Close();
                throw;
            }
            
            return conn;
        }
    }
}
