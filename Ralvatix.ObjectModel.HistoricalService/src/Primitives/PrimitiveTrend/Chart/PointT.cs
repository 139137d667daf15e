using System;

namespace Ralvatix.ObjectModel.HistoricalService.Primitives.PrimitiveTrend.Chart
{
  /// <summary>
  /// Точка окна трендов: X - время в тиках, Y - значение.
  /// </summary>
  [Serializable]
  public struct PointT
  {
    public PointT(long x, double y) {
      X = x;
      Y = y;
    }

    public long X { get; set; }

    public double Y { get; set; }
  }

  /// <summary>
  /// Размер в единицах окна трендов: Width - в тиках, Height - в единицах значения.
  /// </summary>
  [Serializable]
  public struct SizeT
  {
    public SizeT(long width, double height) {
      Width = width;
      Height = height;
    }

    public long Width { get; set; }

    public double Height { get; set; }
  }

  /// <summary>
  /// Прямоугольник окна трендов: (X, Y) - левый верхний угол, ось значений направлена вверх,
  /// поэтому нижняя граница равна Y - Height.
  /// </summary>
  [Serializable]
  public struct RectangleT
  {
    public RectangleT(long x, double y, long width, double height) {
      X = x;
      Y = y;
      Width = width;
      Height = height;
    }

    public RectangleT(PointT location, SizeT size) : this(location.X, location.Y, size.Width, size.Height) {
    }

    public long X { get; set; }

    public double Y { get; set; }

    public long Width { get; set; }

    public double Height { get; set; }

    public PointT Location {
      get { return new PointT(X, Y); }
      set { X = value.X; Y = value.Y; }
    }

    public SizeT Size {
      get { return new SizeT(Width, Height); }
      set { Width = value.Width; Height = value.Height; }
    }
  }
}
