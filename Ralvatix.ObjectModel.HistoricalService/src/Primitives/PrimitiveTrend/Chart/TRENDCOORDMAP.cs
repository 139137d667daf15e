using System;
using System.Drawing;

namespace Ralvatix.ObjectModel.HistoricalService.Primitives.PrimitiveTrend.Chart {

  // Класс, инкапсулирующий методы преобразования координат.
  internal class TrendCoordMap : ITrendCoordMapping, ICloneable {

    // Левый верхний угол видового порта в координатах видового порта.
    private PointF m_viewportOrg;
    // Размер видового порта в координатах видового порта.
    private SizeF m_viewportExt;
    // Прямоугольник, описывающий видовой порт.
    private RectangleF m_cachedViewportRect;

    // Левый верхний угол области отображения трендового графика в координатах области отображения.
    private PointT m_windowOrg;
    // Размер области отображения трендового графика в координатах области отображения.
    private SizeT m_windowExt;
    // Прямоугольник, описывающий область отображения трендового графика.
    private RectangleT m_cachedWindowRect;

    // Масштабный коэффициент по оси X.
    private double m_scaleX;
    // Масштабный коэффициент по оси Y.
    private double m_scaleY;

    // Конструктор.
    public TrendCoordMap() {
      ViewportOrg = new PointF(0, 0);
      ViewportExt = new SizeF(1, 1);
      WindowOrg = new PointT(1, 0);
      WindowExt = new SizeT(1, 1);
    }

    // Левый верхний угол видового порта в координатах видового порта.
    public PointF ViewportOrg {
      get { return m_viewportOrg; }
      set {
        m_viewportOrg = value;
        m_cachedViewportRect.Location = value;
      }
    }
    // Размер видового порта в координатах видового порта.
    public SizeF ViewportExt {
      get { return m_viewportExt; }
      set {
        m_viewportExt = value;
        m_cachedViewportRect.Size = value;
        UpdateScaleFactors();
      }
    }
    // Прямоугольник, описывающий видовой порт.
    public RectangleF ViewportRect {
      get { return m_cachedViewportRect; }
      set {
        ViewportOrg = value.Location;
        ViewportExt = value.Size;
      }
    }

    // Левый верхний угол области отображения трендового графика в координатах области отображения.
    public PointT WindowOrg {
      get { return m_windowOrg; }
      set {
        m_windowOrg = value;
        m_cachedWindowRect.Location = value;
      }
    }
    // Размер области отображения трендового графика в координатах области отображения.
    public SizeT WindowExt {
      get { return m_windowExt; }
      set {
        m_windowExt = value;
        m_cachedWindowRect.Size = value;
        UpdateScaleFactors();
      }
    }
    // Прямоугольник, описывающий область отображения трендового графика.
    public RectangleT WindowRect {
      get { return m_cachedWindowRect; }
      set {
        WindowOrg = value.Location;
        WindowExt = value.Size;
      }
    }

    // Преобразовать размер по оси X типа long в соответствующий размер типа float.
    public float WindowToViewportXdim(long dx) {
      return (float)(dx / m_scaleX);
    }

    // Преобразовать размер по оси Y типа double в соответствующий размер типа float.
    public float WindowToViewportYdim(double dy) {
      return (float)(dy / m_scaleY);
    }

    // Преобразовать координату X типа long в соответствующую координату типа float.
    public float WindowToViewportXcoord(long x) {
      return m_viewportOrg.X + WindowToViewportXdim(x - m_windowOrg.X);
    }

    // Преобразовать координату Y типа double в соответствующую координату типа float.
    public float WindowToViewportYcoord(double y) {
      return m_viewportOrg.Y + WindowToViewportYdim(y - m_windowOrg.Y);
    }

    // Преобразовать размер по оси X типа float в соответствующий размер типа long.
    public long ViewportToWindowXdim(float dx) {
      return (long)(dx * m_scaleX);
    }

    // Преобразовать размер по оси Y типа float в соответствующий размер типа double.
    public double ViewportToWindowYdim(float dy) {
      return dy * m_scaleY;
    }

    // Преобразовать координату X типа float в соответствующую координату типа long.
    public long ViewportToWindowXcoord(float x) {
      return m_windowOrg.X + ViewportToWindowXdim(x - m_viewportOrg.X);
    }

    // Преобразовать координату Y типа float в соответствующую координату типа double.
    public double ViewportToWindowYcoord(float y) {
      return m_windowOrg.Y + ViewportToWindowYdim(y - m_viewportOrg.Y);
    }

    // Преобразовать точку из экранных в видовые координаты.
    public PointF WindowToViewport(PointT point) {
      return new PointF(WindowToViewportXcoord(point.X), WindowToViewportYcoord(point.Y));
    }

    // Преобразовать экранный размер в видовой.
    public SizeF WindowToViewport(SizeT size) {
      return new SizeF(WindowToViewportXdim(size.Width), WindowToViewportYdim(size.Height));
    }

    // Преобразовать прямоугольник из экранных в видовые координаты.
    public RectangleF WindowToViewport(RectangleT rect) {
      RectangleF result = new RectangleF(WindowToViewport(rect.Location), WindowToViewport(rect.Size));
      // Корректировка размерности.
      if (result.Width < 0) {
        result.Width = -result.Width;
        result.X -= DirectionX * result.Width;
      }
      if (result.Height < 0) {
        result.Height = -result.Height;
        result.Y -= DirectionY * result.Height;
      }

      return result;
    }

    // Преобразовать точку из видовых в экранные координаты.
    public PointT ViewportToWindow(PointF point) {
      return new PointT(ViewportToWindowXcoord(point.X), ViewportToWindowYcoord(point.Y));
    }
    // Преобразовать видовой размер в экранный.
    public SizeT ViewportToWindow(SizeF size) {
      return new SizeT(ViewportToWindowXdim(size.Width), ViewportToWindowYdim(size.Height));
    }

    // Преобразовать прямоугольник из видовых в экранные координаты.
    public RectangleT ViewportToWindow(RectangleF rect) {
      return new RectangleT(ViewportToWindow(rect.Location), ViewportToWindow(rect.Size));
    }

    // Обновить масштабные коэффициенты.
    private void UpdateScaleFactors() {
      m_scaleX = m_windowExt.Width / m_viewportExt.Width;
      m_scaleY = -(m_windowExt.Height / m_viewportExt.Height);
    }

    // Направление масштабирования оси X.
    private int DirectionX {
      get { return (m_scaleX <= 0) ? -1 : 1; }
    }
    // Направление масштабирования оси Y.
    private int DirectionY {
      get { return (m_scaleX <= 0) ? -1 : 1; }
    }

    // Реализация интерфейса ICloneable.
    public object Clone() {
      return MemberwiseClone();
    }
  }
}
