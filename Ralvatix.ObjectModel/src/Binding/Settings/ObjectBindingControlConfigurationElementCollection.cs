/*
 * Holds the per-control binding settings of a form as an add/remove/clear map keyed by each
 * element's ControlId.
 */
using Ralvatix.Tools.HostFramework;
using System.Configuration;
using Ralvatix.Tools.Binding;

namespace Ralvatix.ObjectModel.Binding.Settings
{
  [ConfigurationCollection(typeof(ObjectBindingControlConfigurationElement),
    CollectionType = ConfigurationElementCollectionType.AddRemoveClearMap)]
  public class ObjectBindingControlConfigurationElementCollection : TypedConfigurationElementCollection<ObjectBindingControlConfigurationElement>
  {
    public override ConfigurationElementCollectionType CollectionType
    {
      get
      {
        return ConfigurationElementCollectionType.AddRemoveClearMap;
      }
    }

    protected override object GetElementKey(ConfigurationElement element)
    {
      // The key is the ControlId as a string, so two entries with equal ControlId address the same
      // element.
      return ((ObjectBindingControlConfigurationElement)element).ControlId.ToString();
    }
  }
}
