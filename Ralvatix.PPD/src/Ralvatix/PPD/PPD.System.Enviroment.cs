using Ralvatix.TDS.Tools;
using System;

namespace Ralvatix.PPD
{
    /// <summary>
    /// Предоставляет доступ к реализации дополнительных возможностей окружения первой версии ПСЛ-моделирования
    /// </summary>
    public abstract class CSystemEnviroment
    {
        /// <summary>
        /// Ссылка на проект
        /// </summary>
        protected IProjectFile m_iProject;

        /// <summary>
        /// Every static member below reads this one instance, so calling any of them before a
        /// derived environment assigns it throws a NullReferenceException.
        /// </summary>
        protected static CSystemEnviroment LocalInstance = null;

        #region Debug Mode
        /// <summary>
        /// Debug mode is on by default.
        /// </summary>
        private static bool m_bDebugMode = true;
        public static bool DebugMode
        {
            get { return m_bDebugMode; }
            set { m_bDebugMode = value; }
        }
        #endregion

        #region Управление временем
        /// <summary>
        /// The frozen time is held in UTC, like DateTime.UtcNow below.
        /// </summary>
        static private DateTime m_ftFreeseTime;
        public static DateTime TimeNow
        {
            get
            {
                // While frozen, every reader gets the same instant until Next100Ms advances it or
                // Freese is set again.
                if (m_bFreese) return m_ftFreeseTime;

                return DateTime.UtcNow;
            }
        }
        private static bool m_bFreese = false;
        public static bool Freese
        {
            get { return m_bFreese; }
            set
            {
                // Setting true again re-captures the current time, so an advanced frozen clock is
                // lost; setting false keeps the old value, which is unused until the next freeze.
                m_bFreese = value;
                if (m_bFreese)
                    m_ftFreeseTime = DateTime.UtcNow;
            }
        }

        /// <summary>
        /// Advances only the frozen instant, so it has no visible effect while the clock runs
        /// freely; ten calls move TimeNow by one second.
        /// </summary>
        public static void Next100Ms()
        {
            m_ftFreeseTime = m_ftFreeseTime.AddMilliseconds(100);
        }
        #endregion




        #region Общие объекты

        public static IProjectFile GetProjectFileDBManager()
        {
            return LocalInstance.m_iProject;
        }
        #endregion

        #region Отправка сообщения на сервер для оповещения операторов
        /// <summary>
        /// Отправка сообщения на сервер для оповещения операторов
        /// </summary>
        /// <param name="sEvent">Информация о возникшем событии</param>
        internal static void SetRollingMessage(SEventInfo sEvent)
        {
            // Goes through the instance so a derived environment can override SendMessage; the
            // base version discards the event.
            LocalInstance.SendMessage(sEvent);
        }

        /// <summary>
        /// Отправка сообщения на сервер для оповещения операторов
        /// </summary>
        /// <param name="sEvent">Информация о возникшем событии</param>
        protected virtual void SendMessage(SEventInfo sEvent)
        {
        }
        #endregion


        /// <summary>
        /// Отправка команд управления моделированием
        /// </summary>
        /// <param name="sMessageCommand">Команда управления моделированием</param>
        protected abstract void SendPPDCommandIn(SMessageCommand sMessageCommand);

        /// <summary>
        /// Отправка команд управления моделированием
        /// </summary>
        public static void SendPPDCommand(SMessageCommand sMessageCommand)
        {
            LocalInstance.SendPPDCommandIn(sMessageCommand);
        }


        /// <summary>
        /// Always returns Guid.Empty, so callers cannot tell sessions apart through this method.
        /// </summary>
        public static Guid GetSessionID()
        {
            return System.Guid.Empty;
        }



        public abstract string _ObdCashFilePath { get; }

        /// <summary>
        /// Возвращает путь для хранения временных данных
        /// </summary>
        public static string ObdCashFilePath { get { return LocalInstance._ObdCashFilePath; } }

        /// <summary>
        /// Возвращает информацию о текущем рабочем месте
        /// </summary>
        protected abstract global::OBRETIX.Tools.DataExchange.IWideTrackServers GetThisPCIn();
        /// <summary>
        /// Возвращает информацию о текущем рабочем месте
        /// </summary>
        public static global::OBRETIX.Tools.DataExchange.IWideTrackServers GetThisPC() { return LocalInstance.GetThisPCIn(); }


        protected abstract IDataTypeManager TypeManager { get; }
        public static IDataTypeManager GetTypeManager() { return LocalInstance.TypeManager; }

        internal static bool GetMirrorStorage(global::OBRETIX.Tools.WTMirrorStorage.GetStorageDelegate pFunc)
        {
            return LocalInstance._GetMirrorStorage(pFunc);
        }
        protected abstract bool _GetMirrorStorage(global::OBRETIX.Tools.WTMirrorStorage.GetStorageDelegate pFunc);

        protected abstract System.Guid _ProjectID { get; }
        /// <summary>
        /// Идентификатор проекта
        /// </summary>
        public static System.Guid ProjectID { get { return LocalInstance._ProjectID; } }
    }
}
