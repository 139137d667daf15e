/*
 * Read-only wrapper over an XmlNode that exposes a tag's name, attributes, child tags and text as
 * typed values keyed by integer IDs from a WTTagNamespace. The public constructor calls InitData,
 * which builds the child-tag list and the attribute map and records the text. A child whose
 * element carries __assembly__ and __object__ gets a namespace loaded by reflection. The
 * GetAttribute and GetValue overloads parse strings with invariant culture and return false with a
 * default when the data is absent. GetInnerData copies the tag and its whole subtree into a new
 * ISavedData through XMLDataSaver and WTSTag, recursing through WriteTag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Globalization;
using System.IO;
using Ralvatix.Tools.Logging;
using System.Reflection;
using Ralvatix.WT.Tools.BinaryLoadAndSave;


namespace Ralvatix.WT.Tools.XMLDataLoadAndSave
{
//=====================================================================================
    // Инкапсулирует работу с тегом XML документа загрузки данных
    //=====================================================================================
    public class XMLTag : IDataLoadTag
    {
        #region public
        #region IDataLoadTag Members

        /// <summary>
        /// Maps element and attribute names to the integer IDs this class uses.
        /// </summary>
        public WTTagNamespace Namespace
        {
            get { return _oNamespace; }
        }

        /// <summary>
        /// Looked up again on each call from the wrapped node's name, so it can be compared with
        /// the IDs other tags report.
        /// </summary>
        public int Name
        {
            get { return _oNamespace.GetIDByName(_oNode.Name); }
        }

        /// <summary>
        /// Text found by InitData, or the empty string when the node has none.
        /// </summary>
        private String TagValue
        {
            get
            {
                if (_xTags == null)
                {
                    InitData();
                }
                return _tagValue;
            }
        }

        public IEnumerable<IDataLoadTag> Tags
        {
            get
            {
                if (_xTags == null)
                {
                    InitData();
                }
                return _xTags;
            }
        }

        /// <summary>
        /// Returns a new list on each call with the children whose name ID equals nTypes, in
        /// document order, or an empty list when none match; the cast holds because InitData adds
        /// only XMLTag children.
        /// </summary>
        public IEnumerable<IDataLoadTag> GetTags(int nTypes)
        {
            return (from XMLTag oTag in (from XMLTag oTag in Tags select oTag)
                    where oTag.Name == nTypes
                    select oTag).Cast<IDataLoadTag>().ToList();
        }

        /// <summary>
        /// The element is opened through WTSTag, which gets an explicit namespace only when this
        /// tag's namespace name differs from DefaultNamespace. Attributes, children and non-empty
        /// text then follow in that order. oTag is disposed before the using block disposes the
        /// saver.
        /// </summary>
        public ISavedData GetInnerData()
        {
            ISavedData pRet;
            using (XMLDataSaver oDataSave = new XMLDataSaver(out pRet))
            {
                WTSTag oTag;
                if (_oNamespace.Name != DefaultNamespace.Instance.Name)
                {
                    oTag = new WTSTag(oDataSave, Name, _oNamespace);
                }
                else
                {
                    oTag = new WTSTag(oDataSave, Name);
                }
                // Attributes skips __assembly__ and __object__, so the copy does not carry them.
                foreach (int nAttrName in Attributes)
                {
                    oDataSave.WriteAttribute(nAttrName, _xAtributes[nAttrName].Value);
                }
                foreach (IDataLoadTag oChildTag in Tags)
                {
                    // Children that are not XMLTag become null here and are skipped by WriteTag.
                    WriteTag(oDataSave, oChildTag as XMLTag, _oNamespace);
                }
                {
                    String sValue;
                    if (GetValue(out sValue))
                    {
                        if (!String.IsNullOrEmpty(sValue))
                        {
                            oDataSave.WriteValue(sValue);
                        }
                    }
                    oTag.Dispose();
                }
            }
            return pRet;
        }

        public ISavedData GetTypedInnerData()
        {
            return GetInnerData();
        }

        /// <summary>
        /// Built on first use if still null; two attribute names that map to the same ID make
        /// Dictionary.Add throw ArgumentException.
        /// </summary>
        public IEnumerable<int> Attributes
        {
            get
            {
                if (_xAtributes == null)
                {
                    _xAtributes = new Dictionary<int, XmlAttribute>();
                    foreach (XmlAttribute oAttribute in _oNode.Attributes)
                    {
                        if (oAttribute.Name != "__assembly__" &&
                            oAttribute.Name != "__object__")
                        {
                            _xAtributes.Add(_oNamespace.GetIDByName(oAttribute.Name), oAttribute);
                        }
                    }
                }
                return _xAtributes.Keys;
            }
        }

        public bool ContainsAttributes(int nAttrName)
        {
            if (_xAtributes == null)
            {
                InitData();
            }
            return _xAtributes.ContainsKey(nAttrName);
        }

        public bool GetAttribute(int nAttrName, out string sValue)
        {
            if (ContainsAttributes(nAttrName))
            {
                sValue = _xAtributes[nAttrName].Value;
                return true;
            }
            sValue = String.Empty;
            return false;
        }

        /// <summary>
        /// Only the exact text "1" gives true; "true" or "0" give false, yet the method still
        /// returns true.
        /// </summary>
        public bool GetAttribute(int nAttrName, out bool sValue)
        {
            if (ContainsAttributes(nAttrName))
            {
                sValue = _xAtributes[nAttrName].Value == "1";
                return true;
            }
            sValue = default(bool);
            return false;
        }

        /// <summary>
        /// The text is read as a tick count, so "0" gives DateTime.MinValue. Non-numeric text
        /// throws FormatException; only the byte-array and Stream overloads catch parse errors.
        /// </summary>
        public bool GetAttribute(int nAttrName, out DateTime sValue)
        {
            if (ContainsAttributes(nAttrName))
            {
                sValue = new DateTime(Int64.Parse(_xAtributes[nAttrName].Value, CultureInfo.InvariantCulture));
                return true;
            }
            sValue = DateTime.MinValue;
            return false;
        }

        public bool GetAttribute(int nAttrName, out Decimal sValue)
        {
            if (ContainsAttributes(nAttrName))
            {
                sValue = Decimal.Parse(_xAtributes[nAttrName].Value, CultureInfo.InvariantCulture);
                return true;
            }
            sValue = default(Decimal);
            return false;
        }

        public bool GetAttribute(int nAttrName, out double sValue)
        {
            if (ContainsAttributes(nAttrName))
            {
                sValue = Double.Parse(_xAtributes[nAttrName].Value, CultureInfo.InvariantCulture);
                return true;
            }
            sValue = default(Double);
            return false;
        }

        public bool GetAttribute(int nAttrName, out float sValue)
        {
            if (ContainsAttributes(nAttrName))
            {
                sValue = float.Parse(_xAtributes[nAttrName].Value, CultureInfo.InvariantCulture);
                return true;
            }
            sValue = 0.0f;
            return false;
        }

        /// <summary>
        /// Accepts 0 to 255; text such as "256" throws OverflowException.
        /// </summary>
        public bool GetAttribute(int nAttrName, out byte bValue)
        {
            if (ContainsAttributes(nAttrName))
            {
                bValue = byte.Parse(_xAtributes[nAttrName].Value, CultureInfo.InvariantCulture);
                return true;
            }
            bValue = 0;
            return false;
        }

        public bool GetAttribute(int nAttrName, out int sValue)
        {
            if (ContainsAttributes(nAttrName))
            {
                sValue = Int32.Parse(_xAtributes[nAttrName].Value, CultureInfo.InvariantCulture);
                return true;
            }
            sValue = 0;
            return false;
        }

        public bool GetAttribute(int nAttrName, out Int16 sValue)
        {
            if (ContainsAttributes(nAttrName))
            {
                sValue = Int16.Parse(_xAtributes[nAttrName].Value, CultureInfo.InvariantCulture);
                return true;
            }
            sValue = 0;
            return false;
        }

        public bool GetAttribute(int nAttrName, out Int64 sValue)
        {
            if (ContainsAttributes(nAttrName))
            {
                sValue = Int64.Parse(_xAtributes[nAttrName].Value, CultureInfo.InvariantCulture);
                return true;
            }
            sValue = default(Int64);
            return false;
        }

        /// <summary>
        /// The Guid constructor accepts the standard string forms and throws FormatException for
        /// other text.
        /// </summary>
        public bool GetAttribute(int nAttrName, out Guid sValue)
        {
            if (ContainsAttributes(nAttrName))
            {
                sValue = new Guid(_xAtributes[nAttrName].Value);
                return true;
            }
            sValue = Guid.Empty;
            return false;
        }

        /// <summary>
        /// The text becomes the inner XML of a temporary Bin element that is read again with
        /// XmlTextReader, so ReadBinHex can decode hex digit pairs; for example "0A1B" decodes to
        /// the two bytes 0x0A, 0x1B. Any exception yields an empty array and false.
        /// </summary>
        public bool GetAttribute(int nAttrName, out Byte[] sValue)
        {
            // Проверки
            if (ContainsAttributes(nAttrName))
            {
                bool bRet = true;
                try
                {
                    // Декодируем из BinHex
                    XmlDocument oDoc = new XmlDocument();
                    XmlNode oRootNode = oDoc.CreateNode(XmlNodeType.Element, String.Empty, "Bin", String.Empty);
                    // Setting InnerXml parses the text as markup, so a '<' in the value throws and
                    // ends in the catch below.
                    oRootNode.InnerXml = _xAtributes[nAttrName].Value;

                    // Читаем
                    Int32 iBytesRead = 0;
                    // Sized to the text length, which is about twice what decoding needs since two
                    // hex digits make one byte; the copy below trims the result to the bytes
                    // actually read.
                    Byte[] lBuf = new Byte[System.Convert.ToInt32((_xAtributes[nAttrName].Value.Length))];
                    using (XmlTextReader oInnerRdr = new XmlTextReader(oRootNode.OuterXml, XmlNodeType.Element, null))
                    {
                        if (oInnerRdr.Read())
                        {
                            iBytesRead = oInnerRdr.ReadBinHex(lBuf, 0, _xAtributes[nAttrName].Value.Length);
                        }
                        oInnerRdr.Close();
                    }
                    // Копируем
                    sValue = new Byte[iBytesRead];
                    if (iBytesRead > 0)
                    {
                        for (int iPos = 0; iPos < iBytesRead; iPos++)
                        {
                            sValue[iPos] = lBuf[iPos];
                        }
                    }
                }
                catch
                {
                    sValue = new Byte[0];
                    bRet = false;
                }
                return bRet;
            }
            sValue = new Byte[0];
            return false;
        }

        /// <summary>
        /// Unlike the other overloads, nAttrName is matched against child tag names, not
        /// attributes. The first matching child's text is BinHex-decoded into a FastMemoryStream in
        /// 8192-byte chunks. No match, or a decoding error, gives null and false.
        /// </summary>
        public bool GetAttribute(int nAttrName, out Stream sValue)
        {
            foreach (IDataLoadTag oTag in Tags)
            {
                if (oTag.Name.Equals(nAttrName))
                {
                    bool bRet = true;
                    try
                    {
                        // Декодируем из BinHex
                        XmlDocument oDoc = new XmlDocument();
                        XmlNode oRootNode = oDoc.CreateNode(XmlNodeType.Element, String.Empty, "Bin", String.Empty);
                        String sInnerXml;
                        oTag.GetValue(out sInnerXml);
                        oRootNode.InnerXml = sInnerXml;

                        sValue = new FastMemoryStream();
                        // Читаем
                        int iBytesToRead = oRootNode.InnerXml.Length;
                        using (XmlTextReader oInnerRdr = new XmlTextReader(oRootNode.OuterXml, XmlNodeType.Element, null))
                        {
                            if (oInnerRdr.Read())
                            {
                                byte[] lBuf = new Byte[8192];
                                while (iBytesToRead > 0)
                                {
                                    int iBytesReaded = (iBytesToRead < 8192) ? iBytesToRead : 8192;
                                    iBytesReaded = oInnerRdr.ReadBinHex(lBuf, 0, iBytesReaded);
                                    if (iBytesReaded <= 0)
                                    {
                                        break;
                                    }
                                    sValue.Write(lBuf, 0, iBytesReaded);
                                }
                            }
                            // Rewound so the caller reads from the start; if the reader has
                            // nothing to read, the result is an empty stream with true.
                            sValue.Position = 0;
                            oInnerRdr.Close();
                        }
                    }
                    catch
                    {
                        sValue = null;
                        bRet = false;
                    }
                    return bRet;
                }
            }
            sValue = null;
            return false;
        }

        /// <summary>
        /// Returns the raw attribute string; nothing is converted.
        /// </summary>
        public bool GetAttribute(int nAttrName, out Object sValue)
        {
            if (ContainsAttributes(nAttrName))
            {
                sValue = _xAtributes[nAttrName].Value;
                return true;
            }
            sValue = default(Object);
            return false;
        }

        /// <summary>
        /// Also a tick count, at 100 ns each: "600000000" gives 60 seconds.
        /// </summary>
        public bool GetAttribute(int nAttrName, out TimeSpan sValue)
        {
            if (ContainsAttributes(nAttrName))
            {
                sValue = new TimeSpan(Int64.Parse(_xAtributes[nAttrName].Value, CultureInfo.InvariantCulture));
                return true;
            }
            sValue = default(TimeSpan);
            return false;
        }

        /// <summary>
        /// sValue gets the text even when it is empty, but the method returns true only for
        /// non-empty text.
        /// </summary>
        public bool GetValue(out String sValue)
        {
            sValue = TagValue;
            // TagValue has already run InitData, so reading the field directly here sees the same
            // value.
            return (_tagValue != String.Empty);
        }

        public bool GetValue(out Boolean sValue)
        {
            if (TagValue != String.Empty)
            {
                sValue = _tagValue == "1";
                return true;
            }
            sValue = false;
            return false;
        }

        /// <summary>
        /// A tag without text yields DateTime.Now, not MinValue as the attribute overload does,
        /// together with false.
        /// </summary>
        public bool GetValue(out DateTime sValue)
        {
            if (TagValue != String.Empty)
            {
                sValue = new DateTime(Int64.Parse(_tagValue, CultureInfo.InvariantCulture));
                return true;
            }
            sValue = DateTime.Now;
            return false;
        }

        public bool GetValue(out TimeSpan sValue)
        {
            if (TagValue != String.Empty)
            {
                sValue = new TimeSpan(Int64.Parse(_tagValue, CultureInfo.InvariantCulture));
                return true;
            }
            sValue = default(TimeSpan);
            return false;
        }

        public bool GetValue(out decimal sValue)
        {
            if (TagValue != String.Empty)
            {
                sValue = decimal.Parse(_tagValue, CultureInfo.InvariantCulture);
                return true;
            }
            sValue = default(decimal);
            return false;
        }

        public bool GetValue(out double sValue)
        {
            if (TagValue != String.Empty)
            {
                sValue = double.Parse(_tagValue, CultureInfo.InvariantCulture);
                return true;
            }
            sValue = default(double);
            return false;
        }

        public bool GetValue(out float sValue)
        {
            if (TagValue != String.Empty)
            {
                sValue = float.Parse(_tagValue, CultureInfo.InvariantCulture);
                return true;
            }
            sValue = 0.0f;
            return false;
        }

        public bool GetValue(out int sValue)
        {
            if (TagValue != String.Empty)
            {
                sValue = int.Parse(_tagValue, CultureInfo.InvariantCulture);
                return true;
            }
            sValue = 0;
            return false;
        }

        public bool GetValue(out Int16 sValue)
        {
            if (TagValue != String.Empty)
            {
                sValue = Int16.Parse(_tagValue, CultureInfo.InvariantCulture);
                return true;
            }
            sValue = 0;
            return false;
        }

        public bool GetValue(out Int64 sValue)
        {
            if (TagValue != String.Empty)
            {
                sValue = Int64.Parse(_tagValue, CultureInfo.InvariantCulture);
                return true;
            }
            sValue = default(Int64);
            return false;
        }

        public bool GetValue(out byte bValue)
        {
            if (TagValue != String.Empty)
            {
                bValue = byte.Parse(_tagValue, CultureInfo.InvariantCulture);
                return true;
            }
            bValue = 0;
            return false;
        }

        public bool GetValue(out Guid sValue)
        {
            if (TagValue != String.Empty)
            {
                sValue = new Guid(_tagValue);
                return true;
            }
            sValue = default(Guid);
            return false;
        }

        /// <summary>
        /// Same BinHex decoding as the byte-array attribute overload, applied to the tag's text.
        /// </summary>
        public bool GetValue(out Byte[] sValue)
        {
            if (TagValue != String.Empty)
            {
                bool bRet = true;
                try
                {
                    // Декодируем из BinHex
                    XmlDocument oDoc = new XmlDocument();
                    XmlNode oRootNode = oDoc.CreateNode(XmlNodeType.Element, String.Empty, "Bin", String.Empty);
                    oRootNode.InnerXml = TagValue;

                    // Читаем
                    Int32 iBytesRead = 0;
                    Byte[] lBuf = new Byte[System.Convert.ToInt32(TagValue.Length)];
                    using (XmlTextReader oInnerRdr = new XmlTextReader(oRootNode.OuterXml, XmlNodeType.Element, null))
                    {
                        if (oInnerRdr.Read())
                        {
                            iBytesRead = oInnerRdr.ReadBinHex(lBuf, 0, TagValue.Length);
                        }
                        oInnerRdr.Close();
                    }
                    // Копируем
                    sValue = new Byte[iBytesRead];
                    if (iBytesRead > 0)
                    {
                        for (int iPos = 0; iPos < iBytesRead; iPos++)
                        {
                            sValue[iPos] = lBuf[iPos];
                        }
                    }
                }
                catch
                {
                    sValue = new Byte[0];
                    bRet = false;
                }
                return bRet;
            }
            sValue = new Byte[0];
            return false;
        }

        #endregion
        #endregion Public
        #region Protected
        //-------------------------------------------------------------------------------------
        // Запись тега
        //-------------------------------------------------------------------------------------
        static private void WriteTag(XMLDataSaver dataSaver, XMLTag savedTag, WTTagNamespace tagNamespace)
        {
            // Recursive copy of one subtree. A null saver or a null child is skipped with no
            // error. A child passes its namespace explicitly only when its name differs from the
            // parent's, so a subtree loaded through __assembly__ records its namespace once, at
            // its top.
            if (null != dataSaver && null != savedTag)
            {
                WTSTag oTag;
                if (savedTag.Namespace.Name != tagNamespace.Name)
                {
                    oTag = new WTSTag(dataSaver, savedTag.Name, savedTag.Namespace);
                }
                else
                {
                    oTag = new WTSTag(dataSaver, savedTag.Name);
                }
                string sValue;
                foreach (int nAttrName in savedTag.Attributes)
                {
                    if (savedTag.ContainsAttributes(nAttrName))
                    {
                        // Attributes are copied as raw strings with no type conversion.
                        savedTag.GetAttribute(nAttrName, out sValue);
                        dataSaver.WriteAttribute(nAttrName, sValue);
                    }
                }
                foreach (IDataLoadTag oChildTag in savedTag.Tags)
                {
                    WriteTag(dataSaver, oChildTag as XMLTag, savedTag.Namespace);
                }
                // Empty text is not written, so an element without text gets no value entry.
                if (savedTag.GetValue(out sValue))
                {
                    if (!String.IsNullOrEmpty(sValue))
                    {
                        dataSaver.WriteValue(sValue);
                    }
                }
                oTag.Dispose();
            }
        }
        //-------------------------------------------------------------------------------------
        // Инициализация дерева для получения текущих данных
        //-------------------------------------------------------------------------------------
        private void InitData()
        {
            // Builds the children only once. Element children with __assembly__ load that assembly
            // by file name without extension, look up the type named in __object__, and read its
            // static Instance field as the child's namespace. Other element children inherit this
            // tag's namespace.
            if (_xTags == null)
            {
                _xTags = new List<IDataLoadTag>();
                foreach (XmlNode oNode in _oNode)
                {
                    if (oNode is XmlElement)
                    {
                        if (oNode.Attributes["__assembly__"] != null)
                        {
                            string sAssembly = oNode.Attributes["__assembly__"].Value;
                            string sObjectName = oNode.Attributes["__object__"].Value;
                            try
                            {
                                // For example "Lib.dll" becomes Assembly.Load("Lib"), a load by
                                // assembly name, not by path.
                                Assembly oAssembly = Assembly.Load(Path.GetFileNameWithoutExtension(sAssembly));
                                Type oType = oAssembly.GetType(sObjectName);
                                // With a null target and BindingFlags.GetField this reads a static
                                // field. A missing assembly, type or field, a missing __object__
                                // attribute, or a failed cast throws into the catch below, and the
                                // child is left out.
                                WTTagNamespace oNs = (WTTagNamespace)oType.InvokeMember("Instance", BindingFlags.GetField, null, null, null);
                                _xTags.Add(new XMLTag(oNode, oNs));
                            }
                            catch
                            {
                                // Прочие ошибки проглотим без вывода сообщения о них.
                            }
                        }
                        else
                        {
                            _xTags.Add(new XMLTag(oNode, _oNamespace));
                        }
                    }
                    else if (oNode is XmlText)
                    {
                        // Only XmlText children count, and each one overwrites the previous, so
                        // with several text runs the last one wins; CDATA, whitespace and comments
                        // are ignored.
                        _tagValue = oNode.Value;
                    }
                }
                // Fallback when no text child was found: the node's own Value, which is null for
                // elements and so applies only to other node kinds.
                if (String.Empty == _tagValue && _oNode.Value != null)
                {
                    _tagValue = _oNode.Value;
                }
            }
            // Same filtering as the Attributes property, done here eagerly so ContainsAttributes
            // and GetAttribute find the map ready.
            if (_xAtributes == null)
            {
                _xAtributes = new Dictionary<int, XmlAttribute>();
                foreach (XmlAttribute oAttribute in _oNode.Attributes)
                {
                    if (oAttribute.Name != "__assembly__" &&
                        oAttribute.Name != "__object__")
                    {
                        _xAtributes.Add(_oNamespace.GetIDByName(oAttribute.Name), oAttribute);
                    }
                }
            }
        }

        #endregion
        #region Private
        #region VAR
        //-------------------------------------------------------------------------------------
        // Данные класса
        //-------------------------------------------------------------------------------------
        private XmlNode _oNode;
        /// <summary>
        /// Applies to this tag's name and attribute IDs, and is inherited by child elements that do
        /// not name their own.
        /// </summary>
        private WTTagNamespace _oNamespace;
        // Значение тега XML
        string _tagValue = String.Empty;
        // Список внутренних (дочерних) тегов XML документа.
        private List<IDataLoadTag> _xTags;
        // Список атрибутов
        Dictionary<int, XmlAttribute> _xAtributes;
        #endregion
        #region FUNC

        //-------------------------------------------------------------------------------------
        // Конструктор
        //-------------------------------------------------------------------------------------
        public XMLTag(XmlNode oNode, WTTagNamespace oNamespace)
        {
            _oNode = oNode;
            _oNamespace = oNamespace;
            // After this call _xTags and _xAtributes are both non-null, so the lazy null checks in
            // the accessors find nothing left to do.
            InitData();
        }
        //-------------------------------------------------------------------------------------
        // Конструктор защищенный для наследования при необходимости
        //-------------------------------------------------------------------------------------
        protected XMLTag()
        {
        }

        /// <summary>
        /// For derived classes created with the protected constructor; it must run before any
        /// member is used, since those members read _oNode. A second call leaves the lists built
        /// from the first node, because InitData fills only fields that are still null.
        /// </summary>
        protected void Init(XmlNode oNode, WTTagNamespace oNamespace)
        {
            _oNode = oNode;
            _oNamespace = oNamespace;
            InitData();
        }

        #endregion
        #endregion Private
    }
}
