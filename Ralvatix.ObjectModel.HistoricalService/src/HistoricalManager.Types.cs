namespace Ralvatix.ObjectModel.HistoricalService
{
	/// <summary>
	/// Делегат для обработки таймера загрузки
	/// </summary>
	/// <param name="isLoadingWhenFailed"> true, если загрузка выполняется после неудачной попытки </param>
	internal delegate void LoadingTimer(bool isLoadingWhenFailed);
}
