/*
 * Turns the events into delimited text lines. The constructor fixes the delimiter from the current
 * culture. Write is called by the base class's export with the opened file; it emits the optional
 * header row and then one row per event, quoting each field as needed.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Ralvatix.ObjectModel.AlarmService.FileExport.Exporters.Params;
using Ralvatix.ObjectModel.AlarmServiceInterfaces;

namespace Ralvatix.ObjectModel.AlarmService.FileExport.Exporters
{
    /// <summary>
    /// Writes the events as comma-separated values (the list separator of the current culture),
    /// with an optional header line of the column names.
    /// </summary>
    internal sealed class CsvFileExporter<TDataType> : FileExporterBase<TDataType>
        where TDataType : class, new()
    {
        private readonly bool m_printHeader;

        /// <summary>
        /// The delimiter is the first character of the culture's list separator, so a culture whose
        /// separator is ';' gives ';'-separated files.
        /// </summary>
        public CsvFileExporter(string path, List<ColumnPrintSettings> columns, bool printHeader, bool openAfterGenerate, IAlarmManager manager)
            : base(new CsvExporterParameters<TDataType> { Delemiter = CultureInfo.CurrentCulture.TextInfo.ListSeparator[0] },
                path, columns, openAfterGenerate, manager)
        {
            m_printHeader = printHeader;
        }

        private char Delimiter
        {
            get { return ((CsvExporterParameters<TDataType>)Parameters).Delemiter; }
        }

        protected override void Write(TextWriter writer)
        {
            List<ColumnPrintSettings> columns = Columns;
            if (m_printHeader)
                writer.WriteLine(string.Join(Delimiter.ToString(), columns.Select(column => Quote(GetHeader(column)))));
            foreach (TDataType item in Events)
                writer.WriteLine(string.Join(Delimiter.ToString(), columns.Select(column => Quote(GetValue(item, column)))));
        }

        private string Quote(string value)
        {
            // A field is quoted only when it holds the delimiter, a double quote or a line feed;
            // with ',' as delimiter, the text say "hi" becomes "say ""hi""" and a,b becomes "a,b".
            if (value.IndexOf(Delimiter) < 0 && value.IndexOf('"') < 0 && value.IndexOf('\n') < 0)
                return value;
            return "\"" + value.Replace("\"", "\"\"") + "\"";
        }
    }
}
