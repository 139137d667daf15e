/*
 * Builds a tree of tagged, typed values in an in-memory binary stream, which the constructor hands
 * to the caller as saved data. A stack of BinTag objects tracks the open element, and every
 * attribute, value or child element is written into the tag on top of that stack.
 * WriteStartElement pushes the new child tag and WriteEndElement pops it, so these calls must be
 * balanced; the constructor seeds a root tag that sits at the bottom. WriteRaw converts other
 * saved data to binary form and replays its tags through these same calls. A null object, typed
 * value or stream is logged as an error and skipped rather than thrown.
 */
namespace Ralvatix.WT.Tools.BinaryLoadAndSave
{
    using Ralvatix.Tools.Logging;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;

    public class BINDataSaver : WTDataSaver
    {
        /// <summary>
        /// Every tag writes into this stream; the constructor assigns it to the saved data's Value,
        /// which is how the caller reaches the written bytes.
        /// </summary>
        private FastMemoryStream _stream = new FastMemoryStream();
        /// <summary>
        /// The saved data object returned to the caller through the constructor's out parameter.
        /// </summary>
        private BINSavedData _pCurrValue = new BINSavedData();
        /// <summary>
        /// Open tags, innermost on top; the bottom entry is the root tag created in the
        /// constructor.
        /// </summary>
        private Stack<BinTag> _pTagStack = new Stack<BinTag>();

        /// <summary>
        /// Position is reset to 0 before the root tag is built on the stream, so the root begins at
        /// the start of the buffer; iData is set here, so the caller holds the result before
        /// anything is written.
        /// </summary>
        public BINDataSaver(out ISavedData iData)
        {
            this._stream.Position = 0L;
            this._pCurrValue.Value = this._stream;
            iData = this._pCurrValue;
            BinTag item = new BinTag(this._stream, 5);
            this._pTagStack.Push(item);
        }

        /// <summary>
        /// Releases nothing, so disposing the saver leaves the stream and the saved data untouched.
        /// </summary>
        public override void Dispose()
        {
        }

        /// <summary>
        /// Lets the caller pick the BinValueTypes encoding instead of relying on the overload. A
        /// null value is only traced at Error level, so the attribute is silently absent from the
        /// output.
        /// </summary>
        internal void WriteTypedAttribute(int nAttrName, object value, BinValue.BinValueTypes type)
        {
            if (value == null)
            {
                Log.System.TraceData(TraceEventType.Error, 0, (object)"BinDataSaver.WriteTypedAttribute - object is null");
            }
            else
            {
                this._pTagStack.Peek().WriteTypedAttribute(nAttrName, value, type);
            }
        }

        /// <summary>
        /// This overload and the typed ones below do no null check of their own; a null string or
        /// byte array is passed as is to the top tag.
        /// </summary>
        public override void WriteAttribute(int nAttrName, string value)
        {
            this._pTagStack.Peek().WriteAttribute(nAttrName, value);
        }

        public override void WriteAttribute(int nAttrName, bool value)
        {
            this._pTagStack.Peek().WriteAttribute(nAttrName, value);
        }

        public override void WriteAttribute(int nAttrName, DateTime value)
        {
            this._pTagStack.Peek().WriteAttribute(nAttrName, value);
        }

        public override void WriteAttribute(int nAttrName, decimal value)
        {
            this._pTagStack.Peek().WriteAttribute(nAttrName, value);
        }

        public override void WriteAttribute(int nAttrName, double value)
        {
            this._pTagStack.Peek().WriteAttribute(nAttrName, value);
        }

        public override void WriteAttribute(int nAttrName, float value)
        {
            this._pTagStack.Peek().WriteAttribute(nAttrName, value);
        }

        public override void WriteAttribute(int nAttrName, int value)
        {
            this._pTagStack.Peek().WriteAttribute(nAttrName, value);
        }

        public override void WriteAttribute(int nAttrName, long value)
        {
            this._pTagStack.Peek().WriteAttribute(nAttrName, value);
        }

        public override void WriteAttribute(int nAttrName, Guid value)
        {
            this._pTagStack.Peek().WriteAttribute(nAttrName, value);
        }

        public override void WriteAttribute(int nAttrName, byte[] value)
        {
            this._pTagStack.Peek().WriteAttribute(nAttrName, value);
        }

        public override void WriteAttribute(int nAttrName, byte value)
        {
            this._pTagStack.Peek().WriteAttribute(nAttrName, value);
        }

        public override void WriteAttribute(int nAttrName, short value)
        {
            this._pTagStack.Peek().WriteAttribute(nAttrName, value);
        }

        public override void WriteAttribute(int nAttrName, TimeSpan value)
        {
            this._pTagStack.Peek().WriteAttribute(nAttrName, value);
        }

        /// <summary>
        /// Unlike the typed overloads, a null object is caught here, logged, and not written.
        /// </summary>
        public override void WriteAttribute(int nAttrName, object value)
        {
            if (value == null)
            {
                Log.System.TraceData(TraceEventType.Error, 0, (object)"BinDataSaver.WriteAttribute - object is null");
            }
            else
            {
                this._pTagStack.Peek().WriteAttribute(nAttrName, value);
            }
        }

        /// <summary>
        /// The slice of buffer given by index and count is passed unchecked to the tag, so the tag
        /// decides what a bad range does.
        /// </summary>
        public override void WriteAttribute(int nAttrName, byte[] buffer, int index, int count)
        {
            this._pTagStack.Peek().WriteAttribute(nAttrName, buffer, index, count);
        }

        /// <summary>
        /// A null stream is logged and skipped; any other stream is handed to the top tag.
        /// </summary>
        public override void WriteAttribute(int nAttrName, System.IO.Stream stream)
        {
            if (stream == null)
            {
                Log.System.TraceData(TraceEventType.Error, 0, (object)"BinDataSaver.WriteAttribute - stream is null");
            }
            else
            {
                this._pTagStack.Peek().WriteAttribute(nAttrName, stream);
            }
        }

        /// <summary>
        /// The child tag is created under the current top but never pushed, so it is complete after
        /// one value and later writes go back to the parent. For example, WriteStartElement(1),
        /// then WriteElementString(2, "a"), then WriteValue("b") puts "a" in tag 2 and "b" in tag
        /// 1.
        /// </summary>
        public override void WriteElementString(int localName, string value)
        {
            BinTag item = this._pTagStack.Peek().WriteTag(localName);
            item.WriteValue(value);
        }

        public override void WriteElementString(int localName, bool value)
        {
            BinTag item = this._pTagStack.Peek().WriteTag(localName);
            item.WriteValue(value);
        }

        public override void WriteElementString(int localName, DateTime value)
        {
            BinTag item = this._pTagStack.Peek().WriteTag(localName);
            item.WriteValue(value);
        }

        public override void WriteElementString(int localName, decimal value)
        {
            BinTag item = this._pTagStack.Peek().WriteTag(localName);
            item.WriteValue(value);
        }

        public override void WriteElementString(int localName, double value)
        {
            BinTag item = this._pTagStack.Peek().WriteTag(localName);
            item.WriteValue(value);
        }

        public override void WriteElementString(int localName, float value)
        {
            BinTag item = this._pTagStack.Peek().WriteTag(localName);
            item.WriteValue(value);
        }

        public override void WriteElementString(int localName, int value)
        {
            BinTag item = this._pTagStack.Peek().WriteTag(localName);
            item.WriteValue(value);
        }

        public override void WriteElementString(int localName, long value)
        {
            BinTag item = this._pTagStack.Peek().WriteTag(localName);
            item.WriteValue(value);
        }

        public override void WriteElementString(int localName, Guid value)
        {
            BinTag item = this._pTagStack.Peek().WriteTag(localName);
            item.WriteValue(value);
        }

        public override void WriteElementString(int localName, byte[] value)
        {
            BinTag item = this._pTagStack.Peek().WriteTag(localName);
            item.WriteValue(value);
        }

        public override void WriteElementString(int localName, byte value)
        {
            BinTag item = this._pTagStack.Peek().WriteTag(localName);
            item.WriteValue(value);
        }

        public override void WriteElementString(int localName, short value)
        {
            BinTag item = this._pTagStack.Peek().WriteTag(localName);
            item.WriteValue(value);
        }

        public override void WriteElementString(int localName, TimeSpan value)
        {
            BinTag item = this._pTagStack.Peek().WriteTag(localName);
            item.WriteValue(value);
        }

        /// <summary>
        /// Same as the overloads above, but the child tag is created with the given namespace; the
        /// parent on the stack is unaffected.
        /// </summary>
        public override void WriteElementString(int localName, string value, WTTagNamespace oNameSpace)
        {
            BinTag item = this._pTagStack.Peek().WriteTag(localName, oNameSpace);
            item.WriteValue(value);
        }

        public override void WriteElementString(int localName, bool value, WTTagNamespace oNameSpace)
        {
            BinTag item = this._pTagStack.Peek().WriteTag(localName, oNameSpace);
            item.WriteValue(value);
        }

        public override void WriteElementString(int localName, DateTime value, WTTagNamespace oNameSpace)
        {
            BinTag item = this._pTagStack.Peek().WriteTag(localName, oNameSpace);
            item.WriteValue(value);
        }

        public override void WriteElementString(int localName, decimal value, WTTagNamespace oNameSpace)
        {
            BinTag item = this._pTagStack.Peek().WriteTag(localName, oNameSpace);
            item.WriteValue(value);
        }

        public override void WriteElementString(int localName, double value, WTTagNamespace oNameSpace)
        {
            BinTag item = this._pTagStack.Peek().WriteTag(localName, oNameSpace);
            item.WriteValue(value);
        }

        public override void WriteElementString(int localName, float value, WTTagNamespace oNameSpace)
        {
            BinTag item = this._pTagStack.Peek().WriteTag(localName, oNameSpace);
            item.WriteValue(value);
        }

        public override void WriteElementString(int localName, int value, WTTagNamespace oNameSpace)
        {
            BinTag item = this._pTagStack.Peek().WriteTag(localName, oNameSpace);
            item.WriteValue(value);
        }

        public override void WriteElementString(int localName, long value, WTTagNamespace oNameSpace)
        {
            BinTag item = this._pTagStack.Peek().WriteTag(localName, oNameSpace);
            item.WriteValue(value);
        }

        public override void WriteElementString(int localName, Guid value, WTTagNamespace oNameSpace)
        {
            BinTag item = this._pTagStack.Peek().WriteTag(localName, oNameSpace);
            item.WriteValue(value);
        }

        public override void WriteElementString(int localName, byte[] value, WTTagNamespace oNameSpace)
        {
            BinTag item = this._pTagStack.Peek().WriteTag(localName, oNameSpace);
            item.WriteValue(value);
        }

        public override void WriteElementString(int localName, byte value, WTTagNamespace oNameSpace)
        {
            BinTag item = this._pTagStack.Peek().WriteTag(localName, oNameSpace);
            item.WriteValue(value);
        }

        public override void WriteElementString(int localName, short value, WTTagNamespace oNameSpace)
        {
            BinTag item = this._pTagStack.Peek().WriteTag(localName, oNameSpace);
            item.WriteValue(value);
        }

        public override void WriteElementString(int localName, TimeSpan value, WTTagNamespace oNameSpace)
        {
            BinTag item = this._pTagStack.Peek().WriteTag(localName, oNameSpace);
            item.WriteValue(value);
        }

        /// <summary>
        /// Creates a child tag whose value is the buffer slice from index for count bytes, without
        /// pushing it.
        /// </summary>
        public override void WriteElementString(int localName, byte[] buffer, int index, int count)
        {
            BinTag item = this._pTagStack.Peek().WriteTag(localName);
            item.WriteValue(buffer, index, count);
        }

        public override void WriteElementString(int localName, byte[] buffer, int index, int count, WTTagNamespace oNameSpace)
        {
            BinTag item = this._pTagStack.Peek().WriteTag(localName, oNameSpace);
            item.WriteValue(buffer, index, count);
        }

        /// <summary>
        /// The data is first converted to a binary loader; only the children of its root are
        /// replayed, so the source root tag is not copied, and its children land under whatever tag
        /// is currently open. The using block disposes the loader even if a write throws.
        /// </summary>
        public override void WriteRaw(ISavedData data)
        {
            using (IDataLoader loader = WTDataExchange.Convert(data, ESavedDataType.BinaryData))
            {
                // Each top-level tag is copied depth-first through WriteTag, which restores the
                // stack to its current state after each one.
                foreach (IDataLoadTag tag in loader.RootTag.Tags)
                {
                    this.WriteTag(tag);
                }
            }
        }

        /// <summary>
        /// The new tag becomes the target of all writes until the matching WriteEndElement.
        /// </summary>
        public override void WriteStartElement(int localName)
        {
            BinTag item = this._pTagStack.Peek().WriteTag(localName);
            this._pTagStack.Push(item);
        }

        /// <summary>
        /// The WTTagNamespace is passed to the parent's WriteTag; the resulting tag is pushed like
        /// any other started element.
        /// </summary>
        public override void WriteStartElement(int localName, WTTagNamespace oNewEncoder)
        {
            BinTag item = this._pTagStack.Peek().WriteTag(localName, oNewEncoder);
            this._pTagStack.Push(item);
        }

        /// <summary>
        /// Needs a matching WriteStartElement: an extra call pops the root tag, and the next Peek
        /// on the now empty stack throws InvalidOperationException.
        /// </summary>
        public override void WriteEndElement()
        {
            this._pTagStack.Pop();
        }

        /// <summary>
        /// Writes into the open element with an explicit BinValueTypes encoding; a null value is
        /// logged and nothing is written.
        /// </summary>
        internal void WriteTypedValue(object value, BinValue.BinValueTypes type)
        {
            if (value == null)
            {
                Log.System.TraceData(TraceEventType.Error, 0, (object)"BinDataSaver.WriteTypedValue - object is null");
            }
            else
            {
                this._pTagStack.Peek().WriteTypedValue(value, type);
            }
        }

        /// <summary>
        /// Writes into the tag on top of the stack, which is the most recently started element, or
        /// the root tag if none is open.
        /// </summary>
        public override void WriteValue(string value)
        {
            this._pTagStack.Peek().WriteValue(value);
        }

        public override void WriteValue(bool value)
        {
            this._pTagStack.Peek().WriteValue(value);
        }

        public override void WriteValue(DateTime value)
        {
            this._pTagStack.Peek().WriteValue(value);
        }

        public override void WriteValue(decimal value)
        {
            this._pTagStack.Peek().WriteValue(value);
        }

        public override void WriteValue(double value)
        {
            this._pTagStack.Peek().WriteValue(value);
        }

        public override void WriteValue(float value)
        {
            this._pTagStack.Peek().WriteValue(value);
        }

        public override void WriteValue(int value)
        {
            this._pTagStack.Peek().WriteValue(value);
        }

        public override void WriteValue(short value)
        {
            this._pTagStack.Peek().WriteValue(value);
        }

        public override void WriteValue(long value)
        {
            this._pTagStack.Peek().WriteValue(value);
        }

        public override void WriteValue(Guid value)
        {
            this._pTagStack.Peek().WriteValue(value);
        }

        public override void WriteValue(byte value)
        {
            this._pTagStack.Peek().WriteValue(value);
        }

        public override void WriteValue(byte[] value)
        {
            this._pTagStack.Peek().WriteValue(value);
        }

        public override void WriteValue(TimeSpan value)
        {
            this._pTagStack.Peek().WriteValue(value);
        }

        /// <summary>
        /// A null object is logged at Error level and skipped; other objects go to the tag, which
        /// picks their encoding.
        /// </summary>
        public override void WriteValue(object value)
        {
            if (value == null)
            {
                Log.System.TraceData(TraceEventType.Error, 0, (object)"BinDataSaver.WriteValue - object is null");
            }
            else
            {
                this._pTagStack.Peek().WriteValue(value);
            }
        }

        /// <summary>
        /// Replays one loaded tag and its subtree as start, attributes, value, children, end, in
        /// that order. Every attribute and value goes through the string overloads, so the copy
        /// holds strings whatever types the source used. For tag A with attribute 3 = "x" and child
        /// B, the calls are start A, attribute 3, start B, end B, end A.
        /// </summary>
        private void WriteTag(IDataLoadTag iTag)
        {
            this.WriteStartElement(iTag.Name);
            string str;
            foreach (int attrName in iTag.Attributes)
            {
                // Only attributes the loader reports as present are written; a name it cannot
                // resolve is skipped.
                if (iTag.GetAttribute(attrName, out str))
                {
                    this.WriteAttribute(attrName, str);
                }
            }
            iTag.GetValue(out str);
            // A null or empty value is not written, so a tag with an empty value and a tag with no
            // value both come out without one.
            if (!string.IsNullOrEmpty(str))
            {
                this.WriteValue(str);
            }
            // Recursing before WriteEndElement keeps the children inside A, because A is still on
            // top of the stack while they are written.
            foreach (IDataLoadTag tag in iTag.Tags)
            {
                this.WriteTag(tag);
            }
            // Pops the tag started at the top of this method, leaving the stack as it was on
            // entry.
            this.WriteEndElement();
        }
    }
}
