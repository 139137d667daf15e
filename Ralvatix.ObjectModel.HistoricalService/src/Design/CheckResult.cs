using Ralvatix.ObjectModel.HistoricalService.Resources;

namespace Ralvatix.ObjectModel.HistoricalService.Design
{
	/// <summary>
	/// Результат проверки хранилища тренда
	/// </summary>
	public enum CheckResult
	{
		/// <summary>
		/// Различные тренды.
		/// </summary>
		[LDisplayName("CheckResultDifferent")] Different,

		/// <summary>
		/// Одни и те же тренды.
		/// </summary>
		[LDisplayName("CheckResultIdentical")] Identical,

		/// <summary>
		/// Нет данных для однозначного заключения, но предположительно различные.
		/// </summary>
		[LDisplayName("CheckResultNoData")] NoData
	}
}
