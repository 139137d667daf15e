using System;
using System.IO;

namespace Ralvatix.Tools.Zipping
{
    /// <summary>
    /// Represents an item in the ZIP file "central directory"
    /// </summary>
    public sealed class ZipDirectoryItem
    {
        /// <summary>
        /// Compared against the first four bytes that Utilities.ReadSignature returns; the 42 bytes
        /// read below follow those four.
        /// </summary>
        internal const int ZipDirectoryEntrySignature = 0x02014b50;

        private DateTime m_lastModified;
        private int      m_lastModifiedAsInt32;
        private string   m_fileName;
        private string   m_comment;
        private short    m_versionMadeBy;
        private short    m_versionNeeded;
        private short    n_compressionMethod;
        private int      m_compressedSize;
        private int      m_uncompressedSize;
        private short    m_bitField;
        private int      m_crc32;
        private byte[]   m_buffer;

        private ZipDirectoryItem()
        {
        }

        /// <summary>
        /// Gets the date/time this piece of the ZIP file was last written (usually when compressed)
        /// </summary>
        public DateTime LastModified
        {
            get
            {
                return m_lastModified;
            }
        }

        /// <summary>
        /// Gets the file name of this piece in the ZIP archive.
        /// </summary>
        public string FileName
        {
            get
            {
                return m_fileName;
            }
        }

        /// <summary>
        /// Gets the comment contained in this item in the central directory.
        /// </summary>
        public string Comment
        {
            get
            {
                return m_comment;
            }
        }

        /// <summary>
        /// Gets the ZIP version this file was made by
        /// </summary>
        public short VersionMadeBy
        {
            get
            {
                return m_versionMadeBy;
            }
        }

        /// <summary>
        /// Gets the ZIP version needed
        /// </summary>
        public short VersionNeeded
        {
            get
            {
                return m_versionNeeded;
            }
        }

        /// <summary>
        /// gets the compression method used
        /// </summary>
        public short CompressionMethod
        {
            get
            {
                return n_compressionMethod;
            }
        }

        /// <summary>
        /// Gets the size of the compressed piece of data
        /// </summary>
        public int CompressedSize
        {
            get
            {
                return m_compressedSize;
            }
        }

        /// <summary>
        /// Gets the uncompressed size of the compressed piece of data
        /// </summary>
        public int UncompressedSize
        {
            get
            {
                return m_uncompressedSize;
            }
        }

        /// <summary>
        /// Gets the bitfield. For most ZIP implementations, the low nibble
        /// contains the deflate level (1-9) if the deflate method is used, 
        /// or it is 0 if the store method is used. The 0x8 bit the is 
        /// records whether the file is directory. The encryption bit 
        /// (bit 0) should not ever be set for this implementation.
        /// </summary>
        public short BitField
        {
            get
            {
                return m_bitField;
            }
        }

        /// <summary>
        /// Gets the CRC32 checksum of the uncompressed data.
        /// </summary>
        public int Crc32
        {
            get
            {
                return m_crc32;
            }
        }

        /// <summary>
        /// Percentage of space saved: compressed 250 of 1000 gives 100 * (1 - 0.25) = 75. When
        /// UncompressedSize is 0, the double division yields NaN (if CompressedSize is also 0) or
        /// negative infinity; no exception is thrown.
        /// </summary>
        public double CompressionRatio
        {
            get
            {
                return 100.0 * (1.0 - (((1.0 * CompressedSize) / (1.0 * UncompressedSize))));
            }
        }

        /// <summary>
        /// Read a ZipDirectorEntry off the stream, starting from the signature.
        /// If the signature does not match, will seek BACK 4 bytes and return null.
        /// </summary>
        /// <param name="input">The input stream.</param>
        /// <returns>
        /// A <see cref="ZipDirectoryItem"/> if the next bytes in the stream match the ZipDirectory header signature.
        /// Otherwise, null.
        /// </returns>
        public static ZipDirectoryItem Read(Stream input)
        {
            int signature = Utilities.ReadSignature(input);
            if (signature != ZipDirectoryEntrySignature)
            {
                // Rewinding leaves the stream at the unmatched signature so the caller can try
                // another record type there. Seek throws on a stream that does not support
                // seeking.
                input.Seek(-4, System.IO.SeekOrigin.Current);
                return null;
            }

            // read the directory into a byte array
            byte[] b = new byte[42];
            // This is the fixed part of the record after the signature. A short read returns null
            // without rewinding, so the stream stays past the bytes consumed.
            int n = Utilities.ReadFully(input, b);
            if (n != b.Length)
            {
                return null;
            }

            int offset = 0;
            ZipDirectoryItem item = new ZipDirectoryItem();

            // Fields are little-endian: bytes 0x14, 0x00 give 0x14 + 0x00 * 256 = 20.
            item.m_versionMadeBy = (short)(b[offset++] + b[offset++] * 256);
            item.m_versionNeeded = (short)(b[offset++] + b[offset++] * 256);
            item.m_bitField = (short)(b[offset++] + b[offset++] * 256);
            item.n_compressionMethod = (short)(b[offset++] + b[offset++] * 256);

            // The top byte is multiplied in int arithmetic, so a value of 0x80 or more there
            // yields a negative result in an unchecked context. This field holds the ZIP time in
            // its low two bytes and the date in its high two.
            item.m_lastModifiedAsInt32 = b[offset++] + b[offset++] * 256 + b[offset++] * 256 * 256 + b[offset++] * 256 * 256 * 256;
            item.m_crc32 = b[offset++] + b[offset++] * 256 + b[offset++] * 256 * 256 + b[offset++] * 256 * 256 * 256;
            item.m_compressedSize = b[offset++] + b[offset++] * 256 + b[offset++] * 256 * 256 + b[offset++] * 256 * 256 * 256;
            item.m_uncompressedSize = b[offset++] + b[offset++] * 256 + b[offset++] * 256 * 256 + b[offset++] * 256 * 256 * 256;

            item.m_lastModified = Utilities.Int32ToDateTime(item.m_lastModifiedAsInt32);

            // Lengths are unsigned 16-bit values, so they are held in an int to cover the full
            // range up to 65535.
            int fileNameLength = b[offset++] + b[offset++] * 256;
            int extraFieldLength = b[offset++] + b[offset++] * 256;
            // The offset is not advanced because this is the last parsed field (index 29). Bytes
            // 30 to 41 are read but not stored.
            int commentLength = b[offset++] + b[offset] * 256;

            // fileName
            b = new byte[fileNameLength];
            if (Utilities.ReadFully(input, b) != b.Length)
            {
                return null;
            }
            item.m_fileName = Utilities.StringFromBuffer(b, 0, b.Length);

            // extra field
            item.m_buffer = new byte[extraFieldLength];
            // The extra field must be consumed even though it is not exposed, so that the stream
            // lands on the comment.
            if (Utilities.ReadFully(input, item.m_buffer) != item.m_buffer.Length)
            {
                return null;
            }

            // comment
            b = new byte[commentLength];
            if (Utilities.ReadFully(input, b) != b.Length)
            {
                return null;
            }
            item.m_comment = Utilities.StringFromBuffer(b, 0, b.Length);

            return item;
        }
    }
}
