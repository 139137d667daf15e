/*
 * Reads and edits keepers, their tags and each tag's attributes in a SQL Server store through the
 * MsSqlDbHelper in m_dbHelper, which takes its connection from ConnectionString. A keeper is a
 * Keeper row whose KeeperName column holds its Guid, and its display name is kept as the
 * "KeeperName" row of KeepersProperties. Adding a keeper, adding a tag and updating a tag each run
 * inside one ExecuteDBAction callback that reuses a single SqlCommand. Deleting a tag first clears
 * its rows from every Point_ archive table listed in TableList, then removes its attributes and
 * the tag through ExecuteTransaction. Rows are read by column position, so the code depends on the
 * tables' column order.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Text;
using System.Windows.Forms;

using DataBase.Tools.WT.Data;
using Ralvatix.Tools.Utilities;
#endregion

namespace DataBase.Tools.WT.MSSQL.StorageVersion12
{
    /// <summary>
    /// Класс для редактирования хранилища WT записей.
    /// </summary>
    internal sealed class MSSQLWTStorageEditor12 : IWTStorageEditor
    {
        #region Параметры SQL команд

        private const string AttributeNameParameterName = "@AttributeName";
        private const string CodeParameterName = "@Code";
        private const string IdAttributeParameterName = "@IDAttribute";
        private const string IdKeeperParameterName = "@IDKeeper";
        private const string IdTagParameterName = "@IDTag";
        private const string KeeperNameParameterName = "@KeeperName";
        private const string NameParameterName = "@Name";
        private const string PropertieNameParameterName = "@PropertieName";
        private const string PropertieValueParameterName = "@PropertieValue";
        private const string TableNameParameterName = "@TableName";
        private const string TrendParameterName = "@Trend";
        private const string TypeParameterName = "@Type";

        #endregion

        #region Текст SQL запросов

        private const string SelectAttribute = "SELECT * FROM Attribute WHERE IDTag = @IDTag";
        private const string SelectCountKeeper = @"SELECT COUNT(*) FROM KeepersProperties WHERE PropertieName = " +
            @"@PropertieName AND PropertieValue = @PropertieValue";
        private const string SelectCountKeepersProperties = @"SELECT Count(*) FROM KeepersProperties WHERE " +
            @"IDKeeper = @IDKeeper AND PropertieName = @PropertieName";
        private const string SelectCountTag = @"SELECT COUNT(*) FROM Tag WHERE Name = @Name AND IDKeeper = @IDKeeper";
        private const string SelectIdAttribute = "SELECT IDAttribute FROM Attribute WHERE IDTag = @IDTag";
        /// <summary>
        /// KeeperName here is compared with a Guid bound as UniqueIdentifier; the readable name
        /// lives in KeepersProperties.
        /// </summary>
        private const string SelectIdKeeper = "SELECT IDKeeper FROM Keeper WHERE KeeperName = @KeeperName";
        private const string SelectKeepers = "SELECT * FROM Keeper WHERE KeeperName <> @KeeperName";
        private const string SelectPropertieValue = @"SELECT PropertieValue FROM KeepersProperties WHERE IDKeeper = @IDKeeper " +
            @"AND PropertieName = @PropertieName";
        private const string SelectTag = "SELECT * FROM Tag WHERE IDKeeper = @IDKeeper";
        private const string SelectStartDate = "SELECT StartDate FROM TableList ORDER BY StartDate ASC";

        private const string InsertIntoAttribute = "INSERT INTO Attribute (IDtag, Name, Trend, Type) VALUES (" +
            @"@IDTag,@Name,@Trend,@Type) SELECT @@IDENTITY AS 'Identity'";
        private const string InsertIntoKeeper = "INSERT INTO Keeper(KeeperName) VALUES(@KeeperName) SELECT @@IDENTITY AS 'Identity'";
        private const string InsertIntoKeepersProperties = @"INSERT INTO KeepersProperties (IDKeeper, PropertieName, PropertieValue) " +
            @"VALUES(@IDKeeper,@PropertieName, @PropertieValue);";
        private const string InsertIntoTag = @"INSERT INTO Tag (Name, Code, IDKeeper) VALUES (@Name,@Code,@IDKeeper) SELECT @@IDENTITY AS 'Identity'";

        private const string UpdateAttribute = @"UPDATE Attribute SET Trend = @Trend, Type = @Type WHERE IDAttribute = @IDAttribute";
        private const string UpdateKeepersProperties = @"UPDATE KeepersProperties SET PropertieValue = @PropertieValue " +
            @"WHERE IDKeeper = @IDKeeper AND PropertieName = @PropertieName";
        private const string UpdateTagName = "UPDATE Tag SET Name = @Name, Code = @Code WHERE IDTag = @IDTag";

        private const string DeleteAttribute = "DELETE FROM Attribute WHERE IDTag = @IDTag";
        private const string DeleteAttributeIn = "DELETE FROM Attribute WHERE IDAttribute IN (@AttributeName)";
        private const string DeletePoint = "DELETE FROM @TableName WHERE IDTag = @IDTag";
        private const string DeleteTagX = "DELETE FROM Tag WHERE IDTag = @IDTag";

        private const string ExecDeleteKeeperAndData = "EXEC DeleteKeeperAndData @IDKeeper";
        private const string ExecDeleteKeeper = "EXEC DeleteKeeper @IDKeeper";

        #endregion

        private readonly MsSqlDbHelper m_dbHelper;

        public MSSQLWTStorageEditor12()
        {
            m_dbHelper = new MsSqlDbHelper();
        }

        #region IWTStorageEditor implementation

        public string ConnectionString
        {
            get { return m_dbHelper.ConnectionString; }
            set { m_dbHelper.ConnectionString = value; }
        }

        /// <summary>
        /// Returns the database ID of the keeper with Guid keeperId, creating it when absent. An
        /// existing keeper's ID is returned as is, and keeperName is then not written. A new keeper
        /// gets a Keeper row and then a "KeeperName" property row holding keeperName, both inside
        /// one callback. If the insert yields no identity, -1 is returned and no property row is
        /// added.
        /// </summary>
        public int AddStorageKeeper(Guid keeperId, string keeperName)
        {
            Constraints.CheckNotNullOrEmpty(keeperName, "keeperName");

            SqlParameterInfo[] parameters = new SqlParameterInfo[] { 
                new SqlParameterInfo(KeeperNameParameterName, SqlDbType.UniqueIdentifier, keeperId),};

            object value = m_dbHelper.ExecuteScalar(SelectIdKeeper, parameters);

            if (m_dbHelper.CheckValueNull(value))
            {
                int keeperDbID = -1;

                m_dbHelper.ExecuteDBAction(
                delegate(SqlConnection sqlConnection, SqlCommand sqlCommand)
                {
                    sqlCommand.CommandText = InsertIntoKeeper;
                    sqlCommand.Parameters.Clear();
                    sqlCommand.Parameters.Add(new SqlParameter(KeeperNameParameterName, SqlDbType.UniqueIdentifier) { Value = keeperId });

                    object insertValue = sqlCommand.ExecuteScalar();
                    if (m_dbHelper.CheckValueNull(insertValue))
                    {
                        keeperDbID = -1;
                        return;
                    }

                    // The new identity must be known before the property row can point at the
                    // keeper through IDKeeper.
                    keeperDbID = Convert.ToInt32(insertValue);

                    // добавим имя сборщика в его свойства
                    sqlCommand.CommandText = InsertIntoKeepersProperties;
                    sqlCommand.Parameters.Clear();
                    sqlCommand.Parameters.Add(new SqlParameter(IdKeeperParameterName, SqlDbType.Int) { Value = keeperDbID });
                    sqlCommand.Parameters.Add(new SqlParameter(PropertieNameParameterName, SqlDbType.NVarChar) { Value = "KeeperName" });
                    sqlCommand.Parameters.Add(new SqlParameter(PropertieValueParameterName, SqlDbType.NVarChar) { Value = keeperName });
                    sqlCommand.ExecuteNonQuery();

                    return;
                }, true);

                return keeperDbID;
            }
            else
                return Convert.ToInt32(value);
        }

        /// <summary>
        /// Works in two passes: first it maps every returned Keeper row's ID (column 0) to its Guid
        /// (column 1), then it runs one query per keeper for its "KeeperName" property. A keeper
        /// without that property gets String.Empty as its name, and a repeated ID in the first pass
        /// makes Dictionary.Add throw.
        /// </summary>
        public IList<StorageKeeper> GetKeeperList()
        {
            List<StorageKeeper> keepers = new List<StorageKeeper>();
            SqlParameterInfo[] parameters = new SqlParameterInfo[] {                     
                new SqlParameterInfo(KeeperNameParameterName, SqlDbType.UniqueIdentifier, Guid.Empty)};

            var keeperIdGuidDictionary = new Dictionary<int, Guid>();
            foreach (object[] keeperRow in m_dbHelper.ExecuteReader(SelectKeepers, parameters))
                keeperIdGuidDictionary.Add((int)keeperRow[0], (Guid)keeperRow[1]);

            foreach (int keeperID in keeperIdGuidDictionary.Keys)
            {
                parameters = new SqlParameterInfo[] { 
                new SqlParameterInfo(IdKeeperParameterName, SqlDbType.Int, keeperID),
                new SqlParameterInfo(PropertieNameParameterName, SqlDbType.NVarChar, "KeeperName")};

                var result = m_dbHelper.ExecuteScalar(SelectPropertieValue, parameters);

                if (m_dbHelper.CheckValueNull(result))
                    keepers.Add(new StorageKeeper(keeperID, String.Empty, keeperIdGuidDictionary[keeperID]));
                else
                    keepers.Add(new StorageKeeper(keeperID, result.ToString(), keeperIdGuidDictionary[keeperID]));
            }

            return keepers;
        }

        /// <summary>
        /// Writes keeper.Name as the "KeeperName" property of keeper.ID. When no such row exists
        /// (count 0, or a null result taken as 0), it inserts one; otherwise it updates the
        /// existing value.
        /// </summary>
        public void UpdateKeeper(StorageKeeper keeper)
        {
            Constraints.CheckNotNull(keeper, "keeper");
            SqlParameterInfo[] parameters = new SqlParameterInfo[] { 
                new SqlParameterInfo(IdKeeperParameterName, SqlDbType.Int, keeper.ID),
                new SqlParameterInfo(PropertieNameParameterName, SqlDbType.NVarChar, "KeeperName")};
            object result = m_dbHelper.ExecuteScalar(SelectCountKeepersProperties, parameters);
            int cnt = 0;
            if (!m_dbHelper.CheckValueNull(result))
                cnt = Convert.ToInt32(result);

            parameters = new SqlParameterInfo[] { 
                new SqlParameterInfo(IdKeeperParameterName, SqlDbType.Int, keeper.ID),
                new SqlParameterInfo(PropertieNameParameterName, SqlDbType.NVarChar, "KeeperName"),
                new SqlParameterInfo(PropertieValueParameterName, SqlDbType.NVarChar, keeper.Name),};
            m_dbHelper.ExecuteNonQuery(cnt == 0 ? InsertIntoKeepersProperties : UpdateKeepersProperties, parameters);
        }

        /// <summary>
        /// Without isDelData, the user must confirm a Yes/No box, and No returns without touching
        /// the database. With isDelData no prompt appears, and DeleteKeeperAndData runs instead of
        /// DeleteKeeper. Either way timeout applies to that single call.
        /// </summary>
        public void DeleteKeeper(int keeperId, bool isDelData, int timeout)
        {
            if (!isDelData &&
                MessageBox.Show(DataBase.Tools.WT.MSSQL.Strings.StorageProcedureNotSupported, DataBase.Tools.WT.MSSQL.Strings.Warning,
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                return;

            SqlParameterInfo[] parameters = new SqlParameterInfo[] { new SqlParameterInfo(IdKeeperParameterName, SqlDbType.Int, keeperId) };
            m_dbHelper.ExecuteNonQuery(isDelData ? ExecDeleteKeeperAndData : ExecDeleteKeeper, parameters, timeout);
        }

        /// <summary>
        /// Inserts the tag and then each of its attributes in one callback, writing the generated
        /// identities back into tag.ID and every attribute.ID, so the caller's objects hold
        /// database IDs afterwards.
        /// </summary>
        public void AddTag(int keeperId, KeeperTag tag)
        {
            Constraints.CheckNotNull(tag, "tag");
            m_dbHelper.ExecuteDBAction(
            delegate(SqlConnection sqlConnection, SqlCommand sqlCommand)
            {
                sqlCommand.CommandText = InsertIntoTag;
                sqlCommand.Parameters.Add(new SqlParameter(NameParameterName, tag.Name));
                sqlCommand.Parameters.Add(new SqlParameter(CodeParameterName, tag.Code));
                sqlCommand.Parameters.Add(new SqlParameter(IdKeeperParameterName, keeperId));
                tag.ID = Convert.ToInt32(sqlCommand.ExecuteScalar());

                foreach (KeeperTagAttribute attribute in tag.Attributes)
                {
                    sqlCommand.CommandText = InsertIntoAttribute;
                    // The command still carries the tag's or the previous attribute's parameters,
                    // so they are cleared first. IsTrend is stored as 0 or 1 and Type as its
                    // integer value.
                    sqlCommand.Parameters.Clear();
                    sqlCommand.Parameters.Add(new SqlParameter(IdTagParameterName, tag.ID));
                    sqlCommand.Parameters.Add(new SqlParameter(NameParameterName, attribute.Name));
                    sqlCommand.Parameters.Add(new SqlParameter(TrendParameterName, Convert.ToInt32(attribute.IsTrend)));
                    sqlCommand.Parameters.Add(new SqlParameter(TypeParameterName, Convert.ToInt32(attribute.Type)));
                    attribute.ID = Convert.ToInt32(sqlCommand.ExecuteScalar());
                }
                return;
            }, true);
        }

        /// <summary>
        /// Loads all of the keeper's tags, then runs one more query per tag to fill its attributes.
        /// Tags take ID, Name and Code from columns 0, 2 and 3. Attributes take ID, Name, Trend and
        /// Type from columns 0, 2, 3 and 4, with Trend read as bool and Type cast to
        /// KeeperValueType.
        /// </summary>
        public IList<KeeperTag> GetKeeperTags(int keeperId)
        {
            Constraints.CheckParamPositive(keeperId);

            List<KeeperTag> tags = new List<KeeperTag>();

            SqlParameterInfo[] parameters = new SqlParameterInfo[] { 
                new SqlParameterInfo(IdKeeperParameterName, SqlDbType.Int, keeperId),};
            foreach (object[] tagRow in m_dbHelper.ExecuteReader(SelectTag, parameters))
            {
                KeeperTag tag = new KeeperTag()
                {
                    ID = (int)tagRow[0],
                    Name = (string)tagRow[2],
                    Code = (string)tagRow[3],
                };
                tags.Add(tag);
            }

            foreach (KeeperTag tag in tags)
            {
                parameters = new SqlParameterInfo[] { 
                new SqlParameterInfo(IdTagParameterName, SqlDbType.Int, tag.ID),};

                foreach (object[] attributeRow in m_dbHelper.ExecuteReader(SelectAttribute, parameters))
                {
                    KeeperTagAttribute attribute = new KeeperTagAttribute()
                    {
                        ID = (int)attributeRow[0],
                        Name = (string)attributeRow[2],
                        IsTrend = (bool)attributeRow[3],
                        Type = (KeeperValueType)(int)attributeRow[4],
                    };
                    tag.AddAttribute(attribute);
                }
            }
            return tags;
        }

        /// <summary>
        /// Brings the stored tag in line with tag. The attribute IDs already stored for it are read
        /// first. Then, inside one callback, its name and code are updated and each attribute in
        /// tag.Attributes is matched against that ID list.
        /// </summary>
        public void UpdateTag(KeeperTag tag)
        {
            Constraints.CheckNotNull(tag, "tag");

            List<int> attributeIds = new List<int>();
            SqlParameterInfo[] parameters = new SqlParameterInfo[] { 
                new SqlParameterInfo(IdTagParameterName, SqlDbType.Int, tag.ID)};
            foreach (object[] row in m_dbHelper.ExecuteReader(SelectIdAttribute, parameters))
            {
                attributeIds.Add((int)row[0]);
            }

            m_dbHelper.ExecuteDBAction(
            delegate(SqlConnection sqlConnection, SqlCommand sqlCommand)
            {
                sqlCommand.CommandText = UpdateTagName;
                sqlCommand.Parameters.Add(new SqlParameter(NameParameterName, tag.Name));
                sqlCommand.Parameters.Add(new SqlParameter(CodeParameterName, tag.Code));
                sqlCommand.Parameters.Add(new SqlParameter(IdTagParameterName, tag.ID));
                sqlCommand.ExecuteNonQuery();

                foreach (KeeperTagAttribute attribute in tag.Attributes)
                {
                    sqlCommand.Parameters.Clear();

                    // A stored attribute is updated (only Trend and Type; its name is not
                    // rewritten) and struck off the list. ID -1 marks a new attribute, which is
                    // inserted and receives its identity. Any other unknown ID is left untouched.
                    if (attributeIds.Contains(attribute.ID))
                    {
                        sqlCommand.CommandText = UpdateAttribute;
                        sqlCommand.Parameters.Add(new SqlParameter(TrendParameterName, Convert.ToInt32(attribute.IsTrend)));
                        sqlCommand.Parameters.Add(new SqlParameter(TypeParameterName, Convert.ToInt32(attribute.Type)));
                        sqlCommand.Parameters.Add(new SqlParameter(IdAttributeParameterName, attribute.ID));
                        sqlCommand.ExecuteNonQuery();
                        attributeIds.Remove(attribute.ID);
                    }
                    else if (attribute.ID == -1)
                    {
                        sqlCommand.CommandText = InsertIntoAttribute;
                        sqlCommand.Parameters.Add(new SqlParameter(IdTagParameterName, tag.ID));
                        sqlCommand.Parameters.Add(new SqlParameter(NameParameterName, attribute.Name));
                        sqlCommand.Parameters.Add(new SqlParameter(TrendParameterName, Convert.ToInt32(attribute.IsTrend)));
                        sqlCommand.Parameters.Add(new SqlParameter(TypeParameterName, Convert.ToInt32(attribute.Type)));
                        attribute.ID = Convert.ToInt32(sqlCommand.ExecuteScalar());
                    }
                }

                // IDs still left were stored for the tag but are absent from tag.Attributes, so
                // one statement deletes them. With three IDs the text becomes "IN
                // (@AttributeName0,@AttributeName1,@AttributeName2)", and each name is bound to
                // one ID.
                if (attributeIds.Count > 0)
                {
                    StringBuilder ids = new StringBuilder();
                    ids.Append(AttributeNameParameterName + "0");
                    for (int i = 1; i < attributeIds.Count; i++)
                        ids.Append(String.Format(",{0}{1}", AttributeNameParameterName, i));

                    sqlCommand.CommandText = DeleteAttributeIn.Replace(AttributeNameParameterName, ids.ToString());
                    sqlCommand.Parameters.Clear();
                    for (int i = 0; i < attributeIds.Count; i++)
                        sqlCommand.Parameters.Add(new SqlParameter(AttributeNameParameterName + i, attributeIds[i]));
                    sqlCommand.ExecuteNonQuery();
                }
                return;
            }, true);
        }

        /// <summary>
        /// Point rows go first, through DeletePoints with the given timeout. Attribute rows and the
        /// tag row are then handed to ExecuteTransaction, with the attributes listed before the tag
        /// they refer to.
        /// </summary>
        public void DeleteTag(int tagId, int timeout)
        {
            DeletePoints(tagId, timeout);

            SqlParameterInfo[] parameters = new SqlParameterInfo[] { 
                new SqlParameterInfo(IdTagParameterName, SqlDbType.Int, tagId)};

            var sqlToExecute = new Dictionary<string, IEnumerable<SqlParameterInfo>>
            {
                {DeleteAttribute, parameters},
                {DeleteTagX, parameters}
            };

            m_dbHelper.ExecuteTransaction(sqlToExecute);
        }

        // Используется для удаления точек при удалении тэга из хранилища.
        public void DeletePoints(int tagId, int timeout)
        {
            Constraints.CheckParamPositive(tagId);

            List<DateTime> table = new List<DateTime>();
            // When reading TableList fails, the error is logged and rethrown, so no point rows
            // are deleted and DeleteTag does not go on to remove the tag itself.
            FillArhiveTableList(table);

            // Each StartDate from TableList names one archive table, "Point_" plus its year and
            // month, and the tag's rows are deleted from every such table with one statement each.
            foreach (DateTime dateTime in table)
            {
                string tableNameTemplate = String.Format("Point_{0}", GetTableTimeFormat(dateTime));

                SqlParameterInfo[] parameters = new SqlParameterInfo[] {                     
                    new SqlParameterInfo(IdTagParameterName, SqlDbType.Int, tagId)
                };
                m_dbHelper.ExecuteNonQuery(DeletePoint.Replace(TableNameParameterName, tableNameTemplate), parameters, timeout);
            }
        }

        /// <summary>
        /// Runs the script from MSSQLWTStorage12.GetSqlStoredProcedures batch by batch, split on GO
        /// lines delimited by CRLF, because GO is a client batch separator and not T-SQL. A batch
        /// that fails with SqlException.State 3 is skipped and the next one runs; any other
        /// database error ends the loop and is rethrown.
        /// </summary>
        public void CreateStorageProcedure()
        {
            string sqlScript = MSSQLWTStorage12.GetSqlStoredProcedures();
            string[] sqlQueries = sqlScript.Split(new string[] { "\r\nGO\r\n" }, StringSplitOptions.RemoveEmptyEntries);

            foreach (string sql in sqlQueries)
            {
                try
                {
                    m_dbHelper.ExecuteNonQuery(sql,null);
                }
                catch (DbException ex)
                {
                    SqlException sqlex = (SqlException) ex;

                    if (sqlex.State != 3)
                    {
                        throw sqlex;
                    }
                }
            }
        }
        #endregion

        #region Members

        // Проверяет, существует ли тег данного сборщика с заданным именем.
        public bool TagNameExists(int keeperId, string newName)
        {
            Constraints.CheckParamPositive(keeperId);
            Constraints.CheckNotNullOrEmpty(newName, "newName");
            bool isNameExist = false;
            SqlParameterInfo[] parameters = new SqlParameterInfo[] { 
                new SqlParameterInfo(NameParameterName, SqlDbType.NVarChar, newName), 
                new SqlParameterInfo(IdKeeperParameterName, SqlDbType.Int, keeperId),
            };
            // A null scalar counts as no match, so the result is false rather than an exception.
            object value = m_dbHelper.ExecuteScalar(SelectCountTag, parameters);
            if (!m_dbHelper.CheckValueNull(value))
                isNameExist = Convert.ToInt32(value) != 0;
            return isNameExist;
        }

        /// <summary>
        /// Searches the "KeeperName" property values of all keepers, that is display names, not the
        /// Guids in Keeper.KeeperName. Any count above zero means the name is taken.
        /// </summary>
        public bool KeeperNameExists(string name)
        {
            Constraints.CheckNotNullOrEmpty(name, "name");

            bool isNameExist = false;
            SqlParameterInfo[] parameters = new SqlParameterInfo[] { 
                new SqlParameterInfo(PropertieNameParameterName, SqlDbType.NVarChar, "KeeperName"), 
                new SqlParameterInfo(PropertieValueParameterName, SqlDbType.NVarChar, name)
            };
            object value = m_dbHelper.ExecuteScalar(SelectCountKeeper, parameters);
            if (!m_dbHelper.CheckValueNull(value))
                isNameExist = Convert.ToInt32(value) != 0;

            return isNameExist;
        }

        // Создает список архивных таблиц по данным таблицы TableList
        private void FillArhiveTableList(List<DateTime> tables)
        {
            Constraints.CheckNotNull(tables, "tables");

            // Dates are gathered in ascending StartDate order into a local list and copied into
            // tables only after the whole read succeeds. On a database error the caller's list is
            // left unchanged, and the error is logged through DBEnvironment and rethrown.
            try
            {
                List<DateTime> list = new List<DateTime>();

                foreach (object[] result in m_dbHelper.ExecuteReader(SelectStartDate, null))
                {
                    list.Add((DateTime)result[0]);
                }
                tables.Clear();
                tables.AddRange(list);
            }
            catch (DbException ex)
            {
                DBEnvironment.Instance.WriteException(ex);
                throw;
            }
        }

        // Вычисляет суффикс имени таблицы точек для данного времени.
        private static string GetTableTimeFormat(DateTime pointTime)
        {
            // The date is clamped to the SqlDateTime range first. Month is not zero-padded, so
            // month 3 adds "3" after the year digits and month 11 adds "11".
            pointTime = MSSQLWTStorageTools.GetSQLServerTime(pointTime);
            return String.Format("{0}{1}", pointTime.Year, pointTime.Month);
        }
        #endregion
    }
}
