/*
 * Hides exporter properties in the property grid that do not apply to the current fetch settings.
 * The provider wraps the descriptor of any ExporterBase-derived type in an
 * ExporterCustomTypeDescriptor. That descriptor drops step and interval properties when
 * FetchingTechnique is Changing, and the time-direction and preset-time properties when FetchMode
 * is RealTime. The resulting collection is built once per descriptor and cached, and both
 * GetProperties overloads share that cache.
 */
namespace Ralvatix.ObjectModel.HistoricalService.Export.Design
{
  using System;
  using System.ComponentModel;
  using Ralvatix.GraphicEngine;
  using Ralvatix.Tools.TypeConverters;

  /// <summary>
  /// customizes exporter properties (visible)
  /// </summary>
  internal class ExporterDescriptorProvider : TypeDescriptionProvider
  {
    private readonly TypeDescriptionProvider m_baseProvider;

    public ExporterDescriptorProvider()
    {
      // Captures whichever provider TypeDescriptor reports for ExporterBase at construction;
      // GetTypeDescriptor builds on that provider's descriptor.
      m_baseProvider = TypeDescriptor.GetProvider(typeof(ExporterBase));
    }

    /// <param name="objectType"></param>
    /// <param name="instance"></param>
    /// <returns></returns>
    public override ICustomTypeDescriptor GetTypeDescriptor(Type objectType, object instance)
    {
      // Only ExporterBase and its subclasses are wrapped; other types go to the base
      // TypeDescriptionProvider implementation.
      if (typeof(ExporterBase).IsAssignableFrom(objectType))
        return new ExporterCustomTypeDescriptor(m_baseProvider.GetTypeDescriptor(objectType, instance), (ExporterBase)instance);

      return base.GetTypeDescriptor(objectType, instance);
    }
  }

  internal class ExporterCustomTypeDescriptor : CustomTypeDescriptor
  {
    /// <summary>
    /// Cache shared by both GetProperties overloads. Whichever overload runs first fills it, and it
    /// is not rebuilt afterwards, so the result reflects the fetch settings at that first call.
    /// </summary>
    private PropertyDescriptorCollection collection = null;

    private readonly ExporterBase instance;

    /// <param name="descriptor"></param>
    /// <param name="instance"></param>
    public ExporterCustomTypeDescriptor(ICustomTypeDescriptor descriptor, ExporterBase instance)
        : base(descriptor)
    {
      this.instance = instance;
    }                

    /// <returns></returns>
    public override PropertyDescriptorCollection GetProperties()
    {
      // With no instance nothing is built, so the unfiltered base properties are returned.
      if ((instance != null) && (collection == null))
      {
        var coll = base.GetProperties();

        var editingProperties = GetFilteredPropertiesDescriptorsArray(coll);

        collection = new PropertyDescriptorCollection(editingProperties, false);
      }
      return collection ?? base.GetProperties();
    }

    /// <param name="attributes"></param>
    /// <returns></returns>
    public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
    {
      if ((instance != null) && (collection == null))
      {
        // This overload reads the instance's properties through TypeDescriptor, without the
        // fetch-setting filter or the attributes argument, and stores them in the same cache.
        PropertyDescriptorCollection propertyCollection = TypeDescriptor.GetProperties(instance);

        var editingProperties = new PropertyDescriptor[propertyCollection.Count];
        propertyCollection.CopyTo(editingProperties, 0);
        collection = new PropertyDescriptorCollection(editingProperties, false);
      }
      return collection ?? base.GetProperties(attributes);
    }

    /// <param name="properties"></param>
    /// <returns></returns>
    private PropertyDescriptor[] GetFilteredPropertiesDescriptorsArray(PropertyDescriptorCollection properties)
    {
      var list = new System.Collections.Generic.List<PropertyDescriptor>(properties.Count);

      foreach (PropertyDescriptor desc in properties)
      {
        // For example, an exporter with Changing and RealTime loses six properties: the four step
        // and interval ones here and the two time ones below.
        if ((instance.FetchingTechnique == ExporterFetchingTechnique.Changing) &&
            ((desc.Name == "FetchStep") ||
             (desc.Name == "FetchStepUnit") ||
             (desc.Name == "PointInIntervalIfMany") ||
             (desc.Name == "PointInIntervalIfNone")
        ))
          continue;

        if ((instance.FetchMode == ExporterFetchMode.RealTime) &&
            ((desc.Name == "TimeDirection") || (desc.Name == "PresetTime")))
          continue;

        list.Add(desc);
      }

      return list.ToArray();
    }
  }
}
