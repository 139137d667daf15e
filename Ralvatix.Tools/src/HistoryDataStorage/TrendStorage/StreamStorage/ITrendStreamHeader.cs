/*
 * Stream header reporting its Size, read and written through BinaryReader and BinaryWriter.
 */
using System.IO;

namespace Ralvatix.Tools.HistoryDataStorage.TrendStorage.StreamStorage
{
    public interface ITrendStreamHeader
    {
        int Size { get;}
        void Read (BinaryReader reader);
        void Write (BinaryWriter writer);
    }

}
