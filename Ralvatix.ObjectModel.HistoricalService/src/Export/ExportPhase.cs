namespace Ralvatix.ObjectModel.HistoricalService.Export
{
	/// <summary>
	/// Определяет возможные фазы экспорта данных.
	/// </summary>
	internal enum ExportPhase
	{
		/// <summary>
		/// Представляет состояния выполнения фазы выбора данных.
		/// </summary>
		Fetch = 0,

		/// <summary>
		/// Представляет состояния инициализации фазы выбора данных.
		/// </summary>
		FetchInit = 1,

		/// <summary>
		/// Представляет состояния выполнения фазы выравнивания данных.
		/// </summary>
		AlignData = 2,

		/// <summary>
		/// Представляет состояния инициализации фазы выравнивания данных.
		/// </summary>
		AlignDataInit = 3,

		/// <summary>
		/// Представляет состояния выполнения фазы записи данных.
		/// </summary>
		SaveToFileSteps = 4,
	}
}
