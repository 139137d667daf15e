using System.Xml.Serialization;
using Ralvatix.Tools.Security;

namespace Ralvatix.ObjectModel.ProjectManaging
{
	/// <summary>
	/// Персистентные настройки проекта
	/// </summary>
	[XmlRoot("Project")]
	public class ProjectPersistentSettings
	{
		#region Поля

		private string m_id = "";							// Идентификатор проекта
		private string m_passwordHash = "";					// Hash-код Названия пароля

		private bool m_isRemoteAccessEnabled;				// Признак включения удаленного доступа к проекту

		/// <summary>
		/// Default client connection port. The reserve, service, slave and monitoring ports below
		/// default to 4313, 4315, 4316 and 4312, so they must stay distinct from it.
		/// </summary>
		private int m_port = 4314;							// Порт, через который доступен сервер для подключений
		private string m_serverIPAddress = string.Empty;	// например 127.0.0.1
		/// <summary>
		/// Stored as a string and parsed by whatever reads it.
		/// </summary>
		private string m_idleTimeout = "10";				// Таймаут простоя клиента

		private bool m_isReservationSupport;				// Признак включения резервирования							
		/// <summary>
		/// Empty means the reserve server is reached at the address it connected from.
		/// </summary>
		private string m_reserveServerIPAddress = string.Empty; // По умолчанию пустой IP-адрес, что соответствует IP-адресу подключения резервного сервера
		private int m_reservеPort = 4313;					// Порт для подключения резервного сервера проекта
		private int m_reservеServicePort = 4315;				// Порт для подключения к slave-серверу
		/// <summary>
		/// This port has no serialized property, so it always stays at its default after loading.
		/// </summary>
		private int m_reservеSlaveServicePort = 4316;			// Порт для подключения к master-серверу
        private int m_monitoringPort = 4312;                // Порт приема/передачи мониторинговой информации
		/// <summary>
		/// Kept as a plain number; its unit is set by whatever reads it.
		/// </summary>
		private int m_pingMasterServerPeriod = 30;

		private LocalItem[] m_projectItems;					// Список элементов проекта
		private ProjectProperty[] m_projectProperties;		// Список свойств проекта
        

		private ProjectSecuritySavingSettings m_settings;	// Настройки системы безопасности
		#endregion

		#region Свойства

		[XmlAttribute("id")]
		public string Id
		{
			get { return m_id; }
			set { m_id = value; }
		}

		[XmlAttribute("passwordHash")]
		public string PasswordHash
		{
			get { return m_passwordHash; }
			set { m_passwordHash = value; }
		}

		[XmlAttribute("isRemoteAccessEnabled")]
		public bool IsRemoteAccessEnabled
		{
			get { return m_isRemoteAccessEnabled; }
			set { m_isRemoteAccessEnabled = value; }
		}

		[XmlAttribute("port")]
		public int Port
		{
			get { return m_port; }
			set { m_port = value; }
		}

		[XmlAttribute("serverIPAddress")]
		public string ServerIPAddress
		{
			get { return m_serverIPAddress; }
			set { m_serverIPAddress = value; }
		}

		[XmlAttribute("isReservationSupport")]
		public bool IsReservationSupport
		{
			get { return m_isReservationSupport; }
			set { m_isReservationSupport = value; }
		}

		[XmlAttribute("reserveServerIPAddress")]
		public string ReserveServerIPAddress
		{
			get { return m_reserveServerIPAddress; }
			set { m_reserveServerIPAddress = value; }
		}

		/// <summary>
		/// The "e" in this name and its XML attribute is not ASCII. Changing it breaks reading
		/// saved projects that use the current attribute name.
		/// </summary>
		[XmlAttribute("reservеPort")]
		public int ReservеPort
		{
			get { return m_reservеPort; }
			set { m_reservеPort = value; }
		}

		[XmlAttribute("pingMasterServerPeriod")]
		public int PingMasterServerPeriod
		{
			get { return m_pingMasterServerPeriod; }
			set { m_pingMasterServerPeriod = value; }
		}

		[XmlAttribute("reservеServicePort")]
		public int ReservеServicePort
		{
			get { return m_reservеServicePort; }
			set { m_reservеServicePort = value; }
		}

		/// <summary>
		/// These have no Xml attributes, so they are serialized as child elements.
		/// </summary>
		public LocalItem[] LocalItems
		{
			get { return m_projectItems; }
			set { m_projectItems = value; }
		}

		public ProjectProperty[] Properties
		{
			get { return m_projectProperties; }
			set { m_projectProperties = value; }
		}
        
		public ProjectSecuritySavingSettings SecuritySettings
		{
			get { return m_settings; }
			set { m_settings = value; }
		}

        [XmlAttribute("monitoringPort")]
        public int MonitoringPort
        {
            get
            {
                return m_monitoringPort;
            }
            set
            {
                m_monitoringPort = value;
            }
        }
		#endregion
	}

	/// <summary>
	/// Свойство проекта
	/// </summary>
	[System.Serializable]
	public sealed class ProjectProperty
	{
		private string m_name;
		/// <summary>
		/// Parameterless constructor needed by XmlSerializer.
		/// </summary>
		private string m_value;

		/// <summary>
		/// Создание нового объекта класса ProjectProperty
		/// </summary>
		public ProjectProperty()
		{
		}

		/// <summary>
		/// Создание нового объекта класса ProjectProperty
		/// </summary>
		/// <param name="name">Название свойства</param>
		/// <param name="value">Значение свойства</param>
		public ProjectProperty(string name, string value)
		{
			m_name = name;
			m_value = value;
		}

		/// <summary>
		/// Название свойства
		/// </summary>
		[XmlAttribute]
		public string Name
		{
			get { return m_name; }
			set { m_name = value; }
		}

		/// <summary>
		/// Значение свойства
		/// </summary>
		[XmlAttribute]
		public string Value
		{
			get { return m_value; }
			set { m_value = value; }
		}
	}
}
