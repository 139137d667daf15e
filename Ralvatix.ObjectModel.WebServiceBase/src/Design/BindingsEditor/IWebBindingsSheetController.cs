using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;

namespace Ralvatix.ObjectModel.WebServiceBase.Design.BindingsEditor
{
  /// <summary>
  /// Controller of the bindings sheet: edits the binding list and feeds its property tabs.
  /// </summary>
  public interface IWebBindingsSheetController : ISheetController, IBindingCollectionController, ITabPropertyController
  {
  }
}
