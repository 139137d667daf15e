/*
 * Shows every value, whatever its type or the requested destination type, as the fixed
 * Strings.Property_Pen_Data label.
 */
using Ralvatix.ObjectModel.HistoricalService.Resources;
using System;
using System.ComponentModel;
using System.Globalization;

namespace Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend.TrendData
{
    internal class DataPropertyConverter : TypeConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            return Strings.Property_Pen_Data;
        }
    }
}
