// Stand-in for Microsoft.Reporting.WinForms (LocalReport, ReportDataSource, ReportParameter, Warning,
// CreateStreamCallback). A plain renderer: it keeps the report definition (RDL), the data sources and the
// parameters, and renders the report name, the parameter values, the text boxes' values (as written, expressions
// unevaluated) and each data source's rows as text lines
// on pages of the size the device info asks for, as PDF, Excel (SpreadsheetML), XML or an image per page
// (PNG, JPEG, TIFF, GIF, BMP; EMF as a metafile of text records). The RDL layout itself is not laid out.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;

namespace Microsoft.Reporting.WinForms
{
    /// <summary>Creates the stream a renderer writes one output (or one page) into.</summary>
    public delegate Stream CreateStreamCallback(string name, string extension, Encoding encoding, string mimeType, bool willSeek);

    public enum Severity
    {
        Warning,
        Error
    }

    /// <summary>A problem met while rendering.</summary>
    [Serializable]
    public sealed class Warning
    {
        internal Warning(string code, string message, string objectName, string objectType, Severity severity)
        {
            Code = code;
            Message = message;
            ObjectName = objectName;
            ObjectType = objectType;
            Severity = severity;
        }

        public string Code { get; private set; }

        public string Message { get; private set; }

        public string ObjectName { get; private set; }

        public string ObjectType { get; private set; }

        public Severity Severity { get; private set; }
    }

    /// <summary>A named data source of the report: a DataTable or any enumerable.</summary>
    public sealed class ReportDataSource
    {
        public ReportDataSource()
        {
        }

        public ReportDataSource(string name, object dataSourceValue)
        {
            Name = name;
            Value = dataSourceValue;
        }

        public string Name { get; set; }

        public object Value { get; set; }
    }

    public sealed class ReportDataSourceCollection : Collection<ReportDataSource>
    {
    }

    /// <summary>A report parameter with its values.</summary>
    [Serializable]
    public sealed class ReportParameter
    {
        private readonly List<string> m_values = new List<string>();

        public ReportParameter()
        {
        }

        public ReportParameter(string name)
        {
            Name = name;
        }

        public ReportParameter(string name, string value)
        {
            Name = name;
            m_values.Add(value);
        }

        public ReportParameter(string name, string[] values)
        {
            Name = name;
            m_values.AddRange(values);
        }

        public string Name { get; set; }

        public IList<string> Values
        {
            get { return m_values; }
        }
    }

    /// <summary>A report processed and rendered locally.</summary>
    public class LocalReport
    {
        private readonly ReportDataSourceCollection m_dataSources = new ReportDataSourceCollection();
        private readonly List<ReportParameter> m_parameters = new List<ReportParameter>();
        private string m_definition;

        public ReportDataSourceCollection DataSources
        {
            get { return m_dataSources; }
        }

        public string DisplayName { get; set; }

        /// <summary>
        /// Stored but never read here; in the real LocalReport this must be true before a report
        /// with hyperlinks to external pages can be rendered.
        /// </summary>
        public bool EnableHyperlinks { get; set; }

        /// <summary>The formats Render takes (the viewer offers them for export).</summary>
        public RenderingExtension[] ListRenderingExtensions()
        {
            return new[] { new RenderingExtension("PDF", "PDF"), new RenderingExtension("Excel", "Excel"), new RenderingExtension("IMAGE", "Image"), new RenderingExtension("XML", "XML") };
        }

        internal bool HasDefinition
        {
            get { return m_definition != null; }
        }

        /// <summary>The text lines of each page, as rendered.</summary>
        internal List<List<string>> GetPages(string deviceInfo)
        {
            return Paginate(GetLines(new List<Warning>()), new DeviceInfo(deviceInfo));
        }

        public void LoadReportDefinition(TextReader report)
        {
            m_definition = report.ReadToEnd();
        }

        public void LoadReportDefinition(Stream report)
        {
            LoadReportDefinition(new StreamReader(report));
        }

        public void SetParameters(IEnumerable<ReportParameter> parameters)
        {
            foreach (ReportParameter parameter in parameters)
            {
                m_parameters.RemoveAll(p => p.Name == parameter.Name);
                m_parameters.Add(parameter);
            }
        }

        public void SetParameters(ReportParameter parameter)
        {
            SetParameters(new[] { parameter });
        }

        /// <summary>
        /// Empty here, since each Render reads the data sources and parameters anew anyway; the
        /// real LocalReport uses Refresh to have the report processed again after its data has
        /// changed.
        /// </summary>
        public void Refresh()
        {
        }

        /// <summary>Renders into the streams the callback gives: one for PDF, Excel and XML, one per page for images.</summary>
        public void Render(string format, string deviceInfo, CreateStreamCallback createStream, out Warning[] warnings)
        {
            List<Warning> list = new List<Warning>();
            if (m_definition == null)
            {
                throw new InvalidOperationException("The report definition has not been loaded.");
            }
            DeviceInfo info = new DeviceInfo(deviceInfo);
            List<string> lines = GetLines(list);
            string outputFormat = info.OutputFormat;
            switch ((format ?? string.Empty).ToUpperInvariant())
            {
                case "PDF":
                    WritePdf(createStream(ReportName, "pdf", null, "application/pdf", false), Paginate(lines, info), info);
                    break;
                case "EXCEL":
                    // The stream gets SpreadsheetML text under the xls extension, holding only the
                    // DataTable sources; the real Excel renderer writes a binary Excel workbook of
                    // the laid-out report.
                    WriteExcel(createStream(ReportName, "xls", Encoding.UTF8, "application/vnd.ms-excel", false));
                    break;
                case "XML":
                    WriteXml(createStream(ReportName, "xml", Encoding.UTF8, "text/xml", false));
                    break;
                case "IMAGE":
                    List<List<string>> pages = Paginate(lines, info);
                    int first = info.StartPage > 0 ? info.StartPage - 1 : 0;
                    int last = info.EndPage > 0 ? Math.Min(info.EndPage, pages.Count) : pages.Count;
                    // Every page goes to its own stream, TIFF included; the real image renderer
                    // puts all the rendered pages of a TIFF into one multi-page file, and gives
                    // only EMF one stream per page.
                    for (int i = first; i < last; i++)
                    {
                        string extension = (outputFormat ?? "TIFF").ToLowerInvariant();
                        Stream stream = createStream(ReportName + "_" + (i + 1), extension, null, "image/" + extension, false);
                        WriteImage(stream, pages[i], info, outputFormat);
                    }
                    break;
                default:
                    throw new ArgumentException("Unsupported rendering format: " + format, "format");
            }
            warnings = list.ToArray();
        }

        private string ReportName
        {
            get
            {
                if (!string.IsNullOrEmpty(DisplayName))
                {
                    return DisplayName;
                }
                XmlDocument document = ParseDefinition();
                XmlNode name = document != null ? document.SelectSingleNode("//*[local-name()='Report']/@Name") : null;
                return name != null ? name.Value : "Report";
            }
        }

        /// <summary>The report definition as XML, or null where it is not well-formed.</summary>
        private XmlDocument ParseDefinition()
        {
            try
            {
                XmlDocument document = new XmlDocument();
                document.LoadXml(m_definition);
                return document;
            }
            catch (XmlException)
            {
                return null;
            }
        }

        private List<string> GetLines(List<Warning> warnings)
        {
            List<string> lines = new List<string>();
            lines.Add(ReportName);
            foreach (ReportParameter parameter in m_parameters)
            {
                lines.Add(parameter.Name + " = " + string.Join(", ", new List<string>(parameter.Values).ToArray()));
            }
            XmlDocument definition = ParseDefinition();
            if (definition != null)
            {
                foreach (XmlNode value in definition.SelectNodes("//*[local-name()='Textbox']//*[local-name()='Value']"))
                {
                    lines.Add(value.InnerText);
                }
            }
            foreach (ReportDataSource source in m_dataSources)
            {
                lines.Add(string.Empty);
                lines.Add(source.Name);
                DataTable table = source.Value as DataTable;
                if (table != null)
                {
                    List<string> names = new List<string>();
                    foreach (DataColumn column in table.Columns)
                    {
                        names.Add(column.ColumnName);
                    }
                    lines.Add(string.Join(" | ", names.ToArray()));
                    foreach (DataRow row in table.Rows)
                    {
                        List<string> cells = new List<string>();
                        foreach (object value in row.ItemArray)
                        {
                            cells.Add(Convert.ToString(value, CultureInfo.CurrentCulture));
                        }
                        lines.Add(string.Join(" | ", cells.ToArray()));
                    }
                }
                else if (source.Value is IEnumerable)
                {
                    foreach (object item in (IEnumerable)source.Value)
                    {
                        lines.Add(Convert.ToString(item, CultureInfo.CurrentCulture));
                    }
                }
                else
                {
                    warnings.Add(new Warning("rsInvalidDataSource", "The data source is neither a table nor a list.", source.Name, "DataSource", Severity.Warning));
                }
            }
            return lines;
        }

        private static List<List<string>> Paginate(List<string> lines, DeviceInfo info)
        {
            // Pages break only after a fixed count of lines, the printable height divided by the
            // line height, and a long line never wraps; the real renderers break pages by the
            // laid-out size of each report item and by the report's page breaks.
            int perPage = Math.Max(1, (int)((info.PageHeight - info.MarginTop - info.MarginBottom) / DeviceInfo.LineHeight));
            List<List<string>> pages = new List<List<string>>();
            for (int i = 0; i < lines.Count; i += perPage)
            {
                pages.Add(lines.GetRange(i, Math.Min(perPage, lines.Count - i)));
            }
            if (pages.Count == 0)
            {
                pages.Add(new List<string>());
            }
            return pages;
        }

        private static void WriteImage(Stream stream, List<string> page, DeviceInfo info, string outputFormat)
        {
            const int dpi = 96;
            int width = (int)(info.PageWidth * dpi);
            int height = (int)(info.PageHeight * dpi);
            string format = (outputFormat ?? "TIFF").ToUpperInvariant();
            if (format == "EMF")
            {
                EmfWriter.Write(stream, page, info);
                return;
            }
            using (Bitmap bitmap = new Bitmap(width, height))
            {
                bitmap.SetResolution(dpi, dpi);
                using (Graphics graphics = Graphics.FromImage(bitmap))
                using (Font font = new Font(FontFamily.GenericSansSerif, 9f))
                {
                    graphics.Clear(Color.White);
                    float y = info.MarginTop * dpi;
                    foreach (string line in page)
                    {
                        graphics.DrawString(line, font, Brushes.Black, info.MarginLeft * dpi, y);
                        y += DeviceInfo.LineHeight * dpi;
                    }
                }
                ImageFormat imageFormat;
                switch (format)
                {
                    case "PNG": imageFormat = ImageFormat.Png; break;
                    case "JPEG": imageFormat = ImageFormat.Jpeg; break;
                    case "GIF": imageFormat = ImageFormat.Gif; break;
                    case "BMP": imageFormat = ImageFormat.Bmp; break;
                    default: imageFormat = ImageFormat.Tiff; break;
                }
                bitmap.Save(stream, imageFormat);
            }
        }

        private static void WritePdf(Stream stream, List<List<string>> pages, DeviceInfo info)
        {
            // PDF 1.4 with one Helvetica text page per page; sizes in points (1/72 inch).
            float width = info.PageWidth * 72, height = info.PageHeight * 72;
            List<string> objects = new List<string>();
            objects.Add("<< /Type /Catalog /Pages 2 0 R >>");
            StringBuilder kids = new StringBuilder();
            for (int i = 0; i < pages.Count; i++)
            {
                kids.AppendFormat("{0} 0 R ", 4 + 2 * i);
            }
            objects.Add(string.Format(CultureInfo.InvariantCulture, "<< /Type /Pages /Kids [{0}] /Count {1} >>", kids, pages.Count));
            objects.Add("<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>");
            foreach (List<string> page in pages)
            {
                StringBuilder content = new StringBuilder();
                content.AppendFormat(CultureInfo.InvariantCulture, "BT /F1 9 Tf {0} TL {1} {2} Td", DeviceInfo.LineHeight * 72, info.MarginLeft * 72, height - info.MarginTop * 72 - 9);
                foreach (string line in page)
                {
                    content.Append(" (").Append(line.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)")).Append(") ' ");
                }
                content.Append(" ET");
                objects.Add(string.Format(CultureInfo.InvariantCulture,
                    "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 {0} {1}] /Resources << /Font << /F1 3 0 R >> >> /Contents {2} 0 R >>",
                    width, height, objects.Count + 2));
                // Content and its length are encoded as Windows-1252 for the standard Helvetica
                // font, which the file does not embed, so characters outside that code page are
                // not kept as written; the real PDF renderer draws with the report's own fonts.
                objects.Add(string.Format("<< /Length {0} >>\nstream\n{1}\nendstream", Encoding.GetEncoding(1252).GetByteCount(content.ToString()), content));
            }
            Encoding encoding = Encoding.GetEncoding(1252);
            MemoryStream buffer = new MemoryStream();
            List<long> offsets = new List<long>();
            WriteAscii(buffer, encoding, "%PDF-1.4\n");
            for (int i = 0; i < objects.Count; i++)
            {
                offsets.Add(buffer.Length);
                WriteAscii(buffer, encoding, string.Format("{0} 0 obj\n{1}\nendobj\n", i + 1, objects[i]));
            }
            long xref = buffer.Length;
            StringBuilder trailer = new StringBuilder();
            trailer.AppendFormat("xref\n0 {0}\n0000000000 65535 f \n", objects.Count + 1);
            foreach (long offset in offsets)
            {
                trailer.AppendFormat("{0:D10} 00000 n \n", offset);
            }
            trailer.AppendFormat("trailer\n<< /Size {0} /Root 1 0 R >>\nstartxref\n{1}\n%%EOF\n", objects.Count + 1, xref);
            WriteAscii(buffer, encoding, trailer.ToString());
            buffer.WriteTo(stream);
        }

        private static void WriteAscii(Stream stream, Encoding encoding, string text)
        {
            byte[] bytes = encoding.GetBytes(text);
            stream.Write(bytes, 0, bytes.Length);
        }

        private void WriteExcel(Stream stream)
        {
            // SpreadsheetML: one worksheet per data source, the first row holding the column names.
            XmlWriterSettings settings = new XmlWriterSettings { Encoding = new UTF8Encoding(false), Indent = true };
            const string ss = "urn:schemas-microsoft-com:office:spreadsheet";
            using (XmlWriter writer = XmlWriter.Create(stream, settings))
            {
                writer.WriteProcessingInstruction("mso-application", "progid=\"Excel.Sheet\"");
                writer.WriteStartElement("Workbook", ss);
                writer.WriteAttributeString("xmlns", "ss", null, ss);
                foreach (ReportDataSource source in m_dataSources)
                {
                    DataTable table = source.Value as DataTable;
                    if (table == null)
                    {
                        continue;
                    }
                    writer.WriteStartElement("Worksheet", ss);
                    writer.WriteAttributeString("Name", ss, source.Name);
                    writer.WriteStartElement("Table", ss);
                    WriteExcelRow(writer, ss, table.Columns.Count, i => table.Columns[i].ColumnName);
                    foreach (DataRow row in table.Rows)
                    {
                        WriteExcelRow(writer, ss, table.Columns.Count, i => Convert.ToString(row[i], CultureInfo.InvariantCulture));
                    }
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
        }

        private static void WriteExcelRow(XmlWriter writer, string ss, int count, Func<int, string> cell)
        {
            writer.WriteStartElement("Row", ss);
            for (int i = 0; i < count; i++)
            {
                writer.WriteStartElement("Cell", ss);
                writer.WriteStartElement("Data", ss);
                writer.WriteAttributeString("Type", ss, "String");
                writer.WriteString(cell(i));
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        private void WriteXml(Stream stream)
        {
            XmlWriterSettings settings = new XmlWriterSettings { Encoding = new UTF8Encoding(false), Indent = true };
            using (XmlWriter writer = XmlWriter.Create(stream, settings))
            {
                writer.WriteStartElement("Report");
                writer.WriteAttributeString("Name", ReportName);
                foreach (ReportParameter parameter in m_parameters)
                {
                    writer.WriteStartElement("Parameter");
                    writer.WriteAttributeString("Name", parameter.Name);
                    foreach (string value in parameter.Values)
                    {
                        writer.WriteElementString("Value", value);
                    }
                    writer.WriteEndElement();
                }
                foreach (ReportDataSource source in m_dataSources)
                {
                    DataTable table = source.Value as DataTable;
                    if (table == null)
                    {
                        continue;
                    }
                    writer.WriteStartElement("DataSource");
                    writer.WriteAttributeString("Name", source.Name);
                    foreach (DataRow row in table.Rows)
                    {
                        writer.WriteStartElement("Row");
                        foreach (DataColumn column in table.Columns)
                        {
                            writer.WriteElementString(XmlConvert.EncodeLocalName(column.ColumnName), Convert.ToString(row[column], CultureInfo.InvariantCulture));
                        }
                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
        }
    }

    /// <summary>A format of LocalReport.Render.</summary>
    public sealed class RenderingExtension
    {
        internal RenderingExtension(string name, string localizedName)
        {
            Name = name;
            LocalizedName = localizedName;
            Visible = true;
        }

        public string Name { get; private set; }

        public string LocalizedName { get; private set; }

        public bool Visible { get; private set; }
    }

    /// <summary>The device info settings the renderer reads (sizes in inches).</summary>
    internal sealed class DeviceInfo
    {
        public const float LineHeight = 0.2f;

        public DeviceInfo(string deviceInfo)
        {
            // Without a setting, the page is 8.5 by 11 inches with half-inch margins; the real
            // renderers take these defaults from the page size and margins in the report
            // definition.
            PageWidth = 8.5f;
            PageHeight = 11f;
            MarginTop = MarginLeft = MarginRight = MarginBottom = 0.5f;
            if (string.IsNullOrEmpty(deviceInfo))
            {
                return;
            }
            XmlDocument document = new XmlDocument();
            document.LoadXml(deviceInfo);
            XmlElement root = document.DocumentElement;
            OutputFormat = Text(root, "OutputFormat", null);
            StartPage = int.Parse(Text(root, "StartPage", "0"), CultureInfo.InvariantCulture);
            EndPage = int.Parse(Text(root, "EndPage", "0"), CultureInfo.InvariantCulture);
            PageWidth = Inches(Text(root, "PageWidth", null), PageWidth);
            PageHeight = Inches(Text(root, "PageHeight", null), PageHeight);
            MarginTop = Inches(Text(root, "MarginTop", null), MarginTop);
            MarginLeft = Inches(Text(root, "MarginLeft", null), MarginLeft);
            MarginRight = Inches(Text(root, "MarginRight", null), MarginRight);
            MarginBottom = Inches(Text(root, "MarginBottom", null), MarginBottom);
        }

        public string OutputFormat { get; private set; }
        public int StartPage { get; private set; }
        public int EndPage { get; private set; }
        public float PageWidth { get; private set; }
        public float PageHeight { get; private set; }
        public float MarginTop { get; private set; }
        public float MarginLeft { get; private set; }
        public float MarginRight { get; private set; }
        public float MarginBottom { get; private set; }

        private static string Text(XmlElement root, string name, string defaultValue)
        {
            XmlElement element = root[name];
            return element != null ? element.InnerText : defaultValue;
        }

        private static float Inches(string value, float defaultValue)
        {
            if (string.IsNullOrEmpty(value))
            {
                return defaultValue;
            }
            value = value.Trim().ToLowerInvariant();
            float factor = 1f;
            if (value.EndsWith("cm")) factor = 1 / 2.54f;
            else if (value.EndsWith("mm")) factor = 1 / 25.4f;
            else if (value.EndsWith("pt")) factor = 1 / 72f;
            return float.Parse(value.TrimEnd('i', 'n', 'c', 'm', 'p', 't'), CultureInfo.InvariantCulture) * factor;
        }
    }
}
