namespace Ralvatix.ObjectModel.HistoricalService.Export.Design
{
  using System;
  using System.ComponentModel;
  using System.Globalization;

  /// <summary>
  /// Shows the preset time with its date and full time of day (seconds included).
  /// </summary>
  internal class PresetTimeTypeConverter : DateTimeConverter
  {
    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
    {
      if (destinationType == typeof(string) && value is DateTime)
        return ((DateTime)value).ToString("G", culture ?? CultureInfo.CurrentCulture);
      return base.ConvertTo(context, culture, value, destinationType);
    }
  }
}
