using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Diagnostics;
using System.Xml;

using System.Globalization;
using System.ComponentModel;

using Ralvatix.Tools.DataSources;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Parameters;
using Ralvatix.Reporting.Core.Serialization;
using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.UndoServices;

namespace Ralvatix.Reporting.Core.Model
{
	/// <summary>
	/// Helper for common report parameters low-level operations.
	/// </summary>
	public static class ReportParametersHelper
	{
		#region Constants

		/// <summary>
		/// Constant with name of hidden parameter "CreationTime".
		/// </summary>
		public const string CreationTimeParameter = "CreationTime";

		/// <summary>
		/// Constant with name of hidden parameter "FullName".
		/// </summary>
		public const string FullNameParameter = "FullName";

		/// <summary>
		/// The data types a report parameter can have, as DataTypeAsTypeToString names them.
		/// </summary>
		public static readonly Type[] DataTypes = { typeof(string), typeof(bool), typeof(DateTime), typeof(int), typeof(float) };

		#endregion
		
		#region Operations
		
		/// <summary>
		/// Convert DataType to string. Method must be called before serialization report parameters. Deserialization is wice versa.
		/// </summary>
		/// <param name="dataType">Report parameter's type.</param>
		/// <returns>Parameter type string.</returns>
		public static string DataTypeAsTypeToString( Type dataType )
		{
			// Any type not listed, including null, is written as "String". DataTypeAsStringToType
			// maps these same names back.
			if ( dataType == typeof(bool) )
				return "Boolean";

			if ( dataType == typeof(DateTime) )
				return "DateTime";

			if ( dataType == typeof(int) )
				return "Integer";

			if ( dataType == typeof(float) )
				return "Float";

 			return "String";
		}

		/// <summary>
		/// Convert string DataType to System.Type DataType.
		/// </summary>
		/// <param name="dataType">Report parameter's type.</param>
		/// <returns></returns>
		/// <exception cref="ReportingException">Invalid type specified.</exception>
		public static Type DataTypeAsStringToType( string dataType )
		{
			switch ( dataType )
			{
				case "Boolean":
					return typeof(bool);
				case "DateTime":
					return typeof(DateTime);
				case "Integer":
					return typeof(int);
				case "Float":
					return typeof(float);
				case "String":
					return typeof(string);
			}
			// Names are matched case-sensitively; anything else, including null, throws.
			throw new ReportingException(Resources.Strings.InvalidReportParameterType);
		}
		
		/// <summary>
		/// Returns locale dependent string for specified DataType.
		/// </summary>
		/// <param name="dataType">Report parameter's type.</param>
		/// <returns></returns>
		public static string DataTypeAsTypeToLocalString( Type dataType )
		{
			if ( dataType == typeof(bool) )
				return Resources.Strings.BooleanParameter;

			if ( dataType == typeof(DateTime) )
				return Resources.Strings.DateTimeParameter;

			if ( dataType == typeof(int) )
				return Resources.Strings.IntegerParameter;

			if ( dataType == typeof(float) )
				return Resources.Strings.FloatParameter;

			if ( dataType == typeof(string) )
				return Resources.Strings.StringParameter;

			// Unlike DataTypeAsTypeToString, an unsupported type throws here instead of falling
			// back to string.
			throw new ReportingException(Resources.Strings.InvalidReportParameterType);
		}

		/// <summary>
		/// Convert value to specific type.
		/// </summary>
		/// <param name="value">Value. If value is <c>null</c> or value type is same type then returns <c>value</c>.</param>
		/// <param name="type">Specific type.</param>
		/// <returns>Converted value. If value is <c>null</c>, then returns <c>null</c>.</returns>
		public static object ConvertToType( object value, Type type )
		{
			return ConvertToType(value, type, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Convert value to specific type.
		/// </summary>
		/// <param name="value">Value. If value is <c>null</c> or value type is same type then returns <c>value</c>.</param>
		/// <param name="type">Specific type.</param>
		/// <param name="culture">Culture.</param>
		/// <returns>Converted value. If value is <c>null</c>, then returns <c>null</c>.</returns>
		public static object ConvertToType( object value, Type type, CultureInfo culture )
		{
			// A value that already has the target type is returned as is, without conversion.
			if ( value == null || value.GetType() == type )
				return value;

			string stringValue = value as string;
			// An empty string stands for no value: it becomes null instead of reaching the
			// converter.
			if ( stringValue != null && stringValue.Length == 0 )
				return null; 

			try
			{
				TypeConverter converter = TypeDescriptor.GetConverter(type);

				if ( converter != null && converter.CanConvertFrom(value.GetType()) )
					return converter.ConvertFrom(null, culture, value);
			}
			catch ( Exception ex )
			{
				ReportingLog.Trace.TraceData(TraceEventType.Verbose, 0, ex);
			}

			// Both a failed conversion and a source type the converter cannot take give null, so a
			// caller cannot tell either case from a null input.
			return null;
		}

		/// <summary>
		/// Convert string to value of specific type.
		/// </summary>
		/// <param name="value">String representation of value. If value is <c>null</c> or value type is same type then returns <c>value</c>.</param>
		/// <param name="type">Specific type.</param>
		/// <returns>Converted value. If value is <c>null</c>, then returns <c>null</c>.</returns>
		public static object ConvertToValue( string value, Type type )
		{
			return ConvertToValue(value, type, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Convert string to value of specific type.
		/// </summary>
		/// <param name="value">String representation of value. If value is <c>null</c> or value type is same type then returns <c>value</c>.</param>
		/// <param name="type">Specific type.</param>
		/// <param name="culture">Culture.</param>
		/// <returns>Converted value. If value is <c>null</c>, then returns <c>null</c>.</returns>
		public static object ConvertToValue( string value, Type type, CultureInfo culture )
		{
			// Both null and an empty string give null.
			if ( string.IsNullOrEmpty(value) )
				return null; 

			try
			{
				TypeConverter converter = TypeDescriptor.GetConverter(type);

				if ( converter != null && converter.CanConvertFrom(typeof(string)) )
					return converter.ConvertFromString(null, culture, value);
			}
			catch ( Exception ex )
			{
				ReportingLog.Trace.TraceData(TraceEventType.Verbose, 0, ex);
			}

			return null;
		}

		/// <summary>
		/// Converts value to string representation.
		/// </summary>
		/// <param name="value">Value.</param>
		/// <param name="type">Value type.</param>
		/// <returns>String representation.</returns>
		public static string ConvertToString( object value, Type type )
		{
			return ConvertToString(value, type, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Converts value to string representation.
		/// </summary>
		/// <param name="value">Value.</param>
		/// <param name="type">Value type.</param>
		/// <param name="culture">Culture.</param>
		/// <returns>String representation.</returns>
		public static string ConvertToString( object value, Type type, CultureInfo culture )
		{
			if ( value == null )
				return string.Empty;

			// DateTime skips the type converter and formats with the culture's general pattern, so
			// the text depends on the culture passed.
			if ( value is DateTime )
				return ((DateTime)value).ToString(culture);

			try
			{
				TypeConverter converter = TypeDescriptor.GetConverter(type);

				if ( converter != null && converter.CanConvertTo(typeof(string)) )
					return converter.ConvertToString(null, culture, value);
			}
			catch ( Exception ex )
			{
				ReportingLog.Trace.TraceData(TraceEventType.Verbose, 0, ex);
			}

			// A failed conversion gives an empty string, the same as a null value.
			return string.Empty;
		}

		/// <summary>
		/// Converts value in local time zone.
		/// </summary>
		/// <param name="value">The value.</param>
		/// <returns>Converted value.</returns>
		public static object ConvertValueToUI( object value )
		{
			if ( value is DateTime )
				return TimeZone.CurrentTimeZone.ToLocalTime((DateTime)value);

			return value;
		}

		/// <summary>
		/// Converts value from local time zone.
		/// </summary>
		/// <param name="value">The value.</param>
		/// <returns>Converted value.</returns>
		public static object ConvertValueFromUI( object value )
		{
			if ( value is DateTime )
				return TimeZone.CurrentTimeZone.ToUniversalTime((DateTime)value);

			return value;
		}
		
		/// <summary>
		/// Writes structures and datasources definitions to XmlWriter.
		/// </summary>
		/// <param name="collection">The parameter collection.</param>
		/// <param name="writer">XmlWriter object.</param>
		public static void WriteRdl( this IDataSourceDescriptorsCollection collection, XmlWriter writer )
		{
			// An empty collection writes nothing, not even empty DataSets and DataSources
			// elements.
			if ( collection.Count > 0 )
			{
				writer.WriteStartElement("DataSets");

				// The collection is walked twice, because every DataSet must come before every
				// DataSource in the output.
				foreach ( DataSourceDescriptor descriptor in collection )
					descriptor.WriteStructureInfo(writer);

				writer.WriteFullEndElement();

				writer.WriteStartElement("DataSources");

				foreach ( DataSourceDescriptor descriptor in collection )
					descriptor.WriteDeclaration(writer);

				writer.WriteFullEndElement();

				writer.Flush();
			}
		}

		/// <summary>
		/// Writes structure of datasources definition to XmlWriter.
		/// </summary>
		/// <param name="descriptor">The data source descriptor.</param>
		/// <param name="writer">XmlWriter object.</param>
		public static void WriteStructureInfo( this DataSourceDescriptor descriptor, XmlWriter writer )
		{
			writer.WriteStartElement("DataSet");
			writer.WriteAttributeString("Name", descriptor.TableName);
			descriptor.WriteQueryInfo(writer);
			descriptor.WriteFields(writer);
			writer.WriteFullEndElement();
		}

		/// <summary>
		/// Writes datasources definition to XmlWriter.
		/// </summary>
		/// <param name="descriptor">The data source descriptor.</param>
		/// <param name="writer">XmlWriter object.</param>
		public static void WriteDeclaration( this DataSourceDescriptor descriptor, XmlWriter writer )
		{
			writer.WriteStartElement("DataSource");
			writer.WriteAttributeString("Name", descriptor.TableName);
			writer.WriteStartElement("ConnectionProperties");
			// Only a placeholder provider and connect string are written; the element just
			// declares the data source name.
			writer.WriteElementString("DataProvider", "DummyText");
			writer.WriteElementString("ConnectString", "DummyText");
			writer.WriteFullEndElement(); // ConnectionProperties
			writer.WriteEndElement(); // DataSource
		}

		private static void WriteFields( this DataSourceDescriptor descriptor, XmlWriter writer )
		{
			writer.WriteStartElement("Fields");
			foreach ( string name in descriptor.GetFieldsNames() )
			{
				writer.WriteStartElement("Field");
				writer.WriteAttributeString("Name", name);
				writer.WriteElementString("DataField", name);
				writer.WriteFullEndElement();
			}
			writer.WriteFullEndElement(); 
		}
		private static void WriteQueryInfo( this DataSourceDescriptor descriptor, XmlWriter writer )
		{
			writer.WriteStartElement("Query");
			writer.WriteElementString("CommandText", descriptor.TableName);
			// The query text and the data source it names are both the table name, so each DataSet
			// refers to the DataSource written under the same name.
			writer.WriteElementString("DataSourceName", descriptor.TableName);
			writer.WriteFullEndElement(); // Query
		}

		/// <summary>
		/// Gets a collection containing the names of the datasources fields.
		/// </summary>
		/// <param name="descriptor">The data source descriptor.</param>
		public static IList<string> GetFieldsNames( this DataSourceDescriptor descriptor )
		{
			List<string> result = new List<string>();
            
			DataColumnCollection columns = null;
			try
			{
				// A failing schema query is logged and gives an empty field list instead of
				// stopping the write.
				columns = descriptor.QuerySchema(true).Columns;
			}
			catch ( Exception ex )
			{
				Log.System.TraceData(TraceEventType.Error, 0, ex);
			}

			if ( columns != null )
				foreach ( DataColumn column in columns )
					result.Add(column.ColumnName);

			return result;
		}
		
		/// <summary>
		/// Writes parameters report object model definition to XmlWriter.
		/// </summary>
		/// <param name="parameterDescriptors">Parameters collection.</param>
		/// <param name="writer">XmlWriter object.</param>
		public static void WriteRdl( this IParameterDescriptorsCollection parameterDescriptors, XmlWriter writer )
		{
			if ( parameterDescriptors.Count == 0 )
				return;

			writer.WriteStartElement("ReportParameters");

			foreach ( IParameterDescriptor parameterDescriptor in parameterDescriptors )
				parameterDescriptor.WriteDeclaration(writer);

			writer.WriteFullEndElement();
			writer.Flush();
		}

		/// <summary>
		/// Writes parameter definition to XmlWriter.
		/// </summary>
		/// <param name="parameter">Parameter.</param>
		/// <param name="writer">XmlWriter object.</param>
		public static void WriteDeclaration( this IParameterDescriptor parameter, XmlWriter writer )
		{
			writer.WriteStartElement("ReportParameter");
			writer.WriteAttributeString("Name", parameter.Name);
			writer.WriteElementString("DataType", DataTypeAsTypeToString(parameter.DataType));
			// bool.ToString gives "True" or "False"; lower-casing yields the "true" or "false" the
			// XML expects.
			writer.WriteElementString("AllowBlank", parameter.AllowBlankValue.ToString().ToLower());
			writer.WriteElementString("Nullable", parameter.AllowNullValue.ToString().ToLower());
			writer.WriteElementString("Prompt", parameter.Prompt);
			// Hidden is written only when set, so a missing element means not hidden.
			if ( parameter.Hidden )
				writer.WriteElementString("Hidden", "true");
			writer.WriteEndElement();
		}

		/// <summary>
		/// Gets reference to the new created r DataSourceDescriptorsCollection object.
		/// </summary>
		/// <param name="dataSources">Data sources collection.</param>
		/// <returns>DataSourceDescriptorsCollection object.</returns>
		public static DesignerModel.IDataSourceDescriptorsCollection GetReportDataSourceDescriptorsCollection( this IEnumerable<DataSourceDescriptor> dataSources )
		{
			DesignerModel.DataSourcesDescriptorsCollection result = new DesignerModel.DataSourcesDescriptorsCollection();

			//Fill collection
			foreach ( DataSourceDescriptor descriptor in dataSources )
				try
				{
					result.AddDescriptor(new DesignerModel.DataSourceDescriptor(descriptor.Name, descriptor.TableName, descriptor.GetFieldsNames()));
				}
				catch (ReportingException)
				{
				}

			return result;
		}

		/// <summary>
		/// Converts standard parameter descriptors to report parameter descriptors.
		/// </summary>
		/// <param name="parameters">Parameter descriptors enumerable.</param>
		/// <returns>Object of type <see cref="DesignerModel.IParameterDescriptorsCollection"/> containing report parameters, based on the standart parameters.</returns>
		public static DesignerModel.IParameterDescriptorsCollection GetReportParametersDescriptorsCollection( this IEnumerable<IParameterDescriptor> parameters )
		{
			DesignerModel.ParameterDescriptorsCollection descriptorsCollection = new DesignerModel.ParameterDescriptorsCollection();

			//Fill collection
			foreach ( IParameterDescriptor parameter in parameters )
				try
				{
					descriptorsCollection.AddDescriptor(new DesignerModel.ParameterDescriptor(parameter.Name, parameter.Prompt, parameter.Hidden, parameter.DataType));
				}
				catch (ReportingException)
				{
				}

			return descriptorsCollection;
		}
		#endregion
	}
}
