namespace Ralvatix.TDS.Tools.DataKeeper
{
	/// <summary>
	/// Результат записи в базы данных
	/// </summary>
	public enum EWriteResult
	{
		/// <summary>
		/// Все прошло успешно
		/// </summary>
		Complete,

		/// <summary>
		/// Ошибка соединения с базой данных
		/// </summary>
		ConnectionError,
		
		/// <summary>
		/// Ошибка выполнения запроса к базе данных
		/// </summary>
		QueryExecutingError,
	}
}
