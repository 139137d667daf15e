/*
 * Type converter that shows a script module property as a text label only. A null value displays
 * the "none" resource string and any other value displays the "Edit" resource string.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Resources;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.Scripts.Design
{
	public sealed class ScriptModuleConverter : TypeConverter
	{
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			return (destinationType == typeof(string)); 
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType.Equals(typeof(string)))
            {
                if (value == null)
                    return Strings.none;
                return Strings.Edit;
            }
			// Conversions to any type other than string are left to the base TypeConverter.
			return base.ConvertTo(context, culture, value, destinationType); 
		}
	}


}
