/*
 * Configuration section holding the scripts tab page's columns, named "ScriptsTabPageSection". It
 * can be defined from machine level down to local-user configuration.
 */
using System.Configuration;

namespace Ralvatix.ObjectModel.Trees.Design.Settings
{
	internal sealed class ScriptsTabPageConfigurationSection : CollectionsTabPageConfigurationSection
	{
		public ScriptsTabPageConfigurationSection()
		{
			SectionInformation.AllowExeDefinition = ConfigurationAllowExeDefinition.MachineToLocalUser;
		}

		public override string SectionName
		{
			get { return "ScriptsTabPageSection"; }
		}
	}
}
