using System;
using System.Collections.Generic;
using Ralvatix.Tools.Resources;

namespace Ralvatix.Tools.HistoryDataStorage.TrendProcessing
{
	/// <summary>
	/// The object that buffers trend data
	/// It has temporal nature of storing data ,while they are not stored to permanent storage.
	/// This is done so that when writing data to storage lower overhead on the FLASH memory consumption.
	/// </summary>
	internal sealed class TrendBuffer<T> where T : struct, ITimed
	{
		/// <summary>
		/// Gets the count of data in the buffer
		/// </summary>
		public Int32 Count
		{
			get
			{
				return m_innerList.Count;
			}
		}

		/// <summary>
		/// Gets or sets the the maximum number of elements in the buffer.
		/// </summary>
		public Int32 Capacity
		{
			get
			{
				return m_capacity;
			}
			set
			{
				// The check reads the old capacity, not the incoming value.
				if (m_capacity < 0)
				{
					const String parameterName = "value";
					throw new ArgumentOutOfRangeException(parameterName);
				}

				// New points are flushed first so resizing the list cannot lose unwritten data.
				Flush();
				m_capacity = value;
				m_innerList.Capacity = value;
			}
		}

		/// <summary>
		/// The maximum number of elements that buffer can contain.
		/// </summary>
		private Int32 m_capacity;

		/// <summary>
		/// The solid buffer
		/// </summary>
		private CircleList<T> m_innerList;

		/// <summary>
		/// The gateway for storage operations
		/// </summary>
		private readonly IHistoryDataStorageGateway<T> m_storageGateway;

		/// <summary>
		///  The count of newbee points
		/// </summary>
		private Int32 m_newPointCount;

		/// <summary>
		/// Initializes a new instance of the <see cref="TrendBuffer{T}"/> class.
		/// </summary>
		/// <param name="storageGateway">The storage adapter.</param>
		/// <param name="capacity">The capacity of the buffer.</param>
		public TrendBuffer(IHistoryDataStorageGateway<T> storageGateway, Int32 capacity)
		{
			m_storageGateway = storageGateway;
			m_capacity = capacity;
			m_newPointCount = 0;
			Initialize();
		}

		/// <summary>
		/// Initializes this instance.
		/// </summary>
		private void Initialize()
		{
			List<T> buffer;
			try
			{
				// A reverse read from MaxValue to MinValue returns the newest points, up to the
				// capacity. They are reversed so the list runs oldest first.
				buffer = new List<T>(m_storageGateway.ReadRaw(DateTime.MaxValue, DateTime.MinValue, m_capacity, true));
				buffer.Reverse();
			}
			catch
			{
				// Any read failure leaves the buffer empty instead of failing construction.
				buffer = new List<T>();
			}
			m_innerList = new CircleList<T>(buffer, m_capacity);
		}

		/// <summary>
		/// Gets the value for point at index.
		/// </summary>
		/// <param name="i">The index of the point.</param>
		public T this[Int32 i]
		{
			get
			{
				return m_innerList[i];
			}
		}

		/// <summary>
		/// Appends the specified point.
		/// </summary>
		/// <param name="point">The point.</param>
		public void Append(T point)
		{
			if (m_innerList.Count > 0)
			{
				// Timestamps must strictly increase. A point that is older or has an equal
				// timestamp is rejected, and it never reaches storage.
				if (m_innerList[m_innerList.Count - 1].TimeStamp > point.TimeStamp)
				{
					throw new HistoryDataTrendException(String.Format(Strings.TryWriteWrongData, point));
				}

				if (m_innerList[m_innerList.Count - 1].TimeStamp == point.TimeStamp)
				{
					throw new HistoryDataTrendException(String.Format(Strings.TryWriteDuplicateData, point));
				}
			}
			m_innerList.Add(point);
			m_newPointCount++;

			// When a full buffer's worth of new points has accumulated, they are written as one
			// batch.
			if (m_newPointCount == m_capacity)
			{
				Flush();
			}
		}

		/// <summary>
		/// Appends the specified point.
		/// </summary>
		/// <param name="point">The point.</param>
		/// <param name="onlyOperative">if set to <c>true</c> [only operative].</param>
		public void Append(T point, Boolean onlyOperative)
		{
			if (m_innerList.Count > 0)
			{
				if (m_innerList[m_innerList.Count - 1].TimeStamp > point.TimeStamp)
				{
					throw new HistoryDataTrendException(String.Format(Strings.TryWriteWrongData, point));
				}

				if (m_innerList[m_innerList.Count - 1].TimeStamp == point.TimeStamp)
				{
					throw new HistoryDataTrendException(String.Format(Strings.TryWriteDuplicateData, point));
				}
			}
			m_innerList.Add(point);
			m_newPointCount++;
			if (m_newPointCount == m_capacity)
			{
				if (!onlyOperative)
				{
					Flush();
				}
				else
				{
					// In operative-only mode, the counter is reset without writing, so these
					// points live in memory only.
					m_newPointCount = 0;
				}
			}
		}

		/// <summary>
		/// Adds the range of points.
		/// </summary>
		/// <param name="points">The points.</param>
		public void AppendRange(IList<T> points)
		{
			if (points.Count == 0)
			{
				return;
			}

			// If the range fits in the space left before the next flush, it is only buffered.
			if (points.Count <= (m_capacity - m_newPointCount))
			{
				m_innerList.AddRange(points);
				m_newPointCount += points.Count;
				if (m_newPointCount == m_capacity)
				{
					Flush();
				}
			}
			else
			{
				var historyData = new List<T>(points);
				// Otherwise only the newest capacity points are kept in memory, and the whole
				// input range is sent to storage directly. Previously unflushed points are
				// written first, then the counter is reset.
				Flush();
				var keepCount = Math.Min(historyData.Count, m_capacity);
				m_innerList.AddRange(historyData.GetRange(historyData.Count - keepCount, keepCount));
				m_newPointCount = 0;
				m_storageGateway.AppendRange(points);
			}
		}

		/// <summary>
		/// Flushes this instance.
		/// </summary>
		public void Flush()
		{
			if (m_newPointCount < 1)
				return;

			// The new points are always the tail of the list. For example, with count 50 and 5 new
			// points, indices 45 to 49 are written.
			var points = m_innerList.GetRange(m_innerList.Count - m_newPointCount, m_newPointCount);
			m_storageGateway.AppendRange(points);
			m_newPointCount = 0;
		}

		/// <summary>
		/// Clears this instance.
		/// </summary>
		public void Clear()
		{
			m_innerList.Clear();
			m_newPointCount = 0;
		}

		/// <summary>
		/// Gets the range.
		/// </summary>
		/// <param name="startTime">The start time.</param>
		/// <param name="endTime">The end time.</param>
		/// <param name="count">The count.</param>
		/// <param name="includeBounds">Process interval bounds.</param>
		/// <returns></returns>
		public IList<T> GetRange(DateTime startTime, DateTime endTime, Int32 count, Boolean includeBounds)
		{
			return OPCHDA.HDATimeIntervalHelper.GetRange(m_innerList,
				startTime, endTime, count, includeBounds);
		}

		/// <summary>
		/// Finds the nearest point.
		/// </summary>
		/// <param name="time">The time.</param>
		/// <param name="startLimit">if set to <c>true</c> [start limit].</param>
		/// <param name="include">if set to <c>true</c> [include].</param>
		/// <returns></returns>
		public Int32 FindNearestPoint(DateTime time, bool startLimit, bool include)
		{
			return HistoryDataListHelper.FindNearestPointForLimit(m_innerList, time, startLimit, include);
		}
	}
}
