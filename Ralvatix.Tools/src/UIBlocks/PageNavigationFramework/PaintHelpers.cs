/*
 * Fills a rectangle whose outline has selected corners rounded with a fixed 5-pixel radius. Each
 * routine traces the edges clockwise into a GraphicsPath, inserting quarter-circle arcs at the
 * rounded corners, then fills the closed path with a solid brush and disposes it.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms.VisualStyles;

namespace Ralvatix.Tools.UIBlocks.PageNavigationFramework {
  static class PaintHelpers {
    public static void PaintBottomRoundedRectange(Graphics g, Rectangle rectangle, Color color) {
      const int radius = 5;

      GraphicsPath path = new GraphicsPath();
      path.StartFigure();

      // AddArc takes the bounding box of the whole ellipse, so a 5-pixel radius needs a 10×10 box.
      Rectangle corner = new Rectangle(rectangle.Left, rectangle.Top, radius * 2, radius * 2);

      // Top Line
      path.AddLine(rectangle.Left, rectangle.Top, rectangle.Right, rectangle.Top);

      // My Right Line
      path.AddLine(rectangle.Right, rectangle.Top, rectangle.Right, rectangle.Bottom - radius);

      // Bottom Right Corner
      corner.Location = new Point(rectangle.Right - radius * 2, rectangle.Bottom - radius * 2);

      // Sweeps clockwise from the right edge to the bottom edge; for a rectangle (0,0,100,40), the
      // box is at (90,30) and the arc runs from (100,35) to (95,40), joining both adjacent lines.
      path.AddArc(corner, 0, 90);

      // Bottom Line
      path.AddLine(rectangle.Right - radius, rectangle.Bottom, rectangle.Left + radius, rectangle.Bottom);

      // Bottom Left Corner
      corner.Location = new Point(rectangle.Left, rectangle.Bottom - radius * 2);
      // Starts at the bottom and sweeps to the left edge: for (0,0,100,40), the box is at (0,30)
      // and the arc runs from (5,40) to (0,35).
      path.AddArc(corner, 90, 90);

      // My Left Line
      path.AddLine(rectangle.Left, rectangle.Bottom - radius, rectangle.Left, rectangle.Top);

      path.CloseFigure();

      using (SolidBrush brush = new SolidBrush(color)) g.FillPath(brush, path);
      path.Dispose();
    }

    public static void PaintTopLeftRoundedRectange(Graphics g, Rectangle rectangle, Color color) {
      const int radius = 5;
      GraphicsPath path = new GraphicsPath();
      path.StartFigure();

      // Top Line
      path.AddLine(rectangle.Left + radius, rectangle.Top, rectangle.Right, rectangle.Top);
      // My Right Line
      path.AddLine(rectangle.Right, rectangle.Top, rectangle.Right, rectangle.Bottom);
      // Bottom Line
      path.AddLine(rectangle.Right, rectangle.Bottom, rectangle.Left, rectangle.Bottom);
      // My Left Line
      path.AddLine(rectangle.Left, rectangle.Bottom, rectangle.Left, rectangle.Top + radius);

      // Top Left Corner
      Rectangle corner = new Rectangle(rectangle.Left, rectangle.Top,
                                       radius * 2, radius * 2);
      // Sweeps from the left edge at (Left, Top+5) to the top at (Left+5, Top); CloseFigure then
      // joins it to the start of the top line.
      path.AddArc(corner, 180, 90);

      path.CloseFigure();

      // The brush is disposed by using; the path is disposed explicitly on the next line.
      using (SolidBrush brush = new SolidBrush(color)) g.FillPath(brush, path);
      path.Dispose();
    }
  }
}
