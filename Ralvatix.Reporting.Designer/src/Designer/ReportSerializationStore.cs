/*
 * Keeps report items as an XML string under a "ReportItems" root element, which is the store's
 * only state. WriteReportItems replaces the string, and ReadReportItems parses it back into new
 * ReportItem objects. The same string is carried as "Code" by ISerializable and written by Save.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Design.Serialization;
using System.IO;
using System.Runtime.Serialization;
using System.Xml;
using Ralvatix.Reporting.Core.DesignerModel;
using Ralvatix.Reporting.Core.DesignerModel.XmlSerialization;

namespace Ralvatix.Reporting.Designer.Designer {
  /// <summary>
  /// Для дизайнера. 
  /// </summary>
  [Serializable]
  internal class ReportSerializationStore : SerializationStore, ISerializable {
    private string m_xmlCode;

    public ReportSerializationStore() {
    }

    protected ReportSerializationStore(SerializationInfo info, StreamingContext context) {
      m_xmlCode = info.GetString("Code");
    }

    public override ICollection Errors {
      // Errors are never reported, so callers always see null.
      get { return null; }
    }

    public void GetObjectData(SerializationInfo info, StreamingContext context) {
      info.AddValue("Code", m_xmlCode);
    }

    public override void Close() {
    }

    public void WriteReportItems(IList<ReportItem> items) {
      XmlWriterSettings settings = new XmlWriterSettings();
      settings.Indent = true;
      settings.OmitXmlDeclaration = true;

      // The string is cleared first, so a write that throws leaves an empty store and
      // ReadReportItems returns null.
      m_xmlCode = string.Empty;
      using (StringWriter strWriter = new StringWriter()) {
        using (XmlWriter writer = XmlWriter.Create(strWriter, settings)) {
          if (writer != null) {
            writer.WriteStartElement("ReportItems");
            ReportItemsCollectionSerializationHelper.Write(items, writer);
            writer.WriteEndElement();

            // The writer is flushed before the StringWriter is read, so buffered XML is included.
            writer.Flush();
            m_xmlCode = strWriter.ToString();
          }
        }
      }
    }

    public List<ReportItem> ReadReportItems() {
      // Returns null, not an empty list, when nothing has been written.
      if (string.IsNullOrEmpty(m_xmlCode)) {
        return null;
      }

      List<ReportItem> items = new List<ReportItem>();

      using (StringReader strReader = new StringReader(m_xmlCode)) {
        XmlReaderSettings settings = new XmlReaderSettings();
        // Whitespace is ignored because WriteReportItems writes indented XML, and whitespace nodes
        // would otherwise get in the way of the element reads.
        settings.IgnoreWhitespace = true;

        using (XmlReader reader = XmlReader.Create(strReader, settings)) {
          reader.ReadStartElement("ReportItems");
          ReportItemsCollectionSerializationHelper.Read(items, reader);
          reader.ReadEndElement();
          return items;
        }
      }
    }

    public override void Save(Stream stream) {
      // BinaryWriter writes a length-prefixed string, and disposing it also closes the given
      // stream. A null string makes Write throw.
      using (BinaryWriter writer = new BinaryWriter(stream)) {
        writer.Write(m_xmlCode);
        writer.Flush();
      }
    }
  }
}
