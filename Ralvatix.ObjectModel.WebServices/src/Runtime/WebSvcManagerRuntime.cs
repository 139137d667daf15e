/*
 * Runtime side of a web service manager. Start turns each service descriptor of the manager into
 * its runtime object, wraps them in the collection exposed by Services, starts a periodic timer
 * thread, and only then marks the manager ready. Stop reverses this: it clears the ready flag
 * first, disposes the timer thread, disposes each runtime service, and drops the collection. The
 * ready flag is an int changed through Interlocked, so IsReady reads it atomically.
 */
using System;
using Ralvatix.ObjectModel.WebServiceBase.Runtime;
using Ralvatix.ObjectModel.WebServiceBase.Services;
using Ralvatix.ObjectModel.WebServicesInterfaces;
using Ralvatix.Tools.Utilities;
using System.Collections.Generic;
using Ralvatix.ObjectModel.WebServicesInterfaces.Runtime;
using Ralvatix.Tools.Synchronization;
using System.Diagnostics;
using System.Threading;

namespace Ralvatix.ObjectModel.WebServices.Runtime
{
	internal class WebSvcManagerRuntime: IWebSvcRuntimeManager
	{
		/// <summary>
		/// Initial delay and repeat period handed to the timer thread in the constructor.
		/// </summary>
		private const int DelayBeforeStart = 5000;
		private const int Period = 60000;

		private readonly TimerThread m_TimerThread;
		private readonly WebSvcManager m_Manager;
		private WebRuntimeServiceCollection m_ServicesCollection = null;

		/// <summary>
		/// 0 means stopped and 1 means started; it is written only through Interlocked.Exchange in
		/// Start and Stop.
		/// </summary>
		private int m_State = 0;

		internal WebSvcManagerRuntime(WebSvcManager manager)
		{
			Constraints.CheckNotNull(manager, "manager");
			m_Manager = manager;
			// The thread name carries the project item's Id, so each manager's timer thread can be
			// told apart.
			m_TimerThread = new TimerThread(DelayBeforeStart, Period, "WebSvcManagerRuntime_" + this.m_Manager.ProjectItem.Id.ToString("N"));
			m_TimerThread.Tick += OnTimer;
		}

		public bool IsReady
		{
			get
			{
				// CompareExchange with 0 as both value and comparand never changes m_State, so it
				// acts as an atomic read; the result is true only once Start has finished.
				return 1 == Interlocked.CompareExchange(ref m_State, 0, 0);
			}
		}

		public IWebSvcRuntimeServiceCollection Services
		{
			get
			{
				// Null before Start and again after Stop.
				return m_ServicesCollection;
			}
		}

		#region Управление менеджером

		internal void Start()
		{
			List<IWebSvcRuntimeService> runtimeServices = new List<IWebSvcRuntimeService>(this.m_Manager.Services.Count);
			foreach (ServiceDescriptor serviceDescriptor in this.m_Manager.ServicesCollection)
			{
				runtimeServices.Add(serviceDescriptor.GetRuntime());
			}

			this.m_ServicesCollection = new WebRuntimeServiceCollection(runtimeServices);

			// Запускаем таймер
			m_TimerThread.Start();

			if (WebServiceClientLog.Trace.Switch.ShouldTrace(TraceEventType.Information))
			{
				WebServiceClientLog.Trace.TraceData(TraceEventType.Information, 0, string.Format(@"Старт менеджера Web-служб ""{0}""", this.m_Manager.FullName));
			}

			// Set last, so IsReady turns true only after the service collection exists and the
			// timer is running.
			Interlocked.Exchange(ref m_State, 1);
		}

		internal void Stop()
		{
			// Cleared first, so IsReady already reports false while the timer and services are
			// being disposed.
			Interlocked.Exchange(ref m_State, 0);

			if (WebServiceClientLog.Trace.Switch.ShouldTrace(TraceEventType.Information))
			{
				WebServiceClientLog.Trace.TraceData(TraceEventType.Information, 0, string.Format(@"Останов менеджера Web-служб ""{0}""", this.m_Manager.FullName));
			}

			m_TimerThread.Dispose();

			foreach (WebSvcRuntimeService webService in this.m_ServicesCollection)
			{
				webService.Dispose();
			}
			this.m_ServicesCollection = null;
		}

		#endregion

		#region Таймер

		private void OnTimer(object sender, EventArgs e)
		{
		}

		#endregion
	}
}
