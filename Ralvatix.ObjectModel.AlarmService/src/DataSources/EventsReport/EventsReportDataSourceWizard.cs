/*
 * Registers the events-report data source with the designer: it supplies the category path,
 * description, help topic and icon, creates a new descriptor with no owner and adds it to the
 * parent collection, opens the matching editor sheet, and recognises descriptors of that type.
 */
using System;
using Ralvatix.ObjectModel.AlarmService.Resources;
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.Tools.DataSources;
using Ralvatix.Tools.DataSources.Design;

namespace Ralvatix.ObjectModel.AlarmService.DataSources.EventsReport
{
    public class EventsReportDataSourceWizard : DataSourceDescriptorWizard
    {
        private readonly string m_helpTopic = "eventreportdatasource";

        public EventsReportDataSourceWizard()
        {
            LoadIcon(LR.GetIcon("RollingDataSource.ico"));
        }

        public override string Category
        {
            get
            {
                // Joins the two localized names with a slash to form a collection/connector
                // category path.
                return String.Format("{0}/{1}", Strings.DataSourcesCollection, Strings.DataSourceEventsReportConnector);
            }
        }

        public override string Description
        {
            get { return Strings.EventsReportConnectorDataSourceDescription; }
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
            // The parent must be an IDataSourceDescriptorsCollection; any other object fails the
            // cast.
            var dataSourceDescriptorsCollection = (IDataSourceDescriptorsCollection)parentObject;
            // Owner is null here, so no filter synchronisation happens until an owner is assigned.
            var dataSource = new EventsReportDataSourceDescriptor(name, null);
            dataSourceDescriptorsCollection.Add(dataSource);
            return dataSource;
        }

        public override IDataSourceDescriptorSheet CreateEditor()
        {
            return new EventsReportDataSourceDescriptorSheet();
        }

        public override bool IsAssignedTo(DataSourceDescriptor source)
        {
            return source is EventsReportDataSourceDescriptor;
        }
    }
}
