/*
 * Reads and writes the fixed 32-byte header of a queue trend file. It holds a four-byte attribute
 * type code at offset 0 and, at offset 20, the head position stored as an entry index rather than
 * a byte offset. The entry size needed to turn that index into a byte offset is set only by
 * CreateFormatter<T>, which picks the binary formatter for the header's type code. CreateFormatter
 * must therefore run before Read or Write, since both otherwise throw ArgumentOutOfRangeException.
 * Read also tolerates files shorter than the header and invalid type codes.
 */
using System;
using System.Diagnostics;
using System.IO;
using Ralvatix.Tools;
using TypeCode = Ralvatix.Tools.AttributeValue.TypeCode;
using Ralvatix.Tools.HistoryDataStorage.TrendStorage.StreamStorage;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using Ralvatix.ObjectModel.HistoricalService.AttributeValueTrendStorage.Formatters;

namespace Ralvatix.ObjectModel.HistoricalService.AttributeValueTrendStorage
{
    /// <summary>
    /// header For Queue storage Trend based on attributes
    /// </summary>
    internal sealed class OldAttributeValueQueueHeader : IAttributeValueTrendStreamHeader
    {
        #region IAttributeValueTrendStreamHeader Members
        //предполагается, что теущий файл хранящий данные имеет меняешь размер только при последовательной записи данных, т.е. не меняется размер хвоста, или переходят к записи в начало файла
        private const int AttributeTypeOffset = 0;
        /// <summary>
        /// Byte position of the head index within the header; this class reads and writes only the
        /// four bytes at offset 0 and the four at offset 20.
        /// </summary>
        private const int HeadOffsetOffset = 20;

        private TypeCode m_attributeType;
        private long m_headOffset;
        /// <summary>
        /// Zero until CreateFormatter sets it from the chosen formatter; CheckEntrySize rejects
        /// zero.
        /// </summary>
        private int m_entrySize;

        #endregion

        #region IQueueTrendStreamHeader Members

        public int Size
        {
            get
            {
                // Header length in bytes; Read measures the data after it as stream length minus
                // this size.
                return 32;
            }
        }

        public void Read(BinaryReader reader)
        {
            // A stream shorter than the header holds no header yet, so the head is set to 0 and
            // nothing is read.
            if (reader.BaseStream.Length < Size)
            {
                HeadOffset = 0;
                return;
            }

            reader.BaseStream.Position = AttributeTypeOffset;

            var acType = (TypeCode)reader.ReadInt32();

            try
            {
                // An invalid code is logged and skipped, leaving whatever type was given to the
                // constructor or set earlier.
                AttributeTypeUtils.CheckAttributeTypeValid(acType);
                m_attributeType = acType;
            }
            catch (Exception ex)
            {
                HistoricalServiceLog.Trace.TraceData(TraceEventType.Error, 0, ex);
            }


            reader.BaseStream.Position = HeadOffsetOffset;
            CheckEntrySize();
            // The stored index is scaled back to bytes: with 16-byte entries, a stored 20 gives
            // HeadOffset 320.
            HeadOffset = reader.ReadInt32() * m_entrySize;
            // A stored index of 0 is replaced by the data length, stream length minus header size:
            // a 1032-byte file gives 1000.
            if (HeadOffset == 0)
                HeadOffset = reader.BaseStream.Length - Size;
        }

        public void Write(BinaryWriter writer)
        {
            CheckEntrySize();
            writer.BaseStream.Position = AttributeTypeOffset;
            writer.Write((int)m_attributeType);
            writer.BaseStream.Position = HeadOffsetOffset;
            // Inverse of Read: HeadOffset 320 with 16-byte entries writes 20; integer division
            // drops any remainder from an offset that is not on an entry boundary.
            writer.Write((int)(HeadOffset / m_entrySize));
            //позиция на которую указывает HeadOffset
        }
        #endregion

        #region ITrendStreamHeader Members

        public long HeadOffset
        {
            get
            {
                return m_headOffset;
            }
            set
            {
                m_headOffset = value;
            }
        }

        #endregion

        #region Construction

        public OldAttributeValueQueueHeader(TypeCode attributeType)
        {
            m_attributeType = attributeType;
            m_entrySize = 0;
            // -1 marks a head that has not yet been read or set.
            HeadOffset = -1;
        }

        #endregion

        public TypeCode AttributeType
        {
            get
            {
                return m_attributeType;
            }
            set
            {
                // Setting the current value returns early without validation; any other value is
                // validated first, so an invalid code throws and leaves the type unchanged.
                if (m_attributeType == value)
                    return;
                AttributeTypeUtils.CheckAttributeTypeValid(value);
                this.m_attributeType = value;
            }
        }
        #region IQueueTrendStreamHeader Members


        public Ralvatix.Tools.HistoryDataStorage.TrendStorage.StreamStorage.IBinaryFormatter<TrendValue<T>> CreateFormatter<T>()
        {
            // The formatter's entry size is recorded here, and later Read and Write calls depend
            // on it.
            AttributeValueBinaryFormatter<T> lFormatter = CreateFormatter<T>(m_attributeType);
            m_entrySize = lFormatter.EntrySize;
            return lFormatter;
        }

        /// <summary>
        /// Maps each listed type code to its formatter, with Undefined mapped to the object
        /// formatter and other codes throwing NotSupportedException. The cast through object
        /// compiles for any T, but T must match the formatter's value type or InvalidCastException
        /// is thrown at run time.
        /// </summary>
        private static AttributeValueBinaryFormatter<T> CreateFormatter<T>(TypeCode attributeType)
        {
            switch (attributeType)
            {
                case TypeCode.Undefined:
                    return (AttributeValueBinaryFormatter<T>)(object)new OldTrendValueObjectFormatter();
                case TypeCode.Byte:
                    return (AttributeValueBinaryFormatter<T>)(object)new OldTrendValueByteFormatter();
                case TypeCode.Int16:
                    return (AttributeValueBinaryFormatter<T>)(object)new OldTrendValueShortFormatter();
                case TypeCode.Int32:
                    return (AttributeValueBinaryFormatter<T>)(object)new OldTrendValueIntFormatter();
                case TypeCode.Int64:
                    return (AttributeValueBinaryFormatter<T>)(object)new OldTrendValueLongFormatter();
                case TypeCode.Single:
                    return (AttributeValueBinaryFormatter<T>)(object)new OldTrendValueSingleFormatter();
                case TypeCode.Double:
                    return (AttributeValueBinaryFormatter<T>)(object)new OldTrendValueDoubleFormatter();
                case TypeCode.Decimal:
                    return (AttributeValueBinaryFormatter<T>)(object)new OldTrendValueDecimalFormatter();
                case TypeCode.Boolean:
                    return (AttributeValueBinaryFormatter<T>)(object)new OldTrendValueBoolFormatter();
                case TypeCode.String:
                    return (AttributeValueBinaryFormatter<T>)(object)new OldTrendValueStringFormatter();
                default:
                    throw new NotSupportedException("attributeType");
            }
        }

        #endregion
        /// <summary>
        /// Прочитать тип записанных данных
        /// </summary>
        /// <param name="reader">читатель</param>
        /// <returns>тип данных</returns>
        public static TypeCode GetTypeCode(BinaryReader reader)
        {
            // Any read failure, such as a stream shorter than four bytes, yields
            // TypeCode.Undefined instead of an exception.
            try
            {
                reader.BaseStream.Position = 0;
                return (TypeCode)reader.ReadInt32();
            }
            catch (Exception)
            {
                return TypeCode.Undefined;
            }
        }

        /// <summary>
        /// Проверить, установлен форматер в котором известен размер записи
        /// </summary>
        private void CheckEntrySize()
        {
            if (this.m_entrySize == 0)
                throw new ArgumentOutOfRangeException("EntrySize");
        }
    }
}
