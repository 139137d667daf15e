/*
 * Keeps the newest trend points in a fixed-size in-memory list, dropping the oldest ones first
 * when an append would go past the size given to the constructor. There is no serialized cache, so
 * Length, EntrySize and every raw-data member throw NotSupportedException. The attribute type is
 * taken from appended values only while it is still unknown, and AttributeTypeChanged empties the
 * list. Closing nulls the list, which is what IsClosed checks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Ralvatix.ObjectModel.HistoricalService.Resources;
using Ralvatix.Tools;

namespace Ralvatix.ObjectModel.HistoricalService.TrendIO
{
    /// <summary>
    /// Represents bounded FIFO trend stream in memory.
    /// </summary>
    internal class QueuedMemoryTrendStream : TrendStream
    {
        // Context

        private int m_bufferSizeInPoints;
        /// <summary>
        /// Oldest point at index 0, newest at the end.
        /// </summary>
        private List<AttributeValue> m_buffer;
        private AttributeValue.TypeCode m_attributeType;

        // A constructor

        public QueuedMemoryTrendStream(int bufferSizeInPoints)
        {
            m_bufferSizeInPoints = bufferSizeInPoints;
            m_buffer = new List<AttributeValue>(bufferSizeInPoints);
        }

        // Properties

        public override bool IsClosed
        {
            get { return m_buffer == null; }
        }

        public override bool IsAttributeTypeKnown
        {
            get { return (m_attributeType != AttributeValue.TypeCode.Empty); }
        }

        public override AttributeValue.TypeCode AttributeType
        {
            get { return m_attributeType; }
        }

        public override int PointCount
        {
            // PointCount and Capacity both give the number of points held now, not the configured
            // size.
            get { return Capacity; }
        }

        public override int Capacity
        {
            get
            {
                if (m_buffer == null)
                    __TrendIOError.TrendStreamIsClosed(this);

                return m_buffer.Count;
            }
        }

        /// <summary>
        /// No byte form of the points exists, so Length and EntrySize throw NotSupportedException.
        /// </summary>
        public override long Length
        {
            get { throw new NotSupportedException(Strings.NotSupported_QueuedMemoryTrendStream); }
        }

        public override int EntrySize
        {
            get { throw new NotSupportedException(Strings.NotSupported_QueuedMemoryTrendStream); }
        }

        protected override long FirstTimestamp
        {
            get
            {
                if (m_buffer == null)
                    __TrendIOError.TrendStreamIsClosed(this);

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
                    __TrendIOError.TrendStreamIsClosed(this);

                if (m_buffer.Count > 0)
                    return m_buffer[m_buffer.Count - 1].LastChangingTime;
                else
                    return 0;
            }
        }

        // Methods

        public override void Append(AttributeValue value)
        {
            if (m_buffer == null)
                __TrendIOError.TrendStreamIsClosed(this);

            // When the list is full the oldest point is removed before the new one is added, so
            // the count stays at the configured size.
            if (m_buffer.Count == m_bufferSizeInPoints && m_buffer.Count > 0)
                m_buffer.RemoveAt(0);
            m_buffer.Add(value);

            // Only the first value fixes the type; later values do not change it.
            if (m_attributeType == AttributeValue.TypeCode.Empty)
                m_attributeType = value.ValueType;
        }

        public override void AppendRange(IList<AttributeValue> values)
        {
            if (m_buffer == null)
                __TrendIOError.TrendStreamIsClosed(this);

            if (values.Count == 0)
                return; // optimization

            // A batch at least as large as the whole buffer replaces the contents with its own
            // last m_bufferSizeInPoints values. Example: size 5 and 8 values give startIndex 3, so
            // values 3 to 7 are kept.
            if (values.Count >= m_bufferSizeInPoints)
            {
                m_buffer.Clear();

                int startIndex = values.Count - m_bufferSizeInPoints;
                for (int i = 0; i < m_bufferSizeInPoints; i++)
                    m_buffer.Add(values[startIndex + i]);
            }
            else
            {
                if (m_buffer.Count + values.Count > m_bufferSizeInPoints)
                {
                    // Removes just enough old points for the batch to fit. Example: size 5 with 4
                    // held and 3 new gives 3 - (5 - 4) = 2 removed, leaving 2 old points followed
                    // by the 3 new ones.
                    int numberOfOverflowedItems = values.Count - (m_bufferSizeInPoints - m_buffer.Count);
                    m_buffer.RemoveRange(0, numberOfOverflowedItems);

                    m_buffer.AddRange(values);
                }
                else
                {
                    m_buffer.AddRange(values);
                }
            }

            // Unlike Append, which uses the first value, this takes the type from the batch's last
            // value.
            if (m_attributeType == AttributeValue.TypeCode.Empty)
                m_attributeType = values[values.Count - 1].ValueType;
        }

        public override void AppendRawData(byte[] buffer, int pointCount, AttributeValue.TypeCode attributeType, long firstTimestamp, long lastTimestamp)
        {
            throw new NotSupportedException(Strings.NotSupported_QueuedMemoryTrendStream);
        }

        public override AttributeValue Read(int index)
        {
            if (m_buffer == null)
                __TrendIOError.TrendStreamIsClosed(this);

            return m_buffer[index];
        }

        public override AttributeValue[] ReadRange(int index, int count)
        {
            if (m_buffer == null)
                __TrendIOError.TrendStreamIsClosed(this);

            AttributeValue[] result = new AttributeValue[count];
            m_buffer.CopyTo(index, result, 0, count);
            return result;
        }

        public override int FindAtTime(DateTime timestamp)
        {
            if (m_buffer == null)
                __TrendIOError.TrendStreamIsClosed(this);

            return TrendStreamHelper.FindTrendAtTime(m_buffer, timestamp);
        }

        public override void SetMaxPointCount(int maxPointCount)
        {
            if (m_buffer == null)
                __TrendIOError.TrendStreamIsClosed(this);

            if (maxPointCount >= m_buffer.Count)
                return; // optimization

            // Drops the oldest points now; later appends are still bounded by the constructor
            // size, not by maxPointCount.
            m_buffer.RemoveRange(0, m_buffer.Count - maxPointCount);
        }

        public override void AttributeTypeChanged(AttributeValue.TypeCode newAttributeType)
        {
            m_attributeType = newAttributeType;
            // Every stored point is discarded along with the old type.
            m_buffer.Clear();
        }
        
        public override void Flush()
        {
        }

        protected override void ReadRawDataRange(byte[] buffer, int pointIndex, int pointCount)
        {
            throw new NotSupportedException(Strings.NotSupported_QueuedMemoryTrendStream);
        }

        protected override void RewriteRawDataRange(byte[] buffer, int pointIndex, int pointCount)
        {
            throw new NotSupportedException(Strings.NotSupported_QueuedMemoryTrendStream);
        }

        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing)
                {
                    if (m_buffer != null)
                        m_buffer.Clear();
                }
            }
            finally
            {
                // Runs even if clearing throws, so the stream reads as closed afterwards.
                m_buffer = null;

                base.Dispose(disposing);
            }
        }
    }
}
