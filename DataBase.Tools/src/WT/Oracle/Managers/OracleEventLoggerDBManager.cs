/*
 * Stores and reads event-log records in an Event table. Each public member builds a lambda and
 * passes it to InitConnection; the lambda receives a DBManager, and the private helpers work
 * through that object's shared command, adapter, reader, data set and transaction. Writes can
 * first trim the oldest rows through CheckDB, then give new rows IDs equal to the current maximum
 * plus one, inside a transaction and under a lock on this instance. Reads map columns back into
 * SEventInfo values, turning database nulls into empty strings or Guid.Empty.
 */
namespace DataBase.Tools.WT.Oracle.Managers
{
    using System;
    using System.Data;
    using System.Text;
    using Ralvatix.ControlService.DBSettingsInterfaces;
    using Ralvatix.TDS.Tools;

    /// <summary>
    /// Класс-менеджер базы данных для сервиса протоколирования
    /// </summary>
    internal class OracleEventLoggerDBManager : OracleCommonDBManager, IEventLoggerDBManager
    {
        /// <summary>
        /// Получение количества событий в базе
        /// </summary>
        public int Count
        {
            get
            {
                // The zero start value is needed because the compiler cannot prove the lambda runs
                // before the return, so the captured variable must already be definitely assigned.
                var count = 0;
                this.InitConnection(dbComp => CountEvents(out count, dbComp));
                return count;
            }
        }

        /// <summary>
        /// Получение номера первого события
        /// </summary>
        public int FirstEventID
        {
            get
            {
                var firstId = 0;
                // On an empty table GetFirstID reports 0, so callers cannot tell an empty log from
                // one whose lowest ID is 0 by this value alone.
                this.InitConnection(dbComp => this.GetFirstID(out firstId, dbComp));
                return firstId;
            }
        }

        /// <summary>
        /// Получение номера последнего события
        /// </summary>
        public int LastEventID
        {
            get
            {
                var lastId = 0;
                // As with FirstEventID, an empty table yields 0 because MAX over no rows comes
                // back as a database null.
                this.InitConnection(
                    dbComp => this.GetLastID(out lastId, dbComp));
                return lastId;
            }
        }

        #region IEventLoggerDBManager Members

        /// <summary>
        /// Добавление события в БД.
        /// </summary>
        /// <param name="info">Информация о событии.</param>
        /// <param name="isClean">Параметр,определяющий, нужно ли удалять события, которые зашкаливают.
        /// заложенное в базе(ориентировочное)</param>
        /// <param name="messageNumber">Количество сообщений, которое нам нужна хранить</param>
        public void AddEvent(ref SEventInfo info, bool isClean, int messageNumber)
        {
            // C# lambdas cannot capture ref parameters, so the struct is copied to a local,
            // updated inside the lambda and its new EventId copied back afterwards.
            SEventInfo tmpInfo = info;
            this.InitConnection(
                dbComp =>
                    {
                        // Trimming runs before the insert and on the same DBManager, making room
                        // for the one row about to be written.
                        if (isClean)
                        {
                            CheckDB(1, messageNumber, dbComp);
                        }

                        AddEvent(ref tmpInfo, dbComp);
                    });
            // Only EventId is copied back; the other fields of the caller's struct stay as they
            // were passed in.
            info.EventId = tmpInfo.EventId;
        }

        /// <summary>
        /// Добавление нескольких событий в БД.
        /// </summary>
        /// <param name="info">Информация о событиях.</param>
        /// <param name="isClean">Параметр,определяющий, нужно ли удалять события, которые зашкаливают.
        /// заложенное в базе(ориентировочное)</param>
        /// <param name="messageNumber">Количество сообщений, которое нам нужна хранить</param>
        public void AddEvent(ref SEventInfo[] info, bool isClean, int messageNumber)
        {
            // A null array is rejected before any connection work; an empty one returns early so
            // no transaction is opened for nothing.
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            if (info.Length == 0)
            {
                return;
            }

            // The local refers to the same array as info, because a ref parameter cannot be
            // captured by the lambda directly.
            SEventInfo[] tmpEventInfo = info;
            this.InitConnection(
                dbComp =>
                    {
                        if (isClean)
                        {
                            // The whole batch size is passed so CheckDB can free enough room for
                            // every new row, not just one.
                            CheckDB(tmpEventInfo.Length, messageNumber, dbComp);
                        }

                        AddEvent(ref tmpEventInfo, dbComp);
                    });
            // Each element receives the ID that the private AddEvent gave it, in array order.
            for (int i = 0; i < tmpEventInfo.Length; i++)
            {
                info[i].EventId = tmpEventInfo[i].EventId;
            }
        }

        /// <summary>
        /// Получение события в БД по его номеру.
        /// </summary>
        /// <param name="id">ID события</param>
        /// <param name="eventInfo">Информация о событии.</param>
        public void GetEventById(int id, out SEventInfo eventInfo)
        {
            SEventInfo tmpEventInfo;
            tmpEventInfo = new SEventInfo();
            // If no row has this ID, the helper returns a default SEventInfo rather than failing.
            this.InitConnection(dbComp => GetEventById(id, out tmpEventInfo, dbComp));
            eventInfo = tmpEventInfo;
        }

        /// <summary>
        /// Получение диапазона событий по номеру начального события 
        /// и количеству запрошенных событий
        /// </summary>
        /// <param name="firstEventId">ID начального события</param>
        /// <param name="range">Количество запрошенных событий</param>
        /// <param name="eventInfos">Массив полученных из базы событий</param>
        public void GetEventsByRange(int firstEventId, int range, out SEventInfo[] eventInfos)
        {
            SEventInfo[] tmpEventInfos = null;
            // The helper reads rows whose ID is strictly greater than firstEventId, so the start
            // event itself is not included.
            InitConnection(dbComp => this.GetEventsByRange(firstEventId, range, out tmpEventInfos, dbComp));
            eventInfos = tmpEventInfos;
        }

        /// <summary>
        /// Получение определенных типов событий.
        /// </summary>
        /// <param name="startID">Начальная точка выборки.
        /// Используется для определения диапазона событий.
        /// Т.е. сначала мы получаем события, указав начальную точку(=-1),
        /// соответственно с сервиса будет получать события из таблицы событий,
        /// где ID> -1.
        /// В следующей итерации клиент получит первый ID полученных событий,
        /// допустим он равен 1, соответственно передаст его на сервис,
        /// сервис будет получать события из таблицы событий, где ID> 1, и т.д.</param>
        /// <param name="needSerious">Необходимые типы событий</param>
        /// <param name="number">Количество необходимых событий</param>
        /// <param name="eventInfos">Массив полученных из базы событий</param>
        public void GetEvents(int startID, int[] needSerious, int number, out SEventInfo[] eventInfos)
        {
            var sqlBuilder = new StringBuilder("SELECT ");
            // A number of 0 means no row limit and leaves out the TOP clause.
            if (number != 0)
            {
                sqlBuilder.Append(string.Format("TOP {0} ", number));
            }
            
            sqlBuilder.Append("* FROM Event ");
            string seriousStr = string.Empty;
            // The Serious filter is built only for a non-empty array whose length is not exactly
            // four; null, empty or four-entry arrays add no Serious condition.
            if (needSerious != null && needSerious.Length > 0 && needSerious.Length != 4)
            {
                for (int i = 0; i < needSerious.Length; i++)
                {
                    if (seriousStr.Length > 0)
                    {
                        seriousStr += " OR ";
                    }
                    
                    // Values are joined with OR, so {1, 2} gives "Serious = 1 OR Serious = 2".
                    seriousStr += string.Format("Serious = {0}", needSerious[i]);
                }
            }

            // A startID of -1 means no lower bound on ID; any other value adds "ID > startID".
            if (startID == -1)
            {
                if (seriousStr.Length > 0)
                {
                    sqlBuilder.Append(string.Format("WHERE {0} ", seriousStr));
                }
            }
            else
            {
                if (seriousStr.Length > 0)
                {
                    // Parentheses keep the OR list from binding with the AND: startID 5,
                    // needSerious {1, 2} and number 10 give "SELECT TOP 10 * FROM Event WHERE
                    // (Serious = 1 OR Serious = 2) AND ID > 5 ORDER BY ID DESC".
                    sqlBuilder.Append(string.Format("WHERE ({0}) AND ID > {1} ", seriousStr, startID));
                }
                else
                {
                    sqlBuilder.Append(string.Format("WHERE ID > {0} ", startID));
                }
            }

            // Newest events come first, so the first returned row has the highest ID.
            sqlBuilder.Append("ORDER BY ID DESC");
            SEventInfo[] tmpEventInfos = null;
            InitConnection(dbComp => GetEvents(sqlBuilder.ToString(), out tmpEventInfos, dbComp));
            eventInfos = tmpEventInfos;
        }

        #endregion

        /// <summary>
        /// Метод добавления события в БД.
        /// </summary>
        /// <param name="info">Информация о событии.</param>
        private void AddEvent(ref SEventInfo info, DBManager dbComp)
        {
            // The lock serialises inserts through this manager so two calls in the same process do
            // not read the same MAX(ID) and assign the same new ID.
            lock (this)
            {
                // The transaction is attached to the shared command so the count, the MAX lookup
                // and the insert below all run inside it.
                dbComp._sqlTransaction = dbComp._sqlConnection.BeginTransaction();
                dbComp._sqlCommand.Transaction = dbComp._sqlTransaction;
                dbComp._sqlCommand.CommandText = "SELECT Count(*) FROM Event";
                int count = Convert.ToInt32(dbComp._sqlCommand.ExecuteScalar());
                // The row count is checked first because MAX(ID) on an empty table returns a
                // database null, which cannot become a number; an empty table starts at ID 1.
                if (count > 0)
                {
                    dbComp._sqlCommand.CommandText = "SELECT MAX(ID) FROM Event";
                    // Example: with a highest stored ID of 41 the new event gets 42.
                    info.EventId = Convert.ToInt32(dbComp._sqlCommand.ExecuteScalar()) + 1;
                }
                else
                {
                    info.EventId = 1;
                }

                dbComp._sqlCommand.CommandText = "SELECT * FROM Event";
                dbComp._sqlDataAdapter.SelectCommand = dbComp._sqlCommand;
                dbComp._sqlCmdBuilder.DataAdapter = dbComp._sqlDataAdapter;
                // FillSchema loads only the table's column layout into the data set, so NewRow
                // below produces a row with the Event columns and no existing data is fetched.
                dbComp._sqlDataAdapter.FillSchema(dbComp._dataSet, SchemaType.Source);
                DataRow row = dbComp._dataSet.Tables[0].NewRow();
                row["ID"] = info.EventId;
                row["DateTime"] = info.DateTime;
                row["Text"] = info.Text;
                row["ProjectName"] = info.ProjectName;
                row["AppName"] = info.AppName;
                row["CompName"] = info.CompName;
                row["CompStructUnitName"] = info.CompStructUnitName;
                row["Serious"] = (int)info.Serious;
                // An empty Guid is stored as a database null; GetEventById maps that null back to
                // Guid.Empty.
                row["SessionID"] = info.SessionID == Guid.Empty ? DBNull.Value : (object)info.SessionID;
                dbComp._dataSet.Tables[0].Rows.Add(row);
                // Update sends the added row using the insert command supplied by the command
                // builder linked to the adapter; Commit then makes the ID lookup and insert final
                // together.
                dbComp._sqlDataAdapter.Update(dbComp._dataSet);
                dbComp._sqlTransaction.Commit();
            }
        }

        /// <summary>
        /// Метод добавления нескольких событий в БД.
        /// </summary>
        /// <param name="info">Информация о событиях.</param>
        private void AddEvent(ref SEventInfo[] info, DBManager dbComp)
        {
            lock (this)
            {
            dbComp._sqlTransaction = dbComp._sqlConnection.BeginTransaction();
            dbComp._sqlCommand.Transaction = dbComp._sqlTransaction;
            dbComp._sqlCommand.CommandText = "SELECT Count(*) FROM Event";
            int count;
            int j;
            // Same ID scheme as the single insert: 1 on an empty table, otherwise the current
            // MAX(ID) plus one as the first ID of the batch.
            int rowCount = Convert.ToInt32(dbComp._sqlCommand.ExecuteScalar());
            if (rowCount > 0)
            {
                dbComp._sqlCommand.CommandText = "SELECT MAX(ID) FROM Event";
                j = Convert.ToInt32(dbComp._sqlCommand.ExecuteScalar()) + 1;
            }
            else
            {
                j = 1;
            }

            dbComp._sqlCommand.CommandText = "SELECT * FROM Event";
            dbComp._sqlDataAdapter.SelectCommand = dbComp._sqlCommand;
            dbComp._sqlCmdBuilder.DataAdapter = dbComp._sqlDataAdapter;
            dbComp._sqlDataAdapter.FillSchema(dbComp._dataSet, SchemaType.Source);
            // All rows are added to the data set first and sent in one Update, so the batch
            // commits or fails as a unit within the transaction.
            for (count = 0; count < info.Length; count++)
            {
                DataRow row = dbComp._dataSet.Tables[0].NewRow();
                // IDs are consecutive from j: with j = 42 and three events, they get 42, 43 and
                // 44, written back into the caller's array.
                info[count].EventId = j + count;
                row["ID"] = info[count].EventId;
                row["DateTime"] = info[count].DateTime;
                row["Text"] = info[count].Text;
                row["ProjectName"] = info[count].ProjectName;
                row["AppName"] = info[count].AppName;
                row["CompName"] = info[count].CompName;
                row["CompStructUnitName"] = info[count].CompStructUnitName;
                row["Serious"] = (int)info[count].Serious;
                // Unlike the single insert, SessionID is written as given, with no mapping of
                // Guid.Empty to a database null.
                row["SessionID"] = info[count].SessionID;
                dbComp._dataSet.Tables[0].Rows.Add(row);
            }

            dbComp._sqlDataAdapter.Update(dbComp._dataSet);
            dbComp._sqlTransaction.Commit();
            }
        }

        /// <summary>
        /// Метод получения определенного события по ID.
        /// </summary>
        /// <param name="id">ID события</param>
        /// <param name="eventInfo">Информация о событии.</param>
        private void GetEventById(int id, out SEventInfo eventInfo, DBManager dbComp)
        {
            // Starting from a default value means a missing ID leaves every field at its default.
            eventInfo = new SEventInfo();
            dbComp._sqlCommand.CommandText = string.Format("SELECT * FROM Event WHERE ID = '{0}'", id);
            dbComp._sqlDataReader = dbComp._sqlCommand.ExecuteReader();
            // At most one row is read; if the query matches nothing, eventInfo stays as created
            // above.
            if (dbComp._sqlDataReader.Read())
            {
                eventInfo.EventId = Convert.ToInt32(dbComp._sqlDataReader["ID"]);
                eventInfo.DateTime = (DateTime)dbComp._sqlDataReader["DateTime"];
                eventInfo.Text = dbComp._sqlDataReader["Text"].ToString();
                // Only ProjectName and SessionID are checked for database null here; the other
                // text columns are converted with ToString.
                if (dbComp._sqlDataReader["ProjectName"] is DBNull)
                {
                    eventInfo.ProjectName = string.Empty;
                }
                else
                {
                    eventInfo.ProjectName = dbComp._sqlDataReader["ProjectName"].ToString();
                }

                eventInfo.AppName = dbComp._sqlDataReader["AppName"].ToString();
                eventInfo.CompName = dbComp._sqlDataReader["CompName"].ToString();
                eventInfo.CompStructUnitName = dbComp._sqlDataReader["CompStructUnitName"].ToString();
                eventInfo.Serious = (EventSerious)Convert.ToInt32(dbComp._sqlDataReader["Serious"]);
                object sessionResult = dbComp._sqlDataReader["SessionID"];
                if (sessionResult is DBNull)
                {
                    eventInfo.SessionID = Guid.Empty;
                }
                else
                {
                    // The GUID is rebuilt from the column's string form, so the stored value must
                    // be in a format the Guid constructor accepts.
                    eventInfo.SessionID = new Guid(sessionResult.ToString());
                }
            }

            // The reader is closed so the shared command and connection can run the next
            // statement.
            dbComp._sqlDataReader.Close();
        }

        /// <summary>
        /// Метод получения диапазона событий по номеру начального события 
        /// и количеству запрошенных событий
        /// </summary>
        /// <param name="firstEventId">ID начального события</param>
        /// <param name="range">Количество запрошенных событий</param>
        /// <param name="eventInfos">Массив полученных из базы событий</param>
        private void GetEventsByRange(int firstEventId, int range, out SEventInfo[] eventInfos, DBManager dbComp)
        {
            // Rows with ID strictly above firstEventId are requested, limited to range rows.
            dbComp._sqlCommand.CommandText = string.Format("SELECT TOP {0} * FROM Event WHERE ID > '{1}'", 
                                                        range, 
                                                        firstEventId);
            dbComp._sqlDataAdapter.SelectCommand = dbComp._sqlCommand;
            dbComp._sqlDataAdapter.Fill(dbComp._dataSet);
            eventInfos = new SEventInfo[dbComp._dataSet.Tables[0].Rows.Count];
            for (int i = 0; i < dbComp._dataSet.Tables[0].Rows.Count; i++)
            {
                var tmp = new SEventInfo();
                // Columns are read by position, so this mapping depends on the Event table keeping
                // the order ID, DateTime, Text, ProjectName, AppName, CompName,
                // CompStructUnitName, Serious, SessionID.
                tmp.EventId = Convert.ToInt32(dbComp._dataSet.Tables[0].Rows[i].ItemArray[0]);
                tmp.DateTime = (DateTime)dbComp._dataSet.Tables[0].Rows[i].ItemArray[1];
                tmp.Text = dbComp._dataSet.Tables[0].Rows[i].ItemArray[2].ToString();
                tmp.ProjectName = dbComp._dataSet.Tables[0].Rows[i].ItemArray[3].ToString();
                tmp.AppName = dbComp._dataSet.Tables[0].Rows[i].ItemArray[4].ToString();
                tmp.CompName = dbComp._dataSet.Tables[0].Rows[i].ItemArray[5].ToString();
                tmp.CompStructUnitName = dbComp._dataSet.Tables[0].Rows[i].ItemArray[6].ToString();
                tmp.Serious = (EventSerious)Convert.ToInt32(dbComp._dataSet.Tables[0].Rows[i].ItemArray[7]);
                // DBNull.ToString() returns an empty string, so a null SessionID column becomes
                // Guid.Empty here.
                if (dbComp._dataSet.Tables[0].Rows[i].ItemArray[8].ToString() == string.Empty)
                {
                    tmp.SessionID = Guid.Empty;
                }
                else
                {
                    tmp.SessionID = new Guid(dbComp._dataSet.Tables[0].Rows[i].ItemArray[8].ToString());
                }

                eventInfos[i] = tmp;
            }
        }

        /// <summary>
        /// Метод получения количества событий в БД.
        /// </summary>
        /// <param name="eventsNumber">Количество событий</param>
        private void CountEvents(out int eventsNumber, DBManager dbComp)
        {
            dbComp._sqlCommand.CommandText = "SELECT COUNT(*) FROM Event";
            eventsNumber = Convert.ToInt32(dbComp._sqlCommand.ExecuteScalar());
        }

        /// <summary>
        /// Метод получения ID первого записанного в таблицу события.
        /// </summary>
        private void GetFirstID(out int firstID, DBManager dbComp)
        {
            dbComp._sqlCommand.CommandText = "SELECT MIN(ID) FROM Event";
            object val = dbComp._sqlCommand.ExecuteScalar();
            // MIN over an empty table returns a database null, which is reported as 0 instead of
            // being converted.
            if (val.Equals(DBNull.Value))
            {
                firstID = 0;
                return;
            }

            firstID = Convert.ToInt32(val);
        }

        /// <summary>
        /// Метод получения ID последнего записанного в таблицу события.
        /// </summary>
        private void GetLastID(out int lastID, DBManager dbComp)
        {
            dbComp._sqlCommand.CommandText = "SELECT MAX(ID) FROM Event";
            object val = dbComp._sqlCommand.ExecuteScalar();
            // MAX over an empty table returns a database null, reported as 0 like GetFirstID.
            if (val.Equals(DBNull.Value))
            {
                lastID = 0;
                return;
            }

            lastID = Convert.ToInt32(val);
        }

        /// <summary>
        /// Метод сравнения количества появившихся событий и максимального количества 
        /// событий, закладываемых в БД
        /// Если превышено - события с минимальным ID удаляются
        /// </summary>
        /// <param name="messageToWrite">Количество событий, которые
        /// будут записываться в БД в случае положительного определения ошибки</param>
        /// <param name="messageInBase">Как много событий оставлять в БД.</param>
        private void CheckDB(int messageToWrite, int messageInBase, DBManager dbComp)
        {
            int count;
            CountEvents(out count, dbComp);
            // The number of rows to remove is the current count plus the incoming rows minus the
            // limit: 995 stored, 10 to write and a limit of 1000 give 5 deletions; zero or less
            // means nothing is removed.
            int eventNumber = count + messageToWrite - messageInBase;
            if (eventNumber <= 0)
            {
                return;
            }
            
            // At most 1000 rows are deleted per call, so a table far over the limit shrinks over
            // several writes rather than in one pass.
            if (eventNumber > 1000)
            {
                eventNumber = 1000;
            }

            for (int i = 0; i < eventNumber; i++)
            {
                // Each pass deletes the row with the smallest ID, so the oldest events go first,
                // one statement per row.
                dbComp._sqlCommand.CommandText = "DELETE FROM Event WHERE ID = (SELECT MIN(ID) FROM Event)";
                dbComp._sqlCommand.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Внутренний метод получения события по sql-Запросу 
        /// </summary>
        /// <param name="sqlText">Строка sql запроса</param>
        /// <param name="events">Массив полученных событий</param>
        private void GetEvents(string sqlText, out SEventInfo[] events, DBManager dbComp)
        {
            // The caller builds the full SQL text; this helper only runs it and maps the result
            // columns by position, in the same order as GetEventsByRange.
            dbComp._sqlCommand.CommandText = sqlText;
            dbComp._sqlDataAdapter.SelectCommand = dbComp._sqlCommand;
            dbComp._sqlDataAdapter.Fill(dbComp._dataSet);
            // The array length equals the filled row count, so a query matching nothing returns an
            // empty array rather than null.
            events = new SEventInfo[dbComp._dataSet.Tables[0].Rows.Count];
            for (int i = 0; i < dbComp._dataSet.Tables[0].Rows.Count; i++)
            {
                events[i] = new SEventInfo();
                events[i].EventId = Convert.ToInt32(dbComp._dataSet.Tables[0].Rows[i].ItemArray[0]);
                events[i].DateTime = (DateTime)dbComp._dataSet.Tables[0].Rows[i].ItemArray[1];
                events[i].Text = dbComp._dataSet.Tables[0].Rows[i].ItemArray[2].ToString();
                events[i].ProjectName = dbComp._dataSet.Tables[0].Rows[i].ItemArray[3].ToString();
                events[i].AppName = dbComp._dataSet.Tables[0].Rows[i].ItemArray[4].ToString();
                events[i].CompName = dbComp._dataSet.Tables[0].Rows[i].ItemArray[5].ToString();
                events[i].CompStructUnitName = dbComp._dataSet.Tables[0].Rows[i].ItemArray[6].ToString();
                events[i].Serious = (EventSerious)Convert.ToInt32(dbComp._dataSet.Tables[0].Rows[i].ItemArray[7]);
                // A null SessionID becomes an empty string through ToString and is returned as
                // Guid.Empty.
                if (dbComp._dataSet.Tables[0].Rows[i].ItemArray[8].ToString() == string.Empty)
                {
                    events[i].SessionID = Guid.Empty;
                }
                else
                {
                    events[i].SessionID = new Guid(dbComp._dataSet.Tables[0].Rows[i].ItemArray[8].ToString());
                }
            }
        }
    }
}
