/*
 * Maps each TrendTimeFormat choice to a .NET custom date and time format string, suitable for
 * DateTime.ToString. Default is a shared instance, so callers need not construct one.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend
{
    public class TrendTimeFormatConverter : TypeConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            // Reporting string as a supported target lets TypeDescriptor consumers, such as a
            // property grid, ask for these format strings.
            if (destinationType == typeof(string))
                return true;
            return base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (value == null)
                throw new ArgumentNullException("value");

            if (destinationType == typeof(string))
            {
                // The unboxing cast runs only for a string destination, and it throws
                // InvalidCastException when value is not a boxed TrendTimeFormat.
                switch ((TrendTimeFormat)value)
                {
                    // The patterns follow .NET custom format rules: HH is the 24-hour clock and
                    // fff is milliseconds. A time of 14:05:09.250 formats as 14:05:09.250 with
                    // this pattern and as 14:05 with the ShortTime pattern HH:mm.
                    case TrendTimeFormat.LongTimeWithMsek: return "HH:mm:ss.fff";
                    case TrendTimeFormat.ExtendedLongDateTime: return "HH:mm:ss.fff dd MMMM yyyy";
                    case TrendTimeFormat.ExtendedRULongDateTime: return "dd.MM.yyyy HH:mm:ss.fff";
                    case TrendTimeFormat.LongDateTime: return "HH:mm:ss dd MMMM yyyy";
                    // MMMM is the culture's full month name, and / is replaced by the culture's
                    // date separator when formatting, so these patterns print differently per
                    // culture.
                    case TrendTimeFormat.ShortDateTime: return "HH:mm:ss dd/MM/yy";
                    case TrendTimeFormat.LongDate: return "dd MMMM yyyy";
                    case TrendTimeFormat.MediumDate: return "dd/MM/yyyy";
                    case TrendTimeFormat.ShortDate: return "dd/MM/yy";
                    case TrendTimeFormat.Day: return "dd";
                    case TrendTimeFormat.ShortMonth: return "MM";
                    case TrendTimeFormat.ShortYear: return "yy";
                    case TrendTimeFormat.DayMonth: return "dd/MM";
                    case TrendTimeFormat.LongMonth: return "MMMM";
                    case TrendTimeFormat.LongYear: return "yyyy";
                    case TrendTimeFormat.Hour: return "HH";
                    case TrendTimeFormat.Minute: return "mm";
                    case TrendTimeFormat.Second: return "ss";
                    case TrendTimeFormat.ShortTime: return "HH:mm";
                    case TrendTimeFormat.LongTime: return "HH:mm:ss";
                    case TrendTimeFormat.MinuteSecond: return "mm:ss";
                    // A value with no case here leaves the switch and reaches base.ConvertTo.
                    case TrendTimeFormat.Empty: return string.Empty;
                }
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        public static readonly TrendTimeFormatConverter Default = new TrendTimeFormatConverter();
    }
}
