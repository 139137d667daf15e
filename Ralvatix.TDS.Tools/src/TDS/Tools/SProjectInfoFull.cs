using System;

namespace Ralvatix.TDS.Tools
{
	/// <summary>
	/// Информация о проекте
	/// </summary>
	[Serializable]
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto)]
    public struct SProjectInfoFull
    {
		/// <summary>
		/// Ид проека
		/// </summary>
		public int ID;
        private string _name;
		/// <summary>
		/// Имя пользователя
		/// </summary>
        public string UserName;
		/// <summary>
		/// Описание
		/// </summary>
        public string sDescription;
        /// <summary>
        /// Состояние
        /// </summary>
        public ProjectState State;
        /// <summary>
        /// Признак возможности автоотключения
        /// </summary>
        public bool isAutoExitSupport;
		/// <summary>
		/// Имя файла ресурсов
		/// </summary>
        public string sIconFileName;
		/// <summary>
		/// Имя порта для соединения через IPC
		/// </summary>
        public string sIPCPortName;
        /// <summary>
        /// Имя порта для соединения через TCP\IP
        /// </summary>
        public string sTCPIPPortName;
        /// <summary>
        /// Имя порта для соединения через HTTP
        /// </summary>
        public string sHTTPPortName;
		/// <summary>
		/// Правило доступа к проекту через TCPIP
		/// </summary>
        public bool IsUserTCPAccess;
		/// <summary>
		/// Правило доступа к проекту через HTTP
		/// </summary>
        public bool IsUserHTTPAccess;
        private int _httpPort;
        private int _tcpPort;

		/// <summary>
		/// Конструктор
		/// </summary>
		/// <param name="userName">Имя пользователя</param>
        public SProjectInfoFull(string userName)
        {
            // Without a project name the name defaults to the text of the empty Guid.
            _name = Guid.Empty.ToString();
            UserName = userName;
            sDescription = sIconFileName = sIPCPortName = sTCPIPPortName = sHTTPPortName = string.Empty;
            ID = 0;
            isAutoExitSupport = false;
            State = ProjectState.NotLoaded;
            IsUserTCPAccess = false;
            IsUserHTTPAccess = false;
            // Defaults match the setter range: 1024 for HTTP, 1025 for TCP.
            _httpPort = 1024;
            _tcpPort = 1025;
        }

		/// <summary>
		/// Конструктор 
		/// </summary>
		/// <param name="Name">Имя проекта</param>
		/// <param name="userName">Имя пользователя</param>
        public SProjectInfoFull(string Name, string userName)
        {
            _name = Name;
            UserName = userName;
            sDescription = sIconFileName = sIPCPortName = sTCPIPPortName = sHTTPPortName = string.Empty;
            ID = 0;
            isAutoExitSupport = false;
            State = ProjectState.NotLoaded;
            IsUserTCPAccess = false;
            IsUserHTTPAccess = false;
            _httpPort = 1024;
            _tcpPort = 1025;
        }

        /// <summary>
        /// Имя проекта
        /// </summary>
        public string Name
        {
            get { return _name; }
        }

		/// <summary>
		/// Возвращает номер порта для HTTP
		/// </summary>
        public int HTTPPort
        {
            get { return this._httpPort; }
            set
            {
                // Values outside 1024..65534 are ignored silently and the previous port stays;
                // 65535 is excluded.
                if (1023<value && value <65535) this._httpPort = value;
            }
        }

		/// <summary>
		/// Полуает номер порта для TCPIP
		/// </summary>
        public int TCPPort
        {
            get { return this._tcpPort; }
            set
            {
                // Same rule as HTTPPort: only 1024..65534 is kept, anything else leaves the port
                // unchanged.
                if (1023 < value && value < 65535) this._tcpPort = value;
            }
        }
    }
}
