// Part of the SQL Server stand-in (see TdsServer.cs): the stored procedures, scalar functions and triggers the
// project's T-SQL creates. Their text is kept per database in dbo.tds_objects (listed by sys.objects); a procedure
// runs here, statement by statement like a batch, with its parameters as variables (EXEC in a batch, or an RPC by
// name); EXECUTE (string) runs dynamic SQL. A scalar function of the form BEGIN RETURN (expression) END becomes a
// PostgreSQL SQL function. Triggers are kept (so sys.objects lists them) but not fired.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Npgsql;

namespace SqlServer
{
    internal partial class TSqlBatch
    {
        /// <summary>CREATE PROCEDURE / FUNCTION / TRIGGER name ...: the whole batch is the definition.</summary>
        private void CreateRoutine(List<Token> statement)
        {
            int end;
            string name = ObjectName(statement, 2, out end);
            string type = statement[1].Is("FUNCTION") ? "FN" : statement[1].Is("TRIGGER") ? "TR" : "P";
            if (Definition(name, null) != null)
                throw new TSqlException(2714, string.Format("There is already an object named '{0}' in the database.", name));
            if (type == "FN")
                CreateFunction(statement, name);
            Catalog("INSERT INTO dbo.tds_objects (name, type, definition) VALUES (@name, @type, @definition)", name, type, Text(statement));
            Done(0, false);
        }

        private void CreateFunction(List<Token> statement, string name)
        {
            int returns = statement.FindIndex(t => t.Is("RETURNS"));
            int body = statement.FindIndex(returns, t => t.Is("AS"));
            int value = statement.FindLastIndex(t => t.Is("RETURN"));
            int end = statement.FindLastIndex(t => t.Is("END"));
            // SQL Server also takes parameters, multi-statement bodies and table-valued functions;
            // this stub refuses anything but a parameterless BEGIN RETURN (expression) END, with
            // error 50000.
            if (returns < 0 || body < 0 || value < 0 || end < value || statement.Skip(body).Any(t => t.Kind == TokenKind.Variable))
                throw new TSqlException(50000, "The stand-in keeps only scalar functions without parameters of the form BEGIN RETURN (expression) END.");
            string type = new TSqlRewriter(this).Rewrite(statement.GetRange(returns, body - returns), 0);
            var select = new List<Token> { new Token(TokenKind.Word, "SELECT") };
            select.AddRange(statement.GetRange(value + 1, end - value - 1));
            string sql = string.Format("CREATE FUNCTION dbo.\"{0}\"() {1} LANGUAGE sql STABLE AS $$ {2} $$", name.ToLowerInvariant(), type,
                                       new TSqlRewriter(this).Rewrite(select, 0));
            Catalog(sql);
        }

        /// <summary>DROP PROCEDURE / FUNCTION / TRIGGER name.</summary>
        private void DropRoutine(List<Token> statement)
        {
            int end;
            string name = ObjectName(statement, 2, out end);
            // The lookup ignores the object's type, so DROP PROCEDURE on a function or trigger
            // name succeeds here. SQL Server refuses a DROP whose kind does not match the object.
            if (Definition(name, null) == null)
                throw new TSqlException(3701, string.Format("Cannot drop the {0} '{1}', because it does not exist or you do not have permission.",
                                                            statement[1].Text.ToLowerInvariant(), name));
            if (statement[1].Is("FUNCTION"))
                Catalog(string.Format("DROP FUNCTION IF EXISTS dbo.\"{0}\"()", name.ToLowerInvariant()));
            Catalog("DELETE FROM dbo.tds_objects WHERE name = @name", name);
            Done(0, false);
        }

        /// <summary>EXEC[UTE] (string expression) or EXEC[UTE] name [@parameter =] value, ...</summary>
        private void Exec(List<Token> statement)
        {
            if (statement.Count > 1 && statement[1].IsSymbol("("))
            {
                var select = new List<Token> { new Token(TokenKind.Word, "SELECT") };
                select.AddRange(statement.Skip(1));
                string sql = Convert.ToString(Scalar(select));
                Dictionary<string, TSqlVariable> variables = m_variables;
                m_variables = new Dictionary<string, TSqlVariable>(StringComparer.OrdinalIgnoreCase);
                try
                {
                    RunStatements(TSqlLexer.Split(TSqlLexer.Tokenize(sql)));
                }
                finally
                {
                    m_variables = variables;
                }
                return;
            }
            int i;
            string name = ObjectName(statement, 1, out i);
            var arguments = new List<KeyValuePair<string, object>>();
            while (i < statement.Count)
            {
                int end = i;
                for (int depth = 0; end < statement.Count && !(depth == 0 && statement[end].IsSymbol(",")); end++)
                {
                    if (statement[end].IsSymbol("(")) depth++;
                    else if (statement[end].IsSymbol(")")) depth--;
                }
                bool named = end - i > 2 && statement[i].Kind == TokenKind.Variable && statement[i + 1].IsSymbol("=");
                var select = new List<Token> { new Token(TokenKind.Word, "SELECT") };
                select.AddRange(statement.GetRange(named ? i + 2 : i, end - (named ? i + 2 : i)));
                arguments.Add(new KeyValuePair<string, object>(named ? statement[i].Text : null, Scalar(select)));
                i = end + 1;
            }
            CallProcedure(name, arguments);
        }

        /// <summary>Runs a kept procedure: its parameters become the variables of a scope of its own.</summary>
        private void CallProcedure(string name, List<KeyValuePair<string, object>> arguments)
        {
            string definition = Definition(name, "P");
            if (definition == null)
                throw new TSqlException(2812, string.Format("Could not find stored procedure '{0}'.", name));
            List<Token> tokens = TSqlLexer.Tokenize(definition);
            int i;
            ObjectName(tokens, 2, out i);
            var scope = new Dictionary<string, TSqlVariable>(StringComparer.OrdinalIgnoreCase);
            var order = new List<string>();
            int depth = 0;
            while (!(depth == 0 && tokens[i].Is("AS")))
            {
                Token token = tokens[i++];
                if (token.IsSymbol("(")) depth++;
                else if (token.IsSymbol(")")) depth--;
                else if (token.Kind == TokenKind.Variable && depth <= 1)
                {
                    // A parameter with no default starts as NULL, so a call that leaves it out
                    // runs with NULL here, where SQL Server fails with error 201 for a parameter
                    // that was not supplied.
                    var variable = new TSqlVariable { Type = TdsValues.TypeOfName(tokens[i].Text), Value = DBNull.Value };
                    int defaultEnd = i;
                    while (!(tokens[defaultEnd].Is("AS") || tokens[defaultEnd].IsSymbol(",") || tokens[defaultEnd].Is("OUTPUT") || tokens[defaultEnd].Is("OUT")))
                        defaultEnd++;
                    int equals = tokens.FindIndex(i, defaultEnd - i, t => t.IsSymbol("="));
                    if (equals > 0)
                        Assign(variable, tokens.GetRange(equals + 1, defaultEnd - equals - 1));
                    scope[token.Text] = variable;
                    order.Add(token.Text);
                }
            }
            for (int a = 0; a < arguments.Count; a++)
            {
                string parameter = arguments[a].Key ?? (a < order.Count ? order[a] : null);
                TSqlVariable variable;
                if (parameter == null || !scope.TryGetValue(parameter, out variable))
                    throw new TSqlException(8145, string.Format("{0} is not a parameter for procedure {1}.", parameter, name));
                variable.Value = TdsValues.Coerce(arguments[a].Value, variable.Type);
            }
            Dictionary<string, TSqlVariable> variables = m_variables;
            int doneToken = m_doneToken;
            bool noCount = m_noCount;
            m_variables = scope;
            m_doneToken = 0xFF;
            try
            {
                // Nothing is copied back into the caller's variables afterwards, so OUTPUT
                // parameters never return values, and the status of a RETURN is dropped with the
                // ReturnSignal, unlike SQL Server.
                RunStatements(TSqlLexer.Split(tokens.GetRange(i + 1, tokens.Count - i - 1)));
            }
            catch (ReturnSignal)
            {
            }
            finally
            {
                m_variables = variables;
                m_doneToken = doneToken;
                m_noCount = noCount;
            }
        }

        private void RunStatements(List<List<Token>> statements)
        {
            int i = 0;
            while (i < statements.Count)
                ExecuteOne(statements, ref i);
        }

        /// <summary>[schema.]name from index start; end: the index after it.</summary>
        private static string ObjectName(List<Token> statement, int start, out int end)
        {
            end = start + 1;
            while (end + 1 < statement.Count && statement[end].IsSymbol("."))
                end += 2;
            return statement[end - 1].Text;
        }

        private string Definition(string name, string type)
        {
            object definition = null;
            using (var command = new NpgsqlCommand("SELECT definition FROM dbo.tds_objects WHERE name = @name AND (@type IS NULL OR type = @type)", m_connection, m_transaction))
            {
                command.Parameters.AddWithValue("name", name);
                command.Parameters.AddWithValue("type", NpgsqlTypes.NpgsqlDbType.Text, (object)type ?? DBNull.Value);
                definition = command.ExecuteScalar();
            }
            return definition as string;
        }

        private void Catalog(string sql, params string[] values)
        {
            using (var command = new NpgsqlCommand(sql, m_connection, m_transaction))
            {
                string[] names = { "name", "type", "definition" };
                for (int i = 0; i < values.Length; i++)
                    command.Parameters.AddWithValue(names[i], values[i]);
                command.ExecuteNonQuery();
            }
        }

        /// <summary>The T-SQL text of tokens (kept definitions are read back by the lexer).</summary>
        private static string Text(List<Token> tokens)
        {
            // Tokens are joined with single spaces and every string literal is written as N'...',
            // so the kept definition is not the text the client sent, whereas SQL Server keeps the
            // definition as sent.
            var text = new StringBuilder();
            foreach (Token token in tokens)
            {
                if (text.Length > 0)
                    text.Append(' ');
                if (token.Kind == TokenKind.String)
                    text.Append("N'").Append(token.Text.Replace("'", "''")).Append('\'');
                else if (token.Kind == TokenKind.Quoted)
                    text.Append('[').Append(token.Text.Replace("]", "]]")).Append(']');
                else
                    text.Append(token.Text);
            }
            return text.ToString();
        }
    }
}
