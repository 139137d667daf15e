/*
 * Decides whether the Runtime Host server is alive and whether it may be restarted, using a raw
 * TCP probe and then a .NET Remoting call for the project's working status. The address and port
 * from the latest CheckServerStatus call, and the timers for the opening and closing grace
 * periods, are kept in static fields. The whole process therefore shares one set of them, and
 * TryConnectToServer only has an address after CheckServerStatus has run. FindIpAddress locates
 * the server among the host's own addresses, and CheckPossibleToRestart is a separate, stateless
 * check on restart count and spacing.
 */
using Ralvatix.ObjectModel.ReservationManaging;
using Ralvatix.Tools.Utilities;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Remoting;
using Ralvatix.SCADA.RuntimeHostWdtService.Service;

namespace Ralvatix.SCADA.RuntimeHostWdtService.Applications
{
    internal static class CheckRuntimeHostHelper
    {
        /// <summary>
        /// Seconds; a running server whose status has not changed for longer than this is treated
        /// as not alive.
        /// </summary>
        private const int NonOperabilityTimeout = 120;

        static string m_address;
        static int m_port;
        /// <summary>
        /// Start of the opening grace period; meaningful only while m_startWorkingFlag is set.
        /// </summary>
        static DateTime m_dtStartWorking;
        /// <summary>
        /// Start of the closing grace period; meaningful only while m_endWorkingFlag is set.
        /// </summary>
        static DateTime m_dtEndWorking;
        static bool m_startWorkingFlag;
        static bool m_endWorkingFlag;

        /// <summary>
        /// Проверяет состояние сервера Runtime Host
        /// </summary>
        /// <param name="openingTimeout">Время открытия, мин</param>
        /// <param name="closingTimeout">Время закрытия, мин</param>
        /// <param name="port">Порт</param>
        /// <param name="ipAddress">IP адрес</param>
        /// <returns></returns>
        public static bool CheckServerStatus(int openingTimeout, int closingTimeout, int port, string ipAddress)
        {
            bool res = false;
            m_port = port;
            m_address = ipAddress;
            // While the port refuses TCP connections the server counts as still starting, and it
            // is reported alive until the opening timeout runs out.
            if (!TryConnectToServer())
            {
                res = !OpeningTimeoutExpired(openingTimeout);
                return res;
            }

            // A successful connection ends any opening grace period, so the next failure starts a
            // fresh one.
            m_startWorkingFlag = false;
            try
            {
                var srv = (ReservationServer)RemotingServices.Connect(typeof(ReservationServer), StringUtilities.Format("tcp://{0}:{1}/Ralvatix.ObjectModel.ReservationServer.50rem", m_address, m_port));
                // If the proxy or the status service comes back null, res stays false and the
                // server is reported not alive.
                if (srv != null)
                {
                    var sx = (ProjectStatusExchange)srv.GetService(typeof(ProjectStatusExchange));
                    if (sx != null)
                    {
                        WorkingStatus wstatus;
                        sx.GetServerStatus(sx.ProjectId, out wstatus);
                        res = CheckWorkingStatus(wstatus, closingTimeout);
                    }
                }
            }
            catch (InvalidCastException)
            {
                // A cast failure is counted as alive rather than as an error.
                res = true;
            }
            catch (Exception ex)
            {
                // Any other remoting or status error is logged, and the server is reported not
                // alive.
                WdtServiceLog.Trace.TraceData(TraceEventType.Error, 0, "CheckServerStatus() catch exception: " + ex.Message);
                res = false;
            }

            return res;
        }

        /// <summary>
        /// Проверяет статус текущего и предыдущего запуска и возможность перезапуска сервера
        /// </summary>
        /// <param name="maxCountRestart">Максимальное количество перезапсуков</param>
        /// <param name="restartTimeout">Таймаут на рестарт в минутах</param>
        /// <param name="currentCountRestart">Текущее количество перезапсуков</param>
        /// <param name="lastRestartDateTime">Дата последнего перезапуска</param>
        /// <returns>true - если перезапуск возможен, иначе - false</returns>
        public static bool CheckPossibleToRestart(int maxCountRestart, int restartTimeout, int currentCountRestart, DateTime lastRestartDateTime)
        {
            bool b = false;
            // Example: max 3, timeout 10, count 2 and a last restart 12 minutes ago give true;
            // count 3, or a restart 8 minutes ago, give false. The comparison is strict, so
            // exactly 10 minutes is still too soon.
            if (currentCountRestart < maxCountRestart)
            {
                // This is measured against local time, unlike the UTC timers elsewhere in this
                // class, so lastRestartDateTime is read as a local time.
                TimeSpan difference = DateTime.Now - lastRestartDateTime;
                b = difference.TotalMinutes > restartTimeout;
            }
            return b;
        }

        public static bool TryConnectToServer()
        {
            // Uses the address and port stored by the last CheckServerStatus; before that call the
            // address is null and this returns false.
            return CheckServerConnection(m_address, m_port);
        }

        private static bool CheckServerConnection(string ipAddress, int port)
        {
            // An empty address, as left by a failed FindIpAddress, fails without any network
            // attempt.
            if (string.IsNullOrEmpty(ipAddress))
                return false;
            bool result = false;
            try
            {
                IPAddress ip = IPAddress.Parse(ipAddress);
                // Only IPv4 stream sockets are opened, and only SocketException is caught here, so
                // a refused or unreachable connect is logged and yields false.
                using (Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp))
                {
                    socket.Connect(ip, port);
                    if (socket.Connected)
                    {
                        result = true;
                    }
                    socket.Close();
                }
            }
            catch (SocketException ex)
            {
                WdtServiceLog.Trace.TraceData(TraceEventType.Error, 0, "CheckServerConnection() catch exception: " + ex.Message);
            }

            return result;
        }

        /// <summary>
        /// Ищет IP-адрес сервера Runtime Host
        /// </summary>
        /// <param name="port">Порт</param>
        public static string FindIpAddress(int port)
        {
            string ipAddress = string.Empty;
            try
            {
                WdtServiceLog.Trace.TraceData(TraceEventType.Information, 0, Resources.Strings.FindRuntimeHostAddress);
                var ipAddresses = new List<string>();
                // The candidates are the host's own addresses in the order DNS returns them, with
                // loopback appended last; the first one that accepts a TCP connection on the port
                // wins.
                IPHostEntry ipHostEntry = Dns.GetHostByName(Dns.GetHostName());
                foreach (IPAddress iPAddress in ipHostEntry.AddressList)
                {
                    ipAddresses.Add(iPAddress.ToString());
                }
                // поиск сервера runtime host
                ipAddresses.Add("127.0.0.1");
                foreach (var ip in ipAddresses)
                {
                    if (CheckServerConnection(ip, port))
                    {
                        ipAddress = ip;
                        WdtServiceLog.Trace.TraceData(TraceEventType.Information, 0, "IP address: " + ipAddress + ", Port: " + port);
                        return ipAddress;
                    }
                }
            }
            catch (Exception ex)
            {
                WdtServiceLog.Trace.TraceData(TraceEventType.Error, 0, "FindRuntimeHostAddress() catch exception: " + ex.Message);
            }
            // Returns an empty string when no candidate answers or the lookup throws;
            // RuntimeHostAppSettings then retries the search on its next IsActive call.
            return ipAddress;
        }

        private static bool CheckWorkingStatus(WorkingStatus workingStatus, int closingTimeout)
        {
            bool res;
            // An EndWorking status is still reported alive for up to closingTimeout minutes from
            // when it was first seen.
            if (workingStatus.Value == WorkingStatusEnum.EndWorking)
            {
                res = !ClosingTimeoutExpired(closingTimeout);
                return res;
            }
            // Any other status ends the closing grace period, so a later EndWorking starts a new
            // one.
            m_endWorkingFlag = false;
            // LastChangingTime is compared with UTC now; a status last changed more than 120
            // seconds ago makes the server count as not alive.
            if (workingStatus.LastChangingTime < DateTime.UtcNow.AddSeconds(-NonOperabilityTimeout))
            {
                WdtServiceLog.Trace.TraceData(TraceEventType.Warning, 0, Resources.Strings.ServerStatusUpdateTimeExceeded);
                res = false;
            }
            else
            {
                res = true;
            }
            return res;
        }

        private static bool OpeningTimeoutExpired(int openingTimeout)
        {
            // The first failure of a run records the start time, and later failures measure from
            // it.
            if (!m_startWorkingFlag)
            {
                m_dtStartWorking = DateTime.UtcNow;
                m_startWorkingFlag = true;
            }

            // Example: with openingTimeout 5 and a first failure at 10:00, checks up to 10:05
            // return false (still in the grace period) and later ones return true. Clearing the
            // flag then makes the next failure open a new 5-minute window.
            if (m_dtStartWorking < DateTime.UtcNow.AddMinutes(-openingTimeout))
            {
                WdtServiceLog.Trace.TraceData(TraceEventType.Warning, 0, Resources.Strings.OpeningTimeoutExpired);
                if (m_startWorkingFlag)
                {
                    m_startWorkingFlag = false;
                }
                return true;
            }
            return false;
        }

        private static bool ClosingTimeoutExpired(int closingTimeout)
        {
            // Starts timing and logs only on the first EndWorking seen since the flag was last
            // cleared.
            if (!m_endWorkingFlag)
            {
                m_dtEndWorking = DateTime.UtcNow;
                m_endWorkingFlag = true;
                WdtServiceLog.Trace.TraceData(TraceEventType.Warning, 0, Resources.Strings.EndWorkingStatusReceived);
            }

            // Same rule as the opening timeout: expiry clears the flag, so a status that stays
            // EndWorking restarts timing on the next call and is reported alive again for another
            // closingTimeout minutes.
            if (m_dtEndWorking < DateTime.UtcNow.AddMinutes(-closingTimeout))
            {
                WdtServiceLog.Trace.TraceData(TraceEventType.Warning, 0, Resources.Strings.ClosingTimeoutExpired);
                if (m_endWorkingFlag)
                {
                    m_endWorkingFlag = false;
                }
                return true;
            }
            return false;
        }
    }
}
