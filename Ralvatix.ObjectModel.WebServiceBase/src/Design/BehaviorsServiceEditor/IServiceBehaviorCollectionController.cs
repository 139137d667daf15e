/*
 * Service-level behavior controller that adds CreateCommonBehavior, which takes a Guid and an
 * insert index, to the inherited behavior list operations.
 */
using System;
using Ralvatix.ObjectModel.WebServiceBase.Design.BehaviorsEditor;

namespace Ralvatix.ObjectModel.WebServiceBase.Design.BehaviorsServiceEditor
{
  public interface IServiceBehaviorCollectionController : IBehaviorCollectionController
  {
    void CreateCommonBehavior(Guid id, int index);
  }
}
