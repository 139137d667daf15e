using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;

using Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend;
using Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend.Limits;

namespace Ralvatix.ObjectModel.HistoricalService.Primitives.PrimitiveTrend.Chart
{
	/// <summary>
	/// Trend chart
	/// </summary>
	internal class TrendChart
	{
		private const float OuterIndent = 5.0F;
		private const float LabelIndent = 5.0F;
		private const float GridSerifLength = 5.0F;
		private const float TimeAxisLabelInterval = 20.0f;
		private const float ValueAxisLabelInterval = 20.0f;

		#region delegates
		private delegate SizeF MeasureStringCallback(string text, Font font);
		#endregion delegates

		#region fields
		private SizeF m_size;
		private readonly List<TrendPenPlot> m_penPlots = new List<TrendPenPlot>();
		private bool m_needsRecalcDimensions = true;
		private readonly TrendStyle m_trendStyle;
		private readonly LightPenLine m_lightPenLine;
		private int m_valueDecimalDigits = 0;
		// grid line spacing handlers
		private readonly IGridLineSpacing<long> m_vertGridLineSpacing;
		private readonly IGridLineSpacing<double> m_horGridLineSpacing;
		private SizeT m_optimalGridLineSpace;
		private Trend m_trend;
		#endregion fields

		#region constructors
		/// <summary>
		/// Class constructor
		/// </summary>
		/// <param name="trendStyle">trend style</param>
		public TrendChart(TrendStyle trendStyle) : this (SizeF.Empty, trendStyle, null)
		{
		}
		
		/// <summary>
		/// Class constructor
		/// </summary>
		/// <param name="trendStyle">trend style</param>
		public TrendChart(TrendStyle trendStyle, Trend owner): this (SizeF.Empty, trendStyle, owner)
		{
		}
				
		/// <summary>
		/// Class constructor
		/// </summary>
		/// <param name="size">chart canvas size</param>
		/// <param name="trendStyle">trend style</param>
		public TrendChart(SizeF size, TrendStyle trendStyle, Trend owner)
		{
			this.m_size = size;
			this.m_trend = owner;
			this.m_trendStyle = trendStyle;
			
			// Any change of style dimensions only marks the layout dirty; the recalculation waits
			// for the next Draw.
			m_trendStyle.DimensionsChanged += 
				new EventHandler(OnDimensionsChanged);

			// The cursor line keeps its own drawing time, seeded from the style's DrawingTime in
			// ticks; LightPenDrawingTime later reads and writes that copy.
			m_lightPenLine = new LightPenLine(trendStyle.LightPen, trendStyle.DrawingTime.Ticks);
			
			m_vertGridLineSpacing = new TimeGridLineSpacing(true);
			m_horGridLineSpacing = new NumericGridLineSpacing();

			m_needsRecalcDimensions = true;
		}
		#endregion constructors

		#region properties
		/// <summary>
		/// Chart canvas size
		/// </summary>
		public SizeF Size
		{
			get { return( m_size ); }
			set
			{
				// Setting the size resets the viewport to the full canvas until the next Draw
				// shrinks it to leave room for the axis labels.
				m_size = value;
				// inform trend style
				m_trendStyle.PlotViewport =
					new RectangleF(0.0F, 0.0F, m_size.Width, m_size.Height);
				// trend chart dimensions must be recalculated
				m_needsRecalcDimensions = true;
			}
		}
		/// <summary>
		/// Gets trend specified this chart
		/// </summary>
		public Trend Trend
		{
			get{ return m_trend; }
		}

		/// <summary>
		/// Gets or sets value to position light pen at
		/// </summary>
		public long LightPenDrawingTime
		{
			get { return this.m_lightPenLine.DrawingTime; }
			set { m_lightPenLine.DrawingTime = value; }
		}
		
		/// <summary>
		/// Determines whether to show axis labels on the left
		/// </summary>
		private bool IsShownLeftLabels 
		{ 
			get
			{ 
				return ( (m_trendStyle.ValueAxisLabelAlignment & 
					AxisLabelAlignments.SingleSidedA) != 0 ); 
			}
		}
		
		/// <summary>
		/// Determines whether to show axis labels on the right
		/// </summary>
		private bool IsShownRightLabels 
		{ 
			get
			{ 
				return ( (m_trendStyle.ValueAxisLabelAlignment & 
					AxisLabelAlignments.SingleSidedB) != 0 ); 
			}
		}
		
		/// <summary>
		/// Determines whether to show value axis labels
		/// </summary>
		private bool IsShownValueAxisLabels
		{
			get
			{
				return ( m_trendStyle.ValueAxisLabelAlignment !=
					AxisLabelAlignments.None ); 
			}
		}

		/// <summary>
		/// Determines whether to show axis labels on the bottom
		/// </summary>
		private bool IsShownBottomLabels
		{ 
			get
			{ 
				return ( (m_trendStyle.TimeAxisLabelAlignment & 
					AxisLabelAlignments.SingleSidedA) != 0 ); 
			}
		}

		/// <summary>
		/// Determines whether to show axis labels on the top
		/// </summary>
		private bool IsShownTopLabels 
		{ 
			get
			{ 
				return ( (m_trendStyle.TimeAxisLabelAlignment & 
					AxisLabelAlignments.SingleSidedB) != 0 ); 
			}
		}
		
		/// <summary>
		/// Determines whether to show time axis labels
		/// </summary>
		private bool IsShownTimeAxisLabels
		{
			get
			{
				return ( m_trendStyle.TimeAxisLabelAlignment !=
					AxisLabelAlignments.None ); 
			}
		}

		/// <summary>
		/// Determines whether to show time axis labels for the first time format
		/// </summary>
		private bool IsShownTimeLabels1
		{
			get
			{
				return m_trendStyle.TimeFormat1 !=
					TrendTimeFormat.Empty; 
			}
		}

		/// <summary>
		/// Determines whether to show time axis labels for the second time format
		/// </summary>
		private bool IsShownTimeLabels2
		{
			get
			{
				return m_trendStyle.TimeFormat2 !=
					TrendTimeFormat.Empty; 
			}
		}

		#endregion properties

		#region public methods

		/// <summary>
		/// Draws trend
		/// </summary>
		/// <param name="g">graphics</param>
		public void Draw( Graphics g )
		{
			// Layout is recomputed lazily here because label sizes can only be measured once a
			// Graphics is available; later draw steps read the viewport and grid spacing it sets.
			this.CheckOnRecalcDimensions( new MeasureStringCallback(g.MeasureString) );

			// The grid is drawn first so labels, curves and the cursor line paint over it.
			this.DrawGrid(g);

			this.DrawTimeAxisLabels(g);
			this.DrawValueAxisLabels(g);
			
			// Curves and the cursor line are clipped to the plot viewport, while labels drawn
			// before this point may extend outside it; the saved state restores the previous clip.
			GraphicsState saveState = g.Save();
			g.SetClip( this.m_trendStyle.PlotViewport );
			this.DrawPenPlots(g);
			this.DrawLightPen(g);
			g.Restore(saveState);
		}		

		/// <summary>
		/// Adds new pen plot
		/// </summary>
		/// <param name="penStyle">pen style</param>
		/// <param name="trendPointStyle">trend point style</param>
		/// <param name="limitStyles">limit line styles</param>
		/// <param name="penData">pen data</param>
		public void AddPlot(PenStyle penStyle, TrendPointStyle trendPointStyle, LimitDataSet<LineStyle> limitStyles,
			ITrendPenData penData)
		{
			TrendPenPlot plot = new TrendPenPlot(penStyle, trendPointStyle, limitStyles, penData);
			plot.Owner = this;
			m_penPlots.Add(plot);
		}
		/// <summary>
		/// Removes pen plot by index
		/// </summary>
		/// <param name="idxPlot">index</param>
		public void RemovePlot( int idxPlot )
		{
			m_penPlots.RemoveAt(idxPlot);
		}
		#endregion public methods
		
		#region helpers
		/// <summary>
		/// Gets trend chart bounding box
		/// </summary>
		/// <returns>bounding box</returns>
		public RectangleF GetBounds()
		{
			return m_trendStyle.PlotViewport;
		}
		
		/// <summary>
		/// Checks whether it is necessary to recalculate dimensions. Recalculate if it is.
		/// </summary>
		/// <param name="measureString">graphics MeasureString method</param>
		private void CheckOnRecalcDimensions( MeasureStringCallback measureString )
		{
			// Order matters: the plot region must be set first because the optimal grid spacing
			// converts pixel label sizes into window units through the coordinate map of that
			// viewport.
			if( this.m_needsRecalcDimensions )
			{
				this.UpdatePlotRegion(measureString);

				// update time scale if necessary
				if ( m_trendStyle.TimeAxisScaleAdjustment == 
					AxisScaleAdjustment.Automatic )
				{
					this.UpdateOptimalVerticalGridLineSpacing(measureString);
				}

				// update value scale if necessary
				if ( m_trendStyle.ValueAxisScaleAdjustment == 
					AxisScaleAdjustment.Automatic )
				{
					this.UpdateOptimalHorizontalGridLineSpacing();
				}

				this.m_needsRecalcDimensions = false;
			}
		}

		/// <summary>
		/// Draws grid
		/// </summary>
		/// <param name="g"></param>
		private void DrawGrid( Graphics g )
		{
			GraphicsState saveState = g.Save();
			g.SmoothingMode = SmoothingMode.Default;	// avoid fraction coordinates of grid

			this.DrawGridFramework( g );

			using( Pen gridLinePen = new Pen( m_trendStyle.GridLine.Color, 
				m_trendStyle.GridLine.Width ) )
			{
				gridLinePen.DashStyle = m_trendStyle.GridLine.DashStyle;

				this.DrawVerticalGridLines(g, gridLinePen);
				this.DrawHorizontalGridLines(g, gridLinePen);
			}
            
			using( Pen gridPen = new Pen( m_trendStyle.GridBorderColor,
				m_trendStyle.GridBorderWidth ) )
			{
				RectangleF viewport = m_trendStyle.PlotViewport;
				g.DrawRectangle( gridPen, viewport.X, viewport.Y,
					viewport.Width, viewport.Height );
			}
			
			g.Restore(saveState);
		}

		/// <summary>
		/// Draws grid framework - filled rectangle of grid area
		/// </summary>
		/// <param name="g">graphics canvas</param>
		private void DrawGridFramework( Graphics g )
		{
			RectangleF r = m_trendStyle.PlotViewport;

			// draw grid framework - filled rectangle of grid area
			using( SolidBrush gridBrush = new SolidBrush( m_trendStyle.GridBackColor ) )
			{
				g.FillRectangle( gridBrush, r );
			}
		}
		
		/// <summary>
		/// Draws vertical grid lines
		/// </summary>
		/// <param name="g">graphics canvas</param>
		/// <param name="gridLinePen">grid line pen</param>
		private void DrawVerticalGridLines( Graphics g, Pen gridLinePen )
		{
			long lowerBound, upperBound, step;
			if ( m_trendStyle.TimeAxisScaleAdjustment == 
				AxisScaleAdjustment.Automatic )
			{
				// In VisibleLabel mode the first line is shifted by an offset from the spacing
				// handler, and the step comes from the spacing computed in
				// CheckOnRecalcDimensions.
				lowerBound = m_trendStyle.LowerTimeCoord + this.GetVertGridLineOffset();
				upperBound = m_trendStyle.UpperTimeCoord;
				step = m_optimalGridLineSpace.Width;
			}
			else
			{	
				lowerBound = m_trendStyle.LowerTimeCoord;
				upperBound = m_trendStyle.UpperTimeCoord;
				// Integer division spreads count + 1 equal intervals over the range, e.g. range
				// 1000 ticks with 3 lines gives step 250 and lines at 0, 250, 500, 750, 1000. A
				// range smaller than count + 1 gives step 0.
				step = (upperBound - lowerBound) / ( m_trendStyle.VerticalGridlineCount + 1 );
			}

			float topPointY, bottomPointY;
			// draw vertical grid lines
			if (m_trendStyle.UpperValueCoord == m_trendStyle.LowerValueCoord)
			{
				for ( long time = lowerBound ; time <= upperBound ; time += step )
				{
					float x = m_trendStyle.CoordMap.WindowToViewportXcoord( time );

					g.DrawLine( gridLinePen, x,
						((TrendCoordMap)m_trendStyle.CoordMap).ViewportRect.Top,
						x, ((TrendCoordMap)m_trendStyle.CoordMap).ViewportRect.Bottom );
				}
			}
			else
			{
				topPointY = m_trendStyle.CoordMap.WindowToViewportYcoord( m_trendStyle.UpperValueCoord );
				bottomPointY = m_trendStyle.CoordMap.WindowToViewportYcoord( m_trendStyle.LowerValueCoord );
				// cut if necessary
				if ( this.IsShownTopLabels )
				{
					// Lines are extended by GridSerifLength past the plot edge on the sides that
					// carry labels, forming tick marks next to them.
					topPointY -= GridSerifLength;
				}
				if ( this.IsShownBottomLabels )
				{
					bottomPointY += GridSerifLength;
				}
				
				for ( long time = lowerBound ; time <= upperBound ; time += step )
				{
					float x = m_trendStyle.CoordMap.WindowToViewportXcoord( time );

					g.DrawLine( gridLinePen, x, topPointY, x, bottomPointY );
				}
			}
		}

		/// <summary>
		/// Draws horizontal grid lines
		/// </summary>
		/// <param name="g">graphics canvas</param>
		/// <param name="gridLinePen">grid line pen</param>
		private void DrawHorizontalGridLines( Graphics g,
			Pen gridLinePen )
		{
			double lowerBound, upperBound, step;
			if ( m_trendStyle.ValueAxisScaleAdjustment == 
				AxisScaleAdjustment.Automatic )
			{
				lowerBound = m_trendStyle.LowerValueCoord + this.GetHorGridLineOffset();
				upperBound = m_trendStyle.UpperValueCoord;
				step = m_optimalGridLineSpace.Height;
			}
			else
			{	
				lowerBound = m_trendStyle.LowerValueCoord;
				upperBound = m_trendStyle.UpperValueCoord;
				step = (upperBound - lowerBound) / ( m_trendStyle.HorizontalGridlineCount + 1 );
			}
			
			// draw horizontal grid lines
			if (m_trendStyle.UpperValueCoord == m_trendStyle.LowerValueCoord)
			{
				g.DrawLine( gridLinePen, ((TrendCoordMap)m_trendStyle.CoordMap).ViewportRect.Left,
					((TrendCoordMap)m_trendStyle.CoordMap).ViewportRect.Top,
					((TrendCoordMap)m_trendStyle.CoordMap).ViewportRect.Right,
					((TrendCoordMap)m_trendStyle.CoordMap).ViewportRect.Top );
				g.DrawLine( gridLinePen, ((TrendCoordMap)m_trendStyle.CoordMap).ViewportRect.Left,
					((TrendCoordMap)m_trendStyle.CoordMap).ViewportRect.Bottom,
					((TrendCoordMap)m_trendStyle.CoordMap).ViewportRect.Right,
					((TrendCoordMap)m_trendStyle.CoordMap).ViewportRect.Bottom );
			}
			else
			{
				float leftPointX = m_trendStyle.CoordMap.WindowToViewportXcoord( m_trendStyle.LowerTimeCoord );
				float rightPointX = m_trendStyle.CoordMap.WindowToViewportXcoord( m_trendStyle.UpperTimeCoord );
				// cut if necessary
				if ( this.IsShownLeftLabels )
				{
					leftPointX -= GridSerifLength;
				}
				if ( this.IsShownRightLabels )
				{
					rightPointX += GridSerifLength;
				}
				
				// Accumulating a double step can drift, so the last line near the upper bound may
				// be skipped; the value-label loop allows half a step of slack for this.
				for ( double value = lowerBound ; value <= upperBound ; value += step )
				{
					float y = m_trendStyle.CoordMap.WindowToViewportYcoord( value );

					g.DrawLine( gridLinePen, leftPointX, y, rightPointX, y );
				}
			}
		}

		/// <summary>
		/// Draws time scale
		/// </summary>
		/// <param name="grfx">graphics canvas</param>
		private void DrawTimeAxisLabels( Graphics grfx )
		{
			// draw labels
			if ( !this.IsShownTimeAxisLabels || 
				(!this.IsShownTimeLabels1 && !this.IsShownTimeLabels2) )
			{
				return;
			}

			// determine top and bottom Y coordinates
			float bottomY = m_trendStyle.PlotViewport.Bottom + LabelIndent,
				topY = m_trendStyle.PlotViewport.Top - LabelIndent,
				vertInterval = m_trendStyle.TimeAxisLabelFont.Height + LabelIndent;

			using( SolidBrush brush = new SolidBrush(m_trendStyle.TimeAxisLabelColor) )
			{
				using( StringFormat format = new StringFormat(StringFormatFlags.NoClip) )
				{
					// axis labels of the same height needs the same alignment
					format.Alignment = StringAlignment.Center;

					long lowerBound, upperBound, step;
					if ( m_trendStyle.TimeAxisScaleAdjustment == 
						AxisScaleAdjustment.Automatic )
					{
						lowerBound = m_trendStyle.LowerTimeCoord + this.GetVertGridLineOffset();
						upperBound = m_trendStyle.UpperTimeCoord;
						step = m_optimalGridLineSpace.Width;
					}
					else
					{	
						lowerBound = m_trendStyle.LowerTimeCoord;
						upperBound = m_trendStyle.UpperTimeCoord;
						step = (upperBound - lowerBound) / ( m_trendStyle.TimeAxisLabelCount + 1 );
					}
				
					for ( long time = lowerBound ; time <= upperBound ; time += step )
					{
						// Time coordinates are UTC ticks; labels are shown in local time.
						DateTime timePosition =
							new DateTime(time, DateTimeKind.Utc).ToLocalTime();
						// draw top, bottom and middle labels
						RectangleF labelRectangle = new RectangleF(
							m_trendStyle.CoordMap.WindowToViewportXcoord(time),
							0.0F, 0.0F, 0.0F);
						if ( this.IsShownTimeLabels1 )
						{
							string labelText = timePosition.ToString(
								m_trendStyle.StringTimeFormat1,
								CultureInfo.CurrentCulture);
							
							// labels below
							if (this.IsShownBottomLabels)
							{
								labelRectangle.Y = bottomY;
								format.LineAlignment = StringAlignment.Near;
								// draw label
								grfx.DrawString( labelText,
									m_trendStyle.TimeAxisLabelFont,
									brush, labelRectangle, format);
							}

							// labels above
							if (this.IsShownTopLabels)
							{
								labelRectangle.Y = topY;
								format.LineAlignment = StringAlignment.Far;
								// draw label
								grfx.DrawString( labelText,
									m_trendStyle.TimeAxisLabelFont,
									brush, labelRectangle, format);
							}
						}

						// second time labels
						if ( this.IsShownTimeLabels2 )
						{
							string labelText2 = timePosition.ToString(
								m_trendStyle.StringTimeFormat2,
								CultureInfo.CurrentCulture);
					
							if (this.IsShownBottomLabels)
							{
								// The second format row sits one font height plus LabelIndent
								// further from the plot than the first row, on both top and
								// bottom.
								labelRectangle.Y = bottomY + vertInterval;
								format.LineAlignment = StringAlignment.Near;
								// draw label
								grfx.DrawString( labelText2,
									m_trendStyle.TimeAxisLabelFont,
									brush, labelRectangle, format );
							}

							// labels above
							if (this.IsShownTopLabels)
							{
								labelRectangle.Y = topY - vertInterval;
								format.LineAlignment = StringAlignment.Far;
								// draw label
								grfx.DrawString( labelText2,
									m_trendStyle.TimeAxisLabelFont,
									brush, labelRectangle, format );
							}

						}
					}
				}
			}
		}

		/// <summary>
		/// Draws value scale
		/// </summary>
		/// <param name="g">graphics canvas</param>
		private void DrawValueAxisLabels( Graphics g )
		{
			// draw labels
			if ( !this.IsShownValueAxisLabels )
			{
				return;
			}

			// determine left and right X coordinates
			float leftX = m_trendStyle.PlotViewport.Left - LabelIndent,
				rightX = m_trendStyle.PlotViewport.Right + LabelIndent;
			// With no ValueFormat, a fixed-point format is built with as many decimals as the
			// wider of the two bounds, e.g. bounds 0.5 and 12.25 give "F2".
			string format = ( m_trendStyle.ValueFormat.Length < 1 )
				? String.Format( CultureInfo.CurrentCulture,
					"F{0}", m_valueDecimalDigits )
				: m_trendStyle.ValueFormat;

			double lowerBound, upperBound, step;
			if ( m_trendStyle.ValueAxisScaleAdjustment == 
				AxisScaleAdjustment.Automatic )
			{
				lowerBound = m_trendStyle.LowerValueCoord + this.GetHorGridLineOffset();
				upperBound = m_trendStyle.UpperValueCoord;
				step = m_optimalGridLineSpace.Height;
			}
			else
			{	
				lowerBound = m_trendStyle.LowerValueCoord;
				upperBound = m_trendStyle.UpperValueCoord;
				step = (upperBound - lowerBound) / ( m_trendStyle.ValueAxisLabelCount + 1 );
			}
			
			using( SolidBrush brush = new SolidBrush(m_trendStyle.ValueAxisLabelColor) )
			{
				using( StringFormat strFormat = new StringFormat(StringFormatFlags.NoClip) )
				{
					strFormat.LineAlignment = StringAlignment.Center;
					// A flat range is labelled only at the viewport top and bottom, matching the
					// two edge lines the grid draws in that case.
					if ( lowerBound == upperBound )
					{
						string labelText = lowerBound.ToString( format,
							CultureInfo.CurrentCulture );
						RectangleF labelRectangle = new RectangleF(0.0F, 
							((TrendCoordMap)m_trendStyle.CoordMap).ViewportRect.Top, 
							0.0F, 0.0F);
						// draw all labels
						if ( this.IsShownLeftLabels )
						{
							labelRectangle.X = leftX;
							strFormat.Alignment = StringAlignment.Far;
							g.DrawString( labelText,
								m_trendStyle.ValueAxisLabelFont,
								brush, labelRectangle, strFormat );
						}
						if ( this.IsShownRightLabels )
						{
							labelRectangle.X = rightX;
							strFormat.Alignment = StringAlignment.Near;
							g.DrawString( labelText,
								m_trendStyle.ValueAxisLabelFont,
								brush, labelRectangle, strFormat );
						}

						labelText = upperBound.ToString( format, CultureInfo.CurrentCulture );
						labelRectangle = new RectangleF(0.0F, 
							((TrendCoordMap)m_trendStyle.CoordMap).ViewportRect.Bottom,
							0.0F, 0.0F);
						if ( this.IsShownLeftLabels )
						{
							labelRectangle.X = leftX;
							strFormat.Alignment = StringAlignment.Far;
							g.DrawString( labelText,
								m_trendStyle.ValueAxisLabelFont,
								brush, labelRectangle, strFormat );
						}
						if ( this.IsShownRightLabels )
						{
							labelRectangle.X = rightX;
							strFormat.Alignment = StringAlignment.Near;
							g.DrawString( labelText,
								m_trendStyle.ValueAxisLabelFont,
								brush, labelRectangle, strFormat );
						}
					}
					else
					{
						// Half a step of slack lets the upper label survive floating-point drift,
						// e.g. 0 to 1 with step 0.1 may sum to 0.9999999 at the tenth step.
						for ( double value = lowerBound ; value <= upperBound + ( step /2.0d) ; 
							value += step )
						{
							string labelText = value.ToString( format, CultureInfo.CurrentCulture ); 
							// create rectangle
							RectangleF labelRectangle = new RectangleF(0.0F, 
								m_trendStyle.CoordMap.WindowToViewportYcoord(value), 
								0.0F, 0.0F);

							// draw both labels
							if ( this.IsShownLeftLabels )
							{
								labelRectangle.X = leftX;
								strFormat.Alignment = StringAlignment.Far;
								g.DrawString( labelText,
									m_trendStyle.ValueAxisLabelFont,
									brush, labelRectangle, strFormat );
							}
							if ( this.IsShownRightLabels )
							{
								labelRectangle.X = rightX;
								strFormat.Alignment = StringAlignment.Near;
								g.DrawString( labelText,
									m_trendStyle.ValueAxisLabelFont,
									brush, labelRectangle, strFormat );
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Draws all pen plots
		/// </summary>
		/// <param name="g">graphics canvas</param>
		private void DrawPenPlots( Graphics g )
		{
			// With no value span the value-to-pixel mapping would be degenerate, so no curves are
			// drawn.
			if ( m_trendStyle.UpperValue == m_trendStyle.LowerValue )
			{
				return;
			}

			TrendPenPlot plot;
			// draw all pen plots
			if ( m_trendStyle.PenShowMode == PenShowMode.AllPens )
			{	// draw all trends one by one

				// create path data for all lines 
				for ( int idxPlot = 0 ; idxPlot < m_penPlots.Count ; ++idxPlot )
				{
					plot = m_penPlots[idxPlot];

					if ( plot.Visible )
					{
						plot.CreateLinePath( m_trendStyle.PlotWindow, 
							m_trendStyle.CoordMap, m_trendStyle.IsLightPenSet );

						// draw line fill if needed
						plot.Fill( m_trendStyle.PlotWindow, 
							m_trendStyle.CoordMap, 
							m_trendStyle.LowerValueCoord, g );
					}
					else
					{
						plot.CreateEmptyLinePath();
					}
				}

				// draw (fill, lines and points) plots using the line paths
				for ( int idxPlot = 0 ; idxPlot < m_penPlots.Count ; ++idxPlot )
				{
					plot = m_penPlots[idxPlot];

					if ( plot.Visible )
					{
						plot.DrawLine( m_trendStyle.PlotWindow, 
							m_trendStyle.CoordMap, g,
							m_trendStyle.ShowPointsInGroupMode,
							false );
					}
				}
			}
			else
			{	// draw only one trend at a time
				// In single mode only ShownPenIndex is drawn; an index out of range or a hidden
				// plot leaves the area empty.
				int idxPlot = m_trendStyle.ShownPenIndex;	// index of the only plot to be drawn
				if( ( idxPlot >= 0 ) && 
					( idxPlot < m_penPlots.Count ) && 
					( m_penPlots[ idxPlot ].Visible ) )
				{
					m_penPlots[idxPlot].Draw( g, 
						m_trendStyle.CoordMap, m_trendStyle.PlotWindow,
						m_trendStyle.LowerValueCoord, 
						m_trendStyle.ShowPointsInSingleMode,
						true,
						m_trendStyle.IsLightPenSet);
				}
			}
		}

		/// <summary>
		/// Draws light pen
		/// </summary>
		/// <param name="g">graphics canvas</param>
		private void DrawLightPen(Graphics g)
		{
			if(m_trendStyle.IsLightPenSet)
			{
				m_lightPenLine.Draw(g, m_trendStyle.CoordMap, m_trendStyle.PlotWindow);
			}
		}
		
		/// <summary>
		/// Updates plot region and related values (TimeScaleWidth, ValueScaleWidth etc)
		/// </summary>
		/// <param name="measureString">graphics MeasureString method</param>
		private void UpdatePlotRegion( MeasureStringCallback measureString )
		{
			// get number of digits in the fraction of value label
			m_valueDecimalDigits = Math.Max( GetNumberDecimalDigits(m_trendStyle.LowerValueCoord),
				GetNumberDecimalDigits(m_trendStyle.UpperValueCoord) );
			
			// determine max width of value axis labels in pixels
			float maxValueLabelWidth = DetermineMaxWidthOfValueAxisLabel(
				m_trendStyle.LowerValueCoord, m_trendStyle.UpperValueCoord, measureString);

			// determine max width of time axis labels
			float maxTimeLabelWidth = DetermineMaxSpaceOfTimeAxisLabel( measureString );
			
			// determine max height of time axis label
			float maxValueLabelHeight = DetermineHeightOfValueAxisLabel( );

			float leftAxisWidth = 0.0F, rightAxisWidth = 0.0F;
			// set scale width depending on LeftLabels and RightLabels
			if ( this.IsShownLeftLabels )
			{
				// Each side strip is as wide as a value label plus indents, but never narrower
				// than half a time label, so a label centred on the plot edge still fits.
				leftAxisWidth = OuterIndent + maxValueLabelWidth + LabelIndent;
			}
			leftAxisWidth = Math.Max( leftAxisWidth, maxTimeLabelWidth/2.0F );
			
			if ( this.IsShownRightLabels )
			{
				rightAxisWidth = OuterIndent + maxValueLabelWidth + LabelIndent;
			}
			rightAxisWidth = Math.Max( rightAxisWidth, maxTimeLabelWidth/2.0F );

			// determine top and bottom axis heights
			float bottomAxisHeight = 0.0F, topAxisHeight = 0.0F;
			// determine axis labels height
			float requiredLabelHeight = 0.0F;
			// time axis labels in bottom scale
			if ( this.IsShownTimeLabels1 )
			{
				requiredLabelHeight += m_trendStyle.TimeAxisLabelFont.Height;
			}
			// time axis date labels
			if ( this.IsShownTimeLabels2 )
			{
				requiredLabelHeight += m_trendStyle.TimeAxisLabelFont.Height;
			}
			// time and date labels
			if ( this.IsShownTimeLabels1 && this.IsShownTimeLabels2 )
			{
				// When both time rows show, LabelIndent separates them, matching vertInterval in
				// DrawTimeAxisLabels.
				requiredLabelHeight += LabelIndent;
			}
			// set scale height depending on BottomLabels
			if ( this.IsShownBottomLabels )
			{
				bottomAxisHeight = OuterIndent + requiredLabelHeight;
			}
			bottomAxisHeight = Math.Max( bottomAxisHeight, maxValueLabelHeight/2.0F );
			// set scale height depending on TopLabels
			if ( this.IsShownTopLabels )
			{
				topAxisHeight = OuterIndent + requiredLabelHeight;
			}
			topAxisHeight = Math.Max( topAxisHeight, maxValueLabelHeight/2.0F );
			
			// plot viewport = client size - left axis - right axis
			m_trendStyle.PlotViewport = new RectangleF( leftAxisWidth,
				topAxisHeight, m_size.Width - leftAxisWidth - rightAxisWidth,
				m_size.Height - topAxisHeight - bottomAxisHeight );
		}

		/// <summary>
		/// Calculates number of digits in the fraction of the number
		/// </summary>
		/// <param name="number">number</param>
		/// <returns>decimal digits count</returns>
		private static int GetNumberDecimalDigits( double number )
		{
			// Counts digits in the default ToString form; e.g. 12.25 gives 2. A value with no
			// separator falls back to the culture's default decimal digits, not zero.
			string numberString = number.ToString();
			int idxDecimalSeparator = numberString.IndexOf(
				NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
			if( idxDecimalSeparator < 1 )
			{	// there is no decimal separator or this is the first character in the string
				return NumberFormatInfo.CurrentInfo.NumberDecimalDigits;	// default value
			}

			// get substring after the decimal separator
			numberString = numberString.Substring( idxDecimalSeparator + 1 );

			return numberString.Length;
		}
		
		/// <summary>
		/// Determines required space to draw value axis labels
		/// </summary>
		/// <returns>required space in pixels</returns>
		private float DetermineSpaceOfValueAxisLabel( )
		{
			// Minimum vertical pixel gap between value labels: one font height plus a fixed 20
			// pixel gap.
			return ( ValueAxisLabelInterval + m_trendStyle.ValueAxisLabelFont.Height );
		}
		
		/// <summary>
		/// Determines required space to draw time axis labels
		/// </summary>
		/// <returns>required space in pixels</returns>
		private float DetermineMaxSpaceOfTimeAxisLabel(MeasureStringCallback measureString) 
		{
			DateTimeFormatInfo timeInfo = DateTimeFormatInfo.CurrentInfo;
			// Formats are masked against the current culture and measured as text to estimate the
			// widest label without knowing the actual times.
			string format1 = TimeFormatMasking.Mask( m_trendStyle.StringTimeFormat1, timeInfo );
			string format2 = TimeFormatMasking.Mask( m_trendStyle.StringTimeFormat2, timeInfo );

			float maxTimeLabelWidth = measureString(format1, m_trendStyle.TimeAxisLabelFont).Width;
			float maxDateLabelWidth = measureString(format2, m_trendStyle.TimeAxisLabelFont).Width;

			return ( Math.Max( maxTimeLabelWidth, maxDateLabelWidth ) + 
				ValueAxisLabelInterval );
		}
		
		/// <summary>
		/// Returns maximal possible witdh of values axis label
		/// </summary>
		/// <param name="lowerBound">lower value</param>
		/// <param name="upperBound">upper value</param>
		/// <returns>maximal possible value of value axis label width in pixels</returns>
		private float DetermineMaxWidthOfValueAxisLabel( double lowerBound, double upperBound,
			MeasureStringCallback measureString )
		{	
			string sampleDoubleString = new string('x', 2);
			string sampleIntString = new string('x', 1);
			
			// Width of one character is taken as the difference between two and one characters,
			// removing GDI+'s fixed padding from MeasureString.
			float characterWidth = measureString( sampleDoubleString,
				m_trendStyle.ValueAxisLabelFont).Width - measureString( sampleIntString,
				m_trendStyle.ValueAxisLabelFont).Width;

			if( ( m_trendStyle.ValueFormat.Length > 0 ) )
			{	// use ValueFormat to calculate string length
				// Character count times 1.1 times character width adds a margin because digits in
				// a proportional font differ in width.
				return (float)( Math.Max( lowerBound.ToString(m_trendStyle.ValueFormat).Length,
					upperBound.ToString(m_trendStyle.ValueFormat).Length ) * 1.1 * 
					characterWidth ); // because of using non-monospaced font
			}

			int intCharacterCount = CalcMaxIntCharCount(lowerBound, upperBound);
			// determine real length of fractall part of a number string
			int fractCharacterCount = m_valueDecimalDigits;
			if( fractCharacterCount > 0 )
			{
				// One extra character holds the decimal separator.
				fractCharacterCount ++;	// for fraction character
			}
			return (float)( ( intCharacterCount + fractCharacterCount ) * 1.1 * 
				characterWidth );	//	because of using non-monospaced font
		}
		
		/// <summary>
		/// Determines required height to draw value axis labels
		/// </summary>
		/// <returns>required height in pixels</returns>
		private float DetermineHeightOfValueAxisLabel( ) 
		{
			return ( m_trendStyle.ValueAxisLabelFont.Height );
		}
		
		/// <summary>
		/// Calculates number of integral part digits in the number as a string
		/// by the maximal absolute double number in the specified range
		/// </summary>
		/// <param name="bound1">number 1</param>
		/// <param name="bound2">number 2</param>
		/// <returns>count of digits</returns>
		private static int CalcMaxIntCharCount(double bound1, double bound2)
		{
			return Math.Max( GetIntDigitCount(bound1), GetIntDigitCount(bound2) );
		}

		/// <summary>
		/// Gets number of digits in the integer part of a number
		/// </summary>
		/// <param name="number">number to check</param>
		/// <returns>integer digits count</returns>
		private static int GetIntDigitCount( double number )
		{
			// get number as a string
			string numberString = String.Format("{0:f}", number);
			
			// find index of number decimal separator
			int idxDecimalSeparator = numberString.IndexOf(
				NumberFormatInfo.CurrentInfo.NumberDecimalSeparator );

			if( idxDecimalSeparator < 0 )
			{	// there is no decimal separator
				return numberString.Length;
			}

			numberString = numberString.Substring( 0, idxDecimalSeparator );
			
			return numberString.Length;
		}

		/// <summary>
		/// Updates optimal GridLine spacing for the time axis (vertical grid lines)
		/// </summary>
		/// <param name="measureString">graphics method for measuring string</param>
		private void UpdateOptimalVerticalGridLineSpacing( MeasureStringCallback measureString )
		{
			// set minimal GridLine spacing which allow drawing axis labels
			float reqSpaceInViewport = DetermineMaxSpaceOfTimeAxisLabel( measureString );
			
			// The pixel gap is converted to time units; Abs covers a map whose scale is negative.
			long reqSpaceInWindow = Math.Abs(
				m_trendStyle.CoordMap.ViewportToWindowXdim( reqSpaceInViewport ) );
			this.m_optimalGridLineSpace.Width = m_vertGridLineSpacing.CalcOptimalSpace(
				reqSpaceInWindow );
		}

		/// <summary>
		/// Updates optimal GridLine spacing for the value axis (horizontal grid lines)
		/// </summary>
		private void UpdateOptimalHorizontalGridLineSpacing()
		{
			// set minimal GridLine spacing which allow drawing axis labels
			float reqSpaceInViewport = DetermineSpaceOfValueAxisLabel();
			
			double reqSpaceInWindow = Math.Abs(
				m_trendStyle.CoordMap.ViewportToWindowYdim(reqSpaceInViewport) );

			this.m_optimalGridLineSpace.Height = m_horGridLineSpacing.CalcOptimalSpace(
				reqSpaceInWindow );
		}

		/// <summary>
		/// Gets grid lines offset
		/// </summary>
		/// <returns>grid lines offset (in window coordinates)</returns>
		private long GetVertGridLineOffset()
		{
			// Offset from the lower time bound to the first grid line, as computed by the spacing
			// handler for the current spacing.
			return m_vertGridLineSpacing.CalcOffsetForSpace(
				m_trendStyle.LowerTimeCoord, this.m_optimalGridLineSpace.Width );
		}

		private double GetHorGridLineOffset()
		{
			return m_horGridLineSpacing.CalcOffsetForSpace(
				m_trendStyle.LowerValueCoord, this.m_optimalGridLineSpace.Height );
		}

		/// <summary>
		/// On dimensions changed handler
		/// </summary>
		/// <param name="sender">event sender</param>
		/// <param name="e">event data</param>
		private void OnDimensionsChanged(object sender, EventArgs e)
		{
			m_needsRecalcDimensions = true;
		}
		#endregion helpers
	}
}
