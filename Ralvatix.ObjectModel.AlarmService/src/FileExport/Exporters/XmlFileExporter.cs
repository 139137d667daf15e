/*
 * Writes the events as indented XML inside an Events root, through an XmlWriter wrapped around the
 * base export's writer. Each column becomes a Column element with a Name attribute and the value
 * text from GetValue.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Ralvatix.ObjectModel.AlarmService.FileExport.Exporters.Params;
using Ralvatix.ObjectModel.AlarmServiceInterfaces;

namespace Ralvatix.ObjectModel.AlarmService.FileExport.Exporters
{
    /// <summary>
    /// Writes the events as XML: one Event element per event with one Column element per column.
    /// </summary>
    internal sealed class XmlFileExporter<TDataType> : FileExporterBase<TDataType>
        where TDataType : class, new()
    {
        private readonly bool m_printHeader;

        public XmlFileExporter(string path, List<ColumnPrintSettings> columns, bool printHeader, bool colorEvents, bool openAfterGenerate, IAlarmManager manager)
            : base(new XmlExporterParameters<TDataType> { ColorEvents = colorEvents }, path, columns, openAfterGenerate, manager)
        {
            m_printHeader = printHeader;
        }

        protected override void Write(TextWriter textWriter)
        {
            List<ColumnPrintSettings> columns = Columns;
            // Disposing the XmlWriter closes the open elements and flushes into the text writer,
            // which the base export still closes itself.
            using (XmlWriter writer = XmlWriter.Create(textWriter, new XmlWriterSettings { Indent = true }))
            {
                writer.WriteStartElement("Events");
                foreach (TDataType item in Events)
                {
                    writer.WriteStartElement("Event");
                    foreach (ColumnPrintSettings column in columns)
                    {
                        writer.WriteStartElement("Column");
                        // With printHeader the name is the column's display title; otherwise it is
                        // the enum name, for example ColumnType.Severity gives Severity.
                        writer.WriteAttributeString("Name", m_printHeader ? GetHeader(column) : column.ColumnType.ToString());
                        // WriteString escapes the value, so markup characters in a message stay
                        // text.
                        writer.WriteString(GetValue(item, column));
                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
        }
    }
}
