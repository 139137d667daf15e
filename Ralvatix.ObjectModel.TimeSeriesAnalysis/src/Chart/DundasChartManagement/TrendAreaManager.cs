/*
 * Runs the trend area of a chart. It listens to chart and trend events, hands data loading and
 * point lookup to a TrendSeriesManager, and rebuilds axis ranges, sub-axes, labels and the cursor
 * ("light pen") whenever data, the axis view or trend properties change. UpdateChartRules works in
 * a fixed order: primary axis ranges come from the default series, sub-axes are created or reused
 * for series whose time or value range differs, the area is recalculated, and then labels are
 * built from the recalculated axis views. Limit lines for a single visible pen are drawn after
 * every paint. Pen limit and start-time modes can be switched to automatic and later restored from
 * a per-trend holder kept in SynchroManager, with _mTimeMistiming carrying the shifted start time.
 */
using Dundas.Charting.WinControl;
using Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend.Limits;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Chart.Design;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Interfaces;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Model;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Static;
using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using Pen = Ralvatix.ObjectModel.TimeSeriesAnalysis.Model.Pen;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.Chart.DundasChartManagement
{
    public sealed class TrendAreaManager : AreaManager, IDisposable
    {
        #region Private members

        /// <summary>
        /// Время, до которого было смещено отображение при автоматическом управлении
        /// рассогласованием.
        /// </summary>
        DateTime _mTimeMistiming = DateTime.MinValue;

        /// <summary>
        /// Серия, свойства которой отображаются в свойствах тренда.
        /// </summary>
        private TrendSeriesInfo _defaultTrendSeries;

        #endregion

        #region Properties

        /// <summary>
        /// Uses an "as" cast, so it is null whenever SeriesManager is unset or of another type.
        /// Every delegating method below dereferences it directly.
        /// </summary>
        private TrendSeriesManager TrendSeriesManager
        {
            get
            {
                return SeriesManager as TrendSeriesManager;
            }
        }

        /// <summary>
        /// Builds a new filtered list on every read, keeping only the TrendSeriesInfo entries of
        /// the manager's series.
        /// </summary>
        private List<TrendSeriesInfo> TrendSeries
        {
            get
            {
                return TrendSeriesManager.Series.FindAll(serie => serie is TrendSeriesInfo).
                    ConvertAll(series => series as TrendSeriesInfo);
            }
        }

        /// <summary>
        /// Builds a new list on every read and keeps only visible PenTrend pens. Callers copy it
        /// into a local so that several checks see one consistent set.
        /// </summary>
        private List<PenTrend> TrendPens
        {
            get
            {
                return new List<Pen>(Trend.Pens).FindAll(pen => pen is PenTrend).
                    FindAll(pen => pen.Visible).
                    ConvertAll(pen => pen as PenTrend);
            }
        }

        #endregion

        #region Constructor and destructor

        /// <summary>
        /// Attaches to an already existing area and subscribes only to trend property changes. It
        /// wires no chart events and creates no series manager here.
        /// </summary>
        public TrendAreaManager(ChartArea area, Trend trend) : base(trend)
        {
            Constraints.ParameterNotNull(area, "area");

            ChartArea = area;
            Trend.PropertyChanged += Trend_PropertyChanged;
        }

        /// <summary>
        /// Subscribes to paint, selection, cursor and axis-view events; Dispose undoes each
        /// subscription. The chart must already contain an area named "TrendArea".
        /// </summary>
        public TrendAreaManager(IServiceProvider serviceProvider, Dundas.Charting.WinControl.Chart chart, Trend trend) : base(serviceProvider, chart, trend)
        {
            Chart.PostPaint += OnChart_PostPaint;
            Chart.SelectionRangeChanged += OnChart_SelectionRangeChanged;
            Chart.CursorPositionChanged += OnChartCursorPositionChanged;
            Chart.AxisViewChanged += Chart_AxisViewChanged;
            Trend.PropertyChanged += Trend_PropertyChanged;

            ChartArea = chart.ChartAreas["TrendArea"];
            // Created after ChartArea is assigned, because the area is passed in and shared with
            // the series manager.
            SeriesManager = new TrendSeriesManager(serviceProvider, chart, ChartArea, trend);
        }

        /// <summary>
        /// Zooming or scrolling changes the visible range. Y label spacing and the Step cursor
        /// interval are derived from that range, so the whole rule set is rebuilt.
        /// </summary>
        void Chart_AxisViewChanged(object sender, ViewEventArgs e)
        {
            UpdateChartRules();
        }

        private static void OnChart_SelectionRangeChanged(object sender, CursorEventArgs e)
        {

        }

        /// <summary>
        /// Runs after the chart has painted, so limit lines are drawn on top of the series.
        /// </summary>
        void OnChart_PostPaint(object sender, ChartPaintEventArgs e)
        {
            ShowLimits(e);
        }

        #endregion

        #region Member functions

        /// <summary>
        /// Passes null sender and args to the property handler, which ignores them. This applies
        /// every trend setting once after the series manager has been initialized.
        /// </summary>
        public void Initialize()
        {
            TrendSeriesManager.Initialize();
            Trend_PropertyChanged(null, null);
        }

        public void Deinitialize()
        {
            TrendSeriesManager.Deinitialize();
        }

        /// <summary>
        /// Removes exactly the handlers the second constructor added, plus the trend subscription
        /// that both constructors add. It does not call Deinitialize on the series manager.
        /// </summary>
        public void Dispose()
        {
            if (Chart != null)
            {
                Chart.PostPaint -= OnChart_PostPaint;
                Chart.SelectionRangeChanged -= OnChart_SelectionRangeChanged;
                Chart.CursorPositionChanged -= OnChartCursorPositionChanged;
                Chart.AxisViewChanged -= Chart_AxisViewChanged;
            }
            if(Trend != null)
            {
                Trend.PropertyChanged -= Trend_PropertyChanged;
            }
        }

        /// <summary>
        /// Public, so UpdateValueForLightPen can call it directly with a synthesized event to
        /// refresh pen readouts.
        /// </summary>
        public void OnChartCursorPositionChanged(object sender, CursorEventArgs e)
        {
            UpdateLightPenValues(e);
        }

        /// <summary>
        /// Reapplies all chart, grid, cursor and border settings whatever property changed; neither
        /// sender nor e is read.
        /// </summary>
        private void Trend_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            UpdateChartProperties();
            UpdateGridLines();
            UpdateLightPen();
            UpdateBorder();
        }

        /// <summary>
        /// Отобразить границы.
        /// </summary>
        /// <param name="e">Аргументы отрисовки</param>
        private void ShowLimits(ChartPaintEventArgs e)
        {
            // Limits are shown only when exactly one pen is visible and its limits are enabled.
            // With several pens it would be unclear which scale the lines belong to.
            PenTrend visiblePen = GetVisibleSinglePen();
            if (visiblePen == null)
            {
                return;
            }

            if (!visiblePen.VisibleLimits)
            {
                return;
            }

            // Each of the six limits is drawn independently and is skipped when it is not assigned
            // for this pen.
            DrawLimit(e.ChartGraphics, visiblePen, LimitType.HighScale);
            DrawLimit(e.ChartGraphics, visiblePen, LimitType.HighAlarm);
            DrawLimit(e.ChartGraphics, visiblePen, LimitType.HighWarning);
            DrawLimit(e.ChartGraphics, visiblePen, LimitType.LowWarning);
            DrawLimit(e.ChartGraphics, visiblePen, LimitType.LowAlarm);
            DrawLimit(e.ChartGraphics, visiblePen, LimitType.LowScale);
        }

        /// <summary>
        /// Нарисовать границу.
        /// </summary>
        /// <param name="chartGraphics">Графика</param>
        /// <param name="pen">Перо, чья граница рисуется</param>
        /// <param name="limitType">Тип границы</param>
        private void DrawLimit(ChartGraphics chartGraphics, PenTrend pen, LimitType limitType)
        {
            // Limit values come from the series manager, while colour, dash and width come from
            // the pen's LineStyle for the same LimitType.
            if (!LimitIsAssigned(pen, limitType))
            {
                return;
            }
            double limitValue = GetLimitValue(pen, limitType);

            // GetPositionFromAxis gives chart-relative coordinates; GetAbsolutePoint below
            // converts them to pixels before drawing.
            float z = (float)chartGraphics.GetPositionFromAxis(ChartArea.Name, AxisName.Y, limitValue);
            // The horizontal extent is the visible X view, not the full axis range, so the line
            // always spans the current zoom window.
            float h1 = (float)chartGraphics.GetPositionFromAxis(ChartArea.Name, AxisName.X, ChartArea.AxisX.View.GetViewMinimum());
            float h2 = (float)chartGraphics.GetPositionFromAxis(ChartArea.Name, AxisName.X, ChartArea.AxisX.View.GetViewMaximum());

            LineStyle lineStyle = GetLimitLineStyle(pen, limitType);
            // The GDI+ pen is created on every paint and disposed after drawing.
            System.Drawing.Pen p = new System.Drawing.Pen(lineStyle.Color) { DashStyle = lineStyle.DashStyle, Width = lineStyle.Width } ;

            // Both points share the Y position z, which gives a horizontal line from the view
            // maximum to the view minimum.
            var endPoints = new[]
            {
                new PointF(h2, z), 
                new PointF(h1, z), 
            };

            endPoints[0] = chartGraphics.GetAbsolutePoint(endPoints[0]);
            endPoints[1] = chartGraphics.GetAbsolutePoint(endPoints[1]);

            chartGraphics.DrawLine(p, endPoints[0], endPoints[1]);
            p.Dispose();
        }

        /// <summary>
        /// Maps each of the six LimitType values to the pen's matching LineStyle property. Any
        /// other value throws NotSupportedException.
        /// </summary>
        private static LineStyle GetLimitLineStyle(PenTrend pen, LimitType type)
        {
            switch (type)
            {
                case LimitType.HighScale:
                    return pen.HighScaleLimit;
                case LimitType.HighAlarm:
                    return pen.HighAlarmLimit;
                case LimitType.HighWarning:
                    return pen.HighWarningLimit;
                case LimitType.LowWarning:
                    return pen.LowWarningLimit;
                case LimitType.LowAlarm:
                    return pen.LowAlarmLimit;
                case LimitType.LowScale:
                    return pen.LowScaleLimit;
                default:
                    throw new NotSupportedException("Такой тип границы не поддерживается");
            }
        }

        private double GetLimitValue(PenTrend pen, LimitType limitType)
        {
            return TrendSeriesManager.GetLimitValue(pen, limitType);
        }

        private bool LimitIsAssigned(PenTrend pen, LimitType limitType)
        {
            return TrendSeriesManager.LimitIsAssigned(pen, limitType);
        }

        /// <summary>
        /// Returns null when zero or several pens are visible, or when the single visible pen has
        /// limits hidden.
        /// </summary>
        private PenTrend GetVisibleSinglePen()
        {
            List<PenTrend> trendPens = TrendPens;
            if (trendPens.Count == 1)
            {
                return trendPens[0].VisibleLimits ? trendPens[0] : null;
            }
            return null;
        }

        /// <summary>
        /// Only refreshes the data provider for the time point. Unlike Update, it neither redraws
        /// series nor rebuilds axes.
        /// </summary>
        public void UpdateDataProvider(DateTime timePoint)
        {
            TrendSeriesManager.UpdateDataProvider(timePoint);
        }

        /// <summary>
        /// The order matters: data first, then series, then the axis rules, which read each series'
        /// Min and Max.
        /// </summary>
        public void Update(DateTime timePoint)
        {
            TrendSeriesManager.UpdateDataProvider(timePoint);
            TrendSeriesManager.UpdateSeries(timePoint);
            UpdateChartRules();
        }

        /// <summary>
        /// When the light pen is disabled, cursor positions are cleared and pen readouts emptied,
        /// but the remaining steps still run. SetZoomLightPenProps then hides the cursor lines by
        /// giving them an empty colour and zero width.
        /// </summary>
        private void UpdateLightPen()
        {
            if (!Trend.LightPenEnable)
            {
                DisableLightPen();
                ClearLightPensValues();
            }
            
            SetXLightPenStyle();
            SetZoomLightPenProps();
            LinkLightPenToAxis();
            UpdateValueForLightPen();
        }

        /// <summary>
        /// In Line style only the vertical X cursor is used: Y zoom and the Y cursor are switched
        /// off and the Y position is cleared. Other styles let both cursors select and zoom.
        /// </summary>
        private void SetZoomLightPenProps()
        {
            ChartArea.AxisX.View.Zoomable = Trend.LightPenZoom;
            if (Trend.LightPenStyle != LightPenStyle.Line)
            {
                ChartArea.AxisY.View.Zoomable = Trend.LightPenZoom;
            }
            else
            {
                ChartArea.AxisY.View.Zoomable = false;
            }

            // Setting NaN clears any existing selection range, so a property change does not leave
            // an old zoom rectangle on screen.
            ChartArea.CursorX.SelectionStart = Double.NaN;
            ChartArea.CursorX.SelectionEnd = Double.NaN;
            ChartArea.CursorY.SelectionStart = Double.NaN;
            ChartArea.CursorY.SelectionEnd = Double.NaN;

            if (Trend.LightPenZoom)
            {
                ChartArea.CursorX.SelectionColor = Trend.LightPenZoomColor;

                if (Trend.LightPenStyle != LightPenStyle.Line)
                {
                    ChartArea.CursorY.SelectionColor = 
                        Trend.LightPenStyle != LightPenStyle.Line ? Trend.LightPenZoomColor : Color.Empty;   
                }
                else
                {
                    ChartArea.CursorY.SelectionColor = Color.Empty;
                    ChartArea.CursorY.SelectionStart = Double.NaN;
                    ChartArea.CursorY.SelectionEnd = Double.NaN;
                }
            }
            else
            {
                ChartArea.CursorX.SelectionColor = Color.Empty;
                ChartArea.CursorY.SelectionColor = Color.Empty;
            }

            // A disabled light pen keeps its cursor objects but draws them with an empty colour
            // and zero width.
            if (Trend.LightPenEnable)
            {
                SetLightPenStyle(ChartArea.CursorX);
                SetLightPenStyle(ChartArea.CursorY);
            }
            else
            {
                ChartArea.CursorX.LineColor = Color.Empty;
                ChartArea.CursorX.LineWidth = 0;
                ChartArea.CursorY.LineColor = Color.Empty;
                ChartArea.CursorY.LineWidth = 0;
            }

            if (Trend.LightPenStyle != LightPenStyle.Line)
            {
                ChartArea.CursorY.UserSelection = true;
                ChartArea.CursorY.UserEnabled = true;
            }
            else
            {
                ChartArea.CursorY.UserSelection = false;
                ChartArea.CursorY.UserEnabled = false;
                ChartArea.CursorY.Position = Double.NaN;
            }

            // The X cursor stays user-enabled in every style and state.
            ChartArea.CursorX.UserSelection = true;
            ChartArea.CursorX.UserEnabled = true;
        }

        /// <summary>
        /// The pen-info service is optional. If it is not registered, nothing is cleared and no
        /// error is raised.
        /// </summary>
        private void ClearLightPensValues()
        {
            IPenInfoUpdate penInfoUpdater =
                (IPenInfoUpdate)ServiceProvider.GetService(typeof (IPenInfoUpdate));

            if (penInfoUpdater == null) return;

            penInfoUpdater.ClearPenInfo(typeof (PenTrend));
        }

        /// <summary>
        /// Only Step style changes the Y cursor. Every other style leaves its interval untouched,
        /// and Step returns early while the view or axis range is still NaN.
        /// </summary>
        private void SetYLightPenStyle()
        {
            switch(Trend.LightPenStyle)
            {
                case LightPenStyle.Step:

                    ChartArea.CursorY.IntervalType = DateTimeIntervalType.Auto;
                    double y_max = ChartArea.AxisY.View.GetViewMaximum();
                    double y_min = ChartArea.AxisY.View.GetViewMinimum();
                    if (Double.IsNaN(y_max) || Double.IsNaN(y_min) ||
                        Double.IsNaN(ChartArea.AxisY.Maximum) || Double.IsNaN(ChartArea.AxisY.Minimum))
                    {
                        return;
                    }

                    int pixelY_Max = (int)ChartArea.AxisY.ValueToPixelPosition(y_max);
                    int pixelY_Min = (int)ChartArea.AxisY.ValueToPixelPosition(y_min);
                    // Screen Y grows downward, so the absolute pixel difference is used; a zero
                    // height gives an infinite or NaN interval.
                    int pixelY = Math.Abs(pixelY_Max - pixelY_Min);
                    // Example: a visible range of 0..100 over 400 pixels gives an interval of
                    // 100/400 = 0.25 per cursor step.
                    double axisY = y_max - y_min;
                    // Step mode makes the Y cursor move one pixel per step, using the visible
                    // axis range over the visible pixel height.
                    ChartArea.CursorY.Interval = axisY/pixelY;

                    break;
            }
        }

        /// <summary>
        /// The X cursor snaps in 10-millisecond steps along the time axis.
        /// </summary>
        private void SetXLightPenStyle()
        {
            ChartArea.CursorX.Interval = 10;
            ChartArea.CursorX.IntervalType = DateTimeIntervalType.Milliseconds;
        }

        /// <summary>
        /// Each cursor is bound to the primary axis if it is enabled, otherwise to the secondary
        /// one. If neither is enabled, the cursor's AxisType is left as it was.
        /// </summary>
        private void LinkLightPenToAxis()
        {
            if (ChartArea.AxisX.Enabled == AxisEnabled.True)
            {
                ChartArea.CursorX.AxisType = AxisType.Primary;
            }
            else if (ChartArea.AxisX2.Enabled == AxisEnabled.True)
            {
                ChartArea.CursorX.AxisType = AxisType.Secondary;
            }

            if (ChartArea.AxisY.Enabled == AxisEnabled.True)
            {
                ChartArea.CursorY.AxisType = AxisType.Primary;
            }
            else if (ChartArea.AxisY2.Enabled == AxisEnabled.True)
            {
                ChartArea.CursorY.AxisType = AxisType.Secondary;
            }
        }

        private void DisableLightPen()
        {
            ChartArea.CursorX.UserEnabled = false;
            ChartArea.CursorX.UserSelection = false;
            ChartArea.CursorX.Position = Double.NaN;
            ChartArea.CursorY.UserEnabled = false;
            ChartArea.CursorY.UserSelection = false;
            ChartArea.CursorY.Position = Double.NaN;
        }

        /// <summary>
        /// Fires the cursor handler for the current X position so value readouts match the new
        /// settings. The position may be NaN after DisableLightPen.
        /// </summary>
        private void UpdateValueForLightPen()
        {
            OnChartCursorPositionChanged(this, new CursorEventArgs(ChartArea, ChartArea.AxisX, ChartArea.CursorX.Position));
        }

        /// <summary>
        /// The lookup uses UTC ticks. On a hit, the value is formatted with double.ToString under
        /// the current culture, and the time is the point's last change converted to local time.
        /// When no nearest point is found, the base result is used.
        /// </summary>
        public override LightPenInfoEventArgs GetLightPenInfo(DateTime dateTime, SeriesInfo seriesInfo)
        {
            AttributeValue currentValue;
            var ret = TrendSeriesManager.GetNearestPoint(dateTime.ToUniversalTime().Ticks, seriesInfo as TrendSeriesInfo, out currentValue);
            if (ret)
            {
                Pen pen = seriesInfo.Pen;
                string[] values = { currentValue.AsDouble.ToString() };
                var time = currentValue.LastChangingDateTime;
                return new LightPenInfoEventArgs(pen, time.ToLocalTime(),values);
            }
            // по умолчанию (если не найдено)
            return base.GetLightPenInfo(dateTime, seriesInfo);
        }

        /// <summary>
        /// Sets the border, the Step cursor interval and the default series. It then computes the
        /// value range over all trend series, sets the primary and sub-axis scales, recalculates
        /// the area and finally builds labels.
        /// </summary>
        private void UpdateChartRules()
        {
            ChartArea.BorderStyle = ChartDashStyle.Solid;
            
            SetYLightPenStyle();
            _defaultTrendSeries = TrendSeriesManager.GetSeriesForDefaultProperties();
            // Without a default series, axis ranges, sub-axes and labels keep their previous
            // state.
            if (_defaultTrendSeries == null) return;

            // If no TrendSeriesInfo exists, min and max stay at double.MaxValue and
            // double.MinValue. Those sentinels reach the axes only when neither the pen nor the
            // trend uses Customize limits.
            double min = double.MaxValue;
            double max = double.MinValue;
            foreach (var trendSeriesInfo in TrendSeriesManager.Series)
            {
                var series = trendSeriesInfo as TrendSeriesInfo;
                if (series != null)
                {
                    if (min > series.Min.AsDouble) min = series.Min.AsDouble;
                    if (max < series.Max.AsDouble) max = series.Max.AsDouble;
                }
            }

            SetScalePrimaryAxis(_defaultTrendSeries, min, max);
            SetScaleSubAxis();
            // Recalculation comes before label building, because SetAxisYCommonProperties reads
            // the axis view minimum and maximum to space its labels.
            ChartArea.ReCalc();

            BuildPrimaryAxes();
            BuildSubAxes();
        }

        #region Scale

        /// <summary>
        /// Clears every sub-axis and then rebuilds from three series groups. The first group gets X
        /// and Y sub-axes, the second only X, and the third only Y. The default series and pens
        /// sharing its name are excluded in every group.
        /// </summary>
        private void SetScaleSubAxis()
        {
            ChartArea.AxisX.SubAxes.Clear();
            ChartArea.AxisX2.SubAxes.Clear();
            ChartArea.AxisY.SubAxes.Clear();
            ChartArea.AxisY2.SubAxes.Clear();

            // серии, у которых время начала и окончания шкалы отличаются от соответствующих параметров 
            // шкалы по умолчанию. При этом содержатся границы для тренда.
            TrendSeriesInfo[] series = GetWithoutDefaultSeries(TrendSeriesManager.GetSeriesWithDifferentStartTimesAndLimits());
            // определение максимального и минимального значений среди всех серий
            double min = double.MaxValue;
            double max = double.MinValue;
            foreach (var trendSeriesInfo in TrendSeriesManager.Series)
            {
                var infoSeries = trendSeriesInfo as TrendSeriesInfo;
                if (infoSeries != null)
                {
                    if (min > infoSeries.Min.AsDouble) min = infoSeries.Min.AsDouble;
                    if (max < infoSeries.Max.AsDouble) max = infoSeries.Max.AsDouble;
                }
            }
            // When both sides are enabled, the secondary axis is processed first and the primary
            // last. The series therefore ends on Primary axis type whenever the primary axis is
            // enabled.
            foreach (TrendSeriesInfo seriesInfo in series)
            {
                if (ChartArea.AxisX2.Enabled == AxisEnabled.True)
                {
                    SetSubAxisX(ChartArea.AxisX2, seriesInfo);
                    seriesInfo.Series.XAxisType = AxisType.Secondary;
                }
                if (ChartArea.AxisX.Enabled == AxisEnabled.True)
                {
                    SetSubAxisX(ChartArea.AxisX, seriesInfo);
                    seriesInfo.Series.XAxisType = AxisType.Primary;
                }
                if (ChartArea.AxisY2.Enabled == AxisEnabled.True)
                {
                    SetSubAxisY(ChartArea.AxisY2, seriesInfo, min, max);
                    seriesInfo.Series.YAxisType = AxisType.Secondary;
                }
                if (ChartArea.AxisY.Enabled == AxisEnabled.True)
                {
                    SetSubAxisY(ChartArea.AxisY, seriesInfo, min, max);
                    seriesInfo.Series.YAxisType = AxisType.Primary;
                }
            }
            // серии, у которых время начала и окончания шкалы отличаются от соответствующих параметров 
            // шкалы по умолчанию. При этом границы отсутствуют у тренда, но присутствуют у сеток.
            series = GetWithoutDefaultSeries(TrendSeriesManager.GetSeriesWithDifferentStartTimesAndWithoutLimits());
            foreach (TrendSeriesInfo seriesInfo in series)
            {
                if (ChartArea.AxisX2.Enabled == AxisEnabled.True)
                {
                    SetSubAxisX(ChartArea.AxisX2, seriesInfo);
                    seriesInfo.Series.XAxisType = AxisType.Secondary;
                }
                if (ChartArea.AxisX.Enabled == AxisEnabled.True)
                {
                    SetSubAxisX(ChartArea.AxisX, seriesInfo);
                    seriesInfo.Series.XAxisType = AxisType.Primary;
                }
            }
            // серии, у которых время начала и окончания шкалы одинаковое с соответствующими параметрами 
            // шкалы по умолчанию. При этом содержатся границы для тренда.
            series = GetWithoutDefaultSeries(TrendSeriesManager.GetSeriesWithLimitsAndWithoutStartTime());
            foreach (TrendSeriesInfo seriesInfo in series)
            {
                if (ChartArea.AxisY2.Enabled == AxisEnabled.True)
                {
                    SetSubAxisY(ChartArea.AxisY2, seriesInfo, min, max);
                    seriesInfo.Series.YAxisType = AxisType.Secondary;
                }
                if (ChartArea.AxisY.Enabled == AxisEnabled.True)
                {
                    SetSubAxisY(ChartArea.AxisY, seriesInfo, min, max);
                    seriesInfo.Series.YAxisType = AxisType.Primary;
                }
            }
        }

        /// <summary>
        /// X ranges come from the series' start and end times as OLE automation dates, and Y ranges
        /// from GetMinimum/GetMaximum. Primary and secondary axes get the same range, so both sides
        /// show one scale.
        /// </summary>
        private void SetScalePrimaryAxis(SeriesInfo trendSeriesInfo, double min, double max)
        {
            // время начала
            var min_time = trendSeriesInfo.StartTime.ToOADate();
            // время окончания
            var max_time = trendSeriesInfo.EndTime.ToOADate();
            // определение максимального и минимального значения
            var min_value = GetMinimum(trendSeriesInfo, min);
            var max_value = GetMaximum(trendSeriesInfo, max);

            // The secondary axes are updated according to whether each orientation is TwoSides
            // before any ranges are written.
            UpdateTimeAxisEnable(Trend.AxisTimeOrientation == AxisXOrientation.TwoSides);
            UpdateValueAxisEnable(Trend.AxisValueOrientation == AxisYOrientation.TwoSides);

            // применение изменений
            ChartArea.AxisX.Minimum = min_time;
            ChartArea.AxisX.Maximum = max_time;
            ChartArea.AxisX2.Minimum = min_time;
            ChartArea.AxisX2.Maximum = max_time;
            ChartArea.AxisY.Minimum = min_value;
            ChartArea.AxisY.Maximum = max_value;
            ChartArea.AxisY2.Minimum = min_value;
            ChartArea.AxisY2.Maximum = max_value;
        }

        #endregion

        #region BuildSubAxes

        /// <summary>
        /// Walks the same three groups as SetScaleSubAxis and must run after it, because it looks
        /// sub-axes up by the names SetScaleSubAxis stored on each series.
        /// </summary>
        private void BuildSubAxes()
        {
            // серии, у которых время начала и окончания шкалы отличаются от соответствующих параметров 
            // шкалы по умолчанию. При этом содержатся границы для тренда.
            TrendSeriesInfo[] series = GetWithoutDefaultSeries(TrendSeriesManager.GetSeriesWithDifferentStartTimesAndLimits());
            foreach (TrendSeriesInfo seriesInfo in series)
            {
                if (ChartArea.AxisX2.Enabled == AxisEnabled.True)
                {
                    BuildSubAxisX(ChartArea.AxisX2, seriesInfo);
                    seriesInfo.Series.XAxisType = AxisType.Secondary;
                }
                if (ChartArea.AxisX.Enabled == AxisEnabled.True)
                {
                    BuildSubAxisX(ChartArea.AxisX, seriesInfo);
                    seriesInfo.Series.XAxisType = AxisType.Primary;
                }
                if (ChartArea.AxisY2.Enabled == AxisEnabled.True)
                {
                    BuildSubAxisY(ChartArea.AxisY2, seriesInfo);
                    seriesInfo.Series.YAxisType = AxisType.Secondary;
                }
                if (ChartArea.AxisY.Enabled == AxisEnabled.True)
                {
                    BuildSubAxisY(ChartArea.AxisY, seriesInfo);
                    seriesInfo.Series.YAxisType = AxisType.Primary;
                }
            }
            // серии, у которых время начала и окончания шкалы отличаются от соответствующих параметров 
            // шкалы по умолчанию. При этом границы отсутствуют у тренда, но присутствуют у сеток.
            series = GetWithoutDefaultSeries(TrendSeriesManager.GetSeriesWithDifferentStartTimesAndWithoutLimits());
            foreach (TrendSeriesInfo seriesInfo in series)
            {
                if (ChartArea.AxisX2.Enabled == AxisEnabled.True)
                {
                    BuildSubAxisX(ChartArea.AxisX2, seriesInfo);
                    seriesInfo.Series.XAxisType = AxisType.Secondary;
                }
                if (ChartArea.AxisX.Enabled == AxisEnabled.True)
                {
                    BuildSubAxisX(ChartArea.AxisX, seriesInfo);
                    seriesInfo.Series.XAxisType = AxisType.Primary;
                }
            }
            // серии, у которых время начала и окончания шкалы одинаковое с соответствующими параметрами 
            // шкалы по умолчанию. При этом содержатся границы для тренда.
            series = GetWithoutDefaultSeries(TrendSeriesManager.GetSeriesWithLimitsAndWithoutStartTime());
            foreach (TrendSeriesInfo seriesInfo in series)
            {
                if (ChartArea.AxisY2.Enabled == AxisEnabled.True)
                {
                    BuildSubAxisY(ChartArea.AxisY2, seriesInfo);
                    seriesInfo.Series.YAxisType = AxisType.Secondary;
                }
                if (ChartArea.AxisY.Enabled == AxisEnabled.True)
                {
                    BuildSubAxisY(ChartArea.AxisY, seriesInfo);
                    seriesInfo.Series.YAxisType = AxisType.Primary;
                }
            }
        }

        /// <summary>
        /// Reuse comes first: the main axis if its range matches, then an enabled sub-axis with the
        /// same range; otherwise a new sub-axis with a unique name is added. The final range is the
        /// value range from GetMinimum/GetMaximum.
        /// </summary>
        private void SetSubAxisY(Axis mainAxis, SeriesInfo info, double min, double max)
        {
            Axis axis = FindAxisY(mainAxis, info, min, max);
            if (axis != null)
            {
                if (axis.Type == mainAxis.Type)
                {
                    info.Series.YAxisType = AxisType.Primary;
                    return;
                }

                info.Series.YSubAxisName = axis.Name;
                return;
            }
            SubAxis subAxis = FindSubAxisY(mainAxis, info, min, max);
            if (subAxis == null)
            {
                subAxis = new SubAxis(GetNewAxisName(mainAxis));
                mainAxis.SubAxes.Add(subAxis);
            }
            subAxis.Enabled = AxisEnabled.True;
            subAxis.TitleColor = Color.Red;
            subAxis.Minimum = info.StartTime.ToOADate();
            subAxis.Maximum = info.EndTime.ToOADate();
            subAxis.LineColor = ((PenTrend)info.Pen).LineColor;
            subAxis.LineStyle = ChartDashStyle.Solid;
            subAxis.LineWidth = Trend.GridLineWidth;
            subAxis.LabelStyle.Font = Trend.AxisValueLabelsFont;
            subAxis.LabelStyle.FontColor = Trend.AxisValueLabelsColor;
            subAxis.MajorGrid.Enabled = false;
            info.Series.YSubAxisName = subAxis.Name;

            // определение максимального и минимального значения
            var min_value = GetMinimum(info, min);
            var max_value = GetMaximum(info, max);
            subAxis.Minimum = min_value;
            subAxis.Maximum = max_value;
        }

        private Axis FindAxisY(Axis mainAxis, SeriesInfo info, double min, double max)
        {
            // определение максимального и минимального значения
            var min_value = GetMinimum(info, min);
            var max_value = GetMaximum(info, max);
            // Values are compared with exact double equality. CheckCopyY must also find another
            // copy of the same pen already on that axis.
            if(mainAxis.Minimum == min_value && mainAxis.Maximum == max_value && CheckCopyY(mainAxis.Name, info))
            {
                return mainAxis;
            }
            return null;
        }

        private SubAxis FindSubAxisY(Axis mainAxis, SeriesInfo info, double min, double max)
        {
            // определение максимального и минимального значения
            var min_value = GetMinimum(info, min);
            var max_value = GetMaximum(info, max);
            foreach (SubAxis axis in mainAxis.SubAxes)
            {
                if(axis.Minimum == min_value && axis.Maximum == max_value && axis.Enabled == AxisEnabled.True && CheckCopyY(axis.Name, info))
                {
                    return axis;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns true only when a different pen (another Id) with the same Name already uses this
        /// Y sub-axis. Only copies of one pen share an axis. Example: pens named "T" with Ids 3 and
        /// 7 in the same range; once Id 3 is on SubAxisY, Id 7 reuses it.
        /// </summary>
        private bool CheckCopyY(string subAxisName, SeriesInfo info)
        {
            foreach (SeriesInfo trendSerie in TrendSeriesManager.GetSeries())
            {
                if(trendSerie.Pen.Id != info.Pen.Id && trendSerie.Pen.Name == info.Pen.Name && 
                    !string.IsNullOrEmpty(trendSerie.Series.YSubAxisName) &&
                    trendSerie.Series.YSubAxisName == subAxisName)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Follows the same reuse order as SetSubAxisY, but matches and sets ranges by the series'
        /// start and end times, and uses the time-label font and colour.
        /// </summary>
        private void SetSubAxisX(Axis mainAxis, SeriesInfo info)
        {
            Axis axis = FindAxisX(mainAxis, info);
            if (axis != null)
            {
                if (axis.Type == mainAxis.Type)
                {
                    info.Series.XAxisType = AxisType.Primary;
                    return;
                }

                info.Series.XSubAxisName = axis.Name;
                return;
            }
            SubAxis subAxis = FindSubAxisX(mainAxis, info);
            if (subAxis == null)
            {
                subAxis = new SubAxis(GetNewAxisName(mainAxis));
                mainAxis.SubAxes.Add(subAxis);
            }
            subAxis.Enabled = AxisEnabled.True;
            subAxis.TitleColor = Color.Red;
            subAxis.Minimum = info.StartTime.ToOADate();
            subAxis.Maximum = info.EndTime.ToOADate();
            subAxis.LineColor = ((PenTrend)info.Pen).LineColor;
            subAxis.LineStyle = ChartDashStyle.Solid;
            subAxis.LineWidth = Trend.GridLineWidth;
            subAxis.LabelStyle.Font = Trend.AxisTimeLabelsFont;
            subAxis.LabelStyle.FontColor = Trend.AxisTimeLabelsColor;
            subAxis.MajorGrid.Enabled = false;
            subAxis.Minimum = info.StartTime.ToOADate();
            subAxis.Maximum = info.EndTime.ToOADate();
            info.Series.XSubAxisName = subAxis.Name;
        }

        /// <summary>
        /// Requires the main axis range to equal the series' start and end times exactly as OLE
        /// automation dates, and a same-named pen copy already on it.
        /// </summary>
        private Axis FindAxisX(Axis mainAxis, SeriesInfo info)
        {
            if(mainAxis.Minimum == info.StartTime.ToOADate())
            {
                if(mainAxis.Maximum == info.EndTime.ToOADate() && CheckCopyX(mainAxis.Name, info))
                {
                    return mainAxis;
                }
            }
            return null;
        }

        private SubAxis FindSubAxisX(Axis mainAxis, SeriesInfo info)
        {
            foreach (SubAxis axis in mainAxis.SubAxes)
            {
                if(axis.Minimum == info.StartTime.ToOADate())
                {
                    // The sub-axis name is passed to CheckCopyX.
                    if(axis.Maximum == info.EndTime.ToOADate() && axis.Enabled == AxisEnabled.True && CheckCopyX(axis.Name, info))
                    {
                        return axis;
                    }   
                }   
            }
            return null;
        }

        /// <summary>
        /// Same rule as CheckCopyY, applied to X sub-axis names.
        /// </summary>
        private bool CheckCopyX(string subAxisName, SeriesInfo info)
        {
            foreach (SeriesInfo trendSerie in TrendSeriesManager.GetSeries())
            {
                if(trendSerie.Pen.Id != info.Pen.Id && trendSerie.Pen.Name == info.Pen.Name && 
                    !string.IsNullOrEmpty(trendSerie.Series.XSubAxisName) && 
                    trendSerie.Series.XSubAxisName == subAxisName)
                {
                    return true;
                }
            }
            return false;
        }

        #endregion

        #region BuildSubAxes

        /// <summary>
        /// Applies the same interval, grid and label layout as the primary Y axes, based on this
        /// sub-axis's own view.
        /// </summary>
        private void BuildSubAxisY(Axis mainAxis, SeriesInfo info)
        {
            // Series with no Y sub-axis on this main axis have nothing to format.
            var subAxis = mainAxis.SubAxes.Cast<SubAxis>().FirstOrDefault(a => a.Name == info.Series.YSubAxisName);
            if (subAxis == null)
            {
                return;
            }
            SetAxisYCommonProperties(subAxis);
        }

        /// <summary>
        /// Looks the sub-axis up by the name SetSubAxisX stored, so it depends on that call having
        /// run first in the same update.
        /// </summary>
        private void BuildSubAxisX(Axis mainAxis, SeriesInfo info)
        {
            var subAxis = mainAxis.SubAxes[info.Series.XSubAxisName];
            UpdateCustomLabels(subAxis);
        }

        /// <summary>
        /// The base name depends on which of the four main axes is passed; any other axis throws
        /// NotImplementedException. Uniqueness is checked against the main axis name and all of its
        /// current sub-axis names.
        /// </summary>
        private string GetNewAxisName(Axis mainAxis)
        {
            string str = String.Empty;
            if (mainAxis == ChartArea.AxisX)
            {
                str = "SubAxisX";
            }
            else if (mainAxis == ChartArea.AxisX2)
            {
                str = "SubAxisX2";
            }
            else if (mainAxis == ChartArea.AxisY)
            {
                str = "SubAxisY";
            }
            else if (mainAxis == ChartArea.AxisY2)
            {
                str = "SubAxisY2";
            }
            if (str == String.Empty) throw new NotImplementedException("Нельзя применять к второстепенным осям");

            List<String> list = new List<string> {mainAxis.Name};
            foreach (Axis axis in mainAxis.SubAxes)
            {
                list.Add(axis.Name);
            }
            return ArrayUtilities.CreateUniqueName(list.ToArray(), str);
        }

        /// <summary>
        /// Получить массив серий,
        /// имеющих отличные от серии по умолчанию параметры шкалы.
        /// </summary>
        /// <param name="trendSeriesInfos">Массив серий</param>
        /// <returns>Необходимый массив серий</returns>
        private TrendSeriesInfo[] GetWithoutDefaultSeries(IEnumerable<TrendSeriesInfo> trendSeriesInfos)
        {
            List<TrendSeriesInfo> list = new List<TrendSeriesInfo>(trendSeriesInfos);
            list.Remove(_defaultTrendSeries);
            for (int i = 0; i < list.Count; i++)
            {
                if(list[i].Pen.Name == _defaultTrendSeries.Pen.Name)
                {
                    list.RemoveAt(i);
                    // Steps back after RemoveAt so the element that moved into index i is still
                    // checked.
                    i--;
                }
            }
            return list.ToArray();
        }

        #endregion

        #region BuildPrimaryAxis

        /// <summary>
        /// X axes get labels from UpdateCustomLabels; both Y axes get the value layout computed in
        /// SetAxisYCommonProperties.
        /// </summary>
        private void BuildPrimaryAxes()
        {
            UpdateCustomLabels(ChartArea.AxisX);
            UpdateCustomLabels(ChartArea.AxisX2);
            SetAxisYCommonProperties(ChartArea.AxisY);
            SetAxisYCommonProperties(ChartArea.AxisY2);
        }

        /// <summary>
        /// Example: view 0..100 with AxisValueLinesCount 4 gives grid lines every 100/5 = 20. With
        /// AxisValueLabelsCount 3, intervalLabel is 25 and shift 12.5, so five labels cover
        /// -12.5..12.5 ("0"), 12.5..37.5 ("25"), and so on up to "100".
        /// </summary>
        private void SetAxisYCommonProperties(Axis axis)
        {
            axis.CustomLabels.Clear();
            double viewMinimum = axis.View.GetViewMinimum();
            double viewMaximum = axis.View.GetViewMaximum();

            axis.LabelStyle.Format = "###0.####";
            axis.Interval = (viewMaximum - viewMinimum) / (Trend.AxisValueLinesCount + 1);
            axis.IntervalType = DateTimeIntervalType.Number;
            axis.MajorGrid.Interval = axis.Interval;
            axis.MajorGrid.IntervalType = axis.IntervalType;

            double intervalLabel = (viewMaximum - viewMinimum) / (Trend.AxisValueLabelsCount + 1);
            double shift = intervalLabel / 2.0;
            for (int i = 0; i < Trend.AxisValueLabelsCount + 2; i++)
            {
                double min = viewMinimum + i * intervalLabel - shift;
                double max = min + intervalLabel;
                axis.CustomLabels.Add(min, max, String.Format("{0:###0.####}", (max + min) / 2.0), 0, LabelMark.Box, GridTick.TickMark);
            }
        }

        /// <summary>
        /// Precedence: a pen in Customize mode uses its HiLimitValue, then a trend in Customize
        /// mode uses its HiLimitValue, otherwise the computed maximum is used. GetMinimum uses the
        /// same order with LoLimitValue.
        /// </summary>
        private double GetMaximum(SeriesInfo trendSeriesInfo, double max)
        {
            if (((PenTrend)trendSeriesInfo.Pen).LimitMode == LimitMode.Customize)
            {
                return ((PenTrend)trendSeriesInfo.Pen).HiLimitValue;
            }
            if (Trend.LimitMode == LimitMode.Customize)
            {
                return Trend.HiLimitValue;
            }
            return max;
        }

        private double GetMinimum(SeriesInfo trendSeriesInfo, double min)
        {
            if (((PenTrend)trendSeriesInfo.Pen).LimitMode == LimitMode.Customize)
            {
                return ((PenTrend)trendSeriesInfo.Pen).LoLimitValue;
            }
            if (Trend.LimitMode == LimitMode.Customize)
            {
                return Trend.LoLimitValue;
            }
            return min;
        }

        #endregion

        #region Restore pens properties

        /// <summary>
        /// Returns the Minimum of the X sub-axis whose start is closest below the current local
        /// time, or defaultValue when there is none. A sub-axis starting in the future
        /// gives a negative difference and is skipped.
        /// </summary>
        private DateTime DateTimeNearestToNow(DateTime defaultValue)
        {
            var currentTimeUtc = DateTime.Now;
            var t = TimeSpan.MaxValue;
            Axis axis = null;
            foreach (Axis subAxis in ChartArea.AxisX.SubAxes)
            {
                var diff = currentTimeUtc - DateTime.FromOADate(subAxis.Minimum);
                if (diff >= TimeSpan.Zero && diff < t)
                {
                    t = diff;
                    axis = subAxis;
                }
            }
            return (axis != null) ? DateTime.FromOADate(axis.Minimum) : defaultValue;
        }

        /// <summary>
        /// Returns the series pens that sit on the main time axis (no X sub-axis name) and whose
        /// attribute HintPath matches an input pen. The result follows input order, and inputs
        /// without a match are dropped.
        /// </summary>
        public List<Pen> GetPrimaryPens(List<Pen> pens)
        {
            List<Pen> primaryPens = new List<Pen>();
            List<Pen> premierPens = SeriesManager.Series.FindAll(
                seriesInfo => seriesInfo.Series.XSubAxisName == String.Empty).ConvertAll(
                seriesInfo => seriesInfo.Pen);

            foreach (Pen sourcePen in pens)
            {
                Pen finedPen = premierPens.Find(onePen => onePen.PenBind.BindingToAttribute.HintPath == sourcePen.PenBind.BindingToAttribute.HintPath);
                if (finedPen != null)
                {
                    primaryPens.Add(finedPen);
                }
            }
            return primaryPens;
            
        }

        /// <summary>
        /// The first entry is the primary X axis with its series; then each sub-axis of the primary
        /// X axis follows with the series named to it. Sub-axes of the secondary X axis are not
        /// listed.
        /// </summary>
        public List<KeyValuePair<Axis, List<TrendSeriesInfo>>> GetSeriesAxisPair()
        {
            var list = new List<KeyValuePair<Axis, List<TrendSeriesInfo>>> {new KeyValuePair<Axis, List<TrendSeriesInfo>>(ChartArea.AxisX, GetPensForAxis())};
            foreach (SubAxis subAxis in ChartArea.AxisX.SubAxes)
            {
                list.Add(new KeyValuePair<Axis, List<TrendSeriesInfo>>(subAxis, GetPensForSubAxis(subAxis)));
            }
            return list;
        }

        private List<TrendSeriesInfo> GetPensForAxis()
        {
            return TrendSeries.FindAll(seriesInfo => seriesInfo.Series.XSubAxisName == String.Empty);
        }

        private List<TrendSeriesInfo> GetPensForSubAxis(Axis axis)
        {
            return TrendSeries.FindAll(seriesInfo => seriesInfo.Series.XSubAxisName == axis.Name);
        }

        #endregion

        public DateTime GetLastTime()
        {
            return TrendSeriesManager.GetLastTime();
        }

        public DateTime GetFirstTime()
        {
            return TrendSeriesManager.GetFirstTime();
        }

        /// <summary>
        /// Clones the pens in Customize mode before switching them to Automatic, so
        /// RestorePenProperties can reapply their mode. Start-time clones already in the holder are
        /// kept, and the current _mTimeMistiming is stored with them.
        /// </summary>
        public void PensLimitScaleModeToAutomatic()
        {
            List<PenTrend> pensTrend = TrendPens;
            List<PenTrend> customLimitPens = pensTrend.FindAll(penTrend => penTrend.LimitMode == LimitMode.Customize);
            // With no pen in Customize limit mode, the holder is left unchanged.
            if (customLimitPens.Count <= 0) return;
            List<PenTrend> penBounds = new List<PenTrend>();
            customLimitPens.ForEach(penTrend => penBounds.Add((PenTrend)penTrend.Clone()));
            customLimitPens.ForEach(penTrend => penTrend.LimitMode = LimitMode.Automatic);
            MistimingHolder h;
            if (SynchroManager.Instance().GetMistiming(Trend) == null)
            {
                h = new MistimingHolder(_mTimeMistiming, penBounds, new List<Pen>());
            }
            else
            {
                h = SynchroManager.Instance().GetMistiming(Trend);
                h = new MistimingHolder(_mTimeMistiming, penBounds, h.PenTimes);
            }
            SynchroManager.Instance().UpdateMistiming(Trend, h);
        }

        /// <summary>
        /// Clones pens with a custom start time and switches them to Automatic. It stores the start
        /// of the X sub-axis nearest before now, or currentTimePoint if there is none, and keeps
        /// any limit clones already in the holder.
        /// </summary>
        public void PensDrawingTimeToAutomatic(DateTime currentTimePoint)
        {
            List<PenTrend> pensTrend = TrendPens;
            List<PenTrend> customTimePens = pensTrend.FindAll(pen => pen.DrawingTime.DrawingStartMode == DrawingTime.DrawingStartTimeMode.Customize);
            if (customTimePens.Count <= 0) return;
            _mTimeMistiming = DateTimeNearestToNow(currentTimePoint);
            List<Pen> penTimes = new List<Pen>();
            customTimePens.ForEach(pen => penTimes.Add((Pen)pen.Clone()));
            customTimePens.ForEach(pen => pen.DrawingTime.DrawingStartMode = DrawingTime.DrawingStartTimeMode.Automatic);
            MistimingHolder h;
            if (SynchroManager.Instance().GetMistiming(Trend) == null)
            {
                h = new MistimingHolder(_mTimeMistiming, new List<PenTrend>(), penTimes);
                
            }
            else
            {
                h = SynchroManager.Instance().GetMistiming(Trend);
                h = new MistimingHolder(_mTimeMistiming, h.PenBounds, penTimes);
            }
            SynchroManager.Instance().UpdateMistiming(Trend, h);
        }

        /// <summary>
        /// Matches saved pens to current pens by Name and restores only LimitMode and
        /// DrawingStartMode; pens no longer present are skipped. The holder is then reset, so a
        /// second call returns currentTimePoint unchanged.
        /// </summary>
        public DateTime RestorePenProperties(DateTime currentTimePoint)
        {
            MistimingHolder h = SynchroManager.Instance().GetMistiming(Trend);
            if (h == null) return currentTimePoint;
            // The saved time is returned only when pen start times were switched; after a limit
            // switch alone the caller keeps currentTimePoint even though properties are still
            // restored.
            bool penTimesSwitched = h.PenTimes.Count > 0;
            foreach (PenTrend pen in h.PenBounds)
            {
                string name = pen.Name;
                PenTrend penTrend = Trend.Pens.Find(penT => penT.Name == name) as PenTrend;
                if (penTrend != null)
                    penTrend.LimitMode = pen.LimitMode;
            }
            foreach (Pen penTime in h.PenTimes)
            {
                string name = penTime.Name;
                Pen pen = Trend.Pens.Find(penT => penT.Name == name);
                if (pen != null)
                    pen.DrawingTime.DrawingStartMode = penTime.DrawingTime.DrawingStartMode;
            }
            SynchroManager.Instance().ResetMistiming(Trend);
            if (!penTimesSwitched) return currentTimePoint;
            return h.Time;
        }

        #endregion

    }
}
