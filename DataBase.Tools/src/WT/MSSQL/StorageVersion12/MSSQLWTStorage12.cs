/*
 * Stores and reads time-stamped tag values in a SQL Server database whose point and value tables
 * are split per calendar month, with each month registered in TableList by its first day. A caller
 * initializes the connection (and optionally the settings), registers a keeper with
 * RegisterDataKeeper, loads the stored tags with PrepareForInsertTags, and then inserts tags and
 * writes point batches. WritePoint creates month tables on demand, creates next month's tables
 * ahead on the first day of a month, and starts the scheduled cleanup. Reads find the month tables
 * that overlap the requested range in TableList, query each Point_ table, and add the per-type
 * value rows and the tag's current non-trend attributes to each point. Structure checks cover the
 * base tables, every registered month and a keeper with an empty Guid whose StorageVersion
 * property must equal KeeperVersion.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Utilities;
using DataBase.Tools.Exceptions;
using Ralvatix.TDS.Tools.Exceptions;
using System.Globalization;
using Ralvatix.DataBase;
using SortOrder = System.Data.SqlClient.SortOrder;

namespace DataBase.Tools.WT.MSSQL.StorageVersion12
{
    using DataBase.Tools.WT.Data;

    /// <summary>
    /// One class is both the data controller and its own version descriptor. The IWTStorageVersion
    /// members report KeeperVersion and build editors and settings controls, while GetStorage
    /// returns a new instance of this class that needs Initialize before any database call. Keeper
    /// id, tag cache, month table list and cleanup schedule live in the instance and are not shared
    /// between instances.
    /// </summary>
    public class MSSQLWTStorage12 : IWTStorage, IWTStorageVersion
    {
        #region Constructor

        /// <summary>
        /// Создание нового экземпляра.
        /// </summary>
        public MSSQLWTStorage12()
        {
            // -1 marks an unregistered keeper. CheckKeeperId throws while the value is still -1,
            // and RegisterDataKeeper replaces it with the database identity of the keeper.
            m_keeperID = -1;
            // Holds the first-of-month start dates read from TableList. It stays empty until
            // FillArhiveTableList runs from CreateArhiveTables or CheckTableStructure, so before
            // that CheckTables reports every month as missing.
            m_tablesName = new List<DateTime>();
            // -1 means no keeping depth was loaded. WritePoint recomputes m_keepingDepthDate only
            // when this is not -1; otherwise the cutoff stays at DateTime.MinValue and no point is
            // dropped for its age.
            m_keepingDepthValue = -1;
            // No month number equals -1, so the first write on the first day of any month passes
            // the check in WritePoint and creates the following month's tables.
            m_lastMonthNumber = -1;
            // Starts at 60 and is replaced only when LoadSettings finds a ConnectionTimeout option
            // that parses as an int. The value goes to the OpenConnection calls of this class,
            // except in ReadPointsAttribute, which passes 120.
            m_connectionTimeout = ConnectionTimeoutForWriteData;

            // The helper owns the connection string. Every query in this class goes through it,
            // except DeletePoint, which opens its own SqlConnection from the helper's string.
            m_dbHelper = new MsSqlDbHelper();
            _storageTool = new MSSQLWTStorageTools();
        }

        #endregion

        /// <summary>
        /// Converts DateTime values into SQL literal text for the queries built by string
        /// formatting in ReadPointsAttribute and DeletePoint.
        /// </summary>
        private MSSQLWTStorageTools _storageTool;

        #region IWTStorage Members

        /// <summary>
        /// Строка подключения к базе.
        /// </summary>
        public string ConnectionString
        {
            // Reads and writes the helper's connection string directly. IsDataBaseExist parses
            // this value to get the database name, so it must be set through Initialize or this
            // setter before CreateDB.
            get { return m_dbHelper.ConnectionString; }
            set { m_dbHelper.ConnectionString = value; }
        }

        /// <summary>
        /// Инициализирует контроллер.
        /// </summary>
        /// <param name="connectionString">Строка соединения с базой.</param>
        /// <param name="settings">Настройки контроллера.</param>
        public void Initialize(string connectionString, string settings)
        {
            // The connection string is applied before the settings are checked, so an empty
            // settings string throws only after the helper already holds the new connection.
            // LoadSettings ignores settings saved for another storage version.
            Initialize(connectionString);
            Constraints.CheckNotNullOrEmpty(settings, "settings");
            LoadSettings(settings);
        }

        /// <summary>
        /// Инициализирует контроллер.
        /// </summary>
        /// <param name="connectionString">Строка соединения с базой.</param>
        public void Initialize(string connectionString)
        {
            // Only hands the connection string to the helper. RegisterDataKeeper must follow
            // before tag or property writes, because those check m_keeperID.
            m_dbHelper.Initialize(connectionString);
        }

        /// <summary>
        /// Создает базу данных.
        /// </summary>
        public void CreateDB()
        {
            // IsDataBaseExist(true) issues CREATE DATABASE when the database is missing and
            // returns true on every path that does not throw. CreateTables therefore runs for a
            // newly created database and for an existing one alike.
            if (IsDataBaseExist(true))
            {
                CreateTables();
            }
        }

        /// <summary>
        /// Проверяет корректность структуры базы данных.
        /// </summary>
        /// <param name="canCreate">Флаг: true - база данных не корректна и ее можно создать заново.</param>
        /// <returns>Возвращает true, если структура базы данных корректна.</returns>
        public bool CheckDB(out bool canCreate)
        {
            // A missing database reports canCreate true, so the caller may offer to build the
            // storage from scratch.
            if (!IsDataBaseExist(false))
            {
                canCreate = true;
                return false;
            }
            bool isTableExist;
            // CheckTables returns false when any of the five base tables is missing, and sets
            // isTableExist when at least one of them exists.
            if (!CheckTables(out isTableExist))
            {
                // Creating is allowed only when none of the base tables exist. A partial set, for
                // example Keeper and Tag present but Attribute missing, gives canCreate false.
                canCreate = !isTableExist;
                return false;
            }
            // With all base tables present, the result depends on the month tables and the column
            // types, and canCreate stays false either way.
            canCreate = false;
            return CheckTableStructure();
        }

        /// <summary>
        /// Runs CheckStructure and turns any exception into a false result plus the exception
        /// message, which is also logged. A structure that simply does not match returns false with
        /// an empty message, so callers can tell a mismatch from an error.
        /// </summary>
        public bool CheckStructureWithErrorString(string connectionString, out string errorMessage)
        {
            try
            {
                bool rt = CheckStructure(connectionString);
                errorMessage = string.Empty;
                return rt;
            }
            catch (Exception exception)
            {
                DataBaseLog.Trace.TraceData(TraceEventType.Error, 0, new object[] { "CheckStructureWithErrorStringWT12", exception });
                errorMessage = exception.Message;
                return false;
            } 
        }

        /// <summary>
        /// Удаление архивов
        /// </summary>
        public void CleanDB()
        {
            // Runs the cleanup immediately when deletion is enabled in the settings, whatever
            // m_nextDateTimeStartCleanDB says. DeletePoint still moves the next scheduled start
            // forward after a successful run.
            if (m_isCanDelete)
            {
                DeletePoint();
            }
        }

        /// <summary>
        /// Регистрация хранителя в БД, если его там еще нет. Если хранитель уже зарегистрирован, то используется его идентификатор.
        /// </summary>
        /// <param name="keeperId">Идентификатор хранителя.</param>
        public void RegisterDataKeeper(Guid keeperId)
        {
            // GetKeeperId rejects Guid.Empty, so this method cannot register against the
            // empty-Guid keeper that CreateTables inserts to hold the storage version.
            object keeper = GetKeeperId(keeperId);
            if (m_dbHelper.CheckValueNull(keeper))
            {
                SqlParameterInfo[] prms = new [] { new SqlParameterInfo(KeeperNameParameterName, SqlDbType.UniqueIdentifier, keeperId) };
                // InsertKeeper ends with SELECT @@IDENTITY, so the scalar is the IDKeeper of the
                // row just inserted.
                keeper = m_dbHelper.ExecuteScalar(InsertKeeper, prms);
            }
            // Both branches leave the keeper id in an object, which Convert.ToInt32 turns into the
            // int used by later tag, property and cleanup calls.
            m_keeperID = Convert.ToInt32(keeper);
        }

        /// <summary>
        /// Получает идентификатор хранителя по уникальному идентификатору.
        /// </summary>
        /// <param name="keeperId">Уникальный идентификатор хранителя.</param>
        /// <returns>Внутренний идентификатор хранителя.</returns>
        public int GetKeeper(Guid keeperId)
        {
            // Unlike RegisterDataKeeper, this never inserts. An unknown Guid throws
            // NotFoundException, and m_keeperID is not changed.
            object keeper = GetKeeperId(keeperId);
            if (m_dbHelper.CheckValueNull(keeper))
            {
                throw new NotFoundException(string.Format("Keeper {0} not found", keeperId));
            }
            return Convert.ToInt32(keeper);
        }

        /// <summary>
        /// Получить список идентификаторов хранителей.
        /// </summary>
        /// <returns></returns>
        public IDictionary<Guid, int> GetKeeperList()
        {
            // Reads every keeper row, including the empty-Guid keeper that CreateTables adds.
            DataSet dataSet = m_dbHelper.FillDataSet(SelectKeepers);
            Dictionary<Guid, int> keepers = new Dictionary<Guid,int>();
            foreach (DataRow subDataRow in dataSet.Tables[0].Rows)
            {
                // Dictionary.Add throws on a repeated KeeperName, and the direct casts require
                // non-null Guid and int columns.
                keepers.Add( (Guid)subDataRow["KeeperName"], (int)subDataRow["IDKeeper"]);
            }
            return keepers;
        }

        /// <summary>
        /// Подготовка к записи в базу тегов.
        /// </summary>
        public void PrepareForInsertTags()
        {
            // Requires a positive keeper id. m_keeperID is -1 until RegisterDataKeeper runs, so
            // that call must come first.
            Constraints.CheckParamPositive(m_keeperID);
            //Получение тегов из базы
            IEnumerable<KeeperTag> keeperTags = GetKeeperTags(m_keeperID);
            //Заполнение словаря тегами и их атрибутами из базы
            m_keeperTags = new Dictionary<string, KeeperTag>();
            // The dictionary replaces any earlier cache. It reflects the database only as of this
            // call, because InsertTagWith does not add the tags it inserts.
            foreach (KeeperTag tag in keeperTags)
            {
                // Tags are keyed by Name alone, so two stored tags of this keeper with the same
                // name make Add throw.
                m_keeperTags.Add(tag.Name, tag);
            }
        }

        /// <summary>
        /// Сохранение тега и его атрибутов.
        /// </summary>
        /// <param name="savedTag">Тег для сохранения.</param>
        /// <returns>Возвращает true, если атрибут сохранен.</returns>
        public bool InsertTag(KeeperTag savedTag)
        {
            Constraints.CheckNotNull(savedTag, "savedTag");
            // m_keeperTags is null until PrepareForInsertTags runs, so that call is a precondition
            // here.
            Constraints.CheckNotNull(m_keeperTags, "m_keeperTags");
            CheckKeeperId();
            // Always reports true. Database errors from the inserts and updates propagate as
            // exceptions instead of producing a false result.
            InsertTagWith(m_keeperTags, savedTag);
            return true;
        }

		/// <summary>
		/// Runs a caller-supplied tag query whose first three columns must be the ID (int), Name
		/// and Code (non-null strings). It then loads each tag's attributes with one extra query
		/// per tag on the same connection. The mask, ID and name lookups all go through here.
		/// </summary>
		List<KeeperTag> GetTagsFromStorageOnQuery(string query, params SqlParameter[] parameters)
		{
            List<KeeperTag> tags = new List<KeeperTag>();
            using (SqlConnection sqlConnection = m_dbHelper.OpenConnection(m_connectionTimeout))
            {
                using (SqlCommand sqlCommand = new SqlCommand(query, sqlConnection))
                {
                    // These parameters belong only to the tag query. They are cleared afterwards
                    // because the attribute queries carry the tag ID in their text.
                    sqlCommand.Parameters.AddRange(parameters);
                    using (SqlDataReader sqlDataReader = sqlCommand.ExecuteReader())
                    {
                        if (sqlDataReader.HasRows)
                        {
                            while (sqlDataReader.Read())
                            {
                                KeeperTag tag = new KeeperTag();
                                tag.ID = sqlDataReader.GetInt32(0);
                                tag.Name = sqlDataReader.GetString(1);
                                tag.Code = sqlDataReader.GetString(2);
                                tags.Add(tag);
                            }
                        }
                        // The reader must be closed before the command is reused below. Without
                        // multiple active result sets, a connection can have only one open reader
                        // at a time.
                        sqlDataReader.Close();
                    }
                    sqlCommand.Parameters.Clear();

                    for (int i = 0; i < tags.Count; i++)
                    {
                        KeeperTag tag = tags[i];
                        // tag.ID is an int, so formatting it into the text adds only digits and an
                        // optional minus sign.
                        sqlCommand.CommandText = String.Format("SELECT IDAttribute, Name, Trend, Type FROM Attribute WHERE IDTag = {0}", tag.ID);
                        using (SqlDataReader sqlDataReader = sqlCommand.ExecuteReader())
                        {
                            if (sqlDataReader.HasRows)
                            {
                                while (sqlDataReader.Read())
                                {
                                    KeeperTagAttribute attribute = new KeeperTagAttribute();
                                    attribute.ID = sqlDataReader.GetInt32(0);
                                    attribute.Name = sqlDataReader.GetString(1);
                                    // Only an attribute named exactly "Item Value" (ordinal,
                                    // case-sensitive comparison) is marked as the value attribute.
                                    // ReadLastPoint picks the point value by the same name.
                                    if (attribute.Name == "Item Value")
                                    {
                                        attribute.IsValue = true;
                                    }
                                    attribute.IsTrend = sqlDataReader.GetBoolean(2);
                                    // Every attribute read back is flagged IsSave. Type is cast
                                    // from the stored int with no range check.
                                    attribute.IsSave = true;
                                    attribute.Type = (KeeperValueType)sqlDataReader.GetInt32(3);
                                    tag.AddAttribute(attribute);
                                }
                            }
                            sqlDataReader.Close();
                        }
                    }
                }
                sqlConnection.Close();
            }
			
			return tags;
		}		
		
        /// <summary>
        /// Получить тег, принадлежащей текущему хранителю.
        /// </summary>
        public IEnumerable<KeeperTag> GetTagsEnumerator()
        {
            // GetTags reads every row of Tag with no keeper filter, so tags of all keepers are
            // returned. FillTagAttribute then issues one attribute query per tag, so N tags cost
            // N+1 queries.
            var allTag = new List<KeeperTag>(this.GetTags());
            foreach (var t in allTag)
                FillTagAttribute(t);

            return allTag;
        }
        
        /// <summary>
        /// Получить тег, принадлежащей текущему хранителю.
        /// </summary>
        public IEnumerable<KeeperTag> GetTagsEnumerator(int keeperId)
        {
            // Because this is an iterator, the check and the queries run only when enumeration
            // starts, not when the method is called. A non-positive id throws from the first
            // MoveNext.
            Constraints.CheckParamPositive(keeperId);
            foreach (var t in GetKeeperTags(keeperId))
                 yield return t;
        }

		public List<KeeperTag> GetTagsOnMask (string mask)
		{
            // File-style wildcards become LIKE wildcards: "Pump*" gives "Pump%" and "T?1" gives
            // "T_1". A % or _ already in the mask passes through and also acts as a wildcard, and
            // a null mask throws from Replace.
            string queryMask = mask.Replace("*", "%").Replace("?", "_");
            string query = "SELECT IDTag, Name, Code FROM Tag WHERE Name like @Mask";
            // The mask is sent as a parameter, so the caller supplies only LIKE pattern
            // characters, not SQL text.
            var tags = GetTagsFromStorageOnQuery(query, new SqlParameter("@Mask", queryMask));

            return tags;
		
		}
		
		public KeeperTag GetTagOnId (int id)
        {
            // The int id adds only digits and a sign to the text, and the quoted literal is
            // converted to the IDTag column type by SQL Server. The first matching tag is
            // returned, or null when there is none.
            string query = "SELECT IDTag, Name, Code FROM Tag WHERE IDTag = '" + id.ToString() + "'";
            var tags = GetTagsFromStorageOnQuery(query);
            if (tags.Count > 0)
                return tags[0];
            return null;
        }

		public KeeperTag GetTagOnName (string tagName)
        {
            string query = "SELECT IDTag, Name, Code FROM Tag WHERE Name = @TagName";
            // A null name is sent as an empty string, so it matches only tags whose Name is empty.
            // null is returned when no tag matches.
            var tags = GetTagsFromStorageOnQuery(query, new SqlParameter("@TagName", (object)tagName ?? string.Empty));
            if (tags.Count > 0)
                return tags[0];
            return null;
        }
		
		/// <summary>
		/// Pages through all tags in IDTag order, for all keepers. index is the 1-based position of
		/// the first tag to return and size is the page length. Attributes are then loaded with one
		/// query per tag.
		/// </summary>
		public List<KeeperTag> GetFixedSizeListTagsFromIndex(int index, int size)
		{
			List<KeeperTag> tags = new List<KeeperTag>();
			using (SqlConnection sqlConnection = m_dbHelper.OpenConnection(m_connectionTimeout))
            {
                // SET ROWCOUNT @offset stops the assignment SELECT after index rows, leaving
                // @offset_idTag at the IDTag of row number index, and SET ROWCOUNT @size then
                // limits the page. With IDs 3,7,9,12,15, index 2 and size 2, the variable becomes
                // 7 and tags 7 and 9 are returned. Index 0 lifts the limit, so the variable ends
                // at the highest ID. Size 0 returns every tag from the offset on, and an empty
                // table leaves the variable NULL so nothing is returned. The final SET ROWCOUNT 0
                // clears the session limit.
                string commandText = "DECLARE @offset_idTag int " +
                                  "SET ROWCOUNT @offset " +
                                  "SELECT @offset_idTag = t.IDTag FROM tag t ORDER BY t.IDTag ASC " +
                                  "SET ROWCOUNT @size " +
                                  "SELECT IDTag, Name, Code FROM Tag WHERE IDTag >= @offset_idTag ORDER BY IDTag ASC " +
                                  "SET ROWCOUNT 0";
				
				using (SqlCommand sqlCommand = new SqlCommand(commandText, sqlConnection))
				{
				    sqlCommand.Parameters.Add(new SqlParameter("@offset", index));
                    sqlCommand.Parameters.Add(new SqlParameter("@size", size));
                    // A CommandTimeout of 0 lets the paging query run without a time limit.
                    sqlCommand.CommandTimeout = 0;
					using (SqlDataReader sqlDataReader = sqlCommand.ExecuteReader())
					{
					    if (sqlDataReader.HasRows)
					    {
					        while (sqlDataReader.Read())
					        {
					            KeeperTag tag = new KeeperTag();
					            tag.ID = sqlDataReader.GetInt32(0);
					            tag.Name = sqlDataReader.GetString(1);
					            tag.Code = sqlDataReader.GetString(2);
					            tags.Add(tag);
					        }
					    }
					}
					// The using block has already disposed the first reader, which frees the
					// connection for the per-tag attribute queries that reuse the same command.
					for (int i = 0; i < tags.Count; i++)
		            {
		                KeeperTag tag = tags[i];
		                sqlCommand.CommandText = String.Format("SELECT IDAttribute, Name, Trend, Type  FROM Attribute WHERE IDTag = {0}", tag.ID);
		                using (SqlDataReader sqlDataReader = sqlCommand.ExecuteReader())
		                {
		                    if (sqlDataReader.HasRows)
		                    {
		                        while (sqlDataReader.Read())
		                        {
		                            KeeperTagAttribute attribute = new KeeperTagAttribute();
		                            attribute.ID = sqlDataReader.GetInt32(0);
                                    attribute.Name = sqlDataReader.GetString(1);
                                    // Same "Item Value" rule as in GetTagsFromStorageOnQuery: only
                                    // that attribute is marked IsValue.
                                    if (attribute.Name == "Item Value")
                                    {
                                        attribute.IsValue = true;
                                    }
		                            attribute.IsTrend = sqlDataReader.GetBoolean(2);
		                            attribute.IsSave = true;
		                            attribute.Type = (KeeperValueType) sqlDataReader.GetInt32(3);
		                            tag.AddAttribute(attribute);
		                        }
		                    }
		                }
		            }
				}

            }
			return tags;
		}
		
		/// <summary>
		/// Counts every row of Tag regardless of keeper. COUNT(*) returns an int, so the direct
		/// cast holds, and a CommandTimeout of 0 removes the time limit.
		/// </summary>
		public int GetCountTagsInStorage()
		{
			using (SqlConnection sqlConnection = m_dbHelper.OpenConnection(m_connectionTimeout))
            {
				using (SqlCommand sqlCommand = new SqlCommand("SELECT COUNT(*) FROM Tag", sqlConnection))
				{
                    sqlCommand.CommandTimeout = 0;
				    int countTags = (int)sqlCommand.ExecuteScalar();
					return countTags;
				}
            }
		}

        /// <summary>
        /// Запись точек архивов
        /// </summary>
        /// <param name="points">Значения</param>
        /// <returns>Результат записи</returns>
        public WriteResult WritePoint(List<StorageSavedData> points)
        {
            // A null list throws. An empty list returns Done at once, without opening a connection
            // or running the month rollover and cleanup.
            Constraints.CheckNotNull(points, "points");
            List<StorageSavedData> errorData = new List<StorageSavedData>();
            if (points.Count == 0)
            {
                return WriteResult.Done;
            }
            // Collects the failure of each StorageSavedData separately, so one bad record does not
            // stop the rest of the batch.
            CompoundException exception = new CompoundException();
            try
            {
                // All records share one connection, but WritePoint(SqlConnection,
                // StorageSavedData) gives each record its own transaction, so a failure rolls back
                // only that record.
                using (SqlConnection sqlConnection = m_dbHelper.OpenConnection(m_connectionTimeout))
                {
                    foreach (StorageSavedData savedData in points)
                    {
                        try
                        {
                            WritePoint(sqlConnection, savedData);
                        }
                        catch (Exception e)
                        {
                            // The failing record goes into errorData. After the loop, the caller's
                            // list is replaced by these records, so exactly the failed ones can be
                            // submitted again.
                            exception.Add(e);
                            errorData.Add(savedData);
                        }
                    }
                }
                // Local time decides the month rollover here, while CreateTables and the
                // keeping-depth cutoff use UTC.
                DateTime nowTime = DateTime.Now;
                // On the first day of a month, next month's tables are created ahead, at most once
                // per month because of m_lastMonthNumber. Example: a write at 2024-05-01 10:00
                // asks for the month of 2024-06-01 10:00, whose tables start at 2024-06-01. If
                // creation fails, m_lastMonthNumber stays and the next write that day tries again.
                // With no write on day 1, the per-point path creates the month's tables on demand.
                if (nowTime.Day == 1)
                {
                    if (m_lastMonthNumber != nowTime.Month)
                    {
                        if (CreateArhiveTables(nowTime.AddMonths(1)))
                        {
                            if (m_keepingDepthValue != -1)
                            {
                                // The cutoff is the current UTC time minus m_keepingDepthValue
                                // days, and points stamped earlier are skipped when writing. It is
                                // refreshed only here, so until the first rollover it stays at
                                // DateTime.MinValue.
                                m_keepingDepthDate = DateTime.UtcNow.AddDays(-1 * m_keepingDepthValue);
                            }
                            m_lastMonthNumber = nowTime.Month;
                        }
                    }
                }

                // m_nextDateTimeStartCleanDB stays at DateTime.MinValue unless LoadSettings set
                // it, and DeletePoint advances it after a successful run. Cleanup therefore runs
                // once per configured period and is tried again on the next write after a failure.
                if (m_nextDateTimeStartCleanDB <= nowTime && m_isCanDelete)
                {
                    DeletePoint();
                }
            }
            catch (DBConnectionErrorException)
            {
                // Connection-level failures end the call with ConnectionError. On this path points
                // keeps all its original records, including any already committed before a
                // rollover or cleanup step threw.
                return WriteResult.ConnectionError;
            }
            catch (SqlException)
            {
                return WriteResult.ConnectionError;
            }

            // Clear and AddRange change the caller's list in place.
            points.Clear();
            points.AddRange(errorData);
            if (exception.Count != 0)
            {
                // Partial success still throws. The CompoundException holds one entry per failed
                // record, while the successful records stay committed.
                throw exception;
            }
            return WriteResult.Done;
        }

        /// <summary>
        /// Чтение значений точек.
        /// </summary>
        /// <param name="tagId">Идентификатор тега.</param>
        /// <param name="beginTime">Начальная временная метка.</param>
        /// <returns></returns>
        public IEnumerable<StorageSavedPoint> ReadPoints(int tagId, DateTime beginTime)
        {
            // This overload reads from beginTime to the end of the archive. Because it is an
            // iterator, its checks and queries run only on first enumeration.
            Constraints.CheckParamPositive(tagId);
            MSSQLWTStorageTools.CheckDateTimeValue(beginTime);
            List<DateTime> tables = new List<DateTime>();
            // A fresh local list is filled from TableList on every call, so reads see months added
            // by other instances, and m_tablesName is left alone. If the TableList query fails,
            // the list stays empty and no points are read.
            FillArhiveTableList(tables);
            // Keeps the month tables whose start is not before the month of beginTime, in
            // TableList's ascending order. With tables for January to March 2024 and beginTime
            // 2024-02-10, the February and March postfixes remain.
            List<string> postfix = GetTablePostfix(beginTime, tables);
            // A tag without trend attributes has no rows in the Point tables. Its answer is a
            // single point with ID 1 carrying the current non-trend attribute values, whatever the
            // time range.
            if (!IsTrendTag(tagId)) // проверка на тренд тег
            {
                StorageSavedPoint point = new StorageSavedPoint(1);
                point.Attributes.AddRange(GetNoTrendAttributes(tagId));
                yield return point;
            }
            else
            {
                // The tag's non-trend attributes are read once and attached to every returned
                // point.
                var noTrendAttr = GetNoTrendAttributes(tagId);
                List<StorageSavedAttribute> notTrendAttribuites = new List<StorageSavedAttribute>(noTrendAttr);
                foreach (string tablePostfix in postfix)
                {
                    // A count of Int32.MaxValue turns off GetPoints' early stop, and the false
                    // sort flag makes each table ascending, so points come out in time order
                    // across months.
                    foreach (StorageSavedPoint savedPoint in GetPoints(SelectPoints, tablePostfix, tagId, Int32.MaxValue, beginTime, MSSQLWTStorageTools.GetMinTime(), false, notTrendAttribuites))
                    {
                        // Adds the point's trend values from the four value tables of the same
                        // month.
                        ReadAttributes(savedPoint, tablePostfix);
                        yield return savedPoint;
                    }
                }
            }
        }

        /// <summary>
        /// Чтение значений точек.
        /// </summary>
        /// <param name="tagId">Идентификатор тега.</param>
        /// <param name="beginTime">Начальная временная метка.</param>
        /// <param name="endTime">Конечная временная метка.</param>
        /// <returns></returns>
        public IEnumerable<StorageSavedPoint> ReadPoints(int tagId, DateTime beginTime, DateTime endTime)
        {
            Constraints.CheckParamPositive(tagId);
            MSSQLWTStorageTools.CheckDateTimeValue(beginTime);
            MSSQLWTStorageTools.CheckDateTimeValue(endTime);
            List<DateTime> tables = new List<DateTime>();
            FillArhiveTableList(tables);
            // Month tables are chosen from the month of the earlier bound to the month of the
            // later bound, inclusive, whichever argument holds which.
            List<string> postfix = GetTablePostfix(beginTime, endTime, tables);
            if (!IsTrendTag(tagId)) // проверка на тренд тег
            {
                StorageSavedPoint point = new StorageSavedPoint(1);
                point.Attributes.AddRange(GetNoTrendAttributes(tagId));
                yield return point;
            }
            else
            {
                var noTrendAttr = GetNoTrendAttributes(tagId);
                List<StorageSavedAttribute> notTrendAttribuites = new List<StorageSavedAttribute>(noTrendAttr);
                foreach (string tablePostfix in postfix)
                {
                    // SelectPointsTo includes both time bounds.
                    foreach (StorageSavedPoint savedPoint in GetPoints(SelectPointsTo, tablePostfix, tagId, Int32.MaxValue, beginTime, endTime, false, notTrendAttribuites))
                    {
                        ReadAttributes(savedPoint, tablePostfix);
                        yield return savedPoint;
                    }
                }
            }
        }

        /// <summary>
        /// Чтение значений точек.
        /// </summary>
        /// <param name="tagId">Идентификатор тега.</param>
        /// <param name="beginTime">Начальная временная метка.</param>
        /// <param name="count">Количество точек.</param>
        /// <returns></returns>
        public IEnumerable<StorageSavedPoint> ReadPoints(int tagId, DateTime beginTime, int count)
        {
            Constraints.CheckParamPositive(tagId);
            MSSQLWTStorageTools.CheckDateTimeValue(beginTime);
            List<DateTime> tables = new List<DateTime>();
            FillArhiveTableList(tables);
            List<string> tablePostfix = GetTablePostfix(beginTime, tables);
            if (!IsTrendTag(tagId)) // проверка на тренд тег
            {
                StorageSavedPoint point = new StorageSavedPoint(1);
                point.Attributes.AddRange(GetNoTrendAttributes(tagId));
                yield return point;
            }
            else
            {
                // pointCount tracks how many points were already yielded, so each table is asked
                // only for the remainder.
                int pointCount = 0;
                var noTrendAttr = GetNoTrendAttributes(tagId);
                List<StorageSavedAttribute> notTrendAttribuites = new List<StorageSavedAttribute>(noTrendAttr);
                // Stops once the requested count is reached. Example: with count 10 and 6 points
                // from the February table, March is queried with TOP 4. With count 0 the loop
                // never runs.
                for (int i = 0; i < tablePostfix.Count && pointCount != count; i++)
                {
                    string postfix = tablePostfix[i];
                    // count - pointCount replaces @Count in SelectCountPoints, becoming the TOP
                    // value.
                    foreach (StorageSavedPoint savedPoint in GetPoints(SelectCountPoints, postfix, tagId, (count - pointCount), beginTime, MSSQLWTStorageTools.GetMinTime(), false, notTrendAttribuites))
                    {
                        pointCount++;
                        ReadAttributes(savedPoint, postfix);
                        yield return savedPoint;
                    }
                }
            }
        }

        /// <summary>
        /// Чтение значений точек.
        /// </summary>
        /// <param name="tagId">Идентификатор тега.</param>
        /// <param name="beginTime">Начальная временная метка.</param>
        /// <param name="endTime">Конечная временная метка.</param>
        /// <param name="count">Количество точек.</param>
        /// <returns></returns>
        public IEnumerable<StorageSavedPoint> ReadPoints(int tagId, DateTime beginTime, DateTime endTime, int count)
        {
            Constraints.CheckParamPositive(tagId);
            MSSQLWTStorageTools.CheckDateTimeValue(beginTime);
            MSSQLWTStorageTools.CheckDateTimeValue(endTime);
            // isPreorder controls the direction of the table walk and isFormat the SQL sort
            // direction. Both flip when the range is given backwards.
            bool isPreorder = true;
            bool isFormat = false;
            // A range given from later to earlier is swapped into ascending bounds and read newest
            // first: tables from last to first, each sorted descending. Example: begin 2024-03-20
            // and end 2024-03-01 read 03-01 to 03-20 and return the latest points first.
            if (beginTime > endTime)
            {
                DateTime temp = endTime;
                endTime = beginTime;
                beginTime = temp;
                isPreorder = false;
                isFormat = true;
            }
            // DateTime.MaxValue as the end bound is moved back one millisecond before it is used.
            if (endTime.Equals(DateTime.MaxValue))
            {
                endTime = endTime.AddMilliseconds(-1);
            }
            List<DateTime> tables = new List<DateTime>();
            FillArhiveTableList(tables);
            List<string> tablePostfix = GetTablePostfix(beginTime, endTime, tables);
            
            if (!IsTrendTag(tagId)) // проверка на тренд тег
            {
                StorageSavedPoint point = new StorageSavedPoint(1);
                point.Attributes.AddRange(GetNoTrendAttributes(tagId));
                yield return point;
            }
            else
            {
                int pointCount = 0;
                var noTrendAttr = GetNoTrendAttributes(tagId);
                List<StorageSavedAttribute> notTrendAttribuites = new List<StorageSavedAttribute>(noTrendAttr);
                for (int i = 0; i < tablePostfix.Count; i++)
                {
                    // Maps i to a table index, reversing the ascending postfix list when the range
                    // was given backwards.
                    int numTable = isPreorder ? i : (tablePostfix.Count - 1) - i;
                    // The remaining count shrinks with each yielded point, so the total never
                    // exceeds count.
                    foreach (StorageSavedPoint savedPoint in GetPoints(SelectCountPointsTo, tablePostfix[numTable], tagId, (count - pointCount), beginTime, endTime, isFormat, notTrendAttribuites))
                    {
                        pointCount++;
                        ReadAttributes(savedPoint, tablePostfix[numTable]);
                        yield return savedPoint;
                    }
                    // Checked after each table, so no further month is queried once count is met.
                    if (pointCount == count)
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Чтение значений точек.
        /// </summary>
        /// <param name="tagId">Идентификатор тега.</param>
        /// <param name="beginTime">Начальная временная метка.</param>
        /// <param name="endTime">Конечная временная метка.</param>
        /// <param name="count">Количество точек.</param>
        /// <param name="order">Порядок сортировки по времени.</param>
        /// <returns></returns>
        public IEnumerable<StorageSavedPoint> ReadPoints(int tagId, DateTime beginTime, DateTime endTime, int count, SortOrder order)
        {
            Constraints.CheckParamPositive(tagId);
            MSSQLWTStorageTools.CheckDateTimeValue(beginTime);
            MSSQLWTStorageTools.CheckDateTimeValue(endTime);
            List<DateTime> tables = new List<DateTime>();
            FillArhiveTableList(tables);
            List<string> tablePostfix = GetTablePostfix(beginTime, endTime, tables);
            if (!IsTrendTag(tagId)) // проверка на тренд тег
            {
                StorageSavedPoint point = new StorageSavedPoint(1);
                point.Attributes.AddRange(GetNoTrendAttributes(tagId));
                yield return point;
            }
            else
            {
                int pointCount = 0;
                int start;
                int endPoint; 
                int step;
                bool isFormat;
                // Descending order walks the month tables from newest to oldest and sorts each one
                // descending. Unlike the previous overload, beginTime and endTime are not swapped
                // here, so they must already be in ascending order for the range condition to
                // match rows.
                if (order == SortOrder.Descending)
                {
                    start = tablePostfix.Count - 1;
                    endPoint = -1;
                    step = -1;
                    isFormat = true;
                }
                else
                {
                    start = 0;
                    endPoint = tablePostfix.Count;
                    step = 1;
                    isFormat = false;
                }
                var noTrendAttr = GetNoTrendAttributes(tagId);
                List<StorageSavedAttribute> notTrendAttribuites = new List<StorageSavedAttribute>(noTrendAttr);
                // i moves from start toward endPoint by step and covers every table once in the
                // chosen direction. An empty table list ends at once, because start equals
                // endPoint (0 and 0, or -1 and -1).
                for (int i = start; i != endPoint; i += step)
                {
                    foreach (StorageSavedPoint savedPoint in GetPoints(SelectCountPointsTo, tablePostfix[i], tagId, (count - pointCount), beginTime, endTime, isFormat, notTrendAttribuites))
                    {
                        pointCount++;
                        ReadAttributes(savedPoint, tablePostfix[i]);
                        yield return savedPoint;
                    }
                    if (pointCount == count)
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Reuses the caller's command and clears its parameters first, because ReadPointsAttribute
        /// sends several different statements through one command.
        /// </summary>
        private bool IsTrendTag(int tagID, SqlCommand sqlCommand)
        {
            sqlCommand.CommandText = SelectTrendAttributeCount;
            sqlCommand.Parameters.Clear();
            sqlCommand.Parameters.Add(new SqlParameter(IdTagParameterName, tagID));
            return Convert.ToInt32(sqlCommand.ExecuteScalar()) > 0;
        }

        /// <summary>
        /// Connection-bound version of the non-trend read, used by ReadPointsAttribute. It creates
        /// its own command on the caller's connection, and rows with a null Value are dropped.
        /// </summary>
        private List<StorageSavedAttribute> GetNoTrendAttributes(int tagID, SqlConnection sqlConnection)
        {
            List<StorageSavedAttribute> result = new List<StorageSavedAttribute>();
            // tagID is an int formatted straight into the text, and Trend = 0 keeps only non-trend
            // attributes.
            using (SqlCommand sqlCommand = new SqlCommand(String.Format("SELECT IDAttribute, Value, Type, Timestamp, TimestampWT, Quality FROM Attribute WHERE IDTag = {0} AND Trend = 0", tagID), sqlConnection))
            {
                using (SqlDataReader sqlDataReader = sqlCommand.ExecuteReader())
                {
                    while (sqlDataReader.Read())
                    {
                        object data = sqlDataReader.GetValue(1);
                        if (!m_dbHelper.CheckValueNull(data))
                        {
                            StorageSavedAttribute nonTrendAttribute;
                            KeeperValueType type = (KeeperValueType)sqlDataReader.GetInt32(2);
                            DateTime dateResult;
                            // DateTime-type values are stored as text. They become a DateTime only
                            // when they match "yyyyMMdd HH:mm:ss.fff" under the invariant culture,
                            // for example "20240315 08:30:00.250"; text in any other form stays
                            // the raw object.
                            if (type == KeeperValueType.DateTime &&
                                DateTime.TryParseExact(data.ToString(), "yyyyMMdd HH:mm:ss.fff", CultureInfo.InvariantCulture, DateTimeStyles.None, out dateResult))
                            {
                                nonTrendAttribute = new StorageSavedAttribute(sqlDataReader.GetInt32(0), dateResult);
                            }
                            else
                            {
                                nonTrendAttribute = new StorageSavedAttribute(sqlDataReader.GetInt32(0), data);
                            }
                            nonTrendAttribute.Type = type;
                            nonTrendAttribute.Trend = false;
                            nonTrendAttribute.Timestamp = sqlDataReader.GetDateTime(3);
                            nonTrendAttribute.TimestampWT = sqlDataReader.GetDateTime(4);
                            nonTrendAttribute.Quality = Convert.ToDouble(sqlDataReader.GetValue(5));
                            result.Add(nonTrendAttribute);
                        }
                    }

                }
            }
            return result;
        }

        /// <summary>
        /// Looks for one attribute's value for a point across the four type tables, in type index
        /// order 0 to 3. Only the first row whose IDAttribute equals attrID is added, and the
        /// return ends the search, so later tables are not queried.
        /// </summary>
        private void ReadAttributes(StorageSavedPoint point, SqlCommand sqlCommand, string tablePostfix, int attrID)
        {
            for (int i = 0; i < 4; i++)
            {
                // The table name and point ID are written into the text because a table name
                // cannot be an SQL parameter; point.ID is numeric.
                sqlCommand.CommandText = String.Format("SELECT IDAttribute , Value, EditedValue FROM {0}_{1} WHERE IDPoint = {2}", WTStorageTools.GetValueTableName(KeeperVersion, (KeeperValueType)i),
                                                    tablePostfix, point.ID);
                using (SqlDataReader sqlDataReader = sqlCommand.ExecuteReader())
                {
                    if (sqlDataReader.HasRows)
                    {
                        while (sqlDataReader.Read())
                        {
                            int attributeId = sqlDataReader.GetInt32(0);
                            if (attributeId.Equals(attrID))
                            {
                                StorageSavedAttribute attribute = new StorageSavedAttribute(attributeId, sqlDataReader.GetValue(1), sqlDataReader.GetValue(2));
                                attribute.Trend = true;
                                attribute.Type = (KeeperValueType) i;
                                point.Attributes.Add(attribute);
                                // Closed before returning, so the shared command and connection
                                // are free for the caller's next statement.
                                sqlDataReader.Close();
                                return;
                            }
                        }
                    }
                    sqlDataReader.Close();
                }
            }
        }

        /// <summary>
        /// Reads the points of a trend tag in a range together with one chosen attribute, over a
        /// single connection. The connection stays open for the whole enumeration and is released
        /// when enumeration ends or the enumerator is disposed. Here captureBorder switches the
        /// time bounds between inclusive and exclusive.
        /// </summary>
        public IEnumerable<StorageSavedPoint> ReadPointsAttribute(int tagId, int attrID, DateTime beginTime,
                                                         DateTime endTime, int count, SortOrder oldOrder, bool captureBorder)
        {
            Constraints.CheckParamPositive(tagId);
            
            bool isPreorder = true;
            string order = "ASC";
            // A backwards range is swapped and then read newest first, with the tables walked from
            // last to first and ORDER BY Timestamp DESC.
            if (beginTime > endTime)
            {
                DateTime temp = endTime;
                endTime = beginTime;
                beginTime = temp;
                isPreorder = false;
                order = "DESC";
            }
            if (endTime.Equals(DateTime.MaxValue))
            {
                endTime = endTime.AddMilliseconds(-1);
            }

            List<DateTime> tables = new List<DateTime>();
            FillArhiveTableList(tables);
            List<string> tablePostfix = GetTablePostfix(beginTime, endTime, tables);
            // 120 is passed for both the connection and the command, instead of
            // m_connectionTimeout.
            using (SqlConnection sqlConnection = m_dbHelper.OpenConnection(120))
            {
                using (SqlCommand sqlCommand = m_dbHelper.CreateCommand(sqlConnection, 120))
                {
                    // A non-trend tag produces one point with ID 1 holding the current non-trend
                    // values, as in the ReadPoints overloads.
                    if (!IsTrendTag(tagId, sqlCommand)) // проверка на тренд тег
                    {
                        StorageSavedPoint noTrendPoint = new StorageSavedPoint(1);
                        noTrendPoint.Attributes.AddRange(GetNoTrendAttributes(tagId, sqlConnection));
                        yield return noTrendPoint;
                    }
                    else
                    {
                        int pointsCount = 0;
                        // Read once on the shared connection and attached to every point.
                        List<StorageSavedAttribute> notTrendAttribuites = GetNoTrendAttributes(tagId, sqlConnection);
                        for (int i = 0; i < tablePostfix.Count; i++)
                        {
                            // Checked before each table, so no further month is queried once count
                            // points have been read. A count of 0 returns nothing, and a negative
                            // count never matches, so every point in the range is read.
                            if (pointsCount == count)
                            {
                                break;
                            }
                            int numTable;
                            if (isPreorder)
                            {
                                numTable = i;
                            }
                            else
                            {
                                numTable = (tablePostfix.Count - 1) - i;
                            }
                            // With captureBorder both bounds are inclusive; otherwise points
                            // exactly at beginTime or endTime are left out.
                            // ConvertDateTimeToString turns the dates into SQL literals, and the
                            // sort keyword is added as text.
                            if (captureBorder)
                            {
                                sqlCommand.CommandText = String.Format("SELECT IDPoint,Quality,Timestamp,TimestampWT From Point_{0} WHERE IDTag = {1} AND ({2} <= Timestamp AND Timestamp <= {3}) ORDER BY Timestamp {4}", 
                                                            tablePostfix[numTable], tagId, _storageTool.ConvertDateTimeToString(beginTime), _storageTool.ConvertDateTimeToString(endTime), order);
                            }
                            else
                            {
                                sqlCommand.CommandText = String.Format("SELECT IDPoint,Quality,Timestamp,TimestampWT From Point_{0} WHERE IDTag = {1} AND ({2} < Timestamp AND Timestamp < {3}) ORDER BY Timestamp {4}", 
                                                            tablePostfix[numTable], tagId, _storageTool.ConvertDateTimeToString(beginTime), _storageTool.ConvertDateTimeToString(endTime), order);
                            }
                            // The table's points are collected first and the reader is closed, so
                            // ReadAttributes can then reuse the same command for each point.
                            List<StorageSavedPoint> points = new List<StorageSavedPoint>();
                            using (SqlDataReader sqlDataReader = sqlCommand.ExecuteReader())
                            {
                                while (sqlDataReader.Read())
                                {
                                    pointsCount++;
                                    StorageSavedPoint savedPoint = new StorageSavedPoint(sqlDataReader.GetInt64(0));
                                    savedPoint.TagID = tagId;
                                    savedPoint.Quality = Convert.ToDouble(sqlDataReader.GetValue(1));
                                    savedPoint.TimeStamp = sqlDataReader.GetDateTime(2);
                                    savedPoint.TimeStampWT = sqlDataReader.GetDateTime(3);
                                    savedPoint.Attributes.AddRange(notTrendAttribuites);
                                    points.Add(savedPoint);
                                    // Stops reading in the middle of a table once the total
                                    // reaches count, so the last table can return fewer rows than
                                    // it holds.
                                    if (pointsCount == count)
                                    {
                                        break;
                                    }
                                }
                            }

                            for (int j = 0; j < points.Count; j++)
                            {
                                // Each point gets the chosen attribute's value from whichever type
                                // table holds it. A point without that attribute is still yielded,
                                // just without it.
                                ReadAttributes(points[j], sqlCommand, tablePostfix[numTable], attrID);
                                yield return points[j];
                            }
                        }
                    }
                }
                sqlConnection.Close();
            }
        }

        /// <summary>
        /// Чтение значений точек.
        /// </summary>
        /// <param name="tagId">Идентификатор тега.</param>
        /// <param name="beginTime">Начальная временная метка.</param>
        /// <param name="endTime">Конечная временная метка.</param>
        /// <param name="count">Количество точек.</param>
        /// <param name="order">Порядок сортировки по времени.</param>
        /// <param name="captureBorder">захват крайних точек</param>
        /// <returns></returns>
        public IEnumerable<StorageSavedPoint> ReadPoints(int tagId, DateTime beginTime,
                                                         DateTime endTime, int count, SortOrder order, bool captureBorder)
        {
            // Range read that can add the nearest point outside each bound. Points come from
            // SelectIdPoints and are rebuilt one by one through ReadPoint, so each point costs its
            // own point-row and value-table queries.
            Constraints.CheckParamPositive(tagId);
            MSSQLWTStorageTools.CheckDateTimeValue(beginTime);
            MSSQLWTStorageTools.CheckDateTimeValue(endTime);
            
            List<DateTime> tables = new List<DateTime>();
            FillArhiveTableList(tables);
            List<string> tablePostfix = GetTablePostfix(beginTime, endTime, tables);
            
            if (!IsTrendTag(tagId)) // проверка на тренд тег
            {
                StorageSavedPoint point = new StorageSavedPoint(1);
                point.Attributes.AddRange(GetNoTrendAttributes(tagId));
                yield return point;
            }
            else
            {
                int pointCount = 0;
                int start;
                int endPoint; 
                int step;
                string sortOrder;
                if (order == SortOrder.Descending)
                {
                    start = tablePostfix.Count - 1;
                    endPoint = -1;
                    step = -1;
                    sortOrder = "DESC";
                }
                else
                {
                    start = 0;
                    endPoint = tablePostfix.Count;
                    step = 1;
                    sortOrder = "ASC";
                }
                var noTrendAttr = GetNoTrendAttributes(tagId);
                List<StorageSavedAttribute> notTrendAttribuites = new List<StorageSavedAttribute>(noTrendAttr);
                // The leading border point, the latest point strictly before the earlier bound, is
                // searched first and yielded ahead of the range points in either sort order. It
                // counts toward count.
                if (captureBorder)
                {
                    // minTime is the earlier of the two bounds, so a backwards range still looks
                    // for the point before its start.
                    DateTime minTime = (beginTime <= endTime) ? beginTime : endTime;
                    // Lists the month tables that start at or before the month of minTime, in
                    // ascending order. The loop walks them from the newest back, so the border
                    // point is found in an earlier month when the current one has none.
                    var tablePostfixMin = GetTableMinPostfix(minTime, tables);
                    // pointCount != count also skips the border search when count is 0.
                    for(int i = tablePostfixMin.Count -1 ; i >= 0 && pointCount != count; i--)
                    {
                        // GetMaxPoint selects Timestamp < minTime, while the range query includes
                        // minTime itself, so the border point never repeats a range point.
                        StorageSavedPoint savedPoint = GetMaxPoint(tagId, minTime, tablePostfixMin[i], notTrendAttribuites);
                        if (savedPoint != null)
                        {
                            yield return savedPoint;
                            pointCount++;
                            // Only one leading border point is returned.
                            break;
                        }
                    }
                }
                for (int i = start; i != endPoint; i += step)
                {
                    string tabPostfix = tablePostfix[i];
                    // The remaining count becomes the TOP value for this table's query.
                    foreach (StorageSavedPoint savedPoint in GetPoints(tagId, beginTime, endTime, (count - pointCount), sortOrder, tabPostfix, notTrendAttribuites))
                    {
                        // ReadPoint returns null when it finds no row for the ID. Such entries are
                        // skipped and do not count.
                        if (savedPoint == null)
                        {
                            continue;
                        }
                        pointCount++;
                        yield return savedPoint;
                        // Stops inside the table once count is met, and the outer check then ends
                        // the table loop.
                        if (pointCount == count)
                        {
                            break;
                        }
                    }
                    if (pointCount == count)
                    {
                        break;
                    }
                }
                // The trailing border point is added only while count is not yet reached. It is
                // yielded last and does not increase pointCount.
                if (captureBorder && pointCount < count)
                {
                    // maxTime is the later bound. The search starts in its month and moves forward
                    // through later tables.
                    DateTime maxTime = (beginTime <= endTime) ? endTime : beginTime;
                    // GetTablePostfix keeps the tables from the month of maxTime onward in
                    // ascending order, so the earliest candidate month is tried first.
                    var tablePostfixMax = GetTablePostfix(maxTime, tables);
                    for(int i = 0 ; i < tablePostfixMax.Count && pointCount != count; i++)
                    {
                        // GetMinPoint uses Timestamp > maxTime, so the trailing point lies
                        // strictly after the range.
                        StorageSavedPoint savedPoint = GetMinPoint(tagId, maxTime, tablePostfixMax[i], notTrendAttribuites);
                        if (savedPoint != null)
                        {
                            yield return savedPoint;
                            // Setting i to the list length ends the loop after the first point
                            // found.
                            i = tablePostfixMax.Count;
                        }
                    }
                    
                }
             }
        }

        /// <summary>
        /// Builds a synthetic point with ID 1 from the current values stored in the Attribute table
        /// rather than from the Point tables, so it works for trend and non-trend tags alike.
        /// </summary>
        public StorageSavedPoint ReadLastPoint(int tagId)
        {
            Constraints.CheckParamPositive(tagId);
            // Получить все атрибуты тега.
            StorageSavedPoint result = new StorageSavedPoint(1);
            result.TagID = tagId;
            // GetAttributes returns only attributes whose stored Value is not null.
            result.Attributes.AddRange(GetAttributes(tagId));
            foreach(StorageSavedAttribute attributes in result.Attributes)
            {
                // The attribute named "Item Value" supplies the point's Value and Type. Without
                // such an attribute both keep their defaults.
                if (attributes.Name == "Item Value")
                {
                    result.Value = attributes.Value;
                    result.Type = attributes.Type;
                }
                // Takes Timestamp and TimestampWT from the attribute with the latest TimestampWT.
                // An attribute wins only when its TimestampWT is strictly greater than the point's
                // current one, so on a tie the attribute earlier in the list is kept.
                if (attributes.TimestampWT > result.TimeStampWT)
                {
                    result.TimeStamp = attributes.Timestamp;
                    result.TimeStampWT = attributes.TimestampWT;
                }
            }
            if (result.Attributes.Count > 0)
            {
                // Quality comes from the first attribute in the returned order, not from the
                // newest one. With no attributes it keeps its default.
                result.Quality = result.Attributes[0].Quality;
            }
            return result;
        }

        /// <summary>
        /// Lazy: each id is read only when enumeration reaches it, one ReadLastPoint per id, and
        /// the null check itself runs on first enumeration.
        /// </summary>
        public IEnumerable<StorageSavedPoint> ReadLastPoint(ICollection<int> tagIds)
        {
            Constraints.CheckNotNull(tagIds, "tagIds");
            foreach (int tagId in tagIds)
            {
                yield return ReadLastPoint(tagId);
            }
        }

        /// <summary>
        /// Перезаписать отдельную точку.
        /// </summary>
        /// <param name="point">Точка для перезаписи.</param>
        /// <returns>Возвращает true, если запись выполнена успешно.</returns>
        public bool ModifyPoint(StorageSavedPoint point)
        {
            // Wraps the point in a one-element array. A null point is skipped by ModifyPoints, and
            // the result is still true.
            return ModifyPoints(new StorageSavedPoint[]{point});
        }

        /// <summary>
        /// Перезаписать отдельные точки.
        /// </summary>
        /// <param name="points">Точки для перезаписи.</param>
        /// <returns>Возвращает true, если записи выполнены успешно.</returns>
        public bool ModifyPoints(ICollection<StorageSavedPoint> points)
        {
            // An empty collection returns true without touching the database.
            Constraints.CheckNotNull(points, "points");
            if (points.Count == 0)
            {
                return true;
            }
            foreach (StorageSavedPoint point in points)
            {
                // Null entries are skipped silently.
                if (point == null)
                {
                    continue;
                }

                // Перезаписать трендовые атрибуты, если таковые есть (обновить только EditedValue).
                if (point.IsTrend)
                {
                    // A trend point has its Quality rewritten in the Point table of the month of
                    // point.TimeStamp, so the timestamp must still be the stored one for the row
                    // to be found.
                    UpdatePoint(point);
                }
                // Runs for every point. Trend attributes update EditedValue in the monthly value
                // tables, and non-trend ones overwrite their current row in Attribute.
                UpdateAttributes(point);
            }

            // Returns true whenever no exception is thrown. An update that matches no row still
            // counts as success.
            return true;
        }

        #endregion

        #region IStorageVersion Members

        /// <summary>
        /// Upserts each option for the registered keeper. A COUNT decides between insert and
        /// update, one round of queries per key, with no transaction around them.
        /// </summary>
        public void WriteKeeperProperties(IDictionary<string, string> options)
        {
            CheckKeeperId();
            Constraints.CheckNotNull(options, "options");
            //проверка наличия значений параметров в базе, запись новых, изменение измененных
            SqlParameterInfo[] prms;
            int countParams;
            foreach (string nameParams in options.Keys)
            {
                prms = new[]
                   {
                       new SqlParameterInfo(IdKeeperParameterName, SqlDbType.Int, m_keeperID),
                       new SqlParameterInfo(PropertieNameParameterName, SqlDbType.NVarChar, nameParams),
                       new SqlParameterInfo(PropertieValueParameterName, SqlDbType.NVarChar, options[nameParams])
                   };
                object count = m_dbHelper.ExecuteScalar(SelectCountKeepersProperties, prms);
                // -1 is used when the count comes back null. Only an exact 0 leads to an insert;
                // anything else leads to an update.
                countParams = -1;
                if (!m_dbHelper.CheckValueNull(count))
                {
                    countParams = Convert.ToInt32(count);
                }
                // The same three parameters serve both statements, and the UPDATE matches on
                // keeper id and property name.
                m_dbHelper.ExecuteNonQuery((countParams == 0) ? InsertIntoKeepersProperties : UpdateKeepersProperties, prms); 
            }
        }

        public IDictionary<string, string> ReadKeeperProperties(ICollection<string> propertiesName)
        {
            CheckKeeperId();
            // Reads the properties of the keeper registered on this instance, and throws if none
            // was registered.
            return ReadKeeperProperties(m_keeperID, propertiesName);
        }

        /// <summary>
        /// Returns only the requested names. Every requested name must be present; otherwise
        /// NotFoundException reports the first missing one after the whole table has been scanned.
        /// </summary>
        public IDictionary<string, string> ReadKeeperProperties(int keeperId, ICollection<string> propertiesName)
        {
            Constraints.CheckParamPositive(keeperId);
            Constraints.CheckNotNull(propertiesName, "propertiesName");

            Dictionary<string, string> propertiesKeeper = new Dictionary<string, string>();
            List<string> properties = new List<string>();
            // A copy is taken so matched names can be removed without changing the caller's
            // collection. Whatever remains after the scan is the set of missing names.
            properties.AddRange(propertiesName);
            SqlParameterInfo[] prms = new[]
                       {
                           new SqlParameterInfo(IdKeeperParameterName, SqlDbType.Int, keeperId)
                       };
            // The using block disposes the DataSet once the rows have been copied out.
            using (DataSet dataSey = m_dbHelper.FillDataSet(SelectKeepersPropertiesWhere, prms))
            {
                DataRowCollection keepersProperties = dataSey.Tables[0].Rows;
                for (int i = 0; i < keepersProperties.Count; i++)
                {
                    string namePropertie = keepersProperties[i]["PropertieName"].ToString();
                    // Rows whose name was not requested are ignored. Example: requested {"A","B"}
                    // with A and C stored gives A added, C ignored, and B left over and reported
                    // missing.
                    if (properties.Contains(namePropertie))
                    {
                        propertiesKeeper.Add(namePropertie, keepersProperties[i]["PropertieValue"].ToString());
                        // List.Remove drops one occurrence, so a name listed twice in
                        // propertiesName still counts as missing after its row has matched.
                        properties.Remove(namePropertie);
                    }
                }

                if (properties.Count > 0)
                {
                    throw new NotFoundException(string.Format("Parameter {0} not found", properties[0]));
                }
            }

            return propertiesKeeper;
        }

        #endregion

        #region IWTStorageVersion Members

        /// <summary>
        /// Строковое представление версии хранилища.
        /// </summary>
        public string StorageNumber
        {
            // Returns KeeperVersion, the same value CreateTables stores under StorageVersion when
            // it builds a database.
            get { return KeeperVersion; }
        }

        /// <summary>
        /// Строковое представление названия версии хранилища.
        /// </summary>
        public string StorageVersionName
        {
            get { return Strings.StorageVersion12; }
        }

        /// <summary>
        /// Поддерживает ли обработчик версии хранилища редактирование выбранного хранилища в специальном окне.
        /// </summary>
        public bool SupportStorageEditor
        {
            get { return true; }
        }

        /// <summary>
        /// Поддерживает ли обработчик версии хранилища окно подключения к хранилищу.
        /// </summary>
        public bool SupportSqlConnector
        {
            get { return true; }
        }

        /// <summary>
        /// Re-initializes this instance's helper with the given connection string before checking,
        /// so later calls on the instance also use that database.
        /// </summary>
        public bool CheckStructure(string connectionString)
        {
            m_dbHelper.Initialize(connectionString);
            bool canCreate;
            if (!CheckDB(out canCreate))
            {
                return false;
            }
            
            // The keeper with the empty Guid is the one CreateTables inserts to hold the
            // StorageVersion property. It is looked up directly here because GetKeeperId rejects
            // Guid.Empty.
            SqlParameterInfo[] prms = new[] { new SqlParameterInfo(KeeperNameParameterName, SqlDbType.UniqueIdentifier, Guid.Empty) };
            object keeperId = m_dbHelper.ExecuteScalar(SelectKeeper, prms);
            if(m_dbHelper.CheckValueNull(keeperId))
            {
                return false;
            }

            prms = new[]
                              {
                                  new SqlParameterInfo(IdKeeperParameterName, SqlDbType.Int, Convert.ToInt32(keeperId)),
                                  new SqlParameterInfo(PropertieNameParameterName, SqlDbType.NVarChar, "StorageVersion")
                              };
            object storageVersion = m_dbHelper.ExecuteScalar(SelectPropertieValue, prms);
            if (m_dbHelper.CheckValueNull(storageVersion))
            {
                return false;
            }
            
            // The version text must match KeeperVersion exactly (ordinal, case-sensitive).
            return storageVersion.ToString().Equals(KeeperVersion);
        }

        /// <summary>
        /// Same checks as CheckStructure, but each failed step throws ApplicationException with the
        /// same message instead of returning false. Exceptions from the database calls themselves
        /// propagate unchanged.
        /// </summary>
        public void CheckSimpleStructure(string connectionString)
        {
            m_dbHelper.Initialize(connectionString);
            bool canCreate;
            if (!CheckDB(out canCreate))
            {
                throw new ApplicationException(Strings.NotEqualsWT1_2);
            }

            SqlParameterInfo[] prms = new[] { new SqlParameterInfo(KeeperNameParameterName, SqlDbType.UniqueIdentifier, Guid.Empty) };
            object keeperId = m_dbHelper.ExecuteScalar(SelectKeeper, prms);
            if (m_dbHelper.CheckValueNull(keeperId))
            {
                throw new ApplicationException(Strings.NotEqualsWT1_2);
            }

            prms = new[]
                              {
                                  new SqlParameterInfo(IdKeeperParameterName, SqlDbType.Int, Convert.ToInt32(keeperId)),
                                  new SqlParameterInfo(PropertieNameParameterName, SqlDbType.NVarChar, "StorageVersion")
                              };
            object storageVersion = m_dbHelper.ExecuteScalar(SelectPropertieValue, prms);
            if (m_dbHelper.CheckValueNull(storageVersion))
            {
                throw new ApplicationException(Strings.NotEqualsWT1_2);
            }

            bool resultCheck = storageVersion.ToString().Equals(KeeperVersion);
            if(!resultCheck)
            {
                throw new ApplicationException(Strings.NotEqualsWT1_2);
            }
        }


        /// <summary>
        /// Возвращает контроллер версии хранилища для работы с данными.
        /// </summary>
        /// <returns></returns>
        public IWTStorage GetStorage()
        {
            // Returns a new, uninitialized instance; nothing from this one (connection, keeper,
            // settings) is carried over.
            return new MSSQLWTStorage12();
        }

        /// <summary>
        /// Возвращает контроллер версии хранилища для модификации данных.
        /// </summary>
        /// <returns></returns>
        public IWTStorageEditor GetWTStorageEditor()
        {
            return new MSSQLWTStorageEditor12();
        }

        /// <summary>
        /// Получить графической интерфейс предоставляемого версий хранилища.
        /// </summary>
        /// <returns></returns>
        public Control GetSettingsControl()
        {
            // Each call builds a new control instance, including the one DeletePoint creates to
            // pass on the next cleanup date.
            return new WTStorage12SettingsControl();
        }

        #endregion

        /// <summary>
        /// Verifies every month listed in TableList: first that its five tables exist, then,
        /// through the helper, that the base tables and monthly tables have the expected column
        /// types.
        /// </summary>
        private bool CheckTableStructure()
        {
            List<string> listNameTable = new List<string>();
            // Refreshes the shared m_tablesName cache as a side effect.
            FillArhiveTableList(m_tablesName);
            foreach (DateTime postfix in m_tablesName)
            {
                listNameTable.Add(GetTableTimeFormat(postfix));
            }
            // Each month has five table families, and a month missing any one of them fails the
            // whole check. Example: a month postfix such as 20243 expects Point_20243, Int_20243,
            // Float_20243, String_20243 and DateTime_20243.
            string[] general = new[] {"Point", "Int", "Float", "String", "DateTime"};
            
            List<string> listOfCheckedNames = new List<string>();
            foreach (string arhivePostfix in listNameTable)
            {
                foreach (string table in general)
                {
                    listOfCheckedNames.Add(string.Format("{0}_{1}", table, arhivePostfix));   
                }    
            }

            // Contains stops at the first false, so tables after the first missing one are not
            // queried.
            IEnumerable<bool> resultArhive = IsTablesExist(listOfCheckedNames);
            if (resultArhive.Contains(false))
            {
                return false;
            }
            // Column types are checked only after every monthly table has been found.
            return m_dbHelper.CheckTableStructure(CheckDataTableStructure(listNameTable));
        }

        /// <summary>
        /// Yields pairs made of a SELECT that exposes a table's columns and a map from column name
        /// to the expected .NET type full name. The five base tables come first, then the tables of
        /// each month postfix, and m_dbHelper.CheckTableStructure consumes the pairs.
        /// </summary>
        private static IEnumerable<KeyValuePair<string, IEnumerable<KeyValuePair<string, string>>>> CheckDataTableStructure(IEnumerable<string> postfixes)
        {
            yield return new KeyValuePair<string, IEnumerable<KeyValuePair<string, string>>>(
                SelectKeepers, new Dictionary<string, string>
                                    {
                                        {"IDKeeper", typeof (Int32).FullName},
                                        {"KeeperName", typeof (Guid).FullName}
                                    });

            yield return new KeyValuePair<string, IEnumerable<KeyValuePair<string, string>>>(
                SelectKeepersProperties, new Dictionary<string, string>
                                             {
                                                 {"IDKeeper", typeof (Int32).FullName},
                                                 {"PropertieName", typeof (String).FullName},
                                                 {"PropertieValue", typeof (String).FullName}
                                             });

            yield return new KeyValuePair<string, IEnumerable<KeyValuePair<string, string>>>(
                SelectAllTags, new Dictionary<string, string>
                                   {
                                       {"IDTag", typeof (Int32).FullName},
                                       {"IDKeeper", typeof (Int32).FullName},
                                       {"Name", typeof (String).FullName},
                                       {"Code", typeof (String).FullName}
                                   });

            // TypeAttributeName ("Type") also serves as the name of the Attribute column here.
            yield return new KeyValuePair<string, IEnumerable<KeyValuePair<string, string>>>(
                SelectAllAttributes, new Dictionary<string, string>
                                         {
                                             {"IDattribute", typeof (Int32).FullName},
                                             {"IDTag", typeof (Int32).FullName},
                                             {"Name", typeof (String).FullName},
                                             {"Trend", typeof (Boolean).FullName},
                                             {TypeAttributeName, typeof (Int32).FullName},
                                             {"Value", typeof (Object).FullName},
                                             {"Timestamp", typeof (DateTime).FullName},
                                             {"TimestampWT", typeof (DateTime).FullName},
                                             {"Quality", typeof(Double).FullName}
                                         }); 

            yield return new KeyValuePair<string, IEnumerable<KeyValuePair<string, string>>>(
                SelectTableList, new Dictionary<string, string>
                                     {
                                         {"TableName", typeof (String).FullName},
                                         {"StartDate", typeof (DateTime).FullName},
                                         {"EndDate", typeof (DateTime).FullName}
                                     });

            // Lazy: the monthly entries are produced only as the helper enumerates them.
            foreach (string postfix in postfixes)
            {
                foreach (KeyValuePair<string, IEnumerable<KeyValuePair<string, string>>> arhive in CheckArhiveTableStructure(postfix))
                {
                    yield return arhive;
                }
            }
        }

        /// <summary>
        /// Expected schema of one month: Point_ keyed by a 64-bit IDPoint, plus the Int_, Float_,
        /// String_ and DateTime_ value tables, whose Value and EditedValue columns carry the
        /// family's type (Int64, Double, String, DateTime).
        /// </summary>
        private static IEnumerable<KeyValuePair<string, IEnumerable<KeyValuePair<string, string>>>> CheckArhiveTableStructure(string postfixTableName)
        {
            yield return new KeyValuePair<string, IEnumerable<KeyValuePair<string, string>>>(
                string.Format("SELECT * FROM Point_{0}", postfixTableName),
                new Dictionary<string, string>
                    {
                      {"IDPoint", typeof(Int64).FullName},
                      {"IDTag", typeof(Int32).FullName},
                      {"Timestamp", typeof(DateTime).FullName},
                      {"TimestampWT", typeof(DateTime).FullName},
                      {"Quality", typeof(Double).FullName}  
                    });
            yield return new KeyValuePair<string, IEnumerable<KeyValuePair<string, string>>>(
                string.Format("SELECT * FROM Int_{0}", postfixTableName),
                new Dictionary<string, string>
                    {
                      {"IDPoint", typeof(Int64).FullName},
                      {"IDAttribute", typeof(Int32).FullName},
                      {"Value", typeof(Int64).FullName},
                      {"EditedValue", typeof(Int64).FullName}
                    });
            yield return new KeyValuePair<string, IEnumerable<KeyValuePair<string, string>>>(
                string.Format("SELECT * FROM Float_{0}", postfixTableName),
                new Dictionary<string, string>
                    {
                      {"IDPoint", typeof(Int64).FullName},
                      {"IDAttribute", typeof(Int32).FullName},
                      {"Value", typeof(Double).FullName},
                      {"EditedValue", typeof(Double).FullName}
                    });

            yield return new KeyValuePair<string, IEnumerable<KeyValuePair<string, string>>>(
                string.Format("SELECT * FROM String_{0}", postfixTableName),
                new Dictionary<string, string>
                    {
                      {"IDPoint", typeof(Int64).FullName},
                      {"IDAttribute", typeof(Int32).FullName},
                      {"Value", typeof(String).FullName},
                      {"EditedValue", typeof(String).FullName}
                    });
            yield return new KeyValuePair<string, IEnumerable<KeyValuePair<string, string>>>(
                string.Format("SELECT * FROM DateTime_{0}", postfixTableName),
                new Dictionary<string, string>
                    {
                      {"IDPoint", typeof(Int64).FullName},
                      {"IDAttribute", typeof(Int32).FullName},
                      {"Value", typeof(DateTime).FullName},
                      {"EditedValue", typeof( DateTime).FullName}
                    });
        }

        /// <summary>
        /// Checks the five base tables. The out value is true when at least one of them exists, and
        /// the result is true only when all five exist.
        /// </summary>
        private bool CheckTables(out bool allTablesExists)
        {
            string[] defaultTables = new[]
                                         {
                                             "Keeper", "KeepersProperties",
                                             "TableList", "Tag",
                                             "Attribute"
                                         };
            IEnumerable<bool> resultCheckDefaultTables = IsTablesExist(defaultTables);
            // IsTablesExist is lazy, so each Contains call runs the queries again and stops at its
            // first match; the two lines can therefore issue different numbers of queries.
            allTablesExists = resultCheckDefaultTables.Contains(true);
            return !resultCheckDefaultTables.Contains(false);
        }

        /// <summary>
        /// Each name is looked up through OBJECT_ID in sysobjects when enumeration reaches it, and
        /// a count above zero means an object with that name exists.
        /// </summary>
        private IEnumerable<bool> IsTablesExist(IEnumerable<string> tableNames)
        {
            foreach (string tableName in tableNames)
            {
                SqlParameterInfo[] prms = new[] { new SqlParameterInfo(TableNameParameterName, SqlDbType.NVarChar, tableName) };
                yield return (int)m_dbHelper.ExecuteScalar(SelectTableCount, prms) > 0;
            }
        }

        /// <summary>
        /// Builds a new storage in order: stored procedures from the script file, base tables with
        /// keys and indexes, the empty-Guid keeper with its version, then month tables for the
        /// current and next UTC month. Only the stored-procedure step catches and logs its own
        /// errors.
        /// </summary>
        private void CreateTables()
        {
            try
            {
                // The script is split on lines holding only GO, the batch separator of SQL Server
                // tools, which is not a T-SQL statement, and each batch runs as its own command.
                // An empty script, returned when the file cannot be read, gives no batches.
                string[] storedProcedures = GetSqlStoredProcedures().Split(new[] { "\r\nGO\r\n" },
                                                                           StringSplitOptions.RemoveEmptyEntries);

                m_dbHelper.ExecuteNonQuery(storedProcedures, null);
            }
            catch (Exception e)
            {
                // A failed script is logged, and table creation still continues.
                DataBaseLog.Trace.TraceData(TraceEventType.Error, 0, e);
            }

            List<string> commands = new List<string>();
            commands.AddRange(CreateTablesCommands);
            // The commands run in array order; see CreateTablesCommands.
            m_dbHelper.ExecuteNonQuery(commands, null);

            SqlParameterInfo[] prms =
                new[] { new SqlParameterInfo(KeeperNameParameterName, SqlDbType.UniqueIdentifier, Guid.Empty) };
            // Registers the keeper with the empty Guid and keeps its identity for the
            // StorageVersion row.
            int keeperId = Convert.ToInt32(m_dbHelper.ExecuteScalar(InsertKeeper, prms));
            prms = new[]
                       {
                           new SqlParameterInfo(IdKeeperParameterName, SqlDbType.Int, keeperId),
                           new SqlParameterInfo(PropertieNameParameterName, SqlDbType.NVarChar, "StorageVersion"),
                           new SqlParameterInfo(PropertieValueParameterName, SqlDbType.NVarChar, KeeperVersion)
                       };
            // This StorageVersion property is what CheckStructure and CheckSimpleStructure compare
            // with KeeperVersion.
            m_dbHelper.ExecuteNonQuery(InsertKeepersProperties, prms);

            DateTime nowTime = DateTime.UtcNow;

            // Month tables are created for the current UTC month and the next one, so writes just
            // after a month change find their tables ready. The boolean results are not checked.
            CreateArhiveTables(nowTime);

            CreateArhiveTables(nowTime.AddMonths(1));

        }

        /// <summary>
        /// Order matters: all five base tables are created before the foreign keys that reference
        /// Keeper and Tag, and the indexes come last.
        /// </summary>
        private readonly string[] CreateTablesCommands = new[]
                                                             {
                                                                 SQLQueryText12.TableKeeper,
                                                                 SQLQueryText12.TableKeepersProperties,
                                                                 SQLQueryText12.TableTag,
                                                                 SQLQueryText12.TableAttribute,
                                                                 SQLQueryText12.TableTableList,
                                                                 "ALTER TABLE KeepersProperties ADD CONSTRAINT FK_KeepersProperties_Keeper FOREIGN KEY (IDKeeper) REFERENCES Keeper (IDKeeper)",
                                                                 "ALTER TABLE Tag ADD CONSTRAINT FK_Tag_Keeper FOREIGN KEY (IDKeeper) REFERENCES Keeper (IDKeeper)",
                                                                 "ALTER TABLE Attribute ADD CONSTRAINT FK_Attribute_Tag FOREIGN KEY (IDTag) REFERENCES Tag (IDTag)",
                                                                 "CREATE INDEX IX_Attribute_Tag ON Attribute(IDTag)",
                                                                 "CREATE INDEX IX_Tag_Name ON Tag(Name)"                                                  
                                                             };

        /// <summary>
        /// Creates the five tables for the month of pointTime and registers the month in TableList
        /// in one transaction. Returns true when the month already exists or creation succeeded,
        /// and false for a date the helper rejects.
        /// </summary>
        private bool CreateArhiveTables(DateTime pointTime)
        {
            // A rejected date is logged and reported as false, and WritePoint then skips the
            // point.
            if (!m_dbHelper.CheckDateTimeValue(pointTime))
            {
                DBEnvironment.Instance.WriteException(new ArgumentOutOfRangeException("pointTime"));
                return false;
            }
            string postfixTableName = GetTableTimeFormat(pointTime);
            // Refreshes m_tablesName from TableList first, so a month already created by another
            // instance or process is recognised and not created twice.
            FillArhiveTableList(m_tablesName);
            // Compares the first day of pointTime's month with the cached start dates.
            if (CheckTables(pointTime))
            {
                return true;
            }

            // The TableList row stores the first day of the month at midnight, the form that
            // CheckTables and GetTablePostfix compare against.
            DateTime startTime = GetStartTime(pointTime);
            // The month ends at its last day, 23:59:59. For February 2024 the Gregorian calendar
            // gives 29 days, so the end date is 2024-02-29 23:59:59.
            DateTime endTime = new DateTime(pointTime.Year, pointTime.Month, DateTime.DaysInMonth(pointTime.Year, pointTime.Month), 23, 59, 59);
            SqlParameterInfo[] prms =
                new[] {
                            new SqlParameterInfo(TableNameParameterName, SqlDbType.NVarChar, GetTableTimeFormat(pointTime)),
                            new SqlParameterInfo(StartDateParameterName, SqlDbType.DateTime, startTime),
                            new SqlParameterInfo(EndDateParameterName, SqlDbType.DateTime, endTime)
                        };
            // TABLOCKX in InsertIntoTableList takes an exclusive lock on TableList for the
            // transaction, so two writers creating the same month are serialized. The foreign keys
            // use ON DELETE CASCADE, so deleting a Point row also removes its values. The unique
            // index on (IDTag, TimeStamp) makes a second point for the same tag and time fail with
            // error 2601, which InsertPoint treats as a duplicate.
            bool rtr = m_dbHelper.ExecuteTransaction(
                new[]{
                    new KeyValuePair<string, IEnumerable<SqlParameterInfo>>(InsertIntoTableList, prms), 
                    new KeyValuePair<string, IEnumerable<SqlParameterInfo>>(string.Format(SQLQueryText12.TablePoint, postfixTableName, pointTime.Year, pointTime.Month), null),
                    new KeyValuePair<string, IEnumerable<SqlParameterInfo>>(string.Format(SQLQueryText12.TableDateTime, postfixTableName), null),
                    new KeyValuePair<string, IEnumerable<SqlParameterInfo>>(string.Format(SQLQueryText12.TableFloat, postfixTableName), null),
                    new KeyValuePair<string, IEnumerable<SqlParameterInfo>>(string.Format(SQLQueryText12.TableInt, postfixTableName), null),
                    new KeyValuePair<string, IEnumerable<SqlParameterInfo>>(string.Format(SQLQueryText12.TableString, postfixTableName), null),

                    new KeyValuePair<string, IEnumerable<SqlParameterInfo>>(string.Format("ALTER TABLE Int_{0} ADD CONSTRAINT FK_Int_{0}_Point_{0} FOREIGN KEY (IDPoint) REFERENCES Point_{0} (IDPoint) ON DELETE CASCADE", postfixTableName), null),
                    new KeyValuePair<string, IEnumerable<SqlParameterInfo>>(string.Format("ALTER TABLE String_{0} ADD CONSTRAINT FK_String_{0}_Point_{0} FOREIGN KEY (IDPoint) REFERENCES Point_{0} (IDPoint) ON DELETE CASCADE", postfixTableName), null),
                    new KeyValuePair<string, IEnumerable<SqlParameterInfo>>(string.Format("ALTER TABLE Float_{0} ADD CONSTRAINT FK_Float_{0}_Point_{0} FOREIGN KEY (IDPoint) REFERENCES Point_{0} (IDPoint) ON DELETE CASCADE", postfixTableName), null),
                    new KeyValuePair<string, IEnumerable<SqlParameterInfo>>(string.Format("ALTER TABLE DateTime_{0} ADD CONSTRAINT FK_DateTime_{0}_Point_{0} FOREIGN KEY (IDPoint) REFERENCES Point_{0} (IDPoint) ON DELETE CASCADE", postfixTableName), null),
                    
                    new KeyValuePair<string, IEnumerable<SqlParameterInfo>>(string.Format("CREATE NONCLUSTERED INDEX IX_Point_{0} ON Point_{0}(IDTag)",postfixTableName), null),
                    new KeyValuePair<string, IEnumerable<SqlParameterInfo>>(string.Format("CREATE UNIQUE INDEX IX_IDTag_TimeStamp_{0} ON Point_{0} (IDTag, TimeStamp)",postfixTableName), null)
                });

            // Refreshed again so the new month is in the cache before WritePoint checks further
            // points.
            FillArhiveTableList(m_tablesName);
            return rtr;
        }

        /// <summary>
        /// Inserts one attribute row and stores its new identity in attribute.ID, which later value
        /// rows reference.
        /// </summary>
        private void InsertAttributeIntoTable(KeeperTagAttribute attribute, int tagId)
        {
            SqlParameterInfo[] prms =
                        new[]
                            {
                                new SqlParameterInfo(IdTagParameterName, SqlDbType.Int, tagId),
                                new SqlParameterInfo(NameParameterName, SqlDbType.NVarChar, attribute.Name),
                                new SqlParameterInfo(TrendParameterName, SqlDbType.Int, Convert.ToInt32(attribute.IsTrend)),
                                new SqlParameterInfo(TypeParameterName, SqlDbType.Int, Convert.ToInt32(attribute.Type))
                            };
            // @@IDENTITY in InsertAttribute returns the last identity created in this session.
            attribute.ID = Convert.ToInt32(m_dbHelper.ExecuteScalar(InsertAttribute, prms));
        }

        /// <summary>
        /// Changes only Trend and Type of an existing attribute, found by attribute.ID; the name is
        /// never updated.
        /// </summary>
        private void UpdateAttributeIntoTable(KeeperTagAttribute attribute)
        {
            SqlParameterInfo[] prms =
                                new[]
                                    {
                                        new SqlParameterInfo(TrendParameterName, SqlDbType.Int, Convert.ToInt32(attribute.IsTrend)),
                                        new SqlParameterInfo(TypeParameterName, SqlDbType.Int, Convert.ToInt32(attribute.Type)),
                                        new SqlParameterInfo(IdAttrParameterName, SqlDbType.Int, attribute.ID)
                                    };
            m_dbHelper.ExecuteNonQuery(UpdateAttribute, prms);
        }

        private void InsertTagIntoTable(KeeperTag tag)
        {
            // A tag not marked IsSave is not inserted and keeps its current ID.
            if (!tag.IsSave)
                return;

            SqlParameterInfo[] prms =
                new[]
                    {
                        new SqlParameterInfo(NameParameterName, SqlDbType.NVarChar, tag.Name),
                        new SqlParameterInfo(CodeParameterName, SqlDbType.NVarChar, tag.Code),
                        new SqlParameterInfo(IdKeeperParameterName, SqlDbType.Int, m_keeperID)
                    };
            // The new IDTag is written back to the tag, and InsertTagWith uses it for the tag's
            // attributes.
            tag.ID = Convert.ToInt32(m_dbHelper.ExecuteScalar(InsertTagQ, prms));
        }

        /// <summary>
        /// Only the Code column is updated; tags are matched by name and never renamed.
        /// </summary>
        private void UpdateTagIntoTable(KeeperTag tag)
        {
            SqlParameterInfo[] prms = new[] { new SqlParameterInfo(CodeParameterName, SqlDbType.NVarChar, tag.Code),
                                                new SqlParameterInfo(IdTagParameterName, SqlDbType.Int, tag.ID) };
            m_dbHelper.ExecuteNonQuery(UpdateTag, prms);
        }

        /// <summary>
        /// Merges one tag into storage against the cached tags. A name not in the cache is inserted
        /// together with its savable attributes. For a known name, the stored IDs are copied in,
        /// Code is updated if it differs, changed attributes are updated and new ones inserted.
        /// Stored attributes missing from savedTag are left alone.
        /// </summary>
        private void InsertTagWith(Dictionary<string, KeeperTag> dictionary, KeeperTag savedTag)
        {
            // InsertTag passes m_keeperTags here, so this lookup and the m_keeperTags read below
            // use the same dictionary.
            if (!dictionary.ContainsKey(savedTag.Name))
            {
                InsertTagIntoTable(savedTag);
                foreach (KeeperTagAttribute attribute in savedTag.Attributes)
                {
                    if (attribute.IsSave)
                    {
                        InsertAttributeIntoTable(attribute, savedTag.ID);
                    }
                }
            }
            else
            {
                KeeperTag databaseTag = m_keeperTags[savedTag.Name];
                savedTag.ID = databaseTag.ID;
                // Ordinal, case-sensitive comparison; the stored Code must not be null.
                if (!databaseTag.Code.Equals(savedTag.Code))
                {
                    UpdateTagIntoTable(savedTag);
                }
                foreach (KeeperTagAttribute attribute in savedTag.Attributes)
                {
                    if (attribute.IsSave)
                    {
                        // Attributes are matched by name within the stored tag.
                        KeeperTagAttribute databaseAttribute = databaseTag.GetAttributeByName(attribute.Name);
                        if (databaseAttribute != null)
                        {
                            attribute.ID = databaseAttribute.ID;
                            // Only a difference in Type or IsTrend triggers an update, and
                            // UpdateAttributeIntoTable does not write the name.
                            if (databaseAttribute.Type != attribute.Type || databaseAttribute.IsTrend != attribute.IsTrend)
                            {
                                UpdateAttributeIntoTable(attribute);
                            }
                        }
                        else
                        {
                            InsertAttributeIntoTable(attribute, savedTag.ID);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the IDTag of the first tag with this name across all keepers, or -1 when none
        /// exists.
        /// </summary>
        public int GetTagIdByName(string tagName)
        {
            SqlParameterInfo[] prms = new[] { new SqlParameterInfo(NameParameterName, SqlDbType.NVarChar, tagName) };
            IEnumerable<object[]> objects = m_dbHelper.ExecuteReader(SelectTagIdByTagName, prms);
            foreach (object[] row in objects)
            {
                int id = Convert.ToInt32(row[0]);
                return id;
            }
            return -1;
        }

        /// <summary>
        /// Returns the raw scalar, which callers test with m_dbHelper.CheckValueNull to see whether
        /// the Guid is known.
        /// </summary>
        public object GetKeeperId(Guid keeperId)
        {
            Constraints.CheckNotNullOrEmptyGuid(keeperId, "keeperId");
            SqlParameterInfo[] prms = new[] { new SqlParameterInfo(KeeperNameParameterName, SqlDbType.UniqueIdentifier, keeperId) };
            return m_dbHelper.ExecuteScalar(SelectKeeper, prms);
        }

        /// <summary>
        /// Reads every tag in the table, for all keepers, without attributes.
        /// </summary>
        private IEnumerable<KeeperTag> GetTags()
        {
            List<KeeperTag> tags = new List<KeeperTag>();
            foreach (object[] objects in m_dbHelper.ExecuteReader(SelectTags, null))
            {
                tags.Add(new KeeperTag { ID = (int)objects[0], Name = (string)objects[1], Code = (string)objects[2] });
            }
            return tags;
        }

        /// <summary>
        /// Only tags whose IDKeeper matches; no attributes are loaded here.
        /// </summary>
        private IEnumerable<KeeperTag> GetTags(int keeperId)
        {
            List<KeeperTag> tags = new List<KeeperTag>();
            SqlParameterInfo[] prms = new[] { new SqlParameterInfo(IdKeeperParameterName, SqlDbType.Int, keeperId) };
            foreach (object[] objects in m_dbHelper.ExecuteReader(600, SelectTagsWhere, prms))
            {
                tags.Add(new KeeperTag { ID = (int)objects[0], Name = (string)objects[1], Code = (string)objects[2] });
            }
            return tags;
        }

        /// <summary>
        /// Adds every stored attribute of the tag, one query per tag, each flagged IsSave.
        /// </summary>
        private void FillTagAttribute(KeeperTag keeperTag)
        {
            SqlParameterInfo[] prms = new[] { new SqlParameterInfo(IdTagParameterName, SqlDbType.Int, keeperTag.ID) };
            foreach (object[] objects in m_dbHelper.ExecuteReader(SelectAttributes, prms))
            {
                keeperTag.AddAttribute(
                    new KeeperTagAttribute
                        {
                            ID = (int)objects[0],
                            Name = (string)objects[1],
                            IsTrend = (bool)objects[2],
                            IsSave = true,
                            Type = (KeeperValueType)(int)objects[3]
                        });
            }
        }

        /// <summary>
        /// GetTags returns a materialized List, so the attributes filled in by the loop stay on the
        /// same objects that are returned.
        /// </summary>
        private IEnumerable<KeeperTag> GetKeeperTags(int keeperID)
        {
            IEnumerable<KeeperTag> keeperTags = GetTags(keeperID);
            foreach (KeeperTag keeperTag in keeperTags)
            {
                FillTagAttribute(keeperTag);
            }
            return keeperTags;
        }

        private IEnumerable<StorageSavedPoint> GetPoints(string query, string postfixTableName, int tagId, int count, DateTime startTime, DateTime endTime, bool sortOrder, IEnumerable<StorageSavedAttribute> attributes)
        {
            string tableName = "Point_" + postfixTableName;
            // A true sortOrder means descending.
            string sortOrderString = (sortOrder) ? "DESC" : "ASC";
            SqlParameterInfo[] prms = new[]
                                          {
                                                  new SqlParameterInfo(IdTagParameterName, SqlDbType.Int, tagId),
                                                  new SqlParameterInfo(StartTimestampParameterName, SqlDbType.DateTime, startTime),
                                                  new SqlParameterInfo(EndTimestampParameterName, SqlDbType.DateTime, endTime)
                                          };
            int tableCount = 0;
            List<StorageSavedPoint> savedPoints = new List<StorageSavedPoint>();
            // A placeholder that does not occur in the template, such as @Count in SelectPoints,
            // leaves the text unchanged.
            query = query.Replace(TableNameParameterName, tableName);
            query = query.Replace("@Count", count.ToString());
            query = query.Replace(SortOrderParameterName, sortOrderString);

            foreach (object[] data in m_dbHelper.ExecuteReader(600, query, prms))
            {
                StorageSavedPoint point = new StorageSavedPoint((long)data[0]);
                point.TagID = tagId;
                point.Quality = Convert.ToDouble(data[1]);
                point.TimeStamp = (DateTime)data[2];
                point.TimeStampWT = (DateTime)data[3];
                point.Attributes.AddRange(attributes);
                savedPoints.Add(point);
                // Stops after count rows even if the query returns more. With Int32.MaxValue the
                // limit is never reached.
                if ((++tableCount) >= count)
                {
                    break;
                }
            }
            return savedPoints;
        }

        /// <summary>
        /// Reloads one point by ID from its month table and gathers its trend values from the four
        /// value tables of the same month; returns null if the point row is missing. The non-trend
        /// attributes are appended after the trend values.
        /// </summary>
        private StorageSavedPoint ReadPoint(int tagId, long pointId, string tablePosfix, IEnumerable<StorageSavedAttribute> notTrendAttribuites)
        {
            string tableName = "Point_" + tablePosfix;
            SqlParameterInfo[] prms = new[]
                                          {
                                                  new SqlParameterInfo(IdPointParameterName, SqlDbType.BigInt, pointId),
                                          };
            string query = SelectPoint.Replace(TableNameParameterName, tableName);
            foreach (object[] data in m_dbHelper.ExecuteReader(query, prms))
            {
                StorageSavedPoint point = new StorageSavedPoint(pointId);
                point.TagID = tagId;
                point.Quality = Convert.ToDouble(data[0]);
                point.TimeStamp = (DateTime)data[1];
                point.TimeStampWT = (DateTime)data[2];
                // Type indexes 0 to 3 are cast to KeeperValueType, and
                // WTStorageTools.GetValueTableName maps each to a table family.
                for (int attributeType = 0; attributeType < 4; attributeType++)
                {
                    string formatTableName = string.Format("{0}_{1}", WTStorageTools.GetValueTableName(KeeperVersion, (KeeperValueType)attributeType), tablePosfix);
                    prms = new[]
                               {
                                   new SqlParameterInfo(IdPointParameterName, SqlDbType.BigInt, pointId)
                               };
                    query = SelectAttributesX.Replace(TableNameParameterName, formatTableName);
                    foreach (object[] dataInDataBase in m_dbHelper.ExecuteReader(query, prms))
                    {
                        StorageSavedAttribute attribute = new StorageSavedAttribute((int)dataInDataBase[0], dataInDataBase[1], dataInDataBase[2]);
                        attribute.Trend = true;
                        attribute.Type = (KeeperValueType)attributeType;
                        point.Attributes.Add(attribute);
                    }
                }
                point.Attributes.AddRange(notTrendAttribuites);
                // The point ID is unique, so the first row is the only one.
                return point;
            }
            return null;
        }

        /// <summary>
        /// Finds the latest point of the tag strictly before minTime in one month table and reloads
        /// it through ReadPoint. Returns null when that month has none.
        /// </summary>
        private StorageSavedPoint GetMaxPoint(int tagId, DateTime minTime, string firstTablePostfix, IEnumerable<StorageSavedAttribute> notTrendAttribuites)
        {
            string tableName = "Point_" + firstTablePostfix;
            SqlParameterInfo[] prms = new[]
                                          {
                                              new SqlParameterInfo(IdTagParameterName, SqlDbType.Int, tagId),
                                              new SqlParameterInfo(EndTimestampParameterName, SqlDbType.DateTime, minTime),
                                          };
            string query = SelectMaxPoint.Replace(TableNameParameterName, tableName);
            object pointId = m_dbHelper.ExecuteScalar(600, query, prms);
            if (!m_dbHelper.CheckValueNull(pointId))
            {
                return ReadPoint(tagId, Convert.ToInt64(pointId), firstTablePostfix, notTrendAttribuites);
            }
            return null;
        }

        private const string TableNameParameterNameJoined = "@TabJoined";
        /// <summary>
        /// A real SQL parameter holding the attribute ID.
        /// </summary>
        private const string IDAttributeValue = "@IDAttrVal";

        /// <summary>
        /// Finds the latest point strictly before minTime that has a value row for attrId,
        /// searching the type tables in order 0 to 3; the first table with a match wins. The query
        /// has no tag filter, so the attribute ID alone selects the rows.
        /// </summary>
        private StorageSavedPoint GetMaxPointAttribute(int tagId, int attrId, DateTime minTime, string firstTablePostfix)
        {
            string tableName = "Point_" + firstTablePostfix;
            SqlParameterInfo[] prms = new[]
                                          {
                                              new SqlParameterInfo(EndTimestampParameterName, SqlDbType.DateTime,minTime),
                                              new SqlParameterInfo(IDAttributeValue, SqlDbType.Int, attrId),
                                          };
            for(int i = 0; i < 4; i++)
            {
                string tableEditedValueName = string.Format("{0}_{1}", WTStorageTools.GetValueTableName(KeeperVersion,(KeeperValueType)i), firstTablePostfix);
                string query = SelectMaxPointAttribute.Replace(TableNameParameterName, tableName);
                query = query.Replace(TableNameParameterNameJoined, tableEditedValueName);
                IEnumerable<object[]> datas = m_dbHelper.ExecuteReader(query, prms);
                foreach (object[] data in datas)
                {
                    StorageSavedPoint point = new StorageSavedPoint(Convert.ToInt64(data[0]));
                    point.TagID = tagId;
                    point.Quality = Convert.ToDouble(data[2]);
                    point.TimeStamp = (DateTime)data[3];
                    point.TimeStampWT = (DateTime)data[4];
                    StorageSavedAttribute attribute = new StorageSavedAttribute(attrId, data[5], data[6]);
                    attribute.Trend = true;
                    attribute.Type = (KeeperValueType)i;
                    point.Attributes.Add(attribute);
                    return point;
                }
            }
            return null;
        }

        /// <summary>
        /// Mirror of GetMaxPointAttribute: the earliest point strictly after maxTime that has a
        /// value for attrId.
        /// </summary>
        private StorageSavedPoint GetMinPointAttribute(int tagId,int attrId, DateTime maxTime, string firstTablePostfix)
        {
            string tableName = "Point_" + firstTablePostfix;
            SqlParameterInfo[] prms = new[]
                                          {
                                              new SqlParameterInfo(StartTimestampParameterName, SqlDbType.DateTime, maxTime),
                                              new SqlParameterInfo(IDAttributeValue, SqlDbType.Int, attrId),
                                          };
            for (int i = 0; i < 4; i++)
            {
                string tableEditedValueName = string.Format("{0}_{1}", WTStorageTools.GetValueTableName(KeeperVersion, (KeeperValueType)i), firstTablePostfix);
                string query = SelectMinPointAttribute.Replace(TableNameParameterName, tableName);
                query = query.Replace(TableNameParameterNameJoined, tableEditedValueName);
                IEnumerable<object[]> datas = m_dbHelper.ExecuteReader(query, prms);
                foreach (object[] data in datas)
                {
                    StorageSavedPoint point = new StorageSavedPoint(Convert.ToInt64(data[0]));
                    point.TagID = tagId;
                    point.Quality = Convert.ToDouble(data[2]);
                    point.TimeStamp = (DateTime)data[3];
                    point.TimeStampWT = (DateTime)data[4];
                    StorageSavedAttribute attribute = new StorageSavedAttribute(attrId, data[5], data[6]);
                    attribute.Trend = true;
                    attribute.Type = (KeeperValueType)i;
                    point.Attributes.Add(attribute);
                    return point;
                }
            }
            return null;
        }

        /// <summary>
        /// Lazily yields the points that carry a value for attrId between minTime and maxTime
        /// inclusive, querying all four type tables in turn. The countRecords limit applies to each
        /// table's query separately.
        /// </summary>
        private IEnumerable<StorageSavedPoint> GetPointsAttributes(int tagId, int attrId, DateTime minTime, DateTime maxTime, string sortOrder, string firstTablePostfix, int countRecords)
        {
            string tableName = "Point_" + firstTablePostfix;
            SqlParameterInfo[] prms = new[]
                                          {
                                              new SqlParameterInfo(StartTimestampParameterName, SqlDbType.DateTime, minTime),
                                              new SqlParameterInfo(EndTimestampParameterName, SqlDbType.DateTime, maxTime),
                                              new SqlParameterInfo(IDAttributeValue, SqlDbType.Int, attrId),
                                          };
            string query;
            for (int i = 0; i < 4; i++)
            {
                string tableEditedValueName = string.Format("{0}_{1}", WTStorageTools.GetValueTableName(KeeperVersion, (KeeperValueType)i), firstTablePostfix);
                query = SelectPointAttribute.Replace(TableNameParameterName, tableName);
                query = query.Replace(TableNameParameterNameJoined, tableEditedValueName);
                query = query.Replace(SortOrderParameterName, sortOrder);
                query = query.Replace("@Count", countRecords.ToString());
                IEnumerable<object[]> datas = m_dbHelper.ExecuteReader(query, prms);
                foreach (object[] data in datas)
                {
                    StorageSavedPoint point = new StorageSavedPoint(Convert.ToInt64(data[0]));
                    point.TagID = tagId;
                    point.Quality = Convert.ToDouble(data[2]);
                    point.TimeStamp = (DateTime) data[3];
                    point.TimeStampWT = (DateTime) data[4];
                    StorageSavedAttribute attribute = new StorageSavedAttribute(attrId, data[5], data[6]);
                    attribute.Trend = true;
                    attribute.Type = (KeeperValueType)i;
                    point.Attributes.Add(attribute);
                    yield return point;
                }
            }
        }

        /// <summary>
        /// Finds the earliest point of the tag strictly after maxTime in one month table and
        /// reloads it through ReadPoint. Returns null when there is none.
        /// </summary>
        private StorageSavedPoint GetMinPoint(int tagId, DateTime maxTime, string lastTablePostfix, IEnumerable<StorageSavedAttribute> notTrendAttribuites)
        {
            string tableName = "Point_" + lastTablePostfix;
            SqlParameterInfo[] prms = new[]
                                          {
                                              new SqlParameterInfo(IdTagParameterName, SqlDbType.Int, tagId),
                                              new SqlParameterInfo(StartTimestampParameterName, SqlDbType.DateTime, maxTime),
                                          };
            string query = SelectMinPoint.Replace(TableNameParameterName, tableName);
            object pointId = m_dbHelper.ExecuteScalar(600, query, prms);
            if (!m_dbHelper.CheckValueNull(pointId))
            {
                return ReadPoint(tagId, Convert.ToInt64(pointId), lastTablePostfix, notTrendAttribuites);
            }
            return null;
        }

        /// <summary>
        /// Selects up to count point IDs in the range, both bounds inclusive, in the given sort
        /// order, then reloads each point through ReadPoint. It is lazy, so each point is fetched
        /// only when the caller asks for it.
        /// </summary>
        private IEnumerable<StorageSavedPoint> GetPoints(int tagId, DateTime beginTime, DateTime endTime, int count, string sortOrder, string tablePostfix, IEnumerable<StorageSavedAttribute> notTrendAttribuites)
        {
            string tableName = "Point_" + tablePostfix;
            SqlParameterInfo[] prms = new[]
                                          {
                                              new SqlParameterInfo(IdTagParameterName, SqlDbType.Int, tagId),
                                              new SqlParameterInfo(StartTimestampParameterName, SqlDbType.DateTime, beginTime),
                                              new SqlParameterInfo(EndTimestampParameterName, SqlDbType.DateTime, endTime)
                                          };
            string query = SelectIdPoints.Replace(TableNameParameterName, tableName);
            query = query.Replace("@Count", count.ToString());
            query = query.Replace(SortOrderParameterName, sortOrder);

            foreach (object[] data in m_dbHelper.ExecuteReader(600, query, prms))
            {
                long pointId = (long)data[0];
                // Yields null when ReadPoint finds no row for the ID, and the captureBorder
                // ReadPoints overload skips such entries.
                yield return ReadPoint(tagId, pointId, tablePostfix, notTrendAttribuites);
            }
        }

        #region SQL query text

        private const string SelectTags = "SELECT IDTag, Name, Code FROM Tag";
        private const string SelectTagsWhere = "SELECT IDTag, Name, Code FROM Tag WHERE IDKeeper = @IDKeeper";
        private const string SelectTagIdByTagName = "SELECT IDTag FROM Tag WHERE Name = @Name";
        private const string SelectAttributes = "SELECT IDAttribute, Name, Trend, Type FROM Attribute WHERE IDTag = @IDTag";
        private const string SelectKeepers = "SELECT * FROM Keeper";
        private const string SelectKeeper = "SELECT IDKeeper FROM Keeper WHERE KeeperName = @KeeperName";
        private const string SelectPropertieValue = "SELECT PropertieValue FROM KeepersProperties WHERE IDKeeper = @IDKeeper AND PropertieName = @PropertieName";
        /// <summary>
        /// Open-ended range with only a start bound, used by the ReadPoints overload without
        /// endTime.
        /// </summary>
        private const string SelectPoints = "SELECT IDPoint, Quality, Timestamp, TimestampWT From @TableName WHERE IDTag = @IDTag AND @StartTimestamp <= Timestamp ORDER BY Timestamp @SortOrder";
        private const string SelectPointsTo = "SELECT IDPoint, Quality, Timestamp, TimestampWT From @TableName WHERE IDTag = @IDTag AND (@StartTimestamp <= Timestamp AND Timestamp <= @EndTimestamp) ORDER BY Timestamp @SortOrder";
        private const string SelectCountPoints = "SELECT TOP @Count IDPoint, Quality, Timestamp, TimestampWT From @TableName WHERE IDTag = @IDTag AND @StartTimestamp <= Timestamp ORDER BY Timestamp @SortOrder";
        private const string SelectCountPointsTo = "SELECT TOP @CountIDPoint, Quality, Timestamp, TimestampWT From @TableName WHERE IDTag = @IDTag AND (@StartTimestamp <= Timestamp AND Timestamp <= @EndTimestamp) ORDER BY Timestamp @SortOrder";
        private const string SelectAttribute = "SELECT IDAttribute, Value, Type, Timestamp, TimestampWT, Quality, Name FROM Attribute WHERE IDTag = @IDTag";
        /// <summary>
        /// OBJECT_ID resolves the name in the current database, and a non-zero count means the
        /// object exists.
        /// </summary>
        private const string SelectTableCount = "SELECT COUNT(*) FROM dbo.sysobjects WHERE id = OBJECT_ID(@TableName)";
        private const string SelectTrendAttributeCount = "SELECT Count(*) FROM Attribute WHERE IDTag = @IDTag AND Trend = 1";
        private const string SelectNoTrendAttribute = "SELECT IDAttribute, Value, Type, Timestamp, TimestampWT, Quality FROM Attribute WHERE IDTag = @IDTag AND Trend = 0";
        private const string SelectAttributesX = "SELECT IDAttribute, Value, EditedValue FROM @TableName WHERE IDPoint = @IDPoint";
        private const string SelectPoint = "SELECT Quality, Timestamp, TimestampWT FROM @TableName WHERE IDPoint = @IDPoint";
        /// <summary>
        /// Strict comparison: a point exactly at the bound is not a border point.
        /// </summary>
        private const string SelectMaxPoint = "SELECT TOP 1 IDPoint From @TableName WHERE IDTag = @IDTag AND @EndTimestamp > Timestamp ORDER BY Timestamp DESC";
        private const string SelectMaxPointAttribute = "SELECT TOP 1 p.IDPoint, p.IDTag, p.Quality, p.Timestamp, p.TimestampWT, f.Value, f.EditedValue FROM @TableName AS p "+
                                                        " JOIN @TabJoined AS f " +
                                                        " ON p.IDPoint = f.IDpoint "+ 
                                                        " WHERE (@EndTimestamp > p.Timestamp) AND (f.IDAttribute = @IDAttrVal) ORDER BY p.Timestamp DESC";
        private const string SelectMinPoint = "SELECT TOP 1 IDPoint From @TableName WHERE IDTag = @IDTag AND @StartTimestamp < Timestamp ORDER BY Timestamp ASC";
        private const string SelectMinPointAttribute = "SELECT TOP 1 p.IDPoint, p.IDTag, p.Quality, p.Timestamp, p.TimestampWT, f.Value, f.EditedValue FROM @TableName AS p " +
                                                        " JOIN @TabJoined AS f " +
                                                        " ON p.IDPoint = f.IDpoint " +
                                                        " WHERE (@StartTimestamp < p.Timestamp) AND (f.IDAttribute = @IDAttrVal) ORDER BY p.Timestamp ASC";
        private const string SelectPointAttribute = "SELECT TOP @Count p.IDPoint, p.IDTag, p.Quality, p.Timestamp, p.TimestampWT, f.Value, f.EditedValue FROM @TableName AS p "+
                                                    " JOIN @TabJoined AS f " +
                                                    " ON p.IDPoint = f.IDpoint "+
														" WHERE (p.Timestamp >= @StartTimestamp and p.Timestamp <= @EndTimestamp) AND (f.IDAttribute = @IDAttrVal) ORDER BY p.Timestamp @SortOrder";
        private const string SelectIdPoints = "SELECT TOP @Count IDPoint From @TableName WHERE IDTag = @IDTag AND (@StartTimestamp <= Timestamp AND Timestamp <= @EndTimestamp) ORDER BY Timestamp @SortOrder";
        private const string SelectCountKeepersProperties = "SELECT COUNT(*) FROM KeepersProperties WHERE IDKeeper=@IDKeeper AND PropertieName=@PropertieName";
        private const string SelectKeepersProperties = "SELECT * FROM KeepersProperties";
        private const string SelectKeepersPropertiesWhere = "SELECT * FROM KeepersProperties WHERE IDKeeper = @IDKeeper";
        
        private const string SelectAllTags = "SELECT * FROM Tag";
        private const string SelectAllAttributes = "SELECT * FROM Attribute";
        
        private const string SelectTableList = "SELECT * FROM TableList";

        private const string SelectStartDate = "SELECT StartDate FROM TableList ORDER BY StartDate ASC";

        private const string InsertKeeper = "INSERT INTO Keeper(KeeperName) VALUES(@KeeperName) SELECT @@IDENTITY AS 'Identity'";
        private const string InsertAttribute = "INSERT INTO Attribute (IDTag, Name, Trend, Type) VALUES (@IDTag,@Name,@Trend,@Type) SELECT @@IDENTITY AS 'Identity'";
        private const string InsertTagQ = "INSERT INTO Tag (Name, Code, IDKeeper) VALUES (@Name,@Code,@IDKeeper) SELECT @@IDENTITY AS 'Identity'";
        private const string InsertKeepersProperties = "INSERT INTO KeepersProperties(IDKeeper, PropertieName, PropertieValue) VALUES(@IDKeeper, @PropertieName, @PropertieValue)";
        /// <summary>
        /// TABLOCKX locks TableList exclusively until the surrounding transaction ends.
        /// </summary>
        private const string InsertIntoTableList = "INSERT INTO TableList WITH(TABLOCKX) (TableName, StartDate, EndDate) VALUES(@TableName, @StartDate, @EndDate)";
        private const string InsertIntoKeepersProperties = "INSERT INTO KeepersProperties(IDKeeper , PropertieName , PropertieValue) VALUES(@IDKeeper, @PropertieName, @PropertieValue)";

        private const string InsertIntoPoint = "INSERT INTO @TableName(IDtag, Timestamp, TimestampWT, Quality) VALUES (@IDTag,@Timestamp,@TimestampWT,@Quality) SELECT @@IDENTITY AS 'Identity'";
        private const string InsertIntoAttribute = "INSERT INTO @TableName (IDAttribute, IDpoint, Value) VALUES(@IDattribute, @IDPoint, @Value)";

        private const string UpdateTag = "UPDATE Tag SET Code = @Code WHERE IDTag = @IDTag";
        private const string UpdateAttribute = "UPDATE Attribute SET Trend = @Trend, Type = @Type WHERE IDattribute = @IDattribute";

        private const string UpdateInPoint = "UPDATE @TableName SET Quality = @Quality WHERE IDPoint = @IDPoint";
        /// <summary>
        /// Editing a trend value leaves Value untouched and writes only EditedValue of the one row
        /// for that attribute and point.
        /// </summary>
        private const string UpdateEditedValue = "UPDATE @TableName SET EditedValue = @Value WHERE IDAttribute = @IDattribute AND IDPoint = @IDPoint";
        /// <summary>
        /// Overwrites the current value, its timestamps and its quality in Attribute. Used both
        /// when writing points and when editing non-trend attributes.
        /// </summary>
        private const string UpdateAttributeX = "UPDATE Attribute SET Value = @Value, Timestamp = @Timestamp, TimestampWT = @TimestampWT, Quality = @Quality WHERE IDattribute = @IDattribute";
        private const string UpdateKeepersProperties = "UPDATE KeepersProperties SET PropertieValue=@PropertieValue WHERE IDKeeper=@IDKeeper AND PropertieName=@PropertieName";

        #region Name parameter

        private const string SortOrderParameterName    = "@SortOrder";
        private const string StartDateParameterName    = "@StartDate";
        private const string EndDateParameterName      = "@EndDate";
        private const string ValueParameterName        = "@Value";
        private const string NameParameterName         = "@Name";
        private const string IdKeeperParameterName     = "@IDKeeper";
        private const string PropertieValueParameterName = "@PropertieValue";
        private const string PropertieNameParameterName = "@PropertieName";
        private const string IdAttrParameterName       = "@IDattribute";
        private const string TypeParameterName         = "@Type";
        private const string QualityParameterName      = "@Quality";
        private const string TrendParameterName        = "@Trend";
        /// <summary>
        /// Serves as a text placeholder in the query templates and as a real parameter in the
        /// OBJECT_ID lookup and the TableList insert.
        /// </summary>
        private const string TableNameParameterName    = "@TableName";
        private const string CountRecords              = "@Count";
        private const string DateTimeStartCleanDBParameterName = "@Count";
        private const string IdTagParameterName        = "@IDTag";
        private const string KeeperNameParameterName   = "@KeeperName";
        private const string IdPointParameterName      = "@IDPoint";
        private const string StartTimestampParameterName = "@StartTimestamp";
        private const string EndTimestampParameterName = "@EndTimestamp";
        private const string CodeParameterName         = "@Code";
        private const string TimestampParameterName    = "@Timestamp";
        private const string TimestampWTParameterName  = "@TimestampWT";

        public const string SqlParamObjectName = "@ObjectName";
        public const string SqlParamObjectType = "@ObjectType";
        #endregion

        private const string CreateDataBase = "CREATE DATABASE @DBName";
        private const string UseDataBase = "USE @DBName";
        private const string AlterDataBase = @"ALTER DATABASE @DBName SET RECOVERY SIMPLE";
        private const string AlterDataBaseSetFileGrowth = @"ALTER DATABASE @DBName MODIFY FILE ( NAME = @DBName, SIZE = 128MB , MAXSIZE = UNLIMITED, FILEGROWTH = 128MB )";
        private const string AlterDataBaseSetFileLogGrowth = @"ALTER DATABASE @DBName MODIFY FILE ( NAME = @DBName_log, SIZE = 128MB , MAXSIZE = 2097152MB, FILEGROWTH = 10% )";
        private const string DbNameParameterName       = "@DBName";

        #endregion

        /// <summary>
        /// Created once in the constructor and shared by every query; Initialize and CheckStructure
        /// change its connection string.
        /// </summary>
        private readonly MsSqlDbHelper m_dbHelper;
        /// <summary>
        /// Database identity of the registered keeper, -1 until RegisterDataKeeper. Used for tag
        /// inserts, properties and cleanup.
        /// </summary>
        private int m_keeperID;
        /// <summary>
        /// Tags of the registered keeper by name. Filled by PrepareForInsertTags and read by
        /// InsertTagWith; null until then.
        /// </summary>
        private Dictionary<string, KeeperTag> m_keeperTags;

        // Хранимая процедура.
        public static string GetSqlStoredProcedures()
        {
            // Reads the stored procedure script from a Scripts folder one level above the
            // application's startup directory. Any read error is logged and yields an empty
            // string, which CreateTables turns into no batches.
            try
            {
                return System.IO.File.ReadAllText(System.IO.Path.Combine(Application.StartupPath, @"..\Scripts\SPWT12.sql"));
            }
            catch (Exception exception)
            {
                Log.System.TraceData(TraceEventType.Error, 0, exception);
                return string.Empty;
            }
        }
        
        /// <summary>
        /// Хранимая процедура
        /// </summary>
        /// <returns></returns>
        public static string GetSqlStoredProcedureUpdateDB()
        {
            try
            {
                // Same pattern for the UpdateToWT17.sql script: an error is logged and gives an
                // empty string.
                return System.IO.File.ReadAllText(System.IO.Path.Combine(Application.StartupPath, @"..\Scripts\UpdateToWT17.sql"));
            }
            catch (Exception e)
            {
                Log.System.TraceData(TraceEventType.Error, 0, e);
                return string.Empty;
            }
        }

        #region Settings

        /// <summary>
        /// Option keys understood by LoadSettings; the Type option decides whether cleanup is
        /// enabled.
        /// </summary>
        public const string TypeAttributeName = "Type";
        public const string KeepingDepthValueAttributeName = "KeepingDepthValue";
        public const string KeepingDepthUnitAttributeName = "KeepingDepthUnit";
        public const string RepeatCleanDBValueAttributeName = "RepeatCleanDBValue";
        public const string RepeatCleanDBUnitAttributeName = "RepeatCleanDBUnit";
        public const string DateTimeStartCleanDBAttributeName = "DateTimeStartCleanDB";
        public const string ConnectionTimeoutAttributeName = "ConnectionTimeout";

        /// <summary>
        /// Загружает параметры подключения.
        /// </summary>
        /// <param name="settings">Параметры.</param>
        private void LoadSettings(string settings)
        {
            // SettingsHelper parses the serialized settings string.
            SettingsHelper settingsHelper = new SettingsHelper(settings);
            // Settings saved for another storage version are ignored as a whole, ConnectionTimeout
            // included.
            if (!settingsHelper.StorageVersion.Equals(KeeperVersion))
            {
                return;
            }
	        // A missing Type option leaves the cleanup settings unchanged, and so does any value
	        // other than "0" or "1".
	        if(settingsHelper.GetOptionsValue(TypeAttributeName) != null)
	        {
                switch (settingsHelper.GetOptionsValue(TypeAttributeName))
                {
                    case "0":
                        m_isCanDelete = false;
                        break;
                    case "1":
                        m_isCanDelete = true;
                        // With cleanup enabled all five values are required. Int32.Parse and
                        // DateTime.Parse throw on a missing or malformed option, leaving the
                        // fields set so far in place. DateTime.Parse uses the current culture.
                        m_keepingDepthValue = Int32.Parse(settingsHelper.GetOptionsValue(KeepingDepthValueAttributeName));
                        m_keepingDepthUnit = Int32.Parse(settingsHelper.GetOptionsValue(KeepingDepthUnitAttributeName));
                        m_repeatCleanDBValue = Int32.Parse(settingsHelper.GetOptionsValue(RepeatCleanDBValueAttributeName));
                        m_repeatCleanDBUnit = Int32.Parse(settingsHelper.GetOptionsValue(RepeatCleanDBUnitAttributeName));
                        // This is the first scheduled cleanup time; DeletePoint computes the later
                        // ones.
                        m_nextDateTimeStartCleanDB = DateTime.Parse(settingsHelper.GetOptionsValue(DateTimeStartCleanDBAttributeName));                        
                        break;
                }
	        }
	        const string name = ConnectionTimeoutAttributeName;
            int timeout;
	        // ConnectionTimeout is optional and silently ignored when it does not parse as an int.
	        if (settingsHelper.IsOptionExists(name) && Int32.TryParse(settingsHelper.GetOptionsValue(name), out timeout))
	        {
		        m_connectionTimeout = timeout;
	        }
        }

        #endregion

        #region Checks

        /// <summary>
        /// Значение идентификатора хранителя в этой версии исторической базы.
        /// </summary>
        public const string KeeperVersion = "MSSQLWT12"; 

        //Timeout для увеличения производительности при записи данных в БД.
        private const int ConnectionTimeoutForWriteData = 60;

        /// <summary>
        /// Keeping depth amount, -1 until a cleanup-enabled setting is loaded. DeletePoint passes
        /// it with m_keepingDepthUnit to compute the deletion cutoff, while WritePoint counts it in
        /// days.
        /// </summary>
        private int m_keepingDepthValue;
        /// <summary>
        /// False unless the settings Type is "1". It gates both CleanDB and the scheduled cleanup
        /// in WritePoint.
        /// </summary>
        private bool m_isCanDelete;
        /// <summary>
        /// Length of the cleanup repeat period; UnitTimeTools.NextStartDate combines it with
        /// m_repeatCleanDBUnit after each successful cleanup.
        /// </summary>
        private int m_repeatCleanDBValue;
        private int m_repeatCleanDBUnit;
        //Value - Дата и время для отсчета стирания
        private DateTime m_nextDateTimeStartCleanDB;
        /// <summary>
        /// Unit code for m_keepingDepthValue, interpreted by UnitTimeTools.
        /// </summary>
        private int m_keepingDepthUnit;

        /// <summary>
        /// Passed to OpenConnection by the write path and the tag reads.
        /// </summary>
        private int m_connectionTimeout;

        /// <summary>
        /// Проверяет что нужный хранитель зарегистрирован в базе.
        /// </summary>
        private void CheckKeeperId()
        {
            // Only the -1 sentinel is rejected; any other value counts as registered.
            if (m_keeperID == -1)
            {
                throw new ArgumentException("Keeper not registered");
            }
        }

        /// <summary>
        /// Проверяет наличие базы данных, и при необходимости создает новую базу.
        /// </summary>
        /// <param name="createIfNotExist">при необходимости создавать новую базу.</param>
        /// <returns></returns>
        private bool IsDataBaseExist(bool createIfNotExist)
        {
            // The helper decides whether the database exists, using its connection string.
            bool dataBaseExist = m_dbHelper.IsDataBaseExist();
            if (!dataBaseExist)
            {
                if (createIfNotExist)
                {
                    // The database name is taken from Initial Catalog of the current connection
                    // string.
                    SqlConnectionStringBuilder queryString = new SqlConnectionStringBuilder(ConnectionString);
                    string dbName = queryString.InitialCatalog;
                    string[] commands = new[] { CreateDataBase, UseDataBase, AlterDataBase, AlterDataBaseSetFileGrowth, AlterDataBaseSetFileLogGrowth };
                    List<string> resultCommands = new List<string>();
                    foreach (string command in commands)
                    {
                        // Text replacement turns CREATE DATABASE @DBName into CREATE DATABASE
                        // Archive for catalog Archive, with the name inserted unquoted.
                        resultCommands.Add(command.Replace(DbNameParameterName, dbName));   
                    }
                    // Creates the database, switches to it, sets simple recovery, sets 128 MB
                    // initial size and growth for the data file, then sizes the log file.
                    m_dbHelper.ExecuteNonQuery(false, resultCommands, null);
                    dataBaseExist = true;
                }
            }
            return dataBaseExist;
        }

        /// <summary>
        /// Ascending first-of-month start dates of the registered months. CheckTables,
        /// CreateArhiveTables and CheckTableStructure share it, and FillArhiveTableList refreshes
        /// it from TableList.
        /// </summary>
        private readonly List<DateTime> m_tablesName;

        private bool CheckTables(DateTime pointTime)
        {
            // Matches only because TableList stores the month's first day at midnight, as
            // CreateArhiveTables writes it. Example: any pointTime in March 2024 matches the entry
            // 2024-03-01 00:00.
            return (m_tablesName.Contains(GetStartTime(pointTime)));
        }

        #endregion

        #region Names

        /// <summary>
        /// Postfix of the monthly tables: the year followed by the month number without padding,
        /// both taken from the value GetSQLServerTime returns. A time it maps into March 2024 gives
        /// "20243", and one in November 2024 gives "202411".
        /// </summary>
        private static string GetTableTimeFormat(DateTime pointTime)
        {
            DateTime preformerTime = MSSQLWTStorageTools.GetSQLServerTime(pointTime);
            return string.Format("{0}{1}", preformerTime.Year, preformerTime.Month);
        }

        /// <summary>
        /// Replaces the contents of tables with the StartDate values from TableList, oldest first.
        /// Results are gathered in a temporary list, so a database error is logged and leaves the
        /// list as it was.
        /// </summary>
        private void FillArhiveTableList(List<DateTime> tables)
        {
            Constraints.CheckNotNull(tables, "tables");
            try
            {
                List<DateTime> timeTables = new List<DateTime>();
                IEnumerable<object[]> data = m_dbHelper.ExecuteReader(SelectStartDate, null);
                foreach(object[] time in data)
                {
                    timeTables.Add((DateTime) time[0]);
                }
                tables.Clear();
                tables.AddRange(timeTables);
            }
            catch (DbException exception)
            {
                DBEnvironment.Instance.WriteException(exception);
            }
        }

        #endregion

        /// <summary>
        /// Последний номер месяца
        /// </summary>
        private int m_lastMonthNumber;
        /// <summary>
        /// Points stamped before this cutoff are not written. It stays at DateTime.MinValue until
        /// the first month rollover after a keeping depth was loaded.
        /// </summary>
        private DateTime m_keepingDepthDate;

        #region  Write Point

        /// <summary>
        /// Produces one UpdateAttributeX per attribute, stamped with the point's times and quality,
        /// so the Attribute table keeps the latest value of each listed attribute. Lazy and static:
        /// nothing runs until the caller executes each pair.
        /// </summary>
        private static IEnumerable<KeyValuePair<string, IEnumerable<SqlParameterInfo>>> UpdateAttributes(PointInfo point, IEnumerable<AttributeInfo> attributeInfos)
        {
            foreach (AttributeInfo attribute in attributeInfos)
            {
                SqlParameterInfo[] prms = new[]
                                              {
                                                  new SqlParameterInfo(ValueParameterName, SqlDbType.Variant, attribute.Value),
                                                  new SqlParameterInfo(TimestampParameterName, SqlDbType.DateTime, point.TimeStamp),
                                                  new SqlParameterInfo(TimestampWTParameterName, SqlDbType.DateTime, point.TimeStampWT),
                                                  new SqlParameterInfo(QualityParameterName, SqlDbType.Float, point.Quality),
                                                  new SqlParameterInfo(IdAttrParameterName, SqlDbType.Int, attribute.ID)
                                              };
                yield return new KeyValuePair<string, IEnumerable<SqlParameterInfo>>(UpdateAttributeX, prms);
            }
        }

        /// <summary>
        /// Inserts one point row into the month table of point.TimeStamp and returns its identity.
        /// Returns -1 when the tag already has a point at that timestamp (error 2601) or when no
        /// identity came back; other SQL errors propagate.
        /// </summary>
        private long InsertPoint(SqlCommand command, int tagId, PointInfo point)
        {
            long pointID;
            try
            {
                string pointTableName = "Point_" + GetTableTimeFormat(point.TimeStamp);
                SqlParameterInfo[] insertPointParameters = new[]
                                                        {
                                                            new SqlParameterInfo(IdTagParameterName, SqlDbType.Int, tagId),
                                                            new SqlParameterInfo(TimestampParameterName, SqlDbType.DateTime, point.TimeStamp),
                                                            new SqlParameterInfo(TimestampWTParameterName, SqlDbType.DateTime, point.TimeStampWT),
                                                            new SqlParameterInfo(QualityParameterName, SqlDbType.Float, point.Quality)
                                                        };

                // The command and its transaction are shared by the whole record, so the
                // parameters are cleared before each statement.
                command.CommandText = InsertIntoPoint.Replace(TableNameParameterName, pointTableName);

                command.Parameters.Clear();
                foreach (SqlParameterInfo parameter in insertPointParameters)
                {
                    command.Parameters.Add(parameter.Make());
                }

                object newPointId = command.ExecuteScalar();
                // -1 for a null identity, the same marker as for a duplicate.
                pointID = !m_dbHelper.CheckValueNull(newPointId) ? Convert.ToInt64(newPointId) : -1;
            }
            catch (SqlException exception)
            {
                // 2601 is SQL Server's error number for a duplicate key in a unique index, here
                // IX_IDTag_TimeStamp. The code does not roll back for it and goes on with the
                // record's next point.
                if (exception.Number.Equals(DUPLICATE_INDEX))
                {
                    pointID = -1;
                }
                else
                {
                    throw;
                }
            }
            return pointID;
        }

        /// <summary>
        /// SQL Server error number for inserting a duplicate key row into a unique index.
        /// </summary>
        private const int  DUPLICATE_INDEX = 2601;

        /// <summary>
        /// Writes one record in its own transaction: trend points with their per-type values, then
        /// the current values in Attribute. Any DbException rolls the record back and is rethrown
        /// as a CompoundException, which WritePoint(List) collects.
        /// </summary>
        private void WritePoint(SqlConnection sqlConnection, StorageSavedData savedData)
        {
            SqlTransaction sqlTransaction = null;
            try
            {
                sqlTransaction = sqlConnection.BeginTransaction();
                using (SqlCommand command = new SqlCommand(string.Empty, sqlConnection, sqlTransaction))
                {
                    // Point rows are written only for tags with trend attributes. Other tags only
                    // update their current attribute values below.
                    if (savedData.Tag.KeeperTagInfo.IsHaveTrendAttribute)
                    {
                        int ind = -1;
                        for (int i = 0; i < savedData.Points.Count; i++)
                        {
                            PointInfo point = savedData.Points[i];
                            // The month tables must exist: the cache is checked first, and
                            // CreateArhiveTables creates the tables when they are missing. A point
                            // whose month cannot be created is skipped without an error.
                            if (CheckTables(point.TimeStamp) || CreateArhiveTables(point.TimeStamp))
                            {
                                // Points older than the keeping-depth cutoff are dropped silently.
                                if (m_keepingDepthDate <= point.TimeStamp)
                                {
                                    // ind remembers the last point that passed both checks,
                                    // including one rejected below as a duplicate; that point
                                    // supplies the current values.
                                    ind = i;
                                    long pointID = InsertPoint(command, savedData.Tag.ID, point);
                                    // A duplicate is logged, and its attribute values are not
                                    // written.
                                    if (pointID.Equals(-1))
                                    {
                                        DataBaseLog.Trace.TraceData(TraceEventType.Error, 0,
                                            string.Format("Дублирующая точка, ID:{0}, время_точки:{1}", savedData.Tag.ID, point.TimeStamp));
                                    }
                                    else
                                    {
                                        foreach (AttributeInfo attributeInfo in point.TrendAttribute)
                                        {
                                            // Each value goes to the table of its type family for
                                            // the point's month, named by
                                            // WTStorageTools.GetValueTableName plus the month
                                            // postfix.
                                            string tableName = string.Format("{0}_{1}", WTStorageTools.GetValueTableName(KeeperVersion, attributeInfo.Type), GetTableTimeFormat(point.TimeStamp));
                                            command.CommandText = InsertIntoAttribute.Replace(TableNameParameterName, tableName);
                                            command.Parameters.Clear();
                                            command.Parameters.Add(new SqlParameter(IdAttrParameterName, attributeInfo.ID));
                                            command.Parameters.Add(new SqlParameter(IdPointParameterName, pointID));
                                            command.Parameters.Add(new SqlParameter(ValueParameterName, attributeInfo.Value));
                                            command.ExecuteNonQuery();
                                        }
                                    }
                                }
                            }
                        }

                        // The current values in Attribute come from the last accepted point in
                        // list order, which is not necessarily the one with the latest timestamp.
                        if (ind != -1)
                        {
                            PointInfo point = savedData.Points[ind];
                            foreach (KeyValuePair<string, IEnumerable<SqlParameterInfo>> update in UpdateAttributes(point, point.TrendAttribute))
                            {
                                command.CommandText = update.Key;
                                command.Parameters.Clear();
                                foreach (SqlParameterInfo parameter in update.Value)
                                {
                                    command.Parameters.Add(parameter.Make());
                                }
                                command.ExecuteNonQuery();

                            }
                        }
                    }
                    // Non-trend attributes are stamped with the record's last point, so Points
                    // must not be empty when Attributes is not; indexing an empty Points list
                    // throws here.
                    if (savedData.Attributes.Count > 0)
                    {
                        PointInfo point = savedData.Points[savedData.Points.Count - 1];
                        foreach (KeyValuePair<string, IEnumerable<SqlParameterInfo>> update in UpdateAttributes(point, savedData.Attributes))
                        {
                            command.CommandText = update.Key;
                            command.Parameters.Clear();
                            foreach (SqlParameterInfo parameter in update.Value)
                            {
                                command.Parameters.Add(parameter.Make());
                            }
                            command.ExecuteNonQuery();
                        }
                    }
                    // The commit happens only after every statement of the record has succeeded.
                    sqlTransaction.Commit();
                }
            }
            catch (DbException exception)
            {
                // The original error is kept first, followed by any failure during rollback or
                // disposal, so none of them is lost.
                CompoundException exceptionCompound = new CompoundException(); exceptionCompound.Add(exception);
                try
                {
                    if (sqlTransaction != null)
                    {
                        sqlTransaction.Rollback();
                    }
                }
                catch (DbException ex)
                {
                    exceptionCompound.Add(ex);
                }
                try
                {
                    if (sqlTransaction != null)
                    {
                        sqlTransaction.Dispose();
                        sqlTransaction = null;
                    }
                }
                catch (Exception ex)
                {
                    exceptionCompound.Add(ex);
                }
                // Thrown so WritePoint(List) records the failure and keeps the record for the
                // caller.
                throw exceptionCompound;
            }
            finally
            {
                // Disposes the transaction after a commit and after errors that are not a
                // DbException; disposing an uncommitted SqlTransaction rolls it back. The catch
                // path has already disposed the transaction and set it to null.
                if (sqlTransaction != null)
                {
                    sqlTransaction.Dispose();
                }
            }
        }

        /// <summary>
        /// Deletes this keeper's data older than the keeping depth by calling the DeleteData stored
        /// procedure on a connection of its own, then schedules the next cleanup.
        /// </summary>
        private void DeletePoint()
        {
            using (SqlConnection connection = new SqlConnection(m_dbHelper.ConnectionString))
            {
                using(SqlCommand command = new SqlCommand(string.Empty, connection))
                {
                    // UnitTimeTools computes the cutoff from the configured unit and amount.
                    DateTime dateKeeping = UnitTimeTools.GetKeepingDepthdate(m_keepingDepthUnit, m_keepingDepthValue);
                    // The keeper ID and the cutoff, converted to an SQL literal by
                    // ConvertDateTimeToString, are written into the command text as positional
                    // arguments.
                    command.CommandText = string.Format(" DeleteData {0}, {1} ", m_keeperID, _storageTool.ConvertDateTimeToString(dateKeeping));
                    try
                    {
                        command.Connection.Open();
                        command.ExecuteNonQuery();
                    }
                    catch (DbException exception)
                    {
                        DBEnvironment.Instance.WriteException(exception);
                        // On failure the schedule is not advanced, so the next WritePoint past the
                        // old time tries again.
                        return;
                    }
                    finally
                    {
                        command.Connection.Close();
                    }
                }
            }   
            // The next run is computed from the current local time, not from the previous
            // schedule.
            m_nextDateTimeStartCleanDB = UnitTimeTools.NextStartDate(m_repeatCleanDBUnit, m_repeatCleanDBValue, DateTime.Now);
            // GetSettingsControl builds a new control, so the date goes to that new instance. The
            // as-cast skips the update for any other control type.
            WTStorage12SettingsControl wtSettingsVer12 = GetSettingsControl() as WTStorage12SettingsControl;
            if (wtSettingsVer12 != null)
            {
                wtSettingsVer12.UpdateDTPickerData(m_nextDateTimeStartCleanDB);
            }  
        }

        /// <summary>
        /// Exposes the schedule as loaded by LoadSettings or advanced by DeletePoint.
        /// </summary>
        public DateTime GetDateTimeNextStartCleanDb()
        {
            return m_nextDateTimeStartCleanDB;
        }

        #endregion
        
        #region IWTStorageEditor Implementation

        /// <summary>
        /// Same value as StorageNumber.
        /// </summary>
        public string ReadonlyKeeperVersion
        {
            get { return KeeperVersion; }
        }

        /// <summary>
        /// Rewrites only the Quality of the point row, in the month table of point.TimeStamp.
        /// </summary>
        private void UpdatePoint(StorageSavedPoint point)
        {
            string tableName = "Point_" + GetTableTimeFormat(point.TimeStamp);
            SqlParameterInfo[] prms = new[]
                                          {
                                              new SqlParameterInfo(QualityParameterName, SqlDbType.Float, point.Quality),
                                              new SqlParameterInfo(IdPointParameterName, SqlDbType.BigInt, point.ID)
                                          };
            string query = UpdateInPoint.Replace(TableNameParameterName, tableName);
            m_dbHelper.ExecuteNonQuery(query, prms);
        }

        private void UpdateAttributes(StorageSavedPoint point)
        {
            foreach (StorageSavedAttribute attribute in point.Attributes)
            {
                string tableName = string.Format("{0}_{1}", WTStorageTools.GetValueTableName(KeeperVersion, attribute.Type), GetTableTimeFormat(point.TimeStamp));
                SqlParameterInfo[] prms = new[]
                                              {
                                                  new SqlParameterInfo(ValueParameterName, WTStorageTools.GetSqlDbType(attribute.Type), attribute.EditedValue),
                                                  new SqlParameterInfo(TimestampParameterName, SqlDbType.DateTime, attribute.Timestamp),
                                                  new SqlParameterInfo(TimestampWTParameterName, SqlDbType.DateTime, attribute.TimestampWT),
                                                  new SqlParameterInfo(QualityParameterName, SqlDbType.Float, attribute.Quality),
                                                  new SqlParameterInfo(IdAttrParameterName, SqlDbType.Int, attribute.ID),
                                                  new SqlParameterInfo(IdPointParameterName, SqlDbType.BigInt, point.ID),
                                              };
                // attribute.Trend decides between editing EditedValue in the value table and
                // overwriting the current row in Attribute.
                string query = (attribute.Trend) ? UpdateEditedValue : UpdateAttributeX;
                query = query.Replace(TableNameParameterName, tableName);
                m_dbHelper.ExecuteNonQuery(query, prms);
            }
        }

        /// <summary>
        /// Adds every value row of the point from the four type tables of the month, marking each
        /// one as trend and typing it by the table index. Each table costs one query.
        /// </summary>
        private void ReadAttributes(StorageSavedPoint point, string tablePostfix)
        {
            for (int i = 0; i < 4; i++)
            {
                string formatTableName = string.Format("{0}_{1}", WTStorageTools.GetValueTableName(KeeperVersion, (KeeperValueType)i), tablePostfix);
                SqlParameterInfo[] prms = new[]
                               {
                                   new SqlParameterInfo(IdPointParameterName, SqlDbType.BigInt, point.ID)
                               };
                string query = SelectAttributesX.Replace(TableNameParameterName, formatTableName);
                foreach (object[] dataInDataBase in m_dbHelper.ExecuteReader(600, query, prms))
                {
                    StorageSavedAttribute attribute = new StorageSavedAttribute((int)dataInDataBase[0], dataInDataBase[1], dataInDataBase[2]);
                    attribute.Trend = true;
                    attribute.Type = (KeeperValueType)i;
                    point.Attributes.Add(attribute);
                }
            }
        }

        /// <summary>
        /// A tag is a trend tag when at least one of its attributes has Trend = 1; such tags keep
        /// their history in the monthly tables.
        /// </summary>
        private bool IsTrendTag(int tagID)
        {
            SqlParameterInfo[] prms = new[] { new SqlParameterInfo(IdTagParameterName, SqlDbType.Int, tagID) };
            return Convert.ToInt32(m_dbHelper.ExecuteScalar(600, SelectTrendAttributeCount, prms)) > 0;
        }

        /// <summary>
        /// Returns the current values of the tag's non-trend attributes. Rows with a null Value are
        /// skipped, and DateTime-type values are converted by MSSQLWTStorageTools.TryParse when
        /// possible.
        /// </summary>
        private IEnumerable<StorageSavedAttribute> GetNoTrendAttributes(int tagID)
        {
            List<StorageSavedAttribute> result = new List<StorageSavedAttribute>();
            SqlParameterInfo[] prms = new[] { new SqlParameterInfo(IdTagParameterName, SqlDbType.Int, tagID) };
            foreach (object[] atribute in m_dbHelper.ExecuteReader(SelectNoTrendAttribute, prms))
            {
                object data = atribute[1];
                if (!m_dbHelper.CheckValueNull(data))
                {
                    StorageSavedAttribute nonTrendAttribute;
                    KeeperValueType type = (KeeperValueType)((int)atribute[2]);
                    int intResult = (int) (atribute[0]);
                    DateTime dateResult;
                    // A stored value that cannot be parsed is kept as the raw object, still typed
                    // DateTime.
                    if (type == KeeperValueType.DateTime && 
                        MSSQLWTStorageTools.TryParse(data, out dateResult))
                    {
                        nonTrendAttribute = new StorageSavedAttribute(intResult, dateResult);
                    }
                    else
                    {
                        nonTrendAttribute = new StorageSavedAttribute(intResult, data);
                    }
                    nonTrendAttribute.Type = type;
                    nonTrendAttribute.Trend = false;
                    nonTrendAttribute.Timestamp = (DateTime)atribute[3];
                    nonTrendAttribute.TimestampWT = (DateTime)atribute[4];
                    nonTrendAttribute.Quality = Convert.ToDouble(atribute[5]);
                    result.Add(nonTrendAttribute);
                }

            }
            return result;
        }

        /// <summary>
        /// Returns all attributes of the tag whose stored Value is not null, trend ones included,
        /// each marked Trend = false and carrying its Name. ReadLastPoint relies on that Name.
        /// </summary>
        public IEnumerable<StorageSavedAttribute> GetAttributes(int tagID)
        {
            List<StorageSavedAttribute> result = new List<StorageSavedAttribute>();
            SqlParameterInfo[] prms = new[] { new SqlParameterInfo(IdTagParameterName, SqlDbType.Int, tagID) };
            foreach (object[] atribute in m_dbHelper.ExecuteReader(SelectAttribute, prms))
            {
                object data = atribute[1];
                if (!m_dbHelper.CheckValueNull(data))
                {
                    StorageSavedAttribute nonTrendAttribute;
                    KeeperValueType type = (KeeperValueType)((int)atribute[2]);
                    int intResult = (int)(atribute[0]);
                    DateTime dateResult;
                    if (type == KeeperValueType.DateTime &&
                        MSSQLWTStorageTools.TryParse(data, out dateResult))
                    {
                        nonTrendAttribute = new StorageSavedAttribute(intResult, dateResult);
                    }
                    else
                    {
                        nonTrendAttribute = new StorageSavedAttribute(intResult, data);
                    }
                    nonTrendAttribute.Type = type;
                    nonTrendAttribute.Trend = false;
                    nonTrendAttribute.Timestamp = (DateTime)atribute[3];
                    nonTrendAttribute.TimestampWT = (DateTime)atribute[4];
                    nonTrendAttribute.Quality = Convert.ToDouble(atribute[5]);
                    nonTrendAttribute.Name = (string)atribute[6];
                    result.Add(nonTrendAttribute);
                }
            }
            return result;
        }

        #endregion

        #region Get tables list

        /// <summary>
        /// Month postfixes from the month of startDateTime onward, in the order of tables, which is
        /// ascending when FillArhiveTableList filled it.
        /// </summary>
        private static List<string> GetTablePostfix(DateTime startDateTime, IEnumerable<DateTime> tables)
        {
            List<string> arhiveTablePostfix = new List<string>();
            DateTime startTime = GetStartTime(startDateTime);
            foreach (DateTime time in tables)
            {
                // Compares first-of-month dates, so a startDateTime late in a month still includes
                // that month.
                if (startTime <= time)
                {
                    arhiveTablePostfix.Add(GetTableTimeFormat(time));
                }
            }
            return arhiveTablePostfix;
        }

        /// <summary>
        /// Months between the two bounds inclusive, in either argument order. Example: bounds
        /// 2024-03-20 and 2024-01-05, with tables from December 2023 to April 2024, keep January,
        /// February and March.
        /// </summary>
        private static List<string> GetTablePostfix(DateTime startDateTime, DateTime endDateTime, IEnumerable<DateTime> tables)
        {
            List<string> arhiveTablePostfix = new List<string>();
            DateTime startTime = GetStartTime((endDateTime < startDateTime) ? endDateTime : startDateTime);
            DateTime endTime = GetStartTime((endDateTime < startDateTime) ? startDateTime : endDateTime);
            foreach (DateTime time in tables)
            {
                if (startTime <= time && time <= endTime)
                {
                    arhiveTablePostfix.Add(GetTableTimeFormat(time));
                }
            }
            return arhiveTablePostfix;
        }

        /// <summary>
        /// Uses the cached m_tablesName instead of a fresh list.
        /// </summary>
        private IEnumerable<string> GetTableMinPostfix(DateTime endDateTime)
        {
            return GetTableMinPostfix(endDateTime, m_tablesName);
        }

        /// <summary>
        /// Month postfixes up to and including the month of endDateTime, in ascending order;
        /// callers walk the list from its end to go back in time.
        /// </summary>
        private static List<string> GetTableMinPostfix(DateTime endDateTime, IEnumerable<DateTime> tables)
        {
            List<string> arhiveTablePostfix = new List<string>();
            DateTime endTime = GetStartTime(endDateTime);
            foreach (DateTime time in tables)
            {
                if (endTime >= time)
                {
                    arhiveTablePostfix.Add(GetTableTimeFormat(time));
                }
            }
            return arhiveTablePostfix;
        }

        /// <summary>
        /// Truncates to the first day of the month at midnight; for example, 2024-03-17 14:05 gives
        /// 2024-03-01 00:00. The result's Kind is Unspecified, whatever the input's Kind.
        /// </summary>
        private static DateTime GetStartTime(DateTime dateTime)
        {
            return new DateTime(dateTime.Year, dateTime.Month, 1, 0, 0, 0);
        }

        #endregion
    }
}
