/*
 * Shows a design-time preview of a report chart by hosting a charting-library Chart filled with
 * random sample data, and passes property, grouping and series changes on to listeners as events.
 * Setting the chart subtype maps the stored model type and subtype to a library series type, then
 * rebuilds two sample series of five points each through SetTypeForAllSeries, UpdateChartInternal
 * and AddDataPoint. Size, location and property changes raise PropertyChanged events through a
 * ReportControlNotifyHelper, and every outgoing event is gated by ModelNotificationNeeded.
 * Grouping and series methods raise typed events and then notify the designer, and removals clear
 * DataSetName once the model item has no series, categories or groupings left. Selection state and
 * deletion are resolved through the ReportChartDesigner found via IDesignerHost.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Globalization;
using System.Windows.Forms;

using Dundas.Charting.WinControl;

using Ralvatix.Reporting.Core.DesignerModel;
using Ralvatix.Reporting.Core.DesignerModel.Chart;
using Ralvatix.Reporting.Core.DesignerModel.Styles;
using Ralvatix.Reporting.Designer.ControlDesigners.ChartDesigner;
using Ralvatix.Reporting.Designer.Resources;


namespace Ralvatix.Reporting.Designer.Controls
{
    /// <summary>
    /// The chart data view.
    /// </summary>
    [Designer(typeof(ReportChartDesigner))]
    [ToolboxBitmap(typeof(ReportChart))]
    internal class ReportChart : Control, IChartReportItemView, IDataRegionView, IReportItemView, IReportWidgetView, IModelItemView, IReportItemControl
    {
        #region Fields

        /// <summary>
        /// Created in the constructor with one chart area named "Area1" and docked to fill this
        /// control; all preview drawing goes through it, and SetLegendInsidePlotArea refers to that
        /// area by name.
        /// </summary>
        private readonly Chart m_chart;
        private string m_dataSetName;
        /// <summary>
        /// Read by AddDataPoint while sample points are rebuilt, to pick the stock open/close
        /// display and the exploded attribute.
        /// </summary>
        private ChartSubType m_chartSubType;
        /// <summary>
        /// Only stored by the ChartType setter; SetChartSubtype reads it to decide which library
        /// series type a subtype maps to.
        /// </summary>
        private ChartType m_chartType;
        private readonly ReportControlNotifyHelper m_notifyHelper;
        /// <summary>
        /// Replaced in UpdateChartInternal with a generator seeded from each series name, so each
        /// sample series draws from its own sequence.
        /// </summary>
        private Random m_random;
        /// <summary>
        /// Assigned once through Item; Model, Series, Categories and Groupings read it and return
        /// null until it is set.
        /// </summary>
        private ChartReportItem _chartReportItem;


        /// <summary>
        /// Only read and written through InitializationInDesignerCompleted; nothing else in this
        /// class changes it.
        /// </summary>
        private bool m_isInitialized = true; // initialized by default
        /// <summary>
        /// When false, size, location, property and grouping events are all suppressed; see
        /// ModelNotificationNeeded.
        /// </summary>
        private bool m_modelNotificationNeeded = true; // enabled by default
        #endregion

        #region Constructors

        public ReportChart()
        {
            // The helper holds the Width, Left, Top and Height dimension values exposed through
            // the view interfaces, and carries SendEvent and NotifyDesigner; GetService is passed
            // so it can reach designer services.
            m_notifyHelper = new ReportControlNotifyHelper(this, GetService);

            // Only a starting generator; UpdateChartInternal reseeds it for every sample series.
            m_random = new Random();

            m_chart = new Chart();
            // The name "Area1" must stay in step with the string used by SetLegendInsidePlotArea.
            m_chart.ChartAreas.Add("Area1");
            m_chart.Dock = DockStyle.Fill;

            // The chart is a docked child, so resizing this control resizes the preview with it.
            Controls.Add(m_chart);
        }

        #endregion

        #region Private methods

        /// <summary>
        /// One resize raises both WidthChanged and HeightChanged, even when only one dimension
        /// changed.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);

            if (m_modelNotificationNeeded)
            {
                m_notifyHelper.SendEvent(WidthChanged, "Width");
                m_notifyHelper.SendEvent(HeightChanged, "Height");
            }
        }

        /// <summary>
        /// One move raises both LeftChanged and TopChanged, whichever coordinate changed.
        /// </summary>
        protected override void OnLocationChanged(EventArgs e)
        {
            base.OnLocationChanged(e);

            if (m_modelNotificationNeeded)
            {
                m_notifyHelper.SendEvent(LeftChanged, "Left");
                m_notifyHelper.SendEvent(TopChanged, "Top");
            }
        }

        /// <summary>
        /// Maps a model chart type to its base library series type, with Scatter drawn as Point;
        /// any value without a case leaves the current series untouched. Called by SetChartSubtype
        /// for the Plain subtype.
        /// </summary>
        private void SetChartType(Core.DesignerModel.Chart.ChartType chartType)
        {
            switch (chartType)
            {
                case ChartType.Area:
                    SetTypeForAllSeries(SeriesChartType.Area);
                    break;
                case ChartType.Bar:
                    SetTypeForAllSeries(SeriesChartType.Bar);
                    break;
                case ChartType.Bubble:
                    SetTypeForAllSeries(SeriesChartType.Bubble);
                    break;
                case ChartType.Column:
                    SetTypeForAllSeries(SeriesChartType.Column);
                    break;
                case ChartType.Doughnut:
                    SetTypeForAllSeries(SeriesChartType.Doughnut);
                    break;
                case ChartType.Line:
                    SetTypeForAllSeries(SeriesChartType.Line);
                    break;
                case ChartType.Pie:
                    SetTypeForAllSeries(SeriesChartType.Pie);
                    break;
                case ChartType.Scatter:
                    SetTypeForAllSeries(SeriesChartType.Point);
                    break;
                case ChartType.Stock:
                    SetTypeForAllSeries(SeriesChartType.Stock);
                    break;
            }
        }

        /// <summary>
        /// Interprets the subtype against the stored m_chartType; a pairing with no case, such as
        /// Smooth with Bar, leaves the series as they were. For example, Stacked with Column gives
        /// StackedColumn and PercentStacked with Area gives StackedArea100.
        /// </summary>
        private void SetChartSubtype(ChartSubType value)
        {
            switch (value)
            {
                case ChartSubType.Plain:
                    SetChartType(m_chartType);
                    break;
                // Candlestick applies only to Stock charts.
                case ChartSubType.Candlestick:
                    if (m_chartType == ChartType.Stock)
                        SetTypeForAllSeries(SeriesChartType.CandleStick);
                    break;
                // Only redraws pie or doughnut; the explosion itself comes from the
                // "Exploded=true" attribute that AddDataPoint puts on each point while this
                // subtype is set.
                case ChartSubType.Exploded:
                    if (m_chartType == ChartType.Pie)
                        SetTypeForAllSeries(SeriesChartType.Pie);
                    if (m_chartType == ChartType.Doughnut)
                        SetTypeForAllSeries(SeriesChartType.Doughnut);
                    break;
                // HighLowClose and OpenHighLowClose both use the Stock series type; AddDataPoint
                // tells them apart through the ShowOpenClose attribute.
                case ChartSubType.HighLowClose:
                    if (m_chartType == ChartType.Stock)
                        SetTypeForAllSeries(SeriesChartType.Stock);
                    break;
                case ChartSubType.OpenHighLowClose:
                    if (m_chartType == ChartType.Stock)
                        SetTypeForAllSeries(SeriesChartType.Stock);
                    break;
                // For both Line and Scatter charts this subtype draws a straight line.
                case ChartSubType.Line:
                    if (m_chartType == ChartType.Line)
                        SetTypeForAllSeries(SeriesChartType.Line);
                    else if (m_chartType == ChartType.Scatter)
                        SetTypeForAllSeries(SeriesChartType.Line);
                    break;
                // Smooth applies to Line charts and SmoothLine to Scatter charts, and both become
                // Spline.
                case ChartSubType.Smooth:
                    if (m_chartType == ChartType.Line)
                        SetTypeForAllSeries(SeriesChartType.Spline);
                    break;
                case ChartSubType.PercentStacked:
                    if (m_chartType == ChartType.Bar || m_chartType == ChartType.Column || m_chartType == ChartType.Area)
                    {
                        switch (m_chartType)
                        {
                            case ChartType.Bar:
                                SetTypeForAllSeries(SeriesChartType.StackedBar100);
                                break;
                            case ChartType.Column:
                                SetTypeForAllSeries(SeriesChartType.StackedColumn100);
                                break;
                            case ChartType.Area:
                                SetTypeForAllSeries(SeriesChartType.StackedArea100);
                                break;
                        }
                    }
                    break;
                case ChartSubType.SmoothLine:
                    if (m_chartType == ChartType.Scatter)
                        SetTypeForAllSeries(SeriesChartType.Spline);
                    break;
                case ChartSubType.Stacked:
                    if (m_chartType == ChartType.Bar || m_chartType == ChartType.Column || m_chartType == ChartType.Area)
                    {
                        switch (m_chartType)
                        {
                            case ChartType.Bar:
                                SetTypeForAllSeries(SeriesChartType.StackedBar);
                                break;
                            case ChartType.Column:
                                SetTypeForAllSeries(SeriesChartType.StackedColumn);
                                break;
                            case ChartType.Area:
                                SetTypeForAllSeries(SeriesChartType.StackedArea);
                                break;
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Sets the same chart type for all chart series. 
        /// </summary>
        private void SetTypeForAllSeries(SeriesChartType value)
        {
            // Discards and rebuilds both sample series with the new type, so any per-series
            // attributes or legend flags set earlier are not carried over.
            UpdateChartInternal(value);

            // Keeps only the first of the two series that UpdateChartInternal always builds, so
            // RemoveAt(1) always finds an index 1 here.
            if (value == SeriesChartType.Pie || value == SeriesChartType.Doughnut)
            {
                //Remove second series
                m_chart.Series.RemoveAt(1);
            }
            // Forces a repaint so the rebuilt series show at once.
            m_chart.Invalidate();
        }

        /// <summary>
        /// Writes a custom attribute string on each series that exists at call time; series created
        /// by a later rebuild start without it.
        /// </summary>
        private void SetValueForAllSeries(string property, string value)
        {
            foreach (Series series in m_chart.Series)
            {
                series[property] = value;
            }
        }

        /// <summary>
        /// Forwards the property change only while notifications are enabled.
        /// </summary>
        private void SendPropertyChangedEvent(PropertyChangedEventHandler handler, string propertyName)
        {
            if (m_modelNotificationNeeded)
                m_notifyHelper.SendEvent(handler, propertyName);
        }

        /// <summary>
        /// The first word of the position picks the docking side; the Right positions and any other
        /// value fall through to Right.
        /// </summary>
        private static LegendDocking GetDundasLegendDocking(LegendPosition position)
        {
            switch (position)
            {
                case LegendPosition.TopLeft:
                case LegendPosition.TopCenter:
                case LegendPosition.TopRight:
                    return LegendDocking.Top;
                case LegendPosition.LeftTop:
                case LegendPosition.LeftCenter:
                case LegendPosition.LeftBottom:
                    return LegendDocking.Left;
                case LegendPosition.BottomRight:
                case LegendPosition.BottomCenter:
                case LegendPosition.BottomLeft:
                    return LegendDocking.Bottom;
                default:
                    return LegendDocking.Right;
            }
        }

        /// <summary>
        /// The second word picks alignment along the docked side: Top or Left gives Near, Bottom or
        /// Right gives Far, and Center gives Center. For example, BottomRight docks Bottom with Far
        /// alignment, and LeftCenter docks Left with Center.
        /// </summary>
        private static StringAlignment GetDundasLegendAlignment(LegendPosition position)
        {
            switch (position)
            {
                case LegendPosition.RightTop:
                case LegendPosition.TopLeft:
                case LegendPosition.LeftTop:
                case LegendPosition.BottomLeft:
                    return StringAlignment.Near;
                case LegendPosition.TopRight:
                case LegendPosition.LeftBottom:
                case LegendPosition.RightBottom:
                case LegendPosition.BottomRight:
                    return StringAlignment.Far;
                default:
                    return StringAlignment.Center;
            }
        }

        /// <summary>
        /// Appends one random sample point labelled with the given category. Stock, CandleStick and
        /// Bubble points are added through Points.AddY and return early; Point and every other type
        /// fill the pre-built dataPoint, which is added at the end. The switch keys on the series'
        /// ChartType name string.
        /// </summary>
        private void AddDataPoint(Series series, string label)
        {
            Dundas.Charting.WinControl.DataPoint dataPoint = new Dundas.Charting.WinControl.DataPoint(series);

            switch (series.ChartType)
            {
                case "Stock":
                case "CandleStick":
                    // Each stock point carries four Y values: the larger draw first, the smaller
                    // second, and two more between them.
                    series.YValuesPerPoint = 4;
                    series.BorderWidth = 2;

                    // RandomNumber(0, 80) already returns whole numbers because the range exceeds
                    // 10, so the casts lose nothing.
                    int val1 = (int)RandomNumber(0, 80);
                    int val2 = (int)RandomNumber(0, 80);

                    // The swap makes val1 the larger value, giving Random.Next a valid range. For
                    // example, draws of 20 and 55 become 55 and 20, and val3 and val4 then fall in
                    // [20, 55); equal draws make both equal to that value.
                    if (val2 > val1)
                    {
                        int swap = val1;
                        val1 = val2;
                        val2 = swap;
                    }

                    int val3 = m_random.Next(val2, val1);
                    int val4 = m_random.Next(val2, val1);

                    series.Points.AddY(val1, val2, val3, val4);
                    series.Points[series.Points.Count - 1].AxisLabel = label;

                    // HighLowClose shows only the close mark and OpenHighLowClose shows both;
                    // other subtypes leave the attribute unset.
                    switch (m_chartSubType)
                    {
                        case ChartSubType.HighLowClose:
                            series["ShowOpenClose"] = "Close";
                            break;
                        case ChartSubType.OpenHighLowClose:
                            series["ShowOpenClose"] = "Both";
                            break;
                    }
                    return;
                case "Point":
                    // Scatter points get random X and Y values in the same 0 to 80 range.
                    dataPoint.SetValueXY(RandomNumber(0, 80), RandomNumber(0, 80));
                    break;
                case "Bubble":
                    // A bubble point holds its value plus a size from 1 to 9, since Next excludes
                    // the upper bound.
                    series.YValuesPerPoint = 2;
                    double val = RandomNumber(0, 80);
                    int size = m_random.Next(1, 10);

                    series.Points.AddY(val, size);
                    series.Points[series.Points.Count - 1].AxisLabel = label;
                    return;
                default:
                    double valY = RandomNumber(0, 80);
                    dataPoint.SetValueY(valY);
                    dataPoint.AxisLabel = label;
                    // Every point is marked exploded while the subtype is Exploded; otherwise the
                    // attribute string is emptied.
                    dataPoint.CustomAttributes = m_chartSubType == ChartSubType.Exploded ? "Exploded=true" : "";
                    break;
            }
            series.Points.Add(dataPoint);
        }

        /// <summary>
        /// Returns a value in [min, max), rounded to a whole number when the range is wider than 10
        /// and to one decimal otherwise. For example, a NextDouble of 0.4567 over 0 to 80 gives
        /// 36.536 and then 37, while over 0 to 5 it gives 2.2835 and then 2.3.
        /// </summary>
        private double RandomNumber(double min, double max)
        {
            double value = m_random.NextDouble() * (max - min) + min;
            return (max - min > 10) ? Math.Round(value) : Math.Round(value, 1);
        }

        /// <summary>
        /// Updates the chart series with the specified type.
        /// </summary>
        /// <param name="type">Type of the series.</param>
        private void UpdateChartInternal(SeriesChartType type)
        {
            // Fixed sample shape: two series times one group times five categories A to E, giving
            // ten points per rebuild.
            string[] seriesArray = { "Series1", "Series2" };
            string[] pointsArray = { "A", "B", "C", "D", "E" };
            string[] groupsArray = { "Group" };

            // Clearing the collection drops the old series along with any attributes set on them,
            // such as PointWidth.
            m_chart.Series.Clear();
            foreach (string s in seriesArray)
            {
                Series series = new Series(s);
                m_chart.Series.Add(series);
                series.Type = type;
                series.XValueType = ChartValueTypes.Auto;
                series.YValueType = ChartValueTypes.Auto;

                // Within one process the same name always yields the same seed, so rebuilding with
                // the same type reproduces the same sample values.
                m_random = new Random(s.GetHashCode());

                // The group array has one entry, so this loop runs once per series.
                foreach (string _ in groupsArray)
                {
                    for (int i = 0; i < pointsArray.Length; i++)
                    {
                        AddDataPoint(series, pointsArray[i]);
                    }
                }
            }
        }

        /// <summary>
        /// Raises a typed event only when notifications are enabled and at least one handler is
        /// attached.
        /// </summary>
        private void SendEvent<T>(EventHandler<T> handler, T args) where T : EventArgs
        {
            if (m_modelNotificationNeeded && null != handler)
                handler(this, args);
        }

        #endregion

        #region IReportItemView Members

        public event PropertyChangedEventHandler WidthChanged;
        public event PropertyChangedEventHandler LeftChanged;
        public event PropertyChangedEventHandler TopChanged;
        public event PropertyChangedEventHandler NameChanged;

        [NotifyParentProperty(true)]
        Dimension IReportItemView.Width
        {
            // Dimensions are held by m_notifyHelper rather than read from the control's bounds.
            get { return m_notifyHelper.Width; }
            set { m_notifyHelper.Width = value; }
        }

        Dimension IReportItemView.Left
        {
            get { return m_notifyHelper.Left; }
            set { m_notifyHelper.Left = value; }
        }

        Dimension IReportItemView.Top
        {
            get { return m_notifyHelper.Top; }
            set { m_notifyHelper.Top = value; }
        }

        /// <summary>
        /// Maps the interface name onto Control.Name.
        /// </summary>
        string IReportItemView.Name
        {
            get { return Name; }
            set { Name = value; }
        }

        #endregion

        #region IReportWidgetView Members

        public event PropertyChangedEventHandler ReportStyleChanged;

        /// <summary>
        /// Plain stored value; setting it does not restyle the preview.
        /// </summary>
        public StyleDescriptor ReportStyle { get; set; }

        [NotifyParentProperty(true)]
        Dimension IReportWidgetView.Height
        {
            get { return m_notifyHelper.Height; }
            set { m_notifyHelper.Height = value; }
        }

        public event PropertyChangedEventHandler HeightChanged;

        #endregion

        #region IChartReportItemView Members

        public event PropertyChangedEventHandler ChartTypeChanged;

        /// <summary>
        /// Setting the type only stores it and raises ChartTypeChanged; the preview changes only
        /// when ChartSubtype is set next, since SetChartSubtype reads the stored type.
        /// </summary>
        public ChartType ChartType
        {
            get { return m_chartType; }
            set
            {
                m_chartType = value;
                SendPropertyChangedEvent(ChartTypeChanged, "ChartType");
            }
        }

        public event PropertyChangedEventHandler ChartSubtypeChanged;

        public ChartSubType ChartSubtype
        {
            get { return m_chartSubType; }
            set
            {
                // Stored before SetChartSubtype runs, because AddDataPoint reads m_chartSubType
                // while the sample series are rebuilt.
                m_chartSubType = value;
                SetChartSubtype(value);
                SendPropertyChangedEvent(ChartSubtypeChanged, "ChartSubtype");
            }
        }

        #region IMemberTesterEvent
        public event PropertyChangedEventHandler PointWidthChanged;

        #region PointWidth

        /// <summary>
        /// Exposed as a percentage and stored as a fraction string in each series' "PointWidth"
        /// attribute, using the invariant culture. Reading "0.8" from the first series gives 80; no
        /// series or an unparsable value gives 100. Setting 80 writes "0.8"; zero or negative
        /// values are ignored, but the change event is still raised.
        /// </summary>
        public int PointWidth
        {
            get
            {
                double val;
                if (m_chart.Series.Count > 0 && double.TryParse(m_chart.Series[0]["PointWidth"], NumberStyles.Float, CultureInfo.InvariantCulture, out val))
                    return (int)Math.Round(val * 100);
                return 100;
            }
            set
            {
                if (value > 0)
                {
                    string width = (value / 100.0).ToString(CultureInfo.InvariantCulture);
                    SetValueForAllSeries("PointWidth", width);
                }
                SendPropertyChangedEvent(PointWidthChanged, "PointWidth");
            }
        }
        #endregion

        public event PropertyChangedEventHandler PaletteChanged;
        /// <summary>
        /// Converts between the model and library palette enums by member name, so Enum.Parse
        /// throws ArgumentException for any name the other enum does not define.
        /// </summary>
        ChartPalette IChartReportItemView.Palette
        {
            get
            {
                var res = (ChartPalette)Enum.Parse(typeof(ChartPalette), m_chart.Palette.ToString());
                return res;
            }
            set
            {
                var chartColorPalette = (ChartColorPalette)Enum.Parse(typeof(ChartColorPalette), value.ToString());
                m_chart.Palette = chartColorPalette;
                SendPropertyChangedEvent(PaletteChanged, "Palette");
            }
        }

        public event PropertyChangedEventHandler ChartElementOutputChanged;
        /// <summary>
        /// Stored only; it has no effect on the preview.
        /// </summary>
        public ChartElementOutput ChartElementOutput { get; set; }
        /// <summary>
        /// Same name-based conversion and event as the explicit IChartReportItemView.Palette.
        /// </summary>
        public ChartPalette Palette
        {
            get
            {
                var res = (ChartPalette)Enum.Parse(typeof(ChartPalette), m_chart.Palette.ToString());
                return res;
            }
            set
            {
                var chartColorPalette = (ChartColorPalette)Enum.Parse(typeof(ChartColorPalette), value.ToString());
                m_chart.Palette = chartColorPalette;
                SendPropertyChangedEvent(PaletteChanged, "Palette");
            }
        }

        #endregion
        #region ITitled Members

        public event PropertyChangedEventHandler TitleChanged;

        public void SetTitleCaption(string titleCaption)
        {
            // Sets the chart's Title value, which SetTitlePosition uses when it has to create the
            // first title entry.
            m_chart.Title = titleCaption;
        }
        public void SetTitlePosition(TitlePosition titlePosition)
        {
            // Ensures Titles has an entry so alignment can be set on Titles[0]; any other
            // TitlePosition value leaves the alignment as it was.
            if (m_chart.Titles.Count == 0)
                m_chart.Titles.Add(m_chart.Title);

            switch (titlePosition)
            {
                case TitlePosition.Near:
                    m_chart.Titles[0].Alignment = ContentAlignment.TopLeft;
                    break;
                case TitlePosition.Center:
                    m_chart.Titles[0].Alignment = ContentAlignment.TopCenter;
                    break;
                case TitlePosition.Far:
                    m_chart.Titles[0].Alignment = ContentAlignment.TopRight;
                    break;
            }
        }

        /// <summary>
        ///     Shows or hides legend.
        /// </summary>
        public void SetLegendVisible(bool isLegendVisible)
        {
            foreach (Series series in m_chart.Series)
            {
                // The flag is set per series, so series created by a later type or subtype rebuild
                // are new objects and do not get this value.
                series.ShowInLegend = isLegendVisible;
            }
        }
        public void SetLegendPosition(LegendPosition position)
        {
            // For example, LeftBottom docks the legend on the left with Far alignment.
            m_chart.Legend.Alignment = GetDundasLegendAlignment(position);
            m_chart.Legend.Docking = GetDundasLegendDocking(position);
        }
        public void SetLegendLayout(LegendLayout layout)
        {
            switch (layout)
            {
                case LegendLayout.Column:
                    m_chart.Legend.LegendStyle = LegendStyle.Column;
                    break;
                case LegendLayout.Row:
                    m_chart.Legend.LegendStyle = LegendStyle.Row;
                    break;
                case LegendLayout.Table:
                    m_chart.Legend.LegendStyle = LegendStyle.Table;
                    break;
                default:
                    // Any layout other than Column, Row or Table throws.
                    throw new ArgumentOutOfRangeException("layout");
            }
        }
        public void SetLegendInsidePlotArea(bool insidePlotArea)
        {
            // "Area1" must match the chart area added in the constructor; an empty name places the
            // legend outside the plot area.
            m_chart.Legend.InsideChartArea = insidePlotArea ? "Area1" : "";
        }
        #endregion
        #region IDataRegionView Members

        #region SeriesGrouping

        public event EventHandler<DataGroupingEventArgs<SeriesGrouping>> SeriesGroupingAdded;

        public event EventHandler<DataGroupingEventArgs<SeriesGrouping>> SeriesGroupingRemoved;

        public event EventHandler<DataGroupingEventArgs<SeriesGrouping>> SeriesGroupingChanged;

        /// <summary>
        ///     Calculates the series grouping
        ///     Adds grouping expression for series grouping.
        /// </summary>
        public void AddSeriesGrouping(int orderIdx, SeriesGrouping grouping)
        {
            // A grouping with static members returns early, raising no event and sending no
            // designer notification.
            if (grouping.StaticMembers.Count > 0)
                return;

            SendEvent(SeriesGroupingAdded,
                      new DataGroupingEventArgs<SeriesGrouping>(grouping, orderIdx));

            // The designer is notified only after listeners have handled the event.
            m_notifyHelper.NotifyDesigner("Groupings");
        }

        /// <summary>
        ///     Calculates the series grouping
        ///     Removesx grouping expressions for series grouping.
        /// </summary>
        public void RemoveSeriesGrouping(int orderIdx)
        {
            // The removal event carries a null grouping and only the position.
            SendEvent(SeriesGroupingRemoved,
                      new DataGroupingEventArgs<SeriesGrouping>(null, orderIdx));

            m_notifyHelper.NotifyDesigner("Groupings");

            // Runs after listeners have handled the removal, so the model lists it checks already
            // reflect it.
            RemoveDataSetNameIfNeeded();
        }

        /// <summary>
        ///     Removes expressions and adds new ones.
        /// </summary>
        public void ReplaceSeriesGrouping(int orderIdx, SeriesGrouping grouping)
        {
            SendEvent(SeriesGroupingChanged,
                      new DataGroupingEventArgs<SeriesGrouping>(grouping, orderIdx));

            m_notifyHelper.NotifyDesigner("Groupings");
        }

        #endregion SeriesGrouping

        #region CategoryGrouping

        public event EventHandler<DataGroupingEventArgs<CategoryGrouping>> CategoryGroupingAdded;

        public event EventHandler<DataGroupingEventArgs<CategoryGrouping>> CategoryGroupingRemoved;

        public event EventHandler<DataGroupingEventArgs<CategoryGrouping>> CategoryGroupingChanged;

        /// <summary>
        ///     Calculates the category grouping
        ///     Adds grouping expression for category grouping.
        /// </summary>
        public void AddCategoriesGrouping(int orderIdx, CategoryGrouping grouping)
        {
            // Unlike series groupings, category groupings are forwarded with no check on their
            // content.
            SendEvent(CategoryGroupingAdded,
                      new DataGroupingEventArgs<CategoryGrouping>(grouping, orderIdx));

            m_notifyHelper.NotifyDesigner("Categories");
        }

        /// <summary>
        ///     Calculates the category grouping
        ///     Removesx grouping expressions for category grouping.
        /// </summary>
        public void RemoveCategoriesGrouping(int orderIdx)
        {
            SendEvent(CategoryGroupingRemoved,
                      new DataGroupingEventArgs<CategoryGrouping>(null, orderIdx));

            m_notifyHelper.NotifyDesigner("Categories");

            // May clear DataSetName once nothing is left that binds the chart to a data set.
            RemoveDataSetNameIfNeeded();
        }

        /// <summary>
        ///     Removes expressions and adds new ones.
        /// </summary>
        public void ReplaceCategoriesGrouping(int orderIdx, CategoryGrouping grouping)
        {
            SendEvent(CategoryGroupingChanged,
                      new DataGroupingEventArgs<CategoryGrouping>(grouping, orderIdx));

            m_notifyHelper.NotifyDesigner("Categories");
        }
        #endregion

        #region ChartSeries

        public event EventHandler<ChartSeriesEventArgs> ChartSeriesAdded;

        public event EventHandler<ChartSeriesEventArgs> ChartSeriesRemoved;

        public event EventHandler<ChartSeriesEventArgs> ChartSeriesChanged;
        public event EventHandler<DataValueEventArgs> DataValueChanged;

        /// <summary>
        ///     Adds series expression.
        /// </summary>
        public void AddChartSeries(int orderIdx, ChartSeries series)
        {
            AddChartSeriesInternal(orderIdx, series);

            SendEvent(ChartSeriesAdded,
                      new ChartSeriesEventArgs(series, orderIdx));

            m_notifyHelper.NotifyDesigner("Series");
        }

        /// <summary>
        ///     Removesx series expressions.
        /// </summary>
        public void RemoveChartSeries(int orderIdx)
        {
            RemoveChartSeriesInternal(orderIdx);

            SendEvent(ChartSeriesRemoved,
                      new ChartSeriesEventArgs(null, orderIdx));

            m_notifyHelper.NotifyDesigner("Series");

            RemoveDataSetNameIfNeeded();
        }

        /// <summary>
        ///     Removes existing series expressions and adds new ones.
        /// </summary>
        public void ReplaceChartSeries(int orderIdx, ChartSeries series)
        {
            ReplaceChartSeriesInternal(orderIdx, series);

            SendEvent(ChartSeriesChanged,
                      new ChartSeriesEventArgs(series, orderIdx));

            m_notifyHelper.NotifyDesigner("Series");
        }

        public void SetDataValue(DataValue dataValue, int index)
        {
            // Only the index and data value vary; the first two constructor arguments are always
            // zero here.
            SendEvent(DataValueChanged, new DataValueEventArgs(0, 0, index, dataValue));

            m_notifyHelper.NotifyDesigner("Series");
        }

        #endregion

        /// <summary>
        ///     Model item.
        /// </summary>
        public ChartReportItem Model
        {
            get { return _chartReportItem; }
        }

        public ReportItem Item
        {
            get
            {
                return Model;
            }
            set
            {
                // The model item can be assigned only once; a second non-null assignment throws,
                // and a value that is not a ChartReportItem fails the cast.
                if (_chartReportItem != null)
                    throw new InvalidOperationException(Strings.ModelItemAlreadyAssigned);

                _chartReportItem = (ChartReportItem)value;
            }
        }

        /// <summary>
        /// Forces refresh of the chart data.
        /// </summary>
        public void RefreshChartData()
        {
            // Only sends the "Series" designer notification; no event is raised and the sample
            // data is not rebuilt.
            m_notifyHelper.NotifyDesigner("Series");
        }

        #endregion
        #region ReportItemDataSource

        #region DataSetName

        public event PropertyChangedEventHandler DataSetNameChanged;

        public string DataSetName
        {
            get { return m_dataSetName; }
            set
            {
                m_dataSetName = value;

                // The change event is raised on every set, even when the name is unchanged.
                if (m_modelNotificationNeeded)
                    m_notifyHelper.SendEvent(DataSetNameChanged, "DataSetName");
            }
        }

        #endregion DataSetName
        #endregion ReportItemDataSource

        public bool IsSelected
        {
            get
            {
                IDesignerHost host = GetService(typeof(IDesignerHost)) as IDesignerHost;
                // With no designer host or chart designer, the chart counts as selected.
                if (host == null) return true;

                ReportChartDesigner designer = host.GetDesigner(this) as ReportChartDesigner;
                if (designer == null) return true;

                // The chart itself counts as selected only while no glyph button inside it is
                // selected. Without glyphs (Mono's surface has no BehaviorService, so GetGlyphs never
                // runs and there is no manager) nothing inside it can be selected.
                return designer.GlyphManager == null || designer.GlyphManager.SelectedButton == null;
            }
        }

        #region IMemberTester members
        public void DeleteSelectedData()
        {
            IDesignerHost host = GetService(typeof(IDesignerHost)) as IDesignerHost;
            // With no designer host or chart designer there is nothing to delete, so the call
            // returns quietly.
            if (host == null) return;

            ReportChartDesigner designer = host.GetDesigner(this) as ReportChartDesigner;
            if (designer == null) return;

            designer.GlyphManager.RemoveSelectedData();
        }


        #endregion IMemberTester members

        #region Model

        #region Series

        public IList<ChartSeries> Series
        {
            get
            {
                // Series, Categories and Groupings all return null until a model item is assigned
                // through Item.
                return _chartReportItem == null ? null : _chartReportItem.ChartData;
            }
        }

        #endregion Series

        #region Categories

        public IList<CategoryGrouping> Categories
        {
            get
            {
                return _chartReportItem == null ? null : _chartReportItem.CategoryGroupings;
            }
        }

        #endregion Categories

        #region Groupings

        public IList<SeriesGrouping> Groupings
        {
            get
            {
                return _chartReportItem == null ? null : _chartReportItem.SeriesGroupings;
            }
        }

        #endregion Groupings
        #endregion Model
        #region Private helpers

        private void AddChartSeriesInternal(int orderIdx, ChartSeries series)
        {
        }

        private void RemoveChartSeriesInternal(int orderIdx)
        {
        }

        private void ReplaceChartSeriesInternal(int orderIdx, ChartSeries series)
        {
        }

        private void RemoveDataSetNameIfNeeded()
        {
            // Clears the name when no model is assigned or when series, categories and groupings
            // are all empty; for example, removing the last category while one series remains
            // keeps the name. The DataSetName setter then raises DataSetNameChanged.
            if (Series == null || (Series.Count == 0 && Categories.Count == 0 && Groupings.Count == 0))
                DataSetName = string.Empty;
        }
        #endregion

        public bool InitializationInDesignerCompleted
        {
            get { return m_isInitialized; }
            set { m_isInitialized = value; }
        }

        /// <summary>
        /// Enables or disables all model proxy event notification mechanism.
        /// </summary>
        public bool ModelNotificationNeeded
        {
            get { return m_modelNotificationNeeded; }
            set { m_modelNotificationNeeded = value; }
        }
        #endregion
        #region IReportItemControl members
        #endregion IReportItemControl members
    }
}
