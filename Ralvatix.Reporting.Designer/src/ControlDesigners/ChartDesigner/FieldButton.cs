/*
 * Represents one field label drawn on a chart designer glyph. It measures its text once with the
 * chart font and takes its bounds from outside. It paints either a raised 3D border or a thick
 * highlight frame, depending on selection. Changing the selection invalidates the button's area
 * through the glyph manager's behavior service so the adorner layer repaints.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Ralvatix.Reporting.Designer.ControlDesigners.ChartDesigner
{
    internal class FieldButton
    {
        private Rectangle m_bounds;
        private readonly string m_label;
        private bool m_selected;
        private readonly Size m_preferredSize;
        private readonly ChartDesignerGlyph m_owner;

        public FieldButton(ChartDesignerGlyph owner, string label)
        {
            m_owner = owner;
            m_label = label;
            // Measures on the adorner window graphics with the chart's font, then rounds up and
            // pads 5 pixels wide and 3 high; example: a 40.2 by 13.1 measurement gives 46 by 17.
            SizeF size = owner.GlyphManager.BehaviorService.AdornerWindowGraphics.MeasureString(label, owner.GlyphManager.Chart.Font);
            m_preferredSize = new Size(((int)System.Math.Ceiling(size.Width)) + 5,
                                       ((int)System.Math.Ceiling(size.Height)) + 3);
        }

        public bool Selected
        {
            get { return m_selected; }
            set
            {
                // Only an actual change invalidates, which avoids needless repaints.
                if (m_selected != value)
                {
                    m_selected = value;
                    Rectangle r = Bounds;
                    // The highlight pen is 3 pixels wide and drawn on bounds inflated by 1,
                    // reaching up to 3 pixels outside on the right and bottom. So the repaint area grows by 3 to clear it.
                    r.Inflate(3, 3);
                    m_owner.GlyphManager.BehaviorService.Invalidate(r);
                }
            }
        }

        public Rectangle Bounds
        {
            get { return m_bounds; }
            set { m_bounds = value; }
        }

        public Size PreferredSize
        {
            get { return m_preferredSize; }
        }

        public void Paint(Graphics gr, Font font)
        {
            gr.FillRectangle(SystemBrushes.Control, Bounds);
            if (!m_selected)
            {
                gr.DrawRectangle(SystemPens.ControlDarkDark, Bounds);
                // Light lines along the inner left and top edges, over the dark outline, give the
                // button its raised look.
                gr.DrawLine(SystemPens.ControlLightLight, Bounds.X + 1, Bounds.Bottom - 1, Bounds.X + 1, Bounds.Y + 1);
                gr.DrawLine(SystemPens.ControlLightLight, Bounds.X + 1, Bounds.Y + 1, Bounds.Right - 1, Bounds.Y + 1);
            }
            else
            {
                using (Pen pen = new Pen(SystemColors.Highlight, 3f))
                {
                    Rectangle selectionBounds = Bounds;
                    selectionBounds.Inflate(1, 1);
                    gr.DrawRectangle(pen, selectionBounds);
                }
            }
            // The text area is shrunk by 2 on each side and shifted 1 right and down, which keeps
            // the label clear of the border; NoWrap keeps it on one line.
            RectangleF bounds = Bounds;
            bounds.Inflate(-2, -2);
            bounds.Offset(1, 1);

            using (StringFormat format = new StringFormat())
            {
                format.FormatFlags |= StringFormatFlags.NoWrap;
                gr.DrawString(m_label, font, SystemBrushes.WindowText, bounds, format);
            }
        }
    }
}
