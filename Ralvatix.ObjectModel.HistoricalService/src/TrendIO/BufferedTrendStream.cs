/*
 * Wraps a base TrendStream so that appended points are held in memory and written to it in
 * batches. Each point goes into a ring buffer, which also keeps recently saved points for reads,
 * and into a MemoryTrendStream that holds the encoded unsaved points. Flush hands that stream's
 * raw bytes to the base stream in one AppendRawData call. Reads and searches map logical indexes
 * so the buffer covers the newest points and older ones come from the base stream. The m_buffer
 * lock guards buffer state and SyncRoot guards the base stream, and wherever both are held
 * m_buffer is taken first.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;
using Ralvatix.Tools;
using Ralvatix.ObjectModel.HistoricalService.Resources;
using Ralvatix.ObjectModel.HistoricalService.TrendIO.TrendStreams;

namespace Ralvatix.ObjectModel.HistoricalService.TrendIO
{
	/// <summary>
	/// Поток трендов, накапливающий добавляемые точки в буфере памяти перед записью в базовый поток.
	/// </summary>
	internal sealed class BufferedTrendStream : TrendStream
	{
		#region Поля

		/// <summary>
		/// Percent of the buffer size that unsaved points must reach before BufferFilling is
		/// raised.
		/// </summary>
		private static readonly int BufferFillThresholdPercent = 95;

		private EventHandler m_bufferFilling;
		private TrendStream m_trendStream;
		private TrendBuffer<AttributeValue> m_buffer;
		private MemoryTrendStream m_cachedBufferTrendStream;
		private volatile AttributeValue.TypeCode m_attributeType;
		private int m_bufferFillThreshold;
		private volatile int m_storePointCount;
		/// <summary>
		/// Points appended since the last flush; these are always the newest entries of the ring
		/// buffer.
		/// </summary>
		private volatile int m_nonSavedPointCount;
		/// <summary>
		/// Zero means no point has been appended yet; the first append fills it.
		/// </summary>
		private long m_firstTimestamp;
		private long m_lastTimestamp;
		/// <summary>
		/// True between the base stream's BeginTrimming and EndTrimming events. It suppresses
		/// BufferFilling and makes Flush return without writing.
		/// </summary>
		private volatile bool m_processingTrim;
		private object m_flushSyncRoot;
		private volatile bool m_closed;
		#endregion

		#region События

		/// <summary>
		/// Возникает, когда буфер заполнен несохраненными точками до порогового значения.
		/// </summary>
		public event EventHandler BufferFilling
		{
			// Both accessors lock on the instance while the delegate is combined or removed.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				m_bufferFilling += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				m_bufferFilling -= value;
			}
		}
		#endregion

		#region Конструктор

		/// <summary>
		/// Создает буферизованный поток поверх потока <paramref name="trendStream"/>.
		/// </summary>
		/// <param name="trendStream">Базовый поток трендов.</param>
		/// <param name="bufferSizeInPoints">Размер буфера в точках.</param>
		public BufferedTrendStream(TrendStream trendStream, int bufferSizeInPoints)
		{
			m_trendStream = trendStream;
			// Empty marks the type as unknown until the first appended point supplies it.
			m_attributeType = trendStream.IsAttributeTypeKnown ? trendStream.AttributeType : AttributeValue.TypeCode.Empty;
			m_buffer = new TrendBuffer<AttributeValue>(bufferSizeInPoints);
			m_cachedBufferTrendStream = new MemoryTrendStream(bufferSizeInPoints);
			// Integer arithmetic truncates: 1000 points give 95 * 1000 / 100 = 950, and 10 points
			// give 950 / 100 = 9.
			m_bufferFillThreshold = BufferFillThresholdPercent * bufferSizeInPoints / 100;
			// Base stream count, refreshed after each flush. Together with the buffer counts it
			// locates the buffer's first slot among logical indexes.
			m_storePointCount = trendStream.PointCount;
			m_nonSavedPointCount = 0;

			// These handlers set and clear m_processingTrim.
			trendStream.BeginTrimming += new EventHandler(OnBeginBaseStreamTrimming);
			trendStream.EndTrimming += new EventHandler(OnEndBaseStreamTrimming);
		}
		#endregion

		#region Свойства

		public override bool IsClosed
		{
			get { return m_closed; }
		}

		public override bool IsAttributeTypeKnown
		{
			get { return m_attributeType != AttributeValue.TypeCode.Empty; }
		}

		public override AttributeValue.TypeCode AttributeType
		{
			get { return m_attributeType; }
		}

		public override int PointCount
		{
			get
			{
				if (m_closed)
				{
					__TrendIOError.TrendStreamIsClosed(this);
				}

				lock (m_buffer)
				{
					// With 100 points stored and 3 unsaved the stream reports 103.
					return m_storePointCount + m_nonSavedPointCount;
				}
			}
		}

		public override int Capacity
		{
			get
			{
				if (m_closed)
				{
					__TrendIOError.TrendStreamIsClosed(this);
				}

				// Capacity and Length describe the base stream only and do not include points
				// still in the buffer.
				return m_trendStream.Capacity;
			}
		}

		public override long Length
		{
			get
			{
				if (m_closed)
				{
					__TrendIOError.TrendStreamIsClosed(this);
				}

				return m_trendStream.Length;
			}
		}

		public override int EntrySize
		{
			get { return m_trendStream.EntrySize; }
		}

		/// <summary>
		/// Объект синхронизации сброса буфера.
		/// </summary>
		public object FlushSyncRoot
		{
			get
			{
				if (m_flushSyncRoot == null)
				{
					// Concurrent first calls may each create an object, but CompareExchange keeps
					// only the first one stored, so every caller gets the same lock object.
					Interlocked.CompareExchange(ref m_flushSyncRoot, new object(), null);
				}

				return m_flushSyncRoot;
			}
		}

		protected override long FirstTimestamp
		{
			get { return m_firstTimestamp; }
		}

		protected override long LastTimestamp
		{
			get { return m_lastTimestamp; }
		}
		#endregion

		#region Методы открытые

		public override void Append(AttributeValue value)
		{
			if (m_closed)
			{
				__TrendIOError.TrendStreamIsClosed(this);
			}

			lock (m_buffer)
			{
				// The point is added to the ring buffer, for reads, and to the cached stream, for
				// the next Flush, under the same lock, so both hold the same unsaved points.
				m_nonSavedPointCount++;
				m_buffer.Add(value);
				m_cachedBufferTrendStream.Append(value);

				if (m_attributeType == AttributeValue.TypeCode.Empty)
				{
					m_attributeType = value.ValueType;
				}

				if (m_firstTimestamp == 0L)
				{
					m_firstTimestamp = value.LastChangingTime;
				}

				m_lastTimestamp = value.LastChangingTime;

				// Raised while m_buffer is still locked, so handlers run while other appends and
				// reads wait. It fires again on every append at or past the threshold until a
				// flush lowers the count.
				if (m_nonSavedPointCount >= m_bufferFillThreshold && !m_processingTrim)
				{
					RaiseBufferFilling();
				}
			}
		}

		public override void AppendRange(IList<AttributeValue> values)
		{
			if (m_closed)
			{
				__TrendIOError.TrendStreamIsClosed(this);
			}

			// An empty batch returns before locking, changing nothing and raising no event.
			if (values.Count == 0)
			{
				return;
			}

			lock (m_buffer)
			{
				m_buffer.AddRange(values);
				m_cachedBufferTrendStream.AppendRange(values);
				m_nonSavedPointCount += values.Count;

				if (m_attributeType == AttributeValue.TypeCode.Empty)
				{
					// The type is taken from the first value of the batch, as in Append and as
					// the cached stream encodes it.
					m_attributeType = values[0].ValueType;
				}

				if (m_firstTimestamp == 0L)
				{
					m_firstTimestamp = values[0].LastChangingTime;
				}

				m_lastTimestamp = values[values.Count - 1].LastChangingTime;

				if (m_nonSavedPointCount >= m_bufferFillThreshold && !m_processingTrim)
				{
					RaiseBufferFilling();
				}
			}
		}

		public override void AppendRawData(byte[] buffer, int pointCount, AttributeValue.TypeCode attributeType, long firstTimestamp, long lastTimestamp)
		{
			throw new NotSupportedException(Strings.NotSupported_BufferedTrendStream);
		}

		public override AttributeValue Read(int pointIndex)
		{
			if (m_closed)
			{
				__TrendIOError.TrendStreamIsClosed(this);
			}

			lock (m_buffer)
			{
				// The buffer's first slot is logical index storeCount minus the saved points still
				// in the ring. For example, 100 stored and 10 buffered, 3 of them unsaved, gives
				// 100 - 7 = 93, so indexes 93 to 102 are served from slots 0 to 9.
				int bufferStartIndex = m_storePointCount - (m_buffer.Count - m_nonSavedPointCount);
				if (pointIndex > bufferStartIndex - 1)
				{
					return m_buffer[pointIndex - bufferStartIndex];
				}
			}

			// Older indexes are read from the base stream under SyncRoot, after the buffer lock
			// has been released.
			lock (SyncRoot)
			{
				return m_trendStream.Read(pointIndex);
			}
		}

		public override AttributeValue[] ReadRange(int index, int count)
		{
			if (m_closed)
			{
				__TrendIOError.TrendStreamIsClosed(this);
			}

			int storeIndex = -1;
			int storeCount = 0;
			int bufferIndex = -1;
			int bufferCount = 0;

			// These flags record which locks are held, so the finally block releases exactly those
			// if a read throws.
			bool bufferLocked = false;
			bool storeLocked = false;
			try
			{
				Monitor.Enter(m_buffer);
				bufferLocked = true;
				int bufferStartIndex = m_storePointCount - (m_buffer.Count - m_nonSavedPointCount);
				// With the buffer starting at 93, a request for index 90 and count 8 takes 3
				// points (90 to 92) from the base stream and 5 (93 to 97) from the buffer.
				if (index < bufferStartIndex)
				{
					Monitor.Enter(SyncRoot);
					storeLocked = true;
					storeIndex = index;
					// When the whole range lies before the buffer, the buffer lock is released
					// early and only SyncRoot stays held for the base read.
					if (index + count < bufferStartIndex)
					{
						storeCount = count;
						Monitor.Exit(m_buffer);
						bufferLocked = false;
					}
					else
					{
						storeCount = bufferStartIndex - storeIndex;
						bufferIndex = bufferStartIndex;
						bufferCount = count - storeCount;
					}
				}
				else
				{
					bufferIndex = index;
					bufferCount = count;
				}

				AttributeValue[] result = new AttributeValue[count];
				int copiedCount = 0;

				if (storeIndex != -1)
				{
					AttributeValue[] storedValues = m_trendStream.ReadRange(storeIndex, storeCount);
					Array.Copy(storedValues, result, storedValues.Length);
					copiedCount = storedValues.Length;
					Monitor.Exit(SyncRoot);
					storeLocked = false;
				}

				if (bufferIndex != -1)
				{
					// Following TrendBuffer.CopyTo's argument order, this copies from buffer slot
					// bufferIndex - bufferStartIndex into result starting after the stored values
					// already copied.
					m_buffer.CopyTo(copiedCount, result, bufferIndex - bufferStartIndex, bufferCount);
					Monitor.Exit(m_buffer);
					bufferLocked = false;
				}

				return result;
			}
			finally
			{
				if (storeLocked)
				{
					Monitor.Exit(SyncRoot);
				}

				if (bufferLocked)
				{
					Monitor.Exit(m_buffer);
				}
			}
		}

		public override int FindAtTime(DateTime timestamp)
		{
			if (m_closed)
			{
				__TrendIOError.TrendStreamIsClosed(this);
			}

			// Nothing is stored or buffered, so -1 is returned without searching.
			if (PointCount == 0)
			{
				return -1;
			}

			int bufferResult;
			bool searchInStore;

			lock (m_buffer)
			{
				bufferResult = FindAtTimeInBuffer(timestamp);
				if (bufferResult >= 0)
				{
					return bufferResult;
				}

				// An insertion point at or before the buffer's first logical index means the time
				// precedes the buffered points, so the base stream is searched instead.
				int insertIndex = ~bufferResult;
				searchInStore = insertIndex <= m_storePointCount - (m_buffer.Count - m_nonSavedPointCount);
			}

			if (!searchInStore)
			{
				// The time falls inside or after the buffered range, so the buffer's complemented
				// insertion index is returned.
				return bufferResult;
			}

			lock (SyncRoot)
			{
				return m_trendStream.FindAtTime(timestamp);
			}
		}

		public override void SetMaxPointCount(int maxPointCount)
		{
			if (m_closed)
			{
				__TrendIOError.TrendStreamIsClosed(this);
			}

			lock (SyncRoot)
			{
				m_trendStream.SetMaxPointCount(maxPointCount);
			}
		}

		public override void AttributeTypeChanged(AttributeValue.TypeCode newAttributeType)
		{
			// Both locks are taken in the usual order. Buffer, cached stream, base stream, counts
			// and timestamps all restart empty for the new type.
			lock (m_buffer)
			{
				lock (SyncRoot)
				{
					m_attributeType = newAttributeType;
					m_buffer.Clear();
					m_nonSavedPointCount = 0;
					m_cachedBufferTrendStream.AttributeTypeChanged(newAttributeType);
					m_trendStream.AttributeTypeChanged(newAttributeType);
					m_storePointCount = 0;
					m_firstTimestamp = 0L;
					m_lastTimestamp = 0L;
				}
			}
		}

		public override void Flush()
		{
			if (m_closed)
			{
				__TrendIOError.TrendStreamIsClosed(this);
			}

			// While the base stream is trimming, unsaved points stay in memory until a later
			// Flush.
			if (m_processingTrim)
			{
				return;
			}

			byte[] rawData;
			int pointCount;
			AttributeValue.TypeCode attributeType;
			long firstTimestamp;
			long lastTimestamp;

			lock (m_buffer)
			{
				if (m_nonSavedPointCount == 0)
				{
					return;
				}

				// The bytes are cloned under the lock so that appends made during the base write
				// do not change the batch being saved.
				rawData = (byte[])m_cachedBufferTrendStream.GetBuffer().Clone();
				pointCount = m_nonSavedPointCount;
				// Type and first timestamp come from the first unsaved point, which the cached
				// stream holds even when the ring has overwritten it; the last timestamp from the
				// last slot.
				AttributeValue firstUnsaved = m_cachedBufferTrendStream.Read(0);
				attributeType = firstUnsaved.ValueType;
				firstTimestamp = firstUnsaved.LastChangingTime;
				lastTimestamp = m_buffer[m_buffer.Count - 1].LastChangingTime;
			}

			// Only SyncRoot is held during the base write, so appends to the buffer can continue
			// meanwhile.
			lock (SyncRoot)
			{
				m_trendStream.AppendRawData(rawData, pointCount, attributeType, firstTimestamp, lastTimestamp);
			}

			lock (m_buffer)
			{
				// If points arrived during the write (for example 5 in the batch and 7 unsaved
				// now), the newest 2 are taken from the ring's tail. The cached stream is set to
				// zero points and refilled with just those 2.
				if (m_nonSavedPointCount > pointCount)
				{
					IList<AttributeValue> newValues = m_buffer.GetRange(m_buffer.Count - (m_nonSavedPointCount - pointCount), m_nonSavedPointCount - pointCount);
					m_cachedBufferTrendStream.SetMaxPointCount(0);
					m_nonSavedPointCount = newValues.Count;
					m_cachedBufferTrendStream.AppendRange(newValues);
				}
				else
				{
					m_nonSavedPointCount = 0;
					m_cachedBufferTrendStream.SetMaxPointCount(0);
				}

				// Recomputes where the buffer starts now that the flushed points belong to the
				// base stream.
				m_storePointCount = m_trendStream.PointCount;
			}
		}
		#endregion

		#region Методы защищенные

		protected override void ReadRawDataRange(byte[] buffer, int pointIndex, int pointCount)
		{
			// Raw-level access is not offered by the buffered stream; AppendRawData and
			// RewriteRawDataRange refuse it the same way.
			throw new NotSupportedException(Strings.NotSupported_BufferedTrendStream);
		}

		protected override void RewriteRawDataRange(byte[] buffer, int pointIndex, int pointCount)
		{
			throw new NotSupportedException(Strings.NotSupported_BufferedTrendStream);
		}

		protected override void Dispose(bool disposing)
		{
			// FlushSyncRoot, then m_buffer, then SyncRoot. The nested Flush takes the same locks
			// again, which Monitor allows for the thread that already holds them.
			lock (FlushSyncRoot)
			{
				lock (m_buffer)
				{
					lock (SyncRoot)
					{
						try
						{
							if (disposing)
							{
								Flush();
								m_buffer.Clear();
								m_cachedBufferTrendStream.Close();
								m_trendStream.Close();
							}
						}
						finally
						{
							// Runs even if Flush or a Close throws, so the stream is always marked
							// closed afterwards.
							base.Dispose(disposing);
							m_closed = true;
						}
					}
				}
			}
		}
		#endregion

		#region Методы закрытые

		/// <summary>
		/// Binary search over buffer slots by timestamp, using the same coordinated comparison as
		/// TrendStreamHelper.FindTrendAtTime. Results are shifted into logical indexes.
		/// </summary>
		private int FindAtTimeInBuffer(DateTime timestamp)
		{
			int lowerIndex = 0;
			int upperIndex = m_buffer.Count - 1;

			while (lowerIndex <= upperIndex)
			{
				int middleIndex = lowerIndex + ((upperIndex - lowerIndex) >> 1);
				DateTime trendTimestamp = DateTimeHelper.AttributeLastChangingTime(m_buffer[middleIndex].LastChangingTime);
				int comparisonResult = DateTimeHelper.CoordinatedCompare(trendTimestamp, timestamp);
				if (comparisonResult == 0)
				{
					return middleIndex + m_storePointCount - (m_buffer.Count - m_nonSavedPointCount);
				}
				else if (comparisonResult < 0)
				{
					lowerIndex = middleIndex + 1;
				}
				else
				{
					upperIndex = middleIndex - 1;
				}
			}

			// The insertion slot is shifted by the buffer's first logical index before being
			// complemented. For example, slot 0 with the buffer at 93 returns ~93.
			return ~(lowerIndex + m_storePointCount - (m_buffer.Count - m_nonSavedPointCount));
		}

		private void RaiseBufferFilling()
		{
			// With no subscribers nothing happens.
			if (m_bufferFilling != null)
			{
				m_bufferFilling(this, EventArgs.Empty);
			}
		}

		private void OnBeginBaseStreamTrimming(object sender, EventArgs e)
		{
			m_processingTrim = true;
		}

		private void OnEndBaseStreamTrimming(object sender, EventArgs e)
		{
			m_processingTrim = false;
		}
		#endregion
	}
}
