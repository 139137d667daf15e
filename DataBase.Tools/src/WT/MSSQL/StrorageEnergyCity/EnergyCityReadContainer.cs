/*
 * Reads a tag's stored points from an SQL Server archive whose data is spread across several
 * archive tables, and turns each row into a ReadPointData with one "Item Value" attribute. Each
 * public read checks the connection string and builds its own MsSqlDbHelper. It then hands off to
 * a private reader: ReadPointsForTag reads a closed time window and can pad it with one point
 * before and after, while ReadPointsMoreStartTime reads everything from a start time on. Both
 * readers first look up the tag's data type and group, then fetch the archive tables for that pair
 * and query each table in turn. Count overloads stop enumerating after count points.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

using DataBase.Tools.WT.Data;

namespace DataBase.Tools.WT.MSSQL.StrorageEnergyCity
{
    /// <summary>
    /// Holds no state besides ConnectionString, so each call builds a fresh helper from the value
    /// current at that moment.
    /// </summary>
    public class EnergyCityReadContainer : IWTReadContainer
    {
        /// <summary>
        /// The ReadPoints iterators read this only when enumeration starts. A change made between
        /// calling ReadPoints and the first MoveNext is therefore used.
        /// </summary>
        public string ConnectionString { get; set; }

        #region Get one point

        /// <summary>
        /// Returns the first row of GetLastPointForTag as a point, or null when the tag's type maps
        /// to NotSupported or the query returns no rows. Unlike the range readers, the point
        /// carries an empty attribute list.
        /// </summary>
        public ReadPointData ReadLastPoint(int tagId)
        {
            CommonContainerManager.TestConnectionString(ConnectionString);
            MsSqlDbHelper sqlHelper = new MsSqlDbHelper();
            sqlHelper.Initialize(ConnectionString);

            // Checked before the point query so that an unsupported or unknown tag returns null
            // without reading points.
            var keeperValueType = GetKeeperValueTypeForTag(tagId, sqlHelper);
            if (keeperValueType == KeeperValueType.NotSupported)
                return null;

            var sqlParametrs = new SqlParameterInfo[]
            {
                new SqlParameterInfo("@IdTag", SqlDbType.Int, tagId)
            };
            // The loop returns on its first row. Column 1 is the timestamp, column 2 the value and
            // column 3 the server timestamp; column 0 is passed through unchanged.
            foreach (object[] row in sqlHelper.ExecuteReader(EnergyCityQuery.GetLastPointForTag, sqlParametrs))
            {
                var value = Convert.ToDouble(row[2]);
                var timestamp = Convert.ToDateTime(row[1]);
                var serverTimestamp = Convert.ToDateTime(row[3]);
                var attributesList = new List<StorageSavedAttribute>();

                return new ReadPointData(tagId, value, timestamp, serverTimestamp, keeperValueType, row[0], attributesList);
            }

            return null;
        }

        #endregion

        #region Get Points

        // <summary>
        // Ф-ия возвращающая точки по IdTag за определенный период старые -> новые
        // </summary>
        public IEnumerable<ReadPointData> ReadPoints(int tagId, DateTime beginTime, DateTime endTime, bool includeBounds)
        {
            // Because this is an iterator, the connection-string check and helper setup run on the
            // first MoveNext, not when ReadPoints is called. A bad connection string therefore
            // surfaces during enumeration.
            CommonContainerManager.TestConnectionString(ConnectionString);
            MsSqlDbHelper sqlHelper = new MsSqlDbHelper();
            sqlHelper.Initialize(ConnectionString);

            foreach (var point in ReadPointsForTag(sqlHelper, tagId, beginTime, endTime, includeBounds))
                yield return point;
        }

        /// <summary>
        /// Passes false for bounds, so only points from the window itself are counted. At most
        /// count points come back, and a count of zero or less gives none.
        /// </summary>
        public IEnumerable<ReadPointData> ReadPoints(int tagId, DateTime beginTime, DateTime endTime, int count)
        {
            CommonContainerManager.TestConnectionString(ConnectionString);
            MsSqlDbHelper sqlHelper = new MsSqlDbHelper();
            sqlHelper.Initialize(ConnectionString);

            int k = 0;
            foreach (var point in ReadPointsForTag(sqlHelper, tagId, beginTime, endTime, false))
            {
                // k is raised before each yield. With count 3, the fourth point makes k 4 > 3 and
                // the loop breaks, so no further rows are read.
                if (++k > count)
                    break;
                yield return point;
            }
        }

        /// <summary>
        /// With includeBounds, the before-start and after-end points count toward the limit. For
        /// points 09:50, 10:05, 10:30 and 11:10 with count 2, only 09:50 and 10:05 are returned.
        /// </summary>
        public IEnumerable<ReadPointData> ReadPoints(int tagId, DateTime beginTime, DateTime endTime, int count, bool includeBounds)
        {
            CommonContainerManager.TestConnectionString(ConnectionString);
            MsSqlDbHelper sqlHelper = new MsSqlDbHelper();
            sqlHelper.Initialize(ConnectionString);

            int k = 0;
            foreach (var point in ReadPointsForTag(sqlHelper, tagId, beginTime, endTime, includeBounds))
            {
                if (++k > count)
                    break;
                yield return point;
            }
        }

        /// <summary>
        /// Forwards to the ReadPoints overload with the same tag, window, count and bounds flag,
        /// and returns its sequence.
        /// </summary>
        public IEnumerable<ReadPointData> ReadPointsByAttributeId(int tagId, int attributeId, DateTime beginTime, DateTime endTime, int count, bool includeBounds)
        {
            return ReadPoints(tagId, beginTime, endTime, count, includeBounds);
        }

        /// <summary>
        /// Forwards to the ReadPoints overload with the same tag, window and bounds flag.
        /// </summary>
        public IEnumerable<ReadPointData> ReadPointsByAttributeId(int tagId, int attributeId, DateTime beginTime, DateTime endTime, bool includeBounds)
        {
            return ReadPoints(tagId, beginTime, endTime, includeBounds);
        }

        /// <summary>
        /// Forwards to the count overload of ReadPoints, which reads without bound points.
        /// </summary>
        public IEnumerable<ReadPointData> ReadPointByAttributeId(int tagId, int attributeId, DateTime beginTime, DateTime endTime, int count)
        {
            return ReadPoints(tagId, beginTime, endTime, count);
        }

        /// <summary>
        /// Callers get only the pass/fail result of EnergyCityStorage.IsCorrectStructure; the error
        /// text it writes is not returned.
        /// </summary>
        public bool CheckDB()
        {
            string errorInfo;
            var checkResult = EnergyCityStorage.IsCorrectStructure(ConnectionString, out errorInfo);

            return checkResult;
        }

        /// <summary>
        /// Yields every point from beginTime onward in each archive table that does not end before
        /// beginTime. There is no end time and no bound point.
        /// </summary>
        public IEnumerable<ReadPointData> ReadPoints(int tagId, DateTime beginTime)
        {
            CommonContainerManager.TestConnectionString(ConnectionString);
            MsSqlDbHelper sqlHelper = new MsSqlDbHelper();
            sqlHelper.Initialize(ConnectionString);
            foreach (var point in ReadPointsMoreStartTime(sqlHelper, tagId, beginTime))
                yield return point;
        }

        /// <summary>
        /// Uses the same limit rule as the range overloads and stops reading once count points have
        /// been yielded.
        /// </summary>
        public IEnumerable<ReadPointData> ReadPoints(int tagId, DateTime beginTime, int count)
        {
            CommonContainerManager.TestConnectionString(ConnectionString);
            MsSqlDbHelper sqlHelper = new MsSqlDbHelper();
            sqlHelper.Initialize(ConnectionString);

            int k = 0;
            foreach (var point in ReadPointsMoreStartTime(sqlHelper, tagId, beginTime))
            {
                if (++k > count)
                    break;
                yield return point;
            }
        }

        private enum CodeRouting
        {
            Break,
            Continue,
            ProcessPoint,
            TakePreviosPoint,
            TakeLatestPoint,
        }

        #endregion

        #region Utils methods

        /// <summary>
        /// Converts column 0 of the first GetTagDataTypeById row through EnergyCityIdDataType into
        /// a KeeperValueType. A tag with no row gives NotSupported.
        /// </summary>
        private KeeperValueType GetKeeperValueTypeForTag(int tagId, MsSqlDbHelper sqlHelper)
        {
            var sqlParams = new[]
            {
                new SqlParameterInfo("@IdTag", SqlDbType.Int, tagId)
            };

            foreach (object[] row in sqlHelper.ExecuteReader(EnergyCityQuery.GetTagDataTypeById, sqlParams))
                return EnergyCityDataTypeConverter.ConvertToKeeperValueType((EnergyCityIdDataType)Convert.ToInt32(row[0]));

            return KeeperValueType.NotSupported;
        }

        /// <summary>
        /// Both outputs are zeroed first, so a tag with no row leaves 0 and 0, which the readers
        /// treat as nothing to read. Only the first row is used.
        /// </summary>
        private void GetEnergyCityIdDataType(int tagId, MsSqlDbHelper sqlHelper, out int idDataType, out int idGroupTag)
        {
            idDataType = idGroupTag = 0;
            var sqlParams = new[]
            {
                new SqlParameterInfo("@IdTag", SqlDbType.Int, tagId)
            };

            foreach (object[] row in sqlHelper.ExecuteReader(EnergyCityQuery.SelectDataTypeAndidGroup, sqlParams))
            {
                idDataType = Convert.ToInt32(row[0]);
                idGroupTag = Convert.ToInt32(row[1]);
                return;
            }
        }

        /// <summary>
        /// Builds one ECArchiveTable per row, in the order the query returns them. The readers walk
        /// tables in that order, so point order across tables follows it. Column 0 is the table
        /// name later substituted into query templates; columns 1 and 2 go to the constructor as
        /// DateTime values.
        /// </summary>
        private List<ECArchiveTable> GetArchiveTable(int idDataType, int idGroupTag, MsSqlDbHelper sqlHelper)
        {
            var sqlParams = new[]
            {
                new SqlParameterInfo("@IdDataType", SqlDbType.Int, idDataType),
                new SqlParameterInfo("@IdGroupTag", SqlDbType.Int, idGroupTag),
            };

            var archTablColl = new List<ECArchiveTable>();
            ECArchiveTable qq;
            foreach (object[] row in sqlHelper.ExecuteReader(EnergyCityQuery.SelectArchiveTablesByDataType, sqlParams))
            {
                qq = new ECArchiveTable(Convert.ToString(row[0]), Convert.ToDateTime(row[1]), Convert.ToDateTime(row[2]));
                archTablColl.Add(qq);
            }
            return archTablColl;
        }

        /// <summary>
        /// With includeBounds, it also yields the last point before beginTime and the point after
        /// endTime. Example: begin 10:00, end 11:00, window rows 10:05 and 10:30, earlier point
        /// 09:50, later point 11:10 yields 09:50, 10:05, 10:30, 11:10. If the first window row were
        /// exactly 10:00, 09:50 would be left out.
        /// </summary>
        private IEnumerable<ReadPointData> ReadPointsForTag(MsSqlDbHelper sqlHelper, int tagId, DateTime beginTime, DateTime endTime, bool includeBounds)
        {
            int idDataType, idGroupTag;
            // bounded limits the before-start lookup to a single run, in the first table that is
            // not skipped.
            bool bounded = false;
            DateTime prevPointTime = DateTime.MinValue;
            // numEnt starts at -1 and counts window rows across all tables. It equals 0 only on
            // the first window row of the whole read, which is where the before-start point is
            // emitted.
            int numEnt = -1;
            List<ECArchiveTable> archTablColl;
            string query;
            SqlParameterInfo[] sqlParams;
            DateTime timeStamp;
            DateTime timeServerStamp;
            List<StorageSavedAttribute> storageAttributes;
            // Holds the before-start point until the first window row decides whether it goes out.
            // It is never yielded when the window has no rows.
            ReadPointData boundedPoint = null;
            // Set once any table returns an after-end row, so later tables skip that lookup.
            bool boundedEnd = false;

            GetEnergyCityIdDataType(tagId, sqlHelper, out idDataType, out idGroupTag);
            // A zero from the lookup means the tag has no data type or group, so the sequence is
            // empty.
            if (idDataType.Equals(0) || idGroupTag.Equals(0))
                yield break;
            archTablColl = GetArchiveTable(idDataType, idGroupTag, sqlHelper);

            foreach (var archTable in archTablColl)
            {
                // A table ending before beginTime cannot hold window points.
                if (beginTime > archTable.EndDateTime)
                    continue;

                if (includeBounds && !bounded)
                {
                    bounded = true;
                    // Only this table is searched for the earlier point; if it has none,
                    // boundedPoint stays null.
                    query = string.Format(EnergyCityQuery.SelectPointByTagLessThenBeginInterval, archTable.Name);
                    sqlParams = new[]
                    {
                        new SqlParameterInfo("@IdTag", SqlDbType.Int, tagId),
                        new SqlParameterInfo("@StartTime", SqlDbType.DateTime, beginTime),
                    };

                    // If several rows come back, each overwrites boundedPoint and the last one is
                    // kept.
                    foreach (object[] row in sqlHelper.ExecuteReader(query, sqlParams))
                    {
                        timeStamp = Convert.ToDateTime(row[1]);
                        timeServerStamp = Convert.ToDateTime(row[3]);

                        storageAttributes = new List<StorageSavedAttribute>();
                        // Quality is filled from column 2, the same column used as the point's
                        // value.
                        var storageAttribute = new StorageSavedAttribute(tagId, row[0], row[0])
                        {
                            Trend = true,
                            Type = EnergyCityDataTypeConverter.ConvertToKeeperValueType((EnergyCityIdDataType)idDataType),
                            Name = "Item Value",
                            Timestamp = timeStamp,
                            Quality = Convert.ToDouble(row[2])
                        };
                        storageAttributes.Add(storageAttribute);
                        boundedPoint = new ReadPointData(tagId, Convert.ToDouble(row[2]), timeStamp, timeServerStamp, storageAttribute.Type, row[0], storageAttributes);
                    }
                }

                query = string.Format(EnergyCityQuery.SelectPointsByTagAndDataTime, archTable.Name);
                sqlParams = new[]
                {
                    new SqlParameterInfo("@IdTag", SqlDbType.Int, tagId),
                    new SqlParameterInfo("@StartTime", SqlDbType.DateTime, beginTime),
                    new SqlParameterInfo("@EndTime", SqlDbType.DateTime, endTime),
                };

                foreach (object[] row in sqlHelper.ExecuteReader(query, sqlParams))
                {
                    numEnt++;

                    #region выборка

                    // The before-start point goes out first unless this first row sits exactly on
                    // beginTime, because then the window already starts on the bound.
                    if (numEnt.Equals(0))
                    {
                        timeStamp = Convert.ToDateTime(row[1]);
                        if (!beginTime.Equals(timeStamp) && boundedPoint != null)
                        {
                            yield return boundedPoint;
                        }
                    }

                    timeStamp = Convert.ToDateTime(row[1]);
                    // Read by the end-bound check after this table's rows. It stays
                    // DateTime.MinValue when no window row has been seen, so that check then
                    // passes.
                    prevPointTime = timeStamp;
                    timeServerStamp = Convert.ToDateTime(row[3]);

                    storageAttributes = new List<StorageSavedAttribute>();
                    var storageAttribute = new StorageSavedAttribute(tagId, row[0], row[0]);
                    storageAttribute.Trend = true;
                    storageAttribute.Type = EnergyCityDataTypeConverter.ConvertToKeeperValueType((EnergyCityIdDataType)idDataType);
                    storageAttribute.Name = "Item Value";
                    storageAttribute.Timestamp = timeStamp;
                    storageAttribute.Quality = Convert.ToDouble(row[2]);
                    storageAttributes.Add(storageAttribute);
                    yield return new ReadPointData(tagId, Convert.ToDouble(row[2]), timeStamp, timeServerStamp, storageAttribute.Type, row[0], storageAttributes);
                    #endregion
                }

                #region Добор концевой точки
                // prevPointTime carries the timestamp of the last in-range row seen so far, across
                // all tables. The point after endTime is taken from the first table that has one,
                // when that timestamp is not exactly endTime and bounds are wanted.
                if (prevPointTime != endTime && includeBounds && !boundedEnd)
                {
                    // Every row this query returns is yielded and sets boundedEnd, so later tables
                    // do not run the lookup again.
                    query = string.Format(EnergyCityQuery.SelectPointByTagMoreThenEndInterval, archTable.Name);
                    sqlParams = new[]
                    {
                        new SqlParameterInfo("@IdTag", SqlDbType.Int, tagId),
                        new SqlParameterInfo("@EndTime", SqlDbType.DateTime, endTime),
                    };
                    foreach (object[] row in sqlHelper.ExecuteReader(query, sqlParams))
                    {
                        timeStamp = Convert.ToDateTime(row[1]);
                        timeServerStamp = Convert.ToDateTime(row[3]);

                        storageAttributes = new List<StorageSavedAttribute>();
                        var storageAttribute = new StorageSavedAttribute(tagId, row[0], row[0]);
                        storageAttribute.Trend = true;
                        storageAttribute.Type = EnergyCityDataTypeConverter.ConvertToKeeperValueType((EnergyCityIdDataType)idDataType);
                        storageAttribute.Name = "Item Value";
                        storageAttribute.Timestamp = timeStamp;
                        storageAttribute.Quality = Convert.ToDouble(row[2]);
                        storageAttributes.Add(storageAttribute);
                        boundedEnd = true;
                        yield return new ReadPointData(tagId, Convert.ToDouble(row[2]), timeStamp, timeServerStamp, storageAttribute.Type, row[0], storageAttributes);
                    }
                }
                #endregion
            }
        }

        /// <summary>
        /// Unlike ReadPointsForTag, it takes no end time, adds no bound points and keeps no row
        /// counter. Each qualifying table's rows are yielded as they are read.
        /// </summary>
        private IEnumerable<ReadPointData> ReadPointsMoreStartTime(MsSqlDbHelper sqlHelper, int tagId, DateTime beginTime)
        {
            int idDataType, idGroupTag;
            
            GetEnergyCityIdDataType(tagId, sqlHelper, out idDataType, out idGroupTag);
            if (idDataType.Equals(0) || idGroupTag.Equals(0))
                yield break;
            var archTablColl = GetArchiveTable(idDataType, idGroupTag, sqlHelper);
            foreach (var archTable in archTablColl)
            {
                // Если время окончания таблицы меньше чем beginTime пропускаем таблицу
                if (beginTime > archTable.EndDateTime)
                    continue;
                
                // The table name is substituted into the template, and beginTime is passed as
                // @StartTime.
                string query = string.Format(EnergyCityQuery.SelectPointsMoreStartTime, archTable.Name);
                SqlParameterInfo[] sqlParams = new[]
                {
                    new SqlParameterInfo("@IdTag", SqlDbType.Int, tagId),
                    new SqlParameterInfo("@StartTime", SqlDbType.DateTime, beginTime),
                };

                foreach (object[] row in sqlHelper.ExecuteReader(query, sqlParams))
                {
                    var timeStamp = Convert.ToDateTime(row[1]);
                    var timeServerStamp = Convert.ToDateTime(row[3]);

                    var storageAttributes = new List<StorageSavedAttribute>();
                    var storageAttribute = new StorageSavedAttribute(tagId, row[0], row[0])
                    {
                        Trend = true,
                        Type = EnergyCityDataTypeConverter.ConvertToKeeperValueType((EnergyCityIdDataType)idDataType),
                        Name = "Item Value",
                        Timestamp = timeStamp,
                        Quality = Convert.ToDouble(row[2])
                    };
                    storageAttributes.Add(storageAttribute);

                    yield return new ReadPointData(tagId, Convert.ToDouble(row[2]), timeStamp, timeServerStamp, storageAttribute.Type, row[0], storageAttributes);
                }

            }
        }
        #endregion
    } 
}
