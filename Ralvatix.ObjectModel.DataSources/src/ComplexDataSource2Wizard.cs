using System;
using Ralvatix.ObjectModel.DataSources.Resources;
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.Tools.DataSources;
using Ralvatix.Tools.DataSources.Design;

namespace Ralvatix.ObjectModel.DataSources
{
	/// <summary>
	/// Wizard entry that appears under Data Sources / Aggregate Table and edits
	/// ComplexDataSource2Descriptor instances.
	/// </summary>
	internal sealed class ComplexDataSource2Wizard : DataSourceDescriptorWizard
    {
        /// <summary>
        /// Help topic key returned by HelpTopic; it has to match an existing help entry.
        /// </summary>
        readonly string m_helpTopic = "reportdsaggregatetable";

        public ComplexDataSource2Wizard()
        {
            LoadIcon( LR.GetIcon( "ComplexTableDataSource.ico" ) );
        }

        /// <summary>
        /// Gets the category.
        /// </summary>
        public override string Category
        {
            get
            {
                return string.Format( "{0}/{1}", Strings.DataSources, Strings.ComplexDataSourceWizardName );
            }
        }

        /// <summary>
        /// Gets the description.
        /// </summary>
        public override string Description
        {
            get
            {
                return Strings.ComplexDataSourceWizardDescription;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is default.
        /// </summary>
        public override bool IsDefault
        {
            get
            {
                return true;
            }
        }

        public override string HelpTopic
        {
            get
            {
                return m_helpTopic;
            }
        }

        public override object AddItem(string name, object parentObject, params object[] optionalParams)
        {
            IDataSourceDescriptorsCollection collection = (IDataSourceDescriptorsCollection) parentObject;
            var descriptor = new ComplexDataSource2Descriptor(name, null, false);
            collection.Add(descriptor);
            return descriptor;
        }

        /// <summary>
        /// Creates the editor.
        /// </summary>
        public override IDataSourceDescriptorSheet CreateEditor()
        {
            return new ComplexDataSourceDescriptorSheet();
        }
        
        /// <summary>
        /// Determines whether [is assigned to] [the specified source].
        /// </summary>
        /// <param name="source">The source.</param>
        /// <returns>
        /// 	<c>true</c> if [is assigned to] [the specified source]; otherwise, <c>false</c>.
        /// </returns>
        public override Boolean IsAssignedTo(DataSourceDescriptor source)
        {
            // Only descriptors of this exact descriptor type are opened with this wizard's editor.
            return ( source is ComplexDataSource2Descriptor );
        }
    }
}
