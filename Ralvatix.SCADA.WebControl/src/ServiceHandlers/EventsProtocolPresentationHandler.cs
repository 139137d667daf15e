using System;
using System.Collections.Generic;
using System.Data;
using System.Runtime.Remoting;
using System.Security.Principal;
using System.Web.SessionState;
using Ralvatix.SCADA.WebControl.Lib;
using Ralvatix.SCADA.WebControl.Lib.Events;
using Ralvatix.SCADA.WebControl.Resources;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.SCADA.WebControl.ServiceHandlers
{
    /// <summary>
    /// Клиентский .NET Remoting обработчик, реализующий обмен пользовательскими аварийно-предупредительными сигналами.
    /// </summary>
    public sealed class EventsProtocolPresentationHandler : ApplicationServerServiceHandler, IServerEventsProtocolHandler
    {
        /// <summary>
        /// Идентификатор типа сервиса.
        /// </summary>
        internal static readonly Guid SPresentationTypeCode = new Guid("33465C70-DBD6-4db3-83A6-20E8B8529A43");

        /// <summary>
        /// Идентификатор типа сервиса.
        /// </summary>
        protected override Guid ServiceTypeCode
        {
            // Returns the same static value on every call. The value identifies this handler's
            // service type, so changing it would break any code that looks the handler up by that
            // code.
            get { return SPresentationTypeCode; }
        }

        #region Члены IServerEventsProtocolHandler

        /// <summary>
        /// Метод для получения списка доступных по умолчанию колонок листа пользовательских событий.
        /// </summary>
        /// <param name="userName">Имя пользователя, инициировавшего операцию.</param>
        /// <param name="sessionId">Идентификатор сессии пользователя, инициировавшего операцию.</param>
        /// <param name="projectName">Наименование разрабатываемого проекта.</param>
        /// <returns>Доступные по умолчанию колонки листа пользовательских событий.</returns>
        /// <exception cref="WebControlException">Ошибка при обработки запроса клиента.</exception>
        /// <exception cref="WebControlSessionExpiredException"><see cref="WebControlSessionExpiredException" /></exception>        
        /// <exception cref="SecurityException">Ошибка при проверке безопасности.</exception>        
        public IEnumerable<string> GetDefaultEventsColumns(string userName, string sessionId, string projectName)
        {
            // projectName is checked before the try block, so a failure here reaches the caller as
            // it is and is not wrapped in WebControlException. userName and sessionId are not
            // checked here and go straight to the manager lookup.
            Constraints.ParameterNotNullOrEmpty(projectName, "projectName");

            try
            {
                // The chain runs in this order: the manager for this project, user and session;
                // then the project session for sessionId; then its EventsProtocolManager service;
                // then the entry for this project and user. A missing link shows up as an
                // exception, which is wrapped below unless it is a session or security error.
                return ((EventsProtocolManager)WebControlApplication.Instance.GetManager(projectName, userName, sessionId).Project.GetSession(sessionId).GetService(typeof(EventsProtocolManager))).GetAlarmsEntry(projectName, userName).GetDefaultEventsColumns();
            }
            catch (WebControlSessionExpiredException)
            {
                // Session expiry is rethrown with "throw;" so the caller sees the original
                // exception and stack trace. This catch has to stay above the general Exception
                // catch, or an expired session would reach the client as a generic service error.
                throw;
            }
            catch (SecurityException)
            {
                // Security failures pass through unchanged for the same reason. Keep this catch
                // before the Exception catch below.
                throw;
            }
            catch (Exception exc)
            {
                // Every other failure is wrapped with the original exception as its inner
                // exception. This includes a failed cast of the session service and a null result
                // anywhere in the lookup chain.
                throw new WebControlException(Strings.OccurExceptionInAlarmProcessing, exc);
            }
        }

        /// <summary>
        /// Метод для получения списка доступных колонок листа пользовательских событий.
        /// </summary>
        /// <param name="userName">Имя пользователя, инициировавшего операцию.</param>
        /// <param name="sessionId">Идентификатор сессии пользователя, инициировавшего операцию.</param>
        /// <param name="projectName">Наименование разрабатываемого проекта.</param>
        /// <returns>Доступные колонки листа пользовательских событий.</returns>
        /// <exception cref="WebControlException">Ошибка при обработки запроса клиента.</exception>
        /// <exception cref="WebControlSessionExpiredException"><see cref="WebControlSessionExpiredException" /></exception>        
        /// <exception cref="SecurityException">Ошибка при проверке безопасности.</exception>        
        public IEnumerable<string> GetAvailableEventsColumns(string userName, string sessionId, string projectName)
        {
            Constraints.ParameterNotNullOrEmpty(projectName, "projectName");

            try
            {
                // Resolved the same way as the default columns, but returns the full set of
                // columns that can be requested rather than the default subset.
                return ((EventsProtocolManager)WebControlApplication.Instance.GetManager(projectName, userName, sessionId).Project.GetSession(sessionId).GetService(typeof(EventsProtocolManager))).GetAlarmsEntry(projectName, userName).GetAvailableEventsColumns();
            }
            catch (WebControlSessionExpiredException)
            {
                throw;
            }
            catch (SecurityException)
            {
                throw;
            }
            catch (Exception exc)
            {
                throw new WebControlException(Strings.OccurExceptionInAlarmProcessing, exc);
            }
        }

        /// <summary>
        /// Метод для получения таблицы пользовательских событий(с учетом фильтра)
        /// </summary>
        /// <param name="userName">Имя пользователя, инициировавшего операцию.</param>
        /// <param name="sessionId">Идентификатор сессии пользователя, инициировавшего операцию.</param>
        /// <param name="projectName">Наименование разрабатываемого проекта.</param>
        /// <param name="projectItemId">Ид. конфигурируемого объекта в текущем разрабатываемом проекте.</param>
        /// <param name="columns">Колонки запрашиваемой таблицы</param>
        /// <param name="filters">Фильтры запрашиваемой таблицы</param>
        /// <param name="filter">Фильтр заполнения(диапазон заполнения)</param>
        /// <param name="startIndex">Начальный индекс строк</param>
        /// <param name="requestRowsCount">Количество строк</param>
        /// <returns>Таблица пользовательских событий.</returns>
        /// <exception cref="WebControlException">Ошибка при обработки запроса клиента.</exception>
        /// <exception cref="WebControlSessionExpiredException"><see cref="WebControlSessionExpiredException" /></exception>        
        /// <exception cref="SecurityException">Ошибка при проверке безопасности.</exception>        
        public DataTable GetEventsTable(string userName, string sessionId, string projectName, Guid projectItemId, IEnumerable<string> columns, IEnumerable<EventFilterDescriptor> filters, EventFilterConditionDescriptorFromTimeCount filter, int startIndex, int requestRowsCount)
        {
            Constraints.ParameterNotNullOrEmpty(projectName, "projectName");

            try
            {
                // startIndex and requestRowsCount are passed on unchecked, so zero or negative
                // values are handled, or rejected, further down the call chain. The same goes for
                // null columns, filters or filter.
                return ((EventsProtocolManager)WebControlApplication.Instance.GetManager(projectName, userName, sessionId).Project.GetSession(sessionId).GetService(typeof(EventsProtocolManager))).GetAlarmsEntry(projectName, userName)
                    .GetEventsTable(projectItemId, columns, filters, filter, startIndex, requestRowsCount);
            }
            catch (WebControlSessionExpiredException)
            {
                // Rethrown unchanged, as in the other methods of this handler.
                throw;
            }
            catch (SecurityException)
            {
                throw;
            }
            catch (Exception exc)
            {
                // Wrapped with the same message as every other method here, so the client cannot
                // tell from the message alone which operation failed. The inner exception carries
                // the detail.
                throw new WebControlException(Strings.OccurExceptionInAlarmProcessing, exc);
            }
        }

        /// <summary>
        /// Метод для получения количества пользовательских событий соответствующих фильтрам и диапазону времени 
        /// </summary>
        /// <param name="userName">Имя пользователя, инициировавшего операцию.</param>
        /// <param name="sessionId">Идентификатор сессии пользователя, инициировавшего операцию.</param>
        /// <param name="projectName">Наименование разрабатываемого проекта.</param>
        /// <param name="projectItemId">Ид. конфигурируемого объекта в текущем разрабатываемом проекте.</param>
        /// <param name="filters">Фильтры поиска в таблице</param>
        /// <param name="filter">Условие фильтрации по диапазону времени</param>
        /// <returns>Количество пользовательских событий.</returns>
        /// <exception cref="WebControlException">Ошибка при обработки запроса клиента.</exception>
        /// <exception cref="WebControlSessionExpiredException"><see cref="WebControlSessionExpiredException" /></exception>
        /// <exception cref="SecurityException">Ошибка при проверке безопасности.</exception>        
        public int GetEventsCount(string userName, string sessionId, string projectName, Guid projectItemId, IEnumerable<EventFilterDescriptor> filters, EventFilterConditionDescriptorFromTimeCount filter)
        {
            Constraints.ParameterNotNullOrEmpty(projectName, "projectName");

            try
            {
                // Takes the same filters and time condition as GetEventsTable, but with no columns
                // or row range. Callers can pair the count with a page request to work out the
                // number of pages. For example, 250 events at 100 rows per page gives 3 pages.
                return ((EventsProtocolManager)WebControlApplication.Instance.GetManager(projectName, userName, sessionId).Project.GetSession(sessionId).GetService(typeof(EventsProtocolManager))).GetAlarmsEntry(projectName, userName).GetEventsCount(projectItemId, filters, filter);
            }
            catch (WebControlSessionExpiredException)
            {
                throw;
            }
            catch (SecurityException)
            {
                throw;
            }
            catch (Exception exc)
            {
                throw new WebControlException(Strings.OccurExceptionInAlarmProcessing, exc);
            }
        }

        /// <summary>
        /// Метод для получения таблицы доступных фильтров для текущей таблицы.
        /// </summary>
        /// <param name="userName">Имя пользователя, инициировавшего операцию.</param>
        /// <param name="sessionId">Идентификатор сессии пользователя, инициировавшего операцию.</param>
        /// <param name="projectName">Наименование разрабатываемого проекта.</param>
        /// <param name="projectItemId">Ид. конфигурируемого объекта в текущем разрабатываемом проекте.</param>
        /// <returns>Доступные фильтры таблицы пользовательских событий.</returns>
        /// <exception cref="WebControlException">Ошибка при обработки запроса клиента.</exception>
        /// <exception cref="WebControlSessionExpiredException"><see cref="WebControlSessionExpiredException" /></exception>        
        /// <exception cref="SecurityException">Ошибка при проверке безопасности.</exception>        
        public IEnumerable<EventFilterDescriptor> GetFilters(string userName, string sessionId, string projectName, Guid projectItemId)
        {
            Constraints.ParameterNotNullOrEmpty(projectName, "projectName");

            try
            {
                // The available filters depend only on projectItemId and the user's entry, not on
                // which columns are requested.
                return ((EventsProtocolManager)WebControlApplication.Instance.GetManager(projectName, userName, sessionId).Project.GetSession(sessionId).GetService(typeof(EventsProtocolManager))).GetAlarmsEntry(projectName, userName).GetFilters(projectItemId);
            }
            catch (WebControlSessionExpiredException)
            {
                throw;
            }
            catch (SecurityException)
            {
                throw;
            }
            catch (Exception exc)
            {
                throw new WebControlException(Strings.OccurExceptionInAlarmProcessing, exc);
            }
        }

        #endregion
    }
}
