/*
 * Holds the parameters of a historical data request: a time range, a point count, whether bounds
 * are included, and the optional sync/async flag, load attribute name and reserve storage
 * settings. The short constructor takes only the core four and fills the rest with defaults. The
 * long constructor takes every value. Setters are private and only the constructors assign them,
 * so values cannot change after construction.
 */
namespace Ralvatix.ObjectModel.HistoricalServiceInterfaces.Design
{
    using System;
    using Ralvatix.Tools.Utilities;

    public sealed class GetDataSettings
    {
        public GetDataSettings(DateTime startDateTime, DateTime endDateTime, int pointsCount, bool includeBounds)
        {
            Constraints.CheckNotNull(startDateTime, "startDateTime");
            Constraints.CheckNotNull(endDateTime, "endDateTime");
            Constraints.CheckNotNull(pointsCount, "pointsCount");
            Constraints.CheckNotNull(includeBounds, "includeBounds");
            StartDateTime = startDateTime;
            EndDateTime = endDateTime;
            PointsCount = pointsCount;
            IncludeBounds = includeBounds;
            // These defaults match calling the full constructor with false, two empty strings and
            // UseReserveStorage.NoReserve.
            SyncAsyncQuery = false;
            LoadAttributeName = string.Empty;
            ReserveStoragePath = string.Empty;
            UseReserveStorageType = UseReserveStorage.NoReserve;
        }

        /// <summary>
        /// Unlike the other arguments, useReserveStorageType is stored without a Constraints call.
        /// </summary>
        public GetDataSettings(DateTime startDateTime, DateTime endDateTime, int pointsCount, bool includeBounds,
            bool syncAsyncQuery, string loadAttributeName, UseReserveStorage useReserveStorageType, string reserveStoragePath)
        {
            Constraints.CheckNotNull(startDateTime, "startDateTime");
            Constraints.CheckNotNull(endDateTime, "endDateTime");
            Constraints.CheckNotNull(pointsCount, "pointsCount");
            Constraints.CheckNotNull(includeBounds, "includeBounds");

            Constraints.CheckNotNull(syncAsyncQuery, "syncAsyncQuery");
            Constraints.CheckNotNull(loadAttributeName, "loadAttributeName");
            Constraints.CheckNotNull(reserveStoragePath, "reserveStoragePath");

            StartDateTime = startDateTime;
            EndDateTime = endDateTime;
            PointsCount = pointsCount;
            IncludeBounds = includeBounds;

            SyncAsyncQuery = syncAsyncQuery;
            LoadAttributeName = loadAttributeName;
            ReserveStoragePath = reserveStoragePath;
            UseReserveStorageType = useReserveStorageType;
        }

        public bool SyncAsyncQuery { get; private set; }
        public DateTime StartDateTime { get; private set; }
        public DateTime EndDateTime { get; private set; }
        public int PointsCount { get; private set; }
        public bool IncludeBounds { get; private set; }
        public string LoadAttributeName { get; private set; }
        public string ReserveStoragePath { get; private set; }
        public UseReserveStorage UseReserveStorageType { get; private set; }

    }
}
