using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;

using Ralvatix.Tools.Resources;

namespace Ralvatix.Tools.Colors
{
	///<summary>
	/// Type converter for <see cref="ColorX" />.
	///</summary>
	public class ColorXConverter : TypeConverter
	{
		///<summary>
		/// Overrides ConvertTo.
		///</summary>
		///<param name="context"></param>
		///<param name="culture"></param>
		///<param name="value"></param>
		///<param name="destinationType"></param>
		///<returns></returns>
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			// Assumes value is a ColorX; any other type throws.
			Color color = ((ColorX)value).Color;

			// string conversion
			if ((destinationType == typeof(string)) && ((color.IsKnownColor)))
			{
				// known colors return as colorname (only for known colors)
				string colorName = System.Enum.Format(typeof(KnownColor), color.ToKnownColor(),"G");
				// localized name of the known color
				string localizedColorName = LR.GetString(colorName);
				return localizedColorName;
			}
			
			if (destinationType == typeof(Color))
			{
				return color;
			}

			// Unknown colors, and any target type other than string or Color, fall back to the standard
			// Color converter.
			return TypeDescriptor.GetConverter(typeof(Color)).ConvertTo(context, culture, color, destinationType);
		}

		///<summary>
		/// Overrides ConvertFrom.
		///</summary>
		///<param name="context"></param>
		///<param name="culture"></param>
		///<param name="value"></param>
		///<returns></returns>
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			ColorX colorX = new ColorX();
			colorX.Color = (Color)TypeDescriptor.GetConverter(typeof(Color)).ConvertFrom(context, culture, value);
			return colorX;
		}

		///<summary>
		/// Overrides CanConvertTo.
		///</summary>
		///<param name="context"></param>
		///<param name="destinationType"></param>
		///<returns></returns>
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			// Color is allowed as a target in addition to what the Color converter supports.
			if (destinationType == typeof(Color))
			{
				return true;
			}
			return TypeDescriptor.GetConverter(typeof(Color)).CanConvertTo(context, destinationType);
		}
	}
}
