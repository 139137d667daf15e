using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;

namespace Ralvatix.ObjectModel.WebServiceBase.Design.ContractsEditor
{
  /// <summary>
  /// Controller of the contracts sheet: edits contracts, operations and parameters and feeds its property tabs.
  /// </summary>
  public interface IWebContractsSheetController : ISheetController, IContractCollectionController, IOperationParameterCollectionController, ITabPropertyController
  {
  }
}
