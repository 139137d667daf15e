using Ralvatix.TDS.Tools;

namespace Ralvatix.ControlService.DBSettingsInterfaces
{
	/// <summary>
	/// Интерфейс управления базой данных о проектах
	/// </summary>
	public interface IProjectDBManager
	{
		/// <summary>
		/// Добавление в базу данных нового проекта
		/// </summary>
		/// <param name="sProject">Информация о проекте</param>
		void AddProject(ref SProjectInfoFull sProject);

		/// <summary>
		/// Перечислить проекты
		/// </summary>
		/// <param name="pProjectNames">Информация о проектах</param>
        void EnumProjects(out SProjectInfoFull[] pProjectNames);

		/// <summary>
		/// Удалить проект
		/// </summary>
		/// <param name="sProjectName">Имя проекта</param>
		void DeleteProject(string sProjectName);

		/// <summary>
		/// Обновление информации о проекте
		/// </summary>
		/// <param name="vInfo">Информация о проекте</param>
		void UpdateProject(ref SProjectInfoFull vInfo);

		/// <summary>
		/// Получение информации о проекте
		/// </summary>
		/// <param name="sProjectName">Имя проекта</param>
		/// <returns>Информация о проекте</returns>
		SProjectInfoFull GetProjectInfo(string sProjectName);

        /// <summary>
        /// Получить список имен всех проектов
        /// </summary>
        /// <returns>Список имен проектов</returns>
	    string[] GetAllProjectName();

        /// <summary>
        /// Получает список имен проектов и их "дружественных" имен
        /// </summary>
        /// <returns></returns>
        string[] GetAllProjectUserName();

        
        /// <summary>
        /// Project states are passed as plain integers.
        /// </summary>
        void SetProjectState(string sProjectName, int newProjectState);

        /// <summary>
        /// Returns the friendly name for a project's internal name.
        /// </summary>
        string GetProjectUserName(string sProjectName);
	}
}
