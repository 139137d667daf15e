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
        Area, StackedArea, StackedArea100, Pie, Doughnut, Stock, CandleStick, Bubble
    }

    public enum ChartValueTypes { Auto, Double, Single, Int32, Int64, UInt32, UInt64, String, DateTime, Date, Time }

    public enum ChartColorPalette { Default, EarthTones, Excel, GrayScale, Light, Pastel, SemiTransparent }

    public enum LegendDocking { Top, Left, Bottom, Right }

    public enum LegendStyle { Column, Row, Table }

    public class ChartArea
    {
        public ChartArea(string name)
        {
            Name = name;
        }

        public string Name { get; set; }
    }

    public class ChartAreaCollection : Collection<ChartArea>
    {
        public ChartArea Add(string name)
        {
            var area = new ChartArea(name);
            Add(area);
            return area;
        }
    }

    public class Title
    {
        public Title(string text)
        {
            Text = text;
            Alignment = ContentAlignment.TopCenter;
        }

        public string Text { get; set; }

        public ContentAlignment Alignment { get; set; }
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
        }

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

        public DataPoint(Series series)
        {
            m_series = series;
            YValues = new double[series == null ? 1 : Math.Max(1, series.YValuesPerPoint)];
        }

        public double XValue { get; set; }

        public double[] YValues { get; set; }

        public string AxisLabel { get; set; }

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
    }
}
