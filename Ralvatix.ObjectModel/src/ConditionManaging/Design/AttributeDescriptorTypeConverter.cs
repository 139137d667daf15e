/*
 * Converts a property that names an attribute descriptor of the tag descriptor type owning the
 * edited alarm condition type. The grid shows an exclusive drop-down of attribute descriptor
 * names. A chosen name is converted back to the matching AttributeDescriptor through the
 * collection's name indexer. Both directions need the property owner to be an AlarmConditionType
 * whose Owner is a TagDescriptorType, and otherwise yield null. Conversion to text is left to the
 * base TypeConverter.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using Ralvatix.ObjectModel.AttributeManaging;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.Tools;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.Collections;

namespace Ralvatix.ObjectModel.ConditionManaging.Design
{
    sealed class AttributeDescriptorTypeConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // Yields null when there is no such owner, when the owner is not a TagDescriptorType,
            // or when the value is not a string.
            AlarmConditionType conditionType = TypeDescriptorContextHelpers.GetPropertyOwner<AlarmConditionType>(context);

            if (conditionType == null)
            {
                return null;
            }

            TagDescriptorType tagDescriptorType = conditionType.Owner as TagDescriptorType;
            if (tagDescriptorType == null)
            {
                return null;
            }

            string attributeDescriptorName = value as string;

            if (attributeDescriptorName == null)
            {
                return null;
            }

            // The result for a name missing from the collection is whatever its string indexer
            // returns.
            return tagDescriptorType.AttributeDescriptors[attributeDescriptorName];
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            AlarmConditionType conditionType = TypeDescriptorContextHelpers.GetPropertyOwner<AlarmConditionType>(context);

            if (conditionType == null)
            {
                return null;
            }

            TagDescriptorType tagDescriptorType = conditionType.Owner as TagDescriptorType;
            if (tagDescriptorType == null)
            {
                return null;
            }

            // The list is sized to the descriptor count up front and keeps the collection's
            // enumeration order.
            List<string> names = new List<string>(tagDescriptorType.AttributeDescriptors.Count);

            foreach (AttributeDescriptor attributeDescriptor in tagDescriptorType.AttributeDescriptors)
            {
                names.Add(attributeDescriptor.Name);
            }

            return new StandardValuesCollection(names);
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        /// <summary>
        /// Exclusive values mean the user can only pick a listed name and cannot type a new one.
        /// </summary>
        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return true;
        }
    }
}
