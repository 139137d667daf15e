/*
 * Describes the mnemoscheme data source to the data source wizard: its icon, category path,
 * description, help topic and default flag. AddItem creates a MnemoschemeDataSource2Descriptor and
 * adds it to the parent collection. CreateEditor supplies the sheet used to edit it. IsAssignedTo
 * recognises its descriptors by type. IsSupport decides which presentations may offer this source.
 */
using Ralvatix.SCADA.Core.Resources;

namespace Ralvatix.SCADA.Core.DataSources
{
    public class MnemoschemeDataSource2Wizard :
        Ralvatix.ObjectModel.PresentationManaging.DataSourceDescriptorWizard
    {
        private readonly string m_helpTopic = "reportdsmnemoscheme";

        public MnemoschemeDataSource2Wizard()
        {
            LoadIcon(LR.GetIcon("MnemoschemeDataSource.ico"));
        }

        public override string Category
        {
            get
            {
                // Category is the two localized strings joined by a slash, giving a data sources
                // folder followed by the mnemoscheme entry.
                return string.Format("{0}/{1}", 
                    Strings.DataSources, Strings.MnemoschemeDataSource);
            }
        }

        public override string Description
        {
            get { return Strings.MnemoschemeDataSourceWizardDescription; }
        }

        public override bool IsDefault
        {
            get { return true; }
        }

        public override string HelpTopic
        {
            get { return m_helpTopic; }
        }

        public override object AddItem(string name, 
            object parentObject, params object[] optionalParams)
        {
            // The parent object must be a data source descriptor collection, or the cast throws.
            var parentDSDescriptorCollection = (Ralvatix.Tools.DataSources.IDataSourceDescriptorsCollection)parentObject;
            var descriptor = new MnemoschemeDataSource2Descriptor(name, null, false);
            parentDSDescriptorCollection.Add(descriptor);
            // The descriptor is returned after it is already in the parent collection.
            return descriptor;
        }

        public override Ralvatix.Tools.DataSources.Design.IDataSourceDescriptorSheet CreateEditor()
        {
            return new MnemoschemeDataSourceDescriptorSheet();
        }

        public override bool IsAssignedTo(Ralvatix.Tools.DataSources.DataSourceDescriptor source)
        {
            // Ownership is decided purely by descriptor type.
            return (source is MnemoschemeDataSource2Descriptor);
        }

        public override bool IsSupport(Ralvatix.ObjectModel.PresentationManaging.IPresentation presentation)
        {
            // Not offered for mnemoscheme presentations, or for any presentation whose simple type
            // name is AnaliticalChartPresentation, whatever its namespace.
            return ! ((presentation is Mnemoschemes.MnemoSchemePresentation) ||
                (presentation.GetType().Name == "AnaliticalChartPresentation"));
        }
    }
}
