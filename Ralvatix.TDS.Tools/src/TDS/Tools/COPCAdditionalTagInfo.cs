/*
 * Holds extra data for an OPC item and moves it to and from XML: a native name, a numeric value
 * type and an optional list of per-attribute name and value-type pairs. The XmlNode constructors
 * read XML attributes on the node they are given. COPCAdditionalTagInfo also scans that node's
 * children for an Attributes element, and each Attribute child of it builds one
 * COPCAdditionalAttributeInfo. SaveToXml writes the same layout: each class writes its values as
 * attributes on an element the caller has already opened, and the tag class wraps each attribute
 * record in its own Attribute element.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace Ralvatix.TDS.Tools
{
    /// <summary>
    /// Класс. Экземпляр. Дополнительная информация о OPC Item Attribute. 
    /// </summary>
    public class COPCAdditionalAttributeInfo
    {
        /// <summary>
        /// Атрибут xml файла. Имя.
        /// </summary>
        private const string AttributeName = "Name"; 
        /// <summary>
        /// Атрибут xml файла. Тип данных.
        /// </summary>
        private const string AttributeValueType = "ValueType"; 

        private string m_name;
        private Int16 m_valueType;

        public COPCAdditionalAttributeInfo(string name, Int16 valueType)
        {
            m_name = name;
            m_valueType = valueType;
        }

        /// <summary>
        /// A missing Name attribute gives an empty name and a missing ValueType gives 0. A
        /// ValueType that is not an integer in the Int16 range makes Int16.Parse throw.
        /// </summary>
        public COPCAdditionalAttributeInfo(XmlNode xmlNode)
        {
            XmlNode name = xmlNode.Attributes[AttributeName];
            if (name != null)
                m_name = name.Value;
            else
                m_name = String.Empty;
            
            XmlNode valueType = xmlNode.Attributes[AttributeValueType];
            if (valueType != null)
                m_valueType = Int16.Parse(valueType.Value);
            else
                m_valueType = 0;
        }

        /// <summary>
        /// Writes attributes only, so the caller must have an element open with no content written
        /// into it yet. COPCAdditionalTagInfo.SaveToXml opens an Attribute element around each
        /// call.
        /// </summary>
        public void SaveToXml(XmlWriter xmlWriter)
        {
            xmlWriter.WriteStartAttribute(AttributeName);
            xmlWriter.WriteValue(Name);
            xmlWriter.WriteEndAttribute();

            xmlWriter.WriteStartAttribute(AttributeValueType);
            xmlWriter.WriteValue(ValueType);
            xmlWriter.WriteEndAttribute();
        }

        public string Name
        {
            get { return m_name; }
        }

        public Int16 ValueType
        {
            get { return m_valueType; }
        }
    }

    /// <summary>
    /// Класс. Экземпляр. Дополнительная информация о OPC Item. 
    /// </summary>
    public class COPCAdditionalTagInfo
    {
        /// <summary>
        /// Тэг xml файла. Нативное имя
        /// </summary>
        private const string TagNativeName = "NativeName";
        /// <summary>
        /// Тэг xml файла. Тип данных.
        /// </summary>
        private const string TagValueType = "ValueType";
        /// <summary>
        /// Тэг xml файла. Атрибуты.
        /// </summary>
        private const string TagAttributes = "Attributes";
        /// <summary>
        /// Тэг xml файла. Кол-во атрибутов.
        /// </summary>
        private const string TagAttributesCount = "Count";
        /// <summary>
        /// Тэг xml файла. Атрибут.
        /// </summary>
        private const string TagAttribute = "Attribute";

        private string m_nativeName;
        private Int16 m_valueType;
        private List<COPCAdditionalAttributeInfo> m_attributes;

        /// <summary>
        /// Leaves the attribute list null, so SaveToXml writes no Attributes element for this item.
        /// </summary>
        public COPCAdditionalTagInfo(string nativeName, Int16 valueType)
        {
            m_nativeName = nativeName;
            m_valueType = valueType;
        }

        public COPCAdditionalTagInfo(string nativeName, Int16 valueType, List<COPCAdditionalAttributeInfo> attributes)
        {
            m_nativeName = nativeName;
            m_valueType = valueType;
            // The caller's list object itself is kept, so later changes to that list show through
            // Attributes.
            m_attributes = attributes;
        }

        public COPCAdditionalTagInfo(XmlNode xmlNode)
        {
            XmlNode nativeName = xmlNode.Attributes[TagNativeName];
            if (nativeName != null)
                m_nativeName = nativeName.Value;
            else
                m_nativeName = String.Empty;
            
            XmlNode valueType = xmlNode.Attributes[TagValueType];
            if (valueType != null)
                m_valueType = Int16.Parse(valueType.Value);
            else
                m_valueType = 0;
            
            XmlNode attributesNode = null;
            // Only the first child named Attributes is used; any later ones are ignored.
            foreach (XmlNode smallXml in xmlNode.ChildNodes)
            {
                if (smallXml.Name == TagAttributes)
                {
                    attributesNode = smallXml;
                    break;
                }
            }
            // Without an Attributes element the list ends up null rather than empty, and SaveToXml
            // keeps that distinction by writing no Attributes element.
            if (attributesNode != null)
            {
                // Count only sizes the list up front. The entries actually added are the Attribute
                // children found, so Count="2" with three Attribute children still yields three
                // entries. A negative Count makes the List constructor throw.
                int capacity = 16;
                XmlNode attributesCountNode = attributesNode.Attributes[TagAttributesCount];
                if(attributesCountNode != null)
                    capacity = Int32.Parse(attributesCountNode.Value);
                
                m_attributes = new List<COPCAdditionalAttributeInfo>(capacity);
                foreach (XmlNode attributeNode in attributesNode.ChildNodes)
                {
                    // Children with other names, such as whitespace or comment nodes, are skipped.
                    if (attributeNode.Name == TagAttribute)
                    {
                        COPCAdditionalAttributeInfo attributeInfo = new COPCAdditionalAttributeInfo(attributeNode);
                        m_attributes.Add(attributeInfo);
                    }
                }
            }
            else
                m_attributes = null;
        }

        public void SaveToXml(XmlWriter xmlWriter)
        {
            // Both attributes are written before any child element, because XmlWriter accepts
            // attributes only while the start tag is still open.
            xmlWriter.WriteStartAttribute(TagNativeName);
            xmlWriter.WriteValue(NativeName);
            xmlWriter.WriteEndAttribute();

            xmlWriter.WriteStartAttribute(TagValueType);
            xmlWriter.WriteValue(ValueType);
            xmlWriter.WriteEndAttribute();

            // For two entries this writes an Attributes element with Count="2" holding two
            // Attribute elements, the shape the XmlNode constructor reads back.
            if (Attributes != null)
            {
                xmlWriter.WriteStartElement(TagAttributes);
                xmlWriter.WriteStartAttribute(TagAttributesCount);
                xmlWriter.WriteValue(Attributes.Count);
                xmlWriter.WriteEndAttribute();
                foreach (COPCAdditionalAttributeInfo attribute in Attributes)
                {
                    xmlWriter.WriteStartElement(TagAttribute);
                    attribute.SaveToXml(xmlWriter);
                    xmlWriter.WriteEndElement();
                }
                xmlWriter.WriteEndElement();
            }
        }

        public string NativeName
        {
            get { return m_nativeName; }
        }

        public Int16 ValueType
        {
            get { return m_valueType; }
        }

        public List<COPCAdditionalAttributeInfo> Attributes
        {
            get { return m_attributes; }
        }
    }
}
