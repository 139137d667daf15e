/*
 * Server object that can be called remotely, through which a client obtains data source parameter
 * changes from the master. Both methods resolve the current Project, request its
 * IReservationDataSourcesParameters service and pass the call on. With no such service, the time
 * method returns DateTime.MinValue and the list method sets its out list to null.
 */
using System;
using System.Collections.Generic;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.ConditionManaging;
using Ralvatix.ObjectModel.Server;
using Ralvatix.Tools.Alarms;
using Ralvatix.ObjectModel.Resources;

namespace Ralvatix.ObjectModel.ReservationManaging
{
    /// <summary>
    /// Класс для передачи параметров источников данных
	/// с сервера на клиент
    /// </summary>
    public class DataSourcesParametersValuesExchange : MarshalByRefObject
    {
        public const int Version = 1;

        #region Время жизни объекта

        /// <summary>
        /// Returning null gives the remoting object an unlimited lease, so it is not released when
        /// a lease would expire.
        /// </summary>
        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.Infrastructure)]
        public override Object InitializeLifetimeService()
        {
            return null;
        }

        #endregion Время жизни объекта

        /// <summary>
        /// Текущий проект
        /// </summary>
        public static Project Project
        {
            // Throws ObjectModelServerException rather than returning null when no project is
            // loaded, so every remote call fails the same way in that state.
            get
            {
                Project prj = Project.Instance;
                if (prj == null)
                {
                    throw new ObjectModelServerException(Strings.ServerProjectNotLoaded);
                }
                return prj;
            }
        }

        #region Методы удаленного обращения для получения параметров

        /// <summary>
        /// Возвращает время последнего изменения параметров источников данных на мастере
        /// </summary>
        /// <param name="projItemId"></param>
        /// <returns></returns>
        public DateTime GetDataSourcesParametersValuesChanges(Guid projItemId)
        {
            Project project = Project;

            IReservationDataSourcesParameters dataSourcesParameters = ((IReservationDataSourcesParameters)project.GetService(typeof(IReservationDataSourcesParameters)));
            // DateTime.MinValue is returned when the project has no data source parameters
            // service.
            if (dataSourcesParameters != null)
            {
				DateTime lastLogTime = dataSourcesParameters.GetLastDataSourcesParametersChangesTimeFromMaster(projItemId);
				return lastLogTime;
            }
            return DateTime.MinValue;
        }

        /// <summary>
        /// Возвращает параметры источников данных, измененные на мастере (вызывается с клиента)
        /// </summary>
        /// <param name="dataSourcesParametersValues"></param>
        public void GetLastDataSourcesParametersValues(Guid projItemId, DateTime lastMasterChangeTime, out List<DataSourcesParametersItem> dataSourcesParametersValues)
        {
            Project project = Project;

            IReservationDataSourcesParameters dataSourcesParameters = ((IReservationDataSourcesParameters)project.GetService(typeof(IReservationDataSourcesParameters)));
            if (dataSourcesParameters != null)
            {
                // The service fills the out list; without the service the caller receives null,
                // not an empty list.
                dataSourcesParameters.GetLastDataSourcesParametersFromMaster(projItemId, lastMasterChangeTime, out dataSourcesParametersValues);
            }
            else
            {
                dataSourcesParametersValues = null;
            }
        }

        #endregion // Методы удаленного обращения для получения параметров
    }
}
