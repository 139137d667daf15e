/*
 * Keeps tag history in an Oracle schema. The schema holds a keeper registry, a keeper property
 * table, tag and attribute metadata, and points whose attribute values sit in four typed value
 * tables; when WorkMode is DoubleStorage, a second set of tag, attribute, point and value tables
 * named with SQLQueryText.ODBPrefix is kept alongside. CreateDB or CheckDB build or repair that
 * schema. RegisterDataKeeper must then set _keeperID before InsertTag, WriteKeeperProperties or
 * history trimming do anything, and InsertTag resolves tag and attribute IDs and reads each tag's
 * last-point IDs. The write methods add or overwrite points, keep each tag's IDlastpoint column on
 * its newest point, and then call Clear to trim points older than the keeping depths; operations
 * that touch the database open their own connection.
 */
using System;
using System.Collections.Generic;

using System.Data.OracleClient;
using System.Data;
using System.Data.Common;
using System.Data.SqlTypes;

using DataBase.Tools.Exceptions;

using Ralvatix.TDS.Tools.DataKeeper;
using Ralvatix.TDS.Tools;
using Ralvatix.TDS.Tools.LogSupport;
using System.Globalization;

namespace DataBase.Tools.WT.Oracle
{
    /// <summary>
    /// Представляет базу данных Oracle
    /// </summary>
    public class OracleWTStorage : IWTStorage
    {
        /// <summary>
        /// Read by OpenConnection for every new connection; it only changes through the
        /// ConnectionString setter, which ignores null and empty values.
        /// </summary>
        private string _connectionString;
        /// <summary>
        /// Decides whether the ODB-prefixed tables are created, checked, written to and trimmed
        /// along with the core tables; the default value of the enum leaves them out unless it
        /// happens to be DoubleStorage.
        /// </summary>
        private KeeperWorkMode _workMode;
        /// <summary>
        /// Stays -1 until RegisterDataKeeper succeeds. InsertTag throws while it is -1,
        /// WriteKeeperProperties and Clear return without doing anything, and ReadKeeperProperties
        /// queries with -1 as it stands.
        /// </summary>
        private int _keeperID = -1;
        /// <summary>
        /// Number of days of history kept in the core Point table; Clear deletes points whose
        /// PointTimestampSTD is at or before now minus this many days, and skips the core table
        /// when the value is not positive.
        /// </summary>
        private int _keepingDepth = 30;
        /// <summary>
        /// Same as _keepingDepth but for the ODBPoint table, used by Clear only in DoubleStorage
        /// mode.
        /// </summary>
        private int _keepingDepthODB = 30;
        /// <summary>
        /// Passed by CleanDB to Clear as the requested deletion count; Clear caps it at 100 rows
        /// per table per call, so the default of 1000 still deletes at most 100.
        /// </summary>
        private int _deletePointNumber = 1000;
        /// <summary>
        /// Gate for every call to Clear from the write methods and CleanDB. The two depth setters
        /// recompute it: any positive depth turns it on, and it turns off only when both depths end
        /// up at zero.
        /// </summary>
        private bool _canDelete = true;
        /// <summary>
        /// Culture-fixed number format used when Quality is written into SQL text, so a quality of
        /// 0.5 is always written as 0.5 and never with a comma that would break the statement under
        /// a culture such as ru-RU.
        /// </summary>
        private readonly NumberFormatInfo _numberInfo;
        /// <summary>
        /// Set by Initialize; WriteMessageToLog writes nothing while it is null, so errors it
        /// swallows before Initialize leave no trace.
        /// </summary>
        private ILogSupport _logSupport;

        /// <summary>
        /// Создает экземпляр объекта
        /// </summary>
        public OracleWTStorage()
        {
            // Passing false for useUserOverride keeps the machine's regional settings from
            // changing the decimal separator.
            _numberInfo = new CultureInfo("en-US", false).NumberFormat;
        }

#region IWTStorage Members

        /// <summary>
        /// Строка подключения к базе данных
        /// <para></para>
        /// Не может быть null и Empty
        /// </summary>
        public string ConnectionString
        {
            get
            {
                return _connectionString;
            }
            set
            {
                // A null or empty value is ignored without an exception, so the previous string,
                // or null if none was ever set, remains in use.
                if (value != null && value.Length > 0)
                {
                    _connectionString = value;
                }
            }
        }

        /// <summary>
        /// Режим работы сервера базы данных
        /// </summary>
        public KeeperWorkMode WorkMode
        {
            get
            {
                return _workMode;
            }
            set
            {
                _workMode = value;
            }
        }

        /// <summary>
        /// Количество удаляемых точек
        /// <para></para>
        /// Должно быть больше 0
        /// </summary>
        public int DeletePointNumber
        {
            get
            {
                return _deletePointNumber;
            }
            set
            {
                // Only int.MinValue, int.MaxValue and the current value are rejected; zero and
                // negative counts are stored as given and reach Clear unchanged.
                if (value != int.MinValue && value != int.MaxValue && value != _deletePointNumber)
                {
                    _deletePointNumber = value;
                }
            }
        }

        /// <summary>
        /// Глубина хранения истории в днях
        /// <para></para>
        /// Должно быть больше 0
        /// </summary>
        public int KeepingDepth
        {
            get
            {
                return _keepingDepth;
            }
            set
            {
                if (value != int.MinValue && value != int.MaxValue && value != _keepingDepth)
                {
                    _keepingDepth = value;
                    // The delete flag is recomputed only when the value actually changes. A
                    // positive depth enables deletion, zero disables it only if the ODB depth is
                    // also zero, and a negative depth leaves the flag as it was. Example: with
                    // _keepingDepthODB at 30, setting KeepingDepth to 0 keeps _canDelete true.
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
        /// Глубин хранения истории базы данных оператора
        /// <para></para>
        /// Должно быть больше 0
        /// </summary>
        public int KeepingDepthODB
        {
            get
            {
                return _keepingDepthODB;
            }
            set
            {
                if (value != int.MinValue && value != int.MaxValue && value != _keepingDepthODB)
                {
                    _keepingDepthODB = value;
                    // Mirror of the KeepingDepth rule: setting this to 0 disables deletion only
                    // when _keepingDepth is already 0, and a positive value enables it again.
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
        /// Инициализация базы данных
        /// </summary>
        /// <param name="logSupport">Поддержка протоколирования</param>
        public void Initialize(ILogSupport logSupport)
        {
            // Log support is mandatory here, but it is only used by WriteMessageToLog, which
            // tolerates it being absent if Initialize was never called.
            if (logSupport == null)
            {
                throw new ArgumentNullException("logSupport");
            }

            _logSupport = logSupport;
        }

        /// <summary>
        /// Создать базу данных
        /// </summary>
        public void CreateDB()
        {
            //если в БД нет необходимых таблиц, то их создание
            if (!IsDBExists())
            {
                // Runs only when IsDBExists finds none of the listed tables. If even one of them
                // is present, nothing is created and no error is reported.
                using (OracleConnection oracleConnection = OpenConnection())
                {
                    using (OracleCommand oracleCommand = new OracleCommand(String.Empty, oracleConnection))
                    {
                        //создание таблиц для работы ядра
                        CreateTable(String.Empty,oracleCommand);
                        // Relations are added after the tables because each foreign key names a
                        // table that must already exist; the ODB relations also point at the core
                        // Keeper table, so the core set has to be built first.
                        CreateRelation(String.Empty, oracleCommand);

                        // Unlike CreateDataBase, a DbException thrown while building the schema is
                        // not caught here and reaches the caller, leaving whatever DDL already ran
                        // in place.
                        if (WorkMode == KeeperWorkMode.DoubleStorage)
                        {
                            //создание таблиц для работы оператора
                            CreateTable(SQLQueryText.ODBPrefix,oracleCommand);
                            CreateRelation(SQLQueryText.ODBPrefix, oracleCommand);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Удалить все таблицы созданные в БД
        /// </summary>
        public void DeleteDB()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Проверить структуру БД и тестовое подключение
        /// </summary>
        /// <param name="restore">Необходимо ли восстановить БД если она не корректна</param>
        /// <returns>Возвращает true если структура БД корректна</returns>
        public bool CheckDB(bool restore)
        {
            // The structural check needs the tables, so an empty schema either fails straight away
            // or, with restore, is built from scratch by CreateDataBase, whose own success flag
            // becomes the result.
            if (!(IsDBExists()))
            {
                if (!restore)
                {
                    return false;
                }

                return CreateDataBase();
            }
            else
            {
                // Stays true unless a check finds a wrong column or a DbException is thrown; the
                // repair statements do not change it.
                bool result = true;

                using (OracleConnection oracleConnection = OpenConnection())
                {
                    using (OracleCommand oracleCommand = new OracleCommand(String.Empty, oracleConnection))
                    {
                        try
                        {
                            // Repairs are collected in two passes: sqlQueryList holds CREATE
                            // TABLE, CREATE INDEX and sequence statements, and keyQueryList holds
                            // foreign keys, which are run afterwards so every referenced table
                            // exists by then.
                            List<String> sqlQueryList = new List<String>();
                            List<String> keyQueryList = new List<String>();

                            bool tempResult = true;

                            //Проверка структуры таблиц ядра
                            tempResult = CheckKeeperTable(oracleCommand, sqlQueryList) ? tempResult : false;
                            tempResult = CheckKeeperOptionsTable(oracleCommand, sqlQueryList, keyQueryList) ? tempResult : false;
                            tempResult = CheckTagTable(String.Empty, oracleCommand, sqlQueryList, keyQueryList) ? tempResult : false;
                            tempResult = CheckAttributeTable(String.Empty, oracleCommand, sqlQueryList, keyQueryList) ? tempResult : false;
                            tempResult = CheckPointTable(String.Empty, oracleCommand, sqlQueryList, keyQueryList) ? tempResult : false;
                            tempResult = CheckValueIntTable(String.Empty, oracleCommand, sqlQueryList, keyQueryList) ? tempResult : false;
                            tempResult = CheckValueFloatTable(String.Empty, oracleCommand, sqlQueryList, keyQueryList) ? tempResult : false;
                            tempResult = CheckValueStringTable(String.Empty, oracleCommand, sqlQueryList, keyQueryList) ? tempResult : false;
                            tempResult = CheckValueDateTimeTable(String.Empty, oracleCommand, sqlQueryList, keyQueryList) ? tempResult : false;

                            // Sequences are only queued and never make the result false.
                            CheckSequences(String.Empty, oracleCommand, sqlQueryList);

                            //Проверка структуры таблиц оператора
                            if (WorkMode == KeeperWorkMode.DoubleStorage)
                            {
                                // The ODB checks reuse the same lists, so ODB repairs run in the
                                // same two passes as the core ones.
                                tempResult = CheckTagTable(SQLQueryText.ODBPrefix, oracleCommand, sqlQueryList, keyQueryList) ? tempResult : false;
                                tempResult = CheckAttributeTable(SQLQueryText.ODBPrefix, oracleCommand, sqlQueryList, keyQueryList) ? tempResult : false;
                                tempResult = CheckPointTable(SQLQueryText.ODBPrefix, oracleCommand, sqlQueryList, keyQueryList) ? tempResult : false;
                                tempResult = CheckValueIntTable(SQLQueryText.ODBPrefix, oracleCommand, sqlQueryList, keyQueryList) ? tempResult : false;
                                tempResult = CheckValueFloatTable(SQLQueryText.ODBPrefix, oracleCommand, sqlQueryList, keyQueryList) ? tempResult : false;
                                tempResult = CheckValueStringTable(SQLQueryText.ODBPrefix, oracleCommand, sqlQueryList, keyQueryList) ? tempResult : false;
                                tempResult = CheckValueDateTimeTable(SQLQueryText.ODBPrefix, oracleCommand, sqlQueryList, keyQueryList) ? tempResult : false;

                                CheckSequences(SQLQueryText.ODBPrefix, oracleCommand, sqlQueryList);
                            }

                            //если ошибки есть, то восстанавливаем
                            if (restore && tempResult != false)
                            {
                                // Create statements run first so that the foreign keys queued in
                                // keyQueryList find their tables, indexes and referenced key
                                // columns in place.
                                for (int i = 0; i < sqlQueryList.Count; i++)
                                {
                                    oracleCommand.CommandText = sqlQueryList[i];
                                    oracleCommand.ExecuteNonQuery();
                                }

                                for (int i = 0; i < keyQueryList.Count; i++)
                                {
                                    oracleCommand.CommandText = keyQueryList[i];
                                    oracleCommand.ExecuteNonQuery();
                                }
                            }
                            else
                            {
                                result = tempResult;
                            }
                        }
                        catch (DbException)
                        {
                            // Any database error during checking or repair turns into false;
                            // exceptions of other types, such as a connection failure from
                            // OpenConnection, still propagate.
                            result = false;
                        }
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Зарегистрировать ядро ProTAL.DataKeeper в базе данных
        /// </summary>
        /// <param name="keeperID">Уникальный идентификатор ядра</param>
        /// <exception cref="ArgumentException">Если keeperID == Guid.Empty</exception>
        /// <exception cref="DBQueryException">При ошибке выполнения команды с ошибкой в базе данных.</exception>
        public void RegisterDataKeeper(Guid keeperID)
        {
            // An empty Guid is rejected because the Guid's text is the keeper's name in the Keeper
            // table.
            if (keeperID == Guid.Empty)
            {
                throw new ArgumentException("Keeper ID == Guid.Empty");
            }

            using (OracleConnection oracleConnection = OpenConnection())
            {
                using (OracleCommand oracleCommand = new OracleCommand(String.Empty, oracleConnection))
                {
                    try
                    {
                        // Keeper rows are matched by KeeperName holding the Guid's default text
                        // form, so the same Guid always maps back to the same IDKeeper.
                        oracleCommand.CommandText = String.Format("SELECT IDKeeper FROM Keeper WHERE KeeperName = '{0}'", keeperID);
                        object rawResult = oracleCommand.ExecuteScalar();

                        // ExecuteScalar gives null when no row matches, which is the only case in
                        // which a new keeper row is created.
                        if (rawResult == null)
                        {
                            // The new key is taken from the sequence first and then inserted
                            // explicitly, so _keeperID already holds the value that was written.
                            oracleCommand.CommandText = "SELECT IDKEEPERSEQUENCE.NEXTVAL FROM Dual";
                            _keeperID = Convert.ToInt32(oracleCommand.ExecuteScalar());
                            oracleCommand.CommandText = String.Format("INSERT INTO Keeper(IDKeeper , KeeperName) VALUES({0} , '{1}')", _keeperID, keeperID);
                            oracleCommand.ExecuteNonQuery();
                        }
                        else
                        {
                            // An existing registration is reused, so calling this again with the
                            // same Guid does not add rows.
                            _keeperID = Convert.ToInt32(rawResult);
                        }
                    }
                    catch (DbException ex)
                    {
                        // Database errors are rethrown as DBQueryException carrying the statement
                        // text; _keeperID may already have been assigned from the sequence even
                        // though the insert failed.
                        throw new DBQueryException(String.Format("{0}; CommandText: {1} ", ex.Message, oracleCommand.CommandText), ex);
                    }
                }
            }
        }

        /// <summary>
        /// Записать тег в базу данных.
        /// <para></para>
        /// Если переданые аттрибуты есть в базе, то они обновяться.
        /// Если аттрибутов не будет найдено, то они будут созданы.
        /// </summary>
        /// <param name="savedTag">Информация о теге</param>
        /// <returns>Признак того что сохранение прошло успешно</returns>
        /// <exception cref="ArgumentException">Если ядро не зарегистрирована</exception>
        /// <exception cref="ArgumentNullException">Если savedTag == null</exception>
        /// <exception cref="DBQueryException">При ошибке выполнения команды с ошибкой в базе данных.</exception>
        public bool InsertTag(KeeperTag savedTag)
        {
            // Tags belong to a keeper, so without a registered keeper there is no IDKeeper value
            // to store or match.
            if (_keeperID == -1)
            {
                throw new ArgumentException("Keeper not registered");
            }

            if (savedTag == null)
            {
                throw new ArgumentNullException("savedTag");
            }

            // Never changes; the method either returns true or throws.
            bool result = true;

            using (OracleConnection oracleConnection = OpenConnection())
            {
                using (OracleCommand oracleCommand = new OracleCommand(String.Empty, oracleConnection))
                {
                    try
                    {
                        //ищем тег в базе данных
                        oracleCommand.CommandText = String.Format("SELECT IDTag FROM Tag WHERE Name = '{0}' AND IDKeeper = {1}", ToSqlText(savedTag.Name), _keeperID);
                        // A tag is identified by its name within this keeper; null means no such
                        // tag, and ToSqlText doubles any quote in the name so it stays inside the
                        // literal.
                        object tagID = oracleCommand.ExecuteScalar();

                        //если тег не будет обнаружен, то добавляем его
                        if (tagID == null)
                        {
                            // A new tag takes its ID from IDTAGSEQUENCE, and its IDLastPoint
                            // becomes DefaultValue.UndefainedInt because no point has been written
                            // for it yet.
                            oracleCommand.CommandText = "SELECT IDTAGSEQUENCE.NEXTVAL FROM Dual";
                            savedTag.ID = Convert.ToInt32(oracleCommand.ExecuteScalar());
                            oracleCommand.CommandText = String.Format("INSERT INTO Tag (IDTag , Name, Code , IDKeeper) VALUES ({0},'{1}','{2}','{3}')", savedTag.ID, ToSqlText(savedTag.Name), ToSqlText(savedTag.Code), _keeperID);
                            oracleCommand.ExecuteNonQuery();
                            savedTag.IDLastPoint = DefaultValue.UndefainedInt;
                        }
                        else
                        {
                            // For an existing tag the stored ID replaces whatever savedTag.ID
                            // held, and the last-point ID is read back from the Tag row.
                            savedTag.ID = Convert.ToInt32(tagID);

                            //ищем ID последней точки в базе данных
                            oracleCommand.CommandText = String.Format("SELECT IDlastpoint FROM Tag WHERE IDTag = {0} AND IDKeeper = {1}", savedTag.ID, _keeperID);
                            object lastPointID = oracleCommand.ExecuteScalar();

                            // IDlastpoint is NULL until the first point is written, and
                            // ExecuteScalar returns DBNull for a NULL column, so both null and
                            // DBNull mean there is no last point.
                            if (lastPointID == null || DBNull.Value.Equals(lastPointID))
                            {
                                savedTag.IDLastPoint = DefaultValue.UndefainedInt;
                            }
                            else
                            {
                                savedTag.IDLastPoint = Convert.ToInt64(lastPointID);
                            }
                        }

                        //Добавляем аттрибуты
                        foreach (KeeperTagAttribute attribute in savedTag.SaveAttributeEnumerator)
                        {
                            //Проверяем наличие аттрибута
                            oracleCommand.CommandText = String.Format("SELECT IDAttribute FROM Attribute WHERE Name = '{0}' AND IDTag = {1}", ToSqlText(attribute.Name), savedTag.ID);
                            // The tagID variable is reused here to hold the attribute lookup
                            // result; attributes are matched by name within the tag.
                            tagID = oracleCommand.ExecuteScalar();

                            //если аттрибут не найдет, то добавляем
                            if (tagID == null)
                            {
                                oracleCommand.CommandText = "SELECT IDATTRIBUTESEQUENCE.NEXTVAL FROM Dual";
                                attribute.ID = Convert.ToInt32(oracleCommand.ExecuteScalar());
                                // New attributes take their ID from IDATTRIBUTESEQUENCE. Trend is
                                // stored as 1 or 0 and Type as the enum's integer value, which
                                // GetTagsEnumerator later converts back.
                                oracleCommand.CommandText = String.Format("INSERT INTO Attribute (IDAttribute , IDTag, Name, Trend, Type) VALUES ({0},{1},'{2}',{3},{4})", attribute.ID, savedTag.ID, ToSqlText(attribute.Name), attribute.IsTrend ? 1 : 0, Convert.ToInt32(attribute.Type));
                                oracleCommand.ExecuteNonQuery();
                            }
                            else
                            {
                                attribute.ID = Convert.ToInt32(tagID);
                                // An existing attribute keeps its ID and name; only its Trend flag
                                // and Type are overwritten, so changing a type moves later values
                                // into another value table.
                                oracleCommand.CommandText = String.Format("UPDATE Attribute SET Trend = {0} , Type = {1}  WHERE IDAttribute = {2}", attribute.IsTrend ? 1 : 0, Convert.ToInt32(attribute.Type), attribute.ID);
                                oracleCommand.ExecuteScalar();
                            }
                        }

                        // ODB tag and attribute rows reuse the IDs resolved above rather than
                        // drawing from sequences, so the core and ODB rows for one tag share keys.
                        if (_workMode == KeeperWorkMode.DoubleStorage)
                        {
                            //Аналогично ищем тег и аттрибуты для базы данных оператора

                            oracleCommand.CommandText = String.Format("SELECT Count(*) FROM ODBTag WHERE IDTag = {0} AND IDKeeper = {1}", savedTag.ID, _keeperID);

                            // COUNT(*) comes back as a number whose text is compared with "0", so
                            // an existing ODBTag row is detected without reading its columns.
                            if (oracleCommand.ExecuteScalar().ToString().Equals("0"))
                            {
                                oracleCommand.CommandText = String.Format("INSERT INTO ODBTag (IDTag, Name, Code, IDKeeper) VALUES ({0},'{1}','{2}','{3}') ", savedTag.ID, ToSqlText(savedTag.Name), ToSqlText(savedTag.Code), _keeperID);
                                oracleCommand.ExecuteScalar();
                                // As in the core branch, a new ODB tag has no last point yet.
                                savedTag.IDLastPointODB = DefaultValue.UndefainedInt;
                            }
                            else
                            {
                                //ищем ID последней точки в базе данных
                                oracleCommand.CommandText = String.Format("SELECT IDlastpoint FROM ODBTag WHERE IDTag = {0} AND IDKeeper = {1}", savedTag.ID, _keeperID);
                                object lastPointID = oracleCommand.ExecuteScalar();

                                if (lastPointID == null || DBNull.Value.Equals(lastPointID))
                                {
                                    savedTag.IDLastPointODB = DefaultValue.UndefainedInt;
                                }
                                else
                                {
                                    savedTag.IDLastPointODB = Convert.ToInt64(lastPointID);
                                }
                            }

                            // Relies on the core loop having set attribute.ID, since ODBAttribute
                            // rows are looked up and inserted by that same ID rather than by name.
                            foreach (KeeperTagAttribute attribute in savedTag.SaveAttributeEnumerator)
                            {
                                //Проверяем наличие аттрибута

                                oracleCommand.CommandText = String.Format("SELECT Count(*) FROM ODBAttribute WHERE IDAttribute = {0}", attribute.ID);

                                if (oracleCommand.ExecuteScalar().ToString().Equals("0"))
                                {
                                    // Same column layout as the core Attribute insert; Trend and
                                    // Type are encoded the same way.
                                    oracleCommand.CommandText = String.Format("INSERT INTO ODBAttribute (IDAttribute , IDTag, Name, Trend, Type) VALUES ({0} , '{1}','{2}',{3},{4})", attribute.ID, savedTag.ID, ToSqlText(attribute.Name), attribute.IsTrend ? 1 : 0, Convert.ToInt32(attribute.Type));
                                    oracleCommand.ExecuteScalar();
                                }
                                else
                                {
                                    // Only Trend and Type are refreshed for an ODB attribute that
                                    // already exists.
                                    oracleCommand.CommandText = String.Format("UPDATE ODBAttribute SET Trend = {0} , Type = {1} WHERE IDAttribute = '{2}'", attribute.IsTrend ? 1 : 0, Convert.ToInt32(attribute.Type), attribute.ID);
                                    oracleCommand.ExecuteScalar();
                                }
                            }
                        }
                    }
                    catch (DbException ex)
                    {
                        // Any database error stops processing; rows already written stay in place
                        // because these statements run without a transaction.
                        throw new DBQueryException(String.Format("{0}; CommandText: {1} ", ex.Message, oracleCommand.CommandText), ex);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Получить перечислитель для прочтения сохраненных тегов из базы данных
        /// </summary>
        /// <returns>Перечислитель KeeperTag</returns>
        /// <exception cref="DBQueryException">При ошибке выполнения команды с ошибкой в базе данных.</exception>
        public IEnumerable<KeeperTag> GetTagsEnumerator()
        {
            // This is an iterator, so the connection opens on the first MoveNext and stays open
            // until enumeration finishes or the enumerator is disposed. Every Tag row is returned,
            // whatever its IDKeeper.
            using (OracleConnection oracleConnection = OpenConnection())
            {
                using (OracleCommand oracleCommand = new OracleCommand("SELECT * FROM Tag", oracleConnection))
                {
                    using (OracleDataAdapter oracleAdapter = new OracleDataAdapter(oracleCommand))
                    {
                        using (DataTable dataTable = new DataTable())
                        {
                            oracleAdapter.Fill(dataTable);

                            for (int index = 0; index < dataTable.Rows.Count; index++)
                            {
                                KeeperTag tag = new KeeperTag();
                                tag.Code = dataTable.Rows[index]["Code"].ToString();
                                tag.Name = dataTable.Rows[index]["Name"].ToString();
                                // IDtag arrives as a decimal and is narrowed to int, the type used
                                // for tag IDs elsewhere in this class.
                                tag.ID = Convert.ToInt32(dataTable.Rows[index]["IDtag"]);

                                // Attributes are loaded per tag over the same open connection, so
                                // each yielded tag costs one extra query.
                                using (OracleDataAdapter attributeAdapter = new OracleDataAdapter(String.Format("SELECT * FROM Attribute WHERE IDtag = {0}", tag.ID), oracleConnection))
                                {
                                    using (DataTable attributeTable = new DataTable())
                                    {
                                        attributeAdapter.Fill(attributeTable);

                                        for (int attributeIndex = 0; attributeIndex < attributeTable.Rows.Count; attributeIndex++)
                                        {
                                            KeeperTagAttribute tagAttribute = new KeeperTagAttribute();
                                            tagAttribute.ID = Convert.ToInt32(attributeTable.Rows[attributeIndex]["IDAttribute"]);
                                            tagAttribute.Name = attributeTable.Rows[attributeIndex]["Name"].ToString();
                                            // Trend is read back as its text compared with "1",
                                            // matching the 1/0 encoding written by InsertTag.
                                            tagAttribute.IsTrend = attributeTable.Rows[attributeIndex]["Trend"].ToString().Equals("1");
                                            // Attributes loaded from the database are all marked
                                            // for saving.
                                            tagAttribute.IsSave = true;
                                            tagAttribute.Type = (KeeperValueType)Convert.ToInt32(attributeTable.Rows[attributeIndex]["Type"]);
                                            bool added;
                                            // The added flag is not checked; the attribute is
                                            // passed to the tag and the outcome is ignored.
                                            tag.AddAttribute(tagAttribute, out added);
                                        }
                                    }
                                }

                                // The tag is yielded only after all its attributes are attached.
                                yield return tag;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Записать точку с данными в базу данных.
        /// </summary>
        /// <param name="point">Объект StorageSavedPoint, содержащий информацию о точке, требуемой для записи</param>
        /// <exception cref="DBQueryException">При ошибке выполнения запроса, запрос отменяется</exception>
        public void WritePoint(StorageSavedPoint point)
        {
            // Wraps the single point in an array so it goes through the same transaction, ODB
            // mirroring and cleanup as a batch.
            WritePoint(new StorageSavedPoint[] { point });
        }

        /// <summary>
        /// Записать коллекцию точек с данными в базу данных.
        /// </summary>
        /// <param name="points">Коллекция объектов StorageSavedPoint, содержащих информацию о точке, требуемой для записи</param>
        /// <exception cref="ArgumentNullException">points == null</exception>
        /// <exception cref="DBQueryException">При ошибке выполнения запроса, запрос отменяется</exception>
        public void WritePoint(ICollection<StorageSavedPoint> points)
        {
            if (points == null)
            {
                throw new ArgumentNullException("points");
            }

            // An empty collection returns before any connection is opened, so no cleanup runs
            // either.
            if (points.Count == 0)
            {
                return;
            }

            using (OracleConnection oracleConnection = OpenConnection())
            {
                // Serializable isolation keeps the read-then-write steps on IDLastPoint from
                // mixing with other writers inside this transaction.
                using (OracleTransaction oracleTransaction = oracleConnection.BeginTransaction(IsolationLevel.Serializable))
                {
                    using (OracleCommand oracleCommand = new OracleCommand(String.Empty, oracleConnection, oracleTransaction))
                    {
                        try
                        {
                            // Batch writes can take long, so each statement may run for up to 600
                            // seconds before the provider gives up.
                            oracleCommand.CommandTimeout = 600;

                            //запись в ядро
                            WritePoint(points, oracleCommand, String.Empty);

                            //запись в ОДБ
                            if (_workMode == KeeperWorkMode.DoubleStorage)
                            {
                                // The ODB write uses the same command and transaction, so core and
                                // ODB rows are committed or rolled back together.
                                WritePoint(points, oracleCommand, SQLQueryText.ODBPrefix);
                            }

                            oracleTransaction.Commit();
                        }
                        catch (DbException ex)
                        {
                            // The whole batch, core and ODB, is undone before the error is
                            // rethrown with the failing statement's text.
                            if (oracleTransaction != null)
                            {
                                oracleTransaction.Rollback();
                            }
                            throw new DBQueryException(String.Format("{0}; CommandText: {1} ", ex.Message, oracleCommand.CommandText), ex);
                        }

                        // Cleanup runs only after a successful commit and on a command with no
                        // transaction, so its deletes are separate from the write. A DbException
                        // here is not caught and reaches the caller unwrapped.
                        if (_canDelete)
                        {
                            using (OracleCommand clearCommand = new OracleCommand(String.Empty, oracleConnection))
                            {
                                // The number of points just written is also the number requested
                                // for deletion, so history is trimmed at about the rate it grows,
                                // within Clear's cap of 100.
                                Clear(clearCommand, points.Count);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Записать коллекцию точек с данными в базу данных.
        /// </summary>
        /// <param name="points">Коллекция структур StorageSavedData, содержащих информацию о точках, требуемых для записи</param>
        /// <exception cref="ArgumentNullException">points == null</exception>
        /// <exception cref="DBQueryException">При ошибке выполнения запроса, запрос отменяется</exception>
        public void WritePoint(List<StorageSavedData> points)
        {
            // Each StorageSavedData is written by the private overload in its own transaction on
            // this shared connection.
            if (points == null)
            {
                throw new ArgumentNullException("points");
            }

            if (points.Count == 0)
            {
                // An empty list returns before opening a connection.
                return;
            }

            using (OracleConnection connection = OpenConnection())
            {
                // All core writes run before any ODB write. A failure throws DBQueryException and
                // stops the loop, while items already committed stay in the database.
                for (int i = 0; i < points.Count; i++)
                {
                    WritePoint(String.Empty, connection, points[i]);
                }

                if (WorkMode == KeeperWorkMode.DoubleStorage)
                {
                    for (int i = 0; i < points.Count; i++)
                    {
                        // The ODB pass reads and updates the IDLastPointODB values, separate from
                        // the core pass.
                        WritePoint(SQLQueryText.ODBPrefix, connection, points[i]);
                    }
                }

                // Cleanup failures here are only logged, unlike the ICollection overload, where
                // they propagate.
                if (_canDelete)
                {
                    try
                    {
                        using (OracleCommand clearCommand = new OracleCommand(String.Empty, connection))
                        {
                            Clear(clearCommand, points.Count);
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
        /// Заполнение значениями точек в базе данных для последующей записи
        /// </summary>
        /// <param name="tagInfo">Информация о тегах</param>
        public void PrepareForWrite(List<TagInfo> tagInfo)
        {
            // A null list is rejected; an empty one opens a connection and commits an empty
            // transaction.
            if (tagInfo == null)
            {
                throw new ArgumentNullException("tagInfo");
            }

            using (OracleConnection connection = OpenConnection())
            {
                // All placeholder rows for all tags go into one transaction, so a single failure
                // removes every insert made by this call.
                using (OracleTransaction transaction = connection.BeginTransaction())
                {
                    using (OracleCommand command = new OracleCommand(String.Empty, connection, transaction))
                    {
                        try
                        {
                            for (int i = 0; i < tagInfo.Count; i++)
                            {
                                // Tags that have no last point yet are skipped; there is no point
                                // row to attach values to.
                                if (tagInfo[i].IDLastPoint != DefaultValue.UndefainedInt)
                                {
                                    //Заполняем записи в таблице значений не трендовых
                                    foreach (KeeperTagAttribute attribute in tagInfo[i].KeeperTagInfo.NoTrendAttributeEnumerator)
                                    {
                                        // Makes sure each non-trend attribute has a value row on
                                        // the tag's last point, so later UPDATE statements against
                                        // that point find a row to change.
                                        command.CommandText = String.Format("SELECT COUNT(*) FROM {0} WHERE IDAttribute = {1} AND IDPoint = {2}", WTStorageTools.GetValueTableName(attribute.Type), attribute.ID, tagInfo[i].IDLastPoint);

                                        // Only missing rows are created, so calling this twice
                                        // adds nothing the second time.
                                        if (Convert.ToInt32(command.ExecuteScalar()) == 0)
                                        {
                                            string dateValue;

                                            //добавляем запись
                                            switch (attribute.Type)
                                            {
                                                case KeeperValueType.Date:
                                                    // A date placeholder uses the current local time to
                                                    // the second, with both millisecond columns set to
                                                    // 0.
                                                    dateValue = DateTime.Now.ToString("dd.MM.yyyy HH:mm:ss");
                                                    command.CommandText = String.Format("INSERT INTO ValueDateTime(IDAttribute, IDpoint, Value, EditedValue , ValueMillisecond,  EditedValueMillisecond) VALUES({0},{1},TO_DATE('{2}','DD.MM.YYYY HH24:MI:SS'),TO_DATE('{3}','DD.MM.YYYY HH24:MI:SS'),0,0)", attribute.ID, tagInfo[i].IDLastPoint, dateValue, dateValue);
                                                    break;
                                                case KeeperValueType.Integer:
                                                case KeeperValueType.Float:
                                                    // Integer and float placeholders go to the type's
                                                    // value table with 0 in both Value and EditedValue.
                                                    command.CommandText = String.Format("INSERT INTO {0}(IDAttribute, IDpoint, Value, EditedValue) VALUES({1},{2},0,0)", WTStorageTools.GetValueTableName(attribute.Type), attribute.ID, tagInfo[i].IDLastPoint);
                                                    break;
                                                case KeeperValueType.String:
                                                    // String placeholders are empty strings in both
                                                    // columns.
                                                    command.CommandText = String.Format("INSERT INTO ValueString(IDAttribute, IDpoint, Value, EditedValue) VALUES({0},{1},'','')", attribute.ID, tagInfo[i].IDLastPoint);
                                                    break;
                                            }

                                            command.ExecuteNonQuery();
                                        }
                                    }

                                    // The ODB rows are filled only in DoubleStorage mode and only
                                    // when the tag has an ODB last point; a missing core last
                                    // point skips this block too, since it is nested under that
                                    // check.
                                    if (WorkMode == KeeperWorkMode.DoubleStorage && tagInfo[i].IDLastPointODB != DefaultValue.UndefainedInt)
                                    {
                                        //Заполняем записи в таблице ОДБ
                                        foreach (KeeperTagAttribute attribute in tagInfo[i].KeeperTagInfo.NoTrendAttributeEnumerator)
                                        {
                                            // Same existence check as the core loop, against the
                                            // ODB value table and the ODB last point.
                                            command.CommandText = String.Format("SELECT COUNT(*) FROM ODB{0} WHERE IDAttribute = {1} AND IDPoint = {2}", WTStorageTools.GetValueTableName(attribute.Type), attribute.ID, tagInfo[i].IDLastPointODB);

                                            if (Convert.ToInt32(command.ExecuteScalar()) == 0)
                                            {
                                                string dateValue;

                                                //добавляем запись
                                                switch (attribute.Type)
                                                {
                                                    case KeeperValueType.Date:
                                                        dateValue = DateTime.Now.ToString("dd.MM.yyyy HH:mm:ss");
                                                        command.CommandText = String.Format("INSERT INTO ODBValueDateTime(IDAttribute, IDpoint, Value, EditedValue , ValueMillisecond,  EditedValueMillisecond) VALUES({0},{1},TO_DATE('{2}','DD.MM.YYYY HH24:MI:SS'),TO_DATE('{3}','DD.MM.YYYY HH24:MI:SS'),0,0)", attribute.ID, tagInfo[i].IDLastPointODB, dateValue, dateValue);
                                                        break;
                                                    case KeeperValueType.Integer:
                                                    case KeeperValueType.Float:
                                                        command.CommandText = String.Format("INSERT INTO ODB{0}(IDAttribute, IDpoint, Value, EditedValue) VALUES({1},{2},0,0)", WTStorageTools.GetValueTableName(attribute.Type), attribute.ID, tagInfo[i].IDLastPointODB);
                                                        break;
                                                    case KeeperValueType.String:
                                                        command.CommandText = String.Format("INSERT INTO ODBValueString(IDAttribute, IDpoint, Value, EditedValue) VALUES({0},{1},'','')", attribute.ID, tagInfo[i].IDLastPointODB);
                                                        break;
                                                }

                                                command.ExecuteNonQuery();
                                            }
                                        }
                                    }
                                }
                            }

                            // Commits only after every tag has been processed.
                            transaction.Commit();
                        }
                        catch (DbException ex)
                        {
                            // Rolls back all placeholders from this call and rethrows with the
                            // failing statement's text; a failure of Rollback itself would replace
                            // this exception.
                            transaction.Rollback();
                            throw new DBQueryException(String.Format("{0} CommandText:{1}", ex.Message, command.CommandText), ex);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Прочитать точки тега начиная с определенного времени
        /// </summary>
        /// <param name="tagID">Идентификатор тега записи</param>
        /// <param name="beginTime">Время с которого начинать чтение</param>
        /// <returns>Перечислитель StorageSavedPoint</returns>
        public IEnumerable<StorageSavedPoint> ReadPoints(int tagID, DateTime beginTime)
        {
            // Point times are stored as a second-precision DATE plus a separate millisecond
            // column, so "at or after beginTime" means a later second, or the same second with
            // milliseconds at or above. Example: beginTime 10:00:00.250 matches 10:00:01.000 and
            // 10:00:00.250, but not 10:00:00.100. Only the core Point table is read.
            return ReadPoints(String.Format("SELECT IDpoint FROM Point WHERE IDTag = {0} AND (PointTimestampSTD > TO_DATE('{1}','DD.MM.YYYY HH24:MI:SS') OR (PointTimestampSTD = TO_DATE('{1}' , 'DD.MM.YYYY HH24:MI:SS') AND PointTimestampSTDMillisecond >= {2}))", tagID, beginTime.ToString("dd.MM.yyyy HH:mm:ss"), beginTime.Millisecond));
        }

        /// <summary>
        /// Прочитать точки тега начиная с определенного времени и заончая определенным временем
        /// </summary>
        /// <param name="tagID">Идентификатор тега записи</param>
        /// <param name="beginTime">Время с которого начинать чтение</param>
        /// <param name="endTime">Время до которого будет чтение</param>
        /// <returns>Перечислитель StorageSavedPoint</returns>
        public IEnumerable<StorageSavedPoint> ReadPoints(int tagID, DateTime beginTime, DateTime endTime)
        {
            // Both bounds are inclusive and use the same second-plus-millisecond comparison as the
            // open-ended overload.
            return ReadPoints(String.Format("SELECT IDpoint FROM Point WHERE IDTag = {0} AND ((PointTimestampSTD > TO_DATE('{1}','DD.MM.YYYY HH24:MI:SS') OR (PointTimestampSTD = TO_DATE('{1}' , 'DD.MM.YYYY HH24:MI:SS') AND PointTimestampSTDMillisecond >= {2})) AND (PointTimestampSTD < TO_DATE('{3}','DD.MM.YYYY HH24:MI:SS') OR (PointTimestampSTD = TO_DATE('{3}' , 'DD.MM.YYYY HH24:MI:SS') AND PointTimestampSTDMillisecond <= {4})))", tagID, beginTime.ToString("dd.MM.yyyy HH:mm:ss"), beginTime.Millisecond, endTime.ToString("dd.MM.yyyy HH:mm:ss"), endTime.Millisecond));
        }

        /// <summary>
        /// Прочитать заданное количество точет начиная с определенного времени
        /// </summary>
        /// <param name="tagID">Идентификатор тега записи</param>
        /// <param name="beginTime">Время с которого начинать чтение</param>
        /// <param name="count">Количество получаемых точек</param>
        /// <returns>Перечислитель StorageSavedPoint</returns>
        public IEnumerable<StorageSavedPoint> ReadPoints(int tagID, DateTime beginTime, int count)
        {
            // ROWNUM is applied while rows are filtered and there is no ORDER BY, so this returns
            // at most count matching points, in no guaranteed order.
            return ReadPoints(String.Format("SELECT IDpoint FROM Point WHERE IDTag = {0} AND ROWNUM <= {1} AND (PointTimestampSTD > TO_DATE('{2}','DD.MM.YYYY HH24:MI:SS') OR (PointTimestampSTD = TO_DATE('{2}' , 'DD.MM.YYYY HH24:MI:SS') AND PointTimestampSTDMillisecond >= {3}))", tagID, count, beginTime.ToString("dd.MM.yyyy HH:mm:ss"), beginTime.Millisecond));
        }

        /// <summary>
        /// Прочитать последнюю записанную точку для тега
        /// </summary>
        /// <param name="tagID">Идентификатор тега</param>
        /// <returns>Объект StorageSavedPoint, представляющий информацию о точке</returns>
        public StorageSavedPoint ReadLastPoint(int tagID)
        {
            using (OracleConnection connection = OpenConnection())
            {
                // Returns null when the tag has no last point, as recorded in the core Tag table.
                return ReadLastPoint(tagID, new OracleCommand(String.Empty, connection));
            }
        }

        /// <summary>
        /// Прочитать последнюю записанную точку для коллекции тегов
        /// </summary>
        /// <param name="tagID">Коллекция с ID тегов</param>
        /// <returns>Перечислитель StorageSavedPoint, представляющий информацию о точке</returns>
        public IEnumerable<StorageSavedPoint> ReadLastPoint(ICollection<int> tagID)
        {
            // An iterator: points are read lazily over one connection, which stays open until
            // enumeration ends.
            using (OracleConnection connection = OpenConnection())
            {
                using (OracleCommand command = new OracleCommand(String.Empty, connection))
                {
                    foreach (int id in tagID)
                    {
                        StorageSavedPoint point = ReadLastPoint(id, command);

                        if (point != null)
                        {
                            yield return point;
                        }
                        else
                        {
                            // A tag without a last point ends the enumeration with an exception,
                            // after the points of earlier tags have already been yielded.
                            throw new NullReferenceException("Last point");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Изменить данные о точке в базе данных
        /// </summary>
        /// <param name="pointID">Идентификато точки</param>
        /// <param name="point">Информация о точке типа StorageSavedPoint</param>
        /// <returns></returns>
        public bool ModifyPoint(long pointID, StorageSavedPoint point)
        {
            // Delegates to ModifyPoints so a single update gets the same transaction and
            // false-on-error behaviour.
            long[] executePointID = new long[] { pointID };
            return ModifyPoints(executePointID, new StorageSavedPoint[] { point });
        }

        /// <summary>
        /// Изменить данные о точкач в базе данных
        /// </summary>
        /// <param name="pointsID">Коллекция с идентификатилами точек</param>
        /// <param name="points">Коллекция точек типа StorageSavedPoint</param>
        /// <returns></returns>
        public bool ModifyPoints(ICollection<long> pointsID, ICollection<StorageSavedPoint> points)
        {
            // Becomes false only on a DbException; a count mismatch between the two collections is
            // not treated as an error.
            bool result = true;

            using (OracleConnection connection = OpenConnection())
            {
                using (OracleTransaction transaction = connection.BeginTransaction(IsolationLevel.Serializable))
                {
                    using (OracleCommand command = new OracleCommand(String.Empty, connection, transaction))
                    {
                        try
                        {
                            //Изменяем даннные в таблице ядра

                            IEnumerator<long> pointsIDEnumerator = pointsID.GetEnumerator();
                            IEnumerator<StorageSavedPoint> pointsEnumerator = points.GetEnumerator();

                            // IDs and points are paired by position, and pairing stops at the
                            // shorter collection. Only the core tables are updated, since the
                            // prefix is empty.
                            while (pointsIDEnumerator.MoveNext() && pointsEnumerator.MoveNext())
                            {
                                UpdatePoint(pointsIDEnumerator.Current, pointsEnumerator.Current, String.Empty, command);
                            }

                            transaction.Commit();
                        }
                        catch (DbException)
                        {
                            // Rolls back every update in this call and reports false instead of
                            // throwing.
                            if (transaction != null)
                            {
                                transaction.Rollback();
                            }
                            result = false;
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Очить базу данных истории, удаление устаревших записей
        /// </summary>
        public void CleanDB()
        {
            // With both depths at zero nothing is trimmed, and no connection is opened.
            if (!_canDelete)
            {
                return;
            }

            using (OracleConnection connection = OpenConnection())
            {
                using (OracleCommand command = new OracleCommand(String.Empty, connection))
                {
                    try
                    {
                        // Removes at most min(DeletePointNumber, 100) points per table in one
                        // call, so a large backlog needs repeated calls.
                        Clear(command, _deletePointNumber);
                    }
                    catch (DbException ex)
                    {
                        throw new DBQueryException(String.Format("{0} CommandText:{1}", ex.Message, command.CommandText), ex);
                    }
                }
            }
        }

        /// <summary>
        /// Сохранить информацию о свойствах, в базу данных
        /// </summary>
        /// <param name="options">Пары ключ - значение свойств</param>
        public void WriteKeeperProperties(Dictionary<string, string> options)
        {
            // Properties belong to a keeper, so before registration the call returns without
            // writing or reporting anything.
            if (_keeperID == -1)
            {
                return;
            }

            using (OracleConnection oracleConnection = OpenConnection())
            {
                using (OracleCommand oracleCommand = new OracleCommand(String.Empty, oracleConnection))
                {
                    try
                    {
                        // Each key is upserted: a count decides between UPDATE and INSERT. There
                        // is no transaction, so a failure keeps the keys already written.
                        foreach (String option in options.Keys)
                        {
                            oracleCommand.CommandText = String.Format("SELECT COUNT(*) FROM KeepersProperties WHERE IDKeeper = {0} AND PropertieName = '{1}'", _keeperID, ToSqlText(option));

                            if (Convert.ToInt32(oracleCommand.ExecuteScalar()) > 0)
                            {
                                oracleCommand.CommandText = String.Format("UPDATE KeepersProperties SET PropertieValue = '{0}' WHERE IDKeeper = {1} AND PropertieName = '{2}'", ToSqlText(options[option]), _keeperID, ToSqlText(option));
                                oracleCommand.ExecuteNonQuery();
                            }
                            else
                            {
                                oracleCommand.CommandText = String.Format("INSERT INTO KeepersProperties (IDKeeper , PropertieName , PropertieValue) VALUES({0},'{1}','{2}')", _keeperID, ToSqlText(option), ToSqlText(options[option]));
                                oracleCommand.ExecuteNonQuery();
                            }
                        }
                    }
                    catch (DbException ex)
                    {
                        throw new DBQueryException(String.Format("{0}; CommandText: {1} ", ex.Message, oracleCommand.CommandText), ex);
                    }
                }
            }
        }

        /// <summary>
        /// Прочитать информацию о свойствах, из базы данных
        /// </summary>
        /// <param name="propertiesName">Названия свойств</param>
        /// <returns>Перечислитель свойств. Свойства имеют порядок следования аналогичный переданому методу</returns>
        public ICollection<String> ReadKeeperProperties(ICollection<String> propertiesName)
        {
            // Values are added in the order the names are enumerated, so the result lines up with
            // the input.
            List<string> result = new List<string>();

            using (OracleConnection oracleConnection = OpenConnection())
            {
                using (OracleCommand oracleCommand = new OracleCommand(String.Empty, oracleConnection))
                {
                    try
                    {
                        IEnumerator<String> enumerator = propertiesName.GetEnumerator();
                        while (enumerator.MoveNext())
                        {
                            oracleCommand.CommandText = String.Format("SELECT COUNT(*) FROM KeepersProperties WHERE IDKeeper = {0} AND PropertieName = '{1}'", _keeperID, ToSqlText(enumerator.Current));

                            // The count is checked first so that a missing property can be told
                            // apart from one whose stored value is empty.
                            if (Convert.ToInt32(oracleCommand.ExecuteScalar()) > 0)
                            {
                                oracleCommand.CommandText = String.Format("SELECT PropertieValue FROM KeepersProperties WHERE IDKeeper = '{0}' AND PropertieName = '{1}'", _keeperID, ToSqlText(enumerator.Current));
                                result.Add(Convert.ToString(oracleCommand.ExecuteScalar()));
                            }
                            else
                            {
                                // NotFoundException is not a DbException, so it passes the catch
                                // below unwrapped and discards values already read.
                                throw new Ralvatix.TDS.Tools.Exceptions.NotFoundException(String.Format("KeepersProperties : {0}", enumerator.Current));
                            }
                        }
                    }
                    catch (DbException ex)
                    {
                        throw new DBQueryException(String.Format("{0}; CommandText: {1} ", ex.Message, oracleCommand.CommandText), ex);
                    }
                }
            }

            return result;
        }

#endregion

#region Структура таблиц БД

        /// <summary>
        /// Like the other Check methods: a missing table queues its CREATE and counts as correct,
        /// while an existing table must have the expected columns with the expected .NET types.
        /// </summary>
        private bool CheckKeeperTable(OracleCommand oracleCommand, ICollection<String> sqlQueryList)
        {
            if (!IsTableExists(oracleCommand, "keeper"))
            {
                sqlQueryList.Add(SQLQueryText.CreateKeeperTable);
                return true;
            }

            // The adapter keeps a reference to the command, so setting CommandText after
            // constructing it still decides what FillSchema reads.
            using (OracleDataAdapter oracleDataAdapter = new OracleDataAdapter(oracleCommand))
            {
                using (DataSet oracleDataSet = new DataSet())
                {
                    oracleCommand.CommandText = "SELECT * FROM Keeper";
                    // FillSchema reads column metadata only, without fetching rows. Numeric
                    // columns are expected to surface as System.Decimal and text columns as
                    // System.String.
                    oracleDataAdapter.FillSchema(oracleDataSet, SchemaType.Source);

                    if (!oracleDataSet.Tables[0].Columns.Contains("IDKeeper") || (Type)oracleDataSet.Tables[0].Columns["IDKeeper"].DataType != Type.GetType("System.Decimal"))
                    {
                        return false;
                    }

                    if (!oracleDataSet.Tables[0].Columns.Contains("KeeperName") || (Type)oracleDataSet.Tables[0].Columns["KeeperName"].DataType != Type.GetType("System.String"))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        private bool CheckKeeperOptionsTable(OracleCommand oracleCommand, ICollection<String> sqlQueryList, ICollection<String> keyQueryList)
        {
            // The foreign key to Keeper is only examined once the table exists; for a newly queued
            // table, the constraint is left for the next check.
            if (!IsTableExists(oracleCommand, "KeepersProperties")) {
                sqlQueryList.Add(SQLQueryText.CreateKeeperPropertiesTable);
                return true;
            }

            using (OracleDataAdapter oracleDataAdapter = new OracleDataAdapter(oracleCommand))
            {
                using (DataSet oracleDataSet = new DataSet())
                {
                    oracleCommand.CommandText = "SELECT * FROM KeepersProperties";
                    oracleDataAdapter.FillSchema(oracleDataSet, SchemaType.Source);

                    if (!oracleDataSet.Tables[0].Columns.Contains("IDKeeper") || (Type)oracleDataSet.Tables[0].Columns["IDKeeper"].DataType != Type.GetType("System.Decimal"))
                    {
                        return false;
                    }

                    if (!oracleDataSet.Tables[0].Columns.Contains("PropertieName") || (Type)oracleDataSet.Tables[0].Columns["PropertieName"].DataType != Type.GetType("System.String"))
                    {
                        return false;
                    }

                    if (!oracleDataSet.Tables[0].Columns.Contains("PropertieValue") || (Type)oracleDataSet.Tables[0].Columns["PropertieValue"].DataType != Type.GetType("System.String"))
                    {
                        return false;
                    }

                    // The constraint goes into keyQueryList so it is added after any tables
                    // created in the first pass.
                    if (!IsConstraintsExists(oracleCommand, "FK_KeepersProperties_Keeper"))
                    {
                        keyQueryList.Add("ALTER TABLE KeepersProperties ADD CONSTRAINT FK_KeepersProperties_Keeper FOREIGN KEY (IDKeeper) REFERENCES Keeper (IDKeeper)");
                    }
                }
            }

            return true;
        }

        private bool CheckTagTable(String tablePrefix, OracleCommand oracleCommand, ICollection<String> sqlQueryList, ICollection<String> keyQueryList)
        {
            // The lowercase name is harmless because IsTableExists compares against UPPER of the
            // name.
            if (!(IsTableExists(oracleCommand, string.Format("{0}tag", tablePrefix).ToLower())))
            {
                sqlQueryList.Add(String.Format(SQLQueryText.CreateTagTable, tablePrefix));
                return true;
            }

            using (OracleDataAdapter oracleDataAdapter = new OracleDataAdapter(oracleCommand))
            {
                using (DataSet oracleDataSet = new DataSet())
                {
                    oracleCommand.CommandText = String.Format("SELECT * FROM {0}Tag", tablePrefix);
                    oracleDataAdapter.FillSchema(oracleDataSet, SchemaType.Source);

                    if (!oracleDataSet.Tables[0].Columns.Contains("IDtag") ||
                        (Type)oracleDataSet.Tables[0].Columns["IDtag"].DataType != Type.GetType("System.Decimal"))
                    {
                        return false;
                    }

                    if (!oracleDataSet.Tables[0].Columns.Contains("Name") ||
                        (Type)oracleDataSet.Tables[0].Columns["Name"].DataType != Type.GetType("System.String"))
                    {
                        return false;
                    }

                    if (!oracleDataSet.Tables[0].Columns.Contains("IDKeeper") ||
                        (Type)oracleDataSet.Tables[0].Columns["IDKeeper"].DataType != Type.GetType("System.Decimal"))
                    {
                        return false;
                    }

                    if (!oracleDataSet.Tables[0].Columns.Contains("Code") ||
                        (Type)oracleDataSet.Tables[0].Columns["Code"].DataType != Type.GetType("System.String"))
                    {
                        return false;
                    }

                    if (!oracleDataSet.Tables[0].Columns.Contains("IDlastpoint") ||
                        (Type)oracleDataSet.Tables[0].Columns["IDlastpoint"].DataType != Type.GetType("System.Decimal"))
                    {
                        return false;
                    }

                    // A missing unique index goes into sqlQueryList, so it is created in the first
                    // pass together with tables.
                    if (!IsIndexExists(oracleCommand, String.Format("{0}TagIndex", tablePrefix)))
                    {
                        sqlQueryList.Add(String.Format("CREATE UNIQUE INDEX {0}TagIndex ON {0}Tag(IDKeeper,IDTag)", tablePrefix));
                    }

                    if (!IsConstraintsExists(oracleCommand, String.Format("FK_{0}Tag_Keeper", tablePrefix)))
                    {
                        keyQueryList.Add(String.Format("ALTER TABLE {0}Tag ADD CONSTRAINT FK_{0}Tag_Keeper FOREIGN KEY (IDKeeper) REFERENCES Keeper (IDKeeper)", tablePrefix));
                    }

                    // The last-point foreign key may reference a Point table that is itself queued
                    // for creation, which is why keys are run after all creates.
                    if (!IsConstraintsExists(oracleCommand, String.Format("FK_{0}Tag_{0}Point", tablePrefix)))
                    {
                        keyQueryList.Add(String.Format("ALTER TABLE {0}Tag ADD CONSTRAINT FK_{0}Tag_{0}Point FOREIGN KEY (IDlastpoint) REFERENCES {0}Point (IDpoint)", tablePrefix));
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Expects the attribute columns written by InsertTag: numeric IDTag, Trend and Type, and
        /// text Name.
        /// </summary>
        private bool CheckAttributeTable(String tablePrefix, OracleCommand oracleCommand, ICollection<String> sqlQueryList, ICollection<String> keyQueryList)
        {
            if (!(IsTableExists(oracleCommand, String.Format("{0}Attribute", tablePrefix).ToLower())))
            {
                sqlQueryList.Add(String.Format(SQLQueryText.CreateAttributeTable, tablePrefix));
                return true;
            }

            using (OracleDataAdapter oracleDataAdapter = new OracleDataAdapter(oracleCommand))
            {
                using (DataSet oracleDataSet = new DataSet())
                {
                    oracleCommand.CommandText = String.Format("SELECT * FROM {0}Attribute", tablePrefix);
                    oracleDataAdapter.FillSchema(oracleDataSet, SchemaType.Source);

                    if (!oracleDataSet.Tables[0].Columns.Contains("IDAttribute") ||
                        oracleDataSet.Tables[0].Columns["IDAttribute"].DataType != Type.GetType("System.Decimal"))
                    {
                        return false;
                    }

                    if (!oracleDataSet.Tables[0].Columns.Contains("IDTag") ||
                        oracleDataSet.Tables[0].Columns["IDTag"].DataType != Type.GetType("System.Decimal"))
                    {
                        return false;
                    }

                    if (!oracleDataSet.Tables[0].Columns.Contains("Name") ||
                        oracleDataSet.Tables[0].Columns["Name"].DataType != Type.GetType("System.String"))
                    {
                        return false;
                    }

                    if (!oracleDataSet.Tables[0].Columns.Contains("Trend") ||
                        oracleDataSet.Tables[0].Columns["Trend"].DataType != Type.GetType("System.Decimal"))
                    {
                        return false;
                    }

                    if (!oracleDataSet.Tables[0].Columns.Contains("Type") ||
                        oracleDataSet.Tables[0].Columns["Type"].DataType != Type.GetType("System.Decimal"))
                    {
                        return false;
                    }

                    if (!IsIndexExists(oracleCommand, String.Format("{0}AttributeIndex", tablePrefix)))
                    {
                        sqlQueryList.Add(String.Format("CREATE UNIQUE INDEX {0}AttributeIndex ON {0}Attribute(IDTag , IDAttribute)", tablePrefix));
                    }

                    if (!IsConstraintsExists(oracleCommand, String.Format("FK_{0}Attribute_{0}Tag", tablePrefix)))
                    {
                        keyQueryList.Add(String.Format("ALTER TABLE {0}Attribute ADD CONSTRAINT FK_{0}Attribute_{0}Tag FOREIGN KEY (IDtag) REFERENCES {0}Tag (IDtag)", tablePrefix));
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Expects two timestamp pairs, a DATE plus a numeric millisecond column each, matching how
        /// the write methods split times into seconds and milliseconds.
        /// </summary>
        private bool CheckPointTable(String tablePrefix, OracleCommand oracleCommand, ICollection<String> sqlQueryList, ICollection<String> keyQueryList)
        {
            if (!(IsTableExists(oracleCommand, string.Format("{0}Point", (tablePrefix).ToLower()))))
            {
                sqlQueryList.Add((String.Format(SQLQueryText.CreatePointTable, tablePrefix)));
                return true;
            }

            using (OracleDataAdapter oracleDataAdapter = new OracleDataAdapter(oracleCommand))
            {
                using (DataSet oracleDataSet = new DataSet())
                {
                    oracleCommand.CommandText = String.Format("SELECT * FROM {0}Point", tablePrefix);
                    oracleDataAdapter.FillSchema(oracleDataSet, SchemaType.Source);

                    if (!oracleDataSet.Tables[0].Columns.Contains("IDPoint") ||
                        oracleDataSet.Tables[0].Columns["IDPoint"].DataType != Type.GetType("System.Decimal"))
                    {
                        return false;
                    }

                    if (!oracleDataSet.Tables[0].Columns.Contains("IDTag") ||
                        oracleDataSet.Tables[0].Columns["IDTag"].DataType != Type.GetType("System.Decimal"))
                    {
                        return false;
                    }

                    if (!oracleDataSet.Tables[0].Columns.Contains("PointTimestamp") ||
                        oracleDataSet.Tables[0].Columns["PointTimestamp"].DataType != Type.GetType("System.DateTime"))
                    {
                        return false;
                    }

                    if (!oracleDataSet.Tables[0].Columns.Contains("PointTimestampMillisecond") ||
                        oracleDataSet.Tables[0].Columns["PointTimestampMillisecond"].DataType != Type.GetType("System.Decimal"))
                    {
                        return false;
                    }

                    if (!oracleDataSet.Tables[0].Columns.Contains("PointTimestampSTD") ||
                        oracleDataSet.Tables[0].Columns["PointTimestampSTD"].DataType != Type.GetType("System.DateTime"))
                    {
                        return false;
                    }

                    if (!oracleDataSet.Tables[0].Columns.Contains("PointTimestampSTDMillisecond") ||
                        oracleDataSet.Tables[0].Columns["PointTimestampSTDMillisecond"].DataType != Type.GetType("System.Decimal"))
                    {
                        return false;
                    }

                    if (!oracleDataSet.Tables[0].Columns.Contains("Quality") ||
                        oracleDataSet.Tables[0].Columns["Quality"].DataType != Type.GetType("System.Decimal"))
                    {
                        return false;
                    }

                    if (!IsIndexExists(oracleCommand, String.Format("{0}PointIndex", tablePrefix)))
                    {
                        // The index is on (IDTag, IDPoint), the same definition CreateTable uses.
                        sqlQueryList.Add(String.Format("CREATE UNIQUE INDEX {0}PointIndex ON {0}POINT(IDTag , IDPoint)", tablePrefix));
                    }

                    if (!IsConstraintsExists(oracleCommand, String.Format("FK_{0}Point_{0}Tag", tablePrefix)))
                    {
                        keyQueryList.Add(String.Format("ALTER TABLE {0}Point ADD CONSTRAINT FK_{0}Point_{0}Tag FOREIGN KEY (IDtag) REFERENCES {0}Tag (IDtag)", tablePrefix));
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// All four value tables share IDAttribute and IDpoint keys; only the types of Value and
        /// EditedValue differ between them.
        /// </summary>
        private bool CheckValueIntTable(String tablePrefix, OracleCommand oracleCommand, ICollection<String> sqlQueryList, ICollection<String> keyQueryList)
        {
            if (!(IsTableExists(oracleCommand, string.Format("{0}ValueInt", tablePrefix).ToLower())))
            {
                sqlQueryList.Add(String.Format(SQLQueryText.CreateValueIntTable, tablePrefix));
                return true;
            }

            using (OracleDataAdapter oracleDataAdapter = new OracleDataAdapter(oracleCommand))
            {
                using (DataSet oracleDataSet = new DataSet())
                {
                    oracleCommand.CommandText = String.Format("SELECT * FROM {0}ValueInt", tablePrefix);
                    oracleDataAdapter.FillSchema(oracleDataSet, SchemaType.Source);

                    if (!oracleDataSet.Tables[0].Columns.Contains("IDAttribute") ||
                        oracleDataSet.Tables[0].Columns["IDAttribute"].DataType != Type.GetType("System.Decimal"))
                    {
                        return false;
                    }

                    if (!oracleDataSet.Tables[0].Columns.Contains("IDpoint") ||
                        oracleDataSet.Tables[0].Columns["IDpoint"].DataType != Type.GetType("System.Decimal"))
                    {
                        return false;
                    }

                    if (!oracleDataSet.Tables[0].Columns.Contains("Value") ||
                        oracleDataSet.Tables[0].Columns["Value"].DataType != Type.GetType("System.Decimal"))
                    {
                        return false;
                    }

                    if (!oracleDataSet.Tables[0].Columns.Contains("EditedValue") ||
                        oracleDataSet.Tables[0].Columns["EditedValue"].DataType != Type.GetType("System.Decimal"))
                    {
                        return false;
                    }

                    if (!IsIndexExists(oracleCommand, String.Format("{0}VIntIndex", tablePrefix)))
                    {
                        sqlQueryList.Add(String.Format("CREATE UNIQUE INDEX {0}VIntIndex ON {0}ValueInt(IDpoint , IDAttribute)", tablePrefix));
                    }

                    if (!IsConstraintsExists(oracleCommand, String.Format("FK_{0}VInt_{0}Point", tablePrefix)))
                    {
                        // ON DELETE CASCADE lets Clear delete only from Point while the database
                        // removes the matching value rows.
                        keyQueryList.Add(String.Format("ALTER TABLE {0}ValueInt ADD CONSTRAINT FK_{0}VInt_{0}Point FOREIGN KEY (IDpoint) REFERENCES {0}Point (IDpoint) ON DELETE CASCADE", tablePrefix));
                    }

                    if (!IsConstraintsExists(oracleCommand, String.Format("FK_{0}VInt_{0}Attribute", tablePrefix)))
                    {
                        keyQueryList.Add(String.Format("ALTER TABLE {0}ValueInt ADD CONSTRAINT FK_{0}VInt_{0}Attribute FOREIGN KEY (IDAttribute) REFERENCES {0}Attribute (IDAttribute)", tablePrefix));
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Float values are checked as System.Decimal, the same as integers, since both are stored
        /// in numeric columns.
        /// </summary>
        private bool CheckValueFloatTable(String tablePrefix, OracleCommand oracleCommand, ICollection<String> sqlQueryList, ICollection<String> keyQueryList)
        {
            if (!(IsTableExists(oracleCommand, string.Format("{0}ValueFloat", (tablePrefix)).ToLower())))
            {
                sqlQueryList.Add(String.Format(SQLQueryText.CreateValueFloatTable, tablePrefix));
                return true;
            }

            using (OracleDataAdapter oracleDataAdapter = new OracleDataAdapter(oracleCommand))
            {
                using (DataSet oracleDataSet = new DataSet())
                {
                    oracleCommand.CommandText = String.Format("SELECT * FROM {0}ValueFloat", tablePrefix);
                    oracleDataAdapter.FillSchema(oracleDataSet, SchemaType.Source);

                    if (!oracleDataSet.Tables[0].Columns.Contains("IDAttribute") ||
                        oracleDataSet.Tables[0].Columns["IDAttribute"].DataType != Type.GetType("System.Decimal"))
                    {
                        return false;
                    }

                    if (!oracleDataSet.Tables[0].Columns.Contains("IDpoint") ||
                        oracleDataSet.Tables[0].Columns["IDpoint"].DataType != Type.GetType("System.Decimal"))
                    {
                        return false;
                    }

                    if (!oracleDataSet.Tables[0].Columns.Contains("Value") ||
                        oracleDataSet.Tables[0].Columns["Value"].DataType != Type.GetType("System.Decimal"))
                    {
                        return false;
                    }

                    if (!oracleDataSet.Tables[0].Columns.Contains("EditedValue") ||
                        oracleDataSet.Tables[0].Columns["EditedValue"].DataType != Type.GetType("System.Decimal"))
                    {
                        return false;
                    }

                    if (!IsIndexExists(oracleCommand, String.Format("{0}VFloatIndex", tablePrefix)))
                    {
                        sqlQueryList.Add(String.Format("CREATE UNIQUE INDEX {0}VFloatIndex ON {0}ValueFloat(IDpoint , IDAttribute)", tablePrefix));
                    }

                    if (!IsConstraintsExists(oracleCommand, String.Format("FK_{0}VFloat_{0}Point", tablePrefix)))
                    {
                        keyQueryList.Add(String.Format("ALTER TABLE {0}ValueFloat ADD CONSTRAINT FK_{0}VFloat_{0}Point FOREIGN KEY (IDpoint) REFERENCES {0}Point (IDpoint) ON DELETE CASCADE", tablePrefix));
                    }

                    if (!IsConstraintsExists(oracleCommand, String.Format("FK_{0}VFloat_{0}Attribute", tablePrefix)))
                    {
                        keyQueryList.Add(String.Format("ALTER TABLE {0}ValueFloat ADD CONSTRAINT FK_{0}VFloat_{0}Attribute FOREIGN KEY (IDAttribute) REFERENCES {0}Attribute (IDAttribute)", tablePrefix));
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// String values must surface as System.String in both Value and EditedValue.
        /// </summary>
        private bool CheckValueStringTable(String tablePrefix, OracleCommand oracleCommand, ICollection<String> sqlQueryList, ICollection<String> keyQueryList)
        {
            if (!(IsTableExists(oracleCommand, string.Format("{0}ValueString", (tablePrefix).ToLower()))))
            {
                sqlQueryList.Add(String.Format(SQLQueryText.CreateValueStringTable, tablePrefix));
                return true;
            }

            using (OracleDataAdapter oracleDataAdapter = new OracleDataAdapter(oracleCommand))
            {
                using (DataSet oracleDataSet = new DataSet())
                {
                    oracleCommand.CommandText = String.Format("SELECT * FROM {0}ValueString", tablePrefix);
                    oracleDataAdapter.FillSchema(oracleDataSet, SchemaType.Source);

                    if (!oracleDataSet.Tables[0].Columns.Contains("IDAttribute") ||
                        oracleDataSet.Tables[0].Columns["IDAttribute"].DataType != Type.GetType("System.Decimal"))
                    {
                        return false;
                    }

                    if (!oracleDataSet.Tables[0].Columns.Contains("IDpoint") ||
                        oracleDataSet.Tables[0].Columns["IDpoint"].DataType != Type.GetType("System.Decimal"))
                    {
                        return false;
                    }

                    if (!oracleDataSet.Tables[0].Columns.Contains("Value") ||
                        oracleDataSet.Tables[0].Columns["Value"].DataType != Type.GetType("System.String"))
                    {
                        return false;
                    }

                    if (!oracleDataSet.Tables[0].Columns.Contains("EditedValue") ||
                        oracleDataSet.Tables[0].Columns["EditedValue"].DataType != Type.GetType("System.String"))
                    {
                        return false;
                    }

                    if (!IsIndexExists(oracleCommand, String.Format("{0}VStringIndex", tablePrefix)))
                    {
                        sqlQueryList.Add(String.Format("CREATE UNIQUE INDEX {0}VStringIndex ON {0}ValueString(IDpoint , IDAttribute)", tablePrefix));
                    }

                    if (!IsConstraintsExists(oracleCommand, String.Format("FK_{0}VString_{0}Point", tablePrefix)))
                    {
                        keyQueryList.Add(String.Format("ALTER TABLE {0}ValueString ADD CONSTRAINT FK_{0}VString_{0}Point FOREIGN KEY (IDpoint) REFERENCES {0}Point (IDpoint) ON DELETE CASCADE", tablePrefix));
                    }

                    if (!IsConstraintsExists(oracleCommand, String.Format("FK_{0}VString_{0}Attribute", tablePrefix)))
                    {
                        keyQueryList.Add(String.Format("ALTER TABLE {0}ValueString ADD CONSTRAINT FK_{0}VString_{0}Attribute FOREIGN KEY (IDAttribute) REFERENCES {0}Attribute (IDAttribute)", tablePrefix));
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Date values carry their milliseconds in separate columns, read back by ReadPoint and
        /// written through the :attrMs parameter.
        /// </summary>
        private bool CheckValueDateTimeTable(String tablePrefix, OracleCommand oracleCommand, ICollection<String> sqlQueryList, ICollection<String> keyQueryList)
        {
            if (!(IsTableExists(oracleCommand, string.Format("{0}valuedatetime", (tablePrefix).ToLower()))))
            {
                sqlQueryList.Add(String.Format(SQLQueryText.CreateValueDateTimeTable, tablePrefix));
                return true;
            }

            using (OracleDataAdapter oracleDataAdapter = new OracleDataAdapter(oracleCommand))
            {
                using (DataSet oracleDataSet = new DataSet())
                {
                    oracleCommand.CommandText = String.Format("SELECT * FROM {0}ValueDateTime", tablePrefix);
                    oracleDataAdapter.FillSchema(oracleDataSet, SchemaType.Source);

                    if (!oracleDataSet.Tables[0].Columns.Contains("IDAttribute") ||
                        oracleDataSet.Tables[0].Columns["IDAttribute"].DataType != Type.GetType("System.Decimal"))
                    {
                        return false;
                    }

                    if (!oracleDataSet.Tables[0].Columns.Contains("IDpoint") ||
                        oracleDataSet.Tables[0].Columns["IDpoint"].DataType != Type.GetType("System.Decimal"))
                    {
                        return false;
                    }

                    if (!oracleDataSet.Tables[0].Columns.Contains("Value") ||
                        oracleDataSet.Tables[0].Columns["Value"].DataType != Type.GetType("System.DateTime"))
                    {
                        return false;
                    }

                    if (!oracleDataSet.Tables[0].Columns.Contains("ValueMillisecond") ||
                        oracleDataSet.Tables[0].Columns["ValueMillisecond"].DataType != Type.GetType("System.Decimal"))
                    {
                        return false;
                    }

                    if (!oracleDataSet.Tables[0].Columns.Contains("EditedValue") ||
                        oracleDataSet.Tables[0].Columns["EditedValue"].DataType != Type.GetType("System.DateTime"))
                    {
                        return false;
                    }

                    if (!oracleDataSet.Tables[0].Columns.Contains("EditedValueMillisecond") ||
                        oracleDataSet.Tables[0].Columns["EditedValueMillisecond"].DataType != Type.GetType("System.Decimal"))
                    {
                        return false;
                    }

                    if (!IsIndexExists(oracleCommand, String.Format("{0}VDateTimeIndex", tablePrefix)))
                    {
                        sqlQueryList.Add(String.Format("CREATE UNIQUE INDEX {0}VDateTimeIndex ON {0}ValueDateTime(IDpoint , IDAttribute)", tablePrefix));
                    }

                    if (!IsConstraintsExists(oracleCommand, String.Format("FK_{0}VDateTime_{0}Point", tablePrefix)))
                    {
                        keyQueryList.Add(String.Format("ALTER TABLE {0}ValueDateTime ADD CONSTRAINT FK_{0}VDateTime_{0}Point FOREIGN KEY (IDpoint) REFERENCES {0}Point (IDpoint) ON DELETE CASCADE", tablePrefix));
                    }

                    if (!IsConstraintsExists(oracleCommand, String.Format("FK_{0}VDateTime_{0}Attribute", tablePrefix)))
                    {
                        keyQueryList.Add(String.Format("ALTER TABLE {0}ValueDateTime ADD CONSTRAINT FK_{0}VDateTime_{0}Attribute FOREIGN KEY (IDAttribute) REFERENCES {0}Attribute (IDAttribute)", tablePrefix));
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// The keeper, tag and attribute sequences exist only for the core set, because ODB rows
        /// reuse those IDs; each prefix has its own point sequence. A count other than "1" queues
        /// the sequence's creation.
        /// </summary>
        private void CheckSequences(String tablePrefix, OracleCommand oracleCommand, List<String> sqlQueryList)
        {
            if (String.IsNullOrEmpty(tablePrefix))
            {
                oracleCommand.CommandText = String.Format(SQLQueryText.CheckSequencesQuery, tablePrefix, "IDKeeperSequence");

                if (!(oracleCommand.ExecuteScalar().ToString().Equals("1")))
                {
                    sqlQueryList.Add(SQLQueryText.CreateKeeperSequence);
                }

                oracleCommand.CommandText = String.Format(SQLQueryText.CheckSequencesQuery, tablePrefix, "IDTagSequence");

                if (!(oracleCommand.ExecuteScalar().ToString().Equals("1")))
                {
                    sqlQueryList.Add(String.Format(SQLQueryText.CreateTagAndAttributeSequence, "IDTagSequence"));
                }

                oracleCommand.CommandText = String.Format(SQLQueryText.CheckSequencesQuery, tablePrefix, "IDAttributeSequence");

                if (!(oracleCommand.ExecuteScalar().ToString().Equals("1")))
                {
                    sqlQueryList.Add(String.Format(SQLQueryText.CreateTagAndAttributeSequence, "IDAttributeSequence"));
                }
            }

            oracleCommand.CommandText = String.Format(SQLQueryText.CheckSequencesQuery, tablePrefix, "IDPointSequence");

            if (!(oracleCommand.ExecuteScalar().ToString().Equals("1")))
            {
                sqlQueryList.Add(String.Format(SQLQueryText.CreatePointSequence, tablePrefix));
            }
        }    

#endregion

#region Общие методы

        /// <summary>
        /// Builds every table, index, sequence and key for the core set and, in DoubleStorage mode,
        /// the ODB set. A DbException returns false; DDL that already ran stays, because Oracle
        /// commits each DDL statement on its own.
        /// </summary>
        private bool CreateDataBase()
        {
            bool result = true;

            using (OracleConnection oracleConnection = OpenConnection())
            {
                using (OracleCommand oracleCommand = new OracleCommand(String.Empty, oracleConnection))
                {
                    try
                    {
                        //создание таблиц для работы ядра
                        CreateTable(String.Empty, oracleCommand);
                        CreateRelation(String.Empty, oracleCommand);

                        if (WorkMode == KeeperWorkMode.DoubleStorage)
                        {
                            //создание таблиц для работы оператора
                            CreateTable(SQLQueryText.ODBPrefix, oracleCommand);
                            CreateRelation(SQLQueryText.ODBPrefix, oracleCommand);
                        }
                    }
                    catch (DbException)
                    { 
                        result = false;  
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Keeper, KeepersProperties and the keeper, tag and attribute sequences are made only for
        /// the empty prefix. The other tables are created without an existence check, so calling
        /// this on a schema that already has them raises DbException.
        /// </summary>
        private void CreateTable(String tablePrefix, OracleCommand oracleCommand)
        {
            //создаем таблицы для работы ядра
            if (tablePrefix.Length == 0)
            {
                oracleCommand.CommandText = SQLQueryText.CreateKeeperTable;
                oracleCommand.ExecuteNonQuery();

                oracleCommand.CommandText = SQLQueryText.CreateKeeperPropertiesTable;
                oracleCommand.ExecuteNonQuery();

                //создаем последовательности для таблиц для работы ядра

                //IDKeeper
                oracleCommand.CommandText = String.Format(SQLQueryText.CheckSequencesQuery, tablePrefix, "IDKeeperSequence");
                // Sequences are created only when CheckSequencesQuery does not report exactly one
                // match, so an existing sequence is left alone.
                if (!oracleCommand.ExecuteScalar().ToString().Equals("1"))
                {
                    oracleCommand.CommandText = SQLQueryText.CreateKeeperSequence;
                    oracleCommand.ExecuteNonQuery();
                }

                //IDTag
                oracleCommand.CommandText = String.Format(SQLQueryText.CheckSequencesQuery, tablePrefix, "IDTagSequence");
                if (!oracleCommand.ExecuteScalar().ToString().Equals("1"))
                {
                    oracleCommand.CommandText = String.Format(SQLQueryText.CreateTagAndAttributeSequence, "IDTagSequence");
                    oracleCommand.ExecuteNonQuery();
                }

                //IDAttribute
                oracleCommand.CommandText = String.Format(SQLQueryText.CheckSequencesQuery, tablePrefix, "IDAttributeSequence");
                if (!oracleCommand.ExecuteScalar().ToString().Equals("1"))
                {
                    oracleCommand.CommandText = String.Format(SQLQueryText.CreateTagAndAttributeSequence, "IDAttributeSequence");
                    oracleCommand.ExecuteNonQuery();
                }
            }

            //Создаем таблицы 
            oracleCommand.CommandText = String.Format(SQLQueryText.CreateTagTable, tablePrefix);
            oracleCommand.ExecuteNonQuery();

            oracleCommand.CommandText = String.Format("CREATE UNIQUE INDEX {0}TagIndex ON {0}Tag(IDKeeper,IDTag)", tablePrefix);
            oracleCommand.ExecuteNonQuery();

            oracleCommand.CommandText = String.Format(SQLQueryText.CreateAttributeTable, tablePrefix);
            oracleCommand.ExecuteNonQuery();

            oracleCommand.CommandText = String.Format("CREATE UNIQUE INDEX {0}AttributeIndex ON {0}Attribute(IDTag , IDAttribute)", tablePrefix);
            oracleCommand.ExecuteNonQuery();

            oracleCommand.CommandText = String.Format(SQLQueryText.CreatePointTable, tablePrefix);
            oracleCommand.ExecuteNonQuery();

            oracleCommand.CommandText = String.Format("CREATE UNIQUE INDEX {0}PointIndex ON {0}POINT(IDTag , IDPoint)", tablePrefix);
            oracleCommand.ExecuteNonQuery();

            oracleCommand.CommandText = String.Format(SQLQueryText.CreateValueIntTable, tablePrefix);
            oracleCommand.ExecuteNonQuery();

            oracleCommand.CommandText = String.Format("CREATE UNIQUE INDEX {0}VIntIndex ON {0}ValueInt(IDpoint , IDAttribute)", tablePrefix);
            oracleCommand.ExecuteNonQuery();

            oracleCommand.CommandText = String.Format(SQLQueryText.CreateValueFloatTable, tablePrefix);
            oracleCommand.ExecuteNonQuery();

            oracleCommand.CommandText = String.Format("CREATE UNIQUE INDEX {0}VFloatIndex ON {0}ValueFloat(IDpoint , IDAttribute)", tablePrefix);
            oracleCommand.ExecuteNonQuery();

            oracleCommand.CommandText = String.Format(SQLQueryText.CreateValueStringTable, tablePrefix);
            oracleCommand.ExecuteNonQuery();

            oracleCommand.CommandText = String.Format("CREATE UNIQUE INDEX {0}VStringIndex ON {0}ValueString(IDpoint , IDAttribute)", tablePrefix);
            oracleCommand.ExecuteNonQuery();

            oracleCommand.CommandText = String.Format(SQLQueryText.CreateValueDateTimeTable, tablePrefix);
            oracleCommand.ExecuteNonQuery();

            oracleCommand.CommandText = String.Format("CREATE UNIQUE INDEX {0}VDateTimeIndex ON {0}ValueDateTime(IDpoint , IDAttribute)", tablePrefix);
            oracleCommand.ExecuteNonQuery();

            //создаем последовательность для id точек
            oracleCommand.CommandText = String.Format(SQLQueryText.CheckSequencesQuery, tablePrefix, "IDPointSequence");
            // Each prefix gets its own point sequence, which the write methods read as
            // {prefix}IDPOINTSEQUENCE.
            if (!oracleCommand.ExecuteScalar().ToString().Equals("1"))
            {
                oracleCommand.CommandText = String.Format(SQLQueryText.CreatePointSequence, tablePrefix);
                oracleCommand.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Foreign keys for one prefix; the ODB set references the core Keeper table. The cascades
        /// matter for trimming: deleting a Point removes its value rows and sets Tag.IDlastpoint to
        /// NULL instead of blocking the delete.
        /// </summary>
        private void CreateRelation(String tablePrefix,OracleCommand oracleCommand)
        {
            if (tablePrefix.Length == 0)
            {
                oracleCommand.CommandText = "ALTER TABLE KeepersProperties ADD CONSTRAINT FK_KeepersProperties_Keeper FOREIGN KEY (IDKeeper) REFERENCES Keeper (IDKeeper)";
                oracleCommand.ExecuteNonQuery();
            }

            oracleCommand.CommandText = String.Format("ALTER TABLE {0}Tag ADD CONSTRAINT FK_{0}Tag_Keeper FOREIGN KEY (IDKeeper) REFERENCES Keeper (IDKeeper)", tablePrefix);
            oracleCommand.ExecuteNonQuery();

            oracleCommand.CommandText = String.Format("ALTER TABLE {0}Attribute ADD CONSTRAINT FK_{0}Attribute_{0}Tag FOREIGN KEY (IDtag) REFERENCES {0}Tag (IDtag)", tablePrefix);
            oracleCommand.ExecuteNonQuery();

            oracleCommand.CommandText = String.Format("ALTER TABLE {0}Point ADD CONSTRAINT FK_{0}Point_{0}Tag FOREIGN KEY (IDtag) REFERENCES {0}Tag (IDtag)", tablePrefix);
            oracleCommand.ExecuteNonQuery();

            // With ON DELETE SET NULL, trimming away a tag's last point leaves IDlastpoint NULL,
            // which the write and read code treat as "no last point".
            oracleCommand.CommandText = String.Format("ALTER TABLE {0}Tag ADD CONSTRAINT FK_{0}Tag_{0}Point FOREIGN KEY (IDlastpoint) REFERENCES {0}Point (IDpoint) ON DELETE SET NULL", tablePrefix);
            oracleCommand.ExecuteNonQuery();

            oracleCommand.CommandText = String.Format("ALTER TABLE {0}ValueDateTime ADD CONSTRAINT FK_{0}VDateTime_{0}Point FOREIGN KEY (IDpoint) REFERENCES {0}Point (IDpoint)  ON DELETE CASCADE", tablePrefix);
            oracleCommand.ExecuteNonQuery();

            oracleCommand.CommandText = String.Format("ALTER TABLE {0}ValueDateTime ADD CONSTRAINT FK_{0}VDateTime_{0}Attribute FOREIGN KEY (IDAttribute) REFERENCES {0}Attribute (IDAttribute)", tablePrefix);
            oracleCommand.ExecuteNonQuery();

            oracleCommand.CommandText = String.Format("ALTER TABLE {0}ValueFloat ADD CONSTRAINT FK_{0}VFloat_{0}Point FOREIGN KEY (IDpoint) REFERENCES {0}Point (IDpoint)  ON DELETE CASCADE", tablePrefix);
            oracleCommand.ExecuteNonQuery();

            oracleCommand.CommandText = String.Format("ALTER TABLE {0}ValueFloat ADD CONSTRAINT FK_{0}VFloat_{0}Attribute FOREIGN KEY (IDAttribute) REFERENCES {0}Attribute (IDAttribute)", tablePrefix);
            oracleCommand.ExecuteNonQuery();

            oracleCommand.CommandText = String.Format("ALTER TABLE {0}ValueInt ADD CONSTRAINT FK_{0}VInt_{0}Point FOREIGN KEY (IDpoint) REFERENCES {0}Point (IDpoint) ON DELETE CASCADE", tablePrefix);
            oracleCommand.ExecuteNonQuery();

            oracleCommand.CommandText = String.Format("ALTER TABLE {0}ValueInt ADD CONSTRAINT FK_{0}VInt_{0}Attribute FOREIGN KEY (IDAttribute) REFERENCES {0}Attribute (IDAttribute)", tablePrefix);
            oracleCommand.ExecuteNonQuery();

            oracleCommand.CommandText = String.Format("ALTER TABLE {0}ValueString ADD CONSTRAINT FK_{0}VString_{0}Point FOREIGN KEY (IDpoint) REFERENCES {0}Point (IDpoint)  ON DELETE CASCADE", tablePrefix);
            oracleCommand.ExecuteNonQuery();

            oracleCommand.CommandText = String.Format("ALTER TABLE {0}ValueString ADD CONSTRAINT FK_{0}VString_{0}Attribute FOREIGN KEY (IDAttribute) REFERENCES {0}Attribute (IDAttribute)", tablePrefix);
            oracleCommand.ExecuteNonQuery();
        }

        private bool IsTableExists(OracleCommand oracleCommand, String tableName)
        {
            // The name is upper-cased in SQL, so the callers' mixed case does not matter; only
            // tables owned by the connected user are seen.
            oracleCommand.CommandText = String.Format("SELECT COUNT(*) FROM user_tables WHERE table_name = UPPER ('{0}')", tableName);
            // The count comes back as a number whose text must be exactly "1".
            return oracleCommand.ExecuteScalar().ToString().Equals("1");
        }

        private bool IsIndexExists(OracleCommand oracleCommand, String indexName)
        {
            // Index names are looked up the same way, among the connected user's indexes.
            oracleCommand.CommandText = String.Format("SELECT COUNT(*) FROM user_indexes WHERE index_name = UPPER ('{0}')", indexName);
            return oracleCommand.ExecuteScalar().ToString().Equals("1");
        }

        private bool IsConstraintsExists(OracleCommand oracleCommand, String constraintName)
        {
            // Constraint names are looked up the same way, among the connected user's constraints.
            oracleCommand.CommandText = String.Format("SELECT COUNT(*) FROM user_constraints WHERE constraint_name = UPPER ('{0}')", constraintName);
            return oracleCommand.ExecuteScalar().ToString().Equals("1");
        }

        private bool IsDBExists()
        {
            // Starts false and becomes true as soon as any one listed table exists. Example: if
            // only Keeper is present, the result is true, so CreateDB does nothing.
            bool result = false;

            using (OracleConnection oracleConnection = OpenConnection())
            {
                using (OracleCommand oracleCommand = new OracleCommand(String.Empty, oracleConnection))
                {
                    //проверка таблиц для работы ядра
                    result = IsTableExists(oracleCommand, "Keeper")       ? true : result;
                    result = IsTableExists(oracleCommand, "KeeperProperties") ? true : result;
                    result = IsTableExists(oracleCommand, "Tag")       ? true : result;
                    result = IsTableExists(oracleCommand, "Attribute")      ? true : result;
                    result = IsTableExists(oracleCommand, "Point")          ? true : result;
                    result = IsTableExists(oracleCommand, "ValueInt")       ? true : result;
                    result = IsTableExists(oracleCommand, "ValueFloat")     ? true : result;
                    result = IsTableExists(oracleCommand, "ValueString")    ? true : result;
                    result = IsTableExists(oracleCommand, "ValueDateTime")  ? true : result;

                    // ODB tables count only in DoubleStorage mode.
                    if (WorkMode == KeeperWorkMode.DoubleStorage)
                    {
                        //проверка таблиц для работы оператора
                        result = IsTableExists(oracleCommand, String.Format("{0}Tag", SQLQueryText.ODBPrefix)) ? true : result;
                        result = IsTableExists(oracleCommand, String.Format("{0}Attribute", SQLQueryText.ODBPrefix)) ? true : result;
                        result = IsTableExists(oracleCommand, String.Format("{0}Point", SQLQueryText.ODBPrefix)) ? true : result;
                        result = IsTableExists(oracleCommand, String.Format("{0}ValueInt", SQLQueryText.ODBPrefix)) ? true : result;
                        result = IsTableExists(oracleCommand, String.Format("{0}ValueFloat", SQLQueryText.ODBPrefix)) ? true : result;
                        result = IsTableExists(oracleCommand, String.Format("{0}ValueString", SQLQueryText.ODBPrefix)) ? true : result;
                        result = IsTableExists(oracleCommand, String.Format("{0}ValueDateTime", SQLQueryText.ODBPrefix)) ? true : result;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Every public operation opens its own connection through here. Open failures are rethrown
        /// as DBConnectionErrorException with the data source in the message.
        /// </summary>
        private OracleConnection OpenConnection()
        {
            // Callers own the returned connection and dispose of it with using.
            OracleConnection connection = new OracleConnection(_connectionString);

            try
            {
                connection.Open();
            }
            catch (DbException ex)
            {
                // A connection failure is reported as DBConnectionErrorException, not
                // DBQueryException, so the Catch(DbException) blocks in the callers do not absorb
                // it.
                throw new DBConnectionErrorException(String.Format("{0} Error:{1}", connection.DataSource, ex.Message), ex);
            }

            return connection;
        }

        private static string ToSqlText(object value)
        {
            // Makes a value fit inside a single-quoted SQL literal by doubling its quotes; null
            // becomes an empty literal. Example: it's becomes it''s.
            return value == null ? String.Empty : value.ToString().Replace("'", "''");
        }

        private static void SetValueParameters(OracleCommand command, KeeperValueType type, object value, object millisecond)
        {
            // Clearing first keeps parameters from the previous statement on this shared command
            // from being sent again.
            command.Parameters.Clear();

            if (type == KeeperValueType.Integer || type == KeeperValueType.Float)
            {
                // Numbers are bound as they are, with DBNull for null, so the database converts
                // them.
                command.Parameters.AddWithValue("attrValue", value ?? DBNull.Value);
            }
            else
            {
                // Dates and strings are bound as text, with null becoming an empty string. For
                // dates the SQL applies TO_DATE with DD.MM.YYYY HH24:MI:SS, so ToString of the
                // value must produce that layout.
                command.Parameters.AddWithValue("attrValue", value == null ? String.Empty : value.ToString());
            }

            if (type == KeeperValueType.Date)
            {
                // Only Date statements use :attrMs, so the extra parameter is added only for them.
                command.Parameters.AddWithValue("attrMs", millisecond ?? DBNull.Value);
            }
        }

#endregion

#region Write Методы

        /// <summary>
        /// Writes a batch into one table set (the empty prefix or the ODB prefix) inside the
        /// caller's transaction. delayTrendID carries the newest point ID of the current tag, and
        /// that ID is written to {prefix}Tag.IDLastPoint only when the tag changes or the batch
        /// ends, so a run of points for one tag updates the Tag row once.
        /// </summary>
        private void WritePoint(ICollection<StorageSavedPoint> points, OracleCommand dbCommand, String tablePrefix)
        {
            int newTagID = DefaultValue.UndefainedInt;
            long delayTrendID = DefaultValue.UndefainedInt;

            IEnumerator<StorageSavedPoint> enumerator = points.GetEnumerator();

            while (enumerator.MoveNext())
            {
                StorageSavedPoint point = enumerator.Current;

                // When the tag changes, the pending last point of the previous tag is flushed.
                // Example: points for tags 5, 5 and 7 update tag 5 when the first tag-7 point
                // arrives, and tag 7 after the loop.
                if ((point.TagID != newTagID) && (delayTrendID != DefaultValue.UndefainedInt))
                {
                    dbCommand.CommandText = String.Format("UPDATE {0}Tag SET IDLastPoint = {1} WHERE IDtag = {2}", tablePrefix, delayTrendID, newTagID);
                    dbCommand.ExecuteNonQuery();
                    delayTrendID = DefaultValue.UndefainedInt;
                }

                newTagID = point.TagID;
                object pointID;
                long lastPointID;

                //Тренд кэшируем
                if (point.IsTrend)
                {
                    //получаем последнюю точку тега
                    dbCommand.CommandText = String.Format("SELECT IDLastPoint FROM {0}Tag WHERE IDTag = {1}", tablePrefix, point.TagID);
                    pointID = dbCommand.ExecuteScalar();

                    // When a previous point exists, either pending from this batch or stored in
                    // the Tag row, the pending one wins because the Tag row has not been updated
                    // yet.
                    if ((pointID != DBNull.Value && pointID != null) || delayTrendID != DefaultValue.UndefainedInt)
                    {
                        long previosPointID = delayTrendID != DefaultValue.UndefainedInt ? delayTrendID : Convert.ToInt64(pointID);

                        //Удаляем записи значений не трендовых аттрибутов предыдущей точки
                        for (int i = 0; i < point.Attributes.Count; i++)
                        {
                            // Only non-trend values are removed from the previous point, so the
                            // newest point alone holds them after they are reinserted below; trend
                            // values stay on every point.
                            if (!point.Attributes[i].Trend)
                            {
                                dbCommand.CommandText = String.Format("DELETE FROM {0}{1} WHERE IDAttribute = '{2}' AND IDPoint = '{3}'", tablePrefix, WTStorageTools.GetValueTableName(point.Attributes[i].Type), point.Attributes[i].ID, previosPointID);
                                dbCommand.ExecuteNonQuery();
                            }
                        }
                    }

                    //Добавляем новую точку
                    dbCommand.CommandText = String.Format("SELECT {0}IDPOINTSEQUENCE.NEXTVAL FROM Dual", tablePrefix);
                    // A trend point always gets a new row. Example: stored last point 100 and two
                    // trend points for the tag give 101 and then 102, with non-trend rows removed
                    // from 100 and then from 101, and IDLastPoint set to 102 at the end.
                    delayTrendID = lastPointID = Convert.ToInt64(dbCommand.ExecuteScalar());
                    dbCommand.CommandText = String.Format("INSERT INTO {0}Point(IDPoint , IDtag , PointTimestamp , PointTimestampMillisecond , PointTimestampSTD , PointTimestampSTDMillisecond , Quality) VALUES ({1},{2},TO_DATE('{3}','DD.MM.YYYY HH24:MI:SS'),{4},TO_DATE('{5}','DD.MM.YYYY HH24:MI:SS'),{6},{7})", tablePrefix, lastPointID, point.TagID, point.TimeStamp.ToString("dd.MM.yyyy HH:mm:ss"), point.TimeStamp.Millisecond, point.TimeStampSTD.ToString("dd.MM.yyyy HH:mm:ss"), point.TimeStampSTD.Millisecond, point.Quality.ToString(_numberInfo));
                    dbCommand.ExecuteNonQuery();
                }
                //Если не тренд то пишем сразу в базу
                else
                {
                    //получаем последнюю точку тега
                    dbCommand.CommandText = String.Format("SELECT IDLastPoint FROM {0}Tag WHERE IDTag = '{1}'", tablePrefix, point.TagID);
                    pointID = dbCommand.ExecuteScalar();

                    // A non-trend point creates a row only for a tag with no point at all;
                    // afterwards it keeps reusing that single point.
                    if ((pointID == DBNull.Value || pointID == null) && delayTrendID == DefaultValue.UndefainedInt)
                    {
                        dbCommand.CommandText = String.Format("SELECT {0}IDPOINTSEQUENCE.NEXTVAL FROM Dual", tablePrefix);
                        lastPointID = delayTrendID = Convert.ToInt64(dbCommand.ExecuteScalar());
                        dbCommand.CommandText = String.Format("INSERT INTO {0}Point(IDPoint , IDtag , PointTimestamp, PointTimestampMillisecond , PointTimestampSTD , PointTimestampSTDMillisecond , Quality) VALUES ({1},{2},TO_DATE('{3}','DD.MM.YYYY HH24:MI:SS'),{4},TO_DATE('{5}','DD.MM.YYYY HH24:MI:SS'),{6},{7})", tablePrefix, lastPointID, point.TagID, point.TimeStamp.ToString("dd.MM.yyyy HH:mm:ss"), point.TimeStamp.Millisecond, point.TimeStampSTD.ToString("dd.MM.yyyy HH:mm:ss"), point.TimeStampSTD.Millisecond, point.Quality.ToString(_numberInfo));
                        dbCommand.ExecuteNonQuery();
                    }
                    else
                    {
                        // An existing non-trend point is overwritten in place: its timestamps and
                        // quality change and all of its value rows are deleted and then inserted
                        // again below.
                        lastPointID = delayTrendID != DefaultValue.UndefainedInt ? delayTrendID : Convert.ToInt64(pointID);

                        dbCommand.CommandText = String.Format("UPDATE {0}Point SET PointTimestamp = TO_DATE('{1}','DD.MM.YYYY HH24:MI:SS') , PointTimestampMillisecond = {2} , PointTimestampSTD = TO_DATE('{3}','DD.MM.YYYY HH24:MI:SS') , PointTimestampSTDMillisecond = {4} , Quality = {5} WHERE IDpoint = {6}", tablePrefix, point.TimeStamp.ToString("dd.MM.yyyy HH:mm:ss"), point.TimeStamp.Millisecond, point.TimeStampSTD.ToString("dd.MM.yyyy HH:mm:ss"), point.TimeStampSTD.Millisecond, point.Quality.ToString(_numberInfo), lastPointID);
                        dbCommand.ExecuteNonQuery();

                        //Удаляем все записи для данной точки
                        for (int i = 0; i < point.Attributes.Count; i++)
                        {
                            dbCommand.CommandText = String.Format("DELETE FROM {0}{1} WHERE IDAttribute = {2} AND IDpoint = {3}", tablePrefix, WTStorageTools.GetValueTableName(point.Attributes[i].Type), point.Attributes[i].ID, lastPointID);
                            dbCommand.ExecuteNonQuery();
                        }
                    }
                }

                //Добавляем аттрибуты
                for (int i = 0; i < point.Attributes.Count; i++)
                {
                    // The attribute's EditedValue is passed as the millisecond argument, which
                    // SetValueParameters binds to :attrMs for Date attributes.
                    SetValueParameters(dbCommand, point.Attributes[i].Type, point.Attributes[i].Value, point.Attributes[i].EditedValue);

                    switch (point.Attributes[i].Type)
                    {
                        case KeeperValueType.Integer:
                        case KeeperValueType.Float: 
                            // The same :attrValue fills Value and EditedValue, so a freshly
                            // written point starts with its edited value equal to the raw one.
                            dbCommand.CommandText = String.Format("INSERT INTO {0}{1}(IDAttribute, IDpoint, Value, EditedValue) VALUES ({2},{3},:attrValue,:attrValue)", tablePrefix, WTStorageTools.GetValueTableName(point.Attributes[i].Type), point.Attributes[i].ID, lastPointID);
                            break;
                        case KeeperValueType.Date: dbCommand.CommandText = String.Format("INSERT INTO {0}{1}(IDAttribute, IDpoint, Value , ValueMillisecond , EditedValue , EditedValueMillisecond) VALUES ({2},{3},TO_DATE(:attrValue,'DD.MM.YYYY HH24:MI:SS'),:attrMs,TO_DATE(:attrValue,'DD.MM.YYYY HH24:MI:SS'),:attrMs)", tablePrefix, WTStorageTools.GetValueTableName(point.Attributes[i].Type), point.Attributes[i].ID, lastPointID);
                            break;
                        case KeeperValueType.String: 
                            dbCommand.CommandText = String.Format("INSERT INTO {0}{1}(IDAttribute, IDpoint, Value, EditedValue) VALUES ({2},{3},:attrValue,:attrValue)", tablePrefix, WTStorageTools.GetValueTableName(point.Attributes[i].Type), point.Attributes[i].ID, lastPointID);
                            break;
                    }

                    dbCommand.ExecuteNonQuery();
                    // Parameters are cleared after each insert so later statements on this shared
                    // command, which use none, do not carry them along.
                    dbCommand.Parameters.Clear();
                }
            }

            // Flushes the last tag's pending point; newTagID is still that tag's ID here.
            if (delayTrendID != DefaultValue.UndefainedInt)
            {
                dbCommand.CommandText = String.Format("UPDATE {0}Tag SET IDLastPoint = {1} WHERE IDtag = {2}", tablePrefix, delayTrendID, newTagID);
                dbCommand.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// An iterator: the ID query runs on the first MoveNext, and each yielded point is loaded
        /// with its own queries over the same connection.
        /// </summary>
        private IEnumerable<StorageSavedPoint> ReadPoints(String sqlQuery)
        {
            using (OracleConnection oracleConnection = OpenConnection())
            {
                using (OracleCommand oracleCommand = new OracleCommand(sqlQuery, oracleConnection))
                {
                    using (OracleDataAdapter oracleDataAdapter = new OracleDataAdapter(oracleCommand))
                    {
                        DataTable oracleDataTable = new DataTable();
                        oracleDataAdapter.Fill(oracleDataTable);
                        for (int i = 0; i < oracleDataTable.Rows.Count; i++)
                        {
                            yield return ReadPoint(Convert.ToInt64(oracleDataTable.Rows[i]["IDpoint"]), oracleConnection);
                        }
                    }
                }
            }
        }

        private StorageSavedPoint ReadPoint(long pointID, OracleConnection oracleConnection)
        {
            // Reads the core Point row and then every value table. A missing point makes Rows[0]
            // throw, because the filled table is empty.
            StorageSavedPoint point = new StorageSavedPoint(pointID);
            
            using (OracleDataAdapter oracleDataAdapter = new OracleDataAdapter(String.Format("SELECT * FROM Point WHERE IDpoint = {0}", point.PointID), oracleConnection))
            {
                using (DataTable oracleDataTable = new DataTable())
                {
                    oracleDataAdapter.Fill(oracleDataTable);
                    point.TagID = Convert.ToInt32(oracleDataTable.Rows[0]["IDtag"]);
                    point.Quality = Convert.ToDouble(oracleDataTable.Rows[0]["Quality"]);
                    DateTime time = (DateTime)oracleDataTable.Rows[0]["PointTimestamp"];
                    // The stored DATE holds whole seconds, so the millisecond column is added
                    // back. Example: 12:00:05 with 250 becomes 12:00:05.250.
                    point.TimeStamp = time.AddMilliseconds(Convert.ToInt32(oracleDataTable.Rows[0]["PointTimestampMillisecond"]));
                    time = (DateTime)oracleDataTable.Rows[0]["PointTimestampSTD"];
                    point.TimeStampSTD = time.AddMilliseconds(Convert.ToInt32(oracleDataTable.Rows[0]["PointTimestampSTDMillisecond"]));

                    // Walks the first four KeeperValueType values by integer cast and reads the
                    // value table that GetValueTableName gives for each.
                    for (int i = 0; i < 4; i++)
                    {
                        using (OracleDataAdapter oracleValueDataAdapter = new OracleDataAdapter(String.Format("SELECT * FROM {0} WHERE IDpoint = {1}", WTStorageTools.GetValueTableName((KeeperValueType)i), point.PointID), oracleConnection))
                        {
                            using (DataTable oracleDataValueTable = new DataTable())
                            {
                                oracleValueDataAdapter.Fill(oracleDataValueTable);
                                for (int j = 0; j < oracleDataValueTable.Rows.Count; j++)
                                {
                                    DataRow dataRow = oracleDataValueTable.Rows[j];
                                    StorageSavedPointAttribute attribute = new StorageSavedPointAttribute();
                                    attribute.ID = Convert.ToInt32(dataRow["IDAttribute"]);
                                    attribute.Type = (KeeperValueType)i;

                                    if(attribute.Type == KeeperValueType.Date)
                                    {
                                        // Date values and edited values get their milliseconds
                                        // back the same way as the point timestamps.
                                        attribute.LoadedValue = ((DateTime)dataRow["Value"]).AddMilliseconds(Convert.ToInt32(dataRow["ValueMillisecond"]));
                                        attribute.LoadedEditValue = ((DateTime)dataRow["EditedValue"]).AddMilliseconds(Convert.ToInt32(dataRow["EditedValueMillisecond"]));
                                    }
                                    else
                                    {
                                        // Non-date values are kept as the raw objects from the
                                        // DataRow, such as decimal, string or DBNull.
                                        attribute.LoadedValue = dataRow["Value"];
                                        attribute.LoadedEditValue = dataRow["EditedValue"];
                                    }

                                    point.Attributes.Add(attribute);
                                }
                            }
                        }
                    }
                }
            }

            return point;
        }

        private StorageSavedPoint ReadLastPoint(int tagID, OracleCommand oracleCommand)
        {
            // Only the core Tag table is consulted; ODB last points are never read here.
            oracleCommand.CommandText = String.Format("SELECT IDlastpoint FROM Tag WHERE IDTag = {0}", tagID);
            object rawResult = oracleCommand.ExecuteScalar();

            if(rawResult != null && rawResult != DBNull.Value)
            {
                // Reuses the command's connection so ReadPoint runs inside the caller's open
                // connection.
                return ReadPoint(Convert.ToInt64(rawResult), oracleCommand.Connection);
            }

            return null;
        }

        private void UpdatePoint(long pointID, StorageSavedPoint savedPoint, String tablePrefix, OracleCommand oracleCommand)
        {
            // Overwrites the point's timestamps and quality, then only the EditedValue of each
            // given attribute; the recorded Value columns are left untouched.
            oracleCommand.CommandText = String.Format("UPDATE {0}Point SET PointTimestamp = TO_DATE('{1}','DD.MM.YYYY HH24:MI:SS') , PointTimestampMillisecond = {2} , PointTimestampSTD = TO_Date('{3}','DD.MM.YYYY HH24:MI:SS') , PointTimestampSTDMillisecond = {4} , Quality = {5} WHERE IDpoint = {6}", tablePrefix, savedPoint.TimeStamp.ToString("dd.MM.yyyy HH:mm:ss"), savedPoint.TimeStamp.Millisecond, savedPoint.TimeStampSTD.ToString("dd.MM.yyyy HH:mm:ss"), savedPoint.TimeStampSTD.Millisecond, savedPoint.Quality.ToString(_numberInfo), pointID);
            oracleCommand.ExecuteNonQuery();

            for (int i = 0; i < savedPoint.Attributes.Count; i++)
            {
                // EditedValue is passed both as the bound value and as the millisecond argument,
                // as in the other write paths.
                SetValueParameters(oracleCommand, savedPoint.Attributes[i].Type, savedPoint.Attributes[i].Value, savedPoint.Attributes[i].EditedValue);

                switch (savedPoint.Attributes[i].Type)
                {
                    case KeeperValueType.Date: oracleCommand.CommandText = String.Format("UPDATE {0}{1} SET EditedValue = TO_DATE(:attrValue,'DD.MM.YYYY HH24:MI:SS') , EditedValueMillisecond = :attrMs WHERE IDpoint = {2} AND IDAttribute = {3}", tablePrefix, WTStorageTools.GetValueTableName(savedPoint.Attributes[i].Type), pointID, savedPoint.Attributes[i].ID);
                        break;
                    case KeeperValueType.Integer:
                    case KeeperValueType.Float: oracleCommand.CommandText = String.Format("UPDATE {0}{1} SET EditedValue = :attrValue WHERE IDpoint = {2} AND IDAttribute = {3}", tablePrefix, WTStorageTools.GetValueTableName(savedPoint.Attributes[i].Type), pointID, savedPoint.Attributes[i].ID);
                        break;
                    case KeeperValueType.String: oracleCommand.CommandText = String.Format("UPDATE {0}{1} SET EditedValue = :attrValue WHERE IDpoint = {2} AND IDAttribute = {3}", tablePrefix, WTStorageTools.GetValueTableName(savedPoint.Attributes[i].Type), pointID, savedPoint.Attributes[i].ID);
                        break;
                }
                
                oracleCommand.ExecuteNonQuery();
                oracleCommand.Parameters.Clear();
            }
        }

        private void Clear(OracleCommand oracleCommand, int deleteNumber)
        {
            // Trimming is limited to this keeper's tags, so nothing can be removed before
            // registration.
            if(_keeperID == -1)
            {
                return;
            }

            // Caps deletion at 100 points per table per call. Example: CleanDB with the default
            // 1000 deletes up to 100 core and 100 ODB points.
            int deletePoint = deleteNumber > 100 ? 100 : deleteNumber ;
            DateTime pointTime;

            if (_keepingDepth > 0)
            {
                // Cutoff in local time. Example: with a depth of 30 days, points whose
                // PointTimestampSTD is at or before now minus 30 days are eligible, and their
                // value rows go with them through ON DELETE CASCADE.
                pointTime = DateTime.Now.AddDays(-1 * _keepingDepth);
                oracleCommand.CommandText = String.Format("DELETE FROM Point WHERE PointTimestampSTD <= TO_DATE('{0}','DD.MM.YYYY HH24:MI:SS') AND IDtag IN (SELECT IDTag FROM Tag WHERE IDKeeper = {1}) AND ROWNUM <= {2}", pointTime.ToString("dd.MM.yyyy HH:mm:ss"), _keeperID, deletePoint);
                oracleCommand.ExecuteNonQuery();
            }
            
            // ODB points are trimmed only in DoubleStorage mode and by their own depth, with the
            // same cap.
            if (WorkMode == KeeperWorkMode.DoubleStorage && _keepingDepthODB > 0)
            {
                DateTime dataTimeODB = DateTime.Now.AddDays(-1 * _keepingDepthODB);
                oracleCommand.CommandText = String.Format("DELETE FROM ODBPoint WHERE PointTimestampSTD <= TO_DATE('{0}','DD.MM.YYYY HH24:MI:SS') AND IDtag IN (SELECT IDTag FROM ODBTag WHERE IDKeeper = {1}) AND ROWNUM <= {2}", dataTimeODB.ToString("dd.MM.yyyy HH:mm:ss"), _keeperID, deletePoint);
                oracleCommand.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Writes one tag's points for one table set in its own transaction and keeps
        /// savedData.Tag's last-point IDs in step with the database. An empty Points list returns
        /// true without starting a transaction.
        /// </summary>
        private bool WritePoint(String tablePrefix,OracleConnection oracleConnection,StorageSavedData savedData)
        {
            if (savedData.Points.Count == 0)
            {
                return true;
            }

            bool result = false;

            using (OracleTransaction oracleTransaction = oracleConnection.BeginTransaction())
            {
                using (OracleCommand oracleCommand = new OracleCommand(String.Empty, oracleConnection, oracleTransaction))
                {
                    // Snapshots of the in-memory last-point IDs, restored if the transaction
                    // fails, because the non-trend branch assigns them before the insert succeeds.
                    long lastPointBefore = savedData.Tag.IDLastPoint;
                    long lastPointOdbBefore = savedData.Tag.IDLastPointODB;
                    try
                    {
                        // Trend tags get one new Point row per incoming point. Their trend values
                        // are inserted on each row, and the non-trend values end up only on the
                        // newest row.
                        if (savedData.Tag.KeeperTagInfo.IsTrend)
                        {
                            long pointID = 0;
                            // Picks the last point of the table set being written, core or ODB, as
                            // known before this call.
                            long lastPointID = string.IsNullOrEmpty(tablePrefix) ? savedData.Tag.IDLastPoint : savedData.Tag.IDLastPointODB;

                            //Добавляем все точки в базу данных
                            for(int i = 0; i < savedData.Points.Count; ++i)
                            {
                                oracleCommand.CommandText = String.Format("SELECT {0}IDPOINTSEQUENCE.NEXTVAL FROM Dual", tablePrefix);
                                pointID = Convert.ToInt64(oracleCommand.ExecuteScalar());

                                // The tag's IDTag is written as IDtag; timestamps are split into
                                // DD.MM.YYYY HH24:MI:SS text and whole milliseconds.
                                oracleCommand.CommandText = String.Format("INSERT INTO {0}Point(IDPoint , IDtag , PointTimestamp , PointTimestampMillisecond , PointTimestampSTD , PointTimestampSTDMillisecond , Quality) VALUES ({1},{2},TO_DATE('{3}','DD.MM.YYYY HH24:MI:SS'),{4},TO_DATE('{5}','DD.MM.YYYY HH24:MI:SS'),{6},{7})", tablePrefix, pointID, savedData.Tag.IDTag, savedData.Points[i].TimeStamp.ToString("dd.MM.yyyy HH:mm:ss"), savedData.Points[i].TimeStamp.Millisecond, savedData.Points[i].TimeStampSTD.ToString("dd.MM.yyyy HH:mm:ss"), savedData.Points[i].TimeStampSTD.Millisecond, savedData.Points[i].Quality.ToString(_numberInfo));
                                oracleCommand.ExecuteNonQuery();

                                //Добавляем все аттрибуты
                                for(int j = 0; j < savedData.Points[i].TrendAttribute.Count; ++j)
                                {
                                    // The attribute's AdditionalValue is bound as the millisecond
                                    // parameter for Date values.
                                    SetValueParameters(oracleCommand, savedData.Points[i].TrendAttribute[j].Type, savedData.Points[i].TrendAttribute[j].Value, savedData.Points[i].TrendAttribute[j].AdditionalValue);

                                    switch (savedData.Points[i].TrendAttribute[j].Type)
                                    {

                                        case KeeperValueType.Integer:
                                        case KeeperValueType.Float: oracleCommand.CommandText = String.Format("INSERT INTO {0}{1}(IDAttribute, IDpoint, Value, EditedValue) VALUES ({2},{3},:attrValue,:attrValue)", tablePrefix, WTStorageTools.GetValueTableName(savedData.Points[i].TrendAttribute[j].Type), savedData.Points[i].TrendAttribute[j].AttributeID, pointID); 
                                            break;
                                        case KeeperValueType.Date: oracleCommand.CommandText = String.Format("INSERT INTO {0}{1}(IDAttribute, IDpoint, Value , ValueMillisecond , EditedValue , EditedValueMillisecond) VALUES ({2},{3},TO_DATE(:attrValue,'DD.MM.YYYY HH24:MI:SS'),:attrMs,TO_DATE(:attrValue,'DD.MM.YYYY HH24:MI:SS'),:attrMs)", tablePrefix, WTStorageTools.GetValueTableName(savedData.Points[i].TrendAttribute[j].Type), savedData.Points[i].TrendAttribute[j].AttributeID, pointID); 
                                            break;
                                        case KeeperValueType.String: oracleCommand.CommandText = String.Format("INSERT INTO {0}{1}(IDAttribute, IDpoint, Value, EditedValue) VALUES ({2},{3},:attrValue,:attrValue)", tablePrefix, WTStorageTools.GetValueTableName(savedData.Points[i].TrendAttribute[j].Type), savedData.Points[i].TrendAttribute[j].AttributeID, pointID); 
                                            break;
                                    }

                                    oracleCommand.ExecuteNonQuery();
                                    oracleCommand.Parameters.Clear();
                                }
                            }

                            //для первой точки добавляем не трендовые значения
                            if (lastPointID == DefaultValue.UndefainedInt)
                            {
                                for (int j = 0; j < savedData.Attributes.Count; ++j)
                                {
                                    SetValueParameters(oracleCommand, savedData.Attributes[j].Type, savedData.Attributes[j].Value, savedData.Attributes[j].AdditionalValue);

                                    switch (savedData.Attributes[j].Type)
                                    {
                                        case KeeperValueType.Integer:
                                        case KeeperValueType.Float: oracleCommand.CommandText = String.Format("INSERT INTO {0}{1}(IDAttribute, IDpoint, Value, EditedValue) VALUES ({2},{3},:attrValue,:attrValue)", tablePrefix, WTStorageTools.GetValueTableName(savedData.Attributes[j].Type), savedData.Attributes[j].AttributeID, pointID); 
                                            break;
                                        case KeeperValueType.Date: oracleCommand.CommandText = String.Format("INSERT INTO {0}{1}(IDAttribute, IDpoint, Value , ValueMillisecond , EditedValue , EditedValueMillisecond) VALUES ({2},{3},TO_DATE(:attrValue,'DD.MM.YYYY HH24:MI:SS'),:attrMs,TO_DATE(:attrValue,'DD.MM.YYYY HH24:MI:SS'),:attrMs)", tablePrefix, WTStorageTools.GetValueTableName(savedData.Attributes[j].Type), savedData.Attributes[j].AttributeID, pointID); 
                                            break;
                                        case KeeperValueType.String: oracleCommand.CommandText = String.Format("INSERT INTO {0}{1}(IDAttribute, IDpoint, Value, EditedValue) VALUES ({2},{3},:attrValue,:attrValue)", tablePrefix, WTStorageTools.GetValueTableName(savedData.Attributes[j].Type), savedData.Attributes[j].AttributeID, pointID); 
                                            break;
                                    }

                                    oracleCommand.ExecuteNonQuery();
                                    oracleCommand.Parameters.Clear();
                                }
                            }
                            else
                            {
                                // Otherwise the existing non-trend rows are moved, not copied:
                                // each UPDATE sets new values and changes IDpoint from the old
                                // last point to the new one. Example: old last point 100 and new
                                // points 101 and 102 move those rows from 100 to 102.
                                for (int j = 0; j < savedData.Attributes.Count; ++j)
                                {
                                    SetValueParameters(oracleCommand, savedData.Attributes[j].Type, savedData.Attributes[j].Value, savedData.Attributes[j].AdditionalValue);

                                    switch (savedData.Attributes[j].Type)
                                    {
                                        case KeeperValueType.Date: oracleCommand.CommandText = String.Format("UPDATE {0}{1} SET  Value = TO_DATE(:attrValue,'DD.MM.YYYY HH24:MI:SS') , ValueMillisecond = :attrMs , EditedValue = TO_DATE(:attrValue,'DD.MM.YYYY HH24:MI:SS') , EditedValueMillisecond = :attrMs , IDpoint = {2} WHERE IDpoint = {3} AND IDAttribute = {4}", tablePrefix, WTStorageTools.GetValueTableName(savedData.Attributes[j].Type), pointID, lastPointID, savedData.Attributes[j].AttributeID); 
                                            break;
                                        case KeeperValueType.Integer:
                                        case KeeperValueType.Float: oracleCommand.CommandText = String.Format("UPDATE {0}{1} SET  Value = :attrValue , EditedValue = :attrValue , IDpoint = {2} WHERE IDpoint = {3} AND IDAttribute = {4}", tablePrefix, WTStorageTools.GetValueTableName(savedData.Attributes[j].Type), pointID, lastPointID, savedData.Attributes[j].AttributeID); 
                                            break;
                                        case KeeperValueType.String: oracleCommand.CommandText = String.Format("UPDATE {0}{1} SET  Value = :attrValue , EditedValue = :attrValue , IDpoint = {2} WHERE IDpoint = {3} AND IDAttribute = {4}", tablePrefix, WTStorageTools.GetValueTableName(savedData.Attributes[j].Type), pointID, lastPointID, savedData.Attributes[j].AttributeID); 
                                            break;
                                    }

                                    oracleCommand.ExecuteNonQuery();
                                    oracleCommand.Parameters.Clear();
                                }
                            }

                            //обновляем информацию о последней записанной точке
                            oracleCommand.CommandText = String.Format("UPDATE {0}Tag SET IDlastpoint = {1} WHERE IDtag = {2}", tablePrefix, pointID, savedData.Tag.IDTag);
                            oracleCommand.ExecuteNonQuery();

                            if (string.IsNullOrEmpty(tablePrefix))
                            {
                                savedData.Tag.IDLastPoint = pointID;
                            }
                            else
                            {
                                savedData.Tag.IDLastPointODB = pointID;
                            }
                        }
                        else
                        {
                            // True when the tag has no last point yet in this table set; in that
                            // case a point is created, and otherwise the existing one is
                            // overwritten.
                            bool haveLastPoint = string.IsNullOrEmpty(tablePrefix) ? savedData.Tag.IDLastPoint == DefaultValue.UndefainedInt : savedData.Tag.IDLastPointODB == DefaultValue.UndefainedInt;

                            //если последней записанной точки для тега нету
                            if (haveLastPoint)
                            {
                                //Добавляем новую точку
                                oracleCommand.CommandText = String.Format("SELECT {0}IDPOINTSEQUENCE.NEXTVAL FROM Dual", tablePrefix);
                                if (string.IsNullOrEmpty(tablePrefix))
                                {
                                    // The new ID is stored on the tag before the insert runs,
                                    // which is why the catch block restores the saved values.
                                    savedData.Tag.IDLastPoint = Convert.ToInt64(oracleCommand.ExecuteScalar());
                                }
                                else
                                {
                                    savedData.Tag.IDLastPointODB = Convert.ToInt64(oracleCommand.ExecuteScalar());
                                }

                                // Only Points[0] is used for a non-trend tag; any further points
                                // in the list are not written.
                                oracleCommand.CommandText = String.Format("INSERT INTO {0}Point(IDPoint , IDtag , PointTimestamp , PointTimestampMillisecond , PointTimestampSTD , PointTimestampSTDMillisecond , Quality) VALUES ({1},{2},TO_DATE('{3}','DD.MM.YYYY HH24:MI:SS'),{4},TO_DATE('{5}','DD.MM.YYYY HH24:MI:SS'),{6},{7})", tablePrefix, string.IsNullOrEmpty(tablePrefix) ? savedData.Tag.IDLastPoint : savedData.Tag.IDLastPointODB, savedData.Tag.IDTag, savedData.Points[0].TimeStamp.ToString("dd.MM.yyyy HH:mm:ss"), savedData.Points[0].TimeStamp.Millisecond, savedData.Points[0].TimeStampSTD.ToString("dd.MM.yyyy HH:mm:ss"), savedData.Points[0].TimeStampSTD.Millisecond, savedData.Points[0].Quality.ToString(_numberInfo));
                                oracleCommand.ExecuteNonQuery();

                                //Добавляем все аттрибуты
                                for (int i = 0; i < savedData.Attributes.Count; ++i)
                                {
                                    SetValueParameters(oracleCommand, savedData.Attributes[i].Type, savedData.Attributes[i].Value, savedData.Attributes[i].AdditionalValue);

                                    switch (savedData.Attributes[i].Type)
                                    {
                                        case KeeperValueType.Integer:
                                        case KeeperValueType.Float: oracleCommand.CommandText = String.Format("INSERT INTO {0}{1}(IDAttribute, IDpoint, Value, EditedValue) VALUES ({2},{3},:attrValue,:attrValue)", tablePrefix, WTStorageTools.GetValueTableName(savedData.Attributes[i].Type), savedData.Attributes[i].AttributeID, string.IsNullOrEmpty(tablePrefix) ? savedData.Tag.IDLastPoint : savedData.Tag.IDLastPointODB); 
                                            break;
                                        case KeeperValueType.Date: oracleCommand.CommandText = String.Format("INSERT INTO {0}{1}(IDAttribute, IDpoint, Value , ValueMillisecond , EditedValue , EditedValueMillisecond) VALUES ({2},{3},TO_DATE(:attrValue,'DD.MM.YYYY HH24:MI:SS'),:attrMs,TO_DATE(:attrValue,'DD.MM.YYYY HH24:MI:SS'),:attrMs)", tablePrefix, WTStorageTools.GetValueTableName(savedData.Attributes[i].Type), savedData.Attributes[i].AttributeID, string.IsNullOrEmpty(tablePrefix) ? savedData.Tag.IDLastPoint : savedData.Tag.IDLastPointODB); 
                                            break;
                                        case KeeperValueType.String: oracleCommand.CommandText = String.Format("INSERT INTO {0}{1}(IDAttribute, IDpoint, Value, EditedValue) VALUES ({2},{3},:attrValue,:attrValue)", tablePrefix, WTStorageTools.GetValueTableName(savedData.Attributes[i].Type), savedData.Attributes[i].AttributeID, string.IsNullOrEmpty(tablePrefix) ? savedData.Tag.IDLastPoint : savedData.Tag.IDLastPointODB); 
                                            break;
                                    }

                                    oracleCommand.ExecuteNonQuery();
                                    oracleCommand.Parameters.Clear();
                                }

                                //обновляем информацию о последней записанной точки
                                oracleCommand.CommandText = String.Format("UPDATE {0}Tag SET IDlastpoint = {1} WHERE IDtag = {2}", tablePrefix, string.IsNullOrEmpty(tablePrefix) ? savedData.Tag.IDLastPoint : savedData.Tag.IDLastPointODB, savedData.Tag.IDTag);
                                oracleCommand.ExecuteNonQuery();
                            }
                            else
                            {
                                // An existing point keeps its ID; only its timestamps and quality
                                // are replaced with those of Points[0].
                                oracleCommand.CommandText = String.Format("UPDATE {0}Point SET PointTimestamp = TO_DATE('{1}','DD.MM.YYYY HH24:MI:SS') , PointTimestampMillisecond = {2} , PointTimestampSTD = TO_DATE('{3}','DD.MM.YYYY HH24:MI:SS') , PointTimestampSTDMillisecond = {4} , Quality = {5} WHERE IDpoint = {6}", tablePrefix, savedData.Points[0].TimeStamp.ToString("dd.MM.yyyy HH:mm:ss"), savedData.Points[0].TimeStamp.Millisecond, savedData.Points[0].TimeStampSTD.ToString("dd.MM.yyyy HH:mm:ss"), savedData.Points[0].TimeStampSTD.Millisecond, savedData.Points[0].Quality.ToString(_numberInfo), string.IsNullOrEmpty(tablePrefix) ? savedData.Tag.IDLastPoint : savedData.Tag.IDLastPointODB);
                                oracleCommand.ExecuteNonQuery();

                                // Value rows are updated in place. An attribute without a row on
                                // this point is not inserted, which is why PrepareForWrite creates
                                // missing rows beforehand.
                                for (int i = 0; i < savedData.Attributes.Count; ++i)
                                {
                                    SetValueParameters(oracleCommand, savedData.Attributes[i].Type, savedData.Attributes[i].Value, savedData.Attributes[i].AdditionalValue);

                                    switch (savedData.Attributes[i].Type)
                                    {
                                        case KeeperValueType.Date: oracleCommand.CommandText = String.Format("UPDATE {0}{1} SET  Value = TO_DATE(:attrValue,'DD.MM.YYYY HH24:MI:SS') , ValueMillisecond = :attrMs , EditedValue = TO_DATE(:attrValue,'DD.MM.YYYY HH24:MI:SS') , EditedValueMillisecond = :attrMs WHERE IDpoint = {2} AND IDAttribute = {3}", tablePrefix, WTStorageTools.GetValueTableName(savedData.Attributes[i].Type), string.IsNullOrEmpty(tablePrefix) ? savedData.Tag.IDLastPoint : savedData.Tag.IDLastPointODB, savedData.Attributes[i].AttributeID); 
                                            break;
                                        case KeeperValueType.Float:
                                        case KeeperValueType.Integer: oracleCommand.CommandText = String.Format("UPDATE {0}{1} SET  Value = :attrValue , EditedValue = :attrValue WHERE IDpoint = {2} AND IDAttribute = {3}", tablePrefix, WTStorageTools.GetValueTableName(savedData.Attributes[i].Type), string.IsNullOrEmpty(tablePrefix) ? savedData.Tag.IDLastPoint : savedData.Tag.IDLastPointODB, savedData.Attributes[i].AttributeID); 
                                            break;
                                        case KeeperValueType.String: oracleCommand.CommandText = String.Format("UPDATE {0}{1} SET  Value = :attrValue , EditedValue = :attrValue WHERE IDpoint = {2} AND IDAttribute = {3}", tablePrefix, WTStorageTools.GetValueTableName(savedData.Attributes[i].Type), string.IsNullOrEmpty(tablePrefix) ? savedData.Tag.IDLastPoint : savedData.Tag.IDLastPointODB, savedData.Attributes[i].AttributeID); 
                                            break;
                                    }

                                    oracleCommand.ExecuteNonQuery();
                                    oracleCommand.Parameters.Clear();
                                }
                            }
                        }
                        
                        // The in-memory IDs set above are kept only once the commit succeeds.
                        oracleTransaction.Commit();
                        result = true;
                    }
                    catch (DbException ex)
                    {
                        // Puts back the IDs taken before the transaction so the in-memory tag does
                        // not point at a point that was rolled back.
                        savedData.Tag.IDLastPoint = lastPointBefore;
                        savedData.Tag.IDLastPointODB = lastPointOdbBefore;

                        // A failed rollback is only logged, so the original database error is the
                        // one reported.
                        try
                        {
                            oracleTransaction.Rollback();
                        }
                        catch (DbException rollBackException)
                        {
                            WriteMessageToLog(rollBackException);
                        }

                       throw new DBQueryException(String.Format("{0}; CommandText: {1} ", ex.Message, oracleCommand.CommandText), ex);
                    }
                }
            }

            // Only reached after a commit or an empty Points list, so it is true whenever the
            // method returns.
            return result;
        }

        private void WriteMessageToLog(Exception e)
        {
            // Errors are dropped silently when Initialize has not supplied log support.
            if (_logSupport != null)
            {
                SystemLog.Message(_logSupport, LogGravity.Error, e);
            }
        }

        #endregion
    }
}
