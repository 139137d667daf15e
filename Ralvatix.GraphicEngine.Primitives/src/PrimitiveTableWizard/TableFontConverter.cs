/*
 * Type converter that shows a null table font as the localized default-font text and passes every
 * other conversion to LFontConverter.
 */
using Ralvatix.Tools.TypeConverters;
using System;
using System.ComponentModel;
using System.Globalization;

namespace Ralvatix.GraphicEngine.Primitives.PrimitiveTableWizard
{
    public class TableFontConverter : LFontConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // Only a null value converted to string takes this branch.
            if (destinationType == typeof(string) && value == null)
            {
                return Resources.Strings.Table_Font_Default;
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
