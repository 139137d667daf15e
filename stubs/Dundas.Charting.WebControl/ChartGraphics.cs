// Stand-in for Dundas.Charting.WebControl.ChartGraphics: drawing over a painted chart, with the conversion
// of axis values and relative (percent) coordinates to pixels.
using System;
using System.Drawing;

namespace Dundas.Charting.WebControl
{
    public class ChartGraphics
    {
        private readonly Graphics _graphics;
        private readonly SizeF _size;
        private readonly Func<string, AxisName, double, double> _positionFromAxis;

        internal ChartGraphics(Graphics graphics, SizeF size, Func<string, AxisName, double, double> positionFromAxis)
        {
            _graphics = graphics;
            _size = size;
            _positionFromAxis = positionFromAxis;
        }

        public Graphics Graphics
        {
            get { return _graphics; }
        }

        /// <summary>Relative position (percent of the chart) of an axis value.</summary>
        public double GetPositionFromAxis(string chartAreaName, AxisName axis, double axisValue)
        {
            return _positionFromAxis(chartAreaName, axis, axisValue);
        }

        /// <summary>Pixel point of a relative point.</summary>
        public PointF GetAbsolutePoint(PointF point)
        {
            return new PointF(point.X * _size.Width / 100f, point.Y * _size.Height / 100f);
        }

        public void DrawLine(Pen pen, PointF first, PointF second)
        {
            _graphics.DrawLine(pen, first, second);
        }
    }
}
