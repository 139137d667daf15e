/*
 * Maps the configuration list of assemblies, keyed by each entry's required name, with an optional
 * vital flag. The collection type lets configuration add, remove or clear entries by name.
 */
using System.Configuration;

namespace Ralvatix.Tools.HostFramework
{
    [ConfigurationCollection(typeof(AssemblyConfigurationElement), CollectionType = ConfigurationElementCollectionType.AddRemoveClearMap)]
    internal sealed class AssemblyConfigurationElementCollection : TypedConfigurationElementCollection<AssemblyConfigurationElement>
    {
        public override ConfigurationElementCollectionType CollectionType
        {
            get { return ConfigurationElementCollectionType.AddRemoveClearMap; }
        }

        protected override object GetElementKey(ConfigurationElement element)
        {
            return ((AssemblyConfigurationElement)element).Name;
        }
    }

    internal sealed class AssemblyConfigurationElement : ConfigurationElementWithCachedProperties
    {
        [ConfigurationProperty("name", IsRequired = true)]
        public string Name
        {
            get { return (string)this["name"]; }
        }

        [ConfigurationProperty("vital", IsRequired = false)]
        public bool IsVital
        {
            get { return (bool)this["vital"]; }
        }
    }
}
