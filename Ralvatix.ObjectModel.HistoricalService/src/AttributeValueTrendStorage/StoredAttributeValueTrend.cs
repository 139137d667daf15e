/*
 * Exposes a HistoryDataTrend of TrendValue<T> through the AttributeValue-based trend interfaces.
 * Incoming AttributeValue items are converted by the ToTrendValue<T> delegate passed in at
 * construction, and outgoing points by TrendValue.ToAttributeValue. Every write, edit and read is
 * forwarded to the trend, which reaches the storage through a gateway. The storage reference is
 * kept only for disposal. Dispose clears both fields, after which EndReadRaw returns an empty
 * list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Ralvatix.Tools;
using TypeCode = Ralvatix.Tools.AttributeValue.TypeCode;
using Ralvatix.Tools.HistoryDataStorage.TrendProcessing;
using Ralvatix.Tools.HistoryDataStorage.TrendStorage;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using History = Ralvatix.Tools.HistoryDataStorage;
using System.Diagnostics;

namespace Ralvatix.ObjectModel.HistoricalService.AttributeValueTrendStorage
{
    /// <summary>
    /// Представление тренда на базе хранилища, источник данных таких трендов хранилище
    /// </summary>
    internal sealed class StoredAttributeValueTrend<T> : IAttributeValueTrend, IHistorySyncWriter, IHistorySyncUpdate, IHistoryAsyncReader1
    {
        /// <summary>
        /// Kept alongside the trend only so Dispose can release it after the trend.
        /// </summary>
        private IHistoryDataStorage<TrendValue<T>> m_storage;
        /// <summary>
        /// Receives every forwarded write, edit and read; set to null by Dispose.
        /// </summary>
        private HistoryDataTrend<TrendValue<T>> m_trend;
        private readonly ToTrendValue<T> m_toTrendValue;
        #region IDisposable

        public void Dispose()
        {
            // The atomic swap means that among concurrent Dispose calls only one obtains the trend
            // and disposes it.
            HistoryDataTrend<TrendValue<T>> lTrend = Interlocked.Exchange(ref m_trend, null);

            if (lTrend != null)
                lTrend.Dispose();

            // The storage is disposed after the trend that writes through it.
            if (m_storage != null)
                m_storage.Dispose();

            m_trend = null;
            m_storage = null;
            GC.SuppressFinalize(this);
        }

        #endregion

        #region IAttributeValueTrend Members

        public bool IsAttributeTypeKnown
        {
            // TypeCode.Undefined stands for an attribute type not yet known; any other code counts as
            // known.
            get { return AttributeType != TypeCode.Undefined; }
        }

        public TypeCode AttributeType { get; private set; }

        /// <summary>
        /// добавить значение в буфер
        /// </summary>
        public void Append(AttributeValue value)
        {
            // A value whose LastChangingTime is 0 ticks or less is logged as an error and not
            // appended.
            if (value.LastChangingTime > DateTime.MinValue.Ticks)
                this.m_trend.Append(m_toTrendValue(value));
            else
                HistoricalServiceLog.Trace.TraceData(TraceEventType.Error, 0, string.Format("Попытка записи значения атрибута с временной меткой {0} тиков", value.LastChangingTime));
        }

        public void Append(AttributeValue value, bool onlyOperative)
        {
            // Same timestamp check as the single-argument Append; onlyOperative is passed to the
            // trend unchanged.
            if (value.LastChangingTime > DateTime.MinValue.Ticks)
                this.m_trend.Append(m_toTrendValue(value), onlyOperative);
            else
                HistoricalServiceLog.Trace.TraceData(TraceEventType.Error, 0, string.Format("Попытка записи значения атрибута с временной меткой {0} тиков", value.LastChangingTime));
        }

        public void AppendRange(IList<AttributeValue> values)
        {
            // Unlike Append, range methods do not filter out values with zero timestamps.
            m_trend.AppendRange(ConvertToTrendValues(values));
        }

        public void AppendReplaceRange(IList<AttributeValue> values)
        {
            // Goes to the trend's InsertReplaceRange, the same target as InsertReplaceRange and
            // AppendRangeCompressed.
            m_trend.InsertReplaceRange(ConvertToTrendValues(values));
            
        }

        public void InsertRange(IList<AttributeValue> points)
        {
            m_trend.InsertRange(ConvertToTrendValues(points));
        }

        public void ReplaceRange(IList<AttributeValue> points)
        {
            m_trend.ReplaceRange(ConvertToTrendValues(points));
        }

        public void InsertReplaceRange(IList<AttributeValue> points)
        {
            m_trend.InsertReplaceRange(ConvertToTrendValues(points));
        }

        public void RemoveRange(DateTime startTime, DateTime endTime)
        {
            m_trend.RemoveRange(startTime, endTime);
        }

        public AttributeValue[] Read(DateTime startTime, DateTime endTime, int count, bool includeBounds)
        {
            // Count and includeBounds are passed straight to the trend; the converted list is
            // copied into a new array.
            return ConvertToAttributeValues(m_trend.ReadRaw(startTime, endTime, count, includeBounds)).ToArray();
        }

        public void AppendRangeCompressed(IList<AttributeValue> values)
        {
            m_trend.InsertReplaceRange(ConvertToTrendValues(values));
        }

        public void Flush()
        {
            m_trend.Flush();
        }

        #endregion

        #region Construction

        public StoredAttributeValueTrend(
            History::TrendStorage.IHistoryDataStorage<TrendValue<T>> storage,
            TrendStorageTasksQueue tasksQueue,
            int bufferSize,
            ToTrendValue<T> toTrendValue,
            TypeCode attributeType)
        {
            var sw = new Stopwatch();
            sw.Start();

            this.m_storage = storage;
            // Wraps the storage in a gateway bound to the given tasks queue; the other constructor
            // takes a ready-made gateway instead.
            TrendStorageQueueGateway<TrendValue<T>> lStorageGateway = new TrendStorageQueueGateway<TrendValue<T>>(m_storage, tasksQueue);
            sw.Stop();
            m_trend = new HistoryDataTrend<TrendValue<T>>(lStorageGateway, bufferSize);
            m_toTrendValue = toTrendValue;
            AttributeType = attributeType;
        }

        public StoredAttributeValueTrend(
            History::TrendStorage.IHistoryDataStorage<TrendValue<T>> storage,
            History::TrendProcessing.IHistoryDataStorageGateway<TrendValue<T>> storageGateway,
            int bufferSize,
            ToTrendValue<T> toTrendValue,
            TypeCode attributeType)
        {
            this.m_storage = storage;
            // The given gateway is used as is, so the storage here is only held for Dispose.
            m_trend = new HistoryDataTrend<TrendValue<T>>(storageGateway, bufferSize);
            m_toTrendValue = toTrendValue;
            AttributeType = attributeType;
        }

        #endregion


        private static List<AttributeValue> ConvertToAttributeValues(IEnumerable<TrendValue<T>> values)
        {
            // The points are copied into a list, then each is mapped through ToAttributeValue in
            // order.
            return new List<TrendValue<T>>(values).ConvertAll(trendValue => trendValue.ToAttributeValue());
        }

        private IList<TrendValue<T>> ConvertToTrendValues(IEnumerable<AttributeValue> values)
        {
            // Each value goes through the delegate in input order, and the trend receives the
            // result as an array.
            return new List<AttributeValue>(values).ConvertAll(attributeValue => m_toTrendValue(attributeValue)).ToArray();
        }

        #region IHistoryTrend<T> Members

        #region IHistoryAsyncReader<AttributeValue> Members

        public IAsyncResult BeginReadRaw(DateTime startTime, DateTime endTime, int count, bool includeBounds, AsyncCallback callback, object state)
        {
            return this.m_trend.BeginReadRaw(startTime, endTime, count, includeBounds, callback, state);
        }

        public IList<AttributeValue> EndReadRaw(IAsyncResult result)
        {
            // After Dispose the trend is null, so an empty list is returned.
            if (m_trend == null)
                return new List<AttributeValue>();

            return ConvertToAttributeValues(m_trend.EndReadRaw(result));
        }

        #endregion

        #endregion
    }
}
