/*
 * Wizard entry for creating tag-group data sources. It supplies the category, description, icon
 * and help topic shown for the wizard, and it reports itself as the default. It also creates new
 * descriptors and their property sheets, and tells which descriptors belong to it.
 */
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.Tools.DataSources;
using Ralvatix.Tools.DataSources.Design;
using Ralvatix.Tools.Parameters;

namespace Ralvatix.ObjectModel.DataSources
{
	internal class TagGroupDataSource2Wizard : DataSourceDescriptorWizard
	{
		public TagGroupDataSource2Wizard()
		{
			LoadIcon(LR.GetIcon("TagGroupDataSource.ico"));
		}

		private readonly string m_helpTopic = "reportdsgrouptags";

		#region DataSourceWizard Members

		public override string Category
		{
			get
			{
				// The two resource strings are joined with a slash to form a category path.
				return string.Format("{0}/{1}", Strings.DataSources, Strings.TagGroupDataSource);
			}
		}

		public override string Description
		{
			get
			{
				return Strings.TagGroupDataSourceWizardDescription;
			}
		}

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
			// parentObject must be an IDataSourceDescriptorsCollection, or the cast throws. The
			// new descriptor starts with no owner and is added to the collection before it is
			// returned.
			IDataSourceDescriptorsCollection dataSourceDescriptorsCollection = (IDataSourceDescriptorsCollection)parentObject;

			TagGroupDataSource2Descriptor dataSource = new TagGroupDataSource2Descriptor(name, null);
			dataSourceDescriptorsCollection.Add(dataSource);

			return dataSource;
		}

		public override IDataSourceDescriptorSheet CreateEditor()
		{
			return new TagGroupDataSourceDescriptorSheet();
		}

		public override bool IsAssignedTo(DataSourceDescriptor source)
		{
			// Only TagGroupDataSource2Descriptor instances are claimed by this wizard.
			return source is TagGroupDataSource2Descriptor;
		}

		#endregion
	}
}
