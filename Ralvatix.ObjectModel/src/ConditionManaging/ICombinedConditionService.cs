/*
 * Expands a combined-condition locator into the individual alarm condition locators it covers
 * under the given tree node.
 */
using System.Collections.Generic;

using Ralvatix.Tools.Binding;
using Ralvatix.Tools.Alarms;

using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.Trees;

namespace Ralvatix.ObjectModel.ConditionManaging
{
  public interface ICombinedConditionService
  {
    IList<AlarmConditionLocator> GetConditionLocators( ObjectTreeNode treeNode, CombinedConditionLocator combinedLocator );
  }
}
