// Stand-in for Dundas Chart for ASP.NET (Dundas.Charting.WebControl): the chart object model used by the
// site's analytical chart code (areas, axes, sub-axes, cursors, series, points, titles). The control keeps
// the model; drawing it is handed on to ZedGraph (ChartRenderer.cs).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Web.UI;

namespace Dundas.Charting.WebControl
{
    /// <summary>Chart web control.</summary>
    public class Chart : System.Web.UI.WebControls.WebControl
    {
        private readonly ChartAreaCollection _chartAreas = new ChartAreaCollection();
        private readonly SeriesCollection _series = new SeriesCollection();
        private readonly NamedCollection<Title> _titles = new NamedCollection<Title>();

        public ChartAreaCollection ChartAreas
        {
            get { return _chartAreas; }
        }

        public SeriesCollection Series
        {
            get { return _series; }
        }

        public NamedCollection<Title> Titles
        {
            get { return _titles; }
        }

        /// <summary>Raised after the chart is drawn, to draw over it.</summary>
        public event EventHandler<ChartPaintEventArgs> PostPaint;

        /// <summary>Raised when the user scrolls or zooms an axis view.</summary>
        public event EventHandler<ViewEventArgs> AxisViewChanged;

        internal void OnPostPaint(ChartPaintEventArgs e)
        {
            EventHandler<ChartPaintEventArgs> handler = PostPaint;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        protected virtual void OnAxisViewChanged(ViewEventArgs e)
        {
            EventHandler<ViewEventArgs> handler = AxisViewChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// This stub writes the image inline as a base64 PNG data URI on an img tag, so no image
        /// file or image URL is produced, unlike the library, which by default saves an image file
        /// and points the tag's src at it.
        /// </summary>
        protected override void Render(HtmlTextWriter writer)
        {
            byte[] png = ChartRenderer.RenderPng(this);
            writer.AddAttribute(HtmlTextWriterAttribute.Id, ClientID);
            writer.AddAttribute(HtmlTextWriterAttribute.Src, "data:image/png;base64," + Convert.ToBase64String(png));
            writer.RenderBeginTag(HtmlTextWriterTag.Img);
            writer.RenderEndTag();
        }
    }

    /// <summary>Collection whose items are also found by name.</summary>
    public class NamedCollection<T> : Collection<T> where T : class, INamedElement
    {
        public T this[string name]
        {
            get
            {
                foreach (T item in this)
                {
                    if (item.Name == name)
                    {
                        return item;
                    }
                }
                throw new ArgumentException("No element named " + name);
            }
        }

        /// <summary>Index of the element with that name, or -1.</summary>
        public int GetIndex(string name)
        {
            for (int i = 0; i < Count; i++)
            {
                if (this[i].Name == name)
                {
                    return i;
                }
            }
            return -1;
        }
    }

    public interface INamedElement
    {
        string Name { get; }
    }

    public class ChartAreaCollection : NamedCollection<ChartArea>
    {
    }

    public class SeriesCollection : NamedCollection<Series>
    {
    }

    /// <summary>Plot area with its four axes and two cursors.</summary>
    public class ChartArea : INamedElement
    {
        public ChartArea()
            : this(null)
        {
        }

        public ChartArea(string name)
        {
            Name = name;
            Visible = true;
            AxisX = new Axis(AxisName.X);
            AxisY = new Axis(AxisName.Y);
            AxisX2 = new Axis(AxisName.X2);
            AxisY2 = new Axis(AxisName.Y2);
            CursorX = new Cursor();
            CursorY = new Cursor();
            Position = new ElementPosition();
            BorderStyle = ChartDashStyle.NotSet;
        }

        public string Name { get; set; }

        public bool Visible { get; set; }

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

        public Color BackColor { get; set; }

        public Color BorderColor { get; set; }

        public ChartDashStyle BorderStyle { get; set; }

        public int BorderWidth { get; set; }

        public string AlignWithChartArea { get; set; }

        public AreaAlignType AlignType { get; set; }

        /// <summary>Recalculates the axes; the model keeps no cached layout, so nothing is to be done.</summary>
        public void ReCalc()
        {
        }
    }

    /// <summary>Position of an element in percent of the chart.</summary>
    public class ElementPosition
    {
        public ElementPosition()
        {
            Auto = true;
        }

        public bool Auto { get; set; }

        public float X { get; set; }

        public float Y { get; set; }

        public float Width { get; set; }

        public float Height { get; set; }
    }

    /// <summary>Labels part of an axis.</summary>
    public class AxisLabels
    {
        private readonly LabelStyle _labelStyle = new LabelStyle();

        public LabelStyle LabelStyle
        {
            get { return _labelStyle; }
        }
    }

    /// <summary>Axis of a chart area.</summary>
    public class Axis : AxisLabels, INamedElement
    {
        private readonly NamedCollection<SubAxis> _subAxes = new NamedCollection<SubAxis>();

        public Axis()
        {
            Minimum = double.NaN;
            Maximum = double.NaN;
            Interval = double.NaN;
            Enabled = AxisEnabled.Auto;
            LineColor = Color.Black;
            LineWidth = 1;
            LineStyle = ChartDashStyle.Solid;
            MajorGrid = new Grid();
            MinorGrid = new Grid { Enabled = false };
            MajorTickMark = new TickMark();
            CustomLabels = new CustomLabelsCollection();
            View = new AxisView(this);
            ScrollBar = new AxisScrollBar();
        }

        internal Axis(AxisName type)
            : this()
        {
            Type = type;
            Name = type.ToString();
        }

        public string Name { get; set; }

        public AxisName Type { get; private set; }

        public AxisEnabled Enabled { get; set; }

        public double Minimum { get; set; }

        public double Maximum { get; set; }

        public double Interval { get; set; }

        public DateTimeIntervalType IntervalType { get; set; }

        public Color LineColor { get; set; }

        public int LineWidth { get; set; }

        public ChartDashStyle LineStyle { get; set; }

        public string Title { get; set; }

        public Color TitleColor { get; set; }

        public Grid MajorGrid { get; private set; }

        public Grid MinorGrid { get; private set; }

        public TickMark MajorTickMark { get; private set; }

        public CustomLabelsCollection CustomLabels { get; private set; }

        public AxisView View { get; private set; }

        public AxisScrollBar ScrollBar { get; private set; }

        public NamedCollection<SubAxis> SubAxes
        {
            get { return _subAxes; }
        }
    }

    /// <summary>Additional axis drawn beside its parent axis.</summary>
    public class SubAxis : Axis
    {
        public SubAxis()
        {
        }

        public SubAxis(string name)
        {
            Name = name;
        }
    }

    /// <summary>Visible part of an axis (scrolling and zooming).</summary>
    public class AxisView
    {
        private readonly Axis _axis;

        internal AxisView(Axis axis)
        {
            _axis = axis;
            Position = double.NaN;
            Size = double.NaN;
        }

        public double Position { get; set; }

        public double Size { get; set; }

        public bool IsZoomed
        {
            get { return !double.IsNaN(Size); }
        }

        public double GetViewMinimum()
        {
            return IsZoomed && !double.IsNaN(Position) ? Position : _axis.Minimum;
        }

        public double GetViewMaximum()
        {
            return IsZoomed && !double.IsNaN(Position) ? Position + Size : _axis.Maximum;
        }

        /// <summary>Smallest view size reached by the small scroll buttons.</summary>
        public double SmallScrollMinSize { get; set; }

        /// <summary>Undoes zooming; the model keeps no zoom history, so every count resets the whole view.</summary>
        public void ZoomReset(int numberOfViews)
        {
            Position = double.NaN;
            Size = double.NaN;
        }
    }

    public class AxisScrollBar
    {
        public bool Enabled { get; set; }

        public double Size { get; set; }

        public bool PositionInside { get; set; }

        public ScrollBarButtonStyle Buttons { get; set; }

        public Color BackColor { get; set; }

        public Color ButtonColor { get; set; }

        public Color LineColor { get; set; }
    }

    public class Grid
    {
        public Grid()
        {
            Enabled = true;
            Interval = double.NaN;
            LineColor = Color.Gray;
            LineWidth = 1;
            LineStyle = ChartDashStyle.Solid;
        }

        public bool Enabled { get; set; }

        public bool Disabled
        {
            get { return !Enabled; }
            set { Enabled = !value; }
        }

        public double Interval { get; set; }

        public DateTimeIntervalType IntervalType { get; set; }

        public Color LineColor { get; set; }

        public int LineWidth { get; set; }

        public ChartDashStyle LineStyle { get; set; }
    }

    public class TickMark : Grid
    {
    }

    public class LabelStyle
    {
        public LabelStyle()
        {
            Enabled = true;
        }

        public bool Enabled { get; set; }

        public Font Font { get; set; }

        public Color FontColor { get; set; }

        public string Format { get; set; }
    }

    /// <summary>Label of an axis range in place of the automatic labels.</summary>
    public class CustomLabel
    {
        public double From { get; set; }

        public double To { get; set; }

        public string Text { get; set; }

        public int RowIndex { get; set; }

        public LabelMark LabelMark { get; set; }

        public GridTick GridTick { get; set; }

        public Color TextColor { get; set; }

        public string ToolTip { get; set; }
    }

    public class CustomLabelsCollection : Collection<CustomLabel>
    {
        public int Add(double from, double to, string text)
        {
            return Add(from, to, text, 0, LabelMark.None, GridTick.None);
        }

        public int Add(double from, double to, string text, int rowIndex, LabelMark mark, GridTick gridTick)
        {
            Add(new CustomLabel { From = from, To = to, Text = text, RowIndex = rowIndex, LabelMark = mark, GridTick = gridTick });
            return Count - 1;
        }
    }

    /// <summary>User cursor and range selection along an axis.</summary>
    public class Cursor
    {
        public Cursor()
        {
            Position = double.NaN;
            SelectionStart = double.NaN;
            SelectionEnd = double.NaN;
        }

        public double Position { get; set; }

        public double SelectionStart { get; set; }

        public double SelectionEnd { get; set; }

        public bool UserEnabled { get; set; }

        public bool UserSelection { get; set; }

        public Color LineColor { get; set; }

        public int LineWidth { get; set; }

        public ChartDashStyle LineStyle { get; set; }

        public Color SelectionColor { get; set; }
    }

    /// <summary>Data series.</summary>
    public class Series : INamedElement
    {
        private readonly Dictionary<string, string> _customAttributes = new Dictionary<string, string>();
        private readonly DataPointCollection _points = new DataPointCollection();

        public Series()
        {
            Type = SeriesChartType.Line;
            BorderWidth = 1;
        }

        public Series(string name)
            : this()
        {
            Name = name;
        }

        public string Name { get; set; }

        public string ChartArea { get; set; }

        public SeriesChartType Type { get; set; }

        public ChartValueTypes XValueType { get; set; }

        public AxisType XAxisType { get; set; }

        public AxisType YAxisType { get; set; }

        public string XSubAxisName { get; set; }

        public string YSubAxisName { get; set; }

        public Color Color { get; set; }

        public Color BorderColor { get; set; }

        public ChartDashStyle BorderStyle { get; set; }

        public int BorderWidth { get; set; }

        public DataPointCollection Points
        {
            get { return _points; }
        }

        /// <summary>Custom attribute of the series (e.g. "PointWidth").</summary>
        public string this[string name]
        {
            get
            {
                string value;
                return _customAttributes.TryGetValue(name, out value) ? value : null;
            }
            set { _customAttributes[name] = value; }
        }
    }

    public class DataPointCollection : List<DataPoint>
    {
    }

    /// <summary>Point of a series.</summary>
    public class DataPoint
    {
        public DataPoint()
        {
            YValues = new double[1];
        }

        public double XValue { get; set; }

        public double[] YValues { get; set; }

        public string Label { get; set; }

        public string LabelFormat { get; set; }

        public Font Font { get; set; }

        public Color FontColor { get; set; }

        public MarkerStyle MarkerStyle { get; set; }

        public int MarkerSize { get; set; }

        public Color MarkerColor { get; set; }

        public string ToolTip { get; set; }

        public string AxisLabel { get; set; }

        public Color Color { get; set; }

        public void SetValueY(params object[] yValues)
        {
            YValues = Array.ConvertAll(yValues, Convert.ToDouble);
        }
    }

    /// <summary>Chart title.</summary>
    public class Title : INamedElement
    {
        public string Name { get; set; }

        public string Text { get; set; }

        public Font Font { get; set; }

        public Color Color { get; set; }

        public Docking Docking { get; set; }

        public ContentAlignment Alignment { get; set; }
    }

    public class ChartPaintEventArgs : EventArgs
    {
        public ChartPaintEventArgs(ChartGraphics chartGraphics)
        {
            ChartGraphics = chartGraphics;
        }

        public ChartGraphics ChartGraphics { get; private set; }
    }

    public class ViewEventArgs : EventArgs
    {
        public ViewEventArgs(Axis axis)
        {
            Axis = axis;
        }

        public Axis Axis { get; private set; }
    }

    public enum ChartDashStyle { NotSet, Dash, DashDot, DashDotDot, Dot, Solid }

    public enum AxisEnabled { Auto, True, False }

    public enum AxisName { X, Y, X2, Y2 }

    public enum AxisType { Primary, Secondary }

    public enum SeriesChartType { Point, Line, Spline, StepLine, Column, Area, SplineArea, Pie, Doughnut }

    public enum ChartValueTypes { Auto, Double, DateTime }

    public enum DateTimeIntervalType { Auto, Number }

    public enum ScrollBarButtonStyle { None = 0, SmallScroll = 1, ResetZoom = 2, All = 3 }

    public enum Docking { Top, Right, Bottom, Left }

    public enum AreaAlignType { None, Position, PlotPosition, Cursor, AxesView, All }

    public enum LabelMark { None, SideMark, LineSideMark, Box }

    public enum GridTick { None, TickMark, Gridline, All }

    public enum MarkerStyle { None, Square, Circle, Diamond, Triangle, Cross, Star4, Star5, Star6, Star10 }
}
