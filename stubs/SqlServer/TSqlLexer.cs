// Part of the SQL Server stand-in (see TdsServer.cs): splits T-SQL text into tokens and the tokens into
// statements, as T-SQL does without semicolons.
using System;
using System.Collections.Generic;
using System.Text;

namespace SqlServer
{
    internal enum TokenKind { Word, Quoted, String, Number, Variable, Global, Symbol }

    internal class Token
    {
        public TokenKind Kind;
        /// <summary>Word/quoted identifier without brackets, string content, or the raw text.</summary>
        public string Text;

        public Token(TokenKind kind, string text)
        {
            Kind = kind;
            Text = text;
        }

        public bool Is(string word)
        {
            return Kind == TokenKind.Word && string.Equals(Text, word, StringComparison.OrdinalIgnoreCase);
        }

        public bool IsSymbol(string symbol)
        {
            return Kind == TokenKind.Symbol && Text == symbol;
        }

        public override string ToString()
        {
            return Text;
        }
    }

    internal static class TSqlLexer
    {
        public static List<Token> Tokenize(string sql)
        {
            var tokens = new List<Token>();
            int i = 0;
            while (i < sql.Length)
            {
                char c = sql[i];
                if (char.IsWhiteSpace(c) || c == ';')
                {
                    if (c == ';')
                        tokens.Add(new Token(TokenKind.Symbol, ";"));
                    i++;
                }
                else if (c == '-' && Next(sql, i) == '-')
                {
                    while (i < sql.Length && sql[i] != '\n')
                        i++;
                }
                else if (c == '/' && Next(sql, i) == '*')
                {
                    int end = sql.IndexOf("*/", i + 2, StringComparison.Ordinal);
                    // An unclosed block comment quietly takes the rest of the text here, whereas
                    // SQL Server rejects the batch with a missing end comment mark error.
                    i = end < 0 ? sql.Length : end + 2;
                }
                else if (c == '\'' || ((c == 'N' || c == 'n') && Next(sql, i) == '\''))
                {
                    if (c != '\'')
                        i++;
                    var text = new StringBuilder();
                    i++;
                    // An unclosed string literal runs to the end of the text and still gives a
                    // String token here, unlike SQL Server, which rejects the batch over the
                    // unclosed quotation mark.
                    while (i < sql.Length)
                    {
                        if (sql[i] == '\'')
                        {
                            if (Next(sql, i) == '\'')
                            {
                                text.Append('\'');
                                i += 2;
                                continue;
                            }
                            i++;
                            break;
                        }
                        text.Append(sql[i++]);
                    }
                    tokens.Add(new Token(TokenKind.String, text.ToString()));
                }
                else if (c == '[' || c == '"')
                {
                    // Double quotes always delimit an identifier here, as they do in SQL Server
                    // only with QUOTED_IDENTIFIER ON; with it OFF, SQL Server reads "..." as a
                    // string literal.
                    char close = c == '[' ? ']' : '"';
                    var text = new StringBuilder();
                    i++;
                    while (i < sql.Length)
                    {
                        if (sql[i] == close)
                        {
                            if (Next(sql, i) == close)
                            {
                                text.Append(close);
                                i += 2;
                                continue;
                            }
                            i++;
                            break;
                        }
                        text.Append(sql[i++]);
                    }
                    tokens.Add(new Token(TokenKind.Quoted, text.ToString()));
                }
                else if (c == '@')
                {
                    int start = i;
                    i++;
                    bool global = i < sql.Length && sql[i] == '@';
                    if (global)
                        i++;
                    while (i < sql.Length && IsWordChar(sql[i]))
                        i++;
                    tokens.Add(new Token(global ? TokenKind.Global : TokenKind.Variable, sql.Substring(start, i - start)));
                }
                else if (char.IsDigit(c) || (c == '.' && char.IsDigit(Next(sql, i))))
                {
                    int start = i;
                    if (c == '0' && (Next(sql, i) == 'x' || Next(sql, i) == 'X'))
                    {
                        i += 2;
                        while (i < sql.Length && Uri.IsHexDigit(sql[i]))
                            i++;
                    }
                    else
                    {
                        while (i < sql.Length && (char.IsDigit(sql[i]) || sql[i] == '.'))
                            i++;
                        if (i < sql.Length && (sql[i] == 'e' || sql[i] == 'E') && (char.IsDigit(Next(sql, i)) || Next(sql, i) == '-' || Next(sql, i) == '+'))
                        {
                            i += 2;
                            while (i < sql.Length && char.IsDigit(sql[i]))
                                i++;
                        }
                    }
                    tokens.Add(new Token(TokenKind.Number, sql.Substring(start, i - start)));
                }
                else if (IsWordChar(c))
                {
                    int start = i;
                    while (i < sql.Length && IsWordChar(sql[i]))
                        i++;
                    tokens.Add(new Token(TokenKind.Word, sql.Substring(start, i - start)));
                }
                else
                {
                    string two = i + 1 < sql.Length ? sql.Substring(i, 2) : null;
                    if (two == "<=" || two == ">=" || two == "<>" || two == "!=" || two == "!<" || two == "!>")
                    {
                        tokens.Add(new Token(TokenKind.Symbol, two));
                        i += 2;
                    }
                    else
                    {
                        tokens.Add(new Token(TokenKind.Symbol, c.ToString()));
                        i++;
                    }
                }
            }
            return tokens;
        }

        private static char Next(string sql, int i)
        {
            return i + 1 < sql.Length ? sql[i + 1] : '\0';
        }

        private static bool IsWordChar(char c)
        {
            return char.IsLetterOrDigit(c) || c == '_' || c == '#' || c == '$';
        }

        private static readonly HashSet<string> StatementStarts = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "SELECT", "INSERT", "UPDATE", "DELETE", "SET", "DECLARE", "CREATE", "ALTER", "DROP", "IF", "ELSE", "BEGIN",
            "END", "EXEC", "EXECUTE", "USE", "WHILE", "RETURN", "PRINT", "TRUNCATE", "RAISERROR", "COMMIT", "ROLLBACK",
            "GRANT", "SAVE", "BREAK", "CONTINUE"
        };

        /// <summary>Splits a batch's tokens into statements: a statement keyword at bracket depth 0 starts a new
        /// statement unless it belongs to the current one (INSERT ... SELECT, UPDATE ... SET, ON DELETE, ...).</summary>
        public static List<List<Token>> Split(List<Token> tokens)
        {
            var statements = new List<List<Token>>();
            List<Token> current = null;
            int depth = 0;
            int caseDepth = 0;
            bool bodyToEnd = false;
            for (int index = 0; index < tokens.Count; index++)
            {
                Token token = tokens[index];
                Token next = index + 1 < tokens.Count ? tokens[index + 1] : null;
                if (token.IsSymbol(";") && depth == 0)
                {
                    if (!bodyToEnd)
                        current = null;
                    continue;
                }
                if (token.IsSymbol("("))
                    depth++;
                else if (token.IsSymbol(")"))
                    depth--;
                else if (token.Is("CASE"))
                    caseDepth++;
                if (current == null || (depth == 0 && !bodyToEnd && token.Kind == TokenKind.Word && StatementStarts.Contains(token.Text)
                    && !Continues(current, token, next, caseDepth)))
                {
                    current = new List<Token>();
                    statements.Add(current);
                }
                else if (token.Is("END") && caseDepth > 0)
                {
                    caseDepth--;
                }
                current.Add(token);
                // A procedure, function, trigger or view takes the rest of the batch as its body.
                if (current.Count == 2 && (current[0].Is("CREATE") || current[0].Is("ALTER"))
                    && (token.Is("PROCEDURE") || token.Is("PROC") || token.Is("FUNCTION") || token.Is("TRIGGER") || token.Is("VIEW")))
                    bodyToEnd = true;
            }
            return statements;
        }

        private static bool Continues(List<Token> current, Token token, Token next, int caseDepth)
        {
            Token first = current[0];
            Token previous = current[current.Count - 1];
            // SET NOCOUNT ON / SET XACT_ABORT OFF ... is whole.
            if (first.Is("SET") && current.Count == 3 && current[1].Kind == TokenKind.Word)
                return false;
            if (previous.Is("ON") || previous.Is("UNION") || previous.Is("ALL") || previous.Is("EXCEPT") || previous.Is("INTERSECT"))
                return true;
            if (token.Is("END"))
                return caseDepth > 0;
            if (token.Is("SELECT"))
                return (first.Is("INSERT") && !current.Exists(t => t.Is("VALUES") || t.Is("SELECT")))
                       || (first.Is("DECLARE") && current.Exists(t => t.Is("CURSOR")));
            if (token.Is("SET"))
                return (first.Is("UPDATE") && !current.Exists(t => t.Is("SET"))) || first.Is("ALTER");
            if (token.Is("DELETE") || token.Is("UPDATE"))
                return previous.Is("FOR") || previous.IsSymbol(",") || first.Is("GRANT");
            // ALTER TABLE t DROP CONSTRAINT c / ALTER COLUMN ...
            if ((token.Is("DROP") || token.Is("ALTER")) && first.Is("ALTER"))
                return next != null && (next.Is("CONSTRAINT") || next.Is("COLUMN"));
            if (token.Is("EXEC") || token.Is("EXECUTE"))
                return (first.Is("INSERT") && !current.Exists(t => t.Is("VALUES") || t.Is("SELECT"))) || first.Is("GRANT");
            if (token.Is("ELSE"))
                return caseDepth > 0;
            return false;
        }
    }
}
