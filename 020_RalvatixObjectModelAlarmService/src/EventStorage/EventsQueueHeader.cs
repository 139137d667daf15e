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

        public void Read(BinaryReader reader)
        {
            HeadOffset = reader.ReadInt64();
        }

        public void Write(BinaryWriter writer)
        {
            writer.Write(HeadOffset);
        }
    }
}
