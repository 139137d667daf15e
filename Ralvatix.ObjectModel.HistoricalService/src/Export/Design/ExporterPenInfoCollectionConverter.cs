/*
 * Shows a list of exporter pen entries in a property grid as a count, formatting the
 * CollectionConverter_Count resource with the number of items; other conversions go to
 * GenericListConverter.
 */
namespace Ralvatix.ObjectModel.HistoricalService.Export.Design
{
  using System;
  using System.ComponentModel;
  using Ralvatix.ObjectModel.HistoricalService.Resources;
  using Ralvatix.Tools.TypeConverters;

  internal class ExporterPenInfoCollectionConverter : GenericListConverter
  {
    public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
    {
      if ((value != null) && (destinationType == typeof(string)))
      {
        var coll = (System.Collections.ICollection)value;
        return string.Format(System.Globalization.CultureInfo.CurrentCulture, Strings.CollectionConverter_Count, coll.Count);
      }
      return base.ConvertTo(context, culture, value, destinationType);
    }
  }
}
