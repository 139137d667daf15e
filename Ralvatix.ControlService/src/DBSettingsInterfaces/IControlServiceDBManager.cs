using Ralvatix.TDS.Tools;

namespace Ralvatix.ControlService.DBSettingsInterfaces
{
	/// <summary>
	/// Интерфейс для взаимодействия с менеджером БД контрольного сервера.
	/// </summary>
	public interface IControlServiceDBManager
	{
		#region Методы
		/// <summary>
		/// Инициализация менеджера БД контрольного сервера.
		/// </summary>
        /// <param name="sDataConnectRule">Правило подключения в БД</param>
        void Init(ref SBDConnectionSets sDataConnectRule);

        /// <summary>
        /// Получить интерфейс истории событий
        /// </summary>
        /// <returns>История событий</returns>
        IEventLoggerDBManager GetEventLoggerBD();
        
        /// <summary>
        /// Получить интерфейс управления процессами
        /// </summary>
        /// <returns>Процессы</returns>
        IProjectDBManager GetProjectManagerBD();
        /// <summary>
        /// Возвращает интерфейс расписания
        /// </summary>
        /// <returns>Интерфейс расписания</returns>
        IScheduleDBManager GetScheduleDBManager();
        
        /// <summary>
        /// Получить интерфейс типов компонентов
        /// </summary>
        /// <returns>Типы компонентов</returns>
        IComponentTypesDBManager GetComponentTypesBD();
        
        /// <summary>
        /// Получить интерфейс управления пользователями
        /// </summary>
        /// <returns>Пользователи</returns>
        ISecurityManagerDBManager GetSecurityManagerDB();
        
        /// <summary>
        /// Получить интерфейс сохранения настроек
        /// </summary>
        /// <returns>Настройки</returns>
        ICSSettingsDBManager GetSettingaManager();
 		#endregion
	}
}
