/*
 * Prints one page of analytical trend charts inside the page margins. OnPrintPage chooses a path
 * by how many entries ChartControls holds. A single chart is scaled uniformly to fit. Several
 * charts are placed at their layout rectangles within ViewSize, shrunk on each axis when that
 * layout is larger than the room left. When IsPrintFooter is set, a line with the date, time and
 * DocumentName is drawn at the top of the margins first, the charts start below it, and in the
 * multi-chart layout each chart also gets its trend name above it. Each chart is followed by a
 * one-row colour legend of its pens.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Chart.Design;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Model;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.TrendDataSource;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.Printing
{ 
    internal class AnaliticalChartPrintDocument:PrintDocument
    {
        /// <summary>
        /// Point size for the top line and the trend titles; legend text uses a fixed size of 8.
        /// </summary>
        private const float FontSize = 10;
        private const string FontFamilyName = "Verdana";
        public AnaliticalChartPrintDocument()
        {
            // With an empty name the top line still reads as the date and time followed by a
            // trailing " - ".
            DocumentName = string.Empty;
            ChartControls = new List<KeyValuePair<AnaliticalTrendUnitControl, Rectangle>>();
        }

        protected override void OnPrintPage(PrintPageEventArgs ev)
        {
            // With a null or empty list nothing is drawn on the page.
            if (ChartControls!=null && ChartControls.Count>0)
            {
                Graphics graphics = ev.Graphics;
                // All charts go on this one page, so no further page is requested.
                ev.HasMorePages = false;
                ev.Cancel = false;

                Rectangle workingRect = ev.MarginBounds;
                if (ChartControls.Count == 1)
                {
                    PrepareSingleChart(workingRect, graphics);
                }
                else
                {
                    PrepareMultipleChart(workingRect, graphics);
                }
            }
        }

        private void PrepareMultipleChart(Rectangle workingRect, Graphics graphics)
        {
            // Y is the top of the area left for charts; the header line, when printed, pushes it
            // down.
            var Y = workingRect.Y;
            if (IsPrintFooter)
            {
                Y = PrintFooter(workingRect, graphics);
            }
            // The scales only ever shrink the layout: an axis stays at 1.0 when ViewSize already
            // fits. For example, a ViewSize 1000 wide on a 750-wide margin gives 0.75, so a chart
            // at layout X 400 lands 300 to the right of the margin.
            double scaleWidth = 1.0;
            if (ViewSize.Width>workingRect.Width)
            {
                scaleWidth = (float)workingRect.Width/(float)ViewSize.Width;
            }
            double scaleHeight = 1.0;
            // The height is compared with the room below the header, not with the full margin
            // height.
            if (ViewSize.Height>workingRect.Bottom - Y)
            {
                scaleHeight = (float) (workingRect.Bottom - Y)/(float) ViewSize.Height;
            }

            foreach (var item in ChartControls)
            {
                AnaliticalTrendUnitControl analyticalTrendUnitControl = item.Key;
                Rectangle rectangle = item.Value;
                int region_x = workingRect.X + (int)(rectangle.X*scaleWidth);
                int region_y = Y + (int)(rectangle.Y*scaleHeight);
                int region_width = (int)(rectangle.Width * scaleWidth);
                // Each chart loses 20 units of height and, below, is moved down by 20, leaving a
                // band above it for the trend title. The band stays empty when IsPrintFooter is
                // off.
                int region_height = (int)(rectangle.Height * scaleHeight) - 20;
                var rect = new Rectangle(region_x, region_y, region_width, region_height);

                if (IsPrintFooter)
                {
                    PrintTrendFooter(rect, graphics,analyticalTrendUnitControl.GetTrendName());
                }
                rect.Y += 20;
                analyticalTrendUnitControl.PrintPaint(graphics, rect);
                // The legend band takes its width from the unscaled layout rectangle, while its
                // position follows the scaled chart.
                PaintLegend(graphics,rectangle.Size,rect,analyticalTrendUnitControl);
            }
        }

        /// <summary>
        /// Draws the date, time and DocumentName on one line at the top of the area, indented by
        /// 10. Returns the Y that is 10 below the measured text, which is where the charts may
        /// start.
        /// </summary>
        private Int32 PrintFooter(Rectangle workingRect, Graphics graphics)
        {
            string footerText = string.Format("{0} {1} - {2}", DateTime.Now.ToShortDateString(),
                                      DateTime.Now.ToShortTimeString(), DocumentName);
			var footerRect = new Rectangle(workingRect.X + 10, workingRect.Y, workingRect.Width, workingRect.Height);
			using (var font = new Font(FontFamilyName, FontSize))
			using (var fmt = new StringFormat())
			{
				SizeF footerSize = graphics.MeasureString(footerText, font);
				footerRect.Height = (int)footerSize.Height;
				fmt.Alignment = StringAlignment.Near;
				graphics.DrawString(footerText, font, Brushes.Black, footerRect, fmt);
			}
			
            return footerRect.Bottom+10;
        }

        /// <summary>
        /// Draws chartTitle at the top-left of the given rectangle, indented by 10 and one measured
        /// text line high, and returns the Y 10 below that line.
        /// </summary>
        private int PrintTrendFooter(Rectangle workingRect, Graphics graphics, string chartTitle)
        {
			var footerRect = new Rectangle(workingRect.X + 10, workingRect.Y, workingRect.Width, workingRect.Height);
			using (var font = new Font(FontFamilyName, FontSize))
			using (var fmt = new StringFormat())
			{
				SizeF footerSize = graphics.MeasureString(chartTitle, font);
				footerRect.Height = (int)footerSize.Height;
				fmt.Alignment = StringAlignment.Near;
				graphics.DrawString(chartTitle, font, Brushes.Black, footerRect, fmt);
			}
			
			
            return footerRect.Bottom + 10;
        }
		
        /// <summary>
        /// Fits the one chart into the margins below the header using its own size rather than
        /// ViewSize or the stored rectangle.
        /// </summary>
        private void PrepareSingleChart(Rectangle workingRect, Graphics graphics)
        {
            int Y = workingRect.Y;
            if (IsPrintFooter)
            {
                Y = PrintFooter(workingRect, graphics);
            }

            Size chartSize = ChartControls[0].Key.GetChartSize();
			
            Rectangle rect= new Rectangle(workingRect.X,Y,chartSize.Width,chartSize.Height);

            float scaleWidth = (float)workingRect.Width/(float)rect.Width;
            // The height ratio uses the margin height left below the header.
            float scaleHeight = (float) (workingRect.Bottom - Y)/(float) rect.Height;

            // The smaller ratio is applied to both sides so the aspect ratio is kept, and the
            // chart may grow as well as shrink. For example, an 800x600 chart with 650x900 of room
            // gives ratios 0.8125 and 1.5, so it is drawn at 650x487.
            rect.Width = (int) (rect.Width*Math.Min(scaleWidth,scaleHeight));
            rect.Height = (int) (rect.Height*Math.Min(scaleWidth,scaleHeight));
            ChartControls[0].Key.PrintPaint(graphics,rect);
            PaintLegend(graphics, chartSize, rect, ChartControls[0].Key);
        }

        /// <summary>
        /// Draws a 25-high white band directly under the chart and lays the pen entries left to
        /// right across it, 100 units apart.
        /// </summary>
        private void PaintLegend(Graphics graphics,Size size,Rectangle chartPosition,AnaliticalTrendUnitControl chart)
        {
            var traceColorList = new List<KeyValuePair<string, Color>>();
            foreach (TrendPenInfo penInfo in chart.GetPenInfoList())
            {
                var pen = penInfo.Pen;
                // The label is the visible name, or the pen name when the visible name is empty,
                // followed by ", unit" when a unit is set.
                string legend = string.IsNullOrEmpty(pen.VisibleNameValue) ? pen.Name : pen.VisibleNameValue;
                if (!string.IsNullOrEmpty(pen.UnitValue))
                {
                    legend += ", " + pen.UnitValue;
                }
                // Pens that produce the same label each keep their own entry.
                traceColorList.Add(new KeyValuePair<string, Color>(legend, penInfo.Pen.LineColor));
            }
            Rectangle legendClientRect = new Rectangle(chartPosition.X,
                chartPosition.Height + chartPosition.Y,
                size.Width, 25);
            var backgroundBrush = new SolidBrush(Color.White);
            var font = new Font(FontFamilyName, 8);
            graphics.FillRectangle(backgroundBrush, legendClientRect);
            backgroundBrush.Dispose();
            int x = chartPosition.X;
            int y = legendClientRect.Y;
            foreach (var keyValuePair in traceColorList)
            {
                using (var colorBrush= new SolidBrush(keyValuePair.Value))
                {
                    // A 12x12 outline is drawn with the window colour and filled one unit inside
                    // with the pen's line colour.
                    graphics.DrawRectangle(SystemPens.Window, new Rectangle(x + 10, y + 5, 12, 12));
                    graphics.FillRectangle(colorBrush, new Rectangle(x + 11, y + 6, 11, 11));
                }
                // Text starts 27 right of the entry: a 10 margin, the 12 swatch and a 5 gap.
                int textX = x + 10 + 12 + 5;
                int textY = y + 6;
                Rectangle textRectangle = new Rectangle(textX, textY, 100, 25);
                SizeF textSize = graphics.MeasureString(keyValuePair.Key, font);
                textRectangle.Height = (int) textSize.Height;
                var fmt = new StringFormat();
                fmt.Alignment = StringAlignment.Near;
                graphics.DrawString(keyValuePair.Key, font, Brushes.Black, textRectangle, fmt);
                fmt.Dispose();
                x += 100;
            }
            font.Dispose();
        }

        /// <summary>
        /// Only the list reference is dropped here; the chart controls in it are not disposed by
        /// this method.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                ChartControls = null;
            }
            base.Dispose(disposing);
        }

        #region fields
        /// <summary>
        /// Size of the layout that the rectangles in ChartControls refer to. Only the multi-chart
        /// path reads it.
        /// </summary>
        public Size ViewSize { get; set; }
        /// <summary>
        /// Turns on both the date/time/name line at the top and the per-chart trend titles.
        /// </summary>
        public bool IsPrintFooter { get; set; }

        /// <summary>
        /// Each chart control is paired with its rectangle in ViewSize coordinates. The
        /// single-chart path reads only the control.
        /// </summary>
        public List<KeyValuePair<AnaliticalTrendUnitControl, Rectangle>> ChartControls
        {
            get; set;
        }
        
        #endregion
    }
}
