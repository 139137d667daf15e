/*
 * Stores and reads timestamped tag data in a SQL Server database: keepers are registered by GUID,
 * each keeper owns tags with attributes, and each point row has its attribute values spread over
 * four typed value tables. Settings pick a one-database or two-database mode; in the second mode
 * every tag, attribute and point write is repeated against a parallel table set named with the ODB
 * prefix. The expected call order is Initialize, then CheckDB or CreateDB, then RegisterDataKeeper
 * (which sets the keeper ID most writes need), then PrepareForInsertTags before any InsertTag.
 * WritePoint sends each tag's data in its own transaction and then trims points older than the
 * configured keeping depth. Reads fetch point rows first and then query each value table per
 * point.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DataBase.Tools.Exceptions;
using DataBase.Tools.WT.MSSQL.Design;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Utilities;
using Ralvatix.TDS.Tools.Exceptions;
using Ralvatix.DataBase;
using SortOrder = System.Data.SqlClient.SortOrder;

namespace DataBase.Tools.WT.MSSQL.StrorageVersion11
{
    using DataBase.Tools.WT.Data;

    /// <summary>
    /// Serves both as the storage itself and as the version descriptor that hands out new storages,
    /// editors and settings controls. The keeper ID, work mode, keeping depths and tag caches live
    /// on the instance, so each storage returned by GetStorage must be initialized and registered
    /// separately.
    /// </summary>
    public class MSSQLWTStorage11 : IWTStorage, IWTStorageVersion
    {
        /// <summary>
        /// Version tag compared against the settings' StorageVersion in LoadSettings and passed to
        /// WTStorageTools.GetValueTableName to resolve the value table for each attribute type.
        /// </summary>
        internal const string KeeperVersion = "MSSQLWT11";

        /// <summary>
        /// Row limit CleanDB passes to Clear, so each DELETE run by CleanDB removes at most 1000
        /// points per statement through SET ROWCOUNT.
        /// </summary>
        private const int DeletePointNumber = 1000;
        private const string CodeParameterName = "@Code";
        private const string CountParameterName = "@Count";
        /// <summary>
        /// Replaced by the bracket-quoted catalog name in IsDataBaseExist, never bound as a
        /// parameter.
        /// </summary>
        private const string DbNameParameterName = "@DBName";
        private const string EndTimestampParameterName = "@EndTimestamp";
        private const string IdAttrParameterName = "@IDattr";
        private const string IdKeeperParameterName = "@IDKeeper";
        private const string IdPointParameterName = "@IDPoint";
        private const string IdTagParameterName = "@IDTag";
        private const string KeeperNameParameterName = "@KeeperName";
        private const string NameParameterName = "@Name";
        private const string PropertieNameParameterName = "@PropertieName";
        private const string PropertieValueParameterName = "@PropertieValue";
        private const string QualityParameterName = "@Quality";
        /// <summary>
        /// Bound as a real parameter to SET ROWCOUNT in Clear.
        /// </summary>
        private const string RowCountParameterName = "@ROWCOUNT";
        private const string SortOrderParameterName = "@SortOrder";
        private const string StartTimestampParameterName = "@StartTimestamp";
        private const string TableNameParameterName = "@TableName";
        private const string TimestampParameterName = "@Timestamp";
        private const string TimestampWTParameterName = "@TimestampWT";
        private const string TrendParameterName = "@Trend";
        private const string TypeParameterName = "@Type";
        private const string ValueParameterName = "@Value";

        /// <summary>
        /// Run in the order create, use, alter by IsDataBaseExist, so the recovery model is set on
        /// the database just created.
        /// </summary>
        private const string AlterDataBase = @"ALTER DATABASE @DBName SET RECOVERY SIMPLE";
        private const string CreateDataBase = @"CREATE DATABASE @DBName";
        private const string UseDataBase = @"USE @DBName";

        /// <summary>
        /// These whole-table selects are used only by CheckDataTableStructure, which pairs each
        /// query with the column names and .NET types its result must have.
        /// </summary>
        private const string SelectTag = "SELECT * FROM Tag";
        private const string SelectTagODB = "SELECT * FROM ODBTag";
        private const string SelectAttribute = "SELECT * FROM Attribute";
        private const string SelectAttributeODB = "SELECT * FROM ODBAttribute";
        private const string SelectTPoint = "SELECT * FROM Point";
        private const string SelectTPointODB = "SELECT * FROM ODBPoint";
        private const string SelectValueInt = "SELECT * FROM ValueInt";
        private const string SelectValueIntODB = "SELECT * FROM ODBValueInt";
        private const string SelectValueFloat = "SELECT * FROM ValueFloat";
        private const string SelectValueFloatODB = "SELECT * FROM ODBValueFloat";
        private const string SelectValueString = "SELECT * FROM ValueString";
        private const string SelectValueStringODB = "SELECT * FROM ODBValueString";
        private const string SelectValueDateTime = "SELECT * FROM ValueDateTime";
        private const string SelectValueDateTimeODB = "SELECT * FROM ODBValueDateTime";

        /// <summary>
        /// Column order IDattr, Name, Trend, Type matches the indexes 0 to 3 read in
        /// FillTagAttribute and GetTagAttributes; reordering the select breaks those casts.
        /// </summary>
        private const string SelectAttributes =
            "SELECT IDattr, Name, Trend, Type FROM Attribute WHERE IDTag = @IDTag";

        private const string SelectAttributesODB =
            "SELECT IDattr, Name, Trend, Type FROM ODBAttribute WHERE IDTag = @IDTag";

        /// <summary>
        /// KeeperName holds the keeper GUID, bound as UniqueIdentifier in GetKeeperId.
        /// </summary>
        private const string SelectIdKeeper = "SELECT IDKeeper FROM Keeper WHERE KeeperName = @KeeperName";
        /// <summary>
        /// Readers in GetTags take index 0 as ID, 1 as Name and 2 as Code, so the column order here
        /// must stay.
        /// </summary>
        private const string SelectTags = "SELECT IDtag, Name, Code FROM Tag";
        private const string SelectTagsODB = "SELECT IDtag, Name, Code FROM ODBTag";
        private const string SelectTagsWhere = "SELECT IDTag, Name, Code FROM Tag WHERE IDKeeper = @IDKeeper";
        private const string SelectTagsWhereODB = "SELECT IDTag, Name, Code FROM ODBTag WHERE IDKeeper = @IDKeeper";

        /// <summary>
        /// IDlastpoint may be null for a tag that has no points; GetIdLastPoint turns that into -1.
        /// </summary>
        private const string SelectIdLastPoint =
            "SELECT IDlastpoint FROM Tag WHERE IDTag = @IDTag AND IDKeeper = @IDKeeper";

        private const string SelectIdLastPointODB =
            "SELECT IDlastpoint FROM ODBTag WHERE IDTag = @IDTag AND IDKeeper = @IDKeeper";

        /// <summary>
        /// Serves both GetKeeperList and the structure check of the Keeper table.
        /// </summary>
        private const string SelectKeepers = "SELECT * FROM Keeper";
        /// <summary>
        /// OBJECT_ID resolves the table name given as a parameter; a count of 0 means the table is
        /// missing.
        /// </summary>
        private const string SelectTableCount = "SELECT COUNT(*) FROM dbo.sysobjects WHERE id = OBJECT_ID(@TableName)";

        /// <summary>
        /// Point readers take columns 0 to 4 as point ID, tag ID, timestamp, WT timestamp and
        /// quality, so the Point table's column order must match that for every SELECT * here.
        /// </summary>
        private const string SelectPointsForTagOnBeginTime =
            "SELECT * FROM Point WHERE IDtag = @IDTag AND Timestamp >= @Timestamp ORDER BY IDPoint ASC";

        private const string SelectPointsForTagOnBegEndTime =
            "SELECT * FROM Point WHERE IDtag = @IDTag AND (@StartTimestamp <= Timestamp AND Timestamp <= @EndTimestamp) ORDER BY IDPoint ASC";

        private const string SelectCountPointsForTagOnBeginTime =
            "SELECT TOP @Count * FROM Point WHERE IDtag = @IDTag AND Timestamp >= @Timestamp ORDER BY IDPoint ASC";

        private const string SelectCountPointsForTagOnBegEndTime =
            "SELECT TOP @Count * FROM Point WHERE IDTag = @IDTag AND Timestamp >= @StartTimestamp AND Timestamp <= @EndTimestamp";

        private const string SelectCountPointsForTagOnBegEndTimeOrder =
            "SELECT TOP @Count * FROM Point WHERE IDTag = @IDTag AND Timestamp >= @StartTimestamp AND Timestamp <= @EndTimestamp ORDER BY IDPoint @SortOrder";

        /// <summary>
        /// Same text as SelectCountPointsForTagOnBegEndTimeOrder; this one is used by GetPoints for
        /// the bordered read.
        /// </summary>
        private const string SelectPoints =
            "SELECT TOP @Count * FROM Point WHERE IDTag = @IDTag AND Timestamp >= @StartTimestamp AND Timestamp <= @EndTimestamp ORDER BY IDPoint @SortOrder";

        private const string SelectPoint = "SELECT * FROM Point WHERE IDPoint = @IDPoint";
        /// <summary>
        /// Highest point ID strictly before the time, i.e. the last point preceding the range; used
        /// by GetMaxPoint.
        /// </summary>
        private const string SelectMaxPoint = "SELECT MAX(IDPoint) FROM Point WHERE IDTag = @IDTag AND Timestamp < @EndTimestamp";
        /// <summary>
        /// Lowest point ID strictly after the time; used by GetMinPoint when no point ID is known
        /// yet.
        /// </summary>
        private const string SelectMinPoint = "SELECT MIN(IDPoint) FROM Point WHERE IDTag = @IDTag AND Timestamp > @StartTimestamp";
        /// <summary>
        /// Lowest point ID greater than a known ID, i.e. the next point of the tag by insertion
        /// order.
        /// </summary>
        private const string SelectMinPointFrom = "SELECT MIN(IDPoint) FROM Point WHERE IDTag = @IDTag AND IDPoint > @IDPoint";

        /// <summary>
        /// Count decides in WriteKeeperProperties whether the property row is updated or inserted.
        /// </summary>
        private const string SelectCountKeepersProperties =
            "SELECT COUNT(*) FROM KeepersProperties WHERE IDKeeper = @IDKeeper AND PropertieName = @PropertieName";

        private const string SelectKeepersProperties = "SELECT * FROM KeepersProperties";

        private const string SelectKeepersPropertiesWhere =
            "SELECT * FROM KeepersProperties WHERE IDKeeper = @IDKeeper";

        /// <summary>
        /// Joins on Tag.IDlastpoint to get the tag's current point; ReadLastPoint reads the columns
        /// by index in the order ID, Quality, Timestamp, TimestampTDS, Code.
        /// </summary>
        private const string SelectLastPoint =
            "SELECT P.IDPoint, P.Quality, P.Timestamp, P.TimestampTDS, T.Code FROM Point AS P INNER JOIN Tag AS T ON P.IDPoint = T.IDlastpoint WHERE T.IDtag = @IDTag";

        private const string SelectPointsX = "SELECT IDattr, Value, EditedValue FROM @TableName WHERE IDpoint = @IDPoint";
        /// <summary>
        /// SET ROWCOUNT caps the rows affected by the DELETE issued after it in the same
        /// transaction batch from Clear.
        /// </summary>
        private const string SetRowCount = "SET ROWCOUNT @ROWCOUNT";

        private const string InsertKeeper =
            "INSERT INTO Keeper(KeeperName) VALUES(@KeeperName) SELECT @@IDENTITY AS 'Identity'";

        private const string InsertAttribute =
            "INSERT INTO Attribute (IDtag, Name, Trend, Type) VALUES (@IDTag, @Name, @Trend, @Type) SELECT @@IDENTITY AS 'Identity'";

        private const string InsertAttributeODB =
            "INSERT INTO ODBAttribute (IDtag, Name, Trend, Type) VALUES (@IDTag, @Name, @Trend, @Type) SELECT @@IDENTITY AS 'Identity'";

        private const string InsertTagQ =
            "INSERT INTO Tag (Name, Code, IDKeeper) VALUES (@Name, @Code, @IDKeeper) SELECT @@IDENTITY AS 'Identity'";

        private const string InsertTagQODB =
            "INSERT INTO ODBTag (Name, Code, IDKeeper) VALUES (@Name, @Code, @IDKeeper) SELECT @@IDENTITY AS 'Identity'";

        private const string InsertPointQ =
            "INSERT INTO Point (IDtag, Timestamp, TimestampTDS, Quality) VALUES (@IDTag,@Timestamp,@TimestampWT,@Quality) SELECT @@IDENTITY AS 'Identity'";

        private const string InsertPointQODB =
            "INSERT INTO ODBPoint (IDtag, Timestamp, TimestampTDS, Quality) VALUES (@IDTag,@Timestamp,@TimestampWT,@Quality) SELECT @@IDENTITY AS 'Identity'";

        /// <summary>
        /// Used only when GetKeepersPropertiesCount finds no existing row for the name.
        /// </summary>
        private const string InsertQuery =
            "INSERT INTO KeepersProperties (IDKeeper, PropertieName, PropertieValue) VALUES(@IDKeeper, @PropertieName, @PropertieValue);";

        /// <summary>
        /// Value and EditedValue start equal; ModifyPoints later changes only EditedValue through
        /// UpdateAttr.
        /// </summary>
        private const string InsertIntoAttribute =
            "INSERT INTO @TableName (IDattr, IDpoint, Timestamp, Code, Value, EditedValue) VALUES(@IDattr,@IDPoint,@Timestamp,@Code,@Value,@Value)";

        private const string UpdateAttribute = "UPDATE Attribute SET Trend = @Trend, Type = @Type WHERE IDattr = @IDattr";

        private const string UpdateAttributeODB =
            "UPDATE ODBAttribute SET Trend = @Trend, Type = @Type WHERE IDattr = @IDattr";

        private const string UpdateTag = "UPDATE Tag SET Code = @Code WHERE IDtag = @IDTag";
        private const string UpdateTagODB = "UPDATE ODBTag SET Code = @Code WHERE IDtag = @IDTag";

        private const string UpdateQuery =
            "UPDATE KeepersProperties SET PropertieValue = @PropertieValue WHERE IDKeeper = @IDKeeper AND PropertieName = @PropertieName";

        /// <summary>
        /// Changes EditedValue but leaves the originally written Value in place.
        /// </summary>
        private const string UpdateAttr =
                "UPDATE @TableName SET Timestamp = @Timestamp, Code = @Code, EditedValue = @Value WHERE IDpoint = @IDPoint AND IDattr = @IDattr"
            ;

        /// <summary>
        /// Rewrites the point row in place, used both for edits and for the no-trend write path.
        /// </summary>
        private const string UpdatePointX =
                "UPDATE Point SET Timestamp = @Timestamp, TimestampTDS = @TimestampWT, Quality = @Quality WHERE IDpoint = @IDPoint"
            ;

        private const string UpdatePointXODB =
                "UPDATE ODBPoint SET Timestamp = @Timestamp, TimestampTDS = @TimestampWT, Quality = @Quality WHERE IDpoint = @IDPoint"
            ;

        /// <summary>
        /// Moves the tag's last-point pointer; DeletePoints never removes the point this column
        /// names.
        /// </summary>
        private const string UpdateTagIDlastpoint = "UPDATE Tag SET IDlastpoint = @IDPoint WHERE IDtag = @IDTag";

        private const string UpdateTagIDlastpointODB =
            "UPDATE ODBTag SET IDlastpoint = @IDPoint WHERE IDtag = @IDTag";

        private const string UpdateAttributeX =
            "UPDATE @TableName SET Timestamp = @Timestamp, Value = @Value, EditedValue = @Value, IDpoint = @IDPoint WHERE IDpoint = @IDTag AND IDattr = @IDattr";

        /// <summary>
        /// Deletes this keeper's points whose TimestampTDS is older than the cutoff, keeping the
        /// point each tag names as its last; value rows go with them through the ON DELETE CASCADE
        /// keys. A tag whose IDLastPoint is NULL makes the &lt;&gt; test unknown, so its points are
        /// not deleted.
        /// </summary>
        private const string DeletePoints =
            "DELETE FROM Point FROM Point AS P INNER JOIN Tag AS T ON T.IDTag = P.IDTag WHERE P.TimestampTDS < @TimestampWT AND P.IDtag IN (SELECT IDTag FROM Tag WHERE IDKeeper = @IDKeeper) AND T.IDLastPoint <>  P.IDPoint";

        private const string DeleteOdbPoints =
            "DELETE FROM ODBPoint FROM ODBPoint AS P INNER JOIN ODBTag AS T ON T.IDTag = P.IDTag WHERE P.TimestampTDS < @TimestampWT AND P.IDtag IN (SELECT IDTag FROM ODBTag WHERE IDKeeper = @IDKeeper) AND T.IDLastPoint <>  P.IDPoint";

        /// <summary>
        /// Keeper tables are created before the properties foreign key so the key can reference an
        /// existing table.
        /// </summary>
        private readonly string[] CreateTablesCommands = new[]
                                                             {
                                                                 SQLQueryText11.CreateKeeperTable,
                                                                 SQLQueryText11.CreateKeeperPropertiesTable,
                                                                 "ALTER TABLE KeepersProperties ADD CONSTRAINT FK_KeepersProperties_Keeper FOREIGN KEY (IDKeeper) REFERENCES Keeper (IDKeeper)"
                                                             };

        /// <summary>
        /// Templates where {0} becomes an empty string for the main tables or the ODB prefix for
        /// the second set. Tables are listed before constraints because Tag and Point reference
        /// each other; value rows cascade when their attribute or point is deleted, while Tag to
        /// Point uses NO ACTION.
        /// </summary>
        private readonly string[] CreateTablesCommandsP = new[]
                                                              {
                                                                  SQLQueryText11.CreateTagTable,
                                                                  SQLQueryText11.CreateAttributeTable,
                                                                  SQLQueryText11.CreatePointTable,
                                                                  SQLQueryText11.CreateValueIntTable,
                                                                  SQLQueryText11.CreateValueFloatTable,
                                                                  SQLQueryText11.CreateValueStringTable,
                                                                  SQLQueryText11.CreateValueDateTimeTable,
                                                                  "ALTER TABLE {0}Tag ADD CONSTRAINT FK_{0}Tag_Keepers FOREIGN KEY (IDKeeper) REFERENCES Keeper (IDKeeper) ON DELETE CASCADE",
                                                                  "ALTER TABLE {0}Attribute ADD CONSTRAINT FK_{0}Attribute_{0}Tag FOREIGN KEY (IDtag) REFERENCES {0}Tag (IDtag)",
                                                                  "ALTER TABLE {0}Point ADD CONSTRAINT FK_{0}Point_{0}Tag FOREIGN KEY (IDtag) REFERENCES {0}Tag (IDtag)",
                                                                  "ALTER TABLE {0}Tag ADD CONSTRAINT FK_{0}Tag_{0}Point FOREIGN KEY (IDlastpoint) REFERENCES {0}Point (IDpoint) ON DELETE NO ACTION",
                                                                  "ALTER TABLE {0}ValueDateTime ADD CONSTRAINT FK_{0}ValueDateTime_{0}Attribute FOREIGN KEY (IDattr) REFERENCES {0}Attribute (IDattr) ON DELETE CASCADE",
                                                                  "ALTER TABLE {0}ValueDateTime ADD CONSTRAINT FK_{0}ValueDateTime_{0}Point FOREIGN KEY (IDpoint) REFERENCES {0}Point (IDpoint) ON DELETE CASCADE",
                                                                  "ALTER TABLE {0}ValueFloat ADD CONSTRAINT FK_{0}ValueFloat_{0}Attribute FOREIGN KEY (IDattr) REFERENCES {0}Attribute (IDattr) ON DELETE CASCADE",
                                                                  "ALTER TABLE {0}ValueFloat ADD CONSTRAINT FK_{0}ValueFloat_{0}Point FOREIGN KEY (IDpoint) REFERENCES {0}Point (IDpoint) ON DELETE CASCADE",
                                                                  "ALTER TABLE {0}ValueInt ADD CONSTRAINT FK_{0}ValueInt_{0}Attribute FOREIGN KEY (IDattr) REFERENCES {0}Attribute (IDattr) ON DELETE CASCADE",
                                                                  "ALTER TABLE {0}ValueInt ADD CONSTRAINT FK_{0}ValueInt_{0}Point FOREIGN KEY (IDpoint) REFERENCES {0}Point (IDpoint) ON DELETE CASCADE",
                                                                  "ALTER TABLE {0}ValueString ADD CONSTRAINT FK_{0}ValueString_{0}Attribute FOREIGN KEY (IDattr) REFERENCES {0}Attribute (IDattr) ON DELETE CASCADE",
                                                                  "ALTER TABLE {0}ValueString ADD CONSTRAINT FK_{0}ValueString_{0}Point FOREIGN KEY (IDpoint) REFERENCES {0}Point (IDpoint) ON DELETE CASCADE"
                                                              };

        /// <summary>
        /// Set by LoadSettings to whether either keeping depth is positive; CleanDB and WritePoint
        /// skip trimming when it is false.
        /// </summary>
        private bool m_canDelete = true;
        /// <summary>
        /// Set only by LoadSettings; every TwoDBMode test below decides whether the ODB tables are
        /// read, written, checked or created.
        /// </summary>
        private KeeperWorkMode m_workMode;
        /// <summary>
        /// -1 means no keeper registered; CheckKeeperId and Clear test for that value.
        /// </summary>
        private int m_keeperID;
        /// <summary>
        /// Keeping depths in days, subtracted from the current UTC time in Clear to get the delete
        /// cutoff.
        /// </summary>
        private int m_keepingDepth;
        private int m_keepingDepthOdb;
        /// <summary>
        /// Name-to-tag caches filled by PrepareForInsertTags and consulted by InsertTag to choose
        /// between insert and update.
        /// </summary>
        private Dictionary<string, KeeperTag> m_keeperTags;
        private Dictionary<string, KeeperTag> m_odbKeeperTags;
        private readonly MsSqlDbHelper m_dbHelper;

        public MSSQLWTStorage11()
        {
            // -1 marks the keeper as unregistered until RegisterDataKeeper runs.
            m_keeperID = -1;
            m_dbHelper = new MsSqlDbHelper();
        }

        #region IWTStorage Members

        /// <summary>
        /// Строка подключения к хранилищу
        /// </summary>
        public string ConnectionString
        {
            get { return m_dbHelper.ConnectionString; }
            set { m_dbHelper.ConnectionString = value; }
        }

        /// <summary>
        /// Инициализирует работу с хранилищем
        /// </summary>
        /// <param name="connectionString">Строка подключения</param>
        /// <param name="settings">Конфигурация</param>
        public void Initialize(string connectionString, string settings)
        {
            // The connection is set up before the settings are validated, so an empty settings
            // string fails after the helper has already been initialized.
            Initialize(connectionString);
            Constraints.CheckNotNullOrEmpty(settings, "settings");
            LoadSettings(settings);
        }

        /// <summary>
        /// Инициализирует работу с хранилищем
        /// </summary>
        /// <param name="connectionString">Строка подключения</param>
        public void Initialize(string connectionString)
        {
            m_dbHelper.Initialize(connectionString);
        }

        /// <summary>
        /// Создает базу данных хранилища
        /// </summary>
        public void CreateDB()
        {
            // IsDataBaseExist(true) creates a missing database and then returns true, so
            // CreateTables runs whenever no exception was thrown; it does not skip tables that
            // already exist.
            if (IsDataBaseExist(true))
            {
                CreateTables();
            }
        }

        /// <summary>
        /// Проверяет наличие БД хранилища
        /// </summary>
        /// <param name="canCreate">Возможно создать базу данных для хранилища?</param>
        /// <returns></returns>
        public bool CheckDB(out bool canCreate)
        {
            // Missing database: nothing to check, and it can be created.
            if (!IsDataBaseExist(false))
            {
                canCreate = true;
                return false;
            }
            // CheckTables reports through allTable whether at least one expected table exists.
            bool allTable;
            if (!CheckTables(out allTable))
            {
                // Tables can be created only when none exist; a partial set gives canCreate false.
                // Example: only Keeper present gives allTable true, so canCreate is false.
                canCreate = !allTable;
                return false;
            }
            canCreate = false;
            // Every table is present, so the result depends on the column and type check alone.
            return CheckTableStructure();
        }

        /// <summary>
        /// Инициализирует подключение к хранилищу, для которого осуществляется проверка структуры данных.
        /// </summary>
        /// <param name="connectionString">Строка подключения.</param>
        /// <returns>Возвращает true, если хранилище данных содержит все необходимые объекты; в противном случае false.</returns>
        public bool CheckStructure(string connectionString)
        {
            // Re-initializes the shared helper, so calls made afterwards also use this connection
            // string.
            m_dbHelper.Initialize(connectionString);
            bool canCreate;
            return CheckDB(out canCreate);
        }

        /// <summary>
        /// Инициализирует подключение к хранилищу, для которого осуществляется проверка структуры данных.
        /// </summary>
        /// <param name="connectionString">Строка подключения</param>
        /// <exception cref="ApplicationException">Исключение формируется, случае если структура не соответствует случаю описанному методом <see cref="IWTStorage.CheckStructure(string)"/></exception>
        public void CheckSimpleStructure(string connectionString)
        {
            m_dbHelper.Initialize(connectionString);
            bool canCreate;
            var result = CheckDB(out canCreate);
            if (!result)
                throw new ApplicationException("БД не соответствует схеме WT 1.1");
        }

        /// <summary>
        /// Чистит БД WT
        /// </summary>
        public void CleanDB()
        {
            // False when both keeping depths are 0, so nothing is ever trimmed.
            if (!m_canDelete) return;
            // Clear produces the SET ROWCOUNT and DELETE pairs; running them in one transaction
            // keeps each row limit tied to the delete that follows it.
            m_dbHelper.ExecuteTransaction(Clear(DeletePointNumber));
        }

        /// <summary>
        /// Регистрирует приложение работающее с хранилищем
        /// </summary>
        /// <param name="keeperId">ID приложения</param>
        public void RegisterDataKeeper(Guid keeperId)
        {
            // Looks up the GUID first and inserts the keeper only when no row exists, so
            // registering the same GUID again reuses its ID.
            var id = GetKeeperId(keeperId);
            if (m_dbHelper.CheckValueNull(id))
            {
                var parameters = new[] {new SqlParameterInfo(KeeperNameParameterName, SqlDbType.UniqueIdentifier, keeperId)};
                id = m_dbHelper.ExecuteScalar(InsertKeeper, parameters);
            }
            // The stored ID is what tag inserts, property writes and point trimming use from now
            // on.
            m_keeperID = Convert.ToInt32(id);
        }

        /// <summary>
        /// Возвращает уникальный идентификатор приложения
        /// </summary>
        /// <param name="keeperId">ID приложения</param>
        /// <returns>Идентификатор приложения</returns>
        /// <exception cref="NotFoundException">Приложение приложения не найдено</exception>
        public int GetKeeper(Guid keeperId)
        {
            // Same lookup as RegisterDataKeeper but without inserting; an unknown GUID throws
            // NotFoundException.
            object id = GetKeeperId(keeperId);
            if (m_dbHelper.CheckValueNull(id))
                throw new NotFoundException(String.Format("Keeper {0} not found", keeperId));
            return Convert.ToInt32(id);
        }

        public IDictionary<Guid, int> GetKeeperList()
        {
            // Dictionary.Add throws on a repeated GUID, and the casts require KeeperName to read
            // as Guid and IDKeeper as int.
            DataSet dataSet = m_dbHelper.FillDataSet(SelectKeepers);
            var resultDictionary = new Dictionary<Guid, int>();
            foreach (DataRow dataRow in dataSet.Tables[0].Rows)
            {
                resultDictionary.Add((Guid) dataRow["KeeperName"], (int) dataRow["IDKeeper"]);
            }
            return resultDictionary;
        }

        /// <summary>
        /// Подготовливает БД для добавления тегов (вызывается перед вызовами InsertTag)
        /// </summary>
        public void PrepareForInsertTags()
        {
            // m_keeperID stays at -1 until RegisterDataKeeper runs, so this check guards that
            // order.
            Constraints.CheckParamPositive(m_keeperID);

            // Loads the keeper's tags with their attributes from the main tables and indexes them
            // by name; two tags with the same name would make Add throw.
            List<KeeperTag> keeperTags = GetKeeperTags(m_keeperID, false);
            m_keeperTags = new Dictionary<string, KeeperTag>(keeperTags.Count);
            foreach (KeeperTag keeperTag in keeperTags)
            {
                m_keeperTags.Add(keeperTag.Name, keeperTag);
            }

            // The ODB cache is built only in TwoDBMode; in the other mode it is left untouched and
            // InsertTag does not read it.
            switch (m_workMode)
            {
                case KeeperWorkMode.TwoDBMode:
                    {
                        List<KeeperTag> keeperTagsOdb = GetKeeperTags(m_keeperID, true);
                        m_odbKeeperTags = new Dictionary<string, KeeperTag>(keeperTagsOdb.Count);
                        for (int i = 0; i < keeperTagsOdb.Count; i++)
                        {
                            m_odbKeeperTags.Add(keeperTagsOdb[i].Name, keeperTagsOdb[i]);
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// Добавляет новый тег
        /// </summary>
        /// <param name="savedTag">Добавляемый тег</param>
        /// <returns>true - успешно, false - в противном случае</returns>
        /// <exception cref="ArgumentNullException">savedTag == null</exception>
        /// <exception cref="System.ApplicationException">Вызван перед методом PrepareForInsertTags</exception>
        public bool InsertTag(KeeperTag savedTag)
        {
            Constraints.CheckNotNull(savedTag, "savedTag");
            // Fails when PrepareForInsertTags has not filled the cache yet.
            Constraints.CheckNotNull(m_keeperTags, "m_keeperTags");
            CheckKeeperId();

            // Main tables are written first, then the ODB tables with the same savedTag. Both
            // calls store IDs into savedTag and its attributes, so in TwoDBMode the IDs left
            // afterwards are the ODB ones. The caches are not updated here and still reflect the
            // tags loaded by PrepareForInsertTags.
            InsertTagWith(m_keeperTags, savedTag);

            if (m_workMode == KeeperWorkMode.TwoDBMode)
            {
                if (m_odbKeeperTags == null)
                {
                    // Reached when the mode is TwoDBMode but the ODB cache was never built.
                    throw new ApplicationException();
                }
                InsertTagWith(m_odbKeeperTags, savedTag, true);
            }

            return true;
        }

        /// <summary>
        /// Возвращает всех зарегистрированны теги
        /// </summary>
        /// <returns>Перечисление тегов</returns>
        public IEnumerable<KeeperTag> GetTagsEnumerator()
        {
            // GetTags returns a list, so the attributes added by FillTagAttribute stay on the same
            // objects that are returned. Only the main tables are read, for every keeper.
            IEnumerable<KeeperTag> tags = GetTags();
            foreach (KeeperTag keeperTag in tags)
            {
                FillTagAttribute(keeperTag);
            }
            return tags;
        }

        /// <summary>
        /// Возвращает все зарегистрированны теги для указанного приложения
        /// </summary>
        /// <param name="keeperId">ID приложения</param>
        /// <returns>Перечисление тегов</returns>
        public IEnumerable<KeeperTag> GetTagsEnumerator(int keeperId)
        {
            // Because the method is an iterator, this check and the query run only when the caller
            // starts enumerating.
            Constraints.CheckParamPositive(keeperId);

            foreach (KeeperTag keeperTag in GetKeeperTags(keeperId, false))
            {
                yield return keeperTag;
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
        /// Записывает точки в хранилище
        /// </summary>
        /// <param name="points">Точки</param>
        /// <returns>Записанные тендом точки</returns>
        public WriteResult WritePoint(List<StorageSavedData> points)
        {
            // A null list throws; an empty one returns Done without opening a connection.
            Constraints.CheckNotNull(points, "points");
            if (points.Count == 0)
                return WriteResult.Done;

            var returnedData = new List<StorageSavedData>();

            try
            {
                // One connection is opened for the whole batch; each item still gets its own
                // transaction in the private WritePoint.
                using (var sqlConnection = m_dbHelper.OpenConnection(600))
                {
                    // AddRange enumerates the Where at once, so every item is written to the main
                    // tables here and the ones that failed are collected.
                    returnedData.AddRange(
                        points.Where(savedData => WritePoint(false, sqlConnection, savedData) == false));

                    // The ODB write is attempted for every item, including ones that failed on the
                    // main tables, but an item is recorded as failed only once.
                    if (m_workMode == KeeperWorkMode.TwoDBMode)
                        returnedData.AddRange(
                            points.Where(
                                savedData =>
                                WritePoint(true, sqlConnection, savedData) == false && returnedData.Contains(savedData) ==
                                false));

                    // Trimming uses the batch size as its row limit. Example: 20 items give a main
                    // limit of 20 and an ODB limit of 100, the ODB minimum set in Clear. A
                    // DbException here is logged and does not change the result.
                    if (m_canDelete)
                    {
                        try
                        {
                            m_dbHelper.ExecuteTransaction(Clear(points.Count));
                        }
                        catch (DbException e)
                        {
                            DBEnvironment.Instance.WriteException(e);
                        }
                    }
                }
            }
            catch (DBConnectionErrorException)
            {
                // Returned before the list is touched, so the caller still holds every item it
                // passed in.
                return WriteResult.ConnectionError;
            }

            // The caller's list is replaced with the failed items only. Example: 5 items with 2
            // failures leaves 2 items and returns SQLExecuteError, ready for a retry.
            points.Clear();
            points.AddRange(returnedData);

            return returnedData.Any() ? WriteResult.SQLExecuteError : WriteResult.Done;
        }

        /// <summary>
        /// Возвращает точки с указанного времени
        /// </summary>
        /// <param name="tagId">Уникальный идентификатор тега</param>
        /// <param name="beginTime">Начало периода</param>
        /// <returns>Сохраненные точки атрибутов тега</returns>
        public IEnumerable<StorageSavedPoint> ReadPoints(int tagId, DateTime beginTime)
        {
            var arrayParameters = new[]
                                      {
                                          new SqlParameterInfo(IdTagParameterName, SqlDbType.Int, tagId),
                                          new SqlParameterInfo(TimestampParameterName, SqlDbType.DateTime, beginTime)
                                      };
            // Points from beginTime inclusive, ordered by ID; the helper ReadPoints then adds each
            // point's attribute values.
            return ReadPoints(SelectPointsForTagOnBeginTime, arrayParameters);
        }

        /// <summary>
        /// Возвращает точки за указанный период
        /// </summary>
        /// <param name="tagId">Уникальный идентификатор тега</param>
        /// <param name="beginTime">Начало периода</param>
        /// <param name="endTime">Конец периода</param>
        /// <returns>Возвращает точки</returns>
        public IEnumerable<StorageSavedPoint> ReadPoints(int tagId, DateTime beginTime, DateTime endTime)
        {
            var arrayParameters = new[]
                                      {
                                          new SqlParameterInfo(IdTagParameterName, SqlDbType.Int, tagId),
                                          new SqlParameterInfo(StartTimestampParameterName, SqlDbType.DateTime, beginTime),
                                          new SqlParameterInfo(EndTimestampParameterName, SqlDbType.DateTime, endTime)
                                      };

            // Both bounds are inclusive.
            return ReadPoints(SelectPointsForTagOnBegEndTime, arrayParameters);
        }

        /// <summary>
        /// Возвращает указанное количество записей с указанного метода
        /// </summary>
        /// <param name="tagId">Уникальный идентификатор тега</param>
        /// <param name="beginTime">Начало периода</param>
        /// <param name="count">Количество записей</param>
        /// <returns>Возвращает точки</returns>
        public IEnumerable<StorageSavedPoint> ReadPoints(int tagId, DateTime beginTime, int count)
        {
            var arrayParameters = new[]
                                      {
                                          new SqlParameterInfo(CountParameterName, SqlDbType.Int, count),
                                          new SqlParameterInfo(IdTagParameterName, SqlDbType.Int, tagId),
                                          new SqlParameterInfo(TimestampParameterName, SqlDbType.DateTime, beginTime)
                                      };
            // Count is an int, so the text put in place of @Count is only its digits and an
            // optional minus sign.
            string query = SelectCountPointsForTagOnBeginTime.Replace(CountParameterName, count.ToString());
            return ReadPoints(query, arrayParameters);
        }

        /// <summary>
        /// Возвращает указанное количество записей за указанный период
        /// </summary>
        /// <param name="tagId">Уникальный идентификатор тега</param>
        /// <param name="beginTime">Начало периода</param>
        /// <param name="endTime">Конец периода</param>
        /// <param name="count">Количество записей</param>
        /// <returns>Возвращает точки</returns>
        public IEnumerable<StorageSavedPoint> ReadPoints(int tagId, DateTime beginTime, DateTime endTime, int count)
        {
            var arrayParameters = new[]
                                      {
                                          new SqlParameterInfo(CountParameterName, SqlDbType.Int, count),
                                          new SqlParameterInfo(IdTagParameterName, SqlDbType.Int, tagId),
                                          new SqlParameterInfo(StartTimestampParameterName, SqlDbType.DateTime, beginTime),
                                          new SqlParameterInfo(EndTimestampParameterName, SqlDbType.DateTime, endTime)
                                      };
            // The query has no ORDER BY, so the subset TOP returns is not fixed.
            string query = SelectCountPointsForTagOnBegEndTime.Replace(CountParameterName, count.ToString());
            return ReadPoints(query, arrayParameters);
        }

        /// <summary>
        /// Возвращает указанное количество записей за указанный период с указанной сортировкой
        /// </summary>
        /// <param name="tagId">Уникальный идентификатор тега</param>
        /// <param name="beginTime">Начало периода</param>
        /// <param name="endTime">Конец периода</param>
        /// <param name="count">Количество записей</param>
        /// <param name="order">Порядок сортировки</param>
        /// <returns>Возвращает точки</returns>
        public IEnumerable<StorageSavedPoint> ReadPoints(int tagId, DateTime beginTime, DateTime endTime, int count, SortOrder order)
        {
            // Only Descending maps to DESC; any other SortOrder value, including Unspecified,
            // reads ascending.
            string sortOrder = order == SortOrder.Descending ? "DESC" : "ASC";
            var arrayParameters = new[]
                                      {
                                          new SqlParameterInfo(CountParameterName, SqlDbType.Int, count),
                                          new SqlParameterInfo(IdTagParameterName, SqlDbType.Int, tagId),
                                          new SqlParameterInfo(StartTimestampParameterName, SqlDbType.DateTime, beginTime),
                                          new SqlParameterInfo(EndTimestampParameterName, SqlDbType.DateTime, endTime),
                                          new SqlParameterInfo(SortOrderParameterName, SqlDbType.NVarChar, sortOrder)
                                      };
            // Both the count and the sort keyword are written into the text; the bound parameters
            // of the same names are not referenced by the resulting statement.
            string query = SelectCountPointsForTagOnBegEndTimeOrder.Replace(CountParameterName, count.ToString())
                .Replace(SortOrderParameterName, sortOrder);
            return ReadPoints(query, arrayParameters);
        }

        /// <summary>
        /// Возвращает указанное количество записей за указанный период с указанной сортировкой и возможностью взять граничные записи за границы отрезка
        /// </summary>
        /// <param name="tagId">Уникальный идентификатор тега</param>
        /// <param name="beginTime">Начало периода</param>
        /// <param name="endTime">Конец периода</param>
        /// <param name="count">Количество записей</param>
        /// <param name="order">Порядок сортировки</param>
        /// <param name="captureBorder">Графичные записи за границы периода</param>
        /// <returns>Возвращает точки</returns>
        public IEnumerable<StorageSavedPoint> ReadPoints(int tagId, DateTime beginTime, DateTime endTime, int count, SortOrder order, bool captureBorder)
        {
            // With captureBorder the result is framed by the point just before the range and the
            // point just after what was read. Example, ascending: border point 7, range points 8,
            // 9, 10, next point 11 gives 7, 8, 9, 10, 11. Descending gives 11, 10, 9, 8, 7.
            // Swapped bounds still work because the earlier and later times are picked with
            // comparisons.
            var savedPoints = new List<StorageSavedPoint>();
            if (captureBorder)
            {
                /*Берем верхний битый атрибут*/
                DateTime maxTime = beginTime > endTime ? endTime : beginTime;
                StorageSavedPoint maxPoint = GetMaxPoint(tagId, maxTime);
                if (maxPoint != null)
                {
                    savedPoints.Add(maxPoint);
                }
            }


            int index = 0;
            // Ascending results go after the leading border point; descending ones go in front of
            // it so it ends up last.
            if (order != SortOrder.Descending) index = savedPoints.Count;

            // GetPoints is lazy; InsertRange enumerates it here, running the query.
            savedPoints.InsertRange(index, GetPoints(tagId, beginTime, endTime, count, order));

            if (captureBorder)
            {
                /*Берем нижний битый атрибут */
                DateTime maxTime = beginTime > endTime ? beginTime : endTime;
                // -1 tells GetMinPoint that nothing was collected, so it searches by time after
                // the later bound instead of by ID.
                long pointId = -1;
                if (savedPoints.Count > 0)
                {
                    // The newest collected point sits first when descending and last when
                    // ascending; the trailing border is the next point ID after it, which is not
                    // filtered by time.
                    pointId = order == SortOrder.Descending
                                  ? savedPoints[0].ID
                                  : savedPoints[savedPoints.Count - 1].ID;
                }
                StorageSavedPoint minPoint = GetMinPoint(tagId, maxTime, pointId);
                if (minPoint != null)
                {
                    if (order == SortOrder.Descending) savedPoints.Insert(0, minPoint);
                    else savedPoints.Add(minPoint);
                }
            }

            // The method is an iterator, so every query above runs only when enumeration starts;
            // ReadPoint then adds attribute values to each point.
            foreach (StorageSavedPoint savedPoint in savedPoints)
            {
                yield return ReadPoint(savedPoint);
            }
        }

        /// <summary>
        /// Returns null through FirstOrDefault when the tag has no last point. Code comes from the
        /// Tag row, and the casts require Quality to read as double and both timestamps as
        /// DateTime.
        /// </summary>
        public StorageSavedPoint ReadLastPoint(int tagId)
        {
            var arrayParameters = new[]
                                      {
                                          new SqlParameterInfo(IdTagParameterName, SqlDbType.Int, tagId)
                                      };
            return (from fields in m_dbHelper.ExecuteReader(SelectLastPoint, arrayParameters)
                    select new StorageSavedPoint((long) fields[0])
                               {
                                   TagID = tagId,
                                   Quality = (double) fields[1],
                                   TimeStamp = (DateTime) fields[2],
                                   TimeStampWT = (DateTime) fields[3],
                                   Code = (string) fields[4]
                               }
                    into savedPoint
                    select ReadPoint(savedPoint)).FirstOrDefault();
        }

        /// <summary>
        /// Yields one entry per ID, in input order, with null for tags that have no last point.
        /// </summary>
        public IEnumerable<StorageSavedPoint> ReadLastPoint(ICollection<int> tagIds)
        {
            foreach (int tagId in tagIds)
            {
                yield return ReadLastPoint(tagId);
            }
        }

        public bool ModifyPoint(StorageSavedPoint point)
        {
            // Wraps the point in a list so a single edit takes the same transactional path as a
            // batch.
            return ModifyPoints(new List<StorageSavedPoint> {point});
        }

        public bool ModifyPoints(ICollection<StorageSavedPoint> points)
        {
            // Every point and attribute update is run in one serializable transaction; in
            // TwoDBMode the ODB commands use the same point and attribute IDs as the main ones.
            return m_dbHelper.ExecuteTransaction(IsolationLevel.Serializable, UpdatePoints(points));
        }

        public void WriteKeeperProperties(IDictionary<string, string> options)
        {
            // Each property takes a count query and then an update or insert for this keeper, so
            // existing names are overwritten and new ones added.
            CheckKeeperId();
            foreach (string name in options.Keys)
            {
                string val = options[name];
                var listParam = new[]
                                    {
                                        new SqlParameterInfo(PropertieValueParameterName, SqlDbType.NVarChar, val),
                                        new SqlParameterInfo(IdKeeperParameterName, SqlDbType.Int, m_keeperID),
                                        new SqlParameterInfo(PropertieNameParameterName, SqlDbType.NVarChar, name)
                                    };
                m_dbHelper.ExecuteNonQuery(GetKeepersPropertiesCount(name) > 0 ? UpdateQuery : InsertQuery, listParam);
            }
        }

        public IDictionary<string, string> ReadKeeperProperties(ICollection<string> propertiesName)
        {
            CheckKeeperId();
            // Reads the properties of the keeper registered on this instance.
            return ReadKeeperProperties(m_keeperID, propertiesName);
        }

        public IDictionary<string, string> ReadKeeperProperties(int keeperId, ICollection<string> propertiesName)
        {
            Constraints.CheckParamPositive(keeperId);
            Constraints.CheckNotNull(propertiesName, "propertiesName");

            var resultDictionary = new Dictionary<string, string>();
            // The copy lets found names be removed without touching the caller's collection;
            // removal also means a second row with the same name is ignored instead of making Add
            // throw.
            var propertiesNameList = new List<string>(propertiesName);

            var parameters = new[]
                                 {
                                     new SqlParameterInfo(IdKeeperParameterName, SqlDbType.Int, keeperId)
                                 };

            using (DataSet dataSet = m_dbHelper.FillDataSet(SelectKeepersPropertiesWhere, parameters))
            {
                DataRowCollection rows = dataSet.Tables[0].Rows;
                foreach (DataRow row in rows)
                {
                    string name = row["PropertieName"].ToString();
                    if (propertiesNameList.Contains(name))
                    {
                        resultDictionary.Add(name, row["PropertieValue"].ToString());
                        propertiesNameList.Remove(name);
                    }
                }
                // Example: asking for A and B when only A is stored throws NotFoundException
                // naming B. With several missing, only the first is named.
                if (propertiesNameList.Count > 0)
                {
                    throw new NotFoundException(String.Format("Parameter {0} not found", propertiesNameList[0]));
                }
            }
            return resultDictionary;
        }

        public DateTime GetDateTimeNextStartCleanDb()
        {
            throw new NotImplementedException(String.Format(Strings.NotImplementedMethod, "GetDateTimeNextStartCleanDb",
                                                            KeeperVersion));
        }

        #endregion

        #region IWTStorageVersion Members

        public string ReadonlyKeeperVersion
        {
            get { return KeeperVersion; }
        }

        /// <summary>
        /// Returns the same string as ReadonlyKeeperVersion.
        /// </summary>
        public string StorageNumber
        {
            get { return KeeperVersion; }
        }

        public string StorageVersionName
        {
            get { return Strings.StorageVersion11; }
        }

        public bool SupportStorageEditor
        {
            get { return true; }
        }


        public bool SupportSqlConnector
        {
            get { return true; }
        }

        /// <summary>
        /// The new storage has no connection, settings or keeper yet; the caller must initialize
        /// and register it.
        /// </summary>
        public IWTStorage GetStorage()
        {
            return new MSSQLWTStorage11();
        }

        public IWTStorageEditor GetWTStorageEditor()
        {
            return new MSSQLWTStorageEditor11();
        }

        public Control GetSettingsControl()
        {
            return new WTStorage11SettingsControl();
        }

        #endregion

        /// <summary>
        /// Hands the helper pairs of a SELECT and the expected column name to .NET type map for
        /// each table.
        /// </summary>
        private bool CheckTableStructure()
        {
            return m_dbHelper.CheckTableStructure(CheckDataTableStructure());
        }

        /// <summary>
        /// Yields Keeper and KeepersProperties checks first, then the main data tables, and the ODB
        /// tables only in TwoDBMode, matching the table set CheckTables expects.
        /// </summary>
        private IEnumerable<KeyValuePair<string, IEnumerable<KeyValuePair<string, string>>>> CheckDataTableStructure()
        {
            const string idKeeper = "IDKeeper";
            const string intType = "System.Int32";
            const string stringType = "System.String";

            yield return new KeyValuePair<string, IEnumerable<KeyValuePair<string, string>>>(SelectKeepers, new Dictionary<string, string>
                                                                                                                {
                                                                                                                    {idKeeper, intType},
                                                                                                                    {"KeeperName", "System.Guid"}
                                                                                                                });

            yield return new KeyValuePair<string, IEnumerable<KeyValuePair<string, string>>>(SelectKeepersProperties, new Dictionary<string, string>
                                                                                                                          {
                                                                                                                              {idKeeper, intType},
                                                                                                                              {"PropertieName", stringType},
                                                                                                                              {"PropertieValue", stringType}
                                                                                                                          });

            foreach (var keyValuePair in CheckDataTableStructure(false))
            {
                yield return keyValuePair;
            }

            if (m_workMode == KeeperWorkMode.TwoDBMode)
            {
                foreach (var keyValuePair in CheckDataTableStructure(true))
                {
                    yield return keyValuePair;
                }
            }
        }

        /// <summary>
        /// The type strings are .NET full type names, so a column must read back as that CLR type.
        /// Point IDs are 64-bit while tag and attribute IDs are 32-bit, and Trend must read back as
        /// Boolean even though InsertAttributeIntoTable sends it as an Int of 0 or 1.
        /// </summary>
        private static IEnumerable<KeyValuePair<string, IEnumerable<KeyValuePair<string, string>>>> CheckDataTableStructure(bool odb)
        {
            const string idTag = "IDtag";
            const string idKeeper = "IDKeeper";
            const string name = "Name";
            const string code = "Code";
            const string lastPoint = "IDlastpoint";
            const string attr = "IDattr";
            const string trend = "Trend";
            const string type = "Type";
            const string idPoint = "IDpoint";
            const string timestamp = "Timestamp";
            const string tds = "TimestampTDS";
            const string quality = "Quality";
            const string value = "Value";
            const string editedValue = "EditedValue";

            const string intType = "System.Int32";
            const string longType = "System.Int64";
            const string stringType = "System.String";
            const string doubleType = "System.Double";
            const string dateTimeType = "System.DateTime";
            const string boolType = "System.Boolean";

            yield return new KeyValuePair<string, IEnumerable<KeyValuePair<string, string>>>(odb ? SelectTagODB : SelectTag, new Dictionary<string, string>
                                                                                                                                {
                                                                                                                                    {idTag, intType},
                                                                                                                                    {name, stringType},
                                                                                                                                    {idKeeper, intType},
                                                                                                                                    {code, stringType},
                                                                                                                                    {lastPoint, longType}
                                                                                                                                });

            yield return new KeyValuePair<string, IEnumerable<KeyValuePair<string, string>>>(odb ? SelectAttributeODB : SelectAttribute, new Dictionary<string, string>
                                                                                                                                             {
                                                                                                                                                 {attr, intType},
                                                                                                                                                 {idTag, intType},
                                                                                                                                                 {name, stringType},
                                                                                                                                                 {trend, boolType},
                                                                                                                                                 {type, intType}
                                                                                                                                             });

            yield return new KeyValuePair<string, IEnumerable<KeyValuePair<string, string>>>(odb ? SelectTPointODB : SelectTPoint, new Dictionary<string, string>
                                                                                                                                    {
                                                                                                                                        {idPoint, longType},
                                                                                                                                        {idTag, intType},
                                                                                                                                        {timestamp, dateTimeType},
                                                                                                                                        {tds, dateTimeType},
                                                                                                                                        {quality, doubleType}
                                                                                                                                    });

            yield return new KeyValuePair<string, IEnumerable<KeyValuePair<string, string>>>(odb ? SelectValueIntODB : SelectValueInt, new Dictionary<string, string>
                                                                                                                                       {
                                                                                                                                           {attr, intType},
                                                                                                                                           {idPoint, longType},
                                                                                                                                           {timestamp, dateTimeType},
                                                                                                                                           {code, stringType},
                                                                                                                                           {value, intType},
                                                                                                                                           {editedValue, intType}
                                                                                                                                       });

            yield return new KeyValuePair<string, IEnumerable<KeyValuePair<string, string>>>(odb ? SelectValueFloatODB : SelectValueFloat, new Dictionary<string, string>
                                                                                                                                         {
                                                                                                                                             {attr, intType},
                                                                                                                                             {idPoint, longType},
                                                                                                                                             {timestamp, dateTimeType},
                                                                                                                                             {code, stringType},
                                                                                                                                             {value, doubleType},
                                                                                                                                             {editedValue, doubleType}
                                                                                                                                         });

            yield return new KeyValuePair<string, IEnumerable<KeyValuePair<string, string>>>(odb ? SelectValueStringODB : SelectValueString, new Dictionary<string, string>
                                                                                                                                        {
                                                                                                                                            {attr, intType},
                                                                                                                                            {idPoint, longType},
                                                                                                                                            {timestamp, dateTimeType},
                                                                                                                                            {code, stringType},
                                                                                                                                            {value, stringType},
                                                                                                                                            {editedValue, stringType}
                                                                                                                                        });

            yield return new KeyValuePair<string, IEnumerable<KeyValuePair<string, string>>>(odb ? SelectValueDateTimeODB : SelectValueDateTime, new Dictionary<string, string>
                                                                                                                                               {
                                                                                                                                                   {attr, intType},
                                                                                                                                                   {idPoint, longType},
                                                                                                                                                   {timestamp, dateTimeType},
                                                                                                                                                   {code, stringType},
                                                                                                                                                   {value, dateTimeType},
                                                                                                                                                   {editedValue, dateTimeType}
                                                                                                                                               });
        }

        /// <summary>
        /// The out value is true when at least one listed table exists; the return value is true
        /// only when none is missing.
        /// </summary>
        private bool CheckTables(out bool allTablesExists)
        {
            var tableNames =
                new List<string> {"Keeper", "KeepersProperties", "Tag", "Attribute", "Point", "ValueInt", "ValueFloat", "ValueString", "ValueDateTime"};
            if (m_workMode == KeeperWorkMode.TwoDBMode)
            {
                // ODB copies are expected for the data tables but not for Keeper or
                // KeepersProperties, which both modes share.
                string prefix = SQLQueryText11.ODBPrefix;
                foreach (string tableName in new[]
                                                 {
                                                     "Tag",
                                                     "Attribute",
                                                     "Point",
                                                     "ValueInt",
                                                     "ValueFloat",
                                                     "ValueString",
                                                     "ValueDateTime"
                                                 })
                {
                    tableNames.Add(prefix + tableName);
                }
            }

            // IsTablesExist is lazy, so each Contains below runs the existence queries again,
            // stopping at the first match.
            IEnumerable<bool> tableExists = IsTablesExist(tableNames);
            allTablesExists = tableExists.Contains(true);
            return !tableExists.Contains(false);
        }

        private IEnumerable<bool> IsTablesExist(IEnumerable<string> tableNames)
        {
            foreach (string tableName in tableNames)
            {
                var prms = new[]
                               {
                                   new SqlParameterInfo(TableNameParameterName, SqlDbType.NVarChar, tableName)
                               };
                // COUNT(*) comes back as an int, which the cast relies on.
                yield return ((int) m_dbHelper.ExecuteScalar(SelectTableCount, prms)) != 0;
            }
        }

        /// <summary>
        /// The stored procedure script runs first; any failure there is only logged, and table
        /// creation still proceeds.
        /// </summary>
        private void CreateTables()
        {
            try
            {
                // GO is a batch separator that SQL Server does not accept inside a command, so the
                // script is cut into batches on lines holding only GO. The separator needs CRLF
                // line endings around it.
                const string regExp = "\r\nGO\r\n";
                string[] stroredProceduresCommand = GetSqlStoredProcedures().Split(new[] {regExp},
                                                                                       StringSplitOptions.RemoveEmptyEntries);
                // When the script file could not be read, GetSqlStoredProcedures returns an empty
                // string and RemoveEmptyEntries leaves no commands to run.
                m_dbHelper.ExecuteNonQuery(stroredProceduresCommand, null);
            }
            catch (Exception e)
            {
                DataBaseLog.Trace.TraceData(TraceEventType.Error, 0, e);
            }

            // Keeper tables first, because the Tag foreign keys reference Keeper; then main data
            // tables, then ODB tables in TwoDBMode.
            var listCommand = new List<string>();
            listCommand.AddRange(CreateTablesCommands);
            listCommand.AddRange(CreateDataTable(String.Empty));

            if (m_workMode == KeeperWorkMode.TwoDBMode)
            {
                listCommand.AddRange(CreateDataTable(SQLQueryText11.ODBPrefix));
            }
            m_dbHelper.ExecuteNonQuery(listCommand, null);
        }

        /// <summary>
        /// Fills each template's {0} with the prefix; an empty prefix yields the main table names.
        /// </summary>
        private IEnumerable<string> CreateDataTable(string prefixTableName)
        {
            foreach (string t in CreateTablesCommandsP)
            {
                string derivative = t;
                yield return String.Format(derivative, prefixTableName);
            }
        }

        private void InsertAttributeIntoTable(KeeperTagAttribute attribute, int tagId, bool odb = false)
        {
            // IsTrend and Type go in as ints: the bool as 0 or 1 and the enum as its underlying
            // number.
            SqlParameterInfo[] parameterInfos =
                new[]
                    {
                        new SqlParameterInfo(IdTagParameterName, SqlDbType.Int, tagId),
                        new SqlParameterInfo(NameParameterName, SqlDbType.NVarChar, attribute.Name),
                        new SqlParameterInfo(TrendParameterName, SqlDbType.Int, Convert.ToInt32(attribute.IsTrend)),
                        new SqlParameterInfo(TypeParameterName, SqlDbType.Int, Convert.ToInt32(attribute.Type))
                    };

            // The identity returned by the insert becomes the attribute's ID, which later point
            // writes use.
            attribute.ID = Convert.ToInt32(m_dbHelper.ExecuteScalar(odb ? InsertAttributeODB : InsertAttribute,
                                                                    parameterInfos));
        }

        private void UpdateAttributeIntoTable(KeeperTagAttribute attribute, bool odb = false)
        {
            SqlParameterInfo[] parameterInfos =
                new[]
                    {
                        new SqlParameterInfo(TrendParameterName, SqlDbType.Int, Convert.ToInt32(attribute.IsTrend)),
                        new SqlParameterInfo(TypeParameterName, SqlDbType.Int, Convert.ToInt32(attribute.Type)),
                        new SqlParameterInfo(IdAttrParameterName, SqlDbType.Int, attribute.ID)
                    };
            // Only Trend and Type change; the name stays the lookup key.
            m_dbHelper.ExecuteNonQuery(odb ? UpdateAttributeODB : UpdateAttribute, parameterInfos);
        }

        private void InsertTagIntoTable(KeeperTag tag, bool odb = false)
        {
            SqlParameterInfo[] parameterInfos =
                new[]
                    {
                        new SqlParameterInfo(NameParameterName, SqlDbType.NVarChar, tag.Name),
                        new SqlParameterInfo(CodeParameterName, SqlDbType.NVarChar, tag.Code),
                        new SqlParameterInfo(IdKeeperParameterName, SqlDbType.Int, m_keeperID)
                    };
            // Tags are created under the registered keeper from m_keeperID.
            tag.ID = Convert.ToInt32(m_dbHelper.ExecuteScalar(odb ? InsertTagQODB : InsertTagQ, parameterInfos));
            // -1 marks a new tag that has no points yet.
            tag.IdLastPoint = -1;
        }

        private void UpdateTagIntoTable(KeeperTag tag, bool odb = false)
        {
            SqlParameterInfo[] parameterInfos =
                new[]
                    {
                        new SqlParameterInfo(CodeParameterName, SqlDbType.NVarChar, tag.Code),
                        new SqlParameterInfo(IdTagParameterName, SqlDbType.Int, tag.ID)
                    };

            // Only Code is updated; a tag is matched by name, which never changes here.
            m_dbHelper.ExecuteNonQuery(odb ? UpdateTagODB : UpdateTag, parameterInfos);
        }


        private long GetIdLastPoint(int tagId, bool odb = false)
        {
            SqlParameterInfo[] parameterInfos =
                new[]
                    {
                        new SqlParameterInfo(IdTagParameterName, SqlDbType.Int, tagId),
                        new SqlParameterInfo(IdKeeperParameterName, SqlDbType.Int, m_keeperID)
                    };

            object dbNullLastPoint = m_dbHelper.ExecuteScalar(odb ? SelectIdLastPointODB : SelectIdLastPoint,
                                                              parameterInfos);

            // A null result, meaning no last point, is mapped to -1.
            return m_dbHelper.CheckValueNull(dbNullLastPoint) ? -1 : Convert.ToInt64(dbNullLastPoint);
        }

        /// <summary>
        /// New names insert the tag and its attributes marked IsSave. Known names take the stored
        /// ID, update Code when it differs, reload the last point ID, and match attributes by name:
        /// matches keep their ID and are updated only when Type or IsTrend changed, others are
        /// inserted. Stored attributes absent from savedTag are left alone.
        /// </summary>
        private void InsertTagWith(Dictionary<string, KeeperTag> dictionary, KeeperTag savedTag, bool odb = false)
        {
            if (!dictionary.ContainsKey(savedTag.Name))
            {
                InsertTagIntoTable(savedTag, odb);
                foreach (KeeperTagAttribute attribute in savedTag.Attributes)
                {
                    if (attribute.IsSave)
                        InsertAttributeIntoTable(attribute, savedTag.ID, odb);
                }
            }
            else
            {
                KeeperTag keeperTag = dictionary[savedTag.Name];
                savedTag.ID = keeperTag.ID;
                if (!keeperTag.Code.Equals(savedTag.Code))
                {
                    UpdateTagIntoTable(savedTag, odb);
                }

                // Read from the database, not the cache, so the value reflects points written
                // since PrepareForInsertTags.
                savedTag.IdLastPoint = GetIdLastPoint(savedTag.ID, odb);

                foreach (KeeperTagAttribute attribute in savedTag.Attributes)
                {
                    if (attribute.IsSave)
                    {
                        KeeperTagAttribute keeperTagAttribute = keeperTag.GetAttributeByName(attribute.Name);
                        if (keeperTagAttribute != null)
                        {
                            attribute.ID = keeperTagAttribute.ID;
                            if (keeperTagAttribute.Type != attribute.Type ||
                                keeperTagAttribute.IsTrend != attribute.IsTrend)
                                UpdateAttributeIntoTable(attribute, odb);
                        }
                        else
                            InsertAttributeIntoTable(attribute, savedTag.ID, odb);
                    }
                }
            }
        }

        private object GetKeeperId(Guid keeperId)
        {
            // A Guid check runs before the query; the raw scalar is returned so callers decide
            // what a null result means.
            Constraints.CheckNotNullOrEmptyGuid(keeperId, "keeperId");
            var arrayParams = new[]
                                  {
                                      new SqlParameterInfo(KeeperNameParameterName, SqlDbType.UniqueIdentifier, keeperId)
                                  };
            return m_dbHelper.ExecuteScalar(SelectIdKeeper, arrayParams);
        }

        /// <summary>
        /// Возвращает перечисление всех тегов по всем приложениям. Исполльзуется методом GetTagsEnumerator().
        /// </summary>
        /// <returns></returns>
        private IEnumerable<KeeperTag> GetTags(bool odb = false)
        {
            // Reads every tag regardless of keeper into a list, without attributes.
            var keeperTags = new List<KeeperTag>();

            foreach (object[] fields in m_dbHelper.ExecuteReader(odb ? SelectTagsODB : SelectTags, null))
            {
                keeperTags.Add(new KeeperTag
                                   {
                                       ID = (int) fields[0],
                                       Name = (string) fields[1],
                                       Code = (string) fields[2]
                                   });
            }

            return keeperTags;
        }

        /// <summary>
        /// Возвращает перечисление тегов по приложению. Исполльзуется методом GetTagsEnumerator(keeperId).
        /// </summary>
        /// <param name="keeperId">ID приложения</param>
        /// <returns></returns>
        private List<KeeperTag> GetTags(int keeperId, bool odb = false)
        {
            // Same mapping as the overload above, limited to one keeper.
            var keeperTags = new List<KeeperTag>();
            var arrayParams = new[]
                                  {
                                      new SqlParameterInfo(IdKeeperParameterName, SqlDbType.Int, keeperId)
                                  };
            foreach (object[] fields in m_dbHelper.ExecuteReader(odb ? SelectTagsWhereODB : SelectTagsWhere, arrayParams))
            {
                keeperTags.Add(new KeeperTag
                                   {
                                       ID = (int) fields[0],
                                       Name = (string) fields[1],
                                       Code = (string) fields[2]
                                   });
            }
            return keeperTags;
        }

        private void FillTagAttribute(KeeperTag keeperTag, bool odb = false)
        {
            var arrayParams = new[]
                                  {
                                      new SqlParameterInfo(IdTagParameterName, SqlDbType.Int, keeperTag.ID)
                                  };
            // Attributes loaded from the database are marked IsSave, and the stored int is cast
            // straight to KeeperValueType.
            foreach (object[] fields in m_dbHelper.ExecuteReader(odb ? SelectAttributesODB : SelectAttributes, arrayParams))
            {
                KeeperTagAttribute attribute = new KeeperTagAttribute
                                                   {
                                                       ID = (int) fields[0],
                                                       Name = (string) fields[1],
                                                       IsTrend = (bool) fields[2],
                                                       IsSave = true,
                                                       Type = (KeeperValueType) (int) fields[3]
                                                   };
                keeperTag.AddAttribute(attribute);
            }
        }

        /// <summary>
        /// Reads only the main Attribute table, never the ODB copy.
        /// </summary>
        public List<KeeperTagAttribute> GetTagAttributes(int tagId)
        {
            var arrayParams = new[]
                                  {
                                      new SqlParameterInfo(IdTagParameterName, SqlDbType.Int, tagId)
                                  };

            var listAtribute = new List<KeeperTagAttribute>();

            foreach (object[] fields in m_dbHelper.ExecuteReader(SelectAttributes, arrayParams))
            {
                KeeperTagAttribute attribute = new KeeperTagAttribute
                                                   {
                                                       ID = (int) fields[0],
                                                       Name = (string) fields[1],
                                                       IsTrend = (bool) fields[2],
                                                       IsSave = true,
                                                       Type = (KeeperValueType) (int) fields[3]
                                                   };
                listAtribute.Add(attribute);
            }
            return listAtribute;
        }

        private List<KeeperTag> GetKeeperTags(int keeperId, bool odb = false)
        {
            // One attribute query per tag: a keeper with 50 tags costs 51 queries.
            List<KeeperTag> keeperTags = GetTags(keeperId, odb);
            foreach (KeeperTag keeperTag in keeperTags)
            {
                FillTagAttribute(keeperTag, odb);
            }
            return keeperTags;
        }

        /// <summary>
        /// Lazy: the query runs when the caller enumerates. Count and sort order are written into
        /// the SQL text.
        /// </summary>
        private IEnumerable<StorageSavedPoint> GetPoints(int tagId, DateTime beginTime, DateTime endTime, int count, SortOrder order)
        {
            string sortOrder = order == SortOrder.Descending ? "DESC" : "ASC";
            var arrayParameters = new[]
                                      {
                                          new SqlParameterInfo(CountParameterName, SqlDbType.Int, count),
                                          new SqlParameterInfo(IdTagParameterName, SqlDbType.Int, tagId),
                                          new SqlParameterInfo(StartTimestampParameterName, SqlDbType.DateTime, beginTime),
                                          new SqlParameterInfo(EndTimestampParameterName, SqlDbType.DateTime, endTime),
                                          new SqlParameterInfo(SortOrderParameterName, SqlDbType.NVarChar, sortOrder)
                                      };
            string query = SelectPoints.Replace(CountParameterName, count.ToString()).Replace(SortOrderParameterName, sortOrder);
            foreach (object[] fields in m_dbHelper.ExecuteReader(query, arrayParameters))
            {
                var savedPoint = new StorageSavedPoint((long) fields[0])
                                     {
                                         TagID = (int) fields[1],
                                         TimeStamp = (DateTime) fields[2],
                                         TimeStampWT = (DateTime) fields[3],
                                         Quality = (double) fields[4]
                                     };
                yield return savedPoint;
            }
        }

        /// <summary>
        /// Returns the first row for the ID, or null when the point does not exist.
        /// </summary>
        private StorageSavedPoint GetPoint(long idPoint)
        {
            var arrayParameters = new[]
                                      {
                                          new SqlParameterInfo(IdPointParameterName, SqlDbType.BigInt, idPoint)
                                      };

            foreach (object[] fields in m_dbHelper.ExecuteReader(SelectPoint, arrayParameters))
            {
                return new StorageSavedPoint((long) fields[0])
                           {
                               TagID = (int) fields[1],
                               TimeStamp = (DateTime) fields[2],
                               TimeStampWT = (DateTime) fields[3],
                               Quality = (double) fields[4]
                           };
            }
            return null;
        }

        private StorageSavedPoint GetMaxPoint(int tagId, DateTime minTime)
        {
            // The time goes into @EndTimestamp, so the match is strictly before it.
            var arrayParameters = new[]
                                      {
                                          new SqlParameterInfo(IdTagParameterName, SqlDbType.Int, tagId),
                                          new SqlParameterInfo(EndTimestampParameterName, SqlDbType.DateTime, minTime)
                                      };
            object scalar = m_dbHelper.ExecuteScalar(SelectMaxPoint, arrayParameters);
            if (!m_dbHelper.CheckValueNull(scalar))
            {
                var idPoint = Convert.ToInt64(scalar);
                return GetPoint(idPoint);
            }
            return null;
        }

        /// <summary>
        /// With a known point ID the next ID after it is used and the time is ignored; with -1 the
        /// first point strictly after the time is used.
        /// </summary>
        private StorageSavedPoint GetMinPoint(int tagId, DateTime maxTime, long pointId)
        {
            var arrayParameters = new List<SqlParameterInfo> {new SqlParameterInfo(IdTagParameterName, SqlDbType.Int, tagId)};
            bool notExistsId = pointId == -1;
            arrayParameters.Add(notExistsId
                                    ? new SqlParameterInfo(StartTimestampParameterName, SqlDbType.DateTime, maxTime)
                                    : new SqlParameterInfo(IdPointParameterName, SqlDbType.BigInt, pointId));

            object scalar = m_dbHelper.ExecuteScalar(notExistsId ? SelectMinPoint : SelectMinPointFrom,
                                                     arrayParameters);

            // A null result gives null; otherwise the whole point row is loaded.
            return m_dbHelper.CheckValueNull(scalar) ? null : GetPoint(Convert.ToInt64(scalar));
        }
        #region Stored Procedures

        public static string GetSqlStoredProcedures()
        {
            try
            {
                // The script path is relative to the folder above the application's startup
                // folder.
                string dir = Path.Combine(Application.StartupPath, @"..\Scripts\SPWT11.sql");
                return File.ReadAllText(dir);
            }
            catch (Exception exception)
            {
                Log.System.TraceData(TraceEventType.Error, 0, exception);
            }

            // Reached only after a failed read, which has already been logged.
            return string.Empty;
        }

        #endregion

        #region Private Members

        private void LoadSettings(string settings)
        {
            var helper = new SettingsHelper(settings);
            // Settings written for another storage version are ignored, leaving the mode and
            // depths unchanged.
            if (!helper.StorageVersion.Equals(KeeperVersion))
                return;

            string workMode = helper.GetOptionsValue("StorageWorkMode");

            // Only the value 1 selects OneDBMode; any other number selects TwoDBMode and reads the
            // ODB keeping depth.
            if (Convert.ToInt32(workMode) == 1)
                m_workMode = KeeperWorkMode.OneDBMode;
            else
            {
                m_workMode = KeeperWorkMode.TwoDBMode;
                string keepingDepthOdb = helper.GetOptionsValue("KeepingDepthODB");
                m_keepingDepthOdb = Convert.ToInt32(keepingDepthOdb);
            }

            string keepingDepth = helper.GetOptionsValue("KeeperngDepth");
            m_keepingDepth = Convert.ToInt32(keepingDepth);

            // Example: depth 0 and ODB depth 0 make it false; depth 7 makes it true. In OneDBMode
            // m_keepingDepthOdb keeps its earlier value, 0 on a new instance.
            m_canDelete = m_keepingDepth > 0 || m_keepingDepthOdb > 0;
        }

        private void CheckKeeperId()
        {
            // Only the -1 sentinel is rejected; any other value passes.
            if (m_keeperID == -1) throw new ArgumentException("Keeper not registered");
        }

        /// <summary>
        /// Проверка наличия БД. При указании значения true все команды должны быть успешно выполнены. Иначе - исключение.
        /// </summary>
        /// <param name="createIfNotExist">Создавать ли БД при ее отсутствие</param>
        /// <returns>Возвращает true в случае наличия БД; в противном случае false.</returns>
        private bool IsDataBaseExist(bool createIfNotExist)
        {
            bool result = m_dbHelper.IsDataBaseExist();
            if (!result)
            {
                if (createIfNotExist)
                {
                    // The database name is taken from the Initial Catalog of the connection
                    // string.
                    string nameDb = new SqlConnectionStringBuilder(ConnectionString).InitialCatalog;
                    // Brackets quote the name, and a closing bracket inside it is doubled, as
                    // T-SQL requires. Example: a]b becomes [a]]b]; a missing catalog gives [].
                    string quotedNameDb = "[" + (nameDb ?? string.Empty).Replace("]", "]]") + "]";
                    var arrayCommands = new[] {CreateDataBase, UseDataBase, AlterDataBase};
                    var commands = new List<string>();
                    foreach (string arrayCommand in arrayCommands)
                    {
                        commands.Add(arrayCommand.Replace(DbNameParameterName, quotedNameDb));
                    }
                    m_dbHelper.ExecuteNonQuery(false, commands, null);
                    // The database is reported present once the commands ran without throwing.
                    result = true;
                }
            }
            return result;
        }

        private int GetKeepersPropertiesCount(string name)
        {
            var arrayParameters = new[]
                                      {
                                          new SqlParameterInfo(IdKeeperParameterName, SqlDbType.Int, m_keeperID),
                                          new SqlParameterInfo(PropertieNameParameterName, SqlDbType.NVarChar, name)
                                      };
            // Looks up the property for the registered keeper in m_keeperID.
            return Convert.ToInt32(m_dbHelper.ExecuteScalar(SelectCountKeepersProperties, arrayParameters));
        }

        /// <summary>
        /// Point rows are all collected before ReadPoint issues its own queries, so the two kinds
        /// of reads are not interleaved.
        /// </summary>
        private IEnumerable<StorageSavedPoint> ReadPoints(string sqlQuery, IEnumerable<SqlParameterInfo> parameters)
        {
            var savedPoints = new List<StorageSavedPoint>();
            foreach (object[] fields in m_dbHelper.ExecuteReader(sqlQuery, parameters))
            {
                savedPoints.Add(new StorageSavedPoint((long) fields[0])
                                    {
                                        TagID = (int) fields[1],
                                        TimeStamp = (DateTime) fields[2],
                                        TimeStampWT = (DateTime) fields[3],
                                        Quality = (double) fields[4]
                                    });
            }
            foreach (StorageSavedPoint savedPoint in savedPoints)
            {
                yield return ReadPoint(savedPoint);
            }
        }

        /// <summary>
        /// Runs one query per value table, filling savedPoint.Attributes in place and returning the
        /// same object. Example: 10 points cost 40 queries. Only main tables are read, never ODB
        /// ones.
        /// </summary>
        private StorageSavedPoint ReadPoint (StorageSavedPoint savedPoint)
        {
            for (int i = 0; i < 4; ++i)
            {
                // i covers the first four KeeperValueType values, each mapped to its table name by
                // GetValueTableName.
                var type = (KeeperValueType) i;
                string tableName = WTStorageTools.GetValueTableName(KeeperVersion, type);

                var arrayParameters = new[]
                                          {
                                              new SqlParameterInfo(IdPointParameterName, SqlDbType.BigInt, savedPoint.ID)
                                          };

                foreach (object[] fields in m_dbHelper.ExecuteReader(
                    SelectPointsX.Replace(TableNameParameterName, tableName), arrayParameters))
                {
                    var attribute = new StorageSavedAttribute((int) fields[0], fields[1], fields[2])
                                        {
                                            Type = type
                                        };
                    savedPoint.Attributes.Add(attribute);
                }
            }
            return savedPoint;
        }

        /// <summary>
        /// Lazy: commands are produced while the transaction runs them, main first and then ODB for
        /// each point.
        /// </summary>
        private IEnumerable<KeyValuePair<string, IEnumerable<SqlParameterInfo>>> UpdatePoints(IEnumerable<StorageSavedPoint> points)
        {
            foreach (StorageSavedPoint p in points)
            {
                foreach (KeyValuePair<string, IEnumerable<SqlParameterInfo>> cmd in UpdatePoint(p))
                {
                    yield return cmd;
                }
                if (m_workMode == KeeperWorkMode.TwoDBMode)
                {
                    foreach (KeyValuePair<string, IEnumerable<SqlParameterInfo>> cmd in UpdatePoint(p, true))
                    {
                        yield return cmd;
                    }
                }
            }
        }

        /// <summary>
        /// Yields the point row update first, then one EditedValue update per attribute in the
        /// table for that attribute's type.
        /// </summary>
        private static IEnumerable<KeyValuePair<string, IEnumerable<SqlParameterInfo>>> UpdatePoint(
            StorageSavedPoint savedPoint, bool odb = false)
        {
            var prms = new[]
                           {
                               new SqlParameterInfo(TimestampParameterName, SqlDbType.DateTime,
                                                    savedPoint.TimeStamp),
                               new SqlParameterInfo(TimestampWTParameterName, SqlDbType.DateTime,
                                                    savedPoint.TimeStampWT),
                               new SqlParameterInfo(QualityParameterName, SqlDbType.Float,
                                                    Convert.ToSingle(savedPoint.Quality)),
                               new SqlParameterInfo(IdPointParameterName, SqlDbType.BigInt, savedPoint.ID)
                           };

            yield return
                new KeyValuePair<string, IEnumerable<SqlParameterInfo>>(odb ? UpdatePointXODB : UpdatePointX, prms);

            foreach (StorageSavedAttribute attribute in savedPoint.Attributes)
            {
                string tableName = (odb ? SQLQueryText11.ODBPrefix : string.Empty) +
                                   WTStorageTools.GetValueTableName(KeeperVersion, attribute.Type);
                var parameterInfos = new[]
                                         {
                                             new SqlParameterInfo(TimestampParameterName, SqlDbType.DateTime,
                                                                  savedPoint.TimeStamp),
                                             new SqlParameterInfo(CodeParameterName, SqlDbType.NVarChar,
                                                                  savedPoint.Code),
                                             new SqlParameterInfo(ValueParameterName,
                                                                  WTStorageTools.GetSqlDbType(attribute.Type),
                                                                  attribute.Value),
                                             new SqlParameterInfo(IdPointParameterName, SqlDbType.BigInt, savedPoint.ID),
                                             new SqlParameterInfo(IdAttrParameterName, SqlDbType.Int, attribute.ID)
                                         };

                yield return
                    new KeyValuePair<string, IEnumerable<SqlParameterInfo>>(
                        UpdateAttr.Replace(TableNameParameterName, tableName), parameterInfos);
            }
        }

        private IEnumerable<KeyValuePair<string, IEnumerable<SqlParameterInfo>>> Clear(int deleteNumber)
        {
            // Without a registered keeper nothing is yielded, so the transaction has no commands.
            if (m_keeperID != -1)
            {
                // Each DELETE is preceded by its own SET ROWCOUNT so the limit applies to that
                // delete.
                if (m_keepingDepth > 0)
                {
                    var prm = new[] {new SqlParameterInfo(RowCountParameterName, SqlDbType.Int, deleteNumber)};
                    yield return new KeyValuePair<string, IEnumerable<SqlParameterInfo>>(SetRowCount, prm);

                    var prms = new[]
                                   {
                                       new SqlParameterInfo(TimestampWTParameterName, SqlDbType.DateTime,
                                                            DateTime.UtcNow.AddDays(-1*m_keepingDepth)),
                                       new SqlParameterInfo(IdKeeperParameterName, SqlDbType.Int, m_keeperID)
                                   };
                    yield return new KeyValuePair<string, IEnumerable<SqlParameterInfo>>(DeletePoints, prms);
                }
                if (m_workMode == KeeperWorkMode.TwoDBMode && m_keepingDepthOdb > 0)
                {
                    // The ODB delete removes at least 100 rows per run: a limit of 20 becomes 100,
                    // while 1000 stays 1000.
                    int deleteLimit = deleteNumber < 100 ? 100 : deleteNumber;
                    var prm = new[] {new SqlParameterInfo(RowCountParameterName, SqlDbType.Int, deleteLimit)};
                    yield return new KeyValuePair<string, IEnumerable<SqlParameterInfo>>(SetRowCount, prm);

                    var prms = new[]
                                   {
                                       new SqlParameterInfo(TimestampWTParameterName, SqlDbType.DateTime,
                                                            DateTime.UtcNow.AddDays(-1*m_keepingDepthOdb)),
                                       new SqlParameterInfo(IdKeeperParameterName, SqlDbType.Int, m_keeperID)
                                   };
                    yield return new KeyValuePair<string, IEnumerable<SqlParameterInfo>>(DeleteOdbPoints, prms);
                }
            }
        }

        /// <summary>
        /// Reuses the caller's command, swapping text and parameters, and returns the new point's
        /// identity.
        /// </summary>
        private static long InsertPoint(SqlCommand command, StorageSavedData savedData, PointInfo pointInfo, bool odb = false)
        {
            command.CommandText = odb ? InsertPointQODB : InsertPointQ;
            float quality = Convert.ToSingle(pointInfo.Quality);
            var prms = new[]
                           {
                               new SqlParameterInfo(IdTagParameterName, savedData.Tag.ID),
                               new SqlParameterInfo(TimestampParameterName, SqlDbType.DateTime, pointInfo.TimeStamp),
                               new SqlParameterInfo(TimestampWTParameterName, SqlDbType.DateTime, pointInfo.TimeStampWT),
                               new SqlParameterInfo(QualityParameterName, SqlDbType.Float, quality)
                           };
            // Parameters from the previous use of the shared command are dropped before the new
            // ones are added.
            command.Parameters.Clear();
            foreach (SqlParameterInfo prm in prms)
            {
                command.Parameters.Add(prm.Make());
            }

            return Convert.ToInt64(command.ExecuteScalar());
        }

        private static void InsertPointAttributes(SqlCommand command, IEnumerable<AttributeInfo> attributes,
                                                  StorageSavedData savedData,
                                                  PointInfo pointInfo, bool odb, long pointId)
        {
            // The tag's Code is copied into every value row written for this point.
            string code = savedData.Tag.Code;
            foreach (AttributeInfo info in attributes)
            {
                string valueTableName = (odb ? SQLQueryText11.ODBPrefix : string.Empty) +
                                        WTStorageTools.GetValueTableName(KeeperVersion, info.Type);
                // The table name comes from the attribute type plus the optional ODB prefix and is
                // written into the statement text.
                command.CommandText = InsertIntoAttribute.Replace(TableNameParameterName, valueTableName);
                command.Parameters.Clear();
                command.Parameters.Add(new SqlParameter(IdAttrParameterName, info.ID));
                command.Parameters.Add(new SqlParameter(IdPointParameterName, pointId));

                command.Parameters.Add(new SqlParameter(TimestampParameterName, SqlDbType.DateTime)
                                           {Value = pointInfo.TimeStamp});
                command.Parameters.Add(new SqlParameter(CodeParameterName, code));
                command.Parameters.Add(new SqlParameter(ValueParameterName, info.Value));
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Moves each attribute's value row from idFirstPoint to pointId and overwrites its value.
        /// When both IDs are equal, as in the no-trend path, the row is updated in place.
        /// </summary>
        private static void UpdatePointAttributes(SqlCommand command, IEnumerable<AttributeInfo> attributes,
                                                  PointInfo pointInfo, bool odb, long pointId, long idFirstPoint)
        {
            foreach (AttributeInfo info in attributes)
            {
                string valueTableName = (odb ? SQLQueryText11.ODBPrefix : string.Empty) +
                                        WTStorageTools.GetValueTableName(KeeperVersion, info.Type);
                command.CommandText = UpdateAttributeX.Replace(TableNameParameterName, valueTableName);
                command.Parameters.Clear();
                command.Parameters.Add(new SqlParameter(TimestampParameterName, SqlDbType.DateTime) {Value = pointInfo.TimeStamp});
                command.Parameters.Add(new SqlParameter(ValueParameterName, info.Value));
                command.Parameters.Add(new SqlParameter(IdPointParameterName, pointId));
                command.Parameters.Add(new SqlParameter(IdTagParameterName, idFirstPoint));
                command.Parameters.Add(new SqlParameter(IdAttrParameterName, info.ID));
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Overwrites an existing point row in place with the new timestamps and quality.
        /// </summary>
        private static void UpdatePoint(SqlCommand command, bool odb, PointInfo pointInfo, long pointId)
        {
            command.CommandText = odb ? UpdatePointXODB : UpdatePointX;
            command.Parameters.Clear();
            command.Parameters.Add(new SqlParameter(TimestampParameterName, SqlDbType.DateTime)
                                       {Value = pointInfo.TimeStamp});
            command.Parameters.Add(new SqlParameter(TimestampWTParameterName, SqlDbType.DateTime)
                                       {Value = pointInfo.TimeStampWT});
            command.Parameters.Add(new SqlParameter(QualityParameterName, SqlDbType.Float)
                                       {Value = Convert.ToSingle(pointInfo.Quality)});
            command.Parameters.Add(new SqlParameter(IdPointParameterName, pointId));
            command.ExecuteNonQuery();
        }

        /// <summary>
        /// Updates both the database pointer and the in-memory last-point ID for the chosen table
        /// set, so the next write in this session sees it.
        /// </summary>
        private static void UpdateTagWithLastPoint(SqlCommand command, bool odb, long idLastPoint,
                                                   StorageSavedData savedData)
        {
            command.CommandText = odb ? UpdateTagIDlastpointODB : UpdateTagIDlastpoint;
            command.Parameters.Clear();
            command.Parameters.Add(new SqlParameter(IdPointParameterName, idLastPoint));
            command.Parameters.Add(new SqlParameter(IdTagParameterName, savedData.Tag.ID));
            command.ExecuteNonQuery();
            if (odb)
            {
                savedData.Tag.IDLastPointODB = idLastPoint;
            }
            else
            {
                savedData.Tag.IDLastPoint = idLastPoint;
            }
        }
        #endregion

        /// <summary>
        /// Each incoming point becomes a new Point row holding its trend attribute values. The
        /// non-trend attributes stay attached to the newest point: inserted the first time,
        /// otherwise moved from the previous last point. Example: last point 40 and three points
        /// gives rows 41, 42, 43, moves the non-trend values from 40 to 43 and sets the last point
        /// to 43.
        /// </summary>
        private static void WritePointWithTrend(SqlCommand sqlCommand, bool odb, StorageSavedData savedData)
        {
            // The caller guarantees at least one point, so the loop always replaces this 0 with a
            // real ID.
            long pointId = 0;
            long lastPointId = odb ? savedData.Tag.IDLastPointODB : savedData.Tag.IDLastPoint;

            foreach (PointInfo pointInfo in savedData.Points)
            {
                pointId = InsertPoint(sqlCommand, savedData, pointInfo, odb);
                InsertPointAttributes(sqlCommand, pointInfo.TrendAttribute, savedData, pointInfo, odb, pointId);
            }

            if (lastPointId == -1)
            {
                // The timestamp for the non-trend value rows comes from the first point of the
                // batch.
                InsertPointAttributes(sqlCommand, savedData.Attributes, savedData, savedData.Points[0], odb,
                                      pointId);
            }
            else
            {
                UpdatePointAttributes(sqlCommand, savedData.Attributes, savedData.Points[0], odb, pointId,
                                      lastPointId);
            }

            UpdateTagWithLastPoint(sqlCommand, odb, pointId, savedData);
        }

        /// <summary>
        /// Without trend attributes a tag keeps a single point row: only the first incoming point
        /// is used, and it updates the existing last point in place. Example: last point 40 stays
        /// 40, with new timestamps and values.
        /// </summary>
        private static void WritePointNoTrend(SqlCommand sqlCommand, bool odb, StorageSavedData savedData)
        {
            long pointId;
            PointInfo pointInfo = savedData.Points[0];
            long lastPointId = odb ? savedData.Tag.IDLastPointODB : savedData.Tag.IDLastPoint;

            if (lastPointId == -1)
            {
                pointId = InsertPoint(sqlCommand, savedData, pointInfo, odb);
                // The tag's pointer is set as soon as the point exists; the attribute rows follow
                // in the same transaction.
                UpdateTagWithLastPoint(sqlCommand, odb, pointId, savedData);
                InsertPointAttributes(sqlCommand, savedData.Attributes, savedData, pointInfo, odb, pointId);
            }
            else
            {
                UpdatePoint(sqlCommand, odb, pointInfo, lastPointId);
                UpdatePointAttributes(sqlCommand, savedData.Attributes, pointInfo, odb, lastPointId, lastPointId);
            }
        }

        /// <summary>
        /// One transaction per tag: a DbException rolls back, logs and returns false, while other
        /// exception types are not caught here and leave through the using blocks. An item with no
        /// points counts as written.
        /// </summary>
        private static bool WritePoint(bool odb, SqlConnection sqlConnection, StorageSavedData savedData)
        {
            if (savedData.Points.Count == 0)
                return true;

            using (SqlTransaction sqlTransaction = sqlConnection.BeginTransaction())
            {
                using (var sqlCommand = new SqlCommand(string.Empty, sqlConnection, sqlTransaction))
                {
                    try
                    {
                        // The tag's trend flag picks between appending new points and rewriting
                        // the single current one.
                        if (savedData.Tag.KeeperTagInfo.IsHaveTrendAttribute)
                        {
                            WritePointWithTrend(sqlCommand, odb, savedData);
                        }
                        else
                        {
                            WritePointNoTrend(sqlCommand, odb, savedData);
                        }

                        sqlTransaction.Commit();
                    }
                    catch (DbException e)
                    {
                        DBEnvironment.Instance.WriteException(e);
                        sqlTransaction.Rollback();
                        return false;
                    }
                }
            }
            return true;
        }
    }
}
