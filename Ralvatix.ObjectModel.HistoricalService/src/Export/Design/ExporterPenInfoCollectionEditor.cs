namespace Ralvatix.ObjectModel.HistoricalService.Export.Design
{
  using System;
  using System.Collections;
  using System.ComponentModel;
  using System.ComponentModel.Design;
  using System.Windows.Forms;
  using Ralvatix.ObjectModel.HistoricalService.Resources;
  using Ralvatix.Tools.PropertyGridCustomize;

  /// <summary>
  /// Edits the exporter's pen list; new pens are created for the edited collection. The pen chosen in the list is shown
  /// through a <see cref="CustomTypeDescriptorWrapper"/>, as the pen's binding editor expects.
  /// </summary>
  internal class ExporterPenInfoCollectionEditor : CollectionEditor
  {
    private ExporterPenInfoCollection m_pens;

    public ExporterPenInfoCollectionEditor(Type type)
      : base(type)
    {
    }

    protected override Type CreateCollectionItemType()
    {
      return typeof(ExporterPenInfo);
    }

    public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
    {
      m_pens = value as ExporterPenInfoCollection;
      return base.EditValue(context, provider, value);
    }

    protected override object CreateInstance(Type itemType)
    {
      if (m_pens == null)
        return base.CreateInstance(itemType);
      return new ExporterPenInfo(m_pens);
    }

    /// <summary>
    /// The edited pens go to a new list (each pen copied for it), so that the exporter's Pens setter sees a change.
    /// </summary>
    protected override object SetItems(object editValue, object[] value)
    {
      var pens = editValue as ExporterPenInfoCollection;
      if (pens == null)
        return base.SetItems(editValue, value);
      m_pens = new ExporterPenInfoCollection(pens.Owner);
      foreach (ExporterPenInfo pen in value)
        ((IList)m_pens).Add(pen.Clone(m_pens));
      return m_pens;
    }

    protected override CollectionForm CreateCollectionForm()
    {
      CollectionForm form = base.CreateCollectionForm();
      WrapPens(form);
      return form;
    }

    private static void WrapPens(Control parent)
    {
      foreach (Control control in parent.Controls)
      {
        // Mono's form names the type of the pen that Add makes by its class name.
        var newItemTypes = control as ComboBox;
        if (newItemTypes != null)
        {
          newItemTypes.FormattingEnabled = true;
          newItemTypes.Format += (sender, e) => e.Value = Strings.ExporterPenInfo;
        }
        var grid = control as PropertyGrid;
        if (grid != null)
        {
          bool wrapping = false;
          grid.SelectedObjectsChanged += delegate
          {
            // Setting the wrapper raises this again with the pen in its place: Mono's grid writes each row's owner into
            // its selection while it draws the rows.
            if (wrapping || !(grid.SelectedObject is ExporterPenInfo))
              return;
            wrapping = true;
            grid.SelectedObject = new CustomTypeDescriptorWrapper(grid.SelectedObject);
            wrapping = false;
          };
        }
        WrapPens(control);
      }
    }
  }
}
