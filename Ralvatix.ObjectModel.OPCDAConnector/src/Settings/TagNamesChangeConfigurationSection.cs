/*
 * Defines the "tagNamesChange" configuration section, which holds a "servers" element collection
 * and may be defined from machine level down to per-user config. CreateConfigFileName builds each
 * connector's own config file path from its project file name.
 */
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.Tools;
using Ralvatix.Tools.HostFramework;
using System.Configuration;

namespace Ralvatix.ObjectModel.OPCDAConnector.Settings
{
    public sealed class TagNamesChangeConfigurationSection : ConfigurationSectionWithCachedProperties
    {
        public const string SectionName = "tagNamesChange";

        public TagNamesChangeConfigurationSection()
        {
            SectionInformation.AllowExeDefinition = ConfigurationAllowExeDefinition.MachineToLocalUser;
        }

        [ConfigurationProperty("servers")]
        public TagNamesChangeConfigurationElementCollection Servers => (TagNamesChangeConfigurationElementCollection)this["servers"];

        /// <summary>
        /// Macros are expanded first. For example, an expanded "D:\Plant\Main.prj" gives
        /// "D:\Plant\Main.prj.opcda.config".
        /// </summary>
        public static string CreateConfigFileName(ProjectItemBoundObject connector)
        {
            string path = PathMacroses.ProcessPathMacroses(connector.ProjectItem.FileName);

            return path + ".opcda.config";
        }
    }
}
