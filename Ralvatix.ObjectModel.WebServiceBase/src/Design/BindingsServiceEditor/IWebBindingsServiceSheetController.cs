using Ralvatix.ObjectModel.WebServiceBase.Design.BindingsEditor;
using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;

namespace Ralvatix.ObjectModel.WebServiceBase.Design.BindingsServiceEditor
{
  /// <summary>
  /// Controller of a service's bindings sheet, beside the common bindings.
  /// </summary>
  public interface IWebBindingsServiceSheetController : IWebBindingsSheetController, IServiceBindingCollectionController
  {
  }
}
