/*
 * Answers whether an attribute exists on an object in the tagged object tree, and what value type
 * it has, given a locator and a context. The public methods resolve the object locator against the
 * caller's context and cast the found node to a tagged object tree node. They then pass it, with
 * the tag and attribute names, to the private FindAttributeDescriptor, which does the two name
 * lookups. A null node short-circuits before the lookup, so an object that cannot be resolved
 * reads as a missing attribute.
 */
using System;
using Ralvatix.ObjectModel.AttributeManaging;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.Tools;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.HistoricalServiceInterfaces {
    /// <summary>
    /// Checks and type lookups for an attribute addressed by object, tag name and attribute name.
    /// Every path answers false or Undefined rather than throwing when the object, tag or attribute
    /// is absent.
    /// </summary>
    public static class AttributeBindingHelper {
        public static bool CheckExistingAttribute(this AttributeDescriptorLocator attributeLocator, object context) {
            Constraints.ParameterNotNull(attributeLocator, "attributeLocator");

            // The cast passes null through, but a non-null node of another type would throw
            // InvalidCastException.
            Trees.ITaggedObjectTreeNode taggedObjectNode = (Trees.ITaggedObjectTreeNode)attributeLocator.ObjectLocator.Find(context);

            return taggedObjectNode != null && CheckExistingAttribute(taggedObjectNode, attributeLocator.TagDescriptorName, attributeLocator.AttributeDescriptorName);
        }

        /// <summary>
        /// Does the same check as the extension above, for callers holding the object locator and
        /// names separately. Here the names must be non-empty, while the extension takes them from
        /// the descriptor locator without checking them.
        /// </summary>
        public static bool CheckExistingAttribute(ObjectTreeNodeLocator objectLocator, string tag, string attribute, object context) {
            Constraints.ParameterNotNull(objectLocator, "objectLocator");
            Constraints.ParameterNotNullOrEmpty(tag, "tag");
            Constraints.ParameterNotNullOrEmpty(attribute, "attribute");

            Trees.ITaggedObjectTreeNode taggedObjectNode = (Trees.ITaggedObjectTreeNode)objectLocator.Find(context);

            return taggedObjectNode != null && CheckExistingAttribute(taggedObjectNode, tag, attribute);
        }

        /// <summary>
        /// Returns TypeCode.Undefined both when the attribute is missing and when the object cannot
        /// be found, so callers cannot tell the two apart.
        /// </summary>
        public static AttributeValue.TypeCode DetermineAttributeType(this AttributeDescriptorLocator attributeLocator, object context) {
            Constraints.ParameterNotNull(attributeLocator, "attributeLocator");

            Trees.ITaggedObjectTreeNode taggedObjectNode = (Trees.ITaggedObjectTreeNode)attributeLocator.ObjectLocator.Find(context);
            AttributeDescriptor attributeDescriptor;

            if (taggedObjectNode != null && FindAttributeDescriptor(taggedObjectNode, attributeLocator.TagDescriptorName, attributeLocator.AttributeDescriptorName, out attributeDescriptor))
                return attributeDescriptor.ValueType;

            return AttributeValue.TypeCode.Undefined;
        }

        /// <summary>
        /// Checks existence only and discards the found descriptor.
        /// </summary>
        private static bool CheckExistingAttribute(Trees.ITreeNode taggedObjectNode, string tag, string attribute) {
            AttributeDescriptor dummy;

            return FindAttributeDescriptor(taggedObjectNode, tag, attribute, out dummy);
        }

        private static bool FindAttributeDescriptor(Trees.ITreeNode taggedObjectNode, string tag, string attribute, out AttributeDescriptor attributeDescriptor) {
            // Set first so that every false return leaves the out value null.
            attributeDescriptor = null;

            ObjectModel.ITaggedObject taggedObject = taggedObjectNode.StoredObject;

            if (taggedObject == null)
                return false;

            // IndexByName reports a missing name with -1. For example, a known tag with an unknown
            // attribute passes the first test, fails the second and returns false.
            int tagIndex = taggedObject.TagDescriptors.IndexByName(tag);

            if (tagIndex != -1) {
                ObjectModel.TagManaging.TagDescriptor tagDescriptor = taggedObject.TagDescriptors[tagIndex];
                int attributeIndex = tagDescriptor.AttributeDescriptors.IndexByName(attribute);

                if (attributeIndex != -1) {
                    attributeDescriptor = tagDescriptor.AttributeDescriptors[attributeIndex];

                    return true;
                }
            }

            return false;
        }
    }
}
