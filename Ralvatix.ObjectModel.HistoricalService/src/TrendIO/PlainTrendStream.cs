/*
 * Stores a trend in a seekable stream as a fixed-size header followed by fixed-size binary
 * entries, each written and read by a BinaryTrendFormatter chosen for the attribute type. The type
 * and the first and last timestamps are read from the header when the stream already holds data
 * beyond it. They are then kept in fields and written back only by Flush, which Dispose calls.
 * Point i lives at Header.Size plus i times EntrySize, and appends always go to the end. The type
 * is learned from the first value written if the header did not give one, and the formatter stays
 * null until then.
 */
namespace Ralvatix.ObjectModel.HistoricalService.TrendIO
{
using System;
using System.Collections.Generic;
using System.IO;
using Ralvatix.Tools;

/// <summary>
/// Представляет тренда без пристроек.
/// </summary>
internal class PlainTrendStream : TrendStream
{
    /// <summary>
    /// Reader, writer and header all wrap the same stream, so each operation sets the stream
    /// position itself before reading or writing.
    /// </summary>
    private BinaryReader m_reader;
    private BinaryWriter m_writer;
    private PlainTrendStreamHeader m_header;
    private AttributeValue.TypeCode m_attributeType;
    private BinaryTrendFormatter m_formatter;
    /// <summary>
    /// Both timestamps are kept in memory and reach the header only on Flush; 0 means no point has
    /// been recorded yet.
    /// </summary>
    private long m_firstTimestamp;
    private long m_lastTimestamp;
    private bool m_closed;


    /// <summary>
    /// Both reader and writer use the formatter's encoding on the shared stream.
    /// </summary>
    protected PlainTrendStream(Stream stream, PlainTrendStreamHeader header)
    {
        m_reader = new BinaryReader(stream, BinaryTrendFormatter.Encoding);
        m_writer = new BinaryWriter(stream, BinaryTrendFormatter.Encoding);

        m_header = header;

        if (stream.Length == 0)
            stream.SetLength(m_header.Size);

        // Only a stream that holds data past the header has a type and timestamps to read back. At
        // exactly header size, the fields keep their defaults and the formatter stays null.
        if (stream.Length > m_header.Size)
        {
            m_attributeType = m_header.ReadAttributeType();
            m_firstTimestamp = m_header.ReadFirstTimestamp();
            m_lastTimestamp = m_header.ReadLastTimestamp();

            m_formatter = new BinaryTrendFormatter(m_attributeType);
        }
    }

    /// <summary>
    /// deprecated
    /// </summary>
    protected PlainTrendStream(Stream stream, PlainTrendStreamHeader header, AttributeValue.TypeCode attributeType)
        : this(stream, header)
    {
        m_attributeType = attributeType;
        m_formatter = new BinaryTrendFormatter(attributeType);
    }

    public PlainTrendStream(Stream stream)
        : this(stream, new PlainTrendStreamHeader(stream))
    { }

    /// <summary>
    /// deprecated
    /// </summary>
    public PlainTrendStream(Stream stream, AttributeValue.TypeCode attributeType)
        : this(stream, new PlainTrendStreamHeader(stream), attributeType)
    { }


    public override bool IsClosed
    {
        get { return m_closed; }
    }

    public override bool IsAttributeTypeKnown
    {
        get { return m_attributeType != AttributeValue.TypeCode.None; }
    }

    public override AttributeValue.TypeCode AttributeType
    {
        get { return m_attributeType; }
    }

    public override int PointCount
    {
        get { return this.Capacity; }
    }

    public override int Capacity
    {
        get
        {
            if (m_closed)
                TrendIOError.TrendStreamIsClosed(this);

            // No type is known yet, so there are no entries to count.
            if (m_formatter == null)
                return 0;
            // The byte count past the header divided by the entry size. For example, 20 header
            // bytes and a 260-byte stream with 12-byte entries gives 20 points.
            return (int)((m_reader.BaseStream.Length - Header.Size) / m_formatter.EntrySize);
        }
    }

    public override long Length
    {
        get
        {
            if (m_closed)
                TrendIOError.TrendStreamIsClosed(this);

            return m_reader.BaseStream.Length;
        }
    }

    public override int EntrySize
    {
        get
        {
            // EntrySize reports 0 until a type is known, and it does not check for a closed
            // stream.
            if (m_formatter == null) return 0;
            else return m_formatter.EntrySize;
        }
    }

    protected virtual PlainTrendStreamHeader Header
    {
        get { return m_header; }
    }

    protected override long FirstTimestamp
    {
        get { return m_firstTimestamp; }
    }

    protected override long LastTimestamp
    {
        get { return m_lastTimestamp; }
    }


    public override void Append(AttributeValue value)
    {
        if (m_closed)
            TrendIOError.TrendStreamIsClosed(this);

        // Readers move the shared position, so appends always seek to the end first.
        m_writer.BaseStream.Seek(0, SeekOrigin.End);
        TryWriteAttributeValue(value);

        // The first timestamp is set only while it is still 0; the last timestamp follows every
        // append.
        if (m_firstTimestamp == 0)
            m_firstTimestamp = value.LastChangingTime;
        m_lastTimestamp = value.LastChangingTime;
    }

    public override void AppendRange(IList<AttributeValue> values)
    {
        if (m_closed)
            TrendIOError.TrendStreamIsClosed(this);

        if (values.Count == 0)
            return;

        m_writer.BaseStream.Seek(0, SeekOrigin.End);

        foreach (AttributeValue value in values)
            TryWriteAttributeValue(value);

        if (m_firstTimestamp == 0)
            m_firstTimestamp = values[0].LastChangingTime;
        m_lastTimestamp = values[values.Count - 1].LastChangingTime;
    }

    /// <summary>
    /// Writes the whole byte buffer as is. pointCount is used only to skip an empty call, so the
    /// buffer must hold exactly the encoded points, and the timestamps are taken from the caller.
    /// </summary>
    public override void AppendRawData(byte[] buffer, int pointCount, AttributeValue.TypeCode attributeType, long firstTimestamp, long lastTimestamp)
    {
        if (m_closed)
            TrendIOError.TrendStreamIsClosed(this);

        if (pointCount == 0)
            return;

        m_writer.BaseStream.Seek(0, SeekOrigin.End);

        // A stream with no type adopts the caller's type. A stream that already has one keeps it
        // without comparing.
        if (m_attributeType == AttributeValue.TypeCode.None)
        {
            m_attributeType = attributeType;
            m_formatter = new BinaryTrendFormatter(attributeType);
        }

        m_writer.Write(buffer);

        if (m_firstTimestamp == 0)
            m_firstTimestamp = firstTimestamp;
        m_lastTimestamp = lastTimestamp;
    }

    /// <summary>
    /// Read is virtual, so derived streams that shift indexes change what every caller in this
    /// class reads.
    /// </summary>
    public override AttributeValue Read(int index)
    {
        if (m_closed)
            TrendIOError.TrendStreamIsClosed(this);

        m_reader.BaseStream.Position = GetPointPosition(index);

        return TryReadAttributeValue();
    }

    public override AttributeValue[] ReadRange(int index, int count)
    {
        if (m_closed)
            TrendIOError.TrendStreamIsClosed(this);

        AttributeValue[] result = new AttributeValue[count];
        m_reader.BaseStream.Position = this.GetPointPosition(index);

        for (int i = 0; i < count; i++)
            result[i] = TryReadAttributeValue();

        return result;
    }

    /// <summary>
    /// Binary search over the points by timestamp, so it assumes points were appended in time
    /// order. A hit returns the index; a miss returns the complement of the insertion point. For
    /// times 10, 20 and 30 and a search for 25, it checks index 1 (too low) and then index 2 (too
    /// high), and returns ~2, which is -3.
    /// </summary>
    public override int FindAtTime(DateTime timestamp)
    {
        if (m_closed)
            TrendIOError.TrendStreamIsClosed(this);

        // An empty stream returns -1, which is ~0, meaning "insert at 0".
        if (this.PointCount == 0)
            return -1;

        int minIndex = 0;
        int maxIndex = this.PointCount - 1;

        while (minIndex <= maxIndex)
        {
            int i = minIndex + ((maxIndex - minIndex) >> 1);
            // PointCount and Read are virtual, so in a derived queue the search works on logical
            // indexes.
            AttributeValue point = Read(i);

            // округляем до мст +- 1 тик. см. комментарии в DateTimeHelper
            DateTime lastChangingTime = DateTimeHelper.AttributeLastChangingTime(point.LastChangingTime);
            int comparison = DateTimeHelper.CoordinatedCompare(lastChangingTime, timestamp);

            if (comparison == 0)
                return i;
            if (comparison < 0)
                minIndex = i + 1;
            else
                maxIndex = i - 1;
        }

        return ~minIndex;
    }

    /// <summary>
    /// Unlike the in-memory stream, this keeps the oldest maxPointCount points and cuts the file
    /// after them.
    /// </summary>
    public override void SetMaxPointCount(int maxPointCount)
    {
        if (m_closed)
            TrendIOError.TrendStreamIsClosed(this);

        if (maxPointCount >= this.Capacity)
            return;

        // Truncating the stream removes every entry from index maxPointCount onward.
        m_reader.BaseStream.SetLength(GetPointPosition(maxPointCount));

        // The last timestamp is re-read from the new final point. With a maximum of 0 it keeps its
        // old value.
        if (maxPointCount > 0)
            m_lastTimestamp = Read(maxPointCount - 1).LastChangingTime;
    }

    public override void AttributeTypeChanged(AttributeValue.TypeCode newAttributeType)
    {
        if (m_closed)
            TrendIOError.TrendStreamIsClosed(this);

        // Cutting back to the header size discards every entry, because the old entry size no
        // longer applies.
        m_writer.BaseStream.SetLength(m_header.Size); // очищаем данные

        m_attributeType = newAttributeType;
        m_formatter = new BinaryTrendFormatter(newAttributeType);

        // если мы не будем сбрасывать эти значения, произойдет ошибка, если тип тренда будет сначала None,
        // а потом будет присвоен, как в случае с отчетом. Поэтому сбрасываем их, чтобы типы "синхронизировались".
        m_firstTimestamp = 0;
        m_lastTimestamp = 0;
    }

    /// <summary>
    /// The entries are flushed first, then the three header fields are written at their fixed
    /// offsets.
    /// </summary>
    public override void Flush()
    {
        if (m_closed)
            TrendIOError.TrendStreamIsClosed(this);

        m_writer.Flush();
        m_header.WriteAttributeType(m_attributeType);
        m_header.WriteFirstTimestamp(m_firstTimestamp);
        m_header.WriteLastTimestamp(m_lastTimestamp);
    }

    protected override void ReadRawDataRange(byte[] buffer, int pointIndex, int pointCount)
    {
        if (m_closed)
            TrendIOError.TrendStreamIsClosed(this);

        m_reader.BaseStream.Position = GetPointPosition(pointIndex);
        // Reads pointCount whole entries into the start of buffer.
        m_reader.BaseStream.Read(buffer, 0, pointCount * m_formatter.EntrySize);
    }

    protected override void RewriteRawDataRange(byte[] buffer, int pointIndex, int pointCount)
    {
        if (m_closed)
            TrendIOError.TrendStreamIsClosed(this);

        m_writer.BaseStream.Position = GetPointPosition(pointIndex);
        // Writes all of buffer, not just pointCount entries, starting at the entry position of
        // pointIndex.
        m_writer.BaseStream.Write(buffer, 0, buffer.Length);
    }

    protected override void Dispose(bool disposing)
    {
        try
        {
            if (disposing)
            {
                // Flush is virtual, so a derived Flush runs here as well.
                Flush();

                if (m_writer != null)
                    m_writer.Close();
                if (m_reader != null)
                    m_reader.Close();
            }
        }
        finally
        {
            m_writer = null;
            m_reader = null;
            m_formatter = null;

            base.Dispose(disposing);

            // The closed flag is set last, after base disposal, so the Flush above still runs
            // against an open stream.
            m_closed = true;
        }
    }

    /// <summary>
    /// For example, a 20-byte header with 12-byte entries puts index 3 at byte 56. Header is
    /// virtual, so a derived header's larger size moves every entry.
    /// </summary>
    private long GetPointPosition(int index)
    {
        return Header.Size + index * m_formatter.EntrySize;
    }

    private void TryWriteAttributeValue(AttributeValue value)
    {
        try
        {
            WriteAttributeValue(value);
        }
        catch (IOException ex)
        {
            // This path does not rethrow, so whether the caller sees the IOException depends on
            // TrendIOError.WriteError.
            TrendIOError.WriteError(this, ex);
        }
    }

    private AttributeValue TryReadAttributeValue()
    {
        try
        {
            return ReadAttributeValue();
        }
        catch (IOException ex)
        {
            TrendIOError.ReadError(this, ex);
            // Rethrowing after the report guarantees the read never returns without a value.
            throw;
        }
    }

    /// <summary>
    /// The first value written fixes the type and the formatter when none was known.
    /// </summary>
    private void WriteAttributeValue(AttributeValue value)
    {
        if (m_attributeType == AttributeValue.TypeCode.None)
        {
            // детерминируем тип текущего атрибута
            m_attributeType = value.ValueType;
            m_formatter = new BinaryTrendFormatter(m_attributeType);
        }

        m_formatter.Write(m_writer, value);
    }

    private AttributeValue ReadAttributeValue()
    {
        return m_formatter.Read(m_reader);
    }
}
}
