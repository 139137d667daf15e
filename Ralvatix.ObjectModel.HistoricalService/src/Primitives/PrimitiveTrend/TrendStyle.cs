/*
 * Holds the display settings of a trend chart: its time window, value range, time and value axes,
 * grid, limit lines, pens and point markers. The lower-left and upper-right corner points are kept
 * in step with the window rectangle of a TrendCoordMap. Every corner setter rebuilds that
 * rectangle, and the public time and value setters move the corners through those setters. Most
 * setters that change the window, label layout or formats raise DimensionsChanged. Colours, pens
 * and the grid border raise nothing. State is saved and restored in two ways: as named
 * ISerializable entries, or as a version 5 custom stream that must be written and read in one
 * fixed order. Clone gives the copy its own clones of the reference-type members.
 */
using System.Runtime.Serialization;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Security.Permissions;

using Ralvatix.ObjectModel.HistoricalService.Primitives.PrimitiveTrend.Chart;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend.Limits;
using System;
using Ralvatix.ObjectModel.HistoricalService.Primitives.PrimitiveTrend.StyleParams;
using Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend;

namespace Ralvatix.ObjectModel.HistoricalService.Primitives.PrimitiveTrend
{
    [Serializable]
    internal class TrendStyle : IPenCommonStyle, ISerializable, ICustomSerializable, ICloneable
    {
        #region Constants
        public const PenShowMode DefaultPenShowMode = PenShowMode.AllPens;
        public const bool DefaultIsLightPenSet = false;
        /// <summary>
        /// The width is counted in units of DefaultTimeTypeMode. With Seconds this gives 120 units,
        /// which is 120 × 10,000,000 = 1,200,000,000 ticks, or two minutes.
        /// </summary>
        public const long DefaultTimeWindowWidthInSeconds = 2 * 60;
        public const int TimeAxisWidthMax = 10000;
        public const int TimeAxisWidthMin = 1;
        public const int DefaultReferencePointCount = 80;
        public const TrendTimeFormat DefaultTimeFormat1 = TrendTimeFormat.LongTime;
        public const TrendTimeFormat DefaultTimeFormat2 = TrendTimeFormat.DayMonth;

        public const TimeTypeMode DefaultTimeTypeMode = TimeTypeMode.Seconds;

        public const bool DefaultAutoScale = false;
        /// <summary>
        /// A numeric format string. It is also used when a saved ValueFormat is missing, in either
        /// deserialization path.
        /// </summary>
        public const string DefaultValueFormat = "00.0";

        /// <summary>
        /// Percentage of the time window by which UpdateDrawingTime shifts the right edge. The
        /// TimeOffset setter accepts 0 to 100.
        /// </summary>
        public const int TimeOffsetDefault = 0;
        #endregion

        #region Fields
        /// <summary>
        /// Maps the window rectangle, with time in ticks and value as a double, onto the viewport
        /// rectangle. The corner points below are derived from it after deserialization.
        /// </summary>
        private TrendCoordMap m_coordMap = new TrendCoordMap();

        /// <summary>
        /// The corner points are not saved. Both deserialization constructors rebuild them from the
        /// saved window rectangle through UpdateBoundsByCoordMap.
        /// </summary>
        [NonSerialized]
        private PointT m_lowerPoint;   //нижняя левая точка
        [NonSerialized]
        private PointT m_upperPoint;   //верхняя правая точка

        // properties
        private PenShowMode m_penShowMode = PenShowMode.AllPens;
        private int m_shownPenIndex;

        private bool m_showPointsInGroupMode;
        private bool m_showPointsInSingleMode = true;
        private TrendPointStyle m_trendPointStyle = new TrendPointStyle();


        /// <summary>
        /// Default limit lines: blue for the scale limits, red for the alarm limits and yellow for
        /// the warning limits. All are one pixel wide and solid.
        /// </summary>
        private LimitDataSetEx<LineStyle> m_limits = new LimitDataSetEx<LineStyle>
        {
            HighScaleLimit = new LineStyle(Color.Blue, 1, DashStyle.Solid),
            HighAlarmLimit = new LineStyle(Color.Red, 1, DashStyle.Solid),
            HighWarningLimit = new LineStyle(Color.Yellow, 1, DashStyle.Solid),
            LowWarningLimit = new LineStyle(Color.Yellow, 1, DashStyle.Solid),
            LowAlarmLimit = new LineStyle(Color.Red, 1, DashStyle.Solid),
            LowScaleLimit = new LineStyle(Color.Blue, 1, DashStyle.Solid),
        };


        // drawing
        private bool m_isLightPenSet = DefaultIsLightPenSet;
        /// <summary>
        /// The right time edge of the window when the time axis is not in Manual adjustment. It is
        /// stored as given, and UpdateDrawingTime produces UTC values.
        /// </summary>
        private DateTime m_drawingTime = DateTime.UtcNow;
        private LineStyle m_lightPen = new LineStyle(
            Color.Black, 1, DashStyle.Solid);

        private float m_gridBorderWidth = 1;
        private Color m_gridBorderColor = Color.Black;
        private Color m_gridBackColor = Color.Transparent;
        private LineStyle m_gridLine = new LineStyle(
            Color.Black, 1, DashStyle.Solid);

        private AxisStyle m_timeAxis = new AxisStyle();

        /// <summary>
        /// A count of m_timeTypeMode units, not of seconds. The width in ticks is always this value
        /// times GetTicksCount(m_timeTypeMode).
        /// </summary>
        private long m_timeWindowWidthInUnit = DefaultTimeWindowWidthInSeconds;
        private TimeTypeMode m_timeTypeMode = DefaultTimeTypeMode;
        private int m_referencePointCount = DefaultReferencePointCount;


        private TrendTimeFormat m_timeFormat1 = DefaultTimeFormat1;
        private TrendTimeFormat m_timeFormat2 = DefaultTimeFormat2;

        private AxisStyle m_valueAxis = new AxisStyle();
        /// <summary>
        /// The configured value range, kept apart from m_lowerPoint.Y and m_upperPoint.Y, which
        /// hold the range currently shown. Non-Manual value adjustment copies these two into the
        /// corners.
        /// </summary>
        private double m_lowerValue;
        private double m_upperValue = 100;

        private bool m_autoScale = true;

        private string m_valueFormat = DefaultValueFormat;

        int m_timeOffset = TimeOffsetDefault;

        /// <summary>
        /// Raised after changes that affect layout or the visible window. Clone clears it so that a
        /// copy never notifies the subscribers of the original.
        /// </summary>
        public event EventHandler DimensionsChanged;
        #endregion

        #region Constructors
        /// <summary>
        /// Builds the initial window ending at the current UTC time. With the defaults the time
        /// edges run from now minus 1,200,000,000 ticks to now, and the value edges from 0 to 100.
        /// The coordinate map is then built from these corners.
        /// </summary>
        public TrendStyle()
        {
            m_lowerPoint.X = m_drawingTime.Ticks - m_timeWindowWidthInUnit * GetTicksCount(m_timeTypeMode);
            m_upperPoint.X = m_drawingTime.Ticks;

            m_lowerPoint.Y = m_lowerValue;
            m_upperPoint.Y = m_upperValue;

            this.UpdateCoordMapByBounds();
        }
        #endregion

        #region Internal
        /// <summary>
        /// Exposes the map only through its mapping interface, so callers cannot replace it. The
        /// corner setters below are the way to move its window.
        /// </summary>
        internal ITrendCoordMapping CoordMap
        {
            get { return m_coordMap; }
        }

        /// <summary>
        /// Passes straight through to the map's viewport. It leaves the corner points alone and
        /// raises no event.
        /// </summary>
        internal RectangleF PlotViewport
        {
            get 
            { 
                return m_coordMap.ViewportRect; 
            }
            set 
            { 
                m_coordMap.ViewportRect = value; 
            }
        }

        /// <summary>
        /// Each of the four corner setters changes one component and rebuilds the map's window
        /// rectangle at once, so the map never lags the points. None of them raises
        /// DimensionsChanged; the public setters that call them do that.
        /// </summary>
        internal long LowerTimeCoord
        {
            get 
            {
                return m_lowerPoint.X; 
            }
            set 
            { 
                m_lowerPoint.X = value;
                this.UpdateCoordMapByBounds();
            }
        }

        internal long UpperTimeCoord
        {
            get 
            {
                return m_upperPoint.X; 
            }
            set 
            {
                m_upperPoint.X = value;
                this.UpdateCoordMapByBounds();
            }
        }

        internal double LowerValueCoord
        {
            get 
            {
                return m_lowerPoint.Y; 
            }
            set 
            {
                m_lowerPoint.Y = value;
                this.UpdateCoordMapByBounds();
            }
        }

        internal double UpperValueCoord
        {
            get 
            {
                return m_upperPoint.Y; 
            }
            set 
            { 
                m_upperPoint.Y = value;
                this.UpdateCoordMapByBounds();
            }
        }

        /// <summary>
        /// The window rectangle as the map holds it, with its origin at the left time edge and the
        /// top value edge.
        /// </summary>
        internal RectangleT PlotWindow
        {
            get { return m_coordMap.WindowRect; }
        }
        #endregion

        #region Public
        #region Properties
        public PenShowMode PenShowMode
        {
            get
            {
                return m_penShowMode;
            }
            set
            {
                m_penShowMode = value;
            }
        }

        public int ShownPenIndex
        {
            get
            {
                return m_shownPenIndex;
            }
            set
            {
                m_shownPenIndex = value;
            }
        }

        public bool ShowPointsInGroupMode
        {
            get
            {
                return m_showPointsInGroupMode;
            }
            set
            {
                m_showPointsInGroupMode = value;
            }
        }

        public bool ShowPointsInSingleMode
        {
            get
            {
                return m_showPointsInSingleMode;
            }
            set
            {
                m_showPointsInSingleMode = value;
            }
        }

        /// <summary>
        /// Has no setter, so callers work on the returned instance. Clone gives each copy its own
        /// clone.
        /// </summary>
        public TrendPointStyle TrendPointStyle
        {
            get
            {
                return m_trendPointStyle;
            }
        }


        public LimitDataSetEx<LineStyle> Limits
        {
            get
            {
                return m_limits;
            }
        }

        public bool IsLightPenSet
        {
            get
            {
                return m_isLightPenSet;
            }
            set
            {
                m_isLightPenSet = value;
            }
        }

        /// <summary>
        /// Moves the time window so that it ends at this moment and keeps its current width. A
        /// value outside the fixed range passed to Constraints.CheckBounds is rejected before any
        /// state changes.
        /// </summary>
        public DateTime DrawingTime
        {
            get
            {
                return m_drawingTime;
            }
            set
            {
                Constraints.CheckBounds(value, new DateTime(1980, 1, 1), new DateTime(2999, 1, 1), "DrawingTime");

                m_drawingTime = value;

                // The right edge is set first because the left edge is computed from it. Each
                // assignment rebuilds the map, so the map changes twice here.
                this.UpperTimeCoord = m_drawingTime.Ticks;
                this.LowerTimeCoord = this.UpperTimeCoord - m_timeWindowWidthInUnit * GetTicksCount(m_timeTypeMode);

                this.RaiseDimensionsChangedEvent();
            }
        }

        public LineStyle LightPen
        {
            get
            {
                return m_lightPen;
            }
        }

        public float GridBorderWidth
        {
            get
            {
                return m_gridBorderWidth;
            }
            set
            {
                m_gridBorderWidth = value;
            }
        }

        public Color GridBorderColor
        {
            get
            {
                return m_gridBorderColor;
            }
            set
            {
                m_gridBorderColor = value;
            }
        }

        public Color GridBackColor
        {
            get
            {
                return m_gridBackColor;
            }
            set
            {
                m_gridBackColor = value;
            }
        }

        public LineStyle GridLine
        {
            get
            {
                return m_gridLine;
            }
            set
            {
                m_gridLine = value;
            }
        }

        /// <summary>
        /// Setting the current value again returns early, with no event. Switching to a non-Manual
        /// mode snaps the time window back to its full width ending at DrawingTime. Switching to
        /// Manual keeps whatever edges are current.
        /// </summary>
        public AxisScaleAdjustment TimeAxisScaleAdjustment
        {
            get
            {
                return m_timeAxis.ScaleAdjustment;
            }
            set
            {
                if (m_timeAxis.ScaleAdjustment == value)
                    return;

                m_timeAxis.ScaleAdjustment = value;

                if (m_timeAxis.ScaleAdjustment != AxisScaleAdjustment.Manual)
                {
                    long window = m_timeWindowWidthInUnit * GetTicksCount(m_timeTypeMode);

                    this.LowerTimeCoord = m_drawingTime.Ticks - window;
                    this.UpperTimeCoord = m_drawingTime.Ticks;
                }

                RaiseDimensionsChangedEvent();
            }
        }

        /// <summary>
        /// Keeps the right time edge fixed and moves the left one. For example, 5 in Minutes mode
        /// places the left edge 5 × 600,000,000 = 3,000,000,000 ticks before the right edge. The
        /// value is not range-checked, so zero makes both edges equal.
        /// </summary>
        public long TimeWindowWidthInUnit
        {
            get
            {
                return m_timeWindowWidthInUnit;
            }
            set
            {
                m_timeWindowWidthInUnit = value;
                this.LowerTimeCoord = this.UpperTimeCoord - m_timeWindowWidthInUnit * GetTicksCount(m_timeTypeMode);
                RaiseDimensionsChangedEvent();
            }
        }

        /// <summary>
        /// Changing the unit reinterprets the stored count rather than converting it. A width of
        /// 120 in Seconds is two minutes; after switching to Minutes it becomes 120 minutes, and
        /// the left edge moves to match.
        /// </summary>
        public TimeTypeMode TimeTypeMode
        {
            get
            {
                return m_timeTypeMode;
            }
            set
            {
                m_timeTypeMode = value;
                this.LowerTimeCoord = this.UpperTimeCoord - m_timeWindowWidthInUnit * GetTicksCount(m_timeTypeMode);
                this.RaiseDimensionsChangedEvent();
            }
        }

        /// <summary>
        /// Returns the length of one unit in ticks, where one second is 10,000,000 ticks. A minute
        /// is 600,000,000, an hour 36,000,000,000 and a day 864,000,000,000. Any other enum value
        /// throws ArgumentOutOfRangeException, so an unrecognised deserialized mode fails the first
        /// time it is used.
        /// </summary>
        private static long GetTicksCount(TimeTypeMode mode)
        {
            switch (mode)
            {
                case TimeTypeMode.Seconds:
                    return TimeSpan.TicksPerSecond;
                case TimeTypeMode.Minutes:
                    return TimeSpan.TicksPerSecond * 60;
                case TimeTypeMode.Hours:
                    return TimeSpan.TicksPerSecond * 60 * 60;
                case TimeTypeMode.Days:
                    return TimeSpan.TicksPerSecond * 60 * 60 * 24;
                default: throw new ArgumentOutOfRangeException("mode");
            }
        }

        /// <summary>
        /// The configured window length, not the span between the current corners. The two differ
        /// after manual panning or zooming.
        /// </summary>
        internal TimeSpan TimeWindowWidth
        {
            get
            {
                return new TimeSpan(this.m_timeWindowWidthInUnit * GetTicksCount(m_timeTypeMode));
            }
        }

        public int ReferencePointCount
        {
            get
            {
                return m_referencePointCount;
            }
            set
            {
                m_referencePointCount = value;
            }
        }

        /// <summary>
        /// Stored on the time axis style. DimensionsChanged is raised only while the time axis is
        /// in Manual adjustment.
        /// </summary>
        public int VerticalGridlineCount
        {
            get
            {
                return m_timeAxis.GridlineCount;
            }
            set
            {
                m_timeAxis.GridlineCount = value;

                if (m_timeAxis.ScaleAdjustment == AxisScaleAdjustment.Manual)
                {
                    this.RaiseDimensionsChangedEvent();
                }
            }
        }

        public int TimeAxisLabelCount
        {
            get
            {
                return m_timeAxis.LabelCount;
            }
            set
            {
                m_timeAxis.LabelCount = value;

                if (m_timeAxis.ScaleAdjustment == AxisScaleAdjustment.Manual)
                {
                    this.RaiseDimensionsChangedEvent();
                }
            }
        }

        public Color TimeAxisLabelColor
        {
            get
            {
                return m_timeAxis.LabelColor;
            }
            set
            {
                m_timeAxis.LabelColor = value;
            }
        }

        public Font TimeAxisLabelFont
        {
            get
            {
                return m_timeAxis.LabelFont;
            }
            set
            {
                m_timeAxis.LabelFont = value;
                RaiseDimensionsChangedEvent();
            }
        }

        public AxisLabelAlignments TimeAxisLabelAlignment
        {
            get
            {
                return m_timeAxis.LabelAlignment;
            }
            set
            {
                m_timeAxis.LabelAlignment = value;
                RaiseDimensionsChangedEvent();
            }
        }

        public TrendTimeFormat TimeFormat1
        {
            get
            {
                return m_timeFormat1;
            }
            set
            {
                m_timeFormat1 = value;
                RaiseDimensionsChangedEvent();
            }
        }

        public TrendTimeFormat TimeFormat2
        {
            get
            {
                return m_timeFormat2;
            }
            set
            {
                m_timeFormat2 = value;
                RaiseDimensionsChangedEvent();
            }
        }

        /// <summary>
        /// Formats the enum through a new TrendTimeFormatConverter on every read.
        /// </summary>
        public string StringTimeFormat1
        {
            get
            {
                return new TrendTimeFormatConverter().ConvertToString(m_timeFormat1);
            }
        }

        public string StringTimeFormat2
        {
            get
            {
                return new TrendTimeFormatConverter().ConvertToString(m_timeFormat2);
            }
        }


        /// <summary>
        /// Setting the current value again returns early, with no event. Switching to a non-Manual
        /// mode resets the shown value range to the configured LowerValue and UpperValue.
        /// </summary>
        public AxisScaleAdjustment ValueAxisScaleAdjustment
        {
            get 
            { 
                return m_valueAxis.ScaleAdjustment; 
            }
            set
            {
                if (m_valueAxis.ScaleAdjustment == value)
                    return;

                m_valueAxis.ScaleAdjustment = value;

                if (m_valueAxis.ScaleAdjustment != AxisScaleAdjustment.Manual)
                {
                    this.LowerValueCoord = m_lowerValue;
                    this.UpperValueCoord = m_upperValue;
                }

                RaiseDimensionsChangedEvent();
            }
        }

        /// <summary>
        /// Updates both the configured lower value and the shown bottom edge, whatever the
        /// adjustment mode. UpperValue does the same for the top edge.
        /// </summary>
        public double LowerValue
        {
            get
            {
                return m_lowerValue;
            }
            set
            {
                m_lowerValue = value;
                this.LowerValueCoord = m_lowerValue;
                RaiseDimensionsChangedEvent();
            }
        }

        public double UpperValue
        {
            get
            {
                return m_upperValue;
            }
            set
            {
                m_upperValue = value;
                this.UpperValueCoord = m_upperValue;
                RaiseDimensionsChangedEvent();
            }
        }

        /// <summary>
        /// Unlike VerticalGridlineCount and ValueAxisLabelCount, this setter never raises
        /// DimensionsChanged.
        /// </summary>
        public int HorizontalGridlineCount
        {
            get
            {
                return m_valueAxis.GridlineCount;
            }
            set
            {
                m_valueAxis.GridlineCount = value;
            }
        }

        public int ValueAxisLabelCount
        {
            get
            {
                return m_valueAxis.LabelCount;
            }
            set
            {
                m_valueAxis.LabelCount = value;

                if (m_valueAxis.ScaleAdjustment == AxisScaleAdjustment.Manual)
                {
                    this.RaiseDimensionsChangedEvent();
                }
            }
        }

        public Color ValueAxisLabelColor
        {
            get
            {
                return m_valueAxis.LabelColor;
            }
            set
            {
                m_valueAxis.LabelColor = value;
            }
        }

        public Font ValueAxisLabelFont
        {
            get
            {
                return m_valueAxis.LabelFont;
            }
            set
            {
                m_valueAxis.LabelFont = value;
                RaiseDimensionsChangedEvent();
            }
        }

        public AxisLabelAlignments ValueAxisLabelAlignment
        {
            get
            {
                return m_valueAxis.LabelAlignment;
            }
            set
            {
                m_valueAxis.LabelAlignment = value;
                RaiseDimensionsChangedEvent();
            }
        }

        /// <summary>
        /// The event is raised only when the flag actually changes.
        /// </summary>
        public bool AutoScale
        {
            get
            {
                return m_autoScale;
            }
            set
            {
                if (value == m_autoScale)
                    return;

                m_autoScale = value;
                RaiseDimensionsChangedEvent();
            }
        }

        /// <summary>
        /// Compared as strings, and the event is raised only on a change. The new format is not
        /// validated here.
        /// </summary>
        public string ValueFormat
        {
            get
            {
                return m_valueFormat;
            }
            set
            {
                if (value == m_valueFormat)
                    return;
                m_valueFormat = value;
                RaiseDimensionsChangedEvent();
            }
        }

        /// <summary>
        /// An unchanged value returns before the bounds check. A new value must be within 0 to 100
        /// inclusive or CheckBounds rejects it.
        /// </summary>
        public int TimeOffset
        {
            get
            {
                return m_timeOffset;
            }
            set
            {
                if (value == m_timeOffset)
                    return;
                Constraints.CheckBounds(value, 0, 100, "value");
                m_timeOffset = value;
                RaiseDimensionsChangedEvent();
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Places the right edge TimeOffset percent of the window after the given time, so the
        /// newest data sits that far in from the edge. For example, a 1,200,000,000-tick window
        /// with offset 10 adds 120,000,000 ticks, or 12 seconds. The product is computed in float,
        /// so very wide windows are rounded to float precision. The result is always marked UTC,
        /// and the DrawingTime setter moves the window and raises the event.
        /// </summary>
        public void UpdateDrawingTime(DateTime time)
        {
            long window = m_timeWindowWidthInUnit * GetTicksCount(m_timeTypeMode);
            this.DrawingTime = new DateTime(time.Ticks + (long)((float)window * (float)m_timeOffset / 100.0f), DateTimeKind.Utc);
        }
        #endregion

        #endregion    //Public

        #region Private
        /// <summary>
        /// Reads the corners back from the map. The left time edge and top value edge come from the
        /// origin. The bottom edge is the origin Y minus the extent height, and the right edge is
        /// the origin X plus the extent width.
        /// </summary>
        private void UpdateBoundsByCoordMap()
        {
            m_lowerPoint.X = m_coordMap.WindowOrg.X;
            m_lowerPoint.Y = m_coordMap.WindowOrg.Y - m_coordMap.WindowExt.Height;

            m_upperPoint.X = m_coordMap.WindowOrg.X + m_coordMap.WindowExt.Width;
            m_upperPoint.Y = m_coordMap.WindowOrg.Y;
        }

        /// <summary>
        /// Builds the rectangle from the left time edge and the top value edge, sized by the two
        /// spans. For example, time 0 to 1,200,000,000 and value 0 to 100 give (0, 100,
        /// 1,200,000,000, 100). UpdateBoundsByCoordMap then recovers a bottom edge of 100 − 100 =
        /// 0.
        /// </summary>
        private void UpdateCoordMapByBounds()
        {
            m_coordMap.WindowRect = new RectangleT(m_lowerPoint.X, m_upperPoint.Y,
                                                    m_upperPoint.X - m_lowerPoint.X,
                                                    m_upperPoint.Y - m_lowerPoint.Y);
        }


        /// <summary>
        /// Invoked only when there are subscribers, always with EventArgs.Empty.
        /// </summary>
        private void RaiseDimensionsChangedEvent()
        {
            if (DimensionsChanged != null)
            {
                DimensionsChanged(this, EventArgs.Empty);
            }
        }
        #endregion Private
        #region ISerializable Members
        /// <summary>
        /// Restores state from the named entries written by GetObjectData. The map is restored
        /// first so that the corner points can be derived from its window rectangle.
        /// </summary>
        protected TrendStyle(SerializationInfo info, StreamingContext context)
        {
            //CoordMap
            m_coordMap = new TrendCoordMap();
            m_coordMap.ViewportRect = (RectangleF)info.GetValue("CoordMap.ViewportRect",
                                                                typeof(RectangleF));

            m_coordMap.WindowRect = (RectangleT)info.GetValue("CoordMap.WindowRect",
                                                                typeof(RectangleT));
            UpdateBoundsByCoordMap();



            m_penShowMode = (PenShowMode)info.GetValue("PenShowMode", typeof(PenShowMode));
            m_shownPenIndex = info.GetInt32("ShownPenIndex");

            m_showPointsInGroupMode = info.GetBoolean("ShowPointsInGroupMode");
            m_showPointsInSingleMode = info.GetBoolean("ShowPointsInSingleMode");
            m_trendPointStyle = (TrendPointStyle)info.GetValue("TrendPointStyle", typeof(TrendPointStyle));


            m_limits = (LimitDataSetEx<LineStyle>)info.GetValue("Limits", typeof(LimitDataSetEx<LineStyle>));


            m_isLightPenSet = info.GetBoolean("IsLightPenSet");
            m_drawingTime = (DateTime)info.GetValue("DrawingTime", typeof(DateTime));


            m_lightPen = (LineStyle)info.GetValue("LightPen", typeof(LineStyle));


            m_gridBorderWidth = info.GetSingle("GridBorderWidth");
            m_gridBorderColor = (Color)info.GetValue("GridBorderColor", typeof(Color));
            m_gridBackColor = (Color)info.GetValue("GridBackColor", typeof(Color));
            m_gridLine = (LineStyle)info.GetValue("GridLine", typeof(LineStyle));


            m_timeAxis = (AxisStyle)info.GetValue("TimeAxisStyle", typeof(AxisStyle));

            // The key still says seconds, but the value is a count of the units given by
            // TimeTypeMode.
            m_timeWindowWidthInUnit = info.GetInt64("TimeWindowWidthInSeconds");
            // TimeTypeMode, TimeOffset, AutoScale and ValueFormat are optional and fall back to
            // Seconds, TimeOffsetDefault, false and DefaultValueFormat. Every other key must be
            // present or the read fails.
            m_timeTypeMode = SerializationUtilities.IsValueExists(info, "TimeTypeMode") ? (TimeTypeMode)info.GetInt32("TimeTypeMode") : TimeTypeMode.Seconds;
            m_referencePointCount = info.GetInt32("ReferencePointCount");
            m_timeFormat1 = (TrendTimeFormat)info.GetValue("TimeFormat1", typeof(TrendTimeFormat));
            m_timeFormat2 = (TrendTimeFormat)info.GetValue("TimeFormat2", typeof(TrendTimeFormat));
            m_timeOffset = SerializationUtilities.IsValueExists(info, "TimeOffset") ? info.GetInt32("TimeOffset") : TimeOffsetDefault;

            m_valueAxis = (AxisStyle)info.GetValue("ValueAxisStyle", typeof(AxisStyle));
            m_lowerValue = info.GetDouble("LowerValue");
            m_upperValue = info.GetDouble("UpperValue");
            m_autoScale = SerializationUtilities.IsValueExists("AutoScale", info) && info.GetBoolean("AutoScale");
            m_valueFormat = SerializationUtilities.IsValueExists("ValueFormat", info) ?
                info.GetString("ValueFormat") : DefaultValueFormat;
        }

        /// <summary>
        /// Reads the custom stream in exactly the order Serialize writes it. Version 2 adds
        /// TimeTypeMode right after the version number, 3 adds AutoScale, 4 adds ValueFormat, and 5
        /// adds TimeOffset between TimeFormat2 and the value axis. A version below 2 reads the base
        /// layout.
        /// </summary>
        public TrendStyle(ICustomDeserializer deserializer)
        {
            int version = deserializer.ReadInt32();
            // Streams newer than the version 5 layout are refused instead of being misread.
            if (version > 5)
                throw new NotSupportedException();
            this.m_timeTypeMode = version >= 2 ? (TimeTypeMode)deserializer.ReadInt32() : TimeTypeMode.Seconds;
            this.m_coordMap = new TrendCoordMap();
            float viewPortX = deserializer.ReadSingle();
            float viewPortY = deserializer.ReadSingle();
            float viewPortWidth = deserializer.ReadSingle();
            float viewPortHeight = deserializer.ReadSingle();
            this.m_coordMap.ViewportRect = new RectangleF(viewPortX, viewPortY, viewPortWidth, viewPortHeight);
            long windowX = deserializer.ReadInt64();
            double windowY = deserializer.ReadDouble();
            long windowWidth = deserializer.ReadInt64();
            double windowHeight = deserializer.ReadDouble();
            this.m_coordMap.WindowRect = new RectangleT(windowX, windowY, windowWidth, windowHeight);
            // The corners must be derived after both map rectangles are set, because they are not
            // stored in the stream.
            this.UpdateBoundsByCoordMap();
            this.m_penShowMode = (PenShowMode)deserializer.ReadInt32();
            this.m_shownPenIndex = deserializer.ReadInt32();
            this.m_showPointsInGroupMode = deserializer.ReadBoolean();
            this.m_showPointsInSingleMode = deserializer.ReadBoolean();
            this.m_trendPointStyle = new TrendPointStyle(deserializer);
            this.m_limits = new LimitDataSetEx<LineStyle>(deserializer);
            this.m_isLightPenSet = deserializer.ReadBoolean();
            // DrawingTime is stored with ToBinary, so it is read back with FromBinary to keep its
            // DateTimeKind.
            this.m_drawingTime = DateTime.FromBinary(deserializer.ReadInt64());
            this.m_lightPen = new LineStyle(deserializer);
            this.m_gridBorderWidth = deserializer.ReadSingle();
            this.m_gridBorderColor = CustomSerializerHelper.ReadColor(deserializer);
            this.m_gridBackColor = CustomSerializerHelper.ReadColor(deserializer);
            this.m_gridLine = new LineStyle(deserializer);
            this.m_timeAxis = new AxisStyle(deserializer);
            this.m_timeWindowWidthInUnit = deserializer.ReadInt64();
            this.m_referencePointCount = deserializer.ReadInt32();
            this.m_timeFormat1 = (TrendTimeFormat)deserializer.ReadInt32();
            this.m_timeFormat2 = (TrendTimeFormat)deserializer.ReadInt32();
            // This read sits before the value axis, matching where Serialize writes TimeOffset.
            // Moving it would shift every later field.
            this.m_timeOffset = version >= 5 ? deserializer.ReadInt32() : TimeOffsetDefault;
            this.m_valueAxis = new AxisStyle(deserializer);
            this.m_lowerValue = deserializer.ReadDouble();
            this.m_upperValue = deserializer.ReadDouble();
            this.m_autoScale = version >= 3 ? deserializer.ReadBoolean() : false;

            this.m_valueFormat = version >= 4 ? deserializer.ReadString() : DefaultValueFormat;

        }

        /// <summary>
        /// The key names must match those read by the protected constructor. The corner points and
        /// event subscribers are not written.
        /// </summary>
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("CoordMap.ViewportRect", m_coordMap.ViewportRect);
            info.AddValue("CoordMap.WindowRect", m_coordMap.WindowRect);

            info.AddValue("PenShowMode", m_penShowMode);
            info.AddValue("ShownPenIndex", m_shownPenIndex);

            info.AddValue("ShowPointsInGroupMode", m_showPointsInGroupMode);
            info.AddValue("ShowPointsInSingleMode", m_showPointsInSingleMode);
            info.AddValue("TrendPointStyle", m_trendPointStyle);


            info.AddValue("Limits", m_limits);

            info.AddValue("IsLightPenSet", m_isLightPenSet);
            info.AddValue("DrawingTime", m_drawingTime);
            info.AddValue("LightPen", m_lightPen);

            info.AddValue("GridBorderWidth", m_gridBorderWidth);
            info.AddValue("GridBorderColor", m_gridBorderColor);
            info.AddValue("GridBackColor", m_gridBackColor);
            info.AddValue("GridLine", m_gridLine);

            info.AddValue("TimeAxisStyle", m_timeAxis);
            info.AddValue("TimeWindowWidthInSeconds", this.m_timeWindowWidthInUnit);
            // Stored as an int, because the reading constructor fetches it with GetInt32.
            info.AddValue("TimeTypeMode", (int)this.m_timeTypeMode);

            info.AddValue("ReferencePointCount", m_referencePointCount);
            info.AddValue("TimeFormat1", m_timeFormat1);
            info.AddValue("TimeFormat2", m_timeFormat2);
            info.AddValue("TimeOffset", m_timeOffset);

            info.AddValue("ValueAxisStyle", m_valueAxis);
            info.AddValue("LowerValue", m_lowerValue);
            info.AddValue("UpperValue", m_upperValue);

            info.AddValue("AutoScale", m_autoScale);

            info.AddValue("ValueFormat", m_valueFormat);
        }
        #endregion

        #region ICloneable Members
        /// <summary>
        /// MemberwiseClone copies every field, including the event delegate. The delegate is
        /// cleared, and each reference-type member is then replaced by its own Clone, so changing
        /// the copy's axes, limits, pens, point style or map does not touch the original.
        /// </summary>
        public object Clone()
        {
            TrendStyle clone = (TrendStyle)this.MemberwiseClone();
            clone.DimensionsChanged = null;

            clone.m_coordMap = (TrendCoordMap)this.m_coordMap.Clone();
            clone.m_trendPointStyle = (TrendPointStyle)this.m_trendPointStyle.Clone();
            clone.m_limits = (LimitDataSetEx<LineStyle>)this.m_limits.Clone();

            clone.m_lightPen = (LineStyle)this.m_lightPen.Clone();
            clone.m_gridLine = (LineStyle)this.m_gridLine.Clone();

            clone.m_timeAxis = (AxisStyle)this.m_timeAxis.Clone();

            clone.m_valueAxis = (AxisStyle)this.m_valueAxis.Clone();

            return clone;
        }
        #endregion

        #region ICustomSerializable Members

        /// <summary>
        /// Writes version 5 followed by every field in the order the ICustomDeserializer
        /// constructor reads them. A new field needs a higher version number here and a matching
        /// version-gated read there.
        /// </summary>
        public void Serialize(ICustomSerializer serializer)
        {
            serializer.Write(5); //version
            serializer.Write((int)this.m_timeTypeMode);
            serializer.Write(m_coordMap.ViewportRect.X);
            serializer.Write(m_coordMap.ViewportRect.Y);
            serializer.Write(m_coordMap.ViewportRect.Width);
            serializer.Write(m_coordMap.ViewportRect.Height);

            // The window rectangle is written as a long, a double, a long and a double, matching
            // the four typed reads in the constructor.
            serializer.Write(m_coordMap.WindowRect.X);
            serializer.Write(m_coordMap.WindowRect.Y);
            serializer.Write(m_coordMap.WindowRect.Width);
            serializer.Write(m_coordMap.WindowRect.Height);

            serializer.Write((int)m_penShowMode);
            serializer.Write(m_shownPenIndex);

            serializer.Write(m_showPointsInGroupMode);
            serializer.Write(m_showPointsInSingleMode);
            this.m_trendPointStyle.Serialize(serializer);
            this.m_limits.Serialize(serializer);

            serializer.Write(m_isLightPenSet);
            serializer.Write(m_drawingTime.ToBinary());

            this.m_lightPen.Serialize(serializer);

            serializer.Write(m_gridBorderWidth);
            CustomSerializerHelper.WriteColor(serializer, m_gridBorderColor);
            CustomSerializerHelper.WriteColor(serializer, m_gridBackColor);
            this.m_gridLine.Serialize(serializer);

            m_timeAxis.Serialize(serializer);

            serializer.Write(m_timeWindowWidthInUnit);
            serializer.Write(m_referencePointCount);
            serializer.Write((int)m_timeFormat1);
            serializer.Write((int)m_timeFormat2);
            serializer.Write(m_timeOffset);

            m_valueAxis.Serialize(serializer);
            serializer.Write(m_lowerValue);
            serializer.Write(m_upperValue);

            serializer.Write(m_autoScale);

            serializer.Write(m_valueFormat);
        }

        /// <summary>
        /// Instances are read only through the ICustomDeserializer constructor, so calling this
        /// throws NotSupportedException.
        /// </summary>
        public void Deserialize(ICustomDeserializer deserializer)
        {
            throw new NotSupportedException();
            
        }

        #endregion
    }
}
