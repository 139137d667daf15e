/*
 * Keeps a trend entirely in memory as a list of attribute values, with a second list holding the
 * time each point was last appended or read. Appends add to both lists and then, at most once
 * every two minutes, drop the oldest points whose last access is more than two minutes old. Reads
 * refresh the access time of the points they return, so points that are still being read stay in
 * memory. The stream counts as closed once Dispose sets the value list to null. Raw byte access,
 * Length and EntrySize are not supported and throw NotSupportedException.
 */
namespace Ralvatix.ObjectModel.HistoricalService.TrendIO
{
using System;
using System.Collections.Generic;
using Ralvatix.ObjectModel.HistoricalService;
using Ralvatix.Tools;

internal class OnlineTrendStream : TrendStream
{
    /// <summary>
    /// A point becomes removable once its last append or read is older than now minus this span.
    /// </summary>
    private static readonly TimeSpan ObsolescenceTime = new TimeSpan(0, 2, 0);
    /// <summary>
    /// Minimum gap between two scans for old points; scans run only from Append and AppendRange, so
    /// a stream that is only read never shrinks.
    /// </summary>
    private static readonly TimeSpan ObsolescenceCheckPeriod = new TimeSpan(0, 2, 0);

    /// <summary>
    /// Parallel to m_lastAccessTimes: entry i of one belongs to entry i of the other, so every add,
    /// remove or clear must be made on both lists. Null means the stream is closed.
    /// </summary>
    private List<AttributeValue> m_buffer;
    private List<DateTime> m_lastAccessTimes;
    /// <summary>
    /// Set at construction, so the first scan cannot remove anything until two minutes after the
    /// stream is created.
    /// </summary>
    private DateTime m_lastObsolescenceCheckTime;
    /// <summary>
    /// Taken from the first appended value and kept until AttributeTypeChanged replaces it.
    /// </summary>
    private AttributeValue.TypeCode m_attributeType;

    public OnlineTrendStream()
    {
        m_buffer = new List<AttributeValue>();
        m_lastAccessTimes = new List<DateTime>();

        m_lastObsolescenceCheckTime = DateTime.UtcNow;
    }


    public override bool IsClosed
    {
        get { return m_buffer == null; }
    }

    public override bool IsAttributeTypeKnown
    {
        get { return m_attributeType != AttributeValue.TypeCode.None; }
    }

    public override AttributeValue.TypeCode AttributeType
    {
        get { return m_attributeType; }
    }

    /// <summary>
    /// There is no dead region in memory, so the point count equals the buffer length.
    /// </summary>
    public override int PointCount
    {
        get { return this.Capacity; }
    }

    public override int Capacity
    {
        get
        {
            if (m_buffer == null)
                TrendIOError.TrendStreamIsClosed(this);

            return m_buffer.Count;
        }
    }

    public override long Length
    {
        get { throw new NotSupportedException(HistoricalService.Resources.Strings.NotSupported_OnlineTrendStream); }
    }

    public override int EntrySize
    {
        get { throw new NotSupportedException(HistoricalService.Resources.Strings.NotSupported_OnlineTrendStream); }
    }

    /// <summary>
    /// An empty buffer reports 0 rather than failing, and LastTimestamp does the same.
    /// </summary>
    protected override long FirstTimestamp
    {
        get
        {
            if (m_buffer == null)
                TrendIOError.TrendStreamIsClosed(this);

            if (m_buffer.Count > 0)
                return m_buffer[0].LastChangingTime;
            else
                return 0;
        }
    }

    protected override long LastTimestamp
    {
        get
        {
            if (m_buffer == null)
                TrendIOError.TrendStreamIsClosed(this);

            if (m_buffer.Count > 0)
                return m_buffer[m_buffer.Count - 1].LastChangingTime;
            else
                return 0;
        }
    }


    public override void Append(AttributeValue value)
    {
        if (m_buffer == null)
            TrendIOError.TrendStreamIsClosed(this);

        m_buffer.Add(value);
        m_lastAccessTimes.Add(DateTime.UtcNow);

        if (m_attributeType == AttributeValue.TypeCode.None)
            m_attributeType = value.ValueType;

        // The scan removes points from the front, so after this call every remaining index may be
        // lower by the number of points removed.
        CheckObsoletePoints();
    }

    public override void AppendRange(IList<AttributeValue> values)
    {
        if (m_buffer == null)
            TrendIOError.TrendStreamIsClosed(this);

        // An empty list leaves the access times and the attribute type untouched.
        if (values.Count == 0)
            return;

        m_buffer.AddRange(values);

        // Обновляем время наиболее свежего доступа массива точек
        DateTime now = DateTime.UtcNow;
        // All points of the batch get the same access time, so a later scan keeps or drops them
        // together.
        for (int i = 0; i < values.Count; i++)
            m_lastAccessTimes.Add(now);

        // Only the first element decides the type; later elements are not checked against it.
        if (m_attributeType == AttributeValue.TypeCode.None)
            m_attributeType = values[0].ValueType;

        CheckObsoletePoints();
    }

    public override void AppendRawData(byte[] buffer, int pointCount, AttributeValue.TypeCode attributeType, long firstTimestamp, long lastTimestamp)
    {
        throw new NotSupportedException(HistoricalService.Resources.Strings.NotSupported_OnlineTrendStream);
    }

    public override AttributeValue Read(int index)
    {
        if (m_buffer == null)
            TrendIOError.TrendStreamIsClosed(this);

        // Refreshing the access time also protects every point after this one, because the scan
        // stops at the first recent point it finds.
        m_lastAccessTimes[index] = DateTime.UtcNow;

        return m_buffer[index];
    }

    public override AttributeValue[] ReadRange(int index, int count)
    {
        if (m_buffer == null)
            TrendIOError.TrendStreamIsClosed(this);

        AttributeValue[] result = new AttributeValue[count];
        m_buffer.CopyTo(index, result, 0, count);

        // Обновляем время наиболее свежего доступа массива точек
        DateTime now = DateTime.UtcNow;
        for (int i = 0; i < count; i++)
            m_lastAccessTimes[index + i] = now;

        return result;
    }

    public override int FindAtTime(DateTime timestamp)
    {
        if (m_buffer == null)
            TrendIOError.TrendStreamIsClosed(this);

        // The search runs directly over the in-memory list of values.
        return TrendStreamHelper.FindTrendAtTime(m_buffer, timestamp);
    }
    
    /// <summary>
    /// Keeps the newest maxPointCount points by cutting from the front. For example, 10 points with
    /// a maximum of 4 lose the first 6.
    /// </summary>
    public override void SetMaxPointCount(int maxPointCount)
    {
        if (m_buffer == null)
            TrendIOError.TrendStreamIsClosed(this);

        if (maxPointCount >= m_buffer.Count)
            return;

        m_buffer.RemoveRange(0, m_buffer.Count - maxPointCount);
        m_lastAccessTimes.RemoveRange(0, m_lastAccessTimes.Count - maxPointCount);
    }

    /// <summary>
    /// Drops every stored point, because values of the old type cannot be mixed with the new one,
    /// and restarts the two-minute scan timer.
    /// </summary>
    public override void AttributeTypeChanged(AttributeValue.TypeCode newAttributeType)
    {
        m_attributeType = newAttributeType;
        m_buffer.Clear();
        m_lastAccessTimes.Clear();

        m_lastObsolescenceCheckTime = DateTime.UtcNow;
    }

    /// <summary>
    /// There is no backing store, so flushing has nothing to write.
    /// </summary>
    public override void Flush()
    {
    }

    protected override void ReadRawDataRange(byte[] buffer, int pointIndex, int pointCount)
    {
        throw new NotSupportedException(HistoricalService.Resources.Strings.NotSupported_OnlineTrendStream);
    }

    protected override void RewriteRawDataRange(byte[] buffer, int pointIndex, int pointCount)
    {
        throw new NotSupportedException(HistoricalService.Resources.Strings.NotSupported_OnlineTrendStream);
    }

    protected override void Dispose(bool disposing)
    {
        try
        {
            if (m_buffer != null)
                m_buffer.Clear();
        }
        finally
        {
            // Setting the buffer to null is what makes IsClosed true and makes the other members
            // report a closed stream.
            m_buffer = null;

            base.Dispose(disposing);
        }
    }


    /// <summary>
    /// Removes only a leading run of old points. With a cutoff of now minus 2 minutes and access
    /// ages of 5, 3, 1 and 4 minutes, the loop stops at index 2 and removes two points; the
    /// 4-minute point stays because the scan has already stopped.
    /// </summary>
    private void CheckObsoletePoints()
    {
        DateTime now = DateTime.UtcNow;

        // Fewer than two minutes since the last scan means nothing is checked, whatever the ages
        // of the points.
        if (now - m_lastObsolescenceCheckTime < ObsolescenceCheckPeriod)
            return;

        // Удаляем наиболее старые ненужные точки

        int i;
        DateTime obsolescenceTime = now - ObsolescenceTime;
        for (i = 0; i < m_lastAccessTimes.Count; i++)
        {
            if (m_lastAccessTimes[i] > obsolescenceTime)
                break;
        }

        // Nothing is removed when the very first point is still recent.
        if (i != 0)
        {
            m_buffer.RemoveRange(0, i);
            m_lastAccessTimes.RemoveRange(0, i);
        }

        m_lastObsolescenceCheckTime = now;
    }
}
}
