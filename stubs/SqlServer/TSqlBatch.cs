// Part of the SQL Server stand-in (see TdsServer.cs): runs the T-SQL of one client session on its PostgreSQL
// connection (stored procedures: TSqlProcedures.cs). Control statements (DECLARE, SET, SELECT @v = ..., IF/ELSE, BEGIN/END, WHILE, USE, transactions,
// SET ROWCOUNT, SET FMTONLY) are run here; every other statement is rewritten into PostgreSQL (TSqlRewriter)
// with its variables and parameters as PostgreSQL parameters.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;
using Npgsql;
using NpgsqlTypes;

namespace SqlServer
{
    /// <summary>
    /// Each session's T-SQL is tokenized, split into statements and walked by index. ExecuteOne
    /// handles BEGIN/END blocks, IF/ELSE and WHILE by moving that index or skipping statements.
    /// Execute runs control statements against the session's own state, and Query hands every other
    /// statement to PostgreSQL, inside a savepoint when a transaction is open. Guard turns any
    /// exception into an error token followed by a DONE token whose kind comes from m_doneToken:
    /// 0xFD in a batch, 0xFF inside an RPC. The set of prepared databases is static and shared by
    /// all sessions, and its lock also serialises opening connections.
    /// </summary>
    internal class TSqlVariable
    {
        public object Value;
        public NpgsqlDbType Type;
        public bool Output;
        public byte TdsType;
    }

    internal class TSqlException : Exception
    {
        public readonly int Number;

        public TSqlException(int number, string message) : base(message)
        {
            Number = number;
        }
    }

    internal class ReturnSignal : Exception
    {
    }

    internal partial class TSqlBatch
    {
        private static readonly HashSet<string> s_prepared = new HashSet<string>();
        private readonly TdsServer m_server;
        private NpgsqlConnection m_connection;
        private NpgsqlTransaction m_transaction;
        private long m_transactionId;
        private string m_database;
        private Dictionary<string, TSqlVariable> m_variables;
        private int m_rowCountLimit;
        private bool m_noCount;
        private bool m_formatOnly;
        private bool m_browse;
        private long m_lastRowCount;
        private TdsWriter m_output;
        private int m_doneToken = 0xFD;

        public TSqlBatch(TdsServer server)
        {
            m_server = server;
        }

        public void Close()
        {
            if (m_connection != null)
                m_connection.Dispose();
            m_connection = null;
        }

        /// <summary>Opens (for USE and login) the PostgreSQL database of an SQL Server database; false after an error token.</summary>
        public bool Open(string database, TdsWriter output)
        {
            NpgsqlConnection connection;
            try
            {
                connection = Connect(database);
            }
            catch (PostgresException e)
            {
                if (e.SqlState != "3D000")
                    throw;
                output.Error(4060, 1, 11, string.Format("Cannot open database \"{0}\" requested by the login. The login failed.", database), 1);
                output.Done(0x0002, 0, 0);
                return false;
            }
            Close();
            m_connection = connection;
            m_database = database;
            return true;
        }

        private NpgsqlConnection Connect(string database)
        {
            // Opened under the preparation lock: a connection opened while another session prepares its database would
            // keep the types it read before (no citext: "a type currently unknown to Npgsql").
            lock (s_prepared)
                return ConnectPrepared(database);
        }

        private NpgsqlConnection ConnectPrepared(string database)
        {
            NpgsqlConnection connection;
            try
            {
                connection = new NpgsqlConnection(m_server.PostgresConnectionString(database));
                connection.Open();
            }
            catch (PostgresException e)
            {
                if (e.SqlState != "3D000" || !string.Equals(database, "master", StringComparison.OrdinalIgnoreCase))
                    throw;
                using (var postgres = new NpgsqlConnection(new NpgsqlConnectionStringBuilder(m_server.PostgresConnectionString(database)) { Database = "postgres" }.ToString()))
                {
                    postgres.Open();
                    new NpgsqlCommand("CREATE DATABASE master", postgres).ExecuteNonQuery();
                }
                connection = new NpgsqlConnection(m_server.PostgresConnectionString(database));
                connection.Open();
            }
            Prepare(connection);
            return connection;
        }

        /// <summary>Gives a PostgreSQL database, once, what the project's T-SQL expects of SQL Server: the dbo schema,
        /// case-insensitive text, the system views and functions it reads.</summary>
        private static void Prepare(NpgsqlConnection connection)
        {
            lock (s_prepared)
            {
                if (s_prepared.Contains(connection.Database))
                    return;
                if (new NpgsqlCommand("SELECT to_regprocedure('dbo.tds_prepared_4()') IS NULL", connection).ExecuteScalar() is bool missing && missing)
                {
                    new NpgsqlCommand(Bootstrap, connection).ExecuteNonQuery();
                    // Idle pooled connections to this database (made before it was dropped and made again) know the old types.
                    NpgsqlConnection.ClearPool(connection);
                    connection.ReloadTypes();
                }
                s_prepared.Add(connection.Database);
            }
        }

        private const string Bootstrap = @"
CREATE EXTENSION IF NOT EXISTS citext;
CREATE SCHEMA IF NOT EXISTS dbo;
DROP FUNCTION IF EXISTS dbo.object_id(text, text);
DROP FUNCTION IF EXISTS dbo.object_id(text);
DROP VIEW IF EXISTS dbo.sysdatabases CASCADE;
DROP VIEW IF EXISTS dbo.sysobjects CASCADE;
CREATE VIEW dbo.sysdatabases AS SELECT datname::citext AS name, oid::bigint::int AS dbid FROM pg_database;
CREATE VIEW dbo.sysobjects AS
  SELECT c.oid::bigint::int AS id, c.relname::citext AS name,
         (CASE c.relkind WHEN 'r' THEN 'U' WHEN 'v' THEN 'V' WHEN 'i' THEN 'K' ELSE 'S' END)::citext AS xtype
  FROM pg_class c JOIN pg_namespace n ON n.oid = c.relnamespace WHERE n.nspname IN ('dbo', 'public')
  UNION ALL
  SELECT con.oid::bigint::int, con.conname::citext, (CASE con.contype WHEN 'f' THEN 'F' WHEN 'p' THEN 'PK' ELSE 'C' END)::citext
  FROM pg_constraint con JOIN pg_namespace n ON n.oid = con.connamespace WHERE n.nspname IN ('dbo', 'public');
CREATE FUNCTION dbo.object_id(text) RETURNS int LANGUAGE sql STABLE AS
  $$ SELECT id FROM dbo.sysobjects
     WHERE lower(name::text) = lower(regexp_replace(replace(replace($1, '[', ''), ']', ''), '^.*\.', '')) LIMIT 1 $$;
CREATE FUNCTION dbo.object_id(text, text) RETURNS int LANGUAGE sql STABLE AS $$ SELECT dbo.object_id($1) $$;
CREATE OR REPLACE FUNCTION dbo.year(timestamp) RETURNS int LANGUAGE sql IMMUTABLE AS $$ SELECT extract(year FROM $1)::int $$;
CREATE OR REPLACE FUNCTION dbo.month(timestamp) RETURNS int LANGUAGE sql IMMUTABLE AS $$ SELECT extract(month FROM $1)::int $$;
CREATE OR REPLACE FUNCTION dbo.day(timestamp) RETURNS int LANGUAGE sql IMMUTABLE AS $$ SELECT extract(day FROM $1)::int $$;
CREATE OR REPLACE FUNCTION dbo.getdate() RETURNS timestamp LANGUAGE sql STABLE AS $$ SELECT localtimestamp $$;
CREATE OR REPLACE FUNCTION dbo.getutcdate() RETURNS timestamp LANGUAGE sql STABLE AS $$ SELECT (now() AT TIME ZONE 'utc') $$;
CREATE OR REPLACE FUNCTION dbo.newid() RETURNS uuid LANGUAGE sql AS $$ SELECT gen_random_uuid() $$;
CREATE OR REPLACE FUNCTION dbo.len(text) RETURNS int LANGUAGE sql IMMUTABLE AS $$ SELECT length(rtrim($1)) $$;
CREATE OR REPLACE FUNCTION dbo.db_name() RETURNS citext LANGUAGE sql STABLE AS $$ SELECT current_database()::citext $$;
CREATE OR REPLACE FUNCTION dbo.objectproperty(int, text) RETURNS int LANGUAGE sql STABLE AS
  $$ SELECT count(*)::int FROM dbo.sysobjects WHERE id = $1 AND xtype = (CASE lower($2) WHEN 'isusertable' THEN 'U' WHEN 'isforeignkey'
     THEN 'F' WHEN 'isprimarykey' THEN 'PK' WHEN 'isview' THEN 'V' ELSE 'C' END) $$;
CREATE SCHEMA IF NOT EXISTS sys;
CREATE OR REPLACE VIEW sys.databases AS SELECT name, dbid AS database_id FROM dbo.sysdatabases;
CREATE OR REPLACE FUNCTION dbo.dateadd(text, int, timestamp) RETURNS timestamp LANGUAGE sql IMMUTABLE AS $$ SELECT $3 + ($2 || ' ' || $1)::interval $$;
CREATE TABLE IF NOT EXISTS dbo.tds_objects (name citext PRIMARY KEY, type citext NOT NULL, definition text NOT NULL);
CREATE OR REPLACE VIEW sys.objects AS
  SELECT c.relname::citext AS name, c.oid::bigint::int AS object_id, 'U'::citext AS type, 'USER_TABLE'::citext AS type_desc
  FROM pg_class c JOIN pg_namespace n ON n.oid = c.relnamespace WHERE n.nspname = 'dbo' AND c.relkind = 'r' AND c.relname <> 'tds_objects'
  UNION ALL
  SELECT name, 0, type, (CASE type WHEN 'P' THEN 'SQL_STORED_PROCEDURE' WHEN 'FN' THEN 'SQL_SCALAR_FUNCTION' ELSE 'SQL_TRIGGER' END)::citext
  FROM dbo.tds_objects;
CREATE TABLE IF NOT EXISTS sys.extended_properties (name citext NOT NULL, value citext);
CREATE OR REPLACE FUNCTION dbo.tds_prepared_4() RETURNS int LANGUAGE sql AS $$ SELECT 1 $$;
";

        // ---------------------------------------------------------------- requests

        public void RunBatch(string sql, TdsWriter output)
        {
            m_variables = new Dictionary<string, TSqlVariable>(StringComparer.OrdinalIgnoreCase);
            m_doneToken = 0xFD;
            Run(sql, output);
            if (!m_done)
                output.Done(0, 0xC1, 0);
        }

        private bool m_done;

        private void Run(string sql, TdsWriter output)
        {
            m_output = output;
            m_done = false;
            if (Environment.GetEnvironmentVariable("SQLSERVER_STANDIN_TRACE") != null)
                Console.Error.WriteLine("SqlServer stand-in: " + sql);
            Guard(() => RunStatements(TSqlLexer.Split(TSqlLexer.Tokenize(sql))));
        }

        /// <summary>Runs a request; its T-SQL or PostgreSQL error goes back as an error token.</summary>
        private void Guard(Action request)
        {
            try
            {
                request();
            }
            catch (ReturnSignal)
            {
            }
            catch (TSqlException e)
            {
                Fail(e.Number, e.Message);
            }
            catch (PostgresException e)
            {
                Fail(ErrorNumber(e), e.MessageText);
            }
            catch (NpgsqlException e)
            {
                Fail(50000, e.Message);
            }
            catch (Exception e)
            {
                Fail(50000, e.GetType().Name + ": " + e.Message);
            }
        }

        private void Fail(int number, string message)
        {
            Console.Error.WriteLine("SqlServer stand-in: error {0}: {1}", number, message);
            // Every error goes out with state 1 and severity 16, whatever PostgreSQL reported; SQL
            // Server sends the error's own severity and state.
            m_output.Error(number, 1, 16, message, 1);
            m_output.Done(m_doneToken, 0x0002, 0xC1, 0);
            m_done = m_doneToken == 0xFD;
        }

        private static int ErrorNumber(PostgresException e)
        {
            // Only these SQLSTATEs map to SQL Server error numbers; any other PostgreSQL error
            // reaches the client as 50000.
            switch (e.SqlState)
            {
                case "42P01": return 208;   // invalid object name
                case "42703": return 207;   // invalid column name
                case "42P07": return 2714;  // object already exists
                case "42710": return 2714;
                case "42P04": return 1801;  // database already exists
                case "3D000": return 911;   // database does not exist
                case "23505": return 2627;  // unique key
                case "23503": return 547;   // foreign key
                case "23502": return 515;   // null into not null
                case "22001": return 8152;  // string or binary data would be truncated
                case "42601": return 102;   // syntax
                default: return 50000;
            }
        }

        public void RunRpc(TdsReader reader, TdsWriter output)
        {
            m_variables = new Dictionary<string, TSqlVariable>(StringComparer.OrdinalIgnoreCase);
            int nameLength = reader.UShort();
            string procedure = nameLength == 0xFFFF ? "#" + reader.UShort() : reader.Unicode(nameLength);
            reader.UShort(); // option flags
            var parameters = new List<KeyValuePair<string, TSqlVariable>>();
            while (!reader.AtEnd)
            {
                string name = reader.BVarChar();
                byte status = reader.Byte();
                TSqlVariable variable = TdsValues.ReadParameter(reader);
                variable.Output = (status & 0x01) != 0;
                parameters.Add(new KeyValuePair<string, TSqlVariable>(name, variable));
            }
            m_doneToken = 0xFF;
            m_output = output;
            if (procedure == "#10" || string.Equals(procedure, "sp_executesql", StringComparison.OrdinalIgnoreCase))
            {
                string statement = Convert.ToString(parameters[0].Value.Value);
                foreach (var parameter in parameters.Skip(2))
                    m_variables[parameter.Key] = parameter.Value;
                // As in SQL Server, SET options made inside the dynamic batch end with it.
                bool formatOnly = m_formatOnly, browse = m_browse;
                Run(statement, output);
                m_formatOnly = formatOnly;
                m_browse = browse;
                WriteOutputParameters(parameters.Skip(2).ToList(), 2);
            }
            else
                Guard(() => CallProcedure(procedure, parameters.Select(p => new KeyValuePair<string, object>(p.Key, p.Value.Value)).ToList()));
            output.Done(0xFE, 0, 0xE0, 0);
        }

        private void WriteOutputParameters(List<KeyValuePair<string, TSqlVariable>> parameters, int firstOrdinal)
        {
            for (int i = 0; i < parameters.Count; i++)
            {
                if (!parameters[i].Value.Output)
                    continue;
                TSqlVariable value;
                if (!m_variables.TryGetValue(parameters[i].Key, out value))
                    value = parameters[i].Value;
                TdsValues.WriteReturnValue(m_output, firstOrdinal + i, parameters[i].Key, parameters[i].Value.TdsType, value.Value);
            }
        }

        public void RunTransactionRequest(TdsReader reader, TdsWriter output)
        {
            int request = reader.UShort();
            if (Environment.GetEnvironmentVariable("SQLSERVER_STANDIN_TRACE") != null)
                Console.Error.WriteLine("SqlServer stand-in: transaction request " + request);
            try
            {
                switch (request)
                {
                    case 5: // begin
                        Begin();
                        output.EnvChangeTransaction(8, m_transactionId);
                        break;
                    case 7: // commit
                    case 8: // rollback
                        long id = m_transactionId;
                        End(request == 7);
                        output.EnvChangeTransaction(request == 7 ? 9 : 10, id);
                        break;
                }
                output.Done(0, 0, 0);
            }
            catch (Exception e)
            {
                output.Error(50000, 1, 16, e.Message, 1);
                output.Done(0x0002, 0, 0);
            }
        }

        private void Begin()
        {
            // A second BEGIN TRAN while one is open does nothing, so one COMMIT ends everything.
            // SQL Server instead nests transactions, raising @@TRANCOUNT on each BEGIN and
            // committing only when the count falls back to zero.
            if (m_transaction == null)
            {
                m_transaction = m_connection.BeginTransaction();
                m_transactionId++;
            }
        }

        private void End(bool commit)
        {
            // COMMIT or ROLLBACK with no open transaction silently does nothing here, where SQL
            // Server raises error 3902 or 3903.
            if (m_transaction == null)
                return;
            if (commit)
                m_transaction.Commit();
            else
                m_transaction.Rollback();
            m_transaction.Dispose();
            m_transaction = null;
        }

        // ---------------------------------------------------------------- statements

        private static bool IsBlockStart(List<Token> statement)
        {
            return statement.Count == 1 && statement[0].Is("BEGIN");
        }

        private void ExecuteOne(List<List<Token>> statements, ref int i)
        {
            List<Token> statement = statements[i];
            Token first = statement[0];
            if (IsBlockStart(statement))
            {
                i++;
                while (i < statements.Count && !(statements[i].Count == 1 && statements[i][0].Is("END")))
                    ExecuteOne(statements, ref i);
                i++;
                return;
            }
            if (first.Is("IF"))
            {
                bool condition = Condition(statement, 1);
                i++;
                if (condition)
                    ExecuteOne(statements, ref i);
                else
                    Skip(statements, ref i);
                if (i < statements.Count && statements[i][0].Is("ELSE"))
                {
                    i++;
                    if (condition)
                        Skip(statements, ref i);
                    else
                        ExecuteOne(statements, ref i);
                }
                return;
            }
            if (first.Is("WHILE"))
            {
                int body = i + 1;
                while (Condition(statement, 1))
                {
                    int j = body;
                    ExecuteOne(statements, ref j);
                }
                i = body;
                Skip(statements, ref i);
                return;
            }
            if (first.Is("RETURN"))
                throw new ReturnSignal();
            i++;
            Execute(statement);
        }

        private static void Skip(List<List<Token>> statements, ref int i)
        {
            List<Token> statement = statements[i];
            if (IsBlockStart(statement))
            {
                int depth = 0;
                do
                {
                    if (IsBlockStart(statements[i]))
                        depth++;
                    else if (statements[i].Count == 1 && statements[i][0].Is("END"))
                        depth--;
                    i++;
                } while (depth > 0);
                return;
            }
            i++;
            if (statement[0].Is("IF") || statement[0].Is("WHILE"))
            {
                Skip(statements, ref i);
                if (statement[0].Is("IF") && i < statements.Count && statements[i][0].Is("ELSE"))
                {
                    i++;
                    Skip(statements, ref i);
                }
            }
        }

        private bool Condition(List<Token> statement, int start)
        {
            var tokens = new List<Token> { new Token(TokenKind.Word, "SELECT"), new Token(TokenKind.Word, "CASE"), new Token(TokenKind.Word, "WHEN") };
            tokens.AddRange(statement.Skip(start));
            tokens.Add(new Token(TokenKind.Word, "THEN"));
            tokens.Add(new Token(TokenKind.Number, "1"));
            tokens.Add(new Token(TokenKind.Word, "ELSE"));
            tokens.Add(new Token(TokenKind.Number, "0"));
            tokens.Add(new Token(TokenKind.Word, "END"));
            return Convert.ToInt32(Scalar(tokens)) == 1;
        }

        private object Scalar(List<Token> selectTokens)
        {
            object result = DBNull.Value;
            Query(selectTokens, 0, reader =>
            {
                if (reader.Read())
                    result = reader.GetValue(0);
            });
            return result;
        }

        private void Execute(List<Token> statement)
        {
            Token first = statement[0];
            Token second = statement.Count > 1 ? statement[1] : null;
            // PRINT and GRANT are accepted and have no effect, so no informational message is sent
            // as SQL Server's PRINT would. RAISERROR always fails with number 50000 and severity
            // 16 and uses only its first argument as the text. It ignores the formatting arguments
            // and the given severity, even a low one that SQL Server would send as a plain
            // message.
            if (first.Is("DECLARE"))
                Declare(statement);
            else if (first.Is("SET"))
                Set(statement);
            else if (first.Is("SELECT") && IsAssignment(statement))
                SelectAssign(statement);
            else if (first.Is("USE"))
                Use(statement[1].Text);
            else if (first.Is("PRINT") || first.Is("GRANT") || first.Is("ELSE") || first.Is("END"))
            {
            }
            else if (first.Is("RAISERROR"))
                throw new TSqlException(50000, Convert.ToString(Scalar(new List<Token> { new Token(TokenKind.Word, "SELECT"), statement[2] })));
            else if ((first.Is("BEGIN") && second != null && (second.Is("TRAN") || second.Is("TRANSACTION"))))
                Begin();
            else if (first.Is("COMMIT") || first.Is("ROLLBACK"))
                End(first.Is("COMMIT"));
            else if (second != null && second.Is("DATABASE") && (first.Is("CREATE") || first.Is("DROP") || first.Is("ALTER")))
                DataBaseStatement(first, statement[2].Text);
            else if (first.Is("CREATE") && second != null && (second.Is("PROCEDURE") || second.Is("PROC") || second.Is("FUNCTION") || second.Is("TRIGGER")))
                CreateRoutine(statement);
            else if (first.Is("DROP") && second != null && (second.Is("PROCEDURE") || second.Is("PROC") || second.Is("FUNCTION") || second.Is("TRIGGER")))
                DropRoutine(statement);
            else if (first.Is("EXEC") || first.Is("EXECUTE"))
                Exec(statement);
            else if (m_formatOnly && !first.Is("SELECT"))
            {
            }
            else
                Statement(statement);
        }

        private void Done(long count, bool hasCount)
        {
            m_lastRowCount = count;
            m_output.Done(m_doneToken, 0x0001 | (hasCount && !m_noCount ? 0x0010 : 0), 0xC1, count);
        }

        private void Statement(List<Token> statement)
        {
            bool isSelect = statement[0].Is("SELECT");
            long count = 0;
            TdsValues.Result result = null;
            // Only SELECT gets the SET ROWCOUNT limit here; SQL Server applies it to INSERT,
            // UPDATE and DELETE as well.
            Query(statement, isSelect ? (m_formatOnly ? -1 : m_rowCountLimit) : 0, reader =>
            {
                if (reader.FieldCount > 0)
                    result = TdsValues.Read(reader, m_formatOnly, m_browse, Names(statement));
                else
                    count = reader.RecordsAffected;
            });
            if (result != null)
            {
                if (m_browse)
                    BaseColumns(result);
                TdsValues.Write(m_output, result);
                count = result.Rows.Count;
            }
            Done(count, result != null || !statement[0].Is("CREATE") && !statement[0].Is("ALTER") && !statement[0].Is("DROP"));
        }

        /// <summary>The base table, column and primary-key flag of each result column, from PostgreSQL's catalogue.</summary>
        private void BaseColumns(TdsValues.Result result)
        {
            int count = result.Names.Length;
            result.BaseTables = new string[count];
            result.BaseColumns = new string[count];
            result.Keys = new bool[count];
            result.Identities = new bool[count];
            const string sql = "SELECT c.relname, a.attname, EXISTS (SELECT 1 FROM pg_index i WHERE i.indrelid = c.oid AND i.indisprimary AND a.attnum = ANY (i.indkey)), a.attidentity <> '' "
                               + "FROM pg_class c JOIN pg_attribute a ON a.attrelid = c.oid WHERE c.oid = @t AND a.attnum = @n";
            for (int i = 0; i < count; i++)
            {
                if (result.TableOids[i] == 0)
                    continue;
                using (var command = new NpgsqlCommand(sql, m_connection, m_transaction))
                {
                    command.Parameters.AddWithValue("t", NpgsqlDbType.Oid, result.TableOids[i]);
                    command.Parameters.AddWithValue("n", NpgsqlDbType.Smallint, result.ColumnNumbers[i]);
                    using (NpgsqlDataReader reader = command.ExecuteReader())
                    {
                        if (reader.Read())
                        {
                            result.BaseTables[i] = reader.GetString(0);
                            result.BaseColumns[i] = reader.GetString(1);
                            result.Keys[i] = reader.GetBoolean(2);
                            result.Identities[i] = reader.GetBoolean(3);
                        }
                    }
                }
            }
        }

        /// <summary>The spelling of the identifiers of the statement, so result columns keep the case the query gives them.</summary>
        private static Dictionary<string, string> Names(List<Token> statement)
        {
            var names = new Dictionary<string, string>();
            foreach (Token token in statement)
            {
                if (token.Kind == TokenKind.Word || token.Kind == TokenKind.Quoted || token.Kind == TokenKind.String)
                {
                    string key = token.Text.ToLowerInvariant();
                    if (!names.ContainsKey(key))
                        names[key] = token.Text;
                }
            }
            return names;
        }

        /// <summary>Runs a statement on PostgreSQL; limit: 0 none, -1 metadata only, n: at most n rows.</summary>
        private void Query(List<Token> statement, int limit, Action<NpgsqlDataReader> read)
        {
            var rewriter = new TSqlRewriter(this);
            string sql = rewriter.Rewrite(statement, limit);
            using (var command = new NpgsqlCommand(sql, m_connection, m_transaction))
            {
                command.CommandTimeout = 0;
                for (int i = 0; i < rewriter.Parameters.Count; i++)
                {
                    TSqlVariable variable = rewriter.Parameters[i];
                    var parameter = new NpgsqlParameter { ParameterName = "p" + (i + 1), Value = variable.Value ?? DBNull.Value, NpgsqlDbType = variable.Type };
                    command.Parameters.Add(parameter);
                }
                if (m_transaction != null)
                    new NpgsqlCommand("SAVEPOINT tds", m_connection, m_transaction).ExecuteNonQuery();
                try
                {
                    using (NpgsqlDataReader reader = command.ExecuteReader())
                        read(reader);
                }
                catch (PostgresException)
                {
                    Console.Error.WriteLine("SqlServer stand-in: PostgreSQL refused: " + sql);
                    if (m_transaction != null)
                        new NpgsqlCommand("ROLLBACK TO SAVEPOINT tds", m_connection, m_transaction).ExecuteNonQuery();
                    throw;
                }
                if (m_transaction != null)
                    new NpgsqlCommand("RELEASE SAVEPOINT tds", m_connection, m_transaction).ExecuteNonQuery();
            }
        }

        internal TSqlVariable Variable(string name)
        {
            TSqlVariable variable;
            if (!m_variables.TryGetValue(name, out variable))
                throw new TSqlException(137, string.Format("Must declare the scalar variable \"{0}\".", name));
            return variable;
        }

        internal object Global(string name)
        {
            switch (name.ToUpperInvariant())
            {
                case "@@ROWCOUNT": return m_lastRowCount;
                case "@@TRANCOUNT": return m_transaction != null ? 1 : 0;
                // Always 0, even right after a failed statement; SQL Server gives the error number
                // of the last statement.
                case "@@ERROR": return 0;
                // A fixed value, the same for every session, unlike SQL Server's per-connection
                // id.
                case "@@SPID": return 51;
                case "@@VERSION": return "Microsoft SQL Server 2014 (stand-in on PostgreSQL)";
                case "@@SERVERNAME": return "SqlServer";
                default: throw new TSqlException(137, "Unknown global variable " + name);
            }
        }

        private void Declare(List<Token> statement)
        {
            // DECLARE @a type [= value] [, @b type [= value]] ...
            int i = 1;
            while (i < statement.Count)
            {
                string name = statement[i].Text;
                int end = i + 1;
                int depth = 0;
                int equals = -1;
                for (; end < statement.Count; end++)
                {
                    if (statement[end].IsSymbol("(")) depth++;
                    else if (statement[end].IsSymbol(")")) depth--;
                    else if (depth == 0 && statement[end].IsSymbol("=") && equals < 0) equals = end;
                    else if (depth == 0 && statement[end].IsSymbol(",")) break;
                }
                string type = statement[i + 1].Text;
                var variable = new TSqlVariable { Type = TdsValues.TypeOfName(type), Value = DBNull.Value };
                m_variables[name] = variable;
                if (equals > 0)
                    Assign(variable, statement.Skip(equals + 1).Take(end - equals - 1).ToList());
                i = end + 1;
            }
        }

        private void Assign(TSqlVariable variable, List<Token> expression)
        {
            var select = new List<Token> { new Token(TokenKind.Word, "SELECT") };
            select.AddRange(expression);
            object value = Scalar(select);
            variable.Value = TdsValues.Coerce(value, variable.Type);
        }

        private void Set(List<Token> statement)
        {
            Token target = statement[1];
            if (target.Kind == TokenKind.Variable)
            {
                TSqlVariable variable = Variable(target.Text);
                Assign(variable, statement.Skip(3).ToList());
                return;
            }
            // SET options other than ROWCOUNT, NOCOUNT, FMTONLY and NO_BROWSETABLE are accepted
            // and ignored.
            string option = target.Text.ToUpperInvariant();
            string value = statement.Count > 2 ? statement[2].Text.ToUpperInvariant() : "";
            if (option == "ROWCOUNT")
                m_rowCountLimit = statement[2].Kind == TokenKind.Variable ? Convert.ToInt32(Variable(statement[2].Text).Value) : int.Parse(statement[2].Text);
            else if (option == "NOCOUNT")
                m_noCount = value == "ON";
            else if (option == "FMTONLY")
                m_formatOnly = value == "ON";
            else if (option == "NO_BROWSETABLE")
                m_browse = value == "ON";
        }

        private static bool IsAssignment(List<Token> statement)
        {
            return statement.Count > 2 && statement[1].Kind == TokenKind.Variable && statement[2].IsSymbol("=");
        }

        /// <summary>SELECT @a = x, @b = y FROM ...: the values of the last row (as T-SQL assigns row by row).</summary>
        private void SelectAssign(List<Token> statement)
        {
            var targets = new List<string>();
            var select = new List<Token>();
            int depth = 0;
            for (int i = 0; i < statement.Count; i++)
            {
                Token token = statement[i];
                if (token.IsSymbol("(")) depth++;
                if (token.IsSymbol(")")) depth--;
                if (depth == 0 && token.Kind == TokenKind.Variable && i + 1 < statement.Count && statement[i + 1].IsSymbol("=")
                    && (statement[i - 1].Is("SELECT") || statement[i - 1].IsSymbol(",")))
                {
                    targets.Add(token.Text);
                    i++;
                    continue;
                }
                select.Add(token);
            }
            long count = 0;
            Query(select, m_rowCountLimit, reader =>
            {
                while (reader.Read())
                {
                    count++;
                    for (int c = 0; c < targets.Count; c++)
                    {
                        TSqlVariable variable = Variable(targets[c]);
                        variable.Value = TdsValues.Coerce(reader.GetValue(c), variable.Type);
                    }
                }
            });
            m_lastRowCount = count;
        }

        private void Use(string database)
        {
            var output = new TdsWriter();
            if (!Open(database, output))
                throw new TSqlException(911, string.Format("Database '{0}' does not exist. Make sure that the name is entered correctly.", database));
            m_output.EnvChange(1, database, m_database ?? "master");
        }

        private void DataBaseStatement(Token verb, string database)
        {
            string name = "\"" + database.ToLowerInvariant().Replace("\"", "") + "\"";
            string sql;
            // DROP uses WITH (FORCE), which ends other sessions' connections to the database,
            // where SQL Server refuses to drop a database in use (error 3702). ALTER DATABASE
            // returns here with no effect.
            if (verb.Is("CREATE"))
                sql = "CREATE DATABASE " + name;
            else if (verb.Is("DROP"))
                sql = "DROP DATABASE " + name + " WITH (FORCE)";
            else
                return;
            using (var command = new NpgsqlCommand(sql, m_connection))
                command.ExecuteNonQuery();
            lock (s_prepared)
                s_prepared.Remove(database.ToLowerInvariant());
            Done(0, false);
        }
    }
}
