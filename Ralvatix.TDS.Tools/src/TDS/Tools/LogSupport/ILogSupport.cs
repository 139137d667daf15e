namespace Ralvatix.TDS.Tools.LogSupport
{
	/// <summary>
	/// Предоставляет доступ к средствам трассировки
	/// </summary>
	public interface ILogSupport
	{
		/// <summary>
		/// Установить уровень регистрации сообщений для указанного типа события.
		/// </summary>
		/// <param name="nTraceType">Тип событий, которые нужно регистрировать.</param>
		/// <param name="nGravity">Уровень события, которое нужно регистрировать.</param>
		void SetTraceLevel(int nTraceType, LogGravity nGravity);

		/// <summary>
		/// Создает объект класса <see cref="SysLogMessage"/>, представляющий готовое сообщение, которое можно поместить в лог.
		/// </summary>
		/// <returns>Новый экземпляр класса <see cref="SysLogMessage"/></returns>
		SysLogMessage MakeMessage();

		/// <summary>
		/// Осуществляет ручное трассирование
		/// </summary>
		/// <remarks>
		/// Ручное трассирование производится в особое зарезервированное место,
		/// используется для освлеживания малого количества сообщений,
		/// полезно для учета событий не требующих каталогизации 
		/// </remarks>
		/// <param name="sInformatonName">Имя события</param>
		/// <param name="sInformationDescription">Описание события</param>
		/// <returns>Наименование образца хранимого события</returns>
		string ManualTrace(string sInformatonName, string sInformationDescription);

		/// <summary>
		/// Получить уровень регистрации событий для указанного типа события.
		/// </summary>
		/// <param name="nTraceType">Тип событий.</param>
		/// <returns>Уровень регистрации события указанного типа.</returns>
		LogGravity GetTraceLevel(int nTraceType);
	}
}
