using System.Collections.Generic;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.Rebinding
{
    /// <summary>
    /// A name mask over the tags of a source object: the source tag that a target tag maps to is
    /// the prefix, the target tag name and the suffix put together.
    /// </summary>
    public sealed class RebinderMaskInfo
    {
        /// <param name="source">The source object.</param>
        /// <param name="parts">A source tag name split by a target tag name: prefix and suffix.</param>
        public RebinderMaskInfo(SourceObject source, string[] parts)
        {
            Constraints.ParameterNotNull(source, "source");
            Constraints.ParameterNotNull(parts, "parts");
            Source = source;
            Prefix = parts[0];
            Suffix = parts.Length > 1 ? parts[1] : string.Empty;
        }

        public SourceObject Source { get; private set; }

        public string Prefix { get; private set; }

        public string Suffix { get; private set; }

        public string MaskText
        {
            get { return Prefix + "*" + Suffix; }
        }

        public string GetSourceTagNameBy(string tagName)
        {
            return Prefix + tagName + Suffix;
        }

        /// <summary>
        /// Whether a source tag name fits the mask, i.e. holds something between prefix and suffix.
        /// </summary>
        public bool IsMatch(string sourceTagName)
        {
            return sourceTagName.Length > Prefix.Length + Suffix.Length
                && sourceTagName.StartsWith(Prefix) && sourceTagName.EndsWith(Suffix);
        }

        public override bool Equals(object obj)
        {
            var other = obj as RebinderMaskInfo;
            return other != null && other.Source == Source && other.Prefix == Prefix && other.Suffix == Suffix;
        }

        public override int GetHashCode()
        {
            return Source.GetHashCode() ^ Prefix.GetHashCode() ^ Suffix.GetHashCode();
        }

        public override string ToString()
        {
            return string.Format("{0}: {1}", Source.Name, MaskText);
        }
    }

    public sealed class RebinderMaskInfoComparer : IEqualityComparer<RebinderMaskInfo>
    {
        public static readonly RebinderMaskInfoComparer Default = new RebinderMaskInfoComparer();

        public bool Equals(RebinderMaskInfo x, RebinderMaskInfo y)
        {
            return Equals((object)x, y);
        }

        public int GetHashCode(RebinderMaskInfo obj)
        {
            return obj.GetHashCode();
        }
    }
}
