/*
 * Configuration section holding the presentations tab page's columns, named
 * "PresentationsTabPageSection". It can be defined from machine level down to local-user
 * configuration.
 */
using System.Configuration;

namespace Ralvatix.ObjectModel.Trees.Design.Settings
{
	internal sealed class PresentationsTabPageConfigurationSection : CollectionsTabPageConfigurationSection
	{
		public PresentationsTabPageConfigurationSection()
		{
			SectionInformation.AllowExeDefinition = ConfigurationAllowExeDefinition.MachineToLocalUser;
		}

		public override string SectionName
		{
			get { return "PresentationsTabPageSection"; }
		}
	}
}
