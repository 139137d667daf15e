using System;
using System.IO;
using System.IO.Compression;

namespace Ralvatix.Tools.Utilities
{
    /// <summary>
    /// Stream copying, GZip packing and the binary form of Guid and DateTime values.
    /// </summary>
    public static class StreamUtilities
    {
        /// <summary>
        /// Copies <paramref name="source"/> from its current position to its end.
        /// </summary>
        public static void CopyStream(Stream source, Stream destination)
        {
            source.CopyTo(destination);
        }

        /// <summary>
        /// GZip-compressed copy of the stream from its current position, positioned at its start.
        /// </summary>
        public static Stream Compress(Stream source)
        {
            var result = new MemoryStream();
            using (var gzip = new GZipStream(result, CompressionMode.Compress, true))
            {
                source.CopyTo(gzip);
            }
            result.Position = 0;
            return result;
        }

        /// <summary>
        /// Unpacked copy of a stream made by <see cref="Compress"/>, positioned at its start.
        /// </summary>
        public static Stream Decompress(Stream source)
        {
            var result = new MemoryStream();
            using (var gzip = new GZipStream(source, CompressionMode.Decompress, true))
            {
                gzip.CopyTo(result);
            }
            result.Position = 0;
            return result;
        }

        /// <summary>
        /// A Guid is written as the length of its bytes and the bytes (the remote client reads the
        /// exchange answers so).
        /// </summary>
        public static void Write(BinaryWriter writer, Guid value)
        {
            byte[] bytes = value.ToByteArray();
            writer.Write(bytes.Length);
            writer.Write(bytes);
        }

        public static Guid ReadGuid(BinaryReader reader)
        {
            return new Guid(reader.ReadBytes(reader.ReadInt32()));
        }

        public static void Write(BinaryWriter writer, DateTime value)
        {
            writer.Write(value.ToBinary());
        }

        public static DateTime ReadDateTime(BinaryReader reader)
        {
            return DateTime.FromBinary(reader.ReadInt64());
        }
    }
}
