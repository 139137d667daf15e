/*
 * Serves as the abstract base for chart designer glyphs, each of which occupies a fixed rectangle
 * on the behavior service's adorner layer. Each glyph pairs its bounds with an IChartData source,
 * a dock side and the shared glyphs manager. Subclasses decide how dropped data is added, removed
 * and mapped to field buttons.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design.Behavior;
using Ralvatix.Reporting.Designer.DataSource;
using System.Collections.Generic;

namespace Ralvatix.Reporting.Designer.ControlDesigners.ChartDesigner
{
    internal abstract class ChartDesignerGlyph : Glyph
    {
        private readonly Rectangle m_bounds;
        private readonly IChartData m_chartData;
        private Dictionary<int, FieldButton> m_buttons = new Dictionary<int, FieldButton>();
        protected readonly DockStyle m_dockStyle;
        private readonly ChartDesignerGlyphsManager m_glyphManager;

        protected ChartDesignerGlyph(Rectangle bounds, ChartDesignerGlyphsManager glyphManager, IChartData data,
                                     DockStyle dock, Behavior behavior) : base(behavior)
        {
            m_bounds = bounds;
            m_glyphManager = glyphManager;
            m_chartData = data;
            m_dockStyle = dock;
        }

        public ChartDesignerGlyphsManager GlyphManager
        {
            get { return m_glyphManager; }
        }

        public IDictionary<int, FieldButton> Buttons
        {
            get { return m_buttons; }
            // Copies the given dictionary, so later changes to the caller's dictionary do not
            // reach this glyph's buttons.
            protected set { m_buttons = new Dictionary<int, FieldButton>(value); }
        }

        public override Rectangle Bounds
        {
            get { return m_bounds; }
        }

        public abstract void AddData(IDropData data, Point location);

        public abstract void RemoveDataAt(int index);

        public abstract int GetDataIndex(FieldButton button);

        public IChartData ChartData
        {
            get { return m_chartData; }
        }

        /// <summary>
        /// Returns null outside the bounds so the behavior service can offer the point to other
        /// glyphs; inside the bounds, the default cursor claims it.
        /// </summary>
        public override Cursor GetHitTest(Point p)
        {
            if (!Bounds.Contains(p))
                return null;

            return Cursors.Default;
        }
    }
}
