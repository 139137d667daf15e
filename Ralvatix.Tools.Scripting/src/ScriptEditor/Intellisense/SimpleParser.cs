/*
 * A small forward tokenizer over C# source that finds the type or namespace in front of the caret
 * for completion. Parse reads tokens from the start of the text up to the caret index. Along the
 * way it records variables declared as a known type followed by a new name, and it keeps only the
 * trailing chain of names and dots in m_lastTokens and m_lastTokensTypes. GetType then reads the
 * end of that chain and returns a type name, a variable's recorded type or a dotted namespace
 * prefix. The type list passed to the constructor decides which words count as types.
 */
using System;
using System.Collections.Generic;
using System.Collections;

namespace Ralvatix.Tools.Scripting.ScriptEditor.Intellisense
{
	class SimpleParser
	{
		private enum Types
		{
			UNKNOWN = 0, NUMBER, VARIABLE, TYPE, SYSTYPE, KEYWORD_NEW, ONE_LINE_COMMENTS, MULTI_LINE_COMMENTS,
			OPEN_BRACKET, CLOSE_BRACKET, UNDEFINED_WORD, SEPARATOR, END_EXPRESSION, POINT,
			END
		}

        /// <summary>
        /// Names that GetToken classifies as TYPE, matched exactly with List.Contains.
        /// </summary>
        private readonly List<string> m_alltypes;

        private string                m_text;
        private int                   m_expressionCurrentIndex;
        private string                m_token;
        private Types                 m_tokenType;

        /// <summary>
        /// Maps a declared variable name to its type name and is filled while parsing. Parse resets
        /// only the token lists, so entries remain from earlier calls.
        /// </summary>
        private readonly Dictionary<string, string> m_variables;
		/// <summary>
		/// C# keyword aliases mapped to CLR type names, such as int to Int32; a variable declared
		/// with an alias is stored with the mapped name.
		/// </summary>
		private Dictionary<string, string>          m_sysTypes;
		private List<string>                        m_lastTokens = new List<string>();
		private List<Types>                         m_lastTokensTypes = new List<Types>();

		public SimpleParser(IEnumerable<string> allTypes)
		{
			m_alltypes         = new List<string>(allTypes);
			m_variables        = new Dictionary<string, string>();
			m_lastTokens       = new List<string>();
			m_lastTokensTypes  = new List<Types>();
			InitSysTypes();
		}

		#region public
		/// <summary>
	    /// Gets the type in the currentIndex
	    /// </summary>
	    /// <param name="text">text of expression to parse</param>
	    /// <param name="currentIndex">the caret currentIndex in a text</param>
	    public string GetType(string text, int currentIndex)
		{
			Parse(text, currentIndex);
			// "Console." (TYPE, POINT) returns "Console", and "Console.Wri" (TYPE, POINT,
			// UNDEFINED_WORD) also returns "Console". "int x; x." returns "Int32" from
			// m_variables. An alias before the dot comes back as the keyword itself, so "string."
			// returns "string".
			if (m_lastTokensTypes.Count > 1 && m_lastTokensTypes[m_lastTokensTypes.Count - 1] == Types.POINT)
            {
                if (m_lastTokensTypes[m_lastTokensTypes.Count - 2] == Types.TYPE || m_lastTokensTypes[m_lastTokensTypes.Count - 2] == Types.SYSTYPE)
                    return m_lastTokens[m_lastTokens.Count - 2];
                if (m_lastTokensTypes[m_lastTokensTypes.Count - 2] == Types.VARIABLE)
                    return m_variables[m_lastTokens[m_lastTokens.Count - 2]];
            }
            if (m_lastTokensTypes.Count > 2 && m_lastTokensTypes[m_lastTokensTypes.Count - 1] == Types.UNDEFINED_WORD && m_lastTokensTypes[m_lastTokensTypes.Count - 2] == Types.POINT)
            {
                if (m_lastTokensTypes[m_lastTokensTypes.Count - 3] == Types.TYPE || m_lastTokensTypes[m_lastTokensTypes.Count - 3] == Types.SYSTYPE)
                    return m_lastTokens[m_lastTokens.Count - 3];
                if (m_lastTokensTypes[m_lastTokensTypes.Count - 3] == Types.VARIABLE)
                    return m_variables[m_lastTokens[m_lastTokens.Count - 3]];
            }
            int index = m_lastTokensTypes.Count;
            string namespaceName = string.Empty;
            // Joins trailing name-dot pairs from the right: "System.IO." yields "System.IO." and
            // then loses the final dot to give "System.IO". An empty string is returned when no
            // pair matches.
            while (index > 1 && m_lastTokensTypes[index - 1] == Types.POINT)
            {
                if (m_lastTokensTypes[index - 2] != Types.UNDEFINED_WORD)
                    break;
                namespaceName = m_lastTokens[index - 2] + "." + namespaceName;
                index      -= 2;
            }
            if (namespaceName != string.Empty)
                return namespaceName.Remove(namespaceName.Length - 1);
            return namespaceName;
		}

	    /// <summary>
	    /// Same lookup, but also returns the trailing undefined word as methodName, so
	    /// "Console.Wri" gives "Console" and "Wri"; methodName is empty when the chain does not end
	    /// in such a word.
	    /// </summary>
	    public string GetType(string text, int currentIndex, out string methodName)
		{
	        string retValue = GetType(text, currentIndex);
	        if (m_lastTokensTypes.Count > 0 && m_lastTokensTypes[m_lastTokensTypes.Count - 1] == Types.UNDEFINED_WORD)
                methodName = m_lastTokens[m_lastTokens.Count - 1];
            else
                methodName = string.Empty;
	        return retValue;
		}
		#endregion

		#region private

		/// <summary>
		/// Parses currentIndex int text
		/// </summary>
		/// <param name="text">text of expression to parse</param>
		/// <param name="currentIndex">the caret currentIndex in a text</param>
		private void Parse(string text, int currentIndex)
		{
			m_text = text;
			// Parsing always restarts at index 0, so each call tokenizes everything before the
			// caret again.
			m_expressionCurrentIndex = 0;
			m_tokenType = Types.UNKNOWN;
			m_lastTokens = new List<string>();
			m_lastTokensTypes = new List<Types>();

			Types lastTokenType = Types.UNKNOWN;
			string lastToken = string.Empty;
			// A token that starts before currentIndex is read whole, so the word the caret sits
			// inside is still taken in full.
			while (m_expressionCurrentIndex < currentIndex && m_tokenType != Types.END)
			{
				GetToken();
				if (m_tokenType == Types.UNDEFINED_WORD)
				{
					// type customType = prevType; => types.Add("customType", pervType)
					if (lastTokenType == Types.SYSTYPE)
					    m_variables.Add(m_token, m_sysTypes[lastToken]);
					else if (lastTokenType == Types.TYPE)
					    m_variables.Add(m_token, lastToken);
				}
				// Dots and names extend the trailing chain. Separators, brackets, semicolons,
				// comments, numbers, "new" and unknown characters discard it, so "a + Foo." keeps
				// only Foo and the dot.
				if (m_tokenType == Types.POINT || m_tokenType == Types.TYPE || m_tokenType == Types.UNDEFINED_WORD ||
                        m_tokenType == Types.SYSTYPE || m_tokenType == Types.VARIABLE)
				{
					m_lastTokens.Add(m_token);
					m_lastTokensTypes.Add(m_tokenType);
				}
				else if (m_tokenType != Types.END)
				{
					m_lastTokens      = new List<string>();
					m_lastTokensTypes = new List<Types>();
				}
				lastToken = m_token;
				lastTokenType = m_tokenType;
			}
		}

		private void GetToken()
		{
			// Reads one token at m_expressionCurrentIndex into m_token and m_tokenType and moves
			// past it, skipping leading whitespace and reporting END at the end of the text.
			m_token = string.Empty;
			if (m_expressionCurrentIndex == m_text.Length)
			{
				m_tokenType = Types.END;
				return;
			}
			while (m_expressionCurrentIndex < m_text.Length && Char.IsWhiteSpace(m_text[m_expressionCurrentIndex]))
				m_expressionCurrentIndex++;
			if (m_expressionCurrentIndex == m_text.Length)
			{
				m_tokenType = Types.END;
				return;
			}
			if (IsSeparator(m_text[m_expressionCurrentIndex]))
			{
				m_token = m_token + m_text[m_expressionCurrentIndex];
				m_expressionCurrentIndex++;
				m_tokenType = Types.SEPARATOR;
				return;
			}
			if (m_text[m_expressionCurrentIndex] == ';')
			{
				m_token = m_token + m_text[m_expressionCurrentIndex];
				m_expressionCurrentIndex++;
				m_tokenType = Types.END_EXPRESSION;
				return;
			}
			if (m_text[m_expressionCurrentIndex] == '.')
			{
				m_token = m_token + m_text[m_expressionCurrentIndex];
				m_expressionCurrentIndex++;
				m_tokenType = Types.POINT;
				return;
			}
            if (m_text[m_expressionCurrentIndex] == '{' || m_text[m_expressionCurrentIndex] == '[' ||  m_text[m_expressionCurrentIndex] == '(')
            {
                m_token = m_token + m_text[m_expressionCurrentIndex];
                m_expressionCurrentIndex++;
                m_tokenType = Types.OPEN_BRACKET;
                return;
            }
            if (m_text[m_expressionCurrentIndex] == '}' || m_text[m_expressionCurrentIndex] == ']' || m_text[m_expressionCurrentIndex] == ')')
            {
                m_token = m_token + m_text[m_expressionCurrentIndex];
                m_expressionCurrentIndex++;
                m_tokenType = Types.CLOSE_BRACKET;
                return;
            }
			if (m_text[m_expressionCurrentIndex] == '/')
			{
				// A lone slash, including one at the end of the text, is reported as a separator.
				m_expressionCurrentIndex++;
				if (m_expressionCurrentIndex >= m_text.Length)
				{
					m_tokenType = Types.SEPARATOR;
					return;
				}
				if (m_text[m_expressionCurrentIndex] == '/')	// One_line comments
				{
					m_expressionCurrentIndex++;
					while (m_expressionCurrentIndex < m_text.Length && m_text[m_expressionCurrentIndex] != '\n')
					{
						m_token = m_token + m_text[m_expressionCurrentIndex];
						m_expressionCurrentIndex++;
					}
					m_tokenType = Types.ONE_LINE_COMMENTS;
					return;
				}
				if (m_text[m_expressionCurrentIndex] == '*')	// Multi_line comments
				{
					m_expressionCurrentIndex++;
					while (m_expressionCurrentIndex < m_text.Length && (m_text[m_expressionCurrentIndex-1] != '*' || m_text[m_expressionCurrentIndex] != '/'))
					{
						m_token = m_token + m_text[m_expressionCurrentIndex];
						m_expressionCurrentIndex++;
					}
					m_tokenType = Types.MULTI_LINE_COMMENTS;
					return;
				}
				m_tokenType = Types.SEPARATOR;
				return;
			}
			// Words are classified in this order: declared variable, keyword alias, known type,
			// the keyword new, otherwise UNDEFINED_WORD. A variable name therefore wins over a
			// type of the same name.
			if (Char.IsLetter(m_text[m_expressionCurrentIndex]) || m_text[m_expressionCurrentIndex] == '_')
			{
				while (Char.IsLetterOrDigit(m_text[m_expressionCurrentIndex]) || m_text[m_expressionCurrentIndex] == '_')
				{
					m_token = m_token + m_text[m_expressionCurrentIndex];
					m_expressionCurrentIndex++;
					if (m_expressionCurrentIndex >= m_text.Length)
						break;
				}
				if (m_variables.ContainsKey(m_token))
				{
					m_tokenType = Types.VARIABLE;
					return;
				}
				if (m_sysTypes.ContainsKey(m_token))
				{
					m_tokenType = Types.SYSTYPE;
					return;
				}
				if (m_alltypes.Contains(m_token))
				{
					m_tokenType = Types.TYPE;
					return;
				}
				if (m_token == "new")
				{
					m_tokenType = Types.KEYWORD_NEW;
					return;
				}
				
				m_tokenType = Types.UNDEFINED_WORD;
				return;
			}
			if (Char.IsDigit(m_text[m_expressionCurrentIndex]))
			{
				while (Char.IsDigit(m_text[m_expressionCurrentIndex]))
				{
					m_token = m_token + m_text[m_expressionCurrentIndex];
					m_expressionCurrentIndex++;
					if (m_expressionCurrentIndex >= m_text.Length)
						break;
				}
				m_tokenType = Types.NUMBER;
				return;
			}
			// Any other single character, such as a quote or '!', becomes an UNKNOWN token and so
			// also breaks the chain.
			m_token = m_token + m_text[m_expressionCurrentIndex];
			m_expressionCurrentIndex++;
			m_tokenType = Types.UNKNOWN;
		}

		private static bool IsSeparator(char c)
		{
			// Each character listed here is a one-character SEPARATOR token; '/' is handled
			// separately because it may start a comment.
			if ("+-*%=,:|&?<>".IndexOf(c) != -1)
				return true;
			return false;
		}

		private void InitSysTypes()
		{
			m_sysTypes = new Dictionary<string, string>();
			m_sysTypes.Add("int", "Int32");
			m_sysTypes.Add("decimal", "Decimal");
			m_sysTypes.Add("double", "Double");
			m_sysTypes.Add("float", "Single");
			m_sysTypes.Add("ulong", "UInt64");
			m_sysTypes.Add("long", "Int64");
			m_sysTypes.Add("short", "Int16");
			m_sysTypes.Add("ushort", "UInt16");
			m_sysTypes.Add("uint", "UInt32");
			m_sysTypes.Add("string", "String");
			m_sysTypes.Add("byte", "Byte");
			m_sysTypes.Add("bool", "Boolean");
			m_sysTypes.Add("char", "Char");
			m_sysTypes.Add("sbyte", "SByte");
			m_sysTypes.Add("object", "Object");
		}

		#endregion
	}
}
