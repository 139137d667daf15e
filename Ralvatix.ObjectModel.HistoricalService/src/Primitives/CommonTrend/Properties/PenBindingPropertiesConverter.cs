/*
 * Turns a PenBindingProperties into its string row text for the property grid and leaves every
 * other conversion to the expandable read-only base converter.
 */
using System;
using System.ComponentModel;
using System.Globalization;

using TType = Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend.Properties.PenBindingProperties;

namespace Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend.Properties
{
	class PenBindingPropertiesConverter : ExpandableReadonlyPropertiesConverter
	{
		public override object ConvertTo(ITypeDescriptorContext context, 
											CultureInfo culture, object value, Type destinationType)
		{
			// A null target type is rejected before any comparison is made.
			if (destinationType == null)
			{
				throw new ArgumentNullException("destinationType");
			}

			if (destinationType == typeof(string))
			{
				TType penBindingProperties = value as TType;

				// Null or a value of another type gives an empty string instead of an exception.
				if (penBindingProperties == null)
				{
					return string.Empty;
				}

				return penBindingProperties.Title;
			}

			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
