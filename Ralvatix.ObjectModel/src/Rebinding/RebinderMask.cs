using System.Collections.Generic;
using System.Linq;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.Rebinding
{
    /// <summary>
    /// A mask chosen for a <see cref="Rebinder"/>: its target tags are rebound to the source tags
    /// that the mask maps them to.
    /// </summary>
    public sealed class RebinderMask
    {
        private readonly Rebinder _owner;

        public RebinderMask(Rebinder owner, RebinderMaskInfo maskSource)
        {
            Constraints.ParameterNotNull(owner, "owner");
            Constraints.ParameterNotNull(maskSource, "maskSource");
            _owner = owner;
            MaskSource = maskSource;
        }

        public RebinderMaskInfo MaskSource { get; private set; }

        public SourceObject SourceNode
        {
            get { return MaskSource.Source; }
        }

        public string MaskText
        {
            get { return MaskSource.ToString(); }
        }

        /// <summary>
        /// The source tags that fit the mask.
        /// </summary>
        public IEnumerable<TagDescriptor> GetMaskedTags()
        {
            return SourceNode.Node.StoredObject.TagDescriptors.Where(tag => MaskSource.IsMatch(tag.Name));
        }

        /// <summary>
        /// The target tags whose source tag the mask finds.
        /// </summary>
        public IEnumerable<string> GetMappedTagNames()
        {
            var sourceNames = new HashSet<string>(GetMaskedTags().Select(tag => tag.Name));
            return _owner.GetTagNames().Where(name => sourceNames.Contains(MaskSource.GetSourceTagNameBy(name)));
        }
    }
}
