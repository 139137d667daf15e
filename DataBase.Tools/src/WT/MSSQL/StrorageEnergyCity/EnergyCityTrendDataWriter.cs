/*
 * Buffers trend points per table in a container and writes them to SQL Server periodically from a
 * timer thread. Each incoming point first passes an age check against per-group storage depth
 * loaded from the database. A point that is too old skips the buffer and goes straight to the
 * current-value update-or-insert, and a point the container refuses is handed to file-cache
 * subscribers. On each tick, and when the container reports an overflowing table, a table is
 * written in two transactions: current values first, then all rows by bulk copy, with a row-by-row
 * fallback. Initialize must run before Dispose, and Dispose flushes once more and hands what is
 * left to the file cache.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Threading;
using Ralvatix.Tools.Synchronization;
using Ralvatix.TDS.Tools;
using Ralvatix.DataBase;

namespace DataBase.Tools.WT.MSSQL.StrorageEnergyCity
{
    //! Класс реализует работу с буфером тренда
    internal class EnergyCityTrendDataWriter : IDisposable
    {
        /// <summary>
        /// Per-table buffer of pending rows. Enumerating it yields key/DataTable pairs, and its
        /// TableOverflow event is handled by OnTableOverflow.
        /// </summary>
        private readonly EnergyCityTrendDataContainer m_container;
        //! Таймер, отвечает за периодическую запись данных из коллекции в базу
        private TimerThread m_timerThread;
        /// <summary>
        /// Taken by both TimerTick and Dispose, so the final flush in Dispose waits for a running
        /// tick to finish.
        /// </summary>
        private readonly object m_objSynch = new object();
        private const string TimerThreadName = "EnergyCityWriter";
        /// <summary>
        /// Passed to the container and subscribed for DbException here; Dispose disposes it and
        /// removes the subscription.
        /// </summary>
        private readonly EnergyCityTables m_tables;
        //! Строка подключения к БД, куда будет производиться запись
        private readonly String m_connectionString;
        //! Интервал срабатывания таймера, отвечающего за периодическую запись данных в БД
        private readonly int m_timeSpan;
        /// <summary>
        /// SQL Server error number for a duplicate key in a unique index. It is checked both on the
        /// bulk copy and on each single-row insert.
        /// </summary>
        private const int DUPLICATE_INDEX = 2601;
        /// <summary>
        /// Bulk copy timeout in seconds. A block that takes longer fails and goes down the error
        /// path in WriteTrendData.
        /// </summary>
        private const int TIMEOUT_BULKINSERTOPERATION = 60;
        /// <summary>
        /// These column names are read by the row-by-row and file-cache paths, so the buffered
        /// DataTable must have columns with exactly these names.
        /// </summary>
        private const string FieldIdTag = "IdTag";
        private const string FieldValue = "Value";
        private const string FieldTimeStamp = "TimeStamp";
        private const string FieldTimeStampWt = "TimeStampWt";
        private const string FieldQuality = "Quality";
        private const string FieldSourceValue = "SourceValue";
        private const string FieldValidationTimeStamp = "ValidationTimeStamp";
        private const string FieldValidationAlgorithm = "ValidationAlgorithm";
        private const string FieldVeracious = "Veracious";
        // Глубина хранения по группам
        private readonly Dictionary<long, int> m_depthStorage = new Dictionary<long, int>();
        /// <summary>
        /// Порог потребления памяти процессом трендов для записи сообщения в лог
        /// </summary>
        private const long TRESHOLD_MEMORY_WRITE_TO_LOG = 800000000;
        // Признак результата записи трендовых данных
        enum ResultWriteData
        {
            /// <summary>
            /// The bulk copy failed and rows were inserted one by one outside the transaction,
            /// which was already rolled back, so the caller must not commit.
            /// </summary>
            WasWritingByOneRecord,
            /// <summary>
            /// The bulk copy succeeded inside the transaction, which the caller still has to
            /// commit.
            /// </summary>
            WasWritingByBlock
        }
        //! Конструктор
        public EnergyCityTrendDataWriter(String connectionString, int timeSpan, int recordsCount)
        {
            // The constructor only wires objects together. No timer exists until Initialize runs.
            m_connectionString = connectionString;
            m_tables = new EnergyCityTables(connectionString);
            m_tables.DbException += OnDbException;
            m_timeSpan = timeSpan;
            m_container = new EnergyCityTrendDataContainer(m_tables, recordsCount);
            // An overflowing table is written at once by OnTableOverflow, which does not take
            // m_objSynch.
            m_container.TableOverflow += OnTableOverflow;
        }
        // метод инициализирует коллекцию глубины хранения
        private void InitializeDepthStorage()
        {
            try
            {
                using (SqlConnection con = new SqlConnection(m_connectionString))
                {
                    con.Open();
                    using (SqlCommand command = new SqlCommand(EnergyCityQuery.SelectDepthStorage, con))
                    {
                        using (SqlDataReader dr = command.ExecuteReader())
                        {
                            while (dr.Read())
                            {
                                // A NULL depth column reads as 0, which makes the product 0, and
                                // CheckTimeStamp treats 0 as "no age limit". Example: 3 and 30
                                // give 90 days.
                                int idgroup = Convert.ToInt32(dr[0]);
                                int timeDepth = dr[1] == System.DBNull.Value ? 0 : Convert.ToInt32(dr[1]);
                                int measurementDepth = dr[2] == System.DBNull.Value ? 0 : Convert.ToInt32(dr[2]);
                                // Dictionary.Add throws on a repeated group id. That ends the
                                // read, the exception is caught and reported below, and the groups
                                // already added stay.
                                m_depthStorage.Add(idgroup, timeDepth * measurementDepth);
                            }
                            dr.Close();
                        }
                    }
                    con.Close();
                }
            }
            catch (Exception ex)
            {
                // Errors are only reported. If the dictionary is left empty, CheckTimeStamp
                // retries the load on its next call.
                OnDbException(this, new DbExceptionEventArgs(ex));
            }
        } // InitializeDepthStorage
        //! Метод отображения колонок таблицы на Phistory
        private void MapFieldTable(SqlBulkCopy sqlBulkCopy)
        {
            // Source ordinal i goes to destination ordinal i + 1, so destination column 0 receives
            // nothing from the bulk copy. The buffered columns must follow this order.
            sqlBulkCopy.ColumnMappings.Add(0, 1);//DataBaseTrendColumns.IdTag
            sqlBulkCopy.ColumnMappings.Add(1, 2);//DataBaseTrendColumns.Value
            sqlBulkCopy.ColumnMappings.Add(2, 3);//DataBaseTrendColumns.TimeStamp
            sqlBulkCopy.ColumnMappings.Add(3, 4);//DataBaseTrendColumns.TimeStampWt
            sqlBulkCopy.ColumnMappings.Add(4, 5);//DataBaseTrendColumns.Quality
            sqlBulkCopy.ColumnMappings.Add(5, 6);//DataBaseTrendColumns.Veracious
            sqlBulkCopy.ColumnMappings.Add(6, 7);//DataBaseTrendColumns.SourceValue
            sqlBulkCopy.ColumnMappings.Add(7, 8);//DataBaseTrendColumns.ValidationTimeStamp
            sqlBulkCopy.ColumnMappings.Add(8, 9);//DataBaseTrendColumns.ValidationAlgorithm
        }
        //! Проверка таблицы перед записью в БД
        private static bool IsHaveDataForWrite(DataTable data)
        {
            return data.Rows.Count > 0;
        }
        //! Метод выполняет бычную запись данных в БД, при возникновении исключения - записывает данные по строчно с отловом исключений и выводом в лог
        private bool BulkInsertData(DataTable dataTable)
        {
            EnergyCityFinder.CheckDataTableForForbiden(dataTable);
            // This sequence number only pairs the two timing log lines of one call. Interlocked
            // keeps it distinct when the timer and the overflow handler write at the same time; it
            // wraps after int.MaxValue.
            int idTransactCurrentWrite = Interlocked.Increment(ref idTransaction);
            using (SqlConnection con = new SqlConnection(m_connectionString))
            {
                try
                {
                    Stopwatch sw = Stopwatch.StartNew();
                    con.Open();
                    //используем транзакции для: a) записи текущих - Current; b) записи исторических данных -  Trend
                    using (var transactionCurrent = con.BeginTransaction())
                    {
                        try
                        {
                            // Current values are committed on their own before the trend block, so
                            // a later bulk-copy failure does not undo them. A failure here returns
                            // false before any trend row is written.
                            WriteCurrentData(dataTable, con, transactionCurrent);
                            transactionCurrent.Commit();
                        }
                        catch (System.Exception ex)
                        {
                            RollBackTransaction(transactionCurrent);
                            OnDbException(this, new DbExceptionEventArgs(ex));
                            return false;
                        }
                        finally
                        {
                            // The elapsed time is logged even on failure. Reset lets the same
                            // stopwatch time the second transaction from zero.
                            sw.Stop();
                            DataBaseLog.Trace.TraceData(TraceEventType.Information, 0,
                                                        string.Format(
                                                            "Время записи тек. данных: {0}, имя_таблицы:{1}, idTransact:{2}",
                                                            sw.Elapsed, dataTable.TableName, idTransactCurrentWrite)); // Время записи данных
                            sw.Reset();
                        }
                    }
                    using (var transaction = con.BeginTransaction())
                    {
                        int qwRows = dataTable.Rows.Count;
                        sw.Start();
                        try
                        {
                            ResultWriteData resWriteData = WriteTrendData(dataTable, con, transaction);
                            // Only a block write is committed here. After the row-by-row fallback
                            // the transaction has already been rolled back.
                            if (resWriteData == ResultWriteData.WasWritingByBlock)
                            {
                                transaction.Commit();
                            }
                        }
                        catch (System.Exception ex)
                        {
                            // Reached when the bulk copy failed and the database did not answer,
                            // or when the fallback itself threw. On false, TimerTick puts the
                            // table back into the container and OnTableOverflow sends it to the
                            // file cache.
                            RollBackTransaction(transaction);
                            OnDbException(this, new DbExceptionEventArgs(ex));
                            return false;
                        }
                        finally
                        {
                            sw.Stop();
                            DataBaseLog.Trace.TraceData(TraceEventType.Information, 0,
                                                        string.Format(
                                                            "Время записи блока:{0}, имя_таблицы:{1}, количество_строк:{2}, idTransact:{3}",
                                                            sw.Elapsed, dataTable.TableName, qwRows, idTransactCurrentWrite)); // Время записи данных
                        }
                    }
                    con.Close();
                }
                catch (Exception bulkEx)
                {
                    // Catches failures to open the connection or to begin a transaction.
                    OnDbException(this, new DbExceptionEventArgs(bulkEx));
                    return false;
                }
            }
            // True also covers the row-by-row path, where single rows may have been skipped as
            // duplicates or sent to the file cache.
            return true;
        }
        private int idTransaction;
        //! Метод реализует откат транзакции
        private void RollBackTransaction(SqlTransaction sqlTransaction)
        {
            try
            {
                // A failed rollback is reported rather than thrown, so it does not replace the
                // exception that led to it.
                sqlTransaction.Rollback();
            }
            catch (System.Exception ex)
            {
                OnDbException(this, new DbExceptionEventArgs(ex));
            }
        }
        //! Метод записывает текущие данные
        private void WriteCurrentData(DataTable dataTable, SqlConnection connection, SqlTransaction transaction)
        {
            IList<EnergyCityData> listData = EnergyCityFinder.GetAllTagLastRecords(dataTable);
            foreach (var data in listData)
            {
                // Each record is updated first, and inserted only when the update reports no
                // affected rows. All of this runs inside the caller's transaction.
                if (!ExecuteSqlCommand(data, connection, transaction, "update"))
                {
                    ExecuteSqlCommand(data, connection, transaction, "insert");
                }
            }
        }
        //! Метод записывает исторические данные
        private ResultWriteData WriteTrendData(DataTable dataTable, SqlConnection connection, SqlTransaction transaction)
        {
            // The bulk copy runs inside the caller's transaction, so a failed block can be rolled
            // back as a whole before the row-by-row retry.
            using (var sqlBulkCopy = new SqlBulkCopy(connection, SqlBulkCopyOptions.Default, transaction) { BulkCopyTimeout = TIMEOUT_BULKINSERTOPERATION })
            {
                MapFieldTable(sqlBulkCopy);
                // The buffered table's name is used as the destination, so each container table is
                // written to the database table of the same name.
                sqlBulkCopy.DestinationTableName = dataTable.TableName;
                try
                {
                    sqlBulkCopy.WriteToServer(dataTable);
                    return ResultWriteData.WasWritingByBlock;
                }
                catch (Exception ex)
                {
                    // One duplicate key makes the whole block fail. The block is then retried row
                    // by row, where duplicates are dropped one at a time.
                    if (ex is SqlException) // проверяем перед копированием по одной записи, не потеряна ли связь с БД
                    {
                        if (((SqlException)ex).Number.Equals(DUPLICATE_INDEX))
                        {
                            RollBackTransaction(transaction);
                            WriteDataByOneRecord(dataTable, connection);
                            return ResultWriteData.WasWritingByOneRecord;
                        }
                    }
                    // For any other error the row-by-row retry runs only if the database still
                    // answers. Otherwise the exception is rethrown and the rows stay with the
                    // caller.
                    if (CheckConnectionToDB(m_connectionString))
                    {
                        RollBackTransaction(transaction);
                        WriteDataByOneRecord(dataTable, connection);
                        return ResultWriteData.WasWritingByOneRecord;
                    }
                    throw;
                }
            }
        }
        // проверяет доступность Бд при вылавливании исклюяения 
        private bool CheckConnectionToDB(string connectionString)
        {
            // Any exception from the connection test counts as unreachable.
            try
            {
                CommonContainerManager.TestConnectionString(connectionString);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        //! Метода производит запись строки по одному значению
        private void WriteDataByOneRecord(DataTable dataTable, SqlConnection connection)
        {
            try
            {
                // The table name is formatted into the command text and row values are passed as
                // parameters. No transaction is set, so each insert stands on its own.
                string cmdText = string.Format(EnergyCityQuery.InsertArchiveValue, dataTable.TableName, "@IdTag", "@Value", "@TimeStamp",
                                               "@TimeStampWt", "@Quality", "@Veracious", "@SourceValue",
                                               "@ValidationTimeStamp", "@ValidationAlgorithm");
                // Each single-row insert has a 20-second timeout.
                using (var cmd = new SqlCommand(cmdText) { CommandTimeout = 20 })
                {
                    cmd.Connection = connection;
                    foreach (DataRow row in dataTable.Rows)
                    {
                        try
                        {
                            // One command is reused across the loop, so its parameters are rebuilt
                            // for every row.
                            cmd.Parameters.Clear();
                            cmd.Parameters.Add(new SqlParameter("@Value", row[FieldValue]));
                            cmd.Parameters.Add(new SqlParameter("@TimeStamp", row[FieldTimeStamp]));
                            cmd.Parameters.Add(new SqlParameter("@TimeStampWt", row[FieldTimeStampWt]));
                            cmd.Parameters.Add(new SqlParameter("@Quality", row[FieldQuality]));
                            cmd.Parameters.Add(new SqlParameter("@IdTag", row[FieldIdTag]));
                            cmd.Parameters.Add(new SqlParameter("@Veracious", row[FieldVeracious]));
                            cmd.Parameters.Add(new SqlParameter("@SourceValue", row[FieldSourceValue]));
                            cmd.Parameters.Add(new SqlParameter("@ValidationTimeStamp", row[FieldValidationTimeStamp]));
                            cmd.Parameters.Add(new SqlParameter("@ValidationAlgorithm", row[FieldValidationAlgorithm]));
                            cmd.ExecuteNonQuery();
                        }
                        catch (Exception insEx)
                        {
                            if (insEx is SqlException) // обрабатываем исключение дублируемой записи
                            {
                                if (((SqlException)insEx).Number.Equals(DUPLICATE_INDEX))
                                {
                                    DataBaseLog.Trace.TraceData(TraceEventType.Error, 0,
                                                                insEx,
                                                                string.Format(
                                                                    "Дублирующая точка, ID:{0}, время_точки:{1}",
                                                                    row[FieldIdTag], row[FieldTimeStamp]));
                                    // Duplicate rows are logged and dropped, not cached.
                                    continue;
                                }
                            }
                            // Any other per-row failure sends just that row to the file cache, and
                            // the loop goes on.
                            SendPointToFileCash(dataTable, row, insEx);
                        }
                    }
                    // Clearing the table marks every row as handled: written, dropped as a
                    // duplicate, or cached.
                    dataTable.Rows.Clear();
                }
            }
            catch (Exception dataEx)
            {
                DataBaseLog.Trace.TraceData(TraceEventType.Error, 0, dataEx, "WriteDataByOneRecord");
                // Errors outside the per-row handler, such as building the command, are logged and
                // rethrown to the caller of WriteTrendData.
                throw;
            }
        }
        //! Метод записывает не прошедшую запись данных по строчно в файл фиксации результата
        private void SendPointToFileCash(DataTable dataTable, DataRow row, Exception ex)
        {
            try
            {
                // A schema clone gives a one-row table, so subscribers receive the same column
                // layout as the buffer.
                using (var dl = dataTable.Clone())
                {
                    var rowCopy = dl.NewRow();
                    rowCopy[FieldIdTag] = row[FieldIdTag];
                    rowCopy[FieldValue] = row[FieldValue];
                    rowCopy[FieldTimeStamp] = row[FieldTimeStamp];
                    rowCopy[FieldTimeStampWt] = row[FieldTimeStampWt];
                    rowCopy[FieldQuality] = row[FieldQuality];
                    rowCopy[FieldVeracious] = row[FieldVeracious];
                    rowCopy[FieldSourceValue] = row[FieldSourceValue];
                    rowCopy[FieldValidationTimeStamp] = row[FieldValidationTimeStamp];
                    rowCopy[FieldValidationAlgorithm] = row[FieldValidationAlgorithm];
                    dl.Rows.Add(rowCopy);
                    // Subscribers must use the rows during the call, because the cloned table is
                    // cleared and disposed right afterwards.
                    OnSendPointToFileCacheEvent(new SendPointsToBackFileCacheEventArgs(dl.Rows, null, false));
                    DataBaseLog.Trace.TraceData(TraceEventType.Error, 0, ex,
                                                string.Format(
                                                    "При записи строк по одной, ID:{0}, время_точки:{1}",
                                                    row[FieldIdTag], row[FieldTimeStamp]));
                    dl.Rows.Clear();
                }
            }
            catch (Exception exfile)
            {
                DataBaseLog.Trace.TraceData(TraceEventType.Error, 0, exfile, "SendPointToFileCash");
            }
        }
        //! Метод выполняет запрос записи/обновления текущих данных в БД
        private bool ExecuteSqlCommand(EnergyCityData data, SqlConnection con, string name)
        {
            // This overload runs without a transaction and is used for outdated points on their
            // own connection.
            return ExecuteSqlCommand(data, con, null, name);
        }
        //! Метод выполняет запрос записи/обновления текущих данных в БД
        private bool ExecuteSqlCommand(EnergyCityData data, SqlConnection con, SqlTransaction trans, string name)
        {
            // The string "update" selects the update command; any other value selects the insert
            // command.
            using (SqlCommand cmd = name == "update" ? EnergyCityCurrentDataWriter.CreateUpdateSqlCommand(data) : EnergyCityCurrentDataWriter.CreateInsertSqlCommand(data))
            {
                cmd.Connection = con;
                cmd.Transaction = trans;
                // The first column of the first result row is read as an int. A null result counts
                // as "not updated", which leads the callers to insert.
                object affectedRows = cmd.ExecuteScalar();
                if (affectedRows != null)
                    return (int)affectedRows > 0;
            }
            return false;
        }
        //! Метод для подготовки таблицы к записи
        private void IfExistDataForWriteThenSendItsToFactoryPointsCache()
        {
            // Called only from Dispose, after the final tick. Whatever is still buffered is handed
            // over with FinalData true and then cleared, so subscribers must copy the rows during
            // the call.
            foreach (var item in m_container)
            {
                try
                {
                    if (IsHaveDataForWrite(item.Value))
                    {
                        OnSendPointToFileCacheEvent(new SendPointsToBackFileCacheEventArgs(item.Value.Rows, null, true));
                        item.Value.Rows.Clear();
                    }
                }
                catch (Exception exDispose)
                {
                    OnDbException(this, new DbExceptionEventArgs(exDispose));
                }
            }
        } // IfExistDataForWriteThenSedItsToFactoryPointsCache
        //! Метод реализует проверку даты записываемых данных
        private bool CheckTimeStamp(EnergyCityData data)
        {
            int depth;
            try
            {
                // Depth is loaded lazily when the dictionary is empty, so a failed or empty load
                // is retried on every call.
                if (m_depthStorage.Count.Equals(0))
                {
                    InitializeDepthStorage();
                }
                // A group without a depth row throws KeyNotFoundException, and the point is then
                // treated as outdated.
                depth = m_depthStorage[data.IdGroup];
            }
            catch (KeyNotFoundException) // если группа не найдена
            {
                return false;
            }
            // A depth of 0 means this group has no age limit.
            if (depth == 0)
                return true;

            var span = DateTime.UtcNow - data.TimeStamp;
            // Only whole days are compared. With depth 90, a point 89.9 days old gives Days 89 and
            // is buffered, while one 90 days old is not. A future time stamp gives negative days
            // and is buffered.
            if (span.Days < depth)
            {
                return true;
            }
            else return false;
        }
        /// <summary>
        /// Writes a point that failed the age check straight through the update-or-insert commands
        /// on its own connection. It bypasses the buffer and the trend table, and failures are only
        /// reported.
        /// </summary>
        private void InsertOutdatedData(EnergyCityData data)
        {
            try
            {
                using (var connection = new SqlConnection(m_connectionString))
                {
                    connection.Open();
                    if (!ExecuteSqlCommand(data, connection, "update"))
                    {
                        ExecuteSqlCommand(data, connection, "insert");
                    }
                    connection.Close();
                }
            }
            catch (Exception ex)
            {
                OnDbException(this, new DbExceptionEventArgs(ex));
            }
        } // InsertOutdatedData
        //! Метод инициализирует класс и интервалы таймеров
        public void Initialize()
        {
            // Depth is loaded before the timer starts. Dispose stops the timer created here, so
            // Initialize has to run before Dispose.
            InitializeDepthStorage();
            m_timerThread = new TimerThread(0, m_timeSpan, TimerThreadName);
            m_timerThread.Tick += TimerTick;
            m_timerThread.Start();
        }
        //! Метод добавляет данные контейнер данных
        public void AddDataForWrite(EnergyCityData data)
        {
            if (!CheckTimeStamp(data))
            {
                InsertOutdatedData(data); // Запись данных, которые попали в репозиторий "устаревших"
                return;
            }
            bool isAdded = m_container.AddDataToContainer(data);
            if (!isAdded)
            {
                // A refused point is passed on its own, with no rows and FinalData false.
                OnSendPointToFileCacheEvent(new SendPointsToBackFileCacheEventArgs(null, data, false));
            }
        }
        //! Метод проверки наличия данных на запись
        public bool IsDataForWrite()
        {
            // Returns true as soon as any buffered table has a row.
            foreach (var item in m_container)
            {
                if (IsHaveDataForWrite(item.Value))
                    return true;
            }
            return false;
        }
        //! Метод освобождает ресурсы
        public void Dispose()
        {
            lock (m_objSynch)
            {
                // The timer is stopped before the final synchronous tick, so no new tick can start
                // during the flush.
                m_timerThread.Stop();
                m_timerThread.Dispose();
                TimerTick(this, EventArgs.Empty);
                // Rows the final tick could not write were given back to the container, and they
                // go to the file cache here.
                IfExistDataForWriteThenSendItsToFactoryPointsCache();
                m_tables.Dispose();
                m_tables.DbException -= OnDbException;
            }
        }
        private void TimerTick(object sender, EventArgs e)
        {
            lock (m_objSynch)
            {
                long vmSizeToStr, wsToStr;
                RequestProcessInfo.GetVMSizeAndWorkingSetOfCurrentProcess(out vmSizeToStr, out wsToStr);
                if (wsToStr >= TRESHOLD_MEMORY_WRITE_TO_LOG)
                {
                    DataBaseLog.Trace.TraceData(TraceEventType.Error, 0,
                                                string.Format(
                                                    "Размер виртуальной памяти процесса: {0} байт, рабочий набор: {1} байт.",
                                                    vmSizeToStr, wsToStr));
                }
                // Each table is written independently. An exception for one table is reported and
                // the loop moves on to the next.
                foreach (var item in m_container)
                {
                    try
                    {
                        var data = item.Value;
                        if (IsHaveDataForWrite(data))
                        {
                            // The table handed out by the container is the one written. On failure
                            // it is given back, so its rows are tried again on a later tick.
                            var tableForWrite = m_container.GetTableForWrite(item.Key);
                            if (!BulkInsertData(tableForWrite))
                            {
                                m_container.ReturnDataForWriteIntoTable(tableForWrite);
                            }
                        }
                    }
                    catch (Exception tickEx)
                    {
                        OnDbException(this, new DbExceptionEventArgs(tickEx));
                    }
                }
            }
        }
        //! Метод обработки переполнения коллекции записи текущих данных в БД
        private void OnTableOverflow(TableOverflowEventArgs args)
        { // когда кончается лимит строк в таблице 
            try
            {
                // Both checks throw into the catch below, so a bad argument is only reported.
                if (args == null)
                    throw new ArgumentNullException("args");
                if (String.IsNullOrEmpty(args.TableName))
                    throw new NullReferenceException();
                var tableOverflow = m_container.GetTableForWrite(args.TableName);
                if (!BulkInsertData(tableOverflow))
                {
                    // On failure the rows go to the file cache instead of back into the container,
                    // and the table is then cleared.
                    OnSendPointToFileCacheEvent(new SendPointsToBackFileCacheEventArgs(tableOverflow.Rows, null, false));
                    tableOverflow.Rows.Clear();
                }
            }
            catch (Exception ex)
            {
                OnDbException(this, new DbExceptionEventArgs(ex));
            }
        }
        public event DbExceptionEventHandler DbExceptionEvent;
        private void OnDbException(object sender, DbExceptionEventArgs e)
        {
            // The delegate is copied first, so a handler removed on another thread between the
            // check and the call cannot cause a null invocation.
            DbExceptionEventHandler temp = DbExceptionEvent;
            if (temp != null)
                temp.Invoke(sender, e);
        }
        public event SendPointsToBackFileCacheHandler SendPointToFileCacheEvent;
        private void OnSendPointToFileCacheEvent(SendPointsToBackFileCacheEventArgs e)
        {
            SendPointsToBackFileCacheHandler temp = SendPointToFileCacheEvent;
            if (temp != null)
                temp.Invoke(this, e);
        }
    }
}
