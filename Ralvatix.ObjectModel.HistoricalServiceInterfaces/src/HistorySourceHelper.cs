using System;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools;

namespace Ralvatix.ObjectModel.HistoricalServiceInterfaces {
    public static class HistorySourceHelper {
        /// <summary>
        /// Throws if source or source.Node is null. A missing node, tag or attribute gives Undefined,
        /// but a node without a stored object throws NullReferenceException.
        /// </summary>
        public static AttributeValue.TypeCode GetAttributeType(this IHistorySource source) {
            ITaggedObjectTreeNode taggedObjectNode = (ITaggedObjectTreeNode)source.Node.Find(null);

            if (taggedObjectNode == null)
                return AttributeValue.TypeCode.Undefined;

            // Uses the name indexers, which are expected to return null for unknown names, unlike
            // the IndexByName lookup in AttributeBindingHelper.
            var tagDescriptor = taggedObjectNode.StoredObject.TagDescriptors[source.Tag];

            if (tagDescriptor != null) {
                var attributeDescriptor = tagDescriptor.AttributeDescriptors[source.Attribute];

                if (attributeDescriptor != null)
                    return attributeDescriptor.ValueType;
            }

            return AttributeValue.TypeCode.Undefined;
        }
    }
}
