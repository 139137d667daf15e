/*
 * Keeps a trend of AttributeValue points in memory twice over: as a list used for reads and time
 * searches, and as a MemoryStream into which a BinaryTrendFormatter serializes each point as it is
 * appended, so GetBuffer can return the serialized form at any time. The formatter is created from
 * the first appended value's ValueType, or by AttributeTypeChanged. The list and the cache are
 * kept in step: every append writes to both, and trimming rebuilds the cache from the points left
 * in the list. Closing nulls the list, which is what IsClosed tests, and raw byte access is not
 * supported.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Ralvatix.ObjectModel.HistoricalService.Resources;
using Ralvatix.Tools;

namespace Ralvatix.ObjectModel.HistoricalService.TrendIO
{
	/// <summary>
	/// Represents bounded tread stream in memory.
	/// </summary>
	internal class MemoryTrendStream : TrendStream
	{
        // Context data

        private List<AttributeValue> m_buffer;

        /// <summary>
        /// Serialized copy of m_buffer in the same order; its byte length is what Length reports.
        /// </summary>
        private MemoryStream m_cacheStream;
        private BinaryWriter m_cacheWriter;
        /// <summary>
        /// Stays null until the attribute type is known, so EntrySize is 0 and no bytes are written
        /// before the first point or a type change.
        /// </summary>
        private BinaryTrendFormatter m_cacheFormatter;
        /// <summary>
        /// Empty until the first appended value or AttributeTypeChanged sets it.
        /// </summary>
        private AttributeValue.TypeCode  m_attributeType;

        // A constructor

        public MemoryTrendStream(int inititalCapacity)
        {
            m_buffer = new List<AttributeValue>(inititalCapacity);

            m_cacheStream = new MemoryStream();
            m_cacheWriter = new BinaryWriter(m_cacheStream, BinaryTrendFormatter.Encoding);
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
            // Capacity reports the number of stored points, not the list's preallocated size
            // passed to the constructor.
            get { return this.Capacity; }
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

        public override long Length
        {
            get
            {
                if (m_buffer == null)
                    __TrendIOError.TrendStreamIsClosed(this);

                return m_cacheStream.Length;
            }
        }

        public override int EntrySize
        {
            get
            {
                if (m_cacheFormatter == null)
                    return 0;

                return m_cacheFormatter.EntrySize;
            }
        }

        protected override long FirstTimestamp
        {
            get
            {
                if (m_buffer == null)
                    __TrendIOError.TrendStreamIsClosed(this);

                // An empty stream reports 0 as its first timestamp; LastTimestamp does the same.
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

        public byte[] GetBuffer()
        {
            if (m_buffer == null)
                __TrendIOError.TrendStreamIsClosed(this);

            if (m_buffer.Count == 0)
                return new byte[0];

            // MemoryStream.GetBuffer returns the whole internal array, which can be longer than
            // the written data, so only Length bytes are copied into a new array that belongs to
            // the caller.
            byte[] result = new byte[m_cacheStream.Length];
            Array.Copy(m_cacheStream.GetBuffer(), result, m_cacheStream.Length);

            return result;
        }

		public override void Append(AttributeValue value)
		{
            if (m_buffer == null)
                __TrendIOError.TrendStreamIsClosed(this);

			m_buffer.Add(value);

            // The writer writes at the stream's current position; seeking to the end first makes
            // the new entry follow the bytes already cached.
            m_cacheStream.Seek(0, SeekOrigin.End);
            WriteToCache(value);
		}

        public override void AppendRange(IList<AttributeValue> values)
        {
            if (m_buffer == null)
                __TrendIOError.TrendStreamIsClosed(this);

            if (values.Count == 0)
                return; // optimization

            // The list is extended first, then each value is serialized in the same order so list
            // index and cache entry stay aligned.
            m_buffer.AddRange(values);

            m_cacheStream.Seek(0, SeekOrigin.End);
            foreach (AttributeValue value in values)
                WriteToCache(value);
        }

        /// <summary>
        /// Raw byte ranges cannot be appended, read or rewritten on this stream; the three raw-data
        /// members always throw NotSupportedException.
        /// </summary>
        public override void AppendRawData(byte[] buffer, int pointCount, AttributeValue.TypeCode attributeType, long firstTimestamp, long lastTimestamp)
        {
            throw new NotSupportedException(Strings.NotSupported_MemoryTrendStream);
        }

		public override AttributeValue Read(int index)
		{
            if (m_buffer == null)
                __TrendIOError.TrendStreamIsClosed(this);

            // An index outside the stored points fails in the List indexer.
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

            // Drops the oldest points from the front. Example: with 10 stored points and
            // maxPointCount 4, 6 are removed, leaving the newest 4.
            m_buffer.RemoveRange(0, m_buffer.Count - maxPointCount);

            // Recreate cache:

            int prevCapacity = m_cacheStream.Capacity;
            // Bytes cannot be cut from the front of the cache in place, so a new stream with the
            // old capacity replaces it and the remaining points are serialized again with the
            // existing formatter; closing the old writer also closes the old stream.
            m_cacheWriter.Close();
            m_cacheStream = new MemoryStream(prevCapacity);
            m_cacheWriter = new BinaryWriter(m_cacheStream, BinaryTrendFormatter.Encoding);

            foreach (AttributeValue item in m_buffer)
                m_cacheFormatter.Write(m_cacheWriter, item);
        }

        /// <summary>
        /// Discards every stored point and starts an empty cache with a formatter for the new type,
        /// so entries of two types never share the cache.
        /// </summary>
        public override void AttributeTypeChanged(AttributeValue.TypeCode newAttributeType)
        {
            m_attributeType = newAttributeType;

            m_buffer.Clear();

            m_cacheStream = new MemoryStream();
            m_cacheWriter = new BinaryWriter(m_cacheStream, BinaryTrendFormatter.Encoding);
            m_cacheFormatter = new BinaryTrendFormatter(newAttributeType);
        }

        public override void Flush()
        {
        }
        
        protected override void ReadRawDataRange(byte[] buffer, int pointIndex, int pointCount)
        {
            throw new NotSupportedException(Strings.NotSupported_MemoryTrendStream);
        }

        protected override void RewriteRawDataRange(byte[] buffer, int pointIndex, int pointCount)
        {
            throw new NotSupportedException(Strings.NotSupported_MemoryTrendStream);
        }

        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing)
                {
                    // Dipose managed resources

                    if (m_buffer != null)
                        m_buffer.Clear();

                    if (m_cacheWriter != null)
                        m_cacheWriter.Close();
                }
            }
            finally
            {
                // These assignments run even if clearing or closing throws, so IsClosed reports
                // true afterwards.
                m_buffer = null;
                m_cacheStream = null;
                m_cacheWriter = null;
                m_cacheFormatter = null;

                base.Dispose(disposing);
            }
        }

        private void WriteToCache(AttributeValue value)
        {
            // The first value's ValueType fixes the type and formatter for all later values until
            // AttributeTypeChanged replaces them.
            if (m_attributeType == AttributeValue.TypeCode.Empty)
            {
                // Define attribute type from first value

                m_attributeType = value.ValueType;
                m_cacheFormatter = new BinaryTrendFormatter(m_attributeType);
            }

            m_cacheFormatter.Write(m_cacheWriter, value);
        }
    }
}
