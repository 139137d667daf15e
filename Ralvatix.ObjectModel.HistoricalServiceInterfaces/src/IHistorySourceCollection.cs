/*
 * History source list that adds entries from a node, tag, attribute and group GUID and looks them
 * up by GUID.
 */
using System;
using System.Collections.Generic;
using Ralvatix.ObjectModel.Trees;

namespace Ralvatix.ObjectModel.HistoricalServiceInterfaces
{
  public interface IHistorySourceCollection: IList<IHistorySource>
  {
    void Add(ITaggedObjectTreeNode node, string tagName, string attributeName, Guid settingsGroup);
    IHistorySource GetHistorySourceById(Guid id);
  }
}
