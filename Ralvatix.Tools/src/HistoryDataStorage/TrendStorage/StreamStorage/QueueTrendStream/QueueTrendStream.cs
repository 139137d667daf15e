/*
 * Stores fixed-size trend points as a circular queue in a stream opened through IStreamService,
 * placed after a header that holds the head offset. A constraints object, created by a factory in
 * the constructor, owns the tail offset and the capacity. It also maps a logical point index,
 * counted from the oldest point, to a byte offset that wraps at RealCapacity. Bulk reads and
 * writes go through that mapping and split into two passes when they cross the end of the ring.
 * Write calls the constraints' CheckInputData, BeforeWriteData and AfterWriteData in that order
 * and then saves the header. AlignQueue rewrites the file so that the data starts at offset zero,
 * and the constraints call it whenever they reshape the queue.
 */
using Ralvatix.Tools.Resources;
using Ralvatix.Tools.Utilities;
using System;
using System.Collections.Generic;
using System.IO;

namespace Ralvatix.Tools.HistoryDataStorage.TrendStorage.StreamStorage.QueueTrendStream
{
    public sealed class QueueTrendStream<T> : ITrendStream<T>, IDisposable
        where T : struct, ITimed
    {
        /// <summary>
        /// Points copied per chunk by CopyToInternal; with a 16-byte entry the chunk buffer is
        /// 16384 bytes.
        /// </summary>
        const int BufferSizeInPoint = 1024;
        readonly IServiceProvider m_serviceProvider;
        /// <summary>
        /// Logical index of the next point to read or write, counted from the oldest point and kept
        /// between 0 and Length.
        /// </summary>
        int m_position;
        BinaryReader m_reader;
        BinaryWriter m_writer;
        /// <summary>
        /// Assigned once in the constructor; supplies TailOffset, HeadOffset and capacity to every
        /// offset calculation here.
        /// </summary>
        readonly QueueTrendStreamConstraints<T> m_state;

        public void Dispose()
        {
            // The property is set to null afterwards, so a second call does nothing.
            if (InnerStream != null)
            {
                InnerStream.Dispose();
                InnerStream = null;
            }
        }

        public int Position
        {
            get
            {
                return m_position;
            }
            set
            {
                if (value < 0 || value > Length)
                    throw new ArgumentOutOfRangeException();
                m_position = value;
            }
        }

        public int Length
        {
            get
            {
                // Head and tail are byte offsets in the data area. A non-positive difference means
                // the data wraps, or the offsets meet in a full ring, so the data length is added:
                // head 160 and tail 480 in a 1600-byte area with 16-byte entries give (160 − 480 +
                // 1600) / 16 = 80 points.
                long length = m_state.HeadOffset - m_state.TailOffset;
                if (length <= 0)
                    length += m_state.Length;
                return (int)(length / BinaryFormatter.EntrySize);
            }
        }

        public int Seek(int offset, SeekOrigin origin)
        {
            // Every branch goes through the Position setter, so a target outside 0..Length throws
            // before anything moves.
            switch (origin)
            {
                case SeekOrigin.Begin:
                    Position = offset;
                    break;
                case SeekOrigin.Current:
                    Position += offset;
                    break;
                case SeekOrigin.End:
                    Position = Length + offset;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
            return Position;
        }

        public void Write(IList<T> data)
        {
            // The constraints may drop leading points that exceed the time depth; an empty result
            // leaves the stream untouched.
            IList<T> checkedData = m_state.CheckInputData(data);
            if (checkedData.Count < 1)
            {
                return;
            }
            // Must run before the offsets below are read, because it can trim the queue, realign
            // the file or change the capacity.
            m_state.BeforeWriteData(checkedData);

            // True when the batch ends inside existing data and only overwrites points; the head
            // and the header then stay as they are.
            bool dataTail = m_position + checkedData.Count < Length;

            long realCapacity = m_state.RealCapacity;
            int realCount = 0;
            long position = m_state.GetStreamPosition(m_position);
            InnerStream.Position = Header.Size + position;

            // A batch at least as large as the whole ring keeps only its newest points: with room
            // for 100 points and 150 given, realCount is 50, so items 50..149 are written from
            // offset 0 and the position restarts at 0.
            if (checkedData.Count * BinaryFormatter.EntrySize >= realCapacity)
            {
                realCount = checkedData.Count - (int)realCapacity / BinaryFormatter.EntrySize;
                position = 0;
                m_position = 0;
            }
            else if (position + checkedData.Count * BinaryFormatter.EntrySize > realCapacity)
            {
                // The batch crosses the end of the ring: the first part fills the space up to
                // RealCapacity and the rest continues from offset 0.
                realCount = (int)((realCapacity - position) / BinaryFormatter.EntrySize);
                for (int i = 0; i < realCount; i++)
                {
                    BinaryFormatter.Write(m_writer, checkedData[i]);
                }
                position = 0;
            }
            // Seeks again because both wrap branches reset the byte offset to 0.
            InnerStream.Position = Header.Size + position;

            for (int i = realCount; i < checkedData.Count; i++)
            {
                BinaryFormatter.Write(m_writer, checkedData[i]);
            }
            if (!dataTail)
            {
                // AfterWriteData takes the new head from the inner stream's position, so it has to
                // run right after the last point is written and before the header is written
                // through the same writer.
                m_state.AfterWriteData();
                Header.Write(m_writer);
            }

            InnerStream.Flush();
            // Clamped because a batch larger than the ring, or one that wrapped over old data, can
            // carry the index past the number of points now stored.
            m_position += checkedData.Count;
            if (m_position > Length)
                m_position = Length;
        }

        /// <summary>
        /// Reads count points from the current position, splitting at the ring end as Write does,
        /// and advances the position; a request past Length throws instead of returning fewer
        /// points.
        /// </summary>
        public int Read(int count, out IList<T> data)
        {
            if (count < 0)
            {
                throw new ArgumentOutOfRangeException("count");
            }
            if (m_position + count > Length)
            {
                throw new HistoryDataTrendException("Попытка чтения данных за пределами потока трендов");
            }
            long realCapacity = m_state.RealCapacity;
            data = new List<T>(count);

            int realCount = 0;
            long position = m_state.GetStreamPosition(m_position);
            InnerStream.Position = Header.Size + position;
            if (position + count * BinaryFormatter.EntrySize > realCapacity)
            {
                realCount = (int)((realCapacity - position) / BinaryFormatter.EntrySize);
                for (int i = 0; i < realCount; i++)
                {
                    data.Add(BinaryFormatter.Read(m_reader));
                }
                position = 0;
            }
            InnerStream.Position = Header.Size + position;
            for (int i = realCount; i < count; i++)
            {
                data.Add(BinaryFormatter.Read(m_reader));
            }
            m_position += count;

            return data.Count;
        }

        /// <summary>
        /// Random access to one point by logical index; unlike the bulk read it leaves Position
        /// unchanged.
        /// </summary>
        public T Read(int position)
        {
            if (position < 0 || position >= Length)
            {
                throw new ArgumentOutOfRangeException("position");
            }
            InnerStream.Position = Header.Size + m_state.GetStreamPosition(position);
            return BinaryFormatter.Read(m_reader);
        }

        /// <summary>
        /// Writes raw bytes at the current position with the same split at RealCapacity. The head
        /// moves only when the bytes end beyond the old head, and the position is then set to
        /// Length.
        /// </summary>
        public void WriteAsBytes(byte[] buffer)
        {
            Constraints.CheckNotNull(buffer, "buffer");
            long realCapacity = m_state.RealCapacity;
            long streamPosition = m_state.GetStreamPosition(m_position);

            if (streamPosition + buffer.Length > realCapacity)
            {
                int part1Length = (int)(realCapacity - streamPosition);
                InnerStream.Seek(Header.Size + streamPosition, SeekOrigin.Begin);
                InnerStream.Write(buffer, 0, part1Length);
                InnerStream.Seek(Header.Size, SeekOrigin.Begin);
                InnerStream.Write(buffer, part1Length, buffer.Length - part1Length);
            }
            else
            {
                InnerStream.Seek(Header.Size + streamPosition, SeekOrigin.Begin);
                InnerStream.Write(buffer, 0, buffer.Length);
            }
            if (streamPosition + buffer.Length > m_state.HeadOffset)
            {
                m_state.AfterWriteData();
            }
            m_position = Length;
            Header.Write(m_writer);
            InnerStream.Flush();
        }

        /// <summary>
        /// count is in points, and the buffer must hold at least count × EntrySize bytes; the
        /// entries arrive in queue order with the wrap removed.
        /// </summary>
        public void ReadAsBytes(byte[] buffer, int count)
        {
            Constraints.CheckNotNull(buffer, "buffer");
            if (count < 0)
            {
                throw new ArgumentOutOfRangeException("count");
            }
            if (m_position + count > Length)
            {
                throw new IOException("Попытка чтения за пределами потока");
            }
            int length = count * BinaryFormatter.EntrySize;

            long realCapacity = m_state.RealCapacity;
            long position = m_state.GetStreamPosition(m_position);

            if (position + length > realCapacity)
            {
                int part1Length = (int)(realCapacity - position);
                InnerStream.Seek(Header.Size + position, SeekOrigin.Begin);
                InnerStream.Read(buffer, 0, part1Length);
                InnerStream.Seek(Header.Size, SeekOrigin.Begin);
                InnerStream.Read(buffer, part1Length, length - part1Length);
            }
            else
            {
                InnerStream.Seek(Header.Size + position, SeekOrigin.Begin);
                InnerStream.Read(buffer, 0, length);
            }
            m_position += count;
        }

        /// <summary>
        /// Copies count points from this stream's current position into the target through its
        /// WriteAsBytes, in chunks; a count below 1 does nothing.
        /// </summary>
        public void CopyTo(ITrendStream<T> targetStream, int count)
        {
            if (count < 1)
                return;
            CopyToInternal(targetStream.WriteAsBytes, count);
        }

        delegate void WriteBytesAction(byte[] buffer);

        public void Clear()
        {
            // With the position at 0, Trim cuts the queue down to no points.
            Position = 0;
            Trim();
        }

        public void Trim()
        {
            // The constraints reset their offsets first, so GetStreamPosition maps the position to
            // the new end of data; the file is cut there and then the header is rewritten.
            m_state.Trim();
            InnerStream.SetLength(Header.Size + m_state.GetStreamPosition(m_position));
            Header.Write(m_writer);
        }

        public QueueTrendStream(string id, IQueueTrendStreamHeader header, IBinaryFormatter<T> formatter, IServiceProvider serviceProvider)
        {
            Constraints.CheckNotNullOrEmpty(id, "id");
            Constraints.CheckNotNull(header, "header");
            Constraints.CheckNotNull(serviceProvider, "serviceProvider");
            Constraints.CheckNotNull(formatter, "formatter");

            Id = id;
            Header = header;
            m_serviceProvider = serviceProvider;
            BinaryFormatter = formatter;
            InnerStream = GetService<IStreamService>(m_serviceProvider).OpenStream(Id);
            // The stream service must return an open stream for the id; a null result is rejected.
            if (InnerStream == null)
                throw new Exception("Ошибка при создании потока");
            try
            {
                m_reader = new BinaryReader(InnerStream, BinaryFormatter.Encoding);
                m_writer = new BinaryWriter(InnerStream, BinaryFormatter.Encoding);
                // Read before CheckInitialState, which validates HeadOffset from this header.
                Header.Read(m_reader);
                // The factory receives this partly built instance, and m_state stays null until it
                // returns.
                m_state = GetService<ITrendStreamConstraintsFactory<T>>(m_serviceProvider).Create(this);
                // A file holding no more than a header has no data to repair; otherwise the
                // constraints validate and possibly repair it, and the corrected header is saved.
                if (InnerStream.Length > Header.Size)
                {
                    m_state.CheckInitialState();
                    Header.Write(m_writer);
                }
            }
            catch
            {
                // A failed construction releases the stream instead of leaving the file open.
                InnerStream.Dispose();
                InnerStream = null;
                throw;
            }
        }

        public string Id { get; private set; }

        #region internal

        /// <summary>
        /// Persisted part of the queue state, including HeadOffset; Header.Size bytes precede the
        /// data area in the file.
        /// </summary>
        internal IQueueTrendStreamHeader Header { get; set; }

        internal Stream InnerStream { get; set; }

        internal IBinaryFormatter<T> BinaryFormatter { get; set; }

        /// <summary>
        /// Rewrites the queue into a new file whose data area begins with the point at the current
        /// position and runs in logical order to the end, so the data no longer wraps. Points
        /// before the position are dropped. The copy goes to a temporary stream that leaves room
        /// for the header and replaces the original only after it succeeds. Tail and head offsets
        /// are not touched here, and the copy leaves Position at Length.
        /// </summary>
        internal void AlignQueue()
        {
            IStreamService service = GetService<IStreamService>(m_serviceProvider);
            string tempStreamId = HistoryDataStreamStorage<T>.GetNewStorageId(Id, "_temp");
            Stream _tempStream = service.CreateStream(tempStreamId);
            _tempStream.Seek(Header.Size, SeekOrigin.Begin);
            try
            {
                // When the position is already at the end nothing is copied, and the result has an
                // empty data area.
                int tailLength = Length - m_position;
                if (tailLength > 0)
                {
                    CopyToInternal(buffer => _tempStream.Write(buffer, 0, buffer.Length), tailLength);
                }
            }
            catch
            {
                // When the copy fails, the temporary file is discarded and the original is kept.
                _tempStream.Dispose();
                service.DeleteStream(tempStreamId);
                throw;
            }
            // The original is deleted and the temporary stream takes its id; the reader and writer
            // are rebuilt because they wrapped the disposed stream.
            InnerStream.Dispose();
            _tempStream.Dispose();
            service.DeleteStream(Id);
            service.RenameStream(tempStreamId, Id);
            InnerStream = service.OpenStream(Id);
            m_reader = new BinaryReader(InnerStream, BinaryFormatter.Encoding);
            m_writer = new BinaryWriter(InnerStream, BinaryFormatter.Encoding);
        }

        /// <summary>
        /// Reads count points from the current position in chunks of BufferSizeInPoint and passes
        /// each chunk to writeAction. For count 2500 there are ceil(2500 / 1024) = 3 cycles: two
        /// full chunks of 1024, then a last one of 2500 − 2 × 1024 = 452. The last chunk gets its
        /// own buffer so writeAction receives exactly its bytes. Both callers pass a count of at
        /// least 1.
        /// </summary>
        void CopyToInternal(WriteBytesAction writeAction, int count)
        {
            int bufferSize = BufferSizeInPoint * BinaryFormatter.EntrySize;
            byte[] buffer = new byte[bufferSize];
            int cyclesCount = (int)Math.Ceiling(count / 1024.0);
            for (int i = 0; i < cyclesCount - 1; i++)
            {
                ReadAsBytes(buffer, BufferSizeInPoint);
                writeAction(buffer);
            }
            int lastPackSize = count - (cyclesCount - 1) * BufferSizeInPoint;
            buffer = new byte[lastPackSize * BinaryFormatter.EntrySize];
            ReadAsBytes(buffer, lastPackSize);
            writeAction(buffer);
        }
        #endregion

        /// <summary>
        /// Resolves a required service and throws ArgumentException naming the type when the
        /// provider has none.
        /// </summary>
        static TService GetService<TService>(IServiceProvider provider)
            where TService : class
        {
            TService service = provider.GetService(typeof(TService)) as TService;
            if (service == null)
                throw new ArgumentException(string.Format(Strings.ServiceNotFound, typeof(TService).Name));
            return service;
        }
    }
}
