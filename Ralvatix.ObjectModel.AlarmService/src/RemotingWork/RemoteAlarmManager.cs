/*
 * Client-side alarm manager that forwards dictionary and filter requests for its project item to
 * an AlarmServer obtained from the project server, and keeps the results in a Cache. Each remote
 * access runs CheckConnection first and ProcessingException on failure. After an error, later
 * calls therefore fail fast with the same exception for 15 seconds instead of contacting the
 * server again. ServerChanged swaps the server and discards everything cached, so later accesses
 * fetch again from the new server. Sync readers and registrators are built around this instance.
 */
using System;
using System.Collections.Generic;
using Ralvatix.ObjectModel.AlarmService.Resources;
using Ralvatix.ObjectModel.AlarmServiceInterfaces;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.ReservationManaging;
using Ralvatix.ObjectModel.Server;
using Ralvatix.Tools.Caching;
using Ralvatix.Tools.Parameters;

namespace Ralvatix.ObjectModel.AlarmService.RemotingWork
{
    public sealed class RemoteAlarmManager : ProjectItemBoundObject, IAlarmManager, IReservationNotification
    {
        /// <summary>
        /// This field is static, so all instances share one lock. It serializes the service lookup
        /// and the server and cache swap in ServerChanged.
        /// </summary>
        private static object m_locker = new object();

        private ProjectServer m_server;
        /// <summary>
        /// UTC time of the last failed remote call. CheckConnection reads it only while
        /// m_noDataSourceException is set.
        /// </summary>
        private DateTime m_noDataSource = DateTime.MaxValue;
        /// <summary>
        /// A non-null value turns on the 15-second fast-fail in CheckConnection.
        /// </summary>
        private Exception m_noDataSourceException;

        /// <summary>
        /// Holds the resolved AlarmServer and the fetched dictionaries under string keys.
        /// ServerChanged replaces it with an empty one.
        /// </summary>
        private Cache m_cache = new Cache();

        public RemoteAlarmManager(ProjectServer server)
        {
            m_server = server;
        }

        public AlarmServer AlarmServer
        {
            get
            {
                // The resolved service is kept for one minute, so the project server is asked for
                // it again only after that time expires.
                var server = (AlarmServer)m_cache.Get("alarmServer");
                if (server == null)
                {
                    object temp;
                    lock (m_locker)
                    {
                        // Only the lookup is locked, so two threads that both miss the cache can
                        // each fetch the service.
                        temp = m_server.GetService(typeof(AlarmServer));
                    }

                    server = (AlarmServer)m_cache.AddItem("alarmServer", temp, TimeSpan.FromMinutes(1));
                }

                if (server == null)
                {
                    // The getters below read AlarmServer inside their try blocks, so this
                    // exception is also recorded by ProcessingException and starts the fast-fail
                    // window.
                    throw new ObjectModelServerException(string.Format(Strings.ErrorWhenLoadRemoteDataServiceNotSupported, typeof(AlarmServer)));
                }

                return server;
            }
        }

        public IEventsDictionary EventsDictionary
        {
            get
            {
                // If a call failed less than 15 seconds ago, the stored exception is thrown here
                // before the server is touched.
                CheckConnection();
                try
                {
                    // Clearing the stored failure before the call means a success ends the
                    // fast-fail state. A new failure sets it again in ProcessingException.
                    m_noDataSourceException = null;
                    // The dictionary is fetched once and then served from the cache with the
                    // cache's default lifetime, since no expiry is given.
                    return (IEventsDictionary)m_cache.Get("EventsDictionary") ?? (IEventsDictionary)m_cache.AddItem("EventsDictionary", AlarmServer.GetEventsDictionary(ProjectItem.Id));
                }
                catch (Exception ex)
                {
                    ProcessingException(ex);
                    throw;
                }
            }
        }

        public ITypesDictionary TypesDictionary
        {
            get
            {
                CheckConnection();
                try
                {
                    m_noDataSourceException = null;
                    return (ITypesDictionary)m_cache.Get("TypesDictionary") ?? (ITypesDictionary)m_cache.AddItem("TypesDictionary", AlarmServer.GetTypesDictionary(ProjectItem.Id));
                }
                catch (Exception ex)
                {
                    ProcessingException(ex);
                    throw;
                }
            }
        }

        public ISeverityDictionary SeverityDictionary
        {
            get
            {
                CheckConnection();
                try
                {
                    // This getter does not clear the stored failure, so an old exception stays
                    // recorded until another getter clears or replaces it.
                    return (ISeverityDictionary)m_cache.Get("SeverityDictionary") ?? (ISeverityDictionary)m_cache.AddItem("SeverityDictionary", AlarmServer.GetSeverityDictionary(ProjectItem.Id));
                }
                catch (Exception ex)
                {
                    ProcessingException(ex);
                    throw;
                }
            }
        }

        public IGroupsDictionary GroupsDictionary
        {
            get
            {
                CheckConnection();
                try
                {
                    return (IGroupsDictionary)m_cache.Get("GroupsDictionary") ?? (IGroupsDictionary)m_cache.AddItem("GroupsDictionary", AlarmServer.GetGroupsDictionary(ProjectItem.Id));
                }
                catch (Exception ex)
                {
                    ProcessingException(ex);
                    throw;
                }
            }
        }

        public IEventsPrintSettingsDictionary EventsPrintSettings
        {
            get
            {
                CheckConnection();
                try
                {
                    m_noDataSourceException = null;
                    return (IEventsPrintSettingsDictionary)m_cache.Get("EventsPrintSettings") ?? (IEventsPrintSettingsDictionary)m_cache.AddItem("EventsPrintSettings", AlarmServer.GetEventsPrintSettings(ProjectItem.Id));
                }
                catch (Exception ex)
                {
                    ProcessingException(ex);
                    throw;
                }
            }
        }

        public IEventsFileExportSettingsDictionary EventsFileExportSettings
        {
            get
            {
                CheckConnection();
                try
                {
                    m_noDataSourceException = null;
                    return (IEventsFileExportSettingsDictionary)m_cache.Get("EventsFileExportSettings") ?? (IEventsFileExportSettingsDictionary)m_cache.AddItem("EventsFileExportSettings", AlarmServer.GetEventsFileExportSettings(ProjectItem.Id));
                }
                catch (Exception ex)
                {
                    ProcessingException(ex);
                    throw;
                }
            }
        }

        public IFilterSettingsDictionary FilterSettings
        {
            get
            {
                CheckConnection();
                try
                {
                    m_noDataSourceException = null;
                    // Unlike the other dictionaries, filter settings expire after one minute, so
                    // server-side changes appear within about that time.
                    return (IFilterSettingsDictionary)m_cache.Get("FilterSettings") ??
                           (IFilterSettingsDictionary)m_cache.AddItem("FilterSettings", AlarmServer.GetEventsFilterSettings(ProjectItem.Id), TimeSpan.FromMinutes(1));
                }
                catch (Exception ex)
                {
                    ProcessingException(ex);
                    throw;
                }
            }
        }

        public List<IEventsProtocolFilterOptions> SetParametersToFilterOptions(IList<FilterParametersInfo> filterParameters, ParameterValue[] paramValues, out bool result)
        {
            List<IEventsProtocolFilterOptions> ret;
            // If either argument is null, the method returns an empty list with result false,
            // without checking the connection or calling the server.
            if (filterParameters != null && paramValues != null)
            {
                CheckConnection();
                try
                {
                    // The server fills result through the out parameter; on an exception, the
                    // failure is recorded before it is rethrown.
                    ret = AlarmServer.SetParametersToFilterOptions(ProjectItem.Id, filterParameters, paramValues, out result);
                }
                catch (Exception ex)
                {
                    ProcessingException(ex);
                    throw;
                }
            }
            else
            {
                result = false;
                return new List<IEventsProtocolFilterOptions>();
            }

            return ret;
        }

        public IEventSyncReader GetEventSyncReader()
        {
            // The reader receives this manager rather than the server, so it goes through the
            // current AlarmServer of this instance.
            return new RemoteEventsSyncReader(this);
        }

        public IEventAsyncReader GetEventAsyncReader()
        {
            return null;
        }

        public IEventRegistrator GetEventRegistrator()
        {
            return new RemoteEventsRegistrator(this);
        }

        public event EventHandler<DataAccessErrorEventArgs> IOError;

        public string GetOwnerFullFileName()
        {
            return String.Empty;
        }

        public void ServerChanged(ProjectServer server)
        {
            // The same static lock as the service lookup keeps the swap from interleaving with a
            // GetService call on the old server.
            lock (m_locker)
            {
                m_server = server;
                // A fresh cache drops the cached AlarmServer and all dictionaries, so the next
                // access resolves them from the new server.
                m_cache = new Cache();
            }
        }

        public override object Clone()
        {
            var item = (RemoteAlarmManager)base.Clone();
            // Handlers carried over by base.Clone are dropped, so subscribers of the original are
            // not notified through the copy.
            item.IOError = null;
            return item;
        }

        private void ProcessingException(Exception e)
        {
            // UtcNow matches the clock that CheckConnection compares against.
            m_noDataSource = DateTime.UtcNow;
            m_noDataSourceException = e;

            // Every recorded failure is also passed to RemoteErrorPublisher along with this
            // manager.
            RemoteErrorPublisher.Publish(this, e);
        }

        private void CheckConnection()
        {
            if (m_noDataSourceException != null)
            {
                // Example: after a failure at time t, a call at t+14 s rethrows the stored
                // exception and a call at t+16 s goes to the server. Math.Abs also keeps the
                // window when the clock has moved back slightly.
                if (Math.Abs(DateTime.UtcNow.Subtract(m_noDataSource).TotalSeconds) < 15)
                {
                    throw m_noDataSourceException;
                }
            }
        }
    }
}
