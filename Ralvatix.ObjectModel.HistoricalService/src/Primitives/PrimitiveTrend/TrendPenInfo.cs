/*
 * Describes one pen of a trend chart: which source it reads, its limit bindings, its drawing mode
 * and style, and a scaling coefficient, all wrapped around a TrendPenDataSource that fetches and
 * caches its points. The owning trend opens the data source, calls Read for a time range, then
 * pulls points, quality flags, limits and nearest values back through this class. The DrawingMode,
 * CacheData and CommonStyleChanged members push their settings straight into the data source, and
 * limit binding changes reach it through OnLimitBindingChanged. Instances can be saved and
 * restored either through .NET ISerializable or through a versioned custom serializer, and both
 * restore paths must re-subscribe to the limit binding events.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using Ralvatix.ObjectModel.HistoricalService.Primitives.PrimitiveTrend.Chart;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces.TrendBinding;
using Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend;
using Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend.Limits;
using Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend.TrendData;
using Ralvatix.Tools;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.UIBlocks.OperationProgress;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.Binding;
using Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend.Binding;

namespace Ralvatix.ObjectModel.HistoricalService.Primitives.PrimitiveTrend
{
    [Serializable]
    public class TrendPenInfo : ISerializable, IDeserializationCallback, ICustomSerializable, ICloneable, ITrendPenData
    {
        /// <summary>
        /// Written first by Serialize and checked by the custom deserializing constructor; adding a
        /// field means bumping this value, writing the field at the end of Serialize and reading it
        /// under a new "ver &gt;=" branch.
        /// </summary>
        private const int CurrentVersion = 3;

        private string m_penName;

        private PenSourceInfo m_penSource;

        /// <summary>
        /// One binding per limit type; each entry's BindingChanged event must be wired to
        /// OnLimitBindingChanged, or constant limits set later never reach the data source.
        /// </summary>
        private LimitDataSetEx<PenLimitBindingInfo> m_limitBindings;

        private PenStyle m_style;

        private PenDrawingMode m_drawingMode;

        private bool m_cacheData;

        private TrendPenDataSource m_dataSource;

        /// <summary>
        /// The initializer matters on both restore paths: data without the IncludeBounds value
        /// (stream version 1 or older ISerializable data) keeps true.
        /// </summary>
        private bool m_includeBounds = true;

        private CoefficientBindedValueMode m_CoefficientBindMode;

        private double m_coefficient;

        /// <summary>
        /// Also initialized here so that restored data without a coefficient binding still has a
        /// non-null object to serialize again.
        /// </summary>
        private PenSourceInfo m_coefficientBinding = new PenSourceInfo();

        /// <summary>
        /// Runtime-only bound value, set from outside through CoefficientBoundValue; GetCoefficient
        /// reads it only in Binding mode.
        /// </summary>
        [NonSerialized] private BoundValue m_coefficientBoundValue;

        /// <summary>
        /// Set only by the demo constructor so ClearDemoPoints knows the cache holds generated
        /// points, not real history.
        /// </summary>
        [NonSerialized]
        private bool m_demoPoints;

        /// <summary>
        /// Created only for asynchronous owners in OpenDataSource and released in CloseDataSource.
        /// </summary>
        [NonSerialized]
        private TrendPenAsyncReadProgressHost progressHost;

        [NonSerialized]
        private OperationProgressManager progressManager;

        public TrendPenInfo(string penName, IPenCommonStyle penCommonStyle)
        {
            m_penName = penName;
            m_penSource = new PenSourceInfo();

            m_limitBindings = new LimitDataSetEx<PenLimitBindingInfo>();
            // Walks the enum from HighScaleLimit to HAAverage inclusive, so it relies on those
            // limit types being declared consecutively.
            for (LimitType limType = LimitType.HighScaleLimit; limType <= LimitType.HAAverage; limType++)
            {
                m_limitBindings[limType] = new PenLimitBindingInfo
                                            {
                                                LimitType = limType
                                            };
                m_limitBindings[limType].BindingChanged += OnLimitBindingChanged;
            }

            m_style = new PenStyle();

            m_cacheData = true;
            m_includeBounds = true;

            // At this point m_drawingMode still holds its default value; the DrawingMode
            // assignment at the end of the constructor sets the request type again to match
            // BrokenLineByPoints.
            m_dataSource = new TrendPenDataSource(GetTrendRequestType(), penCommonStyle.ReferencePointCount,
                                                  m_cacheData);
            // Back-reference from the data source to its pen; the custom deserializing constructor
            // and Clone set it as well.
            m_dataSource.TrendPenInfo = this;

            m_CoefficientBindMode = CoefficientBindedValueMode.None;
            m_coefficientBinding = new PenSourceInfo();
            // A neutral factor, so Constant mode without any further setting leaves values
            // unscaled.
            m_coefficient = 1;

            // Goes through the property setter, which needs m_dataSource, so it must stay after
            // the data source is created.
            DrawingMode = PenDrawingMode.BrokenLineByPoints;
        }

        public TrendPenInfo(string penName, IPenCommonStyle penCommonStyle,
                            DateTime startTime, DateTime endTime,
                            double lowerValue, double upperValue) : this(penName, penCommonStyle)
        {
            // Fills the cache with generated trends so the pen has something to draw without a
            // historical source.
            m_dataSource.FillRandomTrends(startTime, endTime, lowerValue, upperValue);
            m_demoPoints = true;
        }

        /// <summary>
        /// Restores data written by GetObjectData; the keys must match those names exactly. Keys
        /// added later are read only if present, so older data still loads and the missing fields
        /// keep their initializer or default values.
        /// </summary>
        protected TrendPenInfo(SerializationInfo info, StreamingContext context)
        {
            Constraints.CheckNotNull(info, "info");

            m_penName = info.GetString("PenName");
            m_penSource = (PenSourceInfo)info.GetValue("PenSource", typeof(PenSourceInfo));
            m_limitBindings = (LimitDataSetEx<PenLimitBindingInfo>)info.GetValue("LimitBindings", typeof(LimitDataSetEx<PenLimitBindingInfo>));
            // Set on the field directly rather than through the property, so the data source keeps
            // the request type it was saved with.
            m_drawingMode = (PenDrawingMode)info.GetValue("DrawingMode", typeof(PenDrawingMode));
            m_cacheData = info.GetBoolean("CacheData");
            m_style = (PenStyle)info.GetValue("Style", typeof(PenStyle));
            m_dataSource = (TrendPenDataSource)info.GetValue("DataSource", typeof(TrendPenDataSource));

            if (SerializationUtilities.IsValueExists(info, "IncludeBoundsData"))
            {
                m_includeBounds = info.GetBoolean("IncludeBoundsData");
            }

            if (SerializationUtilities.IsValueExists(info, "Coefficient"))
            {
                m_coefficient = (double)info.GetValue("Coefficient", typeof(double));
            }

            if (SerializationUtilities.IsValueExists(info, "CoefficientBindingMode"))
            {
                m_CoefficientBindMode = (CoefficientBindedValueMode)info.GetValue("CoefficientBindingMode", typeof(CoefficientBindedValueMode));
            }

            if (SerializationUtilities.IsValueExists(info, "CoefficientBinding"))
            {
                m_coefficientBinding = (PenSourceInfo)info.GetValue("CoefficientBinding", typeof(PenSourceInfo));
            }
        }

        public TrendPenInfo(ICustomDeserializer deserializer)
        {
            Constraints.CheckNotNull(deserializer, "deserializer");

            // The custom format leads with a version; 0, negatives and anything newer than
            // CurrentVersion are rejected instead of being misread.
            int ver = deserializer.ReadInt32();   
            if (ver <= 0 || ver > CurrentVersion)
            {
                throw new NotSupportedException();
            }

            // Reads must follow exactly the order of Serialize, since the stream has no field
            // names.
            m_penName = deserializer.ReadString();
            m_penSource = new PenSourceInfo(deserializer);
            m_limitBindings = new LimitDataSetEx<PenLimitBindingInfo>(deserializer);
            m_drawingMode = (PenDrawingMode)deserializer.ReadInt32();
            m_cacheData = deserializer.ReadBoolean();
            m_style = new PenStyle(deserializer);
            m_dataSource = new TrendPenDataSource(deserializer);
            m_dataSource.TrendPenInfo = this;

            // Version 1 streams end before this flag, so m_includeBounds stays true from its
            // initializer.
            if (ver >= 2)
            {
                m_includeBounds = deserializer.ReadBoolean();
            }

            // Version 3 added the coefficient fields; for earlier streams the mode and coefficient
            // keep their field defaults and the binding stays the empty PenSourceInfo from the
            // initializer.
            if (ver >= 3)
            {
                m_CoefficientBindMode = (CoefficientBindedValueMode)deserializer.ReadByte();
                m_coefficient = deserializer.ReadDouble();
                m_coefficientBinding = new PenSourceInfo(deserializer);
            }

            // This path is not driven by a formatter, so the callback is invoked by hand to hook
            // up the limit binding events.
            OnDeserialization(null);
        }

        #region deserialization

        /// <summary>
        /// Re-subscribes to every limit binding after restore, because event handlers are not part
        /// of the saved data. Called by the formatter on the ISerializable path and explicitly by
        /// the custom deserializing constructor.
        /// </summary>
        public void OnDeserialization(object sender)
        {
            foreach (PenLimitBindingInfo limitBinding in m_limitBindings)
            {
                limitBinding.BindingChanged += OnLimitBindingChanged;
            }
        }

        #endregion

        #region GetObjectData

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter )]
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("PenName", m_penName);
            info.AddValue("PenSource", m_penSource);
            info.AddValue("LimitBindings", m_limitBindings);
            info.AddValue("DrawingMode", m_drawingMode);
            info.AddValue("CacheData", m_cacheData);
            info.AddValue("Style", m_style);
            info.AddValue("DataSource", m_dataSource);
            info.AddValue("IncludeBoundsData", m_includeBounds);
            info.AddValue("CoefficientBindingMode", m_CoefficientBindMode);
            info.AddValue("Coefficient", m_coefficient);
            info.AddValue("CoefficientBinding", m_coefficientBinding);
        }

        #endregion

        #region serialization

        /// <summary>
        /// Field order here defines the custom stream layout and must match the deserializing
        /// constructor, version number first.
        /// </summary>
        public void Serialize(ICustomSerializer serializer)
        {
            serializer.Write(CurrentVersion);

            serializer.Write(m_penName);
            m_penSource.Serialize(serializer);
            m_limitBindings.Serialize(serializer);
            serializer.Write((int)m_drawingMode);
            serializer.Write(m_cacheData);
            m_style.Serialize(serializer);
            m_dataSource.Serialize(serializer);
            serializer.Write(m_includeBounds);
            serializer.Write((byte)m_CoefficientBindMode);
            serializer.Write(m_coefficient);
            m_coefficientBinding.Serialize(serializer);
        }

        /// <summary>
        /// Restoring in place is not offered; callers construct a new instance from the
        /// deserializer instead.
        /// </summary>
        public void Deserialize(ICustomDeserializer deserializer)
        {
            throw new NotSupportedException();
        }

        #endregion

        public string Name
        {
            get { return m_penName; }
            set { m_penName = value; }
        }

        public PenSourceInfo Source
        {
            get { return m_penSource; }
        }

        public LimitDataSetEx<PenLimitBindingInfo> LimitBindings
        {
            get { return m_limitBindings; }
        }

        /// <summary>
        /// Besides storing the mode, the setter picks how data is requested and how the line is
        /// drawn. BrokenLine and FairedCurve request interval data, and every other mode requests
        /// real points. The "ByPoints" variants differ from their plain forms only in the request
        /// type, and a mode without a case in the switch leaves LineDrawingMode unchanged.
        /// </summary>
        public PenDrawingMode DrawingMode
        {
            get { return m_drawingMode; }
            set
            {
                m_drawingMode = value;
                if (value == PenDrawingMode.BrokenLine || value == PenDrawingMode.FairedCurve)
                {
                    m_dataSource.TrendRequestType = TrendRequestType.Interval;
                }
                else
                {
                    m_dataSource.TrendRequestType = TrendRequestType.Real;
                }

                switch (value)
                {
                    case PenDrawingMode.BrokenLine:
                    case PenDrawingMode.BrokenLineByPoints:
                        m_style.LineDrawingMode = LineDrawingMode.BrokenLine;
                        break;
                    case PenDrawingMode.FairedCurve:
                    case PenDrawingMode.FairedCurveByPoints:
                        m_style.LineDrawingMode = LineDrawingMode.FairedCurve;
                        break;
                    case PenDrawingMode.DiscreteStepByValueI:
                        m_style.LineDrawingMode = LineDrawingMode.DiscreteStepByValueI;
                        break;
                    case PenDrawingMode.DiscreteStepByValueIMinus1:
                        m_style.LineDrawingMode = LineDrawingMode.DiscreteStepByValueIMinus1;
                        break;
                    case PenDrawingMode.DiscreteJoining0and1:
                        m_style.LineDrawingMode = LineDrawingMode.DiscreteJoining0and1;
                        break;
                }
            }
        }

        public bool CacheData
        {
            get { return m_cacheData; }
            // Kept in step with the data source, which does the actual caching.
            set
            {
                m_cacheData = value;
                m_dataSource.CacheTrends = value;
            }
        }

        public bool IncludeBounds
        {
            get { return m_includeBounds; }
            set { m_includeBounds = value; }
        }

        public CoefficientBindedValueMode CoefficientBindingMode
        {
            get { return m_CoefficientBindMode; }
            set { m_CoefficientBindMode = value; }
        }

        public double Coefficient
        {
            get { return m_coefficient; }
            set { m_coefficient = value; }
        }

        public PenSourceInfo CoefficientBinding
        {
            get { return m_coefficientBinding; }
        }

        public BoundValue CoefficientBoundValue
        {
            get { return m_coefficientBoundValue; }
            set { m_coefficientBoundValue = value; }
        }

        internal PenStyle Style
        {
            get { return m_style; }
        }

        internal OperationProgressManager ProgressManager
        {
            get { return progressManager; }
        }

        internal TrendPenDataSource DataSource
        {
            get { return m_dataSource; }
        }

        #region interaction with TrendViewer


        #region common style

        /// <summary>
        /// Only the reference point count is taken from the shared style; a null style is rejected
        /// before anything changes.
        /// </summary>
        public void CommonStyleChanged(IPenCommonStyle penCommonStyle)
        {
            if (penCommonStyle == null)
            {
                throw new ArgumentNullException("penCommonStyle");
            }

            m_dataSource.ReferencePointCount = penCommonStyle.ReferencePointCount;
        }

        #endregion

        #endregion

        #region implementation of interface ITrendPenData

        /// <summary>
        /// Does nothing unless the demo constructor generated points, so real cached data is never
        /// discarded here; the flag is reset so a second call is a no-op.
        /// </summary>
        internal void ClearDemoPoints()
        {
            if (m_demoPoints)
            {
                m_dataSource.ClearCache();
                m_demoPoints = false;
            }
        }

        #region dataSource

        /// <summary>
        /// Opens the data source with this pen's source and limit bindings and listens for its read
        /// events. For an asynchronous owner it also builds a progress host keyed by this pen's
        /// position in the owner's pen collection, and a progress indicator drawn with the pen's
        /// name, line color, opacity and delay.
        /// </summary>
        public void OpenDataSource(Trend owner, IHistoricalManager historicalMgr)
        {
            m_dataSource.Open(historicalMgr, owner, m_penSource, m_limitBindings);
            m_dataSource.DataReceiving += OnDataRecieving;
            m_dataSource.DataReceived += OnDataRecieved;
            if (owner.IsAsync)
            {
                progressHost = new TrendPenAsyncReadProgressHost(owner, owner.PenCollection.IndexOf(this));
                progressManager = new OperationProgressManager(progressHost, new LinesOnCircleProgress(Name, m_style.Line.Color, m_style.ProgressOpacity))
                {
                    Delay= m_style.ProgressDelay
                };
            }
        }

        /// <summary>
        /// Undoes OpenDataSource: disposes the progress objects when they exist (a synchronous
        /// owner never creates them), unsubscribes the handlers and closes the data source.
        /// </summary>
        public void CloseDataSource()
        {
            if (progressManager != null)
            {
                progressManager.Dispose();
            }

            progressManager = null;

            if (progressHost != null)
            {
                progressHost.Dispose();
            }

            progressHost = null;

            m_dataSource.DataReceiving -= OnDataRecieving;
            m_dataSource.DataReceived -= OnDataRecieved;
            m_dataSource.Close();
        }

        public bool IsDataSourceOpen
        {
            get { return m_dataSource.IsOpen; }
        }

        public void Read(DateTime lowerTime, DateTime upperTime, int intervalsCount)
        {
            // Fetches the range split into intervalsCount parts; m_includeBounds is handed to the
            // data source along with the range.
            m_dataSource.UpdateData(lowerTime, upperTime, intervalsCount, 0, m_includeBounds);

            //кэш для реальных данных работает неверно, т.к. не знаем достоверно, надо ли перекачивать данные или нет
            //def OPC-сервер присылает пустую строку (без ошибок) при наличии данных...
            AttributeValue.TypeCode valueType = m_dataSource.AttributeType;
            // The cache is dropped after the read, so the next Read for string data fetches again
            // instead of reusing cached values.
            if (valueType == AttributeValue.TypeCode.String)
            {
                m_dataSource.ClearCache();
            }
        }

        public void ClearCache()
        {
            m_dataSource.ClearCache();
        }

        public bool ReadNearestPoint(DateTime timestamp, out AttributeValue value)
        {
            return FindNearestPointInCache(timestamp, out value);
        }

        public override string ToString()
        {
            return m_penSource.ToString();
        }

        #region coefficient

        /// <summary>
        /// Returns the factor for this pen's values. Constant mode returns the stored coefficient
        /// as is; Binding mode returns the absolute bound value, replacing anything below 1e-8 with
        /// 1 (a bound value of -0.5 gives 0.5, a value of 0 gives 1); Binding mode without a bound
        /// value, None and any other mode return 1.
        /// </summary>
        public double GetCoefficient(object context)
        {
            switch (CoefficientBindingMode)
            {
                case CoefficientBindedValueMode.Constant:
                    return m_coefficient;
                case CoefficientBindedValueMode.Binding:
                    if (CoefficientBoundValue != null)
                    {
                        var ret = Math.Abs(CoefficientBoundValue.GetValue().AsDouble);
                        if (ret < 1e-8)
                        {
                            ret = 1;
                        }
                        return ret;
                    }
                    else
                    {
                        return 1;
                    }
                case CoefficientBindedValueMode.None:
                    return 1;
            }

            return 1;
        }
        #endregion

        #endregion

        #region points

        /// <summary>
        /// MemberwiseClone copies everything, then the source, limit bindings, style and data
        /// source are replaced by their own clones so the copy can change them independently. The
        /// coefficient binding and bound value are not re-cloned, so both objects refer to the same
        /// ones.
        /// </summary>
        public object Clone()
        {
            var copy = (TrendPenInfo)MemberwiseClone();

            copy.m_penSource = (PenSourceInfo)m_penSource.Clone();
            copy.m_limitBindings = (LimitDataSetEx<PenLimitBindingInfo>)m_limitBindings.Clone();
            // The copy's limit bindings must notify the copy, not the original, so its own handler
            // is attached here.
            foreach (PenLimitBindingInfo limitBinding in copy.m_limitBindings)
            {
                limitBinding.BindingChanged += copy.OnLimitBindingChanged;
            }

            copy.m_style = (PenStyle)m_style.Clone();
            copy.m_dataSource = (TrendPenDataSource)m_dataSource.Clone();
            // Without this the cloned data source would still point back at the original pen.
            copy.m_dataSource.TrendPenInfo = copy;
            // Progress objects belong to an opened data source; the copy starts closed and gets
            // its own in OpenDataSource.
            copy.progressHost = null;
            copy.progressManager = null;

            return copy;
        }

        public int PointCount
        {
            get { return m_dataSource.PointCount; }
        }

        /// <summary>
        /// X is the point's change time and Y its value converted to double; pointIndex must lie in
        /// 0..PointCount-1.
        /// </summary>
        public PointT GetPointAt(int pointIndex)
        {
            return new PointT(m_dataSource.Values[pointIndex].LastChangingTime,
                m_dataSource.Values[pointIndex].AsDouble);
        }

        /// <summary>
        /// The three quality checks look only at the top two bits of the quality byte: both set
        /// (for example 0xC0) is good, only bit 0x40 (for example 0x44) is uncertain, neither is
        /// bad. The pattern 0x80 matches none of the three.
        /// </summary>
        public bool IsGoodQualityAt(int pointIndex)
        {
            return ((m_dataSource.Values[pointIndex].Quality & 0xC0) == 0xC0);
        }

        public bool IsUncertainQualityAt(int pointIndex)
        {
            return ((m_dataSource.Values[pointIndex].Quality & 0xC0) == 0x40);
        }

        public bool IsBadQualityAt(int pointIndex)
        {
            return ((m_dataSource.Values[pointIndex].Quality & 0xC0) == 0);
        }

        #endregion

        #region limits

        /// <summary>
        /// A limit counts as visible when the data source's limit cache has a value assigned for
        /// it.
        /// </summary>
        public bool IsLimitVisible(LimitType limit)
        {
            return DataSource.LimitCache.IsLimitAssigned(limit);
        }

        public double GetVisibleLimitValue(LimitType limit)
        {
            return DataSource.LimitCache.GetLimitValue(limit).AsDouble;
        }

        #endregion

        #endregion

        #region datasource events handling

        /// <summary>
        /// Both receive handlers forward to the progress host only when the owner is asynchronous;
        /// otherwise no host exists and the events are ignored.
        /// </summary>
        private void OnDataRecieving(object sender, EventArgs e)
        {
            if (progressHost != null)
            {
                progressHost.ReadData();
            }
        }

        private void OnDataRecieved(object sender, TrendDataReceivedEventArgs e)
        {
            if (progressHost != null)
            {
                progressHost.RecivedData();
            }
        }

        /// <summary>
        /// Same rule as the DrawingMode setter, computed from the current field value.
        /// </summary>
        private TrendRequestType GetTrendRequestType()
        {
            if (m_drawingMode == PenDrawingMode.BrokenLine || m_drawingMode == PenDrawingMode.FairedCurve)
            {
                return TrendRequestType.Interval;
            }
            else
            {
                return TrendRequestType.Real;
            }
        }

        #endregion

        /// <summary>
        /// Binary search over the cached values, which assumes they are sorted by ascending change
        /// time. An exact match is returned directly. Otherwise iLast ends on the last point
        /// earlier than the timestamp: for times 10, 20, 30 and timestamp 25 it ends at index 1
        /// (time 20).
        /// </summary>
        private bool FindNearestPointInCache(DateTime timestamp, out AttributeValue value)
        {
            int iFirst = 0;
            int iLast = m_dataSource.PointCount - 1;

            while (iFirst <= iLast)
            {
                int iMid = iFirst + ((iLast - iFirst) >> 1);
                AttributeValue node = m_dataSource.Values[iMid];
                int comparison = DateTime.Compare(node.LastChangingDateTime, timestamp);
                if (comparison == 0)
                {
                    value = node;
                    return true;
                }
                else
                {
                    if (comparison < 0)
                    {
                        iFirst = iMid + 1;
                    }
                    else
                    {
                        iLast = iMid - 1;
                    }
                }
            }

            int iTargetPoint;
            switch (m_drawingMode)
            {
                // In this mode the step takes the value of the next point, so the point after the
                // timestamp is chosen; in the example above index 2 (time 30).
                case PenDrawingMode.DiscreteStepByValueIMinus1:
                    iTargetPoint = iLast + 1;
                    break;
                default:
                    iTargetPoint = iLast;
                    break;
            }

            // Fails when the timestamp lies before the first point (iLast is -1, except in
            // DiscreteStepByValueIMinus1 mode, which takes index 0), after the last point in
            // DiscreteStepByValueIMinus1 mode (the index equals PointCount), or when the cache is
            // empty.
            if (iTargetPoint >= 0 && iTargetPoint < m_dataSource.PointCount)
            {
                value = m_dataSource.Values[iTargetPoint];
                return true;
            }

            // The out value must be assigned even on failure, so an empty AttributeValue is
            // returned with false.
            value = new AttributeValue();
            return false;
        }

        /// <summary>
        /// Mirrors a limit binding change into the data source: None clears that limit and Constant
        /// sets its constant value. Any other binding type leaves the data source limit unchanged
        /// here.
        /// </summary>
        private void OnLimitBindingChanged(object sender, EventArgs e)
        {
            PenLimitBindingInfo binding = (PenLimitBindingInfo)sender;
            switch (binding.BindingType)
            {
                case PenLimitBindingType.None:
                    m_dataSource.UnsetLimitValue(binding.LimitType);
                    break;
                case PenLimitBindingType.Constant:
                    m_dataSource.SetLimitConstValue(binding.LimitType, binding.BindingToConstant.Value);
                    break;
            }
        }
    }
}
