/*
 * Builds and caches, per alarm pen of a trend, the alarm events that fall in a time window, with a
 * display color for each event. The constructor collects the trend's PenAlarm pens and keeps that
 * list current through the pen collection's change event. Initialize must run first to resolve the
 * alarm manager; until then every read returns an empty array. UpdateData then computes the shared
 * UTC window, clears the cache and refills it one pen at a time. GetData, GetPens and
 * GetNearestPoint only read that cache.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Ralvatix.ObjectModel.AlarmServiceInterfaces;
using Ralvatix.ObjectModel.AlarmServiceInterfaces.Filters;
using Ralvatix.ObjectModel.ConditionManaging;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Model;
using Pen = Ralvatix.ObjectModel.TimeSeriesAnalysis.Model.Pen;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.TrendDataSource;
using Ralvatix.Tools.Alarms;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.Collections;
using DateTimeTools = Ralvatix.Tools.DateTimeTools;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.Chart.DundasChartManagement
{
	[Serializable]
	public sealed class AlarmDataProvider
	{
		/// <summary>
		/// Window from the last UpdateData call, used by pens whose start mode is Automatic.
		/// </summary>
		private DateTime _startTime;
		private DateTime _endTime;
		private IAlarmManager AlarmManager { get; set; }
		/// <summary>
		/// Cache rebuilt by each UpdateData call. A pen added after that call has no entry until
		/// the next update.
		/// </summary>
		private readonly Dictionary<Pen, AlarmPenDataRange> _penEventsMap = new Dictionary<Pen, AlarmPenDataRange>();
		public AlarmDataProvider(IServiceProvider serviceProvider, Trend trend)
		{
			Constraints.ParameterNotNull(serviceProvider, "serviceProvider");
			Constraints.ParameterNotNull(trend, "trend");

			ServiceProvider = serviceProvider;
			Trend = trend;

			// A pen change only refreshes AlarmPens. The cache keeps its old entries until
			// UpdateData runs again.
			Trend.Pens.CollectionChanged += OnPens_CollectionChanged;

			var pen = new List<Pen>(Trend.Pens);
			AlarmPens = pen.FindAll(pen1 => pen1 is PenAlarm).ConvertAll(pen1 => pen1 as PenAlarm);
		}

		private void OnPens_CollectionChanged(object sender, CollectionChangeEventArgs e)
		{
			UpdateAlarmPens();
		}

		/// <summary>
		/// Without this call AlarmManager stays null, so ReadEvents and SetColorForEvents do
		/// nothing useful.
		/// </summary>
		public void Initialize()
		{
			InitializeContext();
		}

		private void InitializeContext()
		{
			AlarmManager = (IAlarmManager)ServiceProvider.GetService(typeof(IAlarmManager));
		}

		/// <summary>
		/// Only the time is used: useSynchronize is not read. If one pen throws, the error is
		/// logged and the pens already added stay in the cache.
		/// </summary>
		public void UpdateData(DateTime time, bool useSynchronize)
		{
			UpdateTimeWindow(time.ToUniversalTime(), out _startTime, out _endTime);
			_penEventsMap.Clear();
			try
			{
				UpdateAlarmPens();

				// AlarmPens holds PenAlarm items, so the PenAlarm overloads of GetPenRangeValues
				// and ReadPenData are the ones called.
				foreach (var pen in AlarmPens)
				{
					_penEventsMap.Add(pen, GetPenRangeValues(pen));
				}
			}
			catch (Exception ex)
			{
				TimeSeriesAnalysisLog.Trace.TraceEvent(TraceEventType.Error, 0, ex.Message);
			}
		}

		private void UpdateAlarmPens()
		{
			var pen = new List<Pen>(Trend.Pens);
			AlarmPens = pen.FindAll(pen1 => pen1 is PenAlarm).ConvertAll(pen1 => pen1 as PenAlarm);
		}

		private AlarmPenDataRange GetPenRangeValues(Pen pen)
		{
			AlarmPenDataRange range;
			if (pen.DrawingTime.DrawingStartMode == DrawingStartTimeMode.Automatic)
			{
				var data = ReadPenData(pen, _startTime, _endTime);
				range = new AlarmPenDataRange(pen, data, _startTime, _endTime);
			}
			else
			{
				var time = pen.DrawingTime.StartTime.ToUniversalTime();
				DateTime endTime;
				GetTimeWindow(time, DateTimeTools.DateTimeRounding.None, out time, out endTime);
				var data = ReadPenData(pen, time, endTime);
				range = new AlarmPenDataRange(pen, data, time, endTime);
			}
			SetColorForEvents(range);
			return range;
		}

		/// <summary>
		/// Automatic pens share the trend window. Other pens get a window of the same axis length
		/// that starts from their own StartTime, without rounding.
		/// </summary>
		private AlarmPenDataRange GetPenRangeValues(PenAlarm pen)
		{
			AlarmPenDataRange range;
			if (pen.DrawingTime.DrawingStartMode == DrawingStartTimeMode.Automatic)
			{
				var data = ReadPenData(pen, _startTime, _endTime);
				range = new AlarmPenDataRange(pen, data, _startTime, _endTime);
			}
			else
			{
				var time = pen.DrawingTime.StartTime.ToUniversalTime();
				DateTime endTime;
				GetTimeWindow(time, DateTimeTools.DateTimeRounding.None, out time, out endTime);
				var data = ReadPenData(pen, time, endTime);
				range = new AlarmPenDataRange(pen, data, time, endTime);
			}
			SetColorForEvents(range);
			return range;
		}

		/// <summary>
		/// Colors stay at default(Color) when AlarmManager is null or the color source is neither
		/// event color. For TextEventColor an unknown category also keeps the default, while
		/// BackEventColor falls back to red.
		/// </summary>
		private void SetColorForEvents(AlarmPenDataRange range)
		{
			for (int i = 0; i < range.EventValues.Length; i++)
			{
				var pen = range.Pen as PenAlarm;
				if (pen != null)
				{
					if (AlarmManager == null)
					{
						return;
					}
					switch (pen.ColorSource)
					{
						case ColorSource.TextEventColor:
							var type =  AlarmManager.TypesDictionary.GetType(range.EventValues[i].EventCategory);
							if (type != null)
							{
								range.Colors[i] = type.TextColor;
							}
							break;
						case ColorSource.BackEventColor:
							var eventType = AlarmManager.TypesDictionary.GetType(range.EventValues[i].EventCategory);
							range.Colors[i] = eventType != null ? eventType.BackColor : Color.Red;
							break;
					}
				}
			}
		}

		private IEventNotification[] ReadPenData(Pen pen, DateTime time, DateTime endTime)
		{
			var result = new IEventNotification[0];
			try
			{
				var sourceEventFilter = new SourceEventFilter(pen.PenBind.Binding.HintPath);
				return ReadEvents(time.ToUniversalTime(), endTime.ToUniversalTime(), 0, true, new IEventNotificationFilter[] { sourceEventFilter });
			}
			catch (Exception ex)
			{
				Ralvatix.Tools.Logging.Log.TraceWarning(TimeSeriesAnalysisLog.Trace, ex, null, false);
			}
			return result;
		}
		/// <summary>
		/// Returns only events matching a condition named in the saved hint path: sub-condition
		/// events by name and category, plus events without a sub-condition name whose category
		/// is the normal category or whose new state is Normal.
		/// </summary>
		private IEventNotification[] ReadPenData(PenAlarm pen, DateTime time, DateTime endTime)
		{
			// If anything throws, the warning is logged and the events gathered so far are
			// returned. If the located tag is not a TagDescriptor, nothing is returned.
			var result = new IEventNotification[0];
			var eventNotifications = new List<IEventNotification>();
			try
			{
				var sourceEventFilter = new SourceEventFilter(GetBindString(pen));
				result = ReadEvents(time.ToUniversalTime(), endTime.ToUniversalTime(), 0, true, new IEventNotificationFilter[] { sourceEventFilter });

				var tag = pen.PenAlarmConditionAlarmBind.Locator.Find(pen);
				if (tag is TagDescriptor)
				{
					foreach (AlarmConditionType conditionType in (tag as TagDescriptor).AlarmConditionTypes)
					{
						// Substring test: every condition whose name occurs anywhere in the saved
						// hint path contributes its events.
						if (pen.PenAlarmConditionAlarmBind != null && pen.PenAlarmConditionAlarmBind.Locator.SavedHintPath.Contains(conditionType.Name))
						{
							foreach (var item in conditionType.SubConditions)
							{
								var subCondition = item as AlarmSubConditionType;
								if (subCondition != null)
								{
									var matching = result.Where(e => e.SubConditionName == subCondition.Name && e.EventCategory == subCondition.EventCategory.DictionaryId);
									var matchingEvents = matching as IEventNotification[] ?? matching.ToArray();
									if (matchingEvents.Any())
									{
										eventNotifications.AddRange(matchingEvents);
									}
								}
							}

							// Only events without a sub-condition name are taken here, when in the
							// normal category or with NewState.Normal.
							var eventNotification = result.Where(e => e.SubConditionName == string.Empty &&
							                                          (e.EventCategory == conditionType.NormalCategory.DictionaryId || e.NewState == NewState.Normal));
							var iEventNotifications = eventNotification as IEventNotification[] ?? eventNotification.ToArray();
							if (iEventNotifications.Any())
							{
								eventNotifications.AddRange(iEventNotifications);
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				Ralvatix.Tools.Logging.Log.TraceWarning(TimeSeriesAnalysisLog.Trace, ex, null, false);
			}
			return eventNotifications.ToArray();
		}

		/// <summary>
		/// Constant mode uses the stored string, and Binding mode reads the bound value, or empty
		/// if no binding connects. In any other mode the saved hint path has brackets turned into
		/// dots and trailing dots trimmed, e.g. "Area[Tag]" becomes "Area.Tag." and then
		/// "Area.Tag".
		/// </summary>
		private static string GetBindString(PenAlarm pen)
		{
			var result = string.Empty;
			switch (pen.AlarmSourceMode)
			{
				case ConstBindedValueMode.Constant:
					result = pen.PenBindingString;
					break;
				case ConstBindedValueMode.Binding:
					var binding = pen.PenBind.ConnectToBindManager(pen.Owner);
					if (binding != null)
					{
						result = binding.GetValue().AsString;
					}
					break;
				default:
					if (pen.PenAlarmConditionAlarmBind != null)
					{
						result = pen.PenAlarmConditionAlarmBind.Locator.SavedHintPath;

						result = result.Replace("[", ".").Replace("]", ".");
						result = result.EndsWith(".") ? result.TrimEnd('.') : result;
					}
						
					break;
			}
			return result;
		}

		/// <summary>
		/// A new sync reader is opened and disposed for each call.
		/// </summary>
		private IEventNotification[] ReadEvents(DateTime startTime, DateTime endTime, int count, bool includeBounds, IEventNotificationFilter[] filters)
		{
			if (IsDesignMode())
			{
				return new IEventNotification[0];
			}
			if (AlarmManager == null)
			{
				return new IEventNotification[0];
			}
			using (var reader = AlarmManager.GetEventSyncReader())
			{
				return reader.ReadEvents(startTime, endTime, count, includeBounds, filters);
			}
		}

		/// <summary>
		/// True when any of the three owner levels above the trend is missing, or when the third
		/// one reports design mode.
		/// </summary>
		private bool IsDesignMode()
		{
			return Trend.Owner == null ||
			       Trend.Owner.Owner == null ||
			       Trend.Owner.Owner.Owner == null ||
			       ((IProjectItemBoundObject)Trend.Owner.Owner.Owner).IsDesignMode;
		}

		private System.Collections.Generic.List<PenAlarm> AlarmPens { get; set; }
		private IServiceProvider ServiceProvider { get; set; }
		private Trend Trend { get; set; }
		/// <summary>
		/// With time alignment and the light pen both on, the window is not rounded. Otherwise it
		/// is rounded with FromBegin.
		/// </summary>
		private void UpdateTimeWindow(DateTime startPoint, out DateTime startTime, out DateTime endTime)
		{
			if (Trend.AxisTimeAlignment && Trend.LightPenEnable)
			{
				GetTimeWindow(startPoint, DateTimeTools.DateTimeRounding.None, out startTime, out endTime);
				return;
			}
			GetTimeWindow(startPoint, DateTimeTools.DateTimeRounding.FromBegin, out startTime, out endTime);
		}

		private void GetTimeWindow(DateTime startPoint, DateTimeTools.DateTimeRounding rounding, out DateTime startTime, out DateTime endTime)
		{
			GetTimeWindow(Trend, startPoint, rounding, out startTime, out endTime);
		}
		/// <summary>
		/// The bounds of the axis interval that contains startPoint give only the start; its own
		/// end is discarded. The end is the start plus the axis interval's span measured from that
		/// start.
		/// </summary>
		public static void GetTimeWindow(Trend trend, DateTime startPoint, DateTimeTools.DateTimeRounding rounding, out DateTime startTime, out DateTime endTime)
		{
			var intervalRounding = new DateTimeTools.DateTimeInterval(trend.AxisTimeInterval.Value, trend.AxisTimeInterval.Type, rounding, trend.AxisTimeInterval.Value, trend.AxisTimeInterval.Type);

			intervalRounding.GetIntervalBounds(startPoint, out startTime, out var _);
			endTime = startTime + trend.AxisTimeInterval.GetTimeSpan(startTime, rounding);
		}
		/// <summary>
		/// Returns null when the pen has no cache entry.
		/// </summary>
		public AlarmPenDataRange GetData(Pen pen)
		{
			_penEventsMap.TryGetValue(pen, out var result);
			return result;
		}

		/// <summary>
		/// Returns a copy, so callers may change it without touching the cache.
		/// </summary>
		public List<Pen> GetPens()
		{
			return new List<Pen>(_penEventsMap.Keys);
		}


		/// <summary>
		/// The ticks are taken as UTC.
		/// </summary>
		public bool GetNearestPoint(long ticks, PenAlarm pen, out IEventNotification attributeValue)
		{
			return FindNearestPointInCache(pen, new DateTime(ticks, DateTimeKind.Utc), out attributeValue);
		}


		/// <summary>
		/// Returns false when the pen has no cache entry, the timestamp is outside the range, or
		/// the range has no events. Otherwise it returns the latest event strictly before the
		/// timestamp. With events at 10:00, 10:05 and 10:10, a timestamp of 10:07 gives 10:05, and
		/// 10:05 itself gives 10:00.
		/// </summary>
		private bool FindNearestPointInCache(Pen pen, DateTime timestamp, out IEventNotification value)
		{
			value = null;
			var rangeValues = GetData(pen);
			if(rangeValues == null || rangeValues.StartTime.ToUniversalTime() > timestamp || rangeValues.EndTime.ToUniversalTime() < timestamp || rangeValues.EventValues.Length == 0)
			{
				return false;
			}

			// Used when no event is earlier than the timestamp: this is the first item in stored
			// order, not the earliest.
			value = rangeValues.EventValues[0];
			var list = new List<IEventNotification>(rangeValues.EventValues);
			list.Sort(new Comparison<IEventNotification>(CompareByTime));
			foreach (IEventNotification notification in list)
			{
				if (notification.TimeStamp < timestamp)
				{
					value = notification;
				}
			}

			return true;
		}

		/// <summary>
		/// Orders by ascending timestamp.
		/// </summary>
		public static int CompareByTime(IEventNotification eventNotification1, IEventNotification eventNotification2)
		{
			return DateTime.Compare(eventNotification1.TimeStamp, eventNotification2.TimeStamp);
		}
	}
}
