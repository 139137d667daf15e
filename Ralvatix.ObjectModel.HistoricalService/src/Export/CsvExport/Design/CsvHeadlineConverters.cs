/*
 * Controls how CSV headlines appear in a property grid. A single headline shows as a fixed
 * resource caption and expands into its own properties. A headline collection shows as a formatted
 * item count. When the parent property is read-only, the expanded child properties are made
 * read-only as well.
 */
namespace Ralvatix.ObjectModel.HistoricalService.Export.CsvExport.Design
{
  using System;
  using System.ComponentModel;
  using Ralvatix.GraphicEngine;
  using Ralvatix.ObjectModel.HistoricalService.Resources;
  using Ralvatix.Tools.PropertyGridCustomize;
  using Ralvatix.Tools.TypeConverters;

  internal class CsvHeadlineConverter : ExpandableObjectConverter
  {
    public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
    {
      // A null value or a null destinationType throws ArgumentNullException before any conversion
      // is tried.
      if (value == null)
      {
        throw new ArgumentNullException("value");
      }
      if (destinationType == null)
      {
        throw new ArgumentNullException("destinationType");
      }

      if ((destinationType == typeof(string)) && (value is CsvHeadline))
      {
        return Strings.CsvExporterHeadline;
      }
      return base.ConvertTo(context, culture, value, destinationType);
    }


    public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
    {
      if (context == null)
      {
        throw new ArgumentNullException("context");
      }

      // Child properties come from a CustomTypeDescriptorWrapper around the value rather than from
      // the value's type directly.
      var coll = ((ICustomTypeDescriptor)new CustomTypeDescriptorWrapper(value)).GetProperties(attributes);
      // Each child is copied into a MyPropertyDescriptor marked read-only, so nested fields cannot
      // be edited under a read-only headline property; for example, three child properties yield
      // three read-only copies.
      if ((context.PropertyDescriptor != null) && context.PropertyDescriptor.IsReadOnly)
      {
        var properties = new PropertyDescriptorCollection(null);
        for (int i = 0; i < coll.Count; i++)
        {
          var descriptor = new MyPropertyDescriptor(coll[i]);
          descriptor.ReadOnly(true);
          properties.Add(descriptor);
        }
        return properties;
      }
      return (PropertyDescriptorCollection)coll;
    }
  }

  internal class CsvHeadlineCollectionConverter : GenericListConverter
  {
    public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
    {
      // For example, a collection of 4 headlines shows as the CollectionConverter_Count resource
      // formatted with 4. A null value or any other destination type goes to GenericListConverter.
      if ((value != null) && (destinationType == typeof(string)))
      {
        var coll = (System.Collections.ICollection)value;
        return string.Format(System.Globalization.CultureInfo.CurrentCulture, Strings.CollectionConverter_Count, coll.Count);
      }
      return base.ConvertTo(context, culture, value, destinationType);
    }
  }
}
