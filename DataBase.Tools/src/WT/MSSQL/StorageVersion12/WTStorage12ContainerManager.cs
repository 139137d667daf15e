/*
 * Reads tag and keeper metadata for storage version 12 through MsSqlDbHelper queries. Each method
 * initializes its own helper from the connection string it is given. The methods look up a tag id
 * by name, list keepers as tag groups, check a set of id–name pairs against the database, and read
 * tags and attributes of a group filtered by a wildcard mask. Tag listing rebuilds tags from rows
 * that arrive one per attribute and groups them by consecutive tag id. Matching against the mask
 * is done in memory after the query returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Data.SqlClient;
using DataBase.Tools.WT.TagMap;
using DataBase.Tools.WT.Data;
using System.Data;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;

namespace DataBase.Tools.WT.MSSQL.StorageVersion12
{
    /// <summary>
    /// Overrides the CommonContainerManager members for the version 12 schema. It keeps no fields,
    /// so it has no state between calls.
    /// </summary>
    public class WTStorage12ContainerManager : CommonContainerManager
    {

        /// <summary>
        /// Queries by tag name and the keeper Guid from storageVersion, and returns the first
        /// column of the first row as an int. Returns -1 when no row matches.
        /// </summary>
        internal override int GetTagId(string connectionString, string tagName, SQLKeeperDescription storageVersion)
        {
            int idTag = -1;

            MsSqlDbHelper sqlDbHelper = new MsSqlDbHelper();

            sqlDbHelper.Initialize(connectionString);

            SqlParameterInfo[] sqlParameterInfos = {   new SqlParameterInfo("tagName", SqlDbType.NVarChar, tagName),
                                                       new SqlParameterInfo("keeperName", SqlDbType.UniqueIdentifier, storageVersion.GuidKeeper)};

            var objectArrayEnunerable = sqlDbHelper.ExecuteReader(SQLQueryText12.SelectIdTag, sqlParameterInfos);


            // Reading all rows into a list ends the reader, even though only the first row is
            // used.
            var arrayObject = new List<object[]>(objectArrayEnunerable);

            if (arrayObject.Count > 0)
            {
                object[] messageTransport = arrayObject[0];
                idTag = Convert.ToInt32(messageTransport[0]);
            }

            return idTag;
        }

        /// <summary>
        /// Lazily yields one WTTagsContainer per keeper row. Column 0 becomes the id and column 1
        /// the name, and each container has a null third argument and no child containers.
        /// </summary>
        public override IEnumerable<WTTagsContainer> GetGroupsOfTagsOrSqlKeepers(string connectionString)
        {
            MsSqlDbHelper sqlHelper = new MsSqlDbHelper();
            sqlHelper.Initialize(connectionString);

            var keeperRows = sqlHelper.ExecuteReader(SQLQueryText12.SelectKeepers, null);
            foreach (var keeperRow in keeperRows)
            {
                string emptySqlKeeper = keeperRow[1].ToString();
                // A keeper whose name is exactly "MSSQLWT12" (case-sensitive) is left out of the
                // result.
                if (!emptySqlKeeper.Equals("MSSQLWT12"))
                {
                    WTTagsContainer container = new WTTagsContainer(
                        Convert.ToInt32(keeperRow[0])
                        , emptySqlKeeper
                        , null
                        , new WTTagsContainer[0]);

                    yield return container;
                }
            }

        }

        /// <summary>
        /// Returns one error with ErrorCode 1 for each requested id whose stored name differs, and
        /// for each id not found at all. An empty collection returns an empty list after all rows
        /// have been read.
        /// </summary>
        internal override List<WTTagError> VerifyTag(Dictionary<int, string> tagsCollection, string connectionString)
        {
            MsSqlDbHelper sqlHelper = new MsSqlDbHelper();
            sqlHelper.Initialize(connectionString);

            // Holds the ids not yet seen; whatever is left after the scan is reported as missing.
            HashSet<Int32> hastsetIdTags = new HashSet<Int32>(tagsCollection.Keys);

            List<WTTagError> listWTTagError = new List<WTTagError>();
            int numberTags = 0;

            var resultSpEnumerable = sqlHelper.ExecuteReader(SQLQueryText12.SelectTagsViaIdAndName, null);

            foreach (Object[] objects in resultSpEnumerable)
            {
                var idTag = Convert.ToInt32(objects[0]);
                if (tagsCollection.ContainsKey(idTag))
                {
                    numberTags++;
                    hastsetIdTags.Remove(idTag);
                    var name = (String)objects[1];


                    // Example: requested {5:"A", 7:"B"} and rows (5,"A"), (9,"X"), (7,"C"). Id 9
                    // is ignored, 7 gets a name-mismatch error, and the count reaches 2, so the
                    // scan stops with an empty set and returns one error.
                    if (!tagsCollection[idTag].Equals(name))
                    {
                        listWTTagError.Add(new WTTagError {ErrorCode = 1, ErrorDescription = "Отсутствует тег в БД", TagId = idTag, TagName = tagsCollection[idTag] });

                        // Once every requested id has been seen, the remaining rows are not read.
                        // Both branches stop the scan the same way.
                        if (numberTags.Equals(tagsCollection.Count))
                            break;
                    }
                    else
                    {
                        if (numberTags.Equals(tagsCollection.Count))
                            break;
                    } 

                }
            }

            // Ids never returned by the query get the same code and description as name
            // mismatches.
            foreach (var idTag in hastsetIdTags)
            {
                listWTTagError.Add(new WTTagError { ErrorCode = 1, ErrorDescription = "Отсутствует тег в БД", TagId = idTag, TagName = tagsCollection[idTag] });

            }

            hastsetIdTags.Clear();
            return listWTTagError;
        }

        /// <summary>
        /// Mask syntax: "*" matches any run of characters, "?" matches one character, and every
        /// other character, "." and regex metacharacters included, is literal. The match is
        /// made against "group.tagName", so with group "G" the mask "G.T*" matches tag "T1".
        /// </summary>
        public override IEnumerable<WTTag> GetListTagsByGroup(WTTagsContainer group, string connectionString, string maska)
        {

            // Regex.Escape turns "*" and "?" into "\*" and "\?", and only those escaped forms are
            // then rewritten. For example, mask "G.T?" becomes "^G\.T.$".
            Regex re = new Regex("^" + Regex.Escape(maska).Replace("\\*", ".*").Replace("\\?", ".") + "$");
            MsSqlDbHelper sqlHelper = new MsSqlDbHelper();
            sqlHelper.Initialize(connectionString);
            //params
            SqlParameterInfo[] paramSqlParameterInfo = {new SqlParameterInfo("IDKeeper",SqlDbType.Int,group.Id),
                                                            new SqlParameterInfo("Name",SqlDbType.NVarChar,"%")};
            
            //Select id tag
            var resultSpEnumerable = sqlHelper.ExecuteReader(SQLQueryText12.SelectTagsByKeeperOptimize, paramSqlParameterInfo);

            // Attributes with these names mark a tag's main value: such a row creates the WTTag
            // and its attribute is flagged true.
            HashSet<string> HashSetIgnoreAttributes = new HashSet<string>();
            HashSetIgnoreAttributes.Add("Item Value");
            HashSetIgnoreAttributes.Add("Текущее значение после (СО)");
            HashSetIgnoreAttributes.Add("Значение выходного сигнала на (СО)");
            HashSetIgnoreAttributes.Add("Текущее значение в СО");
            HashSetIgnoreAttributes.Add("Текущее значение");
            
     

            WTTag wtTag = new WTTag();
         

            List<WTTagAttribute> listWTTagAttributes = new List<WTTagAttribute>();
            // Rows are grouped by runs of the same id, so all rows of one tag must be adjacent. An
            // id that reappears later starts a new tag.
            int oldIdTag = -1;
            foreach (object[] objects in resultSpEnumerable)
            {

                var idTag = (Int32)objects[0];

                // Example: rows for id 1 ("Текущее значение", then "Min") followed by id 2
                // ("Min"). At the first id-2 row, tag 1 is emitted with two attributes. Tag 2 has
                // no main-value row, so it is never emitted.
                if (oldIdTag != -1 && !idTag.Equals(oldIdTag))
                {
                    // A tag whose rows held no main-value attribute keeps Id 0 and is not emitted.
                    // Its collected attributes are discarded before the next tag is read.
                    if (wtTag.Id != 0)
                    {
                        wtTag.Attributes = new List<WTTagAttribute>(listWTTagAttributes);
                        listWTTagAttributes.Clear();
                        yield return wtTag;

                        wtTag = new WTTag();
                    }
                    else
                    {
                        listWTTagAttributes.Clear();
                    }

                }

                var fullName = string.Format("{0}{1}{2}", group.Name, ".", objects[1]);
                
                // oldIdTag is still updated for rows that do not match the mask, so that the next
                // id change is detected.
                if (!re.IsMatch(fullName))
                {
                    oldIdTag = idTag;
                    continue;
                }

                var attributeName = (String)objects[3];

                // Column 2 gives both the tag's VarEnum and the attribute's KeeperValueType, and
                // column 5 equal to 1 sets the attribute's last flag. If a tag has several
                // main-value rows, the last one rebuilds wtTag, but the attributes collected so
                // far are kept.
                if (HashSetIgnoreAttributes.Contains(attributeName))
                {
                   var varType =   Convert.ToInt32(objects[2]);
                   wtTag = new WTTag(idTag,(String)objects[1], ConvertToVarEnum(varType),null);
                    var wtTagAttribute = new WTTagAttribute(Convert.ToInt32(objects[4]),
                                                           (String)objects[3],
                                                           true,
                                                           (KeeperValueType)Convert.ToInt32(objects[2]),
                                                           Convert.ToInt32(objects[5]) == 1);
                    listWTTagAttributes.Add(wtTagAttribute);
                    
                }
                else
                {
                    var wtTagAttribute = new WTTagAttribute(Convert.ToInt32(objects[4]),
                                                            (String)objects[3],
                                                            false,
                                                            (KeeperValueType)Convert.ToInt32(objects[2]),
                                                            Convert.ToInt32(objects[5]) == 1);
                    listWTTagAttributes.Add(wtTagAttribute);
                }


                oldIdTag = idTag;





            }

            // The last tag has no following id change, so it is flushed here under the same Id
            // check.
            if (wtTag.Id != 0)
            {
                wtTag.Attributes = new List<WTTagAttribute>(listWTTagAttributes);
                listWTTagAttributes.Clear();
                yield return wtTag;
            }




        }

        /// <summary>
        /// Counts the rows of SelectTagsBySQLKeeper whose "group.name" matches the mask, using the
        /// same mask translation as GetListTagsByGroup. Each matching row adds one to the count.
        /// </summary>
        internal int GetCountTagsByGroup(WTTagsContainer group, string connectionString, string maska)
        {
            Regex re = new Regex("^" + Regex.Escape(maska).Replace("\\*", ".*").Replace("\\?", ".") + "$");
            MsSqlDbHelper sqlHelper = new MsSqlDbHelper();
            sqlHelper.Initialize(connectionString);

            SqlParameterInfo[] paramSqlParameterInfo = {new SqlParameterInfo("IDKeeper",SqlDbType.Int,group.Id),
                                                            new SqlParameterInfo("Name",SqlDbType.NVarChar,"%")};
            int returnCount = 0;

            var resultSpEnumerable = sqlHelper.ExecuteReader(SQLQueryText12.SelectTagsBySQLKeeper, paramSqlParameterInfo);
            foreach (object[] objects in resultSpEnumerable)
            {
                var fullName = string.Format("{0}{1}{2}", group.Name, ".", objects[1]);
                if (re.IsMatch(fullName))
                {
                    returnCount++;
                }
            }

            return returnCount;
        }

        /// <summary>
        /// Lists a tag's attributes. An attribute is marked general only when its name equals
        /// GeneralAttributeName exactly, and column 3 equal to 1 sets the last flag.
        /// </summary>
        internal override List<WTTagAttribute> GetAttribites(int idTag, string connectionString)
        {
            SqlParameterInfo[] paramSqlParameterInfo = {new SqlParameterInfo("@IDTag",SqlDbType.Int,idTag)};

            var listWTTagAttribute = new List<WTTagAttribute>();
            MsSqlDbHelper sqlHelper = new MsSqlDbHelper();
            sqlHelper.Initialize(connectionString);
            var spEnumerable = sqlHelper.ExecuteReader(SQLQueryText12.SelectAttrs, paramSqlParameterInfo);

            foreach (object[] objects in spEnumerable)
            {
                   var type = (KeeperValueType)Convert.ToInt32(objects[2]);
                   var name =  (String) objects[1];
                  var isGeneral = name.Equals( GeneralAttributeName);
                    var archtype = Convert.ToInt32(objects[3]);
                    listWTTagAttribute.Add(new WTTagAttribute(Convert.ToInt32(objects[0]), name, isGeneral, type, archtype == 1));

            }

            return listWTTagAttribute;
        }

        /// <summary>
        /// Delegates to GetCountTagsByGroup, so its result follows that method's per-row counting.
        /// </summary>
        internal override int GetCountTagsInGroup(WTTagsContainer group, string connectionString, string maska)
        {
            var resultCount = GetCountTagsByGroup(group, connectionString, maska);


            return resultCount;
        }


        /// <summary>
        /// Maps Int to VT_I4, Float to VT_R8, DateTime to VT_DATE and String to VT_LPSTR. Any other
        /// value, including numbers outside KeeperValueType, gives VT_EMPTY.
        /// </summary>
        internal static VarEnum ConvertToVarEnum(int type)
        {

            switch ((KeeperValueType)type)
            {
                case KeeperValueType.Int:
                    return VarEnum.VT_I4;
                case KeeperValueType.Float:
                    return VarEnum.VT_R8;
                case KeeperValueType.DateTime:
                    return VarEnum.VT_DATE;
                case KeeperValueType.String:
                    return VarEnum.VT_LPSTR;
                default:
                    return VarEnum.VT_EMPTY;
            }


        }


    }
}
