/*
 * Edits an exporter headline's binder in the property grid. Editing opens a modal
 * ObjectBinderEditorForm seeded with the current binder and, when the edited property belongs to a
 * headline, with that headline. The locator state shown beside the value depends on whether the
 * binder's locator is valid.
 */
namespace Ralvatix.ObjectModel.HistoricalService.Export.Design
{
  using System;
  using System.Drawing.Design;
  using System.Windows.Forms;
  using Binding.Design;
  using CsvExport;
  using Tools.Binding;
  using Tools.PropertyGridCustomize;

  public sealed class ExporterHeadlineAttributeBinderEditor : LocatorEditor
  {
    public override UITypeEditorEditStyle GetEditStyle(System.ComponentModel.ITypeDescriptorContext context)
    {
      return UITypeEditorEditStyle.Modal;
    }

    /// <param name="context"></param>
    /// <param name="provider"></param>
    /// <param name="value"></param>
    /// <returns></returns>
    public override object EditValue(System.ComponentModel.ITypeDescriptorContext context, IServiceProvider provider, object value)
    {
      using (var f = new ObjectBinderEditorForm())
      {
        // A value that is not an ObjectBinder is passed to the form as null.
        var binder = value as ObjectBinder;

        var o = TypeDescriptorContextHelpers.GetPropertyOwner(context);
        object headline = null;

        var type = o.GetType();
        // Subclasses of ExporterHeadline are matched as well; GetPropertyOwner has already taken
        // a headline out of its type descriptor wrapper.
        if (o is ExporterHeadline)
          headline = (ExporterHeadline)o;

        // Only an OK result replaces the value; cancelling falls through to the LocatorEditor base
        // implementation.
        if (f.ShowDialog(binder, headline, false) == DialogResult.OK)
          return f.Binder;
      }
      return base.EditValue(context, provider, value);
    }

    /// <param name="value"></param>
    /// <param name="context"></param>
    /// <returns></returns>
    protected override LocatorState GetLocatorState(object value, object context)
    {
      // The result is None for a null value, for a value that is not an AttributeBinder, and for a
      // binder without a locator. It is Ok only when the locator passes CheckValid for the given
      // context, and Failed otherwise.
      if (value == null)
        return LocatorState.None;

      var attributeBinder = value as Ralvatix.ObjectModel.Binding.AttributeBinder;
      if (attributeBinder == null)
        return LocatorState.None;

      var locator = attributeBinder.Locator;

      if (locator == null)
        return LocatorState.None;

      if (locator.CheckValid(context))
        return LocatorState.Ok;

      return LocatorState.Failed;
    }
  }
}
