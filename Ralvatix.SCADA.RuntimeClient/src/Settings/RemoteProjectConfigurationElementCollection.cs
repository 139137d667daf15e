/*
 * Holds the remote project entries as an add/remove/clear map keyed by each element's Name, so a
 * configuration file can add projects, remove one by its name, or clear inherited ones.
 */
using System.Configuration;
using Ralvatix.Tools.HostFramework;

namespace Ralvatix.SCADA.RuntimeClient.Settings
{
    [ConfigurationCollection(typeof(RemoteProjectConfigurationElement), CollectionType = ConfigurationElementCollectionType.AddRemoveClearMap)]
    sealed class RemoteProjectConfigurationElementCollection : TypedConfigurationElementCollection<RemoteProjectConfigurationElement>
    {
        public override ConfigurationElementCollectionType CollectionType => ConfigurationElementCollectionType.AddRemoveClearMap;
        protected override object GetElementKey(ConfigurationElement element)
        {
            return ((RemoteProjectConfigurationElement)element).Name;
        }
    }
}
