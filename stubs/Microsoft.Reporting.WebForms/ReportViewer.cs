// Stand-in for Microsoft.Reporting.WebForms (ReportViewer, LocalReport, ReportDataSource, ReportParameter).
// A plain viewer with a refresh link: it keeps the local report's definition, data sources and parameters and renders
// the report name, the parameter values and each data source (a DataTable or a list) as HTML tables.
// The report layout of the definition (RDLC) is not laid out.
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Microsoft.Reporting.WebForms
{
    /// <summary>Web control showing a local report, with a refresh link.</summary>
    public class ReportViewer : WebControl, IPostBackEventHandler
    {
        private readonly LocalReport _localReport = new LocalReport();

        /// <summary>Raised when the user asks to refresh the report.</summary>
        public event CancelEventHandler ReportRefresh;

        public void RaisePostBackEvent(string eventArgument)
        {
            // Nothing reads Cancel after the handlers run, so setting it has no effect here; in
            // the real ReportViewer, a handler that sets Cancel to true stops the refresh.
            CancelEventHandler handler = ReportRefresh;
            if (handler != null)
            {
                handler(this, new CancelEventArgs());
            }
        }

        public LocalReport LocalReport
        {
            get { return _localReport; }
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            if (Page != null)
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Href, Page.ClientScript.GetPostBackClientHyperlink(this, "Refresh"));
                writer.RenderBeginTag(HtmlTextWriterTag.A);
                writer.WriteEncodedText("Refresh");
                writer.RenderEndTag();
            }

            writer.RenderBeginTag(HtmlTextWriterTag.H3);
            writer.WriteEncodedText(_localReport.DisplayName ?? string.Empty);
            writer.RenderEndTag();

            if (_localReport.Parameters.Count > 0)
            {
                writer.RenderBeginTag(HtmlTextWriterTag.Table);
                foreach (ReportParameter parameter in _localReport.Parameters)
                {
                    writer.RenderBeginTag(HtmlTextWriterTag.Tr);
                    RenderCell(writer, HtmlTextWriterTag.Th, parameter.Name);
                    RenderCell(writer, HtmlTextWriterTag.Td, string.Join(", ", parameter.Values));
                    writer.RenderEndTag();
                }
                writer.RenderEndTag();
            }

            foreach (ReportDataSource dataSource in _localReport.DataSources)
            {
                writer.RenderBeginTag(HtmlTextWriterTag.H4);
                writer.WriteEncodedText(dataSource.Name ?? string.Empty);
                writer.RenderEndTag();
                writer.AddAttribute(HtmlTextWriterAttribute.Border, "1");
                writer.RenderBeginTag(HtmlTextWriterTag.Table);
                DataTable table = dataSource.Value as DataTable;
                if (table != null)
                {
                    writer.RenderBeginTag(HtmlTextWriterTag.Tr);
                    foreach (DataColumn column in table.Columns)
                    {
                        RenderCell(writer, HtmlTextWriterTag.Th, column.Caption);
                    }
                    writer.RenderEndTag();
                    foreach (DataRow row in table.Rows)
                    {
                        writer.RenderBeginTag(HtmlTextWriterTag.Tr);
                        foreach (object value in row.ItemArray)
                        {
                            RenderCell(writer, HtmlTextWriterTag.Td, value);
                        }
                        writer.RenderEndTag();
                    }
                }
                else if (dataSource.Value is IEnumerable)
                {
                    foreach (object value in (IEnumerable)dataSource.Value)
                    {
                        writer.RenderBeginTag(HtmlTextWriterTag.Tr);
                        RenderCell(writer, HtmlTextWriterTag.Td, value);
                        writer.RenderEndTag();
                    }
                }
                writer.RenderEndTag();
            }
        }

        private static void RenderCell(HtmlTextWriter writer, HtmlTextWriterTag tag, object value)
        {
            writer.RenderBeginTag(tag);
            writer.WriteEncodedText(value == null ? string.Empty : value.ToString());
            writer.RenderEndTag();
        }
    }

    /// <summary>Report processed on the web server.</summary>
    public class LocalReport
    {
        private readonly Collection<ReportDataSource> _dataSources = new Collection<ReportDataSource>();

        private readonly List<ReportParameter> _parameters = new List<ReportParameter>();

        public string DisplayName { get; set; }

        /// <summary>Report definition (RDLC) as read.</summary>
        public string ReportDefinition { get; private set; }

        public Collection<ReportDataSource> DataSources
        {
            get { return _dataSources; }
        }

        internal IList<ReportParameter> Parameters
        {
            get { return _parameters; }
        }

        public void LoadReportDefinition(TextReader report)
        {
            ReportDefinition = report.ReadToEnd();
        }

        /// <summary>Sets parameter values, replacing earlier values of the same names.</summary>
        public void SetParameters(IEnumerable<ReportParameter> parameters)
        {
            // Any name is accepted, even before a definition is loaded; the real LocalReport
            // checks each name against the parameters the report defines and throws for a name the
            // report does not define.
            foreach (ReportParameter parameter in parameters)
            {
                _parameters.RemoveAll(p => p.Name == parameter.Name);
                _parameters.Add(parameter);
            }
        }
    }

    /// <summary>Named data of a report.</summary>
    public class ReportDataSource
    {
        public ReportDataSource(string name, object dataSourceValue)
        {
            Name = name;
            Value = dataSourceValue;
        }

        public string Name { get; set; }

        public object Value { get; set; }
    }

    /// <summary>Report parameter with one or more values.</summary>
    public class ReportParameter
    {
        public ReportParameter(string name, string value)
            : this(name, new[] { value })
        {
        }

        public ReportParameter(string name, string[] values)
        {
            Name = name;
            Values = values;
        }

        public string Name { get; set; }

        public string[] Values { get; private set; }
    }
}
