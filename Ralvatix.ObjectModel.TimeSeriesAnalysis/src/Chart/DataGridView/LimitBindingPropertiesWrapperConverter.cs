/*
 * Gives grid cells display text for limit binding properties. The wrapper carries a TypeConverter
 * attribute, so TypeDescriptor.GetConverter on a wrapper returns this converter. The converter
 * picks the text according to the binding type.
 */
using System;
using System.ComponentModel;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Model;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Resources;
using System.Globalization;
using Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend.Binding;
using LimitBindingProperties = Ralvatix.ObjectModel.HistoricalService.Primitives.PrimitiveTrend.LimitBindingProperties;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.Chart.DataGridView
{
	class LimitBindingPropertiesWrapperConverter : TypeConverter 
	{
		public override object ConvertTo(
			ITypeDescriptorContext context,
			CultureInfo culture,
			object value,
			Type destinationType)
		{
			// A null value or destination type throws before any conversion.
			Constraints.CheckNotNull(value, "value");
			Constraints.CheckNotNull(destinationType, "destinationType");

			if (destinationType == typeof(string))
			{
				LimitBindingPropertiesWrapper props = value as LimitBindingPropertiesWrapper;
				// A value that is not a wrapper is shown as the localized "none" text.
				if (props == null)
					return Strings.toStringNone;

				// Constant and Attribute use the ToString of the matching sub-binding; None and
				// unknown types give empty text.
				switch (props.Properties.BindingType)
				{
					case PenLimitBindingType.Constant:
						return props.Properties.BindingToConstant.ToString();
					case PenLimitBindingType.Attribute:
						return props.Properties.BindingToAttribute.ToString();
					case PenLimitBindingType.None:
					default:
						return string.Empty;
				}
			}

			return base.ConvertTo(context, culture, value, destinationType);
		}
	}

	[TypeConverter(typeof(LimitBindingPropertiesWrapperConverter))]
	public class LimitBindingPropertiesWrapper
	{
		private readonly LimitBindingProperties _bindingProps;

		public LimitBindingPropertiesWrapper(LimitBindingProperties bindingProps)
		{
			_bindingProps = bindingProps;
		}

		public LimitBindingProperties Properties
		{
			get { return _bindingProps; }
		}
	}

}
