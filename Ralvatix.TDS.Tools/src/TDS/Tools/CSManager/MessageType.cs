namespace Ralvatix.TDS.Tools.CSManager
{
	/// <summary>
	/// Тип сообщения
	/// </summary>
	public enum MessageType
	{
		/// <summary>
		/// Сообщение - информация
		/// </summary>
		Information,

		/// <summary>
		/// Предупреждение
		/// </summary>
		Alert,

		/// <summary>
		/// Ошибка
		/// </summary>
		Error,
	}	
}
