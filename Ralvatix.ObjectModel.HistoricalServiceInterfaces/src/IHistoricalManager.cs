/*
 * Contract only. Each Query method addresses a point by object locator, context, tag, attribute
 * and settings group name, and returns a reader or writer for it.
 */
using System;
using System.ComponentModel;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.Tools;

namespace Ralvatix.ObjectModel.HistoricalServiceInterfaces
{
  /// <summary>
  /// The trend manager of a project item: its history sources, settings groups and the readers
  /// and writers over them.
  /// </summary>
  public interface IHistoricalManager
  {
    event CollectionChangeEventHandler HistorySourcesChanged;
    event CollectionChangeEventHandler HistorySettingsGroupsChanged;
    event EventHandler<HistorySourceIOErrorEventArgs> IOError;
    event EventHandler RestartQueryData;

    IHistorySourceCollection HistorySources { get; }
    IHistorySettingsGroupCollection HistorySettingsGroups { get; }

    IHistorySyncReaderEx QueryHistorySyncReader(ObjectTreeNodeLocator nodeLocator, object context, string tag, string attribute, string historySettingsGroupName);
    IHistorySyncWriter QueryHistorySyncWriter(ObjectTreeNodeLocator nodeLocator, object context, string tag, string attribute, string historySettingsGroupName);
    IHistoryAsyncReader1Ex QueryHistoryAsyncReader(ObjectTreeNodeLocator nodeLocator, object context, string tag, string attribute, string historySettingsGroupName);
    /// <summary>
    /// The loading controller is chosen by settings group name alone, not by point.
    /// </summary>
    IExternalResourcesLoadingController QueryExternalResourcesLoadingController(string historySettingsGroupName);

    bool GetLatestPointValue(ObjectTreeNodeLocator locator, object client, string tag, string attribute, string settingsGroupName, out AttributeValue attributeValue);
    /// <summary>
    /// Replication takes the group's Id, while the query methods take its name.
    /// </summary>
    void ReplicateStorage(Guid settingsGroupId);
    string GetSourceName(IHistorySource historySource);
  }
}
