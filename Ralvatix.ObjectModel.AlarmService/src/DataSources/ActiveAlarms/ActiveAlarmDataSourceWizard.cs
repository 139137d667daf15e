/*
 * Registers active alarm data sources in the designer by supplying an icon, category, description
 * and help topic. AddItem creates a named descriptor and adds it to the parent collection.
 * CreateEditor returns the sheet that edits such descriptors, and IsAssignedTo matches descriptors
 * by type.
 */
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.Tools.DataSources;
using Ralvatix.Tools.DataSources.Design;
using Ralvatix.ObjectModel.AlarmService.Resources;

namespace Ralvatix.ObjectModel.AlarmService.DataSources.ActiveAlarms
{
	internal sealed class ActiveAlarmDataSourceWizard : DataSourceDescriptorWizard
	{
		private readonly string m_helpTopic = "activealarmdatasource";

		public ActiveAlarmDataSourceWizard()
		{
			LoadIcon(LR.GetIcon("ActiveAlarmDataSource.ico"));
		}

		public override string Category
		{
			// The category is a slash-separated path with the collection name first and the
			// connector name second.
			get { return string.Format("{0}/{1}", Strings.DataSourcesCollection, Strings.DataSourceActiveAlarmConnector); }
		}

		public override string Description
		{
			get { return Strings.ActiveAlarmConnectorDataSourceDescription; }
		}

		public override bool IsDefault
		{
			get { return false; }
		}

		public override string HelpTopic
		{
			get { return m_helpTopic; }
		}

		public override object AddItem(string name, object parentObject, params object[] optionalParams)
		{
		    // The parent must be an IDataSourceDescriptorsCollection; any other object makes this
		    // cast throw InvalidCastException.
		    var dataSourceDescriptorsCollection = (IDataSourceDescriptorsCollection)parentObject;
		    var dataSource = new ActiveAlarmDataSourceDescriptor(name, null);
		    dataSourceDescriptorsCollection.Add(dataSource);
		    // The caller gets the same instance that was just added to the collection.
		    return dataSource;
		}

		public override IDataSourceDescriptorSheet CreateEditor()
		{
			return new ActiveAlarmDataSourceDescriptorSheet();
		}

		public override bool IsAssignedTo(DataSourceDescriptor source)
		{
			// Because of the "is" test, subclasses of ActiveAlarmDataSourceDescriptor also count
			// as assigned.
			return source is ActiveAlarmDataSourceDescriptor;
		}
	}
}
