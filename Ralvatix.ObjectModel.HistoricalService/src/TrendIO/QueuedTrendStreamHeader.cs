/*
 * Extends the plain trend header with the queue head, an int32 entry index, and its int64
 * timestamp, stored right after the 20 plain bytes at bytes 20 and 24. The total header size
 * becomes 32, which moves every entry of a queued trend stream to start at byte 32.
 */
namespace Ralvatix.ObjectModel.HistoricalService.TrendIO
{
using System.IO;

internal class QueuedTrendStreamHeader : PlainTrendStreamHeader
{
    private const long HeadOffset = 0;
    private const long HeadTimestampOffset = 4;
    /// <summary>
    /// Head index (4 bytes) plus head timestamp (8 bytes).
    /// </summary>
    private const long QueuedHeaderPartSize = 4 + 8;

    internal QueuedTrendStreamHeader(Stream stream)
        : base(stream)
    { }


    public override long Size
    {
        get { return base.Size + QueuedHeaderPartSize; }
    }


    internal int ReadHead()
    {
        // The head's position is taken from base.Size, which is the plain header's 20 bytes.
        Reader.BaseStream.Position = base.Size;
        return Reader.ReadInt32();
    }

    internal void WriteHead(long originIndex)
    {
        // The head is written and read back as an int32, so it occupies only the 4 bytes
        // before the timestamp at +4.
        Writer.BaseStream.Position = base.Size;
        Writer.Write((int)originIndex);
    }

    internal long ReadHeadTimestamp()
    {

        // 4 bytes past the head, directly after the int32 index.
        Reader.BaseStream.Position = base.Size + HeadTimestampOffset;
        return (long)Reader.ReadInt64();
    }

    internal void WriteHeadTimestamp(long originTimestamp)
    {
        Writer.BaseStream.Position = base.Size + HeadTimestampOffset;
        Writer.Write(originTimestamp);
    }
}
}
