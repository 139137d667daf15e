/*
 * Implements trend storage that keeps nothing: appended points are discarded, reads return an
 * empty list, and Open, Clear and Dispose do nothing, so a trend built on it accepts writes
 * without retaining them.
 */
using System;
using System.Collections.Generic;
using Ralvatix.Tools.HistoryDataStorage.TrendStorage;

namespace Ralvatix.ObjectModel.HistoricalService.AttributeValueTrendStorage
{
    internal sealed class NullAttributeValueStorage<T> : IHistoryDataStorage<TrendValue<T>>
    {
        #region IDisposable Members

        public void Dispose()
        {
        }

        #endregion

        #region IHistoryDataStorage<TrendValue<T>> Members

        /// <summary>
        /// Points are dropped without being stored, so a later ReadRaw never returns them.
        /// </summary>
        public void AppendRange(IList<TrendValue<T>> points) { }

        public void InsertRange(IList<TrendValue<T>> points)
        {
            throw new NotImplementedException();
        }

        public void ReplaceRange(IList<TrendValue<T>> points)
        {
            throw new NotImplementedException();
        }

        public void InsertReplaceRange(IList<TrendValue<T>> points)
        {
            throw new NotImplementedException();
        }

        public void RemoveRange(DateTime startTime, DateTime endTime)
        {
            throw new NotImplementedException();
        }

        public IList<TrendValue<T>> ReadRaw(DateTime startTime, DateTime endTime, int count, bool includeBounds)
        {
            // A new empty list is created on each call, so a caller may modify it without
            // affecting other reads.
            return new List<TrendValue<T>>(0);
        }

        public bool IsClosed
        {
            get { return false; }
        }

        public string ID
        {
            // Fixed identifier, the same for every instance whatever T is.
            get { return "NullStorage"; }
        }

        public ITrendStorageContainer Container
        {
            // There is no container; callers reading Container get null.
            get { return null; }
        }

        public void Open()
        {
        }

        public void Clear()
        {
        }

        #endregion

        #region ITrendStorage<TValue,byte[]> Members

        public System.Collections.Generic.List<DateTime> GetNextIntervalStartTimeStamp(DateTime startTime, DateTime endTime, int count,
            bool includeBounds)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
