/*
 * Turns stored history points of a tag into ReadPointData objects through a storage object of type
 * MSSQLWTStorage12. Each public method builds a new storage object, checks ConnectionString,
 * initializes the storage and only then reads from it, so no connection state survives between
 * calls. Range reads pick the sort direction from the order of the two times and skip null points.
 * Most methods fill a list before returning it. The two ReadPoints overloads that take only a
 * start time are iterators, so they do no work until the caller enumerates them.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace DataBase.Tools.WT.MSSQL.StorageVersion12
{
    /// <summary>
    /// Holds only the connection string; every read opens a fresh storage object, so calls do not
    /// share storage state.
    /// </summary>
    public class WT12ReadContainer : IWTReadContainer
    {

        /// <summary>
        /// Must be set before any method is called, because each method checks and uses it.
        /// Changing it affects the next call.
        /// </summary>
        public string ConnectionString { get; set; }


        #region IWTReadContainer Члены


        /// <summary>
        /// Returns the newest point the storage reports for the tag, copied field by field into a
        /// ReadPointData, or null when the storage has nothing.
        /// </summary>
        public ReadPointData ReadLastPoint(int tagId)
        {
            // The order is check first, then Initialize, then read; initializing first would skip
            // the shared connection-string check.
            MSSQLWTStorage12 storageContainer = new MSSQLWTStorage12();
            CommonContainerManager.TestConnectionString(ConnectionString);
            storageContainer.Initialize(ConnectionString);

            var storageSavedPoint = storageContainer.ReadLastPoint(tagId);
            // A null from the storage is passed on to the caller as null, not as an empty point.
            if (storageSavedPoint != null)
            {

                return new ReadPointData(
                                          storageSavedPoint.TagID,
                                          storageSavedPoint.Quality,
                                          storageSavedPoint.TimeStamp,
                                          storageSavedPoint.TimeStampWT,
                                          storageSavedPoint.Type,
                                          storageSavedPoint.Value,
                                          storageSavedPoint.Attributes);
            }
            return null;
        }


        /// <summary>
        /// Reads every point of the tag between the two times, with no count limit. includeBounds
        /// is passed through to the storage unchanged.
        /// </summary>
        public IEnumerable<ReadPointData> ReadPoints(int tagId, DateTime beginTime, DateTime endTime, bool includeBounds)
        {
            MSSQLWTStorage12 storageContainer = new MSSQLWTStorage12();
            CommonContainerManager.TestConnectionString(ConnectionString);
            storageContainer.Initialize(ConnectionString);
            // The direction follows the argument order: begin 10:00 and end 09:00 gives
            // Descending, and equal times give Ascending.
            SortOrder sort = beginTime <= endTime ? SortOrder.Ascending : SortOrder.Descending;

            List<ReadPointData> readPointDatas = new List<ReadPointData>();
            // Int32.MaxValue is passed as the count so that the storage applies no practical limit
            // to this read.
            var storageSavedPoints = storageContainer.ReadPoints(tagId, beginTime, endTime, Int32.MaxValue, sort,includeBounds);

            foreach (var storageSavedPoint in storageSavedPoints)
            {
                // Null entries from the storage are dropped, so the list can hold fewer items than
                // the storage yielded.
                if (storageSavedPoint != null)
                {
                    readPointDatas.Add(new ReadPointData(
                                                          storageSavedPoint.TagID,
                                                          storageSavedPoint.Quality,
                                                          storageSavedPoint.TimeStamp,
                                                          storageSavedPoint.TimeStampWT,
                                                          storageSavedPoint.Type,
                                                          storageSavedPoint.Value,
                                                          storageSavedPoint.Attributes));
                }

            }
            // The list is fully built before it is returned, so all storage reading is finished
            // when this method exits.
            return readPointDatas;
        }


        /// <summary>
        /// Unlike the other range reads, this overload passes neither a sort order nor
        /// includeBounds. It calls the storage's four-argument ReadPoints and leaves those choices
        /// to that overload.
        /// </summary>
        public IEnumerable<ReadPointData> ReadPoints(int tagId, DateTime beginTime, DateTime endTime, int count)
        {
            MSSQLWTStorage12 storageContainer = new MSSQLWTStorage12();
            CommonContainerManager.TestConnectionString(ConnectionString);
            storageContainer.Initialize(ConnectionString);
            List<ReadPointData> readPointDatas = new List<ReadPointData>();
            var storageSavedPoints = storageContainer.ReadPoints(tagId, beginTime, endTime, count);
            foreach (var storageSavedPoint in storageSavedPoints)
            {
                if (storageSavedPoint != null)
                {
                    readPointDatas.Add(new ReadPointData(
                                                          storageSavedPoint.TagID,
                                                          storageSavedPoint.Quality,
                                                          storageSavedPoint.TimeStamp,
                                                          storageSavedPoint.TimeStampWT,
                                                          storageSavedPoint.Type,
                                                          storageSavedPoint.Value,
                                                          storageSavedPoint.Attributes));
                }
            }
            return readPointDatas;


        }

        /// <summary>
        /// Same as the range read with bounds, but the caller's count is passed to the storage in
        /// place of Int32.MaxValue.
        /// </summary>
        public IEnumerable<ReadPointData> ReadPoints(int tagId, DateTime beginTime, DateTime endTime, int count, bool includeBounds)
        {
            MSSQLWTStorage12 storageContainer = new MSSQLWTStorage12();
            CommonContainerManager.TestConnectionString(ConnectionString);
            storageContainer.Initialize(ConnectionString);
            List<ReadPointData> readPointDatas = new List<ReadPointData>();
            SortOrder sort = beginTime <= endTime ? SortOrder.Ascending : SortOrder.Descending;

            var storageSavedPoints = storageContainer.ReadPoints(tagId, beginTime, endTime, count, sort, includeBounds);
            foreach (var storageSavedPoint in storageSavedPoints)
            {
                if (storageSavedPoint != null)
                {
                    readPointDatas.Add(new ReadPointData(
                                                          storageSavedPoint.TagID,
                                                          storageSavedPoint.Quality,
                                                          storageSavedPoint.TimeStamp,
                                                          storageSavedPoint.TimeStampWT,
                                                          storageSavedPoint.Type,
                                                          storageSavedPoint.Value,
                                                          storageSavedPoint.Attributes));
                }
            }
            return readPointDatas;


        }



        /// <summary>
        /// Reads points of one attribute of the tag through ReadPointsAttribute, with the caller's
        /// count, the derived direction and the caller's includeBounds.
        /// </summary>
        public IEnumerable<ReadPointData> ReadPointsByAttributeId(int tagId, int attributeId, DateTime beginTime, DateTime endTime, int count, bool includeBounds)
        {
            MSSQLWTStorage12 storageContainer = new MSSQLWTStorage12();
            CommonContainerManager.TestConnectionString(ConnectionString);
            storageContainer.Initialize(ConnectionString);
            List<ReadPointData> readPointDatas = new List<ReadPointData>();
            SortOrder sort = beginTime <= endTime ? SortOrder.Ascending : SortOrder.Descending;

            var storageSavedPoints = storageContainer.ReadPointsAttribute(tagId, attributeId, beginTime, endTime, count, sort, includeBounds);
            foreach (var storageSavedPoint in storageSavedPoints)
            {
                if (storageSavedPoint != null)
                {
                    readPointDatas.Add(new ReadPointData(
                                                          storageSavedPoint.TagID,
                                                          storageSavedPoint.Quality,
                                                          storageSavedPoint.TimeStamp,
                                                          storageSavedPoint.TimeStampWT,
                                                          storageSavedPoint.Type,
                                                          storageSavedPoint.Value,
                                                          storageSavedPoint.Attributes));
                }
            }
            return readPointDatas;
        }

        /// <summary>
        /// Attribute read with no practical count limit: Int32.MaxValue is passed just as in the
        /// unlimited ReadPoints.
        /// </summary>
        public IEnumerable<ReadPointData> ReadPointsByAttributeId(int tagId, int attributeId, DateTime beginTime, DateTime endTime, bool includeBounds)
        {
            MSSQLWTStorage12 storageContainer = new MSSQLWTStorage12();
            CommonContainerManager.TestConnectionString(ConnectionString);
            storageContainer.Initialize(ConnectionString);
            List<ReadPointData> readPointDatas = new List<ReadPointData>();
            SortOrder sort = beginTime <= endTime ? SortOrder.Ascending : SortOrder.Descending;

            var storageSavedPoints = storageContainer.ReadPointsAttribute(tagId, attributeId, beginTime, endTime, Int32.MaxValue, sort, includeBounds);
            foreach (var storageSavedPoint in storageSavedPoints)
            {
                if (storageSavedPoint != null)
                {
                    readPointDatas.Add(new ReadPointData(
                                                          storageSavedPoint.TagID,
                                                          storageSavedPoint.Quality,
                                                          storageSavedPoint.TimeStamp,
                                                          storageSavedPoint.TimeStampWT,
                                                          storageSavedPoint.Type,
                                                          storageSavedPoint.Value,
                                                          storageSavedPoint.Attributes));
                }

            }
            return readPointDatas;
        }

        /// <summary>
        /// Differs from the count overload of ReadPointsByAttributeId only in that includeBounds is
        /// always false.
        /// </summary>
        public IEnumerable<ReadPointData> ReadPointByAttributeId(int tagId, int attributeId, DateTime beginTime, DateTime endTime, int count)
        {
            MSSQLWTStorage12 storageContainer = new MSSQLWTStorage12();
            CommonContainerManager.TestConnectionString(ConnectionString);
            storageContainer.Initialize(ConnectionString);
            List<ReadPointData> readPointDatas = new List<ReadPointData>();
            SortOrder sort = beginTime <= endTime ? SortOrder.Ascending : SortOrder.Descending;

            var storageSavedPoints = storageContainer.ReadPointsAttribute(tagId, attributeId, beginTime, endTime, count, sort, false);
            foreach (var storageSavedPoint in storageSavedPoints)
            {
                if (storageSavedPoint != null)
                {
                    readPointDatas.Add(new ReadPointData(
                                                          storageSavedPoint.TagID,
                                                          storageSavedPoint.Quality,
                                                          storageSavedPoint.TimeStamp,
                                                          storageSavedPoint.TimeStampWT,
                                                          storageSavedPoint.Type,
                                                          storageSavedPoint.Value,
                                                          storageSavedPoint.Attributes));
                }
            }
            return readPointDatas;
        }


        /// <summary>
        /// Returns the boolean result of the storage's CheckDB after the usual check-and-initialize
        /// steps.
        /// </summary>
        public bool CheckDB()
        {
            MSSQLWTStorage12 storageContainer = new MSSQLWTStorage12();
            CommonContainerManager.TestConnectionString(ConnectionString);
            storageContainer.Initialize(ConnectionString);
            // Receives the out value of the storage's CheckDB, which is then discarded; only the
            // return value reaches the caller.
            Boolean statusEmptyResult = false;
            return storageContainer.CheckDB(out statusEmptyResult);

        }

        #endregion
        #region IWTReadContainer Члены


        /// <summary>
        /// Because this is an iterator, no storage object is built and the connection string is not
        /// checked until the first MoveNext. Any exception from those steps therefore appears on
        /// enumeration, not when the method is called.
        /// </summary>
        public IEnumerable<ReadPointData> ReadPoints(int tagId, DateTime beginTime)
        {

            MSSQLWTStorage12 storageContainer = new MSSQLWTStorage12();
            CommonContainerManager.TestConnectionString(ConnectionString);
            storageContainer.Initialize(ConnectionString);

            // Only the start time is given, so the range and its ordering are decided by the
            // storage's two-argument ReadPoints.
            var storageSavedPoints = storageContainer.ReadPoints(tagId, beginTime);

            foreach (var storageSavedPoint in storageSavedPoints)
            {
                if (storageSavedPoint != null)
                {
                    yield return new ReadPointData(
                                                          storageSavedPoint.TagID,
                                                          storageSavedPoint.Quality,
                                                          storageSavedPoint.TimeStamp,
                                                          storageSavedPoint.TimeStampWT,
                                                          storageSavedPoint.Type,
                                                          storageSavedPoint.Value,
                                                          storageSavedPoint.Attributes);
                }
            }



        }

        /// <summary>
        /// Lazy read from beginTime that stops after count non-null points. The limit is applied
        /// here while enumerating, not in the storage query.
        /// </summary>
        public IEnumerable<ReadPointData> ReadPoints(int tagId, DateTime beginTime, int count)
        {
            MSSQLWTStorage12 storageContainer = new MSSQLWTStorage12();
            CommonContainerManager.TestConnectionString(ConnectionString);
            storageContainer.Initialize(ConnectionString);
            int countNumber = 0;

            var storageSavedPoints = storageContainer.ReadPoints(tagId, beginTime);

            foreach (var storageSavedPoint in storageSavedPoints)
            {
                if (storageSavedPoint != null)
                {
                    // Null points do not count toward the limit. With count 3, the first three
                    // non-null points are yielded and the fourth causes the break. A count of 0 or
                    // less yields nothing. Breaking ends the foreach, which disposes the storage
                    // enumerator.
                    if (countNumber < count)
                        countNumber++;
                    else
                        break;
                    yield return new ReadPointData(
                                                          storageSavedPoint.TagID,
                                                          storageSavedPoint.Quality,
                                                          storageSavedPoint.TimeStamp,
                                                          storageSavedPoint.TimeStampWT,
                                                          storageSavedPoint.Type,
                                                          storageSavedPoint.Value,
                                                          storageSavedPoint.Attributes);
                }
            }




        }

        #endregion
    }
}
