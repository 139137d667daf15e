/*
 * Formats a FillDirectionInfo as text in the current culture; for example, percentages 50 and 25
 * give "X=50%; Y=25%". Null values and other target types go to the base TypeConverter.
 */
using System;
using System.Globalization;
using System.ComponentModel;

namespace Ralvatix.GraphicEngine
{
	public class FillDirectionInfoTypeConverter : TypeConverter
	{
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string) && value != null) 
			{
				FillDirectionInfo fdi = (FillDirectionInfo)value;
				return string.Format(CultureInfo.CurrentCulture, "X={0}%; Y={1}%", fdi.FillPercentX, fdi.FillPercentY);
			}
            return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
