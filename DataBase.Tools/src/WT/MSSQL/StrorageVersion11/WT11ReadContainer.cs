/*
 * Serves tag reads for version-11 SQL storage behind IWTReadContainer. Each method validates
 * ConnectionString with CommonContainerManager, initializes a fresh MSSQLWTStorage11, reads
 * StorageSavedPoint data and wraps each non-null point in ReadPointData. ConnectionString must
 * therefore be set before any read. The yield-based methods run none of this until the result is
 * enumerated, so connection errors surface on the first MoveNext. The methods that go through
 * ToReadPoints read everything at once when called.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using DataBase.Tools.WT.Data;

namespace DataBase.Tools.WT.MSSQL.StrorageVersion11
{

    internal class WT11ReadContainer : IWTReadContainer
    {
        #region Implementation of IWTReadContainer

        /// <summary>
        /// Строка подключения к БД
        /// </summary>
        public string ConnectionString { get; set; }

        /// <summary>
        /// Считать последние точки тега
        /// </summary>
        /// <param name="tagId">Идентификатор тега</param>
        public ReadPointData ReadLastPoint(int tagId)
        {
            var storage = new MSSQLWTStorage11();
            CommonContainerManager.TestConnectionString(ConnectionString);
            storage.Initialize(ConnectionString);

            var lastPoint = storage.ReadLastPoint(tagId);
            if (lastPoint == null)
                return null;

            // These defaults apply when the tag has no attribute named exactly "Item Value"
            // (ordinal, case-sensitive). The lookup then matches attribute ID 0 in the point, if
            // present.
            int idAttrItemValue = 0;
            DataBase.Tools.WT.Data.KeeperValueType itemValueType = DataBase.Tools.WT.Data.KeeperValueType.NotSupported;

            var tagAttributes = storage.GetTagAttributes(tagId);

            foreach (var attr in tagAttributes)
            {
                // Only the first attribute with this name is used; the loop stops there.
                if (attr.Name.Equals("Item Value"))
                {
                    idAttrItemValue = attr.ID;
                    itemValueType = attr.Type;
                    break;
                }
            }

            // Takes the value of the first point attribute whose ID matches. With no match,
            // FirstOrDefault yields the default of the value type.
            var value = lastPoint.Attributes
                .Where(attr => attr.ID.Equals(idAttrItemValue))
                .Select(attr => attr.Value)
                .FirstOrDefault();

            // The type comes from the tag's attribute definition, not from the point, and all of
            // the point's attributes are passed on unfiltered.
            return new ReadPointData(
                lastPoint.TagID, lastPoint.Quality, lastPoint.TimeStamp, lastPoint.TimeStampWT, itemValueType, value,
                lastPoint.Attributes);
        }

        /// <summary>
        /// Считать данные всех точек тега
        /// </summary>
        /// <param name="tagId">Идентификатор тега</param>
        /// <param name="beginTime">Начала временного интервала</param>
        /// <param name="endTime">Конец временного интервала</param>
        /// <param name="includeBounds">Включать границы</param>
        public IEnumerable<ReadPointData> ReadPoints(int tagId, DateTime beginTime, DateTime endTime, bool includeBounds)
        {
            var storage = new MSSQLWTStorage11();
            CommonContainerManager.TestConnectionString(ConnectionString);
            storage.Initialize(ConnectionString);

            // The read direction follows the argument order. For example, begin 12:00 and end
            // 10:00 gives Descending, and equal times give Ascending.
            SortOrder sortOrder = beginTime <= endTime ? SortOrder.Ascending : SortOrder.Descending;

            // Int32.MaxValue as the count leaves the number of points effectively unbounded.
            var points = storage.ReadPoints(tagId, beginTime, endTime, Int32.MaxValue, sortOrder, includeBounds);

            foreach (var point in points)
            {
                if (point == null)
                    continue;

                yield return new ReadPointData(point.TagID, point.Quality, point.TimeStamp, point.TimeStampWT,
                                               point.Type, point.Value, point.Attributes);
            }
        }

        /// <summary>
        /// Считать запрашиваемое количество точек тега
        /// </summary>
        /// <param name="tagId">Идентификатор тега</param>
        /// <param name="beginTime">Начала временного интервала</param>
        /// <param name="endTime">Конец временного интервала</param>
        /// <param name="count">Запрашиваемое количество точек</param>
        public IEnumerable<ReadPointData> ReadPoints(int tagId, DateTime beginTime, DateTime endTime, int count)
        {
            var storage = new MSSQLWTStorage11();
            CommonContainerManager.TestConnectionString(ConnectionString);
            storage.Initialize(ConnectionString);

            // This overload passes no sort order or bounds flag, so ordering and bounds follow the
            // storage's own ReadPoints(tagId, begin, end, count).
            var points = storage.ReadPoints(tagId, beginTime, endTime, count);

            foreach (var point in points)
            {
                if (point == null)
                    continue;

                yield return new ReadPointData(point.TagID, point.Quality, point.TimeStamp, point.TimeStampWT,
                                               point.Type, point.Value, point.Attributes);
            }
        }

        /// <summary>
        /// Считать запрашиваемое количество точек тега, включая или исключая границу
        /// </summary>
        /// <param name="tagId">Идентификатор тега</param>
        /// <param name="beginTime">Начала временного интервала</param>
        /// <param name="endTime">Конец временного интервала</param>
        /// <param name="count">Запрашиваемое количество точек</param>
        /// <param name="includeBounds">Включать границы</param>
        public IEnumerable<ReadPointData> ReadPoints(int tagId, DateTime beginTime, DateTime endTime, int count, bool includeBounds)
        {
            MSSQLWTStorage11 storage = new MSSQLWTStorage11();
            CommonContainerManager.TestConnectionString(ConnectionString);
            storage.Initialize(ConnectionString);

            SortOrder sortOrder = beginTime <= endTime ? SortOrder.Ascending : SortOrder.Descending;

            var points = storage.ReadPoints(tagId, beginTime, endTime, count, sortOrder, includeBounds);

            foreach (var point in points)
            {
                if (point == null)
                    continue;

                yield return new ReadPointData(point.TagID, point.Quality, point.TimeStamp, point.TimeStampWT,
                                               point.Type, point.Value, point.Attributes);
            }
        }

        /// <summary>
        /// Проверка структуры БД
        /// </summary>
        /// <returns>True - требуется CompactDB</returns>
        public bool CheckDB()
        {
            var storage = new MSSQLWTStorage11();
            CommonContainerManager.TestConnectionString(ConnectionString);
            storage.Initialize(ConnectionString);

            bool compactRequired;
            // Only the check result is returned; the compactRequired output is read and then
            // dropped.
            bool checkResult = storage.CheckDB(out compactRequired);

            return checkResult;
        }

        /// <summary>
        /// Считать запрашиваемое количество точек тега с одним атрибутом
        /// </summary>
        public IEnumerable<ReadPointData> ReadPointsByAttributeId(int tagId, int attributeId, DateTime beginTime, DateTime endTime, int count, bool includeBounds)
        {
            var storage = new MSSQLWTStorage11();
            CommonContainerManager.TestConnectionString(ConnectionString);
            storage.Initialize(ConnectionString);

            SortOrder sortOrder = beginTime <= endTime ? SortOrder.Ascending : SortOrder.Descending;

            // Each point keeps its own Value and Type, but its attribute list is cut down to
            // attributeId. A point without that attribute is still returned, with an empty list.
            return ToReadPoints(storage.ReadPoints(tagId, beginTime, endTime, count, sortOrder, includeBounds), attributeId);
        }

        /// <summary>
        /// Считать все точки тега с одним атрибутом
        /// </summary>
        public IEnumerable<ReadPointData> ReadPointsByAttributeId(int tagId, int attributeId, DateTime beginTime, DateTime endTime, bool includeBounds)
        {
            // Int32.MaxValue serves as an effectively unlimited count.
            return ReadPointsByAttributeId(tagId, attributeId, beginTime, endTime, Int32.MaxValue, includeBounds);
        }

        /// <summary>
        /// Считать запрашиваемое количество точек тега с одним атрибутом, исключая границу
        /// </summary>
        public IEnumerable<ReadPointData> ReadPointByAttributeId(int tagId, int attributeId, DateTime beginTime, DateTime endTime, int count)
        {
            // Delegates with includeBounds set to false.
            return ReadPointsByAttributeId(tagId, attributeId, beginTime, endTime, count, false);
        }

        /// <summary>
        /// Считать точки тега начиная с заданного времени
        /// </summary>
        public IEnumerable<ReadPointData> ReadPoints(int tagId, DateTime beginTime)
        {
            var storage = new MSSQLWTStorage11();
            CommonContainerManager.TestConnectionString(ConnectionString);
            storage.Initialize(ConnectionString);

            return ToReadPoints(storage.ReadPoints(tagId, beginTime), null);
        }

        /// <summary>
        /// Считать запрашиваемое количество точек тега начиная с заданного времени
        /// </summary>
        public IEnumerable<ReadPointData> ReadPoints(int tagId, DateTime beginTime, int count)
        {
            var storage = new MSSQLWTStorage11();
            CommonContainerManager.TestConnectionString(ConnectionString);
            storage.Initialize(ConnectionString);

            return ToReadPoints(storage.ReadPoints(tagId, beginTime, count), null);
        }

        #endregion

        /// <summary>
        /// Builds a complete List before returning. A null attributeId passes each point's
        /// attribute collection through as is. A value keeps only attributes with that ID, so for
        /// attributeId 5 a point with IDs {1, 5, 5} keeps both 5s.
        /// </summary>
        private static IEnumerable<ReadPointData> ToReadPoints(IEnumerable<StorageSavedPoint> points, int? attributeId)
        {
            var result = new List<ReadPointData>();
            foreach (var point in points)
            {
                if (point == null)
                    continue;

                var attributes = attributeId.HasValue
                    ? point.Attributes.Where(attr => attr.ID == attributeId.Value).ToList()
                    : point.Attributes;
                result.Add(new ReadPointData(point.TagID, point.Quality, point.TimeStamp, point.TimeStampWT,
                                             point.Type, point.Value, attributes));
            }
            return result;
        }
    }
}
