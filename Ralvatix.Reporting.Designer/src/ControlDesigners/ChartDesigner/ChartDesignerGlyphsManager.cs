/*
 * Builds and coordinates three drop-zone glyphs around a chart in the designer: a data zone above
 * it, a series-grouping zone to its right and a category-grouping zone below it. CreateGlyphs
 * fills the fixed three-slot array that RemoveSelectedData and GetHitTest walk, so it must run
 * before either of them. The manager also holds the one selected FieldButton across all zones,
 * which ChartDesignerBehavior updates on mouse presses. Each glyph gets its own
 * ChartDesignerBehavior and a wrapper that edits one part of the chart.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design.Behavior;

using Ralvatix.Reporting.Designer.Controls;
using Ralvatix.Reporting.Designer.Resources;
using Ralvatix.Reporting.Designer.ControlDesigners.Utils;
using Ralvatix.Reporting.Core.DesignerModel.Chart;

namespace Ralvatix.Reporting.Designer.ControlDesigners.ChartDesigner
{
    class ChartDesignerGlyphsManager
    {
        /// <summary>
        /// Fixed order: 0 is the data zone, 1 is series grouping and 2 is category grouping; the
        /// array is set only by CreateGlyphs.
        /// </summary>
        private ChartDesignerGlyph[] m_glyphs;
        /// <summary>
        /// Each zone is placed just outside one edge of this rectangle, in the same coordinates.
        /// </summary>
        private Rectangle m_chartBounds;
        private readonly ReportChart m_chart;
        private readonly BehaviorService m_behaviorService;
        private readonly ReportChartDesigner m_designer;

        public ChartDesignerGlyphsManager(ReportChartDesigner designer, Rectangle chartBounds, BehaviorService behaviorService)
        {
            m_chartBounds = chartBounds;
            m_designer = designer;
            m_behaviorService = behaviorService;
            // The designer's control is cast to ReportChart, so the manager only works with chart
            // designers.
            m_chart = (ReportChart) designer.Control;
        }

        public ReportChartDesigner Designer
        {
            get { return m_designer; }
        }
        
        /// <summary>
        /// Shared by all three zones, so at most one button is selected at a time.
        /// </summary>
        public FieldButton SelectedButton { get; set; }

        public ReportChart Chart
        {
            get { return m_chart; }
        }

        public BehaviorService BehaviorService
        {
            get {return m_behaviorService;}
        }

        public GlyphCollection CreateGlyphs()
        {
            m_glyphs = new ChartDesignerGlyph[3];
            // Strip thickness is the watermark font height plus 19 pixels of padding; with a
            // 13-pixel font that is 32, which makes the right-hand strip 96 pixels wide.
            int height = Utilites.WatermarkFont.Height + 12 + 7;
            int width = 3*height;

            m_glyphs[0] = CreateSeriesGlyph(height);
            // Series-grouping zone: starts at the chart's right edge and spans its full height.
            m_glyphs[1] = new ChartDesignerSimpleGlyph(new Rectangle(new Point(m_chartBounds.X + m_chartBounds.Width, 
                m_chartBounds.Y), new Size(width, m_chartBounds.Height)), this, new ChartSeriesGroupingWrapper(m_chart),
                DockStyle.Right, "Перетащите поля рядов данных", new ChartDesignerBehavior());
                
            // Category-grouping zone: starts at the chart's bottom edge and spans its full width.
            m_glyphs[2] = new ChartDesignerSimpleGlyph(new Rectangle(new Point(m_chartBounds.X, m_chartBounds.Y + m_chartBounds.Height),
                    new Size(m_chartBounds.Width, height)), this, new ChartCategoryGroupingWrapper(m_chart), 
                    DockStyle.Bottom, "Перетащите поля категорий", new ChartDesignerBehavior());

            Glyph[] glyphs = m_glyphs;
            return new GlyphCollection(glyphs);
        }

        public void RemoveSelectedData()
        {
            // The selected button is removed from the first zone whose GetDataIndex reports it,
            // and the search stops there.
            for(int i=0; i < 3; i++)
            {
                int index = m_glyphs[i].GetDataIndex(SelectedButton);
                if(index > -1)
                {
                    m_glyphs[i].RemoveDataAt(index);
                    break;
                }
            }
        }

		private ChartDesignerGlyph CreateSeriesGlyph(int height)
		{
		    // Bubble charts get three data slots (X, Y and size) and scatter charts get two (X and
		    // Y). Every other chart type gets a single free-form data zone. Each slot count
		    // matches the number of prompt strings passed with it.
		    if (m_chart.ChartType == ChartType.Bubble)
			    return new ChartDesignerSeriesGlyph(new Rectangle(new Point(m_chartBounds.X, m_chartBounds.Y - height),
				    new Size(m_chartBounds.Width, height)), this, new ChartSeriesDataWrapper(m_chart),
				    DockStyle.Top, new[] {"Перетащите значение по X", "Перетащите значение по Y", "Перетащите значение размера"}, 
				    3, new ChartDesignerBehavior());
		    if (m_chart.ChartType == ChartType.Scatter)
			    return new ChartDesignerSeriesGlyph(new Rectangle(new Point(m_chartBounds.X, m_chartBounds.Y - height),
				    new Size(m_chartBounds.Width, height)), this, new ChartSeriesDataWrapper(m_chart),
				    DockStyle.Top, new[] {"Перетащите значение по X", "Перетащите значение по Y"},
				    2, new ChartDesignerBehavior());
		    return new ChartDesignerSimpleGlyph(new Rectangle(new Point(m_chartBounds.X, m_chartBounds.Y - height),
				    new Size(m_chartBounds.Width, height)), this, new ChartSeriesDataWrapper(m_chart),
				    DockStyle.Top, "Перетащите поля данных", new ChartDesignerBehavior());
		}

		public FieldButton GetHitTest(Point pt)
        {
            ChartDesignerGlyph cdg = null;
            // A point inside overlapping zones resolves to the first zone in array order, and only
            // that zone's buttons are then checked.
            for (int i = 0; i < 3; i++)
            {
                if(m_glyphs[i].Bounds.Contains(pt))
                {
                    cdg = m_glyphs[i];
                    break;
                }
            }
            if(cdg != null)
            {
                foreach(FieldButton btn in cdg.Buttons.Values)
                {
                    if(btn.Bounds.Contains(pt))
                    {
                        return btn;
                    }
                }
            }

            // Null when the point is outside every zone or on empty space inside one.
            return null;
        }
    }
}
