using System;
using System.Collections.Generic;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.Tools;
using Ralvatix.ObjectModel.Server;
using Ralvatix.ObjectModel.Properties;
using Ralvatix.ObjectModel.Resources;
using System.ServiceModel;
using Ralvatix.ObjectModel.OPCHDAConnector.ReserveSharedClient;

namespace Ralvatix.ObjectModel.ReservationManaging
{
    /// <summary>
    /// Serves archive values and archive server status: the primary answers for a given project
    /// item, and the backup queries the primary through SlaveModeDataHelper.
    /// </summary>
    public sealed class ReservationHistoryValuesService : IReservationHistoryValues
    {
        private readonly Project m_owner;

        /// <summary>
        /// Конструктор класса ReservationHistoryValuesService.
        /// </summary>
        /// <param name="owner">Проект-владелец.</param>
        public ReservationHistoryValuesService(Project owner)
        {
            m_owner = owner;
        }

        /// <summary>
        /// Выполняет запрос копии архивных значений атрибута у мастера
        /// </summary>
        /// <param name="historyTagInfo">Информация о теге хранящем архивные значения</param>
        /// <param name="startTime">Время начала запроса</param>
        /// <param name="endTime">Время окончания запроса</param>
        /// <param name="numberOfValues">Число возвращаемых значений</param>
        /// <param name="bounds">Флаг запроса левой границы или граници входящих значений</param>
        /// <returns>Архивные значения атрибута.</returns>
        public List<AttributeValue> QueryHistoryValues(HistoryTagInfo historyTagInfo, DateTime startTime, DateTime endTime, Int32 numberOfValues, Boolean bounds)
        {
            // Each reservation item is asked in turn; the first non-empty answer wins, so the
            // order of the dictionary decides which item is used.
            Dictionary<Guid, ReservationManager> reservationManagers = ReservationUtilities.GetReservationManagers(m_owner);

            foreach (KeyValuePair<Guid, ReservationManager> keyValuePair in reservationManagers)
            {
                Guid projectItemId = keyValuePair.Key;

                List<AttributeValue> historyValues = m_owner.SlaveModeDataHelper.QueryHistoryValues(projectItemId, historyTagInfo, startTime, endTime, numberOfValues, bounds);
                if ((historyValues != null) && (historyValues.Count > 0))
                {
                    return historyValues;
                }
            }

            // Never null: when no item returns data, the caller gets an empty list.
            return new List<AttributeValue>();
        }

        /// <summary>
        /// Возвращает архивные значения атрибута.
        /// </summary>
        /// <param name="projectItemId">Идентификатор компонента в проекте</param>
        /// <param name="historyTagInfo">Информация о теге хранящем архивные значения</param>
        /// <param name="startTime">Время начала запроса</param>
        /// <param name="endTime">Время окончания запроса</param>
        /// <param name="numberOfValues">Число возвращаемых значений</param>
        /// <param name="bounds">Флаг запроса левой границы или граници входящих значений</param>
        /// <returns>Архивные значения атрибута.</returns>
        public List<AttributeValue> GetHistoryValues(Guid projectItemId, HistoryTagInfo historyTagInfo, DateTime startTime, DateTime endTime, Int32 numberOfValues, Boolean bounds)
        {
            // Only the primary serves archive values; any other role gets an empty list.
            if ((m_owner.IsReservationSupport) && (m_owner.IsServerStatusMaster()))
            {
                ReservationManager reservationManager = ReservationUtilities.GetReservationManager(m_owner, projectItemId);
                if (reservationManager != null)
                {
                    List<AttributeValue> result = reservationManager.GetHistoryValues(historyTagInfo, startTime, endTime, numberOfValues, bounds);
                    return result;
                }
            }

            // An empty list covers both "not primary" and "unknown project item id", so callers
            // cannot tell these apart.
            return new List<AttributeValue>();
        }

        /// <summary>
        /// Выполняет запрос состояния OPCHDA сервера
        /// </summary>
        /// <param name="serverId">Идентификатор OPCHDA сервера</param>
        /// <param name="computerName">Имя компьютера, на котором находится OPCHDA сервер</param>
        /// <returns>true - сервер запущен, false - сервер не запущен</returns>
        public Boolean QueryOPCHDAServerStatus(Guid serverId, String computerName)
        {
            Boolean result = false;

            Dictionary<Guid, ReservationManager> reservationManagers = ReservationUtilities.GetReservationManagers(m_owner);

            foreach (KeyValuePair<Guid, ReservationManager> keyValuePair in reservationManagers)
            {
                Guid projectItemId = keyValuePair.Key;

                result = m_owner.SlaveModeDataHelper.QueryOPCHDAServerStatus(projectItemId, serverId, computerName);
                if (result)
                {
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Возвращает состояние OPCHDA сервера
        /// </summary>
        /// <param name="projItemId">Идентификатор компонента в проекте</param>
        /// <param name="serverId">Идентификатор OPCHDA сервера</param>
        /// <param name="computerName">Имя компьютера, на котором находится OPCHDA сервер</param>
        /// <returns>true - сервер запущен, false - сервер не запущен</returns>
        public Boolean GetOPCHDAServerStatus(Guid projItemId, Guid serverId, String computerName)
        {
            // Only the primary reports a real status; otherwise the answer is false, the same as
            // "not running".
            if ((m_owner.IsReservationSupport) && (m_owner.IsServerStatusMaster()))
            {
                ReservationManager reservationManager = ReservationUtilities.GetReservationManager(m_owner, projItemId);
                if (reservationManager != null)
                {
                    Boolean result = reservationManager.GetHistoryOwnerStatus(serverId, computerName);
                    return result;
                }
            }

            return false;
        }
    }
}
