/*
 * Reads and writes the fixed-size header of a plain trend stream at absolute offsets: an int32
 * attribute type, then two int64 timestamps. Each accessor sets the stream position itself, so it
 * moves the position that the trend stream shares. Size is virtual, so a derived header can add
 * fields after these 20 bytes.
 */
namespace Ralvatix.ObjectModel.HistoricalService.TrendIO
{
using System;
using System.IO;
using Ralvatix.Tools;

/// <summary>
/// Представляет заголовок тренда без пристроек.
/// </summary>
internal class PlainTrendStreamHeader
{
    /// <summary>
    /// Layout: type at byte 0 (4 bytes), first timestamp at byte 4 (8 bytes), last timestamp at
    /// byte 12 (8 bytes), for 20 bytes in all.
    /// </summary>
    private const long AttributeTypeOffset = 0;
    private const long FirstTimestampOffset = 4;
    private const long LastTimestampOffset = AttributeTypeOffset + 4 + 8;
    private const long PlainHeaderSize = 4 + 8 + 8;

    private BinaryReader m_reader;
    private BinaryWriter m_writer;


    internal PlainTrendStreamHeader(Stream stream)
    {
        m_reader = new BinaryReader(stream);
        m_writer = new BinaryWriter(stream);
    }


    /// <summary>
    /// Reader and Writer are exposed so a derived header can read and write its own fields on the
    /// same stream.
    /// </summary>
    public BinaryReader Reader
    {
        get { return m_reader; }
    }

    public BinaryWriter Writer
    {
        get { return m_writer; }
    }

    /// <summary>
    /// Entries start right after this many bytes, so changing it moves every stored point.
    /// </summary>
    public virtual long Size
    {
        get { return PlainHeaderSize; }
    }


    internal AttributeValue.TypeCode ReadAttributeType()
    {
        m_reader.BaseStream.Position = AttributeTypeOffset;
        return (AttributeValue.TypeCode)m_reader.ReadInt32();
    }

    internal void WriteAttributeType(AttributeValue.TypeCode attributeType)
    {
        m_writer.BaseStream.Position = AttributeTypeOffset;
        m_writer.Write((int)attributeType);
    }

    internal long ReadFirstTimestamp()
    {
        m_reader.BaseStream.Position = FirstTimestampOffset;
        return (long)m_reader.ReadInt64();
    }

    internal void WriteFirstTimestamp(long firstTimestamp)
    {
        m_writer.BaseStream.Position = FirstTimestampOffset;
        m_writer.Write(firstTimestamp);
    }

    internal long ReadLastTimestamp()
    {
        m_reader.BaseStream.Position = LastTimestampOffset;
        return (long)m_reader.ReadInt64();
    }

    internal void WriteLastTimestamp(long lastTimestamp)
    {
        m_writer.BaseStream.Position = LastTimestampOffset;
        m_writer.Write(lastTimestamp);
    }
}
}
