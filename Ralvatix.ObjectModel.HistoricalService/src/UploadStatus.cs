namespace Ralvatix.ObjectModel.HistoricalService
{
	/// <summary>
	/// Статус записи в ЦБД.
	/// </summary>
	public enum UploadStatus
	{
		/// <summary>
		/// Тренды на сервере и источнике одинаковые.
		/// </summary>
		Succes,

		/// <summary>
		/// На сервере отсутствуют данные за выбранный период.
		/// </summary>
		NoData,

		/// <summary>
		/// Listed between NoData and Fail. Members are numbered by position, so reordering changes
		/// stored values.
		/// </summary>
		HasBadPoints,

		/// <summary>
		/// Ошибка записи.
		/// </summary>
		Fail
	}
}
