using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;

namespace Ralvatix.ObjectModel.WebServiceBase.Design.ServiceEditor
{
  /// <summary>
  /// Controller of the service sheet: a sheet controller that also feeds its property tabs.
  /// </summary>
  public interface IWebServiceSheetController : ISheetController, ITabPropertyController
  {
  }
}
