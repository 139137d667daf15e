// Part of the SQL Server stand-in (see TdsServer.cs): TDS values both ways, RPC parameters in and result sets
// (COLMETADATA, ROW) and output parameters out, for the types SqlClient uses.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using Npgsql;
using NpgsqlTypes;

namespace SqlServer
{
    internal static class TdsValues
    {
        private const string VariantSeparator = ":";

        public static NpgsqlDbType TypeOfName(string tsqlType)
        {
            switch (tsqlType.ToLowerInvariant())
            {
                case "int": return NpgsqlDbType.Integer;
                case "bigint": return NpgsqlDbType.Bigint;
                case "smallint":
                case "tinyint": return NpgsqlDbType.Integer;
                case "bit": return NpgsqlDbType.Smallint;
                case "float": return NpgsqlDbType.Double;
                case "real": return NpgsqlDbType.Real;
                case "decimal":
                case "numeric":
                case "money": return NpgsqlDbType.Numeric;
                case "datetime":
                case "datetime2":
                case "smalldatetime":
                case "date": return NpgsqlDbType.Timestamp;
                case "uniqueidentifier": return NpgsqlDbType.Uuid;
                case "varbinary":
                case "image": return NpgsqlDbType.Bytea;
                default: return NpgsqlDbType.Unknown;
            }
        }

        public static object Coerce(object value, NpgsqlDbType type)
        {
            if (value == null || value is DBNull)
                return DBNull.Value;
            switch (type)
            {
                case NpgsqlDbType.Integer: return Convert.ToInt32(value);
                case NpgsqlDbType.Bigint: return Convert.ToInt64(value);
                case NpgsqlDbType.Smallint: return Convert.ToInt16(value);
                case NpgsqlDbType.Double: return Convert.ToDouble(value);
                case NpgsqlDbType.Numeric: return Convert.ToDecimal(value);
                case NpgsqlDbType.Timestamp: return Convert.ToDateTime(value);
                case NpgsqlDbType.Unknown: return value is string ? value : Convert.ToString(value, CultureInfo.InvariantCulture);
                default: return value;
            }
        }

        private static TSqlVariable Make(object value, NpgsqlDbType type, byte tdsType)
        {
            return new TSqlVariable { Value = value ?? DBNull.Value, Type = type, TdsType = tdsType };
        }

        // ---------------------------------------------------------------- parameters in

        public static TSqlVariable ReadParameter(TdsReader reader)
        {
            byte type = reader.Byte();
            switch (type)
            {
                case 0x26: case 0x68: case 0x6D: case 0x6E: case 0x6F: case 0x24:
                    {
                        reader.Byte();
                        int length = reader.Byte();
                        return length == 0 ? Make(null, NpgsqlType(type, 0), type) : Fixed(type, reader.Bytes(length));
                    }
                case 0x30: return Fixed(0x26, reader.Bytes(1));
                case 0x34: return Fixed(0x26, reader.Bytes(2));
                case 0x38: return Fixed(0x26, reader.Bytes(4));
                case 0x7F: return Fixed(0x26, reader.Bytes(8));
                case 0x32: return Fixed(0x68, reader.Bytes(1));
                case 0x3E: return Fixed(0x6D, reader.Bytes(8));
                case 0x3B: return Fixed(0x6D, reader.Bytes(4));
                case 0x3D: return Fixed(0x6F, reader.Bytes(8));
                case 0x6A: case 0x6C:
                    {
                        reader.Byte();
                        reader.Byte();
                        int scale = reader.Byte();
                        int length = reader.Byte();
                        return Make(length == 0 ? null : (object)Decimal(reader.Bytes(length), scale), NpgsqlDbType.Numeric, type);
                    }
                case 0x28:
                    {
                        int length = reader.Byte();
                        return Make(length == 0 ? null : (object)Date(reader.Bytes(3), 0), NpgsqlDbType.Timestamp, type);
                    }
                case 0x29: case 0x2A: case 0x2B:
                    {
                        int scale = reader.Byte();
                        int length = reader.Byte();
                        if (length == 0)
                            return Make(null, NpgsqlDbType.Timestamp, type);
                        byte[] data = reader.Bytes(length);
                        int timeLength = type == 0x29 ? length : length - (type == 0x2B ? 5 : 3);
                        long ticks = Time(data, 0, timeLength, scale);
                        if (type == 0x29)
                            return Make(new TimeSpan(ticks), NpgsqlDbType.Time, type);
                        DateTime value = Date(data, timeLength).AddTicks(ticks);
                        return Make(value, NpgsqlDbType.Timestamp, type);
                    }
                case 0xE7: case 0xEF: case 0xA7: case 0xAF: case 0xA5: case 0xAD:
                    {
                        int maxLength = reader.UShort();
                        bool text = type != 0xA5 && type != 0xAD;
                        if (text)
                            reader.Bytes(5);
                        byte[] data;
                        if (maxLength == 0xFFFF)
                            data = reader.Plp();
                        else
                        {
                            int length = reader.UShort();
                            data = length == 0xFFFF ? null : reader.Bytes(length);
                        }
                        if (!text)
                            return Make(data, NpgsqlDbType.Bytea, type);
                        bool unicode = type == 0xE7 || type == 0xEF;
                        return Make(data == null ? null : (unicode ? Encoding.Unicode : Encoding.UTF8).GetString(data), NpgsqlDbType.Unknown, type);
                    }
                case 0x63: case 0x23: case 0x22:
                    {
                        reader.Int();
                        if (type != 0x22)
                            reader.Bytes(5);
                        int length = reader.Int();
                        byte[] data = length == -1 ? null : reader.Bytes(length);
                        if (type == 0x22)
                            return Make(data, NpgsqlDbType.Bytea, type);
                        return Make(data == null ? null : (type == 0x63 ? Encoding.Unicode : Encoding.UTF8).GetString(data), NpgsqlDbType.Unknown, type);
                    }
                case 0x62:
                    {
                        reader.Int();
                        int length = reader.Int();
                        if (length == 0)
                            return Make(null, NpgsqlDbType.Unknown, type);
                        byte baseType = reader.Byte();
                        int properties = reader.Byte();
                        byte[] props = reader.Bytes(properties);
                        byte[] data = reader.Bytes(length - 2 - properties);
                        object value = VariantValue(baseType, props, data);
                        return Make(VariantText(value), NpgsqlDbType.Unknown, type);
                    }
                default:
                    throw new TSqlException(8016, "Unsupported TDS parameter type 0x" + type.ToString("X2"));
            }
        }

        private static NpgsqlDbType NpgsqlType(byte type, int length)
        {
            switch (type)
            {
                case 0x26: return length == 8 ? NpgsqlDbType.Bigint : length == 2 || length == 1 ? NpgsqlDbType.Smallint : NpgsqlDbType.Integer;
                case 0x68: return NpgsqlDbType.Smallint;
                case 0x6D: return length == 4 ? NpgsqlDbType.Real : NpgsqlDbType.Double;
                case 0x6E: return NpgsqlDbType.Numeric;
                case 0x6F: return NpgsqlDbType.Timestamp;
                case 0x24: return NpgsqlDbType.Uuid;
                default: return NpgsqlDbType.Unknown;
            }
        }

        private static TSqlVariable Fixed(byte type, byte[] data)
        {
            return Make(FixedValue(type, data), NpgsqlType(type, data.Length), type);
        }

        private static object FixedValue(byte type, byte[] data)
        {
            switch (type)
            {
                case 0x26:
                    switch (data.Length)
                    {
                        case 1: return (short)data[0];
                        case 2: return BitConverter.ToInt16(data, 0);
                        case 4: return BitConverter.ToInt32(data, 0);
                        default: return BitConverter.ToInt64(data, 0);
                    }
                case 0x68: return (short)(data[0] != 0 ? 1 : 0);
                case 0x6D: return data.Length == 4 ? (object)BitConverter.ToSingle(data, 0) : BitConverter.ToDouble(data, 0);
                case 0x6E:
                    long money = data.Length == 4 ? BitConverter.ToInt32(data, 0) : ((long)BitConverter.ToInt32(data, 0) << 32) | BitConverter.ToUInt32(data, 4);
                    return money / 10000m;
                case 0x6F:
                    if (data.Length == 4)
                        return new DateTime(1900, 1, 1).AddDays(BitConverter.ToUInt16(data, 0)).AddMinutes(BitConverter.ToUInt16(data, 2));
                    return new DateTime(1900, 1, 1).AddDays(BitConverter.ToInt32(data, 0))
                                                   .AddTicks((long)Math.Round(BitConverter.ToUInt32(data, 4) * (TimeSpan.TicksPerSecond / 300.0)));
                case 0x24: return new Guid(data);
                default: throw new TSqlException(8016, "Unsupported TDS type 0x" + type.ToString("X2"));
            }
        }

        private static decimal Decimal(byte[] data, int scale)
        {
            var magnitude = new int[4];
            for (int i = 1; i < data.Length; i++)
                magnitude[(i - 1) / 4] |= data[i] << (8 * ((i - 1) % 4));
            return new decimal(magnitude[0], magnitude[1], magnitude[2], data[0] == 0, (byte)scale);
        }

        private static DateTime Date(byte[] data, int offset)
        {
            int days = data[offset] | (data[offset + 1] << 8) | (data[offset + 2] << 16);
            return new DateTime(1, 1, 1).AddDays(days);
        }

        private static long Time(byte[] data, int offset, int length, int scale)
        {
            long value = 0;
            for (int i = length - 1; i >= 0; i--)
                value = (value << 8) | data[offset + i];
            for (int i = scale; i < 7; i++)
                value *= 10;
            return value;
        }

        private static object VariantValue(byte baseType, byte[] props, byte[] data)
        {
            switch (baseType)
            {
                case 0x30: return (short)data[0];
                case 0x34: return BitConverter.ToInt16(data, 0);
                case 0x38: return BitConverter.ToInt32(data, 0);
                case 0x7F: return BitConverter.ToInt64(data, 0);
                case 0x32: return data[0] != 0;
                case 0x3E: return BitConverter.ToDouble(data, 0);
                case 0x3B: return BitConverter.ToSingle(data, 0);
                case 0x3D: return FixedValue(0x6F, data);
                case 0x3A: return FixedValue(0x6F, data);
                case 0x24: return new Guid(data);
                case 0x3C: case 0x7A: return FixedValue(0x6E, data);
                case 0x6A: case 0x6C: return Decimal(data, props[1]);
                case 0x28: return Date(data, 0);
                case 0x2A: return Date(data, data.Length - 3).AddTicks(Time(data, 0, data.Length - 3, props[0]));
                case 0xE7: case 0xEF: return Encoding.Unicode.GetString(data);
                case 0xA7: case 0xAF: return Encoding.UTF8.GetString(data);
                case 0xA5: case 0xAD: return data;
                default: throw new TSqlException(8016, "Unsupported sql_variant base type 0x" + baseType.ToString("X2"));
            }
        }

        /// <summary>A sql_variant value as stored in PostgreSQL (a varchar column): its base type, ':', its invariant text.</summary>
        private static string VariantText(object value)
        {
            // Every date and time base type ends up here as DateTime and is stored as "datetime",
            // so it comes back as datetime2. Likewise money becomes decimal and varchar becomes
            // nvarchar, whereas SQL Server keeps a sql_variant's original base type.
            string kind;
            string text;
            if (value is DateTime)
            {
                kind = "datetime";
                text = ((DateTime)value).ToString("o", CultureInfo.InvariantCulture);
            }
            else if (value is byte[])
            {
                kind = "varbinary";
                text = Convert.ToBase64String((byte[])value);
            }
            else
            {
                kind = value is string ? "nvarchar" : value is int ? "int" : value is long ? "bigint" : value is short ? "smallint"
                       : value is bool ? "bit" : value is double ? "float" : value is float ? "real" : value is decimal ? "decimal"
                       : value is Guid ? "uniqueidentifier" : "nvarchar";
                text = Convert.ToString(value, CultureInfo.InvariantCulture);
            }
            return kind + VariantSeparator + text;
        }

        private static object VariantFromText(string stored)
        {
            int colon = stored.IndexOf(VariantSeparator, StringComparison.Ordinal);
            string kind = colon < 0 ? "nvarchar" : stored.Substring(0, colon);
            string text = colon < 0 ? stored : stored.Substring(colon + 1);
            CultureInfo c = CultureInfo.InvariantCulture;
            switch (kind)
            {
                case "int": return int.Parse(text, c);
                case "bigint": return long.Parse(text, c);
                case "smallint": return short.Parse(text, c);
                case "bit": return bool.Parse(text);
                case "float": return double.Parse(text, c);
                case "real": return float.Parse(text, c);
                case "decimal": return decimal.Parse(text, c);
                case "uniqueidentifier": return new Guid(text);
                case "datetime": return DateTime.Parse(text, c, DateTimeStyles.RoundtripKind);
                case "varbinary": return Convert.FromBase64String(text);
                case "nvarchar": return text;
                default: return stored;
            }
        }

        // ---------------------------------------------------------------- results out

        internal enum Column { Int16, Int32, Int64, Bit, Real, Double, Text, Binary, DateTime, Guid, Variant, Decimal }

        /// <summary>A result read off PostgreSQL: its columns (TDS type, name, base table oid and column number) and rows.</summary>
        public class Result
        {
            internal Column[] Columns;
            public string[] Names;
            public uint[] TableOids;
            public short[] ColumnNumbers;
            public readonly List<object[]> Rows = new List<object[]>();
            /// <summary>Per column: base table name, base column name, key and identity flags (set for browse mode).</summary>
            public string[] BaseTables;
            public string[] BaseColumns;
            public bool[] Keys;
            public bool[] Identities;
        }

        public static Result Read(NpgsqlDataReader reader, bool metadataOnly, bool browse, Dictionary<string, string> names)
        {
            int count = reader.FieldCount;
            var result = new Result { Columns = new Column[count], Names = new string[count], TableOids = new uint[count], ColumnNumbers = new short[count] };
            var schema = browse ? reader.GetColumnSchema() : null;
            for (int i = 0; i < count; i++)
            {
                Type type = reader.GetFieldType(i);
                // A PostgreSQL smallint (CLR short) goes to the client as bit, so its nonzero
                // values read back as 1, unlike SQL Server, which returns smallint columns as
                // smallint.
                result.Columns[i] = type == typeof(short) ? Column.Bit
                             : type == typeof(int) ? Column.Int32
                             : type == typeof(long) ? Column.Int64
                             : type == typeof(bool) ? Column.Bit
                             : type == typeof(float) ? Column.Real
                             : type == typeof(double) ? Column.Double
                             : type == typeof(decimal) ? Column.Decimal
                             : type == typeof(DateTime) ? Column.DateTime
                             : type == typeof(Guid) ? Column.Guid
                             : type == typeof(byte[]) ? Column.Binary
                             : reader.GetDataTypeName(i) == "character varying" ? Column.Variant
                             : Column.Text;
                string name = reader.GetName(i);
                string spelled;
                if (name == "?column?" || name == "lastval")
                    name = "";
                else if (names.TryGetValue(name, out spelled))
                    name = spelled;
                result.Names[i] = name;
                if (schema != null)
                {
                    result.TableOids[i] = schema[i].TableOID;
                    result.ColumnNumbers[i] = schema[i].ColumnAttributeNumber ?? 0;
                }
            }
            while (!metadataOnly && reader.Read())
            {
                var row = new object[count];
                for (int i = 0; i < count; i++)
                    row[i] = reader.IsDBNull(i) ? null : reader.GetValue(i);
                result.Rows.Add(row);
            }
            return result;
        }

        /// <summary>Writes COLMETADATA, the browse-mode tokens if known, and the rows.</summary>
        public static void Write(TdsWriter output, Result result)
        {
            int count = result.Columns.Length;
            output.Byte(0x81);
            output.UShort(count);
            for (int i = 0; i < count; i++)
            {
                output.Int(0);
                output.UShort(result.Identities != null && result.Identities[i] ? 0x0019 : 0x0009);
                TypeInfo(output, result.Columns[i]);
                output.BVarChar(result.Names[i]);
            }
            if (result.BaseTables != null)
                BrowseInfo(output, result);
            foreach (object[] row in result.Rows)
            {
                output.Byte(0xD1);
                for (int i = 0; i < count; i++)
                    Value(output, result.Columns[i], row[i]);
            }
        }

        /// <summary>TABNAME and COLINFO (asked for by SET NO_BROWSETABLE ON, as SqlClient does for KeyInfo): the base
        /// table and column of each result column and its key flag, which SqlCommandBuilder needs.</summary>
        private static void BrowseInfo(TdsWriter output, Result result)
        {
            var tables = new List<string>();
            var info = new TdsWriter();
            for (int i = 0; i < result.Columns.Length; i++)
            {
                string table = result.BaseTables[i];
                int number = 0;
                if (!string.IsNullOrEmpty(table))
                {
                    if (!tables.Contains(table))
                        tables.Add(table);
                    number = tables.IndexOf(table) + 1;
                }
                string column = result.BaseColumns[i];
                bool renamed = number != 0 && !string.IsNullOrEmpty(column) && !string.Equals(column, result.Names[i], StringComparison.OrdinalIgnoreCase);
                info.Byte(i + 1);
                info.Byte(number);
                info.Byte((number == 0 ? 0x04 : 0) | (result.Keys[i] ? 0x08 : 0) | (renamed ? 0x20 : 0));
                if (renamed)
                    info.BVarChar(column);
            }
            var names = new TdsWriter();
            foreach (string table in tables)
            {
                names.Byte(1);
                names.UsVarChar(table);
            }
            output.Byte(0xA4);
            output.UShort(names.Length);
            output.Bytes(names.ToArray());
            output.Byte(0xA5);
            output.UShort(info.Length);
            output.Bytes(info.ToArray());
        }

        /// <summary>
        /// Each result column gets a fixed type whatever PostgreSQL declares: decimal(38,10),
        /// datetime2(7), nvarchar(max) or varbinary(max). Value rounds decimals to 10 places. SQL
        /// Server instead sends each column's declared type, length, precision and scale.
        /// </summary>
        private static void TypeInfo(TdsWriter output, Column column)
        {
            switch (column)
            {
                case Column.Int16: output.Byte(0x26); output.Byte(2); break;
                case Column.Int32: output.Byte(0x26); output.Byte(4); break;
                case Column.Int64: output.Byte(0x26); output.Byte(8); break;
                case Column.Bit: output.Byte(0x68); output.Byte(1); break;
                case Column.Real: output.Byte(0x6D); output.Byte(4); break;
                case Column.Double: output.Byte(0x6D); output.Byte(8); break;
                case Column.Decimal: output.Byte(0x6A); output.Byte(17); output.Byte(38); output.Byte(10); break;
                case Column.DateTime: output.Byte(0x2A); output.Byte(7); break;
                case Column.Guid: output.Byte(0x24); output.Byte(16); break;
                case Column.Binary: output.Byte(0xA5); output.UShort(0xFFFF); break;
                case Column.Variant: output.Byte(0x62); output.Int(8009); break;
                default: output.Byte(0xE7); output.UShort(0xFFFF); output.Bytes(TdsWriter.Collation); break;
            }
        }

        private static void Value(TdsWriter output, Column column, object value)
        {
            switch (column)
            {
                case Column.Text:
                    output.Plp(value == null ? null : Encoding.Unicode.GetBytes(Convert.ToString(value, CultureInfo.InvariantCulture)));
                    return;
                case Column.Binary:
                    output.Plp((byte[])value);
                    return;
                case Column.Variant:
                    Variant(output, value == null ? null : VariantFromText((string)value));
                    return;
            }
            if (value == null)
            {
                output.Byte(0);
                return;
            }
            switch (column)
            {
                case Column.Int16: output.Byte(2); output.Bytes(BitConverter.GetBytes(Convert.ToInt16(value))); break;
                case Column.Int32: output.Byte(4); output.Int(Convert.ToInt32(value)); break;
                case Column.Int64: output.Byte(8); output.Long(Convert.ToInt64(value)); break;
                case Column.Bit: output.Byte(1); output.Byte(Convert.ToInt32(value) != 0 ? 1 : 0); break;
                case Column.Real: output.Byte(4); output.Bytes(BitConverter.GetBytes(Convert.ToSingle(value))); break;
                case Column.Double: output.Byte(8); output.Bytes(BitConverter.GetBytes(Convert.ToDouble(value))); break;
                case Column.Decimal: output.Byte(17); DecimalBytes(output, Math.Round(Convert.ToDecimal(value), 10)); break;
                case Column.DateTime: output.Byte(8); DateTime2(output, (DateTime)value); break;
                case Column.Guid: output.Byte(16); output.Bytes(((Guid)value).ToByteArray()); break;
            }
        }

        private static void DecimalBytes(TdsWriter output, decimal value)
        {
            int[] bits = decimal.GetBits(decimal.Truncate(Math.Abs(value) * 10000000000m));
            output.Byte(value < 0 ? 0 : 1);
            output.Int(bits[0]);
            output.Int(bits[1]);
            output.Int(bits[2]);
            output.Int(0);
        }

        private static void DateTime2(TdsWriter output, DateTime value)
        {
            long time = value.TimeOfDay.Ticks;
            for (int i = 0; i < 5; i++)
                output.Byte((int)(time >> (8 * i)));
            int days = (int)(value.Date.Ticks / TimeSpan.TicksPerDay);
            output.Byte(days);
            output.Byte(days >> 8);
            output.Byte(days >> 16);
        }

        private static void Variant(TdsWriter output, object value)
        {
            if (value == null)
            {
                output.Int(0);
                return;
            }
            var body = new TdsWriter();
            if (value is string)
            {
                byte[] text = Encoding.Unicode.GetBytes((string)value);
                body.Byte(0xE7); body.Byte(7); body.UShort(8000); body.Bytes(TdsWriter.Collation); body.Bytes(text);
            }
            else if (value is int) { body.Byte(0x38); body.Byte(0); body.Int((int)value); }
            else if (value is long) { body.Byte(0x7F); body.Byte(0); body.Long((long)value); }
            else if (value is short) { body.Byte(0x34); body.Byte(0); body.Bytes(BitConverter.GetBytes((short)value)); }
            else if (value is bool) { body.Byte(0x32); body.Byte(0); body.Byte((bool)value ? 1 : 0); }
            else if (value is double) { body.Byte(0x3E); body.Byte(0); body.Bytes(BitConverter.GetBytes((double)value)); }
            else if (value is float) { body.Byte(0x3B); body.Byte(0); body.Bytes(BitConverter.GetBytes((float)value)); }
            else if (value is DateTime) { body.Byte(0x2A); body.Byte(1); body.Byte(7); DateTime2(body, (DateTime)value); }
            else if (value is Guid) { body.Byte(0x24); body.Byte(0); body.Bytes(((Guid)value).ToByteArray()); }
            else if (value is decimal) { body.Byte(0x6A); body.Byte(2); body.Byte(38); body.Byte(10); DecimalBytes(body, (decimal)value); }
            else if (value is byte[]) { body.Byte(0xA5); body.Byte(2); body.UShort(8000); body.Bytes((byte[])value); }
            output.Int(body.Length);
            output.Bytes(body.ToArray());
        }

        /// <summary>RETURNVALUE of an output parameter, in the type the client sent it with.</summary>
        public static void WriteReturnValue(TdsWriter output, int ordinal, string name, byte tdsType, object value)
        {
            if (value is DBNull)
                value = null;
            output.Byte(0xAC);
            output.UShort(ordinal);
            output.BVarChar(name);
            output.Byte(0x01);
            output.Int(0);
            output.UShort(0x0009);
            Column column;
            switch (tdsType)
            {
                // An output parameter does not always come back in the type it was sent with. A
                // real comes back as an 8-byte float, datetime, smalldatetime and date come back
                // as datetime2, and money, time and every other unlisted type come back as
                // nvarchar(max) text, whereas SQL Server returns each output parameter in its
                // declared type.
                case 0x26: column = value is long ? Column.Int64 : value is short ? Column.Int16 : Column.Int32; break;
                case 0x68: column = Column.Bit; break;
                case 0x6D: column = Column.Double; break;
                case 0x6F: case 0x2A: case 0x28: column = Column.DateTime; break;
                case 0x24: column = Column.Guid; break;
                case 0x6A: case 0x6C: column = Column.Decimal; break;
                case 0xA5: case 0xAD: column = Column.Binary; break;
                default: column = Column.Text; break;
            }
            TypeInfo(output, column);
            Value(output, column, value);
        }
    }
}
