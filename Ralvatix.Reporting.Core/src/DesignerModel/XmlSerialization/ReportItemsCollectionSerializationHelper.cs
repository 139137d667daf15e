using System.Collections.Generic;
using System.Xml;
using Ralvatix.Reporting.Core.Resources;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Reporting.Core.DesignerModel.XmlSerialization
{
	/// <summary>
	/// Helper class encapsulating common serialization logic for report items.
	/// </summary>
	public static class ReportItemsCollectionSerializationHelper
	{
		/// <summary>
		/// Reads collection of report items from xml stream.
		/// </summary>
		/// <param name="reportItems">Collection where instances are going to be added.</param>
		/// <param name="reader">XmlReader.</param>
		public static void Read(IList<ReportItem> reportItems, XmlReader reader)
		{
			Constraints.CheckNotNull(reportItems, "reportItems");
			Constraints.CheckNotNull(reader, "reader");
			// Reading replaces the list's contents.
			reportItems.Clear();
			while(!reader.EOF && reader.NodeType != XmlNodeType.EndElement)
			{
				// The element name selects the item type; unknown element names yield null and are
				// skipped below without error.
				ReportItem item = ReportItemsCreationManager.CreateReportItemInstance(reader.Name);
				if (item != null)
				{
					// The Name attribute must be read before ReadStartElement moves the reader
					// past the element's attributes.
					item.Name  = reader.GetAttribute("Name");
					// Every recognised report item requires a non-empty Name; a missing one aborts
					// the whole read.
					if(string.IsNullOrEmpty(item.Name))
					{
						throw new ReportingException(Strings.ReportitemNameIsMissing);
					}
					reader.ReadStartElement();
					item.ReadXml(reader);
					reader.ReadEndElement();
					reportItems.Add(item);
				}
				else
				{
					// Skipping consumes the whole unknown element including its children, keeping
					// the loop aligned on the next sibling.
					reader.Skip();
				}
			}
		}

		/// <summary>
		/// Writes collection of report items to xml stream.
		/// </summary>
		/// <param name="reportItems">Source of report items.</param>
		/// <param name="writer">XmlWriter where output will be written.</param>
		public static void Write(IList<ReportItem> reportItems, XmlWriter writer)
		{
			Constraints.CheckNotNull(reportItems, "reportItems");
			Constraints.CheckNotNull(writer, "writer");
			foreach (ReportItem item in reportItems)
			{
				// Null entries in the list are silently left out of the output.
				if(item != null)
				{
					// The element name written here is what the reader side passes to the creation
					// manager, so the two must correspond.
					writer.WriteStartElement(item.ReportItemClassName);
					item.WriteXml(writer);
					writer.WriteFullEndElement();
				}
			}
		}
	}
}
