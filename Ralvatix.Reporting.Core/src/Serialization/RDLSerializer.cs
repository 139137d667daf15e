/*
 * Writes a ReportTemplate as XML, indented two spaces per level, to the caller's TextWriter; the
 * template's own WriteXml method produces the element content.
 */
using System.IO;
using System.Xml;
using Ralvatix.Reporting.Core.DesignerModel;

namespace Ralvatix.Reporting.Core.Serialization
{
    public sealed class RdlSerializer
    {
        public static void Serialize(TextWriter writer, ReportTemplate report)
        {
            XmlTextWriter xmlWriter = new XmlTextWriter(writer);
            xmlWriter.Formatting = Formatting.Indented;
            xmlWriter.Indentation = 2;
            report.WriteXml(xmlWriter);
        }
    }
}
