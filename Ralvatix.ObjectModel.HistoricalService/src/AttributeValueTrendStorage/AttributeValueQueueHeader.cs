/*
 * Reads and writes a fixed-size binary header at the start of a trend stream, and picks the binary
 * formatter that matches the stored attribute type. The header holds a format version, an
 * attribute type code and the stream offset of the queue head. The layout is an Int32 version at
 * byte 0, an Int32 type code at byte 4 and an Int64 head offset at byte 8, so the written fields
 * fill 16 of the 32 bytes reported by Size. Version and head offset stay -1 until Read or Write
 * runs, and Read keeps the constructor's type whenever the stored type is invalid or Undefined.
 */
using System;
using System.IO;
using Ralvatix.Tools.HistoryDataStorage.TrendStorage.StreamStorage;
using Ralvatix.ObjectModel.HistoricalService.AttributeValueTrendStorage.Formatters;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using TypeCode = Ralvatix.Tools.AttributeValue.TypeCode;

namespace Ralvatix.ObjectModel.HistoricalService.AttributeValueTrendStorage
{
    /// <summary>
    /// Заголовок очереди потока тренда для хранения данных об атрибутах
    /// </summary>
    internal sealed class AttributeValueQueueHeader : IAttributeValueTrendStreamHeader
    {
        /// <summary>
        /// Размер заголовка
        /// </summary>
        public static int HeaderSize = 32;

        /// <summary>
        /// Смещение версии
        /// </summary>
        private const int VersionOffset = 0;

        /// <summary>
        /// Смещение типа атрибута
        /// </summary>
        private const int AttributeTypeOffset = 4;

        /// <summary>
        /// Смещение очереди
        /// </summary>
        private const int HeadOffsetOffset = 8;

        /// <summary>
        /// Тип атрибута
        /// </summary>
        private TypeCode m_attributeType;

        /// <summary>
        /// Смещение заголовка очереди в потоке тренда
        /// </summary>
        private long m_headOffset;

        /// <summary>
        /// Версия
        /// </summary>
        private int m_version;

        /// <summary>
        /// Версия заголовка
        /// </summary>
        public static int CurrentVersion = 1;

        /// <summary>
        /// Размер заголовка
        /// </summary>
        public int Size { get { return HeaderSize; } }

        /// <summary>
        /// Прочитать заголовок
        /// </summary>
        /// <param name="reader">Ридер</param>
        public void Read(BinaryReader reader)
        {
            // A stream shorter than the 32-byte header is treated as new: the head offset starts
            // at 0, the version is taken as current, and the attribute type stays as it was given
            // to the constructor.
            if (reader.BaseStream.Length < Size)
            {
                HeadOffset = 0;
                m_version = CurrentVersion;
                return;
            }
            // The reads run one after another from byte 0, so the version, type code and head
            // offset come from bytes 0-3, 4-7 and 8-15 without further seeks.
            reader.BaseStream.Position = VersionOffset;
            m_version = reader.ReadInt32();
            TypeCode attributeType = (TypeCode)reader.ReadInt32();
            // An invalid stored type code does not fail the read; the exception is logged and the
            // code is downgraded to Undefined.
            try
            {
                AttributeTypeUtils.CheckAttributeTypeValid(attributeType);
            }
            catch (Exception ex)
            {
                HistoricalServiceLog.Trace.TraceData(System.Diagnostics.TraceEventType.Error, 0, ex);
                attributeType = TypeCode.Undefined;
            }
            // Undefined never overwrites the type: a header built with TypeCode.Double whose
            // stream holds an invalid or Undefined code keeps AttributeType as Double.
            if (attributeType != TypeCode.Undefined)
            {
                m_attributeType = attributeType;
            }
            HeadOffset = reader.ReadInt64();
        }

        /// <summary>
        /// Записать поток
        /// </summary>
        /// <param name="writer">Объект для записи</param>
        public void Write(BinaryWriter writer)
        {
            // Write stamps CurrentVersion rather than the version that Read loaded, so rewriting a
            // header that was read with an older version changes its version field to the current
            // one.
            writer.BaseStream.Position = VersionOffset;
            writer.Write(CurrentVersion);
            writer.Write((int)m_attributeType);
            writer.Write(HeadOffset);
            // Flush pushes the 16 header bytes out of the writer's buffer to the underlying stream
            // before Write returns.
            writer.Flush();
        }


        /// <summary>
        /// Смещение заголовка очереди в потоке
        /// </summary>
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

        /// <summary>
        /// Создать заголовок
        /// </summary>
        /// <param name="attributeType">Тип атрибута</param>
        public AttributeValueQueueHeader(TypeCode attributeType)
        {
            m_attributeType = attributeType;
            // A value of -1 in both fields marks a header that has not yet been read from or
            // written to a stream.
            m_version = -1;
            HeadOffset = -1;
        }

        /// <summary>
        /// Тип атрибута
        /// </summary>
        public TypeCode AttributeType
        {
            get
            {
                return m_attributeType;
            }
            set
            {
                // Setting the value already held returns early without validation; only a
                // different value is checked before it is stored.
                if (m_attributeType == value)
                {
                    return;
                }
                AttributeTypeUtils.CheckAttributeTypeValid(value);
                m_attributeType = value;
            }
        }

        /// <summary>
        /// Получить форматтер
        /// </summary>
        public IBinaryFormatter<TrendValue<T>> CreateFormatter<T>()
        {
            // The formatter follows the header's current attribute type, so this should be called
            // after Read when the type is meant to come from the stream.
            return CreateFormatter<T>(m_attributeType);
        }

        /// <summary>
        /// Версия заголовка
        /// </summary>
        public int Version
        {
            get { return m_version; }
        }

        /// <summary>
        /// Создать форматер
        /// </summary>
        /// <param name="attributeType">Тип атрибута</param>
        private static AttributeValueBinaryFormatter<T> CreateFormatter<T>(TypeCode attributeType)
        {
            //Объект
            if (attributeType == TypeCode.Undefined)
            {
                // Undefined is handled before the switch and gets the object-valued formatter.
                return (AttributeValueBinaryFormatter<T>)(object)new TrendValueObjectFormatter();
            }
            // Each branch casts through object, so the call fails with InvalidCastException unless
            // the created formatter is an AttributeValueBinaryFormatter<T> for the requested T.
            switch (attributeType)
            {
                case TypeCode.Byte:
                    return (AttributeValueBinaryFormatter<T>)(object)new TrendValueByteFormatter();
                case TypeCode.Int16:
                    return (AttributeValueBinaryFormatter<T>)(object)new TrendValueShortFormatter();
                case TypeCode.Int32:
                    return (AttributeValueBinaryFormatter<T>)(object)new TrendValueIntFormatter();
                case TypeCode.Int64:
                    return (AttributeValueBinaryFormatter<T>)(object)new TrendValueLongFormatter();
                case TypeCode.Single:
                    return (AttributeValueBinaryFormatter<T>)(object)new TrendValueSingleFormatter();
                case TypeCode.Double:
                    return (AttributeValueBinaryFormatter<T>)(object)new TrendValueDoubleFormatter();
                case TypeCode.Decimal:
                    return (AttributeValueBinaryFormatter<T>)(object)new TrendValueDecimalFormatter();
                case TypeCode.Boolean:
                    return (AttributeValueBinaryFormatter<T>)(object)new TrendValueBoolFormatter();
                case TypeCode.String:
                    return (AttributeValueBinaryFormatter<T>)(object)new TrendValueStringFormatter();
                case TypeCode.DateTime:
                    return (AttributeValueBinaryFormatter<T>)(object)new TrendValueDateTimeFormatter();
            }
            // Any type code without a case, other than Undefined, ends here with
            // NotSupportedException.
            throw new NotSupportedException("attributeType");
        }
    }
}
