/*
 * Supplies the trend stream for one history settings group and keeps it flushed and within its
 * limits. When trending is on, points go into a buffered stream layered over a queued stream on
 * the given data stream. A periodic timer and the buffer's filling event both queue a flush on the
 * settings group's thread, and an auto-reset event lets only one flush be pending at a time. The
 * queued stream asks back through two callbacks whether the drive or file size limit, or the depth
 * limit by points or by days, has been reached. When trending is off, an in-memory queued stream
 * is used with no flushing.
 */
using System;
using System.IO;
using System.Threading;

using Ralvatix.Tools;
using Ralvatix.ObjectModel.HistoricalService.Resources;


namespace Ralvatix.ObjectModel.HistoricalService.TrendIO
{
	class FileTrendingStreamer : ITrendingStreamer
	{
		public FileTrendingStreamer(HistorySettingsGroupRuntime settingsGroup, Stream dataStream)
		{
			// Without an explicit type, the queued stream is built by its type-less constructor,
			// so the default type code passed here is not used.
			Initialize(settingsGroup, dataStream, default(AttributeValue.TypeCode), false);
		}

		public FileTrendingStreamer(HistorySettingsGroupRuntime settingsGroup, Stream dataStream, AttributeValue.TypeCode attributeType)
		{
			Initialize(settingsGroup, dataStream, attributeType, true);
		}

		public TrendStream TrendStream
		{
			get
			{
				return m_trendStream;
			}
		}

		public void Dispose()
		{
			try
			{
				if (m_trendStream != null)
				{
					m_trendStream.Dispose();
				}
				if (m_flushTimer != null)
				{
					m_flushTimer.Dispose();
				}
				if (m_processingFlushEvent != null)
				{
					m_processingFlushEvent.Close();
				}
			}
			finally
			{
				// Nulling the event in finally makes a later SafeFlushBuffer skip signalling it,
				// because that method checks for null first.
				m_flushTimer = null;
				m_processingFlushEvent = null;
			}
		}

		void Initialize(HistorySettingsGroupRuntime settingsGroup, Stream dataStream, AttributeValue.TypeCode attributeType, bool isAttributeTypeAssigned)
		{
			this.m_settingsGroup = settingsGroup;
			if (settingsGroup.IsTrendingOn)
			{
				// The due time and the period are both FlushPeriod, so the first timed flush comes
				// one period after construction.
				this.m_flushTimer = new Timer(this.OnFlushPeriodElapsed, null, settingsGroup.FlushPeriod, settingsGroup.FlushPeriod);
				// The event is created signalled so that the first flush request can pass the
				// zero-timeout wait.
				this.m_processingFlushEvent = new AutoResetEvent(true);
				if (isAttributeTypeAssigned)
				{
					this.m_trendStream = this.CreateStoreTrendStream(dataStream, settingsGroup.BufferSizeInPoints, attributeType);
				}
				else
				{
					this.m_trendStream = this.CreateStoreTrendStream(dataStream, settingsGroup.BufferSizeInPoints);
				}

				m_trendFileInfo = new FileInfo(settingsGroup.FileName);
				try
				{
					// If the file name has no usable root, the ArgumentException is swallowed and
					// m_driveInfo stays null. The size check then skips the free-space test.
					m_driveInfo = new DriveInfo(Directory.GetDirectoryRoot(m_settingsGroup.FileName));
				}
				catch (ArgumentException)
				{
				}
				if (m_settingsGroup.ConstrainTrendFileSize)
				{
					// Setting is in megabytes, e.g. 5 gives 5 * 1024 * 1024 = 5242880 bytes. The
					// product is computed in long, so 2048 megabytes and more do not overflow.
					m_maxFileSize = (long)m_settingsGroup.TrendFileSize * 1024 * 1024;
				}
			}
			else
			{
				this.m_trendStream = this.CreateMemoryTrendStream();
			}
		}

		TrendStream CreateStoreTrendStream(Stream dataStream, int bufferSizeInPoints)
		{
			QueuedTrendStream writableQueuedStream = new QueuedTrendStream(
				dataStream,
				IsConstraintOfDepthFired,
				IsConstraintOfSizeFired
			);

			var bufferedStream = new BufferedTrendStream(writableQueuedStream, bufferSizeInPoints);
			bufferedStream.BufferFilling += OnBufferFilling;
			// Flushes lock on the buffered stream's own flush lock, so SafeFlushBuffer is
			// serialised with that stream's buffering.
			m_flushSyncRoot = bufferedStream.FlushSyncRoot;

			return bufferedStream;
		}

		TrendStream CreateStoreTrendStream(Stream dataStream, int bufferSizeInPoints, AttributeValue.TypeCode attributeType)
		{
			var writableQueuedStream = new QueuedTrendStream(
				dataStream,
				attributeType,
				IsConstraintOfDepthFired,
				IsConstraintOfSizeFired
			);

			var bufferedStream = new BufferedTrendStream(writableQueuedStream, bufferSizeInPoints);
			bufferedStream.BufferFilling += OnBufferFilling;
			m_flushSyncRoot = bufferedStream.FlushSyncRoot;

			return bufferedStream;
		}

		TrendStream CreateMemoryTrendStream()
		{
			return new QueuedMemoryTrendStream(this.m_settingsGroup.BufferSizeInPoints);
		}

		bool IsConstraintOfSizeFired(int incrementInBytes)
		{
			// This is true when the drive cannot take the next write, for example 500 bytes free
			// against an increment of 1000.
			if (m_driveInfo != null && m_driveInfo.AvailableFreeSpace < incrementInBytes)
			{
				return true;
			}
			
			if (m_settingsGroup.ConstrainTrendFileSize)
			{
				// Refresh rereads the length from disk, because FileInfo caches it. With a
				// 5-megabyte limit of 5242880 bytes, a 5242000-byte file plus an increment of 1000
				// gives 5243000, so the limit fires.
				m_trendFileInfo.Refresh();
				if (m_trendFileInfo.Length + incrementInBytes > m_maxFileSize)
				{
					return true;
				}
			}

			return false;
		}

		bool IsConstraintOfDepthFired(out int maxPointCount)
		{
			// The depth limit by points fires once the stream holds more points than allowed. The
			// limit by days fires once the stream's time depth exceeds the given number of days.
			bool isConstrainToPointCount = m_settingsGroup.ConstrainTrendDepthByPoints && m_trendStream.PointCount > m_settingsGroup.TrendDepthInPoints;
			bool isConstrainToTimeCount = m_settingsGroup.ConstrainTrendDepthByDays && m_trendStream.TimeDepth > new TimeSpan(m_settingsGroup.TrendDepthInDays, 0, 0, 0);

			if (!isConstrainToPointCount && !isConstrainToTimeCount)
			{
				maxPointCount = 0;
				return false;
			}
			else if (isConstrainToPointCount && !isConstrainToTimeCount)
			{
				maxPointCount = m_settingsGroup.TrendDepthInPoints;
				return true;
			}
			else
			{
				int pointCountToAppendByDays;
				AttributeValue lastWrittenValue;
				DateTime backTime;
				int backIndex;
				lock (m_trendStream.SyncRoot)
				{
					// Under the stream's lock, the last point's time minus the depth in days gives
					// the oldest time to keep. FindAtTime returns that time's index, or a negative
					// value that ~ turns into an index.
					lastWrittenValue = m_trendStream.Read(m_trendStream.PointCount - 1);
					var depthInTicks = m_settingsGroup.TrendDepthInDays * TimeSpan.TicksPerDay;
					backTime = DateTimeHelper.AttributeLastChangingTime(lastWrittenValue.LastChangingTime - depthInTicks);
					backIndex = m_trendStream.FindAtTime(backTime);
					if (backIndex < 0)
					{
						// с какой точки удалять значения
						backIndex = ~backIndex;
					}
					// The points from backIndex to the end lie within the day window. For example,
					// with 10 points and a backIndex of 3, seven remain.
					pointCountToAppendByDays = m_trendStream.PointCount - backIndex;
				}

				if (isConstrainToPointCount)
				{
					// When both limits fire, the tighter one wins: 5 by points against 7 by days
					// gives 5.
					maxPointCount = Math.Min(m_settingsGroup.TrendDepthInPoints, pointCountToAppendByDays);
				}
				else
				{
					maxPointCount = pointCountToAppendByDays;
				}
				return true;
			}
		}

		void OnBufferFilling(object sender, EventArgs args)
		{
			// WaitOne(0) takes the auto-reset event without blocking. If a flush is already
			// pending, the wait fails and no second flush is queued.
			if ((m_trendStream != null) && !m_trendStream.IsClosed && m_processingFlushEvent.WaitOne(0, false))
			{
				m_settingsGroup.Thread.BeginInvoke(new FlushStreamCallback(this.SafeFlushBuffer));
			}
		}

		void OnFlushPeriodElapsed(object state)
		{
			if ((m_trendStream != null) && !m_trendStream.IsClosed && m_processingFlushEvent.WaitOne(0, false))
			{
				m_settingsGroup.Thread.BeginInvoke(new FlushStreamCallback(this.SafeFlushBuffer));
			}
		}

		public void SafeFlushBuffer()
		{
			try
			{
				// The IsClosed check inside the lock skips flushing a stream that was closed while
				// this call was queued.
				lock (m_flushSyncRoot) if (!m_trendStream.IsClosed)
						{
							m_trendStream.Flush();
						}
			}
			finally
			{
				// Copying the field first keeps a concurrent Dispose from nulling it between the
				// check and Set. Setting the event reopens the gate for the next flush request.
				AutoResetEvent processingFlushEvent = m_processingFlushEvent;
				if (processingFlushEvent != null)
				{
					processingFlushEvent.Set();
				}
			}
		}

		TrendStream m_trendStream;

		HistorySettingsGroupRuntime m_settingsGroup;
		Timer m_flushTimer;
		AutoResetEvent m_processingFlushEvent;
		object m_flushSyncRoot;

		FileInfo m_trendFileInfo;
		DriveInfo m_driveInfo;
		long m_maxFileSize;

		delegate void FlushStreamCallback();
	}
}
