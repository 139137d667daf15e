/*
 * Writes a trend export as an XML file that links an XSL stylesheet, copying the template next to
 * the output when no file of that name is already there. SaveDataCore sets the order: prolog and
 * stylesheet link, a root element, a head of headlines, the data, then a footer, checking the
 * cancel flag of the ExportState between steps. Data takes one of two shapes chosen by the owner's
 * fetching technique. By interval, one data element holds a point per time row with a pen child
 * per pen. By changing, each pen gets its own data element listing its values. Headlines, pens and
 * formats are read from m_owner.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;
using Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend;
using Ralvatix.ObjectModel.HistoricalService.Resources;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools;
using Ralvatix.Tools.HostFramework;

namespace Ralvatix.ObjectModel.HistoricalService.Export.XmlExport
{
    internal sealed class XmlExporterRuntime : FileExporterRuntime
    {
        /// <summary>
        /// Source of all export settings; it is set once in the constructor and cannot be null
        /// afterwards.
        /// </summary>
        readonly XmlExporter m_owner;

        public XmlExporterRuntime(TaggedObjectPrimaryTreeNode node)
            : base(node)
        {
            // The node is cast directly, so a node of another type throws InvalidCastException,
            // while a stored object that is not an XmlExporter gives null and leads to the
            // ArgumentException below.
            XmlExporter exporter = ((TaggedObjectHolderTreeNode)node).StoredObject as XmlExporter;
            if (exporter == null)
                throw new ArgumentException(Strings.FailedToGetEporterBase);

            m_owner = exporter;
        }

        protected override bool SaveDataCore(ExportState state, FileStream stream)
        {
            XmlWriterSettings settings = new XmlWriterSettings();
            // Keeps the FileStream open when the writer is disposed, leaving the stream to the
            // caller that passed it in.
            settings.CloseOutput = false;
            settings.Encoding = Encoding.Unicode;
            settings.Indent = true;
            using (XmlWriter writer = XmlWriter.Create(stream, settings))
            {
                writer.WriteStartDocument();
                WriteTemplatePath(writer, stream.Name);
                writer.WriteStartElement("root");
                // A cancel here returns false from inside the using block, so the writer is still
                // disposed but the remaining sections are not written.
                if (state.IsCancel)
                    return false;

                WriteHeaders(writer);
                if (state.IsCancel)
                    return false;

                WriteData(state, writer);
                if (state.IsCancel)
                    return false;

                WriteFooters(writer);
                if (state.IsCancel)
                    return false;

                writer.WriteEndElement();
                writer.WriteEndDocument();
                // At this point IsCancel has just been checked and was false, so a run that
                // completes returns true here, while the early exits above return false.
                return !state.IsCancel;
            }
        }

        private void WriteTemplatePath(XmlWriter writer, string fileName)
        {
            // генерируем полный путь к шаблону xsl
            string xslFileName = m_owner.XslFileName;
            // A null or empty name falls back to the built-in template name.
            if(string.IsNullOrEmpty(xslFileName))
                xslFileName = "simple.xsl";

            // во-первых - пробуем путь к внутреннему template
            string sourceFileName;
            if (string.Equals(xslFileName, "simple.xsl"))
            {
                // The built-in template is resolved per host language, so simple.xsl becomes
                // GlobalSettingsPath, then Templates, then the Language folder, then simple.xsl.
                sourceFileName = Path.Combine(Path.Combine(HostConfiguration.Instance.GlobalSettingsPath, "Templates"),
                    Path.Combine(HostConfiguration.Instance.Language, xslFileName));
            }
            else if (!Path.IsPathRooted(xslFileName))
            {
                // во-вторых - пробуем поcчитать путь к template-у для проекта
                sourceFileName = Path.Combine(Path.GetDirectoryName(PathMacroses.ProcessPathMacroses(m_owner.ProjectItem.FileName)), xslFileName);
            }
            else
            {
                // A rooted path is used as given, whereas a relative name such as report.xsl was
                // resolved above against the project file's folder after its path macros were
                // expanded.
                sourceFileName = xslFileName;
            }

            // формируем имя + путь с учетом куда пишем файл и копируем шаблон, если по такому пути его еще нет
            string destinationFileName = Path.Combine(Path.GetDirectoryName(fileName), Path.GetFileName(sourceFileName));

            // The copy runs only when the output folder has no file of that name and the source
            // exists, so an existing copy there is kept even if the source has changed.
            if(!File.Exists(destinationFileName) && File.Exists(sourceFileName))
            {
                try
                {
                    File.Copy(sourceFileName, destinationFileName, true);
                }
                catch (Exception ex)
                {
                    // A failed copy is only logged as a warning, and the export goes on with the
                    // stylesheet link still written.
                    HistoricalServiceLog.Trace.TraceData(TraceEventType.Warning, 0, ex);
                }
            }

            // The href holds only the file name, so it resolves relative to the XML file, which is
            // the folder the copy above targets.
            writer.WriteProcessingInstruction("xml-stylesheet", "type=\"text/xsl\" href=\"" + Path.GetFileName(sourceFileName) + "\"");
        }

        private void WriteHeaders(XmlWriter writer)
        {
            writer.WriteStartElement("head");
            foreach (XmlHeadline headline in m_owner.Heads)
            {
                WriteHeadline(writer, headline);
            }
            writer.WriteEndElement();
        }

        private void WriteFooters(XmlWriter writer)
        {
            writer.WriteStartElement("footer");
            foreach (XmlHeadline headline in m_owner.Footers)
            {
                WriteHeadline(writer, headline);
            }
            writer.WriteEndElement();
        }

        private void WriteHeadline(XmlWriter writer, XmlHeadline headline)
        {
            writer.WriteStartElement(headline.XmlTagName);
            // Custom-text headlines write their stored text, while any other source type reads the
            // bound tag attribute and writes it in the current locale.
            if (headline.SourceType == XmlHeadlineSourceType.CustomText)
            {
                writer.WriteString(headline.Value);                
            }
            else
            {
                AttributeValue headerValue = GetValue(headline.TagAttribute.Tag, headline.TagAttribute.Attribute);
                writer.WriteString(headerValue.AsStringCurrentLocale);   
            }
            writer.WriteEndElement();
        }

        private void WriteData(ExportState state, XmlWriter writer)
        {
            // The two checks are independent, so a technique that is neither value writes no data
            // element at all.
            if(m_owner.FetchingTechnique == ExporterFetchingTechnique.Changing)
            {
                WriteDataByChanging(state, writer);
            }
            if(m_owner.FetchingTechnique == ExporterFetchingTechnique.Interval)
            {
                WriteDataByInterval(state, writer);
            }
        }

        private void WriteDataByInterval(ExportState state,XmlWriter writer)
        {
            // Progress steps once per 100 rows. For 250 rows the maximum is 2, and Progress is
            // called with 0 at i = 99 and with 1 at i = 199.
            state.SetOperationName(Strings.PrepareSaveData, state.TimeData.Length / 100);
            writer.WriteStartElement("data");
            // With no pens, the data element is written empty and no rows are visited.
            if (m_owner.Pens.Count > 0)
            {
                TrendTimeFormat timeFormat = m_owner.TimeFormat;
                // The time format is converted once and reused for every row.
                string format = TrendTimeFormatConverter.Default.ConvertToString(timeFormat);
                for (int i = 0; i < state.TimeData.Length; i++)
                {
                    if ((i + 1) % 100 == 0)
                        state.Progress(i / 100);

                    if (state.IsCancel)
                        return;

                    int row = i;
                    WriteDataRow(state, writer, row, format);
                }
            }
            writer.WriteEndElement();
        }

        private void WriteDataByChanging(ExportState state,XmlWriter writer)
        {
            TrendTimeFormat timeFormat = m_owner.TimeFormat;
            string format = TrendTimeFormatConverter.Default.ConvertToString(timeFormat);
            // Unlike the interval layout, each pen gets its own data element, and cancel is
            // checked only between pens.
            foreach (ExporterPenInfo penInfo in m_owner.Pens)
            {
                if(state.IsCancel)
                    return;
                writer.WriteStartElement("data");
                WriteDataRowByChanging(state, writer, format, penInfo);
                writer.WriteEndElement();
            }
        }

        private void WriteDataRowByChanging(ExportState state, XmlWriter writer, string timeFormat, ExporterPenInfo penInfo)
        {
            var values = state.GetTrendValues(penInfo);
            for (int j = 0; j < values.Count; j++)
            {
                writer.WriteStartElement("point");
                var trendValue = values[j];
                // Times are converted to local time before formatting. If the format yields an
                // empty string, the time attribute is left out but the point is still written.
                string time = trendValue.Time.ToLocalTime().ToString(timeFormat);
                if(!string.IsNullOrEmpty(time))
                    writer.WriteAttributeString("time", time);
                writer.WriteStartElement("pen");
                writer.WriteAttributeString("name", penInfo.Source.Binding.HintPath);
                if (state.OuttypeQuality)
                {
                    writer.WriteAttributeString("quality",
                        trendValue.Value.Quality.ToString(CultureInfo.CurrentUICulture));
                }
                // A per-pen format string, when set, takes priority over the plain locale text of
                // the value.
                if (!string.IsNullOrEmpty(penInfo.Format))
                    writer.WriteString(ExporterBase.FormattingValue(penInfo.Format, trendValue.Value));
                else
                    writer.WriteString(trendValue.Value.AsStringCurrentLocale);
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
        }

        private void WriteDataRow(ExportState state,XmlWriter writer, int rowIndex, string timeFormat)
        {
            writer.WriteStartElement("point");
            DateTime rowTime = state.TimeData[rowIndex];
            
            // The pen lists are fetched again for every row and keyed by FullName, so two pens
            // with the same FullName make Add throw ArgumentException.
            Dictionary<string, List<TrendValue>> trendValuesDictionary = new Dictionary<string, List<TrendValue>>(m_owner.Pens.Count);
            foreach (ExporterPenInfo penInfo in m_owner.Pens)
            {
                List<TrendValue> trendValues = state.GetTrendValues(penInfo);
                trendValuesDictionary.Add(penInfo.FullName, trendValues);
            }
            
            string time = rowTime.ToLocalTime().ToString(timeFormat);
            // When the formatted time is empty, the point is written with no time attribute and no
            // pen children.
            if(!string.IsNullOrEmpty(time))
            {
                writer.WriteAttributeString("time", time);
                foreach (ExporterPenInfo penInfo in m_owner.Pens)
                {
                    List<TrendValue> trendValues = trendValuesDictionary[penInfo.FullName];
                    if (state.IsCancel)
                        return;
                    WritePenData(state, writer, rowTime, trendValues, penInfo);
                }
            }

            writer.WriteEndElement();
        }

        private void WritePenData(ExportState state,XmlWriter writer, DateTime rowTime, List<TrendValue> values, ExporterPenInfo penInfo)
        {
            writer.WriteStartElement("pen");
            writer.WriteAttributeString("name", penInfo.Source.Binding.HintPath);
            TrendValue value = null;
            // Если по данному пересечению есть данные - то выводим их иначе - выводим дэфолтное значение для аттрибута
            foreach (var trendValue in values)
            {
                // A value matches only on exact DateTime equality with the row time, found by a
                // linear scan in which the first match wins.
                if (trendValue.Time == rowTime)
                {
                    value = trendValue;
                    break;
                }
            }

            // A missing match and an Undefined value are both written as the no-data text, and
            // neither gets a quality attribute.
            if (value != null && value.Value.ValueType != AttributeValue.TypeCode.Undefined)
            {
                if(state.OuttypeQuality)
                {
                    writer.WriteAttributeString("quality",
                        value.Value.Quality.ToString(CultureInfo.CurrentUICulture));
                }
                if (!string.IsNullOrEmpty(penInfo.Format))
                    writer.WriteString(ExporterBase.FormattingValue(penInfo.Format, value.Value));
                else
                    writer.WriteString(value.Value.AsStringCurrentLocale);
                // The matched value is removed from the list that was searched, so a later search
                // of that same list cannot find it again.
                values.Remove(value);
            }
            else
            {
                string dflt =GetNoDataStringValue();
                writer.WriteString(dflt);
            }

            writer.WriteEndElement();
        }
    }
}
