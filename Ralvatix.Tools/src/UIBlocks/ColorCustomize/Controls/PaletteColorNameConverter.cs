/*
 * Lets a property grid edit a palette color's name as text. Strings pass through unchanged for
 * display. Text input is refused when the edited PaletteColorProperties is not changeable.
 * Accepted input is checked with Palette.IsColorNameCorrect, and a rejected name leaves the
 * property at its current value instead of raising an error.
 */
using System;
using System.ComponentModel;
using System.Globalization;

using Ralvatix.Tools.UIBlocks.ColorCustomize.Palettes;

namespace Ralvatix.Tools.UIBlocks.ColorCustomize.Controls
{
    internal class PaletteColorNameConverter : TypeConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if(destinationType == typeof(string))
            {
                return true;
            }
            else
            {
                return base.CanConvertTo(context, destinationType);
            }
        }

        public override object ConvertTo(ITypeDescriptorContext context,
            CultureInfo culture, object value, Type destinationType)
        {
            // Only string values are returned as they are; any other value or target type goes to
            // the base TypeConverter.
            if(destinationType == typeof(string) && value is string)
            {
                return value;
            }
            else
            {
                return base.ConvertTo(context, culture, value, destinationType);
            }
        }


        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            // Returning false here stops the grid from accepting typed text for the name while the
            // owning PaletteColorProperties reports IsChangeable as false.
            if (sourceType == typeof(string) && context != null && context.Instance is PaletteColorProperties &&
                ((PaletteColorProperties)context.Instance).IsChangeable == false)
            {
                return false;
            }

            if (sourceType == typeof(string))
            {
                return true;
            }
            else
            {
                return base.CanConvertFrom(context, sourceType);
            }
        }

        public override object ConvertFrom(ITypeDescriptorContext context, 
            CultureInfo culture, object value)
        {
            if(value is string)
            {
                string str = (string)value;
                if (Palette.IsColorNameCorrect(str))
                {
                    // Surrounding whitespace is stripped from the name that passed the check.
                    return str.Trim();
                }
                else
                {
                    // An invalid name is answered with the property's current value, read through
                    // the descriptor, so the edit has no effect.
                    return context.PropertyDescriptor.GetValue(context.Instance);
                }
            }
            else
            {
                return base.ConvertFrom(context, culture, value);
            }
        }
    }
}
