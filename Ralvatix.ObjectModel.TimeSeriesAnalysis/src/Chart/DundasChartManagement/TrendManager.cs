/*
 * Exposes one Trend through ITrendManager. The constructor builds a trend data provider and an
 * alarm data provider from the same trend and service provider, and the manager relays trend and
 * pen change events through its own events. Pens and data ranges are turned into PenInfo and
 * PenDataRangeInfo objects, with values scaled by each pen's coefficient. The expected call order
 * is construct, Initialize, then the Update and Get calls, then DeInitialize and Dispose. The
 * mistiming methods store clones of visible trend pens in Customize mode in the shared
 * SynchroManager under the trend Id, switch those pens to Automatic, and RestorePenProperties
 * later puts the modes back by pen name and clears the entry.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Ralvatix.ObjectModel.AlarmServiceInterfaces;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Model;
using Ralvatix.Tools;
using Ralvatix.Tools.Alarms;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.DateTimeTools;
using Ralvatix.Tools.HistoryDataStorage;
using Ralvatix.Tools.Scripting.Arguments;
using Ralvatix.Tools.Utilities;
using Pen = Ralvatix.ObjectModel.TimeSeriesAnalysis.Model.Pen;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.Chart.DundasChartManagement
{
    /// <summary>
    /// Derives from MarshalByRefObject so callers in another application domain reach it through a
    /// proxy; its lifetime is set by InitializeLifetimeService below.
    /// </summary>
    public sealed class TrendManager :
        MarshalByRefObject,
        ITrendManager,
        IDisposable
    {
        #region private...

        /// <summary>
        /// Every member reads or writes this trend; the constructor hooks its PropertyChanged and
        /// pen events, and Dispose unhooks them.
        /// </summary>
        private readonly Trend m_trend;

        /// <summary>
        /// Both providers are built in the constructor but hold no data until Initialize runs and
        /// UpdateData is called.
        /// </summary>
        private readonly AlarmDataProvider m_alarmDataProvider;
        private readonly TrendDataProvider m_trendDataProvider;

        /// <summary>
        /// Written only by PensDrawingTimeToAutomatic, which stores dateTimeNearestToNow when at
        /// least one pen is switched. PensLimitScaleModeToAutomatic also reads it, so a limit
        /// switch records the time of the last drawing-time switch, or default(DateTime) if there
        /// has been none.
        /// </summary>
        private DateTime m_timeMistiming;

        /// <summary>
        /// Non-null only after ConnectBoundValueForTrendName found both a trend argument and the
        /// IProjectItemBoundObject service; GetTrendName falls back to the trend name while it is
        /// null.
        /// </summary>
        private BoundValue _boundValue;
        private readonly IServiceProvider _serviceProvider;

        #endregion

        #region constructor

        public TrendManager(Trend trend, IServiceProvider serviceProvider)
        {
            // Both arguments are checked before any provider is built or any handler is attached,
            // so a failed construction leaves nothing subscribed.
            Constraints.ParameterNotNull(trend, "trend");
            Constraints.ParameterNotNull(serviceProvider, nameof(serviceProvider));

            _serviceProvider = serviceProvider;
             m_trend = trend;           
            m_trendDataProvider = new TrendDataProvider(serviceProvider, trend);
            m_alarmDataProvider = new AlarmDataProvider(serviceProvider, trend);
            // These subscriptions make the trend hold a reference to this manager until Dispose
            // removes them.
            m_trend.PropertyChanged += Trend_PropertyChanged;
            m_trend.Pens.PenAsyncPropertyChanged += OnPenAsyncPropertyChanged;
        }

        #endregion     

        /// <summary>
        /// Returning null gives the remoted object an infinite lease, so the remoting
        /// infrastructure does not release it while clients still hold proxies.
        /// </summary>
        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand,
            Flags = System.Security.Permissions.SecurityPermissionFlag.Infrastructure)]
        public override object InitializeLifetimeService()
        {
            return null;
        }

        /// <summary>
        /// Relays the trend's change unchanged through Changed. Initialize also calls it directly
        /// with a null sender and null args, so Changed subscribers must accept nulls.
        /// </summary>
        private void Trend_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            Changed?.Invoke(sender, e);
        }

        /// <summary>
        /// Detaches the trend event and the pen collection handler attached in the constructor.
        /// </summary>
        public void Dispose()
        {
            // Beyond removing both handlers, this also disposes the trend data provider.
            m_trend.PropertyChanged -= Trend_PropertyChanged;
            m_trend.Pens.PenAsyncPropertyChanged -= OnPenAsyncPropertyChanged;
            m_trendDataProvider.Dispose();
        }

        #region ITrendManager...  

        public event EventHandler<System.ComponentModel.PropertyChangedEventArgs> Changed;
        public event System.ComponentModel.PropertyChangedEventHandler PenAsyncPropertyChanged;

        /// <summary>
        /// Passes pen property changes straight through to PenAsyncPropertyChanged subscribers.
        /// </summary>
        private void OnPenAsyncPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs propertyChangedEventArgs)
        {
            PenAsyncPropertyChanged?.Invoke(sender, propertyChangedEventArgs);
        }

        /// <summary>
        /// The providers are initialized first. The bound name is connected before AdviseBindings,
        /// and the final call raises Changed so subscribers refresh once everything is set up.
        /// </summary>
        public void Initialize()
        {
            m_alarmDataProvider.Initialize();
            m_trendDataProvider.Initialize();
            ConnectBoundValueForTrendName();

            m_trend.AdviseBindings();
            Trend_PropertyChanged(null, null);
        }

        /// <summary>
        /// Returns silently, leaving _boundValue unchanged, when the trend has no argument or the
        /// service provider has no IProjectItemBoundObject.
        /// </summary>
        private void ConnectBoundValueForTrendName()
        {
            Argument argument = m_trend.GetArgument();
            if (argument == null)
            {
                return;
            }

            ProjectManaging.IProjectItemBoundObject projectItemBoundObject =
                (ProjectManaging.IProjectItemBoundObject)
                _serviceProvider.GetService(typeof(ProjectManaging.IProjectItemBoundObject));

            if (projectItemBoundObject == null)
            {
                return;
            }
            _boundValue = argument.ObjectBinder.ConnectToBindManager(projectItemBoundObject);
        }

        /// <summary>
        /// Runs the Initialize steps in reverse: disconnect the bound name, unadvise the bindings,
        /// then deinitialize the trend data provider.
        /// </summary>
        public void DeInitialize()
        {
            UnconnectBoundValueForTrendName();
            m_trend.UnadviseBindings();            
            m_trendDataProvider.DeInitialize();
        }

        /// <summary>
        /// Mirrors the connect step. _boundValue is cleared only when both the argument and the
        /// service are found; otherwise it keeps its value.
        /// </summary>
        private void UnconnectBoundValueForTrendName()
        {
            Argument argument = m_trend.GetArgument();
            if (argument == null)
            {
                return;
            }

            ProjectManaging.IProjectItemBoundObject projectItemBoundObject =
                (ProjectManaging.IProjectItemBoundObject)
                _serviceProvider.GetService(typeof(ProjectManaging.IProjectItemBoundObject));

            if (projectItemBoundObject == null)
            {
                return;
            }
            argument.ObjectBinder.DisconnectFromBindManager(projectItemBoundObject);
            _boundValue = null;
        }

        /// <summary>
        /// Returns the bound value converted to string only when the trend has an argument and the
        /// binding is connected; in every other case it returns the trend's own Name.
        /// </summary>
        public string GetTrendName()
        {
            return m_trend.GetArgument() == null
                ? m_trend.Name
                : _boundValue == null
                    ? m_trend.Name
                    : (string)_boundValue.GetValue().GetValue(typeof(string));
        }

        /// <summary>
        /// Each get builds a new TrendInfo from the trend and replaces its Name with GetTrendName,
        /// so the name follows the binding. The mistiming methods call this several times, building
        /// a fresh object each time.
        /// </summary>
        public TrendInfo TrendInfo
        {
            get
            {
                TrendInfo trendInfo = TrendHelper.Create(m_trend);
                trendInfo.Name = GetTrendName();
                return trendInfo;
            }
        }

        public void UpdateTrendDataProvider(DateTime dateTime)
        {
            m_trendDataProvider.UpdateData(dateTime);
        }

        public void UpdateAlarmDataProvider(DateTime dateTime)
        {
            // The alarm provider's UpdateData is always called here with false as its second
            // argument.
            m_alarmDataProvider.UpdateData(dateTime, false);
        }

        public DateTime GetFirstTime()
        {
            return m_trendDataProvider.GetFirstTime();
        }

        public DateTime GetLastTime()
        {
            return m_trendDataProvider.GetLastTime();
        }

        public TimeSpan GetTimeSpan(DateTime dateTime)
        {
            // Uses FromEnd rounding, while the overload below rounds FromBegin and passes the
            // alignment flag through.
            return m_trend.AxisTimeInterval.GetTimeSpan(dateTime, DateTimeRounding.FromEnd);
        }

        public TimeSpan GetTimeSpan(DateTime dateTime, bool useAlignment)
        {
            return m_trend.AxisTimeInterval.GetTimeSpan(dateTime, DateTimeRounding.FromBegin, useAlignment);
        }

        public PenInfo[] GetAlarmDataProviderPens()
        {
            return m_alarmDataProvider.GetPens().ConvertAll(pen => PenInfoHelper.Create(pen)).ToArray();
        }

        /// <summary>
        /// The alarm pen is found by Id among the alarm provider's own pens. Max and Min are
        /// multiplied by the caller's coefficient, so a range Max of 50 with coefficient 2 is
        /// reported as 100.
        /// </summary>
        public PenDataRangeInfo GetAlarmDataProviderData(PenInfo penInfo, out DateTime oldAlarmDateTime)
        {
            PenDataRangeInfo result = new PenDataRangeInfo
            {
                PenInfo = penInfo
            };

            Pen alarmPen = m_alarmDataProvider.GetPens().Find(p => p.Id == penInfo.Id);
            AlarmPenDataRange alarmPenDataRange = m_alarmDataProvider.GetData(alarmPen);

            result.StartTime = alarmPenDataRange.StartTime;
            result.EndTime = alarmPenDataRange.EndTime;
            result.Max = alarmPenDataRange.Max.AsDouble * penInfo.Coefficient;
            result.Min = alarmPenDataRange.Min.AsDouble * penInfo.Coefficient;

            oldAlarmDateTime = DataPointProviderHelper.GetOldAlarmDateTime(alarmPenDataRange);

            // Each point pairs EventValues[i] with Colors[i], so Colors must be at least as long
            // as EventValues.
            int length = alarmPenDataRange.EventValues.Length;
            result.DataPointInfos = new DataPointInfo[length];

            for (int i = 0; i < length; i++)
            {
                result.DataPointInfos[i] =
                    DataPointProviderHelper.CreateDataPointInfo(alarmPenDataRange.EventValues[i],
                        alarmPenDataRange.Colors[i], penInfo.PointStyleRadius);
            }

            return result;
        }

        public PenInfo[] GetTrendDataProviderPens()
        {
            return m_trendDataProvider.PenValues.ConvertAll(p => PenInfoHelper.Create(p.Pen)).ToArray();
        }

        /// <summary>
        /// Same shape as the alarm version, but values are fetched from the trend provider by pen
        /// Id and each point is built from the whole PenInfo rather than a color and radius.
        /// </summary>
        public PenDataRangeInfo GetTrendDataProviderData(PenInfo penInfo, out DateTime oldTrendDateTime)
        {
            PenDataRangeInfo result = new PenDataRangeInfo
            {
                PenInfo = penInfo
            };

            var trendPenDataRange = m_trendDataProvider.GetPenValues(penInfo.Id);

            result.StartTime = trendPenDataRange.StartTime;
            result.EndTime = trendPenDataRange.EndTime;
            result.Max = trendPenDataRange.Max.AsDouble * penInfo.Coefficient;
            result.Min = trendPenDataRange.Min.AsDouble * penInfo.Coefficient;

            oldTrendDateTime = DataPointProviderHelper.GetOldDateTime(trendPenDataRange);

            int length = trendPenDataRange.Values.Length;
            result.DataPointInfos = new DataPointInfo[length];
            for (int i = 0; i < length; i++)
            {
                result.DataPointInfos[i] =
                    DataPointProviderHelper.CreateDataPointInfo(trendPenDataRange.Values[i], penInfo);
            }

            return result;
        }

        /// <summary>
        /// Returns the six limit types as ints, ordered from the high scale limit down to the low
        /// scale limit; GetLimitLineStyle accepts exactly these values.
        /// </summary>
        public int[] GetLimitTypes()
        {
            return new[]
            {
                (int)HistoricalService.Primitives.CommonTrend.Limits.LimitType.HighScaleLimit,
                (int)HistoricalService.Primitives.CommonTrend.Limits.LimitType.HighAlarmLimit,
                (int)HistoricalService.Primitives.CommonTrend.Limits.LimitType.HighWarningLimit,
                (int)HistoricalService.Primitives.CommonTrend.Limits.LimitType.LowWarningLimit,
                (int)HistoricalService.Primitives.CommonTrend.Limits.LimitType.LowAlarmLimit,
                (int)HistoricalService.Primitives.CommonTrend.Limits.LimitType.LowScaleLimit,
            };
        }

        public bool LimitIsAssigned(PenInfo penInfo, int limitType)
        {
            // Only a pen that is a PenTrend matches, so penTrend is null when the Id belongs to an
            // alarm pen or to no pen.
            PenTrend penTrend = (PenTrend)m_trend.Pens.Find(pen => pen.Id == penInfo.Id && pen is PenTrend);
            return m_trendDataProvider.LimitIsAssigned(penTrend, (HistoricalService.Primitives.CommonTrend.Limits.LimitType)limitType);
        }

        public double GetLimitValue(PenInfo penInfo, int limitType)
        {
            PenTrend penTrend = (PenTrend)m_trend.Pens.Find(pen => pen.Id == penInfo.Id && pen is PenTrend);
            return m_trendDataProvider.GetLimitValue(penTrend, (HistoricalService.Primitives.CommonTrend.Limits.LimitType)limitType);
        }

        public System.Drawing.Drawing2D.DashStyle GetLimitLineStyle(PenInfo penInfo, int limitType, out Color color, out float width)
        {
            // The pen found by Id is cast to PenTrend, so the Id must belong to a trend pen. Any
            // value not in GetLimitTypes reaches the default branch and throws
            // NotSupportedException.
            PenTrend penTrend = (PenTrend)m_trend.Pens.Find(p => p.Id == penInfo.Id);
            HistoricalService.Primitives.PrimitiveTrend.LineStyle lineStyle;
            switch ((HistoricalService.Primitives.CommonTrend.Limits.LimitType)limitType)
            {
                case HistoricalService.Primitives.CommonTrend.Limits.LimitType.HighScaleLimit:
                    lineStyle = penTrend.HighScaleLimit;
                    break;
                case HistoricalService.Primitives.CommonTrend.Limits.LimitType.HighAlarmLimit:
                    lineStyle = penTrend.HighAlarmLimit;
                    break;
                case HistoricalService.Primitives.CommonTrend.Limits.LimitType.HighWarningLimit:
                    lineStyle = penTrend.HighWarningLimit;
                    break;
                case HistoricalService.Primitives.CommonTrend.Limits.LimitType.LowWarningLimit:
                    lineStyle = penTrend.LowWarningLimit;
                    break;
                case HistoricalService.Primitives.CommonTrend.Limits.LimitType.LowAlarmLimit:
                    lineStyle = penTrend.LowAlarmLimit;
                    break;
                case HistoricalService.Primitives.CommonTrend.Limits.LimitType.LowScaleLimit:
                    lineStyle = penTrend.LowScaleLimit;
                    break;
                default:
                    throw new NotSupportedException("Такой тип границы не поддерживается");
            }

            color = lineStyle.Color;
            width = lineStyle.Width;

            return lineStyle.DashStyle;
        }

        /// <summary>
        /// With reset set, any stored entry is cleared first, even if no pen is switched
        /// afterwards. Only visible trend pens in Customize limit mode are affected.
        /// </summary>
        public void PensLimitScaleModeToAutomatic(bool reset)
        {
            if (reset)
            {
                SynchroManager.Instance.ResetMistiming(TrendInfo.Id);
            }

            List<PenTrend> scaleModePens = m_trend.Pens
                .FindAll(pen => pen is PenTrend && pen.Visible)
                .ConvertAll(pen => pen as PenTrend)
                .FindAll(penTrend => penTrend.LimitMode == LimitMode.Customize);

            if (scaleModePens.Count <= 0)
            {
                return;
            }

            List<PenTrend> penBounds = new List<PenTrend>();
            // Clones are taken before the modes are switched, so the stored copies still carry
            // Customize for RestorePenProperties.
            scaleModePens.ForEach(penTrend => { penBounds.Add((PenTrend)penTrend.Clone()); });
            scaleModePens.ForEach(penTrend => { penTrend.LimitMode = LimitMode.Automatic; });

            // Reuses an existing entry only to carry over its PenTimes. The new holder keeps those
            // times and replaces PenBounds with this call's clones.
            MistimingHolder mistimingHolder = SynchroManager.Instance.GetMistiming(TrendInfo.Id) == null
                ? new MistimingHolder(m_timeMistiming, penBounds, new List<Pen>())
                : SynchroManager.Instance.GetMistiming(TrendInfo.Id);

            mistimingHolder = new MistimingHolder(m_timeMistiming, penBounds, mistimingHolder.PenTimes);
            SynchroManager.Instance.UpdateMistiming(TrendInfo.Id, mistimingHolder);
        }

        /// <summary>
        /// Collects visible trend pens whose drawing start mode is Customize. If there are none, it
        /// returns without touching m_timeMistiming or the stored entry, apart from the optional
        /// reset.
        /// </summary>
        public void PensDrawingTimeToAutomatic(bool reset, DateTime currentTimePoint, DateTime dateTimeNearestToNow)
        {
            if (reset)
            {
                SynchroManager.Instance.ResetMistiming(TrendInfo.Id);
            }

            var customizedTimePens = m_trend.Pens
                .FindAll(pen => pen is PenTrend && pen.Visible)
                .ConvertAll(pen => pen as PenTrend)
                .FindAll(pen => pen.DrawingTime.DrawingStartMode == DrawingStartTimeMode.Customize);

            if (customizedTimePens.Count <= 0)
            {
                return;
            }

            // This becomes the time stored in the holder, and RestorePenProperties returns it
            // later.
            m_timeMistiming = dateTimeNearestToNow;

            List<Pen> penTimes = new List<Pen>();          
            customizedTimePens.ForEach(pen =>
            {
                penTimes.Add((PenTrend)pen.Clone());
            });
            customizedTimePens.ForEach(pen =>
            {
                pen.DrawingTime.DrawingStartMode = DrawingStartTimeMode.Automatic;
            });

            MistimingHolder mistimingHolder = SynchroManager.Instance.GetMistiming(TrendInfo.Id) == null
                ? new MistimingHolder(m_timeMistiming, new List<PenTrend>(), penTimes)
                : SynchroManager.Instance.GetMistiming(TrendInfo.Id);

            // Keeps PenBounds from an earlier limit switch and replaces PenTimes. For example, a
            // limit switch followed by a drawing-time switch leaves both lists in the single entry
            // for this trend.
            mistimingHolder = new MistimingHolder(m_timeMistiming, mistimingHolder.PenBounds, penTimes);
            SynchroManager.Instance.UpdateMistiming(TrendInfo.Id, mistimingHolder);
        }

        /// <summary>
        /// Without a stored entry it returns currentTimePoint unchanged. Saved modes are matched by
        /// Name against currently visible trend pens, so a pen hidden since the switch keeps
        /// Automatic.
        /// </summary>
        public DateTime RestorePenProperties(DateTime currentTimePoint)
        {
            List<Pen> pens = m_trend.Pens.FindAll(pen => pen is PenTrend && pen.Visible);
            List<PenTrend> penTrends = pens.ConvertAll(pen => pen as PenTrend);

            MistimingHolder mistimingHolder = SynchroManager.Instance.GetMistiming(TrendInfo.Id);
            if (mistimingHolder == null)
            {
                return currentTimePoint;
            }

            // A saved time is returned only when pen times were recorded; after a limit switch
            // alone the caller keeps its current time point.
            bool existModification = mistimingHolder.PenTimes.Count > 0;

            foreach (PenTrend penTrend in mistimingHolder.PenBounds)
            {
                string name = penTrend.Name;
                PenTrend matchingPen = penTrends.Find(pen => pen.Name == name);
                if (matchingPen != null)
                {
                    matchingPen.LimitMode = penTrend.LimitMode;
                }
            }

            foreach (Pen pen in mistimingHolder.PenTimes)
            {
                string name = pen.Name;
                Pen matchingPen = pens.Find(autoPen => autoPen.Name == name);
                if (matchingPen != null)
                {
                    matchingPen.DrawingTime.DrawingStartMode = pen.DrawingTime.DrawingStartMode;
                }
            }

            // The entry is cleared after restoring, so a second call finds nothing and returns
            // currentTimePoint.
            SynchroManager.Instance.ResetMistiming(TrendInfo.Id);
            return existModification ? mistimingHolder.Time : currentTimePoint;
        }

        /// <summary>
        /// Copies the source's start mode onto the destination pen found by Id. The start time is
        /// copied only when the resulting mode is Customize.
        /// </summary>
        public void SetDrawingTimePen(PenInfo penInfoDst, PenInfo penInfoSrc)
        {
            Pen dstPen = m_trend.Pens.Find(pen => pen.Id == penInfoDst.Id);

            if (dstPen.DrawingTime.DrawingStartMode != (DrawingStartTimeMode)penInfoSrc.DrawingTimeDrawingStartMode)
            {
                dstPen.DrawingTime.DrawingStartMode = (DrawingStartTimeMode)penInfoSrc.DrawingTimeDrawingStartMode;
            }

            if (dstPen.DrawingTime.DrawingStartMode == DrawingStartTimeMode.Customize)
            {
                dstPen.DrawingTime.StartTime = penInfoSrc.DrawingTimeStartTime;
            }
        }

        /// <summary>
        /// Converts the local query time to UTC ticks for the provider and the found timestamp back
        /// to local time. When nothing is found it returns DateTime.MinValue and the NoData text.
        /// </summary>
        private void GetAlarmNearestPoint(DateTime dateTime, Guid penId, out DateTime valueDateTime, out string message)
        {
            PenAlarm penAlarm = m_trend.Pens.Find(p => p.Id == penId) as PenAlarm;
            bool result = m_alarmDataProvider.GetNearestPoint(dateTime.ToUniversalTime().Ticks, penAlarm, out IEventNotification eventNotification);
            if (result)
            {
                valueDateTime = ((ITimed)eventNotification).TimeStamp.ToLocalTime();
                message = eventNotification.Message;
            }
            else
            {
                valueDateTime = DateTime.MinValue;
                message = Resources.Strings.NoData;
            }
        }

        /// <summary>
        /// A missing or non-trend pen yields NoData without querying the provider. A found value is
        /// scaled by the pen's coefficient and formatted with LightPenFormat in the current
        /// culture; for example, 12.5 with coefficient 10 and format "F1" gives "125.0" in an
        /// invariant-style culture.
        /// </summary>
        private void GetTrendNearestPoint(DateTime dateTime, Guid penId, out DateTime valueDateTime, out string message)
        {
            PenTrend penTrend = m_trend.Pens.Find(p => p.Id == penId) as PenTrend;
            bool result = false;
            AttributeValue attributeValue = new AttributeValue();
            if (penTrend != null)
            {
                result = m_trendDataProvider.GetNearestPoint(dateTime.ToUniversalTime().Ticks, penTrend,
                    out attributeValue);
            }

            if (result)
            {
                valueDateTime = attributeValue.LastChangingDateTime.ToLocalTime();
                message = (attributeValue.AsDouble * penTrend.GetCoefficientValue())
                    .ToString(m_trend.LightPenFormat, System.Globalization.CultureInfo.CurrentCulture);
            }
            else
            {
                valueDateTime = DateTime.MinValue;
                message = Resources.Strings.NoData;
            }
        }

        public void UpdateAlarmPenInfo(DateTime dateTime, Guid penId, out DateTime valueDateTime, out string value)
        {
            GetAlarmNearestPoint(dateTime, penId, out valueDateTime, out value);
        }

        public void UpdateTrendPenInfo(DateTime dateTime, Guid penId, out DateTime valueDateTime, out string value)
        {
            GetTrendNearestPoint(dateTime, penId, out valueDateTime, out value);
        }

        /// <summary>
        /// These three lists come from the trend's loadable pens: the alarm pens, the trend pens,
        /// and all of them.
        /// </summary>
        public PenInfo[] AlarmPens =>
            m_trend.GetLoadablePens().OfType<PenAlarm>().Select(pen => PenInfoHelper.Create(pen)).ToArray();

        public PenInfo[] TrendPens =>
            m_trend.GetLoadablePens().OfType<PenTrend>().Select(pen => PenInfoHelper.Create(pen)).ToArray();

        public PenInfo[] Pens => m_trend.GetLoadablePens().Select(pen => PenInfoHelper.Create(pen)).ToArray();

        public string[] GetTimeWindowDescriptions()
        {
            // Returns the display names of all DateTimeUnit values; SetTimeWindow maps a name back
            // to its unit.
            return TypeUtilities.GetEnumDisplayNames(typeof(DateTimeUnit));
        }

        public string GetTimeWindowDescription()
        {
            return TypeUtilities.GetEnumValueDisplayName(m_trend.AxisTimeInterval.Type, typeof(DateTimeUnit));
        }

        public int GetTimeWindowValue()
        {
            return m_trend.AxisTimeInterval.Value;
        }

        /// <summary>
        /// Resolves the unit from its display name and assigns a new interval. Any exception, such
        /// as an unknown name, makes it return -1 instead of the applied value.
        /// </summary>
        public int SetTimeWindow(string description, int value)
        {
            try
            {
                m_trend.AxisTimeInterval = new TimeInterval()
                {
                    Type = (DateTimeUnit)TypeUtilities.GetEnumValueByDisplayName(description, typeof(DateTimeUnit)),
                    Value = value
                };

                return m_trend.AxisTimeInterval.Value;
            }
            catch (Exception)
            {
                return -1;
            }
        }

        public void SetLightPenEnable(bool enable)
        {
            m_trend.LightPenEnable = enable;
        }

        public void SetLightPenZoom(bool enable)
        {
            m_trend.LightPenZoom = enable;
        }

        /// <summary>
        /// Does nothing unless the Id is a trend pen and lo is strictly below hi. The write order
        /// keeps Lo below Hi at each step, provided it was before: from 0..10 to 20..30, Hi becomes
        /// 30 first, then Lo becomes 20. From 0..100 to 10..50, Lo becomes 10 first, then Hi
        /// becomes 50.
        /// </summary>
        public void SetAutoLimits(Guid penId, double loLimitValue, double hiLimitValue, bool autoLimit)
        {
            PenTrend pen = m_trend.Pens.Find(p => p.Id == penId) as PenTrend;
            if (pen != null && loLimitValue < hiLimitValue)
            {
                pen.LimitMode = autoLimit ? LimitMode.Automatic : LimitMode.Customize;
                if (pen.HiLimitValue > loLimitValue)
                {
                    pen.LoLimitValue = loLimitValue;
                    pen.HiLimitValue = hiLimitValue;
                }
                else
                {
                    pen.HiLimitValue = hiLimitValue;
                    pen.LoLimitValue = loLimitValue;
                }
            }
        }

        /// <summary>
        /// Flips visibility. The Id must exist, because the result of Find is dereferenced
        /// directly.
        /// </summary>
        public void ChangePenVisible(Guid penId)
        {
            Pen pen = m_trend.Pens.Find(p => p.Id == penId);
            pen.Visible = !pen.Visible;
        }

        public void ChangePenShowFilling(Guid penId)
        {
            PenTrend pen = m_trend.Pens.Find(p => p.Id == penId) as PenTrend;
            if (pen != null)
            {
                // Seeds an unset fill color from the line color before toggling, so turning
                // filling on always has a color to draw.
                if (pen.FillingColor == Color.Empty)
                {
                    pen.FillingColor = pen.LineColor;
                }

                pen.ShowFilling = !pen.ShowFilling;
            }
        }

        public void SetPenInfo(PenInfo penInfo)
        {
            // Writes the PenInfo's fields back onto the pen with the same Id, through
            // PenInfoHelper.
            Pen pen = m_trend.Pens.Find(p => p.Id == penInfo.Id);

            PenInfoHelper.SetPenInfo(pen, penInfo);
        }

        public void SetTrendInfo(TrendInfo trendInfo)
        {
            // Writes the TrendInfo's fields back onto the trend, through TrendHelper.
            TrendHelper.SetTrendInfo(m_trend, trendInfo);
        }

        #endregion
    }
}
