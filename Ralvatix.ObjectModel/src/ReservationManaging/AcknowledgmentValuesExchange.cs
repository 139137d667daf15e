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
    /// Обеспечивает обмен значениями атрибутов подтверждаемых аварий между основным и дублирующим серверами
    /// </summary>
    public class AcknowledgmentValuesExchange : MarshalByRefObject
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
            // never disconnects it however long the backup server goes between calls.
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
                // Read the shared project once into a local so the null check and the returned
                // value refer to the same instance.
                Project project = Project.Instance;
                if (project == null)
                {
                    // Throwing here stops every exchange method before it looks up a service, so a
                    // caller sees a clear "project not loaded" error rather than a null
                    // dereference.
                    throw new ObjectModelServerException(Strings.ServerProjectNotLoaded);
                }

                return project;
            }
        }

        #endregion ServerProject

        /// <summary>
        /// Возвращает время последнего изменения значений атрибутов подтверждаемых аварий у мастера
        /// </summary>
        /// <param name="projItemId">Идентификатор компонента проекта резервирования</param>
        /// <returns>Время последнего изменения значений атрибутов подтверждаемых аварий у мастера</returns>
        /// <exception cref="ObjectModelServerException">Проект еще не загружен.</exception>
        public DateTime GetLastAckValuesChanges(Guid projItemId)
        {
            // The getter throws if no project is loaded, so everything below may assume a non-null
            // project.
            Project project = Project;
            IReservationAck reserveAckService = (IReservationAck)project.GetService(typeof(IReservationAck));

            // A project without the acknowledgment reservation service is not an error here; the
            // method reports "no changes" instead.
            if (reserveAckService != null)
            {
                DateTime result = reserveAckService.GetLastAckValuesChangesTimeFromMaster(projItemId);
                return result;
            }
            else
            {
                // DateTime.MinValue is earlier than any real change time, so a caller comparing
                // its local time against it never decides to fetch anything.
                return DateTime.MinValue;
            }
        }

        /// <summary>
        /// Возвращает измененные значения атрибутов подтверждаемых аварий и условий у мастера
        /// </summary>
        /// <param name="projItemId">Идентификатор компонента проекта резервирования</param>
        /// <param name="lastMasterChangeTime">Время последнего изменения у мастера</param>
        /// <param name="lastAckValues">Список измененных подтверждаемых аварий</param>
        /// <param name="lastAckConditionsValues">Список измененных условий</param>
        /// <exception cref="ObjectModelServerException">Проект еще не загружен.</exception>
        public void GetLastAckValues(Guid projItemId, DateTime lastMasterChangeTime, out List<AcknowledgmentValue> lastAckValues, out List<AckConditionValue> lastAckConditionsValues)
        {
            Project project = Project;
            IReservationAck reserveAckService = (IReservationAck)project.GetService(typeof(IReservationAck));

            if (reserveAckService != null)
            {
                // The service fills both out lists; the comparison time is passed through
                // unchanged.
                reserveAckService.GetLastAckValuesFromMaster(projItemId, lastMasterChangeTime, out lastAckValues, out lastAckConditionsValues);
            }
            else
            {
                // Both out parameters must be assigned on every path; null here means the service
                // is absent, which callers must tell apart from an empty list.
                lastAckValues = null;
                lastAckConditionsValues = null;
            }
        }
    }
}
