using System;
using System.Drawing.Design;
using System.ComponentModel;
using System.Runtime.Serialization;

using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.HistoricalService.Resources;
using Ralvatix.ObjectModel.HistoricalService.Export.Design;

using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.CustomSerialize;



namespace Ralvatix.ObjectModel.HistoricalService.Export
{
    /// <summary>
    /// Структура, описывающая привязку к историческому тегу и его атрибуту.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(ExporterTagAttributeInfoConverter))]
    [Editor(typeof(ExporterTagAttributeInfoEditor), typeof(UITypeEditor))]
    public sealed class ExporterTagAttributeInfo : ISerializable, ICustomSerializable
    {
        #region STATIC FIELDS

        /// <summary>
        /// Безопасный статический экземпляр пустого объекта. Для нового экземпляра <see cref="ExporterTagAttributeInfo.IsEmpty"/> равно <value>true</value>.
        /// </summary>
        public static readonly ExporterTagAttributeInfo Empty = new ExporterTagAttributeInfo();

        #endregion

        #region CONSTANTS

        /// <summary>
        /// Текущая версия формата.
        /// </summary>
        private const int Version = 1;

        #endregion

        #region DATA

        /// <summary>
        /// Признак того, что экземпляр является пустым.
        /// </summary>
        private readonly bool m_isEmpty;

        /// <summary>
        /// Наименование исторического тега.
        /// </summary>
        private readonly string m_tag;

        /// <summary>
        /// Название атрибута привязки.
        /// </summary>
        private readonly string m_attribute;

        #endregion

        #region CONSTRUCTORS

        /// <summary>
        /// Создает новый пустой экземпляр.
        /// </summary>
        private ExporterTagAttributeInfo()
        {
            // Of the creating constructors, only this one sets the flag. The public constructor
            // leaves it false.
            m_isEmpty = true;

            // Empty strings rather than null keep GetHashCode from dereferencing null for the
            // empty instance.
            m_tag = String.Empty;
            m_attribute = String.Empty;
        }

        /// <summary>
        /// Создает новый экземпляр данного типа с заданными свойствами.
        /// </summary>
        /// <param name="tag">Наименоание исторического тега.</param>
        /// <param name="attribute">Название атрибута привязки.</param>
        /// <exception cref="ArgumentException">Параметр <paramref name="tag"/> является <value>null</value> или пустой строкой.</exception>
        /// <exception cref="ArgumentException">Параметр <paramref name="attribute"/> является <value>null</value> или пустой строкой.</exception>
        public ExporterTagAttributeInfo(string tag, string attribute)
        {
            // After these checks a non-empty instance always holds two non-null, non-empty
            // strings.
            if (string.IsNullOrEmpty(tag))
            {
                throw new ArgumentException(Strings.ArgumentNullOrEmpty, "tag");
            }

            if (string.IsNullOrEmpty(attribute))
            {
                throw new ArgumentException(Strings.ArgumentNullOrEmpty, "attribute");
            }

            m_tag = tag;
            m_attribute = attribute;
        }

        /// <summary>
        /// Восстанавливает состояние объекта из заданных данных сериализации.
        /// </summary>        
        private ExporterTagAttributeInfo(SerializationInfo info, StreamingContext context)
        {
            // Keys must match the names written in GetObjectData.
            m_isEmpty = info.GetBoolean("IsEmpty");

            m_tag = info.GetString("Tag");
            m_attribute = info.GetString("Attribute");
        }

        /// <summary>
        /// Конструктор для восстановления объекта из сериализованного потока.
        /// </summary>
        public ExporterTagAttributeInfo(ICustomDeserializer deserializer)
        {
            // The read order (version, flag, tag, attribute) must match Serialize exactly. The
            // version check comes first so an unknown format is rejected before any field is read.
            Constraints.CheckVersion(deserializer.ReadInt32(), Version);

            m_isEmpty = deserializer.ReadBoolean();

            m_tag = deserializer.ReadString();
            m_attribute = deserializer.ReadString();
        }

        #endregion

        #region ISerializable Members

        /// <summary>
        /// Сохраняет состояние объекта с требуемыми данными.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("IsEmpty", m_isEmpty);

            info.AddValue("Tag", m_tag);
            info.AddValue("Attribute", m_attribute);
        }

        #endregion

        #region ICustomSerializable Members

        /// <summary>
        /// Сериализует содержимое экземпляра в поток сериализации <see cref="ICustomSerializer">ICustomSerializer</see>
        /// </summary>
        public void Serialize(ICustomSerializer serializer)
        {
            // This write order is the stream format. Reordering it breaks the reading constructor
            // and existing data.
            serializer.Write((int)Version);

            serializer.Write(m_isEmpty);

            serializer.Write(m_tag);
            serializer.Write(m_attribute);
        }


        /// <summary>
        /// Не поддерживается: экземпляр неизменяем и восстанавливается конструктором из потока десериализации <see cref="ICustomDeserializer">ICustomDeserializer</see>
        /// </summary>
        public void Deserialize(ICustomDeserializer deserializer)
        {
            // All fields are readonly, so an existing instance cannot be refilled. Restoration
            // goes through the stream constructor.
            throw new NotSupportedException();
        }

        #endregion

        #region PROPERTIES

        /// <summary>
        /// Признак того, что экземпляр является пустым. Пустыми являются экземпляры сконструированные при помощи конструктора по умолчанию и <see cref="Empty"/>.
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                return m_isEmpty;
            }
        }

        /// <summary>
        /// Наименование исторического тега.
        /// </summary>
        public string Tag
        {
            get
            {
                return m_tag;
            }
        }

        /// <summary>
        /// Название атрибута привязки.
        /// </summary>
        public string Attribute
        {
            get
            {
                return m_attribute;
            }
        }

        #endregion

        #region METHODS

        /// <summary>
        /// Возвращает <value>true</value> если объект совпадает по типу и содержанию с текущим экземпляром.
        /// </summary>
        public override bool Equals(object obj)
        {
            // Only an exact type match counts. A restored instance with the same flag and strings
            // equals the original, including Empty.
            if (obj == null || obj.GetType() != GetType())
            {
                return false;
            }
            
            ExporterTagAttributeInfo array = (ExporterTagAttributeInfo)obj;
            return array.m_isEmpty == m_isEmpty && array.m_tag == m_tag &&  array.m_attribute == m_attribute;
        }

        /// <summary>
        /// Возвращает значение хэш функции текущего объекта.
        /// </summary>
        public override int GetHashCode()
        {
            // Uses the same three fields as Equals, so equal instances hash alike. For Empty the
            // value is 1, because bool true hashes to 1 and the two equal empty-string hashes
            // cancel under XOR. Swapping tag and attribute gives the same hash.
            return m_isEmpty.GetHashCode() ^ m_tag.GetHashCode() ^ m_attribute.GetHashCode();
        }

        /// <summary>
        /// Проверяет на равенство два экземпляра типа <see cref="ExporterTagAttributeInfo"/>
        /// </summary>
        public static bool operator ==(ExporterTagAttributeInfo left, ExporterTagAttributeInfo right)
        {
            // Object.Equals returns true for two nulls and false when only one is null. Otherwise
            // it calls left.Equals(right), so neither operand needs its own null check.
            return Object.Equals(left, right);
        }

        /// <summary>
        /// Проверяет на неравенство два экземпляра типа <see cref="ExporterTagAttributeInfo"/>
        /// </summary>
        public static bool operator !=(ExporterTagAttributeInfo left, ExporterTagAttributeInfo right)
        {
            // Defined through == so the two operators can never disagree.
            return !(left == right);
        }


        #endregion

    }
}
