using System;
using System.Runtime.InteropServices;

namespace Ralvatix.TDS.Tools
{
	/// <summary>
	/// Представляет структуру информация о проекте
	/// </summary>
	[Serializable]
	[StructLayout(LayoutKind.Auto)]
    public struct SProjectInfo
	{
		/// <summary>
		/// Имя проекта
		/// </summary>
		public string sName;
		/// <summary>
		/// Имя пользователя
		/// </summary>
		public string UserName;
        /// <summary>
        /// Описание проекта
        /// </summary>
        public string sDescription;
        /// <summary>
        /// Состояние проекта
        /// </summary>
        public ProjectState State;
        /// <summary>
        /// Относительный путь к иконке проекта
        /// </summary>
        public string sIconFileName;
		/// <summary>
		/// Разрешен ли данному клиенту TCP-доступ
		/// </summary>
		public bool IsUserTCPAccess;
		/// <summary>
		/// Разрешен ли данному клиенту HTTP-доступ
        /// </summary>
		public bool IsUserHTTPAccess;
		/// <summary>
		/// Номер HTTP-порта для обработки входящей данныхх
        /// </summary>
		public int HTTPPort;
		/// <summary>
		/// Номер TCP-порта для обработки входящей данныхх
		/// </summary>
		public int TCPPort;
    }

    /// <summary>
    /// Представляет состояние проекта
    /// </summary>
    public enum ProjectState
    {
        /// <summary>
        /// Проект удален
        /// </summary>
        Deleted = -1,
        /// <summary>
        /// Проект не загружен
        /// </summary>
        NotLoaded = 0,
        /// <summary>
        /// Проект выгружается
        /// </summary>
        UnLoading = 1,
        /// <summary>
        /// Проект загружается
        /// </summary>
        Loading = 2,
        /// <summary>
        /// Проект загружен
        /// </summary>
        Loaded = 3,
        /// <summary>
        /// Проект останавливается
        /// </summary>
        Stopping = 4,
        /// <summary>
        /// Проект запускается
        /// </summary>
        Starting = 5,
        /// <summary>
        /// Проект запущен
        /// </summary>
        Started = 6
    }
}
