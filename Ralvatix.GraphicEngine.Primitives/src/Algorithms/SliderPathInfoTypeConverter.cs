using System;
using System.ComponentModel;
using System.Globalization;

namespace Ralvatix.GraphicEngine.Primitives.Algorithms
{
	/// <summary>
	/// Shows a SliderPathInfo in the property grid by the name of its path line.
	/// </summary>
	public class SliderPathInfoTypeConverter : TypeConverter
	{
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string))
			{
				SliderPathInfo info = value as SliderPathInfo;
				return info != null ? info.PrimitiveName : String.Empty;
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
