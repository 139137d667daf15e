namespace DataBase.Tools.WT.MSSQL.StrorageEnergyCity
{
    using System;
    using System.Data;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text.RegularExpressions;
    using Resources;
    using System.Collections;

    using DataBase.Tools.WT.Data;
    using DataBase.Tools.WT.TagMap;

    /// <summary>
    /// Container manager for the EnergyCity storage: resolves tag ids, lists groups and the tags of
    /// a group that match a name mask, and checks configured tags against the database.
    /// </summary>
    public class EnergyCityContainerManager: CommonContainerManager
    {
        private const int DefaultTimeOut = 30; //30 sec

        #region public methods

        internal override int GetTagId(string connectionString, string tagName, SQLKeeperDescription storageVersion)
        {
            // -1 is returned both when no row matches the name and when any step throws, because
            // the catch below swallows every exception.
            int returnValue = -1;
            try
            {
                MsSqlDbHelper sqlHelper = new MsSqlDbHelper();
                sqlHelper.Initialize(connectionString);

                SqlParameterInfo[] prms = 
                {
                    new SqlParameterInfo("Name", SqlDbType.NVarChar, tagName),
                };

                IEnumerable<object[]> arrayObjects = sqlHelper.ExecuteReader(EnergyCityQuery.SelectIdTag, prms);

                // Copying into a list runs the whole reader once, so only the first row is used
                // even when several tags share the name.
                List<object[]> rows = new List<object[]>(arrayObjects);

                if (rows.Count > 0)
                {
                    object[] row = rows[0];
                    returnValue = Convert.ToInt32(row[0]);
                }
            }
            catch (Exception)
            {
            }

            return returnValue;
        }

        /// <summary>
        /// This is an iterator, so the connection is initialised and the query runs only when the
        /// caller starts enumerating, and it runs again on every fresh enumeration.
        /// </summary>
        public override IEnumerable<WTTagsContainer> GetGroupsOfTagsOrSqlKeepers(string connectionString)
        {
            MsSqlDbHelper sqlHelper = new MsSqlDbHelper();
            sqlHelper.Initialize(connectionString);

            IEnumerable<object[]> arrayObjects = sqlHelper.ExecuteReader(EnergyCityQuery.SelectGroupTags);

            foreach (object[] arrayObject in arrayObjects)
            {
                // Column 0 must convert to Int32 and column 1 must be a string; a DBNull name
                // makes the cast throw during enumeration.
                WTTagsContainer container = new WTTagsContainer( Convert.ToInt32(arrayObject[0]), (string)arrayObject[1] );
                yield return container;
            }
        }

        /// <summary>
        /// Returns one error for each configured tag whose id is missing from the database or whose
        /// name differs from the database name; an empty list means every configured tag matched.
        /// </summary>
        internal override List<WTTagError> VerifyTag(Dictionary<int, string> tagsCollection, string connectionString)
        {
            //обьявляем подключение к БД
            MsSqlDbHelper sqlHelper = new MsSqlDbHelper();
            sqlHelper.Initialize(connectionString);

            //коллекция ID тегов из конфигурационного файла
            HashSet<int> tagsFromConfigFile = new HashSet<int>(tagsCollection.Keys);

            //список ошибок для переданных тегов из конфигурационного файла
            List<WTTagError> wrongTagsList = new List<WTTagError>();

            //счетчик тегов переданных из конфигурат. файла
            int tagsFromFileCounter = 0;

            //выбираем из БД ID и наименования всех тегов
            IEnumerable<object[]> arrayObjects = sqlHelper.ExecuteReader(EnergyCityQuery.SelectTagsViaIdAndName);

            //перебираем теги из БД
            foreach (object[] arrayObject in arrayObjects)
            {
                // Database rows whose id is not in the configuration are ignored, so extra tags in
                // the database never produce errors.
                int currentIdFromDB = Convert.ToInt32(arrayObject[0]);

                //проверяем наличие тега из БД в коллекции тегов для мониторинга
                if (tagsCollection.ContainsKey(currentIdFromDB))
                {
                    //+1 совпавший в списке тег
                    tagsFromFileCounter++;

                    //удаляем найденный в БД тег, как обработанный
                    tagsFromConfigFile.Remove(currentIdFromDB);

                    //название текущего тега в БД
                    string currentNameFromDB = (string)arrayObject[1];

                    //если название тега совпадает с указанным в файле
                    if (tagsCollection[currentIdFromDB].Equals(currentNameFromDB))
                    {

                        //проверка счетчика на равенство кол-ву тегов в конфигурационном файле
                        // (дальше можно не перебирать и обнаружить ошибки)
                        if (tagsFromFileCounter.Equals(tagsCollection.Count)) break;

                        // The scan stops early once the counter reaches the number of configured
                        // tags; with 3 configured ids, the third matching row ends the loop.
                        continue;
                    }
                    else
                    {
                        //формируем сообщение
                        WTTagError error = new WTTagError
                        {
                            ErrorCode = 1,
                            ErrorDescription = "Отсутствует тег в БД",
                            TagId = currentIdFromDB,
                            TagName = tagsCollection[currentIdFromDB]
                        };

                        //добавляем в коллекцию сообщений об ошибках
                        wrongTagsList.Add(error);

                        //проверка счетчика на равенство кол-ву тегов в конфигурационном файле
                        // (дальше можно не перебирать и обнаружить ошибки)
                        if (tagsFromFileCounter.Equals(tagsCollection.Count)) break;
                    }
                }
            }

            //перебираем теги из конфигурационного файла, которые не были найдены в БД
            foreach (int tagFromFile in tagsFromConfigFile)
            {
                //фромируем сообщение
                WTTagError error = new WTTagError
                {
                    ErrorCode = 1,
                    ErrorDescription = "Отсутствует тег в БД",
                    TagId = tagFromFile,
                    TagName = tagsCollection[tagFromFile]
                };

                //добавляем в коллекцию сообщений об ошибке
                wrongTagsList.Add(error);
            }

            //очищаем
            tagsFromConfigFile.Clear();

            return wrongTagsList;
        }

        public override IEnumerable<WTTag> GetListTagsByGroup(WTTagsContainer group, string connectionString, string maska)
        {
            // Turns the wildcard mask into an anchored regex: '.' becomes a literal dot, '*' means
            // any run of characters and '?' means exactly one character, so "Grp.T?*" matches
            // "Grp.T1a" but not "GrpXT1". Other regex metacharacters in the mask are literal, and
            // a null mask throws here, before anything is enumerated.
            var maskRegEx = new Regex('^'+Regex.Escape(maska).Replace("\\*", ".*").Replace("\\?", ".")+'$');

            MsSqlDbHelper sqlHelper = new MsSqlDbHelper();
            sqlHelper.Initialize(connectionString);

            SqlParameterInfo[] prms = 
            {
                new SqlParameterInfo("IdGroupTag", SqlDbType.Int, group.Id),
                new SqlParameterInfo("Name", SqlDbType.NVarChar, "%"),
            };

            IEnumerable<object[]> arrayObjects = sqlHelper.ExecuteReaderViaDateTable( DefaultTimeOut, EnergyCityQuery.SelectTagsByGroupId, prms);

            foreach (object[] arrayObject in arrayObjects)
            {
                // Char 46 is '.', so the mask is tested against "GroupName.TagName" and not
                // against the bare tag name.
                string complexTagName = String.Format("{0}{1}{2}", group.Name, (char)46, arrayObject[1]);
                if (maskRegEx.IsMatch(complexTagName))
                {
                    int idTag = Convert.ToInt32(arrayObject[0]);
                    List<WTTagAttribute> listAttributes = new List<WTTagAttribute>();
                    // Column 2 holds the numeric data-type id; ids outside the known cases map to
                    // VT_EMPTY and to KeeperValueType.NotSupported.
                    var energyCityDataType = (EnergyCityIdDataType) Convert.ToInt32(arrayObject[2]);

                    KeeperValueType keeperValType = EnergyCityDataTypeConverter.ConvertToKeeperValueType(energyCityDataType);
                    listAttributes.Add( new WTTagAttribute( idTag, GeneralAttributeName, true, keeperValType, true ) );
                    // The tag carries only the bare name from column 1, while the mask was matched
                    // against the group-qualified name.
                    yield return new WTTag(idTag, (string)arrayObject[1], EnergyCityDataTypeConverter.ConvertToVarEnum(energyCityDataType), listAttributes);
                }
            }
        }

        /// <summary>
        /// Enumerates the whole filtered listing to count it, so every call runs the query and
        /// builds each tag and its attribute.
        /// </summary>
        internal override int GetCountTagsInGroup(WTTagsContainer group, string connectionString, string maska)
        {
            int count = 0;
            foreach (WTTag tag in this.GetListTagsByGroup(group, connectionString, maska))
            {
                count++;
            }
            return count;
        }

        internal override List<WTTagAttribute> GetAttribites(int idTag, string connectionString)
        {
            // Always returns an empty list; idTag and connectionString are not used.
            List<WTTagAttribute> result = new List<WTTagAttribute>();
            return result;
        }

        #endregion  public methods
    }
}
