/*
 * An internal class with no members, so it holds no state and adds no behavior.
 */
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.ViewControllers;

namespace Ralvatix.ObjectModel.ViewControllers
{
  internal class TagScriptHandlerVewController
  {
  }
}
