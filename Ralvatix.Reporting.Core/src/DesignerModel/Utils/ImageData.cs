/*
 * Wraps the bytes of an embedded image and writes them as base64 text in the XML element. A null
 * array writes no text, and empty element text reads back as null.
 */
using System;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Ralvatix.Reporting.Core.DesignerModel.Utils
{
	/// <summary>
	/// The bytes of an embedded image, written in RDL as base64 text.
	/// </summary>
	public struct ImageData : IXmlSerializable
	{
		private byte[] _data;

		public ImageData(byte[] data)
		{
			// Keeps the array reference passed in; Data returns that same array.
			_data = data;
		}

		public byte[] Data
		{
			get { return _data; }
		}

		public XmlSchema GetSchema()
		{
			return null;
		}

		public void ReadXml(XmlReader reader)
		{
			string text = reader.ReadString();
			_data = string.IsNullOrEmpty(text) ? null : Convert.FromBase64String(text);
		}

		public void WriteXml(XmlWriter writer)
		{
			if (_data != null)
			{
				writer.WriteString(Convert.ToBase64String(_data));
			}
		}
	}
}
