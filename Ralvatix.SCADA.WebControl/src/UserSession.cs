using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Permissions;
using Ralvatix.GraphicEngine;
using Ralvatix.ObjectModel;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Reports;
using Ralvatix.SCADA.WebControl.Lib;
using Ralvatix.Tools;
using Ralvatix.Tools.Security;

namespace Ralvatix.SCADA.WebControl
{
	internal class UserSession : MarshalByRefObject, IDisposable, IServiceProvider
	{
		private readonly List<IServiceProvider> m_serviceHandlers = new List<IServiceProvider>();
		internal readonly RemoteProject m_owner;
		/// <summary>
		/// Read and written only under lock (this) because remote calls may reach the object on
		/// different threads.
		/// </summary>
		private DateTime m_lastAccess;

		/// <summary>
		/// Инициализирует новый экземпляр класса <see cref="UserSession"/>.
		/// </summary>
		public UserSession(RemoteProject owner)
		{
			m_owner = owner;
			m_lastAccess = DateTime.UtcNow;

			// The per-session presentation handlers (mnemoschemes, reports, desktops, alarms,
			// events, charts, sound) are served by the session's worker process
			// (Ralvatix.SCADA.WebControlProcess); their older copies here stay out of the build.
		}

		/// <summary>
		/// Получает время последнего доступа к объекту.
		/// </summary>
		public DateTime LastAccess
		{
			get
			{
				lock (this)
					return m_lastAccess;
			}
		}

		/// <summary>
		/// получает признак отсутствия активности клиентской сессии.
		/// </summary>
		 public bool IsNotActive
		 {
			 get
			 {
				 // Abs also treats a clock moved backwards by more than the leasing time as
				 // inactivity.
				 return System.Math.Abs((DateTime.UtcNow - LastAccess).TotalMilliseconds) > m_owner.UserSessionLeasingTime.TotalMilliseconds;
			 }
		 }

		/// <summary>
		/// Имя пользователя, осуществившего доступ к объекту.
		/// </summary>
		public string UserName { get; set; }

		/// <summary>
		/// Получение или задание пользователя, осуществившего вход в систему
		/// </summary>
		public IProjectUser User { get; set; }

		#region  IDisposable Members

		/// <summary>
		/// Освобождает неуправляемые ресурсы, которые использует объект.
		/// </summary>
		public void Dispose()
		{
			// Logoff happens before handlers are disposed, and only when a user name was set.
			string userName = UserName;
			if (!string.IsNullOrEmpty(userName))
			{
				m_owner.LogOff(userName);
			}
			foreach (var handler in this.m_serviceHandlers)
			{
				((ServiceHandlers.ServiceHandlerManagerBase)handler).Dispose();
			}
		}
		#endregion

		/// <summary>
		/// Предоставляет возможность для доступа к запрошенному сервису.
		/// </summary>
		/// <param name="serviceType">Тип запрошенного сервиса.</param>
		/// <returns>Экземпляр запрошенного сервиса, в случае его отсутствия - <see langword="null"/>.</returns>
		public object GetService(Type serviceType)
		{
			// Returns null when no handler supplies the service.
			return m_serviceHandlers.Select(handler => handler.GetService(serviceType))
									.FirstOrDefault(service => service != null);
		}

		/// <summary>
		/// Обновляет время последнего доступа к объекту.
		/// </summary>
		public void UpdateLastAccess()
		{
			lock (this)
				m_lastAccess = DateTime.UtcNow;
		}

		/// <summary>
		/// Получает службу удержания времени существования. Переопределенный метод всегда возвращает значение <see langword="null"/>, удаленный объект существует неограниченное время.
		/// </summary>
		/// <returns>Всегда возвращает <see langword="null"/>.</returns>
		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.Infrastructure)]
		public override Object InitializeLifetimeService()
		{
			// A null lease keeps the remoting object alive until the process ends instead of
			// letting it expire.
			return null;
		}

        /// <summary>
        /// Отдает информацию об открытых вкладках.
        /// </summary>
        /// <returns>Массив <see cref="OpenedViewInfo"/>.</returns>
        public IList<OpenedViewInfo> GetViewsInformation()
        {
            var info = new List<OpenedViewInfo>();
            foreach (var handler in this.m_serviceHandlers)
                info.AddRange(((ServiceHandlers.ServiceHandlerManagerBase)handler).OpenedViews);
            return info;
        }
	}
}
