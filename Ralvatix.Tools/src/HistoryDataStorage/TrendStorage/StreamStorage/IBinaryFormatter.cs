using System.IO;
using System.Text;

namespace Ralvatix.Tools.HistoryDataStorage.TrendStorage.StreamStorage
{
    /// <summary>
    /// Describes a binary formatter. Allowes to read/wrtie object in/from stream,
    /// using BinaryReader/BinaryWriter respectively.
    /// </summary>
    /// <typeparam name="T">Object type.</typeparam>
    public interface IBinaryFormatter<T>
    {
        /// <summary>
        /// Reads an object from stream, using supplied reader.
        /// </summary>
        /// <param name="reader">Reader to use to get oblect.</param>
        /// <returns></returns>
        T Read(BinaryReader reader);

        /// <summary>
        /// Writes an object to stream, using supplied writer.
        /// <param name="writer">Writer to use to store object.</param>
        /// <param name="value">Value to store.</param>
        /// </summary>
        void Write(BinaryWriter writer, T value);

        /// <summary>
        /// Gets size of one single object entry, measured in bytes.
        /// </summary>
        int EntrySize { get; }

        /// <summary>
        /// Text encoding for strings, so the reader and writer of one stream must use the same
        /// encoding. EntrySize is fixed, so 100 entries of 16 bytes take 1600 bytes.
        /// </summary>
        Encoding Encoding { get;}
    }
}
