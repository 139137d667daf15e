/*
 * Defines one value struct per database value type: string, double, int, long, decimal, bool and
 * DateTime. Each struct pairs a value with a timestamp and an integer quality. The PgName
 * attributes map the Value, Timestamp and Quality properties onto the composite fields value, ts
 * and quality for Npgsql, so those names must match the database's composite types. Each struct
 * renders its parts as strings through IPostgreSQLValue, printing timestamps both as stored and as
 * converted to local time.
 */
using System;

using Ralvatix.Tools.Utilities;

namespace Ralvatix.Tools.HistoryDataStorage.TrendStorage.DataBaseStorage
{
    /*ValType struct property name must be same as a PostgreSQL domain property name*/

    public struct ValString : IPostgreSQLValue
    {
        public ValString(string value, DateTime timestamp, int quality)
        {
            Value = value;
            Timestamp = timestamp;
            Quality = quality;
        }

        /// <summary>
        /// Maps to the composite field quality; ts and value are mapped the same way below.
        /// </summary>
        [NpgsqlTypes.PgName("quality")]
        public int Quality { get; set; }

        [NpgsqlTypes.PgName("ts")]
        public DateTime Timestamp { get; set; }

        [NpgsqlTypes.PgName("value")]
        public string Value { get; set; }

        /// <summary>
        /// A null Value prints as an empty string.
        /// </summary>
        public string ToStringValue() {
            return Value ?? string.Empty;
        }

        /// <summary>
        /// Prints day.month.year with milliseconds, first as stored and then after ToLocalTime.
        /// ToLocalTime treats an Unspecified Kind as UTC and leaves a Local Kind unchanged, so the
        /// two parts match for Local values.
        /// </summary>
        public string ToStringTimeStamp() {
            return Timestamp.ToString("dd.MM.yyyy HH:mm:ss.fff") 
                + " LocalTime:" + Timestamp.ToLocalTime().ToString("dd.MM.yyyy HH:mm:ss.fff");
        }

        public string ToStringQuality() {
            return Quality.ToString();
        }
    }

    /// <summary>
    /// Double-valued point, with the same field mapping as ValString.
    /// </summary>
    public struct ValFloat : IPostgreSQLValue
    {
        public ValFloat(double value, DateTime timestamp, int quality)
        {
            Value = value;
            Timestamp = timestamp;
            Quality = quality;
        }

        [NpgsqlTypes.PgName("quality")]
        public int Quality { get; set; }

        [NpgsqlTypes.PgName("ts")]
        public DateTime Timestamp { get; set; }

        [NpgsqlTypes.PgName("value")]
        public double Value { get; set; }

        /// <summary>
        /// Formats with the current culture, so 1.5 prints as 1,5 under a culture whose decimal
        /// separator is a comma.
        /// </summary>
        public string ToStringValue() {
            return Value.ToString();
        }

        public string ToStringTimeStamp() {
            return Timestamp.ToString("dd.MM.yyyy HH:mm:ss.fff") 
                + " LocalTime:" + Timestamp.ToLocalTime().ToString("dd.MM.yyyy HH:mm:ss.fff");
        }

        public string ToStringQuality() {
            return Quality.ToString();
        }
    }

    /// <summary>
    /// Integer-valued point, with the same field mapping.
    /// </summary>
    public struct ValInt : IPostgreSQLValue
    {
        public ValInt(int value, DateTime timestamp, int quality)
        {
            Value = value;
            Timestamp = timestamp;
            Quality = quality;
        }

        [NpgsqlTypes.PgName("quality")]
        public int Quality { get; set; }

        [NpgsqlTypes.PgName("ts")]
        public DateTime Timestamp { get; set; }

        [NpgsqlTypes.PgName("value")]
        public int Value { get; set; }

        public string ToStringValue() {
            return Value.ToString();
        }

        public string ToStringTimeStamp() {
            return Timestamp.ToString("dd.MM.yyyy HH:mm:ss.fff") 
                + " LocalTime:" + Timestamp.ToLocalTime().ToString("dd.MM.yyyy HH:mm:ss.fff");
        }

        public string ToStringQuality() {
            return Quality.ToString();
        }
    }

    /// <summary>
    /// Point holding a 64-bit value in the value field.
    /// </summary>
    public struct ValBigInt : IPostgreSQLValue
    {
        public ValBigInt(long value, DateTime timestamp, int quality)
        {
            Value = value;
            Timestamp = timestamp;
            Quality = quality;
        }

        [NpgsqlTypes.PgName("quality")]
        public int Quality { get; set; }

        [NpgsqlTypes.PgName("ts")]
        public DateTime Timestamp { get; set; }

        [NpgsqlTypes.PgName("value")]
        public long Value { get; set; }

        public string ToStringValue() {
            return Value.ToString();
        }

        public string ToStringTimeStamp() {
            return Timestamp.ToString("dd.MM.yyyy HH:mm:ss.fff") 
                + " LocalTime:" + Timestamp.ToLocalTime().ToString("dd.MM.yyyy HH:mm:ss.fff");
        }

        public string ToStringQuality() {
            return Quality.ToString();
        }
    }

    /// <summary>
    /// Decimal-valued point. Its ToStringValue also follows the current culture's decimal
    /// separator.
    /// </summary>
    public struct ValDecimal : IPostgreSQLValue
    {
        public ValDecimal(decimal value, DateTime timestamp, int quality)
        {
            Value = value;
            Timestamp = timestamp;
            Quality = quality;
        }

        [NpgsqlTypes.PgName("quality")]
        public int Quality { get; set; }

        [NpgsqlTypes.PgName("ts")]
        public DateTime Timestamp { get; set; }

        [NpgsqlTypes.PgName("value")]
        public decimal Value { get; set; }

        public string ToStringValue() {
            return Value.ToString();
        }

        public string ToStringTimeStamp() {
            return Timestamp.ToString("dd.MM.yyyy HH:mm:ss.fff") 
                + " LocalTime:" + Timestamp.ToLocalTime().ToString("dd.MM.yyyy HH:mm:ss.fff");
        }

        public string ToStringQuality() {
            return Quality.ToString();
        }
    }

    /// <summary>
    /// Boolean-valued point. ToStringValue gives "True" or "False".
    /// </summary>
    public struct ValBoolean : IPostgreSQLValue
    {
        public ValBoolean(bool value, DateTime timestamp, int quality)
        {
            Value = value;
            Timestamp = timestamp;
            Quality = quality;
        }

        [NpgsqlTypes.PgName("quality")]
        public int Quality { get; set; }

        [NpgsqlTypes.PgName("ts")]
        public DateTime Timestamp { get; set; }

        [NpgsqlTypes.PgName("value")]
        public bool Value { get; set; }

        public string ToStringValue() {
            return Value.ToString();
        }

        public string ToStringTimeStamp() {
            return Timestamp.ToString("dd.MM.yyyy HH:mm:ss.fff") 
                + " LocalTime:" + Timestamp.ToLocalTime().ToString("dd.MM.yyyy HH:mm:ss.fff");
        }

        public string ToStringQuality() {
            return Quality.ToString();
        }
    }

    /// <summary>
    /// Point whose value is itself a DateTime, distinct from its ts timestamp.
    /// </summary>
    public struct ValDateTime : IPostgreSQLValue
    {
        public ValDateTime(DateTime value, DateTime timestamp, int quality)
        {
            Value = value;
            Timestamp = timestamp;
            Quality = quality;
        }

        [NpgsqlTypes.PgName("quality")]
        public int Quality { get; set; }

        [NpgsqlTypes.PgName("ts")]
        public DateTime Timestamp { get; set; }

        [NpgsqlTypes.PgName("value")]
        public DateTime Value { get; set; }

        /// <summary>
        /// Unlike the other structs, the value is prefixed with "Value:" and shown both as stored
        /// and in local time, in the same format as the timestamp.
        /// </summary>
        public string ToStringValue() {
            return "Value:" 
                + Value.ToString("dd.MM.yyyy HH:mm:ss.fff") 
                + " LocalTime:" + Value.ToLocalTime().ToString("dd.MM.yyyy HH:mm:ss.fff");
        }

        public string ToStringTimeStamp() {
            return Timestamp.ToString("dd.MM.yyyy HH:mm:ss.fff") 
                + " LocalTime:" + Timestamp.ToLocalTime().ToString("dd.MM.yyyy HH:mm:ss.fff");
        }

        public string ToStringQuality() {
            return Quality.ToString();
        }
    }
}
