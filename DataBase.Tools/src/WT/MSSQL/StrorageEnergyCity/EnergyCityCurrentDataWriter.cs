/*
 * Buffers EnergyCityData items and writes them to SQL Server from a TimerThread tick. Callers
 * enqueue items under m_sync. Each tick drains the container into a private list and, for each
 * item, runs an update command and, if it reports no rows, an insert command. Both commands go
 * through one lazily opened SqlConnection. Items that fail go back into the container for a later
 * tick, and exceptions are reported through DbExceptionEvent rather than thrown. Dispose stops the
 * timer before closing the connection.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using Ralvatix.Tools.Synchronization;

namespace DataBase.Tools.WT.MSSQL.StrorageEnergyCity
{
    internal class EnergyCityCurrentDataWriter : IDisposable
    {
        #region Fields

        private const string TimerThreadName = "EnergyCityCurrentDataWriter";

        /// <summary>
        /// Used in seconds both as the Connection Timeout appended to the connection string and as
        /// the CommandTimeout of every command built here.
        /// </summary>
        private const int TIMEOUT_DBOPERATION = 140;

        /// <summary>
        /// Guards m_container whenever items are added or drained, so an enqueue cannot interleave
        /// with a tick's drain.
        /// </summary>
        private readonly object m_sync = new object();
        private readonly TimerThread m_timer;
        private readonly EnergyCityCurrentDataContainer m_container;
        private readonly string m_connectionString;

        /// <summary>
        /// Created on first use and reused across ticks; GetSqlConnection replaces it whenever its
        /// state is not Open.
        /// </summary>
        private SqlConnection m_connection;

        #endregion Fields

        #region Events

        public event DbExceptionEventHandler DbExceptionEvent;

        #endregion Events

        #region Constructor

        /// <summary>
        /// The timeout is appended to the caller's string, so "Server=a;Database=b" becomes
        /// "Server=a;Database=b;Connection Timeout=140". timeSpan is passed to TimerThread as
        /// given, and the timer starts here, so ticks can begin right after construction.
        /// </summary>
        public EnergyCityCurrentDataWriter(string connectionString, int timeSpan)
        {
            var strBuilder = new StringBuilder(connectionString);
            strBuilder.AppendFormat(";Connection Timeout={0}", TIMEOUT_DBOPERATION);
            m_connectionString = strBuilder.ToString();

            m_container = new EnergyCityCurrentDataContainer();

            m_timer = new TimerThread(0, timeSpan, TimerThreadName);

            m_timer.Tick += TimerTick;
            m_timer.Start();
        }

        #endregion Constructor

        #region Public Methods

        /// <summary>
        /// Called by producers and also by TimerTick to put back items whose write failed.
        /// </summary>
        public void AddDataForWrite(EnergyCityData data)
        {
            lock (m_sync)
            {
                m_container.AddData(data);
            }
        }

        public bool IsDataForWrite()
        {
            return m_container.IsDataForWrite();
        }

        #endregion Public Methods

        #region Private Methods

        #region Timer

        /// <summary>
        /// Runs on the timer thread. Items removed by GetCopyContainer exist only in the local list
        /// until they are written or put back.
        /// </summary>
        private void TimerTick(object sender, EventArgs e)
        {
            try
            {
                var copyContainer = GetCopyContainer();

                foreach (var data in copyContainer)
                {
                    // A failed item goes back into m_container, not into the list being iterated,
                    // so it is retried on a later tick rather than looped on now.
                    if (!TryExecuteSqlCommand(data))
                        AddDataForWrite(data);
                }
            }
            catch (Exception ex)
            {
                // Catches what escapes the loop, such as an exception from the drain or from
                // re-queuing, because TryExecuteSqlCommand already handles SQL errors itself.
                OnDbExceptionEvent(new DbExceptionEventArgs(ex));
            }
        }

        /// <summary>
        /// Moves every queued item into a new list under the lock, leaving the container empty, so
        /// the slow database work runs without holding m_sync.
        /// </summary>
        private IEnumerable<EnergyCityData> GetCopyContainer()
        {
            var queue = new List<EnergyCityData>();

            lock (m_sync)
            {
                // The loop relies on RemoveData removing the exact item that First returned, or
                // Any would stay true forever.
                while (m_container.Any())
                {
                    queue.Add(m_container.First());
                    m_container.RemoveData(queue[queue.Count - 1]);
                }
            }

            return queue;
        }

        #endregion Timer

        #region SqlCommand

        public static SqlCommand CreateUpdateSqlCommand(EnergyCityData data)
        {
            string queryText = String.Format(EnergyCityQuery.UpdateCurrentValue, "@Value", "@TimeStamp",
                                             "@TimeStampWt", "@Quality", "@Veracious", "@SourceValue",
                                             "@ValidationTimeStamp", "@ValidationAlgorithm", "@IdTag");

            var sqlCommand = new SqlCommand(queryText) { CommandTimeout = TIMEOUT_DBOPERATION };

            AddParametrsToSqlCommand(sqlCommand, data);

            return sqlCommand;
        }

        public static SqlCommand CreateInsertSqlCommand(EnergyCityData data)
        {
            string queryText = String.Format(EnergyCityQuery.InsertCurrentValue, "@IdTag", "@Value", "@TimeStamp",
                                             "@TimeStampWt", "@Quality", "@Veracious", "@SourceValue",
                                             "@ValidationTimeStamp", "@ValidationAlgorithm");

            var sqlCommand = new SqlCommand(queryText) { CommandTimeout = TIMEOUT_DBOPERATION };

            AddParametrsToSqlCommand(sqlCommand, data);

            return sqlCommand;
        }

        /// <summary>
        /// Both commands get the same nine parameters. SqlClient binds them by name, so the order
        /// of Add calls does not have to follow the query.
        /// </summary>
        private static void AddParametrsToSqlCommand(SqlCommand sqlCommand, EnergyCityData data)
        {
            // Value and SourceValue are built as sql_variant through SqlParameterInfo. The other
            // parameters take a type that SqlParameter infers from the CLR value.
            var valueInfo = new SqlParameterInfo("@Value", SqlDbType.Variant, data.Value);
            sqlCommand.Parameters.Add(valueInfo.Make());

            sqlCommand.Parameters.Add(new SqlParameter("@TimeStamp", data.TimeStamp));
            sqlCommand.Parameters.Add(new SqlParameter("@TimeStampWt", data.TimeStampWt));
            sqlCommand.Parameters.Add(new SqlParameter("@Quality", data.Quality));
            sqlCommand.Parameters.Add(new SqlParameter("@IdTag", data.IdTag));
            // The @Veracious parameter is fed from data.State.
            sqlCommand.Parameters.Add(new SqlParameter("@Veracious", data.State));

            var sourceValueInfo = new SqlParameterInfo("@SourceValue", SqlDbType.Variant, data.SourceValue);
            sqlCommand.Parameters.Add(sourceValueInfo.Make());

            sqlCommand.Parameters.Add(new SqlParameter("@ValidationTimeStamp", data.ValidationSourceTime));
            sqlCommand.Parameters.Add(new SqlParameter("@ValidationAlgorithm", data.ValidationAlgorithm));
        }

        /// <summary>
        /// Returns true when either the update or the insert reports more than zero rows. Any
        /// exception is reported through DbExceptionEvent and yields false, which makes TimerTick
        /// re-queue the item.
        /// </summary>
        private bool TryExecuteSqlCommand(EnergyCityData data)
        {
            try
            {
                if (ExecuteUpdateSqlCommand(data))
                    return true;

                if (!ExecuteInsertSqlCommand(data))
                    return false;
            }
            catch (Exception ex)
            {
                OnDbExceptionEvent(new DbExceptionEventArgs(ex));
                return false;
            }

            return true;
        }

        private bool ExecuteUpdateSqlCommand(EnergyCityData data)
        {
            using (var command = CreateUpdateSqlCommand(data))
            {
                command.Connection = GetSqlConnection();
                // The query must return an int as its first value. A null or non-int result makes
                // the cast throw, which TryExecuteSqlCommand turns into a failed write.
                int rowAffected = (int)command.ExecuteScalar();
                return rowAffected > 0;
            }
        }

        private bool ExecuteInsertSqlCommand(EnergyCityData data)
        {
            using (var command = CreateInsertSqlCommand(data))
            {
                command.Connection = GetSqlConnection();
                int rowAffected = (int)command.ExecuteScalar();
                return rowAffected > 0;
            }
        }

        /// <summary>
        /// Opens the shared connection on first use. A connection in any state other than Open,
        /// such as Closed or Broken, is disposed and replaced with a new, freshly opened one.
        /// </summary>
        private SqlConnection GetSqlConnection()
        {
            if (m_connection == null)
            {
                m_connection = new SqlConnection(m_connectionString);
                m_connection.Open();
            }
            else if (m_connection.State != ConnectionState.Open)
            {
                CloseConnection();

                m_connection = new SqlConnection(m_connectionString);
                m_connection.Open();
            }

            return m_connection;
        }

        /// <summary>
        /// Safe to call repeatedly: after the first call m_connection is null and nothing happens.
        /// </summary>
        private void CloseConnection()
        {
            if (m_connection != null)
            {
                m_connection.Close();
                m_connection.Dispose();
                m_connection = null;
            }
        }

        #endregion SqlCommand

        #region Event

        private void OnDbExceptionEvent(DbExceptionEventArgs e)
        {
            // Copies the delegate so that a subscriber leaving between the null check and the call
            // cannot cause a null invocation. Handlers run on the calling thread, usually the
            // timer thread.
            var handler = DbExceptionEvent;

            if (handler != null)
                handler(this, e);
        }

        #endregion Event

        #region IDisposable

        /// <summary>
        /// The timer is stopped and unsubscribed before the connection is closed. Items still in
        /// the container at that point are not written by this class.
        /// </summary>
        public void Dispose()
        {
            m_timer.Stop();
            m_timer.Tick -= TimerTick;
            m_timer.Dispose();
            CloseConnection();
        }

        #endregion IDisposable

        #endregion Private Methods
    }
}
