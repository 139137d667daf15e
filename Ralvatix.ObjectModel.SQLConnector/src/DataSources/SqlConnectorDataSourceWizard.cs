/*
 * Registers the SQL connector data source type with the designer. It supplies the icon, category,
 * description and help topic, adds new descriptors to a collection, and builds the property sheet
 * that edits them.
 */
using System;

using Ralvatix.ObjectModel.SQLConnector.Resources;

using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.Tools.DataSources;

namespace Ralvatix.ObjectModel.SQLConnector.DataSources
{
	sealed class SqlConnectorDataSourceWizard : DataSourceDescriptorWizard
	{
		public SqlConnectorDataSourceWizard()
		{
			LoadIcon(LR.GetIcon("SQLDataSource.ico"));
		}

		public override string Category {
			// Two resource strings joined by a slash, giving a two-level category path.
			get { return String.Format("{0}/{1}", Strings.DataSources, Strings.DataSourceSqlConnector); }
		}

		public override string Description {
			get { return Strings.SqlConnectorDataSourceDescription; }
		}

		public override bool IsDefault {
			get { return true; }
		}

		public override string HelpTopic {
			get { return m_helpTopic; }
		}

		readonly string m_helpTopic = "reportdssqlconnector";

		public override object AddItem(string name, object parentObject, params object[] optionalParams)
		{
			// parentObject must be an IDataSourceDescriptorsCollection; any other object makes
			// this cast throw InvalidCastException.
			var dataSources = (IDataSourceDescriptorsCollection)parentObject;
			// The descriptor is created with a null owner and added to the collection before it is
			// returned.
			var item = new SqlConnectorDataSourceDescriptor(name, null);
			dataSources.Add(item);
			return item;
		}

		public override Tools.DataSources.Design.IDataSourceDescriptorSheet CreateEditor() { return new SqlConnectorDataSourceDescriptorSheet(); }

		public override bool IsAssignedTo(DataSourceDescriptor source) { return source is SqlConnectorDataSourceDescriptor; }
	}
}
