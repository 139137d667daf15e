using System;
using System.Collections.Generic;
using System.Xml;

namespace Ralvatix.Reporting.Core.DesignerModel
{
	/// <summary>
	/// The data sources of the report template, read from and written to RDL.
	/// </summary>
	public interface IDataSourceDescriptorsCollection : ICollection<IDataSourceDescriptor>, IEquatable<IDataSourceDescriptorsCollection>
	{
		void AddDescriptor(IDataSourceDescriptor descriptor);

		string GetRdlPresentation();

		void WriteRdl(XmlWriter writer);

		void RestoreFromRdlPresentation(XmlNodeList dataSourcesNodes, XmlNodeList dataSetsNodes);
	}
}
