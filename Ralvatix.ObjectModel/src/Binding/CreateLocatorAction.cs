/*
 * Delegate that builds a combined-condition locator from an owner locator and a path type.
 */
using Ralvatix.Tools.Binding;

namespace Ralvatix.ObjectModel.Binding
{
  public delegate CombinedConditionLocator CreateLocatorAction( Locator ownerLocator, PathType pathType );
}
