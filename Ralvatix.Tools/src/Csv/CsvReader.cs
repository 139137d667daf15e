using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Ralvatix.Tools.Csv
{
    /// <summary>
    /// Reads a comma-separated file record by record; quoted fields may hold commas, line breaks
    /// and doubled quotes.
    /// </summary>
    public class CsvReader : IDisposable
    {
        private readonly TextReader m_reader;

        public CsvReader(string filePath, Encoding encoding)
        {
            m_reader = new StreamReader(filePath, encoding);
        }

        /// <summary>
        /// The records of the file, each as its fields.
        /// </summary>
        public IEnumerable<string[]> DataRecordsAsStrings
        {
            get
            {
                string[] record;
                while ((record = ReadRecord()) != null)
                {
                    yield return record;
                }
            }
        }

        private string[] ReadRecord()
        {
            int c = m_reader.Read();
            if (c < 0)
                return null;

            var fields = new List<string>();
            var field = new StringBuilder();
            bool quoted = false;
            for (; c >= 0; c = m_reader.Read())
            {
                char ch = (char)c;
                if (quoted)
                {
                    if (ch != '"')
                        field.Append(ch);
                    else if (m_reader.Peek() == '"')
                        field.Append((char)m_reader.Read());
                    else
                        quoted = false;
                }
                else if (ch == '"')
                    quoted = true;
                else if (ch == ',')
                {
                    fields.Add(field.ToString());
                    field.Length = 0;
                }
                else if (ch == '\r' || ch == '\n')
                {
                    if (ch == '\r' && m_reader.Peek() == '\n')
                        m_reader.Read();
                    break;
                }
                else
                    field.Append(ch);
            }
            fields.Add(field.ToString());
            return fields.ToArray();
        }

        public void Dispose()
        {
            m_reader.Dispose();
        }
    }
}
