using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Ralvatix.Tools.Csv
{
    /// <summary>
    /// Writes a comma-separated file record by record, as <see cref="CsvReader"/> reads it: a field
    /// holding a comma, a quote or a line break is quoted, with its quotes doubled.
    /// </summary>
    public class CsvWriter : IDisposable
    {
        private readonly TextWriter m_writer;

        public CsvWriter(string filePath, bool append, Encoding encoding)
        {
            m_writer = new StreamWriter(filePath, append, encoding);
        }

        public void WriteHeaderRecord(IEnumerable<string> header)
        {
            WriteDataRecord(header);
        }

        public void WriteDataRecord(IEnumerable<string> values)
        {
            m_writer.WriteLine(string.Join(",", values.Select(Escape)));
        }

        private static string Escape(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return string.Empty;
            }
            return value.IndexOfAny(new[] { ',', '"', '\r', '\n' }) >= 0
                ? "\"" + value.Replace("\"", "\"\"") + "\""
                : value;
        }

        public void Dispose()
        {
            m_writer.Dispose();
        }
    }
}
