/*
 * Stores and reads event log records in an SQL Server table named Event for the
 * IEventLoggerDBManager interface. Each public member puts its work in an anonymous delegate and
 * passes it to InitConnection. InitConnection supplies the DBManager whose shared command, data
 * adapter, command builder and DataSet the private helpers use. Results come back through locals
 * the delegate captures, because C# does not allow ref or out parameters inside anonymous methods.
 * Adding events can first trim the oldest rows through CheckDB, so the table stays near a
 * caller-given size. Each new event then gets the next ID after the current maximum, inside a
 * transaction.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Text;
using System.Data.SqlClient;

using Ralvatix.TDS.Tools;
using Ralvatix.ControlService.DBSettingsInterfaces;

namespace DataBase.Tools.WT.MSSQL.Managers
{
    /// <summary>
    /// Holds no fields of its own; all database state lives in the DBManager each call receives
    /// from InitConnection.
    /// </summary>
    internal class SQLEventLoggerDBmanager : SQLCommonDBManager, IEventLoggerDBManager
    {
        #region Реализация интерфейса

        /// <summary>
        /// ID starts at 0 and is replaced only by the row count that CountEvents reads inside the
        /// delegate.
        /// </summary>
        public int Count
        {
            get
            {
                int ID = 0;
                InitConnection(delegate(DBManager dbComp)
                {
                    CountEvents(out ID, dbComp);
                });
                return ID;
            }
        }

        /// <summary>
        /// Smallest ID in Event, or 0 for an empty table, because GetFirstID maps the DBNull that
        /// MIN returns on no rows to 0.
        /// </summary>
        public int FirstEventID
        {
            get
            {
                int ID = 0;
                InitConnection(delegate(DBManager dbComp)
                {
                    GetFirstID(out ID, dbComp);
                });
                return ID;
            }
        }
        
        /// <summary>
        /// Largest ID in Event, or 0 for an empty table, by the same DBNull rule in GetLastID.
        /// </summary>
        public int LastEventID
        {
            get
            {
                int ID = 0;
                InitConnection(delegate(DBManager dbComp)
                {
                    GetLastID(out ID, dbComp);
                });
                return ID;
            }
        }

        /// <summary>
        /// Adds one event and writes its assigned ID back into info. With isClean, CheckDB first
        /// deletes the oldest rows so that after this one insert the table holds at most
        /// messageNumber events. For example, 1000 stored rows and messageNumber 1000 remove 1 row.
        /// </summary>
        public void AddEvent(ref SEventInfo info, bool isClean, Int32 messageNumber)
        {
            try
            {
                // The event is copied into a local because a ref parameter cannot be used inside
                // the anonymous method; the new ID is copied back after the call.
                SEventInfo tmpInfo = info;
                InitConnection(delegate(DBManager dbComp)
                {
                    
                    if (isClean)
                    {
                        CheckDB(1, messageNumber, dbComp);
                    }
                    AddEvent(ref tmpInfo, dbComp);
                });
                info.EventId = tmpInfo.EventId;
            }
            catch (DbException)
            {
                // On a database error the caller sees EventId 0 before the exception propagates,
                // so no ID from the failed attempt stays in info.
                info.EventId = 0;
                throw;
            }
        }

        /// <summary>
        /// Adds a batch of events. A null array throws, and an empty one returns without touching
        /// the database. Trimming accounts for the whole batch: for example, 990 stored, 20 to
        /// write and messageNumber 1000 delete the 10 oldest rows before any insert.
        /// </summary>
        public void AddEvent(ref SEventInfo[] info, bool isClean, Int32 messageNumber)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            if (info.Length == 0)
            {
                return;
            }

            // The array variable is copied so the delegate can pass it by ref; both variables
            // refer to the same array object.
            SEventInfo[] tmpEventInfo = info;
            InitConnection(delegate(DBManager dbComp)
            {
                if (isClean)
                {
                    CheckDB(tmpEventInfo.Length, messageNumber, dbComp);
                }

                // Each element is inserted through the single-event helper, so every event gets
                // its own transaction and ID.
                AddEvent(ref tmpEventInfo, dbComp);
            }
            );

            for(int i = 0; i < tmpEventInfo.Length; i++)
            {
                info[i].EventId = tmpEventInfo[i].EventId;
            }
        }

        public void GetEventById(int id, out SEventInfo eventInfo)
        {
            SEventInfo tmpEventInfo = new SEventInfo();
            InitConnection(delegate(DBManager dbComp)
            {
                GetEventById(id, out tmpEventInfo, dbComp);
            });
            eventInfo = tmpEventInfo;
        }

        public void GetEventsByRange(int firstEventId, int range, out SEventInfo[] eventInfos)
        {
            SEventInfo[] tmpEventInfos = null;
            InitConnection(delegate(DBManager dbComp)
            {
                GetEventsByRange(firstEventId, range, out tmpEventInfos, dbComp);
            });

            eventInfos = tmpEventInfos;
        }

        /// <summary>
        /// Builds a SELECT over Event, newest first. A number of 0 means no TOP limit, and a
        /// startID of -1 means no ID bound. A null or empty needSerious, or one holding exactly
        /// four values, adds no Serious filter. Example: startID 100, needSerious {1, 2} and number
        /// 50 give SELECT TOP 50 * FROM Event WHERE ( Serious = 1 OR Serious = 2 ) AND ID &gt; 100
        /// ORDER BY ID DESC.
        /// </summary>
        public void GetEvents(int startID, int[] needSerious, int number, out SEventInfo[] eventInfos)
        {
            StringBuilder sqlBuilder = new StringBuilder("SELECT ");
            if (number != 0)
            {
                sqlBuilder.Append(string.Format("TOP {0} ", number));
            }
            sqlBuilder.Append("* FROM Event ");

            string serClaus = string.Empty;
            if (needSerious != null && needSerious.Length > 0 && needSerious.Length != 4)
            {
                for (int i = 0; i < needSerious.Length; i++)
                {
                    if (serClaus.Length > 0)
                    {
                        serClaus += " OR ";
                    }
                    serClaus += string.Format("Serious = {0}", needSerious[i]);
                }
            }
            if (serClaus.Length > 0)
            {
                // The parentheses keep the OR group apart from the following AND ID condition, so
                // the ID bound applies to every severity.
                serClaus = string.Format("( {0} )", serClaus);
            }

            if (startID == -1)
            {
                if (serClaus.Length > 0)
                {
                    sqlBuilder.Append(string.Format("WHERE {0} ", serClaus));
                }
            }
            else
            {
                if (serClaus.Length > 0)
                {
                    sqlBuilder.Append(string.Format("WHERE {0} AND ID > {1} ", serClaus, startID));
                }
                else
                {
                    sqlBuilder.Append(string.Format("WHERE ID > {0} ", startID));
                }
            }

            sqlBuilder.Append("ORDER BY ID DESC");

            SEventInfo[] tmpEventInfos = null;
            // The query text is complete before this point; only its execution and row mapping
            // happen inside the delegate.
            InitConnection(delegate(DBManager dbComp)
            {
                GetEvents(sqlBuilder.ToString(), out tmpEventInfos, dbComp);
            });

            eventInfos = tmpEventInfos;
        }

        #endregion

        #region приватные методы для работы с БД

        /// <summary>
        /// Inserts one event in a transaction under a lock on this instance, so two callers on the
        /// same object cannot read the same MAX(ID) and insert the same ID.
        /// </summary>
        private void AddEvent(ref SEventInfo info, DBManager dbComp)
        {
            lock (this)
            {
                dbComp._sqlTransaction = dbComp._sqlConnection.BeginTransaction();
                dbComp._sqlCommand.Transaction = dbComp._sqlTransaction;

                // The count is checked first because MAX(ID) on an empty table returns DBNull,
                // which the int cast would reject. An empty table starts at ID 1; otherwise, for
                // example, MAX 57 gives 58.
                dbComp._sqlCommand.CommandText = "SELECT Count(*) FROM Event;";
                int count = (int)dbComp._sqlCommand.ExecuteScalar();
                if (count > 0)
                {
                    dbComp._sqlCommand.CommandText = "SELECT MAX(ID) FROM Event;";
                    info.EventId = (int)dbComp._sqlCommand.ExecuteScalar() + 1;
                }
                else
                {
                    info.EventId = 1;
                }
            
                // FillSchema loads only the Event column layout, so NewRow has the right columns.
                // The command builder attached to the adapter derives the INSERT that Update runs
                // for the added row.
                dbComp._sqlCommand.CommandText = "SELECT * FROM Event;";
                dbComp._sqlDataAdapter.SelectCommand = dbComp._sqlCommand;
                dbComp._sqlCmdBuilder.DataAdapter = dbComp._sqlDataAdapter;
                dbComp._sqlDataAdapter.FillSchema(dbComp._dataSet, SchemaType.Source);
                DataRow newRow = dbComp._dataSet.Tables[0].NewRow();
                newRow["ID"] = info.EventId;
                newRow["DateTime"] = info.DateTime;
                // Text is cut to its first 1000 characters; for example, a 1200-character message
                // is stored as 1000.
                newRow["Text"] = info.Text.Length > 1000 ? info.Text.Remove(1000) : info.Text;
                newRow["ProjectName"] = info.ProjectName;
                newRow["AppName"] = info.AppName;
                newRow["CompName"] = info.CompName;
                newRow["CompStructUnitName"] = info.CompStructUnitName;
                newRow["Serious"] = info.Serious;
                // An empty Guid is stored as NULL, and GetEventById maps NULL back to Guid.Empty.
                newRow["SessionID"] = info.SessionID == Guid.Empty ? DBNull.Value : (object)info.SessionID;
                dbComp._dataSet.Tables[0].Rows.Add(newRow);
                dbComp._sqlDataAdapter.Update(dbComp._dataSet);
                // The transaction was attached to the shared command before the count, max and
                // insert, so all three run in it and become permanent here.
                dbComp._sqlTransaction.Commit();
            }
        }
        
        /// <summary>
        /// Elements are inserted in array order, each in its own transaction, so with MAX(ID) 10
        /// three events get 11, 12 and 13.
        /// </summary>
        private void AddEvent(ref SEventInfo[] info, DBManager dbComp)
        {
            for (int i = 0; i < info.Length; i++)
            {
                AddEvent(ref info[i], dbComp);
            }
        }

        /// <summary>
        /// Reads at most one row. If none matches, eventInfo stays a newly constructed SEventInfo.
        /// ProjectName and SessionID accept NULL, becoming an empty string and Guid.Empty; the
        /// other columns are cast directly.
        /// </summary>
        private void GetEventById(int id, out SEventInfo eventInfo, DBManager dbComp)
        {
            eventInfo = new SEventInfo();
            dbComp._sqlCommand.CommandText = string.Format("SELECT * FROM Event WHERE ID = '{0}';", id);
            dbComp._sqlDataReader = dbComp._sqlCommand.ExecuteReader();
            if (dbComp._sqlDataReader.Read())
            {
                eventInfo.EventId = (int)dbComp._sqlDataReader["ID"];
                eventInfo.DateTime = (DateTime)dbComp._sqlDataReader["DateTime"];
                eventInfo.Text = (string)dbComp._sqlDataReader["Text"];
                if (dbComp._sqlDataReader["ProjectName"] is DBNull)
                {
                    eventInfo.ProjectName = string.Empty;
                }
                else
                {
                    eventInfo.ProjectName = (string)dbComp._sqlDataReader["ProjectName"];
                }
                eventInfo.AppName = (string)dbComp._sqlDataReader["AppName"];
                eventInfo.CompName = (string)dbComp._sqlDataReader["CompName"];
                eventInfo.CompStructUnitName = (string)dbComp._sqlDataReader["CompStructUnitName"];
                eventInfo.Serious = (EventSerious)dbComp._sqlDataReader["Serious"];
                object sessionId = dbComp._sqlDataReader["SessionID"];
                if (sessionId is DBNull)
                {
                    eventInfo.SessionID = System.Guid.Empty;
                }
                else
                {
                    eventInfo.SessionID = (Guid)sessionId;
                }
            }
            // The reader is closed so the shared command and connection can run other statements
            // afterwards.
            dbComp._sqlDataReader.Close();
        }

        /// <summary>
        /// Returns up to range events with ID greater than firstEventId. Columns are read by
        /// position, so the Event column order must be ID, DateTime, Text, ProjectName, AppName,
        /// CompName, CompStructUnitName, Serious, SessionID.
        /// </summary>
        private void GetEventsByRange(int firstEventId, int range, out SEventInfo[] eventInfos, DBManager dbComp)
        {
            dbComp._sqlCommand.CommandText = string.Format("SELECT TOP {0} * FROM Event WHERE ID > '{1}';", range, firstEventId);
            dbComp._sqlDataAdapter.SelectCommand = dbComp._sqlCommand;
            dbComp._sqlDataAdapter.Fill(dbComp._dataSet);
            eventInfos = new SEventInfo[dbComp._dataSet.Tables[0].Rows.Count];
            for (int i = 0; i < dbComp._dataSet.Tables[0].Rows.Count; i++)
            {
                SEventInfo info = new SEventInfo();

                info.EventId = (int)dbComp._dataSet.Tables[0].Rows[i].ItemArray[0];
                info.DateTime = (DateTime)dbComp._dataSet.Tables[0].Rows[i].ItemArray[1];
                info.Text = (string)dbComp._dataSet.Tables[0].Rows[i].ItemArray[2];
                // ToString turns a NULL ProjectName into an empty string instead of failing a
                // cast.
                info.ProjectName = dbComp._dataSet.Tables[0].Rows[i].ItemArray[3].ToString();
                info.AppName = (string)dbComp._dataSet.Tables[0].Rows[i].ItemArray[4];
                info.CompName = (string)dbComp._dataSet.Tables[0].Rows[i].ItemArray[5];
                info.CompStructUnitName = (string)dbComp._dataSet.Tables[0].Rows[i].ItemArray[6];
                info.Serious = (EventSerious)dbComp._dataSet.Tables[0].Rows[i].ItemArray[7];
                // DBNull.ToString() returns an empty string, so a NULL SessionID maps to
                // Guid.Empty.
                if (dbComp._dataSet.Tables[0].Rows[i].ItemArray[8].ToString() == string.Empty)
                {
                    info.SessionID = System.Guid.Empty;
                }
                else
                {
                    info.SessionID = (Guid)dbComp._dataSet.Tables[0].Rows[i].ItemArray[8];
                }

                eventInfos[i] = info;
            }
        }

        /// <summary>
        /// Shared by the Count property and CheckDB.
        /// </summary>
        private void CountEvents(out int eventsNumber, DBManager dbComp)
        {
            dbComp._sqlCommand.CommandText = "SELECT COUNT(*) FROM Event;";
            eventsNumber = (int)dbComp._sqlCommand.ExecuteScalar();
        }

        private void GetFirstID(out int firstID, DBManager dbComp)
        {
            dbComp._sqlCommand.CommandText = "SELECT MIN(ID) FROM Event;";
            object result = dbComp._sqlCommand.ExecuteScalar();
            if (result.Equals(DBNull.Value))
            {
                firstID = 0;
                return;
            }
            firstID = (int)result;
            return;
        }

        private void GetLastID(out int lastID, DBManager dbComp)
        {
            dbComp._sqlCommand.CommandText = "SELECT MAX(ID) FROM Event;";
            object result = dbComp._sqlCommand.ExecuteScalar();
            if (result.Equals(DBNull.Value))
            {
                lastID = 0;
                return;
            }
            lastID = (int)result;
            return;
        }

        /// <summary>
        /// Deletes the oldest events so that the count plus messageToWrite does not exceed
        /// messageInBase. diff is the surplus: a count of 1000 with 5 to write and a limit of 1000
        /// gives 5 deletes. At most 1000 rows go per call, so a surplus of 1500 leaves 500 over.
        /// </summary>
        private void CheckDB(Int32 messageToWrite, Int32 messageInBase, DBManager dbComp)
        {
            Int32 count;
            CountEvents(out count, dbComp);
            Int32 diff = count + messageToWrite - messageInBase;
            if (diff <= 0) { return; }
            else
            {
                if (diff > 1000) { diff = 1000; }
                for (int i = 0; i < diff; i++)
                {
                    // Each run removes the single row with the lowest ID, one round trip per row.
                    dbComp._sqlCommand.CommandText = "DELETE FROM Event WHERE ID = (SELECT MIN(ID) FROM Event)";
                    dbComp._sqlCommand.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Runs the query text GetEvents built and maps rows by the same column positions as
        /// GetEventsByRange.
        /// </summary>
        private void GetEvents(string sqlText, out SEventInfo[] events, DBManager dbComp)
        {
            dbComp._sqlCommand.CommandText = sqlText;
            dbComp._sqlDataAdapter.SelectCommand = dbComp._sqlCommand;
            dbComp._sqlDataAdapter.Fill(dbComp._dataSet);
            events = new SEventInfo[dbComp._dataSet.Tables[0].Rows.Count];
            for (int i = 0; i < dbComp._dataSet.Tables[0].Rows.Count; i++)
            {
                SEventInfo info = new SEventInfo();

                info.EventId = (int)dbComp._dataSet.Tables[0].Rows[i].ItemArray[0];
                info.DateTime = (DateTime)dbComp._dataSet.Tables[0].Rows[i].ItemArray[1];
                info.Text = (string)dbComp._dataSet.Tables[0].Rows[i].ItemArray[2];
                info.ProjectName = dbComp._dataSet.Tables[0].Rows[i].ItemArray[3].ToString();
                info.AppName = (string)dbComp._dataSet.Tables[0].Rows[i].ItemArray[4];
                info.CompName = (string)dbComp._dataSet.Tables[0].Rows[i].ItemArray[5];
                info.CompStructUnitName = (string)dbComp._dataSet.Tables[0].Rows[i].ItemArray[6];
                info.Serious = (EventSerious)dbComp._dataSet.Tables[0].Rows[i].ItemArray[7];
                if (dbComp._dataSet.Tables[0].Rows[i].ItemArray[8].ToString() == string.Empty)
                {
                    info.SessionID = System.Guid.Empty;
                }
                else
                {
                    info.SessionID = (Guid)dbComp._dataSet.Tables[0].Rows[i].ItemArray[8];
                }
                events[i] = info;
            }
        }

        #endregion
    }
}
