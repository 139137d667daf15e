/*
 * A property-grid editor that opens a DateTimePicker in a drop-down and returns the date and time
 * picked, seconds included.
 */
namespace Ralvatix.ObjectModel.HistoricalService.Export.Design
{
  using System;
  using System.ComponentModel;
  using System.Drawing.Design;
  using System.Windows.Forms;
  using System.Windows.Forms.Design;

  /// <summary>
  /// Drop-down editor of a date and time: a picker with date and time of day.
  /// </summary>
  internal class DateTimeDropDownEditor : UITypeEditor
  {
    public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
    {
      return UITypeEditorEditStyle.DropDown;
    }

    public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
    {
      var service = provider == null ? null : (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
      // Without the editor service, or for a value that is not a DateTime (null included), the
      // value comes back unchanged.
      if (service == null || !(value is DateTime))
        return value;

      using (var picker = new DateTimePicker())
      {
        picker.Format = DateTimePickerFormat.Custom;
        // Short date plus long time in the current culture, e.g. "dd.MM.yyyy H:mm:ss" for a
        // culture with those patterns, so the seconds can be edited too.
        picker.CustomFormat = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern + " " +
                              System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.LongTimePattern;
        picker.Value = (DateTime)value;
        // DropDownControl returns when the drop-down closes. The picker's value is read after
        // that, so it is returned even when the user changed nothing.
        service.DropDownControl(picker);
        return picker.Value;
      }
    }
  }
}
