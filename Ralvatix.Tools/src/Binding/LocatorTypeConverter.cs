/*
 * Converts a locator, or a null value, to display text: null becomes the localized "none" string,
 * and a locator becomes its hint path worked out against the owner of the property being edited.
 * Other values and targets go to the base converter.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.Resources;

namespace Ralvatix.Tools.Binding
{
    /// <summary>
    /// Shows a locator in the property grid as its hint path relative to the property owner.
    /// </summary>
    public class LocatorTypeConverter : TypeConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(string) || base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            Locator locator = value as Locator;
            // Null is handled here as well, so an unset property shows as none instead of reaching
            // the base converter.
            if ((value == null || locator != null) && destinationType == typeof(string))
            {
                return locator == null
                    ? Strings.none
                    : locator.GetHintPath(TypeDescriptorContextHelpers.GetPropertyOwner(context));
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
