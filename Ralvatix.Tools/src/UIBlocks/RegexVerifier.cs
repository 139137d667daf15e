using System.Text.RegularExpressions;

namespace Ralvatix.Tools.UIBlocks
{
    /// <summary>
    /// Checks a text against two patterns: a loose one that a text being typed must match, and a
    /// strong one that a finished text must match. Each must match the whole text.
    /// </summary>
    public class RegexVerifier
    {
        private readonly Regex m_regex;
        private readonly Regex m_strongRegex;

        public RegexVerifier(string pattern, string strongPattern)
        {
            m_regex = new Regex("^(?:" + pattern + ")$");
            m_strongRegex = new Regex("^(?:" + strongPattern + ")$");
        }

        public bool Verify(string text)
        {
            return m_regex.IsMatch(text ?? string.Empty);
        }

        public bool StrongVerify(string text)
        {
            return m_strongRegex.IsMatch(text ?? string.Empty);
        }
    }
}
