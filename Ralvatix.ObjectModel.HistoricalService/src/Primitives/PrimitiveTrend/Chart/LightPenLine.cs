using System;
using System.Drawing;

namespace Ralvatix.ObjectModel.HistoricalService.Primitives.PrimitiveTrend.Chart {
  // Класс, реализующий линию светового пера.
  internal class LightPenLine {

    // Стиль линии.
    private LineStyle m_style;
    // Время, по которому отображается линия светового пера.
    private long m_drawingTime;

    // Конструктор.
    public LightPenLine(LineStyle style, long drawingTime) {
      m_style = style;
      m_drawingTime = drawingTime;
    }

    // Время, по которому отображается линия светового пера.
    public long DrawingTime {
      get { return m_drawingTime; }
      set { m_drawingTime = value; }
    }

    // Нарисовать линию светового пера.
    public void Draw(Graphics g, ITrendCoordMapping map, RectangleT plotWindow) {
      using (Pen p = new Pen(m_style.Color, m_style.Width)) {
        p.DashStyle = m_style.DashStyle;

        // Нарисовать линию светового пера.
        float x = map.WindowToViewportXcoord(m_drawingTime);
        float yMax = map.WindowToViewportYcoord(plotWindow.Y);
        float yMin = map.WindowToViewportYcoord(plotWindow.Y - plotWindow.Height);
        try {
          g.DrawLine(p, x, yMax, x, yMin);
        }
        catch (OverflowException) {
          __TrendChartError.OverflowErrorOnDrawLightPenLine(m_drawingTime);
        }
      }
    }
  }
}
