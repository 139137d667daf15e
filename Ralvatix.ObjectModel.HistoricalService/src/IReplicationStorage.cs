using System;
using System.Collections.Generic;
using Ralvatix.Tools.HistoryDataStorage.TrendStorage.DataBaseStorage;

namespace Ralvatix.ObjectModel.HistoricalService
{
	/// <summary>
	/// Copies tag data into all free data tables of a history group.
	/// </summary>
	internal interface IReplicationStorage
	{
		/// <summary>
		/// Метод для репликации данных тегов во все свободные Xxxxxx_DATA-XXX таблицы группы истриии.
		/// Копировние данных происходит со всех свободных Xxxxxx_DATA-0 таблиц и каждый тег сразу пойдёт во все пустые таблицы.
		/// От количества тегов не зависит, все Xxxxxx_DATA-XXX таблицы получат нужны ммножество пустых строк.
		/// Таблиццы Xxxxxx_DATA-0 и Xxxxxx_DATAINFO-0 очистятся.
		/// </summary>
		/// <param name="settingsGroupId">Идентификатор группы истории</param>
		/// <returns>true - если репликация данных прошла успешно, иначе false</returns>
		bool ReplicateStorage(Guid settingsGroupId, string groupName, List<TagMetaData> tagList);
	}
}
