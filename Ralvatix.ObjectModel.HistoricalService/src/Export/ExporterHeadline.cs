/*
 * Base for an exporter headline, which holds a name, an optional constant text and a tag
 * attribute. Binary serialization stores the three fields under the keys Name, Value and
 * TagAttribute. The lightweight serializer writes a version, the name, a flag followed by the text
 * when one is set, and then the tag attribute. The stream constructor reads these back in the same
 * order. Derived classes write their own data after this part, so its layout must stay fixed.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.HistoricalService.Resources;

namespace Ralvatix.ObjectModel.HistoricalService.Export
{
    /// <summary>
    /// Заголовок или колонтитул экспортера: постоянный текст или значение атрибута тега.
    /// </summary>
    [Serializable]
    public abstract class ExporterHeadline : ISerializable, ICustomSerializable, ICloneable
    {
        private const int Version = 1;

        private string m_name;
        private string m_value;
        private ExporterTagAttributeInfo m_tagAttribute;

        protected ExporterHeadline()
        {
            // A new headline has an empty name, no text and the Empty tag attribute, so Name and
            // TagAttribute never return null.
            m_name = String.Empty;
            m_tagAttribute = ExporterTagAttributeInfo.Empty;
        }

        protected ExporterHeadline(SerializationInfo info, StreamingContext context)
        {
            m_name = info.GetString("Name");
            m_value = info.GetString("Value");
            m_tagAttribute = (ExporterTagAttributeInfo)info.GetValue("TagAttribute", typeof(ExporterTagAttributeInfo));
        }

        protected ExporterHeadline(ICustomDeserializer deserializer)
        {
            Constraints.CheckVersion(deserializer.ReadInt32(), Version);
            m_name = deserializer.ReadString();
            // The flag tells a null text from a set one, so a Value that falls back to the name
            // still does so after loading.
            m_value = deserializer.ReadBoolean() ? deserializer.ReadString() : null;
            m_tagAttribute = new ExporterTagAttributeInfo(deserializer);
        }

        /// <summary>Имя заголовка.</summary>
        [LDisplayName("Property_ExporterHeadline_Name")]
        public string Name
        {
            get { return m_name; }
            // A null name is stored as empty.
            set { m_name = value ?? String.Empty; }
        }

        /// <summary>Постоянный текст; пока не задан, выводится имя заголовка.</summary>
        [LDisplayName("Property_ExporterHeadline_Value")]
        public string Value
        {
            // With the name "Tank1" and no text this returns "Tank1". Setting null restores that
            // fallback.
            get { return m_value ?? m_name; }
            set { m_value = value; }
        }

        /// <summary>Тег и атрибут, значение которого выводится.</summary>
        [LDisplayName("Property_ExporterHeadline_TagAttribute")]
        public ExporterTagAttributeInfo TagAttribute
        {
            get { return m_tagAttribute; }
            // Null becomes Empty, which keeps Serialize from calling into a null tag attribute.
            set { m_tagAttribute = value ?? ExporterTagAttributeInfo.Empty; }
        }

        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("Name", m_name);
            info.AddValue("Value", m_value);
            info.AddValue("TagAttribute", m_tagAttribute);
        }

        public virtual void Serialize(ICustomSerializer serializer)
        {
            serializer.Write(Version);
            serializer.Write(m_name);
            serializer.Write(m_value != null);
            if (m_value != null)
                serializer.Write(m_value);
            m_tagAttribute.Serialize(serializer);
        }

        public void Deserialize(ICustomDeserializer deserializer)
        {
            // Loading goes through the deserializer constructors, and this method always throws.
            throw new NotSupportedException();
        }

        public virtual object Clone()
        {
            // MemberwiseClone is shallow, so the clone shares the same ExporterTagAttributeInfo
            // object, and in derived classes any owner link too.
            return MemberwiseClone();
        }
    }
}
