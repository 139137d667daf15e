/*
 * Keeps one TrendPenInfo per loadable PenTrend of a Trend, opens each pen's history data source
 * through an IHistoricalManager taken from the service provider, and serves the cached values of
 * each pen for a time window. The call order is: construct, then Initialize (fetch the manager,
 * build the infos, open the sources), then UpdateData for each new time, which resyncs the pen
 * set, recomputes the window and reads the visible pens. After that, PenValues or GetPenValues
 * wrap the cached values with out-of-range values clamped. A PenBind change rebuilds that pen's
 * info, and collection changes add or drop infos. DeInitialize and Dispose close the sources and
 * detach the handlers.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

using Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend.Limits;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Model;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.TrendDataSource;
using Ralvatix.Tools;
using Ralvatix.Tools.DateTimeTools;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.ProjectManaging;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.Chart.DundasChartManagement
{
	public sealed class TrendDataProvider : IDisposable
	{
		#region Private Constants

		/// <summary>
		/// Clamping bounds for GetPenDataRange: a value of 3e30 becomes 1e25, and -5e27 becomes
		/// -1e25.
		/// </summary>
		private const double MaxYValue = 1e25;
		private const double MinYValue = -1e25;

		#endregion

		#region Private Fields

		/// <summary>
		/// Set by UpdateData. While both fields are still DateTime.MinValue, GetTimeRange returns
		/// null, so no pen yields data.
		/// </summary>
		private DateTime _startTime;
		private DateTime _endTime;

		/// <summary>
		/// RearrangePenInfos replaces this instance, so any code that holds the old dictionary sees
		/// a stale copy.
		/// </summary>
		private Dictionary<PenTrend, TrendPenInfo> _penInfos = new Dictionary<PenTrend, TrendPenInfo>(7);

		#endregion

		#region Constructors

		/// <summary>
		/// Only snapshots the pen list here. No TrendPenInfo exists until Initialize runs
		/// CreatePenInfos.
		/// </summary>
		public TrendDataProvider(IServiceProvider serviceProvider, Trend trend)
		{
			Constraints.ParameterNotNull(serviceProvider, "serviceProvider");
			Constraints.ParameterNotNull(trend, nameof(trend));

			ServiceProvider = serviceProvider;
			Trend = trend;
			Trend.Pens.CollectionChanged += OnPensCollectionChanged;

			TrendPens = Trend.GetLoadablePens().OfType<PenTrend>().ToList();
		}

		#endregion

		#region Public Property

		public Trend Trend { get; private set; }

		/// <summary>
		/// Covers visible pens only. Pens without a window give null and are filtered out. Each
		/// access clamps the cached value arrays in place.
		/// </summary>
		public List<PenDataRange> PenValues => _penInfos.Where(pair => pair.Key.Visible).Select(pair => GetPenRangeValues(pair.Key)).Where(item => item != null).ToList();

		#endregion

		#region Private Properties

		private IHistoricalManager HistoryManager { get; set; }

		/// <summary>
		/// Null if any link in the owner chain is missing. This value is passed to the synchronous
		/// readers.
		/// </summary>
		private object Owner => Trend.Owner?.Owner?.Owner;

		private IServiceProvider ServiceProvider { get; set; }

		private List<PenTrend> TrendPens { get; set; }


		#endregion

		#region Public Methods

		/// <summary>
		/// DeInitialize closes the sources first, and the collection handler is detached last.
		/// </summary>
		public void Dispose()
		{
			DeInitialize();
			Trend.Pens.CollectionChanged -= OnPensCollectionChanged;
		}

		/// <summary>
		/// The order matters: OpenDataSource does nothing while HistoryManager is null, so the
		/// context must be fetched first.
		/// </summary>
		public void Initialize()
		{
			InitializeContext();
			CreatePenInfos();
			OpenDataSources();
		}

		/// <summary>
		/// Leaves the infos in the dictionary. A later Initialize clears and rebuilds them.
		/// </summary>
		public void DeInitialize()
		{
			foreach (var pair in _penInfos)
			{
				if (pair.Value.IsDataSourceOpen)
					pair.Value.CloseDataSource();
				pair.Key.PropertyChanged -= OnPenPropertyChanged;
			}
		}
		
		/// <summary>
		/// Returns null for an unknown pen instead of throwing.
		/// </summary>
		public TrendPenInfo GetTrendPenInfo(PenTrend pen)
		{
			_penInfos.TryGetValue(pen, out var trenPenInfo);
			return trenPenInfo;
		}

		/// <summary>
		/// An unknown id yields a null key, which GetPenRangeValues turns into null.
		/// </summary>
		public PenDataRange GetPenValues(Guid penId)
		{
			return GetPenRangeValues(_penInfos.Keys.FirstOrDefault(item => item.Id == penId));
		}
		#endregion

		#region Private Methods

		private void InitializeContext()
		{
			// The as cast gives null when the service is missing or has the wrong type. Then no
			// source is opened and the boundary reads return false.
			HistoryManager = ServiceProvider.GetService(typeof(IHistoricalManager)) as IHistoricalManager;
		}

		private void OpenDataSources()
		{
			foreach (var pair in _penInfos)
			{
				if (!pair.Value.IsDataSourceOpen)
					OpenDataSource(pair.Value);
			}
		}

		private void OpenDataSource(TrendPenInfo trendPenInfo)
		{
			if (trendPenInfo.IsDataSourceOpen || HistoryManager == null)
				return;

			trendPenInfo.OpenDataSource(HistoryManager, Trend.Owner.Owner);
		}

		private void CreatePenInfos()
		{
			_penInfos.Clear();
			foreach (var pen in TrendPens)
			{
				var penInfo = CreateTrendPenInfo(pen);
				_penInfos.Add(pen, penInfo);
				// Detaching first keeps a repeated Initialize from subscribing the same handler
				// twice.
				pen.PropertyChanged -= OnPenPropertyChanged;
				pen.PropertyChanged += OnPenPropertyChanged;
			}
		}

		private static TrendPenInfo CreateTrendPenInfo(PenTrend pen)
		{
			return new TrendPenInfo(pen, 200);
		}

		private void OnPenPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			// Only a PenBind change rebuilds the info. All other property changes are ignored.
			if (e.PropertyName == nameof(PenTrend.PenBind))
				ChangePenInfo(sender as PenTrend);
		}

		private void ChangePenInfo(PenTrend penTrend)
		{
			lock (_penInfos)
			{
				// The old info's source is closed only if it is bound and open. The replacement
				// gets a fresh source only when a manager is present.
				var pen = GetTrendPenInfo(penTrend);
				if (pen == null)
					return;

				if (pen.Source.Binding.IsBinding && pen.IsDataSourceOpen)
					pen.CloseDataSource();

				_penInfos.Remove(penTrend);
				var penInfoNew = CreateTrendPenInfo(penTrend);
				_penInfos.Add(penTrend, penInfoNew);

				if (HistoryManager != null)
					penInfoNew.OpenDataSource(HistoryManager, Trend.Owner.Owner);
			}
		}

		private void UpdateTimeWindow(DateTime startPoint, out DateTime startTime, out DateTime endTime)
		{
			// FromBegin rounding is used only when axis alignment and the light pen are both
			// enabled. Every other combination uses FromEnd.
			if (Trend.AxisTimeAlignment && Trend.LightPenEnable)
				GetTimeWindow(startPoint, DateTimeRounding.FromBegin, out startTime, out endTime);
			else
				GetTimeWindow(startPoint, DateTimeRounding.FromEnd, out startTime, out endTime);
		}

		private void GetTimeWindow(DateTime startPoint, DateTimeRounding rounding, out DateTime startTime, out DateTime endTime)
		{
			GetTimeWindow(Trend, startPoint, rounding, out startTime, out endTime);
		}

		private PenDataRange GetPenRangeValues(PenTrend pen)
		{
			if (pen == null)
				return null;

			// The indexer throws KeyNotFoundException for a pen that is not in the dictionary.
			var trendPenInfo = _penInfos[pen];
			var timeRange = GetTimeRange(pen);
			if (timeRange == null)
				return null;

			var penDataRange = GetPenDataRange(pen, trendPenInfo, timeRange);

			return penDataRange;
		}

		private void UpdatePenValues(PenTrend pen)
		{
			var trendPenInfo = _penInfos[pen];
			var timeRange = GetTimeRange(pen);
			if (timeRange == null)
				return;

			// Reads only when the source is bound and open, or in demo-points mode. The window is
			// converted to UTC. The point count is Width times 10, capped at 10000: a width of 800
			// asks for 8000 points, and 1500 asks for 10000.
			if ((trendPenInfo.Source.Binding.IsBinding && trendPenInfo.IsDataSourceOpen) || trendPenInfo.IsDemoPointsMode)
				trendPenInfo.Read(timeRange.StartTime.ToUniversalTime(), timeRange.EndTime.ToUniversalTime(), Math.Min(Trend.Owner.Owner.Width * 10, 10000));
		}

		private static PenDataRange GetPenDataRange(PenTrend pen, TrendPenInfo trendPenInfo, DateTimeRange timeRange)
		{
			Constraints.ParameterNotNull(timeRange, nameof(timeRange));

			// Changes the cached array in place. The timestamp is saved and reassigned around each
			// clamp so the point keeps its time.
			var dataValues = trendPenInfo.Values;
			for (var i = 0; i < dataValues.Length; ++i)
			{
				if (dataValues[i].AsDouble >= MaxYValue)
				{
					var time = dataValues[i].LastChangingTime;
					dataValues[i].AsDouble = MaxYValue;
					dataValues[i].LastChangingTime = time;
				}
				else if (dataValues[i].AsDouble <= MinYValue)
				{
					var time = dataValues[i].LastChangingTime;
					dataValues[i].AsDouble = MinYValue;
					dataValues[i].LastChangingTime = time;
				}
			}

			return new PenDataRange(pen, dataValues, timeRange.StartTime, timeRange.EndTime);
		}

		private DateTimeRange GetTimeRange(PenTrend pen)
		{
			if (_startTime == DateTime.MinValue && _endTime == DateTime.MinValue)
				return null;

			// Automatic pens share the window last computed by UpdateData.
			if (pen.DrawingTime.DrawingStartMode == DrawingStartTimeMode.Automatic)
				return new DateTimeRange(_startTime, _endTime);
			else
			{
				// Pens with their own start time get a window of the trend's axis interval from
				// that start, rounded when axis alignment is on.
				GetTimeWindow(pen.DrawingTime.StartTime, Trend.AxisTimeAlignment ? DateTimeRounding.FromEnd : DateTimeRounding.None, out var startTime, out var endTime);
				return new DateTimeRange(startTime, endTime);
			}
		}

		/// <summary>
		/// Logs, to both trace sinks, each index whose timestamp is earlier than the timestamp of
		/// the point before it. Arrays with fewer than two points are skipped.
		/// </summary>
		private static void CheckRangeHronology(AttributeValue[] values, Pen pen, string label)
		{
			if (values.Length < 2)
				return;

			var previous = values[0];
			for (var i = 1; i < values.Length; ++i)
			{
				var current = values[i];
				if (previous.LastChangingDateTime > current.LastChangingDateTime)
				{
					var message = $"Метка: {label} Номер невалидной точки {i} - имя серии {pen.FullName}";
					ObjectModelLog.Trace.TraceInformation(message);
					Trace.WriteLine(message);
				}
				previous = values[i];
			}
		}

		private bool FindNearestPointInCache(PenTrend pen, DateTime timestamp, out AttributeValue value)
		{
			value = default(AttributeValue);
			// Returns false with a default value when the pen is unknown, unbound or its source is
			// closed.
			var penInfo = GetReadyTrendPenInfo(pen);
			if (penInfo == null)
				return false;

			return penInfo.ReadNearestPoint(timestamp, out value);
		}

		private void OnPensCollectionChanged(object sender, EventArgs e)
		{
			var pensToRemove = new List<Pen>(7);
			TrendPens = Trend.GetLoadablePens().OfType<PenTrend>().ToList();
			// The removals are collected into a list first, because _penInfos cannot be changed
			// while it is being enumerated.
			pensToRemove.AddRange(_penInfos.Where(info => !TrendPens.Contains(info.Key)).Select(info => info.Key));

			// Removed pens have their data sources closed and are unsubscribed from
			// PropertyChanged before they are dropped.
			foreach (PenTrend pen in pensToRemove)
			{
				if (_penInfos[pen].IsDataSourceOpen)
					_penInfos[pen].CloseDataSource();
				pen.PropertyChanged -= OnPenPropertyChanged;
				_penInfos.Remove(pen);
			}

			// New pens get their source opened only when an IProjectItemBoundObject service exists
			// and it is not in design mode.
			var manager = ServiceProvider.GetService(typeof(IProjectItemBoundObject)) as IProjectItemBoundObject;
			var openSource = manager != null && !manager.IsDesignMode;
			foreach (var penTrend in TrendPens)
			{
				if (_penInfos.TryGetValue(penTrend, out var _))
					continue;

				// New infos are seeded with the current window and the trend's low and high
				// limits.
				var penInfo = new TrendPenInfo(penTrend, 200, _startTime, _endTime, Trend.LoLimitValue, Trend.HiLimitValue);
				_penInfos.Add(penTrend, penInfo);
				penTrend.PropertyChanged += OnPenPropertyChanged;

				if (openSource)
					OpenDataSource(penInfo);
			}
			// Rebuilds the dictionary by inserting entries in TrendPens order. Every pen in
			// TrendPens must already have an info, or the indexer throws.
			RearrangePenInfos();
		}

		private void RearrangePenInfos()
		{
			var penInfos = new Dictionary<PenTrend, TrendPenInfo>(7);
			foreach (var penInfo in TrendPens)
				penInfos.Add(penInfo, _penInfos[penInfo]);

			_penInfos = null;
			_penInfos = penInfos;
		}

		#endregion

		#region Public DataUpdate

		public static void GetTimeWindow(Trend trend, DateTime startPoint, DateTimeRounding rounding, out DateTime startTime, out DateTime endTime)
		{
			// The start bound comes from DateTimeInterval for the axis interval. The end is that
			// start plus the axis interval's span measured from the start with the same rounding.
			var intervalResolver = new DateTimeInterval(trend.AxisTimeInterval.Value, trend.AxisTimeInterval.Type, rounding, trend.AxisTimeInterval.Value, trend.AxisTimeInterval.Type);
			intervalResolver.GetIntervalBounds(startPoint, out startTime, out var _);
			endTime = startTime + trend.AxisTimeInterval.GetTimeSpan(startTime, rounding);
		}

		public void UpdateData(DateTime time)
		{
			// Resyncs the pen set on every update, so pens added or removed since the last call
			// are handled before the read.
			OnPensCollectionChanged(this, null);

			// Must run before UpdatePenValues, which reads _startTime and _endTime through
			// GetTimeRange.
			UpdateTimeWindow(time, out _startTime, out _endTime);

			foreach (var pair in _penInfos)
			{
				if (pair.Key.Visible)
					UpdatePenValues(pair.Key);
			}
		}

		/// <summary>
		/// False when the pen is not ready: unknown, unbound or with a closed source.
		/// </summary>
		public bool LimitIsAssigned(PenTrend pen, LimitType limitType)
		{
			var penInfo = GetReadyTrendPenInfo(pen);
			if (penInfo == null)
				return false;
			return penInfo.IsLimitVisible(limitType);
		}

		public double GetLimitValue(PenTrend pen, LimitType limitType)
		{
			// NaN signals a pen that is not ready, as opposed to a limit value.
			var penInfo = GetReadyTrendPenInfo(pen);
			if (penInfo == null)
				return double.NaN;
			return penInfo.GetVisibleLimitValue(limitType);
		}

		/// <summary>
		/// Returns an info only if it exists, is bound and has an open source. Otherwise it returns
		/// null.
		/// </summary>
		public TrendPenInfo GetReadyTrendPenInfo(PenTrend pen)
		{
			_penInfos.TryGetValue(pen, out var penInfo);
			if (penInfo == null)
				return null;

			if (!penInfo.Source.Binding.IsBinding || !penInfo.IsDataSourceOpen)
				return null;

			return penInfo;
		}

		public bool GetNearestPoint(long ticks, PenTrend pen, out AttributeValue attributeValue)
		{
			// The ticks are always read as a UTC time.
			return FindNearestPointInCache(pen, new DateTime(ticks, DateTimeKind.Utc), out attributeValue);
		}

		public static bool IsValueBadQuality(AttributeValue value)
		{
			// Quality is decided by its top two bits: 00 is bad, 11 is good and 01 is uncertain.
			// For example, 0xC0 is good and 0x40 is uncertain. The pattern 10 matches none of the
			// three checks.
			return (value.Quality & 0b11000000) == 0;
		}

		public static bool IsValueGoodQuality(AttributeValue value)
		{
			return (value.Quality & 0b11000000) == 0b11000000;
		}

		public static bool IsValueUncertainQuality(AttributeValue value)
		{
			return (value.Quality & 0b11000000) == 0b01000000;
		}

		public DateTime GetFirstTime()
		{
			return GetBoundPoint(BoundPoint.First);
		}

		public DateTime GetLastTime()
		{
			return GetBoundPoint(BoundPoint.Last);
		}

		private enum BoundPoint
		{
			Last,
			First
		}

		private DateTime GetBoundPoint(BoundPoint boundPoint)
		{
			// Collects one boundary point per visible, ready pen. With none, it returns
			// DateTime.UtcNow. Last takes the maximum time, and First takes the minimum.
			var dataPoints = new List<AttributeValue>();
			foreach (var penInfo in _penInfos)
			{
				if (!penInfo.Key.Visible)
					continue;

				if (boundPoint == BoundPoint.Last)
				{
					if (SyncReadLatestBoundaryPoint(penInfo.Value, out var latestPoint))
						dataPoints.Add(latestPoint);
				}

				if (boundPoint == BoundPoint.First)
				{
					if (SyncReadFirstBoundaryPoint(penInfo.Value, out var earliestPoint))
						dataPoints.Add(earliestPoint);
				}
			}

			if (dataPoints.Count <= 0)
				return DateTime.UtcNow;

			if (boundPoint == BoundPoint.Last)
				return dataPoints.Max(item => item.LastChangingDateTime);
			else
				return dataPoints.Min(item => item.LastChangingDateTime);
		}

		private bool SyncReadFirstBoundaryPoint(TrendPenInfo trendPenInfo, out AttributeValue earliestPoint)
		{
			earliestPoint = default(AttributeValue);
			// Reads one raw value over a window from ten years before now to ten years after, and
			// takes the first point returned. Any exception is logged and yields false.
			if (!trendPenInfo.Source.Binding.IsBinding || !trendPenInfo.IsDataSourceOpen || HistoryManager == null)
				return false;

			try
			{
				using (var syncReader = trendPenInfo.Source.Binding.GetSyncReader(HistoryManager, Owner))
				{
					((IHistorySyncReader)syncReader).ReadRaw(DateTime.UtcNow.AddYears(-10), DateTime.UtcNow.AddYears(10),
						1, true, out var data);

					if (data.Length != 0)
					{
						earliestPoint = data.First();
						return true;
					}
				}
			}
			catch (Exception e)
			{
				ObjectModelLog.Trace.TraceData(TraceEventType.Error, 0, e);
			}

			return false;
		}

		private bool SyncReadLatestBoundaryPoint(TrendPenInfo trendPenInfo, out AttributeValue latestPoint)
		{
			latestPoint = default(AttributeValue);
			// Same as the first-point read, but with the bounds passed from the future end to the
			// past end, and it takes the last point returned.
			if (!trendPenInfo.Source.Binding.IsBinding || !trendPenInfo.IsDataSourceOpen || HistoryManager == null)
				return false;

			try
			{
				using (var syncReader = trendPenInfo.Source.Binding.GetSyncReader(HistoryManager, Owner))
				{
					((IHistorySyncReader)syncReader).ReadRaw(DateTime.UtcNow.AddYears(10), DateTime.UtcNow.AddYears(-10),
						1, true, out var data);

					if (data.Length != 0)
					{
						latestPoint = data.Last();
						return true;
					}
				}
			}
			catch (Exception e)
			{
				ObjectModelLog.Trace.TraceData(TraceEventType.Error, 0, e);
			}

			return false;
		}

		#endregion
	}
}
