/*
 * Converts RgbColor to and from text such as "R, G, B" for a property grid, using the culture's
 * list separator between the components. Text input is refused when the edited MultiColorProperty
 * is not changeable. Otherwise the text is parsed with a regular expression and components above
 * 255 are clamped. Text that fails to parse leaves the current value in place.
 */
using System;
using System.Text.RegularExpressions;
using System.Drawing.Design;
using System.ComponentModel;
using System.Globalization;

using Ralvatix.Tools.UIBlocks.ColorCustomize.Colors;

namespace Ralvatix.Tools.UIBlocks.ColorCustomize.Controls
{
    internal class RgbColorConverter : TypeConverter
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
            if(destinationType == typeof(string) && value is RgbColor)
            {
                RgbColor c = (RgbColor)value;
                string sep = culture.TextInfo.ListSeparator;

                // Argument 0 is the separator and 1 to 3 are the components, so with separator ","
                // the color (12, 34, 200) becomes "12, 34, 200".
                return String.Format("{1}{0} {2}{0} {3}", sep, c.R, c.G, c.B);
            }
            else
            {
                return base.ConvertTo(context, culture, value, destinationType);
            }
        }



        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            // Returning false stops the grid from accepting typed text while the owning
            // MultiColorProperty reports IsChangeable as false.
            if (sourceType == typeof(string) && context != null && context.Instance is MultiColorProperty &&
                ((MultiColorProperty)context.Instance).IsChangeable == false)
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
            if(value is String)
            {
                string str = (string)value;

                // Getting RegEx pattern by replacing ';' by system ListSeparator
                string patt1 = @"\A\s*(\d+)\s*;\s*(\d+)\s*;\s*(\d+)\s*\z";
                // The pattern needs exactly three runs of digits joined by the separator, with
                // optional whitespace, and \A and \z tie it to the whole string.
                patt1 = patt1.Replace(";", culture.TextInfo.ListSeparator);

                Regex regex = new Regex(patt1);

                int r, g, b;
                try
                {
                    Match m = regex.Match(str);
                    // When the text does not match, Groups[1].Value is empty, int.Parse throws,
                    // and the catch returns the current value; digit runs too large for int end
                    // the same way.
                    r = int.Parse(m.Groups[1].Value);
                    g = int.Parse(m.Groups[2].Value);
                    b = int.Parse(m.Groups[3].Value);
                    // Clamping example: "300; 10; 5" with separator ";" gives (255, 10, 5); \d+
                    // admits no sign, so there is no lower clamp.
                    if(r > 255)
                        r = 255;
                    if(g > 255)
                        g = 255;
                    if(b > 255)
                        b = 255;
                }
                catch
                {
                    return context.PropertyDescriptor.GetValue(context.Instance);
                }

                // Each component is in 0 to 255 here, so the byte casts keep their values.
                return new RgbColor((byte)r, (byte)g, (byte)b);
            }
            else
            {
                return base.ConvertFrom(context, culture, value);
            }
        }
    }
}
