namespace Ralvatix.ObjectModel.HistoricalService.Design
{
	/// <summary>
	/// Способ генерации точек истории на пропущенных интервалах (значения хранит
	/// <c>TypeIntervalGenerate</c> группы настроек).
	/// </summary>
	internal enum IntervalGeneratetype
	{
		/// <summary>
		/// Интервалы отсчитываются от времени последней точки.
		/// </summary>
		Current = 1,

		/// <summary>
		/// Интервалы отсчитываются от начала интервала.
		/// </summary>
		History = 2
	}
}
