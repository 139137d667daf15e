/*
 * Converts an alpha value between int and its text form for a property grid, and refuses text
 * input when the owning MultiColorProperty is not changeable. Text above 255 is clamped to 255,
 * while negative or unparsable text leaves the property's current value in place.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace Ralvatix.Tools.UIBlocks.ColorCustomize.Controls
{
	// Alpha Converter <int>
	class AlphaConverter : System.ComponentModel.TypeConverter
	{
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			if (destinationType == typeof(int))
				return true;

			return base.CanConvertTo(context, destinationType);
		}

		public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string) && value is int)
			{
				return value.ToString();
			}

			if (destinationType == typeof(int) && value is int)
			{
				return value;
			}

			return base.ConvertTo(context, culture, value, destinationType);
		}

		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			// When the edited instance is a MultiColorProperty whose IsChangeable is false, string
			// input is refused, so the grid shows the alpha as read-only.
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

				int a;
				try
				{
					a = int.Parse(strValue);
					// Example: "300" becomes 255, and "-5" throws into the catch below.
					if (a > 255)
						a = 255;
					else if (a < 0)
						throw (new FormatException());
				}
				catch
				{
					// On any failure, including a negative number, int overflow or non-numeric
					// text, the property's current value is returned unchanged; context and its
					// PropertyDescriptor must be non-null here.
					return context.PropertyDescriptor.GetValue(context.Instance);
				}

				return a;
			}

			return base.ConvertFrom(context, culture, value);
		}
	}
}
