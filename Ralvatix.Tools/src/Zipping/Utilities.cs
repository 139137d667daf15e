using System;
using System.IO;
using System.Text;

namespace Ralvatix.Tools.Zipping
{
    /// <summary>
    /// Reading of the little-endian fields of zip records.
    /// </summary>
    internal static class Utilities
    {
        /// <summary>
        /// The next four bytes as a little-endian signature; -1 at the end of the stream.
        /// </summary>
        internal static int ReadSignature(Stream input)
        {
            var b = new byte[4];
            if (ReadFully(input, b) != 4)
                return -1;
            return b[0] | (b[1] << 8) | (b[2] << 16) | (b[3] << 24);
        }

        /// <summary>
        /// Fills the buffer from the stream, which may hand over fewer bytes a call; the count read,
        /// short of the buffer's length only at the end of the stream.
        /// </summary>
        internal static int ReadFully(Stream input, byte[] buffer)
        {
            int total = 0;
            while (total < buffer.Length)
            {
                int n = input.Read(buffer, total, buffer.Length - total);
                if (n <= 0)
                {
                    break;
                }
                total += n;
            }
            return total;
        }

        /// <summary>
        /// Date and time from their MS-DOS packed form (date in the high word, time in the low word).
        /// </summary>
        internal static DateTime Int32ToDateTime(int packedDateTime)
        {
            int time = packedDateTime & 0xFFFF;
            int date = (packedDateTime >> 16) & 0xFFFF;
            int year = 1980 + (date >> 9);
            int month = Math.Max(1, Math.Min(12, (date >> 5) & 0x0F));
            int day = Math.Max(1, Math.Min(DateTime.DaysInMonth(year, month), date & 0x1F));
            int hour = Math.Min(23, time >> 11);
            int minute = Math.Min(59, (time >> 5) & 0x3F);
            int second = Math.Min(59, (time & 0x1F) * 2);
            return new DateTime(year, month, day, hour, minute, second);
        }

        /// <summary>
        /// Text of a name or comment field (code page 437, as zip names are stored).
        /// </summary>
        internal static string StringFromBuffer(byte[] buffer, int start, int length)
        {
            Encoding encoding;
            try
            {
                encoding = Encoding.GetEncoding(437);
            }
            catch (Exception)
            {
                encoding = Encoding.UTF8;
            }
            return encoding.GetString(buffer, start, length);
        }
    }
}
