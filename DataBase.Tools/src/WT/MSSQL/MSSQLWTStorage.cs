/*
 * Persists tag definitions, tag attributes and time-stamped data points in a SQL Server database
 * through SqlClient, and reads them back as KeeperTag and StorageSavedPoint objects. Each
 * operation that touches the database opens its own connection and releases it through using
 * blocks; iterators hold theirs until enumeration ends. Data lives in two parallel table sets, one
 * unprefixed and one prefixed with SQLQueryText.ODBPrefix, and the prefixed set is created,
 * checked, written and cleaned only while WorkMode is ODB_Work. The expected call order is
 * ConnectionString, then CreateDB or CheckDB, then RegisterDataKeeper, whose cached _keeperID
 * InsertTag requires and Clear checks before it purges points older than KeepingDepth days after
 * writes. Database errors are rethrown as DBQueryException or DBConnectionErrorException in many
 * methods, while CheckDB and ModifyPoints report them as false.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Globalization;
using System.Text;
using System.Windows.Forms;
using Ralvatix.TDS.Tools;
using Ralvatix.TDS.Tools.DataKeeper;
using Ralvatix.TDS.Tools.Exceptions;
using Ralvatix.TDS.Tools.LogSupport;
using DataBase.Tools.Exceptions;

namespace DataBase.Tools.WT.MSSQL
{
    /// <summary>
    /// работа с MS SQL
    /// </summary>
    internal class MSSQLWTStorage : IWTStorage
    {
        /// <summary>
        /// Максимальная длина строки запроса
        /// </summary>
        const int MaxQueryLength = 32000;                         // Должно быть 32000

        /// <summary>
        /// Пересоздание столбца таблицы без префикса
        /// </summary>
        const string RecreateColumnQuery = "\r\n\t\t\t\t\t\t\t\t\t\tIF OBJECT_ID('{0}.{1}') IS NOT NULL\r\n\t\t\t\t\t\t\t\t\t\t ALTER TABLE {0} DROP COLUMN {1}\r\n\t\t\t\t\t\t\t\t\t\tALTER TABLE {0} ADD {1} {2};\r\n\t\t\t\t\t\t\t";

        /// <summary>
        /// Пересоздание столбца таблицы с префиксом
        /// </summary>
        const string RecreatePrefixedColumnQuery = "\r\n\t\t\t\t\t\t\t\t\t\tIF OBJECT_ID('{0}{1}.{2}') IS NOT NULL\r\n\t\t\t\t\t\t\t\t\t\t ALTER TABLE {0}{1} DROP COLUMN {2}\r\n\t\t\t\t\t\t\t\t\t\tALTER TABLE {0}{1} ADD {2} {3} {4};\r\n\t\t\t\t\t\t\t";

        /// <summary>
        /// Строка подключения БД
        /// </summary>
        string _connectionString;

        /// <summary>
        /// Рабочий режим хранилища
        /// </summary>
        KeeperWorkMode _workMode;

        /// <summary>
        /// Формат чисел
        /// </summary>
        readonly NumberFormatInfo _numberInfo;

        /// <summary>
        /// Идентификатор хранилища в БД. Храниться кэширование
        /// </summary>
        int _keeperID = -1;

        /// <summary>
        /// Глубина подфильтрации
        /// </summary>
        int _keepingDepth = 30;

        /// <summary>
        /// Глубина подфильтрации ODB
        /// </summary>
        int _keepingDepthODB = 30;

        /// <summary>
        /// Количество записей, удаляемых за один запрос к БД, при очистке старых точек
        /// </summary>
        int _deletePointNumber = 1000;

        /// <summary>
        /// Инструмент, предоставляющий функции, полезные при записи/чтении данных
        /// </summary>
        MSSQLWTStorageTools _storageTool;

        /// <summary>
        /// Gates the purge of old points after writes and in CleanDB. It starts true and becomes
        /// false only when a depth setter receives 0 while the other depth is already 0; any
        /// positive depth turns it back on.
        /// </summary>
        bool _canDelete;

        /// <summary>
        /// Конструктор
        /// </summary>
        public MSSQLWTStorage()
        {
            // A fixed en-US number format with user overrides disabled, so Quality doubles are
            // written into SQL text with a '.' decimal separator whatever the thread culture is;
            // for example 0.75 stays "0.75" rather than "0,75".
            _numberInfo = new CultureInfo("en-US", false).NumberFormat;

            // Shared helper that turns DateTime values into the string literals embedded in every
            // INSERT, UPDATE, SELECT and DELETE built below, so all timestamps in this class go
            // through one format.
            _storageTool = new MSSQLWTStorageTools();

            // Both depths start at 30 days, so deletion is enabled from the start and stays so
            // until both are set to 0.
            _canDelete = true;
        }

        #region IWTStorage Members

        /// <summary>
        /// Строка подключения
        /// </summary>
        public string ConnectionString
        {
            set
            {
                // A null or empty value is ignored and the previous connection string is kept, so
                // a later empty assignment cannot clear an already working configuration.
                if (value != null && value.Length > 0)
                    _connectionString = value;
            }
            get
            {
                return _connectionString;
            }
        }

        /// <summary>
        /// Рабочий режим хранилища
        /// </summary>
        public KeeperWorkMode WorkMode
        {
            get
            {
                return _workMode;
            }
            set
            {
                // The mode is read at every operation rather than captured once, so changing it
                // between calls changes which table sets the next check, write, modify or clean
                // touches.
                _workMode = value;
            }
        }

        /// <summary>
        /// Количество записей, удаляемых за один запрос к БД, при очистке старых точек
        /// </summary>
        public int DeletePointNumber
        {
            get
            {
                return _deletePointNumber;
            }
            set
            {
                // Any value except Int32.MinValue, Int32.MaxValue and the current value is
                // accepted, including zero and negatives. Clear raises anything below 100 to 100,
                // so setting 20 still deletes up to 100 points per CleanDB call.
                if (value > Int32.MinValue && value < Int32.MaxValue && value != _deletePointNumber)
                {
                    _deletePointNumber = value;
                }
            }
        }

        /// <summary>
        /// Глубина подфильтрации
        /// </summary>
        public int KeepingDepth
        {
            get
            {
                return _keepingDepth;
            }
            set
            {
                // The depth is a number of days: Clear deletes points whose TimestampTDS is older
                // than now minus this many days. Out-of-range or unchanged values are ignored.
                if (value > Int32.MinValue && value < Int32.MaxValue && value != _keepingDepth)
                {
                    _keepingDepth = value;
                    // A positive depth always re-enables deletion; a value of 0 disables it only
                    // when the ODB depth is also 0, and a negative value leaves _canDelete as it
                    // is. Example: depth 0 with ODB depth 30 keeps _canDelete true, and Clear then
                    // skips the main tables only.
                    if (value > 0)
                    {
                        _canDelete = true;
                    }
                    else if (value == 0 && _keepingDepthODB == 0)
                    {
                        _canDelete = false;
                    }
                }
            }
        }

        /// <summary>
        /// Mirror of KeepingDepth for the ODB table set; it only has an effect in ODB_Work mode,
        /// where Clear uses it as the age limit in days for ODBPoint rows.
        /// </summary>
        public int KeepingDepthODB
        {
            get
            {
                return _keepingDepthODB;
            }
            set
            {
                if (value > Int32.MinValue && value < Int32.MaxValue && value != _keepingDepthODB)
                {
                    _keepingDepthODB = value;
                    // Same toggling rule as KeepingDepth, with the roles of the two depths
                    // swapped, so _canDelete is false only once both depths are exactly 0.
                    if (value > 0)
                    {
                        _canDelete = true;
                    }
                    else if (value == 0 && _keepingDepth == 0)
                    {
                        _canDelete = false;
                    }
                }
            }
        }

        /// <summary>
        /// Log sink used only by WriteMessageToLog; until Initialize is called it is null and
        /// errors that would be logged are dropped.
        /// </summary>
        private ILogSupport _logSupport;

        /// <summary>
        /// Инициализация
        /// </summary>
        /// <param name="logSupport">засеченный ILogSupport объект</param>
        public void Initialize(ILogSupport logSupport)
        {
            // Rejecting null here means that after a successful Initialize the log sink is always
            // present for WriteMessageToLog.
            if (logSupport == null)
                throw new ArgumentNullException("logSupport");
            _logSupport = logSupport;
        }


        /// <summary>
        /// Создать структуру БД, если её не существует
        /// </summary>
        public void CreateDB()
        {
            // если бд уже создана
            if (!DBExists())
            {
                // CreateDataBase is only attempted when DBExists reports the database missing;
                // DBExists also answers false on any DbException, so an unreachable server leads
                // here, and the bool result of CreateDataBase is not passed on to the caller.
                CreateDataBase();
            }
        }

        /// <summary>
        /// Удаление БД
        /// </summary>
        public void DeleteDB()
        {
            // Foreign keys of both table sets are dropped first, because the tables reference each
            // other (Point to Tag and Tag back to Point through IDlastpoint) and SQL Server will
            // not drop a table that a constraint still references. The DeleteTable template is
            // then run once without and once with the ODB prefix, whatever WorkMode is, all inside
            // one serializable transaction.
            using (SqlConnection sqlConnection = OpenConnection())
            {
                using (SqlTransaction sqlCommand = sqlConnection.BeginTransaction(IsolationLevel.Serializable))
                {
                    using (SqlCommand dbCommand = new SqlCommand(string.Empty, sqlConnection, sqlCommand))
                    {
                        try
                        {
                            // Удаление всех связей
                            DeleteRelation(string.Empty, dbCommand);
                            DeleteRelation(SQLQueryText.ODBPrefix, dbCommand);

                            // Удаление таблиц 
                            dbCommand.CommandText = string.Format(SQLQueryText.DeleteTable, string.Empty);
                            dbCommand.ExecuteNonQuery();
                            dbCommand.CommandText = string.Format(SQLQueryText.DeleteTable, SQLQueryText.ODBPrefix);
                            dbCommand.ExecuteNonQuery();
                            

                            // Подтверждение изменений в БД
                            sqlCommand.Commit();
                        }
                        catch (DbException ex)
                        {
                            // Rolling back restores the constraints and tables dropped so far,
                            // since SQL Server DDL is transactional, and the error is rethrown as
                            // DBQueryException with the original as inner exception.
                            if (sqlCommand != null)
                                sqlCommand.Rollback();
                            throw new DBQueryException(ex.Message, ex);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Проверить структуру БД
        /// </summary>
        /// <param name="restore"><see langword="true"/> - восстановить БД, если есть хоть одна ошибка<para/><see langword="false"/> - не пытатпься исправлять БД при наличии в ней ошибок</param>
        /// <returns><see langword="true"/> - только в том случае, если БД полностью соответствует <see cref="WTSQLQuery"/>. Игнорируются различия в типах столбцов, которые должны обеспечить возможность вмещения данных.</returns>
        public bool CheckDB(bool restore)
        {
            // если бд не создана
            if (!DBExists())
            {
                // When the database does not exist yet it is created with its full schema and the
                // creation result is returned directly, whatever the restore flag says.
                return CreateDataBase();
            }

            // Признак. на основании которого вернется результат проверки
            bool isTrueValue = true;

            // The inspection phase runs without a transaction and executes nothing that changes
            // the schema: each Check method only appends the DDL statements that would repair what
            // it found missing or mistyped.
            using (SqlConnection sqlConnection = OpenConnection())
            {
                using (SqlCommand sqlCommand = new SqlCommand(string.Empty, sqlConnection))
                {
                    SqlTransaction transaction = null;
                    try
                    {
                        // список sql запросов, который используется для восстановления БД
                        List<string> sqlQueryList = new List<string>();

                        // Keeper and KeepersProperties are checked only once and without a prefix,
                        // matching CreateTable, which creates these two tables only for the
                        // unprefixed set.
                        CheckKeeperTable(sqlCommand, sqlQueryList);
                        CheckKeeperOptionsTable(sqlCommand, sqlQueryList);

                        CheckTagTable(string.Empty, sqlCommand, sqlQueryList);
                        CheckAttributeTable(string.Empty, sqlCommand, sqlQueryList);
                        CheckPointTable(string.Empty, sqlCommand, sqlQueryList);
                        CheckValueIntTable(string.Empty, sqlCommand, sqlQueryList);
                        CheckValueFloatTable(string.Empty, sqlCommand, sqlQueryList);
                        CheckValueStringTable(string.Empty, sqlCommand, sqlQueryList);
                        CheckValueDateTimeTable(string.Empty, sqlCommand, sqlQueryList);

                        // CheckRelation reports only whether all expected foreign keys exist, so
                        // the "RelationError" marker is added to make the list non-empty and
                        // thereby trigger a repair; the marker itself is skipped when the list is
                        // executed.
                        if (!CheckRelation(string.Empty, sqlCommand))
                        {
                            sqlQueryList.Add("RelationError");
                        }

                        // The ODB table set is verified with the same checks, using the prefix so
                        // each Check method looks up and rebuilds the prefixed table names.
                        if (_workMode == KeeperWorkMode.ODB_Work)
                        {
                            CheckTagTable(SQLQueryText.ODBPrefix, sqlCommand, sqlQueryList);
                            CheckAttributeTable(SQLQueryText.ODBPrefix, sqlCommand, sqlQueryList);
                            CheckPointTable(SQLQueryText.ODBPrefix, sqlCommand, sqlQueryList);
                            CheckValueIntTable(SQLQueryText.ODBPrefix, sqlCommand, sqlQueryList);
                            CheckValueFloatTable(SQLQueryText.ODBPrefix, sqlCommand, sqlQueryList);
                            CheckValueStringTable(SQLQueryText.ODBPrefix, sqlCommand, sqlQueryList);
                            CheckValueDateTimeTable(SQLQueryText.ODBPrefix, sqlCommand, sqlQueryList);

                            if (!CheckRelation(SQLQueryText.ODBPrefix, sqlCommand))
                            {
                                sqlQueryList.Add("RelationError");
                            }
                        }

                        // Восстановление структуры БД
                        if (restore && sqlQueryList.Count > 0)
                        {
                            // Repairs run in one serializable transaction: all relations are
                            // dropped first because column drops and re-adds fail while a foreign
                            // key references the column, then every collected statement runs, then
                            // the relations are recreated.
                            transaction = sqlConnection.BeginTransaction(IsolationLevel.Serializable);
                            sqlCommand.Transaction = transaction;

                            DeleteRelation(string.Empty, sqlCommand);
                            if (_workMode == KeeperWorkMode.ODB_Work)
                                DeleteRelation(SQLQueryText.ODBPrefix, sqlCommand);

                            // Statements run in the order they were collected, so a missing
                            // table's CREATE runs before anything else for it; the marker entries
                            // carry no SQL and are skipped.
                            for (int n = 0; n < sqlQueryList.Count; n++)
                            {
                                if (sqlQueryList[n] != "RelationError")
                                {
                                    sqlCommand.CommandText = sqlQueryList[n];
                                    sqlCommand.ExecuteNonQuery();
                                }
                            }

                            // CreateRelation swallows DbException, so if one constraint cannot be
                            // created the remaining ones are skipped silently and the transaction
                            // is still committed.
                            CreateRelation(string.Empty, sqlCommand);
                            if (_workMode == KeeperWorkMode.ODB_Work)
                                CreateRelation(SQLQueryText.ODBPrefix, sqlCommand);

                            // Reaching the commit leaves isTrueValue at true, so with restore set
                            // the method returns true after a repair that raised no DbException.
                            transaction.Commit();
                        }
                        else
                        {
                            // Without restore, or when nothing was found, the result is simply
                            // whether the check list stayed empty; for example one mistyped column
                            // yields one entry and a false result.
                            isTrueValue = sqlQueryList.Count <= 0;
                        }
                    }
                    catch (DbException)
                    {
                        // Any DbException during checking or repair yields false instead of
                        // throwing, and a started repair transaction is rolled back so no
                        // half-applied DDL stays behind; other exception types propagate.
                        if (transaction != null) transaction.Rollback();
                        isTrueValue = false;
                    }
                    finally
                    {
                        // The transaction is only created on the repair path and is not inside a
                        // using block, hence the explicit dispose here.
                        if (transaction != null) transaction.Dispose();
                    }
                }
            }
            return isTrueValue;
        }


        /// <summary>
        /// Регистрация хранилища данных в БД.
        /// </summary>
        /// <param name="keeperID">Guid хранилища, его название</param> 
        public void RegisterDataKeeper(Guid keeperID)
        {
            // The keeper Guid is stored in Keeper.KeeperName; an empty Guid is rejected before any
            // database access.
            if (keeperID == Guid.Empty)
                throw new ArgumentException("Keeper ID == Guid.Empty");

            // The keeper row is looked up by its Guid and inserted only if absent, so calling this
            // repeatedly with the same Guid always resolves to the same IDKeeper.
            using (SqlConnection sqlConnection = OpenConnection())
            {
                using (SqlCommand sqlCommand = new SqlCommand(string.Empty, sqlConnection))
                {
                    sqlCommand.CommandText = string.Format("SELECT IDKeeper FROM Keeper WHERE KeeperName = '{0}';", keeperID);
                    object result = sqlCommand.ExecuteScalar();

                    // если хранилище не зарегистрировано в базе
                    if (result == null)
                    {
                        // The INSERT and the SELECT of @@IDENTITY run as one batch, so
                        // ExecuteScalar returns the identity generated by this insert on this
                        // session; its numeric value is converted by Convert.ToInt32 below.
                        sqlCommand.CommandText = string.Format("INSERT INTO Keeper(KeeperName) VALUES('{0}') SELECT @@IDENTITY AS 'Identity'", keeperID);
                        result = sqlCommand.ExecuteScalar();
                    }

                    // The cached id scopes all later tag, property and cleanup queries to this
                    // keeper; until it is set, InsertTag throws and Clear does nothing.
                    _keeperID = Convert.ToInt32(result);
                }
            }
        }

        /// <summary>
        /// Перенос информации о теге и его атрибутах в хранилище.
        /// </summary>
        /// <param name="savedTag">Перемещаемый тег</param>
        /// <exception cref="ArgumentNullException"><paramref name="savedTag"/> == null</exception>
        /// <returns><see langword="false"/> - начатая операция была прервана, на состояние базы это никак не повлияло. Тег не сохранен.<para/>
        /// <see langword="true"/> - тег сохранен. <paramref name="savedTag"/> актуали: <see cref="KeeperTag.ID"/>, <see cref="KeeperTag.IDLastPoint"/>.</returns>
        /// <exception cref="DataBase.Tools.Exceptions.DBQueryException">Ошибка выполнения запроса к БД</exception>
        public bool InsertTag(KeeperTag savedTag)
        {
            // RegisterDataKeeper must have run first, because new Tag rows need the keeper id.
            if (_keeperID == -1)
                throw new ArgumentException("Keeper not registered");

            if (savedTag == null)
                throw new ArgumentNullException("savedTag");

            // Always true when the method returns normally; database failures leave through
            // DBQueryException instead of a false result.
            bool isTrueValue = true;

            using (SqlConnection sqlConnection = OpenConnection())
            {
                using (SqlCommand sqlCommand = new SqlCommand(string.Empty, sqlConnection))
                {
                    try
                    {
                        // These parameters are added once and shared by every statement below;
                        // only @attrName is reassigned per attribute. Null name and code become
                        // empty strings.
                        sqlCommand.Parameters.AddWithValue("@name", savedTag.Name ?? string.Empty);
                        sqlCommand.Parameters.AddWithValue("@code", savedTag.Code ?? string.Empty);
                        sqlCommand.Parameters.AddWithValue("@attrName", string.Empty);

                        // Получение информации о форватре
                        sqlCommand.CommandText = string.Format("SELECT IDtag FROM Tag WHERE Name = @name AND IDKeeper = {0}", _keeperID);
                        // An existing tag is matched by Name within this keeper; its stored Code
                        // is not updated when it differs from savedTag.Code.
                        object result = sqlCommand.ExecuteScalar();

                        // если форватра не существует - добавляем его
                        if (result == null || DBNull.Value.Equals(result))
                        {
                            sqlCommand.CommandText = string.Format("INSERT INTO Tag (Name, Code, IDKeeper) VALUES (@name,@code,'{0}') SELECT @@IDENTITY AS 'Identity'", _keeperID);
                            // A freshly inserted tag has no points yet, so its last point is set
                            // to the undefined marker that the write paths use to choose INSERT
                            // over UPDATE.
                            savedTag.ID = Convert.ToInt32(sqlCommand.ExecuteScalar());
                            // информация о последней точке сохраняется в теге, при добавлении его в БД будет сохранен как свойтсво. Выгружать нет смысла.
                            savedTag.IDLastPoint = DefaultValue.UndefainedInt;
                        }
                        // если же форватер уже есть в базе
                        else
                        {
                            savedTag.ID = Convert.ToInt32(result);
                            // For an existing tag the stored IDlastpoint is loaded into the
                            // object, because the write paths decide between adding and updating
                            // points from this value.
                            sqlCommand.CommandText = string.Format("SELECT IDlastpoint FROM Tag WHERE IDTag = {0} AND IDKeeper = {1}", savedTag.ID, _keeperID);
                            result = sqlCommand.ExecuteScalar();

                            // это означает, что форватер не сохранял ни одной точки данных, что это тег, признак для чего неопределлён.
                            if (result == null || DBNull.Value.Equals(result))
                            {
                                savedTag.IDLastPoint = DefaultValue.UndefainedInt;
                            }
                            else
                            {
                                // IDlastpoint is a bigint column, hence the conversion to Int64.
                                savedTag.IDLastPoint = Convert.ToInt64(result);
                            }
                        }

                        // добавляем атрибуты для форватра
                        foreach (KeeperTagAttribute attribute in savedTag.SaveAttributeEnumerator)
                        {
                            // Attributes are matched by name within the tag: a new one is inserted
                            // and receives its identity id, an existing one keeps its id and gets
                            // Trend and Type rewritten from the object, with the bool and enum
                            // stored as integers.
                            sqlCommand.Parameters["@attrName"].Value = attribute.Name ?? string.Empty;
                            sqlCommand.CommandText = string.Format("SELECT IDattr FROM Attribute WHERE Name = @attrName AND IDtag = {0}", savedTag.ID);
                            result = sqlCommand.ExecuteScalar();
                            if (result == null || DBNull.Value.Equals(result))
                            {
                                sqlCommand.CommandText = string.Format("INSERT INTO Attribute (IDtag, Name, Trend, Type) VALUES ('{0}',@attrName,'{1}','{2}') SELECT @@IDENTITY AS 'Identity'", savedTag.ID, Convert.ToInt32(attribute.IsTrend), Convert.ToInt32(attribute.Type));
                                attribute.ID = Convert.ToInt32(sqlCommand.ExecuteScalar());
                            }
                            else
                            {
                                attribute.ID = Convert.ToInt32(result);
                                // корректируем данные о типе атрибута
                                sqlCommand.CommandText = string.Format("UPDATE Attribute SET Trend = {0}, Type = {1} WHERE IDattr = {2}", Convert.ToInt32(attribute.IsTrend), Convert.ToInt32(attribute.Type), attribute.ID);
                                // ExecuteScalar is used for an UPDATE here; its result is ignored,
                                // so it acts like ExecuteNonQuery.
                                sqlCommand.ExecuteScalar();
                            }
                        }

                        // The ODB tables reuse the ids assigned in the main tables: prefixed Tag
                        // and Attribute are created without identity(1,1), so IDtag and IDattr are
                        // copied explicitly in the inserts below.
                        if (_workMode == KeeperWorkMode.ODB_Work)
                        {
                            sqlCommand.CommandText = string.Format("SELECT IDtag FROM ODBTag WHERE IDtag = {0} AND IDKeeper = {1}", savedTag.ID, _keeperID);
                            result = sqlCommand.ExecuteScalar();

                            // если форватра не существует - добавляем его
                            if (result == null || DBNull.Value.Equals(result))
                            {
                                sqlCommand.CommandText = string.Format("INSERT INTO ODBTag (IDtag, Name, Code, IDKeeper) VALUES ({0},@name,@code,'{1}') ", savedTag.ID, _keeperID);
                                sqlCommand.ExecuteScalar();
                                // A new ODB tag row has no ODB points yet, so the ODB last point
                                // is marked undefined just as for the main table.
                                savedTag.IDLastPointODB = DefaultValue.UndefainedInt;
                            }
                            // если же форватер уже есть в базе
                            else
                            {
                                sqlCommand.CommandText = string.Format("SELECT IDlastpoint FROM ODBTag WHERE IDTag = {0} AND IDKeeper = {1}", savedTag.ID, _keeperID);
                                result = sqlCommand.ExecuteScalar();

                                // это означает, что форватер не сохранял ни одной точки данных, что это тег, признак для чего неопределлён.
                                if (result == null || DBNull.Value.Equals(result))
                                {
                                    savedTag.IDLastPointODB = DefaultValue.UndefainedInt;
                                }
                                else
                                {
                                    // The ODB last point is tracked separately from the main one,
                                    // because ODBPoint has its own identity sequence.
                                    savedTag.IDLastPointODB = Convert.ToInt64(result);
                                }
                            }

                            // добавляем атрибуты для форватра
                            foreach (KeeperTagAttribute attribute in savedTag.SaveAttributeEnumerator)
                            {
                                // ODB attributes are looked up by the attribute id copied from the
                                // main table rather than by name; a count above zero means the row
                                // exists.
                                sqlCommand.CommandText = string.Format("SELECT Count(*) FROM ODBAttribute WHERE IDattr = {0}", attribute.ID);
                                bool attribIsExists = Convert.ToInt32(sqlCommand.ExecuteScalar()) > 0;

                                if (attribIsExists == false)
                                {
                                    sqlCommand.Parameters["@attrName"].Value = attribute.Name ?? string.Empty;
                                    // The insert copies the main-table attribute id into
                                    // ODBAttribute so both table sets share attribute identifiers.
                                    sqlCommand.CommandText = string.Format("INSERT INTO ODBAttribute (IDattr , IDtag, Name, Trend, Type) VALUES ({0} , '{1}',@attrName,'{2}','{3}')", attribute.ID, savedTag.ID, Convert.ToInt32(attribute.IsTrend), Convert.ToInt32(attribute.Type));
                                    sqlCommand.ExecuteNonQuery();
                                }
                                else
                                {
                                    sqlCommand.CommandText = string.Format("UPDATE ODBAttribute SET Trend = {0}, Type = {1} WHERE IDattr = {2}", Convert.ToInt32(attribute.IsTrend), Convert.ToInt32(attribute.Type), attribute.ID);
                                    sqlCommand.ExecuteNonQuery();
                                }
                            }
                        }
                    }
                    catch (DbException ex)
                    {
                        // No transaction wraps this method, so statements that succeeded before
                        // the failure stay applied; the failing command text is included in the
                        // exception message.
                        throw new DBQueryException(string.Format("{0}; CommandText: {1} ", ex.Message, sqlCommand.CommandText), ex);
                    }
                }
            }
            return isTrueValue;
        }

        /// <summary>
        /// Возвращает перечисление тегов, хранящихся в БД, восстановленных путем считывания данных о тегах и их атрибутах из бд.
        /// </summary>
        /// <exception cref="DataBase.Tools.Exceptions.DBQueryException">Ошибка выполнения запроса к БД</exception>
        public IEnumerable<KeeperTag> GetTagsEnumerator()
        {
            // An iterator: no query runs until enumeration starts, and the connection stays open
            // until enumeration finishes or the enumerator is disposed. All rows of the unprefixed
            // Tag table are read, without a keeper filter.
            using (SqlConnection sqlConnection = OpenConnection())
            {
                using (SqlCommand sqlCommand = new SqlCommand("SELECT * FROM Tag", sqlConnection))
                {
                    using (SqlDataAdapter adapterTag = new SqlDataAdapter(sqlCommand))
                    {
                        using (DataTable dataTableTag = new DataTable())
                        {
                            adapterTag.Fill(dataTableTag);

                            for (int ndx = 0; ndx < dataTableTag.Rows.Count; ndx++)
                            {
                                KeeperTag tag = new KeeperTag();
                                // ToString on a DBNull Code or Name gives an empty string, so tags
                                // with null columns come back with empty strings rather than null.
                                tag.Code = dataTableTag.Rows[ndx]["Code"].ToString();
                                tag.Name = dataTableTag.Rows[ndx]["Name"].ToString();
                                tag.ID = Convert.ToInt32(dataTableTag.Rows[ndx]["IDtag"]);

                                // The attribute query reuses the open connection; this works
                                // because Fill has already read and closed the tag result set
                                // before it runs.
                                using (SqlDataAdapter adapterAttrib = new SqlDataAdapter("SELECT * FROM Attribute WHERE IDtag = '" + tag.ID + "'", sqlConnection))
                                {
                                    using (DataTable dataTableAttrib = new DataTable())
                                    {
                                        adapterAttrib.Fill(dataTableAttrib);

                                        for (int ndx2 = 0; ndx2 < dataTableAttrib.Rows.Count; ndx2++)
                                        {
                                            KeeperTagAttribute attrib = new KeeperTagAttribute();

                                            // Direct casts require IDattr and Type to be int
                                            // columns and will throw otherwise;
                                            // CheckAttributeTable enforces exactly these column
                                            // types.
                                            attrib.ID = (int)dataTableAttrib.Rows[ndx2]["IDattr"];
                                            attrib.Name = dataTableAttrib.Rows[ndx2]["Name"].ToString();
                                            attrib.IsTrend = Convert.ToBoolean(dataTableAttrib.Rows[ndx2]["Trend"]);
                                            // Every attribute read back from the database is
                                            // marked as saved, since its existence in the table is
                                            // what makes it saved.
                                            attrib.IsSave = true;
                                            attrib.Type = (KeeperValueType)dataTableAttrib.Rows[ndx2]["Type"];

                                            bool added;
                                            // The added flag is not needed, because attributes
                                            // come from a query keyed by tag and are each added
                                            // once.
                                            tag.AddAttribute(attrib, out added);
                                        }
                                    }
                                }

                                yield return tag;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Запись точек данных
        /// </summary>
        /// <param name="point">Данные для записи</param>
        public void WritePoint(StorageSavedPoint point)
        {
            // Single points reuse the batch path, so they get the same transaction, ODB mirroring
            // and cleanup.
            WritePoint(new StorageSavedPoint[] { point });
        }

        /// <summary>
        /// Запись точек
        /// </summary>
        /// <param name="points">Данные для записи</param>
        /// <exception cref="ArgumentNullException"><paramref name="points" /> == <see langword="null"/></exception>
        /// <exception cref="DataBase.Tools.Exceptions.DBQueryException">Ошибка выполнения запроса к БД</exception>
        public void WritePoint(ICollection<StorageSavedPoint> points)
        {
            // A null collection throws; an empty one returns before any connection is opened.
            if (points == null)
                throw new ArgumentNullException("points");

            if (points.Count == 0)
                return;

            using (SqlConnection connect = OpenConnection())
            {
                // One serializable transaction covers the main and the ODB writes, so either both
                // table sets receive the points or neither does.
                using (SqlTransaction sqlTransaction = connect.BeginTransaction(IsolationLevel.Serializable))
                {
                    using (SqlCommand sqlCommand = new SqlCommand(string.Empty, connect, sqlTransaction))
                    {
                        try
                        {
                            // A 600-second timeout, well above the SqlClient default of 30
                            // seconds, for large batches.
                            sqlCommand.CommandTimeout = 600; // произвольное, вроде ок. Может и меньше рекомендуется точно большее.
                            WritePoint(points, sqlCommand, string.Empty);
                            if (_workMode == KeeperWorkMode.ODB_Work)
                            {
                                WritePoint(points, sqlCommand, SQLQueryText.ODBPrefix);
                            }
                            sqlTransaction.Commit();
                        }
                        catch (DbException ex)
                        {
                            // On failure every point of the batch is rolled back in both table
                            // sets, and the exception carries the last command text, which is the
                            // statement that failed.
                            if (sqlTransaction != null)
                                sqlTransaction.Rollback();

                            throw new DBQueryException(string.Format("{0}; CommandText: {1} ", ex.Message, sqlCommand.CommandText), ex);
                        }

                        // Cleanup runs only after the commit, on a separate command outside the
                        // transaction, and deletes up to points.Count old points (at least 100). A
                        // DbException from it is not wrapped here, and the written points stay
                        // committed.
                        if (_canDelete)
                        {
                            using (SqlCommand cmd = new SqlCommand(string.Empty, connect))                            
                            {
                                Clear(cmd, points.Count);
                            }
                        }                        
                    }
                }
            }
        }


        /// <summary>
        /// Запись точек
        /// </summary>
        /// <remarks>Используется только интерграцией с гибридом, где модифицируется только наличие старых точек, 
        /// в силу чего невозможно собрать отдельные параметры в коллекцию</remarks>
        /// <param name="points">Данные для записи</param>
        /// <exception cref="ArgumentNullException"><paramref name="points" /> == <see langword="null"/></exception>
        /// <exception cref="DataBase.Tools.Exceptions.DBQueryException">Ошибка выполнения запроса к БД</exception>
        public void WritePoint(List<StorageSavedData> points)
        {
            // Each StorageSavedData is written in its own transaction by the private overload, so
            // a failure throws DBQueryException and stops the loop while sources already written
            // stay committed.
            if (points == null)
                throw new ArgumentNullException("points");

            if (points.Count == 0)
                return;

            using (SqlConnection sqlConnection = OpenConnection())
            {
                for (int n = 0; n < points.Count; n++)
                {
                    // All sources go to the main tables first; the ODB pass below starts only once
                    // every main write has succeeded.
                    WritePoint(string.Empty, sqlConnection, points[n]);
                }

                // перезаписываем ODB точки
                if (_workMode == KeeperWorkMode.ODB_Work)
                {
                    for (int n = 0; n < points.Count; n++)
                    {
                        WritePoint(SQLQueryText.ODBPrefix, sqlConnection, points[n]);
                    }
                }

                // Cleanup failures here are only logged, so a successful write is not reported as
                // failed because old points could not be purged.
                if (_canDelete)
                {
                    try
                    {
                        using (SqlCommand dbCommand = new SqlCommand(string.Empty, sqlConnection))
                        {
                            Clear(dbCommand, points.Count);
                        }
                    }
                    catch (DbException ex)
                    {
                        WriteMessageToLog(ex);
                    }
                }
               
            }
        }

        /// <summary>
        /// Gives every non-trend attribute of each tag a value row at the tag's current last point,
        /// inserting a default row when none exists and refreshing its Code otherwise. Tags whose
        /// last point is undefined are skipped, and the whole pass runs in one transaction that
        /// commits or rolls back as a unit.
        /// </summary>
        public void PrepareForWrite(List<TagInfo> tagInfo)
        {
            if (tagInfo == null)
                throw new ArgumentNullException("tagInfo");

            using (SqlConnection sqlConn = OpenConnection())
            {
                // Используем транзакцию чтобы ускорить выполнение массовых INSERT
                using (SqlTransaction trans = sqlConn.BeginTransaction())
                {
                    using (SqlCommand cmd = new SqlCommand(string.Empty, sqlConn, trans))
                    {
                        try
                        {
                            // Перебераем все теги
                            for (int m = 0; m < tagInfo.Count; m++)
                            {
                                // Форматированный таймстемп для записи в UPD интервального атрибута
                                string strTimestamp;

                                // Новый тег у которого нет ни одной точки (пропускаем)
                                if (tagInfo[m].IDLastPoint != DefaultValue.UndefainedInt)
                                {
                                    // Parameters are reset per tag so only this tag's @code is
                                    // bound; Convert.ToString on a null object gives an empty
                                    // string.
                                    cmd.Parameters.Clear();
                                    cmd.Parameters.AddWithValue("@code", Convert.ToString((object)tagInfo[m].Code));

                                    string strQry;
                                    // Перебераем все интервальные атрибуты в теге и для каждого проверяем есть ли ему однозначное соответствие в таблицах, если нет то ДОБАВИТЬ, иначе ОБНОВИТЬ
                                    foreach (KeeperTagAttribute nTagAttr in tagInfo[m].KeeperTagInfo.NoTrendAttributeEnumerator)
                                    {
                                        // A zero count means no row exists yet for this attribute
                                        // at the last point, so one is inserted below; otherwise
                                        // the existing row is updated.
                                        cmd.CommandText = string.Format("SELECT COUNT(*) FROM {0} WHERE IDAttr = {1} AND IDPoint = {2}", WTStorageTools.GetValueTableName(nTagAttr.Type), 
                                            nTagAttr.ID, tagInfo[m].IDLastPoint);

                                        if (Convert.ToInt32(cmd.ExecuteScalar()) == 0)                                           
                                        {
                                            // The current local time is used as the row's
                                            // timestamp, since no data point exists for it yet.
                                            strTimestamp = _storageTool.ConvertDateTimeToString(DateTime.Now);

                                            switch (nTagAttr.Type)
                                            {
                                                case KeeperValueType.DateTime:
                                                    // DateTime rows get the current time as Value and
                                                    // EditedValue through placeholders {4} and {5};
                                                    // argument {3}, the code, is not referenced because
                                                    // the code travels as @code.
                                                    strQry = "INSERT INTO ValueDateTime(IDattr, IDpoint, Timestamp, Code, Value, EditedValue) VALUES({0},{1},'{2}',@code,'{4}','{5}')";
                                                    cmd.CommandText = string.Format(strQry, nTagAttr.ID, tagInfo[m].IDLastPoint, strTimestamp, tagInfo[m].Code,
                                                                                                strTimestamp, strTimestamp);
                                                    break;

                                                // Для прочих величин DefaultValue
                                                case KeeperValueType.Float:
                                                case KeeperValueType.Int:
                                                    // Int and Float share this statement, with the table
                                                    // chosen by value type and 0 as the default Value
                                                    // and EditedValue.
                                                    strQry = "INSERT INTO {0}(IDattr, IDpoint, Timestamp, Code, Value, EditedValue) VALUES({1},{2},'{3}',@code,0,0)";
                                                    cmd.CommandText = string.Format(strQry, WTStorageTools.GetValueTableName(nTagAttr.Type), nTagAttr.ID,
                                                                                                                                                      tagInfo[m].IDLastPoint, strTimestamp, tagInfo[m].Code);
                                                    break;

                                                case KeeperValueType.String:
                                                    // String rows start with empty Value and
                                                    // EditedValue.
                                                    strQry = "INSERT INTO ValueString(IDattr, IDpoint, Timestamp, Code, Value, EditedValue) VALUES({0},{1},'{2}',@code,'','')";
                                                    cmd.CommandText = string.Format(strQry, nTagAttr.ID, tagInfo[m].IDLastPoint, strTimestamp, tagInfo[m].Code);
                                                    break;
                                            }

                                            cmd.ExecuteNonQuery();
                                        }
                                        else                                
                                        {
                                            // Таймстемп НЕ обновляем, т.к. второстепенный атрибут считаем врямяне существующим
                                            // Обновляем
                                            strQry = "UPDATE {0} SET Code = @code WHERE IDAttr = {2} AND IDPoint = {3}";
                                            // Only Code is refreshed and the timestamp is left
                                            // unchanged; argument {1} is not referenced because
                                            // the code is passed as @code.
                                            cmd.CommandText = string.Format(strQry, WTStorageTools.GetValueTableName(nTagAttr.Type), tagInfo[m].Code, nTagAttr.ID,
                                                                                                                               tagInfo[m].IDLastPoint);
                                            cmd.ExecuteNonQuery();
                                        }
                                    } // foreach interval attribyte

                                    // The ODB rows are handled only in ODB_Work mode and only when
                                    // the tag already has an ODB last point; this block is nested
                                    // inside the main last-point check, so a tag without a main
                                    // last point skips both.
                                    if (WorkMode == KeeperWorkMode.ODB_Work && tagInfo[m].IDLastPointODB != DefaultValue.UndefainedInt)
                                    {
                                        // Перебераем все интервальные атрибуты в теге и для каждого проверяем есть ли ему однозначное соответствие в таблицах, если нет то ДОБАВИТЬ, иначе ОБНОВИТЬ
                                        foreach (KeeperTagAttribute nTagAttr in tagInfo[m].KeeperTagInfo.NoTrendAttributeEnumerator)
                                        {
                                            // The ODB table name is built by prepending the
                                            // literal "ODB" to the value table name, not by
                                            // SQLQueryText.ODBPrefix.
                                            cmd.CommandText = string.Format("SELECT COUNT(*) FROM ODB{0} WHERE IDAttr = {1} AND IDPoint = {2}", WTStorageTools.GetValueTableName(nTagAttr.Type), nTagAttr.ID, tagInfo[m].IDLastPointODB);

                                            if (Convert.ToInt32(cmd.ExecuteScalar()) == 0)
                                            {
                                                strTimestamp = _storageTool.ConvertDateTimeToString(DateTime.Now);

                                                switch (nTagAttr.Type)
                                                {
                                                    case KeeperValueType.DateTime:
                                                        strQry = "INSERT INTO ODBValueDateTime(IDattr, IDpoint, Timestamp, Code, Value, EditedValue) VALUES({0},{1},'{2}',@code,'{4}','{5}')";
                                                        cmd.CommandText = string.Format(strQry, nTagAttr.ID, tagInfo[m].IDLastPointODB, strTimestamp, tagInfo[m].Code, strTimestamp, strTimestamp);
                                                        break;

                                                    // Для прочих величин DefaultValue
                                                    case KeeperValueType.Float:
                                                    case KeeperValueType.Int:
                                                        strQry = "INSERT INTO ODB{0}(IDattr, IDpoint, Timestamp, Code, Value, EditedValue) VALUES({1},{2},'{3}',@code,0,0)";
                                                        cmd.CommandText = string.Format(strQry, WTStorageTools.GetValueTableName(nTagAttr.Type), nTagAttr.ID, tagInfo[m].IDLastPointODB, strTimestamp, tagInfo[m].Code);
                                                        break;

                                                    case KeeperValueType.String:
                                                        strQry = "INSERT INTO ODBValueString(IDattr, IDpoint, Timestamp, Code, Value, EditedValue) VALUES({0},{1},'{2}',@code,'','')";
                                                        cmd.CommandText = string.Format(strQry, nTagAttr.ID, tagInfo[m].IDLastPointODB, strTimestamp, tagInfo[m].Code);
                                                        break;
                                                }
                                                cmd.ExecuteNonQuery();
                                            }
                                            else
                                            {
                                                cmd.CommandText = string.Format("UPDATE ODB{0} SET Code = @code WHERE IDAttr = {2} AND IDPoint = {3}", WTStorageTools.GetValueTableName(nTagAttr.Type), tagInfo[m].Code, nTagAttr.ID, tagInfo[m].IDLastPointODB);
                                                cmd.ExecuteNonQuery();
                                            }
                                        } // foreach interval attribyte
                                    }
                                }                                                           
                            } // for (int m = 0 ...

                            // Committing once at the end makes all inserts and updates of every
                            // tag visible together.
                            trans.Commit();
                        }
                        catch (DbException ex)
                        {
                            // Rollback undoes every tag already processed in this call, and the
                            // failing command text is added to the message.
                            trans.Rollback();
                            throw new DBQueryException(string.Format("{0} CommandText:{1}", ex.Message, cmd.CommandText), ex);
                        }
                    }
                }
            }
        }

        #region Read data

        /// <summary>
        /// Чтение данных из хранилища
        /// </summary>
        /// <param name="tagID">ID тега</param>
        /// <param name="beginTime">Начальное время</param>
        /// <returns>Перечисление сохраненных точек</returns>
        /// <exception cref="DataBase.Tools.Exceptions.DBQueryException">Ошибка выполнения запроса к БД</exception>
        public IEnumerable<StorageSavedPoint> ReadPoints(int tagID, DateTime beginTime)
        {
            // Points are selected by TimestampTDS at or after beginTime, with no ORDER BY; each
            // returned id is then loaded in full by the private ReadPoints.
            return ReadPoints(string.Format("SELECT IDpoint FROM Point WHERE IDtag = '{0}' AND TimestampTDS >= '{1}' ", tagID, _storageTool.ConvertDateTimeToString(beginTime)));
        }

        /// <summary>
        /// Чтение данных из хранилища, которые удовлетворяют временному диапазону [beginTime; endTime]
        /// </summary>
        /// <param name="tagID">ID тега</param>
        /// <param name="beginTime">Начальное время</param>
        /// <param name="endTime">Конечное время</param>
        /// <returns>Перечисление сохраненных точек</returns>
        /// <exception cref="DataBase.Tools.Exceptions.DBQueryException">Ошибка выполнения запроса к БД</exception>
        public IEnumerable<StorageSavedPoint> ReadPoints(int tagID, DateTime beginTime, DateTime endTime)
        {
            // Both bounds are inclusive, as the two comparisons on TimestampTDS show.
            return ReadPoints(string.Format("SELECT IDpoint FROM Point WHERE IDtag = '{0}' AND ('{1}' <= TimestampTDS AND TimestampTDS <= '{2}')", tagID, _storageTool.ConvertDateTimeToString(beginTime), _storageTool.ConvertDateTimeToString(endTime)));
        }

        /// <summary>
        /// Чтение данных из хранилища, count - количество, начиня с DateTime
        /// </summary>
        /// <param name="tagID">ID тега</param>
        /// <param name="beginTime">Начальное время</param>
        /// <param name="count">Количество считываемых точек</param>
        /// <returns>Перечисление сохраненных точек</returns>
        /// <exception cref="DataBase.Tools.Exceptions.DBQueryException">Ошибка выполнения запроса к БД</exception>
        public IEnumerable<StorageSavedPoint> ReadPoints(int tagID, DateTime beginTime, int count)
        {
            // TOP limits the result to at most count ids with TimestampTDS at or after beginTime.
            return ReadPoints(string.Format("SELECT TOP {0} IDpoint FROM Point WHERE IDtag = '{1}' AND TimestampTDS >= '{2}' ", count, tagID, _storageTool.ConvertDateTimeToString(beginTime)));
        }

        /// <summary>
        /// Последняя сохраненная точка из хранилища
        /// </summary>
        /// <param name="tagID">Идентификатор тега</param>
        /// <returns>Данные о точке</returns>
        /// <exception cref="DataBase.Tools.Exceptions.DBQueryException">Ошибка выполнения запроса к БД</exception>
        public StorageSavedPoint ReadLastPoint(int tagID)
        {
            // Returns null when the tag has no stored last point or no Tag row; the connection is
            // disposed before returning.
            using (SqlConnection sqlConnection = OpenConnection())
            {
                return ReadLastPoint(tagID, new SqlCommand(string.Empty, sqlConnection));
            }
        }

        /// <summary>
        /// Последние сохраненные точки из хранилища
        /// </summary>
        /// <param name="tagID">Идентификаторы тегов</param>
        /// <returns>Перечисление данных о точках</returns>
        /// <exception cref="DataBase.Tools.Exceptions.DBQueryException">Ошибка выполнения запроса к БД</exception>
        public IEnumerable<StorageSavedPoint> ReadLastPoint(ICollection<int> tagID)
        {
            // An iterator that shares one command for every tag; it yields each last point in
            // input order and throws NullReferenceException at the first tag without one, after
            // earlier points were already yielded.
            using (SqlConnection sqlConnection = OpenConnection())
            {
                using (SqlCommand sqlCommand = new SqlCommand(string.Empty, sqlConnection))
                {
                    foreach (int id in tagID)
                    {
                        StorageSavedPoint lastPoint = ReadLastPoint(id, sqlCommand);
                        if (lastPoint != null)
                            yield return lastPoint;
                        else
                            throw new NullReferenceException("Last point");
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Измененение точки
        /// </summary>
        /// <param name="pointID">ID точки</param>
        /// <param name="point">Новые данные точки для записи</param>
        ///<returns>Результат выполнения операции</returns>
        public bool ModifyPoint(long pointID, StorageSavedPoint point)
        {
            // Wraps the single id and point into arrays so the batch method does the work.
            long[] id = new long[] {pointID};
            return ModifyPoints(id, new StorageSavedPoint[] {point});
        }

        /// <summary>
        /// Измененение точки
        /// </summary>
        /// <param name="pointsID">ID точки</param>
        /// <param name="points">Новые данные точки для записи</param>
        ///<returns>Результат выполнения операции</returns>
        public bool ModifyPoints(ICollection<long> pointsID, ICollection<StorageSavedPoint> points)
        {
            // Ids and points are paired in enumeration order and the loop stops at the shorter
            // collection, so surplus entries on either side are ignored. All updates share one
            // serializable transaction; a DbException rolls everything back and returns false
            // rather than throwing.
            bool isTrueValue = true;
            using (SqlConnection sqlConnection = OpenConnection())
            {
                using (SqlTransaction sqlCommand = sqlConnection.BeginTransaction(IsolationLevel.Serializable))
                {
                    using (SqlCommand dbCommand = new SqlCommand(string.Empty, sqlConnection, sqlCommand))
                    {
                        try
                        {
                            IEnumerator<long> enumerator1 = pointsID.GetEnumerator();
                            IEnumerator<StorageSavedPoint> enumerator2 = points.GetEnumerator();

                            while (enumerator1.MoveNext() && enumerator2.MoveNext())
                            {
                                // The main table is always updated and the ODB row with the same
                                // point id is updated as well in ODB_Work mode.
                                UpdatePoint(enumerator1.Current, enumerator2.Current, string.Empty, dbCommand);
                                if (_workMode == KeeperWorkMode.ODB_Work)
                                {
                                    UpdatePoint(enumerator1.Current, enumerator2.Current, SQLQueryText.ODBPrefix, dbCommand);
                                }
                            }

                            sqlCommand.Commit();
                        }
                        catch (DbException)
                        {
                            if (sqlCommand != null) sqlCommand.Rollback();
                            isTrueValue = false;
                        }
                    }
                }
            }
            return isTrueValue;
        }

        /// <summary>
        /// Очистка хранилища, достигшего предельной глубины подфильтрации
        /// </summary>
        public void CleanDB()
        {
            // With both depths at 0 nothing is deleted; otherwise one pass removes at most
            // DeletePointNumber old points (at least 100) per table set.
            if (!_canDelete)
                return;

            using (SqlConnection connection = OpenConnection())
            {
                using (SqlCommand sqlCommand = new SqlCommand(string.Empty, connection))
                {
                    try
                    {
                        // Only one limited pass runs per call, so purging a large backlog takes
                        // repeated calls.
                        Clear(sqlCommand, _deletePointNumber);
                    }
                    catch (DbException ex)
                    {
                        throw new DBQueryException(string.Format("{0} CommandText:{1}", ex.Message, sqlCommand.CommandText), ex);
                    }
                }
            }
        }

        /// <summary>
        /// Запись свойств Кипера
        /// </summary>
        /// <param name="options">Имя и Значение свойства</param>
        public void WriteKeeperProperties(Dictionary<string, string> options)
        {
            // Each option is upserted for this keeper: a row with the same name is updated,
            // otherwise one is inserted. There is no transaction, so options written before a
            // failure remain.
            using (SqlConnection connection = OpenConnection())
            {
                using (SqlCommand dbCommand = new SqlCommand(string.Empty, connection))
                {
                    try
                    {
                        foreach (string name in options.Keys)
                        {
                            dbCommand.Parameters.Clear();
                            dbCommand.Parameters.AddWithValue("@name", name);
                            // A null value is stored as an empty string, since the PropertieValue
                            // column is created NOT NULL by the schema check.
                            dbCommand.Parameters.AddWithValue("@value", options[name] ?? string.Empty);

                            dbCommand.CommandText = string.Format("SELECT COUNT(*) FROM KeepersProperties WHERE IDKeeper = '{0}' AND PropertieName = @name", _keeperID);
                            if (Convert.ToInt32(dbCommand.ExecuteScalar() ) > 0 )
                            {
                                dbCommand.CommandText = string.Format("UPDATE KeepersProperties SET PropertieValue = @value WHERE IDKeeper = '{0}' AND PropertieName = @name ", _keeperID);
                                dbCommand.ExecuteNonQuery();
                            }
                            else
                            {
                                dbCommand.CommandText = string.Format("INSERT INTO KeepersProperties (IDKeeper , PropertieName , PropertieValue) VALUES('{0}',@name,@value);", _keeperID);
                                dbCommand.ExecuteNonQuery();
                            }
                        }
                    }
                    catch (DbException ex)
                    {
                        throw new DBQueryException(string.Format("{0}; CommandText: {1} ", ex.Message, dbCommand.CommandText), ex);
                    }
                }
            }
        }

        /// <summary>
        /// Чтение свойств Кипера
        /// </summary>
        /// <param name="propertiesName">Имя свойств</param>
        /// <returns>Значения параметров</returns>
        public ICollection<string> ReadKeeperProperties(ICollection<string> propertiesName)
        {
            // Values are returned in the order of the requested names; the first name without a
            // row throws NotFoundException, which is not a DbException and therefore reaches the
            // caller unwrapped.
            List<string> optionValue = new List<string>();
            using (SqlConnection connection = OpenConnection())
            {
                using (SqlCommand dbCommand = new SqlCommand(string.Empty, connection))
                {
                    try
                    {
                        IEnumerator<string> enumerator = propertiesName.GetEnumerator();
                        while (enumerator.MoveNext())
                        {
                            dbCommand.Parameters.Clear();
                            dbCommand.Parameters.AddWithValue("@name", enumerator.Current ?? string.Empty);

                            dbCommand.CommandText = string.Format("SELECT COUNT(*) FROM KeepersProperties WHERE IDKeeper = '{0}' AND PropertieName = @name", _keeperID);
                            if (Convert.ToInt32(dbCommand.ExecuteScalar()) > 0)
                            {
                                dbCommand.CommandText = string.Format("SELECT PropertieValue FROM KeepersProperties WHERE IDKeeper = '{0}' AND PropertieName = @name ", _keeperID);
                                // The value is read in a second query after the existence count;
                                // the cast to string relies on PropertieValue being an nvarchar
                                // column.
                                optionValue.Add((string)dbCommand.ExecuteScalar());
                            }
                            else
                            {
                                throw new NotFoundException(string.Format("KeepersProperties : {0}", enumerator.Current));
                            }
                        }
                    }
                    catch (DbException ex)
                    {
                        throw new DBQueryException(string.Format("{0}; CommandText: {1} ", ex.Message, dbCommand.CommandText), ex);
                    }
                }
            }
            return optionValue;
        }

        #endregion

        /// <summary>
        /// Установить соединение с БД
        /// </summary>
        private SqlConnection OpenConnection()
        {
            // The caller owns the returned open connection and must dispose it; connection
            // failures are rethrown as DBConnectionErrorException naming the data source.
            SqlConnection sqlConnection = new SqlConnection(_connectionString);
            try
            {
                sqlConnection.Open();
            }
            catch (DbException ex)
            {
                throw new DBConnectionErrorException(string.Format("{0} Error:{1}", sqlConnection.DataSource, ex.Message), ex);
            }
            return sqlConnection;
        }

        /// <summary>
        /// Per-tag state for one batch in the private point writer: _lastPointID starts as the
        /// tag's stored IDlastpoint and follows each newly inserted point, _isTrend is taken from
        /// the tag's first point in the batch, and _sPointIfNoTrend holds the latest point seen for
        /// the tag.
        /// </summary>
        private class QueryConteiner
        {
            public long _lastPointID;
            public bool _bUpdateNonTrend;
            public bool _isTrend;
            public StorageSavedPoint _sPointIfNoTrend;

            public QueryConteiner(long lastPointID, bool isTrend)
            {
                _lastPointID = lastPointID;
                _isTrend = isTrend;
            }
        }

        /// <summary>
        /// Trend points are written as they come, each as a new Point row with its attribute
        /// values; non-trend tags are deferred to the second loop, where only their latest point is
        /// stored by updating the existing last point or inserting a first one. IDlastpoint is
        /// updated for every tag at the end, so the whole method must run inside the caller's
        /// transaction.
        /// </summary>
        private void WritePoint(ICollection<StorageSavedPoint> points, SqlCommand dbCommand, string tablePrefix)
        {
            long prevLastPointID = DefaultValue.UndefainedInt;
            long lastPointID = DefaultValue.UndefainedInt;

            Dictionary<int, QueryConteiner> tagIDWithQueryConteiner = new Dictionary<int, QueryConteiner>();

            foreach (StorageSavedPoint eachPoint in points)
            {
                // Если следующая точка другого тега, то производим обновление последней точки тега в БД
                if (!tagIDWithQueryConteiner.ContainsKey(eachPoint.TagID))
                {
                    // Последняя точка, которую успешно записал форвод из указанного тега, при записи данного набора точек
                    dbCommand.CommandText = string.Format("SELECT IDlastpoint FROM {0}Tag WHERE IDtag = '{1}'", tablePrefix, eachPoint.TagID);

                    // The stored last point is read only the first time a tag appears in the
                    // batch; later points of the same tag use the cached value.
                    object obj = dbCommand.ExecuteScalar();
                    // DBNull.Value is a singleton, so a reference comparison identifies a NULL
                    // IDlastpoint.
                    if (obj == null || obj == DBNull.Value)
                    {
                        prevLastPointID = DefaultValue.UndefainedInt;
                    }
                    else
                    {
                        prevLastPointID = Convert.ToInt64(obj);
                    }

                    // The trend flag is fixed by the first point of each tag, and the second loop
                    // handles the tag by that flag alone.
                    tagIDWithQueryConteiner.Add(eachPoint.TagID, new QueryConteiner(prevLastPointID, eachPoint.IsTrend));
                }
                else
                {
                    prevLastPointID = tagIDWithQueryConteiner[eachPoint.TagID]._lastPointID;
                }

                // Overwritten for every point, so for a non-trend tag only the last point in the
                // batch survives; for example points at 10:00 and 10:05 for tag 5 leave only the
                // 10:05 one to be written.
                tagIDWithQueryConteiner[eachPoint.TagID]._sPointIfNoTrend = eachPoint;

                if (eachPoint.IsTrend)//появление новой точки в теге
                {
                    // добавляем новую точку
                    dbCommand.CommandText = string.Format("INSERT INTO {0}Point(IDtag, Timestamp, TimestampTDS, Quality) VALUES ('{1}','{2}','{3}','{4}') SELECT @@IDENTITY AS 'Identity';", tablePrefix, eachPoint.TagID, _storageTool.ConvertDateTimeToString(eachPoint.TimeStamp), _storageTool.ConvertDateTimeToString(eachPoint.TimeStampSTD), eachPoint.Quality.ToString(_numberInfo));
                    // получаем ID точки, только что добавленной
                    lastPointID = Convert.ToInt64(dbCommand.ExecuteScalar());
                    // Caching the new id makes the next point of the same tag and the final
                    // IDlastpoint update use the newest point.
                    tagIDWithQueryConteiner[eachPoint.TagID]._lastPointID = lastPointID;

                    // Запись атрибутов, приходящих с каждой точкой
                    for (int n = 0; n < eachPoint.Attributes.Count; n++)
                    {
                        // Parameters are cleared per attribute so AddValueParameter numbers
                        // restart at @p0; the code gets @p0 and the value @p1 in each statement.
                        dbCommand.Parameters.Clear();
                        string codeParam = AddValueParameter(dbCommand, eachPoint.Code);
                        string valueParam = AddValueParameter(dbCommand, eachPoint.Attributes[n].Value);

                        // Trend attributes get a new row under the point just inserted; other
                        // attributes carried on a trend point update the row keyed by their
                        // attribute id and lastPointID.
                        if (eachPoint.Attributes[n].Trend)
                        {
                            dbCommand.CommandText = string.Format("INSERT INTO {0}{1}(IDattr, IDpoint, Timestamp, Code, Value, EditedValue) VALUES ('{2}','{3}','{4}',{5},{6},{6})", tablePrefix, 
                                WTStorageTools.GetValueTableName(eachPoint.Attributes[n].Type), 
                                eachPoint.Attributes[n].ID, lastPointID,
                                _storageTool.ConvertDateTimeToString(eachPoint.TimeStamp), codeParam, valueParam);
                        }
                        else
                        {
                            // Обновление без изменения Timestamp и без добавления
                            dbCommand.CommandText = string.Format("UPDATE {0}{1} SET Timestamp = '{4}', Code = {5}, Value = {6}, EditedValue = {6} WHERE IDattr = {2} AND IDpoint = {3};", tablePrefix,
                                WTStorageTools.GetValueTableName(eachPoint.Attributes[n].Type), eachPoint.Attributes[n].ID, lastPointID, _storageTool.ConvertDateTimeToString(eachPoint.TimeStamp), codeParam, valueParam);
                        }
                        dbCommand.ExecuteNonQuery();
                    } // while

                } //if (eachPoint.IsTrend)
            }

            // Second pass over every tag seen in the batch, finishing the last-point bookkeeping.
            foreach (KeyValuePair<int, QueryConteiner> kw in tagIDWithQueryConteiner)
            {
                if (kw.Value._isTrend)
                {
                    // For trend tags only the tag's IDlastpoint needs setting, since their points
                    // and values were inserted in the first loop.
                    dbCommand.CommandText = string.Format("UPDATE {0}Tag SET IDlastpoint = {1} WHERE IDtag = {2};", tablePrefix, kw.Value._lastPointID, kw.Key);
                    dbCommand.ExecuteNonQuery();
                }
                else
                {
                    // Обновляем время точки и ее qulity
                    StorageSavedPoint point = kw.Value._sPointIfNoTrend;
                    // Without a stored last point the non-trend tag gets its first Point row;
                    // otherwise the existing last point is reused and its timestamps and quality
                    // are overwritten in place.
                    if (kw.Value._lastPointID == DefaultValue.UndefainedInt) // Точки нет
                    {
                        dbCommand.CommandText = string.Format("INSERT INTO {0}Point(IDtag, Timestamp, TimestampTDS, Quality) VALUES ('{1}','{2}','{3}','{4}') SELECT @@IDENTITY AS 'Identity';", tablePrefix, point.TagID, _storageTool.ConvertDateTimeToString(point.TimeStamp), _storageTool.ConvertDateTimeToString(point.TimeStampSTD), point.Quality.ToString(_numberInfo));
                        lastPointID = Convert.ToInt64(dbCommand.ExecuteScalar());
                    }
                    else
                    {
                        dbCommand.CommandText = string.Format("UPDATE {0}Point SET Timestamp = '{1}' , TimestampTDS = '{2}' , Quality = '{3}' WHERE IDpoint = '{4}';", tablePrefix, _storageTool.ConvertDateTimeToString(point.TimeStamp), _storageTool.ConvertDateTimeToString(point.TimeStampSTD), point.Quality.ToString(_numberInfo), kw.Value._lastPointID);
                        dbCommand.ExecuteNonQuery();
                        // The existing point id becomes the target of the attribute updates below
                        // and of the final IDlastpoint update.
                        lastPointID = kw.Value._lastPointID;
                    }

                    // Пишем каждый атрибут
                    for (int n = 0; n < point.Attributes.Count; n++)
                    {
                        dbCommand.Parameters.Clear();
                        string codeParam = AddValueParameter(dbCommand, point.Code);
                        string valueParam = AddValueParameter(dbCommand, point.Attributes[n].Value);

                        // The branch follows the cached id from before this loop, not lastPointID,
                        // so values are inserted exactly when the point was just created.
                        if (kw.Value._lastPointID == DefaultValue.UndefainedInt)
                        {
                            dbCommand.CommandText = string.Format("INSERT INTO {0}{1}(IDattr, IDpoint, Timestamp, Code, Value, EditedValue) VALUES ('{2}','{3}','{4}',{5},{6},{6})", tablePrefix, WTStorageTools.GetValueTableName(point.Attributes[n].Type), point.Attributes[n].ID, lastPointID, _storageTool.ConvertDateTimeToString(point.TimeStamp), codeParam, valueParam);
                        }
                        else
                        {
                            dbCommand.CommandText = string.Format("UPDATE {0}{1} SET Timestamp = '{4}', Code = {5}, Value = {6}, EditedValue = {6} WHERE IDattr = {2} AND IDpoint = {3};", tablePrefix, WTStorageTools.GetValueTableName(point.Attributes[n].Type), point.Attributes[n].ID, lastPointID, _storageTool.ConvertDateTimeToString(point.TimeStamp), codeParam, valueParam);
                        }
                        dbCommand.ExecuteNonQuery();
                    }

                    // Written even when the point id did not change, so both branches finish with
                    // the same statement.
                    dbCommand.CommandText = string.Format("UPDATE {0}Tag SET IDlastpoint = {1} WHERE IDtag = {2};", tablePrefix, lastPointID, kw.Key);
                    dbCommand.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Чтение всех точек
        /// </summary>
        /// <param name="sqlQuery">Выражение, возвращающее только IDpoint</param>
        /// <returns>Наборы считанных данных.</returns>
        private IEnumerable<StorageSavedPoint> ReadPoints(string sqlQuery)
        {
            // An iterator: the id query runs when enumeration starts, and the connection stays
            // open until enumeration ends because every point is loaded on it.
            using (SqlConnection conn = OpenConnection())
            {
                using (SqlCommand cmd = new SqlCommand(sqlQuery, conn))
                {
                    using (SqlDataAdapter adapter = new SqlDataAdapter(cmd))
                    {
                        using (DataTable dt = new DataTable())
                        {
                            adapter.Fill(dt);

                            for (int n = 0; n < dt.Rows.Count; n++)
                            {
                                // The cast requires IDpoint to be bigint; each id triggers further
                                // queries on the same connection, which works because Fill has
                                // already read all ids into the table.
                                yield return ReadPoint((long)dt.Rows[n]["IDpoint"], conn);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns null when the tag row does not exist or when the tag has no last point yet
        /// (DBNull).
        /// </summary>
        private StorageSavedPoint ReadLastPoint(int tagID, SqlCommand sqlCommand)
        {
            // Only the unprefixed Tag table is consulted, so ODB last points are never returned
            // here.
            sqlCommand.CommandText = string.Format("SELECT IDlastpoint FROM Tag WHERE IDtag = '{0}'", tagID);
            object obj = sqlCommand.ExecuteScalar();

            if (obj != null && obj != DBNull.Value)
            {
                // IDlastpoint is a bigint, so the boxed value unboxes directly to long.
                return ReadPoint((long)obj, sqlCommand.Connection);
            }

            return null;
        }

        /// <summary>
        /// Чтение одной точки
        /// </summary>
        /// <param name="pointID">ID точки</param>
        /// <param name="sqlConnection">Открытое сединение</param>
        /// <returns>Считанная точка</returns>
        private StorageSavedPoint ReadPoint(long pointID, SqlConnection sqlConnection)
        {
            // Loads one point row and then its values from the four unprefixed value tables. A
            // point id with no row makes Rows[0] throw, so callers pass ids that come from the
            // Point or Tag tables.
            StorageSavedPoint savedPoint = new StorageSavedPoint(pointID);

            using (SqlDataAdapter adapterPoint = new SqlDataAdapter(string.Format("SELECT * FROM Point WHERE IDpoint = '{0}'", savedPoint.PointID), sqlConnection))
            {
                using (DataTable dataTablePoint = new DataTable())
                {
                    adapterPoint.Fill(dataTablePoint);

                    savedPoint.TagID = (int)dataTablePoint.Rows[0]["IDtag"];
                    // Direct casts rely on Quality being float and both timestamps being datetime,
                    // the column types CheckPointTable enforces.
                    savedPoint.Quality = (double)dataTablePoint.Rows[0]["Quality"];
                    savedPoint.TimeStamp = (DateTime)dataTablePoint.Rows[0]["Timestamp"];
                    savedPoint.TimeStampSTD = (DateTime)dataTablePoint.Rows[0]["TimestampTDS"];

                    // The loop counter doubles as the KeeperValueType, so the enum values 0 to 3
                    // must be exactly those GetValueTableName maps to value tables.
                    for (int type = 0; type < 4; type++)
                    {
                        using (SqlDataAdapter adapterAttribute = new SqlDataAdapter(string.Format("SELECT IDattr , Value, EditedValue FROM {0} WHERE IDpoint = '{1}'", WTStorageTools.GetValueTableName((KeeperValueType)type), savedPoint.PointID), sqlConnection))
                        {
                            using (DataTable dataTableAttribute = new DataTable())
                            {
                                adapterAttribute.Fill(dataTableAttribute);
                                for (int ndx3 = 0; ndx3 < dataTableAttribute.Rows.Count; ndx3++)
                                {
                                    DataRow rowH = dataTableAttribute.Rows[ndx3];
                                    StorageSavedPointAttribute attribute = new StorageSavedPointAttribute();
                                    attribute.ID = (int)rowH["IDattr"];
                                    // Values are kept as raw objects of the column type, and
                                    // conversion is left to StorageSavedPointAttribute.
                                    attribute.LoadedValue = rowH["Value"];
                                    attribute.LoadedEditValue = rowH["EditedValue"];
                                    attribute.Type = (KeeperValueType)type;
                                    savedPoint.Attributes.Add(attribute);
                                }
                            }
                        }
                    }
                }
            }

            return savedPoint;
        }

        /// <summary>
        /// Обновление точки
        /// </summary>
        /// <param name="pointID">ID точки</param>
        /// <param name="savedPoint">Данные</param>
        /// <param name="tablePrefix">Префикс таблицы</param>
        /// <param name="sqlCommand">Открытая транзакция</param>
        private void UpdatePoint(long pointID, StorageSavedPoint savedPoint, string tablePrefix, SqlCommand sqlCommand)
        {
            // Rewrites the point's timestamps and quality in the chosen table set; quality uses
            // the invariant en-US format from the constructor.
            sqlCommand.CommandText = string.Format("UPDATE {0}Point SET Timestamp = '{1}' , TimestampTDS = '{2}' , Quality = '{3}' WHERE IDpoint = '{4}'", tablePrefix,
                                            _storageTool.ConvertDateTimeToString(savedPoint.TimeStamp),
                                            _storageTool.ConvertDateTimeToString(savedPoint.TimeStampSTD),
                                            savedPoint.Quality.ToString(_numberInfo), pointID);
            sqlCommand.ExecuteNonQuery();

            for (int n = 0; n < savedPoint.Attributes.Count; n++)
            {
                sqlCommand.Parameters.Clear();
                string codeParam = AddValueParameter(sqlCommand, savedPoint.Code);
                string valueParam = AddValueParameter(sqlCommand, savedPoint.Attributes[n].Value);
                // Only EditedValue is changed, so Value keeps the originally recorded reading next
                // to the edited one; Code and Timestamp are refreshed too.
                sqlCommand.CommandText = string.Format("UPDATE {0}{1} SET Timestamp = '{2}' , Code = {3} , EditedValue = {4} WHERE IDpoint = '{5}' AND IDattr = '{6}'", tablePrefix,
                                               WTStorageTools.GetValueTableName(savedPoint.Attributes[n].Type),
                                               _storageTool.ConvertDateTimeToString(savedPoint.TimeStamp),
                                               codeParam, valueParam, pointID,
                                               savedPoint.Attributes[n].ID);
                sqlCommand.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Removes old points in one limited pass per table set; before RegisterDataKeeper it does
        /// nothing. Deleted points take their value rows with them through the ON DELETE CASCADE
        /// keys created in CreateRelation.
        /// </summary>
        private void Clear(SqlCommand sqlCommand, int deleteNumber)
        {
            if (_keeperID == -1)
                return;

            const int minCount = 100;
            // Example: deleteNumber 20 gives neededCount 100, while 1000 stays 1000.
            int neededCount = deleteNumber < minCount ? minCount : deleteNumber;

            if (_keepingDepth > 0)
            {
                // SET ROWCOUNT caps the delete at neededCount rows. Only points of this keeper's
                // tags with TimestampTDS older than now minus _keepingDepth days are removed, and
                // each tag's current last point is excluded, since FK Tag to Point would block its
                // deletion and the write paths rely on it.
                sqlCommand.CommandText = string.Format("SET ROWCOUNT {0}; DELETE FROM Point FROM Point AS P INNER JOIN Tag AS T ON T.IDTag = P.IDTag WHERE P.TimestampTDS < '{1}' AND P.IDtag IN (SELECT IDTag FROM Tag WHERE IDKeeper = {2}) AND T.IDLastPoint <>  P.IDPoint", neededCount, 
                    _storageTool.ConvertDateTimeToString(DateTime.Now.AddDays(-1 * _keepingDepth)), _keeperID);
                sqlCommand.ExecuteNonQuery();
            }
            // The ODB pass runs only in ODB_Work mode and with a positive ODB depth, against the
            // literal ODBPoint and ODBTag names.
            if (_workMode == KeeperWorkMode.ODB_Work && _keepingDepthODB > 0)
            {
                sqlCommand.CommandText = string.Format("SET ROWCOUNT {0}; DELETE FROM ODBPoint FROM ODBPoint AS P INNER JOIN ODBTag AS T ON T.IDTag = P.IDTag WHERE P.TimestampTDS < '{1}' AND P.IDtag IN (SELECT IDTag FROM ODBTag WHERE IDKeeper = {2}) AND T.IDLastPoint <>  P.IDPoint", neededCount, 
                    _storageTool.ConvertDateTimeToString(DateTime.Now.AddDays(-1 * _keepingDepthODB)), _keeperID);
                sqlCommand.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Записать данные для одного источника. Реализовано разовое добавление всех данных
        /// Реализован транзакционный подход - добавление всех точек или ни одной из них в случае также и ошибки.
        /// </summary>
        /// <param name="tablePrefix">Префикс таблиц, в соответстви с ним определяется, будет ли выполнена запись в основные таблицы или в таблицы ODB таблицы</param>
        /// <param name="sqlConnection">Открытый соединение с БД</param>
        /// <param name="savedData">Данные для одного источника. В одном наборе точек должны находиться только точки одного источника.</param>
        /// <returns>True - успешное добавление, False - ошибка </returns>
        private bool WritePoint(string tablePrefix, SqlConnection sqlConnection, StorageSavedData savedData)
        {
            // Проверка на уровне присутстия записей.
            if (savedData.Points.Count == 0)
                return true;

            // Each source gets its own transaction, so all its points and values are stored or
            // none are. A trend tag inserts every point with its trend attributes and then puts
            // the interval attributes on the newest point; a non-trend tag keeps one point that is
            // created once and then updated with Points[0].
            using (SqlTransaction sqlTransaction = sqlConnection.BeginTransaction())
            {
                using (SqlCommand sqlCommand = new SqlCommand(string.Empty, sqlConnection, sqlTransaction))
                {
                    try
                    {
                        // Statements are batched in this builder and flushed once it exceeds
                        // MaxQueryLength characters; the check follows the append, so a batch can
                        // exceed the limit by one statement. Parameters accumulate on the command
                        // and are cleared only after the batch that uses them has run, otherwise
                        // the placeholders in pending text would lose their values.
                        StringBuilder strBld = new StringBuilder();

                        // Обработать точки трендового источника. Причем имеется добавление только трендовых атрибутов. 
                        if (savedData.Tag.KeeperTagInfo.IsTrend)
                        {
                            // Последняя добавленная в этой транзакции точка
                            long idLastPoint = 0;
                            // Последняя точка из БД
                            long idLastPointFromDB = Convert.ToString(tablePrefix).Length == 0 ? savedData.Tag.IDLastPoint : savedData.Tag.IDLastPointODB;

                            // Добавляем каждую точку
                            for (int p = 0; p < savedData.Points.Count; p++)
                            {
                                // Выполняем INSERT с выдачей идентификатора добавленной записи
                                sqlCommand.CommandText = string.Format("INSERT INTO {0}Point(IDtag, Timestamp, TimestampTDS, Quality) " +
                                    "VALUES ({1},'{2}','{3}','{4}') SELECT @@IDENTITY AS 'Identity'", tablePrefix,
                                    savedData.Tag.IDTag,
                                    _storageTool.ConvertDateTimeToString(savedData.Points[p].TimeStamp),
                                    _storageTool.ConvertDateTimeToString(savedData.Points[p].TimeStampSTD),
                                    savedData.Points[p].Quality.ToString(_numberInfo));

                                // Последняя успешно обработанная точка (идентификатор)
                                idLastPoint = Convert.ToInt64(sqlCommand.ExecuteScalar());

                                // Очищаем запрос
                                strBld = new StringBuilder();

                                // Добавляем все атрибуты с типом Trend
                                for (int a = 0; a < savedData.Points[p].TrendAttribute.Count; a++)
                                {
                                    // Each statement binds the tag code and the value as two new
                                    // parameters, so parameter names keep rising within a batch
                                    // until the next flush.
                                    strBld.AppendLine(
                                        string.Format("INSERT INTO {0}{1}(IDattr, IDpoint, Timestamp, Code, Value, EditedValue) " +
                                        "VALUES({2},{3},'{4}',{5},{6},{6})", tablePrefix,
                                        WTStorageTools.GetValueTableName(savedData.Points[p].TrendAttribute[a].Type),
                                        savedData.Points[p].TrendAttribute[a].AttributeID, idLastPoint,
                                        _storageTool.ConvertDateTimeToString(savedData.Points[p].TimeStamp),
                                        AddValueParameter(sqlCommand, savedData.Tag.Code),
                                        AddValueParameter(sqlCommand, savedData.Points[p].TrendAttribute[a].Value)));

                                    // Если буфер наполнен - выполняем его
                                    if (strBld.Length > MaxQueryLength)
                                    {
                                        // Flushing mid-point executes the collected inserts at
                                        // once and restarts parameter numbering at @p0 for the
                                        // next batch.
                                        sqlCommand.CommandText = strBld.ToString();
                                        sqlCommand.ExecuteNonQuery();
                                        sqlCommand.Parameters.Clear();

                                        strBld = new StringBuilder();
                                    }
                                }// for (int a ...

                                // Если был хоть один атрибут типа Trend - выполняем его
                                if (strBld.Length > 0)
                                {
                                    // Remaining trend inserts are flushed per point so each
                                    // point's values are stored before the next point is inserted.
                                    sqlCommand.CommandText = strBld.ToString();
                                    sqlCommand.ExecuteNonQuery();
                                    sqlCommand.Parameters.Clear();
                                }
                            } // for (int p ...

                            // Очищаем запрос
                            strBld = new StringBuilder();

                            // Точка, что уже есть в БД ? Нет - добавляем, да - обновляем
                            if (idLastPointFromDB == DefaultValue.UndefainedInt)
                            {
                                // Добавляем все атрибуты с типом Interval
                                for (int a = 0; a < savedData.Attributes.Count; a++)
                                {
                                    // With no previous last point, interval attributes are
                                    // inserted under the newest point idLastPoint, timestamped
                                    // with the first point of the batch.
                                    strBld.AppendLine(
                                        string.Format("INSERT INTO {0}{1}(IDattr, IDpoint, Timestamp, Code, Value, EditedValue) " +
                                        "VALUES({2},{3},'{4}',{5},{6},{6})", tablePrefix,
                                        WTStorageTools.GetValueTableName(savedData.Attributes[a].Type),
                                        savedData.Attributes[a].AttributeID, idLastPoint,
                                        _storageTool.ConvertDateTimeToString(savedData.Points[0].TimeStamp),
                                        AddValueParameter(sqlCommand, savedData.Tag.Code),
                                        AddValueParameter(sqlCommand, savedData.Attributes[a].Value)));

                                    // Если буфер наполнен - выполняем его
                                    if (strBld.Length > MaxQueryLength)
                                    {
                                        sqlCommand.CommandText = strBld.ToString();
                                        sqlCommand.ExecuteNonQuery();
                                        sqlCommand.Parameters.Clear();

                                        strBld = new StringBuilder();
                                    }
                                }
                            }
                            else
                            {
                                // Обновляем таймстамп и квалити всех атрибутов в новых точках (под idLastPoint), без что то добавлять.
                                for (int a = 0; a < savedData.Attributes.Count; a++)
                                {
                                    // With a previous last point, each interval row is moved to
                                    // the newest point by rewriting its IDpoint and value, so
                                    // exactly one row per interval attribute stays attached to the
                                    // current last point, the one point Clear never deletes. Code
                                    // is not changed here.
                                    strBld.AppendLine(
                                        string.Format("UPDATE {0}{1} SET Timestamp = '{2}' , Value = {3} , EditedValue = {3} " +
                                        ", IDpoint = {4} WHERE IDpoint = {5} AND IDattr = {6}", tablePrefix,
                                        WTStorageTools.GetValueTableName(savedData.Attributes[a].Type),
                                        _storageTool.ConvertDateTimeToString(savedData.Points[0].TimeStamp),
                                        AddValueParameter(sqlCommand, savedData.Attributes[a].Value), idLastPoint, idLastPointFromDB,
                                        savedData.Attributes[a].AttributeID));

                                    // Если буфер наполнен - выполняем запрос
                                    if (strBld.Length > MaxQueryLength)
                                    {
                                        sqlCommand.CommandText = strBld.ToString();
                                        sqlCommand.ExecuteNonQuery();
                                        sqlCommand.Parameters.Clear();

                                        strBld = new StringBuilder();
                                    }
                                }
                            }

                            // Если был хоть один атрибут типа интервал - выполняем его
                            if (strBld.Length > 0)
                            {
                                // Flushes whatever interval statements remain after the loop.
                                sqlCommand.CommandText = strBld.ToString();
                                sqlCommand.ExecuteNonQuery();
                                sqlCommand.Parameters.Clear();
                            }

                            // Обновляем информацию  о последней точке
                            sqlCommand.CommandText = string.Format("UPDATE {0}Tag SET IDlastpoint = {1} WHERE IDtag = {2}", tablePrefix, idLastPoint, savedData.Tag.IDTag);
                            // The tag row now points at the newest point inserted in this call.
                            sqlCommand.ExecuteNonQuery();

                            // Сохраняем информцию в объекте тег. Связь локального объекта тег с БД   
                            if (Convert.ToString(tablePrefix).Length == 0)
                            {
                                // The in-memory tag is updated to match, so the next write for
                                // this source sees the new last point and chooses UPDATE over
                                // INSERT.
                                savedData.Tag.IDLastPoint = idLastPoint;
                            }
                            else
                            {
                                savedData.Tag.IDLastPointODB = idLastPoint;
                            }
                        }
                        // Точка, что уже есть в БД ? Нет - добавляем, да - обновляем
                        else
                        {
                            // True when the tag has no last point yet in the table set being
                            // written, which selects creating a point instead of updating one.
                            bool nFlag = Convert.ToString(tablePrefix).Length == 0 ? savedData.Tag.IDLastPoint == DefaultValue.UndefainedInt : savedData.Tag.IDLastPointODB == DefaultValue.UndefainedInt;
                            if (nFlag == true)
                            {
                                // Добавляем точку
                                sqlCommand.CommandText = string.Format("INSERT INTO {0}Point(IDtag, Timestamp, TimestampTDS, Quality) " +
                                   "VALUES ({1},'{2}','{3}','{4}') SELECT @@IDENTITY AS 'Identity'", tablePrefix,
                                   savedData.Tag.IDTag,
                                   _storageTool.ConvertDateTimeToString(savedData.Points[0].TimeStamp),
                                   _storageTool.ConvertDateTimeToString(savedData.Points[0].TimeStampSTD),
                                   savedData.Points[0].Quality.ToString(_numberInfo));

                                // Сохраняем информацию в объект тег. Связь локального объекта тег с БД   
                                if (Convert.ToString(tablePrefix).Length == 0)
                                {
                                    // Последняя успешно обработанная точка (идентификатор)
                                    savedData.Tag.IDLastPoint = Convert.ToInt64(sqlCommand.ExecuteScalar());

                                    // Обновляем последнюю точку для тега
                                    strBld.AppendLine(string.Format("UPDATE {0}Tag SET IDlastpoint = {1} WHERE IDtag = {2}", tablePrefix, savedData.Tag.IDLastPoint, savedData.Tag.IDTag));
                                }
                                else
                                {
                                    // Последняя успешно обработанная точка (идентификатор)
                                    savedData.Tag.IDLastPointODB = Convert.ToInt64(sqlCommand.ExecuteScalar());

                                    // Обновляем последнюю точку для тега
                                    strBld.AppendLine(string.Format("UPDATE {0}Tag SET IDlastpoint = {1} WHERE IDtag = {2}", tablePrefix, savedData.Tag.IDLastPointODB, savedData.Tag.IDTag));
                                }

                                // Добавляем атрибуты 
                                for (int a = 0; a < savedData.Attributes.Count; a++)
                                {
                                    // The IDlastpoint update queued earlier in the builder runs in
                                    // the same batch as these inserts, all within this
                                    // transaction.
                                    strBld.AppendLine(string.Format("INSERT INTO {0}{1}(IDattr, IDpoint, Timestamp, Code, Value, EditedValue) " +
                                        "VALUES({2},{3},'{4}',{5},{6},{6})", tablePrefix,
                                        WTStorageTools.GetValueTableName(savedData.Attributes[a].Type),
                                        savedData.Attributes[a].AttributeID, tablePrefix.Length == 0 ? savedData.Tag.IDLastPoint : savedData.Tag.IDLastPointODB,
                                        _storageTool.ConvertDateTimeToString(savedData.Points[0].TimeStamp), AddValueParameter(sqlCommand, savedData.Tag.Code),
                                        AddValueParameter(sqlCommand, savedData.Attributes[a].Value)));

                                    // Если буфер наполнен - выполняем его
                                    if (strBld.Length > MaxQueryLength)
                                    {
                                        sqlCommand.CommandText = strBld.ToString();
                                        sqlCommand.ExecuteNonQuery();
                                        sqlCommand.Parameters.Clear();

                                        strBld = new StringBuilder();
                                    }
                                }
                                // Если был хоть один запрос сформирован - выполняем его
                                if (strBld.Length != 0)
                                {
                                    // Parameters are not cleared after this last flush because the
                                    // command is disposed when the method returns.
                                    sqlCommand.CommandText = strBld.ToString();
                                    sqlCommand.ExecuteNonQuery();
                                }
                            }
                            else
                            {
                                // Обновляем таймстамп точки
                                strBld.AppendLine(string.Format("UPDATE {0}Point SET Timestamp = '{1}' , TimestampTDS = '{2}' , Quality = '{3}' " +
                                    "WHERE IDpoint = {4}", tablePrefix,
                                    _storageTool.ConvertDateTimeToString(savedData.Points[0].TimeStamp),
                                    _storageTool.ConvertDateTimeToString(savedData.Points[0].TimeStampSTD),
                                    savedData.Points[0].Quality.ToString(_numberInfo),
                                    tablePrefix.Length == 0 ? savedData.Tag.IDLastPoint : savedData.Tag.IDLastPointODB));

                                // Обновляем значения всех атрибутов
                                for (int a = 0; a < savedData.Attributes.Count; a++)
                                {
                                    // Non-trend values are overwritten at the existing last point
                                    // with values from savedData.Attributes and the timestamp of
                                    // Points[0]; later points in the list are not used.
                                    strBld.AppendLine(string.Format("UPDATE {0}{1} SET Timestamp = '{2}' , Value = {3} , EditedValue = {3} " +
                                         "WHERE IDpoint = {4} AND IDattr = {5}", tablePrefix,
                                         WTStorageTools.GetValueTableName(savedData.Attributes[a].Type),
                                         _storageTool.ConvertDateTimeToString(savedData.Points[0].TimeStamp),
                                         AddValueParameter(sqlCommand, savedData.Attributes[a].Value),
                                         tablePrefix.Length == 0 ? savedData.Tag.IDLastPoint : savedData.Tag.IDLastPointODB,
                                         savedData.Attributes[a].AttributeID));

                                    // Если буфер наполнен - выполняем запрос
                                    if (strBld.Length > MaxQueryLength)
                                    {
                                        sqlCommand.CommandText = strBld.ToString();
                                        sqlCommand.ExecuteNonQuery();
                                        sqlCommand.Parameters.Clear();

                                        strBld = new StringBuilder();
                                    }
                                }
                                // Если был сформирован хоть один запрос - выполняем его
                                if (strBld.Length > 0)
                                {
                                    sqlCommand.CommandText = strBld.ToString();
                                    sqlCommand.ExecuteNonQuery();
                                }
                            }
                        }

                        // Committed only after every statement for this source succeeded; the
                        // in-memory last-point ids were already updated before this point.
                        sqlTransaction.Commit();

                        return true;
                    }
                    catch (DbException ex)
                    {
                        try
                        {
                            // A rollback failure is only logged, so the exception thrown is always
                            // the one from the failed write.
                            sqlTransaction.Rollback();
                        }
                        catch (DbException ex2)
                        {
                            WriteMessageToLog(ex2);
                        }
                        throw new DBQueryException(string.Format("{0}; CommandText: {1} ", ex.Message, sqlCommand.CommandText), ex);
                    }
                } // SqlCommand sqlCommand = new SqlCommand(string.Empty, sqlConnection, sqlTransaction)
            } // SqlTransaction sqlTransaction = sqlConnection.BeginTransaction()
        }


        /// <summary>
        /// Записывает в лог
        /// </summary>
        /// <param name="e"></param>
        private void WriteMessageToLog(Exception e)
        {
            // Logging is skipped silently when Initialize was never called.
            if (_logSupport != null)
                SystemLog.Message(_logSupport, LogGravity.Error, e);
        }

        /// <summary>
        /// Добавляет значение в параметры команды и возвращает имя параметра
        /// </summary>
        private static string AddValueParameter(SqlCommand sqlCommand, object value)
        {
            // The name comes from the current parameter count, so with three parameters already
            // present the new one is @p3. Values are passed as strings and SQL Server converts
            // them to the column type.
            string name = "@p" + sqlCommand.Parameters.Count.ToString(CultureInfo.InvariantCulture);
            sqlCommand.Parameters.AddWithValue(name, Convert.ToString(value));
            return name;
        }

        #region BD

        /// <summary>
        /// Creates one table set; the Keeper and KeepersProperties tables are created only for the
        /// unprefixed set. Tag and Attribute get identity(1,1) only without a prefix, because the
        /// prefixed tables store ids copied from the main tables.
        /// </summary>
        private void CreateTable(string tablePrefix, SqlCommand sqlCommand)
        {
            if (tablePrefix.Length == 0)
            {
                // таблица Keeper
                sqlCommand.CommandText = SQLQueryText.CreateKeeperTable;
                sqlCommand.ExecuteNonQuery();

                // таблица KeepersProperties
                sqlCommand.CommandText = SQLQueryText.CreateKeeperPropertiesTable;
                sqlCommand.ExecuteNonQuery();
            }

            // таблица Tag
            sqlCommand.CommandText = string.Format(SQLQueryText.CreateTagTable, tablePrefix, tablePrefix == string.Empty ? "identity(1,1)" : string.Empty);
            sqlCommand.ExecuteNonQuery();

            // таблица Attribute
            sqlCommand.CommandText = string.Format(SQLQueryText.CreateAttributeTable, tablePrefix, (tablePrefix == string.Empty) ? "identity(1,1)" : string.Empty);
            sqlCommand.ExecuteNonQuery();

            // таблица Point
            sqlCommand.CommandText = string.Format(SQLQueryText.CreatePointTable, tablePrefix);
            sqlCommand.ExecuteNonQuery();

            // таблица ValueInt
            sqlCommand.CommandText = string.Format(SQLQueryText.CreateValueIntTable, tablePrefix);
            sqlCommand.ExecuteNonQuery();

            // таблица ValueFloat
            sqlCommand.CommandText = string.Format(SQLQueryText.CreateValueFloatTable, tablePrefix);
            sqlCommand.ExecuteNonQuery();

            // таблица ValueString
            sqlCommand.CommandText = string.Format(SQLQueryText.CreateValueStringTable, tablePrefix);
            sqlCommand.ExecuteNonQuery();

            // таблица ValueDateTime
            sqlCommand.CommandText = string.Format(SQLQueryText.CreateValueDateTimeTable, tablePrefix);
            sqlCommand.ExecuteNonQuery();
        }

        private void CheckKeeperTable(SqlCommand sqlCommand, List<string> sqlQueryList)
        {
            // проверяем содержит ли БД таблицу Keeper
            sqlCommand.CommandText = "SELECT COUNT(*) FROM dbo.SYSOBJECTS WHERE id =  OBJECT_ID('Keeper')";
            // A missing table queues its full CREATE statement and skips the column checks, since
            // there are no columns to inspect.
            if ((int)sqlCommand.ExecuteScalar() == 0)
            {
                sqlQueryList.Add(SQLQueryText.CreateKeeperTable);
                return;
            }

            using (SqlDataAdapter adapter = new SqlDataAdapter(sqlCommand))
            {
                using (DataSet dataSet = new DataSet())
                {
                    sqlCommand.CommandText = "SELECT * FROM Keeper;";
                    // FillSchema reads only column metadata through the SELECT, and each column's
                    // CLR type reflects its SQL type, for example int as Int32 and
                    // uniqueidentifier as Guid. A missing or differently typed column queues a
                    // drop and re-add, which discards that column's data.
                    adapter.FillSchema(dataSet, SchemaType.Source);

                    if (!dataSet.Tables[0].Columns.Contains("IDKeeper") || dataSet.Tables[0].Columns["IDKeeper"].DataType != Type.GetType("System.Int32"))
                    {
                        // For example this yields a statement that re-adds IDKeeper to Keeper as
                        // "int identity(1,1) NOT NULL".
                        sqlQueryList.Add(string.Format(RecreateColumnQuery, "Keeper", "IDKeeper", "int identity(1,1) NOT NULL"));
                    }

                    if (!dataSet.Tables[0].Columns.Contains("KeeperName") || dataSet.Tables[0].Columns["KeeperName"].DataType != Type.GetType("System.Guid"))
                    {
                        sqlQueryList.Add(string.Format(RecreateColumnQuery, "Keeper", "KeeperName", "uniqueidentifier UNIQUE NOT NULL"));
                    }
                }
            }
        }

        private void CheckKeeperOptionsTable(SqlCommand sqlCommand, List<string> sqlQueryList)
        {
            // проверяем содержит ли БД таблицу KeepersProperties
            sqlCommand.CommandText = "SELECT COUNT(*) FROM dbo.SYSOBJECTS WHERE id =  OBJECT_ID('KeepersProperties')";
            // Same existence test as for Keeper, against KeepersProperties.
            if ((int)sqlCommand.ExecuteScalar() == 0)
            {
                sqlQueryList.Add(SQLQueryText.CreateKeeperPropertiesTable);
                return;
            }

            using (SqlDataAdapter adapter = new SqlDataAdapter(sqlCommand))
            {
                using (DataSet dataSet = new DataSet())
                {
                    sqlCommand.CommandText = "SELECT * FROM KeepersProperties;";
                    adapter.FillSchema(dataSet, SchemaType.Source);

                    // IDKeeper here is a plain int with no identity, because its values come from
                    // the Keeper table.
                    if (!dataSet.Tables[0].Columns.Contains("IDKeeper") || dataSet.Tables[0].Columns["IDKeeper"].DataType != Type.GetType("System.Int32"))
                    {
                        sqlQueryList.Add(string.Format(RecreateColumnQuery, "KeepersProperties", "IDKeeper", "int NOT NULL"));
                    }

                    if (!dataSet.Tables[0].Columns.Contains("PropertieName") || dataSet.Tables[0].Columns["PropertieName"].DataType != Type.GetType("System.String"))
                    {
                        sqlQueryList.Add(string.Format(RecreateColumnQuery, "KeepersProperties", "PropertieName", "nvarchar(50) NOT NULL"));
                    }

                    if (!dataSet.Tables[0].Columns.Contains("PropertieValue") || dataSet.Tables[0].Columns["PropertieValue"].DataType != Type.GetType("System.String"))
                    {
                        sqlQueryList.Add(string.Format(RecreateColumnQuery, "KeepersProperties", "PropertieValue", "nvarchar(255) NOT NULL"));
                    }
                }
            }
        }

        private void CheckTagTable(string tablePrefix, SqlCommand sqlCommand, List<string> sqlQueryList)
        {
            // Проверяем содержит ли БД таблицу Tag
            sqlCommand.CommandText = string.Format("SELECT COUNT(*) FROM dbo.SYSOBJECTS WHERE id =  OBJECT_ID('{0}Tag')", tablePrefix);
            // The prefix is part of the object name, so the same check covers Tag and its ODB
            // counterpart.
            if ((int)sqlCommand.ExecuteScalar() == 0)
            {
                sqlQueryList.Add(string.Format(SQLQueryText.CreateTagTable, tablePrefix, tablePrefix == string.Empty ? "identity(1,1)" : string.Empty));
                return;
            }

            using (SqlDataAdapter adapter = new SqlDataAdapter(sqlCommand))
            {
                using (DataSet dataSet = new DataSet())
                {
                    sqlCommand.CommandText = string.Format("SELECT * FROM {0}Tag;", tablePrefix);
                    adapter.FillSchema(dataSet, SchemaType.Source);

                    if (!dataSet.Tables[0].Columns.Contains("IDtag") || dataSet.Tables[0].Columns["IDtag"].DataType != Type.GetType("System.Int32"))
                    {
                        // The last placeholder becomes "identity(1,1) NOT NULL" for the main table
                        // and " NOT NULL" for the prefixed one, matching how CreateTable builds
                        // the two Tag tables.
                        sqlQueryList.Add(string.Format(RecreatePrefixedColumnQuery, tablePrefix, "Tag", "IDtag", "int", string.Format("{0} {1}", tablePrefix == string.Empty ? "identity(1,1)" : string.Empty, "NOT NULL")));
                    }

                    if (!dataSet.Tables[0].Columns.Contains("Name") || dataSet.Tables[0].Columns["Name"].DataType != Type.GetType("System.String"))
                    {
                        sqlQueryList.Add(string.Format(RecreatePrefixedColumnQuery, tablePrefix, "Tag", "Name", "nvarchar(255)", string.Empty));
                    }

                    if (!dataSet.Tables[0].Columns.Contains("IDKeeper") || dataSet.Tables[0].Columns["IDKeeper"].DataType != Type.GetType("System.Int32"))
                    {
                        sqlQueryList.Add(string.Format(RecreatePrefixedColumnQuery, tablePrefix, "Tag", "IDKeeper", "int", "NOT NULL"));
                    }

                    if (!dataSet.Tables[0].Columns.Contains("Code") || dataSet.Tables[0].Columns["Code"].DataType != Type.GetType("System.String"))
                    {
                        sqlQueryList.Add(string.Format(RecreatePrefixedColumnQuery, tablePrefix, "Tag", "Code", "nvarchar(255)", string.Empty));
                    }

                    // IDlastpoint is bigint and nullable, because a tag without points has no last
                    // point.
                    if (!dataSet.Tables[0].Columns.Contains("IDlastpoint") || dataSet.Tables[0].Columns["IDlastpoint"].DataType != Type.GetType("System.Int64"))
                    {
                        sqlQueryList.Add(string.Format(RecreatePrefixedColumnQuery, tablePrefix, "Tag", "IDlastpoint", "bigint", string.Empty));
                    }
                }
            }
        }

        private void CheckPointTable(string tablePrefix, SqlCommand sqlCommand, List<string> sqlQueryList)
        {
            // проверяем содержит ли БД таблицу Point в зависимости от префикса tablePrefix or tpODB_)
            sqlCommand.CommandText = string.Format("SELECT COUNT(*) FROM dbo.SYSOBJECTS WHERE id =  OBJECT_ID('{0}Point')", tablePrefix);
            // Point tables are checked like the others; a missing one is queued for creation and
            // its columns are not inspected.
            if ((int)sqlCommand.ExecuteScalar() == 0)
            {
                sqlQueryList.Add(string.Format(SQLQueryText.CreatePointTable, tablePrefix));
                return;
            }

            using (SqlDataAdapter adapter = new SqlDataAdapter(sqlCommand))
            {
                using (DataSet dataSet = new DataSet())
                {
                    sqlCommand.CommandText = string.Format("SELECT * FROM {0}Point;", tablePrefix);
                    adapter.FillSchema(dataSet, SchemaType.Source);

                    if (!dataSet.Tables[0].Columns.Contains("IDpoint") ||
                        dataSet.Tables[0].Columns["IDpoint"].DataType != Type.GetType("System.Int64"))
                    {
                        // IDpoint keeps identity in both table sets, so main and ODB points are
                        // numbered independently.
                        sqlQueryList.Add(string.Format(RecreatePrefixedColumnQuery, tablePrefix, "Point", "IDpoint", "bigint identity(1,1)", "NOT NULL"));
                    }

                    if (!dataSet.Tables[0].Columns.Contains("IDtag") || dataSet.Tables[0].Columns["IDtag"].DataType != Type.GetType("System.Int32"))
                    {
                        sqlQueryList.Add(string.Format(RecreatePrefixedColumnQuery, tablePrefix, "Point", "IDtag", "int", "NOT NULL"));
                    }

                    if (!dataSet.Tables[0].Columns.Contains("Timestamp") || dataSet.Tables[0].Columns["Timestamp"].DataType != Type.GetType("System.DateTime"))
                    {
                        sqlQueryList.Add(string.Format(RecreatePrefixedColumnQuery, tablePrefix, "Point", "Timestamp", "datetime", "NOT NULL"));
                    }

                    if (!dataSet.Tables[0].Columns.Contains("TimestampTDS") || dataSet.Tables[0].Columns["TimestampTDS"].DataType != Type.GetType("System.DateTime"))
                    {
                        sqlQueryList.Add(string.Format(RecreatePrefixedColumnQuery, tablePrefix, "Point", "TimestampTDS", "datetime", "NOT NULL"));
                    }

                    if (!dataSet.Tables[0].Columns.Contains("Quality") || dataSet.Tables[0].Columns["Quality"].DataType != Type.GetType("System.Double"))
                    {
                        // Quality is stored as SQL float, which maps to Double.
                        sqlQueryList.Add(string.Format(RecreatePrefixedColumnQuery, tablePrefix, "Point", "Quality", "float", "NOT NULL"));
                    }
                }
            }
        }

        private void CheckAttributeTable(string tablePrefix, SqlCommand sqlCommand, List<string> sqlQueryList)
        {
            // проверяем содержит ли БД таблицу Attribute
            sqlCommand.CommandText = string.Format("SELECT COUNT(*) FROM dbo.SYSOBJECTS WHERE id =  OBJECT_ID('{0}Attribute')", tablePrefix);
            // Attribute is checked per table set, with the same identity rule as Tag.
            if ((int)sqlCommand.ExecuteScalar() == 0)
            {
                sqlQueryList.Add(string.Format(SQLQueryText.CreateAttributeTable, tablePrefix, tablePrefix == string.Empty ? "identity(1,1)" : string.Empty));
                return;
            }

            using (SqlDataAdapter adapter = new SqlDataAdapter(sqlCommand))
            {
                using (DataSet dataSet = new DataSet())
                {
                    sqlCommand.CommandText = string.Format("SELECT * FROM {0}Attribute;", tablePrefix);
                    
                    adapter.FillSchema(dataSet, SchemaType.Source);

                    if (!dataSet.Tables[0].Columns.Contains("IDattr") || dataSet.Tables[0].Columns["IDattr"].DataType != Type.GetType("System.Int32"))
                    {
                        // Identity is requested only for the unprefixed Attribute table, since the
                        // prefixed one stores copied ids.
                        sqlQueryList.Add(string.Format(RecreatePrefixedColumnQuery, tablePrefix, "Attribute", "IDattr", "int", string.Format("{0} {1}", tablePrefix == string.Empty ? "identity(1,1)" : string.Empty, "NOT NULL")));
                    }

                    if (!dataSet.Tables[0].Columns.Contains("IDtag") || dataSet.Tables[0].Columns["IDtag"].DataType != Type.GetType("System.Int32"))
                    {
                        sqlQueryList.Add(string.Format(RecreatePrefixedColumnQuery, tablePrefix, "Attribute", "IDtag", "int", "NOT NULL"));
                    }

                    if (!dataSet.Tables[0].Columns.Contains("Name") || dataSet.Tables[0].Columns["Name"].DataType != Type.GetType("System.String"))
                    {
                        sqlQueryList.Add(string.Format(RecreatePrefixedColumnQuery, tablePrefix, "Attribute", "Name", "nvarchar(255)", string.Empty));
                    }

                    // Trend is a bit column, read back as Boolean.
                    if (!dataSet.Tables[0].Columns.Contains("Trend") || dataSet.Tables[0].Columns["Trend"].DataType != Type.GetType("System.Boolean"))
                    {
                        sqlQueryList.Add(string.Format(RecreatePrefixedColumnQuery, tablePrefix, "Attribute", "Trend", "bit", "NOT NULL"));
                    }

                    if (!dataSet.Tables[0].Columns.Contains("Type") || dataSet.Tables[0].Columns["Type"].DataType != Type.GetType("System.Int32"))
                    {
                        sqlQueryList.Add(string.Format(RecreatePrefixedColumnQuery, tablePrefix, "Attribute", "Type", "int", "NOT NULL"));
                    }
                }
            }
        }

        private void CheckValueIntTable(string tablePrefix, SqlCommand sqlCommand, List<string> sqlQueryList)
        {
            // проверяем содержит ли БД таблицу ValueInt
            sqlCommand.CommandText = string.Format("SELECT COUNT(*) FROM dbo.SYSOBJECTS WHERE id =  OBJECT_ID('{0}ValueInt')", tablePrefix);
            // Each value table has the same six columns: attribute id, point id, timestamp, code,
            // value and edited value; only the value columns' type differs per table.
            if ((int)sqlCommand.ExecuteScalar() == 0)
            {
                sqlQueryList.Add(string.Format(SQLQueryText.CreateValueIntTable, tablePrefix));
                return;
            }

            using (SqlDataAdapter adapter = new SqlDataAdapter(sqlCommand))
            {
                using (DataSet dataSet = new DataSet())
                {
                    sqlCommand.CommandText = string.Format("SELECT * FROM {0}ValueInt;", tablePrefix);
                    adapter.FillSchema(dataSet, SchemaType.Source);

                    if (!dataSet.Tables[0].Columns.Contains("IDattr") || dataSet.Tables[0].Columns["IDattr"].DataType != Type.GetType("System.Int32"))
                    {
                        sqlQueryList.Add(string.Format(RecreatePrefixedColumnQuery, tablePrefix, "ValueInt", "IDattr", "int", "NOT NULL"));
                    }

                    if (!dataSet.Tables[0].Columns.Contains("IDpoint") || dataSet.Tables[0].Columns["IDpoint"].DataType != Type.GetType("System.Int64"))
                    {
                        sqlQueryList.Add(string.Format(RecreatePrefixedColumnQuery, tablePrefix, "ValueInt", "IDpoint", "bigint", "NOT NULL"));
                    }

                    if (!dataSet.Tables[0].Columns.Contains("Timestamp") || dataSet.Tables[0].Columns["Timestamp"].DataType != Type.GetType("System.DateTime"))
                    {
                        sqlQueryList.Add(string.Format(RecreatePrefixedColumnQuery, tablePrefix, "ValueInt", "Timestamp", "datetime", "NOT NULL"));
                    }

                    if (!dataSet.Tables[0].Columns.Contains("Code") || dataSet.Tables[0].Columns["Code"].DataType != Type.GetType("System.String"))
                    {
                        sqlQueryList.Add(string.Format(RecreatePrefixedColumnQuery, tablePrefix, "ValueInt", "Code", "nvarchar(255)", "NOT NULL"));
                    }

                    if (!dataSet.Tables[0].Columns.Contains("Value") || dataSet.Tables[0].Columns["Value"].DataType != Type.GetType("System.Int32"))
                    {
                        // Value and EditedValue in ValueInt must be int.
                        sqlQueryList.Add(string.Format(RecreatePrefixedColumnQuery, tablePrefix, "ValueInt", "Value", "int", "NOT NULL"));
                    }

                    if (!dataSet.Tables[0].Columns.Contains("EditedValue") || dataSet.Tables[0].Columns["EditedValue"].DataType != Type.GetType("System.Int32"))
                    {
                        sqlQueryList.Add(string.Format(RecreatePrefixedColumnQuery, tablePrefix, "ValueInt", "EditedValue", "int", "NOT NULL"));
                    }
                }
            }
        }

        private void CheckValueFloatTable(string tablePrefix, SqlCommand sqlCommand, List<string> sqlQueryList)
        {
            // проверяем содержит ли БД таблицу ValueFloat
            sqlCommand.CommandText = string.Format("SELECT COUNT(*) FROM dbo.SYSOBJECTS WHERE id =  OBJECT_ID('{0}ValueFloat')", tablePrefix);
            // Same column set as ValueInt, with float value columns.
            if ((int)sqlCommand.ExecuteScalar() == 0)
            {
                sqlQueryList.Add(string.Format(SQLQueryText.CreateValueFloatTable, tablePrefix));
                return;
            }

            using (SqlDataAdapter adapter = new SqlDataAdapter(sqlCommand))
            {
                using (DataSet dataSet = new DataSet())
                {
                    sqlCommand.CommandText = string.Format("SELECT * FROM {0}ValueFloat;", tablePrefix);
                    adapter.FillSchema(dataSet, SchemaType.Source);

                    if (!dataSet.Tables[0].Columns.Contains("IDattr") || dataSet.Tables[0].Columns["IDattr"].DataType != Type.GetType("System.Int32"))
                    {
                        sqlQueryList.Add(string.Format(RecreatePrefixedColumnQuery, tablePrefix, "ValueFloat", "IDattr", "int", "NOT NULL"));
                    }

                    if (!dataSet.Tables[0].Columns.Contains("IDpoint") || dataSet.Tables[0].Columns["IDpoint"].DataType != Type.GetType("System.Int64"))
                    {
                        sqlQueryList.Add(string.Format(RecreatePrefixedColumnQuery, tablePrefix, "ValueFloat", "IDpoint", "bigint", "NOT NULL"));
                    }

                    if (!dataSet.Tables[0].Columns.Contains("Timestamp") || dataSet.Tables[0].Columns["Timestamp"].DataType != Type.GetType("System.DateTime"))
                    {
                        sqlQueryList.Add(string.Format(RecreatePrefixedColumnQuery, tablePrefix, "ValueFloat", "Timestamp", "datetime", "NOT NULL"));
                    }

                    if (!dataSet.Tables[0].Columns.Contains("Code") || dataSet.Tables[0].Columns["Code"].DataType != Type.GetType("System.String"))
                    {
                        sqlQueryList.Add(string.Format(RecreatePrefixedColumnQuery, tablePrefix, "ValueFloat", "Code", "nvarchar(255)", "NOT NULL"));
                    }

                    if (!dataSet.Tables[0].Columns.Contains("Value") || dataSet.Tables[0].Columns["Value"].DataType != Type.GetType("System.Double"))
                    {
                        // Value and EditedValue in ValueFloat are SQL float, mapped to Double.
                        sqlQueryList.Add(string.Format(RecreatePrefixedColumnQuery, tablePrefix, "ValueFloat", "Value", "float", "NOT NULL"));
                    }

                    if (!dataSet.Tables[0].Columns.Contains("EditedValue") || dataSet.Tables[0].Columns["EditedValue"].DataType != Type.GetType("System.Double"))
                    {
                        sqlQueryList.Add(string.Format(RecreatePrefixedColumnQuery, tablePrefix, "ValueFloat", "EditedValue", "float", "NOT NULL"));
                    }
                }
            }
        }

        private void CheckValueStringTable(string tablePrefix, SqlCommand sqlCommand, List<string> sqlQueryList)
        {
            // проверяем содержит ли БД таблицу ValueString
            sqlCommand.CommandText = string.Format("SELECT COUNT(*) FROM dbo.SYSOBJECTS WHERE id =  OBJECT_ID('{0}ValueString')", tablePrefix);
            // Same column set, with nvarchar(255) value columns.
            if ((int)sqlCommand.ExecuteScalar() == 0)
            {
                sqlQueryList.Add(string.Format(SQLQueryText.CreateValueStringTable, tablePrefix));
                return;
            }

            using (SqlDataAdapter adapter = new SqlDataAdapter(sqlCommand))
            {
                using (DataSet dataSet = new DataSet())
                {
                    sqlCommand.CommandText = string.Format("SELECT * FROM {0}ValueString;", tablePrefix);
                    adapter.FillSchema(dataSet, SchemaType.Source);

                    if (!dataSet.Tables[0].Columns.Contains("IDattr") || dataSet.Tables[0].Columns["IDattr"].DataType != Type.GetType("System.Int32"))
                    {
                        sqlQueryList.Add(string.Format(RecreatePrefixedColumnQuery, tablePrefix, "ValueString", "IDattr", "int", "NOT NULL"));
                    }

                    if (!dataSet.Tables[0].Columns.Contains("IDpoint") || dataSet.Tables[0].Columns["IDpoint"].DataType != Type.GetType("System.Int64"))
                    {
                        sqlQueryList.Add(string.Format(RecreatePrefixedColumnQuery, tablePrefix, "ValueString", "IDpoint", "bigint", "NOT NULL"));
                    }

                    if (!dataSet.Tables[0].Columns.Contains("Timestamp") || dataSet.Tables[0].Columns["Timestamp"].DataType != Type.GetType("System.DateTime"))
                    {
                        sqlQueryList.Add(string.Format(RecreatePrefixedColumnQuery, tablePrefix, "ValueString", "Timestamp", "datetime", "NOT NULL"));
                    }

                    if (!dataSet.Tables[0].Columns.Contains("Code") || dataSet.Tables[0].Columns["Code"].DataType != Type.GetType("System.String"))
                    {
                        sqlQueryList.Add(string.Format(RecreatePrefixedColumnQuery, tablePrefix, "ValueString", "Code", "nvarchar(255)", "NOT NULL"));
                    }

                    if (!dataSet.Tables[0].Columns.Contains("Value") || dataSet.Tables[0].Columns["Value"].DataType != Type.GetType("System.String"))
                    {
                        sqlQueryList.Add(string.Format(RecreatePrefixedColumnQuery, tablePrefix, "ValueString", "Value", "nvarchar(255)", "NOT NULL"));
                    }

                    if (!dataSet.Tables[0].Columns.Contains("EditedValue") || dataSet.Tables[0].Columns["EditedValue"].DataType != Type.GetType("System.String"))
                    {
                        sqlQueryList.Add(string.Format(RecreatePrefixedColumnQuery, tablePrefix, "ValueString", "EditedValue", "nvarchar(255)", "NOT NULL"));
                    }
                }
            }
        }

        private void CheckValueDateTimeTable(string tablePrefix, SqlCommand sqlCommand, List<string> sqlQueryList)
        {
            // проверяем содержит ли БД таблицу ValueDateTime
            sqlCommand.CommandText = string.Format("SELECT COUNT(*) FROM dbo.SYSOBJECTS WHERE id =  OBJECT_ID('{0}ValueDateTime')", tablePrefix);
            // Same column set, with datetime value columns.
            if ((int)sqlCommand.ExecuteScalar() == 0)
            {
                sqlQueryList.Add(string.Format(SQLQueryText.CreateValueDateTimeTable, tablePrefix));
                return;
            }

            using (SqlDataAdapter adapter = new SqlDataAdapter(sqlCommand))
            {
                using (DataSet dataSet = new DataSet())
                {
                    sqlCommand.CommandText = string.Format("SELECT * FROM {0}ValueDateTime;", tablePrefix);
                    adapter.FillSchema(dataSet, SchemaType.Source);

                    if (!dataSet.Tables[0].Columns.Contains("IDattr") || dataSet.Tables[0].Columns["IDattr"].DataType != Type.GetType("System.Int32"))
                    {
                        sqlQueryList.Add(string.Format(RecreatePrefixedColumnQuery, tablePrefix, "ValueDateTime", "IDattr", "int", "NOT NULL"));
                    }

                    if (!dataSet.Tables[0].Columns.Contains("IDpoint") || dataSet.Tables[0].Columns["IDpoint"].DataType != Type.GetType("System.Int64"))
                    {
                        sqlQueryList.Add(string.Format(RecreatePrefixedColumnQuery, tablePrefix, "ValueDateTime", "IDpoint", "bigint", "NOT NULL"));
                    }

                    if (!dataSet.Tables[0].Columns.Contains("Timestamp") || dataSet.Tables[0].Columns["Timestamp"].DataType != Type.GetType("System.DateTime"))
                    {
                        sqlQueryList.Add(string.Format(RecreatePrefixedColumnQuery, tablePrefix, "ValueDateTime", "Timestamp", "datetime", "NOT NULL"));
                    }

                    if (!dataSet.Tables[0].Columns.Contains("Code") || dataSet.Tables[0].Columns["Code"].DataType != Type.GetType("System.String"))
                    {
                        sqlQueryList.Add(string.Format(RecreatePrefixedColumnQuery, tablePrefix, "ValueDateTime", "Code", "nvarchar(255)", "NOT NULL"));
                    }

                    if (!dataSet.Tables[0].Columns.Contains("Value") || dataSet.Tables[0].Columns["Value"].DataType != Type.GetType("System.DateTime"))
                    {
                        // Value and EditedValue in ValueDateTime must be datetime.
                        sqlQueryList.Add(string.Format(RecreatePrefixedColumnQuery, tablePrefix, "ValueDateTime", "Value", "datetime", "NOT NULL"));
                    }

                    if (!dataSet.Tables[0].Columns.Contains("EditedValue") || dataSet.Tables[0].Columns["EditedValue"].DataType != Type.GetType("System.DateTime"))
                    {
                        sqlQueryList.Add(string.Format(RecreatePrefixedColumnQuery, tablePrefix, "ValueDateTime", "EditedValue", "datetime", "NOT NULL"));
                    }
                }
            }
        }

        /// <summary>
        /// Returns false at the first foreign key that is missing; the names checked must stay in
        /// step with those CreateRelation creates. The KeepersProperties key is checked only for
        /// the unprefixed set.
        /// </summary>
        private bool CheckRelation(string tablePrefix, SqlCommand sqlCommand)
        {
            # region Проверка какие связи созданы в БД.

            if (tablePrefix.Length == 0)
            {
                sqlCommand.CommandText = "SELECT COUNT (*) FROM dbo.sysobjects WHERE id = object_id('FK_KeepersProperties_Keeper')";
                if ((int)sqlCommand.ExecuteScalar() == 0)
                {
                    return false;
                }
            }

            // The lookup goes through sysobjects by name, so a constraint with the right name but
            // a different definition still counts as present.
            sqlCommand.CommandText = string.Format("SELECT COUNT (*) FROM dbo.sysobjects WHERE id = object_id('FK_{0}Tag_Keepers')", tablePrefix);
            if ((int)sqlCommand.ExecuteScalar() == 0)
            {
                return false;
            }

            sqlCommand.CommandText = string.Format("SELECT COUNT (*) FROM dbo.sysobjects WHERE id = object_id('FK_{0}Attribute_{0}Tag')", tablePrefix);
            if ((int)sqlCommand.ExecuteScalar() == 0)
            {
                return false;
            }

            sqlCommand.CommandText = string.Format("SELECT COUNT (*) FROM dbo.sysobjects WHERE id = object_id('FK_{0}Point_{0}Tag')", tablePrefix);
            if ((int)sqlCommand.ExecuteScalar() == 0)
            {
                return false;
            }

            sqlCommand.CommandText = string.Format("SELECT COUNT (*) FROM dbo.sysobjects WHERE id = object_id('FK_{0}Tag_{0}Point')", tablePrefix);
            if ((int)sqlCommand.ExecuteScalar() == 0)
            {
                return false;
            }

            sqlCommand.CommandText = string.Format("SELECT COUNT (*) FROM dbo.sysobjects WHERE id = object_id('FK_{0}ValueDateTime_{0}Attribute')", tablePrefix);
            if ((int)sqlCommand.ExecuteScalar() == 0)
            {
                return false;
            }

            sqlCommand.CommandText = string.Format("SELECT COUNT (*) FROM dbo.sysobjects WHERE id = object_id('FK_{0}ValueDateTime_{0}Point')", tablePrefix);
            if ((int)sqlCommand.ExecuteScalar() == 0)
            {
                return false;
            }

            sqlCommand.CommandText = string.Format("SELECT COUNT (*) FROM dbo.sysobjects WHERE id = object_id('FK_{0}ValueFloat_{0}Attribute')", tablePrefix);
            if ((int)sqlCommand.ExecuteScalar() == 0)
            {
                return false;
            }

            sqlCommand.CommandText = string.Format("SELECT COUNT (*) FROM dbo.sysobjects WHERE id = object_id('FK_{0}ValueFloat_{0}Point')", tablePrefix);
            if ((int)sqlCommand.ExecuteScalar() == 0)
            {
                return false;
            }

            sqlCommand.CommandText = string.Format("SELECT COUNT (*) FROM dbo.sysobjects WHERE id = object_id('FK_{0}ValueInt_{0}Attribute')", tablePrefix);
            if ((int)sqlCommand.ExecuteScalar() == 0)
            {
                return false;
            }

            sqlCommand.CommandText = string.Format("SELECT COUNT (*) FROM dbo.sysobjects WHERE id = object_id('FK_{0}ValueInt_{0}Point')", tablePrefix);
            if ((int)sqlCommand.ExecuteScalar() == 0)
            {
                return false;
            }

            sqlCommand.CommandText = string.Format("SELECT COUNT (*) FROM dbo.sysobjects WHERE id = object_id('FK_{0}Valuestring_{0}Attribute')", tablePrefix);
            if ((int)sqlCommand.ExecuteScalar() == 0)
            {
                return false;
            }

            sqlCommand.CommandText = string.Format("SELECT COUNT (*) FROM dbo.sysobjects WHERE id = object_id('FK_{0}Valuestring_{0}Point')", tablePrefix);
            if ((int)sqlCommand.ExecuteScalar() == 0)
            {
                return false;
            }

            #endregion

            return true;
        }

        /// <summary>
        /// Each drop runs only if a foreign key of that name exists, so this can run against a
        /// schema that has some, all or none of the constraints. The KeepersProperties key exists
        /// only for the unprefixed set and is dropped last.
        /// </summary>
        private void DeleteRelation(string tablePrefix, SqlCommand sqlCommand)
        {
            sqlCommand.CommandText = string.Format(@"IF EXISTS (SELECT * FROM dbo.sysobjects WHERE id = object_id('FK_{0}Attribute_{0}Tag') AND OBJECTPROPERTY(id, 'IsForeignKey') = 1)
                                                   ALTER TABLE {0}Attribute DROP CONSTRAINT FK_{0}Attribute_{0}Tag", tablePrefix);
            sqlCommand.ExecuteNonQuery();

            sqlCommand.CommandText = string.Format(@"IF EXISTS (SELECT * FROM dbo.sysobjects WHERE id = object_id('FK_{0}Point_{0}Tag') AND OBJECTPROPERTY(id, 'IsForeignKey') = 1)
                                                    ALTER TABLE {0}Point DROP CONSTRAINT FK_{0}Point_{0}Tag", tablePrefix);
            sqlCommand.ExecuteNonQuery();

            sqlCommand.CommandText = string.Format(@"IF EXISTS (SELECT * FROM dbo.sysobjects WHERE id = object_id('FK_{0}Tag_{0}Point') AND OBJECTPROPERTY(id, 'IsForeignKey') = 1)
                                                    ALTER TABLE {0}Tag DROP CONSTRAINT FK_{0}Tag_{0}Point", tablePrefix);
            sqlCommand.ExecuteNonQuery();

            sqlCommand.CommandText = string.Format(@"IF EXISTS (SELECT * FROM dbo.sysobjects WHERE id = object_id('FK_{0}ValueDateTime_{0}Attribute') AND OBJECTPROPERTY(id, 'IsForeignKey') = 1)
                                                    ALTER TABLE {0}ValueDateTime DROP CONSTRAINT FK_{0}ValueDateTime_{0}Attribute", tablePrefix);
            sqlCommand.ExecuteNonQuery();

            sqlCommand.CommandText = string.Format(@"IF EXISTS (SELECT * FROM dbo.sysobjects WHERE id = object_id('FK_{0}ValueDateTime_{0}Point') AND OBJECTPROPERTY(id, 'IsForeignKey') = 1)
                                                    ALTER TABLE {0}ValueDateTime DROP CONSTRAINT FK_{0}ValueDateTime_{0}Point", tablePrefix);
            sqlCommand.ExecuteNonQuery();

            sqlCommand.CommandText = string.Format(@"IF EXISTS (SELECT * FROM dbo.sysobjects WHERE id = object_id('FK_{0}ValueDateTime_{0}Tag') AND OBJECTPROPERTY(id, 'IsForeignKey') = 1)
                                                    ALTER TABLE {0}ValueDateTime DROP CONSTRAINT FK_{0}ValueDateTime_{0}Tag", tablePrefix);
            sqlCommand.ExecuteNonQuery();

            sqlCommand.CommandText = string.Format(@"IF EXISTS (SELECT * FROM dbo.sysobjects WHERE id = object_id('FK_{0}ValueFloat_{0}Attribute') AND OBJECTPROPERTY(id, 'IsForeignKey') = 1)
                                                    ALTER TABLE {0}ValueFloat DROP CONSTRAINT FK_{0}ValueFloat_{0}Attribute", tablePrefix);
            sqlCommand.ExecuteNonQuery();

            sqlCommand.CommandText = string.Format(@"IF EXISTS (SELECT * FROM dbo.sysobjects WHERE id = object_id('FK_{0}ValueFloat_{0}Point') AND OBJECTPROPERTY(id, 'IsForeignKey') = 1)
                                                    ALTER TABLE {0}ValueFloat DROP CONSTRAINT FK_{0}ValueFloat_{0}Point", tablePrefix);
            sqlCommand.ExecuteNonQuery();

            sqlCommand.CommandText = string.Format(@"IF EXISTS (SELECT * FROM dbo.sysobjects WHERE id = object_id('FK_{0}ValueFloat_{0}Tag') AND OBJECTPROPERTY(id, 'IsForeignKey') = 1)
                                                    ALTER TABLE {0}ValueFloat DROP CONSTRAINT FK_{0}ValueFloat_{0}Tag", tablePrefix);
            sqlCommand.ExecuteNonQuery();

            sqlCommand.CommandText = string.Format(@"IF EXISTS (SELECT * FROM dbo.sysobjects WHERE id = object_id('FK_{0}ValueInt_{0}Attribute') AND OBJECTPROPERTY(id, 'IsForeignKey') = 1)
                                                    ALTER TABLE {0}ValueInt DROP CONSTRAINT FK_{0}ValueInt_{0}Attribute", tablePrefix);
            sqlCommand.ExecuteNonQuery();

            sqlCommand.CommandText = string.Format(@"IF EXISTS (SELECT * FROM dbo.sysobjects WHERE id = object_id('FK_{0}ValueInt_{0}Point') AND OBJECTPROPERTY(id, 'IsForeignKey') = 1)
                                                    ALTER TABLE {0}ValueInt DROP CONSTRAINT FK_{0}ValueInt_{0}Point", tablePrefix);
            sqlCommand.ExecuteNonQuery();

            sqlCommand.CommandText = string.Format(@"IF EXISTS (SELECT * FROM dbo.sysobjects WHERE id = object_id('FK_{0}ValueInt_{0}Tag') AND OBJECTPROPERTY(id, 'IsForeignKey') = 1)
                                                    ALTER TABLE {0}ValueInt DROP CONSTRAINT FK_{0}ValueInt_{0}Tag", tablePrefix);
            sqlCommand.ExecuteNonQuery();

            sqlCommand.CommandText = string.Format(@"IF EXISTS (SELECT * FROM dbo.sysobjects WHERE id = object_id('FK_{0}ValueString_{0}Attribute') AND OBJECTPROPERTY(id, 'IsForeignKey') = 1)
                                                    ALTER TABLE {0}ValueString DROP CONSTRAINT FK_{0}ValueString_{0}Attribute", tablePrefix);
            sqlCommand.ExecuteNonQuery();

            sqlCommand.CommandText = string.Format(@"IF EXISTS (SELECT * FROM dbo.sysobjects WHERE id = object_id('FK_{0}ValueString_{0}Point') AND OBJECTPROPERTY(id, 'IsForeignKey') = 1)
                                                    ALTER TABLE {0}ValueString DROP CONSTRAINT FK_{0}ValueString_{0}Point", tablePrefix);
            sqlCommand.ExecuteNonQuery();

            sqlCommand.CommandText = string.Format(@"IF EXISTS (SELECT * FROM dbo.sysobjects WHERE id = object_id('FK_{0}ValueString_{0}Tag') AND OBJECTPROPERTY(id, 'IsForeignKey') = 1)
                                                    ALTER TABLE {0}ValueString DROP CONSTRAINT FK_{0}ValueString_{0}Tag", tablePrefix);
            sqlCommand.ExecuteNonQuery();

            sqlCommand.CommandText = string.Format(@"IF EXISTS (SELECT * FROM dbo.sysobjects WHERE id = object_id('FK_{0}Tag_Keepers') AND OBJECTPROPERTY(id, 'IsForeignKey') = 1)
													ALTER TABLE {0}Tag DROP CONSTRAINT FK_{0}Tag_Keepers", tablePrefix);
            sqlCommand.ExecuteNonQuery();

            if (tablePrefix.Length == 0)
            {
                sqlCommand.CommandText = @"IF EXISTS (SELECT * FROM dbo.sysobjects WHERE id = object_id('FK_KeepersProperties_Keeper') AND OBJECTPROPERTY(id, 'IsForeignKey') = 1)
													ALTER TABLE KeepersProperties DROP CONSTRAINT FK_KeepersProperties_Keeper";
                sqlCommand.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Creates all foreign keys of one table set. Value rows cascade from both Attribute and
        /// Point, and Tag cascades from Keeper, while Tag to Point is NO ACTION, so a point still
        /// referenced as a tag's last point cannot be deleted. A DbException stops the sequence
        /// silently, leaving later keys uncreated.
        /// </summary>
        private void CreateRelation(string tablePrefix, SqlCommand sqlCommand)
        {
            try
            {
                // При изменении имен ограничителей следует обязательно менять метод CheckRelation
                if (tablePrefix.Length == 0)
                {
                    // Only the unprefixed set links KeepersProperties to Keeper, mirroring
                    // CreateTable.
                    sqlCommand.CommandText = "ALTER TABLE KeepersProperties ADD CONSTRAINT FK_KeepersProperties_Keeper FOREIGN KEY (IDKeeper) REFERENCES Keeper (IDKeeper)";
                    sqlCommand.ExecuteNonQuery();
                }

                // Tags of both sets reference the single Keeper table, and deleting a keeper
                // deletes its tags.
                sqlCommand.CommandText = string.Format("ALTER TABLE {0}Tag ADD CONSTRAINT FK_{0}Tag_Keepers FOREIGN KEY (IDKeeper) REFERENCES Keeper (IDKeeper) ON DELETE CASCADE", tablePrefix);
                sqlCommand.ExecuteNonQuery();

                sqlCommand.CommandText = string.Format(@"ALTER TABLE {0}Attribute ADD CONSTRAINT FK_{0}Attribute_{0}Tag 
	                                                FOREIGN KEY (IDtag) REFERENCES {0}Tag (IDtag)", tablePrefix);
                sqlCommand.ExecuteNonQuery();

                sqlCommand.CommandText = string.Format(@"ALTER TABLE {0}Point ADD CONSTRAINT FK_{0}Point_{0}Tag 
	                                                FOREIGN KEY (IDtag) REFERENCES {0}Tag (IDtag)", tablePrefix);
                sqlCommand.ExecuteNonQuery();

                // Creates the cycle between Tag and Point; it is added after both tables exist,
                // and DeleteDB and CheckDB drop it before removing or rebuilding either table.
                sqlCommand.CommandText = String.Format(@"ALTER TABLE {0}Tag ADD CONSTRAINT FK_{0}Tag_{0}Point 
	                                                FOREIGN KEY (IDlastpoint) REFERENCES {0}Point (IDpoint) ON DELETE NO ACTION", tablePrefix);
                sqlCommand.ExecuteNonQuery();

                sqlCommand.CommandText = string.Format(@"ALTER TABLE {0}ValueDateTime ADD CONSTRAINT FK_{0}ValueDateTime_{0}Attribute 
	                                                FOREIGN KEY (IDattr) REFERENCES {0}Attribute (IDattr) ON DELETE CASCADE", tablePrefix);
                sqlCommand.ExecuteNonQuery();

                sqlCommand.CommandText = String.Format(@"ALTER TABLE {0}ValueDateTime ADD CONSTRAINT FK_{0}ValueDateTime_{0}Point 
	                                                FOREIGN KEY (IDpoint) REFERENCES {0}Point (IDpoint) ON DELETE CASCADE", tablePrefix);
                sqlCommand.ExecuteNonQuery();

                sqlCommand.CommandText = string.Format(@"ALTER TABLE {0}ValueFloat ADD CONSTRAINT FK_{0}ValueFloat_{0}Attribute 
	                                                FOREIGN KEY (IDattr) REFERENCES {0}Attribute (IDattr) ON DELETE CASCADE", tablePrefix);
                sqlCommand.ExecuteNonQuery();

                sqlCommand.CommandText = string.Format(@"ALTER TABLE {0}ValueFloat ADD CONSTRAINT FK_{0}ValueFloat_{0}Point 
	                                                FOREIGN KEY (IDpoint) REFERENCES {0}Point (IDpoint) ON DELETE CASCADE", tablePrefix);
                sqlCommand.ExecuteNonQuery();

                sqlCommand.CommandText = string.Format(@"ALTER TABLE {0}ValueInt ADD CONSTRAINT FK_{0}ValueInt_{0}Attribute 
	                                                FOREIGN KEY (IDattr) REFERENCES {0}Attribute (IDattr) ON DELETE CASCADE", tablePrefix);
                sqlCommand.ExecuteNonQuery();

                sqlCommand.CommandText = string.Format(@"ALTER TABLE {0}ValueInt ADD CONSTRAINT FK_{0}ValueInt_{0}Point 
	                                                FOREIGN KEY (IDpoint) REFERENCES {0}Point (IDpoint) ON DELETE CASCADE", tablePrefix);
                sqlCommand.ExecuteNonQuery();

                sqlCommand.CommandText = string.Format(@"ALTER TABLE {0}ValueString ADD CONSTRAINT FK_{0}ValueString_{0}Attribute 
	                                                FOREIGN KEY (IDattr) REFERENCES {0}Attribute (IDattr) ON DELETE CASCADE", tablePrefix);
                sqlCommand.ExecuteNonQuery();

                sqlCommand.CommandText = string.Format(@"ALTER TABLE {0}ValueString ADD CONSTRAINT FK_{0}ValueString_{0}Point 
	                                                FOREIGN KEY (IDpoint) REFERENCES {0}Point (IDpoint) ON DELETE CASCADE", tablePrefix);
                sqlCommand.ExecuteNonQuery();
            }
            catch (DbException)
            { }
            catch (Exception ex)
            {
                // Non-database errors are rethrown as a plain Exception that keeps the original as
                // inner exception.
                throw new Exception(ex.Message, ex);
            }
        }

        /// <summary>
        /// Проверка существования БД
        /// </summary>
        /// <returns>
        /// True - БД существует, False - БД несущесвтует
        /// </returns>
        private bool DBExists()
        {
               // Админ соглашения, настроенные для указанного подключения
                SqlConnectionStringBuilder connectionStringBuilder = new SqlConnectionStringBuilder(_connectionString);
            // The target database name is taken from the connection string, and the catalog is
            // then cleared so the connection opens against the server default database, where
            // master.dbo.sysdatabases can be queried.
            string dbName = connectionStringBuilder.InitialCatalog;

            // Строка подключения к мастеру для проверки наличия БД
            connectionStringBuilder.InitialCatalog = string.Empty;
            using (SqlConnection masterConnect = new SqlConnection(connectionStringBuilder.ToString()))
            {
                using (SqlCommand masterSqlCommand = new SqlCommand(string.Empty, masterConnect))
                {
                    try
                    {
                        masterConnect.Open();

                        // The database name is passed as a parameter here; a count of 0 means it
                        // does not exist.
                        masterSqlCommand.CommandText = "SELECT Count(name) FROM master.dbo.sysdatabases WHERE name = @name";
                        masterSqlCommand.Parameters.AddWithValue("@name", dbName);

                        if ((int)masterSqlCommand.ExecuteScalar() == 0)
                            return false;
                    }
                    catch (DbException)
                    {
                        // A connection or query error is treated as "does not exist", which makes
                        // CreateDB and CheckDB attempt to create the database.
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Создание БД на основе строки подключения и структуры БД
        /// </summary>
        /// <returns></returns>
        private bool CreateDataBase()
        {
            // Connects without a catalog, creates the database, switches this session into it with
            // USE, and builds the tables and relations there. A connection failure throws
            // DBConnectionErrorException; any later error only returns false, and objects already
            // created stay in place.
            bool isTrueValue = true;

            // Администартивные соглашения. При испльзовании стадвртных соглашений для создания БД не делается перепроверка существовании БД выше, будет вылетать ошибка, при создании уже существующей БД
            SqlConnectionStringBuilder localDBConnectBuilder = new SqlConnectionStringBuilder(_connectionString);
            string dbName = localDBConnectBuilder.InitialCatalog;

            // Строка подключения к мастеру для создания БД
            localDBConnectBuilder.InitialCatalog = string.Empty;
            using (SqlConnection masterConnect = new SqlConnection(localDBConnectBuilder.ToString()))
            {
                using (SqlCommand masterSqlCommand = new SqlCommand(string.Empty, masterConnect))
                {
                    try
                    {
                        masterConnect.Open();
                    }
                    catch (DbException ex)
                    {
                        throw new DBConnectionErrorException(string.Format("{0} Error:{1}", masterConnect.DataSource, ex.Message), ex);
                    }                 

                    try
                    {
                        masterSqlCommand.CommandText = string.Format("CREATE DATABASE {0}", dbName);
                        masterSqlCommand.ExecuteNonQuery();

                        // USE changes the database for this open session, so the following
                        // CreateTable and CreateRelation calls act on the new database rather than
                        // the default one.
                        masterSqlCommand.CommandText = string.Format("USE {0}", dbName);
                        masterSqlCommand.ExecuteNonQuery();

                        // Tables are created before relations because every foreign key references
                        // tables that must already exist; the ODB set follows only in ODB_Work
                        // mode.
                        CreateTable(string.Empty, masterSqlCommand);
                        CreateRelation(string.Empty, masterSqlCommand);

                        if (_workMode == KeeperWorkMode.ODB_Work)
                        {
                            CreateTable(SQLQueryText.ODBPrefix, masterSqlCommand);
                            CreateRelation(SQLQueryText.ODBPrefix, masterSqlCommand);
                        }
                    }
                    catch
                    {
                        // Every exception type is caught here, so creation failures, including DDL
                        // errors, are reported only through the false result.
                        isTrueValue = false;
                    }
                }
            }

            return isTrueValue;
        }

        #endregion
    }
}
