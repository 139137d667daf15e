using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using Ralvatix.ObjectModel.HistoricalService;
using Ralvatix.ObjectModel.HistoricalService.Primitives;
using Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend;
using Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend.Limits;
using Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend.Binding;
using Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend.TrendData;
using Ralvatix.ObjectModel.HistoricalService.Primitives.PrimitiveTrend;
using Ralvatix.ObjectModel.HistoricalService.Primitives.PrimitiveTrend.Chart;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces.TrendBinding;
using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.TrendDataSource
{
    /// <summary>
    /// Represents pen data range.
    /// </summary>
    [Serializable]
    public class PenDataRange
    {
        /// <summary>
        /// Constructs class instance.
        /// </summary>
        /// <param name="pen">Pen data belongs to.</param>
        /// <param name="values">Pen data values.</param>
        /// <param name="startTime">Start time.</param>
        /// <param name="endTime">End time.</param>
        public PenDataRange(Model.Pen pen, AttributeValue[] values, DateTime startTime, DateTime endTime)
        {
            Constraints.ParameterNotNull(pen, "pen");
            Constraints.ParameterNotNull(values, "values");

            Pen = pen;
            Values = values;
            StartTime = startTime;
            EndTime = endTime;

            // Min and max start at the far ends of the double range so that the first value
            // replaces both.
            var min = double.MaxValue;
            var max = double.MinValue;
            foreach (var value in values)
            {
                if (min > value.AsDouble)
                    min = value.AsDouble;
                if (max < value.AsDouble)
                    max = value.AsDouble;
            }
            // With no values, both bounds stay at their starting values and are reset to 0.
            if (max == double.MinValue)
                max = 0;
            if (min == double.MaxValue)
                min = 0;

            // The range is never empty. For example, one value of 5 gives min 5 and max 6, and
            // empty input gives 0 to 1.
            if (min >= max)
                max = min + 1;

            Max = new AttributeValue(max);
            Min = new AttributeValue(min);
        }

        /// <summary>
        /// Constructs class instance.
        /// </summary>
        /// <param name="pen">Pen data belongs to.</param>
        /// <param name="startTime">Start time.</param>
        /// <param name="endTime">End time.</param>
        public PenDataRange(Model.Pen pen, DateTime startTime, DateTime endTime)
        {
            // This constructor sets no values and no Min or Max, so all three stay null.
            Constraints.ParameterNotNull(pen, "pen");

            Pen = pen;
            StartTime = startTime;
            EndTime = endTime;
        }
        /// <summary>
        /// Pen data belongs to.
        /// </summary>
        public Model.Pen Pen { get; private set; }

        /// <summary>
        /// Pen data values.
        /// </summary>
        public AttributeValue[] Values { get; private set; }

        /// <summary>
        /// Start time.
        /// </summary>
        public DateTime StartTime { get; private set; }

        /// <summary>
        /// End time.
        /// </summary>
        public DateTime EndTime { get; private set; }

        /// <summary>
        /// Maximum value.
        /// </summary>
        public AttributeValue Max { get; private set; }

        /// <summary>
        /// Minimum value.
        /// </summary>
        public AttributeValue Min { get; private set; }

    }

    /// <summary>
    /// Trend pen info.
    /// </summary>
    public sealed class TrendPenInfo : ICloneable
    {
        /// <summary>
        /// Constructor.
        /// </summary>
	    /// <param name="pen">Pen.</param>
        /// <param name="pointCount">The count of points in data range.</param>
	    public TrendPenInfo(Model.PenTrend pen, int pointCount)
	    {
            Constraints.ParameterNotNull(pen, "pen");

	        _penTrend = pen;

            _limitBindings = new LimitDataSetEx<PenLimitBindingInfo>();
            // Walks every limit type from HighScaleLimit to LowScaleLimit. This relies on them being consecutive in
            // the enum, and the index into PenLimitBindings relies on the same order.
            for (LimitType limit = LimitType.HighScaleLimit; limit <= LimitType.LowScaleLimit; ++limit)
            {
                _limitBindings[limit] = (pen.PenLimitBindings[(int)limit]).Source;
                // Any change to a binding is pushed into the data source's limit values.
                _limitBindings[limit].BindingChanged += OnLimitBindingChanged;
            }
	        _dataSource = new TrendPenDataSource(TrendRequestType.Interval, pointCount, pen.CacheData);
	    }

        /// <summary>
        /// Constructor for the private pens.
        /// </summary>
        /// <param name="pen">Pen.</param>
        /// <param name="pointCount">The count of points in data range.</param>
        /// <param name="startTime">The start time of the data range.</param>
        /// <param name="endTime">The end time of the data range.</param>
        /// <param name="lowerValue">The lower value of the random trend.</param>
        /// <param name="upperValue">The upper value of the random trend.</param> 
	    public TrendPenInfo(Model.PenTrend pen, int pointCount, 
            DateTime startTime, DateTime endTime, 
            double lowerValue, double upperValue) : this(pen, pointCount)
        {
            // The random points fill the cache, and ClearDemoPoints removes them when real data is
            // wanted.
            _dataSource.FillRandomTrends(startTime, endTime, lowerValue, upperValue);
            _demoPoints = true;
        }

        /// <summary>
        /// The pen name.
        /// </summary>
        public string Name
	    {
	        get { return _penTrend.Name; }
	    }

        /// <summary>
        /// The pen data source.
        /// </summary>
        public PenSourceInfo Source
	    {
            get { return _penTrend.PenBind; }
	    }

		/// <summary>
		/// Pen limit bindings.
		/// </summary>
		public LimitDataSetEx<PenLimitBindingInfo> LimitBindings
		{
			get { return _limitBindings; }
		}

        /// <summary>
        /// Pen drawing mode.
        /// </summary>
        public PenDrawingMode DrawingMode
        {
            get { return _drawingMode; }
            set
            {
                _drawingMode = value;
                // Drawing by points requests point changes. All other modes request points
                // from the given time.
                if (value == PenDrawingMode.BrokenLineByPoints || value == PenDrawingMode.FairedCurveByPoints)
                {
                    _dataSource.TrendRequestType = TrendRequestType.Real;
                }
                else
                {
                    _dataSource.TrendRequestType = TrendRequestType.Interval;
                }
            }
        }

        /// <summary>
        /// Cache data property.
        /// </summary>
        public bool CacheData
        {
            get { return _cacheData; }
            set
            {
                _cacheData = value;
                // The flag is stored here and also passed to the data source, so the two stay in
                // step.
                _dataSource.CacheTrends = value;
            }
        }

        /// <summary>
        /// Pen.
        /// </summary>
	    public Model.PenTrend Pen
	    {
            get { return _penTrend; }
	    }

        /// <summary>
        /// Pen common style updated.
        /// </summary>
        public void CommonStyleChanged(IPenCommonStyle penCommonStyle)
        {
            Constraints.ParameterNotNull(penCommonStyle, "penCommonStyle");
            _dataSource.ReferencePointCount = penCommonStyle.ReferencePointCount;
        }

        /// <summary>
        /// Clears demo points.
        /// </summary>
        internal void ClearDemoPoints()
        {
            // Only clears the cache when it holds demo points, so real cached data is kept.
            if (_demoPoints)
            {
                _dataSource.ClearCache();
                _demoPoints = false;
            }
        }

        /// <summary>
		/// Opens <see cref="TrendPenInfo"/> data source.
		/// </summary>
		/// <param name="historicalMgr">Historical manager.</param>
        /// <param name="owner">The owner of the data source.</param>
        public void OpenDataSource(IHistoricalManager historicalMgr, object owner)
	    {
            // Handlers are attached before Open, so events raised during opening are not lost.
            // CloseDataSource removes the same three, so each Open must be paired with one Close.
            _dataSource.DataReceiving += OnDataReceiving;
			_dataSource.DataReceived += OnDataReceived;
            _penTrend.ClearedCache += OnPenClearedCache;
			_dataSource.Open(historicalMgr, owner, _penTrend.PenBind, _limitBindings);
		}

		/// <summary>
		/// Closes <see cref="TrendPenInfo"/> data source.
		/// </summary>
		public void CloseDataSource()
		{
            _dataSource.DataReceiving -= OnDataReceiving;
            _dataSource.DataReceived -= OnDataReceived;
            _penTrend.ClearedCache -= OnPenClearedCache;

			_dataSource.Close();
		}

	    /// <summary>
	    /// Determines whether data source is open or not.
	    /// </summary>
	    public bool IsDataSourceOpen
	    {
	        get { return _dataSource.IsOpen; }
	    }

        /// <summary>
        /// In demo points mode.
        /// </summary>
	    public bool IsDemoPointsMode
	    {
            get { return _demoPoints; }
	    }

        /// <summary>
        /// The pen Id.
        /// </summary>
        public Guid PenId
	    {
            get { return _penTrend.Id; }
	    }

        /// <summary>
		/// Gets <see cref="AttributeValue"/>s for the specified periods.
		/// </summary>
		/// <param name="lowerTime">The lower bound.</param>
		/// <param name="upperTime">The upper bound.</param>
		/// <param name="intervalsCount">Intervals count.</param>
		public AttributeValue[] Read(DateTime lowerTime, DateTime upperTime, int intervalsCount)
	    {
            // Values reads the data source after UpdateData, so it reflects the range just
            // requested.
            _dataSource.UpdateData(lowerTime, upperTime, intervalsCount, 0, _penTrend.IncludeBounds);
		    return _dataSource.Values;
	    }

	    /// <summary>
		/// Clears the cached data.
		/// </summary>
	    public void ClearCache()
	    {
	        _dataSource.ClearCache();
	    }

		/// <summary>
		/// Reads the cached point nearest to the given timestamp.
		/// </summary>
		/// <param name="timestamp">The closest data arch point to this timestamp.</param>
		/// <param name="value">The closest value.</param>
		public bool ReadNearestPoint(DateTime timestamp, out AttributeValue value)
	    {
            return FindNearestPointInCache(timestamp, out value);
	    }

	    /// <summary>
		/// <see cref="object.ToString"/>
		/// </summary>
	    public override string ToString()
	    {
            return _penTrend.PenBind.ToString();
	    }

		#region ICloneable Members

		/// <summary>
		/// <see cref="ICloneable.Clone"/>
		/// </summary>
        public object Clone()
        {
            // MemberwiseClone shares every field, so the pen, limit bindings and data source are
            // replaced with clones below. The demo flag and drawing mode are copied as they are.
            TrendPenInfo info = (TrendPenInfo)MemberwiseClone();
            info._penTrend = (Model.PenTrend)_penTrend.Clone();
            info._limitBindings = (LimitDataSetEx<PenLimitBindingInfo>)_limitBindings.Clone();
            foreach (PenLimitBindingInfo binding in info._limitBindings)
            {
                // The clone's bindings notify the clone, so its limit changes do not reach the
                // original's data source.
                binding.BindingChanged += info.OnLimitBindingChanged;
            }
            info._dataSource = (TrendPenDataSource) _dataSource.Clone();
			return info;
        }

		#endregion ICloneable Members

        #region Properties

	    /// <summary>
	    /// Gets trend points count.
	    /// </summary>
	    public int PointCount
	    {
            get { return _dataSource.PointCount; }
	    }

        /// <summary>
        /// Gets the value.
        /// </summary>
        internal AttributeValue[] Values { get { return _dataSource.Values; } }

        #endregion

		#region Public methods

        /// <summary>
        /// Get point at given index.
        /// </summary>
        public PointT GetPointAt(int pointIndex)
	    {
            // Valid indexes run from 0 to PointCount - 1; out-of-range indexes are rejected.
            Constraints.CheckBounds(pointIndex, 0, PointCount - 1, "pointIndex");
            return new PointT(_dataSource.Values[pointIndex].LastChangingTime, _dataSource.Values[pointIndex].AsDouble);
	    }

	    /// <summary>
		/// Checks if the quality of <see cref="Values"/> point at given index is Good.
		/// </summary>
		/// <param name="pointIndex">Index.</param>
		public bool IsGoodQualityAt(int pointIndex)
		{
            Constraints.CheckBounds(pointIndex, 0, PointCount - 1, "pointIndex");
		    // Only the top two bits of the quality byte are tested: both set means good, 0x40
		    // means uncertain and neither set means bad. For example, 0xC0 and 0xD8 are good, and
		    // 0x40 is uncertain.
		    return (_dataSource.Values[pointIndex].Quality & 0xC0) == 0xC0;
		}

		/// <summary>
		/// Checks if the quality of <see cref="Values"/> point at given index is Uncertain.
		/// </summary>
		/// <param name="pointIndex">Index.</param>
		public bool IsUncertainQualityAt(int pointIndex)
		{
            Constraints.CheckBounds(pointIndex, 0, PointCount - 1, "pointIndex");
		    return (_dataSource.Values[pointIndex].Quality & 0xC0) ==
		           0x40;
		}

		/// <summary>
		/// Checks if the quality of <see cref="Values"/> point at given index is Bad.
		/// </summary>
		/// <param name="pointIndex">Index.</param>
		public bool IsBadQualityAt(int pointIndex)
		{
            Constraints.CheckBounds(pointIndex, 0, PointCount - 1, "pointIndex");
		    return (_dataSource.Values[pointIndex].Quality & 0xC0) ==
		           0;
		}

		/// <summary>
		/// Determines if a limit is visible on the trend.
		/// </summary>
		public bool IsLimitVisible(LimitType limit)
		{
			return _dataSource.LimitCache.IsLimitAssigned(limit);
		}

        /// <summary>
        /// Gets the value of the visible limit.
        /// </summary>
        public double GetVisibleLimitValue(LimitType limit)
        {
            return _dataSource.LimitCache.GetLimitValue(limit).AsDouble;
        }

		#endregion Public methods

		#region Methods

	    /// <summary>
	    /// Binary search over the cached values, which must be sorted by time. An exact match
	    /// returns that point; otherwise the nearest earlier point is returned.
	    /// </summary>
	    private bool FindNearestPointInCache(DateTime timestamp, out AttributeValue value)
		{
			//find nearest
			var first = 0;
			var last = _dataSource.PointCount - 1;
			while (first <= last)
			{
				// Written this way so that first + last cannot overflow.
				var middle = first + ((last - first) >> 1);

				var current = _dataSource.Values[middle];
				var comparingResult = DateTimeHelper.CoordinatedCompare(
                    DateTimeHelper.AttributeLastChangingTime(current.LastChangingTime), timestamp);

			    if (comparingResult == 0)
			    {
			        value = current;
			        return true;
			    }
			    if (comparingResult < 0)
			    {
			        first = middle + 1;
			    }
			    else
			    {
			        last = middle - 1;
			    }
			}
		    // Once the search ends, last points to the latest value before the timestamp. For
		    // example, with times 1, 3 and 5 and a search for 4, last ends at index 1, the point
		    // at time 3.
		    var nearest = last;
            if (nearest >= 0)
			{
                value = _dataSource.Values[nearest];
				return true;
			}

            // A timestamp before every cached point, or an empty cache, yields false and a default
            // value.
            value = new AttributeValue();
            return false;
		}

        private void OnDataReceiving(object sender, EventArgs args)
        {
            _penTrend.OnDataReceiving();
        }

        private void OnDataReceived(object sender, TrendDataReceivedEventArgs args)
        {
            _penTrend.OnDataReceived(args.Data);
        }

        private void OnPenClearedCache(object sender, EventArgs args)
        {
            ClearCache();
        }

        private void OnLimitBindingChanged(object sender, EventArgs e)
        {
            var info = (PenLimitBindingInfo)sender;
            switch (info.BindingType)
            {
                // A bound limit drops its constant value so the data source uses the binding.
                // Binding types not listed here leave the limit as it is.
                case PenLimitBindingType.Attribute:
                    {
                       _dataSource.UnsetLimitValue(info.LimitType);
                        break;
                    }
                case PenLimitBindingType.Constant:
                    {
                       _dataSource.SetLimitConstValue(info.LimitType, info.BindingToConstant.Value);
                        break;
                    }
            }
        }
	    #endregion

		#region Fields

        private Model.PenTrend _penTrend;
	    
		private TrendPenDataSource _dataSource;
        
        private LimitDataSetEx<PenLimitBindingInfo> _limitBindings; 

	    private PenDrawingMode _drawingMode;

        /// <summary>
        /// A NonSerialized attribute has no effect here, since the class is not marked
        /// Serializable, but Clone still copies the flag.
        /// </summary>
        [NonSerialized]
        private bool _demoPoints;

        private bool _cacheData = true;

	    #endregion
    }
}
