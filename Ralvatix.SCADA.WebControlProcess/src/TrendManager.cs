/*
 * Gives a web-facing, remotable view of one Trend model. It reads pen data from a trend data
 * provider and an alarm data provider and converts it into PenInfo and PenDataRangeInfo objects,
 * and it also edits pens, limits, time windows and pen bindings on the model. Initialize must run
 * before the providers are queried, and DeInitialize undoes the name binding. The two "to
 * automatic" methods store per-trend snapshots in the SynchroManager singleton, keyed by the trend
 * id. RestorePenProperties reads that snapshot back, restores the pens and clears it. Model
 * property changes are forwarded through the Changed event.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Security.Permissions;
using Ralvatix.ObjectModel.ProjectManaging;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using Ralvatix.ObjectModel;
using SynchroManager = Ralvatix.ObjectModel.TimeSeriesAnalysis.Chart.SynchroManager;
using MistimingHolder = Ralvatix.ObjectModel.TimeSeriesAnalysis.Chart.MistimingHolder;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Chart.DundasChartManagement;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Model;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.TrendDataSource;
using Ralvatix.SCADA.WebControl.Lib;
using Ralvatix.SCADA.WebControl.Lib.HierarchicalDataSource;
using Ralvatix.Tools;
using Ralvatix.Tools.DateTimeTools;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.Alarms;
using Ralvatix.Tools.Scripting.Arguments;
using Ralvatix.SCADA.WebControl.Process.Resources;
using Ralvatix.Tools.Binding;
using Pen = Ralvatix.ObjectModel.TimeSeriesAnalysis.Model.Pen;
using ITrendManager = Ralvatix.SCADA.WebControl.Lib.ITrendManager;
using LimitMode = Ralvatix.ObjectModel.TimeSeriesAnalysis.Model.LimitMode;
using DrawingStartTimeMode = Ralvatix.ObjectModel.TimeSeriesAnalysis.Model.DrawingStartTimeMode;

namespace Ralvatix.SCADA.WebControl.Process
{
  /// <summary>
  /// Derives from MarshalByRefObject, so callers in another application domain reach it through a
  /// proxy rather than a copy.
  /// </summary>
  public sealed class TrendManager : MarshalByRefObject, ITrendManager, IDisposable
  {
    private readonly Trend m_trend;
    private readonly AlarmDataProvider m_alarmDataProvider;
    private readonly TrendDataProvider m_trendDataProvider;
    /// <summary>
    /// Written only by PensDrawingTimeToAutomatic, and copied into every MistimingHolder that
    /// either "to automatic" method stores. A limit switch made before any drawing-time switch
    /// therefore stores DateTime.MinValue.
    /// </summary>
    private DateTime m_timeMistiming;
    /// <summary>
    /// Non-null only between ConnectBoundValueForTrendName and UnconnectBoundValueForTrendName;
    /// while it is null, GetTrendName falls back to the model's own name.
    /// </summary>
    BoundValue _boundValue;
    private readonly IServiceProvider _serviceProvider;

    public TrendManager(Trend trend, IServiceProvider serviceProvider)
    {
      Constraints.ParameterNotNull(trend, "trend");
      Constraints.ParameterNotNull(serviceProvider, "serviceProvider");

      _serviceProvider = serviceProvider;
      m_trend = trend;

      // Both providers are created over the same trend here but are not loaded until Initialize
      // runs.
      m_trendDataProvider = new TrendDataProvider(serviceProvider, trend);
      m_alarmDataProvider = new AlarmDataProvider(serviceProvider, trend);

      // Dispose removes this subscription; without it the model would keep this manager reachable.
      m_trend.PropertyChanged += this.Trend_PropertyChanged;
    }
    /// <summary>
    /// Returning null from InitializeLifetimeService gives the remoting lease no expiry, so the
    /// proxy never loses its target while the host is alive.
    /// </summary>
    [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.Infrastructure)]
    public override object InitializeLifetimeService()
    {
      // чтобы объект жил бесконечно долго
      return null;
    }

    private void Trend_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      // Copying the event to a local first is not done here, so the handler list is read twice;
      // the sender and the arguments of the model event are passed through unchanged.
      if (Changed != null)
        Changed(sender, e);
    }

    #region Implementation of IDisposable

    public void Dispose()
    {
      m_trend.PropertyChanged -= this.Trend_PropertyChanged;
    }

    #endregion

    public void Initialize()
    {
      // Both providers must be initialized before any of the data, pen or nearest-point methods
      // below can be used.
      m_alarmDataProvider.Initialize();
      m_trendDataProvider.Initialize();

      this.ConnectBoundValueForTrendName();

      // Passing nulls raises Changed once after initialization, so subscribers refresh with the
      // trend name that may now come from the bound value.
      Trend_PropertyChanged(null, null);
    }

    private void ConnectBoundValueForTrendName()
    {
      // Without a trend argument or an IProjectItemBoundObject service, no binding is made and
      // _boundValue stays null.
      Argument argument = m_trend.GetArgument();
      if (argument == null)
        return;

      IProjectItemBoundObject project = (IProjectItemBoundObject)_serviceProvider.GetService(typeof(IProjectItemBoundObject));

      if (project == null)
        return;

      _boundValue = argument.ObjectBinder.ConnectToBindManager(project);
    }

    public void DeInitialize()
    {
      // Only the trend provider is de-initialized here; the alarm provider is left as it is.
      this.UnconnectBoundValueForTrendName();
      m_trendDataProvider.DeInitialize();
    }

    private void UnconnectBoundValueForTrendName()
    {
      Argument argument = m_trend.GetArgument();
      if (argument == null)
        return;

      IProjectItemBoundObject project = (IProjectItemBoundObject)_serviceProvider.GetService(typeof(IProjectItemBoundObject));

      if (project == null)
        return;

      // Clears _boundValue only when the disconnect actually ran; if the argument or project
      // service is missing, an earlier value is kept.
      argument.ObjectBinder.DisconnectFromBindManager(project);
      _boundValue = null;
    }

    public string GetTrendName()
    {
      if (m_trend.GetArgument() == null)
        return m_trend.Name;

      if (_boundValue == null)
        return m_trend.Name;

      // The bound value is converted to a string; the model name is used only when no argument
      // exists or no binding was connected.
      return (string)_boundValue.GetValue().GetValue(typeof(string));
    }

    public void UpdateTrendDataProvider(DateTime dateTime)
    {
      m_trendDataProvider.UpdateData(dateTime);
    }

    public void UpdateAlarmDataProvider(DateTime dateTime)
    {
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
      // Rounding from the end is used here. The overload below rounds from the beginning and passes the alignment flag
      // through.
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

    public PenDataRangeInfo GetAlarmDataProviderData(PenInfo penInfo, out DateTime oldAlarmDateTime)
    {
      PenDataRangeInfo penDataInfo = new PenDataRangeInfo { PenInfo = penInfo };

      // Pens are matched by Id between the PenInfo and the provider's pens.
      Pen pen = m_alarmDataProvider.GetPens().Find(p => p.Id == penInfo.Id);
      AlarmPenDataRange penDataRange = m_alarmDataProvider.GetData(pen);

      penDataInfo.StartTime = penDataRange.StartTime;
      penDataInfo.EndTime = penDataRange.EndTime;
      // Scales the range by the pen coefficient, for example a raw Max of 50 with Coefficient 2
      // gives 100. The points themselves are built by the helper from the raw event values.
      penDataInfo.Max = penDataRange.Max.AsDouble * penInfo.Coefficient;
      penDataInfo.Min = penDataRange.Min.AsDouble * penInfo.Coefficient;

      oldAlarmDateTime = DataPointProviderHelper.GetOldAlarmDateTime(penDataRange);

      int count = penDataRange.EventValues.Length;
      penDataInfo.DataPointInfos = new DataPointInfo[count];
      // EventValues and Colors are read with the same index, so the provider is expected to return
      // arrays of equal length.
      for (int i = 0; i < count; ++i)
      {
        penDataInfo.DataPointInfos[i] = DataPointProviderHelper.CreateDataPointInfo(
          penDataRange.EventValues[i], penDataRange.Colors[i], penInfo.PointStyleRadius);
      }

      return penDataInfo;
    }

    public PenInfo[] GetTrendDataProviderPens()
    {
      return m_trendDataProvider.PenValues.ConvertAll(p => PenInfoHelper.Create(p.Pen)).ToArray();
    }

    public PenDataRangeInfo GetTrendDataProviderData(PenInfo penInfo, out DateTime oldTrendDateTime)
    {
      PenDataRangeInfo penDataInfo = new PenDataRangeInfo { PenInfo = penInfo };

      // The range is looked up by pen Id in the provider's PenValues, not in the model's pen list.
      PenDataRange penDataRange = m_trendDataProvider.PenValues.Find(p => p.Pen.Id == penInfo.Id);
      penDataInfo.StartTime = penDataRange.StartTime;
      penDataInfo.EndTime = penDataRange.EndTime;
      penDataInfo.Max = penDataRange.Max.AsDouble * penInfo.Coefficient;
      penDataInfo.Min = penDataRange.Min.AsDouble * penInfo.Coefficient;

      oldTrendDateTime = DataPointProviderHelper.GetOldDateTime(penDataRange);

      int count = penDataRange.Values.Length;
      penDataInfo.DataPointInfos = new DataPointInfo[count];
      for (int i = 0; i < count; ++i)
        penDataInfo.DataPointInfos[i] = DataPointProviderHelper.CreateDataPointInfo(
          penDataRange.Values[i], penInfo);
      return penDataInfo;
    }

    public int[] GetLimitTypes()
    {
      // Six integer codes, one per case of the switch in GetLimitLineStyle; the limit methods cast
      // these integers to LimitType.
      return new int[] { 0, 1, 2, 3, 4, 5 };
    }

    public bool LimitIsAssigned(PenInfo penInfo, int limitType)
    {
      // The PenTrend check keeps an alarm pen with the same Id from being cast.
      PenTrend trend = (PenTrend)m_trend.Pens.Find(pen => pen.Id == penInfo.Id && pen is PenTrend);
      return m_trendDataProvider.LimitIsAssigned(trend, (ObjectModel.HistoricalService.Primitives.CommonTrend.Limits.LimitType)limitType);
    }

    public double GetLimitValue(PenInfo penInfo, int limitType)
    {
      PenTrend trend = (PenTrend)m_trend.Pens.Find(pen => pen.Id == penInfo.Id && pen is PenTrend);
      return m_trendDataProvider.GetLimitValue(trend, (ObjectModel.HistoricalService.Primitives.CommonTrend.Limits.LimitType)limitType);
    }

    public DashStyle GetLimitLineStyle(PenInfo penInfo, int limitType, out Color color, out float width)
    {
      PenTrend trend = (PenTrend)m_trend.Pens.Find(p => p.Id == penInfo.Id);
      ObjectModel.HistoricalService.Primitives.PrimitiveTrend.LineStyle lineStyle;
      // Picks the line style stored on the pen for the requested limit. Any code outside the six
      // handled cases throws NotSupportedException.
      switch ((ObjectModel.HistoricalService.Primitives.CommonTrend.Limits.LimitType)limitType)
      {
        case ObjectModel.HistoricalService.Primitives.CommonTrend.Limits.LimitType.HighScaleLimit:
          lineStyle = trend.HighScaleLimit;
          break;
        case ObjectModel.HistoricalService.Primitives.CommonTrend.Limits.LimitType.HighAlarmLimit:
          lineStyle = trend.HighAlarmLimit;
          break;
        case ObjectModel.HistoricalService.Primitives.CommonTrend.Limits.LimitType.HighWarningLimit:
          lineStyle = trend.HighWarningLimit;
          break;
        case ObjectModel.HistoricalService.Primitives.CommonTrend.Limits.LimitType.LowWarningLimit:
          lineStyle = trend.LowWarningLimit;
          break;
        case ObjectModel.HistoricalService.Primitives.CommonTrend.Limits.LimitType.LowAlarmLimit:
          lineStyle = trend.LowAlarmLimit;
          break;
        case ObjectModel.HistoricalService.Primitives.CommonTrend.Limits.LimitType.LowScaleLimit:
          lineStyle = trend.LowScaleLimit;
          break;
        default:
          throw new NotSupportedException("Такой тип границы не поддерживается");
      }

      color = lineStyle.Color;
      width = lineStyle.Width;
      return lineStyle.DashStyle;
    }


    public void PensLimitScaleModeToAutomatic(bool reset)
    {
      // With reset, any saved pen times are dropped first, so the holder built below starts with
      // an empty PenTimes list.
      if (reset)
        SynchroManager.Instance.ResetMistiming(this.TrendInfo.Id);

      // Выбираем только трендовые перья с видимой шкалой
      List<PenTrend> pensWithAvailableBounds = m_trend.Pens
        .FindAll(pen => pen is PenTrend && pen.Visible)
        .ConvertAll(pen => pen as PenTrend)
        .FindAll(penTrend => penTrend.LimitMode == LimitMode.Customize);
      // When no visible custom-limit pen exists, nothing is saved and the holder is left as it was
      // after the optional reset.
      if (pensWithAvailableBounds.Count <= 0)
        return;

      // Сохраняем границы
      List<PenTrend> penBounds = new List<PenTrend>();
      // The pens are cloned before their mode is switched, so the holder keeps LimitMode.Customize
      // for RestorePenProperties to put back.
      pensWithAvailableBounds.ForEach(pr => penBounds.Add((PenTrend)pr.Clone()));
      // Меняем
      pensWithAvailableBounds.ForEach(penTrend => penTrend.LimitMode = LimitMode.Automatic);

      // Сохраняем время
      MistimingHolder mistiming;
      // An existing holder keeps its PenTimes, so a drawing-time switch saved earlier survives
      // this limit switch. The holder is rebuilt rather than edited.
      if (SynchroManager.Instance.GetMistiming(this.TrendInfo.Id) == null)
        mistiming = new MistimingHolder(m_timeMistiming, penBounds, new List<Pen>());
      else
      {
        mistiming = SynchroManager.Instance.GetMistiming(this.TrendInfo.Id);
        mistiming = new MistimingHolder(m_timeMistiming, penBounds, mistiming.PenTimes);
      }
      SynchroManager.Instance.UpdateMistiming(this.TrendInfo.Id, mistiming);
    }

    /// <summary>
    /// Works like PensLimitScaleModeToAutomatic but for drawing start times; dateTimeNearestToNow
    /// becomes the time that RestorePenProperties hands back.
    /// </summary>
    public void PensDrawingTimeToAutomatic(bool reset, DateTime currentTimePoint, DateTime dateTimeNearestToNow)
    {
      if (reset)
        SynchroManager.Instance.ResetMistiming(this.TrendInfo.Id);

      List<PenTrend> pensWithAvailableDrawingTime = m_trend.Pens
        .FindAll(pen => pen is PenTrend && pen.Visible)
        .ConvertAll(pen => pen as PenTrend)
        .FindAll(pen => pen.DrawingTime.DrawingStartMode == DrawingStartTimeMode.Customize);
      if (pensWithAvailableDrawingTime.Count <= 0)
        return;

      // Set only when at least one pen is switched, so an earlier value stays in place otherwise.
      m_timeMistiming = dateTimeNearestToNow;

      List<Pen> penTimes = new List<Pen>();
      // The clones keep DrawingStartTimeMode.Customize, which is restored later.
      pensWithAvailableDrawingTime.ForEach(pen => penTimes.Add((Pen)(PenTrend)pen.Clone()));
      pensWithAvailableDrawingTime.ForEach(pen => pen.DrawingTime.DrawingStartMode = DrawingStartTimeMode.Automatic);

      MistimingHolder mistiming;
      // An existing holder keeps its PenBounds, so custom limits saved earlier are still restored
      // later.
      if (SynchroManager.Instance.GetMistiming(TrendInfo.Id) == null)
        mistiming = new MistimingHolder(m_timeMistiming, new List<PenTrend>(), penTimes);
      else
      {
        mistiming = SynchroManager.Instance.GetMistiming(TrendInfo.Id);
        mistiming = new MistimingHolder(m_timeMistiming, mistiming.PenBounds, penTimes);
      }
      SynchroManager.Instance.UpdateMistiming(TrendInfo.Id, mistiming);
    }

    public DateTime RestorePenProperties(DateTime currentTimePoint)
    {
      // Only visible trend pens are restored; a pen hidden since the snapshot keeps its automatic
      // mode.
      List<Pen> registeredPens = m_trend.Pens.FindAll(pen => pen is PenTrend && pen.Visible);
      List<PenTrend> registeredPenTrans = registeredPens.ConvertAll(pen => pen as PenTrend);
      // Извлекаем данные об изменениях, произошедших  во время рассинхронизации 
      MistimingHolder mistiming = SynchroManager.Instance.GetMistiming(TrendInfo.Id);
      if (mistiming == null)
        return currentTimePoint;
      // This is read before the holder is reset. The stored time is returned only when pen times
      // were saved; after a limit switch alone the caller keeps currentTimePoint.
      bool itemCountGreaterThanZero = mistiming.PenTimes.Count > 0;
      foreach (PenTrend bound in mistiming.PenBounds)
      {
        string name = bound.Name;
        // Saved clones are matched to live pens by Name rather than by object; when two pens share
        // a name, only the first one found gets the saved value.
        PenTrend penTrans = registeredPenTrans.Find(pen => pen.Name == name);
        if (penTrans == null)
          continue;
        penTrans.LimitMode = bound.LimitMode;
      }
      foreach (Pen time in mistiming.PenTimes)
      {
        string name = time.Name;
        Pen penTime = registeredPens.Find(pen => pen.Name == name);
        if (penTime == null)
          continue;
        penTime.DrawingTime.DrawingStartMode = time.DrawingTime.DrawingStartMode;
      }
      // The snapshot is cleared after use, so a second call returns currentTimePoint. For example,
      // after PensDrawingTimeToAutomatic stored 10:00, the first call returns 10:00 and the next
      // returns its argument.
      SynchroManager.Instance.ResetMistiming(TrendInfo.Id);
      if (!itemCountGreaterThanZero)
        return currentTimePoint;
      return mistiming.Time;
    }

    public void SetDrawingTimePen(PenInfo penInfoDst, PenInfo penInfoSrc)
    {
      Pen penDst = m_trend.Pens.Find(p => p.Id == penInfoDst.Id);
      // Modes are compared as integers because PenInfo carries the mode as an int.
      if ((int)penDst.DrawingTime.DrawingStartMode != penInfoSrc.DrawingTimeDrawingStartMode)
        penDst.DrawingTime.DrawingStartMode = (DrawingStartTimeMode)penInfoSrc.DrawingTimeDrawingStartMode;
      // The start time is copied only in Customize mode; in Automatic mode the destination keeps
      // its own start time.
      if (penDst.DrawingTime.DrawingStartMode == DrawingStartTimeMode.Customize)
        penDst.DrawingTime.StartTime = penInfoSrc.DrawingTimeStartTime;
    }

    private void GetAlarmNearestPoint(DateTime dateTime, Guid penId, out DateTime valueDateTime, out string message)
    {
      PenAlarm alarmPen = m_trend.Pens.Find(p => p.Id == penId) as PenAlarm;
      IEventNotification value;

      // The lookup uses UTC ticks, and the found timestamp is converted back to local time for
      // display.
      if (m_alarmDataProvider.GetNearestPoint(dateTime.ToUniversalTime().Ticks, alarmPen, out value))
      {
        valueDateTime = value.TimeStamp.ToLocalTime();
        message = value.Message;
      }
      else
      {
        // With no point found, the requested time is echoed back together with the NoData text.
        valueDateTime = dateTime;
        message = Strings.NoData;
      }
    }

    private void GetTrendNearestPoint(DateTime dateTime, Guid penId, out DateTime valueDateTime, out string message)
    {
      PenTrend trendPen = m_trend.Pens.Find(pen => pen.Id == penId) as PenTrend;

      bool success = false;
      AttributeValue value = new AttributeValue();
      // A missing or non-trend pen skips the lookup, and the method answers with NoData.
      if (trendPen != null)
      {
        long startTime = dateTime.ToUniversalTime().Ticks;
        success = m_trendDataProvider.GetNearestPoint(startTime, trendPen, out value);
      }

      if (success)
      {
        valueDateTime = value.LastChangingDateTime.ToLocalTime();
        // The displayed value is scaled by the coefficient and formatted with the trend's
        // light-pen format in the current culture; for example, 12.5 with Coefficient 10 becomes
        // 125 before formatting.
        message = (value.AsDouble * trendPen.Coefficient).ToString(m_trend.LightPenFormat, CultureInfo.CurrentCulture);
      }
      else
      {
        valueDateTime = dateTime;
        message = Strings.NoData;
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

    public string[] GetTimeWindowDescriptions()
    {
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

    public int SetTimeWindow(string description, int value)
    {
      try
      {
        // The unit is resolved from its display name, as listed by GetTimeWindowDescriptions.
        m_trend.AxisTimeInterval = new TimeInterval
        {
          Type = (DateTimeUnit)TypeUtilities.GetEnumValueByDisplayName(description, typeof(DateTimeUnit)),
          Value = value
        };
        // Returns the value read back from the model after assignment, not the argument itself.
        return m_trend.AxisTimeInterval.Value;
      }
      catch (Exception)
      {
        // Any failure, such as an unknown description, is reported as -1 instead of an exception.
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

    public void SetAutoLimits(Guid penId, double loLimitValue, double hiLimitValue, bool autoLimit)
    {
      PenTrend trendPen = m_trend.Pens.Find(pen => pen.Id == penId) as PenTrend;
      // Calls where lo is not below hi, or the pen is not a trend pen, change nothing, not even
      // the limit mode.
      if (trendPen != null && (loLimitValue < hiLimitValue))
      {
        trendPen.LimitMode = autoLimit ? LimitMode.Automatic : LimitMode.Customize;
        // Choosing the order keeps lo below hi after each single assignment. For example, moving
        // from 0..10 to 20..30 sets hi to 30 first, because setting lo to 20 first would leave lo
        // above the old hi of 10.
        if (trendPen.HiLimitValue > loLimitValue)
        {
          trendPen.LoLimitValue = loLimitValue;
          trendPen.HiLimitValue = hiLimitValue;
        }
        else
        {
          trendPen.HiLimitValue = hiLimitValue;
          trendPen.LoLimitValue = loLimitValue;
        }
      }
    }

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
        // An unset filling color takes the line color before filling is switched on, so the area
        // is never filled with an empty color.
        if (pen.FillingColor == Color.Empty)
          pen.FillingColor = pen.LineColor;

        pen.ShowFilling = !pen.ShowFilling;
      }
    }

    public void SetPenInfo(PenInfo penInfo)
    {
      PenInfoHelper.SetPenInfo(m_trend.Pens.Find(p => p.Id == penInfo.Id), penInfo);
    }

    public void SetTrendInfo(TrendInfo trendInfo)
    {
      TrendHelper.SetTrendInfo(m_trend, trendInfo);
    }

    public TrendInfo TrendInfo
    {
      get
      {
        TrendInfo trendInfo = TrendHelper.Create(m_trend);
        trendInfo.Name = this.GetTrendName();
        return trendInfo;
      }
    }

    public PenInfo[] AlarmPens
    {
      // Each property builds a new array from the current pen list on every read; Pens includes
      // both pen kinds.
      get { return m_trend.Pens.FindAll(pen => pen is PenAlarm).ConvertAll(pen => PenInfoHelper.Create(pen)).ToArray(); }
    }

    public PenInfo[] TrendPens
    {
      get { return m_trend.Pens.FindAll(pen => pen is PenTrend).ConvertAll(pen => PenInfoHelper.Create(pen)).ToArray(); }
    }

    public PenInfo[] Pens
    {
      get { return m_trend.Pens.FindAll(pen => true).ConvertAll(pen => PenInfoHelper.Create(pen)).ToArray(); }
    }

    public string[] SettingGroups
    {
      get
      {
        // Setting groups come from the owner of the trend's owner; the array follows that
        // collection's enumeration order.
        string[] settingGroups = new string[m_trend.Owner.Owner.SettingsGroups.Count];
        int i = 0;
        foreach (SettingsGroup settingsGroup in m_trend.Owner.Owner.SettingsGroups)
          settingGroups[i++] = settingsGroup.Name;
        return settingGroups;
      }
    }

    public event EventHandler<PropertyChangedEventArgs> Changed;

    public WebPenBindingTreeNode GetPenBindingData()
    {
      return WebPenBindingTreeNode.CreateTree(GetPenBindingsData());
    }
    public void RemovePen(Guid penId)
    {
      Pen penFind = m_trend.Pens.Find(pen => pen.Id == penId);
      if (penFind == null)
        return;

      // Unknown ids are ignored instead of raising an error.
      m_trend.Pens.Remove(penFind);
    }

    public List<BindingsGroupInfo> GetPenBindingsData()
    {
      List<BindingsGroupInfo> retInfos = new List<BindingsGroupInfo>();
      // Copies each binding group and its pen bindings into info objects, keeping both the group
      // order and the binding order.
      foreach (BindingGroup bindingGroup in m_trend.Owner.Owner.BindingGroups)
      {
        BindingsGroupInfo bindingsGroup = new BindingsGroupInfo { ID = bindingGroup.Id, Name = bindingGroup.Name };
        foreach (BindingForPen bindingForPen in bindingGroup.BindingForPens)
        {
          BindingForPenInfo bindingForPenInfo = new BindingForPenInfo
          {
            ID = bindingForPen.Id,
            Name = bindingForPen.Name,
            PenName = bindingForPen.PenName
          };
          bindingsGroup.BindingsForPen.Add(bindingForPenInfo);
        }
        retInfos.Add(bindingsGroup);
      }
      return retInfos;
    }

    public void AddPens(List<BindingForPenInfo> bindingForPens)
    {
      Constraints.ParameterNotNull(bindingForPens, "bindingForPens");

      foreach (BindingForPenInfo penInfo in bindingForPens)
      {
        // Unknown ids are skipped. The same id given twice adds two pens, because the existing
        // pens are not checked.
        BindingForPen bindingForPen = GetBindingForPen(penInfo.ID);
        if (bindingForPen != null)
          m_trend.Pens.Add(new PenTrend(m_trend, bindingForPen.PenName, bindingForPen.Binding));
      }
    }

    /// <summary>
    /// Получить BindingForPen по ID
    /// </summary>
    /// <param name="id">ID</param>
    /// <returns>BindingForPen</returns>
    private BindingForPen GetBindingForPen(Guid id)
    {
      // Linear search through every group, returning the first binding whose Id matches, or null
      // if none matches.
      foreach (BindingGroup bindingGroup in m_trend.Owner.Owner.BindingGroups)
      {
        foreach (BindingForPen bindingForPen in bindingGroup.BindingForPens)
        {
          if (bindingForPen.Id == id) return bindingForPen;
        }
      }
      return null;
    }
  }
}
