/*
 * Converts DashStyle values to localized display names for a property grid and uses EnumConverter
 * for everything else. DashStyle itself is accepted as a target type, and the value is returned
 * unchanged. For strings, each named style maps to a resource string. A style without a case
 * below, and any other target type, falls through to the base EnumConverter.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using Ralvatix.GraphicEngine.Resources;

namespace Ralvatix.GraphicEngine
{
	public class DashStyleTypeConverter : EnumConverter
	{
		public DashStyleTypeConverter() : base(typeof(System.Drawing.Drawing2D.DashStyle)) {}

		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			if (destinationType == typeof(System.Drawing.Drawing2D.DashStyle))
			{
				return true;
			}
			return base.CanConvertTo (context, destinationType);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			// A null value returns null before the cast below, which cannot unbox null.
			if (value == null) 
			{
				return null;
			}
			System.Drawing.Drawing2D.DashStyle dashStyle = (System.Drawing.Drawing2D.DashStyle)value;
			if (destinationType == typeof(System.Drawing.Drawing2D.DashStyle))
			{
				return dashStyle;
			}
			if (destinationType == typeof(string)) 
			{
				// Only display text is localized here; text coming back from the grid is parsed by
				// the base EnumConverter.
				switch (dashStyle)
				{
					case System.Drawing.Drawing2D.DashStyle.Solid: return Ralvatix.GraphicEngine.Resources.Strings.DashStyle_Solid;
					case System.Drawing.Drawing2D.DashStyle.Dash: return Ralvatix.GraphicEngine.Resources.Strings.DashStyle_Dash;
					case System.Drawing.Drawing2D.DashStyle.DashDot: return Ralvatix.GraphicEngine.Resources.Strings.DashStyle_DashDot;
					case System.Drawing.Drawing2D.DashStyle.DashDotDot: return Ralvatix.GraphicEngine.Resources.Strings.DashStyle_DashDotDot;
					case System.Drawing.Drawing2D.DashStyle.Dot: return Ralvatix.GraphicEngine.Resources.Strings.DashStyle_Dot;
					case System.Drawing.Drawing2D.DashStyle.Custom: return Ralvatix.GraphicEngine.Resources.Strings.DashStyle_Custom;
				}
			}
			return base.ConvertTo (context, culture, value, destinationType);
		}
	}
}
