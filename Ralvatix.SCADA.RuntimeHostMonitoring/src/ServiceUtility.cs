/*
 * Controls Windows services for the monitoring UI. StartService, StopService and ServiceIsRunning
 * first look the name up among installed services with CheckServiceExistence, then query or change
 * its state through a ServiceController disposed at the end of the call. Outcomes go to the
 * HostMonitoring trace, and exceptions raised inside the try blocks are traced and turned into a
 * false result, with their message returned in lastError where the method has one.
 */
using System;
using System.Linq;
using System.ServiceProcess;

namespace Ralvatix.SCADA.RuntimeHostMonitoring
{
	internal static class ServiceUtility
	{
		/// <summary>
		/// Запуск службы с заданным именем. Перед запуском проверяется наличие службы.
		/// </summary>
		/// <param name="serviceName">Имя службы</param>
		/// <param name="lastError">Текст ошибки</param>
		/// <returns>
		/// false в случае провала или отсутствия службы
		/// </returns>
		public static bool StartService(string serviceName, out string lastError)
		{
			if (!CheckServiceExistence(serviceName))
			{
				// A missing service yields false with the formatted not-found text in lastError;
				// nothing further is traced here.
				lastError = string.Format(Resources.Strings.MonitoringServiceNotFound, serviceName);
				return false;
			}

			using (var serviceController = new ServiceController(serviceName))
			{
				try
				{
					lastError = string.Empty;
					// Already running returns false but leaves lastError empty, so a caller can
					// tell "nothing to do" from a failure by checking lastError.
					if (serviceController.Status == ServiceControllerStatus.Running)
					{
						HostMonitoringLog.Trace.TraceInformation(Resources.Strings.MonitoringServiceAlreadyStarted);
						return false;
					}

					serviceController.Start();
					// Waits up to 10 seconds; if the service is not Running by then, WaitForStatus
					// throws System.ServiceProcess.TimeoutException, which the catch turns into
					// false with its message in lastError.
					serviceController.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromSeconds(10));

					HostMonitoringLog.Trace.TraceInformation(Resources.Strings.MonitoringServiceStartedComplete);
					return true;
				}
				catch (Exception error)
				{
					HostMonitoringLog.Trace.TraceData(System.Diagnostics.TraceEventType.Error, 0, error.Message);
					lastError = error.Message;
					return false;
				}
			}
		}

		public static bool ServiceIsRunning(string serviceName)
		{
			// False covers three cases alike: the service is absent, its status cannot be read, or
			// it is not running.
			if (!CheckServiceExistence(serviceName)) return false;

			using (var serviceController = new ServiceController(serviceName))
			{
				try
				{
					return serviceController.Status == ServiceControllerStatus.Running;
				}
				catch (Exception error)
				{
					HostMonitoringLog.Trace.TraceData(System.Diagnostics.TraceEventType.Error, 0, error.Message);
					return false;
				}
			}
		}

		/// <summary>
		/// Остановка службы с заданным именем. 
		/// Перед остановкой проверяется наличие службы.
		/// </summary>
		/// <param name="serviceName">Имя службы</param>
		/// <param name="lastError">Текст ошибки</param>
		/// <returns>
		/// false в случае провала или остутствия службы
		/// </returns>
		public static bool StopService(string serviceName, out string lastError)
		{
			if (!CheckServiceExistence(serviceName))
			{
				lastError = string.Format(Resources.Strings.MonitoringServiceNotFound, serviceName);
				return false;
			}

			using (var serviceController = new ServiceController(serviceName))
			{
				try
				{
					lastError = string.Empty;
					// Only Stopped counts as nothing to do; a service in a pending state still
					// gets Stop called.
					if (serviceController.Status == ServiceControllerStatus.Stopped)
					{
						HostMonitoringLog.Trace.TraceInformation(Resources.Strings.MonitoringServiceAlreadyStopped);
						return false;
					}

					serviceController.Stop();
					serviceController.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromSeconds(10));

					HostMonitoringLog.Trace.TraceInformation(Resources.Strings.MonitoringServiceStoppedComplete);
					return true;
				}
				catch (Exception error)
				{
					HostMonitoringLog.Trace.TraceData(System.Diagnostics.TraceEventType.Error, 0, error.Message);
					lastError = error.Message;
					return false;
				}
			}
		}

		/// <summary>
		/// Проверка наличия службы с заданным именем
		/// </summary>
		private static bool CheckServiceExistence(string serviceName)
		{
			try
			{
				var services = ServiceController.GetServices();
				// The match is exact and case-sensitive against ServiceName, not the display name.
				var existingService = services.Any(s => s.ServiceName == serviceName);
				return existingService;
			}
			catch (Exception error)
			{
                // A failure to enumerate services is traced and reported as the service being
                // absent.
                HostMonitoringLog.Trace.TraceData(System.Diagnostics.TraceEventType.Error, 0, error.Message);
                return false;
			}
		}
	}
}
