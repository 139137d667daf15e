using System;
using Ralvatix.SCADA.WebControl.Lib;

namespace Ralvatix.SCADA.WebControl.Process.ServiceHandlers
{
    internal class SoundServiceHandler : ApplicationServerServiceHandler, IServerSoundHandler
    {
        /// <summary>
        /// Reported as ServiceTypeCode for this handler; keep the value stable.
        /// </summary>
        public static readonly Guid SServiceTypeCode = new Guid("C35132DE-F78B-4e88-91D9-2C69E99F2B8B");
        protected override Guid ServiceTypeCode
        {
            get
            {
                return SServiceTypeCode;
            }
        }

        #region Реализация IServerSoundHandler

        /// <summary>
        /// Получить звуковой файл
        /// </summary>
        /// <param name="userName">Имя пользователя</param>
        /// <param name="sessionId">Идентификатор сессии</param>
        /// <param name="projectName">Имя проекта</param>
        /// <param name="projectItemId">Идентификатор звука</param>
        /// <returns>Байтовый массив с содержимым файла звука</returns>
        public byte[] GetSound(string userName, string sessionId, string projectName, Guid projectItemId)
        {
            // Each call resolves the application instance for the given project, session and user,
            // then delegates to its sound manager.
            return GetSoundManager(userName, sessionId, projectName).GetSound(projectItemId);
        }

        /// <summary>
        /// Метод получения изменения статуса проигрывания звука
        /// </summary>
        /// <param name="userName">Имя пользователя</param>
        /// <param name="sessionId">Идентификатор сессии</param>
        /// <param name="projectName">Имя проекта</param>
        /// <param name="projectItemId">ID компонента Звук</param>
        /// <param name="soundFileName">Возвращается имя файла звука</param>
        /// <returns>Статус проигрывания</returns>
        public SoundChangeType CheckSoundChange(string userName, string sessionId, string projectName,
            Guid projectItemId, out string soundFileName)
        {
            return GetSoundManager(userName, sessionId, projectName).CheckSoundChange(projectItemId, out soundFileName);
        }

        /// <summary>
        /// Получить менеджер звука у экземпляра приложения
        /// </summary>
        /// <param name="userName">Имя пользователя системы</param>
        /// <param name="sessionId">Сессия системы</param>
        /// <param name="projectName">Имя проекта системы</param>
        /// <returns>Менеджер звука</returns>
        private static SoundManager GetSoundManager(string userName, string sessionId, string projectName)
        {
            ApplicationService app = ApplicationService.GetInstance(projectName, sessionId, userName);
            // Relies on the instance exposing SoundManager through GetService, which answers only
            // to that exact type. Otherwise the cast yields null and the call that follows throws
            // NullReferenceException.
            return (SoundManager)app.GetService(typeof(SoundManager));
        }

        #endregion
    }
}
