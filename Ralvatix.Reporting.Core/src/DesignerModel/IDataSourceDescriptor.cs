using System;
using System.Xml;

namespace Ralvatix.Reporting.Core.DesignerModel
{
	/// <summary>
	/// A data source of the report template: its name, its data set (table) and fields, written as RDL.
	/// </summary>
	public interface IDataSourceDescriptor : IEquatable<IDataSourceDescriptor>
	{
		string Name { get; }

		string DataTableName { get; }

		IEquatableStringCollection FieldsNames { get; }

		void WriteStructureInfo(XmlWriter writer);

		void WriteDeclaration(XmlWriter writer);
	}
}
