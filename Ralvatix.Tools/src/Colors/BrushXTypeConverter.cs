using System;
using System.ComponentModel;
using System.Globalization;

using Ralvatix.Tools.Resources;

namespace Ralvatix.Tools.Colors
{
    ///<summary>
    /// Type converter for <see cref="BrushX" />: shows the kind of fill, or the colour of a solid
    /// fill, as text.
    ///</summary>
    public class BrushXTypeConverter : TypeConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            BrushX brushX = value as BrushX;
            if (destinationType == typeof(string) && brushX != null)
            {
                if (brushX.BrushXType == BrushXTypes.Solid)
                {
                    return new ColorX(brushX.ForegroundColor).ToString();
                }
                return LR.GetString("BrushXTypes_" + brushX.BrushXType);
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
