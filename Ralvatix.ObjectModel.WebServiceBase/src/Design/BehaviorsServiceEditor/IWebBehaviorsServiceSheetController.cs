using Ralvatix.ObjectModel.WebServiceBase.Design.BehaviorsEditor;

namespace Ralvatix.ObjectModel.WebServiceBase.Design.BehaviorsServiceEditor
{
  /// <summary>
  /// Controller of a service's behaviors sheet, beside the common behaviors.
  /// </summary>
  public interface IWebBehaviorsServiceSheetController : IWebBehaviorsSheetController, IServiceBehaviorCollectionController
  {
  }
}
