/*
 * Shows a pen collection in the property grid as a localized count text, for example the resource
 * text with 3 filled in for three pens. Any other target type, or a value that is not an
 * ICollection, falls back to CollectionConverter.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;

namespace Ralvatix.ObjectModel.HistoricalService.Primitives.PrimitiveTrend.Design
{
	/// <summary>
	/// Показывает в сетке свойств число перьев тренда.
	/// </summary>
	internal class TrendPensConverter : CollectionConverter
	{
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			ICollection pens = value as ICollection;
			if (destinationType == typeof(string) && pens != null)
			{
				return string.Format(culture, Resources.Strings.TrendPensConverter_Count, pens.Count);
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
