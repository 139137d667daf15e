/*
 * Declares the storage a history settings group works through: Open binds it to a project item
 * file, a group, a trend task queue, a storage id and an access mode, and Close releases it. Each
 * history source is addressed by a string id and is opened as an attribute value trend of a given
 * type, or closed, cleared or deleted.
 */
using System;
using Ralvatix.Tools.HistoryDataStorage.TrendProcessing;
using Ralvatix.Tools.HistoryDataStorage.TrendStorage;
using TypeCode = Ralvatix.Tools.AttributeValue.TypeCode;

namespace Ralvatix.ObjectModel.HistoricalServiceInterfaces
{
  /// <summary>
  /// The storage of a settings group: opens, clears and deletes the trends of its history sources.
  /// </summary>
  public interface IHistorySettingsGroupStorage
  {
    Guid TypeId { get; }

    string GetHistorySourceLocation();
    void SetStoragePath(string storagePath);
    /// <summary>
    /// Returns whether the storage is usable for the named group, with the reason in errorMessage
    /// when it is not.
    /// </summary>
    bool CheckStorageState(string groupName, Guid groupId, out string errorMessage);
    /// <summary>
    /// Checks the group's settings against the given tag metadata, reporting a problem through
    /// troubleMessage.
    /// </summary>
    bool CheckHistorySettings(string groupName, Guid groupId, System.Collections.Generic.List<Ralvatix.Tools.HistoryDataStorage.TrendStorage.DataBaseStorage.TagMetaData> tagsList, Guid projectItemId, out string troubleMessage);
    string GetStorageId();

    void Open(string projectItemFileName, IHistorySettingsGroup group, TrendStorageTasksQueue taskQueue, string storageId, AccessMode accessMode);
    void Close();

    IAttributeValueTrend OpenHistorySource(string id, TypeCode attributeType, AccessMode accessMode);
    void CloseHistorySource(string id);
    void DeleteHistorySource(string id);
    void ClearHistorySource(string id, TypeCode attributeType);
  }
}
