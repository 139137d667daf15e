/*
 * Factory, identified by a GUID, that creates main and reserve storages for a settings group and a
 * control from a service provider, with two flags and Check.
 */
using System;


namespace Ralvatix.ObjectModel.HistoricalServiceInterfaces
{
  public interface IHistorySettingGroupStorageFactory
  {
    Guid Id { get; }
    IHistorySettingsGroupStorage Create(IHistorySettingsGroup group);
    IHistorySettingsGroupStorage CreateReserve(IHistorySettingsGroup group);

    string UserFriendlyName { get; }

    IHistorySettingsGroupStorageControl CreateControl(IServiceProvider provider);

    bool UseReserveStorage{get;}

    bool UseStorageSizeConstraints { get; }

    bool Check();
  }
}
