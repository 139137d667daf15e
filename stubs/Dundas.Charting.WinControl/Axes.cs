// Stand-in for the chart areas' axes, cursors, scroll bars, labels, printing and paint events of
// Dundas Chart for Windows Forms, with the members the analytical chart (TimeSeriesAnalysis)
// calls. Values are kept as set; Chart.cs draws from them and raises the events.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Drawing.Printing;

namespace Dundas.Charting.WinControl
{
    public enum ChartDashStyle { NotSet, Dash, DashDot, DashDotDot, Dot, Solid }

    public enum DateTimeIntervalType { Auto, Number, Years, Months, Weeks, Days, Hours, Minutes, Seconds, Milliseconds, NotSet }

    public enum AxisEnabled { Auto, True, False }

    public enum AxisType { Primary, Secondary }

    public enum AxisName { X, Y, X2, Y2 }

    public enum LabelMark { None, SideMark, LineSideMark, Box }

    public enum GridTick { None, TickMark, Gridline, All }

    public enum Docking { Top, Right, Bottom, Left }

    public enum AreaAlignType { None, Position, PlotPosition, Cursor, AxesView, All }

    public enum MarkerStyle { None, Square, Circle, Diamond, Triangle, Cross, Star4, Star5, Star6, Star10 }

    [Flags]
    public enum ScrollBarButtonStyle { None = 0, SmallScroll = 1, ResetZoom = 2, All = 3 }

    /// <summary>
    /// Interval settings shared by grids, tick marks and labels.
    /// </summary>
    public class AxisInterval
    {
        public double Interval { get; set; }

        public double IntervalOffset { get; set; }

        public DateTimeIntervalType IntervalType { get; set; }

        public DateTimeIntervalType IntervalOffsetType { get; set; }

        public bool Enabled { get; set; } = true;

        /// <summary>
        /// The opposite of Enabled.
        /// </summary>
        public bool Disabled
        {
            get { return !Enabled; }
            set { Enabled = !value; }
        }
    }

    public class Grid : AxisInterval
    {
        public Color LineColor { get; set; } = Color.Black;

        public int LineWidth { get; set; } = 1;

        public ChartDashStyle LineStyle { get; set; } = ChartDashStyle.Solid;
    }

    public class TickMark : Grid
    {
    }

    public class LabelStyle : AxisInterval
    {
        public Font Font { get; set; }

        public Color FontColor { get; set; } = Color.Black;

        public string Format { get; set; }
    }

    public class CustomLabel
    {
        public double From { get; set; }

        public double To { get; set; }

        public string Text { get; set; }

        public Color TextColor { get; set; } = Color.Black;

        public LabelMark LabelMark { get; set; }

        public GridTick GridTicks { get; set; }
    }

    public class CustomLabelsCollection : Collection<CustomLabel>
    {
        public int Add(double fromPosition, double toPosition, string text)
        {
            return Add(fromPosition, toPosition, text, 0, LabelMark.None, GridTick.None);
        }

        /// <summary>
        /// rowIndex is ignored here, so every label lands in the first row; in the library it picks
        /// the label row, so labels can stack in several rows beside the axis.
        /// </summary>
        public int Add(double fromPosition, double toPosition, string text, int rowIndex, LabelMark markStyle, GridTick gridTick)
        {
            Add(new CustomLabel { From = fromPosition, To = toPosition, Text = text, LabelMark = markStyle, GridTicks = gridTick });
            return Count - 1;
        }
    }

    /// <summary>
    /// These settings are only kept: nothing in this stub draws a scroll bar, while the library
    /// shows one beside an axis whose view is zoomed.
    /// </summary>
    public class AxisScrollBar
    {
        public int Size { get; set; } = 14;

        public Color BackColor { get; set; } = Color.White;

        public Color ButtonColor { get; set; } = Color.LightGray;

        public Color LineColor { get; set; } = Color.Black;

        public ScrollBarButtonStyle Buttons { get; set; } = ScrollBarButtonStyle.All;

        public bool PositionInside { get; set; } = true;
    }

    /// <summary>
    /// The visible part of an axis: the whole scale, or the zoomed range Position..Position+Size.
    /// </summary>
    public class AxisView
    {
        private readonly Axis m_axis;
        private readonly Stack<KeyValuePair<double, double>> m_zooms = new Stack<KeyValuePair<double, double>>();

        internal AxisView(Axis axis)
        {
            m_axis = axis;
            Position = double.NaN;
            Size = double.NaN;
        }

        public double Position { get; set; }

        public double Size { get; set; }

        public bool Zoomable { get; set; } = true;

        public double SmallScrollMinSize { get; set; } = 1;

        public bool IsZoomed
        {
            get { return !double.IsNaN(Size); }
        }

        public void Zoom(double viewStart, double viewEnd)
        {
            m_zooms.Push(new KeyValuePair<double, double>(Position, Size));
            Position = Math.Min(viewStart, viewEnd);
            Size = Math.Abs(viewEnd - viewStart);
        }

        /// <summary>
        /// Undoes the given number of zoom steps; 0 undoes them all.
        /// </summary>
        public void ZoomReset(int numberOfViews)
        {
            if (numberOfViews <= 0 || numberOfViews >= m_zooms.Count)
            {
                m_zooms.Clear();
                Position = double.NaN;
                Size = double.NaN;
                return;
            }
            KeyValuePair<double, double> view = default(KeyValuePair<double, double>);
            for (int i = 0; i < numberOfViews; i++)
                view = m_zooms.Pop();
            Position = view.Key;
            Size = view.Value;
        }

        public void ZoomReset()
        {
            ZoomReset(1);
        }

        public double GetViewMinimum()
        {
            return IsZoomed ? Position : m_axis.GetScaleMinimum();
        }

        public double GetViewMaximum()
        {
            return IsZoomed ? Position + Size : m_axis.GetScaleMaximum();
        }
    }

    public class AxisLabels
    {
        public LabelStyle LabelStyle { get; } = new LabelStyle();
    }

    public class Axis : AxisLabels
    {
        public Axis()
        {
            Minimum = double.NaN;
            Maximum = double.NaN;
            View = new AxisView(this);
        }

        internal ChartArea Area { get; set; }

        public string Name { get; set; }

        public AxisName Type { get; internal set; }

        public AxisEnabled Enabled { get; set; }

        public double Minimum { get; set; }

        public double Maximum { get; set; }

        public double Interval { get; set; }

        public DateTimeIntervalType IntervalType { get; set; }

        public string Title { get; set; }

        public Color TitleColor { get; set; } = Color.Black;

        public Color LineColor { get; set; } = Color.Black;

        public int LineWidth { get; set; } = 1;

        public ChartDashStyle LineStyle { get; set; } = ChartDashStyle.Solid;

        public Grid MajorGrid { get; } = new Grid();

        /// <summary>
        /// MinorGrid and MajorTickMark are kept but never drawn by this stub, unlike the library,
        /// which draws them when they are enabled.
        /// </summary>
        public Grid MinorGrid { get; } = new Grid { Enabled = false };

        public TickMark MajorTickMark { get; } = new TickMark();

        public AxisView View { get; private set; }

        public AxisScrollBar ScrollBar { get; } = new AxisScrollBar();

        public CustomLabelsCollection CustomLabels { get; } = new CustomLabelsCollection();

        public SubAxisCollection SubAxes { get; } = new SubAxisCollection();

        /// <summary>
        /// Pixel coordinate of an axis value in the area's current view.
        /// </summary>
        public double ValueToPixelPosition(double axisValue)
        {
            Chart chart = Area == null ? null : Area.Chart;
            if (chart == null)
                return 0;
            RectangleF r = chart.GetAreaRectangle(Area);
            double min = View.GetViewMinimum(), max = View.GetViewMaximum();
            double ratio = max > min ? (axisValue - min) / (max - min) : 0;
            return Type == AxisName.X || Type == AxisName.X2 ? r.X + ratio * r.Width : r.Bottom - ratio * r.Height;
        }

        /// <summary>
        /// The scale start: Minimum, or the smallest value of the series on this axis.
        /// </summary>
        internal double GetScaleMinimum()
        {
            return double.IsNaN(Minimum) ? GetDataBound(true) : Minimum;
        }

        internal double GetScaleMaximum()
        {
            return double.IsNaN(Maximum) ? GetDataBound(false) : Maximum;
        }

        private double GetDataBound(bool minimum)
        {
            double result = double.NaN;
            Chart chart = Area == null ? null : Area.Chart;
            if (chart != null)
            {
                bool isX = Type == AxisName.X || Type == AxisName.X2;
                foreach (Series series in chart.Series)
                {
                    if (series.ChartArea != Area.Name && !(string.IsNullOrEmpty(series.ChartArea) && chart.ChartAreas.IndexOf(Area) == 0))
                        continue;
                    foreach (DataPoint point in series.Points)
                    {
                        double value = isX ? point.XValue : point.YValues[0];
                        if (double.IsNaN(result) || (minimum ? value < result : value > result))
                            result = value;
                    }
                }
            }
            return double.IsNaN(result) ? (minimum ? 0 : 1) : result;
        }
    }

    public class SubAxisCollection : Collection<SubAxis>
    {
        public SubAxis this[string name]
        {
            get
            {
                foreach (SubAxis axis in this)
                {
                    if (axis.Name == name)
                        return axis;
                }
                return null;
            }
        }
    }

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

        /// <summary>
        /// UserEnabled and UserSelection are only kept: the stub handles no mouse input, so clicks
        /// neither move the cursor nor make a selection, as they do in the library.
        /// </summary>
        public bool UserEnabled { get; set; }

        public bool UserSelection { get; set; }

        public Color SelectionColor { get; set; } = Color.LightGray;

        public Color LineColor { get; set; } = Color.Red;

        public int LineWidth { get; set; } = 1;

        public ChartDashStyle LineStyle { get; set; } = ChartDashStyle.Solid;

        public AxisType AxisType { get; set; }

        public double Interval { get; set; } = 1;

        public DateTimeIntervalType IntervalType { get; set; }
    }

    /// <summary>
    /// Position of an element in percent of the chart's size.
    /// </summary>
    public class ElementPosition
    {
        private float m_x, m_y, m_width = 100, m_height = 100;

        public bool Auto { get; set; } = true;

        public float X { get { return m_x; } set { m_x = value; Auto = false; } }

        public float Y { get { return m_y; } set { m_y = value; Auto = false; } }

        public float Width { get { return m_width; } set { m_width = value; Auto = false; } }

        public float Height { get { return m_height; } set { m_height = value; Auto = false; } }

        public RectangleF ToRectangleF()
        {
            return new RectangleF(m_x, m_y, m_width, m_height);
        }

        public SizeF GetSize()
        {
            return new SizeF(m_width, m_height);
        }
    }

    /// <summary>
    /// Drawing surface handed to paint events, with conversions between axis values, relative
    /// (percent) and absolute (pixel) coordinates.
    /// </summary>
    public class ChartGraphics
    {
        private readonly Chart m_chart;

        internal ChartGraphics(Chart chart, Graphics graphics)
        {
            m_chart = chart;
            Graphics = graphics;
        }

        public Graphics Graphics { get; private set; }

        public PointF GetAbsolutePoint(PointF point)
        {
            return new PointF(point.X * m_chart.Width / 100f, point.Y * m_chart.Height / 100f);
        }

        public SizeF GetAbsoluteSize(SizeF size)
        {
            return new SizeF(size.Width * m_chart.Width / 100f, size.Height * m_chart.Height / 100f);
        }

        /// <summary>
        /// Relative (percent) coordinate of an axis value inside the named chart area.
        /// </summary>
        public double GetPositionFromAxis(string chartAreaName, AxisName axis, double axisValue)
        {
            // The result comes from the area's pixel bounds, so it is a pixel coordinate; the
            // library's GetPositionFromAxis returns a relative one, in percent of the chart.
            ChartArea area = m_chart.ChartAreas[chartAreaName];
            Axis a = area.GetAxis(axis);
            double min = a.View.GetViewMinimum(), max = a.View.GetViewMaximum();
            double ratio = max > min ? (axisValue - min) / (max - min) : 0;
            RectangleF r = m_chart.GetAreaRectangle(area);
            return axis == AxisName.X || axis == AxisName.X2
                ? r.X + ratio * r.Width
                : r.Bottom - ratio * r.Height;
        }

        public void DrawLine(Pen pen, PointF start, PointF end)
        {
            Graphics.DrawLine(pen, start, end);
        }
    }

    public class CursorEventArgs : EventArgs
    {
        public CursorEventArgs(ChartArea chartArea, Axis axis, double newPosition)
        {
            ChartArea = chartArea;
            Axis = axis;
            NewPosition = newPosition;
            NewSelectionStart = double.NaN;
            NewSelectionEnd = double.NaN;
        }

        public ChartArea ChartArea { get; private set; }

        public Axis Axis { get; private set; }

        public double NewPosition { get; set; }

        public double NewSelectionStart { get; set; }

        public double NewSelectionEnd { get; set; }
    }

    public class ViewEventArgs : EventArgs
    {
        public ViewEventArgs(Axis axis, double newPosition, double newSize)
        {
            Axis = axis;
            NewPosition = newPosition;
            NewSize = newSize;
        }

        public Axis Axis { get; private set; }

        public double NewPosition { get; set; }

        public double NewSize { get; set; }
    }

    public class ChartPaintEventArgs : EventArgs
    {
        public ChartPaintEventArgs(Chart chart, ChartGraphics chartGraphics)
        {
            Chart = chart;
            ChartGraphics = chartGraphics;
        }

        public Chart Chart { get; private set; }

        public ChartGraphics ChartGraphics { get; private set; }
    }

    /// <summary>
    /// Prints the chart: a print document whose pages get the chart painted into their bounds.
    /// </summary>
    public class PrintingManager
    {
        private readonly Chart m_chart;
        private PrintDocument m_document;

        internal PrintingManager(Chart chart)
        {
            m_chart = chart;
        }

        public PrintDocument PrintDocument
        {
            get
            {
                if (m_document == null)
                {
                    m_document = new PrintDocument();
                    m_document.PrintPage += (sender, e) => PrintPaint(e.Graphics, e.MarginBounds);
                }
                return m_document;
            }
            set { m_document = value; }
        }

        public void PrintPaint(Graphics graphics, Rectangle position)
        {
            m_chart.PaintTo(graphics, position);
        }

        /// <summary>
        /// showPrintDialog is ignored: the document is sent straight to the default printer,
        /// whereas the library first shows a print dialog when it is true.
        /// </summary>
        public void Print(bool showPrintDialog)
        {
            PrintDocument.Print();
        }
    }
}
