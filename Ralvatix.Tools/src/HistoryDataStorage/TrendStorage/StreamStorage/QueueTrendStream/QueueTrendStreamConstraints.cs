/*
 * Base policy that a QueueTrendStream consults for its ring layout. It keeps the tail offset in
 * memory, exposes the head offset stored in the stream's header, and converts logical point
 * indexes to data-area byte offsets. Subclasses supply the capacity, the data length, and the
 * hooks called around writes and trims.
 */
using Ralvatix.Tools.Utilities;
using System.Collections.Generic;

namespace Ralvatix.Tools.HistoryDataStorage.TrendStorage.StreamStorage.QueueTrendStream
{
    public abstract class QueueTrendStreamConstraints<T> where T : struct, ITimed
    {
        protected abstract long Capacity { get; }

        public abstract long Length { get; }

        public abstract void CheckInitialState();

        public abstract void BeforeWriteData(IList<T> writeData);

        public abstract void AfterWriteData();

        public abstract void Trim();

        protected QueueTrendStreamConstraints(QueueTrendStream<T> trendStream)
        {
            Constraints.CheckNotNull(trendStream, "trendStream");
            TrendStream = trendStream;
        }

        public long HeadOffset
        {
            get
            {
                return TrendStream.Header.HeadOffset;
            }
            protected set
            {
                TrendStream.Header.HeadOffset = value;
            }
        }

        public long TailOffset { get; protected set; }

        public long RealCapacity
        {
            get
            {
                // Capacity in bytes, but never less than the bytes already stored, so a file
                // larger than the configured capacity still wraps at its actual end.
                return System.Math.Max(Capacity, Length);
            }
        }

        /// <summary>
        /// Проверка входных данных
        /// </summary>
        public virtual IList<T> CheckInputData(IList<T> data)
        {
            return data;
        }

        public long GetStreamPosition(int queuePositionInPoints)
        {
            // Wraps at most once, so the index must lie within the stored points: tail 800,
            // 16-byte entries, index 30 and RealCapacity 1024 give 800 + 480 = 1280, then 256.
            long position = TailOffset + (long)queuePositionInPoints * TrendStream.BinaryFormatter.EntrySize;
            if (position >= RealCapacity)
            {
                position -= RealCapacity;
            }
            return position;
        }

        protected QueueTrendStream<T> TrendStream { get; private set; }
    }
}
