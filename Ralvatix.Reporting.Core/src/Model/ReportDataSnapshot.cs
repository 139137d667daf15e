/*
 * Holds the data tables of a report run together with the parameter values used, stamped with a
 * creation time. Save writes one XML element with the time, each parameter's value serialized by
 * XmlSerializer under its assembly-qualified type, and the tables as a DataSet with schema. Load
 * reads that form back but takes the time from its argument. Plain enumeration yields the tables;
 * the parameters come through the explicit IEnumerable<ParameterValue> or QueryParameters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using Ralvatix.Tools.Parameters;

namespace Ralvatix.Reporting.Core.Model
{
	/// <summary>
	/// Снимок данных отчета: таблицы источников данных и значения параметров, с которыми они получены.
	/// Enumerated as DataTables; cast to IEnumerable&lt;ParameterValue&gt; for the parameters.
	/// </summary>
	[Serializable]
	public class ReportDataSnapshot : IEnumerable<DataTable>, IEnumerable<ParameterValue>
	{
		private readonly List<DataTable> m_tables;
		private readonly ParameterValue[] m_parameters;

		public ReportDataSnapshot(IEnumerable<DataTable> tables, ParameterValue[] parameters)
			: this(tables, parameters, DateTime.UtcNow)
		{
		}

		private ReportDataSnapshot(IEnumerable<DataTable> tables, ParameterValue[] parameters, DateTime dateTime)
		{
			// Copies the sequence into a new list, so later changes to the caller's collection
			// don't reach the snapshot; the DataTable objects themselves are shared.
			m_tables = new List<DataTable>(tables);
			// A null array becomes an empty one, so Save and enumeration never meet null.
			m_parameters = parameters ?? new ParameterValue[0];
			DateTime = dateTime;
		}

		/// <summary>
		/// Время создания снимка (UTC).
		/// </summary>
		public DateTime DateTime { get; private set; }

		public DataTable[] QueryDataSources()
		{
			return m_tables.ToArray();
		}

		public ParameterValue[] QueryParameters()
		{
			// Clone is a shallow copy: callers get their own array but the same ParameterValue
			// objects.
			return (ParameterValue[])m_parameters.Clone();
		}

		public void UtcDateTimeToLocalDateTime(TimeZone timeZone)
		{
			ReportingUtilities.UtcDateTimeToLocalDateTime(this, timeZone);
		}

		/// <summary>
		/// Writes the parameters (value as XML of its type) and the tables (with their schema).
		/// </summary>
		public void Save(XmlWriter writer)
		{
			writer.WriteStartElement("ReportDataSnapshot");
			writer.WriteAttributeString("DateTime", XmlConvert.ToString(DateTime, XmlDateTimeSerializationMode.Utc));
			writer.WriteStartElement("Parameters");
			foreach (ParameterValue parameter in m_parameters)
			{
				writer.WriteStartElement("Parameter");
				writer.WriteAttributeString("Id", parameter.Id.ToString());
				writer.WriteAttributeString("Name", parameter.Name);
				// A null value writes neither a Type attribute nor text; Load sees the empty Type
				// and restores null.
				if (parameter.Value != null)
				{
					writer.WriteAttributeString("Type", parameter.Value.GetType().AssemblyQualifiedName);
					StringWriter text = new StringWriter();
					new XmlSerializer(parameter.Value.GetType()).Serialize(text, parameter.Value);
					// The serialized XML is written as escaped text content, which Load reads back
					// through InnerText.
					writer.WriteString(text.ToString());
				}
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
			DataSet dataSet = new DataSet("Tables");
			foreach (DataTable table in m_tables)
			{
				// A DataTable can belong to only one DataSet, so copies are added and the
				// snapshot's tables stay free.
				dataSet.Tables.Add(table.Copy());
			}
			StringWriter data = new StringWriter();
			// WriteSchema keeps column types, so ReadXml with ReadSchema rebuilds typed tables.
			dataSet.WriteXml(data, XmlWriteMode.WriteSchema);
			writer.WriteElementString("Tables", data.ToString());
			writer.WriteEndElement();
		}

		/// <summary>
		/// The DateTime attribute written by Save is not read here; the dateTime argument becomes
		/// the snapshot time.
		/// </summary>
		public static ReportDataSnapshot Load(XmlReader reader, DateTime dateTime)
		{
			XmlDocument document = new XmlDocument();
			document.Load(reader);
			List<ParameterValue> parameters = new List<ParameterValue>();
			foreach (XmlElement element in document.DocumentElement["Parameters"].ChildNodes)
			{
				object value = null;
				string typeName = element.GetAttribute("Type");
				if (typeName.Length != 0)
				{
					// Passing true makes an unresolvable type name throw instead of returning
					// null.
					value = new XmlSerializer(Type.GetType(typeName, true)).Deserialize(new StringReader(element.InnerText));
				}
				parameters.Add(new ParameterValue(new Guid(element.GetAttribute("Id")), element.GetAttribute("Name"), value));
			}
			DataSet dataSet = new DataSet();
			dataSet.ReadXml(new StringReader(document.DocumentElement["Tables"].InnerText), XmlReadMode.ReadSchema);
			List<DataTable> tables = new List<DataTable>();
			foreach (DataTable table in dataSet.Tables)
			{
				tables.Add(table);
			}
			// Detaches the loaded tables from the temporary DataSet so they can be added to
			// another one later.
			foreach (DataTable table in tables)
			{
				dataSet.Tables.Remove(table);
			}
			return new ReportDataSnapshot(tables, parameters.ToArray(), dateTime);
		}

		public IEnumerator<DataTable> GetEnumerator()
		{
			return m_tables.GetEnumerator();
		}

		/// <summary>
		/// Explicit implementation, so a foreach over the snapshot itself yields tables.
		/// </summary>
		IEnumerator<ParameterValue> IEnumerable<ParameterValue>.GetEnumerator()
		{
			return ((IEnumerable<ParameterValue>)m_parameters).GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
