/*
 * Builds and reads XML text whose payload sits under a RootEntry element, and holds the element
 * and attribute names used inside it. XMLDict.WriteXML opens an indented document and the root,
 * lets a callback write the body and returns the text; ReadXML and LoadXML find that root again.
 * XmlWrapper walks a parsed tree with a current node and a stack of parents, so every successful
 * FindNode or OpenNode must be paired with a CloseNode. On top of that sit helpers for counted
 * collections, binary-serialized objects and a query/response envelope in which a query carries an
 * integer Code.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Globalization;
using System.Xml;
using System.Runtime.Serialization.Formatters.Binary;
using Ralvatix.WT.Tools;

namespace Ralvatix.TDS.Tools
{
    /// <summary>
    /// The callback passed to WriteXML writes inside the open root element; the one passed to
    /// LoadXML receives the root node.
    /// </summary>
    public delegate void WriteXMLInnerDelegete(XmlTextWriter xwriter);
    public delegate void LoadXMLInnerDelegete(XmlNode oXml);

    /// <summary>
    /// Backed by short, and the values skip 4, 5, 8, 10 and 12, so they cannot serve as a dense
    /// index.
    /// </summary>
    [Serializable]
    public enum OldTypeCode : short
    {
        Empty = 0,
        Object = 1,
        Struct = 2,
        Boolean = 3,
        Byte = 6,
        Int16 = 7,
        Int32 = 9,
        Int64 = 11,
        Single = 13,
        Double = 14,
        Decimal = 15,
        DateTime = 16,
        Guid = 17,
        String = 18
    }     

    public class XMLDict
    {
        public const string RootEntry = "RootEntry";
        public const string Component = "Component";
        public const string Components = "Components";
        public const string Links = "Links";
        public const string Link = "Link";
        public const string Query = "Query";

        public const string vID = "vID";
        public const string nID = "nID";        
        /// <summary>
        /// The constant is named sName, but the text written to the XML is m_name.
        /// </summary>
        public const string sName = "m_name";
        public const string sAlgoName = "sAlgoName";

        public const string vType = "vType";
        public const string vParent = "vParent";
        public const string vEditSession = "vEditSession";
        public const string nDataType = "nDataType";
        public const string vDataTypeID = "vDataTypeID";

        public const string Inputs = "Inputs";
        public const string Input = "Input";
        public const string Outputs = "Outputs";
        public const string Output = "Output";
        public const string Registers = "Registers";
        public const string Register = "Register";
        public const string AlgorithmTypes = "AlgorithmTypes";
        public const string AlgorithmType = "AlgorithmType";
        public const string Algorithms = "Algorithms";
        public const string Algorithm = "Algorithm";

        public const string User = "User";
        public const string nEdit = "nEdit";
        public const string Create = "Create";
        public const string Delete = "Delete";
        public const string Update = "Update";
        public const string Rename = "Rename";
        public const string All = "All";

        public const string nType = "nType";
        /// <summary>
        /// The nType values are stored as strings: NoTag "0", MultiTag "1", MultiAlgorithm "2",
        /// OneTag "3".
        /// </summary>
        public const string MultiTag = "1";
        public const string MultiAlgorithm = "2";
        public const string OneTag = "3";
        public const string NoTag = "0";

        /// <summary>
        /// Writes the declaration and a RootEntry element, lets pFunc fill it, closes both and
        /// returns the text. If pFunc throws, the exception propagates and no text is returned.
        /// </summary>
        public static string WriteXML(WriteXMLInnerDelegete pFunc)
        {
            using (StringWriter swriter = new StringWriter())
            {
                XmlTextWriter xwriter = new XmlTextWriter(swriter);
                xwriter.Formatting = Formatting.Indented;
                xwriter.Indentation = 4;
                // The true argument writes standalone="yes"; because the writer sits on a
                // StringWriter, the declared encoding is utf-16.
                xwriter.WriteStartDocument(true);
                xwriter.WriteStartElement(RootEntry);

                pFunc(xwriter);

                xwriter.WriteEndElement();
                xwriter.WriteEndDocument();
                // Close flushes buffered output into swriter, so swriter is read only after it.
                xwriter.Close();
                return swriter.ToString();
            }
        }

        /// <summary>
        /// Parses the whole string and returns the first top-level node named RootEntry, or null if
        /// there is none. Malformed XML throws from LoadXml, and the name comparison is
        /// case-sensitive.
        /// </summary>
        public static XmlNode ReadXML(string xml)
        {
            XmlDocument xmlDocument = new XmlDocument();
            xmlDocument.LoadXml(xml);
            foreach (XmlNode node in xmlDocument.ChildNodes)
            {
                if (node.Name == XMLDict.RootEntry)
                {
                    return node;
                }
            }

            return null;
        }

        /// <summary>
        /// Uses the same search as ReadXML, but passes the root to func and silently does nothing
        /// when no RootEntry is present.
        /// </summary>
        public static void LoadXML(string xml, LoadXMLInnerDelegete func)
        {
            XmlDocument xDoc = new XmlDocument();
            xDoc.LoadXml(xml);
            foreach (XmlNode oNode in xDoc.ChildNodes)
            {
                if (oNode.Name == XMLDict.RootEntry)
                {
                    func(oNode);
                    break;
                }
            }
        }

        public const string sIcon = "sIcon";
        public const string Attribute = "Attribute";
        public const string A = "A";
        public const string B = "B";
        public const string C = "C";

        public const string MIN = "MIN";
        public const string MAX = "MAX";
        public const string Iteration = "Iteration";

        public const string sOldName = "sOldName";
        public const string Point = "Point";
        public const string Value = "Value";
        public const string vInput = "vInput";
        public const string vOutput = "vOutput";
        public const string Group = "Group";

        public const string RegExp = "RegExp";

        public const string vOutComponentID = "vOutComponentID";
        public const string vInComponentID = "vInComponentID";

        public const string sInputName = "sInputName";
        public const string sOutputName = "sOutputName";
        public const string sOutComponentName = "sOutComponentName";
        public const string sInComponentName = "sInComponentName";

        public const string sNone = "None";
        public const string sSimple = "Simple";

        /// <summary>
        /// Maps the text names written by the XmlWriter overload of XMLSaveEditState back to
        /// EEditState. Any other string, including null or All, falls to the default and gives
        /// NoEdit.
        /// </summary>
        public static EEditState XMLConvertEditState(string sName)
        {
            switch (sName)
            {
                case Create: return EEditState.Create;

                case Delete: return EEditState.Delete;

                case Update: return EEditState.Update;

                case Rename: return EEditState.Rename;

                default: return EEditState.NoEdit;
            }
        }

        /// <summary>
        /// Writes nEdit as a text name. NoEdit writes no attributes at all. Delete adds sOldName
        /// only when it is not empty, while Rename always adds it.
        /// </summary>
        public static void XMLSaveEditState(XmlWriter xwriter, EEditState nState, string sOldName)
        {
            switch (nState)
            {
                case EEditState.Create:
                    xwriter.WriteAttributeString(XMLDict.nEdit, XMLDict.Create);
                    break;
                case EEditState.Delete:
                    xwriter.WriteAttributeString(XMLDict.nEdit, XMLDict.Delete);
                    if (sOldName != string.Empty) xwriter.WriteAttributeString(XMLDict.sOldName, sOldName);
                    break;
                case EEditState.Update:
                    xwriter.WriteAttributeString(XMLDict.nEdit, XMLDict.Update);
                    break;
                case EEditState.Rename:
                    xwriter.WriteAttributeString(XMLDict.nEdit, XMLDict.Rename);
                    xwriter.WriteAttributeString(XMLDict.sOldName, sOldName);
                    break;

            }
        }

        /// <summary>
        /// Same cases as the XmlWriter overload, but nEdit is stored under EDefault keys as the
        /// enum's integer (for example Rename as 4), not as the text that XMLConvertEditState
        /// reads.
        /// </summary>
        public static void XMLSaveEditState(IDataSaver iSaver, EEditState nState, string sOldName)
        {
            switch (nState)
            {
                case EEditState.Create:
                    iSaver.WriteAttribute(EDefault.nEdit, (int)nState);
                    break;
                case EEditState.Delete:
                    iSaver.WriteAttribute(EDefault.nEdit, (int)nState);
                    if (sOldName != string.Empty) iSaver.WriteAttribute(EDefault.sOldName, sOldName);
                    break;
                case EEditState.Update:
                    iSaver.WriteAttribute(EDefault.nEdit, (int)nState);
                    break;
                case EEditState.Rename:
                    iSaver.WriteAttribute(EDefault.nEdit, (int)nState);
                    iSaver.WriteAttribute(EDefault.sOldName, sOldName);
                    break;

            }
        }

        public const string HelpString = "HelpString";

        public const string Yes = "Yes";
        public const string No = "No";
        public const string Mode = "Mode";
        public const string Result = "Result";
        public const string Execute = "Execute";
        public const string Help = "Help";
        public const string Info = "Info";
        public const string Command = "Command";


        public const string SComponentTypeInfo = "SComponentTypeInfo";
        public const string bIsComponentPacked = "bIsComponentPacked";
        public const string sClassifer = "sClassifer";
        public const string sDllName = "sDllName";
        public const string vClassName = "vClassName";

        public const string SAttributeInfo = "SAttributeInfo";
        public const string nSize = "nSize";
        public const string nOffset = "nOffset";
        public const string bIsDefault = "bIsDefault";
        public const string ShowType = "ShowType";
        public const string ShowAll = "ShowAll";

        public const string STypeInfo = "STypeInfo";

        public const string nLastAccess = "nLastAccess";
        public const string vComponentID = "vComponentID";
        public const string vRegister = "vRegister";
        public const string ftTime = "ftTime";
        public const string ftCTDTime = "ftCTDTime";
        public const string nCommand = "nCommand";
        public const string nQuality = "nQuality";
        public const string n1 = "n1";
        public const string n2 = "n2";
        public const string n3 = "n3";
        public const string n4 = "n4";

        public const string nCount = "nCount";
        public const string nRepeat = "nRepeat";
        public const string bIsRepeat = "bIsRepeat";

        public const string UserSetting = "UserSetting";

        public const string Types = "Types";

        public const string vAlgoName = "vAlgoName";

        public const string Data = "Data";
    }

    public class XmlWrapper
    {
        /// <summary>
        /// ForEachNodeDelegate, ParseQueryDelegate and ParseResponseDelegate receive an XmlWrapper
        /// positioned for reading; the collection-item and query-building delegates receive an
        /// XmlWriter to write to.
        /// </summary>
        public delegate void InitCollectionDelegate(int count);
        public delegate void ForEachNodeDelegate(XmlWrapper xmlWriter);
        public delegate void ForEachCollectionItemDelegate(XmlWriter xmlWriter, int index);
        public delegate string ParseQueryDelegate(int code, XmlWrapper xmlWriter);
        public delegate void ParseResponseDelegate(XmlWrapper xmlWriter);
        public delegate void MakeQueryDelegate(XmlWriter xmlWriter);        

        /// <summary>
        /// These are the names used for the envelope and collection formats; Collections holds the
        /// text Collection, and ObjectData holds the text Object.
        /// </summary>
        const string Query = "Query";
        const string Code = "Code";
        const string Response = "Response";
        const string Collections = "Collection";
        const string Count = "Count";
        const string Item = "Item";
        const string IsNull = "IsNull";
        const string ObjectData = "Object";
        
        /// <summary>
        /// The cursor starts at rootNode with no parents. ParseQuery and ParseResponse pass in what
        /// ReadXML returns, which is null when there is no RootEntry.
        /// </summary>
        public XmlWrapper(XmlNode rootNode)
        {
            Ralvatix.Tools.Utilities.Constraints.CheckNotNull(rootNode, "rootNode");

            m_currentNode = rootNode;
        }

        /// <summary>
        /// Moves into the first direct child whose Name matches, case-sensitively, and pushes the
        /// old node so CloseNode can return to it. When nothing matches it returns false and leaves
        /// the cursor and the stack unchanged.
        /// </summary>
        public bool FindNode(string nodeName)
        {
            foreach (XmlNode node in m_currentNode.ChildNodes)
            {
                if (node.Name == nodeName)
                {
                    m_stack.Push(m_currentNode);
                    m_currentNode = node;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// The throwing form of FindNode: a missing child raises KeyNotFoundException naming the
        /// node, and the cursor stays where it was.
        /// </summary>
        public void OpenNode(string nodeName)
        {
            if (!FindNode(nodeName))
            {
                throw new KeyNotFoundException(string.Format("Node \"{0}\" not found.", nodeName));
            }
        }

        /// <summary>
        /// Each call must match exactly one successful FindNode or OpenNode. An extra call makes
        /// Stack.Pop throw InvalidOperationException, and a missing call leaves later reads on the
        /// wrong node.
        /// </summary>
        public void CloseNode()
        {
            m_currentNode = m_stack.Pop();
        }

        /// <summary>
        /// Visits each direct child named nodeName in document order and makes it current while
        /// func runs. The parent is restored in finally even if func throws. Because that finally
        /// pops whatever is on top of the stack, func must leave its own navigation balanced.
        /// </summary>
        public void ForEachChildNode(string nodeName, ForEachNodeDelegate func)
        {
            // rootNode pins the parent being iterated, since m_currentNode moves during each
            // callback.
            XmlNode rootNode = m_currentNode;
            foreach (XmlNode node in rootNode.ChildNodes)
            {
                if (node.Name == nodeName)
                {
                    m_stack.Push(m_currentNode);
                    m_currentNode = node;

                    try
                    {
                        func(this);
                    }
                    finally
                    {
                        m_currentNode = m_stack.Pop();
                    }
                }
            }
        }

        /// <summary>
        /// An element's own Value is null, so for an element this returns the text of its first
        /// direct XmlText child; for example, &lt;Item&gt;abc&lt;/Item&gt; gives abc. An empty
        /// &lt;Item/&gt; has no children and returns its null Value. Text held only in CDATA is not
        /// XmlText, so it also gives null.
        /// </summary>
        public string ReadNodeValue()
        {
            if (m_currentNode.Value == null && m_currentNode.ChildNodes.Count > 0)
            {
                foreach (XmlNode node in m_currentNode.ChildNodes)
                {
                    if (node.Name == "#text" && node is XmlText)
                    {
                        return node.Value;
                    }
                }

                return null;
            }
            else
            {
                return m_currentNode.Value;
            }
        }

        /// <summary>
        /// Both a node that has no attribute collection and a missing attribute throw
        /// KeyNotFoundException naming the attribute.
        /// </summary>
        public string ReadAttributeValue(string attributeName)
        {
            XmlAttributeCollection attrCol = m_currentNode.Attributes;
            XmlNode attributeNode = null;
            if (attrCol != null)
            {
                attributeNode = attrCol[attributeName];
            }
            
            if (attributeNode == null)
            {
                throw new KeyNotFoundException(string.Format("Attribute \"{0}\" not found", attributeName));
            }

            return attributeNode.Value;
        }


        /// <summary>
        /// Does the same lookup as ReadAttributeValue but returns false instead of throwing.
        /// </summary>
        public bool ContainsAttributes(string attributeName)
        {
            XmlAttributeCollection attrCol = m_currentNode.Attributes;
            XmlNode attributeNode = null;
            if (attrCol != null)
            {
                attributeNode = attrCol[attributeName];
            }
            
            return attributeNode == null ? false : true;
        }

        /// <summary>
        /// Enters the Collection child and parses its Count. When Count is positive, calls
        /// initFunc(count) and then func for each Item child as it appears, not limited to Count.
        /// The cursor is restored in finally, which runs only after OpenNode has succeeded.
        /// </summary>
        public static void ReadCollection(XmlWrapper xmlWrp, InitCollectionDelegate initFunc, ForEachNodeDelegate func)
        {
            xmlWrp.OpenNode(Collections);
            try
            {
                int count = int.Parse(xmlWrp.ReadAttributeValue(Count));
                if (count > 0)
                {
                    initFunc(count);
                    xmlWrp.ForEachChildNode(Item, func);
                }
                else
                {
                    // A count of 0 or less still calls initFunc with 1, so ReadStringsList returns
                    // an empty list rather than null.
                    initFunc(1); //default
                }
            }
            finally
            {
                xmlWrp.CloseNode();
            }
        }

        /// <summary>
        /// Writes a Collection element with Count set to n, then one Item element per index filled
        /// by func; for example, a count of 2 gives two Item children. The finally blocks close
        /// Item and Collection even when func throws, and Count is written with the invariant
        /// culture.
        /// </summary>
        public static void WriteCollection(XmlWriter xmlWriter, int count, ForEachCollectionItemDelegate func)
        {
            xmlWriter.WriteStartElement(Collections);
            try
            {
                xmlWriter.WriteAttributeString(Count, count.ToString(CultureInfo.InvariantCulture));
                if (count > 0)
                {
                    for (int i = 0; i < count; i++)
                    {
                        xmlWriter.WriteStartElement(Item);
                        try
                        {
                            func(xmlWriter, i);
                        }
                        finally
                        {
                            xmlWriter.WriteEndElement();
                        }
                    }
                }
            }
            finally
            {
                xmlWriter.WriteEndElement();
            }
        }

        public static void WriteStringsList(XmlWriter xmlWriter, IList<string> value)
        {
            // A null list is written as Count 0 with no items, which ReadStringsList reads back as
            // an empty list.
            WriteCollection(xmlWriter, (value != null)?value.Count:0, (xmlWriter2, index) =>
            {
                xmlWriter2.WriteValue(value[index]);
            });
        }

        /// <summary>
        /// Each Item is read through the captured xmlWrp, which ForEachChildNode has already moved
        /// onto that Item, so the lambda's own parameter is not needed.
        /// </summary>
        public static List<string> ReadStringsList(XmlWrapper xmlWrp)
        {
            List<string> ret = null;
            ReadCollection(xmlWrp,
                (int count) =>
                {
                    ret = new List<string>(count);
                },
                (xmlWriter) =>
                {
                   ret.Add(xmlWrp.ReadNodeValue());
                });
            return ret;
        }

        /// <summary>
        /// Writes an Object element. For null it sets IsNull to 1; otherwise it sets IsNull to 0
        /// and writes the BinaryFormatter serialization of o as hex text. Serialize throws if o or
        /// anything it references is not serializable.
        /// </summary>
        public static void WriteObject(XmlWriter xmlWriter, object o)
        {
            xmlWriter.WriteStartElement(ObjectData);
            try
            {
                if (o == null)
                {
                    xmlWriter.WriteAttributeString(IsNull, "1");
                }
                else
                {
                    xmlWriter.WriteAttributeString(IsNull, "0");
                    using (MemoryStream dataStream = new MemoryStream())
                    {
                        BinaryFormatter formatter = new BinaryFormatter();
                        formatter.Serialize(dataStream, o);
                        // GetBuffer returns the whole underlying array, which can be longer than
                        // the data, so the byte count is bounded by dataStream.Length.
                        xmlWriter.WriteBinHex(dataStream.GetBuffer(), 0, (int)dataStream.Length);
                    }
                }
            }
            finally
            {
                xmlWriter.WriteEndElement();
            }
        }

        /// <summary>
        /// Reverses WriteObject: opens Object and, only when IsNull is 0, decodes the hex and
        /// deserializes it; any other IsNull value returns null. The node is closed in finally.
        /// </summary>
        public static object ReadObject(XmlWrapper xmlWrp)
        {
            object retObj = null;

            xmlWrp.OpenNode(ObjectData);
            try
            {
                if (xmlWrp.ReadAttributeValue(IsNull) == "0")
                {
                    string innerXml = xmlWrp.m_currentNode.InnerXml;
                    // Wraps the content in a fresh Object element so a standalone reader can parse
                    // it; Read then positions the reader on that start element before ReadBinHex.
                    using (StringReader strReader = new StringReader("<Object>" + innerXml + "</Object>"))
                    using (XmlTextReader xmlReader = new XmlTextReader(strReader))
                    {
                        xmlReader.Read();

                        // Hex uses two characters per byte, so 20 hex characters give a dataLength
                        // of 10. This requires InnerXml to hold only the hex digits, with no
                        // surrounding whitespace.
                        int dataLength = innerXml.Length / 2;
                        byte[] buffer = new byte[dataLength];
                        xmlReader.ReadBinHex(buffer, 0, dataLength);

                        using (MemoryStream dataStream = new MemoryStream(buffer))
                        {
                            BinaryFormatter formatter = new BinaryFormatter();
                            retObj = formatter.Deserialize(dataStream);
                        }
                    }
                }
            }
            finally
            {
                xmlWrp.CloseNode();
            }
            return retObj;
        }

        /// <summary>
        /// Returns a full RootEntry document holding a Query element whose body func writes; for
        /// example, code 5 gives Code="5". The Query element is closed in finally before any
        /// exception from func propagates.
        /// </summary>
        public static string MakeQuery(int code, MakeQueryDelegate func)
        {
                string xmlQuery = XMLDict.WriteXML(xmlWriter =>
                {
                    xmlWriter.WriteStartElement(Query);
                    // Writing through WriteValue formats the int by XML rules rather than by the
                    // current culture.
                    xmlWriter.WriteStartAttribute(Code);
                    xmlWriter.WriteValue(code);
                    xmlWriter.WriteEndAttribute();

                    try
                    {
                        func(xmlWriter);
                    }
                    finally
                    {
                        xmlWriter.WriteEndElement();
                    }
                });
                return xmlQuery;
        }

        /// <summary>
        /// Works like MakeQuery but writes a Response element with no Code; ParseResponse reads it
        /// back.
        /// </summary>
        public static string MakeResponse(MakeQueryDelegate func)
        {
                string xmlResponse = XMLDict.WriteXML(xmlWriter =>
                {
                    xmlWriter.WriteStartElement(Response);

                    try
                    {
                        func(xmlWriter);
                    }
                    finally
                    {
                        xmlWriter.WriteEndElement();
                    }
                });
                return xmlResponse;
        }

        /// <summary>
        /// Enters RootEntry's Query child, parses Code as an int, and returns whatever func
        /// produces from the code and the wrapper. A missing Query throws KeyNotFoundException.
        /// Code is parsed before the try, so a parse failure skips CloseNode, but the wrapper is
        /// local and discarded in either case.
        /// </summary>
        public static string ParseQuery(string query, ParseQueryDelegate func)
        {
            XmlWrapper xmlWrp = new XmlWrapper(XMLDict.ReadXML(query));
            xmlWrp.OpenNode(Query);

            int code = int.Parse(xmlWrp.ReadAttributeValue(Code));
            
            try
            {
                return func(code, xmlWrp);
            }
            finally
            {
                xmlWrp.CloseNode();
            }
        }

        /// <summary>
        /// The counterpart of MakeResponse: finds Response under RootEntry and lets func read from
        /// there, with the node closed in finally.
        /// </summary>
        public static void ParseResponse(string xmlResponse, ParseResponseDelegate func)
        {
            XmlWrapper xmlWrp = new XmlWrapper(XMLDict.ReadXML(xmlResponse));
            xmlWrp.OpenNode(Response);
            try
            {
                func(xmlWrp);
            }
            finally
            {
                xmlWrp.CloseNode();
            }
        }

        /// <summary>
        /// The cursor's current position; every read and every FindNode works relative to it.
        /// </summary>
        XmlNode m_currentNode;
        /// <summary>
        /// Holds the parents saved on each descent; CloseNode and the finally blocks pop from it to
        /// climb back up.
        /// </summary>
        readonly System.Collections.Generic.Stack<XmlNode> m_stack = new System.Collections.Generic.Stack<XmlNode>();
    }

}
