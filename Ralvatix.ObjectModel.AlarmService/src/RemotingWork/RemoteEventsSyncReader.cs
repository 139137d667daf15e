/*
 * Client-side event reader that forwards each read for its manager's project item to the remote
 * AlarmServer and unpacks the replies. After a failure, ProcessError records the time and the
 * exception, and for the next ExceptionTimeout seconds reads return empty results without
 * contacting the server. A successful call clears the record. Remoting and socket failures are
 * published and turned into empty results, while other exceptions are recorded and rethrown.
 */
using System;
using System.Net.Sockets;
using System.Runtime.Remoting;
using Ralvatix.Tools.Alarms;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.Server;
using Ralvatix.ObjectModel.AlarmServiceInterfaces;

namespace Ralvatix.ObjectModel.AlarmService.RemotingWork
{
    internal sealed class RemoteEventsSyncReader : IEventSyncReader
    {
        private readonly RemoteAlarmManager m_manager;
        private Exception m_noDataSourceException;
        /// <summary>
        /// Time of the last failure, in UTC. It starts at MaxValue but is read only while
        /// m_noDataSourceException is set, and ProcessError sets both together.
        /// </summary>
        private DateTime m_noDataSource = DateTime.MaxValue;
        private const int ExceptionTimeout = 15; // seconds

        public RemoteEventsSyncReader(RemoteAlarmManager manager)
        {
            Constraints.CheckNotNull(manager, "manager");
            m_manager = manager;
        }

        #region IDisposable Members
        public void Dispose()
        {
        }
        #endregion
        #region IEventSyncReader implementation
        public IEventNotification[] ReadEvents(DateTime startTime, DateTime endTime, int count, bool includeBounds, IEventNotificationFilter[] filters)
        {
            if (m_noDataSourceException != null)
            {
                // Example: a failure at 12:00:00 and a read at 12:00:10 give 10 s, under 15, so
                // the read returns empty at once; a read at 12:00:16 tries the server again.
                if (Math.Abs(DateTime.UtcNow.Subtract(m_noDataSource).TotalSeconds) < ExceptionTimeout)
                {
                    return new IEventNotification[0];
                }
            }
            try
            {
                // Events arrive as bytes from AlarmServer.ReadEvents and are unpacked with the
                // matching conversion helper.
                byte[] arr = m_manager.AlarmServer.ReadEvents(m_manager.ProjectItem.Id, startTime, endTime, count, includeBounds, filters);
                // Clearing the exception ends any back-off after the first successful call.
                m_noDataSourceException = null;
                return EventsConversionHelper.BytesArrayToUserEvents(arr);
            }
            catch (RemotingException ex)
            {
                ProcessError(ex);
                return new IEventNotification[0];
            }
            catch (SocketException ex)
            {
                ProcessError(ex);
                return new IEventNotification[0];
            }
            catch (Exception ex)
            {
                ProcessError(ex);
                throw;
            }
        }

        public DateTime[] ReadEventTimeStamps(DateTime startTime, DateTime endTime, int count, bool includeBounds, IEventNotificationFilter[] filters)
        {
            if (m_noDataSourceException != null)
            {
                // Same back-off window as ReadEvents before the server is contacted.
                if (DateTime.UtcNow.Subtract(m_noDataSource).TotalSeconds < ExceptionTimeout)
                {
                    return new DateTime[0];
                }
            }
            try
            {
                DateTime[] arr = m_manager.AlarmServer.ReadEventTimeStamps(m_manager.ProjectItem.Id, startTime, endTime, count, includeBounds, filters);
                m_noDataSourceException = null;
                return arr;
            }
            catch (RemotingException ex)
            {
                ProcessError(ex);
                return new DateTime[0];
            }
            catch (SocketException ex)
            {
                ProcessError(ex);
                return new DateTime[0];
            }
            catch (Exception ex)
            {
                ProcessError(ex);
                throw;
            }
        }


        public DateTime GetLatestEventTimeStamp()
        {
            if (m_noDataSourceException != null)
            {
                DateTime curTime = System.DateTime.UtcNow;
                TimeSpan diff = curTime.Subtract(m_noDataSource);
                if (diff.TotalSeconds < ExceptionTimeout)
                {
                    return new DateTime();
                }
            }

            try
            {
                // If the manager, the item id or the server reference is missing, no call is made
                // and default DateTime is returned below.
                if ((m_manager != null) && (m_manager.ProjectItem.Id != Guid.Empty) && (m_manager.AlarmServer != null))
                {
                    // The server's wrapper waits at most about one second for its own lookup and
                    // returns DateTime.MinValue when nothing was obtained by then.
                    DateTime latestTimeStamp = m_manager.AlarmServer.GetLatestEventTimeStampAsync(m_manager.ProjectItem.Id);
                    m_noDataSourceException = null;

                    return latestTimeStamp;

                }
            }
            catch (RemotingException ex)
            {
                ProcessError(ex);
            }
            catch (SocketException ex)
            {
                ProcessError(ex);
            }
            catch (Exception ex)
            {
                ProcessError(ex);
                throw;
            }
            return new DateTime();
        }

        #endregion


        #region private
        void ProcessError(Exception e)
        {
            m_noDataSource = DateTime.UtcNow;
            m_noDataSourceException = e;

            // Every error starts the back-off, but only connection-level failures are published
            // through RemoteErrorPublisher.
            if ((e is RemotingException) || (e is SocketException))
            {                   
                RemoteErrorPublisher.Publish(this, e);
            }
        }
        #endregion
    }
}
