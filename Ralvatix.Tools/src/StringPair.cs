using System;

namespace Ralvatix.Tools
{
    /// <summary>
    /// Pair of strings compared by value.
    /// </summary>
    [Serializable]
    public class StringPair
    {
        public StringPair(string first, string second)
        {
            First = first;
            Second = second;
        }

        public string First { get; set; }

        public string Second { get; set; }

        /// <summary>
        /// A new array of the pairs with First and Second exchanged.
        /// </summary>
        public static StringPair[] MakeSwappedArray(StringPair[] pairs)
        {
            Utilities.Constraints.CheckNotNull(pairs, "pairs");
            return Array.ConvertAll(pairs, pair => new StringPair(pair.Second, pair.First));
        }

        public override bool Equals(object obj)
        {
            var other = obj as StringPair;
            return other != null && First == other.First && Second == other.Second;
        }

        public override int GetHashCode()
        {
            return (First ?? string.Empty).GetHashCode() ^ (Second ?? string.Empty).GetHashCode();
        }
    }
}
