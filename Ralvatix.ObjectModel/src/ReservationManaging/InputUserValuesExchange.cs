using System;
using System.Collections.Generic;

using Ralvatix.Tools;
using Ralvatix.Tools.Alarms;
using Ralvatix.ObjectModel;
using Ralvatix.ObjectModel.Server;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.ProjectManaging;


using Ralvatix.ObjectModel.Properties;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.HostFramework;
using System.Security.Permissions;
using Ralvatix.Tools.Synchronization;
using Ralvatix.Tools.Scripting;
using Ralvatix.ObjectModel.OPCHDAConnector.ReserveSharedClient;

namespace Ralvatix.ObjectModel.ReservationManaging
{
    /// <summary>
    /// Обеспечивает обмен значениями вводимых пользователем атрибутов между основным и дублирующим серверами
    /// </summary>
    public class InputUserValuesExchange : MarshalByRefObject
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
            // Returning null gives this remote object an infinite lease, so it stays reachable for
            // the whole life of the host process.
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
                // Read the shared project once so the check and the returned value cannot
                // disagree.
                Project project = Project.Instance;
                if (project == null)
                {
                    // All exchange methods go through this getter, so a missing project surfaces
                    // as one known exception type.
                    throw new ObjectModelServerException(Strings.ServerProjectNotLoaded);
                }

                return project;
            }
        }
        #endregion ServerProject

        /// <summary>
        /// Возвращает время последнего изменения значений вводимых пользователем атрибутов у мастера
        /// </summary>
        /// <param name="projItemId">Идентификатор компонента проекта резервирования</param>
        /// <returns>Время последнего изменения значений вводимых пользователем атрибутов у мастера</returns>
        /// <exception cref="ObjectModelServerException">Проект еще не загружен.</exception>
        public DateTime GetLastInputUserValuesChanges(Guid projItemId)
        {
            Project project = Project;
            // A missing input-value reservation service is treated as "no data" rather than as a
            // failure.
            IReservationInputUserValues reserveInputUserValuesService = (IReservationInputUserValues)project.GetService(typeof(IReservationInputUserValues));

            if (reserveInputUserValuesService != null)
            {
                DateTime result = reserveInputUserValuesService.GetLastInputUserValuesChangesFromMaster(projItemId);
                return result;
            }

            // MinValue means "no known change", so a caller that fetches only when the primary is
            // newer will skip the fetch.
            return DateTime.MinValue;
        }

        /// <summary>
        /// Возвращает измененные значения вводимых пользователем атрибутов у мастера
        /// </summary>
        /// <param name="projItemId">Идентификатор компонента проекта резервирования</param>
        /// <param name="lastMasterChangeTime">Время последнего изменения у мастера</param>
        /// <exception cref="ObjectModelServerException">Проект еще не загружен.</exception>
        public List<InputUserValue> GetLastInputUserValues(Guid projItemId, DateTime lastMasterChangeTime)
        {
            Project project = Project;
            IReservationInputUserValues reserveInputUserValuesService = (IReservationInputUserValues)project.GetService(typeof(IReservationInputUserValues));

            if (reserveInputUserValuesService != null)
            {
                // Only values changed after the given primary time are expected back; the time is
                // passed through unchanged.
                List<InputUserValue> result = reserveInputUserValuesService.GetLastInputUserValuesFromMaster(projItemId, lastMasterChangeTime);
                return result;
            }

            // Null, not an empty list, signals that the service is absent; callers must check for
            // null before iterating.
            return null;
        }
    }
}
