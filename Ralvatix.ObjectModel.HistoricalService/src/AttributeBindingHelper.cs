/*
 * Resolves a locator to a tagged object node within a caller-supplied context, then finds a tag
 * descriptor by name on the node's stored object and an attribute descriptor by name inside that
 * tag. The public methods either report whether that chain resolves or return the attribute's
 * value type, and all of them funnel into FindAttributeDescriptor. A failure at any step (node
 * missing or not tagged, no stored object, unknown tag, unknown attribute) therefore gives false
 * or TypeCode.Undefined rather than an exception.
 */
using System;
using System.Globalization;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.AttributeManaging;
using Ralvatix.ObjectModel.HistoricalService.Resources;
using TypeCode = Ralvatix.Tools.AttributeValue.TypeCode;

namespace Ralvatix.ObjectModel.HistoricalService
{
    internal static class AttributeBindingHelper
    {
        public static bool CheckExistingAttribute(AttributeDescriptorLocator attributeLocator, object context)
        {
            if (attributeLocator == null) throw new ArgumentNullException("attributeLocator");

            // A node that is found but is not an ITaggedObjectTreeNode yields null here, so it
            // counts as a missing attribute; the tag and attribute names come from the locator and
            // are not checked for emptiness, unlike the other overload.
            var ln = attributeLocator.ObjectLocator.Find(context) as ITaggedObjectTreeNode;
            return ln != null && CheckExistingAttribute(ln, attributeLocator.TagDescriptorName, attributeLocator.AttributeDescriptorName);
        }

        public static bool CheckExistingAttribute(ObjectTreeNodeLocator objectLocator, string tag, string attribute, object context)
        {
            if (objectLocator == null) throw new ArgumentNullException("objectLocator");
            // Both names are rejected when null or empty before any lookup, so an empty name
            // throws instead of returning false.
            if (string.IsNullOrEmpty(tag)) throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Strings.ArgumentNullOrEmpty, "tag"));
            if (string.IsNullOrEmpty(attribute)) throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Strings.ArgumentNullOrEmpty, "attribute"));

            var ln = objectLocator.Find(context) as ITaggedObjectTreeNode;
            return ln != null && CheckExistingAttribute(ln, tag, attribute);
        }

        /// <summary>
        /// Returns TypeCode.Undefined when the node, tag or attribute cannot be resolved, so callers
        /// must treat None as "unknown".
        /// </summary>
        public static TypeCode DetermineAttributeType(AttributeDescriptorLocator attributeLocator, object context)
        {
            if (attributeLocator == null) throw new ArgumentNullException("attributeLocator");

            var ln = attributeLocator.ObjectLocator.Find(context) as ITaggedObjectTreeNode;
            AttributeDescriptor attributeDescriptor;
            if (ln != null && FindAttributeDescriptor(ln, attributeLocator.TagDescriptorName, attributeLocator.AttributeDescriptorName, out attributeDescriptor))
                return attributeDescriptor.ValueType;
            return TypeCode.Undefined;
        }

        private static bool CheckExistingAttribute(ITreeNode taggedObjectNode, string tag, string attribute)
        {
            AttributeDescriptor attributeDescriptor;
            return FindAttributeDescriptor(taggedObjectNode, tag, attribute, out attributeDescriptor);
        }

        /// <summary>
        /// Lookup runs in the order stored object, tag index, attribute index; IndexByName returns
        /// -1 for an unknown name, and each miss returns false.
        /// </summary>
        private static bool FindAttributeDescriptor(ITreeNode taggedObjectNode, string tag, string attribute, out AttributeDescriptor attributeDescriptor)
        {
            // The out value is cleared first so every early return leaves it null.
            attributeDescriptor = null;
            var taggedObject = taggedObjectNode.StoredObject;
            if (taggedObject == null)
                return false;

            var tagIndex = taggedObject.TagDescriptors.IndexByName(tag);
            if (tagIndex == -1)
                return false;

            var tagDescriptor = taggedObject.TagDescriptors[tagIndex];
            var attributeIndex = tagDescriptor.AttributeDescriptors.IndexByName(attribute);
            if (attributeIndex == -1)
                return false;

            attributeDescriptor = tagDescriptor.AttributeDescriptors[attributeIndex];
            return true;
        }
    }
}
