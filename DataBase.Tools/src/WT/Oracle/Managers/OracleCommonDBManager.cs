using System;
using System.Data;
using System.Data.Common;
using System.Data.OracleClient;
using DataBase.Tools.Exceptions;
using Ralvatix.TDS.Tools;
using Ralvatix.TDS.Tools.LogSupport;

namespace DataBase.Tools.WT.Oracle.Managers
{
    /// <summary>
    /// Класс, выполняющих основные коммуникации с базой данных по широкому треку (пока Oracle). 
    /// На данный момент этот компоннет является фасадом, где находятся только те методы, которые можно вызвать
    /// из разных мест приложения
    /// </summary>
    internal class OracleCommonDBManager : ILogSupport
    {
        /// <summary>
        /// Строки подключения к БД
        /// </summary>
        private string _connectionString;

        /// <summary>
        /// Название проекта, к данным которого нужно обращаться
        /// </summary>
        private string _projectName;

        /// <summary>
        /// Название проекта, к данным которого будет обращаться ядро
        /// </summary>
        public string ProjectName
        {
            get
            {
                return _projectName;
            }
        }

        /// <summary>
        /// Строки подключения к БД
        /// </summary>
        public string ConnectionString
        {
            get
            {
                return _connectionString;
            }
        }

        /// <summary>
        /// Метод ядра для получения строки соединения
        /// </summary>
        /// <param name="sDataConnectRule"></param>
        public void Init(ref SBDConnectionSets sDataConnectRule)
        {
            // The core's connection rule carries the connection string in sPatch and the project
            // name in sParam1.
            _connectionString = sDataConnectRule.sPatch;

            _projectName = sDataConnectRule.sParam1;
        }

        /// <summary>
        /// Запускает ианите подключения и выполняет переданный метод
        /// </summary>
        /// <param name="pFunc"></param>
        public void InitConnection(InitConnectDelegate pFunc)
        {
            // A new connection is created and disposed on every call. The DBManager passed to
            // pFunc must not be kept after pFunc returns.
            using (DBManager sqlCommand = new DBManager(_connectionString, _projectName))
            {
                try
                {
                    sqlCommand.OpenConnection();
                }
                catch (DbException e)
                {
                    // The data source is written to the log together with the provider
                    // message. The exception thrown to the caller carries only a fixed text and no
                    // inner exception.
                    SystemLog.Message(this, LogGravity.Error,
                                        new DBConnectionErrorException(string.Format("{0} Data Source:{1}",
                                                                                     e.Message, sqlCommand._sqlConnection.DataSource), e));
                    throw new DBConnectionErrorException("Ошибка WideTrack Сервера: Невозможно соединиться с СУБД");
                }

                try
                {
                    // Only DbException is translated here. Any other exception from pFunc passes
                    // through unchanged, and is not logged by this method.
                    pFunc(sqlCommand);
                }
                catch (DbException e)
                {
                    SystemLog.Message(this, LogGravity.Error,
                                        new DBQueryException(string.Format("{0} Last Command Text:{1}",
                                                                           e.Message,
                                                                           sqlCommand._sqlCommand != null
                                                                                ? sqlCommand._sqlCommand.CommandText
                                                                                : "Empty"), e));
                    throw new DBQueryException("Ошибка WideTrack Сервера: Ошибка выполнения SQL запроса");
                }
            }
        }

        /// <summary>
        /// Использующийся на данный момент уровень вывода информации (пока используется только наполнение ядра)
        /// </summary>
        private LogGravity _logGravity = LogGravity.Error;

        /// <summary>
        /// Устанавливает уровень вывода информации
        /// </summary>
        /// <param name="nTraceType"></param>
        /// <param name="nGravity"></param>
        public void SetTraceLevel(int nTraceType, LogGravity nGravity)
        {
            // The trace type is stored, but GetTraceLevel returns the same gravity whatever type
            // is asked for.
            _traceType = nTraceType;
            _logGravity = nGravity;
        }
        
        /// <summary>
        /// Делегат для метода, который можно будет выполнить с подключением к БД
        /// </summary>
        /// <param name="bd"></param>
        public delegate void InitConnectDelegate(DBManager bd);

        /// <summary>
        /// Возвращает объект сообщения журнала, которое будет компоноваться классом реализации журнала
        /// </summary>
        /// <returns></returns>
        public SysLogMessage MakeMessage()
        {
            return new SysLogMessage_WideTrack();
        }

        /// <summary>
        /// Тип информации, дампится журналом в процессе работы для выбора, какую информаицю выводить
        /// </summary>
        private int _traceType;

        /// <summary>
        /// Ручной вывод информации в журнал
        /// </summary>
        /// <param name="sInformatonName">Название информации</param>
        /// <param name="sInformationDescription">Описание информации</param>
        /// <returns></returns>
        public string ManualTrace(string sInformatonName, string sInformationDescription)
        {
            // Manual tracing writes nothing and always returns an empty string.
            return string.Empty;
        }

        /// <summary>
        /// Запрашивает уровень траесы для конкретного типа информации, выводимой в лог
        /// </summary>
        /// <param name="nTraceType"></param>
        /// <returns></returns>
        public LogGravity GetTraceLevel(int nTraceType)
        {
            return _logGravity;
        }

        /// <summary>
        /// Класс предназначен для выполнения запросов к базе данных
        /// </summary>
        /// <remarks>
        /// Наследник IDisposable, можно использовать Using.
        /// Сначала создаем экземпляр этого класса, а потом, перед выполнением sql предложения необходимо
        /// открыть соединение.
        /// </remarks>
        public class DBManager : IDisposable
        {
            /// <summary>
            /// The fields are public so that delegates run by InitConnection can build and run
            /// their own commands on this open connection.
            /// </summary>
            public OracleConnection _sqlConnection;
            public OracleDataAdapter _sqlDataAdapter;
            public DataSet _dataSet;
            public OracleCommand _sqlCommand;
            public OracleCommandBuilder _sqlCmdBuilder;
            public OracleDataReader _sqlDataReader;
            public OracleTransaction _sqlTransaction;

            /// <summary>
            /// Название проекта, над которым работает данная сессия
            /// </summary>
            private readonly string _projectName;
            /// <summary>
            /// Название проекта, над которым работает данная сессия
            /// </summary>
            public string ProjectName
            {
                get { return _projectName; }
            }

            public DBManager(string connectionString, string projectName)
            {
                _sqlConnection = new OracleConnection(connectionString);
                // The command is bound to the connection from the start. Callers only set
                // CommandText, plus the transaction if they start one.
                _sqlCommand = new OracleCommand(string.Empty, _sqlConnection);
                _sqlDataAdapter = new OracleDataAdapter();
                _dataSet = new DataSet();
                _sqlCmdBuilder = new OracleCommandBuilder();
                _sqlDataReader = null;
                _projectName = projectName;
            }
            public void OpenConnection()
            {
                _sqlConnection.Open();
            }

            #region IDisposable Members

            public void Dispose()
            {
                // The connection is closed before the reader, transaction and command are
                // disposed.
                if (_sqlConnection.State != ConnectionState.Closed)
                {
                    _sqlConnection.Close();
                }

                if (_sqlDataReader != null)
                {
                    _sqlDataReader.Dispose();
                }

                if (_sqlCmdBuilder != null)
                {
                    _sqlCmdBuilder.Dispose();
                }

                if (_dataSet != null)
                {
                    _dataSet.Dispose();
                }

                if (_sqlTransaction != null)
                {
                    _sqlTransaction.Dispose();
                }

                if (_sqlCommand != null)
                {
                    _sqlCommand.Dispose();
                }

                if (_sqlDataAdapter != null)
                {
                    _sqlDataAdapter.Dispose();
                }

                // This check is always true, because the constructor set the connection and it was
                // already dereferenced above.
                if (_sqlConnection != null)
                {
                    _sqlConnection.Dispose();
                }
            }

            #endregion
        }
    }
}
