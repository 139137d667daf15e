/*
 * Describes one headline or footer cell of a CSV export: its 1-based row and column, and whether
 * its value is static or taken from a tag attribute. These fields are added on top of
 * ExporterHeadline. It is persisted in one of two ways. One is SerializationInfo, through the
 * private constructor and GetObjectData. The other is the custom serializer, through the
 * deserializer constructor and Serialize. Each path handles the base class data first and then
 * these fields. The owning CsvHeadlineCollection is never persisted, so it must be supplied or set
 * again after loading.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.HistoricalService.Resources;
using Ralvatix.ObjectModel.HistoricalService.Export.CsvExport.Design;

namespace Ralvatix.ObjectModel.HistoricalService.Export.CsvExport
{
    /// <summary>Источник значения заголовка csv-файла.</summary>
    [Serializable]
    internal enum CsvHeadlineSourceType
    {
        [LDisplayName("ExporterSourceType_Value")]
        StaticValue,

        [LDisplayName("ExporterSourceType_TagAttribute")]
        TagAttribute
    }

    /// <summary>
    /// Заголовок или колонтитул csv-файла в ячейке (строка, столбец; отсчет от 1).
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(CsvHeadlineConverter))]
    internal sealed class CsvHeadline : ExporterHeadline
    {
        /// <summary>
        /// Serialize writes this first and Constraints.CheckVersion compares it on load. The custom
        /// layout after the base data is: version, row, column, then source type as an int.
        /// </summary>
        private const int Version = 1;

        private int m_row;
        private int m_column;
        private CsvHeadlineSourceType m_sourceType;

        /// <summary>
        /// Excluded from the formatter stream, so after the SerializationInfo constructor Owner is
        /// null until it is set through the internal setter.
        /// </summary>
        [NonSerialized]
        private CsvHeadlineCollection m_owner;

        public CsvHeadline(CsvHeadlineCollection owner)
        {
            Constraints.CheckNotNull(owner, "owner");
            m_owner = owner;
            // A new headline starts in the first cell, row 1 and column 1. SourceType keeps its
            // default, StaticValue, the enum's first member.
            m_row = 1;
            m_column = 1;
        }

        /// <summary>
        /// Called when deserializing through SerializationInfo; its keys must match those written
        /// by GetObjectData.
        /// </summary>
        private CsvHeadline(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            m_row = info.GetInt32("Row");
            m_column = info.GetInt32("Column");
            m_sourceType = (CsvHeadlineSourceType)info.GetValue("SourceType", typeof(CsvHeadlineSourceType));
        }

        public CsvHeadline(CsvHeadlineCollection owner, ICustomDeserializer deserializer)
            : base(deserializer)
        {
            // Reads must follow the order of the writes in Serialize; reading one field out of
            // order would shift every later value.
            Constraints.CheckVersion(deserializer.ReadInt32(), Version);
            m_owner = owner;
            m_row = deserializer.ReadInt32();
            m_column = deserializer.ReadInt32();
            m_sourceType = (CsvHeadlineSourceType)deserializer.ReadInt32();
        }

        [Browsable(false)]
        public CsvHeadlineCollection Owner
        {
            get { return m_owner; }
            internal set { m_owner = value; }
        }

        [LDisplayName("Property_CsvHeadline_Row")]
        public int Row
        {
            get { return m_row; }
            set { m_row = value; }
        }

        [LDisplayName("Property_CsvHeadline_Column")]
        public int Column
        {
            get { return m_column; }
            set { m_column = value; }
        }

        [LDisplayName("Property_ExporterHeadline_SourceType")]
        public CsvHeadlineSourceType SourceType
        {
            get { return m_sourceType; }
            set { m_sourceType = value; }
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("Row", m_row);
            info.AddValue("Column", m_column);
            info.AddValue("SourceType", m_sourceType);
        }

        public override void Serialize(ICustomSerializer serializer)
        {
            base.Serialize(serializer);
            serializer.Write(Version);
            serializer.Write(m_row);
            serializer.Write(m_column);
            serializer.Write((int)m_sourceType);
        }
    }
}
