namespace Ralvatix.ObjectModel.HistoricalService.Primitives.PrimitiveTrend.Chart
{
  /// <summary>
  /// Интерфейс предоставляет копию трендового пера, которую мы можем изменять и не
  /// волноваться о внешних изменениях до момента вызова Push.
  /// </summary>
  internal interface ITrendPenData
  { 
	/// <summary>
	/// Valid indexes for the per-point accessors below run from 0 to PointCount - 1.
	/// </summary>
	System.Int32	PointCount {get;}
	/// <summary>
	/// The index has the same range as the quality checks, so one index addresses a point and its
	/// quality together.
	/// </summary>
	PointT			GetPointAt(System.Int32 pointIndex);

	/// <summary>
	/// Good, uncertain and bad are separate checks, and each is asked per point index.
	/// </summary>
	System.Boolean	IsGoodQualityAt(System.Int32 pointIndex);
    System.Boolean	IsUncertainQualityAt(System.Int32 pointIndex);
    System.Boolean	IsBadQualityAt(System.Int32 pointIndex);

    /// <summary>
    /// Callers check visibility first; the value getter is keyed by the same limit type.
    /// </summary>
    System.Boolean	IsLimitVisible(CommonTrend.Limits.LimitType limit);
    System.Double	GetVisibleLimitValue(CommonTrend.Limits.LimitType limit);
  }  


  /// <summary>
  /// Интерфейс отображения координат тренда
  /// </summary>
  internal interface ITrendCoordMapping
  {	
	// функции для отображения специфического типа,
	// например, все пиксели в логические единицы окна трендов,
	// и наоборот, из логических единиц окна трендов в пиксели.

	//похоже, что нужно пользоваться длинными целыми для координат
	//потому, что иногда добавление 0.5 или 0.01 нужно для этих координат,
	//как в функции GridlineBarController::WindowToViewport()
	//таким образом, преобразование таких значений в логических единицах может
	//потерять эти сдвиги (когда значения округляются к целым)
	//но в Windows этой проблемы нет

	//x
	System.Single	WindowToViewportXdim(System.Int64 dx);
	/// <summary>
	/// Coord converts a position and dim converts a length, so the offset of the origin applies
	/// only to coord.
	/// </summary>
	System.Single	WindowToViewportXcoord(System.Int64 x);
	/// <summary>
	/// X in window units is a long integer, so a viewport length converted back loses fractional
	/// parts.
	/// </summary>
	System.Int64	ViewportToWindowXdim(System.Single dx);
	System.Int64	ViewportToWindowXcoord(System.Single x);

	//y
	System.Single	WindowToViewportYdim(System.Double dy);
	/// <summary>
	/// Y in window units is double, unlike X, so fractional shifts survive on this axis.
	/// </summary>
	System.Single	WindowToViewportYcoord(System.Double y);
	System.Double	ViewportToWindowYdim(System.Single dy);
	System.Double	ViewportToWindowYcoord(System.Single y);

	/// <summary>
	/// Combines the single-axis conversions; the X part takes the integer window coordinate.
	/// </summary>
	System.Drawing.PointF		WindowToViewport(PointT point);
	System.Drawing.SizeF		WindowToViewport(SizeT size);
	System.Drawing.RectangleF	WindowToViewport(RectangleT rect);

	/// <summary>
	/// The inverse of the conversion above; X rounds into a long, so a round trip can shift by a
	/// fraction.
	/// </summary>
	PointT						ViewportToWindow(System.Drawing.PointF point);
	SizeT						ViewportToWindow(System.Drawing.SizeF size);
	RectangleT					ViewportToWindow(System.Drawing.RectangleF rect);	
  }


  /// <summary>
  /// T is the coordinate type, so one contract serves both the long X axis and the double Y axis.
  /// </summary>
  internal interface IGridLineSpacing<T>
  {
    /// <summary>
    /// Расчет шага сетки, кратного данному
    /// </summary>
    /// <param name="baseSpace">Величина шага</param>
    /// <returns>Шаг сетки</returns>
    T CalcOptimalSpace(T baseSpace);
                
    /// <summary>
    /// Расчет смещения координат для данного шага
    /// </summary>
    /// <param name="origin">Начальная координата</param>
    /// <param name="space">Величина шага</param>
    /// <returns>Смещение координат</returns>
    T CalcOffsetForSpace(T origin, T space);
  }


  /// <summary>
  ///  Режим расчета траектории покадрового рисования пера
  /// </summary>
  [System.Serializable]
  internal enum LineDrawingMode 
  {
	/// <summary>
	/// Ломанная
	/// </summary>
	BrokenLine,	

	/// <summary>
	/// Сглаженная ломанная кривая
	/// </summary>
	FairedCurve,		
          
	/// <summary>
	/// Графики, ступенчатые по значениям Y1
	/// </summary>
	DiscreteStepByValueI,
          
	/// <summary>
	/// Графики, ступенчатые по значениям Y0
	/// </summary>
	DiscreteStepByValueIMinus1,
          
	/// <summary>
	/// Графики, ступенчатые по значениям X0 и X1
	/// </summary>
	DiscreteJoining0and1
  }
}
