namespace Ralvatix.Reporting.Core.SnapshotAccessing
{
    using System;
    using System.Collections.Generic;

    using Ralvatix.Tools.Utilities;

    using Ralvatix.Reporting.Core.Resources;

	/// <summary>
	/// Предоставляет службы регистрации типов, связанных с доступом к снапшотам данных
	/// </summary>
	public static class ReportSnapshotAccessManager
	{
		#region Поля

		/// <summary>
		/// Типы реализующие интерфейс IReportSnapshotAccess.
		/// </summary>
		private static readonly Dictionary<Guid, IReportSnapshotAccessFactory> _reportSnapshotAccessTypes = new Dictionary<Guid, IReportSnapshotAccessFactory>();
		#endregion


		/// <summary>
		/// Регистрирует фабрику для создания реализации интерфейса IReportSnapshotAccess
		/// </summary>
		/// <param name="typeId">идентификатор типа реализации интерфейса IReportSnapshotAccess.</param>
		/// <param name="factory">Объект фабрики типа</param>
		public static void RegisterReportSnapshotAccessType(Guid typeId, IReportSnapshotAccessFactory factory)
		{
			Constraints.CheckNotNull(factory, "factory");
			// The first registration for an id wins. Later ones are ignored silently.
			if (_reportSnapshotAccessTypes.ContainsKey(typeId))
			{
				return;
			}
			_reportSnapshotAccessTypes[typeId] = factory;
		}

		/// <summary>
		/// Создает реализацию IReportSnapshotAccess.
		/// </summary>
		/// <param name="typeId"> идентификатор типа реализации интерфейса IReportSnapshotAccess.</param>
		/// <returns>Реализация IReportSnapshotAccess.</returns>
		public static IReportSnapshotAccess CreateObjectByTypeId(Guid typeId)
		{
			IReportSnapshotAccessFactory provider;
            // An unregistered id throws ReportingException instead of returning null.
            if (_reportSnapshotAccessTypes.TryGetValue(typeId, out provider))
				return provider.CreateInstance();
			else 
				throw new ReportingException(Strings.UnknownReportSnapshotAccessTypeId); 
		}

		/// <summary>
		/// Находит фабрику для создания реализации по идентификатору.
		/// </summary>
		/// <param name="typeId"> идентификатор типа реализации интерфейса IReportSnapshotAccess.</param>
		/// <returns>Фабрика типа реализации IReportSnapshotAccess.</returns>
		public static IReportSnapshotAccessFactory FindFactory(Guid typeId)
		{
			IReportSnapshotAccessFactory result;
			if (_reportSnapshotAccessTypes.TryGetValue(typeId, out result))
			{
				return result;
			}
			throw new ReportingException(Strings.UnknownReportSnapshotAccessTypeId);
		}

		/// <summary>
		/// Возвращает список зарегистрированных классов, реализующих интерфейс IReportSnapshotAccess.
		/// </summary>
		/// <returns>Зарегистрированные классы, реализующих интерфейс IReportSnapshotAccess.</returns>
		public static IEnumerable<KeyValuePair<Guid, string>> GetRegisteredTypes()
		{
			// Returns a copy, so callers never hold a live view of the registry.
			List<KeyValuePair<Guid, string>> result = new List<KeyValuePair<Guid, string>>(_reportSnapshotAccessTypes.Count);
			foreach (KeyValuePair<Guid, IReportSnapshotAccessFactory> type in _reportSnapshotAccessTypes)
			{
				result.Add(new KeyValuePair<Guid, string>(type.Key, type.Value.UserFriendlyName));
			}

			return result.ToArray(); ;
		}

		/// <summary>
		/// Возвращает список фабрик типа доступа к провайдерам снапшотов
		/// </summary>
		/// <returns>Массив фабрик</returns>
		public static IEnumerable<IReportSnapshotAccessFactory> GetRegisteredFactories()
		{
			List<IReportSnapshotAccessFactory> result = new List<IReportSnapshotAccessFactory>(_reportSnapshotAccessTypes.Count);
			foreach (KeyValuePair<Guid, IReportSnapshotAccessFactory> type in _reportSnapshotAccessTypes)
			{
				result.Add(type.Value);
			}

			return result.ToArray(); ;
		}
	}
}
