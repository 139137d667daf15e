/*
 * Encodes and decodes trend points as fixed-size binary records, each holding the attribute value
 * followed by its 8-byte change timestamp, so record size depends only on the attribute type. The
 * constructor checks the type once and fixes the record size. Read and Write then handle one
 * record each. String values go through helpers that pad each string to a fixed slot, so records
 * stay aligned. Instance fields are set only in the constructor.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.HistoricalService.Resources;

namespace Ralvatix.ObjectModel.HistoricalService.TrendIO
{
    /// <summary>
    /// Реализует функции упаковки-распаковки атрибутов-трендов в бинарный поток.
    /// </summary>
    /// <threadsafety static="true" instance="true"/>
    internal sealed class BinaryTrendFormatter : ITrendFormatter
    {
        /// <summary>
        /// Little-endian UTF-16 that emits no byte order mark.
        /// </summary>
        public static readonly Encoding Encoding = new UnicodeEncoding(false, false);

        /// <summary>
        /// String values are cut to this many characters, and the string slot size is computed from
        /// it once per type load.
        /// </summary>
        private const int MaxStringAttributeLength = 256;
        /// <summary>
        /// With 256 the prefix term is ceiling(log2(256) / 7) = ceiling(8 / 7) = 2, so each string
        /// slot takes 2 + 256 * 2 = 514 bytes.
        /// </summary>
        private static readonly int StringAttributeSize = DetermineStringAttributeSize(MaxStringAttributeLength);

        private AttributeValue.TypeCode m_attributeType;
        /// <summary>
        /// Bytes per record, value plus timestamp; fixed in the constructor and returned by
        /// EntrySize.
        /// </summary>
        private int m_entrySize;

        /// <summary>
        /// Создает экземпляр <see cref="BinaryTrendFormatter"/>.
        /// </summary>
        /// <param name="attributeType">Тип упаковываемого/распаковываемого атрибута.</param>
        public BinaryTrendFormatter(AttributeValue.TypeCode attributeType)
        {
            // Set only if the argument equals a named member of TypeCode, so an integer cast to
            // the enum outside its members fails with InvalidEnumArgumentException before any
            // other check.
            Boolean result = false;

            //проверка допустимый ли это тип
            foreach (AttributeValue.TypeCode item in Enum.GetValues(typeof(AttributeValue.TypeCode)))
            {
                if (attributeType == item)
                {
                    result = true;
                    break;
                }
            }

            if (!result)
            {
                throw new InvalidEnumArgumentException("attributeType", (int)attributeType, typeof(AttributeValue.TypeCode));
            }

            //проверка на запрещенные типы атрибутов
			if ((attributeType == AttributeValue.TypeCode.Object) ||
				(attributeType == AttributeValue.TypeCode.String) ||
				(attributeType == AttributeValue.TypeCode.DateTime))
			{
				// Object, String and DateTime are refused. The warning is traced only when the
				// switch allows the Warning level, but the NotImplementedException is thrown
				// either way.
				if (HistoricalServiceLog.Trace.Switch.ShouldTrace(System.Diagnostics.TraceEventType.Warning))
				{
					String errorMessage = String.Format(System.Globalization.CultureInfo.CurrentCulture,
						"Поток трендов не может создаваться для типа {0}.", attributeType);
					HistoricalServiceLog.Trace.TraceData(System.Diagnostics.TraceEventType.Warning, 0, errorMessage);
				}

				throw new NotImplementedException(StringUtilities.Format(Ralvatix.ObjectModel.HistoricalService.Resources.Strings.Error_WrongDataTypeForTrend,
					TypeUtilities.GetEnumValueDisplayName(attributeType, typeof(AttributeValue.TypeCode))));
			}

            m_attributeType = attributeType;
            // Types that pass the checks above but have no size case, such as Empty or
            // XmlDocument, are refused inside DetermineEntrySizeByAttributeType with the same
            // exception.
            m_entrySize = DetermineEntrySizeByAttributeType(attributeType);
        }

        /// <summary>
        /// Возвращает размер бинарной записи в байтах.
        /// </summary>
        public int EntrySize
        {
            get { return m_entrySize; }
        }

        /// <summary>
        /// Распаковывает из потока <paramref name="reader"/> новый атрибут-тренд.
        /// </summary>
        /// <param name="reader">Бинарный поток данных.</param>
        public AttributeValue Read(BinaryReader reader)
        {
            // Fields are read in the order Write puts them: value bytes first, then the Int64
            // timestamp.
            AttributeValue result = new AttributeValue(m_attributeType);

            if (m_attributeType != AttributeValue.TypeCode.String)
            {
                result.ReadData(reader);
            }
            else
            {
                result.AsString = ReadStringAttributeValue(reader);
            }

            result.LastChangingTime = reader.ReadInt64();

            return result;
        }

        /// <summary>
        /// Упаковывает атрибут-тренд <paramref name="value"/> в бинарный поток <paramref name="writer"/>.
        /// </summary>
        /// <param name="writer">Бинарный поток данных.</param>
        /// <param name="value">Атрибут, который требуется упаковать в бинарный поток.</param>
        public void Write(BinaryWriter writer, AttributeValue value)
        {
            // The branch follows the value's own ValueType, not the type given to the constructor.
            if (value.ValueType != AttributeValue.TypeCode.String)
            {
                value.WriteData(writer);
            }
            else
            {
                WriteStringAttributeValue(writer, value.AsString);
            }

            // Written after the value, where Read expects it when it fills LastChangingTime.
            writer.Write(value.LastChangingTime);
        }

        /// <summary>
        /// Reserves room for the 7-bit-encoded length prefix plus two bytes per character of the
        /// longest allowed string.
        /// </summary>
        private static int DetermineStringAttributeSize(int maxStringAttributeLength)
        {
            // Длина префикса строки, который записывается сериями 7-битных байтов:
            int total7bitByteSeriesLength = (int)Math.Ceiling(Math.Log(maxStringAttributeLength, 2) / 7);
            // Всего требуется памяти = max число региональных многобайтных unicode символов + length 7-битных байтов:
            return total7bitByteSeriesLength + maxStringAttributeLength * 2;
        }

        /// <summary>
        /// Record size is the marshalled value size plus 8 bytes for the timestamp: Int32 gives 4 +
        /// 8 = 12, Double 8 + 8 = 16, Decimal 16 + 8 = 24, and Bool, sized as one Byte, 1 + 8 = 9.
        /// </summary>
        private static int DetermineEntrySizeByAttributeType(AttributeValue.TypeCode attributeType)
        {
            int valueSize;
            switch (attributeType)
            {
                case AttributeValue.TypeCode.Bool: valueSize = Marshal.SizeOf(typeof(Byte)); break;
                case AttributeValue.TypeCode.Int16: valueSize = Marshal.SizeOf(typeof(Int16)); break;
                case AttributeValue.TypeCode.Int32: valueSize = Marshal.SizeOf(typeof(Int32)); break;
                case AttributeValue.TypeCode.Int64: valueSize = Marshal.SizeOf(typeof(Int64)); break;
                case AttributeValue.TypeCode.Single: valueSize = Marshal.SizeOf(typeof(Single)); break;
                case AttributeValue.TypeCode.Double: valueSize = Marshal.SizeOf(typeof(Double)); break;
                case AttributeValue.TypeCode.Byte: valueSize = Marshal.SizeOf(typeof(Byte)); break;
                case AttributeValue.TypeCode.Decimal: valueSize = Marshal.SizeOf(typeof(Decimal)); break;

                // Every type without a size case lands here and ends in a traced warning and
                // NotImplementedException, so no entry size is ever computed for it.
                case AttributeValue.TypeCode.DateTime:
                case AttributeValue.TypeCode.Empty:
                case AttributeValue.TypeCode.Object:
                case AttributeValue.TypeCode.String:
                case AttributeValue.TypeCode.XmlDocument:
                default:
                    if (HistoricalServiceLog.Trace.Switch.ShouldTrace(System.Diagnostics.TraceEventType.Warning))
                    {
                        String errorMessage = String.Format(System.Globalization.CultureInfo.CurrentCulture,
                            "Поток трендов не может создаваться для типа {0}.", attributeType);
                        HistoricalServiceLog.Trace.TraceData(System.Diagnostics.TraceEventType.Warning, 0, errorMessage);
                    }

                    throw new NotImplementedException(StringUtilities.Format(Strings.Error_WrongDataTypeForTrend,
                        TypeUtilities.GetEnumValueDisplayName(attributeType, typeof(AttributeValue.TypeCode))));
            }

            Int32 timestampSize = Marshal.SizeOf(typeof(Int64));

            return valueSize + timestampSize;
        }

        /// <summary>
        /// After the length-prefixed string is read, the position moves past the rest of the
        /// 514-byte slot. For example, if the prefix and text took 23 bytes, it moves 514 - 23 =
        /// 491 bytes, so the timestamp is read from the slot's end.
        /// </summary>
        private static String ReadStringAttributeValue(BinaryReader reader)
        {
            long beginPosition = reader.BaseStream.Position;

            String attributeValue = reader.ReadString();

            long endPosition = reader.BaseStream.Position;

            long padding = StringAttributeSize - (endPosition - beginPosition);

            reader.BaseStream.Position += padding;

            return attributeValue;
        }

        private static void WriteStringAttributeValue(BinaryWriter writer, String stringValue)
        {
            // Longer strings are cut to the first 256 characters so the slot size computed above
            // still applies.
            if (stringValue.Length > MaxStringAttributeLength)
            {
                stringValue = stringValue.Substring(0, MaxStringAttributeLength);
            }

            long beginPosition = writer.BaseStream.Position;

            writer.Write(stringValue);

            long endPosition = writer.BaseStream.Position;

            long padding = StringAttributeSize - (endPosition - beginPosition);

            // At the end of the stream the padding is written as zero bytes, which grows the
            // stream. Inside the stream the position only skips forward, so bytes already in the
            // rest of the slot are left as they are.
            if (writer.BaseStream.Position == writer.BaseStream.Length)
            {
                writer.Write(new Byte[padding]);
            }
            else
            {
                writer.BaseStream.Position += padding;
            }
        }
    }
}
