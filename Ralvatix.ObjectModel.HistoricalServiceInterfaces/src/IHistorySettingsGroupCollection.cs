/*
 * List of history settings groups, also a named-item collection, indexable by GUID and naming a
 * default group.
 */
using System;
using System.Collections.Generic;
using Ralvatix.Tools;


namespace Ralvatix.ObjectModel.HistoricalServiceInterfaces
{
  public interface IHistorySettingsGroupCollection:
    IList<IHistorySettingsGroup>, INamedItemCollection
  {
    IHistorySettingsGroup this[Guid id] {get;}
     
    string DefaultHistorySettingsGroupName { get; }
  }
}
