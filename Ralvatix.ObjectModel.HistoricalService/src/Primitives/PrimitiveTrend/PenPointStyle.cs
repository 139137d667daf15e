/*
 * Holds one pen's point color and radius, defaulting to black and the trend's default radius.
 * Clone is a member copy, which is enough because both members are value types.
 */
using System;
using System.Drawing;

namespace Ralvatix.ObjectModel.HistoricalService.Primitives.PrimitiveTrend
{
	/// <summary>
	/// Параметры точек пера.
	/// </summary>
	[Serializable]
	internal class PenPointStyle : ICloneable
	{
		public PenPointStyle()
		{
			PointColor = Color.Black;
			PointRadius = TrendPointStyle.DefaultPointRadius;
		}

		public Color PointColor { get; set; }

		public float PointRadius { get; set; }

		public object Clone()
		{
			return MemberwiseClone();
		}
	}
}
