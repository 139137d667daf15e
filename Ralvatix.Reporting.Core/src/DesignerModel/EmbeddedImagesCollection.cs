/*
 * Holds a report template's embedded images and serializes them as a flat sequence of
 * EmbeddedImage elements. Each element carries the image's Name as an attribute and the
 * descriptor's own content inside.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using Ralvatix.Reporting.Core.DesignerModel.Utils;
using Ralvatix.Tools.Synchronization;

namespace Ralvatix.Reporting.Core.DesignerModel
{
	/// <summary>
	/// The images embedded in a report template (RDL EmbeddedImages of EmbeddedImage elements,
	/// each with a Name attribute).
	/// </summary>
	public class EmbeddedImagesCollection : OwnedItemsCollection<ReportTemplate, EmbeddedImageDescriptor, SingleThreadSynchronizer>, IXmlSerializable
	{
		public EmbeddedImagesCollection()
		{
		}

		public EmbeddedImagesCollection(IList<EmbeddedImageDescriptor> items)
			: base(items)
		{
		}

		/// <summary>
		/// A detached deep copy, for editing.
		/// </summary>
		public EmbeddedImagesCollection Copy()
		{
			return new EmbeddedImagesCollection(Ralvatix.Tools.Utilities.ArrayUtilities.DeepClone<EmbeddedImageDescriptor>(this));
		}

		/// <summary>
		/// Searches in order and returns the first image whose Name equals the argument, or null
		/// when none matches, so a duplicate name hides later images.
		/// </summary>
		public EmbeddedImageDescriptor this[string name]
		{
			get
			{
				foreach (EmbeddedImageDescriptor image in this)
				{
					if (image.Name == name)
					{
						return image;
					}
				}
				return null;
			}
		}

		XmlSchema IXmlSerializable.GetSchema()
		{
			return null;
		}

		/// <summary>
		/// Clears first, then reads sibling EmbeddedImage elements until the enclosing end element
		/// or the end of input. The Name attribute must be read before ReadStartElement moves past
		/// the start tag.
		/// </summary>
		public void ReadXml(XmlReader reader)
		{
			Clear();
			while (!reader.EOF && reader.NodeType != XmlNodeType.EndElement)
			{
				var image = new EmbeddedImageDescriptor { Name = reader.GetAttribute("Name") };
				reader.ReadStartElement("EmbeddedImage");
				image.ReadXml(reader);
				reader.ReadEndElement();
				Add(image);
			}
		}

		public void WriteXml(XmlWriter writer)
		{
			foreach (EmbeddedImageDescriptor image in this)
			{
				writer.WriteStartElement("EmbeddedImage");
				writer.WriteAttributeString("Name", image.Name);
				image.WriteXml(writer);
				writer.WriteFullEndElement();
			}
		}
	}
}
