/*
 * Keeps a list of masks for one tagged tree node and turns them into tag bindings. The summary
 * members report mask text and tag counts. GetAllMaskSources proposes masks by matching source tag
 * names against this node's tag names. RebindTags then attaches a new TagBinder to each node tag
 * that a mask maps, and records those tags in RebindedTags. Node must be set to a
 * TaggedObjectHolderTreeNode before ObjectName or RebindTags is used, because both cast it without
 * a check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.ObjectModel.Binding;
using System.Text;

namespace Ralvatix.ObjectModel.Rebinding
{
    public sealed class Rebinder : ICloneable
    {
        private readonly List<RebinderMask> _masks;
        private ITaggedObjectTreeNode _node;
        private readonly List<TagDescriptor> _rebindedTags;

        /// <summary>
        /// The cast fails if Node is not a TaggedObjectHolderTreeNode.
        /// </summary>
        public string ObjectName { get { return ((TaggedObjectHolderTreeNode)_node).StoredObject.Name; } }

        public bool IsLibraryObject { get { return _node is ILibraryObject; } }

        public List<RebinderMask> Masks { get { return _masks; } }

        public RebinderGroup Group { get; private set; }

        public ITaggedObjectTreeNode Node 
        { 
            get { return _node; }
            set { _node = value; }
        }

        public bool Enabled { get; set; }

        #region Mapping Summary

        public int TagsCount
        {
            get { return GetTagNames().Count(); }
        }

        public IEnumerable<string> GetTagNames()
        {
            return _node == null 
                ? Enumerable.Empty<string>() 
                : ((TaggedObjectHolderTreeNode)_node).StoredObject.TagDescriptors.Select(tag => tag.Name);
        }

        public string RebindingMaskSummary
        {
            get
            {
                var builder = new StringBuilder();
                _masks.ForEach(mask => builder.AppendFormat("{0}; ", mask.MaskText));

                // Drops the trailing "; " separator; for masks "A" and "B" the text "A; B; "
                // becomes "A; B".
                if (builder.Length > 1)
                    builder.Remove(builder.Length - 2, 2);
                // Reached with no masks, or when every mask text was empty, so the summary shows
                // the none string.
                if (builder.Length == 0)
                    builder.Append(Strings.none);
                
                return builder.ToString();
            }
        }

        public int MappedTagsCount
        {
            get
            {
                // Distinct counts a tag only once even when several masks map it.
                var distinctTag = _masks
                    .SelectMany(mask => mask.GetMappedTagNames())
                    .Distinct();

                return distinctTag.Count();
            }
        }

        public IList<TagDescriptor> RebindedTags
        {
            get { return _rebindedTags; }
        }

        #endregion

        #region Constructor

        /// <param name="owner">Owner <see cref="RebinderGroup"/>.</param>
        /// <exception cref="ArgumentNullException"><paramref name="owner"/> is null</exception>
        public Rebinder(RebinderGroup owner)
        {
            Constraints.ParameterNotNull(owner, "owner");

            _masks = new List<RebinderMask>();
            _rebindedTags = new List<TagDescriptor>();

            Group = owner;
            Enabled = true;
        }

        #endregion

        public bool HasMask(SourceObject sourceObject, RebinderMaskInfo maskInfo)
        {
            // The source object is compared by reference and the mask info with Equals.
            return _masks.Any(mask => mask.SourceNode == sourceObject && mask.MaskSource.Equals(maskInfo));
        }

        public IEnumerable<RebinderMaskInfo> GetAllMaskSources(SourceObject source)
        {
            if (source == null) return Enumerable.Empty<RebinderMaskInfo>();

            return source.Node.StoredObject.TagDescriptors.SelectMany(
                sourceTag => GetTagNames().SelectMany(
                    tagName =>
                    {
                        // A pair matches only when this node's tag name occurs exactly once in the
                        // source tag name and ends it, so the first part is the prefix. For
                        // example, "Pump1.Speed" split by "Speed" gives ["Pump1.", ""].
                        // "Speed.Speed" gives three parts and is skipped.
                        var splitted = sourceTag.Name.Split(new string[] { tagName }, StringSplitOptions.None);
                        return splitted.Length == 2 && splitted[1].Length == 0 
                            ? new RebinderMaskInfo[] { new RebinderMaskInfo(source, splitted) }
                            : Enumerable.Empty<RebinderMaskInfo>();
                    }))
            .Distinct(RebinderMaskInfoComparer.Default);
        }

        public void RebindTags()
        {
            // Clearing first means a repeated call rebuilds the list rather than adding to it.
            _rebindedTags.Clear();
            foreach (TagDescriptor tag in ((TaggedObjectHolderTreeNode)_node).StoredObject.TagDescriptors)
                foreach (var mask in _masks)
                    foreach (var masktag in mask.GetMaskedTags())
                        if (!_rebindedTags.Contains(tag) && mask.MaskSource.GetSourceTagNameBy(tag.Name) == masktag.Name)
                        {
                            var wrappedBuilder = TagBinderBuilderCustomTypeDescriptorWrapper.Create(tag, masktag);
                            var builder = (TagBinderBuilder)wrappedBuilder.Unwrap;
                            // The locator points at the masked source tag, loaded from the owner
                            // of the tag's owner.
                            builder.Locator = TagDescriptorLocator.Load(
                                masktag,
                                tag.Owner.Owner,
                                wrappedBuilder.PathType);

                            // If any attribute of the source tag is writable, data flows both
                            // ways; otherwise it is read only.
                            builder.Direction = masktag.AttributeDescriptors.Any(mtg => !mtg.IsValueReadOnly)
                                ? DataExchangeDirection.GetFromRemoteAndSetToRemote
                                : DataExchangeDirection.GetFromRemote;

                            var binder = (TagBinder)builder.Create();

                            // This replaces any binder the tag already had.
                            tag.TagBinder = binder;
                            _rebindedTags.Add(tag);
                        }
        }

        #region ICloneable implementation

        public object Clone()
        {
            // The clone shares the group, the node and the mask instances. Its RebindedTags list
            // starts empty.
            var result = new Rebinder(Group);
            result._masks.AddRange(_masks);
            result._node = _node;
            result.Enabled = Enabled;

            return result;
        }

        #endregion
    }
}
