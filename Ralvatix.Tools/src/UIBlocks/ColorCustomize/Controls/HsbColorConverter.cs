/*
 * Converts HsbColor values to and from text of the form "H, S, B" for a property grid, using the
 * culture's list separator between the numbers. Reading text builds a regex for the current
 * culture, parses three integers and clamps hue to 360 and saturation and brightness to 100. On
 * failure it keeps the current value. String input is refused when the owning MultiColorProperty
 * is not changeable.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Text.RegularExpressions;
using Ralvatix.Tools.UIBlocks.ColorCustomize.Colors;

namespace Ralvatix.Tools.UIBlocks.ColorCustomize.Controls
{
	// Hsb Color Converter <mcolor.HSB>
	class HsbColorConverter : System.ComponentModel.TypeConverter
	{
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			if (destinationType == typeof(string))
				return true;

			return base.CanConvertTo(context, destinationType);
		}

		public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string) && value is HsbColor)
			{
				HsbColor hsbcolorV = (HsbColor)value;
				string sep = culture.TextInfo.ListSeparator;
				// A space follows each separator; for example H=120, S=50, B=75 with separator ","
				// gives "120, 50, 75", and the \s* in ConvertFrom's pattern accepts that space.
				return String.Format("{1}{0} {2}{0} {3}", sep, hsbcolorV.H, hsbcolorV.S, hsbcolorV.B);
			}

			return base.ConvertTo(context, culture, value, destinationType);
		}

		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			if (sourceType == typeof(string) && context != null && context.Instance is MultiColorProperty && !((MultiColorProperty)context.Instance).IsChangeable)
				return false;


			if (sourceType == typeof(string))
				return true;
			
			return base.CanConvertFrom(context, sourceType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
		{
			if (value is string)
			{
				string strValue = (string)value;

				string pattern = @"\A\s*(\d+)\s*;\s*(\d+)\s*;\s*(\d+)\s*\z";
				// The ';' placeholders become the culture's list separator, so the expected text
				// changes with culture; the separator is inserted into the pattern as-is.
				pattern = pattern.Replace(";", culture.TextInfo.ListSeparator);
				System.Text.RegularExpressions.Regex r = new System.Text.RegularExpressions.Regex(pattern);

				int h,s,b;
				try
				{
					// If the text does not match, the groups are empty and int.Parse throws, which
					// sends control to the catch; numbers too large for int take the same path.
					System.Text.RegularExpressions.Match m = r.Match(strValue);
					h = int.Parse(m.Groups[1].Value);
					s = int.Parse(m.Groups[2].Value);
					b = int.Parse(m.Groups[3].Value);
					// Only upper bounds are clamped, because \d+ admits no sign and a parsed value
					// cannot be negative.
					if (h > 360)
						h = 360;
					if (s > 100)
						s = 100;
					if (b > 100)
						b = 100;
				}
				catch
				{
					// Failed input keeps the property's current value instead of raising an error
					// in the grid.
					return context.PropertyDescriptor.GetValue(context.Instance);
				}

				return new HsbColor(h,s,b);
			}

			return base.ConvertFrom(context, culture, value);
		}
	}
}
