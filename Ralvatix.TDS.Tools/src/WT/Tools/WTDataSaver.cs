/*
 * Declares every write call of IDataSaver as abstract, so each concrete saver format must supply
 * all of them, and this class holds no state or shared logic. Tags and attributes are named by
 * integer numbers such as those of TagName and AttributeName. A member added to IDataSaver must be
 * declared here too, and each subclass must then implement it.
 */
using System;
using System.IO;

namespace Ralvatix.WT.Tools
{
    /// <summary>
    /// Common base of the binary and XML savers: each format writes every value type itself.
    /// </summary>
    public abstract class WTDataSaver : IDataSaver
    {
        /// <summary>
        /// Disposal is left entirely to each format.
        /// </summary>
        public abstract void Dispose();
        public abstract void WriteAttribute(int attributeName, DateTime value);
        public abstract void WriteAttribute(int attributeName, Guid value);
        /// <summary>
        /// Stream appears only among the attribute overloads. Passing a Stream to WriteValue binds
        /// to WriteValue(object) through static overload resolution.
        /// </summary>
        public abstract void WriteAttribute(int attributeName, Stream stream);
        public abstract void WriteAttribute(int attributeName, TimeSpan value);
        public abstract void WriteAttribute(int attributeName, bool value);
        public abstract void WriteAttribute(int attributeName, byte value);
        public abstract void WriteAttribute(int attributeName, byte[] value);
        public abstract void WriteAttribute(int attributeName, byte[] buffer, int index, int count);
        public abstract void WriteAttribute(int attributeName, decimal value);
        public abstract void WriteAttribute(int attributeName, double value);
        public abstract void WriteAttribute(int attributeName, float value);
        public abstract void WriteAttribute(int attributeName, int value);
        public abstract void WriteAttribute(int attributeName, long value);
        /// <summary>
        /// Chosen whenever the argument's static type is object, even if it holds an int or a
        /// string; the run-time type plays no part in choosing the overload.
        /// </summary>
        public abstract void WriteAttribute(int attributeName, object value);
        public abstract void WriteAttribute(int attributeName, short value);
        public abstract void WriteAttribute(int attributeName, string value);
        public abstract void WriteElementString(int localName, DateTime value);
        /// <summary>
        /// Each WriteElementString type comes as a pair, one without and one with a WTTagNamespace.
        /// </summary>
        public abstract void WriteElementString(int localName, DateTime value, WTTagNamespace nameSpace);
        public abstract void WriteElementString(int localName, Guid value);
        public abstract void WriteElementString(int localName, Guid value, WTTagNamespace nameSpace);
        public abstract void WriteElementString(int localName, TimeSpan value);
        public abstract void WriteElementString(int localName, TimeSpan value, WTTagNamespace nameSpace);
        public abstract void WriteElementString(int localName, bool value);
        public abstract void WriteElementString(int localName, bool value, WTTagNamespace nameSpace);
        public abstract void WriteElementString(int localName, byte value);
        public abstract void WriteElementString(int localName, byte value, WTTagNamespace nameSpace);
        public abstract void WriteElementString(int localName, byte[] value);
        public abstract void WriteElementString(int localName, byte[] value, WTTagNamespace nameSpace);
        /// <summary>
        /// WriteElementString has no object or Stream overload, so an argument typed object must be
        /// cast to a listed type before the call compiles.
        /// </summary>
        public abstract void WriteElementString(int localName, byte[] buffer, int index, int count);
        public abstract void WriteElementString(int localName, byte[] buffer, int index, int count, WTTagNamespace nameSpace);
        public abstract void WriteElementString(int localName, decimal value);
        public abstract void WriteElementString(int localName, decimal value, WTTagNamespace nameSpace);
        public abstract void WriteElementString(int localName, double value);
        public abstract void WriteElementString(int localName, double value, WTTagNamespace nameSpace);
        public abstract void WriteElementString(int localName, float value);
        public abstract void WriteElementString(int localName, float value, WTTagNamespace nameSpace);
        public abstract void WriteElementString(int localName, int value);
        public abstract void WriteElementString(int localName, int value, WTTagNamespace nameSpace);
        public abstract void WriteElementString(int localName, long value);
        public abstract void WriteElementString(int localName, long value, WTTagNamespace nameSpace);
        public abstract void WriteElementString(int localName, short value);
        public abstract void WriteElementString(int localName, short value, WTTagNamespace nameSpace);
        public abstract void WriteElementString(int localName, string value);
        public abstract void WriteElementString(int localName, string value, WTTagNamespace nameSpace);
        public abstract void WriteEndElement();
        /// <summary>
        /// Takes an ISavedData, the type that PrepareRquest returns, so prepared request data can
        /// be passed straight in.
        /// </summary>
        public abstract void WriteRaw(ISavedData data);
        public abstract void WriteStartElement(int localName);
        /// <summary>
        /// The second parameter is a WTTagNamespace, as in the WriteElementString pairs.
        /// </summary>
        public abstract void WriteStartElement(int localName, WTTagNamespace oNewEncoder);
        public abstract void WriteValue(DateTime value);
        public abstract void WriteValue(Guid value);
        public abstract void WriteValue(TimeSpan value);
        public abstract void WriteValue(bool value);
        public abstract void WriteValue(byte value);
        /// <summary>
        /// WriteValue has no slice overload, unlike WriteAttribute and WriteElementString.
        /// </summary>
        public abstract void WriteValue(byte[] value);
        public abstract void WriteValue(decimal value);
        public abstract void WriteValue(double value);
        public abstract void WriteValue(float value);
        public abstract void WriteValue(int value);
        public abstract void WriteValue(long value);
        public abstract void WriteValue(object value);
        public abstract void WriteValue(short value);
        public abstract void WriteValue(string value);
    }
}
