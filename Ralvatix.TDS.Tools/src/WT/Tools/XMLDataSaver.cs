/*
 * Builds an XML document in memory from numeric tag and attribute IDs and hands the finished text
 * to the caller. The constructor opens the document and a root element and returns the result
 * holder through an out parameter. Callers then nest WriteStartElement/WriteEndElement pairs,
 * adding attributes, values and child elements in between. A stack of tag namespaces turns each
 * numeric ID into a name and records when a namespace switch needs marker attributes. Dispose
 * closes the document and copies the text into the result holder, which stays empty until then.
 */
namespace Ralvatix.WT.Tools
{
    using System;
    using System.Globalization;
    using System.IO;
    using System.Text;
    using System.Xml;

    using Ralvatix.Tools.Logging;
    using System.Collections.Generic;
    using System.Diagnostics;
    using Ralvatix.Tools;
    using Ralvatix.Tools.HostFramework;
    using Ralvatix.WT.Tools.XMLDataLoadAndSave;

    /// <summary>
    /// Typed overloads turn each value into invariant-culture text, or hex for byte data, and pass
    /// it to the string or byte-array form that writes to the XmlTextWriter.
    /// </summary>
    public class XMLDataSaver : WTDataSaver
    {
        /// <summary>
        /// Names of the marker attributes put on an element whose namespace differs from the
        /// enclosing one; they carry the namespace object's module name and full type name.
        /// </summary>
        public const string tagAssembly = "__assembly__";

        public const string tagObject = "__object__";

        private readonly XmlTextWriter _xwriter;

        /// <summary>
        /// Buffer holding the whole document text; it is read into _pCurrValue only in Dispose,
        /// after the writer has flushed.
        /// </summary>
        private readonly StringWriter _streamWriter = new StringWriter();

        /// <summary>
        /// Result object given to the caller by the constructor's out parameter; its Value is
        /// filled only when Dispose succeeds.
        /// </summary>
        private readonly XMLSavedData _pCurrValue = new XMLSavedData();

        //приватные поля
        private readonly Stack<WTTagNamespace> _pTagStack = new Stack<WTTagNamespace>();

        public XMLDataSaver(out ISavedData iData)
        {
            iData = _pCurrValue;
            _xwriter = new XmlTextWriter(_streamWriter)
                    {
                        Formatting = Formatting.Indented,
                        Indentation = 4
                    };
            // Passing true writes an XML declaration with standalone="yes".
            _xwriter.WriteStartDocument(true);
            _xwriter.WriteStartElement(DefaultNamespace.Instance.GetNameByID(5));
            // Bottom stack entry, paired with the root element opened just above.
            _pTagStack.Push(DefaultNamespace.Instance);
        }

        // очистка
        public override void Dispose()
        {
            // Drops the root namespace entry when one is left; if the stack is already empty,
            // nothing is popped.
            switch (_pTagStack.Count)
            {
                case 0:
                    break;
                default:
                    _pTagStack.Pop();
                    break;
            }
            try
            {
                // Closes the root element, and WriteEndDocument closes any elements still open.
                // Close flushes the writer so the buffer holds the full text before it is copied
                // into the result.
                _xwriter.WriteEndElement();
                _xwriter.WriteEndDocument();
                _xwriter.Close();
                _streamWriter.Close();
                _pCurrValue.Value = _streamWriter.ToString();
            }
            catch
            {
                // On failure, the partial text with a timestamp is appended to a log file under
                // the local settings path. Any error while logging is swallowed so that the
                // rethrow below passes on the original exception.
                try
                {
                    var data = _streamWriter.ToString();
                    var filename = Path.Combine(HostConfiguration.Instance.LocalSettingsPath, "XMLDataSaver.log");
                    File.AppendAllText(filename, DateTime.Now.ToString("dd:MM:yyyy HH:mm:ss.fff") + Environment.NewLine + data + Environment.NewLine);
                }
                catch { }
                throw;
            }
            finally
            {
                // The buffer is disposed on both success and failure.
                _streamWriter.Dispose();
            }
        }

        /// <summary>
        /// The name comes from the top namespace. Like every attribute overload, this must follow a
        /// start element and come before any value or child, as XmlTextWriter requires.
        /// </summary>
        public override void WriteAttribute(int nAttrName, string value)
        {
            _xwriter.WriteAttributeString(_pTagStack.Peek().GetNameByID(nAttrName), value);
        }

        /// <summary>
        /// Booleans are stored as "1" or "0"; the same encoding is used in WriteElementString and
        /// WriteValue.
        /// </summary>
        public override void WriteAttribute(int nAttrName, bool value)
        {
            WriteAttribute(nAttrName, value ? @"1" : @"0");
        }

        /// <summary>
        /// Only the tick count is written, so DateTimeKind is not kept; for example, midnight at
        /// the start of year 1 is written as "0".
        /// </summary>
        public override void WriteAttribute(int nAttrName, DateTime value)
        {
            WriteAttribute(nAttrName, value.Ticks.ToString(CultureInfo.InvariantCulture));
        }

        public override void WriteAttribute(int nAttrName, decimal value)
        {
            WriteAttribute(nAttrName, value.ToString(CultureInfo.InvariantCulture));
        }

        public override void WriteAttribute(int nAttrName, double value)
        {
            WriteAttribute(nAttrName, value.ToString(CultureInfo.InvariantCulture));
        }

        public override void WriteAttribute(int nAttrName, Single value)
        {
            WriteAttribute(nAttrName, value.ToString(CultureInfo.InvariantCulture));
        }

        public override void WriteAttribute(int nAttrName, int value)
        {
            WriteAttribute(nAttrName, value.ToString(CultureInfo.InvariantCulture));
        }

        public override void WriteAttribute(int nAttrName, short value)
        {
            WriteAttribute(nAttrName, value.ToString(CultureInfo.InvariantCulture));
        }

        public override void WriteAttribute(int nAttrName, TimeSpan value)
        {
            WriteAttribute(nAttrName, value.Ticks.ToString(CultureInfo.InvariantCulture));
        }

        public override void WriteAttribute(int attributeName, Object value)
        {

        }

        public override void WriteAttribute(int nAttrName, long value)
        {
            WriteAttribute(nAttrName, value.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Guid.ToString() gives the hyphenated 36-character form.
        /// </summary>
        public override void WriteAttribute(int nAttrName, Guid value)
        {
            WriteAttribute(nAttrName, value.ToString());
        }

        /// <summary>
        /// WriteBinHex writes two hex characters per byte, so {0x0A, 0xFF} becomes "0AFF"; only the
        /// bytes from index to index+count are used.
        /// </summary>
        public override void WriteAttribute(int nAttrName, byte[] buffer, int index, int count)
        {
            _xwriter.WriteStartAttribute(_pTagStack.Peek().GetNameByID(nAttrName));
            _xwriter.WriteBinHex(buffer, index, count);
            _xwriter.WriteEndAttribute();
        }

        /// <summary>
        /// Despite its name, this writes a child element, not an attribute. The stream is rewound
        /// to position 0, so it must be seekable, and is read in 8192-byte chunks that are
        /// hex-encoded one after another into the same element. A null stream is logged as an error
        /// and writes nothing.
        /// </summary>
        public override void WriteAttribute(int nAttrName, Stream stream)
        {
            if (stream == null)
            {
                Log.System.TraceData(TraceEventType.Error, 0, "XmlDataSaver.WriteAttribute - stream is null");
                return;
            }
            _xwriter.WriteStartElement(_pTagStack.Peek().GetNameByID(nAttrName));

            var buf = new byte[8192];
            stream.Position = 0;
            while (true)
            {
                var count = stream.Read(buf, 0, buf.Length);
                if (count <= 0)
                    break;
                _xwriter.WriteBinHex(buf, 0, count);
            }

            _xwriter.WriteEndElement();
        }

        public override void WriteAttribute(int nAttrName, byte value)
        {
            WriteAttribute(nAttrName, value.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Writes a complete element with text content. XmlTextWriter escapes the text, and no
        /// stack entry is pushed because the element is closed straight away.
        /// </summary>
        public override void WriteElementString(int localName, string value)
        {
            _xwriter.WriteStartElement(_pTagStack.Peek().GetNameByID(localName));
            _xwriter.WriteValue(value);
            _xwriter.WriteEndElement();
        }

        public override void WriteElementString(int localName, bool value)
        {
            WriteElementString(localName, value ? @"1" : @"0");
        }

        public override void WriteElementString(int localName, DateTime value)
        {
            WriteElementString(localName, value.Ticks.ToString(CultureInfo.InvariantCulture));
        }

        public override void WriteElementString(int localName, decimal value)
        {
            WriteElementString(localName, value.ToString(CultureInfo.InvariantCulture));
        }

        public override void WriteElementString(int localName, double value)
        {
            WriteElementString(localName, value.ToString(CultureInfo.InvariantCulture));
        }

        public override void WriteElementString(int localName, float value)
        {
            WriteElementString(localName, value.ToString(CultureInfo.InvariantCulture));
        }

        public override void WriteElementString(int localName, int value)
        {
            WriteElementString(localName, value.ToString(CultureInfo.InvariantCulture));
        }

        public override void WriteElementString(int localName, short value)
        {
            WriteElementString(localName, value.ToString(CultureInfo.InvariantCulture));
        }

        public override void WriteElementString(int localName, long value)
        {
            WriteElementString(localName, value.ToString(CultureInfo.InvariantCulture));
        }

        public override void WriteElementString(int localName, TimeSpan value)
        {
            WriteElementString(localName, value.Ticks.ToString(CultureInfo.InvariantCulture));
        }

        public override void WriteElementString(int localName, Guid value)
        {
            WriteElementString(localName, value.ToString());
        }

        public override void WriteElementString(int localName, byte[] buffer, int index, int count)
        {
            _xwriter.WriteStartElement(_pTagStack.Peek().GetNameByID(localName));
            _xwriter.WriteBinHex(buffer, index, count);
            _xwriter.WriteEndElement();
        }

        public override void WriteElementString(int localName, byte value)
        {
            WriteElementString(localName, value.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Resolves the name through the given namespace, not the stack. If that namespace's Name
        /// differs from the current one, the marker attributes are added. The stack is left
        /// unchanged because the element is closed immediately.
        /// </summary>
        public override void WriteElementString(int localName, string value, WTTagNamespace oNameSpace)
        {
            _xwriter.WriteStartElement(oNameSpace.GetNameByID(localName));
            if (oNameSpace.Name != _pTagStack.Peek().Name)
            {
                _xwriter.WriteAttributeString(tagAssembly, oNameSpace.GetType().Module.Name);
                _xwriter.WriteAttributeString(tagObject, oNameSpace.GetType().ToString());
            }
            _xwriter.WriteValue(value);
            _xwriter.WriteEndElement();
        }

        public override void WriteElementString(int localName, bool value, WTTagNamespace oNameSpace)
        {
            WriteElementString(localName, value ? @"1" : @"0", oNameSpace);
        }

        public override void WriteElementString(int localName, DateTime value, WTTagNamespace oNameSpace)
        {
            WriteElementString(localName, value.Ticks.ToString(CultureInfo.InvariantCulture), oNameSpace);
        }

        public override void WriteElementString(int localName, decimal value, WTTagNamespace oNameSpace)
        {
            WriteElementString(localName, value.ToString(CultureInfo.InvariantCulture), oNameSpace);
        }

        public override void WriteElementString(int localName, double value, WTTagNamespace oNameSpace)
        {
            WriteElementString(localName, value.ToString(CultureInfo.InvariantCulture), oNameSpace);
        }

        public override void WriteElementString(int localName, float value, WTTagNamespace oNameSpace)
        {
            WriteElementString(localName, value.ToString(CultureInfo.InvariantCulture), oNameSpace);
        }

        public override void WriteElementString(int localName, int value, WTTagNamespace oNameSpace)
        {
            WriteElementString(localName, value.ToString(CultureInfo.InvariantCulture), oNameSpace);
        }

        public override void WriteElementString(int localName, short value, WTTagNamespace oNameSpace)
        {
            WriteElementString(localName, value.ToString(CultureInfo.InvariantCulture), oNameSpace);
        }

        public override void WriteElementString(int localName, TimeSpan value, WTTagNamespace oNameSpace)
        {
            WriteElementString(localName, value.Ticks.ToString(CultureInfo.InvariantCulture), oNameSpace);
        }

        public override void WriteElementString(int localName, long value, WTTagNamespace oNameSpace)
        {
            WriteElementString(localName, value.ToString(CultureInfo.InvariantCulture), oNameSpace);
        }

        public override void WriteElementString(int localName, Guid value, WTTagNamespace oNameSpace)
        {
            WriteElementString(localName, value.ToString(), oNameSpace);
        }

        /// <summary>
        /// Same namespace check as the string form, with the byte range written as hex.
        /// </summary>
        public override void WriteElementString(int localName, byte[] buffer, int index, int count, WTTagNamespace oNameSpace)
        {
            _xwriter.WriteStartElement(oNameSpace.GetNameByID(localName));
            if (oNameSpace.Name != _pTagStack.Peek().Name)
            {
                _xwriter.WriteAttributeString(tagAssembly, oNameSpace.GetType().Module.Name);
                _xwriter.WriteAttributeString(tagObject, oNameSpace.GetType().ToString());
            }
            _xwriter.WriteBinHex(buffer, index, count);
            _xwriter.WriteEndElement();
        }

        public override void WriteElementString(int localName, byte value, WTTagNamespace oNameSpace)
        {
            WriteElementString(localName, value.ToString(CultureInfo.InvariantCulture), oNameSpace);
        }

        /// <summary>
        /// Converts the data to XML form and writes only the children of its root tag, so the
        /// source root element is not copied. The converted object is disposed after the copy.
        /// </summary>
        public override void WriteRaw(ISavedData data)
        {
            using (var pData = WTDataExchange.Convert(data, ESavedDataType.XMLData))
            {
                foreach (var iTag in pData.RootTag.Tags)
                    writeTag(iTag);
            }
        }

        /// <summary>
        /// Pushes the current namespace again so that the pop in WriteEndElement restores the same
        /// entry and leaves the stack balanced.
        /// </summary>
        public override void WriteStartElement(int localName)
        {
            _xwriter.WriteStartElement(_pTagStack.Peek().GetNameByID(localName));
            _pTagStack.Push(_pTagStack.Peek());
        }

        /// <summary>
        /// A namespace with a different Name opens the element with marker attributes and becomes
        /// the top entry, so children resolve their IDs through it until the matching
        /// WriteEndElement. A namespace with the same Name is handled like the single-argument
        /// overload.
        /// </summary>
        public override void WriteStartElement(int localName, WTTagNamespace oNewEncoder)
        {
            if (_pTagStack.Peek().Name != oNewEncoder.Name)
            {
                _xwriter.WriteStartElement(oNewEncoder.GetNameByID(localName));
                _xwriter.WriteAttributeString(tagAssembly, oNewEncoder.GetType().Module.Name);
                _xwriter.WriteAttributeString(tagObject, oNewEncoder.GetType().ToString());
                _pTagStack.Push(oNewEncoder);
            }
            else
                WriteStartElement(localName);
        }

        /// <summary>
        /// Must pair with exactly one WriteStartElement call; the pop restores the enclosing
        /// element's namespace.
        /// </summary>
        public override void WriteEndElement()
        {
            _xwriter.WriteEndElement();
            _pTagStack.Pop();
        }

        /// <summary>
        /// Writes the whole array as hex; a null array fails on value.Length.
        /// </summary>
        public override void WriteAttribute(int nAttrName, byte[] value)
        {
            WriteAttribute(nAttrName, value, 0, value.Length);
        }

        public override void WriteElementString(int localName, byte[] value)
        {
            WriteElementString(localName, value, 0, value.Length);
        }

        public override void WriteElementString(int localName, byte[] value, WTTagNamespace oNameSpace)
        {
            _xwriter.WriteStartElement(oNameSpace.GetNameByID(localName));
            if (oNameSpace.Name != _pTagStack.Peek().Name)
            {
                _xwriter.WriteAttributeString(tagAssembly, oNameSpace.GetType().Module.Name);
                _xwriter.WriteAttributeString(tagObject, oNameSpace.GetType().ToString());
            }
            _xwriter.WriteBinHex(value, 0, value.Length);
            _xwriter.WriteEndElement();
        }

        /// <summary>
        /// Writes text into the element that is currently open, escaped by XmlTextWriter.
        /// </summary>
        public override void WriteValue(string value)
        {
            _xwriter.WriteValue(value);
        }

        public override void WriteValue(bool value)
        {
            _xwriter.WriteValue(value ? @"1" : @"0");
        }

        public override void WriteValue(DateTime value)
        {
            _xwriter.WriteValue(value.Ticks.ToString(CultureInfo.InvariantCulture));
        }

        public override void WriteValue(decimal value)
        {
            _xwriter.WriteValue(value.ToString(CultureInfo.InvariantCulture));
        }

        public override void WriteValue(double value)
        {
            _xwriter.WriteValue(value.ToString(CultureInfo.InvariantCulture));
        }

        public override void WriteValue(Single value)
        {
            _xwriter.WriteValue(value.ToString(CultureInfo.InvariantCulture));
        }

        public override void WriteValue(int value)
        {
            _xwriter.WriteValue(value.ToString(CultureInfo.InvariantCulture));
        }

        public override void WriteValue(short value)
        {
            _xwriter.WriteValue(value.ToString(CultureInfo.InvariantCulture));
        }

        public override void WriteValue(long value)
        {
            _xwriter.WriteValue(value.ToString(CultureInfo.InvariantCulture));
        }

        public override void WriteValue(Guid value)
        {
            _xwriter.WriteValue(value.ToString());
        }

        public override void WriteValue(byte value)
        {
            _xwriter.WriteValue(value.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Writes the whole array as hex text inside the current element.
        /// </summary>
        public override void WriteValue(byte[] value)
        {
            _xwriter.WriteBinHex(value, 0, value.Length);
        }

        public override void WriteValue(TimeSpan value)
        {
            _xwriter.WriteValue(value.Ticks.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Object values cannot be written as element content and throw.
        /// </summary>
        public override void WriteValue(Object value)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Recursively writes one loaded tag and its subtree. The cast to XMLTag means only tags
        /// from XML data are accepted. The element is opened in its own namespace when that differs
        /// from the current one.
        /// </summary>
        private void writeTag(IDataLoadTag iTag)
        {
            if (((XMLTag)iTag).Namespace.Name == _pTagStack.Peek().Name)
                WriteStartElement(iTag.Name);
            else
                WriteStartElement(iTag.Name, (iTag as XMLTag).Namespace);
            string sValue;
            // Attributes are written through the string overload. Any attribute for which
            // GetAttribute returns false is skipped.
            foreach (var attr in iTag.Attributes)
            {
                if (iTag.GetAttribute(attr, out sValue))
                    WriteAttribute(attr, sValue);
            }

            // Children are written before the tag's own text, so in the output any text follows
            // the child elements.
            foreach (var cTag in iTag.Tags)
                writeTag(cTag);
            // The result of GetValue is ignored; a null or empty value adds no text.
            iTag.GetValue(out sValue);
            if(!string.IsNullOrEmpty(sValue))
                WriteValue(sValue);
            
            WriteEndElement();
        }
    }
}
