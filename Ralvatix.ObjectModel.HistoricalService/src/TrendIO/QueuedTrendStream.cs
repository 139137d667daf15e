/*
 * Turns the plain file trend into a queue of points. m_head counts the dead entries at the front
 * of the file, and every public index, count and read is shifted by it. Size and depth callbacks,
 * checked around each append, drop the oldest points by advancing the head instead of moving data.
 * TrimToPointCount later compacts the file, at most once a minute, by copying the live entries to
 * the front and truncating. The head and its timestamp are stored in the extended header by Flush
 * and read back when the stream opens with data.
 */
namespace Ralvatix.ObjectModel.HistoricalService.TrendIO
{
using System;
using System.Collections.Generic;
using System.IO;
using Ralvatix.Tools;

internal class QueuedTrendStream : PlainTrendStream
{
    /// <summary>
    /// Compaction is triggered once the dead entries number more than half of the physical entries.
    /// </summary>
    private const float CapacityThresholdFactor = 2f;
    /// <summary>
    /// Compaction copies this many entries per chunk.
    /// </summary>
    private const int TrimmingBufferSize = 1000;
    private static readonly TimeSpan MinTrimmingPeriod = new TimeSpan(0, 1, 0);

    /// <summary>
    /// Physical index of the first live entry; the entries before it are still in the file but are
    /// no longer visible.
    /// </summary>
    private int m_head;
    /// <summary>
    /// Timestamp of the entry at m_head; 0 means it must be re-read after the next append.
    /// </summary>
    private long m_headTimestamp;
    private IsConstraintOfSizeFiredCallback m_isSizeConstrained;
    private IsConstraintOfDepthFiredCallback m_isDepthConstrained;

    /// <summary>
    /// Tick count of the last compaction; 0 lets the first compaction run at once.
    /// </summary>
    private long m_lastTrimmingTime;


    protected QueuedTrendStream(Stream stream, QueuedTrendStreamHeader header, IsConstraintOfSizeFiredCallback isSizeConstrained,
                                IsConstraintOfDepthFiredCallback isDepthConstrained)
        : base(stream, header)
    {
        Initialize(stream, isSizeConstrained, isDepthConstrained);
    }

    /// <summary>
    /// deprecated
    /// </summary>
    protected QueuedTrendStream(Stream stream, QueuedTrendStreamHeader header, AttributeValue.TypeCode attributeType,
                                IsConstraintOfSizeFiredCallback isSizeConstrained, IsConstraintOfDepthFiredCallback isDepthConstrained)
        : base(stream, header, attributeType)
    {
        Initialize(stream, isSizeConstrained, isDepthConstrained);
    }

    /// <summary>
    /// The public constructors take the depth callback before the size callback, and they forward
    /// them in swapped order to the protected ones.
    /// </summary>
    public QueuedTrendStream(Stream stream, IsConstraintOfDepthFiredCallback isDepthConstrained, IsConstraintOfSizeFiredCallback isSizeConstrained)
        : this(stream, new QueuedTrendStreamHeader(stream), isSizeConstrained, isDepthConstrained)
    {
    }

    /// <summary>
    /// deprecated
    /// </summary>
    public QueuedTrendStream(Stream stream, AttributeValue.TypeCode attributeType, IsConstraintOfDepthFiredCallback isDepthConstrained, IsConstraintOfSizeFiredCallback isSizeConstrained)
        : this(stream, new QueuedTrendStreamHeader(stream), attributeType, isSizeConstrained, isDepthConstrained)
    {
    }

    public override int PointCount
    {
        get
        {
            if (this.IsClosed)
                TrendIOError.TrendStreamIsClosed(this);

            // Live points are the physical entries minus the dead ones in front.
            return base.PointCount - m_head;
        }
    }

    protected new QueuedTrendStreamHeader Header
    {
        get { return (QueuedTrendStreamHeader)base.Header; }
    }

    /// <summary>
    /// Reports the oldest live point rather than the oldest point in the file.
    /// </summary>
    protected override long FirstTimestamp
    {
        get { return m_headTimestamp; }
    }


    public override void Append(AttributeValue value)
    {
        if (this.IsClosed)
            TrendIOError.TrendStreamIsClosed(this);

        // The size check runs before writing, so the head already skips the oldest points when the
        // new ones land.
        CheckSizeConstraint(1);
        base.Append(value);

        // A head timestamp cleared by the size check is re-read from the physical entry at the
        // head.
        if (m_headTimestamp == 0 && this.PointCount > 0)
            m_headTimestamp = base.Read(m_head).LastChangingTime;

        CheckDepthConstraint();
    }

    public override void AppendRange(IList<AttributeValue> values)
    {
        if (this.IsClosed)
            TrendIOError.TrendStreamIsClosed(this);

        if (values.Count == 0)
            return;

        CheckSizeConstraint(values.Count);
        base.AppendRange(values);

        if (m_headTimestamp == 0 && this.PointCount > 0)
            m_headTimestamp = base.Read(m_head).LastChangingTime;

        CheckDepthConstraint();
    }

    public override void AppendRawData(byte[] buffer, int pointCount, AttributeValue.TypeCode attributeType, long firstTimestamp, long lastTimestamp)
    {
        if (this.IsClosed)
            TrendIOError.TrendStreamIsClosed(this);

        if (pointCount == 0)
            return;

        CheckSizeConstraint(pointCount);
        base.AppendRawData(buffer, pointCount, attributeType, firstTimestamp, lastTimestamp);

        if (m_headTimestamp == 0 && this.PointCount > 0)
            m_headTimestamp = base.Read(m_head).LastChangingTime;

        CheckDepthConstraint();
    }

    public override AttributeValue Read(int index)
    {
        if (this.IsClosed)
            TrendIOError.TrendStreamIsClosed(this);

        // Logical index 0 maps to physical index m_head.
        return base.Read(index + m_head);
    }

    public override AttributeValue[] ReadRange(int index, int count)
    {
        if (this.IsClosed)
            TrendIOError.TrendStreamIsClosed(this);

        return base.ReadRange(index + m_head, count);
    }

    /// <summary>
    /// Keeps the newest maxPointCount points by moving the head forward, then tries to compact. If
    /// the one-minute limit blocks compaction, the points are only hidden.
    /// </summary>
    public override void SetMaxPointCount(int maxPointCount)
    {
        if (this.IsClosed)
            TrendIOError.TrendStreamIsClosed(this);

        if (maxPointCount < this.PointCount)
        {
            m_head += this.PointCount - maxPointCount;
            m_headTimestamp = this.PointCount > 0 ? base.Read(m_head).LastChangingTime : 0;
        }

        TrimToPointCount();
    }

    public override void AttributeTypeChanged(AttributeValue.TypeCode newAttributeType)
    {
        // The base class empties the file, so the head goes back to 0. The trimming timer is also
        // reset so the next compaction is not delayed.
        base.AttributeTypeChanged(newAttributeType);

        m_head = 0;
        m_headTimestamp = 0;

        m_lastTrimmingTime = 0;
    }

    public override void Flush()
    {
        if (this.IsClosed)
            TrendIOError.TrendStreamIsClosed(this);

        base.Flush();
        // Head fields are written after the base header and entries are flushed.
        Header.WriteHead(m_head);
        Header.WriteHeadTimestamp(m_headTimestamp);
    }

    protected override void Dispose(bool disposing)
    {
        try
        {
            // base.Dispose calls the virtual Flush again before closing the reader and writer.
            if (disposing)
                Flush();
        }
        finally
        {
            base.Dispose(disposing);
        }
    }


    private void Initialize(Stream stream, IsConstraintOfSizeFiredCallback isSizeConstrained, IsConstraintOfDepthFiredCallback isDepthConstrained)
    {
        m_isSizeConstrained = isSizeConstrained;
        m_isDepthConstrained = isDepthConstrained;


        // Head values are read only when the stream holds entries; otherwise both stay 0.
        if (stream.Length > Header.Size) // файл существует
        {
            m_head = Header.ReadHead();
            m_headTimestamp = Header.ReadHeadTimestamp();
        }
    }

    private void CheckSizeConstraint(int newPointCount)
    {
        // The callback gets the byte size of the pending points, which is 0 while no type, and so
        // no formatter, is known.
        bool isConstraintFired = m_isSizeConstrained(newPointCount * this.EntrySize);

        if (isConstraintFired)
        {
            if (m_head > 0)
                TrimToPointCount();

            // Drops as many old points as are being added. For example, with head 2 and compaction
            // blocked, appending 3 moves the head to 5.
            m_head += newPointCount;
            m_headTimestamp = 0;
        }
    }

    /// <summary>
    /// The callback reports the allowed depth. For example, 120 live points with a depth of 100
    /// move the head forward by 20.
    /// </summary>
    private void CheckDepthConstraint()
    {
        int depth;
        bool isConstraintFired = m_isDepthConstrained(out depth);

        if (isConstraintFired && depth < this.PointCount)
        {
            m_head += this.PointCount - depth;
            // base.Read takes a physical index, so m_head is passed without further shifting.
            m_headTimestamp = base.Read(m_head).LastChangingTime;

            CheckCapacity();
        }
    }

    private void CheckCapacity()
    {
        if (m_head * CapacityThresholdFactor > this.Capacity)
            TrimToPointCount();
    }

    /// <summary>
    /// Copies live entries down to the start of the file in chunks, then truncates after them. For
    /// example, 2500 points give three chunks of 1000, 1000 and 500. The destination always lies
    /// below the source, and each chunk is read in full before it is written.
    /// </summary>
    private void TrimToPointCount()
    {
        // выделяем точки, попавшие в диапазон глубины Depth

        DateTime now = DateTime.UtcNow;
        // Compaction runs at most once per MinTrimmingPeriod; a blocked call leaves the head where
        // it was.
        if (now.Ticks - m_lastTrimmingTime < MinTrimmingPeriod.Ticks)
            return;

        OnBeginTrimming();

        int pointCount = this.PointCount;

        byte[] buffer = new byte[this.EntrySize * TrimmingBufferSize];
        int iterCount = (int)System.Math.Ceiling(pointCount / (double)TrimmingBufferSize);
        for (int i = 0; i < iterCount; i++)
        {
            int offset = i * TrimmingBufferSize;
            int localCount = i < iterCount - 1 ? TrimmingBufferSize : pointCount - i * TrimmingBufferSize;
            ReadRawDataRange(buffer, m_head + offset, localCount);
            // The whole buffer is written even for a short last chunk; the truncation below
            // removes whatever lands past the live points.
            RewriteRawDataRange(buffer, offset, localCount);
        }

        // The head must be 0 before the base call, because the base calls the virtual Read to pick
        // the new last timestamp.
        m_head = 0;
        base.SetMaxPointCount(pointCount);

        OnEndTrimming();

        m_lastTrimmingTime = DateTime.UtcNow.Ticks;
    }
}
}
