using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Tools.UIBlocks.OperationProgress
{
	/// <summary>
	/// Lines on circle progress.
	/// </summary>
	public sealed class LinesOnCircleProgress : OperationProgress
	{
		#region Fields
		// default line count.
		public const int LinesCount = 24;

		// default line width.
		public const int LineWidth = 2;

		// default number of lines, which will be display per 1 second.
		public const int LinesPerSecond = 2;

		// opacity.
		private int opacity;

		// color.
		private readonly Color color;

		// line count.
		private readonly int linesCount;

		// line width.
		private readonly int lineWidth;
		
		// number of lines, which will be display in 1 second.
		private readonly int linesPerSecond;
		#endregion

		/// <summary>
		/// Initializes a new instance of the <see cref="LinesOnCircleProgress"/> class.
		/// </summary>
		/// <param name="caption">Caption.</param>
		/// <param name="color">Color.</param>
		/// <param name="opacity">Opacity is [0..100].</param>
		/// <param name="linesCount">Line count.</param>
		/// <param name="lineWidth">Line width.</param>
		/// <param name="linesPerSec">Number of lines, which will be display in 1 second.</param>
		/// <exception cref="ArgumentException">Thrown when one or more arguments have unsupported or illegal values.</exception>
		public LinesOnCircleProgress(string caption, Color color, int opacity, int linesCount, int lineWidth, int linesPerSec) : base(caption)
		{
			// Opacity must lie in 0..100 because it is scaled to an alpha byte below: 100 gives
			// 255 and 50 gives 127.
			Constraints.CheckBounds(opacity, 0, 100, "value");
			// Line count, width and lines per second must be positive. The drawing code divides
			// 360 by the line count and steps angles by the result.
			Constraints.CheckParamPositive(linesCount);
			Constraints.CheckParamPositive(lineWidth);
			Constraints.CheckParamPositive(linesPerSec);

			this.color = color;
			this.opacity = opacity;
			this.linesCount = linesCount;
			this.lineWidth = lineWidth;
			linesPerSecond = linesPerSec;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="LinesOnCircleProgress"/> class.
		/// </summary>
		/// <param name="caption">Caption.</param>
		/// <param name="color">Color.</param>
		/// <param name="opacity">Opacity.</param>
		/// <exception cref="ArgumentException">Thrown when one or more arguments have unsupported or illegal values.</exception>
		public LinesOnCircleProgress(string caption, Color color, int opacity) : this(caption, color, opacity, LinesCount, LineWidth, LinesPerSecond)
		{
		}

		/// <summary>
		/// Gets or sets the opacity.
		/// </summary>
		public int Opacity
		{
			get
			{
				return opacity;
			}

			set
			{
				Constraints.CheckBounds(value, 0, 100, "value");
				opacity = value;
			}
		}

		/// <summary>
		/// Draws this instance.
		/// </summary>
		/// <param name="host">Operation progress host.</param>
		public override void Draw(IOperationProgressHost host)
		{
			// Drawing is skipped when the host has no surface, no start time or an empty size.
			// This lets hosts call Draw before an operation begins.
			Graphics surface = host.GetSurface();
			PointF location = host.Location;
			SizeF size = host.Size;
			DateTime? operationStartTime = host.OperationStartTime;

			if (surface == null || !operationStartTime.HasValue || size == SizeF.Empty)
			{
				return;
			}

			DateTime startTime = operationStartTime.Value;
			TimeSpan lapsedTime = DateTime.UtcNow - startTime;
			// The outer radius leaves half a line width free on each side so that round caps stay
			// inside the host. For example, width 100 and line width 2 give largeR 49, and smallR
			// is then 29.
			int largeR = (int)(size.Width - lineWidth) / 2;
			int smallR = (int)(largeR * 0.6);

			GraphicsState gs = surface.Save();
			// This maps opacity 0..100 onto alpha 0..255. Integer division truncates, so 50 gives
			// 127.
			Color opacityColor = Color.FromArgb(255 * opacity / 100, color);

			// The seconds counter is drawn only below 1000 seconds, so that at most three digits
			// have to fit inside the inner square.
			if (lapsedTime.TotalSeconds < 1000)
			{
				// The text box is the square inscribed in the inner circle. Its side is
				// smallR*sqrt(2), and it is offset from the center by smallR/sqrt(2).
				DrawTimeString(((int)lapsedTime.TotalSeconds).ToString(),
					new PointF(
						location.X + lineWidth / 2f + (float)(largeR - smallR / Math.Sqrt(2)),
						location.Y + lineWidth / 2f + (float)(largeR - smallR / Math.Sqrt(2))),
					new SizeF((float)(smallR * Math.Sqrt(2)), (float)(smallR * Math.Sqrt(2))),
					surface,
					opacityColor);
			}

			// Integer division: 24 lines give 15 degrees each. A count that does not divide 360
			// leaves a gap at the end of the ring, and a count above 360 gives a step of 0.
			int degree = 360 / linesCount;
			// This is the arc to fill, in degrees, wrapping every 360. With the defaults each
			// second adds 30 degrees (two lines), so after 5.5 s the arc is 165 degrees and 11
			// lines are drawn.
			double counter = (lapsedTime.TotalSeconds % linesCount * degree * linesPerSecond) % 360;

			// Lines start at angle 0, which points along +X. Because Y grows downward, increasing
			// angles run clockwise on screen.
			for (int angleDeg = 0; angleDeg < counter; angleDeg += degree)
			{
				float angleRad = DegreesToRad(angleDeg);

				KeyValuePair<PointF, PointF> linePoints = GetLine(angleRad, new PointF(location.X + size.Width / 2, location.Y + size.Height / 2), largeR, smallR);
				// Each gradient runs from white at the inner end to the opacity color at the outer
				// end. Its endpoints sit slightly beyond the line so the round caps are covered
				// too.
				KeyValuePair<PointF, PointF> gradientLinePoints = GetGradientPoints(angleRad, new PointF(location.X + size.Width / 2, location.Y + size.Height / 2), largeR, smallR);

				using (
					var linearGradientBrush = new LinearGradientBrush(gradientLinePoints.Key, gradientLinePoints.Value, Color.White, opacityColor))
				using (
					var linePen =
						new Pen(linearGradientBrush, lineWidth)
							{ StartCap = LineCap.Round, EndCap = LineCap.Round })
				{
					surface.DrawLine(linePen, linePoints.Key, linePoints.Value);
				}
			}

			// This undoes any state changes made while drawing, so the host's Graphics is left as
			// it was received.
			surface.Restore(gs);
		}

		/// <summary>
		/// Draws the string with total seconds.
		/// </summary>
		/// <param name="totalSeconds">Total seconds.</param>
		/// <param name="location">Location.</param>
		/// <param name="size">Size.</param>
		/// <param name="g">Graphics surface.</param>
		/// <param name="textColor">Text color.</param>
		private static void DrawTimeString(string totalSeconds, PointF location, SizeF size, Graphics g, Color textColor)
		{
			// The font size is 70% of the box height, truncated to whole points. A very small host
			// can reach 0, which Font rejects.
			using (var font = new Font(FontFamily.GenericSansSerif, (int)(size.Height * 0.7)))
			{
				SizeF stringSize = g.MeasureString(totalSeconds, font);

				using (var sb = new SolidBrush(textColor))
				{
					g.DrawString(
						totalSeconds,
						font,
						sb,
						location.X + (size.Width - stringSize.Width) / 2,
						location.Y + (size.Height - stringSize.Height) / 2);
				}
			}
		}

		/// <summary>
		/// Gets the line.
		/// </summary>
		/// <param name="angleRad">Angle in radian.</param>
		/// <param name="center">Center point.</param>
		/// <param name="lageR">Large radius.</param>
		/// <param name="smallR">Small radius.</param>
		/// <returns></returns>
		private static KeyValuePair<PointF, PointF> GetLine(float angleRad, PointF center, int lageR, int smallR)
		{
			// The pair runs from the inner point to the outer point, both on the same ray from the
			// center.
			var smallP = new PointF((float)(smallR * Math.Cos(angleRad) + center.X), (float)(smallR * Math.Sin(angleRad) + center.Y));
			var largeP = new PointF((float)(lageR * Math.Cos(angleRad) + center.X), (float)(lageR * Math.Sin(angleRad) + center.Y));

			return new KeyValuePair<PointF, PointF>(smallP, largeP);
		}

		/// <summary>
		/// Gets the gradient points.
		/// </summary>
		/// <param name="angleRad">Angle in radian.</param>
		/// <param name="center">Central point.</param>
		/// <param name="lageR">Large radius.</param>
		/// <param name="smallR">Small radius.</param>
		/// <returns>
		/// Point.
		/// </returns>
		private static KeyValuePair<PointF, PointF> GetGradientPoints(float angleRad, PointF center, int lageR, int smallR)
		{
			// The gradient is stretched 2 px past each end of the line so the cap ends still get
			// gradient colors.
			var smallTp = new PointF((float)((smallR - 2) * Math.Cos(angleRad) + center.X), (float)((smallR - 2) * Math.Sin(angleRad) + center.Y));
			var largeTP = new PointF((float)((lageR + 2) * Math.Cos(angleRad) + center.X), (float)((lageR + 2) * Math.Sin(angleRad) + center.Y));

			return new KeyValuePair<PointF, PointF>(smallTp, largeTP);
		}

		/// <summary>
		/// Degreeses to radian.
		/// </summary>
		/// <param name="degrees">Degrees.</param>
		/// <returns></returns>
		private static float DegreesToRad(int degrees)
		{
			return (float)(degrees * Math.PI / 180);
		}
	}
}
