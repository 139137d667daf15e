/*
 * Loads a source's history from its main storage or from one of three reserve locations. Each Load
 * method takes a time window, point count, bounds flag, sync flag and attribute name, and returns
 * the values through an out array along with a TimeSpan. The reserve variants differ only in their
 * extra arguments. The Get methods report the source name, attribute list, storage type,
 * reservation flag, settings group names and master storage id.
 */
using System;
using System.Collections.Generic;
using Ralvatix.Tools;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces.Design;


namespace Ralvatix.ObjectModel.HistoricalServiceInterfaces
{
  public interface ILoadHistoryHelper
  {
    string GetSourceFullName();

    string LoadHistoryHelpTopicId { get; }

    TimeSpan LoadHistory(DateTime startDateTime, DateTime endDateTime,
      int pointsCount, bool includeBounds, out AttributeValue[] values, bool isSyncQuery, string loadAttributeName );

    TimeSpan LoadReserveHistory(DateTime startDateTime, DateTime endDateTime,
       int pointsCount, bool includeBounds, out AttributeValue[] values, bool isSyncQuery, string loadAttributeName );

    TimeSpan LoadReserveHistoryFromProject(DateTime startDateTime, DateTime endDateTime,
      int pointsCount, bool includeBounds, out AttributeValue[] values, bool isSyncQuery, string loadAttributeName);

    /// <summary>
    /// Adds a reserve storage path and a master storage id to the common arguments.
    /// </summary>
    TimeSpan LoadReserveHistoryFromAnotherStorage(DateTime startDateTime, DateTime endDateTime,
        int pointsCount, bool includeBounds, out AttributeValue[] values, bool isSyncQuery, string loadAttributeName, string reserveStoragePath, string masterStorageId);

    /// <summary>
    /// Adds a storage group name to the common arguments.
    /// </summary>
    TimeSpan LoadReserveHistoryFromAnotherGroup(DateTime startDateTime, DateTime endDateTime,
        int pointsCount, bool includeBounds, out AttributeValue[] values, bool isSyncQuery, string loadAttributeName, string storageGroupName);


    List<string> GetTagAttributesList();

    TrendStorageTypes GetSourceTrendStorageType();

    bool GetIsTrendReservation();

    List<String> GetHistorySettingsGroupsName();

    string GetMasterStorageId();
  }
}
