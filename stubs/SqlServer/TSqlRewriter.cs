// Part of the SQL Server stand-in (see TdsServer.cs): rewrites one T-SQL statement into PostgreSQL, no more
// than the project's SQL needs: [names], N'..', 'alias', @variables as parameters, @@IDENTITY, TOP, table and
// index options, SQL Server column types, IDENTITY(seed, step), COUNT as int, ISNULL, DATEADD. Column types: text types are
// citext (case-insensitive, as SQL Server's default collation); bit is smallint and sql_variant is varchar, two
// PostgreSQL types no other column gets, so results can tell them apart (smallint and tinyint become int).
using System;
using System.Collections.Generic;
using System.Text;

namespace SqlServer
{
    internal class TSqlRewriter
    {
        private readonly TSqlBatch m_batch;
        private readonly Dictionary<string, int> m_parameterIndex = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
        public readonly List<TSqlVariable> Parameters = new List<TSqlVariable>();

        public TSqlRewriter(TSqlBatch batch)
        {
            m_batch = batch;
        }

        private static readonly Dictionary<string, string> Types = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "int", "int" }, { "bigint", "bigint" }, { "smallint", "int" }, { "tinyint", "int" },
            { "bit", "smallint" }, { "float", "float8" }, { "real", "float4" }, { "decimal", "numeric" }, { "numeric", "numeric" },
            { "money", "numeric(19,4)" }, { "smallmoney", "numeric(10,4)" },
            { "nvarchar", "citext" }, { "varchar", "citext" }, { "nchar", "citext" }, { "char", "citext" }, { "ntext", "citext" },
            { "text", "citext" }, { "sysname", "citext" }, { "xml", "citext" },
            { "datetime", "timestamp" }, { "smalldatetime", "timestamp" }, { "datetime2", "timestamp" }, { "date", "date" },
            { "time", "time" }, { "datetimeoffset", "timestamptz" },
            { "uniqueidentifier", "uuid" }, { "varbinary", "bytea" }, { "binary", "bytea" }, { "image", "bytea" },
            { "sql_variant", "varchar" }
        };

        private static readonly HashSet<string> Keywords = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "SELECT", "FROM", "WHERE", "AND", "OR", "NOT", "NULL", "AS", "ON", "IN", "IS", "BY", "ORDER", "GROUP", "SET",
            "VALUES", "INTO", "TABLE", "ADD", "CONSTRAINT", "PRIMARY", "KEY", "DEFAULT", "CHECK", "REFERENCES", "RETURNS",
            "THEN", "ELSE", "WHEN", "CASE", "END", "LIKE", "BETWEEN", "EXISTS", "DISTINCT", "UNIQUE", "COLUMN", "ALTER", "WITH"
        };

        public string Rewrite(List<Token> tokens, int limit)
        {
            var sql = new StringBuilder();
            string topLimit = null;
            bool createTable = tokens.Count > 2 && tokens[0].Is("CREATE") && tokens[1].Is("TABLE");
            bool inKeyList = false;
            int keyListDepth = 0;
            int depth = 0;
            var countDepths = new Stack<int>();
            for (int i = 0; i < tokens.Count; i++)
            {
                Token token = tokens[i];
                Token previous = i > 0 ? tokens[i - 1] : null;
                Token next = i + 1 < tokens.Count ? tokens[i + 1] : null;
                string text;
                switch (token.Kind)
                {
                    case TokenKind.String:
                        text = previous != null && previous.Is("AS") ? Quote(token.Text) : "'" + token.Text.Replace("'", "''") + "'";
                        break;
                    case TokenKind.Variable:
                        text = Parameter(token.Text);
                        break;
                    case TokenKind.Global:
                        // PostgreSQL's lastval() gives the last value any sequence handed out in
                        // the session and raises an error before any has been used, where SQL
                        // Server's @@IDENTITY is NULL until an identity value is generated.
                        if (string.Equals(token.Text, "@@IDENTITY", StringComparison.OrdinalIgnoreCase))
                            text = "lastval()";
                        else
                        {
                            object value = m_batch.Global(token.Text);
                            text = value is string ? "'" + value + "'" : Convert.ToString(value);
                        }
                        break;
                    case TokenKind.Symbol:
                        // SQL Server takes a comma before the closing bracket of CREATE TABLE's column list.
                        if (token.Text == "," && createTable && next != null && next.IsSymbol(")"))
                            continue;
                        // '+' becomes || only when a string literal stands next to it, so adding
                        // two text columns stays + and fails in PostgreSQL, where SQL Server
                        // concatenates them.
                        text = token.Text;
                        if (text == "(")
                            depth++;
                        else if (text == ")")
                        {
                            depth--;
                            if (inKeyList && depth < keyListDepth)
                                inKeyList = false;
                            if (countDepths.Count > 0 && countDepths.Peek() == depth)
                            {
                                countDepths.Pop();
                                text = ")::int";
                            }
                        }
                        else if (text == "+" && IsStringOperand(previous, next))
                            text = "||";
                        break;
                    case TokenKind.Quoted:
                    case TokenKind.Word:
                        // database.schema.object / database..object: every database has its own copy of what is named.
                        if (next != null && next.IsSymbol(".") && i + 3 < tokens.Count && tokens[i + 3].IsSymbol(".")
                            && (tokens[i + 2].Kind == TokenKind.Word || tokens[i + 2].Kind == TokenKind.Quoted)
                            && (previous == null || !previous.IsSymbol(".")))
                        {
                            i++;
                            continue;
                        }
                        if (next != null && next.IsSymbol(".") && i + 2 < tokens.Count && tokens[i + 2].IsSymbol("."))
                        {
                            i += 2;
                            continue;
                        }
                        if (token.Kind == TokenKind.Word && token.Is("TOP"))
                        {
                            // TOP n / TOP (n) / TOP @n -> LIMIT at the end; TOP 100 PERCENT -> no limit.
                            int skip = 1;
                            if (next.IsSymbol("("))
                            {
                                topLimit = tokens[i + 2].Kind == TokenKind.Variable ? Parameter(tokens[i + 2].Text) : tokens[i + 2].Text;
                                skip = 3;
                            }
                            else
                                topLimit = next.Kind == TokenKind.Variable ? Parameter(next.Text) : next.Text;
                            i += skip;
                            // Any percentage drops the limit, so TOP 10 PERCENT returns every row
                            // here; SQL Server returns that share of the rows.
                            if (i + 1 < tokens.Count && tokens[i + 1].Is("PERCENT"))
                            {
                                topLimit = null;
                                i++;
                            }
                            continue;
                        }
                        if (token.Kind == TokenKind.Word && (token.Is("CLUSTERED") || token.Is("NONCLUSTERED")))
                            continue;
                        if (token.Kind == TokenKind.Word && (token.Is("ASC") || token.Is("DESC")) && inKeyList)
                            continue;
                        if (token.Is("WITH") && next != null && next.IsSymbol("("))
                        {
                            i = SkipParentheses(tokens, i + 1);
                            continue;
                        }
                        if (token.Is("ON") && next != null && string.Equals(next.Text, "PRIMARY", StringComparison.OrdinalIgnoreCase)
                            && next.Kind == TokenKind.Quoted || token.Is("TEXTIMAGE_ON"))
                        {
                            i++;
                            continue;
                        }
                        if (token.Is("NOT") && next != null && next.Is("FOR") && i + 2 < tokens.Count && tokens[i + 2].Is("REPLICATION"))
                        {
                            i += 2;
                            continue;
                        }
                        if (token.Kind == TokenKind.Word && token.Is("IDENTITY"))
                        {
                            if (next != null && next.IsSymbol("("))
                            {
                                text = string.Format("GENERATED BY DEFAULT AS IDENTITY (START WITH {0} INCREMENT BY {1} MINVALUE {2})",
                                                     tokens[i + 2].Text, tokens[i + 4].Text, Math.Min(0, long.Parse(tokens[i + 2].Text)));
                                i += 5;
                            }
                            else
                                text = "GENERATED BY DEFAULT AS IDENTITY";
                            break;
                        }
                        if ((token.Is("KEY") || token.Is("UNIQUE")) && createTableOrAlter(tokens) && next != null)
                        {
                            inKeyList = true;
                            keyListDepth = depth + 1;
                        }
                        if (token.Is("COUNT") && next != null && next.IsSymbol("("))
                        {
                            countDepths.Push(depth);
                            text = "count";
                            break;
                        }
                        // DATEADD(DAY, n, date): the date part as text for the stand-in's dbo.dateadd.
                        if (token.Kind == TokenKind.Word && previous != null && previous.IsSymbol("(") && i > 1 && tokens[i - 2].Is("DATEADD"))
                        {
                            text = "'" + token.Text.ToLowerInvariant() + "'";
                            break;
                        }
                        if (token.Is("ISNULL") && next != null && next.IsSymbol("("))
                        {
                            text = "coalesce";
                            break;
                        }
                        string type;
                        if (IsTypePosition(tokens, i) && Types.TryGetValue(token.Text, out type))
                        {
                            text = type;
                            // Lengths are dropped for citext and bytea, so values longer than the
                            // declared size are stored whole instead of raising SQL Server's
                            // truncation error; float(n) is always float8, though SQL Server makes
                            // float(24) and below a real.
                            if (next != null && next.IsSymbol("(") && (type == "citext" || type == "bytea" || type == "float8" || type == "timestamp"))
                                i = SkipParentheses(tokens, i + 1);
                            break;
                        }
                        if (token.Kind == TokenKind.Quoted || (token.Kind == TokenKind.Word && !Keywords.Contains(token.Text) && NeedsQuotes(token.Text)))
                            text = Quote(token.Text);
                        else if (token.Text.StartsWith("#", StringComparison.Ordinal))
                            text = Quote(token.Text);
                        else
                            text = token.Text;
                        // #name becomes a PostgreSQL temporary table that lasts until the session
                        // ends, while SQL Server drops a local temporary table at the end of the
                        // procedure that created it and shares a ##name table with other sessions.
                        if (createTable && i == 2 && token.Text.StartsWith("#", StringComparison.Ordinal))
                            sql.Insert(0, "").Replace("CREATE TABLE", "CREATE TEMP TABLE");
                        break;
                    default:
                        text = token.Text;
                        break;
                }
                if (sql.Length > 0)
                    sql.Append(' ');
                sql.Append(text);
            }
            if (limit < 0)
                sql.Append(" LIMIT 0");
            else if (topLimit != null)
                sql.Append(" LIMIT ").Append(topLimit);
            else if (limit > 0)
                sql.Append(" LIMIT ").Append(limit);
            return sql.ToString();
        }

        private static bool createTableOrAlter(List<Token> tokens)
        {
            return tokens[0].Is("CREATE") || tokens[0].Is("ALTER");
        }

        /// <summary>Words that PostgreSQL reads as keywords or type names where the project means a column.</summary>
        private static bool NeedsQuotes(string word)
        {
            switch (word.ToLowerInvariant())
            {
                case "timestamp":
                case "user":
                case "type":
                case "value":
                case "name":
                case "text":
                case "date":
                case "time":
                // reserved in PostgreSQL, not in T-SQL
                case "offset":
                case "limit":
                case "array":
                case "both":
                case "do":
                case "leading":
                case "trailing":
                case "only":
                case "placing":
                case "returning":
                case "window":
                case "lateral":
                case "analyse":
                case "analyze":
                case "variadic":
                case "symmetric":
                case "asymmetric":
                case "localtime":
                case "localtimestamp":
                case "initially":
                case "deferrable":
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>A type follows a column or variable name (CREATE TABLE, ALTER TABLE ADD, DECLARE, parameters) or AS in CAST.</summary>
        private static bool IsTypePosition(List<Token> tokens, int i)
        {
            if (i == 0)
                return false;
            Token previous = tokens[i - 1];
            if (previous.Kind == TokenKind.Variable)
                return true;
            if (previous.Is("AS"))
            {
                int depth = 0;
                for (int j = i - 2; j >= 0; j--)
                {
                    if (tokens[j].IsSymbol(")")) depth++;
                    else if (tokens[j].IsSymbol("("))
                    {
                        if (depth == 0)
                            return j > 0 && (tokens[j - 1].Is("CAST") || tokens[j - 1].Is("CONVERT"));
                        depth--;
                    }
                }
                return false;
            }
            if (previous.Is("RETURNS"))
                return true;
            bool ddl = tokens[0].Is("CREATE") || tokens[0].Is("ALTER") || tokens[0].Is("DECLARE");
            return ddl && (previous.Kind == TokenKind.Quoted || (previous.Kind == TokenKind.Word && !Keywords.Contains(previous.Text)
                                                                  && !previous.Is("TABLE") && !previous.Is("INDEX")))
                   && !(i + 1 < tokens.Count && tokens[i + 1].IsSymbol("."));
        }

        private static bool IsStringOperand(Token previous, Token next)
        {
            return (previous != null && previous.Kind == TokenKind.String) || (next != null && next.Kind == TokenKind.String);
        }

        private static int SkipParentheses(List<Token> tokens, int open)
        {
            int depth = 0;
            int i = open;
            for (; i < tokens.Count; i++)
            {
                if (tokens[i].IsSymbol("(")) depth++;
                else if (tokens[i].IsSymbol(")") && --depth == 0) break;
            }
            return i;
        }

        private static string Quote(string name)
        {
            return "\"" + name.ToLowerInvariant().Replace("\"", "\"\"") + "\"";
        }

        private string Parameter(string name)
        {
            int index;
            if (!m_parameterIndex.TryGetValue(name, out index))
            {
                TSqlVariable variable = m_batch.Variable(name);
                Parameters.Add(variable);
                index = Parameters.Count;
                m_parameterIndex[name] = index;
            }
            return "@p" + index;
        }
    }
}
