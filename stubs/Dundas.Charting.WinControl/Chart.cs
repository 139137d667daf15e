// Stand-in for the Dundas Chart for Windows Forms control. It keeps the chart model (Model.cs) and
// draws it plainly with GDI+: title, one plot with its series as columns, bars, lines, points, areas,
// bubbles or high-low marks, pies as slices, and the legend at its docking side; positioned chart
// areas with their grid lines, axis lines and custom labels.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Dundas.Charting.WinControl
{
    public class Chart : Control, ISupportInitialize
    {
        private static readonly Dictionary<ChartColorPalette, Color[]> Palettes = new Dictionary<ChartColorPalette, Color[]>
        {
            { ChartColorPalette.Default, new[] { Color.SteelBlue, Color.DarkOrange, Color.SeaGreen, Color.Firebrick, Color.MediumPurple } },
            { ChartColorPalette.EarthTones, new[] { Color.Sienna, Color.Olive, Color.Peru, Color.DarkKhaki, Color.SaddleBrown } },
            { ChartColorPalette.Excel, new[] { Color.FromArgb(153, 153, 255), Color.FromArgb(153, 51, 102), Color.FromArgb(255, 255, 204), Color.FromArgb(204, 255, 255), Color.FromArgb(102, 0, 102) } },
            { ChartColorPalette.GrayScale, new[] { Color.DimGray, Color.DarkGray, Color.Gray, Color.Silver, Color.LightGray } },
            { ChartColorPalette.Light, new[] { Color.LightSteelBlue, Color.PeachPuff, Color.PaleGreen, Color.LightPink, Color.Thistle } },
            { ChartColorPalette.Pastel, new[] { Color.SkyBlue, Color.LimeGreen, Color.MediumOrchid, Color.LightCoral, Color.SteelBlue } },
            { ChartColorPalette.SemiTransparent, new[] { Color.FromArgb(150, 255, 0, 0), Color.FromArgb(150, 0, 128, 0), Color.FromArgb(150, 0, 0, 255), Color.FromArgb(150, 255, 255, 0), Color.FromArgb(150, 0, 255, 255) } },
        };

        public Chart()
        {
            ChartAreas = new ChartAreaCollection(this);
            Legends = new LegendCollection();
            Printing = new PrintingManager(this);
            Series = new SeriesCollection();
            Titles = new TitleCollection();
            Legend = new Legend();
            BackColor = Color.White;
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint, true);
        }

        public ChartAreaCollection ChartAreas { get; private set; }

        public SeriesCollection Series { get; private set; }

        public TitleCollection Titles { get; private set; }

        public Legend Legend { get; private set; }

        public ChartColorPalette Palette { get; set; }

        public LegendCollection Legends { get; private set; }

        public PrintingManager Printing { get; private set; }

        /// <summary>
        /// Kept but not drawn: the stub paints no border around the chart, while in the library a
        /// style other than NotSet draws one.
        /// </summary>
        public ChartDashStyle BorderLineStyle { get; set; }

        /// <summary>
        /// Raised after the chart is painted, with a surface for drawing over it.
        /// </summary>
        public event EventHandler<ChartPaintEventArgs> PostPaint;

        /// <summary>
        /// The stub handles no mouse input, so CursorPositionChanged and AxisViewChanged come only
        /// through the protected On methods; the library raises them when the user moves the
        /// cursor, selects a range, or scrolls or zooms an axis view.
        /// </summary>
        public event EventHandler<CursorEventArgs> CursorPositionChanged;

        public event EventHandler<ViewEventArgs> AxisViewChanged;

        /// <summary>
        /// Caption of the chart; the first title shows it when no title was added.
        /// </summary>
        public string Title { get; set; }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            PaintTo(e.Graphics, ClientRectangle);
        }

        /// <summary>
        /// Paints the chart into the given bounds (the screen or a printed page) and raises
        /// PostPaint.
        /// </summary>
        public void PaintTo(Graphics g, Rectangle bounds)
        {
            if (HasPositionedAreas())
                DrawAreas(g, bounds);
            else
                Draw(g, bounds);
            EventHandler<ChartPaintEventArgs> handler = PostPaint;
            if (handler != null)
                handler(this, new ChartPaintEventArgs(this, new ChartGraphics(this, g)));
        }

        protected virtual void OnCursorPositionChanged(CursorEventArgs e)
        {
            EventHandler<CursorEventArgs> handler = CursorPositionChanged;
            if (handler != null)
                handler(this, e);
        }

        protected virtual void OnAxisViewChanged(ViewEventArgs e)
        {
            EventHandler<ViewEventArgs> handler = AxisViewChanged;
            if (handler != null)
                handler(this, e);
        }

        /// <summary>
        /// Pixel bounds of a chart area (its position is kept in percent of the chart).
        /// </summary>
        internal RectangleF GetAreaRectangle(ChartArea area)
        {
            RectangleF r = area.Position.Auto ? new RectangleF(0, 0, 100, 100) : area.Position.ToRectangleF();
            r = RectangleF.Intersect(new RectangleF(r.X * Width / 100f, r.Y * Height / 100f, r.Width * Width / 100f, r.Height * Height / 100f), ClientRectangle);
            // The plot leaves room beside it for the labels of the shown axes (half a label past its ends).
            bool x = HasLabels(area.AxisX) || HasLabels(area.AxisX2), y = HasLabels(area.AxisY) || HasLabels(area.AxisY2);
            int line = (area.AxisX.LabelStyle.Font ?? Font).Height;
            // The margins are fixed multiples of the label font's height, not measured from the
            // labels themselves as in the library's automatic layout, so long labels can run past
            // them.
            float left = HasLabels(area.AxisY) ? 6 * line : x ? 3 * line : 0, right = HasLabels(area.AxisY2) ? 6 * line : x ? 3 * line : 0;
            float top = HasLabels(area.AxisX2) ? 2 * line + 6 : y ? line : 0, bottom = HasLabels(area.AxisX) ? 2 * line + 6 : y ? line : 0;
            if (r.Width > left + right + 10 && r.Height > top + bottom + 10)
                r = RectangleF.FromLTRB(r.Left + left, r.Top + top, r.Right - right, r.Bottom - bottom);
            return r;
        }

        private static bool HasLabels(Axis axis)
        {
            return axis.Enabled != AxisEnabled.False && axis.CustomLabels.Count > 0;
        }

        /// <summary>
        /// Draws an area's grid lines, or its axis lines with their labels.
        /// </summary>
        private void DrawAxes(Graphics g, ChartArea area, bool grid)
        {
            RectangleF r = GetAreaRectangle(area);
            foreach (Axis axis in area.Axes)
            {
                bool isX = axis.Type == AxisName.X || axis.Type == AxisName.X2;
                double min = axis.View.GetViewMinimum(), max = axis.View.GetViewMaximum();
                if (axis.Enabled == AxisEnabled.False || !(max > min))
                    continue;
                Func<double, float> at = v => isX ? r.X + (float)((v - min) / (max - min) * r.Width) : r.Bottom - (float)((v - min) / (max - min) * r.Height);
                if (grid)
                {
                    // A major grid is drawn only when its Interval is set above zero; the library
                    // treats 0 as automatic and picks an interval itself, so here an unset
                    // interval gives no grid lines.
                    double step = axis.MajorGrid.Interval;
                    if (!axis.MajorGrid.Enabled || !(step > 0) || (max - min) / step > 1000)
                        continue;
                    using (var pen = new Pen(axis.MajorGrid.LineColor, Math.Max(1, axis.MajorGrid.LineWidth)) { DashStyle = ToDashStyle(axis.MajorGrid.LineStyle) })
                        for (double v = min + step; v < max; v += step)
                        {
                            if (isX)
                                g.DrawLine(pen, at(v), r.Top, at(v), r.Bottom);
                            else
                                g.DrawLine(pen, r.Left, at(v), r.Right, at(v));
                        }
                    continue;
                }
                using (var pen = new Pen(axis.LineColor, Math.Max(1, axis.LineWidth)) { DashStyle = ToDashStyle(axis.LineStyle) })
                {
                    float edge = axis.Type == AxisName.X ? r.Bottom : axis.Type == AxisName.X2 ? r.Top : axis.Type == AxisName.Y ? r.Left : r.Right;
                    if (isX)
                        g.DrawLine(pen, r.Left, edge, r.Right, edge);
                    else
                        g.DrawLine(pen, edge, r.Top, edge, r.Bottom);
                }
                // Only custom labels are drawn; an axis without them gets no labels here, while
                // the library then draws its own numeric or date labels from the interval.
                Font font = axis.LabelStyle.Font ?? Font;
                using (var brush = new SolidBrush(axis.LabelStyle.FontColor))
                    foreach (CustomLabel label in axis.CustomLabels)
                    {
                        double v = (label.From + label.To) / 2;
                        if (v < min || v > max || string.IsNullOrEmpty(label.Text))
                            continue;
                        SizeF size = g.MeasureString(label.Text, font);
                        switch (axis.Type)
                        {
                            case AxisName.X:
                                g.DrawString(label.Text, font, brush, at(v) - size.Width / 2, r.Bottom + 2);
                                break;
                            case AxisName.X2:
                                g.DrawString(label.Text, font, brush, at(v) - size.Width / 2, r.Top - 2 - size.Height);
                                break;
                            case AxisName.Y:
                                g.DrawString(label.Text, font, brush, r.Left - 2 - size.Width, at(v) - size.Height / 2);
                                break;
                            default:
                                g.DrawString(label.Text, font, brush, r.Right + 2, at(v) - size.Height / 2);
                                break;
                        }
                    }
            }
        }

        private static System.Drawing.Drawing2D.DashStyle ToDashStyle(ChartDashStyle style)
        {
            return style == ChartDashStyle.NotSet ? System.Drawing.Drawing2D.DashStyle.Solid
                : (System.Drawing.Drawing2D.DashStyle)Enum.Parse(typeof(System.Drawing.Drawing2D.DashStyle), style.ToString());
        }

        private bool HasPositionedAreas()
        {
            foreach (ChartArea area in ChartAreas)
            {
                if (!area.Position.Auto)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Draws each visible area: its background, border and series over the axes' views.
        /// </summary>
        private void DrawAreas(Graphics g, Rectangle bounds)
        {
            using (var back = new SolidBrush(BackColor))
                g.FillRectangle(back, bounds);
            foreach (ChartArea area in ChartAreas)
            {
                if (area.Visible)
                    DrawAxes(g, area, true);
            }
            for (int s = 0; s < Series.Count; s++)
            {
                Series series = Series[s];
                ChartArea area = string.IsNullOrEmpty(series.ChartArea) ? (ChartAreas.Count > 0 ? ChartAreas[0] : null) : ChartAreas[series.ChartArea];
                if (area == null || !area.Visible || series.Points.Count == 0)
                    continue;
                RectangleF r = GetAreaRectangle(area);
                Axis x = series.XAxisType == AxisType.Primary ? area.AxisX : area.AxisX2;
                Axis y = series.YAxisType == AxisType.Primary ? area.AxisY : area.AxisY2;
                double x0 = x.View.GetViewMinimum(), x1 = x.View.GetViewMaximum();
                double y0 = y.View.GetViewMinimum(), y1 = y.View.GetViewMaximum();
                if (x1 <= x0 || y1 <= y0)
                    continue;
                // Every series is drawn as a line (a StepLine as steps) whatever its chart type,
                // and without markers, unlike the library, which draws each chart type in its own
                // way.
                var line = new List<PointF>();
                foreach (DataPoint point in series.Points)
                {
                    if (double.IsNaN(point.XValue) || double.IsNaN(point.YValues[0]) || double.IsInfinity(point.YValues[0]))
                        continue;
                    float px = r.X + (float)((point.XValue - x0) / (x1 - x0) * r.Width);
                    float py = r.Bottom - (float)((point.YValues[0] - y0) / (y1 - y0) * r.Height);
                    if (series.Type == SeriesChartType.StepLine && line.Count > 0)
                        line.Add(new PointF(px, line[line.Count - 1].Y));
                    line.Add(new PointF(px, py));
                }
                if (line.Count == 0)
                    continue;
                Color color = series.Color.IsEmpty ? GetColor(s) : series.Color;
                using (var pen = new Pen(color, Math.Max(1, series.BorderWidth)))
                {
                    // The series is clipped to its plot: points beyond the axes' views come in from the plot's edge.
                    System.Drawing.Drawing2D.GraphicsState state = g.Save();
                    g.SetClip(r, System.Drawing.Drawing2D.CombineMode.Intersect);
                    if (line.Count > 1)
                        g.DrawLines(pen, line.ToArray());
                    else
                        g.DrawEllipse(pen, line[0].X - 2, line[0].Y - 2, 4, 4);
                    g.Restore(state);
                }
            }
            foreach (ChartArea area in ChartAreas)
            {
                if (!area.Visible)
                    continue;
                DrawAxes(g, area, false);
                RectangleF r = GetAreaRectangle(area);
                using (var border = new Pen(area.BorderColor, Math.Max(1, area.BorderWidth)))
                    g.DrawRectangle(border, r.X, r.Y, Math.Max(0, r.Width - 1), Math.Max(0, r.Height - 1));
            }
        }

        private Color GetColor(int index)
        {
            Color[] colors = Palettes[Palette];
            return colors[index % colors.Length];
        }

        private void Draw(Graphics g, Rectangle bounds)
        {
            Rectangle plot = bounds;
            plot.Inflate(-4, -4);

            Title title = Titles.Count > 0 ? Titles[0] : null;
            string titleText = title != null ? title.Text : Title;
            if (!string.IsNullOrEmpty(titleText))
            {
                SizeF size = g.MeasureString(titleText, Font);
                var format = new StringFormat { Alignment = GetAlignment(title == null ? ContentAlignment.TopCenter : title.Alignment) };
                g.DrawString(titleText, Font, Brushes.Black, new RectangleF(plot.X, plot.Y, plot.Width, size.Height), format);
                plot.Y += (int)size.Height + 2;
                plot.Height -= (int)size.Height + 2;
            }

            var entries = new List<KeyValuePair<string, Color>>();
            for (int i = 0; i < Series.Count; i++)
            {
                if (Series[i].ShowInLegend)
                {
                    // On this path, legend entries and the shapes drawn below take their color
                    // from the palette by series index alone; Series.Color, which the library uses
                    // when it is set, is read only in DrawAreas.
                    entries.Add(new KeyValuePair<string, Color>(Series[i].Name, GetColor(i)));
                }
            }
            if (entries.Count > 0 && string.IsNullOrEmpty(Legend.InsideChartArea))
            {
                plot = DrawLegend(g, plot, entries);
            }
            if (plot.Width < 10 || plot.Height < 10 || Series.Count == 0)
            {
                return;
            }

            // The first series' type picks pie or plot for the whole chart, and chart areas play
            // no part on this path; the library draws each series by its own type in its own area.
            SeriesChartType type = Series[0].Type;
            if (type == SeriesChartType.Pie || type == SeriesChartType.Doughnut)
            {
                DrawPie(g, plot, Series[0], type == SeriesChartType.Doughnut);
            }
            else
            {
                DrawPlot(g, plot);
            }
            if (entries.Count > 0 && !string.IsNullOrEmpty(Legend.InsideChartArea))
            {
                DrawLegend(g, plot, entries);
            }
        }

        private static StringAlignment GetAlignment(ContentAlignment alignment)
        {
            switch (alignment)
            {
                case ContentAlignment.TopLeft:
                    return StringAlignment.Near;
                case ContentAlignment.TopRight:
                    return StringAlignment.Far;
                default:
                    return StringAlignment.Center;
            }
        }

        /// <summary>
        /// Draws the legend at its docking side and returns what is left for the plot.
        /// </summary>
        private Rectangle DrawLegend(Graphics g, Rectangle plot, List<KeyValuePair<string, Color>> entries)
        {
            int lineHeight = Font.Height + 2;
            int itemWidth = 0;
            foreach (var entry in entries)
            {
                itemWidth = Math.Max(itemWidth, (int)g.MeasureString(entry.Key, Font).Width + lineHeight + 4);
            }
            bool row = Legend.LegendStyle == LegendStyle.Row || Legend.Docking == LegendDocking.Top || Legend.Docking == LegendDocking.Bottom;
            var size = row ? new Size(itemWidth * entries.Count, lineHeight) : new Size(itemWidth, lineHeight * entries.Count);
            size = new Size(Math.Min(size.Width, plot.Width), Math.Min(size.Height, plot.Height));

            Rectangle rest = plot;
            var box = new Rectangle(Point.Empty, size);
            switch (Legend.Docking)
            {
                case LegendDocking.Top:
                    box.Y = plot.Y;
                    rest.Y += size.Height;
                    rest.Height -= size.Height;
                    break;
                case LegendDocking.Bottom:
                    box.Y = plot.Bottom - size.Height;
                    rest.Height -= size.Height;
                    break;
                case LegendDocking.Left:
                    box.X = plot.X;
                    rest.X += size.Width;
                    rest.Width -= size.Width;
                    break;
                default:
                    box.X = plot.Right - size.Width;
                    rest.Width -= size.Width;
                    break;
            }
            if (Legend.Docking == LegendDocking.Top || Legend.Docking == LegendDocking.Bottom)
            {
                box.X = Align(plot.X, plot.Width, size.Width);
            }
            else
            {
                box.Y = Align(plot.Y, plot.Height, size.Height);
            }

            for (int i = 0; i < entries.Count; i++)
            {
                int x = row ? box.X + i * itemWidth : box.X;
                int y = row ? box.Y : box.Y + i * lineHeight;
                using (var brush = new SolidBrush(entries[i].Value))
                {
                    g.FillRectangle(brush, x + 2, y + 2, lineHeight - 4, lineHeight - 4);
                }
                g.DrawString(entries[i].Key, Font, Brushes.Black, x + lineHeight, y);
            }
            return string.IsNullOrEmpty(Legend.InsideChartArea) ? rest : plot;
        }

        private int Align(int start, int length, int size)
        {
            switch (Legend.Alignment)
            {
                case StringAlignment.Near:
                    return start;
                case StringAlignment.Far:
                    return start + length - size;
                default:
                    return start + (length - size) / 2;
            }
        }

        private void DrawPie(Graphics g, Rectangle plot, Series series, bool doughnut)
        {
            double total = 0;
            foreach (DataPoint point in series.Points)
            {
                total += Math.Abs(point.YValues[0]);
            }
            int diameter = Math.Min(plot.Width, plot.Height) - 10;
            if (total <= 0 || diameter <= 0)
            {
                return;
            }
            var pie = new Rectangle(plot.X + (plot.Width - diameter) / 2, plot.Y + (plot.Height - diameter) / 2, diameter, diameter);
            float start = 0;
            for (int i = 0; i < series.Points.Count; i++)
            {
                DataPoint point = series.Points[i];
                float sweep = (float)(Math.Abs(point.YValues[0]) / total * 360);
                Rectangle slice = pie;
                if (point.CustomAttributes != null && point.CustomAttributes.Contains("Exploded=true"))
                {
                    double angle = (start + sweep / 2) * Math.PI / 180;
                    slice.Offset((int)(Math.Cos(angle) * 5), (int)(Math.Sin(angle) * 5));
                }
                using (var brush = new SolidBrush(GetColor(i)))
                {
                    g.FillPie(brush, slice, start, sweep);
                }
                start += sweep;
            }
            if (doughnut)
            {
                Rectangle hole = pie;
                hole.Inflate(-diameter / 4, -diameter / 4);
                using (var brush = new SolidBrush(BackColor))
                {
                    g.FillEllipse(brush, hole);
                }
            }
        }

        private static bool IsStacked(SeriesChartType type)
        {
            return type.ToString().StartsWith("Stacked", StringComparison.Ordinal);
        }

        private void DrawPlot(Graphics g, Rectangle plot)
        {
            int pointCount = 0;
            double max = 0, min = 0;
            var stackTotals = new Dictionary<int, double>();
            foreach (Series series in Series)
            {
                pointCount = Math.Max(pointCount, series.Points.Count);
                for (int i = 0; i < series.Points.Count; i++)
                {
                    foreach (double value in series.Points[i].YValues)
                    {
                        max = Math.Max(max, value);
                        min = Math.Min(min, value);
                    }
                    double total;
                    stackTotals.TryGetValue(i, out total);
                    stackTotals[i] = total + series.Points[i].YValues[0];
                }
            }
            SeriesChartType type = Series[0].Type;
            bool percent = type.ToString().EndsWith("100", StringComparison.Ordinal);
            if (IsStacked(type))
            {
                foreach (double total in stackTotals.Values)
                {
                    max = Math.Max(max, total);
                }
            }
            if (percent)
            {
                max = 100;
            }
            if (pointCount == 0 || max <= min)
            {
                return;
            }

            g.DrawLine(Pens.Black, plot.Left, plot.Top, plot.Left, plot.Bottom);
            g.DrawLine(Pens.Black, plot.Left, plot.Bottom, plot.Right, plot.Bottom);

            bool horizontal = type == SeriesChartType.Bar || type == SeriesChartType.StackedBar || type == SeriesChartType.StackedBar100;
            float slot = (horizontal ? plot.Height : plot.Width) / (float)pointCount;
            float length = horizontal ? plot.Width : plot.Height;
            Func<double, float> scale = v => (float)((v - min) / (max - min) * length);
            var stackBase = new double[pointCount];

            for (int s = 0; s < Series.Count; s++)
            {
                Series series = Series[s];
                double width;
                if (!double.TryParse(series["PointWidth"], System.Globalization.NumberStyles.Float,
                                     System.Globalization.CultureInfo.InvariantCulture, out width))
                {
                    width = 0.8;
                }
                using (var brush = new SolidBrush(GetColor(s)))
                using (var pen = new Pen(GetColor(s), Math.Max(1, series.BorderWidth)))
                {
                    var line = new List<PointF>();
                    for (int i = 0; i < series.Points.Count; i++)
                    {
                        DataPoint point = series.Points[i];
                        double value = point.YValues[0];
                        if (percent && stackTotals[i] != 0)
                        {
                            value = value / stackTotals[i] * 100;
                        }
                        float center = slot * i + slot / 2;
                        bool stacked = IsStacked(series.Type);
                        float from = scale(stacked ? stackBase[i] : 0);
                        float to = scale(stacked ? stackBase[i] + value : value);
                        stackBase[i] += value;
                        float x = plot.Left + center;
                        switch (series.Type)
                        {
                            case SeriesChartType.Column:
                            case SeriesChartType.StackedColumn:
                            case SeriesChartType.StackedColumn100:
                            case SeriesChartType.Bar:
                            case SeriesChartType.StackedBar:
                            case SeriesChartType.StackedBar100:
                            {
                                int count = stacked ? 1 : Series.Count;
                                float w = (float)(slot * width) / count;
                                float offset = center - (float)(slot * width) / 2 + (stacked ? 0 : s * w);
                                RectangleF r = horizontal
                                    ? new RectangleF(plot.Left + from, plot.Top + offset, to - from, w)
                                    : new RectangleF(plot.Left + offset, plot.Bottom - to, w, to - from);
                                g.FillRectangle(brush, r);
                                break;
                            }
                            case SeriesChartType.Point:
                                g.FillEllipse(brush, plot.Left + (float)((point.XValue - 0) / Math.Max(1, max) * plot.Width) - 3, plot.Bottom - to - 3, 6, 6);
                                break;
                            case SeriesChartType.Bubble:
                            {
                                float size = point.YValues.Length > 1 ? (float)point.YValues[1] * 3 : 6;
                                g.FillEllipse(brush, x - size / 2, plot.Bottom - to - size / 2, size, size);
                                break;
                            }
                            case SeriesChartType.Stock:
                            case SeriesChartType.CandleStick:
                                g.DrawLine(pen, x, plot.Bottom - scale(point.YValues[0]), x, plot.Bottom - scale(point.YValues.Length > 1 ? point.YValues[1] : value));
                                if (point.YValues.Length > 3)
                                {
                                    g.DrawLine(pen, x, plot.Bottom - scale(point.YValues[3]), x + slot / 4, plot.Bottom - scale(point.YValues[3]));
                                    if (series["ShowOpenClose"] != "Close")
                                    {
                                        g.DrawLine(pen, x - slot / 4, plot.Bottom - scale(point.YValues[2]), x, plot.Bottom - scale(point.YValues[2]));
                                    }
                                }
                                break;
                            default:
                                line.Add(new PointF(x, plot.Bottom - to));
                                break;
                        }
                    }
                    if (line.Count > 1)
                    {
                        if (series.Type == SeriesChartType.Area || series.Type == SeriesChartType.StackedArea || series.Type == SeriesChartType.StackedArea100)
                        {
                            line.Add(new PointF(line[line.Count - 1].X, plot.Bottom));
                            line.Add(new PointF(line[0].X, plot.Bottom));
                            g.FillPolygon(brush, line.ToArray());
                        }
                        else if (series.Type == SeriesChartType.Spline)
                        {
                            g.DrawCurve(pen, line.ToArray());
                        }
                        else
                        {
                            g.DrawLines(pen, line.ToArray());
                        }
                    }
                }
            }

            for (int i = 0; i < pointCount; i++)
            {
                string label = Series[0].Points.Count > i ? Series[0].Points[i].AxisLabel : null;
                if (!string.IsNullOrEmpty(label))
                {
                    if (horizontal)
                        g.DrawString(label, Font, Brushes.Black, plot.Left - Font.Height, plot.Top + slot * i + slot / 2 - Font.Height / 2f);
                    else
                        g.DrawString(label, Font, Brushes.Black, plot.Left + slot * i + slot / 2 - Font.Height / 3f, plot.Bottom - Font.Height);
                }
            }
        }
    }
}
