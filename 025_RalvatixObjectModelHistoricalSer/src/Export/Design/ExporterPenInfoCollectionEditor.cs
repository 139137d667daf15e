namespace Ralvatix.ObjectModel.HistoricalService.Export.Design
{
  using System;
  using System.ComponentModel.Design;

  /// <summary>
  /// Edits the exporter's pen list; new pens are created for the edited collection.
  /// </summary>
  internal class ExporterPenInfoCollectionEditor : CollectionEditor
  {
    public ExporterPenInfoCollectionEditor(Type type)
      : base(type)
    {
    }

    protected override Type CreateCollectionItemType()
    {
      return typeof(ExporterPenInfo);
    }

    protected override object CreateInstance(Type itemType)
    {
      var exporter = Context == null ? null : Context.Instance as ExporterBase;
      if (exporter == null)
        return base.CreateInstance(itemType);
      return new ExporterPenInfo(exporter.Pens);
    }
  }
}
