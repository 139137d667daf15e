/*
 * Keeps time-stamped tag values for registered keepers in Oracle tables for keepers, their
 * properties, tags, attributes, points and four per-type value tables, plus a second prefixed set
 * of data tables in two-database mode. RegisterDataKeeper must run first, because InsertTag,
 * WriteKeeperProperties and the retention deletes depend on _keeperID no longer being -1.
 * InsertTag registers tags and loads their last-point ids. WritePoint writes each tag's batch in
 * its own transaction, appending points for trend tags and overwriting one last point otherwise,
 * then prunes old points. ReadPoint rebuilds points for every reader, and LoadSettings sets the
 * work mode and keeping depths used by checks, creation and deletion.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.OracleClient;
using System.Data.SqlClient;
using System.Text;
using DataBase.Tools.Resources;
using DataBase.Tools.Exceptions;
using DataBase.Tools.WT.MSSQL.Design;
using Ralvatix.TDS.Tools.Exceptions;
using Ralvatix.Tools.Utilities;
using System.Linq;
using ArgumentNullException = System.ArgumentNullException;
using ArgumentOutOfRangeException = System.ArgumentOutOfRangeException;
using Convert = System.Convert;
using NotImplementedException = System.NotImplementedException;

namespace DataBase.Tools.WT.Oracle
{
    using DataBase.Tools.WT.Data;

    /// <summary>
    /// Oracle implementation of IWTStorage whose instance state (_keeperID, _workMode, the keeping
    /// depths and _canDelete) is shared by every method, so one instance serves one keeper at a
    /// time. Connections come from OpenConnection, and table and sequence existence checks come
    /// from IsTableExists and IsSequenceExists, none of which is defined in this class. Each public
    /// call opens its own connection, and no connection outlives a call, except inside the lazy
    /// enumerators.
    /// </summary>
    internal class OracleWTStorage11 : OracleDBHelper, IWTStorage, IWTStorageVersion
    {
        #region Fields

        /// <summary>
        /// Serves three roles: SettingsHelper.StorageVersion must equal it for LoadSettings to
        /// apply a settings string, WTStorageTools.GetValueTableName receives it to map a
        /// KeeperValueType to its value table, and ReadonlyKeeperVersion and StorageNumber both
        /// return it.
        /// </summary>
        public const string KeeperVersion = "OraWT11";

        /// <summary>
        /// Culture-fixed number format used for every number written into SQL text, so that Quality
        /// and attribute values always use a period as the decimal separator. Under a culture with
        /// a comma separator, 0.5 would otherwise become 0,5 and add an extra item to a VALUES
        /// list.
        /// </summary>
        private readonly System.Globalization.NumberFormatInfo _numberInfo;
        /// <summary>
        /// Database id of the registered keeper; -1 means RegisterDataKeeper has not succeeded yet.
        /// With -1, InsertTag throws ArgumentException, WriteKeeperProperties and the interface
        /// ReadKeeperProperties throw ApplicationException, and Clear returns without deleting
        /// anything.
        /// </summary>
        private int _keeperID = -1;
        /// <summary>
        /// Left at the enum's default value until LoadSettings runs. It decides whether InsertTag
        /// mirrors tags into the ODB tables, whether WritePoint and PrepareForWrite do a second
        /// pass, and whether structure checks, creation and Clear include the prefixed tables.
        /// </summary>
        private KeeperWorkMode _workMode;
        /// <summary>
        /// Retention in days for main Point rows, measured by Clear against PointTimestampSTD and
        /// the current UTC time. A value of zero or less turns off deletion of main points.
        /// </summary>
        private int _keepingDepth                  = 30;
        /// <summary>
        /// Retention in days for ODBPoint rows. Clear reads it only in two-database mode, where
        /// zero or less turns off that deletion.
        /// </summary>
        private int _keepingDepthODB               = 30;
        /// <summary>
        /// Row limit that CleanDB passes to Clear. Clear caps every limit at 100, so this value of
        /// 1000 results in at most 100 deleted rows per table per call.
        /// </summary>
        private int _deletePointNumber = 1000;

        /// <summary>
        /// Gate for deletion in WritePoint and CleanDB. LoadSettings recomputes it as true whenever
        /// either keeping depth is positive.
        /// </summary>
        private bool _canDelete = true;

        #endregion

        #region Constructor

        public OracleWTStorage11()
        {
            _numberInfo = new System.Globalization.CultureInfo("en-US", false).NumberFormat;
        }

        #endregion

        #region ODBCConnection Property

        /// <summary>
        /// Same value as DBConnectionString. CheckStructure and CheckSimpleStructure set it before
        /// they run the schema checks.
        /// </summary>
        public string ConnectionString
        {
            get { return DBConnectionString; }
            set { DBConnectionString = value; }
        }

        #endregion

        #region Public IDataKeeper

        #region IDBStorage members

        /// <summary>
        /// Инициализирует хранилище параметрами
        /// </summary>
        /// <param name="connectionString">Строка соединения</param>
        /// <param name="settings">Настройки</param>
        public void Initialize(string connectionString, string settings)
        {
            // Both arguments are validated before any state changes, so a bad call leaves the
            // previous connection string and settings in place.
            Constraints.CheckNotNullOrEmpty(connectionString, "connectionString");
            Constraints.CheckNotNullOrEmpty(settings, "settings");
            DBConnectionString = connectionString;
            // Runs after the connection string is stored. A settings string written for a
            // different storage version is ignored, and the current mode and depths are kept.
            LoadSettings(settings);
        }

        /// <summary>
        /// Инициализирует хранилище с параметрами по умолчанию
        /// </summary>
        /// <param name="connectionString">Строка соединения</param>
        public void Initialize(string connectionString)
        {
            // No settings are loaded here, so _workMode stays at its default and both keeping
            // depths stay at 30 unless an earlier Initialize changed them.
            Constraints.CheckNotNullOrEmpty(connectionString, "connectionString");
            DBConnectionString = connectionString;
        }

        /// <summary>
        /// Создает все внутренние таблицы БД
        /// </summary>
        public void CreateDB()
        {
            // Issues DDL in the fixed order of CreateTables. Because the statements create objects
            // rather than check for them, the call fails if any of them already exists.
            CreateTables();
        }

        /// <summary>
        /// Проверяет структуру БД
        /// </summary>
        /// <param name="canCreate">Можно ли создать</param>
        /// <returns>true - соответствует текущей версии, false - не соответствует</returns>
        public bool CheckDB(out bool canCreate)
        {
            // CheckTables reports through canCreateDB whether at least one checked object exists.
            // canCreate is therefore its inverse: it is true only when none of the tables and
            // sequences exist. Example: on an empty schema, canCreateDB is false, canCreate
            // becomes true and the method returns false. With some objects present and others
            // missing, both values are false.
            bool canCreateDB;
            if (!CheckTables(out canCreateDB))
            {
                canCreate = !canCreateDB;
                return false;
            }
            // Every required object exists, so creation is not offered, and the column-type check
            // decides the result.
            canCreate = false;

            return CheckTablesStructure();
        }

        #endregion



        #region IDataKeeperMethods

        ///<summary>
        ///Регистрирует Data Keeper
        ///</summary>
        ///<param name="keeperID">Уникальный ID</param>
        public void RegisterDataKeeper(Guid keeperID)
        {
            // Если gui ExNull ошибка
            if (keeperID == Guid.Empty) throw new System.ArgumentException("Keeper ID == Guid.Empty");


            // Looks up the keeper row by KeeperName, which holds the Guid's string form. If there
            // is no row, the method takes the next IDKEEPERSEQUENCE value and inserts a row with
            // it. If a row exists, its id is reused. Either way _keeperID is set for the later
            // calls. The lookup and the insert are separate statements, with no transaction around
            // them.
            using (OracleConnection conn = OpenConnection())
            {
                using (OracleCommand cmd = new OracleCommand(string.Empty, conn))
                {
                    try
                    {

                        cmd.CommandText = string.Format(@"SELECT IDKeeper FROM Keeper WHERE KeeperName = '{0}'", keeperID);
                        // Проверяем наличие Keeper с таким же именем
                        Object existID = cmd.ExecuteScalar();

                        // если Keeper с таким именем нет в БД 
                        if (existID == null)
                        {
                            // то вставляем новую запись
                            cmd.CommandText = @"SELECT IDKEEPERSEQUENCE.NEXTVAL FROM Dual";
                            // The id is drawn from the sequence before the INSERT, so _keeperID is
                            // known without reading the new row back.
                            _keeperID = Convert.ToInt32(cmd.ExecuteScalar());
                            cmd.CommandText = string.Format("INSERT INTO Keeper(IDKeeper , KeeperName) VALUES({0} , '{1}')", _keeperID, keeperID);
                            cmd.ExecuteNonQuery();
                            return;
                        }

                        //Если Keeper есть в БД 
                        _keeperID = Convert.ToInt32(existID);
                    }
                    catch (DbException ex)
                    {
                        // Wraps any provider error in DBQueryException together with the statement
                        // that failed. Because cmd.CommandText is overwritten at each step, the
                        // message shows the exact step.
                        throw new DBQueryException(string.Format(@"{0}; CommandText: {1} ", ex.Message, cmd.CommandText), ex);
                    }
                }
            }
        }

        /// <summary>
        /// Подготавливает Keeper к вставке записей
        /// </summary>
        public void PrepareForInsertTags()
        {
            // Метод ничего не делает
        }

        /// <summary>
        /// Вставить тэг в хранилище данных
        /// </summary>
        /// <param name="savedTag">Тэг для вставки</param>
        /// <returns></returns>
        public bool InsertTag(KeeperTag savedTag)
        {
            // The registration check comes before the null check, so an unregistered keeper with a
            // null tag reports ArgumentException rather than ArgumentNullException.
            if (_keeperID == -1) throw new System.ArgumentException("Keeper not registered");
            if (savedTag == null) throw new ArgumentNullException("savedTag");

            bool ret = true;

            using (OracleConnection conn = OpenConnection())
            {
                using (OracleCommand cmd = new OracleCommand(string.Empty, conn))
                {
                    try
                    {
                        // Tags are matched by name within this keeper only, so two keepers can
                        // each hold a tag with the same name. EscapeSqlString doubles the quotes
                        // in the name before it is placed between single quotes.
                        cmd.CommandText = string.Format(@"SELECT IDTag FROM Tag WHERE Name = '{0}' AND IDKeeper = {1}", EscapeSqlString(savedTag.Name), _keeperID);
                        // Проверяем наличие тэга с таким же именем
                        Object existID = cmd.ExecuteScalar();

                        // если TAG с таким именем НЕТ в БД
                        if (existID == null)
                        {
                            // то вставляем новую запись
                            cmd.CommandText = @"SELECT IDTAGSEQUENCE.NEXTVAL FROM Dual";
                            // A new tag takes its id from IDTAGSEQUENCE. In two-database mode the
                            // same id is reused for the ODBTag row further down, so both table
                            // sets share tag ids.
                            savedTag.ID = Convert.ToInt32(cmd.ExecuteScalar());
                            cmd.CommandText = string.Format(@"INSERT INTO Tag (IDTag , Name, Code , IDKeeper) VALUES ({0},'{1}','{2}','{3}')",
                                savedTag.ID, EscapeSqlString(savedTag.Name), EscapeSqlString(savedTag.Code), _keeperID);

                            cmd.ExecuteNonQuery();

                            // -1 marks a tag that has no stored point yet.
                            savedTag.IdLastPoint = -1;
                        }
                        else
                        {
                            // Если TAG с таким именем в БД есть 
                            savedTag.ID = Convert.ToInt32(existID);

                            // An existing tag keeps its id, and its last point is read back. A
                            // NULL IDlastpoint, which also results after Clear deletes that point
                            // because of the ON DELETE SET NULL constraint set up in
                            // CreateDataTables, becomes -1.
                            cmd.CommandText = string.Format(@"SELECT IDlastpoint FROM Tag WHERE IDTag = {0} AND IDKeeper = {1}", savedTag.ID, _keeperID);

                            existID = cmd.ExecuteScalar();

                            if (existID == null || DBNull.Value.Equals(existID))
                                savedTag.IdLastPoint = -1;
                            else
                                savedTag.IdLastPoint = Convert.ToInt64(existID);
                        }


                        // работаем с атрибутами тэга
                        // если они есть

                        foreach (KeeperTagAttribute attr in savedTag.SaveAttribute)
                        {
                            // Each attribute in SaveAttribute is upserted by name within the tag.
                            // On insert, Trend is stored as 1 or 0 and Type as the enum's integer
                            // value.
                            cmd.CommandText = string.Format(@"SELECT IDAttribute FROM Attribute WHERE Name = '{0}' AND IDTag = {1}", EscapeSqlString(attr.Name), savedTag.ID);

                            // Проверяем наличие
                            Object attrID = cmd.ExecuteScalar();

                            // Если с таким именем в БД НЕТ таких атрибутов
                            if (attrID == null)
                            {
                                // То вставляем новую запись
                                cmd.CommandText = @"SELECT IDATTRIBUTESEQUENCE.NEXTVAL FROM Dual";
                                // New attribute ids come from IDATTRIBUTESEQUENCE and are written
                                // back into attr.ID. The ODB loop below depends on that, because
                                // it reuses these ids.
                                attr.ID = Convert.ToInt32(cmd.ExecuteScalar());
                                cmd.CommandText = string.Format(
                                                                @"INSERT INTO Attribute (IDAttribute , IDTag, Name, Trend, Type) VALUES ({0},{1},'{2}',{3},{4})",
                                                                attr.ID, savedTag.ID, EscapeSqlString(attr.Name), attr.IsTrend ? 1 : 0, Convert.ToInt32(attr.Type));

                                cmd.ExecuteNonQuery();
                                continue;
                            }

                            // For an existing attribute the stored id is reused, and only Trend
                            // and Type are rewritten, so a change to either flag takes effect
                            // while the name and the id stay the same.
                            attr.ID = Convert.ToInt32(attrID);

                            // если с таким именем в БД есть такие атрибуты
                            cmd.CommandText = string.Format(@"UPDATE Attribute SET Trend = {0} , Type = {1}  WHERE IDAttribute = {2}",
                                    attr.IsTrend ? 1 : 0,
                                    Convert.ToInt32(attr.Type),
                                    attr.ID);

                            cmd.ExecuteScalar();
                        }
                        // обработка тэга завершена

                        // Если был выбран режим  2 БД на вход
                        if (_workMode == KeeperWorkMode.TwoDBMode)
                        {
                            // In two-database mode the tag is mirrored into ODBTag under the same
                            // IDTag, not a new sequence value. The count is compared through its
                            // string form "0".
                            cmd.CommandText = string.Format(@"SELECT Count(*) FROM ODBTag WHERE IDTag = {0} AND IDKeeper = {1}", savedTag.ID, _keeperID);
                            if (cmd.ExecuteScalar().ToString().Equals("0"))
                            {
                                // то вставляем новую запись
                                cmd.CommandText = string.Format(@"INSERT INTO ODBTag (IDTag, Name, Code, IDKeeper) VALUES ({0},'{1}','{2}','{3}') ",
                                                                    savedTag.ID, EscapeSqlString(savedTag.Name), EscapeSqlString(savedTag.Code), _keeperID);
                                cmd.ExecuteScalar();
                                // -1 marks that no ODB point exists yet, which WritePoint then
                                // treats as a new tag for the prefixed tables.
                                savedTag.IdLastPointOdb = -1;
                            }
                            else
                            {
                                // For an existing mirror row, the ODB last point is loaded the
                                // same way as the main one, with NULL or a missing value mapped to
                                // -1.
                                cmd.CommandText = string.Format(@"SELECT IDlastpoint FROM ODBTag WHERE IDTag = {0} AND IDKeeper = {1}", savedTag.ID, _keeperID);

                                existID = cmd.ExecuteScalar();

                                if (existID == null || DBNull.Value.Equals(existID))
                                    savedTag.IdLastPointOdb = -1;
                                else
                                    savedTag.IdLastPointOdb = Convert.ToInt64(existID);
                            }

                            // This loop must follow the main attribute loop, because attr.ID has
                            // to hold the main table's id before the ODBAttribute row is matched
                            // or inserted with that same id.
                            foreach (KeeperTagAttribute attr in savedTag.SaveAttribute)
                            {
                                cmd.CommandText = string.Format(@"SELECT Count(*) FROM ODBAttribute WHERE IDAttribute = {0}", attr.ID);

                                if (cmd.ExecuteScalar().ToString().Equals("0"))
                                {
                                    // то вставляем новую запись
                                    cmd.CommandText = string.Format(@"INSERT INTO ODBAttribute (IDAttribute , IDTag, Name, Trend, Type) VALUES ({0} , '{1}','{2}',{3},{4})",
                                                                    attr.ID, savedTag.ID, EscapeSqlString(attr.Name), attr.IsTrend ? 1 : 0, Convert.ToInt32(attr.Type));
                                    cmd.ExecuteScalar();
                                }
                                else
                                {
                                    cmd.CommandText = string.Format(
                                                                    @"UPDATE ODBAttribute SET Trend = {0} , Type = {1} WHERE IDAttribute = '{2}'",
                                                                    attr.IsTrend ? 1 : 0,
                                                                    Convert.ToInt32(attr.Type),
                                                                    attr.ID);

                                    cmd.ExecuteScalar();
                                }
                            }                       
                        }
                    }
                    catch (DbException ex)
                    {
                        // Any provider error stops the remaining steps and is rethrown with the
                        // failing statement. There is no transaction here, so statements that
                        // already ran before the failure are not undone by this method.
                        throw new DBQueryException(string.Format(@"{0}; CommandText: {1} ", ex.Message, cmd.CommandText), ex);
                    }
                }
            }

            // ret never changes from true. Failure is reported only by the exceptions above.
            return ret;
        }

        /// <summary>
        /// Получает значения ID Keeper
        /// </summary>
        /// <param name="keeperID">Значения зарезервированное поле в  кипере</param>
        /// <returns>Значения ID</returns>
        public int GetKeeper(Guid keeperID)
        {
            // The lookup uses a bound parameter holding the Guid's string form. A missing row, as
            // judged by CheckValueNull, raises NotFoundException instead of returning a default
            // id.
            if (Guid.Empty.Equals(keeperID))
                throw new System.ArgumentException("Keeper ID can't be empty");

            using (OracleConnection conn = OpenConnection())
            {
                using (OracleCommand cmd = new OracleCommand("SELECT IDKeeper FROM Keeper WHERE KeeperName = :KeeperName", conn))
                {
                    cmd.Parameters.Add(new OracleParameter("KeeperName", keeperID.ToString()));
                    Object existID = cmd.ExecuteScalar();

                    if (CheckValueNull(existID))
                        throw new NotFoundException(string.Format("Keeper {0} not found", keeperID));

                    return Convert.ToInt32(existID);
                }
            }
        }

        /// <summary>
        /// Получает список Keeper
        /// </summary>
        /// <returns>IDictionary с ключом - имя Keeper и значением - ID</returns>
        public IDictionary<Guid, int> GetKeeperList()
        {
            // Reads every Keeper row into a DataSet and parses each KeeperName with the Guid
            // constructor. A name that is not in Guid form throws FormatException, and two rows
            // with the same Guid make Dictionary.Add throw ArgumentException.
            var list = new Dictionary<Guid, int>();

            using (OracleConnection conn = OpenConnection())
            {
                using (var adapter = new OracleDataAdapter("SELECT * FROM Keeper", conn))
                {
                    using (var dataSet = new DataSet())
                    {
                        adapter.Fill(dataSet);
                        for (int i = 0; i < dataSet.Tables[0].Rows.Count; i++)
                        {
                            list.Add(new Guid(dataSet.Tables[0].Rows[i]["KeeperName"].ToString()), Convert.ToInt32(dataSet.Tables[0].Rows[i]["IDKeeper"]));
                        }
                    }
                }
            }

            return list;
        }

        /// <summary>
        /// Iterator method: nothing runs until the first MoveNext, and the connection stays open
        /// until the enumeration finishes or is disposed. All Tag rows of every keeper are loaded
        /// first. Then one Attribute query per tag runs on the same connection, and each attribute
        /// is built with IsSave set to true, IsTrend true only for the text "1", and Type cast from
        /// the stored integer.
        /// </summary>
        public IEnumerable<KeeperTag> GetTagsEnumerator()
        {
            using (OracleConnection conn = OpenConnection())
            {
                using (OracleCommand cmd = new OracleCommand("SELECT * FROM Tag", conn))
                {
                    using (OracleDataAdapter adapter = new OracleDataAdapter(cmd))
                    {
                        using (DataTable tagDataTable = new DataTable())
                        {
                            adapter.Fill(tagDataTable);
                            for (var i = 0; i < tagDataTable.Rows.Count; i++)
                            {
                                var savedTag = new KeeperTag {Code = tagDataTable.Rows[i]["Code"].ToString(),
                                                     Name = tagDataTable.Rows[i]["Name"].ToString(),
                                                     ID = Convert.ToInt32(tagDataTable.Rows[i]["IDtag"])};
                                        
                                using (OracleDataAdapter attributeAdapter = new OracleDataAdapter(string.Format("SELECT * FROM Attribute WHERE IDtag = {0}", savedTag.ID), conn))
                                {
                                    using (var attrDataTable = new DataTable())
                                    {
                                        attributeAdapter.Fill(attrDataTable);
                                        for (var j = 0; j < attrDataTable.Rows.Count; j++)
                                        {
                                            var attribute = new KeeperTagAttribute
                                                                {
                                                                    ID = Convert.ToInt32(attrDataTable.Rows[j]["IDAttribute"]),
                                                                    Name = attrDataTable.Rows[j]["Name"].ToString(),
                                                                    IsTrend = attrDataTable.Rows[j]["Trend"].ToString().Equals("1"),
                                                                    IsSave = true,
                                                                    Type = (KeeperValueType) Convert.ToInt32(attrDataTable.Rows[j]["Type"])
                                                                };

                                            savedTag.AddAttribute(attribute);
                                        }
                                    }
                                }

                                yield return savedTag;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same as the overload above, limited to one keeper. Because this is an iterator, the
        /// keeperID check that rejects zero and negative values runs only when enumeration starts,
        /// not when the method is called.
        /// </summary>
        public IEnumerable<KeeperTag> GetTagsEnumerator(int keeperID)
        {
            if (keeperID <= 0)
                throw new ArgumentOutOfRangeException("keeperID", keeperID, @"Keeper ID can't be small than zero");

            using (OracleConnection conn = OpenConnection())
            {
                using (OracleCommand cmd = new OracleCommand(string.Format("SELECT * FROM Tag WHERE IDKeeper = {0}", keeperID), conn))
                {
                    using (OracleDataAdapter adapter = new OracleDataAdapter(cmd))
                    {
                        using (DataTable tagDataTable = new DataTable())
                        {
                            adapter.Fill(tagDataTable);
                            for (var i = 0; i < tagDataTable.Rows.Count; i++)
                            {
                                var savedTag = new KeeperTag {Code = tagDataTable.Rows[i]["Code"].ToString(),
                                                     Name = tagDataTable.Rows[i]["Name"].ToString(),
                                                     ID = Convert.ToInt32(tagDataTable.Rows[i]["IDtag"])};
                                        
                                using (OracleDataAdapter attributeAdapter = new OracleDataAdapter(string.Format("SELECT * FROM Attribute WHERE IDtag = {0}", savedTag.ID), conn))
                                {
                                    using (var attrDataTable = new DataTable())
                                    {
                                        attributeAdapter.Fill(attrDataTable);
                                        for (var j = 0; j < attrDataTable.Rows.Count; j++)
                                        {
                                            var attribute = new KeeperTagAttribute
                                            {
                                                ID = Convert.ToInt32(attrDataTable.Rows[j]["IDAttribute"]),
                                                Name = attrDataTable.Rows[j]["Name"].ToString(),
                                                IsTrend = attrDataTable.Rows[j]["Trend"].ToString().Equals("1"),
                                                IsSave = true,
                                                Type = (KeeperValueType)Convert.ToInt32(attrDataTable.Rows[j]["Type"])
                                            };

                                            savedTag.AddAttribute(attribute);
                                        }
                                    }
                                }

                                yield return savedTag;
                            }
                        }
                    }
                }
            }
        }

        public List<KeeperTag> GetTagsOnMask(string mask)
        {
            throw new NotImplementedException();
        }

        public KeeperTag GetTagOnId(int id)
        {
            throw new NotImplementedException();
        }

        public List<KeeperTag> GetFixedSizeListTagsFromIndex(int index, int size)
        {
            throw new NotImplementedException();
        }

        public int GetCountTagsInStorage()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Записать данные в хранилище
        /// </summary>
        /// <param name="points">Данные для записи; после вызова содержит данные, которые не удалось записать</param>
        /// <returns>Done - все данные записаны; SQLExecuteError - часть данных не записана из-за ошибки SQL запроса.</returns>
        public WriteResult WritePoint(List<StorageSavedData> points)
        {
            // A null list throws. An empty list returns Done at once without opening a connection.
            Constraints.CheckNotNull(points, "points");

            if (points.Count == 0)
            {
                return WriteResult.Done;
            }

            List<StorageSavedData> returnedData = new List<StorageSavedData>();

            using (OracleConnection conn = OpenConnection())
            {
                // AddRange enumerates the lazy Where at once, so every entry is written here, each
                // in its own transaction on this one connection, and the entries whose write
                // returned false are collected.
                returnedData.AddRange(points.Where(savedData => !WritePoint(string.Empty, conn, savedData)));

                // In two-database mode every entry is written again into the prefixed tables,
                // including entries that failed in the main tables, because the write call comes
                // first in the condition. The Contains check only keeps an entry from being listed
                // twice.
                if (_workMode == KeeperWorkMode.TwoDBMode)
                    returnedData.AddRange(points.Where(savedData => !WritePoint(SQLQueryText.ODBPrefix, conn, savedData) && !returnedData.Contains(savedData)));

                // Old points are pruned after the writes, with the batch size as the row limit
                // (Clear caps it at 100). Example: for 5 entries, at most 5 rows per table are
                // deleted. Prune errors are logged, not thrown, so they do not change the write
                // result.
                if (_canDelete)
                {
                    try
                    {
                        using (OracleCommand cmd = new OracleCommand(string.Empty, conn))
                        {
                            Clear(cmd, points.Count);
                        }
                    }
                    catch (DbException e)
                    {
                        DBEnvironment.Instance.WriteException(e);
                    }
                }
            }



            // The caller's list is changed in place: afterwards it holds only the entries that
            // failed, ready for a retry. An empty list together with Done means every entry was
            // written.
            points.Clear();
            points.AddRange(returnedData);

            return !returnedData.Any() ? WriteResult.Done : WriteResult.SQLExecuteError;
        }

        /// <summary>
        /// For every tag that already has a last point, ensures each non-trend attribute has a
        /// value row at that point. WritePoint updates such rows with UPDATE ... WHERE IDpoint, and
        /// an attribute added after the point was created would otherwise have nothing to update.
        /// All inserts run in one transaction, so any provider error rolls back every seeded row
        /// before it is rethrown.
        /// </summary>
        public void PrepareForWrite(List<TagInfo> tagInfo)
        {
            if (tagInfo == null)
                throw new ArgumentNullException("tagInfo");

            // Запрос создает определенные атрибуты для тэга, если для тега некоторые атрибуты были добавлены,
            // то при записи занчения соотв новому атрибуту не было бы.
            // Потому запрос находит все атрибуты, которые не имеют записанные значения, 
            // записывает начальные значения, как делает КД , и в последующих записях то значение будет уже обновлятся
            // Запрос выполняют один раз в жизни сервера
            using (OracleConnection conn = OpenConnection())
            {
                using (var tran = conn.BeginTransaction())
                {
                    using (OracleCommand cmd = new OracleCommand(string.Empty, conn, tran))
                    {
                        try
                        {
                            for (int i = 0; i < tagInfo.Count; i++)
                            {
                                // A tag with no last point is skipped, because WritePoint inserts
                                // all of its values when it creates the first point.
                                if (tagInfo[i].IDLastPoint == -1)
                                    continue;

                                foreach (KeeperTagAttribute attr in tagInfo[i].KeeperTagInfo.NoTrendAttribute)
                                {
                                    // Existing rows are left untouched, so running this again for
                                    // the same tags inserts nothing more.
                                    cmd.CommandText = string.Format("SELECT COUNT(*) FROM {0} WHERE IDAttribute = {1} AND IDPoint = {2}",
                                        WTStorageTools.GetValueTableName(KeeperVersion, attr.Type), attr.ID, tagInfo[i].IDLastPoint);

                                    if (Convert.ToInt32(cmd.ExecuteScalar()) != 0)
                                        continue;

                                    switch (attr.Type)
                                    {
                                        case KeeperValueType.DateTime:
                                            // Date-time attributes are seeded with the current
                                            // local time to the second, and both millisecond
                                            // columns are set to 0.
                                            string dateTime = DateTime.Now.ToString("dd.MM.yyyy HH:mm:ss");
                                            cmd.CommandText = string.Format(@"INSERT INTO ValueDateTime(IDAttribute, IDpoint, Value, EditedValue , ValueMillisecond,  EditedValueMillisecond) VALUES({0},{1},TO_DATE('{2}','DD.MM.YYYY HH24:MI:SS'),TO_DATE('{3}','DD.MM.YYYY HH24:MI:SS'),0,0)",
                                                attr.ID, tagInfo[i].IDLastPoint, dateTime, dateTime);
                                            break;
                                        // Int and Float share one statement, with the table chosen
                                        // by GetValueTableName, and both Value and EditedValue set
                                        // to 0. String attributes get empty text.
                                        case KeeperValueType.Int:
                                        case KeeperValueType.Float:
                                            cmd.CommandText = string.Format(@"INSERT INTO {0}(IDAttribute, IDpoint, Value, EditedValue) VALUES({1},{2},0,0)",
                                                WTStorageTools.GetValueTableName(KeeperVersion, attr.Type), attr.ID, tagInfo[i].IDLastPoint);
                                            break;
                                        case KeeperValueType.String:
                                            cmd.CommandText = string.Format(@"INSERT INTO ValueString(IDAttribute, IDpoint, Value, EditedValue) VALUES({0},{1},'','')",
                                                attr.ID, tagInfo[i].IDLastPoint);
                                            break;
                                    }

                                    cmd.ExecuteNonQuery();
                                }

                                // The ODB pass runs only in two-database mode and only when the
                                // tag already has an ODB last point, for the same reason as the -1
                                // check above.
                                if (_workMode != KeeperWorkMode.TwoDBMode || tagInfo[i].IDLastPointODB == -1)
                                    continue;

                                foreach (KeeperTagAttribute attr in tagInfo[i].KeeperTagInfo.NoTrendAttribute)
                                {
                                    // Same seeding against the ODB-prefixed value tables at the
                                    // tag's ODB last point.
                                    cmd.CommandText = string.Format("SELECT COUNT(*) FROM ODB{0} WHERE IDAttribute = {1} AND IDPoint = {2}",
                                        WTStorageTools.GetValueTableName(KeeperVersion, attr.Type), attr.ID, tagInfo[i].IDLastPointODB);

                                    if (Convert.ToInt32(cmd.ExecuteScalar()) != 0)
                                        continue;

                                    switch (attr.Type)
                                    {
                                        case KeeperValueType.DateTime:
                                            string dateTime = DateTime.Now.ToString("dd.MM.yyyy HH:mm:ss");
                                            cmd.CommandText = string.Format(@"INSERT INTO ODBValueDateTime(IDAttribute, IDpoint, Value, EditedValue , ValueMillisecond,  EditedValueMillisecond) VALUES({0},{1},TO_DATE('{2}','DD.MM.YYYY HH24:MI:SS'),TO_DATE('{3}','DD.MM.YYYY HH24:MI:SS'),0,0)",
                                                attr.ID ,tagInfo[i].IDLastPointODB, dateTime ,dateTime);
                                            break;
                                        case KeeperValueType.Int:
                                        case KeeperValueType.Float:
                                            cmd.CommandText = string.Format(@"INSERT INTO ODB{0}(IDAttribute, IDpoint, Value, EditedValue) VALUES({1},{2},0,0)",
                                                WTStorageTools.GetValueTableName(KeeperVersion, attr.Type), attr.ID, tagInfo[i].IDLastPointODB);
                                            break;
                                        case KeeperValueType.String:
                                            cmd.CommandText = string.Format(@"INSERT INTO ODBValueString(IDAttribute, IDpoint, Value, EditedValue) VALUES({0},{1},'','')",
                                                attr.ID, tagInfo[i].IDLastPointODB);
                                            break;
                                    }

                                    cmd.ExecuteNonQuery();
                                }
                            }

                            // The commit comes after both passes for every tag, so the seeding is
                            // all-or-nothing across the whole list.
                            tran.Commit();
                        }
                        catch (DbException ex)
                        {
                            tran.Rollback();
                            throw new DBQueryException(string.Format("{0} CommandText:{1}", ex.Message, cmd.CommandText), ex);
                        }
                    }            
                }
            }
        }


        /// <summary>
        /// The begin bound is inclusive to the millisecond: a point matches if its whole-second
        /// timestamp is later, or if it is equal and its millisecond column is at least the begin
        /// millisecond. Example: for 10:00:05.250, the points 10:00:06.000 and 10:00:05.300 match
        /// and 10:00:05.100 does not.
        /// </summary>
        public IEnumerable<StorageSavedPoint> ReadPoints(int tagID, DateTime beginTime)
        {
            return ReadPoints(string.Format(
                @"SELECT IDpoint FROM Point WHERE IDTag = {0} AND (PointTimestamp > TO_DATE('{1}','DD.MM.YYYY HH24:MI:SS') OR (PointTimestamp = TO_DATE('{1}' , 'DD.MM.YYYY HH24:MI:SS') AND PointTimestampMillisecond >= {2}))",
                tagID , beginTime.ToString("dd.MM.yyyy HH:mm:ss") , beginTime.Millisecond));
        }

        /// <summary>
        /// Both bounds are inclusive, each compared as whole seconds first and then by the
        /// millisecond column, as in the begin-only overload.
        /// </summary>
        public IEnumerable<StorageSavedPoint> ReadPoints(int tagID, DateTime beginTime, DateTime endTime)
        {
            return ReadPoints(string.Format(
                @"SELECT IDpoint FROM Point WHERE IDTag = {0} AND ((PointTimestamp > TO_DATE('{1}','DD.MM.YYYY HH24:MI:SS') OR (PointTimestamp = TO_DATE('{1}' , 'DD.MM.YYYY HH24:MI:SS') AND PointTimestampMillisecond >= {2})) AND (PointTimestamp < TO_DATE('{3}','DD.MM.YYYY HH24:MI:SS') OR (PointTimestamp = TO_DATE('{3}' , 'DD.MM.YYYY HH24:MI:SS') AND PointTimestampMillisecond <= {4})))",
                tagID, beginTime.ToString("dd.MM.yyyy HH:mm:ss"), beginTime.Millisecond, endTime.ToString("dd.MM.yyyy HH:mm:ss"), endTime.Millisecond));
        }

        /// <summary>
        /// ROWNUM limits the result to at most count rows. The query has no ORDER BY, so which
        /// matching points are returned is left to Oracle.
        /// </summary>
        public IEnumerable<StorageSavedPoint> ReadPoints(int tagID, DateTime beginTime, int count)
        {
            return ReadPoints(string.Format(
                @"SELECT IDpoint FROM Point WHERE IDTag = {0} AND ROWNUM <= {1} AND (PointTimestamp > TO_DATE('{2}','DD.MM.YYYY HH24:MI:SS') OR (PointTimestamp = TO_DATE('{2}' , 'DD.MM.YYYY HH24:MI:SS') AND PointTimestampMillisecond >= {3}))",
                tagID, count , beginTime.ToString("dd.MM.yyyy HH:mm:ss"), beginTime.Millisecond));
        }

        public IEnumerable<StorageSavedPoint> ReadPoints(int tagID, DateTime beginTime, DateTime endTime, int count)
        {
            return ReadPoints(string.Format(
                @"SELECT IDpoint FROM Point WHERE IDTag = {0} AND ROWNUM <= {1} AND ((PointTimestamp > TO_DATE('{2}','DD.MM.YYYY HH24:MI:SS') OR (PointTimestamp = TO_DATE('{2}' , 'DD.MM.YYYY HH24:MI:SS') AND PointTimestampMillisecond >= {3})) AND (PointTimestamp < TO_DATE('{4}','DD.MM.YYYY HH24:MI:SS') OR (PointTimestamp = TO_DATE('{4}' , 'DD.MM.YYYY HH24:MI:SS') AND PointTimestampMillisecond <= {5})))",
                tagID, count, beginTime.ToString("dd.MM.yyyy HH:mm:ss") , beginTime.Millisecond, endTime.ToString("dd.MM.yyyy HH:mm:ss") , endTime.Millisecond));
        }

        /// <summary>
        /// Range query with a row limit. Ascending and Descending add an ORDER BY on IDPoint; any
        /// other SortOrder adds no ordering clause.
        /// </summary>
        public IEnumerable<StorageSavedPoint> ReadPoints(int tagID, DateTime beginTime, DateTime endTime, int count, SortOrder order)
        {
            StringBuilder queryBuilder = new StringBuilder(
                string.Format(
                    @"SELECT IDpoint FROM Point WHERE IDTag = {0} AND ROWNUM <= {1} AND ((PointTimestamp > TO_DATE('{2}','DD.MM.YYYY HH24:MI:SS') OR (PointTimestamp = TO_DATE('{2}' , 'DD.MM.YYYY HH24:MI:SS') AND PointTimestampMillisecond >= {3})) AND (PointTimestamp < TO_DATE('{4}','DD.MM.YYYY HH24:MI:SS') OR (PointTimestamp = TO_DATE('{4}' , 'DD.MM.YYYY HH24:MI:SS') AND PointTimestampMillisecond <= {5})))",
                    tagID, count, beginTime.ToString("dd.MM.yyyy HH:mm:ss"), beginTime.Millisecond, endTime.ToString("dd.MM.yyyy HH:mm:ss"), endTime.Millisecond));
            switch (order)
            {
                case SortOrder.Ascending:
                    queryBuilder.Append("ORDER BY IDPoint ASC");
                    break;
                case SortOrder.Descending:
                    queryBuilder.Append("ORDER BY IDPoint DESC");
                    break;
            }

            return ReadPoints(queryBuilder.ToString());
        }

        /// <summary>
        /// With captureBorder, the method also yields the nearest point just before the range and
        /// the nearest point just after it, around the range's own points. It is an iterator, so
        /// its queries run lazily on one connection that stays open until the enumeration ends.
        /// </summary>
        public IEnumerable<StorageSavedPoint> ReadPoints(int tagID, DateTime beginTime, DateTime endTime, int count, SortOrder order, bool captureBorder)
        {
            StringBuilder queryBuilder = new StringBuilder(
                string.Format(
                    @"SELECT IDpoint FROM Point WHERE IDTag = {0} AND ROWNUM <= {1} AND ((PointTimestamp > TO_DATE('{2}','DD.MM.YYYY HH24:MI:SS') OR (PointTimestamp = TO_DATE('{2}' , 'DD.MM.YYYY HH24:MI:SS') AND PointTimestampMillisecond >= {3})) AND (PointTimestamp < TO_DATE('{4}','DD.MM.YYYY HH24:MI:SS') OR (PointTimestamp = TO_DATE('{4}' , 'DD.MM.YYYY HH24:MI:SS') AND PointTimestampMillisecond <= {5})))",
                    tagID, count, beginTime.ToString("dd.MM.yyyy HH:mm:ss"), beginTime.Millisecond, endTime.ToString("dd.MM.yyyy HH:mm:ss"), endTime.Millisecond));
            switch (order)
            {
                case SortOrder.Ascending:
                    queryBuilder.Append("ORDER BY IDPoint ASC");
                    break;
                case SortOrder.Descending:
                    queryBuilder.Append("ORDER BY IDPoint DESC");
                    break;
            }

            // minTime and maxTime feed only the border queries, so those work even when beginTime
            // is later than endTime. The main query uses beginTime and endTime as given.
            DateTime minTime = beginTime > endTime ? endTime : beginTime;
            DateTime maxTime = beginTime > endTime ? beginTime : endTime;

            long lastPointID = -1;

            using (OracleConnection oracleConnection = OpenConnection())
            {
                using (OracleCommand cmd = new OracleCommand(
                       string.Format(@"SELECT MAX(IDPoint) FROM Point WHERE IDTag = {0} AND (PointTimestamp < TO_DATE('{1}','DD.MM.YYYY HH24:MI:SS') OR (PointTimestamp = TO_DATE('{1}' , 'DD.MM.YYYY HH24:MI:SS') AND PointTimestampMillisecond < {2}))",
                       tagID , minTime.ToString("dd.MM.yyyy HH:mm:ss") , minTime.Millisecond) , oracleConnection))
                {
                    // The previous border is the highest IDPoint of this tag whose time is
                    // strictly before minTime at millisecond precision. It is yielded before any
                    // point of the range.
                    if (captureBorder)
                    {
                        Object idPoint = cmd.ExecuteScalar();
                        if (idPoint != null && !idPoint.Equals(DBNull.Value))
                        {
                            yield return ReadPoint(Convert.ToInt64(idPoint), oracleConnection);
                        }
                    }

                    // The same command object is reused, with its text swapped for the range
                    // query.
                    cmd.CommandText = queryBuilder.ToString();
                    using (OracleDataAdapter dataAdapter = new OracleDataAdapter(cmd))
                    {
                        DataTable idTable = new DataTable();
                        dataAdapter.Fill(idTable);

                        for (int i = 0; i < idTable.Rows.Count; i++)
                        {
                            yield return ReadPoint(Convert.ToInt64(idTable.Rows[i]["IDpoint"]), oracleConnection);
                        }

                        // The id of the last returned row is kept so that the following border can
                        // be searched after it.
                        if (idTable.Rows.Count > 0)
                            lastPointID = Convert.ToInt64(idTable.Rows[idTable.Rows.Count - 1]["IDpoint"]);
                    }

                    if (captureBorder)
                    {
                        long idPoint = -1;
                        
                        // With no rows in the range, the following border is the lowest IDPoint
                        // whose whole-second timestamp is after maxTime. Only the second is
                        // compared, so a point in the same second as maxTime is not taken.
                        if (lastPointID == -1)
                        {
                            cmd.CommandText =
                                    string.Format(@"SELECT MIN(IDPoint) FROM Point WHERE IDTag = {0} AND PointTimestamp > TO_DATE('{1}','DD.MM.YYYY HH24:MI:SS')",
                                            tagID, maxTime.ToString("dd.MM.yyyy HH:mm:ss"));
                            
                            object idPointO = cmd.ExecuteScalar();
                            if (idPointO != null && !idPointO.Equals(DBNull.Value))
                            {
                                idPoint = Convert.ToInt64(idPointO);
                            }
                        }
                        else
                        {
                            // Otherwise the following border is the next higher IDPoint of the tag
                            // after the last returned row, chosen by id order rather than by time.
                            cmd.CommandText = 
                                string.Format(@"SELECT MIN(IDPoint) FROM Point WHERE IDTag = {0} AND IDPoint > {1}",
                                    tagID , lastPointID);
                            
                            object idPointO = cmd.ExecuteScalar();
                            if (idPointO != null && !idPointO.Equals(DBNull.Value))
                            {
                                idPoint = Convert.ToInt64(idPointO);
                            }
                        }

                        if (idPoint != -1)
                        {
                            yield return ReadPoint(idPoint , oracleConnection);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns null when the tag has no row or its IDlastpoint is NULL.
        /// </summary>
        public StorageSavedPoint ReadLastPoint(int tagID)
        {
            using (OracleConnection conn = OpenConnection())
            {
                return ReadLastPoint(tagID, new OracleCommand(string.Empty, conn));
            }
        }

        /// <summary>
        /// One connection and one command serve every id in turn. A tag without a last point yields
        /// null in its place, so the results stay aligned with the input order.
        /// </summary>
        public IEnumerable<StorageSavedPoint> ReadLastPoint(ICollection<int> tagID)
        {
            using (OracleConnection conn = OpenConnection())
            {
                using (OracleCommand cmd = new OracleCommand(string.Empty, conn))
                {
                    using (IEnumerator<int> enumerator = tagID.GetEnumerator())
                        while (enumerator.MoveNext())
                        {
                            StorageSavedPoint point = ReadLastPoint(enumerator.Current, cmd);
                            yield return point;
                        }
                }
            }
        }

        /// <summary>
        /// Редактирует точку хранилища.
        /// </summary>
        /// <param name="point">Отредактированная точка хранилища, в которой IDPoint задает редактируемую точку</param>
        /// <returns>True - в случае успешного выполнения, false - в случае провала</returns>
        public bool ModifyPoint(StorageSavedPoint point)
        {
            // Same as ModifyPoints with a one-element array.
            return ModifyPoints(new[] { point });
        }

        /// <summary>
        /// Редактирует точки хранилища
        /// </summary>
        /// <param name="points">Точки для редактирования</param>
        public bool ModifyPoints(ICollection<StorageSavedPoint> points)
        {
            // Результат
            bool retValue = true;

            // Every point is updated in one Serializable transaction, so the batch is
            // all-or-nothing. A provider error rolls back and returns false. Exceptions of other
            // types are not caught and propagate. Only the main tables are edited, never the
            // ODB-prefixed ones.
            using (OracleConnection conn = OpenConnection())
            {
                using (OracleTransaction tran = conn.BeginTransaction(IsolationLevel.Serializable))
                {
                    using (OracleCommand cmd = new OracleCommand(string.Empty, conn, tran))
                    {
                        try
                        {
                            foreach (StorageSavedPoint point in points)
                            {
                                UpdatePoint(point , string.Empty ,  cmd);
                            }

                            tran.Commit();
                        }
                        catch (DbException)
                        {
                            if (tran != null)
                                tran.Rollback();

                            retValue = false;
                        }
                    }
                }

            }

            return retValue;
        }

        /// <summary>
        /// Deletes at most min(_deletePointNumber, 100) expired rows per table in one call. It does
        /// nothing when both keeping depths are zero or less, and errors are wrapped with the
        /// failing statement.
        /// </summary>
        public void CleanDB()
        {
            if (!_canDelete)
                return;

            using (OracleConnection conn = OpenConnection())
            {
                using (OracleCommand cmd = new OracleCommand(string.Empty, conn))
                {
                    try
                    {
                        Clear(cmd, _deletePointNumber);
                    }
                    catch (DbException ex)
                    {
                        throw new DBQueryException(string.Format("{0} CommandText:{1}", ex.Message, cmd.CommandText), ex);
                    }
                }
            }
        }

        /// <summary>
        /// Upserts each option for the registered keeper: a COUNT decides between UPDATE and
        /// INSERT. Names and values have their quotes doubled. Each option is a separate statement
        /// without a transaction, so options written before an error remain.
        /// </summary>
        public void WriteKeeperProperties(IDictionary<string, string> options)
        {
            if (_keeperID == -1)
                throw new ApplicationException("Keeper not registered");

            using (OracleConnection conn = OpenConnection())
            {
                using (OracleCommand cmd = new OracleCommand(string.Empty, conn))
                {
                    try
                    {
                        foreach (string option in options.Keys)
                        {
                            cmd.CommandText = string.Format(@"SELECT COUNT(*) FROM KeepersProperties WHERE IDKeeper = {0} AND PropertieName = '{1}'", _keeperID, EscapeSqlString(option));
                            if (Convert.ToInt32(cmd.ExecuteScalar()) > 0)
                            {
                                cmd.CommandText = string.Format(@"UPDATE KeepersProperties SET PropertieValue = '{0}' WHERE IDKeeper = {1} AND PropertieName = '{2}'", EscapeSqlString(options[option]), _keeperID, EscapeSqlString(option));
                                cmd.ExecuteNonQuery();
                            }
                            else
                            {
                                cmd.CommandText =
                                    string.Format(@"INSERT INTO KeepersProperties (IDKeeper , PropertieName , PropertieValue) VALUES({0},'{1}','{2}')", _keeperID, EscapeSqlString(option), EscapeSqlString(options[option]));
                                cmd.ExecuteNonQuery();
                            }
                        }
                    }
                    catch (DbException ex)
                    {
                        throw new DBQueryException(string.Format(@"{0}; CommandText: {1} ", ex.Message, cmd.CommandText), ex);
                    }
                }
            }
        }

        /// <summary>
        /// Interface version bound to the keeper registered on this instance. It rejects use before
        /// registration.
        /// </summary>
        IDictionary<string, string> IWTStorage.ReadKeeperProperties(ICollection<string> propertiesName)
        {
            if (_keeperID == -1)
                throw new ApplicationException("Keeper not registered");

            return ReadKeeperProperties(_keeperID , propertiesName);
        }

        /// <summary>
        /// Loads every property row of the keeper and keeps only the requested names, comparing
        /// them case-sensitively. A name found once is removed from searchProps, so a second row
        /// with the same name is skipped. Any requested name left over raises NotFoundException
        /// naming the first one. An empty request returns an empty dictionary.
        /// </summary>
        public IDictionary<string, string> ReadKeeperProperties(int keeperId, ICollection<string> propertiesName)
        {
            if (keeperId <= 0)
                throw new ArgumentOutOfRangeException("keeperId", keeperId, @"Keeper ID can't be small than zero");

            Constraints.CheckNotNull(propertiesName, "propertiesName");

            List<string> searchProps = new List<string>();
            searchProps.AddRange(propertiesName);
            Dictionary<string, string> props = new Dictionary<string, string>();

            using (OracleConnection conn = OpenConnection())
            {
                using (var adapter = new OracleDataAdapter(@"SELECT * FROM KeepersProperties WHERE IDKeeper = :IDKeeper", conn))
                {
                    using (var dataSet = new DataSet())
                    {
                        adapter.SelectCommand.Parameters.Add(new OracleParameter("IDKeeper", keeperId));
                        adapter.Fill(dataSet);
                        for (int i = 0; i < dataSet.Tables[0].Rows.Count; i++)
                        {
                            string name = dataSet.Tables[0].Rows[i]["PropertieName"].ToString();
                            if (!searchProps.Contains(name))
                                continue;

                            props.Add(name, dataSet.Tables[0].Rows[i]["PropertieValue"].ToString());
                            searchProps.Remove(name);
                        }
                        if (searchProps.Count > 0)
                            throw new NotFoundException(string.Format("Parameter {0} not found", searchProps[0]));
                    }
                }
            }

            return props;
        }

        public System.DateTime GetDateTimeNextStartCleanDb()
        {
            throw new NotImplementedException(string.Format(Strings.NotImplementedMethod, "GetDateTimeNextStartCleanDb", KeeperVersion));
        }

        #endregion

        #region IWTStorageVersion Members

        /// <summary>
        /// Both version properties return KeeperVersion, the same id that LoadSettings accepts.
        /// </summary>
        public string ReadonlyKeeperVersion
        {
            get { return KeeperVersion; }
        }

        #endregion

        #region IWTStorage Members

        public string StorageNumber
        {
            get { return KeeperVersion; }
        }

        public string StorageVersionName
        {
            get
            {
                return Strings.StorageVersion11;
            }
        }

        /// <summary>
        /// False here; GetWTStorageEditor below throws NotImplementedException.
        /// </summary>
        public bool SupportStorageEditor
        {
            get
            {
                return false;
            }
        }

        public bool SupportSqlConnector
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Replaces the instance's connection string before checking. The checks include the ODB
        /// tables only if _workMode is already set to two-database mode.
        /// </summary>
        public bool CheckStructure(string connectionString)
        {
            Constraints.CheckNotNullOrEmpty(connectionString, "connectionString");
            ConnectionString = connectionString;

            bool canCreate;
            return CheckDB(out canCreate);
        }

        /// <summary>
        /// Turns a failed CheckDB into an ApplicationException and ignores whether creation would
        /// be possible.
        /// </summary>
        public void CheckSimpleStructure(string connectionString)
        {
            Constraints.CheckNotNullOrEmpty(connectionString, "connectionString");
            ConnectionString = connectionString;

            bool canCreate;
            bool result = CheckDB(out canCreate);

            if (!result)
                throw new ApplicationException("БД не соответствует схеме Oracle WT 1.1");
        }

        /// <summary>
        /// Returns a new, uninitialized instance rather than this one, so the caller must
        /// Initialize and register it separately.
        /// </summary>
        public IWTStorage GetStorage()
        {
            return new OracleWTStorage11();
        }

        public IWTStorageEditor GetWTStorageEditor()
        {
            throw new NotImplementedException();
        }

        public System.Windows.Forms.Control GetSettingsControl()
        {
            return new WTStorage11SettingsControl();
        }

        #endregion


        #endregion

        #region Private IDataKeeper

        /// <summary>
        /// Makes a value fit between single quotes: null becomes empty text, and each ' is doubled,
        /// so it's becomes it''s.
        /// </summary>
        private static string EscapeSqlString(object value)
        {
            return value == null ? string.Empty : value.ToString().Replace("'", "''");
        }

        /// <summary>
        /// Produces SQL text for a numeric slot. The value is formatted with the culture-fixed
        /// format, and if that text parses as a double it is emitted bare (3.5 stays 3.5, 250 stays
        /// 250). Otherwise it is emitted as a quoted, escaped literal. Example: null formats as
        /// empty text, which fails to parse and so becomes ''.
        /// </summary>
        private string FormatSqlNumber(object value)
        {
            string text = Convert.ToString(value, _numberInfo);
            double number;
            return double.TryParse(text, System.Globalization.NumberStyles.Float, _numberInfo, out number)
                ? text
                : "'" + EscapeSqlString(text) + "'";
        }

        /// <summary>
        /// Iterator shared by the public ReadPoints overloads. All matching ids are loaded into a
        /// DataTable first, and then each point is read with ReadPoint on the same connection while
        /// enumeration continues.
        /// </summary>
        private IEnumerable<StorageSavedPoint> ReadPoints(string sqlQuery)
        {
            using (OracleConnection conn = OpenConnection())
            {
                using (OracleCommand cmd = new OracleCommand(sqlQuery, conn))
                {
                    using (OracleDataAdapter dataAdapter = new OracleDataAdapter(cmd))
                    {
                        DataTable idTable = new DataTable();
                        dataAdapter.Fill(idTable);

                        for (int i = 0; i < idTable.Rows.Count; i++)
                        {
                            yield return ReadPoint(Convert.ToInt64(idTable.Rows[i]["IDpoint"]) , conn);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds one point from its Point row and all of its value rows.
        /// </summary>
        private StorageSavedPoint ReadPoint(long pointID , OracleConnection oracleConnection)
        {
            StorageSavedPoint point = new StorageSavedPoint(pointID);
            using (OracleDataAdapter pointAdapter = new OracleDataAdapter(string.Format("SELECT * FROM Point WHERE IDpoint = {0}", point.ID), oracleConnection))
            {
                using (DataTable pointData = new DataTable())
                {
                    pointAdapter.Fill(pointData);
                    // Rows[0] assumes the point exists. An unknown id leaves the table empty, and
                    // this index then throws instead of returning null.
                    point.TagID = Convert.ToInt32(pointData.Rows[0]["IDtag"]);
                    point.Quality = Convert.ToDouble(pointData.Rows[0]["Quality"]);
                    // The DATE columns hold whole seconds, and the milliseconds live in separate
                    // columns. Example: 10:00:05 with 250 becomes 10:00:05.250. TimeStampWT is
                    // rebuilt the same way from the STD columns.
                    DateTime time = (DateTime)pointData.Rows[0]["PointTimestamp"];
                    point.TimeStamp = time.AddMilliseconds(Convert.ToInt32(pointData.Rows[0]["PointTimestampMillisecond"]));
                    time = (DateTime)pointData.Rows[0]["PointTimestampSTD"];
                    point.TimeStampWT = time.AddMilliseconds(Convert.ToInt32(pointData.Rows[0]["PointTimestampSTDMillisecond"]));


                    // Queries the value tables for the KeeperValueType values 0 through 3, each
                    // mapped to its table by GetValueTableName, and tags every attribute with the
                    // type of the table it came from.
                    for (int i = 0; i < 4; i++)
                    {
                        using (OracleDataAdapter attributAdapter = new OracleDataAdapter(string.Format("SELECT * FROM {0} WHERE IDpoint = {1}", WTStorageTools.GetValueTableName(KeeperVersion, (KeeperValueType)i), point.ID), oracleConnection))
                        {
                            using (DataTable attributeData = new DataTable())
                            {
                                attributAdapter.Fill(attributeData);
                                for (int j = 0; j < attributeData.Rows.Count; j++)
                                {
                                    DataRow row = attributeData.Rows[j];
                                    StorageSavedAttribute attribut;
                                    // Date-time values are rebuilt from their DATE and millisecond
                                    // columns. Other types keep the provider's raw objects for
                                    // Value and EditedValue.
                                    if (i == (int)KeeperValueType.DateTime)
                                    {
                                        attribut = new StorageSavedAttribute(Convert.ToInt32(row["IDAttribute"]), ((DateTime)row["Value"]).AddMilliseconds(Convert.ToInt32(row["ValueMillisecond"])), ((DateTime)row["EditedValue"]).AddMilliseconds(Convert.ToInt32(row["EditedValueMillisecond"])));
                                    }
                                    else
                                    {
                                        attribut = new StorageSavedAttribute(Convert.ToInt32(row["IDAttribute"]), row["Value"], row["EditedValue"]);
                                    }
                                    attribut.Type = (KeeperValueType)i;
                                    point.Attributes.Add(attribut);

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
            // Looks up the last point by tag id alone, without a keeper filter.
            oracleCommand.CommandText = string.Format("SELECT IDlastpoint FROM Tag WHERE IDTag = {0}", tagID);

            Object pointIDO = oracleCommand.ExecuteScalar();
            if (pointIDO != null && !DBNull.Value.Equals(pointIDO))
            {
                return ReadPoint(Convert.ToInt64(pointIDO) , oracleCommand.Connection);
            }

            return null;
        }

        /// <summary>
        /// Rewrites a point's times and quality, then only the EditedValue of each attribute, so
        /// the originally recorded Value is preserved next to the edit. tablePrefix selects the
        /// main or the prefixed tables, and the caller's command supplies the connection and the
        /// transaction.
        /// </summary>
        private void UpdatePoint(StorageSavedPoint savedPoint, string tablePrefix, OracleCommand oracleCommand)
        {
            oracleCommand.CommandText = string.Format(
                @"UPDATE {0}Point SET PointTimestamp = TO_DATE('{1}','DD.MM.YYYY HH24:MI:SS') , PointTimestampMillisecond = {2} , PointTimestampSTD = TO_Date('{3}','DD.MM.YYYY HH24:MI:SS') , PointTimestampSTDMillisecond = {4} , Quality = {5} WHERE IDpoint = {6}",
                tablePrefix, savedPoint.TimeStamp.ToString("dd.MM.yyyy HH:mm:ss"), savedPoint.TimeStamp.Millisecond,
                savedPoint.TimeStampWT.ToString("dd.MM.yyyy HH:mm:ss"), savedPoint.TimeStampWT.Millisecond, savedPoint.Quality.ToString(_numberInfo), savedPoint.ID);
            
            oracleCommand.ExecuteNonQuery();

            for (int i = 0; i < savedPoint.Attributes.Count; i++)
            {
                switch (savedPoint.Attributes[i].Type)
                {
                    // The whole-second part comes from the value's string form, which must match
                    // the DD.MM.YYYY HH24:MI:SS mask. The milliseconds are taken separately
                    // through Convert.ToDateTime.
                    case  KeeperValueType.DateTime:
                        oracleCommand.CommandText = string.Format(
                            @"UPDATE {0}{1} SET EditedValue = TO_DATE('{2}','DD.MM.YYYY HH24:MI:SS') , EditedValueMillisecond = {3} WHERE IDpoint = {4} AND IDAttribute = {5}",
                            tablePrefix, WTStorageTools.GetValueTableName(KeeperVersion, savedPoint.Attributes[i].Type), EscapeSqlString(savedPoint.Attributes[i].Value),
                            Convert.ToDateTime(savedPoint.Attributes[i].Value).Millisecond, savedPoint.ID, savedPoint.Attributes[i].ID);
                        break;
                    case KeeperValueType.Int:
                    case KeeperValueType.Float:
                        oracleCommand.CommandText = string.Format(
                            @"UPDATE {0}{1} SET EditedValue = {2} WHERE IDpoint = {3} AND IDAttribute = {4}", tablePrefix,
                            WTStorageTools.GetValueTableName(KeeperVersion, savedPoint.Attributes[i].Type), FormatSqlNumber(savedPoint.Attributes[i].Value), savedPoint.ID, savedPoint.Attributes[i].ID);
                        break;
                    case KeeperValueType.String:
                        oracleCommand.CommandText = string.Format(
                            @"UPDATE {0}{1} SET EditedValue = '{2}' WHERE IDpoint = {3} AND IDAttribute = {4}", tablePrefix,
                            WTStorageTools.GetValueTableName(KeeperVersion, savedPoint.Attributes[i].Type), EscapeSqlString(savedPoint.Attributes[i].Value), savedPoint.ID, savedPoint.Attributes[i].ID);
                        break;
                }

                oracleCommand.ExecuteNonQuery();
            }
        }

        private void Clear(OracleCommand oracleCommand, int deleteNumber)
        {
            if (_keeperID == -1)
                return;

            // максимальное число удаляемых строк за один раз
            int maxDeleteRows = deleteNumber > 100 ? 100 : deleteNumber;

            // Deletes expired main points of this keeper's tags only, at most maxDeleteRows per
            // call. Example: a deleteNumber of 1000 gives 100, and 5 gives 5. The constraints from
            // CreateDataTables cascade the delete to the value rows and set the tag's IDlastpoint
            // to NULL when its last point goes.
            if (_keepingDepth > 0)
            {
                DateTime dateToDelete = DateTime.UtcNow.AddDays(-1 * _keepingDepth);

                oracleCommand.CommandText = string.Format(
                    @"DELETE FROM Point WHERE PointTimestampSTD <= TO_DATE('{0}','DD.MM.YYYY HH24:MI:SS') AND IDtag IN (SELECT IDTag FROM Tag WHERE IDKeeper = {1}) AND ROWNUM <= {2}",
                    dateToDelete.ToString("dd.MM.yyyy HH:mm:ss"), _keeperID , maxDeleteRows);

                oracleCommand.ExecuteNonQuery();
            }

            // The ODB prune needs both two-database mode and a positive ODB depth. In one-database
            // mode _keepingDepthODB may still be 30, which keeps _canDelete true, yet nothing is
            // deleted here.
            if (_workMode == KeeperWorkMode.TwoDBMode && _keepingDepthODB > 0)
            {
                var delPointDateOdb = DateTime.UtcNow.AddDays(-1 * _keepingDepthODB);

                oracleCommand.CommandText = string.Format(
                    @"DELETE FROM ODBPoint WHERE PointTimestampSTD <= TO_DATE('{0}','DD.MM.YYYY HH24:MI:SS') AND IDtag IN (SELECT IDTag FROM ODBTag WHERE IDKeeper = {1}) AND ROWNUM <= {2}",
                    delPointDateOdb.ToString("dd.MM.yyyy HH:mm:ss"), _keeperID, maxDeleteRows);

                oracleCommand.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Writes one tag's batch into the main tables (empty prefix) or the prefixed tables in its
        /// own transaction. It returns false after a provider error, with the rows rolled back and
        /// the in-memory last-point ids restored.
        /// </summary>
        private bool WritePoint(string tablePrefix, OracleConnection oracleConnection, StorageSavedData savedData)
        {
            // An entry with no points counts as written, and no transaction is opened.
            if (savedData.Points.Count == 0)
                return true;

            using (OracleTransaction transaction = oracleConnection.BeginTransaction())
            {
                using (OracleCommand cmd = new OracleCommand(string.Empty, oracleConnection, transaction))
                {
                    // Snapshot of both last-point ids. The branches below change them in memory
                    // before the commit, and the catch restores them.
                    long lastPointBefore = savedData.Tag.IDLastPoint;
                    long lastPointOdbBefore = savedData.Tag.IDLastPointODB;
                    try
                    {
                        // Если в записях есть тренды то просто вставляем в БД записи, т.к. тренды могут быть часты по времени
                        if (savedData.Tag.KeeperTagInfo.IsHaveTrendAttribute)
                        {
                            // Trend branch: every point gets a new id from the prefixed point
                            // sequence and its own trend values. Non-trend values are then
                            // attached to the newest id: inserted if the tag had no point,
                            // otherwise moved off the old last point by rewriting their IDpoint.
                            // Example: last point 40 and three points become 41, 42 and 43; the
                            // non-trend rows move from 40 to 43, and the tag then points to 43.
                            long pointID = 0;

                            // Определяем на какой IDPoint последней точки ссылается тэг
                            long lastPointID = string.IsNullOrEmpty(tablePrefix) ? savedData.Tag.IDLastPoint : savedData.Tag.IDLastPointODB;

                            // Вставляем все новые точки в БД со всеми атрибутами
                            for (int i = 0; i < savedData.Points.Count; i++)
                            {
                                // Sequence name and table name both take the prefix, so each table
                                // set draws point ids from its own sequence.
                                cmd.CommandText = string.Format(@"SELECT {0}IDPOINTSEQUENCE.NEXTVAL FROM Dual", tablePrefix);
                                pointID = Convert.ToInt64(cmd.ExecuteScalar());

                                cmd.CommandText = string.Format(@"INSERT INTO {0}Point(IDPoint , IDtag , PointTimestamp , PointTimestampMillisecond , PointTimestampSTD , PointTimestampSTDMillisecond , Quality) VALUES ({1},{2},TO_DATE('{3}','DD.MM.YYYY HH24:MI:SS'),{4},TO_DATE('{5}','DD.MM.YYYY HH24:MI:SS'),{6},{7})",
                                    tablePrefix, pointID, savedData.Tag.ID, savedData.Points[i].TimeStamp.ToString("dd.MM.yyyy HH:mm:ss"), savedData.Points[i].TimeStamp.Millisecond,
                                    savedData.Points[i].TimeStampWT.ToString("dd.MM.yyyy HH:mm:ss"), savedData.Points[i].TimeStampWT.Millisecond, savedData.Points[i].Quality.ToString(_numberInfo));
                                cmd.ExecuteNonQuery();

                                for (int j = 0; j < savedData.Points[i].TrendAttribute.Count; j++)
                                {
                                    switch (savedData.Points[i].TrendAttribute[j].Type)
                                    {
                                        case KeeperValueType.Int:
                                        case KeeperValueType.Float:
                                            cmd.CommandText = string.Format(
                                                @"INSERT INTO {0}{1}(IDAttribute, IDpoint, Value, EditedValue) VALUES ({2},{3},{4},{4})",
                                                tablePrefix, WTStorageTools.GetValueTableName(KeeperVersion, savedData.Points[i].TrendAttribute[j].Type), savedData.Points[i].TrendAttribute[j].ID, pointID, FormatSqlNumber(savedData.Points[i].TrendAttribute[j].Value));
                                            break;
                                        case KeeperValueType.DateTime:
                                            cmd.CommandText = string.Format(
                                                @"INSERT INTO {0}{1}(IDAttribute, IDpoint, Value , ValueMillisecond , EditedValue , EditedValueMillisecond) VALUES ({2},{3},TO_DATE('{4}','DD.MM.YYYY HH24:MI:SS'),{5},TO_DATE('{4}','DD.MM.YYYY HH24:MI:SS'),{5})",
                                                tablePrefix, WTStorageTools.GetValueTableName(KeeperVersion, savedData.Points[i].TrendAttribute[j].Type), savedData.Points[i].TrendAttribute[j].ID, pointID, EscapeSqlString(savedData.Points[i].TrendAttribute[j].Value), FormatSqlNumber(savedData.Points[i].TrendAttribute[j].AdditionalValue));
                                            break;
                                        case KeeperValueType.String:
                                            cmd.CommandText = string.Format(
                                                @"INSERT INTO {0}{1}(IDAttribute, IDpoint, Value, EditedValue) VALUES ({2},{3},'{4}','{4}')", tablePrefix, WTStorageTools.GetValueTableName(KeeperVersion, savedData.Points[i].TrendAttribute[j].Type), savedData.Points[i].TrendAttribute[j].ID, pointID, EscapeSqlString(savedData.Points[i].TrendAttribute[j].Value));
                                            break;
                                    }

                                    cmd.ExecuteNonQuery();
                                }
                            }

                            //Если у кипера не было последних записаных значений , то просто записываем 
                            // последние значения , т.е. вставляем
                            if (lastPointID == -1)
                            {
                                // Вставляем в БД атрибуты которые обновились , т.е. не тренд
                                for (int i = 0; i < savedData.Attributes.Count; i++)
                                {
                                    // With no previous point, the non-trend values are inserted at
                                    // the last new id. If Points were empty this would be 0, but
                                    // the early return above rules that out.
                                    switch (savedData.Attributes[i].Type)
                                    {
                                        case KeeperValueType.Int:
                                        case KeeperValueType.Float:
                                            cmd.CommandText = string.Format(
                                                @"INSERT INTO {0}{1}(IDAttribute, IDpoint, Value, EditedValue) VALUES ({2},{3},{4},{4})",
                                                tablePrefix, WTStorageTools.GetValueTableName(KeeperVersion, savedData.Attributes[i].Type), savedData.Attributes[i].ID, pointID, FormatSqlNumber(savedData.Attributes[i].Value));
                                            break;
                                        case KeeperValueType.DateTime:
                                            cmd.CommandText = string.Format(
                                                @"INSERT INTO {0}{1}(IDAttribute, IDpoint, Value , ValueMillisecond , EditedValue , EditedValueMillisecond) VALUES ({2},{3},TO_DATE('{4}','DD.MM.YYYY HH24:MI:SS'),{5},TO_DATE('{4}','DD.MM.YYYY HH24:MI:SS'),{5})",
                                                tablePrefix, WTStorageTools.GetValueTableName(KeeperVersion, savedData.Attributes[i].Type), savedData.Attributes[i].ID, pointID, EscapeSqlString(savedData.Attributes[i].Value), FormatSqlNumber(savedData.Attributes[i].AdditionalValue));
                                            break;
                                        case KeeperValueType.String:
                                            cmd.CommandText = string.Format(
                                            @"INSERT INTO {0}{1}(IDAttribute, IDpoint, Value, EditedValue) VALUES ({2},{3},'{4}','{4}')",
                                                tablePrefix, WTStorageTools.GetValueTableName(KeeperVersion, savedData.Attributes[i].Type), savedData.Attributes[i].ID, pointID, EscapeSqlString(savedData.Attributes[i].Value));
                                            break;
                                    }

                                    cmd.ExecuteNonQuery();
                                }
                            }
                                // Если точка была то обновляем только ее , не создавая новую
                            else
                            {
                                // Вставляем в БД атрибуты которые обновились , т.е. не тренд
                                for (int i = 0; i < savedData.Attributes.Count; i++)
                                {
                                    // Rewriting IDpoint from lastPointID to pointID keeps a single
                                    // row per non-trend attribute that always follows the newest
                                    // point. A row missing at lastPointID updates nothing, which
                                    // is why PrepareForWrite seeds such rows.
                                    switch (savedData.Attributes[i].Type)
                                    {
                                        case KeeperValueType.DateTime:
                                            cmd.CommandText = string.Format(
                                                @"UPDATE {0}{1} SET  Value = TO_DATE('{2}','DD.MM.YYYY HH24:MI:SS') , ValueMillisecond = {3} , EditedValue = TO_DATE('{2}','DD.MM.YYYY HH24:MI:SS') , EditedValueMillisecond = {3} , IDpoint = {4} WHERE IDpoint = {5} AND IDAttribute = {6}",
                                                tablePrefix, WTStorageTools.GetValueTableName(KeeperVersion, savedData.Attributes[i].Type), EscapeSqlString(savedData.Attributes[i].Value), FormatSqlNumber(savedData.Attributes[i].AdditionalValue), pointID, lastPointID, savedData.Attributes[i].ID);
                                            break;
                                        case KeeperValueType.Int:
                                        case KeeperValueType.Float:
                                            cmd.CommandText = string.Format(
                                                @"UPDATE {0}{1} SET  Value = {2} , EditedValue = {2} , IDpoint = {3} WHERE IDpoint = {4} AND IDAttribute = {5}",
                                                tablePrefix, WTStorageTools.GetValueTableName(KeeperVersion, savedData.Attributes[i].Type), FormatSqlNumber(savedData.Attributes[i].Value), pointID, lastPointID, savedData.Attributes[i].ID);
                                            break;
                                        case KeeperValueType.String:
                                            cmd.CommandText = string.Format(
                                                @"UPDATE {0}{1} SET  Value = '{2}' , EditedValue = '{2}' , IDpoint = {3} WHERE IDpoint = {4} AND IDAttribute = {5}",
                                                tablePrefix, WTStorageTools.GetValueTableName(KeeperVersion, savedData.Attributes[i].Type), EscapeSqlString(savedData.Attributes[i].Value), pointID, lastPointID, savedData.Attributes[i].ID);
                                            break;
                                    }

                                    cmd.ExecuteNonQuery();
                                }
                            }

                            // Меняем ссылку на последний Point для данного тэга
                            cmd.CommandText = string.Format("UPDATE {0}Tag SET IDlastpoint = {1} WHERE IDtag = {2}", tablePrefix,
                                                            pointID, savedData.Tag.ID);
                            // The tag row is repointed inside the same transaction as the inserts,
                            // so a rollback leaves the old link in place.
                            cmd.ExecuteNonQuery();
                            
                            // перез для тэга выставляем последнюю записанную точку
                            if (string.IsNullOrEmpty(tablePrefix))
                                savedData.Tag.IDLastPoint = pointID;
                            else
                                savedData.Tag.IDLastPointODB = pointID;

                        }
                        // Если тренды не найдены в записи
                        else
                        {
                            // Non-trend branch: the tag keeps exactly one point, and only
                            // Points[0] is used. Example: for a batch of three points, only the
                            // first one's timestamps and quality are stored.
                            bool isNewTag = string.IsNullOrEmpty(tablePrefix) ? savedData.Tag.IDLastPoint == -1 : savedData.Tag.IDLastPointODB == -1;
                            // То если у тега нет ссылки на последнюю точку то мы должны ее создать , ввиду того что раньше не было атрибутов
                            if (isNewTag)
                            {
                                // A tag without a point gets one here. The new id is stored on the
                                // tag before the INSERT so that the following statements can
                                // reference it.
                                cmd.CommandText = string.Format(@"SELECT {0}IDPOINTSEQUENCE.NEXTVAL FROM Dual", tablePrefix);

                                if (string.IsNullOrEmpty(tablePrefix))
                                    savedData.Tag.IDLastPoint = Convert.ToInt64(cmd.ExecuteScalar());
                                else
                                    savedData.Tag.IDLastPointODB = Convert.ToInt64(cmd.ExecuteScalar());

                                cmd.CommandText = string.Format(@"INSERT INTO {0}Point(IDPoint , IDtag , PointTimestamp , PointTimestampMillisecond , PointTimestampSTD , PointTimestampSTDMillisecond , Quality) VALUES ({1},{2},TO_DATE('{3}','DD.MM.YYYY HH24:MI:SS'),{4},TO_DATE('{5}','DD.MM.YYYY HH24:MI:SS'),{6},{7})",
                                    tablePrefix, string.IsNullOrEmpty(tablePrefix) ? savedData.Tag.IDLastPoint : savedData.Tag.IDLastPointODB , savedData.Tag.ID , savedData.Points[0].TimeStamp.ToString("dd.MM.yyyy HH:mm:ss") , savedData.Points[0].TimeStamp.Millisecond,
                                    savedData.Points[0].TimeStampWT.ToString("dd.MM.yyyy HH:mm:ss"), savedData.Points[0].TimeStampWT.Millisecond, savedData.Points[0].Quality.ToString(_numberInfo));
                                cmd.ExecuteNonQuery();

                                for (int i = 0; i < savedData.Attributes.Count; i++)
                                {
                                    switch (savedData.Attributes[i].Type)
                                    {
                                        case KeeperValueType.Int:
                                        case KeeperValueType.Float:
                                            cmd.CommandText = string.Format(
                                                @"INSERT INTO {0}{1}(IDAttribute, IDpoint, Value, EditedValue) VALUES ({2},{3},{4},{4})",
                                                tablePrefix , WTStorageTools.GetValueTableName(KeeperVersion, savedData.Attributes[i].Type), savedData.Attributes[i].ID, string.IsNullOrEmpty(tablePrefix) ? savedData.Tag.IDLastPoint : savedData.Tag.IDLastPointODB, FormatSqlNumber(savedData.Attributes[i].Value));
                                            break;
                                        case KeeperValueType.DateTime:
                                            cmd.CommandText = string.Format(
                                                @"INSERT INTO {0}{1}(IDAttribute, IDpoint, Value , ValueMillisecond , EditedValue , EditedValueMillisecond) VALUES ({2},{3},TO_DATE('{4}','DD.MM.YYYY HH24:MI:SS'),{5},TO_DATE('{4}','DD.MM.YYYY HH24:MI:SS'),{5})",
                                                tablePrefix, WTStorageTools.GetValueTableName(KeeperVersion, savedData.Attributes[i].Type), savedData.Attributes[i].ID, string.IsNullOrEmpty(tablePrefix) ? savedData.Tag.IDLastPoint : savedData.Tag.IDLastPointODB, EscapeSqlString(savedData.Attributes[i].Value), FormatSqlNumber(savedData.Attributes[i].AdditionalValue));
                                            break;
                                        case KeeperValueType.String:
                                            cmd.CommandText = string.Format(
                                            @"INSERT INTO {0}{1}(IDAttribute, IDpoint, Value, EditedValue) VALUES ({2},{3},'{4}','{4}')",
                                                tablePrefix ,WTStorageTools.GetValueTableName(KeeperVersion, savedData.Attributes[i].Type), savedData.Attributes[i].ID, string.IsNullOrEmpty(tablePrefix) ? savedData.Tag.IDLastPoint : savedData.Tag.IDLastPointODB, EscapeSqlString(savedData.Attributes[i].Value));
                                            break;
                                    }

                                    cmd.ExecuteNonQuery();
                                }

                                cmd.CommandText = string.Format("UPDATE {0}Tag SET IDlastpoint = {1} WHERE IDtag = {2}",tablePrefix,
                                    string.IsNullOrEmpty(tablePrefix) ? savedData.Tag.IDLastPoint : savedData.Tag.IDLastPointODB, savedData.Tag.ID);
                                cmd.ExecuteNonQuery();
                            }
                            // Если точка есть то меняем порльк
                            else
                            {
                                // An existing point is overwritten in place with Points[0]'s
                                // timestamps and quality, and its attribute values are then
                                // updated at the same id.
                                cmd.CommandText = string.Format(@"UPDATE {0}Point SET PointTimestamp = TO_DATE('{1}','DD.MM.YYYY HH24:MI:SS') , PointTimestampMillisecond = {2} , PointTimestampSTD = TO_DATE('{3}','DD.MM.YYYY HH24:MI:SS') , PointTimestampSTDMillisecond = {4} , Quality = {5} WHERE IDpoint = {6}",
                                    tablePrefix , savedData.Points[0].TimeStamp.ToString("dd.MM.yyyy HH:mm:ss"), savedData.Points[0].TimeStamp.Millisecond,
                                    savedData.Points[0].TimeStampWT.ToString("dd.MM.yyyy HH:mm:ss"), savedData.Points[0].TimeStampWT.Millisecond , savedData.Points[0].Quality.ToString(_numberInfo), string.IsNullOrEmpty(tablePrefix) ? savedData.Tag.IDLastPoint : savedData.Tag.IDLastPointODB);
                                cmd.ExecuteNonQuery();

                                // Так как запись не на новой последней точке тэга , то обновляем значения атрибутов 
                                for (int i = 0; i < savedData.Attributes.Count; i++)
                                {
                                    switch (savedData.Attributes[i].Type)
                                    {
                                        case KeeperValueType.DateTime:
                                            cmd.CommandText = string.Format(
                                                @"UPDATE {0}{1} SET  Value = TO_DATE('{2}','DD.MM.YYYY HH24:MI:SS') , ValueMillisecond = {3} , EditedValue = TO_DATE('{2}','DD.MM.YYYY HH24:MI:SS') , EditedValueMillisecond = {3} WHERE IDpoint = {4} AND IDAttribute = {5}",
                                                tablePrefix, WTStorageTools.GetValueTableName(KeeperVersion, savedData.Attributes[i].Type), EscapeSqlString(savedData.Attributes[i].Value), FormatSqlNumber(savedData.Attributes[i].AdditionalValue), string.IsNullOrEmpty(tablePrefix) ? savedData.Tag.IDLastPoint : savedData.Tag.IDLastPointODB, savedData.Attributes[i].ID);
                                            break;
                                        case KeeperValueType.Int:
                                        case KeeperValueType.Float:
                                            cmd.CommandText = string.Format(
                                                @"UPDATE {0}{1} SET  Value = {2} , EditedValue = {2} WHERE IDpoint = {3} AND IDAttribute = {4}",
                                                tablePrefix, WTStorageTools.GetValueTableName(KeeperVersion, savedData.Attributes[i].Type), FormatSqlNumber(savedData.Attributes[i].Value), string.IsNullOrEmpty(tablePrefix) ? savedData.Tag.IDLastPoint : savedData.Tag.IDLastPointODB, savedData.Attributes[i].ID);
                                            break;
                                        case KeeperValueType.String:
                                            cmd.CommandText = string.Format(
                                                @"UPDATE {0}{1} SET  Value = '{2}' , EditedValue = '{2}' WHERE IDpoint = {3} AND IDAttribute = {4}",
                                                tablePrefix, WTStorageTools.GetValueTableName(KeeperVersion, savedData.Attributes[i].Type), EscapeSqlString(savedData.Attributes[i].Value), string.IsNullOrEmpty(tablePrefix) ? savedData.Tag.IDLastPoint : savedData.Tag.IDLastPointODB, savedData.Attributes[i].ID);
                                            break;
                                    }

                                    cmd.ExecuteNonQuery();
                                }
                            }
                        }

                        // Only a successful commit leaves the new last-point ids on savedData.Tag.
                        transaction.Commit();
                    }
                    catch (DbException dbEx)
                    {
                        // The error is logged, both ids are restored, and a rollback is attempted.
                        // A failing rollback is only logged, so the method still returns false.
                        DBEnvironment.Instance.WriteException(dbEx);

                        savedData.Tag.IDLastPoint = lastPointBefore;
                        savedData.Tag.IDLastPointODB = lastPointOdbBefore;

                        try
                        {
                            transaction.Rollback();
                        }
                        catch (DbException rollEx)
                        {
                            DBEnvironment.Instance.WriteException(rollEx);
                        }

                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Applies a settings string only when its StorageVersion equals KeeperVersion. A
        /// StorageWorkMode of 1 selects one-database mode with KeeperngDepth. Any other value
        /// selects two-database mode and also reads KeepingDepthODB.
        /// </summary>
        private void LoadSettings(string settings)
        {
            var helper = new SettingsHelper(settings);
            if (!helper.StorageVersion.Equals(KeeperVersion))
                return;

            if (Convert.ToInt32(helper.GetOptionsValue("StorageWorkMode")) == 1)
            {
                _workMode = KeeperWorkMode.OneDBMode;
                _keepingDepth = Convert.ToInt32(helper.GetOptionsValue("KeeperngDepth"));
            }
            else
            {
                _workMode = KeeperWorkMode.TwoDBMode;
                _keepingDepth = Convert.ToInt32(helper.GetOptionsValue("KeeperngDepth"));
                _keepingDepthODB = Convert.ToInt32(helper.GetOptionsValue("KeepingDepthODB"));
            }

            // Example: in two-database mode with both depths 0, _canDelete becomes false and no
            // pruning runs. In one-database mode _keepingDepthODB keeps its earlier value, so
            // _canDelete can stay true even when KeeperngDepth is 0.
            _canDelete = (_keepingDepth > 0) || (_keepingDepthODB > 0);
        }

        private bool CheckTablesStructure()
        {
            using (OracleConnection conn = OpenConnection())
            {
                using (OracleCommand command = new OracleCommand(string.Empty, conn))
                {

                    #region Keeper table
                    // FillSchema reads only column metadata, with no rows. The adapter holds the
                    // command object, so the CommandText set on the next line is the query it
                    // uses.
                    using (OracleDataAdapter adapter = new OracleDataAdapter(command))
                    {
                        using (DataSet dataSet = new DataSet())
                        {
                            command.CommandText = "SELECT * FROM Keeper";
                            // The provider maps Oracle NUMBER to Decimal, VARCHAR2 to String and
                            // DATE to DateTime, which the type checks depend on.
                            // DataColumnCollection.Contains is case-insensitive, so mixed-case
                            // names match Oracle's upper-case columns.
                            adapter.FillSchema(dataSet, SchemaType.Source);
                            if (!dataSet.Tables[0].Columns.Contains("IDKeeper") ||
                                dataSet.Tables[0].Columns["IDKeeper"].DataType != Type.GetType("System.Decimal"))
                                return false;
                            if (!dataSet.Tables[0].Columns.Contains("KeeperName") ||
                                dataSet.Tables[0].Columns["KeeperName"].DataType != Type.GetType("System.String"))
                                return false;
                        }
                    }
                    #endregion

                    #region Keepers properties table
                    using (OracleDataAdapter adapter = new OracleDataAdapter(command))
                    {
                        using (DataSet dataSet = new DataSet())
                        {
                            command.CommandText = "SELECT * FROM KeepersProperties";
                            adapter.FillSchema(dataSet, SchemaType.Source);
                            if (!dataSet.Tables[0].Columns.Contains("IDKeeper") ||
                                dataSet.Tables[0].Columns["IDKeeper"].DataType != Type.GetType("System.Decimal"))
                                return false;
                            if (!dataSet.Tables[0].Columns.Contains("PropertieName") ||
                                dataSet.Tables[0].Columns["PropertieName"].DataType != Type.GetType("System.String"))
                                return false;
                            if (!dataSet.Tables[0].Columns.Contains("PropertieValue") ||
                                dataSet.Tables[0].Columns["PropertieValue"].DataType != Type.GetType("System.String"))
                                return false;
                        }
                    }
                    #endregion

                    #region Data tables
                    // The main data tables are always checked; the prefixed set only in
                    // two-database mode.
                    if (!CheckDataTableStructure(string.Empty, command))
                        return false;
                    if (_workMode == KeeperWorkMode.TwoDBMode && !CheckDataTableStructure(SQLQueryText.ODBPrefix, command))
                        return false;
                    #endregion
                }
            }
            
            return true;
        }

        /// <summary>
        /// Checks the existence of 9 tables and 4 sequences, plus 7 prefixed tables and the
        /// prefixed point sequence in two-database mode.
        /// </summary>
        private bool CheckTables(out bool canCreate)
        {
            List<bool> existTables = new List<bool>();

            using (OracleConnection conn = OpenConnection())
            {
                using (OracleCommand command = new OracleCommand(string.Empty, conn))
                {
                    existTables.Add(IsTableExists(command, "Keeper"));
                    existTables.Add(IsTableExists(command, "KeepersProperties"));
                    existTables.Add(IsTableExists(command, "Tag"));
                    existTables.Add(IsTableExists(command, "Attribute"));
                    existTables.Add(IsTableExists(command, "Point"));
                    existTables.Add(IsTableExists(command, "ValueInt"));
                    existTables.Add(IsTableExists(command, "ValueFloat"));
                    existTables.Add(IsTableExists(command, "ValueString"));
                    existTables.Add(IsTableExists(command, "ValueDateTime"));
                    existTables.Add(IsSequenceExists(command , "IDKeeperSequence"));
                    existTables.Add(IsSequenceExists(command , "IDTagSequence"));
                    existTables.Add(IsSequenceExists(command , "IDAttributeSequence"));
                    existTables.Add(IsSequenceExists(command , "IDPointSequence"));

                    if (_workMode == KeeperWorkMode.TwoDBMode)
                    {
                        existTables.Add(IsTableExists(command, string.Format("{0}Tag", SQLQueryText.ODBPrefix)));
                        existTables.Add(IsTableExists(command, string.Format("{0}Attribute", SQLQueryText.ODBPrefix)));
                        existTables.Add(IsTableExists(command, string.Format("{0}Point", SQLQueryText.ODBPrefix)));
                        existTables.Add(IsTableExists(command, string.Format("{0}ValueInt", SQLQueryText.ODBPrefix)));
                        existTables.Add(IsTableExists(command, string.Format("{0}ValueFloat", SQLQueryText.ODBPrefix)));
                        existTables.Add(IsTableExists(command, string.Format("{0}ValueString", SQLQueryText.ODBPrefix)));
                        existTables.Add(IsTableExists(command, string.Format("{0}ValueDateTime", SQLQueryText.ODBPrefix)));
                        existTables.Add(IsSequenceExists(command, string.Format("{0}IDPointSequence", SQLQueryText.ODBPrefix)));
                    }
                }
            }

            // canCreate is true if at least one object exists, and the result is true only if all
            // of them exist. Example: in two-database mode with only the main objects present,
            // this returns false with canCreate true, which CheckDB reports as not creatable.
            canCreate = existTables.Contains(true);
            return !existTables.Contains(false);
        }

        /// <summary>
        /// Verifies the column names and provider types of the six data tables for one prefix. It
        /// returns false at the first missing or mistyped column.
        /// </summary>
        private bool CheckDataTableStructure(string tablePrefix, OracleCommand oracleCommand)
        {
            #region Tag table
            using (OracleDataAdapter adapter = new OracleDataAdapter(oracleCommand))
            {
                using (DataSet dataSet = new DataSet())
                {
                    
                    // The shared command gets new text for each table, and the adapter built on it
                    // picks up that text when FillSchema runs.
                    oracleCommand.CommandText = string.Format("SELECT * FROM {0}Tag", tablePrefix);
                    adapter.FillSchema(dataSet, SchemaType.Source);
                    if (!dataSet.Tables[0].Columns.Contains("IDtag") ||
                        dataSet.Tables[0].Columns["IDtag"].DataType != Type.GetType("System.Decimal"))
                        return false;
                    if (!dataSet.Tables[0].Columns.Contains("Name") ||
                        dataSet.Tables[0].Columns["Name"].DataType != Type.GetType("System.String"))
                        return false;
                    if (!dataSet.Tables[0].Columns.Contains("IDKeeper") ||
                        dataSet.Tables[0].Columns["IDKeeper"].DataType != Type.GetType("System.Decimal"))
                        return false;
                    if (!dataSet.Tables[0].Columns.Contains("Code") ||
                        dataSet.Tables[0].Columns["Code"].DataType != Type.GetType("System.String"))
                        return false;
                    if (!dataSet.Tables[0].Columns.Contains("IDlastpoint") ||
                        dataSet.Tables[0].Columns["IDlastpoint"].DataType != Type.GetType("System.Decimal"))
                        return false;
                }
            }
            #endregion

            #region Attribute table
            using (OracleDataAdapter adapter = new OracleDataAdapter(oracleCommand))
            {
                using (DataSet dataSet = new DataSet())
                {
                    oracleCommand.CommandText = string.Format("SELECT * FROM {0}Attribute", tablePrefix);
                    adapter.FillSchema(dataSet, SchemaType.Source);
                    if (!dataSet.Tables[0].Columns.Contains("IDAttribute") ||
                        dataSet.Tables[0].Columns["IDAttribute"].DataType != Type.GetType("System.Decimal"))
                        return false;
                    if (!dataSet.Tables[0].Columns.Contains("IDTag") ||
                        dataSet.Tables[0].Columns["IDTag"].DataType != Type.GetType("System.Decimal"))
                        return false;
                    if (!dataSet.Tables[0].Columns.Contains("Name") ||
                        dataSet.Tables[0].Columns["Name"].DataType != Type.GetType("System.String"))
                        return false;
                    if (!dataSet.Tables[0].Columns.Contains("Trend") ||
                        dataSet.Tables[0].Columns["Trend"].DataType != Type.GetType("System.Decimal"))
                        return false;
                    if (!dataSet.Tables[0].Columns.Contains("Type") ||
                        dataSet.Tables[0].Columns["Type"].DataType != Type.GetType("System.Decimal"))
                        return false;
                }
            }
            #endregion

            #region Point table
            using (OracleDataAdapter adapter = new OracleDataAdapter(oracleCommand))
            {
                using (DataSet dataSet = new DataSet())
                {
                    oracleCommand.CommandText = string.Format("SELECT * FROM {0}Point", tablePrefix);
                    adapter.FillSchema(dataSet, SchemaType.Source);
                    if (!dataSet.Tables[0].Columns.Contains("IDPoint") ||
                        dataSet.Tables[0].Columns["IDPoint"].DataType != Type.GetType("System.Decimal"))
                        return false;
                    if (!dataSet.Tables[0].Columns.Contains("IDTag") ||
                        dataSet.Tables[0].Columns["IDTag"].DataType != Type.GetType("System.Decimal"))
                        return false;
                    if (!dataSet.Tables[0].Columns.Contains("PointTimestamp") ||
                        dataSet.Tables[0].Columns["PointTimestamp"].DataType != Type.GetType("System.DateTime"))
                        return false;
                    if (!dataSet.Tables[0].Columns.Contains("PointTimestampMillisecond") ||
                        dataSet.Tables[0].Columns["PointTimestampMillisecond"].DataType != Type.GetType("System.Decimal"))
                        return false;
                    if (!dataSet.Tables[0].Columns.Contains("PointTimestampSTD") ||
                        dataSet.Tables[0].Columns["PointTimestampSTD"].DataType != Type.GetType("System.DateTime"))
                        return false;
                    if (!dataSet.Tables[0].Columns.Contains("PointTimestampSTDMillisecond") ||
                        dataSet.Tables[0].Columns["PointTimestampSTDMillisecond"].DataType != Type.GetType("System.Decimal"))
                        return false;
                    if (!dataSet.Tables[0].Columns.Contains("Quality") ||
                        dataSet.Tables[0].Columns["Quality"].DataType != Type.GetType("System.Decimal"))
                        return false;
                }
            }
            #endregion

            #region ValueInt table
            using (OracleDataAdapter adapter = new OracleDataAdapter(oracleCommand))
            {
                using (DataSet dataSet = new DataSet())
                {
                    oracleCommand.CommandText = string.Format("SELECT * FROM {0}ValueInt", tablePrefix);
                    adapter.FillSchema(dataSet, SchemaType.Source);
                    if (!dataSet.Tables[0].Columns.Contains("IDAttribute") ||
                        dataSet.Tables[0].Columns["IDAttribute"].DataType != Type.GetType("System.Decimal"))
                        return false;
                    if (!dataSet.Tables[0].Columns.Contains("IDpoint") ||
                        dataSet.Tables[0].Columns["IDpoint"].DataType != Type.GetType("System.Decimal"))
                        return false;
                    if (!dataSet.Tables[0].Columns.Contains("Value") ||
                        dataSet.Tables[0].Columns["Value"].DataType != Type.GetType("System.Decimal"))
                        return false;
                    if (!dataSet.Tables[0].Columns.Contains("EditedValue") ||
                        dataSet.Tables[0].Columns["EditedValue"].DataType != Type.GetType("System.Decimal"))
                        return false;
                }
            }
            #endregion

            #region ValueFloat table
            using (OracleDataAdapter adapter = new OracleDataAdapter(oracleCommand))
            {
                using (DataSet dataSet = new DataSet())
                {
                    oracleCommand.CommandText = string.Format("SELECT * FROM {0}ValueFloat", tablePrefix);
                    adapter.FillSchema(dataSet, SchemaType.Source);
                    if (!dataSet.Tables[0].Columns.Contains("IDAttribute") ||
                        dataSet.Tables[0].Columns["IDAttribute"].DataType != Type.GetType("System.Decimal"))
                        return false;
                    if (!dataSet.Tables[0].Columns.Contains("IDpoint") ||
                        dataSet.Tables[0].Columns["IDpoint"].DataType != Type.GetType("System.Decimal"))
                        return false;
                    if (!dataSet.Tables[0].Columns.Contains("Value") ||
                        dataSet.Tables[0].Columns["Value"].DataType != Type.GetType("System.Decimal"))
                        return false;
                    if (!dataSet.Tables[0].Columns.Contains("EditedValue") ||
                        dataSet.Tables[0].Columns["EditedValue"].DataType != Type.GetType("System.Decimal"))
                        return false;
                }
            }
            #endregion

            #region ValueDateTime table
            using (OracleDataAdapter adapter = new OracleDataAdapter(oracleCommand))
            {
                using (DataSet dataSet = new DataSet())
                {
                    oracleCommand.CommandText = string.Format("SELECT * FROM {0}ValueDateTime", tablePrefix);
                    adapter.FillSchema(dataSet, SchemaType.Source);
                    if (!dataSet.Tables[0].Columns.Contains("IDAttribute") ||
                        dataSet.Tables[0].Columns["IDAttribute"].DataType != Type.GetType("System.Decimal"))
                        return false;
                    if (!dataSet.Tables[0].Columns.Contains("IDpoint") ||
                        dataSet.Tables[0].Columns["IDpoint"].DataType != Type.GetType("System.Decimal"))
                        return false;
                    if (!dataSet.Tables[0].Columns.Contains("Value") ||
                        dataSet.Tables[0].Columns["Value"].DataType != Type.GetType("System.DateTime"))
                        return false;
                    if (!dataSet.Tables[0].Columns.Contains("ValueMillisecond") ||
                        dataSet.Tables[0].Columns["ValueMillisecond"].DataType != Type.GetType("System.Decimal"))
                        return false;
                    if (!dataSet.Tables[0].Columns.Contains("EditedValue") ||
                        dataSet.Tables[0].Columns["EditedValue"].DataType != Type.GetType("System.DateTime"))
                        return false;
                    if (!dataSet.Tables[0].Columns.Contains("EditedValueMillisecond") ||
                        dataSet.Tables[0].Columns["EditedValueMillisecond"].DataType != Type.GetType("System.Decimal"))
                        return false;
                }
            }
            #endregion

            #region ValueString table
            using (OracleDataAdapter adapter = new OracleDataAdapter(oracleCommand))
            {
                using (DataSet dataSet = new DataSet())
                {
                    oracleCommand.CommandText = string.Format("SELECT * FROM {0}ValueString", tablePrefix);
                    adapter.FillSchema(dataSet, SchemaType.Source);
                    if (!dataSet.Tables[0].Columns.Contains("IDAttribute") ||
                        dataSet.Tables[0].Columns["IDAttribute"].DataType != Type.GetType("System.Decimal"))
                        return false;
                    if (!dataSet.Tables[0].Columns.Contains("IDpoint") ||
                        dataSet.Tables[0].Columns["IDpoint"].DataType != Type.GetType("System.Decimal"))
                        return false;
                    if (!dataSet.Tables[0].Columns.Contains("Value") ||
                        dataSet.Tables[0].Columns["Value"].DataType != Type.GetType("System.String"))
                        return false;
                    if (!dataSet.Tables[0].Columns.Contains("EditedValue") ||
                        dataSet.Tables[0].Columns["EditedValue"].DataType != Type.GetType("System.String"))
                        return false;
                }
            }
            #endregion

            return true;
        }

        /// <summary>
        /// Runs the DDL without a transaction. Oracle commits each DDL statement on its own, so a
        /// failure partway leaves the objects created so far. CheckTables then finds a partial set,
        /// and CheckDB no longer offers creation.
        /// </summary>
        private void CreateTables()
        {
            using (OracleConnection conn = OpenConnection())
            {
                using (OracleCommand cmd = new OracleCommand(string.Empty, conn))
                {
                    cmd.CommandText = SQLQueryText.CreateKeeperTable;
                    cmd.ExecuteNonQuery();

                    cmd.CommandText = SQLQueryText.CreateKeeperPropertiesTable;
                    cmd.ExecuteNonQuery();

                    cmd.CommandText = SQLQueryText.CreateKeeperSequence;
                    cmd.ExecuteNonQuery();

                    // The tag and attribute sequences are shared by both table sets, which matches
                    // InsertTag reusing these ids for ODB rows. Point sequences are created per
                    // prefix in CreateDataTables.
                    cmd.CommandText = string.Format(SQLQueryText.CreateTagAndAttributeSequence, "IDTagSequence");
                    cmd.ExecuteNonQuery();

                    cmd.CommandText = string.Format(SQLQueryText.CreateTagAndAttributeSequence, "IDAttributeSequence");
                    cmd.ExecuteNonQuery();

                    // The properties table is linked to Keeper only after both tables exist.
                    cmd.CommandText = 
                        @"ALTER TABLE KeepersProperties ADD CONSTRAINT FK_KeepersProperties_Keeper FOREIGN KEY (IDKeeper) REFERENCES Keeper (IDKeeper)";
                    cmd.ExecuteNonQuery();

                    // The main set is always created; the prefixed set only in two-database mode.
                    CreateDataTables(string.Empty, cmd);

                    if (_workMode == KeeperWorkMode.TwoDBMode)
                        CreateDataTables(SQLQueryText.ODBPrefix, cmd);
                }
            }
        }

        /// <summary>
        /// Creates one prefixed set of tag, attribute, point and value tables with their unique
        /// indexes, then adds the foreign keys. The prefixed Tag table references the shared Keeper
        /// table.
        /// </summary>
        private void CreateDataTables(string tablePrefix, OracleCommand oracleCommand)
        {
            oracleCommand.CommandText = string.Format(SQLQueryText.CreateTagTable, tablePrefix);
            oracleCommand.ExecuteNonQuery();

            oracleCommand.CommandText =
                        string.Format(@"CREATE UNIQUE INDEX {0}TagIndex ON {0}Tag(IDKeeper,IDTag)", tablePrefix);
            oracleCommand.ExecuteNonQuery();

            oracleCommand.CommandText = string.Format(SQLQueryText.CreateAttributeTable, tablePrefix);
            oracleCommand.ExecuteNonQuery();

            oracleCommand.CommandText =
                        string.Format(@"CREATE UNIQUE INDEX {0}AttributeIndex ON {0}Attribute(IDTag , IDAttribute)", tablePrefix);
            oracleCommand.ExecuteNonQuery();

            oracleCommand.CommandText = string.Format(SQLQueryText.CreatePointTable, tablePrefix);
            oracleCommand.ExecuteNonQuery();

            oracleCommand.CommandText =
                        string.Format(@"CREATE UNIQUE INDEX {0}PointIndex ON {0}POINT(IDTag , IDPoint)", tablePrefix);
            oracleCommand.ExecuteNonQuery();

            oracleCommand.CommandText = string.Format(SQLQueryText.CreateValueIntTable, tablePrefix);
            oracleCommand.ExecuteNonQuery();

            oracleCommand.CommandText =
                        string.Format(@"CREATE UNIQUE INDEX {0}VIntIndex ON {0}ValueInt(IDpoint , IDAttribute)", tablePrefix);
            oracleCommand.ExecuteNonQuery();

            oracleCommand.CommandText = string.Format(SQLQueryText.CreateValueFloatTable, tablePrefix);
            oracleCommand.ExecuteNonQuery();

            oracleCommand.CommandText =
                        string.Format(@"CREATE UNIQUE INDEX {0}VFloatIndex ON {0}ValueFloat(IDpoint , IDAttribute)", tablePrefix);
            oracleCommand.ExecuteNonQuery();

            oracleCommand.CommandText = string.Format(SQLQueryText.CreateValueStringTable, tablePrefix);
            oracleCommand.ExecuteNonQuery();

            oracleCommand.CommandText =
                        string.Format(@"CREATE UNIQUE INDEX {0}VStringIndex ON {0}ValueString(IDpoint , IDAttribute)", tablePrefix);
            oracleCommand.ExecuteNonQuery();

            oracleCommand.CommandText = string.Format(SQLQueryText.CreateValueDateTimeTable, tablePrefix);
            oracleCommand.ExecuteNonQuery();

            oracleCommand.CommandText =
                        string.Format(@"CREATE UNIQUE INDEX {0}VDateTimeIndex ON {0}ValueDateTime(IDpoint , IDAttribute)", tablePrefix);
            oracleCommand.ExecuteNonQuery();

            // Creates the point sequence that WritePoint reads as prefix plus IDPOINTSEQUENCE.
            oracleCommand.CommandText = string.Format(SQLQueryText.CreatePointSequence, tablePrefix);
            oracleCommand.ExecuteNonQuery();

            // The foreign keys come after every table exists, because Tag and Point reference each
            // other.
            oracleCommand.CommandText =
                string.Format(@"ALTER TABLE {0}Tag ADD CONSTRAINT FK_{0}Tag_Keeper FOREIGN KEY (IDKeeper) REFERENCES Keeper (IDKeeper)", tablePrefix);
            oracleCommand.ExecuteNonQuery();

            oracleCommand.CommandText =
                string.Format(@"ALTER TABLE {0}Attribute ADD CONSTRAINT FK_{0}Attribute_{0}Tag FOREIGN KEY (IDtag) REFERENCES {0}Tag (IDtag)", tablePrefix);
            oracleCommand.ExecuteNonQuery();
            oracleCommand.CommandText =
                string.Format(@"ALTER TABLE {0}Point ADD CONSTRAINT FK_{0}Point_{0}Tag FOREIGN KEY (IDtag) REFERENCES {0}Tag (IDtag)", tablePrefix);
            oracleCommand.ExecuteNonQuery();
            // ON DELETE SET NULL lets Clear delete a tag's last point, leaving IDlastpoint NULL,
            // which InsertTag reads back as -1.
            oracleCommand.CommandText =
                string.Format(@"ALTER TABLE {0}Tag ADD CONSTRAINT FK_{0}Tag_{0}Point FOREIGN KEY (IDlastpoint) REFERENCES {0}Point (IDpoint) ON DELETE SET NULL", tablePrefix);
            oracleCommand.ExecuteNonQuery();
            // ON DELETE CASCADE on each value table's IDpoint removes a point's values together
            // with the point, so Clear needs only the one Point delete.
            oracleCommand.CommandText =
                string.Format(@"ALTER TABLE {0}ValueDateTime ADD CONSTRAINT FK_{0}VDateTime_{0}Point FOREIGN KEY (IDpoint) REFERENCES {0}Point (IDpoint)  ON DELETE CASCADE", tablePrefix);
            oracleCommand.ExecuteNonQuery();
            oracleCommand.CommandText =
                string.Format(@"ALTER TABLE {0}ValueDateTime ADD CONSTRAINT FK_{0}VDateTime_{0}Attribute FOREIGN KEY (IDAttribute) REFERENCES {0}Attribute (IDAttribute)", tablePrefix);
            oracleCommand.ExecuteNonQuery();
            oracleCommand.CommandText =
                string.Format(@"ALTER TABLE {0}ValueFloat ADD CONSTRAINT FK_{0}VFloat_{0}Point FOREIGN KEY (IDpoint) REFERENCES {0}Point (IDpoint)  ON DELETE CASCADE", tablePrefix);
            oracleCommand.ExecuteNonQuery();
            oracleCommand.CommandText =
                string.Format(@"ALTER TABLE {0}ValueFloat ADD CONSTRAINT FK_{0}VFloat_{0}Attribute FOREIGN KEY (IDAttribute) REFERENCES {0}Attribute (IDAttribute)", tablePrefix);
            oracleCommand.ExecuteNonQuery();
            oracleCommand.CommandText =
                string.Format(@"ALTER TABLE {0}ValueInt ADD CONSTRAINT FK_{0}VInt_{0}Point FOREIGN KEY (IDpoint) REFERENCES {0}Point (IDpoint) ON DELETE CASCADE", tablePrefix);
            oracleCommand.ExecuteNonQuery();
            oracleCommand.CommandText =
                string.Format(@"ALTER TABLE {0}ValueInt ADD CONSTRAINT FK_{0}VInt_{0}Attribute FOREIGN KEY (IDAttribute) REFERENCES {0}Attribute (IDAttribute)", tablePrefix);
            oracleCommand.ExecuteNonQuery();
            oracleCommand.CommandText =
                string.Format(@"ALTER TABLE {0}ValueString ADD CONSTRAINT FK_{0}VString_{0}Point FOREIGN KEY (IDpoint) REFERENCES {0}Point (IDpoint)  ON DELETE CASCADE", tablePrefix);
            oracleCommand.ExecuteNonQuery();
            oracleCommand.CommandText =
                string.Format(@"ALTER TABLE {0}ValueString ADD CONSTRAINT FK_{0}VString_{0}Attribute FOREIGN KEY (IDAttribute) REFERENCES {0}Attribute (IDAttribute)", tablePrefix);
            oracleCommand.ExecuteNonQuery();
        }

        #endregion
    }
}
