/*
 * Builds a tagged data tree into an ISavedData. IWideTrackServers.CreateDataSaver returns the
 * saver with its ISavedData, which can be passed to IDataServer.RequestData or PokeData and read
 * back through CreateDataLoader and IDataLoadTag. Elements open with WriteStartElement and close
 * with WriteEndElement. Element and attribute names are int numbers from a name table, as in
 * IDataLoadTag.Name.
 */
using System;
using System.IO;

namespace Ralvatix.WT.Tools
{
	/// <summary>
	/// Позволяет сохранять данные с сегрегированной по типам сетью тэгов
	/// </summary>
	public interface IDataSaver : IDisposable
    {
        /// <summary>
        /// Reading back uses IDataLoadTag.GetAttribute with the same name number and a matching out
        /// type.
        /// </summary>
        void WriteAttribute(int attributeName, string value);
        void WriteAttribute(int attributeName, bool value);
        void WriteAttribute(int attributeName, DateTime value);
        void WriteAttribute(int attributeName, decimal value);
        void WriteAttribute(int attributeName, double value);
        void WriteAttribute(int attributeName, float value);
        void WriteAttribute(int attributeName, int value);
        void WriteAttribute(int attributeName, long value);
        void WriteAttribute(int attributeName, Guid value);
        /// <summary>
        /// index and count select the part of buffer written, e.g. index 2, count 3 writes
        /// buffer[2] to buffer[4].
        /// </summary>
        void WriteAttribute(int attributeName, byte[] buffer, int index, int count);
        void WriteAttribute(int attributeName, Stream stream);
        void WriteAttribute(int attributeName, TimeSpan value);
        void WriteAttribute(int attributeName, object value);
        void WriteAttribute(int nAttrName, byte value);
        /// <summary>
        /// Writes a whole named child element holding one value, without separate start and end
        /// calls.
        /// </summary>
        void WriteElementString(int localName, string value);
        void WriteElementString(int localName, bool value);
        void WriteElementString(int localName, DateTime value);
        void WriteElementString(int localName, decimal value);
        void WriteElementString(int localName, double value);
        void WriteElementString(int localName, float value);
        void WriteElementString(int localName, int value);
        void WriteElementString(int localName, long value);
        void WriteElementString(int localName, Guid value);
        void WriteElementString(int localName, byte[] buffer, int index, int count);
        /// <summary>
        /// These overloads place the element in the given WTTagNamespace, which a reader sees as
        /// IDataLoadTag.Namespace.
        /// </summary>
        void WriteElementString(int localName, string value, WTTagNamespace nameSpace);
        void WriteElementString(int localName, bool value, WTTagNamespace nameSpace);
        void WriteElementString(int localName, DateTime value, WTTagNamespace nameSpace);
        void WriteElementString(int localName, decimal value, WTTagNamespace nameSpace);
        void WriteElementString(int localName, double value, WTTagNamespace nameSpace);
        void WriteElementString(int localName, float value, WTTagNamespace nameSpace);
        void WriteElementString(int localName, int value, WTTagNamespace nameSpace);
        void WriteElementString(int localName, long value, WTTagNamespace nameSpace);
        void WriteElementString(int localName, Guid value, WTTagNamespace nameSpace);
        void WriteElementString(int localName, byte[] buffer, int index, int count, WTTagNamespace nameSpace);
        /// <summary>
        /// Writes the content of the open element, read back with IDataLoadTag.GetValue.
        /// </summary>
        void WriteValue(string value);
        void WriteValue(bool value);
        void WriteValue(DateTime value);
        void WriteValue(decimal value);
        void WriteValue(double value);
        void WriteValue(float value);
        void WriteValue(int value);
        void WriteValue(long value);
        void WriteValue(Guid value);
        void WriteValue(byte value);
        void WriteValue(byte[] value);
        void WriteValue(TimeSpan value);
        /// <summary>
        /// Embeds already built ISavedData, such as one taken from IDataLoadTag.GetInnerData.
        /// </summary>
        void WriteRaw(ISavedData data);
        void WriteStartElement(int localName);
        void WriteStartElement(int localName, WTTagNamespace oNewEncoder);
        /// <summary>
        /// Takes no name, so each WriteStartElement needs one matching call, in reverse order of
        /// opening.
        /// </summary>
        void WriteEndElement();
    }
}
