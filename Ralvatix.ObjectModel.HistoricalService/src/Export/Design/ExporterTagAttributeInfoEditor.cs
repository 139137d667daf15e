/*
 * Modal property-grid editor that lets the user pick a tag attribute for an exporter headline. It
 * finds the headline that owns the edited property and climbs to the exporter that holds it. It
 * then opens an ExporterTagAttributeInfoEditorForm for that exporter, and an OK result becomes the
 * new value.
 */
namespace Ralvatix.ObjectModel.HistoricalService.Export.Design
{
  using System;
  using System.ComponentModel;
  using System.Drawing.Design;
  using System.Windows.Forms;
  using Export.CsvExport;
  using Export.XmlExport;
  using Ralvatix.Tools.PropertyGridCustomize;

  internal class ExporterTagAttributeInfoEditor : UITypeEditor
  {
    /// <param name="context"></param>
    /// <returns></returns>
    public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
    {
      return UITypeEditorEditStyle.Modal;
    }

    /// <param name="context"></param>
    /// <param name="provider"></param>
    /// <param name="value"></param>
    /// <returns></returns>
    public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
    {
      var inf = value as ExporterTagAttributeInfo;
      if (inf != null)
      {
        // The owner may be a headline itself or a CustomTypeDescriptorWrapper around one. A
        // wrapped object is cast directly, so a wrapper holding anything else throws
        // InvalidCastException.
        var owner = TypeDescriptorContextHelpers.GetPropertyOwner(context);

        ExporterHeadline headline = null;

        if (owner is ExporterHeadline)
          headline = (ExporterHeadline)owner;
        else if (owner is CustomTypeDescriptorWrapper)
        {
          var wrapper = (CustomTypeDescriptorWrapper)owner;
          // ReSharper disable once SuspiciousTypeConversion.Global
          headline = (ExporterHeadline)wrapper.Unwrap;
        }

        if (headline != null)
        {
          ExporterBase exporter = null;
          // Only CSV and XML headlines are recognised, and each reaches its exporter through two
          // Owner steps.
          if (headline is CsvHeadline)
            exporter = ((CsvHeadline)headline).Owner.Owner;
          else if (headline is XmlHeadline)
            exporter = ((XmlHeadline)headline).Owner.Owner;

          if (exporter != null)
          {
            using (var f = new ExporterTagAttributeInfoEditorForm(exporter))
            {
              if (f.ShowDialog() == DialogResult.OK)
                return f.SelectedTagAttributeInfo;
            }
          }
        }
      }
      // Several cases reach this line: a value that is not an ExporterTagAttributeInfo, an owner
      // without a reachable exporter, or a cancelled dialog. In each of them the base UITypeEditor
      // returns the value unchanged.
      return base.EditValue(context, provider, value);
    }
  }

}
