/*
 * Database-backed trend storage keyed by trend id: it reads and appends points through a
 * caller-supplied value formatter, inserts, replaces, removes or clears ranges, reports point
 * counts, first and last timestamps and storage length, and changes trend capacity per attribute
 * type.
 */
using System;
using System.Collections.Generic;

namespace Ralvatix.Tools.HistoryDataStorage.TrendStorage.DataBaseStorage
{
    public delegate int GetDataBasePossibleValuesCount (int entrySize, int valuesCount);
    public delegate bool CheckDataBaseSizeConstraint ();

    public interface IDataBaseTrendStorage
    {
        string GetStorageId ();

        /// <summary>
        /// Unlike the range edits below, reads and appends take a formatter that maps T to and from
        /// value, quality and timestamp.
        /// </summary>
        IList<T> ReadRaw<T> (string id, DateTime startTime, DateTime endTime, int count, bool includeBounds, IDataBaseTrendValueFormatter<T> formatter);

        long GetTrendPointsCount (string id, AttributeValue.TypeCode type);

        DateTime GetLastPointTimeStamp(string id);
        bool AppendRange<T> (string id, IList<T> dataForWrite, IDataBaseTrendValueFormatter<T> formatter);

        void InsertRange<T> (string id, IList<T> points);
        void ReplaceRange<T> (string id, IList<T> points);
        void InsertReplaceRange<T> (string id, IList<T> points);
        void RemoveRange (string id, DateTime startTime, DateTime endTime);
        void ClearPoints (string id);

        int GetStorageLength ();
        bool CheckStorageState ();
        void ChangeTrendCapacity(string trendId, long newCapacity, AttributeValue.TypeCode attributeType);
        DateTime GetFirstPointTimeStamp(string id);
    }    

}
