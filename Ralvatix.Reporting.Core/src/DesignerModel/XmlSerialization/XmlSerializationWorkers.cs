/*
 * Declares contracts for objects that give an RDL element name and for members that write and read
 * themselves as XML.
 */
using System.Xml;

namespace Ralvatix.Reporting.Core.DesignerModel.XmlSerialization
{
    public interface IXmlNameProvider
    {
        string RdlName { get; }
    }

    public interface IXmlSerializableMemberDescriptor
    {
        string MemberName { get; }

        void XmlSerialize(XmlWriter writer);
        void XmlDeserialize(XmlReader reader);
    }
}
