using System.Text.RegularExpressions;

namespace Ralvatix.Tools.Utilities
{
    /// <summary>
    /// Name masks with wildcards: '*' stands for any run of characters, '?' for one character.
    /// </summary>
    public static class RegexUtilities
    {
        /// <summary>
        /// Regular expression matching the whole of a text that fits the mask.
        /// </summary>
        public static string WildcardToRegex(string pattern)
        {
            return "^" + Regex.Escape(pattern ?? string.Empty).Replace(@"\*", ".*").Replace(@"\?", ".") + "$";
        }

        /// <summary>
        /// True when the whole text fits the mask.
        /// </summary>
        public static bool IsMatchWildCard(string pattern, string text, RegexOptions options)
        {
            return Regex.IsMatch(text ?? string.Empty, WildcardToRegex(pattern), options);
        }
    }
}
