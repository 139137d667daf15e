/*
 * Makes names that aren't already in a list by stripping a trailing number from the requested name
 * and numbering the stem that remains. Also declares two event-argument types, each carrying a
 * single Boolean State.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Ralvatix.Tools.NameTemplates
{
    public class IsTemplateEventArgs : EventArgs
    {
        public bool State { get; set; }
    }

    public class IsCheckedEventArgs : EventArgs
    {
        public bool State { get; set; }
    }

    public static class NameGenerator
    {
        #region GetName from prefix

        public static string GetUniqueName(string name, List<string> names)
        {
            // The localized default serves as the stem when the requested name is only digits.
            string res = GetUniqueName(name, Resources.Strings.ByDefault, names);
            return res;
        }

        public static String GetUniqueName(string name, string baseName, List<string> names)
        {
            // An exact, case-sensitive match is needed to trigger numbering.
            if (!names.Contains(name)) return name;

            List<int> indexes = new List<int>();
            Match counter = Regex.Match(name, @"(\d+)$");

            string numeric = counter.Value;

            // "Item12" gives the stem "Item", while "42" gives an empty stem, which is then
            // replaced by baseName.
            string aim = String.IsNullOrEmpty(numeric) ? name : name.Substring(0, counter.Index);

            if (string.IsNullOrEmpty(aim))
                aim = baseName;

            bool found = false;

            foreach (string proxy in names)
            {
                if (proxy.StartsWith(aim))
                {
                    found = true;

                    // Replace strips every occurrence of the stem. Only remainders made entirely
                    // of digits count as used indexes.
                    string current = proxy.Replace(aim, "");

                    Match match = Regex.Match(current, @"^\d+$");

                    if (!string.IsNullOrEmpty(match.Value))
                    {
                        int index = Convert.ToInt32(match.Value);
                        indexes.Add(index);
                    }
                }
            }

            if (indexes.Count > 0)
            {
                indexes.Sort();

                // The smallest free index from 1 upward wins. With names "Item", "Item1" and
                // "Item3", the indexes are [1,3], so c=2 gives "Item2". With [1,2] nothing is
                // free, and control falls through.
                for (int c = 1; c <= indexes.Count; c++)
                {
                    if (!indexes.Contains(c))
                        return String.Format("{0}{1}", aim, c);
                }
            }

            // Indexes [1,2] give "Item3". Names "Item" and "ItemX" alone give "Item1". If no name
            // starts with the stem, the bare stem is returned.
            string tmp = found ? String.Format("{0}{1}", aim, indexes.Count + 1) : aim;

            return tmp;
        }
        #endregion
    }
}
