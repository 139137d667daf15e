/*
 * Holds one settings group storage; Check examines a set of storages and returns an error string,
 * and three events are exposed.
 */
using System;
using System.Collections.Generic;

namespace Ralvatix.ObjectModel.HistoricalServiceInterfaces
{
  public interface IHistorySettingsGroupStorageControl
  {
    IHistorySettingsGroupStorage SettingsGroupStorage{get;set;}

    bool Check(IEnumerable<IHistorySettingsGroupStorage> settingsGroupStorages, out string error);

    event EventHandler Changed;
    event EventHandler CheckStorage;
    event EventHandler CreateInternalStorage;

  }
}
