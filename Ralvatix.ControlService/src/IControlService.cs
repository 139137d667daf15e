/*
 * Declares the service status values and the control-service contract. The contract combines the
 * component-type, configurator and event-logger contracts and also exposes each one through its
 * own property.
 */
using System.ServiceProcess;
using Ralvatix.TDS.Tools;
using System;
using Ralvatix.ControlService.Interfaces;
using System.Runtime.InteropServices;

namespace Ralvatix.ControlService
{
    /// <summary>
    /// Статус сервиса
    /// </summary>
    public enum ServiceStatus
    {
        /// <summary>
        /// None is 0 and the others follow in order, so Error is 1 and StopPending is 8.
        /// </summary>
        None = 0,
        Error,
        ContinuePending,
        Paused,
        PausePending,
        Running,
        StartPending,
        Stopped,
        StopPending,
    }

	/// <summary>
	/// Интерфейс задачи контрольного сервера
	/// </summary>
	public interface IControlService : IComponentTypeManager, IComponentConfiguratorsManager, IEventLogger
	{
		bool Verification
		{
			get;
		}

        IComponentConfiguratorsManager ComponentConfiguratorsManager
        {
            get;
        }

        IComponentTypeManager ComponentTypeManager
        {
            get;
        }

        IEventLogger EventLogger
        {
            get;
        }

		string ExecuteCSCommands(System.Guid vSessionID, String sCmdInXML);
	}
}
