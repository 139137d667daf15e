/*
 * Builds a minimal HTML page holding one bordered table: an optional header row of encoded column
 * titles, then one row per event whose cells come from GetValue, all written through the writer
 * the base export opens.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Net;
using Ralvatix.ObjectModel.AlarmService.FileExport.Exporters.Params;
using Ralvatix.ObjectModel.AlarmServiceInterfaces;

namespace Ralvatix.ObjectModel.AlarmService.FileExport.Exporters
{
    /// <summary>
    /// Writes the events as an HTML table, which spreadsheet programs open as a sheet; rows may
    /// take the colours of their event type.
    /// </summary>
    internal sealed class XlsFileExporter<TDataType> : FileExporterBase<TDataType>
        where TDataType : class, new()
    {
        public XlsFileExporter(string path, List<ColumnPrintSettings> columns, bool printHeader, bool colorEvents, bool openAfterGenerate, IAlarmManager manager)
            : base(new XlsExporterParameters<TDataType> { PrintHeader = printHeader, ColorEvents = colorEvents, OutputFileName = path },
                path, columns, openAfterGenerate, manager)
        {
        }

        protected override void Write(TextWriter writer)
        {
            var parameters = (XlsExporterParameters<TDataType>)Parameters;
            List<ColumnPrintSettings> columns = Columns;
            // The meta tag declares UTF-8, which matches the encoding the base class writes the
            // file in.
            writer.WriteLine("<html><head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\"></head><body><table border=\"1\">");
            if (parameters.PrintHeader)
            {
                writer.Write("<tr>");
                foreach (ColumnPrintSettings column in columns)
                    writer.Write("<th>" + WebUtility.HtmlEncode(GetHeader(column)) + "</th>");
                writer.WriteLine("</tr>");
            }
            foreach (TDataType item in Events)
            {
                // Alarm-log entries, exports without an alarm manager and a disabled ColorEvents
                // all give a plain row.
                EventType type = parameters.ColorEvents ? GetEventType(item) : null;
                // The event type's text and back colours go into an inline style as HTML colour
                // text from ColorTranslator.ToHtml.
                writer.Write(type == null ? "<tr>" : string.Format("<tr style=\"color:{0};background-color:{1}\">",
                    ColorTranslator.ToHtml(type.TextColor), ColorTranslator.ToHtml(type.BackColor)));
                foreach (ColumnPrintSettings column in columns)
                    writer.Write("<td>" + WebUtility.HtmlEncode(GetValue(item, column)) + "</td>");
                writer.WriteLine("</tr>");
            }
            writer.WriteLine("</table></body></html>");
        }
    }
}
