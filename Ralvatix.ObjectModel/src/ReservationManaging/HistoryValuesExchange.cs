using System;
using System.Collections.Generic;
using Ralvatix.Tools;
using Ralvatix.ObjectModel.Server;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Properties;
using Ralvatix.Tools.HostFramework;
using System.Security.Permissions;
using Ralvatix.ObjectModel.OPCHDAConnector.ReserveSharedClient;

namespace Ralvatix.ObjectModel.ReservationManaging
{
    /// <summary>
    /// Обеспечивает обмен архивными значениями атрибутов между основным и дублирующим серверами
    /// </summary>
    public class HistoryValuesExchange : MarshalByRefObject
    {
        // Версия.
        public const Int32 Version = 1;

        #region Обеспечение бесконечной длительности жизни в режиме реализации модели взаимодействия удаленных объектов MarshalByRefObject

        /// <summary>
        /// Получает объект обслуживания времени существования, который будет управлять политикой времени существования для данной экземпляра.
        /// </summary>
        /// <returns>
        /// Объект обслуживания времени существования схемы ObjRef.
        /// </returns>
        /// <exception cref="T:System.Security.Permissions.SecurityPermission">
        ///   <see cref="T:System.Security.Permissions.SecurityPermission"/> брошен, когда вызывающий скрипт или модуль не имеет требуемое разрешение.
        /// </exception>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.Infrastructure)]
        public override Object InitializeLifetimeService()
        {
            // Returning null gives this remote object an infinite lease, so the remoting runtime
            // never collects it between archive requests.
            return null;
        }

        #endregion

        #region ServerProject

        /// <summary>
        /// Возвращает текущий проект сервера дублирующей системы.
        /// </summary>
        /// <value>Текущий проект.</value>
        /// <exception cref="ObjectModelServerException">Проект еще не загружен.</exception>
        public static Project Project
        {
            get
            {
                // Read the shared project once so the null check and the returned value refer to
                // the same object.
                Project project = Project.Instance;
                if (project == null)
                {
                    // Every exchange method relies on this throw to fail fast before touching any
                    // service.
                    throw new ObjectModelServerException(Strings.ServerProjectNotLoaded);
                }

                return project;
            }
        }

        #endregion ServerProject

        /// <summary>
        /// Возвращает архивные значения атрибута.
        /// </summary>
        /// <param name="projectItemId">Идентификатор компонента в проекте</param>
        /// <param name="historyTagInfo">Информация о теге хранящем архивные значения</param>
        /// <param name="startTime">Время начала запроса</param>
        /// <param name="endTime">Время окончания запроса</param>
        /// <param name="numberOfValues">Число возвращаемых значений</param>
        /// <param name="bounds">Флаг запроса левой границы или граници входящих значений</param>
        /// <returns>Список архивных значений атрибута</returns>
        /// <exception cref="ObjectModelServerException">Проект еще не загружен.</exception>
        public List<AttributeValue> GetHistoryValues(Guid projectItemId, HistoryTagInfo historyTagInfo, DateTime startTime, DateTime endTime, Int32 numberOfValues, Boolean bounds)
        {
            Project project = Project;
            // A project without the archive reservation service yields an empty list below, not an
            // exception.
            IReservationHistoryValues reserveHistoryValuesService = (IReservationHistoryValues)project.GetService(typeof(IReservationHistoryValues));

            if (reserveHistoryValuesService != null)
            {
                List<AttributeValue> result = reserveHistoryValuesService.GetHistoryValues(projectItemId, historyTagInfo, startTime, endTime, numberOfValues, bounds);
                // Null and empty results are both turned into a new empty list, so remote callers
                // never receive null from this method.
                if ((result != null) && (result.Count > 0))
                {
                    return result;
                }
            }

            // Reached when the service is missing or returned nothing; callers can iterate the
            // result without a null check.
            return new List<AttributeValue>();
        }

        /// <summary>
        /// Возвращает состояние OPCHDA сервера
        /// </summary>
        /// <param name="projItemId">Идентификатор компонента в проекте</param>
        /// <param name="serverId">Идентификатор OPCHDA сервера</param>
        /// <param name="computerName">Имя компьютера, на котором находится OPCHDA сервер</param>
        /// <returns>true - сервер запущен, false - сервер не запущен</returns>
        public bool QueryOPCHDAServerStatus(Guid projItemId, Guid serverId, String computerName)
        {
            Project project = Project;
            // Unlike the other methods in this class, this one has no ObjectModelServerException
            // in its summary, but the Project getter still throws when no project is loaded.
            IReservationHistoryValues reserveHistoryValuesService = (IReservationHistoryValues)project.GetService(typeof(IReservationHistoryValues));

            if (reserveHistoryValuesService != null)
            {
                Boolean result = reserveHistoryValuesService.GetOPCHDAServerStatus(projItemId, serverId, computerName);
                return result;
            }

            // With no service the archive server is reported as not running, which is the same
            // answer as a real "stopped" status.
            return false;
        }
    }
}
