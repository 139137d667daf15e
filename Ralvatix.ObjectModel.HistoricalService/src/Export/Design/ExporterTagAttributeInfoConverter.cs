/*
 * Displays an exporter tag-attribute reference as text in the property grid. An empty reference
 * shows the ExporterTagAttributeInfo_Empty resource; otherwise tag and attribute are joined with a
 * dot, so tag T1 and attribute Value give "T1.Value".
 */
namespace Ralvatix.ObjectModel.HistoricalService.Export.Design
{
  using System;
  using System.ComponentModel;
  using Ralvatix.ObjectModel.HistoricalService.Resources;
  using Ralvatix.Tools.Utilities;

  internal class ExporterTagAttributeInfoConverter : TypeConverter
  {
    public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
    {
      if ((destinationType == typeof(string)) && (value is ExporterTagAttributeInfo))
      {
        var inf = (ExporterTagAttributeInfo)value;

        if (inf.IsEmpty)
          return Strings.ExporterTagAttributeInfo_Empty;

        return string.Format(System.Globalization.CultureInfo.CurrentCulture, "{0}.{1}", inf.Tag, inf.Attribute);
      }
      return base.ConvertTo(context, culture, value, destinationType);
    }
  }
}
