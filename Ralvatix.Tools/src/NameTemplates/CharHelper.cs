/*
 * Builds runs of letters from two fixed alphabet strings, one Cyrillic and one Latin, and tells
 * which of them a character belongs to. GetSequence first uses the two classifiers to reject a
 * pair that mixes alphabets. It then slices the matching alphabet string from the first
 * character's position to the second's.
 */
using System;

namespace Ralvatix.Tools.NameTemplates
{
    public class CharHelper
    {
        private const string _cyrillic = "АБВГДЕЁЖЗИЙКЛМНОПРСТУФХЦЧШЩЫЭЮЯЬЪ" +
                                         "абвгдеёжзийклмнопрстуфхцчшщыэюяьъ";
        private const string _latin = "ABCDEFGHIJKLMNOPQRSTUVWXYZ" +
                                      "abcdefghijklmnopqrstuvwxyz";

        public static string GetSequence(char first, char second)
        {
            if (IsCyrillic(first) && IsLatin(second))
                throw new ArgumentException("Symbols must be equals culture");

            if (IsLatin(first) && IsCyrillic(second))
                throw new ArgumentException("Symbols must be equals culture");

            string t;
            
            // The slice follows the order of the constant string, not character codes. For
            // example, 'A' and 'D' give IndexOf 0 and 3, so the length is 3 - 0 + 1 = 4 and the
            // result is "ABCD".
            if (IsLatin(first))
                t = _latin.Substring(_latin.IndexOf(first), _latin.IndexOf(second) - _latin.IndexOf(first) + 1);
            else
                t = _cyrillic.Substring(_cyrillic.IndexOf(first), _cyrillic.IndexOf(second) - _cyrillic.IndexOf(first) + 1);
            
            return t;
        }

        public static bool IsCyrillic(char c)
        {
            // Non-letters are rejected first. The letter is then upper-cased before the lookup, so
            // either case matches.
            if (!Char.IsLetter(c))
                return false;

            // Capital.

            return _cyrillic.Contains(new string(c, 1).ToUpper());
        }

        public static bool IsLatin(char c)
        {
            // Same test as IsCyrillic, but against the Latin string.
            if (!Char.IsLetter(c))
                return false;

            // Capital.

            return _latin.Contains(new string(c, 1).ToUpper());
        }
    }
}
