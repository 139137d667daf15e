using System;

namespace Ralvatix.ObjectModel.HistoricalService.AttributeValueTrendStorage
{
	/// <summary>
	/// Описывает заголовок потока для сохранения значений свойств объектов.
	/// </summary>
	interface IAttributeValueTrendStreamHeader : Tools.HistoryDataStorage.TrendStorage.StreamStorage.IQueueTrendStreamHeader
	{
		/// <summary>
		/// Возвращает или устанавливает тип данных свойства для которого ведется сохранениезначений.
		/// </summary>
		Tools.AttributeValue.TypeCode AttributeType { get; set; }

		/// <summary>
		/// Создает форматтер для бинарной записи значений свойства.
		/// </summary>
		Tools.HistoryDataStorage.TrendStorage.StreamStorage.IBinaryFormatter<TrendValue<T>> CreateFormatter<T>();
	}

	/// <summary>
	/// Converts an attribute value into a typed trend point.
	/// </summary>
	internal delegate TrendValue<T> ToTrendValue<T>(Tools.AttributeValue value);
}
