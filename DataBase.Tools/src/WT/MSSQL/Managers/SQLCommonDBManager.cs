/*
 * Base for the MSSQL managers. It keeps a connection string and project name set by Init, and runs
 * each database operation inside InitConnection. InitConnection creates a fresh DBManager, opens
 * its connection, passes it to a caller-supplied delegate and disposes it afterwards. Database
 * errors are logged in detail through SystemLog and rethrown as DBConnectionErrorException or
 * DBQueryException with a fixed message. The nested DBManager bundles the ADO.NET connection,
 * command, adapter, data set, command builder, reader and transaction that the delegate works
 * with. The ILogSupport members report one stored gravity level to the logging code.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using DataBase.Tools.Exceptions;
using Ralvatix.TDS.Tools;
using Ralvatix.TDS.Tools.LogSupport;

namespace DataBase.Tools.WT.MSSQL.Managers
{
    /// <summary>
    /// Базовый класс для доступа к БД
    /// </summary>
    internal class SQLCommonDBManager : ILogSupport
    {
        private string _connectionString;
        private string _projectName;
        private int _traceType;
        /// <summary>
        /// Starts at Critical, so GetTraceLevel reports Critical until SetTraceLevel is called.
        /// </summary>
        private LogGravity _logGravity = LogGravity.Critical;

        public string ProjectName
        {
            get { return _projectName; }
        }

        public string ConnectionString
        {
            get
            {
                return _connectionString;
            }    
        }

        #region Инициализация

        /// <summary>
        /// Инициализации
        /// </summary>
        /// <param name="sDataConnectRule"></param>
        public void Init(ref SBDConnectionSets sDataConnectRule)
        {
            // Only copies the values. Nothing is checked or opened here, so a bad connection
            // string first shows up at the first InitConnection.
            _connectionString = sDataConnectRule.sPatch;
            _projectName = sDataConnectRule.sParam1;
        }

        #endregion

        #region Метод - создания подключения к БД

        /// <summary>
        /// Метод - вызова функции работы с БД
        /// </summary>
        /// <param name="pFunc"></param>
        public void InitConnection(InitConnectDelegate pFunc)
        {
            // Each call builds and disposes its own DBManager, and none outlives the call. A
            // delegate must therefore finish all its reads and writes inside pFunc.
            using(var dbComp = new DBManager(_connectionString, _projectName))
            {
                // Пробуем присоединиться к БД
                try
                {
                    // Открытие соединения
                    dbComp.OpenConnection();
                }
                catch (DbException ex)
                {
                    // #5 Внутренняя ошибка сервера
                    SystemLog.Message(this, LogGravity.Critical, new DBConnectionErrorException(string.Format("{0} Data Source:{1}", ex.Message, dbComp._sqlConnection.DataSource), ex));
                    // The thrown exception carries only a fixed message and no inner exception.
                    // The driver message and Data Source reach only the log entry built above.
                    throw new DBConnectionErrorException("Ошибка WideTrack Сервера: Невозможно соединиться с СУБД");
                }

                // Выполняем запрос
                try { pFunc(dbComp); }
                catch (DbException ex)
                {
                    // #5 Внутренняя ошибка сервера
                    SystemLog.Message(this, LogGravity.Critical, new DBQueryException(string.Format("{0} Last Command Text:{1}", ex.Message, (dbComp._sqlCommand != null) ? dbComp._sqlCommand.CommandText : "Empty"), ex));
                    // The log entry records the last CommandText, or "Empty" if the command is
                    // null. In a delegate that runs several queries, this points to the one that
                    // failed.
                    throw new DBQueryException("Ошибка WideTrack Сервера: Ошибка выполнения SQL запроса");
                }
            }
        }

        #endregion

        #region Обработка запроса

        /// <summary>
        /// Делегат - вызов функции работы с БД
        /// </summary>
        /// <param name="bd"></param>
        public delegate void InitConnectDelegate(DBManager bd);

        #endregion

        #region Трассировка

        public void SetTraceLevel(int nTraceType, LogGravity nGravity)
        {
            _traceType = nTraceType;
            _logGravity = nGravity;
        }

        public SysLogMessage MakeMessage()
        {
            return new SysLogMessage_WideTrack();
        }

        /// <summary>
        /// nTraceType is ignored, so the same gravity is returned for every trace type.
        /// </summary>
        public LogGravity GetTraceLevel(int nTraceType)
        {
            return _logGravity;
        }

        /// <summary>
        /// Returns an empty string whatever the arguments.
        /// </summary>
        public string ManualTrace(string sInformatonName, string sInformationDescription)
        {
            return string.Empty;
        }

        #endregion

        #region Класс управления подключением и запросами к БД
        /// <summary>
        /// The public fields let a delegate share one command, adapter and data set across several
        /// queries in a call. Because the single command object is reused, each query overwrites
        /// the previous CommandText.
        /// </summary>
        public class DBManager : IDisposable
        {
            public SqlConnection _sqlConnection;
            public SqlDataAdapter _sqlDataAdapter;
            public DataSet _dataSet;
            public SqlCommand _sqlCommand;
            public SqlCommandBuilder _sqlCmdBuilder;
            public SqlDataReader _sqlDataReader;
            public SqlTransaction _sqlTransaction;

            private readonly string _projectName; 

            /// <summary>
            /// Имя проекта
            /// </summary>
            public string ProjectName
            {
                get { return _projectName; }
            }

            public DBManager(string connectionString, string projectName)
            {
                // create early :)
                _sqlConnection = new SqlConnection(connectionString);
                // The command is bound to the connection at construction, so delegates only set
                // CommandText. The reader and transaction stay null until a delegate assigns them.
                _sqlCommand = new SqlCommand(string.Empty, _sqlConnection);
                _sqlDataAdapter = new SqlDataAdapter();
                _dataSet = new DataSet();
                _sqlCmdBuilder = new SqlCommandBuilder();
                _sqlDataReader = null;
                _projectName = projectName;
            }


            public void OpenConnection()
            {
                _sqlConnection.Open();
            }

            public void Dispose()
            {
                // The connection is closed first, and the other objects are disposed after it. The
                // null checks let delegates leave fields unset. Dispose also works after a failed
                // Open, because Close is skipped when the state is already Closed.
                if (_sqlConnection.State != ConnectionState.Closed)
                    _sqlConnection.Close();
                if (_sqlDataReader != null)
                    _sqlDataReader.Dispose();
                if (_sqlCmdBuilder != null)
                    _sqlCmdBuilder.Dispose();
                if (_dataSet != null)
                    _dataSet.Dispose();
                if (_sqlTransaction != null)
                    _sqlTransaction.Dispose();
                if (_sqlCommand != null)
                    _sqlCommand.Dispose();
                if (_sqlDataAdapter != null)
                    _sqlDataAdapter.Dispose();
                if (_sqlConnection != null)
                    _sqlConnection.Dispose();
            }
        }
        #endregion
    }
}
