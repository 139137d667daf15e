/*
 * Implements keeper, tag and attribute editing for a tag point storage on Microsoft SQL Server,
 * running fixed parameterized SQL text through one MsSqlDbHelper. A keeper is a Keeper row found
 * by a Guid. Its display name is stored apart from that row, as a KeepersProperties row whose
 * property name is "KeeperName". Tags reference a keeper, and attributes and points reference a
 * tag. Multi-statement writes run inside ExecuteDBAction callbacks that reuse one SqlCommand, so
 * parameters are cleared between statements. Deletions that span several tables are handed to
 * ExecuteTransaction as a map from SQL text to its parameters.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Text;
using System.Windows.Forms;
using Ralvatix.Tools.Utilities;
using DataBase.Tools.WT.Data;
namespace DataBase.Tools.WT.MSSQL.StrorageVersion11
{
    /// <summary>
    /// Класс реализации работы с дополнительными функциями хранилища точек tag-ов
    /// для Microsoft SQL Server поставщика
    /// </summary>
    internal sealed class MSSQLWTStorageEditor11 : IWTStorageEditor
    {
        #region Consts

        /// <summary>
        /// Placeholder names bound by the methods below; each must be spelled exactly as it appears
        /// in the SQL text that uses it.
        /// </summary>
        private const string AttributeNameParameterName = "@AttributeName";
        private const string CodeParameterName = "@Code";
        private const string IdAttributeParameterName = "@IDAttribute";
        private const string IdKeeperParameterName = "@IDKeeper";
        private const string IdTagParameterName = "@IDTag";
        private const string KeeperNameParameterName = "@KeeperName";
        private const string NameParameterName = "@Name";
        private const string PropertieNameParameterName = "@PropertieName";
        private const string PropertieValueParameterName = "@PropertieValue";
        private const string TrendParameterName = "@Trend";
        private const string TypeParameterName = "@Type";

        #region SQL Запросы
        
        /// <summary>
        /// Rows are read by column position in GetKeeperTags: 0 is the attribute id, 2 the name, 3
        /// the trend flag and 4 the value type.
        /// </summary>
        private const string SelectAttribute = "SELECT * FROM Attribute WHERE IDTag = @IDTag";
        /// <summary>
        /// Counts display-name rows across all keepers, so KeeperNameExists matches a name used by
        /// any keeper.
        /// </summary>
        private const string SelectCountKeeper = "SELECT COUNT(*) FROM KeepersProperties WHERE PropertieName = @PropertieName" +
                                                 " AND PropertieValue = @PropertieValue";
        /// <summary>
        /// Used by UpdateKeeper to decide between inserting and updating the keeper's "KeeperName"
        /// property row.
        /// </summary>
        private const string SelectCountKeepersProperties = "SELECT Count(*) FROM KeepersProperties WHERE IDKeeper = @IDKeeper" +
                                                            " AND PropertieName = @PropertieName";
        private const string SelectCountTag = "SELECT COUNT(*) FROM Tag WHERE Name = @Name AND IDKeeper = @IDKeeper";
        private const string SelectIdAttr = "SELECT IDAttr FROM Attribute WHERE IDTag = @IDTag";
        /// <summary>
        /// Despite the parameter name, the bound value is the keeper's Guid, and the
        /// Keeper.KeeperName column is compared against it.
        /// </summary>
        private const string SelectIdKeeper = "SELECT IDKeeper FROM Keeper WHERE KeeperName = @KeeperName";
        /// <summary>
        /// GetKeeperList binds Guid.Empty here, so a Keeper row holding the empty Guid is left out
        /// of the list.
        /// </summary>
        private const string SelectKeepers = "SELECT * FROM Keeper WHERE KeeperName <> @KeeperName";
        private const string SelectPropertieValue = "SELECT PropertieValue FROM KeepersProperties WHERE IDKeeper = @IDKeeper" +
                                                    " AND PropertieName = @PropertieName";
        /// <summary>
        /// Tag rows are read by position in GetKeeperTags: 0 is the id, 2 the name and 3 the code.
        /// </summary>
        private const string SelectTag = "SELECT * FROM Tag WHERE IDKeeper = @IDKeeper";

        private const string InsertIntoAttribute = "INSERT INTO Attribute (IDtag, Name, Trend, Type) VALUES " +
                                                   "(@IDTag,@Name,@Trend,@Type) " +
                                                   "SELECT @@IDENTITY AS 'Identity'";
        private const string InsertIntoKeeper = "INSERT INTO Keeper(KeeperName) VALUES(@KeeperName) " +
                                                "SELECT @@IDENTITY AS 'Identity'";
        /// <summary>
        /// Ends with a semicolon and has no identity select, so it is run with ExecuteNonQuery.
        /// </summary>
        private const string InsertIntoKeepersProperties = "INSERT INTO KeepersProperties (IDKeeper, PropertieName, PropertieValue) VALUES" +
                                                           "(@IDKeeper,@PropertieName,@PropertieValue);";
        private const string InsertIntoTag = "INSERT INTO Tag (Name, Code, IDKeeper) VALUES (@Name,@Code,@IDKeeper) " +
                                             "SELECT @@IDENTITY AS 'Identity'";

        private const string UpdateAttribute = "UPDATE Attribute SET Trend = @Trend, Type = @Type WHERE IDattr = @IDAttribute";
        private const string UpdateKeepersProperties = "UPDATE KeepersProperties SET PropertieValue = @PropertieValue WHERE IDKeeper = @IDKeeper" +
                                                       " AND PropertieName = @PropertieName";
        private const string UpdateTagName = "UPDATE Tag SET Name = @Name, Code = @Code WHERE IDTag = @IDTag";
        /// <summary>
        /// Clears the tag's IDlastPoint before DeletePoints removes the tag's Point rows.
        /// </summary>
        private const string UpdateTagX = "UPDATE Tag SET IDlastPoint = NULL WHERE IDTag = @IDTag";

        private const string DeleteAttribute = "DELETE FROM Attribute WHERE IDTag = @IDTag";
        private const string DeleteAttributeIn = "DELETE FROM Attribute WHERE IDAttr IN (@AttributeName)";
        private const string DeletePoint = "DELETE FROM Point WHERE IDTag = @IDTag";
        private const string DeleteTagX = "DELETE FROM Tag WHERE IDTag = @IDTag";
        /// <summary>
        /// Calls the DeleteKeeperAndData stored procedure with the keeper id as its only argument.
        /// </summary>
        private const string ExecDeleteKeeperAndData = "EXEC DeleteKeeperAndData @IDKeeper";

        #endregion

        #endregion

        #region Class Fields

        /// <summary>
        /// One helper instance holds the connection string and runs every query in this class.
        /// </summary>
        private readonly MsSqlDbHelper m_dbHelper;

        #endregion

        #region Class Constructors

        /// <summary>
        /// Класс реализации работы с дополнительными функциями хранилища точек tag-ов
        /// для Microsoft SQL Server поставщика
        /// </summary>
        public MSSQLWTStorageEditor11()
            : base()
        {
            m_dbHelper = new MsSqlDbHelper();
        }

        #endregion

        #region Property ConnectionString

        /// <summary>
        /// Строка подключения к источнику данных хранилища точек tag-ов
        /// </summary>
        public string ConnectionString
        {
            // Passes straight through to the helper, so a new value takes effect for all later
            // calls on this instance.
            get
            {
                return m_dbHelper.ConnectionString;
            }
            set
            {
                m_dbHelper.ConnectionString = value;
            }
        }

        #endregion
        
        #region Function AddStorageKeeper

        /// <summary>
        /// Добавляет новый Keeper хранилища Tag-ов
        /// </summary>
        /// <param name="keeperId">ID Keeper хранилища</param>
        /// <param name="keeperName">Имя добавляемого Keeper хранилища</param>
        /// <returns>ID добавленного Keeper хранилища в БД</returns>
        public int AddStorageKeeper(Guid keeperId, string keeperName)
        {
            // Only the display name is checked here; the Guid is used as given.
            Constraints.CheckNotNullOrEmpty(keeperName, "keeperName");

            SqlParameterInfo[] sqlParameterInfos = new SqlParameterInfo[] 
            { 
                new SqlParameterInfo(KeeperNameParameterName, SqlDbType.UniqueIdentifier, keeperId)
            };

            // Looks up an existing Keeper row by Guid. If one is found, its id is returned at once
            // and the display name passed in is not written.
            object keeperIdObj = m_dbHelper.ExecuteScalar(SelectIdKeeper, sqlParameterInfos);
            if (!m_dbHelper.CheckValueNull(keeperIdObj))
            {
                return Convert.ToInt32(keeperIdObj);
            }

            // Stays -1 when the insert returns no identity, and callers receive -1 in that case.
            int keeperDbID = -1;

            // Both inserts share one command: first the Keeper row, then its "KeeperName" property
            // row, which needs the identity the first insert returned.
            m_dbHelper.ExecuteDBAction((sqlConnection, sqlCommand) =>
                {
                    sqlCommand.CommandText = InsertIntoKeeper;
                    // The command object is reused, so parameters from earlier statements are
                    // removed before new ones are bound.
                    sqlCommand.Parameters.Clear();
                    sqlCommand.Parameters.Add(new SqlParameter(KeeperNameParameterName, SqlDbType.UniqueIdentifier) 
                    {
                        Value = keeperId
                    });

                    // The trailing SELECT @@IDENTITY makes ExecuteScalar return the new Keeper id.
                    var insertKeeperId = sqlCommand.ExecuteScalar();
                    if (!m_dbHelper.CheckValueNull(insertKeeperId))
                    {
                        keeperDbID = Convert.ToInt32(insertKeeperId);

                        // The display name goes into KeepersProperties with the fixed property
                        // name "KeeperName", which GetKeeperList, UpdateKeeper and
                        // KeeperNameExists all look up.
                        sqlCommand.CommandText = InsertIntoKeepersProperties;
                        sqlCommand.Parameters.Clear();
                        sqlCommand.Parameters.Add(new SqlParameter(IdKeeperParameterName, SqlDbType.Int) 
                        {
                            Value = keeperDbID
                        });
                        sqlCommand.Parameters.Add(new SqlParameter(PropertieNameParameterName, SqlDbType.NVarChar) 
                        {
                            Value = "KeeperName"
                        });
                        sqlCommand.Parameters.Add(new SqlParameter(PropertieValueParameterName, SqlDbType.NVarChar) 
                        {
                            Value = keeperName
                        });

                        sqlCommand.ExecuteNonQuery();
                        return;
                    }
                
                    // Reached only when the insert returned null, leaving the result at -1 and
                    // skipping the property insert.
                    keeperDbID = -1;
                }, true);

            return keeperDbID;
        }

        #endregion

        #region Function GetKeeperList
        
        /// <summary>
        /// Возвращает список Keeper-ов хранилища каждый из которых имеет уникальный ID
        /// </summary>
        /// <returns>Список Keeper-ов хранилища</returns>
        public IList<StorageKeeper> GetKeeperList()
        {
            // Builds one StorageKeeper per Keeper row: first collects id and Guid pairs, then runs
            // one property query per keeper to fetch its display name.
            List<StorageKeeper> storageKeepers = new List<StorageKeeper>();
            
            SqlParameterInfo[] sqlParameterInfos = new SqlParameterInfo[]
            {
                new SqlParameterInfo(KeeperNameParameterName, SqlDbType.UniqueIdentifier, Guid.Empty)
            };

            var dataSource = m_dbHelper.ExecuteReader(SelectKeepers, sqlParameterInfos);

            // Keyed by the Keeper id from column 0, with the Guid from column 1. A duplicate id
            // would make Add throw.
            Dictionary<Int32, Guid> keepersUIDs = new Dictionary<int, Guid>();

            foreach (var rowItem in dataSource)
            {
                keepersUIDs.Add((int)rowItem[0], (Guid)rowItem[1]);
            }

            foreach (var keeperItem in keepersUIDs.Keys)
            {                
                sqlParameterInfos = new SqlParameterInfo[]
                {
                    new SqlParameterInfo(IdKeeperParameterName, SqlDbType.Int, keeperItem),
                    new SqlParameterInfo(PropertieNameParameterName, SqlDbType.NVarChar, "KeeperName")
                };

                // Scalar lookup of the "KeeperName" property for this keeper. It is null when the
                // keeper has no such row.
                object propertieValueObj = m_dbHelper.ExecuteScalar(SelectPropertieValue, sqlParameterInfos);

                // A keeper with no display-name row still appears in the list, with an empty
                // string as its name.
                storageKeepers.Add(m_dbHelper.CheckValueNull(propertieValueObj)
                    ? new StorageKeeper(keeperItem, string.Empty, keepersUIDs[keeperItem])
                    : new StorageKeeper(keeperItem, propertieValueObj.ToString(), keepersUIDs[keeperItem]));
            }
            
            return storageKeepers;
        }

        #endregion

        #region Function UpdateKeeper
        
        /// <summary>
        /// Функция обновляет информацию о Keeper-е хранилища
        /// </summary>
        /// <param name="keeper">Описание объекта Keeper-а хранилища</param>
        public void UpdateKeeper(StorageKeeper keeper)
        {
            // Upserts the keeper's display name. The Keeper row and its Guid are not touched.
            Constraints.CheckNotNull(keeper, "keeper");

            SqlParameterInfo[] sqlParameterInfos = new SqlParameterInfo[]
            {
                new SqlParameterInfo(IdKeeperParameterName, SqlDbType.Int, keeper.ID),
                new SqlParameterInfo(PropertieNameParameterName, SqlDbType.NVarChar, "KeeperName")
            };

            // A null count result is treated as 0, which leads to an insert.
            object countKeepersPropertiesObj = m_dbHelper.ExecuteScalar(SelectCountKeepersProperties,
                sqlParameterInfos);

            int countKeepersProperties = 0;
            if (!m_dbHelper.CheckValueNull(countKeepersPropertiesObj))
            {
                countKeepersProperties = Convert.ToInt32(countKeepersPropertiesObj);
            }

            sqlParameterInfos = new SqlParameterInfo[]
            {
                new SqlParameterInfo(IdKeeperParameterName, SqlDbType.Int, keeper.ID),
                new SqlParameterInfo(PropertieNameParameterName, SqlDbType.NVarChar, "KeeperName"),
                new SqlParameterInfo(PropertieValueParameterName, SqlDbType.NVarChar, keeper.Name)
            };

            // With a count of 0 a new property row is inserted. Otherwise every "KeeperName" row
            // for this id gets the new value, so keeper 7 with one existing row has that row
            // updated.
            m_dbHelper.ExecuteNonQuery(countKeepersProperties == 0 ? InsertIntoKeepersProperties : UpdateKeepersProperties,
                sqlParameterInfos);
        }

        #endregion

        #region Function DeleteKeeper
        
        /// <summary>
        /// Удаляет Keeper хранилища для Microsoft SQL Server 
        /// и связанные с ним Tag-и со всеми их атрибутами и значениями
        /// </summary>
        /// <param name="keeperId">ID Keeper-а хранилища</param>
        /// <param name="isDelData">Признак удаления данных связанных с Keeper-ом</param>
        /// <param name="timeout">Время таймаута</param>
        public void DeleteKeeper(int keeperId, bool isDelData, int timeout)
        {
            // Both branches below end in this same stored procedure call, run with the caller's
            // timeout.
            Action<int, bool, int> deleteKeeperProcedure = (id, isDel, time) =>
                {
                    SqlParameterInfo[] sqlParameterInfos = new SqlParameterInfo[]
                    {
                        new SqlParameterInfo(IdKeeperParameterName, SqlDbType.Int, id) 
                    };

                    m_dbHelper.ExecuteNonQuery(ExecDeleteKeeperAndData, sqlParameterInfos, timeout);
                };
            
            // When data deletion was requested, the procedure runs without asking the user.
            if (isDelData)
            {
                deleteKeeperProcedure(keeperId, isDelData, timeout);
                return;
            }

            // Otherwise a Yes/No warning box is shown on the calling thread, and answering No
            // leaves the keeper untouched.
            if (MessageBox.Show(Strings.StorageProcedureNotSupported, Strings.Warning,
                MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
            {
                return;
            }

            deleteKeeperProcedure(keeperId, isDelData, timeout);
        }

        #endregion

        #region Function AddTag
        
        /// <summary>
        /// Добавляет новый Tag хранилища
        /// </summary>
        /// <param name="keeperId">ID Keeper-а хранилища</param>
        /// <param name="tag">Описание Tag-а</param>
        public void AddTag(int keeperId, KeeperTag tag)
        {
            // Inserts the tag, then each of its attributes, in one callback on a shared command,
            // writing the new database ids back into the passed objects.
            Constraints.CheckNotNull(tag, "tag");

            m_dbHelper.ExecuteDBAction((sqlConnection, sqlCommand) =>
                {
                    sqlCommand.CommandText = InsertIntoTag;
                    // These parameters are created without an explicit SqlDbType, so the type is
                    // inferred from the value.
                    sqlCommand.Parameters.Add(new SqlParameter(NameParameterName, tag.Name));
                    sqlCommand.Parameters.Add(new SqlParameter(CodeParameterName, tag.Code));
                    sqlCommand.Parameters.Add(new SqlParameter(IdKeeperParameterName, keeperId));

                    // The identity from the trailing SELECT @@IDENTITY becomes tag.ID and is used
                    // as the foreign key for every attribute insert that follows.
                    tag.ID = Convert.ToInt32(sqlCommand.ExecuteScalar());

                    foreach (KeeperTagAttribute keeperTagAttr in tag.Attributes)
                    {
                        sqlCommand.CommandText = InsertIntoAttribute;
                        // Clearing here is required because the command still carries the tag
                        // insert's parameters, or those of the previous attribute.
                        sqlCommand.Parameters.Clear();
                        sqlCommand.Parameters.Add(new SqlParameter(IdTagParameterName, tag.ID));
                        sqlCommand.Parameters.Add(new SqlParameter(NameParameterName, keeperTagAttr.Name));
                        // The bool trend flag is stored as 1 or 0. The value type enum is stored
                        // as its integer value.
                        sqlCommand.Parameters.Add(new SqlParameter(TrendParameterName, Convert.ToInt32(keeperTagAttr.IsTrend)));
                        sqlCommand.Parameters.Add(new SqlParameter(TypeParameterName, Convert.ToInt32(keeperTagAttr.Type)));

                        // Each attribute object receives its new id, so a later UpdateTag call
                        // recognizes it as an existing row.
                        keeperTagAttr.ID = Convert.ToInt32(sqlCommand.ExecuteScalar());
                    }
                }, true);
        }

        #endregion

        #region Function GetKeeperTags
        
        /// <summary>
        /// Возвращает список Tag-ов хранилища связанных с Keeper-ом
        /// </summary>
        /// <param name="keeperId">ID Keeper-а хранилища</param>
        /// <returns>Список Tag-ов хранилища связонных с Keeper-ом</returns>
        public IList<KeeperTag> GetKeeperTags(int keeperId)
        {
            // Loads all tags of the keeper, then runs one attribute query per tag to attach that
            // tag's attributes.
            Constraints.CheckParamPositive(keeperId);

            List<KeeperTag> keeperTagList = new List<KeeperTag>();

            SqlParameterInfo[] sqlParameterInfos = new SqlParameterInfo[]
            {
                new SqlParameterInfo(IdKeeperParameterName, SqlDbType.Int, keeperId)
            };

            // Columns are read by position, so a change in the Tag table's column order would
            // break these casts.
            var dataSourseKeepers = m_dbHelper.ExecuteReader(SelectTag, sqlParameterInfos);
            foreach (var rowItem in dataSourseKeepers)
            {
                keeperTagList.Add(new KeeperTag()
                {
                    ID = (int)rowItem[0],
                    Name = (string)rowItem[2],
                    Code = (string)rowItem[3]
                });
            }
                        
            foreach (var keeperTag in keeperTagList)
            {
                sqlParameterInfos = new SqlParameterInfo[] 
                {
                    new SqlParameterInfo(IdTagParameterName, SqlDbType.Int, keeperTag.ID)
                };

                // One round trip per tag: a keeper with 50 tags causes 51 queries in total.
                var dataSourceKeepersTagAttr = m_dbHelper.ExecuteReader(SelectAttribute, sqlParameterInfos);
                foreach (var rowItem in dataSourceKeepersTagAttr)
                {
                    KeeperTagAttribute keeperTagAttribute = new KeeperTagAttribute()
                    {
                        ID = (int)rowItem[0],
                        Name = (string)rowItem[2],
                        IsTrend = (bool)rowItem[3],
                        Type = (KeeperValueType)((int)rowItem[4])
                    };

                    keeperTag.AddAttribute(keeperTagAttribute);
                }
            }

            return keeperTagList;
        }

        #endregion

        #region Function UpdateTag
        
        /// <summary>
        /// Функция обновляет информацию о Tag-е хранилища
        /// </summary>
        /// <param name="tag">Информация о Tag-е хранилища</param>
        public void UpdateTag(KeeperTag tag)
        {
            // Reconciles the tag's attributes with the database: existing ones are updated, ones
            // with id -1 are inserted, and database rows absent from the object are deleted.
            Constraints.CheckNotNull(tag, "tag");

            //получаем id атрибутов с базы для которых нет атрибутов в объекте, они будут удалены в конце
            List<int> attributeIds = new List<int>();
            SqlParameterInfo[] sqlParameterInfos = new SqlParameterInfo[] 
            {
                new SqlParameterInfo(IdTagParameterName, SqlDbType.Int, tag.ID)
            };

            // Reads the current attribute ids before the write callback begins. Ids still in this
            // list after the loop are the ones to delete.
            var dataSourse = m_dbHelper.ExecuteReader(SelectIdAttr, sqlParameterInfos);
            foreach (var rowItem in dataSourse)
            {
                attributeIds.Add((int)rowItem[0]);
            }

            m_dbHelper.ExecuteDBAction((sqlConnection, sqlCommand) =>
                {
                    // The same command first updates the tag's name and code, then is reused for
                    // each attribute statement.
                    sqlCommand.CommandText = UpdateTagName;
                    sqlCommand.Parameters.Add(new SqlParameter(NameParameterName, tag.Name));
                    sqlCommand.Parameters.Add(new SqlParameter(CodeParameterName, tag.Code));
                    sqlCommand.Parameters.Add(new SqlParameter(IdTagParameterName, tag.ID));
                    sqlCommand.ExecuteNonQuery();

                    //обновляем атрибуты
                    foreach (var kTagAttr in tag.Attributes)
                    {
                        sqlCommand.Parameters.Clear();

                        // An id found in the database list is updated, but only its trend and
                        // type; the attribute name is not written on update.
                        if (attributeIds.Contains(kTagAttr.ID))
                        {
                            sqlCommand.CommandText = UpdateAttribute;
                            sqlCommand.Parameters.Add(new SqlParameter(TrendParameterName, Convert.ToInt32(kTagAttr.IsTrend)));
                            sqlCommand.Parameters.Add(new SqlParameter(TypeParameterName, Convert.ToInt32(kTagAttr.Type)));
                            sqlCommand.Parameters.Add(new SqlParameter(IdAttributeParameterName, kTagAttr.ID));
                            sqlCommand.ExecuteNonQuery();

                            // Removing the id marks it as kept, so it is not deleted below. If the
                            // object holds the same id twice, the second one is no longer found
                            // here.
                            attributeIds.Remove(kTagAttr.ID);
                            continue;
                        }

                        // An id that is neither in this tag's rows nor the new-attribute marker -1
                        // is skipped without any database change.
                        if (kTagAttr.ID != -1)
                        {
                            continue;
                        }

                        sqlCommand.CommandText = InsertIntoAttribute;
                        sqlCommand.Parameters.Add(new SqlParameter(IdTagParameterName, tag.ID));
                        sqlCommand.Parameters.Add(new SqlParameter(NameParameterName, kTagAttr.Name));
                        sqlCommand.Parameters.Add(new SqlParameter(TrendParameterName, Convert.ToInt32(kTagAttr.IsTrend)));
                        sqlCommand.Parameters.Add(new SqlParameter(TypeParameterName, Convert.ToInt32(kTagAttr.Type)));

                        // A new attribute's id is replaced with the identity of the inserted row.
                        kTagAttr.ID = Convert.ToInt32(sqlCommand.ExecuteScalar());
                    }

                    //удаляем удалённые атрибуты
                    if (attributeIds.Count > 0)
                    {
                        StringBuilder strAttributesNames = new StringBuilder();
                        sqlCommand.Parameters.Clear();
                        // Builds one numbered parameter per leftover id. For ids [5, 9] the names
                        // are @AttributeName0 and @AttributeName1, joined as
                        // "@AttributeName0,@AttributeName1".
                        for (int i = 0; i < attributeIds.Count; i++)
                        {
                            string parameterName = AttributeNameParameterName + i;
                            strAttributesNames.Append(i == 0 ? parameterName : string.Format(",{0}", parameterName));
                            sqlCommand.Parameters.Add(new SqlParameter(parameterName, attributeIds[i]));
                        }

                        // The single @AttributeName token in the DELETE text is replaced by that
                        // list, giving "IN (@AttributeName0,@AttributeName1)" with each id bound
                        // separately.
                        sqlCommand.CommandText = DeleteAttributeIn.Replace(AttributeNameParameterName, strAttributesNames.ToString());
                        sqlCommand.ExecuteNonQuery();
                    }
                }, true);
        }

        #endregion

        #region Function DeleteTag
        
        /// <summary>
        /// Удаляет Tag  со всеми его атрибутами и значениями
        /// </summary>
        /// <param name="tagId">ID Tag-а хранилища</param>
        /// <param name="timeout">Время таймаута</param>
        public void DeleteTag(int tagId, int timeout)
        {
            // Points, attributes and the tag row are listed in that order, so rows that refer to
            // the tag come before the tag itself. All three statements share one parameter object.
            Constraints.CheckParamPositive(tagId);

            var sqlParameterInfo = new SqlParameterInfo(IdTagParameterName, SqlDbType.Int, tagId);

            var sqlTagInfos = new Dictionary<string, 
                IEnumerable<SqlParameterInfo>>() 
            {
                { DeletePoint, new SqlParameterInfo[] { sqlParameterInfo } },
                { DeleteAttribute, new SqlParameterInfo[] { sqlParameterInfo } },
                { DeleteTagX, new SqlParameterInfo[] { sqlParameterInfo } }
            };

            // The helper receives the map of statements to parameters together with the caller's
            // timeout.
            m_dbHelper.ExecuteTransaction(sqlTagInfos, timeout);
        }

        #endregion

        #region Function DeletePoints
        
        /// <summary>
        /// Удаляет значения Point из Tag-а
        /// </summary>
        /// <param name="tagId">ID Tag-а хранилища</param>
        /// <param name="timeout">Время таймаута</param>
        public void DeletePoints(int tagId, int timeout)
        {
            // Keeps the tag and its attributes and removes only its points, after clearing the
            // tag's IDlastPoint.
            Constraints.CheckParamPositive(tagId);

            var sqlParameterInfo = new SqlParameterInfo(IdTagParameterName, SqlDbType.Int, tagId);

            var sqlTagInfos = new Dictionary<string, 
                IEnumerable<SqlParameterInfo>>() 
            {
                { UpdateTagX, new SqlParameterInfo[] { sqlParameterInfo } },
                { DeletePoint, new SqlParameterInfo[] { sqlParameterInfo } }
            };

            m_dbHelper.ExecuteTransaction(sqlTagInfos, timeout);
        }

        #endregion

        #region Function CreateStorageProcedure
        
        /// <summary>
        /// Создает хранимые процедуры для хранилища Microsoft SQL Server 
        /// для выполнения сложных операций с данными не через API хранилища Tag-ов
        /// </summary>
        public void CreateStorageProcedure()
        {
            // The script is split on GO lines, since GO separates batches and is not a T-SQL
            // statement. RemoveEmptyEntries drops empty pieces between separators.
            string[] sqlList = MSSQLWTStorage11.GetSqlStoredProcedures().Split(
                new string[] { "\r\nGO\r\n" }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string sqlItem in sqlList)
            {
                try
                {
                    // Each batch runs on its own with no parameters, so a failure in one batch
                    // does not undo the batches before it.
                    m_dbHelper.ExecuteNonQuery(sqlItem, null);
                }
                catch (DbException dbException)
                {
                    // The helper's DbException wraps the SqlException, whose State decides whether
                    // the error is ignored.
                    SqlException sqlException = (SqlException)dbException.InnerException;
                    // An error with State 3 is swallowed and the next batch runs. Any other state
                    // stops the loop and throws the inner SqlException rather than the wrapper.
                    if (sqlException.State != 3)
                    {
                        throw sqlException;
                    }
                }
            }
        }

        #endregion

        #region Function TagNameExists
        
        /// <summary>
        /// Проверяет существует ли Tag с таким именем связанный с keeper-ом
        /// </summary>
        /// <param name="keeperId">ID Keeper-а хранилища</param>
        /// <param name="newName">Имя Tag-а</param>
        /// <returns>Возвращает true - если Tag с таким именем связанный с Keeper-ом в хранилищ найден,
        /// иначе false</returns>
        public bool TagNameExists(int keeperId, string newName)
        {
            // Checks for duplicates only within the given keeper, so the same tag name under
            // another keeper does not count.
            Constraints.CheckParamPositive(keeperId);
            Constraints.CheckNotNullOrEmpty(newName, "newName");

            SqlParameterInfo[] sqlParameterInfos = new SqlParameterInfo[] 
            { 
                new SqlParameterInfo(NameParameterName, SqlDbType.NVarChar, newName),
                new SqlParameterInfo(IdKeeperParameterName, SqlDbType.Int, keeperId)
            };

            object tagsCountObj = m_dbHelper.ExecuteScalar(SelectCountTag, sqlParameterInfos);
            // A null or zero count gives false. Any count of at least one gives true.
            return !m_dbHelper.CheckValueNull(tagsCountObj) && Convert.ToInt32(tagsCountObj) != 0;
        }

        #endregion

        #region Function KeeperNameExists
        
        /// <summary>
        /// Проверяет существует ли запись Keeper с таким именем
        /// </summary>
        /// <param name="name">Имя Keeper-а в таблице Keeper</param>
        /// <returns>Возвращает true - если Keeper с таким именем в таблице найден,
        /// иначе false</returns>
        public bool KeeperNameExists(string name)
        {
            // Compares against display names stored in KeepersProperties, not against the Guid in
            // the Keeper table.
            Constraints.CheckNotNullOrEmpty(name, "name");

            SqlParameterInfo[] sqlParameterInfos = new SqlParameterInfo[]
            {
                new SqlParameterInfo(PropertieNameParameterName, SqlDbType.NVarChar, "KeeperName"),
                new SqlParameterInfo(PropertieValueParameterName, SqlDbType.NVarChar, name)
            };

            object keepersCountObj = m_dbHelper.ExecuteScalar(SelectCountKeeper, sqlParameterInfos);
            // True when any keeper's "KeeperName" property equals the name exactly as the database
            // compares strings.
            return !m_dbHelper.CheckValueNull(keepersCountObj) && Convert.ToInt32(keepersCountObj) != 0;
        }

        #endregion
    }
}
