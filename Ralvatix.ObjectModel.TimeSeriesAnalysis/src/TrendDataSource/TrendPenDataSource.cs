/*
 * Supplies one chart pen's trend samples and limit values, keeping raw samples in a TrendCache and
 * limit values in a LimitCache. Open creates the pen reader and binds the pen and limit
 * attributes; each UpdateData call copies current bound limit values into the limit cache, then
 * reads raw samples for the window, replaces the raw cache and remembers the window. For
 * non-real-time requests the TrendCache property derives an interval cache on demand. Only the
 * request type, reference point count and caching flag are persisted; readers, bindings and caches
 * are rebuilt at runtime.
 */
using System;
using System.Collections.Generic;

using System.Runtime.Serialization;
using System.Security.Permissions;

using Ralvatix.Tools;
using TypeCode = Ralvatix.Tools.AttributeValue.TypeCode;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.Utilities;

using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend;
using Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend.Binding;
using Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend.Limits;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.TrendDataSource
{
    /// <summary>
    /// Field initializers run in every constructor here, including both deserializing ones, so the
    /// two caches exist even though they are not serialized.
    /// </summary>
    [Serializable]
    class TrendPenDataSource : ISerializable, ICustomSerializable, ICloneable
    {
        private TrendRequestType _trendRequestType;
        private int _referencePointCount;
        private bool _cacheTrends;

        [NonSerialized]
        private TrendCache _trendCache = new TrendCache();

        [NonSerialized]
        private LimitCache _limitCache = new LimitCache();

        [NonSerialized]
        private TrendPenReader1 _penReader;

        [NonSerialized]
        private BoundPenValue _boundPenValue;

        [NonSerialized]
        private List<BoundLimitValue> _boundLimitValues;

        /// <summary>
        /// Derived view for non-real-time requests; null means it is rebuilt from the raw cache on
        /// next access.
        /// </summary>
        [NonSerialized]
        private TrendCache _intervalCache;

        [NonSerialized]
        private TypeCode _trendDataType;

        /// <summary>
        /// Window of the last UpdateData call; null before the first read, which leaves the derived
        /// cache empty.
        /// </summary>
        [NonSerialized]
        private TimePeriod _currentPeriod;

        public TrendPenDataSource(TrendRequestType trendRequestType, int referencePointCount, bool cacheTrends)
        {
            _trendRequestType = trendRequestType;
            _referencePointCount = referencePointCount;
            _cacheTrends = cacheTrends;
        }

        protected TrendPenDataSource(SerializationInfo info, StreamingContext context)
        {
            _trendRequestType = (TrendRequestType)info.GetValue("TrendRequestType", typeof(TrendRequestType));
            _referencePointCount = info.GetInt32("ReferencePointCount");
            _cacheTrends = info.GetBoolean("CacheTrends");
        }

        /// <summary>
        /// Reads a version number, then the request type as an int, the reference point count and
        /// the caching flag, matching Serialize. Only version 1 is accepted; any other throws
        /// NotSupportedException.
        /// </summary>
        public TrendPenDataSource(ICustomDeserializer deserializer)
        {
            int version = deserializer.ReadInt32();
            switch (version)
            {
                case 1:
                    _trendRequestType = (TrendRequestType)deserializer.ReadInt32();
                    _referencePointCount = deserializer.ReadInt32();
                    _cacheTrends = deserializer.ReadBoolean();
                    break;

                default:
                    throw new NotSupportedException();
            }
        }

        [SecurityPermissionAttribute(SecurityAction.Demand, SerializationFormatter = true)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("TrendRequestType", _trendRequestType);
            info.AddValue("ReferencePointCount", _referencePointCount);
            info.AddValue("CacheTrends", _cacheTrends);
        }

        public void Serialize(ICustomSerializer serializer)
        {
            // Writing the version first lets the deserializing constructor reject formats it does
            // not know.
            serializer.Write(1);
            serializer.Write((int)_trendRequestType);
            serializer.Write(_referencePointCount);
            serializer.Write(_cacheTrends);
        }

        public void Deserialize(ICustomDeserializer deserializer)
        {
            throw new NotSupportedException();
        }

        public TrendRequestType TrendRequestType
        {
            get { return _trendRequestType; }
            set { _trendRequestType = value; }
        }

        public int ReferencePointCount
        {
            get { return _referencePointCount; }
            set { _referencePointCount = value; }
        }

        public bool CacheTrends
        {
            get { return _cacheTrends; }
            // Turning caching off empties the raw cache at once; turning it on leaves the cache as
            // it is.
            set
            {
                _cacheTrends = value;
                if (!_cacheTrends)
                {
                    _trendCache.Clear();
                }
            }
        }

        public bool IsOpen
        {
            get { return _penReader != null && _penReader.IsOpen; }
        }

        /// <summary>
        /// Real-time requests see the raw cache. Other request types get a cache built by
        /// IntervalTrendApproximator, rebuilt when missing or empty, so an empty result is
        /// recomputed on every access until data arrives.
        /// </summary>
        public TrendCache TrendCache
        {
            get
            {
                if (_trendRequestType == TrendRequestType.RealTime)
                {
                    return _trendCache;
                }

                if (_intervalCache == null || _intervalCache.PointCount == 0)
                {
                    UpdateIntervalTrendCache();
                }

                return _intervalCache;
            }
        }

        public LimitCache LimitCache
        {
            get { return _limitCache; }
        }

        /// <summary>
        /// The new reader throws if any argument is null or the pen is not bound; after it opens,
        /// the pen attribute is bound and the raw cache emptied.
        /// </summary>
        public void Open(IHistoricalManager manager, object owner, PenSourceInfo penSource)
        {
            _penReader = new TrendPenReader1();
            _penReader.Open(manager, owner, penSource);
            _boundPenValue = new BoundPenValue();
            _boundPenValue.TryBind(penSource.BindingToAttribute, owner);
            _trendCache.Clear();
        }

        public void Open(IHistoricalManager manager, object owner, PenSourceInfo penSource, LimitDataSet<PenLimitBindingInfo> limitBindings)
        {
            Open(manager, owner, penSource);
            _boundLimitValues = new List<BoundLimitValue>();
            // Walks each integer value from MinRegular to MaxAlarm. Each limit is unset first;
            // constants are stored once, attribute bindings that succeed are kept for
            // UpdateBoundLimits, and a failed binding or any other binding type leaves the limit
            // unset.
            for (LimitType limitType = LimitType.MinRegular; limitType <= LimitType.MaxAlarm; limitType++)
            {
                _limitCache.UnsetLimitValue(limitType);
                switch (limitBindings[limitType].BindingType)
                {
                    case PenLimitBindingType.Constant:
                        _limitCache.SetLimitValue(limitType, limitBindings[limitType].BindingToConstant.Value);
                        break;

                    case PenLimitBindingType.Attribute:
                        BoundLimitValue boundLimitValue = new BoundLimitValue(limitType);
                        if (boundLimitValue.TryBind(limitBindings[limitType].BindingToAttribute, owner))
                        {
                            _boundLimitValues.Add(boundLimitValue);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Requires Open first, since reading goes through the pen reader. The returned array is
        /// the raw read, not the interval view.
        /// </summary>
        public AttributeValue[] UpdateData(DateTime lowerTime, DateTime upperTime)
        {
            UpdateBoundLimits();
            return ReadTrends(lowerTime, upperTime);
        }

        /// <summary>
        /// Releases the reader and bindings but keeps both caches, so data already read stays
        /// available; a second call does nothing more.
        /// </summary>
        public void Close()
        {
            if (_penReader != null)
            {
                if (_penReader.IsOpen)
                {
                    _penReader.Dispose();
                }
                _penReader = null;
            }

            _boundPenValue = null;

            if (_boundLimitValues != null)
            {
                _boundLimitValues = null;
            }
        }

        public void FillRandomTrends(DateTime startTime, DateTime endTime, double lowerValue, double upperValue)
        {
            _trendCache.Clear();
            // The span is split into 24 steps, giving 25 points including both ends; a one-hour
            // span gives 150-second steps. An empty window, or one under 24 ticks, gives a zero
            // step and no points, as in the history service's data source.
            long stepCount = (endTime - startTime).Ticks / 24;
            Random valueRandom = new Random();

            List<AttributeValue> trends = new List<AttributeValue>(25);
            long currentTime = startTime.Ticks;
            while (stepCount > 0 && currentTime <= endTime.Ticks)
            {
                // Next(20, 80) yields 20 to 79, so each value lies 20% to 79% of the way from
                // lowerValue to upperValue; with 0 and 100 the values fall between 20 and 79.
                double value = lowerValue + GetNextRandomValue(valueRandom) * (upperValue - lowerValue);
                AttributeValue atValue = new AttributeValue(value);
                atValue.LastChangingTime = currentTime;
                trends.Add(atValue);
                currentTime += stepCount;
            }

            // The cache period is the requested window even when the last step falls short of
            // endTime by the division remainder.
            _trendCache.Update(trends, new TimePeriod(startTime, endTime));
        }

        private static double GetNextRandomValue(Random valueRandom)
        {
            return valueRandom.Next(20, 80) / 100.0;
        }

        public void SetLimitConstValue(LimitType limit, AttributeValue constValue)
        {
            _limitCache.SetLimitValue(limit, constValue);
        }

        public void UnsetLimitValue(LimitType limit)
        {
            _limitCache.UnsetLimitValue(limit);
        }

        public object Clone()
        {
            // MemberwiseClone copies references, so the clone shares the reader, bindings and
            // interval cache with this instance; only the raw and limit caches are copied, letting
            // each side update those independently.
            TrendPenDataSource clone = (TrendPenDataSource)MemberwiseClone();
            clone._trendCache = (TrendCache)_trendCache.Clone();
            clone._limitCache = (LimitCache)_limitCache.Clone();
            return clone;
        }

        private AttributeValue[] ReadTrends(DateTime lowerTime, DateTime upperTime)
        {
            _currentPeriod = new TimePeriod(lowerTime, upperTime);
            // Dropping the interval cache makes the TrendCache property rebuild it from the new
            // raw data for this window.
            _intervalCache = null;

            return RereadRealTrends(lowerTime, upperTime);
        }

        private AttributeValue[] RereadRealTrends(DateTime lowerTime, DateTime upperTime)
        {
            // Reads with count 0 and includeBounds true. If samples lie outside the window, the
            // cached period widens to cover the first sample and one tick past the last. Example:
            // a 10:00 to 11:00 request whose first sample is at 9:58 is cached as 9:58 to 11:00.
            AttributeValue[] trends = _penReader.ReadRaw(lowerTime, upperTime, 0, true);

            if (trends.Length > 0)
            {
                DateTime firstTagTime = DateTimeHelper.AttributeLastChangingTime(trends[0].LastChangingTime);
                DateTime lastTagTime = DateTimeHelper.AttributeLastChangingTime(trends[trends.Length - 1].LastChangingTime + 1);

                if (firstTagTime < lowerTime)
                {
                    lowerTime = firstTagTime;
                }

                if (upperTime < lastTagTime)
                {
                    upperTime = lastTagTime;
                }
            }

            _trendCache.Update(trends, new TimePeriod(lowerTime, upperTime));

            return trends;
        }

        private void UpdateRealTrends(DateTime lowerTime, DateTime upperTime)
        {
            TimePeriod requestPeriod = new TimePeriod(lowerTime, upperTime);
            bool outOfDate;
            TimePeriod leftUpToDate;
            TimePeriod rightUpToDate;

            _trendCache.DetermineUpToDateDomains(requestPeriod, out outOfDate, out leftUpToDate, out rightUpToDate);

            if (outOfDate)
            {
                RereadRealTrends(lowerTime, upperTime);

                if (_trendCache.PointCount > 0 && _trendDataType == TypeCode.Unknown)
                {
                    _trendDataType = _trendCache[0].ValueType;
                }
            }
            else
            {
                if (leftUpToDate != null)
                {
                    AttributeValue[] leftTrends =
                        _penReader.ReadRaw(leftUpToDate.LowerTime.AddTicks(1), leftUpToDate.UpperTime, 0, false);
                    if (leftTrends.Length > 0)
                    {
                        CheckTrendDataTypeChanged(leftTrends[0].ValueType);
                        lowerTime = DateTimeHelper.AttributeLastChangingTime(leftTrends[0].LastChangingTime);
                        _trendCache.AddLeftUpToDate(leftTrends, lowerTime);
                    }
                }

                if (rightUpToDate != null)
                {
                    AttributeValue[] rightTrends =
                        _penReader.ReadRaw(rightUpToDate.LowerTime, rightUpToDate.UpperTime.AddTicks(1), 0, false);
                    if (rightTrends.Length > 0)
                    {
                        CheckTrendDataTypeChanged(rightTrends[0].ValueType);
                        upperTime = DateTimeHelper.AttributeLastChangingTime(rightTrends[rightTrends.Length - 1].LastChangingTime + 1);
                        _trendCache.AddRightUpToDate(rightTrends, upperTime);
                    }
                }

                _trendCache.RemoveOutOfDate(new TimePeriod(lowerTime, upperTime));
            }
        }

        private void UpdateIntervalTrendCache()
        {
            // A fresh cache is made even with no period, so the property never returns null.
            _intervalCache = new TrendCache();

            if (_currentPeriod == null)
            {
                return;
            }

            // Reduces the raw samples over the current window using the reference point count.
            IntervalTrendApproximator approximator = new IntervalTrendApproximator(_referencePointCount);
            AttributeValue[] trends = approximator.Approximate(_trendCache, _currentPeriod);
            _intervalCache.Update(trends, _currentPeriod);
        }

        private void UpdateBoundLimits()
        {
            // Only attribute-bound limits are refreshed; constant limits stay until changed, and a
            // bound limit unset through UnsetLimitValue is set again on the next update.
            if (_boundLimitValues != null)
            {
                foreach (BoundLimitValue boundLimitValue in _boundLimitValues)
                {
                    _limitCache.SetLimitValue(boundLimitValue.LimitType, boundLimitValue.CurrentValue);
                }
            }
        }

        private void CheckTrendDataTypeChanged(TypeCode newTrendDataType)
        {
            if (_trendDataType != TypeCode.Unknown && _trendDataType != newTrendDataType)
            {
                if (_cacheTrends)
                {
                    _trendCache.Clear();
                }
                _trendDataType = newTrendDataType;
            }
        }
    }
}
