/*
 * Keeps report data sources keyed by name and converts them to and from the DataSources and
 * DataSets parts of an RDL document. Writing emits all declarations first and all data sets
 * second, both in dictionary order. Restoring must run declarations before data sets, because each
 * DataSet's Query/DataSourceName is resolved against descriptors made by the declaration pass.
 * That match then fills in the descriptor's table name and fields. The ICollection mutators throw,
 * so AddDescriptor and RDL import are the only ways to change the contents.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Ralvatix.Reporting.Core.Resources;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Reporting.Core.DesignerModel
{
	internal class DataSourcesDescriptorsCollection : IDataSourceDescriptorsCollection
	{
		/// <summary>
		/// Keyed by descriptor name, so a name appears at most once.
		/// </summary>
		private readonly Dictionary<string, IDataSourceDescriptor> _descriptors = new Dictionary<string, IDataSourceDescriptor>();

		#region Implementation of IDataSourceDescriptorsCollection

		public void AddDescriptor(IDataSourceDescriptor descriptor)
		{
			// Overwrites any descriptor already stored under the same name instead of throwing.
			_descriptors[descriptor.Name] = descriptor;
		}

		public string GetRdlPresentation()
		{
			// Fragment conformance lets the writer emit the sibling elements DataSources and
			// DataSets without an enclosing root. An empty collection returns an empty string,
			// since WriteRdl then writes nothing.
			var settings = new XmlWriterSettings {ConformanceLevel = ConformanceLevel.Fragment};
			using (var stringWriter = new System.IO.StringWriter())
			{
				WriteRdl(XmlWriter.Create(stringWriter, settings));
				return stringWriter.ToString();
			}
		}

		/// <summary>
		/// Both node lists are required. Each node is read as a DataSources or DataSets container
		/// whose children are selected with the rpt prefix.
		/// </summary>
		public void RestoreFromRdlPresentation(XmlNodeList dataSourcesNodes, XmlNodeList dataSetsNodes)
		{
			Constraints.CheckNotNull(dataSourcesNodes, "dataSourcesNodes");
			Constraints.CheckNotNull(dataSetsNodes, "dataSetsNodes");

			foreach (XmlNode dataSourcesNode in dataSourcesNodes)
			{
				ImportDataSourcesDeclarations(dataSourcesNode);
			}
			foreach (XmlNode dataSetsNode in dataSetsNodes)
			{
				ImportDataSetsDescriptions(dataSetsNode);
			}
		}

		#endregion

		#region Restore from RDL helpers

		/// <summary>
		/// A re-declared name replaces the earlier descriptor with a fresh, empty one, dropping any
		/// table or fields it held.
		/// </summary>
		private void ImportDataSourcesDeclarations(XmlNode dataSourcesNode)
		{
			XmlNamespaceManager nsmgr = new XmlNamespaceManager(dataSourcesNode.OwnerDocument.NameTable);
            nsmgr.AddNamespace("rpt", "http://schemas.microsoft.com/sqlserver/reporting/2005/01/reportdefinition");
			XmlNodeList selectNodes = dataSourcesNode.SelectNodes("rpt:DataSource", nsmgr);
			if (selectNodes != null)
			{
				foreach (XmlNode dataSourceNode in selectNodes)
				{
					var name = dataSourceNode.Attributes["Name"].Value;
					_descriptors[name] = new DataSourceDescriptor(name);
				}
			}
		}

		private void ImportDataSetsDescriptions(XmlNode dataSetsNode)
		{
			XmlNamespaceManager nsmgr = new XmlNamespaceManager(dataSetsNode.OwnerDocument.NameTable);
            nsmgr.AddNamespace("rpt", "http://schemas.microsoft.com/sqlserver/reporting/2005/01/reportdefinition");
			XmlNodeList selectNodes = dataSetsNode.SelectNodes("rpt:DataSet", nsmgr);
			if (selectNodes != null)
			{
				foreach (XmlNode dataSetNode in selectNodes)
				{
					ImportDataSetNode(nsmgr, dataSetNode);
				}
			}
		}

		/// <summary>
		/// Example: DataSet Name=Orders whose Query/DataSourceName is Main and whose fields are Id
		/// and Total sets Main's table to Orders and appends Id and Total. A missing Query,
		/// DataSourceName or Fields element throws ReportingException, and so does a source name
		/// that was never declared.
		/// </summary>
		private void ImportDataSetNode(XmlNamespaceManager nsmgr, XmlNode dataSetNode)
		{
			var queryNode = dataSetNode.SelectSingleNode("rpt:Query", nsmgr);
			if (queryNode == null)
			{
				throw new ReportingException(Strings.RdlQueryElementNotFound);
			}

			var dataSourceNameNode = queryNode.SelectSingleNode("rpt:DataSourceName", nsmgr);
			if (dataSourceNameNode == null)
			{
				throw new ReportingException(Strings.RdlQueryDataSourceSubelementIsMissing);
            }

			var dataSourceName = dataSourceNameNode.InnerText;
			IDataSourceDescriptor descriptor;
			if (_descriptors.TryGetValue(dataSourceName, out descriptor))
			{
				// Only the first data set naming this source fills it, and later ones are ignored.
				// The cast that follows is needed because the DataTableName setter is internal to
				// the concrete class.
				if (!string.IsNullOrEmpty(descriptor.DataTableName))
				{
					return;
				}

            	((DataSourceDescriptor)descriptor).DataTableName = dataSetNode.Attributes["Name"].Value;

				var fieldsNode = dataSetNode.SelectSingleNode("rpt:Fields", nsmgr);
				if (fieldsNode == null)
				{
					throw new ReportingException(Strings.RdlFieldsElementMissing);
				}
				var fieldNodes = fieldsNode.SelectNodes("rpt:Field", nsmgr);
				if (fieldNodes != null)
				{
					foreach (XmlNode fieldNode in fieldNodes)
					{
						descriptor.FieldsNames.Add(fieldNode.Attributes["Name"].Value);
					}
				}
			}
			else
			{
				throw new ReportingException(Strings.InvalidDataSourceReferece);
			}
		}

		#endregion
		#region RDL

		/// <summary>
		/// An empty collection writes nothing, not even empty container elements. Flush pushes
		/// buffered output to the underlying writer, which GetRdlPresentation reads right
		/// afterwards.
		/// </summary>
		public void WriteRdl(XmlWriter writer)
		{
			if (Count > 0)
			{
				WriteDataSources(writer);
				WriteDataSets(writer);
				writer.Flush();
			}
		}

		private void WriteDataSets(XmlWriter writer)
		{
			writer.WriteStartElement("DataSets");
			foreach (var dataSourceDescriptor in _descriptors.Values)
			{
				dataSourceDescriptor.WriteStructureInfo(writer);
			}
			writer.WriteFullEndElement();
		}

		private void WriteDataSources(XmlWriter writer)
		{
			writer.WriteStartElement("DataSources");
			foreach (var dataSourceDescriptor in _descriptors.Values)
			{
				dataSourceDescriptor.WriteDeclaration(writer);
			}
			writer.WriteFullEndElement();
		}

		#endregion

		/// <summary>
		/// Enumerates in the dictionary's value order, the same order used for writing.
		/// </summary>
		IEnumerator<IDataSourceDescriptor> IEnumerable<IDataSourceDescriptor>.GetEnumerator()
		{
			return _descriptors.Values.GetEnumerator();
		}

		public System.Collections.IEnumerator GetEnumerator()
		{
			return ((IEnumerable<IDataSourceDescriptor>)this).GetEnumerator();
		}

		/// <summary>
		/// Add, Clear and Remove throw NotSupportedException, consistent with IsReadOnly;
		/// AddDescriptor is the supported way to insert.
		/// </summary>
		public void Add(IDataSourceDescriptor item)
		{
			throw new NotSupportedException();
		}

		public void Clear()
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Looks up by name, then requires the stored descriptor to Equals the given one. A
		/// same-named descriptor with a different table or different fields is therefore not
		/// contained.
		/// </summary>
		public bool Contains(IDataSourceDescriptor item)
		{
			IDataSourceDescriptor d;
			if (_descriptors.TryGetValue(item.Name, out d))
			{
				return d.Equals(item);
			}

			return false;
		}

		public void CopyTo(IDataSourceDescriptor[] array, int arrayIndex)
		{
			_descriptors.Values.CopyTo(array, arrayIndex);
		}

		public bool Remove(IDataSourceDescriptor item)
		{
			throw new NotSupportedException();
		}

		public int Count
		{
			get { return _descriptors.Count; }
		}

		public bool IsReadOnly
		{
			get { return true; }
		}

		/// <summary>
		/// Collections are equal when counts match and each of other's descriptors matches one here
		/// by name and Equals. Order plays no part.
		/// </summary>
		public bool Equals(IDataSourceDescriptorsCollection other)
		{
			if (Count != other.Count)
			{
				return false;
			}

			foreach (var dataSourceDescriptor in other)
			{
				if (!Contains(dataSourceDescriptor))
				{
					return false;
				}
			}

			return true;
		}
	}
}
