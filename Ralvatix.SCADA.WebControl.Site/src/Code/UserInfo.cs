using System;
using System.Net;
using System.Net.Sockets;
using System.Web;

namespace Ralvatix.SCADA.WebControl.Site.Code
{
	/// <summary>
	/// Вспомогательный класс, содержащий информацию о текущем пользователе и его сессии.
	/// </summary>
	public class UserInfo
	{
		#region Private fields
		/// <summary>
		/// Информация о хосте пользователя.
		/// </summary>
		private IPHostEntry m_hostInfo;
		#endregion

		#region Private constants
		/// <summary>
		/// Идентификатор текущей сессии.
		/// </summary>
		private readonly string m_sessionId;

		/// <summary>
		/// IP-адрес хоста пользователя.
		/// </summary>
		private readonly string m_hostAddress;

		/// <summary>
		/// Имя хоста пользователя.
		/// </summary>
		private readonly string m_hostName;

		/// <summary>
		/// Имя пользователя.
		/// </summary>
		private readonly string m_userName;

		/// <summary>
		/// Имя пользователя, с которым осуществлен логон на клиентской машине.
		/// </summary>
		private readonly string m_logonUser;
		#endregion

		#region Public constructors
		/// <summary>
		/// Инициализация нового экземпляра класса.
		/// </summary>
		/// <param name="request"> Запрос к серверу. </param>
		/// <exception cref="System.ArgumentNullException"> 
		/// Выбрасывается в случае, если параметр <paramref name="request"/> равен <c>null</c> 
		/// или его значение уже было установлено. 
		/// </exception>
		public UserInfo(HttpRequest request) : base()
		{
			if (request == null)
			{
				throw new ArgumentNullException(@"request");
			}

			// Without a current context or session, the id is an empty string rather than null.
			if (HttpContext.Current != null && HttpContext.Current.Session != null)
			{
				m_sessionId = HttpContext.Current.Session.SessionID;
			}
			else
			{
				m_sessionId = string.Empty;
			}

			// A context user takes priority. Otherwise the name comes from the AUTH_USER server
			// variable, which may be empty.
			if (HttpContext.Current != null && HttpContext.Current.User != null)
			{
				m_userName = HttpContext.Current.User.Identity.Name;
			}
			else
			{
				// Диалог windows.
				m_userName = request.ServerVariables[@"AUTH_USER"];
			}

			m_hostAddress = request.UserHostAddress;
			// Reading HostInfo here performs a reverse DNS lookup of the client address during
			// construction. If the lookup fails, the IP address is used as the host name.
			try
			{
				m_hostName = this.HostInfo.HostName;
			}
			catch (SocketException)
			{
				m_hostName = m_hostAddress;
			}
			m_logonUser = request.ServerVariables[@"LOGON_USER"];
		}
		#endregion

		#region Public properties
		/// <summary>
		/// Получение IP-адреса хоста пользователя.
		/// </summary>
		public string HostAddress
		{
			get { return m_hostAddress; }
		}

		/// <summary>
		/// Получение имени хоста пользователя.
		/// </summary>
		public string HostName
		{
			get { return m_hostName; }
		}

		/// <summary>
		/// Получение имени пользователя.
		/// </summary>
		public string UserName
		{
			get { return m_userName; }
		}

		/// <summary>
		/// Получение имени пользователя, с которым осуществлен логон на клиентской машине.
		/// </summary>
		public string LogonUser
		{
			get { return m_logonUser; }
		}

		/// <summary>
		/// Получение информации о хосте пользователя.
		/// </summary>
		public IPHostEntry HostInfo
		{
			get
			{
				// The lookup result is cached after the first call. The address it depends on
				// never changes after construction.
				if (m_hostInfo == null)
				{
					m_hostInfo = Dns.GetHostEntry(m_hostAddress);
				}

				return m_hostInfo;
			}
		}

		/// <summary>
		/// Получение идентификатора текущей сессии.
		/// </summary>
		public string SessionId
		{
			get { return m_sessionId; }
		}
		#endregion
	}
}
