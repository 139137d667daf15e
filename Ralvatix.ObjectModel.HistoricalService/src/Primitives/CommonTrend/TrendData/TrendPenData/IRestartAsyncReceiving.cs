namespace Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend.TrendData.TrendPenData
{
	/// <summary>
	/// Интерфейс для реализации метода рестарта асинхронного получения данных из таблиц.
	/// </summary>
	internal interface IRestartAsyncReceiving
	{
		/// <summary>
		/// Перезапускает асинхронное получения данных из таблиц
		/// </summary>
		void RestartAsyncReceiving();
	}
}
