// Missing from the first commit (the graphic primitives' image and rich text show their transparency through it).
using System;
using System.ComponentModel;
using System.Globalization;

namespace Ralvatix.Tools.PropertyGridCustomize
{
	/// <summary>
	/// Shows a number of percents as "N %" and reads it with or without the sign.
	/// </summary>
	public class PercentTypeConverter : FloatTypeConverter
	{
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string) && value != null && !(value is string))
			{
				return base.ConvertTo(context, culture, value, destinationType) + " %";
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			string text = value as string;
			if (text != null)
			{
				value = text.Replace("%", string.Empty);
			}
			return base.ConvertFrom(context, culture, value);
		}
	}
}
