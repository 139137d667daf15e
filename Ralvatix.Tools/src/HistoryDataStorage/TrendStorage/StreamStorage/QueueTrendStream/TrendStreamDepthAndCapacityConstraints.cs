/*
 * Enforces a point capacity, an optional time depth and an optional file size limit on a
 * QueueTrendStream, and repairs the stream's layout when it is opened. CheckInitialState validates
 * the head offset, cuts partial entries, moves a stale head by comparing timestamps, and realigns
 * the file to the configured capacity. Before each write, the size callbacks may fix the capacity
 * and the time depth may drop old points by moving the tail and realigning. After each write the
 * head moves to the stream's position, and once the ring is full the tail follows it. The cached
 * data length and the fired flag carry state between these calls.
 */
using Ralvatix.Tools.Resources;
using Ralvatix.Tools.Utilities;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace Ralvatix.Tools.HistoryDataStorage.TrendStorage.StreamStorage.QueueTrendStream
{
    // Емкость и глубина потока трендов
    public sealed class TrendStreamDepthAndCapacityConstraints<T> : QueueTrendStreamConstraints<T>
        where T : struct, ITimed
    {
        public const int GrawFactor = 2;
        /// <summary>
        /// Capacity value meaning no capacity limit; see m_capacityConstraint.
        /// </summary>
        public const int MaxCapacity = int.MaxValue;
        /// <summary>
        /// Optional callback; when it returns true the capacity is frozen at the current point
        /// count.
        /// </summary>
        readonly CheckFileSizeConstraint m_fileSizeConstraint;
        /// <summary>
        /// Optional callback asked how many more points fit; consulted only while the capacity is
        /// unlimited.
        /// </summary>
        readonly GetPossibleValuesCount m_getPossibleValuesCount;
        /// <summary>
        /// Capacity in points. During repair it is temporarily set to the current length so reads
        /// can wrap over the whole file.
        /// </summary>
        int m_trendCapacity;
        /// <summary>
        /// Метка времени первой точки в потоке, от которой отсчитывается ограничение по глубине
        /// </summary>
        DateTime? m_tailTimeStamp;
        readonly TimeSpan m_timeDepth;
        /// <summary>
        /// Cached data length in bytes; -1 means not yet read, and the Length getter then loads it
        /// from the file.
        /// </summary>
        long m_streamLength;
        /// <summary>
        /// Set by BeforeWriteData when the depth limit trimmed the queue, so the following
        /// AfterWriteData does not move the tail; cleared there.
        /// </summary>
        bool m_isTimeConstraintFired;
        readonly TraceSource m_traceSource;
        /// <summary>
        /// False when created with MaxCapacity; the size checks may then lower the capacity, and it
        /// is restored to MaxCapacity when everything stored has expired.
        /// </summary>
        readonly bool m_capacityConstraint;

        /// <summary>
        /// A zero timeDepth disables the depth limit, and a null fileSizeConstraint disables the
        /// size checks.
        /// </summary>
        public TrendStreamDepthAndCapacityConstraints(QueueTrendStream<T> trendStream,
            int capacity,
            TimeSpan timeDepth,
            CheckFileSizeConstraint fileSizeConstraint,
            TraceSource traceSource, GetPossibleValuesCount getPossibleValuesCount)
            : base(trendStream)
        {
            m_trendCapacity = capacity;
            m_timeDepth = timeDepth;
            m_fileSizeConstraint = fileSizeConstraint;
            m_getPossibleValuesCount = getPossibleValuesCount;
            Constraints.CheckNotNull(traceSource, "traceSource");
            m_traceSource = traceSource;
            m_streamLength = -1;
            m_capacityConstraint = capacity != MaxCapacity;
        }

        /// <summary>
        /// Проверка заголовка на ошибки, обрезка файла если его размер больше нужного
        /// </summary>
        public override void CheckInitialState()
        {
            // A head outside the data area cannot be trusted, so the data is cleared and the head
            // set to the end.
            if (HeadOffset > Length
                || HeadOffset < 0)
            {
                HeadOffset = Length;
                UnknowError();
            }
            // A head before the end means the ring has wrapped and the oldest point follows the
            // newest, so the tail starts at the head; otherwise the tail stays 0.
            if (HeadOffset < Length)
            {
                TailOffset = HeadOffset;
            }

            CheckTrendErrors();

            // More points than the capacity allows: the capacity is set to the current length so
            // the whole file is addressable, and the file is realigned from Length − capacity,
            // keeping the newest points. With capacity 100 and 150 stored points, copying starts
            // at index 50.
            if (TrendStream.Length > m_trendCapacity)
            {
                int curCapacity = m_trendCapacity;
                m_trendCapacity = TrendStream.Length;
                TrendStream.Position = TrendStream.Length - curCapacity;
                ChangeCapacity(curCapacity);
            }
            else if (TrendStream.Length < m_trendCapacity &&
                     HeadOffset != Length)
            {
                // Fewer points than the capacity while the data wraps: realigning from index 0
                // makes the data linear so it can grow to the capacity.
                int curCapacity = m_trendCapacity;
                m_trendCapacity = TrendStream.Length;
                TrendStream.Position = 0;
                ChangeCapacity(curCapacity);
            }

            // New points are appended, and the oldest point's time becomes the reference for the
            // depth limit.
            TrendStream.Position = TrendStream.Length;
            if (Length > 0)
                m_tailTimeStamp = TrendStream.Read(0).TimeStamp;
        }

        /// <summary>
        /// Repairs a stream whose header disagrees with its data. An empty file, or whole entries
        /// written linearly up to the head, needs no check. Otherwise a partial trailing entry is
        /// cut off, and the timestamps of the oldest and newest points decide whether the head is
        /// stale. During the checks the capacity is raised to the current point count so reads wrap
        /// over the whole file, and it is restored on every exit after that.
        /// </summary>
        private void CheckTrendErrors()
        {
            long streamLength = GetStreamLength();

            if (streamLength == 0)
                return;

            long lengthReminder = streamLength % TrendStream.BinaryFormatter.EntrySize;
            if (lengthReminder == 0 && HeadOffset == Length)
                return;

            //Проверка размера потока
            if (lengthReminder > 0)
            {
                m_traceSource.TraceData(TraceEventType.Error, 0, string.Format(Strings.TrendStreamLengthError, TrendStream.Id));
                TrendStream.InnerStream.SetLength(streamLength - lengthReminder);
                m_traceSource.TraceData(TraceEventType.Information, 0, string.Format(Strings.TrendStreamLengthCorrected, TrendStream.Id));
            }

            int curCapacity = m_trendCapacity;
            m_trendCapacity = TrendStream.Length;

            //Проверяем наличие точки с указанным индексом в потоке
            DateTime? tail = TryReadTimestamp(TrendStream.Length - 1);
            if (!tail.HasValue)
            {
                this.UnknowError();
                m_trendCapacity = curCapacity;
                return;
            }

            // Index 0 is the oldest point. If it cannot be read but the next one can, the tail is
            // set one entry past the head; if neither can be read, the data is discarded.
            DateTime? head = TryReadTimestamp(0);
            if (!head.HasValue)
            {
                m_traceSource.TraceData(TraceEventType.Information, 0, string.Format(Strings.TrendDataCorrupted, TrendStream.Id));
                DateTime? secondHead = TryReadTimestamp(1);
                if (!secondHead.HasValue)
                {
                    UnknowError();
                }
                else
                {
                    this.TailOffset = this.HeadOffset + TrendStream.BinaryFormatter.EntrySize;
                }
                m_traceSource.TraceData(TraceEventType.Information, 0, string.Format(Strings.TrendDataRestored, TrendStream.Id));
                m_trendCapacity = curCapacity;
                return;
            }
            // An oldest point earlier than the newest means the order is consistent and the header
            // is kept.
            if (head < tail)
            {
                m_trendCapacity = curCapacity;
                return;
            }

            m_traceSource.TraceData(TraceEventType.Information, 0, string.Format(Strings.TrendDataCorrupted, TrendStream.Id));
            // Ищем смещение головного файла в голове
            int headPosiion = 1; int maxLength = TrendStream.Length;
            // The leading points are newer than the last one, so the stored head lags behind the
            // data actually written. The scan moves past each such point: for timestamps 10, 11,
            // 3, 4, 5 it stops at index 2 with headPosiion 3, and the head advances two entries.
            while (head > tail && headPosiion < maxLength)
            {
                head = TryReadTimestamp(headPosiion);
                if (!head.HasValue)
                    break;
                headPosiion++;
            }
            // A read failure stops the scan; the following point is tried once, and if that also
            // fails the data is discarded.
            if (!head.HasValue)
            {
                head = TryReadTimestamp(++headPosiion);
                if (!head.HasValue)
                {
                    this.UnknowError();
                    m_trendCapacity = curCapacity;
                    return;
                }
            }

            // Wrapped once past RealCapacity; the tail then starts at the corrected head, or at 0
            // when the head sits at the end of the data.
            this.HeadOffset += (headPosiion - 1) * TrendStream.BinaryFormatter.EntrySize;
            if (HeadOffset > this.RealCapacity)
                HeadOffset -= this.RealCapacity;

            m_trendCapacity = curCapacity;
            this.TailOffset = this.HeadOffset == this.Length ? 0 : this.HeadOffset;

            m_traceSource.TraceData(TraceEventType.Information, 0, string.Format(Strings.TrendDataRestored, TrendStream.Id));
        }

        private void UnknowError()
        {
            // Discards all data and logs the stream as unrecoverable.
            this.ClearStream();
            m_traceSource.TraceData(TraceEventType.Error, 0, string.Format(Strings.TrendStreamUnknowError, TrendStream.Id));
        }

        /// <summary>
        /// Удаление данных из потока трендов
        /// </summary>
        private void ClearStream()
        {
            // Trimming at position 0 cuts the queue down to no points.
            TrendStream.Seek(0, SeekOrigin.Begin);
            TrendStream.Trim();
            TraceData(String.Format("Очистка потока трендов {0} от данных", TrendStream.Id));
        }

        /// <summary>
        /// Чтение времени точки по её порядковому номеру
        /// </summary>
        private DateTime? TryReadTimestamp(int pointIndex)
        {
            // Any failure is logged and reported as null, which the repair logic treats as a
            // damaged point.
            try
            {
                return TrendStream.Read(pointIndex).TimeStamp;
            }
            catch (Exception ex)
            {
                m_traceSource.TraceData(TraceEventType.Error, 0, new object[] { string.Format(Strings.TrendDataReadError, ex.Message), ex });
                return null;
            }
        }

        public override void BeforeWriteData(IList<T> writeData)
        {
            // Size checks run first; the depth limit then drops stored points older than the
            // newest incoming time minus m_timeDepth before the batch is written.
            CheckFileSizeConstraints(writeData);

            if (!IsTimeDepthConstrainted)
            {
                return;
            }
            //Время первой записываемой точки в начало потока принимаем за новую отметку начала отсчета
            if (!m_tailTimeStamp.HasValue)
            {
                m_tailTimeStamp = writeData[0].TimeStamp;
            }
            //Время последней записываемой точки
            DateTime edgeTimeStamp = writeData[writeData.Count - 1].TimeStamp;
            //Разница между последней и нулевой отметкой времени превысила предельно-допустимую глубину потока трендов
            if (edgeTimeStamp - m_tailTimeStamp > m_timeDepth)
            {
                m_isTimeConstraintFired = true;
                //Самое раннее время, которое должно остаться в потоке
                DateTime minTime = edgeTimeStamp - m_timeDepth;
                int nearestIndex;
                TrendStreamHelper.FindNearestPoint(TrendStream, minTime, false, out nearestIndex);
                // Either no stored point is new enough or the batch alone fills the capacity:
                // everything stored is dropped, the batch sets a new reference time, and an
                // unlimited capacity lowered by the size checks is restored.
                if (nearestIndex == -1 || writeData.Count == m_trendCapacity)
                {
                    TraceData(String.Format("Все точки потока трендов {0} устарели", TrendStream.Id));
                    this.ClearStream();
                    m_tailTimeStamp = writeData[0].TimeStamp;
                    if (m_capacityConstraint == false)
                        m_trendCapacity = MaxCapacity;
                    return;
                }
                // Read before the tail moves, because moving it renumbers the points.
                DateTime keptTailTimeStamp = TrendStream.Read(nearestIndex).TimeStamp;
                // The tail advances past the dropped points and wraps at the cached data length.
                // AlignQueue then copies the rest from index 0 into a linear file, leaving
                // Position at the end, which becomes the new head.
                TailOffset += nearestIndex * TrendStream.BinaryFormatter.EntrySize;
                if (TailOffset > m_streamLength)
                    TailOffset -= m_streamLength;
                TrendStream.Position = 0;
                AlignQueue();
                TailOffset = 0;
                HeadOffset = GetStreamPosition(TrendStream.Position);
                // The reference time is set to the oldest kept point, so the depth keeps being
                // counted from it.
                m_tailTimeStamp = keptTailTimeStamp;
                TraceData(String.Format("В потоке трендов {0} {1} точек", TrendStream.Id, TrendStream.Length));
            }
        }

        /// <summary>
        /// Проверка ограничения по размеру файла
        /// </summary>
        private void CheckFileSizeConstraints(IList<T> writeData)
        {
            // Acts only with a size callback and a non-empty batch. A true answer freezes the
            // capacity at the current point count, so the ring stops growing. Otherwise, while the
            // capacity is unlimited, the count callback bounds it: with 40 points stored and 10
            // more possible, the capacity becomes 50, and -1 freezes it at 40. For an empty
            // stream, a positive answer smaller than the batch becomes the capacity.
            Constraints.CheckNotNull(writeData, "writeData");
            if (this.IsFileSizeConstrainted && writeData.Count > 0 && m_fileSizeConstraint != null)
            {
                bool connectionEstablished = m_fileSizeConstraint();
                bool oldDataIsExist = this.IsFileSizeConstrainted && connectionEstablished;
                if (oldDataIsExist)
                {
                    m_trendCapacity = TrendStream.Length;
                }
                else
                {
                    if (m_trendCapacity == int.MaxValue && m_getPossibleValuesCount != null)
                    {
                        int possibleCount = m_getPossibleValuesCount(TrendStream.BinaryFormatter.EntrySize, writeData.Count);
                        if (Length > 0)
                        {
                            if (possibleCount == -1)
                            {
                                m_trendCapacity = TrendStream.Length;
                                return;
                            }
                            else
                                m_trendCapacity = (int)(Length / TrendStream.BinaryFormatter.EntrySize) + possibleCount;
                        }
                        if (Length == 0)
                        {
                            if (possibleCount == writeData.Count)
                                return;
                            else if (possibleCount > 0 && possibleCount < writeData.Count)
                                m_trendCapacity = possibleCount;
                        }
                    }
                    // The position moves to the end for appending, except on the early returns
                    // above.
                    TrendStream.Position = TrendStream.Length;
                }
            }
        }

        public override void AfterWriteData()
        {
            // Takes the new head from the inner stream's position, so this must be called directly
            // after the data is written.
            long headOffset = TrendStream.InnerStream.Position - TrendStream.Header.Size;
            /*В случае, если поток трендов был заполнен (точки записывались в начало) и были затем перезаписаны точки с предыдущими
             датами уже лежащие в начале, то положение хвостового смещения следует пересчитать по положению головного.*/
            if (TailOffset > HeadOffset)
            {
                if (headOffset < HeadOffset || headOffset > TailOffset)
                {
                    TailOffset = headOffset;
                }
            }
            /*Если поток заполнен до емкости и ограничение по глубине не сработало, хвостовое смещение
             сдвигается вслед за головным.*/
            m_streamLength = GetStreamLength();
            // Length and Capacity are both in bytes: with a capacity of 100 points of 16 bytes,
            // once the data area holds 1600 bytes each write moves the tail to the new head.
            if (this.Length == this.Capacity && !m_isTimeConstraintFired)
                TailOffset = headOffset;
            HeadOffset = headOffset;
            // The flag covers only the write that set it.
            m_isTimeConstraintFired = false;
        }

        public override void Trim()
        {
            // When the data does not start at offset 0 and the position is past the start,
            // AlignQueue rewrites the file first; it moves the position, so the old one is
            // restored. Afterwards the tail is 0, the head and the cached length follow the
            // position, and the depth reference is cleared so the next write sets it again.
            if (TailOffset > 0 && TrendStream.Position > 0)
            {
                int oldPosition = TrendStream.Position;
                AlignQueue();
                TrendStream.Position = oldPosition;
            }
            TailOffset = 0;
            HeadOffset = GetStreamPosition(TrendStream.Position);
            m_streamLength = TrendStream.Position * TrendStream.BinaryFormatter.EntrySize;
            m_tailTimeStamp = null;
            TraceData(string.Format("Обрезание потока трендов {0}, новая длина {1} ",
                TrendStream.Id, m_streamLength));
        }

        protected override long Capacity
        {
            get
            {
                // Multiplied as long, since MaxCapacity times an entry size would overflow int.
                return m_trendCapacity * (long)TrendStream.BinaryFormatter.EntrySize;
            }
        }

        public override long Length
        {
            get
            {
                // Read from the file on first use and kept until a write, trim or capacity change
                // refreshes it.
                if (m_streamLength < 0)
                    m_streamLength = GetStreamLength();
                return m_streamLength;
            }
        }

        public override IList<T> CheckInputData(IList<T> data)
        {
            // A batch spanning more than the depth keeps only its points from the one
            // FindNearestPoint returns for last minus depth: with a depth of 10 min and a batch
            // from 09:00 to 09:30, the search time is 09:20.
            if (IsTimeDepthConstrainted && data.Count > 0)
            {
                if (data[data.Count - 1].TimeStamp - data[0].TimeStamp > m_timeDepth)
                {
                    DateTime minTime = data[data.Count - 1].TimeStamp - m_timeDepth;
                    int nearestIndex;
                    HistoryDataListHelper.FindNearestPoint(data, minTime, false, out nearestIndex);
                    return HistoryDataListHelper.GetRange(data, nearestIndex, data.Count - nearestIndex);
                }
            }
            return base.CheckInputData(data);
        }

        bool IsTimeDepthConstrainted
        {
            get
            {
                return m_timeDepth != TimeSpan.Zero;
            }
        }

        bool IsFileSizeConstrainted
        {
            get
            {
                return m_fileSizeConstraint != null;
            }
        }

        /// <summary>
        /// Изменение емкости потока трендов
        /// </summary>
        private void ChangeCapacity(int newCapacity)
        {
            // Realigns from the current position, then applies the new capacity and rebuilds the
            // offsets of a linear file: tail 0, head at the end of data. Callers set the position
            // and a temporary capacity beforehand, so oldCapacity is that temporary value.
            int oldCapacity = m_trendCapacity;
            AlignQueue();
            m_trendCapacity = newCapacity;
            m_streamLength = GetStreamLength();
            TailOffset = 0;
            HeadOffset = Length;

            TraceData(string.Format("Изменение емкости потока трендов {0} с {1} до {2} точек",
                TrendStream.Id, oldCapacity, m_trendCapacity));
        }

        /// <summary>
        /// Выравнивание точек в потоке трендов по координате хвоста
        /// </summary>
        private void AlignQueue()
        {
            Stopwatch stopwatch = null;
            // The realignment is timed only when verbose tracing is enabled.
            if (m_traceSource.Switch.ShouldTrace(TraceEventType.Verbose))
            {
                stopwatch = new Stopwatch();
                stopwatch.Start();
            }

            TrendStream.AlignQueue();

            if (stopwatch != null)
            {
                stopwatch.Stop();
                TraceData(StringUtilities.Format("Выравнивание потока трендов {0}: {1} точек за {2} мс",
                    TrendStream.Id, TrendStream.Length, stopwatch.ElapsedMilliseconds));
            }
        }

        private long GetStreamLength()
        {
            // A file shorter than its header counts as empty.
            return Math.Max(TrendStream.InnerStream.Length - TrendStream.Header.Size, 0);
        }

        private void TraceData(string message)
        {
            if (m_traceSource.Switch.ShouldTrace(TraceEventType.Verbose))
            {
                m_traceSource.TraceData(TraceEventType.Verbose, 0, message);
            }
        }
    }
}
