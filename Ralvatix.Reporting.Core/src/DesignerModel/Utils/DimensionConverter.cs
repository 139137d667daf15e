/*
 * Lets the designer turn RDL text into a Dimension and back. Strings are trimmed and handed to
 * Dimension's string constructor. Converting to a string uses Dimension.ToString. Every other type
 * goes to the base TypeConverter.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace Ralvatix.Reporting.Core.DesignerModel.Utils
{
	/// <summary>
	/// Converts a Dimension from and to its RDL text, e.g. "2.5cm".
	/// </summary>
	public class DimensionConverter : TypeConverter
	{
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
		}

		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			return destinationType == typeof(string) || base.CanConvertTo(context, destinationType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			string text = value as string;
			if (text != null)
			{
				// Trimming means " 2.5cm " becomes Dimension("2.5cm"); how invalid text is handled
				// is up to that constructor.
				return new Dimension(text.Trim());
			}
			return base.ConvertFrom(context, culture, value);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string) && value is Dimension)
			{
				// The culture argument is ignored here; the text comes from Dimension.ToString
				// alone.
				return ((Dimension)value).ToString();
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
