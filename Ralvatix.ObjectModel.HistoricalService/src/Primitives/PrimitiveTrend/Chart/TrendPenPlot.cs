/*
 * Builds, caches and paints the graphics path for one trend pen. CreateLinePath locates the
 * visible slice of pen data by binary search on X, wraps it in a scaled read-only view, and may
 * average it to one point per pixel. It turns those points into a GraphicsPath for the pen's
 * drawing mode and stores both in m_drawInfo. Fill and DrawLine only read m_drawInfo, so
 * CreateLinePath or CreateEmptyLinePath must run before them; Draw calls them in that order.
 * Overflow exceptions from GDI+ drawing are passed to __TrendChartError instead of being rethrown.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend.Limits;
using Ralvatix.ObjectModel.HistoricalService.Resources;

namespace Ralvatix.ObjectModel.HistoricalService.Primitives.PrimitiveTrend.Chart
{
	/// <summary>
	/// Класс, отвечающий за отображение графика тренда
	/// </summary>
	/// <remarks>
	/// <para>
	/// При отображении остается нерешенным вопрос:
	/// <para>- производительности, так как мы используем участками повторное вычисление тех точек,
	/// которые уже вычислялись для отображения графика стержня тренда; </para>
	/// </para>
	/// </remarks>
	internal class TrendPenPlot
	{
		/// <summary>
		/// Used by InitializePlotPoints, averaging is considered only once the slice holds at least
		/// twice as many points as the viewport is wide. For example, a 300 px viewport needs 600
		/// or more points.
		/// </summary>
		private const float PointInterpolationNeedFactor = 2;

		private readonly PenStyle m_style;
		private readonly TrendPointStyle m_trendPointStyle;
		private readonly LimitDataSet<LineStyle> m_limitStyles;
		private readonly ITrendPenData m_penData;
		/// <summary>
		/// Holds the points and path from the last CreateLinePath or CreateEmptyLinePath call. The
		/// struct's default has a null LinePath until one of them runs. This object owns the path
		/// and disposes it when it is replaced.
		/// </summary>
		private DrawInfo m_drawInfo;
		/// <summary>
		/// Read through Owner by PenPointWrapperList.GetCoefficient to reach the trend. While it is
		/// null, every Y value is scaled by 1.
		/// </summary>
		private TrendChart m_trendChart;


		/// <summary>
		/// Создает объект отображения пера тренда
		/// </summary>
		public TrendPenPlot(PenStyle style, TrendPointStyle trendPointStyle, LimitDataSet<LineStyle> limitStyles, ITrendPenData penData)
		{
			m_style = style;
			m_trendPointStyle = trendPointStyle;
			m_limitStyles = limitStyles;
			m_penData = penData;
		}

        public bool Visible
        {
            get
            {
                // A pen with no data points counts as hidden even when its style is visible.
                return m_style.Visible && m_penData.PointCount > 0;
            }
        }

		/// <summary>
		/// График, которому принадлежит этот объект
		/// </summary>
		public TrendChart Owner
		{
			get
			{
				return m_trendChart;
			}
			set
			{
				m_trendChart = value;
			}
		}


		/// <summary>
		/// Отображает перо тренда: строит линию, закрашивает её и рисует линию, точки и границы
		/// </summary>
		public void Draw(Graphics g, ITrendCoordMapping map, RectangleT plotWindow, double yPlotBase, bool showPoints, bool useLimitStyles, bool isLightPen)
		{
		    // Rebuilds m_drawInfo first, because both Fill and DrawLine read the path and points
		    // it stores.
		    CreateLinePath(plotWindow, map, isLightPen);

		    // The fill is painted before the line so that the line and its point markers stay on
		    // top of it.
		    Fill(plotWindow, map, yPlotBase, g);

            DrawLine(plotWindow, map, g, showPoints, useLimitStyles);
		}

        /// <summary>
        /// Закрашивание линии тренда
        /// </summary>
        public void Fill(RectangleT plotWindow, ITrendCoordMapping map, double yPlotBase, Graphics g)
	    {
		    if (m_style.IsFilled)
		    {
                // The brush is sized to the whole plot window in viewport coordinates, not to the
                // path's bounds. A gradient therefore spans the full chart area.
                var bounds = map.WindowToViewport(plotWindow);
                
                RectangleF windowRect = new RectangleF(bounds.X, bounds.Y, bounds.Width, bounds.Height);

                using (Brush fillBrush = m_style.FillBrush.GetBrush(windowRect))
		        {
		            // CreateLineFillPath works on a clone, so closing the shape down to yPlotBase
		            // leaves the stored line path unchanged for DrawLine.
		            using (GraphicsPath plotPath = CreateLineFillPath(m_drawInfo.LinePath, map, yPlotBase))
		            {
		                try
		                {
		                    g.FillPath(fillBrush, plotPath);
		                }
		                catch(OverflowException)
		                {
		                    __TrendChartError.OverflowErrorOnFillPen();
		                }
		            }
		        }
		    }
	    }

	    /// <summary>
        /// Отрисовка линии тренда, её точек и границ
        /// </summary>
        public void DrawLine(RectangleT plotWindow, ITrendCoordMapping map, Graphics g, bool showPoints, bool useLimitStyles)
	    {
	        using (Pen pen = new Pen(m_style.Line.Color, m_style.Line.Width))
	        {
	            pen.DashStyle = m_style.Line.DashStyle;

	            try
	            {
	                g.DrawPath(pen, m_drawInfo.LinePath);
	            }
	            catch (OverflowException)
	            {
	                __TrendChartError.OverflowErrorOnDrawPenLine();
	            }
	        }

	        PenPointStyleType type = m_style.PenPointStyleType;

	        // With the pen's own point style, dots are always drawn and showPoints is ignored.
	        // Otherwise they appear only when showPoints is set.
	        if (type == PenPointStyleType.PenStyle)
	        {
		        DrawPoints(g, map, m_drawInfo.Points, plotWindow);
	        }
	        else
	        {
	            if (showPoints)
	            {
                    DrawPoints(g, map, m_drawInfo.Points, plotWindow);
	            }
	        }

	        // Limit lines are drawn last, over the trend line and its points.
	        DrawLimitLines(g, map, plotWindow, useLimitStyles);
	    }

        /// <summary>
        /// Создание графического пути для линии тренда
        /// </summary>
        public void CreateLinePath(RectangleT plotWindow, ITrendCoordMapping map, bool isLightPen)
        {
            int idxLeftmost;
            int idxRightmost;

            // On return the range also includes the nearest point on each side of the window, when
            // one exists. This lets the line enter and leave through the plot edges.
            FindPointRange(plotWindow.X, plotWindow.X + plotWindow.Width, out idxLeftmost, out idxRightmost);

            if (m_style.LineDrawingMode == LineDrawingMode.FairedCurve)
            {
                // Smooth curves need a neighbour beyond each end to shape the edge segments, so
                // the range is widened by one more point on each side.
                CheckPointSufficiencyForFairedCurve(ref idxLeftmost, ref idxRightmost);
            }

            var plotPoints = InitializePlotPoints(map, plotWindow, idxLeftmost, idxRightmost);

            // Begins as an empty path, which is kept when there are no points. Each replacement
            // disposes the previous instance first.
            GraphicsPath linePath = new GraphicsPath();
            if (plotPoints.Count > 1)
            {
                linePath.Dispose();
                linePath = CreateLinePath(m_style.LineDrawingMode, map, plotPoints, plotWindow.Y - plotWindow.Height, plotWindow.Y);
            }
            else
            {
                if (plotPoints.Count == 1)
                {
                    linePath.Dispose();
                    // A single point becomes a horizontal line to the right edge or to the current
                    // time. The result is empty if the point lies outside the window or the mode
                    // is DiscreteJoining0and1.
                    linePath = CreateStraightLinePath(m_style.LineDrawingMode, map, plotPoints[0], plotWindow.X,
                        plotWindow.Width);
                }
            }

            // Completing the line extends the trend flat from its last value up to the right edge
            // of the window, or to the current time if that comes earlier.
            if (m_style.CompleteStraightLine)
            {
                if (linePath.PointCount > 0)
                {
                    linePath.AddLine(linePath.GetLastPoint(), new PointF(GetLastPlotXPoint(map, plotWindow.X, plotWindow.Width), linePath.GetLastPoint().Y));
                }
                else
                {
                    // Reached when points exist but no path was built, such as a single point
                    // outside the window or a single point in 0/1 mode.
                    if (plotPoints.Count > 0)
                    {
                        var points = new List<PointT>(plotPoints);
                        // A synthetic point at the current UTC time with the first point's Y makes
                        // the builder draw a flat line up to now.
                        points.Add(new PointT(DateTime.UtcNow.Ticks, plotPoints[0].Y));

                        linePath.Dispose();
                        linePath = CreateLinePath(m_style.LineDrawingMode, map, points, plotWindow.Y - plotWindow.Height, plotWindow.Y);
                    }
                    
                }
            }

            if (m_drawInfo.LinePath != null)
            {
                // Disposes the path from the previous build before it is replaced. Without this,
                // each redraw would leak a GDI+ path.
                m_drawInfo.LinePath.Dispose();
            }
            m_drawInfo = new DrawInfo(plotPoints, linePath);
	    }

		/// <summary>
		/// Создает пустую линию тренда
		/// </summary>
        public void CreateEmptyLinePath()
		{
            if (m_drawInfo.LinePath != null)
            {
                m_drawInfo.LinePath.Dispose();
            }
            // Gives Fill and DrawLine an empty point list and an empty path to work on, so nothing
            // is drawn.
            m_drawInfo = new DrawInfo(new List<PointT>(), new GraphicsPath());
		}

	    private static GraphicsPath CreateLinePath(LineDrawingMode mode, ITrendCoordMapping map, IList<PointT> points, double yBottom, double yTop)
		{
            switch (mode)
            {
				case LineDrawingMode.FairedCurve:
					// FairedCurve and DiscreteJoining0and1 have their own builders. Every other
					// mode goes to the sharp-line builder, which handles BrokenLine and the two
					// step modes.
					return CreateFairedCurvePath(map, points);
                case LineDrawingMode.DiscreteJoining0and1:
					return CreateBooleanLinePath(map, points, yBottom, yTop);
                default:
					return CreateSharpLinePath(mode, map, points);
			}
		}

        private static GraphicsPath CreateStraightLinePath(LineDrawingMode lineDrawingMode, ITrendCoordMapping map, PointT t, long left, long width)
        {
            GraphicsPath path = new GraphicsPath();

            // если проводят прямую, и эта самая точка находится в этой области
            if ((lineDrawingMode != LineDrawingMode.DiscreteJoining0and1 && left <= t.X) &&
                (t.X < left + width))
            {
                // The line is horizontal at the point's viewport Y. It runs from the point's own X
                // to the last plot X.
                float allTextEditorY = map.WindowToViewport(t).Y;

                float left2 = map.WindowToViewportXcoord(t.X);

                float right = GetLastPlotXPoint(map, left, width);

                path.AddLine(left2, allTextEditorY, right, allTextEditorY);
            }
            return path;
        }

        private static float GetLastPlotXPoint(ITrendCoordMapping map, long x, long width)
        {
            // Compares against the current UTC time in ticks, so window X values are assumed to be
            // UTC ticks.
            long nowTime = DateTime.UtcNow.Ticks;

            // Stops at the right edge, or at now if the window reaches past it. For example, with
            // X=1000, Width=500 and now=1200, 1500 is not below 1200, so the line ends 200 ticks
            // to the right of X.
            return map.WindowToViewportXcoord(x) + ((x + width < nowTime) ? map.WindowToViewportXdim(width) : map.WindowToViewportXdim(nowTime - x));
        }

        private static GraphicsPath CreateFairedCurvePath(ITrendCoordMapping map, IList<PointT> points)
        {
            // More than three points are drawn segment by segment with a sliding window of four.
            // Two or three points use a single curve. Fewer give an empty path.
            if (points.Count > 3)
            {
                return CreateLargeFairedCurvePath(map, points);
            }

            if (points.Count > 1)
            {
                return CreateSmallFairedCurvePath(map, points);
            }

            return new GraphicsPath();
        }

        private static GraphicsPath CreateSmallFairedCurvePath(ITrendCoordMapping map, IList<PointT> points)
        {
            PointF[] ps = new PointF[points.Count];
            for (int i = 0; i < points.Count; i++)
            {
                PointF tp = map.WindowToViewport(points[i]);
                // Starts at lesser than '0'px. It must start exactly at the border of the plot area
                if (i == 0 && tp.X < 0)
                {
                    // The first point is off the left edge, so it is moved along the line towards
                    // the second point until X reaches 0.
                    tp = CorrectPointPosition(tp, (points.Count < 2 ? Point.Empty : map.WindowToViewport(points[1])));
                }
            
                ps[i] = tp;
            }

            GraphicsPath path = new GraphicsPath();
            // Tension comes from the segment lengths. Two points always get 0.5, and three points
            // get less when their two segments differ in length.
            path.AddCurve(ps, CalcRatioCurveTension(ps));

            return path;
        }

        private static GraphicsPath CreateLargeFairedCurvePath(ITrendCoordMapping map, IList<PointT> points)
        {
            GraphicsPath path = new GraphicsPath();

            // Holds four consecutive viewport points. The segment being drawn is always between
            // ps[1] and ps[2], except for the first call.
            PointF[] ps = new PointF[4];
            for (int i = 0; i < 4; i++)
            {
                PointF tp = map.WindowToViewport(points[i]);
                // Starts at lesser than '0'px. It must start exactly at the border of the plot area
                if (i == 0 && tp.X < 0)
                {
                    tp = CorrectPointPosition(tp, (points.Count < 2 ? Point.Empty : map.WindowToViewport(points[1])));
                }
            
                ps[i] = tp;
            }

            // Draws only the first segment, from ps[0] to ps[1]. ps[2] is used just to shape the
            // curve at its end.
            path.AddCurve(ps, 0, 1, CalcRatioCurveTension(ps));

            for (int i = 1; i < points.Count - 2; i++)
            {
                // Loads the next point and draws the middle segment. The array is then shifted
                // left by one. With five points, the loop draws segments 1→2 and 2→3.
                ps[3] = map.WindowToViewport(points[i + 2]);

                path.AddCurve(ps, 1, 1, CalcRatioCurveTension(ps));

                for (int j = 0; j < 3; j++)
                {
                    ps[j] = ps[j + 1];
                }
            }
            // Draws the last segment. Here ps[3] repeats the last point because the final shift
            // copied it, so no neighbour beyond the end is needed.
            path.AddCurve(ps, 1, 1, CalcRatioCurveTension(ps));

            return path;
        }

        private static GraphicsPath CreateSharpLinePath(LineDrawingMode mode, ITrendCoordMapping map, IList<PointT> points)
        {
            GraphicsPath path = new GraphicsPath();

            if (points.Count > 1)
            {
                PointF p1 = map.WindowToViewport(points[0]);
                // Starts at lesser than '0'px. It must start exactly at the border of the plot area
                if (p1.X < 0)
                {
                    // A broken line keeps its slope, so its first point is moved along the segment
                    // to X=0. Step modes start with a horizontal or vertical run, so only X is
                    // clamped.
                    if (mode == LineDrawingMode.BrokenLine)
                    {
                        PointF firstVisiblePoint = (points.Count < 2 ? Point.Empty : map.WindowToViewport(points[1]));

                        p1 = CorrectPointPosition(p1, firstVisiblePoint);
                    }
                    else
                    {
                        p1.X = 0;
                    }
                }

                for (int i = 0; i < points.Count - 1; i++)
                {
                    PointF p2 = map.WindowToViewport(points[i + 1]);
                    switch (mode)
                    {
                        case LineDrawingMode.BrokenLine:
                            path.AddLine(p1, p2);
                            break;
                        case LineDrawingMode.DiscreteStepByValueI:
                            // In DiscreteStepByValueI, the previous value is held until the next
                            // point's X, then the line jumps vertically.
                            path.AddLine(p1.X, p1.Y, p2.X, p1.Y);
                            path.AddLine(p2.X, p1.Y, p2.X, p2.Y);
                            break;
                        case LineDrawingMode.DiscreteStepByValueIMinus1:
                            // In DiscreteStepByValueIMinus1, the line jumps to the new value at
                            // the previous point's X, then runs horizontally.
                            path.AddLine(p1.X, p1.Y, p1.X, p2.Y);
                            path.AddLine(p1.X, p2.Y, p2.X, p2.Y);
                            break;
                    }

                    p1 = p2;
                }
            }

            return path;
        }

        /// <summary>
        /// Returns the point where the line through both points crosses X=0. A second point equal
        /// to (0,0) is treated as missing, and only X is clamped.
        /// </summary>
        private static PointF CorrectPointPosition(PointF firstPoint, PointF secondPoint)
        {
            if (secondPoint == Point.Empty)
            {
                return new PointF(0, firstPoint.Y);
            }

            // This is the Y-intercept of the line through the two points. For example, (-10,100)
            // and (10,50) give (1000+500)/20 = 75.
            float deltaY = (firstPoint.Y * secondPoint.X - firstPoint.X * secondPoint.Y) / (secondPoint.X - firstPoint.X);

            return new PointF(0, deltaY);
        }

        private static GraphicsPath CreateBooleanLinePath(ITrendCoordMapping map, IList<PointT> points, double yBottom, double yTop)
        {
            GraphicsPath path = new GraphicsPath();

            if (points.Count > 1)
            {
                // Y value 0 maps to one third of the window height above the bottom. Any other
                // value maps to two thirds. With bottom 0 and top 90 this gives 30 and 60.
                double y0 = yBottom + ((yTop - yBottom) / 3);
                double y1 = yBottom + ((yTop - yBottom) / 3) * 2;

                PointT pt1 = points[0];
                pt1.Y = pt1.Y == 0 ? y0 : y1;
                PointF p1 = map.WindowToViewport(pt1);
                if (p1.X < 0)
                {
                    p1.X = 0;
                }
                for (int i = 0; i < points.Count - 1; i++)
                {
                    PointT point = points[i + 1];
                    point.Y = point.Y == 0 ? y0 : y1;
                    PointF p2 = map.WindowToViewport(point);
                    // Always draws horizontally first, then vertically, so each value is held
                    // until the next point's time.
                    path.AddLine(p1.X, p1.Y, p2.X, p1.Y);
                    path.AddLine(p2.X, p1.Y, p2.X, p2.Y);
                    p1 = p2;
                }
            }

            return path;
        }

        private static GraphicsPath CreateLineFillPath(GraphicsPath linePath, ITrendCoordMapping map, double yPlotBase)
        {
            GraphicsPath path = (GraphicsPath)linePath.Clone();

            float viewportBase = map.WindowToViewportYcoord(yPlotBase);
            if (path.PointCount > 0)
            {
                // Adds a run from the last point down to the base and across to the first point's
                // X. FillPath fills open figures as if they were closed, so the shape closes back
                // to the first point.
                path.AddLine(path.GetLastPoint().X, viewportBase, path.PathPoints[0].X, viewportBase);
            }
            return path;
        }

        /// <summary>
        /// Вычисление коэфициента кривизны
        /// </summary>
        /// <param name="points">Точки для расчёта</param>
        private static float CalcRatioCurveTension(PointF[] points)
        {
            // A lower tension gives a flatter curve, and 0 gives straight segments. For three
            // points, 0.5 is divided by the longer-to-shorter segment ratio; lengths 10 and 40
            // give 0.125. If exactly one length is zero, the ratio is infinite and the tension is
            // 0.
            if (points.Length == 3)
            {
                double dH2 = Hypot(ref points[1], ref points[2]);

                double dH1 = Hypot(ref points[0], ref points[1]);
                if ((dH2 == 0) && (dH1 == 0))
                {
                    return 0;
                }
                double dR = (dH2 > dH1) ? (dH2 / dH1) : (dH1 / dH2);
                return (float)(0.5 / dR);
            }
            // For four points, the middle segment is compared with the longer outer one. For
            // example, a middle of 20 with outers of 10 and 60 gives a ratio of 3 and a tension of
            // about 0.167. When neither outer segment is longer, 0.5 is used.
            if (points.Length == 4)
            {
                double dH2 = Hypot(ref points[1], ref points[2]);

                if (dH2 == 0) return 0;

                double dH3 = Hypot(ref points[0], ref points[1]);
                double dH4 = Hypot(ref points[2], ref points[3]);

                double dR = Math.Max(dH3 / dH2, dH4 / dH2);
                if (dR > 1)
                {
                    return (float)(0.5 / dR);
                }
                return 0.5f;
            }
            return 0.5f;
        }

        /// <summary>
        /// Вычисление длины гипотенузы
        /// </summary>
        /// <param name="p1">Первая точка</param>
        /// <param name="p2">Вторая точка</param>
        private static double Hypot(ref PointF p1, ref PointF p2)
        {
            float dX = p1.X - p2.X;
            float dY = p1.Y - p2.Y;
            // Euclidean distance in viewport pixels, computed in float and then square-rooted in
            // double.
            return Math.Sqrt(dX * dX + dY * dY);
        }

        private void DrawLimitLines(
			Graphics g,
			ITrendCoordMapping map,
			RectangleT plotWindow,
			bool useLimitStyles)
		{
			// The limit lines span exactly the plot window's X range, converted to viewport X once
			// for all limits.
			float leftV = map.WindowToViewportXcoord(plotWindow.X);
			float rightV = map.WindowToViewportXcoord(plotWindow.X + plotWindow.Width);
			if (useLimitStyles)
			{
				// Goes through the LimitType enum values from HighScaleLimit to LowScaleLimit in
				// order; the enum must keep these limits next to each other.
				for (LimitType limitType = LimitType.HighScaleLimit; limitType <= LimitType.LowScaleLimit; limitType++)
				{
					if (m_penData.IsLimitVisible(limitType))
					{
						LineStyle style = m_limitStyles[limitType];
						Pen p = new Pen(style.Color, style.Width) { DashStyle = style.DashStyle };
						using (p)
						{
							float v = map.WindowToViewportYcoord(m_penData.GetVisibleLimitValue(limitType));
							try
							{
								g.DrawLine(p, leftV, v, rightV, v);
							}
							catch (OverflowException)
							{
								__TrendChartError.OverflowErrorOnDrawLimitLine(limitType, m_penData.GetVisibleLimitValue(limitType));
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Находит страничный интервал точек тренда методом бинарного поиска (Binary search algorithm)
		/// </summary>
		/// <param name="xLeftBound">X - координата левой границы области графика тренда</param>
		/// <param name="xRightBound">X - координата правой границы области графика тренда</param>
		/// <param name="idxLeftmost">Индекс первой точки, попавшей в заданный диапазон</param>
		/// <param name="idxRightmost">Индекс последней точки, попавшей в заданный диапазон</param>
		/// <seealso cref="http://en.wikipedia.org/wiki/Binary_search_algorithm"/>
		/// <remarks>
		/// Алгоритм двоичного поиска:
		/// - применен для поиска страничного интервала точек тренда
		/// - если массив не отсортирован или точки в нем повторяются, - результат его применения непредсказуем
		/// - в худшем случае, сложность O(log2(n))
		/// </remarks>
		private void FindPointRange(long xLeftBound, long xRightBound, out int idxLeftmost, out int idxRightmost)
		{
			// Binary search algorithm

			// Определяем индекс самой левой видимой точки
			idxLeftmost = 0;
			// Point X values must be sorted in ascending order. After a miss, right indexes the
			// last point left of xLeftBound, which is clamped to 0. For example, with X =
			// 10,20,30,40,50 and a window of 25..35, the range runs from index 1 (20) to index 3
			// (40).
			int left = 0;
			// With no points, right is -1 and the loop is skipped. This gives idxLeftmost 0 and
			// idxRightmost -1, which InitializePlotPoints turns into an empty list.
			int right = m_penData.PointCount - 1;
			while (left <= right)
			{
				int middle = (left + right) / 2;
				long x = m_penData.GetPointAt(middle).X;
				if (xLeftBound == x)
				{
					idxLeftmost = middle;
					break;
				}
				else if (xLeftBound < x)
				{
					right = middle - 1;
				}
				else
				{
					left = middle + 1;
				}
			}
			if (left > right)
			{
				idxLeftmost = right >= 0 ? right : 0;
			}

			// Определяем индекс самой правой видимой точки
			idxRightmost = m_penData.PointCount - 1;
			// The search resumes from the left index found above. After a miss, left indexes the
			// first point past xRightBound, clamped to the last index.
			left = idxLeftmost;
			right = m_penData.PointCount - 1;
			while (left <= right)
			{
				int middle = (left + right) / 2;
				long x = m_penData.GetPointAt(middle).X;
				if (xRightBound == x)
				{
					idxRightmost = middle;
					break;
				}
				else if (xRightBound < x)
				{
					right = middle - 1;
				}
				else
				{
					left = middle + 1;
				}
			}
			if (left > right)
			{
				idxRightmost = left < m_penData.PointCount ? left : m_penData.PointCount - 1;
			}
		}

		private void CheckPointSufficiencyForFairedCurve(ref int idxLeftmost, ref int idxRightmost)
		{
            // Widening applies only when at least two points were found; a single point is left
            // alone.
            if (idxRightmost - idxLeftmost + 1 > 1)
		    {
		        if (idxLeftmost > 0)
		        {
		            idxLeftmost--;
		        }
		        
                if (idxRightmost < m_penData.PointCount - 1)
                {
                    idxRightmost++;
                }
            }
		}

		private IList<PointT> InitializePlotPoints(ITrendCoordMapping map, RectangleT plotWindow, int idxLeftmost, int idxRightmost)
		{
			// The count is forced to 0 when there is no data, because the search then reports an
			// inverted range.
			int count = (m_penData.PointCount > 0) ? (idxRightmost - idxLeftmost + 1) : 0;
			// The view reads pen data on each access and applies the scale coefficient to Y, so
			// nothing is copied here.
			IList<PointT> plotPoints = new PenPointWrapperList(m_penData, idxLeftmost, count, this);
			float viewportWidth = map.WindowToViewportXdim(plotWindow.Width);
			// Averaging returns a new List, while the other branches return the lazy view. Either
			// way, DrawInfo.Points keeps the list that was used to build the line.
			if (viewportWidth * PointInterpolationNeedFactor > plotPoints.Count)
			{
				return plotPoints;
			}
			else
			{
				if (m_style.IsInterpolate)
				{
					return InterpolatePoints(plotPoints, plotWindow.X, plotWindow.Width, viewportWidth);
				}
				else
				{
					return plotPoints;
				}
			}
		}

		/// <summary>
		/// Сглаживание графика
		/// </summary>
		/// <param name="points">Точки графического стержня тренда, которые вычисляются на определенном интервале</param>
		/// <param name="leftWindowBound">Крайняя левая точка временного интервала, в котором лежат точки тренда, которые требуется интерполировать</param>
		/// <param name="windowWidth">Ширина временного интервала, в котором лежат точки тренда, которые требуется интерполировать</param>
		/// <param name="viewportWidth">Ширина графической области, где будут отображены точки, которые требуется интерполировать</param>
		/// <returns>
		///		Новая линия тренда со вновь полученными значениями точек.
		/// Шаг 1. Определяем для какого интервала и сколько точек нужно вести сглаживание
		/// Шаг 2. Вычисляем усредненную точку для этого интервала
		/// </returns>
		/// <remarks>
		/// <para>
		///		Суть интерполяции заключается в сглаживании приходящих точек тренда, так как в одном 
		///     пикселе помещается не одна.</para>
		/// <para>
		///     - первая и последняя точки сохраняются без изменений;
		///     - остальные точки группируются по пикселам; для каждого пиксела вычисляется его значение как среднее 
		///       по всем точкам, попавшим в этот пиксел;
		///     - полученные значения задают новую линию тренда.</para>
		/// </remarks>
		public static IList<PointT> InterpolatePoints(IList<PointT> points, long leftWindowBound, long windowWidth, float viewportWidth)
		{
			// No interpolation needed
			if (points.Count <= 2)
			{
				// Lists of two or fewer points are copied unchanged, since the first and last
				// points are kept in any case.
				return new List<PointT>(points);
			}

			// Шаг 1

            // demension of viewport 1 unit
            double viewportPoint = (double)windowWidth / viewportWidth;

            // Buckets start at the window's left bound, one pixel wide each. For example, 1000
            // ticks across 100 px gives buckets of 10 ticks.
            double viewportBorder = leftWindowBound;

            List<PointT> interpolatedPoints = new List<PointT>((int)viewportWidth);

            // add first point
            interpolatedPoints.Add(points[0]);

            int i = 1;
            while (i < points.Count - 1)
            {
                List<PointT> pointsInOneViewportUnit = new List<PointT>();
                // Buckets with no points are skipped by moving the border forward until a point
                // falls in or the inner points run out. Points left of the border join the current
                // bucket.
                while (pointsInOneViewportUnit.Count == 0 && i < points.Count - 1)
                {
                    while (points[i].X - viewportBorder < viewportPoint && i < points.Count - 1)
                    {
                        pointsInOneViewportUnit.Add(points[i]);
                        i++;
                    }
                    viewportBorder += viewportPoint;
                }

                // Only happens when the inner points are exhausted while empty buckets are being
                // skipped. The outer loop then ends.
                if (pointsInOneViewportUnit.Count == 0)
                    continue;

                // Шаг 2
                PointT interpolatedPoint;
                InterpolatePointsToOne(pointsInOneViewportUnit, out interpolatedPoint);
                interpolatedPoints.Add(interpolatedPoint);
            }

            // add last point
            interpolatedPoints.Add(points[points.Count - 1]);

			return interpolatedPoints;
		}

		private static void InterpolatePointsToOne(ICollection<PointT> points, out PointT interpolatedPoint)
		{
			// Calculate average for a specified number of points
			interpolatedPoint = new PointT(0, 0);

			foreach (PointT point in points)
			{
				// Each coordinate is divided by the count before it is added. For example, Y
				// values of 10 and 20 give 5 + 10 = 15.
				interpolatedPoint.X += point.X / points.Count;
				interpolatedPoint.Y += point.Y / points.Count;
			}
		}

		private void DrawPoints(Graphics g, ITrendCoordMapping map, IList<PointT> points, RectangleT plotWindow)
		{
			// получение цвета точек пера
            Color colorFromPenLine = m_style.Points.PointColor;

			// Определение радиуса и цвета точек в зависимости от типа стиля точек пера
			using (Brush goodBrush = new SolidBrush((m_style.PenPointStyleType == PenPointStyleType.PenStyle) ? m_trendPointStyle.GoodQualityColor : colorFromPenLine))
			using (Brush uncertainBrush = new SolidBrush((m_style.PenPointStyleType == PenPointStyleType.PenStyle) ? m_trendPointStyle.UncertainQualityColor : colorFromPenLine))
			using (Brush badBrush = new SolidBrush((m_style.PenPointStyleType == PenPointStyleType.PenStyle) ? m_trendPointStyle.BadQualityColor : colorFromPenLine))
			{
				float radius = (m_style.PenPointStyleType == PenPointStyleType.PenStyle) ? m_trendPointStyle.PointRadius : m_style.Points.PointRadius;

				// Определение отметок нулей и единиц для графика в виде ступенек
				double yLevel0 = 0;
				double yLevel1 = 0;
				// Uses the same one-third and two-thirds levels as CreateBooleanLinePath, so the
				// dots sit on the 0/1 line.
				if (m_style.LineDrawingMode == LineDrawingMode.DiscreteJoining0and1)
				{
					double yBottom = plotWindow.Y - plotWindow.Height;
					double yTop = plotWindow.Y;
					yLevel0 = yBottom + ((yTop - yBottom) / 3);
					yLevel1 = yBottom + ((yTop - yBottom) / 3) * 2;
				}

                // Quality is read at the pen-data index found by the point's time; an averaged
                // point takes the quality of the last raw point at or before its time.
                for (int i = 0; i < points.Count; i++)
                {
                    PointT p = points[i];
                    // check for visible points
                    if (p.X >= plotWindow.X && p.X <= plotWindow.X + plotWindow.Width)
                    {
                        if (m_style.LineDrawingMode == LineDrawingMode.DiscreteJoining0and1)
                        {
                            p.Y = p.Y == 0 ? yLevel0 : yLevel1;
                        }

                        PointF pp = map.WindowToViewport(p);

                        // Определяем кисть в зависимости от качества значения в данной точке
                        Brush colorOfPenPoint;
                        int qualityIndex;
                        int unusedIndex;
                        // A lookup at a time before all data clamps the index to 0, so the first
                        // raw point's quality is used.
                        FindPointRange(p.X, p.X, out qualityIndex, out unusedIndex);
                        if (m_penData.IsGoodQualityAt(qualityIndex))
                        {
                            colorOfPenPoint = goodBrush;
                        }
                        else if (m_penData.IsUncertainQualityAt(qualityIndex))
                        {
                            colorOfPenPoint = uncertainBrush;
                        }
                        else
                        {
                            colorOfPenPoint = badBrush;
                        }

                        try
                        {
                            // The dot is a circle centred on the viewport point, with the radius
                            // from the chosen style.
                            g.FillEllipse(colorOfPenPoint, pp.X - radius, pp.Y - radius, 2 * radius, 2 * radius);
                        }
                        catch (OverflowException)
                        {
                            __TrendChartError.OverflowErrorOnDrawPenPoint(p);
                        }
                    }
                }
            }
		}

		/// <summary>
		/// Keeps the points and the path from the same build together, so DrawPoints and DrawLine
		/// stay consistent with each other.
		/// </summary>
		private struct DrawInfo
		{
			public readonly IList<PointT> Points;
			public readonly GraphicsPath LinePath;

			public DrawInfo(IList<PointT> points, GraphicsPath path)
			{
				Points = points;
				LinePath = path;
			}
		}

		/// <summary>
		/// A read-only view of a slice of pen data. The indexer, CopyTo and the enumerator scale Y
		/// by the pen coefficient.
		/// </summary>
		private sealed class PenPointWrapperList : IList<PointT>
		{
			public PenPointWrapperList(ITrendPenData penData, int startIndex, int count, TrendPenPlot owner)
			{
				m_startIndex = startIndex;
				m_count = count;
				m_penData = penData;
				m_owner = owner;
			}

			private readonly ITrendPenData m_penData;
			private readonly int m_startIndex;
			private readonly int m_count;
			private readonly TrendPenPlot m_owner;

			public PointT this[int index]
			{
				get
				{
					// The index is relative to the slice start, so index 0 reads pen point
					// m_startIndex.
					PointT p = m_penData.GetPointAt(m_startIndex + index);

					// Поддержка коэффициента масштабирования
					TrendPenInfo pen = m_penData as TrendPenInfo;
					// The coefficient is looked up again on every access. A change in the owning
					// trend is therefore seen on the next read.
					double coef = GetCoefficient(pen);
					p.Y = p.Y * coef;

					return p;
				}
				set
				{
					throw new NotSupportedException(Strings.NotSupported_ReadOnlyCollection);
				}
			}

            public int IndexOf(PointT item)
            {
                throw new NotSupportedException();
            }

			public void Insert(int index, PointT item)
			{
				throw new NotSupportedException(Strings.NotSupported_ReadOnlyCollection);
			}

			public void RemoveAt(int index)
			{
				throw new NotSupportedException(Strings.NotSupported_ReadOnlyCollection);
			}

			public int Count
			{
				get { return m_count; }
			}

			public bool IsReadOnly
			{
				get { return true; }
			}

			public void Add(PointT item)
			{
				throw new NotSupportedException(Strings.NotSupported_ReadOnlyCollection);
			}

			public void Clear()
			{
				throw new NotSupportedException(Strings.NotSupported_ReadOnlyCollection);
			}

			public bool Contains(PointT item)
			{
				throw new NotSupportedException();
			}

			public void CopyTo(PointT[] array, int arrayIndex)
			{
				if (array == null)
				{
					throw new ArgumentNullException("array");
				}
				if (arrayIndex < 0)
				{
					throw new ArgumentOutOfRangeException("arrayIndex");
				}
				// Rejects arrays without room for all m_count scaled points after arrayIndex,
				// before anything is copied.
				if (array.Length - arrayIndex < m_count)
				{
                    throw new ArgumentException(Strings.ArgumentInvalidOffLen);
				}
				for (int i = 0; i < m_count; i++)
				{
					array[arrayIndex + i] = this[i];
				}
			}

			public bool Remove(PointT item)
			{
				throw new NotSupportedException(Strings.NotSupported_ReadOnlyCollection);
			}

			IEnumerator<PointT> IEnumerable<PointT>.GetEnumerator()
			{
				// Yields points lazily through the indexer. Each enumeration reads the pen data
				// again and applies the current coefficient.
				for (int i = 0; i < m_count; i++)
				{
					yield return this[i];
				}
			}

			public System.Collections.IEnumerator GetEnumerator()
			{
				return ((IEnumerable<PointT>)this).GetEnumerator();
			}

			private double GetCoefficient(TrendPenInfo trendPenInfo)
			{
				double coef = 1;

				// Scaling stays at 1 unless the pen data is a TrendPenInfo and the chain from the
				// owner chart through the trend, its Mnemoscheme and its OwnerObject has no null
				// links.
				if (trendPenInfo != null && m_owner != null && m_owner.Owner != null)
				{
					TrendChart trendChart = (TrendChart)(m_owner.Owner);
					if (trendChart.Trend != null)
					{
						Primitives.PrimitiveTrend.Trend trend = trendChart.Trend;

						if (trend.Mnemoscheme != null && trend.Mnemoscheme.OwnerObject != null)
						{
							coef = trendPenInfo.GetCoefficient(trend.Mnemoscheme.OwnerObject);
						}
					}
				}

				return coef;
			}
		}
	}
}
