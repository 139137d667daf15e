/*
 * Registers the data group data source type with the designer. It supplies the icon, category,
 * description and help topic, adds new descriptors to a collection, and builds their property
 * sheet.
 */
using System;
using Ralvatix.ObjectModel.SQLConnector.Resources;
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.Tools.DataSources;

namespace Ralvatix.ObjectModel.SQLConnector.DataSources
{
	sealed class SqlDataGroupDataSourceWizard : DataSourceDescriptorWizard
	{
		public SqlDataGroupDataSourceWizard()
		{
			LoadIcon(LR.GetIcon("SQLDataGroupDataSource.ico"));
		}

		public override string Category {
			get { return String.Format("{0}/{1}", Strings.DataSources, Strings.DataSourceDataGroup); }
		}

		public override string Description {
			get { return Strings.SqlDataGroupDataSourceDescription; }
		}

		public override bool IsDefault {
			// Not the default type; the SQL connector wizard returns true here instead.
			get { return false; }
		}

		public override string HelpTopic {
			get { return m_helpTopic; }
		}

		readonly string m_helpTopic = "sqldatagroupdatasource";

		public override object AddItem(string name, object parentObject, params object[] optionalParams)
		{
			// parentObject must be an IDataSourceDescriptorsCollection, or this cast throws.
			var dataSources = (IDataSourceDescriptorsCollection)parentObject;
			// The new descriptor starts with a null owner; GetDataGroupTable later uses the owner
			// as the context for the locator search.
			var item = new SqlDataGroupDataSourceDescriptor(name, null);
			dataSources.Add(item);
			return item;
		}

		public override Tools.DataSources.Design.IDataSourceDescriptorSheet CreateEditor() { return new SqlDataGroupDataSourceDescriptorSheet(); }

		public override bool IsAssignedTo(DataSourceDescriptor source) { return source is SqlDataGroupDataSourceDescriptor; }
	}
}
