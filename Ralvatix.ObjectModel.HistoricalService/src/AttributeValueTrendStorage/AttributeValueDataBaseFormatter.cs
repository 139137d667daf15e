/*
 * Moves TrendValue<TValue> points to and from the separate value, quality and timestamp fields of
 * a database trend store, with one subclass per supported value type. Convert splits a point into
 * its three parts for writing, and ConvertToValue rebuilds a point from what was read, passing the
 * timestamp on as ticks. The base class supplies the Encoding property, so every subclass reports
 * the same string encoding. On the read side, some subclasses use System.Convert calls, which
 * accept any convertible boxed number. Others use direct casts, which need the exact boxed type.
 */
using System.Text;
using Ralvatix.Tools.HistoryDataStorage.TrendStorage.DataBaseStorage;
using System;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.HistoricalService.AttributeValueTrendStorage
{
    internal abstract class AttributeValueDataBaseFormatter<TValue> : IDataBaseTrendValueFormatter<TrendValue<TValue>>
    {
        /// <summary>
        /// UTF-16 little-endian without a byte order mark; being static readonly, one instance is
        /// shared by all formatters and returned by the Encoding property.
        /// </summary>
        public static readonly Encoding StringEncoding = new UnicodeEncoding(false, false);

        #region IDataBaseTrendValueFormatter<TrendValue<TValue>> Members

        /// <summary>
        /// Splits a point into the fields written to the database; each implementation reads
        /// Quality, TimeStamp and Value straight from the point.
        /// </summary>
        public abstract void Convert(TrendValue<TValue> point, out object value, out int quality, out DateTime timestamp);
        /// <summary>
        /// Rebuilds a point from database fields; only timestamp.Ticks reaches the point, so the
        /// DateTime's Kind is not carried over.
        /// </summary>
        public abstract void ConvertToValue(object value, int quality, DateTime timestamp, out TrendValue<TValue> point);

        public Encoding Encoding
        {
            get { return StringEncoding; }
        }

        #endregion
    }

    internal sealed class TrendValueDataBaseDoubleFormatter : AttributeValueDataBaseFormatter<double>
    {
        public override void Convert(TrendValue<double> point, out object value, out int quality, out DateTime timestamp)
        {
            // The point goes through Constraints.CheckNotNull before any of its properties is
            // read.
            Constraints.CheckNotNull(point, "point");
            quality = point.Quality;
            timestamp = point.TimeStamp;
            // The double is boxed into the object out parameter; the database side receives it as
            // object.
            value = point.Value;
        }

        public override void ConvertToValue(object value, int quality, DateTime timestamp, out TrendValue<double> point)
        {
            // System.Convert accepts any IConvertible the database hands back, so a boxed int 5 or
            // float 5f both become 5.0; a null reference gives 0.0, while DBNull throws
            // InvalidCastException.
            double doubleValue = System.Convert.ToDouble(value);
            TrendValue<double> trendValue = new TrendValue<double>(timestamp.Ticks, quality, doubleValue);
            point = trendValue;
        }
    }

    internal sealed class TrendValueDataBaseDateTimeFormatter : AttributeValueDataBaseFormatter<DateTime>
    {
        public override void Convert(TrendValue<DateTime> point, out object value, out int quality, out DateTime timestamp)
        {
            Constraints.CheckNotNull(point, "point");
            quality = point.Quality;
            timestamp = point.TimeStamp;
            value = point.Value;
        }

        public override void ConvertToValue(object value, int quality, DateTime timestamp, out TrendValue<DateTime> point)
        {
            // Unboxing cast: the object must already be a boxed DateTime; a null or a string
            // holding a date throws instead of converting.
            TrendValue<DateTime> trendValue = new TrendValue<DateTime>(timestamp.Ticks, quality, (DateTime)value);
            point = trendValue;
        }
    }

    internal sealed class TrendValueDataBaseStringFormatter : AttributeValueDataBaseFormatter<string>
    {
        public override void Convert(TrendValue<string> point, out object value, out int quality, out DateTime timestamp)
        {
            Constraints.CheckNotNull(point, "point");
            quality = point.Quality;
            timestamp = point.TimeStamp;
            value = point.Value;
        }

        public override void ConvertToValue(object value, int quality, DateTime timestamp, out TrendValue<string> point)
        {
            // A plain reference cast, so a null from the database yields a point with a null
            // Value, and any non-string object throws InvalidCastException.
            var trendValue = new TrendValue<string>(timestamp.Ticks, quality, (string)value);
            point = trendValue;
        }
    }

    internal sealed class TrendValueDataBaseBoolFormatter : AttributeValueDataBaseFormatter<bool>
    {
        public override void Convert(TrendValue<bool> point, out object value, out int quality, out DateTime timestamp)
        {
            Constraints.CheckNotNull(point, "point");
            quality = point.Quality;
            timestamp = point.TimeStamp;
            value = point.Value;
        }

        public override void ConvertToValue(object value, int quality, DateTime timestamp, out TrendValue<bool> point)
        {
            // Unboxing requires a boxed bool; a numeric 0 or 1 from the database throws
            // InvalidCastException instead of converting.
            TrendValue<bool> trendValue = new TrendValue<bool>(timestamp.Ticks, quality, (bool)value);
            point = trendValue;
        }
    }

    internal sealed class TrendValueDataBaseDecimalFormatter : AttributeValueDataBaseFormatter<decimal>
    {
        public override void Convert(TrendValue<decimal> point, out object value, out int quality, out DateTime timestamp)
        {
            Constraints.CheckNotNull(point, "point");
            quality = point.Quality;
            timestamp = point.TimeStamp;
            value = point.Value;
        }

        public override void ConvertToValue(object value, int quality, DateTime timestamp, out TrendValue<decimal> point)
        {
            // Any convertible number is converted to decimal, so a boxed int 3 becomes 3m and a
            // boxed double 1.5 becomes 1.5m.
            decimal decimalValue = System.Convert.ToDecimal(value);
            TrendValue<decimal> trendValue = new TrendValue<decimal>(timestamp.Ticks, quality, decimalValue);
            point = trendValue;
        }
    }

    internal class TrendValueDataBaseSingleFormatter : AttributeValueDataBaseFormatter<float>
    {
        public override void Convert(TrendValue<float> point, out object value, out int quality, out DateTime timestamp)
        {
            Constraints.CheckNotNull(point, "point");
            quality = point.Quality;
            timestamp = point.TimeStamp;
            value = point.Value;
        }

        public override void ConvertToValue(object value, int quality, DateTime timestamp, out TrendValue<float> point)
        {
            // Converting from a boxed double can round to the nearest float, so digits beyond
            // single precision are lost.
            float floatValue = System.Convert.ToSingle(value);
            TrendValue<float> trendValue = new TrendValue<float>(timestamp.Ticks, quality, floatValue);
            point = trendValue;
        }
    }

    internal sealed class TrendValueDataBaseLongFormatter : AttributeValueDataBaseFormatter<long>
    {
        public override void Convert(TrendValue<long> point, out object value, out int quality, out DateTime timestamp)
        {
            Constraints.CheckNotNull(point, "point");
            quality = point.Quality;
            timestamp = point.TimeStamp;
            value = point.Value;
        }

        public override void ConvertToValue(object value, int quality, DateTime timestamp, out TrendValue<long> point)
        {
            // Convert.ToInt64 rounds a fractional value to the nearest even integer, so 2.5
            // becomes 2 and 3.5 becomes 4.
            long longValue = System.Convert.ToInt64(value);
            TrendValue<long> longTrendValue = new TrendValue<long>(timestamp.Ticks, quality, longValue);
            point = longTrendValue;
        }
    }

    internal sealed class TrendValueDataBaseIntFormatter : AttributeValueDataBaseFormatter<int>
    {
        public override void Convert(TrendValue<int> point, out object value, out int quality, out DateTime timestamp)
        {
            Constraints.CheckNotNull(point, "point");
            quality = point.Quality;
            timestamp = point.TimeStamp;
            value = point.Value;
        }

        public override void ConvertToValue(object value, int quality, DateTime timestamp, out TrendValue<int> point)
        {
            // Unlike the long, short and byte formatters this is an unboxing cast, so only a boxed
            // int works; a boxed long 7L throws InvalidCastException.
            var trendValue = new TrendValue<int>(timestamp.Ticks, quality, (int)value);
            point = trendValue;
        }
    }

    internal sealed class TrendValueDataBaseShortFormatter : AttributeValueDataBaseFormatter<short>
    {
        public override void Convert(TrendValue<short> point, out object value, out int quality, out DateTime timestamp)
        {
            Constraints.CheckNotNull(point, "point");
            quality = point.Quality;
            timestamp = point.TimeStamp;
            value = point.Value;
        }

        public override void ConvertToValue(object value, int quality, DateTime timestamp, out TrendValue<short> point)
        {
            // Input outside the Int16 range of -32768 to 32767 throws OverflowException; for
            // example, 40000 does not fit.
            short shortValue = System.Convert.ToInt16(value);
            TrendValue<short> shortTrendValue = new TrendValue<short>(timestamp.Ticks, quality, shortValue);
            point = shortTrendValue;
        }
    }

    internal sealed class TrendValueDataBaseByteFormatter : AttributeValueDataBaseFormatter<byte>
    {
        public override void Convert(TrendValue<byte> point, out object value, out int quality, out DateTime timestamp)
        {
            Constraints.CheckNotNull(point, "point");
            quality = point.Quality;
            timestamp = point.TimeStamp;
            value = point.Value;
        }

        public override void ConvertToValue(object value, int quality, DateTime timestamp, out TrendValue<byte> point)
        {
            // Values outside 0 to 255, such as 256 or -1, throw OverflowException.
            var byteValue = System.Convert.ToByte(value);
            var byteTrendValue = new TrendValue<byte>(timestamp.Ticks, quality, byteValue);
            point = byteTrendValue;
        }
    }

    internal sealed class TrendValueDataBaseObjectFormatter : AttributeValueDataBaseFormatter<object>
    {
        public override void Convert(TrendValue<object> point, out object value, out int quality, out DateTime timestamp)
        {
            Constraints.CheckNotNull(point, "point");
            quality = point.Quality;
            timestamp = point.TimeStamp;
            value = point.Value;
        }

        public override void ConvertToValue(object value, int quality, DateTime timestamp, out TrendValue<object> point)
        {
            // The object is passed into the point unchanged, with no conversion.
            var objectTrendValue = new TrendValue<object>(timestamp.Ticks, quality, value);
            point = objectTrendValue;
        }
    }
}
