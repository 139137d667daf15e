// Stand-in for the drawing engine of Dundas Chart for ASP.NET: each visible chart area is drawn by a
// ZedGraph pane (GDI+) into one PNG image; then PostPaint handlers draw over it and the titles are written.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Zed = ZedGraph;

namespace Dundas.Charting.WebControl
{
    /// <summary>
    /// This stub draws only the areas, axis lines, scales, major grids, series and titles. Custom
    /// labels, sub-axes, cursors, scroll bars, tick marks, minor grids and per-point labels and
    /// markers set on the model are not drawn, unlike the library.
    /// </summary>
    internal static class ChartRenderer
    {
        public static byte[] RenderPng(Chart chart)
        {
            int width = chart.Width.IsEmpty ? 800 : (int)chart.Width.Value;
            int height = chart.Height.IsEmpty ? 400 : (int)chart.Height.Value;
            using (var bitmap = new Bitmap(width, height))
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                graphics.Clear(chart.BackColor.IsEmpty ? Color.White : chart.BackColor);

                var panes = new Dictionary<string, Zed.GraphPane>();
                var visibleAreas = new List<ChartArea>();
                foreach (ChartArea area in chart.ChartAreas)
                {
                    if (area.Visible)
                    {
                        visibleAreas.Add(area);
                    }
                }
                for (int i = 0; i < visibleAreas.Count; i++)
                {
                    ChartArea area = visibleAreas[i];
                    RectangleF rect = area.Position.Auto
                        ? new RectangleF(0, height * i / (float)visibleAreas.Count, width, height / (float)visibleAreas.Count)
                        : new RectangleF(area.Position.X * width / 100f, area.Position.Y * height / 100f,
                                         area.Position.Width * width / 100f, area.Position.Height * height / 100f);
                    Zed.GraphPane pane = CreatePane(area, rect);
                    foreach (Series series in chart.Series)
                    {
                        if (series.ChartArea == area.Name)
                        {
                            AddSeries(pane, series);
                        }
                    }
                    pane.AxisChange(graphics);
                    pane.Draw(graphics);
                    panes[area.Name] = pane;
                }

                chart.OnPostPaint(new ChartPaintEventArgs(new ChartGraphics(graphics, new SizeF(width, height),
                    (areaName, axis, value) => GetPositionFromAxis(panes, areaName, axis, value, width, height))));

                float top = 0;
                foreach (Title title in chart.Titles)
                {
                    if (string.IsNullOrEmpty(title.Text))
                    {
                        continue;
                    }
                    Font font = title.Font ?? new Font(FontFamily.GenericSansSerif, 10f);
                    SizeF size = graphics.MeasureString(title.Text, font);
                    using (var brush = new SolidBrush(title.Color.IsEmpty ? Color.Black : title.Color))
                    {
                        graphics.DrawString(title.Text, font, brush, (width - size.Width) / 2, top);
                    }
                    top += size.Height;
                }

                using (var stream = new MemoryStream())
                {
                    bitmap.Save(stream, ImageFormat.Png);
                    return stream.ToArray();
                }
            }
        }

        private static double GetPositionFromAxis(Dictionary<string, Zed.GraphPane> panes, string areaName, AxisName axis,
                                                  double value, int width, int height)
        {
            Zed.GraphPane pane;
            if (!panes.TryGetValue(areaName, out pane))
            {
                return double.NaN;
            }
            Zed.CoordType coordType = axis == AxisName.Y2 ? Zed.CoordType.AxisXY2Scale : Zed.CoordType.AxisXYScale;
            PointF point = pane.GeneralTransform(value, value, coordType);
            return axis == AxisName.X || axis == AxisName.X2 ? point.X * 100.0 / width : point.Y * 100.0 / height;
        }

        private static Zed.GraphPane CreatePane(ChartArea area, RectangleF rect)
        {
            var pane = new Zed.GraphPane(rect, string.Empty, string.Empty, string.Empty);
            pane.Title.IsVisible = false;
            pane.Legend.IsVisible = false;
            pane.Border.IsVisible = area.BorderStyle != ChartDashStyle.NotSet && area.BorderWidth > 0;
            pane.Border.Color = area.BorderColor;
            if (!area.BackColor.IsEmpty)
            {
                pane.Chart.Fill = new Zed.Fill(area.BackColor);
            }
            // Both time axes show the same range: one time scale is drawn, below the plot.
            pane.XAxis.Type = Zed.AxisType.Date;
            // The X scale here is a date scale whatever the series' XValueType, unlike the
            // library, which takes the axis type from the values.
            CopyAxis(area.AxisX.Enabled == AxisEnabled.False ? area.AxisX2 : area.AxisX, pane.XAxis);
            pane.X2Axis.IsVisible = false;
            CopyAxis(area.AxisY, pane.YAxis);
            CopyAxis(area.AxisY2, pane.Y2Axis);
            return pane;
        }

        private static void CopyAxis(Axis axis, Zed.Axis target)
        {
            target.IsVisible = axis.Enabled != AxisEnabled.False;
            target.Title.IsVisible = false;
            target.Color = axis.LineColor;
            if (!double.IsNaN(axis.Minimum))
            {
                target.Scale.Min = axis.Minimum;
            }
            if (!double.IsNaN(axis.Maximum))
            {
                target.Scale.Max = axis.Maximum;
            }
            // A time axis keeps the steps ZedGraph picks for its range.
            if (!double.IsNaN(axis.Interval) && axis.Interval > 0 && target.Type != Zed.AxisType.Date)
            {
                target.Scale.MajorStep = axis.Interval;
            }
            target.Scale.IsVisible = axis.LabelStyle.Enabled;
            if (!axis.LabelStyle.FontColor.IsEmpty)
            {
                target.Scale.FontSpec.FontColor = axis.LabelStyle.FontColor;
            }
            if (!string.IsNullOrEmpty(axis.LabelStyle.Format) && target.Type == Zed.AxisType.Date)
            {
                target.Scale.Format = axis.LabelStyle.Format;
            }
            target.MajorGrid.IsVisible = axis.MajorGrid.Enabled;
            target.MajorGrid.Color = axis.MajorGrid.LineColor;
        }

        private static void AddSeries(Zed.GraphPane pane, Series series)
        {
            var points = new Zed.PointPairList();
            foreach (DataPoint point in series.Points)
            {
                points.Add(point.XValue, point.YValues.Length > 0 ? point.YValues[0] : double.NaN);
            }
            Color color = series.Color.IsEmpty ? Color.Black : series.Color;
            Zed.CurveItem curve;
            // Only Column becomes bars here; every other type, Pie and Doughnut included, is drawn
            // as a curve, unlike the library, which draws pies and doughnuts as such.
            if (series.Type == SeriesChartType.Column)
            {
                curve = pane.AddBar(series.Name, points, color);
            }
            else
            {
                Zed.LineItem line = pane.AddCurve(series.Name, points, series.BorderColor.IsEmpty ? color : series.BorderColor,
                    series.Type == SeriesChartType.Point ? Zed.SymbolType.Circle : Zed.SymbolType.None);
                line.Line.Width = Math.Max(1, series.BorderWidth);
                line.Line.IsVisible = series.Type != SeriesChartType.Point;
                line.Line.IsSmooth = series.Type == SeriesChartType.Spline || series.Type == SeriesChartType.SplineArea;
                line.Line.StepType = series.Type == SeriesChartType.StepLine ? Zed.StepType.ForwardStep : Zed.StepType.NonStep;
                if (series.Type == SeriesChartType.Area || series.Type == SeriesChartType.SplineArea)
                {
                    line.Line.Fill = new Zed.Fill(color);
                }
                curve = line;
            }
            curve.IsY2Axis = series.YAxisType == AxisType.Secondary;
        }
    }
}
