/*
 * Keeps the display points and limit values of one trend pen. Open creates a TrendPenReader and
 * sorts the limit bindings: constant limits go into the LimitCache at once, and attribute limits
 * are remembered so they can be re-read. UpdateData then runs in a fixed order: it raises
 * DataReceiving, refreshes the bound limits, reads the whole window into the TrendCache, rebuilds
 * Values (thinned in interval mode) and raises DataReceived. Before Open or after Close,
 * UpdateData does nothing. Only the request type, reference point count and cache flag are
 * serialized; caches, reader and bindings start empty again after deserialization or Clone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Security.Permissions;

using Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend.Binding;
using Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend.Limits;
using Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend.TrendData;
using Ralvatix.ObjectModel.HistoricalService.Primitives.PrimitiveTrend;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces.TrendBinding;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools;
using Ralvatix.Tools.CustomSerialize;

namespace Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend
{
    /// <summary>
    /// Источник данных пера тренда: читает историю привязанного атрибута, хранит ее в кэше,
    /// прореживает для интервального режима и держит текущие значения пределов.
    /// </summary>
    [Serializable]
    public class TrendPenDataSource : ISerializable, ICustomSerializable, ICloneable
    {
        /// <summary>
        /// These three fields are the only state written by GetObjectData and Serialize; every
        /// other field is NonSerialized and rebuilt at runtime.
        /// </summary>
        private TrendRequestType m_trendRequestType;
        private int m_referencePointCount;
        private bool m_cacheTrends;

        [NonSerialized]
        private TrendPenInfo m_trendPenInfo;

        /// <summary>
        /// Holds the raw points of the last read; Values, in real mode, and AttributeType come from
        /// it.
        /// </summary>
        [NonSerialized]
        private TrendCache m_trendCache = new TrendCache();

        [NonSerialized]
        private LimitCache m_limitCache = new LimitCache();

        [NonSerialized]
        private TrendData.TrendPenReader m_penReader;

        [NonSerialized]
        private object m_owner;

        /// <summary>
        /// Parallel to m_boundLimitTypes: entry i of one belongs with entry i of the other, because
        /// Open adds to both together and UpdateBoundLimits reads them by the same index.
        /// </summary>
        [NonSerialized]
        private List<BindingToAttributeInfo> m_boundLimits;

        /// <summary>
        /// Starts empty rather than null, so Values and PointCount work before the first update.
        /// </summary>
        [NonSerialized]
        private AttributeValue[] m_values = new AttributeValue[0];

        public event EventHandler DataReceiving;

        public event EventHandler<TrendDataReceivedEventArgs> DataReceived;

        public TrendPenDataSource(TrendRequestType trendRequestType, int referencePointCount, bool cacheTrends)
        {
            m_trendRequestType = trendRequestType;
            m_referencePointCount = referencePointCount;
            m_cacheTrends = cacheTrends;
        }

        protected TrendPenDataSource(SerializationInfo info, StreamingContext context)
        {
            m_trendRequestType = (TrendRequestType)info.GetValue("TrendRequestType", typeof(TrendRequestType));
            m_referencePointCount = info.GetInt32("ReferencePointCount");
            m_cacheTrends = info.GetBoolean("CacheTrends");
        }

        public TrendPenDataSource(ICustomDeserializer deserializer)
        {
            // The custom format starts with a version number that Serialize writes as 1; any other
            // value throws NotSupportedException.
            int version = deserializer.ReadInt32();
            if (version != 1)
                throw new NotSupportedException();

            m_trendRequestType = (TrendRequestType)deserializer.ReadInt32();
            m_referencePointCount = deserializer.ReadInt32();
            m_cacheTrends = deserializer.ReadBoolean();
        }

        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("TrendRequestType", m_trendRequestType);
            info.AddValue("ReferencePointCount", m_referencePointCount);
            info.AddValue("CacheTrends", m_cacheTrends);
        }

        public void Serialize(ICustomSerializer serializer)
        {
            serializer.Write(1);
            serializer.Write((int)m_trendRequestType);
            serializer.Write(m_referencePointCount);
            serializer.Write(m_cacheTrends);
        }

        public void Deserialize(ICustomDeserializer deserializer)
        {
            // This constructor is the only way to read the custom format into a new instance;
            // loading into an existing one is refused.
            throw new NotSupportedException();
        }

        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            // Restores empty caches and limit lists, since none of their contents are serialized.
            m_trendCache = new TrendCache();
            m_limitCache = new LimitCache();
            m_values = new AttributeValue[0];
            m_boundLimitTypes = new List<LimitType>();
        }

        public TrendPenInfo TrendPenInfo
        {
            get { return m_trendPenInfo; }
            set { m_trendPenInfo = value; }
        }

        public TrendRequestType TrendRequestType
        {
            get { return m_trendRequestType; }
            set { m_trendRequestType = value; }
        }

        public int ReferencePointCount
        {
            get { return m_referencePointCount; }
            set { m_referencePointCount = value; }
        }

        public bool CacheTrends
        {
            get { return m_cacheTrends; }
            set
            {
                m_cacheTrends = value;
                // Turning caching off empties the cache at once; turning it on leaves the cache as
                // it is.
                if (!m_cacheTrends)
                    m_trendCache.Clear();
            }
        }

        public bool IsOpen
        {
            // False before Open, after Close, or when the reader failed to open on the manager.
            get { return m_penReader != null && m_penReader.IsOpen; }
        }

        /// <summary>
        /// Точки для отображения: сырые данные в реальном режиме, прореженные в интервальном.
        /// </summary>
        public AttributeValue[] Values
        {
            get { return m_values; }
        }

        public int PointCount
        {
            get { return m_values.Length; }
        }

        public AttributeValue.TypeCode AttributeType
        {
            get { return m_trendCache.AttributeType; }
        }

        public LimitCache LimitCache
        {
            get { return m_limitCache; }
        }

        public void Open(IHistoricalManager manager, object owner, PenSourceInfo penSource, LimitDataSet<PenLimitBindingInfo> limitBindings)
        {
            m_owner = owner;
            m_penReader = new TrendData.TrendPenReader();
            // The returned flag is ignored; IsOpen reports it later. TrendPenReader.Open throws
            // when the pen source is null or not bound.
            m_penReader.Open(manager, owner, penSource);
            m_trendCache.Clear();
            m_values = new AttributeValue[0];

            m_boundLimits = new List<BindingToAttributeInfo>();
            // The limit cache itself is not cleared, so a limit not named in limitBindings keeps
            // whatever value it had before.
            m_boundLimitTypes.Clear();
            foreach (PenLimitBindingInfo limitBinding in limitBindings)
            {
                if (limitBinding == null)
                    continue;

                switch (limitBinding.BindingType)
                {
                    case PenLimitBindingType.Constant:
                        m_limitCache.SetLimitValue(limitBinding.LimitType, limitBinding.BindingToConstant.Value);
                        break;
                    case PenLimitBindingType.Attribute:
                        // An attribute-bound limit stays unset until the first UpdateData reads
                        // its value.
                        m_limitCache.UnsetLimitValue(limitBinding.LimitType);
                        // A binding that does not resolve in this context leaves its limit unset.
                        if (limitBinding.BindingToAttribute.IsValidForContext(owner))
                        {
                            m_boundLimits.Add(limitBinding.BindingToAttribute);
                            m_boundLimitTypes.Add(limitBinding.LimitType);
                        }
                        break;
                    default:
                        m_limitCache.UnsetLimitValue(limitBinding.LimitType);
                        break;
                }
            }
        }

        public void Close()
        {
            if (m_penReader != null)
            {
                m_penReader.Dispose();
                m_penReader = null;
            }
            // The trend cache and Values are kept, so the last points stay readable after Close.
            m_boundLimits = null;
            m_boundLimitTypes.Clear();
            m_owner = null;
        }

        /// <summary>
        /// Читает данные за период и обновляет точки для отображения.
        /// </summary>
        public void UpdateData(DateTime lowerTime, DateTime upperTime, int intervalsCount, int count, bool includeBounds)
        {
            if (!IsOpen)
                return;

            // The handler is copied to a local before the null check, so removing the last
            // subscriber on another thread cannot make the call hit null.
            EventHandler receiving = DataReceiving;
            if (receiving != null)
                receiving(this, EventArgs.Empty);

            UpdateBoundLimits();

            // Окно читается целиком при каждом обновлении: точки, сохраненные после прошлого чтения, попадают и в уже прочитанную его часть.
            TimePeriod period = new TimePeriod(lowerTime, upperTime);
            // The reader decides what comes back; an asynchronous reader returns its current cache
            // at once, possibly stale or empty.
            m_trendCache.Update(m_penReader.ReadRaw(lowerTime, upperTime, count, includeBounds), period);

            UpdateValues(period, intervalsCount);

            EventHandler<TrendDataReceivedEventArgs> received = DataReceived;
            if (received != null)
                received(this, new TrendDataReceivedEventArgs(new List<AttributeValue>(m_values)));
        }

        public void ClearCache()
        {
            m_trendCache.Clear();
            // Clears the data only; the reader stays open and the next UpdateData reads again.
            m_values = new AttributeValue[0];
        }

        /// <summary>
        /// Заполняет кэш случайными точками (показ тренда в режиме разработки).
        /// </summary>
        public void FillRandomTrends(DateTime startTime, DateTime endTime, double lowerValue, double upperValue)
        {
            m_trendCache.Clear();
            const int stepCount = 24;
            // For a 24-hour window the step is one hour, and the loop yields 25 points from start
            // to end inclusive. A span shorter than 24 ticks gives a step of 0, and no points.
            long step = (endTime - startTime).Ticks / stepCount;
            Random random = new Random();

            // An empty window (the chart has not read its trend yet) gets no points.
            List<AttributeValue> trends = new List<AttributeValue>(stepCount + 1);
            for (long time = startTime.Ticks; step > 0 && time <= endTime.Ticks; time += step)
            {
                // Next(20, 80) returns 20 to 79, so with bounds 0 and 100 each value lies between
                // 20 and 79.
                AttributeValue value = new AttributeValue(lowerValue + random.Next(20, 80) / 100.0 * (upperValue - lowerValue));
                value.LastChangingTime = time;
                trends.Add(value);
            }

            TimePeriod period = new TimePeriod(startTime, endTime);
            m_trendCache.Update(trends, period);
            // Values is taken straight from the cache whatever the request type, so no thinning is
            // applied here.
            m_values = m_trendCache.Values;
        }

        public void SetLimitConstValue(LimitType limit, AttributeValue constValue)
        {
            m_limitCache.SetLimitValue(limit, constValue);
        }

        public void UnsetLimitValue(LimitType limit)
        {
            m_limitCache.UnsetLimitValue(limit);
        }

        public object Clone()
        {
            // MemberwiseClone shares m_owner and m_trendPenInfo with the original. The caches and
            // values array are copied, while the reader, bindings and event subscribers are
            // dropped, so the clone starts closed.
            TrendPenDataSource clone = (TrendPenDataSource)MemberwiseClone();
            clone.m_trendCache = (TrendCache)m_trendCache.Clone();
            clone.m_limitCache = (LimitCache)m_limitCache.Clone();
            clone.m_values = (AttributeValue[])m_values.Clone();
            clone.m_boundLimitTypes = new List<LimitType>();
            clone.m_penReader = null;
            clone.m_boundLimits = null;
            clone.DataReceiving = null;
            clone.DataReceived = null;
            return clone;
        }

        private void UpdateValues(TimePeriod period, int intervalsCount)
        {
            if (m_trendRequestType == TrendRequestType.Interval)
            {
                // A positive intervalsCount wins; zero or negative falls back to
                // ReferencePointCount.
                int pointCount = intervalsCount > 0 ? intervalsCount : m_referencePointCount;
                // Only the window's own points are thinned: the bound points read beside it (IncludeBounds) are kept, so the
                // line holds the value stored before the window from its left edge.
                AttributeValue[] values = m_trendCache.Values;
                long lower = period.LowerTime.Ticks, upper = period.UpperTime.Ticks;
                // For a window from 0 to 1000 ticks and cached points at -50, 0, 400, 1000 and
                // 1100, the points 0, 400 and 1000 are thinned. The point at -50 is kept in front
                // of them and 1100 after them. Where keeps the cache order, so the window part
                // stays sorted as Approximate requires.
                AttributeValue[] inWindow = values.Where(v => v.LastChangingTime >= lower && v.LastChangingTime <= upper).ToArray();
                m_values = values.Where(v => v.LastChangingTime < lower)
                    .Concat(new IntervalTrendApproximator(pointCount).Approximate(inWindow, period))
                    .Concat(values.Where(v => v.LastChangingTime > upper)).ToArray();
            }
            else
            {
                // Real mode shows the cache exactly as read.
                m_values = m_trendCache.Values;
            }
        }

        private void UpdateBoundLimits()
        {
            // Null before Open and after Close, when there is nothing to refresh.
            if (m_boundLimits == null)
                return;

            for (int i = 0; i < m_boundLimits.Count; i++)
            {
                BindingToAttributeInfo binding = m_boundLimits[i];
                // The object is looked up from the owner on every update. If it is not found as an
                // ITaggedObjectTreeNode, the limit keeps its previous value.
                var node = binding.AttributeLocator.ObjectLocator.Find(m_owner) as ITaggedObjectTreeNode;
                if (node != null)
                    m_limitCache.SetLimitValue(m_boundLimitTypes[i], node.DataAccess.GetValue(binding.Tag, binding.Attribute));
            }
        }

        [NonSerialized]
        private List<LimitType> m_boundLimitTypes = new List<LimitType>();
    }
}
