/*
 * Adapts Font editing for a property grid and for text. LFontConverter wraps each Font property
 * with localized display names, hides the GDI charset and vertical-font properties, gives Unit its
 * own converter, and lists Name, Size and Unit first. It builds fonts from grid values, falling
 * back to fixed defaults. Fonts are turned into text of the form name, size and optional style
 * list, joined with the culture list separator and localized style words, and parsed back the same
 * way. Fonts are also turned into InstanceDescriptor objects for designer serialization.
 * LGraphicsUnitConverter shows GraphicsUnit values under localized names and offers a reduced set
 * of units.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Globalization;
using System.Text;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.Resources;
using LR = Ralvatix.Tools.Resources.LR;

namespace Ralvatix.Tools.TypeConverters
{
    /// <summary>
    /// Provides a type converter to convert 
    /// <see cref="T:System.Drawing.Font" /> objects to and from various other 
    /// representations.
    /// </summary>
    public class LFontConverter : FontConverter
    {
        /// <summary>
        /// Gets a collection of properties for the specified value type using the
        /// specified context and attributes.
        /// </summary>
        public override PropertyDescriptorCollection GetProperties(
            ITypeDescriptorContext context, 
            object value, 
            Attribute[] attributes)
        {
            // Starts empty; the loop below fills it with wrapped copies of the Font properties.
            var props = new PropertyDescriptorCollection(null);

            foreach (PropertyDescriptor propd in TypeDescriptor.GetProperties(typeof(Font), attributes))
            {
                // A fresh copy of the caller's attributes for each property, so attributes added
                // for one property do not leak into the next.
                var attrs   = new ArrayList(attributes);
                // These two properties are never offered in the grid, so CreateInstance never
                // receives them and passes fixed values instead.
                if (propd.Name.Equals("GdiCharSet") || propd.Name.Equals("GdiVerticalFont"))
                {
                    continue;
                }
                // The display-name attribute is added only when LR has a string for the property
                // name; the attribute is given the property name itself, not the looked-up text.
                string name = LR.GetString(propd.Name);
                if (name != null)
                {
                    attrs.Add(new LDisplayNameAttribute(propd.Name));
                }
                if (propd.Name.Equals("Unit"))
                {
                    // Unit uses LGraphicsUnitConverter so its dropdown shows localized unit names
                    // and the reduced unit list.
                    attrs.Add(new TypeConverterAttribute(typeof(LGraphicsUnitConverter)));
                }
                var  newProperty  = new PropertyDescriptorWrapper(propd, this, false, (Attribute[])attrs.ToArray(typeof(Attribute)));
                props.Add(newProperty);
            }

            string[] orderNames = new [] 
                      {
                                "Name",
                                "Size",
                                "Unit",
                      };

            // Name, Size and Unit come first in that order; the remaining properties follow in
            // alphabetical order.
            return props.Sort(orderNames);
        }

        /// <summary>
        /// Retrieves an instance of the data type this 
        /// <see cref="T:System.ComponentModel.TypeConverter" /> is 
        /// designed for, given a set of property values for the object.
        /// </summary>
        public override object CreateInstance(
            ITypeDescriptorContext context, IDictionary propertyValues)
        {
            // Any value that comes back null is replaced by a default below, so a partial
            // dictionary still yields a font.
            object fontName   = propertyValues["Name"];
            object fontSize   = propertyValues["Size"];
            object fontUnit   = propertyValues["Unit"];
            object fontBold   = propertyValues["Bold"];
            object fontItalic = propertyValues["Italic"];
            object fontStrike = propertyValues["Strikeout"];
            object fontULine  = propertyValues["Underline"];

            // Defaults are Tahoma, 8, in points.
            if ( fontName == null)
                fontName = "Tahoma";
            if (fontSize == null)
                fontSize = 8.0f;
            if (fontUnit == null)
                fontUnit = GraphicsUnit.Point;

            // Each true flag adds its bit, e.g. Bold true and Underline true give Bold |
            // Underline; a missing flag counts as false.
            FontStyle fontStyle = FontStyle.Regular;
            if ((fontBold != null) && ((bool) fontBold))
                fontStyle |= FontStyle.Bold;
            if ((fontItalic != null) && ((bool) fontItalic))
                fontStyle |= FontStyle.Italic;
            if ((fontStrike != null) && ((bool) fontStrike))
                fontStyle |= FontStyle.Strikeout;
            if ((fontULine != null) && ((bool) fontULine))
                fontStyle |= FontStyle.Underline;

            // The trailing arguments 1 and false are fixed, because the charset and vertical-font
            // values are not read from the grid.
            return FontHelper.CreateFont(
                (string)    fontName,
                (float)     fontSize, fontStyle, 
                (GraphicsUnit) fontUnit,
                (byte) 1,
                false);
        }

        /// <summary>
        /// Converts the given value object to the specified type, using the 
        /// specified context and culture information.
        /// </summary>
        public override object ConvertTo(
            ITypeDescriptorContext context, 
            CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == null)
            {
                throw new ArgumentNullException("destinationType");
            }
            if (destinationType == typeof(string))
            {
                Font font  = (Font)value;
                // A null font becomes the localized none text instead of throwing.
                if (font == null) return Strings.none;

                if (culture == null)
                {
                    culture = CultureInfo.CurrentCulture;
                }
                // With a list separator of "," parts are joined by ", ".
                string sep = culture.TextInfo.ListSeparator + " ";
                // Name and size are always written; a style part is added only when the style is
                // not Regular, so Arial 10 Bold gives three parts and Arial 10 Regular gives two.
                int elements = 2;

                if (font.Style != FontStyle.Regular)
                    ++elements;

                string[] parts = new string[elements];
                int    index   = 0;

                parts[index++] = font.Name;
                // Size is formatted with the float converter and the given culture, so the decimal
                // mark follows that culture and matches what ConvertFrom parses.
                parts[index++] = TypeDescriptor.GetConverter(font.Size).ConvertToString(
                    context, culture, font.Size);

                // The style part fills the last slot; it reads the localized style word, "=", then
                // the comma-separated localized style names.
                if (font.Style != FontStyle.Regular)
                    parts[index  ] = Strings.style + "=" + 
                        TranslateFontStyle(font.Style);

                return String.Join(sep, parts);
            }
            else if (destinationType == typeof(InstanceDescriptor) && value is Font)
            {
                // Picks the shortest Font constructor that keeps all non-default data: 6 arguments
                // for a vertical font, 5 for a charset other than 1, 4 for a unit other than
                // Point, 3 for a non-Regular style, else 2. Later arguments force the earlier ones
                // in, e.g. a Millimeter font gets name, size, style and unit even when its style
                // is Regular.
                Font font  = (Font)value;
                int  count = 2;

                if (font.GdiVerticalFont) count = 6;
                else if (font.GdiCharSet != 1) count = 5;
                else if (font.Unit != GraphicsUnit.Point) count = 4;
                else if (font.Style != FontStyle.Regular) ++count;

                object[] args  = new object[count];
                Type[]   types = new Type[count];

                args[0]  = font.Name;
                types[0] = typeof(string);
                args[1]  = font.Size;
                types[1] = typeof(float);

                if (count > 2)
                {
                    args [2] = font.Style;
                    types[2] = typeof(FontStyle);
                }
                if (count > 3)
                {
                    args [3] = font.Unit;
                    types[3] = typeof(GraphicsUnit);
                }
                if (count > 4)
                {
                    args [4] = font.GdiCharSet;
                    types[4] = typeof(byte);
                }
                if (count > 5)
                {
                    args [5] = font.GdiVerticalFont;
                    types[5] = typeof(bool);
                }

                // Looks for a Font constructor with exactly these parameter types; if none exists,
                // the base converter handles the value.
                System.Reflection.MemberInfo mi = typeof(Font).GetConstructor(types);
                if (mi != null)
                    return new InstanceDescriptor(mi, args);
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }


        /// <summary>
        /// Converts text into the appropriate font type.
        /// </summary>
        public override object ConvertFrom(
            ITypeDescriptorContext context, 
            CultureInfo culture, object value)
        {
            // Only strings are parsed here; other sources go to the base FontConverter.
            if (!(value is string)) return base.ConvertFrom(context, culture, value);

            string text     = ((string)value).Trim();
            // Empty or whitespace-only text yields null rather than a font.
            if (text.Length == 0) return null;

            if (culture == null)
            {
                culture = CultureInfo.CurrentCulture;
            }

            // Only the first character of the list separator is used to split.
            char sep = culture.TextInfo.ListSeparator[0];

            string[] tokens = text.Split(sep);

            // Defaults
            float        size  = 8.0f;
            FontStyle    style = FontStyle.Regular;
            GraphicsUnit unit  = GraphicsUnit.Point;

            if (tokens.Length < 1)
            {
                throw new ArgumentException(LR.GetString("TextParseFailedFormat", text, "name, size[units[, style]]"));
            }

            // A) First token = name
            string name = tokens[0];

            // B) Second token = size, parse it
            if (tokens.Length > 1)
            {
                // The size is parsed with the culture-aware float converter, so "10,5" reads as
                // 10.5 under a culture with a comma decimal mark. No unit is read from the text,
                // so the unit always stays Point.
                object o = tokens[1];
                if (o != null)
                    size = (float)TypeDescriptor.GetConverter(typeof(float)).ConvertFromString(context, culture, (string)o);
            }

            // C) Third token = style, parse it
            if (tokens.Length > 2)
            {
                // Tokens from the third onward are rejoined with commas, because the style list
                // itself contains commas and was split apart: "Arial, 10, S=B, I" with separator
                // "," splits into four tokens, and tokens 2 and 3 rejoin to " S=B, I".
                string joinedString = string.Join(",", tokens, 2, tokens.Length-2);
                joinedString = joinedString.Trim();
                // The style part must begin with the localized style word and contain "=", else
                // the text is rejected with the expected format in the message.
                if ( !joinedString.StartsWith(Strings.style) || (joinedString.IndexOf('=')==-1) )
                    throw new ArgumentException(LR.GetString("TextParseFailedFormat", text, "name, size[units[, style]]"));
                joinedString = joinedString.Substring(joinedString.IndexOf('=') + 1);
                joinedString = joinedString.Trim();
                // Everything after the first "=" is searched for the localized style words; order
                // and separators do not matter.
                style = TranslateFontStyle(joinedString);
                FontStyle allStyles = FontStyle.Bold | FontStyle.Italic | FontStyle.Underline | FontStyle.Strikeout;
                if ((style | allStyles)!= allStyles)
                    throw new InvalidEnumArgumentException(Strings.style, (int)style, typeof(FontStyle));
            }

            // The name is passed through FontNameConverter before the font is built.
            name = (string)new FontNameConverter().ConvertFrom(context, culture, name);
            return FontHelper.CreateFont(name, size, style, unit);
        }

        /// <summary>
        /// Converts the given text to the respective FontStyle.
        /// </summary>
        private static FontStyle TranslateFontStyle(string style)
        {
            FontStyle result = FontStyle.Regular;

            // A culture-sensitive substring search, so a flag is set whenever its localized word
            // appears anywhere in the text, including inside a longer word.
            if (style.IndexOf(Strings.Bold, 0) != -1)
                result |= FontStyle.Bold;
            if (style.IndexOf(Strings.Italic, 0) != -1)
                result |= FontStyle.Italic;
            if (style.IndexOf(Strings.Underline, 0) != -1)
                result |= FontStyle.Underline;
            if (style.IndexOf(Strings.Strikeout, 0) != -1)
                result |= FontStyle.Strikeout;

            return result;
        }

        /// <summary>
        /// Converts the given value to a string.
        /// </summary>
        private static string TranslateFontStyle(FontStyle style)
        {
            // Each set flag appends its localized word and a comma; Bold | Italic gives "B,I,"
            // before the trim below.
            StringBuilder sb = new StringBuilder();

            if ((style & FontStyle.Bold) == FontStyle.Bold)
            {
                sb.Append(Strings.Bold);
                sb.Append(",");
            }
            if ((style & FontStyle.Italic) == FontStyle.Italic)
            {
                sb.Append(Strings.Italic);
                sb.Append(",");
            }
            if ((style & FontStyle.Underline) == FontStyle.Underline)
            {
                sb.Append(Strings.Underline);
                sb.Append(",");
            }
            if ((style & FontStyle.Strikeout) == FontStyle.Strikeout)
            {
                sb.Append(Strings.Strikeout);
                sb.Append(",");
            }
            // Drops the trailing comma. ConvertTo calls this only for non-Regular styles, so at
            // least one word is present; with an empty builder, Remove would throw.
            sb.Remove(sb.Length -1, 1);
            return sb.ToString();
        }
    }

    /// <summary>
    /// TypeConverter to convert GraphicsUnit into a local self representation
    /// </summary>
    public class LGraphicsUnitConverter : EnumConverter
    {
        /// <summary>
        /// Creates a new instance of GraphicsUnitConverter
        /// </summary>
        public LGraphicsUnitConverter() : base(typeof(GraphicsUnit))
        {
        }

        /// <summary>
        /// Checks whether or not this converter can convert an object to
        /// the given destination type.
        /// </summary>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            // Only string is reported as a target; ConvertTo below does not check destinationType.
            if (destinationType == typeof(string))
                return true;

            return false;
        }

        /// <summary>
        /// Attempts to convert a given object into another object.
        /// </summary>
        public override object ConvertTo(ITypeDescriptorContext context, 
            CultureInfo culture, object value, Type destinationType)
        {
            if (value == null) return null;
            // Uses the localized name of the enum value when LR has one, otherwise the plain enum
            // name.
            if (LR.GetString(value.ToString()) != null)
            {
                return LR.GetString(value.ToString());
            }
            return value.ToString();
        }
        /// <summary>
        /// For source determines whether this object can convert the source to us.
        /// </summary>
        public override bool  CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(string))
                return true;
            else 
                return base.CanConvertFrom(context, sourceType);
            
        }

        /// <summary>
        /// Converts a given string into a GraphicsUnit value
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string valAsString = value as string;
            if (valAsString!=null)
            {
                // Only the localized names of these four units are recognized; any other text,
                // such as a plain enum name, falls through to EnumConverter.
                if (valAsString.Equals(Strings.Pixel))
                    return GraphicsUnit.Pixel;
                if (valAsString.Equals(Strings.Inch))
                    return GraphicsUnit.Inch;
                if (valAsString.Equals(Strings.Millimeter))
                    return GraphicsUnit.Millimeter;
                if (valAsString.Equals(Strings.Point))
                    return GraphicsUnit.Point;
            }
            return base.ConvertFrom(context, culture, value);
        }

        /// <summary>
        /// Gets a collection of standard values valid for GraphicsUnit
        /// </summary>
        public override StandardValuesCollection GetStandardValues(
            ITypeDescriptorContext context)
        {
            // The base call fills the cached Values with every GraphicsUnit member. That cache is
            // then replaced by a filtered list without Display, Document and World, and later
            // calls return this list directly.
            if (Values == null)
            {
                base.GetStandardValues(context);
                ArrayList goodValues = new ArrayList();

                foreach (GraphicsUnit unit in Values)
                {
                    switch(unit)
                    {
                        case GraphicsUnit.Display:
                            break;
                        case GraphicsUnit.Document:
                            break;
                        default:
                            if (unit!=GraphicsUnit.World)
                                goodValues.Add(unit);
                            break;
                    }
                }
                Values = new StandardValuesCollection(goodValues);
            }
            return Values;

        }
    }
}
