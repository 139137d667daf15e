using System;

namespace Ralvatix.TDS.Tools.Security
{
	/// <summary>
	/// Осуществляет взаимодействие объектов проектов со слоем безопасности системы
	/// </summary>
	public interface IEnvironment
	{
		/// <summary>
		/// Проверить допустимость выполнения действия текущим пользователем
		/// </summary>
		/// <param name="vObject">Идентификатор объекта, над которым выполняется действие</param>
		/// <param name="vActionID">Идентификатор действия</param>
		/// <param name="vSessionID">Идентификатор сессии клиента</param>
		/// <returns>Признак разрешения выполнения действия</returns>
		bool SecurityCheckUserAction(Guid vObject, Guid vActionID, Guid vSessionID, bool isRegisterViolation);

		/// <summary>
		/// Зарегистрировать событие проекта
		/// </summary>
		/// <param name="eventInfo">Информация о событии</param>
		void RegisterEvent(SEventInfo eventInfo);
	}
}
