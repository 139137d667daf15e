/*
 * Stores a growable byte stream as a singly linked chain of fixed-size byte arrays, so no single
 * large array is needed. Two ways of access share the same chunks and length. The Stream overrides
 * read and write through a cursor (chunk, offset in chunk, absolute position) that the Position
 * setter re-locates. The positional Read/Write overloads take an explicit position and leave that
 * cursor untouched. Write(Stream, long) copies the whole content out to another stream.
 * Read(Stream, long) copies from a source stream in through the cursor-based Write and then
 * rewinds to position 0.
 */
using System;
using System.IO;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Tools.IO {
    /// <summary>
    /// チャンクされたメモリストリーム
    /// To manage the memory usage, the chunked stream instance is composed
    /// of a number of same-sized memory blocks instead of a single large
    /// byte array.
    /// </summary>
    public class ChunkedMemoryStream : Stream {
        private const int DefaultBlockSize = 80000;
        /// <summary>
        /// Size of every chunk buffer, fixed at construction; all position-to-chunk arithmetic
        /// steps through the chain in units of this value.
        /// </summary>
        private readonly int m_chunkLength;

        /// <summary>
        /// チャンク
        /// </summary>
        private class Chunk {
            /// <summary>
            /// バッファ
            /// </summary>
            public byte[] Buffer { get; private set; }

            /// <summary>
            /// 次のチャンク
            /// </summary>
            public Chunk Next { get; set; }

            /// <summary>
            /// <see cref="Chunk"/>のコンストラクタ
            /// </summary>
            /// <param name="blockSize">メモリストリームのブロックサイズ</param>
            public Chunk(int blockSize) {
                // New arrays are zero-filled, so allocated bytes below m_length that were never
                // written read back as zeros.
                Buffer = new byte[blockSize];
            }
        }

        /// <summary>
        /// Head of the chain; it is allocated in the constructor and never replaced, and every
        /// position lookup walks from it.
        /// </summary>
        private Chunk m_startChunk;
        /// <summary>
        /// Absolute position of the cursor used by the Stream overrides; the positional Read/Write
        /// overloads neither read nor change it.
        /// </summary>
        private long m_position;
        /// <summary>
        /// Chunk under the cursor, paired with m_currentChunkPosition (offset inside that chunk);
        /// an offset equal to m_chunkLength means "at the end of this chunk", and the next access
        /// moves to Next.
        /// </summary>
        private Chunk m_currentChunk;
        private int m_currentChunkPosition;
        /// <summary>
        /// One past the highest byte ever written; it only grows, since SetLength does nothing.
        /// </summary>
        private long m_length;

        /// <summary>
        /// <see cref="ChunkedMemoryStream"/>のコンストラクタ。
        /// ブロックサイズは80000
        /// </summary>
        public ChunkedMemoryStream() : this(DefaultBlockSize) {
        }

        /// <summary>
        /// <see cref="ChunkedMemoryStream"/>のコンストラクタ
        /// </summary>
        /// <param name="blockSize">メモリストリームのブロックサイズ</param>
        public ChunkedMemoryStream(int blockSize) {
            // blockSize must be positive: with zero, the copy loops would compute zero-byte steps
            // and never advance.
            Constraints.CheckParamPositive(blockSize);
            m_chunkLength = blockSize;
            // The first chunk exists from the start, so the head and cursor are never null and
            // position 0 always resolves.
            m_startChunk = m_currentChunk = AllocateChunk(null);
            m_position = 0;
            m_currentChunkPosition = 0;
            m_length = 0;
        }

        /// <summary>
        /// Appends a chunk after parentChunk by replacing its Next link; passing null only creates
        /// the head chunk.
        /// </summary>
        private Chunk AllocateChunk(Chunk parentChunk) {
            Chunk newChunk = new Chunk(m_chunkLength);
            if (parentChunk != null) {
                parentChunk.Next = newChunk;
            }
            return newChunk;
        }

        /// <summary>
        /// Walks whole chunks while the position lies strictly past the chunk's end. With chunk
        /// size 4, position 4 resolves to chunk 0 at offset 4 (its end), not chunk 1 at offset 0.
        /// Position 5 resolves to chunk 1 at offset 1. Callers' loops treat offset == m_chunkLength
        /// as a cue to move to Next.
        /// </summary>
        private void GetChunkAtPosition(long position, out Chunk chunk, out int chunkPosition) {
            Chunk pos = m_startChunk;
            int posAmount = 0;
            while (pos != null) {
                if (posAmount + m_chunkLength < position) {
                    posAmount += m_chunkLength;
                    pos = pos.Next;
                } else {
                    // The difference is at most m_chunkLength here, so it fits in an int.
                    chunkPosition = Convert.ToInt32(position - posAmount);
                    chunk = pos;
                    return;
                }
            }
            // Reached when the position lies beyond the chunks allocated so far, so reads, writes
            // and Position sets past capacity fail here.
            throw new ArgumentOutOfRangeException("position", position.ToString());
        }

        /// <summary>
        /// データを書きこむ
        /// </summary>
        /// <param name="buffer">データが格納されているバッファ</param>
        /// <param name="offset">バッファ内での書きこむべき先頭バイトのオフセット</param>
        /// <param name="count">書きこむバイト数</param>
        /// <param name="position">書きだす先頭バイトのストリーム内でのポジション</param>
        public void Write(byte[] buffer, int offset, int count, long position) {
            if (count == 0)
                return;
            Constraints.CheckNotNull(buffer, "buffer");
            Chunk currentChunk;
            int currentChunkPosition;
            int totalCount = count;
            // Appending exactly at a full chunk boundary: with chunk size 4 and Length 8, position
            // 8 would resolve to the end of chunk 1. Instead, position 7 is located and a fresh
            // chunk is linked after it, starting at offset 0.
            if (Length != 0 && Length == position && Length % m_chunkLength == 0) {
                GetChunkAtPosition(position - 1, out currentChunk, out currentChunkPosition);
                currentChunk = AllocateChunk(currentChunk);
                currentChunkPosition = 0;
            } else GetChunkAtPosition(position, out currentChunk, out currentChunkPosition);

            while (count > 0) {
                if (currentChunkPosition == m_chunkLength) {
                    // Reuses an already allocated following chunk when there is one, otherwise
                    // grows the chain.
                    currentChunk = currentChunk.Next ?? AllocateChunk(currentChunk);
                    currentChunkPosition = 0;
                }
                int bytesToCopy = Math.Min(count, m_chunkLength - currentChunkPosition);
                Buffer.BlockCopy(buffer, offset, currentChunk.Buffer, currentChunkPosition, bytesToCopy);
                offset += bytesToCopy;
                count -= bytesToCopy;
                currentChunkPosition += bytesToCopy;
            }
            // Length only grows; writing inside existing data leaves it unchanged.
            if (position + totalCount > m_length) {
                m_length = position + totalCount;
            }
        }

        /// <summary>
        /// 指定された位置からデータを読みこむ
        /// </summary>
        /// <param name="buffer">格納先となるバッファ</param>
        /// <param name="offset">バッファ内での格納先の先頭バイトのオフセット</param>
        /// <param name="count">読みこむ最大バイト数</param>
        /// <param name="position">読みだす先頭のポジション</param>
        /// <returns>読みこんだバイト数</returns>
        public int Read(byte[] buffer, int offset, int count, long position) {
            if (count == 0)
                return 0;
            Chunk chunk;
            int chunkPos;
            // Throws when the position is beyond the allocated chunks, before anything is copied.
            GetChunkAtPosition(position, out chunk, out chunkPos);
            int totalBytesRead = 0;
            while (count > 0) {
                if (chunkPos == m_chunkLength) {
                    if (chunk.Next == null)
                        break;
                    chunk = chunk.Next;
                    chunkPos = 0;
                }
                int bytesToRead = Math.Min(count,
                    m_chunkLength - chunkPos);
                // Clamps the last copy to m_length and ends the loop. With chunk size 4, length 6,
                // position 2, count 10: 2 bytes come from chunk 0, then 4 would be read from chunk
                // 1, but 4+4>6 cuts it to 2, returning 4.
                if (position + bytesToRead > m_length) {
                    bytesToRead = Convert.ToInt32(m_length - position);
                    count = 0;
                }
                Buffer.BlockCopy(chunk.Buffer, chunkPos, buffer, offset, bytesToRead);
                offset += bytesToRead;
                count -= bytesToRead;
                chunkPos += bytesToRead;
                totalBytesRead += bytesToRead;
                position += bytesToRead;
            }
            return totalBytesRead;
        }

        /// <summary>
        /// ストリームにデータを書く
        /// </summary>
        /// <param name="stream">書きこみ先のストリーム</param>
        /// <param name="position">書きこみ先のストリームのポジション</param>
        public void Write(Stream stream, long position) {
            // Grows the target so that position + Length fits, without shrinking a larger target.
            if (stream.Length - position < Length) {
                stream.SetLength(Length + position);
            }
            stream.Position = position;

            Chunk chunk = m_startChunk;
            long pos = 0;
            long chunkLength = Convert.ToInt64(m_chunkLength);
            while (chunk != null) {
                // Copies whole chunks until the last one, which is cut to the remaining length.
                // With chunk size 4 and Length 6 the writes are 4 then 2 bytes; chunks past the
                // data write 0 bytes.
                int amount = Convert.ToInt32(Math.Min(chunkLength, Length - pos));
                stream.Write(chunk.Buffer, 0, amount);

                chunk = chunk.Next;
                pos += amount;
            }
        }

        /// <summary>
        /// 指定された位置からストリームを読みこむ
        /// </summary>
        /// <param name="stream">読みこみ元のストリーム</param>
        /// <param name="position">読みこみ元のストリームのポジション</param>
        public void Read(Stream stream, long position) {
            long pos = 0;
            long chunkLength = Convert.ToInt32(m_chunkLength);
            // Everything from position to the source's end is copied, in pieces of at most one
            // chunk.
            long streamLength = stream.Length - position;

            stream.Position = position;
            while (pos < streamLength) {
                int amount = Convert.ToInt32(Math.Min(chunkLength, streamLength - pos));
                byte[] buffer = new byte[amount];
                int read = stream.Read(buffer, 0, buffer.Length);
                // A zero read ends the copy early even if the reported length is larger.
                if (read <= 0)
                    break;
                // Goes through the cursor-based Write, so data lands at this stream's current
                // Position and advances it.
                this.Write(buffer, 0, read);

                pos += read;
            }

            // Rewinds so the loaded data can be read from the start; this throws only if position
            // 0 cannot be resolved, which never happens.
            Position = 0;
        }

        #region Stream

        /// <summary>
        /// フラッシュする
        /// </summary>
        public override void Flush() {
            // The data lives only in the chunks, so there is nothing to push and nothing changes.
        }

        /// <summary>
        /// シーク
        /// </summary>
        /// <param name="offset">オフセット数</param>
        /// <param name="origin">オフセットの起点</param>
        /// <returns>シークした後の位置</returns>
        public override long Seek(long offset, SeekOrigin origin) {
            // All origins go through the Position setter, so a target beyond the allocated chunks
            // throws rather than extending the stream.
            switch (origin) {
                case SeekOrigin.Begin:
                    Position = offset;
                    break;
                case SeekOrigin.Current:
                    Position = Position + offset;
                    break;
                case SeekOrigin.End:
                    Position = Length + offset;
                    break;
            }
            return Position;
        }

        /// <summary>
        /// 長さを設定する（何もしない）
        /// </summary>
        /// <param name="value">ストリームの長さ</param>
        public override void SetLength(long value) {
        }

        /// <summary>
        /// ストリームから指定されたバッファにデータを読み込む
        /// </summary>
        ///<param name="buffer">データが読み込まれるバッファ</param>
        /// <param name="offset"><see cref="ChunkedMemoryStream"/> からのデータの書き込みが 
        /// 開始されるバッファのオフセット</param>
        /// <param name="count">現在位置から<see cref="ChunkedMemoryStream"/>から
        /// 読み込む最大バイト数</param>
        /// <returns>指定されたバイト数のうち読み取った合計バイト数</returns>
        public override int Read(byte[] buffer, int offset, int count) {
            if (count == 0)
                return 0;
            Constraints.CheckNotNull(buffer, "buffer");
            int totalBytesRead = 0;
            while (count > 0) {
                // Same stepping and clamping as the positional Read, but it advances the shared
                // cursor, so successive calls continue where the last one stopped.
                if (m_currentChunkPosition == m_chunkLength) {
                    if (m_currentChunk.Next == null)
                        break;
                    m_currentChunk = m_currentChunk.Next;
                    m_currentChunkPosition = 0;
                }
                int bytesToRead = Math.Min(count,
                  m_chunkLength - m_currentChunkPosition);
                // At Length the copy becomes 0 bytes and the call returns 0, the usual
                // end-of-stream signal.
                if (m_position + bytesToRead > m_length) {
                    bytesToRead = Convert.ToInt32(m_length - m_position);
                    count = 0;
                }
                Buffer.BlockCopy(m_currentChunk.Buffer, m_currentChunkPosition,
                  buffer, offset, bytesToRead);
                offset += bytesToRead;
                count -= bytesToRead;
                m_currentChunkPosition += bytesToRead;
                m_position += bytesToRead;
                totalBytesRead += bytesToRead;
            }
            return totalBytesRead;
        }

        /// <summary>
        /// ストリームにデータを書き込む
        /// </summary>
        ///<param name="buffer">書き込むデータが含まれるバッファ</param>
        /// <param name="offset"><paramref name="buffer" /> 内でバイト
        /// 最初にコピーするバイトの位置 (0 から始まるオフセット)</param>
        /// <param name="count">現在位置から<see cref="ChunkedMemoryStream"/>へ
        /// 書き込むバイト数</param>
        public override void Write(byte[] buffer, int offset, int count) {
            if (count == 0)
                return;
            Constraints.CheckNotNull(buffer, "buffer");

            // The position is advanced by the full count up front; the loop then moves the chunk
            // cursor by the same total, keeping both in step.
            m_position += count;
            while (count > 0) {
                if (m_currentChunkPosition == m_chunkLength) {
                    // Overwrites into following chunks that already exist, and appends new ones
                    // only at the tail.
                    m_currentChunk = m_currentChunk.Next ?? AllocateChunk(m_currentChunk);
                    m_currentChunkPosition = 0;
                }
                int bytesToCopy = Math.Min(count, m_chunkLength - m_currentChunkPosition);
                Buffer.BlockCopy(buffer, offset, m_currentChunk.Buffer, m_currentChunkPosition, bytesToCopy);
                offset += bytesToCopy;
                count -= bytesToCopy;
                m_currentChunkPosition += bytesToCopy;
            }
            if (m_position > m_length) {
                m_length = m_position;
            }
        }

        /// <summary>
        /// 読み込みが可能かどうかを示す値を取得する
        /// </summary>
        public override bool CanRead {
            get {
                // This compares against the chunk length, Buffer.Length, and it does not look at
                // m_length.
                return m_currentChunkPosition != m_currentChunk.Buffer.Length || m_currentChunk.Next != null;
            }
        }

        /// <summary>
        /// シークが可能かどうかを示す値を取得する
        /// </summary>
        public override bool CanSeek {
            get {
                return true;
            }
        }

        /// <summary>
        /// 書き込みが可能かどうかを示す値を取得する
        /// </summary>
        public override bool CanWrite {
            get {
                return true;
            }
        }

        /// <summary>
        /// このストリームの長さを取得する
        /// </summary>
        public override long Length {
            get {
                return m_length;
            }
        }

        /// <summary>
        /// ストリーム内の現在の位置を取得もしくは設定する
        /// </summary>
        public override long Position {
            get {
                return m_position;
            }
            set {
                // Re-locates the cursor by walking from the head; a value past the allocated
                // chunks throws, and m_position then keeps its old value.
                GetChunkAtPosition(value, out m_currentChunk, out m_currentChunkPosition);
                m_position = value;
            }
        }

        #endregion
    }
}
