/*
 * Wizard entry for the alarm-log data source: it supplies the icon, category path, description and
 * help topic, creates a new descriptor and adds it to the parent collection, returns the matching
 * property sheet as editor, and claims descriptors by type. It is not the default choice.
 */
using Ralvatix.ObjectModel.AlarmService.Resources;
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.Tools.DataSources;
using Ralvatix.Tools.DataSources.Design;

namespace Ralvatix.ObjectModel.AlarmService.DataSources.AlarmsLog
{
    internal sealed class AlarmsLogDataSourceWizard : DataSourceDescriptorWizard
    {
        private readonly string m_helpTopic = "alarmsLogDataSource";

        public AlarmsLogDataSourceWizard()
        {
            LoadIcon(LR.GetIcon("AlarmLogDataSource.ico"));
        }

        public override string Category
        {
            // Joins two resource strings with "/", so resources "X" and "Y" give the path "X/Y".
            get { return Strings.DataSourcesCollection + "/" + Strings.DataSourceAlarmsLog; }
        }

        public override string Description
        {
            get { return Strings.AlarmsLogDataSourceDescription; }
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
            // parentObject must implement IDataSourceDescriptorsCollection, or the cast throws
            // InvalidCastException.
            var dataSourceDescriptorsCollection = (IDataSourceDescriptorsCollection)parentObject;
            // The descriptor is created with no owner and not read-only; an empty name is rejected
            // by its constructor's check.
            var dataSource = new AlarmsLogDataSourceDescriptor(name, null);
            dataSourceDescriptorsCollection.Add(dataSource);
            return dataSource;
        }

        public override IDataSourceDescriptorSheet CreateEditor()
        {
            return new AlarmsLogDataSourceDescriptorSheet();
        }

        /// <summary>
        /// Uses "is", so a subclass of AlarmsLogDataSourceDescriptor also counts as assigned here.
        /// </summary>
        public override bool IsAssignedTo(DataSourceDescriptor source)
        {
            return source is AlarmsLogDataSourceDescriptor;
        }
    }
}
