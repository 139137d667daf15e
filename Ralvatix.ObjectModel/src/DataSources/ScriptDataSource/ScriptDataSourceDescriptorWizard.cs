/*
 * Registers the script data source type with the data source wizard framework, giving its icon,
 * category, description and help topic. It creates new script descriptors inside a parent
 * collection and supplies the sheet used to edit them.
 */
using Ralvatix.ObjectModel.Resources;
using Ralvatix.Tools.DataSources;
using Ralvatix.Tools.DataSources.Design;
using Ralvatix.ObjectModel.PresentationManaging;

namespace Ralvatix.ObjectModel.DataSources.ScriptDataSource
{
    internal sealed class ScriptDataSourceDescriptorWizard : DataSourceDescriptorWizard
    {
        private readonly string m_helpTopic = "datasourcescript";

        public ScriptDataSourceDescriptorWizard()
        {
            LoadIcon(LR.GetIcon("ScriptDataSource.ico"));
        }

        /// <summary>
        /// The two names are joined with a slash, giving a category path whose first level is the
        /// data sources group.
        /// </summary>
        public override string Category => string.Format("{0}/{1}", Strings.DataSources,
            Strings.ScriptDataSourceWizardName);

        public override string Description => Strings.ScriptDataSourceWizardDescription;
        public override bool IsDefault => false;
        public override string HelpTopic => m_helpTopic;

        public override object AddItem(string name, object parentObject, params object[] optionalParams)
        {
            // The parent must be an IDataSourceDescriptorsCollection, otherwise the cast throws an
            // InvalidCastException. The new descriptor is added to the parent and then returned.
            var parentDataSourceDescriptor = (IDataSourceDescriptorsCollection)parentObject;
            var scriptDataSourceDescriptor = new ScriptDataSourceDescriptor(name, false);
            parentDataSourceDescriptor.Add(scriptDataSourceDescriptor);
            return scriptDataSourceDescriptor;
        }

        public override IDataSourceDescriptorSheet CreateEditor()
        {
            return new ScriptDataSourceDescriptorSheet();
        }

        /// <summary>
        /// This is a type test, so null returns false and any subclass of
        /// ScriptDataSourceDescriptor also matches.
        /// </summary>
        public override bool IsAssignedTo(DataSourceDescriptor source)
        {
            return source is ScriptDataSourceDescriptor;
        }
    }
}
