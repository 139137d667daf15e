/*
 * Configuration section holding the tags tab page's columns, named "TagsTabPageSection". It can be
 * defined from machine level down to local-user configuration.
 */
using System.Configuration;

namespace Ralvatix.ObjectModel.Trees.Design.Settings
{
	internal sealed class TagsTabPageConfigurationSection : CollectionsTabPageConfigurationSection
	{
		public TagsTabPageConfigurationSection()
		{
			SectionInformation.AllowExeDefinition = ConfigurationAllowExeDefinition.MachineToLocalUser;
		}

		public override string SectionName
		{
			get { return "TagsTabPageSection"; }
		}
	}
}
