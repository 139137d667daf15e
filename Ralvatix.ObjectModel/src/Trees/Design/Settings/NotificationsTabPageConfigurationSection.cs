/*
 * Configuration section holding the notifications tab page's columns, named
 * "NotificationsTabPageSection". Its constructor lets the section be defined from machine level
 * down to per-user local configuration.
 */
using System.Configuration;

namespace Ralvatix.ObjectModel.Trees.Design.Settings
{
    internal sealed class NotificationsTabPageConfigurationSection : CollectionsTabPageConfigurationSection
    {
        public NotificationsTabPageConfigurationSection()
        {
            SectionInformation.AllowExeDefinition = ConfigurationAllowExeDefinition.MachineToLocalUser;
        }

        public override string SectionName
        {
            get { return "NotificationsTabPageSection"; }
        }
    }
}
