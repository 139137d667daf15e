// Missing from the first commit (the graphic primitives' shapes show their angles through it): a float converter that
// reads both the culture's and the invariant decimal separator.
using System;
using System.ComponentModel;
using System.Globalization;

namespace Ralvatix.Tools.PropertyGridCustomize
{
	/// <summary>
	/// Shows a float in the current culture and reads it with either decimal separator.
	/// </summary>
	public class FloatTypeConverter : SingleConverter
	{
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			string text = value as string;
			if (text != null)
			{
				culture = culture ?? CultureInfo.CurrentCulture;
				string separator = culture.NumberFormat.NumberDecimalSeparator;
				text = text.Trim().Replace(".", separator).Replace(",", separator);
				return float.Parse(text, NumberStyles.Float, culture);
			}
			return base.ConvertFrom(context, culture, value);
		}
	}
}
