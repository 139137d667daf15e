/*
 * Gives Size a text form of X and Y joined by ';' and parses text back through Size's string
 * constructor. CreateInstance rebuilds a Size from its X and Y sub-properties when one of them is
 * edited in an expandable property grid.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;

namespace Ralvatix.Reporting.Core.DesignerModel
{
	/// <summary>
	/// Shows a Size as "X; Y" with expandable X and Y, and reads it back from that text.
	/// </summary>
	public class SizeConverter : ExpandableObjectConverter
	{
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			string text = value as string;
			if (text != null)
			{
				// Parsing, and what happens on badly formed text, is left to Size's string
				// constructor.
				return new Size(text);
			}
			return base.ConvertFrom(context, culture, value);
		}

		public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
		{
			// Both keys must be present; each value is unboxed as a Dimension.
			return new Size((Dimension)propertyValues["X"], (Dimension)propertyValues["Y"]);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string) && value is Size)
			{
				Size size = (Size)value;
				// There is no space after ';', and each part is the Dimension's own ToString; the
				// culture argument is not used.
				return size.X + ";" + size.Y;
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
