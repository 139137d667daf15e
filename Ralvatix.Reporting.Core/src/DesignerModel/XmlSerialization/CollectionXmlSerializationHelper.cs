/*
 * Reads and writes the items of an owned collection as a run of child elements. Each element is
 * named by the item's RdlName and filled by that item's own ReadXml or WriteXml.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;


namespace Ralvatix.Reporting.Core.DesignerModel.XmlSerialization
{
	internal class CollectionXmlSerializationHelper<ItemType> where ItemType : class, IXmlSerializable, IXmlNameProvider, new()
	{
		private readonly ICollection<ItemType> _owner;

		public CollectionXmlSerializationHelper(ICollection<ItemType> owner)
		{
			_owner = owner;
		}

		public void ReadXml(XmlReader reader)
		{
			// Existing items are discarded first. The loop stops at the parent's end tag or at end
			// of input, and leaves that end tag unread.
			_owner.Clear();
			while(!reader.EOF && reader.NodeType != XmlNodeType.EndElement)
			{
				ItemType item = new ItemType();
				reader.ReadStartElement(item.RdlName);
				item.ReadXml(reader);
				reader.ReadEndElement();
				_owner.Add(item);
			}
		}

		public void WriteXml(XmlWriter writer)
		{
			foreach (ItemType item in _owner)
			{
				writer.WriteStartElement(item.RdlName);
				item.WriteXml(writer);
				writer.WriteFullEndElement();
			}
		}
	}
}
