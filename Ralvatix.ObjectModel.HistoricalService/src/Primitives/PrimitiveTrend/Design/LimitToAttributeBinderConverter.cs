/*
 * Converts between the attribute name shown in a property grid and a PenLimitBindingInfo for a
 * trend limit bound to an attribute. The drop-down names come from the LimitToAttributeGroupBinder
 * unwrapped from the grid's CustomTypeDescriptorWrapper instance. Converting to text shows the
 * bound attribute name, or an empty string for null or a non-attribute binding. Converting from
 * text builds an attribute binding through the binder, and an empty string means no binding.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using Ralvatix.Tools.PropertyGridCustomize;
using PT = Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend.Binding;

namespace Ralvatix.ObjectModel.HistoricalService.Primitives.PrimitiveTrend.Design
{
    internal class LimitToAttributeBinderConverter : StringConverter
    {
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        /// <summary>
        /// False lets the user type a name that is not in the list of standard values.
        /// </summary>
        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return false;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            CustomTypeDescriptorWrapper wrapper = context.Instance as CustomTypeDescriptorWrapper;
            if (wrapper != null)
            {
                // Offers the names the binder reports as bind targets; without a wrapper instance
                // the base converter's values are used.
                LimitToAttributeGroupBinder binder = (LimitToAttributeGroupBinder)wrapper.Unwrap;
                List<string> ss = binder.GetBindTargetAttributeNames();
                return new StandardValuesCollection(ss);
            }

            return base.GetStandardValues(context);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (value == null)
                return String.Empty;

            if (destinationType == typeof(string))
            {
                if (value is string)
                    return value;

                // Any value that is neither null nor a string must be a PenLimitBindingInfo, or
                // this cast throws.
                PT.PenLimitBindingInfo info = (PT.PenLimitBindingInfo)value;
                if (info.BindingType == PT.PenLimitBindingType.Attribute)
                    return info.BindingToAttribute.Attribute;
                else
                    return (String.Empty);
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }


        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(string))
                return true;

            return base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string)
            {
                string name = (string)value;

                // An empty name clears the binding by returning null, which ConvertTo shows again
                // as an empty string.
                if (name.Length == 0)
                    return (null);

                CustomTypeDescriptorWrapper wrapper = context.Instance as CustomTypeDescriptorWrapper;
                if (wrapper != null)
                {
                    LimitToAttributeGroupBinder loc = (LimitToAttributeGroupBinder)wrapper.Unwrap;
                    return new PT.PenLimitBindingInfo { BindingToAttribute = new PT.BindingToAttributeInfo(loc.m(name)) };
                }
            }


            // Without a wrapper instance, and for values that are not strings, the base
            // StringConverter conversion is used.
            return base.ConvertFrom(context, culture, value);
        }
    }
}
