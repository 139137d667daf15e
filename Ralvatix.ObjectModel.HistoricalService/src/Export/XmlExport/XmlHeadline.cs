/*
 * XML export headline. It adds two things to the base headline: a source choice between constant
 * text and a tag attribute, and a link to the owning collection. Both serializers write the base
 * part first, then this class's version and its source type. The lightweight constructor reads
 * them in that order and is given its owner. Binary loading leaves the owner null until the
 * collection's deserialization callback sets it.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.HistoricalService.Resources;
using Ralvatix.ObjectModel.HistoricalService.Export.XmlExport.Design;

namespace Ralvatix.ObjectModel.HistoricalService.Export.XmlExport
{
    /// <summary>Источник значения заголовка xml-файла.</summary>
    [Serializable]
    internal enum XmlHeadlineSourceType
    {
        [LDisplayName("ExporterSourceType_Value")]
        CustomText,

        [LDisplayName("ExporterSourceType_TagAttribute")]
        TagAttribute
    }

    /// <summary>
    /// Заголовок или колонтитул xml-файла: элемент с именем заголовка.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(XmlHeadlineConverter))]
    internal sealed class XmlHeadline : ExporterHeadline
    {
        private const int Version = 1;

        /// <summary>
        /// A new headline starts as CustomText, the enum's zero value.
        /// </summary>
        private XmlHeadlineSourceType m_sourceType;

        /// <summary>
        /// The owner is not stored with the headline.
        /// </summary>
        [NonSerialized]
        private XmlHeadlineCollection m_owner;

        public XmlHeadline(XmlHeadlineCollection owner)
        {
            Constraints.CheckNotNull(owner, "owner");
            m_owner = owner;
        }

        private XmlHeadline(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            m_sourceType = (XmlHeadlineSourceType)info.GetValue("SourceType", typeof(XmlHeadlineSourceType));
        }

        public XmlHeadline(XmlHeadlineCollection owner, ICustomDeserializer deserializer)
            : base(deserializer)
        {
            // This version follows the base part in the stream, matching Serialize, which writes
            // it after base.Serialize.
            Constraints.CheckVersion(deserializer.ReadInt32(), Version);
            m_owner = owner;
            // Read as a plain int, so any stored number is cast to the enum without a check.
            m_sourceType = (XmlHeadlineSourceType)deserializer.ReadInt32();
        }

        [Browsable(false)]
        public XmlHeadlineCollection Owner
        {
            get { return m_owner; }
            internal set { m_owner = value; }
        }

        /// <summary>Имя xml-элемента: имя заголовка.</summary>
        [Browsable(false)]
        public string XmlTagName
        {
            // The element name is the headline's name, which is empty unless one is set.
            get { return Name; }
        }

        [LDisplayName("Property_ExporterHeadline_SourceType")]
        public XmlHeadlineSourceType SourceType
        {
            get { return m_sourceType; }
            set { m_sourceType = value; }
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("SourceType", m_sourceType);
        }

        public override void Serialize(ICustomSerializer serializer)
        {
            base.Serialize(serializer);
            serializer.Write(Version);
            // Written as an int so the stream constructor can read it back with ReadInt32.
            serializer.Write((int)m_sourceType);
        }
    }
}
