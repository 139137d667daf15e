namespace Ralvatix.ObjectModel.HistoricalService.Primitives.PrimitiveTrend
{
	/// <summary>
	/// Откуда перо берет параметры точек.
	/// </summary>
	public enum PenPointStyleType
	{
		/// <summary>
		/// Точки рисуются, когда их показывает тренд, цветом и радиусом пера.
		/// </summary>
		TrendStyle,

		/// <summary>
		/// Точки рисуются всегда, цветами качества и радиусом стиля точек тренда.
		/// </summary>
		PenStyle
	}
}
