/*
 * Locates condition sources below an object tree node and turns them into alarm condition
 * locators. The owner locator finds the node, a depth-first walk picks every tagged node that
 * holds a stored object, and each alarm condition type of each tag becomes one absolute locator.
 * Path conversions and both internal Load overloads create a fresh instance and run Initialize on
 * it before handing it out. The custom-deserializer and SerializationInfo constructors rebuild
 * instances through the base class.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Ralvatix.ObjectModel.ConditionManaging;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.CustomSerialize;

namespace Ralvatix.ObjectModel.Binding
{
    [Serializable]
    internal sealed class TaggedObjectCombinedConditionLocator : CombinedConditionLocator
    {
        public TaggedObjectCombinedConditionLocator(Ralvatix.Tools.Binding.Locator ownerLocator, PathType pathType) : base(ownerLocator, pathType) { }

        private TaggedObjectCombinedConditionLocator(SerializationInfo info, StreamingContext context)
        : base(info, context) { }

        internal TaggedObjectCombinedConditionLocator(ICustomDeserializer deserializer) : base(deserializer) { }

        /// <summary>
        /// The context is ignored: the located entity is taken to be an object tree node, matching
        /// the cast in GetConditionLocators.
        /// </summary>
        public override Type GetObjectType(object context)
        {
            return typeof(ObjectTreeNode);
        }

        /// <summary>
        /// The entity being converted is treated as the new owner locator, and a fresh instance is
        /// built around it with an absolute path type.
        /// </summary>
        protected override Ralvatix.Tools.Binding.Locator ConvertToAbsoluteImpl(object locatedEntity, object context)
        {
            return Load((Ralvatix.Tools.Binding.Locator)locatedEntity, PathType.Absolute);
        }

        protected override Ralvatix.Tools.Binding.Locator ConvertToRelativeImpl(object locatedEntity, object context)
        {
            return Load((Ralvatix.Tools.Binding.Locator)locatedEntity, PathType.Relative);
        }

        /// <summary>
        /// If Find returns null the walk yields nothing and an empty list comes back. Example: two
        /// tagged nodes whose tags carry 3 and 0 condition types give 3 locators. Each one is
        /// absolute, whatever this locator's own path type.
        /// </summary>
        public override IList<AlarmConditionLocator> GetConditionLocators(object context, object requestor)
        {
            List<AlarmConditionLocator> locators = new List<AlarmConditionLocator>();
            ObjectTreeNode locatedTreeNode = (ObjectTreeNode)OwnerLocator.Find(context);
            foreach (var node in GetTaggedObjectTreeNodes(locatedTreeNode))
            {
                foreach (TagDescriptor tag in node.StoredObject.TagDescriptors)
                {
                    foreach (AlarmConditionType alarmConditionType in tag.AlarmConditionTypes)
                    {
                        locators.Add(AlarmConditionLocator.Load(tag, alarmConditionType.Name, context, PathType.Absolute));
                    }
                }
            }
            return locators;
        }

        /// <summary>
        /// Pre-order traversal: a node comes before its children. A node without a stored object is
        /// skipped, but its subtree is still searched.
        /// </summary>
        private static IEnumerable<ITaggedObjectTreeNode> GetTaggedObjectTreeNodes(ObjectTreeNode objectTreeNode)
        {
            if (objectTreeNode != null)
            {
                ITaggedObjectTreeNode taggedObjectTreeNode = objectTreeNode as ITaggedObjectTreeNode;
                if (taggedObjectTreeNode != null && taggedObjectTreeNode.StoredObject != null)
                    yield return taggedObjectTreeNode;
                foreach (ObjectTreeNode node in objectTreeNode.Nodes)
                    foreach (ITaggedObjectTreeNode taggedObjectNode in GetTaggedObjectTreeNodes(node))
                        yield return taggedObjectNode;
            }
        }

        public static object Load(ICustomDeserializer deserializer)
        {
            return new TaggedObjectCombinedConditionLocator(deserializer);
        }

        /// <summary>
        /// The instance is returned only after Initialize has run on it.
        /// </summary>
        internal static TaggedObjectCombinedConditionLocator Load(Ralvatix.Tools.Binding.Locator ownerLocator, PathType pathType)
        {
            var locator = new TaggedObjectCombinedConditionLocator(ownerLocator, pathType);
            locator.Initialize(ownerLocator, null, pathType);
            return locator;
        }

        /// <summary>
        /// When no path type is given, it defaults to relative.
        /// </summary>
        internal static TaggedObjectCombinedConditionLocator Load(Ralvatix.Tools.Binding.Locator ownerLocator)
        {
            return Load(ownerLocator, PathType.Relative);
        }
    }
}
