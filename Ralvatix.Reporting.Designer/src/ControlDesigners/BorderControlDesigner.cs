/*
 * Paints a dashed outline around a cell control at design time when the control has a BorderStyle
 * property set to None, so a borderless item stays visible on the surface, then paints the base
 * adornments over it.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Ralvatix.Reporting.Designer.ControlDesigners
{
    internal class BorderControlDesigner : CellControlDesigner
    {
        protected override void OnPaintAdornments(PaintEventArgs pe)
        {
            PropertyDescriptor borderStyle = TypeDescriptor.GetProperties(Component)["BorderStyle"];
            if (borderStyle != null && (BorderStyle) borderStyle.GetValue(Component) == BorderStyle.None)
            {
                DrawBorder(pe.Graphics);
            }

            base.OnPaintAdornments(pe);
        }

        protected void DrawBorder(Graphics graphics)
        {
            Control control = Control;
            Rectangle rect = control.ClientRectangle;
            // Backgrounds with brightness below 0.5 get a lightened outline and brighter ones a
            // darkened one, so the dashes contrast with the fill.
            var pen = new Pen(control.BackColor.GetBrightness() < 0.5 ? ControlPaint.Light(control.BackColor) : ControlPaint.Dark(control.BackColor))
            {
                DashStyle = System.Drawing.Drawing2D.DashStyle.Dash
            };

            // GDI+ draws a one-pixel rectangle's right and bottom edges at X+Width and Y+Height,
            // so shrinking by one keeps them inside the client area.
            rect.Width--;
            rect.Height--;
            graphics.DrawRectangle(pen, rect);
            pen.Dispose();
        }
    }
}
