using System;
using System.ComponentModel;
using System.Globalization;

namespace Ralvatix.GraphicEngine.Primitives.PrimitiveTable
{
    /// <summary>
    /// Shows TableBounds in the property grid as its six styles: top, left, bottom, right, inner
    /// horizontal, inner vertical.
    /// </summary>
    public class TableBoundsConverter : TypeConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            TableBounds bounds = value as TableBounds;
            if (destinationType == typeof(string) && bounds != null)
                return String.Join(@", ", bounds.Top, bounds.Left, bounds.Bottom, bounds.Right, bounds.Horz, bounds.Vert);
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
