using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;

namespace Ralvatix.ObjectModel.WebServiceBase.Design.BehaviorsEditor
{
  /// <summary>
  /// Controller of the behaviors sheet: edits behaviors and their elements and feeds its property tabs.
  /// </summary>
  public interface IWebBehaviorsSheetController : ISheetController, IBehaviorCollectionController, IBehaviorElementCollectionController, ITabPropertyController
  {
  }
}
