/*
 * Configuration section holding the tagged objects tab page's columns, named
 * "TaggedObjectsTabPageSection". It can be defined from machine level down to local-user
 * configuration.
 */
using System.Configuration;

namespace Ralvatix.ObjectModel.Trees.Design.Settings
{
	internal sealed class TaggedObjectsTabPageConfigurationSection : CollectionsTabPageConfigurationSection
	{
		public TaggedObjectsTabPageConfigurationSection()
		{
			SectionInformation.AllowExeDefinition = ConfigurationAllowExeDefinition.MachineToLocalUser;
		}

		public override string SectionName
		{
			get { return "TaggedObjectsTabPageSection"; }
		}
	}
}
