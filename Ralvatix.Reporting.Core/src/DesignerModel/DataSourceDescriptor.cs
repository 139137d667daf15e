/*
 * Describes one named report data source and the data set bound to it, and writes both as RDL
 * elements. A collection writes every descriptor's declaration under DataSources, then each one's
 * structure under DataSets. The Query element's DataSourceName links each data set back to its
 * source by name. The name-only constructor leaves DataTableName null and the field list empty, so
 * RDL import can fill them in later.
 */
using System.Xml;
using Ralvatix.Tools.Collections;
using System.Collections.Generic;

namespace Ralvatix.Reporting.Core.DesignerModel
{
	internal class DataSourceDescriptor : IDataSourceDescriptor
	{
		private readonly string _name;
		private readonly EquatableStringList _fieldsNames;

		/// <summary>
		/// Used when a DataSource declaration is imported; rejects a null or empty name.
		/// </summary>
		public DataSourceDescriptor(string name)
		{
			Ralvatix.Tools.Utilities.Constraints.CheckNotNullOrEmpty(name, "name");
			_name = name;
			_fieldsNames = new EquatableStringList();
		}

		/// <summary>
		/// Builds a complete descriptor in one step; the field names go into a new
		/// EquatableStringList.
		/// </summary>
		public DataSourceDescriptor(string name, string tableName, IEnumerable<string> fieldsNames)
		{
			Ralvatix.Tools.Utilities.Constraints.CheckNotNullOrEmpty(name, "name");
			Ralvatix.Tools.Utilities.Constraints.CheckNotNullOrEmpty(tableName, "tableName");
			Ralvatix.Tools.Utilities.Constraints.CheckNotNull(fieldsNames, "fieldsNames");
			_name = name;
			DataTableName = tableName;
			_fieldsNames = new EquatableStringList(fieldsNames);
		}

		public string Name
		{
			get { return _name; }
		}

		/// <summary>
		/// The internal setter lets the collection's RDL import assign the table name after
		/// construction. It stays null for descriptors built from a name alone.
		/// </summary>
		public string DataTableName { get; internal set; }

		public IEquatableStringCollection FieldsNames
		{
			get { return _fieldsNames; }
		}

		public void WriteStructureInfo(XmlWriter writer)
		{
			writer.WriteStartElement("DataSet");
			writer.WriteAttributeString("Name", DataTableName);
			
			WriteQueryInfo(writer);
			WriteFields(writer);

			writer.WriteFullEndElement();
		}

		/// <summary>
		/// Only the Name comes from the descriptor; DataProvider and ConnectString are fixed texts.
		/// </summary>
		public void WriteDeclaration(XmlWriter writer)
		{
			writer.WriteStartElement("DataSource");
			writer.WriteAttributeString("Name", Name);
			writer.WriteStartElement("ConnectionProperties");
			writer.WriteElementString("DataProvider", "DummyText");
			writer.WriteElementString("ConnectString", "DummyText");
			writer.WriteFullEndElement();
			writer.WriteEndElement();
		}

		/// <summary>
		/// Equal only when name, table name and field-name collection all match, the last compared
		/// by the collection's own Equals.
		/// </summary>
		public bool Equals(IDataSourceDescriptor other)
		{
			return Name == other.Name
				&& DataTableName == other.DataTableName
				&& FieldsNames.Equals(other.FieldsNames);
		}

		/// <summary>
		/// Each field name serves as both the Field's Name attribute and its DataField, so report
		/// field and source column share one name. Zero fields still produce a Fields element with
		/// an explicit closing tag.
		/// </summary>
		private void WriteFields(XmlWriter writer)
		{
			writer.WriteStartElement("Fields");
			foreach (string fieldName in FieldsNames)
			{
				writer.WriteStartElement("Field");
				writer.WriteAttributeString("Name", fieldName);
				writer.WriteElementString("DataField", fieldName);
				writer.WriteFullEndElement();
			}
			writer.WriteFullEndElement();
		}

		private void WriteQueryInfo(XmlWriter writer)
		{
			writer.WriteStartElement("Query");
			writer.WriteElementString("CommandText", DataTableName);
			writer.WriteElementString("DataSourceName", Name);
			writer.WriteFullEndElement();
		}
	}
}
