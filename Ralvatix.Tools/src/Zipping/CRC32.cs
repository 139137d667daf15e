/*
 * Computes the reflected CRC-32 checksum (polynomial 0xEDB88320) of a stream and can copy every
 * byte it reads to a second stream. The constructor fills a 256-entry lookup table once.
 * GetCrc32AndCopy uses that table to fold in one byte per step and counts the bytes into
 * TotalBytesRead.
 */
using System;
using System.IO;

namespace Ralvatix.Tools.Zipping
{
    /// <summary>
    /// Represents CRC32 algorithm.
    /// </summary>
    public sealed class CRC32
    {
        private const Int32 BufferSize = 8192;

        private Int32 m_totalBytesRead;

        private readonly UInt32[] m_crc32Table = new UInt32[256];

        public CRC32()
        {
            const UInt32 dwPolynomial = 0xEDB88320;
            UInt32 i, j;

            // Entry i is the register value after byte i has been shifted through eight bit steps,
            // with the polynomial XORed in whenever the low bit is 1.
            for (i = 0; i < 256; i++)
            {
                UInt32 dwCrc = i;
                for (j = 8; j > 0; j--)
                {
                    if ((dwCrc & 1) == 1)
                    {
                        dwCrc = (dwCrc >> 1) ^ dwPolynomial;
                    }
                    else
                    {
                        dwCrc >>= 1;
                    }
                }
                m_crc32Table[i] = dwCrc;
            }
        }

        /// <summary>
        /// Gets the total number of bytes run through the CRC32 calculator.
        /// </summary>
        public Int32 TotalBytesRead
        {
            get { return m_totalBytesRead; }
        }

        /// <summary>
        /// Gets the CRC32 value and copies the input stream to the output stream.
        /// </summary>
        /// <param name="input">Input stream.</param>
        /// <param name="output">Output stream.</param>
        public UInt32 GetCrc32AndCopy(Stream input, Stream output)
        {
            // The register starts at all ones and is complemented on return, so empty input yields
            // 0.
            UInt32 crc32 = 0xFFFFFFFF;

            Byte[] buffer = new Byte[BufferSize];
            const Int32 readSize = BufferSize;

            // The count is reset on each call, so it covers only the most recent stream.
            m_totalBytesRead = 0;
            Int32 count = input.Read(buffer, 0, readSize);
            if (output != null)
            {
                output.Write(buffer, 0, count);
            }
            m_totalBytesRead += count;

            while (count > 0)
            {
                for (Int32 i = 0; i < count; i++)
                {
                    // The low byte of the register XORed with the input byte selects the table
                    // entry, and the register shifts right eight bits.
                    crc32 = (crc32 >> 8) ^ m_crc32Table[(buffer[i] ^ crc32) & 0xFF];
                }

                count = input.Read(buffer, 0, readSize);
                if (output != null)
                {
                    output.Write(buffer, 0, count);
                }
                m_totalBytesRead += count;
            }

            return (~crc32);
        }
    }
}
