/*
 * Turns a LimitBindingProperties into its string row text for the property grid and leaves other
 * conversions to the expandable read-only base converter.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend.Properties;
using Ralvatix.ObjectModel.HistoricalService.Resources;

namespace Ralvatix.ObjectModel.HistoricalService.Primitives.PrimitiveTrend
{
	class LimitBindingPropertiesConverter : ExpandableReadonlyPropertiesConverter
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
				LimitBindingProperties bindingProperties = value as LimitBindingProperties;

				// Unlike the pen binding converter, a null or foreign value shows the toStringNone
				// text rather than an empty string.
				if (bindingProperties == null)
				{
					return Strings.toStringNone;
				}

				return bindingProperties.Title;
			}

			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
