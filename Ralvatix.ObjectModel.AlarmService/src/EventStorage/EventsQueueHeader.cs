using System.IO;
using Ralvatix.Tools.HistoryDataStorage.TrendStorage.StreamStorage;

namespace Ralvatix.ObjectModel.AlarmService.EventStorage
{
    /// <summary>
    /// Header of an events stream: the offset of the queue's head record.
    /// </summary>
    internal sealed class EventsQueueHeader : IQueueTrendStreamHeader
    {
        public long HeadOffset { get; set; }

        public int Size
        {
            get { return sizeof(long); }
        }

        /// <summary>
        /// A stream shorter than the header is new: its head is at 0.
        /// </summary>
        public void Read(BinaryReader reader)
        {
            if (reader.BaseStream.Length < Size)
            {
                HeadOffset = 0;
                return;
            }
            reader.BaseStream.Position = 0;
            HeadOffset = reader.ReadInt64();
        }

        public void Write(BinaryWriter writer)
        {
            writer.BaseStream.Position = 0;
            writer.Write(HeadOffset);
            writer.Flush();
        }
    }
}
