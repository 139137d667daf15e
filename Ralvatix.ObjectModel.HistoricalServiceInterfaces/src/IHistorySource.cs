/*
 * Describes one history source: its GUID, tree node locator, tag and attribute names, and the GUID
 * of its settings group.
 */
using System;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces.Design;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools;


namespace Ralvatix.ObjectModel.HistoricalServiceInterfaces
{
  public interface IHistorySource
  {
    Guid Id { get; }

    ObjectTreeNodeLocator Node { get; }
    
    string Tag { get; }
    
    string Attribute { get; }
    
    Guid SettingsGroupId { get; }
  }
}
