/*
 * Keeps a process-wide registry of storage factories keyed by storage type Guid, and builds group
 * storages through it. A factory must be registered before CreateStorage, CreateReserveStorage or
 * FindFactory can find its id. Unknown ids throw ArgumentException carrying the
 * UnknownHistorySettingsGroupStorageTypeId message.
 */
#region Using directives

using System;
using System.Collections.Generic;

using Ralvatix.Tools;
using Ralvatix.Tools.HistoryDataStorage.TrendStorage.StreamStorage;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;

#endregion

namespace Ralvatix.ObjectModel.HistoricalService.HistorySettingsGroupStorage
{
	public static class HistorySettingsGroupStorageManager
	{
		#region Private fields

		private static readonly Dictionary<Guid, IHistorySettingGroupStorageFactory> m_settingsGroupStorageFactories =
			new Dictionary<Guid, IHistorySettingGroupStorageFactory>();

		#endregion

		#region Public methods

		/// <summary>
		/// Bypasses the registry and always yields a compound storage, even when no factory is
		/// registered.
		/// </summary>
		public static IHistorySettingsGroupStorage CreateDefault(IHistorySettingsGroup group)
		{
			return new HistorySettingsGroupCompoundStorageFactory().Create(group);
		}

		public static void RegisterSettingsGroupStorage(Guid typeId, IHistorySettingGroupStorageFactory factory)
		{
			Constraints.CheckNotNull(factory, "factory");
			// Uses indexer assignment, so registering an id that already exists replaces the
			// previous factory instead of throwing.
			m_settingsGroupStorageFactories[typeId] = factory;
		}

		public static IHistorySettingsGroupStorage CreateStorage(
			Guid typeId, IHistorySettingsGroup group)
		{
			Constraints.CheckNotNull(group, "group");

			IHistorySettingGroupStorageFactory factory;
			if (m_settingsGroupStorageFactories.TryGetValue(typeId, out factory))
			{
				return factory.Create(group);
			}

			throw new ArgumentException(
				Resources.Strings.UnknownHistorySettingsGroupStorageTypeId, "typeId");
		}

		public static IHistorySettingsGroupStorage CreateReserveStorage(
			Guid typeId, IHistorySettingsGroup group)
		{
			Constraints.CheckNotNull(group, "group");

			IHistorySettingGroupStorageFactory factory;
			if (m_settingsGroupStorageFactories.TryGetValue(typeId, out factory))
			{
				return factory.CreateReserve(group);
			}

			throw new ArgumentException(
				Resources.Strings.UnknownHistorySettingsGroupStorageTypeId, "typeId");
		}

		public static IHistorySettingGroupStorageFactory FindFactory(Guid typeId)
		{
			IHistorySettingGroupStorageFactory factory;
			if (m_settingsGroupStorageFactories.TryGetValue(typeId, out factory))
			{
				return factory;
			}

			throw new ArgumentException(
				Resources.Strings.UnknownHistorySettingsGroupStorageTypeId, "typeId");
		}

		/// <summary>
		/// Returns a new list holding only the factories whose Check passes, so callers cannot
		/// change the registry through it.
		/// </summary>
		public static IEnumerable<IHistorySettingGroupStorageFactory> GetRegisteredFactories()
		{
			var result = new List<IHistorySettingGroupStorageFactory>();

			foreach (var factory in m_settingsGroupStorageFactories.Values)
			{
				if (factory.Check())
				{
					result.Add(factory);
				}
			}

			return result;
		}

		#endregion
	}
}
