// Stand-in for the object model of Dundas Chart for Windows Forms: series, data points, chart areas,
// titles and legend, with the members the report designer calls. Chart.cs draws them.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;

namespace Dundas.Charting.WinControl
{
    public enum SeriesChartType
    {
        Point, Line, Spline, Bar, StackedBar, StackedBar100, Column, StackedColumn, StackedColumn100,
        Area, StackedArea, StackedArea100, Pie, Doughnut, Stock, CandleStick, Bubble, StepLine, SplineArea
    }

    public enum ChartValueTypes { Auto, Double, Single, Int32, Int64, UInt32, UInt64, String, DateTime, Date, Time }

    public enum ChartColorPalette { Default, EarthTones, Excel, GrayScale, Light, Pastel, SemiTransparent }

    public enum LegendDocking { Top, Left, Bottom, Right }

    public enum LegendStyle { Column, Row, Table }

    public class ChartArea
    {
        public ChartArea()
        {
            AxisX = CreateAxis(AxisName.X);
            AxisY = CreateAxis(AxisName.Y);
            AxisX2 = CreateAxis(AxisName.X2);
            AxisY2 = CreateAxis(AxisName.Y2);
            AxisX2.Enabled = AxisEnabled.False;
            AxisY2.Enabled = AxisEnabled.False;
            CursorX = new Cursor();
            CursorY = new Cursor();
            Position = new ElementPosition();
            InnerPlotPosition = new ElementPosition();
            BackColor = Color.Transparent;
            BorderColor = Color.Black;
            Visible = true;
        }

        public ChartArea(string name) : this()
        {
            Name = name;
        }

        public string Name { get; set; }

        internal Chart Chart { get; set; }

        public Axis AxisX { get; private set; }

        public Axis AxisY { get; private set; }

        public Axis AxisX2 { get; private set; }

        public Axis AxisY2 { get; private set; }

        public Axis[] Axes
        {
            get { return new[] { AxisX, AxisY, AxisX2, AxisY2 }; }
        }

        public Cursor CursorX { get; private set; }

        public Cursor CursorY { get; private set; }

        public ElementPosition Position { get; private set; }

        /// <summary>
        /// Position of the plot inside the area, in percent of the chart.
        /// </summary>
        public ElementPosition InnerPlotPosition { get; private set; }

        public Color BackColor { get; set; }

        public Color BorderColor { get; set; }

        public int BorderWidth { get; set; }

        public ChartDashStyle BorderStyle { get; set; }

        public bool Visible { get; set; }

        /// <summary>
        /// Name of the area whose layout this one follows.
        /// </summary>
        public string AlignWithChartArea { get; set; }

        public AreaAlignType AlignType { get; set; }

        /// <summary>
        /// Recalculates the axes after a change; the stand-in computes them on each paint.
        /// </summary>
        public void ReCalc()
        {
        }

        public Axis GetAxis(AxisName name)
        {
            switch (name)
            {
                case AxisName.X: return AxisX;
                case AxisName.Y: return AxisY;
                case AxisName.X2: return AxisX2;
                default: return AxisY2;
            }
        }

        private Axis CreateAxis(AxisName name)
        {
            return new Axis { Type = name, Name = name.ToString(), Area = this };
        }
    }

    public class ChartAreaCollection : Collection<ChartArea>
    {
        private readonly Chart m_chart;

        public ChartAreaCollection()
        {
        }

        internal ChartAreaCollection(Chart chart)
        {
            m_chart = chart;
        }

        public ChartArea this[string name]
        {
            get
            {
                foreach (ChartArea area in this)
                {
                    if (area.Name == name)
                        return area;
                }
                // An area name that matches none gives null in this stub, whereas the chart
                // library's name indexer throws, so callers that test for null behave differently
                // against the real control.
                return null;
            }
        }

        public ChartArea Add(string name)
        {
            var area = new ChartArea(name);
            Add(area);
            return area;
        }

        protected override void InsertItem(int index, ChartArea item)
        {
            item.Chart = m_chart;
            base.InsertItem(index, item);
        }
    }

    public class Title
    {
        public Title() : this("")
        {
        }

        public Title(string text)
        {
            Text = text;
            Alignment = ContentAlignment.TopCenter;
            Color = Color.Black;
        }

        public string Text { get; set; }

        public string Name { get; set; }

        public ContentAlignment Alignment { get; set; }

        public Docking Docking { get; set; }

        public Font Font { get; set; }

        public Color Color { get; set; }
    }

    public class TitleCollection : Collection<Title>
    {
        public Title Add(string text)
        {
            var title = new Title(text);
            Add(title);
            return title;
        }
    }

    public class Legend
    {
        public Legend()
        {
            Alignment = StringAlignment.Near;
            Docking = LegendDocking.Right;
            InsideChartArea = "";
            Enabled = true;
        }

        public string Name { get; set; }

        public bool Enabled { get; set; }

        public StringAlignment Alignment { get; set; }

        public LegendDocking Docking { get; set; }

        public LegendStyle LegendStyle { get; set; }

        /// <summary>
        /// Name of the chart area the legend is drawn in; empty keeps it beside the plot.
        /// </summary>
        public string InsideChartArea { get; set; }
    }

    public class DataPoint
    {
        private readonly Series m_series;

        public DataPoint() : this(null)
        {
        }

        public DataPoint(Series series)
        {
            m_series = series;
            YValues = new double[series == null ? 1 : Math.Max(1, series.YValuesPerPoint)];
        }

        public double XValue { get; set; }

        public double[] YValues { get; set; }

        public string AxisLabel { get; set; }

        public string Label { get; set; }

        public string LabelFormat { get; set; }

        public string ToolTip { get; set; }

        public Font Font { get; set; }

        public Color FontColor { get; set; }

        public Color Color { get; set; }

        public MarkerStyle MarkerStyle { get; set; }

        public int MarkerSize { get; set; }

        public Color MarkerColor { get; set; }

        /// <summary>
        /// Attributes written as "Name=Value, Name2=Value2".
        /// </summary>
        public string CustomAttributes { get; set; }

        public void SetValueY(params object[] yValue)
        {
            YValues = Array.ConvertAll(yValue, Convert.ToDouble);
        }

        public void SetValueXY(object xValue, params object[] yValue)
        {
            XValue = Convert.ToDouble(xValue);
            SetValueY(yValue);
        }
    }

    public class DataPointCollection : Collection<DataPoint>
    {
        private readonly Series m_series;

        internal DataPointCollection(Series series)
        {
            m_series = series;
        }

        public void RemoveRange(int index, int count)
        {
            for (int i = 0; i < count; i++)
                RemoveAt(index);
        }

        public int AddY(params double[] yValue)
        {
            var point = new DataPoint(m_series) { YValues = yValue, XValue = Count + 1 };
            Add(point);
            return Count - 1;
        }
    }

    public class Series
    {
        private readonly Dictionary<string, string> m_attributes = new Dictionary<string, string>();

        public Series(string name, int yValues) : this(name)
        {
            YValuesPerPoint = Math.Max(1, yValues);
        }

        public Series(string name)
        {
            Name = name;
            Type = SeriesChartType.Column;
            YValuesPerPoint = 1;
            BorderWidth = 1;
            ShowInLegend = true;
            Points = new DataPointCollection(this);
        }

        public string Name { get; set; }

        public SeriesChartType Type { get; set; }

        /// <summary>
        /// The chart type by name ("Column", "Stock", ...).
        /// </summary>
        public string ChartType
        {
            get { return Type.ToString(); }
        }

        public ChartValueTypes XValueType { get; set; }

        public ChartValueTypes YValueType { get; set; }

        public int YValuesPerPoint { get; set; }

        public int BorderWidth { get; set; }

        public Color BorderColor { get; set; }

        public ChartDashStyle BorderStyle { get; set; }

        public Color Color { get; set; }

        /// <summary>
        /// Name of the chart area the series is drawn in; empty means the first one.
        /// </summary>
        public string ChartArea { get; set; }

        public AxisType XAxisType { get; set; }

        public AxisType YAxisType { get; set; }

        public string XSubAxisName { get; set; } = string.Empty;

        public string YSubAxisName { get; set; } = string.Empty;


        public bool ShowInLegend { get; set; }

        public DataPointCollection Points { get; private set; }

        /// <summary>
        /// Custom attribute of the series (PointWidth, ShowOpenClose, ...); null when unset.
        /// </summary>
        public string this[string name]
        {
            get
            {
                string value;
                return m_attributes.TryGetValue(name, out value) ? value : null;
            }
            set { m_attributes[name] = value; }
        }
    }

    public class SeriesCollection : Collection<Series>
    {
        public Series this[string name]
        {
            get
            {
                int index = GetIndex(name);
                // A missing series name gives null here, where the chart library's name indexer
                // throws instead; GetIndex, which returns -1, is the way to test for a series
                // without an exception in both.
                return index < 0 ? null : this[index];
            }
        }

        /// <summary>
        /// Index of the series with the given name, -1 when there is none.
        /// </summary>
        public int GetIndex(string name)
        {
            for (int i = 0; i < Count; i++)
            {
                if (this[i].Name == name)
                    return i;
            }
            return -1;
        }
    }

    public class LegendCollection : Collection<Legend>
    {
    }
}
