using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;

namespace Ralvatix.ObjectModel.WebServiceBase.Design.EndpointsEditor
{
  /// <summary>
  /// Controller of the endpoints sheet: edits the endpoint list and feeds its property tabs.
  /// </summary>
  public interface IWebEndpointsSheetController : ISheetController, IEndpointCollectionController, ITabPropertyController
  {
  }
}
