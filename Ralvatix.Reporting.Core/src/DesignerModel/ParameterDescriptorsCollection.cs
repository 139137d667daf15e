/*
 * Keeps report parameter descriptors keyed by name, writes them as an RDL ReportParameters block
 * and rebuilds them from parsed RDL. Descriptors enter only through AddDescriptor or
 * RestoreFromRdlPresentation. The ICollection mutators throw and IsReadOnly is true, so callers
 * can enumerate and compare through that interface but not add or remove. Import reuses a
 * descriptor already registered under the same name and updates its prompt, visibility and type in
 * place, so restoring after AddDescriptor merges rather than duplicates. Two collections are equal
 * when their counts match and each descriptor matches by name and value.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Ralvatix.Tools.Utilities;

#endregion

namespace Ralvatix.Reporting.Core.DesignerModel
{
    internal class ParameterDescriptorsCollection : IParameterDescriptorsCollection, ICollection<IParameterDescriptor>, IEquatable<IParameterDescriptorsCollection>
    {
        #region Fields

        /// <summary>
        /// The prefix is only a local alias bound to the report definition namespace for XPath
        /// queries; it never appears in written output.
        /// </summary>
        private const string reportNamespacePrefix = "rpt";
        private const string reportNamespace = "http://schemas.microsoft.com/sqlserver/reporting/2005/01/reportdefinition";

        /// <summary>
        /// Keys are parameter names, so a name appears at most once and a later descriptor with the
        /// same name replaces the earlier one.
        /// </summary>
        private readonly Dictionary<string, IParameterDescriptor> m_descriptors = new Dictionary<string, IParameterDescriptor>();

        #endregion

        #region IParametersByNameDictionary implementation members

        public void AddDescriptor(IParameterDescriptor descriptor)
        {
            m_descriptors[descriptor.Name] = descriptor;
        }

        public IParameterDescriptor GetByName(string name)
        {
            IParameterDescriptor descriptor;
            return m_descriptors.TryGetValue(name, out descriptor) ? descriptor : null;
        }

        #endregion

        #region Rdl presentation methods

        public string GetRdlPresentation()
        {
            // Fragment conformance lets the writer emit the ReportParameters element without an
            // XML declaration, so the result can be spliced into a larger report.
            XmlWriterSettings rdlWriterSettings = new XmlWriterSettings { ConformanceLevel = ConformanceLevel.Fragment };

            using (StringWriter sw = new StringWriter())
            {
                WriteRdl(XmlWriter.Create(sw, rdlWriterSettings));
                return sw.ToString();
            }
        }

        public void WriteRdl(XmlWriter writer)
        {
            // With no descriptors nothing is written at all, not even an empty ReportParameters
            // element.
            if (Count <= 0) return;

            writer.WriteStartElement("ReportParameters");

            foreach (IParameterDescriptor descriptor in m_descriptors.Values)
                descriptor.WriteDeclaration(writer);

            // Flushing pushes buffered output into the underlying writer, which GetRdlPresentation
            // reads right after this returns.
            writer.WriteFullEndElement();
            writer.Flush();
        }

        public void RestoreFromRdlPresentation(XmlNodeList parametersNodes)
        {
            Constraints.CheckNotNull(parametersNodes, "parametersNodes");

            foreach (XmlNode paramsNode in parametersNodes)
            {
                // The manager is built for each node from that node's owner document name table.
                // Only ReportParameter children in the report definition namespace are matched, so
                // elements in another namespace or in none are skipped.
                XmlNamespaceManager manager = new XmlNamespaceManager(paramsNode.OwnerDocument.NameTable);
                manager.AddNamespace(reportNamespacePrefix, reportNamespace);

                XmlNodeList paramNodes = paramsNode.SelectNodes(reportNamespacePrefix + ":ReportParameter", manager);
                if (paramNodes != null)
                    foreach (XmlNode paramNode in paramNodes)
                        ImportParameterNode(manager, paramNode);
            }
        }

        private void ImportParameterNode(XmlNamespaceManager nsmgr, XmlNode parameterNode)
        {
            XmlAttribute nameAttr = parameterNode.Attributes["Name"];
            if (nameAttr == null)
                throw new ReportingException(Resources.Strings.InvalidReportParameterFormat);

            IParameterDescriptor descriptor;
            // An unknown name gets a new visible string descriptor whose prompt starts as the
            // name; the steps below then overwrite its prompt, hidden flag and type.
            if (!m_descriptors.TryGetValue(nameAttr.Value, out descriptor))
            {
                descriptor = new ParameterDescriptor(nameAttr.Value, nameAttr.Value, false, typeof(string));
                m_descriptors[nameAttr.Value] = descriptor;
            }

            XmlNode promptNode = parameterNode.SelectSingleNode(reportNamespacePrefix + ":Prompt", nsmgr);
            if (promptNode == null)
                throw new ReportingException(Resources.Strings.InvalidReportParameterFormat);

            descriptor.Prompt = promptNode.InnerText;

            XmlNode hiddenNode = parameterNode.SelectSingleNode(reportNamespacePrefix + ":Hidden", nsmgr);
            // The comparison is exact and case-sensitive: "true" hides the parameter, while
            // "True", "1" or a missing Hidden element leave it visible.
            descriptor.Hidden = hiddenNode != null ? String.Equals(hiddenNode.InnerText, "true") : false;

            XmlNode dataTypeNode = parameterNode.SelectSingleNode(reportNamespacePrefix + ":DataType", nsmgr);
            if (dataTypeNode == null)
                throw new ReportingException(Resources.Strings.InvalidReportParameterFormat);

            // Setting the text form converts it back to a Type through ReportParametersHelper.
            descriptor.DataTypeAsString = dataTypeNode.InnerText;
        }

        #endregion

        #region IParametersCollection implementation

        public void Add(IParameterDescriptor item)
        {
            throw new NotSupportedException();
        }

        public void Clear()
        {
            throw new NotSupportedException();
        }

        public bool Contains(IParameterDescriptor item)
        {
            IParameterDescriptor descriptor;
            // Lookup is by name, and the stored descriptor must then also match the item's prompt
            // and data type.
            return m_descriptors.TryGetValue(item.Name, out descriptor) && descriptor.Equals(item);
        }

        public void CopyTo(IParameterDescriptor[] array, int arrayIndex)
        {
            m_descriptors.Values.CopyTo(array, arrayIndex);
        }

        public bool Remove(IParameterDescriptor item)
        {
            throw new NotSupportedException();
        }

        public int Count
        {
            get { return m_descriptors.Count; }
        }

        public bool IsReadOnly
        {
            get { return true; }
        }

        IEnumerator<IParameterDescriptor> IEnumerable<IParameterDescriptor>.GetEnumerator()
        {
            return m_descriptors.Values.GetEnumerator();
        }

        public System.Collections.IEnumerator GetEnumerator()
        {
            return ((IEnumerable<IParameterDescriptor>)this).GetEnumerator();
        }
        #endregion

        #region IEquatable<IParameterDescriptorsCollection>

        public bool Equals(IParameterDescriptorsCollection other)
        {
            // Equal counts, plus every descriptor of other found here by name and value, make the
            // collections equal; for example, descriptors A and B against A and C fail once C is
            // not found.
            if (Count != other.Count) 
                return false;

            foreach(IParameterDescriptor descriptor in other)
            {
                if (!Contains(descriptor))
                    return false;
            }

            return true;
        }
        #endregion
    }
}
