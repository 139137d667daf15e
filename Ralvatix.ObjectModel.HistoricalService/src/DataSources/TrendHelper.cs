/*
 * Decides whether a tag, or one of its attributes, counts as archived. Attributes of Undefined,
 * Guid or Object type never do. For a tag whose third-level owner is a
 * TaggedObjectPrimaryTreeNode, the attribute counts only if the manager has a matching history
 * source or the stored object's type carries CustomHistorySourceAttribute. Every other tag counts
 * as archived without consulting the manager.
 */
using System;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Trees;

namespace Ralvatix.ObjectModel.HistoricalService.DataSources
{
	static class TrendHelper
	{
		/// <summary>
		/// Проверяет наличие архивирования.
		/// </summary>
        public static bool CheckAttributeTrending(IHistoricalManager manager, TagDescriptor tag)
        {
            // Returns true at the first archived attribute. A tag with no attributes yields false.
            foreach (ObjectModel.AttributeManaging.AttributeDescriptor attribute in tag.AttributeDescriptors)
            {
                if (CheckTrending(manager, tag, attribute)) return true;
            }

            return false;
        }

		/// <summary>
		/// Проверяет наличие архивирования.
		/// </summary>
        public static bool CheckTrending(IHistoricalManager manager, TagDescriptor tag, ObjectModel.AttributeManaging.AttributeDescriptor attribute)
		{
            var attributeType = attribute.ValueType;
            if (attributeType == Tools.AttributeValue.TypeCode.Undefined ||
                attributeType == Tools.AttributeValue.TypeCode.Guid ||
                attributeType == Tools.AttributeValue.TypeCode.Object) return false;

            // The cast throws InvalidCastException if the tag is not a ProjectItemBoundObject.
            ProjectItemBoundObject boundTag = (ProjectItemBoundObject)tag;

            if (boundTag.Owner != null &&
                boundTag.Owner.Owner != null &&
                boundTag.Owner.Owner.Owner != null &&
                boundTag.Owner.Owner.Owner is TaggedObjectPrimaryTreeNode)
            {
                if (GetHistorySource(manager, tag.Name, attribute.Name) == null)
                {
                    // The grandparent of the tag is the tagged-object node. Its stored object's
                    // type is checked, including inherited attributes because of the true
                    // argument.
                    ITaggedObjectTreeNode toNode = (ITaggedObjectTreeNode)boundTag.Owner.Owner;
                    if (toNode.StoredObject == null) return false;

                    var objectType = toNode.StoredObject.GetType();
                    return
                        objectType
                        .GetCustomAttributes(typeof (CustomHistorySourceAttribute), true)
                        .Length > 0;
                }

                return true;
            }

            // Tags outside this tree shape are reported as archived.
            return true;
		}

        private static IHistorySource GetHistorySource(IHistoricalManager manager, string tagDescriptorName, string attributeDescriptorName)
        {
            // Linear scan that returns the first source matching both the attribute name and the
            // tag name.
            foreach (IHistorySource s in manager.HistorySources)
            {
                if (s.Attribute.Equals(attributeDescriptorName) && s.Tag.Equals(tagDescriptorName))
                {
                    return s;
                }
            }
            return null;
        }
	}
}
