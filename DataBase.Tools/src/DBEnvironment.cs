using System;
using System.Diagnostics;
using Ralvatix.DataBase;

namespace DataBase.Tools
{
    /// <summary>
    /// Окружение средств работы с БД: запись исключений в журнал БД.
    /// </summary>
    public sealed class DBEnvironment
    {
        private static readonly DBEnvironment s_instance = new DBEnvironment();

        private DBEnvironment()
        {
        }

        public static DBEnvironment Instance
        {
            get { return s_instance; }
        }

        public void WriteException(Exception exception)
        {
            DataBaseLog.Trace.TraceData(TraceEventType.Error, 0, exception);
        }
    }
}
