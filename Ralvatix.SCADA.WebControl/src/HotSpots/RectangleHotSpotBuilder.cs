/*
 * Makes a rectangle hotspot from the primitive's bounds, rounded to whole pixels.
 */
using System;
using Ralvatix.GraphicEngine;
using Ralvatix.SCADA.WebControl.Lib.HotSpots;

namespace Ralvatix.SCADA.WebControl.HotSpots
{
	/// <summary>
	/// Построитель актуатора для прямоугольника.
	/// </summary>
	public class RectangleHotSpotBuilder : HotSpotBuilderBase
	{
		#region Public methods

		/// <summary> 
		/// Создает актуатор.
		/// </summary>
		/// <param name="primitive">Графический примитив.</param>
		/// <returns>Актуатор.</returns>
		public override HotSpotBase Create(DynamicPrimitive primitive)
		{
			var bounds = primitive.GetBounds(false, true);
			// Bottom and right are added up before rounding, and Convert.ToInt32 rounds halves to
			// even. Example: Y 10.5 and Height 20 give top 10 and bottom 30.
			var bottom = Convert.ToInt32(bounds.Y + bounds.Height);
			var top = Convert.ToInt32(bounds.Y);
			var left = Convert.ToInt32(bounds.X);
			var right = Convert.ToInt32(bounds.X + bounds.Width);
			return new RectangleHotSpot(bottom, top, left, right);
		}
		#endregion
	}
}
